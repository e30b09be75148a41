/*
 * Reads and writes order stock item rows in SQL Server for OrderStockItemsModel, mostly through
 * stored procedures and a few inline queries. Each public method follows the same shape: it gets a
 * command from the connection manager using the optional connection, transaction and database
 * name, sets the command text and parameters, executes it, and passes the connection and
 * transaction to CloseConnection before returning. Both SelectByGOrderStockID overloads send each
 * row through the private ConvertDataRowToObject mapper, so the procedures they call must return
 * every column that mapper reads. The other methods return raw scalars, DataSets for printing,
 * lightly filled models or Boolean existence checks.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Holds no fields; every method is static and works only through its arguments and the
    /// database.
    /// </summary>
    public sealed class OrderStockItemsDAL
    {
        #region Methods:
        #region ConvertDataRowToObject:
        /// <summary>
        /// Builds one model from the reader's current row, so the caller must already have called
        /// Read and had it return true. Typed columns are copied only when they are not DBNull and
        /// otherwise keep the model's default. Text columns are always assigned through ToString,
        /// so a DBNull text column becomes an empty string rather than null. Each value goes
        /// through its string form and is then parsed, so text that does not parse for the target
        /// type throws. A column name the result set lacks also throws, so every caller's query
        /// must supply all of these columns.
        /// </summary>
        static OrderStockItemsModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            OrderStockItemsModel OrderStockItems = new OrderStockItemsModel();

            if (iDataReader["OrderStockItemsID"] != DBNull.Value)
                OrderStockItems.OrderStockItemsID = int.Parse(iDataReader["OrderStockItemsID"].ToString());

            if (iDataReader["GOrderStockItemsID"] != DBNull.Value)
                OrderStockItems.GOrderStockItemsID = new Guid(iDataReader["GOrderStockItemsID"].ToString());

            if (iDataReader["RowId"] != DBNull.Value)
                OrderStockItems.RowId = int.Parse(iDataReader["RowId"].ToString());

            if (iDataReader["UniqueId"] != DBNull.Value)
                OrderStockItems.UniqueId = new Guid(iDataReader["UniqueId"].ToString());

            if (iDataReader["SaleUniqueId"] != DBNull.Value)
                OrderStockItems.SaleUniqueId = new Guid(iDataReader["SaleUniqueId"].ToString());

            if (iDataReader["GCompanyID"] != DBNull.Value)
                OrderStockItems.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());

            if (iDataReader["GOrderStockID"] != DBNull.Value)
                OrderStockItems.GOrderStockID = new Guid(iDataReader["GOrderStockID"].ToString());

            if (iDataReader["GKalaID"] != DBNull.Value)
                OrderStockItems.GKalaID = new Guid(iDataReader["GKalaID"].ToString());

            if (iDataReader["GroupID"] != DBNull.Value)
                OrderStockItems.GroupID = int.Parse(iDataReader["GroupID"].ToString());

            if (iDataReader["GGroupID"] != DBNull.Value)
                OrderStockItems.GGroupID = new Guid(iDataReader["GGroupID"].ToString());

            // Decimal fields like this one are parsed from text with decimal.Parse, so the
            // conversion follows the current culture's number format.
            if (iDataReader["Quantityv1"] != DBNull.Value)
                OrderStockItems.Quantityv1 = decimal.Parse(iDataReader["Quantityv1"].ToString());

            if (iDataReader["UnitPrice"] != DBNull.Value)
                OrderStockItems.UnitPrice = decimal.Parse(iDataReader["UnitPrice"].ToString());

            if (iDataReader["DiscountPrice"] != DBNull.Value)
                OrderStockItems.DiscountPrice = decimal.Parse(iDataReader["DiscountPrice"].ToString());

            if (iDataReader["DiscountPercent"] != DBNull.Value)
                OrderStockItems.DiscountPercent = decimal.Parse(iDataReader["DiscountPercent"].ToString());
            
            if (iDataReader["VATPrice"] != DBNull.Value)
                OrderStockItems.VATPrice = decimal.Parse(iDataReader["VATPrice"].ToString());

            // byte.Parse throws OverflowException for a stored value outside 0 to 255.
            if (iDataReader["QualityCode"] != DBNull.Value)
                OrderStockItems.QualityCode = byte.Parse(iDataReader["QualityCode"].ToString());

            // The column is QualityDesc but the property is QualityDes; renaming either side
            // breaks this mapping.
            OrderStockItems.QualityDes = iDataReader["QualityDesc"].ToString();
            OrderStockItems.FromSerial = iDataReader["FromSerial"].ToString();
            OrderStockItems.ToSerial = iDataReader["ToSerial"].ToString();

            if (iDataReader["GAccID"] != DBNull.Value)
                OrderStockItems.GAccID = new Guid(iDataReader["GAccID"].ToString());

            if (iDataReader["GSubDetailID"] != DBNull.Value)
                OrderStockItems.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());

            if (iDataReader["GSubDetailID5"] != DBNull.Value)
                OrderStockItems.GSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString());

            if (iDataReader["GSubDetailID6"] != DBNull.Value)
                OrderStockItems.GSubDetailID6 = new Guid(iDataReader["GSubDetailID6"].ToString());

            OrderStockItems.KalaNo = iDataReader["KalaNo"].ToString();
            OrderStockItems.KalaName = iDataReader["KalaName"].ToString();
            OrderStockItems.Vahed1 = iDataReader["vahed1"].ToString();
            OrderStockItems.FaniNo = iDataReader["FaniNo"].ToString();
            OrderStockItems.SefareshNo = iDataReader["SefareshNo"].ToString();
            OrderStockItems.RadyabiNo = iDataReader["RadyabiNo"].ToString();
            OrderStockItems.SubDetailCode = iDataReader["SubDetailCode"].ToString();
            OrderStockItems.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
            OrderStockItems.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
            OrderStockItems.AccCode = iDataReader["AccCode"].ToString();

            if (iDataReader["GKalaSecUnitID"] != DBNull.Value)
                OrderStockItems.GKalaSecUnitID = new Guid(iDataReader["GKalaSecUnitID"].ToString());

            // bool.Parse accepts only the text True or False in any letter case, which is what a
            // bit column read as a Boolean produces; numeric text such as 1 would throw here.
            if (iDataReader["SerialForce"] != DBNull.Value)
                OrderStockItems.SerialForce = bool.Parse(iDataReader["SerialForce"].ToString());

            if (iDataReader["SerialPazir"] != DBNull.Value)
                OrderStockItems.SerialPazir = bool.Parse(iDataReader["SerialPazir"].ToString());

            if (iDataReader["SecUnitQuantity"] != DBNull.Value)
                OrderStockItems.SecUnitQuantity = decimal.Parse(iDataReader["SecUnitQuantity"].ToString());

            OrderStockItems.SecUnitName = iDataReader["SecUnitName"].ToString();

            if (iDataReader["IsAward"] != DBNull.Value)
                OrderStockItems.IsAward = bool.Parse(iDataReader["IsAward"].ToString());

            if (iDataReader["GRequestKalaDetailID"] != DBNull.Value)
                OrderStockItems.GRequestKalaDetailID = new Guid(iDataReader["GRequestKalaDetailID"].ToString());

            if (iDataReader["RequestKalaRemain"] != DBNull.Value)
                OrderStockItems.RequestKalaRemain = decimal.Parse(iDataReader["RequestKalaRemain"].ToString());

            if (iDataReader["GInvId"] != DBNull.Value)
                OrderStockItems.GInvId = new Guid(iDataReader["GInvId"].ToString());

            OrderStockItems.InvCode = iDataReader["InvCode"].ToString();
            OrderStockItems.InvName = iDataReader["InvName"].ToString();

            if (iDataReader["GSaleRequestMasterId"] != DBNull.Value)
                OrderStockItems.GSaleRequestMasterId = new Guid(iDataReader["GSaleRequestMasterId"].ToString());

            OrderStockItems.SaleRequestNo = iDataReader["SaleRequestNo"].ToString();
            OrderStockItems.SaleRequestCustName = iDataReader["SaleRequestCustName"].ToString();

            if (iDataReader["RequestUniqueId"] != DBNull.Value)
                OrderStockItems.RequestUniqueId = new Guid(iDataReader["RequestUniqueId"].ToString());

            if (iDataReader["PreFactorUniqueId"] != DBNull.Value)
                OrderStockItems.PreFactorUniqueId = new Guid(iDataReader["PreFactorUniqueId"].ToString());

            OrderStockItems.KalaDescript = iDataReader["KalaDescript"].ToString();
            
            if (iDataReader["CenterProjectId1"] != DBNull.Value)
                OrderStockItems.CenterProjectId1 = new Guid(iDataReader["CenterProjectId1"].ToString());

            OrderStockItems.VcpCode1 = iDataReader["VcpCode1"].ToString();
            OrderStockItems.VcpName1 = iDataReader["VcpName1"].ToString();

            if (iDataReader["CenterProjectId2"] != DBNull.Value)
                OrderStockItems.CenterProjectId2 = new Guid(iDataReader["CenterProjectId2"].ToString());

            OrderStockItems.VcpCode2 = iDataReader["VcpCode2"].ToString();
            OrderStockItems.VcpName2 = iDataReader["VcpName2"].ToString();

            if (iDataReader["MasrafUnitId"] != DBNull.Value)
                OrderStockItems.MasrafUnitId = new Guid(iDataReader["MasrafUnitId"].ToString());

            OrderStockItems.MasrafUnitCode = iDataReader["MasrafUnitCode"].ToString();
            OrderStockItems.MasrafUnitName = iDataReader["MasrafUnitName"].ToString();

            if (iDataReader["GAttributeDetailID"] != DBNull.Value)
                OrderStockItems.GAttributeDetailID = new Guid(iDataReader["GAttributeDetailID"].ToString());

            OrderStockItems.AttributeDetailCode = iDataReader["AttributeDetailCode"].ToString();
            OrderStockItems.AttributeDetailValue = iDataReader["AttributeDetailValue"].ToString();
            OrderStockItems.AttributeDetailDesc1 = iDataReader["AttributeDetailDesc1"].ToString();
            OrderStockItems.AttributeDetailDesc2 = iDataReader["AttributeDetailDesc2"].ToString();
            OrderStockItems.AttributeDetailDesc3 = iDataReader["AttributeDetailDesc3"].ToString();
            OrderStockItems.AttributeDetailDesc4 = iDataReader["AttributeDetailDesc4"].ToString();


            return OrderStockItems;
        }
        #endregion ConvertDataRowToObject

        #region Insert:
        /// <summary>
        /// Inserts one item through usp_tblOrderStockItemsInsert and returns the Guid that the
        /// procedure gives as its scalar result. The passed model is changed in place when its
        /// UniqueId has to be generated.
        /// </summary>
        public static Guid Insert(OrderStockItemsModel OrderStockItems, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = "usp_tblOrderStockItemsInsert";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            
            sqlCmd.Parameters.AddWithValue("@GOrderStockID", OrderStockItems.GOrderStockID);

            // new Guid() is the default Guid, so an unassigned UniqueId is replaced with a fresh
            // one before it is sent. Because the new value is written into the model, the caller
            // can read it after the call.
            if (OrderStockItems.UniqueId == new Guid())
                OrderStockItems.UniqueId = Guid.NewGuid();
            sqlCmd.Parameters.AddWithValue("@UniqueId", OrderStockItems.UniqueId);
            sqlCmd.Parameters.AddWithValue("@RowId", OrderStockItems.RowId);
            sqlCmd.Parameters.AddWithValue("@SaleUniqueId", OrderStockItems.SaleUniqueId);

            sqlCmd.Parameters.AddWithValue("@GKalaID", OrderStockItems.GKalaID);
            sqlCmd.Parameters.AddWithValue("@Quantityv1", OrderStockItems.Quantityv1);
            sqlCmd.Parameters.AddWithValue("@UnitPrice", OrderStockItems.UnitPrice);
            sqlCmd.Parameters.AddWithValue("@DiscountPercent", OrderStockItems.DiscountPercent);
            sqlCmd.Parameters.AddWithValue("@DiscountPrice", OrderStockItems.DiscountPrice);
            sqlCmd.Parameters.AddWithValue("@VATPrice", OrderStockItems.VATPrice);
            sqlCmd.Parameters.AddWithValue("@QualityCode", OrderStockItems.QualityCode);

            // When AddWithValue is given a null value, the parameter carries no value and SQL
            // Server reports it as not supplied. Null text is therefore sent as an empty string,
            // and the same guard is repeated for SefareshNo, FromSerial and ToSerial.
            if (OrderStockItems.RadyabiNo == null)
                sqlCmd.Parameters.AddWithValue("@RadyabiNo", "");
            else
                sqlCmd.Parameters.AddWithValue("@RadyabiNo", OrderStockItems.RadyabiNo);


            if (OrderStockItems.SefareshNo == null)
                sqlCmd.Parameters.AddWithValue("@SefareshNo", "");
            else
                sqlCmd.Parameters.AddWithValue("@SefareshNo", OrderStockItems.SefareshNo);

            sqlCmd.Parameters.AddWithValue("@GKalaSecUnitID", OrderStockItems.GKalaSecUnitID);
            sqlCmd.Parameters.AddWithValue("@SecUnitQuantity", OrderStockItems.SecUnitQuantity);
            sqlCmd.Parameters.AddWithValue("@GCompanyID", OrderStockItems.GCompanyID);

            sqlCmd.Parameters.AddWithValue("@GAccID", OrderStockItems.GAccID);

            sqlCmd.Parameters.AddWithValue("@GSubDetailID", OrderStockItems.GSubDetailID);
            

            sqlCmd.Parameters.AddWithValue("@GSubDetailID5", OrderStockItems.GSubDetailID5);
            sqlCmd.Parameters.AddWithValue("@GSubDetailID6", OrderStockItems.GSubDetailID6);
            sqlCmd.Parameters.AddWithValue("@IsAward", OrderStockItems.IsAward);
            sqlCmd.Parameters.AddWithValue("@RequestUniqueId", OrderStockItems.RequestUniqueId);
            sqlCmd.Parameters.AddWithValue("@PreFactorUniqueId", OrderStockItems.PreFactorUniqueId);
            sqlCmd.Parameters.AddWithValue("@GRequestKalaDetailID", OrderStockItems.GRequestKalaDetailID);
            sqlCmd.Parameters.AddWithValue("@RequestKalaRemain", OrderStockItems.RequestKalaRemain);
            sqlCmd.Parameters.AddWithValue("@GInvId", OrderStockItems.GInvId);
            sqlCmd.Parameters.AddWithValue("@GSaleRequestMasterId", OrderStockItems.GSaleRequestMasterId);

            sqlCmd.Parameters.AddWithValue("@CenterProjectId1", OrderStockItems.CenterProjectId1);

            sqlCmd.Parameters.AddWithValue("@CenterProjectId2", OrderStockItems.CenterProjectId2);
            sqlCmd.Parameters.AddWithValue("@MasrafUnitId", OrderStockItems.MasrafUnitId);


            sqlCmd.Parameters.AddWithValue("@KalaDescript", OrderStockItems.KalaDescript);

            sqlCmd.Parameters.AddWithValue("@GAttributeDetailID", OrderStockItems.GAttributeDetailID);

            if (OrderStockItems.FromSerial == null)
                sqlCmd.Parameters.AddWithValue("@FromSerial", "");
            else
                sqlCmd.Parameters.AddWithValue("@FromSerial", OrderStockItems.FromSerial);

            if (OrderStockItems.ToSerial == null)
                sqlCmd.Parameters.AddWithValue("@ToSerial", "");
            else
                sqlCmd.Parameters.AddWithValue("@ToSerial", OrderStockItems.ToSerial);

            // ExecuteScalar yields the first column of the first row the procedure selects. That
            // value is turned into text and parsed, so the procedure must end by selecting a Guid
            // or Guid-formatted text, or the Guid constructor throws.
            Guid res = new Guid(Convert.ToString(sqlCmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return res;
        }
        #endregion Insert

        #region SelectByGOrderStockID:
        /// <summary>
        /// Loads the item rows of one order stock header in the order the procedure returns them.
        /// An id with no items gives an empty list, not null.
        /// </summary>
        public static List<OrderStockItemsModel> SelectByGOrderStockID(Guid GOrderStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = "usp_tblOrderStockItemsSelectByGOrderStockID";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);

            IDataReader iDataReader = sqlCmd.ExecuteReader();

            List<OrderStockItemsModel> list = new List<OrderStockItemsModel>();
            while (iDataReader.Read())
            {
                list.Add(ConvertDataRowToObject(iDataReader));
            }
            // The reader is closed before the connection is released, because a connection with an
            // open reader cannot run another command.
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            return list;
        }

        /// <summary>
        /// Calls the _ForFactor procedure and, besides the shared mapping, reads three extra
        /// columns into each model.
        /// </summary>
        public static List<OrderStockItemsModel> SelectByGOrderStockID(Guid GOrderStockID, bool ForFactor, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = "usp_tblOrderStockItemsSelectByGOrderStockID_ForFactor";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);

            IDataReader iDataReader = sqlCmd.ExecuteReader();

            List<OrderStockItemsModel> list = new List<OrderStockItemsModel>();
            while (iDataReader.Read())
            {
                OrderStockItemsModel orderStockItemsModel = ConvertDataRowToObject(iDataReader);

                // These columns are not covered by the shared mapper, so this procedure must
                // return them together with every column ConvertDataRowToObject reads.
                if (iDataReader["UnitPrice2"] != DBNull.Value)
                    orderStockItemsModel.UnitPrice2 = decimal.Parse(iDataReader["UnitPrice2"].ToString());

                // GSaleRequestMasterID is a separate property from the GSaleRequestMasterId that
                // the shared mapper fills; the two names differ only in letter case.
                if (iDataReader["GSaleRequestMasterID"] != DBNull.Value)
                    orderStockItemsModel.GSaleRequestMasterID = new Guid(iDataReader["GSaleRequestMasterID"].ToString());

                if (iDataReader["GPreFactorMasterID"] != DBNull.Value)
                    orderStockItemsModel.GPreFactorMasterID = new Guid(iDataReader["GPreFactorMasterID"].ToString());

                list.Add(orderStockItemsModel);
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            return list;
        }
        #endregion

        #region SelectByGKalaIDTop:
        /// <summary>
        /// Runs usp_tblOrderStockItemsSelectByGKalaIDTop for one GKalaID and returns the raw first
        /// cell. The result is null when the procedure returns no rows, DBNull.Value when that cell
        /// is NULL, and otherwise the value in its database type, so callers must check and cast it
        /// themselves.
        /// </summary>
        public static object SelectByGKalaIDTop(Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = "usp_tblOrderStockItemsSelectByGKalaIDTop";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GKalaID", gKalaID);
           object objResult = sqlCmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            return objResult;
        }
        #endregion

        #region DeleteByGOrderStockID:
        /// <summary>
        /// Removes the item rows of one order stock header through the procedure. Nothing is
        /// returned, so the caller cannot tell how many rows were affected or whether any were.
        /// </summary>
        public static void DeleteByGOrderStockID(Guid GOrderStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = "usp_tblOrderStockItemsDeleteByGOrderStockID";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);

            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }
        #endregion

        #region CanSaveSanad

        /// <summary>
        /// Returns true when at least one item row still has no GAccID, where its header is in the
        /// given financial year and month and has OrderKindCode above 1. Otherwise it returns
        /// false.
        /// </summary>
        public static bool CanSaveSanad(int FinancialYear, int Month, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The inner join keeps only item rows whose header matches the filters, and TOP 1 1
            // stops at the first such row because only existence is needed.
            string sqlQuery = @"SELECT TOP 1 1
                FROM  dbo.tblOrderStock INNER JOIN dbo.tblOrderStockItems ON dbo.tblOrderStock.GOrderStockID = dbo.tblOrderStockItems.GOrderStockID
                WHERE dbo.tblOrderStock.FinancialYear = @FinancialYear AND dbo.tblOrderStock.OrderStockDate BETWEEN @FromDate AND @ToDate 
                    AND dbo.tblOrderStockItems.GAccID IS NULL AND dbo.tblOrderStock.OrderKindCode > 1";

            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = sqlQuery;

            // The month is padded to two digits so the bounds compare as year/month/day text, for
            // example "<year>/03/01" to "<year>/03/31" for Month 3. Day 31 is used for every
            // month, and for dates kept in this zero-padded text form that bound still covers each
            // day of a shorter month.
            string FromDate = FinancialYear.ToString() + "/" + Month.ToString().PadLeft(2, '0') + "/01";
            string ToDate = FinancialYear.ToString() + "/" + Month.ToString().PadLeft(2, '0') + "/31";

            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCmd.Parameters.AddWithValue("@FromDate", FromDate);
            sqlCmd.Parameters.AddWithValue("@ToDate", ToDate);

            IDataReader iDataReader = sqlCmd.ExecuteReader();
            bool Exist = false;

            // One Read is enough because the query returns at most one row.
            if (iDataReader.Read())
                Exist = true;
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            return Exist;
        }

        #endregion

        #region SelectForPrint:
        /// <summary>
        /// Returns the print DataSet from usp_tblOrderStockItemsSelectForPrint for one header.
        /// IsCoding is sent as the integer 1 or 0 rather than as a Boolean.
        /// </summary>
        public static DataSet SelectForPrint(Guid GOrderStockID, bool IsCoding, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = "[dbo].[usp_tblOrderStockItemsSelectForPrint]";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);
            if (IsCoding)
                sqlCmd.Parameters.AddWithValue("@IsCoding", 1);
            else
                sqlCmd.Parameters.AddWithValue("@IsCoding", 0);

            DataSet dsResult = DorsanexConnectionManager.ExecuteDataset(sqlCmd);

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            return dsResult;
        }

        /// <summary>
        /// Builds a print DataSet for one header that includes a sale price per item, using an
        /// inline query against View_OrderStockItems. Columns come back under the alias strings
        /// written in the query, so anything that reads them by name depends on those exact
        /// aliases.
        /// </summary>
        public static DataSet SelectForPrintWithSalePrice(OrderStockModel OrderStock, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The two LEFT OUTER JOINs keep items that have no TakmilDetail or
            // OrderTransfersDetail row and give NULL in those columns; an item with several
            // OrderTransfersDetail rows appears once for each of them. OUTER APPLY takes the
            // newest View_StatementPrice row for the item whose StartDate is on or before the
            // order date, and gives NULL when there is none. Net weight is full minus free weight,
            // and the line total is quantity times that price: quantity 3 at price 250 gives 750,
            // and a missing price makes the total NULL.
            sqlCmd.CommandText = @"SELECT Ord.GOrderStockID, Ord.OrderStockItemsID, Ord.KalaNo AS [کد کالا], Ord.KalaName AS [نام کالا], Ord.vahed1 AS [واحد شمارش], Ord.Quantityv1 AS مقدار, 
    Ord.UnitPrice AS [مبلغ واحد], Ord.DiscountPercent AS [درصد تخفیف], Ord.DiscountPrice AS [مبلغ تخفیف], Ord.RadyabiNo AS [شماره ردیابی], Ord.SefareshNo AS [شماره سفارش], Ord.GOrderStockItemsID, 
    Ord.SubDetailCode5 AS [کد سطح 5], Ord.SubDetailName5 AS [عنوان سطح 5], Ord.SubDetailCode6 AS [کد سطح 6], Ord.SubDetailName6 AS [عنوان سطح 6], Ord.AccCode AS [کد حساب], Ord.AccName AS [نام حساب], 
    Ord.IsAward AS جایزه, Ord.FaniNo AS [شماره فنی], Ord.SubDetailCode AS [کد تفصیل], Ord.SubDetailName AS [نام تفصیل], TD.C0001 AS [تکمیلی 1], TD.C0002 AS [تکمیلی 2], 
    TD.C0003 AS [تکمیلی 3], TD.C0004 AS [تکمیلی 4], TD.C0005 AS [تکمیلی 5], TD.C0006 AS [تکمیلی 6], TD.C0007 AS [تکمیلی 7], TD.C0008 AS [تکمیلی 8], TD.C0009 AS [تکمیلی 9], 
    TD.C0010 AS [تکمیلی 10], TD.C0011 AS [تکمیلی 11], TD.C0012 AS [تکمیلی 12], TD.C0013 AS [تکمیلی 13], TD.C0014 AS [تکمیلی 14], TD.C0015 AS [تکمیلی 15], 
    TD.C0016 AS [تکمیلی 16], TD.C0017 AS [تکمیلی 17], TD.C0018 AS [تکمیلی 18], TD.C0019 AS [تکمیلی 19], TD.C0020 AS [تکمیلی 20], TD.C0021 AS [تکمیلی 21], 
    TD.C0022 AS [تکمیلی 22], TD.C0023 AS [تکمیلی 23], TD.C0024 AS [تکمیلی 24], TD.C0025 AS [تکمیلی 25], TD.C0026 AS [تکمیلی 26], Otfd.RowNo AS ردیف, 
    Otfd.FreeScaleNo AS [شماره باسکول خالی], Otfd.FreeScaleWeith AS [وزن خالی], Otfd.FullScaleNo AS [شماره باسکول با بار], Otfd.FullScaleWeith AS [وزن باسکول با بار], 
    Otfd.FullScaleWeith - Otfd.FreeScaleWeith AS [وزن خالص], Otfd.OwnCompanyScale AS [باسکول شرکت], SalePrice.Price AS [فی فروش], Ord.Quantityv1 * SalePrice.Price AS [جمع کالا], 
    InvCode AS [کد انبار], InvName AS [نام انبار], Ord.KalaDescript AS [شرح آرتیکل], Ord.FromSerial AS [از سریال], Ord.ToSerial AS [تا سریال]
FROM  dbo.View_OrderStockItems AS Ord LEFT OUTER JOIN dbo.TakmilDetail AS TD ON Ord.GOrderStockItemsID = TD.GOperID LEFT OUTER JOIN
	OrderTransfersDetail AS Otfd ON Ord.GOrderStockItemsID = Otfd.GOrderStockItemsID OUTER APPLY 
	(SELECT TOP 1 Price FROM View_StatementPrice WHERE GKalaID = Ord.GKalaID AND StartDate <= @OrderDate
		ORDER BY StartDate DESC) AS SalePrice
WHERE Ord.GOrderStockID = @GOrderStockID
ORDER BY Ord.OrderStockItemsID";

            // @OrderDate drives the OUTER APPLY price lookup, so the same items can print with
            // different prices under headers with different OrderStockDate values.
            sqlCmd.Parameters.AddWithValue("@GOrderStockID", OrderStock.GOrderStockID);
            sqlCmd.Parameters.AddWithValue("@OrderDate", OrderStock.OrderStockDate);

            DataSet dsResult = DorsanexConnectionManager.ExecuteDataset(sqlCmd);

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            return dsResult;
        }
        #endregion

        #region DeleteBySaleFactor:
        /// <summary>
        /// Deletes the item rows of every order stock header that is linked to the given
        /// GSaleFactorMasterID and flagged CreateBySaleFactor = 1. Headers without that flag keep
        /// their items, and no header row is deleted because only tblOrderStockItems is targeted.
        /// No matching header means nothing is deleted.
        /// </summary>
        public static void DeleteBySaleFactor(Guid GSaleFactorMasterID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = @"DELETE FROM tblOrderStockItems WHERE GOrderStockId IN (SELECT GOrderStockId FROM tblOrderStock 
WHERE GSaleFactorMasterID = @GSaleFactorMasterID AND CreateBySaleFactor = 1)";
            sqlCmd.Parameters.AddWithValue("@GSaleFactorMasterID", GSaleFactorMasterID);

            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }
        #endregion DeleteBySaleFactor

        #region SelectSaleRequestRemain
        /// <summary>
        /// Returns the rows of usp_OrderStockSelectSaleRequestRemain as partly filled models. Only
        /// GKalaID, Quantityv1 and KalaDescript are set, and every other property keeps its
        /// default.
        /// </summary>
        public static List<OrderStockItemsModel> SelectSaleRequestRemain(Guid GSaleRequestID, Guid GOrderStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = "usp_OrderStockSelectSaleRequestRemain";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GOrderStockID", GOrderStockID);
            // The GSaleRequestID argument is sent under the parameter name @GSaleRequestMasterID.
            sqlCmd.Parameters.AddWithValue("@GSaleRequestMasterID", GSaleRequestID);

            IDataReader iDataReader = sqlCmd.ExecuteReader();

            List<OrderStockItemsModel> list = new List<OrderStockItemsModel>();
            while (iDataReader.Read())
            {
                OrderStockItemsModel OrderStockItems = new OrderStockItemsModel();

                if (iDataReader["GKalaID"] != DBNull.Value)
                    OrderStockItems.GKalaID = new Guid(iDataReader["GKalaID"].ToString());

                // The KalaRemain column is stored in Quantityv1, so callers read the remaining
                // amount from the same property as an ordinary item's quantity. A DBNull remainder
                // leaves Quantityv1 at its default.
                if (iDataReader["KalaRemain"] != DBNull.Value)
                    OrderStockItems.Quantityv1 = decimal.Parse(iDataReader["KalaRemain"].ToString());

                OrderStockItems.KalaDescript = iDataReader["KalaDescript"].ToString();

                list.Add(OrderStockItems);
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            return list;
        }

        #endregion

        #region SelectByGRequestKalaMasterID
        /// <summary>
        /// Only tests existence: returns true when at least one order stock item points at any
        /// RequestKalaDetail row of the given GRequestKalaMasterID, and false otherwise.
        /// </summary>
        public static bool SelectByGRequestKalaMasterID(Guid GRequestKalaMasterID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = @"SELECT TOP 1 1 FROM tblOrderStockItems 
WHERE GRequestKalaDetailID IN (SELECT GRequestKalaDetailID FROM RequestKalaDetail WHERE GRequestKalaMasterID = @GRequestKalaMasterID)";

            sqlCmd.Parameters.AddWithValue("@GRequestKalaMasterID", GRequestKalaMasterID);

            object iDataReader = sqlCmd.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            // ExecuteScalar gives null when the query finds no row, so that case, and any value
            // other than 1, returns false. The connection has already been released at this point,
            // which is fine because only the returned value is checked.
            if (iDataReader != null && iDataReader.ToString() == "1")
                return true;
            else
                return false;
        }

        #endregion
        #endregion Methods
    }
}
