/*
 * Maps rows of the stock receive-kind table to StockReciveKindModel objects through stored
 * procedures for insert, select, update and delete. Each public method gets a command from the
 * connection manager using the optional connection, transaction and database name, executes it,
 * and passes the connection and transaction to CloseConnection. Guid.Empty arguments are sent as
 * SQL NULL.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Holds no state. The private constructor leaves only the static methods.
    /// </summary>
    public sealed class StockReciveKindDAL
    {
        #region Constructors
        private StockReciveKindDAL() { }
        #endregion

        #region Utilities
        /// <summary>
        /// Builds one model from the current reader row by column name. ReciveKindName is read
        /// without a NULL check, while the other two columns are skipped when NULL.
        /// </summary>
        private static StockReciveKindModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            StockReciveKindModel stockReciveKindModel = new StockReciveKindModel();
            stockReciveKindModel.ReciveKindName = iDataReader["ReciveKindName"].ToString();
            // The code is parsed as a byte and then widened to int, so only text from 0 to 255
            // succeeds. For example, "7" gives 7, while "300" throws OverflowException.
            if (iDataReader["ReciveKindCode"] != DBNull.Value) stockReciveKindModel.ReciveKindCode = (int)byte.Parse(iDataReader["ReciveKindCode"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value) stockReciveKindModel.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            return stockReciveKindModel;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Inserts a kind by name and company, and returns the GUID from the procedure's scalar
        /// result. That result must be GUID text, or the Guid constructor throws.
        /// </summary>
        public static Guid Insert(string reciveKindName, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdInsert = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdInsert.CommandText = "usp_StockReciveKindInsert";
            cmdInsert.CommandType = CommandType.StoredProcedure;

            cmdInsert.Parameters.AddWithValue("@ReciveKindName", reciveKindName);
            if (gCompanyID == Guid.Empty) cmdInsert.Parameters.AddWithValue("@GCompanyID", DBNull.Value); else cmdInsert.Parameters.AddWithValue("@GCompanyID", gCompanyID);

            Guid result = new Guid(Convert.ToString(cmdInsert.ExecuteScalar()));
            Data.DorsanexConnectionManager.CloseConnection(cmdInsert.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Returns the kind with this GUID, or null when no row is read. When there are several
        /// rows, only the first is mapped.
        /// </summary>
        public static StockReciveKindModel Select(Guid gReciveKindCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            StockReciveKindModel stockReciveKindModel = null;
            SqlCommand cmdSelect = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdSelect.CommandText = "usp_StockReciveKindSelect";
            cmdSelect.CommandType = CommandType.StoredProcedure;

            if (gReciveKindCode == Guid.Empty) cmdSelect.Parameters.AddWithValue("@GReciveKindCode", DBNull.Value); else cmdSelect.Parameters.AddWithValue("@GReciveKindCode", gReciveKindCode);

            IDataReader dataReader = cmdSelect.ExecuteReader();
            if (dataReader.Read()) stockReciveKindModel = ConvertDataRowToObject(dataReader);
            // The reader is closed before the connection is handed back, because an open reader
            // blocks further commands on that connection.
            dataReader.Close();
            Data.DorsanexConnectionManager.CloseConnection(cmdSelect.Connection, sqlTran);
            return stockReciveKindModel;
        }


        /// <summary>
        /// Maps every returned row into a list, which is empty rather than null when there are
        /// none.
        /// </summary>
        public static List<StockReciveKindModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdSelect = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdSelect.CommandText = "usp_StockReciveKindSelectAll";
            cmdSelect.CommandType = CommandType.StoredProcedure;

            List<StockReciveKindModel> ListStockReciveKindModel = new List<StockReciveKindModel>();

            IDataReader dataReader = cmdSelect.ExecuteReader();
            while (dataReader.Read()) ListStockReciveKindModel.Add(ConvertDataRowToObject(dataReader));
            dataReader.Close();
            Data.DorsanexConnectionManager.CloseConnection(cmdSelect.Connection, sqlTran);
            return ListStockReciveKindModel;
        }

        /// <summary>
        /// Sends the new name with the kind's GUID and company GUID. Empty GUIDs go as NULL, as in
        /// Insert.
        /// </summary>
        public static void Update(string reciveKindName, Guid gReciveKindCode, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdUpdate = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdUpdate.CommandText = "usp_StockReciveKindUpdate";
            cmdUpdate.CommandType = CommandType.StoredProcedure;

            cmdUpdate.Parameters.AddWithValue("@ReciveKindName", reciveKindName);
            if (gReciveKindCode == Guid.Empty) cmdUpdate.Parameters.AddWithValue("@GReciveKindCode", DBNull.Value); else cmdUpdate.Parameters.AddWithValue("@GReciveKindCode", gReciveKindCode);
            if (gCompanyID == Guid.Empty) cmdUpdate.Parameters.AddWithValue("@GCompanyID", DBNull.Value); else cmdUpdate.Parameters.AddWithValue("@GCompanyID", gCompanyID);

            cmdUpdate.ExecuteNonQuery();
            Data.DorsanexConnectionManager.CloseConnection(cmdUpdate.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes the kind by its GUID and ignores the affected-row count.
        /// </summary>
        public static void Delete(Guid gReciveKindCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdDelete = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdDelete.CommandText = "usp_StockReciveKindDelete";
            cmdDelete.CommandType = CommandType.StoredProcedure;

            if (gReciveKindCode == Guid.Empty) cmdDelete.Parameters.AddWithValue("@GReciveKindCode", DBNull.Value); else cmdDelete.Parameters.AddWithValue("@GReciveKindCode", gReciveKindCode);

            cmdDelete.ExecuteNonQuery();
            Data.DorsanexConnectionManager.CloseConnection(cmdDelete.Connection, sqlTran);
        }
        #endregion
    }
}
