/*
 * Prices stock movement rows held in [Calc].SanadKala and reads them back for negative-balance
 * reports and accounting lines, all through parameterised SQL on a command each method gets from
 * ConfigureCommand and usually hands back to CloseConnection together with the caller's
 * transaction. SelectOperDateList lists a period's distinct dates, SelectOperationByDate loads one
 * date's rows in FILO order, and UpdateUnitPrice prices one row. UpdateUnitPrice's running-average
 * query reads TotalPrice values already written for earlier rows of the same GKalaID and GInvID,
 * so rows on earlier dates must be priced first for their values to count. The methods for
 * assemblies, Montaj, Production, PinpProduct, GetKalaFromPymankar and transfer receipts compute a
 * balance for each consumed row, call UpdateUnitPrice on those rows, and then roll the resulting
 * totals up into the product rows. The class keeps no state of its own; everything shared lives in
 * the database tables.
 */
#region using

using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;
using System.Data;
using DORSANEX.CommonLibrary;

#endregion

namespace Inventory.Data
{
    /// <summary>
    /// Holds only static methods and no fields, so separate calls share nothing except the
    /// connection, transaction and database name the caller passes in. Most methods follow one
    /// pattern: get a command from ConfigureCommand, bind parameters with AddWithValue, open the
    /// connection only if it is closed, run the SQL, close any reader, then call CloseConnection.
    /// The methods that return an IDataReader skip the last two steps and leave both the reader and
    /// the connection to the caller.
    /// </summary>
    public sealed class CalculateCostDAL
    {
        /// <summary>
        /// Returns each distinct OperDate of [Calc].SanadKala rows within the range and financial
        /// year, in ascending order, or an empty list when none match. Dates are strings, so
        /// BETWEEN and ORDER BY compare them character by character. They follow calendar order
        /// only when every date has the same fixed, zero-padded layout.
        /// </summary>
        public static List<string> SelectOperDateList(string fromDate, string toDate, int FinancialYear, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = "SELECT DISTINCT OperDate FROM [Calc].SanadKala " +
                " WHERE OperDate BETWEEN @FromDate AND @ToDate AND FinancialYear = @FinancialYear" +
                " ORDER BY OperDate";
            sqlCommand.Parameters.AddWithValue("@FromDate", fromDate);
            sqlCommand.Parameters.AddWithValue("@ToDate", toDate);
            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            // Opening the connection only when it is closed lets a caller pass in one that is
            // already open, for example one enlisted in sqlTran, and keep using it across several
            // of these methods.
            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            IDataReader dr = sqlCommand.ExecuteReader();

            List<string> result = new List<string>();

            while (dr.Read())
                result.Add(dr["OperDate"].ToString());

            // The reader must be closed before anything else runs on this connection. SqlClient
            // allows only one open reader per connection unless multiple active result sets are
            // enabled.
            dr.Close();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return result;
        }

        /// <summary>
        /// Loads every row of one date that the pricing loop handles, joined to the tblKala and
        /// tblInv names, as SanadKalaPricingEntity objects ready for UpdateUnitPrice. OperKind 144,
        /// 136 and 132 rows are left out, and OperKind 140 rows are kept only for codes 1 and 2.
        /// OrderSadere widens which OperKind 133 and 134 rows pass.
        /// </summary>
        public static List<SanadKalaPricingEntity> SelectOperationByDate(string date, int FinancialYear, bool OrderSadere, bool SefRad, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Resh and OrderSadereWhere are spliced into the SQL text below. With OrderSadere
            // false the filters read 'OperKindCode IN (6, 99)' for OperKind 133 and '(OperKind =
            // 134 AND OperKindCode <> 10)'. With OrderSadere true they read 'IN (6, 99, 10)' and
            // '(OperKind = 134 )', so every OperKind 134 row passes.
            string Resh = " AND OperKindCode <> 10";
            string OrderSadereWhere = "";

            if (OrderSadere)
            {
                OrderSadereWhere = ", 10";
                Resh = "";
            }

            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The outer query drops any operation whose GOperId is a tblReceiptStock row with
            // ReciveKindCode 99 and FinalStatusCode 6. Rows sort by FILO, then by OperNo cast to
            // int for FILO 4, 6, 7, 8, 11 and 15, so OperNo must be numeric on those rows or the
            // cast fails. For other FILO values the second key equals FILO, so rows sharing a FILO
            // come back in no set order. The second UNION branch builds rows from Production with
            // OperKind 150, FILO 5 and a new GUID per row, using RealAmount in place of Amount
            // when it is not NULL.
            sqlCommand.CommandText = "SELECT GSanadKalaID, OperKind, OperKindCode, GOperID, GKalaID, GInvID, FILO, OperNo, SefareshNo, RadyabiNo, " +
                "KalaNo, KalaName, InvName, OperKindName, Descript, Varede, Sadere " + 
                "FROM (" + 
	                "SELECT GSanadKalaID, OperKind, OperKindCode, GOperID, SK.GKalaID, SK.GInvID, FILO, OperNo, SefareshNo, RadyabiNo, " +
	                "KalaNo, KalaName, InvName, OperKindName, Descript, Varede, Sadere " +
                    "FROM [Calc].SanadKala AS SK INNER JOIN " +
                    "tblKala ON SK.GKalaID = tblKala.GKalaID INNER JOIN " +
                    "tblInv ON SK.GInvID = tblInv.GInvID " +
	                "WHERE (OperKind <> 144) AND (OperKind <> 136) AND (OperKind <> 132) AND " +
                      "(OperKind <> 133 OR (OperKind = 133 AND OperKindCode IN (6, 99" + OrderSadereWhere + "))) AND " +
		                "(OperKind <> 134 OR (OperKind = 134 " + Resh + ")) AND (OperDate = @OperDate) AND " +
                        "(OperKind <> 140 OR (OperKind = 140 AND OperKindCode IN (1, 2))) " +

	                "UNION ALL " +
	
	                "SELECT NEWID() AS GSanadKalaID, 150 AS OperKind, 1 AS OperKindCode, GProductionId AS GOperID, GProductId, Production.GInvID, 5 AS FILO, ProductionNo, SefareshNo, RadyabiNo, " +
	                "KalaNo, KalaName, InvName, N'تولید', N'' AS Descript, ISNULL(RealAmount, Production.Amount) AS Varede, 0 AS Sadere " +
	                "FROM Production INNER JOIN " +
	                "tblKala ON Production.GProductId = tblKala.GKalaID INNER JOIN " +
	                "tblInv ON Production.GInvID = tblInv.GInvID  " +
	                "WHERE dbo.DateMDToSHD2(ProductionDate) = @OperDate AND " +
		                "GProductId NOT IN (SELECT GKalaId FROM tblKala)" +

                ") AS MDN " +
                "WHERE GOperId NOT IN (SELECT GReceiptStockID FROM tblReceiptStock WHERE ReciveKindCode = 99 AND FinalStatusCode = 6) " +
                "ORDER BY FILO, CASE WHEN FILO IN (4, 6, 7, 8, 11, 15) THEN CAST(OperNo AS INT) ELSE FILO END";

            // One parameter serves both branches: it is compared with OperDate directly and with
            // dbo.DateMDToSHD2(ProductionDate). The caller's string must therefore use the format
            // that function returns.
            sqlCommand.Parameters.AddWithValue("@OperDate", date);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            IDataReader dr = sqlCommand.ExecuteReader();

            List<SanadKalaPricingEntity> result = new List<SanadKalaPricingEntity>();

            // If any parse below throws, the catch closes the reader and rethrows with 'throw;',
            // which keeps the original stack trace and frees the connection for another command.
            try
            {
                while (dr.Read())
                {
                    SanadKalaPricingEntity ent = new SanadKalaPricingEntity();
                    // Each identifier is rebuilt from its text form. A NULL column becomes an
                    // empty string, so the Guid constructor throws and the whole read is
                    // abandoned.
                    ent.GSanadKalaID = new Guid(dr["GSanadKalaID"].ToString());
                    ent.GKalaID = new Guid(dr["GKalaID"].ToString());
                    ent.GInvID = new Guid(dr["GInvID"].ToString());
                    ent.GOperID = new Guid(dr["GOperID"].ToString());
                    ent.Filo = int.Parse(dr["Filo"].ToString());
                    // OperKind and OperKindCode are parsed as byte, so any value outside 0 to 255
                    // throws OverflowException.
                    ent.OperKind = byte.Parse(dr["OperKind"].ToString());
                    ent.OperKindCode = byte.Parse(dr["OperKindCode"].ToString());
                    ent.OperNo = dr["OperNo"].ToString();
                    ent.SefareshNo = dr["SefareshNo"].ToString();
                    ent.RadyabiNo = dr["RadyabiNo"].ToString();
                    ent.KalaNo = dr["KalaNo"].ToString();
                    ent.KalaName = dr["KalaName"].ToString();
                    ent.InvName = dr["InvName"].ToString();
                    ent.OperKindName = dr["OperKindName"].ToString();
                    ent.Descript = dr["Descript"].ToString();
                    ent.Varede = decimal.Parse(dr["Varede"].ToString());
                    ent.Sadere = decimal.Parse(dr["Sadere"].ToString());
                    // Quantity is Varede plus Sadere, the same expression UpdateUnitPrice's UPDATE
                    // statements compare against in (Varede + Sadere) = @Quantity. The two must be
                    // computed alike, or the row is not found when it is written back. A row with
                    // Varede 5 and Sadere 0 gets Quantity 5.
                    ent.Quantity = ent.Varede + ent.Sadere;
                    // A non-zero KRemain keeps UpdateUnitPrice's whole-balance rule from firing
                    // through its KRemain == 0 test. The rule can still fire when the remaining
                    // amount equals Quantity.
                    ent.KRemain = 1;
                    result.Add(ent);
                }

                dr.Close();
            }
            catch
            {
                dr.Close();
                throw;
            }

            return result;
        }

        /// <summary>
        /// Looks up GFromInvID on the tblTransfer row whose GTransferID equals the given id.
        /// Returns Guid.Empty when no row matches, because ExecuteScalar then returns null.
        /// </summary>
        public static Guid SelectSInv(Guid gID, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = "SELECT GFromInvID FROM dbo.tblTransfer WHERE GTransferID = @GOperID";

            sqlCommand.Parameters.AddWithValue("@GOperID", gID);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            object result = sqlCommand.ExecuteScalar();

            Guid output = Guid.Empty;
            if (result != null)

                output = new Guid(result.ToString());

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return output;
        }

        /// <summary>
        /// Looks up the GInvId stored on the SendKalaToPymankarDetail row for one operation and
        /// GKalaID. Returns Guid.Empty when no row matches; when several rows match, ExecuteScalar
        /// takes the first column of the first one.
        /// </summary>
        public static Guid SelectBSInv(Guid GOperId, Guid GKalaId, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = "SELECT GInvId FROM dbo.SendKalaToPymankarDetail WHERE GSendKalaToPymankarID = @GOperId AND GkalaID = @GkalaID";

            sqlCommand.Parameters.AddWithValue("@GOperID", GOperId);
            sqlCommand.Parameters.AddWithValue("@GKalaId", GKalaId);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            object result = sqlCommand.ExecuteScalar();

            Guid output = Guid.Empty;
            if (result != null)

                output = new Guid(result.ToString());

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return output;
        }

        /// <summary>
        /// Prices one movement row and writes the result. The local named UnitPrice holds the total
        /// for the whole Quantity, not a per-unit figure; per-unit values are derived as UnitPrice
        /// / Quantity when writing. The total comes from the running average of earlier stock. When
        /// that yields nothing usable, a chain of fallbacks follows: the latest earlier per-unit
        /// price, three wider searches for OperKind 133 code 6, then KalaStandardPrice. The method
        /// updates the [Calc].SanadKala row, plus the matching KalaAssembly or Montaj detail row
        /// for OperKind 140 or 141. The returned ErrorEntity is empty unless every source failed.
        /// </summary>
        public static ErrorEntity UpdateUnitPrice(Guid GSanadKalaId, Guid GKalaID, Guid GInvID, int FinancialYear, 
            string OperDate, Guid GOperID, int OperKind, int Filo, int OperKindCode, 
            bool SimplePricing, bool SefRad, string SefareshNo, string RadyabiNo,
            decimal Quantity, string Descript, decimal KRemain, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Stays an empty entity unless the last fallback finds no price and reads the names
            // that describe the row. The row is written with a zero price either way.
            ErrorEntity UnitPriceNotFound = new ErrorEntity();
            decimal Remain = 0, RemainPrice = 0, UnitPrice = 0;

            string SefRadWhere = "";

            // SefRadWhere is appended to every query built below. The matching @SefareshNo and
            // @RadyabiNo parameters are added only when SefRad is true, which keeps the SQL text
            // and the parameters in step.
            if (SefRad)
                SefRadWhere = @"
        AND SefareshNo = @SefareshNo AND RadyabiNo = @RadyabiNo";

            // Default query: sums rows of the same GKalaID, GInvID and year, excluding this row
            // itself. Rows on earlier dates always count. Rows on the same date count only when
            // they belong to another operation, have Varede above zero, and are either already
            // priced or are OperKind 133 with a code other than 6, OperKind 136, or OperKind 135.
            // RemainPrice is Sum(TotalPrice * Vred) minus Sum(TotalPrice * Sder), and RemainAmount
            // is Sum(Varede) minus Sum(Sadere). TotalPrice is whatever earlier writes left, so the
            // result depends on earlier rows being priced first.
            string SelectRemain = @"SELECT ISNULL(Sum(TotalPrice * Vred), 0) - ISNULL(Sum(TotalPrice * Sder), 0) AS RemainPrice, ISNULL(Sum(Varede), 0) - ISNULL(Sum(Sadere), 0) AS RemainAmount
FROM [Calc].SanadKala 
WHERE GSanadKalaId <> @GSanadKalaId AND FinancialYear = @FinancialYear AND GKalaID = @GKalaID AND GInvID = @GInvID AND 
    (OperDate < @OperDate OR (OperDate = @OperDate AND GOperID <> @GOperID AND Varede > 0 AND
	(TotalPrice > 0 OR (OperKind = 133 AND OperKindCode <> 6) OR (Varede > 0 AND OperKind = 136) OR (Varede > 0 AND OperKind = 135)))) " + SefRadWhere;


            // SimplePricing swaps in a query that ignores dates and this row. It sums TotalPrice
            // and Varede over the whole year for rows with Filo below 10, TotalPrice above zero
            // and OperKind 132, 133, 135 or 150, giving one yearly average for the GKalaID and
            // GInvID.
            if (SimplePricing)
                SelectRemain = @"SELECT ISNULL(Sum(TotalPrice), 0) AS RemainPrice, IsNull(Sum(Varede), 0) AS RemainAmount, @OperDate AS OperDate
From [Calc].SanadKala 
WHERE FinancialYear = @FinancialYear AND GKalaID = @GKalaID AND GInvID = @GInvID  
      AND Filo < 10 AND TotalPrice > 0 AND OperKind IN (132, 133, 135, 150)" + SefRadWhere;


            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = SelectRemain;

            sqlCommand.Parameters.AddWithValue("@GSanadKalaId", GSanadKalaId);
            sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaID);
            sqlCommand.Parameters.AddWithValue("@GInvID", GInvID);
            sqlCommand.Parameters.AddWithValue("@GOperID", GOperID);
            sqlCommand.Parameters.AddWithValue("@OperDate", OperDate);
            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            if (SefRad)
            {
                sqlCommand.Parameters.AddWithValue("@SefareshNo", SefareshNo);
                sqlCommand.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
            }

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            // Both queries aggregate without GROUP BY, so each returns exactly one row even when
            // nothing matches, and ISNULL turns the empty sums into 0.
            IDataReader dr = sqlCommand.ExecuteReader();

            if (dr.Read())
            {
                if (dr["RemainPrice"] != DBNull.Value)
                    RemainPrice = decimal.Parse(dr["RemainPrice"].ToString());

                if (dr["RemainAmount"] != DBNull.Value)
                    Remain = decimal.Parse(dr["RemainAmount"].ToString());
            }

            // Closed here because the fallbacks below reuse the same command and connection.
            dr.Close();

            // Total = Quantity × |RemainPrice| / |Remain|, rounded to a whole number with
            // Math.Round's default banker's rounding. Example: Quantity 4, RemainPrice 1,000 and
            // Remain 10 give 4 × 1,000 / 10 = 400. The absolute values make a negative balance
            // (RemainPrice -1,000, Remain -10) still yield 400. A Remain of zero leaves the total
            // at 0, which sends the row into the fallbacks.
            if (Remain == 0)
                UnitPrice = 0;
            else
                UnitPrice = Math.Round(Quantity * Math.Abs(RemainPrice) / Math.Abs(Remain));

            // Applies when KRemain is zero or this row takes exactly the remaining amount, and the
            // computed total is within 10,000 of RemainPrice. The row then takes all of
            // RemainPrice, so the stock value drops to zero with no rounding residue. Example:
            // KRemain 0, Quantity 2, Remain 3 and RemainPrice 1,000 average to 667; the gap is
            // 333, so the total becomes 1,000. RemainPrice is used here without its absolute
            // value.
            if ((KRemain == 0 || Remain == Quantity) && Math.Abs(UnitPrice - RemainPrice) < 10000)
                 UnitPrice = RemainPrice;

            // آخرین قیمت
            if (Math.Abs(UnitPrice) < 1 && Filo < 10 && OperKind != 135)
            {
                // First fallback, when the total is below 1 in magnitude, Filo is under 10 and
                // OperKind is not 135. It takes the latest earlier row of the same GKalaID and
                // GInvID with Sadere above zero and OperKindCode other than 9, divides TotalPrice
                // by Sadere for a per-unit price, and multiplies by Quantity. Example: TotalPrice
                // 900 over Sadere 3 gives 300, so Quantity 2 yields 600. ExecuteScalar returns
                // null when no row matches, which leaves the total unchanged. Rows sharing the
                // latest date are taken in no set order.
                SelectRemain = @"SELECT TOP 1 TotalPrice / Sadere
FROM [Calc].SanadKala
WHERE Sadere > 0 AND OperKindCode <> 9
	AND OperDate < @OperDate AND GKalaID = @GKalaID AND GInvID = @GInvID
    " + SefRadWhere + @"
ORDER BY OperDate DESC";

                sqlCommand.CommandText = SelectRemain;
                // Clearing before each new text keeps the parameter collection matching only the
                // placeholders of the query about to run.
                sqlCommand.Parameters.Clear();

                sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaID);
                sqlCommand.Parameters.AddWithValue("@GInvId", GInvID);
                sqlCommand.Parameters.AddWithValue("@OperDate", OperDate);
                sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);

                if (SefRad)
                {
                    sqlCommand.Parameters.AddWithValue("@SefareshNo", SefareshNo);
                    sqlCommand.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
                }

                if (sqlCommand.Connection.State != ConnectionState.Open)
                    sqlCommand.Connection.Open();

                object result = sqlCommand.ExecuteScalar();

