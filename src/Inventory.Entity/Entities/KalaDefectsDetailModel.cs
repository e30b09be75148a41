/*
 * Holds one row of a KalaDefectsMasterModel, whose kalaDefectsDetailModels list holds this type;
 * GKalaDefectsMasterID here has the same name and Guid type as the master's key.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaDefectsDetailModel : BaseEntity
    {
        public Guid GKalaDefectsMasterID { get; set; }
        public Guid GKalaDefectsDetailID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GDefaultKalaDefectsID { get; set; }
        public string DetailDescription { get; set; }
        /// <summary>
        /// KalaName and the strings after it are plain copies beside the Guid keys; nothing here
        /// loads them or checks them against those keys.
        /// </summary>
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public string DefaultKalaDefectsTitle { get; set; }
        public string DefaultKalaDefectsGroupCode { get; set; }
        public string DefaultKalaDefectsGroupName { get; set; }
    }
}
