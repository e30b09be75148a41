/*
 * Builds and runs a parameterized SQL report that sums ordered stock quantities per warehouse,
 * item, tracking number and order number, then maps each result row to a
 * StockOrderByKalaReportModel. SelectAll gets a command from DorsanexConnectionManager and splices
 * the placeholder lists made by AddListParameters into the IN clauses. It then binds the scalar
 * filters, reads every row through ConvertDataRowToObject, and hands the connection back to
 * CloseConnection in a finally block.
 */
using System;
using Inventory.Entity;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;
using System.Linq;

namespace Inventory.Data
{
    public sealed class StockOrderByKalaReportDAL
    {

        /// <summary>
        /// Reads columns by name. The Guid constructor and decimal.Parse work on ToString text, and
        /// a DBNull becomes an empty string, which they reject, so GInvID, GKalaID and Quantityv1
        /// must never be null.
        /// </summary>
        private static StockOrderByKalaReportModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            StockOrderByKalaReportModel objStockOrderByKalaReportModel = new StockOrderByKalaReportModel();
            objStockOrderByKalaReportModel.GInvID = new Guid(iDataReader["GInvID"].ToString());
            objStockOrderByKalaReportModel.InvName = iDataReader["InvName"].ToString();
            objStockOrderByKalaReportModel.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            objStockOrderByKalaReportModel.KalaNo = iDataReader["KalaNo"].ToString();
            objStockOrderByKalaReportModel.KalaName = iDataReader["KalaName"].ToString();
            objStockOrderByKalaReportModel.vahed1 = iDataReader["vahed1"].ToString();
            // GGroupID is the only nullable column checked here; on DBNull the model keeps its
            // default value.
            if (iDataReader["GGroupID"] != System.DBNull.Value) objStockOrderByKalaReportModel.GGroupID = new Guid(iDataReader["GGroupID"].ToString());
            // Quantityv1 holds the SUM over all order lines in the group, not a single line's
            // quantity.
            objStockOrderByKalaReportModel.Quantityv1 = decimal.Parse(iDataReader["Quantityv1"].ToString());
            objStockOrderByKalaReportModel.SefareshNo = iDataReader["SefareshNo"].ToString();
            objStockOrderByKalaReportModel.RadyabiNo = iDataReader["RadyabiNo"].ToString();
            objStockOrderByKalaReportModel.Code1 = iDataReader["Code1"].ToString();
            objStockOrderByKalaReportModel.Name1 = iDataReader["Name1"].ToString();
            objStockOrderByKalaReportModel.Code2 = iDataReader["Code2"].ToString();
            objStockOrderByKalaReportModel.Name2 = iDataReader["Name2"].ToString();
            objStockOrderByKalaReportModel.Code3 = iDataReader["Code3"].ToString();
            objStockOrderByKalaReportModel.Name3 = iDataReader["Name3"].ToString();
            objStockOrderByKalaReportModel.Code4 = iDataReader["Code4"].ToString();
            objStockOrderByKalaReportModel.Name4 = iDataReader["Name4"].ToString();
            objStockOrderByKalaReportModel.Code5 = iDataReader["Code5"].ToString();
            objStockOrderByKalaReportModel.Name5 = iDataReader["Name5"].ToString();
            objStockOrderByKalaReportModel.Code6 = iDataReader["Code6"].ToString();
            objStockOrderByKalaReportModel.Name6 = iDataReader["Name6"].ToString();
            objStockOrderByKalaReportModel.FaniNo = iDataReader["FaniNo"].ToString();
            objStockOrderByKalaReportModel.YektaIdentity = iDataReader["YektaIdentity"].ToString();
            objStockOrderByKalaReportModel.YektaVahed = iDataReader["YektaVahed"].ToString();
            objStockOrderByKalaReportModel.YektaName = iDataReader["YektaName"].ToString();
            objStockOrderByKalaReportModel.YektaDedicate = iDataReader["YektaDedicate"].ToString();
            objStockOrderByKalaReportModel.YektaDedicateName = iDataReader["YektaDedicateName"].ToString();

            return objStockOrderByKalaReportModel;
        }

        private static string AddListParameters(SqlCommand cmd, string prefix, string list)
        {
            List<string> parameterNames = new List<string>();
            if (!string.IsNullOrEmpty(list))
            {
                foreach (string item in list.Split(','))
                {
                    string value = item.Trim().Trim('\'').Trim();
                    if (value.Length == 0) continue;
                    // The index comes from the names already added, so the numbers stay
                    // consecutive when blank entries are skipped. The prefix keeps the three
                    // lists' names apart within one command.
                    string parameterName = "@" + prefix + parameterNames.Count;
                    cmd.Parameters.AddWithValue(parameterName, value);
                    parameterNames.Add(parameterName);
                }
            }
            // A null, empty or all-blank list yields "NULL", and IN (NULL) is never true, so such
            // a list makes the report return no rows.
            return parameterNames.Count == 0 ? "NULL" : string.Join(", ", parameterNames);
        }

