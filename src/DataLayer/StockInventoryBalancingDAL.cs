/*
 * Moves stock inventory balancing records between SQL Server and StockInventoryBalancingModel
 * objects, and writes the stock, serial and accounting rows that belong to each record. Every
 * method takes an optional connection, transaction and database name and gets its command from
 * DorsanexConnectionManager.ConfigureCommand. After its last command it hands the connection and
 * the caller's transaction to CloseConnection. Reads go through View_StockInventoryBalancing and
 * are mapped by ConvertDataRowToObject, so Select and SelectAll must keep the column list that
 * mapper reads. UpdateSanadKalaRecord and UpdateSanadRecord chain several commands, and
 * UpdateSanadRecord ends by calling UpdateSanadFields to store the identifiers it produced on the
 * balancing row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;
using DORSANEX.CommonLibrary;
using JalnovoAccData;

namespace Inventory.Data
{
    /// <summary>
    /// Holds only static methods and no fields, so each call stands alone. Any grouping of calls
    /// into one unit of work comes only from the SqlConnection and SqlTransaction the caller passes
    /// to each of them.
    /// </summary>
    public sealed class StockInventoryBalancingDAL
    {

        #region Private Methods
        /// <summary>
        /// Builds one model from the reader's current row, so the caller must already have called
        /// Read and got true. Every column named here must be in the result set, which is why
        /// Select and SelectAll share the same column list. Nullable Guid, DateTime, decimal and
        /// bool columns are checked against DBNull and otherwise left at the model's defaults. Text
        /// columns go through ToString, which yields an empty string for DBNull.
        /// </summary>
        private static StockInventoryBalancingModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            StockInventoryBalancingModel sad = new StockInventoryBalancingModel();

         
            sad.StockInventoryBalancingNo = iDataReader["StockInventoryBalancingNo"].ToString();
            // Typed values are read by turning the column into text and parsing it back. The text
            // ToString produces must therefore be accepted by DateTime.Parse, decimal.Parse,
            // bool.Parse or the Guid constructor.
            if (iDataReader["DateRegister"] != DBNull.Value)
                sad.DateRegister = DateTime.Parse(iDataReader["DateRegister"].ToString());
            if (iDataReader["Amount"] != DBNull.Value)
                sad.Amount = decimal.Parse(iDataReader["Amount"].ToString());
            if (iDataReader["Price"] != DBNull.Value)
                sad.Price = decimal.Parse(iDataReader["Price"].ToString());
            sad.Description = iDataReader["Description"].ToString();
            sad.RadyabiNo = iDataReader["RadyabiNo"].ToString();
            sad.SefareshNo = iDataReader["SefareshNo"].ToString();
            if (iDataReader["GCompanyID"] != DBNull.Value)
                sad.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GStockInventoryBalancingID"] != DBNull.Value)
                sad.GStockInventoryBalancingID = new Guid(iDataReader["GStockInventoryBalancingID"].ToString());
            if (iDataReader["GInvID"] != DBNull.Value)
                sad.GInvID = new Guid(iDataReader["GInvID"].ToString());
            sad.InvName = iDataReader["InvName"].ToString();
            if (iDataReader["GKalaID"] != DBNull.Value)
                sad.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            sad.KalaNo = iDataReader["KalaNo"].ToString();
            sad.KalaName = iDataReader["KalaName"].ToString();
            sad.Vahed1 = iDataReader["Vahed1"].ToString();
            sad.SanadNo = iDataReader["SanadNo"].ToString();
            if (iDataReader["GSanadID"] != DBNull.Value)
                sad.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
            if (iDataReader["GSanadKalaID"] != DBNull.Value)
                sad.GSanadKalaID = new Guid(iDataReader["GSanadKalaID"].ToString());
            if (iDataReader["IsFromInd"] != DBNull.Value)
                sad.IsFromInd = bool.Parse(iDataReader["IsFromInd"].ToString());
            // The type code has no DBNull check, so this column must never be NULL: DBNull gives
            // an empty string, and byte.Parse throws on it, as it does for values outside 0 to
            // 255. The reader column StockInventoryBalancingTypeCode feeds the model property
            // InventoryBalancingTypeCode, which UpdateSanadKalaRecord compares with 1.
            sad.InventoryBalancingTypeCode = byte.Parse(iDataReader["StockInventoryBalancingTypeCode"].ToString());
            sad.StockInventoryBalancingTypeTitle = iDataReader["StockInventoryBalancingTypeTitle"].ToString();
        

            // The debit and credit blocks have the same shape: the Moin id and account code and
            // name, then the plain, 5 and 6 Tafzil ids, each with its code column.
            if (iDataReader["GDebitMoinId"] != DBNull.Value)
                sad.GDebitMoinId = new Guid(iDataReader["GDebitMoinId"].ToString());
            sad.DebitAccCode = iDataReader["DebitAccCode"].ToString();
            sad.DebitAccName = iDataReader["DebitAccName"].ToString();

            if (iDataReader["GDebitTafzilId"] != DBNull.Value)
                sad.GDebitTafzilId = new Guid(iDataReader["GDebitTafzilId"].ToString());
            sad.DebitSubDetailCode = iDataReader["DebitSubDetailCode"].ToString();


            if (iDataReader["GDebitTafzil5Id"] != DBNull.Value)
                sad.GDebitTafzil5Id = new Guid(iDataReader["GDebitTafzil5Id"].ToString());
            // The reader columns end in the digit (DebitSubDetailCode5), while the model
            // properties put it in the middle (DebitSubDetail5Code). Keep both spellings in step
            // when renaming.
            sad.DebitSubDetail5Code = iDataReader["DebitSubDetailCode5"].ToString();


            if (iDataReader["GDebitTafzil6Id"] != DBNull.Value)
                sad.GDebitTafzil6Id = new Guid(iDataReader["GDebitTafzil6Id"].ToString());
            sad.DebitSubDetail6Code = iDataReader["DebitSubDetailCode6"].ToString();



            if (iDataReader["GCreditMoinId"] != DBNull.Value)
                sad.GCreditMoinId = new Guid(iDataReader["GCreditMoinId"].ToString());
            sad.CreditAccCode = iDataReader["CreditAccCode"].ToString();
            sad.CreditAccName = iDataReader["CreditAccName"].ToString();

            if (iDataReader["GCreditTafzilId"] != DBNull.Value)
                sad.GCreditTafzilId = new Guid(iDataReader["GCreditTafzilId"].ToString());
            sad.CreditSubDetailCode = iDataReader["CreditSubDetailCode"].ToString();
            if (iDataReader["GCreditTafzil5Id"] != DBNull.Value)
                sad.GCreditTafzil5Id = new Guid(iDataReader["GCreditTafzil5Id"].ToString());
            sad.CreditSubDetail5Code = iDataReader["CreditSubDetailCode5"].ToString();
            if (iDataReader["GCreditTafzil6Id"] != DBNull.Value)
                sad.GCreditTafzil6Id = new Guid(iDataReader["GCreditTafzil6Id"].ToString());
            sad.CreditSubDetail6Code = iDataReader["CreditSubDetailCode6"].ToString();

            // For the second unit, GKalaSecUnitID and SecUnitQuantity stay at their defaults when
            // NULL, and SecUnitName becomes an empty string.
            if (iDataReader["GKalaSecUnitID"] != DBNull.Value)
                sad.GKalaSecUnitID = new Guid(iDataReader["GKalaSecUnitID"].ToString());
            if (iDataReader["SecUnitQuantity"] != DBNull.Value)
                sad.SecUnitQuantity = decimal.Parse(iDataReader["SecUnitQuantity"].ToString());
            sad.SecUnitName = iDataReader["SecUnitName"].ToString();

            if (iDataReader["SerialForce"] != DBNull.Value)
                sad.SerialForce = bool.Parse(iDataReader["SerialForce"].ToString());
            sad.CreatedName = iDataReader["CreatedName"].ToString();
            sad.SanadOkName = iDataReader["SanadOkName"].ToString();
            return sad;
        }
        #endregion Private Methods

        #region Public Methods
        /// <summary>
        /// Adds one balancing row through usp_StockInventoryBalancingInsert and returns the id the
        /// row was stored under, which is the first parameter, GStockInventoryBalancingID. The link
        /// ids (company, inventory, Kala, Sanad, SanadKala, debit and credit Moin and Tafzil,
        /// second unit) are sent as NULL when they equal Guid.Empty. Strings, numbers, the date,
        /// the type code and the flag are sent as given.
        /// </summary>
        public static Guid Insert(Guid GStockInventoryBalancingID, string stockInventoryBalancingNo, DateTime dateRegister, decimal amount, decimal price, string description, string radyabiNo, string sefareshNo, Guid gCompanyID, Guid gStockInventoryBalancingID, Guid gInvID, Guid gKalaID, Guid gSanadID, Guid gSanadKalaID,
            byte InventoryBalancingTypeCode, Guid gDebitMoinId, Guid gDebitTafzilId, Guid gDebitTafzil5Id, Guid gDebitTafzil6Id, Guid gCreditMoinId, Guid gCreditTafzilId, Guid gCreditTafzil5Id, Guid gCreditTafzil6Id, Guid GkalaSecUnitID, decimal SecUnitQuantity, bool IsFromInd, string CreatedName,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StockInventoryBalancingInsert";
            cmd.CommandType = CommandType.StoredProcedure;


            // Generating the id here lets the caller get it back without reading a result set. A
            // call with Guid.Empty stores and returns a fresh Guid, while a call with an existing
            // Guid stores and returns that same value.
            if (GStockInventoryBalancingID == default(Guid))
                GStockInventoryBalancingID = Guid.NewGuid();

            cmd.Parameters.AddWithValue("@GStockInventoryBalancingID", GStockInventoryBalancingID);
            cmd.Parameters.AddWithValue("@StockInventoryBalancingNo", stockInventoryBalancingNo);
            cmd.Parameters.AddWithValue("@DateRegister", dateRegister);
            cmd.Parameters.AddWithValue("@Amount", amount);
            cmd.Parameters.AddWithValue("@Price", price);
            cmd.Parameters.AddWithValue("@Description", description);
            cmd.Parameters.AddWithValue("@RadyabiNo", radyabiNo);
            cmd.Parameters.AddWithValue("@SefareshNo", sefareshNo);
            // default(Guid) marks an absent link and is sent as DBNull, so the column stores NULL.
            // The same mapping repeats for each link id below.
            if (gCompanyID == default(Guid))
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gInvID == default(Guid))
                cmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvID", gInvID);
            if (gKalaID == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaID", gKalaID);
            if (gSanadID == default(Guid))
                cmd.Parameters.AddWithValue("@GSanadID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSanadID", gSanadID);
            if (gSanadKalaID == default(Guid))
                cmd.Parameters.AddWithValue("@GSanadKalaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSanadKalaID", gSanadKalaID);

            // The type code is sent unchecked. UpdateSanadKalaRecord later treats 1 as the Sadere
            // case and every other value as the Varedeh case.
            cmd.Parameters.AddWithValue("@InventoryBalancingTypeCode", InventoryBalancingTypeCode);
            if (gDebitMoinId == default(Guid))
                cmd.Parameters.AddWithValue("@GDebitMoinId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GDebitMoinId", gDebitMoinId);
            if (gDebitTafzilId == default(Guid))
                cmd.Parameters.AddWithValue("@GDebitTafzilId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GDebitTafzilId", gDebitTafzilId);
            if (gDebitTafzil5Id == default(Guid))
                cmd.Parameters.AddWithValue("@GDebitTafzil5Id", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GDebitTafzil5Id", gDebitTafzil5Id);
            if (gDebitTafzil6Id == default(Guid))
                cmd.Parameters.AddWithValue("@GDebitTafzil6Id", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GDebitTafzil6Id", gDebitTafzil6Id);

            if (gCreditMoinId == default(Guid))
                cmd.Parameters.AddWithValue("@GCreditMoinId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCreditMoinId", gCreditMoinId);
            if (gCreditTafzilId == default(Guid))
                cmd.Parameters.AddWithValue("@GCreditTafzilId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCreditTafzilId", gCreditTafzilId);
            if (gCreditTafzil5Id == default(Guid))
                cmd.Parameters.AddWithValue("@GCreditTafzil5Id", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCreditTafzil5Id", gCreditTafzil5Id);
            if (gCreditTafzil6Id == default(Guid))
                cmd.Parameters.AddWithValue("@GCreditTafzil6Id", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCreditTafzil6Id", gCreditTafzil6Id);

            if (GkalaSecUnitID == default(Guid))
                cmd.Parameters.AddWithValue("@GkalaSecUnitID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GkalaSecUnitID", GkalaSecUnitID);

            // SecUnitQuantity is sent even when GkalaSecUnitID went out as NULL.
            cmd.Parameters.AddWithValue("@SecUnitQuantity", SecUnitQuantity);
            cmd.Parameters.AddWithValue("@IsFromInd", IsFromInd);
            cmd.Parameters.AddWithValue("@CreatedName", CreatedName);



            // The affected-row count is discarded, so the caller learns of a failed write only
            // through an exception.
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return GStockInventoryBalancingID;
        }

        /// <summary>
        /// Loads one balancing record by id from View_StockInventoryBalancing and returns null when
        /// no row matches. Only the first row read is mapped.
        /// </summary>
        public static StockInventoryBalancingModel Select(Guid gStockInventoryBalancingID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The select list has every column ConvertDataRowToObject reads, plus some it does
            // not, such as the sub-detail names, FaniNo and InvCode. A column added to the mapper
            // must be added here and in SelectAll.
            cmd.CommandText = @"SELECT inv.StockInventoryBalancingNo, inv.DateRegister, inv.Amount, inv.Price, inv.Description, inv.RadyabiNo, inv.SefareshNo, inv.GCompanyID, 
    inv.GStockInventoryBalancingID, inv.GInvID, inv.GKalaID, inv.GSanadID, inv.GSanadKalaID, inv.GDebitMoinId, 
	inv.GDebitTafzilId, inv.GDebitTafzil5Id, inv.GDebitTafzil6Id, inv.GCreditMoinId, inv.GCreditTafzilId, inv.GCreditTafzil5Id, inv.GCreditTafzil6Id, 
	inv.KalaNo, inv.KalaName, inv.vahed1, inv.FaniNo, inv.InvCode, inv.InvName, inv.DebitAccCode, inv.DebitAccName, inv.DebitSubDetailCode, 
	inv.DebitSubDetailName, inv.DebitSubDetailCode5, inv.DebitSubDetailName5, inv.DebitSubDetailCode6, inv.DebitSubDetailName6, inv.CreditAccCode, 
	inv.CreditAccName, inv.CreditSubDetailCode, inv.CreditSubDetailName, inv.CreditSubDetailCode5, inv.CreditSubDetailName5, inv.CreditSubDetailCode6, 
	inv.CreditSubDetailName6,  inv.SerialForce, inv.StockInventoryBalancingTypeTitle, inv.StockInventoryBalancingTypeCode, inv.GKalaSecUnitID, 
	inv.SecUnitQuantity, inv.SecUnitName, IsFromInd, inv.IsFromInd, inv.CreatedName, inv.SanadNo, inv.SanadOkName
FROM dbo.View_StockInventoryBalancing AS inv 
WHERE GStockInventoryBalancingID = @GStockInventoryBalancingID";

            cmd.Parameters.AddWithValue("@GStockInventoryBalancingID", gStockInventoryBalancingID);
            IDataReader reader = cmd.ExecuteReader();


            StockInventoryBalancingModel sad = null;

            // Read returns false on an empty result, which leaves sad as null for the caller to
            // check.
            if (reader.Read())
                sad = ConvertDataRowToObject(reader);
            // The reader is closed before the connection is handed to CloseConnection, so the
            // connection is no longer tied to an open reader.
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);


            return sad;
        }



        /// <summary>
        /// Runs usp_StockInventoryBalancingSelectByGKalaIDTop for one Kala id and returns the first
        /// column of the first row as a raw object. ExecuteScalar gives null when no row comes back
        /// and DBNull when that value is NULL, so callers test for both. Guid.Empty is sent as
        /// NULL, like the link ids in Insert.
        /// </summary>
        public static System.Object SelectByGKalaIDTop(Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_StockInventoryBalancingSelectByGKalaIDTop";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gKalaID == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaID", gKalaID);

            System.Object obj = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return obj;
        }

        /// <summary>
        /// Same shape as SelectByGKalaIDTop, keyed by inventory id through
        /// usp_StockInventoryBalancingSelectByGInvIDTop. The result is returned unconverted and is
        /// null when there is no row.
        /// </summary>
        public static System.Object SelectByGInvIDTop(Guid gInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_StockInventoryBalancingSelectByGInvIDTop";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gInvID == default(Guid))
                cmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvID", gInvID);

            System.Object obj = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return obj;
        }

        /// <summary>
        /// Lists the balancing records visible to one user in a date range, highest
        /// StockInventoryBalancingNo first. Visibility comes from the inner join on InvUser: a
        /// record appears once for each InvUser row that links the user's GuCode to the record's
        /// inventory, and not at all when there is none. Returns an empty list, never null, when
        /// nothing matches.
        /// </summary>
        public static List<StockInventoryBalancingModel> SelectAll(Guid gUCode, string FromDate, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // DateRegister is passed through dbo.DateMDToSHD2 and compared with the FromDate and
            // ToDate strings, so both bounds must be in the form that function returns. BETWEEN
            // includes both ends, so a record whose converted date equals ToDate is listed.
            cmd.CommandText = @"SELECT inv.StockInventoryBalancingNo, inv.DateRegister, inv.Amount, inv.Price, inv.Description, inv.RadyabiNo, inv.SefareshNo, inv.GCompanyID, 
    inv.GStockInventoryBalancingID, inv.GInvID, inv.GKalaID, inv.GSanadID, inv.GSanadKalaID, inv.GDebitMoinId, inv.GDebitTafzilId, 
	inv.GDebitTafzil5Id, inv.GDebitTafzil6Id, inv.GCreditMoinId, inv.GCreditTafzilId, inv.GCreditTafzil5Id, inv.GCreditTafzil6Id, 
	inv.KalaNo, inv.KalaName, inv.vahed1, inv.FaniNo, inv.InvCode, inv.InvName, inv.DebitAccCode, inv.DebitAccName, inv.DebitSubDetailCode, 
	inv.DebitSubDetailName, inv.DebitSubDetailCode5, inv.DebitSubDetailName5, inv.DebitSubDetailCode6, inv.DebitSubDetailName6, inv.CreditAccCode, 
	inv.CreditAccName, inv.CreditSubDetailCode, inv.CreditSubDetailName, inv.CreditSubDetailCode5, inv.CreditSubDetailName5, inv.CreditSubDetailCode6, 
	inv.CreditSubDetailName6,  inv.SerialForce, inv.StockInventoryBalancingTypeTitle, inv.StockInventoryBalancingTypeCode, inv.GKalaSecUnitID, 
	inv.SecUnitQuantity, inv.SecUnitName, IsFromInd, inv.IsFromInd, inv.CreatedName, inv.SanadNo, inv.SanadOkName
FROM dbo.View_StockInventoryBalancing AS inv INNER JOIN 
	dbo.InvUser ON inv.GInvID = dbo.InvUser.GInvID
WHERE dbo.InvUser.GuCode = @GuCode AND dbo.DateMDToSHD2(inv.DateRegister) BETWEEN @FromDate AND @ToDate
ORDER BY inv.StockInventoryBalancingNo DESC";
            cmd.Parameters.AddWithValue("@GuCode", gUCode);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);


            IDataReader reader = cmd.ExecuteReader();


            List<StockInventoryBalancingModel> lstSanad = new List<StockInventoryBalancingModel>();

            // Rows are mapped in reader order, so the list keeps the query's ORDER BY.
            while (reader.Read())
                lstSanad.Add(ConvertDataRowToObject(reader));
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return lstSanad;
        }


        /// <summary>
        /// Rewrites an existing row through usp_StockInventoryBalancingUpdate, identified by
        /// gStockInventoryBalancingID. Unlike Insert, no id is generated: an empty id is sent as
        /// NULL, like the link ids. The method takes no IsFromInd value, so that flag is not among
        /// the parameters it sends.
        /// </summary>
        public static void Update(string stockInventoryBalancingNo, DateTime dateRegister, decimal amount, decimal price, string description, string radyabiNo, string sefareshNo, Guid gCompanyID, Guid gStockInventoryBalancingID, Guid gInvID, Guid gKalaID, Guid gSanadID, Guid gSanadKalaID,
            byte InventoryBalancingTypeCode, Guid gDebitMoinId, Guid gDebitTafzilId, Guid gDebitTafzil5Id, Guid gDebitTafzil6Id, Guid gCreditMoinId, Guid gCreditTafzilId, Guid gCreditTafzil5Id, Guid gCreditTafzil6Id, Guid GkalaSecUnitID, decimal SecUnitQuantity, string CreatedName,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StockInventoryBalancingUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@StockInventoryBalancingNo", stockInventoryBalancingNo);
            cmd.Parameters.AddWithValue("@DateRegister", dateRegister);
            cmd.Parameters.AddWithValue("@Amount", amount);
            cmd.Parameters.AddWithValue("@Price", price);
            cmd.Parameters.AddWithValue("@Description", description);
            cmd.Parameters.AddWithValue("@RadyabiNo", radyabiNo);
            cmd.Parameters.AddWithValue("@SefareshNo", sefareshNo);
            if (gCompanyID == default(Guid))
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gStockInventoryBalancingID == default(Guid))
                cmd.Parameters.AddWithValue("@GStockInventoryBalancingID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GStockInventoryBalancingID", gStockInventoryBalancingID);
            if (gInvID == default(Guid))
                cmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvID", gInvID);
            if (gKalaID == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaID", gKalaID);
            if (gSanadID == default(Guid))
                cmd.Parameters.AddWithValue("@GSanadID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSanadID", gSanadID);
            if (gSanadKalaID == default(Guid))
                cmd.Parameters.AddWithValue("@GSanadKalaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSanadKalaID", gSanadKalaID);

            cmd.Parameters.AddWithValue("@InventoryBalancingTypeCode", InventoryBalancingTypeCode);
            if (gDebitMoinId == default(Guid))
                cmd.Parameters.AddWithValue("@GDebitMoinId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GDebitMoinId", gDebitMoinId);
            if (gDebitTafzilId == default(Guid))
                cmd.Parameters.AddWithValue("@GDebitTafzilId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GDebitTafzilId", gDebitTafzilId);
            if (gDebitTafzil5Id == default(Guid))
                cmd.Parameters.AddWithValue("@GDebitTafzil5Id", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GDebitTafzil5Id", gDebitTafzil5Id);
            if (gDebitTafzil6Id == default(Guid))
                cmd.Parameters.AddWithValue("@GDebitTafzil6Id", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GDebitTafzil6Id", gDebitTafzil6Id);

            if (gCreditMoinId == default(Guid))
                cmd.Parameters.AddWithValue("@GCreditMoinId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCreditMoinId", gCreditMoinId);
            if (gCreditTafzilId == default(Guid))
                cmd.Parameters.AddWithValue("@GCreditTafzilId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCreditTafzilId", gCreditTafzilId);
            if (gCreditTafzil5Id == default(Guid))
                cmd.Parameters.AddWithValue("@GCreditTafzil5Id", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCreditTafzil5Id", gCreditTafzil5Id);
            if (gCreditTafzil6Id == default(Guid))
                cmd.Parameters.AddWithValue("@GCreditTafzil6Id", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCreditTafzil6Id", gCreditTafzil6Id);

            if (GkalaSecUnitID == default(Guid))
                cmd.Parameters.AddWithValue("@GkalaSecUnitID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GkalaSecUnitID", GkalaSecUnitID);

            cmd.Parameters.AddWithValue("@SecUnitQuantity", SecUnitQuantity);
            cmd.Parameters.AddWithValue("@CreatedName", CreatedName);



            // Nothing is returned, so a failed update shows only as an exception.
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Removes a record through usp_StockInventoryBalancingDelete. The id is sent as given,
        /// with no mapping of Guid.Empty to NULL, and this method runs no serial or Sanad commands
        /// of its own.
        /// </summary>
        public static void Delete(Guid gStockInventoryBalancingID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StockInventoryBalancingDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GStockInventoryBalancingID", gStockInventoryBalancingID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        /// <summary>
        /// Proposes the next StockInventoryBalancingNo as the largest existing number plus one,
        /// padded with zeros to six characters. If the highest number is 41, the result is
        /// "000042". On an empty table MAX gives NULL, ISNULL turns it into 0, and the result is
        /// "000001". A seven-digit maximum such as 1234567 gives "1234568", because PadLeft never
        /// truncates.
        /// </summary>
        public static string SelectNewCode(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The CAST to BIGINT makes MAX numeric rather than textual, so "000100" counts as
            // higher than "000099". It also means every stored number must convert to BIGINT, or
            // the query fails. The whole table is scanned, with no company or user filter.
            cmd.CommandText = @"SELECT ISNULL(MAX(CAST(StockInventoryBalancingNo AS BIGINT)), 0) + 1 FROM StockInventoryBalancing";

            // The BIGINT result's ToString gives plain digits, which PadLeft then fills with
            // leading zeros.
            var newCode = cmd.ExecuteScalar().ToString().PadLeft(6, '0');

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return newCode;
        }

        public static Guid UpdateSanadKalaRecord(StockInventoryBalancingModel StockInventoryBalancing, int kind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "stp_SanadKalaBalancing";
            cmd.CommandType = CommandType.StoredProcedure;

            // A new id is made on every call, so two calls for the same record send two different
            // ids.
            System.Guid Id = System.Guid.NewGuid();

            cmd.Parameters.AddWithValue("@GSanadKalaID", Id);
            cmd.Parameters.AddWithValue("@GOperID", StockInventoryBalancing.GStockInventoryBalancingID);
            cmd.Parameters.AddWithValue("@Kind", kind);
            // The same 136 goes to the serial rows below and to the Sanad header in
            // UpdateSanadRecord, and the serial delete calls look up rows by it, so these values
            // must stay equal.
            cmd.Parameters.AddWithValue("@OperKind", 136);
            // Unit price is the total price divided by the quantity, with zero quantity guarded.
            // Price 500 and Amount 4 give 125, while Price 500 and Amount 0 give 500 instead of a
            // division by zero.
            cmd.Parameters.AddWithValue("@UnitPrice", (StockInventoryBalancing.Amount == decimal.Zero) ? StockInventoryBalancing.Price : StockInventoryBalancing.Price / StockInventoryBalancing.Amount);
            cmd.Parameters.AddWithValue("@TotalPrice", StockInventoryBalancing.Price);
            cmd.Parameters.AddWithValue("@GKalaID", StockInventoryBalancing.GKalaID);
            cmd.Parameters.AddWithValue("@GInvID", StockInventoryBalancing.GInvID);
            // Both the date and the financial year come from ShamsiDateRegister. Its first four
            // characters must be digits, because int.Parse turns them into @FinancialYear and
            // throws otherwise.
            cmd.Parameters.AddWithValue("@Date", StockInventoryBalancing.ShamsiDateRegister);
            cmd.Parameters.AddWithValue("@OtherCost", 0);
            cmd.Parameters.AddWithValue("@FinancialYear", int.Parse(StockInventoryBalancing.ShamsiDateRegister.Substring(0, 4)));
            cmd.Parameters.AddWithValue("@RadyabiNo", StockInventoryBalancing.RadyabiNo);
            cmd.Parameters.AddWithValue("@SefareshNo", StockInventoryBalancing.SefareshNo);
            // The second-unit id is sent as given, so Guid.Empty reaches the procedure as an empty
            // Guid, not as NULL as in Insert.
            cmd.Parameters.AddWithValue("@GKalaSecUnitID", StockInventoryBalancing.GKalaSecUnitID);

            cmd.Parameters.AddWithValue("@IsAward", false);
            // Type code 1 puts the quantities in the Sadere pair and every other code puts them in
            // the Varedeh pair; the opposite side is always 0. With Amount 10 and SecUnitQuantity
            // 2, code 1 sends Varedeh 0, Sadere 10, SecunitVarede 0 and SecunitSadere 2. Code 0 or
            // 2 sends Varedeh 10 and SecunitVarede 2 instead.
            if (StockInventoryBalancing.InventoryBalancingTypeCode == 1)
            {
                cmd.Parameters.AddWithValue("@Varedeh", 0);
                cmd.Parameters.AddWithValue("@Sadere", StockInventoryBalancing.Amount);

                cmd.Parameters.AddWithValue("@SecunitVarede", 0);
                cmd.Parameters.AddWithValue("@SecunitSadere", StockInventoryBalancing.SecUnitQuantity);
            }
            else
            {
                cmd.Parameters.AddWithValue("@Varedeh", StockInventoryBalancing.Amount);
                cmd.Parameters.AddWithValue("@Sadere", 0);

                cmd.Parameters.AddWithValue("@SecunitVarede", StockInventoryBalancing.SecUnitQuantity);
                cmd.Parameters.AddWithValue("@SecunitSadere", 0);
            }


            // The movement row is written before any serial call. For both to succeed or fail
            // together, the caller must pass a transaction.
            cmd.ExecuteNonQuery();

            // Each serial is stamped with this record's date, kind 136, Kala id and record id. The
            // objects in LstSerials are changed in place and the same instances go into lstSerial,
            // so the caller's list also sees the new values.
            List<KalaSerialModel> lstSerial = new List<KalaSerialModel>();
            foreach (KalaSerialModel ks in StockInventoryBalancing.LstSerials)
            {
                ks.SerialDate = StockInventoryBalancing.ShamsiDateRegister;
                ks.OperKind = (byte)136;
                ks.GKalaID = StockInventoryBalancing.GKalaID;
                ks.GOperID = StockInventoryBalancing.GStockInventoryBalancingID;
                lstSerial.Add(ks);
            }
            // Both delete calls run before both insert calls. All four are keyed by the record id
            // and kind 136 and get the caller's sqlcon and sqlTran rather than this command's
            // connection. An empty LstSerials still runs the two deletes.
            KalaSerialDAL.DeleteByOperation(StockInventoryBalancing.GStockInventoryBalancingID, 136, sqlcon, sqlTran, DatabaseName);
            SerialDAL.DeleteByOperation(StockInventoryBalancing.GStockInventoryBalancingID, 136, sqlcon, sqlTran, DatabaseName);
            KalaSerialDAL.Insert(lstSerial, 136, StockInventoryBalancing.GStockInventoryBalancingID, sqlcon, sqlTran, DatabaseName);
            SerialDAL.InsertByKalaSerial(lstSerial, 136, StockInventoryBalancing.GStockInventoryBalancingID, sqlcon, sqlTran, DatabaseName);

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Id;
        }

        public static void UpdateSanadRecord(StockInventoryBalancingModel _StockInventoryBalancing, Guid gUCode, int year, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {


            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Old lines are removed first, keyed by the GSanadID the model holds on entry, before
            // that field is overwritten below.
            cmd.CommandText = "DELETE FROM tblSanadrad WHERE GSanadID = @GSanadID ";
            cmd.Parameters.AddWithValue("@GSanadID", _StockInventoryBalancing.GSanadID);
            cmd.ExecuteNonQuery();

            // Clearing drops the @GSanadID added for the DELETE, so the reused command carries
            // only the parameters added after this point.
            cmd.Parameters.Clear();

            cmd.CommandText = "usp_SanadUpdate";
            // The DELETE has already run, so switching the reused command to a stored procedure
            // here affects only usp_SanadUpdate.
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GSanadID", _StockInventoryBalancing.GSanadID);
            // SanadNo and Status go out as the text "0". OperID is NULL, and the header is linked
            // to the record through GOperID instead.
            cmd.Parameters.AddWithValue("@SanadNo", "0");
            cmd.Parameters.AddWithValue("@SanadDate", _StockInventoryBalancing.ShamsiDateRegister);
            cmd.Parameters.AddWithValue("@SanadDesc", _StockInventoryBalancing.Description);
            cmd.Parameters.AddWithValue("@OperKind", 136);
            cmd.Parameters.AddWithValue("@OperID", DBNull.Value);
            cmd.Parameters.AddWithValue("@GOperID", _StockInventoryBalancing.GStockInventoryBalancingID);
            cmd.Parameters.AddWithValue("@Status", "0");
            cmd.Parameters.AddWithValue("@CreatedBy", gUCode);
            // The created, last-updated and ok dates each come from their own DateTime.Now read,
            // converted by AHelper.ToShamsi.
            cmd.Parameters.AddWithValue("@CreatedDate", AHelper.ToShamsi(DateTime.Now));
            cmd.Parameters.AddWithValue("@LastUpdatedBy", gUCode);
            cmd.Parameters.AddWithValue("@LastUpdatedDate", AHelper.ToShamsi(DateTime.Now));
            cmd.Parameters.AddWithValue("@OkBy", gUCode);
            cmd.Parameters.AddWithValue("@OkDate", AHelper.ToShamsi(DateTime.Now));
            cmd.Parameters.AddWithValue("@FinancialYear", year);
            cmd.Parameters.AddWithValue("@GCompanyID", _StockInventoryBalancing.GCompanyID);
            // ExecuteScalar must return a value whose text is a Guid; a null result or any other
            // text throws here, before any line is added. The returned id overwrites GSanadID, so
            // the lines below and UpdateSanadFields use it.
            _StockInventoryBalancing.GSanadID = new Guid(cmd.ExecuteScalar().ToString());

            // حسابها و تفصيلي هاي بدهكار
            SqlCommand cmd2 = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd2.CommandText = "stp_tblSanadrad";
            cmd2.CommandType = CommandType.StoredProcedure;
            cmd2.Parameters.AddWithValue("@GSanadID", _StockInventoryBalancing.GSanadID);
            cmd2.Parameters.AddWithValue("@GAccID", _StockInventoryBalancing.GDebitMoinId);
            // The debit line and the credit line below both carry the full Price, so the document
            // balances. Price 750 gives one line with debit 750 and credit 0 and one line with
            // debit 0 and credit 750.
            cmd2.Parameters.AddWithValue("@Debit", _StockInventoryBalancing.Price);
            cmd2.Parameters.AddWithValue("@Credit", 0);
            cmd2.Parameters.AddWithValue("@AccKind", 0);
            cmd2.Parameters.AddWithValue("@SerialId", 0);
            // Both line descriptions are a fixed text prefix followed by the model's KalaName.
            cmd2.Parameters.AddWithValue("@Description", "تعدیل موجودی کالای " + _StockInventoryBalancing.KalaName.ToString());
            // Tafzil ids are sent as given, so empty Guids reach the procedure as empty Guids
            // rather than NULL.
            cmd2.Parameters.AddWithValue("@GSubDetailID", _StockInventoryBalancing.GDebitTafzilId);
            cmd2.Parameters.AddWithValue("@GSubDetailID5", _StockInventoryBalancing.GDebitTafzil5Id);
            cmd2.Parameters.AddWithValue("@GSubDetailID6", _StockInventoryBalancing.GDebitTafzil6Id);
            // The currency fields are fixed: an empty Guid, a price of 0 and a rate of 0.
            cmd2.Parameters.AddWithValue("@GCurrencyTypeID", new Guid());
            cmd2.Parameters.AddWithValue("@CurrencyPrice", 0);
            cmd2.Parameters.AddWithValue("@CurrencyRate", 0);
            cmd2.Parameters.AddWithValue("@GCompanyID", _StockInventoryBalancing.GCompanyID);
            cmd2.ExecuteNonQuery();

            // حسابها و تفصيلي هاي بستدكار
            SqlCommand cmd3 = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd3.CommandText = "stp_tblSanadrad";
            cmd3.CommandType = CommandType.StoredProcedure;
            cmd3.Parameters.AddWithValue("@GSanadID", _StockInventoryBalancing.GSanadID);
            // Same procedure as the debit line, using the credit Moin and Tafzil ids and with the
            // debit and credit amounts swapped.
            cmd3.Parameters.AddWithValue("@GAccID", _StockInventoryBalancing.GCreditMoinId);
            cmd3.Parameters.AddWithValue("@Debit", 0);
            cmd3.Parameters.AddWithValue("@Credit", _StockInventoryBalancing.Price);
            cmd3.Parameters.AddWithValue("@AccKind", 0);
            cmd3.Parameters.AddWithValue("@SerialId", 0);
            cmd3.Parameters.AddWithValue("@Description", "تعدیل موجودی کالای " + _StockInventoryBalancing.KalaName.ToString());
            cmd3.Parameters.AddWithValue("@GSubDetailID", _StockInventoryBalancing.GCreditTafzilId);
            cmd3.Parameters.AddWithValue("@GSubDetailID5", _StockInventoryBalancing.GCreditTafzil5Id);
            cmd3.Parameters.AddWithValue("@GSubDetailID6", _StockInventoryBalancing.GCreditTafzil6Id);
            cmd3.Parameters.AddWithValue("@GCurrencyTypeID", new Guid());
            cmd3.Parameters.AddWithValue("@CurrencyPrice", 0);
            cmd3.Parameters.AddWithValue("@CurrencyRate", 0);
            cmd3.Parameters.AddWithValue("@GCompanyID", _StockInventoryBalancing.GCompanyID);
            cmd3.ExecuteNonQuery();

            // Runs after both lines, so it stores the GSanadID returned above together with
            // whatever GSanadKalaID the model holds.
            UpdateSanadFields(_StockInventoryBalancing, sqlcon, sqlTran, DatabaseName);
            // All three commands are handed to CloseConnection at the end, each with the caller's
            // transaction.
            DorsanexConnectionManager.CloseConnection(cmd2.Connection, sqlTran);
            DorsanexConnectionManager.CloseConnection(cmd3.Connection, sqlTran);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        /// <summary>
        /// Writes the model's GSanadID and GSanadKalaID onto its balancing row, found by id. Both
        /// values are sent as given, so an empty Guid is stored as an empty Guid rather than NULL.
        /// When no row has that id, nothing changes and no error is raised.
        /// </summary>
        public static void UpdateSanadFields(StockInventoryBalancingModel StockInventoryBalancing, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "UPDATE StockInventoryBalancing SET GSanadID = @GSanadID, GSanadKalaID = @GSanadKalaID Where GStockInventoryBalancingID = @GStockInventoryBalancingID";
            cmd.Parameters.AddWithValue("@GStockInventoryBalancingID", StockInventoryBalancing.GStockInventoryBalancingID);
            cmd.Parameters.AddWithValue("@GSanadID", StockInventoryBalancing.GSanadID);
            cmd.Parameters.AddWithValue("@GSanadKalaID", StockInventoryBalancing.GSanadKalaID);
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }



        /// <summary>
        /// Reports whether any balancing row dated in the range has a Price of exactly 0. Dates are
        /// compared as in SelectAll, through dbo.DateMDToSHD2 and an inclusive BETWEEN, with no
        /// user or company filter.
        /// </summary>
        public static bool HaveZiroPrice(string FromDate, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // TOP 1 1 returns the constant 1 for the first matching row, and returns no row when
            // nothing matches.
            cmd.CommandText = @"SELECT TOP 1 1 FROM StockInventoryBalancing
WHERE dbo.DateMDToSHD2(DateRegister) BETWEEN @FromDate AND @ToDate AND Price = 0";

            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            object o = cmd.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            // ExecuteScalar gives null when no row matched, which yields false. A match returns 1,
            // whose text is "1", which yields true.
            if (o != null && o.ToString() == "1")
                return true;
            else
                return false;
        }
        #endregion Public Methods
    }
}
