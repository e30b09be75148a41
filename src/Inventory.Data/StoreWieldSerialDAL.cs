/*
 * Reads, inserts and deletes rows of the StoreWieldSerial table, mapping each row to a
 * StoreWieldSerialModel. Every method gets its command from DpaConnectionManager.ConfigureCommand
 * and ends with CloseConnection. With a transaction argument the caller's connection stays open
 * for further work; without one it is closed after the call. The read methods copy each row
 * through ConvertDataRowToObject and close the reader before the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Inventory.Entity;
using System.Data.SqlClient;

namespace Inventory.Data
{
	public sealed class StoreWieldSerialDAL
	{
		#region Static Methods

		/// <summary>
		/// StoreWieldSerialID has no DBNull check, so a null there makes int.Parse throw. Other
		/// null columns leave the model's defaults, and a null SerialNo becomes an empty string
		/// through DBNull.ToString.
		/// </summary>
		private static StoreWieldSerialModel ConvertDataRowToObject(IDataReader iDataReader)
		{
			StoreWieldSerialModel StoreWieldSerialModel = new StoreWieldSerialModel();

			StoreWieldSerialModel.StoreWieldSerialID = int.Parse(((IDataRecord)iDataReader)["StoreWieldSerialID"].ToString());

			if (((IDataRecord)iDataReader)["GStoreWieldDetailKalaID"] != DBNull.Value)
				StoreWieldSerialModel.GStoreWieldDetailKalaID = new Guid(((IDataRecord)iDataReader)["GStoreWieldDetailKalaID"].ToString());

			if (((IDataRecord)iDataReader)["GStoreWieldID"] != DBNull.Value)
				StoreWieldSerialModel.GStoreWieldID = new Guid(((IDataRecord)iDataReader)["GStoreWieldID"].ToString());

			if (((IDataRecord)iDataReader)["GStoreWieldSerialID"] != DBNull.Value)
				StoreWieldSerialModel.GStoreWieldSerialID = new Guid(((IDataRecord)iDataReader)["GStoreWieldSerialID"].ToString());

			StoreWieldSerialModel.SerialNo = ((IDataRecord)iDataReader)["SerialNo"].ToString();

			if (((IDataRecord)iDataReader)["Quantity"] != DBNull.Value)
				StoreWieldSerialModel.Quantity = decimal.Parse(((IDataRecord)iDataReader)["Quantity"].ToString());

			return StoreWieldSerialModel;
		}

		/// <summary>
		/// Neither StoreWieldSerialID nor GStoreWieldSerialID is sent, so the table must supply or
		/// allow them. Parameters bind by name, so their order may differ from the column list.
		/// </summary>
		public static void Insert(StoreWieldSerialModel StoreWieldSerial, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = @"INSERT INTO StoreWieldSerial (GStoreWieldDetailKalaID, GStoreWieldID, SerialNo, Quantity)
                	VALUES (@GStoreWieldDetailKalaID, @GStoreWieldID, @SerialNo, @Quantity)";

			cmd.Parameters.AddWithValue("@GStoreWieldID", StoreWieldSerial.GStoreWieldID);
			cmd.Parameters.AddWithValue("@GStoreWieldDetailKalaID", StoreWieldSerial.GStoreWieldDetailKalaID);
			cmd.Parameters.AddWithValue("@Quantity", StoreWieldSerial.Quantity);
			cmd.Parameters.AddWithValue("@SerialNo", StoreWieldSerial.SerialNo);

			cmd.ExecuteNonQuery();
			DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}
		public static List<StoreWieldSerialModel> SelectByGStoreWieldDetailKalaID(Guid GStoreWieldDetailKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = @"SELECT * FROM StoreWieldSerial WHERE GStoreWieldDetailKalaID = @GStoreWieldDetailKalaID";
			cmd.Parameters.AddWithValue("@GStoreWieldDetailKalaID", GStoreWieldDetailKalaID);

			// The reader is read to the end and closed before CloseConnection. Under a transaction
			// the next call reuses this connection, and a reader still open on it would make that
			// call's command fail.
			IDataReader iDataReader = cmd.ExecuteReader();
			List<StoreWieldSerialModel> lstStoreWieldSerialModel = new List<StoreWieldSerialModel>();

			while (iDataReader.Read())
				lstStoreWieldSerialModel.Add(ConvertDataRowToObject(iDataReader));

			iDataReader.Close();
			DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			return lstStoreWieldSerialModel;
		}

		/// <summary>
		/// Returns every row of the table with no filter; an empty table gives an empty list, not
		/// null.
		/// </summary>
		public static List<StoreWieldSerialModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = @"SELECT * FROM StoreWieldSerial";

			IDataReader iDataReader = cmd.ExecuteReader();
			List<StoreWieldSerialModel> lstStoreWieldSerialModel = new List<StoreWieldSerialModel>();

			while (iDataReader.Read())
				lstStoreWieldSerialModel.Add(ConvertDataRowToObject(iDataReader));

			iDataReader.Close();
			DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			return lstStoreWieldSerialModel;
		}

		/// <summary>
		/// Removes all serial rows for one detail item. No match is not an error; ExecuteNonQuery
		/// simply affects zero rows.
		/// </summary>
		public static void DeleteByGStoreWieldDetailKalaID(Guid GStoreWieldDetailKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = @"DELETE FROM StoreWieldSerial WHERE GStoreWieldDetailKalaID = @GStoreWieldDetailKalaID";
			cmd.Parameters.AddWithValue("@GStoreWieldDetailKalaID", GStoreWieldDetailKalaID);

			cmd.ExecuteNonQuery();
			DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}

		/// <summary>
		/// Keyed on GStoreWieldID instead, so it clears every row carrying that id, across all of
		/// its GStoreWieldDetailKalaID values.
		/// </summary>
		public static void DeleteByGStoreWieldID(Guid GStoreWieldID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = @"DELETE FROM StoreWieldSerial WHERE GStoreWieldID = @GStoreWieldID";
			cmd.Parameters.AddWithValue("@GStoreWieldID", GStoreWieldID);

			cmd.ExecuteNonQuery();
			DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}

		/// <summary>
		/// Lists all serials sharing one GStoreWieldID, which may span several
		/// GStoreWieldDetailKalaID values. The list is empty when nothing matches.
		/// </summary>
		public static List<StoreWieldSerialModel> SelectByGStoreWieldID(Guid GStoreWieldID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = @"SELECT * FROM StoreWieldSerial WHERE GStoreWieldID = @GStoreWieldID";
			cmd.Parameters.AddWithValue("@GStoreWieldID", GStoreWieldID);

			IDataReader iDataReader = cmd.ExecuteReader();
			List<StoreWieldSerialModel> lstStoreWieldSerialModel = new List<StoreWieldSerialModel>();

			while (iDataReader.Read())
				lstStoreWieldSerialModel.Add(ConvertDataRowToObject(iDataReader));

			iDataReader.Close();
			DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			return lstStoreWieldSerialModel;
		}
		#endregion
	}
}
