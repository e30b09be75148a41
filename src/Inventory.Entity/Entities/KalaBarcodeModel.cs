/*
 * Pairs a Barcode string with a GKalaId Guid, an int KalaBarcodeId and a byte CreateType, and runs
 * no logic.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaBarcodeModel : BaseEntity
    {
        public int KalaBarcodeId { get; set; }
        public string Barcode { get; set; }
        public Guid GKalaId { get; set; }
        public byte CreateType { get; set; }
    }
}
