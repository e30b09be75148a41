/*
 * Pairs an integer Id with a unit code and name, with no base class and no behaviour.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class OrganizationUnitsEntity
    {
        public int Id { get; set; }
        public string OrganizationUnitCode { get; set; }
        public string OrganizationUintName { get; set; }
    }
}
