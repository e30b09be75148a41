/*
 * Ties a SerialNo and a decimal Quantity to a GStoreWieldDetailKalaID and a GStoreWieldID, and
 * carries both an int and a Guid identifier.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class StoreWieldSerialModel : BaseEntity
    {
        public int StoreWieldSerialID { get; set; }
        public Guid GStoreWieldDetailKalaID { get; set; }
        public Guid GStoreWieldID { get; set; }
        public Guid GStoreWieldSerialID { get; set; }
        public string SerialNo { get; set; }
        public decimal Quantity { get; set; }
    }
}