                if (result != null)
                {
                    UnitPrice = Math.Round(Quantity * decimal.Parse(result.ToString()));
                }

            }

            // آخرین مصرف در گزارش آماده
            if (UnitPrice <= 0 && OperKind == 133 && OperKindCode == 6)
            {
                // Second fallback, only for OperKind 133 with OperKindCode 6 whose total is still
                // zero or less. It takes the latest earlier priced row of the same GKalaID, in any
                // GInvID and in this or an earlier financial year. That row must have either
                // Sadere above zero with a code other than 9, or Varede above zero with code 6.
                // The CASE returns 0 instead of dividing by zero when Varede + Sadere is 0.
                SelectRemain = @"SELECT TOP 1 CASE (Varede + Sadere) WHEN 0 THEN 0 ELSE TotalPrice / (Varede + Sadere) END AS UnitPrice
FROM [Calc].SanadKala
WHERE ((Sadere > 0 AND OperKindCode <> 9) OR (Varede > 0 AND OperKindCode = 6))
	AND FinancialYear <= @FinancialYear AND OperDate < @OperDate AND GKalaID = @GKalaID
    AND TotalPrice > 0" + SefRadWhere + @"
ORDER BY OperDate DESC";

                sqlCommand.CommandText = SelectRemain;
                sqlCommand.Parameters.Clear();

                sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaID);
                sqlCommand.Parameters.AddWithValue("@OperDate", OperDate);
                sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);

                if (SefRad)
                {
                    sqlCommand.Parameters.AddWithValue("@SefareshNo", SefareshNo);
                    sqlCommand.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
                }

                if (sqlCommand.Connection.State != ConnectionState.Open)
                    sqlCommand.Connection.Open();

                object result = sqlCommand.ExecuteScalar();

                if (result != null)
                {
                    UnitPrice = Math.Round(Quantity * decimal.Parse(result.ToString()));
                }

            }

            // آخرین مصرف در گزارش آماده
            if (UnitPrice <= 0 && OperKind == 133 && OperKindCode == 6)
            {
                // Third fallback for the same case. It drops the Sadere, Varede and code
                // conditions, so any earlier priced row of the GKalaID in this or an earlier year
                // supplies the per-unit price.
                SelectRemain = @"SELECT TOP 1 CASE (Varede + Sadere) WHEN 0 THEN 0 ELSE TotalPrice / (Varede + Sadere) END AS UnitPrice
FROM [Calc].SanadKala
WHERE FinancialYear <= @FinancialYear AND OperDate < @OperDate AND GKalaID = @GKalaID AND TotalPrice > 0" + SefRadWhere + @"
ORDER BY OperDate DESC";

                sqlCommand.CommandText = SelectRemain;
                sqlCommand.Parameters.Clear();

                sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaID);
                sqlCommand.Parameters.AddWithValue("@OperDate", OperDate);
                sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);

                if (SefRad)
                {
                    sqlCommand.Parameters.AddWithValue("@SefareshNo", SefareshNo);
                    sqlCommand.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
                }

                if (sqlCommand.Connection.State != ConnectionState.Open)
                    sqlCommand.Connection.Open();

                object result = sqlCommand.ExecuteScalar();

                if (result != null)
                {
                    UnitPrice = Math.Round(Quantity * decimal.Parse(result.ToString()));
                }

            }

            // آخرین مصرف در گزارش آماده
            if (UnitPrice <= 0 && OperKind == 133 && OperKindCode == 6)
            {
                // Fourth fallback for the same case. It runs the third query against dbo.SanadKala
                // instead of [Calc].SanadKala, so prices stored outside the calculation table are
                // tried last.
                SelectRemain = @"SELECT TOP 1 CASE (Varede + Sadere) WHEN 0 THEN 0 ELSE TotalPrice / (Varede + Sadere) END AS UnitPrice
FROM dbo.SanadKala
WHERE FinancialYear <= @FinancialYear AND OperDate < @OperDate AND GKalaID = @GKalaID AND TotalPrice > 0" + SefRadWhere + @"
ORDER BY OperDate DESC";

                sqlCommand.CommandText = SelectRemain;
                sqlCommand.Parameters.Clear();

                sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaID);
                sqlCommand.Parameters.AddWithValue("@OperDate", OperDate);
                sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);

                if (SefRad)
                {
                    sqlCommand.Parameters.AddWithValue("@SefareshNo", SefareshNo);
                    sqlCommand.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
                }

                if (sqlCommand.Connection.State != ConnectionState.Open)
                    sqlCommand.Connection.Open();

                object result = sqlCommand.ExecuteScalar();

                if (result != null)
                {
                    UnitPrice = Math.Round(Quantity * decimal.Parse(result.ToString()));
                }

            }

            // تعرفه
            if (UnitPrice <= 0 && Filo < 10 && OperKindCode != 7 && OperKind != 135)
            {
                // Standard-price fallback, when the total is still zero or less, Filo is under 10,
                // OperKindCode is not 7 and OperKind is not 135. Price from KalaStandardPrice for
                // the year, GKalaID and GInvID is treated as per-unit and multiplied by Quantity.
                // Example: Price 250 and Quantity 3 give 750.
                SelectRemain = @"SELECT Price AS UnitPrice FROM KalaStandardPrice WHERE FinancialYear = @FinancialYear AND GKalaID = @GKalaID AND GInvId = @GInvId";

                sqlCommand.CommandText = SelectRemain;
                sqlCommand.Parameters.Clear();

                sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaID);
                sqlCommand.Parameters.AddWithValue("@GInvId", GInvID);
                sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);

                if (SefRad)
                {
                    sqlCommand.Parameters.AddWithValue("@SefareshNo", SefareshNo);
                    sqlCommand.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
                }

                if (sqlCommand.Connection.State != ConnectionState.Open)
                    sqlCommand.Connection.Open();

                object result = sqlCommand.ExecuteScalar();

                if (result != null)
                {
                    UnitPrice = Math.Round(Quantity * decimal.Parse(result.ToString()));
                }

                // اگر تعرفه نبود کد کالا و نام کالا و نام انبار را جمع آوری کن
                if (UnitPrice <= 0 && (OperKind != 134 || (OperKind == 134 && OperKindCode != 9)))
                {
                    // Runs when no source gave a price, unless the row is OperKind 134 with code
                    // 9. It reads KalaNo, KalaName, InvName and the OperKind Title to describe the
                    // failure. The cross joins collapse to one row because each table is filtered
                    // on a single key; if any of the three rows is missing, nothing is read and
                    // the entity stays empty.
                    SelectRemain = @"SELECT KalaNo, KalaName, InvName, Title FROM tblKala CROSS JOIN tblInv CROSS JOIN OperKind WHERE GKalaID = @GKalaID AND GInvID = @GInvID AND Code = @OperKind";

                    sqlCommand.CommandText = SelectRemain;
                    sqlCommand.Parameters.Clear();

                    sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaID);
                    sqlCommand.Parameters.AddWithValue("@GInvID", GInvID);
                     sqlCommand.Parameters.AddWithValue("@operKind", OperKind);

                    if (sqlCommand.Connection.State != ConnectionState.Open)
                        sqlCommand.Connection.Open();

                    IDataReader idr = sqlCommand.ExecuteReader();

                    if (idr.Read())
                    {
                        // Fields: ECode holds KalaNo, ECode1 the operation date, EName KalaName,
                        // EName1 InvName, and EDesc the OperKind title. EDesc1 gets SefareshNo and
                        // RadyabiNo when SefRad is on.
                        UnitPriceNotFound = new ErrorEntity();

                        UnitPriceNotFound.ECode = idr["KalaNo"].ToString();
                        UnitPriceNotFound.ECode1 = OperDate;
                        UnitPriceNotFound.EName = idr["KalaName"].ToString();
                        UnitPriceNotFound.EName1 = idr["InvName"].ToString();
                        UnitPriceNotFound.EDesc = idr["Title"].ToString();

                        if (SefRad)
                            UnitPriceNotFound.EDesc1 = @"سفارش و ردیابی:" + SefareshNo + " --- " + RadyabiNo;
                    }

                    idr.Close();
                }


            }

            // تعدیل محاسبه قیمت تمام شده به دلیل تغییر مقدار در یک سند اصلاحی
            if (Quantity == 0)
                UnitPrice = 0;

            // A Quantity of zero has just forced the total to 0, so every write below stores zero
            // for such rows. OperKind 135 rows are first written here without a GInvID filter,
            // then again by the general UPDATE below. TransferTicked runs only when SefRad is
            // true, because || short-circuits.
            if (OperKind == 135) // انتقال بین انباری
            {
                if (!SefRad || (SefRad && !TransferTicked(GOperID, sqlcon, sqlTran, DatabaseName)))
                {
                    // Matches every row of this operation with the same GKalaID, description and
                    // quantity in any GInvID, so each GInvID side gets the same total.
                    // ISNULL(Descript, '') lets a NULL description match the empty string that
                    // callers pass. @UnitPrice is the total divided by Quantity, or by 1 when
                    // Quantity is 0; a total of 600 for Quantity 2 stores 300.
                    SelectRemain = @"UPDATE [Calc].SanadKala SET 
	TotalPrice = @TotalPrice, 
	UnitPrice = @UnitPrice
WHERE GKalaID = @GKalaID AND GOperID = @GOperID AND ISNULL(Descript, '') = @Descript
    AND (Varede + Sadere) = @Quantity " + SefRadWhere;

                    sqlCommand.CommandText = SelectRemain;
                    sqlCommand.Parameters.Clear();

                    sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaID);
                    sqlCommand.Parameters.AddWithValue("@GOperID", GOperID);
                    sqlCommand.Parameters.AddWithValue("@TotalPrice", UnitPrice);
                    sqlCommand.Parameters.AddWithValue("@Descript", Descript);
                    sqlCommand.Parameters.AddWithValue("@Quantity", Quantity);
                    sqlCommand.Parameters.AddWithValue("@UnitPrice", UnitPrice / (Quantity == 0 ? 1 : Quantity));

                    if (SefRad)
                    {
                        sqlCommand.Parameters.AddWithValue("@SefareshNo", SefareshNo);
                        sqlCommand.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
                    }

                    if (sqlCommand.Connection.State != ConnectionState.Open)
                        sqlCommand.Connection.Open();

                    sqlCommand.ExecuteNonQuery();
                }
                else // ورود بین انباری
                {
                    SelectRemain = @"UPDATE [Calc].SanadKala SET 
	TotalPrice = @TotalPrice, 
	UnitPrice = @UnitPrice
WHERE GKalaID = @GKalaID AND GOperID = @GOperID AND ISNULL(Descript, '') = @Descript
    AND (Varede + Sadere) = @Quantity " + SefRadWhere;

                    sqlCommand.CommandText = SelectRemain;
                    sqlCommand.Parameters.Clear();

                    sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaID);
                    sqlCommand.Parameters.AddWithValue("@GOperID", GOperID);
                    sqlCommand.Parameters.AddWithValue("@TotalPrice", UnitPrice);
                    sqlCommand.Parameters.AddWithValue("@Descript", Descript);
                    sqlCommand.Parameters.AddWithValue("@Quantity", Quantity);
                    sqlCommand.Parameters.AddWithValue("@UnitPrice", UnitPrice / (Quantity == 0 ? 1 : Quantity));

                    if (SefRad)
                    {
                        sqlCommand.Parameters.AddWithValue("@SefareshNo", SefareshNo);
                        sqlCommand.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
                    }

                    if (sqlCommand.Connection.State != ConnectionState.Open)
                        sqlCommand.Connection.Open();

                    sqlCommand.ExecuteNonQuery();
                }
            }

            // General write for every row. OperKind 148 rows get TotalPrice = per-unit price ×
            // (Varede + Sadere); all other rows get the computed total directly. Kinds 147 and 148
            // match in any GInvID, others only in @GInvID. Example: total 600 and Quantity 2 give
            // @UnitPrice 300, and a 148 row with Varede + Sadere of 2 stores 600. If no row
            // matches the GKalaID, operation, description and quantity exactly, nothing is written
            // and no error is raised.
            SelectRemain = @"UPDATE [Calc].SanadKala SET 
	TotalPrice = (CASE OperKind WHEN 148 THEN @UnitPrice * (Varede + Sadere) ELSE @TotalPrice END), 
	UnitPrice = @UnitPrice
WHERE GKalaID = @GKalaID AND GOperID = @GOperID AND ISNULL(Descript, '') = @Descript
    AND (Varede + Sadere) = @Quantity
	AND (GInvID = @GInvID OR OperKind IN (147, 148)) " + SefRadWhere;


            sqlCommand.CommandText = SelectRemain;
            sqlCommand.Parameters.Clear();

            sqlCommand.Parameters.AddWithValue("@GInvID", GInvID);
            sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaID);
            sqlCommand.Parameters.AddWithValue("@GOperID", GOperID);
            sqlCommand.Parameters.AddWithValue("@TotalPrice", UnitPrice);
            sqlCommand.Parameters.AddWithValue("@Descript", Descript);
            sqlCommand.Parameters.AddWithValue("@Quantity", Quantity);
            sqlCommand.Parameters.AddWithValue("@UnitPrice", UnitPrice / (Quantity == 0 ? 1 : Quantity));

            if (SefRad)
            {
                sqlCommand.Parameters.AddWithValue("@SefareshNo", SefareshNo);
                sqlCommand.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
            }

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            sqlCommand.ExecuteNonQuery();


            // مجموع قیمت مواد همراه کالاساز
            if (OperKind == 140) // کالا ساز
            {
                // OperKind 140 also stores the price in the assembly tables: rows with Filo above
                // 10 go to KalaAssemblyConsum, the rest to KalaAssemblyProduct, keyed on GKalaID,
                // assembly id and GInvID. UpdateUnitPrice_KalaAssembly later sums
                // KalaAssemblyConsum.TotalPrice to price the products, so this write must happen
                // before that roll-up.
                if (Filo > 10)
                    SelectRemain = @"UPDATE KalaAssemblyConsum SET UnitPrice = @UnitPrice, TotalPrice = @TotalPrice WHERE GKalaID = @GKalaID AND GKalaAssemblyID = @GOperID AND GInvID = @GInvID" + SefRadWhere;
                else
                    SelectRemain = @"UPDATE KalaAssemblyProduct SET UnitPrice = @UnitPrice, TotalPrice = @TotalPrice WHERE GKalaID = @GKalaID AND GKalaAssemblyID = @GOperID AND GInvID = @GInvID" + SefRadWhere;


                sqlCommand.CommandText = SelectRemain;
                sqlCommand.Parameters.Clear();

                sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaID);
                sqlCommand.Parameters.AddWithValue("@GOperID", GOperID);
                sqlCommand.Parameters.AddWithValue("@GInvID", GInvID);
                // When Quantity is 0 the total is already 0, so passing the total itself avoids
                // dividing by zero.
                sqlCommand.Parameters.AddWithValue("@UnitPrice", Quantity == 0 ? UnitPrice : UnitPrice / Quantity);
                sqlCommand.Parameters.AddWithValue("@TotalPrice", UnitPrice);

                if (SefRad)
                {
                    sqlCommand.Parameters.AddWithValue("@SefareshNo", SefareshNo);
                    sqlCommand.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
                }

                if (sqlCommand.Connection.State != ConnectionState.Open)
                    sqlCommand.Connection.Open();

                sqlCommand.ExecuteNonQuery();

            }
            
            // OperKind 141 mirrors the 140 case for MontajConsum and MontajProduct, which
            // UpdateUnitPrice_Montaj rolls up the same way.
            if (OperKind == 141) // مونتاژ
            {
                if (Filo > 10)
                    SelectRemain = @"UPDATE MontajConsum SET UnitPrice = @UnitPrice, TotalPrice = @TotalPrice WHERE GKalaID = @GKalaID AND GMontajID = @GOperID AND GInvID = @GInvID " + SefRadWhere;
                else
                    SelectRemain = @"UPDATE MontajProduct SET UnitPrice = @UnitPrice, TotalPrice = @TotalPrice WHERE GKalaID = @GKalaID AND GMontajID = @GOperID AND GInvID = @GInvID " + SefRadWhere;


                sqlCommand.CommandText = SelectRemain;
                sqlCommand.Parameters.Clear();

                sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaID);
                sqlCommand.Parameters.AddWithValue("@GOperID", GOperID);
                sqlCommand.Parameters.AddWithValue("@GInvID", GInvID);
                sqlCommand.Parameters.AddWithValue("@UnitPrice", Quantity == 0 ? UnitPrice : UnitPrice / Quantity);
                sqlCommand.Parameters.AddWithValue("@TotalPrice", UnitPrice);

                if (SefRad)
                {
                    sqlCommand.Parameters.AddWithValue("@SefareshNo", SefareshNo);
                    sqlCommand.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
                }

                if (sqlCommand.Connection.State != ConnectionState.Open)
                    sqlCommand.Connection.Open();

                sqlCommand.ExecuteNonQuery();
            }

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return UnitPriceNotFound;
        }

        /// <summary>
        /// Reads the SRToInv flag of the tblTransfer row and parses its text. A bit column reads
        /// back as "True" or "False", which bool.Parse accepts.
        /// </summary>
        private static bool TransferTicked(Guid GOperID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = @"SELECT SRToInv FROM tblTransfer WHERE GTransferID = @GOperID";

            sqlCommand.Parameters.Clear();

            sqlCommand.Parameters.AddWithValue("@GOperID", GOperID);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            object result = sqlCommand.ExecuteScalar();

            return bool.Parse(result.ToString());
        }

        /// <summary>
        /// Prices an assembly operation. It computes a balance for each of the operation's rows and
        /// prices the rows with FILO above 10 through UpdateUnitPrice, which stores the totals of
        /// OperKind 140 rows in KalaAssemblyConsum. It then spreads the summed consumption cost
        /// over the produced quantity and copies the product prices into [Calc].SanadKala. Only the
        /// ErrorEntity of the last row priced is returned, so a missing price reported by an
        /// earlier row is overwritten by later calls.
        /// </summary>
        public static ErrorEntity UpdateUnitPrice_KalaAssembly(Guid gOperID, bool SimplePricing, bool SefRad, string OperDate2, int FinancialYear, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);


            // Here SefRadWhere adds SefareshNo and RadyabiNo to the GROUP BY lists, which splits
            // the balances per SefareshNo and RadyabiNo.
            string SefRadWhere = "";
            if (SefRad)
                SefRadWhere = ", SefareshNo, RadyabiNo";

            // The batch copies the operation's rows into #TmpSanadKala with a RowId from
            // ROW_NUMBER; the trailing ORDER BY FILO DESC does not affect RowId. KRemain is then
            // replaced by the GKalaID's balance before @OperDate. The final SELECT adds the
            // running Varede - Sadere of this operation's rows up to each RowId. Example: a
            // balance of 10 and a first row with Sadere 4 give KRemain 10 + (0 - 4) = 6. Only the
            // final SELECT returns rows, so it becomes Tables[0].
            sqlCommand.CommandText = @"SELECT GSanadKalaID , OperKind, OperKindCode, GOperID, GKalaID, GInvID, OperDate, FILO, SefareshNo, RadyabiNo, 
	Varede + Sadere AS Quantity, Descript, Varede + Sadere AS KRemain, Varede, Sadere,
	ROW_NUMBER() OVER (ORDER BY FILO, CASE WHEN FILO IN (4, 7, 8, 11, 15) THEN CAST(OperNo AS INT) ELSE FILO END) AS RowId
INTO #TmpSanadKala
FROM [Calc].SanadKala 
WHERE gOperID = @gOperID
ORDER BY FILO DESC

