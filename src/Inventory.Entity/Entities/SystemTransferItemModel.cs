/*
 * Describes one table under a GSystemTransferID: its priority, name, key field, parent table, file
 * name, type, and date column name and type, all as plain properties on BaseEntity.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class SystemTransferItemModel : BaseEntity
    {
        public Guid GSystemTransferItemID { get; set; }
        public Guid GSystemTransferID { get; set; }
        /// <summary>
        /// TransferTablePriority is only stored here; this class does not sort by it.
        /// </summary>
        public int TransferTablePriority { get; set; }
        public string TransferTableName { get; set; }
        public string PKFieldName { get; set; }
        public string ParentTransferTableName { get; set; }
        public string TableFileName { get; set; }
        public byte TableType { get; set; }
        public string TableDateName { get; set; }
        public byte TableDateType { get; set; }
    }
}
