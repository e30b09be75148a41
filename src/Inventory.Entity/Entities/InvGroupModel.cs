/*
 * Pairs InvGroupCode and InvGroupName with an int InvGroupID and a Guid GInvGroupID, which are
 * kept independently.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class InvGroupModel : BaseEntity
    {
        public string InvGroupCode { get; set; }
        public string InvGroupName { get; set; }
        public Guid GInvGroupID { get; set; }
        public int InvGroupID { get; set; }
    }
}
