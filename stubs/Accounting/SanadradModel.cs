// Stand-in for the maker's accounting system (not available): the voucher model the library fills.
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class SanadradModel
    {
        public Guid GAccID { get; set; }
        public Guid GSerialID { get; set; }
        public Guid GSubDetailID { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        public decimal Credit { get; set; }
        public decimal Debit { get; set; }
        public decimal CurrencyPrice { get; set; }
        public decimal CurrencyRate { get; set; }
        public Guid GCurrencyTypeID { get; set; }
        public string CurrencyTypeName { get; set; }
        public string Description { get; set; }
        public int PriceType { get; set; }
        public Guid GSanadID { get; set; }
        public Guid GCompanyID { get; set; }
        public byte AccKind { get; set; }
        public int SerialId { get; set; }
        public Guid GSubDetailIDVAT { get; set; }
    }
}
