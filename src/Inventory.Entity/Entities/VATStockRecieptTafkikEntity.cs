/*
 * Holds a GKalaId and a GReceiptStockId with names, number, a string date and a customer name,
 * plus Amount, UnitPrice, VAT and SumPrice, without deriving from BaseEntity.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class VATStockRecieptTafkikEntity
    {
        public Guid GKalaId { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public Guid GReceiptStockId { get; set; }
        public string ReceiptStockDate { get; set; }
        public string ReceiptStockNo { get; set; }
        public string CustomerName { get; set; }
        public decimal Amount { get; set; }
        public decimal VAT { get; set; }
        /// <summary>
        /// SumPrice is stored, not computed from Amount, UnitPrice and VAT.
        /// </summary>
        public decimal SumPrice { get; set; }
        public string Vahed1 { get; set; }
        public decimal UnitPrice { get; set; }
    }
}
