/*
 * Carries an oldValue and newValue decimal pair, with the keys and display strings around them;
 * unlike most classes here, it does not derive from BaseEntity.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaEntityChMojodi
    {
        /// <summary>
        /// Both values are kept side by side, and the class computes no difference between them.
        /// </summary>
        public decimal newValue { get; set; }
        public decimal oldValue { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GInvID { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public int EntryKind { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string InvName { get; set; }
        public decimal Amount { get; set; }
    }
}
