/*
 * One extra cost attached to a bill stock through GBillStockId, with GMoinId and three Tafzil
 * Guids, plus the inherited GCompanyID.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class BillStockOtherCostModel : BaseEntity
    {
        public string Description { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// The byte type code and the Guid GBillStockOtherCostTypeCode are independent properties.
        /// </summary>
        public byte BillStockOtherCostTypeCode { get; set; }
        public Guid GBillStockOtherCostId { get; set; }
        public Guid GBillStockOtherCostTypeCode { get; set; }
        public Guid GBillStockId { get; set; }
        public Guid GMoinId { get; set; }
        public Guid GTafzilId { get; set; }
        public Guid GTafzil5Id { get; set; }
        public Guid GTafzil6Id { get; set; }
    }
}
