/*
 * Holds an int VarietyId and a Guid GVarietyId with VarietyCode and VarietyName, on BaseEntity.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class VarietyModel : BaseEntity
    {
        public int VarietyId { get; set; }
        public Guid GVarietyId { get; set; }
        public string VarietyCode { get; set; }
        public string VarietyName { get; set; }
    }
}
