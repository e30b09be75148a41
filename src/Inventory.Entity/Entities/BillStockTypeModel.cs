/*
 * Pairs BillStockTypeName with a Guid GBillStockTypeCode, plus the inherited GCompanyID.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class BillStockTypeModel : BaseEntity
    {
        public string BillStockTypeName { get; set; }
        public Guid GBillStockTypeCode { get; set; }
    }
}
