/*
 * Holds a detail row under GTransfersID, tied to a GReceiptStockItemID: item text, quantity, two
 * scale numbers with their weights, quality, row number and OwnCompanyScale.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class TransfersDetailModel : BaseEntity
    {
        public int TransfersDetailID { get; set; }
        public Guid GReceiptStockItemID { get; set; }
        public Guid GTransfersDetailID { get; set; }
        public Guid GTransfersID { get; set; }
        public string FreeScaleNo { get; set; }
        public string FullScaleNo { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public string Vahed1 { get; set; }
        public decimal Quantityv1 { get; set; }
        /// <summary>
        /// FreeScaleWeith and FullScaleWeith are stored as given; no difference between them is
        /// computed here.
        /// </summary>
        public decimal FreeScaleWeith { get; set; }
        public decimal FullScaleWeith { get; set; }
        public byte QualityCode { get; set; }
        public int RowNo { get; set; }
        public decimal OwnCompanyScale { get; set; }
    }
}
