/*
 * Carries one extra-cost line linked to an order through GOrderStockId, with Price and VATPrice as
 * separate decimals and two mirrored sets of account references. Each set, one with fields ending
 * _C and one with fields ending _D, holds Moin, Tafzil, Tafzil5 and Tafzil6 Guids plus matching
 * code and name strings. The Guid and the text of a set are independent properties, so nothing
 * here keeps a code in step with its Guid.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class OtherCostOrderStockModel : BaseEntity
    {
        public string TaxId { get; set; }
        public string Description { get; set; }
        public decimal Price { get; set; }
        public decimal VATPrice { get; set; }
        public Guid GAttachFileId { get; set; }
        public Guid GOrderStockId { get; set; }
        /// <summary>
        /// Stored as a byte, so codes are limited to 0 through 255.
        /// </summary>
        public byte OtherCostTypeCode { get; set; }
        public Guid GMoinId_C { get; set; }
        public Guid GTafzilId_C { get; set; }
        public Guid GTafzil5Id_C { get; set; }
        public Guid GTafzil6Id_C { get; set; }
        public Guid GOtherCostStockTypeID { get; set; }
        public byte PardakhtTypeCode { get; set; }
        public Guid GMoinId_D { get; set; }
        public Guid GTafzilId_D { get; set; }
        public Guid GTafzil5Id_D { get; set; }
        public Guid GTafzil6Id_D { get; set; }
        /// <summary>
        /// A long Id and a Guid GId both exist; when unset they default to 0 and Guid.Empty.
        /// </summary>
        public long Id { get; set; }
        public Guid GId { get; set; }
        public string MoinCode_C { get; set; }
        public string MoinName_C { get; set; }
        public string TafzilCode_C { get; set; }
        public string Tafzil5Code_C { get; set; }
        public string Tafzil6Code_C { get; set; }
        public string TafzilName_C { get; set; }
        public string OtherCostStockTypeName { get; set; }
        public string MoinCode_D { get; set; }
        public string MoinName_D { get; set; }
        public string TafzilCode_D { get; set; }
        public string Tafzil5Code_D { get; set; }
        public string Tafzil6Code_D { get; set; }
        public string TafzilName_D { get; set; }
    }
}
