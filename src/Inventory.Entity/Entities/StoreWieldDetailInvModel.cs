/*
 * Links a GStoreWieldID to a GInvID, together with InvCode and InvName, as plain settable
 * properties on BaseEntity.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class StoreWieldDetailInvModel : BaseEntity
    {
        public Guid GStoreWieldDetailInvID { get; set; }
        public Guid GStoreWieldID { get; set; }
        public Guid GInvID { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
    }
}
