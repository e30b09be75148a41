/*
 * Holds a GKalaId with KalaName, KalaNo, Vahed1 and three decimal sums, as a plain class that does
 * not derive from BaseEntity.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class VATStockKalaTafkikEntity
    {
        public Guid GKalaId { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public decimal SumAmount { get; set; }
        public decimal SumVAT { get; set; }
        public decimal SumPrice { get; set; }
        public string Vahed1 { get; set; }
    }
}
