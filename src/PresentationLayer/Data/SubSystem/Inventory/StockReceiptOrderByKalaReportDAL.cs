/*
 * Builds and runs a grouped stock-receipt report query against SQL Server and maps each result row
 * into a StockReceiptOrderByKalaReportModel. Both public methods follow the same sequence: get a
 * command from the connection manager, expand the three comma-separated filter lists into numbered
 * parameters with AddListParameters, splice the returned parameter names into the SQL text, bind
 * the scalar parameters, read every row through ConvertDataRowToObject, and hand the connection
 * back. SelectAll totals quantities and amounts per item and inventory. SelectAllByKalaCustomer
 * also splits those totals by the customer code and name columns and copies them onto each model.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Stateless report reader: every member is static and each call builds its own command, so
    /// calls share nothing but the connection or transaction the caller passes in.
    /// </summary>
    public sealed class StockReceiptOrderByKalaReportDAL : BaseData
    {
        #region Private Methods

        /// <summary>
        /// Maps the current reader row to a model without advancing the reader, so the caller must
        /// already have called Read and still own the open reader. It reads only the columns both
        /// report queries select; SelectAllByKalaCustomer adds its customer columns afterwards.
        /// </summary>
        private static StockReceiptOrderByKalaReportModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var _StockReceiptOrderByKalaReport = new StockReceiptOrderByKalaReportModel();

            // Guid and decimal columns are copied only when not DBNull, so a NULL leaves the
            // model's default value instead of throwing in the Guid constructor or decimal.Parse.
            if (iDataReader["GInvID"] != DBNull.Value)
                _StockReceiptOrderByKalaReport.GInvID = new Guid(iDataReader["GInvID"].ToString());
            // String columns need no null check: DBNull.ToString() returns an empty string, so a
            // NULL InvName becomes "".
            _StockReceiptOrderByKalaReport.InvName = iDataReader["InvName"].ToString();

            if (iDataReader["GKalaID"] != DBNull.Value)
                _StockReceiptOrderByKalaReport.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            _StockReceiptOrderByKalaReport.KalaNo = iDataReader["KalaNo"].ToString();
            _StockReceiptOrderByKalaReport.KalaName = iDataReader["KalaName"].ToString();
            _StockReceiptOrderByKalaReport.vahed1 = iDataReader["vahed1"].ToString();

            if (iDataReader["GGroupID"] != DBNull.Value)
                _StockReceiptOrderByKalaReport.GGroupID = new Guid(iDataReader["GGroupID"].ToString());
            _StockReceiptOrderByKalaReport.GroupName = iDataReader["GroupName"].ToString();
            _StockReceiptOrderByKalaReport.GroupCode = iDataReader["GroupCode"].ToString();

            // These amounts are SUM results from the query, so they are NULL only when every
            // summed row was NULL; in that case the model keeps its default.
            if (iDataReader["Quantityv1"] != DBNull.Value)
                _StockReceiptOrderByKalaReport.Quantityv1 = decimal.Parse(iDataReader["Quantityv1"].ToString());
            if (iDataReader["QFPrice"] != DBNull.Value)
                _StockReceiptOrderByKalaReport.QFPrice = decimal.Parse(iDataReader["QFPrice"].ToString());
            if (iDataReader["OtherCost"] != DBNull.Value)
                _StockReceiptOrderByKalaReport.OtherCost = decimal.Parse(iDataReader["OtherCost"].ToString());
            if (iDataReader["Discount"] != DBNull.Value)
                _StockReceiptOrderByKalaReport.Discount = decimal.Parse(iDataReader["Discount"].ToString());
            if (iDataReader["RowCostPrice"] != DBNull.Value)
                _StockReceiptOrderByKalaReport.RowCostPrice = decimal.Parse(iDataReader["RowCostPrice"].ToString());
            if (iDataReader["VAT"] != DBNull.Value)
                _StockReceiptOrderByKalaReport.VAT = decimal.Parse(iDataReader["VAT"].ToString());
            _StockReceiptOrderByKalaReport.SefareshNo = iDataReader["SefareshNo"].ToString();
            _StockReceiptOrderByKalaReport.RadyabiNo = iDataReader["RadyabiNo"].ToString();

            // The SQL aliases these columns in lower case (code1, name1, and so on), and
            // SqlDataReader's name lookup falls back to a case-insensitive match, so Code1 still
            // finds code1.
            _StockReceiptOrderByKalaReport.Code1 = iDataReader["Code1"].ToString();
            _StockReceiptOrderByKalaReport.Name1 = iDataReader["Name1"].ToString();
            _StockReceiptOrderByKalaReport.Code2 = iDataReader["Code2"].ToString();
            _StockReceiptOrderByKalaReport.Name2 = iDataReader["Name2"].ToString();
            _StockReceiptOrderByKalaReport.Code3 = iDataReader["Code3"].ToString();
            _StockReceiptOrderByKalaReport.Name3 = iDataReader["Name3"].ToString();
            _StockReceiptOrderByKalaReport.Code4 = iDataReader["Code4"].ToString();
            _StockReceiptOrderByKalaReport.Name4 = iDataReader["Name4"].ToString();
            _StockReceiptOrderByKalaReport.Code5 = iDataReader["Code5"].ToString();
            _StockReceiptOrderByKalaReport.Name5 = iDataReader["Name5"].ToString();
            _StockReceiptOrderByKalaReport.Code6 = iDataReader["Code6"].ToString();
            _StockReceiptOrderByKalaReport.Name6 = iDataReader["Name6"].ToString();

            _StockReceiptOrderByKalaReport.FaniNo = iDataReader["FaniNo"].ToString();            

            return _StockReceiptOrderByKalaReport;
        }

        private static string AddListParameters(SqlCommand sqlCmd, string prefix, string list)
        {
            var names = new List<string>();
            // A null or empty list adds no parameters and falls through to the "NULL" return
            // below.
            if (!string.IsNullOrEmpty(list))
                foreach (var item in list.Split(','))
                {
                    // Strips spaces, then surrounding single quotes, then any spaces inside the
                    // quotes, so "'A'", " A " and "' A '" all bind as A.
                    var value = item.Trim().Trim('\'').Trim();
                    // Skipping blank entries keeps trailing or doubled commas from binding
                    // empty-string values.
                    if (value.Length == 0) continue;
                    // The suffix is the count of names already added, so numbering stays
                    // contiguous even when entries are skipped. The prefix must differ between
                    // lists on one command so the names do not collide.
                    var name = "@" + prefix + names.Count;
                    sqlCmd.Parameters.AddWithValue(name, value);
                    names.Add(name);
                }
            // With no entries the clause becomes IN (NULL), which is never true in SQL, so an
            // empty list filters out every row rather than disabling the filter.
            return names.Count == 0 ? "NULL" : string.Join(", ", names);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns one row per item, inventory, group and order/tracking-number combination, with
        /// quantity, price, other cost, row cost, VAT and discount summed over matching receipt
        /// items. Guid.Empty for GCustID means all customers, and an empty SefareshNo or RadyabiNo
        /// means no filter on that number.
        /// </summary>
        public static List<StockReceiptOrderByKalaReportModel> SelectAll(string ListGInvID, Guid GCustID, Guid GuCode, string ListFinalStatus, string ListReciveKind,
                                                                             string FromDate, string ToDate, string FinancialYear, string SefareshNo, string RadyabiNo,
                                                                             SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The command comes from the shared connection manager with the caller's connection
            // and transaction, if any. It is closed through the same manager at the end.
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The list parameters must be added before CommandText is built because the text
            // embeds the names these calls return.
            var finalStatusParameters = AddListParameters(sqlCmd, "FinalStatus", ListFinalStatus);
            var reciveKindParameters = AddListParameters(sqlCmd, "ReciveKind", ListReciveKind);
            var gInvIDParameters = AddListParameters(sqlCmd, "GInvID", ListGInvID);
            // The inner query joins each receipt item to its header, status, customer row, the
            // inventories returned by fun_Inv(@GuCode), the item view and its group. Because these
            // are inner joins, an item with no match in any of them is dropped. The outer WHERE
            // filters rows before grouping. The HAVING clause filters groups on inventory and on
            // order and tracking numbers, which works because those columns are all in the GROUP
            // BY. ISNULL maps NULL numbers to '' so they group together and match an empty filter.
            sqlCmd.CommandText = "SELECT  GInvID, InvName, GKalaID, KalaNo, KalaName, vahed1, GGroupID, GroupName, GroupCode, SUM(Quantityv1) AS Quantityv1, SUM(QFPrice) AS QFPrice, " +
                                 "        SUM(OtherCost) AS OtherCost, SUM(RowCostPrice) AS RowCostPrice, SUM(VAT) AS VAT, SUM(Discount) AS Discount, ISNULL(RadyabiNo, '') AS RadyabiNo, " +
                                 "        ISNULL(SefareshNo, '') AS SefareshNo, FaniNo, PeygiriNo, code1, name1, code2, name2, code3, name3, code4, name4, code5, name5, code6, name6 " +
                                 "FROM   (SELECT ReceiptStockDate, Inv.GInvID, InvName, tblKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, Quantityv1, RowCostPrice," +
                                 "			    Quantityv1 * UnitPrice AS QFPrice, ISNULL(tblReceiptStockItem.OtherCost, 0) AS OtherCost, ISNULL(VATPrice, 0) AS VAT, tblKala.vahed1, " +
                                 "			    tblKala.GGroupID, dbo.KalaGroup.GroupName, dbo.KalaGroup.GroupCode, GCustID, FinalStatusCode, dbo.FinalStatus.Title, SubDetailName, " +
                                 "	            ReciveKindCode, SubDetailCode, FinancialYear, RadyabiNo, SefareshNo, tblKala.FaniNo, ISNULL(tblReceiptStockItem.DiscountPrice, 0) AS Discount, " +
                                 "	            tblKala.PeygiriNo, tblKala.code1, tblKala.name1, tblKala.code2, tblKala.name2, tblKala.code3, tblKala.name3, tblKala.code4, tblKala.name4," +
                                 "	            tblKala.code5, tblKala.name5, tblKala.code6, tblKala.name6 " +
                                 "			FROM  dbo.tblReceiptStock INNER JOIN " +
                                 " 	            dbo.FinalStatus ON FinalStatusCode = dbo.FinalStatus.Code INNER JOIN " +
                                 " 	            dbo.tblSubDetailGroup ON GCustID = dbo.tblSubDetailGroup.GSubDetailID INNER JOIN " +
                                 "			    dbo.tblReceiptStockItem ON tblReceiptStockItem.GReceiptStockID = tblReceiptStock.GReceiptStockID INNER JOIN " +
                                 "			    dbo.fun_Inv(@GuCode) AS Inv ON Inv.GInvID = tblReceiptStockItem.GInvID INNER JOIN " +
                                 " 	            dbo.View_KalaServiceWithGroup AS tblKala ON tblKala.GKalaID = tblReceiptStockItem.GKalaID INNER JOIN " +
                                 " 	            dbo.KalaGroup ON tblKala.GGroupID = dbo.KalaGroup.GGroupID) AS ASD " +
                                 "WHERE FinalStatusCode IN (" + finalStatusParameters + ") AND " +
                                 "	ReciveKindCode IN (" + reciveKindParameters + ") AND " +
                                 "	FinancialYear = @FinancialYear AND " +
                                 "	(GCustID = @GCustID OR @GCustID IS NULL) AND " +
                                 "	(ReceiptStockDate BETWEEN @FromDate AND @ToDate) " +
                                 "GROUP BY GKalaID, GInvID, InvName, KalaNo, KalaName, vahed1, GGroupID, GroupName, GroupCode, ISNULL(RadyabiNo, ''), " +
                                 "         ISNULL(SefareshNo, ''), FaniNo, PeygiriNo, code1, name1, code2, name2, code3, name3, code4, name4, code5, name5, code6, name6 " +
                                 "HAVING	GInvID IN (" + gInvIDParameters + ") AND " +
                                 "		(ISNULL(SefareshNo, '') = @SefareshNo OR @SefareshNo = '') AND " +
                                 "		(ISNULL(RadyabiNo, '') = @RadyabiNo OR @RadyabiNo = '')";

            // Guid.Empty is sent as NULL so that "@GCustID IS NULL" is true and the customer
            // condition passes for every row.
            if (GCustID == Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GCustID", DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@GCustID", GCustID);
            sqlCmd.Parameters.AddWithValue("@GuCode", GuCode);
            // The dates are bound as strings and compared with BETWEEN, which includes both end
            // points.
            sqlCmd.Parameters.AddWithValue("@FromDate", FromDate);
            sqlCmd.Parameters.AddWithValue("@ToDate", ToDate);
            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // Binding "" here makes "@SefareshNo = ''" true, which switches off the order-number
            // filter; the tracking number below works the same way.
            sqlCmd.Parameters.AddWithValue("@SefareshNo", SefareshNo);
            sqlCmd.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);

            // The reader is closed before the connection is handed back, so the connection is not
            // released while a reader is still open on it.
            IDataReader iDataReader = sqlCmd.ExecuteReader();
            var StockReceiptOrderByKalaReportCollection = new List<StockReceiptOrderByKalaReportModel>();
            while (iDataReader.Read()) StockReceiptOrderByKalaReportCollection.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();

            // The transaction is passed along with the connection, leaving it to the manager to
            // decide what happens to a connection the caller supplied.
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return StockReceiptOrderByKalaReportCollection;
        }

        /// <summary>
        /// Same filters and totals as SelectAll, but the customer code and name are also grouped on
        /// and returned. As a result, one item bought from two customers yields two rows instead of
        /// one.
        /// </summary>
        public static List<StockReceiptOrderByKalaReportModel> SelectAllByKalaCustomer(string ListGInvID, Guid GCustID, Guid GuCode, string ListFinalStatus, string ListReciveKind,
                                                                                           string FromDate, string ToDate, string FinancialYear, string SefareshNo, string RadyabiNo,
                                                                                           SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // As in SelectAll, the list parameters must exist before the SQL text is assembled
            // from their names.
            var finalStatusParameters = AddListParameters(sqlCmd, "FinalStatus", ListFinalStatus);
            var reciveKindParameters = AddListParameters(sqlCmd, "ReciveKind", ListReciveKind);
            var gInvIDParameters = AddListParameters(sqlCmd, "GInvID", ListGInvID);
            // Unlike SelectAll, the customer condition sits inside the derived table, and the
            // inventory and number filters move from HAVING into the outer WHERE. Rows are
            // therefore filtered before grouping. The GROUP BY adds SubDetailName and
            // SubDetailCode so totals split per customer.
            sqlCmd.CommandText = "SELECT  GInvID, InvName, GKalaID, KalaNo, KalaName, vahed1, GGroupID, GroupName, GroupCode, SUM(Quantityv1) AS Quantityv1, SUM(QFPrice) AS QFPrice, " +
                                 "        SUM(OtherCost) AS OtherCost, SUM(RowCostPrice) AS RowCostPrice, SUM(VAT) AS VAT, SUM(Discount) AS Discount, ISNULL(RadyabiNo, '') AS RadyabiNo, " +
                                 "        ISNULL(SefareshNo, '') AS SefareshNo, FaniNo, PeygiriNo, code1, name1, code2, name2, code3, name3, code4, name4, SubDetailName, SubDetailCode, code5, name5, code6, name6 " +
                                 "FROM   (SELECT ReceiptStockDate, Inv.GInvID, InvName, tblKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, Quantityv1, RowCostPrice," +
                                 "			    Quantityv1 * UnitPrice AS QFPrice, ISNULL(tblReceiptStockItem.OtherCost, 0) AS OtherCost, ISNULL(VATPrice, 0) AS VAT, tblKala.vahed1, " +
                                 "			    tblKala.GGroupID, dbo.KalaGroup.GroupName, dbo.KalaGroup.GroupCode, GCustID, FinalStatusCode, dbo.FinalStatus.Title, SubDetailName, " +
                                 "	            ReciveKindCode, SubDetailCode, FinancialYear, RadyabiNo, SefareshNo, tblKala.FaniNo, ISNULL(tblReceiptStockItem.DiscountPrice, 0) AS Discount, " +
                                 "	            tblKala.PeygiriNo, tblKala.code1, tblKala.name1, tblKala.code2, tblKala.name2, tblKala.code3, tblKala.name3, tblKala.code4, tblKala.name4," +
                                 "	            tblKala.code5, tblKala.name5, tblKala.code6, tblKala.name6 " +
                                 "			FROM  dbo.tblReceiptStock INNER JOIN " +
                                 " 	            dbo.FinalStatus ON FinalStatusCode = dbo.FinalStatus.Code INNER JOIN " +
                                 " 	            dbo.tblSubDetailGroup ON GCustID = dbo.tblSubDetailGroup.GSubDetailID INNER JOIN " +
                                 "			    dbo.tblReceiptStockItem ON tblReceiptStockItem.GReceiptStockID = tblReceiptStock.GReceiptStockID INNER JOIN " +
                                 "			    dbo.fun_Inv(@GuCode) AS Inv ON Inv.GInvID = tblReceiptStockItem.GInvID INNER JOIN " +
                                 " 	            dbo.View_KalaServiceWithGroup AS tblKala ON tblKala.GKalaID = tblReceiptStockItem.GKalaID INNER JOIN " +
                                 " 	            dbo.KalaGroup ON tblKala.GGroupID = dbo.KalaGroup.GGroupID " +
                                 "		WHERE GCustID = @GCustID OR @GCustID IS NULL) AS ASD " +
                                 "WHERE FinalStatusCode IN (" + finalStatusParameters + ") AND " +
                                 "	ReciveKindCode IN (" + reciveKindParameters + ") AND GInvID IN (" + gInvIDParameters + ") AND " +
                                 "	(ISNULL(SefareshNo, '') = @SefareshNo OR @SefareshNo = '') AND " +
                                 "	(ISNULL(RadyabiNo, '') = @RadyabiNo OR @RadyabiNo = '') And " +
                                 "	FinancialYear = @FinancialYear AND " +
                                 "	(ReceiptStockDate BETWEEN @FromDate AND @ToDate) " +
                                 "GROUP BY GKalaID, GInvID, InvName, KalaNo, KalaName, vahed1, GGroupID, GroupName, GroupCode, ISNULL(RadyabiNo, ''), " +
                                 "            ISNULL(SefareshNo, ''), FaniNo, PeygiriNo, code1, name1, code2, name2, code3, name3, code4, name4, code5, name5, code6, name6, " +
                                 "		    SubDetailName, SubDetailCode";

            // Guid.Empty becomes NULL, which turns the inner customer condition into "all
            // customers".
            if (GCustID == Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GCustID", DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@GCustID", GCustID);
            sqlCmd.Parameters.AddWithValue("@GuCode", GuCode);
            sqlCmd.Parameters.AddWithValue("@FromDate", FromDate);
            sqlCmd.Parameters.AddWithValue("@ToDate", ToDate);
            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCmd.Parameters.AddWithValue("@SefareshNo", SefareshNo);
            sqlCmd.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);

            IDataReader iDataReader = sqlCmd.ExecuteReader();
            var StockReceiptOrderByKalaReportCollection = new List<StockReceiptOrderByKalaReportModel>();
            // Each row goes through the shared mapper first; the two customer columns, which
            // SelectAll's query does not return, are then copied onto the model.
            while (iDataReader.Read())
            {
                var _StockReceiptOrderByKalaReport = ConvertDataRowToObject(iDataReader);
                // The customer columns are read with ToString, so a NULL code or name becomes an
                // empty string.
                _StockReceiptOrderByKalaReport.SubDetailCode = iDataReader["SubDetailCode"].ToString();
                _StockReceiptOrderByKalaReport.SubDetailName = iDataReader["SubDetailName"].ToString();
                StockReceiptOrderByKalaReportCollection.Add(_StockReceiptOrderByKalaReport);
            }
            iDataReader.Close();

            // The reader is already closed here, so the connection can be handed back to the
            // manager.
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return StockReceiptOrderByKalaReportCollection;
        }

        #endregion
    }
}
