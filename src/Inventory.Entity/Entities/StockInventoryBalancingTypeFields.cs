/*
 * Holds the StockInventoryBalancingType table name and its column names as string constants, so
 * code building queries shares one spelling for each.
 */
namespace Inventory.Entity
{
    public static class StockInventoryBalancingTypeFields
    {
        public const string TableName = "StockInventoryBalancingType";
        public const string GStockInventoryBalancingTypeCode = "GStockInventoryBalancingTypeCode";
        public const string StockInventoryBalancingTypeCode = "StockInventoryBalancingTypeCode";
        public const string StockInventoryBalancingTypeTitle = "StockInventoryBalancingTypeTitle";
        public const string GCompanyID = "GCompanyID";
    }
}
