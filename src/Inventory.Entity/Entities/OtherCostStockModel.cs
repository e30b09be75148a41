/*
 * Describes one extra cost linked to a receipt through GRecieptStockId, with price, VAT and a
 * currency group (GCurrencyTypeID, CurrencyRate, CurrencyPrice, CurrencyTypeName) beside a single
 * account chain of Moin, Tafzil, Tafzil5 and Tafzil6 Guids and codes. No relation between Price,
 * CurrencyRate and CurrencyPrice is computed here; any conversion happens where the values are
 * filled.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class OtherCostStockModel : BaseEntity
    {
        public string Description { get; set; }
        public decimal Price { get; set; }
        public decimal VATPrice { get; set; }
        public string MoinCode { get; set; }
        public string MoinName { get; set; }
        public string TafzilCode { get; set; }
        public string Tafzil5Code { get; set; }
        public string Tafzil6Code { get; set; }
        public string TafzilName { get; set; }
        public string OtherCostStockTypeName { get; set; }
        public byte PardakhtTypeCode { get; set; }
        /// <summary>
        /// A plain flag that is false unless set.
        /// </summary>
        public bool SupplierPayment { get; set; }
        public Guid GMoinId { get; set; }
        public Guid GTafzilId { get; set; }
        public Guid GTafzil5Id { get; set; }
        public Guid GTafzil6Id { get; set; }
        public Guid GCurrencyTypeID { get; set; }
        public decimal CurrencyRate { get; set; }
        public string TaxId { get; set; }
        public Guid GAttachFileId { get; set; }
        /// <summary>
        /// Spelled GRecieptStockId here while other types use GReceiptStockID, so mapping by name
        /// must match each spelling exactly.
        /// </summary>
        public Guid GRecieptStockId { get; set; }
        public byte OtherCostTypeCode { get; set; }
        public Guid GOtherCostStockTypeID { get; set; }
        public decimal CurrencyPrice { get; set; }
        public long Id { get; set; }
        public Guid GId { get; set; }
        public string CurrencyTypeName { get; set; }
    }
}
