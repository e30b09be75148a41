/*
 * Flat report row, plus the inherited GCompanyID. It carries an Acc reference, debit and credit
 * with their remains, currency values, a Sanad reference and three SubDetail levels.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class CostProjectReportModel : BaseEntity
    {
        public Guid GAccID { get; set; }
        public string AccCode { get; set; }
        /// <summary>
        /// Debit, Credit, DebitRemain and CreditRemain are all stored values; this class computes
        /// no balance from them.
        /// </summary>
        public decimal Credit { get; set; }
        public string AccName { get; set; }
        public decimal CurrencyPrice { get; set; }
        public decimal CurrencyRate { get; set; }
        /// <summary>
        /// GCurrencyTypeID and CurrencyTypeID, like GSanadID and SanadID, are separate Guid and int
        /// properties that nothing here keeps in step.
        /// </summary>
        public Guid GCurrencyTypeID { get; set; }
        public decimal Debit { get; set; }
        public string Description { get; set; }
        public string SanadNo { get; set; }
        public Guid GSanadID { get; set; }
        public Guid GSanadradID { get; set; }
        /// <summary>
        /// SubDetail fields come in three sets, unsuffixed, 5 and 6, each with a code, a Guid and a
        /// name.
        /// </summary>
        public string SubDetailCode { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailCode6 { get; set; }
        public Guid GSubDetailID { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        public string SubDetailName { get; set; }
        public string SubDetailName5 { get; set; }
        public string SubDetailName6 { get; set; }
        public decimal DebitRemain { get; set; }
        public decimal CreditRemain { get; set; }
        public int CurrencyTypeID { get; set; }
        public int SanadID { get; set; }
    }
}
