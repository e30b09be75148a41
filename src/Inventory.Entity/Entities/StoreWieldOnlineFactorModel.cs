/*
 * Flat record on BaseEntity with no logic: GInvID and GKalaID with their codes and names, unit,
 * barcode, several reference-number strings, a ShamsiDate string and a Count.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class StoreWieldOnlineFactorModel : BaseEntity
    {
        public Guid GInvID { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
        public string ShamsiDate { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string Vahed { get; set; }
        public string Barcode { get; set; }
        public string FaniNo { get; set; }
        public string PeygiriNo { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        /// <summary>
        /// Count is an int, so fractional quantities cannot be held.
        /// </summary>
        public int Count { get; set; }
    }
}
