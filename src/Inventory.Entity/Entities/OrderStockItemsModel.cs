/*
 * Holds one line of an OrderStockModel, matched by GOrderStockID. It carries item, quantity,
 * price, discount, VAT, serial range, account and cost-center links, copied display text, and
 * links to SaleRequest and PreFactor records. Every value is stored as given, and nothing is
 * computed.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class OrderStockItemsModel : BaseEntity
    {
        public int OrderStockItemsID { get; set; }
        public Guid GOrderStockItemsID { get; set; }
        /// <summary>
        /// RowId, UniqueId, SaleUniqueId, RequestUniqueId and PreFactorUniqueId are identifiers
        /// separate from the int and Guid keys. None is generated here, so a new instance holds 0
        /// or Guid.Empty.
        /// </summary>
        public int RowId { get; set; }
        public Guid UniqueId { get; set; }
        public Guid SaleUniqueId { get; set; }
        public Guid GOrderStockID { get; set; }
        public Guid GKalaID { get; set; }
        public int GroupID { get; set; }
        public Guid GGroupID { get; set; }
        /// <summary>
        /// No totals are computed. With Quantityv1 2, UnitPrice 100 and DiscountPercent 10 set,
        /// DiscountPrice and VATPrice stay 0 until they are assigned.
        /// </summary>
        public decimal Quantityv1 { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal DiscountPrice { get; set; }
        public decimal DiscountPercent { get; set; }
        public decimal VATPrice { get; set; }
        /// <summary>
        /// QualityCode is a byte (0 to 255) and QualityDes is its separate text; nothing keeps them
        /// matched.
        /// </summary>
        public byte QualityCode { get; set; }
        public string QualityDes { get; set; }
        /// <summary>
        /// FromSerial and ToSerial are strings, so no order between them is checked.
        /// </summary>
        public string FromSerial { get; set; }
        public string ToSerial { get; set; }
        public Guid GAccID { get; set; }
        public Guid GSubDetailID { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string Vahed1 { get; set; }
        public string FaniNo { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string AccCode { get; set; }
        public Guid GKalaSecUnitID { get; set; }
        public bool SerialForce { get; set; }
        public bool SerialPazir { get; set; }
        public decimal SecUnitQuantity { get; set; }
        public string SecUnitName { get; set; }
        public bool IsAward { get; set; }
        public Guid GRequestKalaDetailID { get; set; }
        public decimal RequestKalaRemain { get; set; }
        public Guid GInvId { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
        /// <summary>
        /// C# treats GSaleRequestMasterId and the later GSaleRequestMasterID as two separate
        /// properties, so setting one leaves the other Guid.Empty.
        /// </summary>
        public Guid GSaleRequestMasterId { get; set; }
        public string SaleRequestNo { get; set; }
        public string SaleRequestCustName { get; set; }
        public Guid RequestUniqueId { get; set; }
        public Guid PreFactorUniqueId { get; set; }
        public string KalaDescript { get; set; }
        public Guid CenterProjectId1 { get; set; }
        public string VcpCode1 { get; set; }
        public string VcpName1 { get; set; }
        public Guid CenterProjectId2 { get; set; }
        public string VcpCode2 { get; set; }
        public string VcpName2 { get; set; }
        public Guid MasrafUnitId { get; set; }
        public string MasrafUnitCode { get; set; }
        public string MasrafUnitName { get; set; }
        public Guid GAttributeDetailID { get; set; }
        public string AttributeDetailCode { get; set; }
        public string AttributeDetailValue { get; set; }
        public string AttributeDetailDesc1 { get; set; }
        public string AttributeDetailDesc2 { get; set; }
        public string AttributeDetailDesc3 { get; set; }
        public string AttributeDetailDesc4 { get; set; }
        /// <summary>
        /// UnitPrice2 is an independent decimal, and nothing here relates it to UnitPrice.
        /// </summary>
        public decimal UnitPrice2 { get; set; }
        public Guid GSaleRequestMasterID { get; set; }
        public Guid GPreFactorMasterID { get; set; }
    }
}
