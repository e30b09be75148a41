/*
 * Holds one row of a buy-price report per item within a group: item identifiers and labels, a
 * PeygiriNo string, and four decimals UnitPrice, OtherCost, DisCount and TotalPrice.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class ReportBuyPriceModel : BaseEntity
    {
        public Guid GGroupID { get; set; }
        public string GroupCode { get; set; }
        public string GroupName { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string Vahed1 { get; set; }
        public string FaniNo { get; set; }
        public string PeygiriNo { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal OtherCost { get; set; }
        /// <summary>
        /// TotalPrice is stored, not derived from the other amounts, so the row shows whatever its
        /// source computed.
        /// </summary>
        public decimal DisCount { get; set; }
        public decimal TotalPrice { get; set; }
        /// <summary>
        /// Code1 to Code6 pair by number with Name1 to Name6; the six slots are fixed properties
        /// rather than a collection.
        /// </summary>
        public string Code1 { get; set; }
        public string Code2 { get; set; }
        public string Code3 { get; set; }
        public string Code4 { get; set; }
        public string Code5 { get; set; }
        public string Code6 { get; set; }
        public string Name1 { get; set; }
        public string Name2 { get; set; }
        public string Name3 { get; set; }
        public string Name4 { get; set; }
        public string Name5 { get; set; }
        public string Name6 { get; set; }
    }
}
