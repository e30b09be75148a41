/*
 * Header of a transfer request on BaseEntity. Every Guid except GTransferRequestID is nullable,
 * and so are FinalStatusCode and FinancialYear, so absent values read null rather than Guid.Empty
 * or 0. Dates and user fields are strings, followed by sale-request, center/project, MasrafUnit
 * and three GTafzilID code/name sets.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class TransferRequestModel : BaseEntity
    {
        public string TransferRequestNo { get; set; }
        /// <summary>
        /// TransferRequestDate, RegDate, RegTime and the other date fields are strings, so this
        /// class neither parses nor checks them.
        /// </summary>
        public string TransferRequestDate { get; set; }
        public string Description { get; set; }
        public string RegDate { get; set; }
        public string RegTime { get; set; }
        /// <summary>
        /// CreatedBy, LastUpdatedBy and OkBy are strings here, whereas TransferModel keeps
        /// GCreatedBy, GLastUpDatedBy and GOkBy as Guids.
        /// </summary>
        public string CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public string LastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public string OkBy { get; set; }
        public string OkDate { get; set; }
        public string FromInvCode { get; set; }
        public string FromInvName { get; set; }
        public string ToInvCode { get; set; }
        public string ToInvName { get; set; }
        public byte? FinalStatusCode { get; set; }
        public int? FinancialYear { get; set; }
        public string AtfNo { get; set; }
        /// <summary>
        /// GTransferRequestID is the only Guid that is not nullable, so an unset key reads
        /// Guid.Empty rather than null.
        /// </summary>
        public Guid GTransferRequestID { get; set; }
        public Guid? GCompanyID { get; set; }
        public Guid? GFromInvID { get; set; }
        public Guid? GToInvID { get; set; }
        public Guid? GSaleRequestID { get; set; }
        public string SaleRequestNo { get; set; }
        public string SaleRequestCustName { get; set; }
        public Guid? CenterProjectId1 { get; set; }
        public string VcpCode1 { get; set; }
        public string VcpName1 { get; set; }
        public Guid? CenterProjectId2 { get; set; }
        public string VcpCode2 { get; set; }
        public string VcpName2 { get; set; }
        public Guid? MasrafUnitId { get; set; }
        public string MasrafUnitCode { get; set; }
        public string MasrafUnitName { get; set; }
        public Guid? GTafzilID { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
        public Guid? GTafzilID5 { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        public Guid? GTafzilID6 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName6 { get; set; }
    }
}
