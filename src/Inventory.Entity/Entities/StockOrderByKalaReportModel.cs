/*
 * Holds one row of an order report per item: inventory, item, unit, group Guid, Quantityv1,
 * SefareshNo and RadyabiNo, six Code/Name slots, FaniNo and five Yekta text fields.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class StockOrderByKalaReportModel : BaseEntity
    {
        public Guid GInvID { get; set; }
        public string InvName { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string vahed1 { get; set; }
        public Guid GGroupID { get; set; }
        public decimal Quantityv1 { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        /// <summary>
        /// Code1 to Code6 pair by number with Name1 to Name6 as fixed properties, so a seventh
        /// level would need new properties.
        /// </summary>
        public string Code1 { get; set; }
        public string Name1 { get; set; }
        public string Code2 { get; set; }
        public string Name2 { get; set; }
        public string Code3 { get; set; }
        public string Name3 { get; set; }
        public string Code4 { get; set; }
        public string Name4 { get; set; }
        public string Code5 { get; set; }
        public string Name5 { get; set; }
        public string Code6 { get; set; }
        public string Name6 { get; set; }
        public string FaniNo { get; set; }
        /// <summary>
        /// All Yekta fields are strings, with no parsing or lookup here.
        /// </summary>
        public string YektaIdentity { get; set; }
        public string YektaVahed { get; set; }
        public string YektaName { get; set; }
        public string YektaDedicate { get; set; }
        public string YektaDedicateName { get; set; }
    }
}
