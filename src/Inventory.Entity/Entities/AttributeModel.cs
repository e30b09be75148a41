/*
 * Plain property bag plus the inherited GCompanyID, with four independent bool flags.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class AttributeModel : BaseEntity
    {
        public string AttributeName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// AttributeTypeCode is a byte (0–255) while GAttributeTypeCode is a Guid matching
        /// AttributeTypeModel's property by name and type; nothing here ties the two together.
        /// </summary>
        public byte AttributeTypeCode { get; set; }
        public bool IsLookUp { get; set; }
        public bool AttributeForName { get; set; }
        public bool Label { get; set; }
        public bool FaniLabel { get; set; }
        public Guid GAttributeID { get; set; }
        public Guid GAttributeTypeCode { get; set; }
    }
}
