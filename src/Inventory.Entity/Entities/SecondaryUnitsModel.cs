/*
 * Defines an item's secondary unit by name, with two decimals SecUnitAmt and MainUnitAmt; no
 * conversion is performed here.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class SecondaryUnitsModel : BaseEntity
    {
        public int SecUnitID { get; set; }
        public Guid GSecUnitID { get; set; }
        public Guid GKalaID { get; set; }
        public string SecUnitName { get; set; }
        public decimal SecUnitAmt { get; set; }
        public decimal MainUnitAmt { get; set; }
    }
}
