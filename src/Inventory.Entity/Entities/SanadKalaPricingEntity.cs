/*
 * Combines a movement's identifiers and OperKind with both a byte OperKindCode and an
 * OperKindName, the quantities Varede, Sadere and Quantity as decimals, and two ints Filo and
 * KRemain.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class SanadKalaPricingEntity
    {
        public Guid GSanadKalaID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GInvID { get; set; }
        public Guid GOperID { get; set; }
        public int Filo { get; set; }
        public byte OperKind { get; set; }
        public byte OperKindCode { get; set; }
        public string OperNo { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string InvName { get; set; }
        public string OperKindName { get; set; }
        public string Descript { get; set; }
        public decimal Varede { get; set; }
        public decimal Sadere { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// An int while the quantities are decimals, so it cannot hold fractional amounts.
        /// </summary>
        public int KRemain { get; set; }
    }
}
