/*
 * Reads and writes StoreWield records and their inventory links in SQL Server, through stored
 * procedures and inline SQL. Each public method follows the same sequence. It gets a command from
 * ConfigureCommand with the optional connection, transaction and database name, sets the command
 * text and parameters, executes, and then passes cmd.Connection and sqlTran to CloseConnection. A
 * caller can therefore chain several calls under one transaction by passing the same sqlcon and
 * sqlTran. Reader-based queries send each row through ConvertDataRowToObject to build a
 * StoreWieldModel.
 */
using DORSANEX.CommonLibrary;
using Inventory.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Inventory.Data
{
    public sealed class StoreWieldDAL
    {
        /// <summary>
        /// Maps the current reader row to a StoreWieldModel by column name, so any query feeding it
        /// must return every column read here or the name lookup throws. Numeric, date and Guid
        /// columns are converted through their string form and keep the model's defaults when NULL.
        /// Text columns are not checked, and DBNull.ToString() turns a NULL into an empty string.
        /// </summary>
        private static StoreWieldModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            StoreWieldModel model = new StoreWieldModel();
            model.StoreWieldNo = (iDataReader["StoreWieldNo"].ToString());

            if (iDataReader["FinancialYear"] != DBNull.Value)
                model.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());

            if (iDataReader["DateRegister"] != DBNull.Value)
                model.DateRegister = DateTime.Parse(iDataReader["DateRegister"].ToString());

            model.StoreWieldNumber = (iDataReader["StoreWieldNumber"].ToString());


            if (iDataReader["GCompanyID"] != DBNull.Value)
                model.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());

            if (iDataReader["GStoreWieldID"] != DBNull.Value)
                model.GStoreWieldID = new Guid(iDataReader["GStoreWieldID"].ToString());

            if (iDataReader["GStoreWieldTypeCode"] != DBNull.Value)
                model.GStoreWieldTypeCode = new Guid(iDataReader["GStoreWieldTypeCode"].ToString());

            model.StoreWieldTypeTitle = (iDataReader["StoreWieldTypeTitle"].ToString());

            if (iDataReader["GSanadID"] != DBNull.Value)
                model.GSanadID = new Guid(iDataReader["GSanadID"].ToString());

            if (iDataReader["CountingTypeCode"] != DBNull.Value)
                model.CountingTypeCode = byte.Parse(iDataReader["CountingTypeCode"].ToString());

            model.CountingTypeTitle = (iDataReader["CountingTypeTitle"].ToString());

            model.StoreWieldDesc = (iDataReader["StoreWieldDesc"].ToString());

            return model;
        }

        /// <summary>
        /// Inserts through usp_StoreWieldInsert and returns the Guid the procedure gives back as
        /// its scalar, not necessarily the one passed in. A default(Guid) key is replaced by a new
        /// Guid before sending. Default company, type and Sanad Guids are sent as NULL, and every
        /// other argument is sent as given.
        /// </summary>
        public static Guid Insert(Guid GStoreWieldID, string storeWieldNo, int Financialyear, DateTime dateRegister, string storeWieldNumber, Guid gCompanyID, Guid gStoreWieldTypeCode, Guid gSanadID, byte CountingTypeCode, bool IsOffline, string StoreWieldDesc, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            #region Parameters

            if (GStoreWieldID == default(Guid))
                GStoreWieldID = Guid.NewGuid();
            cmd.Parameters.AddWithValue("@GStoreWieldID", GStoreWieldID);
            cmd.Parameters.AddWithValue("@StoreWieldNo", storeWieldNo);
            cmd.Parameters.AddWithValue("@Financialyear", Financialyear);
            cmd.Parameters.AddWithValue("@DateRegister", dateRegister);
            cmd.Parameters.AddWithValue("@StoreWieldNumber", storeWieldNumber);

            if (gCompanyID == default(Guid))
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);

            if (gStoreWieldTypeCode == default(Guid))
                cmd.Parameters.AddWithValue("@GStoreWieldTypeCode", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GStoreWieldTypeCode", gStoreWieldTypeCode);

            if (gSanadID == default(Guid))
                cmd.Parameters.AddWithValue("@GSanadID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSanadID", gSanadID);

            cmd.Parameters.AddWithValue("@CountingTypeCode", CountingTypeCode);

            cmd.Parameters.AddWithValue("@StoreWieldDesc", StoreWieldDesc);

            cmd.Parameters.AddWithValue("@IsOffline", IsOffline);

            // ExecuteScalar returns the first cell of the first row. If the procedure returns no
            // row or a NULL, Convert.ToString yields an empty string and the Guid constructor
            // throws FormatException.
            Guid id = new Guid(Convert.ToString(cmd.ExecuteScalar()));

            #endregion

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return id;
        }

        /// <summary>
        /// Returns the model for one key, or null when usp_StoreWieldSelect yields no row. Only the
        /// first row is read, and the reader is closed before the connection is handed to
        /// CloseConnection.
        /// </summary>
        public static StoreWieldModel Select(Guid gStoreWieldID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldSelect";
            cmd.CommandType = CommandType.StoredProcedure;

            #region Parameters

            cmd.Parameters.AddWithValue("@GStoreWieldID", gStoreWieldID);

            #endregion

            IDataReader iDataReader = cmd.ExecuteReader();

            StoreWieldModel returnValue = null;
            if (iDataReader.Read())
                returnValue = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return returnValue;
        }

        /// <summary>
        /// Returns the procedure's first cell untouched: null when no row comes back and
        /// DBNull.Value when that cell is NULL, so callers must check both. A default(Guid) type
        /// code is sent as NULL.
        /// </summary>
        public static Object SelectByGStoreWieldTypeCodeTop(Guid gStoreWieldTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldSelectByGStoreWieldTypeCodeTop";
            cmd.CommandType = CommandType.StoredProcedure;

            #region Parameters

            if (gStoreWieldTypeCode == default(Guid))
                cmd.Parameters.AddWithValue("@GStoreWieldTypeCode", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GStoreWieldTypeCode", gStoreWieldTypeCode);

            #endregion

            Object returnValue = cmd.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return returnValue;
        }

        /// <summary>
        /// Maps every row usp_StoreWieldSelectAll returns for the GuCode and financial year, so an
        /// empty result gives an empty list, never null. GuCode is passed as is, with no
        /// default-to-NULL mapping.
        /// </summary>
        public static List<StoreWieldModel> SelectAll(Guid GuCode, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            #region Parameters

            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            IDataReader iDataReader = cmd.ExecuteReader();
            List<StoreWieldModel> returnValue = new List<StoreWieldModel>();
            while (iDataReader.Read())
                returnValue.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            #endregion

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return returnValue;
        }

        /// <summary>
        /// Rewrites a row through usp_StoreWieldUpdate. Financial year and the offline flag are not
        /// sent, so this call cannot change them. Each of the four Guids, including the key
        /// gStoreWieldID, is sent as NULL when it is default(Guid).
        /// </summary>
        public static void Update(string storeWieldNo, DateTime dateRegister, string storeWieldNumber, Guid gCompanyID, Guid gStoreWieldID, Guid gStoreWieldTypeCode, Guid gSanadID, byte CountingTypeCode, string StoreWieldDesc, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            #region Parameters

            cmd.Parameters.AddWithValue("@StoreWieldNo", storeWieldNo);
            cmd.Parameters.AddWithValue("@DateRegister", dateRegister);
            cmd.Parameters.AddWithValue("@StoreWieldNumber", storeWieldNumber);

            if (gCompanyID == default(Guid))
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);

            if (gStoreWieldID == default(Guid))
                cmd.Parameters.AddWithValue("@GStoreWieldID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GStoreWieldID", gStoreWieldID);

            if (gStoreWieldTypeCode == default(Guid))
                cmd.Parameters.AddWithValue("@GStoreWieldTypeCode", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GStoreWieldTypeCode", gStoreWieldTypeCode);

            if (gSanadID == default(Guid))
                cmd.Parameters.AddWithValue("@GSanadID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSanadID", gSanadID);

            cmd.Parameters.AddWithValue("@CountingTypeCode", CountingTypeCode);

            cmd.Parameters.AddWithValue("@StoreWieldDesc", StoreWieldDesc);

            cmd.ExecuteNonQuery();

            #endregion

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Sends only the key to usp_StoreWieldDelete. The inventory links have their own delete,
        /// StoreWieldDetailInvDAL.DeleteByGStoreWieldID, which takes the same key.
        /// </summary>
        public static void Delete(Guid GStoreWieldID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            #region Parameters

            cmd.Parameters.AddWithValue("@GStoreWieldID", GStoreWieldID);

            cmd.ExecuteNonQuery();

            #endregion

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Proposes the next StoreWieldNo as the largest stored number plus one, zero-padded to six
        /// characters. With a highest value of 41 the query returns 42 and the method returns
        /// "000042". On an empty table ISNULL turns the missing MAX into 0, giving "000001".
        /// PadLeft never truncates, so 1000000 stays seven digits. The BIGINT cast needs every
        /// stored StoreWieldNo to be numeric text.
        /// </summary>
        public static string SelectNewCode(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT ISNULL(MAX(CAST(StoreWieldNo AS BIGINT)), 0) + 1 FROM StoreWield";

            string storeWieldNo = cmd.ExecuteScalar().ToString().PadLeft(6, '0');

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return storeWieldNo;
        }

        public static Boolean SelectByInvDate(string DateRegister, Guid GInvId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT TOP 1 1 
FROM dbo.StoreWield INNER JOIN dbo.StoreWieldDetailInv ON dbo.StoreWield.GStoreWieldID = dbo.StoreWieldDetailInv.GStoreWieldID
WHERE dbo.DateMDToSHD2(dbo.StoreWield.DateRegister) = @DateRegister AND (dbo.StoreWieldDetailInv.GInvID = @GInvID OR @GInvID IS NULL)";

            cmd.Parameters.AddWithValue("@DateRegister", DateRegister);

            if (GInvId == default(Guid))
                cmd.Parameters.AddWithValue("@GInvId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvId", GInvId);

            Object dataReader = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            // SELECT TOP 1 1 yields the scalar 1 when a row matches and no row otherwise, in which
            // case ExecuteScalar returns null and the method returns false.
            if (dataReader != null && dataReader.ToString() == "1")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the first View_StoreWield row registered on the date and linked to GInvId, or
        /// null if there is none. The view must expose every column ConvertDataRowToObject reads.
        /// Unlike SelectByInvDate, GInvId is always sent as given, so there is no
        /// match-any-inventory case.
        /// </summary>
        public static StoreWieldModel SelectByDateInv(string DateRegister, Guid GInvId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT View_StoreWield.* 
FROM View_StoreWield INNER JOIN dbo.StoreWieldDetailInv ON View_StoreWield.GStoreWieldID = dbo.StoreWieldDetailInv.GStoreWieldID
WHERE dbo.DateMDToSHD2(View_StoreWield.DateRegister) = @DateRegister AND dbo.StoreWieldDetailInv.GInvID = @GInvID";

            cmd.Parameters.AddWithValue("@DateRegister", DateRegister);
            cmd.Parameters.AddWithValue("@GInvId", GInvId);

            IDataReader dataReader = cmd.ExecuteReader();
            StoreWieldModel model = null;
            if (dataReader.Read())
                model = ConvertDataRowToObject(dataReader);

            dataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return model;
        }

        /// <summary>
        /// Returns a DataSet with one row per item line of the StoreWield, holding the raw ID
        /// columns plus localized display aliases as column names. Inner joins drop lines with no
        /// matching tblKala or tblInv row. Lines with no StoreWieldCounting row stay in and show 0
        /// for all three counts through ISNULL.
        /// </summary>
        public static DataSet SelectAllByInvForExcel(Guid GStoreWieldID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT IV.GSTOREWIELDID, SKala.GSTOREWIELDDETAILKALAID, SKala.GINVID, SKala.GKALAID, Inv.InvCode AS [کد انبار], Inv.InvName AS [نام انبار],
	Kala.KalaNo AS [کد کالا], Kala.KalaName AS [نام کالا], Kala.vahed1 AS واحد, Kala.FaniNo AS [شماره فنی], 
	Skala.SefareshNo AS [شماره سفارش], SKala.RadyabiNo AS [شماره ردیابی], ISNULL(Cnt.Counting1, 0) AS [شمارش اول], 
		ISNULL(Cnt.Counting2, 0) AS [شمارش دوم], ISNULL(Cnt.Counting3, 0) AS [شمارش سوم]
FROM   dbo.StoreWieldDetailInv AS IV INNER JOIN
        dbo.StoreWieldDetailKala AS SKala ON IV.GStoreWieldDetailInvID = SKala.GStoreWieldDetailInvID INNER JOIN
        dbo.tblKala AS Kala ON SKala.GKalaID = Kala.GKalaID INNER JOIN
        dbo.tblInv AS Inv ON SKala.GInvID = Inv.GInvID LEFT OUTER JOIN
        dbo.StoreWieldCounting AS Cnt ON SKala.GStoreWieldDetailKalaID = Cnt.GStoreWieldDetailKalaID
WHERE  (IV.GStoreWieldID = @GStoreWieldID)";

            cmd.Parameters.AddWithValue("@GStoreWieldID", GStoreWieldID);
            DataSet dataset = DorsanexConnectionManager.ExecuteDataset(cmd);

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return dataset;
        }

        /// <summary>
        /// Lists the year's StoreWield rows whose SentStatusCode is still 0. Once UpdateSentStatus
        /// sets any other code on a row, that row no longer appears here.
        /// </summary>
        public static List<StoreWieldModel> SelectAllForTransfer(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM dbo.View_StoreWield WHERE FinancialYear = @FinancialYear AND SentStatusCode = 0";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            IDataReader iDataReader = cmd.ExecuteReader();
            List<StoreWieldModel> returnValue = new List<StoreWieldModel>();
            while (iDataReader.Read())
                returnValue.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return returnValue;
        }

        /// <summary>
        /// Sets SentStatusCode for one key. A key that matches nothing updates no row and raises no
        /// error.
        /// </summary>
        public static void UpdateSentStatus(Guid GStoreWieldID, Int32 SentStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "UPDATE StoreWield SET SentStatusCode = @SentStatusCode WHERE GStoreWieldID = @GStoreWieldID";

            cmd.Parameters.AddWithValue("@GStoreWieldID", GStoreWieldID);
            cmd.Parameters.AddWithValue("@SentStatusCode", SentStatusCode);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
