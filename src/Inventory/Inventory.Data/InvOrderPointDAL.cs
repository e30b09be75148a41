/*
 * Loads the order-point settings stored in KalaOrderPoint for one item. Select runs the query
 * through DorsanexConnectionManager and hands each row to ConvertDataRowToObject, which maps the
 * columns into an InvOrderPointModel.
 */
using System;
using System.Collections.Generic;
using Inventory.Entity;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;

namespace Inventory.Data
{
    public static class InvOrderPointDAL
    {
        /// <summary>
        /// Maps only GInvID, GKalaID, FirstAmount, FirstPrice, OrderPoint, MaxInventory, AutoOrder
        /// and OrderAmountFixed. Other selected columns are ignored, and null columns leave the
        /// model's defaults.
        /// </summary>
        private static InvOrderPointModel ConvertDataRowToObject(System.Data.IDataReader iDataReader)
        {
            var model = new InvOrderPointModel();

            if (iDataReader["GInvID"] != DBNull.Value)
                model.GInvID = new Guid(iDataReader["GInvID"].ToString());
            if (iDataReader["GKalaID"] != DBNull.Value)
                model.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            if (iDataReader["FirstAmount"] != DBNull.Value)    
                model.FirstAmount = decimal.Parse(iDataReader["FirstAmount"].ToString());
            if (iDataReader["FirstPrice"] != DBNull.Value)  
                model.FirstPrice = decimal.Parse(iDataReader["FirstPrice"].ToString());    
            if (iDataReader["OrderPoint"] != DBNull.Value)  
                model.OrderPoint = decimal.Parse(iDataReader["OrderPoint"].ToString());  
            if (iDataReader["MaxInventory"] != DBNull.Value)  
                model.MaxInventory = decimal.Parse(iDataReader["MaxInventory"].ToString());  
            // A bit column reads back as True or False through ToString, and bool.Parse accepts
            // both.
            if (iDataReader["AutoOrder"] != DBNull.Value)  
                model.AutoOrder = bool.Parse(iDataReader["AutoOrder"].ToString());
            if (iDataReader["OrderAmountFixed"] != DBNull.Value)
                model.OrderAmountFixed = decimal.Parse(iDataReader["OrderAmountFixed"].ToString());
            
            return model;
        }

        /// <summary>
        /// Returns every stored order-point row for the item; an item with no rows gives an empty
        /// list.
        /// </summary>
        public static List<InvOrderPointModel> Select(Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // FirstAmount, FirstPrice and the other leading columns are literal zeros or empty
            // strings, so the mapped FirstAmount and FirstPrice always come out as 0.
            cmd.CommandText = @"SELECT 0 AS FirstAmount, 0 AS FirstPrice, 0 AS Amount, 0 AS Price, 0 AS AveragePrice, 0 AS StockAmount, 0 AS FinancialYear, '' RadyabiNo, '' SefareshNo, 
    KalaOrderPointId, GKalaOrderPointId, MaxInventory, AutoOrder, OrderAmountTypeCode, OrderAmountFixed, GKalaId, GInvId, OrderPoint
FROM  dbo.KalaOrderPoint 
WHERE GKalaId = @GKalaID";

            cmd.Parameters.AddWithValue("@GKalaID", gKalaID);

            var iDataReader = cmd.ExecuteReader();

            var list = new List<InvOrderPointModel>();

            while (iDataReader.Read())
                list.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return list;
        }

    }
}
