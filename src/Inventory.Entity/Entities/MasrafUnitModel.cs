/*
 * Holds one record under a Guid key, linked to an account and to three sub-detail entries, each
 * stored as an Id, code and name triple.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class MasrafUnitModel : BaseEntity
    {
        public Guid MasrafUnitId { get; set; }
        public string MasrafUnitCode { get; set; }
        public string MasrafUnitName { get; set; }
        public Guid GAccId { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public Guid GSubDetailId { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
        /// <summary>
        /// The triples with the 5 and 6 suffixes are separate from the unsuffixed one, and nothing
        /// copies or checks values between them.
        /// </summary>
        public Guid GSubDetailId5 { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        public Guid GSubDetailId6 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName6 { get; set; }
    }
}
