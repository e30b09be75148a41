/*
 * Holds one service entry under a GTransferId: service code and name, unit price, quantity and
 * description. It then has a Credit set and a Debit set, each an account Guid with code and name
 * plus sub-detail Guid/code/name groups, and GPeymankarID with its number and name sits among the
 * Credit fields.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class TransferServiceModel : BaseEntity
    {
        public int TransferServiceId { get; set; }
        public Guid GTransferServiceId { get; set; }
        public Guid GTransferId { get; set; }
        public Guid GServiceId { get; set; }
        public string ServiceCode { get; set; }
        public string ServiceName { get; set; }
        /// <summary>
        /// UnitPrice and Quantity are stored separately; no line total is computed here.
        /// </summary>
        public decimal UnitPrice { get; set; }
        public decimal Quantity { get; set; }
        public string Description { get; set; }
        public Guid GCreditAccID { get; set; }
        public string CreditAccCode { get; set; }
        public string CreditAccName { get; set; }
        public Guid GPeymankarID { get; set; }
        public string PeymankarNo { get; set; }
        public string PeymankarName { get; set; }
        /// <summary>
        /// The Credit set has sub-detail fields for suffixes 5 and 6 only, while the Debit set
        /// below also has one with no suffix.
        /// </summary>
        public Guid GCreditSubDetailID5 { get; set; }
        public string CreditSubDetailCode5 { get; set; }
        public string CreditSubDetailName5 { get; set; }
        public Guid GCreditSubDetailID6 { get; set; }
        public string CreditSubDetailCode6 { get; set; }
        public string CreditSubDetailName6 { get; set; }
        public Guid GDebitAccID { get; set; }
        public string DebitAccCode { get; set; }
        public string DebitAccName { get; set; }
        public Guid GDebitSubDetailID { get; set; }
        public string DebitSubDetailCode { get; set; }
        public string DebitSubDetailName { get; set; }
        public Guid GDebitSubDetailID5 { get; set; }
        public string DebitSubDetailCode5 { get; set; }
        public string DebitSubDetailName5 { get; set; }
        public Guid GDebitSubDetailID6 { get; set; }
        public string DebitSubDetailCode6 { get; set; }
        public string DebitSubDetailName6 { get; set; }
    }
}
