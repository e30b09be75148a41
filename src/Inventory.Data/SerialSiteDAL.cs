/*
 * Reads, adds and renames entries of the SerialSite table with inline SQL, mapping rows through
 * ConvertDataRowToObject. Each method takes the optional connection, transaction and database
 * name, builds its command through the connection manager, and passes the connection and
 * transaction to CloseConnection when done.
 */
using DORSANEX.CommonLibrary;
using Inventory.Entity;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Inventory.Data
{
    public sealed class SerialSiteDAL
    {
        /// <summary>
        /// The rows read must include SerialSiteId and SerialSiteName. A NULL id leaves the
        /// default, and a NULL name becomes an empty string.
        /// </summary>
        private static SerialSiteModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            SerialSiteModel serialSite = new SerialSiteModel();
            if (iDataReader["SerialSiteId"] != DBNull.Value) serialSite.SerialSiteId = int.Parse(iDataReader["SerialSiteId"].ToString());
            serialSite.SerialSiteName = iDataReader["SerialSiteName"].ToString();
            return serialSite;
        }

        /// <summary>
        /// Returns the first row of SerialSite, or null when the table is empty. The query has no
        /// ORDER BY, so when there are several rows the server decides which comes first.
        /// </summary>
        public static SerialSiteModel Select(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT * FROM SerialSite";
            IDataReader reader = cmd.ExecuteReader();
            SerialSiteModel serialSite = null;
            if (reader.Read())
                serialSite = ConvertDataRowToObject(reader);
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return serialSite;
        }

        public static void Insert(string SerialSiteName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "INSERT INTO SerialSite (SerialSiteName) VALUES (@SerialSiteName)";
            cmd.Parameters.AddWithValue("@SerialSiteName", SerialSiteName);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Matches the row by SerialSiteId and sets only its name; an id with no matching row
        /// changes nothing and raises no error.
        /// </summary>
        public static void Update(SerialSiteModel SerialSite, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText =
                @"UPDATE SerialSite
                SET SerialSiteName = @SerialSiteName
                WHERE SerialSiteId = @SerialSiteId";
            cmd.Parameters.AddWithValue("@SerialSiteId", SerialSite.SerialSiteId);
            cmd.Parameters.AddWithValue("@SerialSiteName", SerialSite.SerialSiteName);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
