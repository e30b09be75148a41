/*
 * Maps rows that link a company, a group and an attribute detail to KalaGroup2AttributeDetailModel
 * objects, with one stored procedure per method. Every public method follows the same path. It
 * gets a command from DorsanexConnectionManager.ConfigureCommand using the caller's optional
 * connection, transaction and database name, sets the procedure name, and adds parameters with
 * Guid.Empty sent as SQL NULL. It then executes the command and hands the command's connection and
 * the transaction to CloseConnection. The reading methods pass each row through
 * ConvertDataRowToObject, so every select procedure must return the columns it reads. No state is
 * kept between calls.
 */
namespace Inventory.Data
{

    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Collections.Generic;
    using Inventory.Entity;



    /// <summary>
    /// Sealed with a private constructor and only static members, so it is used as a set of
    /// functions and is never instantiated or subclassed.
    /// </summary>
    public sealed class KalaGroup2AttributeDetailDAL
    {

        private KalaGroup2AttributeDetailDAL()
        {
        }


        /// <summary>
        /// Builds one model from the reader's current row, so the caller must already have called
        /// Read and got true. Each of the four key columns is parsed from its text with the Guid
        /// constructor, and a NULL column is skipped, leaving that property as the new model set
        /// it. For example, a row with GGroupID NULL and the other three keys filled yields a model
        /// with three keys set and the group key untouched.
        /// </summary>
        private static KalaGroup2AttributeDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            KalaGroup2AttributeDetailModel iDataRow = new KalaGroup2AttributeDetailModel();

            if (iDataReader["GKalaGroup2AttributeDetailID"] != DBNull.Value)
                iDataRow.GKalaGroup2AttributeDetailID = new Guid(iDataReader["GKalaGroup2AttributeDetailID"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value)
                iDataRow.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GGroupID"] != DBNull.Value)
                iDataRow.GGroupID = new Guid(iDataReader["GGroupID"].ToString());
            if (iDataReader["GAttributeDetailID"] != DBNull.Value)
                iDataRow.GAttributeDetailID = new Guid(iDataReader["GAttributeDetailID"].ToString());

            return iDataRow;
        }


        /// <summary>
        /// Adds a row and returns its key. Each Guid.Empty argument reaches the procedure as NULL
        /// rather than as the all-zero value, so passing Guid.Empty for gGroupID asks the procedure
        /// to store no group.
        /// </summary>
        public static Guid Insert(Guid gCompanyID, Guid gGroupID, Guid gAttributeDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaGroup2AttributeDetailInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            // The same empty-to-NULL test is repeated for every key here and in each method below,
            // so changing it in one place leaves the others sending the all-zero Guid.
            if (gCompanyID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gGroupID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GGroupID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GGroupID", gGroupID);
            if (gAttributeDetailID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GAttributeDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeDetailID", gAttributeDetailID);
                        
            // The procedure must return the new key in the first column of its first row.
            // ExecuteScalar's value is turned into text and then parsed. If no row comes back,
            // Convert.ToString yields an empty string, which the Guid constructor rejects with
            // FormatException.
            Guid newGKalaGroup2AttributeDetailID = new Guid(Convert.ToString(cmd.ExecuteScalar()));

            // Runs only after the scalar has been read, because the result must be fetched while
            // the command's connection is still usable.
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return newGKalaGroup2AttributeDetailID;
        }


        /// <summary>
        /// Fetches one row by its key and returns null when the procedure returns no rows. Only the
        /// first row is read, even if several come back. An empty key is sent as NULL, so what
        /// comes back for Guid.Empty depends on the procedure.
        /// </summary>
        public static KalaGroup2AttributeDetailModel Select(Guid gKalaGroup2AttributeDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            KalaGroup2AttributeDetailModel iDataRow = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaGroup2AttributeDetailSelect";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gKalaGroup2AttributeDetailID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GKalaGroup2AttributeDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaGroup2AttributeDetailID", gKalaGroup2AttributeDetailID);

            IDataReader iDataReader = cmd.ExecuteReader();
            if (iDataReader.Read())
                iDataRow = ConvertDataRowToObject(iDataReader);
            // The reader is closed before CloseConnection so that the connection is free again.
            // Unless multiple active result sets are enabled, a connection allows only one open
            // reader at a time, which matters when the caller passed in its own connection and
            // reuses it.
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return iDataRow;
        }


        /// <summary>
        /// Returns every row for one attribute detail, in the order the procedure yields them. No
        /// match gives an empty list, never null.
        /// </summary>
        public static List<KalaGroup2AttributeDetailModel> SelectByGAttributeDetailID(Guid gAttributeDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaGroup2AttributeDetailSelectByGAttributeDetailID";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gAttributeDetailID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GAttributeDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeDetailID", gAttributeDetailID);

            List<KalaGroup2AttributeDetailModel> IDataRowList = new List<KalaGroup2AttributeDetailModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                IDataRowList.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return IDataRowList;
        }


