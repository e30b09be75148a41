/*
 * Stores and reads KalaSefRad rows, each linking a GKalaId to a SefareshNo, a RadyabiNo and a
 * GCompanyId, using inline SQL instead of stored procedures. Rows are always added one at a time,
 * but they are read and removed as a whole set per GKalaId. Each method follows the same
 * ConfigureCommand, execute and CloseConnection sequence, with the transaction passed through.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// KalaSefRad Data Access Layer.
    /// </summary>
    public sealed class KalaSefRadDAL
    {
        /// <summary>
        /// ConvertDataRowToObject.
        /// </summary>
        private static KalaSefRadModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Fills a model from the reader's current row, and any DBNull id is left at its
            // default. DBNull order and tracking numbers become empty strings, because
            // DBNull.ToString() returns "".
            var Kala = new KalaSefRadModel();

            if (iDataReader["GKalaSefRadID"] != DBNull.Value)
                Kala.GKalaSefRadId = new Guid(iDataReader["GKalaSefRadID"].ToString());
            if (iDataReader["GKalaID"] != DBNull.Value)
                Kala.GKalaId = new Guid(iDataReader["GKalaID"].ToString());
            Kala.SefareshNo = iDataReader["SefareshNo"].ToString();
            Kala.RadyabiNo = iDataReader["RadyabiNo"].ToString();
            if (iDataReader["GCompanyID"] != DBNull.Value)
                Kala.GCompanyId = new Guid(iDataReader["GCompanyID"].ToString());
            return Kala;
        }

        /// <summary>
        /// Insert.
        /// </summary>
        public static void Insert(KalaSefRadModel Kala, SqlConnection sqlcon=null, SqlTransaction sqlTran=null, string DatabaseName="")
        {
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The statement supplies no GKalaSefRadId and returns nothing, so the caller does not
            // learn the id of the new row.
            sqlCmd.CommandText = "INSERT INTO KalaSefRad (GKalaId, SefareshNo, RadyabiNo, GCompanyId) VALUES (@GKalaId, @SefareshNo, @RadyabiNo, @GCompanyId)";
            sqlCmd.Parameters.AddWithValue("@GKalaId", Kala.GKalaId);
            sqlCmd.Parameters.AddWithValue("@SefareshNo", Kala.SefareshNo);
            sqlCmd.Parameters.AddWithValue("@RadyabiNo", Kala.RadyabiNo);
            sqlCmd.Parameters.AddWithValue("@GCompanyId", Kala.GCompanyId);
            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }
 
        public static List<KalaSefRadModel> SelectAll(Guid GKalaId,SqlConnection sqlcon=null, SqlTransaction sqlTran=null, string DatabaseName="")
        {
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // SELECT * must include the five columns that ConvertDataRowToObject reads by name.
            // Every row for the GKalaId is returned, and the list is empty when there are none.
            sqlCmd.CommandText = "SELECT * FROM KalaSefRad WHERE GKalaId = @GKalaId";
            sqlCmd.Parameters.AddWithValue("@GKalaId", GKalaId);
            var iDataReader = sqlCmd.ExecuteReader();
            var KalaList = new List<KalaSefRadModel>();
            while (iDataReader.Read())
                KalaList.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return KalaList;
        }

        public static void Delete(Guid GKalaId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Removes every row for the given GKalaId at once, so replacing a set means one Delete
            // followed by an Insert for each new row.
            sqlCmd.CommandText = "DELETE FROM KalaSefRad WHERE GKalaId = @GKalaId";
            sqlCmd.Parameters.AddWithValue("@GKalaID", GKalaId);
            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }
    }
}
