/*
 * Holds three Guids: its own key, a GGroupID and a GAttributeDetailID, and pairs the last two.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaGroup2AttributeDetailModel : BaseEntity
    {
        public Guid GKalaGroup2AttributeDetailID { get; set; }
        public Guid GGroupID { get; set; }
        public Guid GAttributeDetailID { get; set; }
    }
}
