/*
 * Defines a balancing type by a byte code, a Guid named GStockInventoryBalancingTypeCode, and a
 * title.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class StockInventoryBalancingTypeModel : BaseEntity
    {
        public string StockInventoryBalancingTypeTitle { get; set; }
        public byte StockInventoryBalancingTypeCode { get; set; }
        public Guid GStockInventoryBalancingTypeCode { get; set; }
    }
}
