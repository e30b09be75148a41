/*
 * Flat record on BaseEntity: a receipt number and date, InvCode/InvName, CustNo/CustName, national
 * and tax ids, a sub-detail, KalaPrice, VATPrice and a VATOption flag.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class VATEtebarModel : BaseEntity
    {
        public int RowId { get; set; }
        public int SanadType { get; set; }
        public string ReceiptStockNo { get; set; }
        public string ReceiptStockDate { get; set; }
        public string YearPeriod { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
        public string CustNo { get; set; }
        public string CustName { get; set; }
        public string CustNationalId { get; set; }
        public string TaxId { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
        public decimal KalaPrice { get; set; }
        /// <summary>
        /// VATPrice is stored, not derived from KalaPrice, and VATOption does not change it within
        /// this class.
        /// </summary>
        public decimal VATPrice { get; set; }
        public bool VATOption { get; set; }
    }
}
