/*
 * Maps rows of the KalaFormula table to KalaFormulaModel objects and back, with every operation
 * done by a stored procedure. Each public method first gets a command from
 * DorsanexConnectionManager.ConfigureCommand using the caller's optional connection, transaction
 * and database name. It then fills the parameters, runs the procedure, and hands the command's
 * connection and the transaction to CloseConnection. Across the methods, a Guid equal to
 * Guid.Empty stands for "no value" and is sent as SQL NULL. Read methods turn each row into a
 * model through ConvertDataRowToObject, and they close the reader before the connection is passed
 * back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public sealed class KalaFormulaDAL
    {
        /// <summary>
        /// The private constructor stops instances from being created, because every member of the
        /// class is static.
        /// </summary>
        private KalaFormulaDAL() { }
        /// <summary>
        /// Builds one model from the reader's current row, so the caller must already have called
        /// Read and got true. The nullable Guid, decimal and bool columns are left at the model's
        /// defaults when they hold DBNull. Every column is turned into a string first and then
        /// parsed.
        /// </summary>
        private static KalaFormulaModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var kalaFormula = new KalaFormulaModel();
            if (iDataReader["GKalaFormulaID"] != DBNull.Value)
                kalaFormula.GKalaFormulaID = new Guid(iDataReader["GKalaFormulaID"].ToString());
            if (iDataReader["GMasterKalaID"] != DBNull.Value)
                kalaFormula.GMasterKalaID = new Guid(iDataReader["GMasterKalaID"].ToString());
            if (iDataReader["GKalaID"] != DBNull.Value)
                kalaFormula.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            // KalaID has no DBNull check. A NULL in that column becomes an empty string through
            // ToString, and int.Parse then throws FormatException, so rows must always carry a
            // KalaID.
            kalaFormula.KalaID = int.Parse(iDataReader["KalaID"].ToString());
            // For these text columns, DBNull.ToString gives an empty string, so a NULL reaches the
            // model as "" rather than null.
            kalaFormula.FaniNo = iDataReader["FaniNo"].ToString();
            kalaFormula.IranCode = iDataReader["IranCode"].ToString();
            kalaFormula.KalaName = iDataReader["KalaName"].ToString();
            kalaFormula.KalaNo = iDataReader["KalaNo"].ToString();
            kalaFormula.Vahed1 = iDataReader["Vahed1"].ToString();
            if (iDataReader["GCompanyID"] != DBNull.Value)
                kalaFormula.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["Amount"] != DBNull.Value)
                kalaFormula.Amount = decimal.Parse(iDataReader["Amount"].ToString());
            if (iDataReader["SerialForce"] != DBNull.Value)
                kalaFormula.SerialForce = bool.Parse(iDataReader["SerialForce"].ToString());

            return kalaFormula;
        }

        #region Insert
        #region Documentation
        /// <summary>
        /// This method uses ado.net code to add a record to the KalaFormula table.
        /// </summary>
        /// <param name="gMasterKalaID">FK of KalaFormula.</param><param name="gKalaID">FK of KalaFormula.</param><param name="gCompanyID">FK of KalaFormula.</param><param name="Amount">The Amount of KalaFormula.</param>
        /// <returns>The unique identifier of the inserted KalaFormula.</returns>
        #endregion
        public static Guid Insert(Guid gMasterKalaID, Guid gKalaID, Guid gCompanyID, decimal Amount, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            // The caller's connection, transaction and database name are forwarded unchanged, so
            // the insert can take part in a transaction the caller already opened.
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaFormulaInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            // Guid.Empty is translated to DBNull.Value. For example, inserting with gCompanyID =
            // Guid.Empty stores NULL in that column instead of an all-zero Guid.
            if (gMasterKalaID == default(Guid))
                cmd.Parameters.AddWithValue("@GMasterKalaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GMasterKalaID", gMasterKalaID);

            if (gKalaID == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaID", gKalaID);

            if (gCompanyID == default(Guid))
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);


            // Amount is always sent as given, with no NULL mapping, so a zero amount is stored as
            // 0.
            cmd.Parameters.AddWithValue("@Amount", Amount);

            // ExecuteScalar reads the first column of the first row, so the procedure must return
            // the new ID there. If it returns no row, Convert.ToString turns the null into "", and
            // the Guid constructor throws FormatException before the connection is passed to
            // CloseConnection.
            var gKalaFormulaID = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return gKalaFormulaID;
        }
        #endregion

        #region Select
        #region Documentation
        /// <summary>
        /// This method uses ado.net code to get a specific record from KalaFormula table.
        /// </summary>
        /// <param name="gKalaFormulaID">The unique identifier of KalaFormula.</param>
        /// <returns>A KalaFormula instance that represents the selected KalaFormula.</returns>
        #endregion
        public static KalaFormulaModel Select(Guid gKalaFormulaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // This stays null when the procedure returns no row, so callers must check for null.
            KalaFormulaModel KalaFormula = null;

            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_KalaFormulaSelect";
            cmd.CommandType = CommandType.StoredProcedure;

            // A Guid.Empty lookup key is sent as NULL, and which row, if any, comes back depends
            // on the procedure.
            if (gKalaFormulaID == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaFormulaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaFormulaID", gKalaFormulaID);

            IDataReader iDataReader = cmd.ExecuteReader();

            // Only the first row is read; any further rows returned by the procedure are ignored.
            if (iDataReader.Read())
                KalaFormula = ConvertDataRowToObject(iDataReader);
            // The reader is closed before the connection goes to CloseConnection, because a
            // SqlConnection cannot be reused for another command while a reader is still open on
            // it.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return KalaFormula;
        }



        #region Documentation
        /// <summary>
        ///  This method uses ado.net code to get all records from KalaFormula  table.
        /// </summary>
        ///  <returns>A List<> of KalaFormula  instance that represents the all KalaFormula.</returns>
        #endregion
        public static List<KalaFormulaModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaFormulaSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            // The list is created before execution, so a query with no rows returns an empty list
            // rather than null.
            List<KalaFormulaModel> KalaFormulaCollection = new List<KalaFormulaModel>();

            IDataReader iDataReader = cmd.ExecuteReader();

            while (iDataReader.Read())
                KalaFormulaCollection.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return KalaFormulaCollection;
        }
        #endregion

        #region Update
        #region Documentation
        /// <summary>
        ///	  This method uses ado.net code to updates a record in KalaFormula table. 
        /// </summary>
        /// <param name="gKalaFormulaID">The unique identifier of KalaFormula.</param>
        /// <param name="gMasterKalaID">FK of KalaFormula.</param><param name="gKalaID">FK of KalaFormula.</param><param name="gCompanyID">FK of KalaFormula.</param><param name="Amount">A System.String that represents the Amount of KalaFormula.</param>
        #endregion
        public static void Update(Guid gKalaFormulaID, Guid gMasterKalaID, Guid gKalaID, Guid gCompanyID, string Amount, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaFormulaUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            // Every key is sent through the same Guid.Empty-to-NULL mapping that Insert uses.
            // Clearing a foreign key therefore means passing Guid.Empty for it.
            if (gKalaFormulaID == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaFormulaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaFormulaID", gKalaFormulaID);

            if (gMasterKalaID == default(Guid))
                cmd.Parameters.AddWithValue("@GMasterKalaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GMasterKalaID", gMasterKalaID);

            if (gKalaID == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaID", gKalaID);

            if (gCompanyID == default(Guid))
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);

            // Unlike Insert and InsertUpdate, this method receives Amount as a string. The value
            // is passed through AddWithValue as text, and the procedure's parameter type governs
            // how it is converted.
            cmd.Parameters.AddWithValue("@Amount", Amount);

            // Nothing about the outcome is returned, so the caller cannot tell from this method
            // how many rows changed.
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        #endregion

        #region Delete
        #region Documentation
        /// <summary>
        ///	  This method uses ado.net code to delete a specific record from the KalaFormula table. 
        /// </summary>
        /// <param name="gKalaFormulaID">The unique identifier of KalaFormula.</param>
        #endregion
        public static void Delete(Guid gKalaFormulaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaFormulaDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            // Passing Guid.Empty sends NULL as the key, and what that deletes is decided by the
            // procedure.
            if (gKalaFormulaID == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaFormulaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaFormulaID", gKalaFormulaID);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        #endregion

        /// <summary>
        /// Deletes by the master item's ID through a separate procedure, so all formula lines under
        /// one master can be removed in one call. This is usually paired with SelectByGKalaMasterID
        /// or InsertUpdate inside the caller's transaction.
        /// </summary>
        public static void DeleteByGKalaMasterID(Guid GMasterKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaFormulaDeleteByGMasterKalaID";
            cmd.CommandType = CommandType.StoredProcedure;

            // A Guid.Empty master ID is sent as NULL here, as in the other methods.
            if (GMasterKalaID == default(Guid))
                cmd.Parameters.AddWithValue("@GMasterKalaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GMasterKalaID", GMasterKalaID);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }



        /// <summary>
        /// Returns every formula row that the procedure matches to the given master ID, with each
        /// row mapped through ConvertDataRowToObject.
        /// </summary>
        public static List<KalaFormulaModel> SelectByGKalaMasterID(Guid GMasterKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaFormulaSelectByGMasterKalaID";
            cmd.CommandType = CommandType.StoredProcedure;

            if (GMasterKalaID == default(Guid))
                cmd.Parameters.AddWithValue("@GMasterKalaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GMasterKalaID", GMasterKalaID);

            // The list starts empty, so a master with no formula lines yields an empty list.
            var items = new List<KalaFormulaModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                items.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return items;
        }

        /// <summary>
        /// Sends an ID together with all field values to one procedure and returns the ID the
        /// procedure reports. Callers should use the returned value rather than Gid, since Gid may
        /// be Guid.Empty.
        /// </summary>
        public static Guid InsertUpdate(Guid Gid, Guid gMasterKalaID, Guid gKalaID, Guid gCompanyID, decimal Amount, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaFormulaInsertUpdate";
            cmd.CommandType = CommandType.StoredProcedure;


            // When Gid is Guid.Empty, @GKalaFormulaID is sent as NULL, so the procedure receives
            // no existing key to work with.
            if (Gid == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaFormulaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaFormulaID", Gid);

            if (gMasterKalaID == default(Guid))
                cmd.Parameters.AddWithValue("@GMasterKalaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GMasterKalaID", gMasterKalaID);

            if (gKalaID == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaID", gKalaID);

            if (gCompanyID == default(Guid))
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);

            cmd.Parameters.AddWithValue("@Amount", Amount);


            // The same scalar-result rule as Insert applies here: a missing or non-Guid first
            // value makes the Guid constructor throw before CloseConnection is reached.
            var gKalaFormulaID = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return gKalaFormulaID;

        }
    }
}