        /// <summary>
        /// Same flow as SelectByGAttributeDetailID but filtered by group; the two differ only in
        /// procedure and parameter name.
        /// </summary>
        public static List<KalaGroup2AttributeDetailModel> SelectByGGroupID(Guid gGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaGroup2AttributeDetailSelectByGGroupID";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gGroupID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GGroupID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GGroupID", gGroupID);

            List<KalaGroup2AttributeDetailModel> IDataRowList = new List<KalaGroup2AttributeDetailModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                IDataRowList.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return IDataRowList;
        }

        /// <summary>
        /// Returns the raw first column of the first row instead of a model. The result is null
        /// when the procedure returns no rows, DBNull.Value when that cell is NULL, and the
        /// column's value otherwise, so callers must check for both null and DBNull before casting.
        /// </summary>
        public static object SelectByGAttributeDetailIDTop(Guid gAttributeDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaGroup2AttributeDetailSelectByGAttributeDetailIDTop";
            cmd.CommandType = CommandType.StoredProcedure;
            if (gAttributeDetailID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GAttributeDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeDetailID", gAttributeDetailID);
            object IDataRowList = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return IDataRowList;
        }

        /// <summary>
        /// Group-filtered counterpart of SelectByGAttributeDetailIDTop, with the same null and
        /// DBNull outcomes.
        /// </summary>
        public static object SelectByGGroupIDTop(Guid gGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaGroup2AttributeDetailSelectByGGroupIDTop";
            cmd.CommandType = CommandType.StoredProcedure;
            if (gGroupID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GGroupID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GGroupID", gGroupID);
            object IDataRowList = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return IDataRowList;
        }      

        /// <summary>
        /// Loads every row the procedure returns into a list, which is empty when there are no
        /// rows.
        /// </summary>
        public static List<KalaGroup2AttributeDetailModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaGroup2AttributeDetailSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            List<KalaGroup2AttributeDetailModel> IDataRowList = new List<KalaGroup2AttributeDetailModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                IDataRowList.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return IDataRowList;
        }


        /// <summary>
        /// Sends all four values to the update procedure, including the row's own key, with an
        /// empty key sent as NULL. The result of ExecuteNonQuery is discarded, so the caller cannot
        /// tell whether any row matched.
        /// </summary>
        public static void Update(Guid gKalaGroup2AttributeDetailID, Guid gCompanyID, Guid gGroupID, Guid gAttributeDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaGroup2AttributeDetailUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gKalaGroup2AttributeDetailID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GKalaGroup2AttributeDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaGroup2AttributeDetailID", gKalaGroup2AttributeDetailID);
            if (gCompanyID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gGroupID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GGroupID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GGroupID", gGroupID);
            if (gAttributeDetailID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GAttributeDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeDetailID", gAttributeDetailID);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        /// <summary>
        /// Removes one row by key. Like Update, it ignores the affected-row count, so deleting a
        /// key that does not exist completes without error on this side.
        /// </summary>
        public static void Delete(Guid gKalaGroup2AttributeDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaGroup2AttributeDetailDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gKalaGroup2AttributeDetailID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GKalaGroup2AttributeDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaGroup2AttributeDetailID", gKalaGroup2AttributeDetailID);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        /// <summary>
        /// Removes, in a single call, every row the procedure matches for one attribute detail.
        /// </summary>
        public static void DeleteByGAttributeDetailID(Guid gAttributeDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaGroup2AttributeDetailDeleteByGAttributeDetailID";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gAttributeDetailID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GAttributeDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeDetailID", gAttributeDetailID);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        /// <summary>
        /// Group-keyed counterpart of DeleteByGAttributeDetailID.
        /// </summary>
        public static void DeleteByGGroupID(Guid gGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaGroup2AttributeDetailDeleteByGGroupID";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gGroupID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GGroupID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GGroupID", gGroupID);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        public static Guid InsertUpdate(Guid Gid, Guid gCompanyID, Guid gGroupID, Guid gAttributeDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaGroup2AttributeDetailInsertUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            if (Gid == Guid.Empty)
                cmd.Parameters.AddWithValue("@GKalaGroup2AttributeDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaGroup2AttributeDetailID", Gid);
            if (gCompanyID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gGroupID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GGroupID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GGroupID", gGroupID);
            if (gAttributeDetailID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GAttributeDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeDetailID", gAttributeDetailID);

            Guid newGKalaGroup2AttributeDetailID = new Guid(Convert.ToString(cmd.ExecuteScalar()));

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return newGKalaGroup2AttributeDetailID;
        }
    }
}
