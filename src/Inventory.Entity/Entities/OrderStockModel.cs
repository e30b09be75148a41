/*
 * Holds one header that OrderStockItemsModel lines reference through GOrderStockID. It carries the
 * number, dates, parties, store, account and sub-detail links, approval and reason audit fields,
 * status, and related request and factor fields. Dates and times are plain strings. The class runs
 * no logic, so the code that fills it must keep every flag and name consistent.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class OrderStockModel : BaseEntity
    {
        public Guid GOrderStockID { get; set; }
        public int OrderStockID { get; set; }
        public string OrderStockNo { get; set; }
        public string AtfNo { get; set; }
        public bool IsLegal { get; set; }
        public bool IsOffline { get; set; }
        public int MashmolKindCode { get; set; }
        /// <summary>
        /// OrderStockDate and OrderStockTime are separate strings that nothing parses or combines,
        /// so their format depends on whatever writes them.
        /// </summary>
        public string OrderStockDate { get; set; }
        public string OrderStockTime { get; set; }
        public string OrderStockDesc { get; set; }
        public string TahvilDahande { get; set; }
        public string TahvilGirande { get; set; }
        public string RegDate { get; set; }
        public int FinancialYear { get; set; }
        public string CreatedDate { get; set; }
        public string LastUpdatedDate { get; set; }
        public string OkDate { get; set; }
        public Guid GPreFactorID { get; set; }
        /// <summary>
        /// GTafzilID5 and GTafzilID6 sit beside SubDetailCode5/6 and SubDetailName5/6, and the
        /// Guids and the text are stored independently.
        /// </summary>
        public Guid GTafzilID5 { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        public Guid GOrderTransfersId { get; set; }
        public Guid GSaleFactorMasterID { get; set; }
        /// <summary>
        /// CreateBySaleFactor, HasSaleFactor and GSaleFactorMasterID are independent; nothing here
        /// makes a true flag come with a non-empty Guid.
        /// </summary>
        public bool CreateBySaleFactor { get; set; }
        public Guid GTafzilID6 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName6 { get; set; }
        public Guid GTafzilID { get; set; }
        public Guid GInvID { get; set; }
        public Guid GSanadID { get; set; }
        public Guid GBillStockId { get; set; }
        public Guid GInvAccId { get; set; }
        public Guid GInvTafzil4ID { get; set; }
        public Guid GInvTafzil5ID { get; set; }
        public Guid GInvTafzil6ID { get; set; }
        public int OrderKindCode { get; set; }
        public Guid GCreatedBy { get; set; }
        public string uName { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedByName { get; set; }
        public Guid GOkBy { get; set; }
        public string OkByName { get; set; }
        public string OrderKindName { get; set; }
        public string InvName { get; set; }
        public string InvCode { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
        /// <summary>
        /// FinalStatusCode is a byte (0 to 255) and FinalStatusName is its separate text, so
        /// updating one does not update the other.
        /// </summary>
        public byte FinalStatusCode { get; set; }
        public string FinalStatusName { get; set; }
        public string OrderStockDesc1 { get; set; }
        public string OrderStockDesc2 { get; set; }
        public string OrderStockDesc3 { get; set; }
        public string OrderStockDesc4 { get; set; }
        public string OrderStockDesc5 { get; set; }
        public Guid GReturnBuyAccID { get; set; }
        public bool SendSMSCheck { get; set; }
        public string ReturnBuyAccCode { get; set; }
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
        /// <summary>
        /// The five Reason* fields hold a who, a name, a date, a time and a description, all set
        /// from outside.
        /// </summary>
        public Guid GReasonBy { get; set; }
        public string ReasonByName { get; set; }
        public string ReasonDate { get; set; }
        public string ReasonTime { get; set; }
        public string ReasonDesc { get; set; }
        public bool HasSaleFactor { get; set; }
        public bool PSend { get; set; }
        public string SaleFactorNo { get; set; }
    }
}
