/*
 * Links a GKalaId and a GCompanyId to a SefareshNo and RadyabiNo string pair, under the
 * GKalaSefRadId key.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaSefRadModel : BaseEntity
    {
        public Guid GKalaSefRadId { get; set; }
        public Guid GKalaId { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public Guid GCompanyId { get; set; }
    }
}
