/*
 * Stores and loads system transfer records, each a Guid key with a code and a name, through stored
 * procedures. Every method gets its command from ConfigureCommand with the caller's connection,
 * transaction and database name, runs one procedure, then passes the command's connection and the
 * transaction to CloseConnection. The caller chooses the Guid key on Insert, and that same value
 * identifies the record for Select, Update and Delete. Rows read back are mapped by
 * ConvertDataRowToObject.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public sealed class SystemTransferDAL : BaseData
    {

        /// <summary>
        /// The private constructor prevents instances; all members are static.
        /// </summary>
        private SystemTransferDAL()
        {
        }

        /// <summary>
        /// GSystemTransferID is cast straight to Guid, so the column must be a non-NULL
        /// uniqueidentifier; a DBNull there throws InvalidCastException. Code and name are read
        /// through ToString, so NULL becomes an empty string.
        /// </summary>
        private static SystemTransferModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            SystemTransferModel systemtransferModel = new SystemTransferModel();

            systemtransferModel.GSystemTransferID = (Guid)iDataReader["GSystemTransferID"];

            systemtransferModel.SystemTransferCode = iDataReader["SystemTransferCode"].ToString();

            systemtransferModel.SystemTransferName = iDataReader["SystemTransferName"].ToString();
            return systemtransferModel;
        }

        /// <summary>
        /// Insert a record into the tblSystemTransfer
        /// </summary>
        /// <param name="gSystemTransferID">The GSystemTransferID of the record.</param> 
        /// <param name="systemTransferCode">The code of the record.</param> 
        /// <param name="systemTransferName">The name of the record.</param> 
        public static void Insert(Guid gSystemTransferID,
string systemTransferCode,
string systemTransferName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The key is neither generated nor returned here; gSystemTransferID is sent as given,
            // Guid.Empty included, so the caller must create it before calling.
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "usp_SystemTransferInsert";
            sqlComm.CommandType = CommandType.StoredProcedure;

            SqlParameter sqlParamGSystemTransferID = new SqlParameter("@GSystemTransferID", gSystemTransferID);
            sqlComm.Parameters.Add(sqlParamGSystemTransferID);

            SqlParameter sqlParamSystemTransferCode = new SqlParameter("@SystemTransferCode", systemTransferCode);
            sqlComm.Parameters.Add(sqlParamSystemTransferCode);

            SqlParameter sqlParamSystemTransferName = new SqlParameter("@SystemTransferName", systemTransferName);
            sqlComm.Parameters.Add(sqlParamSystemTransferName);

            // The row count from ExecuteNonQuery is not checked.
            sqlComm.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
        }

        /// <summary>
        /// Selects 1 records from the tblSystemTransfer. Returns null if no object.
        /// </summary>
        /// <param name="gSystemTransferID">The GSystemTransferID of the record.</param> 
        public static SystemTransferModel Select(Guid gSystemTransferID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Null is returned when the procedure yields no row; otherwise only the first row is
            // mapped.
            SystemTransferModel systemtransferModel = null;
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "usp_SystemTransferSelect";
            sqlComm.CommandType = CommandType.StoredProcedure;

            SqlParameter sqlParamGSystemTransferID = new SqlParameter("@GSystemTransferID", gSystemTransferID);
            sqlComm.Parameters.Add(sqlParamGSystemTransferID);

            // The reader is closed before CloseConnection, because an open SqlDataReader keeps its
            // connection busy.
            IDataReader iDataReader = sqlComm.ExecuteReader();
            if (iDataReader.Read())
                systemtransferModel = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            return systemtransferModel;
        }

        /// <summary>
        /// Selects all records from the tblSystemTransfer. Returns a List of SystemTransferModel objects.
        /// </summary>
        public static List<SystemTransferModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "usp_SystemTransferSelectAll";
            sqlComm.CommandType = CommandType.StoredProcedure;

            // An empty result gives an empty list, not null.
            List<SystemTransferModel> systemtransferList = new List<SystemTransferModel>();
            IDataReader iDataReader = sqlComm.ExecuteReader();
            while (iDataReader.Read())
                systemtransferList.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            return systemtransferList;
        }

        /// <summary>
        /// Updates a record in the tblSystemTransfer.
        /// </summary>
        /// <param name="gSystemTransferID">The GSystemTransferID of the record.</param> 
        /// <param name="systemTransferCode">The code of the record.</param> 
        /// <param name="systemTransferName">The name of the record.</param> 
        public static void Update(Guid gSystemTransferID,
            string systemTransferCode,
            string systemTransferName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "usp_SystemTransferUpdate";
            sqlComm.CommandType = CommandType.StoredProcedure;

            // AddWithValue here and new SqlParameter in the other methods bind the same way: by
            // name, with the SQL type inferred from the value.
            sqlComm.Parameters.AddWithValue("@GSystemTransferID", gSystemTransferID);

            sqlComm.Parameters.AddWithValue("@SystemTransferCode", systemTransferCode);

            sqlComm.Parameters.AddWithValue("@SystemTransferName", systemTransferName);

            // An unknown key updates no row and raises nothing here.
            sqlComm.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes a record from the tblSystemTransfer by GSystemTransferID.
        /// </summary>
        /// <param name="gSystemTransferID">The GSystemTransferID of the record.</param> 
        public static void Delete(Guid gSystemTransferID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "usp_SystemTransferDelete";
            sqlComm.CommandType = CommandType.StoredProcedure;

            SqlParameter sqlParamGSystemTransferID = new SqlParameter("@GSystemTransferID", gSystemTransferID);
            sqlComm.Parameters.Add(sqlParamGSystemTransferID);

            // A key that matches no row is not reported.
            sqlComm.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
        }
    }
}
