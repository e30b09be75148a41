/*
 * Flat record on BaseEntity: a transfer with from and to GInvID values and names, item and group
 * codes, quantity and unit price, status, descriptions, reference numbers, second-unit figures and
 * Yekta text fields.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class TransferKalaReportModel : BaseEntity
    {
        /// <summary>
        /// Both an int TransferID and a Guid GTransferID are carried; nothing here keeps them
        /// consistent.
        /// </summary>
        public int TransferID { get; set; }
        public Guid GTransferID { get; set; }
        public string TransferKalaNo { get; set; }
        /// <summary>
        /// TransferKalaDate is a string, so this class neither parses nor checks it.
        /// </summary>
        public string TransferKalaDate { get; set; }
        public Guid GFromInvID { get; set; }
        public string FromInvName { get; set; }
        public Guid GToInvID { get; set; }
        public string ToInvName { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string vahed1 { get; set; }
        public Guid GGroupId { get; set; }
        public string GroupName { get; set; }
        public string GroupCode { get; set; }
        public decimal Quantityv1 { get; set; }
        public decimal UnitPrice { get; set; }
        public byte FinalStatusCode { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string TransferItemsDesc { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public decimal SecUnitQuantity { get; set; }
        public string SecUnitName { get; set; }
        public string YektaIdentity { get; set; }
        public string YektaVahed { get; set; }
        public string YektaName { get; set; }
        public string YektaDedicate { get; set; }
        public string YektaDedicateName { get; set; }
    }
}
