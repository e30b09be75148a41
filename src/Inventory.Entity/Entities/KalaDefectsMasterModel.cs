/*
 * Carries one header record and, in kalaDefectsDetailModels, its KalaDefectsDetailModel rows; the
 * class only stores values and runs no logic.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaDefectsMasterModel : BaseEntity
    {
        public Guid GKalaDefectsMasterID { get; set; }
        /// <summary>
        /// Date is a DateTime, while ShipmentDate is a string, so only Date is type-checked.
        /// </summary>
        public DateTime Date { get; set; }
        public string Description { get; set; }
        public string FilePath { get; set; }
        public string FactorNo { get; set; }
        public string CustNo { get; set; }
        public string CustTitle { get; set; }
        public string CustName { get; set; }
        public Guid GCustomerID { get; set; }
        public string ShipmentCode { get; set; }
        public string ShipmentDate { get; set; }
        public string ShipmentTitle { get; set; }
        public int ShipmentTypeId { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Starts as null, not as an empty list, so a caller must assign a list before adding rows.
        /// </summary>
        public List<KalaDefectsDetailModel> kalaDefectsDetailModels { get; set; }
    }
}