UPDATE #TmpSanadKala SET KRemain = ISNULL(NewRemain, 0)
FROM #TmpSanadKala AS TK OUTER APPLY 
	(SELECT SUM(Varede - Sadere) AS NewRemain 
	 FROM [Calc].SanadKala AS SK 
	 WHERE SK.GKalaID = TK.GKalaID
	   AND SK.GInvID = TK.GInvID
	   AND (SK.SefareshNo = TK.SefareshNo OR @SefareshNo = '')
	   AND (SK.RadyabiNo = TK.RadyabiNo OR @SefareshNo = '')
	   AND OperDate < @OperDate
	 GROUP BY GKalaID, GInvID" + SefRadWhere + @") AS NSK

SELECT RowId, GSanadKalaID, OperKind, OperKindCode, GOperID, GKalaID, GInvID, FILO, 
	SefareshNo, RadyabiNo, Quantity, Descript, ISNULL(KRemain, 0) + ISNULL(KKK, 0) AS KRemain
FROM #TmpSanadKala AS TK OUTER APPLY
	(SELECT SUM(Varede - Sadere) AS KKK 
	 FROM #TmpSanadKala AS SK
	 WHERE SK.GKalaID = TK.GKalaID
	   AND SK.GInvID = TK.GInvID
	   AND (SK.SefareshNo = TK.SefareshNo OR @SefareshNo = '')
	   AND (SK.RadyabiNo = TK.RadyabiNo OR @SefareshNo = '')
	   AND SK.RowId <= TK.RowId
	 GROUP BY GKalaID, GInvID" + SefRadWhere + @") AS klk

