/*
 * Holds a code and a name under both an int ModelKalaId and a Guid GModelKalaId key.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class ModelKalaModel : BaseEntity
    {
        public int ModelKalaId { get; set; }
        public Guid GModelKalaId { get; set; }
        public string ModelKalaCode { get; set; }
        public string ModelKalaName { get; set; }
    }
}
