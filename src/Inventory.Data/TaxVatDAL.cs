/*
 * Maintains the tax and VAT rate periods in InvTaxVat, each a FromDate to ToDate range with
 * TaxPercent and VatPercent. Creating, reading, changing and removing periods go through stored
 * procedures. The lookup of the period covering a given date runs inline SQL instead. Connections
 * follow the ConfigureCommand and CloseConnection pattern, so passing a transaction keeps the
 * caller's connection open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Inventory.Entity;
using System.Data.SqlClient;

namespace Inventory.Data
{
	public sealed class TaxVatDAL
	{
		#region Constructors
		/// <summary>
		/// The private constructor stops instances from being made; all members are static.
		/// </summary>
		private TaxVatDAL()
		{
		}
		#endregion

		#region Static Methods

		private static TaxVatModel ConvertDataRowToObject(IDataReader iDataReader)
		{
			TaxVatModel TaxVatModel = new TaxVatModel();

			if (((IDataRecord)iDataReader)["InvTaxVatId"] != DBNull.Value)
				TaxVatModel.InvTaxVatId = int.Parse(((IDataRecord)iDataReader)["InvTaxVatId"].ToString());

			if (((IDataRecord)iDataReader)["GInvTaxVatId"] != DBNull.Value)
				TaxVatModel.GInvTaxVatId = new Guid(((IDataRecord)iDataReader)["GInvTaxVatId"].ToString());

			// FromDate and ToDate are kept as strings, and a null column becomes an empty string.
			TaxVatModel.FromDate = ((IDataRecord)iDataReader)["FromDate"].ToString();

			TaxVatModel.ToDate = ((IDataRecord)iDataReader)["ToDate"].ToString();

			if (((IDataRecord)iDataReader)["TaxPercent"] != DBNull.Value)
				TaxVatModel.TaxPercent = decimal.Parse(((IDataRecord)iDataReader)["TaxPercent"].ToString());


			if (((IDataRecord)iDataReader)["VatPercent"] != DBNull.Value)
				TaxVatModel.VatPercent = decimal.Parse(((IDataRecord)iDataReader)["VatPercent"].ToString());

			return TaxVatModel;
		}

		public static Guid Insert(TaxVatModel invtaxvatModel, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = "usp_InvTaxVatInsert";
			cmd.CommandType = CommandType.StoredProcedure;

			cmd.Parameters.AddWithValue("@FromDate", invtaxvatModel.FromDate);
			cmd.Parameters.AddWithValue("@ToDate", invtaxvatModel.ToDate);
			cmd.Parameters.AddWithValue("@TaxPercent", invtaxvatModel.TaxPercent);
			cmd.Parameters.AddWithValue("@VatPercent", invtaxvatModel.VatPercent);


			// The first column of the procedure's first row is taken as the new GInvTaxVatId. If
			// the procedure returns nothing, Convert.ToString yields an empty string and the Guid
			// constructor throws a FormatException.
			Guid lastGuid = new Guid(Convert.ToString(cmd.ExecuteScalar()));
			DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			return lastGuid;
		}

		public static TaxVatModel Select(Guid gInvTaxVatId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			// Created up front, so an id with no match returns an empty model with default values
			// rather than null, unlike SelectByDate.
			TaxVatModel TaxVatModel = new TaxVatModel();
			SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = "usp_InvTaxVatSelect";
			cmd.CommandType = CommandType.StoredProcedure;

			cmd.Parameters.AddWithValue("@GInvTaxVatId", gInvTaxVatId);

			IDataReader iDataReader = cmd.ExecuteReader();
			// Only the first row is mapped; any further rows from the procedure are ignored.
			if (iDataReader.Read())
				TaxVatModel = ConvertDataRowToObject(iDataReader);

			iDataReader.Close();
			DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			return TaxVatModel;
		}

		public static List<TaxVatModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = "usp_InvTaxVatSelectAll";
			cmd.CommandType = CommandType.StoredProcedure;

			List<TaxVatModel> lstTaxVatModel = new List<TaxVatModel>();
			IDataReader iDataReader = cmd.ExecuteReader();
			while (iDataReader.Read())
				lstTaxVatModel.Add(ConvertDataRowToObject(iDataReader));

			iDataReader.Close();
			DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			return lstTaxVatModel;
		}

		public static void Update(TaxVatModel invtaxvatModel, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = "usp_InvTaxVatUpdate";
			cmd.CommandType = CommandType.StoredProcedure;

			// GInvTaxVatId is passed along with the four value fields, so the model must carry the
			// id of an existing period.
			cmd.Parameters.AddWithValue("@GInvTaxVatId", invtaxvatModel.GInvTaxVatId);
			cmd.Parameters.AddWithValue("@FromDate", invtaxvatModel.FromDate);
			cmd.Parameters.AddWithValue("@ToDate", invtaxvatModel.ToDate);
			cmd.Parameters.AddWithValue("@TaxPercent", invtaxvatModel.TaxPercent);
			cmd.Parameters.AddWithValue("@VatPercent", invtaxvatModel.VatPercent);

			cmd.ExecuteNonQuery();
			DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}

		public static void Delete(Guid gInvTaxVatId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = "usp_InvTaxVatDelete";
			cmd.CommandType = CommandType.StoredProcedure;

			cmd.Parameters.AddWithValue("@GInvTaxVatId", gInvTaxVatId);


			cmd.ExecuteNonQuery();
			DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}

		public static TaxVatModel SelectByDate(string RecieptDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			// The date is sent as a string parameter, so the comparison follows the SQL types of
			// FromDate and ToDate, with both bounds inclusive. TOP 1 without ORDER BY returns an
			// unspecified one of several overlapping periods.
			cmd.CommandText = @"SELECT TOP 1 * FROM InvTaxVat WHERE @RecieptDate BETWEEN FromDate AND ToDate";
			cmd.Parameters.AddWithValue("@RecieptDate", RecieptDate);

			IDataReader iDataReader = cmd.ExecuteReader();

			// Starts as null, so a date covered by no period returns null and callers must check
			// for it.
			TaxVatModel Tax = null;
			if (iDataReader.Read())
				Tax = ConvertDataRowToObject(iDataReader);

			iDataReader.Close();
			DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

			return Tax;
		}
		#endregion
	}
}
