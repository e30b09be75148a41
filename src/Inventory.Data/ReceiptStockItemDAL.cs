/*
 * Moves receipt stock item lines between SQL Server and ReceiptStockItemModel objects, and builds
 * print datasets, accounting credit candidates and a receipt total from the same table. Every
 * public method has the same shape. It gets a command from the shared connection manager using the
 * optional connection, transaction and database name, binds parameters and executes. It then hands
 * the command's connection and the caller's transaction back to the manager's CloseConnection.
 * Callers that need several calls to succeed or fail together pass the same connection and
 * transaction into each. Reads of full item rows go through ConvertDataRowToObject, while the
 * other readers build their results inline.
 */
using Inventory.Entity;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;


namespace Inventory.Data
{
    /// <summary>
    /// Static-only helper that holds no state, so all context (receipt key, model, connection,
    /// transaction, database name) travels in each method's arguments.
    /// </summary>
    public sealed class ReceiptStockItemDAL
    {
        /// <summary>
        /// Builds one model from the reader's current row, so the caller must already have called
        /// Read and got true. Columns are looked up by name, so the result set must contain every
        /// column named here or the indexer throws. A stored procedure that stops returning one of
        /// these columns breaks every caller of SelectByGReceiptStockID.
        /// </summary>
        private static ReceiptStockItemModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            ReceiptStockItemModel mdl = new ReceiptStockItemModel();
            // Key and numeric columns are tested against DBNull first, so a NULL leaves the
            // property at the model's initial value. Each non-NULL value is turned into text and
            // then parsed back through the Guid constructor or the type's Parse method.
            if (iDataReader["GReceiptStockItemID"] != DBNull.Value)
                mdl.GReceiptStockItemID = new Guid(iDataReader["GReceiptStockItemID"].ToString());
            if (iDataReader["GReceiptStockID"] != DBNull.Value)
                mdl.GReceiptStockID = new Guid(iDataReader["GReceiptStockID"].ToString());
            if (iDataReader["GInvId"] != DBNull.Value)
                mdl.GInvId = new Guid(iDataReader["GInvId"].ToString());
            if (iDataReader["GInvAccId"] != DBNull.Value)
                mdl.GInvAccId = new Guid(iDataReader["GInvAccId"].ToString());
            if (iDataReader["GInvTafzilId4"] != DBNull.Value)
                mdl.GInvTafzilId4 = new Guid(iDataReader["GInvTafzilId4"].ToString());
            if (iDataReader["GInvTafzilId5"] != DBNull.Value)
                mdl.GInvTafzilId5 = new Guid(iDataReader["GInvTafzilId5"].ToString());
            if (iDataReader["GInvTafzilId6"] != DBNull.Value)
                mdl.GInvTafzilId6 = new Guid(iDataReader["GInvTafzilId6"].ToString());
            // Text columns skip the DBNull test because DBNull.ToString returns an empty string,
            // so a NULL column arrives as "" and never as null.
            mdl.InvCode = iDataReader["InvCode"].ToString();
            mdl.InvName = iDataReader["InvName"].ToString();
            mdl.FromSerial = iDataReader["FromSerial"].ToString();
            mdl.ToSerial = iDataReader["ToSerial"].ToString();
            if (iDataReader["GKalaID"] != DBNull.Value)
                mdl.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            if (iDataReader["GAttachFileId"] != DBNull.Value)
                mdl.GAttachFileId = new Guid(iDataReader["GAttachFileId"].ToString());
            if (iDataReader["BuyContractId"] != DBNull.Value)
                mdl.BuyContractId = new Guid(iDataReader["BuyContractId"].ToString());
            mdl.BuyContractNo = iDataReader["BuyContractNo"].ToString();
            mdl.KalaName = iDataReader["KalaName"].ToString();
            mdl.KalaNo = iDataReader["KalaNo"].ToString();
            mdl.Vahed1 = iDataReader["Vahed1"].ToString();
            mdl.FaniNo = iDataReader["FaniNo"].ToString();
            mdl.SaleRetReasonName = iDataReader["SaleRetReasonName"].ToString();
            // byte.Parse accepts only 0 to 255, so a stored code outside that range throws
            // OverflowException and aborts the whole list being built.
            if (iDataReader["QualityCode"] != DBNull.Value)
                mdl.QualityCode = byte.Parse(iDataReader["QualityCode"].ToString());
            // The reader column QualityDesc feeds the model property QuantityDesc, so renaming
            // either side must keep this pairing.
            mdl.QuantityDesc = iDataReader["QualityDesc"].ToString();
            // Decimal columns are formatted and parsed with the same current culture, so the text
            // round trip gives back the stored value.
            if (iDataReader["Quantityv1"] != DBNull.Value)
                mdl.Quantityv1 = decimal.Parse(iDataReader["Quantityv1"].ToString());
            if (iDataReader["BrokenAmount"] != DBNull.Value)
                mdl.BrokenAmount = decimal.Parse(iDataReader["BrokenAmount"].ToString());
            if (iDataReader["SumBroken"] != DBNull.Value)
                mdl.SumBroken = decimal.Parse(iDataReader["SumBroken"].ToString());
            mdl.BrokenDate = iDataReader["BrokenDate"].ToString();
            if (iDataReader["UnitPrice"] != DBNull.Value)
                mdl.UnitPrice = decimal.Parse(iDataReader["UnitPrice"].ToString());
            if (iDataReader["VATOption"] != DBNull.Value)
                mdl.VATOption = int.Parse(iDataReader["VATOption"].ToString());
            if (iDataReader["RowCostPercent"] != DBNull.Value)
                mdl.RowCostPercent = decimal.Parse(iDataReader["RowCostPercent"].ToString());
            if (iDataReader["RowCostPrice"] != DBNull.Value)
                mdl.RowCostPrice = decimal.Parse(iDataReader["RowCostPrice"].ToString());
            if (iDataReader["CurrencyPrice"] != DBNull.Value)
                mdl.CurrencyPrice = decimal.Parse(iDataReader["CurrencyPrice"].ToString());
            if (iDataReader["OtherCost"] != DBNull.Value)
                mdl.OtherCost = decimal.Parse(iDataReader["OtherCost"].ToString());
            if (iDataReader["OtherCostVAT"] != DBNull.Value)
                mdl.OtherCostVAT = decimal.Parse(iDataReader["OtherCostVAT"].ToString());
            mdl.RadyabiNo = iDataReader["RadyabiNo"].ToString();
            mdl.SefareshNo = iDataReader["SefareshNo"].ToString();
            mdl.Descript = iDataReader["Descript"].ToString();
            if (iDataReader["GKalaSecUnitID"] != DBNull.Value)
                mdl.GKalaSecUnitID = new Guid(iDataReader["GKalaSecUnitID"].ToString());
            if (iDataReader["SecUnitQuantity"] != DBNull.Value)
                mdl.SecUnitQuantity = decimal.Parse(iDataReader["SecUnitQuantity"].ToString());
            mdl.SecUnitName = iDataReader["SecUnitName"].ToString();
            if (iDataReader["VATPrice"] != DBNull.Value)
                mdl.VATPrice = decimal.Parse(iDataReader["VATPrice"].ToString());
            if (iDataReader["DiscountPrice"] != DBNull.Value)
                mdl.DiscountPrice = decimal.Parse(iDataReader["DiscountPrice"].ToString());
            if (iDataReader["GroupID"] != DBNull.Value)
                mdl.GroupID = int.Parse(iDataReader["GroupID"].ToString());
            if (iDataReader["InvKalaTypeID"] != DBNull.Value)
                mdl.InvKalaTypeID = int.Parse(iDataReader["InvKalaTypeID"].ToString());
            // bool.Parse accepts the "True" and "False" text that a boolean column value produces
            // through ToString, and throws on anything else.
            if (iDataReader["SerialForce"] != DBNull.Value)
                mdl.SerialForce = bool.Parse(iDataReader["SerialForce"].ToString());
            if (iDataReader["GAccID"] != DBNull.Value)
                mdl.GAccID = new Guid(iDataReader["GAccID"].ToString());
            mdl.AccCode = iDataReader["AccCode"].ToString();
            mdl.AccName = iDataReader["AccName"].ToString();
            if (iDataReader["GSubDetailID"] != DBNull.Value)
                mdl.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
            mdl.SubDetailCode = iDataReader["SubDetailCode"].ToString();
            mdl.SubDetailName = iDataReader["SubDetailName"].ToString();
            if (iDataReader["GSubDetailID5"] != DBNull.Value)
                mdl.GSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString());
            mdl.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
            mdl.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
            if (iDataReader["GSubDetailID6"] != DBNull.Value)
                mdl.GSubDetailID6 = new Guid(iDataReader["GSubDetailID6"].ToString());
            mdl.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
            mdl.SubDetailName6 = iDataReader["SubDetailName6"].ToString();
            if (iDataReader["IsAward"] != DBNull.Value)
                mdl.IsAward = bool.Parse(iDataReader["IsAward"].ToString());

