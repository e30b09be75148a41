/*
 * Carries one balancing entry for an item in an inventory: amount, price, description, a type code
 * and title, and the document (SanadNo, GSanadID, GSanadKalaID) it is linked to. Debit and credit
 * sides each hold a Moin Guid with account code and name and three tafzil Guid and code pairs,
 * mirrored exactly between the Debit and Credit prefixes. The registration date appears twice, as
 * a DateTime and as ShamsiDateRegister text, and nothing here keeps the two in agreement.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class StockInventoryBalancingModel : BaseEntity
    {
        public string StockInventoryBalancingNo { get; set; }
        /// <summary>
        /// Defaults to DateTime.MinValue when unset.
        /// </summary>
        public DateTime DateRegister { get; set; }
        public decimal Amount { get; set; }
        public decimal Price { get; set; }
        public string Description { get; set; }
        public string RadyabiNo { get; set; }
        public string SefareshNo { get; set; }
        public Guid GStockInventoryBalancingID { get; set; }
        public Guid GInvID { get; set; }
        public string InvName { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string Vahed1 { get; set; }
        public string SanadNo { get; set; }
        public Guid GSanadID { get; set; }
        public Guid GSanadKalaID { get; set; }
        public bool IsFromInd { get; set; }
        /// <summary>
        /// The same byte type as StockInventoryBalancingTypeModel's code, with
        /// StockInventoryBalancingTypeTitle beside it.
        /// </summary>
        public byte InventoryBalancingTypeCode { get; set; }
        public string StockInventoryBalancingTypeTitle { get; set; }
        public Guid GDebitMoinId { get; set; }
        public string DebitAccCode { get; set; }
        public string DebitAccName { get; set; }
        public Guid GDebitTafzilId { get; set; }
        public string DebitSubDetailCode { get; set; }
        public Guid GDebitTafzil5Id { get; set; }
        public string DebitSubDetail5Code { get; set; }
        public Guid GDebitTafzil6Id { get; set; }
        public string DebitSubDetail6Code { get; set; }
        public Guid GCreditMoinId { get; set; }
        public string CreditAccCode { get; set; }
        public string CreditAccName { get; set; }
        public Guid GCreditTafzilId { get; set; }
        public string CreditSubDetailCode { get; set; }
        public Guid GCreditTafzil5Id { get; set; }
        public string CreditSubDetail5Code { get; set; }
        public Guid GCreditTafzil6Id { get; set; }
        public string CreditSubDetail6Code { get; set; }
        public Guid GKalaSecUnitID { get; set; }
        public decimal SecUnitQuantity { get; set; }
        public string SecUnitName { get; set; }
        /// <summary>
        /// Sits with LstSerials; nothing here checks that serials are supplied when it is true.
        /// </summary>
        public bool SerialForce { get; set; }
        public string CreatedName { get; set; }
        public string SanadOkName { get; set; }
        public string ShamsiDateRegister { get; set; }
        /// <summary>
        /// Null until assigned, so code that enumerates it must check for null or create the list
        /// first.
        /// </summary>
        public List<KalaSerialModel> LstSerials { get; set; }
    }
}
