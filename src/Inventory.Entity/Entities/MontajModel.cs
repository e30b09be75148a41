/*
 * Header record that MontajConsumModel and MontajProductModel lines point to through GMontajID,
 * holding the number, date, description, status and audit fields.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class MontajModel : BaseEntity
    {
        public Guid GMontajID { get; set; }
        public string MontajNo { get; set; }
        public string MontajAtf { get; set; }
        public string MontajDate { get; set; }
        public string MontajDescription { get; set; }
        /// <summary>
        /// IsMontaj is a plain bool. StatusCode (a byte) and StatusName are kept separately and are
        /// not synced here.
        /// </summary>
        public bool IsMontaj { get; set; }
        public Guid GSanadID { get; set; }
        public byte OperKind { get; set; }
        public Guid GOperID { get; set; }
        public int FinancialYear { get; set; }
        public Guid CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid LastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public int MontajID { get; set; }
        public byte StatusCode { get; set; }
        public string StatusName { get; set; }
    }
}
