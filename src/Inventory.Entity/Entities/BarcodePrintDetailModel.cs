/*
 * One detail row of a print, plus the inherited GCompanyID. GBarcodePrintMasterID has the same
 * name and type as the property in BarcodePrintMasterModel.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class BarcodePrintDetailModel : BaseEntity
    {
        public int BarcodePrintCount { get; set; }
        public Guid GBarcodePrintDetailID { get; set; }
        public Guid GBarcodePrintMasterID { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        /// <summary>
        /// vahed1 and barCode keep their lowercase names, which any name-based mapping must match
        /// exactly.
        /// </summary>
        public string vahed1 { get; set; }
        public string FaniNo { get; set; }
        public string barCode { get; set; }
    }
}
