/*
 * Describes one operation row for an item in an inventory, with the operation date, name, number
 * and description as text, a SaleQuantity and a SumRemain amount; no running total is computed
 * here.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class RecieptStockDetailModel : BaseEntity
    {
        public Guid GInvID { get; set; }
        public Guid GKalaID { get; set; }
        public string InvName { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public string Vahed1 { get; set; }
        public string FaniNo { get; set; }
        public string OperDate { get; set; }
        public string OperName { get; set; }
        public string OperNo { get; set; }
        public string OperDesc { get; set; }
        public decimal SaleQuantity { get; set; }
        public decimal SumRemain { get; set; }
    }
}
