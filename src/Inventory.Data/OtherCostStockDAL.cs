/*
 * Reads and writes the OtherCostStock rows tied to a receipt stock record, using ADO.NET
 * SqlCommand objects prepared by the shared connection manager. Each method takes an optional
 * connection, transaction and database name and passes them to ConfigureCommand. It runs one
 * command, then hands the connection and transaction to CloseConnection, so callers can run
 * several of these calls inside one transaction. Insert and DeleteByGRecieptStockId call stored
 * procedures. The three selects filter by receipt and OtherCostTypeCode and either map rows into
 * models through ConvertDataRowToObject or return raw DataSets for export and printing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Holds no state and every member is static, so calls share nothing except the connection and
    /// transaction a caller passes in.
    /// </summary>
    public sealed class OtherCostStockDAL
    {
        #region Public Methods
        /// <summary>
        /// Sends the model's fields as stored procedure parameters and returns the Guid the
        /// procedure yields as its scalar result.
        /// </summary>
        public static Guid Insert(OtherCostStockModel OtherCostStock, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_OtherCostStockInsert";
            command.CommandType = System.Data.CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@TaxId", OtherCostStock.TaxId);
            command.Parameters.AddWithValue("@Description", OtherCostStock.Description);
            command.Parameters.AddWithValue("@Price", OtherCostStock.Price);
            command.Parameters.AddWithValue("@VATPrice", OtherCostStock.VATPrice);
            command.Parameters.AddWithValue("@SupplierPayment", OtherCostStock.SupplierPayment);
            // A default, unset Guid is sent as DBNull so the column is stored as NULL. For
            // example, a model whose GAttachFileId was never assigned inserts NULL there. The same
            // check repeats for each optional Guid reference below.
            if (OtherCostStock.GAttachFileId == new Guid())
                command.Parameters.AddWithValue("@GAttachFileId", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GAttachFileId", OtherCostStock.GAttachFileId);
            if (OtherCostStock.GCompanyID == new Guid())
                command.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GCompanyID", OtherCostStock.GCompanyID);
            if (OtherCostStock.GRecieptStockId == new Guid())
                command.Parameters.AddWithValue("@GRecieptStockId", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GRecieptStockId", OtherCostStock.GRecieptStockId);
            command.Parameters.AddWithValue("@OtherCostTypeCode", OtherCostStock.OtherCostTypeCode);
            if (OtherCostStock.GMoinId == new Guid())
                command.Parameters.AddWithValue("@GMoinId", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GMoinId", OtherCostStock.GMoinId);
            if (OtherCostStock.GTafzilId == new Guid())
                command.Parameters.AddWithValue("@GTafzilId", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzilId", OtherCostStock.GTafzilId);
            if (OtherCostStock.GTafzil5Id == new Guid())
                command.Parameters.AddWithValue("@GTafzil5Id", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzil5Id", OtherCostStock.GTafzil5Id);
            if (OtherCostStock.GTafzil6Id == new Guid())
                command.Parameters.AddWithValue("@GTafzil6Id", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzil6Id", OtherCostStock.GTafzil6Id);
            if (OtherCostStock.GOtherCostStockTypeID == new Guid())
                command.Parameters.AddWithValue("@GOtherCostStockTypeID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GOtherCostStockTypeID", OtherCostStock.GOtherCostStockTypeID);
            command.Parameters.AddWithValue("@PardakhtTypeCode", OtherCostStock.PardakhtTypeCode);
            if (OtherCostStock.GCurrencyTypeID == new Guid())
                command.Parameters.AddWithValue("@GCurrencyTypeID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GCurrencyTypeID", OtherCostStock.GCurrencyTypeID);
            command.Parameters.AddWithValue("@CurrencyPrice", OtherCostStock.CurrencyPrice);
            command.Parameters.AddWithValue("@CurrencyRate", OtherCostStock.CurrencyRate);
            // The scalar is turned into text and then parsed, so the procedure must return a
            // Guid-formatted value. A NULL result becomes an empty string through
            // Convert.ToString, and the Guid constructor then throws a FormatException.
            Guid id = new Guid(Convert.ToString(command.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return id;
        }
        /// <summary>
        /// Passes only the receipt id to the procedure and discards the affected-row count. A
        /// receipt with no cost rows therefore looks the same to the caller as a delete that
        /// removed rows.
        /// </summary>
        public static void DeleteByGRecieptStockId(Guid GRecieptStockId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_OtherCostStockDeleteByGRecieptStockId";
            command.CommandType = System.Data.CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@GRecieptStockId", GRecieptStockId);
            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }
        /// <summary>
        /// Returns the cost rows of one receipt with the given OtherCostTypeCode, joined to
        /// account, detail-level, currency and cost-type lookups. Every join is LEFT OUTER, so a
        /// row whose lookup id is NULL or unmatched is still returned. The aliases MoinCode,
        /// TafzilCode, Tafzil5Code, Tafzil6Code and AccName are the names ConvertDataRowToObject
        /// reads, so renaming one here needs the same change there. No matches gives an empty list,
        /// not null.
        /// </summary>
        public static List<OtherCostStockModel> SelectByGRecieptStockId_OtherCostTypeCode(Guid GRecieptStockId, byte OtherCostTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText =
@"SELECT OCST.Id, OCST.GId, OCST.GRecieptStockId, OCST.GMoinId, OCST.GTafzilId, OCST.GTafzil5Id, OCST.GTafzil6Id, OCST.Description,
    OCST.Price, OCST.VATPrice, dbo.tblCoding.AccCode AS MoinCode, SDG5.SubDetailCode AS Tafzil5Code, SDG6.SubDetailCode AS Tafzil6Code, OCST.OtherCostTypeCode, 
    dbo.tblCoding.AccName, OCST.GOtherCostStockTypeID, OCST.PardakhtTypeCode, OCSTT.OtherCostStockTypeCode, OCSTT.OtherCostStockTypeName, OCST.GCurrencyTypeID, 
    OCST.CurrencyPrice, OCST.CurrencyRate, CT.CurrencyTypeName, CT.CurrencyTypeEName, SDG.SubDetailCode AS TafzilCode, SDG.SubDetailName AS TafzilName, 
    OCST.TaxId, OCST.GAttachFileId, OCST.SupplierPayment
FROM  dbo.OtherCostStock AS OCST LEFT OUTER JOIN
    dbo.CurrencyType AS CT ON OCST.GCurrencyTypeID = CT.GCurrencyTypeID LEFT OUTER JOIN
    dbo.OtherCostStockType AS OCSTT ON OCST.GOtherCostStockTypeID = OCSTT.GOtherCostStockTypeID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS SDG5 ON OCST.GTafzil5Id = SDG5.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS SDG6 ON OCST.GTafzil6Id = SDG6.GSubDetailID LEFT OUTER JOIN
    dbo.tblCoding ON OCST.GMoinId = dbo.tblCoding.GAccID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS SDG ON OCST.GTafzilId = SDG.GSubDetailID
WHERE  (OCST.GRecieptStockId = @GRecieptStockId) AND (OCST.OtherCostTypeCode = @OtherCostTypeCode)";
            command.Parameters.AddWithValue("@GRecieptStockId", GRecieptStockId);
            command.Parameters.AddWithValue("@OtherCostTypeCode", OtherCostTypeCode);
            IDataReader idr = command.ExecuteReader();
            List<OtherCostStockModel> items = new List<OtherCostStockModel>();
            while (idr.Read())
                items.Add(ConvertDataRowToObject(idr));
            // The reader is closed before CloseConnection because an open reader blocks further
            // commands on a connection without multiple active result sets.
            idr.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return items;
        }
        /// <summary>
        /// Builds an export DataSet for several receipts at once from a comma-separated id string.
        /// Each id is bound as its own parameter rather than placed into the SQL text. The INNER
        /// JOIN to tblReceiptStock leaves out cost rows whose receipt record is missing, unlike the
        /// other selects here.
        /// </summary>
        public static DataSet SelectByGRecieptStockIdForExcel(string GRecieptStockIds, byte OtherCostTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            List<string> idParams = new List<string>();
            foreach (string part in (GRecieptStockIds ?? string.Empty).Split(','))
            {
                Guid gid;
                // Trims spaces, then single quotes, then spaces again, so both a bare list and a
                // quoted list such as "'id1', 'id2'" parse. Any piece that is still not a Guid is
                // skipped without error, including the single empty piece produced from null or
                // empty input.
                if (Guid.TryParse(part.Trim().Trim('\'').Trim(), out gid))
                {
                    // Names come from the running count of accepted ids. In "bad, id1, id2", id1
                    // becomes @GRecieptStockId0 and id2 becomes @GRecieptStockId1. Names stay
                    // unique and line up one for one with idParams.
                    string paramName = "@GRecieptStockId" + idParams.Count;
                    command.Parameters.AddWithValue(paramName, gid);
                    idParams.Add(paramName);
                }
            }
            // With no valid ids the list falls back to NULL. The resulting IN (NULL) matches
            // nothing, so the query returns an empty table instead of failing on the invalid
            // syntax IN ().
            string idList = idParams.Count > 0 ? string.Join(", ", idParams) : "NULL";
            // Only parameter names are concatenated into this text. The Guid key columns are
            // returned alongside the non-English header aliases.
            command.CommandText =
@"SELECT  OCS.GRECIEPTSTOCKID, dbo.tblReceiptStock.ReceiptStockNo AS [شماره رسید], OCS.GMOINID, 
    dbo.tblCoding.AccCode AS [کد معین], dbo.tblCoding.AccName AS [نام حساب], OCS.GTAFZILID, tblSubDetailGroup_2.SubDetailCode AS [کد تفصیل], 
    tblSubDetailGroup_2.SubDetailName AS [عنوان تفصیل], OCS.GTAFZIL5ID, dbo.tblSubDetailGroup.SubDetailCode AS [کد سطح 5], 
    OCS.GTAFZIL6ID, tblSubDetailGroup_1.SubDetailCode AS [کد سطح 6], OCS.Description AS شرح, OCS.Price AS مبلغ, OCS.VATPrice AS [ارزش افزوده], 
    OCS.PardakhtTypeCode AS [کد نوع پرداخت], OCT.OtherCostStockTypeCode AS [کد نوع هزینه], OCT.OtherCostStockTypeName AS [عنوان نوع هزینه]
FROM  dbo.OtherCostStock AS OCS INNER JOIN
    dbo.tblReceiptStock ON OCS.GRecieptStockId = dbo.tblReceiptStock.GReceiptStockID LEFT OUTER JOIN
    dbo.OtherCostStockType AS OCT ON OCS.GOtherCostStockTypeID = OCT.GOtherCostStockTypeID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS tblSubDetailGroup_1 ON OCS.GTafzil6Id = tblSubDetailGroup_1.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup ON OCS.GTafzil5Id = dbo.tblSubDetailGroup.GSubDetailID LEFT OUTER JOIN
    dbo.tblCoding ON OCS.GMoinId = dbo.tblCoding.GAccID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS tblSubDetailGroup_2 ON OCS.GTafzilId = tblSubDetailGroup_2.GSubDetailID
WHERE (OCS.GRecieptStockId IN (" + idList + @")) AND (OCS.OtherCostTypeCode = @OtherCostTypeCode)";
            // Added after the text is set; SqlClient binds parameters by name, so the order of Add
            // calls does not matter.
            command.Parameters.AddWithValue("@OtherCostTypeCode", OtherCostTypeCode);
            DataSet ds = DorsanexConnectionManager.ExecuteDataset(command);
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return ds;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Maps the current reader row into a model by column name, so it only works on readers
        /// carrying the column set of SelectByGRecieptStockId_OtherCostTypeCode. Values go through
        /// ToString and a Parse call rather than typed getters.
        /// </summary>
        private static OtherCostStockModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            OtherCostStockModel model = new OtherCostStockModel();
            // Id and GRecieptStockId are read without a DBNull check, so those columns must be
            // non-null. DBNull.ToString() is an empty string, which makes long.Parse and the Guid
            // constructor throw.
            model.Id = long.Parse(iDataReader["Id"].ToString());
            if (iDataReader["GId"] != DBNull.Value)
                model.GId = new Guid(iDataReader["GId"].ToString());
            model.GRecieptStockId = new Guid(iDataReader["GRecieptStockId"].ToString());
            if (iDataReader["GMoinId"] != DBNull.Value)
                model.GMoinId = new Guid(iDataReader["GMoinId"].ToString());
            if (iDataReader["GTafzilId"] != DBNull.Value)
                model.GTafzilId = new Guid(iDataReader["GTafzilId"].ToString());
            if (iDataReader["GTafzil5Id"] != DBNull.Value)
                model.GTafzil5Id = new Guid(iDataReader["GTafzil5Id"].ToString());
            if (iDataReader["GTafzil6Id"] != DBNull.Value)
                model.GTafzil6Id = new Guid(iDataReader["GTafzil6Id"].ToString());
            // Text columns have no DBNull check. A NULL, such as TafzilName when no detail row
            // matched the LEFT JOIN, becomes an empty string.
            model.Description = iDataReader["Description"].ToString();
            // Price and VATPrice must be non-null, since the empty string from DBNull makes
            // decimal.Parse throw. ToString and Parse both use the current culture, so a value
            // like 1234.50 round-trips whatever the decimal separator is.
            model.Price = decimal.Parse(iDataReader["Price"].ToString());
            model.VATPrice = decimal.Parse(iDataReader["VATPrice"].ToString());
            model.MoinCode = iDataReader["MoinCode"].ToString();
            model.MoinName = iDataReader["AccName"].ToString();
            model.TafzilCode = iDataReader["TafzilCode"].ToString();
            model.Tafzil5Code = iDataReader["Tafzil5Code"].ToString();
            model.Tafzil6Code = iDataReader["Tafzil6Code"].ToString();
            model.TafzilName = iDataReader["TafzilName"].ToString();
            if (iDataReader["GOtherCostStockTypeID"] != DBNull.Value)
                model.GOtherCostStockTypeID = new Guid(iDataReader["GOtherCostStockTypeID"].ToString());
            // Nullable columns are only assigned when present. A NULL CurrencyRate, for example,
            // leaves the model's initial value in place.
            if (iDataReader["PardakhtTypeCode"] != DBNull.Value)
                model.PardakhtTypeCode = byte.Parse(iDataReader["PardakhtTypeCode"].ToString());
            if (iDataReader["GCurrencyTypeID"] != DBNull.Value)
                model.GCurrencyTypeID = new Guid(iDataReader["GCurrencyTypeID"].ToString());
            model.CurrencyTypeName = iDataReader["CurrencyTypeName"].ToString();
            if (iDataReader["CurrencyPrice"] != DBNull.Value)
                model.CurrencyPrice = decimal.Parse(iDataReader["CurrencyPrice"].ToString());
            if (iDataReader["CurrencyRate"] != DBNull.Value)
                model.CurrencyRate = decimal.Parse(iDataReader["CurrencyRate"].ToString());
            model.OtherCostStockTypeName = iDataReader["OtherCostStockTypeName"].ToString();
            model.TaxId = iDataReader["TaxId"].ToString();
            if (iDataReader["GAttachFileId"] != DBNull.Value)
                model.GAttachFileId = new Guid(iDataReader["GAttachFileId"].ToString());
            // bool.Parse accepts the "True" or "False" text that a boxed bool produces, which is
            // what SqlClient returns for a bit column.
            if (iDataReader["SupplierPayment"] != DBNull.Value)
                model.SupplierPayment = bool.Parse(iDataReader["SupplierPayment"].ToString());
            return model;
        }
        public static DataSet SelectForPrint(Guid GReceiptStockID, byte OtherCostTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText =
@"SELECT dbo.OtherCostStock.Id, dbo.OtherCostStock.GId, dbo.OtherCostStock.GRecieptStockId, dbo.OtherCostStock.Description AS شرح, 
    dbo.OtherCostStock.Price AS مبلغ, dbo.OtherCostStock.VATPrice AS [ارزش افزوده], dbo.tblCoding.AccCode AS [کد حساب], tblSubDetailGroup_2.SubDetailCode AS [کد تفصیل], 
    tblSubDetailGroup_2.SubDetailName AS [نام تفصیل], dbo.tblSubDetailGroup.SubDetailCode AS [سطح 5], tblSubDetailGroup_1.SubDetailCode AS [سطح 6], 
    dbo.tblCoding.AccName AS [عنوان حساب], dbo.OtherCostStockType.OtherCostStockTypeName AS [نوع هزینه], SupplierPayment AS [هزینه بعهده فروشنده]
FROM  dbo.OtherCostStock LEFT OUTER JOIN
    dbo.OtherCostStockType ON dbo.OtherCostStock.GOtherCostStockTypeID = dbo.OtherCostStockType.GOtherCostStockTypeID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS tblSubDetailGroup_1 ON dbo.OtherCostStock.GTafzil6Id = tblSubDetailGroup_1.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup ON dbo.OtherCostStock.GTafzil5Id = dbo.tblSubDetailGroup.GSubDetailID LEFT OUTER JOIN
    dbo.tblCoding ON dbo.OtherCostStock.GMoinId = dbo.tblCoding.GAccID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS tblSubDetailGroup_2 ON dbo.OtherCostStock.GTafzilId = tblSubDetailGroup_2.GSubDetailID
WHERE  (dbo.OtherCostStock.GRecieptStockId = @GRecieptStockId) AND (dbo.OtherCostStock.OtherCostTypeCode = @OtherCostTypeCode)";
            command.Parameters.AddWithValue("@GRecieptStockId", GReceiptStockID);
            command.Parameters.AddWithValue("@OtherCostTypeCode", OtherCostTypeCode);
            // ExecuteDataset receives the same command, so both parameters added above travel with
            // it.
            DataSet ds = DorsanexConnectionManager.ExecuteDataset(command);
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return ds;
        }
        #endregion

    }
}
