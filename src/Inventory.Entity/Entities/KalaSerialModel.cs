/*
 * Records one SerialNo for a GKalaID within an operation given by OperKind and GOperID, with
 * store, unit, quantity and audit strings; the class has no logic.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaSerialModel : BaseEntity
    {
        public string SerialNo { get; set; }
        public Guid GKalaSerialID { get; set; }
        public string SerialDate { get; set; }
        /// <summary>
        /// OperKind is a byte (0 to 255) and OperKindName is a separate string; nothing here keeps
        /// the name matched to the code.
        /// </summary>
        public byte OperKind { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GOperID { get; set; }
        public int KalaSerialID { get; set; }
        public Guid GInvID { get; set; }
        public string FaniNo { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public string vahed1 { get; set; }
        public string PeygiriNo { get; set; }
        public string OperKindName { get; set; }
        /// <summary>
        /// Varede and Sadere are independent decimals, and no balance between them is computed
        /// here.
        /// </summary>
        public decimal Varede { get; set; }
        public Guid GSecUnitID { get; set; }
        public string SecUnitName { get; set; }
        public decimal SecUnitQuantity { get; set; }
        public string Description { get; set; }
        public string ExpDate { get; set; }
        public string WarrantyDate { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedDate { get; set; }
        public int FinancialYear { get; set; }
        public decimal Sadere { get; set; }
    }
}
