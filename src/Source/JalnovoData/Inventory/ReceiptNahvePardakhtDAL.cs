/*
 * Stores and reads the lines of one receipt stock in the ReceiptNahvePardakht table. Each line
 * holds a Radif, a NahvePardakht date, price and description, and a Pardakht date, price and
 * description. Every method runs inline SQL on a command from
 * DorsanexConnectionManager.ConfigureCommand and ends by passing its connection and the
 * transaction to CloseConnection. Lines are inserted in bulk, read back ordered by Radif, deleted
 * together by GReceiptStockID, and have their Pardakht fields updated one line at a time.
 * SelectReport joins the lines with receipt, customer and accounting document data.
 */
namespace Inventory.Data
{
	#region Using Directives
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Data.SqlTypes;
	using System.Collections.Generic;

	using Inventory.Entity;
	using DORSANEX.CommonLibrary;
	#endregion

	/// <summary>
	/// Summary description for ReceiptNahvePardakhtDAL.
	/// </summary>
	public sealed class ReceiptNahvePardakhtDAL
	{
		#region Constructors

		/// Private Constructor to prevent instantiation
		private ReceiptNahvePardakhtDAL(){}

		#endregion
		#region Condider Object

		/// <summary>
		/// Converts From DataRow To ReceiptNahvePardakht Object
		/// </summary>
		/// <param name="iDataReader"></param>
		/// <returns>ReceiptNahvePardakht </returns>
		private static ReceiptNahvePardakhtModel ConvertDataRowToObject(IDataReader iDataReader)
		{
			// Guid, int and decimal columns are parsed only when they are not NULL, otherwise
			// leaving the model's defaults; text columns go through ToString, so NULL becomes an
			// empty string.
			ReceiptNahvePardakhtModel holder =  new ReceiptNahvePardakhtModel();

			if(iDataReader["GReceiptNahvePardakhtId"] != DBNull.Value)
				holder.GReceiptNahvePardakhtId = new Guid(iDataReader["GReceiptNahvePardakhtId"].ToString());
			if(iDataReader["GReceiptStockID"] != DBNull.Value)
				holder.GReceiptStockID = new Guid(iDataReader["GReceiptStockID"].ToString());
			if(iDataReader["Radif"] != DBNull.Value)
				holder.Radif = int.Parse(iDataReader["Radif"].ToString());
			holder.NahvePardakhtDate = iDataReader["NahvePardakhtDate"].ToString();
			holder.NahvePardakhtDesc = iDataReader["NahvePardakhtDesc"].ToString();
			if(	iDataReader["NahvePardakhtPrice"] != DBNull.Value)
				holder.NahvePardakhtPrice = decimal.Parse(iDataReader["NahvePardakhtPrice"].ToString());
			holder.PardakhtDate = iDataReader["PardakhtDate"].ToString();
			holder.PardakhtDesc = iDataReader["PardakhtDesc"].ToString();
			if(	iDataReader["PardakhtPrice"] != DBNull.Value)
				holder.PardakhtPrice = decimal.Parse(iDataReader["PardakhtPrice"].ToString());

			return holder;
		}
		#endregion
		#region Insert Delet Update & Select

		/// <summary>
		/// Inserts each model in the list as a new row, reusing one command. NEWID() creates the
		/// key on the server, so an item's GReceiptNahvePardakhtId is neither sent nor filled in.
		/// An empty list runs no statement.
		/// </summary>
		public static void Insert(List<ReceiptNahvePardakhtModel> LstRNP, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			#region SqlString
			string sqlStr = @"INSERT INTO [dbo].[ReceiptNahvePardakht] ([GReceiptNahvePardakhtId], [GReceiptStockID], [Radif], [NahvePardakhtDate],
		[NahvePardakhtPrice], [NahvePardakhtDesc], [PardakhtDate], [PardakhtPrice], [PardakhtDesc])
	VALUES (NEWID() , @GReceiptStockID, @Radif, @NahvePardakhtDate, @NahvePardakhtPrice, 
		@NahvePardakhtDesc, @PardakhtDate, @PardakhtPrice, @PardakhtDesc)";
			#endregion
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = sqlStr;

