/*
 * Holds a GSystemTransferID with its SystemTransferCode and SystemTransferName as plain properties
 * on BaseEntity.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class SystemTransferModel : BaseEntity
    {
        public Guid GSystemTransferID { get; set; }
        public string SystemTransferCode { get; set; }
        public string SystemTransferName { get; set; }
    }
}
