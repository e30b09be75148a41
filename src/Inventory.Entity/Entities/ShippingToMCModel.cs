/*
 * Mirrors ReceiveFromMCModel field for field under ShippingToMC names: ids, number, date, Atf,
 * IsPersonel, customer, description, formula, and main and secondary quantities.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class ShippingToMCModel : BaseEntity
    {
        public int ShippingToMCID { get; set; }
        public Guid GShippingToMCID { get; set; }
        public string ShippingToMCNo { get; set; }
        public string ShippingToMCDate { get; set; }
        public string ShippingToMCAtf { get; set; }
        public bool IsPersonel { get; set; }
        public Guid GCustomerID { get; set; }
        public string CustNo { get; set; }
        public string CustName { get; set; }
        public string SDescription { get; set; }
        public Guid GFormulaID { get; set; }
        public decimal Quantity { get; set; }
        public Guid GSecUnitID { get; set; }
        public decimal SecQuantity { get; set; }
    }
}
