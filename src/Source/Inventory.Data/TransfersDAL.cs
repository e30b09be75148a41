/*
 * Moves transfer records between the Transfers table and TransfersModel objects, and builds two
 * read-only views that also draw on OrderTransfers. Every public method follows the same sequence:
 * get a command from DorsanexConnectionManager.ConfigureCommand with the optional connection,
 * transaction and database name, add parameters, execute, then call CloseConnection with the
 * caller's transaction. Select, SelectAll and SelectByGReceiptStockID all turn rows into models
 * through ConvertDataRowToObject, so their result sets must supply every column it reads.
 * SelectReport and SelectAll_Lov map their own columns instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Has only static members, so it holds no state between calls. Each call works only with the
    /// connection and transaction its parameters describe.
    /// </summary>
    public sealed class TransfersDAL
    {
        /// <summary>
        /// Maps the reader's current row into a new model. Callers must call Read first and get
        /// true. Naming a column the result set lacks makes the reader's indexer throw
        /// IndexOutOfRangeException.
        /// </summary>
        private static TransfersModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            TransfersModel objTransfers = new TransfersModel();

            // String columns skip the DBNull check because DBNull.ToString() returns an empty
            // string, so a NULL CarName becomes "" rather than null.
            objTransfers.CarName = iDataReader["CarName"].ToString();
            objTransfers.CarPelak = iDataReader["CarPelak"].ToString();
            objTransfers.GovahiNameNo = iDataReader["GovahiNameNo"].ToString();
            objTransfers.DriverName = iDataReader["DriverName"].ToString();
            objTransfers.CompanyCode = iDataReader["CompanyCode"].ToString();
            objTransfers.CompanyName = iDataReader["CompanyName"].ToString();
            objTransfers.BarnameNo = iDataReader["BarnameNo"].ToString();
            objTransfers.BarnameDate = iDataReader["BarnameDate"].ToString();

            // Numeric and Guid columns are checked for DBNull first, because Decimal.Parse("") and
            // new Guid("") throw. A NULL column leaves the model property at its initial value.
            if (iDataReader["Price"] != System.DBNull.Value)
                objTransfers.Price = Decimal.Parse(iDataReader["Price"].ToString());

            objTransfers.BeforBargeNo = iDataReader["BeforBargeNo"].ToString();
            objTransfers.AfterbargeNo = iDataReader["AfterbargeNo"].ToString();

            if (iDataReader["FreeScale"] != System.DBNull.Value)
                objTransfers.FreeScale = Decimal.Parse(iDataReader["FreeScale"].ToString());

            if (iDataReader["PoorScale"] != System.DBNull.Value)
                objTransfers.PoorScale = Decimal.Parse(iDataReader["PoorScale"].ToString());

            objTransfers.UnitName = iDataReader["UnitName"].ToString();

            // The id is rebuilt from the column's text form. A uniqueidentifier column gives a
            // string the Guid constructor accepts.
            if (iDataReader["GTransfersID"] != System.DBNull.Value)
                objTransfers.GTransfersID = new Guid(iDataReader["GTransfersID"].ToString());

            if (iDataReader["GCompanyID"] != System.DBNull.Value)
                objTransfers.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());

            if (iDataReader["GReceiptStockID"] != System.DBNull.Value)
                objTransfers.GReceiptStockID = new Guid(iDataReader["GReceiptStockID"].ToString());

            if (iDataReader["InvCostPrice"] != System.DBNull.Value)
                objTransfers.InvCostPrice = Decimal.Parse(iDataReader["InvCostPrice"].ToString());
            objTransfers.PardakhtType = iDataReader["PardakhtType"].ToString();
            objTransfers.DaryaftType = iDataReader["DaryaftType"].ToString();
            return objTransfers;
        }

        /// <summary>
        /// Adds one transfer through usp_TransfersInsert and returns the id that the procedure
        /// yields as its scalar result. GTransfersID on the model is not sent.
        /// </summary>
        public static Guid Insert(TransfersModel Transfers, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_TransfersInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GReceiptStockID", Transfers.GReceiptStockID);
            cmd.Parameters.AddWithValue("@InvCostPrice", Transfers.InvCostPrice);
            cmd.Parameters.AddWithValue("@DaryaftType", Transfers.DaryaftType);
            cmd.Parameters.AddWithValue("@PardakhtType", Transfers.PardakhtType);
            cmd.Parameters.AddWithValue("@CarName", Transfers.CarName);
            cmd.Parameters.AddWithValue("@CarPelak", Transfers.CarPelak);
            cmd.Parameters.AddWithValue("@GovahiNameNo", Transfers.GovahiNameNo);
            cmd.Parameters.AddWithValue("@DriverName", Transfers.DriverName);
            cmd.Parameters.AddWithValue("@CompanyCode", Transfers.CompanyCode);
            cmd.Parameters.AddWithValue("@CompanyName", Transfers.CompanyName);
            cmd.Parameters.AddWithValue("@BarnameNo", Transfers.BarnameNo);
            cmd.Parameters.AddWithValue("@BarnameDate", Transfers.BarnameDate);
            cmd.Parameters.AddWithValue("@Price", Transfers.Price);
            cmd.Parameters.AddWithValue("@BeforBargeNo", Transfers.BeforBargeNo);
            cmd.Parameters.AddWithValue("@AfterbargeNo", Transfers.AfterbargeNo);
            cmd.Parameters.AddWithValue("@FreeScale", Transfers.FreeScale);
            cmd.Parameters.AddWithValue("@PoorScale", Transfers.PoorScale);
            // UnitName is always sent as an empty string, whatever the model holds.
            cmd.Parameters.AddWithValue("@UnitName", "");
            // An empty GCompanyID is stored as NULL rather than as the all-zero Guid.
            // ConvertDataRowToObject reads that NULL back and leaves GCompanyID unassigned.
            if (Transfers.GCompanyID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", Transfers.GCompanyID);

            // If the procedure returns no row, ExecuteScalar gives null and Convert.ToString turns
            // it into "". The Guid constructor then throws FormatException, so the close below is
            // skipped.
            Guid id = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return id;
        }

        /// <summary>
        /// Returns the first row usp_TransfersSelect produces, or null when it produces none.
        /// </summary>
        public static TransfersModel Select(Guid gTransfersID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            TransfersModel objTransfers = null;

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_TransfersSelect";
            cmd.CommandType = CommandType.StoredProcedure;

            // Guid.Empty is passed to the procedure as NULL. What that NULL selects depends on the
            // procedure, and this method still keeps only the first row.
            if (gTransfersID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GTransfersID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTransfersID", gTransfersID);

            IDataReader iDataReader = cmd.ExecuteReader();

            // A single Read, so any extra rows are ignored. The reader is closed before
            // CloseConnection.
            if (iDataReader.Read())
                objTransfers = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return objTransfers;
        }

        /// <summary>
        /// Loads every row of usp_TransfersSelectAll into a list. If there are no rows, the list is
        /// empty, never null.
        /// </summary>
        public static List<TransfersModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_TransfersSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            List<TransfersModel> objTransferss = new List<TransfersModel>();

            IDataReader iDataReader = cmd.ExecuteReader();

            while (iDataReader.Read())
                objTransferss.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return objTransferss;
        }

        /// <summary>
        /// Rewrites the transfer whose GTransfersID is given. It uses the same parameter set as
        /// Insert plus the id, so UnitName is again overwritten with "" and an empty GCompanyID
        /// becomes NULL.
        /// </summary>
        public static void Update(TransfersModel Transfers, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_TransfersUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GReceiptStockID", Transfers.GReceiptStockID);
            cmd.Parameters.AddWithValue("@InvCostPrice", Transfers.InvCostPrice);
            cmd.Parameters.AddWithValue("@DaryaftType", Transfers.DaryaftType);
            cmd.Parameters.AddWithValue("@PardakhtType", Transfers.PardakhtType);
            cmd.Parameters.AddWithValue("@CarName", Transfers.CarName);
            cmd.Parameters.AddWithValue("@CarPelak", Transfers.CarPelak);
            cmd.Parameters.AddWithValue("@GovahiNameNo", Transfers.GovahiNameNo);
            cmd.Parameters.AddWithValue("@DriverName", Transfers.DriverName);
            cmd.Parameters.AddWithValue("@CompanyCode", Transfers.CompanyCode);
            cmd.Parameters.AddWithValue("@CompanyName", Transfers.CompanyName);
            cmd.Parameters.AddWithValue("@BarnameNo", Transfers.BarnameNo);
            cmd.Parameters.AddWithValue("@BarnameDate", Transfers.BarnameDate);
            cmd.Parameters.AddWithValue("@Price", Transfers.Price);
            cmd.Parameters.AddWithValue("@BeforBargeNo", Transfers.BeforBargeNo);
            cmd.Parameters.AddWithValue("@AfterbargeNo", Transfers.AfterbargeNo);
            cmd.Parameters.AddWithValue("@FreeScale", Transfers.FreeScale);
            cmd.Parameters.AddWithValue("@PoorScale", Transfers.PoorScale);
            cmd.Parameters.AddWithValue("@UnitName", "");
            // Unlike in Select, an empty id is passed as it stands, not as NULL.
            cmd.Parameters.AddWithValue("@GTransfersID", Transfers.GTransfersID);
            if (Transfers.GCompanyID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", Transfers.GCompanyID);

            // No affected-row count is checked, so an id that matches nothing passes without any
            // signal.
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Runs usp_TransfersDelete for the given id. The method returns nothing and gives no sign
        /// of whether a row was removed.
        /// </summary>
        public static void Delete(Guid gTransfersID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_TransfersDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GTransfersID", gTransfersID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Finds the transfer tied to a receipt with a plain text query instead of a stored
        /// procedure. Only the first matching row is returned, and the result is null if there is
        /// none.
        /// </summary>
        public static TransfersModel SelectByGReceiptStockID(Guid GReceiptStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            TransfersModel objTransfers = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // SELECT * must keep returning every column ConvertDataRowToObject reads. Dropping any
            // of them from dbo.Transfers would make the mapping throw.
            cmd.CommandText = @"SELECT * FROM dbo.Transfers WHERE GReceiptStockID = @GReceiptStockID";
            cmd.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);

            IDataReader iDataReader = cmd.ExecuteReader();
            if (iDataReader.Read())
                objTransfers = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return objTransfers;
        }

        /// <summary>
        /// Builds a flat, report-ready table of transfers and their item lines over a date range.
        /// It can be filtered by operation kind codes and by one counterparty. Columns come back
        /// under display captions rather than field names.
        /// </summary>
        public static DataSet SelectReport(string FromDate, string ToDate, string OperKinds, Guid GCustID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            List<string> operKindParams = new List<string>();
            // OperKinds is a comma-separated list. Each entry is trimmed of spaces and single
            // quotes and kept only if it parses as an int. Each parsed entry gets its own
            // parameter. Example: "133, '134'" yields @OperKind0=133 and @OperKind1=134, giving IN
            // (@OperKind0, @OperKind1). An entry such as "abc" is skipped.
            foreach (string operKind in (OperKinds ?? "").Split(','))
            {
                int kind;
                if (int.TryParse(operKind.Trim(' ', '\''), out kind))
                {
                    string paramName = "@OperKind" + operKindParams.Count;
                    operKindParams.Add(paramName);
                    cmd.Parameters.AddWithValue(paramName, kind);
                }
            }
            // When nothing parses, including for null or empty OperKinds, the clause becomes IN
            // (NULL). That is never true in SQL, so the report returns no rows instead of all
            // rows. Only generated parameter names enter the SQL text.
            string operKindList = operKindParams.Count == 0 ? "NULL" : string.Join(", ", operKindParams);
            // The derived table stacks two sources with UNION ALL. OrderTransfers rows joined to
            // their order stock are tagged 134, and Transfers rows joined to their receipt are
            // tagged 133. The inner joins to inventory and counterparty drop any transfer whose
            // header lacks them. The left joins keep transfers without detail lines, leaving item
            // columns NULL. In the receipt branch, ISNULL prefers the inventory on the receipt
            // item line over the one on the receipt header. Rows are ordered by date, then
            // transfer, then line.
            cmd.CommandText = @"SELECT TransfersID, GOperID, OperKindCode, OperName AS [نوع عملیات], OperNo AS شماره, OperDate AS تاریخ, SubDetailCode AS [کد طرف حساب], SubDetailName AS [نام طرف حساب], 
    CarName AS [نوع ماشین], CarPelak AS [پلاک ماشین], GovahiNameNo AS [شماره گواهینامه], DriverName AS [نام راننده], CompanyCode AS [کد شرکت حمل], 
    CompanyName AS [نام شرکت حمل], BarnameNo AS [شماره بارنامه], BarnameDate AS [تاریخ بارنامه], Price AS [هزینه حمل], BeforBargeNo AS [شماره برگ باسكول قبل از بارگیری], 
    FreeScale AS [وزن کل بدون بار], AfterbargeNo AS [شماره برگ باسكول بعد از بارگیری], PoorScale AS [وزن کل بهمراه بار], PardakhtType AS [نحوه پرداخت], 
    InvCostPrice AS [هزینه انبارداری], DaryaftType AS [نحوه دریافت], RowNo AS [ردیف کالا], InvCode AS [کد انبار], InvName AS [نام انبار], KalaNo AS [کد کالا], 
    KalaName AS [نام کالا], vahed1 AS [واحد شمارش], FaniNo AS [شماره فنی], PeygiriNo AS [شماره پیگیری], Quantityv1 AS مقدار, SecUnitQuantity AS [مقدار 2],
	FreeScaleNo AS [شماره باسکول خالی], FreeScaleWeith AS [وزن خالی], FullScaleNo AS [شماره باسکول بار], FullScaleWeith AS [وزن بهمراه بار], OwnCompanyScale AS [باسکول شرکت],
    RadyabiNo AS [شماره ردیابی], SefareshNo AS [شماره سفارش]
FROM (	SELECT  134 AS OperKindCode, N'حواله انبار' AS OperName, Otf.GOrderTransfersID AS TransfersID, Otf.GOrderStockID AS GOperID, 
				OrderStockNo AS OperNo, OrderStockDate AS OperDate, Cust.SubDetailCode, Cust.SubDetailName, CarName, CarPelak, 
				GovahiNameNo, DriverName, CompanyCode, CompanyName, BarnameNo, BarnameDate, Price, BeforBargeNo, AfterbargeNo, FreeScale, 
				PoorScale, UnitName, PardakhtType, InvCostPrice, DaryaftType, otfd.RowNo, dbo.tblInv.InvCode, dbo.tblInv.InvName, 
				dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.vahed1, dbo.tblKala.FaniNo, dbo.tblKala.PeygiriNo, Ossi.Quantityv1, 
				otfd.FreeScaleNo, otfd.FreeScaleWeith, otfd.FullScaleNo, otfd.FullScaleWeith, otfd.OwnCompanyScale, Cust.GSubDetailID, 
                Ossi.SecUnitQuantity, Ossi.RadyabiNo, Ossi.SefareshNo
		FROM dbo.OrderTransfers AS Otf INNER JOIN tblOrderStock AS Oss ON Otf.GOrderStockID = Oss.GOrderStockID INNER JOIN
			dbo.tblInv ON dbo.tblInv.GInvID = Oss.GInvId INNER JOIN 
			dbo.tblSubDetailGroup AS Cust ON Oss.GTafzilID = Cust.GSubDetailID LEFT OUTER JOIN
			dbo.OrderTransfersDetail AS otfd ON Otf.GOrderTransfersID = otfd.GOrderTransfersID LEFT OUTER JOIN
			dbo.tblOrderStockItems AS Ossi ON Ossi.GOrderStockItemsID = otfd.GOrderStockItemsID LEFT OUTER JOIN
			dbo.tblKala ON Ossi.GKalaID = dbo.tblKala.GKalaID
		UNION ALL
		SELECT  133 AS OperKindCode, N'رسید انبار' AS OperName, Otf.GTransfersID AS TransfersID, Otf.GReceiptStockID AS GOperID, 
				ReceiptStockNo AS OperNo, ReceiptStockDate AS OperDate, Cust.SubDetailCode, Cust.SubDetailName, CarName, CarPelak, 
				GovahiNameNo, DriverName, CompanyCode, CompanyName, BarnameNo, BarnameDate, Price, BeforBargeNo, AfterbargeNo, FreeScale, 
				PoorScale, UnitName, PardakhtType, InvCostPrice, DaryaftType, otfd.RowNo, ISNULL(Inv.InvCode, tblInv.InvCode) AS InvCode, 
				ISNULL(Inv.InvName, tblInv.InvName) AS InvName, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.vahed1, dbo.tblKala.FaniNo, 
				dbo.tblKala.PeygiriNo, Ossi.Quantityv1, otfd.FreeScaleNo, otfd.FreeScaleWeith, otfd.FullScaleNo, otfd.FullScaleWeith, 
				otfd.OwnCompanyScale, Cust.GSubDetailID, Ossi.SecUnitQuantity, Ossi.RadyabiNo, Ossi.SefareshNo
		FROM dbo.Transfers AS Otf INNER JOIN tblReceiptStock AS Oss ON Otf.GReceiptStockID = Oss.GReceiptStockID INNER JOIN 
			dbo.tblInv ON dbo.tblInv.GInvID = Oss.GInvId INNER JOIN 
			dbo.tblSubDetailGroup AS Cust ON Oss.GCustID = Cust.GSubDetailID LEFT OUTER JOIN
			dbo.TransfersDetail AS otfd ON Otf.GTransfersID = otfd.GTransfersID LEFT OUTER JOIN
			dbo.tblReceiptStockItem AS Ossi ON Ossi.GReceiptStockItemID = otfd.GReceiptStockItemID LEFT OUTER JOIN
			dbo.tblInv AS Inv ON Inv.GInvID = Ossi.GInvId LEFT OUTER JOIN
			dbo.tblKala ON Ossi.GKalaID = dbo.tblKala.GKalaID) AS TSTS
WHERE OperDate BETWEEN @FromDate AND @ToDate 
	AND (GSubDetailID = @GSubDetailID OR @GSubDetailID IS NULL)
	AND OperKindCode IN (" + operKindList + @")
ORDER BY OperDate, TransfersID, RowNo";
            // An empty GCustID is sent as NULL, which makes the "OR @GSubDetailID IS NULL" branch
            // true and turns off the counterparty filter.
            if (GCustID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSubDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailID", GCustID);

            // The dates are passed as strings and compared with an inclusive BETWEEN. The range
            // therefore depends on OperDate's column type and on the format the caller supplies.
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);

            DataSet ds = DorsanexConnectionManager.ExecuteDataset(cmd);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// Returns the distinct vehicle, driver and carrier combinations recorded in both
        /// OrderTransfers and Transfers, with only those six properties filled.
        /// </summary>
        public static List<TransfersModel> SelectAll_Lov(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // UNION removes duplicates across both tables, so a combination present in each
            // appears once. NULL columns come back as "" through ToString.
            cmd.CommandText = @"SELECT DISTINCT CarName, CarPelak, GovahiNameNo, DriverName, CompanyCode, CompanyName
FROM [OrderTransfers]
UNION 
SELECT CarName, CarPelak, GovahiNameNo, DriverName, CompanyCode, CompanyName
FROM [Transfers]";

            List<TransfersModel> lst = new List<TransfersModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
            {
                TransfersModel objTransfers = new TransfersModel();
                objTransfers.CarName = iDataReader["CarName"].ToString();
                objTransfers.CarPelak = iDataReader["CarPelak"].ToString();
                objTransfers.GovahiNameNo = iDataReader["GovahiNameNo"].ToString();
                objTransfers.DriverName = iDataReader["DriverName"].ToString();
                objTransfers.CompanyCode = iDataReader["CompanyCode"].ToString();
                objTransfers.CompanyName = iDataReader["CompanyName"].ToString();
                lst.Add(objTransfers);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lst;
        }
    }
}