			foreach (ReceiptNahvePardakhtModel item in LstRNP)
			{
				// Parameters are cleared on each pass because AddWithValue appends, which would
				// otherwise leave duplicate names on the command.
				cmd.Parameters.Clear();

				cmd.Parameters.AddWithValue("@GReceiptStockID", item.GReceiptStockID);
				cmd.Parameters.AddWithValue("@Radif", item.Radif);
				// Null strings become empty strings because a parameter whose value is null is not
				// sent, and the statement would then fail for a missing parameter.
				if (item.NahvePardakhtDate == null)
					cmd.Parameters.AddWithValue("@NahvePardakhtDate", "");
				else
					cmd.Parameters.AddWithValue("@NahvePardakhtDate", item.NahvePardakhtDate);
				cmd.Parameters.AddWithValue("@NahvePardakhtPrice", item.NahvePardakhtPrice);
				if (item.NahvePardakhtDesc == null)
					cmd.Parameters.AddWithValue("@NahvePardakhtDesc", "");
				else
					cmd.Parameters.AddWithValue("@NahvePardakhtDesc", item.NahvePardakhtDesc);
				if (item.PardakhtDate == null)
					cmd.Parameters.AddWithValue("@PardakhtDate", "");
				else
					cmd.Parameters.AddWithValue("@PardakhtDate", item.PardakhtDate);
				cmd.Parameters.AddWithValue("@PardakhtPrice", item.PardakhtPrice);
				if (item.PardakhtDesc == null)
					cmd.Parameters.AddWithValue("@PardakhtDesc", "");
				else
					cmd.Parameters.AddWithValue("@PardakhtDesc", item.PardakhtDesc);
				cmd.ExecuteNonQuery();
			}

			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}

		/// <summary>
		/// Returns the lines of one receipt stock ordered by Radif; an id with no lines gives an
		/// empty list.
		/// </summary>
		public static List<ReceiptNahvePardakhtModel> SelectAll(Guid GReceiptStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			#region SqlString
			string sqlStr = @"SELECT * 
FROM ReceiptNahvePardakht
WHERE GReceiptStockID = @GReceiptStockID
ORDER BY Radif";
			#endregion
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = sqlStr;
			cmd.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);

