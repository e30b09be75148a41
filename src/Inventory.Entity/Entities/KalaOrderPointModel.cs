/*
 * Holds the OrderPoint, MaxInventory, AutoOrder, BuyDeadLine and order-amount values for one
 * GKalaID, GInvID and GKalaUnitID, plus display strings copied alongside.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaOrderPointModel : BaseEntity
    {
        /// <summary>
        /// Nothing here checks OrderPoint against MaxInventory, so a row with OrderPoint 50 and
        /// MaxInventory 20 is stored as given.
        /// </summary>
        public decimal OrderPoint { get; set; }
        public decimal MaxInventory { get; set; }
        public bool AutoOrder { get; set; }
        public int BuyDeadLine { get; set; }
        /// <summary>
        /// OrderAmountTypeCode is a byte, so it holds 0 to 255. OrderAmountFixed is a separate
        /// decimal that this class does not relate to the code.
        /// </summary>
        public byte OrderAmountTypeCode { get; set; }
        public decimal OrderAmountFixed { get; set; }
        /// <summary>
        /// The Guid GKalaOrderPointId and the int KalaOrderPointId are independent properties, and
        /// setting one leaves the other unchanged.
        /// </summary>
        public Guid GKalaOrderPointId { get; set; }
        public int KalaOrderPointId { get; set; }
        public Guid GInvID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GKalaUnitID { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public string Vahed1 { get; set; }
        public string Code1 { get; set; }
        public string Code2 { get; set; }
        public string Code3 { get; set; }
        public string Code4 { get; set; }
        public string Code5 { get; set; }
        public string Code6 { get; set; }
        public string Name1 { get; set; }
        public string Name2 { get; set; }
        public string Name3 { get; set; }
        public string Name4 { get; set; }
        public string Name5 { get; set; }
        public string Name6 { get; set; }
        public string KalaDesc { get; set; }
        public string KalaDesc2 { get; set; }
        public string KalaDesc3 { get; set; }
        public string KalaDesc4 { get; set; }
        public string IranCode { get; set; }
        public string FaniNo { get; set; }
    }
}
