/*
 * Row of per-Inv price figures, all decimals, plus the inherited GCompanyID; nothing here computes
 * one figure from another.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class InvGardeshModel : BaseEntity
    {
        public string InvName { get; set; }
        /// <summary>
        /// FirstPrice, IncomePrice, OutgoPrice and LastPrice are stored separately, so LastPrice is
        /// not derived from the others in this class.
        /// </summary>
        public decimal FirstPrice { get; set; }
        public decimal IncomePrice { get; set; }
        public string InvCode { get; set; }
        public Guid GInvID { get; set; }
        public decimal OutgoPrice { get; set; }
        /// <summary>
        /// The _AccSanad, _HndSanad and _ThrSanad variants are further independent decimals.
        /// </summary>
        public decimal FirstPrice_AccSanad { get; set; }
        public decimal IncomePrice_HndSanad { get; set; }
        public decimal IncomePrice_ThrSanad { get; set; }
        public decimal OutgoPrice_HndSanad { get; set; }
        public decimal OutgoPrice_ThrSanad { get; set; }
        public decimal LastPrice { get; set; }
        /// <summary>
        /// Income breakdowns are Balance, Buy, Tolid, Transfer and Wield, while Outgo uses Sale in
        /// place of Buy. None of them is summed into IncomePrice or OutgoPrice here.
        /// </summary>
        public decimal IncomeBalancePrice { get; set; }
        public decimal IncomeBuyPrice { get; set; }
        public decimal IncomeTolidPrice { get; set; }
        public decimal IncomeTransferPrice { get; set; }
        public decimal IncomeWieldPrice { get; set; }
        public decimal OutgoBalancePrice { get; set; }
        public decimal OutgoSalePrice { get; set; }
        public decimal OutgoTolidPrice { get; set; }
        public decimal OutgoTransferPrice { get; set; }
        public decimal OutgoWieldPrice { get; set; }
    }
}
