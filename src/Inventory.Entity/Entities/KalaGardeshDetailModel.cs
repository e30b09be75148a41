/*
 * Holds one row of buy, sale and remaining decimal prices for a GKalaId, with its display strings.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaGardeshDetailModel : BaseEntity
    {
        public Guid GKalaId { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string Vahed { get; set; }
        public string FaniNo { get; set; }
        /// <summary>
        /// OperDate is a plain string that nothing parses, so its format is whatever the filling
        /// code writes.
        /// </summary>
        public string OperDate { get; set; }
        public decimal PriceByBuy { get; set; }
        public decimal PriceBySale { get; set; }
        public decimal RemainPrice { get; set; }
    }
}
