using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    /// <summary>
    /// Holds one row pairing Mojodi with OrderPoint for a GKalaID in a GInvID and FinancialYear,
    /// with the order terms and a Desc* note.
    /// </summary>
    public class KalaUnderOrderPointModel : BaseEntity
    {
        public Guid GKalaOrderPointId { get; set; }
        public int FinancialYear { get; set; }
        public string InvCode { get; set; }
        public Guid GInvID { get; set; }
        public string InvName { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        /// <summary>
        /// The class does not compare Mojodi with OrderPoint; whether a row qualifies is decided by
        /// the code that builds it.
        /// </summary>
        public decimal Mojodi { get; set; }
        public decimal OrderPoint { get; set; }
        public string Vahed1 { get; set; }
        public string KalaDesc { get; set; }
        public string KalaDesc2 { get; set; }
        public string KalaDesc3 { get; set; }
        public string KalaDesc4 { get; set; }
        public int BuyDeadLine { get; set; }
        public decimal OrderAmountFixed { get; set; }
        public decimal AmountInWay { get; set; }
        /// <summary>
        /// DescGuCode, DescDate and DescDesc form a separate trio of fields, and DescDate is a
        /// string.
        /// </summary>
        public Guid DescGuCode { get; set; }
        public string DescDate { get; set; }
        public string DescDesc { get; set; }
    }
}
