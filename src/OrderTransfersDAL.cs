/*
 * Reads and writes the transport details attached to an order stock record: vehicle, driver,
 * carrier company, bill, scale weights and costs. Each static method builds a SqlCommand with
 * DorsanexConnectionManager.ConfigureCommand from the optional connection, transaction and
 * database name, runs it, and then passes the command's connection and the transaction to
 * CloseConnection. Insert, Select, SelectAll, Update and Delete call stored procedures, while
 * SelectByGOrderStockID and SelectReport send inline SQL. Every row-returning method except
 * SelectReport maps rows through ConvertDataRowToObject, so each of those result sets must carry
 * the columns it reads by name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections.Generic;
using DORSANEX.CommonLibrary;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Summary description for OrderTransfersDAL.
    /// </summary>
    public sealed class OrderTransfersDAL
    {
        #region Constructors

        /// Private Constructor to prevent instantiation
        private OrderTransfersDAL() { }

        #endregion

        #region Condider Object

        /// <summary>
        /// Converts From DataRow To OrderTransfers Object
        /// </summary>
        /// <param name="iDataReader"></param>
        /// <returns>OrderTransfers </returns>
        private static OrderTransfersModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Text columns are copied with ToString, so a database NULL becomes an empty string
            // rather than null. Decimal and Guid columns are checked for DBNull first and keep the
            // model's defaults when NULL, because parsing an empty string would throw. For
            // example, a Price of 1250.50 is read as the text "1250.50" and parsed back to
            // 1250.50m.
            OrderTransfersModel holder = new OrderTransfersModel();
            holder.CarName = iDataReader["CarName"].ToString();
            holder.CarPelak = iDataReader["CarPelak"].ToString();
            holder.GovahiNameNo = iDataReader["GovahiNameNo"].ToString();
            holder.DriverName = iDataReader["DriverName"].ToString();
            holder.CompanyCode = iDataReader["CompanyCode"].ToString();
            holder.CompanyName = iDataReader["CompanyName"].ToString();
            holder.BarnameNo = iDataReader["BarnameNo"].ToString();
            holder.BarnameDate = iDataReader["BarnameDate"].ToString();
            if (iDataReader["Price"] != DBNull.Value)
                holder.Price = decimal.Parse(iDataReader["Price"].ToString());
            holder.BeforBargeNo = iDataReader["BeforBargeNo"].ToString();
            holder.AfterbargeNo = iDataReader["AfterbargeNo"].ToString();
            if (iDataReader["FreeScale"] != DBNull.Value)
                holder.FreeScale = decimal.Parse(iDataReader["FreeScale"].ToString());
            if (iDataReader["PoorScale"] != DBNull.Value)
                holder.PoorScale = decimal.Parse(iDataReader["PoorScale"].ToString());
            holder.UnitName = iDataReader["UnitName"].ToString();
            // GOrderTransfersID is the key that Select, Update and Delete use; when the column is
            // NULL the property keeps its default value.
            if(iDataReader["GOrderTransfersID"] != DBNull.Value)
            holder.GOrderTransfersID = new Guid(iDataReader["GOrderTransfersID"].ToString());
            if(iDataReader["GCompanyID"] != DBNull.Value)
                holder.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GOrderStockID"] != DBNull.Value)
                holder.GOrderStockID = new Guid(iDataReader["GOrderStockID"].ToString());
            if (iDataReader["InvCostPrice"] != DBNull.Value)
                holder.InvCostPrice = decimal.Parse(iDataReader["InvCostPrice"].ToString());
            holder.PardakhtType = iDataReader["PardakhtType"].ToString();
            holder.DaryaftType = iDataReader["DaryaftType"].ToString();
            return holder;
        }
        #endregion

        #region Insert Delet Update & Select

        /// <summary>
        /// Inserts one transfer row through usp_OrderTransfersInsert and returns the Guid the
        /// procedure yields as the first column of its first row. GOrderTransfersID is not sent, so
        /// that returned value is how the caller learns the new key.
        /// </summary>
        public static Guid Insert(OrderTransfersModel OrderTransfers, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_OrderTransfersInsert";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            // Parameters are bound by name, so their order here need not match the procedure's,
            // and AddWithValue infers each SQL type from the model's CLR value.
            cmd.Parameters.AddWithValue("@GOrderStockID", OrderTransfers.GOrderStockID);
            cmd.Parameters.AddWithValue("@InvCostPrice", OrderTransfers.InvCostPrice);
            cmd.Parameters.AddWithValue("@DaryaftType", OrderTransfers.DaryaftType);
            cmd.Parameters.AddWithValue("@PardakhtType", OrderTransfers.PardakhtType);
            cmd.Parameters.AddWithValue("@CarName", OrderTransfers.CarName);
            cmd.Parameters.AddWithValue("@CarPelak",OrderTransfers.CarPelak);
            cmd.Parameters.AddWithValue("@GovahiNameNo", OrderTransfers.GovahiNameNo);
            cmd.Parameters.AddWithValue("@DriverName",OrderTransfers.DriverName);
            cmd.Parameters.AddWithValue("@CompanyCode",OrderTransfers.CompanyCode);
            cmd.Parameters.AddWithValue("@CompanyName", OrderTransfers.CompanyName);
            cmd.Parameters.AddWithValue("@BarnameNo", OrderTransfers.BarnameNo);
            cmd.Parameters.AddWithValue("@BarnameDate", OrderTransfers.BarnameDate);
            cmd.Parameters.AddWithValue("@Price", OrderTransfers.Price);
            cmd.Parameters.AddWithValue("@BeforBargeNo", OrderTransfers.BeforBargeNo);
            cmd.Parameters.AddWithValue("@AfterbargeNo", OrderTransfers.AfterbargeNo);
            cmd.Parameters.AddWithValue("@FreeScale", OrderTransfers.FreeScale);
            cmd.Parameters.AddWithValue("@PoorScale", OrderTransfers.PoorScale);
            // UnitName is always sent as an empty string, whatever the model holds, here and in
            // Update alike.
            cmd.Parameters.AddWithValue("@UnitName", "");
            // An empty Guid is written as NULL, so a transfer without a carrier company stores no
            // company id; any other value is passed through unchanged.
            if (OrderTransfers.GCompanyID == default(Guid))
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", OrderTransfers.GCompanyID);

            // The scalar is turned into text and parsed. A null result gives an empty string, and
            // any text that is not a Guid is rejected by the Guid constructor, so either case
            // throws FormatException.
            Guid holder = new Guid(Convert.ToString(cmd.ExecuteScalar()));

            DorsanexConnectionManager.CloseConnection(cmd.Connection,sqlTran);
            return holder;
        }

        /// <summary>
        /// Fetches one transfer by its id through usp_OrderTransfersSelect and returns null when
        /// the procedure yields no row.
        /// </summary>
        public static OrderTransfersModel Select(Guid gOrderTransfersID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            OrderTransfersModel holder = null;

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_OrderTransfersSelect";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            // An empty Guid is sent as NULL, and the procedure decides what that returns. Only the
            // first row read is mapped.
            if (gOrderTransfersID == default(Guid))
                cmd.Parameters.AddWithValue("@GOrderTransfersID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GOrderTransfersID", gOrderTransfersID);
            IDataReader idr = cmd.ExecuteReader();
            if (idr.Read())
            {
                holder = ConvertDataRowToObject(idr);
            }
            // The reader is closed before the connection is released, because an open reader keeps
            // the connection busy.
            idr.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return holder;
        }

        /// <summary>
        /// Returns every row of usp_OrderTransfersSelectAll in the procedure's order; an empty
        /// result gives an empty list, not null.
        /// </summary>
        public static List<OrderTransfersModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_OrderTransfersSelectAll";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;

            List<OrderTransfersModel> holder = new List<OrderTransfersModel>();
            IDataReader idr = cmd.ExecuteReader();
            while (idr.Read())
            {
                holder.Add(ConvertDataRowToObject(idr));
            }
            idr.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return holder;
        }

        /// <summary>
        /// Rewrites the transfer found by GOrderTransfersID with every field of the model through
        /// usp_OrderTransfersUpdate. The affected row count is not checked, so an unknown id raises
        /// nothing here.
        /// </summary>
        public static void Update(OrderTransfersModel OrderTransfers, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_OrderTransfersUpdate";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GOrderStockID", OrderTransfers.GOrderStockID);
            cmd.Parameters.AddWithValue("@InvCostPrice", OrderTransfers.InvCostPrice);
            cmd.Parameters.AddWithValue("@DaryaftType", OrderTransfers.DaryaftType);
            cmd.Parameters.AddWithValue("@PardakhtType", OrderTransfers.PardakhtType);
            cmd.Parameters.AddWithValue("@CarName", OrderTransfers.CarName);
            cmd.Parameters.AddWithValue("@CarPelak", OrderTransfers.CarPelak);
            cmd.Parameters.AddWithValue("@GovahiNameNo", OrderTransfers.GovahiNameNo);
            cmd.Parameters.AddWithValue("@DriverName", OrderTransfers.DriverName);
            cmd.Parameters.AddWithValue("@CompanyCode", OrderTransfers.CompanyCode);
            cmd.Parameters.AddWithValue("@CompanyName", OrderTransfers.CompanyName);
            cmd.Parameters.AddWithValue("@BarnameNo", OrderTransfers.BarnameNo);
            cmd.Parameters.AddWithValue("@BarnameDate", OrderTransfers.BarnameDate);
            cmd.Parameters.AddWithValue("@Price", OrderTransfers.Price);
            cmd.Parameters.AddWithValue("@BeforBargeNo", OrderTransfers.BeforBargeNo);
            cmd.Parameters.AddWithValue("@AfterbargeNo", OrderTransfers.AfterbargeNo);
            cmd.Parameters.AddWithValue("@FreeScale", OrderTransfers.FreeScale);
            cmd.Parameters.AddWithValue("@PoorScale", OrderTransfers.PoorScale);
            cmd.Parameters.AddWithValue("@UnitName", "");
            // Unlike GCompanyID, the key is passed as it stands, so an empty Guid is sent as that
            // value rather than as NULL.
            cmd.Parameters.AddWithValue("@GOrderTransfersID", OrderTransfers.GOrderTransfersID);
            if (OrderTransfers.GCompanyID == default(Guid))
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", OrderTransfers.GCompanyID);
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes through usp_OrderTransfersDelete; the id is sent without the empty-Guid-to-NULL
        /// conversion the other methods apply.
        /// </summary>
        public static void Delete(Guid gOrderTransfersID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_OrderTransfersDelete";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GOrderTransfersID", gOrderTransfersID);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        #endregion

        /// <summary>
        /// Looks up the transfer attached to an order stock with inline SQL, so CommandType keeps
        /// its Text default. If several rows share the GOrderStockID, only the first returned is
        /// mapped, and null comes back when none matches.
        /// </summary>
        public static OrderTransfersModel SelectByGOrderStockID(Guid GOrderStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            #region string sqlStr
            string sqlStr = @"SELECT * FROM dbo.OrderTransfers WHERE GOrderStockID = @GOrderStockID";
            #endregion

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sqlStr;
            cmd.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);

            OrderTransfersModel OT = null;
            IDataReader idr = cmd.ExecuteReader();
            if (idr.Read())
            {
                OT = ConvertDataRowToObject(idr);
            }
            idr.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return OT;

        }

        /// <summary>
        /// Builds a DataSet of order stocks for one financial year whose OrderStockDate lies
        /// between FromDate and ToDate inclusive, optionally limited to one account, each with its
        /// transfer details if it has any.
        /// </summary>
        public static DataSet SelectReport(Guid GCustID, string FromDate, string ToDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            #region sql string            
            // The LEFT OUTER JOIN keeps order stocks that have no OrderTransfers row, leaving
            // their transfer columns NULL. Every column is renamed to a Persian alias, and those
            // aliases become the DataSet's column names, so consumers must look columns up by
            // them.
            string sql = @"SELECT Os.OrderStockNo AS شماره, Os.AtfNo AS عطف, Os.OrderStockDate AS تاریخ, Os.SubDetailCode AS [کد طرف حساب], Os.SubDetailName AS [نام طرف حساب], Os.InvCode AS [کد انبار], Os.InvName AS [نام انبار], 
    Os.OrderStockDesc AS [شرح حواله], Os.OrderKindName AS [نوع حواله], Os.TahvilGirande AS [تحویل گیرنده], Os.TahvilDahande AS [تحویل دهنده], Ot.CarName AS [نوع ماشین], Ot.CarPelak AS [پلاک ماشین], 
    Ot.GovahiNameNo AS [شماره گواهینامه], Ot.DriverName AS [نام راننده], Ot.CompanyCode AS [كد شركت حمل], Ot.CompanyName AS [نام شركت حمل], Ot.BarnameNo AS [شماره بارنامه], Ot.BarnameDate AS [تاریخ بارنامه], 
    Ot.Price AS [هزینه حمل بارنامه], Ot.PardakhtType AS [نحوه پرداخت], Ot.FreeScale AS [وزن بدون بار], Ot.BeforBargeNo AS [شماره برگ باسكول قبل از بارگیری], Ot.PoorScale AS [وزن با بار], Ot.AfterbargeNo AS [شماره برگ باسكول بعد از بارگیری], 
    Ot.InvCostPrice AS [هزینه انبارداری], Ot.DaryaftType AS [نحوه دریافت], Os.FinalStatusName AS [وضعیت حواله]
FROM dbo.View_OrderStock AS Os LEFT OUTER JOIN dbo.OrderTransfers AS Ot ON Os.GOrderStockID = Ot.GOrderStockID
WHERE Os.FinancialYear = @FinancialYear AND Os.OrderStockDate BETWEEN @FromDate AND @ToDate
    AND (Os.GTafzilID = @GTafzilID OR @GTafzilID IS NULL)";
            #endregion
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sql;

            // GCustID is matched against GTafzilID. An empty Guid is sent as NULL, which makes the
            // "@GTafzilID IS NULL" branch true, so rows for every account are returned.
            if (GCustID == default(Guid))
                cmd.Parameters.AddWithValue("@GTafzilID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTafzilID", GCustID);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            // ExecuteDataset fills the DataSet from the command, and the connection is released
            // only after that.
            DataSet ds = DorsanexConnectionManager.ExecuteDataset(cmd);


            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return ds;


        }
    }
}
