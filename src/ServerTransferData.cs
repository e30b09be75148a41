/*
 * Reads and writes inventory transfer records in SQL Server through ADO.NET. TransferKalaData
 * fills a DataTable with one month of tblTransfer rows. TransferRequestDAL wraps stored procedures
 * and inline SQL for TransferRequest data. Each of its methods gets a command from
 * DorsanexConnectionManager.ConfigureCommand using the optional connection, transaction and
 * database name, adds parameters and executes, then passes the command's connection and the
 * transaction to DorsanexConnectionManager.CloseConnection. Select and SelectAll both build their
 * objects through ConvertDataRowToObject, so both result sets must supply the same columns.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;
using JalnovoAccData;
using System.Collections.Generic;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Derives from BaseData and adds one static query that returns plain DataTable rows instead of
    /// model objects.
    /// </summary>
    public class TransferKalaData:BaseData
    {
        /// <summary>
        /// Returns every tblTransfer row whose TransferDate lies in the given month and whose
        /// FinancialYear equals year. The result is an empty table when nothing matches.
        /// </summary>
        public static DataTable SelectTransferKalaByData(int year, int month)
        {
            // Builds its own connection from Config.sqlconstr and takes no caller connection or
            // transaction, so it never joins an open transaction. The connection is never opened
            // here because SqlDataAdapter.Fill opens a closed connection and closes it again
            // afterwards.
            SqlConnection sqlCon = new SqlConnection(Config.sqlconstr);
            SqlDataAdapter sqlAdapter = new SqlDataAdapter();
            SqlCommand sqlCom = sqlCon.CreateCommand();
            sqlAdapter.SelectCommand = sqlCom;
            sqlCom.CommandText = "Select * From tblTransfer Where TransferDate Between @FromDate And @ToDate AND FinancialYear = @FinancialYear";
            // Pads the month to two digits so both bounds share the year/MM/dd shape. For example,
            // month 3 gives a lower bound of "<year>/03/01".
            string fromDate = year.ToString() + "/" + month.ToString().PadLeft(2, '0') + "/01";
            string toDate = year.ToString() + "/" + month.ToString().PadLeft(2, '0');
            // Picks the last day of the month: months 1 to 6 end on 31, and months 7 to 12 end on
            // 30. For month 8 the upper bound becomes "<year>/08/30". A month outside 1 to 12
            // matches no branch, so toDate keeps no day part.
            if (month < 7)
                toDate += "/31";
            else if (month < 12 && month > 6)
                toDate += "/30";
            else if (month == 12)
                toDate += "/30";
            // Sends both bounds as strings, so BETWEEN compares them against TransferDate in
            // whatever form that column has.
            sqlAdapter.SelectCommand.Parameters.AddWithValue("@FromDate", fromDate);
            sqlAdapter.SelectCommand.Parameters.AddWithValue("@ToDate", toDate);
            sqlAdapter.SelectCommand.Parameters.AddWithValue("@FinancialYear", year);
            DataTable dtTR = new DataTable();
            // Runs the query and loads every returned column, since the command uses Select *.
            sqlAdapter.Fill(dtTR);
            return dtTR;

        }
    }

    /// <summary>
    /// Static data-access methods for transfer requests. None of them holds state, so every call
    /// depends only on its arguments and the connection it is handed.
    /// </summary>
    public sealed class TransferRequestDAL
    {
         /// <summary>
         /// Copies the reader's current row into a new model, so the caller must already have
         /// called Read and got true. Every column named here must exist in the result set, or the
         /// reader's indexer throws.
         /// </summary>
         private static TransferRequestModel ConvertDataRowToObject(IDataReader iDataReader)
        {

            TransferRequestModel objTransferRequest = new TransferRequestModel();
            // Text columns are read with ToString, so a database NULL arrives as DBNull's string
            // form rather than as null.
            objTransferRequest.TransferRequestNo = iDataReader["TransferRequestNo"].ToString();
	objTransferRequest.TransferRequestDate = iDataReader["TransferRequestDate"].ToString();
	objTransferRequest.Description = iDataReader["Description"].ToString();
	objTransferRequest.RegDate = iDataReader["RegDate"].ToString();
	objTransferRequest.RegTime = iDataReader["RegTime"].ToString();
	objTransferRequest.CreatedBy = iDataReader["CreatedBy"].ToString();
	objTransferRequest.CreatedDate = iDataReader["CreatedDate"].ToString();
	objTransferRequest.LastUpdatedBy = iDataReader["LastUpdatedBy"].ToString();
	objTransferRequest.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
	objTransferRequest.OkBy = iDataReader["OkBy"].ToString();
	objTransferRequest.OkDate = iDataReader["OkDate"].ToString();
    objTransferRequest.FromInvCode = iDataReader["FromInvCode"].ToString();
    objTransferRequest.FromInvName = iDataReader["FromInvName"].ToString();
    objTransferRequest.ToInvCode = iDataReader["ToInvCode"].ToString();
    objTransferRequest.ToInvName = iDataReader["ToInvName"].ToString();
	             
	        // Nullable numeric and Guid columns are parsed only when they are not DBNull, so NULL
	        // leaves the model's default value in place. Text that cannot be parsed throws a
	        // FormatException.
	        if (iDataReader["FinalStatusCode"] != DBNull.Value)
			objTransferRequest.FinalStatusCode = byte.Parse(iDataReader["FinalStatusCode"].ToString());
    
	        if (iDataReader["FinancialYear"] != DBNull.Value)
			objTransferRequest.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
    
	objTransferRequest.AtfNo = iDataReader["AtfNo"].ToString();
	             
	        if (iDataReader["GTransferRequestID"] != DBNull.Value)
			objTransferRequest.GTransferRequestID = new Guid(iDataReader["GTransferRequestID"].ToString());
    
	        if (iDataReader["GCompanyID"] != DBNull.Value)
			objTransferRequest.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
    
	        if (iDataReader["GFromInvID"] != DBNull.Value)
			objTransferRequest.GFromInvID = new Guid(iDataReader["GFromInvID"].ToString());
    
	        if (iDataReader["GToInvID"] != DBNull.Value)
			objTransferRequest.GToInvID = new Guid(iDataReader["GToInvID"].ToString());
    
	        if (iDataReader["GSaleRequestID"] != DBNull.Value)
			objTransferRequest.GSaleRequestID = new Guid(iDataReader["GSaleRequestID"].ToString());
    objTransferRequest.SaleRequestNo = iDataReader["SaleRequestNo"].ToString();
    objTransferRequest.SaleRequestCustName = iDataReader["SaleRequestCustName"].ToString();
	             
	        if (iDataReader["CenterProjectId1"] != DBNull.Value)
			objTransferRequest.CenterProjectId1 = new Guid(iDataReader["CenterProjectId1"].ToString());
    objTransferRequest.VcpCode1 = iDataReader["VcpCode1"].ToString();
    objTransferRequest.VcpName1 = iDataReader["VcpName1"].ToString();
	             
	        if (iDataReader["CenterProjectId2"] != DBNull.Value)
			objTransferRequest.CenterProjectId2 = new Guid(iDataReader["CenterProjectId2"].ToString());
    objTransferRequest.VcpCode2 = iDataReader["VcpCode2"].ToString();
    objTransferRequest.VcpName2 = iDataReader["VcpName2"].ToString();
	             
	        if (iDataReader["MasrafUnitId"] != DBNull.Value)
			objTransferRequest.MasrafUnitId = new Guid(iDataReader["MasrafUnitId"].ToString());
    objTransferRequest.MasrafUnitCode = iDataReader["MasrafUnitCode"].ToString();
    objTransferRequest.MasrafUnitName = iDataReader["MasrafUnitName"].ToString();
	             
	        if (iDataReader["GTafzilID"] != DBNull.Value)
			objTransferRequest.GTafzilID = new Guid(iDataReader["GTafzilID"].ToString());
    objTransferRequest.SubDetailCode = iDataReader["SubDetailCode"].ToString();
    objTransferRequest.SubDetailName = iDataReader["SubDetailName"].ToString();
	             
	        if (iDataReader["GTafzilID5"] != DBNull.Value)
			objTransferRequest.GTafzilID5 = new Guid(iDataReader["GTafzilID5"].ToString());
    objTransferRequest.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
    objTransferRequest.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
	             
	        if (iDataReader["GTafzilID6"] != DBNull.Value)
			objTransferRequest.GTafzilID6 = new Guid(iDataReader["GTafzilID6"].ToString());
    objTransferRequest.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
    objTransferRequest.SubDetailName6 = iDataReader["SubDetailName6"].ToString();
	            
            return objTransferRequest;     
        }



        /// <summary>
        /// یک ردیف به جدول اضافه می کند
        /// Inserts a row in the TransferRequest table. Returns new TransferRequestId.
        /// </summary>
        /// <remarks>
        /// This method will take out the transaction from the sqlTran, if sqlTran is not null.
        /// </remarks>
        /// <param name="Transfer">فیلدهای لازم برای درج به جدول</param>
        /// <param name="sqlcon">object of SqlConnection</param>
        /// <param name="sqlTran">object of SqlTransacion</param>
        /// <returns>شناسه جدید</returns>
        public static Guid Insert(TransferRequestModel Transfer, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Everything after this line runs on the command returned here. Whether it joins
            // sqlcon and sqlTran or opens its own connection is decided inside ConfigureCommand.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_TransferRequestInsert";
            cmd.CommandType = CommandType.StoredProcedure;

	// Text fields are always sent, even when empty. The id fields further down are sent only when
	// not null.
	cmd.Parameters.AddWithValue("@TransferRequestNo",Transfer.TransferRequestNo);
	cmd.Parameters.AddWithValue("@TransferRequestDate",Transfer.TransferRequestDate);
	cmd.Parameters.AddWithValue("@Description",Transfer.Description);
	cmd.Parameters.AddWithValue("@RegDate",Transfer.RegDate);
	cmd.Parameters.AddWithValue("@RegTime",Transfer.RegTime);
	cmd.Parameters.AddWithValue("@CreatedBy",Transfer.CreatedBy);
	cmd.Parameters.AddWithValue("@CreatedDate",Transfer.CreatedDate);
	cmd.Parameters.AddWithValue("@LastUpdatedBy",Transfer.LastUpdatedBy);
	cmd.Parameters.AddWithValue("@LastUpdatedDate",Transfer.LastUpdatedDate);
	cmd.Parameters.AddWithValue("@OkBy",Transfer.OkBy);
	cmd.Parameters.AddWithValue("@OkDate",Transfer.OkDate);
		 	    // A parameter that is left out makes usp_TransferRequestInsert use its declared
		 	    // default for it, and SQL Server raises an error if the procedure declares none.
		 	    if (Transfer.FinalStatusCode != null)
			{
	            cmd.Parameters.AddWithValue("@FinalStatusCode",Transfer.FinalStatusCode);
			}
		 	    if (Transfer.FinancialYear != null)
			{
	            cmd.Parameters.AddWithValue("@FinancialYear",Transfer.FinancialYear);
			}
	cmd.Parameters.AddWithValue("@AtfNo",Transfer.AtfNo);
		 	    if (Transfer.GCompanyID != null)
			{
	            cmd.Parameters.AddWithValue("@GCompanyID",Transfer.GCompanyID);
			}
		 	    if (Transfer.GFromInvID != null)
			{
	            cmd.Parameters.AddWithValue("@GFromInvID",Transfer.GFromInvID);
			}
		 	    if (Transfer.GToInvID != null)
			{
	            cmd.Parameters.AddWithValue("@GToInvID",Transfer.GToInvID);
			}
		 	    if (Transfer.GSaleRequestID != null)
			{
	            cmd.Parameters.AddWithValue("@GSaleRequestID",Transfer.GSaleRequestID);
			}
		 	    if (Transfer.CenterProjectId1 != null)
			{
	            cmd.Parameters.AddWithValue("@CenterProjectId1",Transfer.CenterProjectId1);
			}
		 	    if (Transfer.CenterProjectId2 != null)
			{
	            cmd.Parameters.AddWithValue("@CenterProjectId2",Transfer.CenterProjectId2);
			}
		 	    if (Transfer.MasrafUnitId != null)
			{
	            cmd.Parameters.AddWithValue("@MasrafUnitId",Transfer.MasrafUnitId);
			}
		 	    if (Transfer.GTafzilID != null)
			{
	            cmd.Parameters.AddWithValue("@GTafzilID",Transfer.GTafzilID);
			}
		 	    if (Transfer.GTafzilID5 != null)
			{
	            cmd.Parameters.AddWithValue("@GTafzilID5",Transfer.GTafzilID5);
			}
		 	    if (Transfer.GTafzilID6 != null)
			{
	            cmd.Parameters.AddWithValue("@GTafzilID6",Transfer.GTafzilID6);
			}
	        // The procedure must return the new id as the first column of its first row. A missing
	        // or non-Guid value makes the Guid constructor throw before CloseConnection is
	        // reached.
	        Guid gTransferRequestID = new Guid( Convert.ToString(cmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return gTransferRequestID;
        }



        /// <summary>
        /// Retrieves row as object
        /// Selects a row from the TransferRequest table by its ID. Returns object..
        /// </summary>
        /// <remarks>
        /// This method will take out the transaction from the sqlTran, if sqlTran is not null.
        /// </remarks>
        /// <param name="gTransferRequestID">Guid</param>
        /// <param name="sqlcon">object of SqlConnection</param>
        /// <param name="sqlTran">object of SqlTransacion</param>
        /// <returns>اطلاعات ردیف </returns>
        public static TransferRequestModel Select(Guid gTransferRequestID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Uses the same connection and transaction handling as Insert, so it can read rows
            // inside the caller's transaction.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_TransferRequestSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            // No GTransferRequestID parameter appears in Insert, so the new id comes only from the
            // procedure's scalar result.
            cmd.Parameters.AddWithValue("@GTransferRequestID",gTransferRequestID);
            // Reads at most one row: the first row is mapped and any further rows are ignored.
            IDataReader iDr = cmd.ExecuteReader();
            TransferRequestModel Transfer = null;
            // Returns null when the procedure finds no row, so callers must check for null before
            // using the result.
            if ( iDr.Read() )
                Transfer = ConvertDataRowToObject(iDr);
            iDr.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Transfer;
        }


        /// <summary>
        /// Retrieves a single value
        /// Selects the top value from the TransferRequest table by destination inventory ID. Returns object..
        /// </summary>
        /// <remarks>
        /// This method will take out the transaction from the sqlTran, if sqlTran is not null.
        /// </remarks>
        /// <param name="gToInvID">Guid</param>
        /// <param name="sqlcon">object of SqlConnection</param>
        /// <param name="sqlTran">object of SqlTransacion</param>
        /// <returns>اطلاعات ردیف </returns>
        public static object SelectByGToInvIDTop(Guid gToInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_TransferRequestSelectByGToInvIDTop";
            cmd.CommandType = CommandType.StoredProcedure;
            // Guid.Empty, the value of new Guid(), is sent as SQL NULL, so the procedure receives
            // NULL rather than the all-zero Guid.
            if (gToInvID == new Guid())
                cmd.Parameters.AddWithValue("@GToInvID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GToInvID", gToInvID);
            // Returns the first column of the first row exactly as the provider gives it. The
            // result is null when there are no rows and DBNull when that column is NULL, so the
            // caller must cast it and check both cases.
            object obj = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return obj;
        }

        /// <summary>
        /// Retrieves a single value
        /// Selects the top value from the TransferRequest table by source inventory ID. Returns object..
        /// </summary>
        /// <remarks>
        /// This method will take out the transaction from the sqlTran, if sqlTran is not null.
        /// </remarks>
        /// <param name="gFromInvID">Guid</param>
        /// <param name="sqlcon">object of SqlConnection</param>
        /// <param name="sqlTran">object of SqlTransacion</param>
        /// <returns>اطلاعات ردیف </returns>
        public static object SelectByGFromInvIDTop(Guid gFromInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_TransferRequestSelectByGFromInvIDTop";
            cmd.CommandType = CommandType.StoredProcedure;
            // Handles the empty Guid the same way as SelectByGToInvIDTop, but for the source
            // inventory.
            if (gFromInvID == new Guid())
                cmd.Parameters.AddWithValue("@GFromInvID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GFromInvID", gFromInvID);
            object obj = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return obj;
        }

        /// <summary>
        /// Retrieves all rows as collection
        /// Returns a collection of TransferRequest
        /// </summary>
        /// <param name="sqlcon">object of SqlConnection</param>
        /// <param name="sqlTran">object of SqlTransacion</param>
        /// <returns></returns>
        public static List<TransferRequestModel> SelectAll(int FinancialYear, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
             SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
             // Inline query over View_TransferRequest. The inner join keeps only requests whose
             // source inventory (GFromInvID) has an InvUser row for GuCode. If more than one
             // InvUser row matches the same inventory and GuCode, the request is returned once per
             // match.
             cmd.CommandText = @"SELECT Tfr.* FROM dbo.View_TransferRequest AS Tfr INNER JOIN
    InvUser ON InvUser.GInvID = Tfr.GFromInvID
WHERE [FinancialYear] = @FinancialYear AND InvUser.GuCode = @GuCode";
             cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
             // The view must expose every column that ConvertDataRowToObject reads, or mapping the
             // first row throws.
             cmd.Parameters.AddWithValue("@GuCode", GuCode);

            IDataReader iDr = cmd.ExecuteReader();
             List<TransferRequestModel>  collections = new  List<TransferRequestModel>();
    	    // Maps every row in reader order. When nothing matches, the result is an empty list,
    	    // never null.
    	    while( iDr.Read() )
            collections.Add(ConvertDataRowToObject(iDr));
            iDr.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
	       return collections;
        } 


        /// <summary>
        /// یک ردیف را در جدول به روزرسانی می کند
        /// Updates a row in the TransferRequest table. 
        /// </summary>
        /// <remarks>
        /// This method will take out the transaction from the sqlTran, if sqlTran is not null.
        /// </remarks>
        /// <param name="Transfer">فیلدهای لازم برای بروزرسانی ردیف</param>
        /// <param name="sqlcon">object of SqlConnection</param>
        /// <param name="sqlTran">object of SqlTransacion</param>
        /// <returns></returns>
        public static void Update(TransferRequestModel Transfer, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_TransferRequestUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            // The row is found by GTransferRequestID, so that property must hold an existing id.
            // An unknown id is handled entirely by usp_TransferRequestUpdate.
            cmd.Parameters.AddWithValue("@GTransferRequestID",Transfer.GTransferRequestID);
	cmd.Parameters.AddWithValue("@TransferRequestNo",Transfer.TransferRequestNo);
	cmd.Parameters.AddWithValue("@TransferRequestDate",Transfer.TransferRequestDate);
	cmd.Parameters.AddWithValue("@Description",Transfer.Description);
	// RegDate and RegTime are not sent here, unlike in Insert, so this call never supplies new
	// values for them.
	cmd.Parameters.AddWithValue("@CreatedBy",Transfer.CreatedBy);
	cmd.Parameters.AddWithValue("@CreatedDate",Transfer.CreatedDate);
	cmd.Parameters.AddWithValue("@LastUpdatedBy",Transfer.LastUpdatedBy);
	cmd.Parameters.AddWithValue("@LastUpdatedDate",Transfer.LastUpdatedDate);
	cmd.Parameters.AddWithValue("@OkBy",Transfer.OkBy);
	cmd.Parameters.AddWithValue("@OkDate",Transfer.OkDate);
		 	    // As in Insert, a null id or status value is left out and
		 	    // usp_TransferRequestUpdate uses its own default for it.
		 	    if (Transfer.FinalStatusCode != null)
			{
	            cmd.Parameters.AddWithValue("@FinalStatusCode",Transfer.FinalStatusCode);
			}
		 	    if (Transfer.FinancialYear != null)
			{
	            cmd.Parameters.AddWithValue("@FinancialYear",Transfer.FinancialYear);
			}
	cmd.Parameters.AddWithValue("@AtfNo",Transfer.AtfNo);
		 	    if (Transfer.GCompanyID != null)
			{
	            cmd.Parameters.AddWithValue("@GCompanyID",Transfer.GCompanyID);
			}
		 	    if (Transfer.GFromInvID != null)
			{
	            cmd.Parameters.AddWithValue("@GFromInvID",Transfer.GFromInvID);
			}
		 	    if (Transfer.GToInvID != null)
			{
	            cmd.Parameters.AddWithValue("@GToInvID",Transfer.GToInvID);
			}
		 	    if (Transfer.GSaleRequestID != null)
			{
	            cmd.Parameters.AddWithValue("@GSaleRequestID",Transfer.GSaleRequestID);
			}
		 	    if (Transfer.CenterProjectId1 != null)
			{
	            cmd.Parameters.AddWithValue("@CenterProjectId1",Transfer.CenterProjectId1);
			}
		 	    if (Transfer.CenterProjectId2 != null)
			{
	            cmd.Parameters.AddWithValue("@CenterProjectId2",Transfer.CenterProjectId2);
			}
		 	    if (Transfer.MasrafUnitId != null)
			{
	            cmd.Parameters.AddWithValue("@MasrafUnitId",Transfer.MasrafUnitId);
			}
		 	    if (Transfer.GTafzilID != null)
			{
	            cmd.Parameters.AddWithValue("@GTafzilID",Transfer.GTafzilID);
			}
		 	    if (Transfer.GTafzilID5 != null)
			{
	            cmd.Parameters.AddWithValue("@GTafzilID5",Transfer.GTafzilID5);
			}
		 	    if (Transfer.GTafzilID6 != null)
			{
	            cmd.Parameters.AddWithValue("@GTafzilID6",Transfer.GTafzilID6);
			}
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        /// <summary>
        /// Sets the request's FinalStatusCode to 3 with an inline UPDATE, leaving all other columns
        /// as they are.
        /// </summary>
        public static void ReleaseFromTransfer(Guid GTransferRequestID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Writes directly to the TransferRequest table rather than through a procedure. An id
            // with no matching row updates nothing and raises no error.
            cmd.CommandText = "UPDATE TransferRequest SET FinalStatusCode = 3 WHERE GTransferRequestID = @GTransferRequestID";
            cmd.Parameters.AddWithValue("@GTransferRequestID", GTransferRequestID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Deletes a row from the TransferRequest table. 
        /// </summary>
        /// <remarks>
        /// This method will take out the transaction from the sqlTran, if sqlTran is not null.
        /// </remarks>
        /// <param name="GTransferRequestID">Guid</param>
        /// <param name="sqlcon">object of SqlConnection</param>
        /// <param name="sqlTran">object of SqlTransacion</param>
        /// <returns></returns>
        public static void Delete(Guid GTransferRequestID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_TransferRequestDelete";
            cmd.CommandType = CommandType.StoredProcedure;            
            // The delete is fully handled by usp_TransferRequestDelete. This method returns
            // nothing and does not report how many rows were removed.
            cmd.Parameters.AddWithValue("@GTransferRequestID",GTransferRequestID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Proposes the next TransferRequestNo for a financial year as a zero-padded string. It
        /// only reads the current maximum and reserves nothing.
        /// </summary>
        public static string GetNextNo(int year, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Casts each number to bigint before taking MAX, so "000041" and "41" count as the
            // same value. ISNULL turns a year with no rows into 0, so the first number is 1. Any
            // non-numeric TransferRequestNo in that year makes the cast fail.
            cmd.CommandText = "SELECT ISNULL(MAX(CAST(TransferRequestNo as bigint)), 0) + 1 as MaxNo From TransferRequest WHERE FinancialYear = @year";
            cmd.Parameters.AddWithValue("@year", year);
            object obj = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            // Pads to six digits: a maximum of 41 gives "000042" and an empty year gives "000001".
            // PadLeft never truncates, so values above 999999 come back longer than six
            // characters.
            string returnValue = obj.ToString().PadLeft(6, '0');
            return returnValue;
        }
    }


}
