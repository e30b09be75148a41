/*
 * Defines a second item group with an int id, a Guid id, a code and a name.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class SecondKalaGroupModel : BaseEntity
    {
        public int SecondKalaGroupID { get; set; }
        public string SecondKalaGroupCode { get; set; }
        public string SecondKalaGroupName { get; set; }
        public Guid GSecondKalaGroupID { get; set; }
    }
}
