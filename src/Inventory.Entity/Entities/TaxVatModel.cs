/*
 * Holds a FromDate and ToDate range as strings, with TaxPercent, VatPercent and a SumPercent that
 * is stored separately and is not computed from the other two here.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class TaxVatModel : BaseEntity
    {
        public int InvTaxVatId { get; set; }
        public Guid GInvTaxVatId { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public decimal TaxPercent { get; set; }
        public decimal VatPercent { get; set; }
        public decimal SumPercent { get; set; }
    }
}
