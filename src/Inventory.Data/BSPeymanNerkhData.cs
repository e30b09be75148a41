/*
 * Reads and writes BSPeymanNerkh header records through plain SQL text. Reads go through
 * View_BSPeymanNerkh, which supplies the creator and updater names, while writes target the
 * dbo.BSPeymanNerkh table. Each public method asks DpaConnectionManager.ConfigureCommand for a
 * command built from the optional connection, transaction and database name, runs one batch, and
 * then passes the command's connection and the same transaction to CloseConnection. Deleting a
 * header also removes its rows in BSPeymanNerkhDetail, the table handled by
 * BSPeymanNerkhDetailData.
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
    public sealed class BSPeymanNerkhData
    {
        /// <summary>
        /// The private constructor blocks instances, so the class is used only through its static
        /// methods.
        /// </summary>
        private BSPeymanNerkhData()
        {
        }

        /// <summary>
        /// Maps the current reader row to a model. Guid columns are rebuilt from their string form,
        /// so GPeymanNerkhID and CreatedBy must be non-null. LastUpdatedBy alone is null-checked
        /// and otherwise keeps the model's default. Dates are carried as strings in whatever form
        /// the reader's values print.
        /// </summary>
        private static BSPeymanNerkhModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var model = new BSPeymanNerkhModel();
            model.GPeymanNerkhID = new Guid(iDataReader["GPeymanNerkhID"].ToString());
            model.PeymanNerkhNo = iDataReader["PeymanNerkhNo"].ToString();
            model.PNFromDate = iDataReader["PNFromDate"].ToString();
            model.PNToDate = iDataReader["PNToDate"].ToString();
            model.CreatedBy = new Guid(iDataReader["CreatedBy"].ToString());
            model.CreatedByName = iDataReader["CreatedByName"].ToString();
            model.CreatedDate = iDataReader["CreatedDate"].ToString();
            if (iDataReader["LastUpdatedBy"] != DBNull.Value)
                model.LastUpdatedBy = new Guid(iDataReader["LastUpdatedBy"].ToString());
            model.LastUpdatedByName = iDataReader["LastUpdatedByName"].ToString();
            model.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
            return model;
        }

        public static BSPeymanNerkhModel Select(Guid gID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"Select * From [View_BSPeymanNerkh] Where GPeymanNerkhID = @GPeymanNerkhID";

            cmd.Parameters.AddWithValue("@GPeymanNerkhID", gID);

            var idr = cmd.ExecuteReader();

            // Starts as a blank model, so an id with no matching row yields a model with default
            // fields rather than null.
            var model = new BSPeymanNerkhModel();
            if (idr.Read())
                model = ConvertDataRowToObject(idr);
            idr.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return model;
        }

        public static List<BSPeymanNerkhModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Returns every row of the view in no guaranteed order, since the query has no ORDER
            // BY. An empty table yields an empty list.
            cmd.CommandText = @"Select * From View_BSPeymanNerkh";


            var lst = new List<BSPeymanNerkhModel>();
            var idr = cmd.ExecuteReader();
            while (idr.Read())
                lst.Add(ConvertDataRowToObject(idr));
            idr.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lst;
        }

        public static Guid Insert(BSPeymanNerkhModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The key is made on the server with newid() and echoed back by the final Select,
            // which ExecuteScalar reads as the first column of the first row. Any GPeymanNerkhID
            // already on the model is ignored, and LastUpdatedBy and LastUpdatedDate are not
            // written here.
            cmd.CommandText =
                @"Declare @gid uniqueidentifier 
                                Set @gid = newid() 
                                INSERT INTO [dbo].[BSPeymanNerkh] ([GPeymanNerkhID],[PeymanNerkhNo],[PNFromDate],[PNToDate]
                                       ,[CreatedBy],[CreatedDate]) Values 
                                            (@gid, @PeymanNerkhNo, @PNFromDate, @PNToDate , @CreatedBy, @CreatedDate )
                                    Select @gid as id";
            cmd.Parameters.AddWithValue("@PeymanNerkhNo", model.PeymanNerkhNo);
            cmd.Parameters.AddWithValue("@PNFromDate", model.PNFromDate);
            cmd.Parameters.AddWithValue("@PNToDate", model.PNToDate);
            cmd.Parameters.AddWithValue("@CreatedBy", model.CreatedBy);
            cmd.Parameters.AddWithValue("@CreatedDate", model.CreatedDate);

            var result = new Guid(Convert.ToString(cmd.ExecuteScalar()));

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        public static void Delete(Guid gID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Detail rows are deleted first so no BSPeymanNerkhDetail row is left pointing at the
            // removed header. Both statements run in one batch, but they commit together only if
            // the caller supplies a transaction.
            cmd.CommandText = @"Delete From BSPeymanNerkhDetail Where GPeymanNerkhID = @GPeymanNerkhID
                                Delete From [BSPeymanNerkh] Where GPeymanNerkhID = @GPeymanNerkhID";

            cmd.Parameters.AddWithValue("@GPeymanNerkhID", gID);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static void Update(BSPeymanNerkhModel model,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Overwrites the number, date range and last-update fields of the row keyed by the
            // model's GPeymanNerkhID; CreatedBy and CreatedDate stay as inserted. A key that
            // matches no row updates nothing and raises no error.
            cmd.CommandText =
                @"UPDATE [dbo].[BSPeymanNerkh] SET [PeymanNerkhNo] = @PeymanNerkhNo 
                                ,[PNFromDate] = @PNFromDate, [PNToDate] = @PNToDate, 
                                [LastUpdatedBy] = @LastUpdatedBy, [LastUpdatedDate] = @LastUpdatedDate
                                 WHERE [GPeymanNerkhID] = @GPeymanNerkhID ";

            cmd.Parameters.AddWithValue("@PeymanNerkhNo", model.PeymanNerkhNo);
            cmd.Parameters.AddWithValue("@PNFromDate", model.PNFromDate);
            cmd.Parameters.AddWithValue("@PNToDate", model.PNToDate);
            cmd.Parameters.AddWithValue("@LastUpdatedBy", model.LastUpdatedBy);
            cmd.Parameters.AddWithValue("@LastUpdatedDate", model.LastUpdatedDate);
            cmd.Parameters.AddWithValue("@GPeymanNerkhID", model.GPeymanNerkhID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
