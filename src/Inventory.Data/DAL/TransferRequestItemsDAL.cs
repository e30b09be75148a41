/*
 * Maps transfer request item rows to and from SQL Server through stored procedures. There is one
 * insert, one fetch of all items of a request, one scalar lookup by GKalaID and one delete of all
 * items of a request. Each public method follows the same sequence: get a SqlCommand from
 * ConfigureCommand using the optional connection, transaction and database name, set the procedure
 * name and parameters, execute, then pass the command's connection and the transaction to
 * CloseConnection. Rows read back go through ConvertDataRowToObject, which builds one model per
 * reader row. The class keeps no state between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;
using System.Collections.Generic;
namespace Inventory.Data
{
    /// <summary>
    /// Has only static methods and no fields, so calls share nothing except the connection and
    /// transaction the caller passes in.
    /// </summary>
    public sealed class TransferRequestItemsDAL
    {
        /// <summary>
        /// Reads the row the reader is currently on, so the caller must already have called Read.
        /// Every column named here must exist in the result set, or the indexer throws. Guid,
        /// decimal, byte and int columns are assigned only when they are not DBNull, so a NULL
        /// leaves the model's default. Text columns use ToString, so a NULL becomes an empty string
        /// rather than null.
        /// </summary>
        private static TransferRequestItemsModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            TransferRequestItemsModel tr = new TransferRequestItemsModel();

            if (iDataReader["GTransferRequestItemID"] != DBNull.Value) tr.GTransferRequestItemID = (new Guid(iDataReader["GTransferRequestItemID"].ToString()));
            if (iDataReader["GCompanyID"] != DBNull.Value) tr.GCompanyID = (new Guid(iDataReader["GCompanyID"].ToString()));
            if (iDataReader["GTransferRequestID"] != DBNull.Value) tr.GTransferRequestID = (new Guid(iDataReader["GTransferRequestID"].ToString()));
            if (iDataReader["GKalaID"] != DBNull.Value) tr.GKalaID = (new Guid(iDataReader["GKalaID"].ToString()));
            // Numeric values round-trip through text, so both ToString and Parse use the current
            // culture's number format.
            if (iDataReader["Quantityv1"] != DBNull.Value) tr.Quantityv1 = decimal.Parse(iDataReader["Quantityv1"].ToString());
            if (iDataReader["ApproveAmount"] != DBNull.Value) tr.ApproveAmount = decimal.Parse(iDataReader["ApproveAmount"].ToString());
            if (iDataReader["QualityCode"] != DBNull.Value) tr.QualityCode = byte.Parse(iDataReader["QualityCode"].ToString());

            tr.RadyabiNo = iDataReader["RadyabiNo"].ToString();
            tr.SefareshNo = iDataReader["SefareshNo"].ToString();

            tr.Code1 = iDataReader["Code1"].ToString();
            tr.Name1 = iDataReader["Name1"].ToString();
            tr.Code2 = iDataReader["Code2"].ToString();
            tr.Name2 = iDataReader["Name2"].ToString();
            tr.Code3 = iDataReader["Code3"].ToString();
            tr.Name3 = iDataReader["Name3"].ToString();
            tr.Code4 = iDataReader["Code4"].ToString();
            tr.Name4 = iDataReader["Name4"].ToString();
            tr.Code5 = iDataReader["Code5"].ToString();
            tr.Name5 = iDataReader["Name5"].ToString();
            tr.Code6 = iDataReader["Code6"].ToString();
            tr.Name6 = iDataReader["Name6"].ToString();
            tr.KalaDesc = iDataReader["KalaDesc"].ToString();
            tr.KalaDesc2 = iDataReader["KalaDesc2"].ToString();
            tr.KalaDesc3 = iDataReader["KalaDesc3"].ToString();
            tr.KalaDesc4 = iDataReader["KalaDesc4"].ToString();
            tr.KalaNo = iDataReader["KalaNo"].ToString();
            tr.KalaName = iDataReader["KalaName"].ToString();
            tr.vahed1 = iDataReader["vahed1"].ToString();

            if (iDataReader["GKalaSecUnitID"] != DBNull.Value) tr.GKalaSecUnitID = (new Guid(iDataReader["GKalaSecUnitID"].ToString()));
            tr.SecUnitName = iDataReader["SecUnitName"].ToString();
            if (iDataReader["SecUnitQuantity"] != DBNull.Value) tr.SecUnitQuantity = decimal.Parse(iDataReader["SecUnitQuantity"].ToString());

            if (iDataReader["GInvId"] != DBNull.Value) tr.GInvId = (new Guid(iDataReader["GInvId"].ToString()));
            tr.InvCode = iDataReader["InvCode"].ToString();
            tr.InvName = iDataReader["InvName"].ToString();

            if (iDataReader["GSaleRequestID"] != DBNull.Value) tr.GSaleRequestID = (new Guid(iDataReader["GSaleRequestID"].ToString()));
            tr.SaleRequestNo = iDataReader["SaleRequestNo"].ToString();
            // The column is SaleReqCustName while the property is SaleRequestCustName, so renaming
            // either side on its own breaks this mapping.
            tr.SaleRequestCustName = iDataReader["SaleReqCustName"].ToString();

            tr.TransferItemsDesc = iDataReader["TransferItemsDesc"].ToString();
            if (iDataReader["CenterProjectId1"] != DBNull.Value) tr.CenterProjectId1 = (new Guid(iDataReader["CenterProjectId1"].ToString()));
            tr.VcpCode1 = iDataReader["VcpCode1"].ToString();
            tr.VcpName1 = iDataReader["VcpName1"].ToString();

            if (iDataReader["CenterProjectId2"] != DBNull.Value) tr.CenterProjectId2 = (new Guid(iDataReader["CenterProjectId2"].ToString()));
            tr.VcpCode2 = iDataReader["VcpCode2"].ToString();
            tr.VcpName2 = iDataReader["VcpName2"].ToString();

            if (iDataReader["MasrafUnitId"] != DBNull.Value) tr.MasrafUnitId = (new Guid(iDataReader["MasrafUnitId"].ToString()));

            if (iDataReader["GBasisTransferID"] != DBNull.Value) tr.GBasisTransferID = (new Guid(iDataReader["GBasisTransferID"].ToString()));
            if (iDataReader["BasisTransferType"] != DBNull.Value) tr.BasisTransferType = int.Parse(iDataReader["BasisTransferType"].ToString());
            tr.BasisTransferCode = iDataReader["BasisTransferCode"].ToString();

            tr.MasrafUnitCode = iDataReader["MasrafUnitCode"].ToString();
            tr.MasrafUnitName = iDataReader["MasrafUnitName"].ToString();

            return tr;
        }

        /// <summary>
        /// Returns the new row's GTransferRequestItemID, read from the first column of the first
        /// row the procedure returns. The model's own GTransferRequestItemID is not sent, so the
        /// key comes from the database.
        /// </summary>
        public static Guid Insert(TransferRequestItemsModel Tri,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The caller's connection, transaction and database name are passed through unchanged.
            // CloseConnection is later given the same sqlTran, so all of these methods treat the
            // pair the same way.
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            command.CommandText = "usp_TransferRequestItemsInsert";
            command.CommandType = CommandType.StoredProcedure;

            command.Parameters.AddWithValue("@GTransferRequestID", Tri.GTransferRequestID);
            command.Parameters.AddWithValue("@BasisTransferType", Tri.BasisTransferType);
            command.Parameters.AddWithValue("@GBasisTransferID", Tri.GBasisTransferID);
            // BasisTransferCode is the only value replaced with an empty string when it is null.
            // The other string values are passed as they are.
            if (Tri.BasisTransferCode == null)
                command.Parameters.AddWithValue("@BasisTransferCode", "");
            else
                command.Parameters.AddWithValue("@BasisTransferCode", Tri.BasisTransferCode);
            command.Parameters.AddWithValue("@Quantityv1", Tri.Quantityv1);
            command.Parameters.AddWithValue("@ApproveAmount", Tri.ApproveAmount);
            command.Parameters.AddWithValue("@QualityCode", Tri.QualityCode);
            command.Parameters.AddWithValue("@GKalaSecUnitID", Tri.GKalaSecUnitID);
            command.Parameters.AddWithValue("@SecUnitQuantity", Tri.SecUnitQuantity);
            command.Parameters.AddWithValue("@RadyabiNo", Tri.RadyabiNo);
            command.Parameters.AddWithValue("@SefareshNo", Tri.SefareshNo);
            command.Parameters.AddWithValue("@GCompanyID", Tri.GCompanyID);

            command.Parameters.AddWithValue("@GKalaID", Tri.GKalaID);
            command.Parameters.AddWithValue("@GInvId", Tri.GInvId);
            command.Parameters.AddWithValue("@GSaleRequestID", Tri.GSaleRequestID);

            command.Parameters.AddWithValue("@CenterProjectId1", Tri.CenterProjectId1);
            command.Parameters.AddWithValue("@CenterProjectId2", Tri.CenterProjectId2);
            command.Parameters.AddWithValue("@MasrafUnitId", Tri.MasrafUnitId);

            command.Parameters.AddWithValue("@TransferItemsDesc", Tri.TransferItemsDesc);

            // If the procedure returns no row, ExecuteScalar gives null and Convert.ToString turns
            // it into an empty string. The Guid constructor then throws FormatException, so
            // CloseConnection on the next line is not reached.
            Guid gTransferRequestItemID = new Guid(Convert.ToString(command.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return gTransferRequestItemID;
        }

        public static List<TransferRequestItemsModel> SelectByGTransferRequestID(Guid gTransferRequestID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            command.CommandText = "usp_TransferRequestItemsSelectByGTransferRequestID";
            command.CommandType = CommandType.StoredProcedure;

            command.Parameters.AddWithValue("@GTransferRequestID", gTransferRequestID);
            // An open SqlDataReader keeps its connection busy. For that reason the reader is
            // closed at the end of the loop, before the connection is passed to CloseConnection.
            IDataReader iDataReader = command.ExecuteReader();
            // A request with no items yields an empty list, never null.
            List<TransferRequestItemsModel> trList = new List<TransferRequestItemsModel>();
            while (iDataReader.Read())
                trList.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return trList;
        }

        /// <summary>
        /// Returns the raw scalar with no conversion. It is null when the procedure returns no rows
        /// and DBNull.Value when the first column is NULL; otherwise it is that column's value.
        /// Callers must test for both cases before casting.
        /// </summary>
        public static object SelectByGKalaIDTop(Guid GKalaID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            command.CommandText = "usp_TransferRequestItemsSelectByGKalaIDTop";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@GKalaID", GKalaID);

            // Only the first column of the first row is read, and any further rows or columns the
            // procedure returns are ignored.
            object x = command.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return x;
        }

        public static void DeleteByGTransferRequestID(Guid gTransferRequestID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            command.CommandText = "usp_TransferRequestItemsDeleteByGTransferRequestID";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@GTransferRequestID", gTransferRequestID);

            // The affected row count is discarded, so the method gives no sign of how many item
            // rows, if any, were removed for the request.
            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }
    }
}
