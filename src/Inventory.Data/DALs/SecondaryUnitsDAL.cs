/*
 * Reads and writes rows of tblSecondaryUnits, each pairing a secondary unit amount with a main
 * unit amount for a GKalaID. Each static method gets a command from
 * DorsanexConnectionManager.ConfigureCommand, passing on the optional connection, transaction and
 * database name. It then fills the command's parameters, runs it, and hands the command's
 * connection and the transaction to CloseConnection. Insert, SelectAll and Update call stored
 * procedures, while the GKalaID delete and select run inline SQL. Both reading methods map each
 * row through ConvertDataRowToObject.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public sealed class SecondaryUnitsDAL : BaseData
    {
        /// <summary>
        /// Private so the class is used only through its static methods.
        /// </summary>
        private SecondaryUnitsDAL() { }

        /// <summary>
        /// Builds a model from the reader's current row by turning each column into a string and
        /// parsing it. Only GKalaID is checked for DBNull, and it is left at its default when null.
        /// </summary>
        private static SecondaryUnitsModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var obj = new SecondaryUnitsModel();
            obj.SecUnitID = int.Parse(iDataReader["SecUnitID"].ToString());
            obj.GSecUnitID = new Guid(iDataReader["GSecUnitID"].ToString());
            if (iDataReader["GKalaID"] != DBNull.Value)
                obj.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            obj.SecUnitName = iDataReader["SecUnitName"].ToString();
            obj.SecUnitAmt = decimal.Parse(iDataReader["SecUnitAmt"].ToString());
            obj.MainUnitAmt = decimal.Parse(iDataReader["MainUnitAmt"].ToString());
            return obj;
        }

        public static Guid Insert(Guid gkalaID, Guid GSecUnitID, string secUnitName, decimal secUnitAmt, decimal mainUnitAmt, Guid gCompanyID,
                                   SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_tblSecondaryUnitsInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            // A default GSecUnitID is replaced with a new Guid, so callers may omit the key and
            // still insert a row with one.
            if (GSecUnitID == default(Guid))
                GSecUnitID = Guid.NewGuid();
            cmd.Parameters.AddWithValue("@GSecUnitID", GSecUnitID);
            cmd.Parameters.AddWithValue("@GKalaID", gkalaID);
            cmd.Parameters.AddWithValue("@SecUnitName", secUnitName);
            cmd.Parameters.AddWithValue("@SecUnitAmt", secUnitAmt);
            cmd.Parameters.AddWithValue("@MainUnitAmt", mainUnitAmt);
            cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            // The returned Guid is parsed from the first column of the first row the procedure
            // yields. It is whatever the procedure selects, not necessarily the GSecUnitID sent
            // in.
            var result = new Guid(cmd.ExecuteScalar().ToString());
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        public static List<SecondaryUnitsModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_tblSecondaryUnitsSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            var result = new List<SecondaryUnitsModel>();
            using (IDataReader iDataReader = cmd.ExecuteReader())
            {
                // Reads until the reader is exhausted, so an empty result set yields an empty list
                // rather than null.
                while (iDataReader.Read())
                    result.Add(ConvertDataRowToObject(iDataReader));
            }
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Unlike Insert, this identifies the row and its owner by integer IDs and sends no company
        /// ID.
        /// </summary>
        public static void Update(int secUnitID, int kalaID, string secUnitName, decimal secUnitAmt, decimal mainUnitAmt,
                                   SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_tblSecondaryUnitsUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@SecUnitID", secUnitID);
            cmd.Parameters.AddWithValue("@KalaID", kalaID);
            cmd.Parameters.AddWithValue("@SecUnitName", secUnitName);
            cmd.Parameters.AddWithValue("@SecUnitAmt", secUnitAmt);
            cmd.Parameters.AddWithValue("@MainUnitAmt", mainUnitAmt);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static void DeleteByGKalaID(Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // CommandType is left at its default, so this text runs as inline SQL and removes
            // every secondary unit of the given GKalaID. Matching zero rows is not an error.
            cmd.CommandText = "DELETE tblSecondaryUnits WHERE GKalaID = @GKalaID";
            cmd.Parameters.AddWithValue("@GKalaID", gKalaID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static List<SecondaryUnitsModel> SelectByGKalaID(Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM tblSecondaryUnits WHERE GKalaID = @GKalaID";
            cmd.Parameters.AddWithValue("@GKalaID", gKalaID);
            var result = new List<SecondaryUnitsModel>();
            // The finally block makes CloseConnection run even when executing the command or
            // mapping a row throws.
            try
            {
                using (IDataReader iDataReader = cmd.ExecuteReader())
                {
                    while (iDataReader.Read())
                        result.Add(ConvertDataRowToObject(iDataReader));
                }
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;
        }
    }
}
