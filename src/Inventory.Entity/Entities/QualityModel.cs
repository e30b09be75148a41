/*
 * Defines a quality entry as an int code, a description and an isSystem flag.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class QualityModel : BaseEntity
    {
        public int QualityCode { get; set; }
        public string QualityDesc { get; set; }
        public bool isSystem { get; set; }
    }
}
