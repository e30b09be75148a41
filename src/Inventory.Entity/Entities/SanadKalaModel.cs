/*
 * Gives a per-item, per-inventory, per-operation view carrying Remain, RemainPrice and TotalPrice
 * as decimals, along with operation details, SefareshNo and RadyabiNo, and the FinancialYear.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class SanadKalaModel : BaseEntity
    {
        public Guid GInvID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GOperID { get; set; }
        public Guid GSanadKalaID { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public string OperDate { get; set; }
        public string OperName { get; set; }
        public string OperNo { get; set; }
        public string vahed1 { get; set; }
        public string FaniNo { get; set; }
        /// <summary>
        /// Remain and RemainPrice are stored values; nothing here keeps them in step with
        /// TotalPrice.
        /// </summary>
        public decimal Remain { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public decimal RemainPrice { get; set; }
        public int FinancialYear { get; set; }
        public decimal TotalPrice { get; set; }
    }
}
