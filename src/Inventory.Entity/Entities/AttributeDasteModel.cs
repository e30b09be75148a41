/*
 * Plain property bag for the rows Program.cs inserts and lists; that program sets only
 * AttributeDasteNo and AttributeDasteTitle.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class AttributeDasteModel : BaseEntity
    {
        public int AttributeDasteID { get; set; }
        public Guid GAttributeDasteID { get; set; }
        public string AttributeDasteNo { get; set; }
        public string AttributeDasteTitle { get; set; }
    }
}
