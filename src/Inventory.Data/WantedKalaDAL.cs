/*
 * Stores and reads WantedKala records, each holding a name and a quantity text along with the
 * creating user and time. Insert lets SQL Server create the id with NEWID() and the time with
 * GETDATE(), so the caller supplies only KalaName, Quantity and GCreatedBy and gets no id back.
 * Select, SelectAll and Delete work by that id. Reads join TUA_User to add uName as CreatedByName
 * and map each row through ConvertDataRowToObject. Each method gets its command from
 * DorsanexConnectionManager and passes the connection and transaction to CloseConnection when
 * done.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;
using Inventory.Entity;

namespace Inventory.Data
{
    public sealed class WantedKalaDAL
    {
        /// <summary>
        /// When the id, creator or date column is DBNull, that property keeps its default.
        /// CreatedDate goes through its string form in the current culture before DateTime.Parse.
        /// </summary>
        private static WantedKalaModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            WantedKalaModel wantedKala = new WantedKalaModel();

            if (iDataReader["GWantedKalaId"] != DBNull.Value)
                wantedKala.GWantedKalaId = new Guid(iDataReader["GWantedKalaId"].ToString());
            wantedKala.KalaName = iDataReader["KalaName"].ToString();
            wantedKala.Quantity = iDataReader["Quantity"].ToString();

            if (iDataReader["GCreatedBy"] != DBNull.Value)
                wantedKala.GCreatedBy = new Guid(iDataReader["GCreatedBy"].ToString());
            wantedKala.CreatedByName = iDataReader["CreatedByName"].ToString();

            if (iDataReader["CreatedDate"] != DBNull.Value)
                wantedKala.CreatedDate = DateTime.Parse(iDataReader["CreatedDate"].ToString());
            // This runs even when CreatedDate was DBNull, in which case CreatedDateSh is computed
            // from the property's default value.
            wantedKala.CreatedDateSh = AHelper.ToShamsiDateTime(wantedKala.CreatedDate);

            return wantedKala;
        }

        public static void Insert(WantedKalaModel WantedKala, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"INSERT INTO [dbo].[WantedKala] ([GWantedKalaId], [KalaName], [Quantity], [GCreatedBy], [CreatedDate])
     VALUES (NEWID(), @KalaName, @Quantity, @GCreatedBy, GETDATE())";

            // A null KalaName or Quantity is stored as an empty string, because SqlClient treats a
            // null parameter value as a parameter that was not supplied.
            if (WantedKala.KalaName == null)
                command.Parameters.AddWithValue("@KalaName", "");
            else
                command.Parameters.AddWithValue("@KalaName", WantedKala.KalaName);

            if (WantedKala.Quantity == null)
                command.Parameters.AddWithValue("@Quantity", "");
            else
                command.Parameters.AddWithValue("@Quantity", WantedKala.Quantity);

            // Select and SelectAll find this row later only if GCreatedBy matches a
            // TUA_User.GuCode, since both use an inner join.
            command.Parameters.AddWithValue("@GCreatedBy", WantedKala.GCreatedBy);

            command.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        public static WantedKalaModel Select(Guid GWantedKalaId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"SELECT WK.GWantedKalaId, WK.KalaName, WK.Quantity, WK.GCreatedBy, WK.CreatedDate, usr.uName AS CreatedByName
FROM WantedKala AS WK INNER JOIN TUA_User AS usr ON WK.GCreatedBy = usr.GuCode
WHERE WK.GWantedKalaId = @GWantedKalaId";
            command.Parameters.AddWithValue("@GWantedKalaId", GWantedKalaId);

            IDataReader dataReader = command.ExecuteReader();
            WantedKalaModel wantedKala = null;
            // Only the first row is read. The result is null when the id is absent or when its
            // creator has no TUA_User row.
            if (dataReader.Read())
                wantedKala = ConvertDataRowToObject(dataReader);
            dataReader.Close();

            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

            return wantedKala;
        }

        public static List<WantedKalaModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // There is no ORDER BY, so the list comes back in whatever order SQL Server returns.
            command.CommandText = @"SELECT WK.GWantedKalaId, WK.KalaName, WK.Quantity, WK.GCreatedBy, WK.CreatedDate, usr.uName AS CreatedByName
FROM WantedKala AS WK INNER JOIN TUA_User AS usr ON WK.GCreatedBy = usr.GuCode";

            IDataReader dataReader = command.ExecuteReader();
            List<WantedKalaModel> lstWantedKala = new List<WantedKalaModel>();
            while (dataReader.Read())
                lstWantedKala.Add(ConvertDataRowToObject(dataReader));
            dataReader.Close();

            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

            return lstWantedKala;
        }

        public static void Delete(Guid gWantedKalaId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "DELETE FROM WantedKala WHERE GWantedKalaId = @GWantedKalaId";
            command.Parameters.AddWithValue("@GWantedKalaId", gWantedKalaId);

            // The affected-row count is not checked, so an unknown id deletes nothing and raises
            // no error.
            command.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }
    }
}
