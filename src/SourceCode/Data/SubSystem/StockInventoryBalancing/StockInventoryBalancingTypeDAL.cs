/*
 * Reads and writes balancing-type records in the table named by StockInventoryBalancingTypeFields.
 * Insert, Update and Delete call "usp_"-prefixed stored procedures, while Select and SelectAll
 * send plain SELECT * text commands built from the same field constants. Every method gets its
 * command from the connection manager with the caller's optional connection, transaction and
 * database name, and hands the connection back when done. Empty Guids are always sent as database
 * NULL, and both readers map rows through ConvertDataRowToObject.
 */
using Inventory.Entity;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Inventory.Data
{
    /// <summary>
    /// Data Access Layer for StockInventoryBalancingType
    /// </summary>
    public sealed class StockInventoryBalancingTypeDAL
    {
        #region Constructors

        /// <summary>
        /// This class can't instanciate directly
        /// </summary>
        private StockInventoryBalancingTypeDAL()
        { }
        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// convert a datarow iformation to object
        /// </summary>
        /// <param name="iDataReader">iDataReader</param>
        /// <returns>a object that filled by datarow information</returns>
        private static StockInventoryBalancingTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Maps the current row without advancing the reader. The title is read with ToString,
            // so NULL becomes "". The two Guids are guarded against DBNull.
            StockInventoryBalancingTypeModel StockInventoryBalancingType1 = new StockInventoryBalancingTypeModel();

            StockInventoryBalancingType1.StockInventoryBalancingTypeTitle = iDataReader[StockInventoryBalancingTypeFields.StockInventoryBalancingTypeTitle].ToString();
            // The code column is parsed with no DBNull check, so it must hold a non-null value
            // from 0 to 255; otherwise byte.Parse throws.
            StockInventoryBalancingType1.StockInventoryBalancingTypeCode = byte.Parse(iDataReader[StockInventoryBalancingTypeFields.StockInventoryBalancingTypeCode].ToString());
            if (iDataReader[StockInventoryBalancingTypeFields.GStockInventoryBalancingTypeCode] != DBNull.Value)
                StockInventoryBalancingType1.GStockInventoryBalancingTypeCode = new Guid(iDataReader[StockInventoryBalancingTypeFields.GStockInventoryBalancingTypeCode].ToString());
            if (iDataReader[StockInventoryBalancingTypeFields.GCompanyID] != DBNull.Value)
                StockInventoryBalancingType1.GCompanyID = new Guid(iDataReader[StockInventoryBalancingTypeFields.GCompanyID].ToString());

            return StockInventoryBalancingType1;
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Add new StockInventoryBalancingTypeModel
        /// </summary>
        /// <param name="stockInventoryBalancingTypeTitle">StockInventoryBalancingTypeModel Parameter</param>
        /// <param name="gCompanyID">StockInventoryBalancingTypeModel Parameter</param>
        /// <param name="sqlcon">SqlConnection</param>
        /// <param name="sqlTran">SqlTransaction</param>
        /// <returns>primary key value</returns>
        public static Guid Insert(string stockInventoryBalancingTypeTitle, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Uses the Insert procedure; the connection is handed back only after the new key has
            // been read.
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_" + StockInventoryBalancingTypeFields.TableName + "Insert";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@" + StockInventoryBalancingTypeFields.StockInventoryBalancingTypeTitle, stockInventoryBalancingTypeTitle);
            // Guid.Empty means "no company" and is stored as NULL.
            if (gCompanyID == Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@" + StockInventoryBalancingTypeFields.GCompanyID, DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@" + StockInventoryBalancingTypeFields.GCompanyID, gCompanyID);

            // The procedure must return the new key as its first value. If it returns none,
            // Convert.ToString gives an empty string and new Guid throws a FormatException.
            Guid Id = new Guid(Convert.ToString(sqlCmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Id;
        }

        /// <summary>
        /// Get a StockInventoryBalancingTypeModel
        /// </summary>
        /// <param name="gStockInventoryBalancingTypeCode">StockInventoryBalancingTypeModel code</param>
        /// <param name="sqlcon">SqlConnection</param>
        /// <param name="sqlTran">SqlTransaction</param>
        /// <returns>StockInventoryBalancingTypeModel</returns>
        public static StockInventoryBalancingTypeModel Select(Guid gStockInventoryBalancingTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Returns null when no row matches.
            StockInventoryBalancingTypeModel StockInventoryBalancingType1 = null;
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // A parameterized text query on the key column selects every column, so the mapper
            // depends on the table's column names matching the field constants.
            sqlCmd.CommandText = "SELECT * FROM " + StockInventoryBalancingTypeFields.TableName + " WHERE " + StockInventoryBalancingTypeFields.GStockInventoryBalancingTypeCode + " = @" + StockInventoryBalancingTypeFields.GStockInventoryBalancingTypeCode;

            // An empty Guid is sent as NULL. Under SQL Server's default ANSI_NULLS setting,
            // "column = NULL" matches no row, so the method then returns null.
            if (gStockInventoryBalancingTypeCode == Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@" + StockInventoryBalancingTypeFields.GStockInventoryBalancingTypeCode, DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@" + StockInventoryBalancingTypeFields.GStockInventoryBalancingTypeCode, gStockInventoryBalancingTypeCode);

            using (IDataReader iDataReader = sqlCmd.ExecuteReader())
            {
                // The key is expected to be unique, so only the first row is mapped.
                if (iDataReader.Read())
                    StockInventoryBalancingType1 = ConvertDataRowToObject(iDataReader);
            }

            // The reader is already disposed by the using block, so the connection is free to be
            // handed back.
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return StockInventoryBalancingType1;
        }

        /// <summary>
        /// Get a list of object
        /// </summary>
        /// <param name="sqlcon">SqlConnection</param>
        /// <param name="sqlTran">SqlTransaction</param>
        /// <returns>coleection of StockInventoryBalancingTypeModel</returns>
        public static List<StockInventoryBalancingTypeModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Reads every row of the table with no filter or ORDER BY, so the order of the list is
            // whatever the server returns.
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "SELECT * FROM " + StockInventoryBalancingTypeFields.TableName;

            List<StockInventoryBalancingTypeModel> StockInventoryBalancingTypeCollection = new List<StockInventoryBalancingTypeModel>();

            // The finally block hands the connection back even if reading or mapping a row throws,
            // for example on a code outside the byte range.
            try
            {
                using (IDataReader iDataReader = sqlCmd.ExecuteReader())
                {
                    while (iDataReader.Read())
                        StockInventoryBalancingTypeCollection.Add(ConvertDataRowToObject(iDataReader));
                }
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
            return StockInventoryBalancingTypeCollection;
        }

        /// <summary>
        /// update StockInventoryBalancingTypeModel
        /// </summary>
        /// <param name="stockInventoryBalancingTypeTitle">StockInventoryBalancingTypeModel Parameter</param>
        /// <param name="gStockInventoryBalancingTypeCode">StockInventoryBalancingTypeModel Parameter</param>
        /// <param name="gCompanyID">StockInventoryBalancingTypeModel Parameter</param>
        /// <param name="sqlcon">SqlConnection</param>
        /// <param name="sqlTran">SqlTransaction</param>
        public static void Update(string stockInventoryBalancingTypeTitle, Guid gStockInventoryBalancingTypeCode, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Update goes through a stored procedure, unlike the text-based reads above. The title
            // and company are changed for the record identified by
            // gStockInventoryBalancingTypeCode.
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_" + StockInventoryBalancingTypeFields.TableName + "Update";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@" + StockInventoryBalancingTypeFields.StockInventoryBalancingTypeTitle, stockInventoryBalancingTypeTitle);
            // Empty Guids are sent as NULL, the same rule Insert and Delete follow.
            if (gStockInventoryBalancingTypeCode == Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@" + StockInventoryBalancingTypeFields.GStockInventoryBalancingTypeCode, DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@" + StockInventoryBalancingTypeFields.GStockInventoryBalancingTypeCode, gStockInventoryBalancingTypeCode);

            if (gCompanyID == Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@" + StockInventoryBalancingTypeFields.GCompanyID, DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@" + StockInventoryBalancingTypeFields.GCompanyID, gCompanyID);

            // The result is not checked, so an unknown key does not raise an error here.
            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Delete StockInventoryBalancingTypeModel
        /// </summary>
        /// <param name="gStockInventoryBalancingTypeCode">StockInventoryBalancingTypeModel code</param>
        /// <param name="sqlcon">SqlConnection</param>
        /// <param name="sqlTran">SqlTransaction</param>
        public static void Delete(Guid gStockInventoryBalancingTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Deletes through the Delete procedure by Guid key; an empty key is sent as NULL.
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_" + StockInventoryBalancingTypeFields.TableName + "Delete";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            if (gStockInventoryBalancingTypeCode == Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@" + StockInventoryBalancingTypeFields.GStockInventoryBalancingTypeCode, DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@" + StockInventoryBalancingTypeFields.GStockInventoryBalancingTypeCode, gStockInventoryBalancingTypeCode);
            // The affected-row count is discarded, so callers cannot tell whether a row was
            // removed.
            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }
        #endregion Public Methods
    }
}
