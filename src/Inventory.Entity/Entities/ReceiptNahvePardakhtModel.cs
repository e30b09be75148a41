/*
 * Represents one numbered row (Radif) under GReceiptStockID, holding two date, description and
 * price triples, one prefixed NahvePardakht and one prefixed Pardakht, plus receipt, customer and
 * document (SanadNo, GSanadId) details. All dates and the time are strings, so ordering or
 * comparing them depends on their text format.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class ReceiptNahvePardakhtModel : BaseEntity
    {
        public Guid GReceiptNahvePardakhtId { get; set; }
        public Guid GReceiptStockID { get; set; }
        public int Radif { get; set; }
        public string NahvePardakhtDate { get; set; }
        public string NahvePardakhtDesc { get; set; }
        public decimal NahvePardakhtPrice { get; set; }
        public string PardakhtDate { get; set; }
        public string PardakhtDesc { get; set; }
        public decimal PardakhtPrice { get; set; }
        public string AtfNo { get; set; }
        public string CustName { get; set; }
        public string CustNo { get; set; }
        /// <summary>
        /// An int year that is zero when not set.
        /// </summary>
        public int FinancialYear { get; set; }
        public Guid GSanadId { get; set; }
        public Guid GSubDetailId { get; set; }
        public string ReceiptStockDate { get; set; }
        public string ReceiptStockDesc { get; set; }
        public string ReceiptStockNo { get; set; }
        public string ReceiptStockTime { get; set; }
        public string RegDate { get; set; }
        public string SanadNo { get; set; }
    }
}
