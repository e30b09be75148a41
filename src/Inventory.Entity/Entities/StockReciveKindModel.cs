/*
 * Pairs a ReciveKindName string with an int ReciveKindCode on BaseEntity, with no logic.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class StockReciveKindModel : BaseEntity
    {
        public string ReciveKindName { get; set; }
        public int ReciveKindCode { get; set; }
    }
}