            // The GFOPay and GMuPay keys read here are the values the two SanadArtikle methods
            // bind from a model when building credit lines.
            if (iDataReader["GFOPayKalaID"] != DBNull.Value)
                mdl.GFOPayKalaID = new Guid(iDataReader["GFOPayKalaID"].ToString());
            if (iDataReader["GFOPayMahmolehID"] != DBNull.Value)
                mdl.GFOPayMahmolehID = new Guid(iDataReader["GFOPayMahmolehID"].ToString());
            if (iDataReader["GKalaOrderID"] != DBNull.Value)
                mdl.GKalaOrderID = new Guid(iDataReader["GKalaOrderID"].ToString());

            if (iDataReader["GMuPayKalaID"] != DBNull.Value)
                mdl.GMuPayKalaID = new Guid(iDataReader["GMuPayKalaID"].ToString());
            if (iDataReader["GMuPayMahmooleID"] != DBNull.Value)
                mdl.GMuPayMahmooleID = new Guid(iDataReader["GMuPayMahmooleID"].ToString());
            // The reader column MuMahmooleNo fills the property MuPayMahmooleNo, so the column and
            // property names differ here.
            mdl.MuPayMahmooleNo = iDataReader["MuMahmooleNo"].ToString();
            if (iDataReader["GMuOrderID"] != DBNull.Value)
                mdl.GMuOrderID = new Guid(iDataReader["GMuOrderID"].ToString());

            if (iDataReader["MasrafUnitId"] != DBNull.Value)
                mdl.MasrafUnitId = new Guid(iDataReader["MasrafUnitId"].ToString());
            mdl.MasrafUnitCode = iDataReader["MasrafUnitCode"].ToString();
            mdl.MasrafUnitName = iDataReader["MasrafUnitName"].ToString();
            if (iDataReader["GSaleRequestID"] != DBNull.Value)
                mdl.GSaleRequestID = new Guid(iDataReader["GSaleRequestID"].ToString());
            mdl.SaleRequestNo = iDataReader["SaleRequestNo"].ToString();
            mdl.SaleReqCustName = iDataReader["SaleReqCustName"].ToString();

            // Each cost or project slot comes as a guarded key plus code and name text, and the
            // text is empty when no slot is linked.
            if (iDataReader["CenterProjectId1"] != DBNull.Value)
                mdl.CenterProjectId1 = new Guid(iDataReader["CenterProjectId1"].ToString());
            mdl.VcpCode1 = iDataReader["VcpCode1"].ToString();
            mdl.VcpName1 = iDataReader["VcpName1"].ToString();
            if (iDataReader["CenterProjectId2"] != DBNull.Value)
                mdl.CenterProjectId2 = new Guid(iDataReader["CenterProjectId2"].ToString());
            mdl.VcpCode2 = iDataReader["VcpCode2"].ToString();
            mdl.VcpName2 = iDataReader["VcpName2"].ToString();

