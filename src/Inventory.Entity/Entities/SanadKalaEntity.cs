/*
 * Represents one item movement row keyed by GSanadKalaID and SanadKalaID, linking an item, an
 * inventory and an operation (GOperID, OperKind, OperName, OperNo) in a financial year. Quantities
 * are kept as Varede and Sadere with VaredePrice and SaderePrice beside them, plus secondary-unit
 * versions, and none of these totals is derived here.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class SanadKalaEntity
    {
        public Guid GKalaID { get; set; }
        public Guid GInvID { get; set; }
        /// <summary>
        /// Text, so sorting rows by it depends on the stored format.
        /// </summary>
        public string OperDate { get; set; }
        public decimal Varede { get; set; }
        public decimal Sadere { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public Guid GOperID { get; set; }
        public int FinancialYear { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        /// <summary>
        /// A byte, so kinds range 0 through 255.
        /// </summary>
        public byte OperKind { get; set; }
        public string OperName { get; set; }
        public string OperNo { get; set; }
        public decimal OtherCost { get; set; }
        public decimal SaderePrice { get; set; }
        public Guid GSanadKalaID { get; set; }
        public decimal TotalPrice { get; set; }
        public string vahed1 { get; set; }
        public decimal VaredePrice { get; set; }
        public int SanadKalaID { get; set; }
        public decimal UnitPrice { get; set; }
        public Guid GKalaSecUnitID { get; set; }
        public decimal SecUnitVarede { get; set; }
        public decimal SecUnitSadere { get; set; }
        public bool IsAward { get; set; }
        public string Descript { get; set; }
    }
}
