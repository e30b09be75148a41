/*
 * Holds one row of first, income, outgo and last figures for a gKalaID in price, amount and scale
 * forms, with the income and outgo prices also split by kind.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaGardeshModel : BaseEntity
    {
        /// <summary>
        /// No property is derived from another. With FirstAmount 10, IncomeAmount 5 and OutgoAmount
        /// 3 set, LastAmount stays 0 until it is assigned.
        /// </summary>
        public decimal FirstPrice { get; set; }
        public decimal IncomePrice { get; set; }
        public string KalaNo { get; set; }
        public Guid gKalaID { get; set; }
        public string KalaName { get; set; }
        public string FaniNo { get; set; }
        public string KalaLabel { get; set; }
        public string Vahed1 { get; set; }
        public string InvKalaTypeName { get; set; }
        public decimal OutgoPrice { get; set; }
        public decimal LastPrice { get; set; }
        public decimal FirstAmount { get; set; }
        public decimal IncomeAmount { get; set; }
        public decimal OutgoAmount { get; set; }
        public decimal LastAmount { get; set; }
        public decimal FirstScale { get; set; }
        public decimal IncomeScale { get; set; }
        public decimal OutgoScale { get; set; }
        public decimal LastScale { get; set; }
        /// <summary>
        /// The five Income*Price parts and the five Outgo*Price parts are not summed into
        /// IncomePrice or OutgoPrice here; callers fill each one.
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
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
    }
}
