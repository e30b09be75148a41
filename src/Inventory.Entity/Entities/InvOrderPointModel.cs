/*
 * Per-Inv and per-Kala limit settings, plus the inherited GCompanyID.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class InvOrderPointModel : BaseEntity
    {
        public Guid GInvID { get; set; }
        public Guid GKalaID { get; set; }
        public decimal FirstAmount { get; set; }
        public decimal FirstPrice { get; set; }
        /// <summary>
        /// OrderPoint, MaxInventory and OrderAmountFixed are independent decimals; nothing here
        /// checks OrderPoint against MaxInventory or acts on AutoOrder.
        /// </summary>
        public decimal OrderPoint { get; set; }
        public decimal MaxInventory { get; set; }
        public bool AutoOrder { get; set; }
        public decimal OrderAmountFixed { get; set; }
    }
}
