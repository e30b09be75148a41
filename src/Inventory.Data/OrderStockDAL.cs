/*
 * Reads and writes order-stock records in SQL Server and maps result rows into OrderStockModel
 * objects. Each public method takes an optional connection, transaction and database name, gets a
 * command from DpaConnectionManager.ConfigureCommand, and runs either a stored procedure or inline
 * SQL. Afterward it hands the connection and the caller's transaction to
 * DpaConnectionManager.CloseConnection, so several calls can share one transaction when the caller
 * passes the same pair. Queries that return full records go through ConvertDataRowToObject, so
 * their result sets must carry every column it reads, as View_OrderStock rows and the usp_
 * procedures do. Existence checks turn a "SELECT TOP 1 1" scalar into a bool. Validation queries
 * turn each offending order into an ErrorEntity with its number, date and a fixed message. The
 * class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using Inventory.Entity;
using DPA.CommonLibrary;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;

namespace Inventory.Data
{
    /// <summary>
    /// Holds only static methods and no fields, so nothing is cached between calls. Every result is
    /// read fresh from the database on each call.
    /// </summary>
    public sealed class OrderStockDAL
    {
        /// <summary>
        /// Copies the reader's current row into a new OrderStockModel, so the caller must have
        /// called Read and got true first. Columns read without a DBNull check must be non-null: a
        /// NULL GOrderStockID, OrderStockID or FinalStatusCode makes the Guid, int or byte parse
        /// throw FormatException. Guarded columns are skipped when NULL, so those model properties
        /// keep their defaults. Text columns go through ToString, so a NULL text column becomes an
        /// empty string. A column missing from the result set makes the name indexer throw, which
        /// is why callers select View_OrderStock.* or the usp_ procedures.
        /// </summary>
        private static OrderStockModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var objOrderStock = new OrderStockModel();
            // The id is parsed from its text form, so both a SQL uniqueidentifier column and a
            // string column holding a Guid are accepted.
            objOrderStock.GOrderStockID = new Guid(iDataReader["GOrderStockID"].ToString());
            objOrderStock.OrderStockID = int.Parse(iDataReader["OrderStockID"].ToString());
            objOrderStock.OrderStockNo = iDataReader["OrderStockNo"].ToString();
            objOrderStock.AtfNo = iDataReader["AtfNo"].ToString();
            // A SQL bit column reads back as a bool whose ToString gives "True" or "False", which
            // bool.Parse accepts. For example, a bit of 1 becomes "True" and then true.
            if (iDataReader["IsLegal"] != DBNull.Value) objOrderStock.IsLegal = bool.Parse(iDataReader["IsLegal"].ToString());
            if (iDataReader["IsOffline"] != DBNull.Value) objOrderStock.IsOffline = bool.Parse(iDataReader["IsOffline"].ToString());
            if (iDataReader["MashmolKindCode"] != DBNull.Value) objOrderStock.MashmolKindCode = int.Parse(iDataReader["MashmolKindCode"].ToString());
            objOrderStock.OrderStockDate = iDataReader["OrderStockDate"].ToString();
            objOrderStock.OrderStockTime = iDataReader["OrderStockTime"].ToString();
            objOrderStock.OrderStockDesc = iDataReader["OrderStockDesc"].ToString();
            objOrderStock.TahvilDahande = iDataReader["TahvilDahande"].ToString();
            objOrderStock.TahvilGirande = iDataReader["TahvilGirande"].ToString();
            objOrderStock.RegDate = iDataReader["RegDate"].ToString();
            if (iDataReader["FinancialYear"] != DBNull.Value) objOrderStock.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
            objOrderStock.CreatedDate = iDataReader["CreatedDate"].ToString();
            objOrderStock.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
            objOrderStock.OkDate = iDataReader["OkDate"].ToString();
            if (iDataReader["GPreFactorID"] != DBNull.Value) objOrderStock.GPreFactorID = new Guid(iDataReader["GPreFactorID"].ToString());
            if (iDataReader["GTafzilID5"] != DBNull.Value) objOrderStock.GTafzilID5 = new Guid(iDataReader["GTafzilID5"].ToString());
            objOrderStock.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
            objOrderStock.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
            if (iDataReader["GOrderTransfersId"] != DBNull.Value) objOrderStock.GOrderTransfersId = new Guid(iDataReader["GOrderTransfersId"].ToString());
            if (iDataReader["GSaleFactorMasterId"] != DBNull.Value) objOrderStock.GSaleFactorMasterID = new Guid(iDataReader["GSaleFactorMasterId"].ToString());
            if (iDataReader["CreateBySaleFactor"] != DBNull.Value) objOrderStock.CreateBySaleFactor = bool.Parse(iDataReader["CreateBySaleFactor"].ToString());
            if (iDataReader["GOrderTransfersId"] != DBNull.Value) objOrderStock.GOrderTransfersId = new Guid(iDataReader["GOrderTransfersId"].ToString());
            if (iDataReader["GTafzilID6"] != DBNull.Value) objOrderStock.GTafzilID6 = new Guid(iDataReader["GTafzilID6"].ToString());
            objOrderStock.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
            objOrderStock.SubDetailName6 = iDataReader["SubDetailName6"].ToString();
            if (iDataReader["GTafzilID"] != DBNull.Value) objOrderStock.GTafzilID = new Guid(iDataReader["GTafzilID"].ToString());
            if (iDataReader["GInvID"] != DBNull.Value) objOrderStock.GInvID = new Guid(iDataReader["GInvID"].ToString());
            if (iDataReader["GSanadID"] != DBNull.Value) objOrderStock.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
            if (iDataReader["GBillStockId"] != DBNull.Value) objOrderStock.GBillStockId = new Guid(iDataReader["GBillStockId"].ToString());
            if (iDataReader["GInvAccId"] != DBNull.Value) objOrderStock.GInvAccId = new Guid(iDataReader["GInvAccId"].ToString());
            if (iDataReader["GInvTafzil4ID"] != DBNull.Value) objOrderStock.GInvTafzil4ID = new Guid(iDataReader["GInvTafzil4ID"].ToString());
            if (iDataReader["GInvTafzil5ID"] != DBNull.Value) objOrderStock.GInvTafzil5ID = new Guid(iDataReader["GInvTafzil5ID"].ToString());
            if (iDataReader["GInvTafzil6ID"] != DBNull.Value) objOrderStock.GInvTafzil6ID = new Guid(iDataReader["GInvTafzil6ID"].ToString());
            if (iDataReader["OrderKindCode"] != DBNull.Value) objOrderStock.OrderKindCode = int.Parse(iDataReader["OrderKindCode"].ToString());
            if (iDataReader["GCreatedBy"] != DBNull.Value) objOrderStock.GCreatedBy = new Guid(iDataReader["GCreatedBy"].ToString());
            // uName and the other name and code columns below are not columns of tblOrderStock as
            // written by Insert. They come from the view or procedure result, so a query must
            // supply them even though no write path stores them.
            objOrderStock.uName = iDataReader["uName"].ToString();
            if (iDataReader["GLastUpdatedBy"] != DBNull.Value) objOrderStock.GLastUpdatedBy = new Guid(iDataReader["GLastUpdatedBy"].ToString());
            objOrderStock.LastUpdatedByName = iDataReader["LastUpdatedByName"].ToString();
            if (iDataReader["GOkBy"] != DBNull.Value) objOrderStock.GOkBy = new Guid(iDataReader["GOkBy"].ToString());
            objOrderStock.OkByName = iDataReader["OkByName"].ToString();
            objOrderStock.OrderKindName = iDataReader["OrderKindName"].ToString();
            objOrderStock.InvName = iDataReader["InvName"].ToString();
            objOrderStock.InvCode = iDataReader["InvCode"].ToString();
            objOrderStock.SubDetailCode = iDataReader["SubDetailCode"].ToString();
            objOrderStock.SubDetailName = iDataReader["SubDetailName"].ToString();
            // byte.Parse limits the status to the range 0 to 255. The status codes used elsewhere
            // in this class (1, 2, 5 and 6) fit within that range.
            objOrderStock.FinalStatusCode = byte.Parse(iDataReader["FinalStatusCode"].ToString());
            objOrderStock.FinalStatusName = iDataReader["FinalStatusName"].ToString();
            objOrderStock.OrderStockDesc1 = iDataReader["OrderStockDesc1"].ToString();
            objOrderStock.OrderStockDesc2 = iDataReader["OrderStockDesc2"].ToString();
            objOrderStock.OrderStockDesc3 = iDataReader["OrderStockDesc3"].ToString();
            objOrderStock.OrderStockDesc4 = iDataReader["OrderStockDesc4"].ToString();
            objOrderStock.OrderStockDesc5 = iDataReader["OrderStockDesc5"].ToString();
            if (iDataReader["GReturnBuyAccID"] != DBNull.Value) objOrderStock.GReturnBuyAccID = new Guid(iDataReader["GReturnBuyAccID"].ToString());
            if (iDataReader["SendSMSCheck"] != DBNull.Value) objOrderStock.SendSMSCheck = bool.Parse(iDataReader["SendSMSCheck"].ToString());
            objOrderStock.ReturnBuyAccCode = iDataReader["ReturnBuyAccCode"].ToString();
            if (iDataReader["GSaleRequestID"] != DBNull.Value) objOrderStock.GSaleRequestID = new Guid(iDataReader["GSaleRequestID"].ToString());
            objOrderStock.SaleRequestNo = iDataReader["SaleRequestNo"].ToString();
            objOrderStock.SaleRequestCustName = iDataReader["SaleRequestCustName"].ToString();
            if (iDataReader["CenterProjectId1"] != DBNull.Value) objOrderStock.CenterProjectId1 = new Guid(iDataReader["CenterProjectId1"].ToString());
            objOrderStock.VcpCode1 = iDataReader["VcpCode1"].ToString();
            objOrderStock.VcpName1 = iDataReader["VcpName1"].ToString();
                if (iDataReader["CenterProjectId2"] != DBNull.Value) objOrderStock.CenterProjectId2 = new Guid(iDataReader["CenterProjectId2"].ToString());
            objOrderStock.VcpCode2 = iDataReader["VcpCode2"].ToString();
            objOrderStock.VcpName2 = iDataReader["VcpName2"].ToString();
            if (iDataReader["MasrafUnitId"] != DBNull.Value) objOrderStock.MasrafUnitId = new Guid(iDataReader["MasrafUnitId"].ToString());
            objOrderStock.MasrafUnitCode = iDataReader["MasrafUnitCode"].ToString();
            objOrderStock.MasrafUnitName = iDataReader["MasrafUnitName"].ToString();
            if (iDataReader["GReasonBy"] != DBNull.Value) objOrderStock.GReasonBy = new Guid(iDataReader["GReasonBy"].ToString());
            objOrderStock.ReasonByName = iDataReader["ReasonByName"].ToString();
            objOrderStock.ReasonDate = iDataReader["ReasonDate"].ToString();
            objOrderStock.ReasonTime = iDataReader["ReasonTime"].ToString();
            objOrderStock.ReasonDesc = iDataReader["ReasonDesc"].ToString();
            return objOrderStock;
        }

        #region SelectQueries
        /// <summary>
        /// Inserts a new order through usp_tblOrderStockInsert and returns the Guid that the
        /// procedure hands back as its scalar result.
        /// </summary>
        public static Guid Insert(OrderStockModel OrderStock, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_tblOrderStockInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            // When the model has no id yet, one is generated here and written back onto the
            // caller's object. After the call the caller's model already carries the id, even
            // before the return value is read.
            if (OrderStock.GOrderStockID == default(Guid))
                OrderStock.GOrderStockID = Guid.NewGuid();
            cmd.Parameters.AddWithValue("@GOrderStockID", OrderStock.GOrderStockID);
            cmd.Parameters.AddWithValue("@OrderStockNo", OrderStock.OrderStockNo);
            cmd.Parameters.AddWithValue("@AtfNo", OrderStock.AtfNo);
            cmd.Parameters.AddWithValue("@OrderStockDate", OrderStock.OrderStockDate);
            cmd.Parameters.AddWithValue("@OrderStockTime", OrderStock.OrderStockTime);
            cmd.Parameters.AddWithValue("@OrderStockDesc", OrderStock.OrderStockDesc);
            cmd.Parameters.AddWithValue("@TahvilDahande", OrderStock.TahvilDahande);
            cmd.Parameters.AddWithValue("@TahvilGirande", OrderStock.TahvilGirande);
            cmd.Parameters.AddWithValue("@RegDate", OrderStock.RegDate);
            cmd.Parameters.AddWithValue("@FinancialYear", OrderStock.FinancialYear);
            cmd.Parameters.AddWithValue("@CreatedDate", OrderStock.CreatedDate);
            // On insert, LastUpdatedDate and OkDate are always sent blank, whatever the model
            // holds. OkDate is filled in later by Ok, and both dates can be set later through
            // Update.
            cmd.Parameters.AddWithValue("@LastUpdatedDate", "");
            cmd.Parameters.AddWithValue("@OkDate", "");
            // Guid fields here are passed as they stand. An unset Guid is sent as a real Guid
            // value and not as DBNull, unlike in Insert_Update, which converts unset Guids to
            // NULL.
            cmd.Parameters.AddWithValue("@GPreFactorID", OrderStock.GPreFactorID);
            cmd.Parameters.AddWithValue("@GSaleRequestID", OrderStock.GSaleRequestID);

            cmd.Parameters.AddWithValue("@GTafzilID5", OrderStock.GTafzilID5);
            cmd.Parameters.AddWithValue("@GTafzilID6", OrderStock.GTafzilID6);
            cmd.Parameters.AddWithValue("@GTafzilID", OrderStock.GTafzilID);
            cmd.Parameters.AddWithValue("@GInvID", OrderStock.GInvID);
            cmd.Parameters.AddWithValue("@GSanadID", OrderStock.GSanadID);
            cmd.Parameters.AddWithValue("@GBillStockId", OrderStock.GBillStockId);
            cmd.Parameters.AddWithValue("@GInvAccId", OrderStock.GInvAccId);
            cmd.Parameters.AddWithValue("@GInvTafzil4ID", OrderStock.GInvTafzil4ID);
            cmd.Parameters.AddWithValue("@GInvTafzil5ID", OrderStock.GInvTafzil5ID);
            cmd.Parameters.AddWithValue("@GInvTafzil6ID", OrderStock.GInvTafzil6ID);
            cmd.Parameters.AddWithValue("@OrderKindCode", OrderStock.OrderKindCode);
            cmd.Parameters.AddWithValue("@GCreatedBy", OrderStock.GCreatedBy);
            cmd.Parameters.AddWithValue("@GLastUpdatedBy", OrderStock.GLastUpdatedBy);
            cmd.Parameters.AddWithValue("@GOkBy", OrderStock.GOkBy);
            cmd.Parameters.AddWithValue("@FinalStatusCode", OrderStock.FinalStatusCode);
            cmd.Parameters.AddWithValue("@OrderStockDesc1", OrderStock.OrderStockDesc1);
            cmd.Parameters.AddWithValue("@OrderStockDesc2", OrderStock.OrderStockDesc2);
            cmd.Parameters.AddWithValue("@OrderStockDesc3", OrderStock.OrderStockDesc3);
            cmd.Parameters.AddWithValue("@OrderStockDesc4", OrderStock.OrderStockDesc4);
            cmd.Parameters.AddWithValue("@OrderStockDesc5", OrderStock.OrderStockDesc5);
            cmd.Parameters.AddWithValue("@GReturnBuyAccID", OrderStock.GReturnBuyAccID);
            cmd.Parameters.AddWithValue("@SendSMSCheck", OrderStock.SendSMSCheck);
            cmd.Parameters.AddWithValue("@GSaleFactorMasterID", OrderStock.GSaleFactorMasterID);
            cmd.Parameters.AddWithValue("@CreateBySaleFactor", OrderStock.CreateBySaleFactor);
            cmd.Parameters.AddWithValue("@MashmolKindCode", OrderStock.MashmolKindCode);
            cmd.Parameters.AddWithValue("@IsLegal", OrderStock.IsLegal);
            cmd.Parameters.AddWithValue("@CenterProjectId1", OrderStock.CenterProjectId1);
            cmd.Parameters.AddWithValue("@CenterProjectId2", OrderStock.CenterProjectId2);
            cmd.Parameters.AddWithValue("@MasrafUnitId", OrderStock.MasrafUnitId);
            // IsOffline is sent only on insert. Update does not pass it, so it cannot be changed
            // through that method.
            cmd.Parameters.AddWithValue("@IsOffline", OrderStock.IsOffline);
            // Uses the first column of the first row returned by the procedure. If the procedure
            // returns no row, Convert.ToString yields an empty string and the Guid constructor
            // throws FormatException, so CloseConnection below is never reached.
            Guid iData = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return iData;
        }

        /// <summary>
        /// Loads one order by id through usp_tblOrderStockSelect. It maps only the first row and
        /// returns null when the procedure returns no rows.
        /// </summary>
        public static OrderStockModel Select(Guid gOrderStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_tblOrderStockSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GOrderStockID", gOrderStockID);
            IDataReader iDataReader = cmd.ExecuteReader();
            OrderStockModel objOrderStock = null;
            if (iDataReader.Read())
                objOrderStock = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return objOrderStock;
        }

        /// <summary>
        /// Runs usp_tblOrderStockSelectByGInvIDTop and returns its scalar result unconverted. The
        /// result is null when the procedure returns no rows, and DBNull.Value when the first
        /// column is NULL, so the caller must handle both cases.
        /// </summary>
        public static object SelectByGInvIDTop(Guid gInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_tblOrderStockSelectByGInvIDTop";
            cmd.CommandType = CommandType.StoredProcedure;
            // An unset inventory id is sent as SQL NULL instead of as a Guid value. This lets the
            // procedure treat it as "no inventory given".
            if (gInvID == default(Guid))
                cmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvID", gInvID);
            var JustWarn = cmd.ExecuteScalar();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return JustWarn;
        }

        /// <summary>
        /// Returns every row of usp_tblOrderStockSelectAll mapped to models. The list is empty, not
        /// null, when there are no rows.
        /// </summary>
        public static List<OrderStockModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_tblOrderStockSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            IDataReader iDataReader = cmd.ExecuteReader();
            var lstOrderStock = new List<OrderStockModel>();
            while (iDataReader.Read())
                lstOrderStock.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstOrderStock;
        }

        /// <summary>
        /// Lists orders of one kind for one GTafzilID dated on or after FromDate. It joins tblInv
        /// to pull the inventory's own GTafzilID into each row.
        /// </summary>
        public static List<OrderStockModel> SelectAllByOrderKindCode(int FinancialYear, Guid GTafzilID, int OrderKindCode, string FromDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT View_OrderStock.*, tblInv.GTafzilID AS InvGTafzilID FROM View_OrderStock INNER JOIN tblInv ON View_OrderStock.GInvID = tblInv.GInvID 
    WHERE View_OrderStock.OrderKindCode = @OrderKindCode 
      --AND View_OrderStock.FinancialYear = @FinancialYear
      AND View_OrderStock.OrderStockDate >= @FromDate
      AND View_OrderStock.GTafzilID = @GTafzilID";

            cmd.Parameters.AddWithValue("@OrderKindCode", OrderKindCode);
            cmd.Parameters.AddWithValue("@GTafzilID", GTafzilID);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);

            IDataReader iDataReader = cmd.ExecuteReader();
            var lstOrderStock = new List<OrderStockModel>();
            while (iDataReader.Read())
            {
                var LocOrder = ConvertDataRowToObject(iDataReader);
                // Overwrites GInvTafzil4ID with the joined inventory's GTafzilID, replacing
                // whatever ConvertDataRowToObject read. There is no DBNull check, so an inventory
                // with a NULL GTafzilID makes the Guid constructor throw.
                LocOrder.GInvTafzil4ID = new Guid(iDataReader["InvGTafzilID"].ToString());
                lstOrderStock.Add(LocOrder);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstOrderStock;
        }

        /// <summary>
        /// Removes one order. In the same batch it first stamps DeletedBy and DeletedDate on the
        /// row, then deletes it.
        /// </summary>
        public static void Delete(Guid gOrderStockID, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The UPDATE must run before the DELETE because it addresses the same row. If the
            // order were swapped, the stamp would match nothing. When a caller passes a
            // transaction, both statements commit or roll back together with the caller's other
            // work.
            cmd.CommandText = @"UPDATE tblOrderStock SET DeletedBy = @GuCode, DeletedDate = @DeletedDate WHERE	GOrderStockID = @GOrderStockID
DELETE FROM tblOrderStock WHERE	GOrderStockID = @GOrderStockID";
            cmd.Parameters.AddWithValue("@GOrderStockID", gOrderStockID);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            // The deletion date is text produced by AHelper.ToShamsi from the server's local
            // current time, in the same string form the other date columns use.
            cmd.Parameters.AddWithValue("@DeletedDate", AHelper.ToShamsi(DateTime.Now));
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Writes all editable fields of an existing order through usp_tblOrderStockUpdate, keyed
        /// by GOrderStockID. Unlike Insert, it takes LastUpdatedDate and OkDate from the model. It
        /// does not pass IsOffline, GSaleFactorMasterID or CreateBySaleFactor, so those fields keep
        /// their stored values.
        /// </summary>
        public static void Update(OrderStockModel OrderStock, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_tblOrderStockUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@OrderStockNo", OrderStock.OrderStockNo);
            cmd.Parameters.AddWithValue("@AtfNo", OrderStock.AtfNo);
            cmd.Parameters.AddWithValue("@OrderStockDate", OrderStock.OrderStockDate);
            cmd.Parameters.AddWithValue("@OrderStockTime", OrderStock.OrderStockTime);
            cmd.Parameters.AddWithValue("@OrderStockDesc", OrderStock.OrderStockDesc);
            cmd.Parameters.AddWithValue("@TahvilDahande", OrderStock.TahvilDahande);
            cmd.Parameters.AddWithValue("@TahvilGirande", OrderStock.TahvilGirande);
            cmd.Parameters.AddWithValue("@RegDate", OrderStock.RegDate);
            cmd.Parameters.AddWithValue("@FinancialYear", OrderStock.FinancialYear);
            cmd.Parameters.AddWithValue("@CreatedDate", OrderStock.CreatedDate);
            cmd.Parameters.AddWithValue("@LastUpdatedDate", OrderStock.LastUpdatedDate);
            cmd.Parameters.AddWithValue("@OkDate", OrderStock.OkDate);
            cmd.Parameters.AddWithValue("@GPreFactorID", OrderStock.GPreFactorID);
            cmd.Parameters.AddWithValue("@GSaleRequestID", OrderStock.GSaleRequestID);
            cmd.Parameters.AddWithValue("@GOrderStockID", OrderStock.GOrderStockID);
            cmd.Parameters.AddWithValue("@GTafzilID5", OrderStock.GTafzilID5);
            cmd.Parameters.AddWithValue("@GTafzilID6", OrderStock.GTafzilID6);
            cmd.Parameters.AddWithValue("@GTafzilID", OrderStock.GTafzilID);
            cmd.Parameters.AddWithValue("@GInvID", OrderStock.GInvID);
            cmd.Parameters.AddWithValue("@GSanadID", OrderStock.GSanadID);
            cmd.Parameters.AddWithValue("@GBillStockId", OrderStock.GBillStockId);
            cmd.Parameters.AddWithValue("@GInvAccId", OrderStock.GInvAccId);
            cmd.Parameters.AddWithValue("@GInvTafzil4ID", OrderStock.GInvTafzil4ID);
            cmd.Parameters.AddWithValue("@GInvTafzil5ID", OrderStock.GInvTafzil5ID);
            cmd.Parameters.AddWithValue("@GInvTafzil6ID", OrderStock.GInvTafzil6ID);
            cmd.Parameters.AddWithValue("@OrderKindCode", OrderStock.OrderKindCode);
            cmd.Parameters.AddWithValue("@GCreatedBy", OrderStock.GCreatedBy);
            cmd.Parameters.AddWithValue("@GLastUpdatedBy", OrderStock.GLastUpdatedBy);
            cmd.Parameters.AddWithValue("@GOkBy", OrderStock.GOkBy);
            cmd.Parameters.AddWithValue("@FinalStatusCode", OrderStock.FinalStatusCode);
            cmd.Parameters.AddWithValue("@OrderStockDesc1", OrderStock.OrderStockDesc1);
            cmd.Parameters.AddWithValue("@OrderStockDesc2", OrderStock.OrderStockDesc2);
            cmd.Parameters.AddWithValue("@OrderStockDesc3", OrderStock.OrderStockDesc3);
            cmd.Parameters.AddWithValue("@OrderStockDesc4", OrderStock.OrderStockDesc4);
            cmd.Parameters.AddWithValue("@OrderStockDesc5", OrderStock.OrderStockDesc5);
            cmd.Parameters.AddWithValue("@GReturnBuyAccID", OrderStock.GReturnBuyAccID);
            cmd.Parameters.AddWithValue("@SendSMSCheck", OrderStock.SendSMSCheck);
            cmd.Parameters.AddWithValue("@MashmolKindCode", OrderStock.MashmolKindCode);
            cmd.Parameters.AddWithValue("@IsLegal", OrderStock.IsLegal);
            cmd.Parameters.AddWithValue("@CenterProjectId1", OrderStock.CenterProjectId1);
            cmd.Parameters.AddWithValue("@CenterProjectId2", OrderStock.CenterProjectId2);
            cmd.Parameters.AddWithValue("@MasrafUnitId", OrderStock.MasrafUnitId);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns true when the given year has at least one order of kind 2 with FinalStatusCode
        /// below 5, dated before day 31 of the given month.
        /// </summary>
        public static bool StockOrderNoPrice(int year, int month, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            bool Result = false;
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT TOP 1 1 From tblOrderStock Where OrderKindCode = 2 And FinalStatusCode < 5  AND FinancialYear = @FinancialYear AND OrderStockDate < @OrderStockDate";
            cmd.Parameters.AddWithValue("@FinancialYear", year);
            // Builds the cutoff date as text. For year 1402 and month 3 it yields "1402/03/31".
            // The post-increment does not change the value already inserted into the text. Because
            // the test is strict and textual, 1402/03/30 matches but 1402/03/31 does not.
            cmd.Parameters.AddWithValue("@OrderStockDate", year + "/" + month++.ToString().PadLeft(2, '0') + "/31");
            var oreturn = cmd.ExecuteScalar();
            // ExecuteScalar returns null when no row matches. Only the literal 1 selected by the
            // query counts as found.
            if (oreturn != null && oreturn.ToString() == "1")
                Result = true;
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Returns true when the order is linked through SalefactorOrderStock to an existing
        /// SaleFactorMaster row. A link row whose master no longer exists is dropped by the inner
        /// join and does not count.
        /// </summary>
        public static bool CheckSaleFactor(Guid GOrderStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT TOP 1 1 FROM SalefactorOrderStock INNER JOIN 
	SaleFactorMaster ON SalefactorOrderStock.SalefactorId = SaleFactorMaster.GSaleFactorMasterID 
WHERE OrderStockId = @GOrderStockID";
            cmd.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);
            var oreturn = cmd.ExecuteScalar();
            bool Result = false;
            if (oreturn != null && oreturn.ToString() == "1")
                Result = true;
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Same check as StockOrderNoPrice but against tblTransfer: true when the year has a
        /// transfer with FinalStatusCode below 5 dated before day 31 of the month. The cutoff text
        /// is built in the same way.
        /// </summary>
        public static bool HaveInvTransfer(int year, int month, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            bool Result = false;
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT TOP 1 1 From tblTransfer Where FinalStatusCode < 5 AND FinancialYear = @FinancialYear AND TransferDate < @TransferDate";
            cmd.Parameters.AddWithValue("@FinancialYear", year);
            cmd.Parameters.AddWithValue("@TransferDate", year + "/" + month++.ToString().PadLeft(2, '0') + "/31");
            var oreturn = cmd.ExecuteScalar();
            if (oreturn != null && oreturn.ToString() == "1")
                Result = true;
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Same year and month test as the other HaveInvTransfer overload, run against
        /// View_SanadKala. The result depends only on year and month, so callers get the same
        /// answer for any list they pass.
        /// </summary>
        public static bool HaveInvTransfer(int year, int month, List<OrderStockModel> LstSelectedOrders, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            bool Result = false;
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT TOP 1 1 From View_SanadKala WHERE FinalStatusCode < 5 AND FinancialYear = @FinancialYear AND TransferDate < @TransferDate";
            cmd.Parameters.AddWithValue("@FinancialYear", year);
            cmd.Parameters.AddWithValue("@TransferDate", year + "/" + month++.ToString().PadLeft(2, '0') + "/31");
            var oreturn = cmd.ExecuteScalar();
            if (oreturn != null && oreturn.ToString() == "1")
                Result = true;
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Lists sale orders (kind 1) of the year, dated up to and including ToDate, that have no
        /// sale factor attached. Each one is reported as an ErrorEntity.
        /// </summary>
        public static List<ErrorEntity> OrderStockNoFactor(int year, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The two LEFT joins keep orders that have no link row or whose linked master is
            // missing. "SaleFactorNo IS NULL" then keeps exactly those orders. DISTINCT collapses
            // repeats of the same date and number into one error.
            cmd.CommandText = @"SELECT DISTINCT OrderStockDate, OrderStockNo
FROM dbo.tblOrderStock AS Ors LEFT OUTER JOIN SalefactorOrderStock AS Sfr ON Ors.GOrderStockID = Sfr.OrderStockId LEFT OUTER JOIN
	SaleFactorMaster AS Sfm ON Sfr.SalefactorId = Sfm.GSaleFactorMasterID
WHERE OrderKindCode = 1  AND SaleFactorNo IS NULL AND OrderStockDate <= @OrderDate AND FinancialYear = @FinancialYear";
            cmd.Parameters.AddWithValue("@FinancialYear", year);
            cmd.Parameters.AddWithValue("@OrderDate", ToDate);
            IDataReader iDataReader = cmd.ExecuteReader();
            var LstError = new List<ErrorEntity>();
            while (iDataReader.Read())
            {

                ErrorEntity Info = new ErrorEntity();
                // ECode carries the order number and EName the order date. The other validation
                // methods in this class fill the same two fields the same way, so callers can
                // treat their error lists alike.
                Info.ECode = iDataReader["OrderStockNo"].ToString();
                Info.EName = iDataReader["OrderStockDate"].ToString();
                Info.EDesc = "حواله فروش، فاقد فاکتور فروش می باشد.";
                LstError.Add(Info);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return LstError;
        }

        /// <summary>
        /// Marks an order approved: it records the approver and date and sets FinalStatusCode to 2
        /// in a single statement, so the three changes cannot be applied separately.
        /// </summary>
        public static void Ok(Guid GOkBy, string OkDate, Guid GOrderStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"Update tblOrderStock Set GOkBy = @GOkBy, OkDate = @OkDate, FinalStatusCode = 2 Where GOrderStockID = @GOrderStockID";
            cmd.Parameters.AddWithValue("@GOkBy", GOkBy);
            cmd.Parameters.AddWithValue("@OkDate", OkDate);
            cmd.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Reverts an order to FinalStatusCode 1 and clears its GSanadID in the same statement. The
        /// order then no longer points at any voucher.
        /// </summary>
        public static void ReOk(Guid GOrderStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"UPDATE tblOrderStock SET FinalStatusCode = 1, GSanadID = NULL WHERE GOrderStockID = @GOrderStockID";
            cmd.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Sets any status code given. No range or transition is checked here, so the caller
        /// decides which codes are valid.
        /// </summary>
        public static void ChangeStatuseCode(int FinalStatusCode, Guid GOrderStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"Update tblOrderStock Set FinalStatusCode = @FinalStatusCode WHERE GOrderStockID = @GOrderStockID";
            cmd.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);
            cmd.Parameters.AddWithValue("@FinalStatusCode", FinalStatusCode);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Lists one year's orders from inventories linked to the user GuCode in InvUser. Each row
        /// gets three extra values: whether it has a sale factor, the first factor number, and
        /// whether a ProductSend row exists. OrderKind is a comma-separated list of kind codes; "0"
        /// means all kinds.
        /// </summary>
        public static List<OrderStockModel> SelectAllByFinancialYear(int FinancialYear, Guid GuCode, string OrderKind = "0", SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var kindCodes = new List<string>();
            // Only entries that parse as integers survive, and they are re-written from the parsed
            // int. This means only digits and a minus sign reach the SQL text spliced in below.
            // For example, "1, 9,x" becomes "1,9". A null OrderKind is treated as empty here.
            foreach (var kind in (OrderKind ?? "").Split(','))
            {
                int kindCode;
                if (int.TryParse(kind.Trim(), out kindCode))
                    kindCodes.Add(kindCode.ToString());
            }
            // When no entry parses, the list falls back to "0". This keeps the IN clause
            // syntactically valid; no order is expected to have kind 0.
            string safeOrderKind = kindCodes.Count > 0 ? string.Join(",", kindCodes) : "0";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Both OUTER APPLY blocks keep orders that have no match and take at most one matching
            // row, so each order appears once. ISNULL turns the no-match case into a false bit.
            // This matters because bool.Parse below would throw on an empty string.
            cmd.CommandText = @"SELECT View_OrderStock.*, ISNULL(hsl.sf, CAST(0 AS bit)) AS HasSaleFactor, SaleFactorNo, ISNULL(PSS.PS, CAST(0 AS bit)) AS PSend
FROM View_OrderStock INNER JOIN InvUser ON InvUser.GInvID = View_OrderStock.GInvID OUTER APPLY
	(SELECT TOP 1 CAST(1 AS bit) AS sf, SaleFactorNo FROM SalefactorOrderStock INNER JOIN 
	 SaleFactorMaster ON SalefactorOrderStock.SalefactorId = SaleFactorMaster.GSaleFactorMasterID 
	 WHERE OrderStockID = View_OrderStock.GOrderStockID) AS hsl OUTER APPLY
	(SELECT TOP 1 CAST(1 AS bit) AS PS FROM ProductSend
	 WHERE GOrderStockID = View_OrderStock.GOrderStockID OR GSaleFactorMasterId = ISNULL(View_OrderStock.GSaleFactorMasterId, '00000000-0000-0000-0000-000000000001')) AS PSS
WHERE FinancialYear = @FinancialYear AND InvUser.GuCode = @GuCode 
	AND (OrderKindCode IN (" + safeOrderKind + ") OR @OrderKind = '0')" + Environment.NewLine +
"ORDER BY CAST(OrderStockNo AS BIGINT) DESC";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@OrderKind", OrderKind);

            IDataReader iDataReader = cmd.ExecuteReader();
            var lstOrderStock = new List<OrderStockModel>();
            while (iDataReader.Read())
            {
                var objOrderStock = ConvertDataRowToObject(iDataReader);
                // HasSaleFactor and PSend are read as bits and become "True" or "False".
                // SaleFactorNo is empty when hsl found no factor.
                objOrderStock.HasSaleFactor = bool.Parse(iDataReader["HasSaleFactor"].ToString());
                objOrderStock.PSend = bool.Parse(iDataReader["PSend"].ToString());
                objOrderStock.SaleFactorNo = iDataReader["SaleFactorNo"].ToString();
                lstOrderStock.Add(objOrderStock);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstOrderStock;
        }

        /// <summary>
        /// Returns the next order number for a year as text. It takes the largest numeric
        /// OrderStockNo, adds one, and left-pads the result to six digits.
        /// </summary>
        public static string GetNextNo(int year, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT ISNULL(MAX(CAST(OrderStockNo AS BIGINT)), 0) + 1 as MaxNo FROM tblOrderStock WHERE FinancialYear = @year";
            cmd.Parameters.AddWithValue("@year", year);
            // For example, a largest number of "000041" gives 42 and then "000042". A year with no
            // orders gives ISNULL(NULL, 0) + 1 = 1, which becomes "000001". Past 999999, PadLeft
            // does not trim, so seven digits are returned.
            string No = cmd.ExecuteScalar().ToString().PadLeft(6, '0');
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return No;
        }

        /// <summary>
        /// Lists sale-related orders filtered by sale factor status, building the WHERE clause from
        /// fixed text fragments. No caller input is spliced into the SQL.
        /// </summary>
        public static List<OrderStockModel> SelectAllByFactorStatus(int SalefactorStatus, int FinancialYear, bool ShowAmani, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT Orders.*
FROM dbo.View_OrderStock AS Orders LEFT OUTER JOIN 
	 dbo.SalefactorOrderStock AS sfos ON Orders.GOrderStockID = sfos.OrderStockId LEFT OUTER JOIN 
	 dbo.SaleFactorMaster AS SaleFact ON sfos.SalefactorId = SaleFact.GSaleFactorMasterID
WHERE (1 = 1) ";
            // Status 0 means not yet invoiced. It keeps orders with no linked factor, of kind 1
            // only, or kinds 1 and 9 when ShowAmani is set. Status 0 applies no year filter, so
            // FinancialYear is ignored in this case.
            if (SalefactorStatus == 0)
            {
                cmd.CommandText += " AND SaleFact.GSaleFactorMasterID IS NULL ";
                if (ShowAmani)
                    cmd.CommandText += "AND Orders.OrderKindCode IN (1, 9) ";
                else
                    cmd.CommandText += "AND Orders.OrderKindCode IN (1) ";
            }
            else
                cmd.CommandText += " AND Orders.FinancialYear = @FinancialYear ";
            // Status 1 adds "invoiced" on top of the year filter. Status 3 keeps the year filter
            // only, so it returns every kind, invoiced or not. Any other nonzero status, such as
            // 2, keeps kinds 1 and 9 of the year regardless of invoicing.
            if (SalefactorStatus == 1)
                cmd.CommandText += " AND SaleFact.GSaleFactorMasterID IS NOT NULL ";
            if (SalefactorStatus != 3 && SalefactorStatus != 0)
                cmd.CommandText += " AND Orders.OrderKindCode IN (1, 9)";
            cmd.CommandText += Environment.NewLine +
@"ORDER BY CAST(OrderStockNo AS BIGINT) DESC";
            // @FinancialYear is added only when the text above references it, which happens for
            // every nonzero status.
            if (SalefactorStatus != 0)
                cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // Because of the LEFT joins, an order with several SalefactorOrderStock rows appears
            // once per link row, and each copy is mapped separately.
            IDataReader iDataReader = cmd.ExecuteReader();
            var lstOrderStock = new List<OrderStockModel>();
            while (iDataReader.Read())
                lstOrderStock.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstOrderStock;
        }

        /// <summary>
        /// Records the voucher id on an order and sets its status, both in one statement.
        /// </summary>
        public static void UpdateSanadID(Guid GOrderStockID, Guid GSanadID, int FinalStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"UPDATE tblorderstock SET FinalStatusCode = @FinalStatusCode , GSanadID = @GSanadID WHERE GOrderStockID = @GOrderStockID";
            cmd.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            cmd.Parameters.AddWithValue("@FinalStatusCode", FinalStatusCode);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Lists orders of the year dated up to ToDate that fail one of two tests. Either an item
        /// has no account and the order kind is 3, 4, 5, 9 or 99, or the order is kind 2 and its
        /// GSanadID does not match any voucher in tblSanad.
        /// </summary>
        public static List<ErrorEntity> OrderStockNoAmel(int year, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The inner join to tblOrderStockItems means orders with no items are never reported,
            // whatever their kind. DISTINCT reports each order once, even when several of its
            // items lack an account.
            cmd.CommandText = @"SELECT DISTINCT OrderStockDate, OrderStockNo 
FROM dbo.tblOrderStock INNER JOIN dbo.tblOrderStockItems ON dbo.tblOrderStock.GOrderStockID = dbo.tblOrderStockItems.GOrderStockID
WHERE   dbo.tblOrderStock.OrderStockDate <= @OrderDate AND dbo.tblOrderStock.FinancialYear = @FinancialYear AND 
        (ISNULL(dbo.tblOrderStockItems.GAccID, '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000' 
         AND OrderKindCode IN (3, 4, 5, 9, 99)
 		 OR  (OrderKindCode = 2 AND ISNULL(GSanadID, '00000000-0000-0000-0000-000000000000') NOT IN (SELECT GSanadID FROM tblSanad)))";
            cmd.Parameters.AddWithValue("@FinancialYear", year);
            cmd.Parameters.AddWithValue("@OrderDate", ToDate);
            IDataReader iDataReader = cmd.ExecuteReader();
            var LstError = new List<ErrorEntity>();
            while (iDataReader.Read())
            {

                ErrorEntity Info = new ErrorEntity();
                Info.ECode = iDataReader["OrderStockNo"].ToString();
                Info.EName = iDataReader["OrderStockDate"].ToString();
                Info.EDesc = "حواله های غیرفروش می بایست عامل گذاری شده باشند.";
                LstError.Add(Info);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return LstError;
        }

        /// <summary>
        /// Links an order to an OrderTransfers record by setting GOrderTransfersId. Nothing else on
        /// the order changes.
        /// </summary>
        public static void UpdateHaml(Guid GOrderTransfersId, Guid GOrderStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "UPDATE tblOrderStock SET GOrderTransfersId = @GOrderTransfersId WHERE GOrderStockID = @GOrderStockID";
            cmd.Parameters.AddWithValue("@GOrderTransfersId", GOrderTransfersId);
            cmd.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns true when CRMFactorService has at least one row for the order. Only the first
        /// row is read, and its columns are never used.
        /// </summary>
        public static bool CheckCRMFactorService(Guid gOrderStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            bool Res = false;
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * From CRMFactorService Where GOrderStockID = @GOrderStockID";
            cmd.Parameters.AddWithValue("@GOrderStockID", gOrderStockID);
            IDataReader sqldr = cmd.ExecuteReader();
            Res = sqldr.Read();
            sqldr.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Res;
        }

        /// <summary>
        /// Builds a single-order print dataset from View_OrderStock joined to customer, inventory,
        /// user, supplementary (TakmilDetail), transport, sale factor and pre-factor data. The
        /// Persian aliases become the DataSet's column names, so anything bound to these columns
        /// depends on the exact alias text.
        /// </summary>
        public static System.Data.DataSet SelectForPrint(Guid GOrderStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT Orders.OrderStockID, Orders.OrderStockNo AS شماره, Orders.OrderStockDate AS تاریخ, Orders.OrderStockDesc AS شرح, Orders.CreatedDate AS [تاریخ ایجاد], 
    Orders.LastUpdatedDate AS [تاریخ ویرایش], Orders.OkDate AS [تاریخ تائید], Orders.AtfNo AS [شماره عطف], Orders.GOrderStockID, Orders.OrderStockTime AS ساعت, 
    Orders.AccCode AS [کد معین], Orders.AccName AS [نام معین], Inv.InvCode AS [کد انبار], Inv.InvName AS [نام انبار], Orders.SubDetailCode AS [کد تفصیل], 
	Orders.SubDetailName AS [نام تفصیل], Lu.uName AS [ویرایش کننده], Ob.uName AS [تائید کننده], Orders.FinalStatusName AS وضعیت, Cr.uName AS [ایجاد کننده], 
	Orders.OrderKindName AS [نوع حواله], Orders.SubDetailCode5 AS [سطح 5], Orders.SubDetailName5 AS [عنوان سطح 5], Orders.SubDetailCode6 AS [سطح 6], 
	Orders.RegDate AS [تاریخ ثبت], Orders.SubDetailName6 AS [عنوان سطح 6], Orders.OrderStockDesc1 AS [شرح 1], Orders.OrderStockDesc2 AS [شرح 2], 
	Orders.OrderStockDesc3 AS [شرح 3], Orders.OrderStockDesc4 AS [شرح 4], Orders.OrderStockDesc5 AS [شرح 5], Orders.TahvilGirande AS [تحویل گیرنده], 
	Orders.TahvilDahande AS [تحویل دهنده], TD.C0001 AS [تکمیلی 1], TD.C0002 AS [تکمیلی 2], TD.C0003 AS [تکمیلی 3], TD.C0004 AS [تکمیلی 4], TD.C0005 AS [تکمیلی 5], 
	TD.C0006 AS [تکمیلی 6], TD.C0007 AS [تکمیلی 7], TD.C0008 AS [تکمیلی 8], TD.C0009 AS [تکمیلی 9], TD.C0010 AS [تکمیلی 10], TD.C0011 AS [تکمیلی 11], 
	TD.C0012 AS [تکمیلی 12], TD.C0013 AS [تکمیلی 13], TD.C0014 AS [تکمیلی 14], TD.C0015 AS [تکمیلی 15], TD.C0016 AS [تکمیلی 16], TD.C0017 AS [تکمیلی 17], 
	TD.C0018 AS [تکمیلی 18], TD.C0019 AS [تکمیلی 19], TD.C0020 AS [تکمیلی 20], TD.C0021 AS [تکمیلی 21], TD.C0022 AS [تکمیلی 22], TD.C0023 AS [تکمیلی 23], 
	TD.C0024 AS [تکمیلی 24], TD.C0025 AS [تکمیلی 25], TD.C0026 AS [تکمیلی 26], Cst.Code AS [کد مشتری], Cst.PreName AS [پیش نام مشتری], Cst.Name AS [نام مشتری], 
    Cst.Address AS [آدرس مشتری], Cst.Phone AS [تلفن مشتری], Cst.Mobile AS [موبایل مشتری], Cst.FaxNo AS [فکس مشتری], Cst.EshterakNo AS [شماره اشتراک مشتری], 
	Cst.CompanyName AS [نام شخص مشتری], Cst.EconomNo AS [شماره اقتصادی مشتری], Cst.RegistNo AS [شماره ثبت مشتری], Cst.PostCode AS [کد پستی مشتری], 
    Cst.WebSite AS [وب سایت مشتری], Cst.CustDesc AS [شرح مشتری], Cst.CityTelCode AS [کد شهر مشتری], Cst.CityNameFarsi AS [نام شهر مشتری], 
	Cst.ProvinceName AS [نام استان مشتری], Cst.CrmIndustryTitle AS [صنعت مشتری], Cst.NationalID AS [شناسه ملی مشتری], Cst.EshterakTypeName AS [نوع اشتراک مشتری], 
	Cst.RouteName AS [مسیر مشتری], Cst.AreaGeoghrafiName AS [منطقه مشتری], Ots.CarName AS [نوع ماشین], Ots.CarPelak AS [پلاک ماشین], Ots.GovahiNameNo AS [شماره گواهینامه], 
    Ots.DriverName AS [نام راننده], Ots.CompanyCode AS [کد شرکت حمل], Ots.CompanyName AS [نام شرکت حمل], Ots.BarnameNo AS [شماره بارنامه], Ots.BarnameDate AS [تاریخ بارنامه], 
	Ots.Price AS [هزینه حمل بارنامه], Ots.BeforBargeNo AS [شماره برگ باسکول قبل از بارگیری], Ots.AfterbargeNo AS [شماره برگ باسکول بعد از بارگیری], 
	Ots.FreeScale AS [وزن بدون بار], Ots.PoorScale AS [وزن با بار], Ots.PardakhtType AS [نحوه پرداخت], Ots.InvCostPrice AS [هزینه انبارداری], Ots.DaryaftType AS [نحوه دریافت], 
	VcpCode1 AS [کد مرکز هزینه پروژه 1], VcpName1 AS [نام مرکز هزینه پروژه 1], VcpCode2 AS [کد مرکز هزینه پروژه 2], VcpName2 AS [نام مرکز هزینه پروژه 2], 
	SaleRequestNo AS [شماره درخواست فروش], SaleRequestCustName AS [نام مشتری درخواست فروش], MasrafUnitCode AS [کد واحد مصرف], MasrafUnitName AS [نام واحد مصرف], 
	SaleFactorNo AS [شماره فاکتور], SaleFactorDate AS [تاریخ فاکتور], hsl.AtfNo AS [عطف فاکتور], SaleFactorTime AS [ساعت فاکتور], VisitorName AS [بازاریاب فاکتور], 
	PreFactorNo AS [شماره پیش فاکتور], PreFactorDate AS [تاریخ پیش فاکتور], PreVisitorName AS [بازاریاب پیش فاکتور]
FROM dbo.View_OrderStock AS Orders LEFT OUTER JOIN
    dbo.View_Customer AS Cst ON Orders.GTafzilID = Cst.GSDID LEFT OUTER JOIN
    dbo.TakmilDetail AS TD ON Orders.GOrderStockID = TD.GOperID LEFT OUTER JOIN
    dbo.TUA_User AS Cr ON Orders.GCreatedBy = Cr.GuCode LEFT OUTER JOIN
    dbo.View_Inv AS Inv ON Orders.GInvID = Inv.GInvID LEFT OUTER JOIN
    dbo.TUA_User AS Lu ON Orders.GLastUpdatedBy = Lu.GuCode LEFT OUTER JOIN
    dbo.TUA_User AS Ob ON Orders.GOkBy = Ob.GuCode LEFT OUTER JOIN
    dbo.OrderTransfers AS Ots ON Orders.GOrderStockID = Ots.GOrderStockID OUTER APPLY
	(SELECT SaleFactorNo, SaleFactorDate, AtfNo, SaleFactorTime, Visitors AS VisitorName
	 FROM SalefactorOrderStock INNER JOIN View_SaleFactorMaster AS SlFct ON SalefactorOrderStock.SalefactorId = SlFct.GSaleFactorMasterID LEFT OUTER JOIN
		View_SaleFactorToVisitor AS VIS ON SlFct.GSaleFactorMasterID = VIS.GSaleFactorId
	 WHERE OrderStockID = Orders.GOrderStockID) AS hsl OUTER APPLY
	(SELECT PreFactorNo, PreFactorDate, AtfNo, Visitors AS PreVisitorName
	 FROM PreFactorMaster AS SlFct LEFT OUTER JOIN View_PreFactorToVisitor AS VIS ON SlFct.GPreFactorMasterID = VIS.GPreFactorId
	 WHERE GPreFactorMasterID = Orders.GPreFactorID) AS Psh
WHERE  Orders.GOrderStockID = @GOrderStockID";
            cmd.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);
            // The query is run through DpaConnectionManager.ExecuteDataset instead of a reader, so
            // no reader has to be closed before CloseConnection.
            var DsRes = DpaConnectionManager.ExecuteDataset(cmd);
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return DsRes;
        }

        #endregion

        #region SyncQueries

        /// <summary>
        /// Returns orders whose SentStatusCode is still NULL and whose kind is above 1, mapped to
        /// models. These are the rows that have not been marked by Insert_Update or
        /// UpdateSentStatus.
        /// </summary>
        public static List<OrderStockModel> SelectAllForTransfer(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM [View_OrderStock] WHERE SentStatusCode IS NULL AND OrderKindCode > 1";
            IDataReader iDataReader = cmd.ExecuteReader();
            var lstOrderStock = new List<OrderStockModel>();
            while (iDataReader.Read())
                lstOrderStock.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstOrderStock;
        }

        /// <summary>
        /// Upserts an order keyed by GOrderStockID using plain SQL. If the id does not exist, the
        /// order is inserted with SentStatusCode 4; otherwise every listed column is overwritten
        /// and SentStatusCode is set to 5. The 4 or 5 marks the row as handled, so
        /// SelectAllForTransfer no longer returns it.
        /// </summary>
        public static void Insert_Update(OrderStockModel OrderStock, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The column list here is narrower than in Insert: columns such as MashmolKindCode,
            // IsLegal and IsOffline are not written by either branch.
            cmd.CommandText =
@"IF NOT EXISTS (SELECT TOP 1 1 FROM tblOrderStock WHERE GOrderStockID = @GOrderStockID)
BEGIN
    INSERT INTO [tblOrderStock] ([OrderStockNo],[AtfNo],[OrderStockDate],[OrderStockTime],[OrderStockDesc],[RegDate],[FinancialYear],[CreatedDate],[LastUpdatedDate],
        [OkDate],[GOrderStockID],[GTafzilID5],[GTafzilID6],[GTafzilID],[GInvID],[GSanadID],[GBillStockId],[GInvAccId],[GInvTafzil4ID],[GInvTafzil5ID],[GInvTafzil6ID],
        [OrderKindCode],[GCreatedBy],[GLastUpdatedBy],[GOkBy],[FinalStatusCode],[OrderStockDesc1],[OrderStockDesc2],[OrderStockDesc3],[OrderStockDesc4], [OrderStockDesc5],
        [GReturnBuyAccID],[SendSMSCheck],[TahvilGirande],[TahvilDahande],[GPreFactorID],[GSaleRequestID],[SentStatusCode]) 
    VALUES (@OrderStockNo,@AtfNo,@OrderStockDate,@OrderStockTime,@OrderStockDesc,@RegDate,@FinancialYear,@CreatedDate,@LastUpdatedDate,@OkDate,@GOrderStockID,@GTafzilID5,
        @GTafzilID6,@GTafzilID,@GInvID,@GSanadID,@GBillStockId,@GInvAccId,@GInvTafzil4ID,@GInvTafzil5ID,@GInvTafzil6ID,@OrderKindCode,@GCreatedBy,@GLastUpdatedBy,@GOkBy,
        @FinalStatusCode,@OrderStockDesc1,@OrderStockDesc2,@OrderStockDesc3, @OrderStockDesc4, @OrderStockDesc5,@GReturnBuyAccID,@SendSMSCheck,@TahvilGirande, @TahvilDahande,
        @GPreFactorID,@GSaleRequestID,4)
END
ELSE
BEGIN
    UPDATE [tblOrderStock] SET 
        [OrderStockNo] = @OrderStockNo,[AtfNo] = @AtfNo,[OrderStockDate] = @OrderStockDate,[OrderStockTime] = @OrderStockTime,[OrderStockDesc] = @OrderStockDesc,[RegDate] = @RegDate,
        [FinancialYear] = @FinancialYear,[CreatedDate] = @CreatedDate,[LastUpdatedDate] = @LastUpdatedDate,[OkDate] = @OkDate,[GTafzilID5] = @GTafzilID5,[GTafzilID6] = @GTafzilID6,
        [GTafzilID] = @GTafzilID,[GInvID] = @GInvID,[GSanadID] = @GSanadID,[GBillStockId] = @GBillStockId,[GInvAccId] = @GInvAccId,[GInvTafzil4ID] = @GInvTafzil4ID,[GInvTafzil5ID] = @GInvTafzil5ID,
        [GInvTafzil6ID] = @GInvTafzil6ID,[OrderKindCode] = @OrderKindCode,[GCreatedBy] = @GCreatedBy,[GLastUpdatedBy] = @GLastUpdatedBy,[GOkBy] = @GOkBy,[FinalStatusCode] = @FinalStatusCode,
        [OrderStockDesc1] = @OrderStockDesc1,[OrderStockDesc2] = @OrderStockDesc2,[OrderStockDesc3] = @OrderStockDesc3,[OrderStockDesc4] = @OrderStockDesc4,[OrderStockDesc5] = @OrderStockDesc5,
        [GReturnBuyAccID] = @GReturnBuyAccID,[SendSMSCheck] = @SendSMSCheck,[TahvilGirande] = @TahvilGirande, [TahvilDahande] = @TahvilDahande,[GPreFactorID] = @GPreFactorID,[GSaleRequestID] = @GSaleRequestID,[SentStatusCode] = 5
    WHERE [GOrderStockID] = @GOrderStockID
END";

            cmd.Parameters.AddWithValue("@GOrderStockID", OrderStock.GOrderStockID);
            cmd.Parameters.AddWithValue("@OrderStockNo", OrderStock.OrderStockNo);
            cmd.Parameters.AddWithValue("@AtfNo", OrderStock.AtfNo);
            cmd.Parameters.AddWithValue("@OrderStockDate", OrderStock.OrderStockDate);
            cmd.Parameters.AddWithValue("@OrderStockTime", OrderStock.OrderStockTime);
            cmd.Parameters.AddWithValue("@OrderStockDesc", OrderStock.OrderStockDesc);
            cmd.Parameters.AddWithValue("@TahvilDahande", OrderStock.TahvilDahande);
            cmd.Parameters.AddWithValue("@TahvilGirande", OrderStock.TahvilGirande);
            cmd.Parameters.AddWithValue("@RegDate", OrderStock.RegDate);
            cmd.Parameters.AddWithValue("@FinancialYear", OrderStock.FinancialYear);
            cmd.Parameters.AddWithValue("@CreatedDate", OrderStock.CreatedDate);
            cmd.Parameters.AddWithValue("@LastUpdatedDate", OrderStock.LastUpdatedDate);
            cmd.Parameters.AddWithValue("@OkDate", OrderStock.OkDate);
            // Each unset Guid is sent as DBNull. An empty model reference therefore becomes a NULL
            // column, not a zero Guid. OrderKindCode and FinalStatusCode are value types and are
            // always sent as they stand.
            if (OrderStock.GPreFactorID == default(Guid))
                cmd.Parameters.AddWithValue("@GPreFactorID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GPreFactorID", OrderStock.GPreFactorID);
            if (OrderStock.GSaleRequestID == default(Guid))
                cmd.Parameters.AddWithValue("@GSaleRequestID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSaleRequestID", OrderStock.GSaleRequestID);
            if (OrderStock.GTafzilID5 == default(Guid))
                cmd.Parameters.AddWithValue("@GTafzilID5", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTafzilID5", OrderStock.GTafzilID5);
            if (OrderStock.GTafzilID6 == default(Guid))
                cmd.Parameters.AddWithValue("@GTafzilID6", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTafzilID6", OrderStock.GTafzilID6);
            if (OrderStock.GTafzilID == default(Guid))
                cmd.Parameters.AddWithValue("@GTafzilID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTafzilID", OrderStock.GTafzilID);
            if (OrderStock.GInvID == default(Guid))
                cmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvID", OrderStock.GInvID);
            if (OrderStock.GSanadID == default(Guid))
                cmd.Parameters.AddWithValue("@GSanadID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSanadID", OrderStock.GSanadID);
            if (OrderStock.GBillStockId == default(Guid))
                cmd.Parameters.AddWithValue("@GBillStockId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GBillStockId", OrderStock.GBillStockId);
            if (OrderStock.GInvAccId == default(Guid))
                cmd.Parameters.AddWithValue("@GInvAccId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvAccId", OrderStock.GInvAccId);
            if (OrderStock.GInvTafzil4ID == default(Guid))
                cmd.Parameters.AddWithValue("@GInvTafzil4ID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvTafzil4ID", OrderStock.GInvTafzil4ID);
            if (OrderStock.GInvTafzil5ID == default(Guid))
                cmd.Parameters.AddWithValue("@GInvTafzil5ID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvTafzil5ID", OrderStock.GInvTafzil5ID);
            if (OrderStock.GInvTafzil6ID == default(Guid))
                cmd.Parameters.AddWithValue("@GInvTafzil6ID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvTafzil6ID", OrderStock.GInvTafzil6ID);
            cmd.Parameters.AddWithValue("@OrderKindCode", OrderStock.OrderKindCode);
            if (OrderStock.GCreatedBy == default(Guid))
                cmd.Parameters.AddWithValue("@GCreatedBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCreatedBy", OrderStock.GCreatedBy);
            if (OrderStock.GLastUpdatedBy == default(Guid))
                cmd.Parameters.AddWithValue("@GLastUpdatedBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GLastUpdatedBy", OrderStock.GLastUpdatedBy);
            if (OrderStock.GOkBy == default(Guid))
                cmd.Parameters.AddWithValue("@GOkBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GOkBy", OrderStock.GOkBy);
            cmd.Parameters.AddWithValue("@FinalStatusCode", OrderStock.FinalStatusCode);
            cmd.Parameters.AddWithValue("@OrderStockDesc1", OrderStock.OrderStockDesc1);
            cmd.Parameters.AddWithValue("@OrderStockDesc2", OrderStock.OrderStockDesc2);
            cmd.Parameters.AddWithValue("@OrderStockDesc3", OrderStock.OrderStockDesc3);
            cmd.Parameters.AddWithValue("@OrderStockDesc4", OrderStock.OrderStockDesc4);
            cmd.Parameters.AddWithValue("@OrderStockDesc5", OrderStock.OrderStockDesc5);
            if (OrderStock.GReturnBuyAccID == default(Guid))
                cmd.Parameters.AddWithValue("@GReturnBuyAccID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GReturnBuyAccID", OrderStock.GReturnBuyAccID);
            cmd.Parameters.AddWithValue("@SendSMSCheck", OrderStock.SendSMSCheck);
            cmd.Parameters.AddWithValue("@MashmolKindCode", OrderStock.MashmolKindCode);
            cmd.Parameters.AddWithValue("@IsLegal", OrderStock.IsLegal);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Sets SentStatusCode on one order. Only the model's GOrderStockID is read; no other field
        /// of the model is used.
        /// </summary>
        public static void UpdateSentStatus(OrderStockModel Orderstock, int SentStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText =
@"UPDATE tblOrderStock SET SentStatusCode = @SentStatusCode WHERE GOrderStockID = @GOrderStockID";
            cmd.Parameters.AddWithValue("@GOrderStockID", Orderstock.GOrderStockID);
            cmd.Parameters.AddWithValue("@SentStatusCode", SentStatusCode);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Lists orders of kind 10 in the year, dated up to ToDate, whose FinalStatusCode is still
        /// below 6. Each one is reported with a fixed message, as the other validation queries do.
        /// </summary>
        public static List<ErrorEntity> OrderStockSadereNoSanad(int year, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT DISTINCT OrderStockDate, OrderStockNo 
FROM dbo.tblOrderStock
WHERE   OrderStockDate <= @OrderDate AND FinancialYear = @FinancialYear AND FinalStatusCode < 6 AND OrderKindCode = 10";
            cmd.Parameters.AddWithValue("@FinancialYear", year);
            cmd.Parameters.AddWithValue("@OrderDate", ToDate);
            IDataReader iDataReader = cmd.ExecuteReader();
            var LstError = new List<ErrorEntity>();
            while (iDataReader.Read())
            {

                ErrorEntity Info = new ErrorEntity();
                Info.ECode = iDataReader["OrderStockNo"].ToString();
                Info.EName = iDataReader["OrderStockDate"].ToString();
                Info.EDesc = "حواله انتقال صادره باید قیمت داشته باشند.";
                LstError.Add(Info);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return LstError;
        }

        /// <summary>
        /// Passes an order id and two decimal totals to usp_RetBuySanadChange. Whatever it changes
        /// happens inside that procedure.
        /// </summary>
        public static void ChangeRetBuySanad(Guid GOrderStockID, decimal SumRetBuy, decimal SumKardex, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"usp_RetBuySanadChange";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);
            cmd.Parameters.AddWithValue("@SumRetBuy", SumRetBuy);
            cmd.Parameters.AddWithValue("@SumKardex", SumKardex);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Undoes the stock side of a sale factor in one batch of four statements. Orders created
        /// by the factor are stamped and then deleted; orders merely attached to it are detached;
        /// finally its SalefactorOrderStock link rows are removed.
        /// </summary>
        public static void DeleteBySaleFactor(Guid GSaleFactorMasterID, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Stamping runs before deleting so the DeletedBy and DeletedDate values land on rows
            // that still exist. Detaching matches only CreateBySaleFactor = 0, so a row whose flag
            // is NULL keeps its GSaleFactorMasterID. Link rows are deleted whether or not any
            // order matched.
            cmd.CommandText = @"UPDATE tblOrderStock SET DeletedBy = @GuCode, DeletedDate = @DeletedDate WHERE GSaleFactorMasterID = @GSaleFactorMasterID AND CreateBySaleFactor = 1
DELETE FROM tblOrderStock WHERE GSaleFactorMasterID = @GSaleFactorMasterID AND CreateBySaleFactor = 1
UPDATE tblOrderStock SET GSaleFactorMasterID = NULL WHERE GSaleFactorMasterID = @GSaleFactorMasterID AND CreateBySaleFactor = 0
DELETE FROM SalefactorOrderStock WHERE SalefactorId = @GSaleFactorMasterID";
            cmd.Parameters.AddWithValue("@GSaleFactorMasterID", GSaleFactorMasterID);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@DeletedDate", AHelper.ToShamsi(DateTime.Now));
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Renumbers every order of a financial year in one UPDATE. Asas picks the sort key and
        /// Tafkik picks the grouping; both only select fixed SQL fragments, so no caller text
        /// reaches the statement.
        /// </summary>
        public static void UpdateNumbers(int FinancialYear, string FromNum, int Asas, int Tafkik, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Asas 1 sorts by OrderStockNo and Asas 2 by AtfNo, both as text. Any other value
            // sorts by OrderStockDate.
            string OrderBy = "ORDER BY OrderStockDate";
            if (Asas == 1) OrderBy = "ORDER BY OrderStockNo";
            if (Asas == 2) OrderBy = "ORDER BY AtfNo";

            string CountBy = "0";
            // Tafkik 1 groups by inventory and Tafkik 2 by order kind. DENSE_RANK minus one gives
            // each group an index from 0 upward, and the matching PARTITION BY restarts ROW_NUMBER
            // in each group. Any other value keeps one sequence with index 0.
            if (Tafkik == 1) CountBy = "(DENSE_RANK() OVER (ORDER BY GInvId) - 1)";
            if (Tafkik == 2) CountBy = "(DENSE_RANK() OVER (ORDER BY OrderKindCode) - 1)";

            string PartitionBy = "";
            if (Tafkik == 1) PartitionBy = "Partition BY GInvId ";
            if (Tafkik == 2) PartitionBy = "Partition BY OrderKindCode ";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The new number is group index times 10000 plus the row number, zero-padded to six
            // characters by RIGHT. For example, with Tafkik 1, the fifth order of the third
            // inventory gives 2 * 10000 + 5 = 20005, which becomes "020005". Without grouping, the
            // 17th row becomes "000017".
            cmd.CommandText = @"UPDATE tblOrderStock SET OrderStockNo = NewNo
FROM tblOrderStock INNER JOIN (
	SELECT RIGHT('000000' + CAST(" + CountBy + @" * 10000 + 
				ROW_NUMBER() OVER (" + PartitionBy + OrderBy + @") AS nvarchar(6)), 6) AS NewNo, GOrderStockID
	FROM   dbo.tblOrderStock
	WHERE FinancialYear = @FinancialYear) AS NRows ON tblOrderStock.GOrderStockID = NRows.GOrderStockID";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Lists the not-yet-invoiced sale orders (kind 1) created for one sale request, in
        /// ascending numeric order of OrderStockNo.
        /// </summary>
        public static List<OrderStockModel> SelectAllByGSaleRequestID(Guid GSaleRequestID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT Orders.*
FROM dbo.View_OrderStock AS Orders LEFT OUTER JOIN 
	 dbo.SalefactorOrderStock AS sfos ON Orders.GOrderStockID = sfos.OrderStockId LEFT OUTER JOIN 
	 dbo.SaleFactorMaster AS SaleFact ON sfos.SalefactorId = SaleFact.GSaleFactorMasterID
WHERE Orders.GSaleRequestID = @GSaleRequestID AND Orders.OrderKindCode = 1 AND SaleFact.GSaleFactorMasterID IS NULL
ORDER BY CAST(OrderStockNo AS BIGINT)";
            cmd.Parameters.AddWithValue("@GSaleRequestID", GSaleRequestID);
            IDataReader iDataReader = cmd.ExecuteReader();
            var lstOrderStock = new List<OrderStockModel>();
            while (iDataReader.Read())
                lstOrderStock.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstOrderStock;
        }

        /// <summary>
        /// Finds the order made from a pre-factor. Only the first matching row is mapped, and null
        /// is returned when there is none. With several matches, which one comes first is not
        /// fixed, because the query has no ORDER BY.
        /// </summary>
        public static OrderStockModel SelectByGPreFactorID(Guid GPreFactorID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM dbo.View_OrderStock WHERE GPreFactorID = @GPreFactorID";
            cmd.Parameters.AddWithValue("@GPreFactorID", GPreFactorID);
            IDataReader iDataReader = cmd.ExecuteReader();
            OrderStockModel objOrderStock = null;
            if (iDataReader.Read())
                objOrderStock = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return objOrderStock;
        }

        /// <summary>
        /// Writes only the reason fields (who, date, time, description) of one order. The other
        /// columns are untouched, so this can run without reloading the rest of the model.
        /// </summary>
        public static void UpdateReason(OrderStockModel OrderStock, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"UPDATE tblOrderStock SET 
    GReasonBy = @GReasonBy,
    ReasonDate = @ReasonDate,
    ReasonTime = @ReasonTime,
    ReasonDesc = @ReasonDesc
WHERE GOrderStockID = @GOrderStockID";
            cmd.Parameters.AddWithValue("@GOrderStockID", OrderStock.GOrderStockID);
            cmd.Parameters.AddWithValue("@GReasonBy", OrderStock.GReasonBy);
            cmd.Parameters.AddWithValue("@ReasonDate", OrderStock.ReasonDate);
            cmd.Parameters.AddWithValue("@ReasonTime", OrderStock.ReasonTime);
            cmd.Parameters.AddWithValue("@ReasonDesc", OrderStock.ReasonDesc);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        #endregion
    }
}
