/*
 * Supplies the single GCompanyID property to the entity models that derive from it.
 */
using System;

namespace Inventory.Entity
{
    public class BaseEntity
    {
        public Guid GCompanyID { get; set; }
    }
}
