/*
 * One row of a serial change, plus the inherited GCompanyID, linked by GChangeSerialID and
 * GKalaSerialID, with Kala display fields carried as strings.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class ChangeSerialDetailModel : BaseEntity
    {
        public Guid GChangeSerialDetailID { get; set; }
        public int ChangeSerialDetailID { get; set; }
        public Guid GChangeSerialID { get; set; }
        public string Description { get; set; }
        public string ExpDate { get; set; }
        public Guid GKalaSerialID { get; set; }
        /// <summary>
        /// OperCount is an int while Quantity and Tedad are decimals; none of them is derived from
        /// another here.
        /// </summary>
        public int OperCount { get; set; }
        /// <summary>
        /// OperKind and OperKindCode are two separate bytes, each ranging 0–255.
        /// </summary>
        public byte OperKind { get; set; }
        public byte OperKindCode { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// ExpDate, SerialDate and WarrantyDate are strings with no date checks.
        /// </summary>
        public string SerialDate { get; set; }
        public string SerialNo { get; set; }
        public decimal Tedad { get; set; }
        public string WarrantyDate { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string Vahed { get; set; }
        public string FaniNo { get; set; }
    }
}
