/*
 * Attaches six free string slots, KalaDetail1 to KalaDetail6, to one GKalaId under its own
 * KalaDetailId Guid; no slot is required or validated.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaDetailModel : BaseEntity
    {
        public Guid KalaDetailId { get; set; }
        public Guid GKalaId { get; set; }
        public string KalaDetail1 { get; set; }
        public string KalaDetail2 { get; set; }
        public string KalaDetail3 { get; set; }
        public string KalaDetail4 { get; set; }
        public string KalaDetail5 { get; set; }
        public string KalaDetail6 { get; set; }
    }
}
