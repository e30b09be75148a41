/*
 * Holds four Guids: its own key, a GOrderStockID, a GSanadID and a GSanadradID, and links the
 * first to the other two.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class OrderStockToSanadradModel : BaseEntity
    {
        public Guid GOrderStockToSanadradID { get; set; }
        public Guid GOrderStockID { get; set; }
        public Guid GSanadID { get; set; }
        public Guid GSanadradID { get; set; }
    }
}
