/*
 * Moves shipping-to-MC detail rows between ShippingToMCDetailModel objects and stored procedures.
 * Each public method gets its command from DorsanexConnectionManager.ConfigureCommand, passing the
 * caller's optional connection, transaction and database name. It then binds parameters, runs one
 * procedure and passes the command's connection and the transaction to CloseConnection before
 * returning. Every read goes through the single ConvertDataRowToObject mapper, so every select
 * procedure must return the same set of columns. Guid.Empty and SQL NULL correspond in both
 * directions: writes send DBNull for an empty Guid, and reads leave a property at Guid.Empty when
 * its column is NULL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Holds only static methods, and the private constructor prevents instances. The class has no
    /// fields, so each call depends only on its arguments and on the connection and transaction the
    /// caller passes in.
    /// </summary>
    public sealed class ShippingToMCDetailDAL
    {

        #region " Constructors "

        private ShippingToMCDetailDAL()
        {
        }
        #endregion " Constructors "

        #region " Private Methods "

        /// <summary>
        /// Builds one model from the reader's current row, so the caller must already have called
        /// Read and got true. GUID, int and decimal columns are checked against DBNull and skipped
        /// when NULL, leaving the model's defaults. String columns are not checked, because
        /// DBNull.ToString returns an empty string. Every named column must be in the result set,
        /// or the reader's indexer throws IndexOutOfRangeException.
        /// </summary>
        private static ShippingToMCDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            ShippingToMCDetailModel shippingtomcdetailModel = new ShippingToMCDetailModel();

            if (iDataReader["ShippingToMCDetailID"] != DBNull.Value)
                shippingtomcdetailModel.ShippingToMCDetailID = int.Parse(iDataReader["ShippingToMCDetailID"].ToString());
            if (iDataReader["GShippingToMCDetailID"] != DBNull.Value)
                shippingtomcdetailModel.GShippingToMCDetailID = new Guid(iDataReader["GShippingToMCDetailID"].ToString());
            if (iDataReader["GShippingToMCID"] != DBNull.Value)
                shippingtomcdetailModel.GShippingToMCID = new Guid(iDataReader["GShippingToMCID"].ToString());
            if (iDataReader["GInvID"] != DBNull.Value)
                shippingtomcdetailModel.GInvID = new Guid(iDataReader["GInvID"].ToString());
            // InvName, kalaName, kalaNo, SecunitName and Vahed1 are only read here; neither Insert
            // nor Update sends them, so they must come from the select procedures' result sets.
            shippingtomcdetailModel.InvName = iDataReader["InvName"].ToString();
            if (iDataReader["GkalaID"] != DBNull.Value)
                shippingtomcdetailModel.GkalaID = new Guid(iDataReader["GkalaID"].ToString());
            shippingtomcdetailModel.kalaName = iDataReader["kalaName"].ToString();
            shippingtomcdetailModel.kalaNo = iDataReader["kalaNo"].ToString();
            if (iDataReader["Quntity"] != DBNull.Value)
                shippingtomcdetailModel.Quntity = decimal.Parse(iDataReader["Quntity"].ToString());
            if (iDataReader["GSecKalaUnitID"] != DBNull.Value)
                shippingtomcdetailModel.GSecKalaUnitID = new Guid(iDataReader["GSecKalaUnitID"].ToString());
            shippingtomcdetailModel.SecunitName = iDataReader["SecunitName"].ToString();
            if (iDataReader["SecQuantity"] != DBNull.Value)
                shippingtomcdetailModel.SecQuantity = decimal.Parse(iDataReader["SecQuantity"].ToString());
            shippingtomcdetailModel.SefareshNo = iDataReader["SefareshNo"].ToString();
            shippingtomcdetailModel.RadyabiNo = iDataReader["RadyabiNo"].ToString();
            shippingtomcdetailModel.Vahed1 = iDataReader["Vahed1"].ToString();
            return shippingtomcdetailModel;
        }

        #endregion " Private Methods "

        #region " Public Methods "

        /// <summary>
        /// Insert a record into the Inventory_tblShippingToMCDetail
        /// </summary>
        /// <param name="shippingtomcdetailModel">A  ShippingToMCDetailModel object.</param> 
        public static Guid Insert(ShippingToMCDetailModel shippingtomcdetailModel, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The connection, transaction and database name go straight to ConfigureCommand; this
            // method never opens or picks a connection itself.
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "usp_ShippingToMCDetailInsert";
            sqlComm.CommandType = CommandType.StoredProcedure;

            // An empty Guid is sent as DBNull, so the column is stored as NULL, and reading it
            // back through ConvertDataRowToObject gives Guid.Empty again.
            if (shippingtomcdetailModel.GShippingToMCID == Guid.Empty)
                sqlComm.Parameters.AddWithValue("@GShippingToMCID", DBNull.Value);
            else
                sqlComm.Parameters.AddWithValue("@GShippingToMCID", shippingtomcdetailModel.GShippingToMCID);

            if (shippingtomcdetailModel.GInvID == Guid.Empty)
                sqlComm.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                sqlComm.Parameters.AddWithValue("@GInvID", shippingtomcdetailModel.GInvID);

            if (shippingtomcdetailModel.GkalaID == Guid.Empty)
                sqlComm.Parameters.AddWithValue("@GkalaID", DBNull.Value);
            else
                sqlComm.Parameters.AddWithValue("@GkalaID", shippingtomcdetailModel.GkalaID);

            // Quntity and SecQuantity are decimals, so they are always sent as values, 0 included;
            // there is no NULL path for them.
            sqlComm.Parameters.AddWithValue("@Quntity", shippingtomcdetailModel.Quntity);

            if (shippingtomcdetailModel.GSecKalaUnitID == Guid.Empty)
                sqlComm.Parameters.AddWithValue("@GSecKalaUnitID", DBNull.Value);
            else
                sqlComm.Parameters.AddWithValue("@GSecKalaUnitID", shippingtomcdetailModel.GSecKalaUnitID);

            sqlComm.Parameters.AddWithValue("@SecQuantity", shippingtomcdetailModel.SecQuantity);
            sqlComm.Parameters.AddWithValue("@SefareshNo", shippingtomcdetailModel.SefareshNo);
            sqlComm.Parameters.AddWithValue("@RadyabiNo", shippingtomcdetailModel.RadyabiNo);

            // GShippingToMCDetailID on the model is not sent, so the key comes back from the
            // procedure's first returned column. If the procedure returns no row or NULL,
            // Convert.ToString gives an empty string and the Guid constructor throws
            // FormatException.
            Guid id = new Guid(Convert.ToString(sqlComm.ExecuteScalar()));
            // CloseConnection comes after the scalar has been read, because the result has to be
            // taken before the connection is handed over.
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            return id;
        }

        /// <summary>
        /// Selects 1 records from the Inventory_tblShippingToMCDetail. Returns null if no object.
        /// </summary>
        /// <param name="gShippingToMCDetailID">The GShippingToMCDetailID of the record.</param> 
        public static ShippingToMCDetailModel Select(Guid gShippingToMCDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Stays null unless a row is read; a null return is how callers learn that the key
            // matched nothing.
            ShippingToMCDetailModel shippingtomcdetailModel = null;
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "usp_ShippingToMCDetailSelect";
            sqlComm.CommandType = CommandType.StoredProcedure;

            // Guid.Empty is sent as NULL rather than as a key, so what comes back for it depends
            // on the procedure.
            if (gShippingToMCDetailID == Guid.Empty)
                sqlComm.Parameters.AddWithValue("@GShippingToMCDetailID", DBNull.Value);
            else
                sqlComm.Parameters.AddWithValue("@GShippingToMCDetailID", gShippingToMCDetailID);

            IDataReader iDataReader = sqlComm.ExecuteReader();
            // Only the first row is mapped; any further rows the procedure returns are ignored.
            if (iDataReader.Read())
                shippingtomcdetailModel = ConvertDataRowToObject(iDataReader);
            // The reader is closed before CloseConnection, because an open SqlDataReader keeps its
            // connection busy for any other command (without MARS).
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            return shippingtomcdetailModel;
        }

        /// <summary>
        /// Selects all records from the Inventory_tblShippingToMCDetail by GShippingToMCID. Returns a List of ShippingToMCDetailModel objects.
        /// </summary>
        /// <param name="gShippingToMCID">The GShippingToMCID of the records.</param> 
        public static List<ShippingToMCDetailModel> SelectByGShippingToMCID(Guid gShippingToMCID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "usp_ShippingToMCDetailSelectByGShippingToMCID";
            sqlComm.CommandType = CommandType.StoredProcedure;

            if (gShippingToMCID == Guid.Empty)
                sqlComm.Parameters.AddWithValue("@GShippingToMCID", DBNull.Value);
            else
                sqlComm.Parameters.AddWithValue("@GShippingToMCID", gShippingToMCID);

            // The list is created before the command runs, so no matching rows give an empty list,
            // never null.
            List<ShippingToMCDetailModel> shippingtomcdetailList = new List<ShippingToMCDetailModel>();
            IDataReader iDataReader = sqlComm.ExecuteReader();
            while (iDataReader.Read())
                shippingtomcdetailList.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            return shippingtomcdetailList;
        }

        /// <summary>
        /// Selects the first value from the Inventory_tblShippingToMCDetail by GShippingToMCID. Returns the scalar result.
        /// </summary>
        /// <param name="gShippingToMCID">The GShippingToMCID of the records.</param> 
        public static Object SelectByGShippingToMCIDTop(Guid gShippingToMCID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "usp_ShippingToMCDetailSelectByGShippingToMCIDTop";
            sqlComm.CommandType = CommandType.StoredProcedure;

            if (gShippingToMCID == Guid.Empty)
                sqlComm.Parameters.AddWithValue("@GShippingToMCID", DBNull.Value);
            else
                sqlComm.Parameters.AddWithValue("@GShippingToMCID", gShippingToMCID);
            // ExecuteScalar returns the first column of the first row as a raw object. It is null
            // when there is no row and DBNull.Value when that column is NULL, so callers must
            // check for both before casting.
            var list = sqlComm.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            return list;
        }

        /// <summary>
        /// Selects all records from the Inventory_tblShippingToMCDetail. Returns a List of ShippingToMCDetailModel objects.
        /// </summary>
        public static List<ShippingToMCDetailModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "usp_ShippingToMCDetailSelectAll";
            sqlComm.CommandType = CommandType.StoredProcedure;

            List<ShippingToMCDetailModel> shippingtomcdetailList = new List<ShippingToMCDetailModel>();
            IDataReader iDataReader = sqlComm.ExecuteReader();
            while (iDataReader.Read())
                shippingtomcdetailList.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            return shippingtomcdetailList;
        }

        /// <summary>
        /// Updates a record in the Inventory_tblShippingToMCDetail.
        /// </summary>
        /// <param name="shippingtomcdetailModel">A ShippingToMCDetailModel object.</param> 
        public static void Update(ShippingToMCDetailModel shippingtomcdetailModel, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "usp_ShippingToMCDetailUpdate";
            sqlComm.CommandType = CommandType.StoredProcedure;

            // Update sends both the int ShippingToMCDetailID and GShippingToMCDetailID. The model
            // must therefore carry the values read from the database; defaults would reach the
            // procedure as 0 and NULL.
            sqlComm.Parameters.AddWithValue("@ShippingToMCDetailID", shippingtomcdetailModel.ShippingToMCDetailID);

            if (shippingtomcdetailModel.GShippingToMCDetailID == Guid.Empty)
                sqlComm.Parameters.AddWithValue("@GShippingToMCDetailID", DBNull.Value);
            else
                sqlComm.Parameters.AddWithValue("@GShippingToMCDetailID", shippingtomcdetailModel.GShippingToMCDetailID);

            if (shippingtomcdetailModel.GShippingToMCID == Guid.Empty)
                sqlComm.Parameters.AddWithValue("@GShippingToMCID", DBNull.Value);
            else
                sqlComm.Parameters.AddWithValue("@GShippingToMCID", shippingtomcdetailModel.GShippingToMCID);

            if (shippingtomcdetailModel.GInvID == Guid.Empty)
                sqlComm.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                sqlComm.Parameters.AddWithValue("@GInvID", shippingtomcdetailModel.GInvID);

            if (shippingtomcdetailModel.GkalaID == Guid.Empty)
                sqlComm.Parameters.AddWithValue("@GkalaID", DBNull.Value);
            else
                sqlComm.Parameters.AddWithValue("@GkalaID", shippingtomcdetailModel.GkalaID);

            sqlComm.Parameters.AddWithValue("@Quntity", shippingtomcdetailModel.Quntity);

            if (shippingtomcdetailModel.GSecKalaUnitID == Guid.Empty)
                sqlComm.Parameters.AddWithValue("@GSecKalaUnitID", DBNull.Value);
            else
                sqlComm.Parameters.AddWithValue("@GSecKalaUnitID", shippingtomcdetailModel.GSecKalaUnitID);

            sqlComm.Parameters.AddWithValue("@SecQuantity", shippingtomcdetailModel.SecQuantity);
            sqlComm.Parameters.AddWithValue("@SefareshNo", shippingtomcdetailModel.SefareshNo);
            sqlComm.Parameters.AddWithValue("@RadyabiNo", shippingtomcdetailModel.RadyabiNo);

            // The affected-row count is discarded, so an update that matches no row finishes here
            // without error.
            sqlComm.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes a record from the Inventory_tblShippingToMCDetail by GShippingToMCDetailID.
        /// </summary>
        /// <param name="gShippingToMCDetailID">The GShippingToMCDetailID of the record.</param> 
        public static void Delete(Guid gShippingToMCDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "usp_ShippingToMCDetailDelete";
            sqlComm.CommandType = CommandType.StoredProcedure;

            if (gShippingToMCDetailID == Guid.Empty)
                sqlComm.Parameters.AddWithValue("@GShippingToMCDetailID", DBNull.Value);
            else
                sqlComm.Parameters.AddWithValue("@GShippingToMCDetailID", gShippingToMCDetailID);

            // As with Update, a key that matches no row raises nothing here.
            sqlComm.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes records from the Inventory_tblShippingToMCDetail by GShippingToMCID.
        /// </summary>
        /// <param name="gShippingToMCID">The GShippingToMCID of the records.</param> 
        public static void DeleteByGShippingToMCID(Guid gShippingToMCID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Removes the detail rows of one parent in a single call; Guid.Empty is sent as a NULL
            // parent key.
            sqlComm.CommandText = "usp_ShippingToMCDetailDeleteByGShippingToMCID";
            sqlComm.CommandType = CommandType.StoredProcedure;

            if (gShippingToMCID == Guid.Empty)
                sqlComm.Parameters.AddWithValue("@GShippingToMCID", DBNull.Value);
            else
                sqlComm.Parameters.AddWithValue("@GShippingToMCID", gShippingToMCID);

            sqlComm.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
        }
        #endregion " Public Methods "
    }
}
