/*
 * Holds a KalaName with a Quantity kept as text, not a number, plus the creator's Guid and name,
 * and CreatedDate both as a DateTime and as the CreatedDateSh string, which nothing here keeps in
 * step.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class WantedKalaModel : BaseEntity
    {
        public Guid GWantedKalaId { get; set; }
        public string KalaName { get; set; }
        public string Quantity { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public DateTime CreatedDate { get; set; }
        public string CreatedDateSh { get; set; }
    }
}
