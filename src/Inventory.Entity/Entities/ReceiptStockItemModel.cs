/*
 * Carries one line item of a receipt under GReceiptStockID: the item and its inventory, a quantity
 * in the main unit (Quantityv1) and an optional secondary unit, pricing fields, a serial range,
 * and many optional links to contracts, orders, payments, sale requests, attribute details and two
 * CenterProjectId/Vcp groups. Most links come as a Guid plus code and name strings that are set
 * separately, so a Guid left as Guid.Empty means that link is unset. The class only stores values;
 * discount, VAT and row cost are not derived from unit price or quantity here.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class ReceiptStockItemModel : BaseEntity
    {
        public Guid GReceiptStockItemID { get; set; }
        public Guid GReceiptStockID { get; set; }
        public Guid GInvId { get; set; }
        public Guid GInvAccId { get; set; }
        public Guid GInvTafzilId4 { get; set; }
        public Guid GInvTafzilId5 { get; set; }
        public Guid GInvTafzilId6 { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
        /// <summary>
        /// FromSerial and ToSerial are free text; nothing here checks that they form a range or
        /// agree with Quantityv1.
        /// </summary>
        public string FromSerial { get; set; }
        public string ToSerial { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GAttachFileId { get; set; }
        public Guid BuyContractId { get; set; }
        public string BuyContractNo { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public string Vahed1 { get; set; }
        public string FaniNo { get; set; }
        public string SaleRetReasonName { get; set; }
        /// <summary>
        /// QualityCode is a byte here while QualityModel uses an int code, so values above 255
        /// cannot be carried on a line.
        /// </summary>
        public byte QualityCode { get; set; }
        public string QuantityDesc { get; set; }
        /// <summary>
        /// Quantity in the unit named by Vahed1; SecUnitQuantity and SecUnitName carry the optional
        /// second unit identified by GKalaSecUnitID.
        /// </summary>
        public decimal Quantityv1 { get; set; }
        public decimal BrokenAmount { get; set; }
        public decimal SumBroken { get; set; }
        public string BrokenDate { get; set; }
        /// <summary>
        /// UnitPrice, DiscountPrice, VATPrice and DiscountPercent are independent fields; changing
        /// one does not update the others, so callers must keep them consistent.
        /// </summary>
        public decimal UnitPrice { get; set; }
        /// <summary>
        /// An int with no enumeration attached, so its meaning lies with the code that reads it.
        /// </summary>
        public int VATOption { get; set; }
        /// <summary>
        /// RowCostPercent and RowCostPrice sit beside OtherCost and OtherCostVAT, and none of them
        /// is computed here.
        /// </summary>
        public decimal RowCostPercent { get; set; }
        public decimal RowCostPrice { get; set; }
        public decimal CurrencyPrice { get; set; }
        public decimal OtherCost { get; set; }
        public decimal OtherCostVAT { get; set; }
        public string RadyabiNo { get; set; }
        public string SefareshNo { get; set; }
        public string Descript { get; set; }
        public Guid GKalaSecUnitID { get; set; }
        public decimal SecUnitQuantity { get; set; }
        public string SecUnitName { get; set; }
        public decimal VATPrice { get; set; }
        public decimal DiscountPrice { get; set; }
        public int GroupID { get; set; }
        public int InvKalaTypeID { get; set; }
        /// <summary>
        /// Defaults to false; when true, nothing here enforces that serials are present.
        /// </summary>
        public bool SerialForce { get; set; }
        /// <summary>
        /// Account group of GAccID with code and name, followed by three sub-detail groups (plain,
        /// 5 and 6), each a Guid, code and name.
        /// </summary>
        public Guid GAccID { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public Guid GSubDetailID { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName6 { get; set; }
        /// <summary>
        /// A plain flag with false as its default.
        /// </summary>
        public bool IsAward { get; set; }
        public Guid GFOPayKalaID { get; set; }
        public Guid GFOPayMahmolehID { get; set; }
        public Guid GKalaOrderID { get; set; }
        public Guid GMuPayKalaID { get; set; }
        public Guid GMuPayMahmooleID { get; set; }
        public string MuPayMahmooleNo { get; set; }
        public Guid GMuOrderID { get; set; }
        public Guid MasrafUnitId { get; set; }
        public string MasrafUnitCode { get; set; }
        public string MasrafUnitName { get; set; }
        public Guid GSaleRequestID { get; set; }
        public string SaleRequestNo { get; set; }
        public string SaleReqCustName { get; set; }
        public Guid CenterProjectId1 { get; set; }
        public string VcpCode1 { get; set; }
        public string VcpName1 { get; set; }
        public Guid CenterProjectId2 { get; set; }
        public string VcpCode2 { get; set; }
        public string VcpName2 { get; set; }
        public Guid GAttributeDetailID { get; set; }
        public string AttributeDetailCode { get; set; }
        public string AttributeDetailValue { get; set; }
        public string AttributeDetailDesc1 { get; set; }
        public string AttributeDetailDesc2 { get; set; }
        public string AttributeDetailDesc3 { get; set; }
        public string AttributeDetailDesc4 { get; set; }
        /// <summary>
        /// Stored apart from DiscountPrice with no conversion between the two.
        /// </summary>
        public decimal DiscountPercent { get; set; }
    }
}
