/*
 * Ties a GSanadID to a FinancialYear and a byte Month, with a type code and name, a NeedToEdit
 * flag and a string SanadDate; Month is not range-checked here.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class YearMonthSanadModel : BaseEntity
    {
        public int FinancialYear { get; set; }
        public Guid GSanadID { get; set; }
        public Guid GYearMonthSanadID { get; set; }
        public byte Month { get; set; }
        public int YearMonthSanadID { get; set; }
        public byte YearMonthSanadTypeCode { get; set; }
        public string YearMonthSanadTypeName { get; set; }
        public bool NeedToEdit { get; set; }
        public string SanadDate { get; set; }
    }
}
