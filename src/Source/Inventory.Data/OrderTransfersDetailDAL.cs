/*
 * Reads and writes the rows that link order stock items to a transfer, and builds a flat report
 * over stock, items, transfers and their details. Every public method follows the same sequence:
 * get a command from ConfigureCommand, set SQL and parameters, execute it, then call
 * CloseConnection with the command's connection and the caller's transaction. Both read queries
 * pass each reader row through ConvertDataRowToObject, so the two SELECT lists must supply every
 * column that method reads. The optional connection, transaction and database name are passed
 * unchanged to the connection helper.
 */
namespace Inventory.Data
{
    using System;
    using System.Collections.Generic;
    using Inventory.Entity;
    using System.Data.SqlClient;

    public sealed class OrderTransfersDetailDAL
    {
        /// <summary>
        /// The private constructor stops instances from being created, since every member is
        /// static.
        /// </summary>
        private OrderTransfersDetailDAL()
        { }

        #region Private Methods

        /// <summary>
        /// Maps the current reader row to a new model. The reader must already be positioned on a
        /// row, and every column named here must be in the result set, or the indexer throws.
        /// </summary>
        private static OrderTransfersDetailModel ConvertDataRowToObject(System.Data.IDataReader iDataReader)
        {
            OrderTransfersDetailModel orderTransfersDetail = new OrderTransfersDetailModel();
            // Numeric and Guid columns are parsed from their string form only when not NULL. Rows
            // with no matching detail row come back with NULL detail columns, and those model
            // fields keep their defaults.
            if (iDataReader["OrderTransfersDetailID"] != DBNull.Value)
                orderTransfersDetail.OrderTransfersDetailID = int.Parse(iDataReader["OrderTransfersDetailID"].ToString());
            if (iDataReader["GOrderStockItemsID"] != DBNull.Value)
                orderTransfersDetail.GOrderStockItemsID = new Guid(iDataReader["GOrderStockItemsID"].ToString());
            if (iDataReader["GOrderTransfersDetailID"] != DBNull.Value)
                orderTransfersDetail.GOrderTransfersDetailID = new Guid(iDataReader["GOrderTransfersDetailID"].ToString());
            if (iDataReader["GOrderTransfersID"] != DBNull.Value)
                orderTransfersDetail.GOrderTransfersID = new Guid(iDataReader["GOrderTransfersID"].ToString());
            // String columns are read without a NULL check, so an SQL NULL becomes DBNull's string
            // form rather than a null reference.
            orderTransfersDetail.FreeScaleNo = iDataReader["FreeScaleNo"].ToString();
            orderTransfersDetail.FullScaleNo = iDataReader["FullScaleNo"].ToString();
            orderTransfersDetail.KalaName = iDataReader["KalaName"].ToString();
            orderTransfersDetail.KalaNo = iDataReader["KalaNo"].ToString();
            orderTransfersDetail.Vahed1 = iDataReader["Vahed1"].ToString();
            if (iDataReader["Quantityv1"] != DBNull.Value)
                orderTransfersDetail.Quantityv1 = decimal.Parse(iDataReader["Quantityv1"].ToString());
            
            orderTransfersDetail.SecUnitName = iDataReader["SecUnitName"].ToString();

            if (iDataReader["SecUnitQuantity"] != DBNull.Value)
                orderTransfersDetail.SecUnitQuantity = decimal.Parse(iDataReader["SecUnitQuantity"].ToString());

            if (iDataReader["FreeScaleWeith"] != DBNull.Value)
                orderTransfersDetail.FreeScaleWeith = decimal.Parse(iDataReader["FreeScaleWeith"].ToString());
            if (iDataReader["FullScaleWeith"] != DBNull.Value)
                orderTransfersDetail.FullScaleWeith = decimal.Parse(iDataReader["FullScaleWeith"].ToString());
            if (iDataReader["RowNo"] != DBNull.Value)
                orderTransfersDetail.RowNo = int.Parse(iDataReader["RowNo"].ToString());
            if (iDataReader["OwnCompanyScale"] != DBNull.Value)
                orderTransfersDetail.OwnCompanyScale = decimal.Parse(iDataReader["OwnCompanyScale"].ToString());
            return orderTransfersDetail;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Inserts one detail row. GOrderTransfersDetailID and OrderTransfersDetailID are not in
        /// the column list, so the table supplies their values. Name fields such as KalaName exist
        /// only for reading and are not stored here.
        /// </summary>
        public static void Insert(OrderTransfersDetailModel OrderTransfersDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
           SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"INSERT INTO OrderTransfersDetail (FreeScaleNo, FreeScaleWeith, FullScaleNo, FullScaleWeith, GOrderStockItemsID, GOrderTransfersID, OwnCompanyScale, RowNo) 
                                VALUES (@FreeScaleNo, @FreeScaleWeith, @FullScaleNo, @FullScaleWeith, @GOrderStockItemsID, @GOrderTransfersID, @OwnCompanyScale, @RowNo)";
            sqlCmd.Parameters.AddWithValue("@FreeScaleNo", OrderTransfersDetail.FreeScaleNo);
            sqlCmd.Parameters.AddWithValue("@FreeScaleWeith", OrderTransfersDetail.FreeScaleWeith);
            sqlCmd.Parameters.AddWithValue("@FullScaleNo", OrderTransfersDetail.FullScaleNo);
            sqlCmd.Parameters.AddWithValue("@FullScaleWeith", OrderTransfersDetail.FullScaleWeith);
            sqlCmd.Parameters.AddWithValue("@GOrderStockItemsID", OrderTransfersDetail.GOrderStockItemsID);
            sqlCmd.Parameters.AddWithValue("@GOrderTransfersID", OrderTransfersDetail.GOrderTransfersID);
            sqlCmd.Parameters.AddWithValue("@OwnCompanyScale", OrderTransfersDetail.OwnCompanyScale);
            sqlCmd.Parameters.AddWithValue("@RowNo", OrderTransfersDetail.RowNo);
            // The parameters are typed from the runtime values by AddWithValue. A null string
            // property would leave its parameter without a value, and the command would fail.
            sqlCmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns one row per stock item of GOrderStockID that either has a detail row in
        /// GOrderTransfersID or has no detail row at all. For example, with three items where two
        /// have details in this transfer, three rows come back, and the third has empty detail
        /// fields. An item whose detail row belongs to a different transfer is left out.
        /// </summary>
        public static List<OrderTransfersDetailModel> SelectAll(Guid GOrderTransfersID, Guid GOrderStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // ISNULL falls back to the item's own Guid, so GOrderStockItemsID is filled even when
            // no detail row matched.
            sqlCmd.CommandText = @"SELECT Otd.OrderTransfersDetailID, Otd.GOrderTransfersDetailID, Otd.RowNo, Otd.GOrderTransfersID, SecUnitName, SecUnitQuantity,
	ISNULL(Otd.GOrderStockItemsID, Osi.GOrderStockItemsID) AS GOrderStockItemsID, Otd.FreeScaleNo, Otd.FreeScaleWeith, 
    Otd.FullScaleNo, Otd.FullScaleWeith, Otd.OwnCompanyScale, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.vahed1, Osi.Quantityv1
FROM  dbo.tblOrderStockItems AS Osi INNER JOIN dbo.tblKala ON Osi.GKalaID = dbo.tblKala.GKalaID LEFT OUTER JOIN 
	 dbo.OrderTransfersDetail AS Otd ON Otd.GOrderStockItemsID = Osi.GOrderStockItemsID LEFT OUTER JOIN
	 tblSecondaryUnits AS Su ON Osi.GKalaSecUnitID = Su.GSecUnitID
WHERE Otd.GOrderTransfersID = @GOrderTransfersID OR 
	  (Otd.GOrderTransfersID IS NULL AND Osi.GOrderStockID = @GOrderStockID)";
            sqlCmd.Parameters.AddWithValue("@GOrderTransfersID", GOrderTransfersID);
            sqlCmd.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);
            List<OrderTransfersDetailModel> orderTransfersDetail = new List<OrderTransfersDetailModel>();
            System.Data.IDataReader iDataReader = sqlCmd.ExecuteReader();
            // Each row is converted in the order the query returns it. The list is empty, not
            // null, when nothing matches.
            while (iDataReader.Read())
                orderTransfersDetail.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return orderTransfersDetail;
        }

        /// <summary>
        /// Removes every detail row of one transfer. Zero matching rows is not an error.
        /// </summary>
        public static void Delete(Guid GOrderTransfersID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = @"DELETE FROM dbo.OrderTransfersDetail WHERE GOrderTransfersID = @GOrderTransfersID";
            sqlCmd.Parameters.AddWithValue("@GOrderTransfersID", GOrderTransfersID);
            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Removes the detail rows of every transfer whose OrderTransfers row has the given
        /// GOrderStockID, found through the subquery. The OrderTransfers rows themselves are left
        /// in place.
        /// </summary>
        public static void DeleteByGOrderStockID(Guid GOrderStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = @"DELETE FROM dbo.OrderTransfersDetail WHERE GOrderTransfersID IN (SELECT GOrderTransfersID FROM OrderTransfers WHERE GOrderStockID = @GOrderStockID)";
            sqlCmd.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);
            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }
        /// <summary>
        /// Lists every item of the stock order with any detail row joined to it, regardless of
        /// transfer. An item with several detail rows appears once per detail row.
        /// </summary>
        public static List<OrderTransfersDetailModel> SelectNew(Guid GOrderStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // RowNo is numbered afresh by ROW_NUMBER in OrderStockItemsID order, for example 1, 2,
            // 3, and the stored RowNo is not selected. GOrderStockItemsID comes from the items
            // table, so it is never NULL.
            sqlCmd.CommandText = @"SELECT ROW_NUMBER() OVER (ORDER BY OrderStockItemsID) AS RowNo, dbo.OrderTransfersDetail.OrderTransfersDetailID, dbo.OrderTransfersDetail.GOrderTransfersDetailID, dbo.OrderTransfersDetail.GOrderTransfersID, dbo.OrderTransfersDetail.FreeScaleNo, 
    dbo.OrderTransfersDetail.FreeScaleWeith, dbo.OrderTransfersDetail.FullScaleNo, dbo.OrderTransfersDetail.FullScaleWeith, dbo.OrderTransfersDetail.OwnCompanyScale, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, 
    dbo.tblKala.vahed1, dbo.tblOrderStockItems.Quantityv1, dbo.tblOrderStockItems.GOrderStockItemsID, SecUnitName, SecUnitQuantity
FROM   dbo.tblKala INNER JOIN dbo.tblOrderStockItems ON dbo.tblKala.GKalaID = dbo.tblOrderStockItems.GKalaID LEFT OUTER JOIN
    dbo.OrderTransfersDetail ON dbo.tblOrderStockItems.GOrderStockItemsID = dbo.OrderTransfersDetail.GOrderStockItemsID LEFT OUTER JOIN
    dbo.tblSecondaryUnits ON dbo.tblOrderStockItems.GKalaSecUnitID = dbo.tblSecondaryUnits.GSecUnitID
WHERE  (dbo.tblOrderStockItems.GOrderStockID = @GOrderStockID)";
            sqlCmd.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);
            System.Data.IDataReader iDataReader = sqlCmd.ExecuteReader();
            List<OrderTransfersDetailModel> orderTransfersDetail = new List<OrderTransfersDetailModel>();
            while (iDataReader.Read())
                orderTransfersDetail.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return orderTransfersDetail;
        }

