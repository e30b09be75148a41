/*
 * Reads and writes serial-number rows for inventory items in the Serial table and its views, using
 * stored procedures and inline SQL. Every method follows one path: get a command from the
 * connection manager for an optional caller connection, transaction and database name, set its
 * text and parameters, execute it, then pass the connection and transaction to the manager's close
 * call. Row readers all map rows through ConvertDataRowToObject, the bulk inserts reuse one
 * command across loop iterations, and the report queries return DataSets. The class holds no
 * fields, so the only shared state is the connection and transaction the caller supplies.
 */
using DORSANEX.CommonLibrary;
using DORSANEX.CommonLibrary.Data;
using Inventory.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Inventory.Data
{
    public sealed class SerialDAL
    {
        /// <summary>
        /// Maps the current row of an open reader into a SerialModel, and every list and single-row
        /// reader here uses it. Each query feeding it must return columns named SerialID,
        /// GSerialID, OperKind, OperName, GOperID, SerialNo, Varede, Sadere, GSecUnitID,
        /// OperationDate and GInvID, or the reader indexer throws IndexOutOfRangeException.
        /// GKalaSerialID, SecUnitQuantity and FinancialYear are not read, so they keep the model's
        /// defaults.
        /// </summary>
        static SerialModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var Serial = new SerialModel();
            // Values go through ToString and Parse rather than typed getters, so any column type
            // whose text form parses will work. For example, a decimal Varede of 2.5 becomes "2.5"
            // and parses back to 2.5 under the same current culture. A NULL column is skipped,
            // leaving the property at its default.
            if (iDataReader["SerialID"] != DBNull.Value) Serial.SerialID = int.Parse(iDataReader["SerialID"].ToString());
            if (iDataReader["GSerialID"] != DBNull.Value) Serial.GSerialID = new Guid(iDataReader["GSerialID"].ToString());
            if (iDataReader["OperKind"] != DBNull.Value) Serial.OperKind = byte.Parse(iDataReader["OperKind"].ToString());
            // There is no DBNull check here because DBNull.ToString returns an empty string, so a
            // NULL OperName, SerialNo or OperationDate becomes "" rather than null.
            Serial.OperKindName = iDataReader["OperName"].ToString();
            if (iDataReader["GOperID"] != DBNull.Value) Serial.GOperID = new Guid(iDataReader["GOperID"].ToString());
            Serial.SerialNo = iDataReader["SerialNo"].ToString();
            if (iDataReader["Varede"] != DBNull.Value) Serial.Varede = decimal.Parse(iDataReader["Varede"].ToString());
            if (iDataReader["Sadere"] != DBNull.Value) Serial.Sadere = decimal.Parse(iDataReader["Sadere"].ToString());
            if (iDataReader["GSecUnitID"] != DBNull.Value) Serial.GSecUnitID = new Guid(iDataReader["GSecUnitID"].ToString());
            Serial.OperationDate = iDataReader["OperationDate"].ToString();
            // GInvID is parsed without a NULL check, so a NULL value yields an empty string and
            // the Guid constructor throws FormatException for that row.
            Serial.GInvID = new Guid(iDataReader["GInvID"].ToString());
            return Serial;
        }

        /// <summary>
        /// Inserts one serial row through usp_SerialInsert and returns the GUID the procedure gives
        /// back as its scalar result. The optional connection, transaction and database name let
        /// the call join a caller's transaction.
        /// </summary>
        public static Guid Insert(SerialModel Serial, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_SerialInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            // These eleven parameter names must match the procedure's signature;
            // InsertByKalaSerial and Insert_FromInvKala send the same eleven. A null SerialNo or
            // OperationDate leaves a parameter value of null, which SqlClient treats as not
            // supplied.
            cmd.Parameters.AddWithValue("@OperKind", Serial.OperKind);
            cmd.Parameters.AddWithValue("@GOperID", Serial.GOperID);
            cmd.Parameters.AddWithValue("@SerialNo", Serial.SerialNo);
            cmd.Parameters.AddWithValue("@OperationDate", Serial.OperationDate);
            cmd.Parameters.AddWithValue("@Varede", Serial.Varede);
            cmd.Parameters.AddWithValue("@Sadere", Serial.Sadere);
            cmd.Parameters.AddWithValue("@GKalaSerialID", Serial.GKalaSerialID);
            cmd.Parameters.AddWithValue("@GSecUnitID", Serial.GSecUnitID);
            cmd.Parameters.AddWithValue("@SecUnitQuantity", Serial.SecUnitQuantity);
            cmd.Parameters.AddWithValue("@GInvID", Serial.GInvID);
            cmd.Parameters.AddWithValue("@FinancialYear", Serial.FinancialYear);

            // The first column of the first row is converted to text and then parsed. When the
            // procedure returns no row, ExecuteScalar gives null, Convert.ToString turns that into
            // an empty string, and the Guid constructor throws FormatException.
            Guid res = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return res;
        }

        /// <summary>
        /// Looks up one serial by GSerialID. Only the first row is mapped, and null is returned
        /// when the procedure yields no rows.
        /// </summary>
        public static SerialModel Select(Guid gSerialID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_SerialSelect";
            cmd.CommandType = CommandType.StoredProcedure;


            cmd.Parameters.AddWithValue("@GSerialID", gSerialID);
            var myDataReader = cmd.ExecuteReader();
            SerialModel serial = null;
            if (myDataReader.Read())
            {
                serial = ConvertDataRowToObject(myDataReader);
            }
            // The reader is closed before the close helper runs, because an open reader blocks
            // further commands on the same connection. This matters when the caller passes in a
            // shared connection and transaction.
            myDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return serial;
        }

        /// <summary>
        /// Returns every row from usp_SerialSelectAll in the order the procedure supplies them. An
        /// empty result gives an empty list, never null.
        /// </summary>
        public static List<SerialModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_SerialSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            var myDataReader = cmd.ExecuteReader();
            var res = new List<SerialModel>();
            while (myDataReader.Read())
            {
                res.Add(ConvertDataRowToObject(myDataReader));
            }
            myDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return res;
        }

        /// <summary>
        /// Removes serial rows by operation GUID and kind through a stored procedure. The affected
        /// row count is discarded, so deleting nothing is not reported to the caller.
        /// </summary>
        public static void DeleteByOperation(Guid GOperID, byte OperKind, SqlConnection sqlcon = null,
                                             SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_SerialDeleteByOperation";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GOperID", GOperID);
            cmd.Parameters.AddWithValue("@OperKind", OperKind);
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Has the same shape as DeleteByOperation, but is keyed by warehouse GUID, operation kind
        /// and financial year through usp_SerialDeleteByFirstOperation.
        /// </summary>
        public static void DeleteByFirstOperation(Guid GInvId, byte OperKind, int FinancialYear, SqlConnection sqlcon = null,
                                                  SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_SerialDeleteByFirstOperation";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GInvId", GInvId);
            cmd.Parameters.AddWithValue("@OperKind", OperKind);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Narrows the delete further to one item (GKalaId) within a warehouse, operation kind and
        /// financial year.
        /// </summary>
        public static void DeleteByKalaInvOperKind(Guid GInvId, Guid GKalaId, byte OperKind, int FinancialYear, SqlConnection sqlcon = null,
                                                   SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_SerialDeleteByKalaInvOperKind";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GInvId", GInvId);
            cmd.Parameters.AddWithValue("@GKalaId", GKalaId);
            cmd.Parameters.AddWithValue("@OperKind", OperKind);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns serials linked to a sale factor from one of two sources. With FromSaleSerial
        /// false, rows come from View_Serial with OperKind 134 whose GOperID is an order stock
        /// listed for the factor in SalefactorOrderStock. With FromSaleSerial true, rows come from
        /// View_SaleSerial whose GOperID is the factor id itself.
        /// </summary>
        public static List<SerialModel> SelectAllBySaleFactor(Guid GSaleFactorMasterID, bool FromSaleSerial, SqlConnection sqlcon = null,
                                                              SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The second query renames SaleSerialID and GSaleSerialID to SerialID and GSerialID,
            // so ConvertDataRowToObject can map View_SaleSerial rows the same way as View_Serial
            // rows.
            if (FromSaleSerial == false)
                cmd.CommandText = @"SELECT * FROM [View_Serial]
WHERE GOperID IN (SELECT OrderStockId FROM SalefactorOrderStock WHERE SalefactorId = @GSaleFactorMasterID) AND OperKind = 134
ORDER BY SerialID";
            else cmd.CommandText = @"SELECT   SaleSerialID AS SerialID, GSaleSerialID AS GSerialID, GKalaID, KalaNo, KalaName, vahed1, FaniNo, PeygiriNo, GSanadKalaID, OperKind, OperName, 
		GOperID, OperNo, SerialNo, Quantity, Varede, Sadere, GSecUnitID, SecUnitName, SecUnitQuantity, OperationDate, [Description], FinancialYear, RadyabiNo, SefareshNo, 
		GInvID, AtfNo, TafzilName, OperDesc, OperNo2, OperKindCode, OperationType
FROM View_SaleSerial
WHERE GOperID = @GSaleFactorMasterID
ORDER BY SaleSerialID";
            // Both query texts use the same @GSaleFactorMasterID name, so one parameter serves
            // either branch.
            cmd.Parameters.AddWithValue("@GSaleFactorMasterID", GSaleFactorMasterID);
            var myDataReader = cmd.ExecuteReader();
            var res = new List<SerialModel>();
            while (myDataReader.Read())
            {
                res.Add(ConvertDataRowToObject(myDataReader));
            }
            myDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return res;
        }

        /// <summary>
        /// Deletes OperKind 134 serial rows whose GOperID is an order stock in tblOrderStock
        /// created by this sale factor (CreateBySaleFactor = 1). Serials on order stocks that the
        /// factor did not create are kept.
        /// </summary>
        public static void DeleteBySaleFactor(Guid GSaleFactorMasterID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"DELETE FROM Serial WHERE GOperID IN (SELECT GOrderStockId FROM tblOrderStock 
WHERE GSaleFactorMasterID = @GSaleFactorMasterID AND CreateBySaleFactor = 1) AND OperKind = 134";
            cmd.Parameters.AddWithValue("@GSaleFactorMasterID", GSaleFactorMasterID);
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns View_Serial rows that have no operation. ISNULL folds a NULL GOperID into the
        /// all-zero GUID, so rows with a NULL GOperID and rows with an empty GUID both match; this
        /// includes rows written by Insert_FromInvKala with new Guid().
        /// </summary>
        public static List<SerialModel> SelectAll_FirstSerial(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT * FROM View_Serial WHERE ISNULL(GOperID, '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000'";
            var myDataReader = cmd.ExecuteReader();
            var res = new List<SerialModel>();
            while (myDataReader.Read())
            {
                res.Add(ConvertDataRowToObject(myDataReader));
            }
            myDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return res;
        }

        /// <summary>
        /// Uses the same ISNULL folding as SelectAll_FirstSerial. Passing an empty GUID returns
        /// rows of the given OperKind whose GOperID is NULL or empty, while any other GUID matches
        /// exactly.
        /// </summary>
        public static List<SerialModel> SelectByGOPerId(Guid GOperID, byte OperKind, SqlConnection sqlcon = null,
                                              SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT * FROM [View_Serial]
WHERE ISNULL(GOperID, '00000000-0000-0000-0000-000000000000') = @GOperID AND OperKind = @OperKind";
            cmd.Parameters.AddWithValue("@GOperID", GOperID);
            cmd.Parameters.AddWithValue("@OperKind", OperKind);
            var myDataReader = cmd.ExecuteReader();
            var res = new List<SerialModel>();
            while (myDataReader.Read())
            {
                res.Add(ConvertDataRowToObject(myDataReader));
            }
            myDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return res;
        }

        /// <summary>
        /// Writes one serial row per KalaSerialModel under a shared operation kind and operation
        /// GUID, reusing one command on the same connection and transaction. An empty list sends
        /// nothing before the close call.
        /// </summary>
        public static void InsertByKalaSerial(List<KalaSerialModel> LstKalaSerial, byte OperKind, Guid GOperID, SqlConnection sqlcon = null,
                                              SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_SerialInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            foreach (var kalaSerial in LstKalaSerial)
            {
                // AddWithValue appends to the collection, so without this clear the second pass
                // would send each parameter name twice and the call would fail.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@GKalaSerialID", kalaSerial.GKalaSerialID);
                cmd.Parameters.AddWithValue("@GInvID", kalaSerial.GInvID);
                cmd.Parameters.AddWithValue("@FinancialYear", kalaSerial.FinancialYear);
                cmd.Parameters.AddWithValue("@OperKind", OperKind);
                cmd.Parameters.AddWithValue("@GOperID", GOperID);
                cmd.Parameters.AddWithValue("@SerialNo", kalaSerial.SerialNo);
                // A null date is swapped for an empty string because a parameter whose value is
                // null is not sent at all, and the procedure would then report it as missing.
                cmd.Parameters.AddWithValue("@OperationDate", kalaSerial.SerialDate == null ? "" : kalaSerial.SerialDate);
                cmd.Parameters.AddWithValue("@Varede", kalaSerial.Varede);
                cmd.Parameters.AddWithValue("@Sadere", kalaSerial.Sadere);
                cmd.Parameters.AddWithValue("@GSecUnitID", kalaSerial.GSecUnitID);
                cmd.Parameters.AddWithValue("@SecUnitQuantity", kalaSerial.SecUnitQuantity);
                cmd.ExecuteNonQuery();
            }

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Writes the serials nested in each InvKalaEntity's LstSerials, each with operation kind
        /// 132, an all-zero GOperID and an empty OperationDate. Because of the empty GOperID, these
        /// rows show up in SelectAll_FirstSerial and in SelectByGOPerId when it is called with an
        /// empty GUID.
        /// </summary>
        public static void Insert_FromInvKala(List<InvKalaEntity> lstInvKalaM, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_SerialInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            foreach (var invKalaM in lstInvKalaM)
            {
                foreach (var invKalaD in invKalaM.LstSerials)
                {
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@GKalaSerialID", invKalaD.GKalaSerialID);
                    // The literal is an int, so AddWithValue types this parameter as Int rather
                    // than the TinyInt that a byte would produce; SQL Server converts it to the
                    // procedure's declared type.
                    cmd.Parameters.AddWithValue("@OperKind", 132);
                    cmd.Parameters.AddWithValue("@GOperID", new Guid());
                    cmd.Parameters.AddWithValue("@SerialNo", invKalaD.SerialNo);
                    cmd.Parameters.AddWithValue("@OperationDate", "");
                    cmd.Parameters.AddWithValue("@Varede", invKalaD.Varede);
                    cmd.Parameters.AddWithValue("@Sadere", invKalaD.Sadere);
                    cmd.Parameters.AddWithValue("@GSecUnitID", invKalaD.GSecUnitID);
                    cmd.Parameters.AddWithValue("@SecUnitQuantity", invKalaD.SecUnitQuantity);
                    cmd.Parameters.AddWithValue("@GInvID", invKalaD.GInvID);
                    cmd.Parameters.AddWithValue("@FinancialYear", invKalaD.FinancialYear);
                    cmd.ExecuteNonQuery();
                }

            }
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Inserts OperKind 139 rows for one StoreWield record. For every serial of each item in
        /// its counting rows, SMojodi is the sum of Varede minus Sadere over Serial rows in the
        /// same warehouse and financial year dated on or before dbo.DateMDToSHD2(SW.DateRegister).
        /// That balance is compared with the Quantity recorded for the serial in StoreWieldSerial,
        /// and the difference is written with a NULL GSecUnitID and SecUnitQuantity 0.
        /// </summary>
        public static void UpdateSerialByStoreWield(Guid GStoreWieldID, int FinancialYear, SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // For example, SMojodi 3 with a recorded Quantity of 1 gives a difference of 2, so
            // Varede is 0 and Sadere is 2. SMojodi 0 with Quantity 1 gives -1, so Varede is 1 and
            // Sadere is 0. Zero differences are filtered out, a serial with no StoreWieldSerial
            // row counts as Quantity 0, and a serial with no Serial rows counts as SMojodi 0. Only
            // counting rows with Counting3 set are used. A second run for the same year inserts
            // nothing, because the first run's rows, dated on the register date, bring each
            // balance to the recorded Quantity.
            cmd.CommandText = @"INSERT INTO Serial ([OperKind], [GOperID], [SerialNo], [GSecUnitID], [SecUnitQuantity], [OperationDate],
		[Varede], [Sadere], [GKalaSerialId], [GInvID], [FinancialYear])
SELECT 139 AS [OperKind], SW.GStoreWieldID, [SerialNo], NULL, 0, dbo.DateMDToSHD2(SW.DateRegister),
		CASE WHEN ISNULL(SMojodi, 0) - ISNULL(SSWS.Quantity, 0) > 0 THEN 0 ELSE ISNULL(SSWS.Quantity, 0) - ISNULL(SMojodi, 0) END AS [Varede], 
		CASE WHEN ISNULL(SMojodi, 0) - ISNULL(SSWS.Quantity, 0) < 0 THEN 0 ELSE ISNULL(SMojodi, 0) - ISNULL(SSWS.Quantity, 0) END AS [Sadere], 
		[GKalaSerialId], SWDI.GInvID, @FinancialYear AS [FinancialYear]
FROM dbo.StoreWield AS SW INNER JOIN dbo.StoreWieldDetailInv AS SWDI ON SWDI.GStoreWieldID = SW.GStoreWieldID INNER JOIN
	 dbo.StoreWieldDetailKala AS SWDK ON SWDK.GStoreWieldDetailInvID = SWDI.GStoreWieldDetailInvID INNER JOIN
     dbo.StoreWieldCounting ON SWDK.GStoreWieldDetailKalaID = dbo.StoreWieldCounting.GStoreWieldDetailKalaID OUTER APPLY 
	 (SELECT SUM(SR.Varede) - SUM(SR.Sadere) AS SMojodi, KS.GKalaID, SR.GInvID, KS.GKalaSerialID, KS.SerialNo
		FROM dbo.KalaSerial AS KS LEFT OUTER JOIN 
			(SELECT Varede, Sadere, GInvID, GKalaSerialId FROM dbo.Serial 
			 WHERE GInvID = SWDI.GInvID AND OperationDate <= dbo.DateMDToSHD2(SW.DateRegister) AND FinancialYear = @FinancialYear) AS SR 
		  ON SR.GKalaSerialId = KS.GKalaSerialID 
		WHERE KS.GKalaID = SWDK.GKalaID
		GROUP BY KS.GKalaID, SR.GInvID, KS.GKalaSerialID, KS.SerialNo) AS KSS OUTER APPLY
	  (SELECT SWS.Quantity FROM dbo.StoreWieldSerial AS SWS INNER JOIN KalaSerial AS SK ON SWS.SerialNo = SK.SerialNo
	   WHERE SWS.GStoreWieldDetailKalaID = SWDK.GStoreWieldDetailKalaID AND SK.GKalaSerialID = KSS.GKalaSerialID) AS SSWS
WHERE dbo.StoreWieldCounting.Counting3 IS NOT NULL AND SW.GStoreWieldID = @GStoreWieldID
	AND ISNULL(SMojodi, 0) - ISNULL(SSWS.Quantity, 0) <> 0";
            cmd.Parameters.AddWithValue("@GStoreWieldID", GStoreWieldID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            var result = cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Builds a movement history for one serial number. Each View_Serial row is joined to its
        /// View_KalaSerial item data and, where one exists, to the creating user in TUA_User. Rows
        /// are filtered by serial number and optionally by warehouse, and the result comes back as
        /// a DataSet from the connection manager.
        /// </summary>
        public static DataSet SelectKardex(string SerialNo, Guid GInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // In these rows Remain is always 0, and the result columns carry the aliased names
            // given here. Ordering by operation date and then by Varede descending puts the larger
            // Varede first within the same date.
            cmd.CommandText = @"SELECT InvCode AS [کد انبار], InvName AS [نام انبار], KalaNo AS [کد کالا], KalaName AS [نام کالا], vahed1 AS واحد, 
    FaniNo AS [شماره فنی], SerialNo AS [شماره سریال], Description AS شرح, OperationDate AS [تاریخ عملیات], OperName AS عملیات, OperNo AS [شماره عملیات], 
    AtfNo AS [عطف عملیات], Varede AS وارده, Sadere AS صادره, Remain AS مانده, ExpDate AS [تاریخ انقضا], WarrantyDate AS [تاریخ گارانتی], 
    CreatedByName AS [ثبت کننده], CreatedDate AS [تاریخ ثبت], OperDesc AS [شرح عملیات]
FROM (
	--SELECT KS.KalaNo, KS.KalaName, KS.vahed1, KS.FaniNo, KS.SerialNo, KS.Description, KS.SerialDate, KS.ExpDate, KS.WarrantyDate, KS.CreatedByName, KS.CreatedDate, '' AS OperationDate,
	--	   0 AS Varede, 0 AS Sadere, SUM(Sr.Varede) - SUM(Sr.Sadere) AS Remain, N'' AS OperKind, N'قبل از ' + @FromDate AS OperName, N'' AS OperNo, N'' AS AtfNo, N'' AS OperDesc
	--FROM   dbo.View_KalaSerial AS KS INNER JOIN dbo.View_Serial AS Sr ON KS.GKalaSerialID = Sr.GKalaSerialId
	--WHERE  --Sr.FinancialYear = @FinancialYear AND Sr.OperationDate < @FromDate AND 
    --        Sr.GInvID = @GInvID OR @GInvID IS NULL
	--GROUP BY KS.KalaNo, KS.KalaName, KS.vahed1, KS.FaniNo, KS.SerialNo, KS.Description, KS.SerialDate, KS.ExpDate, KS.WarrantyDate, KS.CreatedByName, KS.CreatedDate
	--UNION ALL
	SELECT InvCode, InvName, KS.KalaNo, KS.KalaName, KS.vahed1, KS.FaniNo, KS.SerialNo, KS.Description, KS.SerialDate, KS.ExpDate, KS.WarrantyDate, 
		   Cr.uName AS CreatedByName, Sr.CreatedDate, Sr.OperationDate, Varede, Sadere, 0 AS Remain, Sr.OperKind, Sr.OperName, Sr.OperNo, Sr.AtfNo, Sr.OperDesc
	FROM   dbo.View_KalaSerial AS KS INNER JOIN dbo.View_Serial AS Sr ON KS.GKalaSerialID = Sr.GKalaSerialId LEFT OUTER JOIN
		TUA_User AS Cr ON Sr.GCreatedBy = Cr.GuCode
	WHERE  --Sr.FinancialYear = @FinancialYear AND Sr.OperationDate BETWEEN @FromDate AND @ToDate AND 
            Sr.GInvID = @GInvID OR @GInvID IS NULL) AS SKardex
WHERE SerialNo = @SerialNo
ORDER BY [تاریخ عملیات], وارده DESC";
            cmd.Parameters.AddWithValue("@SerialNo", SerialNo);
            // An empty GUID is sent as NULL, so the "@GInvID IS NULL" branch matches every
            // warehouse; any other value restricts rows to that warehouse.
            if (GInvID == new Guid()) cmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GInvID", GInvID);
            var res = DorsanexConnectionManager.ExecuteDataset(cmd);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return res;
        }

        /// <summary>
        /// Lists serials that arrived through receipt documents. Each serial row is tied to the
        /// View_ReceiptStock whose GReceiptStockID equals its GOperID, and to the receipt item for
        /// the same product. Rows are filtered by receipt date range and financial year, and
        /// optionally by warehouse.
        /// </summary>
        public static DataSet SelectReportVarede(Guid GInvID, string FromDate, string ToDate, int FinancialYear, SqlConnection sqlcon = null,
                                                 SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The quantity column adds Varede and Sadere for each serial row.
            cmd.CommandText = @"SELECT KS.SerialNo AS [شماره سریال], Vrc.ReceiptStockDate AS [تاریخ رسید], Vrc.ReceiptStockNo AS [شماره رسید], CustName AS [نام فروشنده], 
	KS.KalaNo AS [کد کالا], KS.KalaName AS [نام کالا], KS.vahed1 AS [واحد], UnitPrice AS [فی خرید], Sr.InvName AS [انبار], KS.FaniNo AS [شماره فنی], 
	KS.Description AS [شرح], KS.SerialDate AS [تاریخ سریال], KS.ExpDate AS [تاریخ انقضا], KS.WarrantyDate AS [تاریخ گارانتی], KS.CreatedByName AS [ثبت کننده], 
	KS.CreatedDate AS [تاریخ ثبت], Sr.Varede + Sr.Sadere AS [مقدار ورودی], Sr.OperName AS [نوع عملیات], Sr.OperNo AS [شماره عملیات], Sr.AtfNo AS [عطف]
FROM   dbo.View_KalaSerial AS KS INNER JOIN dbo.View_Serial AS Sr ON KS.GKalaSerialID = Sr.GKalaSerialId INNER JOIN
    dbo.View_ReceiptStock AS Vrc ON Sr.GOperID = Vrc.GReceiptStockID INNER JOIN
    dbo.View_ReceiptStockItem AS Vrci ON Vrc.GReceiptStockID = Vrci.GReceiptStockID AND Vrci.GKalaID = KS.GKalaID
WHERE (Vrci.GInvID = @GInvID OR @GInvID IS NULL) AND Vrc.ReceiptStockDate BETWEEN @FromDate AND @ToDate AND Vrc.FinancialYear = @FinancialYear
ORDER BY Vrc.ReceiptStockDate, Vrc.ReceiptStockNo";
            // As in SelectKardex, an empty GUID means all warehouses, but here the test is against
            // the receipt item's GInvID.
            if (GInvID == new Guid()) cmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GInvID", GInvID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // FromDate and ToDate are passed as strings and compared with BETWEEN, so both ends of
            // the range are included.
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            var res = DorsanexConnectionManager.ExecuteDataset(cmd);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return res;
        }

        /// <summary>
        /// Works like SelectReportVarede, but for sales. Serial rows are linked through
        /// SalefactorOrderStock (OrderStockId = GOperID) to the sale factor header and to its
        /// detail line for the same product. Rows are filtered by sale factor date, AccYear and,
        /// optionally, the detail line's warehouse.
        /// </summary>
        public static DataSet SelectReportSadere(Guid GInvID, string FromDate, string ToDate, int FinancialYear, SqlConnection sqlcon = null,
                                                 SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT KS.SerialNo AS [شماره سریال], Vrc.SaleFactorDate AS [تاریخ فروش], Vrc.SaleFactorNo AS [شماره فروش], Vrc.CustName AS [نام خریدار], 
	KS.KalaNo AS [کد کالا], KS.KalaName AS [نام کالا], KS.vahed1 AS [واحد], UnitPrice AS [فی فروش], Sr.InvName AS [انبار], KS.FaniNo AS [شماره فنی], 
	KS.Description AS [شرح], KS.SerialDate AS [تاریخ سریال], KS.ExpDate AS [تاریخ انقضا], KS.WarrantyDate AS [تاریخ گارانتی], KS.CreatedByName AS [ثبت کننده], 
	KS.CreatedDate AS [تاریخ ثبت], Sr.Varede + Sr.Sadere AS [مقدار خروجی], Sr.OperName AS [نوع عملیات], Sr.OperNo AS [شماره عملیات], Sr.AtfNo AS [عطف]
FROM dbo.View_KalaSerial AS KS INNER JOIN dbo.View_Serial AS Sr ON KS.GKalaSerialID = Sr.GKalaSerialId INNER JOIN
    dbo.SalefactorOrderStock AS Sfo ON Sr.GOperID = Sfo.OrderStockId INNER JOIN
    dbo.View_SaleFactorMaster AS Vrc ON Sfo.SalefactorId = Vrc.GSaleFactorMasterID INNER JOIN
    dbo.SaleFactorDetail AS Vrci ON Vrc.GSaleFactorMasterID = Vrci.GSaleFactorMasterID AND Vrci.GKalaID = KS.GKalaID
WHERE (Vrci.GInvID = @GInvID OR @GInvID IS NULL) AND Vrc.SaleFactorDate BETWEEN @FromDate AND @ToDate AND Vrc.AccYear = @FinancialYear
ORDER BY Vrc.SaleFactorDate, Vrc.SaleFactorNo";
            if (GInvID == new Guid()) cmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GInvID", GInvID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            var res = DorsanexConnectionManager.ExecuteDataset(cmd);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return res;
        }

        /// <summary>
        /// Reports whether any Serial row references the given GKalaSerialID. TOP 1 1 stops at the
        /// first match, and when there is none ExecuteScalar returns null, which yields false.
        /// </summary>
        public static  bool HasGardesh(Guid GKalaSerialID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT TOP 1 1 FROM Serial WHERE GKalaSerialID = @GKalaSerialID";
            cmd.Parameters.AddWithValue("@GKalaSerialID", GKalaSerialID);
            var res = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            

            return res != null && res.ToString() == "1";
        }
    }
}
