/*
 * Maps the Country table to CountryModel objects: insert, update, delete and reads by id go
 * through stored procedures, while the duplicate checks and next-code lookup run inline SQL. Each
 * public method builds its command with ConfigureCommand from an optional connection, transaction
 * and database name, runs it, and then calls CloseConnection with the same transaction. Readers
 * are turned into models row by row through ConvertDataRowToObject. IsDuplicateCode,
 * IsDuplicateName and GetNewCode support validating and numbering a record before it is inserted
 * or updated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Country Data Access Layer.
    /// </summary>
    public sealed class CountryDAL
    {
        /// <summary>
        /// ConvertDataRowToObject.
        /// </summary>
        private static CountryModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Fills a model from the reader's current row, so the caller must already have called
            // Read(), and the row must carry CountryId, GCountryId, CountryCode and CountryName
            // columns.
            var country = new CountryModel();

            // A DBNull id leaves the property at its default; otherwise the value goes through its
            // string form, so an id column holding 42 becomes "42" and parses back to 42.
            if (iDataReader["CountryId"] != DBNull.Value)
                country.CountryId = Int32.Parse(iDataReader["CountryId"].ToString());
            if (iDataReader["GCountryId"] != DBNull.Value)
                country.GCountryId = new Guid(iDataReader["GCountryId"].ToString());

            // No DBNull check is needed for the text columns, because DBNull.Value.ToString()
            // returns an empty string, so a null code or name arrives as "".
            country.CountryCode = iDataReader["CountryCode"].ToString();
            country.CountryName = iDataReader["CountryName"].ToString();

            return country;
        }

        /// <summary>
        /// Insert.
        /// </summary>
        public static Guid Insert(CountryModel Country, SqlConnection sqlcon=null, SqlTransaction sqlTran=null, string DatabaseName="")
        {
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_CountryInsert";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            

            // A null code or name is sent as an empty string, so the procedure never receives a
            // null for either parameter.
            if (Country.CountryCode == null)
                sqlCmd.Parameters.AddWithValue("@CountryCode", "");
            else
                sqlCmd.Parameters.AddWithValue("@CountryCode", Country.CountryCode);

            if (Country.CountryName == null)
                sqlCmd.Parameters.AddWithValue("@CountryName", "");
            else
                sqlCmd.Parameters.AddWithValue("@CountryName", Country.CountryName);

            // The procedure must return the new GUID in the first column of its first row; an
            // empty result makes ExecuteScalar return null, Convert.ToString turns that into "",
            // and the Guid constructor then throws FormatException.
            var guid = new Guid(Convert.ToString(sqlCmd.ExecuteScalar()));
           DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return guid;
        }


        /// <summary>
        /// Select.
        /// </summary>
        public static CountryModel Select(Guid gCountryId, SqlConnection sqlcon=null, SqlTransaction sqlTran=null, string DatabaseName="")
        {
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_CountrySelect";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GCountryId", gCountryId);

            var iDataReader = sqlCmd.ExecuteReader();
            CountryModel Country = null;
            // Only the first row is read, and when nothing matches the method returns null rather
            // than an empty model.
            if (iDataReader.Read())
                Country = ConvertDataRowToObject(iDataReader);
            // The reader is closed before the connection is handed back, so a shared connection is
            // free for the caller's next command.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Country;
        }

        /// <summary>
        /// SelectAll.
        /// </summary>
        public static List<CountryModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_CountrySelectAll";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            var iDataReader = sqlCmd.ExecuteReader();
            var CountryList = new List<CountryModel>();
            // Every returned row is mapped in order, and an empty result gives an empty list,
            // never null.
            while (iDataReader.Read())
                CountryList.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return CountryList;
        }

        /// <summary>
        /// SelectAllByDataSet.
        /// </summary>
        public static DataSet SelectAllByDataSet(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Runs the same procedure as SelectAll, but the rows stay untyped in a DataSet filled
            // by ExecuteDataset instead of being mapped to models.
            sqlCmd.CommandText = "usp_CountrySelectAll";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            DataSet iDataReader = DorsanexConnectionManager.ExecuteDataset(sqlCmd);
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return iDataReader;
        }

        /// <summary>
        /// Update.
        /// </summary>
        public static void Update(CountryModel Country, SqlConnection sqlcon=null, SqlTransaction sqlTran=null, string DatabaseName="")
        {
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_CountryUpdate";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            // The row is found by GCountryId alone; CountryId is not sent, and a null code or name
            // becomes an empty string as in Insert.
            sqlCmd.Parameters.AddWithValue("@GCountryId", Country.GCountryId);
            if (Country.CountryCode == null)
                sqlCmd.Parameters.AddWithValue("@CountryCode", "");
            else
                sqlCmd.Parameters.AddWithValue("@CountryCode", Country.CountryCode);

            if (Country.CountryName == null)
                sqlCmd.Parameters.AddWithValue("@CountryName", "");
            else
                sqlCmd.Parameters.AddWithValue("@CountryName", Country.CountryName);
      
            // The affected-row count is discarded, so an unknown GCountryId completes without any
            // error.
            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Delete.
        /// </summary>
        public static void Delete(Guid gCountryId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_CountryDelete";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GCountryId", gCountryId);
     
            // A GCountryId with no matching row raises nothing, because the affected-row count is
            // not checked.
            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        public static bool IsDuplicateCode(string CountryCode,Guid GCountryId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // TOP 1 1 yields the scalar 1 when at least one other row shares the code. Excluding
            // the given GCountryId lets an edited record keep its own code without matching
            // itself. With no match, ExecuteScalar returns null and the method returns false.
            sqlCmd.CommandText = @"SELECT TOP 1 1 FROM Country WHERE CountryCode = @CountryCode AND GCountryId <> @GCountryId";
            sqlCmd.Parameters.AddWithValue("@GCountryId", GCountryId);
            sqlCmd.Parameters.AddWithValue("@CountryCode", CountryCode);
            var result = sqlCmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            bool output = false;
            if (result != null && result.ToString()=="1")
            {
                output = true;
            }
            return output;
        }


        public static bool IsDuplicateName(string CountryName, Guid GCountryId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // REPLACE strips spaces on both sides, so "South Africa" and "SouthAfrica" count as
            // the same name, while matches on case are left to the column's collation.
            sqlCmd.CommandText = @"SELECT TOP 1 1 FROM Country WHERE REPLACE(CountryName, ' ', '') = REPLACE(@CountryName, ' ', '') AND GCountryId <> @GCountryId";
            sqlCmd.Parameters.AddWithValue("@GCountryId", GCountryId);
            sqlCmd.Parameters.AddWithValue("@CountryName", CountryName);
            var result = sqlCmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            bool output = false;
            if (result != null && result.ToString() == "1")
            {
                output = true;
            }
            return output;
        }

        public static string GetNewCode(SqlConnection sqlcon=null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // ISNULL turns the MAX over an empty table into 0, so the first code is 1. The CAST
            // needs every stored CountryCode to convert to bigint, or SQL Server raises a
            // conversion error.
            sqlCmd.CommandText = @"SELECT ISNULL(MAX(CAST(CountryCode AS bigint)), 0) + 1 FROM Country";
            // PadLeft only widens the value: a maximum of 41 gives 42 and returns "0042", while a
            // maximum of 12345 gives 12346 and returns "12346" unchanged.
            var result = sqlCmd.ExecuteScalar().ToString().PadLeft(4, '0');
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return result;
        }
    }
}
