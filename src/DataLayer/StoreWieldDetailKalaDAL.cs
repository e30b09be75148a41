/*
 * Reads and writes StoreWieldDetailKala rows, each tying a goods item (GKalaID) to a store wield
 * and to one of its StoreWieldDetailInv rows. Every public method gets a command from
 * DpaConnectionManager.ConfigureCommand with the caller's connection, transaction and database
 * name. It then runs one stored procedure or SQL batch and passes the command's connection and the
 * transaction to CloseConnection before returning, so callers can chain several calls inside one
 * transaction. Row readers map through ConvertDataRowToObject, and the two bulk deletes use
 * ToSqlGuidList to rebuild comma-separated ID strings as quoted GUID literals before splicing them
 * into SQL.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;
using DPA.CommonLibrary;


#endregion

namespace Inventory.Data
{
    /// <summary>
    /// All members are static and the class keeps no state between calls.
    /// </summary>
    public sealed class StoreWieldDetailKalaDAL
    {
        /// <summary>
        /// Maps the reader's current row to a model, so the caller must already have called Read.
        /// The row must carry every column named here, because a SqlDataReader throws
        /// IndexOutOfRangeException for an unknown column name. GUID columns that are DBNull leave
        /// the model property at its default. Text columns go through ToString, which turns DBNull
        /// into an empty string.
        /// </summary>
        private static StoreWieldDetailKalaModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var oStoreWieldDetailKalaModel = new StoreWieldDetailKalaModel();

            // Each GUID column is read as text and parsed, so a non-null value must be something
            // the Guid constructor accepts or a FormatException is thrown.
            if (iDataReader["GStoreWieldDetailKalaID"] != DBNull.Value)
                oStoreWieldDetailKalaModel.GStoreWieldDetailKalaID = new Guid(iDataReader["GStoreWieldDetailKalaID"].ToString());

            if (iDataReader["GStoreWieldID"] != DBNull.Value)
                oStoreWieldDetailKalaModel.GStoreWieldID = new Guid(iDataReader["GStoreWieldID"].ToString());

            if (iDataReader["GCompanyID"] != DBNull.Value)
                oStoreWieldDetailKalaModel.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());

            if (iDataReader["GStoreWieldDetailInvID"] != DBNull.Value)
                oStoreWieldDetailKalaModel.GStoreWieldDetailInvID = new Guid(iDataReader["GStoreWieldDetailInvID"].ToString());

            if (iDataReader["GKalaID"] != DBNull.Value)
                oStoreWieldDetailKalaModel.GKalaID = new Guid(iDataReader["GKalaID"].ToString());

            // Text columns have no DBNull check, so a NULL here reaches the model as an empty
            // string rather than null.
            oStoreWieldDetailKalaModel.KalaName = iDataReader["KalaName"].ToString();
            oStoreWieldDetailKalaModel.KalaNo = iDataReader["KalaNo"].ToString();
            oStoreWieldDetailKalaModel.BarCode = iDataReader["BarCode"].ToString();
            oStoreWieldDetailKalaModel.vahed1 = iDataReader["vahed1"].ToString();

            if (iDataReader["GInvID"] != DBNull.Value)
                oStoreWieldDetailKalaModel.GInvID = new Guid(iDataReader["GInvID"].ToString());

            if (iDataReader["GKalaSecUnitID"] != DBNull.Value)
                oStoreWieldDetailKalaModel.GKalaSecUnitID = new Guid(iDataReader["GKalaSecUnitID"].ToString());

            oStoreWieldDetailKalaModel.SecUnitName = iDataReader["SecUnitName"].ToString();
            oStoreWieldDetailKalaModel.SefareshNo = iDataReader["SefareshNo"].ToString();
            oStoreWieldDetailKalaModel.RadyabiNo = iDataReader["RadyabiNo"].ToString();


            return oStoreWieldDetailKalaModel;

        }

        /// <summary>
        /// Rebuilds a comma-separated ID string as quoted GUID literals for an IN clause. Each
        /// piece is trimmed, a leading N and surrounding single quotes are dropped, and the rest
        /// must parse as a Guid or an ArgumentException is thrown. For example "
        /// N'11111111-1111-1111-1111-111111111111' ,,22222222-2222-2222-2222-222222222222" gives
        /// '11111111-1111-1111-1111-111111111111','22222222-2222-2222-2222-222222222222'. A null
        /// input, an empty input or one made only of commas gives an empty string.
        /// </summary>
        private static string ToSqlGuidList(string ids)
        {
            if (ids == null)
                return string.Empty;

            var items = new List<string>();
            foreach (var item in ids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // A piece made only of blanks, N characters or quotes, such as N'', ends up empty
                // here and is skipped instead of failing the parse.
                var text = item.Trim().TrimStart('N').Trim('\'').Trim();
                if (text.Length == 0)
                    continue;

                Guid id;
                if (!Guid.TryParse(text, out id))
                    throw new ArgumentException("Invalid identifier in list.", "ids");

                // Re-emitting the parsed Guid rather than the input text means each literal holds
                // only hex digits and hyphens in the Guid's standard form.
                items.Add("'" + id.ToString() + "'");
            }

            return string.Join(",", items);
        }

        /// <summary>
        /// Adds one row through usp_StoreWieldDetailKalaInsert and returns its key. An all-zero
        /// GStoreWieldDetailKalaID is replaced by a new Guid, so the returned value is the key the
        /// caller must use afterwards. The other GUIDs are passed as given, including zeros.
        /// </summary>
        public static Guid Insert(Guid GStoreWieldDetailKalaID, Guid GStoreWieldID, Guid GCompanyID, Guid GStoreWieldDetailInvID, Guid GKalaID,
                                 Guid GInvID, Guid GKalaSecUnitID, string SefareshNo, string RadyabiNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")

        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldDetailKalaInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            if (GStoreWieldDetailKalaID == default(Guid))
                GStoreWieldDetailKalaID = Guid.NewGuid();

            cmd.Parameters.AddWithValue("@GStoreWieldDetailKalaID", GStoreWieldDetailKalaID);
            cmd.Parameters.AddWithValue("@GStoreWieldID", GStoreWieldID);
            cmd.Parameters.AddWithValue("@GCompanyID", GCompanyID);
            cmd.Parameters.AddWithValue("@GStoreWieldDetailInvID", GStoreWieldDetailInvID);
            cmd.Parameters.AddWithValue("@GKalaID", GKalaID);
            cmd.Parameters.AddWithValue("@GInvID", GInvID);
            cmd.Parameters.AddWithValue("@GKalaSecUnitID", GKalaSecUnitID);
            // Null order and tracking numbers are stored as empty strings rather than NULL.
            cmd.Parameters.AddWithValue("@SefareshNo", SefareshNo == null ? "" : SefareshNo);
            cmd.Parameters.AddWithValue("@RadyabiNo", RadyabiNo == null ? "" : RadyabiNo);

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return GStoreWieldDetailKalaID;
        }

        /// <summary>
        /// Returns the rows for one StoreWieldDetailInv row in the order the procedure yields them,
        /// or an empty list when none match. The GUID is sent as given, so an all-zero value is
        /// queried literally rather than as NULL.
        /// </summary>
        public static List<StoreWieldDetailKalaModel> SelectByGStoreWieldDetailInvID(Guid gStoreWieldDetailInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldDetailKalaSelectByGStoreWieldDetailInvID";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GStoreWieldDetailInvID", gStoreWieldDetailInvID);

            var iDataReader = cmd.ExecuteReader();
            var aStoreWieldDetailKalaModelList = new List<StoreWieldDetailKalaModel>();
            // The reader is disposed before the connection goes to CloseConnection, so no reader
            // is left open on a connection the caller may reuse in its transaction.
            using (iDataReader)
                while (iDataReader.Read())
                    aStoreWieldDetailKalaModelList.Add(ConvertDataRowToObject(iDataReader));

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return aStoreWieldDetailKalaModelList;
        }

        /// <summary>
        /// Same read-and-map pattern as SelectByGStoreWieldDetailInvID, keyed by the store wield
        /// instead.
        /// </summary>
        public static List<StoreWieldDetailKalaModel> SelectByGStoreWieldID(Guid GStoreWieldID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldDetailKalaSelectByGStoreWieldID";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GStoreWieldID", GStoreWieldID);

            var iDataReader = cmd.ExecuteReader();
            var aStoreWieldDetailKalaModelList = new List<StoreWieldDetailKalaModel>();
            using (iDataReader)
                while (iDataReader.Read())
                    aStoreWieldDetailKalaModelList.Add(ConvertDataRowToObject(iDataReader));

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return aStoreWieldDetailKalaModelList;
        }
        

        /// <summary>
        /// Returns the first column of the first row from
        /// usp_StoreWieldDetailKalaSelectByGInvIDTop, or null when no row comes back, so callers
        /// must test for both null and DBNull before casting. An all-zero ID is sent as SQL NULL.
        /// </summary>
        public static Object SelectByGInvIDTop(Guid gInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldDetailKalaSelectByGInvIDTop";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gInvID == default(Guid))
                cmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvID", gInvID);

            // Despite its name this variable holds the scalar result, not a reader, so there is
            // nothing to dispose.
            var iDataReader = cmd.ExecuteScalar();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return  iDataReader;
        }

        /// <summary>
        /// Same scalar lookup keyed by goods item, with an all-zero ID sent as NULL.
        /// </summary>
        public static Object SelectByGKalaIDTop(Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldDetailKalaSelectByGKalaIDTop";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gKalaID == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaID", gKalaID);

            var iDataReader = cmd.ExecuteScalar();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return iDataReader;
        }

        /// <summary>
        /// Same scalar lookup keyed by the StoreWieldDetailInv row, with an all-zero ID sent as
        /// NULL.
        /// </summary>
        public static Object SelectByGStoreWieldDetailInvIDTop(Guid gStoreWieldDetailInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldDetailKalaSelectByGStoreWieldDetailInvIDTop";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gStoreWieldDetailInvID == default(Guid))
                cmd.Parameters.AddWithValue("@GStoreWieldDetailInvID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GStoreWieldDetailInvID", gStoreWieldDetailInvID);

            var iDataReader = cmd.ExecuteScalar();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return iDataReader;
        }

        /// <summary>
        /// Deletes through a stored procedure, with an all-zero ID sent as NULL, so the procedure
        /// decides what a NULL key removes.
        /// </summary>
        public static void DeleteByGStoreWieldDetailInvID(Guid gStoreWieldDetailInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldDetailKalaDeleteByGStoreWieldDetailInvID";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gStoreWieldDetailInvID == default(Guid))
                cmd.Parameters.AddWithValue("@GStoreWieldDetailInvID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GStoreWieldDetailInvID", gStoreWieldDetailInvID);

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

        }
        
        /// <summary>
        /// In one batch, removes the detail rows of one store wield whose StoreWieldDetailInv ID is
        /// not in the given list, together with their StoreWieldCounting rows. The list passes
        /// through ToSqlGuidList first, so any piece that is not a GUID throws before anything
        /// reaches the database.
        /// </summary>
        public static void DeleteByStoreWieldInvIDs(string StoreWieldInvIDs, Guid GStoreWieldID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            string safeInvIDs = ToSqlGuidList(StoreWieldInvIDs);

            // Counting rows go first because both statements find their targets through
            // StoreWieldDetailKala. If the detail rows were deleted first, the first subquery
            // would match nothing and the counting rows would stay. The store wield filter comes
            // from StoreWieldDetailInv through the join, not from the detail row's own
            // GStoreWieldID column.
            string strSql = @"DELETE FROM [StoreWieldCounting] WHERE [GStoreWieldDetailKalaID] IN (SELECT dbo.StoreWieldDetailKala.GStoreWieldDetailKalaID
                             FROM dbo.StoreWieldDetailKala INNER JOIN dbo.StoreWieldDetailInv ON dbo.StoreWieldDetailKala.GStoreWieldDetailInvID = dbo.StoreWieldDetailInv.GStoreWieldDetailInvID
                             WHERE dbo.StoreWieldDetailKala.GStoreWieldDetailInvID NOT IN (" + safeInvIDs + ") AND dbo.StoreWieldDetailInv.GStoreWieldID = '{" + GStoreWieldID.ToString() + @"}')

                             DELETE FROM [StoreWieldDetailKala] WHERE [GStoreWieldDetailKalaID] IN (SELECT dbo.StoreWieldDetailKala.GStoreWieldDetailKalaID
                             FROM dbo.StoreWieldDetailKala INNER JOIN dbo.StoreWieldDetailInv ON dbo.StoreWieldDetailKala.GStoreWieldDetailInvID = dbo.StoreWieldDetailInv.GStoreWieldDetailInvID
                             WHERE dbo.StoreWieldDetailKala.GStoreWieldDetailInvID NOT IN (" + safeInvIDs + ") AND dbo.StoreWieldDetailInv.GStoreWieldID = '{" + GStoreWieldID.ToString() + "}')";

            cmd.CommandText = strSql;

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
          

        }

        /// <summary>
        /// In one batch, deletes the given detail rows together with the StoreWieldSerial and
        /// StoreWieldCounting rows that carry the same IDs.
        /// </summary>
        public static void DeleteByStoreWieldKalaIDs(string GStoreWieldKalaIDs, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            string safeKalaIDs = ToSqlGuidList(GStoreWieldKalaIDs);
            // This subquery yields no rows, so all three IN clauses stay valid and the batch
            // deletes nothing.
            if (safeKalaIDs.Length == 0)
                safeKalaIDs = "SELECT CAST(NULL AS uniqueidentifier) WHERE 1 = 0";

            // Serial and counting rows are matched by the same IDs and removed before the detail
            // rows they refer to.
            string strSql = @"DELETE FROM [StoreWieldSerial]     WHERE [GStoreWieldDetailKalaID] IN ("+safeKalaIDs+@")
                              DELETE FROM [StoreWieldCounting]   WHERE [GStoreWieldDetailKalaID] IN ("+safeKalaIDs+@")
                              DELETE FROM [StoreWieldDetailKala] WHERE [GStoreWieldDetailKalaID] IN ("+safeKalaIDs+@")";

            cmd.CommandText = strSql;

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);


        }

        /// <summary>
        /// Changes only the secondary unit of the row named by the model's GStoreWieldDetailKalaID
        /// and ignores the other model fields. A zero GKalaSecUnitID is written as given rather
        /// than as NULL.
        /// </summary>
        public static void UpdateSecUnit(StoreWieldDetailKalaModel KalaItem, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var strSql = @"UPDATE StoreWieldDetailKala SET GKalaSecUnitID = @GKalaSecUnitID
                    WHERE GStoreWieldDetailKalaID = @GStoreWieldDetailKalaID";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = strSql;
            cmd.Parameters.AddWithValue("@GStoreWieldDetailKalaID", KalaItem.GStoreWieldDetailKalaID);
            cmd.Parameters.AddWithValue("@GKalaSecUnitID", KalaItem.GKalaSecUnitID);

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

        }

        /// <summary>
        /// Removes every detail row whose own GStoreWieldID matches. It touches only this table,
        /// not serial or counting rows.
        /// </summary>
        public static void DeleteByGStoreWieldID(Guid GStoreWieldID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            var strSql = @"DELETE FROM [StoreWieldDetailKala] WHERE [GStoreWieldID] = @GStoreWieldID";

            cmd.CommandText = strSql;
            cmd.Parameters.AddWithValue("@GStoreWieldID", GStoreWieldID);

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
