/*
 * Ties a GKalaId to one GAttributeId and GAttributeDetailId, with the detail's code, value and
 * four description strings, plus display fields such as KalaNo and BarCode.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaLabelModel : BaseEntity
    {
        public Guid GKalaLabelId { get; set; }
        public Guid GKalaId { get; set; }
        public Guid GAttributeId { get; set; }
        public string AttributeName { get; set; }
        public Guid GAttributeDetailId { get; set; }
        public string AttributeDetailCode { get; set; }
        public string AttributeDetailValue { get; set; }
        public string AttributeDetailDesc1 { get; set; }
        public string AttributeDetailDesc2 { get; set; }
        public string AttributeDetailDesc3 { get; set; }
        public string AttributeDetailDesc4 { get; set; }
        /// <summary>
        /// GCompanyId is a plain Guid. Left unset, it reads as Guid.Empty, which cannot be told
        /// apart from an explicit empty value.
        /// </summary>
        public Guid GCompanyId { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string FaniNo { get; set; }
        public string IranCode { get; set; }
        public string PeygiriNo { get; set; }
        public string BarCode { get; set; }
    }
}
