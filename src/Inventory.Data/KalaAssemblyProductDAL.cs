/*
 * Maps rows of the KalaAssemblyProduct table to and from KalaAssemblyProductModel objects through
 * stored procedures, with one static method per operation: insert, select by key or by parent,
 * scalar lookups, update and delete. Each public method gets a command from the connection manager
 * using the optional connection, transaction and database name. It then sets the procedure name
 * and parameters, executes, and hands the connection and transaction back to the manager's
 * CloseConnection. Every reader-based select turns each row into a model through
 * ConvertDataRowToObject, so all those procedures must return the same column set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Stateless: holds no fields, so calls share nothing except the connection and transaction a
    /// caller chooses to pass to several of them.
    /// </summary>
    public sealed class KalaAssemblyProductDAL
    {
        #region ConvertDataRowToObject
        /// <summary>
        /// Reads the current row of an already advanced reader into a new model, so it must only be
        /// called after Read() has returned true. The reader's indexer throws for a column that is
        /// not in the result set, so every procedure feeding this method must return all of these
        /// columns, including the display columns such as InvName and KalaName.
        /// </summary>
        private static KalaAssemblyProductModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var KalaAssemblyProduct = new KalaAssemblyProductModel();
            // Nullable columns are checked against DBNull first, so a NULL value leaves the model
            // property at its default instead of making the Guid or Parse call throw.
            if (iDataReader["GKalaAssemblyProductID"] != DBNull.Value)
                KalaAssemblyProduct.GKalaAssemblyProductID = new Guid(iDataReader["GKalaAssemblyProductID"].ToString());
            if (iDataReader["GKalaAssemblyID"] != DBNull.Value)
                KalaAssemblyProduct.GKalaAssemblyID = new Guid(iDataReader["GKalaAssemblyID"].ToString());
            if (iDataReader["GKalaID"] != DBNull.Value)
                KalaAssemblyProduct.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            if (iDataReader["GInvID"] != DBNull.Value)
                KalaAssemblyProduct.GInvID = new Guid(iDataReader["GInvID"].ToString());
            if (iDataReader["Quantity"] != DBNull.Value)
                KalaAssemblyProduct.Quantity = decimal.Parse(iDataReader["Quantity"].ToString());
            if (iDataReader["CostPrice"] != DBNull.Value)
                KalaAssemblyProduct.CostPrice = decimal.Parse(iDataReader["CostPrice"].ToString());
            if (iDataReader["UnitPrice"] != DBNull.Value)
                KalaAssemblyProduct.UnitPrice = decimal.Parse(iDataReader["UnitPrice"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value)
                KalaAssemblyProduct.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["TotalPrice"] != DBNull.Value)
                KalaAssemblyProduct.TotalPrice = decimal.Parse(iDataReader["TotalPrice"].ToString());
            // These text columns have no DBNull check; a NULL here becomes DBNull's string form
            // rather than a null reference.
            KalaAssemblyProduct.SefareshNo = iDataReader["SefareshNo"].ToString();
            KalaAssemblyProduct.RadyabiNo = iDataReader["RadyabiNo"].ToString();
            // The numeric row identifier is kept next to the Guid key; the int overload of Select
            // looks rows up by this value.
            if (iDataReader["KalaAssemblyProductID"] != DBNull.Value)
                KalaAssemblyProduct.KalaAssemblyProductID = int.Parse(iDataReader["KalaAssemblyProductID"].ToString());
            KalaAssemblyProduct.BarCode = iDataReader["BarCode"].ToString();
            KalaAssemblyProduct.FaniNo = iDataReader["FaniNo"].ToString();
            KalaAssemblyProduct.InvCode = iDataReader["InvCode"].ToString();
            KalaAssemblyProduct.InvName = iDataReader["InvName"].ToString();
            KalaAssemblyProduct.KalaName = iDataReader["KalaName"].ToString();
            KalaAssemblyProduct.KalaNo = iDataReader["KalaNo"].ToString();
            KalaAssemblyProduct.Vahed1 = iDataReader["Vahed1"].ToString();
            if (iDataReader["GKalaSecUnitID"] != DBNull.Value)
                KalaAssemblyProduct.GKalaSecUnitID = new Guid(iDataReader["GKalaSecUnitID"].ToString());
            if (iDataReader["SecUnitQuantity"] != DBNull.Value)
                KalaAssemblyProduct.SecUnitQuantity = decimal.Parse(iDataReader["SecUnitQuantity"].ToString());
            if (iDataReader["SerialForce"] != DBNull.Value)
                KalaAssemblyProduct.SerialForce = bool.Parse(iDataReader["SerialForce"].ToString());
            KalaAssemblyProduct.SecUnitName = iDataReader["SecUnitName"].ToString();
            return KalaAssemblyProduct;
        }
        #endregion

        #region Insert
        #region Documentation
        /// <summary>
        ///     This method uses ado.net code to add a record to the KalaAssemblyProduct table.
        /// </summary>
        /// <param name="KalaAssemblyProduct"> A KalaAssemblyProduct instance that represents the KalaAssemblyProduct to insert.</param>
        /// <returns> The unique identifier of the inserted KalaAssemblyProduct.</returns>
        #endregion

        public static Guid Insert(KalaAssemblyProductModel KalaAssemblyProduct, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            // The manager builds the command from the optional connection, transaction and
            // database name, so the insert can run inside a caller's transaction.
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_KalaAssemblyProductInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            // Unlike the lookups below, Insert sends Guid values as they are, so an empty Guid is
            // written as that value rather than as NULL. The row's own Guid key is not sent; it
            // comes back from the procedure.
            cmd.Parameters.AddWithValue("@GKalaAssemblyID", KalaAssemblyProduct.GKalaAssemblyID);
            cmd.Parameters.AddWithValue("@GKalaID", KalaAssemblyProduct.GKalaID);
            cmd.Parameters.AddWithValue("@GInvID", KalaAssemblyProduct.GInvID);
            cmd.Parameters.AddWithValue("@Quantity", KalaAssemblyProduct.Quantity);
            cmd.Parameters.AddWithValue("@CostPrice", KalaAssemblyProduct.CostPrice);
            cmd.Parameters.AddWithValue("@GCompanyID", KalaAssemblyProduct.GCompanyID);
            cmd.Parameters.AddWithValue("@UnitPrice", KalaAssemblyProduct.UnitPrice);
            cmd.Parameters.AddWithValue("@SefareshNo", KalaAssemblyProduct.SefareshNo);
            cmd.Parameters.AddWithValue("@RadyabiNo", KalaAssemblyProduct.RadyabiNo);
            cmd.Parameters.AddWithValue("@GkalaSecUnitID", KalaAssemblyProduct.GKalaSecUnitID);
            cmd.Parameters.AddWithValue("@SecUnitQuantity", KalaAssemblyProduct.SecUnitQuantity);
            cmd.Parameters.AddWithValue("@TotalPrice", KalaAssemblyProduct.TotalPrice);

            // ExecuteScalar returns the first column of the first row, which is expected to be the
            // new key. If the procedure returns no row, Convert.ToString yields text the Guid
            // constructor cannot parse, so it throws FormatException.
            var gKalaAssemblyProductID = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            // CloseConnection is reached only after a successful execute; an exception above skips
            // it.
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return gKalaAssemblyProductID;
        }
        #endregion

        #region Select

        #region Documentation
        /// <summary>
        /// This method uses ado.net code to get a specific record from KalaAssemblyProduct table.
        /// </summary>
        /// <param name="gKalaAssemblyProductID">The unique identifier of KalaAssemblyProduct.</param>
        /// <returns>A KalaAssemblyProduct instance that represents the selected KalaAssemblyProduct.</returns>
        #endregion

        public static KalaAssemblyProductModel Select(Guid gKalaAssemblyProductID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Stays null when no row matches, so callers must check for null rather than expect an
            // exception.
            KalaAssemblyProductModel KalaAssemblyProduct = null;

            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_KalaAssemblyProductSelect";
            cmd.CommandType = CommandType.StoredProcedure;

            // An empty Guid is sent as a database NULL instead of the zero Guid; what the
            // procedure returns for NULL is decided in the procedure.
            if (gKalaAssemblyProductID == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaAssemblyProductID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaAssemblyProductID", gKalaAssemblyProductID);

            IDataReader iDataReader = cmd.ExecuteReader();

            // Only the first row is read; any further rows the procedure returns are ignored.
            if (iDataReader.Read())
                KalaAssemblyProduct = ConvertDataRowToObject(iDataReader);
            // The reader is closed before the connection is handed back to the manager.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return KalaAssemblyProduct;
        }



        #region Documentation
        /// <summary>
        /// This method uses ado.net code to get a specific record from KalaAssemblyProduct table.
        /// </summary>
        /// <param name="kalaAssemblyProductID">The numeric identifier of KalaAssemblyProduct.</param>
        /// <returns>A KalaAssemblyProduct instance that represents the selected KalaAssemblyProduct.</returns>
        #endregion

        public static KalaAssemblyProductModel Select(int kalaAssemblyProductID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Returns null when no row has this numeric identifier.
            KalaAssemblyProductModel KalaAssemblyProduct = null;
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaAssemblyProductSelectByKalaAssemblyProductId";
            cmd.CommandType = CommandType.StoredProcedure;
            // The int is sent as it is, with no NULL mapping, so zero is looked up like any other
            // value.
            cmd.Parameters.AddWithValue("@KalaAssemblyProductID", kalaAssemblyProductID);

            IDataReader iDataReader = cmd.ExecuteReader();
            if (iDataReader.Read())
                KalaAssemblyProduct = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return KalaAssemblyProduct;
        }



        #region Documentation
        /// <summary>
        ///  This method uses ado.net code to get the records of a Kala from KalaAssemblyProduct  table.
        /// </summary>
        ///  <returns>A List<> of KalaAssemblyProduct  instance that represents the KalaAssemblyProduct of the Kala.</returns>
        #endregion
        public static List<KalaAssemblyProductModel> SelectByGKalaID(Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Returns every row that belongs to one Kala, as chosen by the procedure.
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaAssemblyProductSelectByGKalaID";
            cmd.CommandType = CommandType.StoredProcedure;
            // Same rule as in Select: an empty Guid becomes NULL.
            if (gKalaID == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaID", gKalaID);
            // The list is created before executing, so a query with no rows returns an empty list,
            // never null.
            List<KalaAssemblyProductModel> KalaAssemblyProductCollection = new List<KalaAssemblyProductModel>();

            IDataReader iDataReader = cmd.ExecuteReader();

            // Each row is mapped into its own new model, so the list holds no shared instances.
            while (iDataReader.Read())
                KalaAssemblyProductCollection.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return KalaAssemblyProductCollection;
        }


        /// <summary>
        /// Returns every row that belongs to one KalaAssemblyID. An empty Guid is sent as NULL, and
        /// no match gives an empty list.
        /// </summary>
        public static List<KalaAssemblyProductModel> SelectByGKalaAssemblyID(Guid gKalaAssemblyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaAssemblyProductSelectByGKalaAssemblyID";
            cmd.CommandType = CommandType.StoredProcedure;

            // Same NULL mapping for an empty Guid as in the other lookups.
            if (gKalaAssemblyID == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaAssemblyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaAssemblyID", gKalaAssemblyID);

            List<KalaAssemblyProductModel> KalaAssemblyProductCollection = new List<KalaAssemblyProductModel>();

            IDataReader iDataReader = cmd.ExecuteReader();

            // Reads all rows into models before the connection is handed back below.
            while (iDataReader.Read())
                KalaAssemblyProductCollection.Add(ConvertDataRowToObject(iDataReader));
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            iDataReader.Close();
            return KalaAssemblyProductCollection;
        }

        /// <summary>
        /// Returns the raw first column of the first row the procedure yields, with no mapping to a
        /// model. ExecuteScalar gives null when no row comes back and DBNull.Value when that cell
        /// is NULL, so callers must handle both.
        /// </summary>
        public static object SelectByGKalaIDTop(Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaAssemblyProductSelectByGKalaIDTop";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gKalaID == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaID", gKalaID);

            // Although the variable is named iDataReader, it holds the scalar value, not a reader,
            // so nothing needs closing here.
            var iDataReader = cmd.ExecuteScalar();


            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            // The object is returned untyped; casting it to its real type is left to the caller.
            return iDataReader;
        }

        /// <summary>
        /// Scalar counterpart of SelectByGKalaAssemblyID: it returns one raw value, null when there
        /// is no row or DBNull.Value when the cell is NULL. An empty Guid is sent as NULL.
        /// </summary>
        public static object SelectByGKalaAssemblyIDTop(Guid gKalaAssemblyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaAssemblyProductSelectByGKalaAssemblyIDTop";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gKalaAssemblyID == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaAssemblyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaAssemblyID", gKalaAssemblyID);

            // Only the first column of the first row is returned, whatever else the procedure
            // produces.
            var iDataReader = cmd.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return iDataReader;
        }
        /// <summary>
        /// Takes no filter parameters; the list holds one model for each row the procedure returns,
        /// and is empty when there are none.
        /// </summary>
        public static List<KalaAssemblyProductModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaAssemblyProductSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            List<KalaAssemblyProductModel> KalaAssemblyProductCollection = new List<KalaAssemblyProductModel>();

            IDataReader iDataReader = cmd.ExecuteReader();

            while (iDataReader.Read())
                KalaAssemblyProductCollection.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return KalaAssemblyProductCollection;
        }
        #endregion

        #region Update
        #region Documentation
        /// <summary>
        ///	  This method uses ado.net code to updates a record in KalaAssemblyProduct table. 
        /// </summary>
        /// <param name="KalaAssemblyProduct">An KalaAssemblyProduct object that represents the KalaAssemblyProduct to update.</param>
        #endregion
        public static void Update(KalaAssemblyProductModel KalaAssemblyProduct, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            // Overwrites one existing row with the model's values, using the same command setup as
            // Insert.
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaAssemblyProductUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            // This key picks the row to change, so it must be the Guid Insert returned or one read
            // back by a select. Here an empty Guid is sent as it is, not as NULL.
            cmd.Parameters.AddWithValue("@GKalaAssemblyProductID", KalaAssemblyProduct.GKalaAssemblyProductID);

            cmd.Parameters.AddWithValue("@GKalaAssemblyID", KalaAssemblyProduct.GKalaAssemblyID);
            cmd.Parameters.AddWithValue("@GKalaID", KalaAssemblyProduct.GKalaID);
            cmd.Parameters.AddWithValue("@GInvID", KalaAssemblyProduct.GInvID);
            cmd.Parameters.AddWithValue("@Quantity", KalaAssemblyProduct.Quantity);
            cmd.Parameters.AddWithValue("@CostPrice", KalaAssemblyProduct.CostPrice);
            cmd.Parameters.AddWithValue("@GCompanyID", KalaAssemblyProduct.GCompanyID);
            cmd.Parameters.AddWithValue("@UnitPrice", KalaAssemblyProduct.UnitPrice);
            cmd.Parameters.AddWithValue("@SefareshNo", KalaAssemblyProduct.SefareshNo);
            cmd.Parameters.AddWithValue("@RadyabiNo", KalaAssemblyProduct.RadyabiNo);
            cmd.Parameters.AddWithValue("@TotalPrice", KalaAssemblyProduct.TotalPrice);

            // The affected row count is discarded, so updating a key that does not exist completes
            // without any signal.
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        #endregion

        #region Delete

        #region Documentation
        /// <summary>
        ///	  This method uses ado.net code to delete a specific record from the KalaAssemblyProduct table. 
        /// </summary>
        /// <param name="gKalaAssemblyProductID">The unique identifier of KalaAssemblyProduct.</param>
        #endregion

        public static void Delete(Guid gKalaAssemblyProductID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            // Removes at most the row with this Guid key, as the procedure decides.
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaAssemblyProductDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            // An empty Guid is sent as NULL; deleting nothing raises no error here because the row
            // count is not checked.
            if (gKalaAssemblyProductID == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaAssemblyProductID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaAssemblyProductID", gKalaAssemblyProductID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        #region Documentation
        /// <summary>
        ///	  This method uses ado.net code to delete the records of a Kala from the KalaAssemblyProduct table. 
        /// </summary>
        /// <param name="gKalaID">The unique identifier of the Kala.</param>
        #endregion

        public static void DeleteByGKalaID(Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            // Removes all rows tied to one Kala in a single call. Passing a transaction lets it
            // run together with related changes.
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaAssemblyProductDeleteByGKalaID";
            cmd.CommandType = CommandType.StoredProcedure;

            // An empty Guid becomes NULL, so what the delete matches in that case depends on how
            // the procedure treats NULL.
            if (gKalaID == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaID", gKalaID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        public static void DeleteByGKalaAssemblyID(Guid gKalaAssemblyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            // Removes every row tied to one KalaAssemblyID, mirroring DeleteByGKalaID.
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaAssemblyProductDeleteByGKalaAssemblyID";
            cmd.CommandType = CommandType.StoredProcedure;

            // Same NULL mapping for an empty Guid; the ExecuteNonQuery row count is not returned
            // to the caller.
            if (gKalaAssemblyID == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaAssemblyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaAssemblyID", gKalaAssemblyID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        #endregion
    }
}
