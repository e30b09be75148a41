/*
 * Stores and loads records of the MasrafUnit table, each holding a code, a name and up to four
 * optional links (GAccId, GSubDetailId, GSubDetailId5, GSubDetailId6). Writes go through the
 * stored procedures usp_MasrafUnitInsert and usp_MasrafUnitUpdate, reads come from
 * View_MasrafUnit, which also supplies a code and a name for each link, and delete runs directly
 * against the table. Each method gets its command from DpaConnectionManager.ConfigureCommand, runs
 * one statement, and hands the connection and optional transaction to CloseConnection, so several
 * calls can share a caller's connection and transaction. A link left at default(Guid) is written
 * as a database null, and a null link read back stays at default(Guid), so both forms round-trip.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Inventory.Entity;

namespace Inventory.Data
{
    public sealed class MasrafUnitDAL
    {
        /// <summary>
        /// Prevents instances from outside the class, since every member is static.
        /// </summary>
        private MasrafUnitDAL()
        {

        }

        /// <summary>
        /// Maps one View_MasrafUnit row to a model. Guid columns are parsed only when not DBNull
        /// and otherwise keep their default, while code and name columns go through ToString, so a
        /// database null becomes an empty string.
        /// </summary>
        private static MasrafUnitModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            MasrafUnitModel MasrafUnit = new MasrafUnitModel();

            if (iDataReader["MasrafUnitId"] != DBNull.Value)
                MasrafUnit.MasrafUnitId = new Guid(iDataReader["MasrafUnitId"].ToString());

            MasrafUnit.MasrafUnitCode = iDataReader["MasrafUnitCode"].ToString();

            MasrafUnit.MasrafUnitName = iDataReader["MasrafUnitName"].ToString();

            if (iDataReader["GAccId"] != DBNull.Value)
                MasrafUnit.GAccId = new Guid(iDataReader["GAccId"].ToString());

            MasrafUnit.AccCode = iDataReader["AccCode"].ToString();

            MasrafUnit.AccName = iDataReader["AccName"].ToString();

            if (iDataReader["GSubDetailId"] != DBNull.Value)
                MasrafUnit.GSubDetailId = new Guid(iDataReader["GSubDetailId"].ToString());

            MasrafUnit.SubDetailCode = iDataReader["SubDetailCode"].ToString();

            MasrafUnit.SubDetailName = iDataReader["SubDetailName"].ToString();

            if (iDataReader["GSubDetailId5"] != DBNull.Value)
                MasrafUnit.GSubDetailId5 = new Guid(iDataReader["GSubDetailId5"].ToString());

            MasrafUnit.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();

            MasrafUnit.SubDetailName5 = iDataReader["SubDetailName5"].ToString();

            if (iDataReader["GSubDetailId6"] != DBNull.Value)
                MasrafUnit.GSubDetailId6 = new Guid(iDataReader["GSubDetailId6"].ToString());

            MasrafUnit.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();

            MasrafUnit.SubDetailName6 = iDataReader["SubDetailName6"].ToString();

            return MasrafUnit;
        }

        /// <summary>
        /// Calls the insert procedure and takes the first column of its first result row as the new
        /// id, which is both written into the passed model and returned. A procedure that returns
        /// no row makes ExecuteScalar yield null, and the ToString call then throws.
        /// </summary>
        public static Guid Insert(MasrafUnitModel MasrafUnit, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "[dbo].[usp_MasrafUnitInsert]";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@MasrafUnitCode", MasrafUnit.MasrafUnitCode);
            cmd.Parameters.AddWithValue("@MasrafUnitName", MasrafUnit.MasrafUnitName);

            // A link left at default(Guid) is sent as DBNull, so the procedure receives null. The
            // same rule applies to the three sub-detail links below.
            if (MasrafUnit.GAccId == default(Guid))
                cmd.Parameters.AddWithValue("@GAccId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAccId", MasrafUnit.GAccId);

            if (MasrafUnit.GSubDetailId == default(Guid))
                cmd.Parameters.AddWithValue("@GSubDetailId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId", MasrafUnit.GSubDetailId);

            if (MasrafUnit.GSubDetailId5 == default(Guid))
                cmd.Parameters.AddWithValue("@GSubDetailId5", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId5", MasrafUnit.GSubDetailId5);

            if (MasrafUnit.GSubDetailId6 == default(Guid))
                cmd.Parameters.AddWithValue("@GSubDetailId6", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId6", MasrafUnit.GSubDetailId6);

            MasrafUnit.MasrafUnitId = new Guid(cmd.ExecuteScalar().ToString());

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return MasrafUnit.MasrafUnitId;
        }

        /// <summary>
        /// Returns the view row for the id, or null when no row matches, so callers have to check
        /// for null.
        /// </summary>
        public static MasrafUnitModel Select(Guid MasrafUnitId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "SELECT * FROM View_MasrafUnit WHERE MasrafUnitId = @MasrafUnitId";

            cmd.Parameters.AddWithValue("@MasrafUnitId", MasrafUnitId);

            IDataReader iDataReader = cmd.ExecuteReader();

            MasrafUnitModel MasrafUnit = null;

            if (iDataReader.Read())
                MasrafUnit = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return MasrafUnit;
        }

        /// <summary>
        /// Reads every view row into a list; an empty view gives an empty list.
        /// </summary>
        public static List<MasrafUnitModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "SELECT * FROM View_MasrafUnit";

            IDataReader iDataReader = cmd.ExecuteReader();

            List<MasrafUnitModel> MasrafUnitCol = new List<MasrafUnitModel>();

            while (iDataReader.Read())
                MasrafUnitCol.Add(ConvertDataRowToObject(iDataReader));

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            iDataReader.Close();

            return MasrafUnitCol;
        }

        /// <summary>
        /// Sends the same parameter set as Insert plus MasrafUnitId, which selects the row to
        /// change. Links at default(Guid) are sent as DBNull, as in Insert.
        /// </summary>
        public static void Update(MasrafUnitModel MasrafUnit, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_MasrafUnitUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@MasrafUnitId", MasrafUnit.MasrafUnitId);
            cmd.Parameters.AddWithValue("@MasrafUnitCode", MasrafUnit.MasrafUnitCode);
            cmd.Parameters.AddWithValue("@MasrafUnitName", MasrafUnit.MasrafUnitName);

            if (MasrafUnit.GAccId == default(Guid))
                cmd.Parameters.AddWithValue("@GAccId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAccId", MasrafUnit.GAccId);

            if (MasrafUnit.GSubDetailId == default(Guid))
                cmd.Parameters.AddWithValue("@GSubDetailId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId", MasrafUnit.GSubDetailId);

            if (MasrafUnit.GSubDetailId5 == default(Guid))
                cmd.Parameters.AddWithValue("@GSubDetailId5", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId5", MasrafUnit.GSubDetailId5);

            if (MasrafUnit.GSubDetailId6 == default(Guid))
                cmd.Parameters.AddWithValue("@GSubDetailId6", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId6", MasrafUnit.GSubDetailId6);

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes by id from the base table rather than the view used for reads; an id with no
        /// matching row deletes nothing and raises no error.
        /// </summary>
        public static void Delete(Guid MasrafUnitId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "DELETE FROM MasrafUnit WHERE MasrafUnitId = @MasrafUnitId";
            cmd.CommandType = CommandType.Text;

            cmd.Parameters.AddWithValue("@MasrafUnitId", MasrafUnitId);

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

    }
}
