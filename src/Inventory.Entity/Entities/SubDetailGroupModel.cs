/*
 * Holds a GSubDetailID with its SubDetailCode and SubDetailName strings as plain properties on
 * BaseEntity.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class SubDetailGroupModel : BaseEntity
    {
        public Guid GSubDetailID { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
    }
}
