/*
 * Reads and writes StoreWieldCounting rows in SQL Server and maps them to StoreWieldCountingModel,
 * using stored procedures and inline SQL. Every public method follows one pattern. It gets a
 * command from the connection manager using the optional caller connection, transaction and
 * database name, adds parameters and executes. Any reader is closed before the connection and
 * transaction go to CloseConnection. Full rows go through ConvertDataRowToObject, while narrower
 * queries fill only the columns they select. Counting values are held both as raw text and as a
 * parsed decimal: reads keep the text and parse it, and Insert and Update send NULL for empty text
 * and the decimal otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Holds no state: every method is static and takes the optional connection, transaction and
    /// database name as parameters, which it forwards unchanged to the connection manager.
    /// </summary>
    public sealed class StoreWieldCountingDAL
    {
        
        /// <summary>
        /// Maps the current reader row to a new model, so the result set must contain every column
        /// named below, or the indexer throws. NULL text columns become empty strings, because
        /// DBNull.ToString() returns an empty string. GUID and decimal columns are assigned only
        /// when not NULL; otherwise the model keeps its defaults. Counting columns keep their text
        /// and also set the decimal twin when it parses. "12.5" gives DecimalCounting1 = 12.5,
        /// while NULL gives "" and leaves DecimalCounting1 untouched.
        /// </summary>
        private static StoreWieldCountingModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            StoreWieldCountingModel oStoreWieldCountingModel = new StoreWieldCountingModel();
            decimal Temp;
            Temp = 0;
            
            oStoreWieldCountingModel.Counting1 = iDataReader["Counting1"].ToString();
            if (decimal.TryParse(oStoreWieldCountingModel.Counting1, out Temp)) oStoreWieldCountingModel.DecimalCounting1 = Temp;

            oStoreWieldCountingModel.Counting2 = iDataReader["Counting2"].ToString();
            if (decimal.TryParse(oStoreWieldCountingModel.Counting2, out Temp)) oStoreWieldCountingModel.DecimalCounting2 = Temp;

            oStoreWieldCountingModel.Counting3 = iDataReader["Counting3"].ToString();
            if (decimal.TryParse(oStoreWieldCountingModel.Counting3, out Temp)) oStoreWieldCountingModel.DecimalCounting3 = Temp;


            // Unlike the Counting columns, numeric columns use decimal.Parse, so a non-NULL value
            // is either assigned or throws; only NULL is skipped.
            if (iDataReader["AmountDisparity"] != System.DBNull.Value) oStoreWieldCountingModel.AmountDisparity = decimal.Parse(iDataReader["AmountDisparity"].ToString());
            
            if (iDataReader["Amount"] != System.DBNull.Value) oStoreWieldCountingModel.Amount = decimal.Parse(iDataReader["Amount"].ToString());

            // GUID columns are rebuilt from their text form; a NULL column leaves the model's
            // default GUID in place.
            if (iDataReader["GStoreWieldCountingID"] != System.DBNull.Value) oStoreWieldCountingModel.GStoreWieldCountingID = new Guid(iDataReader["GStoreWieldCountingID"].ToString());
            
            if (iDataReader["GStoreWieldID"] != System.DBNull.Value) oStoreWieldCountingModel.GStoreWieldID = new Guid(iDataReader["GStoreWieldID"].ToString());
            
            if (iDataReader["GCompanyID"] != System.DBNull.Value) oStoreWieldCountingModel.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            
            if (iDataReader["GStoreWieldDetailKalaID"] != System.DBNull.Value) oStoreWieldCountingModel.GStoreWieldDetailKalaID = new Guid(iDataReader["GStoreWieldDetailKalaID"].ToString());
            
            if (iDataReader["GKalaID"] != System.DBNull.Value) oStoreWieldCountingModel.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            
            oStoreWieldCountingModel.KalaName = iDataReader["KalaName"].ToString();
            
            oStoreWieldCountingModel.KalaNo = iDataReader["KalaNo"].ToString();
            
            oStoreWieldCountingModel.vahed1 = iDataReader["vahed1"].ToString();

            oStoreWieldCountingModel.BarCode = iDataReader["BarCode"].ToString();

            if (iDataReader["GInvID"] != System.DBNull.Value) oStoreWieldCountingModel.GInvID = new Guid(iDataReader["GInvID"].ToString());

            oStoreWieldCountingModel.InvCode = iDataReader["InvCode"].ToString();

            oStoreWieldCountingModel.InvName = iDataReader["InvName"].ToString();

            oStoreWieldCountingModel.FaniNo = iDataReader["FaniNo"].ToString();

            oStoreWieldCountingModel.SefareshNo = iDataReader["SefareshNo"].ToString();

            oStoreWieldCountingModel.RadyabiNo = iDataReader["RadyabiNo"].ToString();

            if (iDataReader["GKalaSecUnitID"] != System.DBNull.Value) oStoreWieldCountingModel.GKalaSecUnitID = new Guid(iDataReader["GKalaSecUnitID"].ToString());

            oStoreWieldCountingModel.SecUnitName = iDataReader["SecUnitName"].ToString();

            if (iDataReader["MainUnitAmt"] != System.DBNull.Value) oStoreWieldCountingModel.MainUnitAmt = decimal.Parse(iDataReader["MainUnitAmt"].ToString());

            if (iDataReader["SecUnitAmt"] != System.DBNull.Value) oStoreWieldCountingModel.SecUnitAmt = decimal.Parse(iDataReader["SecUnitAmt"].ToString());

            if (iDataReader["SecUnitQuantity1"] != System.DBNull.Value) oStoreWieldCountingModel.SecUnitQuantity1 = decimal.Parse(iDataReader["SecUnitQuantity1"].ToString());

            if (iDataReader["SecUnitQuantity2"] != System.DBNull.Value) oStoreWieldCountingModel.SecUnitQuantity2 = decimal.Parse(iDataReader["SecUnitQuantity2"].ToString());

            if (iDataReader["SecUnitQuantity3"] != System.DBNull.Value) oStoreWieldCountingModel.SecUnitQuantity3 = decimal.Parse(iDataReader["SecUnitQuantity3"].ToString());

            return oStoreWieldCountingModel;
        }

        /// <summary>
        /// Adds one counting row through usp_StoreWieldCountingInsert and returns the GUID the
        /// procedure yields as its scalar result. GStoreWieldCountingID is not sent, so the new key
        /// comes only from that result. Identifier GUIDs are sent as they are, including
        /// Guid.Empty, whereas Update turns empty GUIDs into NULL.
        /// </summary>
        public static Guid Insert(StoreWieldCountingModel StoreWieldCounting, SqlConnection sqlcon = null, SqlTransaction sqlTran = null , string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_StoreWieldCountingInsert";
            sqlcom.CommandType = CommandType.StoredProcedure;

            // Empty Counting text is stored as NULL; any other text sends the DecimalCounting
            // value. Example: a row read with a NULL Counting1 has Counting1 = "" and is written
            // back as NULL, while "7" sends 7.
            if (StoreWieldCounting.Counting1 == string.Empty) sqlcom.Parameters.AddWithValue("@Counting1", DBNull.Value); else sqlcom.Parameters.AddWithValue("@Counting1", StoreWieldCounting.DecimalCounting1);
            if (StoreWieldCounting.Counting2 == string.Empty) sqlcom.Parameters.AddWithValue("@Counting2", DBNull.Value); else sqlcom.Parameters.AddWithValue("@Counting2", StoreWieldCounting.DecimalCounting2);
            if (StoreWieldCounting.Counting3 == string.Empty) sqlcom.Parameters.AddWithValue("@Counting3", DBNull.Value); else sqlcom.Parameters.AddWithValue("@Counting3", StoreWieldCounting.DecimalCounting3);

            sqlcom.Parameters.AddWithValue("@AmountDisparity", StoreWieldCounting.AmountDisparity);
            sqlcom.Parameters.AddWithValue("@GStoreWieldID", StoreWieldCounting.GStoreWieldID);
            sqlcom.Parameters.AddWithValue("@GCompanyID", StoreWieldCounting.GCompanyID);
            sqlcom.Parameters.AddWithValue("@GStoreWieldDetailKalaID", StoreWieldCounting.GStoreWieldDetailKalaID);
            sqlcom.Parameters.AddWithValue("@GKalaID", StoreWieldCounting.GKalaID);
            sqlcom.Parameters.AddWithValue("@GInvID", StoreWieldCounting.GInvID);
            sqlcom.Parameters.AddWithValue("@GKalaSecUnitID", StoreWieldCounting.GKalaSecUnitID);
            sqlcom.Parameters.AddWithValue("@SecUnitQuantity1", StoreWieldCounting.SecUnitQuantity1);
            sqlcom.Parameters.AddWithValue("@SecUnitQuantity2", StoreWieldCounting.SecUnitQuantity2);
            sqlcom.Parameters.AddWithValue("@SecUnitQuantity3", StoreWieldCounting.SecUnitQuantity3);

            // A null lot number is stored as an empty string. The lot filters in the other queries
            // use ISNULL(..., '') <> '', so empty and NULL are treated alike there.
            if (StoreWieldCounting.SefareshNo == null) sqlcom.Parameters.AddWithValue("@SefareshNo", "");
            else sqlcom.Parameters.AddWithValue("@SefareshNo", StoreWieldCounting.SefareshNo);

            if (StoreWieldCounting.RadyabiNo == null) sqlcom.Parameters.AddWithValue("@RadyabiNo", "");
            else sqlcom.Parameters.AddWithValue("@RadyabiNo", StoreWieldCounting.RadyabiNo);        

            // ExecuteScalar gives the first column of the first row. Convert.ToString turns a null
            // result into an empty string, and new Guid then throws FormatException, so the
            // procedure must return the new key.
            Guid Res = new Guid(Convert.ToString(sqlcom.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return Res;
        }

        /// <summary>
        /// Returns only the counting rows of one detail kala that carry a SefareshNo or RadyabiNo,
        /// with NULL and empty treated alike through ISNULL. Only Counting3 and its decimal,
        /// RadyabiNo and SefareshNo are filled; all other model members keep their defaults.
        /// DeleteByGStoreWieldDetailKalaID uses the same filter, so it removes exactly the rows
        /// this method returns.
        /// </summary>
        public static List<StoreWieldCountingModel> SelectByGStoreWieldDetailKalaID(Guid gStoreWieldDetailKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
                sqlcom.CommandText = @"SELECT * FROM dbo.StoreWieldCounting 
WHERE [GStoreWieldDetailKalaID] = @GStoreWieldDetailKalaID
    AND (ISNULL(SefareshNo, '') <> '' OR ISNULL(RadyabiNo, '') <> '')";
            
            sqlcom.Parameters.AddWithValue("@GStoreWieldDetailKalaID", gStoreWieldDetailKalaID);
                IDataReader iDataReader = sqlcom.ExecuteReader();
                List<StoreWieldCountingModel> StoreWieldCountingList = new List<StoreWieldCountingModel>();
                while (iDataReader.Read())
                {
                    StoreWieldCountingModel StoreWieldCounting = new StoreWieldCountingModel();
                    
                    StoreWieldCounting.Counting3 = iDataReader["Counting3"].ToString();

                    decimal Temp;
                    // A NULL or non-numeric Counting3 leaves DecimalCounting3 at its default.
                    if (decimal.TryParse(StoreWieldCounting.Counting3, out Temp)) StoreWieldCounting.DecimalCounting3 = Temp;

                    StoreWieldCounting.RadyabiNo = iDataReader["RadyabiNo"].ToString();
                    
                    StoreWieldCounting.SefareshNo = iDataReader["SefareshNo"].ToString();

                    StoreWieldCountingList.Add(StoreWieldCounting);
                }
                // The reader is closed before the connection is released, because a connection
                // cannot run another command while a reader on it is open.
                iDataReader.Close();
                DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
                return StoreWieldCountingList;
        }

        /// <summary>
        /// Runs usp_StoreWieldCountingSelectByGKalaIDTop and returns its scalar result unconverted.
        /// That result is the first column of the first row, or null when the procedure returns no
        /// rows, so callers must check and cast the object themselves.
        /// </summary>
        public static object SelectByGKalaIDTop(Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "" )
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_StoreWieldCountingSelectByGKalaIDTop";
            sqlcom.CommandType = CommandType.StoredProcedure;
            // new Guid() equals Guid.Empty, and that value is sent as SQL NULL instead of as a
            // GUID.
            if (gKalaID == new Guid()) sqlcom.Parameters.AddWithValue("@GKalaID", DBNull.Value); else sqlcom.Parameters.AddWithValue("@GKalaID", gKalaID);
            
            object suppliers = sqlcom.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return suppliers;
        }

        /// <summary>
        /// Same pattern as SelectByGKalaIDTop, keyed by GInvID through
        /// usp_StoreWieldCountingSelectByGInvIDTop, with Guid.Empty again sent as NULL.
        /// </summary>
        public static object SelectByGInvIDTop(Guid gInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_StoreWieldCountingSelectByGInvIDTop";
            sqlcom.CommandType = CommandType.StoredProcedure;
            if (gInvID == new Guid()) sqlcom.Parameters.AddWithValue("@GInvID", DBNull.Value); else sqlcom.Parameters.AddWithValue("@GInvID", gInvID);

            object suppliers = sqlcom.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return suppliers;
        }

        /// <summary>
        /// Rewrites one counting row, identified by GStoreWieldCountingID, through
        /// usp_StoreWieldCountingUpdate. Unlike Insert, each foreign GUID equal to Guid.Empty is
        /// sent as NULL. GStoreWieldID, SefareshNo and RadyabiNo are not among the parameters
        /// passed.
        /// </summary>
        public static void Update(StoreWieldCountingModel StoreWieldCounting, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_StoreWieldCountingUpdate";
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@GStoreWieldCountingID", StoreWieldCounting.GStoreWieldCountingID);

            // Same NULL rule as Insert: empty Counting text becomes NULL, and anything else sends
            // the decimal.
            if (StoreWieldCounting.Counting1 == string.Empty) sqlcom.Parameters.AddWithValue("@Counting1", DBNull.Value); else sqlcom.Parameters.AddWithValue("@Counting1", StoreWieldCounting.DecimalCounting1);
            if (StoreWieldCounting.Counting2 == string.Empty) sqlcom.Parameters.AddWithValue("@Counting2", DBNull.Value); else sqlcom.Parameters.AddWithValue("@Counting2", StoreWieldCounting.DecimalCounting2);
            if (StoreWieldCounting.Counting3 == string.Empty) sqlcom.Parameters.AddWithValue("@Counting3", DBNull.Value); else sqlcom.Parameters.AddWithValue("@Counting3", StoreWieldCounting.DecimalCounting3);

            // AmountDisparity and the three SecUnitQuantity values are always sent as decimals,
            // zero included, never as NULL.
            sqlcom.Parameters.AddWithValue("@AmountDisparity", StoreWieldCounting.AmountDisparity);
            if (StoreWieldCounting.GCompanyID == new Guid()) sqlcom.Parameters.AddWithValue("@GCompanyID", DBNull.Value); else sqlcom.Parameters.AddWithValue("@GCompanyID", StoreWieldCounting.GCompanyID);
            if (StoreWieldCounting.GStoreWieldDetailKalaID == new Guid()) sqlcom.Parameters.AddWithValue("@GStoreWieldDetailKalaID", DBNull.Value); else sqlcom.Parameters.AddWithValue("@GStoreWieldDetailKalaID", StoreWieldCounting.GStoreWieldDetailKalaID);
            if (StoreWieldCounting.GKalaID == new Guid()) sqlcom.Parameters.AddWithValue("@GKalaID", DBNull.Value); else sqlcom.Parameters.AddWithValue("@GKalaID", StoreWieldCounting.GKalaID);
            if (StoreWieldCounting.GInvID == new Guid()) sqlcom.Parameters.AddWithValue("@GInvID", DBNull.Value); else sqlcom.Parameters.AddWithValue("@GInvID", StoreWieldCounting.GInvID);
            if (StoreWieldCounting.GKalaSecUnitID == new Guid()) sqlcom.Parameters.AddWithValue("@GKalaSecUnitID", DBNull.Value); else sqlcom.Parameters.AddWithValue("@GKalaSecUnitID", StoreWieldCounting.GKalaSecUnitID);

            sqlcom.Parameters.AddWithValue("@SecUnitQuantity1", StoreWieldCounting.SecUnitQuantity1);
            sqlcom.Parameters.AddWithValue("@SecUnitQuantity2", StoreWieldCounting.SecUnitQuantity2);
            sqlcom.Parameters.AddWithValue("@SecUnitQuantity3", StoreWieldCounting.SecUnitQuantity3);
            sqlcom.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Removes only the lot-numbered rows of a detail kala, the same set
        /// SelectByGStoreWieldDetailKalaID returns. Rows whose RadyabiNo and SefareshNo are both
        /// empty or NULL stay in place.
        /// </summary>
        public static void DeleteByGStoreWieldDetailKalaID(Guid gStoreWieldDetailKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText =  @"DELETE FROM StoreWieldCounting
WHERE GStoreWieldDetailKalaID = @GStoreWieldDetailKalaID AND
    (ISNULL(RadyabiNo, '') <> '' OR ISNULL(SefareshNo, '') <> '')";

            sqlcom.Parameters.AddWithValue("@GStoreWieldDetailKalaID", gStoreWieldDetailKalaID);
            sqlcom.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        public static List<StoreWieldCountingModel> SelectByGStoreWieldDetailInvID(Guid GStoreWieldDetailInvID, Guid GInvID, Guid GStoreWieldID, string StoreWieldDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "[dbo].[usp_StoreWieldCountingSelectByGStoreWieldDetailInvID]";
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@GInvID", GInvID);
            sqlcom.Parameters.AddWithValue("@GOperID", GStoreWieldID);
            sqlcom.Parameters.AddWithValue("@OperDate", StoreWieldDate);
            sqlcom.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlcom.Parameters.AddWithValue("@GStoreWieldDetailInvID", GStoreWieldDetailInvID);
            IDataReader iDataReader = sqlcom.ExecuteReader();
            List<StoreWieldCountingModel> StoreWieldCountingList = new List<StoreWieldCountingModel>();
            while (iDataReader.Read())
            {
                StoreWieldCountingModel StoreWieldCounting = ConvertDataRowToObject(iDataReader);
                // TotalPrice takes the sign of AmountDisparity2. With AmountDisparity2 = -3 and a
                // stored TotalPrice of 150, the model gets -150; a zero or positive
                // AmountDisparity2 keeps 150. A NULL TotalPrice leaves the model default.
                if (iDataReader["TotalPrice"] != System.DBNull.Value) StoreWieldCounting.TotalPrice = (StoreWieldCounting.AmountDisparity2 < 0 ? -1 : 1) * decimal.Parse(iDataReader["TotalPrice"].ToString());
                // SerialForce is parsed from its text, which for a bit column is "True" or
                // "False". A NULL value gives an empty string, and bool.Parse then throws
                // FormatException.
                StoreWieldCounting.SerialForce = bool.Parse(iDataReader["SerialForce"].ToString());
                StoreWieldCountingList.Add(StoreWieldCounting);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return StoreWieldCountingList;
        }

        /// <summary>
        /// Clears the whole StoreWieldCountingExcel table. There is no WHERE clause, so every row
        /// is removed, whatever it belongs to.
        /// </summary>
        public static void EmptyStoreWieldCountingExcel(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
                sqlcom.CommandText = @"DELETE FROM StoreWieldCountingExcel";
                sqlcom.ExecuteNonQuery();
                DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Runs usp_StoreWieldCountingExcel with no parameters and returns the affected-row count
        /// that ExecuteNonQuery reports for it.
        /// </summary>
        public static int FillDataFromStoreWieldCountingExcel(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_StoreWieldCountingExcel";
            sqlcom.CommandType = CommandType.StoredProcedure;
            int RowsAffected = sqlcom.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return RowsAffected;
        }

        /// <summary>
        /// Lists the counting rows of one detail inv, joined to tblKala and to a stock balance per
        /// inv, kala, RadyabiNo and SefareshNo as of the given date, so each row carries both
        /// counted values and the book Amount. The query supplies every column
        /// ConvertDataRowToObject reads. barCode is still found as BarCode, because the reader
        /// falls back to a case-insensitive name match.
        /// </summary>
        public static List<StoreWieldCountingModel> SelectForSanadKala(Guid GStoreWieldDetailInvID, Guid GStoreWieldID, string StoreWieldDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // IK collects the counting rows with their inv and secondary-unit data and turns NULL
            // lot numbers into ''. Secondary units come through a LEFT JOIN, so their columns can
            // be NULL and the mapper then skips them. Mojodi sums Varede minus Sadere up to and
            // including @OperDate in @FinancialYear for OperKind values other than 139. It adds
            // OperKind 139 entries whose GOperID differs from the given GStoreWieldID. Example:
            // Varede 10, Sadere 4, plus another operation's 139 entry of +2 give Amount 8. Without
            // a matching movement Amount is NULL and keeps its default.
            sqlcom.CommandText = @"SELECT Kl.KalaNo, Kl.KalaName, Kl.vahed1, IK.GKalaID, IK.GStoreWieldDetailInvID, IK.GStoreWieldDetailKalaID, IK.AmountDisparity, IK.Counting3, IK.Counting2, 
    IK.Counting1, IK.GStoreWieldCountingID, IK.GInvID, UnitPrice, IK.SecUnitName, IK.SecUnitQuantity1, IK.SecUnitQuantity2, IK.SecUnitQuantity3, IK.SecUnitAmt, GStoreWieldID,
	IK.MainUnitAmt, IK.GKalaSecUnitID, Kl.barCode, SanadKala.Amount, IK.InvCode, IK.InvName, Kl.GCompanyID, Kl.FaniNo, Kl.SerialForce, IK.RadyabiNo, IK.SefareshNo
FROM  dbo.tblKala AS Kl INNER JOIN
        (SELECT DISTINCT swi.GInvID, swi.GStoreWieldID, Sk.GKalaID, Sk.GStoreWieldDetailInvID, 0 AS UnitPrice, swc.GStoreWieldCountingID, swc.Counting1, swc.Counting2, 
				swc.Counting3, swc.AmountDisparity, swc.SecUnitQuantity1, swc.SecUnitQuantity2, swc.SecUnitQuantity3, Sk.GKalaSecUnitID, 
				Sk.GStoreWieldDetailKalaID, dbo.tblInv.InvCode, dbo.tblInv.InvName, su.SecUnitName, su.SecUnitAmt, su.MainUnitAmt, 
				ISNULL(Sk.RadyabiNo, '') AS RadyabiNo, ISNULL(Sk.SefareshNo, '') AS SefareshNo
        FROM  dbo.StoreWieldDetailInv AS swi INNER JOIN
                dbo.StoreWieldDetailKala AS Sk ON swi.GStoreWieldDetailInvID = Sk.GStoreWieldDetailInvID INNER JOIN
				StoreWieldCounting AS swc ON Sk.GStoreWieldDetailKalaID = swc.GStoreWieldDetailKalaID INNER JOIN
                dbo.tblInv ON swi.GInvID = dbo.tblInv.GInvID LEFT OUTER JOIN
                dbo.tblSecondaryUnits AS su ON Sk.GKalaSecUnitID = su.GSecUnitID 
		WHERE  swi.GStoreWieldDetailInvID = @GStoreWieldDetailInvID) AS IK ON Kl.GKalaID = IK.GKalaID LEFT OUTER JOIN
       (SELECT GInvID, GKalaID, RadyabiNo, SefareshNo, SUM(Amount) AS Amount FROM
                (
	                SELECT GInvID, GKalaID, ISNULL(RadyabiNo, '') AS RadyabiNo, ISNULL(SefareshNo, '') AS SefareshNo, SUM(Varede) - SUM(Sadere) AS Amount
	                FROM   dbo.View_SanadKala
	                WHERE  OperKind <> 139 AND OperDate <= @OperDate AND FinancialYear = @FinancialYear
	                GROUP BY GInvID, GKalaID, ISNULL(RadyabiNo, ''), ISNULL(SefareshNo, '')
	                UNION ALL
	                SELECT GInvID, GKalaID, ISNULL(RadyabiNo, '') AS RadyabiNo, ISNULL(SefareshNo, '') AS SefareshNo, SUM(Varede) - SUM(Sadere) AS Amount
	                FROM   dbo.View_SanadKala
	                WHERE  OperKind = 139 AND GOperID <> @GOperID AND OperDate <= @OperDate AND FinancialYear = @FinancialYear
	                GROUP BY GInvID, GKalaID, ISNULL(RadyabiNo, ''), ISNULL(SefareshNo, '')
                ) AS Mojodi
        GROUP BY GInvID, GKalaID, RadyabiNo, SefareshNo) AS SanadKala 
	ON IK.GInvID = SanadKala.GInvID AND IK.GKalaID = SanadKala.GKalaID AND IK.SefareshNo = SanadKala.SefareshNo AND IK.RadyabiNo = SanadKala.RadyabiNo";
            sqlcom.Parameters.AddWithValue("@GStoreWieldDetailInvID", GStoreWieldDetailInvID);
            sqlcom.Parameters.AddWithValue("@GOperID", GStoreWieldID);
            sqlcom.Parameters.AddWithValue("@OperDate", StoreWieldDate);
            sqlcom.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            IDataReader iDataReader = sqlcom.ExecuteReader();
            List<StoreWieldCountingModel> StoreWieldCountingList = new List<StoreWieldCountingModel>();
            while (iDataReader.Read())
            {
                StoreWieldCountingModel StoreWieldCounting = ConvertDataRowToObject(iDataReader); 
                StoreWieldCounting.SefareshNo = iDataReader["SefareshNo"].ToString();
                StoreWieldCounting.RadyabiNo = iDataReader["RadyabiNo"].ToString();
                StoreWieldCountingList.Add(StoreWieldCounting);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return StoreWieldCountingList;
        }

        public static IEnumerable<StoreWieldCountingModel> SelectForSanadKala_Sefaresh_Radyabi(Guid GStoreWieldID, string StoreWieldDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The balance counts only OperDate strictly before the given date and groups lot
            // numbers as stored, without ISNULL. SelectForSanadKala, by contrast, includes the
            // date itself and splits out OperKind 139.
            sqlcom.CommandText = @"SELECT  GKalaID, GInvID, FinancialYear, RadyabiNo, SefareshNo, Amount
FROM   (SELECT GKalaID, GInvID, FinancialYear, RadyabiNo, SefareshNo, (SUM(Varede) - SUM(Sadere)) AS Amount
        FROM   dbo.View_SanadKala
		WHERE OperDate < @OperDate
        GROUP BY GKalaID, GInvID, FinancialYear, RadyabiNo, SefareshNo) AS Krdx
WHERE  FinancialYear = @FinancialYear AND Amount <> 0 AND (SefareshNo <> '' OR RadyabiNo <> '') AND
	EXISTS (SELECT TOP 1 1 
				FROM   dbo.StoreWieldDetailInv AS swi INNER JOIN dbo.StoreWieldDetailKala AS swk ON swi.GStoreWieldDetailInvID = swk.GStoreWieldDetailInvID INNER JOIN
						dbo.StoreWieldCounting AS swc ON swk.GStoreWieldDetailKalaID = swc.GStoreWieldDetailKalaID
				WHERE  swi.GStoreWieldID = @GStoreWieldID AND swc.GKalaID = Krdx.GKalaID AND swc.GInvID = Krdx.GInvID) AND
	NOT EXISTS (SELECT TOP 1 1 
				FROM   dbo.StoreWieldDetailInv AS swi INNER JOIN dbo.StoreWieldDetailKala AS swk ON swi.GStoreWieldDetailInvID = swk.GStoreWieldDetailInvID INNER JOIN
						dbo.StoreWieldCounting AS swc ON swk.GStoreWieldDetailKalaID = swc.GStoreWieldDetailKalaID
				WHERE  swi.GStoreWieldID = @GStoreWieldID AND swc.GKalaID = Krdx.GKalaID AND swc.GInvID = Krdx.GInvID
					AND ISNULL(swc.SefareshNo, '') = Krdx.SefareshNo AND ISNULL(swc.RadyabiNo, '') = Krdx.RadyabiNo)";

            sqlcom.Parameters.AddWithValue("@GStoreWieldID", GStoreWieldID);
            sqlcom.Parameters.AddWithValue("@OperDate", StoreWieldDate);
            sqlcom.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            IDataReader iDataReader = sqlcom.ExecuteReader();
            List<StoreWieldCountingModel> StoreWieldCountingList = new List<StoreWieldCountingModel>();
            while (iDataReader.Read())
            {
                // Each row is built as an uncounted entry: all three decimal counts are zero,
                // there is no secondary unit (GKalaSecUnitID is Guid.Empty) and unit amounts are
                // zero. Only Amount, GKalaID, GInvID and the lot numbers carry data from the
                // query.
                StoreWieldCountingModel StoreWieldCounting = new StoreWieldCountingModel();
                
                StoreWieldCounting.DecimalCounting1 = 0;

                StoreWieldCounting.DecimalCounting2 = 0;

                StoreWieldCounting.DecimalCounting3 = 0;

                if (iDataReader["Amount"] != System.DBNull.Value) StoreWieldCounting.Amount = decimal.Parse(iDataReader["Amount"].ToString());

                if (iDataReader["GKalaID"] != System.DBNull.Value) StoreWieldCounting.GKalaID = new Guid(iDataReader["GKalaID"].ToString());

                if (iDataReader["GInvID"] != System.DBNull.Value) StoreWieldCounting.GInvID = new Guid(iDataReader["GInvID"].ToString());

                StoreWieldCounting.SefareshNo = iDataReader["SefareshNo"].ToString();

                StoreWieldCounting.RadyabiNo = iDataReader["RadyabiNo"].ToString();

                StoreWieldCounting.GKalaSecUnitID = new Guid();

                StoreWieldCounting.MainUnitAmt = 0;

                StoreWieldCounting.SecUnitAmt = 0;

                StoreWieldCounting.SecUnitQuantity1 = 0;

                StoreWieldCounting.SecUnitQuantity2 = 0;

                StoreWieldCounting.SecUnitQuantity3 = 0;

                StoreWieldCountingList.Add(StoreWieldCounting);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return StoreWieldCountingList;
        }

        /// <summary>
        /// Deletes every counting row whose detail kala belongs to the given store wield, found
        /// through StoreWieldDetailKala. Unlike DeleteByGStoreWieldDetailKalaID, there is no
        /// lot-number filter.
        /// </summary>
        public static void DeleteByGStoreWieldID(Guid GStoreWieldID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "DELETE FROM [StoreWieldCounting] WHERE GStoreWieldDetailKalaID IN (SELECT GStoreWieldDetailKalaID FROM [StoreWieldDetailKala] WHERE [GStoreWieldID] = @GStoreWieldID)";
            sqlcom.Parameters.AddWithValue("@GStoreWieldID", GStoreWieldID);
            sqlcom.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Reads counting rows straight from StoreWieldCounting by its own GStoreWieldID column, so
        /// only table columns are filled. Kala, inv and unit names, Amount, MainUnitAmt and
        /// SecUnitAmt stay at their defaults.
        /// </summary>
        public static List<StoreWieldCountingModel> SelectByGStoreWieldID(Guid GStoreWieldID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = @"SELECT * FROM dbo.StoreWieldCounting WHERE [GStoreWieldID] = @GStoreWieldID";

            sqlcom.Parameters.AddWithValue("@GStoreWieldID", GStoreWieldID);
            IDataReader iDataReader = sqlcom.ExecuteReader();
            List<StoreWieldCountingModel> StoreWieldCountingList = new List<StoreWieldCountingModel>();
            while (iDataReader.Read())
            {
                StoreWieldCountingModel StoreWieldCounting = new StoreWieldCountingModel();
                if (iDataReader["GStoreWieldCountingID"] != DBNull.Value)
                    StoreWieldCounting.GStoreWieldCountingID = new Guid(iDataReader["GStoreWieldCountingID"].ToString());

                decimal Temp;
                Temp = 0;
                StoreWieldCounting.Counting1 = iDataReader["Counting1"].ToString();
                // Counting text is kept as read, and the decimal twin is set only when the text
                // parses, as in ConvertDataRowToObject.
                if (decimal.TryParse(StoreWieldCounting.Counting1, out Temp)) StoreWieldCounting.DecimalCounting1 = Temp;

                StoreWieldCounting.Counting2 = iDataReader["Counting2"].ToString();
                if (decimal.TryParse(StoreWieldCounting.Counting2, out Temp)) StoreWieldCounting.DecimalCounting2 = Temp;

                StoreWieldCounting.Counting3 = iDataReader["Counting3"].ToString();
                if (decimal.TryParse(StoreWieldCounting.Counting3, out Temp)) StoreWieldCounting.DecimalCounting3 = Temp;

                if (iDataReader["AmountDisparity"] != System.DBNull.Value) StoreWieldCounting.AmountDisparity = decimal.Parse(iDataReader["AmountDisparity"].ToString());

                if (iDataReader["GStoreWieldID"] != DBNull.Value) StoreWieldCounting.GStoreWieldID = new Guid(iDataReader["GStoreWieldID"].ToString());
                
                if (iDataReader["GCompanyID"] != DBNull.Value) StoreWieldCounting.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
                
                if (iDataReader["GStoreWieldDetailKalaID"] != DBNull.Value) StoreWieldCounting.GStoreWieldDetailKalaID = new Guid(iDataReader["GStoreWieldDetailKalaID"].ToString());
                
                if (iDataReader["GKalaID"] != DBNull.Value) StoreWieldCounting.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
                
                if (iDataReader["GInvID"] != DBNull.Value) StoreWieldCounting.GInvID = new Guid(iDataReader["GInvID"].ToString());

                if (iDataReader["GKalaSecUnitID"] != DBNull.Value) StoreWieldCounting.GKalaSecUnitID = new Guid(iDataReader["GKalaSecUnitID"].ToString());

                if (iDataReader["SecUnitQuantity1"] != System.DBNull.Value) StoreWieldCounting.SecUnitQuantity1 = decimal.Parse(iDataReader["SecUnitQuantity1"].ToString());

                if (iDataReader["SecUnitQuantity2"] != System.DBNull.Value) StoreWieldCounting.SecUnitQuantity2 = decimal.Parse(iDataReader["SecUnitQuantity2"].ToString());

                if (iDataReader["SecUnitQuantity3"] != System.DBNull.Value) StoreWieldCounting.SecUnitQuantity3 = decimal.Parse(iDataReader["SecUnitQuantity3"].ToString());

                StoreWieldCounting.RadyabiNo = iDataReader["RadyabiNo"].ToString();

                StoreWieldCounting.SefareshNo = iDataReader["SefareshNo"].ToString();

                StoreWieldCountingList.Add(StoreWieldCounting);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return StoreWieldCountingList;
        }
    }
}
