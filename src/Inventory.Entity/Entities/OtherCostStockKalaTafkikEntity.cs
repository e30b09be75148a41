/*
 * Holds per-item totals keyed by GKalaID: summed amount, other cost and price as decimals, with
 * the item number, name and Vahed1 text; no base class or logic.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class OtherCostStockKalaTafkikEntity
    {
        public Guid GKalaID { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public decimal SumAmount { get; set; }
        public decimal SumOtherCost { get; set; }
        public decimal SumPrice { get; set; }
        public string Vahed1 { get; set; }
    }
}
