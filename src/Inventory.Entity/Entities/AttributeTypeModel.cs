/*
 * Pairs AttributeTypeName with a Guid GAttributeTypeCode; unlike AttributeModel, it has no byte
 * code.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class AttributeTypeModel : BaseEntity
    {
        public string AttributeTypeName { get; set; }
        public Guid GAttributeTypeCode { get; set; }
    }
}
