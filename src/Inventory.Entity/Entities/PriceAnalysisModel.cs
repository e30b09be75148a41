/*
 * Pairs an item's RemainMojodi, a decimal, with a PriceAnalysis value held as plain text,
 * alongside inventory, group, item and unit labels; nothing here parses that text.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class PriceAnalysisModel : BaseEntity
    {
        public Guid GKalaID { get; set; }
        public string InvName { get; set; }
        public string GroupName { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string Vahed1 { get; set; }
        public decimal RemainMojodi { get; set; }
        public string PriceAnalysis { get; set; }
    }
}
