/*
 * Holds one report row: a discount number, branch and customer group names, a date span, a
 * quantity span and a DiscountPercent.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaStatementDiscountReportModel : BaseEntity
    {
        public string StatementDiscountNo { get; set; }
        public string BranchName { get; set; }
        public string CustomerGroupName { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        /// <summary>
        /// Nothing enforces FromQuantity &lt;= ToQuantity, and nothing checks that StartDate comes
        /// before EndDate, since both dates are plain strings.
        /// </summary>
        public decimal FromQuantity { get; set; }
        public decimal ToQuantity { get; set; }
        public decimal DiscountPercent { get; set; }
        public string PriceTypeName { get; set; }
        public string StatementDiscountDesc { get; set; }
    }
}
