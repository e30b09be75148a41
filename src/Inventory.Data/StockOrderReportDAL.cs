/*
 * Builds stock-order report rows from SQL Server by composing parameterized queries over order
 * headers, order items, goods, inventories and sub-detail tables, then mapping each reader row
 * into a model list. Comma-separated filter lists are split once per use by SplitList, turned into
 * numbered parameter placeholders for an IN clause, and bound to values under the same numbered
 * names. Both report queries share ConvertDataRowToObject, so they must return every column it
 * reads; SelectAll adds four detail codes on top. Every query method gets its command from
 * DorsanexConnectionManager.ConfigureCommand and hands the connection back to CloseConnection
 * after the reader is closed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;


namespace Inventory.Data
{
    /// <summary>
    /// Stateless report data access: every member is static and each query method builds, runs and
    /// releases its own command.
    /// </summary>
    public sealed class StockOrderReportDAL : BaseData
    {
        /// <summary>
        /// Turns a list such as "'A', 'B'" into ["A", "B"] by splitting on commas, then trimming
        /// spaces, single quotes and spaces again on each item.
        /// </summary>
        private static string[] SplitList(string list)
        {
            // A null or empty list still yields one item, the empty string, so callers always get
            // at least one element.
            string[] items = (list ?? string.Empty).Split(',');
            // Items are rewritten in place in the array that Split returned.
            for (int index = 0; index < items.Length; index++)
                items[index] = items[index].Trim().Trim('\'').Trim();
            return items;
        }

        private static string BuildListParameterNames(string prefix, string list)
        {
            // Uses the same SplitList as AddListParameters, so the count and numbering of
            // placeholders always match the bound values.
            string[] items = SplitList(list);
            List<string> names = new List<string>();
            for (int index = 0; index < items.Length; index++)
                names.Add(prefix + index);
            return string.Join(", ", names);
        }

        /// <summary>
        /// Binds each split item as a parameter named prefix plus its index, matching the names
        /// emitted by BuildListParameterNames for the same prefix and list. Values are bound as
        /// strings even when the column holds a Guid or a code.
        /// </summary>
        private static void AddListParameters(SqlCommand sqlDoCommand, string prefix, string list)
        {
            string[] items = SplitList(list);
            for (int index = 0; index < items.Length; index++)
                sqlDoCommand.Parameters.AddWithValue(prefix + index, items[index]);
        }

        /// <summary>
        /// Maps the current reader row to a StockOrderReportModel. It reads only columns that both
        /// SelectAll and SelectAllByKalaID return, so a column added here must be added to both
        /// queries.
        /// </summary>
        private static StockOrderReportModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            StockOrderReportModel obj = new StockOrderReportModel();
            // Guid columns are set only when not DBNull, so a missing value leaves the model's
            // default. String columns are read with ToString, which gives an empty string for
            // DBNull.
            if(iDataReader["GOrderStockID"] != DBNull.Value)
                obj.GOrderStockID = new Guid(iDataReader["GOrderStockID"].ToString());
            obj.OrderStockNo = iDataReader["OrderStockNo"].ToString();
            obj.OrderStockDate = iDataReader["OrderStockDate"].ToString();

            if(iDataReader["GInvID"] != DBNull.Value)
                obj.GInvID = new Guid(iDataReader["GInvID"].ToString());
            obj.InvName = iDataReader["InvName"].ToString();

            if(iDataReader["GKalaID"] != DBNull.Value)
                obj.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            obj.KalaNo = iDataReader["KalaNo"].ToString();
            obj.KalaName = iDataReader["KalaName"].ToString();
            obj.vahed1 = iDataReader["vahed1"].ToString();

            if(iDataReader["GGroupID"] != DBNull.Value)
                obj.GGroupID = new Guid(iDataReader["GGroupID"].ToString());
            obj.GroupName = iDataReader["GroupName"].ToString();
            obj.GroupCode = iDataReader["GroupCode"].ToString();

            // Quantityv1 is parsed with no DBNull check, so the row must carry a value.
            obj.Quantityv1 = decimal.Parse(iDataReader["Quantityv1"].ToString());

            // The price columns come partly from SQL arithmetic: if any operand is NULL the
            // computed column is NULL, and the property keeps its default.
            if(iDataReader["UnitPrice"] != DBNull.Value)
                obj.UnitPrice = decimal.Parse(iDataReader["UnitPrice"].ToString());

            if(iDataReader["TotalPriceOfKala"] != DBNull.Value)
                obj.TotalPriceOfKala = decimal.Parse(iDataReader["TotalPriceOfKala"].ToString());

            if(iDataReader["DiscountPercent"] != DBNull.Value)
                obj.DiscountPercent = decimal.Parse(iDataReader["DiscountPercent"].ToString());

            if(iDataReader["DiscountPrice"] != DBNull.Value)
                obj.DiscountPrice = decimal.Parse(iDataReader["DiscountPrice"].ToString());

            if(iDataReader["VATPrice"] != DBNull.Value)
                obj.VATPrice = decimal.Parse(iDataReader["VATPrice"].ToString());

            // TotalPriceWithDiscount is Quantityv1 * UnitPrice - DiscountPrice in the query. For
            // example, 3 * 10 - 5 gives 25.
            if(iDataReader["TotalPriceWithDiscount"] != DBNull.Value)
                obj.TotalPriceWithDiscount = decimal.Parse(iDataReader["TotalPriceWithDiscount"].ToString());

            // TotalPrice adds VATPrice to the discounted total. For example, 3 * 10 - 5 + 2 gives
            // 27.
            if(iDataReader["TotalPrice"] != DBNull.Value)
                obj.TotalPrice = decimal.Parse(iDataReader["TotalPrice"].ToString());

            if(iDataReader["GCustID"] != DBNull.Value)
                obj.GCustID = new Guid(iDataReader["GCustID"].ToString());
            obj.SubDetailName = iDataReader["SubDetailName"].ToString();
            obj.SubDetailCode = iDataReader["SubDetailCode"].ToString();
            // FinalStatusCode comes from an inner join on FinalStatus and is parsed as a byte with
            // no DBNull check.
            obj.FinalStatusCode = byte.Parse(iDataReader["FinalStatusCode"].ToString());
            obj.Title = iDataReader["Title"].ToString();
            obj.SefareshNo = iDataReader["SefareshNo"].ToString();
            obj.RadyabiNo = iDataReader["RadyabiNo"].ToString();

            // The query column GTafzilID5 feeds the model property GSubDetailID5, and GTafzilID6
            // below feeds GSubDetailID6.
            if(iDataReader["GTafzilID5"] != DBNull.Value)
                obj.GSubDetailID5 = new Guid(iDataReader["GTafzilID5"].ToString());
            obj.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
            obj.SubDetailName5 = iDataReader["SubDetailName5"].ToString();

            if(iDataReader["GTafzilID6"] != DBNull.Value)
                obj.GSubDetailID6 = new Guid(iDataReader["GTafzilID6"].ToString());
            obj.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
            obj.SubDetailName6 = iDataReader["SubDetailName6"].ToString();

            obj.Code1 = iDataReader["Code1"].ToString();
            obj.Name1 = iDataReader["Name1"].ToString();
            obj.Code2 = iDataReader["Code2"].ToString();
            obj.Name2 = iDataReader["Name2"].ToString();
            obj.Code3 = iDataReader["Code3"].ToString();
            obj.Name3 = iDataReader["Name3"].ToString();
            obj.Code4 = iDataReader["Code4"].ToString();
            obj.Name4 = iDataReader["Name4"].ToString();
            obj.Code5 = iDataReader["Code5"].ToString();
            obj.Name5 = iDataReader["Name5"].ToString();
            obj.Code6 = iDataReader["Code6"].ToString();
            obj.Name6 = iDataReader["Name6"].ToString();
            obj.FaniNo = iDataReader["FaniNo"].ToString();
            obj.SecUnitName = iDataReader["SecUnitName"].ToString();
            // Prefixing "0" lets an empty or DBNull value parse as 0, while "2.5" becomes "02.5"
            // and still parses as 2.5.
            obj.SecUnitQuantity = decimal.Parse("0" + iDataReader["SecUnitQuantity"].ToString());
            obj.KalaDescript = iDataReader["KalaDescript"].ToString();
            obj.FromSerial = iDataReader["FromSerial"].ToString();
            obj.ToSerial = iDataReader["ToSerial"].ToString();
            obj.KalaLabel = iDataReader["KalaLabel"].ToString();
            return obj;
        }

        /// <summary>
        /// Returns order item rows filtered by inventories, final statuses and order kinds given as
        /// comma-separated lists, plus financial year and date range. Optional filters apply only
        /// when given: customer and the two sub-detail Guids are ignored when Guid.Empty, and order
        /// and tracking numbers are ignored when empty.
        /// </summary>
        public static List<StockOrderReportModel> SelectAll(Guid GCustID, string ListGInvID, string ListOrderKind, string ListFinalStatus,
                                                                string FromDate, string ToDate, int FinancialYear, string SefareshNo,
                                                                string RadyabiNo, Guid GSubDetailID5, Guid GSubDetailID6,
                                                                SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {          

            // Inner joins drop items whose goods, group, inventory, status or header sub-detail
            // has no match. Left joins keep the row and leave secondary unit, order kind, account
            // and detail codes NULL. Each IN list is expanded into numbered parameters, and a NULL
            // parameter or empty string disables its filter. ISNULL turns a NULL order or tracking
            // number into '', so a non-empty filter never matches those rows. BETWEEN compares the
            // date parameters against OrderStockDate inclusively at both ends.
            string sqlCommand = @"SELECT Ost.GOrderStockID, Ost.OrderStockNo, Ost.OrderStockDate, Osi.GInvId, dbo.tblInv.InvName, Osi.GKalaID, Kala.KalaNo, Kala.KalaName, Kala.vahed1, Kala.GGroupID, 
    Kg.GroupCode, Osi.Quantityv1, Osi.UnitPrice, Osi.DiscountPercent, Osi.DiscountPrice, Okn.OrderKindName, Osi.Quantityv1 * Osi.UnitPrice AS TotalPriceOfKala, Osi.VATPrice,
    Osi.Quantityv1 * Osi.UnitPrice - Osi.DiscountPrice AS TotalPriceWithDiscount, Osi.Quantityv1 * Osi.UnitPrice - Osi.DiscountPrice + Osi.VATPrice AS TotalPrice, Ost.GTafzilID AS GCustID, 
	Sdtl.SubDetailName, Sdtl.SubDetailCode, Ost.FinalStatusCode, FS.Title, Osi.RadyabiNo, Osi.SefareshNo, Ost.GTafzilID6, Ost.GTafzilID5, Sdtl5.SubDetailCode AS SubDetailCode5, Kg.GroupName, 
    Sdtl5.SubDetailName AS SubDetailName5, Sdtl6.SubDetailCode AS SubDetailCode6, Sdtl6.SubDetailName AS SubDetailName6, Okn.GOrderKindCode, Kala.code1, Kala.name1, 
	Kala.code2, Kala.name2, Kala.code3, Kala.name3, Kala.code4, Kala.name4, Kala.code5, Kala.name5, Kala.code6, Kala.name6, Kala.FaniNo, Kala.PeygiriNo, Su.SecUnitName, 
	Osi.SecUnitQuantity, Osi.KalaDescript, Osi.FromSerial, Osi.ToSerial, Kala.KalaLabel, Cd.AccCode AS DetailAccCode, Sdtld4.SubDetailCode AS DetailSubDetailCode,
	Sdtld5.SubDetailCode AS DetailSubDetailCode5, Sdtld6.SubDetailCode AS DetailSubDetailCode6
FROM dbo.tblOrderStock AS Ost INNER JOIN
    dbo.tblOrderStockItems AS Osi ON Ost.GOrderStockID = Osi.GOrderStockID INNER JOIN
    dbo.View_KalaServiceWithGroup AS kala ON Osi.GKalaID = kala.GKalaID INNER JOIN
    dbo.KalaGroup AS Kg ON kala.GGroupID = Kg.GGroupID INNER JOIN
    dbo.tblInv ON Osi.GInvId = dbo.tblInv.GInvID INNER JOIN
    dbo.FinalStatus AS FS ON Ost.FinalStatusCode = FS.Code INNER JOIN
    dbo.tblSubDetailGroup AS Sdtl ON Ost.GTafzilID = Sdtl.GSubDetailID LEFT OUTER JOIN
    dbo.tblSecondaryUnits AS Su ON Osi.GKalaSecUnitID = Su.GSecUnitID LEFT OUTER JOIN
    dbo.StockOrderKind AS Okn ON Ost.OrderKindCode = Okn.OrderKindCode LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS Sdtl6 ON Ost.GTafzilID6 = Sdtl6.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS Sdtl5 ON Ost.GTafzilID5 = Sdtl5.GSubDetailID LEFT OUTER JOIN
    dbo.tblCoding AS Cd ON Osi.GAccID = Cd.GAccID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS Sdtld4 ON Osi.GSubDetailID  = Sdtld4.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS Sdtld5 ON Osi.GSubDetailID5 = Sdtld5.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS Sdtld6 ON Osi.GSubDetailID6 = Sdtld6.GSubDetailID
WHERE 
	Osi.GInvID IN (" + BuildListParameterNames("@ListGInvID", ListGInvID) + @")
	AND
	Ost.FinalStatusCode IN (" + BuildListParameterNames("@ListFinalStatus", ListFinalStatus) + @")
	AND
	Ost.OrderKindCode IN (" + BuildListParameterNames("@ListOrderKind", ListOrderKind) + @")
	AND
	Ost.FinancialYear = @FinancialYear 
	AND
	(Ost.GTafzilId = @GCustID OR @GCustID IS NULL)
	AND
	(ISNULL(Osi.SefareshNo, '') = @SefareshNo OR @SefareshNo = '')
	AND
	(ISNULL(Osi.RadyabiNo, '') = @RadyabiNo OR @RadyabiNo = '')
	AND
	(Ost.OrderStockDate BETWEEN @FromDate AND @ToDate)
	AND
	(Ost.GTafzilId5 = @GSubDetailID5 OR @GSubDetailID5 IS NULL)
	AND
	(Ost.GTafzilId6 = @GSubDetailID6 OR @GSubDetailID6 IS NULL)";

            // ConfigureCommand receives the optional connection, transaction and database name.
            // The command text is set afterwards.
            SqlCommand sqlDoCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlDoCommand.CommandText = sqlCommand;
            // The list parameters must be bound under the same prefixes that were used to build
            // the IN clauses above.
            AddListParameters(sqlDoCommand, "@ListGInvID", ListGInvID);
            AddListParameters(sqlDoCommand, "@ListFinalStatus", ListFinalStatus);
            AddListParameters(sqlDoCommand, "@ListOrderKind", ListOrderKind);

            // Guid.Empty is turned into DBNull so that "@GCustID IS NULL" in the query holds and
            // the customer filter is skipped.
            if (GCustID == Guid.Empty)
                sqlDoCommand.Parameters.AddWithValue("@GCustID", DBNull.Value);
            else
                sqlDoCommand.Parameters.AddWithValue("@GCustID", GCustID);

            if (GSubDetailID5 == Guid.Empty)
                sqlDoCommand.Parameters.AddWithValue("@GSubDetailID5", DBNull.Value);
            else
                sqlDoCommand.Parameters.AddWithValue("@GSubDetailID5", GSubDetailID5);

            if (GSubDetailID6 == Guid.Empty)
                sqlDoCommand.Parameters.AddWithValue("@GSubDetailID6", DBNull.Value);
            else
                sqlDoCommand.Parameters.AddWithValue("@GSubDetailID6", GSubDetailID6);

            // From and to dates are bound as the strings received, with no conversion here.
            sqlDoCommand.Parameters.AddWithValue("@FromDate", FromDate);
            sqlDoCommand.Parameters.AddWithValue("@ToDate", ToDate);
            sqlDoCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // An empty string for either number disables its filter, because the query also
            // accepts the row when the parameter equals ''.
            sqlDoCommand.Parameters.AddWithValue("@SefareshNo", SefareshNo);
            sqlDoCommand.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
            

            // The reader is read to the end and closed before CloseConnection is called with the
            // command's connection.
            IDataReader dataReader = sqlDoCommand.ExecuteReader();
            List<StockOrderReportModel> stockOrderReportModelList = new List<StockOrderReportModel>();

            while (dataReader.Read())
            {
                // The detail account and sub-detail codes are read here, not in
                // ConvertDataRowToObject, because only this query selects them.
                StockOrderReportModel StockOrderReportEntity = ConvertDataRowToObject(dataReader);
                StockOrderReportEntity.DetailAccCode = dataReader["DetailAccCode"].ToString();
                StockOrderReportEntity.DetailSubDetailCode = dataReader["DetailSubDetailCode"].ToString();
                StockOrderReportEntity.DetailSubDetailCode5 = dataReader["DetailSubDetailCode5"].ToString();
                StockOrderReportEntity.DetailSubDetailCode6 = dataReader["DetailSubDetailCode6"].ToString();
                stockOrderReportModelList.Add(StockOrderReportEntity);
            }
            dataReader.Close();

            // Receives the transaction as well as the connection, so the outcome may depend on
            // whether the caller supplied a transaction.
            DorsanexConnectionManager.CloseConnection(sqlDoCommand.Connection, sqlTran);
            return stockOrderReportModelList;
        }

        /// <summary>
        /// Returns the order item rows for one goods item in one inventory, with the same optional
        /// order and tracking number and sub-detail filters as SelectAll. It takes a single final
        /// status, where 0 means any status.
        /// </summary>
        public static List<StockOrderReportModel> SelectAllByKalaID(Guid gKalaID, Guid GInvID, int FinancialYear,
                                                                        string SefareshNo, string RadyabiNo, byte FinalStatusCode,
                                                                        string ListOrderKind, string FromDate, string ToDate,
                                                                        Guid GSubDetailID5, Guid GSubDetailID6,SqlConnection sqlcon = null, 
                                                                        SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Uses the same joins as SelectAll without the order kind, account and item-level
            // sub-detail joins, so its rows carry no detail codes. GKalaID and GInvID are always
            // compared directly, so Guid.Empty matches only rows stored with that value.
            string sqlCommand = @"SELECT OS.GOrderStockID, OS.OrderStockNo, OS.OrderStockDate, OSI.GInvID, tblInv.InvName, OSI.GKalaID, Kala.KalaNo, Kala.KalaName, Kala.vahed1, Kala.GGroupID, KalaGroup.GroupName, 
	KalaGroup.GroupCode, OSI.Quantityv1, OSI.UnitPrice, OSI.DiscountPercent, OSI.DiscountPrice, OSI.Quantityv1 * OSI.UnitPrice AS TotalPriceOfKala, OSI.VATPrice, 
	OSI.Quantityv1 * OSI.UnitPrice - OSI.DiscountPrice AS TotalPriceWithDiscount, OSI.Quantityv1 * OSI.UnitPrice - OSI.DiscountPrice + OSI.VATPrice AS TotalPrice, 
	OS.GTafzilID AS GCustID, tblSubDetailGroup.SubDetailName, tblSubDetailGroup.SubDetailCode, OS.FinalStatusCode, FinalStatus.Title, OSI.RadyabiNo, OSI.SefareshNo, OS.GTafzilID6, 
	OS.GTafzilID5, tblSubDetailGroup_1.SubDetailCode AS SubDetailCode5, tblSubDetailGroup_1.SubDetailName AS SubDetailName5, Kala.FaniNo, Kala.PeygiriNo, Kala.code1, 
	Sdtl.SubDetailCode AS SubDetailCode6, Sdtl.SubDetailName AS SubDetailName6, Kala.name1, Kala.code2, Kala.name2, Kala.code3, Kala.name3, Kala.code4, Kala.name4, Kala.code5, 
	Kala.name5, Kala.code6, Kala.name6, OSI.SecUnitQuantity, tblSecondaryUnits.SecUnitName, OSI.KalaDescript, OSI.FromSerial, OSI.ToSerial, Kala.KalaLabel
FROM  tblOrderStock AS Os INNER JOIN
    tblOrderStockItems AS OSI ON OS.GOrderStockID = OSI.GOrderStockID INNER JOIN
    View_KalaServiceWithGroup AS Kala ON OSI.GKalaID = Kala.GKalaID INNER JOIN
    KalaGroup ON Kala.GGroupID = KalaGroup.GGroupID INNER JOIN
    tblInv ON OSI.GInvID = tblInv.GInvID INNER JOIN
    FinalStatus ON OS.FinalStatusCode = FinalStatus.Code INNER JOIN
    tblSubDetailGroup ON OS.GTafzilID = tblSubDetailGroup.GSubDetailID LEFT OUTER JOIN
    tblSecondaryUnits ON OSI.GKalaSecUnitID = tblSecondaryUnits.GSecUnitID LEFT OUTER JOIN
    tblSubDetailGroup AS Sdtl ON OS.GTafzilID6 = Sdtl.GSubDetailID LEFT OUTER JOIN
    tblSubDetailGroup AS tblSubDetailGroup_1 ON OS.GTafzilID5 = tblSubDetailGroup_1.GSubDetailID
WHERE (OSI.GKalaID = @GKalaID) AND
    (OSI.GInvID = @GInvID) AND
    (OS.FinancialYear = @FinancialYear) AND
	(OS.OrderKindCode IN (" + BuildListParameterNames("@ListOrderKind", ListOrderKind) + @")) AND
	(ISNULL(OSI.SefareshNo, '') = @SefareshNo OR @SefareshNo = '') AND 
	(ISNULL(OSI.RadyabiNo, '') = @RadyabiNo OR @RadyabiNo = '') AND
	(OS.FinalStatusCode = @FinalStatusCode OR @FinalStatusCode = 0) AND
	(OS.OrderStockDate BETWEEN @FromDate AND @ToDate) AND
	(OS.GTafzilId5 = @GSubDetailID5 OR @GSubDetailID5 IS NULL) AND
	(OS.GTafzilId6 = @GSubDetailID6 OR @GSubDetailID6 IS NULL)";

            SqlCommand sqlDoCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlDoCommand.CommandText = sqlCommand;
            // Only the order kinds are a list here. Goods and inventory are single bound values.
            AddListParameters(sqlDoCommand, "@ListOrderKind", ListOrderKind);
            sqlDoCommand.Parameters.AddWithValue("@GKalaID", gKalaID);
            sqlDoCommand.Parameters.AddWithValue("@GInvID", GInvID);

            if (GSubDetailID5 == Guid.Empty)
                sqlDoCommand.Parameters.AddWithValue("@GSubDetailID5", DBNull.Value);
            else
                sqlDoCommand.Parameters.AddWithValue("@GSubDetailID5", GSubDetailID5);

            if (GSubDetailID6 == Guid.Empty)
                sqlDoCommand.Parameters.AddWithValue("@GSubDetailID6", DBNull.Value);
            else
                sqlDoCommand.Parameters.AddWithValue("@GSubDetailID6", GSubDetailID6);           

            sqlDoCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlDoCommand.Parameters.AddWithValue("@SefareshNo", SefareshNo);
            sqlDoCommand.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
            // Bound as a byte, so passing 0 satisfies "@FinalStatusCode = 0" and leaves status
            // unfiltered.
            sqlDoCommand.Parameters.AddWithValue("@FinalStatusCode", FinalStatusCode);
            sqlDoCommand.Parameters.AddWithValue("@FromDate", FromDate);
            sqlDoCommand.Parameters.AddWithValue("@ToDate", ToDate);

            IDataReader dataReader = sqlDoCommand.ExecuteReader();
            List<StockOrderReportModel> stockOrderReportModelList = new List<StockOrderReportModel>();

            while (dataReader.Read())
                stockOrderReportModelList.Add(ConvertDataRowToObject(dataReader));
            dataReader.Close();

            DorsanexConnectionManager.CloseConnection(sqlDoCommand.Connection, sqlTran);
            return stockOrderReportModelList;
        }

        /// <summary>
        /// Runs the OrderStockSelectAllApproved stored procedure for an inventory, date range and
        /// financial year. It maps each row to a PhisicalMojodiEntity holding the NotApprove,
        /// PhisicalMojodi, RealMojodi and Approved quantities per goods item.
        /// </summary>
        public static List<PhisicalMojodiEntity> SelectAllApproved(Guid GInvID, string FromDate, string ToDate,
                                                                        int FinancialYear, SqlConnection sqlcon = null, 
                                                                        SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlDoCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // CommandType is set to StoredProcedure, so the text is treated as the procedure name
            // and the parameters are passed by name.
            sqlDoCommand.CommandText = "[dbo].[OrderStockSelectAllApproved]";
            sqlDoCommand.CommandType = CommandType.StoredProcedure;

            // Guid.Empty is sent as DBNull rather than as an all-zero Guid.
            if (GInvID == Guid.Empty)
                sqlDoCommand.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                sqlDoCommand.Parameters.AddWithValue("@GInvID", GInvID);            

            sqlDoCommand.Parameters.AddWithValue("@FromDate", FromDate);
            sqlDoCommand.Parameters.AddWithValue("@ToDate", ToDate);
            sqlDoCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            IDataReader dataReader = sqlDoCommand.ExecuteReader();
            List<PhisicalMojodiEntity> PhisicalMojodiList = new List<PhisicalMojodiEntity>();
            while (dataReader.Read())
            {
                PhisicalMojodiEntity obj = new PhisicalMojodiEntity();
                // Every column in this mapping is read without a DBNull check: the Guids and the
                // four quantities must be non-null, or the Guid or decimal parse throws.
                obj.GInvID = new Guid(dataReader["GInvID"].ToString());
                obj.GKalaID = new Guid(dataReader["GKalaID"].ToString());
                obj.GroupCode = dataReader["GroupCode"].ToString();
                obj.GroupName = dataReader["GroupName"].ToString();
                obj.InvName = dataReader["InvName"].ToString();
                obj.KalaName = dataReader["KalaName"].ToString();
                obj.KalaNo = dataReader["KalaNo"].ToString();
                obj.vahed1 = dataReader["vahed1"].ToString();
                obj.NotApprove = decimal.Parse(dataReader["NotApprove"].ToString());
                obj.PhisicalMojodi = decimal.Parse(dataReader["PhisicalMojodi"].ToString());
                obj.RealMojodi = decimal.Parse(dataReader["RealMojodi"].ToString());
                obj.Approved = decimal.Parse(dataReader["Approved"].ToString());
                PhisicalMojodiList.Add(obj);
            }
            dataReader.Close();

            DorsanexConnectionManager.CloseConnection(sqlDoCommand.Connection, sqlTran);
            return PhisicalMojodiList;
        }
    }
}
