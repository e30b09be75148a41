/*
 * Plain data holder, inheriting BaseEntity, for one change-serial record that pairs a source item
 * key (GKalaID) with a target item key (ToGkalaId), with no logic of its own.
 */
using System;

namespace Inventory.Entity
{
    public class ChangeSerialModel : BaseEntity
    {
        public Guid GChangeSerialID { get; set; }
        public int ChangeSerialID { get; set; }
        public string ChangeSerialNo { get; set; }
        /// <summary>
        /// Kept as a string, so no date format is checked here.
        /// </summary>
        public string ChangeSerialDate { get; set; }
        /// <summary>
        /// Nullable, so an unset amount stays null rather than zero.
        /// </summary>
        public decimal? Amount { get; set; }
        public string Description { get; set; }
        public Guid GKalaID { get; set; }
        public Guid ToGkalaId { get; set; }
        public string CreatedName { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string Vahed1 { get; set; }
        /// <summary>
        /// These To fields mirror KalaNo, KalaName and Vahed1 for the target item.
        /// </summary>
        public string ToKalaNo { get; set; }
        public string ToKalaName { get; set; }
        public string ToVahed1 { get; set; }
    }
}
