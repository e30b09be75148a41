/*
 * Holds InvKalaTypeName with an int InvKalaTypeID and a Guid GInvKalaTypeID, which are kept
 * independently.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class InvKalaTypeModel : BaseEntity
    {
        public string InvKalaTypeName { get; set; }
        public Guid GInvKalaTypeID { get; set; }
        public int InvKalaTypeID { get; set; }
    }
}
