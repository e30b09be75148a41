/*
 * Links one item (GKalaID) to a second group (GSecondKalaGroupID) under its own link id, copying
 * the group's code and name.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class SecondKalaGroupToKalaModel : BaseEntity
    {
        public Guid GKalaID { get; set; }
        public Guid GSecondKalaGroupToKalaID { get; set; }
        public Guid GSecondKalaGroupID { get; set; }
        public string SecondKalaGroupCode { get; set; }
        public string SecondKalaGroupName { get; set; }
    }
}
