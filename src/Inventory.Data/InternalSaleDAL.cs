/*
 * Reads and writes internal sale records in SQL Server through ADO.NET commands, using stored
 * procedures for most operations and inline SQL for the rest. Every public method gets its command
 * from DorsanexConnectionManager.ConfigureCommand, passing the optional connection, transaction
 * and database name, and hands the connection and transaction to CloseConnection once its
 * statements have run. The methods that read rows share ConvertDataRowToObject to turn each reader
 * row into an InternalSaleModel, so every result set they read must carry the same column names.
 * GetNextNo works out the next InternalSaleNo for a financial year from the numbers already
 * stored. The Delete overload that takes a model removes rows in TblSanadRad, TblSanad, SanadKala
 * and InternalSaleItems before the InternalSale row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Static data-access methods for the InternalSale table and its related rows; the class holds
    /// no state, so each call depends only on its arguments and the connection or transaction
    /// passed in.
    /// </summary>
    public sealed class InternalSaleDAL
    {
        #region Convert
        /// <summary>
        /// Maps the reader's current row to a new model; the caller must have already called Read
        /// and got true. Every column named here must exist in the result set, or the indexer
        /// throws, so each procedure, view or query whose rows come through here must return all of
        /// them, including the joined name and code columns.
        /// </summary>
        private static InternalSaleModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Plain-text columns are copied with ToString, so a NULL there becomes an empty
            // string, because DBNull.ToString returns "", and the property is never left null.
            InternalSaleModel InternalSale = new InternalSaleModel();

            InternalSale.InternalSaleNo = iDataReader["InternalSaleNo"].ToString();
            InternalSale.InternalSaleDate = iDataReader["InternalSaleDate"].ToString();
            InternalSale.Description = iDataReader["Description"].ToString();
            InternalSale.RegDate = iDataReader["RegDate"].ToString();

            InternalSale.CreatedDate = iDataReader["CreatedDate"].ToString();
            InternalSale.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
            InternalSale.OkDate = iDataReader["OkDate"].ToString();

            // Value-type columns are checked for DBNull first, so a NULL leaves the model's
            // default value in place instead of making the parse throw.
            if (iDataReader["FinalStatusCode"] != DBNull.Value)
                InternalSale.FinalStatusCode = byte.Parse(iDataReader["FinalStatusCode"].ToString());

            if (iDataReader["FinancialYear"] != DBNull.Value)
                InternalSale.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());

            InternalSale.AtfNo = iDataReader["AtfNo"].ToString();

            // bool.Parse accepts the "True"/"False" text that a bit column's boolean gives from
            // ToString.
            if (iDataReader["SaveSanadWithKardex"] != DBNull.Value)
                InternalSale.SaveSanadWithKardex = bool.Parse(iDataReader["SaveSanadWithKardex"].ToString());


            // Id columns go through ToString and the Guid string constructor, so the column must
            // hold a uniqueidentifier or a string in a format Guid accepts.
            if (iDataReader["GInternalSaleID"] != DBNull.Value)
                InternalSale.GInternalSaleId = new Guid(iDataReader["GInternalSaleID"].ToString());

            if (iDataReader["GCompanyID"] != DBNull.Value)
                InternalSale.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());

            if (iDataReader["GFromInvID"] != DBNull.Value)
                InternalSale.GFromInvId = new Guid(iDataReader["GFromInvID"].ToString());

            InternalSale.FromInvName = iDataReader["FromInvName"].ToString();

            if (iDataReader["GToInvID"] != DBNull.Value)
                InternalSale.GToInvId = new Guid(iDataReader["GToInvID"].ToString());

            InternalSale.ToInvName = iDataReader["ToInvName"].ToString();

            if (iDataReader["GFromBranchId"] != DBNull.Value)
                InternalSale.GFromBranchId = new Guid(iDataReader["GFromBranchId"].ToString());

            InternalSale.FromBranchCode = iDataReader["FromBranchCode"].ToString();
            InternalSale.FromBranchName = iDataReader["FromBranchName"].ToString();

            if (iDataReader["GToBranchId"] != DBNull.Value)
                InternalSale.GToBranchId = new Guid(iDataReader["GToBranchId"].ToString());

            InternalSale.ToBranchCode = iDataReader["ToBranchCode"].ToString();
            InternalSale.ToBranchName = iDataReader["ToBranchName"].ToString();

            if (iDataReader["GSellerId"] != DBNull.Value)
                InternalSale.GSellerId = new Guid(iDataReader["GSellerId"].ToString());

            InternalSale.SellerCode = iDataReader["SellerCode"].ToString();
            InternalSale.SellerName = iDataReader["SellerName"].ToString();

            if (iDataReader["GBuyerId"] != DBNull.Value)
                InternalSale.GBuyerId = new Guid(iDataReader["GBuyerId"].ToString());

            InternalSale.BuyerCode = iDataReader["BuyerCode"].ToString();
            InternalSale.BuyerName = iDataReader["BuyerName"].ToString();

            if (iDataReader["GSanadID"] != DBNull.Value)
                InternalSale.GSanadId = new Guid(iDataReader["GSanadID"].ToString());

            InternalSale.SanadNo = iDataReader["SanadNo"].ToString();

            if (iDataReader["GCreatedBy"] != DBNull.Value)
                InternalSale.GCreatedBy = new Guid(iDataReader["GCreatedBy"].ToString());

            // The column is CreatedByName while the model property is CreateByName, so a rename on
            // either side must keep this mapping in step.
            InternalSale.CreateByName = iDataReader["CreatedByName"].ToString();

            if (iDataReader["GLastUpDatedBy"] != DBNull.Value)
                InternalSale.GLastUpDatedBy = new Guid(iDataReader["GLastUpDatedBy"].ToString());

            InternalSale.LastUpdatedByName = iDataReader["LastUpDatedByName"].ToString();

            if (iDataReader["GOkBy"] != DBNull.Value)
                InternalSale.GOkBy = new Guid(iDataReader["GOkBy"].ToString());

            InternalSale.OkByName = iDataReader["OkByName"].ToString();

            if (iDataReader["SRToInv"] != DBNull.Value)
                InternalSale.SRToInv = bool.Parse(iDataReader["SRToInv"].ToString());

            if (iDataReader["SRFromInv"] != DBNull.Value)
                InternalSale.SRFromInv = bool.Parse(iDataReader["SRFromInv"].ToString());


            InternalSale.FinalStatusName = iDataReader["FinalStatusName"].ToString();
            InternalSale.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());


            if (iDataReader["GSaleRequestID"] != DBNull.Value)
                InternalSale.GSaleRequestId = new Guid(iDataReader["GSaleRequestID"].ToString());

            InternalSale.SaleRequestNo = iDataReader["SaleRequestNo"].ToString();
            // The column is named SaleReqCustName in the result set, while the property uses the
            // longer SaleRequestCustName.
            InternalSale.SaleRequestCustName = iDataReader["SaleReqCustName"].ToString();

            if (iDataReader["CenterProjectId1"] != DBNull.Value)
                InternalSale.CenterProjectId1 = new Guid(iDataReader["CenterProjectId1"].ToString());

            InternalSale.VcpCode1 = iDataReader["VcpCode1"].ToString();
            InternalSale.VcpName1 = iDataReader["VcpName1"].ToString();

            if (iDataReader["CenterProjectId2"] != DBNull.Value)
                InternalSale.CenterProjectId2 = new Guid(iDataReader["CenterProjectId2"].ToString());

            InternalSale.VcpCode2 = iDataReader["VcpCode2"].ToString();
            InternalSale.VcpName2 = iDataReader["VcpName2"].ToString();

            if (iDataReader["MasrafUnitId"] != DBNull.Value)
                InternalSale.MasrafUnitId = new Guid(iDataReader["MasrafUnitId"].ToString());

            InternalSale.MasrafUnitCode = iDataReader["MasrafUnitCode"].ToString();
            InternalSale.MasrafUnitName = iDataReader["MasrafUnitName"].ToString();



            return InternalSale;
        }

        #endregion

        /// <summary>
        /// Adds a new header row through usp_InternalSaleInsert and returns the id that the
        /// procedure produces; the model's own GInternalSaleId is not sent. Guid fields are passed
        /// exactly as they are, so an id that was never set reaches the procedure as an empty Guid
        /// and not as NULL, unlike the reads below.
        /// </summary>
        public static Guid Insert(InternalSaleModel InternalSale, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,string DatabaseName="")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcom.CommandText = "usp_InternalSaleInsert";
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@InternalSaleNo", InternalSale.InternalSaleNo);
            sqlcom.Parameters.AddWithValue("@InternalSaleDate", InternalSale.InternalSaleDate);
            sqlcom.Parameters.AddWithValue("@Description", InternalSale.Description);
            sqlcom.Parameters.AddWithValue("@RegDate", InternalSale.RegDate);
            sqlcom.Parameters.AddWithValue("@CreatedDate", InternalSale.CreatedDate);
            sqlcom.Parameters.AddWithValue("@LastUpdatedDate", InternalSale.LastUpdatedDate);
            sqlcom.Parameters.AddWithValue("@OkDate", InternalSale.OkDate);
            sqlcom.Parameters.AddWithValue("@FinalStatusCode", InternalSale.FinalStatusCode);
            sqlcom.Parameters.AddWithValue("@FinancialYear", InternalSale.FinancialYear);
            sqlcom.Parameters.AddWithValue("@AtfNo", InternalSale.AtfNo);
            sqlcom.Parameters.AddWithValue("@SaveSanadWithKardex", InternalSale.SaveSanadWithKardex);
            sqlcom.Parameters.AddWithValue("@GCompanyID", InternalSale.GCompanyID);
            sqlcom.Parameters.AddWithValue("@GFromInvID", InternalSale.GFromInvId);
            sqlcom.Parameters.AddWithValue("@GToInvID", InternalSale.GToInvId);
            sqlcom.Parameters.AddWithValue("@GSanadID", InternalSale.GSanadId);
            sqlcom.Parameters.AddWithValue("@GCreatedBy", InternalSale.GCreatedBy);
            sqlcom.Parameters.AddWithValue("@GLastUpDatedBy", InternalSale.GLastUpDatedBy);
            sqlcom.Parameters.AddWithValue("@GOkBy", InternalSale.GOkBy);
            sqlcom.Parameters.AddWithValue("@GFromBranchId", InternalSale.GFromBranchId);
            sqlcom.Parameters.AddWithValue("@GToBranchId", InternalSale.GToBranchId);
            sqlcom.Parameters.AddWithValue("@GBuyerId", InternalSale.GBuyerId);
            sqlcom.Parameters.AddWithValue("@GSellerId", InternalSale.GSellerId);
            sqlcom.Parameters.AddWithValue("@SRFromInv", InternalSale.SRFromInv);
            sqlcom.Parameters.AddWithValue("@SRToInv", InternalSale.SRToInv);
            sqlcom.Parameters.AddWithValue("@GSaleRequestID", InternalSale.GSaleRequestId);
            sqlcom.Parameters.AddWithValue("@CenterProjectId1", InternalSale.CenterProjectId1);
            sqlcom.Parameters.AddWithValue("@CenterProjectId2", InternalSale.CenterProjectId2);
            sqlcom.Parameters.AddWithValue("@MasrafUnitId", InternalSale.MasrafUnitId);
            // The procedure must return the new id as the first column of its first row.
            // Convert.ToString turns a missing result into "", and new Guid("") then throws a
            // FormatException, so a procedure that returns nothing makes Insert fail after the row
            // may already have been written.
            Guid Result = new Guid(Convert.ToString(sqlcom.ExecuteScalar()));

            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);

            return Result;
        }

        /// <summary>
        /// Returns the next sale number for a year as a zero-padded string of at least six
        /// characters. The query casts every stored InternalSaleNo for that year to BIGINT, so all
        /// of them must be numeric text, or SQL Server raises a conversion error.
        /// </summary>
        public static string GetNextNo(int year, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // ISNULL covers a year with no rows. For example, no rows gives 0+1 = 1, and a highest
            // stored number of "000041" gives 41+1 = 42.
            sqlcom.CommandText = "SELECT ISNULL(MAX(CAST(InternalSaleNo AS BIGINT)),0)+1 AS MaxNo FROM InternalSale WHERE FinancialYear = @year";
            sqlcom.Parameters.AddWithValue("@year", year);
            object obj = sqlcom.ExecuteScalar();

            // Padding turns 1 into "000001" and 42 into "000042". PadLeft never shortens, so
            // 1234567 stays seven digits, and those longer numbers then no longer line up with
            // six-digit ones when sorted as text.
            string res = obj.ToString().PadLeft(6,'0');
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);

            return res;
        }

        /// <summary>
        /// Loads one sale by id through usp_InternalSaleSelect and returns null when the procedure
        /// yields no row. If it yields several rows, only the first is mapped.
        /// </summary>
        public static InternalSaleModel Select(Guid gInternalSaleID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,string DatabaseName="")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcom.CommandText = "usp_InternalSaleSelect";
            sqlcom.CommandType = CommandType.StoredProcedure;
            // An empty Guid is sent as SQL NULL, so what comes back in that case depends entirely
            // on how the procedure treats a NULL id.
            if (gInternalSaleID == default(Guid))
                sqlcom.Parameters.AddWithValue("@GInternalSaleID", DBNull.Value);
            else
                sqlcom.Parameters.AddWithValue("@GInternalSaleID", gInternalSaleID);
            // The reader is closed before CloseConnection is called, because a connection cannot
            // be reused or released cleanly while a reader is still open on it.
            IDataReader Result = sqlcom.ExecuteReader();
            InternalSaleModel InternalSale = null;
            if (Result.Read())
                InternalSale = ConvertDataRowToObject(Result);
            Result.Close();

            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);

            return InternalSale;
        }

        /// <summary>
        /// Returns the raw scalar from usp_InternalSaleSelectByGFromInvIDTop, untyped. By ADO.NET
        /// rules, ExecuteScalar gives null when there is no row and DBNull.Value when the first
        /// column is NULL, so callers must test for both before casting.
        /// </summary>
        public static object SelectByGFromInvIDTop(Guid gFromInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcom.CommandText = "usp_InternalSaleSelectByGFromInvIDTop";
            sqlcom.CommandType = CommandType.StoredProcedure;
            // As in Select, an empty Guid is turned into SQL NULL before the call.
            if (gFromInvID == default(Guid))
                sqlcom.Parameters.AddWithValue("@GFromInvID", DBNull.Value);
            else
                sqlcom.Parameters.AddWithValue("@GFromInvID", gFromInvID);
            object Result = sqlcom.ExecuteScalar();


            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);

            return Result;
        }

        /// <summary>
        /// Mirrors SelectByGFromInvIDTop for the destination inventory: an empty Guid is sent as
        /// NULL, and the result can be null, DBNull or the first column's value.
        /// </summary>
        public static object SelectByGToInvIDTop(Guid gToInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcom.CommandText = "usp_InternalSaleSelectByGToInvIDTop";
            sqlcom.CommandType = CommandType.StoredProcedure;
            if (gToInvID == default(Guid))
                sqlcom.Parameters.AddWithValue("@GToInvID", DBNull.Value);
            else
                sqlcom.Parameters.AddWithValue("@GToInvID", gToInvID);
            object Result = sqlcom.ExecuteScalar();


            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);

            return Result;
        }

        /// <summary>
        /// Reads every row that usp_InternalSaleSelectAll returns. The result is an empty list,
        /// never null, when there are no rows.
        /// </summary>
        public static List<InternalSaleModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null,string DatabaseName="")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcom.CommandText = "usp_InternalSaleSelectAll";
            sqlcom.CommandType = CommandType.StoredProcedure;
            IDataReader Result = sqlcom.ExecuteReader();
            List<InternalSaleModel> InternalSaleList = new List<InternalSaleModel>();
            while (Result.Read())
                InternalSaleList.Add(ConvertDataRowToObject(Result));
            Result.Close();

            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);

            return InternalSaleList;
        }

        /// <summary>
        /// Overwrites a sale through usp_InternalSaleUpdate using the model's GInternalSaleId
        /// together with every stored field, so a caller changing one field must first load the
        /// whole model, or it will send defaults for the others. Unlike Select and Delete, an empty
        /// id is passed through as-is and not converted to NULL.
        /// </summary>
        public static void Update(InternalSaleModel InternalSale, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,string DatabaseName="")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcom.CommandText = "usp_InternalSaleUpdate";
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@GInternalSaleID", InternalSale.GInternalSaleId);
            sqlcom.Parameters.AddWithValue("@InternalSaleNo", InternalSale.InternalSaleNo);
            sqlcom.Parameters.AddWithValue("@InternalSaleDate", InternalSale.InternalSaleDate);
            sqlcom.Parameters.AddWithValue("@Description", InternalSale.Description);
            sqlcom.Parameters.AddWithValue("@RegDate", InternalSale.RegDate);
            sqlcom.Parameters.AddWithValue("@CreatedDate", InternalSale.CreatedDate);
            sqlcom.Parameters.AddWithValue("@LastUpdatedDate", InternalSale.LastUpdatedDate);
            sqlcom.Parameters.AddWithValue("@OkDate", InternalSale.OkDate);
            sqlcom.Parameters.AddWithValue("@FinalStatusCode", InternalSale.FinalStatusCode);
            sqlcom.Parameters.AddWithValue("@FinancialYear", InternalSale.FinancialYear);
            sqlcom.Parameters.AddWithValue("@AtfNo", InternalSale.AtfNo);
            sqlcom.Parameters.AddWithValue("@SaveSanadWithKardex", InternalSale.SaveSanadWithKardex);
            sqlcom.Parameters.AddWithValue("@GCompanyID", InternalSale.GCompanyID);
            sqlcom.Parameters.AddWithValue("@GFromInvID", InternalSale.GFromInvId);
            sqlcom.Parameters.AddWithValue("@GToInvID", InternalSale.GToInvId);
            sqlcom.Parameters.AddWithValue("@GSanadID", InternalSale.GSanadId);
            sqlcom.Parameters.AddWithValue("@GCreatedBy", InternalSale.GCreatedBy);
            sqlcom.Parameters.AddWithValue("@GLastUpDatedBy", InternalSale.GLastUpDatedBy);
            sqlcom.Parameters.AddWithValue("@GOkBy", InternalSale.GOkBy);
            sqlcom.Parameters.AddWithValue("@GFromBranchId", InternalSale.GFromBranchId);
            sqlcom.Parameters.AddWithValue("@GToBranchId", InternalSale.GToBranchId);
            sqlcom.Parameters.AddWithValue("@GBuyerId", InternalSale.GBuyerId);
            sqlcom.Parameters.AddWithValue("@GSellerId", InternalSale.GSellerId);
            sqlcom.Parameters.AddWithValue("@SRFromInv", InternalSale.SRFromInv);
            sqlcom.Parameters.AddWithValue("@SRToInv", InternalSale.SRToInv);
            sqlcom.Parameters.AddWithValue("@GSaleRequestID", InternalSale.GSaleRequestId);
            sqlcom.Parameters.AddWithValue("@CenterProjectId1", InternalSale.CenterProjectId1);
            sqlcom.Parameters.AddWithValue("@CenterProjectId2", InternalSale.CenterProjectId2);
            sqlcom.Parameters.AddWithValue("@MasrafUnitId", InternalSale.MasrafUnitId);
            sqlcom.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes a header row by id through usp_InternalSaleDelete. An empty Guid is sent as
        /// NULL, and what that deletes is up to the procedure.
        /// </summary>
        public static void Delete(Guid gInternalSaleID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,string DatabaseName="")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcom.CommandText = "usp_InternalSaleDelete";
            sqlcom.CommandType = CommandType.StoredProcedure;
            if (gInternalSaleID == default(Guid))
                sqlcom.Parameters.AddWithValue("@GInternalSaleID", DBNull.Value);
            else
                sqlcom.Parameters.AddWithValue("@GInternalSaleID", gInternalSaleID);
            sqlcom.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes a sale and the rows that hang off it, one statement at a time on the same
        /// command: TblSanadRad then TblSanad by the sale's GSanadId, SanadKala rows whose GOperId
        /// is the sale id and whose OperKind matches the argument, the item rows, and last the
        /// header. Without a transaction, each statement commits on its own, so a failure partway
        /// leaves the earlier deletes in place. Passing sqlTran lets the caller roll all of them
        /// back together.
        /// </summary>
        public static void Delete(InternalSaleModel InternalSale, byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Two statements in one batch share the single @GSanadId parameter; the TblSanadRad
            // rows go before their TblSanad row.
            sqlcom.CommandText = @"DELETE FROM TblSanadRad WHERE GSanadId = @GSanadId
                                 DELETE FROM TblSanad    WHERE GSanadId = @GSanadId";
            sqlcom.Parameters.AddWithValue("@GSanadId", InternalSale.GSanadId);
            sqlcom.ExecuteNonQuery();

            // Parameters.Clear is needed before each new statement because the command object is
            // reused, and a parameter name left over from an earlier step would otherwise be sent
            // again.
            sqlcom.CommandText = "DELETE FROM SanadKala WHERE OperKind = @OperKind AND GOperId = @GOperId";
            sqlcom.Parameters.Clear();
            sqlcom.Parameters.AddWithValue("@OperKind", OperKind);
            sqlcom.Parameters.AddWithValue("@GOperId", InternalSale.GInternalSaleId);
            sqlcom.ExecuteNonQuery();

            sqlcom.CommandText = "DELETE FROM InternalSaleItems WHERE GInternalSaleID = @GInternalSaleID";
            sqlcom.Parameters.Clear();
            sqlcom.Parameters.AddWithValue("@GInternalSaleID", InternalSale.GInternalSaleId);
            sqlcom.ExecuteNonQuery();

            sqlcom.CommandText = "DELETE FROM InternalSale WHERE GInternalSaleID = @GInternalSaleID";
            sqlcom.Parameters.Clear();
            sqlcom.Parameters.AddWithValue("@GInternalSaleID", InternalSale.GInternalSaleId);
            sqlcom.ExecuteNonQuery();



            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Returns the sales of one financial year in which the given user appears in InvUser for
        /// either the source or the destination inventory, newest number first.
        /// </summary>
        public static List<InternalSaleModel> SelectAllByFinancialYear(int FinancialYear, Guid gUCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The two LEFT JOINs let a match on either side qualify a row. DISTINCT collapses the
            // duplicates that appear when the user is linked to both inventories or several
            // InvUser rows match. Ordering is on the text of InternalSaleNo, which matches numeric
            // order only while every number has the same width, for example "000042" sorting after
            // "000041".
            sqlcom.CommandText = @"SELECT DISTINCT View_InternalSale.* 
FROM View_InternalSale LEFT OUTER JOIN InvUser ON
    View_InternalSale.GFromInvID = InvUser.GInvID LEFT OUTER JOIN InvUser AS InvUser_1 ON
    View_InternalSale.GToInvID = InvUser_1.GInvID
WHERE (View_InternalSale.FinancialYear = @FinancialYear) AND 
    (InvUser.GuCode = @GuCode OR InvUser_1.GuCode = @GuCode)
ORDER BY InternalSaleNo DESC";
            sqlcom.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlcom.Parameters.AddWithValue("@GuCode", gUCode);
            IDataReader Result = sqlcom.ExecuteReader();
            List<InternalSaleModel> InternalSaleList = new List<InternalSaleModel>();
            while (Result.Read())
                InternalSaleList.Add(ConvertDataRowToObject(Result));
            Result.Close();

            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);

            return InternalSaleList;
        }
        /// <summary>
        /// Points a sale at its GSanadId without touching any other column. This method has no
        /// defaults, so the caller must always pass the connection, transaction and database name,
        /// even if they are null or empty.
        /// </summary>
        public static void UpdateSanad(InternalSaleModel InternalSale, SqlConnection sqlcon, SqlTransaction sqlTran, string DatabaseName)
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcom.CommandText = "UPDATE InternalSale SET GSanadId = @GSanadId WHERE GInternalSaleId = @GInternalSaleId";
            sqlcom.Parameters.AddWithValue("@GInternalSaleID", InternalSale.GInternalSaleId);
            sqlcom.Parameters.AddWithValue("@GSanadID", InternalSale.GSanadId);
            sqlcom.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Records approval in a single UPDATE: approver, approval date text and final status code
        /// are set together, so a sale never has one of them changed without the others.
        /// </summary>
        public static void UpdateForOK(Guid gInternalSaleID, Guid gOkBy, string okDate, byte finalStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,string DatabaseName="")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcom.CommandText = "UPDATE InternalSale SET GOkBy = @GOkBy, OkDate = @OkDate, FinalStatusCode = @FinalStatusCode WHERE GInternalSaleID = @GInternalSaleID";
            sqlcom.Parameters.AddWithValue("@GInternalSaleID", gInternalSaleID);
            sqlcom.Parameters.AddWithValue("@GOkBy", gOkBy);
            sqlcom.Parameters.AddWithValue("@OkDate", okDate);
            sqlcom.Parameters.AddWithValue("@FinalStatusCode", finalStatusCode);
            sqlcom.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Builds a one-sale DataSet for printing or reporting. The columns are renamed to
        /// localized captions, and the twenty-six TakmilDetail columns C0001 to C0026 are added.
        /// </summary>
        public static DataSet SelectForPrint(Guid GInternalSaleID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
			SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

			// LEFT OUTER JOINs keep the sale row when a creator, approver, last editor or
			// TakmilDetail row is missing; those columns then come back NULL. The three TUA_User
			// joins all read uName, one per role.
			sqlcom.CommandText = @"SELECT Trn.InternalSaleID, Trn.GInternalSaleID, Trn.InternalSaleNo AS [کد انتقال], Trn.InternalSaleDate AS تاریخ, Trn.Description AS [شرح انتقال کالا], 
	Trn.RegDate AS [تاریخ ثبت], BuyerCode AS [کد خریدار], BuyerName AS [نام خریدار], SellerCode AS [کد فروشنده], SellerName AS [نام فروشنده], 
	FromBranchName AS [شعبه مبدأ], ToBranchName AS [شعبه مقصد], Trn.CreatedDate AS [تاریخ ایجاد], Trn.LastUpdatedDate AS [تاریخ آخرین ویرایش], 
	Trn.OkDate AS [تاریخ تائید], Trn.AtfNo AS عطف, Trn.FromInvCode AS [کد انبار مبدأ], Trn.FromInvName AS [نام انبار مبدأ], Trn.ToInvCode AS [کد انبار مقصد], 
	Trn.ToInvName AS [نام انبار مقصد], Trn.FinalStatusName AS وضعیت, Cr.uName AS [ایجاد کننده], OkBy.uName AS [تائید کننده], Updater.uName AS [آخرین ویرایش کننده], 
	TD.C0001 AS [تکمیلی 1], TD.C0002 AS [تکمیلی 2], TD.C0003 AS [تکمیلی 3], TD.C0004 AS [تکمیلی 4], TD.C0005 AS [تکمیلی 5], TD.C0006 AS [تکمیلی 6], 
	TD.C0007 AS [تکمیلی 7], TD.C0008 AS [تکمیلی 8], TD.C0009 AS [تکمیلی 9], TD.C0010 AS [تکمیلی 10], TD.C0011 AS [تکمیلی 11], TD.C0012 AS [تکمیلی 12], 
	TD.C0013 AS [تکمیلی 13], TD.C0014 AS [تکمیلی 14], TD.C0015 AS [تکمیلی 15], TD.C0016 AS [تکمیلی 16], TD.C0017 AS [تکمیلی 17], TD.C0018 AS [تکمیلی 18], 
	TD.C0019 AS [تکمیلی 19], TD.C0020 AS [تکمیلی 20], TD.C0021 AS [تکمیلی 21], TD.C0022 AS [تکمیلی 22], TD.C0023 AS [تکمیلی 23], TD.C0024 AS [تکمیلی 24], 
	TD.C0025 AS [تکمیلی 25], TD.C0026 AS [تکمیلی 26], Trn.VcpCode1 AS [کد مرکز هزینه پروژه 1], Trn.VcpName1 AS [نام مرکز هزینه پروژه 1], 
	Trn.VcpCode2 AS [کد مرکز هزینه پروژه 2], Trn.VcpName2 AS [نام مرکز هزینه پروژه 2], Trn.SaleRequestNo AS [شماره درخواست فروش], 
	Trn.SaleReqCustName AS [نام مشتری درخواست فروش], Trn.MasrafUnitCode AS [کد واحد مصرف], Trn.MasrafUnitName AS [نام واحد مصرف]
FROM  dbo.View_InternalSale AS Trn LEFT OUTER JOIN
      dbo.TUA_User AS Cr ON Trn.GCreatedBy = Cr.GuCode LEFT OUTER JOIN
      dbo.TUA_User AS OkBy ON Trn.GOkBy = OkBy.GuCode LEFT OUTER JOIN
      dbo.TUA_User AS Updater ON Trn.GLastUpDatedBy = Updater.GuCode LEFT OUTER JOIN 
	  dbo.TakmilDetail AS TD ON Trn.GInternalSaleID = TD.GOperID
WHERE Trn.GInternalSaleID = @GInternalSaleID";

			// The id is passed straight through even when empty, so an empty Guid simply matches
			// no sale and yields an empty table.
			sqlcom.Parameters.AddWithValue("@GInternalSaleID", GInternalSaleID);

			DataSet ds = DorsanexConnectionManager.ExecuteDataset(sqlcom);

			DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);

			return ds;
		}

        /// <summary>
        /// Runs usp_InternalSaleSanadChange over a date range given as strings. The format of those
        /// strings and the work done are set by the procedure. This method has no defaults, so the
        /// caller must always supply the connection, transaction and database name.
        /// </summary>
        public static void ChaneSanadByKardex(string FromDate, string ToDate, SqlConnection sqlcon, SqlTransaction sqlTran, string DatabaseName)
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcom.CommandText = "usp_InternalSaleSanadChange";
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@FromDate", FromDate);
            sqlcom.Parameters.AddWithValue("@ToDate", ToDate);
            sqlcom.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }
    }
}
