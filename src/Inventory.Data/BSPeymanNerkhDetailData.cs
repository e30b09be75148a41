/*
 * Reads and writes the detail rows of BSPeymanNerkh, each linking a header (GPeymanNerkhID) to a
 * service (GServiceID) with a price. Reads use View_BSPeymanNerkhDetail, which adds the service
 * code, name, unit and description. Writes touch only the four columns of dbo.BSPeymanNerkhDetail.
 * Each method builds its command through DpaConnectionManager.ConfigureCommand from the optional
 * connection, transaction and database name, then passes the connection and transaction to
 * CloseConnection. Readers here sit in using blocks, so they are disposed before CloseConnection
 * runs.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ArgessAcc.Components;
using Inventory.Entity;
using System.Data;
using Inventory.Data;
using Inventory.Entity.InventoryORM;

#endregion

namespace Inventory.Data
{
    public sealed class BSPeymanNerkhDetailData
    {
        private BSPeymanNerkhDetailData()
        {
        }

        /// <summary>
        /// Builds a model from the current row. The three Guid columns must be non-null. Price is
        /// read back through decimal.Parse of its string form, which follows the current culture's
        /// number format.
        /// </summary>
        private static BSPeymanNerkhDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var model = new BSPeymanNerkhDetailModel();
            model.GPeymanNerkhDetailID = new Guid(iDataReader["GPeymanNerkhDetailID"].ToString());
            model.GPeymanNerkhID = new Guid(iDataReader["GPeymanNerkhID"].ToString());
            model.GServiceID = new Guid(iDataReader["GServiceID"].ToString());
            model.Price = decimal.Parse(iDataReader["Price"].ToString());
            model.ServiceCode = iDataReader["ServiceCode"].ToString();
            model.ServiceName = iDataReader["ServiceName"].ToString();
            model.vahed1 = iDataReader["vahed1"].ToString();
            model.ServiceDesc = iDataReader["ServiceDesc"].ToString();
            return model;
        }

        public static BSPeymanNerkhDetailModel Select(Guid gID, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"Select * From [View_BSPeymanNerkhDetail] Where GPeymanNerkhDetailID = @GPeymanNerkhDetailID";

            cmd.Parameters.AddWithValue("@GPeymanNerkhDetailID", gID);

            // Stays a blank model when no row has the given id, so the method never returns null.
            var model = new BSPeymanNerkhDetailModel();
            using (var idr = cmd.ExecuteReader())
                if (idr.Read())
                    model = ConvertDataRowToObject(idr);

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return model;
        }

        public static List<BSPeymanNerkhDetailModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Returns detail rows across all headers, with no filter and no ORDER BY; an empty
            // table gives an empty list.
            cmd.CommandText = @"Select * From View_BSPeymanNerkhDetail";


            var lst = new List<BSPeymanNerkhDetailModel>();
            using (var idr = cmd.ExecuteReader())
                while (idr.Read())
                    lst.Add(ConvertDataRowToObject(idr));

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lst;
        }

        public static Guid Insert(BSPeymanNerkhDetailModel model, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // newid() makes the key on the server, and the trailing Select returns it to
            // ExecuteScalar. The model's own detail id is ignored, and view-only fields such as
            // ServiceName are not stored.
            cmd.CommandText =
                @"Declare @gid uniqueidentifier 
                                Set @gid = newid() 
                                INSERT INTO [dbo].[BSPeymanNerkhDetail] ([GPeymanNerkhDetailID] ,[GPeymanNerkhID] ,[GServiceID] ,[Price])
                                VALUES (@gid, @GPeymanNerkhID, @GServiceID, @Price)
                                Select @gid as id";
            cmd.Parameters.AddWithValue("@GPeymanNerkhID", model.GPeymanNerkhID);
            cmd.Parameters.AddWithValue("@GServiceID", model.GServiceID);
            cmd.Parameters.AddWithValue("@Price", model.Price);

            var result = new Guid(Convert.ToString(cmd.ExecuteScalar()));

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        public static void Delete(Guid gID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Removes one detail row by its own key and leaves its header untouched.
            cmd.CommandText = @"Delete From BSPeymanNerkhDetail Where GPeymanNerkhDetailID = @GPeymanNerkhDetailID ";

            cmd.Parameters.AddWithValue("@GPeymanNerkhDetailID", gID);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static void Update(BSPeymanNerkhDetailModel model,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Overwrites GPeymanNerkhID and GServiceID from the model, so this can move a detail
            // row to another header or service as well as change its price.
            cmd.CommandText =
                @"UPDATE [dbo].[BSPeymanNerkhDetail] SET [GPeymanNerkhID] = @GPeymanNerkhID, [GServiceID] = @GServiceID, 
                                      [Price] = @Price WHERE [GPeymanNerkhDetailID] = @GPeymanNerkhDetailID ";

            cmd.Parameters.AddWithValue("@GPeymanNerkhID", model.GPeymanNerkhID);
            cmd.Parameters.AddWithValue("@GServiceID", model.GServiceID);
            cmd.Parameters.AddWithValue("@Price", model.Price);
            cmd.Parameters.AddWithValue("@GPeymanNerkhDetailID", model.GPeymanNerkhDetailID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
