/*
 * Plain data holder, inheriting BaseEntity, for one item row under an internal sale, keyed to its
 * parent by GInternalSaleId. Quantities and prices are nullable decimals, so unset values stay
 * null rather than zero.
 */
using System;

namespace Inventory.Entity
{
    public class InternalSaleItemsModel :BaseEntity
    {
        public Guid GInternalSaleItemId { get; set; }
        public Guid GInternalSaleId { get; set; }
        public Guid GKalaID { get; set; }
        public decimal? Quantityv1 { get; set; }
        public decimal? SecUnitQuantity { get; set; }
        public decimal? UnitPrice { get; set; }
        public decimal? SaleUnitPrice { get; set; }
        public decimal? BuyUnitPrice { get; set; }
        /// <summary>
        /// Nullable byte, so a missing quality code is null, not 0.
        /// </summary>
        public Byte? QualityCode { get; set; }
        public string RadyabiNo { get; set; }
        public string SefareshNo { get; set; }
        public string InternalSaleItemsDesc { get; set; }
        public decimal? KalaMojodi { get; set; }
        public Guid GKalaSecUnitID { get; set; }
        /// <summary>
        /// Only this sale request key is nullable; GSaleItemId defaults to Guid.Empty when unset.
        /// </summary>
        public Guid? GSaleRequestID { get; set; }
        public Guid GSaleItemId { get; set; }
        public string SaleRequestNo { get; set; }
        public string SaleRequestCustName { get; set; }
        public string vahed1 { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public string SecUnitName { get; set; }
        /// <summary>
        /// Defaults to false unless a caller sets it.
        /// </summary>
        public bool SerialForce { get; set; }

        /// <summary>
        /// Each optional Guid comes with code and name text; here two such sets share the suffixes
        /// 1 and 2.
        /// </summary>
        public Guid? CenterProjectId1 { get; set; }
        public string VcpCode1 { get; set; }
        public string VcpName1 { get; set; }
        public Guid? CenterProjectId2 { get; set; }
        public string VcpCode2 { get; set; }
        public string VcpName2 { get; set; }
        /// <summary>
        /// Same pattern: an optional Guid with matching code and name.
        /// </summary>
        public Guid? MasrafUnitId { get; set; }
        public string MasrafUnitCode { get; set; }
        public string MasrafUnitName { get; set; }

    }
}
