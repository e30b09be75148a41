/*
 * Holds a brand code and name with both an int BrandId and a Guid GBrandId, which are kept
 * independently.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class BrandModel : BaseEntity
    {
        public int BrandId { get; set; }
        public Guid GBrandId { get; set; }
        public string BrandCode { get; set; }
        public string BrandName { get; set; }
    }
}
