/*
 * Reads and writes transfer item rows in SQL Server and maps result rows to TransferItemsModel
 * objects, using stored procedures for insert, select-by-transfer, select-by-item and delete, and
 * inline SQL for the price lookup, print, Excel-staging and request-check queries. Each public
 * method gets its command from DorsanexConnectionManager.ConfigureCommand with the caller's
 * optional connection, transaction and database name, runs one statement, and then passes the
 * command's connection and the same transaction to CloseConnection. Two private mappers turn
 * reader rows into models: ConvertDataRowToObject for the wide column set of the
 * select-by-transfer procedure, and ConvertDataRowToObject1 for the narrower columns of the
 * price-statement query. The Excel methods both work on the TransferExcel table:
 * EmptyTransferExcel deletes its rows and SelectFromTransferExcel reads whatever rows it holds at
 * that moment.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using DORSANEX.Library;
using Inventory.Entity;

namespace Inventory.Data
{
	/// <summary>
	/// Has no instance state and only static members, so every call stands alone and callers share
	/// a connection or transaction only by passing it in.
	/// </summary>
	public sealed class TransferItemsDAL
	{
		/// <summary>
		/// Nullable columns are assigned only when they are not DBNull, so a NULL leaves the
		/// model's default value; text columns are assigned through ToString, which turns DBNull
		/// into an empty string. Every column named here must be in the result set, or the reader's
		/// indexer throws, so a change to the procedure's column list must be matched here.
		/// </summary>
		private static TransferItemsModel ConvertDataRowToObject(IDataReader iDataReader)
		{
            TransferItemsModel model = new TransferItemsModel();

	        if (iDataReader["GTransferItemID"] != DBNull.Value) model.GTransferItemID =	new Guid(iDataReader["GTransferItemID"].ToString());
	        if (iDataReader["GTransferID"] != DBNull.Value) model.GTransferID =	new Guid(iDataReader["GTransferID"].ToString());
	        // Decimal values go to text and back through decimal.Parse, both under the current
	        // culture, so the round trip keeps the value.
	        if (iDataReader["Quantityv1"] != DBNull.Value) model.Quantityv1 =	decimal.Parse(iDataReader["Quantityv1"].ToString());
	        if (iDataReader["UnitPrice"] != DBNull.Value) model.UnitPrice =	decimal.Parse(iDataReader["UnitPrice"].ToString());
	        // byte.Parse accepts only 0 to 255; a larger stored code throws OverflowException and
	        // stops the whole read.
	        if (iDataReader["QualityCode"] != DBNull.Value) model.QualityCode =	byte.Parse(iDataReader["QualityCode"].ToString());
            // The QualityDesc column is stored in the QuantityDesc property.
            model.QuantityDesc = iDataReader["QualityDesc"].ToString();
	        model.RadyabiNo = iDataReader["RadyabiNo"].ToString();
	        model.SefareshNo = iDataReader["SefareshNo"].ToString();
	        if (iDataReader["GCompanyID"] != DBNull.Value) model.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GKalaID"] != DBNull.Value) model.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            model.KalaName = iDataReader["KalaName"].ToString();
            model.KalaNo = iDataReader["kalaNo"].ToString();
            model.vahed1 = iDataReader["vahed1"].ToString();
            if (iDataReader["GKalaSecUnitID"] != DBNull.Value) model.GKalaSecUnitID = new Guid(iDataReader["GKalaSecUnitID"].ToString());
            if (iDataReader["SecUnitQuantity"] != DBNull.Value) model.SecUnitQuantity = decimal.Parse(iDataReader["SecUnitQuantity"].ToString());
            // This works when the column comes back as a SQL bit, whose text is True or False; a
            // numeric column whose text is 0 or 1 would make bool.Parse throw.
            if (iDataReader["SerialForce"] != DBNull.Value) model.SerialForce = bool.Parse(iDataReader["SerialForce"].ToString());
            model.SecUnitName = iDataReader["SecUnitName"].ToString();
            model.TransferItemsDesc = iDataReader["TransferItemsDesc"].ToString();
            if (iDataReader["KalaMojodi"] != DBNull.Value) model.KalaMojodi = decimal.Parse(iDataReader["KalaMojodi"].ToString());
            model.ProductionOrderNo = iDataReader["ProductionOrderNo"].ToString();
            if (iDataReader["GRequestKalaDetailID"] != DBNull.Value) model.GRequestKalaDetailID = new Guid(iDataReader["GRequestKalaDetailID"].ToString());
            if (iDataReader["RequestKalaRemain"] != DBNull.Value) model.RequestKalaRemain = decimal.Parse(iDataReader["RequestKalaRemain"].ToString());
            if (iDataReader["GSaleRequestID"] != DBNull.Value) model.GSaleRequestID = new Guid(iDataReader["GSaleRequestID"].ToString());
            model.SaleRequestNo = iDataReader["SaleRequestNo"].ToString();
            model.SaleRequestCustName = iDataReader["SaleReqCustName"].ToString();
            model.TransferItemsDesc = iDataReader["TransferItemsDesc"].ToString();
            if (iDataReader["CenterProjectId1"] != DBNull.Value) model.CenterProjectId1 = new Guid( iDataReader["CenterProjectId1"].ToString());
            model.VcpCode1 = iDataReader["VcpCode1"].ToString();
            model.VcpName1 = iDataReader["VcpName1"].ToString();
            if (iDataReader["CenterProjectId2"] != DBNull.Value) model.CenterProjectId2 = new Guid(iDataReader["CenterProjectId2"].ToString());
            model.VcpCode2 = iDataReader["VcpCode2"].ToString();
            model.VcpName2= iDataReader["VcpName2"].ToString();
            if (iDataReader["MasrafUnitId"] != DBNull.Value) model.MasrafUnitId = new Guid(iDataReader["MasrafUnitId"].ToString());
            model.MasrafUnitCode = iDataReader["MasrafUnitCode"].ToString();
            model.MasrafUnitName = iDataReader["MasrafUnitName"].ToString();

            // These three columns describe the transfer this item is based on; the type is parsed
            // as int, so a NULL leaves the model's default.
            if (iDataReader["GBasisTransferID"] != DBNull.Value) model.GBasisTransferID = new Guid(iDataReader["GBasisTransferID"].ToString());
            if (iDataReader["BasisTransferType"] != DBNull.Value) model.BasisTransferType = int.Parse(iDataReader["BasisTransferType"].ToString());
            model.BasisTransferCode = iDataReader["BasisTransferCode"].ToString();
		    return model;
		}

		#region Insert
		
		/// <summary>
		/// Sends every model field to usp_tblTransferItemsInsert and returns the new row's
		/// identifier read from the procedure's scalar result. Empty Guid fields are passed as they
		/// are, not replaced by DBNull as the delete and select-by-item methods do.
		/// </summary>
		public static Guid Insert(TransferItemsModel TransferItems, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
            System.Data.SqlClient.SqlCommand squal = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            squal.CommandText = "usp_tblTransferItemsInsert";
            squal.CommandType = CommandType.StoredProcedure;

			squal.Parameters.AddWithValue("@GTransferID", TransferItems.GTransferID);
            squal.Parameters.AddWithValue("@GKalaID", TransferItems.GKalaID);
            squal.Parameters.AddWithValue("@Quantityv1", TransferItems.Quantityv1);
            squal.Parameters.AddWithValue("@UnitPrice", TransferItems.UnitPrice);
            squal.Parameters.AddWithValue("@QualityCode", TransferItems.QualityCode);
			squal.Parameters.AddWithValue("@RadyabiNo", TransferItems.RadyabiNo);
			squal.Parameters.AddWithValue("@SefareshNo", TransferItems.SefareshNo);
            squal.Parameters.AddWithValue("@TransferItemsDesc", TransferItems.TransferItemsDesc);
            squal.Parameters.AddWithValue("@KalaMojodi", TransferItems.KalaMojodi);
            squal.Parameters.AddWithValue("@GkalaSecUnitID", TransferItems.GKalaSecUnitID);
            squal.Parameters.AddWithValue("@SecUnitQuantity", TransferItems.SecUnitQuantity);
            squal.Parameters.AddWithValue("@GCompanyID", TransferItems.GCompanyID);
            squal.Parameters.AddWithValue("@ProductionOrderNo", TransferItems.ProductionOrderNo);
            squal.Parameters.AddWithValue("@GRequestKalaDetailID", TransferItems.GRequestKalaDetailID);
            squal.Parameters.AddWithValue("@RequestKalaRemain", TransferItems.RequestKalaRemain);
            squal.Parameters.AddWithValue("@GSaleRequestID", TransferItems.GSaleRequestID);
            squal.Parameters.AddWithValue("@CenterProjectId1", TransferItems.CenterProjectId1);
            squal.Parameters.AddWithValue("@CenterProjectId2", TransferItems.CenterProjectId2);
            squal.Parameters.AddWithValue("@MasrafUnitId", TransferItems.MasrafUnitId);
             squal.Parameters.AddWithValue("@BasisTransferType", TransferItems.BasisTransferType);
            squal.Parameters.AddWithValue("@GBasisTransferID", TransferItems.GBasisTransferID);
            squal.Parameters.AddWithValue("@BasisTransferCode", TransferItems.BasisTransferCode);

            // ExecuteScalar returns the first column of the first row; if the procedure returns no
            // row, Convert.ToString gives an empty string and the Guid constructor throws
            // FormatException.
            Guid result = new Guid( Convert.ToString(squal.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(squal.Connection, sqlTran);
            return result;
		}

		#endregion Insert

		/// <summary>
		/// Loads all items of one transfer through usp_tblTransferItemsSelectByGTransferID and
		/// numbers them in read order. The number written to TransferItemID is a running position,
		/// not a value read from the row, so three returned rows get 1, 2 and 3 whatever their
		/// stored IDs are.
		/// </summary>
		public  static List<TransferItemsModel> SelectByGTransferID(Guid GTransferID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
            System.Data.SqlClient.SqlCommand squal = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            squal.CommandText = "usp_tblTransferItemsSelectByGTransferID";
            squal.CommandType = CommandType.StoredProcedure;

			squal.Parameters.AddWithValue("@GTransferID", GTransferID);
            IDataReader iDataReader = squal.ExecuteReader();
            
            List<TransferItemsModel> list = new List<TransferItemsModel>();
            // Counter for the running row number; the pre-increment below makes the first row 1,
            // not 0.
            int t = 0;
            // The finally block closes the reader and hands back the connection even when a row
            // fails to map, so no open reader is left on the connection.
            try
            {
            while (iDataReader.Read())
            {
                TransferItemsModel model = ConvertDataRowToObject(iDataReader);
                model.TransferItemID = ++t;
                list.Add(model);
            }
            }
            finally
            {
                iDataReader.Close();
                DorsanexConnectionManager.CloseConnection(squal.Connection, sqlTran);
            }
            return list;
		}

        /// <summary>
        /// Returns the raw scalar of usp_tblTransferItemsSelectByGKalaIDTop without conversion:
        /// null when the procedure returns no row and DBNull when the first column is NULL, so
        /// callers must check both before casting.
        /// </summary>
        public static object SelectByGKalaIDTop(Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            System.Data.SqlClient.SqlCommand squal = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            squal.CommandText = "usp_tblTransferItemsSelectByGKalaIDTop";
            squal.CommandType = CommandType.StoredProcedure;

            // An empty Guid is sent as DBNull, so the procedure receives NULL and not an all-zero
            // identifier.
            if (gKalaID == new Guid()) squal.Parameters.AddWithValue("@GKalaID",DBNull.Value ); else squal.Parameters.AddWithValue("@GKalaID",gKalaID );
          
            object result = squal.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(squal.Connection, sqlTran);
            return result;
        }

		#region Delete
		
		/// <summary>
		/// Removes the items of one transfer through usp_tblTransferItemsDeleteByGTransferID; the
		/// row selection is made by the procedure.
		/// </summary>
		public static void DeleteByGTransferID(Guid gTransferID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
            System.Data.SqlClient.SqlCommand squal = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            squal.CommandText = "usp_tblTransferItemsDeleteByGTransferID";
            squal.CommandType = CommandType.StoredProcedure;

            // As in SelectByGKalaIDTop, an empty Guid becomes a NULL parameter.
            if (gTransferID == new Guid()) squal.Parameters.AddWithValue("@GTransferID",DBNull.Value ); else squal.Parameters.AddWithValue("@GTransferID",gTransferID );
            squal.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(squal.Connection, sqlTran);
		}

		#endregion Delete

        #region SelectAllByStatement

        public static List<TransferItemsModel> SelectAllByStatement(Guid GTransferID, string TransferDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // GRequestKalaDetailID and RequestKalaRemain are selected as constants, so each model
            // gets RequestKalaRemain 0 and keeps its default request detail id.
            string query =
@"SELECT GKalaID, GTransferID, TransferItemID, GTransferItemID, Quantityv1, ISNULL(Statement.Price, 0) AS UnitPrice, QualityCode, 
    RadyabiNo, SefareshNo, KalaName, KalaNo, vahed1, FaniNo, ProductionOrderNo, NULL AS GRequestKalaDetailID, 0 AS RequestKalaRemain, Barcode, QualityDesc
FROM  dbo.View_TransferItems AS vw OUTER APPLY (SELECT  TOP 1 dbo.StatementPrice.Price
        FROM  dbo.StatementPriceMain INNER JOIN dbo.StatementPrice ON dbo.StatementPriceMain.GStatementPriceMainID = dbo.StatementPrice.GStatementPriceMainID
        WHERE (dbo.StatementPriceMain.StartDate <= @TransferDate) AND (vw.Quantityv1 BETWEEN dbo.StatementPrice.FromQuantity AND dbo.StatementPrice.ToQuantity)
                AND StatementPrice.GKalaID = vw.GKalaID
        ORDER BY dbo.StatementPriceMain.StartDate DESC) AS Statement
WHERE     (GTransferID = @GTransferID)";

            System.Data.SqlClient.SqlCommand squal = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            squal.CommandText = query;
            squal.Parameters.AddWithValue("@GTransferID", GTransferID);
            squal.Parameters.AddWithValue("@TransferDate", TransferDate);
            // Rows are mapped with ConvertDataRowToObject1 because this query does not return the
            // extra columns that ConvertDataRowToObject reads.
            IDataReader iDataReader = squal.ExecuteReader();
            List<TransferItemsModel> list = new List<TransferItemsModel>();
            try
            {
                while (iDataReader.Read())  list.Add(ConvertDataRowToObject1(iDataReader));
            }
            finally
            {
                iDataReader.Close();
                DorsanexConnectionManager.CloseConnection(squal.Connection, sqlTran);
            }
            return list;
        }

        /// <summary>
        /// Maps only the columns the price-statement query selects. Unlike SelectByGTransferID,
        /// TransferItemID is read from the row, not renumbered. Barcode is selected by the query
        /// but not copied to the model.
        /// </summary>
        private static TransferItemsModel ConvertDataRowToObject1(IDataReader iDataReader)
        {
            TransferItemsModel model = new TransferItemsModel();

            if (iDataReader["GTransferID"] != DBNull.Value) model.GTransferID = new Guid(iDataReader["GTransferID"].ToString());
            // int.Parse is used on the column's text, so a non-integer or out-of-range stored
            // value throws.
            if (iDataReader["TransferItemID"] != DBNull.Value) model.TransferItemID = int.Parse(iDataReader["TransferItemID"].ToString());
            if (iDataReader["GTransferItemID"] != DBNull.Value) model.GTransferItemID = new Guid(iDataReader["GTransferItemID"].ToString());
            if (iDataReader["GKalaID"] != DBNull.Value) model.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            if (iDataReader["Quantityv1"] != DBNull.Value) model.Quantityv1 = decimal.Parse(iDataReader["Quantityv1"].ToString());
            if (iDataReader["UnitPrice"] != DBNull.Value) model.UnitPrice = decimal.Parse(iDataReader["UnitPrice"].ToString());
            if (iDataReader["QualityCode"] != DBNull.Value) model.QualityCode = byte.Parse(iDataReader["QualityCode"].ToString());
            model.QuantityDesc = iDataReader["QualityDesc"].ToString();
            model.RadyabiNo = iDataReader["RadyabiNo"].ToString();
            model.SefareshNo = iDataReader["SefareshNo"].ToString();
            model.KalaName = iDataReader["KalaName"].ToString();
            model.KalaNo = iDataReader["kalaNo"].ToString();
            model.vahed1 = iDataReader["vahed1"].ToString();
            model.FaniNo = iDataReader["FaniNo"].ToString();
            model.ProductionOrderNo = iDataReader["ProductionOrderNo"].ToString();
            if (iDataReader["GRequestKalaDetailID"] != DBNull.Value) model.GRequestKalaDetailID = new Guid(iDataReader["GRequestKalaDetailID"].ToString());
            if (iDataReader["RequestKalaRemain"] != DBNull.Value) model.RequestKalaRemain = decimal.Parse(iDataReader["RequestKalaRemain"].ToString());
            return model;
        }

        #endregion SelectAllByStatement

        #region SelectForPrint

        /// <summary>
        /// Returns the print data for one transfer as a DataSet whose columns carry Persian display
        /// headers, ordered by TransferItemID. The LEFT OUTER JOIN on TakmilDetail.GOperID keeps
        /// items that have no supplementary row; for those, the 26 C columns come back NULL.
        /// TransferItemID and GTransferID keep their plain names, so code that looks up these two
        /// columns by name is unaffected by the header aliases.
        /// </summary>
        public static System.Data.DataSet SelectForPrint(Guid GTransferID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            System.Data.SqlClient.SqlCommand squal = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            squal.CommandText = @"SELECT  KalaNo AS [کد کالا], BarCode AS [بارکد], KalaName AS [نام کالا], vahed1 AS [واحد شمارش], FaniNo AS [شماره فنی], Quantityv1 AS [مقدار واحد 1], UnitPrice AS [مبلغ واحد], 
    RadyabiNo AS [شماره ردیابی], SefareshNo AS [شماره سفارش], GroupName AS [گروه کالا], PeygiriNo AS [شماره پیگیری], KalaDesc AS [شرح کالا], KalaDesc2 AS [شرح کالا 2],
    KalaDesc3 AS [شرح کالا 3], KalaDesc4 AS [شرح کالا 4], name1 AS [عنوان کلاس], name2 AS [عنوان سرگروه], name3 AS [عنوان گروه], name4 AS [عنوان زیرگروه], 
    SecUnitQuantity AS [مقدار واحد 2], SecUnitName AS [واحد شمارش 2], TransferItemID, GTransferID, KalaMojodi AS [موجودی], TransferItemsDesc AS [شرح], ProductionOrderNo AS [سفارش تولید],
    TD.C0001 AS [تکمیلی 1], TD.C0002 AS [تکمیلی 2], TD.C0003 AS [تکمیلی 3], TD.C0004 AS [تکمیلی 4], TD.C0005 AS [تکمیلی 5], TD.C0006 AS [تکمیلی 6], TD.C0007 AS [تکمیلی 7], 
    TD.C0008 AS [تکمیلی 8], TD.C0009 AS [تکمیلی 9], TD.C0010 AS [تکمیلی 10], TD.C0011 AS [تکمیلی 11], TD.C0012 AS [تکمیلی 12], TD.C0013 AS [تکمیلی 13], TD.C0014 AS [تکمیلی 14], 
    TD.C0015 AS [تکمیلی 15], TD.C0016 AS [تکمیلی 16], TD.C0017 AS [تکمیلی 17], TD.C0018 AS [تکمیلی 18], TD.C0019 AS [تکمیلی 19], TD.C0020 AS [تکمیلی 20], 
    TD.C0021 AS [تکمیلی 21], TD.C0022 AS [تکمیلی 22], TD.C0023 AS [تکمیلی 23], TD.C0024 AS [تکمیلی 24], TD.C0025 AS [تکمیلی 25], TD.C0026 AS [تکمیلی 26], 
    VcpCode1 AS [کد مرکز هزینه پروژه 1], VcpName1 AS [نام مرکز هزینه پروژه 1], VcpCode2 AS [کد مرکز هزینه پروژه 2], VcpName2 AS [نام مرکز هزینه پروژه 2], 
    SaleRequestNo AS [شماره درخواست فروش], SaleReqCustName AS [نام مشتری درخواست فروش], MasrafUnitCode AS [کد واحد مصرف], MasrafUnitName AS [نام واحد مصرف]
FROM  dbo.View_TransferItems AS Trn LEFT OUTER JOIN dbo.TakmilDetail AS TD ON Trn.GTransferItemID = TD.GOperID
WHERE Trn.GTransferID = @GTransferID
ORDER BY TransferItemID";

            squal.Parameters.AddWithValue("@GTransferID", GTransferID);
            // The command is filled through ExecuteDataset before CloseConnection runs, so the
            // returned DataSet holds its data without the connection.
            System.Data.DataSet dataset = DorsanexConnectionManager.ExecuteDataset(squal);
            DorsanexConnectionManager.CloseConnection(squal.Connection, sqlTran);
            return dataset;
        }

        #endregion SelectForPrint
        
        #region SelectFromExcel
		
        /// <summary>
        /// Deletes every row of TransferExcel with no filter, so anything staged there by any
        /// earlier import is removed as well.
        /// </summary>
        public static void EmptyTransferExcel(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            System.Data.SqlClient.SqlCommand squal = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            squal.CommandText = @"DELETE FROM TransferExcel";
            squal.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(squal.Connection, sqlTran);
        }
        
        /// <summary>
        /// Reads the staged sheet rows and attaches item data by matching the sheet's item-code
        /// column to KalaNo. Because the join is a LEFT OUTER JOIN, a row whose code matches no
        /// item still comes back, with GKalaID left at its default and KalaName, KalaNo and vahed1
        /// as empty strings. If several items share one KalaNo, the sheet row appears once per
        /// match.
        /// </summary>
        public static List<TransferItemsModel> SelectFromTransferExcel(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            System.Data.SqlClient.SqlCommand squal = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Fields that a sheet does not supply are fixed by the query: TransferItemID and
            // UnitPrice 0, QualityCode 1, the identifiers NULL, and the second-unit values empty
            // or zero.
            squal.CommandText = @"SELECT 0 AS TransferItemID, TransferExcel.مقدار AS Quantityv1, 0 AS UnitPrice, 1 AS QualityCode, 
        TransferExcel.[شماره ردیابی] AS RadyabiNo, TransferExcel.[شماره سفارش] SefareshNo, NULL AS GTransferItemID, 
		NULL AS GCompanyID, TransferExcel.شرح AS TransferItemsDesc, NULL AS GTransferID, Kalaa.GKalaID, Kalaa.GroupName, 
		Kalaa.KalaID, TransferExcel.موجودی KalaMojodi, Kalaa.KalaNo, Kalaa.KalaName, Kalaa.vahed1, Kalaa.SerialForce,
        Kalaa.FaniNo, Kalaa.PeygiriNo, Kalaa.KalaDesc, Kalaa.InvKalaTypeID, Kalaa.KalaDesc2, Kalaa.KalaDesc3, Kalaa.KalaDesc4, 
        Kalaa.code1, Kalaa.name1, Kalaa.code2, Kalaa.name2, Kalaa.code3, Kalaa.name3, Kalaa.code4, Kalaa.name4, Kalaa.code5, 
		Kalaa.name5, Kalaa.code6, Kalaa.name6, NULL AS GKalaSecUnitID, 0 AS SecUnitQuantity, '' AS SecUnitName, '' AS ProductionOrderNo
FROM  dbo.TransferExcel LEFT OUTER JOIN dbo.View_KalaServiceWithGroup AS Kalaa ON dbo.TransferExcel.[کد کالا] = Kalaa.KalaNo";
            // The mapping is written inline because this result set has no QualityDesc or the
            // other extra columns ConvertDataRowToObject expects.
            IDataReader iDataReader = squal.ExecuteReader();
            List<TransferItemsModel> list = new List<TransferItemsModel>();
            try
            {
            while (iDataReader.Read())
            {
                TransferItemsModel model = new TransferItemsModel();
	            if (iDataReader["GTransferItemID"] != DBNull.Value) model.GTransferItemID =	new Guid(iDataReader["GTransferItemID"].ToString());
	            if (iDataReader["GTransferID"] != DBNull.Value) model.GTransferID =	new Guid(iDataReader["GTransferID"].ToString());
	            if (iDataReader["Quantityv1"] != DBNull.Value) model.Quantityv1 =	decimal.Parse(iDataReader["Quantityv1"].ToString());
	            if (iDataReader["UnitPrice"] != DBNull.Value) model.UnitPrice =	decimal.Parse(iDataReader["UnitPrice"].ToString());
	            if (iDataReader["QualityCode"] != DBNull.Value) model.QualityCode =	byte.Parse(iDataReader["QualityCode"].ToString());
	            model.RadyabiNo = iDataReader["RadyabiNo"].ToString();
	            model.SefareshNo = iDataReader["SefareshNo"].ToString();
	            if (iDataReader["GCompanyID"] != DBNull.Value) model.GCompanyID =	new Guid(iDataReader["GCompanyID"].ToString());
                if (iDataReader["GKalaID"] != DBNull.Value) model.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
                model.KalaName = iDataReader["KalaName"].ToString();
                model.KalaNo = iDataReader["kalaNo"].ToString();
                model.vahed1 = iDataReader["vahed1"].ToString();
                if (iDataReader["GKalaSecUnitID"] != DBNull.Value) model.GKalaSecUnitID = new Guid(iDataReader["GKalaSecUnitID"].ToString());
                if (iDataReader["SecUnitQuantity"] != DBNull.Value) model.SecUnitQuantity = decimal.Parse(iDataReader["SecUnitQuantity"].ToString());
                // SerialForce comes from the item view, so for an unmatched sheet row it is NULL
                // and the model keeps its default.
                if (iDataReader["SerialForce"] != DBNull.Value) model.SerialForce = bool.Parse(iDataReader["SerialForce"].ToString());
                model.SecUnitName = iDataReader["SecUnitName"].ToString();
                model.TransferItemsDesc = iDataReader["TransferItemsDesc"].ToString();
                if (iDataReader["KalaMojodi"] != DBNull.Value) model.KalaMojodi = 0;
                model.ProductionOrderNo = "";

                list.Add(model);
            }
            }
            finally
            {
                iDataReader.Close();
                DorsanexConnectionManager.CloseConnection(squal.Connection, sqlTran);
            }
            return list;
        }

        #endregion SelectFromExcel

        #region SelectByGRequestKalaMasterID

        /// <summary>
        /// Returns true when at least one transfer item refers to any detail line of the given
        /// request master, as found through RequestKalaDetail. SELECT TOP 1 1 lets the server stop
        /// at the first match.
        /// </summary>
        public static bool SelectByGRequestKalaMasterID(Guid GRequestKalaMasterID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            System.Data.SqlClient.SqlCommand squal = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            squal.CommandText = @"SELECT TOP 1 1 FROM tblTransferItems 
WHERE GRequestKalaDetailID IN (SELECT GRequestKalaDetailID FROM RequestKalaDetail WHERE GRequestKalaMasterID = @GRequestKalaMasterID)";

            squal.Parameters.AddWithValue("@GRequestKalaMasterID", GRequestKalaMasterID);

             object retVal = squal.ExecuteScalar();
             DorsanexConnectionManager.CloseConnection(squal.Connection, sqlTran);
             // ExecuteScalar returns null when no row matches, which yields false; a match returns
             // the constant 1, whose text is compared here.
             if ((retVal != null) && (retVal.ToString() == "1")) return true; else return false;
        }

        #endregion SelectByGRequestKalaMasterID
    }

}
