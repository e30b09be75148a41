/*
 * Reports four quantities for one GInvID and GKalaID pair, NotApprove, Approved, PhisicalMojodi
 * and RealMojodi, next to group, inventory, item and unit labels.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class PhisicalMojodiEntity
    {
        public Guid GInvID { get; set; }
        public Guid GKalaID { get; set; }
        public string GroupCode { get; set; }
        public string GroupName { get; set; }
        public string InvName { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public string vahed1 { get; set; }
        /// <summary>
        /// No arithmetic links the four quantities here; each is set on its own by whoever fills
        /// the row.
        /// </summary>
        public decimal NotApprove { get; set; }
        public decimal PhisicalMojodi { get; set; }
        public decimal RealMojodi { get; set; }
        public decimal Approved { get; set; }
    }
}
