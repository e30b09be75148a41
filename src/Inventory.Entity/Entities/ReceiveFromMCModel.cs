/*
 * Holds the header of a ReceiveFromMC record: int and Guid ids, number, date and Atf as strings, a
 * customer reference, a GFormulaID, and a main and a secondary quantity. Detail lines point back
 * here through GReceiveFromMCID.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class ReceiveFromMCModel : BaseEntity
    {
        public int ReceiveFromMCID { get; set; }
        public Guid GReceiveFromMCID { get; set; }
        public string ReceiveFromMCNo { get; set; }
        public string ReceiveFromMCDate { get; set; }
        public string ReceiveFromMCAtf { get; set; }
        public bool IsPersonel { get; set; }
        public Guid GCustomerID { get; set; }
        public string CustNo { get; set; }
        public string CustName { get; set; }
        public string SDescription { get; set; }
        public Guid GFormulaID { get; set; }
        public decimal Quantity { get; set; }
        public Guid GSecUnitID { get; set; }
        public decimal SecQuantity { get; set; }
    }
}
