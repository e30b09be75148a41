/*
 * Reads and writes brand rows in SQL Server. The create, read, update and delete members call
 * stored procedures, while the duplicate checks and the next-code query send inline SQL. Each
 * public method builds its command through DorsanexConnectionManager.ConfigureCommand from the
 * optional connection, transaction and database name, runs it, and then passes the connection and
 * transaction to CloseConnection before returning. Rows read by Select and SelectAll are mapped
 * one at a time through ConvertDataRowToObject.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;
using DORSANEX.CommonLibrary;
using System.Collections.Generic;

namespace Inventory.Data
{
    public sealed class BrandDAL
    {
        /// <summary>
        /// Maps the current reader row to a BrandModel. BrandId and GBrandId are parsed from their
        /// text forms only when they are not DBNull, so they keep their defaults otherwise. A
        /// DBNull code or name becomes an empty string, because DBNull.ToString returns one.
        /// </summary>
        private static BrandModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            BrandModel brand = new BrandModel();
            if (iDataReader["BrandId"] != DBNull.Value) brand.BrandId = int.Parse(iDataReader["BrandId"].ToString());
            if (iDataReader["GBrandId"] != DBNull.Value) brand.GBrandId = new Guid(iDataReader["GBrandId"].ToString());
            brand.BrandCode = iDataReader["BrandCode"].ToString();
            brand.BrandName = iDataReader["BrandName"].ToString();
            return brand;
        }

        /// <summary>
        /// Sends the code and name to usp_BrandInsert and returns the GUID read from the first
        /// column of the first result row. The procedure must return a value in GUID form: a null
        /// result becomes an empty string, and the Guid constructor then throws a FormatException.
        /// </summary>
        public static Guid Insert(BrandModel Brand, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_BrandInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            // A null code or name is sent as an empty string, so the parameter always carries a
            // value; Update does the same.
            if (Brand.BrandCode == null)
                cmd.Parameters.AddWithValue("@BrandCode", "");
            else
                cmd.Parameters.AddWithValue("@BrandCode", Brand.BrandCode);
            if (Brand.BrandName == null)
                cmd.Parameters.AddWithValue("@BrandName", "");
            else
                cmd.Parameters.AddWithValue("@BrandName", Brand.BrandName);
            Guid guid = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return guid;
        }
        /// <summary>
        /// Returns the brand whose GBrandId matches, or null when the procedure yields no row; only
        /// the first row is read.
        /// </summary>
        public static BrandModel Select(Guid gBrandId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_BrandSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GBrandId", gBrandId);
            IDataReader reader = cmd.ExecuteReader();
            BrandModel Brand = null;
            if (reader.Read())
                Brand = ConvertDataRowToObject(reader);
            // The reader is closed before the connection helper is called, so it is not left open
            // on that connection.
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Brand;
        }
        /// <summary>
        /// Builds one BrandModel per row from usp_BrandSelectAll; an empty result gives an empty
        /// list, not null.
        /// </summary>
        public static List<BrandModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_BrandSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            IDataReader reader = cmd.ExecuteReader();
            List<BrandModel> Brands = new List<BrandModel>();
            while (reader.Read())
                Brands.Add(ConvertDataRowToObject(reader));
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Brands;
        }
        /// <summary>
        /// Runs the same procedure as SelectAll but returns the raw result as a DataSet filled by
        /// the connection manager.
        /// </summary>
        public static DataSet SelectAllByDataSet(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_BrandSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            DataSet dataSet = DorsanexConnectionManager.ExecuteDataset(cmd);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return dataSet;
        }
        /// <summary>
        /// Identifies the row by GBrandId; the BrandId on the model is not sent.
        /// </summary>
        public static void Update(BrandModel Brand, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_BrandUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GBrandId", Brand.GBrandId);
            if (Brand.BrandCode == null)
                cmd.Parameters.AddWithValue("@BrandCode", "");
            else
                cmd.Parameters.AddWithValue("@BrandCode", Brand.BrandCode);
            if (Brand.BrandName == null)
                cmd.Parameters.AddWithValue("@BrandName", "");
            else
                cmd.Parameters.AddWithValue("@BrandName", Brand.BrandName);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        public static void Delete(Guid gBrandId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_BrandDelete";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GBrandId", gBrandId);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns true when another brand already uses this code. The row whose GBrandId equals
        /// the one passed is left out, so a brand being edited does not count as its own duplicate.
        /// ExecuteScalar returns null when no row matches, which gives false, and returns the
        /// selected constant 1 when a row does match.
        /// </summary>
        public static bool IsDuplicateCode(string BrandCode, Guid GBrandId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT TOP 1 1 FROM Brand WHERE BrandCode = @BrandCode AND GBrandId <> @GBrandId";
            cmd.Parameters.AddWithValue("@GBrandId", GBrandId);
            cmd.Parameters.AddWithValue("@BrandCode", BrandCode);
            object result = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            bool use = false;
            if (result != null && result.ToString() == "1")
                use = true;
            return use;
        }

        public static bool IsDuplicateName(string BrandName, Guid GBrandId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Spaces are stripped from both sides before the comparison, so "Blue Star" and
            // "BlueStar" count as the same name; other whitespace, such as tabs, is kept.
            cmd.CommandText = @"SELECT TOP 1 1 FROM Brand
                                WHERE REPLACE(BrandName, ' ', '') = REPLACE(@BrandName, ' ', '')
                                AND GBrandId <> @GBrandId";
            cmd.Parameters.AddWithValue("@GBrandId", GBrandId);
            cmd.Parameters.AddWithValue("@BrandName", BrandName);
            object result = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            bool use = false;
            if (result != null && result.ToString() == "1")
                use = true;
            return use;
        }

        /// <summary>
        /// Returns the highest numeric BrandCode plus one, left-padded with zeros to four
        /// characters. An empty table gives ISNULL(NULL, 0) + 1 = 1, returned as "0001", and a
        /// maximum of 41 gives "0042". PadLeft never shortens, so 12345 stays five digits. Every
        /// stored BrandCode must convert to bigint, or the CAST makes the query fail.
        /// </summary>
        public static string GetNewCode(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT ISNULL(MAX(CAST(BrandCode AS bigint)), 0) + 1 FROM Brand";
            string newCode = cmd.ExecuteScalar().ToString().PadLeft(4, '0');
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return newCode;
        }
    }
}
