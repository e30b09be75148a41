/*
 * Holds one transfer record tied to an order through GOrderTransfersID and GOrderStockID, carrying
 * vehicle, driver, company and document text alongside decimal amounts. It inherits BaseEntity and
 * adds no behaviour, so its values are only as valid as whatever fills them.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class OrderTransfersModel : BaseEntity
    {
        public string CarName { get; set; }
        public string CarPelak { get; set; }
        public string GovahiNameNo { get; set; }
        public string DriverName { get; set; }
        public string CompanyCode { get; set; }
        public string CompanyName { get; set; }
        public string BarnameNo { get; set; }
        /// <summary>
        /// Kept as a string, so no date parsing or validation happens here.
        /// </summary>
        public string BarnameDate { get; set; }
        public decimal Price { get; set; }
        public string BeforBargeNo { get; set; }
        public string AfterbargeNo { get; set; }
        public decimal FreeScale { get; set; }
        public decimal PoorScale { get; set; }
        public string UnitName { get; set; }
        public Guid GOrderTransfersID { get; set; }
        public Guid GOrderStockID { get; set; }
        public decimal InvCostPrice { get; set; }
        public string PardakhtType { get; set; }
        public string DaryaftType { get; set; }
    }
}
