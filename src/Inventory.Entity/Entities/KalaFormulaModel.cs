/*
 * Links a GKalaID to a GMasterKalaID with a decimal Amount and a SerialForce flag, plus display
 * strings; it has no logic.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaFormulaModel : BaseEntity
    {
        public Guid GKalaFormulaID { get; set; }
        public Guid GMasterKalaID { get; set; }
        public Guid GKalaID { get; set; }
        /// <summary>
        /// KalaID is an int kept alongside the Guid GKalaID, and nothing here keeps the two in
        /// step.
        /// </summary>
        public int KalaID { get; set; }
        public string FaniNo { get; set; }
        public string IranCode { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public string Vahed1 { get; set; }
        public decimal Amount { get; set; }
        public bool SerialForce { get; set; }
    }
}
