using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    /// <summary>
    /// Links a GKalaID to a GAttributeID. IsMandatory is a byte, not a bool, so it can hold any
    /// value from 0 to 255.
    /// </summary>
    public class KalaToAttributeModel : BaseEntity
    {
        public byte IsMandatory { get; set; }
        public Guid GKalaToAttributeID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GAttributeID { get; set; }
    }
}
