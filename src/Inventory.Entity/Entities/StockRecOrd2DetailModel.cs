/*
 * Holds five Guid references and a RecOrdKind string as plain settable properties on BaseEntity;
 * nothing here sets or checks them.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class StockRecOrd2DetailModel : BaseEntity
    {
        public Guid GStockRecOrd2DetailID { get; set; }
        public Guid GDetailID { get; set; }
        public Guid GOrderKindCode { get; set; }
        public Guid GReciveKindCode { get; set; }
        public Guid GAccID { get; set; }
        public string RecOrdKind { get; set; }
    }
}
