/*
 * Header of an internal sale, plus the inherited GCompanyID. It holds a number, string dates, a
 * status, source and target Inv and branch, seller and buyer, a Sanad link, audit users, a linked
 * sale request, and CenterProjectId and MasrafUnit references. Each reference is a Guid beside
 * code and name strings that this class never fills from the Guid.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class InternalSaleModel : BaseEntity
    {
        public string InternalSaleNo { get; set; }
        public string InternalSaleDate { get; set; }
        public string Description { get; set; }
        public string RegDate { get; set; }
        public string CreatedDate { get; set; }
        public string LastUpdatedDate { get; set; }
        public string OkDate { get; set; }
        public byte FinalStatusCode { get; set; }
        public int FinancialYear { get; set; }
        public string AtfNo { get; set; }
        /// <summary>
        /// SaveSanadWithKardex, SRToInv and SRFromInv are independent bools that default to false.
        /// </summary>
        public bool SaveSanadWithKardex { get; set; }
        public Guid GInternalSaleId { get; set; }
        public Guid GFromInvId { get; set; }
        public string FromInvName { get; set; }
        public Guid GToInvId { get; set; }
        public string ToInvName { get; set; }
        public Guid GFromBranchId { get; set; }
        public string FromBranchCode { get; set; }
        public string FromBranchName { get; set; }
        public Guid GToBranchId { get; set; }
        public string ToBranchCode { get; set; }
        public string ToBranchName { get; set; }
        public Guid GSellerId { get; set; }
        public string SellerCode { get; set; }
        public string SellerName { get; set; }
        public Guid GBuyerId { get; set; }
        public string BuyerCode { get; set; }
        public string BuyerName { get; set; }
        public Guid GSanadId { get; set; }
        public string SanadNo { get; set; }
        public Guid GCreatedBy { get; set; }
        /// <summary>
        /// CreateByName and GLastUpDatedBy are spelled differently from BillStockModel's
        /// CreatedByName and GLastUpdatedBy, so code mapping both classes by name must handle each
        /// spelling.
        /// </summary>
        public string CreateByName { get; set; }
        public Guid GLastUpDatedBy { get; set; }
        public string LastUpdatedByName { get; set; }
        public Guid GOkBy { get; set; }
        public string OkByName { get; set; }
        public bool SRToInv { get; set; }
        public bool SRFromInv { get; set; }
        /// <summary>
        /// FinalStatusName is stored beside the byte FinalStatusCode and is not derived from it
        /// here.
        /// </summary>
        public string FinalStatusName { get; set; }
        public Guid GSaleRequestId { get; set; }
        public string SaleRequestNo { get; set; }
        public string SaleRequestCustName { get; set; }
        /// <summary>
        /// CenterProjectId1, CenterProjectId2 and MasrafUnitId lack the G prefix used by the other
        /// Guids, but they are Guids all the same.
        /// </summary>
        public Guid CenterProjectId1 { get; set; }
        public string VcpCode1 { get; set; }
        public string VcpName1 { get; set; }
        public Guid CenterProjectId2 { get; set; }
        public string VcpCode2 { get; set; }
        public string VcpName2 { get; set; }
        public Guid MasrafUnitId { get; set; }
        public string MasrafUnitCode { get; set; }
        public string MasrafUnitName { get; set; }
    }
}
