/*
 * Stores and loads the consumption lines of a montaj. Each line names a kala, an inventory, a
 * quantity and prices, and may carry a second unit and a sale request. Every call runs a stored
 * procedure (usp_MontajConsumInsert, usp_MontajConsumSelectByGMontajID or
 * usp_MontajConsumDeleteByGMontajID) rather than inline SQL. Commands come from
 * DpaConnectionManager.ConfigureCommand with the optional connection, transaction and database
 * name, and each method ends by handing the connection and transaction to CloseConnection. Lines
 * are added one at a time but read or removed as the whole set for one GMontajID.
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
    public sealed class MontajConsumDAL
    {
        /// <summary>
        /// Maps one result row. Nullable id, quantity and price columns are checked against DBNull
        /// and left at the model's defaults when null. Text columns turn DBNull into an empty
        /// string through ToString. TotalPrice is converted without a check, so the procedure must
        /// return it non-null.
        /// </summary>
        private static MontajConsumModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var model = new MontajConsumModel();
            if (iDataReader["GMontajConsumID"] != DBNull.Value)
                model.GMontajConsumID = new Guid(iDataReader["GMontajConsumID"].ToString());
            if (iDataReader["GMontajID"] != DBNull.Value)
                model.GMontajID = new Guid(iDataReader["GMontajID"].ToString());
            if (iDataReader["GKalaID"] != DBNull.Value)
                model.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            if (iDataReader["GInvID"] != DBNull.Value)
                model.GInvID = new Guid(iDataReader["GInvID"].ToString());
            if (iDataReader["Quantity"] != DBNull.Value)
                model.Quantity = decimal.Parse(iDataReader["Quantity"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value)
                model.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["UnitPrice"] != DBNull.Value)
                model.UnitPrice = decimal.Parse(iDataReader["UnitPrice"].ToString());
            // The order number depends on the source. A line tied to a sale request takes that
            // request's SaleRequestNo; otherwise the line's own SefareshNo column is used.
            if (iDataReader["GSaleRequestId"] != DBNull.Value)
            {
                model.GSaleRequestId = new Guid(iDataReader["GSaleRequestId"].ToString());
                model.SefareshNo = iDataReader["SaleRequestNo"].ToString();
            }
            else
            {
                model.SefareshNo = iDataReader["SefareshNo"].ToString();
            }
            model.RadyabiNo = iDataReader["RadyabiNo"].ToString();
            model.BarCode = iDataReader["BarCode"].ToString();
            model.FaniNo = iDataReader["FaniNo"].ToString();
            model.InvCode = iDataReader["InvCode"].ToString();
            model.InvName = iDataReader["InvName"].ToString();
            model.KalaName = iDataReader["KalaName"].ToString();
            model.KalaNo = iDataReader["KalaNo"].ToString();
            model.Vahed1 = iDataReader["Vahed1"].ToString();
            if (iDataReader["MontajConsumID"] != DBNull.Value)
                model.MontajConsumID = int.Parse(iDataReader["MontajConsumID"].ToString());
            if (iDataReader["GKalaSecUnitID"] != DBNull.Value)
                model.GKalaSecUnitID = new Guid(iDataReader["GKalaSecUnitID"].ToString());
            if (iDataReader["SecUnitQuantity"] != DBNull.Value)
                model.SecUnitQuantity = decimal.Parse(iDataReader["SecUnitQuantity"].ToString());
            // bool.Parse accepts only the text True or False, ignoring case, so the column's
            // string form must be one of those.
            if (iDataReader["SerialForce"] != DBNull.Value)
                model.SerialForce = bool.Parse(iDataReader["SerialForce"].ToString());
            model.SecUnitName = iDataReader["SecUnitName"].ToString();
            model.TotalPrice = Convert.ToDecimal(iDataReader["TotalPrice"]);
            return model;
        }

        public static Guid Insert(MontajConsumModel MontajConsum, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_MontajConsumInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GMontajID", MontajConsum.GMontajID);
            cmd.Parameters.AddWithValue("@GKalaID", MontajConsum.GKalaID);
            cmd.Parameters.AddWithValue("@GInvID", MontajConsum.GInvID);
            cmd.Parameters.AddWithValue("@Quantity", MontajConsum.Quantity);
            cmd.Parameters.AddWithValue("@GCompanyID", MontajConsum.GCompanyID);
            cmd.Parameters.AddWithValue("@UnitPrice", MontajConsum.UnitPrice);
            cmd.Parameters.AddWithValue("@GSaleRequestId", MontajConsum.GSaleRequestId);
            cmd.Parameters.AddWithValue("@SefareshNo", MontajConsum.SefareshNo);
            cmd.Parameters.AddWithValue("@RadyabiNo", MontajConsum.RadyabiNo);
            // A default Guid in GKalaSecUnitID is sent as DBNull, so no second unit is stored,
            // while any other value is passed through. SecUnitQuantity is sent as given in both
            // cases.
            if (MontajConsum.GKalaSecUnitID == new Guid())
                cmd.Parameters.AddWithValue("@GkalaSecUnitID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GkalaSecUnitID", MontajConsum.GKalaSecUnitID);
            cmd.Parameters.AddWithValue("@SecUnitQuantity", MontajConsum.SecUnitQuantity);
            cmd.Parameters.AddWithValue("@TotalPrice", MontajConsum.TotalPrice);
            // The procedure must return the new line's id as the first column of its first row;
            // ExecuteScalar reads it and it is parsed back into a Guid.
            var result = new Guid(Convert.ToString(cmd.ExecuteScalar()));

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Returns every line of one montaj in the order the procedure yields them; an id with no
        /// lines gives an empty list.
        /// </summary>
        public static List<MontajConsumModel> SelectByGMontajID(Guid gMontajID, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_MontajConsumSelectByGMontajID";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GMontajID", gMontajID);

            var idr = cmd.ExecuteReader();

            var lst = new List<MontajConsumModel>();
            while (idr.Read())
                lst.Add(ConvertDataRowToObject(idr));
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            idr.Close();
            return lst;
        }

        /// <summary>
        /// Removes all consumption lines of the given montaj through one procedure call.
        /// </summary>
        public static void DeleteByGMontajID(Guid gMontajID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_MontajConsumDeleteByGMontajID";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GMontajID", gMontajID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
