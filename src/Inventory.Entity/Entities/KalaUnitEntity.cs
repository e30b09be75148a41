/*
 * Holds a long Id with a unit code and name, and does not derive from BaseEntity.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaUnitEntity
    {
        public long Id { get; set; }
        public string KalaUnitCode { get; set; }
        public string KalaUnitName { get; set; }
    }
}
