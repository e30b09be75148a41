/*
 * Maps transfer records between tblTransfer (with its items, related sanad rows and views) and
 * TransferModel objects using static ADO.NET calls. Every public method follows one sequence: get
 * a command from DorsanexConnectionManager.ConfigureCommand using the optional connection,
 * transaction and database name, then set stored-procedure or inline SQL text and its parameters,
 * then execute it, then pass the command's connection and the transaction to
 * DorsanexConnectionManager.CloseConnection. Readers become models through one of two mappers.
 * ConvertDataRowToObject handles full rows from procedures and View_Transfer.
 * ConvertDataRowToObjectInvInfo handles the grouped monthly query with warehouse account data. The
 * class keeps no state, so the only context shared between calls is the connection and transaction
 * the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public sealed class TransferDAL
    {
        #region Private Methods

        /// <summary>
        /// Builds a TransferModel from the reader's current row, so the caller must already have
        /// called Read and got true. Text columns use ToString, which turns a DBNull into an empty
        /// string. Most Guid, byte, int and bool columns are guarded by a DBNull check and keep the
        /// model's default when null. Every column named here must be in the result set, because
        /// the reader's string indexer throws for an unknown name. So any procedure or view feeding
        /// this method must return all of them, including uName, SaleReqCustName and the Vcp,
        /// MasrafUnit, Tahvil and SubDetail columns.
        /// </summary>
        private static TransferModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var item = new TransferModel ();
            item.TransferNo = iDataReader["TransferNo"].ToString();
            item.TransferDate = iDataReader["TransferDate"].ToString();
            item.Description = iDataReader["Description"].ToString();
            item.RegDate = iDataReader["RegDate"].ToString();
            item.CreatedDate = iDataReader["CreatedDate"].ToString();
            item.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
            item.OkDate = iDataReader["OkDate"].ToString();
            // Byte.Parse works on the text form, so the stored value must read as a number from 0
            // to 255; for example a stored 2 becomes "2" and then the byte 2.
            if (iDataReader["FinalStatusCode"] != DBNull.Value) item.FinalStatusCode = Byte.Parse(iDataReader["FinalStatusCode"].ToString());
            if (iDataReader["FinancialYear"] != DBNull.Value) item.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
            item.AtfNo = iDataReader["AtfNo"].ToString();
            // Guids pass through their string form; a uniqueidentifier column renders as
            // hyphenated text that new Guid(string) accepts.
            if (iDataReader["GTransferID"] != DBNull.Value) item.GTransferID = new Guid(iDataReader["GTransferID"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value) item.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GFromInvID"] != DBNull.Value) item.GFromInvID = new Guid(iDataReader["GFromInvID"].ToString());
            if (iDataReader["GToInvID"] != DBNull.Value) item.GToInvID = new Guid(iDataReader["GToInvID"].ToString());
            if (iDataReader["GSanadID"] != DBNull.Value) item.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
            item.SanadNo = iDataReader["SanadNo"].ToString();
            if (iDataReader["GCreatedBy"] != DBNull.Value) item.GCreatedBy = new Guid(iDataReader["GCreatedBy"].ToString());
            if (iDataReader["GLastUpDatedBy"] != DBNull.Value) item.GLastUpDatedBy = new Guid(iDataReader["GLastUpDatedBy"].ToString());
            if (iDataReader["GOkBy"] != DBNull.Value) item.GOkBy = new Guid(iDataReader["GOkBy"].ToString());
            // A bit column renders as "True" or "False", which bool.Parse accepts.
            if (iDataReader["SRToInv"] != DBNull.Value) item.SRToInv = bool.Parse(iDataReader["SRToInv"].ToString());
            if ((iDataReader["SRFromInv"] != DBNull.Value)) item.SRFromInv = bool.Parse(iDataReader["SRFromInv"].ToString());
            item.FinalStatusName = iDataReader["FinalStatusName"].ToString();
            item.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
            item.FromInvName = iDataReader["FromInvName"].ToString();
            item.ToInvName = iDataReader["ToInvName"].ToString();
            // The creator's display name arrives in a column called uName and is stored as
            // CreateByName.
            item.CreateByName = iDataReader["uName"].ToString();
            if (iDataReader["GSaleRequestID"] != DBNull.Value) item.GSaleRequestID = new Guid(iDataReader["GSaleRequestID"].ToString());
            item.SaleRequestNo = iDataReader["SaleRequestNo"].ToString();
            item.SaleRequestCustName = iDataReader["SaleReqCustName"].ToString();
            if (iDataReader["CenterProjectId1"] != DBNull.Value) item.CenterProjectId1 = new Guid(iDataReader["CenterProjectId1"].ToString());
            item.VcpCode1 = iDataReader["VcpCode1"].ToString();
            item.VcpName1 = iDataReader["VcpName1"].ToString();
            if (iDataReader["CenterProjectId2"] != DBNull.Value) item.CenterProjectId2 = new Guid(iDataReader["CenterProjectId2"].ToString());
            item.VcpCode2 = iDataReader["VcpCode2"].ToString();
            item.VcpName2 = iDataReader["VcpName2"].ToString();
            if (iDataReader["MasrafUnitId"] != DBNull.Value) item.MasrafUnitId = new Guid(iDataReader["MasrafUnitId"].ToString());
            item.MasrafUnitCode = iDataReader["MasrafUnitCode"].ToString();
            item.MasrafUnitName = iDataReader["MasrafUnitName"].ToString();
            item.TahvilDate = iDataReader["TahvilDate"].ToString();
            item.TahvilDesc = iDataReader["TahvilDesc"].ToString();
            item.TahvilGirande = iDataReader["TahvilGirande"].ToString();
            item.TahvilTime = iDataReader["TahvilTime"].ToString();
            if (iDataReader["GTransferRequestID"] != DBNull.Value) item.GTransferRequestID = new Guid(iDataReader["GTransferRequestID"].ToString());
            if (iDataReader["GTafzilID"] != DBNull.Value) item.GTafzilID = new Guid(iDataReader["GTafzilID"].ToString());
            item.SubDetailCode = iDataReader["SubDetailCode"].ToString();
            item.SubDetailName = iDataReader["SubDetailName"].ToString();
            if (iDataReader["GTafzilID5"] != DBNull.Value) item.GTafzilID5 = new Guid(iDataReader["GTafzilID5"].ToString());
            item.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
            item.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
            if (iDataReader["GTafzilID6"] != DBNull.Value) item.GTafzilID6 = new Guid(iDataReader["GTafzilID6"].ToString());
            item.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
            item.SubDetailName6 = iDataReader["SubDetailName6"].ToString();

            return item;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a transfer through usp_tblTransferInsert and returns the key the procedure sends
        /// back as its scalar result. The company, source and destination warehouse, sanad,
        /// creator, last-updater and approver Guids are sent as DBNull when unset.
        /// GTransferRequestID, GSaleRequestID, the centre-project, MasrafUnit and GTafzil ids are
        /// sent unchanged, so an unset one reaches the procedure as a value rather than NULL. A
        /// null string property leaves its parameter without a value, which SQL Server reports as a
        /// missing parameter unless the procedure gives it a default.
        /// </summary>
        public static Guid Insert(TransferModel Transfer, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_tblTransferInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@TransferNo", Transfer.TransferNo);
            cmd.Parameters.AddWithValue("@TransferDate", Transfer.TransferDate);
            cmd.Parameters.AddWithValue("@Description", Transfer.Description);
            cmd.Parameters.AddWithValue("@RegDate", Transfer.RegDate);
            cmd.Parameters.AddWithValue("@CreatedDate", Transfer.CreatedDate);
            cmd.Parameters.AddWithValue("@LastUpdatedDate", Transfer.LastUpdatedDate);
            cmd.Parameters.AddWithValue("@OkDate", Transfer.OkDate);
            cmd.Parameters.AddWithValue("@FinalStatusCode", Transfer.FinalStatusCode);
            cmd.Parameters.AddWithValue("@FinancialYear", Transfer.FinancialYear);
            cmd.Parameters.AddWithValue("@AtfNo", Transfer.AtfNo);
            cmd.Parameters.AddWithValue("@GTransferRequestID", Transfer.GTransferRequestID);
            // Here an empty Guid means "not set" and is sent as NULL.
            if (Transfer.GCompanyID == default(Guid)) cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GCompanyID", Transfer.GCompanyID);
            if (Transfer.GFromInvID == default(Guid)) cmd.Parameters.AddWithValue("@GFromInvID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GFromInvID", Transfer.GFromInvID);
            if (Transfer.GToInvID == default(Guid)) cmd.Parameters.AddWithValue("@GToInvID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GToInvID", Transfer.GToInvID);
            if (Transfer.GSanadID == default(Guid)) cmd.Parameters.AddWithValue("@GSanadID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GSanadID", Transfer.GSanadID);
            if (Transfer.GCreatedBy == default(Guid)) cmd.Parameters.AddWithValue("@GCreatedBy", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GCreatedBy", Transfer.GCreatedBy);
            if (Transfer.GLastUpDatedBy == default(Guid)) cmd.Parameters.AddWithValue("@GLastUpDatedBy", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GLastUpDatedBy", Transfer.GLastUpDatedBy);
            if (Transfer.GOkBy == default(Guid)) cmd.Parameters.AddWithValue("@GOkBy", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GOkBy", Transfer.GOkBy);
            cmd.Parameters.AddWithValue("@SRFromInv", Transfer.SRFromInv);
            cmd.Parameters.AddWithValue("@SRToInv", Transfer.SRToInv);
            cmd.Parameters.AddWithValue("@GSaleRequestID", Transfer.GSaleRequestID);
            cmd.Parameters.AddWithValue("@CenterProjectId1", Transfer.CenterProjectId1);
            cmd.Parameters.AddWithValue("@CenterProjectId2", Transfer.CenterProjectId2);
            cmd.Parameters.AddWithValue("@MasrafUnitId", Transfer.MasrafUnitId);
            cmd.Parameters.AddWithValue("@GTafzilID", Transfer.GTafzilID);
            cmd.Parameters.AddWithValue("@GTafzilID5", Transfer.GTafzilID5);
            cmd.Parameters.AddWithValue("@GTafzilID6", Transfer.GTafzilID6);

            // Convert.ToString turns the scalar into text for the Guid constructor. If the
            // procedure returns no row, the scalar is null, the text is empty and new Guid throws
            // FormatException.
            Guid result = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return result;
        }

        public static Guid InsertWithId(TransferModel Transfer, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_tblTransferInsertWithId";
            cmd.CommandType = CommandType.StoredProcedure;

            // The key is passed unchanged, with no mapping of an empty Guid to NULL.
            cmd.Parameters.AddWithValue("@GTransferID", Transfer.GTransferID);
            cmd.Parameters.AddWithValue("@TransferNo", Transfer.TransferNo);
            cmd.Parameters.AddWithValue("@TransferDate", Transfer.TransferDate);
            cmd.Parameters.AddWithValue("@Description", Transfer.Description);
            cmd.Parameters.AddWithValue("@RegDate", Transfer.RegDate);
            cmd.Parameters.AddWithValue("@CreatedDate", Transfer.CreatedDate);
            cmd.Parameters.AddWithValue("@LastUpdatedDate", Transfer.LastUpdatedDate);
            cmd.Parameters.AddWithValue("@OkDate", Transfer.OkDate);
            cmd.Parameters.AddWithValue("@FinalStatusCode", Transfer.FinalStatusCode);
            cmd.Parameters.AddWithValue("@FinancialYear", Transfer.FinancialYear);
            cmd.Parameters.AddWithValue("@AtfNo", Transfer.AtfNo);
            cmd.Parameters.AddWithValue("@GTransferRequestID", Transfer.GTransferRequestID);
            if (Transfer.GCompanyID == default(Guid)) cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GCompanyID", Transfer.GCompanyID);
            if (Transfer.GFromInvID == default(Guid)) cmd.Parameters.AddWithValue("@GFromInvID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GFromInvID", Transfer.GFromInvID);
            if (Transfer.GToInvID == default(Guid)) cmd.Parameters.AddWithValue("@GToInvID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GToInvID", Transfer.GToInvID);
            if (Transfer.GSanadID == default(Guid)) cmd.Parameters.AddWithValue("@GSanadID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GSanadID", Transfer.GSanadID);
            if (Transfer.GCreatedBy == default(Guid)) cmd.Parameters.AddWithValue("@GCreatedBy", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GCreatedBy", Transfer.GCreatedBy);
            if (Transfer.GLastUpDatedBy == default(Guid)) cmd.Parameters.AddWithValue("@GLastUpDatedBy", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GLastUpDatedBy", Transfer.GLastUpDatedBy);
            if (Transfer.GOkBy == default(Guid)) cmd.Parameters.AddWithValue("@GOkBy", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GOkBy", Transfer.GOkBy);
            cmd.Parameters.AddWithValue("@SRFromInv", Transfer.SRFromInv);
            cmd.Parameters.AddWithValue("@SRToInv", Transfer.SRToInv);
            cmd.Parameters.AddWithValue("@GSaleRequestID", Transfer.GSaleRequestID);
            cmd.Parameters.AddWithValue("@CenterProjectId1", Transfer.CenterProjectId1);
            cmd.Parameters.AddWithValue("@CenterProjectId2", Transfer.CenterProjectId2);
            cmd.Parameters.AddWithValue("@MasrafUnitId", Transfer.MasrafUnitId);
            cmd.Parameters.AddWithValue("@GTafzilID", Transfer.GTafzilID);
            cmd.Parameters.AddWithValue("@GTafzilID5", Transfer.GTafzilID5);
            cmd.Parameters.AddWithValue("@GTafzilID6", Transfer.GTafzilID6);

            Guid result = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return result;
        }

        /// <summary>
        /// Loads one transfer by key through usp_tblTransferSelect and returns null when the
        /// procedure yields no row. Only the first row is read, and any further rows are ignored.
        /// An empty gTransferID is sent as NULL.
        /// </summary>
        public static TransferModel Select(Guid gTransferID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_tblTransferSelect";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gTransferID == default(Guid)) cmd.Parameters.AddWithValue("@GTransferID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GTransferID", gTransferID);

            TransferModel result = null;
            // The finally block runs the connection close even when ExecuteReader or the mapping
            // throws. The using block disposes the reader before that close.
            try
            {
                using (IDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                        result =  ConvertDataRowToObject(dr);
                }
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;

        }

        /// <summary>
        /// Returns the next transfer number for a financial year: one more than the highest numeric
        /// TransferNo of that year, zero-padded to six characters. For example, with stored numbers
        /// 000041 and 000007 the query returns 42 and the method returns "000042". A year with no
        /// transfers gives ISNULL(NULL,0)+1 = 1 and so "000001". A number longer than six digits,
        /// such as 1234567, passes through PadLeft unchanged. The CAST needs TransferNo to hold
        /// numeric text, else SQL Server raises a conversion error.
        /// </summary>
        public static string GetNextNo(int year, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "SELECT ISNULL(MAX(CAST(TransferNo AS BIGINT)),0)+1 AS MaxNo FROM tblTransfer WHERE FinancialYear = @year";

            cmd.Parameters.AddWithValue("@year", year);

            object result = cmd.ExecuteScalar();

            string res = result.ToString().PadLeft(6, '0');

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return res;

        }

        /// <summary>
        /// Returns the raw first column of the first row from usp_tblTransferSelectByGFromInvIDTop
        /// for a source warehouse. ExecuteScalar yields null when there are no rows and
        /// DBNull.Value when that cell is NULL, so callers must test for both. An empty id is sent
        /// as NULL.
        /// </summary>
        public static object SelectByGFromInvIDTop(Guid gFromInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_tblTransferSelectByGFromInvIDTop";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gFromInvID == default(Guid)) cmd.Parameters.AddWithValue("@GFromInvID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GFromInvID", gFromInvID);

            object result = cmd.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;

        }

        /// <summary>
        /// Same contract as SelectByGFromInvIDTop, keyed on the destination warehouse through
        /// usp_tblTransferSelectByGToInvIDTop.
        /// </summary>
        public static object SelectByGToInvIDTop(Guid gToInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_tblTransferSelectByGToInvIDTop";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gToInvID == default(Guid)) cmd.Parameters.AddWithValue("@GToInvID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GToInvID", gToInvID);

            object result = cmd.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;

        }

        /// <summary>
        /// Reads every row from usp_tblTransferSelectAll into a list, in the procedure's order; an
        /// empty result gives an empty list, never null.
        /// </summary>
        public static List<TransferModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_tblTransferSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            List<TransferModel> result = new List<TransferModel>();
            try
            {
                using (IDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                        result.Add(ConvertDataRowToObject(dr));
                }
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;

        }

        /// <summary>
        /// Passes every column of the model, not only changed ones, to usp_tblTransferUpdate. NULL
        /// mapping is the same as in Insert, plus GTransferID. The row count from ExecuteNonQuery
        /// is dropped, so the caller cannot tell whether any row matched.
        /// </summary>
        public static void Update(TransferModel Transfer, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_tblTransferUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@TransferNo", Transfer.TransferNo);
            cmd.Parameters.AddWithValue("@TransferDate", Transfer.TransferDate);
            cmd.Parameters.AddWithValue("@Description", Transfer.Description);
            cmd.Parameters.AddWithValue("@RegDate", Transfer.RegDate);
            cmd.Parameters.AddWithValue("@CreatedDate", Transfer.CreatedDate);
            cmd.Parameters.AddWithValue("@LastUpdatedDate", Transfer.LastUpdatedDate);
            cmd.Parameters.AddWithValue("@OkDate", Transfer.OkDate);
            cmd.Parameters.AddWithValue("@FinalStatusCode", Transfer.FinalStatusCode);
            cmd.Parameters.AddWithValue("@FinancialYear", Transfer.FinancialYear);
            cmd.Parameters.AddWithValue("@AtfNo", Transfer.AtfNo);
            // GTransferID is the one Guid here that Insert does not send; an empty one is sent as
            // NULL.
            if (Transfer.GTransferID == default(Guid)) cmd.Parameters.AddWithValue("@GTransferID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GTransferID", Transfer.GTransferID);
            if (Transfer.GCompanyID == default(Guid)) cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GCompanyID", Transfer.GCompanyID);
            if (Transfer.GFromInvID == default(Guid)) cmd.Parameters.AddWithValue("@GFromInvID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GFromInvID", Transfer.GFromInvID);
            if (Transfer.GToInvID == default(Guid)) cmd.Parameters.AddWithValue("@GToInvID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GToInvID", Transfer.GToInvID);
            if (Transfer.GSanadID == default(Guid)) cmd.Parameters.AddWithValue("@GSanadID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GSanadID", Transfer.GSanadID);
            if (Transfer.GCreatedBy == default(Guid)) cmd.Parameters.AddWithValue("@GCreatedBy", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GCreatedBy", Transfer.GCreatedBy);
            if (Transfer.GLastUpDatedBy == default(Guid)) cmd.Parameters.AddWithValue("@GLastUpDatedBy", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GLastUpDatedBy", Transfer.GLastUpDatedBy);
            if (Transfer.GOkBy == default(Guid)) cmd.Parameters.AddWithValue("@GOkBy", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GOkBy", Transfer.GOkBy);
            cmd.Parameters.AddWithValue("@SRFromInv", Transfer.SRFromInv);
            cmd.Parameters.AddWithValue("@SRToInv", Transfer.SRToInv);
            cmd.Parameters.AddWithValue("@GSaleRequestID", Transfer.GSaleRequestID);
            cmd.Parameters.AddWithValue("@CenterProjectId1", Transfer.CenterProjectId1);
            cmd.Parameters.AddWithValue("@CenterProjectId2", Transfer.CenterProjectId2);
            cmd.Parameters.AddWithValue("@MasrafUnitId", Transfer.MasrafUnitId);
            cmd.Parameters.AddWithValue("@GTafzilID", Transfer.GTafzilID);
            cmd.Parameters.AddWithValue("@GTafzilID5", Transfer.GTafzilID5);
            cmd.Parameters.AddWithValue("@GTafzilID6", Transfer.GTafzilID6);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

        }

        /// <summary>
        /// Removes a transfer through usp_tblTransferDelete; an empty key is sent as NULL, and the
        /// effect of that is decided by the procedure.
        /// </summary>
        public static void Delete(Guid gTransferID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_tblTransferDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gTransferID == default(Guid)) cmd.Parameters.AddWithValue("@GTransferID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GTransferID", gTransferID);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

        }

        /// <summary>
        /// Lists a year's transfers for one month, with source and destination warehouse account
        /// and GTafzil ids and the total item value, mapped by ConvertDataRowToObjectInvInfo. The
        /// LEFT JOINs keep transfers whose warehouses, status or items are missing. QFPrice sums
        /// Quantityv1 × UnitPrice per transfer with NULLs taken as 0; for example items of 2 × 1500
        /// and 3 × 200 give 3600. The year and date filters sit in HAVING, so they apply to grouped
        /// rows, which works because both columns are in the GROUP BY.
        /// </summary>
        public static List<TransferModel> SelectAllByMonth(int FinancialYear, int Month, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT TOP (100) PERCENT dbo.tblTransfer.TransferID, dbo.tblTransfer.GTransferID, dbo.tblTransfer.TransferNo, dbo.tblTransfer.AtfNo, dbo.tblTransfer.TransferDate, dbo.tblTransfer.GToInvID, 
    dbo.tblTransfer.Description, tblInv_1.InvName AS FromInvName, dbo.tblInv.InvName AS ToInvName, dbo.tblTransfer.GFromInvID, dbo.tblTransfer.GSanadID, dbo.tblTransfer.GSanadID, 
    dbo.tblTransfer.RegDate, dbo.tblTransfer.GCreatedBy, dbo.tblTransfer.CreatedDate, dbo.tblTransfer.GLastUpdatedBy, dbo.tblTransfer.LastUpdatedDate, 
    dbo.tblTransfer.GOkBy, dbo.tblTransfer.OkDate, dbo.tblTransfer.FinalStatusCode, dbo.tblTransfer.GFinalStatusCode, dbo.tblTransfer.FinancialYear, dbo.FinalStatus.Title AS FinalStatusName, 
    tblInv_1.GAccID AS GFromInvAccID, tblInv_1.GTafzilID AS GFromInvTafzilID, tblInv_1.GTafzilID5 AS GFromInvTafzilID5, tblInv_1.GTafzilID6 AS GFromInvTafzilID6, 
    dbo.tblInv.GAccID AS GToInvAccID, dbo.tblInv.GTafzilID AS GToInvTafzilID, dbo.tblInv.GTafzilID5 AS GToInvTafzilID5, dbo.tblInv.GTafzilID6 AS GToInvTafzilID6, 
    SUM(ISNULL(dbo.tblTransferItems.Quantityv1, 0) * ISNULL(dbo.tblTransferItems.UnitPrice, 0)) AS QFPrice
FROM dbo.tblTransfer LEFT OUTER JOIN
    dbo.tblInv AS tblInv_1 ON dbo.tblTransfer.GFromInvID = tblInv_1.GInvID LEFT OUTER JOIN
    dbo.tblInv ON dbo.tblTransfer.GToInvID = dbo.tblInv.GInvID LEFT OUTER JOIN
    dbo.FinalStatus ON dbo.tblTransfer.FinalStatusCode = dbo.FinalStatus.Code LEFT OUTER JOIN
    dbo.tblTransferItems ON dbo.tblTransfer.GTransferID = dbo.tblTransferItems.GTransferID
GROUP BY dbo.tblTransfer.TransferID, dbo.tblTransfer.GTransferID, dbo.tblTransfer.TransferNo, dbo.tblTransfer.AtfNo, dbo.tblTransfer.TransferDate, dbo.tblTransfer.GToInvID, dbo.tblTransfer.Description, 
    tblInv_1.InvName, dbo.tblInv.InvName, dbo.tblTransfer.GFromInvID, dbo.tblTransfer.GSanadID, dbo.tblTransfer.RegDate, dbo.tblTransfer.GCreatedBy, 
    dbo.tblTransfer.CreatedDate, dbo.tblTransfer.GLastUpdatedBy, dbo.tblTransfer.LastUpdatedDate, dbo.tblTransfer.GOkBy, dbo.tblTransfer.OkDate, dbo.tblTransfer.FinalStatusCode, 
    dbo.tblTransfer.GFinalStatusCode, dbo.tblTransfer.FinancialYear, dbo.FinalStatus.Title, tblInv_1.GAccID, tblInv_1.GTafzilID, tblInv_1.GTafzilID5, tblInv_1.GTafzilID6, 
    dbo.tblInv.GAccID, dbo.tblInv.GTafzilID, dbo.tblInv.GTafzilID5, dbo.tblInv.GTafzilID6
HAVING      (dbo.tblTransfer.FinancialYear = @FinancialYear) AND dbo.tblTransfer.TransferDate BETWEEN @FromDate AND @ToDate
ORDER BY dbo.tblTransfer.TransferDate";

            // The bounds are text: FinancialYear 1402 and Month 3 give "1402/03/01" and
            // "1402/03/31". When TransferDate holds zero-padded year/month/day text, any day of
            // that month falls inside BETWEEN with day 31 as a fixed upper bound. Padding matters,
            // because an unpadded "1402/3/05" would sort after "1402/10/01".
            string fromDate = FinancialYear + "/" + Month.ToString().PadLeft(2, '0') + "/01";
            string toDate = FinancialYear + "/" + Month.ToString().PadLeft(2, '0') + "/31";


            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@FromDate", fromDate);
            cmd.Parameters.AddWithValue("@ToDate", toDate);

            List<TransferModel> result = new List<TransferModel>();
            try
            {
                using (IDataReader dr = cmd.ExecuteReader())
                {
                    // Uses the InvInfo mapper because this query returns grouped and aliased
                    // columns, not the full set ConvertDataRowToObject reads.
                    while (dr.Read())
                        result.Add(ConvertDataRowToObjectInvInfo(dr));
                }
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;

        }

        private static TransferModel ConvertDataRowToObjectInvInfo(IDataReader iDataReader)
        {
            var item = new TransferModel();

            item.TransferID = Int32.Parse(iDataReader["TransferID"].ToString());
            item.GTransferID = new Guid(iDataReader["GTransferID"].ToString());
            item.AtfNo = iDataReader["AtfNo"].ToString();
            item.TransferNo = iDataReader["TransferNo"].ToString();
            item.TransferDate = iDataReader["TransferDate"].ToString();


            if (iDataReader["GFromInvID"] != DBNull.Value) item.GFromInvID = new Guid(iDataReader["GFromInvID"].ToString());
            if (iDataReader["GFromInvAccID"] != DBNull.Value) item.FromInvModel.GAccID = new Guid(iDataReader["GFromInvAccID"].ToString());
            if (iDataReader["GFromInvTafzilID"] != DBNull.Value) item.FromInvModel.GTafzilID = new Guid(iDataReader["GFromInvTafzilID"].ToString());
            if (iDataReader["GFromInvTafzilID5"] != DBNull.Value) item.FromInvModel.GTafzilID5 = new Guid(iDataReader["GFromInvTafzilID5"].ToString());
            if (iDataReader["GFromInvTafzilID6"] != DBNull.Value) item.FromInvModel.GTafzilID6 = new Guid(iDataReader["GFromInvTafzilID6"].ToString());

            if (iDataReader["GToInvID"] != DBNull.Value) item.GToInvID = new Guid(iDataReader["GToInvID"].ToString());
            if (iDataReader["GToInvAccID"] != DBNull.Value) item.ToInvModel.GAccID = new Guid(iDataReader["GToInvAccID"].ToString());
            if (iDataReader["GToInvTafzilID"] != DBNull.Value) item.ToInvModel.GTafzilID = new Guid(iDataReader["GToInvTafzilID"].ToString());
            if (iDataReader["GToInvTafzilID5"] != DBNull.Value) item.ToInvModel.GTafzilID5 = new Guid(iDataReader["GToInvTafzilID5"].ToString());
            if (iDataReader["GToInvTafzilID6"] != DBNull.Value) item.ToInvModel.GTafzilID6 = new Guid(iDataReader["GToInvTafzilID6"].ToString());

            item.Description = iDataReader["Description"].ToString();
            item.RegDate = iDataReader["RegDate"].ToString();
            if (iDataReader["GSanadID"] != DBNull.Value) item.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
            if (iDataReader["GCreatedBy"] != DBNull.Value) item.GCreatedBy = new Guid(iDataReader["GCreatedBy"].ToString());
            item.CreatedDate = iDataReader["CreatedDate"].ToString();
            // The query selects GLastUpdatedBy, and this lookup still finds it because
            // SqlDataReader's name lookup falls back to a case-insensitive match.
            if (iDataReader["GLastUpDatedBy"] != DBNull.Value) item.GLastUpDatedBy = new Guid(iDataReader["GLastUpDatedBy"].ToString());
            item.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
            if (iDataReader["GOkBy"] != DBNull.Value) item.GOkBy = new Guid(iDataReader["GOkBy"].ToString());
            item.OkDate = iDataReader["OkDate"].ToString();
            item.FinalStatusCode = Byte.Parse(iDataReader["FinalStatusCode"].ToString());
            item.FinalStatusName = iDataReader["FinalStatusName"].ToString();
            item.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
            item.FromInvName = iDataReader["FromInvName"].ToString();
            item.ToInvName = iDataReader["ToInvName"].ToString();
            // QFPrice cannot be NULL from that query: for a transfer with no items the ISNULLs
            // turn the single joined row into 0 × 0, so the sum is 0.
            item.SumQFPrice = decimal.Parse(iDataReader["QFPrice"].ToString());
            

            return item;
        }

        /// <summary>
        /// Removes a transfer and its dependent rows with four statements on one command, in
        /// child-to-parent order. First go the TblSanadRad and TblSanad rows for Transfer.GSanadID.
        /// Next come the SanadKala rows whose GOperId is this transfer and whose OperKind equals
        /// the argument. Then the tblTransferItems rows are deleted, and last the tblTransfer row.
        /// If a statement throws, the later ones are not run. The earlier deletes are undone only
        /// if the caller rolls back a transaction it supplied.
        /// </summary>
        public static void Delete(TransferModel Transfer, byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Both DELETEs in this batch share the one @GSanadId parameter. TblSanadRad rows go
            // first, ahead of the TblSanad row with the same GSanadId.
            cmd.CommandText = @"DELETE FROM TblSanadRad WHERE GSanadId = @GSanadId
                                 DELETE FROM TblSanad    WHERE GSanadId = @GSanadId";
            cmd.Parameters.AddWithValue("@GSanadId", Transfer.GSanadID);

            cmd.ExecuteNonQuery();

            cmd.CommandText = "DELETE FROM SanadKala WHERE OperKind = @OperKind AND GOperId = @GOperId";
            // Clearing before each new statement stops the previous statement's parameters from
            // being sent again with the next one.
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("@OperKind", OperKind);
            cmd.Parameters.AddWithValue("@GOperId", Transfer.GTransferID);

            cmd.ExecuteNonQuery();

            // Items are removed before their tblTransfer header, so no item row is left pointing
            // at a deleted transfer.
            cmd.CommandText = "DELETE FROM tblTransferItems WHERE GTransferID = @GTransferID";
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("@GTransferID", Transfer.GTransferID);

            cmd.ExecuteNonQuery();

            cmd.CommandText = "DELETE FROM tblTransfer WHERE GTransferID = @GTransferID";
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("@GTransferID", Transfer.GTransferID);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

        }

        /// <summary>
        /// Lists a year's transfers from View_Transfer that are linked to the given user, with the
        /// highest TransferNo first. InvUser is joined twice, once on the source and once on the
        /// destination warehouse, and a transfer qualifies when the user is linked to either.
        /// DISTINCT folds the duplicate rows that arise when several InvUser rows match. Rows go
        /// through ConvertDataRowToObject, so View_Transfer must carry every column that mapper
        /// reads.
        /// </summary>
        public static List<TransferModel> SelectAllByFinancialYear(int FinancialYear, Guid gUCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"SELECT DISTINCT View_Transfer.* 
FROM View_Transfer LEFT OUTER JOIN InvUser ON
    View_Transfer.GFromInvID = InvUser.GInvID LEFT OUTER JOIN InvUser AS InvUser_1 ON
    View_Transfer.GToInvID = InvUser_1.GInvID
WHERE (View_Transfer.FinancialYear = @FinancialYear) AND 
    (InvUser.GuCode = @GuCode OR InvUser_1.GuCode = @GuCode)
ORDER BY TransferNo DESC";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GuCode", gUCode);

            List<TransferModel> result = new List<TransferModel>();
            try
            {
                using (IDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                        result.Add(ConvertDataRowToObject(dr));
                }
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;

        }

        public static void UpdateForOK(Guid gTransferID, Guid gOkBy, string okDate, byte finalStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "Update tblTransfer Set GOkBy = @GOkBy, OkDate = @OkDate, FinalStatusCode = @FinalStatusCode WHERE GTransferID = @GTransferID";
            cmd.Parameters.AddWithValue("@GTransferID", gTransferID);
            cmd.Parameters.AddWithValue("@GOkBy", gOkBy);
            cmd.Parameters.AddWithValue("@OkDate", okDate);
            cmd.Parameters.AddWithValue("@FinalStatusCode", finalStatusCode);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

        }

        /// <summary>
        /// Writes only the four Tahvil columns for the model's GTransferID. Insert and Update send
        /// no Tahvil parameters, so in this class these columns are changed only here. A null
        /// string property leaves its parameter without a value, which SQL Server rejects as
        /// missing.
        /// </summary>
        public static void UpdateTahvil(TransferModel Transfer, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"UPDATE tblTransfer SET 
    TahvilDate =    @TahvilDate, 
    TahvilDesc =    @TahvilDesc, 
    TahvilGirande = @TahvilGirande, 
    TahvilTime =    @TahvilTime
WHERE GTransferID = @GTransferID";

            cmd.Parameters.AddWithValue("@GTransferID", Transfer.GTransferID);
            cmd.Parameters.AddWithValue("@TahvilDate", Transfer.TahvilDate);
            cmd.Parameters.AddWithValue("@TahvilDesc", Transfer.TahvilDesc);
            cmd.Parameters.AddWithValue("@TahvilGirande", Transfer.TahvilGirande);
            cmd.Parameters.AddWithValue("@TahvilTime", Transfer.TahvilTime);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

        }

        /// <summary>
        /// Returns a DataSet built by DorsanexConnectionManager.ExecuteDataset for a single
        /// transfer. It holds View_Transfer columns renamed to display aliases, the approver's and
        /// last editor's names from TUA_User, and the TakmilDetail columns C0001 to C0026 linked by
        /// GOperID. Code reading the DataSet must use the alias names, not the view's column names.
        /// All joins are LEFT, so a transfer with no approver, editor or TakmilDetail row still
        /// comes back with NULLs there. Several TakmilDetail rows for one transfer repeat the
        /// transfer row.
        /// </summary>
        public static DataSet SelectForPrint(Guid GTransferID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"SELECT Trn.TransferID, Trn.GTransferID, Trn.TransferNo AS [کد انتقال], Trn.TransferDate AS تاریخ, Trn.Description AS [شرح انتقال کالا], Trn.RegDate AS [تاریخ ثبت], 
	Trn.CreatedDate AS [تاریخ ایجاد], Trn.LastUpdatedDate AS [تاریخ آخرین ویرایش], Trn.OkDate AS [تاریخ تائید], Trn.AtfNo AS عطف, Trn.FromInvCode AS [از کد انبار], 
	Trn.FromInvName AS [از نام انبار], Trn.ToInvCode AS [به کد انبار], Trn.ToInvName AS [به نام انبار], Trn.FinalStatusName AS وضعیت, Trn.uName AS [ایجاد کننده], 
	OkBy.uName AS [تائید کننده], Updater.uName AS [آخرین ویرایش کننده], TD.C0001 AS [تکمیلی 1], TD.C0002 AS [تکمیلی 2], TD.C0003 AS [تکمیلی 3], 
	TD.C0004 AS [تکمیلی 4], TD.C0005 AS [تکمیلی 5], TD.C0006 AS [تکمیلی 6], TD.C0007 AS [تکمیلی 7], TD.C0008 AS [تکمیلی 8], TD.C0009 AS [تکمیلی 9], 
	TD.C0010 AS [تکمیلی 10], TD.C0011 AS [تکمیلی 11], TD.C0012 AS [تکمیلی 12], TD.C0013 AS [تکمیلی 13], TD.C0014 AS [تکمیلی 14], TD.C0015 AS [تکمیلی 15], 
	TD.C0016 AS [تکمیلی 16], TD.C0017 AS [تکمیلی 17], TD.C0018 AS [تکمیلی 18], TD.C0019 AS [تکمیلی 19], TD.C0020 AS [تکمیلی 20], TD.C0021 AS [تکمیلی 21], 
	TD.C0022 AS [تکمیلی 22], TD.C0023 AS [تکمیلی 23], TD.C0024 AS [تکمیلی 24], TD.C0025 AS [تکمیلی 25], TD.C0026 AS [تکمیلی 26], Trn.VcpCode1 AS [کد مرکز هزینه پروژه 1], 
	Trn.VcpName1 AS [نام مرکز هزینه پروژه 1], Trn.VcpCode2 AS [کد مرکز هزینه پروژه 2], Trn.VcpName2 AS [نام مرکز هزینه پروژه 2], Trn.SaleRequestNo AS [شماره درخواست فروش], 
	Trn.SaleReqCustName AS [نام مشتری درخواست فروش], Trn.MasrafUnitCode AS [کد واحد مصرف], Trn.MasrafUnitName AS [نام واحد مصرف], TahvilGirande AS [تحویل گیرنده], 
    TahvilDate AS [تاریخ تحویل], TahvilTime AS [ساعت تحویل], TahvilDesc AS [شرح تحویل گیرنده]
FROM  dbo.View_Transfer AS Trn LEFT OUTER JOIN
      dbo.TUA_User AS OkBy ON Trn.GOkBy = OkBy.GuCode LEFT OUTER JOIN
      dbo.TUA_User AS Updater ON Trn.GLastUpDatedBy = Updater.GuCode LEFT OUTER JOIN 
	  dbo.TakmilDetail AS TD ON Trn.GTransferID = TD.GOperID
WHERE Trn.GTransferID = @GTransferID";

            cmd.Parameters.AddWithValue("@GTransferID", GTransferID);


            DataSet ds = DorsanexConnectionManager.ExecuteDataset(cmd);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// Reports whether any transfer references the given transfer request. SELECT TOP 1 1
        /// yields the value 1 when at least one row exists and no row otherwise. ExecuteScalar
        /// returns null for no row, so the method then returns false. The id is sent unchanged,
        /// without NULL mapping.
        /// </summary>
        public static bool SelectByGTransferRequestID(Guid GTransferRequestID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "SELECT TOP 1 1 FROM [tblTransfer] WHERE [GTransferRequestID] = @GTransferRequestID";
            cmd.Parameters.AddWithValue("@GTransferRequestID", GTransferRequestID);

            object result = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            if (result != null && result.ToString() == "1") return true;
            else return false;
        }

        /// <summary>
        /// Deletes, in one batch, the items of every transfer linked to the request and then those
        /// transfers. Items must go first, because the second statement removes the tblTransfer
        /// rows that the first statement's subquery uses to find them. Sanad, TblSanadRad and
        /// SanadKala rows are not touched here.
        /// </summary>
        public static void DeleteByGTransferRequestID(Guid GTransferRequestID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"DELETE FROM [tblTransferItems] WHERE GTransferID IN (SELECT GTransferID FROM [tblTransfer] WHERE [GTransferRequestID] = @GTransferRequestID)
DELETE FROM [tblTransfer] WHERE [GTransferRequestID] = @GTransferRequestID";
            cmd.Parameters.AddWithValue("@GTransferRequestID", GTransferRequestID);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        #endregion
    }
}
