/*
 * Holds one detail line of a ReceiveFromMC record, linked to its header through GReceiveFromMCID,
 * with an item and inventory, a main quantity and a secondary-unit quantity.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class ReceiveFromMCDetailModel : BaseEntity
    {
        public int ReceiveFromMCDetailID { get; set; }
        public Guid GReceiveFromMCDetailID { get; set; }
        public Guid GReceiveFromMCID { get; set; }
        public Guid GInvID { get; set; }
        public string InvName { get; set; }
        public Guid GkalaID { get; set; }
        public string kalaName { get; set; }
        public string kalaNo { get; set; }
        /// <summary>
        /// Names such as Quntity, GkalaID and SecunitName must be matched exactly by any name-based
        /// mapping.
        /// </summary>
        public decimal Quntity { get; set; }
        public Guid GSecKalaUnitID { get; set; }
        public string SecunitName { get; set; }
        public decimal SecQuantity { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public string Vahed1 { get; set; }
    }
}
