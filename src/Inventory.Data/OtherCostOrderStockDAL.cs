/*
 * Reads and writes OtherCostOrderStock rows that share one GOrderStockId. Each public method gets
 * its command from DorsanexConnectionManager.ConfigureCommand, passing the optional connection,
 * transaction and database name. It then runs a stored procedure or an inline query, and finally
 * passes the command's connection and the same transaction to CloseConnection.
 * SelectByGOrderStockId feeds each reader row through ConvertDataRowToObject. SelectForPrint
 * returns a DataSet with display captions as its column names. The class keeps no state between
 * calls.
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
    /// Only static methods, so callers share no instance; any sharing of a connection or
    /// transaction across calls happens through the sqlcon and sqlTran arguments.
    /// </summary>
    public sealed class OtherCostOrderStockDAL
    {
        /// <summary>
        /// Sends one stored-procedure call per model, in list order, on a single reused command. An
        /// empty list runs nothing but still reaches CloseConnection. A null list throws at the
        /// foreach before any row is sent.
        /// </summary>
        public static void Insert(List<OtherCostOrderStockModel> LstOtherCostOrderStock, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_OtherCostOrderStockInsert";
            command.CommandType = CommandType.StoredProcedure;

            foreach (OtherCostOrderStockModel OtherCostOrderStock in LstOtherCostOrderStock)
            {
                // The command is reused across rows, so the previous row's parameters must be
                // dropped. Otherwise the second row would add a second set of the same parameter
                // names.
                command.Parameters.Clear();

                command.Parameters.AddWithValue("@TaxId", OtherCostOrderStock.TaxId);
                command.Parameters.AddWithValue("@Description", OtherCostOrderStock.Description);
                command.Parameters.AddWithValue("@Price", OtherCostOrderStock.Price);
                command.Parameters.AddWithValue("@VATPrice", OtherCostOrderStock.VATPrice);
                command.Parameters.AddWithValue("@GAttachFileId", OtherCostOrderStock.GAttachFileId);
                command.Parameters.AddWithValue("@GCompanyID", OtherCostOrderStock.GCompanyID);
                command.Parameters.AddWithValue("@GOrderStockId", OtherCostOrderStock.GOrderStockId);
                command.Parameters.AddWithValue("@OtherCostTypeCode", OtherCostOrderStock.OtherCostTypeCode);

                // The four _C ids form one group. SelectByGOrderStockId resolves them through
                // tblCoding and three joins to tblSubDetailGroup.
                command.Parameters.AddWithValue("@GMoinId_C", OtherCostOrderStock.GMoinId_C);
                command.Parameters.AddWithValue("@GTafzilId_C", OtherCostOrderStock.GTafzilId_C);
                command.Parameters.AddWithValue("@GTafzil5Id_C", OtherCostOrderStock.GTafzil5Id_C);
                command.Parameters.AddWithValue("@GTafzil6Id_C", OtherCostOrderStock.GTafzil6Id_C);

                command.Parameters.AddWithValue("@GOtherCostStockTypeID", OtherCostOrderStock.GOtherCostStockTypeID);
                command.Parameters.AddWithValue("@PardakhtTypeCode", OtherCostOrderStock.PardakhtTypeCode);

                // The _D ids mirror the _C group and are resolved by their own separate set of
                // joins in the select.
                command.Parameters.AddWithValue("@GMoinId_D", OtherCostOrderStock.GMoinId_D);
                command.Parameters.AddWithValue("@GTafzilId_D", OtherCostOrderStock.GTafzilId_D);
                command.Parameters.AddWithValue("@GTafzil5Id_D", OtherCostOrderStock.GTafzil5Id_D);
                command.Parameters.AddWithValue("@GTafzil6Id_D", OtherCostOrderStock.GTafzil6Id_D);

                // Each row runs as its own statement. If a later row fails, the earlier rows have
                // already been sent, and whether they stay depends on the transaction passed in.
                command.ExecuteNonQuery();
            }

            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Removes, through the stored procedure, the rows for one GOrderStockId. The affected-row
        /// count is not read, so a key with no rows completes silently.
        /// </summary>
        public static void DeleteByGOrderStockId(Guid GOrderStockId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_OtherCostOrderStockDelete";
            command.CommandType = CommandType.StoredProcedure;

            command.Parameters.AddWithValue("@GOrderStockId", GOrderStockId);

            command.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Returns every row for the GOrderStockId as models, or an empty list when none match. All
        /// joins are LEFT OUTER, so a row whose account or subsidiary ids have no match is still
        /// returned, with null code and name columns.
        /// </summary>
        public static List<OtherCostOrderStockModel> SelectByGOrderStockId(Guid GOrderStockId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Column aliases here must match the names ConvertDataRowToObject reads, such as
            // MoinCode_C or Tafzil6Code_D. Renaming one here without the other makes the reader
            // lookup throw. tblSubDetailGroup is joined six times, once for each of the three
            // subsidiary ids on each side.
            command.CommandText = @"SELECT OCST.Id, OCST.GId, OCST.GOrderStockId, OCST.[Description], OCST.Price, OCST.VATPrice, OCST.OtherCostTypeCode,
	OCST.GMoinId_C, OCST.GTafzilId_C, OCST.GTafzil5Id_C, OCST.GTafzil6Id_C, CODC.AccCode AS MoinCode_C, CODC.AccName AS AccName_C, 
	SDG.SubDetailCode AS TafzilCode_C, SDG.SubDetailName AS TafzilName_C, SDG5.SubDetailCode AS Tafzil5Code_C, SDG6.SubDetailCode AS Tafzil6Code_C,  
	OCST.GMoinId_D, OCST.GTafzilId_D, OCST.GTafzil5Id_D, OCST.GTafzil6Id_D, CODD.AccCode AS MoinCode_D, CODD.AccName AS AccName_D, 
	SDGD.SubDetailCode AS TafzilCode_D, SDGD.SubDetailName AS TafzilName_D, SDG5D.SubDetailCode AS Tafzil5Code_D, SDG6D.SubDetailCode AS Tafzil6Code_D,  
    OCST.GOtherCostStockTypeID, OCST.PardakhtTypeCode, OCSTT.OtherCostStockTypeCode, OCSTT.OtherCostStockTypeName, OCST.TaxId, OCST.GAttachFileId
FROM  dbo.OtherCostOrderStock AS OCST LEFT OUTER JOIN
    dbo.OtherCostStockType AS OCSTT ON OCST.GOtherCostStockTypeID = OCSTT.GOtherCostStockTypeID LEFT OUTER JOIN
    dbo.tblCoding         AS CODC ON OCST.GMoinId_C = CODC.GAccID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS SDG  ON OCST.GTafzilId_C = SDG.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS SDG5 ON OCST.GTafzil5Id_C = SDG5.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS SDG6 ON OCST.GTafzil6Id_C = SDG6.GSubDetailID LEFT OUTER JOIN
    dbo.tblCoding         AS CODD ON OCST.GMoinId_D = CODD.GAccID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS SDGD ON OCST.GTafzilId_D = SDGD.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS SDG5D ON OCST.GTafzil5Id_D = SDG5D.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS SDG6D ON OCST.GTafzil6Id_D = SDG6D.GSubDetailID
WHERE OCST.GOrderStockId = @GOrderStockId";
            command.Parameters.AddWithValue("@GOrderStockId", GOrderStockId);

            // The reader is drained completely and closed before CloseConnection runs, so the
            // connection is no longer busy with an open reader.
            IDataReader dataReader = command.ExecuteReader();
            List<OtherCostOrderStockModel> lstOtherCostOrderStock = new List<OtherCostOrderStockModel>();
            while (dataReader.Read())
                lstOtherCostOrderStock.Add(ConvertDataRowToObject(dataReader));
            dataReader.Close();

            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

            return lstOtherCostOrderStock;
        }

        /// <summary>
        /// Builds one model from the current reader row. Id, GOrderStockId, Price and VATPrice are
        /// parsed without a DBNull check, so those columns must never be null. Optional guid
        /// columns are checked first because DBNull.ToString() gives "", and new Guid("") would
        /// throw FormatException.
        /// </summary>
        private static OtherCostOrderStockModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            OtherCostOrderStockModel otherCostOrderStock = new OtherCostOrderStockModel();

            otherCostOrderStock.Id = long.Parse(iDataReader["Id"].ToString());
            if (iDataReader["GId"] != DBNull.Value)
                otherCostOrderStock.GId = new Guid(iDataReader["GId"].ToString());
            otherCostOrderStock.GOrderStockId = new Guid(iDataReader["GOrderStockId"].ToString());

            if (iDataReader["GMoinId_C"] != DBNull.Value)
                otherCostOrderStock.GMoinId_C = new Guid(iDataReader["GMoinId_C"].ToString());
            if (iDataReader["GTafzilId_C"] != DBNull.Value)
                otherCostOrderStock.GTafzilId_C = new Guid(iDataReader["GTafzilId_C"].ToString());
            if (iDataReader["GTafzil5Id_C"] != DBNull.Value)
                otherCostOrderStock.GTafzil5Id_C = new Guid(iDataReader["GTafzil5Id_C"].ToString());
            if (iDataReader["GTafzil6Id_C"] != DBNull.Value)
                otherCostOrderStock.GTafzil6Id_C = new Guid(iDataReader["GTafzil6Id_C"].ToString());

            otherCostOrderStock.Description = iDataReader["Description"].ToString();
            // Price and VATPrice make a round trip through text using the current culture for both
            // ToString and Parse. For example, a Price of 1500.25 becomes the string "1500.25" and
            // then 1500.25m again.
            otherCostOrderStock.Price = decimal.Parse(iDataReader["Price"].ToString());
            otherCostOrderStock.VATPrice = decimal.Parse(iDataReader["VATPrice"].ToString());
            // Text columns are copied without null checks. A null from an unmatched left join
            // becomes an empty string rather than null, because DBNull.ToString() returns "".
            otherCostOrderStock.MoinCode_C = iDataReader["MoinCode_C"].ToString();
            // The query aliases the account name as AccName_C, and that value is stored in
            // MoinName_C; the _D side does the same with AccName_D.
            otherCostOrderStock.MoinName_C = iDataReader["AccName_C"].ToString();
            otherCostOrderStock.TafzilCode_C = iDataReader["TafzilCode_C"].ToString();
            otherCostOrderStock.Tafzil5Code_C = iDataReader["Tafzil5Code_C"].ToString();
            otherCostOrderStock.Tafzil6Code_C = iDataReader["Tafzil6Code_C"].ToString();
            otherCostOrderStock.TafzilName_C = iDataReader["TafzilName_C"].ToString();

            if (iDataReader["GOtherCostStockTypeID"] != DBNull.Value)
                otherCostOrderStock.GOtherCostStockTypeID = new Guid(iDataReader["GOtherCostStockTypeID"].ToString());
            // The code columns are parsed with byte.Parse, so their values must lie in 0 to 255.
            // If the column is null, the model keeps its default value.
            if (iDataReader["PardakhtTypeCode"] != DBNull.Value)
                otherCostOrderStock.PardakhtTypeCode = byte.Parse(iDataReader["PardakhtTypeCode"].ToString());
            if (iDataReader["OtherCostTypeCode"] != DBNull.Value)
                otherCostOrderStock.OtherCostTypeCode = byte.Parse(iDataReader["OtherCostTypeCode"].ToString());
            // Only the type name is copied. OtherCostStockTypeCode is selected but is not read
            // into the model here.
            otherCostOrderStock.OtherCostStockTypeName = iDataReader["OtherCostStockTypeName"].ToString();

            otherCostOrderStock.TaxId = iDataReader["TaxId"].ToString();
            if (iDataReader["GAttachFileId"] != DBNull.Value)
                otherCostOrderStock.GAttachFileId = new Guid(iDataReader["GAttachFileId"].ToString());

            if (iDataReader["GMoinId_D"] != DBNull.Value)
                otherCostOrderStock.GMoinId_D = new Guid(iDataReader["GMoinId_D"].ToString());
            if (iDataReader["GTafzilId_D"] != DBNull.Value)
                otherCostOrderStock.GTafzilId_D = new Guid(iDataReader["GTafzilId_D"].ToString());
            if (iDataReader["GTafzil5Id_D"] != DBNull.Value)
                otherCostOrderStock.GTafzil5Id_D = new Guid(iDataReader["GTafzil5Id_D"].ToString());
            if (iDataReader["GTafzil6Id_D"] != DBNull.Value)
                otherCostOrderStock.GTafzil6Id_D = new Guid(iDataReader["GTafzil6Id_D"].ToString());
            otherCostOrderStock.MoinCode_D = iDataReader["MoinCode_D"].ToString();
            otherCostOrderStock.MoinName_D = iDataReader["AccName_D"].ToString();
            otherCostOrderStock.TafzilCode_D = iDataReader["TafzilCode_D"].ToString();
            otherCostOrderStock.Tafzil5Code_D = iDataReader["Tafzil5Code_D"].ToString();
            otherCostOrderStock.Tafzil6Code_D = iDataReader["Tafzil6Code_D"].ToString();
            otherCostOrderStock.TafzilName_D = iDataReader["TafzilName_D"].ToString();

            return otherCostOrderStock;
        }

        public static DataSet SelectForPrint(Guid GReceiptStockID, byte OtherCostTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Result columns carry Persian aliases, so the DataSet's column names serve as display
            // captions. Code that reads these columns by name must use those exact strings.
            command.CommandText = @"SELECT OC.Id, OC.GId, OC.GOrderStockId, OC.Description AS شرح, OC.Price AS مبلغ, OC.VATPrice AS [ارزش افزوده], Acc.AccCode AS [کد حساب],
    T.SubDetailCode AS [کد تفصیل], T.SubDetailName AS [نام تفصیل], T5.SubDetailCode AS [سطح 5], T6.SubDetailCode AS [سطح 6], Acc.AccName AS [عنوان حساب],
    OCT.OtherCostStockTypeName AS [نوع هزینه]
FROM dbo.OtherCostOrderStock AS OC LEFT OUTER JOIN dbo.OtherCostStockType AS OCT ON OC.GOtherCostStockTypeID = OCT.GOtherCostStockTypeID
    LEFT OUTER JOIN dbo.tblCoding AS Acc ON OC.GMoinId_C = Acc.GAccID LEFT OUTER JOIN dbo.tblSubDetailGroup AS T ON OC.GTafzilId_C = T.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS T5 ON OC.GTafzil5Id_C = T5.GSubDetailID LEFT OUTER JOIN dbo.tblSubDetailGroup AS T6 ON OC.GTafzil6Id_C = T6.GSubDetailID
WHERE OC.GOrderStockId = @GOrderStockId AND OC.OtherCostTypeCode = @OtherCostTypeCode";

            command.Parameters.AddWithValue("@GOrderStockId", GReceiptStockID);
            // OtherCostTypeCode is a byte, so the filter compares the stored code with a value
            // from 0 to 255. Rows whose code is null never match.
            command.Parameters.AddWithValue("@OtherCostTypeCode", OtherCostTypeCode);

            DataSet ds = DorsanexConnectionManager.ExecuteDataset(command);

            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

            return ds;
        }
    }
}
