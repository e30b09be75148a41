/*
 * Extends the MojodiModel property set with first, incoming, outgoing, reserved, remaining and
 * available amounts and prices, scales, standard and sale prices, extra descriptions and twenty
 * AttribDesc slots. It is a separate class, so a property added to MojodiModel does not appear
 * here. Every value is set from outside, and no property is computed.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class MojodiReportModel : BaseEntity
    {
        public string InvKalaTypeName { get; set; }
        public string barCode { get; set; }
        public string FaniNo { get; set; }
        public string GroupName { get; set; }
        public int HEIGHT { get; set; }
        public string High { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public string Vahed1 { get; set; }
        public string Length { get; set; }
        public string MojodiCtrl { get; set; }
        public string PeygiriNo { get; set; }
        public int SCALE { get; set; }
        public string Weight { get; set; }
        public string Width { get; set; }
        public Guid GGroupID { get; set; }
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
        /// <summary>
        /// The five Yekta* strings are plain text, and nothing here validates them.
        /// </summary>
        public string YektaIdentity { get; set; }
        public string YektaName { get; set; }
        public string YektaDedicate { get; set; }
        public string YektaDedicateName { get; set; }
        public string YektaVahed { get; set; }
        public string KalaDesc { get; set; }
        public string KalaDesc2 { get; set; }
        public string KalaDesc3 { get; set; }
        public string KalaDesc4 { get; set; }
        public Guid GInvID { get; set; }
        /// <summary>
        /// FirstMojodi, IncomeMojodi, OutcomeMojodi and RemainMojodi are independent. With 10, 5
        /// and 3 set for the first three, RemainMojodi stays 0 until it is assigned.
        /// </summary>
        public decimal FirstMojodi { get; set; }
        public decimal FirstMojodiPrice { get; set; }
        public decimal IncomeMojodi { get; set; }
        public decimal IncomeMojodiPrice { get; set; }
        public decimal OutcomeMojodi { get; set; }
        public decimal OutcomeMojodiPrice { get; set; }
        /// <summary>
        /// ReservedMojodi and AvailableMojodi are stored values too, and the class derives neither
        /// of them from RemainMojodi.
        /// </summary>
        public decimal ReservedMojodi { get; set; }
        public decimal RemainMojodi { get; set; }
        public decimal AvailableMojodi { get; set; }
        public decimal RemainMojodiPrice { get; set; }
        public string KalaLabel { get; set; }
        public decimal FirstScale { get; set; }
        public decimal IncomeScale { get; set; }
        public decimal OutcomeScale { get; set; }
        /// <summary>
        /// StandardUnitPrice and RemainStandardPrice, like SaleUnitPrice and RemainSalePrice, are
        /// not multiplied by any amount here; each is set on its own.
        /// </summary>
        public decimal StandardUnitPrice { get; set; }
        public decimal RemainStandardPrice { get; set; }
        public decimal SaleUnitPrice { get; set; }
        public decimal RemainSalePrice { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        /// <summary>
        /// AttribDesc1 to AttribDesc20 are twenty fixed string slots, so a twenty-first value needs
        /// a new property.
        /// </summary>
        public string AttribDesc1 { get; set; }
        public string AttribDesc2 { get; set; }
        public string AttribDesc3 { get; set; }
        public string AttribDesc4 { get; set; }
        public string AttribDesc5 { get; set; }
        public string AttribDesc6 { get; set; }
        public string AttribDesc7 { get; set; }
        public string AttribDesc8 { get; set; }
        public string AttribDesc9 { get; set; }
        public string AttribDesc10 { get; set; }
        public string AttribDesc11 { get; set; }
        public string AttribDesc12 { get; set; }
        public string AttribDesc13 { get; set; }
        public string AttribDesc14 { get; set; }
        public string AttribDesc15 { get; set; }
        public string AttribDesc16 { get; set; }
        public string AttribDesc17 { get; set; }
        public string AttribDesc18 { get; set; }
        public string AttribDesc19 { get; set; }
        public string AttribDesc20 { get; set; }
        public string GroupCode { get; set; }
        /// <summary>
        /// RemainScale completes the scale set begun by FirstScale, IncomeScale and OutcomeScale,
        /// and none of them is derived from another.
        /// </summary>
        public decimal RemainScale { get; set; }
    }
}
