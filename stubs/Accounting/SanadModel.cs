// Stand-in for the maker's accounting system (not available): the voucher model the library fills.
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class SanadModel
    {
        public int SanadID { get; set; }
        public Guid GSanadID { get; set; }
        public string SanadNo { get; set; }
        public string SanadDate { get; set; }
        public string SanadDesc { get; set; }
        public byte OperKind { get; set; }
        public Guid GOperID { get; set; }
        public string Status { get; set; }
        public int FinancialYear { get; set; }
        public Guid CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid LastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid OkBy { get; set; }
        public string OkDate { get; set; }
        public int ZamimeCount { get; set; }
        public Guid GCompanyID { get; set; }
        public List<JalnovoAccModel.SanadradModel> lstSanadrad { get; set; }
    }
}
