/*
 * Records one serial number's movement as Varede and Sadere for an operation identified by GOperID
 * and OperKind, in an inventory and financial year, with a secondary-unit quantity.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class SerialModel : BaseEntity
    {
        public int SerialID { get; set; }
        public Guid GSerialID { get; set; }
        public byte OperKind { get; set; }
        public string OperKindName { get; set; }
        public Guid GOperID { get; set; }
        public string SerialNo { get; set; }
        public decimal Varede { get; set; }
        public decimal Sadere { get; set; }
        public Guid GSecUnitID { get; set; }
        /// <summary>
        /// A string, so no date validation happens here.
        /// </summary>
        public string OperationDate { get; set; }
        public Guid GInvID { get; set; }
        public Guid GKalaSerialID { get; set; }
        public decimal SecUnitQuantity { get; set; }
        public int FinancialYear { get; set; }
    }
}
