/*
 * Manages StoreWieldDetailInv rows, which link a StoreWield to an inventory, through stored
 * procedures plus one inline DELETE. Methods share the sequence of ConfigureCommand, execute, then
 * CloseConnection(cmd.Connection, sqlTran). Passing one connection and transaction lets them run
 * in the same unit of work as the StoreWield calls. Reader results pass through
 * ConvertDataRowToObject. DeleteByStoreWieldInvIDs turns a comma-separated ID list into parameters
 * to prune one StoreWield's links down to the listed ones.
 */
using DORSANEX.CommonLibrary;
using Inventory.Entity;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace Inventory.Data
{
    public sealed class StoreWieldDetailInvDAL
    {
        /// <summary>
        /// Maps the current row by column name. Guid columns stay at their default when NULL, and
        /// InvCode and InvName become empty strings when NULL because DBNull.ToString() returns
        /// one. Each procedure feeding it must return all six columns.
        /// </summary>
        private static StoreWieldDetailInvModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            StoreWieldDetailInvModel model = new StoreWieldDetailInvModel();

            if (iDataReader["GStoreWieldDetailInvID"] != DBNull.Value)
                model.GStoreWieldDetailInvID = new Guid(iDataReader["GStoreWieldDetailInvID"].ToString());

            if (iDataReader["GCompanyID"] != DBNull.Value)
                model.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());

            if (iDataReader["GStoreWieldID"] != DBNull.Value)
                model.GStoreWieldID = new Guid(iDataReader["GStoreWieldID"].ToString());

            if (iDataReader["GInvID"] != DBNull.Value)
                model.GInvID = new Guid(iDataReader["GInvID"].ToString());

            model.InvCode = (iDataReader["InvCode"].ToString());
            model.InvName = (iDataReader["InvName"].ToString());
            return model;
        }

        /// <summary>
        /// Unlike StoreWieldDAL.Insert, this returns the key it generated or was given rather than
        /// a database result. A default(Guid) key is replaced with a new Guid. Company, StoreWield
        /// and inventory Guids are sent as given, with no NULL mapping.
        /// </summary>
        public static Guid Insert(Guid GStoreWieldDetailInvID, Guid GCompanyID, Guid GStoreWieldID, Guid GInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldDetailInvInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            #region Parameters

            if (GStoreWieldDetailInvID == default(Guid))
                GStoreWieldDetailInvID = Guid.NewGuid();
            cmd.Parameters.AddWithValue("@GStoreWieldDetailInvID", GStoreWieldDetailInvID);
            cmd.Parameters.AddWithValue("@GCompanyID", GCompanyID);
            cmd.Parameters.AddWithValue("@GStoreWieldID", GStoreWieldID);
            cmd.Parameters.AddWithValue("@GInvID", GInvID);
            cmd.ExecuteNonQuery();

            #endregion

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return GStoreWieldDetailInvID;
        }

        public static StoreWieldDetailInvModel Select(Guid gStoreWieldDetailInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            StoreWieldDetailInvModel returnValue = null;

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldDetailInvSelect";
            cmd.CommandType = CommandType.StoredProcedure;

            #region Parameters

            cmd.Parameters.AddWithValue("@GStoreWieldDetailInvID", gStoreWieldDetailInvID);

            #endregion

            IDataReader iDataReader = cmd.ExecuteReader();

            if (iDataReader.Read())
                returnValue = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return returnValue;
        }

        public static List<StoreWieldDetailInvModel> SelectByGStoreWieldID(Guid GStoreWieldID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldDetailInvSelectByGStoreWieldID";
            cmd.CommandType = CommandType.StoredProcedure;

            #region Parameters

            cmd.Parameters.AddWithValue("@GStoreWieldID", GStoreWieldID);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<StoreWieldDetailInvModel> returnValue = new List<StoreWieldDetailInvModel>();

            while (iDataReader.Read())
                returnValue.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();

            #endregion

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return returnValue;
        }

        /// <summary>
        /// A default(Guid) inventory is sent as NULL, unlike SelectByGStoreWieldID, which passes
        /// its key unchanged.
        /// </summary>
        public static List<StoreWieldDetailInvModel> SelectByGInvID(Guid gInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldDetailInvSelectByGInvID";
            cmd.CommandType = CommandType.StoredProcedure;

            #region Parameters

            if (gInvID == default(Guid))
                cmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvID", gInvID);

            List<StoreWieldDetailInvModel> returnValue = new List<StoreWieldDetailInvModel>();

            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                returnValue.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();

            #endregion

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return returnValue;
        }

        /// <summary>
        /// Returns the raw first cell from the procedure: null for no row, DBNull.Value for a NULL
        /// cell, otherwise whatever type the procedure returns.
        /// </summary>
        public static Object SelectByGStoreWieldIDTop(Guid GStoreWieldID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldDetailInvSelectByGStoreWieldIDTop";
            cmd.CommandType = CommandType.StoredProcedure;

            #region Parameters

            cmd.Parameters.AddWithValue("@GStoreWieldID", GStoreWieldID);

            Object returnValue = cmd.ExecuteScalar();

            #endregion

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return returnValue;
        }

        /// <summary>
        /// Same raw-scalar contract as SelectByGStoreWieldIDTop, keyed by inventory, with the Guid
        /// always sent as given.
        /// </summary>
        public static Object SelectByGInvIDTop(Guid GInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldDetailInvSelectByGInvIDTop";
            cmd.CommandType = CommandType.StoredProcedure;

            #region Parameters

            cmd.Parameters.AddWithValue("@GInvID", GInvID);

            Object returnValue = cmd.ExecuteScalar();

            #endregion

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return returnValue;
        }

        public static void DeleteByGStoreWieldID(Guid GStoreWieldID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldDetailInvDeleteByGStoreWieldID";
            cmd.CommandType = CommandType.StoredProcedure;

            #region Parameters

            cmd.Parameters.AddWithValue("@GStoreWieldID", GStoreWieldID);

            cmd.ExecuteNonQuery();

            #endregion

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes every link of GStoreWieldID whose ID is not in the list, keeping only the listed
        /// ones. Parsing happens before ConfigureCommand, so a bad list throws ArgumentException
        /// before any command is built.
        /// </summary>
        public static void DeleteByStoreWieldInvIDs(String GStoreWieldInvIDs, Guid GStoreWieldID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            List<Guid> keepIDs = new List<Guid>();
            foreach (string token in (GStoreWieldInvIDs ?? string.Empty).Split(','))
            {
                // Strips spaces and single quotes, so a quoted list like 'X', 'Y' gives the same
                // tokens as X,Y. Empty tokens, such as one after a trailing comma, are skipped,
                // while any other token that fails Guid.TryParse rejects the whole list.
                string value = token.Trim().Trim('\'').Trim();
                if (value.Length == 0)
                    continue;

                Guid id;
                if (!Guid.TryParse(value, out id))
                    throw new ArgumentException("Invalid identifier list.", "GStoreWieldInvIDs");
                keepIDs.Add(id);
            }

            // An empty keep list is rejected, since it would build an empty NOT IN () clause.
            if (keepIDs.Count == 0)
                throw new ArgumentException("Identifier list is empty.", "GStoreWieldInvIDs");

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            List<string> parameterNames = new List<string>();
            // Each ID becomes its own numbered parameter, so three IDs produce NOT IN
            // (@GStoreWieldDetailInvID0, @GStoreWieldDetailInvID1, @GStoreWieldDetailInvID2).
            // Duplicates only repeat a value. SQL Server allows at most 2100 parameters per
            // command, counting @GStoreWieldID.
            for (int index = 0; index < keepIDs.Count; index++)
            {
                string parameterName = "@GStoreWieldDetailInvID" + index;
                cmd.Parameters.AddWithValue(parameterName, keepIDs[index]);
                parameterNames.Add(parameterName);
            }
            cmd.Parameters.AddWithValue("@GStoreWieldID", GStoreWieldID);

            // The GStoreWieldID condition limits the delete to one StoreWield, so links belonging
            // to other StoreWield rows are untouched even though they are not in the list.
            cmd.CommandText = "DELETE FROM StoreWieldDetailInv WHERE GStoreWieldDetailInvID NOT IN (" + string.Join(", ", parameterNames) + ") AND GStoreWieldID = @GStoreWieldID";
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