        /// <summary>
        /// Guid.Empty for GCustID, GSubDetailID5 or GSubDetailID6 turns that filter off, and so
        /// does an empty SefareshNo or RadyabiNo. BETWEEN includes both FromDate and ToDate.
        /// </summary>
        public static List<StockOrderByKalaReportModel> SelectAll(
            Guid GCustID, string ListGInvID, string ListFinalStatus,
            string ListOrderKind, string FromDate, string ToDate,
            string FinancialYear, string SefareshNo, string RadyabiNo,
            Guid GSubDetailID5 = new Guid(), Guid GSubDetailID6 = new Guid(),
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager
                .ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // AddListParameters runs while this text is built, so the list parameters are already
            // on cmd before the scalar ones below. Lines are grouped with ISNULL on the order and
            // tracking numbers, so null and empty values merge into one row. OrderKindName is part
            // of the grouping, so one item can appear once per order kind. HAVING filters only on
            // columns in GROUP BY, and it applies after summing.
            cmd.CommandText =
    @"SELECT dbo.tblOrderStockItems.GInvID, dbo.tblInv.InvName, dbo.tblOrderStockItems.GKalaID, Kala.KalaNo, Kala.KalaName, Kala.vahed1, Kala.GGroupID, 
    SUM(dbo.tblOrderStockItems.Quantityv1) AS Quantityv1, ISNULL(dbo.tblOrderStockItems.RadyabiNo, '') AS RadyabiNo, ISNULL(dbo.tblOrderStockItems.SefareshNo, '') AS SefareshNo, 
    Kala.FaniNo, Kala.PeygiriNo, Kala.code1, Kala.name1, Kala.code2, Kala.name2, Kala.code3, Kala.name3, Kala.code4, Kala.name4, Kala.code5, Kala.name5, Kala.code6, Kala.name6, 
    Kala.YektaIdentity, Kala.YektaVahed, Kala.YektaName, Kala.YektaDedicate, Kala.YektaDedicateName, dbo.StockOrderKind.OrderKindName
FROM dbo.tblOrderStock INNER JOIN
    dbo.tblOrderStockItems ON dbo.tblOrderStock.GOrderStockID = dbo.tblOrderStockItems.GOrderStockID INNER JOIN
    dbo.View_KalaServiceWithGroup AS Kala ON dbo.tblOrderStockItems.GKalaID = Kala.GKalaID INNER JOIN
    dbo.tblInv ON dbo.tblOrderStockItems.GInvID = dbo.tblInv.GInvID INNER JOIN
    dbo.StockOrderKind ON dbo.tblOrderStock.OrderKindCode = dbo.StockOrderKind.OrderKindCode 
WHERE tblOrderStock.FinancialYear = @FinancialYear 
		AND
		tblOrderStock.FinalStatusCode IN (" + AddListParameters(cmd, "FinalStatus", ListFinalStatus) + @")
		AND
		tblOrderStock.OrderKindCode IN (" + AddListParameters(cmd, "OrderKind", ListOrderKind) + @")
		AND
		(tblOrderStock.GTafzilId = @GCustID OR @GCustID IS NULL)
		AND
		(tblOrderStock.OrderStockDate BETWEEN @FromDate AND @ToDate)
		AND
		(tblOrderStock.GTafzilId5 = @GSubDetailID5 OR @GSubDetailID5 IS NULL)
		AND
		(tblOrderStock.GTafzilId6 = @GSubDetailID6 OR @GSubDetailID6 IS NULL)
GROUP BY dbo.tblOrderStockItems.GInvID, dbo.tblInv.InvName, dbo.tblOrderStockItems.GKalaID, Kala.KalaNo, Kala.KalaName, Kala.vahed1, Kala.GGroupID, 
    ISNULL(dbo.tblOrderStockItems.RadyabiNo, ''), ISNULL(dbo.tblOrderStockItems.SefareshNo, ''), Kala.FaniNo, Kala.PeygiriNo, Kala.code1, 
    Kala.name1, Kala.code2, Kala.name2, Kala.code3, Kala.name3, Kala.code4, Kala.name4, dbo.StockOrderKind.OrderKindName, Kala.code5, Kala.name5, 
    Kala.code6, Kala.name6, Kala.YektaIdentity, Kala.YektaVahed, Kala.YektaName, Kala.YektaDedicate, Kala.YektaDedicateName
HAVING tblOrderStockItems.GInvID IN (" + AddListParameters(cmd, "GInvID", ListGInvID) + @")
	AND
	(ISNULL(tblOrderStockItems.SefareshNo, '') = @SefareshNo OR @SefareshNo = '')
	AND
	(ISNULL(tblOrderStockItems.RadyabiNo, '') = @RadyabiNo OR @RadyabiNo = '')";


            List<StockOrderByKalaReportModel> objStockOrderByKalaReportModelList = new List<StockOrderByKalaReportModel>();
            // Binding DBNull makes the "@GCustID IS NULL" branch true, so all customers match. The
            // two sub-detail IDs below follow the same rule.
            if (GCustID == new Guid()) cmd.Parameters.AddWithValue("@GCustID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GCustID", GCustID);
            if (GSubDetailID5 == new Guid()) cmd.Parameters.AddWithValue("@GSubDetailID5", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GSubDetailID5", GSubDetailID5);
            if (GSubDetailID6 == new Guid()) cmd.Parameters.AddWithValue("@GSubDetailID6", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GSubDetailID6", GSubDetailID6);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // An empty string matches every order number, because the "@SefareshNo = ''" branch is
            // true. RadyabiNo works the same way.
            cmd.Parameters.AddWithValue("@SefareshNo", SefareshNo);
            cmd.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
            try
            {
                using (IDataReader iDataReader = cmd.ExecuteReader())
                {
                    while (iDataReader.Read())
                        objStockOrderByKalaReportModelList.Add(ConvertDataRowToObject(iDataReader));
                }
            }
            finally
            {
                // Runs whether reading succeeds or throws, so the connection is always passed back
                // together with the caller's transaction.
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            // When no rows match, the list returned is empty, not null.
            return objStockOrderByKalaReportModelList;
        }
    }
}
