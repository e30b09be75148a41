/*
 * Holds settable values linking GAttributeID and GGroupID, plus the inherited GCompanyID; the
 * class has no logic.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class Attribute2KalaGroupModel : BaseEntity
    {
        public string Value { get; set; }
        public Guid GAttribute2KalaGroupID { get; set; }
        public Guid GAttributeID { get; set; }
        public Guid GGroupID { get; set; }
        public Guid GAttributeTypeCode { get; set; }
        /// <summary>
        /// Priority is a plain int that nothing here orders or limits, and it reads 0 until set.
        /// </summary>
        public int Priority { get; set; }
        public string Description { get; set; }
        public string AttributeName { get; set; }
    }
}
