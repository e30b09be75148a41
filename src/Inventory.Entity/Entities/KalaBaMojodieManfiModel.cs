/*
 * Flat row of one Kala with its group, Inv, dimensions and Mojodi figure, plus the inherited
 * GCompanyID.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaBaMojodieManfiModel : BaseEntity
    {
        public string barCode { get; set; }
        public string FaniNo { get; set; }
        public string GroupName { get; set; }
        /// <summary>
        /// HEIGHT and SCALE are ints while High, Length, Weight and Width are strings, so dimension
        /// values are not parsed here.
        /// </summary>
        public int HEIGHT { get; set; }
        public string High { get; set; }
        /// <summary>
        /// InvCode is an int here but a string in InvModel.
        /// </summary>
        public int InvCode { get; set; }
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
        /// GInvID is a nullable Guid, so unlike the other Guids in this class it can be null.
        /// </summary>
        public Guid? GInvID { get; set; }
        public decimal Mojodi { get; set; }
    }
}
