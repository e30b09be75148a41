/*
 * Carries a single SerialNo string and, unlike most entities here, has no GCompanyID.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class APISerial
    {
        public string SerialNo { get; set; }
    }
}
