/*
 * Header of a Kala assembly, plus the inherited GCompanyID, with a number, string dates, a status,
 * a Sanad link and audit Guids.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaAssemblyModel : BaseEntity
    {
        public Guid GKalaAssemblyID { get; set; }
        public string KalaAssemblyNo { get; set; }
        public string KalaAssemblyAtf { get; set; }
        public string KalaAssemblyDate { get; set; }
        public string KalaAssemblyDescription { get; set; }
        /// <summary>
        /// IsMontaj and IsHamgen are separate bools, so both or neither may be true; nothing here
        /// makes them exclusive.
        /// </summary>
        public bool IsMontaj { get; set; }
        public bool IsHamgen { get; set; }
        public Guid GSanadID { get; set; }
        /// <summary>
        /// OperKind is a byte paired with GOperID. StatusCode is a byte beside a stored StatusName,
        /// which is not derived from it.
        /// </summary>
        public byte OperKind { get; set; }
        public Guid GOperID { get; set; }
        public int FinancialYear { get; set; }
        public Guid CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid LastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        /// <summary>
        /// The int KalaAssemblyID and the Guid GKalaAssemblyID are kept independently.
        /// </summary>
        public int KalaAssemblyID { get; set; }
        public byte StatusCode { get; set; }
        public string StatusName { get; set; }
    }
}
