/*
 * Maps rows of the Variety table to VarietyModel objects and back, using stored procedures for
 * insert, select, update and delete, and inline SQL for duplicate checks and the next code. Every
 * public method gets a command from DorsanexConnectionManager.ConfigureCommand, passing along the
 * optional connection, transaction and database name. It runs that command, then hands the
 * command's connection and the transaction to CloseConnection before it returns. Readers are
 * closed before that call. Select and SelectAll both build their models through
 * ConvertDataRowToObject, so the column mapping lives in one place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public sealed class VarietyDAL
    {
        /// <summary>
        /// Reads only the reader's current row, so the caller must have called Read first.
        /// VarietyId and GVarietyId keep their default values when the column is DBNull. Code and
        /// name go through ToString, so a DBNull in either becomes an empty string rather than
        /// null.
        /// </summary>
        private static VarietyModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            VarietyModel objVariety = new VarietyModel();
            if (iDataReader["VarietyId"] != System.DBNull.Value)
                objVariety.VarietyId = Int32.Parse(iDataReader["VarietyId"].ToString());
            if (iDataReader["GVarietyId"] != System.DBNull.Value)
                objVariety.GVarietyId = new Guid(iDataReader["GVarietyId"].ToString());
            objVariety.VarietyCode = iDataReader["VarietyCode"].ToString();
            objVariety.VarietyName = iDataReader["VarietyName"].ToString();

            return objVariety;
        }

        public static Guid Insert(VarietyModel Variety, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_VarietyInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            // A null code or name is sent as an empty string instead of DBNull, so both parameters
            // always carry a value.
            if (Variety.VarietyCode == null) cmd.Parameters.AddWithValue("@VarietyCode", ""); else cmd.Parameters.AddWithValue("@VarietyCode", Variety.VarietyCode);
            if (Variety.VarietyName == null) cmd.Parameters.AddWithValue("@VarietyName", ""); else cmd.Parameters.AddWithValue("@VarietyName", Variety.VarietyName);
            // The procedure's first column of the first row is read as text and parsed as the new
            // row's GVarietyId. A null result becomes an empty string through Convert.ToString,
            // which the Guid constructor rejects with a FormatException.
            Guid id = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return id;
        }

        public static VarietyModel Select(Guid GVarietyId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_VarietySelect";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GVarietyId", GVarietyId);

            IDataReader iDataReader = cmd.ExecuteReader();

            // Stays null when no row matches the id. Only the first row is read, even if the
            // procedure returns more.
            VarietyModel objVariety = null;
            if (iDataReader.Read())
                objVariety = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return objVariety;
        }

        public static List<VarietyModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_VarietySelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            IDataReader iDataReader = cmd.ExecuteReader();

            // An empty result set gives an empty list, not null.
            List<VarietyModel> lstVariety = new List<VarietyModel>();
            while (iDataReader.Read())
                lstVariety.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstVariety;
        }

        /// <summary>
        /// Runs the same procedure as SelectAll but returns the raw tables from ExecuteDataset
        /// instead of mapped models.
        /// </summary>
        public static DataSet SelectAllByDataSet(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_VarietySelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            DataSet ds = DorsanexConnectionManager.ExecuteDataset(cmd);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ds;
        }

        public static void Update(VarietyModel Variety, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_VarietyUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            if (Variety.GVarietyId == Guid.Empty) cmd.Parameters.AddWithValue("@GVarietyId", DBNull.Value); else cmd.Parameters.AddWithValue("@GVarietyId", Variety.GVarietyId);
            if (Variety.VarietyCode == null) cmd.Parameters.AddWithValue("@VarietyCode", ""); else cmd.Parameters.AddWithValue("@VarietyCode", Variety.VarietyCode);
            if (Variety.VarietyName == null) cmd.Parameters.AddWithValue("@VarietyName", ""); else cmd.Parameters.AddWithValue("@VarietyName", Variety.VarietyName);

            // Nothing reports whether any row was changed; a GVarietyId that matches no row passes
            // silently.
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static void Delete(Guid GVarietyId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_VarietyDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GVarietyId", GVarietyId);
            // As with Update, deleting an id that does not exist raises nothing here.
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

        }

        public static Boolean IsDuplicateCode(string VarietyCode, Guid GVarietyId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // No CommandType is set, so the default Text runs this inline query. Rows whose
            // GVarietyId equals the given one are excluded, so passing the edited row's own id
            // lets it keep its code.
            cmd.CommandText = @"SELECT TOP 1 1 FROM Variety WHERE VarietyCode = @VarietyCode AND GVarietyId <> @GVarietyId";

            cmd.Parameters.AddWithValue("@GVarietyId", GVarietyId);
            cmd.Parameters.AddWithValue("@VarietyCode", VarietyCode);

            Object r = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            Boolean res = false;
            // ExecuteScalar returns null when the query matches no row, which leaves the result
            // false. Otherwise the single selected value 1 converts to the text "1".
            if (r != null)
            {
                if (r.ToString() == "1")
                    res = true;
            }
            return res;
        }

        public static Boolean IsDuplicateName(string VarietyName, Guid GVarietyId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Spaces are stripped from both sides before comparing, so "Red Rose" and "RedRose"
            // count as the same name.
            cmd.CommandText = @"SELECT TOP 1 1 FROM Variety WHERE REPLACE(VarietyName, ' ', '') = REPLACE(@VarietyName, ' ', '') AND GVarietyId <> @GVarietyId";

            cmd.Parameters.AddWithValue("@GVarietyId", GVarietyId);
            cmd.Parameters.AddWithValue("@VarietyName", VarietyName);

            Object r = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            Boolean res = false;
            if (r != null)
            {
                if (r.ToString() == "1")
                    res = true;
            }
            return res;
        }

        public static string GetNewCode(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Every code is cast to bigint and one is added to the largest. An empty table gives
            // ISNULL(NULL, 0) + 1 = 1. A stored code that is not numeric makes the cast fail.
            cmd.CommandText = @"SELECT ISNULL(MAX(CAST(VarietyCode AS bigint)), 0) + 1 FROM Variety";
            // Pads the number to at least four digits. For example, a maximum of 41 yields "0042",
            // while 10000 keeps all five digits.
            string code = cmd.ExecuteScalar().ToString().PadLeft(4,'0');
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return code;
        }
    }
}
