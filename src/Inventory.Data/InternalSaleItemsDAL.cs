/*
 * Stores and reads the item lines of an internal sale, each tied to its parent by GInternalSaleId.
 * Insert sends one line through usp_InternalSaleItemsInsert, and SelectByGInternalSaleId reads all
 * lines of one parent from View_InternalSaleItems, mapping each row with ConvertDataRowToObject.
 * DeleteByGInternalSaleId removes those lines in one statement, and SelectForPrint returns the
 * same lines as a DataSet with display columns. SelectByGKalaIDTop reports whether any line uses a
 * given GKalaID. Each method passes an optional connection, transaction and database name to
 * ConfigureCommand and ends with CloseConnection, so calls can share one caller transaction.
 */
using Inventory.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Inventory.Data
{
    public sealed class InternalSaleItemsDAL
    {
        /// <summary>
        /// Maps one view row to a model by column name. Guid, decimal, byte and bool columns are
        /// parsed from their string form only when they are not DBNull; otherwise the model keeps
        /// its default. Text columns become an empty string on DBNull. The reader must expose every
        /// column named here, or the indexer throws.
        /// </summary>
        static InternalSaleItemsModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            InternalSaleItemsModel InternalSaleItems = new InternalSaleItemsModel();

            if (iDataReader["GInternalSaleItemID"] != DBNull.Value) InternalSaleItems.GInternalSaleItemId = new Guid(iDataReader["GInternalSaleItemID"].ToString());
            if (iDataReader["GInternalSaleId"] != DBNull.Value) InternalSaleItems.GInternalSaleId = new Guid(iDataReader["GInternalSaleId"].ToString());
            if (iDataReader["Quantityv1"] != DBNull.Value) InternalSaleItems.Quantityv1 = Decimal.Parse(iDataReader["Quantityv1"].ToString());
            if (iDataReader["UnitPrice"] != DBNull.Value) InternalSaleItems.UnitPrice = Decimal.Parse(iDataReader["UnitPrice"].ToString());
            if (iDataReader["SaleUnitPrice"] != DBNull.Value) InternalSaleItems.SaleUnitPrice = Decimal.Parse(iDataReader["SaleUnitPrice"].ToString());
            if (iDataReader["BuyUnitPrice"] != DBNull.Value) InternalSaleItems.BuyUnitPrice = Decimal.Parse(iDataReader["BuyUnitPrice"].ToString());
            // QualityCode is parsed as a byte, so a stored value outside 0 to 255 throws an
            // OverflowException.
            if (iDataReader["QualityCode"] != DBNull.Value) InternalSaleItems.QualityCode = Byte.Parse(iDataReader["QualityCode"].ToString());
            InternalSaleItems.RadyabiNo = iDataReader["RadyabiNo"].ToString();
            InternalSaleItems.SefareshNo = iDataReader["SefareshNo"].ToString();
            if (iDataReader["GCompanyID"] != DBNull.Value) InternalSaleItems.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GKalaID"] != DBNull.Value) InternalSaleItems.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            InternalSaleItems.KalaName = iDataReader["KalaName"].ToString();
            InternalSaleItems.KalaNo = iDataReader["kalaNo"].ToString();
            InternalSaleItems.vahed1 = iDataReader["vahed1"].ToString();
            if (iDataReader["GKalaSecUnitID"] != DBNull.Value) InternalSaleItems.GKalaSecUnitID = new Guid(iDataReader["GKalaSecUnitID"].ToString());
            if (iDataReader["SecUnitQuantity"] != DBNull.Value) InternalSaleItems.SecUnitQuantity = Decimal.Parse(iDataReader["SecUnitQuantity"].ToString());
            // A bit column reads back as "True" or "False" through ToString, which Boolean.Parse
            // accepts.
            if (iDataReader["SerialForce"] != DBNull.Value) InternalSaleItems.SerialForce = Boolean.Parse(iDataReader["SerialForce"].ToString());
            InternalSaleItems.SecUnitName = iDataReader["SecUnitName"].ToString();
            InternalSaleItems.InternalSaleItemsDesc = iDataReader["InternalSaleItemsDesc"].ToString();
            if (iDataReader["KalaMojodi"] != DBNull.Value) InternalSaleItems.KalaMojodi = Decimal.Parse(iDataReader["KalaMojodi"].ToString());
            if (iDataReader["GSaleRequestID"] != DBNull.Value) InternalSaleItems.GSaleRequestID = new Guid(iDataReader["GSaleRequestID"].ToString());
            InternalSaleItems.SaleRequestNo = iDataReader["SaleRequestNo"].ToString();
            // The property SaleRequestCustName is filled from the column SaleReqCustName. Because
            // the names differ, renaming either side means updating this pair as well.
            InternalSaleItems.SaleRequestCustName = iDataReader["SaleReqCustName"].ToString();
            InternalSaleItems.InternalSaleItemsDesc = iDataReader["InternalSaleItemsDesc"].ToString();
            if (iDataReader["CenterProjectId1"] != DBNull.Value) InternalSaleItems.CenterProjectId1 = new Guid(iDataReader["CenterProjectId1"].ToString());
            InternalSaleItems.VcpCode1 = iDataReader["VcpCode1"].ToString();
            InternalSaleItems.VcpName1 = iDataReader["VcpName1"].ToString();
            if (iDataReader["CenterProjectId2"] != DBNull.Value) InternalSaleItems.CenterProjectId2 = new Guid(iDataReader["CenterProjectId2"].ToString());
            InternalSaleItems.VcpCode2 = iDataReader["VcpCode2"].ToString();
            InternalSaleItems.VcpName2 = iDataReader["VcpName2"].ToString();
            if (iDataReader["MasrafUnitId"] != DBNull.Value) InternalSaleItems.MasrafUnitId = new Guid(iDataReader["MasrafUnitId"].ToString());
            InternalSaleItems.MasrafUnitCode = iDataReader["MasrafUnitCode"].ToString();
            InternalSaleItems.MasrafUnitName = iDataReader["MasrafUnitName"].ToString();

            return InternalSaleItems;
        }

        /// <summary>
        /// Inserts one item line and returns the Guid the procedure yields. Each model value is
        /// sent as it stands, so fields the caller never set go out with their default values.
        /// </summary>
        public static Guid Insert(InternalSaleItemsModel InternalSaleItems, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_InternalSaleItemsInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            // GInternalSaleId links the line to its parent sale, and SelectByGInternalSaleId and
            // DeleteByGInternalSaleId find lines by this value.
            cmd.Parameters.AddWithValue("@GInternalSaleId", InternalSaleItems.GInternalSaleId);
            cmd.Parameters.AddWithValue("@GKalaID", InternalSaleItems.GKalaID);
            cmd.Parameters.AddWithValue("@Quantityv1", InternalSaleItems.Quantityv1);
            cmd.Parameters.AddWithValue("@UnitPrice", InternalSaleItems.UnitPrice);
            cmd.Parameters.AddWithValue("@SaleUnitPrice", InternalSaleItems.SaleUnitPrice);
            cmd.Parameters.AddWithValue("@BuyUnitPrice", InternalSaleItems.BuyUnitPrice);
            cmd.Parameters.AddWithValue("@QualityCode", InternalSaleItems.QualityCode);
            cmd.Parameters.AddWithValue("@RadyabiNo", InternalSaleItems.RadyabiNo);
            cmd.Parameters.AddWithValue("@SefareshNo", InternalSaleItems.SefareshNo);
            cmd.Parameters.AddWithValue("@InternalSaleItemsDesc", InternalSaleItems.InternalSaleItemsDesc);
            cmd.Parameters.AddWithValue("@KalaMojodi", InternalSaleItems.KalaMojodi);
            cmd.Parameters.AddWithValue("@GkalaSecUnitID", InternalSaleItems.GKalaSecUnitID);
            cmd.Parameters.AddWithValue("@SecUnitQuantity", InternalSaleItems.SecUnitQuantity);
            cmd.Parameters.AddWithValue("@GCompanyID", InternalSaleItems.GCompanyID);
            cmd.Parameters.AddWithValue("@GSaleRequestID", InternalSaleItems.GSaleRequestID);
            cmd.Parameters.AddWithValue("@CenterProjectId1", InternalSaleItems.CenterProjectId1);
            cmd.Parameters.AddWithValue("@CenterProjectId2", InternalSaleItems.CenterProjectId2);
            cmd.Parameters.AddWithValue("@MasrafUnitId", InternalSaleItems.MasrafUnitId);
            // The first column of the first returned row is parsed as the new line's Guid. If the
            // procedure returns no row, Convert.ToString gives an empty string and the Guid
            // constructor throws a FormatException.
            Guid result = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Returns all lines of one parent sale in the order the view yields them, or an empty list
        /// when the sale has none.
        /// </summary>
        public static List<InternalSaleItemsModel> SelectByGInternalSaleId(Guid GInternalSaleId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM dbo.View_InternalSaleItems WHERE GInternalSaleId = @GInternalSaleId";
            cmd.Parameters.AddWithValue("@GInternalSaleId", GInternalSaleId);

            List<InternalSaleItemsModel> InternalSaleItemsList = new List<InternalSaleItemsModel>();
            // The using block disposes the reader first. The finally block then calls
            // CloseConnection even when reading or mapping a row throws, so a row that fails to
            // parse still reaches CloseConnection.
            try
            {
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        InternalSaleItemsList.Add(ConvertDataRowToObject(reader));
                }
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return InternalSaleItemsList;
        }

        /// <summary>
        /// Checks whether any item line references GKalaID. The query returns the constant 1 when
        /// at least one row matches, and ExecuteScalar returns null when none does, so the result
        /// is either a boxed int 1 or null.
        /// </summary>
        public static Object SelectByGKalaIDTop(Guid GKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT Top 1 1 FROM InternalSaleItems WHERE [GKalaID] = @GKalaID";
            cmd.Parameters.AddWithValue("@GKalaID", GKalaID);

            Object InternalSaleItemsList = cmd.ExecuteScalar();
            
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return InternalSaleItemsList;
        }

        /// <summary>
        /// Removes all lines of one parent sale in a single statement. A parent with no lines
        /// affects no rows and raises no error.
        /// </summary>
        public static void DeleteByGInternalSaleId(Guid GInternalSaleId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "DELETE FROM InternalSaleItems WHERE GInternalSaleId = @GInternalSaleId";
            cmd.Parameters.AddWithValue("@GInternalSaleId", GInternalSaleId);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Builds the print data for one sale's lines as a DataSet. Its columns carry the display
        /// aliases listed above, plus supplementary columns from TakmilDetail.
        /// </summary>
        public static DataSet SelectForPrint(Guid GInternalSaleId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            //کد کالا, بارکد,نام کالا, واحد شمارش, شماره فنی, مقدار واحد 1, مبلغ واحد,جمع مبلغ,
            //مبلغ واحد فروش, جمع مبلغ فروش, مبلغ واحد خرید, جمع مبلغ خرید,
            //شماره ردیابی, شماره سفارش, گروه کالا, شماره پیگیری,
            //شرح کالا,شرح کالا 2, شرح کالا 3, شرح کالا 4,عنوان کلاس,عنوان سرگروه, عنوان گروه, عنوان زیرگروه,
            //مقدار واحد 2, واحد شمارش 2

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The LEFT OUTER JOIN keeps lines that have no TakmilDetail row, leaving the TD
            // columns null, and a line with several matching TakmilDetail rows appears once per
            // match. Each total is computed in SQL as quantity times price, so a Quantityv1 of 3
            // and a UnitPrice of 2.5 give 7.5; the total is null when either factor is null.
            // InternalSaleItemID and GInternalSaleId keep their own names, and rows are ordered by
            // InternalSaleItemID.
            cmd.CommandText = @"SELECT  KalaNo AS [کد کالا], BarCode AS [بارکد], KalaName AS [نام کالا], vahed1 AS [واحد شمارش], FaniNo AS [شماره فنی], Quantityv1 AS [مقدار واحد 1], 
	UnitPrice AS [مبلغ واحد], Quantityv1 * UnitPrice AS [جمع مبلغ], SaleUnitPrice AS [مبلغ واحد فروش], Quantityv1 * SaleUnitPrice AS [جمع مبلغ فروش], 
	BuyUnitPrice AS [مبلغ واحد خرید], Quantityv1 * BuyUnitPrice AS [جمع مبلغ خرید], RadyabiNo AS [شماره ردیابی], SefareshNo AS [شماره سفارش], 
	GroupName AS [گروه کالا], PeygiriNo AS [شماره پیگیری], KalaDesc AS [شرح کالا], KalaDesc2 AS [شرح کالا 2], KalaDesc3 AS [شرح کالا 3], KalaDesc4 AS [شرح کالا 4], 
	name1 AS [عنوان کلاس], name2 AS [عنوان سرگروه], name3 AS [عنوان گروه], name4 AS [عنوان زیرگروه], SecUnitQuantity AS [مقدار واحد 2], SecUnitName AS [واحد شمارش 2], 
	InternalSaleItemID, GInternalSaleId, KalaMojodi AS [موجودی], InternalSaleItemsDesc AS [شرح], TD.C0001 AS [تکمیلی 1], TD.C0002 AS [تکمیلی 2], TD.C0003 AS [تکمیلی 3], 
	TD.C0004 AS [تکمیلی 4], TD.C0005 AS [تکمیلی 5], TD.C0006 AS [تکمیلی 6], TD.C0007 AS [تکمیلی 7], TD.C0008 AS [تکمیلی 8], TD.C0009 AS [تکمیلی 9], 
	TD.C0010 AS [تکمیلی 10], TD.C0011 AS [تکمیلی 11], TD.C0012 AS [تکمیلی 12], TD.C0013 AS [تکمیلی 13], TD.C0014 AS [تکمیلی 14], TD.C0015 AS [تکمیلی 15], 
	TD.C0016 AS [تکمیلی 16], TD.C0017 AS [تکمیلی 17], TD.C0018 AS [تکمیلی 18], TD.C0019 AS [تکمیلی 19], TD.C0020 AS [تکمیلی 20], TD.C0021 AS [تکمیلی 21], 
	TD.C0022 AS [تکمیلی 22], TD.C0023 AS [تکمیلی 23], TD.C0024 AS [تکمیلی 24], TD.C0025 AS [تکمیلی 25], TD.C0026 AS [تکمیلی 26], VcpCode1 AS [کد مرکز هزینه پروژه 1], 
	VcpName1 AS [نام مرکز هزینه پروژه 1], VcpCode2 AS [کد مرکز هزینه پروژه 2], VcpName2 AS [نام مرکز هزینه پروژه 2], SaleRequestNo AS [شماره درخواست فروش], 
	SaleReqCustName AS [نام مشتری درخواست فروش], MasrafUnitCode AS [کد واحد مصرف], MasrafUnitName AS [نام واحد مصرف]
FROM  dbo.View_InternalSaleItems AS Trn LEFT OUTER JOIN dbo.TakmilDetail AS TD ON Trn.GInternalSaleItemID = TD.GOperID
WHERE Trn.GInternalSaleId = @GInternalSaleId
ORDER BY InternalSaleItemID";
            cmd.Parameters.AddWithValue("@GInternalSaleId", GInternalSaleId);

            // The connection is passed to CloseConnection only after ExecuteDataset has returned
            // the filled DataSet.
            DataSet ds = DorsanexConnectionManager.ExecuteDataset(cmd);

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            
            return ds;
        }
    }
}
