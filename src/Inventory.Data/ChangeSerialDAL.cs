/*
 * Reads and writes change-serial records in SQL Server. Inserts and updates go through stored
 * procedures, reads come from the View_ChangeSerial view, and deletes and new-number lookups use
 * the ChangeSerial table directly. Each method builds its command with ConfigureCommand from the
 * optional connection, transaction and database name, runs it, and then passes the connection and
 * transaction to CloseConnection. Because of this, callers can group several calls by passing the
 * same pair. Both read methods turn view rows into ChangeSerialModel objects through
 * ConvertDataRowToObject.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;


namespace Inventory.Data
{
    public sealed class ChangeSerialDAL
    {
        /// <summary>
        /// Maps the current reader row to a model by column name, parsing each value from its
        /// string form. GChangeSerialID and ChangeSerialID are parsed with no DBNull check, so a
        /// null there makes the Guid or int parse throw. Amount, GKalaID and ToGkalaId are skipped
        /// on DBNull and keep the model's defaults. Text columns become an empty string on DBNull.
        /// </summary>
        static ChangeSerialModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            ChangeSerialModel ChangeSerial = new ChangeSerialModel();
            ChangeSerial.GChangeSerialID = new Guid(iDataReader["GChangeSerialID"].ToString());
            ChangeSerial.ChangeSerialID = int.Parse(iDataReader["ChangeSerialID"].ToString());
            ChangeSerial.ChangeSerialNo = iDataReader["ChangeSerialNo"].ToString();
            ChangeSerial.ChangeSerialDate = iDataReader["ChangeSerialDate"].ToString();
            if (iDataReader["Amount"] != DBNull.Value) ChangeSerial.Amount = decimal.Parse(iDataReader["Amount"].ToString());
            ChangeSerial.Description = iDataReader["Description"].ToString();
            if (iDataReader["GKalaID"] != DBNull.Value) ChangeSerial.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            ChangeSerial.KalaNo = iDataReader["KalaNo"].ToString();
            ChangeSerial.KalaName = iDataReader["KalaName"].ToString();
            ChangeSerial.Vahed1 = iDataReader["Vahed1"].ToString();
            if (iDataReader["ToGkalaId"] != DBNull.Value) ChangeSerial.ToGkalaId = new Guid(iDataReader["ToGkalaId"].ToString());
            ChangeSerial.ToKalaNo = iDataReader["ToKalaNo"].ToString();
            ChangeSerial.ToKalaName = iDataReader["ToKalaName"].ToString();
            ChangeSerial.ToVahed1 = iDataReader["ToVahed1"].ToString();
            ChangeSerial.CreatedName = iDataReader["CreatedName"].ToString();
            return ChangeSerial;
        }

        public static Guid Insert(ChangeSerialModel ChangeSerial, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_ChangeSerialInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@ChangeSerialNo", ChangeSerial.ChangeSerialNo);
            cmd.Parameters.AddWithValue("@ChangeSerialDate", ChangeSerial.ChangeSerialDate);
            cmd.Parameters.AddWithValue("@Amount", ChangeSerial.Amount);
            cmd.Parameters.AddWithValue("@CreatedName", ChangeSerial.CreatedName);
            cmd.Parameters.AddWithValue("@Description", ChangeSerial.Description);
            cmd.Parameters.AddWithValue("@GKalaID", ChangeSerial.GKalaID);
            cmd.Parameters.AddWithValue("@ToGkalaId", ChangeSerial.ToGkalaId);
            cmd.Parameters.AddWithValue("@GCompanyId", new Guid());
            

            // ExecuteScalar yields the first column of the first row the procedure returns, and
            // that value is parsed as the new record's Guid. If no row comes back,
            // Convert.ToString turns the null into an empty string and the Guid constructor throws
            // a FormatException.
            Guid result = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        public static ChangeSerialModel Select(Guid GChangeSerialID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM dbo.View_ChangeSerial AS inv WHERE GChangeSerialID = @GChangeSerialID";
            cmd.Parameters.AddWithValue("@GChangeSerialID", GChangeSerialID);

            IDataReader reader = cmd.ExecuteReader();
            ChangeSerialModel ChangeSerialItem = null;

            if (reader.Read())
                ChangeSerialItem = ConvertDataRowToObject(reader);
            // The reader is closed before CloseConnection because SqlClient allows only one open
            // reader per connection unless multiple active result sets are enabled. A connection
            // shared through the caller's transaction could not run its next command while this
            // reader was still open.
            reader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return ChangeSerialItem;
        }

        /// <summary>
        /// Returns every view row whose ChangeSerialDate lies between FromDate and ToDate, with
        /// both ends included. It returns an empty list when no row matches. AddWithValue sends
        /// both bounds as strings.
        /// </summary>
        public static List<ChangeSerialModel> SelectAll(string FromDate, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // SelectNewCode pads numbers to six digits, so this descending sort lists the highest
            // numbers first whether ChangeSerialNo is compared as text or as a number, as long as
            // the numbers stay within six digits.
            cmd.CommandText = @"SELECT * FROM dbo.View_ChangeSerial
WHERE ChangeSerialDate BETWEEN @FromDate AND @ToDate
ORDER BY ChangeSerialNo DESC";
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);

            IDataReader reader = cmd.ExecuteReader();
            List<ChangeSerialModel> ChangeSerialModel = new List<ChangeSerialModel>();

            while (reader.Read())
                ChangeSerialModel.Add(ConvertDataRowToObject(reader));
            reader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return ChangeSerialModel;

        }

        /// <summary>
        /// Overwrites the record identified by GChangeSerialID through usp_ChangeSerialUpdate.
        /// Unlike Insert, it takes loose arguments instead of a model and sends the caller's
        /// gCompanyID.
        /// </summary>
        public static void Update(string ChangeSerialNo, string ChangeSerialDate, decimal amount, string Description, Guid gCompanyID, Guid GChangeSerialID, Guid GKalaID, string CreatedName, Guid ToGKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_ChangeSerialUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GChangeSerialID", GChangeSerialID);
            cmd.Parameters.AddWithValue("@ChangeSerialNo", ChangeSerialNo);
            cmd.Parameters.AddWithValue("@ChangeSerialDate", ChangeSerialDate);
            cmd.Parameters.AddWithValue("@Amount", amount);
            cmd.Parameters.AddWithValue("@Description", Description);
            cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            cmd.Parameters.AddWithValue("@GKalaID", GKalaID);
            cmd.Parameters.AddWithValue("@ToGkalaId", ToGKalaID);
            cmd.Parameters.AddWithValue("@CreatedName", CreatedName);
            
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static void Delete(Guid GChangeSerialID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // A Guid that matches nothing removes no rows and raises no error.
            cmd.CommandText = "DELETE FROM ChangeSerial WHERE GChangeSerialID = @GChangeSerialID";
            cmd.Parameters.AddWithValue("@GChangeSerialID", GChangeSerialID);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static string SelectNewCode(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Takes the highest ChangeSerialNo as a BIGINT and adds one, and ISNULL makes an empty
            // table start at 1. Any ChangeSerialNo that cannot be cast to BIGINT makes the query
            // fail.
            cmd.CommandText = "SELECT ISNULL(MAX(CAST(ChangeSerialNo AS BIGINT)), 0) + 1 FROM ChangeSerial";
            // PadLeft fills to six characters but never shortens: 1 becomes "000001", 124 becomes
            // "000124", and 1234567 stays "1234567".
            string NewCode = cmd.ExecuteScalar().ToString().PadLeft(6, '0');
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return NewCode;
        }
    }
}
