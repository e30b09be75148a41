/*
 * Plain property bag plus the inherited GCompanyID, holding a number, a from/to range and audit
 * fields.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class BSPeymanNerkhModel : BaseEntity
    {
        public Guid GPeymanNerkhID { get; set; }
        public string PeymanNerkhNo { get; set; }
        /// <summary>
        /// The dates are strings, so nothing here parses them or checks that PNFromDate comes
        /// before PNToDate.
        /// </summary>
        public string PNFromDate { get; set; }
        public string PNToDate { get; set; }
        /// <summary>
        /// The CreatedBy and LastUpdatedBy Guids sit beside separate name strings that are not
        /// derived from them.
        /// </summary>
        public Guid CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedDate { get; set; }
        public Guid LastUpdatedBy { get; set; }
        public string LastUpdatedByName { get; set; }
        public string LastUpdatedDate { get; set; }
    }
}
