/*
 * Plain settable properties plus the inherited GCompanyID, carrying both int and Guid forms of its
 * own identifier and of the attribute's.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class Attribute2TblKalaModel : BaseEntity
    {
        public Guid GAttribute2TblKalaID { get; set; }
        /// <summary>
        /// Attribute2TblKalaID and GAttribute2TblKalaID are separate properties that nothing here
        /// keeps in step, and the same holds for AttributeID and GAttributeID.
        /// </summary>
        public int Attribute2TblKalaID { get; set; }
        public int AttributeID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GKalaGroupID { get; set; }
        public Guid GAttributeID { get; set; }
        public Guid GAttributeDetailID { get; set; }
        public string AttributeDetailCode { get; set; }
        public string AttributeDetailValue { get; set; }
        public string AttributeName { get; set; }
    }
}
