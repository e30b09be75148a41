/*
 * Plain property bag plus the inherited GCompanyID, linking GPeymankarID to GPersonID.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class BSPeymankarModel : BaseEntity
    {
        public Guid GPeymankarID { get; set; }
        public Guid GPersonID { get; set; }
        /// <summary>
        /// PerosnKindCode (spelled as written) and StatusCode are unrestricted ints.
        /// </summary>
        public int PerosnKindCode { get; set; }
        public int StatusCode { get; set; }
        public string PeymankarName { get; set; }
        public string PeymankarNo { get; set; }
    }
}
