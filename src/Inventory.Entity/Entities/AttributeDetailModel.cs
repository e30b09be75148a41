/*
 * Plain property bag plus the inherited GCompanyID, holding one detail under GAttributeID.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class AttributeDetailModel : BaseEntity
    {
        public Guid GAttributeDetailID { get; set; }
        public Guid GAttributeID { get; set; }
        public string AttributeDetailCode { get; set; }
        public string AttributeDetailValue { get; set; }
        /// <summary>
        /// Four independent description strings, each null until assigned.
        /// </summary>
        public string AttributeDetailDesc1 { get; set; }
        public string AttributeDetailDesc2 { get; set; }
        public string AttributeDetailDesc3 { get; set; }
        public string AttributeDetailDesc4 { get; set; }
        /// <summary>
        /// AttributeName is a stored string beside GAttributeID and is not read from AttributeModel
        /// here.
        /// </summary>
        public string AttributeName { get; set; }
    }
}
