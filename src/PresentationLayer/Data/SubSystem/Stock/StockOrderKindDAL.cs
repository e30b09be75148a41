/*
 * Reads and writes order-kind records through stored procedures named "usp_" plus the table name
 * from StockOrderKindFields plus an action suffix (Insert, Select, SelectByStockOrderKindId,
 * SelectAll, Update, Delete). Each public method gets a command from the connection manager with
 * the caller's optional connection, transaction and database name, binds parameters named after
 * the field constants, runs the procedure, and hands the connection back. Empty Guids are always
 * sent as database NULL. All readers map rows through ConvertDataRowToObject.
 */
using Inventory.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Inventory.Data
{
    /// <summary>
    /// Data Access Layer for StockOrderKind
    /// </summary>
    public sealed class StockOrderKindDAL
    {
        #region Constructors

        /// <summary>
        /// This class can't instanciate directly
        /// </summary>
        private StockOrderKindDAL()
        { }
        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// convert a datarow iformation to object
        /// </summary>
        /// <returns>a object that filled by datarow information</returns>
        private static StockOrderKindModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Maps the current row without advancing the reader. OrderKindName is read with
            // ToString, so NULL becomes "". The numeric code and the Guids are set only when not
            // DBNull, so a NULL keeps the model's default.
            var stockOrderKind1 = new StockOrderKindModel();

            stockOrderKind1.OrderKindName = iDataReader[StockOrderKindFields.OrderKindName].ToString();
            if (iDataReader[StockOrderKindFields.OrderKindCode] != DBNull.Value)
                stockOrderKind1.OrderKindCode = int.Parse(iDataReader[StockOrderKindFields.OrderKindCode].ToString());
            if (iDataReader[StockOrderKindFields.GCompanyID] != DBNull.Value)
                stockOrderKind1.GCompanyID = new Guid(iDataReader[StockOrderKindFields.GCompanyID].ToString());
            if (iDataReader[StockOrderKindFields.GAccID] != DBNull.Value)
                stockOrderKind1.GAccID = new Guid(iDataReader[StockOrderKindFields.GAccID].ToString());
            if (iDataReader[StockOrderKindFields.GOrderKindCode] != DBNull.Value)
                stockOrderKind1.GOrderKindCode = new Guid(iDataReader[StockOrderKindFields.GOrderKindCode].ToString());

            return stockOrderKind1;
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Add new StockOrderKindModel
        /// </summary>
        /// <param name="orderKindName">StockOrderKindModel Parameter</param>
        /// <param name="gCompanyID">StockOrderKindModel Parameter</param>
        /// <param name="gAccID">StockOrderKindModel Parameter</param>
        /// <param name="sqlcon">SqlConnection</param>
        /// <param name="sqlTran">SqlTransaction</param>
        /// <returns>primary key value</returns>
        public static Guid Insert(string orderKindName, Guid gCompanyID, Guid gAccID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The procedure name is built from the table-name constant, so renaming that constant
            // changes which procedure is called.
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_" + StockOrderKindFields.TableName + "Insert";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@" + StockOrderKindFields.OrderKindName, orderKindName);
            // Guid.Empty means "not set" and is stored as NULL rather than as an all-zero Guid.
            if (gCompanyID == Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@" + StockOrderKindFields.GCompanyID, DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@" + StockOrderKindFields.GCompanyID, gCompanyID);

            if (gAccID == Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@" + StockOrderKindFields.GAccID, DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@" + StockOrderKindFields.GAccID, gAccID);

            // The procedure must return the new key as its first column of its first row. If it
            // returns nothing, Convert.ToString yields an empty string and the Guid constructor
            // throws a FormatException before the connection is handed back.
            Guid Id = new Guid(Convert.ToString(sqlCmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Id;
        }

        /// <summary>
        /// Get a StockOrderKindModel
        /// </summary>
        /// <param name="gOrderKindCode">StockOrderKindModel code</param>
        /// <param name="sqlcon">SqlConnection</param>
        /// <param name="sqlTran">SqlTransaction</param>
        /// <returns>StockOrderKindModel</returns>
        public static StockOrderKindModel Select(Guid gOrderKindCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Stays null when the procedure returns no row, so callers must check for null.
            StockOrderKindModel stockOrderKind1 = null;
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_" + StockOrderKindFields.TableName + "Select";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            // An empty Guid is sent as NULL; whether any row comes back then depends on the
            // procedure.
            if (gOrderKindCode == Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@" + StockOrderKindFields.GOrderKindCode, DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@" + StockOrderKindFields.GOrderKindCode, gOrderKindCode);

            // The finally block hands the connection back even if executing or reading throws.
            try
            {
                using (IDataReader iDataReader = sqlCmd.ExecuteReader())
                {
                    // Only the first row is read; any further rows the procedure returns are
                    // ignored.
                    if (iDataReader.Read())
                        stockOrderKind1 = ConvertDataRowToObject(iDataReader);
                }
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
            return stockOrderKind1;
        }

        /// <summary>
        /// Get a StockOrderKindModel
        /// </summary>
        /// <param name="orderKindCode">StockOrderKindModel code</param>
        /// <param name="sqlcon">SqlConnection</param>
        /// <param name="sqlTran">SqlTransaction</param>
        /// <returns>StockOrderKindModel</returns>
        public static StockOrderKindModel Select(int orderKindCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Looks up by the integer order-kind code through its own procedure, not by the Guid
            // key used by the other overload.
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_" + StockOrderKindFields.TableName + "SelectByStockOrderKindId";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@" + StockOrderKindFields.OrderKindCode, orderKindCode);

            // Returns null when no row matches; only the first row is mapped.
            StockOrderKindModel stockOrderKindSingle = null;
            try
            {
                using (IDataReader iDataReader = sqlCmd.ExecuteReader())
                {
                    if (iDataReader.Read())
                        stockOrderKindSingle = ConvertDataRowToObject(iDataReader);
                }
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
            return stockOrderKindSingle;

        }


        /// <summary>
        /// Get a list of object
        /// </summary>
        /// <param name="sqlcon">SqlConnection</param>
        /// <param name="sqlTran">SqlTransaction</param>
        /// <returns>coleection of StockOrderKindModel</returns>
        public static List<StockOrderKindModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Returns every row the procedure yields, in the order it yields them, or an empty
            // list when there are none.
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_" + StockOrderKindFields.TableName + "SelectAll";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            var stockOrderKindCollection = new List<StockOrderKindModel>();

            try
            {
                // The using block closes the reader before the finally block hands the connection
                // back.
                using (IDataReader iDataReader = sqlCmd.ExecuteReader())
                {
                    while (iDataReader.Read())
                        stockOrderKindCollection.Add(ConvertDataRowToObject(iDataReader));
                }
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
            return stockOrderKindCollection;
        }

        /// <summary>
        /// update StockOrderKindModel
        /// </summary>
        /// <param name="orderKindName">StockOrderKindModel Parameter</param>
        /// <param name="gOrderKindCode">StockOrderKindModel Parameter</param>
        /// <param name="gCompanyID">StockOrderKindModel Parameter</param>
        /// <param name="gAccID">StockOrderKindModel Parameter</param>
        /// <param name="sqlcon">SqlConnection</param>
        /// <param name="sqlTran">SqlTransaction</param>
        public static void Update(string orderKindName, Guid gOrderKindCode, Guid gCompanyID, Guid gAccID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Rewrites the name, company and account of the record identified by gOrderKindCode.
            // Empty Guids are sent as NULL, the same as in Insert.
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_" + StockOrderKindFields.TableName + "Update";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@" + StockOrderKindFields.OrderKindName, orderKindName);
            if (gOrderKindCode == Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@" + StockOrderKindFields.GOrderKindCode, DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@" + StockOrderKindFields.GOrderKindCode, gOrderKindCode);

            if (gCompanyID == Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@" + StockOrderKindFields.GCompanyID, DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@" + StockOrderKindFields.GCompanyID, gCompanyID);

            if (gAccID == Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@" + StockOrderKindFields.GAccID, DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@" + StockOrderKindFields.GAccID, gAccID);

            // No result is read, so a key that matches no record does not raise an error here.
            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Delete StockOrderKindModel
        /// </summary>
        /// <param name="gOrderKindCode">StockOrderKindModel code</param>
        /// <param name="sqlcon">SqlConnection</param>
        /// <param name="sqlTran">SqlTransaction</param>
        public static void Delete(Guid gOrderKindCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Removes the record with this Guid key; an empty Guid is sent as NULL.
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_" + StockOrderKindFields.TableName + "Delete";
            sqlCmd.CommandType = CommandType.StoredProcedure;


            if (gOrderKindCode == Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@" + StockOrderKindFields.GOrderKindCode, DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@" + StockOrderKindFields.GOrderKindCode, gOrderKindCode);
            // The affected-row count from ExecuteNonQuery is discarded, so callers cannot tell
            // whether anything was deleted.
            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }
        #endregion Public Methods
    }

}
