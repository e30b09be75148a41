/*
 * Flat row for one Inv, plus the inherited GCompanyID. It holds the Inv's group, an Acc with three
 * Tafzil levels, a Kasr Acc with three Kasr Tafzil levels, a customer and a KalaMojodi figure.
 * Every reference is a Guid beside code and name strings that the class stores without any lookup.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class InvModel : BaseEntity
    {
        public string InvCode { get; set; }
        public string InvName { get; set; }
        public Guid GInvID { get; set; }
        public string InvGroupCode { get; set; }
        public string InvGroupName { get; set; }
        public Guid GInvGroupID { get; set; }
        public Guid GAccID { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        /// <summary>
        /// Tafzil levels use the suffixes none, 5 and 6, and the Kasr set repeats that pattern with
        /// its own Guids.
        /// </summary>
        public Guid GTafzilID { get; set; }
        public string TafzilCode { get; set; }
        public string TafzilName { get; set; }
        public Guid GTafzilID5 { get; set; }
        public string TafzilCode5 { get; set; }
        public string TafzilName5 { get; set; }
        public Guid GTafzilID6 { get; set; }
        public string TafzilCode6 { get; set; }
        public string TafzilName6 { get; set; }
        public Guid GKasrAccID { get; set; }
        public string KasrAccCode { get; set; }
        public string KasrAccName { get; set; }
        public Guid GKasrTafzilID { get; set; }
        public string KasrTafzilCode { get; set; }
        public string KasrTafzilName { get; set; }
        public Guid GKasrTafzilID5 { get; set; }
        public string KasrTafzilCode5 { get; set; }
        public string KasrTafzilName5 { get; set; }
        public Guid GKasrTafzilID6 { get; set; }
        public string KasrTafzilCode6 { get; set; }
        public string KasrTafzilName6 { get; set; }
        /// <summary>
        /// NoCalc and HavePeymankar are independent bools that stay false until set.
        /// </summary>
        public bool NoCalc { get; set; }
        public bool HavePeymankar { get; set; }
        public Guid GCustomerID { get; set; }
        public string CustNo { get; set; }
        public string CustName { get; set; }
        /// <summary>
        /// InvID is a string, separate from GInvID.
        /// </summary>
        public string InvID { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        /// <summary>
        /// KalaMojodi is a stored decimal and is not computed here.
        /// </summary>
        public decimal KalaMojodi { get; set; }
    }
}
