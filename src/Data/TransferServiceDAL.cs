/*
 * Stores and loads the service lines of a transfer, each holding a service, quantity, unit price,
 * Description, and credit and debit account and sub-detail ids. Insert and DeleteByTransferId work
 * on the TransferService table directly with inline SQL. SelectAllByTransferId reads
 * View_TransferService, whose rows also carry the codes and names that ConvertDataRowToObject
 * fills in. As in Attribute2KalaGroupDAL, each method configures its command from sqlcon, sqlTran
 * and DatabaseName and hands the connection to CloseConnection before returning.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;


namespace Inventory.Data
{
    /// <summary>
    /// Holds no fields; calls are independent apart from a connection or transaction the caller
    /// supplies.
    /// </summary>
    public sealed class TransferServiceDAL
    {
        /// <summary>
        /// Maps one View_TransferService row. Insert never writes the code and name columns, so
        /// they are filled only from the view. Nullable ids, UnitPrice and Quantity are skipped on
        /// DBNull, leaving those properties unassigned, while every code, name and Description
        /// becomes an empty string when NULL.
        /// </summary>
        private static TransferServiceModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            TransferServiceModel TransferServiceModel = new TransferServiceModel();
            if (iDataReader["TransferServiceId"] != DBNull.Value) TransferServiceModel.TransferServiceId = int.Parse(iDataReader["TransferServiceId"].ToString());
            if (iDataReader["GTransferServiceId"] != DBNull.Value) TransferServiceModel.GTransferServiceId = new Guid(iDataReader["GTransferServiceID"].ToString());
            if (iDataReader["GTransferId"] != DBNull.Value) TransferServiceModel.GTransferId = new Guid(iDataReader["GTransferID"].ToString());
            if (iDataReader["GServiceId"] != DBNull.Value) TransferServiceModel.GServiceId = new Guid(iDataReader["GServiceId"].ToString());
            TransferServiceModel.ServiceCode = iDataReader["ServiceCode"].ToString();
            TransferServiceModel.ServiceName = iDataReader["ServiceName"].ToString();
            // Amounts are converted to strings and back with decimal.Parse, both in the current
            // culture, so the decimal separator written matches the one parsed.
            if (iDataReader["UnitPrice"] != DBNull.Value) TransferServiceModel.UnitPrice = decimal.Parse(iDataReader["UnitPrice"].ToString());
            if (iDataReader["Quantity"] != DBNull.Value) TransferServiceModel.Quantity = decimal.Parse(iDataReader["Quantity"].ToString());
            TransferServiceModel.Description = iDataReader["Description"].ToString();
            if (iDataReader["GCreditAccID"] != DBNull.Value) TransferServiceModel.GCreditAccID = new Guid(iDataReader["GCreditAccID"].ToString());
            TransferServiceModel.CreditAccCode = iDataReader["CreditAccCode"].ToString();
            TransferServiceModel.CreditAccName = iDataReader["CreditAccName"].ToString();
            if (iDataReader["GPeymankarID"] != DBNull.Value) TransferServiceModel.GPeymankarID = new Guid(iDataReader["GPeymankarID"].ToString());
            TransferServiceModel.PeymankarNo = iDataReader["PeymankarNo"].ToString();
            TransferServiceModel.PeymankarName = iDataReader["PeymankarName"].ToString();
            if (iDataReader["GCreditSubDetailID5"] != DBNull.Value) TransferServiceModel.GCreditSubDetailID5 = new Guid(iDataReader["GCreditSubDetailID5"].ToString());
            TransferServiceModel.CreditSubDetailCode5 = iDataReader["CreditSubDetailCode5"].ToString();
            TransferServiceModel.CreditSubDetailName5 = iDataReader["CreditSubDetailName5"].ToString();
            if (iDataReader["GCreditSubDetailID6"] != DBNull.Value) TransferServiceModel.GCreditSubDetailID6 = new Guid(iDataReader["GCreditSubDetailID6"].ToString());
            TransferServiceModel.CreditSubDetailCode6 = iDataReader["CreditSubDetailCode6"].ToString();
            TransferServiceModel.CreditSubDetailName6 = iDataReader["CreditSubDetailName6"].ToString();
            if (iDataReader["GDebitAccID"] != DBNull.Value) TransferServiceModel.GDebitAccID = new Guid(iDataReader["GDebitAccID"].ToString());
            TransferServiceModel.DebitAccCode = iDataReader["DebitAccCode"].ToString();
            TransferServiceModel.DebitAccName = iDataReader["DebitAccName"].ToString();
            if (iDataReader["GDebitSubDetailID"] != DBNull.Value) TransferServiceModel.GDebitSubDetailID = new Guid(iDataReader["GDebitSubDetailID"].ToString());
            TransferServiceModel.DebitSubDetailCode = iDataReader["DebitSubDetailCode"].ToString();
            TransferServiceModel.DebitSubDetailName = iDataReader["DebitSubDetailName"].ToString();
            if (iDataReader["GDebitSubDetailID5"] != DBNull.Value) TransferServiceModel.GDebitSubDetailID5 = new Guid(iDataReader["GDebitSubDetailID5"].ToString());
            TransferServiceModel.DebitSubDetailCode5 = iDataReader["DebitSubDetailCode5"].ToString();
            TransferServiceModel.DebitSubDetailName5 = iDataReader["DebitSubDetailName5"].ToString();
            if (iDataReader["GDebitSubDetailID6"] != DBNull.Value) TransferServiceModel.GDebitSubDetailID6 = new Guid(iDataReader["GDebitSubDetailID6"].ToString());
            TransferServiceModel.DebitSubDetailCode6 = iDataReader["DebitSubDetailCode6"].ToString();
            TransferServiceModel.DebitSubDetailName6 = iDataReader["DebitSubDetailName6"].ToString();

            return TransferServiceModel;
        }

        /// <summary>
        /// Inserts one line from the model's ids, amounts, Description and GCompanyID. The model's
        /// code and name properties are ignored. Neither TransferServiceId nor GTransferServiceId
        /// is written or read back, so the caller does not learn the new row's identifiers.
        /// </summary>
        public static void Insert(TransferServiceModel TransferService, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"INSERT INTO TransferService (GServiceId, Quantity, UnitPrice, GCompanyID, GTransferId, Description, GCreditAccID, GPeymankarID, 
    GCreditSubDetailID5, GCreditSubDetailID6, GDebitAccID, GDebitSubDetailID, GDebitSubDetailID5, GDebitSubDetailID6)
VALUES (@GServiceId, @Quantity, @UnitPrice, @GCompanyID, @GTransferId, @Description, @GCreditAccID, @GPeymankarID, 
    @GCreditSubDetailID5, @GCreditSubDetailID6, @GDebitAccID, @GDebitSubDetailID, @GDebitSubDetailID5, @GDebitSubDetailID6)";

            cmd.Parameters.AddWithValue("@GTransferId", TransferService.GTransferId);
            cmd.Parameters.AddWithValue("@Description", TransferService.Description);
            cmd.Parameters.AddWithValue("@GServiceId", TransferService.GServiceId);
            cmd.Parameters.AddWithValue("@Quantity", TransferService.Quantity);
            cmd.Parameters.AddWithValue("@UnitPrice", TransferService.UnitPrice);
            cmd.Parameters.AddWithValue("@GCreditAccID", TransferService.GCreditAccID);
            cmd.Parameters.AddWithValue("@GPeymankarID", TransferService.GPeymankarID);
            cmd.Parameters.AddWithValue("@GCreditSubDetailID5", TransferService.GCreditSubDetailID5);
            cmd.Parameters.AddWithValue("@GCreditSubDetailID6", TransferService.GCreditSubDetailID6);
            cmd.Parameters.AddWithValue("@GDebitAccID", TransferService.GDebitAccID);
            cmd.Parameters.AddWithValue("@GDebitSubDetailID", TransferService.GDebitSubDetailID);
            cmd.Parameters.AddWithValue("@GDebitSubDetailID5", TransferService.GDebitSubDetailID5);
            cmd.Parameters.AddWithValue("@GDebitSubDetailID6", TransferService.GDebitSubDetailID6);
            cmd.Parameters.AddWithValue("@GCompanyID", TransferService.GCompanyID);

            cmd.ExecuteNonQuery().ToString();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Removes every service line of one transfer; a transfer with no lines is not an error.
        /// </summary>
        public static void DeleteByTransferId(Guid GTransferId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "DELETE FROM TransferService WHERE GTransferID = @GTransferID";
            cmd.Parameters.AddWithValue("@GTransferID", GTransferId);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Returns the transfer's lines from the view with no ORDER BY, so their order is whatever
        /// SQL Server returns. An unknown transfer id gives an empty list.
        /// </summary>
        public static List<TransferServiceModel> SelectAllByTransferId(Guid GTransferId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "SELECT * FROM View_TransferService WHERE GTransferID = @GTransferID";
            cmd.Parameters.AddWithValue("@GTransferId", GTransferId); 

            IDataReader iDataReader = cmd.ExecuteReader();

            List<TransferServiceModel> TransferServicesModel = new List<TransferServiceModel>();
            // The using block disposes the reader when the loop finishes, or if mapping throws,
            // before the connection is handed to CloseConnection.
            using (iDataReader)
            while (iDataReader.Read())
            {
                TransferServicesModel.Add(ConvertDataRowToObject(iDataReader));
            }
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return TransferServicesModel;
        }

    }
}
