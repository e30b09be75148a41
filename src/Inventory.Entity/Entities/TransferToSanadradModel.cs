/*
 * Links a GTransferID to a GSanadradID and a GSanadID under its own GTransferToSanadradID, as
 * plain properties.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class TransferToSanadradModel : BaseEntity
    {
        public Guid GTransferToSanadradID { get; set; }
        public Guid GTransferID { get; set; }
        public Guid GSanadradID { get; set; }
        public Guid GSanadID { get; set; }
    }
}
