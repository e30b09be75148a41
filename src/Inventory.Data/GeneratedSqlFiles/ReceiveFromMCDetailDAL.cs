/*
 * Maps receive-from-MC detail lines between SQL Server and ReceiveFromMCDetailModel; each line
 * points to its header through GReceiveFromMCID. Every public method gets a command from
 * DorsanexConnectionManager.ConfigureCommand using the optional connection, transaction and
 * database name. It runs one stored procedure and then hands the command's connection and the same
 * transaction to CloseConnection. The single-row and list reads share ConvertDataRowToObject. The
 * header-scoped methods (list, top value, bulk delete) take the parent key instead of a line key.
 * Write methods send the default Guid as SQL NULL.
 */
#region using
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;
using DORSANEX.CommonLibrary;
#endregion

namespace Inventory.Data
{
	public  sealed  class  ReceiveFromMCDetailDAL
	{
		#region private Methods
		/// <summary>
		/// The private constructor stops instances from being created; every member is static.
		/// </summary>
		private ReceiveFromMCDetailDAL()
		{
		}

		/// <summary>
		/// Fills a model from the current row, which the caller has already advanced with Read.
		/// Nullable typed columns are assigned only when not DBNull, while text columns always are,
		/// turning NULL into an empty string. Insert and Update never send InvName, kalaName,
		/// kalaNo, SecunitName or Vahed1, so these come only from the select procedures' result
		/// sets. If one of them is missing, the SqlDataReader indexer throws
		/// IndexOutOfRangeException.
		/// </summary>
		private static ReceiveFromMCDetailModel ConvertDataRowToObject(IDataReader iDataReader)
		{
			ReceiveFromMCDetailModel mReceiveFromMCDetailModel = new ReceiveFromMCDetailModel();

			if (iDataReader["ReceiveFromMCDetailID"] != System.DBNull.Value)
			mReceiveFromMCDetailModel.ReceiveFromMCDetailID = int.Parse(iDataReader["ReceiveFromMCDetailID"].ToString());


			if (iDataReader["GReceiveFromMCDetailID"] != System.DBNull.Value)
			mReceiveFromMCDetailModel.GReceiveFromMCDetailID = new Guid(iDataReader["GReceiveFromMCDetailID"].ToString());


			if (iDataReader["GReceiveFromMCID"] != System.DBNull.Value)
			mReceiveFromMCDetailModel.GReceiveFromMCID = new Guid(iDataReader["GReceiveFromMCID"].ToString());


			if (iDataReader["GInvID"] != System.DBNull.Value)
			mReceiveFromMCDetailModel.GInvID = new Guid(iDataReader["GInvID"].ToString());


			mReceiveFromMCDetailModel.InvName = iDataReader["InvName"].ToString();


			if (iDataReader["GkalaID"] != System.DBNull.Value)
			mReceiveFromMCDetailModel.GkalaID = new Guid(iDataReader["GkalaID"].ToString());


			mReceiveFromMCDetailModel.kalaName = iDataReader["kalaName"].ToString();


			mReceiveFromMCDetailModel.kalaNo = iDataReader["kalaNo"].ToString();


			// The column is named Quntity here and in the @Quntity parameters below. Renaming it
			// means changing the reader, both parameter lists and the procedures together.
			if (iDataReader["Quntity"] != System.DBNull.Value)
			mReceiveFromMCDetailModel.Quntity = decimal.Parse(iDataReader["Quntity"].ToString());


			if (iDataReader["GSecKalaUnitID"] != System.DBNull.Value)
			mReceiveFromMCDetailModel.GSecKalaUnitID = new Guid(iDataReader["GSecKalaUnitID"].ToString());


			mReceiveFromMCDetailModel.SecunitName = iDataReader["SecunitName"].ToString();


			if (iDataReader["SecQuantity"] != System.DBNull.Value)
			mReceiveFromMCDetailModel.SecQuantity = decimal.Parse(iDataReader["SecQuantity"].ToString());


			mReceiveFromMCDetailModel.SefareshNo = iDataReader["SefareshNo"].ToString();


			mReceiveFromMCDetailModel.RadyabiNo = iDataReader["RadyabiNo"].ToString();


			mReceiveFromMCDetailModel.Vahed1 = iDataReader["Vahed1"].ToString();

			return mReceiveFromMCDetailModel;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Inserts one detail line and returns the GUID the procedure yields as its scalar result;
		/// the line's own keys are not sent. An empty GReceiveFromMCID is sent as NULL. Insert the
		/// header first and copy the key returned by ReceiveFromMCDAL.Insert into GReceiveFromMCID.
		/// </summary>
		public static Guid Insert(ReceiveFromMCDetailModel ReceiveFrommcdetailModel, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			sqlCmd.CommandText = "usp_ReceiveFromMCDetailInsert";
			sqlCmd.CommandType = CommandType.StoredProcedure;

			if (ReceiveFrommcdetailModel.GReceiveFromMCID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCID", ReceiveFrommcdetailModel.GReceiveFromMCID);
				

			if (ReceiveFrommcdetailModel.GInvID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GInvID", ReceiveFrommcdetailModel.GInvID);
				

			if (ReceiveFrommcdetailModel.GkalaID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GkalaID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GkalaID", ReceiveFrommcdetailModel.GkalaID);
				
			sqlCmd.Parameters.AddWithValue("@Quntity", ReceiveFrommcdetailModel.Quntity);


			if (ReceiveFrommcdetailModel.GSecKalaUnitID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GSecKalaUnitID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GSecKalaUnitID", ReceiveFrommcdetailModel.GSecKalaUnitID);
				
			sqlCmd.Parameters.AddWithValue("@SecQuantity", ReceiveFrommcdetailModel.SecQuantity);


			sqlCmd.Parameters.AddWithValue("@SefareshNo", ReceiveFrommcdetailModel.SefareshNo);


			sqlCmd.Parameters.AddWithValue("@RadyabiNo", ReceiveFrommcdetailModel.RadyabiNo);

			// If no row comes back, Convert.ToString returns an empty string and the Guid
			// constructor then throws FormatException.
			Guid gReceiveFromMCDetailID = new Guid(Convert.ToString(sqlCmd.ExecuteScalar()));
			DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

			return gReceiveFromMCDetailID;
		}

		/// <summary>
		/// Returns one line by its GUID, or null when no row comes back; only the first row is
		/// mapped.
		/// </summary>
		public static ReceiveFromMCDetailModel Select(Guid gReceiveFromMCDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{

			ReceiveFromMCDetailModel ReceiveFrommcdetailModel = null;

						SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			sqlCmd.CommandText = "usp_ReceiveFromMCDetailSelect";
			sqlCmd.CommandType = CommandType.StoredProcedure;

			if (gReceiveFromMCDetailID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCDetailID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCDetailID", gReceiveFromMCDetailID);
				
			IDataReader iDataReader = sqlCmd.ExecuteReader();

			if (iDataReader.Read())
			ReceiveFrommcdetailModel = ConvertDataRowToObject(iDataReader);
			// Closing the reader before handing back the connection matters when the caller keeps
			// that connection, which cannot run another command while a reader is open unless MARS
			// is on.
			iDataReader.Close();

			DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

			return ReceiveFrommcdetailModel;
		}


		/// <summary>
		/// Returns all lines of one header in the order the procedure gives them, or an empty list.
		/// Passing the default Guid sends NULL, and the procedure decides what that matches.
		/// </summary>
		public static List<ReceiveFromMCDetailModel> SelectByGReceiveFromMCID(Guid gReceiveFromMCID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{

			List<ReceiveFromMCDetailModel> receiveFrommcdetailModelList = new List<ReceiveFromMCDetailModel>();

						SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			sqlCmd.CommandText = "usp_ReceiveFromMCDetailSelectByGReceiveFromMCID";
			sqlCmd.CommandType = CommandType.StoredProcedure;

			if (gReceiveFromMCID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCID", gReceiveFromMCID);
				
			IDataReader iDataReader = sqlCmd.ExecuteReader();

			while (iDataReader.Read())
			receiveFrommcdetailModelList.Add(ConvertDataRowToObject(iDataReader));
			iDataReader.Close();

			DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

			return receiveFrommcdetailModelList;
		}


		/// <summary>
		/// Returns the raw first column of the first row the procedure yields for this header. The
		/// result is null when there is no row and DBNull.Value when that cell is NULL, so callers
		/// must test both before casting.
		/// </summary>
		public static  object SelectByGReceiveFromMCIDTop(Guid gReceiveFromMCID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{

						SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			sqlCmd.CommandText = "usp_ReceiveFromMCDetailSelectByGReceiveFromMCIDTop";
			sqlCmd.CommandType = CommandType.StoredProcedure;

			if (gReceiveFromMCID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCID", gReceiveFromMCID);
				
			object result = sqlCmd.ExecuteScalar();

			DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
			return result;
		}
		/// <summary>
		/// Reads the detail lines of all headers at once. The list is empty, not null, when there
		/// are none.
		/// </summary>
		public static List<ReceiveFromMCDetailModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{

			List<ReceiveFromMCDetailModel> receiveFrommcdetailModelList = new List<ReceiveFromMCDetailModel>();

						SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			sqlCmd.CommandText = "usp_ReceiveFromMCDetailSelectAll";
			sqlCmd.CommandType = CommandType.StoredProcedure;

			IDataReader iDataReader = sqlCmd.ExecuteReader();

			while (iDataReader.Read())
			receiveFrommcdetailModelList.Add(ConvertDataRowToObject(iDataReader));
			iDataReader.Close();

			DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

			return receiveFrommcdetailModelList;
		}

		/// <summary>
		/// Sends the integer ReceiveFromMCDetailID, the line GUID and the parent key. The model
		/// should therefore come from Select or SelectByGReceiveFromMCID rather than be built
		/// fresh, and an empty GReceiveFromMCID is sent as NULL.
		/// </summary>
		public static void Update(ReceiveFromMCDetailModel ReceiveFrommcdetailModel, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			sqlCmd.CommandText = "usp_ReceiveFromMCDetailUpdate";
			sqlCmd.CommandType = CommandType.StoredProcedure;

			sqlCmd.Parameters.AddWithValue("@ReceiveFromMCDetailID", ReceiveFrommcdetailModel.ReceiveFromMCDetailID);



			if (ReceiveFrommcdetailModel.GReceiveFromMCDetailID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCDetailID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCDetailID", ReceiveFrommcdetailModel.GReceiveFromMCDetailID);
				

			if (ReceiveFrommcdetailModel.GReceiveFromMCID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCID", ReceiveFrommcdetailModel.GReceiveFromMCID);
				

			if (ReceiveFrommcdetailModel.GInvID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GInvID", ReceiveFrommcdetailModel.GInvID);
				

			if (ReceiveFrommcdetailModel.GkalaID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GkalaID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GkalaID", ReceiveFrommcdetailModel.GkalaID);
				

			sqlCmd.Parameters.AddWithValue("@Quntity", ReceiveFrommcdetailModel.Quntity);



			if (ReceiveFrommcdetailModel.GSecKalaUnitID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GSecKalaUnitID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GSecKalaUnitID", ReceiveFrommcdetailModel.GSecKalaUnitID);
				

			sqlCmd.Parameters.AddWithValue("@SecQuantity", ReceiveFrommcdetailModel.SecQuantity);


			sqlCmd.Parameters.AddWithValue("@SefareshNo", ReceiveFrommcdetailModel.SefareshNo);


			sqlCmd.Parameters.AddWithValue("@RadyabiNo", ReceiveFrommcdetailModel.RadyabiNo);

			sqlCmd.ExecuteNonQuery();

			DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
		}

		/// <summary>
		/// Removes a single line by its GUID; the default Guid is sent as NULL.
		/// </summary>
		public static void Delete(Guid gReceiveFromMCDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			sqlCmd.CommandText = "usp_ReceiveFromMCDetailDelete";
			sqlCmd.CommandType = CommandType.StoredProcedure;

			if (gReceiveFromMCDetailID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCDetailID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCDetailID", gReceiveFromMCDetailID);
				

			sqlCmd.ExecuteNonQuery();

			DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
		}
		/// <summary>
		/// Removes every line of one header in a single procedure call. It takes the same optional
		/// connection, transaction and database name as ReceiveFromMCDAL.Delete, so a caller can
		/// pass the same pair to both.
		/// </summary>
		public static void DeleteByGReceiveFromMCID(Guid gReceiveFromMCID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			sqlCmd.CommandText = "usp_ReceiveFromMCDetailDeleteByGReceiveFromMCID";
			sqlCmd.CommandType = CommandType.StoredProcedure;

			if (gReceiveFromMCID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCID", gReceiveFromMCID);
				

			sqlCmd.ExecuteNonQuery();

			DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
		}
		#endregion
	}
}
