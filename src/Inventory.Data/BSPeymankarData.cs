/*
 * Reads and writes BSPeymankar records, each tying a person (GPersonID) to a kind code and a
 * status code. Reads go through View_BSPeymankar, which also supplies PeymankarName and
 * PeymankarNo; writes touch only dbo.BSPeymankar. Each method gets its command from
 * DpaConnectionManager.ConfigureCommand using the optional connection, transaction and database
 * name. It disposes any reader in a using block, then passes the connection and transaction to
 * CloseConnection. UpdateActive changes a row's status, and SelectAllActive returns only rows
 * whose StatusCode is 1.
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
    public sealed class BSPeymankarData
    {
        private BSPeymankarData()
        {
        }

        /// <summary>
        /// Both Guid columns and both integer codes are parsed from their string form, so none of
        /// them may be null in the view. The name and number are copied as strings.
        /// </summary>
        private static BSPeymankarModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            BSPeymankarModel model = new BSPeymankarModel();
            model.GPeymankarID = new Guid(iDataReader["GPeymankarID"].ToString());
            model.GPersonID = new Guid(iDataReader["GPersonID"].ToString());
            model.PerosnKindCode = int.Parse(iDataReader["PerosnKindCode"].ToString());
            model.StatusCode = int.Parse(iDataReader["StatusCode"].ToString());
            model.PeymankarName = iDataReader["PeymankarName"].ToString();
            model.PeymankarNo = iDataReader["PeymankarNo"].ToString();
            return model;
        }

        public static BSPeymankarModel Select(Guid gID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"Select * From [View_BSPeymankar] Where GPeymankarID = @GPeymankarID";

            cmd.Parameters.AddWithValue("@GPeymankarID", gID);

            // Left blank when no row has the given id, so the caller gets default fields instead
            // of null.
            var model = new BSPeymankarModel();
            using (var idr = cmd.ExecuteReader())
            {
                if (idr.Read())
                    model = ConvertDataRowToObject(idr);
            }

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return model;
        }

        public static List<BSPeymankarModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"Select * From View_BSPeymankar";


            var lst = new List<BSPeymankarModel>();
            using (var idr = cmd.ExecuteReader())
            {
                while (idr.Read())
                    lst.Add(ConvertDataRowToObject(idr));
            }

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lst;
        }

        public static List<BSPeymankarModel> SelectAllActive(SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // StatusCode 1 is the only value this filter keeps. A row given any other code by
            // Insert or UpdateActive drops out of this list but still appears in SelectAll.
            cmd.CommandText = "Select * From View_BSPeymankar Where StatusCode = 1";

            var lst = new List<BSPeymankarModel>();
            using (var idr = cmd.ExecuteReader())
            {
                while (idr.Read())
                    lst.Add(ConvertDataRowToObject(idr));
            }

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lst;
        }

        public static Guid Insert(BSPeymankarModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The key is created on the server by newid() and returned by the final Select.
            // GPeymankarID on the model is ignored, and PeymankarName and PeymankarNo are not
            // stored, since they are read only from the view.
            cmd.CommandText =
                @"Declare @gid uniqueidentifier 
                                Set @gid = newid() 
                                INSERT INTO [dbo].[BSPeymankar] ([GPeymankarID],[GPersonID],[PerosnKindCode],[StatusCode])
                                    VALUES (@gid, @GPersonID, @PerosnKindCode, @StatusCode)
                                    Select @gid as id";
            cmd.Parameters.AddWithValue("@GPersonID", model.GPersonID);
            cmd.Parameters.AddWithValue("@PerosnKindCode", model.PerosnKindCode);
            cmd.Parameters.AddWithValue("@StatusCode", model.StatusCode);

            var result = new Guid(Convert.ToString(cmd.ExecuteScalar()));

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        public static void Delete(Guid gID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Removes only the BSPeymankar row; this batch touches no other table.
            cmd.CommandText = @"Delete From [BSPeymankar] Where GPeymankarID = @GPeymankarID";

            cmd.Parameters.AddWithValue("@GPeymankarID", gID);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Writes statusCode as given, with no range check. Passing 1 makes the row show in
        /// SelectAllActive, and any other value hides it there. An id with no row changes nothing.
        /// </summary>
        public static void UpdateActive(Guid gID, int statusCode, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"Update [BSPeymankar] Set StatusCode = @StatusCode Where GPeymankarID = @GPeymankarID";

            cmd.Parameters.AddWithValue("@StatusCode", statusCode);
            cmd.Parameters.AddWithValue("@GPeymankarID", gID);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