			IDataReader idr = cmd.ExecuteReader();
            List<ReceiptNahvePardakhtModel> holder = new List<ReceiptNahvePardakhtModel>();
            while (idr.Read())
			{
				holder.Add(ConvertDataRowToObject(idr));
			}

			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			idr.Close();
			return holder;
		}

		/// <summary>
		/// Removes every line of the given receipt stock in one statement, not a single line.
		/// </summary>
		public static void Delete(Guid GReceiptStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			#region SqlString
			string sqlstr = @"DELETE FROM ReceiptNahvePardakht WHERE GReceiptStockID = @GReceiptStockID";
			#endregion
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = sqlstr;
			cmd.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);

			cmd.ExecuteNonQuery();

			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}

		#endregion

		public static List<ReceiptNahvePardakhtModel> SelectReport(string ListGInvID, Guid GCustID, Guid GuCode, string FromDate, string ToDate, int FinancialYear, bool Payed, bool UnPayed, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			#region string sqlstr
            string wherePayed = "";
			// A filter is added only when exactly one flag is set. Payed alone keeps lines whose
			// PardakhtPrice is above zero, and UnPayed alone keeps lines at zero or NULL, since
			// ISNULL turns NULL into 0. Both true or both false keep all lines.
			if (Payed == true && UnPayed == false)
                wherePayed = @"
AND ISNULL(RNP.PardakhtPrice, 0) > 0";
			if (Payed == false && UnPayed == true)
                wherePayed = @"
AND ISNULL(RNP.PardakhtPrice, 0) = 0";

			List<Guid> lstGInvID = new List<Guid>();
			// ListGInvID is comma-separated Guid text, optionally in single quotes. Each part is
			// trimmed of spaces and quotes and kept only if it parses. For example, "'g1', 'g2',
			// x", where g1 and g2 are valid Guids, yields two ids and the placeholders @GInvID0
			// and @GInvID1.
			foreach (string part in (ListGInvID ?? "").Split(','))
			{
				Guid gInvID;
				if (Guid.TryParse(part.Trim().Trim('\''), out gInvID))
					lstGInvID.Add(gInvID);
			}
			List<string> invParams = new List<string>();
			for (int n = 0; n < lstGInvID.Count; n++)
				invParams.Add("@GInvID" + n);
			// With no valid id the clause becomes IN (NULL), which no GInvID matches, so the
			// report comes back empty rather than unfiltered.
			string inList = invParams.Count == 0 ? "NULL" : string.Join(", ", invParams);
			
			// Only the placeholders and the fixed paid filter are spliced into the text; every
			// value goes to the server as a parameter. The INNER JOINs drop lines that have no
			// receipt, fun_Inv(@GuCode) row or customer, while the LEFT JOIN keeps lines without a
			// tblSanad row and leaves SanadNo empty.
			string sqlstr = @"SELECT RNP.GReceiptNahvePardakhtId, RNP.GReceiptStockID, RNP.Radif, RNP.NahvePardakhtDate, RNP.NahvePardakhtPrice, RNP.NahvePardakhtDesc, 
    RNP.PardakhtDate, RNP.PardakhtPrice, RNP.PardakhtDesc, RP.ReceiptStockNo, RP.ReceiptStockDate, RP.ReceiptStockDesc, RP.RegDate, RP.ReceiptStockTime, 
	RP.FinancialYear, RP.AtfNo, Sdtl.SubDetailCode AS CustNo, Sdtl.SubDetailName AS CustName, RP.GSanadID, Sdtl.GSubDetailID, Snd.SanadNo
FROM  dbo.ReceiptNahvePardakht AS RNP INNER JOIN dbo.tblReceiptStock AS RP ON RNP.GReceiptStockID = RP.GReceiptStockID INNER JOIN
	dbo.fun_Inv(@GuCode) AS Inv ON Inv.GInvID = RP.GInvID INNER JOIN
    dbo.tblSubDetailGroup AS Sdtl ON RP.GCustID = Sdtl.GSubDetailID LEFT OUTER JOIN
    dbo.tblSanad AS Snd ON RP.GSanadID = Snd.GSanadID
WHERE (GCustID = @GCustID OR @GCustID IS NULL)
	AND RP.FinancialYear = @FinancialYear
	AND RP.ReceiptStockDate BETWEEN @FromDate AND @ToDate
    AND RP.GInvID IN (" + inList + @")" + wherePayed +
@"
ORDER BY RP.ReceiptStockNo, RNP.Radif";
			#endregion
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = sqlstr;

			// An empty GCustID is sent as NULL, so "@GCustID IS NULL" holds and all customers are
			// included.
			if (GCustID == default(Guid))
				cmd.Parameters.AddWithValue("@GCustID", DBNull.Value);
			else
				cmd.Parameters.AddWithValue("@GCustID", GCustID);

			cmd.Parameters.AddWithValue("@GuCode", GuCode);

			cmd.Parameters.AddWithValue("@FromDate", FromDate);
			cmd.Parameters.AddWithValue("@ToDate", ToDate);
			// The index matches the one used to build invParams, so each placeholder receives its
			// own parsed Guid.
			for (int n = 0; n < lstGInvID.Count; n++)
				cmd.Parameters.AddWithValue("@GInvID" + n, lstGInvID[n]);
			cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

			IDataReader idr = cmd.ExecuteReader();

            List<ReceiptNahvePardakhtModel> holder = new List<ReceiptNahvePardakhtModel>();
			while (idr.Read())
			{
				ReceiptNahvePardakhtModel rnp = new ReceiptNahvePardakhtModel();

				if (idr["GReceiptNahvePardakhtId"] != DBNull.Value)
					rnp.GReceiptNahvePardakhtId = new Guid(idr["GReceiptNahvePardakhtId"].ToString());
				if (idr["GReceiptStockID"] != DBNull.Value)
					rnp.GReceiptStockID = new Guid(idr["GReceiptStockID"].ToString());
				if (idr["Radif"] != DBNull.Value)
					rnp.Radif = int.Parse(idr["Radif"].ToString());
				rnp.NahvePardakhtDate = idr["NahvePardakhtDate"].ToString();
				rnp.NahvePardakhtDesc = idr["NahvePardakhtDesc"].ToString();
				if (idr["NahvePardakhtPrice"] != DBNull.Value)
					rnp.NahvePardakhtPrice = decimal.Parse(idr["NahvePardakhtPrice"].ToString());
				rnp.PardakhtDate = idr["PardakhtDate"].ToString();
				rnp.PardakhtDesc = idr["PardakhtDesc"].ToString();
				if (idr["PardakhtPrice"] != DBNull.Value)
					rnp.PardakhtPrice = decimal.Parse(idr["PardakhtPrice"].ToString());
				
				// Besides the columns ConvertDataRowToObject reads, the receipt and customer
				// columns are copied here; FinancialYear is parsed without a NULL check.
				rnp.AtfNo = idr["AtfNo"].ToString();
				rnp.CustName = idr["CustName"].ToString();
				rnp.CustNo = idr["CustNo"].ToString();
				rnp.FinancialYear = int.Parse(idr["FinancialYear"].ToString());
				// The query names these columns GSanadID and GSubDetailID; SqlDataReader's lookup
				// by name falls back to a case-insensitive match, so these lookups still resolve.
				if (idr["GSanadId"] != DBNull.Value)
					rnp.GSanadId = new Guid(idr["GSanadId"].ToString());
				if (idr["GSubDetailId"] != DBNull.Value)
					rnp.GSubDetailId = new Guid(idr["GSubDetailId"].ToString());
				rnp.ReceiptStockDate = idr["ReceiptStockDate"].ToString();
				rnp.ReceiptStockDesc = idr["ReceiptStockDesc"].ToString();
				rnp.ReceiptStockNo = idr["ReceiptStockNo"].ToString();
				rnp.ReceiptStockTime = idr["ReceiptStockTime"].ToString();
				rnp.RegDate = idr["RegDate"].ToString();
				rnp.SanadNo = idr["SanadNo"].ToString();
				holder.Add(rnp);
			}

			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			idr.Close();
			return holder;
		}

		/// <summary>
		/// Updates only the Pardakht date, price and description of one line, found by its own key.
		/// Null strings are stored as empty strings, and an id that matches no row changes nothing
		/// and raises no error.
		/// </summary>
		public static void Update_Pardakht(ReceiptNahvePardakhtModel RNP, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			#region SqlString
			string sqlStr = @"UPDATE [dbo].[ReceiptNahvePardakht] SET
	[PardakhtDate] = @PardakhtDate,
	[PardakhtPrice] = @PardakhtPrice, 
	[PardakhtDesc] = @PardakhtDesc
WHERE [GReceiptNahvePardakhtId] = @GReceiptNahvePardakhtId";
			#endregion
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = sqlStr;
			cmd.Parameters.AddWithValue("@GReceiptNahvePardakhtId", RNP.GReceiptNahvePardakhtId);
			cmd.Parameters.AddWithValue("@PardakhtDate", RNP.PardakhtDate ?? "");
			cmd.Parameters.AddWithValue("@PardakhtPrice", RNP.PardakhtPrice);
			cmd.Parameters.AddWithValue("@PardakhtDesc", RNP.PardakhtDesc ?? "");
			cmd.ExecuteNonQuery();

			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}
	}
}
