/*
 * Gives the StockOrderKind table name and its column names as string constants for code that
 * builds queries.
 */
namespace Inventory.Entity
{
    public static class StockOrderKindFields
    {
        public const string TableName = "StockOrderKind";
        public const string GOrderKindCode = "GOrderKindCode";
        public const string OrderKindCode = "OrderKindCode";
        public const string OrderKindName = "OrderKindName";
        public const string GCompanyID = "GCompanyID";
        public const string GAccID = "GAccID";
    }
}
