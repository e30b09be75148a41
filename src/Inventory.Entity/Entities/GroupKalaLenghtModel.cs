/*
 * Holds numeric and flag settings plus the inherited GCompanyID; nothing here applies them.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class GroupKalaLenghtModel : BaseEntity
    {
        public int Id { get; set; }
        /// <summary>
        /// GroupKala1 to GroupKala6 and SerialLength are bytes, each limited to 0–255, while
        /// BarcodeLenght and the other counts are ints.
        /// </summary>
        public byte GroupKala1 { get; set; }
        public byte GroupKala2 { get; set; }
        public byte GroupKala3 { get; set; }
        public byte GroupKala4 { get; set; }
        public byte GroupKala5 { get; set; }
        public byte GroupKala6 { get; set; }
        public byte SerialLength { get; set; }
        public int BarcodeLenght { get; set; }
        public int BarcodeType { get; set; }
        public int SerialStandard { get; set; }
        public int KalaSerialCount { get; set; }
        public int LeftKalaSerial { get; set; }
        /// <summary>
        /// KalaName is a bool, whereas KalaNameGroup and KalaName1 to KalaName5 are ints, so the
        /// similar names hide different types.
        /// </summary>
        public bool KalaName { get; set; }
        public int KalaNameGroup { get; set; }
        public int KalaName1 { get; set; }
        public int KalaName2 { get; set; }
        public int KalaName3 { get; set; }
        public int KalaName4 { get; set; }
        public int KalaName5 { get; set; }
    }
}