            // The attribute detail key is guarded, and its code, value and four descriptions
            // arrive as text, empty when NULL.
            if (iDataReader["GAttributeDetailID"] != DBNull.Value)
                mdl.GAttributeDetailID = new Guid(iDataReader["GAttributeDetailID"].ToString());
            mdl.AttributeDetailCode = iDataReader["AttributeDetailCode"].ToString();
            mdl.AttributeDetailValue = iDataReader["AttributeDetailValue"].ToString();
            mdl.AttributeDetailDesc1 = iDataReader["AttributeDetailDesc1"].ToString();
            mdl.AttributeDetailDesc2 = iDataReader["AttributeDetailDesc2"].ToString();
            mdl.AttributeDetailDesc3 = iDataReader["AttributeDetailDesc3"].ToString();
            mdl.AttributeDetailDesc4 = iDataReader["AttributeDetailDesc4"].ToString();
            return mdl;
        }

        /// <summary>
        /// Inserts one item line through a stored procedure and returns the new row's key, which it
        /// reads as the first column of the first row that the procedure returns.
        /// </summary>
        public static Guid Insert(ReceiptStockItemModel ReceiptStockItem,
                SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_tblReceiptStockItemInsert";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            
            // Parameters are bound by name, so their order here does not have to follow the
            // procedure's parameter list.
            sqlcmd.Parameters.AddWithValue("@GReceiptStockID", ReceiptStockItem.GReceiptStockID);
            sqlcmd.Parameters.AddWithValue("@GInvId", ReceiptStockItem.GInvId);
            // These keys, and the numeric and flag values after them, are passed unchanged. An
            // unset Guid here goes to the procedure as Guid.Empty, and only the keys tested
            // further down are turned into DBNull.
            sqlcmd.Parameters.AddWithValue("@GKalaID", ReceiptStockItem.GKalaID);
            sqlcmd.Parameters.AddWithValue("@GSaleRequestID", ReceiptStockItem.GSaleRequestID);    
            sqlcmd.Parameters.AddWithValue("@CenterProjectId1", ReceiptStockItem.CenterProjectId1);
            sqlcmd.Parameters.AddWithValue("@CenterProjectId2", ReceiptStockItem.CenterProjectId2);
            sqlcmd.Parameters.AddWithValue("@MasrafUnitId", ReceiptStockItem.MasrafUnitId);
            sqlcmd.Parameters.AddWithValue("@GAttachFileId", ReceiptStockItem.GAttachFileId);
            // QualityCode is sent as the numeric value the model holds, and reads parse it back as
            // a byte.
            sqlcmd.Parameters.AddWithValue("@QualityCode", ReceiptStockItem.QualityCode);
            sqlcmd.Parameters.AddWithValue("@Quantityv1", ReceiptStockItem.Quantityv1);
            sqlcmd.Parameters.AddWithValue("@BrokenAmount", ReceiptStockItem.BrokenAmount);
            sqlcmd.Parameters.AddWithValue("@SumBroken", ReceiptStockItem.SumBroken); 
            // ADO.NET omits a parameter whose Value is null, so a null string is replaced with an
            // empty string to keep the parameter in the call.
            sqlcmd.Parameters.AddWithValue("@BrokenDate", ReceiptStockItem.BrokenDate == null ? "" : ReceiptStockItem.BrokenDate);
            sqlcmd.Parameters.AddWithValue("@UnitPrice", ReceiptStockItem.UnitPrice);
            sqlcmd.Parameters.AddWithValue("@VATOption", ReceiptStockItem.VATOption);
            sqlcmd.Parameters.AddWithValue("@RowCostPrice", ReceiptStockItem.RowCostPrice);
            sqlcmd.Parameters.AddWithValue("@RowCostPercent", ReceiptStockItem.RowCostPercent);
            sqlcmd.Parameters.AddWithValue("@OtherCost", ReceiptStockItem.OtherCost);
            sqlcmd.Parameters.AddWithValue("@OtherCostVAT", ReceiptStockItem.OtherCostVAT);
            sqlcmd.Parameters.AddWithValue("@RadyabiNo", ReceiptStockItem.RadyabiNo);
            sqlcmd.Parameters.AddWithValue("@SefareshNo", ReceiptStockItem.SefareshNo);
            // Same null-to-empty-string replacement as BrokenDate, for the same reason.
            sqlcmd.Parameters.AddWithValue("@SaleRetReasonName", ReceiptStockItem.SaleRetReasonName == null ? "" : ReceiptStockItem.SaleRetReasonName);
            sqlcmd.Parameters.AddWithValue("@GCompanyID", ReceiptStockItem.GCompanyID);
            // From here on, each optional link whose Guid equals Guid.Empty is sent as DBNull, so
            // the procedure receives NULL instead of an all-zero key. When such a row is read
            // back, ConvertDataRowToObject skips the assignment and the property keeps its
            // default.
            if (ReceiptStockItem.GKalaSecUnitID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GkalaSecUnitID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GkalaSecUnitID", ReceiptStockItem.GKalaSecUnitID);
            sqlcmd.Parameters.AddWithValue("@SecUnitQuantity", ReceiptStockItem.SecUnitQuantity);
            sqlcmd.Parameters.AddWithValue("@CurrencyPrice", ReceiptStockItem.CurrencyPrice);
            sqlcmd.Parameters.AddWithValue("@VATPrice", ReceiptStockItem.VATPrice);
            sqlcmd.Parameters.AddWithValue("@Descript", ReceiptStockItem.Descript);
            sqlcmd.Parameters.AddWithValue("@DiscountPercent", ReceiptStockItem.DiscountPercent);
            sqlcmd.Parameters.AddWithValue("@DiscountPrice", ReceiptStockItem.DiscountPrice);
            sqlcmd.Parameters.AddWithValue("@GAttributeDetailID", ReceiptStockItem.GAttributeDetailID);
            // The account and the three sub-detail levels follow the same empty-to-DBNull rule.
            // These are the same four keys that SanadradModel rows carry from the SanadArtikle
            // queries.
            if (ReceiptStockItem.GAccID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GAccID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GAccID", ReceiptStockItem.GAccID);
            if (ReceiptStockItem.GSubDetailID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GSubDetailID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GSubDetailID", ReceiptStockItem.GSubDetailID);
            if (ReceiptStockItem.GSubDetailID5 == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GSubDetailID5", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GSubDetailID5", ReceiptStockItem.GSubDetailID5);
            if (ReceiptStockItem.GSubDetailID6 == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GSubDetailID6", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GSubDetailID6", ReceiptStockItem.GSubDetailID6);

            // The GFOPay keys and the order key are the values SelectKharidKharejiSanadArtikle
            // later binds from a model, and each becomes DBNull when empty.
            if (ReceiptStockItem.GFOPayKalaID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GFOPayKalaID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GFOPayKalaID", ReceiptStockItem.GFOPayKalaID);
            if (ReceiptStockItem.GFOPayMahmolehID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GFOPayMahmolehID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GFOPayMahmolehID", ReceiptStockItem.GFOPayMahmolehID);
            if (ReceiptStockItem.GKalaOrderID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GKalaOrderID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GKalaOrderID", ReceiptStockItem.GKalaOrderID);

            // The GMuPay keys and the order key are the values SelectKharidDakheliSanadArtikle
            // binds, with the same empty-to-DBNull rule.
            if (ReceiptStockItem.GMuPayKalaID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GMuPayKalaID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GMuPayKalaID", ReceiptStockItem.GMuPayKalaID);
            if (ReceiptStockItem.GMuPayMahmooleID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GMuPayMahmooleID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GMuPayMahmooleID", ReceiptStockItem.GMuPayMahmooleID);
            if (ReceiptStockItem.GMuOrderID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GMuOrderID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GMuOrderID", ReceiptStockItem.GMuOrderID);

            // The purchase contract link follows the same empty-to-DBNull rule.
            if (ReceiptStockItem.BuyContractId == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@BuyContractId", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@BuyContractId", ReceiptStockItem.BuyContractId);
            // IsAward is a plain flag and is sent as its current value with no null handling.
            sqlcmd.Parameters.AddWithValue("@IsAward", ReceiptStockItem.IsAward);

            // The serial bounds test only for reference null before switching to DBNull, so an
            // empty string is sent as empty text rather than NULL.
            if (ReceiptStockItem.FromSerial == null)
                sqlcmd.Parameters.AddWithValue("@FromSerial", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@FromSerial", ReceiptStockItem.FromSerial);
            if (ReceiptStockItem.ToSerial == null)
                sqlcmd.Parameters.AddWithValue("@ToSerial", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@ToSerial", ReceiptStockItem.ToSerial);

            // ExecuteScalar returns the first column of the first row. Convert.ToString turns a
            // null or DBNull result into an empty string, which the Guid constructor rejects with
            // FormatException. The procedure must therefore return the new key as a row.
            Guid id = new Guid(Convert.ToString(sqlcmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return id;
        }

        /// <summary>
        /// Loads every item line of one receipt through the stored procedure, in the order the
        /// procedure returns them. A receipt with no lines yields an empty list, never null.
        /// </summary>
        public static List<ReceiptStockItemModel> SelectByGReceiptStockID(Guid gReceiptStockID,
                        SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
                        string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_tblReceiptStockItemSelectByGReceiptStockID";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            sqlcmd.Parameters.AddWithValue("@GReceiptStockID", gReceiptStockID);
            // The reader stays open while rows are converted, so ConvertDataRowToObject reads
            // directly from the live current row.
            IDataReader iDataReader = sqlcmd.ExecuteReader();
            List<ReceiptStockItemModel> lstReceiptStockItem = new List<ReceiptStockItemModel>();
            while (iDataReader.Read())
                lstReceiptStockItem.Add(ConvertDataRowToObject(iDataReader));
            // The reader is closed before the connection is handed back, so the connection is not
            // passed on with an open reader attached.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return lstReceiptStockItem;
        }

        /// <summary>
        /// Returns the raw scalar of a lookup by goods key. It is null when the procedure returns
        /// no rows, DBNull.Value when the first column is NULL, and otherwise a value of the
        /// column's database type, so callers must test and convert it themselves.
        /// </summary>
        public static object SelectByGKalaIDTop(Guid gKalaID, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_tblReceiptStockItemSelectByGKalaIDTop";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            sqlcmd.Parameters.AddWithValue("@GKalaID", gKalaID);
            object result = sqlcmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Deletes the item lines of one receipt through a stored procedure. The affected-row count
        /// from ExecuteNonQuery is discarded, so deleting a receipt that has no lines completes
        /// silently.
        /// </summary>
        public static void DeleteByGReceiptStockID(Guid gReceiptStockID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_tblReceiptStockItemDeleteByGReceiptStockID";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            sqlcmd.Parameters.AddWithValue("@GReceiptStockID", gReceiptStockID);
            sqlcmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns one dataset for printing a receipt's lines, choosing one of two inline queries
        /// by IsPrice. Both queries filter by the receipt key and sort by ReceiptStockItemID, and
        /// their result columns carry the aliases written in the query text.
        /// </summary>
        public static DataSet SelectForPrint(Guid GReceiptStockID, bool IsPrice,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // When IsPrice is true, the second query adds amounts and account columns. The goods
            // amount is UnitPrice times Quantityv1, and the line total subtracts DiscountPrice and
            // adds OtherCost, RowCostPrice and VATPrice, the same formula GetTotalPrice sums. For
            // example, 1000 × 3 = 3000, minus 200, plus 50 + 100 + 270, gives 3220. VATOption 2
            // shows one label and every other value shows the other. A NULL in any term makes that
            // line's total NULL.
            string cmdText;
            // When IsPrice is false, the query returns quantities, goods details, the 26
            // TakmilDetail columns, secondary unit data and the TransfersDetail scale and weight
            // columns. The inner join to tblInv drops any line whose warehouse key has no match.
            // Every other join is a left outer join, so a missing related record only blanks its
            // columns. An item with several TransfersDetail rows appears once per row.
            if (!IsPrice)
                cmdText = @"SELECT  Rsi.ReceiptStockItemID, Rsi.Quantityv1 AS مقدار, Rsi.RadyabiNo AS ردیابی, Rsi.SefareshNo AS سفارش, Rsi.GReceiptStockItemID, Rsi.GReceiptStockID, 
    Kala.GroupName AS [گروه کالا], Rsi.IsAward AS جایزه, Kala.KalaNo AS [کد کالا], Kala.KalaName AS [نام کالا], Kala.vahed1 AS واحد, FromSerial AS [از سریال],
    Kala.KalaDesc AS [شرح کالا], Kala.KalaDesc2 AS [شرح کالا 2], Kala.KalaDesc3 AS [شرح کالا 3], Kala.KalaDesc4 AS [شرح کالا 4], Kala.barCode AS بارکد, 
    Kala.code1 AS [کد کلاس], Kala.name1 AS [عنوان کلاس], Kala.code2 AS [کد سرگروه], Kala.name2 AS [عنوان سرگروه], Kala.code3 AS [کد گروه], 
	Kala.name3 AS [عنوان گروه], Kala.code4 AS [کد زیرگروه], Kala.name4 AS [عنوان زیرگروه], Rsi.SecUnitQuantity AS مقدار2, Su.SecUnitName AS [واحد 2], 
    Rsi.Descript AS شرح, Kala.SerialForce AS [سریال اجباری], TD.C0001 AS [تکمیلی 1], TD.C0002 AS [تکمیلی 2], TD.C0003 AS [تکمیلی 3], ToSerial AS [تا سریال],
    TD.C0004 AS [تکمیلی 4], TD.C0005 AS [تکمیلی 5], TD.C0006 AS [تکمیلی 6], TD.C0007 AS [تکمیلی 7], TD.C0008 AS [تکمیلی 8], TD.C0009 AS [تکمیلی 9], 
    TD.C0010 AS [تکمیلی 10], TD.C0011 AS [تکمیلی 11], TD.C0012 AS [تکمیلی 12], TD.C0013 AS [تکمیلی 13], TD.C0014 AS [تکمیلی 14], TD.C0015 AS [تکمیلی 15], 
    TD.C0016 AS [تکمیلی 16], TD.C0017 AS [تکمیلی 17], TD.C0018 AS [تکمیلی 18], TD.C0019 AS [تکمیلی 19], TD.C0020 AS [تکمیلی 20], TD.C0021 AS [تکمیلی 21], 
    TD.C0022 AS [تکمیلی 22], TD.C0023 AS [تکمیلی 23], TD.C0024 AS [تکمیلی 24], TD.C0025 AS [تکمیلی 25], TD.C0026 AS [تکمیلی 26], Otfd.RowNo AS ردیف, 
    Otfd.FreeScaleNo AS [شماره باسکول خالی], Otfd.FreeScaleWeith AS [وزن خالی], Otfd.FullScaleNo AS [شماره باسکول با بار], Otfd.FullScaleWeith AS [وزن باسکول با بار], 
    Otfd.FullScaleWeith - Otfd.FreeScaleWeith AS [وزن خالص], Otfd.OwnCompanyScale AS [باسکول شرکت], Iv.InvCode AS [کد انبار], Iv.InvName AS [نام انبار], Kala.FaniNo AS [شماره فنی], 
    Kala.IranCode AS [ایران کد], Kala.PeygiriNo AS [شماره پیگیری], Kala.SCALE AS [وزن کالا], Kala.code5 AS [کد دسته], Kala.name5 AS [نام دسته], Kala.code6 AS [کد زیردسته], 
    Kala.name6 AS [نام زیردسته], Rsi.SaleRetReasonName AS [دلیل برگشت از فروش]
FROM  dbo.tblReceiptStockItem AS Rsi INNER JOIN
    dbo.tblInv AS Iv ON Rsi.GInvId = Iv.GInvID LEFT OUTER JOIN
    dbo.TakmilDetail AS TD ON Rsi.GReceiptStockItemID = TD.GOperID LEFT OUTER JOIN
    dbo.tblSecondaryUnits AS Su ON Rsi.GKalaSecUnitID = Su.GSecUnitID LEFT OUTER JOIN
    dbo.View_KalaServiceWithGroup AS Kala ON Rsi.GKalaID = Kala.GKalaID LEFT OUTER JOIN
    dbo.TransfersDetail AS Otfd ON Rsi.GReceiptStockItemID = Otfd.GReceiptStockItemID
WHERE (Rsi.GReceiptStockID = @GReceiptStockID)
ORDER BY Rsi.ReceiptStockItemID";
            else
                cmdText = @"SELECT reci.ReceiptStockItemID, Inv.InvCode AS [کد انبار], Inv.InvName AS [نام انبار], Kala.KalaNo AS [کد کالا], Kala.KalaName AS [نام کالا], 
	Kala.vahed1 AS واحد, reci.UnitPrice AS فـــی, reci.Quantityv1 AS مقدار, reci.UnitPrice * reci.Quantityv1 AS [مبلغ کالا], CurrencyPrice AS [مبلغ ارز],
	reci.DiscountPercent AS [درصد کسور], reci.DiscountPrice AS [مبلغ کسور], reci.UnitPrice * reci.Quantityv1 - reci.DiscountPrice AS [مبلغ کالا پس از کسر تخفیف], 
	reci.OtherCost AS اضافات, reci.RowCostPercent AS [درصد اضافات کالا], reci.RowCostPrice AS [مبلغ اضافات کالا], FromSerial AS [از سریال],
	CASE reci.VATOption WHEN 2 THEN N'دارد' ELSE N'ندارد' END AS [ارزش افزوده], reci.VATPrice AS [مبلغ VAT], ToSerial AS [تا سریال],
	reci.UnitPrice * reci.Quantityv1 - reci.DiscountPrice + reci.OtherCost + reci.RowCostPrice + reci.VATPrice AS [مبلغ کل کالا],
	reci.RadyabiNo AS ردیابی, reci.SefareshNo AS سفارش, reci.GReceiptStockItemID, reci.GReceiptStockID, Kala.GroupName AS [گروه کالا], reci.IsAward AS جایزه, 
    Kala.KalaDesc AS [شرح کالا], Kala.KalaDesc2 AS [شرح کالا 2], Kala.KalaDesc3 AS [شرح کالا 3], Kala.KalaDesc4 AS [شرح کالا 4], 
	Kala.barCode AS بارکد, Kala.code1 AS [کد کلاس], Kala.name1 AS [عنوان کلاس], Kala.code2 AS [کد سرگروه], Kala.name2 AS [عنوان سرگروه], 
    Kala.code3 AS [کد گروه], Kala.name3 AS [عنوان گروه], Kala.code4 AS [کد زیرگروه], Kala.name4 AS [عنوان زیرگروه], reci.SecUnitQuantity AS مقدار2, 
    Secu.SecUnitName AS [واحد 2], reci.Descript AS شرح, dbo.tblCoding.AccCode AS [کد حساب], dbo.tblCoding.AccName AS [عنوان حساب], 
	SDtl4.SubDetailCode AS [کد تفصیل], SDtl4.SubDetailName AS [عنوان تفصیل], SDtl5.SubDetailCode AS [کد سطح 5], SDtl5.SubDetailName AS [عنوان سطح 5], 
    Kala.SerialForce AS [سریال اجباری], SDtl6.SubDetailCode AS [کد سطح 6], SDtl6.SubDetailName AS [عنوان سطح 6], TD.C0001 AS [تکمیلی 1], 
    TD.C0002 AS [تکمیلی 2], TD.C0003 AS [تکمیلی 3], TD.C0004 AS [تکمیلی 4], TD.C0005 AS [تکمیلی 5], TD.C0006 AS [تکمیلی 6], TD.C0007 AS [تکمیلی 7], 
    TD.C0008 AS [تکمیلی 8], TD.C0009 AS [تکمیلی 9], TD.C0010 AS [تکمیلی 10], TD.C0011 AS [تکمیلی 11], TD.C0012 AS [تکمیلی 12], TD.C0013 AS [تکمیلی 13], 
    TD.C0014 AS [تکمیلی 14], TD.C0015 AS [تکمیلی 15], TD.C0016 AS [تکمیلی 16], TD.C0017 AS [تکمیلی 17], TD.C0018 AS [تکمیلی 18], TD.C0019 AS [تکمیلی 19], 
    TD.C0020 AS [تکمیلی 20], TD.C0021 AS [تکمیلی 21], TD.C0022 AS [تکمیلی 22], TD.C0023 AS [تکمیلی 23], TD.C0024 AS [تکمیلی 24], TD.C0025 AS [تکمیلی 25], 
    TD.C0026 AS [تکمیلی 26], Otfd.RowNo AS ردیف, Otfd.FreeScaleNo AS [شماره باسکول خالی], Otfd.FreeScaleWeith AS [وزن خالی], Otfd.FullScaleNo AS [شماره باسکول با بار], 
    Otfd.FullScaleWeith AS [وزن باسکول با بار], Otfd.FullScaleWeith - Otfd.FreeScaleWeith AS [وزن خالص], Otfd.OwnCompanyScale AS [باسکول شرکت], MM.MahmooleNo AS [شماره محموله], 
    Kala.FaniNo AS [شماره فنی], Kala.IranCode AS [ایران کد], Kala.PeygiriNo AS [شماره پیگیری], Kala.SCALE AS [وزن کالا], Kala.code5 AS [کد دسته], Kala.name5 AS [نام دسته], 
    Kala.code6 AS [کد زیردسته], Kala.name6 AS [نام زیردسته], reci.SaleRetReasonName AS [دلیل برگشت از فروش]
FROM  dbo.tblReceiptStockItem AS reci INNER JOIN
    dbo.tblInv AS Inv ON reci.GInvId = Inv.GInvID LEFT OUTER JOIN
    dbo.TakmilDetail AS TD ON reci.GReceiptStockItemID = TD.GOperID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS SDtl6 ON reci.GSubDetailID6 = SDtl6.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS SDtl5 ON reci.GSubDetailID5 = SDtl5.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS SDtl4 ON reci.GSubDetailID = SDtl4.GSubDetailID LEFT OUTER JOIN
    dbo.tblCoding ON reci.GAccID = dbo.tblCoding.GAccID LEFT OUTER JOIN
    dbo.tblSecondaryUnits AS Secu ON reci.GKalaSecUnitID = Secu.GSecUnitID LEFT OUTER JOIN
    dbo.View_KalaServiceWithGroup AS Kala ON reci.GKalaID = Kala.GKalaID LEFT OUTER JOIN
    dbo.TransfersDetail AS Otfd ON reci.GReceiptStockItemID = Otfd.GReceiptStockItemID LEFT OUTER JOIN
    dbo.MuPayMahmoole AS MM ON reci.GMuPayMahmooleID = MM.MuPayMahmooleID
WHERE  reci.GReceiptStockID = @GReceiptStockID
ORDER BY reci.ReceiptStockItemID";

            // Both query variants use only the receipt key parameter, so a single binding covers
            // either choice.
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = cmdText;
            sqlcmd.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);
            // The result is filled through the manager's ExecuteDataset, and a DataSet holds its
            // data apart from the connection, so closing afterwards leaves the returned tables
            // intact.
            DataSet ds = DorsanexConnectionManager.ExecuteDataset(sqlcmd);
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// Builds candidate credit lines (SanadradModel) for an item received against a GFOPay
        /// payment line. Each row carries the account, three sub-detail keys and a Credit amount
        /// scaled by the item's Quantityv1. The two SELECTs are combined with UNION ALL, so rows
        /// from both parts are returned, including identical ones.
        /// </summary>
        public static List<JalnovoAccModel.SanadradModel> SelectKharidKharejiSanadArtikle(ReceiptStockItemModel mdl,
                SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Each sub-detail level picks its key from that level's kind code on FOCostInfo. Kind
            // 2 takes FOKalaOrder's sub-detail, kind 3 takes Proferma's, and any other value, NULL
            // included, keeps FOCostInfo's own key for that level. All joins are inner, so a
            // payment with no matching shipment, order or Proferma row contributes no rows.
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // In the first part, costs recorded per goods through FOPayToKala give Credit =
            // UnitPrice × quantity. In the second part, each FOPay row on the payment line gives
            // ROUND(FOPayKala.UnitPrice × PayPrice / SumPaid, 0) × quantity, where SumPaid totals
            // PayPrice over all FOPay rows of that payment line. Example: 500 × 300 / 1200 = 125,
            // times quantity 4 gives 500. Rounding happens before the quantity multiply, and
            // ISNULL makes the divisor 1 when SumPaid is NULL.
            sqlcmd.CommandText = @"SELECT CASE dbo.FOCostInfo.SubDetailKindCode WHEN 2 THEN FOKalaOrder.GSubDetailID WHEN 3 THEN Proferma.GSubDetailID ELSE dbo.FOCostInfo.GSubDetailID END AS GSubDetailID, 
	CASE dbo.FOCostInfo.SubDetailKindCode5 WHEN 2 THEN FOKalaOrder.GSubDetailID WHEN 3 THEN Proferma.GSubDetailID ELSE dbo.FOCostInfo.GSubDetailID5 END AS GSubDetailID5, 
    CASE dbo.FOCostInfo.SubDetailKindCode6 WHEN 2 THEN FOKalaOrder.GSubDetailID WHEN 3 THEN Proferma.GSubDetailID ELSE dbo.FOCostInfo.GSubDetailID6 END AS GSubDetailID6,
	dbo.FOCostInfo.GAccID, FOPayToKala.UnitPrice * @Quantity AS Credit
FROM  dbo.FOPayToKala INNER JOIN dbo.FOPay ON dbo.FOPayToKala.GFOPayID = dbo.FOPay.GFOPayID INNER JOIN
    dbo.FOCostInfo ON dbo.FOPay.GFOCostInfoID = dbo.FOCostInfo.GFOCostInfoID INNER JOIN
    dbo.FOPayMahmoleh ON dbo.FOPay.FOPayMahmolehID = dbo.FOPayMahmoleh.FOPayMahmolehID INNER JOIN
    dbo.FOKalaOrder ON dbo.FOPayMahmoleh.GKalaOrderID = dbo.FOKalaOrder.GKalaOrderID INNER JOIN
    dbo.FOPayKala ON dbo.FOPayToKala.GFOPayKalaID = dbo.FOPayKala.GFOPayKalaID INNER JOIN
    dbo.Proferma ON dbo.FOKalaOrder.GProfermaID = dbo.Proferma.GProfermaID
WHERE dbo.FOPayKala.GFOPayKalaID = @GFOPayKalaID AND dbo.FOPayKala.GFOPayMahmolehID = @GFOPayMahmolehID AND dbo.FOPayKala.GKalaID = @GKalaID
UNION ALL
SELECT CASE dbo.FOCostInfo.SubDetailKindCode WHEN 2 THEN FOKalaOrder.GSubDetailID WHEN 3 THEN Proferma.GSubDetailID ELSE dbo.FOCostInfo.GSubDetailID END AS GSubDetailID, 
	CASE dbo.FOCostInfo.SubDetailKindCode5 WHEN 2 THEN FOKalaOrder.GSubDetailID WHEN 3 THEN Proferma.GSubDetailID ELSE dbo.FOCostInfo.GSubDetailID5 END AS GSubDetailID5, 
    CASE dbo.FOCostInfo.SubDetailKindCode6 WHEN 2 THEN FOKalaOrder.GSubDetailID WHEN 3 THEN Proferma.GSubDetailID ELSE dbo.FOCostInfo.GSubDetailID6 END AS GSubDetailID6,
	dbo.FOCostInfo.GAccID, ROUND(FOPayKala.UnitPrice * FOPay.PayPrice / ISNULL(SumPaid, 1), 0) * @Quantity AS Credit
FROM  dbo.FOPay INNER JOIN dbo.FOCostInfo ON dbo.FOPay.GFOCostInfoID = dbo.FOCostInfo.GFOCostInfoID INNER JOIN
    dbo.FOPayMahmoleh ON dbo.FOPay.FOPayMahmolehID = dbo.FOPayMahmoleh.FOPayMahmolehID INNER JOIN
    dbo.FOKalaOrder ON dbo.FOPayMahmoleh.GKalaOrderID = dbo.FOKalaOrder.GKalaOrderID INNER JOIN
    dbo.FOPayKala ON dbo.FOPay.GFOPayKalaID = dbo.FOPayKala.GFOPayKalaID INNER JOIN
    dbo.Proferma ON dbo.FOKalaOrder.GProfermaID = dbo.Proferma.GProfermaID OUTER APPLY
	(SELECT SUM(fpo.PayPrice) AS SumPaid 
	 FROM FOPay AS fpo 
	 WHERE fpo.GFOPayKalaID = FOPayKala.GFOPayKalaID) AS ppp
WHERE dbo.FOPayKala.GFOPayKalaID = @GFOPayKalaID AND dbo.FOPayKala.GFOPayMahmolehID = @GFOPayMahmolehID AND dbo.FOPayKala.GKalaID = @GKalaID";
            // All three keys filter FOPayKala in both parts of the union, so they must describe
            // the same payment line, shipment and goods for any row to match.
            sqlcmd.Parameters.AddWithValue("@GFOPayKalaID", mdl.GFOPayKalaID);
            sqlcmd.Parameters.AddWithValue("@GKalaID", mdl.GKalaID);
            sqlcmd.Parameters.AddWithValue("@GFOPayMahmolehID", mdl.GFOPayMahmolehID);
            // @Quantity multiplies every Credit, so a zero quantity gives rows with zero credit
            // rather than no rows.
            sqlcmd.Parameters.AddWithValue("@Quantity", mdl.Quantityv1);
            // Named parameters are bound before execution, and all four are used in both halves of
            // the query.
            IDataReader iDataReader = sqlcmd.ExecuteReader();
            List<JalnovoAccModel.SanadradModel> lst = new List<JalnovoAccModel.SanadradModel>();
            while (iDataReader.Read())
            {
                JalnovoAccModel.SanadradModel m = new JalnovoAccModel.SanadradModel();
                // NULL columns leave the SanadradModel properties at their defaults, and Credit is
                // parsed from its text form like the decimals in ConvertDataRowToObject.
                if (iDataReader["GAccID"] != DBNull.Value)
                    m.GAccID = new Guid(iDataReader["GAccID"].ToString());
                if (iDataReader["GSubDetailID"] != DBNull.Value)
                    m.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
                if (iDataReader["GSubDetailID5"] != DBNull.Value)
                    m.GSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString());
                if (iDataReader["GSubDetailID6"] != DBNull.Value)
                    m.GSubDetailID6 = new Guid(iDataReader["GSubDetailID6"].ToString());
                if (iDataReader["Credit"] != DBNull.Value)
                    m.Credit = decimal.Parse(iDataReader["Credit"].ToString());
                lst.Add(m);
            }
            // The reader is closed before the connection is handed back, in the same order as
            // SelectByGReceiptStockID.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return lst;
        }

        /// <summary>
        /// Same shape and output as SelectKharidKharejiSanadArtikle, but built over the MuPay
        /// tables and MuOrder, with the model's GMuPay keys as filters.
        /// </summary>
        public static List<JalnovoAccModel.SanadradModel> SelectKharidDakheliSanadArtikle(ReceiptStockItemModel mdl,
                SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Only kind code 2 switches a sub-detail level, taking MuOrder's key, and any other
            // value keeps FOCostInfo's key for that level. There is no Proferma join. Credit is
            // MuPayToKala unit price × quantity in the first part, and ROUND(MuPayKala.UnitPrice ×
            // MuPay.PayPrice / SumPaid, 0) × quantity in the second part, with SumPaid taken over
            // every MuPay row of the same GMuPayKalaID. Example: 800 × 150 / 600 = 200, times
            // quantity 2 gives 400.
            sqlcmd.CommandText = @"SELECT CASE dbo.FOCostInfo.SubDetailKindCode WHEN 2 THEN MuOrder.GSubDetailID ELSE dbo.FOCostInfo.GSubDetailID END AS GSubDetailID, 
	CASE dbo.FOCostInfo.SubDetailKindCode5 WHEN 2 THEN MuOrder.GSubDetailID ELSE dbo.FOCostInfo.GSubDetailID5 END AS GSubDetailID5, 
    CASE dbo.FOCostInfo.SubDetailKindCode6 WHEN 2 THEN MuOrder.GSubDetailID ELSE dbo.FOCostInfo.GSubDetailID6 END AS GSubDetailID6,
	dbo.FOCostInfo.GAccID, MuPayToKala.UnitPrice * @Quantity AS Credit
FROM  dbo.MuPayToKala INNER JOIN dbo.MuPay ON dbo.MuPayToKala.GMuPayID = dbo.MuPay.GMuPayID INNER JOIN
    dbo.FOCostInfo ON dbo.MuPay.GFOCostInfoID = dbo.FOCostInfo.GFOCostInfoID INNER JOIN
    dbo.MuPayMahmoole ON dbo.MuPay.MuPayMahmooleID = dbo.MuPayMahmoole.MuPayMahmooleID INNER JOIN
    dbo.MuOrder ON dbo.MuPayMahmoole.GMuOrderID = dbo.MuOrder.GMuOrderID INNER JOIN
    dbo.MuPayKala ON dbo.MuPayToKala.GMuPayKalaID = dbo.MuPayKala.GMuPayKalaID
WHERE dbo.MuPayKala.GMuPayKalaID = @GMuPayKalaID AND dbo.MuPayKala.GMuPayMahmooleID = @GMuPayMahmooleID AND dbo.MuPayKala.GKalaID = @GKalaID
UNION ALL
SELECT CASE dbo.FOCostInfo.SubDetailKindCode WHEN 2 THEN MuOrder.GSubDetailID ELSE dbo.FOCostInfo.GSubDetailID END AS GSubDetailID, 
	CASE dbo.FOCostInfo.SubDetailKindCode5 WHEN 2 THEN MuOrder.GSubDetailID ELSE dbo.FOCostInfo.GSubDetailID5 END AS GSubDetailID5, 
    CASE dbo.FOCostInfo.SubDetailKindCode6 WHEN 2 THEN MuOrder.GSubDetailID ELSE dbo.FOCostInfo.GSubDetailID6 END AS GSubDetailID6,
	dbo.FOCostInfo.GAccID, ROUND(MuPayKala.UnitPrice * MuPay.PayPrice / ISNULL(SumPaid, 1), 0) * @Quantity AS Credit
FROM  dbo.MuPay INNER JOIN dbo.FOCostInfo ON dbo.MuPay.GFOCostInfoID = dbo.FOCostInfo.GFOCostInfoID INNER JOIN
    dbo.MuPayMahmoole ON dbo.MuPay.MuPayMahmooleID = dbo.MuPayMahmoole.MuPayMahmooleID INNER JOIN
    dbo.MuOrder ON dbo.MuPayMahmoole.GMuOrderID = dbo.MuOrder.GMuOrderID INNER JOIN
    dbo.MuPayKala ON dbo.MuPay.GMuPayKalaID = dbo.MuPayKala.GMuPayKalaID OUTER APPLY
	(SELECT SUM(fpo.PayPrice) AS SumPaid 
	 FROM MuPay AS fpo 
	 WHERE fpo.GMuPayKalaID = MuPayKala.GMuPayKalaID) AS ppp
WHERE dbo.MuPayKala.GMuPayKalaID = @GMuPayKalaID AND dbo.MuPayKala.GMuPayMahmooleID = @GMuPayMahmooleID AND dbo.MuPayKala.GKalaID = @GKalaID";
            // The three keys come from the model as stored by Insert and must refer to the same
            // MuPayKala row in both parts of the union.
            sqlcmd.Parameters.AddWithValue("@GMuPayKalaID", mdl.GMuPayKalaID);
            sqlcmd.Parameters.AddWithValue("@GKalaID", mdl.GKalaID);
            sqlcmd.Parameters.AddWithValue("@GMuPayMahmooleID", mdl.GMuPayMahmooleID);
            // Quantityv1 scales every Credit row, exactly as in the other SanadArtikle method.
            sqlcmd.Parameters.AddWithValue("@Quantity", mdl.Quantityv1);
            IDataReader iDataReader = sqlcmd.ExecuteReader();
            List<JalnovoAccModel.SanadradModel> lst = new List<JalnovoAccModel.SanadradModel>();
            // Each result row becomes one SanadradModel, converted the same way as in
            // SelectKharidKharejiSanadArtikle.
            while (iDataReader.Read())
            {
                JalnovoAccModel.SanadradModel m = new JalnovoAccModel.SanadradModel();
                if (iDataReader["GAccID"] != DBNull.Value)
                    m.GAccID = new Guid(iDataReader["GAccID"].ToString());
                if (iDataReader["GSubDetailID"] != DBNull.Value)
                    m.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
                if (iDataReader["GSubDetailID5"] != DBNull.Value)
                    m.GSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString());
                if (iDataReader["GSubDetailID6"] != DBNull.Value)
                    m.GSubDetailID6 = new Guid(iDataReader["GSubDetailID6"].ToString());
                if (iDataReader["Credit"] != DBNull.Value)
                    m.Credit = decimal.Parse(iDataReader["Credit"].ToString());
                lst.Add(m);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return lst;
        }

        /// <summary>
        /// Sums the line totals of one receipt in SQL, using the same formula as the priced print
        /// query. A line where any term is NULL has a NULL total, and SUM skips it.
        /// </summary>
        public static decimal GetTotalPrice(Guid GReceiptStockID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = @"SELECT SUM(UnitPrice * Quantityv1 - DiscountPrice + RowCostPrice + VATPrice + OtherCost) AS SumPP FROM tblReceiptStockItem
WHERE GReceiptStockID = @GReceiptStockID";
            // Clears any parameters already on the command before binding the receipt key, so only
            // @GReceiptStockID is sent.
            sqlcmd.Parameters.Clear();
            sqlcmd.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);
            // SUM always produces one row, so the scalar is DBNull when the receipt has no lines
            // or every line total is NULL.
            object obj = sqlcmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            // The result starts at zero and changes only when a value came back.
            decimal res = default(decimal);
            // Prefixing "0" lets an empty text parse. DBNull.ToString gives "", so the parse sees
            // "0" and returns 0. A sum such as 3220.00 becomes "03220.00", which still parses to
            // 3220.00.
            if (obj != null)
                res = decimal.Parse("0" + obj.ToString());
            return res;
        }
    }
}