        /// <summary>
        /// Builds a report over stock orders in one financial year and date range, optionally
        /// limited to one account. The result is returned as a DataSet whose column headings are
        /// the Persian aliases in the query.
        /// </summary>
        public static System.Data.DataSet SelectReport(Guid GCustID, String FromDate, String ToDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            System.Data.SqlClient.SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The LEFT joins keep items that have no transfer detail or transfer; their detail and
            // transfer columns come back NULL. BETWEEN includes both FromDate and ToDate.
            sqlCmd.CommandText = @"SELECT  Os.OrderStockNo AS شماره, Os.AtfNo AS عطف, Os.OrderStockDate AS تاریخ, Os.SubDetailCode AS [کد طرف حساب], 
    Os.SubDetailName AS [نام طرف حساب], Osi.InvCode AS [کد انبار], Osi.InvName AS [نام انبار], Osi.KalaNo AS [کد کالا], Osi.KalaName AS [نام کالا], 
    Osi.vahed1 AS واحد, Osi.Quantityv1 AS مقدار, Osi.RadyabiNo AS ردیابی, Osi.SefareshNo AS سفارش, Osi.FaniNo AS [ش فنی], Otd.RowNo AS ردیف, 
    Otd.FreeScaleNo AS [شماره باسکول خالی], Otd.FreeScaleWeith AS [وزن خالی], Otd.FullScaleNo AS [شماره باسکول با بار], Otd.FullScaleWeith AS [وزن باسکول با بار], 
    Otd.OwnCompanyScale AS [باسکول شرکت], Os.OrderStockDesc AS [شرح حواله], Os.OrderKindName AS [نوع حواله], Os.TahvilGirande AS [تحویل گیرنده], 
    Os.TahvilDahande AS [تحویل دهنده], Ot.CarName AS [نوع ماشین], Ot.CarPelak AS [پلاک ماشین], Ot.GovahiNameNo AS [شماره گواهینامه], Ot.DriverName AS [نام راننده], 
    Ot.CompanyCode AS [كد شركت حمل], Ot.CompanyName AS [نام شركت حمل], Ot.BarnameNo AS [شماره بارنامه], Ot.BarnameDate AS [تاریخ بارنامه], 
    Ot.Price AS [هزینه حمل بارنامه], Ot.PardakhtType AS [نحوه پرداخت], Ot.FreeScale AS [وزن بدون بار], Ot.BeforBargeNo AS [شماره برگ باسكول قبل از بارگیری], 
    Ot.PoorScale AS [وزن با بار], Ot.AfterbargeNo AS [شماره برگ باسكول بعد از بارگیری], Ot.InvCostPrice AS [هزینه انبارداری], Ot.DaryaftType AS [نحوه دریافت], 
    Os.FinalStatusName AS [وضعیت حواله], Osi.SecUnitName AS [واحد 2], SecUnitQuantity AS [مقدار واحد 2]
FROM dbo.View_OrderStockItems AS Osi INNER JOIN
    dbo.View_OrderStock AS Os ON Osi.GOrderStockID = Os.GOrderStockID LEFT OUTER JOIN
    dbo.OrderTransfersDetail AS Otd ON Otd.GOrderStockItemsID = Osi.GOrderStockItemsID LEFT OUTER JOIN
    dbo.OrderTransfers AS Ot ON Ot.GOrderTransfersID = Otd.GOrderTransfersID
WHERE Os.FinancialYear = @FinancialYear AND Os.OrderStockDate BETWEEN @FromDate AND @ToDate
    AND (Os.GTafzilID = @GTafzilID OR @GTafzilID IS NULL)";

            // An empty Guid means no account filter. It is sent as NULL, which makes the
            // "@GTafzilID IS NULL" branch true for every row.
            if (GCustID == new Guid())
                sqlCmd.Parameters.AddWithValue("@GTafzilID", DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@GTafzilID", GCustID);
            // The dates are passed as the strings given, so the comparison follows the column's
            // type and the strings' format.
            sqlCmd.Parameters.AddWithValue("@FromDate", FromDate);
            sqlCmd.Parameters.AddWithValue("@ToDate", ToDate);
            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            // The whole result is filled into the DataSet before CloseConnection runs, so the
            // caller can use it after this call returns.
            System.Data.DataSet ds = DorsanexConnectionManager.ExecuteDataset(sqlCmd);

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return ds;
        }

        #endregion
    }
}
