/*
 * Holds grouped Acc and SubDetail references beside a FinancialYear, plus the inherited
 * GCompanyID. There are four groups of identical shape, named VAT, Avarez, FoVAT and FoAvarez,
 * then an Earned group and a lone GBuyServiceAccID. Each of the four groups has an Acc Guid, three
 * SubDetail Guids numbered 4 to 6, three ints numbered 4 to 6, an AccCode string and three
 * TafzilCode strings. The class only stores values; nothing keeps a group's ints, Guids and codes
 * consistent.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class GlobalValueModel : BaseEntity
    {
        public Guid GBuyServiceAccID { get; set; }
        /// <summary>
        /// TafzilCode strings use the suffixes none, 5 and 6, while the SubDetail Guids and ints
        /// use 4, 5 and 6.
        /// </summary>
        public Guid GVATAccId { get; set; }
        public Guid GVATSubDetailID4 { get; set; }
        public Guid GVATSubDetailID5 { get; set; }
        public Guid GVATSubDetailID6 { get; set; }
        /// <summary>
        /// The int SubDetail values are separate from the Guid ones and are not derived from them.
        /// </summary>
        public int VATSubDetail4 { get; set; }
        public int VATSubDetail5 { get; set; }
        public int VATSubDetail6 { get; set; }
        public string VATAccCode { get; set; }
        public string VATTafzilCode { get; set; }
        public string VATTafzilCode5 { get; set; }
        public string VATTafzilCode6 { get; set; }
        public Guid GAvarezAccId { get; set; }
        public Guid GAvarezSubDetailID4 { get; set; }
        public Guid GAvarezSubDetailID5 { get; set; }
        public Guid GAvarezSubDetailID6 { get; set; }
        public int AvarezSubDetail4 { get; set; }
        public int AvarezSubDetail5 { get; set; }
        public int AvarezSubDetail6 { get; set; }
        public string AvarezAccCode { get; set; }
        public string AvarezTafzilCode { get; set; }
        public string AvarezTafzilCode5 { get; set; }
        public string AvarezTafzilCode6 { get; set; }
        /// <summary>
        /// FoVAT and FoAvarez repeat the VAT and Avarez shapes property for property, so a member
        /// added to one group exists only there unless added to the others.
        /// </summary>
        public Guid GFoVATAccId { get; set; }
        public Guid GFoVATSubDetailID4 { get; set; }
        public Guid GFoVATSubDetailID5 { get; set; }
        public Guid GFoVATSubDetailID6 { get; set; }
        public int FoVATSubDetail4 { get; set; }
        public int FoVATSubDetail5 { get; set; }
        public int FoVATSubDetail6 { get; set; }
        public string FoVATAccCode { get; set; }
        public string FoVATTafzilCode { get; set; }
        public string FoVATTafzilCode5 { get; set; }
        public string FoVATTafzilCode6 { get; set; }
        public Guid GFoAvarezAccId { get; set; }
        public Guid GFoAvarezSubDetailID4 { get; set; }
        public Guid GFoAvarezSubDetailID5 { get; set; }
        public Guid GFoAvarezSubDetailID6 { get; set; }
        public int FoAvarezSubDetail4 { get; set; }
        public int FoAvarezSubDetail5 { get; set; }
        public int FoAvarezSubDetail6 { get; set; }
        public string FoAvarezAccCode { get; set; }
        public string FoAvarezTafzilCode { get; set; }
        public string FoAvarezTafzilCode5 { get; set; }
        public string FoAvarezTafzilCode6 { get; set; }
        public int FinancialYear { get; set; }
        /// <summary>
        /// The Earned group has only Guids: an Acc and three SubDetail Ids suffixed none, 5 and 6,
        /// with no int or code properties.
        /// </summary>
        public Guid GEarnedAccID { get; set; }
        public Guid GEarnedSubDetailId { get; set; }
        public Guid GEarnedSubDetailId5 { get; set; }
        public Guid GEarnedSubDetailId6 { get; set; }
    }
}
