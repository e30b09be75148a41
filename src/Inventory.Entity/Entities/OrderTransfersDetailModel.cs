/*
 * Holds one row under a GOrderTransfersID, tied to an OrderStockItemsModel line by the shared
 * GOrderStockItemsID, with the FreeScale and FullScale numbers and their Weith values.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class OrderTransfersDetailModel : BaseEntity
    {
        public int OrderTransfersDetailID { get; set; }
        public Guid GOrderStockItemsID { get; set; }
        public Guid GOrderTransfersDetailID { get; set; }
        public Guid GOrderTransfersID { get; set; }
        public string FreeScaleNo { get; set; }
        public string FullScaleNo { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public string Vahed1 { get; set; }
        public decimal Quantityv1 { get; set; }
        public string SecUnitName { get; set; }
        public decimal SecUnitQuantity { get; set; }
        /// <summary>
        /// FreeScaleWeith and FullScaleWeith are stored separately, and no difference between them
        /// is computed. OwnCompanyScale is an independent value as well.
        /// </summary>
        public decimal FreeScaleWeith { get; set; }
        public decimal FullScaleWeith { get; set; }
        public int RowNo { get; set; }
        public decimal OwnCompanyScale { get; set; }
    }
}
