/*
 * Holds one row for a GKalaID in a GInvID, with group, size, control and six code-name pairs.
 * MojodiReportModel repeats all of these properties but does not derive from this class.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class MojodiModel : BaseEntity
    {
        public string barCode { get; set; }
        public string FaniNo { get; set; }
        public string GroupName { get; set; }
        /// <summary>
        /// HEIGHT is an int, while High, Length, Weight and Width are strings, so only HEIGHT can
        /// be compared as a number without parsing.
        /// </summary>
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
        /// <summary>
        /// Code1 to Code6 and Name1 to Name6 are independent strings; the shared digit is the only
        /// tie between each code and its name.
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
        public Guid GInvID { get; set; }
    }
}
