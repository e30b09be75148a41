/*
 * GOrderKindCode is a Guid while OrderKindCode is an int. They are two separate values, and
 * nothing here links them.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class StockOrderKindModel : BaseEntity
    {
        public Guid GOrderKindCode { get; set; }
        public string OrderKindName { get; set; }
        public int OrderKindCode { get; set; }
        public Guid GAccID { get; set; }
    }
}
