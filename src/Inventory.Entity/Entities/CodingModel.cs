/*
 * Holds GAccID with its AccCode and AccName strings.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class CodingModel : BaseEntity
    {
        public Guid GAccID { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
    }
}
