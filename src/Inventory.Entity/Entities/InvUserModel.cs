/*
 * Links GuCode to an Inv through GInvID under its own GInvUserID, carrying InvCode, InvName, uName
 * and uTitle as stored strings.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class InvUserModel : BaseEntity
    {
        public Guid GInvUserID { get; set; }
        public Guid GInvID { get; set; }
        public Guid GuCode { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
        public string uName { get; set; }
        public string uTitle { get; set; }
    }
}
