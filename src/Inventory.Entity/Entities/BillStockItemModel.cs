/*
 * One line item of a bill stock, plus the inherited GCompanyID: Kala identity, quantities, units,
 * costs, discounts and packing values. No logic ties these values together.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class BillStockItemModel : BaseEntity
    {
        public int BillStockItemID { get; set; }
        public Guid GBillStockItemID { get; set; }
        public Guid GBillStockID { get; set; }
        public Guid GKalaID { get; set; }
        /// <summary>
        /// GroupID is an int here, while other models refer to groups by a Guid GGroupID.
        /// </summary>
        public int GroupID { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string Vahed1 { get; set; }
        /// <summary>
        /// Quantityv1 and AcceptQuantity are independent, and nothing here limits one by the other.
        /// </summary>
        public decimal Quantityv1 { get; set; }
        public decimal AcceptQuantity { get; set; }
        public byte QualityCode { get; set; }
        public string QualityDesc { get; set; }
        public decimal OtherCost { get; set; }
        public string RadyabiNo { get; set; }
        public string SefareshNo { get; set; }
        /// <summary>
        /// GKalaSecUnitID, SecUnitName and SecUnitQuantity are stored separately; SecUnitQuantity
        /// is not derived from Quantityv1.
        /// </summary>
        public Guid GKalaSecUnitID { get; set; }
        public string SecUnitName { get; set; }
        public decimal SecUnitQuantity { get; set; }
        public decimal VATPrice { get; set; }
        public string Descript { get; set; }
        /// <summary>
        /// DiscountPercent and DiscountPrice are both stored, and neither is computed from the
        /// other.
        /// </summary>
        public decimal DiscountPercent { get; set; }
        public decimal DiscountPrice { get; set; }
        public bool IsAward { get; set; }
        public string DescQuality { get; set; }
        public string BastehKind { get; set; }
        public decimal BastehCount { get; set; }
        public decimal CountInBasteh { get; set; }
    }
}
