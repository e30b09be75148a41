/*
 * Summarises the other cost of one receipt, identified by GReceiptStockId with its number and date
 * as strings, together with the payment-type and cost-type names and the Moin, Tafzil, Tafzil5 and
 * Tafzil6 Guid and code pairs it is booked against. OtherCost is the only amount, and there is no
 * VAT field.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class OtherCostStockRecieptKoliEntity
    {
        public string Description { get; set; }
        public string MoinCode { get; set; }
        public string PardakhtTypeName { get; set; }
        public string BuyFactureOtherCostTypeName { get; set; }
        public Guid GMoinId { get; set; }
        public decimal OtherCost { get; set; }
        public string ReceiptStockDate { get; set; }
        public Guid GReceiptStockId { get; set; }
        public string ReceiptStockNo { get; set; }
        public string Tafzil5Code { get; set; }
        public Guid GTafzil5Id { get; set; }
        public string Tafzil6Code { get; set; }
        public Guid GTafzil6Id { get; set; }
        public string TafzilCode { get; set; }
        public Guid GTafzilId { get; set; }
    }
}
