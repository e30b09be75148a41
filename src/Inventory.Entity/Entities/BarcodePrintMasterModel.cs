/*
 * Plain property bag for a print header whose member names are listed by BarcodePrintMasterColumn.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class BarcodePrintMasterModel : BaseEntity
    {
        public string PrintDate { get; set; }
        /// <summary>
        /// PrintCount is a stored int and is not counted from detail rows here.
        /// </summary>
        public int PrintCount { get; set; }
        public string Descrioption { get; set; }
        public Guid GStatementPriceMainID { get; set; }
        public string StatementPriceNo { get; set; }
        public Guid GBarcodePrintMasterID { get; set; }
    }
}
