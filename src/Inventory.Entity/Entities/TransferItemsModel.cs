/*
 * Line-level fields keyed by GTransferItemID and GTransferID, on BaseEntity with no logic: item
 * identity and names, quantity and unit price, second-unit quantity, quality code, reference
 * numbers, request and sale-request links, two CenterProjectId sets, a MasrafUnit set and
 * basis-transfer fields.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class TransferItemsModel : BaseEntity
    {
        public Guid GTransferItemID { get; set; }
        public Guid GTransferID { get; set; }
        /// <summary>
        /// Quantityv1 and SecUnitQuantity are stored on their own; this class does not convert
        /// between the two units.
        /// </summary>
        public decimal Quantityv1 { get; set; }
        public decimal UnitPrice { get; set; }
        /// <summary>
        /// QualityCode is a byte, so only 0 to 255 fit.
        /// </summary>
        public byte QualityCode { get; set; }
        public string QuantityDesc { get; set; }
        public string RadyabiNo { get; set; }
        public string SefareshNo { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public string vahed1 { get; set; }
        public Guid GKalaSecUnitID { get; set; }
        public decimal SecUnitQuantity { get; set; }
        public bool SerialForce { get; set; }
        public string SecUnitName { get; set; }
        public string TransferItemsDesc { get; set; }
        public decimal KalaMojodi { get; set; }
        public string ProductionOrderNo { get; set; }
        public Guid GRequestKalaDetailID { get; set; }
        public decimal RequestKalaRemain { get; set; }
        public Guid GSaleRequestID { get; set; }
        public string SaleRequestNo { get; set; }
        public string SaleRequestCustName { get; set; }
        /// <summary>
        /// The CenterProjectId/VcpCode/VcpName sets numbered 1 and 2 are separate properties; each
        /// Guid reads Guid.Empty when unset.
        /// </summary>
        public Guid CenterProjectId1 { get; set; }
        public string VcpCode1 { get; set; }
        public string VcpName1 { get; set; }
        public Guid CenterProjectId2 { get; set; }
        public string VcpCode2 { get; set; }
        public string VcpName2 { get; set; }
        public Guid MasrafUnitId { get; set; }
        public string MasrafUnitCode { get; set; }
        public string MasrafUnitName { get; set; }
        public Guid GBasisTransferID { get; set; }
        public int BasisTransferType { get; set; }
        public string BasisTransferCode { get; set; }
        public int TransferItemID { get; set; }
        public string FaniNo { get; set; }
    }
}
