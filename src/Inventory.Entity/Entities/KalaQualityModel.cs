/*
 * Pairs a QualityDesc string with a GQualityCode Guid, with no logic.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaQualityModel : BaseEntity
    {
        public string QualityDesc { get; set; }
        public Guid GQualityCode { get; set; }
    }
}
