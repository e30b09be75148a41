/*
 * Reads and writes receipt-stock rows in SQL Server and turns result rows into ReceiptStockModel
 * objects and several report entity types. Every public method follows the same path: get a
 * command from ConfigureCommand with the caller's optional connection, transaction and database
 * name, bind parameters, and run a stored procedure or inline SQL. It then maps any rows through a
 * private converter and passes the command's connection and the transaction to CloseConnection. No
 * state is kept between calls. Several methods move FinalStatusCode among fixed values (1, 2, 5,
 * 6) that the list queries then filter on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DORSANEX.CommonLibrary;
using Inventory.Entity;
using JalnovoAccData;
using JalnovoAccModel;

namespace Inventory.Data
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share nothing but the database. When a
    /// caller passes the same connection and transaction to several calls, they run on that
    /// connection inside that transaction and see each other's uncommitted writes.
    /// </summary>
    public sealed class ReceiptStockDAL
    {
        #region " Private Methods "
        /// <summary>
        /// Maps the current row of the receipt view or procedure into a ReceiptStockModel. Every
        /// column named below must exist in the result set, because the reader's string indexer
        /// throws when a name is missing. A query that omits even a display column such as
        /// BranchName cannot be mapped here. The caller must already have called Read and must not
        /// advance the reader until this returns.
        /// </summary>
        private static ReceiptStockModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // A fresh model is filled for each row, so a property whose column is NULL keeps the
            // model's own default rather than a value left from an earlier row.
            ReceiptStockModel ReceiptStock = new ReceiptStockModel();

            // Value-type columns are checked against DBNull and otherwise parsed from their text
            // form, so a NULL leaves the model default (0, false, the default Guid). Text columns
            // skip the check because DBNull.ToString returns an empty string, so a NULL text
            // column becomes empty text, never null.
            if (iDataReader["ReceiptStockID"] != DBNull.Value) ReceiptStock.ReceiptStockID = int.Parse(iDataReader["ReceiptStockID"].ToString());
            // A uniqueidentifier column arrives as a Guid object. Its ToString output is the
            // standard hyphenated form, which the Guid(string) constructor parses back to the same
            // value.
            if (iDataReader["GReceiptStockID"] != DBNull.Value) ReceiptStock.GReceiptStockID = new Guid(iDataReader["GReceiptStockID"].ToString());
            if (iDataReader["CreateBySaleRetFactor"] != DBNull.Value) ReceiptStock.CreateBySaleRetFactor = bool.Parse(iDataReader["CreateBySaleRetFactor"].ToString());
            if (iDataReader["GPardakhtID"] != DBNull.Value) ReceiptStock.GPardakhtID = new Guid(iDataReader["GPardakhtID"].ToString());
            // ReceiptStockNo stays text here. GetNextNo, SelectNext and UpdateNumbers treat it as
            // a number in SQL, so stored values are expected to be digit strings such as 000124.
            ReceiptStock.ReceiptStockNo = iDataReader["ReceiptStockNo"].ToString();
            ReceiptStock.ReceiptStockDate = iDataReader["ReceiptStockDate"].ToString();
            ReceiptStock.ReceiptStockTime = iDataReader["ReceiptStockTime"].ToString();
            if (iDataReader["GCustID"] != DBNull.Value) ReceiptStock.GCustID = new Guid(iDataReader["GCustID"].ToString());
            if (iDataReader["GInvID"] != DBNull.Value) ReceiptStock.GInvID = new Guid(iDataReader["GInvID"].ToString());
            if (iDataReader["SetHandiOtherCost"] != DBNull.Value) ReceiptStock.SetHandiOtherCost = bool.Parse(iDataReader["SetHandiOtherCost"].ToString());
            ReceiptStock.ReceiptStockDesc = iDataReader["ReceiptStockDesc"].ToString();
            ReceiptStock.TahvilDahande = iDataReader["TahvilDahande"].ToString();
            ReceiptStock.TahvilGirande = iDataReader["TahvilGirande"].ToString();
            ReceiptStock.RegDate = iDataReader["RegDate"].ToString();
            if (iDataReader["FinancialYear"] != DBNull.Value) ReceiptStock.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
            if (iDataReader["GCreatedBy"] != DBNull.Value) ReceiptStock.GCreatedBy = new Guid(iDataReader["GCreatedBy"].ToString());
            ReceiptStock.CreatedDate = iDataReader["CreatedDate"].ToString();
            if (iDataReader["GLastUpdatedBy"] != DBNull.Value) ReceiptStock.GLastUpdatedBy = new Guid(iDataReader["GLastUpdatedBy"].ToString());
            // The column is LastUpdatedByName while the property is LastUpdateByName. A rename on
            // either side must keep this pairing.
            ReceiptStock.LastUpdateByName = iDataReader["LastUpdatedByName"].ToString();
            ReceiptStock.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
            if (iDataReader["GOkBy"] != DBNull.Value) ReceiptStock.GOkBy = new Guid(iDataReader["GOkBy"].ToString());
            ReceiptStock.OkDate = iDataReader["OkDate"].ToString();
            ReceiptStock.OkByName = iDataReader["OkByName"].ToString();
            // byte.Parse throws OverflowException outside 0 to 255, so the status code read here
            // must fit in a byte.
            if (iDataReader["FinalStatusCode"] != DBNull.Value) ReceiptStock.FinalStatusCode = byte.Parse(iDataReader["FinalStatusCode"].ToString());
            ReceiptStock.AtfNo = iDataReader["AtfNo"].ToString();
            if (iDataReader["GTransferId"] != DBNull.Value) ReceiptStock.GTransferId = new Guid(iDataReader["GTransferId"].ToString());
            if (iDataReader["GMoinId"] != DBNull.Value) ReceiptStock.GMoinId = new Guid(iDataReader["GMoinId"].ToString());
            if (iDataReader["GTafzil5Id"] != DBNull.Value) ReceiptStock.GTafzil5Id = new Guid(iDataReader["GTafzil5Id"].ToString());
            if (iDataReader["GTafzil6Id"] != DBNull.Value) ReceiptStock.GTafzil6Id = new Guid(iDataReader["GTafzil6Id"].ToString());
            if (iDataReader["GAccId"] != DBNull.Value) ReceiptStock.GAccId = new Guid(iDataReader["GAccId"].ToString());
            if (iDataReader["GInvTafzilId"] != DBNull.Value) ReceiptStock.GInvTafzilId = new Guid(iDataReader["GInvTafzilId"].ToString());
            if (iDataReader["GInvTafzilId5"] != DBNull.Value) ReceiptStock.GInvTafzilId5 = new Guid(iDataReader["GInvTafzilId5"].ToString());
            if (iDataReader["GInvTafzilId6"] != DBNull.Value) ReceiptStock.GInvTafzilId6 = new Guid(iDataReader["GInvTafzilId6"].ToString());
            if (iDataReader["OtherCost"] != DBNull.Value) ReceiptStock.OtherCost = decimal.Parse(iDataReader["OtherCost"].ToString());
            if (iDataReader["Discount"] != DBNull.Value) ReceiptStock.Discount = decimal.Parse(iDataReader["Discount"].ToString());
            if (iDataReader["DiscountPercent"] != DBNull.Value) ReceiptStock.DiscountPercent = decimal.Parse(iDataReader["DiscountPercent"].ToString());
            // ReciveKindCode is the kind code the list and check queries compare against literal
            // values such as 1 and 6. It is parsed as an int when present.
            if (iDataReader["ReciveKindCode"] != DBNull.Value) ReceiptStock.ReciveKindCode = int.Parse(iDataReader["ReciveKindCode"].ToString());
            if (iDataReader["GBillStockID"] != DBNull.Value) ReceiptStock.GBillStockID = new Guid(iDataReader["GBillStockID"].ToString());
            // Display columns from the view are renamed into the model: uName becomes
            // CreateByName, CustomerNo becomes CustNo, and FinalStatusName (below) becomes
            // statusName.
            ReceiptStock.CreateByName = iDataReader["uName"].ToString();
            ReceiptStock.MoinCode = iDataReader["MoinCode"].ToString();
            ReceiptStock.MoinName = iDataReader["MoinName"].ToString();
            ReceiptStock.InvName = iDataReader["InvName"].ToString();
            ReceiptStock.CustNo = iDataReader["CustomerNo"].ToString();
            ReceiptStock.CustName = iDataReader["CustName"].ToString();
            ReceiptStock.ReciveKindName = iDataReader["ReciveKindName"].ToString();
            ReceiptStock.statusName = iDataReader["FinalStatusName"].ToString();
            ReceiptStock.InvCode = iDataReader["InvCode"].ToString();
            if (iDataReader["GSanadID"] != DBNull.Value) ReceiptStock.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
            ReceiptStock.SanadNo = iDataReader["SanadNo"].ToString();
            ReceiptStock.ReceiptStockDesc1 = iDataReader["ReceiptStockDesc1"].ToString();
            ReceiptStock.ReceiptStockDesc2 = iDataReader["ReceiptStockDesc2"].ToString();
            ReceiptStock.ReceiptStockDesc3 = iDataReader["ReceiptStockDesc3"].ToString();
            ReceiptStock.ReceiptStockDesc4 = iDataReader["ReceiptStockDesc4"].ToString();
            ReceiptStock.ReceiptStockDesc5 = iDataReader["ReceiptStockDesc5"].ToString();
            ReceiptStock.Tafzil5Code = iDataReader["Tafzil5Code"].ToString();
            ReceiptStock.Tafzil6Code = iDataReader["Tafzil6Code"].ToString();
            if (iDataReader["GCurrencyTypeID"] != DBNull.Value) ReceiptStock.GCurrencyTypeID = new Guid(iDataReader["GCurrencyTypeID"].ToString());
            ReceiptStock.CurrencyTypeEName = iDataReader["CurrencyTypeEName"].ToString();
            ReceiptStock.CurrencyTypeName = iDataReader["CurrencyTypeName"].ToString();
            if (iDataReader["CurrencyRate"] != DBNull.Value) ReceiptStock.CurrencyRate = decimal.Parse(iDataReader["CurrencyRate"].ToString());
            if (iDataReader["GOrderStockID"] != DBNull.Value) ReceiptStock.GOrderStockID = new Guid(iDataReader["GOrderStockID"].ToString());
            ReceiptStock.OrderStockNo = iDataReader["OrderStockNo"].ToString();
            if (iDataReader["IsLegal"] != DBNull.Value) ReceiptStock.IsLegal = bool.Parse(iDataReader["IsLegal"].ToString());
            // IsOffline is the one value-type column read without a DBNull check. A NULL would
            // reach bool.Parse as an empty string and throw FormatException, so every query mapped
            // here must return a non-null IsOffline.
            ReceiptStock.IsOffline = bool.Parse(iDataReader["IsOffline"].ToString());
            if (iDataReader["MashmolKindCode"] != DBNull.Value) ReceiptStock.MashmolKindCode = int.Parse(iDataReader["MashmolKindCode"].ToString());
            if (iDataReader["PishPardakhtPrice"] != DBNull.Value) ReceiptStock.PishPardakhtPrice = decimal.Parse(iDataReader["PishPardakhtPrice"].ToString());
            if (iDataReader["GBranchId"] != DBNull.Value) ReceiptStock.GBranchId = new Guid(iDataReader["GBranchId"].ToString());
            if (iDataReader["GBranchSubDetailId"] != DBNull.Value) ReceiptStock.GBranchSubDetailId = new Guid(iDataReader["GBranchSubDetailId"].ToString());
            ReceiptStock.BranchCode = iDataReader["BranchCode"].ToString();
            ReceiptStock.BranchName = iDataReader["BranchName"].ToString();
            if (iDataReader["GPishPardakhtAccId"] != DBNull.Value) ReceiptStock.GPishPardakhtAccId = new Guid(iDataReader["GPishPardakhtAccId"].ToString());
            ReceiptStock.PishPardakhtAccCode = iDataReader["PishPardakhtAccCode"].ToString();
            ReceiptStock.PishPardakhtAccName = iDataReader["PishPardakhtAccName"].ToString();
            if (iDataReader["GPishPardakhtTafzilId"] != DBNull.Value) ReceiptStock.GPishPardakhtTafzilId = new Guid(iDataReader["GPishPardakhtTafzilId"].ToString());
            ReceiptStock.PishPardakhtTafzilCode = iDataReader["PishPardakhtTafzilCode"].ToString();
            ReceiptStock.PishPardakhtTafzilName = iDataReader["PishPardakhtTafzilName"].ToString();
            if (iDataReader["GPishPardakhtTafzilId5"] != DBNull.Value) ReceiptStock.GPishPardakhtTafzilId5 = new Guid(iDataReader["GPishPardakhtTafzilId5"].ToString());
            ReceiptStock.PishPardakhtTafzilCode5 = iDataReader["PishPardakhtTafzilCode5"].ToString();
            ReceiptStock.PishPardakhtTafzilName5 = iDataReader["PishPardakhtTafzilName5"].ToString();
            if (iDataReader["GPishPardakhtTafzilId6"] != DBNull.Value) ReceiptStock.GPishPardakhtTafzilId6 = new Guid(iDataReader["GPishPardakhtTafzilId6"].ToString());
            ReceiptStock.PishPardakhtTafzilCode6 = iDataReader["PishPardakhtTafzilCode6"].ToString();
            ReceiptStock.PishPardakhtTafzilName6 = iDataReader["PishPardakhtTafzilName6"].ToString();
            if (iDataReader["MasrafUnitId"] != DBNull.Value) ReceiptStock.MasrafUnitId = new Guid(iDataReader["MasrafUnitId"].ToString());
            ReceiptStock.MasrafUnitCode = iDataReader["MasrafUnitCode"].ToString();
            ReceiptStock.MasrafUnitName = iDataReader["MasrafUnitName"].ToString();
            // The sale-request link follows the same pattern as the other references: a checked
            // Guid plus text columns that stay empty when the view's join found nothing.
            if (iDataReader["GSaleRequestID"] != DBNull.Value) ReceiptStock.GSaleRequestID = new Guid(iDataReader["GSaleRequestID"].ToString());
            ReceiptStock.SaleRequestNo = iDataReader["SaleRequestNo"].ToString();
            ReceiptStock.SaleReqCustName = iDataReader["SaleReqCustName"].ToString();

            if (iDataReader["GBuyRequestId"] != DBNull.Value) ReceiptStock.GBuyRequestId = new Guid(iDataReader["GBuyRequestId"].ToString());
            // The buy-request number is read from the column named RequestNumber, not from a
            // BuyRequestNumber column.
            ReceiptStock.BuyRequestNumber = iDataReader["RequestNumber"].ToString();
            // The two CenterProjectId/Vcp groups each carry a checked Guid plus a code and a name.
            // The code and name stay empty when the project reference is unset.
            if (iDataReader["CenterProjectId1"] != DBNull.Value) ReceiptStock.CenterProjectId1 = new Guid(iDataReader["CenterProjectId1"].ToString());
            ReceiptStock.VcpCode1 = iDataReader["VcpCode1"].ToString();
            ReceiptStock.VcpName1 = iDataReader["VcpName1"].ToString();
            if (iDataReader["CenterProjectId2"] != DBNull.Value) ReceiptStock.CenterProjectId2 = new Guid(iDataReader["CenterProjectId2"].ToString());
            ReceiptStock.VcpCode2 = iDataReader["VcpCode2"].ToString();
            ReceiptStock.VcpName2 = iDataReader["VcpName2"].ToString();

            ReceiptStock.TaxId = iDataReader["TaxId"].ToString();
            // TaxIdDateTime is parsed from its text in the current culture. When NULL, the
            // property keeps its default, which is DateTime.MinValue, the same fallback
            // ConvertDataRowToObjectFullReport writes explicitly.
            if (iDataReader["TaxIdDateTime"] != DBNull.Value) ReceiptStock.TaxIdDateTime = DateTime.Parse(iDataReader["TaxIdDateTime"].ToString());
            if (iDataReader["TaxIdUserId"] != DBNull.Value) ReceiptStock.TaxIdUserId = new Guid(iDataReader["TaxIdUserId"].ToString());
            ReceiptStock.TaxIdUserName = iDataReader["TaxIdUserName"].ToString();

            return ReceiptStock;
        }

        /// <summary>
        /// Maps a row of the usp_BuyFactorListReport result. It reads a narrower column set than
        /// ConvertDataRowToObject, plus VatPrice, QFPrice and NationalId, which only this mapper
        /// fills.
        /// </summary>
        private static ReceiptStockModel ConvertDataRowToObjectFullReport(IDataReader iDataReader)
        {
            // Numeric, boolean and Guid members are parsed without DBNull checks. A NULL in
            // GReceiptStockID, FinancialYear, VatPrice, QFPrice, OtherCost, Discount, IsLegal,
            // MashmolKindCode or PishPardakhtPrice becomes an empty string, and the Parse call or
            // Guid constructor throws FormatException. That abandons the whole list being built.
            // Text members become empty strings on NULL, and TaxIdDateTime at the end is the only
            // checked value.
            ReceiptStockModel ReceiptStock = new ReceiptStockModel
            {
                GReceiptStockID = new Guid(iDataReader["GReceiptStockID"].ToString()),
                ReceiptStockNo = iDataReader["ReceiptStockNo"].ToString(),
                ReceiptStockDate = iDataReader["ReceiptStockDate"].ToString(),
                ReceiptStockTime = iDataReader["ReceiptStockTime"].ToString(),

                ReceiptStockDesc = iDataReader["ReceiptStockDesc"].ToString(),
                TahvilDahande = iDataReader["TahvilDahande"].ToString(),
                TahvilGirande = iDataReader["TahvilGirande"].ToString(),
                RegDate = iDataReader["RegDate"].ToString(),
                FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString()),
                CreatedDate = iDataReader["CreatedDate"].ToString(),
                LastUpdateByName = iDataReader["LastUpdatedByName"].ToString(),
                LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString(),
                OkDate = iDataReader["OkDate"].ToString(),
                OkByName = iDataReader["OkByName"].ToString(),
                AtfNo = iDataReader["AtfNo"].ToString(),
                VatPrice = decimal.Parse(iDataReader["VatPrice"].ToString()),
                QFPrice = decimal.Parse(iDataReader["QFPrice"].ToString()),
                OtherCost = decimal.Parse(iDataReader["OtherCost"].ToString()),
                Discount = decimal.Parse(iDataReader["Discount"].ToString()),

                CreateByName = iDataReader["uName"].ToString(),
                MoinCode = iDataReader["MoinCode"].ToString(),
                MoinName = iDataReader["MoinName"].ToString(),
                InvName = iDataReader["InvName"].ToString(),
                CustNo = iDataReader["CustomerNo"].ToString(),
                CustName = iDataReader["CustName"].ToString(),
                ReciveKindName = iDataReader["ReciveKindName"].ToString(),
                statusName = iDataReader["FinalStatusName"].ToString(),
                InvCode = iDataReader["InvCode"].ToString(),
                SanadNo = iDataReader["SanadNo"].ToString(),
                ReceiptStockDesc1 = iDataReader["ReceiptStockDesc1"].ToString(),
                ReceiptStockDesc2 = iDataReader["ReceiptStockDesc2"].ToString(),
                ReceiptStockDesc3 = iDataReader["ReceiptStockDesc3"].ToString(),
                ReceiptStockDesc4 = iDataReader["ReceiptStockDesc4"].ToString(),
                ReceiptStockDesc5 = iDataReader["ReceiptStockDesc5"].ToString(),
                Tafzil5Code = iDataReader["Tafzil5Code"].ToString(),
                Tafzil6Code = iDataReader["Tafzil6Code"].ToString(),
                CurrencyTypeName = iDataReader["CurrencyTypeName"].ToString(),
                IsLegal = bool.Parse(iDataReader["IsLegal"].ToString()),
                MashmolKindCode = int.Parse(iDataReader["MashmolKindCode"].ToString()),
                PishPardakhtPrice = decimal.Parse(iDataReader["PishPardakhtPrice"].ToString()),
                BranchCode = iDataReader["BranchCode"].ToString(),
                BranchName = iDataReader["BranchName"].ToString(),
                BuyRequestNumber = iDataReader["RequestNumber"].ToString(),
                TaxId = iDataReader["TaxId"].ToString(),
                TaxIdUserName = iDataReader["TaxIdUserName"].ToString(),
                NationalId = iDataReader["NationalId"].ToString(),

                TaxIdDateTime = iDataReader["TaxIdDateTime"] != DBNull.Value ? DateTime.Parse(iDataReader["TaxIdDateTime"].ToString()) : DateTime.MinValue
            };

            return ReceiptStock;
        }

        /// <summary>
        /// Turns a comma-separated list of receipt ids into SQL parameters on cmd and returns the
        /// text to place inside an IN (...) clause. SelectForExcel and SelectTakmilForExcel call it
        /// while building CommandText, so the parameters are attached before the command runs.
        /// </summary>
        private static string AddIdParameters(SqlCommand cmd, string ID)
        {
            // The list collects the names for the returned text and also supplies the running
            // count used to number them.
            List<string> names = new List<string>();
            if (!string.IsNullOrEmpty(ID))
            {
                // Split yields one piece per comma. Empty pieces from doubled or trailing commas
                // fail TryParse below and are skipped.
                foreach (string part in ID.Split(','))
                {
                    Guid id;
                    // Strips outer spaces, then single quotes, then any spaces that were inside
                    // the quotes, so both bare and SQL-quoted ids are accepted: " 'id' " and "' id
                    // '" both reduce to id. A piece that still is not a Guid is dropped silently,
                    // with no error.
                    if (!Guid.TryParse(part.Trim().Trim('\'').Trim(), out id)) continue;
                    // Names are numbered only for accepted ids. For the input valid, junk, valid
                    // the parameters are @ID0 and @ID1 with no gap. A repeated id gets its own
                    // parameter, and IN still treats it as a single match.
                    string name = "@ID" + names.Count;
                    cmd.Parameters.AddWithValue(name, id);
                    names.Add(name);
                }
            }
            // With no usable id the clause becomes IN (NULL). That matches no row, because a
            // comparison with NULL is never true, so the export returns an empty table instead of
            // failing on an empty IN (). Otherwise the names are joined, for example @ID0, @ID1.
            return names.Count == 0 ? "NULL" : string.Join(", ", names);
        }
        #endregion

        #region " Constructor "
        #endregion

        #region " Public Methods "
        /// <summary>
        ///     عملیات ثبت رکورد در پایگاه داده و بازگرداندن شماره مرجع پایگاه داده 
        /// </summary>
        /// <returns>شماره مرجع پایگاه داده</returns>
        public static Guid Insert(ReceiptStockModel ReceiptStock, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Takes the command from ConfigureCommand with the optional connection, transaction
            // and database name. Every public method here starts this way and ends by handing
            // cmd.Connection and the same transaction to CloseConnection.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // With CommandType.StoredProcedure, SqlClient binds parameters by name. The order of
            // the AddWithValue calls below does not matter, but every name must match a procedure
            // parameter.
            cmd.CommandText = "usp_tblReceiptStockInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            // An unset id is replaced by a new Guid and written back into the model, so the
            // caller's object carries the id as soon as the call returns. An id already set by the
            // caller is kept and sent as is.
            if (ReceiptStock.GReceiptStockID == default(Guid)) ReceiptStock.GReceiptStockID = Guid.NewGuid();

            cmd.Parameters.AddWithValue("@GReceiptStockID", ReceiptStock.GReceiptStockID);
            cmd.Parameters.AddWithValue("@CreateBySaleRetFactor", ReceiptStock.CreateBySaleRetFactor);
            cmd.Parameters.AddWithValue("@ReceiptStockNo", ReceiptStock.ReceiptStockNo);
            cmd.Parameters.AddWithValue("@ReceiptStockDate", ReceiptStock.ReceiptStockDate);
            cmd.Parameters.AddWithValue("@ReceiptStockTime", ReceiptStock.ReceiptStockTime);

            cmd.Parameters.AddWithValue("@SetHandiOtherCost", ReceiptStock.SetHandiOtherCost);
            cmd.Parameters.AddWithValue("@ReceiptStockDesc", ReceiptStock.ReceiptStockDesc);
            cmd.Parameters.AddWithValue("@TahvilDahande", ReceiptStock.TahvilDahande);
            cmd.Parameters.AddWithValue("@TahvilGirande", ReceiptStock.TahvilGirande);

            // ReciveKindCode is sent as the model's int, including 0 when unset, and is never
            // converted to NULL.
            cmd.Parameters.AddWithValue("@ReciveKindCode", ReceiptStock.ReciveKindCode);

            cmd.Parameters.AddWithValue("@RegDate", ReceiptStock.RegDate);
            cmd.Parameters.AddWithValue("@FinancialYear", ReceiptStock.FinancialYear);

            cmd.Parameters.AddWithValue("@FinalStatusCode", ReceiptStock.FinalStatusCode);

            cmd.Parameters.AddWithValue("@CreatedDate", ReceiptStock.CreatedDate);

            cmd.Parameters.AddWithValue("@LastUpdatedDate", ReceiptStock.LastUpdatedDate);

            cmd.Parameters.AddWithValue("@OkDate", ReceiptStock.OkDate);

            cmd.Parameters.AddWithValue("@AtfNo", ReceiptStock.AtfNo);
            cmd.Parameters.AddWithValue("@OtherCost", ReceiptStock.OtherCost);
            cmd.Parameters.AddWithValue("@Discount", ReceiptStock.Discount);
            cmd.Parameters.AddWithValue("@DiscountPercent", ReceiptStock.DiscountPercent);
            cmd.Parameters.AddWithValue("@Tax", ReceiptStock.Tax);

            // Optional Guid references follow one rule: the default Guid means unset and is sent
            // as DBNull, and any other value is sent unchanged. This keeps unset references NULL
            // in the table instead of storing the default Guid.
            if (ReceiptStock.GCompanyID == default(Guid))
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", ReceiptStock.GCompanyID);

            if (ReceiptStock.GInvID == default(Guid))
                cmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvID", ReceiptStock.GInvID);

            if (ReceiptStock.GCustID == default(Guid))
                cmd.Parameters.AddWithValue("@GCustID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCustID", ReceiptStock.GCustID);


            if (ReceiptStock.GCreatedBy == default(Guid))
                cmd.Parameters.AddWithValue("@GCreatedBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCreatedBy", ReceiptStock.GCreatedBy);

            if (ReceiptStock.GLastUpdatedBy == default(Guid))
                cmd.Parameters.AddWithValue("@GLastUpdatedBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GLastUpdatedBy", ReceiptStock.GLastUpdatedBy);

            if (ReceiptStock.GOkBy == default(Guid))
                cmd.Parameters.AddWithValue("@GOkBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GOkBy", ReceiptStock.GOkBy);

            // @GFinalStatusCode is always NULL. The status travels only through @FinalStatusCode
            // above.
            cmd.Parameters.AddWithValue("@GFinalStatusCode", DBNull.Value);

            if (ReceiptStock.GTransferId == default(Guid))
                cmd.Parameters.AddWithValue("@GTransferId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTransferId", ReceiptStock.GTransferId);

            if (ReceiptStock.GMoinId == default(Guid))
                cmd.Parameters.AddWithValue("@GMoinId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GMoinId", ReceiptStock.GMoinId);

            if (ReceiptStock.GTafzil5Id == default(Guid))
                cmd.Parameters.AddWithValue("@GTafzil5Id", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTafzil5Id", ReceiptStock.GTafzil5Id);

            if (ReceiptStock.GTafzil6Id == default(Guid))
                cmd.Parameters.AddWithValue("@GTafzil6Id", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTafzil6Id", ReceiptStock.GTafzil6Id);

            if (ReceiptStock.GAccId == default(Guid))
                cmd.Parameters.AddWithValue("@GAccId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAccId", ReceiptStock.GAccId);

            if (ReceiptStock.GInvTafzilId == default(Guid))
                cmd.Parameters.AddWithValue("@GInvTafzilId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvTafzilId", ReceiptStock.GInvTafzilId);

            if (ReceiptStock.GInvTafzilId5 == default(Guid))
                cmd.Parameters.AddWithValue("@GInvTafzilId5", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvTafzilId5", ReceiptStock.GInvTafzilId5);

            if (ReceiptStock.GInvTafzilId6 == default(Guid))
                cmd.Parameters.AddWithValue("@GInvTafzilId6", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvTafzilId6", ReceiptStock.GInvTafzilId6);

            if (ReceiptStock.GBillStockID == default(Guid))
                cmd.Parameters.AddWithValue("@GBillStockID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GBillStockID", ReceiptStock.GBillStockID);

            // @GReciveKindCode is likewise always NULL. The kind travels only through
            // @ReciveKindCode.
            cmd.Parameters.AddWithValue("@GReciveKindCode", DBNull.Value);

            if (ReceiptStock.GSanadID == default(Guid))
                cmd.Parameters.AddWithValue("@GSanadID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSanadID", ReceiptStock.GSanadID);

            if (ReceiptStock.GCurrencyTypeID == default(Guid))
                cmd.Parameters.AddWithValue("@GCurrencyTypeID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCurrencyTypeID", ReceiptStock.GCurrencyTypeID);

            // CurrencyRate is a plain decimal and is sent even when it is 0.
            cmd.Parameters.AddWithValue("@CurrencyRate", ReceiptStock.CurrencyRate);

            cmd.Parameters.AddWithValue("@ReceiptStockDesc1", ReceiptStock.ReceiptStockDesc1);
            cmd.Parameters.AddWithValue("@ReceiptStockDesc2", ReceiptStock.ReceiptStockDesc2);
            cmd.Parameters.AddWithValue("@ReceiptStockDesc3", ReceiptStock.ReceiptStockDesc3);
            cmd.Parameters.AddWithValue("@ReceiptStockDesc4", ReceiptStock.ReceiptStockDesc4);
            cmd.Parameters.AddWithValue("@ReceiptStockDesc5", ReceiptStock.ReceiptStockDesc5);

            if (ReceiptStock.GOrderStockID == default(Guid))
                cmd.Parameters.AddWithValue("@GOrderStockID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GOrderStockID", ReceiptStock.GOrderStockID);

            cmd.Parameters.AddWithValue("@IsLegal", ReceiptStock.IsLegal);
            cmd.Parameters.AddWithValue("@MashmolKindCode", ReceiptStock.MashmolKindCode);
            // GBranchId and the GPishPardakht ids skip the default-Guid check used for the other
            // references. An unset value reaches the procedure as the default Guid, not as NULL.
            cmd.Parameters.AddWithValue("@GBranchId", ReceiptStock.GBranchId);
            cmd.Parameters.AddWithValue("@PishPardakhtPrice", ReceiptStock.PishPardakhtPrice);
            cmd.Parameters.AddWithValue("@GPishPardakhtAccId", ReceiptStock.GPishPardakhtAccId);
            cmd.Parameters.AddWithValue("@GPishPardakhtTafzilId", ReceiptStock.GPishPardakhtTafzilId);
            cmd.Parameters.AddWithValue("@GPishPardakhtTafzilId5", ReceiptStock.GPishPardakhtTafzilId5);
            cmd.Parameters.AddWithValue("@GPishPardakhtTafzilId6", ReceiptStock.GPishPardakhtTafzilId6);

            if (ReceiptStock.GSaleRequestID == default(Guid))
                cmd.Parameters.AddWithValue("@GSaleRequestID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSaleRequestID", ReceiptStock.GSaleRequestID);

            if (ReceiptStock.GBuyRequestId == default(Guid))
                cmd.Parameters.AddWithValue("@GBuyRequestId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GBuyRequestId", ReceiptStock.GBuyRequestId);

            if (ReceiptStock.CenterProjectId1 == default(Guid))
                cmd.Parameters.AddWithValue("@CenterProjectId1", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@CenterProjectId1", ReceiptStock.CenterProjectId1);

            if (ReceiptStock.CenterProjectId2 == default(Guid))
                cmd.Parameters.AddWithValue("@CenterProjectId2", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@CenterProjectId2", ReceiptStock.CenterProjectId2);

            if (ReceiptStock.MasrafUnitId == default(Guid))
                cmd.Parameters.AddWithValue("@MasrafUnitId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@MasrafUnitId", ReceiptStock.MasrafUnitId);

            cmd.Parameters.AddWithValue("@IsOffline", ReceiptStock.IsOffline);

            // The first column of the procedure's first row is taken as the stored id.
            // Convert.ToString turns a null or DBNull result into an empty string, and new Guid on
            // an empty string throws FormatException, so a procedure that returns no row makes
            // Insert throw.
            Guid result = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            // CloseConnection runs only after a successful execution. An exception from
            // ExecuteScalar or from the Guid parse propagates before this line is reached.
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Writes a receipt whose id the caller has already chosen, through a separate procedure,
        /// and returns nothing. GReceiptStockID is never generated here, so an unset id is sent as
        /// the default Guid.
        /// </summary>
        public static void InsertWithId(ReceiptStockModel ReceiptStock, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_ReceiptStockInsertWithId";
            cmd.CommandType = CommandType.StoredProcedure;

            // The id is sent without the default-to-NULL conversion applied to the other Guid
            // references below.
            cmd.Parameters.AddWithValue("@GReceiptStockID", ReceiptStock.GReceiptStockID);
            cmd.Parameters.AddWithValue("@CreateBySaleRetFactor", ReceiptStock.CreateBySaleRetFactor);
            cmd.Parameters.AddWithValue("@ReceiptStockNo", ReceiptStock.ReceiptStockNo);
            cmd.Parameters.AddWithValue("@ReceiptStockDate", ReceiptStock.ReceiptStockDate);
            cmd.Parameters.AddWithValue("@ReceiptStockTime", ReceiptStock.ReceiptStockTime);

            cmd.Parameters.AddWithValue("@SetHandiOtherCost", ReceiptStock.SetHandiOtherCost);
            cmd.Parameters.AddWithValue("@ReceiptStockDesc", ReceiptStock.ReceiptStockDesc);
            cmd.Parameters.AddWithValue("@TahvilDahande", ReceiptStock.TahvilDahande);
            cmd.Parameters.AddWithValue("@TahvilGirande", ReceiptStock.TahvilGirande);

            cmd.Parameters.AddWithValue("@ReciveKindCode", ReceiptStock.ReciveKindCode);

            cmd.Parameters.AddWithValue("@RegDate", ReceiptStock.RegDate);
            cmd.Parameters.AddWithValue("@FinancialYear", ReceiptStock.FinancialYear);

            cmd.Parameters.AddWithValue("@FinalStatusCode", ReceiptStock.FinalStatusCode);

            cmd.Parameters.AddWithValue("@CreatedDate", ReceiptStock.CreatedDate);
            cmd.Parameters.AddWithValue("@LastUpdatedDate", ReceiptStock.LastUpdatedDate);

            cmd.Parameters.AddWithValue("@OkDate", ReceiptStock.OkDate);

            cmd.Parameters.AddWithValue("@AtfNo", ReceiptStock.AtfNo);
            cmd.Parameters.AddWithValue("@OtherCost", ReceiptStock.OtherCost);
            cmd.Parameters.AddWithValue("@Discount", ReceiptStock.Discount);
            cmd.Parameters.AddWithValue("@DiscountPercent", ReceiptStock.DiscountPercent);
            cmd.Parameters.AddWithValue("@Tax", ReceiptStock.Tax);

            if (ReceiptStock.GCompanyID == default(Guid))
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", ReceiptStock.GCompanyID);

            if (ReceiptStock.GInvID == default(Guid))
                cmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvID", ReceiptStock.GInvID);

            if (ReceiptStock.GCustID == default(Guid))
                cmd.Parameters.AddWithValue("@GCustID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCustID", ReceiptStock.GCustID);

            if (ReceiptStock.GCreatedBy == default(Guid))
                cmd.Parameters.AddWithValue("@GCreatedBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCreatedBy", ReceiptStock.GCreatedBy);

            if (ReceiptStock.GLastUpdatedBy == default(Guid))
                cmd.Parameters.AddWithValue("@GLastUpdatedBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GLastUpdatedBy", ReceiptStock.GLastUpdatedBy);

            if (ReceiptStock.GOkBy == default(Guid))
                cmd.Parameters.AddWithValue("@GOkBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GOkBy", ReceiptStock.GOkBy);

            cmd.Parameters.AddWithValue("@GFinalStatusCode", DBNull.Value);

            if (ReceiptStock.GTransferId == default(Guid))
                cmd.Parameters.AddWithValue("@GTransferId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTransferId", ReceiptStock.GTransferId);

            if (ReceiptStock.GMoinId == default(Guid))
                cmd.Parameters.AddWithValue("@GMoinId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GMoinId", ReceiptStock.GMoinId);

            if (ReceiptStock.GTafzil5Id == default(Guid))
                cmd.Parameters.AddWithValue("@GTafzil5Id", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTafzil5Id", ReceiptStock.GTafzil5Id);

            if (ReceiptStock.GTafzil6Id == default(Guid))
                cmd.Parameters.AddWithValue("@GTafzil6Id", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTafzil6Id", ReceiptStock.GTafzil6Id);

            if (ReceiptStock.GAccId == default(Guid))
                cmd.Parameters.AddWithValue("@GAccId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAccId", ReceiptStock.GAccId);

            if (ReceiptStock.GInvTafzilId == default(Guid))
                cmd.Parameters.AddWithValue("@GInvTafzilId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvTafzilId", ReceiptStock.GInvTafzilId);

            if (ReceiptStock.GInvTafzilId5 == default(Guid))
                cmd.Parameters.AddWithValue("@GInvTafzilId5", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvTafzilId5", ReceiptStock.GInvTafzilId5);

            if (ReceiptStock.GInvTafzilId6 == default(Guid))
                cmd.Parameters.AddWithValue("@GInvTafzilId6", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvTafzilId6", ReceiptStock.GInvTafzilId6);

            if (ReceiptStock.GBillStockID == default(Guid))
                cmd.Parameters.AddWithValue("@GBillStockID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GBillStockID", ReceiptStock.GBillStockID);


            if (ReceiptStock.GSanadID == default(Guid))
                cmd.Parameters.AddWithValue("@GSanadID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSanadID", ReceiptStock.GSanadID);

            if (ReceiptStock.GCurrencyTypeID == default(Guid))
                cmd.Parameters.AddWithValue("@GCurrencyTypeID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCurrencyTypeID", ReceiptStock.GCurrencyTypeID);

            cmd.Parameters.AddWithValue("@CurrencyRate", ReceiptStock.CurrencyRate);

            cmd.Parameters.AddWithValue("@ReceiptStockDesc1", ReceiptStock.ReceiptStockDesc1);
            cmd.Parameters.AddWithValue("@ReceiptStockDesc2", ReceiptStock.ReceiptStockDesc2);
            cmd.Parameters.AddWithValue("@ReceiptStockDesc3", ReceiptStock.ReceiptStockDesc3);
            cmd.Parameters.AddWithValue("@ReceiptStockDesc4", ReceiptStock.ReceiptStockDesc4);
            cmd.Parameters.AddWithValue("@ReceiptStockDesc5", ReceiptStock.ReceiptStockDesc5);

            if (ReceiptStock.GOrderStockID == default(Guid))
                cmd.Parameters.AddWithValue("@GOrderStockID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GOrderStockID", ReceiptStock.GOrderStockID);

            cmd.Parameters.AddWithValue("@IsLegal", ReceiptStock.IsLegal);
            cmd.Parameters.AddWithValue("@IsOffline", ReceiptStock.IsOffline);
            cmd.Parameters.AddWithValue("@MashmolKindCode", ReceiptStock.MashmolKindCode);
            cmd.Parameters.AddWithValue("@GBranchId", ReceiptStock.GBranchId);
            cmd.Parameters.AddWithValue("@PishPardakhtPrice", ReceiptStock.PishPardakhtPrice);
            cmd.Parameters.AddWithValue("@GPishPardakhtAccId", ReceiptStock.GPishPardakhtAccId);
            cmd.Parameters.AddWithValue("@GPishPardakhtTafzilId", ReceiptStock.GPishPardakhtTafzilId);
            cmd.Parameters.AddWithValue("@GPishPardakhtTafzilId5", ReceiptStock.GPishPardakhtTafzilId5);
            cmd.Parameters.AddWithValue("@GPishPardakhtTafzilId6", ReceiptStock.GPishPardakhtTafzilId6);

            if (ReceiptStock.GSaleRequestID == default(Guid))
                cmd.Parameters.AddWithValue("@GSaleRequestID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSaleRequestID", ReceiptStock.GSaleRequestID);

            if (ReceiptStock.GBuyRequestId == default(Guid))
                cmd.Parameters.AddWithValue("@GBuyRequestId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GBuyRequestId", ReceiptStock.GBuyRequestId);


            if (ReceiptStock.CenterProjectId1 == default(Guid))
                cmd.Parameters.AddWithValue("@CenterProjectId1", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@CenterProjectId1", ReceiptStock.CenterProjectId1);

            if (ReceiptStock.CenterProjectId2 == default(Guid))
                cmd.Parameters.AddWithValue("@CenterProjectId2", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@CenterProjectId2", ReceiptStock.CenterProjectId2);

            if (ReceiptStock.MasrafUnitId == default(Guid))
                cmd.Parameters.AddWithValue("@MasrafUnitId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@MasrafUnitId", ReceiptStock.MasrafUnitId);

            // The affected-row count from ExecuteNonQuery is discarded, so this method does not
            // report how many rows the procedure wrote.
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        /// <summary>
        ///     عملیات جستجوی یک رکورد در پایگاه داده بر اساس شماره مرجع پایگاه داده 
        /// </summary>
        /// <param name="gReceiptStockID">شماره مرجع پایگاه داده</param>
        /// <returns>در صورت جستجوی موفق رکورد و در غیر اینصورت مقدار نال</returns>
        public static ReceiptStockModel Select(Guid gReceiptStockID, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Runs usp_tblReceiptStockSelect for one id and maps the result through
            // ConvertDataRowToObject. It returns null when the id matches nothing.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_tblReceiptStockSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GReceiptStockID", gReceiptStockID);

            // The reader is opened without a CommandBehavior. It has to be closed before the
            // connection can run another command, which the explicit Close below does before
            // CloseConnection.
            IDataReader iDataReader = cmd.ExecuteReader();
            ReceiptStockModel result = null;

            // Only the first row is read. Any further rows the procedure might return are ignored.
            if (iDataReader.Read())
                result = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Looks up one receipt in View_ReceiptStock only when it also belongs to the given
        /// GCustID. A valid receipt id paired with another customer yields null, just like an
        /// unknown id. The inline SQL runs with the default CommandType.Text.
        /// </summary>
        public static ReceiptStockModel SelectByGCustID(Guid GReceiptStockID, Guid GCustID, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * " + Environment.NewLine +
                              "FROM [View_ReceiptStock]" + Environment.NewLine +
                              "WHERE [GReceiptStockID] = @GReceiptStockID AND GCustID = @GCustID";
            cmd.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);
            cmd.Parameters.AddWithValue("@GCustID", GCustID);

            ReceiptStockModel result = null;
            IDataReader iDataReader = cmd.ExecuteReader();
            if (iDataReader.Read())
                result = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Runs a procedure keyed by a bill-stock id and returns the first column of its first row
        /// untouched. The result is null when there is no row, DBNull when that value is NULL, and
        /// otherwise whatever the procedure selects; the caller must interpret the object.
        /// </summary>
        public static object SelectByGBillStockIDTop(Guid gBillStockID, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_tblReceiptStockSelectByGBillStockIDTop";
            cmd.CommandType = CommandType.StoredProcedure;

            // A default Guid is sent as NULL, so the procedure, not this method, decides what a
            // missing bill id means.
            if (gBillStockID == default(Guid))
                cmd.Parameters.AddWithValue("@GBillStockID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GBillStockID", gBillStockID);

            object result = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Same shape as SelectByGBillStockIDTop but keyed by warehouse id. It returns the raw
        /// scalar for the caller to interpret, with a default Guid sent as NULL.
        /// </summary>
        public static object SelectByGInvIDTop(Guid gInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_tblReceiptStockSelectByGInvIDTop";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gInvID == default(Guid))
                cmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvID", gInvID);

            object result = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }


        /// <summary>
        ///     عملیات بازگرداندن تمامی رکوردها از پایگاه داده
        /// </summary>
        /// <returns>فهرست رکوردهای یافت شده در پایگاه داده</returns>
        public static List<ReceiptStockModel> SelectAllFull(int FinancialYear, Guid GuCode, bool ForBargasht = false, bool ForCurrency = false,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Lists one year's receipts visible to one user, highest number first, each with its
            // attachment count. This is the only list here that fills ZamimeCount.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The batch first counts attachments per GOperID into the temp table #tmpAttach, then
            // LEFT JOINs it on the receipt id, so receipts with no attachments still appear with a
            // NULL count. The INNER JOIN to InvUser keeps only receipts whose warehouse is linked
            // to @GuCode.
            cmd.CommandText = "SELECT COUNT(*) AS ZamimeCount, GOperID INTO #tmpAttach FROM DORSANEX_Attachment..AttachedFiles GROUP BY GOperID" + Environment.NewLine + Environment.NewLine +
                              "SELECT View_ReceiptStock.*, ZamimeCount" + Environment.NewLine +
                              "FROM View_ReceiptStock INNER JOIN InvUser ON View_ReceiptStock.GInvID = InvUser.GInvID LEFT OUTER JOIN" + Environment.NewLine +
                              "		#tmpAttach AS Att ON Att.GOperID = View_ReceiptStock.GReceiptStockID" + Environment.NewLine +
                              "WHERE InvUser.GuCode = @GuCode" + Environment.NewLine +
                              "    AND (FinancialYear = @FinancialYear OR (@ForBargasht = 1 AND FinancialYear <= @FinancialYear))" + Environment.NewLine +
                              "    AND (ISNULL(GCurrencyTypeID, '00000000-0000-0000-0000-000000000000') <> '00000000-0000-0000-0000-000000000000' OR @ForCurrency = 0 OR FinalStatusCode < 6)" + Environment.NewLine +
                              "ORDER BY ReceiptStockNo DESC";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            // @ForBargasht widens the year test from equality to "up to this year". With
            // FinancialYear 1402 and ForBargasht true, receipts of 1400, 1401 and 1402 are
            // returned; with false, only 1402.
            cmd.Parameters.AddWithValue("@ForBargasht", ForBargasht);
            // @ForCurrency = 0 switches the currency test off. When it is 1, a receipt passes if
            // it has a currency type set or if its FinalStatusCode is below 6. A receipt with no
            // currency and status 6 is dropped, while the same receipt at status 5 stays.
            cmd.Parameters.AddWithValue("@ForCurrency", ForCurrency);

            IDataReader iDataReader = cmd.ExecuteReader();
            List<ReceiptStockModel> rows = new List<ReceiptStockModel>();

            while (iDataReader.Read())
            {
                ReceiptStockModel Row = ConvertDataRowToObject(iDataReader);
                // ZamimeCount is NULL for receipts without attachments because of the LEFT JOIN.
                // The check leaves the model default in that case.
                if (iDataReader["ZamimeCount"] != DBNull.Value) Row.ZamimeCount = int.Parse(iDataReader["ZamimeCount"].ToString());
                rows.Add(Row);
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rows;
        }

        /// <summary>
        /// Returns the usp_BuyFactorListReport rows for a year and user, mapped by
        /// ConvertDataRowToObjectFullReport. Every row must meet that mapper's non-null
        /// expectations, or the whole call throws.
        /// </summary>
        public static List<ReceiptStockModel> SelectAllFullReport(int FinancialYear, Guid GuCode,
           SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "[usp_BuyFactorListReport]";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);

            IDataReader iDataReader = cmd.ExecuteReader();
            List<ReceiptStockModel> rows = new List<ReceiptStockModel>();

            while (iDataReader.Read())
            {
                rows.Add(ConvertDataRowToObjectFullReport(iDataReader));
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rows;
        }

        /// <summary>
        ///     عملیات ویرایش رکورد در پایگاه داده
        /// </summary>
        public static void Update(ReceiptStockModel ReceiptStock, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Sends every editable field to usp_tblReceiptStockUpdate. There is no id generation
            // here: an unset GReceiptStockID is sent as NULL, leaving the procedure to decide
            // which row, if any, that matches.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_tblReceiptStockUpdate";
            cmd.CommandType = CommandType.StoredProcedure;


            cmd.Parameters.AddWithValue("@ReceiptStockNo", ReceiptStock.ReceiptStockNo);
            cmd.Parameters.AddWithValue("@ReceiptStockDate", ReceiptStock.ReceiptStockDate);
            cmd.Parameters.AddWithValue("@ReceiptStockTime", ReceiptStock.ReceiptStockTime);

            cmd.Parameters.AddWithValue("@SetHandiOtherCost", ReceiptStock.SetHandiOtherCost);
            cmd.Parameters.AddWithValue("@ReceiptStockDesc", ReceiptStock.ReceiptStockDesc);
            cmd.Parameters.AddWithValue("@TahvilDahande", ReceiptStock.TahvilDahande);
            cmd.Parameters.AddWithValue("@TahvilGirande", ReceiptStock.TahvilGirande);

            cmd.Parameters.AddWithValue("@ReciveKindCode", ReceiptStock.ReciveKindCode);

            cmd.Parameters.AddWithValue("@RegDate", ReceiptStock.RegDate);
            cmd.Parameters.AddWithValue("@FinancialYear", ReceiptStock.FinancialYear);

            cmd.Parameters.AddWithValue("@FinalStatusCode", ReceiptStock.FinalStatusCode);

            cmd.Parameters.AddWithValue("@CreatedDate", ReceiptStock.CreatedDate);

            cmd.Parameters.AddWithValue("@LastUpdatedDate", ReceiptStock.LastUpdatedDate);

            cmd.Parameters.AddWithValue("@OkDate", ReceiptStock.OkDate);

            cmd.Parameters.AddWithValue("@AtfNo", ReceiptStock.AtfNo);
            cmd.Parameters.AddWithValue("@OtherCost", ReceiptStock.OtherCost);
            cmd.Parameters.AddWithValue("@Discount", ReceiptStock.Discount);
            cmd.Parameters.AddWithValue("@DiscountPercent", ReceiptStock.DiscountPercent);
            cmd.Parameters.AddWithValue("@Tax", ReceiptStock.Tax);

            if (ReceiptStock.GReceiptStockID == default(Guid))
                cmd.Parameters.AddWithValue("@GReceiptStockID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GReceiptStockID", ReceiptStock.GReceiptStockID);

            if (ReceiptStock.GCompanyID == default(Guid))
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", ReceiptStock.GCompanyID);

            if (ReceiptStock.GInvID == default(Guid))
                cmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvID", ReceiptStock.GInvID);

            if (ReceiptStock.GCustID == default(Guid))
                cmd.Parameters.AddWithValue("@GCustID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCustID", ReceiptStock.GCustID);

            if (ReceiptStock.GCreatedBy == default(Guid))
                cmd.Parameters.AddWithValue("@GCreatedBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCreatedBy", ReceiptStock.GCreatedBy);

            if (ReceiptStock.GLastUpdatedBy == default(Guid))
                cmd.Parameters.AddWithValue("@GLastUpdatedBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GLastUpdatedBy", ReceiptStock.GLastUpdatedBy);

            if (ReceiptStock.GOkBy == default(Guid))
                cmd.Parameters.AddWithValue("@GOkBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GOkBy", ReceiptStock.GOkBy);

            // As in Insert, @GFinalStatusCode here and @GReciveKindCode further down are always
            // NULL.
            cmd.Parameters.AddWithValue("@GFinalStatusCode", DBNull.Value);

            if (ReceiptStock.GTransferId == default(Guid))
                cmd.Parameters.AddWithValue("@GTransferId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTransferId", ReceiptStock.GTransferId);

            if (ReceiptStock.GMoinId == default(Guid))
                cmd.Parameters.AddWithValue("@GMoinId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GMoinId", ReceiptStock.GMoinId);

            if (ReceiptStock.GTafzil5Id == default(Guid))
                cmd.Parameters.AddWithValue("@GTafzil5Id", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTafzil5Id", ReceiptStock.GTafzil5Id);

            if (ReceiptStock.GTafzil6Id == default(Guid))
                cmd.Parameters.AddWithValue("@GTafzil6Id", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTafzil6Id", ReceiptStock.GTafzil6Id);

            if (ReceiptStock.GAccId == default(Guid))
                cmd.Parameters.AddWithValue("@GAccId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAccId", ReceiptStock.GAccId);

            if (ReceiptStock.GInvTafzilId == default(Guid))
                cmd.Parameters.AddWithValue("@GInvTafzilId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvTafzilId", ReceiptStock.GInvTafzilId);

            if (ReceiptStock.GInvTafzilId5 == default(Guid))
                cmd.Parameters.AddWithValue("@GInvTafzilId5", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvTafzilId5", ReceiptStock.GInvTafzilId5);

            if (ReceiptStock.GInvTafzilId6 == default(Guid))
                cmd.Parameters.AddWithValue("@GInvTafzilId6", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvTafzilId6", ReceiptStock.GInvTafzilId6);

            if (ReceiptStock.GBillStockID == default(Guid))
                cmd.Parameters.AddWithValue("@GBillStockID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GBillStockID", ReceiptStock.GBillStockID);

            cmd.Parameters.AddWithValue("@GReciveKindCode", DBNull.Value);

            if (ReceiptStock.GSanadID == default(Guid))
                cmd.Parameters.AddWithValue("@GSanadID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSanadID", ReceiptStock.GSanadID);

            if (ReceiptStock.GCurrencyTypeID == default(Guid))
                cmd.Parameters.AddWithValue("@GCurrencyTypeID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCurrencyTypeID", ReceiptStock.GCurrencyTypeID);

            cmd.Parameters.AddWithValue("@CurrencyRate", ReceiptStock.CurrencyRate);

            cmd.Parameters.AddWithValue("@ReceiptStockDesc1", ReceiptStock.ReceiptStockDesc1);
            cmd.Parameters.AddWithValue("@ReceiptStockDesc2", ReceiptStock.ReceiptStockDesc2);
            cmd.Parameters.AddWithValue("@ReceiptStockDesc3", ReceiptStock.ReceiptStockDesc3);
            cmd.Parameters.AddWithValue("@ReceiptStockDesc4", ReceiptStock.ReceiptStockDesc4);
            cmd.Parameters.AddWithValue("@ReceiptStockDesc5", ReceiptStock.ReceiptStockDesc5);

            if (ReceiptStock.GOrderStockID == default(Guid))
                cmd.Parameters.AddWithValue("@GOrderStockID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GOrderStockID", ReceiptStock.GOrderStockID);

            if (ReceiptStock.GSaleRequestID == default(Guid))
                cmd.Parameters.AddWithValue("@GSaleRequestID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSaleRequestID", ReceiptStock.GSaleRequestID);

            if (ReceiptStock.GBuyRequestId == default(Guid))
                cmd.Parameters.AddWithValue("@GBuyRequestId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GBuyRequestId", ReceiptStock.GBuyRequestId);

            if (ReceiptStock.CenterProjectId1 == default(Guid))
                cmd.Parameters.AddWithValue("@CenterProjectId1", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@CenterProjectId1", ReceiptStock.CenterProjectId1);

            if (ReceiptStock.CenterProjectId2 == default(Guid))
                cmd.Parameters.AddWithValue("@CenterProjectId2", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@CenterProjectId2", ReceiptStock.CenterProjectId2);

            if (ReceiptStock.MasrafUnitId == default(Guid))
                cmd.Parameters.AddWithValue("@MasrafUnitId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@MasrafUnitId", ReceiptStock.MasrafUnitId);

            cmd.Parameters.AddWithValue("@IsLegal", ReceiptStock.IsLegal);
            cmd.Parameters.AddWithValue("@MashmolKindCode", ReceiptStock.MashmolKindCode);
            // As in Insert, GBranchId and the GPishPardakht ids are sent without the
            // default-Guid-to-NULL conversion.
            cmd.Parameters.AddWithValue("@GBranchId", ReceiptStock.GBranchId);
            cmd.Parameters.AddWithValue("@PishPardakhtPrice", ReceiptStock.PishPardakhtPrice);
            cmd.Parameters.AddWithValue("@GPishPardakhtAccId", ReceiptStock.GPishPardakhtAccId);
            cmd.Parameters.AddWithValue("@GPishPardakhtTafzilId", ReceiptStock.GPishPardakhtTafzilId);
            cmd.Parameters.AddWithValue("@GPishPardakhtTafzilId5", ReceiptStock.GPishPardakhtTafzilId5);
            cmd.Parameters.AddWithValue("@GPishPardakhtTafzilId6", ReceiptStock.GPishPardakhtTafzilId6);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        ///     عملیات حذف رکورد در پایگاه داده بر اساس شماره مرجع پایگاه داده
        /// </summary>
        public static void Delete(Guid gReceiptStockID, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Removes a receipt row after recording who deleted it and when. If the id matches
            // nothing, both statements affect zero rows and no error is raised.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Both statements run in one batch. The UPDATE stamps DeletedBy and DeletedDate on the
            // row immediately before the DELETE removes it, so the row holds those values at the
            // moment it is deleted. The two commit together only when a transaction is passed in.
            cmd.CommandText = "UPDATE tblReceiptStock SET DeletedBy = @GuCode, DeletedDate = @DeletedDate WHERE [GReceiptStockID] = @GReceiptStockID" + Environment.NewLine +
                              "DELETE FROM [tblReceiptStock] WHERE [GReceiptStockID] = @GReceiptStockID";
            cmd.Parameters.AddWithValue("@GReceiptStockID", gReceiptStockID);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            // DeletedDate is the text AHelper.ToShamsi returns for the client machine's local
            // time, not a server-side date.
            cmd.Parameters.AddWithValue("@DeletedDate", AHelper.ToShamsi(DateTime.Now));
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Proposes the next receipt number for a financial year as a zero-padded string of at
        /// least six characters.
        /// </summary>
        public static string GetNextNo(int year, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // ReceiptStockNo is text, so it is cast to INT before MAX, and a non-numeric number
            // stored in that year makes the query fail. ISNULL turns a year with no receipts into
            // 0, so the first number is 1.
            cmd.CommandText = "SELECT ISNULL(MAX(CAST(ReceiptStockNo AS INT)), 0) + 1 AS MaxNo From tblReceiptStock WHERE FinancialYear = @year";
            cmd.Parameters.AddWithValue("@year", year);

            object result = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            // PadLeft only pads: 124 becomes 000124, while 1234567 stays seven digits.
            return result.ToString().PadLeft(6, '0');
        }

        /// <summary>
        /// Runs the receipt-level other-cost report procedure. The date range is passed as the
        /// caller's strings, and the three Guid filters are optional. Each row is mapped by
        /// ConvertDataRowToObject_RecieptKoli.
        /// </summary>
        public static List<OtherCostStockRecieptKoliEntity> SelectRecieptKoliReport(
            string FromDate, string ToDate, Guid gCustId, Guid gKalaId, Guid gInvId, int FinancialYear,
           SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_OtherCostStock_SelectRecieptKoliReport";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            // The default Guid means no filter for customer, goods and warehouse alike. The same
            // conversion repeats in every report method below.
            if (gCustId == default(Guid))
                cmd.Parameters.AddWithValue("@GCustId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCustId", gCustId);

            if (gKalaId == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaId", gKalaId);

            if (gInvId == default(Guid))
                cmd.Parameters.AddWithValue("@GInvId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvId", gInvId);

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader iDataReader = cmd.ExecuteReader();
            List<OtherCostStockRecieptKoliEntity> rows = new List<OtherCostStockRecieptKoliEntity>();

            while (iDataReader.Read())
            {
                rows.Add(ConvertDataRowToObject_RecieptKoli(iDataReader));
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rows;
        }

        /// <summary>
        /// Maps one other-cost row per receipt. Ids and the cost are checked against NULL, and text
        /// columns become empty strings when NULL.
        /// </summary>
        private static OtherCostStockRecieptKoliEntity ConvertDataRowToObject_RecieptKoli(IDataReader dr)
        {
            OtherCostStockRecieptKoliEntity entity = new OtherCostStockRecieptKoliEntity();

            entity.Description = dr["Description"].ToString();
            entity.MoinCode = dr["MoinCode"].ToString();
            entity.PardakhtTypeName = dr["PardakhtTypeName"].ToString();
            entity.BuyFactureOtherCostTypeName = dr["BuyFactureOtherCostTypeName"].ToString();
            if (dr["GMoinId"] != DBNull.Value) entity.GMoinId = new Guid(dr["GMoinId"].ToString());
            if (dr["OtherCost"] != DBNull.Value) entity.OtherCost = decimal.Parse(dr["OtherCost"].ToString());
            entity.ReceiptStockDate = dr["ReceiptStockDate"].ToString();
            if (dr["GReceiptStockId"] != DBNull.Value) entity.GReceiptStockId = new Guid(dr["GReceiptStockId"].ToString());
            entity.ReceiptStockNo = dr["ReceiptStockNo"].ToString();
            entity.Tafzil5Code = dr["Tafzil5Code"].ToString();
            if (dr["GTafzil5Id"] != DBNull.Value) entity.GTafzil5Id = new Guid(dr["GTafzil5Id"].ToString());
            entity.Tafzil6Code = dr["Tafzil6Code"].ToString();
            if (dr["GTafzil6Id"] != DBNull.Value) entity.GTafzil6Id = new Guid(dr["GTafzil6Id"].ToString());
            entity.TafzilCode = dr["TafzilCode"].ToString();
            if (dr["GTafzilId"] != DBNull.Value) entity.GTafzilId = new Guid(dr["GTafzilId"].ToString());

            return entity;
        }

        /// <summary>
        /// Takes the same inputs and filters as SelectRecieptKoliReport but runs
        /// usp_OtherCostStock_SelectKalaKoliReport. Its rows carry SumOtherCost instead of a
        /// per-receipt OtherCost and have no receipt number or date.
        /// </summary>
        public static List<OtherCostStockKalaKoliEntity> SelectKalaKoliReport(
            string FromDate, string ToDate, Guid gCustId, Guid gKalaId, Guid gInvId, int FinancialYear,
          SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_OtherCostStock_SelectKalaKoliReport";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            if (gCustId == default(Guid))
                cmd.Parameters.AddWithValue("@GCustId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCustId", gCustId);

            if (gKalaId == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaId", gKalaId);

            if (gInvId == default(Guid))
                cmd.Parameters.AddWithValue("@GInvId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvId", gInvId);

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader iDataReader = cmd.ExecuteReader();
            List<OtherCostStockKalaKoliEntity> rows = new List<OtherCostStockKalaKoliEntity>();

            while (iDataReader.Read())
            {
                rows.Add(ConvertDataRowToObject_KalaKoli(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rows;
        }

        /// <summary>
        /// SumOtherCost and the Guids are checked against NULL, so a NULL sum leaves 0. Text codes
        /// become empty strings when NULL.
        /// </summary>
        private static OtherCostStockKalaKoliEntity ConvertDataRowToObject_KalaKoli(IDataReader dr)
        {
            OtherCostStockKalaKoliEntity entity = new OtherCostStockKalaKoliEntity();

            entity.MoinCode = dr["MoinCode"].ToString();
            entity.Description = dr["Description"].ToString();
            entity.PardakhtTypeName = dr["PardakhtTypeName"].ToString();
            entity.BuyFactureOtherCostTypeName = dr["BuyFactureOtherCostTypeName"].ToString();
            if (dr["GMoinId"] != DBNull.Value) entity.GMoinId = new Guid(dr["GMoinId"].ToString());
            if (dr["SumOtherCost"] != DBNull.Value) entity.SumOtherCost = decimal.Parse(dr["SumOtherCost"].ToString());
            entity.Tafzil5Code = dr["Tafzil5Code"].ToString();
            if (dr["GTafzil5Id"] != DBNull.Value) entity.GTafzil5Id = new Guid(dr["GTafzil5Id"].ToString());
            entity.Tafzil6Code = dr["Tafzil6Code"].ToString();
            if (dr["GTafzil6Id"] != DBNull.Value) entity.GTafzil6Id = new Guid(dr["GTafzil6Id"].ToString());
            entity.TafzilCode = dr["TafzilCode"].ToString();
            if (dr["GTafzilId"] != DBNull.Value) entity.GTafzilId = new Guid(dr["GTafzilId"].ToString());

            return entity;
        }

        /// <summary>
        /// Same parameter handling as the other other-cost reports, mapped by
        /// ConvertDataRowToObject_RecieptTafkik.
        /// </summary>
        public static List<OtherCostStockRecieptTafkikEntity> SelectRecieptTafkikReport(
            string FromDate, string ToDate, Guid gCustId, Guid gKalaId, Guid gInvId, int FinancialYear,
           SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_OtherCostStock_SelectRecieptTafkikReport";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            if (gCustId == default(Guid))
                cmd.Parameters.AddWithValue("@GCustId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCustId", gCustId);

            if (gKalaId == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaId", gKalaId);

            if (gInvId == default(Guid))
                cmd.Parameters.AddWithValue("@GInvId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvId", gInvId);

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            List<OtherCostStockRecieptTafkikEntity> rows = new List<OtherCostStockRecieptTafkikEntity>();
            IDataReader iDataReader = cmd.ExecuteReader();

            while (iDataReader.Read())
            {
                rows.Add(ConvertDataRowToObject_RecieptTafkik(iDataReader));
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rows;
        }

        /// <summary>
        /// Every value-type column here is parsed without a DBNull check. GKalaID, GReceiptStockId,
        /// Amount, OtherCost, SumPrice and UnitPrice must be non-null in every row, or the parse
        /// throws and the report call fails. SqlDataReader falls back to a case-insensitive name
        /// match, so GKalaID and Vahed1 resolve whatever casing the procedure uses.
        /// </summary>
        private static OtherCostStockRecieptTafkikEntity ConvertDataRowToObject_RecieptTafkik(IDataReader dr)
        {
            OtherCostStockRecieptTafkikEntity entity = new OtherCostStockRecieptTafkikEntity();

            entity.GKalaId = new Guid(dr["GKalaID"].ToString());
            entity.KalaName = dr["KalaName"].ToString();
            entity.KalaNo = dr["KalaNo"].ToString();
            entity.GReceiptStockId = new Guid(dr["GReceiptStockId"].ToString());
            entity.ReceiptStockDate = dr["ReceiptStockDate"].ToString();
            entity.ReceiptStockNo = dr["ReceiptStockNo"].ToString();
            entity.CustomerName = dr["CustomerName"].ToString();
            entity.Amount = decimal.Parse(dr["Amount"].ToString());
            entity.OtherCost = decimal.Parse(dr["OtherCost"].ToString());
            entity.SumPrice = decimal.Parse(dr["SumPrice"].ToString());
            entity.Vahed1 = dr["Vahed1"].ToString();
            entity.UnitPrice = decimal.Parse(dr["UnitPrice"].ToString());

            return entity;
        }

        /// <summary>
        /// Same parameter handling as the other other-cost reports, with rows mapped by
        /// ConvertDataRowToObject_KalaTafkik.
        /// </summary>
        public static List<OtherCostStockKalaTafkikEntity> SelectKalaTafkikReport(
            string FromDate, string ToDate, Guid gCustId, Guid gKalaId, Guid gInvId, int FinancialYear,
          SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_OtherCostStock_SelectKalaTafkikReport";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            if (gCustId == default(Guid))
                cmd.Parameters.AddWithValue("@GCustId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCustId", gCustId);

            if (gKalaId == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaId", gKalaId);

            if (gInvId == default(Guid))
                cmd.Parameters.AddWithValue("@GInvId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvId", gInvId);

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader iDataReader = cmd.ExecuteReader();
            List<OtherCostStockKalaTafkikEntity> rows = new List<OtherCostStockKalaTafkikEntity>();

            while (iDataReader.Read())
            {
                rows.Add(ConvertDataRowToObject_KalaTafkik(iDataReader));
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rows;
        }

        /// <summary>
        /// As in the RecieptTafkik mapper, GKalaID and the three sums are parsed without NULL
        /// checks and must be present in every row.
        /// </summary>
        private static OtherCostStockKalaTafkikEntity ConvertDataRowToObject_KalaTafkik(IDataReader dr)
        {
            OtherCostStockKalaTafkikEntity entity = new OtherCostStockKalaTafkikEntity();

            entity.GKalaID = new Guid(dr["GKalaID"].ToString());
            entity.KalaName = dr["KalaName"].ToString();
            entity.KalaNo = dr["KalaNo"].ToString();
            entity.SumAmount = decimal.Parse(dr["SumAmount"].ToString());
            entity.SumOtherCost = decimal.Parse(dr["SumOtherCost"].ToString());
            entity.SumPrice = decimal.Parse(dr["SumPrice"].ToString());
            entity.Vahed1 = dr["Vahed1"].ToString();

            return entity;
        }

        /// <summary>
        /// VAT variant of the receipt-level report. It has no customer filter but keeps the same
        /// NULL-for-unset handling of the goods and warehouse ids.
        /// </summary>
        public static List<VATStockRecieptKoliEntity> SelectVATRecieptKoliReport(
            string FromDate, string ToDate, Guid gKalaId, Guid gInvId, int FinancialYear,
           SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_VATStock_SelectRecieptKoliReport";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            if (gKalaId == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaId", gKalaId);

            if (gInvId == default(Guid))
                cmd.Parameters.AddWithValue("@GInvId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvId", gInvId);

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            List<VATStockRecieptKoliEntity> rows = new List<VATStockRecieptKoliEntity>();
            IDataReader iDataReader = cmd.ExecuteReader();

            while (iDataReader.Read())
            {
                rows.Add(ConvertDataRowToObject_VATRecieptKoli(iDataReader));
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rows;
        }

        /// <summary>
        /// VAT and the Guids are checked against NULL, leaving 0 or the default Guid. Text codes
        /// become empty strings when NULL.
        /// </summary>
        private static VATStockRecieptKoliEntity ConvertDataRowToObject_VATRecieptKoli(IDataReader dr)
        {
            VATStockRecieptKoliEntity entity = new VATStockRecieptKoliEntity();

            entity.Description = dr["Description"].ToString();
            entity.MoinCode = dr["MoinCode"].ToString();
            if (dr["GMoinId"] != DBNull.Value) entity.GMoinId = new Guid(dr["GMoinId"].ToString());
            if (dr["VAT"] != DBNull.Value) entity.VAT = decimal.Parse(dr["VAT"].ToString());
            entity.ReceiptStockDate = dr["ReceiptStockDate"].ToString();
            if (dr["GReceiptStockId"] != DBNull.Value) entity.GReceiptStockId = new Guid(dr["GReceiptStockId"].ToString());
            entity.ReceiptStockNo = dr["ReceiptStockNo"].ToString();
            entity.Tafzil5Code = dr["Tafzil5Code"].ToString();
            if (dr["GTafzil5Id"] != DBNull.Value) entity.GTafzil5Id = new Guid(dr["GTafzil5Id"].ToString());
            entity.Tafzil6Code = dr["Tafzil6Code"].ToString();
            if (dr["GTafzil6Id"] != DBNull.Value) entity.GTafzil6Id = new Guid(dr["GTafzil6Id"].ToString());
            entity.TafzilCode = dr["TafzilCode"].ToString();
            if (dr["GTafzilId"] != DBNull.Value) entity.GTafzilId = new Guid(dr["GTafzilId"].ToString());

            return entity;
        }

        /// <summary>
        /// VAT variant of the KalaKoli report, with the same goods and warehouse filters and no
        /// customer filter.
        /// </summary>
        public static List<VATStockKalaKoliEntity> SelectVATKalaKoliReport(
            string FromDate, string ToDate, Guid gKalaId, Guid gInvId, int FinancialYear,
          SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_VATStock_SelectKalaKoliReport";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            if (gKalaId == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaId", gKalaId);

            if (gInvId == default(Guid))
                cmd.Parameters.AddWithValue("@GInvId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvId", gInvId);

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            List<VATStockKalaKoliEntity> rows = new List<VATStockKalaKoliEntity>();
            IDataReader iDataReader = cmd.ExecuteReader();

            while (iDataReader.Read())
            {
                rows.Add(ConvertDataRowToObject_VATKalaKoli(iDataReader));
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rows;
        }

        /// <summary>
        /// SumVAT and the Guids are checked, so a NULL sum leaves 0.
        /// </summary>
        private static VATStockKalaKoliEntity ConvertDataRowToObject_VATKalaKoli(IDataReader dr)
        {
            VATStockKalaKoliEntity entity = new VATStockKalaKoliEntity();

            entity.Description = dr["Description"].ToString();
            entity.MoinCode = dr["MoinCode"].ToString();
            if (dr["GMoinId"] != DBNull.Value) entity.GMoinId = new Guid(dr["GMoinId"].ToString());
            if (dr["SumVAT"] != DBNull.Value) entity.SumVAT = decimal.Parse(dr["SumVAT"].ToString());
            entity.Tafzil5Code = dr["Tafzil5Code"].ToString();
            if (dr["GTafzil5Id"] != DBNull.Value) entity.GTafzil5Id = new Guid(dr["GTafzil5Id"].ToString());
            entity.Tafzil6Code = dr["Tafzil6Code"].ToString();
            if (dr["GTafzil6Id"] != DBNull.Value) entity.GTafzil6Id = new Guid(dr["GTafzil6Id"].ToString());
            entity.TafzilCode = dr["TafzilCode"].ToString();
            if (dr["GTafzilId"] != DBNull.Value) entity.GTafzilId = new Guid(dr["GTafzilId"].ToString());

            return entity;
        }

        /// <summary>
        /// Builds the per-item VAT detail in inline SQL rather than a procedure. Each row is one
        /// receipt item joined to its receipt, its goods record and the customer's sub-detail
        /// record. Receipts whose GCustID has no matching sub-detail row are dropped by that INNER
        /// JOIN.
        /// </summary>
        public static List<VATStockRecieptTafkikEntity> SelectVATRecieptTafkikReport(
            string FromDate, string ToDate, Guid gKalaId, Guid gInvId, int FinancialYear,
           SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // VAT falls back to 0 for items without a VATPrice, and SumPrice is computed per item,
            // so 3 units at 250 give 750. Optional filters use column = @p OR @p IS NULL, so the
            // NULL sent for an unset Guid turns that test off. BETWEEN includes both end dates and
            // compares the stored date text, so the bounds must use the same layout as
            // ReceiptStockDate.
            cmd.CommandText =
                "SELECT ISNULL(tblReceiptStockItem.VATPrice, 0) AS VAT, dbo.tblReceiptStockItem.GKalaID, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.vahed1, dbo.tblReceiptStockItem.Quantityv1 AS Amount, " + Environment.NewLine +
               "    dbo.tblReceiptStockItem.UnitPrice, dbo.tblReceiptStockItem.Quantityv1 * dbo.tblReceiptStockItem.UnitPrice AS SumPrice, dbo.tblReceiptStock.GReceiptStockID, " + Environment.NewLine +
               "    dbo.tblReceiptStock.ReceiptStockNo, dbo.tblReceiptStock.ReceiptStockDate, dbo.tblSubDetailGroup.SubDetailName AS CustomerName" + Environment.NewLine +
               "FROM dbo.tblReceiptStock INNER JOIN" + Environment.NewLine +
               "    dbo.tblReceiptStockItem ON dbo.tblReceiptStock.GReceiptStockID = dbo.tblReceiptStockItem.GReceiptStockID INNER JOIN" + Environment.NewLine +
               "    dbo.tblKala ON dbo.tblReceiptStockItem.GKalaID = dbo.tblKala.GKalaID INNER JOIN" + Environment.NewLine +
               "    dbo.tblSubDetailGroup ON dbo.tblReceiptStock.GCustID = dbo.tblSubDetailGroup.GSubDetailID " + Environment.NewLine +
               "WHERE" + Environment.NewLine +
               "	(dbo.tblReceiptStock.GInvID = @GInvID OR @GInvID IS NULL)" + Environment.NewLine +
               "	AND" + Environment.NewLine +
               "	(dbo.tblReceiptStock.ReceiptStockDate BETWEEN @FromDate AND @ToDate)" + Environment.NewLine +
               "	AND" + Environment.NewLine +
               "	(dbo.tblReceiptStockItem.GKalaID = @GKalaID OR @GKalaID IS NULL)" + Environment.NewLine +
               "	AND" + Environment.NewLine +
               "	(tblReceiptStock.FinancialYear = @FinancialYear)";

            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            if (gKalaId == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaId", gKalaId);

            if (gInvId == default(Guid))
                cmd.Parameters.AddWithValue("@GInvId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvId", gInvId);

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            List<VATStockRecieptTafkikEntity> rows = new List<VATStockRecieptTafkikEntity>();
            IDataReader iDataReader = cmd.ExecuteReader();

            while (iDataReader.Read())
            {
                rows.Add(ConvertDataRowToObject_VATRecieptTafkik(iDataReader));
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rows;
        }

        /// <summary>
        /// Uses the same unchecked parsing as the other-cost detail mapper. Amount is the item's
        /// Quantityv1 and must be non-null, while VAT is never NULL thanks to ISNULL in the query.
        /// </summary>
        private static VATStockRecieptTafkikEntity ConvertDataRowToObject_VATRecieptTafkik(IDataReader dr)
        {
            VATStockRecieptTafkikEntity entity = new VATStockRecieptTafkikEntity();

            entity.GKalaId = new Guid(dr["GKalaID"].ToString());
            entity.KalaName = dr["KalaName"].ToString();
            entity.KalaNo = dr["KalaNo"].ToString();
            entity.GReceiptStockId = new Guid(dr["GReceiptStockId"].ToString());
            entity.ReceiptStockDate = dr["ReceiptStockDate"].ToString();
            entity.ReceiptStockNo = dr["ReceiptStockNo"].ToString();
            entity.CustomerName = dr["CustomerName"].ToString();
            entity.Amount = decimal.Parse(dr["Amount"].ToString());
            entity.VAT = decimal.Parse(dr["VAT"].ToString());
            entity.SumPrice = decimal.Parse(dr["SumPrice"].ToString());
            entity.Vahed1 = dr["Vahed1"].ToString();
            entity.UnitPrice = decimal.Parse(dr["UnitPrice"].ToString());

            return entity;
        }

        /// <summary>
        /// Groups items by GKalaID with its number, name and unit, summing VAT, quantity and
        /// quantity times unit price. SUM(ISNULL(VATPrice, 0)) counts items without VAT as 0.
        /// </summary>
        public static List<VATStockKalaTafkikEntity> SelectVATKalaTafkikReport(
            string FromDate, string ToDate, Guid gKalaId, Guid gInvId, int FinancialYear,
          SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The goods filter sits in HAVING after grouping rather than in WHERE. Because GKalaID
            // is a grouping column, the same groups survive. Example: two items of one goods,
            // 2×100 with VAT 18 and 3×100 with VAT 27, give SumAmount 5, SumPrice 500 and SUMVAT
            // 45.
            cmd.CommandText = "SELECT  SUM(ISNULL(tblReceiptStockItem.VATPrice, 0)) AS SUMVAT, dbo.tblReceiptStockItem.GKalaID, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.vahed1, " + Environment.NewLine +
		                    "SUM(dbo.tblReceiptStockItem.Quantityv1) AS SumAmount, SUM(dbo.tblReceiptStockItem.Quantityv1 * dbo.tblReceiptStockItem.UnitPrice) AS SumPrice" + Environment.NewLine +
                    "FROM         dbo.tblReceiptStock INNER JOIN" + Environment.NewLine +
                                          "dbo.tblReceiptStockItem ON dbo.tblReceiptStock.GReceiptStockID = dbo.tblReceiptStockItem.GReceiptStockID INNER JOIN" + Environment.NewLine +
                                          "dbo.tblKala ON dbo.tblReceiptStockItem.GKalaID = dbo.tblKala.GKalaID " + Environment.NewLine +
                    "WHERE" + Environment.NewLine +
	                    "(dbo.tblReceiptStock.GInvID = @GInvID OR @GInvID IS NULL)" + Environment.NewLine +
	                    "AND" + Environment.NewLine +
	                    "(dbo.tblReceiptStock.ReceiptStockDate BETWEEN @FromDate AND @ToDate)" + Environment.NewLine +
	                    "AND" + Environment.NewLine +
	                    "(tblReceiptStock.FinancialYear = @FinancialYear)" + Environment.NewLine +
                    "GROUP BY dbo.tblReceiptStockItem.GKalaID, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.vahed1" + Environment.NewLine +
                    "HAVING" + Environment.NewLine +
	                    "dbo.tblReceiptStockItem.GKalaID = @GKalaID OR @GKalaID IS NULL";

            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            if (gKalaId == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaId", gKalaId);

            if (gInvId == default(Guid))
                cmd.Parameters.AddWithValue("@GInvId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvId", gInvId);

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            List<VATStockKalaTafkikEntity> rows = new List<VATStockKalaTafkikEntity>();
            IDataReader iDataReader = cmd.ExecuteReader();

            while (iDataReader.Read())
            {
                rows.Add(ConvertDataRowToObject_VATKalaTafkik(iDataReader));
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rows;
        }

        private static VATStockKalaTafkikEntity ConvertDataRowToObject_VATKalaTafkik(IDataReader dr)
        {
            VATStockKalaTafkikEntity entity = new VATStockKalaTafkikEntity();

            entity.GKalaId = new Guid(dr["GKalaID"].ToString());
            entity.KalaName = dr["KalaName"].ToString();
            entity.KalaNo = dr["KalaNo"].ToString();
            entity.SumAmount = decimal.Parse(dr["SumAmount"].ToString());
            // SumVAT reaches the query's SUMVAT alias, and Vahed1 reaches vahed1, through the
            // reader's case-insensitive fallback lookup.
            entity.SumVAT = decimal.Parse(dr["SumVAT"].ToString());
            entity.SumPrice = decimal.Parse(dr["SumPrice"].ToString());
            entity.Vahed1 = dr["Vahed1"].ToString();

            return entity;
        }

        /// <summary>
        /// Looks up one sub-detail record by its code and returns its id, code and name. When no
        /// row matches, a new empty model comes back rather than null, so callers must test
        /// GSubDetailID against the default Guid. If several rows share the code, only the first
        /// one read is used.
        /// </summary>
        public static SubDetailGroupModel custFilds(string SubDetailCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText =
                       "SELECT dbo.tblSubDetailGroup.GSubDetailID, dbo.tblSubDetailGroup.SubDetailName, " + Environment.NewLine +
                       "                      dbo.tblSubDetailGroup.SubDetailCode, dbo.tblDetailGroup.DetailName" + Environment.NewLine +
                "FROM         dbo.tblDetailGroup INNER JOIN dbo.tblSubDetailGroup ON dbo.tblDetailGroup.GDetailID = dbo.tblSubDetailGroup.GDetailID" + Environment.NewLine +
                "WHERE     (dbo.tblSubDetailGroup.SubDetailCode = @SubDetailCode)";

            cmd.Parameters.AddWithValue("@SubDetailCode", SubDetailCode);
            IDataReader dr = cmd.ExecuteReader();
            var result = new SubDetailGroupModel();
            if (dr.Read())
            {
                result.GSubDetailID = new Guid(dr["GSubDetailID"].ToString());
                result.SubDetailCode = dr["SubDetailCode"].ToString();
                result.SubDetailName = dr["SubDetailName"].ToString();
            }
            dr.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }


        #region "Transfers"
        /// <summary>
        /// Links a receipt to a transfer record by writing GTransferId. The Guid is written as
        /// given, so a default Guid is stored as a value rather than NULL.
        /// </summary>
        public static void UpdateHaml(Guid gTransfersId, Guid gReceiptStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "update tblReceiptStock SET GTransferId = @GTransferId WHERE GReceiptStockID = @GReceiptStockID";
            cmd.Parameters.AddWithValue("@GReceiptStockID", gReceiptStockID);
            cmd.Parameters.AddWithValue("@GTransferId", gTransfersId);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        #endregion

        /// <summary>
        /// Records approval by setting the approver, the approval date text and FinalStatusCode 2
        /// together in one statement. The status becomes 2 whatever it was before.
        /// </summary>
        public static void UpdateOk(Guid gReceiptStockID, Guid gOkBy, string OkDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "Update tblReceiptStock Set GOkBy = @GOkBy, OkDate = @OkDate, FinalStatusCode = 2 Where GReceiptStockID = @GReceiptStockID";

            cmd.Parameters.AddWithValue("@GReceiptStockID", gReceiptStockID);
            cmd.Parameters.AddWithValue("@GOkBy", gOkBy);
            cmd.Parameters.AddWithValue("@OkDate", OkDate);
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Sets FinalStatusCode back to 1 and clears GSanadID in a single statement. GOkBy and
        /// OkDate keep their values.
        /// </summary>
        public static void ReturnOk(Guid GReceiptStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "UPDATE tblReceiptStock SET FinalStatusCode = 1, GSanadID = NULL WHERE GReceiptStockID = @GReceiptStockID";
            cmd.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        #region "SaleReturnFactor"
        /// <summary>
        /// Reports whether any SaleReturnFactorMaster row references the receipt. Only one Read is
        /// done, so the answer is true for one reference or many. The column in that table is
        /// spelled GRecieptStockID.
        /// </summary>
        public static bool CheckSaleReturnFactor(Guid GReceiptStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            bool result = false;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM SaleReturnFactorMaster WHERE GRecieptStockID = @GReceiptStockID";
            cmd.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);
            IDataReader iDataReader = cmd.ExecuteReader();
            result = iDataReader.Read();
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }
        /// <summary>
        /// Lists one year's receipts for a user's warehouses, optionally of one kind, that no
        /// sale-return master row references yet. Results are ordered by number, highest first.
        /// </summary>
        public static List<ReceiptStockModel> SelectAllFullByRecieveKind(int FinancialYear, byte RecieveKind, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // @RecieveKind = 0 switches the kind filter off. The subquery excludes NULL ids
            // because NOT IN against a list containing NULL is unknown for every row and would
            // return nothing. SELECT * over the join also returns InvUser's columns. The
            // duplicated GInvID holds the same value on both sides, so the mapper's lookup by name
            // reads the right id.
            cmd.CommandText = "SELECT * FROM [View_ReceiptStock] INNER JOIN InvUser ON InvUser.GInvID = View_ReceiptStock.GInvID" + Environment.NewLine +
                               "WHERE FinancialYear = @FinancialYear " + Environment.NewLine +
                                     "		AND (ReciveKindCode = @RecieveKind OR @RecieveKind = 0) " + Environment.NewLine +
                               "        AND InvUser.GuCode = @GuCode " + Environment.NewLine +
                               "        AND GReceiptStockID NOT IN (SELECT GRecieptStockId FROM SaleReturnFactorMaster WHERE GRecieptStockId IS NOT NULL)" + Environment.NewLine +
                               "ORDER BY ReceiptStockNo DESC";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@RecieveKind", RecieveKind);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);

            IDataReader iDataReader = cmd.ExecuteReader();
            List<ReceiptStockModel> rows = new List<ReceiptStockModel>();

            while (iDataReader.Read())
            {
                rows.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rows;
        }

        /// <summary>
        /// Lists kind-1 receipts of the year for a user's warehouses whose FinalStatusCode is below
        /// 3. It also lists the receipt given by GReceiptStockID whatever its status, provided it
        /// is kind 1 in that year for those warehouses.
        /// </summary>
        public static List<ReceiptStockModel> SelectAllKharidWithoutPrice(int FinancialYear, Guid GReceiptStockID, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM [View_ReceiptStock] INNER JOIN " + Environment.NewLine +
                              "    InvUser ON InvUser.GInvID = View_ReceiptStock.GInvID" + Environment.NewLine +
                              "WHERE FinancialYear = @FinancialYear AND ReciveKindCode = 1 AND" + Environment.NewLine +
                              "    InvUser.GuCode = @GuCode AND (FinalStatusCode < 3 OR GReceiptStockID = @GReceiptStockID)" + Environment.NewLine +
                              "ORDER BY ReceiptStockNo DESC";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);

            IDataReader iDataReader = cmd.ExecuteReader();
            List<ReceiptStockModel> rows = new List<ReceiptStockModel>();

            while (iDataReader.Read())
            {
                rows.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rows;
        }

        /// <summary>
        /// تغییر وضعیت رسید
        /// </summary>
        /// <param name="GReceiptStockID">شماره مرجع رسید مورد نظر</param>
        /// <param name="FinalStatusCode">کد وضعیت مورد نظر</param>
        /// <returns>مبلغ پیش پرداخت رسید</returns>
        public static decimal UpdateStatus(Guid GReceiptStockID, byte FinalStatusCode, bool EmptyPrice, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Sets a receipt's status, optionally zeroes its prices, then returns the total of its
            // items. Each item adds unit price times quantity, minus discount, plus row cost, VAT
            // and other cost. The statements reuse one command and commit as a unit only when a
            // transaction is passed in.
            decimal result = 0;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The status is written first and unconditionally, whether or not EmptyPrice is set.
            cmd.CommandText = "UPDATE tblReceiptStock SET FinalStatusCode = @FinalStatusCode WHERE GReceiptStockID = @GReceiptStockID";
            cmd.Parameters.AddWithValue("@FinalStatusCode", FinalStatusCode);
            cmd.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);
            cmd.ExecuteNonQuery();

            // With EmptyPrice, every price-related column of the receipt's items is set to 0. The
            // SanadKala rows with GOperId equal to the receipt id and OperKind 133 then get
            // UnitPrice and OtherCost set to 0 as well. Quantities are left unchanged.
            if (EmptyPrice)
            {
                cmd.CommandText = "UPDATE tblReceiptStockItem SET " + Environment.NewLine +
                                  "	UnitPrice = 0, " + Environment.NewLine +
                                  "	CurrencyPrice = 0," + Environment.NewLine +
                                  "	DiscountPrice = 0," + Environment.NewLine +
                                  "	RowCostPercent = 0," + Environment.NewLine +
                                  "	RowCostPrice = 0," + Environment.NewLine +
                                  "	VATPrice = 0," + Environment.NewLine +
                                  "	DiscountPercent = 0 ," + Environment.NewLine +
                                  "    OtherCost = 0" + Environment.NewLine +
                                  "WHERE GReceiptStockID = @GReceiptStockID";

                // The parameter collection is cleared before each new statement, because adding
                // @GReceiptStockID a second time to the same collection would create a duplicate
                // name. @FinalStatusCode is dropped with it.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);
                cmd.ExecuteNonQuery();

                // This statement touches a different table, keyed by GOperId, so the receipt id is
                // bound again under that name.
                cmd.CommandText = "UPDATE SanadKala SET " + Environment.NewLine +
                                  "	UnitPrice = 0, " + Environment.NewLine +
                                  "    OtherCost = 0" + Environment.NewLine +
                                  "WHERE GOperId = @GOperId AND OperKind = 133";

                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@GOperId", GReceiptStockID);
                cmd.ExecuteNonQuery();
            }

            // Example: an item with UnitPrice 100, Quantityv1 3, DiscountPrice 20, RowCostPrice
            // 10, VATPrice 27 and OtherCost 5 adds 300 - 20 + 10 + 27 + 5 = 322. After EmptyPrice
            // every term but quantity is 0, so each item adds 0. An item with NULL in any term
            // yields NULL, which SUM skips.
            cmd.CommandText = "SELECT SUM(UnitPrice * Quantityv1 - DiscountPrice + RowCostPrice + VATPrice + OtherCost) AS SumPP FROM tblReceiptStockItem" + Environment.NewLine +
                              "WHERE GReceiptStockID = @GReceiptStockID";
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);
            object tmp = cmd.ExecuteScalar();

            // The scalar is already held in tmp, so closing the connection before parsing loses
            // nothing.
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            // SUM over no items returns NULL, which ExecuteScalar gives as DBNull with empty text,
            // and the prefix 0 turns that into 0. For a normal total, 1250.5 becomes 01250.5,
            // which parses back to 1250.5.
            if (tmp != null)
                result = decimal.Parse("0" + tmp.ToString());

            return result;
        }

        /// <summary>
        /// Lists one year's kind-1 receipts with FinalStatusCode 5 for a user's warehouses, highest
        /// number first. UpdateGSanadID moves a receipt from 5 to 6 and DeleteGSanadID moves it
        /// back, so receipts leave and re-enter this list through those calls.
        /// </summary>
        public static List<ReceiptStockModel> SelectAllWithoutSanad(int FinancialYear, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM View_ReceiptStock INNER JOIN " + Environment.NewLine +
                              "    InvUser ON InvUser.GInvID = View_ReceiptStock.GInvID" + Environment.NewLine +
                              "WHERE FinancialYear = @FinancialYear" + Environment.NewLine +
                              "    AND   ReciveKindCode = 1" + Environment.NewLine +
                              "    AND   FinalStatusCode = 5" + Environment.NewLine +
                              "    AND   InvUser.GuCode = @GuCode" + Environment.NewLine +
                              "ORDER BY ReceiptStockNo DESC";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);

            IDataReader iDataReader = cmd.ExecuteReader();
            List<ReceiptStockModel> rows = new List<ReceiptStockModel>();

            while (iDataReader.Read())
            {
                rows.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rows;
        }

        /// <summary>
        /// Links a receipt to an accounting sanad. The receipt gets FinalStatusCode 6 and the sanad
        /// id, then a RecieveSanad row pairing the two is inserted. Only the model's
        /// GReceiptStockID is used, and the two statements commit together only under a passed-in
        /// transaction.
        /// </summary>
        public static void UpdateGSanadID(ReceiptStockModel MasterReceiptstock, Guid GSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "Update tblReceiptStock Set FinalStatusCode = 6 , GSanadID = @GSanadID WHERE GReceiptStockID = @GReceiptStockID";
            cmd.Parameters.AddWithValue("@GReceiptStockID", MasterReceiptstock.GReceiptStockID);
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            cmd.ExecuteNonQuery();

            // Parameters are cleared and re-added because the second statement reuses the same
            // command and parameter names.
            cmd.Parameters.Clear();
            cmd.CommandText = "INSERT INTO RecieveSanad ([GRecieveID], [GSanadID]) VALUES (@GReceiptStockID, @GSanadID)";
            cmd.Parameters.AddWithValue("@GReceiptStockID", MasterReceiptstock.GReceiptStockID);
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Reverses UpdateGSanadID: the receipt returns to FinalStatusCode 5 with GSanadID cleared,
        /// and the RecieveSanad links are removed.
        /// </summary>
        public static void DeleteGSanadID(ReceiptStockModel MasterReceiptstock, Guid GSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "Update tblReceiptStock Set FinalStatusCode = 5 , GSanadID = NULL WHERE GReceiptStockID = @GReceiptStockID";
            cmd.Parameters.AddWithValue("@GReceiptStockID", MasterReceiptstock.GReceiptStockID);
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            cmd.ExecuteNonQuery();

            cmd.Parameters.Clear();
            // The delete is keyed by sanad id alone. It removes every RecieveSanad row for that
            // sanad, including links to other receipts if any exist.
            cmd.CommandText = "DELETE FROM RecieveSanad WHERE [GSanadID] = @GSanadID";
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Reads the year's tblGlobalValue row together with the codes and names of the accounts
        /// and sub-detail records it points to. Every lookup is a LEFT JOIN, so unset or dangling
        /// references leave the code columns NULL, which the mapping below turns into empty
        /// strings.
        /// </summary>
        public static GlobalValueModel GetGlobalValue(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Four parallel groups are joined the same way (VAT, Avarez, FoVAT and FoAvarez), each
            // an account from tblCoding plus sub-detail ids 4, 5 and 6 from tblSubDetailGroup.
            // Changing one group means changing its joins, its aliases and its mapping block
            // together.
            cmd.CommandText = "SELECT Glv.*, Cd.AccCode AS VATAccCode, Cd.AccName AS VATAccName, Sdtl4.SubDetailCode AS VATTafzilCode, Sdtl4.SubDetailName AS VATTafzilName, " + Environment.NewLine +
                "	Sdtl5.SubDetailCode AS VATTafzilCode5, Sdtl5.SubDetailName AS VATTafzilName5, Sdtl6.SubDetailCode AS VATTafzilCode6, " + Environment.NewLine +
                "	Sdtl6.SubDetailName AS VATTafzilName6, Acd.AccCode AS AvarezAccCode, Acd.AccName AS AvarezAccName, ASdtl4.SubDetailCode AS AvarezTafzilCode, " + Environment.NewLine +
                "    ASdtl4.SubDetailName AS AvarezTafzilName, ASdtl5.SubDetailCode AS AvarezTafzilCode5, ASdtl5.SubDetailName AS AvarezTafzilName5, " + Environment.NewLine +
                "	ASdtl6.SubDetailCode AS AvarezTafzilCode6, ASdtl6.SubDetailName AS AvarezTafzilName6, FCd.AccCode AS FoVATAccCode, FCd.AccName AS FoVATAccName, " + Environment.NewLine +
                "	FSdtl4.SubDetailCode AS FoVATTafzilCode, FSdtl4.SubDetailName AS FoVATTafzilName, FSdtl5.SubDetailCode AS FoVATTafzilCode5, " + Environment.NewLine +
                "	FSdtl5.SubDetailName AS FoVATTafzilName5, FSdtl6.SubDetailCode AS FoVATTafzilCode6, FSdtl6.SubDetailName AS FoVATTafzilName6, " + Environment.NewLine +
                "	FAcd.AccCode AS FoAvarezAccCode, FAcd.AccName AS FoAvarezAccName, FASdtl4.SubDetailCode AS FoAvarezTafzilCode, " + Environment.NewLine +
                "    FASdtl4.SubDetailName AS FoAvarezTafzilName, FASdtl5.SubDetailCode AS FoAvarezTafzilCode5, FASdtl5.SubDetailName AS FoAvarezTafzilName5, " + Environment.NewLine +
                "	FASdtl6.SubDetailCode AS FoAvarezTafzilCode6, FASdtl6.SubDetailName AS FoAvarezTafzilName6" + Environment.NewLine +
                "FROM dbo.tblGlobalValue AS Glv LEFT OUTER JOIN dbo.tblCoding AS Cd ON Cd.GAccID = Glv.GVATAccID LEFT OUTER JOIN" + Environment.NewLine +
                "    dbo.tblSubDetailGroup AS Sdtl4 ON Glv.GVATSubDetailID4 = Sdtl4.GSubDetailID LEFT OUTER JOIN" + Environment.NewLine +
                "    dbo.tblSubDetailGroup AS Sdtl5 ON Glv.GVATSubDetailID5 = Sdtl5.GSubDetailID LEFT OUTER JOIN" + Environment.NewLine +
                "    dbo.tblSubDetailGroup AS Sdtl6 ON Sdtl6.GSubDetailID = Glv.GVATSubDetailID6 LEFT OUTER JOIN " + Environment.NewLine +
                "    dbo.tblCoding AS Acd ON Glv.GAvarezAccID = Acd.GAccID LEFT OUTER JOIN" + Environment.NewLine +
                "    dbo.tblSubDetailGroup AS ASdtl4 ON ASdtl4.GSubDetailID = Glv.GAvarezSubDetailID4 LEFT OUTER JOIN" + Environment.NewLine +
                "    dbo.tblSubDetailGroup AS ASdtl5 ON ASdtl5.GSubDetailID = Glv.GAvarezSubDetailID5 LEFT OUTER JOIN" + Environment.NewLine +
                "    dbo.tblSubDetailGroup AS ASdtl6 ON Glv.GAvarezSubDetailID6 = ASdtl6.GSubDetailID LEFT OUTER JOIN " + Environment.NewLine +
                "	dbo.tblCoding AS FCd ON FCd.GAccID = Glv.GFoVATAccID LEFT OUTER JOIN" + Environment.NewLine +
                "    dbo.tblSubDetailGroup AS FSdtl4 ON FSdtl4.GSubDetailID = Glv.GFoVATSubDetailId4  LEFT OUTER JOIN" + Environment.NewLine +
                "    dbo.tblSubDetailGroup AS FSdtl5 ON FSdtl5.GSubDetailID = Glv.GFoVATSubDetailID5 LEFT OUTER JOIN" + Environment.NewLine +
                "    dbo.tblSubDetailGroup AS FSdtl6 ON FSdtl6.GSubDetailID = Glv.GFoVATSubDetailID6 LEFT OUTER JOIN " + Environment.NewLine +
                "    dbo.tblCoding AS FAcd ON Glv.GFoAvarezAccID = FAcd.GAccID LEFT OUTER JOIN" + Environment.NewLine +
                "    dbo.tblSubDetailGroup AS FASdtl4 ON FASdtl4.GSubDetailID = Glv.GFoAvarezSubDetailID4 LEFT OUTER JOIN" + Environment.NewLine +
                "    dbo.tblSubDetailGroup AS FASdtl5 ON FASdtl5.GSubDetailID = Glv.GFoAvarezSubDetailID5 LEFT OUTER JOIN" + Environment.NewLine +
                "    dbo.tblSubDetailGroup AS FASdtl6 ON FASdtl6.GSubDetailID = Glv.GFoAvarezSubDetailID6" + Environment.NewLine +
                "WHERE FinancialYear = @FinancialYear";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader iDataReader = cmd.ExecuteReader();

            // When the year has no row, this new empty model is returned as is, not null.
            GlobalValueModel result = new GlobalValueModel();

            // Only the first row is used. SetGlobalValue keeps one row per year through its
            // upsert.
            if (iDataReader.Read())
            {
                if (iDataReader["GBuyServiceAccID"] != DBNull.Value) result.GBuyServiceAccID = new Guid(iDataReader["GBuyServiceAccID"].ToString());
                // Guid and int columns are checked as in ConvertDataRowToObject. GVATAccId matches
                // the stored GVATAccID spelling through the reader's case-insensitive fallback.
                if (iDataReader["GVATAccId"] != DBNull.Value) result.GVATAccId = new Guid(iDataReader["GVATAccId"].ToString());
                if (iDataReader["GVATSubDetailID4"] != DBNull.Value) result.GVATSubDetailID4 = new Guid(iDataReader["GVATSubDetailID4"].ToString());
                if (iDataReader["GVATSubDetailID5"] != DBNull.Value) result.GVATSubDetailID5 = new Guid(iDataReader["GVATSubDetailID5"].ToString());
                if (iDataReader["GVATSubDetailID6"] != DBNull.Value) result.GVATSubDetailID6 = new Guid(iDataReader["GVATSubDetailID6"].ToString());
                if (iDataReader["VATSubDetail4"] != DBNull.Value) result.VATSubDetail4 = int.Parse(iDataReader["VATSubDetail4"].ToString());
                if (iDataReader["VATSubDetail5"] != DBNull.Value) result.VATSubDetail5 = int.Parse(iDataReader["VATSubDetail5"].ToString());
                if (iDataReader["VATSubDetail6"] != DBNull.Value) result.VATSubDetail6 = int.Parse(iDataReader["VATSubDetail6"].ToString());
                // The code strings come from the LEFT JOINs and are empty when the reference is
                // unset or points to a missing record.
                result.VATAccCode = iDataReader["VATAccCode"].ToString();
                result.VATTafzilCode = iDataReader["VATTafzilCode"].ToString();
                result.VATTafzilCode5 = iDataReader["VATTafzilCode5"].ToString();
                result.VATTafzilCode6 = iDataReader["VATTafzilCode6"].ToString();
                if (iDataReader["GAvarezAccId"] != DBNull.Value) result.GAvarezAccId = new Guid(iDataReader["GAvarezAccId"].ToString());
                if (iDataReader["GAvarezSubDetailID4"] != DBNull.Value) result.GAvarezSubDetailID4 = new Guid(iDataReader["GAvarezSubDetailID4"].ToString());
                if (iDataReader["GAvarezSubDetailID5"] != DBNull.Value) result.GAvarezSubDetailID5 = new Guid(iDataReader["GAvarezSubDetailID5"].ToString());
                if (iDataReader["GAvarezSubDetailID6"] != DBNull.Value) result.GAvarezSubDetailID6 = new Guid(iDataReader["GAvarezSubDetailID6"].ToString());
                if (iDataReader["AvarezSubDetail4"] != DBNull.Value) result.AvarezSubDetail4 = int.Parse(iDataReader["AvarezSubDetail4"].ToString());
                if (iDataReader["AvarezSubDetail5"] != DBNull.Value) result.AvarezSubDetail5 = int.Parse(iDataReader["AvarezSubDetail5"].ToString());
                if (iDataReader["AvarezSubDetail6"] != DBNull.Value) result.AvarezSubDetail6 = int.Parse(iDataReader["AvarezSubDetail6"].ToString());
                result.AvarezAccCode = iDataReader["AvarezAccCode"].ToString();
                result.AvarezTafzilCode = iDataReader["AvarezTafzilCode"].ToString();
                result.AvarezTafzilCode5 = iDataReader["AvarezTafzilCode5"].ToString();
                result.AvarezTafzilCode6 = iDataReader["AvarezTafzilCode6"].ToString();
                if (iDataReader["GFoVATAccId"] != DBNull.Value) result.GFoVATAccId = new Guid(iDataReader["GFoVATAccId"].ToString());
                if (iDataReader["GFoVATSubDetailID4"] != DBNull.Value) result.GFoVATSubDetailID4 = new Guid(iDataReader["GFoVATSubDetailID4"].ToString());
                if (iDataReader["GFoVATSubDetailID5"] != DBNull.Value) result.GFoVATSubDetailID5 = new Guid(iDataReader["GFoVATSubDetailID5"].ToString());
                if (iDataReader["GFoVATSubDetailID6"] != DBNull.Value) result.GFoVATSubDetailID6 = new Guid(iDataReader["GFoVATSubDetailID6"].ToString());
                if (iDataReader["FoVATSubDetail4"] != DBNull.Value) result.FoVATSubDetail4 = int.Parse(iDataReader["FoVATSubDetail4"].ToString());
                if (iDataReader["FoVATSubDetail5"] != DBNull.Value) result.FoVATSubDetail5 = int.Parse(iDataReader["FoVATSubDetail5"].ToString());
                if (iDataReader["FoVATSubDetail6"] != DBNull.Value) result.FoVATSubDetail6 = int.Parse(iDataReader["FoVATSubDetail6"].ToString());
                result.FoVATAccCode = iDataReader["FoVATAccCode"].ToString();
                result.FoVATTafzilCode = iDataReader["FoVATTafzilCode"].ToString();
                result.FoVATTafzilCode5 = iDataReader["FoVATTafzilCode5"].ToString();
                result.FoVATTafzilCode6 = iDataReader["FoVATTafzilCode6"].ToString();
                if (iDataReader["GFoAvarezAccId"] != DBNull.Value) result.GFoAvarezAccId = new Guid(iDataReader["GFoAvarezAccId"].ToString());
                if (iDataReader["GFoAvarezSubDetailID4"] != DBNull.Value) result.GFoAvarezSubDetailID4 = new Guid(iDataReader["GFoAvarezSubDetailID4"].ToString());
                if (iDataReader["GFoAvarezSubDetailID5"] != DBNull.Value) result.GFoAvarezSubDetailID5 = new Guid(iDataReader["GFoAvarezSubDetailID5"].ToString());
                if (iDataReader["GFoAvarezSubDetailID6"] != DBNull.Value) result.GFoAvarezSubDetailID6 = new Guid(iDataReader["GFoAvarezSubDetailID6"].ToString());
                if (iDataReader["FoAvarezSubDetail4"] != DBNull.Value) result.FoAvarezSubDetail4 = int.Parse(iDataReader["FoAvarezSubDetail4"].ToString());
                if (iDataReader["FoAvarezSubDetail5"] != DBNull.Value) result.FoAvarezSubDetail5 = int.Parse(iDataReader["FoAvarezSubDetail5"].ToString());
                if (iDataReader["FoAvarezSubDetail6"] != DBNull.Value) result.FoAvarezSubDetail6 = int.Parse(iDataReader["FoAvarezSubDetail6"].ToString());
                result.FoAvarezAccCode = iDataReader["FoAvarezAccCode"].ToString();
                result.FoAvarezTafzilCode = iDataReader["FoAvarezTafzilCode"].ToString();
                result.FoAvarezTafzilCode5 = iDataReader["FoAvarezTafzilCode5"].ToString();
                result.FoAvarezTafzilCode6 = iDataReader["FoAvarezTafzilCode6"].ToString();
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Writes the year's settings as an upsert in one batch, keyed by FinancialYear: IF EXISTS
        /// picks an UPDATE of the existing row or an INSERT of a new one.
        /// </summary>
        public static void SetGlobalValue(GlobalValueModel global, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The existence test and the write travel in one round trip. The UPDATE branch
            // rewrites every row of that year if more than one exists.
            cmd.CommandText =
                    "IF EXISTS (SELECT TOP 1 1 FROM TblGlobalValue WHERE FinancialYear = @FinancialYear)" + Environment.NewLine +
                    "                    BEGIN " + Environment.NewLine +
                    "                        UPDATE TblGlobalValue SET GVATAccId = @GVATAccId, VATSubDetail4 = @VATSubDetail4, VATSubDetail5 = @VATSubDetail5, VATSubDetail6 = @VATSubDetail6," + Environment.NewLine +
                    "                            GVATSubDetailID4 = @GVATSubDetailID4, GVATSubDetailID5 = @GVATSubDetailID5, GVATSubDetailID6 = @GVATSubDetailID6," + Environment.NewLine +
                    "                            GAvarezAccId = @GAvarezAccId, AvarezSubDetail4 = @AvarezSubDetail4, AvarezSubDetail5 = @AvarezSubDetail5, AvarezSubDetail6 = @AvarezSubDetail6," + Environment.NewLine +
                    "                            GAvarezSubDetailID4 = @GAvarezSubDetailID4, GAvarezSubDetailID5 = @GAvarezSubDetailID5, GAvarezSubDetailID6 = @GAvarezSubDetailID6," + Environment.NewLine +
                    "                            GFoVATAccId = @GFoVATAccId, FoVATSubDetail4 = @FoVATSubDetail4, FoVATSubDetail5 = @FoVATSubDetail5, FoVATSubDetail6 = @FoVATSubDetail6," + Environment.NewLine +
                    "                            GFoVATSubDetailID4 = @GFoVATSubDetailID4, GFoVATSubDetailID5 = @GFoVATSubDetailID5, GFoVATSubDetailID6 = @GFoVATSubDetailID6," + Environment.NewLine +
                    "                            GFoAvarezAccId = @GFoAvarezAccId, FoAvarezSubDetail4 = @FoAvarezSubDetail4, FoAvarezSubDetail5 = @FoAvarezSubDetail5, FoAvarezSubDetail6 = @FoAvarezSubDetail6," + Environment.NewLine +
                    "                            GFoAvarezSubDetailID4 = @GFoAvarezSubDetailID4, GFoAvarezSubDetailID5 = @GFoAvarezSubDetailID5, GFoAvarezSubDetailID6 = @GFoAvarezSubDetailID6" + Environment.NewLine +
                    "                        WHERE FinancialYear = @FinancialYear " + Environment.NewLine +
                    "                    END" + Environment.NewLine +
                    "                    ELSE " + Environment.NewLine +
                    "                    BEGIN " + Environment.NewLine +
                    "                        INSERT INTO TblGlobalValue (FinancialYear, GVATAccId, VATSubDetail4, VATSubDetail5, VATSubDetail6, GVATSubDetailID4, GVATSubDetailID5, GVATSubDetailID6, " + Environment.NewLine +
                    "                               GAvarezAccId, AvarezSubDetail4, AvarezSubDetail5, AvarezSubDetail6, GAvarezSubDetailID4, GAvarezSubDetailID5, GAvarezSubDetailID6," + Environment.NewLine +
                    "                               GFoVATAccId, FoVATSubDetail4, FoVATSubDetail5, FoVATSubDetail6, GFoVATSubDetailID4, GFoVATSubDetailID5, GFoVATSubDetailID6," + Environment.NewLine +
                    "                               GFoAvarezAccId, FoAvarezSubDetail4, FoAvarezSubDetail5, FoAvarezSubDetail6, GFoAvarezSubDetailID4, GFoAvarezSubDetailID5, GFoAvarezSubDetailID6) " + Environment.NewLine +
                    "                        VALUES (@FinancialYear, @GVATAccId, @VATSubDetail4, @VATSubDetail5, @VATSubDetail6, @GVATSubDetailID4, @GVATSubDetailID5, @GVATSubDetailID6," + Environment.NewLine +
                    "                               @GAvarezAccId, @AvarezSubDetail4, @AvarezSubDetail5, @AvarezSubDetail6, @GAvarezSubDetailID4, @GAvarezSubDetailID5, @GAvarezSubDetailID6," + Environment.NewLine +
                    "                               @GFoVATAccId, @FoVATSubDetail4, @FoVATSubDetail5, @FoVATSubDetail6, @GFoVATSubDetailID4, @GFoVATSubDetailID5, @GFoVATSubDetailID6," + Environment.NewLine +
                    "                               @GFoAvarezAccId, @FoAvarezSubDetail4, @FoAvarezSubDetail5, @FoAvarezSubDetail6, @GFoAvarezSubDetailID4, @GFoAvarezSubDetailID5, @GFoAvarezSubDetailID6) " + Environment.NewLine +
                    "                    END";

            cmd.Parameters.AddWithValue("@FinancialYear", global.FinancialYear);
            // Guids are sent as they are, so an unset reference is stored as the default Guid
            // rather than NULL.
            cmd.Parameters.AddWithValue("@GVATAccId", global.GVATAccId);
            cmd.Parameters.AddWithValue("@GVATSubDetailID4", global.GVATSubDetailID4);
            cmd.Parameters.AddWithValue("@GVATSubDetailID5", global.GVATSubDetailID5);
            cmd.Parameters.AddWithValue("@GVATSubDetailID6", global.GVATSubDetailID6);
            cmd.Parameters.AddWithValue("@VATSubDetail4", global.VATSubDetail4);
            cmd.Parameters.AddWithValue("@VATSubDetail5", global.VATSubDetail5);
            cmd.Parameters.AddWithValue("@VATSubDetail6", global.VATSubDetail6);

            cmd.Parameters.AddWithValue("@GAvarezAccId", global.GAvarezAccId);
            cmd.Parameters.AddWithValue("@GAvarezSubDetailID4", global.GAvarezSubDetailID4);
            cmd.Parameters.AddWithValue("@GAvarezSubDetailID5", global.GAvarezSubDetailID5);
            cmd.Parameters.AddWithValue("@GAvarezSubDetailID6", global.GAvarezSubDetailID6);
            cmd.Parameters.AddWithValue("@AvarezSubDetail4", global.AvarezSubDetail4);
            cmd.Parameters.AddWithValue("@AvarezSubDetail5", global.AvarezSubDetail5);
            cmd.Parameters.AddWithValue("@AvarezSubDetail6", global.AvarezSubDetail6);

            cmd.Parameters.AddWithValue("@GFoVATAccId", global.GFoVATAccId);
            cmd.Parameters.AddWithValue("@GFoVATSubDetailID4", global.GFoVATSubDetailID4);
            cmd.Parameters.AddWithValue("@GFoVATSubDetailID5", global.GFoVATSubDetailID5);
            cmd.Parameters.AddWithValue("@GFoVATSubDetailID6", global.GFoVATSubDetailID6);
            cmd.Parameters.AddWithValue("@FoVATSubDetail4", global.FoVATSubDetail4);
            cmd.Parameters.AddWithValue("@FoVATSubDetail5", global.FoVATSubDetail5);
            cmd.Parameters.AddWithValue("@FoVATSubDetail6", global.FoVATSubDetail6);

            cmd.Parameters.AddWithValue("@GFoAvarezAccId", global.GFoAvarezAccId);
            cmd.Parameters.AddWithValue("@GFoAvarezSubDetailID4", global.GFoAvarezSubDetailID4);
            cmd.Parameters.AddWithValue("@GFoAvarezSubDetailID5", global.GFoAvarezSubDetailID5);
            cmd.Parameters.AddWithValue("@GFoAvarezSubDetailID6", global.GFoAvarezSubDetailID6);
            cmd.Parameters.AddWithValue("@FoAvarezSubDetail4", global.FoAvarezSubDetail4);
            cmd.Parameters.AddWithValue("@FoAvarezSubDetail5", global.FoAvarezSubDetail5);
            cmd.Parameters.AddWithValue("@FoAvarezSubDetail6", global.FoAvarezSubDetail6);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        #endregion

        #region "Printing"
        /// <summary>
        /// Returns a DataSet for printing one receipt, with display captions in Persian. All joins
        /// are LEFT OUTER, so the receipt row appears even when creator, sanad, status,
        /// supplementary or transfer data are missing. Several Transfers or TakmilDetail rows for
        /// one receipt would each produce a row.
        /// </summary>
        public static DataSet SelectForPrint(Guid GReceiptStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT dbo.tblReceiptStock.ReceiptStockID, dbo.tblReceiptStock.ReceiptStockNo AS شماره, dbo.tblReceiptStock.ReceiptStockDate AS تاریخ, " + Environment.NewLine +
                "        dbo.tblReceiptStock.ReceiptStockDesc AS شرح, dbo.tblReceiptStock.RegDate AS [تاریخ ثبت], dbo.tblReceiptStock.CreatedDate AS [تاریخ ایجاد], " + Environment.NewLine +
                "        dbo.tblReceiptStock.LastUpdatedDate AS [تاریخ ویرایش], dbo.tblReceiptStock.OkDate AS [تاریخ تائید], dbo.tblReceiptStock.AtfNo AS [شماره عطف], " + Environment.NewLine +
                "        dbo.tblReceiptStock.OtherCost AS اضافات, dbo.tblReceiptStock.Discount AS کسور, dbo.tblReceiptStock.Tax AS مالیات, dbo.tblReceiptStock.GReceiptStockID, " + Environment.NewLine +
                "        dbo.tblReceiptStock.ReceiptStockTime AS ساعت, dbo.tblCoding.AccCode AS [کد معین], dbo.tblCoding.AccName AS [نام معین], tblCoding_1.AccCode AS [کد حساب], " + Environment.NewLine +
                "        tblCoding_1.AccName AS [نام حساب], dbo.View_Inv.InvCode AS [کد انبار], dbo.View_Inv.InvName AS [نام انبار], tblSubDetailGroup_1.SubDetailCode AS [کد تفصیل], " + Environment.NewLine +
                "        tblSubDetailGroup_1.SubDetailName AS [نام تفصیل], dbo.tblSanad.SanadNo AS [شماره سند], dbo.tblSanad.SanadDate AS [تاریخ سند], " + Environment.NewLine +
                "        TUA_User_2.uName AS [ویرایش کننده], TUA_User_1.uName AS [تائید کننده], dbo.tblSanad.SanadDesc AS [شرح سند], dbo.FinalStatus.Title AS وضعیت, " + Environment.NewLine +
                "        dbo.TUA_User.uName AS [ایجاد کننده], dbo.StockReciveKind.ReciveKindName AS [نوع رسید], dbo.tblSubDetailGroup.SubDetailCode AS [سطح 5], " + Environment.NewLine +
                "        dbo.tblSubDetailGroup.SubDetailName AS [عنوان سطح 5], tblSubDetailGroup_2.SubDetailCode AS [سطح 6], tblSubDetailGroup_2.SubDetailName AS [عنوان سطح 6], " + Environment.NewLine +
                "        dbo.tblReceiptStock.ReceiptStockDesc1 AS [شرح 1], dbo.tblReceiptStock.ReceiptStockDesc2 AS [شرح 2], dbo.tblReceiptStock.ReceiptStockDesc3 AS [شرح 3], " + Environment.NewLine +
                "        dbo.tblReceiptStock.ReceiptStockDesc4 AS [شرح 4], dbo.tblReceiptStock.ReceiptStockDesc5 AS [شرح 5], dbo.tblReceiptStock.TahvilGirande AS [تحویل گیرنده], " + Environment.NewLine +
                "        dbo.tblReceiptStock.TahvilDahande AS [تحویل دهنده], TD.C0001 AS [تکمیلی 1], TD.C0002 AS [تکمیلی 2], TD.C0003 AS [تکمیلی 3], TD.C0004 AS [تکمیلی 4], " + Environment.NewLine +
                "        TD.C0005 AS [تکمیلی 5], TD.C0006 AS [تکمیلی 6], TD.C0007 AS [تکمیلی 7], TD.C0008 AS [تکمیلی 8], TD.C0009 AS [تکمیلی 9], TD.C0010 AS [تکمیلی 10], " + Environment.NewLine +
                "        TD.C0011 AS [تکمیلی 11], TD.C0012 AS [تکمیلی 12], TD.C0013 AS [تکمیلی 13], TD.C0014 AS [تکمیلی 14], TD.C0015 AS [تکمیلی 15], TD.C0016 AS [تکمیلی 16], " + Environment.NewLine +
                "        TD.C0017 AS [تکمیلی 17], TD.C0018 AS [تکمیلی 18], TD.C0019 AS [تکمیلی 19], TD.C0020 AS [تکمیلی 20], TD.C0021 AS [تکمیلی 21], TD.C0022 AS [تکمیلی 22], " + Environment.NewLine +
                "        TD.C0023 AS [تکمیلی 23], TD.C0024 AS [تکمیلی 24], TD.C0025 AS [تکمیلی 25], TD.C0026 AS [تکمیلی 26], Ots.CarName AS [نوع ماشین], Ots.CarPelak AS [پلاک ماشین]," + Environment.NewLine +
                "        Ots.GovahiNameNo AS [شماره گواهینامه], Ots.DriverName AS [نام راننده], Ots.CompanyCode AS [کد شرکت حمل], Ots.CompanyName AS [نام شرکت حمل], " + Environment.NewLine +
                "        Ots.BarnameNo AS [شماره بارنامه], Ots.BarnameDate AS [تاریخ بارنامه], Ots.Price AS [هزینه حمل بارنامه], Ots.BeforBargeNo AS [شماره برگ باسکول قبل از بارگیری], " + Environment.NewLine +
                "        Ots.AfterbargeNo AS [شماره برگ باسکول بعد از بارگیری], Ots.FreeScale AS [وزن بدون بار], Ots.PoorScale AS [وزن با بار], Ots.PardakhtType AS [نحوه پرداخت], " + Environment.NewLine +
                "        Ots.InvCostPrice AS [هزینه انبارداری], Ots.DaryaftType AS [نحوه دریافت]" + Environment.NewLine +
                "FROM dbo.tblReceiptStock LEFT OUTER JOIN" + Environment.NewLine +
                "        dbo.TakmilDetail AS TD ON dbo.tblReceiptStock.GReceiptStockID = TD.GOperID LEFT OUTER JOIN" + Environment.NewLine +
                "        dbo.FinalStatus ON dbo.tblReceiptStock.FinalStatusCode = dbo.FinalStatus.Code LEFT OUTER JOIN" + Environment.NewLine +
                "        dbo.tblSubDetailGroup AS tblSubDetailGroup_2 ON dbo.tblReceiptStock.GTafzil6Id = tblSubDetailGroup_2.GSubDetailID LEFT OUTER JOIN" + Environment.NewLine +
                "        dbo.tblSubDetailGroup ON dbo.tblReceiptStock.GTafzil5Id = dbo.tblSubDetailGroup.GSubDetailID LEFT OUTER JOIN" + Environment.NewLine +
                "        dbo.TUA_User ON dbo.tblReceiptStock.GCreatedBy = dbo.TUA_User.GuCode LEFT OUTER JOIN" + Environment.NewLine +
                "        dbo.View_Inv ON dbo.tblReceiptStock.GInvID = dbo.View_Inv.GInvID LEFT OUTER JOIN" + Environment.NewLine +
                "        dbo.tblCoding ON dbo.tblReceiptStock.GMoinId = dbo.tblCoding.GAccID LEFT OUTER JOIN" + Environment.NewLine +
                "        dbo.tblSubDetailGroup AS tblSubDetailGroup_1 ON dbo.tblReceiptStock.GCustID = tblSubDetailGroup_1.GSubDetailID LEFT OUTER JOIN" + Environment.NewLine +
                "        dbo.tblCoding AS tblCoding_1 ON dbo.tblReceiptStock.GAccId = tblCoding_1.GAccID LEFT OUTER JOIN" + Environment.NewLine +
                "        dbo.StockReciveKind ON dbo.tblReceiptStock.ReciveKindCode = dbo.StockReciveKind.ReciveKindCode LEFT OUTER JOIN" + Environment.NewLine +
                "        dbo.tblSanad ON dbo.tblReceiptStock.GSanadID = dbo.tblSanad.GSanadID LEFT OUTER JOIN" + Environment.NewLine +
                "        dbo.TUA_User AS TUA_User_2 ON dbo.tblReceiptStock.GLastUpdatedBy = TUA_User_2.GuCode LEFT OUTER JOIN" + Environment.NewLine +
                "        dbo.TUA_User AS TUA_User_1 ON dbo.tblReceiptStock.GOkBy = TUA_User_1.GuCode LEFT OUTER JOIN" + Environment.NewLine +
                "        dbo.Transfers AS Ots ON dbo.tblReceiptStock.GReceiptStockID = Ots.GReceiptStockID " + Environment.NewLine +
                "WHERE  (dbo.tblReceiptStock.GReceiptStockID = @GReceiptStockID)";
            cmd.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);
            // ExecuteDataset fills the DataSet from the already-parameterised command. The
            // connection is then handed to CloseConnection.
            DataSet ds = DorsanexConnectionManager.ExecuteDataset(cmd);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ds;
        }
        #endregion

        /// <summary>
        /// Exports receipts and their items for spreadsheet use, one row per item with the header
        /// columns repeated, ordered by receipt number. Receipts with no items are absent because
        /// of the INNER JOIN.
        /// </summary>
        public static DataSet SelectForExcel(string ID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Numeric values are CAST to nvarchar, so the DataSet carries them as text. The IN
            // list comes from AddIdParameters while this string is being built, with one parameter
            // per valid id. An ID string holding no valid Guid yields an empty result.
            cmd.CommandText = "SELECT Rec.GRECEIPTSTOCKID, Rec.ReceiptStockNo AS شماره, Rec.AtfNo AS عطف, Rec.ReceiptStockDate AS تاریخ, Rec.ReceiptStockDesc AS شرح, " + Environment.NewLine +
               "    CAST(Rec.ReceiptStockTime AS nvarchar(5)) AS ساعت, Rec.GCUSTID, Rec.CustomerNo AS [کد مشتری], Rec.CustName AS [نام مشتری], Rec.GMOINID, " + Environment.NewLine +
"	Rec.MoinCode AS [کد معین طرف حساب], Rec.MoinName AS [عنوان معین], Rec.GTAFZIL5ID, Rec.Tafzil5Code AS [کد سطح پنجم], Rec.Tafzil5Name AS [عنوان سطح پنجم], " + Environment.NewLine +
"	Rec.GTAFZIL6ID, Rec.Tafzil6Code AS [کد سطح ششم], Rec.Tafzil6Name AS [عنوان سطح ششم], Rec.GINVID, Rec.InvCode AS [کد انبار], Rec.InvName AS [نام انبار], " + Environment.NewLine +
"    CAST(Rec.ReciveKindCode AS nvarchar(10)) AS [کد نوع رسید انبار], Rec.ReciveKindName AS [عنوان نوع رسید], Rec.ReceiptStockDesc1 AS [شرح 1], Rec.ReceiptStockDesc2 AS [شرح 2], " + Environment.NewLine +
"    Rec.ReceiptStockDesc3 AS [شرح 3], Rec.ReceiptStockDesc4 AS [شرح 4], Rec.ReceiptStockDesc5 AS [شرح 5], Rec.TahvilGirande AS [تحویل گیرنده], " + Environment.NewLine +
"    Rec.TahvilDahande AS [تحویل دهنده], Rec.GCURRENCYTYPEID, Rec.CurrencyTypeName AS [نوع ارز], CAST(Rec.CurrencyRate AS nvarchar(50)) AS [نرخ ارز], " + Environment.NewLine +
"    CAST(Rec.MashmolKindCode AS nvarchar(50)) AS [کد مشمول مالیات], recItem.GInvId AS GINVIDDETAIL, recItem.InvCode AS [کد انبار کالا], recItem.InvName AS [نام انبار کالا], " + Environment.NewLine +
"	recItem.GKALAID, recItem.KalaNo AS [کد کالا], recItem.KalaName AS [نام کالا], recItem.vahed1 AS [واحد شمارش], CAST(recItem.Quantityv1 AS nvarchar(50)) AS مقدار, " + Environment.NewLine +
"	CAST(recItem.UnitPrice AS nvarchar(50)) AS [مبلغ واحد], recItem.RadyabiNo AS [شماره ردیابی], recItem.SefareshNo AS [شماره سفارش], " + Environment.NewLine +
"	CAST(recItem.CurrencyPrice AS nvarchar(50)) AS [مبلغ ارز], CAST(recItem.QualityCode AS nvarchar(50)) AS [کیفیت محصول], CAST(recItem.DiscountPercent AS nvarchar(50)) AS [درصد تخفیف], " + Environment.NewLine +
"	CAST(recItem.DiscountPrice AS nvarchar(50)) AS [مبلغ تخفیف], recItem.GKALASECUNITID, recItem.SecUnitName AS [واحد دوم], CAST(recItem.SecUnitQuantity AS nvarchar(50)) AS [مقدار واحد 2], " + Environment.NewLine +
"	CAST(recItem.RowCostPercent AS nvarchar(50)) AS [درصد اضافات], CAST(recItem.RowCostPrice AS nvarchar(50)) AS [مبلغ اضافات], " + Environment.NewLine +
"	CAST(recItem.VATOPTION AS nvarchar(50)) AS VATOPTION, CAST(recItem.VATPrice AS nvarchar(50)) AS [مبلغ VAT], recItem.Descript AS [شرح کالا]" + Environment.NewLine +
"FROM   dbo.View_ReceiptStock AS Rec INNER JOIN dbo.View_ReceiptStockItem AS recItem ON Rec.GReceiptStockID = recItem.GReceiptStockID" + Environment.NewLine +
"WHERE Rec.GReceiptStockID IN (" + AddIdParameters(cmd, ID) + ")" + Environment.NewLine +
"ORDER BY شماره";
            DataSet ds = DorsanexConnectionManager.ExecuteDataset(cmd);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ds;
        }

        #region "FromExcel"
        /// <summary>
        /// Empties the three Excel staging tables in one batch, deleting from the Takmil and
        /// OtherCost tables before ReceiptStockExcel.
        /// </summary>
        public static void EmptyReceiptStockExcel(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "DELETE FROM [dbo].[ReceiptStockExcelTakmil]" + Environment.NewLine +
                "DELETE FROM [dbo].[ReceiptStockExcelOtherCost]" + Environment.NewLine +
                "DELETE FROM [dbo].[ReceiptStockExcel]";
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Runs usp_ReceiptStockExcel for a year and user and returns ExecuteNonQuery's count. That
        /// count totals the rows affected by the procedure's statements, or is -1 if the procedure
        /// turns row counting off.
        /// </summary>
        public static int FillDataFromReceiptStockExcel(int FinancialYear, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "[dbo].[usp_ReceiptStockExcel]";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            int result = cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Exports the supplementary columns C0001 to C0026 of TakmilDetail for the selected
        /// receipts, ordered by receipt number. Receipts without a TakmilDetail row do not appear,
        /// and ID is parsed the same way as in SelectForExcel.
        /// </summary>
        public static DataSet SelectTakmilForExcel(string ID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT dbo.tblReceiptStock.ReceiptStockNo AS [شماره فاکتور], dbo.TakmilDetail.OPERKINDCODE, dbo.TakmilDetail.C0001, dbo.TakmilDetail.C0002, dbo.TakmilDetail.C0003, " + Environment.NewLine +
                "        dbo.TakmilDetail.C0004, dbo.TakmilDetail.C0005, dbo.TakmilDetail.C0006, dbo.TakmilDetail.C0007, dbo.TakmilDetail.C0008, dbo.TakmilDetail.C0009, " + Environment.NewLine +
                "        dbo.TakmilDetail.C0010, dbo.TakmilDetail.C0011, dbo.TakmilDetail.C0012, dbo.TakmilDetail.C0013, dbo.TakmilDetail.C0014, dbo.TakmilDetail.C0015, " + Environment.NewLine +
                "        dbo.TakmilDetail.C0016, dbo.TakmilDetail.C0017, dbo.TakmilDetail.C0018, dbo.TakmilDetail.C0019, dbo.TakmilDetail.C0020, dbo.TakmilDetail.C0021, " + Environment.NewLine +
                "        dbo.TakmilDetail.C0022, dbo.TakmilDetail.C0023, dbo.TakmilDetail.C0024, dbo.TakmilDetail.C0025, dbo.TakmilDetail.C0026" + Environment.NewLine +
                "FROM  dbo.TakmilDetail INNER JOIN dbo.tblReceiptStock ON dbo.TakmilDetail.GOperID = dbo.tblReceiptStock.GReceiptStockID" + Environment.NewLine +
                "WHERE dbo.tblReceiptStock.GReceiptStockID IN (" + AddIdParameters(cmd, ID) + ")" + Environment.NewLine +
                "ORDER BY [شماره فاکتور]";
            DataSet ds = DorsanexConnectionManager.ExecuteDataset(cmd);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ds;
        }
        #endregion

        #region " Report "
        /// <summary>
        ///     عملیات بازگرداندن تمامی رکوردها از پایگاه داده
        /// </summary>
        /// <returns>فهرست رکوردهای یافت شده در پایگاه داده</returns>
        public static List<ReceiptStockModel> SelectAllByKindCode(int FinancialYear, int ReciveKindCode, string FromDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Lists receipts of one kind dated on or after FromDate, compared as text. The --
            // starts a SQL line comment that ends at the following newline, so the date condition
            // on the next line still applies.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM [View_ReceiptStock] " + Environment.NewLine +
                              "WHERE ReciveKindCode = @ReciveKindCode --AND FinancialYear = @FinancialYear " + Environment.NewLine +
                              "    AND ReceiptStockDate >= @ReceiptStockDate";

            cmd.Parameters.AddWithValue("@ReciveKindCode", ReciveKindCode);
            cmd.Parameters.AddWithValue("@ReceiptStockDate", FromDate);
            IDataReader iDataReader = cmd.ExecuteReader();
            List<ReceiptStockModel> rows = new List<ReceiptStockModel>();

            while (iDataReader.Read())
            {
                rows.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rows;
        }
        #endregion

        #region " Sync "

        /// <summary>
        /// Returns receipts not yet marked as sent (SentStatusCode NULL) and not of kind 6. A NULL
        /// ReciveKindCode also fails the &lt;&gt; 6 test, so those rows are excluded.
        /// UpdateSentStatus sets the code that makes a receipt leave this list.
        /// </summary>
        public static List<ReceiptStockModel> SelectAllForTransfer(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM View_ReceiptStock WHERE SentStatusCode IS NULL AND ReciveKindCode <> 6";
            IDataReader iDataReader = cmd.ExecuteReader();
            List<ReceiptStockModel> rows = new List<ReceiptStockModel>();

            while (iDataReader.Read())
            {
                rows.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rows;
        }

        /// <summary>
        /// Sets SentStatusCode for the model's receipt. Any non-null value removes it from
        /// SelectAllForTransfer.
        /// </summary>
        public static void UpdateSentStatus(ReceiptStockModel ReceiptStock, int SentStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "UPDATE tblReceiptStock SET SentStatusCode = @SentStatusCode WHERE GReceiptStockID = @GReceiptStockID";
            cmd.Parameters.AddWithValue("@GReceiptStockID", ReceiptStock.GReceiptStockID);
            cmd.Parameters.AddWithValue("@SentStatusCode", SentStatusCode);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Writes the model's GPardakhtID onto the receipt as given, with no NULL conversion for an
        /// unset id.
        /// </summary>
        public static void UpdatePardakht(ReceiptStockModel ReceiptStock, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "UPDATE tblReceiptStock SET GPardakhtID = @GPardakhtID WHERE GReceiptStockID = @GReceiptStockID";
            cmd.Parameters.AddWithValue("@GPardakhtID", ReceiptStock.GPardakhtID);
            cmd.Parameters.AddWithValue("@GReceiptStockID", ReceiptStock.GReceiptStockID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        #endregion

        /// <summary>
        /// Previews the staged Excel headers for import, flagging each with ForCreate. The first
        /// branch gives ForCreate 1 to staged rows whose id is not among existing receipts; the
        /// second gives ForCreate 0 to rows whose id matches one. Staged rows whose warehouse or
        /// customer code has no match are dropped by the INNER JOINs in both branches.
        /// </summary>
        public static List<ReceiptStockModel> SelectFromExcel(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // DISTINCT within each branch collapses staged rows that repeat identical header
            // values, so a receipt spread over several item rows yields one line. UNION ALL then
            // appends the branches without removing duplicates between them. Account, sub-detail 5
            // and 6 codes and the kind name come from LEFT JOINs and are empty when unmatched.
            cmd.CommandText = "SELECT DISTINCT CAST(1 AS BIT) AS ForCreate, rse.شماره AS [ReceiptStockNo], rse.تاریخ AS [ReceiptStockDate], rse.شرح AS [ReceiptStockDesc], " + Environment.NewLine +
                    "		rse.عطف AS [AtfNo], rse.[کد نوع رسید انبار] AS [ReciveKindCode], dbo.tblInv.InvName, SDtl4.SubDetailCode AS CustNo, " + Environment.NewLine +
                    "		SDtl4.SubDetailName AS CustName, tc.AccCode, tc.AccName, SDtl5.SubDetailCode AS Tafzil5Code, SDtl6.SubDetailCode AS Tafzil6Code, " + Environment.NewLine +
                    "		rse.[شرح 1] AS [ReceiptStockDesc1], rse.[شرح 2] AS [ReceiptStockDesc2], rse.[شرح 3] AS [ReceiptStockDesc3], rse.[شرح 4] AS [ReceiptStockDesc4], " + Environment.NewLine +
                    "		rse.[شرح 5] AS [ReceiptStockDesc5], rse.[تحویل گیرنده] AS [TahvilGirande], rse.[تحویل دهنده] AS [TahvilDahande], rse.ساعت AS [ReceiptStockTime], " + Environment.NewLine +
                    "		rse.[نرخ ارز] AS [CurrencyRate], rse.[کد مشمول مالیات] AS [MashmolKindCode], srk.ReciveKindName" + Environment.NewLine +
                    "FROM  dbo.ReceiptStockExcel AS rse INNER JOIN" + Environment.NewLine +
                    "		dbo.tblInv ON rse.[کد انبار] = dbo.tblInv.InvCode INNER JOIN" + Environment.NewLine +
                    "		dbo.tblSubDetailGroup AS SDtl4 ON rse.[کد مشتری] = SDtl4.SubDetailCode LEFT OUTER JOIN" + Environment.NewLine +
                    "		dbo.tblCoding AS tc ON rse.[کد معین طرف حساب] = tc.AccCode LEFT OUTER JOIN" + Environment.NewLine +
                    "		dbo.tblSubDetailGroup AS SDtl6 ON rse.[کد سطح ششم] = SDtl6.SubDetailCode LEFT OUTER JOIN" + Environment.NewLine +
                    "		dbo.tblSubDetailGroup AS SDtl5 ON rse.[کد سطح پنجم] = SDtl5.SubDetailCode LEFT OUTER JOIN" + Environment.NewLine +
                    "		dbo.StockReciveKind AS srk ON rse.[کد نوع رسید انبار] = srk.ReciveKindCode" + Environment.NewLine +
                    "WHERE ISNULL(GReceiptStockID, '00000000-0000-0000-0000-000000000000') NOT IN (SELECT GReceiptStockID FROM tblReceiptStock)" + Environment.NewLine +
                    "UNION ALL " + Environment.NewLine +
                    "SELECT DISTINCT CAST(0 AS BIT) AS ForCreate, rse.شماره AS [ReceiptStockNo], rse.تاریخ AS [ReceiptStockDate], rse.شرح AS [ReceiptStockDesc], " + Environment.NewLine +
                    "		rse.عطف AS [AtfNo], rse.[کد نوع رسید انبار] AS [ReciveKindCode], dbo.tblInv.InvName, SDtl4.SubDetailCode AS CustNo, " + Environment.NewLine +
                    "		SDtl4.SubDetailName AS CustName, tc.AccCode, tc.AccName, SDtl5.SubDetailCode AS Tafzil5Code, SDtl6.SubDetailCode AS Tafzil6Code, " + Environment.NewLine +
                    "		rse.[شرح 1] AS [ReceiptStockDesc1], rse.[شرح 2] AS [ReceiptStockDesc2], rse.[شرح 3] AS [ReceiptStockDesc4], rse.[شرح 4] AS [ReceiptStockDesc4], " + Environment.NewLine +
                    "		rse.[شرح 5] AS [ReceiptStockDesc5], rse.[تحویل گیرنده] AS [TahvilGirande], rse.[تحویل دهنده] AS [TahvilDahande], rse.ساعت AS [ReceiptStockTime], " + Environment.NewLine +
                    "		rse.[نرخ ارز] AS [CurrencyRate], rse.[کد مشمول مالیات] AS [MashmolKindCode], srk.ReciveKindName" + Environment.NewLine +
                    "FROM  dbo.ReceiptStockExcel AS rse INNER JOIN" + Environment.NewLine +
                    "		dbo.tblInv ON rse.[کد انبار] = dbo.tblInv.InvCode INNER JOIN" + Environment.NewLine +
                    "		dbo.tblSubDetailGroup AS Sdtl4 ON rse.[کد مشتری] = Sdtl4.SubDetailCode INNER JOIN" + Environment.NewLine +
                    "		dbo.tblReceiptStock ON rse.GReceiptStockID = dbo.tblReceiptStock.GReceiptStockID LEFT OUTER JOIN" + Environment.NewLine +
                    "		dbo.tblCoding AS tc ON rse.[کد معین طرف حساب] = tc.AccCode LEFT OUTER JOIN" + Environment.NewLine +
                    "		dbo.tblSubDetailGroup AS Sdtl6 ON rse.[کد سطح ششم] = Sdtl6.SubDetailCode LEFT OUTER JOIN" + Environment.NewLine +
                    "		dbo.tblSubDetailGroup AS Sdtl5 ON rse.[کد سطح پنجم] = Sdtl5.SubDetailCode LEFT OUTER JOIN" + Environment.NewLine +
                    "		dbo.StockReciveKind AS srk ON rse.[کد نوع رسید انبار] = srk.ReciveKindCode";
            IDataReader iDataReader = cmd.ExecuteReader();
            List<ReceiptStockModel> rows = new List<ReceiptStockModel>();

            while (iDataReader.Read())
            {
                ReceiptStockModel row = new ReceiptStockModel();
                // ForCreate is a BIT whose text is True or False, so bool.Parse reads it directly.
                // No id is read back, so these models carry only display values.
                row.ForCreate = bool.Parse(iDataReader["ForCreate"].ToString());
                row.ReceiptStockNo = iDataReader["ReceiptStockNo"].ToString();
                row.ReceiptStockDate = iDataReader["ReceiptStockDate"].ToString();
                row.ReceiptStockTime = iDataReader["ReceiptStockTime"].ToString();
                row.ReceiptStockDesc = iDataReader["ReceiptStockDesc"].ToString();
                row.TahvilDahande = iDataReader["TahvilDahande"].ToString();
                row.TahvilGirande = iDataReader["TahvilGirande"].ToString();
                row.AtfNo = iDataReader["AtfNo"].ToString();

                // The staged account's AccCode and AccName fill MoinCode and MoinName.
                row.MoinCode = iDataReader["AccCode"].ToString();
                row.MoinName = iDataReader["AccName"].ToString();
                row.InvName = iDataReader["InvName"].ToString();
                row.CustNo = iDataReader["CustNo"].ToString();
                row.CustName = iDataReader["CustName"].ToString();
                row.ReciveKindName = iDataReader["ReciveKindName"].ToString();

                row.ReceiptStockDesc1 = iDataReader["ReceiptStockDesc1"].ToString();
                row.ReceiptStockDesc2 = iDataReader["ReceiptStockDesc2"].ToString();
                row.ReceiptStockDesc3 = iDataReader["ReceiptStockDesc3"].ToString();
                row.ReceiptStockDesc4 = iDataReader["ReceiptStockDesc4"].ToString();
                row.ReceiptStockDesc5 = iDataReader["ReceiptStockDesc5"].ToString();

                row.Tafzil5Code = iDataReader["Tafzil5Code"].ToString();
                row.Tafzil6Code = iDataReader["Tafzil6Code"].ToString();

                // Only these two value-type fields are read from the staged data, both with NULL
                // checks. Other value-type properties keep the model's defaults.
                if (iDataReader["MashmolKindCode"] != DBNull.Value) row.MashmolKindCode = int.Parse(iDataReader["MashmolKindCode"].ToString());
                if (iDataReader["CurrencyRate"] != DBNull.Value) row.CurrencyRate = decimal.Parse(iDataReader["CurrencyRate"].ToString());

                rows.Add(row);
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rows;
        }

        /// <summary>
        /// Returns the staged item rows for one receipt number, joined to goods and warehouse
        /// records by code. Items whose goods or warehouse code is unknown are dropped by the INNER
        /// JOINs.
        /// </summary>
        public static List<ReceiptStockItemModel> SelectFromExcel_Detail(string ReceiptStockNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT  kla.KalaNo, kla.KalaName, kla.vahed1, rse.مقدار AS Quantity, rse.[مبلغ واحد] AS UnitPrice, rse.[شماره ردیابی] AS RadyabiNo, " + Environment.NewLine +
                    "	rse.[شماره سفارش] AS SefareshNo, rse.[شرح کالا] AS [Descript], InvCode, InvName, VatOption, [مبلغ VAT] AS VatPrice, " + Environment.NewLine +
                    "	[درصد اضافات] AS RowCostPercent, [مبلغ اضافات] AS RowCostPrice" + Environment.NewLine +
                    "FROM   dbo.ReceiptStockExcel AS rse INNER JOIN dbo.View_KalaService kla ON rse.[کد کالا] = kla.KalaNo INNER JOIN" + Environment.NewLine +
                    "	dbo.tblInv ON rse.[کد انبار کالا] = dbo.tblInv.InvCode" + Environment.NewLine +
                    "WHERE شماره = @ReceiptStockNo";
            cmd.Parameters.AddWithValue("@ReceiptStockNo", ReceiptStockNo);
            IDataReader iDataReader = cmd.ExecuteReader();
            List<ReceiptStockItemModel> rows = new List<ReceiptStockItemModel>();

            while (iDataReader.Read())
            {
                ReceiptStockItemModel row = new ReceiptStockItemModel();
                row.InvCode = iDataReader["InvCode"].ToString();
                row.InvName = iDataReader["InvName"].ToString();
                row.KalaName = iDataReader["KalaName"].ToString();
                row.KalaNo = iDataReader["KalaNo"].ToString();
                row.Vahed1 = iDataReader["Vahed1"].ToString();
                // The staged Quantity is stored into Quantityv1. The VATOption and VATPrice
                // lookups resolve the query's VatOption and VatPrice aliases through
                // case-insensitive matching.
                if (iDataReader["Quantity"] != DBNull.Value) row.Quantityv1 = decimal.Parse(iDataReader["Quantity"].ToString());
                if (iDataReader["UnitPrice"] != DBNull.Value) row.UnitPrice = decimal.Parse(iDataReader["UnitPrice"].ToString());
                if (iDataReader["VATOption"] != DBNull.Value) row.VATOption = int.Parse(iDataReader["VATOption"].ToString());
                if (iDataReader["VATPrice"] != DBNull.Value) row.VATPrice = decimal.Parse(iDataReader["VATPrice"].ToString());
                if (iDataReader["RowCostPercent"] != DBNull.Value) row.RowCostPercent = decimal.Parse(iDataReader["RowCostPercent"].ToString());
                if (iDataReader["RowCostPrice"] != DBNull.Value) row.RowCostPrice = decimal.Parse(iDataReader["RowCostPrice"].ToString());
                row.RadyabiNo = iDataReader["RadyabiNo"].ToString();
                row.SefareshNo = iDataReader["SefareshNo"].ToString();
                row.Descript = iDataReader["Descript"].ToString();

                rows.Add(row);
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rows;
        }
        /// <summary>
        /// Returns the staged other-cost rows for one receipt number. The account join is INNER, so
        /// rows with an unknown account code are dropped, while the sub-detail and cost-type joins
        /// are optional.
        /// </summary>
        public static List<OtherCostStockModel> SelectFromExcel_OtherCost(string ReceiptStockNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT  rso.توضیحات AS [Description], rso.مبلغ AS [Price], rso.[ارزش افزوده] AS [VATPrice], " + Environment.NewLine +
                    "    rso.[کد نوع پرداخت] AS [PardakhtTypeCode], osc.OtherCostStockTypeName, Codn.AccCode, Codn.AccName, Sdtl4.SubDetailCode AS TafzilCode, " + Environment.NewLine +
                    "    Sdtl4.SubDetailName, Sdtl5.SubDetailCode AS Tafzil5Code, Sdtl6.SubDetailCode AS Tafzil6Code" + Environment.NewLine +
                    "FROM dbo.ReceiptStockExcelOtherCost rso INNER JOIN" + Environment.NewLine +
                    "	dbo.tblCoding		  AS Codn ON rso.[کد معین] = Codn.AccCode LEFT OUTER JOIN" + Environment.NewLine +
                    "	dbo.tblSubDetailGroup AS Sdtl5 ON rso.[کد سطح 5] = Sdtl5.SubDetailCode LEFT OUTER JOIN" + Environment.NewLine +
                    "	dbo.tblSubDetailGroup AS Sdtl6 ON rso.[کد سطح 6] = Sdtl6.SubDetailCode LEFT OUTER JOIN" + Environment.NewLine +
                    "	dbo.tblSubDetailGroup AS Sdtl4 ON rso.[کد تفصیل] = Sdtl4.SubDetailCode LEFT OUTER JOIN" + Environment.NewLine +
                    "	dbo.OtherCostStockType AS osc ON rso.[کد نوع هزینه] = osc.OtherCostStockTypeCode" + Environment.NewLine +
                    "WHERE [شماره رسید] = @ReceiptStockNo";
            cmd.Parameters.AddWithValue("@ReceiptStockNo", ReceiptStockNo);
            IDataReader iDataReader = cmd.ExecuteReader();
            List<OtherCostStockModel> rows = new List<OtherCostStockModel>();

            while (iDataReader.Read())
            {
                OtherCostStockModel row = new OtherCostStockModel();
                row.Description = iDataReader["Description"].ToString();
                // Price and VATPrice are parsed without NULL checks and must be present in every
                // staged row. PardakhtTypeCode is checked and must fit in a byte.
                row.Price = decimal.Parse(iDataReader["Price"].ToString());
                row.VATPrice = decimal.Parse(iDataReader["VATPrice"].ToString());
                row.MoinCode = iDataReader["AccCode"].ToString();
                row.MoinName = iDataReader["AccName"].ToString();
                row.TafzilCode = iDataReader["TafzilCode"].ToString();
                row.Tafzil5Code = iDataReader["Tafzil5Code"].ToString();
                row.Tafzil6Code = iDataReader["Tafzil6Code"].ToString();
                row.TafzilName = iDataReader["SubDetailName"].ToString();
                row.OtherCostStockTypeName = iDataReader["OtherCostStockTypeName"].ToString();
                if (iDataReader["PardakhtTypeCode"] != DBNull.Value) row.PardakhtTypeCode = byte.Parse(iDataReader["PardakhtTypeCode"].ToString());

                rows.Add(row);
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rows;
        }

        /// <summary>
        /// Renumbers every receipt of a financial year in one UPDATE. Asas picks the sort: 1 by
        /// ReceiptStockNo, 2 by AtfNo, anything else by ReceiptStockDate. Tafkik picks grouping: 1
        /// per warehouse, 2 per receipt kind, anything else a single sequence.
        /// </summary>
        public static void UpdateNumbers(int FinancialYear, string FromNum, int Asas, int Tafkik, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sortBy = "ORDER BY ReceiptStockDate";
            if (Asas == 1) sortBy = "ORDER BY ReceiptStockNo";
            if (Asas == 2) sortBy = "ORDER BY AtfNo";

            // step is the zero-based group index from DENSE_RANK. Multiplied by 10000 it gives
            // each group its own block of numbers; with no grouping it is 0.
            string step = "0";
            if (Tafkik == 1) step = "(DENSE_RANK() OVER (ORDER BY GInvId) - 1)";
            if (Tafkik == 2) step = "(DENSE_RANK() OVER (ORDER BY ReciveKindCode) - 1)";

            // The same Tafkik value supplies PARTITION BY, so ROW_NUMBER restarts at 1 in each
            // group.
            string partition = "";
            if (Tafkik == 1) partition = "Partition BY GInvId ";
            if (Tafkik == 2) partition = "Partition BY ReciveKindCode ";

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // RIGHT('000000' + ..., 6) keeps the last six characters. With Tafkik 1, the second
            // warehouse has step 1, so its third receipt gets 1 * 10000 + 3 = 10003, written as
            // 010003, and the first warehouse's first receipt gets 000001. Only the fixed literals
            // chosen above are concatenated into the SQL. Receipts with equal sort keys are
            // numbered in an unspecified order among themselves.
            cmd.CommandText = "UPDATE tblReceiptStock SET ReceiptStockNo = NewNo" + Environment.NewLine +
                              "FROM tblReceiptStock INNER JOIN (" + Environment.NewLine +
                              "	SELECT RIGHT('000000' + CAST(" + step + " * 10000 + " + Environment.NewLine +
                              "				ROW_NUMBER() OVER (" + partition + sortBy + ") AS nvarchar(6)), 6) AS NewNo, GReceiptStockID" + Environment.NewLine +
                              "	FROM   dbo.tblReceiptStock" + Environment.NewLine +
                              "	WHERE FinancialYear = @FinancialYear) AS NRows ON tblReceiptStock.GReceiptStockID = NRows.GReceiptStockID";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        #endregion

        #region " Cheque "
        /// <summary>
        /// Finds kind-1 receipts of the year, dated up to ToDate, whose FinalStatusCode is still
        /// below 5, and reports each as an ErrorEntity. The date bound is a text comparison.
        /// </summary>
        public static List<ErrorEntity> StockReciveNoPrice(int year, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT ReceiptStockDate, ReceiptStockNo FROM tblReceiptStock WHERE ReciveKindCode = 1 AND FinalStatusCode < 5 AND FinancialYear = @FinancialYear AND ReceiptStockDate <= @ReceiptStockDate";

            cmd.Parameters.AddWithValue("@FinancialYear", year);
            cmd.Parameters.AddWithValue("@ReceiptStockDate", ToDate);

            IDataReader iDataReader = cmd.ExecuteReader();
            List<ErrorEntity> result = new List<ErrorEntity>();

            while (iDataReader.Read())
            {
                ErrorEntity Error = new ErrorEntity();
                // ECode carries the receipt number and EName the date. EDesc holds the same fixed
                // message for every row.
                Error.ECode = iDataReader["ReceiptStockNo"].ToString();
                Error.EName = iDataReader["ReceiptStockDate"].ToString();
                Error.EDesc = "رسید خرید ثبت سند حسابداری نشده است.";

                result.Add(Error);
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Reports kind-6 receipts of the year dated up to ToDate that no SaleReturnFactorMaster
        /// row references, each as an ErrorEntity with a fixed message. The IS NOT NULL in the
        /// subquery keeps NOT IN from rejecting every row when that table holds a NULL id.
        /// </summary>
        public static List<ErrorEntity> CanReceiptReturnPrice(int year, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT ReceiptStockDate, ReceiptStockNo FROM tblReceiptStock WHERE ReciveKindCode = 6 AND FinancialYear = @FinancialYear AND ReceiptStockDate <= @ReceiptStockDate" + Environment.NewLine +
                              "	AND GReceiptStockID NOT IN (SELECT GRecieptStockId FROM SaleReturnFactorMaster WHERE GRecieptStockId IS NOT NULL)";


            cmd.Parameters.AddWithValue("@FinancialYear", year);
            cmd.Parameters.AddWithValue("@ReceiptStockDate", ToDate);

            IDataReader iDataReader = cmd.ExecuteReader();
            List<ErrorEntity> result = new List<ErrorEntity>();

            while (iDataReader.Read())
            {
                ErrorEntity Error = new ErrorEntity();
                Error.ECode = iDataReader["ReceiptStockNo"].ToString();
                Error.EName = iDataReader["ReceiptStockDate"].ToString();
                Error.EDesc = "رسید برگشت از فروش فاقد فاکتور می باشد.";

                result.Add(Error);
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }
        #endregion

        #region " Autextended "
        /// <summary>
        /// Stores a tax id on a receipt together with the server's current time from GETDATE and
        /// the acting user. Uniqueness is not tested here; IsDuplicateTaxId does that as a separate
        /// call.
        /// </summary>
        public static void UpdateTaxId(Guid GReceiptStockId, string TaxId, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "UPDATE tblReceiptStock SET" + Environment.NewLine +
                              "	TaxId = @TaxId," + Environment.NewLine +
                              "	TaxIdDateTime = GETDATE()," + Environment.NewLine +
                              "	TaxIdUserId = @TaxIdUserId" + Environment.NewLine +
                              "WHERE GReceiptStockID = @GReceiptStockID";

            cmd.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockId);
            cmd.Parameters.AddWithValue("@TaxId", TaxId);
            cmd.Parameters.AddWithValue("@TaxIdUserId", GuCode);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Finds the next kind-1 receipt of the year, in numeric order, that has no tax id yet
        /// (NULL or empty).
        /// </summary>
        public static ReceiptStockModel SelectNext(string ReceiptStockNo, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Numbers are compared as BIGINT, so 1000 follows 999, which text ordering would not
            // give. A non-numeric number in the table or in the argument makes the cast fail. TOP
            // 1 with ORDER BY picks the smallest qualifying number, so from 000120 it might return
            // 000125 if 121 to 124 already have tax ids.
            cmd.CommandText = "SELECT TOP 1 * FROM tblReceiptStock " + Environment.NewLine +
                " WHERE ReciveKindCode = 1" + Environment.NewLine +
                "	AND CAST(ReceiptStockNo AS BIGINT) > CAST(@ReceiptStockNo AS BIGINT)" + Environment.NewLine +
                "	AND FinancialYear = @FinancialYear AND ISNULL(TaxId, '') = ''" + Environment.NewLine +
                "ORDER BY CAST(ReceiptStockNo AS BIGINT)";

            cmd.Parameters.AddWithValue("@ReceiptStockNo", ReceiptStockNo);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            IDataReader iDataReader = cmd.ExecuteReader();
            // The returned model is new and only GReceiptStockID is filled. When nothing qualifies
            // it stays the default Guid, which callers can test.
            ReceiptStockModel row = new ReceiptStockModel();

            if (iDataReader.Read())
            {
                if (iDataReader["GReceiptStockID"] != DBNull.Value) row.GReceiptStockID = new Guid(iDataReader["GReceiptStockID"].ToString());
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return row;
        }
        /// <summary>
        /// Returns true when some other receipt already holds the same TaxId. The receipt itself is
        /// excluded, so saving its own current id again is not counted as a duplicate.
        /// </summary>
        public static bool IsDuplicateTaxId(Guid GReceiptStockID, string TaxId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT TOP 1 1 FROM tblReceiptStock WHERE TaxId = @TaxId AND GReceiptStockID != @GReceiptStockID";

            cmd.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);
            cmd.Parameters.AddWithValue("@TaxId", TaxId);
            object result = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            // ExecuteScalar returns null when no row matches and 1 when one does. TOP 1 stops at
            // the first match.
            if (result != null && result.ToString() == "1") return true;

            return false;
        }
        #endregion

        /// <summary>
        /// Builds the VATEtebar report rows from usp_VATEtebarSelectReport for a year and date
        /// range. Zero-VAT rows are dropped unless ShowWithoutVAT is set, and the database name is
        /// always the empty string.
        /// </summary>
        public static List<VATEtebarModel> SelectVATEtebarReport(int FinancialYear, Guid GuCode, string FromDate, string ToDate, bool ShowWithoutVAT,
           SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_VATEtebarSelectReport";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);

            IDataReader iDataReader = cmd.ExecuteReader();
            List<VATEtebarModel> rows = new List<VATEtebarModel>();
            int rowId = 0;
            while (iDataReader.Read())
            {
                // VATPrice is parsed here and again below, and both parses need a non-null value.
                // A row with NULL VATPrice therefore throws even when ShowWithoutVAT is true.
                if (!ShowWithoutVAT
                    && decimal.Parse(iDataReader["VATPrice"].ToString()) == 0)
                    continue;

                // RowId counts only kept rows, so ids run 0, 1, 2 without gaps after filtering.
                // YearPeriod takes the first four characters of the date as the year and the two
                // characters at index 5 as the month, then appends 0 and the quarter. For
                // 1402/07/15: month 7, (7 - 1) / 3 = 2, quarter 3, giving 140203; month 12 gives
                // 140204. The date text must follow that layout.
                rows.Add(new VATEtebarModel
                {
                    RowId = rowId++,
                    SanadType = int.Parse(iDataReader["SanadType"].ToString()),
                    ReceiptStockNo = iDataReader["ReceiptStockNo"].ToString(),
                    ReceiptStockDate = iDataReader["ReceiptStockDate"].ToString(),
                    YearPeriod = iDataReader["ReceiptStockDate"].ToString().Substring(0, 4) + "0" + (1 + (int.Parse(iDataReader["ReceiptStockDate"].ToString().Substring(5, 2)) - 1) / 3).ToString(),
                    InvCode = iDataReader["InvCode"].ToString(),
                    InvName = iDataReader["InvName"].ToString(),
                    CustNo = iDataReader["CustNo"].ToString(),
                    CustName = iDataReader["CustName"].ToString(),
                    CustNationalId = iDataReader["CustNationalId"].ToString(),
                    TaxId = iDataReader["TaxId"].ToString(),
                    SubDetailCode = iDataReader["SubDetailCode"].ToString(),
                    SubDetailName = iDataReader["SubDetailName"].ToString(),
                    KalaPrice = decimal.Parse(iDataReader["KalaPrice"].ToString()),
                    VATPrice = decimal.Parse(iDataReader["VATPrice"].ToString()),
                    VATOption = bool.Parse(iDataReader["VATOption"].ToString())
                });
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rows;
        }
    }
}
