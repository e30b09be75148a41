/*
 * Holds counting results as plain properties on BaseEntity: three Counting strings, each beside a
 * DecimalCounting value, a disparity and amount, item, GInvID and second-unit details, and a
 * SerialForce flag. The only logic is AmountDisparity2, which reduces AmountDisparity to its sign.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class StoreWieldCountingModel : BaseEntity
    {
        /// <summary>
        /// Each CountingN string and its DecimalCountingN are set separately; nothing here keeps
        /// them in step or parses one into the other.
        /// </summary>
        public string Counting1 { get; set; }
        public decimal DecimalCounting1 { get; set; }
        public string Counting2 { get; set; }
        public decimal DecimalCounting2 { get; set; }
        public string Counting3 { get; set; }
        public decimal DecimalCounting3 { get; set; }
        public decimal AmountDisparity { get; set; }
        public decimal Amount { get; set; }
        public Guid GStoreWieldCountingID { get; set; }
        public Guid GStoreWieldID { get; set; }
        public Guid GStoreWieldDetailKalaID { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public string vahed1 { get; set; }
        public string BarCode { get; set; }
        public Guid GInvID { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
        public string FaniNo { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public Guid GKalaSecUnitID { get; set; }
        public string SecUnitName { get; set; }
        public decimal MainUnitAmt { get; set; }
        public decimal SecUnitAmt { get; set; }
        public decimal SecUnitQuantity1 { get; set; }
        public decimal SecUnitQuantity2 { get; set; }
        public decimal SecUnitQuantity3 { get; set; }
        public decimal TotalPrice { get; set; }
        /// <summary>
        /// Computed on every read with Math.Sign, so it is always -1, 0 or 1 and has no setter; for
        /// example an AmountDisparity of -3.5 gives -1, 0 gives 0 and 12 gives 1.
        /// </summary>
        public int AmountDisparity2 => Math.Sign(AmountDisparity);
        public bool SerialForce { get; set; }
    }
}
