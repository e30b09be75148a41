/*
 * Holds item, GInvID and operation references with Sadere and Varede decimals and a stored
 * SumRemain; Remain is the only computed value.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class VirtualSanadKalaModel : BaseEntity
    {
        public string FaniNo { get; set; }
        public Guid GInvID { get; set; }
        public string InvName { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string Vahed1 { get; set; }
        public int MojodiCtrl { get; set; }
        public string OperDate { get; set; }
        public decimal Sadere { get; set; }
        public decimal Varede { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        /// <summary>
        /// Recomputed on every read as Varede - Sadere, so Varede 10 and Sadere 4 give 6, while 3
        /// and 5 give -2. It is separate from SumRemain, which is set on its own.
        /// </summary>
        public decimal Remain => Varede - Sadere;
        public decimal SumRemain { get; set; }
        public Guid GOperID { get; set; }
        public string OperName { get; set; }
        public string OperNo { get; set; }
    }
}
