/*
 * Links an item to a master item as similar, both by Guid (GMasterKalaID, GKalaID) and by int
 * (MasterKalaID, KalaID), with display details.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class SimilarKalaModel : BaseEntity
    {
        public int SimilarID { get; set; }
        public Guid GSimilarID { get; set; }
        public Guid GMasterKalaID { get; set; }
        public Guid GKalaID { get; set; }
        public string Vahed1 { get; set; }
        public string KalaStatus { get; set; }
        public string Weight { get; set; }
        /// <summary>
        /// HEIGHT is an int while Weight, Length and Width are strings, so the dimensions do not
        /// share a type.
        /// </summary>
        public int HEIGHT { get; set; }
        public string Length { get; set; }
        public string Width { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public int MasterKalaID { get; set; }
        public int KalaID { get; set; }
    }
}
