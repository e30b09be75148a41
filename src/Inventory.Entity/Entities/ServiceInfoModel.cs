/*
 * Describes a service with Guid ids, code, name, unit text, a decimal Price and a description.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class ServiceInfoModel : BaseEntity
    {
        public Guid GServiceID { get; set; }
        public Guid GSubDetailID { get; set; }
        public string ServiceCode { get; set; }
        public string ServiceName { get; set; }
        public string vahed1 { get; set; }
        public decimal Price { get; set; }
        public string ServiceDesc { get; set; }
    }
}
