/*
 * Holds a row listing a serial number and its Quantity for an item in an inventory, with group and
 * unit labels and four free-text KalaDesc fields.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class SerialMojodiModel : BaseEntity
    {
        public string FaniNo { get; set; }
        public Guid GInvID { get; set; }
        public Guid GKalaID { get; set; }
        public string GroupName { get; set; }
        public string InvName { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        /// <summary>
        /// A decimal, so fractional quantities can be carried even per serial.
        /// </summary>
        public decimal Quantity { get; set; }
        public string SerialNo { get; set; }
        public string Vahed { get; set; }
        public string KalaDesc { get; set; }
        public string KalaDesc2 { get; set; }
        public string KalaDesc3 { get; set; }
        public string KalaDesc4 { get; set; }
    }
}
