/*
 * Carries a Description, a SumVAT total and four code/Guid pairs (Moin, Tafzil, Tafzil5, Tafzil6),
 * and does not derive from BaseEntity as most of these models do.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class VATStockKalaKoliEntity
    {
        public string Description { get; set; }
        public string MoinCode { get; set; }
        public Guid GMoinId { get; set; }
        public decimal SumVAT { get; set; }
        public string Tafzil5Code { get; set; }
        public Guid GTafzil5Id { get; set; }
        public string Tafzil6Code { get; set; }
        public Guid GTafzil6Id { get; set; }
        public string TafzilCode { get; set; }
        public Guid GTafzilId { get; set; }
    }
}
