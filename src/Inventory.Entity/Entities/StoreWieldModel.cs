/*
 * Header record on BaseEntity holding a number, financial year, registration date, type and
 * counting-type codes with their titles, a GSanadID and a description.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class StoreWieldModel : BaseEntity
    {
        public string StoreWieldNo { get; set; }
        public int FinancialYear { get; set; }
        /// <summary>
        /// DateRegister is a DateTime rather than a string, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime DateRegister { get; set; }
        public string StoreWieldNumber { get; set; }
        public Guid GStoreWieldID { get; set; }
        public Guid GStoreWieldTypeCode { get; set; }
        public string StoreWieldTypeTitle { get; set; }
        public Guid GSanadID { get; set; }
        public byte CountingTypeCode { get; set; }
        public string CountingTypeTitle { get; set; }
        public string StoreWieldDesc { get; set; }
    }
}
