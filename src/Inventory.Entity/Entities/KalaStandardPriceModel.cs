/*
 * Holds a decimal Price for one GKalaID and GInvId in one FinancialYear, with int and Guid keys
 * and copied display names.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaStandardPriceModel : BaseEntity
    {
        public int KalaStandardPriceID { get; set; }
        public decimal Price { get; set; }
        public int FinancialYear { get; set; }
        public Guid GKalaStandardPriceID { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public string Vahed1 { get; set; }
        public Guid GInvId { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
    }
}
