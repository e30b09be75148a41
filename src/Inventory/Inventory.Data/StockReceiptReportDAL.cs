/*
 * Builds stock receipt report rows by running SQL Server queries over receipt documents and items
 * and mapping each result row into StockReceiptReportModel or ReportBuyPriceModel objects. Every
 * public method gets a command from DorsanexConnectionManager, builds the SQL text, binds
 * parameters, reads every row and hands the connection and transaction back to the same helper.
 * Comma-separated filter strings are split once to build numbered placeholders inside the SQL text
 * and split again to bind the matching values. Because the two splits use the same input, the
 * placeholder names and the bound parameters line up.
 */
using Inventory.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Inventory.Data
{
    /// <summary>
    /// Stateless data access class: every member is static and no field is kept between calls, so
    /// each call builds, runs and releases its own command.
    /// </summary>
    public sealed class StockReceiptReportDAL : BaseData
    {

        #region Private Methods

        /// <summary>
        /// Maps the current reader row by column name, so it serves any query whose result set
        /// carries all these names, whatever the column order. Column lookups match code1 against
        /// Code1 because the reader's name lookup falls back to a case-insensitive match. NULL
        /// values come back as DBNull, whose ToString is empty, which the guarded fields below use
        /// to leave the property unset.
        /// </summary>
        private static StockReceiptReportModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var StockReceiptReport = new StockReceiptReportModel();

            // The empty-string test skips NULL keys, which appear when a LEFT OUTER JOIN (for
            // example on the product view in SelectAll) finds no match, and keeps new Guid from
            // throwing on an empty string.
            if (iDataReader["GReceiptStockID"].ToString() != string.Empty)
                StockReceiptReport.GReceiptStockID = new Guid(iDataReader["GReceiptStockID"].ToString());
            StockReceiptReport.ReceiptStockNo = iDataReader["ReceiptStockNo"].ToString();
            StockReceiptReport.ReceiptStockDate = iDataReader["ReceiptStockDate"].ToString();

            if (iDataReader["GInvID"].ToString() != string.Empty)
                StockReceiptReport.GInvID = new Guid(iDataReader["GInvID"].ToString());
            StockReceiptReport.InvName = (iDataReader["InvName"].ToString());

            if (iDataReader["GKalaID"].ToString() != string.Empty)
                StockReceiptReport.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            StockReceiptReport.KalaNo = (iDataReader["KalaNo"].ToString());
            StockReceiptReport.KalaName = (iDataReader["KalaName"].ToString());
            StockReceiptReport.vahed1 = (iDataReader["vahed1"].ToString());

            if (iDataReader["GGroupID"].ToString() != string.Empty)
                StockReceiptReport.GGroupID = new Guid(iDataReader["GGroupID"].ToString());
            StockReceiptReport.GroupCode = (iDataReader["GroupCode"].ToString());
            StockReceiptReport.GroupName = (iDataReader["GroupName"].ToString());
            if (iDataReader["Quantityv1"].ToString() != string.Empty)
                StockReceiptReport.Quantityv1 = decimal.Parse(iDataReader["Quantityv1"].ToString());
            if (iDataReader["UnitPrice"].ToString() != string.Empty)
                StockReceiptReport.UnitPrice = decimal.Parse(iDataReader["UnitPrice"].ToString());
            if (iDataReader["QFPrice"].ToString() != string.Empty)
                StockReceiptReport.QFPrice = decimal.Parse(iDataReader["QFPrice"].ToString());
            if (iDataReader["DiscountPrice"].ToString() != string.Empty)
                StockReceiptReport.DiscountPrice = decimal.Parse(iDataReader["DiscountPrice"].ToString());
            if (iDataReader["OtherCost"].ToString() != string.Empty)
                StockReceiptReport.OtherCost = decimal.Parse(iDataReader["OtherCost"].ToString());
            if (iDataReader["RowCostPrice"].ToString() != string.Empty)
                StockReceiptReport.RowCostPrice = decimal.Parse(iDataReader["RowCostPrice"].ToString());
            if (iDataReader["VAT"].ToString() != string.Empty)
                StockReceiptReport.VAT = decimal.Parse(iDataReader["VAT"].ToString());
            // GCustID, FinalStatusCode, CurrencyPrice and QFPriceArzi are parsed with no emptiness
            // check, so a NULL in any of them makes the parse throw a FormatException and the
            // whole read stops at that row.
            StockReceiptReport.GCustID = new Guid(iDataReader["GCustID"].ToString());
            StockReceiptReport.SubDetailName = (iDataReader["SubDetailName"].ToString());
            StockReceiptReport.SubDetailCode = (iDataReader["SubDetailCode"].ToString());
            StockReceiptReport.FinalStatusCode = byte.Parse(iDataReader["FinalStatusCode"].ToString());
            StockReceiptReport.Title = (iDataReader["Title"].ToString());
            StockReceiptReport.SefareshNo = (iDataReader["SefareshNo"].ToString());
            StockReceiptReport.RadyabiNo = (iDataReader["RadyabiNo"].ToString());
            StockReceiptReport.ReciveKindName = (iDataReader["ReciveKindName"].ToString());
            StockReceiptReport.Code1 = (iDataReader["Code1"].ToString());
            StockReceiptReport.Name1 = (iDataReader["Name1"].ToString());
            StockReceiptReport.Code2 = (iDataReader["Code2"].ToString());
            StockReceiptReport.Name2 = (iDataReader["Name2"].ToString());
            StockReceiptReport.Code3 = (iDataReader["Code3"].ToString());
            StockReceiptReport.Name3 = (iDataReader["Name3"].ToString());
            StockReceiptReport.Code4 = (iDataReader["Code4"].ToString());
            StockReceiptReport.Name4 = (iDataReader["Name4"].ToString());
            StockReceiptReport.Code5 = (iDataReader["Code5"].ToString());
            StockReceiptReport.Name5 = (iDataReader["Name5"].ToString());
            StockReceiptReport.Code6 = (iDataReader["Code6"].ToString());
            StockReceiptReport.Name6 = (iDataReader["Name6"].ToString());
            StockReceiptReport.FaniNo = (iDataReader["FaniNo"].ToString());
            StockReceiptReport.SecUnitName = (iDataReader["SecUnitName"].ToString());
            if (iDataReader["SecUnitQuantity"].ToString() != string.Empty)
                StockReceiptReport.SecUnitQuantity = decimal.Parse(iDataReader["SecUnitQuantity"].ToString());
            StockReceiptReport.Descript = (iDataReader["Descript"].ToString());
            StockReceiptReport.FromSerial = (iDataReader["FromSerial"].ToString());
            StockReceiptReport.ToSerial = (iDataReader["ToSerial"].ToString());
            StockReceiptReport.KalaLabel = iDataReader["KalaLabel"].ToString();
            StockReceiptReport.CurrencyTypeName = iDataReader["CurrencyTypeName"].ToString();
            // The return branch of SelectAll and the return branch of SelectAllBuy supply literal
            // zeros for these two columns, so their rows parse to 0 here.
            StockReceiptReport.CurrencyPrice = decimal.Parse(iDataReader["CurrencyPrice"].ToString());
            StockReceiptReport.QFPriceArzi = decimal.Parse(iDataReader["QFPriceArzi"].ToString());

            return StockReceiptReport;
        }

        /// <summary>
        /// Turns a comma-separated filter string into its non-empty values; a null or empty string
        /// gives an empty list, not an error.
        /// </summary>
        private static List<string> SplitList(string list)
        {
            var values = new List<string>();

            foreach (var item in (list ?? string.Empty).Split(','))
            {
                // Strips spaces, then single quotes, then spaces again, so a quoted SQL-style list
                // such as "'1', ' 2 ' ,3" yields 1, 2 and 3, and ",," adds nothing.
                var value = item.Trim().Trim('\'').Trim();
                if (value != string.Empty)
                    values.Add(value);
            }

            return values;
        }

        private static string ListParameterNames(string prefix, string list)
        {
            var values = SplitList(list);
            // With no values the clause becomes IN (NULL), which no row satisfies because a
            // comparison with NULL is never true, so an empty filter list returns no rows from
            // that query branch.
            if (values.Count == 0)
                return "NULL";

            var names = new List<string>();
            for (var index = 0; index < values.Count; index++)
                names.Add("@" + prefix + index);

            return string.Join(", ", names);
        }

        /// <summary>
        /// Binds the values from the same split under the same numbered names that
        /// ListParameterNames wrote into the SQL text; calling it with a different prefix or a
        /// different list string would leave placeholders unbound.
        /// </summary>
        private static void AddListParameters(SqlCommand command, string prefix, string list)
        {
            var values = SplitList(list);
            for (var index = 0; index < values.Count; index++)
                command.Parameters.AddWithValue("@" + prefix + index, values[index]);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs one receipt query per entry in the input list, matching that entry's product,
        /// warehouse, order number and tracking number, and concatenates all results in input
        /// order, so a repeated entry yields its rows twice. An empty input list runs no query and
        /// returns an empty list.
        /// </summary>
        public static List<StockReceiptReportModel> SelectAllByKalaID_New(List<StockReceiptOrderByKalaReportModel> LstStockReceiptOrderByKalaReport, Guid GuCode, int FinancialYear, string ListFinalStatus, string ListReciveKind, string FromDate, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The SQL text, including the IN placeholders for the status and receive-kind lists,
            // is built once before the loop and reused for every entry; only the parameter values
            // change per entry. An empty @SefareshNo or @RadyabiNo turns off that filter, and the
            // BETWEEN date range includes both ends.
            command.CommandText = $@"SELECT ReceiptStockID, Rs.GReceiptStockID, ReceiptStockNo, ReceiptStockDate, Inv.GInvID, Inv.InvName, Rsi.GKalaID, tblKala.KalaNo, 
	tblKala.KalaName, tblKala.vahed1, tblKala.GGroupID, GroupName, GroupCode, Quantityv1, UnitPrice, Descript, FromSerial, ToSerial,
	Quantityv1 * UnitPrice AS QFPrice, ISNULL(Rsi.OtherCost, 0) AS OtherCost, RowCostPrice, ISNULL(VATPrice, 0) AS VAT, GCustID, 
	FinalStatusCode, dbo.FinalStatus.Title, Sdtl.SubDetailName, Sdtl.SubDetailCode, ISNULL(RadyabiNo, '') AS RadyabiNo, 
	ISNULL(SefareshNo, '') AS SefareshNo, dbo.StockReciveKind.ReciveKindName, tblKala.FaniNo, tblKala.PeygiriNo, tblKala.code1, 
	tblKala.name1, tblKala.code2, tblKala.name2, tblKala.code3, tblKala.name3, tblKala.code4, tblKala.name4, tblKala.code5, tblKala.name5, 
	tblKala.code6, tblKala.name6, Su.SecUnitName, SecUnitQuantity, ISNULL(DiscountPrice, 0) AS DiscountPrice, tblKala.KalaLabel,
    isnull(ct.CurrencyTypeName, N'') as CurrencyTypeName, Rsi.CurrencyPrice, Rsi.CurrencyPrice * Rsi.Quantityv1 as QFPriceArzi
FROM dbo.tblReceiptStock AS Rs INNER JOIN 
    dbo.FinalStatus ON FinalStatusCode = dbo.FinalStatus.Code INNER JOIN
    dbo.tblSubDetailGroup AS Sdtl ON GCustID = Sdtl.GSubDetailID INNER JOIN
    dbo.StockReciveKind ON Rs.ReciveKindCode = dbo.StockReciveKind.ReciveKindCode INNER JOIN
	dbo.tblReceiptStockItem AS Rsi ON Rs.GReceiptStockID = Rsi.GReceiptStockID INNER JOIN
	dbo.fun_Inv(@GuCode) AS Inv ON Rsi.GInvId = Inv.GInvID INNER JOIN 
    dbo.View_KalaServiceWithGroup AS tblKala ON tblKala.GKalaID = Rsi.GKalaID LEFT OUTER JOIN 
    dbo.tblSecondaryUnits AS Su ON GKalaSecUnitID = Su.GSecUnitID LEFT OUTER JOIN 
    dbo.CurrencyType ct On Rs.GCurrencyTypeID = ct.GCurrencyTypeID
WHERE (Rsi.GKalaID = @GKalaID) AND 
    (Rs.FinancialYear = @FinancialYear) AND 
    (ISNULL(Rsi.SefareshNo, '') = @SefareshNo OR @SefareshNo = '') AND 
    (ISNULL(Rsi.RadyabiNo, '') = @RadyabiNo OR @RadyabiNo = '') AND
    Rs.ReceiptStockDate BETWEEN @FromDate AND @ToDate AND
    Rsi.GInvID = @GInvID AND 
    Rs.FinalStatusCode IN ({ListParameterNames("ListFinalStatus", ListFinalStatus)}) AND 
    Rs.ReciveKindCode IN ({ListParameterNames("ListReciveKind", ListReciveKind)})";

            var ListData = new List<StockReceiptReportModel>();

            // Each pass binds a full fresh parameter set, since the previous pass cleared the
            // collection.
            foreach (var StockReceiptOrderByKalaReport in LstStockReceiptOrderByKalaReport)
            {
                command.Parameters.AddWithValue("@GKalaID", StockReceiptOrderByKalaReport.GKalaID);
                command.Parameters.AddWithValue("@GInvID", StockReceiptOrderByKalaReport.GInvID);
                command.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                command.Parameters.AddWithValue("@SefareshNo", StockReceiptOrderByKalaReport.SefareshNo);
                command.Parameters.AddWithValue("@RadyabiNo", StockReceiptOrderByKalaReport.RadyabiNo);
                command.Parameters.AddWithValue("@FromDate", FromDate);
                command.Parameters.AddWithValue("@ToDate", ToDate);
                command.Parameters.AddWithValue("@GuCode", GuCode);
                AddListParameters(command, "ListFinalStatus", ListFinalStatus);
                AddListParameters(command, "ListReciveKind", ListReciveKind);

                // The reader has to be closed before the next pass calls ExecuteReader again on
                // the same connection, because a connection allows only one open reader unless
                // multiple active result sets are enabled.
                var iDataReader = command.ExecuteReader();

                while (iDataReader.Read())
                    ListData.Add(ConvertDataRowToObject(iDataReader));


                // Clearing here keeps the next pass from adding @GKalaID and the other names a
                // second time, which would make the command carry duplicate parameter names.
                command.Parameters.Clear();
                iDataReader.Close();
            }

            // The connection is handed back only once, after all entries are read, together with
            // the caller's transaction.
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

            return ListData;
        }


        /// <summary>
        /// Returns receipt items for the given warehouses, statuses, receive kinds, customer and
        /// date range. When BuyReturn is true it also appends purchase return order items with
        /// negated amounts, and the merged set is ordered by date. A default GCustID means any
        /// customer. FactKind tells the two sources apart: 1 marks a receipt row and 2 marks a
        /// return row.
        /// </summary>
        public static List<StockReceiptReportModel> SelectAll(string ListGInvID, Guid GCustID, Guid GuCode, string ListFinalStatus,
            string ListReciveKind, string FromDate, string ToDate, string FinancialYear, string SefareshNo, string RadyabiNo,
            bool BuyReturn, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The outer SELECT * wraps the union in the derived table BuyRet so that one ORDER BY
            // sorts receipts and returns together. ISNULL on ReciveKindCode lets receipts with no
            // kind match when 0 is in ListReciveKind.
            command.CommandText = $@"SELECT * FROM (
    SELECT Rs.GReceiptStockID, Rs.ReceiptStockNo, Rs.ReceiptStockDate, Inv.GInvID, Inv.InvName, Rsi.GKalaID, Kala.KalaNo, Kala.KalaName, Kala.vahed1, 
        Kala.GGroupID, GroupName, GroupCode, Rsi.Quantityv1, Rsi.UnitPrice, Descript, FromSerial, ToSerial, Rsi.Quantityv1 * Rsi.UnitPrice AS QFPrice, 
        ISNULL(Rsi.OtherCost, 0) AS OtherCost, ISNULL(Rsi.OtherCostVAT, 0) AS OtherCostVAT, ISNULL(Rsi.VATPrice, 0) AS VAT,	Rs.GCustID, Rs.FinalStatusCode, 
        Fs.Title, Cust.SubDetailName, Cust.SubDetailCode, Rsi.RadyabiNo, Rsi.SefareshNo, dbo.StockReciveKind.ReciveKindName, Kala.code1, Kala.name1, 
        Kala.code2, Kala.name2, Kala.code3, Kala.name3, Kala.code4, Kala.name4, Kala.code5, Kala.name5, Kala.code6, Kala.name6, Kala.FaniNo, Kala.PeygiriNo, 
        Su.SecUnitName, Rsi.SecUnitQuantity, ISNULL(Rsi.DiscountPrice, 0) AS DiscountPrice, RowCostPrice, 1 AS FactKind, Kala.KalaLabel, Rsi.BrokenAmount,
        Rsi.SumBroken, Rsi.BrokenDate, ISNULL(ct.CurrencyTypeName, N'') AS CurrencyTypeName, Rsi.CurrencyPrice, Rsi.CurrencyPrice * Rsi.Quantityv1 as QFPriceArzi,
	    Kala.YektaIdentity, Kala.YektaName, Kala.YektaDedicate, Kala.YektaDedicateName, Kala.YektaVahed, Sdtl5.SubDetailCode AS SubDetailCode5, 
		Sdtl5.SubDetailName AS SubDetailName5, Sdtl6.SubDetailCode AS SubDetailCode6, Sdtl6.SubDetailName AS SubDetailName6
    FROM dbo.tblReceiptStock AS Rs INNER JOIN 
	    dbo.FinalStatus AS Fs ON Fs.Code = Rs.FinalStatusCode INNER JOIN
        dbo.tblReceiptStockItem AS Rsi ON Rs.GReceiptStockID = Rsi.GReceiptStockID INNER JOIN
        dbo.tblSubDetailGroup AS Cust ON Rs.GCustID = Cust.GSubDetailID LEFT OUTER JOIN
        dbo.tblSubDetailGroup AS Sdtl5 ON Rs.GTafzil5Id = Sdtl5.GSubDetailID LEFT OUTER JOIN
        dbo.tblSubDetailGroup AS Sdtl6 ON Rs.GTafzil6Id = Sdtl6.GSubDetailID LEFT OUTER JOIN
        dbo.View_KalaServiceWithGroup AS Kala ON Kala.GKalaID = Rsi.GKalaID LEFT OUTER JOIN 
        dbo.StockReciveKind ON Rs.ReciveKindCode = dbo.StockReciveKind.ReciveKindCode INNER JOIN
        dbo.fun_Inv(@GuCode) AS Inv ON Rsi.GInvId = Inv.GInvID LEFT OUTER JOIN
        dbo.tblSecondaryUnits AS Su ON Rsi.GKalaSecUnitID = Su.GSecUnitID Left Outer Join 
	    dbo.CurrencyType ct On Rs.GCurrencyTypeID = ct.GCurrencyTypeID
    WHERE Inv.GInvID IN ({ListParameterNames("ListGInvID", ListGInvID)})
	    AND
	    ISNULL(Rs.ReciveKindCode, 0) IN ({ListParameterNames("ListReciveKind", ListReciveKind)})
	    AND
	    Rs.FinalStatusCode IN ({ListParameterNames("ListFinalStatus", ListFinalStatus)})
	    AND
	    Rs.FinancialYear = @FinancialYear
	    AND
	    (Rs.GCustID = @GCustID OR @GCustID IS NULL)
	    AND
	    (ISNULL(Rsi.SefareshNo, '') = @SefareshNo OR @SefareshNo = '')
	    AND
	    (ISNULL(Rsi.RadyabiNo, '') = @RadyabiNo OR @RadyabiNo = '')
	    AND
	    Rs.ReceiptStockDate BETWEEN @FromDate AND @ToDate";

            // The return branch is appended inside the still-open derived table, before the
            // closing parenthesis is added below.
            if (BuyReturn)
            {
                // In a UNION ALL the column names come from the first SELECT, so GOrderStockID
                // reads back as GReceiptStockID, OrderStockDate as ReceiptStockDate, GTafzilID as
                // GCustID, OrderKindName as ReciveKindName and KalaDescript as Descript. Quantity,
                // unit price, amount, VAT, secondary quantity and discount are negated. QFPrice is
                // computed as -1 * Quantityv1 * UnitPrice from the raw columns, so a return of 3
                // units at 100 gives Quantityv1 -3, UnitPrice -100 and QFPrice -300; multiplying
                // the two negated columns would give +300. This branch fixes OrderKindCode to 2
                // instead of using ListReciveKind, and it reuses the @ListGInvID placeholders,
                // which SQL Server allows a batch to reference more than once.
                command.CommandText += $@"
    UNION ALL
    SELECT Rs.GOrderStockID, Rs.OrderStockNo, Rs.OrderStockDate, Inv.GInvID, Inv.InvName, Rsi.GKalaID, Kala.KalaNo, Kala.KalaName, 
		Kala.vahed1, Kala.GGroupID, GroupName, GroupCode, -1 * Rsi.Quantityv1, -1 * Rsi.UnitPrice, KalaDescript, FromSerial, ToSerial,
		-1 * Rsi.Quantityv1 * Rsi.UnitPrice AS QFPrice, 0 AS OtherCost, 0 AS OtherCostVAT, -1 * ISNULL(Rsi.VATPrice, 0) AS VAT, 
		Rs.GTafzilID, Rs.FinalStatusCode, Fs.Title, Cust.SubDetailName, Cust.SubDetailCode, Rsi.RadyabiNo, Rsi.SefareshNo, 
		dbo.StockOrderKind.OrderKindName, Kala.code1, Kala.name1, Kala.code2, Kala.name2, Kala.code3, Kala.name3, 
		Kala.code4, Kala.name4, Kala.code5, Kala.name5, Kala.code6, Kala.name6, Kala.FaniNo, Kala.PeygiriNo, Su.SecUnitName, 
		-1 * Rsi.SecUnitQuantity, -1 * Rsi.DiscountPrice AS DiscountPrice, 0 AS RowCostPrice, 2 AS FactKind, Kala.KalaLabel, 0 AS BrokenAmount, 
		0 AS SumBroken, '' AS BrokenDate, N'' AS CurrencyTypeName, 0 AS CurrencyPrice, 0 AS QFPriceArzi,
		Kala.YektaIdentity, Kala.YektaName, Kala.YektaDedicate, Kala.YektaDedicateName, Kala.YektaVahed, Sdtl5.SubDetailCode AS SubDetailCode5, 
			Sdtl5.SubDetailName AS SubDetailName5, Sdtl6.SubDetailCode AS SubDetailCode6, Sdtl6.SubDetailName AS SubDetailName6
	FROM dbo.tblOrderStock AS Rs INNER JOIN 
		dbo.FinalStatus AS Fs ON Fs.Code = Rs.FinalStatusCode INNER JOIN
		dbo.tblOrderStockItems AS Rsi ON Rs.GOrderStockID = Rsi.GOrderStockID INNER JOIN
		dbo.tblSubDetailGroup AS Cust ON Rs.GTafzilID = Cust.GSubDetailID LEFT OUTER JOIN
        dbo.tblSubDetailGroup AS Sdtl5 ON Rs.GTafzilID5 = Sdtl5.GSubDetailID LEFT OUTER JOIN
        dbo.tblSubDetailGroup AS Sdtl6 ON Rs.GTafzilID6 = Sdtl6.GSubDetailID INNER JOIN
		dbo.View_KalaServiceWithGroup AS Kala ON Kala.GKalaID = Rsi.GKalaID LEFT OUTER JOIN 
		dbo.StockOrderKind ON Rs.OrderKindCode = dbo.StockOrderKind.OrderKindCode INNER JOIN
		dbo.fun_Inv(@GuCode) AS Inv ON Rsi.GInvId = Inv.GInvID LEFT OUTER JOIN
		dbo.tblSecondaryUnits AS Su ON Rsi.GKalaSecUnitID = Su.GSecUnitID 
    WHERE Inv.GInvID IN ({ListParameterNames("ListGInvID", ListGInvID)})
	    AND
	    Rs.OrderKindCode = 2
	    AND
	    Rs.FinalStatusCode IN ({ListParameterNames("ListFinalStatus", ListFinalStatus)})
	    AND
	    Rs.FinancialYear = @FinancialYear
	    AND
	    (Rs.GTafzilID = @GCustID OR @GCustID IS NULL)
	    AND
	    (ISNULL(Rsi.SefareshNo, '') = @SefareshNo OR @SefareshNo = '')
	    AND
	    (ISNULL(Rsi.RadyabiNo, '') = @RadyabiNo OR @RadyabiNo = '')
	    AND
	    Rs.OrderStockDate BETWEEN @FromDate AND @ToDate";
            }

            // Closes the derived table in both cases. ReceiptStockDate is the first branch's
            // column name, so return rows are sorted by their order date.
            command.CommandText += $@") AS BuyRet
ORDER BY ReceiptStockDate";

            // Passing DBNull for the default Guid makes the "@GCustID IS NULL" half of each
            // customer condition true, so no customer filter applies.
            if (GCustID != default(Guid))
                command.Parameters.AddWithValue("@GCustID", GCustID);
            else
                command.Parameters.AddWithValue("@GCustID", DBNull.Value);

            command.Parameters.AddWithValue("@GuCode", GuCode);
            command.Parameters.AddWithValue("@FromDate", FromDate);
            command.Parameters.AddWithValue("@ToDate", ToDate);
            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            command.Parameters.AddWithValue("@SefareshNo", SefareshNo);
            command.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
            // Each list is bound only once even when its placeholders appear in both union
            // branches, because the parameter names are the same in both.
            AddListParameters(command, "ListGInvID", ListGInvID);
            AddListParameters(command, "ListReciveKind", ListReciveKind);
            AddListParameters(command, "ListFinalStatus", ListFinalStatus);

            // The reader opens before the try block, so the finally block only runs once rows are
            // being read. From then on it closes both the reader and the connection even if a row
            // fails to parse.
            var Reader = command.ExecuteReader();
            var List = new List<StockReceiptReportModel>();

            try
            {
            while (Reader.Read())
            {
                var StockReceiptReport = ConvertDataRowToObject(Reader);

                // FactKind and OtherCostVAT exist only in this query's columns, so they are read
                // here instead of in ConvertDataRowToObject. OtherCostVAT is never NULL because of
                // its ISNULL in the receipt branch and its literal 0 in the return branch.
                StockReceiptReport.FactKind = int.Parse(Reader["FactKind"].ToString());
                StockReceiptReport.OtherCostVAT = decimal.Parse(Reader["OtherCostVAT"].ToString());

                // BrokenAmount and SumBroken come straight from receipt items without ISNULL, so
                // NULL is checked against DBNull and leaves the property unset. Return rows always
                // carry 0 for both.
                if (Reader["BrokenAmount"] != DBNull.Value)
                    StockReceiptReport.BrokenAmount = decimal.Parse(Reader["BrokenAmount"].ToString());
                if (Reader["SumBroken"] != DBNull.Value)
                    StockReceiptReport.SumBroken = decimal.Parse(Reader["SumBroken"].ToString());
                // Return rows carry an empty string here, and NULL receipt values also become
                // empty through ToString.
                StockReceiptReport.BrokenDate = Reader["BrokenDate"].ToString();

                StockReceiptReport.YektaDedicate = Reader["YektaDedicate"].ToString();
                StockReceiptReport.YektaDedicateName = Reader["YektaDedicateName"].ToString();
                StockReceiptReport.YektaIdentity = Reader["YektaIdentity"].ToString();
                StockReceiptReport.YektaName = Reader["YektaName"].ToString();
                StockReceiptReport.YektaVahed = Reader["YektaVahed"].ToString();

                StockReceiptReport.SubDetailCode5 = Reader["SubDetailCode5"].ToString();
                StockReceiptReport.SubDetailName5 = Reader["SubDetailName5"].ToString();
                StockReceiptReport.SubDetailCode6 = Reader["SubDetailCode6"].ToString();
                StockReceiptReport.SubDetailName6 = Reader["SubDetailName6"].ToString();

                List.Add(StockReceiptReport);
            }
            }
            finally
            {
                Reader.Close();
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
            return List;
        }


        /// <summary>
        /// Returns purchase receipts (receive kind 1) together with purchase return orders (order
        /// kind 2) for the given warehouses, customer, order number, tracking number and date
        /// range. Each row is labelled with a fixed kind name, and return quantities and amounts
        /// are negated. The filters work the same way as in SelectAll, but the order of rows is not
        /// fixed because the query has no ORDER BY.
        /// </summary>
        public static List<StockReceiptReportModel> SelectAllBuy(string ListGInvID, Guid GCustID, Guid GuCode, string FromDate, string ToDate, string FinancialYear, string SefareshNo, string RadyabiNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The second SELECT gives several columns no alias and ends with the literals N'', 0
            // and 0. They take their names from the first SELECT by position, so the column order
            // of the two branches must stay aligned for ConvertDataRowToObject to read return rows
            // correctly, for example the unnamed 0 becomes RowCostPrice. The currency name is
            // looked up by a scalar subquery that falls back to an empty string.
            command.CommandText = $@"SELECT N'خرید' AS ReciveKindName, Rs.GReceiptStockID, Rs.ReceiptStockNo, Rs.ReceiptStockDate, Inv.GInvID, Inv.InvName, 
    Rsi.GKalaID, Kala.KalaNo, Kala.KalaName, Kala.vahed1, Kala.GGroupID, GroupName, GroupCode, Rsi.Quantityv1, Rsi.UnitPrice, 
	Rsi.Quantityv1 * Rsi.UnitPrice AS QFPrice, ISNULL(Rsi.OtherCost, 0) AS OtherCost, ISNULL(Rsi.VATPrice, 0) AS VAT, Rs.GCustID, Rs.FinalStatusCode, 
	Fs.Title, Cust.SubDetailName, Cust.SubDetailCode, Rsi.RadyabiNo, Rsi.SefareshNo, Kala.code1, Kala.name1, Kala.code2, Kala.name2, Kala.code3, 
    Kala.name3, Kala.code4, Kala.name4, Kala.code5, Kala.name5, Kala.code6, Kala.name6, Kala.FaniNo, Kala.PeygiriNo, Su.SecUnitName, Rsi.SecUnitQuantity, 
    ISNULL(Rsi.DiscountPrice, 0) AS DiscountPrice, RowCostPrice, Descript, FromSerial, ToSerial, Kala.KalaLabel, ISNULL((SELECT CurrencyTypeName FROM CurrencyType WHERE GCurrencyTypeID = Rs.GCurrencyTypeID), N'') AS CurrencyTypeName, Rsi.CurrencyPrice, Rsi.CurrencyPrice * Rsi.Quantityv1 AS QFPriceArzi
FROM dbo.tblReceiptStock AS Rs INNER JOIN 
	dbo.FinalStatus AS Fs ON Fs.Code = Rs.FinalStatusCode INNER JOIN
    dbo.tblReceiptStockItem AS Rsi ON Rs.GReceiptStockID = Rsi.GReceiptStockID INNER JOIN
    dbo.tblSubDetailGroup AS Cust ON Rs.GCustID = Cust.GSubDetailID INNER JOIN
    dbo.View_KalaServiceWithGroup AS Kala ON Kala.GKalaID = Rsi.GKalaID LEFT OUTER JOIN 
    dbo.fun_Inv(@GuCode) AS Inv ON Rsi.GInvId = Inv.GInvID LEFT OUTER JOIN
    dbo.tblSecondaryUnits AS Su ON Rsi.GKalaSecUnitID = Su.GSecUnitID 
WHERE ReciveKindCode = 1 
    AND
    Inv.GInvID IN ({ListParameterNames("ListGInvID", ListGInvID)})
	AND
	Rs.FinancialYear = @FinancialYear
	AND
	(Rs.GCustID = @GCustID OR @GCustID IS NULL)
	AND
	(ISNULL(Rsi.SefareshNo, '') = @SefareshNo OR @SefareshNo = '')
	AND
	(ISNULL(Rsi.RadyabiNo, '') = @RadyabiNo OR @RadyabiNo = '')
	AND
	Rs.ReceiptStockDate BETWEEN @FromDate AND @ToDate
UNION ALL
SELECT N'برگشت از خرید' AS ReciveKindName, dbo.tblOrderStock.GOrderStockID, dbo.tblOrderStock.OrderStockNo, dbo.tblOrderStock.OrderStockDate,
	dbo.tblOrderStockItems.GInvID, Inv.InvName,dbo.tblOrderStockItems.GKalaID,tblkala.KalaNo,tblkala.KalaName,tblkala.vahed1,tblkala.GGroupID,dbo.KalaGroup.GroupName,
    dbo.KalaGroup.GroupCode,dbo.tblOrderStockItems.Quantityv1 * -1,dbo.tblOrderStockItems.UnitPrice * -1, dbo.tblOrderStockItems.Quantityv1 * dbo.tblOrderStockItems.UnitPrice * -1 AS QFPrice, 
	0 AS OtherCost,VATPrice * -1 AS VAT,dbo.tblOrderStock.GTafzilID AS GCustID, dbo.tblOrderStock.FinalStatusCode,dbo.FinalStatus.Title,dbo.tblSubDetailGroup.SubDetailName, 
	dbo.tblSubDetailGroup.SubDetailCode,dbo.tblOrderStockItems.RadyabiNo,dbo.tblOrderStockItems.SefareshNo, tblkala.code1, tblkala.name1, tblkala.code2, tblkala.name2, 
    tblkala.code3, tblkala.name3, tblkala.code4, tblkala.name4, tblkala.code5, tblkala.name5, tblkala.code6, tblkala.name6, tblkala.FaniNo, tblkala.PeygiriNo,
    dbo.tblSecondaryUnits.SecUnitName, dbo.tblOrderStockItems.SecUnitQuantity * -1, -1 * tblOrderStockItems.DiscountPrice, 0, Descript, FromSerial, ToSerial, tblkala.KalaLabel, N'', 0, 0
FROM  dbo.tblOrderStock INNER JOIN
        dbo.tblOrderStockItems ON dbo.tblOrderStock.GOrderStockID = dbo.tblOrderStockItems.GOrderStockID INNER JOIN
        dbo.View_KalaServiceWithGroup AS tblkala ON dbo.tblOrderStockItems.GKalaID = tblkala.GKalaID INNER JOIN
        dbo.KalaGroup ON tblkala.GGroupID = dbo.KalaGroup.GGroupID INNER JOIN
        dbo.fun_Inv(@GuCode) AS Inv ON dbo.tblOrderStockItems.GInvID = Inv.GInvID INNER JOIN
        dbo.FinalStatus ON dbo.tblOrderStock.FinalStatusCode = dbo.FinalStatus.Code INNER JOIN
        dbo.tblSubDetailGroup ON dbo.tblOrderStock.GTafzilID = dbo.tblSubDetailGroup.GSubDetailID LEFT OUTER JOIN
        dbo.tblSecondaryUnits ON dbo.tblOrderStockItems.GKalaSecUnitID = dbo.tblSecondaryUnits.GSecUnitID
WHERE OrderKindCode = 2
    AND
	dbo.tblOrderStockItems.GInvID IN ({ListParameterNames("ListGInvID", ListGInvID)})
	AND
	tblOrderStock.FinancialYear = @FinancialYear 
	AND
	(tblOrderStock.GTafzilId = @GCustID OR @GCustID IS NULL)
	AND
	(ISNULL(tblOrderStockItems.SefareshNo, '') = @SefareshNo OR @SefareshNo = '')
	AND
	(ISNULL(tblOrderStockItems.RadyabiNo, '') = @RadyabiNo OR @RadyabiNo = '')
	AND
	(tblOrderStock.OrderStockDate BETWEEN @FromDate AND @ToDate)";

            // Same convention as in SelectAll: the default Guid binds DBNull, which disables the
            // customer filter in both branches.
            if (GCustID != default(Guid))
                command.Parameters.AddWithValue("@GCustID", GCustID);
            else
                command.Parameters.AddWithValue("@GCustID", DBNull.Value);

            command.Parameters.AddWithValue("@GuCode", GuCode);
            command.Parameters.AddWithValue("@FromDate", FromDate);
            command.Parameters.AddWithValue("@ToDate", ToDate);
            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            command.Parameters.AddWithValue("@SefareshNo", SefareshNo);
            command.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
            AddListParameters(command, "ListGInvID", ListGInvID);

            var iDataReader = command.ExecuteReader();
            var ListData = new List<StockReceiptReportModel>();

            try
            {
                while (iDataReader.Read())
                    ListData.Add(ConvertDataRowToObject(iDataReader));
            }
            finally
            {
                iDataReader.Close();
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
            return ListData;
        }


        /// <summary>
        /// Lists every product in the groups assigned to user GuCode together with the details of
        /// its most recent positively priced receipt inside the date range and financial year.
        /// TotalPrice is the sum UnitPrice + OtherCost + DisCount.
        /// </summary>
        public static List<ReportBuyPriceModel> SelectAllBuyPrice(Guid GuCode, string FromDate, string ToDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The group IDs are first copied into the session temp table #KalaGroupUser and
            // dropped at the end of the batch. SELECT INTO returns no result set, so the reader's
            // first result set is the product query. OUTER APPLY with TOP 1 ordered by date
            // descending picks the latest receipt per product, keeping products that have no
            // matching receipt with NULL price columns. When several receipts share the latest
            // date, the ORDER BY does not decide which one TOP 1 returns.
            command.CommandText = @"SELECT GKalaGroupId INTO #KalaGroupUser FROM KalaGroupUser WHERE GuCode = @GuCode

SELECT Kala.GGroupID,GroupCode,GroupName,Kala.GkalaID,Kala.kalaNo,Kala.kalaName,Kala.Vahed1, Kala.code1, Kala.name1, Kala.code2, Kala.name2,
	Kala.code3, Kala.name3, Kala.code4, Kala.name4, Kala.code5, Kala.name5, Kala.code6, Kala.name6, Kala.FaniNo, Kala.PeygiriNo, 
	reclastbuy.UnitPrice, reclastbuy.ReceiptStockDate, reclastbuy.OtherCost, reclastbuy.DiscountPrice
FROM View_KalaServiceWithGroup AS Kala Outer Apply (
		SELECT TOP 1 item.UnitPrice, GKalaID, rec.ReceiptStockDate, item.OtherCost, item.DiscountPrice
		FROM tblReceiptStockItem item INNER JOIN tblReceiptStock rec On item.GReceiptStockID = rec.GReceiptStockID
		WHERE item.GKalaID = Kala.GKalaID 
			AND rec.ReceiptStockDate BETWEEN @FromDate AND @ToDate 
			AND FinancialYear = @FinancialYear
			AND UnitPrice > 0
		ORDER BY rec.ReceiptStockDate DESC ) reclastbuy
WHERE GGroupID IN (SELECT GKalaGroupId FROM #KalaGroupUser)

DROP TABLE #KalaGroupUser";

            command.Parameters.AddWithValue("@FromDate", FromDate);
            command.Parameters.AddWithValue("@ToDate", ToDate);
            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            command.Parameters.AddWithValue("@GuCode", GuCode);

            var iDataReader = command.ExecuteReader();
            var ListData = new List<ReportBuyPriceModel>();

            try
            {
            while (iDataReader.Read())
            {
                var Report = new ReportBuyPriceModel();

                // The query selects GkalaID with a lower-case k, which still matches here through
                // the reader's case-insensitive fallback. As in ConvertDataRowToObject, the
                // empty-string checks leave fields unset when the apply found no receipt.
                if (iDataReader["GGroupID"].ToString() != string.Empty)
                    Report.GGroupID = new Guid(iDataReader["GGroupID"].ToString());
                Report.GroupCode = iDataReader["GroupCode"].ToString();
                Report.GroupName = iDataReader["GroupName"].ToString();

                if (iDataReader["GKalaID"].ToString() != string.Empty)
                    Report.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
                Report.KalaNo = iDataReader["KalaNo"].ToString();
                Report.KalaName = iDataReader["KalaName"].ToString();
                Report.Vahed1 = iDataReader["Vahed1"].ToString();
                Report.FaniNo = iDataReader["FaniNo"].ToString();
                Report.PeygiriNo = iDataReader["PeygiriNo"].ToString();
                if (iDataReader["UnitPrice"].ToString() != string.Empty)
                    Report.UnitPrice = decimal.Parse(iDataReader["UnitPrice"].ToString());
                if (iDataReader["OtherCost"].ToString() != string.Empty)
                    Report.OtherCost = decimal.Parse(iDataReader["OtherCost"].ToString());
                if (iDataReader["DiscountPrice"].ToString() != string.Empty)
                    Report.DisCount = decimal.Parse(iDataReader["DiscountPrice"].ToString());
                // Adds the three parts as read, for example UnitPrice 100, OtherCost 5 and
                // DiscountPrice 10 give 115. For a product with no receipt, all three stay at
                // whatever value the model starts with.
                Report.TotalPrice = Report.UnitPrice + Report.OtherCost + Report.DisCount;
                Report.Code1 = (iDataReader["Code1"].ToString());
                Report.Code2 = (iDataReader["Code2"].ToString());
                Report.Code3 = (iDataReader["Code3"].ToString());
                Report.Code4 = (iDataReader["Code4"].ToString());
                Report.Code5 = (iDataReader["Code5"].ToString());
                Report.Code6 = (iDataReader["Code6"].ToString());
                Report.Name1 = (iDataReader["Name1"].ToString());
                Report.Name2 = (iDataReader["Name2"].ToString());
                Report.Name3 = (iDataReader["Name3"].ToString());
                Report.Name4 = (iDataReader["Name4"].ToString());
                Report.Name5 = (iDataReader["Name5"].ToString());
                Report.Name6 = (iDataReader["Name6"].ToString());

                ListData.Add(Report);
            }
            }
            finally
            {
                iDataReader.Close();
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
            return ListData;
        }

        #endregion
    }
}
