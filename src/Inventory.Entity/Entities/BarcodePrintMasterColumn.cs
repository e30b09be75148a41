/*
 * Lists the BarcodePrintMasterModel property names, GCompanyID included, as enum members.
 */
namespace Inventory.Entity
{
    public enum BarcodePrintMasterColumn
    {
        /// <summary>
        /// Members number 0 to 6 in order, so reordering them changes their values. Descrioption
        /// matches the model's spelling.
        /// </summary>
        GBarcodePrintMasterID, PrintDate, PrintCount, Descrioption, GStatementPriceMainID, StatementPriceNo, GCompanyID
    }
}
