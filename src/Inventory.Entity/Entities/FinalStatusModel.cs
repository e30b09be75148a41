/*
 * Pairs a Title with a byte Code, so codes range from 0 to 255.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class FinalStatusModel : BaseEntity
    {
        public string Title { get; set; }
        public byte Code { get; set; }
    }
}
