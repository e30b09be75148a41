/*
 * Maps receive-from-MC header rows between SQL Server and ReceiveFromMCModel. Every public method
 * gets a command from DorsanexConnectionManager.ConfigureCommand, using the optional connection,
 * transaction and database name. It runs one stored procedure, or for GetNewCode one inline query,
 * and then hands the command's connection and the same transaction to CloseConnection. Both read
 * methods send each result row through ConvertDataRowToObject, so the column names it reads must
 * match the output of both select procedures. Write methods send the default Guid as SQL NULL.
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
	public sealed class ReceiveFromMCDAL
	{
		#region private Methods
		/// <summary>
		/// Builds one model from the reader's current row, so the caller must already have called
		/// Read. Key, flag, GUID and quantity columns are assigned only when not DBNull, and a NULL
		/// leaves the model's default value. Text columns are always assigned, and a NULL becomes
		/// an empty string because DBNull.ToString returns String.Empty. Each typed value goes
		/// through its text form and is parsed back; for example, a bit column yields "True" for
		/// bool.Parse.
		/// </summary>
		private static ReceiveFromMCModel ConvertDataRowToObject(IDataReader iDataReader)
		{
			ReceiveFromMCModel mReceiveFromMCModel = new ReceiveFromMCModel();

			if (iDataReader["ReceiveFromMCID"] != System.DBNull.Value)
			mReceiveFromMCModel.ReceiveFromMCID = int.Parse(iDataReader["ReceiveFromMCID"].ToString());


			if (iDataReader["GReceiveFromMCID"] != System.DBNull.Value)
			mReceiveFromMCModel.GReceiveFromMCID = new Guid(iDataReader["GReceiveFromMCID"].ToString());


			mReceiveFromMCModel.ReceiveFromMCNo = iDataReader["ReceiveFromMCNo"].ToString();


			mReceiveFromMCModel.ReceiveFromMCDate = iDataReader["ReceiveFromMCDate"].ToString();


			mReceiveFromMCModel.ReceiveFromMCAtf = iDataReader["ReceiveFromMCAtf"].ToString();


			if (iDataReader["IsPersonel"] != System.DBNull.Value)
			mReceiveFromMCModel.IsPersonel = bool.Parse(iDataReader["IsPersonel"].ToString());


			if (iDataReader["GCustomerID"] != System.DBNull.Value)
			mReceiveFromMCModel.GCustomerID = new Guid(iDataReader["GCustomerID"].ToString());


			mReceiveFromMCModel.CustNo = iDataReader["CustNo"].ToString();


			mReceiveFromMCModel.CustName = iDataReader["CustName"].ToString();


			mReceiveFromMCModel.SDescription = iDataReader["SDescription"].ToString();


			if (iDataReader["GFormulaID"] != System.DBNull.Value)
			mReceiveFromMCModel.GFormulaID = new Guid(iDataReader["GFormulaID"].ToString());


			if (iDataReader["Quantity"] != System.DBNull.Value)
			mReceiveFromMCModel.Quantity = decimal.Parse(iDataReader["Quantity"].ToString());


			if (iDataReader["GSecUnitID"] != System.DBNull.Value)
			mReceiveFromMCModel.GSecUnitID = new Guid(iDataReader["GSecUnitID"].ToString());


			if (iDataReader["SecQuantity"] != System.DBNull.Value)
			mReceiveFromMCModel.SecQuantity = decimal.Parse(iDataReader["SecQuantity"].ToString());

			return mReceiveFromMCModel;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Inserts a header and returns the key the procedure produces. Neither ReceiveFromMCID nor
		/// GReceiveFromMCID is sent, so any key already on the model is ignored.
		/// </summary>
		public static Guid Insert(ReceiveFromMCModel ReceiveFrommcModel, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			sqlCmd.CommandText = "usp_ReceiveFromMCInsert";
			sqlCmd.CommandType = CommandType.StoredProcedure;

			sqlCmd.Parameters.AddWithValue("@ReceiveFromMCNo", ReceiveFrommcModel.ReceiveFromMCNo);


			sqlCmd.Parameters.AddWithValue("@ReceiveFromMCDate", ReceiveFrommcModel.ReceiveFromMCDate);


			sqlCmd.Parameters.AddWithValue("@ReceiveFromMCAtf", ReceiveFrommcModel.ReceiveFromMCAtf);


			sqlCmd.Parameters.AddWithValue("@IsPersonel", ReceiveFrommcModel.IsPersonel);


			// The default Guid counts as no customer and is sent as NULL. GFormulaID and
			// GSecUnitID below follow the same rule.
			if (ReceiveFrommcModel.GCustomerID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GCustomerID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GCustomerID", ReceiveFrommcModel.GCustomerID);
				
			sqlCmd.Parameters.AddWithValue("@SDescription", ReceiveFrommcModel.SDescription);


			if (ReceiveFrommcModel.GFormulaID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GFormulaID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GFormulaID", ReceiveFrommcModel.GFormulaID);
				
			sqlCmd.Parameters.AddWithValue("@Quantity", ReceiveFrommcModel.Quantity);


			if (ReceiveFrommcModel.GSecUnitID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GSecUnitID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GSecUnitID", ReceiveFrommcModel.GSecUnitID);
				
			sqlCmd.Parameters.AddWithValue("@SecQuantity", ReceiveFrommcModel.SecQuantity);

			// ExecuteScalar returns the first column of the first row, which must be text that
			// Guid can parse. If the procedure returns no row, Convert.ToString yields an empty
			// string and the Guid constructor throws FormatException.
			Guid gReceiveFromMCID = new Guid(Convert.ToString(sqlCmd.ExecuteScalar()));
			DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

			return gReceiveFromMCID;
		}

		/// <summary>
		/// Returns the header with the given key, or null when the procedure returns no row; only
		/// the first row is mapped.
		/// </summary>
		public static ReceiveFromMCModel Select(Guid gReceiveFromMCID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{

			ReceiveFromMCModel ReceiveFrommcModel = null;

						SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			sqlCmd.CommandText = "usp_ReceiveFromMCSelect";
			sqlCmd.CommandType = CommandType.StoredProcedure;

			if (gReceiveFromMCID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCID", gReceiveFromMCID);
				
			IDataReader iDataReader = sqlCmd.ExecuteReader();

			if (iDataReader.Read())
			ReceiveFrommcModel = ConvertDataRowToObject(iDataReader);
			// The reader is closed before the connection is handed back, because a connection the
			// caller keeps cannot run another command while a reader is open unless MARS is
			// enabled.
			iDataReader.Close();

			DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

			return ReceiveFrommcModel;
		}


		/// <summary>
		/// Returns every row in reader order; an empty result gives an empty list, not null.
		/// </summary>
		public static List<ReceiveFromMCModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{

			List<ReceiveFromMCModel> receiveFrommcModelList = new List<ReceiveFromMCModel>();

						SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			sqlCmd.CommandText = "usp_ReceiveFromMCSelectAll";
			sqlCmd.CommandType = CommandType.StoredProcedure;

			IDataReader iDataReader = sqlCmd.ExecuteReader();

			while (iDataReader.Read())
			receiveFrommcModelList.Add(ConvertDataRowToObject(iDataReader));
			iDataReader.Close();

			DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

			return receiveFrommcModelList;
		}

		/// <summary>
		/// Unlike Insert, this sends both the integer ReceiveFromMCID and GReceiveFromMCID, so the
		/// model should come from Select or SelectAll with both keys filled in.
		/// </summary>
		public static void Update(ReceiveFromMCModel ReceiveFrommcModel, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			sqlCmd.CommandText = "usp_ReceiveFromMCUpdate";
			sqlCmd.CommandType = CommandType.StoredProcedure;

			sqlCmd.Parameters.AddWithValue("@ReceiveFromMCID", ReceiveFrommcModel.ReceiveFromMCID);



			if (ReceiveFrommcModel.GReceiveFromMCID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCID", ReceiveFrommcModel.GReceiveFromMCID);
				

			sqlCmd.Parameters.AddWithValue("@ReceiveFromMCNo", ReceiveFrommcModel.ReceiveFromMCNo);


			sqlCmd.Parameters.AddWithValue("@ReceiveFromMCDate", ReceiveFrommcModel.ReceiveFromMCDate);


			sqlCmd.Parameters.AddWithValue("@ReceiveFromMCAtf", ReceiveFrommcModel.ReceiveFromMCAtf);


			sqlCmd.Parameters.AddWithValue("@IsPersonel", ReceiveFrommcModel.IsPersonel);


			if (ReceiveFrommcModel.GCustomerID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GCustomerID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GCustomerID", ReceiveFrommcModel.GCustomerID);
				
			sqlCmd.Parameters.AddWithValue("@SDescription", ReceiveFrommcModel.SDescription);


			if (ReceiveFrommcModel.GFormulaID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GFormulaID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GFormulaID", ReceiveFrommcModel.GFormulaID);
				
			sqlCmd.Parameters.AddWithValue("@Quantity", ReceiveFrommcModel.Quantity);


			if (ReceiveFrommcModel.GSecUnitID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GSecUnitID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GSecUnitID", ReceiveFrommcModel.GSecUnitID);
				
			sqlCmd.Parameters.AddWithValue("@SecQuantity", ReceiveFrommcModel.SecQuantity);

			sqlCmd.ExecuteNonQuery();

			DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
		}

		/// <summary>
		/// Deletes one header by key, with the default Guid sent as NULL. Its detail lines are
		/// removed separately by ReceiveFromMCDetailDAL.DeleteByGReceiveFromMCID.
		/// </summary>
		public static void Delete(Guid gReceiveFromMCID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			sqlCmd.CommandText = "usp_ReceiveFromMCDelete";
			sqlCmd.CommandType = CommandType.StoredProcedure;

			if (gReceiveFromMCID == new Guid())
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCID", DBNull.Value);
			else
					sqlCmd.Parameters.AddWithValue("@GReceiveFromMCID", gReceiveFromMCID);
				

			sqlCmd.ExecuteNonQuery();

			DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
		}

		/// <summary>
		/// Proposes the next number by adding one to the largest ReceiveFromMCNo read as an
		/// integer, then left-padding the result to five characters. ISNULL gives 1 for an empty
		/// table. A maximum of 41 gives "00042", while 123456 gives "123457" because PadLeft never
		/// truncates. The query runs with the default CommandType.Text.
		/// </summary>
		public static string GetNewCode(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			// SQL Server raises a conversion error if any stored ReceiveFromMCNo is not integer
			// text, so stored numbers must stay numeric for this query to run.
			string ssql = "SELECT ISNULL(MAX(CAST(ReceiveFromMCNo AS INT)), 0) + 1 FROM ReceiveFromMC";
			SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			sqlCmd.CommandText = ssql;
			string newcode = sqlCmd.ExecuteScalar().ToString().PadLeft(5, '0');
			DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
			return newcode;
		}




		#endregion
	}
}
