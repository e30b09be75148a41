/*
 * Flat row for one Kala in an Inv, with units, serials, amounts, prices, an order point and four
 * code/name pairs. It does not derive BaseEntity but declares its own GCompanyID, so it cannot be
 * passed where a BaseEntity is expected.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class InvKalaEntity
    {
        public Guid GKalaID { get; set; }
        public Guid GInvID { get; set; }
        public Guid GKalaSecUnitID { get; set; }
        public string GroupName { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string Vahed1 { get; set; }
        public string FaniNo { get; set; }
        public string SecUnitName { get; set; }
        /// <summary>
        /// LstSerials has no initializer, so it is null until assigned, and callers must create the
        /// list before adding serials.
        /// </summary>
        public List<KalaSerialModel> LstSerials { get; set; }
        /// <summary>
        /// The amount, price and stock figures are independent decimals; AveragePrice is stored,
        /// not computed from Amount and Price.
        /// </summary>
        public decimal FirstAmount { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal FirstPrice { get; set; }
        public decimal OrderPoint { get; set; }
        public string RadyabiNo { get; set; }
        public string SefareshNo { get; set; }
        public Guid GCompanyID { get; set; }
        public decimal Amount { get; set; }
        public decimal Price { get; set; }
        public decimal AveragePrice { get; set; }
        public decimal StockAmount { get; set; }
        public int FinancialYear { get; set; }
        public Guid GInvKalaId { get; set; }
        public Guid GGroupID { get; set; }
        public string Code1 { get; set; }
        public string Code2 { get; set; }
        public string Code3 { get; set; }
        public string Code4 { get; set; }
        public string Name1 { get; set; }
        public string Name2 { get; set; }
        public string Name3 { get; set; }
        public string Name4 { get; set; }
        public decimal SecUnitQuantity { get; set; }
        /// <summary>
        /// SerialForce is a plain bool, and nothing here checks LstSerials against it.
        /// </summary>
        public bool SerialForce { get; set; }
    }
}
