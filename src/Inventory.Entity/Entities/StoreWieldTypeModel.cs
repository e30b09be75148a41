/*
 * Pairs a StoreWieldTypeTitle string with its Guid GStoreWieldTypeCode on BaseEntity.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class StoreWieldTypeModel : BaseEntity
    {
        public string StoreWieldTypeTitle { get; set; }
        public Guid GStoreWieldTypeCode { get; set; }
    }
}
