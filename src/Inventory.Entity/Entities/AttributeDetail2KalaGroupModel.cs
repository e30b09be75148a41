/*
 * Plain property bag plus the inherited GCompanyID, joining GGroupID with GAttributeDetailID and
 * GAttributeID.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class AttributeDetail2KalaGroupModel : BaseEntity
    {
        public Guid GAttributeDetail2KalaGroupID { get; set; }
        public Guid GGroupID { get; set; }
        public Guid GAttributeDetailID { get; set; }
        public Guid GAttributeID { get; set; }
        /// <summary>
        /// Checked is a bool, so it reads false until set and cannot express an unknown state.
        /// </summary>
        public bool Checked { get; set; }
        public string AttributeDetailCode { get; set; }
        public string AttributeDetailValue { get; set; }
        public string AttributeName { get; set; }
    }
}
