/*
 * Stores and lists the detail rows of transfers, each tying a receipt stock item to scale numbers
 * and weights. Inserts write only TransfersDetail columns. The two list queries also join
 * tblReceiptStockItem and tblKala, so each model carries item name, number, unit, quality and
 * quantity. One query merges a transfer's saved details with the receipt's unassigned items; the
 * other lists every item of a receipt with a generated row number. Every call goes through
 * ConfigureCommand and CloseConnection, so a passed transaction keeps the caller's connection
 * open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
	public sealed class TransfersDetailDAL
	{

		#region Static Methods

		/// <summary>
		/// Expects every column that SelectAll and SelectNew produce, and a reader missing any of
		/// them makes the indexer throw. Null detail columns, as on items with no transfer detail
		/// yet, leave model defaults, and null text columns become empty strings.
		/// </summary>
		private static TransfersDetailModel ConvertDataRowToObject(IDataReader iDataReader)
		{
			TransfersDetailModel TransfersDetailModel = new TransfersDetailModel();
			if (((IDataRecord)iDataReader)["TransfersDetailID"] != DBNull.Value)
				TransfersDetailModel.TransfersDetailID = int.Parse(((IDataRecord)iDataReader)["TransfersDetailID"].ToString());

			if (((IDataRecord)iDataReader)["GReceiptStockItemID"] != DBNull.Value)
				TransfersDetailModel.GReceiptStockItemID = new Guid(((IDataRecord)iDataReader)["GReceiptStockItemID"].ToString());

			if (((IDataRecord)iDataReader)["GTransfersDetailID"] != DBNull.Value)
				TransfersDetailModel.GTransfersDetailID = new Guid(((IDataRecord)iDataReader)["GTransfersDetailID"].ToString());

			if (((IDataRecord)iDataReader)["GTransfersID"] != DBNull.Value)
				TransfersDetailModel.GTransfersID = new Guid(((IDataRecord)iDataReader)["GTransfersID"].ToString());

			TransfersDetailModel.FreeScaleNo = ((IDataRecord)iDataReader)["FreeScaleNo"].ToString();

			TransfersDetailModel.FullScaleNo = ((IDataRecord)iDataReader)["FullScaleNo"].ToString();

			TransfersDetailModel.KalaName = ((IDataRecord)iDataReader)["KalaName"].ToString();

			TransfersDetailModel.KalaNo = ((IDataRecord)iDataReader)["KalaNo"].ToString();

			// The queries return this column as vahed1. The lookup still finds it because the data
			// reader falls back to a case-insensitive name match.
			TransfersDetailModel.Vahed1 = ((IDataRecord)iDataReader)["Vahed1"].ToString();

			if (((IDataRecord)iDataReader)["Quantityv1"] != DBNull.Value)
				TransfersDetailModel.Quantityv1 = decimal.Parse(((IDataRecord)iDataReader)["Quantityv1"].ToString());


			if (((IDataRecord)iDataReader)["FreeScaleWeith"] != DBNull.Value)
				TransfersDetailModel.FreeScaleWeith = decimal.Parse(((IDataRecord)iDataReader)["FreeScaleWeith"].ToString());


			if (((IDataRecord)iDataReader)["FullScaleWeith"] != DBNull.Value)
				TransfersDetailModel.FullScaleWeith = decimal.Parse(((IDataRecord)iDataReader)["FullScaleWeith"].ToString());


			// byte.Parse accepts only 0 to 255, so a QualityCode outside that range throws an
			// OverflowException.
			if (((IDataRecord)iDataReader)["QualityCode"] != DBNull.Value)
				TransfersDetailModel.QualityCode = byte.Parse(((IDataRecord)iDataReader)["QualityCode"].ToString());


			if (((IDataRecord)iDataReader)["RowNo"] != DBNull.Value)
				TransfersDetailModel.RowNo = int.Parse(((IDataRecord)iDataReader)["RowNo"].ToString());


			if (((IDataRecord)iDataReader)["OwnCompanyScale"] != DBNull.Value)
				TransfersDetailModel.OwnCompanyScale = decimal.Parse(((IDataRecord)iDataReader)["OwnCompanyScale"].ToString());

			return TransfersDetailModel;
		}

		/// <summary>
		/// Only TransfersDetail columns are written; item name, number, unit, quality and quantity
		/// come from joins when reading. TransfersDetailID and GTransfersDetailID are not sent.
		/// </summary>
		public static void Insert(TransfersDetailModel TransfersDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = @"INSERT INTO TransfersDetail (FreeScaleNo, FreeScaleWeith, FullScaleNo, FullScaleWeith, GReceiptStockItemID, GTransfersID, OwnCompanyScale, RowNo) 
                                VALUES (@FreeScaleNo, @FreeScaleWeith, @FullScaleNo, @FullScaleWeith, @GReceiptStockItemID, @GTransfersID, @OwnCompanyScale, @RowNo)";

			cmd.Parameters.AddWithValue("@FreeScaleNo", TransfersDetail.FreeScaleNo);
			cmd.Parameters.AddWithValue("@FreeScaleWeith", TransfersDetail.FreeScaleWeith);
			cmd.Parameters.AddWithValue("@FullScaleNo", TransfersDetail.FullScaleNo);
			cmd.Parameters.AddWithValue("@FullScaleWeith", TransfersDetail.FullScaleWeith);
			cmd.Parameters.AddWithValue("@GReceiptStockItemID", TransfersDetail.GReceiptStockItemID);
			cmd.Parameters.AddWithValue("@GTransfersID", TransfersDetail.GTransfersID);
			cmd.Parameters.AddWithValue("@OwnCompanyScale", TransfersDetail.OwnCompanyScale);
			cmd.Parameters.AddWithValue("@RowNo", TransfersDetail.RowNo);

			cmd.ExecuteNonQuery();
			DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}


		public static List<TransfersDetailModel> SelectAll(Guid GTransfersID, Guid GReceiptStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			// The right outer join keeps every receipt stock item, and the inner join to tblKala
			// then drops items without a matching tblKala row. The WHERE keeps details saved under
			// this transfer, plus the receipt's items with no detail at all. Items whose detail
			// belongs to another transfer are excluded. For example, three items with two saved
			// under this transfer yield two rows by the first condition and one by the second.
			// ISNULL supplies the item id for that unsaved row, whose detail fields are null.
			cmd.CommandText = @"SELECT dbo.TransfersDetail.TransfersDetailID, dbo.TransfersDetail.GTransfersDetailID, dbo.TransfersDetail.RowNo, dbo.TransfersDetail.GTransfersID, 
    ISNULL(dbo.TransfersDetail.GReceiptStockItemID, dbo.tblReceiptStockItem.GReceiptStockItemID) AS GReceiptStockItemID, dbo.TransfersDetail.FreeScaleNo, dbo.TransfersDetail.FreeScaleWeith, 
    dbo.TransfersDetail.FullScaleNo, dbo.TransfersDetail.FullScaleWeith, dbo.TransfersDetail.OwnCompanyScale, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.vahed1, 
    dbo.tblReceiptStockItem.QualityCode, dbo.tblReceiptStockItem.Quantityv1
FROM  dbo.TransfersDetail Right OUTER JOIN dbo.tblReceiptStockItem ON dbo.TransfersDetail.GReceiptStockItemID = dbo.tblReceiptStockItem.GReceiptStockItemID INNER JOIN
      dbo.tblKala ON dbo.tblReceiptStockItem.GKalaID = dbo.tblKala.GKalaID
WHERE dbo.TransfersDetail.GTransfersID = @GTransfersID OR 
	  (dbo.TransfersDetail.GTransfersID IS NULL AND dbo.tblReceiptStockItem.GReceiptStockID = @GReceiptStockID)";
			cmd.Parameters.AddWithValue("@GTransfersID", GTransfersID);
			cmd.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);

			List<TransfersDetailModel> lstTransfersDetail = new List<TransfersDetailModel>();
			IDataReader iDataReader = cmd.ExecuteReader();
			while (iDataReader.Read())
				lstTransfersDetail.Add(ConvertDataRowToObject(iDataReader));

			iDataReader.Close();
			DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			return lstTransfersDetail;

		}

		/// <summary>
		/// Removes all details of one transfer; zero matching rows is not an error.
		/// </summary>
		public static void Delete(Guid GTransfersID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = @"DELETE FROM dbo.TransfersDetail WHERE GTransfersID = @GTransfersID";
			cmd.Parameters.AddWithValue("@GTransfersID", GTransfersID);
			cmd.ExecuteNonQuery();
			DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}

		/// <summary>
		/// Clears the details of every transfer whose Transfers row points to this receipt stock,
		/// not just one transfer.
		/// </summary>
		public static void DeleteByGReceiptStockID(Guid GReceiptStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = @"DELETE FROM dbo.TransfersDetail WHERE GTransfersID IN (SELECT GTransfersID FROM Transfers WHERE GReceiptStockID = @GReceiptStockID)";
			cmd.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);
			cmd.ExecuteNonQuery();
			DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}

		public static List<TransfersDetailModel> SelectNew(Guid GReceiptStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			// RowNo here is computed as 1 to n in ReceiptStockItemID order, replacing any stored
			// RowNo. The left join keeps every item of the receipt whatever its transfer. An item
			// with detail rows in several transfers appears once per detail row.
			cmd.CommandText = @"SELECT ROW_NUMBER() OVER (ORDER BY ReceiptStockItemID) AS RowNo, dbo.TransfersDetail.TransfersDetailID, dbo.TransfersDetail.GTransfersDetailID, dbo.TransfersDetail.GTransfersID, dbo.TransfersDetail.FreeScaleNo, 
       dbo.TransfersDetail.FreeScaleWeith, dbo.TransfersDetail.FullScaleNo, dbo.TransfersDetail.FullScaleWeith, dbo.TransfersDetail.OwnCompanyScale, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, 
       dbo.tblKala.vahed1, dbo.tblReceiptStockItem.QualityCode, dbo.tblReceiptStockItem.Quantityv1, dbo.tblReceiptStockItem.GReceiptStockItemID
FROM   dbo.tblKala INNER JOIN dbo.tblReceiptStockItem ON dbo.tblKala.GKalaID = dbo.tblReceiptStockItem.GKalaID LEFT OUTER JOIN
       dbo.TransfersDetail ON dbo.tblReceiptStockItem.GReceiptStockItemID = dbo.TransfersDetail.GReceiptStockItemID
WHERE  (dbo.tblReceiptStockItem.GReceiptStockID = @GReceiptStockID)";
			cmd.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);

			List<TransfersDetailModel> lstTransfersDetail = new List<TransfersDetailModel>();
			IDataReader iDataReader = cmd.ExecuteReader();
			while (iDataReader.Read())
				lstTransfersDetail.Add(ConvertDataRowToObject(iDataReader));

			iDataReader.Close();
			DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			return lstTransfersDetail;

		}
		#endregion

	}
}
