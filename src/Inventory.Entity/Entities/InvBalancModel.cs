/*
 * Flat row of an Inv with its Acc and Tafzil references and a second Kasr set, plus the inherited
 * GCompanyID.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class InvBalancModel : BaseEntity
    {
        public string AccCode { get; set; }
        public Guid GAccID { get; set; }
        public string AccName { get; set; }
        public string InvCode { get; set; }
        /// <summary>
        /// InvID is a string held alongside the Guid GInvID.
        /// </summary>
        public string InvID { get; set; }
        public Guid GInvID { get; set; }
        public string InvName { get; set; }
        public string KasrAccCode { get; set; }
        public Guid GKasrAccID { get; set; }
        public string KasrAccName { get; set; }
        /// <summary>
        /// The Kasr Tafzil levels have codes and names for unsuffixed, 5 and 6 but no Guids. The
        /// plain Tafzil levels differ: they have GTafzilID, GTafzilID5 and GTafzilID6.
        /// </summary>
        public string KasrTafzilCode { get; set; }
        public string KasrTafzilCode5 { get; set; }
        public string KasrTafzilCode6 { get; set; }
        public string KasrTafzilName { get; set; }
        public string KasrTafzilName5 { get; set; }
        public string KasrTafzilName6 { get; set; }
        public string TafzilCode { get; set; }
        public string TafzilCode5 { get; set; }
        public string TafzilCode6 { get; set; }
        public Guid GTafzilID { get; set; }
        public Guid GTafzilID5 { get; set; }
        public Guid GTafzilID6 { get; set; }
        public string TafzilName { get; set; }
        public string TafzilName5 { get; set; }
        public string TafzilName6 { get; set; }
    }
}
