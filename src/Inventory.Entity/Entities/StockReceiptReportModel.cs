/*
 * Flat record with no logic of its own, built from auto-properties on BaseEntity: receipt header
 * fields, item and group codes and names, price amounts, and several code/name text pairs. Every
 * value can be set and none is checked. Unset Guids stay Guid.Empty, decimals 0 and strings null,
 * so a caller cannot tell an unset amount from a real zero.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class StockReceiptReportModel : BaseEntity
    {
        public Guid GReceiptStockID { get; set; }
        public string ReceiptStockNo { get; set; }
        /// <summary>
        /// The date is kept as a string, not a DateTime, so this class neither parses nor checks
        /// its format.
        /// </summary>
        public string ReceiptStockDate { get; set; }
        public Guid GInvID { get; set; }
        public string InvName { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string vahed1 { get; set; }
        public Guid GGroupID { get; set; }
        public string GroupCode { get; set; }
        public string GroupName { get; set; }
        /// <summary>
        /// These decimal amounts are each stored on their own and no property derives one from
        /// another, so a total such as QFPrice is not recomputed when UnitPrice or Quantityv1
        /// change.
        /// </summary>
        public decimal Quantityv1 { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal QFPrice { get; set; }
        public decimal DiscountPrice { get; set; }
        public decimal OtherCost { get; set; }
        public decimal RowCostPrice { get; set; }
        public decimal VAT { get; set; }
        public Guid GCustID { get; set; }
        public string SubDetailName { get; set; }
        public string SubDetailCode { get; set; }
        /// <summary>
        /// FinalStatusCode is a byte, so only values 0 to 255 fit.
        /// </summary>
        public byte FinalStatusCode { get; set; }
        public string Title { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public string ReciveKindName { get; set; }
        /// <summary>
        /// Code1 to Code6 and Name1 to Name6 are separate string properties rather than a
        /// collection, so reading them by number means naming each one, and a seventh pair would
        /// need two new properties.
        /// </summary>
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
        public string Descript { get; set; }
        public string FromSerial { get; set; }
        public string ToSerial { get; set; }
        public string KalaLabel { get; set; }
        public string CurrencyTypeName { get; set; }
        public decimal CurrencyPrice { get; set; }
        public decimal QFPriceArzi { get; set; }
        public int FactKind { get; set; }
        public decimal OtherCostVAT { get; set; }
        public decimal BrokenAmount { get; set; }
        public decimal SumBroken { get; set; }
        public string BrokenDate { get; set; }
        public string YektaDedicate { get; set; }
        public string YektaDedicateName { get; set; }
        public string YektaIdentity { get; set; }
        public string YektaName { get; set; }
        public string YektaVahed { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName6 { get; set; }
    }
}
