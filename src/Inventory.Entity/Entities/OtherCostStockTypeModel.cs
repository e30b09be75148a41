/*
 * Defines one other-cost type with both an int and a Guid identifier plus a string code and name.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class OtherCostStockTypeModel : BaseEntity
    {
        public string OtherCostStockTypeCode { get; set; }
        public string OtherCostStockTypeName { get; set; }
        public Guid GOtherCostStockTypeID { get; set; }
        public int OtherCostStockTypeID { get; set; }
    }
}
