/*
 * Runs a goods-transfer report against SQL Server and turns each result row into a
 * TransferKalaReportModel. Both public methods take the same filters and bind them the same way,
 * then read every row through the shared row mapper and release the reader and the connection.
 * SelectAll returns one row per transfer item. SelectAll_Tajmi groups items and sums their
 * quantities, filling the per-transfer columns with constants. Both queries must return every
 * column the mapper reads by name, because it looks up each one without checking whether it
 * exists.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Holds no state and has only static members, so calls share nothing beyond the connection and
    /// transaction passed in.
    /// </summary>
    public sealed class TransferKalaReportDAL
    {
        #region [- ConvertDataRowToObject -]
        /// <summary>
        /// Builds one model from the reader's current row, so it must be called only after Read has
        /// returned true. Columns are read by name, so the order of columns in the SELECT does not
        /// matter.
        /// </summary>
        private static TransferKalaReportModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            TransferKalaReportModel objectToReturn = new TransferKalaReportModel();
            // Guid and numeric columns are parsed only when not DBNull, so a NULL leaves the
            // model's default value (0 or Guid.Empty) in place. Values are parsed from their text
            // form.
            if (iDataReader["TransferID"] != DBNull.Value) objectToReturn.TransferID = int.Parse(iDataReader["TransferID"].ToString());
            // SelectAll_Tajmi returns NULL here, so grouped rows keep an empty Guid.
            if (iDataReader["GTransferID"] != DBNull.Value) objectToReturn.GTransferID = new Guid(iDataReader["GTransferID"].ToString());
            // String columns are not guarded, since DBNull.ToString() yields an empty string; a
            // NULL becomes "" rather than failing.
            objectToReturn.TransferKalaNo = iDataReader["TransferNo"].ToString();
            objectToReturn.TransferKalaDate = iDataReader["TransferDate"].ToString();
            if (iDataReader["GFromInvID"] != DBNull.Value) objectToReturn.GFromInvID = new Guid(iDataReader["GFromInvID"].ToString());
            objectToReturn.FromInvName = iDataReader["FROMInvName"].ToString();
            if (iDataReader["GToInvID"] != DBNull.Value) objectToReturn.GToInvID = new Guid(iDataReader["GToInvID"].ToString());
            objectToReturn.ToInvName = iDataReader["ToInvName"].ToString();
            if (iDataReader["GKalaID"] != DBNull.Value) objectToReturn.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            objectToReturn.KalaNo = iDataReader["KalaNo"].ToString();
            objectToReturn.KalaName = iDataReader["KalaName"].ToString();
            objectToReturn.vahed1 = iDataReader["vahed1"].ToString();
            if (iDataReader["GGroupId"] != DBNull.Value) objectToReturn.GGroupId = new Guid(iDataReader["GGroupId"].ToString());
            objectToReturn.GroupName = iDataReader["GroupName"].ToString();
            objectToReturn.GroupCode = iDataReader["GroupCode"].ToString();

            if (iDataReader["Quantityv1"] != DBNull.Value) objectToReturn.Quantityv1 = decimal.Parse(iDataReader["Quantityv1"].ToString());
            if (iDataReader["UnitPrice"] != DBNull.Value) objectToReturn.UnitPrice = decimal.Parse(iDataReader["UnitPrice"].ToString());
            if (iDataReader["FinalStatusCode"] != DBNull.Value) objectToReturn.FinalStatusCode = byte.Parse(iDataReader["FinalStatusCode"].ToString());
            objectToReturn.Title = iDataReader["Title"].ToString();
            objectToReturn.Description = iDataReader["Description"].ToString();
            objectToReturn.TransferItemsDesc = iDataReader["TransferItemsDesc"].ToString();
            objectToReturn.SefareshNo = iDataReader["SefareshNo"].ToString();
            objectToReturn.RadyabiNo = iDataReader["RadyabiNo"].ToString();
            // The leading "0" keeps the parse working on an empty text. For example "12.5" becomes
            // "012.5", which parses to 12.5, and "" becomes "0".
            if (iDataReader["SecUnitQuantity"] != DBNull.Value) objectToReturn.SecUnitQuantity = decimal.Parse("0"+iDataReader["SecUnitQuantity"].ToString());
            objectToReturn.SecUnitName = iDataReader["SecUnitName"].ToString();
            objectToReturn.YektaIdentity = iDataReader["YektaIdentity"].ToString();
            objectToReturn.YektaVahed = iDataReader["YektaVahed"].ToString();
            objectToReturn.YektaName = iDataReader["YektaName"].ToString();
            objectToReturn.YektaDedicate = iDataReader["YektaDedicate"].ToString();
            objectToReturn.YektaDedicateName = iDataReader["YektaDedicateName"].ToString();
            return objectToReturn;


        }
        #endregion

        #region [-SelectAll-]
        /// <summary>
        /// A default Guid for either inventory disables that inventory filter, and "0" disables
        /// each number filter (SefareshNo, RadyabiNo, transfer number range, item number range).
        /// The date range and FinancialYear always apply.
        /// </summary>
        public static List<TransferKalaReportModel> SelectAll(Guid GFromInvID, Guid GToInvID, string FromDate, string ToDate, int FinancialYear, string SefareshNo, string RadyabiNo, string FromNo, string ToNo,
             string FromKalaNo, string ToKalaNo,
             SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // fr joins on the destination inventory and ti on the source, hence the aliases. The
            // inner joins drop items whose item, group, status or inventories have no match. The
            // left join keeps items without a secondary unit, and their NULL SecUnitName maps to
            // "".
            command.CommandText = @"SELECT tr.TransferID, tr.GTransferID, tr.TransferNo, tr.TransferDate, tr.[Description], tr.GFromInvID, tr.GToInvID, fr.InvCode AS ToInvCode, fr.InvName AS ToInvName, ti.InvCode AS FromInvCode, 
    ti.InvName AS FromInvName, dbo.tblKala.GKalaID, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.vahed1, dbo.tblKala.GGroupID, dbo.KalaGroup.GroupName, dbo.KalaGroup.GroupCode, 
	dbo.tblKala.YektaIdentity, dbo.tblKala.YektaVahed, dbo.tblKala.YektaName, dbo.tblKala.YektaDedicate, dbo.tblKala.YektaDedicateName, tri.Quantityv1, tri.UnitPrice, tr.FinalStatusCode, 
	dbo.FinalStatus.Title, tri.RadyabiNo, tri.SefareshNo, tri.TransferItemsDesc, tri.SecUnitQuantity, dbo.tblSecondaryUnits.SecUnitName
FROM dbo.tblTransfer tr INNER JOIN
    dbo.tblTransferItems tri ON tr.GTransferID = tri.GTransferID INNER JOIN
    dbo.tblInv fr ON tr.GToInvID = fr.GInvID INNER JOIN
    dbo.tblInv ti ON tr.GFromInvID = ti.GInvID INNER JOIN
    dbo.tblKala ON tri.GKalaID = dbo.tblKala.GKalaID INNER JOIN
    dbo.KalaGroup ON dbo.tblKala.GGroupID = dbo.KalaGroup.GGroupID INNER JOIN
    dbo.FinalStatus ON tr.FinalStatusCode = dbo.FinalStatus.Code LEFT OUTER JOIN
    dbo.tblSecondaryUnits ON tri.GKalaSecUnitID = dbo.tblSecondaryUnits.GSecUnitID
WHERE (tr.GFromInvID = @GFromInvId OR @GFromInvId IS NULL) AND tr.FinancialYear = @FinancialYear
    AND   (tr.GToInvID = @GToInvId OR @GToInvId IS NULL) 
    AND   (dbo.tblKala.KalaNo >= @FromKalaNo OR @FromKalaNo = '0') AND (dbo.tblKala.KalaNo <= @ToKalaNo OR @ToKalaNo = '0') 
    AND   (tr.TransferNo >= @FromNo OR @FromNo = '0') AND (tr.TransferNo <= @ToNo OR @ToNo = '0') 
    AND   (ISNULL(tri.RadyabiNo, '') = @RadyabiNo OR @RadyabiNo = '0') 
    AND   (ISNULL(tri.SefareshNo, '') = @SefareshNo OR @SefareshNo = '0') 
    AND   (tr.TransferDate BETWEEN @FromDate AND @ToDate)";

            // Guid.Empty is sent as DBNull so the "@GFromInvId IS NULL" branch of the WHERE clause
            // matches every source inventory.
            if (GFromInvID != new Guid())
                command.Parameters.AddWithValue("@GFromInvID", GFromInvID);
            else
                command.Parameters.AddWithValue("@GFromInvID", DBNull.Value);

            if (GToInvID != new Guid())
                command.Parameters.AddWithValue("@GToInvID", GToInvID);
            else
                command.Parameters.AddWithValue("@GToInvID", DBNull.Value);

            // The dates go into BETWEEN, which includes both ends.
            command.Parameters.AddWithValue("@FromDate", FromDate);
            command.Parameters.AddWithValue("@ToDate", ToDate);
            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // For both tracking numbers, "0" matches every row. Because the column is wrapped in
            // ISNULL, passing "" selects items where the value is NULL or empty.
            command.Parameters.AddWithValue("@SefareshNo", SefareshNo);
            command.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
            // Each bound in the transfer and item number ranges can be switched off on its own.
            // For example, FromNo "100" with ToNo "0" keeps numbers from 100 upward.
            command.Parameters.AddWithValue("@FromNo", FromNo);
            command.Parameters.AddWithValue("@ToNo", ToNo);
            command.Parameters.AddWithValue("@FromKalaNo", FromKalaNo);
            command.Parameters.AddWithValue("@ToKalaNo", ToKalaNo);
            
            // Every parameter must be added before execution. The reader yields one model per row,
            // in the order the query returns them, since there is no ORDER BY.
            IDataReader reader = command.ExecuteReader();
            List<TransferKalaReportModel> objectToReturn = new List<TransferKalaReportModel>();
            while (reader.Read())
            {
                objectToReturn.Add(ConvertDataRowToObject(reader));
            }
            reader.Close();
            // Runs only after the reader is closed. The transaction is passed along with the
            // connection the command was configured with.
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return objectToReturn;
        }

		/// <summary>
		/// Takes the same filters as SelectAll but returns quantities totalled over matching
		/// transfer items instead of one row per item.
		/// </summary>
		public static List<TransferKalaReportModel> SelectAll_Tajmi(Guid GFromInvID, Guid GToInvID, string FromDate, string ToDate, int FinancialYear, string SefareshNo, string RadyabiNo, string FromNo, string ToNo,
             string FromKalaNo, string ToKalaNo,
             SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Rows are grouped by source and destination inventory, item, status, tracking numbers
            // and secondary-unit name. For example, two transfers of one item from A to B with
            // quantities 3 and 5, sharing status and numbers, give one row with Quantityv1 8.
            // TransferID is 0, UnitPrice is 0 and the text columns are empty. Secondary quantities
            // count NULL as 0 before summing.
            command.CommandText = @"SELECT 0 AS TransferID, NULL AS GTransferID, N'' AS TransferNo, N'' AS TransferDate, dbo.tblTransfer.GFromInvID, dbo.tblTransfer.GToInvID, 
	dbo.tblInv.InvCode AS ToInvCode, dbo.tblInv.InvName AS ToInvName, tblInv_1.InvCode AS FromInvCode, tblInv_1.InvName AS FromInvName, dbo.tblKala.GKalaID, 
    dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.vahed1, dbo.tblKala.GGroupID, dbo.KalaGroup.GroupName, dbo.KalaGroup.GroupCode, dbo.tblKala.YektaIdentity, 
    dbo.tblKala.YektaVahed, dbo.tblKala.YektaName, dbo.tblKala.YektaDedicate, dbo.tblKala.YektaDedicateName, SUM(dbo.tblTransferItems.Quantityv1) AS Quantityv1, 
    0 AS UnitPrice, dbo.FinalStatus.Title, ISNULL(dbo.tblTransferItems.RadyabiNo, '') AS RadyabiNo, ISNULL(dbo.tblTransferItems.SefareshNo, '') AS SefareshNo, 
    dbo.tblTransfer.FinalStatusCode, SUM(ISNULL(dbo.tblTransferItems.SecUnitQuantity, 0)) AS SecUnitQuantity, ISNULL(dbo.tblSecondaryUnits.SecUnitName, '') AS SecUnitName, 
    N'' AS Description, N'' AS TransferItemsDesc
FROM  dbo.tblTransfer INNER JOIN
    dbo.tblTransferItems ON dbo.tblTransfer.GTransferID = dbo.tblTransferItems.GTransferID INNER JOIN
    dbo.tblInv ON dbo.tblTransfer.GToInvID = dbo.tblInv.GInvID INNER JOIN
    dbo.tblInv AS tblInv_1 ON dbo.tblTransfer.GFromInvID = tblInv_1.GInvID INNER JOIN
    dbo.tblKala ON dbo.tblTransferItems.GKalaID = dbo.tblKala.GKalaID INNER JOIN
    dbo.KalaGroup ON dbo.tblKala.GGroupID = dbo.KalaGroup.GGroupID INNER JOIN
    dbo.FinalStatus ON dbo.tblTransfer.FinalStatusCode = dbo.FinalStatus.Code LEFT OUTER JOIN
    dbo.tblSecondaryUnits ON dbo.tblTransferItems.GKalaSecUnitID = dbo.tblSecondaryUnits.GSecUnitID
WHERE (dbo.tblTransfer.GFromInvID = @GFromInvId OR @GFromInvId IS NULL) AND dbo.tblTransfer.FinancialYear = @FinancialYear
	AND  (dbo.tblTransfer.GToInvID = @GToInvId OR @GToInvId IS NULL) 
	AND  (dbo.tblKala.KalaNo >= @FromKalaNo OR @FromKalaNo = '0') AND (dbo.tblKala.KalaNo <= @ToKalaNo OR @ToKalaNo = '0') 
	AND  (dbo.tblTransfer.TransferNo >= @FromNo OR @FromNo = '0') AND (dbo.tblTransfer.TransferNo <= @ToNo OR @ToNo = '0') 
	AND  (ISNULL(tblTransferItems.RadyabiNo, '') = @RadyabiNo OR @RadyabiNo = '0') 
	AND  (ISNULL(dbo.tblTransferItems.SefareshNo, '') = @SefareshNo OR @SefareshNo = '0') 
	AND  (dbo.tblTransfer.TransferDate BETWEEN @FromDate AND @ToDate)
GROUP BY dbo.tblTransfer.GFromInvID, dbo.tblTransfer.GToInvID, dbo.tblInv.InvCode, dbo.tblInv.InvName, tblInv_1.InvCode, tblInv_1.InvName, 
    dbo.tblKala.GKalaID, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.vahed1, dbo.tblKala.GGroupID, dbo.KalaGroup.GroupName, 
    dbo.KalaGroup.GroupCode, dbo.FinalStatus.Title, dbo.tblKala.YektaIdentity, dbo.tblKala.YektaVahed, dbo.tblKala.YektaName, 
    dbo.tblKala.YektaDedicate, dbo.tblKala.YektaDedicateName, dbo.tblTransfer.FinalStatusCode,
	ISNULL(dbo.tblTransferItems.RadyabiNo, ''), ISNULL(dbo.tblTransferItems.SefareshNo, ''), ISNULL(dbo.tblSecondaryUnits.SecUnitName, '')";

            // Same binding as in SelectAll: an empty Guid becomes DBNull, which turns the
            // inventory filter off.
            if (GFromInvID != new Guid())
                command.Parameters.AddWithValue("@GFromInvID", GFromInvID);
            else
                command.Parameters.AddWithValue("@GFromInvID", DBNull.Value);

            if (GToInvID != new Guid())
                command.Parameters.AddWithValue("@GToInvID", GToInvID);
            else
                command.Parameters.AddWithValue("@GToInvID", DBNull.Value);

            command.Parameters.AddWithValue("@FromDate", FromDate);
            command.Parameters.AddWithValue("@ToDate", ToDate);
            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            command.Parameters.AddWithValue("@SefareshNo", SefareshNo);
            command.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
            command.Parameters.AddWithValue("@FromNo", FromNo);
            command.Parameters.AddWithValue("@ToNo", ToNo);
            command.Parameters.AddWithValue("@FromKalaNo", FromKalaNo);
            command.Parameters.AddWithValue("@ToKalaNo", ToKalaNo);

            // Grouped rows go through the same mapper, which is why the query supplies constant
            // columns for transfer fields it cannot group on.
            IDataReader reader = command.ExecuteReader();
            List<TransferKalaReportModel> objectToReturn = new List<TransferKalaReportModel>();
            while (reader.Read())
            {
                objectToReturn.Add(ConvertDataRowToObject(reader));
            }
            reader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return objectToReturn;
        }
		#endregion
	}
}
