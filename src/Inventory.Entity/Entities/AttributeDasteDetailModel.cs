/*
 * Plain property bag plus the inherited GCompanyID. It refers to a category by GAttributeDasteID,
 * which has the same name and type as the property in AttributeDasteModel.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class AttributeDasteDetailModel : BaseEntity
    {
        public int AttributeDasteDetailID { get; set; }
        public Guid GAttributeDasteDetailID { get; set; }
        public Guid GAttributeDasteID { get; set; }
        public Guid GAttributeID { get; set; }
        public Guid GAttributeDetailID { get; set; }
        /// <summary>
        /// Code, value and AttributeName are stored strings, not looked up from the Guids.
        /// </summary>
        public string AttributeDetailCode { get; set; }
        public string AttributeDetailValue { get; set; }
        public string AttributeName { get; set; }
    }
}
