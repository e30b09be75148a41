/*
 * Transfer header on BaseEntity: a number and several dates held as strings, status, financial
 * year, from and to GInvID values and names, creator, editor and approver Guids, and sale-request,
 * center/project, MasrafUnit, Tahvil and three GTafzilID code/name sets. Unlike the other models
 * shown, it also carries two InvModel objects, which are created along with each instance.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class TransferModel : BaseEntity
    {
        public string TransferNo { get; set; }
        /// <summary>
        /// TransferDate, RegDate, CreatedDate, LastUpdatedDate and OkDate are strings, so no date
        /// parsing or ordering happens here.
        /// </summary>
        public string TransferDate { get; set; }
        public string Description { get; set; }
        public string RegDate { get; set; }
        public string CreatedDate { get; set; }
        public string LastUpdatedDate { get; set; }
        public string OkDate { get; set; }
        public byte FinalStatusCode { get; set; }
        public int FinancialYear { get; set; }
        public string AtfNo { get; set; }
        public Guid GTransferID { get; set; }
        public Guid GFromInvID { get; set; }
        public Guid GToInvID { get; set; }
        public Guid GSanadID { get; set; }
        public string SanadNo { get; set; }
        public Guid GCreatedBy { get; set; }
        public Guid GLastUpDatedBy { get; set; }
        public Guid GOkBy { get; set; }
        /// <summary>
        /// SRToInv and SRFromInv are independent flags; nothing here ties them to GToInvID or
        /// GFromInvID.
        /// </summary>
        public bool SRToInv { get; set; }
        public bool SRFromInv { get; set; }
        public string FinalStatusName { get; set; }
        public string FromInvName { get; set; }
        public string ToInvName { get; set; }
        public string CreateByName { get; set; }
        public Guid GSaleRequestID { get; set; }
        public string SaleRequestNo { get; set; }
        public string SaleRequestCustName { get; set; }
        public Guid CenterProjectId1 { get; set; }
        public string VcpCode1 { get; set; }
        public string VcpName1 { get; set; }
        public Guid CenterProjectId2 { get; set; }
        public string VcpCode2 { get; set; }
        public string VcpName2 { get; set; }
        public Guid MasrafUnitId { get; set; }
        public string MasrafUnitCode { get; set; }
        public string MasrafUnitName { get; set; }
        public string TahvilDate { get; set; }
        public string TahvilDesc { get; set; }
        public string TahvilGirande { get; set; }
        public string TahvilTime { get; set; }
        public Guid GTransferRequestID { get; set; }
        /// <summary>
        /// GTafzilID, GTafzilID5 and GTafzilID6 each sit beside a SubDetailCode and SubDetailName
        /// with the same suffix; nothing here keeps the text matched to the Guid.
        /// </summary>
        public Guid GTafzilID { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
        public Guid GTafzilID5 { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        public Guid GTafzilID6 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName6 { get; set; }
        public int TransferID { get; set; }
        /// <summary>
        /// Both start as a new InvModel, so they are non-null after construction unless a caller
        /// assigns null. They are not filled from GFromInvID or GToInvID.
        /// </summary>
        public InvModel FromInvModel { get; set; } = new InvModel();
        public InvModel ToInvModel { get; set; } = new InvModel();
        public decimal SumQFPrice { get; set; }
    }
}
