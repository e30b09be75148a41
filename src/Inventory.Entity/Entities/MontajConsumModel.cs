/*
 * Holds one line tied to a MontajModel through the shared GMontajID: a GKalaID from a GInvID, with
 * quantity, unit price, secondary-unit data and copied display strings.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class MontajConsumModel : BaseEntity
    {
        public Guid GMontajConsumID { get; set; }
        public Guid GMontajID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GInvID { get; set; }
        public decimal Quantity { get; set; }
        public decimal UnitPrice { get; set; }
        public Guid GSaleRequestId { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public string BarCode { get; set; }
        public string FaniNo { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public string Vahed1 { get; set; }
        public int MontajConsumID { get; set; }
        public Guid GKalaSecUnitID { get; set; }
        public decimal SecUnitQuantity { get; set; }
        public bool SerialForce { get; set; }
        public string SecUnitName { get; set; }
        /// <summary>
        /// TotalPrice is stored, not computed. With Quantity 3 and UnitPrice 10, TotalPrice stays 0
        /// until it is set.
        /// </summary>
        public decimal TotalPrice { get; set; }
    }
}
