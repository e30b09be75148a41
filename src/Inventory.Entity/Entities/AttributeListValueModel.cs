/*
 * Plain property bag pairing a ListValue and ListTitle with GListID and GAttributeID.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class AttributeListValueModel : BaseEntity
    {
        public string ListValue { get; set; }
        public string ListTitle { get; set; }
        /// <summary>
        /// ListRowNumber is a plain int with no range check, and it reads 0 until set.
        /// </summary>
        public int ListRowNumber { get; set; }
        public Guid GListID { get; set; }
        public Guid GAttributeID { get; set; }
    }
}
