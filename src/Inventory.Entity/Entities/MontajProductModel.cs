/*
 * Holds one line tied to a MontajModel through GMontajID. It has the same shape as
 * MontajConsumModel, with its own keys, plus a CostPrice.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class MontajProductModel : BaseEntity
    {
        public Guid GMontajProductID { get; set; }
        public Guid GMontajID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GInvID { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// CostPrice and UnitPrice are separate decimals, and neither is derived from the other or
        /// from TotalPrice.
        /// </summary>
        public decimal CostPrice { get; set; }
        public decimal UnitPrice { get; set; }
        public Guid GSaleRequestId { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public int MontajProductID { get; set; }
        public string BarCode { get; set; }
        public string FaniNo { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public string Vahed1 { get; set; }
        /// <summary>
        /// SecUnitQuantity is not converted from Quantity here, so both must be set independently.
        /// </summary>
        public Guid GKalaSecUnitID { get; set; }
        public decimal SecUnitQuantity { get; set; }
        public bool SerialForce { get; set; }
        public string SecUnitName { get; set; }
        public decimal TotalPrice { get; set; }
    }
}
