/*
 * Pairs an int SerialSiteId with a name and nothing else.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class SerialSiteModel : BaseEntity
    {
        public int SerialSiteId { get; set; }
        public string SerialSiteName { get; set; }
    }
}
