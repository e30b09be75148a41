/*
 * Header of a bill stock, plus the inherited GCompanyID: a number, string dates, a status, costs
 * and, for each referenced party or user, a Guid next to code and name strings. The class only
 * stores values. Names such as CreatedByName, InvName or VendorName are not looked up from their
 * Guids here, so callers must set both the Guid and the name.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class BillStockModel : BaseEntity
    {
        public int BillStockID { get; set; }
        public Guid GBillStockID { get; set; }
        public string BillStockNo { get; set; }
        /// <summary>
        /// All dates are strings, so no parsing or ordering is enforced.
        /// </summary>
        public string BillStockDate { get; set; }
        public string BillStockDesc { get; set; }
        public string RegDate { get; set; }
        public int FinancialYear { get; set; }
        public int ReciveKindCode { get; set; }
        public string ReciveKindName { get; set; }
        public string CreatedDate { get; set; }
        public string LastUpdatedDate { get; set; }
        public string OkDate { get; set; }
        /// <summary>
        /// FinalStatusCode is a byte like FinalStatusModel.Code. BillStockTypeCode is also a byte,
        /// although BillStockTypeModel uses a Guid code.
        /// </summary>
        public byte FinalStatusCode { get; set; }
        /// <summary>
        /// OtherCost and Discount are stored values; this class does not sum them from
        /// BillStockItemModel or BillStockOtherCostModel rows.
        /// </summary>
        public decimal OtherCost { get; set; }
        public decimal Discount { get; set; }
        public string AtfNo { get; set; }
        public byte BillStockTypeCode { get; set; }
        public Guid GBuyFactureID { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public Guid GInvID { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedByName { get; set; }
        public Guid GOkBy { get; set; }
        public string OkByName { get; set; }
        public Guid GQcBy { get; set; }
        public string QcByName { get; set; }
        public string QcDate { get; set; }
        public Guid GSupplierID { get; set; }
        public Guid GMoinId { get; set; }
        public string MoinCode { get; set; }
        public string MoinName { get; set; }
        public Guid GTafzil5Id { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        public Guid GTafzil6Id { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName6 { get; set; }
        public Guid GTransferId { get; set; }
        public Guid GVendorID { get; set; }
        public string VendorCode { get; set; }
        public string VendorName { get; set; }
        public string CustName { get; set; }
        public string TahvilGirande { get; set; }
        public string TahvilDahande { get; set; }
    }
}
