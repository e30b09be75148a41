/*
 * Groups PriceByBuy, PriceBySale and RemainPrice under one OperKind code and its OperName text,
 * with no computation between them.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaGardeshMainModel : BaseEntity
    {
        public decimal PriceByBuy { get; set; }
        public decimal PriceBySale { get; set; }
        public int OperKind { get; set; }
        public string OperName { get; set; }
        public decimal RemainPrice { get; set; }
    }
}
