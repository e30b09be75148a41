/*
 * Request line on BaseEntity with no logic: Guid keys, a requested Quantityv1 beside
 * ApproveAmount, a quality code and reference numbers. It also holds six numbered Code/Name pairs,
 * four KalaDesc strings, item, unit, GInvId and sale-request data, two center/project sets,
 * MasrafUnit fields and basis-transfer fields.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class TransferRequestItemsModel : BaseEntity
    {
        public Guid GTransferRequestItemID { get; set; }
        public Guid GTransferRequestID { get; set; }
        public Guid GKalaID { get; set; }
        /// <summary>
        /// Quantityv1 and ApproveAmount are separate decimals; nothing here caps ApproveAmount at
        /// Quantityv1 or keeps it from going negative.
        /// </summary>
        public decimal Quantityv1 { get; set; }
        public decimal ApproveAmount { get; set; }
        public byte QualityCode { get; set; }
        public string RadyabiNo { get; set; }
        public string SefareshNo { get; set; }
        /// <summary>
        /// Code1 to Code6 and Name1 to Name6 are twelve separate properties, so code that reads
        /// them by number must name each one.
        /// </summary>
        public string Code1 { get; set; }
        public string Name1 { get; set; }
        public string Code2 { get; set; }
        public string Name2 { get; set; }
        public string Code3 { get; set; }
        public string Name3 { get; set; }
        public string Code4 { get; set; }
        public string Name4 { get; set; }
        public string Code5 { get; set; }
        public string Name5 { get; set; }
        public string Code6 { get; set; }
        public string Name6 { get; set; }
        /// <summary>
        /// KalaDesc, KalaDesc2, KalaDesc3 and KalaDesc4 are four separate strings, and none is
        /// derived from another.
        /// </summary>
        public string KalaDesc { get; set; }
        public string KalaDesc2 { get; set; }
        public string KalaDesc3 { get; set; }
        public string KalaDesc4 { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string vahed1 { get; set; }
        public Guid GKalaSecUnitID { get; set; }
        public string SecUnitName { get; set; }
        public decimal SecUnitQuantity { get; set; }
        public Guid GInvId { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
        public Guid GSaleRequestID { get; set; }
        public string SaleRequestNo { get; set; }
        public string SaleRequestCustName { get; set; }
        public string TransferItemsDesc { get; set; }
        public Guid CenterProjectId1 { get; set; }
        public string VcpCode1 { get; set; }
        public string VcpName1 { get; set; }
        public Guid CenterProjectId2 { get; set; }
        public string VcpCode2 { get; set; }
        public string VcpName2 { get; set; }
        public Guid MasrafUnitId { get; set; }
        /// <summary>
        /// GBasisTransferID, BasisTransferType and BasisTransferCode are set separately; the int
        /// BasisTransferType is not checked against any range.
        /// </summary>
        public Guid GBasisTransferID { get; set; }
        public int BasisTransferType { get; set; }
        public string BasisTransferCode { get; set; }
        public string MasrafUnitCode { get; set; }
        public string MasrafUnitName { get; set; }
    }
}
