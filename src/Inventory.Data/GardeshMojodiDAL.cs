/*
 * Builds inventory movement reports from SQL Server. For each inventory or each item, it nets
 * View_SanadKala movements dated before the start date into an opening value, sums the movements
 * inside the date range into income and outgo, and derives the closing value from those. Every
 * public method follows the same sequence: choose or assemble a SQL text, get a command from
 * DpaConnectionManager.ConfigureCommand with the caller's connection, transaction and database
 * name, bind parameters, read the results, then pass the command's connection and the transaction
 * to DpaConnectionManager.CloseConnection. The Tafkik flag switches the two list-returning reports
 * to queries that split in-range price movements into per-OperKind columns. The DataSet variants
 * return grid-ready columns, and InvIsOK lists inventories whose movement total disagrees with the
 * accounting documents.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using DPA.CommonLibrary;
using Inventory.Entity;


namespace Inventory.Data
{
   /// <summary>
   /// Declares only static query methods and no fields of its own, so calls share no state beyond
   /// the connection and transaction the caller passes in.
   /// </summary>
   public class GardeshMojodiDAL : BaseData
    {
        /// <summary>
        /// Returns one InvGardeshModel per inventory, ordered by InvCode. An inventory is included
        /// when the user identified by GuCode is linked to it through InvUser and it has at least
        /// one View_SanadKala row in FinancialYear up to ToDate. FromDate and ToDate are bound as
        /// strings and compared with OperDate in SQL, and BETWEEN makes both ends of the range
        /// inclusive. Passing an empty SefareshNo or RadyabiNo turns that filter off. GFirstSanadID
        /// and GCloseYearSanadID matter only when Tafkik is false.
        /// </summary>
        public static List<InvGardeshModel> SelectInvGardesh(string FromDate, string ToDate, string SefareshNo, string RadyabiNo, int FinancialYear, Guid GuCode, bool Tafkik, Guid GFirstSanadID, Guid GCloseYearSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Both query texts start from two legs: the per-inventory net of VaredePrice minus
            // SaderePrice before FromDate as FirstPrice, and the in-range sums. Both keep only
            // inventories linked to GuCode in InvUser. The Tafkik text in the else branch instead
            // cuts the in-range rows into six non-overlapping legs by OperKind. These feed the
            // general income and outgo columns, Buy/Sale for OperKind 133 or 134 with OperKindCode
            // 1, Tolid for 150, Balance for 136, Transfer for 135 and Wield for 139. It has no
            // ledger lookups.
            string sqlCommand;
            // The non-split text adds three OUTER APPLY lookups into tblSanadrad joined to
            // tblSanad. They match the inventory's GAccID and its GTafzilID in any of the three
            // sub-detail columns, with Status below 9. They return the ledger balance before
            // FromDate or on the GFirstSanadID document, and the in-range debit and credit split
            // into Operkind 110 and all other Operkind values. The in-range lookups skip the first
            // and close-year documents. The ISNULL-wrapped apply columns sit in the GROUP BY
            // because each is one value per inventory, so grouping on them still yields one row
            // per GInvID.
            if (!Tafkik)
                sqlCommand = @"SELECT InvGardesh.GInvID, InvCode, InvName, SUM(FirstPrice) AS FirstPrice, ISNULL(FirstPrice_AccSanad, 0) AS FirstPrice_AccSanad, 
	SUM(IncomePrice) AS IncomePrice, ISNULL(IncomePrice_HndSanad, 0) AS IncomePrice_HndSanad, ISNULL(IncomePrice_ThrSanad, 0) AS IncomePrice_ThrSanad, 
	SUM(OutgoPrice) AS OutgoPrice, ISNULL(OutgoPrice_HndSanad, 0) AS OutgoPrice_HndSanad, ISNULL(OutgoPrice_ThrSanad, 0) AS OutgoPrice_ThrSanad
FROM  (SELECT VSK.GInvId, SUM(VSK.VaredePrice) - SUM(VSK.SaderePrice) AS FirstPrice, 0 AS IncomePrice, 0 AS OutgoPrice
        FROM dbo.View_SanadKala AS VSK 
        WHERE OperDate < @FromDate And FinancialYear = @FinancialYear AND (VSK.SefareshNo = @SefareshNo OR @SefareshNo = '') AND (VSK.RadyabiNo = @RadyabiNo OR @RadyabiNo = '')
        GROUP BY VSK.GInvId 
        UNION ALL
        SELECT VSK.GInvId, 0 AS FirstPrice, SUM(VSK.VaredePrice) AS IncomePrice, SUM(VSK.SaderePrice) AS OutgoPrice
        FROM dbo.View_SanadKala AS VSK 
        WHERE OperDate Between @FromDate AND @ToDate And FinancialYear = @FinancialYear 
			AND (SefareshNo = @SefareshNo OR @SefareshNo = '') AND (RadyabiNo = @RadyabiNo OR @RadyabiNo = '')
        GROUP BY VSK.GInvID) AS InvGardesh INNER JOIN dbo.tblInv ON dbo.tblInv.GInvID = InvGardesh.GInvID OUTER APPLY
			(SELECT SUM(Debit) - SUM(Credit) AS FirstPrice_AccSanad
			 FROM dbo.tblSanadrad INNER JOIN dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID
			 WHERE [Status] < 9 AND GAccID = tblInv.GAccID AND (GSubDetailID = tblInv.GTafzilID OR GSubDetailID5 = tblInv.GTafzilID OR GSubDetailID6 = tblInv.GTafzilID)
				AND FinancialYear = @FinancialYear AND (SanadDate < @FromDate OR tblSanad.GSanadID = @GFirstSanadID)) AS Snd 
				OUTER APPLY
			(SELECT SUM(Debit) AS IncomePrice_HndSanad, SUM(Credit) AS OutgoPrice_HndSanad
			 FROM dbo.tblSanadrad INNER JOIN dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID
			 WHERE [Status] < 9 AND Operkind = 110 AND GAccID = tblInv.GAccID AND (GSubDetailID = tblInv.GTafzilID OR GSubDetailID5 = tblInv.GTafzilID OR GSubDetailID6 = tblInv.GTafzilID)
				AND FinancialYear = @FinancialYear AND SanadDate BETWEEN @FromDate AND @ToDate AND tblSanad.GSanadID NOT IN (@GFirstSanadID, @GCloseYearSanadID)) AS SndHnd 
				OUTER APPLY
			(SELECT SUM(Debit) AS IncomePrice_ThrSanad, SUM(Credit) AS OutgoPrice_ThrSanad
			 FROM dbo.tblSanadrad INNER JOIN dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID
			 WHERE [Status] < 9 AND Operkind <> 110 AND GAccID = tblInv.GAccID AND (GSubDetailID = tblInv.GTafzilID OR GSubDetailID5 = tblInv.GTafzilID OR GSubDetailID6 = tblInv.GTafzilID)
			AND FinancialYear = @FinancialYear AND SanadDate BETWEEN @FromDate AND @ToDate AND tblSanad.GSanadID NOT IN (@GFirstSanadID, @GCloseYearSanadID)) AS SndThr
		INNER JOIN InvUser ON InvUser.GInvID = InvGardesh.GInvID
WHERE InvUser.GuCode = @GuCode
GROUP BY InvGardesh.GInvID, InvCode, InvName, ISNULL(FirstPrice_AccSanad, 0), ISNULL(IncomePrice_HndSanad, 0),
	ISNULL(IncomePrice_ThrSanad, 0), ISNULL(OutgoPrice_HndSanad, 0), ISNULL(OutgoPrice_ThrSanad, 0)
ORDER BY InvCode";
            else
                sqlCommand = @"SELECT InvGardesh.GInvID, InvCode, InvName, SUM(FirstPrice) AS FirstPrice, SUM(IncomePrice) AS IncomePrice, SUM(OutgoPrice) AS OutgoPrice,
			  SUM(IncomeBuyPrice) AS IncomeBuyPrice, SUM(IncomeTolidPrice) AS IncomeTolidPrice, SUM(IncomeBalancePrice) AS IncomeBalancePrice, SUM(IncomeTransferPrice) AS IncomeTransferPrice, SUM(IncomeWieldPrice) AS IncomeWieldPrice, 
			  SUM(OutgoSalePrice) AS OutgoSalePrice, SUM(OutgoTolidPrice) AS OutgoTolidPrice, SUM(OutgoBalancePrice) AS OutgoBalancePrice, SUM(OutgoTransferPrice) AS OutgoTransferPrice, SUM(OutgoWieldPrice) AS OutgoWieldPrice
FROM  (SELECT View_SanadKala.GInvId, dbo.tblInv.InvCode, dbo.tblInv.InvName, SUM(dbo.View_SanadKala.VaredePrice) - SUM(dbo.View_SanadKala.SaderePrice) AS FirstPrice, 0 AS IncomePrice, 0 AS OutgoPrice,
			  0 AS IncomeBuyPrice, 0 AS IncomeTolidPrice, 0 AS IncomeBalancePrice, 0 AS IncomeTransferPrice, 0 AS IncomeWieldPrice, 
			  0 AS OutgoSalePrice, 0 AS OutgoTolidPrice, 0 AS OutgoBalancePrice, 0 AS OutgoTransferPrice, 0 AS OutgoWieldPrice
		FROM dbo.tblInv INNER JOIN dbo.View_SanadKala ON dbo.tblInv.GInvID = dbo.View_SanadKala.GInvID
		Where OperDate < @FromDate And FinancialYear = @FinancialYear AND (View_SanadKala.SefareshNo = @SefareshNo OR @SefareshNo = '') AND (View_SanadKala.RadyabiNo = @RadyabiNo OR @RadyabiNo = '')
		GROUP BY View_SanadKala.GInvId, dbo.tblInv.InvCode, dbo.tblInv.InvName 
		UNION ALL
		SELECT View_SanadKala.GInvId, dbo.tblInv.InvCode, dbo.tblInv.InvName, 0 AS FirstPrice, SUM(dbo.View_SanadKala.VaredePrice) AS IncomePrice, SUM(dbo.View_SanadKala.SaderePrice) AS OutgoPrice,
			  0 AS IncomeBuyPrice, 0 AS IncomeTolidPrice, 0 AS IncomeBalancePrice, 0 AS IncomeTransferPrice, 0 AS IncomeWieldPrice, 
			  0 AS OutgoSalePrice, 0 AS OutgoTolidPrice, 0 AS OutgoBalancePrice, 0 AS OutgoTransferPrice, 0 AS OutgoWieldPrice
		FROM dbo.tblInv INNER JOIN dbo.View_SanadKala ON dbo.tblInv.GInvID = dbo.View_SanadKala.GInvID
		WHERE (OperKind NOT IN (133, 134, 135, 136, 139, 150) OR (OperKind IN (133, 134) AND OperKindCode <> 1))
			AND OperDate Between @FromDate And @ToDate And FinancialYear = @FinancialYear  AND (SefareshNo = @SefareshNo OR @SefareshNo = '') AND (RadyabiNo = @RadyabiNo OR @RadyabiNo = '')
		GROUP BY View_SanadKala.GInvID, tblInv.InvCode, tblInv.InvName
		UNION ALL
		SELECT View_SanadKala.GInvId, dbo.tblInv.InvCode, dbo.tblInv.InvName, 0 AS FirstPrice, 0 AS IncomePrice, 0 AS OutgoPrice,
			  SUM(dbo.View_SanadKala.VaredePrice) AS IncomeBuyPrice, 0 AS IncomeTolidPrice, 0 AS IncomeBalancePrice, 0 AS IncomeTransferPrice, 0 AS IncomeWieldPrice, 
			  SUM(dbo.View_SanadKala.SaderePrice) AS OutgoSalePrice, 0 AS OutgoTolidPrice, 0 AS OutgoBalancePrice, 0 AS OutgoTransferPrice, 0 AS OutgoWieldPrice
		FROM dbo.tblInv INNER JOIN dbo.View_SanadKala ON dbo.tblInv.GInvID = dbo.View_SanadKala.GInvID
		WHERE OperKind IN (133, 134) AND OperKindCode = 1 AND OperDate Between @FromDate And @ToDate And FinancialYear = @FinancialYear  AND (SefareshNo = @SefareshNo OR @SefareshNo = '') AND (RadyabiNo = @RadyabiNo OR @RadyabiNo = '')
		GROUP BY View_SanadKala.GInvID, tblInv.InvCode, tblInv.InvName
		UNION ALL
		SELECT View_SanadKala.GInvId, dbo.tblInv.InvCode, dbo.tblInv.InvName, 0 AS FirstPrice, 0 AS IncomePrice, 0 AS OutgoPrice,
			  0 AS IncomeBuyPrice, SUM(dbo.View_SanadKala.VaredePrice) AS IncomeTolidPrice, 0 AS IncomeBalancePrice, 0 AS IncomeTransferPrice, 0 AS IncomeWieldPrice, 
			  0 AS OutgoSalePrice, SUM(dbo.View_SanadKala.SaderePrice) AS OutgoTolidPrice, 0 AS OutgoBalancePrice, 0 AS OutgoTransferPrice, 0 AS OutgoWieldPrice
		FROM dbo.tblInv INNER JOIN dbo.View_SanadKala ON dbo.tblInv.GInvID = dbo.View_SanadKala.GInvID
		WHERE OperKind = 150 AND OperDate Between @FromDate And @ToDate And FinancialYear = @FinancialYear  AND (SefareshNo = @SefareshNo OR @SefareshNo = '') AND (RadyabiNo = @RadyabiNo OR @RadyabiNo = '')
		GROUP BY View_SanadKala.GInvID, tblInv.InvCode, tblInv.InvName
		UNION ALL
		SELECT View_SanadKala.GInvId, dbo.tblInv.InvCode, dbo.tblInv.InvName, 0 AS FirstPrice, 0 AS IncomePrice, 0 AS OutgoPrice,
			  0 AS IncomeBuyPrice, 0 AS IncomeTolidPrice, SUM(dbo.View_SanadKala.VaredePrice) AS IncomeBalancePrice, 0 AS IncomeTransferPrice, 0 AS IncomeWieldPrice, 
			  0 AS OutgoSalePrice, 0 AS OutgoTolidPrice, SUM(dbo.View_SanadKala.SaderePrice) AS OutgoBalancePrice, 0 AS OutgoTransferPrice, 0 AS OutgoWieldPrice
		FROM dbo.tblInv INNER JOIN dbo.View_SanadKala ON dbo.tblInv.GInvID = dbo.View_SanadKala.GInvID
		WHERE OperKind = 136 AND OperDate Between @FromDate And @ToDate And FinancialYear = @FinancialYear  AND (SefareshNo = @SefareshNo OR @SefareshNo = '') AND (RadyabiNo = @RadyabiNo OR @RadyabiNo = '')
		GROUP BY View_SanadKala.GInvID, tblInv.InvCode, tblInv.InvName
		UNION ALL
		SELECT View_SanadKala.GInvId, dbo.tblInv.InvCode, dbo.tblInv.InvName, 0 AS FirstPrice, 0 AS IncomePrice, 0 AS OutgoPrice,
			  0 AS IncomeBuyPrice, 0 AS IncomeTolidPrice, 0 AS IncomeBalancePrice, SUM(dbo.View_SanadKala.VaredePrice) AS IncomeTransferPrice, 0 AS IncomeWieldPrice, 
			  0 AS OutgoSalePrice, 0 AS OutgoTolidPrice, 0 AS OutgoBalancePrice, SUM(dbo.View_SanadKala.SaderePrice) AS OutgoTransferPrice, 0 AS OutgoWieldPrice
		FROM dbo.tblInv INNER JOIN dbo.View_SanadKala ON dbo.tblInv.GInvID = dbo.View_SanadKala.GInvID
		WHERE OperKind = 135 AND OperDate Between @FromDate And @ToDate And FinancialYear = @FinancialYear  AND (SefareshNo = @SefareshNo OR @SefareshNo = '') AND (RadyabiNo = @RadyabiNo OR @RadyabiNo = '')
		GROUP BY View_SanadKala.GInvID, tblInv.InvCode, tblInv.InvName
		UNION ALL
		SELECT View_SanadKala.GInvId, dbo.tblInv.InvCode, dbo.tblInv.InvName, 0 AS FirstPrice, 0 AS IncomePrice, 0 AS OutgoPrice,
			  0 AS IncomeBuyPrice, 0 AS IncomeTolidPrice, 0 AS IncomeBalancePrice, 0 AS IncomeTransferPrice, SUM(dbo.View_SanadKala.VaredePrice) AS IncomeWieldPrice, 
			  0 AS OutgoSalePrice, 0 AS OutgoTolidPrice, 0 AS OutgoBalancePrice, 0 AS OutgoTransferPrice, SUM(dbo.View_SanadKala.SaderePrice) AS OutgoWieldPrice
		FROM dbo.tblInv INNER JOIN dbo.View_SanadKala ON dbo.tblInv.GInvID = dbo.View_SanadKala.GInvID
		WHERE OperKind = 139 AND OperDate Between @FromDate And @ToDate And FinancialYear = @FinancialYear  AND (SefareshNo = @SefareshNo OR @SefareshNo = '') AND (RadyabiNo = @RadyabiNo OR @RadyabiNo = '')
		GROUP BY View_SanadKala.GInvID, tblInv.InvCode, tblInv.InvName) AS InvGardesh INNER JOIN InvUser 
	ON InvUser.GInvID = InvGardesh.GInvID
WHERE InvUser.GuCode = @GuCode
GROUP BY InvGardesh.GInvID, InvCode, InvName
ORDER BY InvCode";



            // The caller's connection, transaction and database name go straight to
            // ConfigureCommand. The same sqlTran is handed to CloseConnection once reading ends.
            SqlCommand dbCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            dbCmd.CommandText = sqlCommand;
            // AddWithValue infers each SQL type from the .NET value: the date and filter strings
            // become nvarchar, FinancialYear an int and GuCode a uniqueidentifier.
            dbCmd.Parameters.AddWithValue("@FromDate", FromDate);
            dbCmd.Parameters.AddWithValue("@ToDate", ToDate);
            dbCmd.Parameters.AddWithValue("@SefareshNo", SefareshNo);
            dbCmd.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
            dbCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // GuCode is matched against InvUser.GuCode in the outer WHERE of both texts, so a code
            // linked to no inventory returns an empty list.
            dbCmd.Parameters.AddWithValue("@GuCode", GuCode);
            // Only the non-Tafkik text references these two document IDs. GFirstSanadID is
            // included in the opening ledger balance and excluded from the in-range ledger sums,
            // so the opening document counts toward FirstPrice_AccSanad and never toward the
            // period columns.
            if (!Tafkik)
            {
                dbCmd.Parameters.AddWithValue("@GFirstSanadID", GFirstSanadID);
                dbCmd.Parameters.AddWithValue("@GCloseYearSanadID", GCloseYearSanadID);
            }

            // The reader is consumed in one forward pass. Its column set depends on Tafkik, so
            // each branch below reads only the names its own query returns.
            IDataReader dbreader = dbCmd.ExecuteReader();

            List<InvGardeshModel> Entities = new List<InvGardeshModel>();

            while (dbreader.Read())
            {
                // A fresh model per row. Any decimal field whose column is DBNull is simply left
                // unassigned.
                InvGardeshModel InvGardeshModel = new InvGardeshModel();

                if (!Tafkik)
                {
                    // InvName and InvCode are read without a DBNull check, and ToString on DBNull
                    // yields an empty string.
                    InvGardeshModel.InvName = dbreader["InvName"].ToString();
                    if (dbreader["FirstPrice"] != System.DBNull.Value) InvGardeshModel.FirstPrice = decimal.Parse(dbreader["FirstPrice"].ToString());
                    if (dbreader["IncomePrice"] != System.DBNull.Value) InvGardeshModel.IncomePrice = decimal.Parse(dbreader["IncomePrice"].ToString());
                    InvGardeshModel.InvCode = dbreader["InvCode"].ToString();
                    if (dbreader["GInvID"] != System.DBNull.Value) InvGardeshModel.GInvID = new Guid(dbreader["GInvID"].ToString());
                    if (dbreader["OutgoPrice"] != System.DBNull.Value) InvGardeshModel.OutgoPrice = decimal.Parse(dbreader["OutgoPrice"].ToString());
                    // FirstPrice_AccSanad and the Hnd/Thr ledger columns come from the OUTER APPLY
                    // lookups and are wrapped in ISNULL in SQL. They are stored next to the kardex
                    // values but do not enter LastPrice.
                    if (dbreader["FirstPrice_AccSanad"] != System.DBNull.Value) InvGardeshModel.FirstPrice_AccSanad = decimal.Parse(dbreader["FirstPrice_AccSanad"].ToString());
                    if (dbreader["IncomePrice_HndSanad"] != System.DBNull.Value) InvGardeshModel.IncomePrice_HndSanad = decimal.Parse(dbreader["IncomePrice_HndSanad"].ToString());
                    if (dbreader["IncomePrice_ThrSanad"] != System.DBNull.Value) InvGardeshModel.IncomePrice_ThrSanad = decimal.Parse(dbreader["IncomePrice_ThrSanad"].ToString());
                    if (dbreader["OutgoPrice_HndSanad"] != System.DBNull.Value) InvGardeshModel.OutgoPrice_HndSanad = decimal.Parse(dbreader["OutgoPrice_HndSanad"].ToString());
                    if (dbreader["OutgoPrice_ThrSanad"] != System.DBNull.Value) InvGardeshModel.OutgoPrice_ThrSanad = decimal.Parse(dbreader["OutgoPrice_ThrSanad"].ToString());
                    // The closing value uses kardex columns only: FirstPrice 1000, IncomePrice 400
                    // and OutgoPrice 250 give a LastPrice of 1150.
                    InvGardeshModel.LastPrice = (InvGardeshModel.FirstPrice + InvGardeshModel.IncomePrice) - InvGardeshModel.OutgoPrice;
                }
                // Tafkik does not change inside the loop, so exactly one of the two branches runs
                // for each row.
                if (Tafkik)
                {
                    // The Tafkik query returns no ledger columns, so only the kardex values and
                    // the six split pairs are read here.
                    if (dbreader["FirstPrice"] != System.DBNull.Value) InvGardeshModel.FirstPrice = decimal.Parse(dbreader["FirstPrice"].ToString());
                    if (dbreader["IncomePrice"] != System.DBNull.Value) InvGardeshModel.IncomePrice = decimal.Parse(dbreader["IncomePrice"].ToString());
                    InvGardeshModel.InvCode = dbreader["InvCode"].ToString();
                    if (dbreader["GInvID"] != System.DBNull.Value) InvGardeshModel.GInvID = new Guid(dbreader["GInvID"].ToString());
                    InvGardeshModel.InvName = dbreader["InvName"].ToString();
                    // Split values are parsed after prefixing "0" to their text, so a reader value
                    // of 250.00 is parsed as "0250.00" and yields 250.00.
                    if (dbreader["OutgoPrice"] != System.DBNull.Value) InvGardeshModel.OutgoPrice = decimal.Parse("0" + dbreader["OutgoPrice"].ToString());
                    InvGardeshModel.LastPrice = (InvGardeshModel.FirstPrice + InvGardeshModel.IncomePrice) - InvGardeshModel.OutgoPrice;

                    if (dbreader["IncomeBalancePrice"] != System.DBNull.Value) InvGardeshModel.IncomeBalancePrice = decimal.Parse("0" + dbreader["IncomeBalancePrice"].ToString());
                    if (dbreader["IncomeBuyPrice"] != System.DBNull.Value) InvGardeshModel.IncomeBuyPrice = decimal.Parse("0" + dbreader["IncomeBuyPrice"].ToString());
                    if (dbreader["IncomeTolidPrice"] != System.DBNull.Value) InvGardeshModel.IncomeTolidPrice = decimal.Parse("0" + dbreader["IncomeTolidPrice"].ToString());
                    if (dbreader["IncomeTransferPrice"] != System.DBNull.Value) InvGardeshModel.IncomeTransferPrice = decimal.Parse("0" + dbreader["IncomeTransferPrice"].ToString());
                    if (dbreader["IncomeWieldPrice"] != System.DBNull.Value) InvGardeshModel.IncomeWieldPrice = decimal.Parse("0" + dbreader["IncomeWieldPrice"].ToString());
                    if (dbreader["OutgoBalancePrice"] != System.DBNull.Value) InvGardeshModel.OutgoBalancePrice = decimal.Parse("0" + dbreader["OutgoBalancePrice"].ToString());
                    if (dbreader["OutgoSalePrice"] != System.DBNull.Value) InvGardeshModel.OutgoSalePrice = decimal.Parse("0" + dbreader["OutgoSalePrice"].ToString());
                    if (dbreader["OutgoTolidPrice"] != System.DBNull.Value) InvGardeshModel.OutgoTolidPrice = decimal.Parse("0" + dbreader["OutgoTolidPrice"].ToString());
                    if (dbreader["OutgoTransferPrice"] != System.DBNull.Value) InvGardeshModel.OutgoTransferPrice = decimal.Parse("0" + dbreader["OutgoTransferPrice"].ToString());
                    if (dbreader["OutgoWieldPrice"] != System.DBNull.Value) InvGardeshModel.OutgoWieldPrice = decimal.Parse("0" + dbreader["OutgoWieldPrice"].ToString());

                    // The closing value covers all legs. Because the six SQL legs do not overlap,
                    // adding every income column and subtracting every outgo column counts each
                    // in-range movement once. For example, FirstPrice 1000, IncomePrice 100,
                    // IncomeBuyPrice 300, OutgoPrice 50 and OutgoSalePrice 200 give 1000 + 400 -
                    // 250 = 1150.
                    InvGardeshModel.LastPrice = InvGardeshModel.FirstPrice + InvGardeshModel.IncomePrice + InvGardeshModel.IncomeBalancePrice
                        + InvGardeshModel.IncomeBuyPrice + InvGardeshModel.IncomeTolidPrice + InvGardeshModel.IncomeTransferPrice + InvGardeshModel.IncomeWieldPrice
                        - (InvGardeshModel.OutgoPrice + InvGardeshModel.OutgoBalancePrice + InvGardeshModel.OutgoSalePrice
                        + InvGardeshModel.OutgoTolidPrice + InvGardeshModel.OutgoTransferPrice + InvGardeshModel.OutgoWieldPrice);

                }
                Entities.Add(InvGardeshModel);
            }
            dbreader.Close();
            DpaConnectionManager.CloseConnection(dbCmd.Connection, sqlTran);
            return Entities;
        }

        /// <summary>
        /// Returns one KalaGardeshModel per item moving through inventory GInvID in FinancialYear.
        /// Each has opening, in-range and closing figures for price, Amount (Varede/Sadere) and
        /// Scale (VaredeScale/SadereScale). Tafkik adds the same six per-OperKind price splits as
        /// SelectInvGardesh, and TafkikSefRad further splits each item by SefareshNo and RadyabiNo.
        /// Items whose InvKalaTypeID has no InvKalaType row are dropped by the inner join. The
        /// query has no ORDER BY, so row order is not fixed. No InvUser restriction applies here.
        /// </summary>
        public static List<KalaGardeshModel> SelectKalaGardesh(Guid GInvID, string FromDate, string ToDate, string SefareshNo, string RadyabiNo, int FinancialYear, bool Tafkik, bool TafkikSefRad, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlCommand;

            if (!Tafkik)
            {
                // The non-split text has a pre-FromDate net leg and an in-range leg, merged per
                // item by the outer GROUP BY. #SEFRAD# is a placeholder replaced before execution,
                // so the stored text is not runnable as it stands.
                sqlCommand = @"SELECT  GKalaID, KalaNo, KalaName, FaniNo, KalaLabel, InvKalaTypeName, Vahed1#SEFRAD#, SUM(FirstAmount) AS FirstAmount, SUM(FirstScale) AS FirstScale, SUM(FirstPrice) AS FirstPrice, SUM(IncomePrice) AS IncomePrice, 
	SUM(OutgoPrice) AS OutgoPrice, SUM(IncomeAmount) AS IncomeAmount, SUM(IncomeScale) AS IncomeScale, SUM(OutgoAmount) AS OutgoAmount, SUM(OutgoScale) AS OutgoScale
FROM   (SELECT dbo.View_SanadKala.GKalaID, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, FaniNo, KalaLabel, InvKalaTypeID, SUM(dbo.View_SanadKala.Varede) - SUM(dbo.View_SanadKala.Sadere) AS FirstAmount, 
	SUM(dbo.View_SanadKala.VaredeScale) - SUM(dbo.View_SanadKala.SadereScale) AS FirstScale, SUM(dbo.View_SanadKala.VaredePrice) - SUM(dbo.View_SanadKala.SaderePrice) AS FirstPrice, 
	0 AS IncomePrice, 0 AS OutgoPrice, 0 AS IncomeAmount, 0 AS IncomeScale, 0 AS OutgoAmount, 0 AS OutgoScale, dbo.tblKala.Vahed1#SEFRAD#
    FROM dbo.tblKala INNER JOIN dbo.View_SanadKala ON dbo.tblKala.GKalaID = dbo.View_SanadKala.GKalaID
    WHERE FinancialYear = @FinancialYear 
		  AND View_SanadKala.GInvID = @GInvID 
		  AND OperDate < @FromDate 
          AND (View_SanadKala.SefareshNo = @SefareshNo OR @SefareshNo = '') 
		  AND (View_SanadKala.RadyabiNo = @RadyabiNo OR @RadyabiNo = '')
    GROUP BY View_SanadKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, FaniNo, KalaLabel, InvKalaTypeID, dbo.tblKala.Vahed1#SEFRAD#
    UNION ALL
    SELECT  View_SanadKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, FaniNo, KalaLabel, InvKalaTypeID, 0 AS FirstAmount, 0 AS FirstScale, 0 AS FirstPrice, SUM(View_SanadKala.VaredePrice) AS IncomePrice, 
            SUM(View_SanadKala.SaderePrice) AS OutgoPrice, SUM(View_SanadKala.Varede) AS IncomeAmount, SUM(View_SanadKala.VaredeScale) AS IncomeScale,
			SUM(View_SanadKala.Sadere) AS OutgoAmount, SUM(View_SanadKala.SadereScale) AS OutgoScale, dbo.tblKala.Vahed1#SEFRAD#
    FROM dbo.tblKala INNER JOIN dbo.View_SanadKala ON dbo.tblKala.GKalaID = dbo.View_SanadKala.GKalaID
    WHERE FinancialYear = @FinancialYear
		  AND OperDate Between @FromDate AND @ToDate 
		  AND View_SanadKala.GInvID = @GInvID 
          AND (View_SanadKala.SefareshNo = @SefareshNo OR @SefareshNo = '') 
		  AND (View_SanadKala.RadyabiNo = @RadyabiNo OR @RadyabiNo = '')
    GROUP BY View_SanadKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, FaniNo, KalaLabel, InvKalaTypeID, dbo.tblKala.Vahed1#SEFRAD#) AS KalaGardesh INNER JOIN
		InvKalaType ON InvKalaType.InvKalaTypeID = KalaGardesh.InvKalaTypeID
GROUP BY GKalaID, KalaNo, KalaName, FaniNo, KalaLabel, InvKalaTypeName, Vahed1#SEFRAD#";
            }

            else
            {
                // In the split text the price columns follow the six OperKind legs. Every leg also
                // sums Varede, VaredeScale, Sadere and SadereScale, so IncomeAmount, IncomeScale,
                // OutgoAmount and OutgoScale cover every in-range movement while only the prices
                // are divided.
                sqlCommand = @"SELECT  GKalaID, KalaNo, KalaName, FaniNo, KalaLabel, InvKalaTypeName, Vahed1#SEFRAD#, SUM(FirstAmount) AS FirstAmount, SUM(FirstScale) AS FirstScale, SUM(FirstPrice) AS FirstPrice, SUM(IncomePrice) AS IncomePrice, 
	SUM(OutgoPrice) AS OutgoPrice, SUM(IncomeAmount) AS IncomeAmount, SUM(IncomeScale) AS IncomeScale, SUM(OutgoAmount) AS OutgoAmount, SUM(OutgoScale) AS OutgoScale,
	SUM(IncomeBuyPrice) AS IncomeBuyPrice, SUM(IncomeTolidPrice) AS IncomeTolidPrice, SUM(IncomeBalancePrice) AS IncomeBalancePrice, SUM(IncomeTransferPrice) AS IncomeTransferPrice, SUM(IncomeWieldPrice) AS IncomeWieldPrice, 
	SUM(OutgoSalePrice) AS OutgoSalePrice, SUM(OutgoTolidPrice) AS OutgoTolidPrice, SUM(OutgoBalancePrice) AS OutgoBalancePrice, SUM(OutgoTransferPrice) AS OutgoTransferPrice, SUM(OutgoWieldPrice) AS OutgoWieldPrice
FROM   (SELECT dbo.View_SanadKala.GKalaID, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, FaniNo, KalaLabel, InvKalaTypeID, SUM(dbo.View_SanadKala.Varede) - SUM(dbo.View_SanadKala.Sadere) AS FirstAmount, 
			SUM(dbo.View_SanadKala.VaredeScale) - SUM(dbo.View_SanadKala.SadereScale) AS FirstScale, SUM(dbo.View_SanadKala.VaredePrice) - SUM(dbo.View_SanadKala.SaderePrice) AS FirstPrice, 0 AS IncomePrice, 0 AS OutgoPrice, 
			0 AS IncomeBuyPrice, 0 AS IncomeTolidPrice, 0 AS IncomeBalancePrice, 0 AS IncomeTransferPrice, 0 AS IncomeWieldPrice, 
			0 AS OutgoSalePrice, 0 AS OutgoTolidPrice, 0 AS OutgoBalancePrice, 0 AS OutgoTransferPrice, 0 AS OutgoWieldPrice, 
			0 AS IncomeAmount, 0 AS IncomeScale, 0 AS OutgoAmount, 0 AS OutgoScale, dbo.tblKala.Vahed1#SEFRAD#
		FROM dbo.tblKala INNER JOIN dbo.View_SanadKala ON dbo.tblKala.GKalaID = dbo.View_SanadKala.GKalaID
		WHERE View_SanadKala.GInvID = @GInvID AND OperDate < @FromDate AND FinancialYear = @FinancialYear 
            AND (View_SanadKala.SefareshNo = @SefareshNo OR @SefareshNo = '') AND (View_SanadKala.RadyabiNo = @RadyabiNo OR @RadyabiNo = '')
		GROUP BY View_SanadKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, FaniNo, KalaLabel, InvKalaTypeID, dbo.tblKala.Vahed1#SEFRAD#
		UNION ALL
		SELECT View_SanadKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, FaniNo, KalaLabel, InvKalaTypeID, 0 AS FirstAmount, 0 AS FirstScale, 0 AS FirstPrice, SUM(dbo.View_SanadKala.VaredePrice) AS IncomePrice, SUM(dbo.View_SanadKala.SaderePrice) AS OutgoPrice,
			0 AS IncomeBuyPrice, 0 AS IncomeTolidPrice, 0 AS IncomeBalancePrice, 0 AS IncomeTransferPrice, 0 AS IncomeWieldPrice, 
			0 AS OutgoSalePrice, 0 AS OutgoTolidPrice, 0 AS OutgoBalancePrice, 0 AS OutgoTransferPrice, 0 AS OutgoWieldPrice, 
			SUM(View_SanadKala.Varede) AS IncomeAmount, SUM(View_SanadKala.VaredeScale) AS IncomeScale,
			SUM(View_SanadKala.Sadere) AS OutgoAmount, SUM(View_SanadKala.SadereScale) AS OutgoScale, dbo.tblKala.Vahed1#SEFRAD#
		FROM dbo.tblKala INNER JOIN dbo.View_SanadKala ON dbo.tblKala.GKalaID = dbo.View_SanadKala.GKalaID
		WHERE (OperKind NOT IN (133, 134, 135, 136, 139, 150) OR (OperKind IN (133, 134) AND OperKindCode <> 1))
			AND View_SanadKala.GInvID = @GInvID AND OperDate BETWEEN @FromDate AND @ToDate AND FinancialYear = @FinancialYear  AND (SefareshNo = @SefareshNo OR @SefareshNo = '') AND (RadyabiNo = @RadyabiNo OR @RadyabiNo = '')
		GROUP BY View_SanadKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, FaniNo, KalaLabel, InvKalaTypeID, dbo.tblKala.Vahed1#SEFRAD#
		UNION ALL
		SELECT View_SanadKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, FaniNo, KalaLabel, InvKalaTypeID, 0 AS FirstAmount, 0 AS FirstScale, 0 AS FirstPrice, 0 AS IncomePrice, 0 AS OutgoPrice,
			SUM(dbo.View_SanadKala.VaredePrice) AS IncomeBuyPrice, 0 AS IncomeTolidPrice, 0 AS IncomeBalancePrice, 0 AS IncomeTransferPrice, 0 AS IncomeWieldPrice, 
			SUM(dbo.View_SanadKala.SaderePrice) AS OutgoSalePrice, 0 AS OutgoTolidPrice, 0 AS OutgoBalancePrice, 0 AS OutgoTransferPrice, 0 AS OutgoWieldPrice, 
			SUM(View_SanadKala.Varede) AS IncomeAmount, SUM(View_SanadKala.VaredeScale) AS IncomeScale,
			SUM(View_SanadKala.Sadere) AS OutgoAmount, SUM(View_SanadKala.SadereScale) AS OutgoScale, dbo.tblKala.Vahed1#SEFRAD#
		FROM dbo.tblKala INNER JOIN dbo.View_SanadKala ON dbo.tblKala.GKalaID = dbo.View_SanadKala.GKalaID
		WHERE OperKind IN (133, 134) AND OperKindCode = 1 AND View_SanadKala.GInvID = @GInvID AND OperDate BETWEEN @FromDate AND @ToDate AND FinancialYear = @FinancialYear  AND (SefareshNo = @SefareshNo OR @SefareshNo = '') AND (RadyabiNo = @RadyabiNo OR @RadyabiNo = '')
		GROUP BY View_SanadKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, FaniNo, KalaLabel, InvKalaTypeID, dbo.tblKala.Vahed1#SEFRAD#
		UNION ALL
		SELECT View_SanadKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, FaniNo, KalaLabel, InvKalaTypeID, 0 AS FirstAmount, 0 AS FirstScale, 0 AS FirstPrice, 0 AS IncomePrice, 0 AS OutgoPrice,
			0 AS IncomeBuyPrice, SUM(dbo.View_SanadKala.VaredePrice) AS IncomeTolidPrice, 0 AS IncomeBalancePrice, 0 AS IncomeTransferPrice, 0 AS IncomeWieldPrice, 
			0 AS OutgoSalePrice, SUM(dbo.View_SanadKala.SaderePrice) AS OutgoTolidPrice, 0 AS OutgoBalancePrice, 0 AS OutgoTransferPrice, 0 AS OutgoWieldPrice, 
			SUM(View_SanadKala.Varede) AS IncomeAmount, SUM(View_SanadKala.VaredeScale) AS IncomeScale,
			SUM(View_SanadKala.Sadere) AS OutgoAmount, SUM(View_SanadKala.SadereScale) AS OutgoScale, dbo.tblKala.Vahed1#SEFRAD#
		FROM dbo.tblKala INNER JOIN dbo.View_SanadKala ON dbo.tblKala.GKalaID = dbo.View_SanadKala.GKalaID
		WHERE OperKind = 150 AND View_SanadKala.GInvID = @GInvID AND OperDate BETWEEN @FromDate AND @ToDate AND FinancialYear = @FinancialYear  AND (SefareshNo = @SefareshNo OR @SefareshNo = '') AND (RadyabiNo = @RadyabiNo OR @RadyabiNo = '')
		GROUP BY View_SanadKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, FaniNo, KalaLabel, InvKalaTypeID, dbo.tblKala.Vahed1#SEFRAD#
		UNION ALL
		SELECT View_SanadKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, FaniNo, KalaLabel, InvKalaTypeID, 0 AS FirstAmount, 0 AS FirstScale, 0 AS FirstPrice, 0 AS IncomePrice, 0 AS OutgoPrice,
			0 AS IncomeBuyPrice, 0 AS IncomeTolidPrice, SUM(dbo.View_SanadKala.VaredePrice) AS IncomeBalancePrice, 0 AS IncomeTransferPrice, 0 AS IncomeWieldPrice, 
			0 AS OutgoSalePrice, 0 AS OutgoTolidPrice, SUM(dbo.View_SanadKala.SaderePrice) AS OutgoBalancePrice, 0 AS OutgoTransferPrice, 0 AS OutgoWieldPrice, 
			SUM(View_SanadKala.Varede) AS IncomeAmount, SUM(View_SanadKala.VaredeScale) AS IncomeScale,
			SUM(View_SanadKala.Sadere) AS OutgoAmount, SUM(View_SanadKala.SadereScale) AS OutgoScale, dbo.tblKala.Vahed1#SEFRAD#
		FROM dbo.tblKala INNER JOIN dbo.View_SanadKala ON dbo.tblKala.GKalaID = dbo.View_SanadKala.GKalaID
		WHERE OperKind = 136 AND View_SanadKala.GInvID = @GInvID AND OperDate BETWEEN @FromDate AND @ToDate AND FinancialYear = @FinancialYear  AND (SefareshNo = @SefareshNo OR @SefareshNo = '') AND (RadyabiNo = @RadyabiNo OR @RadyabiNo = '')
		GROUP BY View_SanadKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, FaniNo, KalaLabel, InvKalaTypeID, dbo.tblKala.Vahed1#SEFRAD#
		UNION ALL
		SELECT View_SanadKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, FaniNo, KalaLabel, InvKalaTypeID, 0 AS FirstAmount, 0 AS FirstScale, 0 AS FirstPrice, 0 AS IncomePrice, 0 AS OutgoPrice,
			0 AS IncomeBuyPrice, 0 AS IncomeTolidPrice, 0 AS IncomeBalancePrice, SUM(dbo.View_SanadKala.VaredePrice) AS IncomeTransferPrice, 0 AS IncomeWieldPrice, 
			0 AS OutgoSalePrice, 0 AS OutgoTolidPrice, 0 AS OutgoBalancePrice, SUM(dbo.View_SanadKala.SaderePrice) AS OutgoTransferPrice, 0 AS OutgoWieldPrice, 
			SUM(View_SanadKala.Varede) AS IncomeAmount, SUM(View_SanadKala.VaredeScale) AS IncomeScale,
			SUM(View_SanadKala.Sadere) AS OutgoAmount, SUM(View_SanadKala.SadereScale) AS OutgoScale, dbo.tblKala.Vahed1#SEFRAD#
		FROM dbo.tblKala INNER JOIN dbo.View_SanadKala ON dbo.tblKala.GKalaID = dbo.View_SanadKala.GKalaID
		WHERE OperKind = 135 AND View_SanadKala.GInvID = @GInvID AND OperDate BETWEEN @FromDate AND @ToDate AND FinancialYear = @FinancialYear  AND (SefareshNo = @SefareshNo OR @SefareshNo = '') AND (RadyabiNo = @RadyabiNo OR @RadyabiNo = '')
		GROUP BY View_SanadKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, FaniNo, KalaLabel, InvKalaTypeID, dbo.tblKala.Vahed1#SEFRAD#
		UNION ALL
		SELECT View_SanadKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, FaniNo, KalaLabel, InvKalaTypeID, 0 AS FirstAmount, 0 AS FirstScale, 0 AS FirstPrice, 0 AS IncomePrice, 0 AS OutgoPrice,
			0 AS IncomeBuyPrice, 0 AS IncomeTolidPrice, 0 AS IncomeBalancePrice, 0 AS IncomeTransferPrice, SUM(dbo.View_SanadKala.VaredePrice) AS IncomeWieldPrice, 
			0 AS OutgoSalePrice, 0 AS OutgoTolidPrice, 0 AS OutgoBalancePrice, 0 AS OutgoTransferPrice, SUM(dbo.View_SanadKala.SaderePrice) AS OutgoWieldPrice, 
			SUM(View_SanadKala.Varede) AS IncomeAmount, SUM(View_SanadKala.VaredeScale) AS IncomeScale,
			SUM(View_SanadKala.Sadere) AS OutgoAmount, SUM(View_SanadKala.SadereScale) AS OutgoScale, dbo.tblKala.Vahed1#SEFRAD#
		FROM dbo.tblKala INNER JOIN dbo.View_SanadKala ON dbo.tblKala.GKalaID = dbo.View_SanadKala.GKalaID
		WHERE OperKind = 139 AND View_SanadKala.GInvID = @GInvID AND OperDate BETWEEN @FromDate AND @ToDate AND FinancialYear = @FinancialYear  AND (SefareshNo = @SefareshNo OR @SefareshNo = '') AND (RadyabiNo = @RadyabiNo OR @RadyabiNo = '')
		GROUP BY View_SanadKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, FaniNo, KalaLabel, InvKalaTypeID, dbo.tblKala.Vahed1#SEFRAD#) AS KalaGardesh INNER JOIN
		InvKalaType ON InvKalaType.InvKalaTypeID = KalaGardesh.InvKalaTypeID
GROUP BY GKalaID, KalaNo, KalaName, FaniNo, KalaLabel, InvKalaTypeName, Vahed1#SEFRAD#";

            }

            // Each #SEFRAD# follows Vahed1 in a select list or a GROUP BY list, so one Replace
            // edits both together. "dbo.tblKala.Vahed1#SEFRAD#" becomes "dbo.tblKala.Vahed1" or
            // "dbo.tblKala.Vahed1, SefareshNo, RadyabiNo". With the extra columns, an item moved
            // under two distinct SefareshNo values yields two rows.
            if (!TafkikSefRad)
                sqlCommand = sqlCommand.Replace("#SEFRAD#", "");
            else
                sqlCommand = sqlCommand.Replace("#SEFRAD#", ", SefareshNo, RadyabiNo");

            SqlCommand dbCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            dbCmd.CommandText = sqlCommand;
            // Unlike SelectInvGardesh, no GuCode is bound; GInvID alone selects the single
            // inventory reported on.
            dbCmd.Parameters.AddWithValue("@GInvID", GInvID);
            dbCmd.Parameters.AddWithValue("@FromDate", FromDate);
            dbCmd.Parameters.AddWithValue("@ToDate", ToDate);
            dbCmd.Parameters.AddWithValue("@SefareshNo", SefareshNo);
            dbCmd.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
            dbCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            // Both variants return the base columns. The split columns and SefareshNo/RadyabiNo
            // exist only when their flags are set, and the reader below checks the same flags
            // before reading them.
            IDataReader dbreader = dbCmd.ExecuteReader();

            List<KalaGardeshModel> Entities = new List<KalaGardeshModel>();

            while (dbreader.Read())
            {
                KalaGardeshModel FaniInfoModel = new KalaGardeshModel();
                FaniInfoModel.FirstPrice = decimal.Parse(dbreader["FirstPrice"].ToString());
                FaniInfoModel.IncomePrice = decimal.Parse(dbreader["IncomePrice"].ToString());
                FaniInfoModel.KalaNo = dbreader["KalaNo"].ToString();
                FaniInfoModel.gKalaID = new Guid(dbreader["GKalaID"].ToString());
                FaniInfoModel.KalaName = dbreader["KalaName"].ToString();
                FaniInfoModel.FaniNo = dbreader["FaniNo"].ToString();
                FaniInfoModel.KalaLabel = dbreader["KalaLabel"].ToString();
                FaniInfoModel.Vahed1 = dbreader["Vahed1"].ToString();
                FaniInfoModel.InvKalaTypeName = dbreader["InvKalaTypeName"].ToString();
                FaniInfoModel.OutgoPrice = decimal.Parse(dbreader["OutgoPrice"].ToString());
                // This is the closing price from the general columns: FirstPrice 500 + IncomePrice
                // 200 - OutgoPrice 120 = 580. With Tafkik set, the split block assigns LastPrice
                // again from all legs.
                FaniInfoModel.LastPrice = FaniInfoModel.FirstPrice + FaniInfoModel.IncomePrice - FaniInfoModel.OutgoPrice;
                FaniInfoModel.FirstAmount = decimal.Parse(dbreader["FirstAmount"].ToString());
                FaniInfoModel.IncomeAmount = decimal.Parse(dbreader["IncomeAmount"].ToString());
                FaniInfoModel.OutgoAmount = decimal.Parse(dbreader["OutgoAmount"].ToString());
                // Quantity closing: FirstAmount 10 + IncomeAmount 4 - OutgoAmount 3 = 11. Scale is
                // closed the same way on its own three columns below.
                FaniInfoModel.LastAmount = FaniInfoModel.FirstAmount + FaniInfoModel.IncomeAmount - FaniInfoModel.OutgoAmount;
                FaniInfoModel.FirstScale = decimal.Parse(dbreader["FirstScale"].ToString());
                FaniInfoModel.IncomeScale = decimal.Parse(dbreader["IncomeScale"].ToString());
                FaniInfoModel.OutgoScale = decimal.Parse(dbreader["OutgoScale"].ToString());
                FaniInfoModel.LastScale = FaniInfoModel.FirstScale + FaniInfoModel.IncomeScale - FaniInfoModel.OutgoScale;

                // Only the Tafkik text returns these ten columns. Reading them by name from the
                // non-split result would throw because the reader has no such names.
                if (Tafkik)
                {
                    if (dbreader["IncomeBalancePrice"] != System.DBNull.Value) FaniInfoModel.IncomeBalancePrice = decimal.Parse("0" + dbreader["IncomeBalancePrice"].ToString());
                    if (dbreader["IncomeBuyPrice"] != System.DBNull.Value) FaniInfoModel.IncomeBuyPrice = decimal.Parse("0" + dbreader["IncomeBuyPrice"].ToString());
                    if (dbreader["IncomeTolidPrice"] != System.DBNull.Value) FaniInfoModel.IncomeTolidPrice = decimal.Parse("0" + dbreader["IncomeTolidPrice"].ToString());
                    if (dbreader["IncomeTransferPrice"] != System.DBNull.Value) FaniInfoModel.IncomeTransferPrice = decimal.Parse("0" + dbreader["IncomeTransferPrice"].ToString());
                    if (dbreader["IncomeWieldPrice"] != System.DBNull.Value) FaniInfoModel.IncomeWieldPrice = decimal.Parse("0" + dbreader["IncomeWieldPrice"].ToString());
                    if (dbreader["OutgoBalancePrice"] != System.DBNull.Value) FaniInfoModel.OutgoBalancePrice = decimal.Parse("0" + dbreader["OutgoBalancePrice"].ToString());
                    if (dbreader["OutgoSalePrice"] != System.DBNull.Value) FaniInfoModel.OutgoSalePrice = decimal.Parse("0" + dbreader["OutgoSalePrice"].ToString());
                    if (dbreader["OutgoTolidPrice"] != System.DBNull.Value) FaniInfoModel.OutgoTolidPrice = decimal.Parse("0" + dbreader["OutgoTolidPrice"].ToString());
                    if (dbreader["OutgoTransferPrice"] != System.DBNull.Value) FaniInfoModel.OutgoTransferPrice = decimal.Parse("0" + dbreader["OutgoTransferPrice"].ToString());
                    if (dbreader["OutgoWieldPrice"] != System.DBNull.Value) FaniInfoModel.OutgoWieldPrice = decimal.Parse("0" + dbreader["OutgoWieldPrice"].ToString());

                    // Uses the same all-legs sum as SelectInvGardesh. The quantity and scale
                    // totals above already cover every leg and are left as computed.
                    FaniInfoModel.LastPrice = FaniInfoModel.FirstPrice + FaniInfoModel.IncomePrice + FaniInfoModel.IncomeBalancePrice
                        + FaniInfoModel.IncomeBuyPrice + FaniInfoModel.IncomeTolidPrice + FaniInfoModel.IncomeTransferPrice + FaniInfoModel.IncomeWieldPrice
                        - (FaniInfoModel.OutgoPrice + FaniInfoModel.OutgoBalancePrice + FaniInfoModel.OutgoSalePrice
                        + FaniInfoModel.OutgoTolidPrice + FaniInfoModel.OutgoTransferPrice + FaniInfoModel.OutgoWieldPrice);
                }

                if (TafkikSefRad)
                {
                    // These columns exist only after the #SEFRAD# replacement adds them. The pair
                    // tells which split row of the item this is.
                    FaniInfoModel.SefareshNo = dbreader["SefareshNo"].ToString();
                    FaniInfoModel.RadyabiNo = dbreader["RadyabiNo"].ToString();
                }

                Entities.Add(FaniInfoModel);
            }
            dbreader.Close();
            DpaConnectionManager.CloseConnection(dbCmd.Connection, sqlTran);
            return Entities;
        }

        /// <summary>
        /// A per-item report like the non-split SelectKalaGardesh, but without SefareshNo,
        /// RadyabiNo, FaniNo, KalaLabel or Scale columns. Passing Guid.Empty for GInvID reports
        /// across all inventories, merging each item's movements from every inventory into one row.
        /// </summary>
        public static List<KalaGardeshModel> SelectSaleKalaGardesh(Guid GInvID, string FromDate, string ToDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand dbCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Both legs use the optional GInvID test. The outer GROUP BY keys each row on the item
            // plus its Vahed1 and InvKalaTypeName, and there is no ORDER BY.
            dbCmd.CommandText = @"SELECT     GKalaID, KalaNo, KalaName, SUM(FirstAmount) AS FirstAmount, SUM(FirstPrice) AS FirstPrice, SUM(IncomePrice) AS IncomePrice, 
    SUM(OutgoPrice) AS OutgoPrice, SUM(IncomeAmount) AS IncomeAmount, SUM(OutgoAmount) AS OutgoAmount, Vahed1, InvKalaTypeName
FROM (SELECT dbo.View_SanadKala.GKalaID, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, SUM(dbo.View_SanadKala.Varede) - SUM(dbo.View_SanadKala.Sadere) AS FirstAmount, 
        SUM(dbo.View_SanadKala.VaredePrice) - SUM(dbo.View_SanadKala.SaderePrice) AS FirstPrice, 0 AS IncomePrice, 0 AS OutgoPrice, 0 AS IncomeAmount, 
            0 AS OutgoAmount, dbo.tblKala.Vahed1, InvKalaTypeID
        FROM dbo.tblKala INNER JOIN dbo.View_SanadKala ON dbo.tblKala.GKalaID = dbo.View_SanadKala.GKalaID
        WHERE (View_SanadKala.GInvID = @GInvID OR @GInvID IS NULL) And OperDate < @FromDate And FinancialYear = @FinancialYear 
        GROUP BY View_SanadKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, dbo.tblKala.Vahed1, InvKalaTypeID
        UNION ALL
        SELECT     View_SanadKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, 0 AS FirstAmount, 0 AS FirstPrice, SUM(View_SanadKala.VaredePrice) 
                AS IncomePrice, SUM(View_SanadKala.SaderePrice) AS OutgoPrice, SUM(View_SanadKala.Varede) AS IncomeAmount, 
            SUM(View_SanadKala.Sadere) AS OutgoAmount, dbo.tblKala.Vahed1, InvKalaTypeID
        FROM dbo.tblKala INNER JOIN dbo.View_SanadKala ON dbo.tblKala.GKalaID = dbo.View_SanadKala.GKalaID
        WHERE (View_SanadKala.GInvID = @GInvID OR @GInvID IS NULL) And OperDate Between @FromDate And @ToDate And FinancialYear = @FinancialYear 
        GROUP BY View_SanadKala.GKalaID, tblKala.KalaNo, tblKala.KalaName, dbo.tblKala.Vahed1, InvKalaTypeID) AS KalaGardesh INNER JOIN 
	InvKalaType ON KalaGardesh.InvKalaTypeID = InvKalaType.InvKalaTypeID
GROUP BY GKalaID, KalaNo, KalaName, Vahed1, InvKalaTypeName";

            // Guid.Empty is sent as SQL NULL, so "@GInvID IS NULL" is true in both legs and the
            // inventory filter drops out. Any other value matches exactly one GInvID.
            if (GInvID == default(Guid)) dbCmd.Parameters.AddWithValue("@GInvID", System.DBNull.Value);
            else dbCmd.Parameters.AddWithValue("@GInvID", GInvID);
            dbCmd.Parameters.AddWithValue("@FromDate", FromDate);
            dbCmd.Parameters.AddWithValue("@ToDate", ToDate);
            dbCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            IDataReader dbreader = dbCmd.ExecuteReader();

            List<KalaGardeshModel> Entities = new List<KalaGardeshModel>();

            while (dbreader.Read())
            {
                KalaGardeshModel FaniInfoModel = new KalaGardeshModel();
                FaniInfoModel.FirstPrice = decimal.Parse(dbreader["FirstPrice"].ToString());
                FaniInfoModel.IncomePrice = decimal.Parse(dbreader["IncomePrice"].ToString());
                FaniInfoModel.KalaNo = dbreader["KalaNo"].ToString();
                FaniInfoModel.gKalaID = new Guid(dbreader["GKalaID"].ToString());
                FaniInfoModel.KalaName = dbreader["KalaName"].ToString();
                FaniInfoModel.Vahed1 = dbreader["Vahed1"].ToString();
                FaniInfoModel.InvKalaTypeName = dbreader["InvKalaTypeName"].ToString();
                FaniInfoModel.OutgoPrice = decimal.Parse(dbreader["OutgoPrice"].ToString());
                FaniInfoModel.FirstAmount = decimal.Parse(dbreader["FirstAmount"].ToString());
                FaniInfoModel.IncomeAmount = decimal.Parse(dbreader["IncomeAmount"].ToString());
                FaniInfoModel.OutgoAmount = decimal.Parse(dbreader["OutgoAmount"].ToString());
                // Follows the same first + income - outgo rule as the other reports: FirstAmount
                // 20, IncomeAmount 5 and OutgoAmount 8 give a LastAmount of 17.
                FaniInfoModel.LastPrice = FaniInfoModel.FirstPrice + FaniInfoModel.IncomePrice - FaniInfoModel.OutgoPrice;
                FaniInfoModel.LastAmount = FaniInfoModel.FirstAmount + FaniInfoModel.IncomeAmount - FaniInfoModel.OutgoAmount;
                Entities.Add(FaniInfoModel);
            }
            dbreader.Close();
            DpaConnectionManager.CloseConnection(dbCmd.Connection, sqlTran);
            return Entities;
        }

        /// <summary>
        /// A DataSet overload covering all inventories with no user filter. Its columns carry
        /// non-English aliases, so consumers must read them by those exact names or by position.
        /// Rows are grouped by InvCode and InvName only, so inventories sharing both values fall
        /// into one row.
        /// </summary>
        public static DataSet SelectInvGardesh(string FromDate, string ToDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The in-range leg is not grouped; the outer GROUP BY sums its rows. A row with
            // OperKind 150 puts its SaderePrice into OutgoPrice2 and 0 into OutgoPrice, and any
            // other row does the reverse, so no outgo is counted twice. FirstPrice 1000,
            // IncomePrice 300, OutgoPrice 200 and OutgoPrice2 100 give a remaining balance of
            // 1000.
            string sqlCommand = @"SELECT InvCode AS [کد انبار], InvName AS [نام انبار], SUM(FirstPrice) AS [مبلغ اول دوره], SUM(IncomePrice) AS [مبلغ وارده], SUM(OutgoPrice) AS [مبلغ صادره غیر], 
        SUM(OutgoPrice2) AS [مبلغ صادره مواد مصرفی], SUM(FirstPrice) + SUM(IncomePrice) - SUM(OutgoPrice) - SUM(OutgoPrice2) AS [مبلغ مانده]
FROM  (SELECT View_SanadKala.GInvId, dbo.tblInv.InvCode, dbo.tblInv.InvName, SUM(dbo.View_SanadKala.VaredePrice) - SUM(dbo.View_SanadKala.SaderePrice) AS FirstPrice, 0 AS IncomePrice, 0 AS OutgoPrice, 0 AS OutgoPrice2
        FROM dbo.tblInv INNER JOIN dbo.View_SanadKala ON dbo.tblInv.GInvID = dbo.View_SanadKala.GInvID
        Where OperDate < @FromDate And FinancialYear = @FinancialYear
        GROUP BY View_SanadKala.GInvId, dbo.tblInv.InvCode, dbo.tblInv.InvName 
        UNION ALL
        SELECT View_SanadKala.GInvId, dbo.tblInv.InvCode, dbo.tblInv.InvName, 0 AS FirstPrice, dbo.View_SanadKala.VaredePrice AS IncomePrice, 
            CASE OperKind WHEN 150 THEN 0 ELSE dbo.View_SanadKala.SaderePrice END AS OutgoPrice, CASE OperKind WHEN 150 THEN dbo.View_SanadKala.SaderePrice ELSE 0 END AS OutgoPrice2
        FROM dbo.tblInv INNER JOIN dbo.View_SanadKala ON dbo.tblInv.GInvID = dbo.View_SanadKala.GInvID
        WHERE OperDate BETWEEN @FromDate And @ToDate AND FinancialYear = @FinancialYear) AS InvGardesh 
GROUP BY InvCode, InvName
ORDER BY InvCode";

            SqlCommand dbCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            dbCmd.CommandText = sqlCommand;
            dbCmd.Parameters.AddWithValue("@FromDate", FromDate);
            dbCmd.Parameters.AddWithValue("@ToDate", ToDate);
            dbCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            // This method opens no reader of its own and returns the DataSet as filled by
            // ExecuteDataset.
            DataSet InvGardesh = DpaConnectionManager.ExecuteDataset(dbCmd);
            DpaConnectionManager.CloseConnection(dbCmd.Connection, sqlTran);
            return InvGardesh;
        }
        /// <summary>
        /// A per-inventory DataSet restricted to GuCode through InvUser. OperKind 136 movements
        /// form a separate net adjustment, PriceTadil = IncomePriceTadil - OutgoPriceTadil, instead
        /// of counting as ordinary income or outgo.
        /// </summary>
        public static DataSet SelectSMInvGardesh(string FromDate, string ToDate, int FinancialYear, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // LastPrice and KhalesMojodi use the identical expression, so they are equal in every
            // row, and ZakhirehKahesh is always the constant 0. For example, FirstPrice 1000,
            // IncomePrice 500, OutgoPrice 300, OperKind 136 income 40 and OperKind 136 outgo 10
            // give a PriceTadil of 30 and a LastPrice of 1230. TOP (100) PERCENT with no ORDER BY
            // keeps every row of its leg.
            string sqlCommand = @"SELECT InvGardesh.GInvID, InvCode, InvName, SUM(FirstPrice) AS FirstPrice, 
    SUM(IncomePrice) AS IncomePrice, SUM(IncomePriceTadil) - SUM(OutgoPriceTadil) AS PriceTadil, SUM(OutgoPrice) AS OutgoPrice, 
    SUM(FirstPrice) + SUM(IncomePrice) + SUM(IncomePriceTadil) - SUM(OutgoPriceTadil) - SUM(OutgoPrice) AS LastPrice, 0 AS ZakhirehKahesh,
    SUM(FirstPrice) + SUM(IncomePrice) + SUM(IncomePriceTadil) - SUM(OutgoPriceTadil) - SUM(OutgoPrice) AS KhalesMojodi
FROM  (SELECT View_SanadKala.GInvId, dbo.tblInv.InvCode, dbo.tblInv.InvName, 
            SUM(dbo.View_SanadKala.VaredePrice) - SUM(dbo.View_SanadKala.SaderePrice) AS FirstPrice, 
            0 AS IncomePrice, 0 AS IncomePriceTadil, 0 AS OutgoPrice, 0 AS OutgoPriceTadil
        FROM dbo.tblInv INNER JOIN dbo.View_SanadKala ON dbo.tblInv.GInvID = dbo.View_SanadKala.GInvID
        WHERE OperDate < @FromDate And FinancialYear = @FinancialYear 
        GROUP BY View_SanadKala.GInvId, dbo.tblInv.InvCode, dbo.tblInv.InvName 
        UNION ALL
        SELECT TOP (100) PERCENT View_SanadKala.GInvId, dbo.tblInv.InvCode, dbo.tblInv.InvName, 0 AS FirstPrice, 
            SUM(case when OperKind = 136 Then 0 else dbo.View_SanadKala.VaredePrice End) AS IncomePrice, 
            SUM(case when OperKind = 136 Then dbo.View_SanadKala.VaredePrice else 0 End) AS IncomePriceTadil, 
            SUM(case when OperKind = 136 Then 0 else dbo.View_SanadKala.SaderePrice End) AS OutgoPrice,
            SUM(case when OperKind = 136 Then dbo.View_SanadKala.SaderePrice else 0 End) AS OutgoPriceTadil
        FROM dbo.tblInv INNER JOIN dbo.View_SanadKala ON dbo.tblInv.GInvID = dbo.View_SanadKala.GInvID
        Where OperDate Between @FromDate And @ToDate And FinancialYear = @FinancialYear  
        Group By View_SanadKala.GInvID, tblInv.InvCode, tblInv.InvName) AS InvGardesh INNER JOIN InvUser 
    ON InvUser.GInvID = InvGardesh.GInvID
WHERE InvUser.GuCode = @GuCode
GROUP BY InvGardesh.GInvID, InvCode, InvName
ORDER BY InvCode";

            SqlCommand dbCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            dbCmd.CommandText = sqlCommand;
            dbCmd.Parameters.AddWithValue("@FromDate", FromDate);
            dbCmd.Parameters.AddWithValue("@ToDate", ToDate);
            dbCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            dbCmd.Parameters.AddWithValue("@GuCode", GuCode);

            DataSet InvGardesh = DpaConnectionManager.ExecuteDataset(dbCmd);
            DpaConnectionManager.CloseConnection(dbCmd.Connection, sqlTran);
            return InvGardesh;
        }

        /// <summary>
        /// A consistency check for FinancialYear that lists every inventory whose kardex net for
        /// the whole year differs from its ledger net. The kardex net is VaredePrice minus
        /// SaderePrice in View_SanadKala. The ledger net is Debit minus Credit in tblSanadrad for
        /// the inventory's GAccID and GTafzilID. Unlike the lookups in SelectInvGardesh, the ledger
        /// side applies no Status filter, date range or document exclusion. An empty list means no
        /// mismatch was found.
        /// </summary>
        public static List<ErrorEntity> InvIsOK(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand dbCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // ISNULL turns an inventory with no ledger rows into 0. An inventory with a non-zero
            // kardex net and no documents is therefore reported, while one whose kardex net is
            // exactly 0 is not.
            dbCmd.CommandText = @"SELECT InvGardesh.GInvID, InvCode, InvName, SUM(ISNULL(SumPrice, 0)) AS SumKardex, SUM(ISNULL(SumSanad, 0)) AS SumSanad
FROM  (SELECT VSK.GInvId, SUM(VSK.VaredePrice) - SUM(VSK.SaderePrice) AS SumPrice
        FROM dbo.View_SanadKala AS VSK 
        WHERE FinancialYear = @FinancialYear
        GROUP BY VSK.GInvId) AS InvGardesh INNER JOIN dbo.tblInv ON dbo.tblInv.GInvID = InvGardesh.GInvID OUTER APPLY
			(SELECT SUM(Debit) - SUM(Credit) AS SumSanad
			 FROM dbo.tblSanadrad INNER JOIN dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID
			 WHERE GAccID = tblInv.GAccID AND (GSubDetailID = tblInv.GTafzilID OR GSubDetailID5 = tblInv.GTafzilID OR GSubDetailID6 = tblInv.GTafzilID)
				AND FinancialYear = @FinancialYear) AS Snd 
GROUP BY InvGardesh.GInvID, InvCode, InvName
HAVING SUM(SumPrice) <> SUM(ISNULL(SumSanad, 0))";

            dbCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            IDataReader dbreader = dbCmd.ExecuteReader();

            List<ErrorEntity> Entities = new List<ErrorEntity>();

            while (dbreader.Read())
            {
                // The heading entry is added on the first data row only, so none appears when
                // nothing mismatches. With three mismatching inventories the list holds four
                // entries.
                if (Entities.Count == 0)
                {
                    ErrorEntity ErrorEntity1 = new ErrorEntity();
                    // The heading fills the same three fields as the data rows: EName for the
                    // inventory name, ECode for the kardex amount and ECode1 for the ledger
                    // amount.
                    ErrorEntity1.EName = "نام انبار";
                    ErrorEntity1.ECode = "مبلغ کاردکس";
                    ErrorEntity1.ECode1 = "مبلغ سند";
                    Entities.Add(ErrorEntity1);
                }

                ErrorEntity ErrorEntity = new ErrorEntity();
                ErrorEntity.EName = dbreader["InvName"].ToString();
                // Dividing a decimal by 1 written with 26 fractional zeros trims trailing zeros
                // from its scale without changing its value. So 1500.0000 becomes "1500" and
                // 1500.2500 becomes "1500.25".
                ErrorEntity.ECode = (decimal.Parse(dbreader["SumKardex"].ToString()) / 1.00000000000000000000000000M).ToString();
                ErrorEntity.ECode1 = (decimal.Parse(dbreader["SumSanad"].ToString()) / 1.00000000000000000000000000M).ToString();
                Entities.Add(ErrorEntity);
            }
            dbreader.Close();
            DpaConnectionManager.CloseConnection(dbCmd.Connection, sqlTran);
            return Entities;
        }
    }
}
