/*
 * Ties a GKalaID to a GStoreWieldID and a GStoreWieldDetailInvID, with name, number, barcode, unit
 * and reference text fields, on BaseEntity with no logic.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class StoreWieldDetailKalaModel : BaseEntity
    {
        public Guid GStoreWieldDetailKalaID { get; set; }
        public Guid GStoreWieldID { get; set; }
        public Guid GStoreWieldDetailInvID { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public string BarCode { get; set; }
        public string vahed1 { get; set; }
        public Guid GInvID { get; set; }
        /// <summary>
        /// GKalaSecUnitID is a non-nullable Guid, so an absent value reads as Guid.Empty.
        /// </summary>
        public Guid GKalaSecUnitID { get; set; }
        public string SecUnitName { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
    }
}
