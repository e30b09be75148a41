/*
 * Holds a country code and name with an int CountryId and a Guid GCountryId, which are kept
 * independently.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class CountryModel : BaseEntity
    {
        public int CountryId { get; set; }
        public Guid GCountryId { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
    }
}
