/*
 * Holds two parallel sets of code, name and description strings, one unsuffixed and one suffixed
 * 1. It does not derive BaseEntity, so it has no GCompanyID.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class ErrorEntity
    {
        public string ECode { get; set; }
        public string ECode1 { get; set; }
        public string EName { get; set; }
        public string EDesc { get; set; }
        public string EName1 { get; set; }
        public string EDesc1 { get; set; }
    }
}
