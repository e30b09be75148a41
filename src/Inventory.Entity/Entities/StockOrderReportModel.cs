/*
 * Holds one line of an order report: order number and date, inventory, item and group, quantity
 * and a set of price fields, customer and sub-detail groups, a status code and title, six
 * Code/Name slots, a secondary unit, a serial range and detail account codes. Every amount is a
 * stored decimal and nothing computes totals, so the row shows what its source supplied.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class StockOrderReportModel : BaseEntity
    {
        public Guid GOrderStockID { get; set; }
        public string OrderStockNo { get; set; }
        public string OrderStockDate { get; set; }
        public Guid GInvID { get; set; }
        public string InvName { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string vahed1 { get; set; }
        public Guid GGroupID { get; set; }
        public string GroupName { get; set; }
        public string GroupCode { get; set; }
        /// <summary>
        /// Sits beside UnitPrice, TotalPriceOfKala, DiscountPercent, DiscountPrice, VATPrice,
        /// TotalPriceWithDiscount and TotalPrice; no formula ties them here, so a change to one
        /// needs the others set by the caller.
        /// </summary>
        public decimal Quantityv1 { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal TotalPriceOfKala { get; set; }
        public decimal DiscountPercent { get; set; }
        public decimal DiscountPrice { get; set; }
        public decimal VATPrice { get; set; }
        public decimal TotalPriceWithDiscount { get; set; }
        public decimal TotalPrice { get; set; }
        public Guid GCustID { get; set; }
        public string SubDetailName { get; set; }
        public string SubDetailCode { get; set; }
        /// <summary>
        /// A byte shown with Title; the meaning of each value is not defined here.
        /// </summary>
        public byte FinalStatusCode { get; set; }
        public string Title { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName6 { get; set; }
        public string Code1 { get; set; }
        public string Name1 { get; set; }
        public string Code2 { get; set; }
        public string Name2 { get; set; }
        public string Code3 { get; set; }
        public string Name3 { get; set; }
        public string Code4 { get; set; }
        public string Name4 { get; set; }
        public string Code5 { get; set; }
        public string Name5 { get; set; }
        public string Code6 { get; set; }
        public string Name6 { get; set; }
        public string FaniNo { get; set; }
        public string SecUnitName { get; set; }
        public decimal SecUnitQuantity { get; set; }
        public string KalaDescript { get; set; }
        /// <summary>
        /// FromSerial and ToSerial are text, unchecked against each other or the quantity.
        /// </summary>
        public string FromSerial { get; set; }
        public string ToSerial { get; set; }
        public string KalaLabel { get; set; }
        /// <summary>
        /// The Detail codes are strings only, without Guids, unlike the SubDetail groups above.
        /// </summary>
        public string DetailAccCode { get; set; }
        public string DetailSubDetailCode { get; set; }
        public string DetailSubDetailCode5 { get; set; }
        public string DetailSubDetailCode6 { get; set; }
    }
}