DROP TABLE #TmpSanadKala";

            sqlCommand.Parameters.AddWithValue("@gOperID", gOperID);

            // @SefareshNo acts only as a switch. The SQL tests @SefareshNo = '' to turn off the
            // SefareshNo and RadyabiNo match, so '' matches any values and "0" requires equal
            // ones.
            if (SefRad)
                sqlCommand.Parameters.AddWithValue("@SefareshNo", "0");
            else
                sqlCommand.Parameters.AddWithValue("@SefareshNo", "");


            sqlCommand.Parameters.AddWithValue("@OperDate", OperDate2);

            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = sqlCommand;

            DataSet ds = new DataSet();
            sda.Fill(ds);

            // Fill yields no table only when the batch returns no result set. An operation without
            // rows gives a table with zero rows and still runs the roll-up updates.
            if (ds.Tables.Count == 0)
            {
                return new ErrorEntity();
            }
            else
            {
                DataTable dt = ds.Tables[0];

                ErrorEntity Err = new ErrorEntity();

                foreach (DataRow dro in dt.Rows)
                {
                    Guid GSanadKalaId = new Guid(dro["GSanadKalaId"].ToString());
                    Guid GKalaID = new Guid(dro["GKalaID"].ToString());
                    Guid GInvID = new Guid(dro["GInvID"].ToString());
                    Guid GOperID = new Guid(dro["GOperID"].ToString());
                    int OperKindCode = int.Parse(dro["OperKindCode"].ToString());
                    int OperKind = int.Parse(dro["OperKind"].ToString());
                    int Filo = int.Parse(dro["Filo"].ToString());
                    string SefareshNo = dro["SefareshNo"].ToString();
                    string RadyabiNo = dro["RadyabiNo"].ToString();
                    decimal Quantity = decimal.Parse(dro["Quantity"].ToString());
                    string Descript = dro["Descript"].ToString();
                    decimal KRemain = decimal.Parse(dro["KRemain"].ToString());

                    // Only rows with FILO above 10 are priced here; the product rows get their
                    // prices from the roll-up below.
                    if (int.Parse(dro["Filo"].ToString()) > 10)
                        Err = UpdateUnitPrice(GSanadKalaId, GKalaID, GInvID, FinancialYear,
                            OperDate2, GOperID, OperKind, Filo, OperKindCode,
                            SimplePricing, SefRad, SefareshNo, RadyabiNo, Quantity, Descript, KRemain, sqlcon, sqlTran, DatabaseName);
                }

                // Product roll-up: UnitPrice = the assembly's summed KalaAssemblyConsum.TotalPrice
                // ÷ the sum of its product quantities, with a missing or zero sum replaced by 1.
                // TotalPrice = the row's Quantity × that unit price. The HAVING clause ties the
                // grouped sum to the current assembly. Example: consumption of 1,200 over products
                // of quantity 3 and 1 gives 300 per unit, so the totals are 900 and 300. With no
                // consumption rows ConsumPrice is NULL, so both prices become NULL.
                sqlCommand.CommandText = @"UPDATE KalaAssemblyProduct SET UnitPrice = ConsumPrice / CASE ISNULL(PrdCount, 1) WHEN 0 THEN 1 ELSE ISNULL(PrdCount, 1) END, 
	TotalPrice = Quantity * ConsumPrice / CASE ISNULL(PrdCount, 1) WHEN 0 THEN 1 ELSE ISNULL(PrdCount, 1) END 
FROM KalaAssemblyProduct OUTER APPLY (
	SELECT SUM(TotalPrice) AS ConsumPrice
    FROM   dbo.KalaAssemblyConsum AS Consum
    GROUP BY GKalaAssemblyID
    HAVING KalaAssemblyProduct.GKalaAssemblyID = Consum.GKalaAssemblyID) AS Cnsm OUTER APPLY
	(SELECT SUM(Prdct.Quantity) AS PrdCount
		FROM   dbo.KalaAssemblyProduct AS Prdct
		WHERE Prdct.GKalaAssemblyID = KalaAssemblyProduct.GKalaAssemblyID) AS Prdct 
WHERE KalaAssemblyProduct.GKalaAssemblyID = @GKalaAssemblyID";

                sqlCommand.Parameters.AddWithValue("@GKalaAssemblyID", gOperID);

                if (sqlCommand.Connection.State != ConnectionState.Open)
                    sqlCommand.Connection.Open();

                sqlCommand.ExecuteNonQuery();

                sqlCommand.Parameters.Clear();

                // Copies the rolled-up prices onto the [Calc].SanadKala rows joined on GInvID,
                // GKalaID and operation id.
                sqlCommand.CommandText = @"UPDATE [Calc].SanadKala SET TotalPrice = KalaAssemblyProduct.TotalPrice, UnitPrice = KalaAssemblyProduct.UnitPrice
FROM [Calc].SanadKala INNER JOIN
    KalaAssemblyProduct ON [Calc].SanadKala.GInvID = dbo.KalaAssemblyProduct.GInvID AND [Calc].SanadKala.GKalaID = dbo.KalaAssemblyProduct.GKalaID AND 
    [Calc].SanadKala.GOperID = dbo.KalaAssemblyProduct.GKalaAssemblyID
WHERE [Calc].SanadKala.GOperID  = @GKalaAssemblyID";

                sqlCommand.Parameters.AddWithValue("@GKalaAssemblyID", gOperID);

                if (sqlCommand.Connection.State != ConnectionState.Open)
                    sqlCommand.Connection.Open();

                sqlCommand.ExecuteNonQuery();

                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

                return Err;
            }
        }

        /// <summary>
        /// Montaj counterpart of UpdateUnitPrice_KalaAssembly. It uses the same balance batch and
        /// the same FILO-above-10 pricing loop, then spreads MontajConsum totals over MontajProduct
        /// quantities and copies the result into [Calc].SanadKala. The error returned is the one
        /// from the last row priced.
        /// </summary>
        public static ErrorEntity UpdateUnitPrice_Montaj(Guid GMontajID, bool SimplePricing, bool SefRad, string OperDate2, int FinancialYear, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            string SefRadWhere = "";
            if (SefRad)
                SefRadWhere = ", SefareshNo, RadyabiNo";

            sqlCommand.CommandText = @"SELECT GSanadKalaID , OperKind, OperKindCode, GOperID, GKalaID, GInvID, OperDate, FILO, SefareshNo, RadyabiNo, 
	Varede + Sadere AS Quantity, Descript, Varede + Sadere AS KRemain, Varede, Sadere,
	ROW_NUMBER() OVER (ORDER BY FILO, CASE WHEN FILO IN (4, 7, 8, 11, 15) THEN CAST(OperNo AS INT) ELSE FILO END) AS RowId
INTO #TmpSanadKala
FROM [Calc].SanadKala 
WHERE gOperID = @gOperID
ORDER BY FILO DESC

UPDATE #TmpSanadKala SET KRemain = ISNULL(NewRemain, 0)
FROM #TmpSanadKala AS TK OUTER APPLY 
	(SELECT SUM(Varede - Sadere) AS NewRemain 
	 FROM [Calc].SanadKala AS SK 
	 WHERE SK.GKalaID = TK.GKalaID
	   AND SK.GInvID = TK.GInvID
	   AND (SK.SefareshNo = TK.SefareshNo OR @SefareshNo = '')
	   AND (SK.RadyabiNo = TK.RadyabiNo OR @SefareshNo = '')
	   AND OperDate < @OperDate
	 GROUP BY GKalaID, GInvID" + SefRadWhere + @") AS NSK

SELECT RowId, GSanadKalaID, OperKind, OperKindCode, GOperID, GKalaID, GInvID, FILO, 
	SefareshNo, RadyabiNo, Quantity, Descript, ISNULL(KRemain, 0) + ISNULL(KKK, 0) AS KRemain
FROM #TmpSanadKala AS TK OUTER APPLY
	(SELECT SUM(Varede - Sadere) AS KKK 
	 FROM #TmpSanadKala AS SK
	 WHERE SK.GKalaID = TK.GKalaID
	   AND SK.GInvID = TK.GInvID
	   AND (SK.SefareshNo = TK.SefareshNo OR @SefareshNo = '')
	   AND (SK.RadyabiNo = TK.RadyabiNo OR @SefareshNo = '')
	   AND SK.RowId <= TK.RowId
	 GROUP BY GKalaID, GInvID" + SefRadWhere + @") AS klk

DROP TABLE #TmpSanadKala";

            sqlCommand.Parameters.AddWithValue("@gOperID", GMontajID);

            if (SefRad)
                sqlCommand.Parameters.AddWithValue("@SefareshNo", "0");
            else
                sqlCommand.Parameters.AddWithValue("@SefareshNo", "");

            sqlCommand.Parameters.AddWithValue("@OperDate", OperDate2);

            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = sqlCommand;

            DataSet ds = new DataSet();
            sda.Fill(ds);

            if (ds.Tables.Count == 0)
            {
                return new ErrorEntity();
            }
            else
            {
                DataTable dt = ds.Tables[0];

                ErrorEntity Err = new ErrorEntity();

                foreach (DataRow dro in dt.Rows)
                {
                    Guid GSanadKalaId = new Guid(dro["GSanadKalaId"].ToString());
                    Guid GKalaID = new Guid(dro["GKalaID"].ToString());
                    Guid GInvID = new Guid(dro["GInvID"].ToString());
                    Guid GOperID = new Guid(dro["GOperID"].ToString());
                    int OperKindCode = int.Parse(dro["OperKindCode"].ToString());
                    int OperKind = int.Parse(dro["OperKind"].ToString());
                    int Filo = int.Parse(dro["Filo"].ToString());
                    string SefareshNo = dro["SefareshNo"].ToString();
                    string RadyabiNo = dro["RadyabiNo"].ToString();
                    decimal Quantity = decimal.Parse(dro["Quantity"].ToString());
                    string Descript = dro["Descript"].ToString();
                    decimal KRemain = decimal.Parse(dro["KRemain"].ToString());

                    if (int.Parse(dro["Filo"].ToString()) > 10)
                        Err = UpdateUnitPrice(GSanadKalaId, GKalaID, GInvID, FinancialYear,
                            OperDate2, GOperID, OperKind, Filo, OperKindCode,
                            SimplePricing, SefRad, SefareshNo, RadyabiNo, Quantity, Descript, KRemain, sqlcon, sqlTran);
                }

                // Same roll-up as for assemblies: per-unit price = summed MontajConsum.TotalPrice
                // ÷ summed MontajProduct.Quantity, using 1 when that sum is missing or zero. Total
                // = the row's Quantity × the per-unit price.
                sqlCommand.CommandText = @"UPDATE MontajProduct SET UnitPrice = ConsumPrice / CASE ISNULL(PrdCount, 1) WHEN 0 THEN 1 ELSE ISNULL(PrdCount, 1) END, 
	TotalPrice = Quantity * ConsumPrice / CASE ISNULL(PrdCount, 1) WHEN 0 THEN 1 ELSE ISNULL(PrdCount, 1) END
FROM MontajProduct OUTER APPLY (
	SELECT SUM(TotalPrice) AS ConsumPrice
    FROM   dbo.MontajConsum AS Consum
    GROUP BY GMontajID
    HAVING MontajProduct.GMontajID = Consum.GMontajID) AS Cnsm OUTER APPLY
	(SELECT SUM(Prdct.Quantity) AS PrdCount
		FROM   dbo.MontajProduct AS Prdct
		WHERE Prdct.GMontajID = MontajProduct.GMontajID) AS Prdct 
WHERE MontajProduct.GMontajID = @GMontajID";

                sqlCommand.Parameters.AddWithValue("@GMontajID", GMontajID);

                if (sqlCommand.Connection.State != ConnectionState.Open)
                    sqlCommand.Connection.Open();

                sqlCommand.ExecuteNonQuery();

                sqlCommand.Parameters.Clear();

                sqlCommand.CommandText = @"UPDATE [Calc].SanadKala SET TotalPrice = MontajProduct.TotalPrice, UnitPrice = MontajProduct.UnitPrice
FROM [Calc].SanadKala INNER JOIN
    MontajProduct ON [Calc].SanadKala.GInvID = dbo.MontajProduct.GInvID AND [Calc].SanadKala.GKalaID = dbo.MontajProduct.GKalaID AND 
    [Calc].SanadKala.GOperID = dbo.MontajProduct.GMontajID
WHERE [Calc].SanadKala.GOperID  = @GMontajID";

                sqlCommand.Parameters.AddWithValue("@GMontajID", GMontajID);

                if (sqlCommand.Connection.State != ConnectionState.Open)
                    sqlCommand.Connection.Open();

                sqlCommand.ExecuteNonQuery();

                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

                return Err;
            }
        }

        /// <summary>
        /// Converts a fixed-layout duration to hours: characters 0-5 are hours, 7-8 minutes and
        /// 10-11 seconds, and the separators at positions 6 and 9 are skipped. Example:
        /// "000002:30:00" gives (2 × 3600 + 30 × 60 + 0) / 3600 = 2.5. A string shorter than 12
        /// characters throws ArgumentOutOfRangeException, and non-digit text throws
        /// FormatException.
        /// </summary>
        public static decimal GetWorkHaour(string PMFunction)
        {
            decimal Result = 0;

            Result = (decimal.Parse(PMFunction.Substring(0, 6)) * 3600 +
                decimal.Parse(PMFunction.Substring(7, 2)) * 60 + decimal.Parse(PMFunction.Substring(10, 2))) / 3600;

            return Result;
        }

        /// <summary>
        /// Prices a production run in a fixed order. First each ingredient row goes through
        /// UpdateUnitPrice, then kind-1 loss products take their stored Cost, and then wages and
        /// overhead come from the centres. Finally the product row gets the total of wages,
        /// overhead, materials and services, less the share moved to kind-2 losses. Materials are
        /// read back after the ingredients are priced, so the steps must stay in this order. Month
        /// selects the centre hour rates.
        /// </summary>
        public static void UpdateUnitPrice_Production(Guid GProductionID, Guid GKalaId, Guid GInvId, int FinancialYear, int Month, bool SimplePricing, bool SefRad,
            Guid GuCode, string OperDate, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // ProductAmount and AltAmount are overwritten by each ingredient row, and every row
            // repeats the same Production values. With no ingredient rows both stay 0, so no cost
            // moves to losses.
            decimal DirectPaymentPrice = 0, OverHeadPrice = 0, ProductAmount = 0, AltAmount = 0;

            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            string SefRadWhere = "";
            if (SefRad)
                SefRadWhere = ", SefareshNo, RadyabiNo";

            // Ingredient rows are matched to their [Calc].SanadKala rows on production, GKalaID,
            // GInvID, Amount equal to Sadere, and SefareshNo and RadyabiNo with NULL treated as
            // ''. AltAmount is the summed ProductionLossProduct amount of kind 2. KRemain becomes
            // the balance before @OperDate plus the running sum of Amount over earlier RowIds for
            // the same GKalaID and GInvID.
            sqlCommand.CommandText = @"SELECT GSanadKalaID, PIng.GKalaId, PIng.GInvID, PIng.SefareshNo, PIng.RadyabiNo, PIng.Amount, PIng.Amount AS KRemain,
	ISNULL(Pd.RealAmount, Pd.Amount) AS ProductAmount, ISNULL(Plp.AltAmount, 0) AS AltAmount, 
	ROW_NUMBER() OVER (ORDER BY PIng.GKalaId, PIng.SefareshNo, PIng.RadyabiNo) AS RowId
INTO #TmpSanadKala
FROM  dbo.ProductionIngredients AS PIng INNER JOIN dbo.Production AS Pd ON PIng.GProductionId = Pd.GProductionId INNER JOIN
	[Calc].SanadKala AS Sk ON PIng.GProductionId = SK.GOperID AND PIng.GKalaId = SK.GKalaID AND PIng.GInvID = SK.GInvID AND PIng.Amount = SK.Sadere 
	AND ISNULL(PIng.RadyabiNo, '') = ISNULL(SK.RadyabiNo, '') AND ISNULL(PIng.SefareshNo, '') = ISNULL(SK.SefareshNo, '') OUTER APPLY
	(SELECT SUM(Amount) AS AltAmount FROM ProductionLossProduct WHERE ProductionLossKindId = 2 AND GProductionId = Pd.GProductionId) AS Plp
WHERE Ping.GProductionId = @GProductionId

UPDATE #TmpSanadKala SET KRemain = ISNULL(NewRemain, 0)
FROM #TmpSanadKala AS TK OUTER APPLY 
	(SELECT SUM(Varede - Sadere) AS NewRemain 
	 FROM [Calc].SanadKala AS SK 
	 WHERE SK.GKalaID = TK.GKalaID
	   AND SK.GInvID = TK.GInvID
	   AND (SK.SefareshNo = TK.SefareshNo OR @SefareshNo = '')
	   AND (SK.RadyabiNo = TK.RadyabiNo OR @SefareshNo = '')
	   AND OperDate < @OperDate
	 GROUP BY GKalaID, GInvID" + SefRadWhere + @") AS NSK

SELECT RowId, GSanadKalaID, GKalaID, GInvID, SefareshNo, RadyabiNo, Amount, ProductAmount, AltAmount, ISNULL(KRemain, 0) + ISNULL(KKK, 0) AS KRemain
FROM #TmpSanadKala AS TK OUTER APPLY
	(SELECT SUM(Amount) AS KKK 
	 FROM #TmpSanadKala AS SK
	 WHERE SK.GKalaID = TK.GKalaID
	   AND SK.GInvID = TK.GInvID
	   AND (SK.SefareshNo = TK.SefareshNo OR @SefareshNo = '')
	   AND (SK.RadyabiNo = TK.RadyabiNo OR @SefareshNo = '')
	   AND SK.RowId <= TK.RowId
	 GROUP BY GKalaID, GInvID" + SefRadWhere + @") AS klk

DROP TABLE #TmpSanadKala";

            sqlCommand.Parameters.AddWithValue("@OperDate", OperDate);
            sqlCommand.Parameters.AddWithValue("@GProductionID", GProductionID);

            if (SefRad)
                sqlCommand.Parameters.AddWithValue("@SefareshNo", "0");
            else
                sqlCommand.Parameters.AddWithValue("@SefareshNo", "");

            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = sqlCommand;

            DataSet ds = new DataSet();
            sda.Fill(ds);

            foreach (DataRow dro in ds.Tables[0].Rows)
            {
                Guid GKalaId2 = new Guid(dro["GKalaID"].ToString());
                Guid GSanadKalaID = new Guid(dro["GSanadKalaID"].ToString());
                Guid GInvId2 = new Guid(dro["GInvID"].ToString());
                string SefareshNo = dro["SefareshNo"].ToString();
                string RadyabiNo = dro["RadyabiNo"].ToString();
                ProductAmount = decimal.Parse(dro["ProductAmount"].ToString());
                AltAmount = decimal.Parse(dro["AltAmount"].ToString());
                decimal Amount = decimal.Parse(dro["Amount"].ToString());
                decimal KRemain = decimal.Parse(dro["KRemain"].ToString());

                // Each ingredient is priced as OperKind 150, Filo 15, code 0. Filo 15 keeps it out
                // of the last-price and standard-price fallbacks, which both require Filo below
                // 10.
                UpdateUnitPrice(GSanadKalaID, GKalaId2, GInvId2,
                    FinancialYear, OperDate, GProductionID, 150, 15, 0, 
                    SimplePricing, SefRad, SefareshNo, RadyabiNo, Amount, "", KRemain,
                    sqlcon, sqlTran);
            }

            string wr = "";

            if (SefRad)
                wr = "AND PLP.SefareshNo = [Calc].SanadKala.SefareshNo AND PLP.RadyabiNo = [Calc].SanadKala.RadyabiNo";


            // Kind-1 loss products with a positive Amount take their stored Cost as TotalPrice.
            // With SefRad the join also requires equal SefareshNo and RadyabiNo.
            string sl = @"UPDATE [Calc].SanadKala SET TotalPrice = PLP.Cost
FROM dbo.ProductionLossProduct AS PLP INNER JOIN [Calc].SanadKala ON PLP.GInvID = [Calc].SanadKala.GInvID AND PLP.GKalaId = [Calc].SanadKala.GKalaID AND 
     PLP.GProductionId = [Calc].SanadKala.GOperID " + wr + @"
WHERE PLP.GProductionId = @GProductionId AND ProductionLossKindId = 1 AND PLP.Amount > 0";

            sqlCommand.CommandText = sl;
            sqlCommand.Parameters.Clear();
            sqlCommand.Parameters.AddWithValue("@GProductionId", GProductionID);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            sqlCommand.ExecuteNonQuery();


            // قیمت تمام شده تولید
            sl = @"SELECT PCB.PersonelFunction, PCB.MachineFunction, PCB.GCbId, ISNULL(CBHR.OverheadRate, 0) AS OverheadRate, 
	ISNULL(CBHR.OverheadPercent, 0) AS OverheadPercent, CB.SharingBaseCode, ISNULL(CBHR.WageRate, 0) AS WageRate
FROM  dbo.ProductionToCenterBase AS PCB INNER JOIN dbo.tblCenterBase AS CB ON PCB.GCbId = CB.GcbID INNER JOIN 
      dbo.Production AS Pd ON Pd.GProductionId = PCB.GProductionId OUTER APPLY
	(SELECT TOP 1 WageRate, OverheadRate, OverheadPercent FROM CenterBaseHourRate WHERE yYear = @yYear AND [Month] = @Month AND CB.GcbID = CenterBaseHourRate.GCbID) AS CBHR
WHERE Pd.GProductionId = @GProductionId AND Pd.HavePeymankar = 0";

            // Returns one row per centre linked to the production, with the first matching
            // WageRate, OverheadRate and OverheadPercent for @yYear and @Month, or 0 when none
            // exists. The Pd.HavePeymankar = 0 filter means productions with any other value get
            // no wages or overhead.
            sqlCommand.CommandText = sl;
            sqlCommand.Parameters.Clear();

            sqlCommand.Parameters.AddWithValue("@GProductionId", GProductionID);
            // The hour-rate year is FinancialYear; Month comes from the caller.
            sqlCommand.Parameters.AddWithValue("@yYear", FinancialYear);
            sqlCommand.Parameters.AddWithValue("@Month", Month);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            IDataReader dr = sqlCommand.ExecuteReader();

            try
            {
                while (dr.Read())
                {
                    decimal WRate = decimal.Parse(dr["WageRate"].ToString());
                    Guid GuCb = new Guid(dr["GCbID"].ToString());
                    // Both durations go through GetWorkHaour, so the two columns must follow its
                    // fixed layout.
                    decimal Persfc = GetWorkHaour(dr["PersonelFunction"].ToString());
                    decimal Mchnfc = GetWorkHaour(dr["MachineFunction"].ToString());
                    decimal OverR = decimal.Parse(dr["OverheadRate"].ToString());
                    decimal OverP = decimal.Parse(dr["OverheadPercent"].ToString());
                    int ShrBaseCode = int.Parse(dr["SharingBaseCode"].ToString());

                    // Direct payment = WageRate × personnel hours. Overhead is OverheadPercent of
                    // that payment when OverheadRate is 0. Otherwise it is OverheadRate ×
                    // personnel hours for SharingBaseCode 1, and OverheadRate × machine hours for
                    // any other code. Example: WageRate 100 and 2.5 personnel hours give 250; with
                    // OverheadRate 0 and OverheadPercent 20 the overhead is 50.
                    decimal cbTotl = WRate * Persfc;
                    DirectPaymentPrice += cbTotl;

                    if (OverR == 0)
                        OverHeadPrice += OverP * cbTotl / 100;
                    else
                    {
                        if (ShrBaseCode == 1)
                            OverHeadPrice += OverR * Persfc;
                        else // (ShrBaseCode == 2)
                            OverHeadPrice += OverR * Mchnfc;
                    }
                        
                }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // The reader is closed in finally, so the next command can use the connection even
                // after an error.
                dr.Close();

            }


            // تغییر قیمت سند قطعی هزینه های پشتیبان تولید
            IDataReader dr3 = null;
            long SumOtherPrice = 0;

            try
            {
                // Sums Quantity × UnitPrice over every ProductionService row of this production.
                // When there are none, SUM is NULL and SumOtherPrice stays 0.
                sl = @"SELECT SUM(dbo.ProductionService.Quantity * dbo.ProductionService.UnitPrice) AS SumPrice
FROM   dbo.Production INNER JOIN dbo.ProductionService ON dbo.Production.GProductionId = dbo.ProductionService.GProductionId
WHERE  (dbo.Production.GProductionId = @GProductionId) --AND (dbo.Production.HavePeymankar = 1)";

                sqlCommand.CommandText = sl;
                sqlCommand.Parameters.Clear();

                sqlCommand.Parameters.AddWithValue("@GProductionId", GProductionID);

                if (sqlCommand.Connection.State != ConnectionState.Open)
                    sqlCommand.Connection.Open();

                dr3 = sqlCommand.ExecuteReader();

                if (dr3.Read())
                {
                    // The sum is truncated toward zero by the cast to long.
                    if (dr3["SumPrice"] != DBNull.Value)
                        SumOtherPrice = (long)decimal.Parse(dr3["SumPrice"].ToString());
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                dr3.Close();
            }

            IDataReader dr4 = null;
            decimal sr = 0;

            try
            {
                // Material cost = Sum(TotalPrice * Sder) over all rows of the operation minus
                // Sum(TotalPrice * Vred) over its code-2 rows. The UNION gives each half its own
                // zero column, so the outer SUMs combine them into one row. Both inner aggregates
                // use ISNULL, so that row never holds NULL.
                sl = @"SELECT SUM(SumSadere) AS SumSadere, SUM(SumVarede) AS SumVarede FROM 
                            (SELECT ISNULL(SUM(TotalPrice * Sder), 0) AS SumSadere, 0 AS SumVarede FROM [Calc].SanadKala WHERE GOperID = @GOperID
                              UNION ALL
                              SELECT 0 AS SumSadere, ISNULL(SUM(TotalPrice * Vred), 0) AS SumVarede FROM [Calc].SanadKala WHERE GOperID = @GOperID AND OperKindCode = 2) AS MMM";


                sqlCommand.CommandText = sl;
                sqlCommand.Parameters.Clear();

                sqlCommand.Parameters.AddWithValue("@GOperID", GProductionID);

                if (sqlCommand.Connection.State != ConnectionState.Open)
                    sqlCommand.Connection.Open();

                dr4 = sqlCommand.ExecuteReader();

                if (dr4.Read())
                {
                    // sr is the material cost that feeds SumPrice and is stored as SumKalaPrice.
                    sr = decimal.Parse(dr4["SumSadere"].ToString()) - decimal.Parse(dr4["SumVarede"].ToString());
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                dr4.Close();
            }

            // Each cost part is truncated to a whole number before summing, so a payment of
            // 1,234.9 counts as 1,234. The same truncated values are stored below.
            decimal SumPrice = (long)DirectPaymentPrice + (long)OverHeadPrice + (long)sr + SumOtherPrice;
            decimal ZayeaatPrice = 0;

            // Kind-2 loss share: SumPrice over product plus loss quantity gives a rounded per-unit
            // cost, and the product keeps the rest. Example: SumPrice 10,000, ProductAmount 8 and
            // AltAmount 2 give 10,000 / 10 = 1,000 per unit, so TolidPrice = 10,000 - 1,000 × 2 =
            // 8,000.
            if (AltAmount > 0)
                ZayeaatPrice = Math.Round(SumPrice / (ProductAmount + AltAmount));

            decimal TolidPrice = SumPrice - ZayeaatPrice * AltAmount;

            // قیمت گذاری سند تولید برای کمترین مقدار
            sl = @"UPDATE [Calc].SanadKala SET 
    TotalPrice = @TolidPrice,
    UnitPrice = @TolidPrice / Varede,
    DirectPaymentPrice = @DirectPaymentPrice, 
    OverHeadPrice = @OverHeadPrice, 
    SumKalaPrice = @SumKalaPrice, 
    SumOtherPrice = @SumOtherPrice
WHERE GKalaID = @GKalaID AND GOperID = @GOperID AND GInvID = @GInvID AND Varede > 0
    AND GSanadKalaID IN (SELECT GSanadKalaID FROM [Calc].SanadKala WHERE GOperID = @GOperID AND OperKindCode = 1)";

            // Writes the code-1 row of this production for the product's GKalaID and GInvID with
            // Varede above zero. UnitPrice = TolidPrice / Varede, and the Varede > 0 filter rules
            // out division by zero; in the example, 8,000 over Varede 8 gives 1,000.
            // CalculatePaymentForProduct reads columns of these names from View_SanadKala.
            sqlCommand.CommandText = sl;
            sqlCommand.Parameters.Clear();

            sqlCommand.Parameters.AddWithValue("@TolidPrice", TolidPrice);
            sqlCommand.Parameters.AddWithValue("@DirectPaymentPrice", (long)DirectPaymentPrice);
            sqlCommand.Parameters.AddWithValue("@OverHeadPrice", (long)OverHeadPrice);
            sqlCommand.Parameters.AddWithValue("@SumKalaPrice", (long)sr);
            sqlCommand.Parameters.AddWithValue("@SumOtherPrice", SumOtherPrice);
            sqlCommand.Parameters.AddWithValue("@GInvId", GInvId);
            sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaId);
            sqlCommand.Parameters.AddWithValue("@GOperID", GProductionID);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            sqlCommand.ExecuteNonQuery();

            // قیمت گذاری سند ضایعات تولید برای کمترین مقدار
            sl = @"UPDATE [Calc].SanadKala SET TotalPrice = @ZayeaatPrice * Varede
WHERE GSanadKalaID IN (SELECT GSanadKalaID FROM [Calc].SanadKala WHERE GOperID = @GOperID AND OperKindCode = 3)";

            // Code-3 rows of this production get TotalPrice = per-unit loss price × their Varede.
            // In the example above, 1,000 × 2 gives 2,000.
            sqlCommand.CommandText = sl;
            sqlCommand.Parameters.Clear();

            sqlCommand.Parameters.AddWithValue("@ZayeaatPrice", (long)ZayeaatPrice);
            sqlCommand.Parameters.AddWithValue("@GInvId", GInvId);
            sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaId);
            sqlCommand.Parameters.AddWithValue("@GOperID", GProductionID);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            sqlCommand.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Prices a PinpProduct operation in two passes, then derives its detail rows. The first
        /// pass prices the rows matched to PinpProduct as OperKind 151 code 1. The second prices
        /// the PinpProductIng rows as code 2 without SefareshNo and RadyabiNo. Both passes use Filo
        /// 0, which leaves the last-price and standard-price fallbacks available. Afterwards each
        /// PinpProductDetail gets its ingredient cost plus a share of the base row's cost, and the
        /// product rows in [Calc].SanadKala take ingredients, payment and overhead.
        /// </summary>
        public static void UpdateUnitPrice_PinpProduct(Guid GPinpProductID, Guid GKalaId, Guid GInvId, int FinancialYear, int Month, bool SimplePricing, bool SefRad,
            string OperDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Base rows are matched where PinpProduct.Amount equals the row's Varede, but the temp
            // table carries them as Varede 0 and Sadere Amount, so the running sum subtracts.
            // Example: a balance of 5 before the date and a first row of Amount 2 give KRemain 5 +
            // (0 - 2) = 3.
            sqlCommand.CommandText = @"SELECT GSanadKalaID, PinpProductDate, PIng.GInvID, GPinpKalaID, Amount, PIng.SefareshNo, PIng.RadyabiNo, Amount AS KRemain, 0 AS Varede, Amount AS Sadere,
	ROW_NUMBER() OVER (ORDER BY PinpProductDate) AS RowId
INTO #TmpSanadKala
FROM PinpProduct AS PIng INNER JOIN
	[Calc].SanadKala AS Sk ON PIng.GPinpProductID = SK.GOperID AND PIng.GPinpKalaID = SK.GKalaID AND PIng.GInvID = SK.GInvID AND PIng.Amount = SK.Varede 
	AND ISNULL(PIng.RadyabiNo, '') = ISNULL(SK.RadyabiNo, '') AND ISNULL(PIng.SefareshNo, '') = ISNULL(SK.SefareshNo, '')
WHERE GPinpProductID = @GPinpProductID

UPDATE #TmpSanadKala SET KRemain = ISNULL(NewRemain, 0)
FROM #TmpSanadKala AS TK OUTER APPLY 
	(SELECT SUM(Varede - Sadere) AS NewRemain 
	 FROM [Calc].SanadKala AS SK 
	 WHERE SK.GKalaID = TK.GPinpKalaID
	   AND SK.GInvID = TK.GInvID
	   AND (SK.SefareshNo = TK.SefareshNo OR @SefareshNo = '')
	   AND (SK.RadyabiNo = TK.RadyabiNo OR @SefareshNo = '')
	   AND OperDate < @OperDate
	 GROUP BY GKalaID, GInvID) AS NSK

SELECT RowId, GSanadKalaID, PinpProductDate, GInvID, GPinpKalaID, Amount, SefareshNo, RadyabiNo, ISNULL(KRemain, 0) + ISNULL(KKK, 0) AS KRemain
FROM #TmpSanadKala AS TK OUTER APPLY
	(SELECT SUM(Varede - Sadere) AS KKK 
	 FROM #TmpSanadKala AS SK
	 WHERE SK.GPinpKalaID = TK.GPinpKalaID
	   AND SK.GInvID = TK.GInvID
	   AND (SK.SefareshNo = TK.SefareshNo OR @SefareshNo = '')
	   AND (SK.RadyabiNo = TK.RadyabiNo OR @SefareshNo = '')
	   AND SK.RowId <= TK.RowId
	 GROUP BY GPinpKalaID, GInvID) AS klk

DROP TABLE #TmpSanadKala";

            sqlCommand.Parameters.AddWithValue("@OperDate", OperDate);
            sqlCommand.Parameters.AddWithValue("@GPinpProductID", GPinpProductID);

            if (SefRad)
                sqlCommand.Parameters.AddWithValue("@SefareshNo", "0");
            else
                sqlCommand.Parameters.AddWithValue("@SefareshNo", "");

            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = sqlCommand;

            DataSet ds = new DataSet();
            sda.Fill(ds);

            foreach (DataRow dro in ds.Tables[0].Rows)
            {
                Guid GSanadKalaId = new Guid(dro["GSanadKalaId"].ToString());
                Guid GKalaId2 = new Guid(dro["GPinpKalaID"].ToString());
                Guid GInvId2 = new Guid(dro["GInvID"].ToString());
                string SefareshNo = dro["SefareshNo"].ToString();
                string RadyabiNo = dro["RadyabiNo"].ToString();
                decimal Amount = decimal.Parse(dro["Amount"].ToString());
                decimal KRemain = decimal.Parse(dro["KRemain"].ToString());

                UpdateUnitPrice(GSanadKalaId, GKalaId2, GInvId2,
                    FinancialYear, OperDate, GPinpProductID, 151, 0, 1, 
                    SimplePricing, SefRad, SefareshNo, RadyabiNo, Amount, "", KRemain,
                    sqlcon, sqlTran);
            }


            // The second batch can reuse the #TmpSanadKala name because the first batch dropped
            // the table at its end. Ingredient rows match on IngAmount equal to Sadere and are
            // balanced per GKalaID and GInvID only.
            sqlCommand.CommandText = @"SELECT GSanadKalaID, PIng.GKalaId, PIng.GInvID, IngAmount, GPinpProductID, IngAmount AS KRemain, 0 AS Varede, IngAmount AS Sadere,
	ROW_NUMBER() OVER (ORDER BY PIng.GKalaID) AS RowId
INTO #TmpSanadKala
FROM  dbo.PinpProductIng AS PIng INNER JOIN
	[Calc].SanadKala AS Sk ON PIng.GPinpProductID = SK.GOperID AND PIng.GKalaId = SK.GKalaID AND PIng.GInvID = SK.GInvID AND PIng.IngAmount = SK.Sadere
WHERE GPinpProductID = @GPinpProductID

UPDATE #TmpSanadKala SET KRemain = ISNULL(NewRemain, 0)
FROM #TmpSanadKala AS TK OUTER APPLY 
	(SELECT SUM(Varede - Sadere) AS NewRemain 
	 FROM [Calc].SanadKala AS SK 
	 WHERE SK.GKalaID = TK.GKalaID
	   AND SK.GInvID = TK.GInvID
	   AND OperDate < @OperDate
	 GROUP BY GKalaID, GInvID) AS NSK

SELECT RowId, GSanadKalaID, GKalaID, GInvID, IngAmount, GPinpProductID, IngAmount, ISNULL(KRemain, 0) + ISNULL(KKK, 0) AS KRemain
FROM #TmpSanadKala AS TK OUTER APPLY
	(SELECT SUM(Varede - Sadere) AS KKK 
	 FROM #TmpSanadKala AS SK
	 WHERE SK.GKalaID = TK.GKalaID
	   AND SK.GInvID = TK.GInvID
	   AND SK.RowId <= TK.RowId
	 GROUP BY GKalaID, GInvID) AS klk

DROP TABLE #TmpSanadKala";

            // Clear removes the first batch's parameters before the second batch's are bound.
            sqlCommand.Parameters.Clear();
            sqlCommand.Parameters.AddWithValue("@GPinpProductID", GPinpProductID);
            sqlCommand.Parameters.AddWithValue("@OperDate", OperDate);

            if (SefRad)
                sqlCommand.Parameters.AddWithValue("@SefareshNo", "0");
            else
                sqlCommand.Parameters.AddWithValue("@SefareshNo", "");


            sda = new SqlDataAdapter();
            sda.SelectCommand = sqlCommand;

            ds = new DataSet();
            sda.Fill(ds);

            foreach (DataRow dro in ds.Tables[0].Rows)
            {
                Guid GSanadKalaId = new Guid(dro["GSanadKalaId"].ToString());
                Guid GKalaId2 = new Guid(dro["GKalaID"].ToString());
                Guid GInvId2 = new Guid(dro["GInvID"].ToString());
                decimal Amount = decimal.Parse(dro["IngAmount"].ToString());
                decimal KRemain = decimal.Parse(dro["KRemain"].ToString());

                // SefRad is forced to false with empty SefareshNo and RadyabiNo, so ingredient
                // prices ignore those numbers.
                UpdateUnitPrice(GSanadKalaId, GKalaId2, GInvId2,
                    FinancialYear, OperDate, GPinpProductID, 151, 0, 2,
                    SimplePricing, false, "", "", Amount, "", KRemain,
                    sqlcon, sqlTran);
            }

            // Update PinpProductDetail
            string sl = @"UPDATE dbo.PinpProductDetail SET 
	IngredientsPrice = ISNULL(IngDetail.IngPrices, 0) + PinpProduct.UnitPrice * PinpProduct.Amount * PinpProductAmount / (CASE PinpProduct.Amount WHEN 0 THEN 1 ELSE PinpProduct.Amount END)
FROM   dbo.PinpProductDetail INNER JOIN PinpProduct ON dbo.PinpProductDetail.GPinpProductID = PinpProduct.GPinpProductID OUTER APPLY
	(SELECT TOP 1 SUM(UnitPrice * IngAmount) AS IngPrices, GPinpProductDetailID FROM dbo.PinpProductIng
	 WHERE dbo.PinpProductIng.GPinpProductDetailID = dbo.PinpProductDetail.GPinpProductDetailID
	 GROUP BY GPinpProductDetailID) AS IngDetail
WHERE dbo.PinpProductDetail.GPinpProductID = @GPinpProductID";

            // IngredientsPrice = Sum(UnitPrice × IngAmount) of the detail's ingredients +
            // PinpProduct.UnitPrice × PinpProduct.Amount × PinpProductAmount ÷ PinpProduct.Amount,
            // using 1 when Amount is 0. Example: base UnitPrice 50, Amount 10 and
            // PinpProductAmount 4 give 50 × 10 × 4 / 10 = 200, plus the ingredient sum. A detail
            // without ingredients gets only that share.
            sqlCommand.CommandText = sl;
            sqlCommand.Parameters.Clear();
            sqlCommand.Parameters.AddWithValue("@GPinpProductID", GPinpProductID);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            sqlCommand.ExecuteNonQuery();


            // Product rows of kind 151 are matched to their detail on GInvID, GKalaID, Varede
            // equal to the detail Amount, and operation id. They take IngredientsPrice +
            // PaymentPrice + OverheadPrice, with NULL parts counted as 0.
            sl = @"UPDATE [Calc].SanadKala SET TotalPrice = (ISNULL(IngredientsPrice, 0) + ISNULL(PaymentPrice, 0) + ISNULL(dbo.PinpProductDetail.OverheadPrice, 0)) 
FROM [Calc].SanadKala INNER JOIN
    dbo.PinpProductDetail ON [Calc].SanadKala.GInvID = dbo.PinpProductDetail.GInvID AND [Calc].SanadKala.GKalaID = dbo.PinpProductDetail.GKalaID AND 
    [Calc].SanadKala.Varede = dbo.PinpProductDetail.Amount AND [Calc].SanadKala.GOperID = dbo.PinpProductDetail.GPinpProductID
WHERE OperKind = 151 AND GOperID = @GPinpProductID";

            sqlCommand.CommandText = sl;
            sqlCommand.Parameters.Clear();
            sqlCommand.Parameters.AddWithValue("@GPinpProductID", GPinpProductID);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            sqlCommand.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Prices a receipt tied to a tblOrderStock row. The order's own row is priced through
        /// UpdateUnitPrice on the order's date and GInvID, then the order item's UnitPrice is
        /// copied to the receipt item and to the receipt's [Calc].SanadKala row. When the receipt
        /// has no order, an ErrorEntity is filled and returned without touching any price.
        /// </summary>
        public static ErrorEntity UpdateUnitPrice_Reciept_Enteghal(Guid GSanadKalaId, Guid GReceiptStockID, Guid GKalaId, Guid GInvId, int FinancialYear, bool SimplePricing, 
            decimal Amount, decimal KRemain, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The subquery must return at most one GOrderStockID for the receipt, or the =
            // comparison raises an error.
            sqlCommand.CommandText = @"SELECT GOrderStockID, GInvID, OrderStockDate FROM tblOrderStock WHERE GOrderStockID = (SELECT GOrderStockID FROM tblReceiptStock WHERE GReceiptStockID = @GReceiptStockID)";

            sqlCommand.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);
            sqlCommand.Parameters.AddWithValue("@SefareshNo", "");

            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = sqlCommand;

            DataSet ds = new DataSet();
            sda.Fill(ds);

            ErrorEntity Err = new ErrorEntity();

            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                Err.ECode = "-1";
                Err.EName = "فاقد حواله انتقالی";
                Err.ECode = "رسید انتقال وارده فاقد حواله";

                return Err;
            }
            else
            {
                // Rows[0] is the single order the receipt points to; its OrderStockDate becomes
                // the pricing date.
                DataRow dr = ds.Tables[0].Rows[0];
                string OperDate = dr["OrderStockDate"].ToString();
                Guid GInvID2 = new Guid(dr["GInvID"].ToString());
                Guid GOrderStockID = new Guid(dr["GOrderStockID"].ToString());

                // The order row is priced as OperKind 134, Filo 0, code 10, keyed on the order id
                // and the order's GInvID2.
                Err = UpdateUnitPrice(GSanadKalaId, GKalaId, GInvID2, FinancialYear, OperDate, GOrderStockID, 134, 0, 10, 
                    SimplePricing, false, "", "", Amount, "", KRemain, sqlcon, sqlTran);

                string sl = @"SELECT UnitPrice, Quantityv1, KalaDescript FROM tblOrderStockItems WHERE GKalaID = @GKalaID AND GOrderStockID = @GOrderStockID";

                sqlCommand.CommandText = sl;
                sqlCommand.Parameters.Clear();
                sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaId);
                sqlCommand.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);

                sda = new SqlDataAdapter();
                sda.SelectCommand = sqlCommand;

                ds = new DataSet();
                sda.Fill(ds);

                // Only the first order item row for this GKalaID is used. The receipt's row gets
                // TotalPrice = UnitPrice × Quantityv1, so 120 × 5 gives 600.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    dr = ds.Tables[0].Rows[0];
                    decimal UnitPrice = decimal.Parse(dr["UnitPrice"].ToString());
                    decimal QuantityV1 = decimal.Parse(dr["Quantityv1"].ToString());
                    string KalaDescript = dr["KalaDescript"].ToString();

                    sqlCommand.CommandText = @"UPDATE tblReceiptStockItem SET UnitPrice = @UnitPrice WHERE GKalaID = @GKalaID AND GReceiptStockID = @GReceiptStockID AND Descript = @Descript";
                    sqlCommand.Parameters.Clear();

                    sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaId);
                    sqlCommand.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);
                    sqlCommand.Parameters.AddWithValue("@UnitPrice", UnitPrice);
                    sqlCommand.Parameters.AddWithValue("@Descript", KalaDescript);

                    if (sqlCommand.Connection.State != ConnectionState.Open)
                        sqlCommand.Connection.Open();

                    sqlCommand.ExecuteNonQuery();

                    sqlCommand.CommandText = @"UPDATE [Calc].SanadKala SET TotalPrice = @TotalPrice WHERE GKalaID = @GKalaID AND GOperID = @GOperID AND GInvID = @GInvID AND Descript = @Descript";
                    sqlCommand.Parameters.Clear();

                    sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaId);
                    sqlCommand.Parameters.AddWithValue("@GOperID", GReceiptStockID);
                    sqlCommand.Parameters.AddWithValue("@GInvID", GInvId);
                    sqlCommand.Parameters.AddWithValue("@TotalPrice", UnitPrice * QuantityV1);
                    sqlCommand.Parameters.AddWithValue("@Descript", KalaDescript);

                    if (sqlCommand.Connection.State != ConnectionState.Open)
                        sqlCommand.Connection.Open();

                    sqlCommand.ExecuteNonQuery();
                }

                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

                return Err;
            }

        }

        /// <summary>
        /// Prices a GetKalaFromPymankar operation. Its ingredient and loss rows are priced through
        /// UpdateUnitPrice as OperKind 148 code 0, and then the code-1 row takes the sum of service
        /// cost and priced ingredients.
        /// </summary>
        public static void UpdateUnitPrice_BoroonSepari(Guid GGetKalaFromPymankarId, int FinancialYear, string OperDate, bool SimplePricing, bool SefRad, Guid GuCode, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            decimal DastmozdPrice = 0, IngPrice = 0;

            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            string SefRadWhere = "";
            if (SefRad)
                SefRadWhere = ", SefareshNo, RadyabiNo";

            // Ingredient rows match SanadKala where Quantity equals Sadere. Loss rows match where
            // Quantity equals Varede and take their GInvId from the linked SendKalaToPymankar.
            // Both kinds are loaded with Varede 0 and Sadere Quantity, so the running part of
            // KRemain subtracts each quantity.
            sqlCommand.CommandText = @"SELECT GSanadKalaID, GKalaId, GInvID, SefareshNo, RadyabiNo, Quantity, Quantity AS KRemain, 0 AS Varede, Quantity AS Sadere,
	ROW_NUMBER() OVER (ORDER BY GGetKalaFromPymankarID) AS RowId
INTO #TmpSanadKala
FROM (
	SELECT GSanadKalaID, GGetKalaFromPymankarID, PIng.GInvId, PIng.GkalaID, PIng.SefareshNo, PIng.RadyabiNo, Quantity
	FROM GetKalaFromPymankarIng AS PIng INNER JOIN
		[Calc].SanadKala AS Sk ON PIng.GGetKalaFromPymankarID = SK.GOperID AND PIng.GKalaID = SK.GKalaID AND PIng.GInvID = SK.GInvID AND PIng.Quantity = SK.Sadere 
		AND ISNULL(PIng.RadyabiNo, '') = ISNULL(SK.RadyabiNo, '') AND ISNULL(PIng.SefareshNo, '') = ISNULL(SK.SefareshNo, '')
	WHERE GGetKalaFromPymankarID = @GGetKalaFromPymankarID
	UNION ALL
	SELECT GSanadKalaID, gkfp.GGetKalaFromPymankarID, skp.GInvId, gkfpl.GkalaID, gkfpl.SefareshNo, gkfpl.RadyabiNo, gkfpl.Quantity
	FROM GetKalaFromPymankarLoss AS gkfpl INNER JOIN GetKalaFromPymankar AS gkfp ON gkfpl.GGetKalaFromPymankarID = gkfp.GGetKalaFromPymankarID INNER JOIN
		SendKalaToPymankar AS skp ON skp.GSendKalaToPymankarID = gkfp.GSendKalaToPymankarID INNER JOIN
		[Calc].SanadKala AS Sk ON gkfpl.GGetKalaFromPymankarID = SK.GOperID AND gkfpl.GKalaID = SK.GKalaID AND gkfpl.GInvID = SK.GInvID AND gkfpl.Quantity = SK.Varede 
		AND ISNULL(gkfpl.RadyabiNo, '') = ISNULL(SK.RadyabiNo, '') AND ISNULL(gkfpl.SefareshNo, '') = ISNULL(SK.SefareshNo, '')
	WHERE gkfp.GGetKalaFromPymankarID = @GGetKalaFromPymankarID) SK

UPDATE #TmpSanadKala SET KRemain = ISNULL(NewRemain, 0)
FROM #TmpSanadKala AS TK OUTER APPLY 
	(SELECT SUM(Varede - Sadere) AS NewRemain 
	 FROM [Calc].SanadKala AS SK 
	 WHERE SK.GKalaID = TK.GKalaID
	   AND SK.GInvID = TK.GInvID
	   AND (SK.SefareshNo = TK.SefareshNo OR @SefareshNo = '')
	   AND (SK.RadyabiNo = TK.RadyabiNo OR @SefareshNo = '')
	   AND OperDate < @OperDate
	 GROUP BY GKalaID, GInvID" + SefRadWhere + @") AS NSK

SELECT RowId, GSanadKalaID, GInvId, GkalaID, SefareshNo, RadyabiNo, Quantity, SefareshNo, RadyabiNo, ISNULL(KRemain, 0) + ISNULL(KKK, 0) AS KRemain
FROM #TmpSanadKala AS TK OUTER APPLY
	(SELECT SUM(Varede - Sadere) AS KKK 
	 FROM #TmpSanadKala AS SK
	 WHERE SK.GKalaID = TK.GKalaID
	   AND SK.GInvID = TK.GInvID
	   AND (SK.SefareshNo = TK.SefareshNo OR @SefareshNo = '')
	   AND (SK.RadyabiNo = TK.RadyabiNo OR @SefareshNo = '')
	   AND SK.RowId <= TK.RowId
	 GROUP BY GKalaID, GInvID" + SefRadWhere + @") AS klk

DROP TABLE #TmpSanadKala";

            sqlCommand.Parameters.AddWithValue("@OperDate", OperDate);
            sqlCommand.Parameters.AddWithValue("@GGetKalaFromPymankarId", GGetKalaFromPymankarId);

            if (SefRad)
                sqlCommand.Parameters.AddWithValue("@SefareshNo", "0");
            else
                sqlCommand.Parameters.AddWithValue("@SefareshNo", "");

            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = sqlCommand;

            DataSet ds = new DataSet();
            sda.Fill(ds);

            foreach (DataRow dro in ds.Tables[0].Rows)
            {
                Guid GSanadKalaId = new Guid(dro["GSanadKalaId"].ToString());
                Guid GKalaID = new Guid(dro["GKalaID"].ToString());
                Guid GInvID = new Guid(dro["GInvId"].ToString());
                string SefareshNo = dro["SefareshNo"].ToString();
                string RadyabiNo = dro["RadyabiNo"].ToString();
                decimal Amount = decimal.Parse(dro["Quantity"].ToString());
                decimal KRemain = decimal.Parse(dro["KRemain"].ToString());

                // Filo 18 keeps these rows out of the Filo-below-10 fallbacks. OperKind 148 makes
                // the general update match in any GInvID and store per-unit price × quantity.
                UpdateUnitPrice(GSanadKalaId, GKalaID, GInvID, FinancialYear, OperDate, GGetKalaFromPymankarId, 148, 18, 0, 
                    SimplePricing, SefRad, SefareshNo, RadyabiNo, Amount, "", KRemain,
                    sqlcon, sqlTran);
            }


            // Returns one row of sums: service cost as Sum(Quantity × UnitPrice), and ingredient
            // cost as Sum(TotalPrice * Sder) over the code-18 rows priced above, joined with plain
            // = on SefareshNo and RadyabiNo. Each branch supplies literal zeros for the other
            // columns, so every outer SUM sees at least one 0 and never returns NULL.
            string sl = @"SELECT SUM(Quantity) AS Quantity, SUM(DastmozdPrice) AS DastmozdPrice, SUM(IngPrice) AS IngPrice 
FROM (SELECT Quantity, 0 AS DastmozdPrice, 0 AS IngPrice
		FROM GetKalaFromPymankar 
		WHERE GGetKalaFromPymankarID = @GGetKalaFromPymankarID
		UNION ALL
		SELECT 0 AS Quantity, SUM(Quantity * UnitPrice) AS DastmozdPrice, 0 AS IngPrice
		FROM GetKalaFromPymankarService 
		WHERE GGetKalaFromPymankarID = @GGetKalaFromPymankarID
		UNION ALL
		SELECT 0 AS Quantity, 0 AS DastmozdPrice, SUM(TotalPrice * Sder) AS IngPrice
		FROM GetKalaFromPymankarIng AS gkfpl INNER JOIN [Calc].SanadKala AS SnKl ON gkfpl.GGetKalaFromPymankarID = SnKl.GOperID 
			AND gkfpl.GkalaID = SnKl.GKalaID AND gkfpl.GInvId = SnKl.GInvId AND gkfpl.SefareshNo = SnKl.SefareshNo
			AND gkfpl.RadyabiNo = SnKl.RadyabiNo 
		WHERE OperKindCode = 18 AND gkfpl.GGetKalaFromPymankarID = @GGetKalaFromPymankarID) AS Pooool";

            sqlCommand.CommandText = sl;
            sqlCommand.Parameters.Clear();

            sqlCommand.Parameters.AddWithValue("@GGetKalaFromPymankarId", GGetKalaFromPymankarId);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            IDataReader dr = sqlCommand.ExecuteReader();

            if (dr.Read())
            {
                DastmozdPrice = decimal.Parse(dr["DastmozdPrice"].ToString());
                IngPrice = decimal.Parse(dr["IngPrice"].ToString());
            }

            dr.Close();

            // Example: service cost 3 × 100 = 300 and ingredients of 700 give the code-1 row a
            // TotalPrice of 1,000.
            sqlCommand.CommandText = @"UPDATE [Calc].SanadKala SET TotalPrice = @TotalPrice
WHERE GSanadKalaID IN (SELECT GSanadKalaID FROM [Calc].SanadKala WHERE GOperID = @GOperID AND OperKindCode = 1)";

            sqlCommand.Parameters.Clear();

            sqlCommand.Parameters.AddWithValue("@TotalPrice", DastmozdPrice + IngPrice);
            sqlCommand.Parameters.AddWithValue("@GOperID", GGetKalaFromPymankarId);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            sqlCommand.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Runs usp_InsertSanadKalaToCalc for the year, date range and SefRad flag, and reads one
        /// result row.
        /// </summary>
        public static ErrorEntity InsertSanadKalaToCalc(int FinancialYear, string FromDate, string ToDate, bool SefRad, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = @"usp_InsertSanadKalaToCalc";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCommand.Parameters.AddWithValue("@FromDate", FromDate);
            sqlCommand.Parameters.AddWithValue("@ToDate", ToDate);
            sqlCommand.Parameters.AddWithValue("@SefRad", SefRad);

            IDataReader dr = sqlCommand.ExecuteReader();
            dr.Read();
            // RecordCount goes to ECode and RozCount to ECode1.
            ErrorEntity Err = new ErrorEntity { ECode = dr["RecordCount"].ToString(), ECode1 = dr["RozCount"].ToString() };
            dr.Close();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return Err;
        }

        /// <summary>
        /// Runs usp_UpdateSanadKalaFromTemp with no parameters.
        /// </summary>
        public static void UpdateSanadKalaFromTemp(SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = @"usp_UpdateSanadKalaFromTemp";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Runs usp_SanadKalaUpdateZero and returns the first column of its first result row as
        /// text.
        /// </summary>
        public static string SanadKalaUpdateZero(SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = @"usp_SanadKalaUpdateZero";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            string n = sqlCommand.ExecuteScalar().ToString();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return n;
        }

        /// <summary>
        /// Runs usp_UpdateOperationsFromTemp with no parameters.
        /// </summary>
        public static void UpdateOperationsFromTemp(SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = @"usp_UpdateOperationsFromTemp";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Runs usp_SanadKalaFix10R for the year up to ToDate.
        /// </summary>
        public static void SanadKalaFix10R(int FinancialYear, string ToDate, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = @"usp_SanadKalaFix10R";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCommand.Parameters.AddWithValue("@ToDate", ToDate);
            sqlCommand.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Returns, as a DataSet, the tblGlobalValue rows of the year whose GEarnedAccID and
        /// GCostAccID are both other than Guid.Empty, together with their subdetail ids and names.
        /// </summary>
        public static DataSet GetEarnCostGlobalValue(int FinancialYear, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = @"SELECT GEarnedAccID, GEarnedSubDetailId, GEarnedSubDetailId5, GEarnedSubDetailId6, EarnedSubDetail4, EarnedSubDetail5, EarnedSubDetail6,
	GCostAccID, GCostSubDetailId, GCostSubDetailId5, GCostSubDetailId6, CostSubDetail4, CostSubDetail5, CostSubDetail6
FROM tblGlobalValue
WHERE AccYear = @FinancialYear AND GEarnedAccID <> '00000000-0000-0000-0000-000000000000' AND GCostAccID <> '00000000-0000-0000-0000-000000000000'";

            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = sqlCommand;

            DataSet ds = new DataSet();
            sda.Fill(ds);

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return ds;
        }

        /// <summary>
        /// Lists YearMonthSanad records of the given type whose SanadDate falls in the range and
        /// year. It then adds the tblSanad rows of OperKind 155 in the same range that no
        /// YearMonthSanad row refers to. Those extra rows come back as type 1 with Month 0,
        /// YearMonthSanadID 0, NeedToEdit false and a NULL GYearMonthSanadID, which the loop leaves
        /// at the model's default.
        /// </summary>
        public static List<YearMonthSanadModel> SelectYearMonthSanadByDate(int FinancialYear, string FromDate, string ToDate, byte YearMonthTypeCode, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = @"SELECT YMS.GYearMonthSanadID, YMS.YearMonthSanadID, YMS.FinancialYear, YMS.[Month], NeedToEdit, YMS.YearMonthSanadTypeCode, YMS.GSanadID, YMST.YearMonthSanadTypeName
FROM  dbo.YearMonthSanad AS YMS INNER JOIN dbo.YearMonthSanadType AS YMST ON YMS.YearMonthSanadTypeCode = YMST.YearMonthSanadTypeCode
WHERE YMS.YearMonthSanadTypeCode = @YearMonthSanadTypeCode AND YMS.SanadDate BETWEEN @FromDate AND @ToDate AND YMS.FinancialYear = @FinancialYear
UNION ALL
SELECT NULL AS GYearMonthSanadID, 0 AS YearMonthSanadID, FinancialYear, 0 AS [Month], CAST(0 AS BIT) NeedToEdit, 1 AS YearMonthSanadTypeCode, GSanadID, N'قیمت گذاری کاردکس' AS YearMonthSanadTypeName
FROM  dbo.tblSanad 
WHERE OperKind = 155 AND SanadDate BETWEEN @FromDate AND @ToDate AND FinancialYear = @FinancialYear
	AND GSanadID NOT IN (SELECT GSanadID FROM  dbo.YearMonthSanad)";

            sqlCommand.Parameters.AddWithValue("@YearMonthSanadTypeCode", YearMonthTypeCode);
            sqlCommand.Parameters.AddWithValue("@FromDate", FromDate);
            sqlCommand.Parameters.AddWithValue("@ToDate", ToDate);
            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            IDataReader dr = sqlCommand.ExecuteReader();

            List<YearMonthSanadModel> result = new List<YearMonthSanadModel>();

            while (dr.Read())
            {
                YearMonthSanadModel ent = new YearMonthSanadModel();

                ent.FinancialYear = int.Parse(dr["FinancialYear"].ToString());
                ent.GSanadID = new Guid(dr["GSanadID"].ToString());

                if (dr["GYearMonthSanadID"] != DBNull.Value)
                    ent.GYearMonthSanadID = new Guid(dr["GYearMonthSanadID"].ToString());

                ent.Month = byte.Parse(dr["Month"].ToString());
                ent.YearMonthSanadID = int.Parse(dr["YearMonthSanadID"].ToString());
                ent.YearMonthSanadTypeCode = byte.Parse(dr["YearMonthSanadTypeCode"].ToString());
                ent.YearMonthSanadTypeName = dr["YearMonthSanadTypeName"].ToString();
                // NeedToEdit is a bit, read back as "True" or "False" for bool.Parse.
                ent.NeedToEdit = bool.Parse(dr["NeedToEdit"].ToString());

                result.Add(ent);
            }

            dr.Close();


            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return result;
        }



        /// <summary>
        /// Finds the first movement in the range at which a GKalaID's balance in a GInvID turns
        /// negative. The first query lists each pair moved in the range with its balance from
        /// earlier rows of the year; the LEFT JOIN makes that balance 0 when there are none. The
        /// second query loads every movement in the range ordered by date and Filo. The loops then
        /// replay the movements in memory.
        /// </summary>
        public static List<SanadKalaModel> SelectNagativeMojodi(string fromDate, string toDate, int FinancialYear, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sql = "SELECT DISTINCT GKalaID, GInvID INTO #tmpKalaList \r\n" +
                            "FROM   View_SanadKala Where OperDate Between @FromDate AND @ToDate AND FinancialYear = @FinancialYear ;\r\n" +
                            "                                \r\n" +
                            "SELECT #tmpKalaList.GKalaID, #tmpKalaList.GInvID, IsNull(Sum(Varede),0) - IsNull(Sum(Sadere),0) AS remain \r\n" +
                            "FROM #tmpKalaList LEFT OUTER JOIN (SELECT * FROM View_SanadKala Where OperDate < @FromDate AND FinancialYear = @FinancialYear) AS SndKala\r\n" +
                            "    ON #tmpKalaList.GKalaID = SndKala.GKalaID AND #tmpKalaList.GInvID = SndKala.GInvID\r\n" +
                            "GROUP BY #tmpKalaList.GKalaID, #tmpKalaList.GInvID";

            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = sql;
            sqlCommand.Parameters.AddWithValue("@FromDate", fromDate);
            sqlCommand.Parameters.AddWithValue("@ToDate", toDate);
            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            SqlDataAdapter sda1 = new SqlDataAdapter();
            sda1.SelectCommand = sqlCommand;

            DataSet ds1 = new DataSet();
            sda1.Fill(ds1);

            // sda1 reuses sqlCommand, so the second query only needs fresh parameters and new text
            // set through SelectCommand.
            sqlCommand.Parameters.Clear();

            sql = @"SELECT View_SanadKala.*, tblKala.KalaNo, tblKala.KalaName, tblInv.InvCode, tblInv.InvName
                            FROM View_SanadKala INNER JOIN tblKala On View_SanadKala.GKalaID = tblKala.GKalaID  
                            INNER JOIN tblInv On View_SanadKala.GInvID = tblInv.GInvID  
                        WHERE OperDate Between @FromDate AND @ToDate AND FinancialYear = @FinancialYear ORDER BY OperDate, Filo";


            sqlCommand.Parameters.AddWithValue("@FromDate", fromDate);
            sqlCommand.Parameters.AddWithValue("@ToDate", toDate);
            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            sda1.SelectCommand.CommandText = sql;
            DataSet ds2 = new DataSet();
            sda1.Fill(ds2);

            List<SanadKalaModel> Neg = new List<SanadKalaModel>();

            // DataRow lookups ignore case by default, so "Remain" finds the column named remain.
            // For each pair, Varede - Sadere is added movement by movement, and the first negative
            // result is recorded before breaking out, so each pair appears at most once. Example:
            // opening 5, then Sadere 3 gives 2 and Sadere 4 gives -2, so the second movement is
            // reported. The nested loops cost pairs × movements.
            foreach (DataRow dr in ds1.Tables[0].Rows)
            {
                decimal rm = decimal.Parse(dr["Remain"].ToString());

                foreach (DataRow drRiz in ds2.Tables[0].Rows)
                {
                    if (new Guid(dr["GKalaID"].ToString()) == new Guid(drRiz["GKalaID"].ToString()) &&
                        new Guid(dr["GInvID"].ToString()) == new Guid(drRiz["GInvID"].ToString()))
                    {
                        rm = rm + decimal.Parse(drRiz["Varede"].ToString()) - decimal.Parse(drRiz["Sadere"].ToString());

                        if (rm < 0)
                        {
                            AddToNagativeKala(Neg, drRiz);
                            break;
                        }
                    }
                }
            }

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return Neg;
        }

        /// <summary>
        /// Copies one movement row into a SanadKalaModel. The row must carry GOperID, GSanadKalaID,
        /// OperDate, OperName and OperNo from View_SanadKala, plus the joined tblKala and tblInv
        /// columns.
        /// </summary>
        private static void AddToNagativeKala(List<SanadKalaModel> result, DataRow drRiz)
        {
            SanadKalaModel ent = new SanadKalaModel();
            ent.GInvID = new Guid(drRiz["GInvID"].ToString());
            ent.GKalaID = new Guid(drRiz["GKalaID"].ToString());
            ent.GOperID = new Guid(drRiz["GOperID"].ToString());
            ent.GSanadKalaID = new Guid(drRiz["GSanadKalaID"].ToString());
            ent.InvCode = drRiz["InvCode"].ToString();
            ent.InvName = drRiz["InvName"].ToString();
            ent.KalaName = drRiz["KalaName"].ToString();
            ent.KalaNo = drRiz["KalaNo"].ToString();
            ent.OperDate = drRiz["OperDate"].ToString();
            ent.OperName = drRiz["OperName"].ToString();
            ent.OperNo = drRiz["OperNo"].ToString();

            result.Add(ent);
        }

        /// <summary>
        /// Lists balances that are negative up to toDate. Without SimplePricing, each movement row
        /// is returned when the balance over all rows on or before its date is below zero, so the
        /// same GKalaID can appear once per such row. With SimplePricing, one row per GKalaID and
        /// GInvID is returned when its yearly balance is negative, and OperDate carries the
        /// financial year instead of a date.
        /// </summary>
        public static List<SanadKalaModel> SelectNagativeMojodiForPricing(string toDate, int FinancialYear, bool SimplePricing, bool SefRad, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Without SefRad, sel1 fills SefareshNo and RadyabiNo with '', so the OUTER APPLY's
            // equality tests on them always hold and balances are kept per GKalaID and GInvID.
            // With SefRad the real columns are used, and sel also adds them to ORDER BY or GROUP
            // BY.
            string sel1 = ", '' AS [SefareshNo], '' AS [RadyabiNo]";
            string sel = "";
            if (SefRad)
            {
                sel = ", [SefareshNo], [RadyabiNo]";
                sel1 = ", [SefareshNo], [RadyabiNo]";
            }

            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            if (!SimplePricing)
            {
                // The balance compares OperDate with <=, so every row on the same date is counted,
                // not only the rows before the current one.
                sqlCommand.CommandText = @"CREATE TABLE #tmpSndKala (
	[SanadKalaID] int IDENTITY(1, 1) NOT NULL, 
	[GKalaID] uniqueidentifier,
	[GInvID] uniqueidentifier,
	[OperDate] nvarchar(10), 
	[Varede] decimal(18, 6), 
	[Sadere] decimal(18, 6), 
	[SefareshNo] nvarchar(50), 
	[RadyabiNo] nvarchar(50)
)

--DECLARE @FinancialYear int
--SET @FinancialYear = 1395

--DECLARE @OperDate nvarchar(10)
--SET @OperDate = '1395/12/30'

INSERT INTO #tmpSndKala ([OperDate], [Varede], [Sadere], [GKalaID], [GInvID], [SefareshNo], [RadyabiNo])
SELECT [OperDate], [Varede], [Sadere], [GKalaID], [GInvID]" + sel1 + @"
FROM [View_SanadKala]
WHERE FinancialYear = @FinancialYear
	AND OperDate <= @OperDate
ORDER BY GInvID, GKalaID" + sel + @", OperDate, Varede DESC, SanadKalaID

--SELECT * FROM #tmpSndKala

SELECT KalaNo, KalaName, vahed1, FaniNo, InvName, OperDate, T1.Remain, #tmpSndKala.GKalaID, #tmpSndKala.GInvID, [SefareshNo], [RadyabiNo]
FROM #tmpSndKala INNER JOIN TblKala ON #tmpSndKala.GKalaID = TblKala.GKalaID INNER JOIN 
		TblInv ON #tmpSndKala.GInvID = TblInv.GInvID OUTER APPLY
	(SELECT SUM(Varede) - SUM(Sadere) AS Remain FROM #tmpSndKala AS VS 
		WHERE VS.GKalaID = #tmpSndKala.GKalaID 
		  AND VS.GInvID = #tmpSndKala.GInvID
		  AND VS.OperDate <= #tmpSndKala.OperDate
		  --AND VS.SanadKalaID = #tmpSndKala.SanadKalaID
		  AND VS.SefareshNo = #tmpSndKala.SefareshNo
		  AND VS.RadyabiNo = #tmpSndKala.RadyabiNo) AS T1
WHERE T1.Remain < 0

DROP TABLE #tmpSndKala";

                // @OperDate is bound only for this batch; the SimplePricing query has no date
                // limit.
                sqlCommand.Parameters.AddWithValue("@OperDate", toDate);
            }
            else
                sqlCommand.CommandText = @"SELECT View_SanadKala.GKalaID, KalaNo, KalaName, vahed1, FaniNo, TblInv.GInvID, InvName, @FinancialYear AS OperDate, SUM(Varede) - SUM(Sadere) Remain" + sel1 + @"
FROM View_SanadKala INNER JOIN TblKala ON View_SanadKala.GKalaID = TblKala.GKalaID INNER JOIN 
	TblInv ON View_SanadKala.GInvID = TblInv.GInvID
WHERE FinancialYear = @FinancialYear
GROUP BY View_SanadKala.GKalaID, KalaNo, KalaName, vahed1, FaniNo, TblInv.GInvID, InvName" + sel + @"
HAVING SUM(Varede) - SUM(Sadere) < 0";

            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            IDataReader dr = sqlCommand.ExecuteReader();

            List<SanadKalaModel> result = new List<SanadKalaModel>();

            while (dr.Read())
            {
                SanadKalaModel ent = new SanadKalaModel();
                ent.KalaNo = dr["KalaNo"].ToString();
                ent.KalaName = dr["KalaName"].ToString();
                ent.vahed1 = dr["vahed1"].ToString();
                ent.FaniNo = dr["FaniNo"].ToString();
                ent.InvName = dr["InvName"].ToString();
                ent.OperDate = dr["OperDate"].ToString();
                ent.GKalaID = new Guid(dr["GKalaID"].ToString());
                ent.GInvID = new Guid(dr["GInvID"].ToString());
                ent.Remain = decimal.Parse(dr["Remain"].ToString());
                ent.SefareshNo = dr["SefareshNo"].ToString();
                ent.RadyabiNo = dr["RadyabiNo"].ToString();

                result.Add(ent);
            }

            dr.Close();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return result;
        }

        /// <summary>
        /// Checks one GInvID for the year in two passes that add to one list. The first pass finds
        /// GKalaIDs whose quantity balance is 0 but whose value balance lies beyond ±1,000. The
        /// second finds those with a negative quantity or value balance. A GKalaID with quantity 0
        /// and value below -1,000 meets both tests and is listed twice.
        /// </summary>
        public static List<SanadKalaModel> SelectNagativeMojodi(int FinancialYear, Guid GInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = @"SELECT GKalaID, SUM(Varede) - SUM(Sadere) AS Remain, SUM(VaredePrice) - SUM(SaderePrice) AS RemainPrice
FROM View_SanadKala
WHERE FinancialYear = @FinancialYear AND GInvID = @GInvID
GROUP BY GKalaID
HAVING SUM(Varede) - SUM(Sadere) = 0 AND (SUM(VaredePrice) - SUM(SaderePrice) > 1000 OR SUM(VaredePrice) - SUM(SaderePrice) < -1000)";

            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCommand.Parameters.AddWithValue("@GInvID", GInvID);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            IDataReader dr = sqlCommand.ExecuteReader();

            List<SanadKalaModel> result = new List<SanadKalaModel>();

            while (dr.Read())
            {
                SanadKalaModel ent = new SanadKalaModel();
                ent.GKalaID = new Guid(dr["GKalaId"].ToString());
                ent.Remain = decimal.Parse(dr["Remain"].ToString());
                ent.RemainPrice = decimal.Parse(dr["RemainPrice"].ToString());

                result.Add(ent);
            }

            dr.Close();

            sqlCommand.CommandText = @"SELECT GKalaID, SUM(Varede) - SUM(Sadere) AS Remain, SUM(VaredePrice) - SUM(SaderePrice) AS RemainPrice
FROM View_SanadKala
WHERE FinancialYear = @FinancialYear AND GInvID = @GInvID
GROUP BY GKalaID
HAVING SUM(Varede) - SUM(Sadere) < 0 OR SUM(VaredePrice) - SUM(SaderePrice) < 0";

            sqlCommand.Parameters.Clear();
            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCommand.Parameters.AddWithValue("@GInvID", GInvID);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            dr = sqlCommand.ExecuteReader();

            while (dr.Read())
            {
                SanadKalaModel ent = new SanadKalaModel();
                ent.GKalaID = new Guid(dr["GKalaId"].ToString());
                ent.Remain = decimal.Parse(dr["Remain"].ToString());
                ent.RemainPrice = decimal.Parse(dr["RemainPrice"].ToString());

                result.Add(ent);
            }

            dr.Close();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return result;
        }

        /// <summary>
        /// Returns true when at least one Production in the range and year has HavePeymankar = 1
        /// but no ProductionService row. The LEFT JOIN with IS NULL picks out those productions.
        /// </summary>
        public static bool HaveIndustryWithoutOtherCost(DateTime FromDate, DateTime ToDate, int FinancialYear, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            bool Result = false;

            string sql = @"SELECT TOP 1 1
FROM   dbo.Production LEFT OUTER JOIN dbo.ProductionService ON dbo.Production.GProductionId = dbo.ProductionService.GProductionId
WHERE  dbo.Production.HavePeymankar = 1 AND dbo.Production.ProductionDate BETWEEN @FromDate AND @ToDate AND
	   dbo.ProductionService.GProductionId IS NULL AND FinancialYear = @FinancialYear";

            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = sql;
            sqlCommand.Parameters.AddWithValue("@FromDate", FromDate);
            sqlCommand.Parameters.AddWithValue("@ToDate", ToDate);
            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            object o = sqlCommand.ExecuteScalar();

            // Only a returned 1 sets true; ExecuteScalar returns null when no row matches.
            if (o != null && o.ToString() == "1")
                Result = true;

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return Result;
        }

        /// <summary>
        /// Builds debit and credit lines for OperKind 148 movements dated in the range. Rows with
        /// codes 1, 18, 2 and 12 each give one line on their tblInv accounts, with the row's prices
        /// as debit and credit. The code-18 SaderePrice total is repeated as a debit on
        /// GIngCostAccId and as a credit on GAbsMaterialAccId. Service cost from
        /// GetKalaFromPymankarService in the range becomes a credit on GAbsPaymankarAccId.
        /// MonthName is appended to each description.
        /// </summary>
        public static List<JalnovoAccModel.SanadradModel> GetKalaFromPymankar(string FromDate, string ToDate, string MonthName, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = @"SELECT VaredePrice AS Debit, SaderePrice AS Credit, GAccID, GTafzilID, GTafzilID5, GTafzilID6,
	N'قیمت تمام شده دریافت محصول از پیمانکار ' + @MonthName AS [Description]
FROM View_SanadKala INNER JOIN tblInv ON View_SanadKala.GInvID = tblInv.GInvID
WHERE OperDate BETWEEN @FromDate AND @ToDate AND OperKindCode = 1 AND OperKind = 148
UNION ALL
SELECT VaredePrice AS Debit, SaderePrice AS Credit, GAccID, GTafzilID, GTafzilID5, GTafzilID6,
	N'قیمت تمام شده مواد مصرفی دریافت کالا از پیمانکار ' + @MonthName AS [Description]
FROM View_SanadKala INNER JOIN tblInv ON View_SanadKala.GInvID = tblInv.GInvID
WHERE OperDate BETWEEN @FromDate AND @ToDate AND OperKindCode = 18 AND OperKind = 148
UNION ALL
SELECT VaredePrice AS Debit, SaderePrice AS Credit, GAccID, GTafzilID, GTafzilID5, GTafzilID6,
	N'قیمت تمام شده مواد برگشتی دریافت کالا از پیمانکار ' + @MonthName AS [Description]
FROM View_SanadKala INNER JOIN tblInv ON View_SanadKala.GInvID = tblInv.GInvID
WHERE OperDate BETWEEN @FromDate AND @ToDate AND OperKindCode = 2 AND OperKind = 148
UNION ALL
SELECT VaredePrice AS Debit, SaderePrice AS Credit, GAccID, GTafzilID, GTafzilID5, GTafzilID6,
	N'قیمت تمام شده مواد برگشتی دریافت کالا از پیمانکار ' + @MonthName AS [Description]
FROM View_SanadKala INNER JOIN tblInv ON View_SanadKala.GInvID = tblInv.GInvID
WHERE OperDate BETWEEN @FromDate AND @ToDate AND OperKindCode = 12 AND OperKind = 148
UNION ALL
SELECT SUM(SaderePrice) AS Debit, 0 AS Credit, GIngCostAccId, GIngCostSubDetailId4, GIngCostSubDetailId5, GIngCostSubDetailId6,
	N'قیمت تمام شده هزینه مواد مصرفی دریافت کالا از پیمانکار ' + @MonthName AS [Description]
FROM View_SanadKala CROSS JOIN PeymankarSanadSetting
WHERE OperDate BETWEEN @FromDate AND @ToDate AND OperKindCode = 18 AND OperKind = 148
GROUP BY GIngCostAccId, GIngCostSubDetailId4, GIngCostSubDetailId5, GIngCostSubDetailId6
UNION ALL
SELECT 0 AS Debit, SUM(SaderePrice) AS Credit, GAbsMaterialAccId, GAbsMaterialSubDetailId4, GAbsMaterialSubDetailId5, GAbsMaterialSubDetailId6,
	N'قیمت تمام شده جذب مواد مصرفی دریافت کالا از پیمانکار ' + @MonthName AS [Description]
FROM View_SanadKala CROSS JOIN PeymankarSanadSetting
WHERE OperDate BETWEEN @FromDate AND @ToDate AND OperKindCode = 18 AND OperKind = 148
GROUP BY GAbsMaterialAccId, GAbsMaterialSubDetailId4, GAbsMaterialSubDetailId5, GAbsMaterialSubDetailId6
UNION ALL
SELECT 0 AS Debit, SUM(gkps.Quantity * UnitPrice) AS Credit, GAbsPaymankarAccId, GAbsPaymankarSubDetailId4, GAbsPaymankarSubDetailId5, GAbsPaymankarSubDetailId6,
	N'قیمت تمام شده جذب دستمزد دریافت کالا از پیمانکار ' + @MonthName AS [Description]
FROM GetKalaFromPymankarService AS gkps INNER JOIN GetKalaFromPymankar AS gkp ON gkps.GGetKalaFromPymankarID = gkp.GGetKalaFromPymankarID CROSS JOIN PeymankarSanadSetting
WHERE GetKalaFromPymankarDate BETWEEN @FromDate AND @ToDate
GROUP BY GAbsPaymankarAccId, GAbsPaymankarSubDetailId4, GAbsPaymankarSubDetailId5, GAbsPaymankarSubDetailId6";

            // The settings accounts come from a CROSS JOIN with PeymankarSanadSetting, so each
            // settings row gives its own line. Grouped branches with no movements in the range
            // return no line at all.
            sqlCommand.Parameters.AddWithValue("@FromDate", FromDate);
            sqlCommand.Parameters.AddWithValue("@ToDate", ToDate);
            sqlCommand.Parameters.AddWithValue("@MonthName", MonthName);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            IDataReader dr = sqlCommand.ExecuteReader();

            List<JalnovoAccModel.SanadradModel> ret = new List<JalnovoAccModel.SanadradModel>();
            while (dr.Read())
            {
                JalnovoAccModel.SanadradModel ent = new JalnovoAccModel.SanadradModel();

                // Account ids that are NULL stay at the model's default. The serial, currency and
                // voucher fields are filled with fixed empty values.
                if (dr["GAccID"] != DBNull.Value)
                    ent.GAccID = new Guid(dr["GAccID"].ToString());

                ent.GSerialID = Guid.Empty;

                if (dr["GTafzilID"] != DBNull.Value)
                    ent.GSubDetailID = new Guid(dr["GTafzilID"].ToString());

                if (dr["GTafzilID5"] != DBNull.Value)
                    ent.GSubDetailID5 = new Guid(dr["GTafzilID5"].ToString());

                if (dr["GTafzilID6"] != DBNull.Value)
                    ent.GSubDetailID6 = new Guid(dr["GTafzilID6"].ToString());

                if (dr["Credit"] != DBNull.Value)
                    ent.Credit = decimal.Parse(dr["Credit"].ToString());

                if (dr["Debit"] != DBNull.Value)
                    ent.Debit = decimal.Parse(dr["Debit"].ToString());

                ent.CurrencyPrice = 0;
                ent.CurrencyRate = 0;
                ent.GCurrencyTypeID = Guid.Empty;
                ent.CurrencyTypeName = "";
                ent.Description = dr["Description"].ToString();
                ent.PriceType = 0;
                ent.GSanadID = Guid.Empty;

                ret.Add(ent);
            }

            dr.Close();

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return ret;
        }

        /// <summary>
        /// Deletes every YearMonthSanad record of the model's type, month and year, whatever its
        /// SanadDate.
        /// </summary>
        public static void DeleteYearMonthSanad(YearMonthSanadModel YearMonthSanad, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sql = @"DELETE FROM dbo.YearMonthSanad WHERE YearMonthSanad.YearMonthSanadTypeCode = @YearMonthSanadTypeCode AND YearMonthSanad.Month = @Month AND YearMonthSanad.FinancialYear = @FinancialYear";

            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = sql;
            sqlCommand.Parameters.AddWithValue("@YearMonthSanadTypeCode", YearMonthSanad.YearMonthSanadTypeCode);
            sqlCommand.Parameters.AddWithValue("@Month", YearMonthSanad.Month);
            sqlCommand.Parameters.AddWithValue("@FinancialYear", YearMonthSanad.FinancialYear);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            sqlCommand.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Returns VaredePrice plus SaderePrice summed over the operation's rows in one GInvID, or
        /// 0 when there are none.
        /// </summary>
        public static decimal GetSumPrice(Guid GOperID, Guid GInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sql = @"Select ISNULL(Sum(VaredePrice), 0) + ISNULL(SUM(SaderePrice), 0) AS SumPrice From View_SanadKala 
                                Where GOperID = @GOperID AND GInvID = @GInvID";

            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = sql;
            sqlCommand.Parameters.AddWithValue("@GOperID", GOperID);
            sqlCommand.Parameters.AddWithValue("@GInvID", GInvID);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            object o = sqlCommand.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return decimal.Parse(o.ToString());
        }

        /// <summary>
        /// Same sum, limited to rows whose IsAward equals the flag.
        /// </summary>
        public static decimal GetSumPrice(Guid GOperID, Guid GInvID, bool IsAward, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sql = @"Select ISNULL(Sum(VaredePrice), 0) + ISNULL(SUM(SaderePrice), 0) AS SumPrice From View_SanadKala 
                                Where GOperID = @GOperID AND GInvID = @GInvID AND IsAward = @IsAward";

            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = sql;
            sqlCommand.Parameters.AddWithValue("@GOperID", GOperID);
            sqlCommand.Parameters.AddWithValue("@GInvID", GInvID);
            sqlCommand.Parameters.AddWithValue("@IsAward", IsAward);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            object o = sqlCommand.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return decimal.Parse(o.ToString());
        }

        /// <summary>
        /// Lists the distinct operations in the range, using the same OperKind filters and
        /// OrderSadere splice as SelectOperationByDate except that OperKind 144 is not excluded.
        /// GBranchID comes from the linked SaleFactorMaster or, failing that, from
        /// SaleReturnFactorMaster. GSubDetailID is the receipt's GTafzil5Id for OperKind 133 code
        /// 99, the order's GTafzilID5 for OperKind 134 code 2, and otherwise the branch's
        /// GSubDetailID, with Guid.Empty when NULL.
        /// </summary>
        public static DataSet SelectOperationForSanad(string fromDate, string toDate, bool OrderSadere, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string Resh = " AND OperKindCode <> 10";
            string OrderSadereWhere = "";

            if (OrderSadere)
            {
                OrderSadereWhere = ", 10";
                Resh = "";
            }

            if (OrderSadere)
                Resh = "";

            string sql = @"SELECT SndBrnch.GOperID, SndBrnch.OperKind, SndBrnch.OperKindCode, SndBrnch.GInvID, SndBrnch.OperDate, Branches.GBranchId, 
    ISNULL(CASE WHEN OperKind = 133 AND OperKindCode = 99 THEN tblReceiptStock.GTafzil5Id 
    WHEN OperKind = 134 AND OperKindCode = 2  THEN tblOrderStock.GTafzilID5 ELSE Branches.GSubDetailID END, '00000000-0000-0000-0000-000000000000') AS GSubDetailID
FROM 
(
	SELECT DISTINCT dbo.View_SanadKala.GOperID, dbo.View_SanadKala.OperKind, dbo.View_SanadKala.OperKindCode, dbo.View_SanadKala.GInvID, dbo.View_SanadKala.OperDate, 
					COALESCE (dbo.SaleFactorMaster.GBranchID, dbo.SaleReturnFactorMaster.GBranchID) AS GBranchID
	FROM dbo.View_SanadKala LEFT OUTER JOIN
			SalefactorOrderStock ON dbo.View_SanadKala.GOperID = SalefactorOrderStock.OrderStockId LEFT OUTER JOIN
			dbo.SaleFactorMaster ON SalefactorOrderStock.SalefactorId = dbo.SaleFactorMaster.GSaleFactorMasterID LEFT OUTER JOIN 
			dbo.SaleReturnFactorMaster ON dbo.SaleReturnFactorMaster.GRecieptStockId = dbo.View_SanadKala.GOperID  
	WHERE (OperKind <> 136) AND (OperKind <> 132) AND (OperKind <> 133 OR (OperKind = 133 AND OperKindCode IN (6, 99" + OrderSadereWhere + "))) AND " +
	"		  (OperKind <> 134 OR (OperKind = 134 " + Resh + ")) AND " +
          "(OperKind <> 140 OR (OperKind = 140 AND OperKindCode IN (1, 2)))" +
    @" AND OperDate BETWEEN @FromDate AND @ToDate
) AS SndBrnch LEFT OUTER JOIN Branches ON SndBrnch.GBranchID = Branches.GBranchId LEFT OUTER JOIN 
    tblReceiptStock ON tblReceiptStock.GReceiptStockID = SndBrnch.GOperID LEFT OUTER JOIN 
    tblOrderStock ON tblOrderStock.GOrderStockID = SndBrnch.GOperID
ORDER BY OperDate";

            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = sql;
            sqlCommand.Parameters.AddWithValue("@FromDate", fromDate);
            sqlCommand.Parameters.AddWithValue("@ToDate", toDate);

            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = sqlCommand;

            DataSet ds = new DataSet();
            sda.Fill(ds);

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return ds;
        }

        /// <summary>
        /// Returns one row with the summed VaredePrice (vp) and SaderePrice (sp) of the operation
        /// in one GInvID, 0 when empty.
        /// </summary>
        public static DataSet GetSanadKalaPrice(Guid GOperID, Guid GInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = @"SELECT ISNULL(SUM(VaredePrice), 0) AS vp, ISNULL(SUM(SaderePrice), 0) AS sp 
FROM  View_SanadKala 
WHERE GOperID = @GOperID AND GInvID = @GInvID";

            sqlCommand.Parameters.AddWithValue("@GOperID", GOperID);
            sqlCommand.Parameters.AddWithValue("@GInvID", GInvID);

            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = sqlCommand;

            DataSet ds = new DataSet();
            sda.Fill(ds);

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return ds;
        }

        public static DataSet GetTransferPrice(string FromDate, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sl = @"SELECT ISNULL(SUM(VaredePrice), 0) AS VaredePrice, ISNULL(SUM(SaderePrice), 0) AS SaderePrice, 0 AS CostPrice, 
	Inv.GInvID, Inv.GAccID, ISNULL(Inv.GTafzilID, @NG) AS GTafzilID, ISNULL(Inv.GTafzilID5, @NG) AS GTafzilID5, ISNULL(Inv.GTafzilID6, @NG) AS GTafzilID6,
	@NG AS GDebitAccID, @NG AS GDebitSubDetailID, @NG AS GDebitSubDetailID5, @NG AS GDebitSubDetailID6
FROM  View_SanadKala AS SK INNER JOIN tblInv AS Inv ON SK.GInvID = Inv.GInvID
WHERE OperDate BETWEEN @FromDate AND @ToDate AND OperKind = 135
GROUP BY Inv.GInvID, Inv.GAccID, Inv.GTafzilID, Inv.GTafzilID5, Inv.GTafzilID6
UNION ALL
SELECT Quantity * UnitPrice AS VaredePrice, 0 AS SaderePrice, Quantity * UnitPrice AS CostPrice, 
	Inv.GInvID, Inv.GAccID, ISNULL(Inv.GTafzilID, @NG) AS GTafzilID, ISNULL(Inv.GTafzilID5, @NG) AS GTafzilID5, ISNULL(Inv.GTafzilID6, @NG) AS GTafzilID6,
	GDebitAccID, GDebitSubDetailID, GDebitSubDetailID5, GDebitSubDetailID6
FROM TransferService AS TS INNER JOIN tblTransfer AS Tr ON TS.GTransferId = Tr.GTransferID INNER JOIN 
	tblInv AS Inv ON Tr.GToInvID = Inv.GInvID
WHERE Tr.TransferDate BETWEEN @FromDate AND @ToDate";

            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = sl;
            sqlCommand.Parameters.AddWithValue("@NG", Guid.Empty);
            sqlCommand.Parameters.AddWithValue("@FromDate", FromDate);
            sqlCommand.Parameters.AddWithValue("@ToDate", ToDate);

            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = sqlCommand;

            DataSet ds = new DataSet();
            sda.Fill(ds);

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return ds;
        }

        /// <summary>
        /// Returns an open reader that the caller must read and close. It sums TotalPrice of
        /// dbo.SanadKala rows matching the order's items on GInvID, GKalaID, SefareshNo, RadyabiNo
        /// and description, grouped by the order's and items' account ids. QfiPrice and TotalPrice
        /// carry the same sum.
        /// </summary>
        public static IDataReader SelectOrderStockItems(Guid GOrderStockID, Guid GInvId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = @"SELECT SUM(SK.TotalPrice) AS QfiPrice, SUM(SK.TotalPrice) AS TotalPrice,
    Osk.GTafzilID, OSI.GAccID, OSI.GSubDetailID AS GSubDetailID4, OSI.GSubDetailID5, OSI.GSubDetailID6
FROM  dbo.tblOrderStockItems AS OSI INNER JOIN
    dbo.tblOrderStock AS Osk ON OSI.GOrderStockID = Osk.GOrderStockID INNER JOIN
    dbo.SanadKala AS SK ON OSI.GInvID = SK.GInvID 
	AND OSI.GKalaID = SK.GKalaID AND 
    OSI.RadyabiNo = SK.RadyabiNo 
	AND OSI.SefareshNo = SK.SefareshNo 
	AND Osk.GOrderStockID = SK.GOperID
	AND OsI.KalaDescript = SK.Descript
WHERE OSI.GOrderStockID = @GOrderStockID AND OSI.GInvId = @GInvId
GROUP BY Osk.GTafzilID, OSI.GAccID, OSI.GSubDetailID, OSI.GSubDetailID5, OSI.GSubDetailID6";

            sqlCommand.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);
            sqlCommand.Parameters.AddWithValue("@GInvId", GInvId);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            return sqlCommand.ExecuteReader();
        }

        /// <summary>
        /// Returns an open reader with one row, which the caller must close. The row puts the
        /// order's SanadKala total, as QfiPrice, next to the items' Sum(Quantityv1 × UnitPrice -
        /// DiscountPrice) and Sum(VATPrice).
        /// </summary>
        public static IDataReader SelectOrderStockItems_RetBuy(Guid GOrderStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sl = @"SELECT SUM(QfiPrice) AS QfiPrice, SUM(MasterQFiPrice) AS MasterQFiPrice, SUM(MasterVatPrice) AS MasterVatPrice
FROM (SELECT SUM(TotalPrice) AS QfiPrice, SUM(TotalPrice) AS TotalPrice, 0 AS MasterQFiPrice, 0 AS MasterVatPrice
		FROM  dbo.SanadKala
		WHERE GOperID = @GOrderStockID
	  UNION ALL
		SELECT 0 AS QfiPrice, 0 AS TotalPrice, SUM(Quantityv1 * UnitPrice - DiscountPrice) AS MasterQFiPrice, SUM(VATPrice) AS MasterVatPrice
		FROM  dbo.tblOrderStockItems
		WHERE GOrderStockID = @GOrderStockID) AS RetBuy";

            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = sl;
            sqlCommand.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            return sqlCommand.ExecuteReader();
        }

        /// <summary>
        /// Lists each Production dated in the range once, with OperDate from dbo.DateMDToSHD2.
        /// IsKala is true when the product exists in tblKala, and the account ids use Guid.Empty
        /// for NULL.
        /// </summary>
        public static DataSet SelectForSanadProduction(string fromDate, string toDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sql = @"DECLARE @EmGu uniqueidentifier
SET @EmGu = '00000000-0000-0000-0000-000000000000'
SELECT DISTINCT GProductionId AS GOperID, dbo.DateMDToSHD2(ProductionDate) AS OperDate,
	CASE WHEN KalaNo IS NULL THEN CAST(0 AS BIT) ELSE CAST(1 AS BIT) END AS IsKala,
	ISNULL(GAccId, @EmGu) AS GAccId, ISNULL(GSubDetailId, @EmGu) AS GSubDetailId, 
	ISNULL(GSubDetailId5, @EmGu) AS GSubDetailId5, ISNULL(GSubDetailId6, @EmGu) AS GSubDetailId6
FROM Production LEFT OUTER JOIN tblKala ON Production.GProductId = tblKala.GKalaID
WHERE dbo.DateMDToSHD2(ProductionDate) BETWEEN @FromDate AND @ToDate 
ORDER BY OperDate";

            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = sql;
            sqlCommand.Parameters.AddWithValue("@FromDate", fromDate);
            sqlCommand.Parameters.AddWithValue("@ToDate", toDate);

            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = sqlCommand;

            DataSet ds = new DataSet();
            sda.Fill(ds);

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return ds;
        }

        /// <summary>
        /// Returns summed VaredePrice and SaderePrice per GInvID for one operation.
        /// </summary>
        public static DataSet GetProductionPrice(Guid GOperID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = @"SELECT ISNULL(SUM(VaredePrice), 0) AS vp, ISNULL(SUM(SaderePrice), 0) AS sp, GInvID 
FROM View_SanadKala 
WHERE GOperID = @GOperID 
GROUP BY GInvID";

            sqlCommand.Parameters.AddWithValue("@GOperID", GOperID);

            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = sqlCommand;

            DataSet ds = new DataSet();
            sda.Fill(ds);

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return ds;
        }

        /// <summary>
        /// Reads DirectPaymentPrice, OverHeadPrice and SumOtherPrice from the production's
        /// View_SanadKala row with code 1 and Varede above zero. These are the column names
        /// UpdateUnitPrice_Production writes in [Calc].SanadKala. Each ref value is replaced only
        /// when its column is not NULL, and nothing changes when no row exists.
        /// </summary>
        public static void CalculatePaymentForProduct(Guid GProductionID, ref decimal PaymentPrice, ref decimal SarbarPrice, ref bool HavePeymankar, ref decimal SumOtherPrice,
            int yYear, int Month, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // --------- دستمزد مستقیم ، سربار ، هزینه خارجی
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = @"SELECT DirectPaymentPrice, OverHeadPrice, SumKalaPrice, SumOtherPrice
FROM  dbo.View_SanadKala 
WHERE GOperID = @GProductionId AND OperKindCode = 1 AND Varede > 0";

            sqlCommand.Parameters.AddWithValue("@GProductionId", GProductionID);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            IDataReader dr = sqlCommand.ExecuteReader();

            if (dr.Read())
            {
                if (dr["DirectPaymentPrice"] != DBNull.Value)
                    PaymentPrice = decimal.Parse(dr["DirectPaymentPrice"].ToString());

                if (dr["OverHeadPrice"] != DBNull.Value)
                    SarbarPrice = decimal.Parse(dr["OverHeadPrice"].ToString());

                if (dr["SumOtherPrice"] != DBNull.Value)
                    SumOtherPrice = decimal.Parse(dr["SumOtherPrice"].ToString());

                // HavePeymankar follows SumOtherPrice, which may still hold the caller's value
                // when the column was NULL. Example: SumOtherPrice 500 sets it to true.
                if (SumOtherPrice > 0)
                    HavePeymankar = true;
                else
                    HavePeymankar = false;

            }

            dr.Close();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Builds debit lines for one order in one GInvID. SaderePrice is summed per KalaGroup
        /// BTAccID, and each subdetail level is chosen by the group's Kind: 1 is the group's own
        /// id, 2 the branch's, 3 the sale factor's debit id, 4 the order's, and anything else NULL.
        /// The inner joins require the order to have a sale factor, branch and KalaGroup, and only
        /// sums above zero become lines.
        /// </summary>
        public static List<JalnovoAccModel.SanadradModel> GetBTSanadradDebit(Guid GOperID, Guid GInvID, bool IsAward,
            string MonthName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = @"SELECT ISNULL(SUM(SK.SaderePrice), 0) AS SumPrice, KG.BTAccID, 
	CASE KG.BTTafzil4Kind WHEN 1 THEN KG.BTTafzilID4 WHEN 2 THEN BR.GSubDetailID WHEN 3 THEN SF.DebitTafzilID4 WHEN 4 THEN Ord.GTafzilID ELSE NULL END AS BTSdtl4,
	CASE KG.BTTafzil5Kind WHEN 1 THEN KG.BTTafzilID5 WHEN 2 THEN BR.GSubDetailID WHEN 3 THEN SF.DebitTafzilID5 WHEN 4 THEN Ord.GTafzilID ELSE NULL END AS BTSdtl5,
	CASE KG.BTTafzil6Kind WHEN 1 THEN KG.BTTafzilID6 WHEN 2 THEN BR.GSubDetailID WHEN 3 THEN SF.DebitTafzilID6 WHEN 4 THEN Ord.GTafzilID ELSE NULL END AS BTSdtl6
FROM dbo.View_SanadKala AS SK INNER JOIN 
	dbo.tblOrderStock AS Ord ON Ord.GOrderStockID = SK.GOperID INNER JOIN
	SalefactorOrderStock AS SOS ON Ord.GOrderStockID = SOS.OrderStockId INNER JOIN
    dbo.SaleFactorMaster AS SF ON SF.GSaleFactorMasterId = SOS.SalefactorId INNER JOIN
    dbo.Branches AS BR ON SF.GBranchID = BR.GBranchId INNER JOIN
    dbo.KalaGroup AS KG ON SK.GGroupID = KG.GGroupID
WHERE SK.GOperID = @GOperID AND SK.GInvID = @GInvID AND SK.IsAward = @IsAward
GROUP BY KG.BTAccID, KG.BTTafzil4Kind, KG.BTTafzilID4, KG.BTTafzil5Kind, KG.BTTafzilID5, KG.BTTafzil6Kind, KG.BTTafzilID6, SF.DebitTafzilID4, SF.DebitTafzilID5, SF.DebitTafzilID6, BR.GSubDetailID, Ord.GTafzilID
HAVING ISNULL(SUM(SK.SaderePrice), 0) > 0";

            sqlCommand.Parameters.AddWithValue("@GOperID", GOperID);
            sqlCommand.Parameters.AddWithValue("@GInvID", GInvID);
            sqlCommand.Parameters.AddWithValue("@IsAward", IsAward);
 
            IDataReader dr = sqlCommand.ExecuteReader();

            List<JalnovoAccModel.SanadradModel> ret = new List<JalnovoAccModel.SanadradModel>();
            while (dr.Read())
            {
                JalnovoAccModel.SanadradModel ent = new JalnovoAccModel.SanadradModel();

                if (dr["BTAccID"] != DBNull.Value)
                    ent.GAccID = new Guid(dr["BTAccID"].ToString());

                if (dr["BTSdtl4"] != DBNull.Value)
                    ent.GSubDetailID = new Guid(dr["BTSdtl4"].ToString());

                if (dr["BTSdtl5"] != DBNull.Value)
                    ent.GSubDetailID5 = new Guid(dr["BTSdtl5"].ToString());

                if (dr["BTSdtl6"] != DBNull.Value)
                    ent.GSubDetailID6 = new Guid(dr["BTSdtl6"].ToString());

                if (dr["SumPrice"] != DBNull.Value)
                    ent.Debit = decimal.Parse(dr["SumPrice"].ToString());

                ent.GSerialID = Guid.Empty;
                ent.Credit = 0;
                ent.CurrencyPrice = 0;
                ent.CurrencyRate = 0;
                ent.GCurrencyTypeID = Guid.Empty;
                ent.CurrencyTypeName = "";
                ent.Description = "قیمت تمام شده کالای فروش رفته " + MonthName;
                ent.PriceType = 0;
                ent.GSanadID = Guid.Empty;

                ret.Add(ent);
            }

            dr.Close();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return ret;

        }

        /// <summary>
        /// Material cost of a production: SaderePrice - VaredePrice of its InvKalaTypeId 2 rows
        /// that match ingredients on Sadere = Amount. Added to it is the same difference for kind-1
        /// loss rows that match on Varede = Amount, where the loss rows' VaredePrice counts as
        /// negative. Example: ingredients of 1,000 and a loss row of 200 give 800.
        /// </summary>
        public static decimal GetSumMaterialsForProduct(Guid GOperID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = @"SELECT ISNULL(SUM(SaderePrice - VaredePrice), 0) AS SumSaderePrice
FROM (  SELECT SK.SaderePrice, SK.VaredePrice
	    FROM tblKala AS Kl INNER JOIN dbo.View_SanadKala AS SK ON Kl.GKalaID = SK.GKalaID INNER JOIN
			ProductionIngredients AS PIG ON SK.GOperID = PIG.GProductionId AND SK.GKalaID = PIG.GKalaId 
		    AND SK.GInvID = PIG.GInvID AND SK.SefareshNo = PIG.SefareshNo AND SK.RadyabiNo = PIG.RadyabiNo
		    AND SK.Sadere = PIG.Amount
	    WHERE GOperID = @GOperID AND OperKind = 150 AND InvKalaTypeId = 2
        UNION ALL
        SELECT SaderePrice, SK.VaredePrice
        FROM  tblKala AS Kl INNER JOIN dbo.View_SanadKala AS SK ON Kl.GKalaID = SK.GKalaID INNER JOIN 
            ProductionLossProduct AS Pls ON SK.GOperID = Pls.GProductionId AND SK.GKalaID = Pls.GKalaId 
        	AND SK.GInvID = Pls.GInvID AND SK.SefareshNo = Pls.SefareshNo AND SK.RadyabiNo = Pls.RadyabiNo
        	AND SK.Varede = Pls.Amount
        WHERE ProductionLossKindId = 1 AND GOperID = @GOperID AND OperKind = 150 AND InvKalaTypeId = 2) AS SndKala";

            sqlCommand.Parameters.AddWithValue("@GOperID", GOperID);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            IDataReader dr = sqlCommand.ExecuteReader();

            decimal SumSaderePrice = 0;
            if (dr.Read())
                SumSaderePrice = decimal.Parse(dr["SumSaderePrice"].ToString());

            dr.Close();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return SumSaderePrice;
        }

        /// <summary>
        /// Returns an open reader over one IndustrySanadSetting row, which the caller must close.
        /// TOP 1 without ORDER BY may pick any row.
        /// </summary>
        public static IDataReader SelectIndustrySanadSetting(SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = "SELECT TOP 1 * FROM IndustrySanadSetting";

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            return sqlCommand.ExecuteReader();
        }


        /// <summary>
        /// Replaces a record: it first deletes any row with the same type, month, year and
        /// SanadDate, then inserts the new one, so running it twice leaves one row.
        /// </summary>
        public static void InsertYearMonthSanad(YearMonthSanadModel YearMonthSanad, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = "DELETE FROM dbo.YearMonthSanad WHERE YearMonthSanad.YearMonthSanadTypeCode = @YearMonthSanadTypeCode AND YearMonthSanad.Month = @Month AND YearMonthSanad.FinancialYear = @FinancialYear AND SanadDate = @SanadDate";
            sqlCommand.Parameters.AddWithValue("@YearMonthSanadTypeCode", YearMonthSanad.YearMonthSanadTypeCode);
            sqlCommand.Parameters.AddWithValue("@Month", YearMonthSanad.Month);
            sqlCommand.Parameters.AddWithValue("@FinancialYear", YearMonthSanad.FinancialYear);
            sqlCommand.Parameters.AddWithValue("@SanadDate", YearMonthSanad.SanadDate);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            sqlCommand.ExecuteNonQuery();


            sqlCommand.Parameters.Clear();

            sqlCommand.CommandText = @"INSERT INTO dbo.YearMonthSanad ([FinancialYear],[Month],[YearMonthSanadTypeCode],[GSanadID],[SanadDate])
                                                VALUES
                                                        (@FinancialYear, @Month, @YearMonthSanadTypeCode, @GSanadID, @SanadDate)";

            sqlCommand.Parameters.AddWithValue("@YearMonthSanadTypeCode", YearMonthSanad.YearMonthSanadTypeCode);
            sqlCommand.Parameters.AddWithValue("@Month", YearMonthSanad.Month);
            sqlCommand.Parameters.AddWithValue("@FinancialYear", YearMonthSanad.FinancialYear);
            sqlCommand.Parameters.AddWithValue("@GSanadID", YearMonthSanad.GSanadID);
            sqlCommand.Parameters.AddWithValue("@SanadDate", YearMonthSanad.SanadDate);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            sqlCommand.ExecuteNonQuery();

            sqlCommand.Parameters.Clear();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }


        /// <summary>
        /// Sets PaymentPrice and SarbarPrice to the operation's PinpProductDetail sums. Returns
        /// SaderePrice - VaredePrice summed over its OperKind 151 rows for InvKalaTypeID 2 and 5.
        /// </summary>
        public static decimal GetSumPriceForPinpProduct(Guid GPinpProductID, ref decimal PaymentPrice, ref decimal SarbarPrice, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = @"SELECT SUM(PaymentPrice) AS PaymentPrice, SUM(OverheadPrice) AS OverheadPrice
FROM   dbo.PinpProductDetail
WHERE  GPinpProductID = @GPinpProductID";

            sqlCommand.Parameters.AddWithValue("@GPinpProductID", GPinpProductID);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            IDataReader dr = sqlCommand.ExecuteReader();

            decimal sumPrice = 0;
            // The ref values are reset first, so a NULL or missing sum leaves them at 0 rather
            // than at the caller's value.
            PaymentPrice = 0;
            SarbarPrice = 0;

            if (dr.Read())
            {
                if (dr["PaymentPrice"] != DBNull.Value)
                    PaymentPrice = decimal.Parse(dr["PaymentPrice"].ToString());
                if (dr["OverheadPrice"] != DBNull.Value)
                    SarbarPrice = decimal.Parse(dr["OverheadPrice"].ToString());
            }

            dr.Close();

            sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = @"SELECT ISNULL(SUM(dbo.View_SanadKala.SaderePrice - dbo.View_SanadKala.VaredePrice), 0) AS SumSaderePrice
FROM  dbo.View_SanadKala INNER JOIN dbo.tblKala ON dbo.View_SanadKala.GKalaID = dbo.tblKala.GKalaID
WHERE dbo.tblKala.InvKalaTypeID IN (2, 5) AND dbo.View_SanadKala.GOperID = @GOperID AND dbo.View_SanadKala.OperKind = 151";

            sqlCommand.Parameters.AddWithValue("@GOperID", GPinpProductID);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            IDataReader dr2 = sqlCommand.ExecuteReader();

            if (dr2.Read())
                sumPrice = decimal.Parse(dr2["SumSaderePrice"].ToString());

            dr2.Close();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return sumPrice;
        }

        /// <summary>
        /// Lists each OperKind 151 operation in the range with its date, in date order.
        /// </summary>
        public static DataSet SelectForSanadPinpProduct(string fromDate, string toDate, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sql = @"SELECT DISTINCT GOperID, OperDate From View_SanadKala  
WHERE OperKind = 151 AND OperDate Between @FromDate AND @ToDate 
ORDER BY OperDate";

            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = sql;
            sqlCommand.Parameters.AddWithValue("@FromDate", fromDate);
            sqlCommand.Parameters.AddWithValue("@ToDate", toDate);

            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = sqlCommand;

            DataSet ds = new DataSet();
            adapter.Fill(ds);

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return ds;
        }

        /// <summary>
        /// Sets FinalStatusCode to 2 on receipts with ReciveKindCode 6 and on orders with
        /// OrderKindCode 1 dated in the range and year; both statements run in one batch.
        /// </summary>
        public static void Update_Resid_Havale_Status(string FromDate, string ToDate, int FinancialYear, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = @"UPDATE tblReceiptStock SET FinalStatusCode = 2 WHERE ReciveKindCode = 6 AND FinancialYear = @FinancialYear AND ReceiptStockDate BETWEEN @FromDate AND @ToDate
UPDATE tblOrderStock SET FinalStatusCode = 2 WHERE OrderKindCode = 1 AND FinancialYear = @FinancialYear AND OrderStockDate BETWEEN @FromDate AND @ToDate";
            sqlCommand.Parameters.AddWithValue("@FromDate", FromDate);
            sqlCommand.Parameters.AddWithValue("@ToDate", ToDate);
            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            sqlCommand.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

        }

        /// <summary>
        /// Returns a per-unit price, unlike UpdateUnitPrice's total. The price is value balance ÷
        /// quantity balance over rows before the date plus same-date rows with Filo below 10 that
        /// are already priced. Example: value 1,500 over 5 units gives 300, with no rounding. A
        /// zero or negative result falls back to the UnitPrice of the latest row, in any year,
        /// dated on or before the date with SaderePrice above zero.
        /// </summary>
        public static decimal GetUnitPrice(Guid gKalaID, Guid gInvID, string date, bool SefRad, string SefareshNo, string RadyabiNo, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            decimal Remain = 0, RemainPrice = 0, UnitPrice = 0;

            string SefRadWhere = "";

            if (SefRad)
                SefRadWhere = @"AND SefareshNo = @SefareshNo AND RadyabiNo = @RadyabiNo";

            string SelectRemain = "SELECT ISNULL(Sum(VaredePrice), 0) - ISNULL(Sum(SaderePrice), 0) AS RemainPrice , ISNULL(Sum(Varede), 0) - ISNULL(Sum(Sadere), 0) AS RemainAmount " +
"FROM View_SanadKala " +
"WHERE FinancialYear = @FinancialYear AND GKalaID = @GKalaID AND GInvID = @GInvID AND " +
    "(OperDate < @OperDate OR (OperDate = @OperDate AND Filo < 10 AND TotalPrice > 0))" + SefRadWhere;


            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = SelectRemain;

            sqlCommand.Parameters.AddWithValue("@GKalaID", gKalaID);
            sqlCommand.Parameters.AddWithValue("@GInvID", gInvID);
            sqlCommand.Parameters.AddWithValue("@OperDate", date);
            // The financial year is the first four characters of date, so date must start with a
            // four-digit year.
            sqlCommand.Parameters.AddWithValue("@FinancialYear", int.Parse(date.Substring(0, 4)));

            if (SefRad)
            {
                sqlCommand.Parameters.AddWithValue("@SefareshNo", SefareshNo);
                sqlCommand.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
            }

            if (sqlCommand.Connection.State != ConnectionState.Open)
                sqlCommand.Connection.Open();

            IDataReader dr = sqlCommand.ExecuteReader();

            if (dr.Read())
            {
                RemainPrice = decimal.Parse(dr["RemainPrice"].ToString());
                Remain = decimal.Parse(dr["RemainAmount"].ToString());
            }

            dr.Close();

            if (Remain == 0)
                UnitPrice = 0;
            else
                UnitPrice = RemainPrice / Remain;

            // آخرین قیمت
            if (UnitPrice <= 0)
            {
                SelectRemain = @"SELECT TOP 1 UnitPrice FROM View_SanadKala WHERE SaderePrice > 0 AND OperDate <= @OperDate 
                                AND GKalaID = @GKalaID AND GInvID = @GInvID " + SefRadWhere + " ORDER BY OperDate DESC";

                sqlCommand.CommandText = SelectRemain;
                sqlCommand.Parameters.Clear();

                sqlCommand.Parameters.AddWithValue("@GKalaID", gKalaID);
                sqlCommand.Parameters.AddWithValue("@GInvId", gInvID);
                sqlCommand.Parameters.AddWithValue("@OperDate", date);

                if (SefRad)
                {
                    sqlCommand.Parameters.AddWithValue("@SefareshNo", SefareshNo);
                    sqlCommand.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
                }

                if (sqlCommand.Connection.State != ConnectionState.Open)
                    sqlCommand.Connection.Open();

                object result = sqlCommand.ExecuteScalar();

                if (result != null)
                {
                    UnitPrice = decimal.Parse(result.ToString());
                }

            }

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return UnitPrice;
        }
    }
}
