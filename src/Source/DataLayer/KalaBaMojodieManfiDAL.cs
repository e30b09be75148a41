/*
 * Reads stock movements from SQL Server to find goods whose balance has fallen below zero, and to
 * check whether any item has reached its order point. Each public method gets a command from
 * DorsanexConnectionManager.ConfigureCommand using the optional connection, transaction and
 * database name. It then binds parameters, runs the query, maps the rows and passes the same
 * transaction to CloseConnection. Negative balances come from summed Varede minus summed Sadere in
 * View_SanadKala. Select and selectByDataSet return aggregated totals per group. The
 * SelectNagativeMojodi overloads and SelectNagativeForReciept replay movements in order to find
 * where the running balance turns negative.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccData;
using Inventory.Entity;

#endregion

namespace Inventory.Data
{
    /// <summary>
    /// The class has only static methods and no fields, so calls share nothing except the
    /// connection and transaction a caller passes in.
    /// </summary>
    public class KalaBaMojodieManfiDAL : BaseData
    {
        /// <summary>
        /// Maps the current row of the Select query onto the model; the reader must already be
        /// positioned by Read. Only HEIGHT, SCALE and GInvID are checked for DBNull, and they
        /// become 0, 0 and null. Text columns turn NULL into an empty string through ToString.
        /// InvCode, GKalaID, GGroupID and Mojodi are parsed directly, so a NULL or non-numeric
        /// value there makes int.Parse, new Guid or decimal.Parse throw and ends the whole read.
        /// </summary>
        private static KalaBaMojodieManfiModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            KalaBaMojodieManfiModel kalaBaMojoodiManfiModel = new KalaBaMojodieManfiModel
            {
                barCode = iDataReader["barCode"].ToString(),
                FaniNo = iDataReader["FaniNo"].ToString(),
                GroupName = iDataReader["GroupName"].ToString(),
                HEIGHT = iDataReader["HEIGHT"] == DBNull.Value ? 0 : int.Parse(iDataReader["HEIGHT"].ToString()),
                High = iDataReader["High"].ToString(),
                InvCode = int.Parse(iDataReader["InvCode"].ToString()),
                InvName = iDataReader["InvName"].ToString(),
                GKalaID = new Guid(iDataReader["GKalaID"].ToString()),
                KalaName = iDataReader["KalaName"].ToString(),
                KalaNo = iDataReader["KalaNo"].ToString(),
                Vahed1 = iDataReader["Vahed1"].ToString(),
                Length = iDataReader["Length"].ToString(),
                MojodiCtrl = iDataReader["MojodiCtrl"].ToString(),
                PeygiriNo = iDataReader["PeygiriNo"].ToString(),
                SCALE = iDataReader["SCALE"] == DBNull.Value ? 0 : int.Parse(iDataReader["SCALE"].ToString()),
                Weight = iDataReader["Weight"].ToString(),
                Width = iDataReader["Width"].ToString(),
                GGroupID = new Guid(iDataReader["GGroupID"].ToString()),
                GInvID = iDataReader["GInvID"] == DBNull.Value ? (Guid?) null:new Guid(iDataReader["GInvID"].ToString()),
                Mojodi = decimal.Parse(iDataReader["Mojodi"].ToString())
            };
            return kalaBaMojoodiManfiModel;
        }

        /// <summary>
        /// Returns one entry per group of item, inventory, SefareshNo, RadyabiNo and financial year
        /// whose balance up to ToDate is below zero. Example: an item with Varede summing to 20 and
        /// Sadere to 25 gives Mojodi -5 and is returned; a group summing to exactly 0 is not.
        /// </summary>
        public static List<KalaBaMojodieManfiModel> Select(string FromKalaNo, string ToKalaNo,
                                                             Guid gGroupID, Guid gInvId, string ToDate, int FinancialYear,
                                                             string SefareshNo, string PeygiriNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The OperDate test is in WHERE, so it limits rows before summing. The
            // negative-balance, year and range tests sit in HAVING and apply per group. Every
            // column they test is in GROUP BY, so each test sees one value per group.
            sqlCommand.CommandText =
                                    @"SELECT SUM(dbo.View_SanadKala.Varede) - SUM(dbo.View_SanadKala.Sadere) AS mojodi, ISNULL(dbo.View_SanadKala.SefareshNo, '') AS SefareshNo, 
    ISNULL(dbo.View_SanadKala.RadyabiNo, '') AS RadyabiNo, dbo.View_SanadKala.FinancialYear, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.GGroupID, 
    dbo.tblKala.vahed1, dbo.tblKala.MojodiCtrl, dbo.tblKala.FaniNo, dbo.tblKala.PeygiriNo, dbo.tblKala.Length, dbo.tblKala.High, dbo.tblKala.Width, dbo.tblKala.Weight, 
    dbo.tblKala.KalaStatus, dbo.tblKala.HEIGHT, dbo.tblKala.SCALE, dbo.tblKala.barCode, dbo.tblKala.KalaDesc, dbo.tblKala.KalaDesc2, dbo.tblKala.KalaDesc3, 
    dbo.tblKala.KalaDesc4, dbo.View_SanadKala.GInvID, dbo.tblInv.InvCode, dbo.tblInv.InvName, dbo.KalaGroup.GroupName, dbo.KalaGroup.GroupCode, dbo.tblKala.GKalaID
FROM  dbo.View_SanadKala INNER JOIN
    dbo.tblKala ON dbo.View_SanadKala.GKalaID = dbo.tblKala.GKalaID INNER JOIN
    dbo.tblInv ON dbo.View_SanadKala.GInvID = dbo.tblInv.GInvID INNER JOIN
    dbo.KalaGroup ON dbo.tblKala.GGroupID = dbo.KalaGroup.GGroupID
WHERE (dbo.View_SanadKala.OperDate <= @ToDate)
GROUP BY dbo.View_SanadKala.GKalaID, ISNULL(dbo.View_SanadKala.SefareshNo, ''), ISNULL(dbo.View_SanadKala.RadyabiNo, ''), dbo.View_SanadKala.FinancialYear, 
    dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.GGroupID, dbo.tblKala.vahed1, dbo.tblKala.MojodiCtrl, dbo.tblKala.FaniNo, dbo.tblKala.PeygiriNo, 
    dbo.tblKala.Length, dbo.tblKala.High, dbo.tblKala.Width, dbo.tblKala.Weight, dbo.tblKala.KalaStatus, dbo.tblKala.HEIGHT, dbo.tblKala.SCALE, dbo.tblKala.barCode, 
    dbo.tblKala.KalaDesc, dbo.tblKala.KalaDesc2, dbo.tblKala.KalaDesc3, dbo.tblKala.KalaDesc4, dbo.View_SanadKala.GInvID, dbo.tblInv.InvCode, dbo.tblInv.InvName, 
    dbo.KalaGroup.GroupName, dbo.KalaGroup.GroupCode, dbo.tblKala.GKalaID
HAVING  (SUM(dbo.View_SanadKala.Varede) - SUM(dbo.View_SanadKala.Sadere) < 0) AND 
    (dbo.View_SanadKala.FinancialYear = @FinancialYear) AND 
    (dbo.tblKala.KalaNo >= @FromKalaNo OR @FromKalaNo = '') AND 
    (dbo.tblKala.KalaNo <= @ToKalaNo OR @TokalaNo = '') AND 
    (dbo.tblKala.GGroupID = @GGroupID OR @GGroupID IS NULL) AND 
    (dbo.View_SanadKala.GInvID = @GInvId OR @GInvId IS NULL) AND 
    (ISNULL(dbo.View_SanadKala.SefareshNo, '') = @SefareshNo OR @SefareshNo = '') AND 
    (ISNULL(dbo.View_SanadKala.RadyabiNo, '') = @RadyabiNo OR @RadyabiNo = '')";


            // An empty string disables a KalaNo bound, because the SQL also accepts any row when
            // the parameter equals ''; the same holds for SefareshNo and RadyabiNo below.
            sqlCommand.Parameters.AddWithValue("@FromKalaNo", FromKalaNo);
            sqlCommand.Parameters.AddWithValue("@ToKalaNo", ToKalaNo);
            // Guid.Empty means no group filter: it is sent as NULL, so the '@GGroupID IS NULL'
            // branch accepts every group. gInvId below follows the same rule.
            if (gGroupID == new Guid())
                sqlCommand.Parameters.AddWithValue("@GGroupID", DBNull.Value);
            else
                sqlCommand.Parameters.AddWithValue("@GGroupID", gGroupID);
            sqlCommand.Parameters.AddWithValue("@ToDate", ToDate);
            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // The PeygiriNo argument binds to @RadyabiNo, so it filters View_SanadKala.RadyabiNo,
            // not tblKala.PeygiriNo.
            sqlCommand.Parameters.AddWithValue("@RadyabiNo", PeygiriNo);
            sqlCommand.Parameters.AddWithValue("@SefareshNo", SefareshNo);
            if (gInvId == new Guid())
                sqlCommand.Parameters.AddWithValue("@GInvId", DBNull.Value);
            else
                sqlCommand.Parameters.AddWithValue("@GInvId", gInvId);

            // The reader is consumed to the end before Close. If any row fails to convert, the
            // exception leaves the method and no partial list is returned.
            IDataReader iDataReader = sqlCommand.ExecuteReader();
            List<KalaBaMojodieManfiModel> res = new List<KalaBaMojodieManfiModel>();
            while (iDataReader.Read())
            {
                res.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return res;
        }
        
        /// <summary>
        /// Runs the same aggregation and filters as Select but fills a DataSet through
        /// SqlDataAdapter. Its table therefore keeps every selected column, including KalaStatus,
        /// the KalaDesc columns, GroupCode, SefareshNo, RadyabiNo and FinancialYear, which the
        /// model mapping does not read.
        /// </summary>
        public static DataSet selectByDataSet(string FromKalaNo, string ToKalaNo,
                                                            Guid GGroupID, Guid GInvId, string FromDate, string ToDate, int FinancialYear,
                                                            string SefareshNo, string PeygiriNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText =
                                    @"SELECT SUM(dbo.View_SanadKala.Varede) - SUM(dbo.View_SanadKala.Sadere) AS mojodi, ISNULL(dbo.View_SanadKala.SefareshNo, '') AS SefareshNo, 
    ISNULL(dbo.View_SanadKala.RadyabiNo, '') AS RadyabiNo, dbo.View_SanadKala.FinancialYear, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.GGroupID, 
    dbo.tblKala.vahed1, dbo.tblKala.MojodiCtrl, dbo.tblKala.FaniNo, dbo.tblKala.PeygiriNo, dbo.tblKala.Length, dbo.tblKala.High, dbo.tblKala.Width, dbo.tblKala.Weight, 
    dbo.tblKala.KalaStatus, dbo.tblKala.HEIGHT, dbo.tblKala.SCALE, dbo.tblKala.barCode, dbo.tblKala.KalaDesc, dbo.tblKala.KalaDesc2, dbo.tblKala.KalaDesc3, 
    dbo.tblKala.KalaDesc4, dbo.View_SanadKala.GInvID, dbo.tblInv.InvCode, dbo.tblInv.InvName, dbo.KalaGroup.GroupName, dbo.KalaGroup.GroupCode, dbo.tblKala.GKalaID
FROM dbo.View_SanadKala INNER JOIN dbo.tblKala ON dbo.View_SanadKala.GKalaID = dbo.tblKala.GKalaID INNER JOIN
    dbo.tblInv ON dbo.View_SanadKala.GInvID = dbo.tblInv.GInvID INNER JOIN
    dbo.KalaGroup ON dbo.tblKala.GGroupID = dbo.KalaGroup.GGroupID
WHERE     (dbo.View_SanadKala.OperDate <= @ToDate)
GROUP BY dbo.View_SanadKala.GKalaID, ISNULL(dbo.View_SanadKala.SefareshNo, ''), ISNULL(dbo.View_SanadKala.RadyabiNo, ''), dbo.View_SanadKala.FinancialYear, 
    dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.GGroupID, dbo.tblKala.vahed1, dbo.tblKala.MojodiCtrl, dbo.tblKala.FaniNo, dbo.tblKala.PeygiriNo, 
    dbo.tblKala.Length, dbo.tblKala.High, dbo.tblKala.Width, dbo.tblKala.Weight, dbo.tblKala.KalaStatus, dbo.tblKala.HEIGHT, dbo.tblKala.SCALE, dbo.tblKala.barCode, 
    dbo.tblKala.KalaDesc, dbo.tblKala.KalaDesc2, dbo.tblKala.KalaDesc3, dbo.tblKala.KalaDesc4, dbo.View_SanadKala.GInvID, dbo.tblInv.InvCode, dbo.tblInv.InvName, 
    dbo.KalaGroup.GroupName, dbo.KalaGroup.GroupCode, dbo.tblKala.GKalaID
HAVING (SUM(dbo.View_SanadKala.Varede) - SUM(dbo.View_SanadKala.Sadere) < 0) AND (dbo.View_SanadKala.FinancialYear = @FinancialYear) AND 
    (dbo.tblKala.KalaNo >= @FromKalaNo OR @FromKalaNo = '') AND 
    (dbo.tblKala.KalaNo <= @ToKalaNo OR @TokalaNo = '') AND 
    (dbo.tblKala.GGroupID = @GGroupID OR @GGroupID IS NULL) AND 
    (dbo.View_SanadKala.GInvID = @GInvId OR @GInvId IS NULL) AND 
    (ISNULL(dbo.View_SanadKala.SefareshNo, '') = @SefareshNo OR @SefareshNo = '') AND 
    (ISNULL(dbo.View_SanadKala.RadyabiNo, '') = @RadyabiNo OR @RadyabiNo = '')";

            sqlCommand.Parameters.AddWithValue("@FromKalaNo", FromKalaNo);
            sqlCommand.Parameters.AddWithValue("@ToKalaNo", ToKalaNo);
            sqlCommand.Parameters.AddWithValue("@ToDate", ToDate);
            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCommand.Parameters.AddWithValue("@RadyabiNo", PeygiriNo);
            sqlCommand.Parameters.AddWithValue("@SefareshNo", SefareshNo);

            // Same Guid.Empty-to-NULL rule as Select. The order in which parameters are added does
            // not matter, because SqlClient binds them by name.
            if (GInvId != new Guid())
                sqlCommand.Parameters.AddWithValue("@GInvId", GInvId);
            else
                sqlCommand.Parameters.AddWithValue("@GInvId", DBNull.Value);


            if (GGroupID != new Guid())
                sqlCommand.Parameters.AddWithValue("@GGroupID", GGroupID);
            else
                sqlCommand.Parameters.AddWithValue("@GGroupID", DBNull.Value);


            // With a single SELECT in the batch, Fill produces one table in the DataSet.
            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = sqlCommand;
            DataSet dtrRes = new DataSet();
            da.Fill(dtrRes);

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return dtrRes;
        }

        /// <summary>
        /// بررسی وجود کالایی که موجودی آن به نقطه سفارش یا کمتر رسیده است
        /// </summary>
        public static bool ExistKalaUnderOrderPoint(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            bool res = false;
            var sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // TOP 1 1 stops at the first item and inventory pair for the year whose Mojodi is at
            // or below the OrderPoint stored for that same pair. Pairs without a KalaOrderPoint
            // row are dropped by the inner join and never count.
            sqlCommand.CommandText = @"SELECT Top 1 1 FROM dbo.View_Mojodi INNER JOIN
                              dbo.KalaOrderPoint ON dbo.View_Mojodi.GInvID = dbo.KalaOrderPoint.GInvId AND dbo.View_Mojodi.GKalaID = dbo.KalaOrderPoint.GKalaId 
                              Where dbo.View_Mojodi.FinancialYear = @FinancialYear And dbo.View_Mojodi.Mojodi <= dbo.KalaOrderPoint.OrderPoint ";


            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            // ExecuteScalar returns null when no row comes back, which leaves res false; the only
            // value the query can produce is 1.
            var exist = sqlCommand.ExecuteScalar();
            if (exist != null && exist.ToString() == "1")
                res = true;



            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return res;
        }

        /// <summary>
        /// Covers item and inventory pairs that moved between fromDate and toDate in inventories
        /// linked to GuCode through InvUser. For each pair it reports the first period movement
        /// after which the running balance drops below zero. The opening balance is built from the
        /// year's movements dated before fromDate. The period movements are then replayed in C# in
        /// OperDate, Filo order, so at most one entry is returned per pair.
        /// </summary>
        public static List<VirtualSanadKalaModel> SelectNagativeMojodi(int FinancialYear, string fromDate, string toDate, Guid GInvID, Guid GGroupID, string FromKalaNo, string ToKalaNo, string SefareshNo, string RadyabiNo,       Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Both statements run as one batch. The SELECT INTO returns no result set, so the
            // DataSet's first table is the second SELECT. The LEFT JOIN keeps pairs with no
            // earlier movement, and IsNull turns their empty sums into 0 instead of NULL.
            var strQuery =
                @"SELECT DISTINCT sndk.GKalaID, sndk.GInvID INTO #tmpKalaList 
FROM   dbo.View_SanadKala AS sndk INNER JOIN dbo.tblKala AS kl ON sndk.GKalaID = kl.GKalaID INNER JOIN InvUser
        ON sndk.GInvID = InvUser.GInvID
WHERE OperDate Between @FromDate And @ToDate 
    AND  sndk.FinancialYear = @FinancialYear
    AND  InvUser.GuCode = @GuCode
    AND (sndk.GInvID = @GInvID OR @GInvID IS NULL)
    AND (kl.GGroupID = @GGroupID OR @GGroupID IS NULL)
    AND (kl.KalaNo >= @FromKalaNo OR @FromKalaNo = '')
    AND (kl.KalaNo <= @ToKalaNo OR @ToKalaNo = '')
    AND (ISNULL(sndk.SefareshNo, '') = @SefareshNo OR @SefareshNo = '')
    AND (ISNULL(sndk.RadyabiNo, '') = @RadyabiNo OR @RadyabiNo = '');
                                
SELECT #tmpKalaList.GKalaID, #tmpKalaList.GInvID, IsNull(Sum(Varede),0) - IsNull(Sum(Sadere),0) AS remain 
FROM #tmpKalaList LEFT OUTER JOIN (SELECT * FROM View_SanadKala Where OperDate < @FromDate And FinancialYear = @FinancialYear) AS SndKala
    ON #tmpKalaList.GKalaID = SndKala.GKalaID AND #tmpKalaList.GInvID = SndKala.GInvID
GROUP BY #tmpKalaList.GKalaID, #tmpKalaList.GInvID";

            var sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = strQuery;

            if (GGroupID == new Guid())
                sqlCommand.Parameters.AddWithValue("@GGroupID", DBNull.Value);
            else
                sqlCommand.Parameters.AddWithValue("@GGroupID", GGroupID);
            if (GInvID == new Guid())
                sqlCommand.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                sqlCommand.Parameters.AddWithValue("@GInvID", GInvID);
            // GuCode has no "no filter" form: both queries only consider inventories linked to it
            // in InvUser.
            sqlCommand.Parameters.AddWithValue("@GuCode", GuCode);
            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCommand.Parameters.AddWithValue("@FromDate", fromDate);
            sqlCommand.Parameters.AddWithValue("@ToDate", toDate);
            sqlCommand.Parameters.AddWithValue("@FromKalaNo", FromKalaNo);
            sqlCommand.Parameters.AddWithValue("@ToKalaNo", ToKalaNo);
            sqlCommand.Parameters.AddWithValue("@SefareshNo", SefareshNo);
            sqlCommand.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);


            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = sqlCommand;
            DataSet dtrRes = new DataSet();
            da.Fill(dtrRes);

            // The second query loads every movement dated in the period in GuCode's inventories,
            // with item and inventory names joined in. The other filters are not applied here, so
            // the matching loop below only looks at pairs that appear in the first table. Its
            // Order By fixes the replay order, which decides which movement gets reported.
            strQuery = @"Select View_SanadKala.*, tblKala.KalaNo, tblKala.KalaName, tblInv.InvCode, tblInv.InvName
From View_SanadKala Inner Join tblKala On View_SanadKala.GKalaID = tblKala.GKalaID  
Inner Join tblInv On View_SanadKala.GInvID = tblInv.GInvID INNER JOIN InvUser
            ON View_SanadKala.GInvID = InvUser.GInvID
Where OperDate Between @FromDate And @ToDate 
    AND GuCode = @GuCode
Order By OperDate, Filo";

            sqlCommand.CommandText = strQuery;
            // The command is reused, so the old parameters are cleared and only the three the new
            // text needs are added.
            sqlCommand.Parameters.Clear();
            sqlCommand.Parameters.AddWithValue("@FromDate", fromDate);
            sqlCommand.Parameters.AddWithValue("@ToDate", toDate);
            sqlCommand.Parameters.AddWithValue("@GuCode", GuCode);
            da.SelectCommand = sqlCommand;
            DataSet dtrRis = new DataSet();
            da.Fill(dtrRis);

            List<VirtualSanadKalaModel> result = new List<VirtualSanadKalaModel>();

            // Nested scan: for each pair, the whole movement table is walked. Rows of other pairs
            // are skipped by comparing GKalaID and GInvID after parsing both to Guid.
            foreach (DataRow drRes in dtrRes.Tables[0].Rows)
            {
                decimal remain = decimal.Parse(drRes["Remain"].ToString());
                foreach (DataRow drRiz in dtrRis.Tables[0].Rows)
                {
                    if ((new Guid(drRes["GKalaID"].ToString()) == new Guid(drRiz["GKalaID"].ToString())) &&
                         (new Guid(drRes["GInvID"].ToString()) == new Guid(drRiz["GInvID"].ToString())))
                    {
                        // Example: remain starts at 5 from before fromDate. A movement with Varede
                        // 2 makes it 7, then one with Sadere 10 makes it -3, so that second
                        // movement is reported with SumRemain -3.
                        remain = remain + decimal.Parse(drRiz["Varede"].ToString()) - decimal.Parse(drRiz["Sadere"].ToString());
                        if (remain < 0)
                        {
                            AddToNagativeKala(result, drRiz, remain);
                            // break ends the scan for this pair, so later movements are not
                            // reported even if they push the balance lower. A pair that never goes
                            // negative adds nothing.
                            break;
                        }
                    }
                }
            }

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return result;

        }

        /// <summary>
        /// Appends one VirtualSanadKalaModel built from the movement row where the balance went
        /// negative, together with that balance. The row must come from the View_SanadKala.* query,
        /// since GOperID, OperName and OperNo are read from it.
        /// </summary>
        private static void AddToNagativeKala(List<VirtualSanadKalaModel> result, DataRow drRiz, decimal remain, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            VirtualSanadKalaModel vitualSanadKalaModel = new VirtualSanadKalaModel();
            vitualSanadKalaModel.GInvID = new Guid(drRiz["GInvID"].ToString());
            vitualSanadKalaModel.GKalaID = new Guid(drRiz["GKalaID"].ToString());
            vitualSanadKalaModel.GOperID = new Guid(drRiz["GOperID"].ToString());
            vitualSanadKalaModel.InvName = drRiz["InvName"].ToString();
            vitualSanadKalaModel.KalaName = drRiz["KalaName"].ToString();
            vitualSanadKalaModel.KalaNo = drRiz["KalaNo"].ToString();
            vitualSanadKalaModel.OperDate = drRiz["OperDate"].ToString();
            vitualSanadKalaModel.OperName = drRiz["OperName"].ToString();
            vitualSanadKalaModel.OperNo = drRiz["OperNo"].ToString();
            vitualSanadKalaModel.SumRemain = remain;
            result.Add(vitualSanadKalaModel);
        }


        /// <summary>
        /// Lists every movement in one inventory and financial year after which its item's running
        /// balance is below zero, with the balance computed entirely in SQL. Unlike the other
        /// overload, it has no date range or user filter and reports every negative point, not just
        /// the first per item. GInvID is bound as given, with no Guid.Empty-to-NULL conversion.
        /// </summary>
        public static List<VirtualSanadKalaModel> SelectNagativeMojodi(int FinancialYear, Guid GInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // INSERT with ORDER BY assigns the IDENTITY values in the order GInvID, GKalaID,
            // OperDate, Varede DESC, SanadKalaID. Within one pair, SanadKalaID therefore grows
            // with date, and on a given date larger Varede rows come first. OUTER APPLY sums all
            // rows of the same pair up to the current SanadKalaID to give a running balance.
            // Example: +10, then -4 (giving 6), then -8 gives -2, and that third row is listed.
            var strQuery =
@"CREATE TABLE #tmpSndKala (
	[SanadKalaID] int IDENTITY(1, 1) NOT NULL, 
	[GKalaID] uniqueidentifier,
	[GInvID] uniqueidentifier,
	[OperDate] nvarchar(10), 
	[Varede] decimal(20, 8), 
	[Sadere] decimal(20, 8),
	[OperName] nvarchar(50),
	[OperNo] nvarchar(50)
)

--DECLARE @FinancialYear int
--SET @FinancialYear = 1396

--DECLARE @GInvID uniqueidentifier
--SET @GInvID = 'BFC1CF21-B461-4C37-9DC3-C30260612AB1'

INSERT INTO #tmpSndKala ([OperDate], [Varede], [Sadere], [GKalaID], [GInvID], [OperName], [OperNo])
SELECT [OperDate], [Varede], [Sadere], [GKalaID], [GInvID], [OperName], [OperNo]
FROM [View_SanadKala]
WHERE FinancialYear = @FinancialYear
	AND GInvID = @GInvID
ORDER BY GInvID, GKalaID, OperDate, Varede DESC, SanadKalaID

--SELECT * FROM #tmpSndKala

SELECT KalaNo, KalaName, vahed1, FaniNo, InvName, OperDate, OperName, OperNo, T1.Remain, #tmpSndKala.GInvID, #tmpSndKala.GKalaID
FROM #tmpSndKala INNER JOIN TblKala ON #tmpSndKala.GKalaID = TblKala.GKalaID INNER JOIN 
		TblInv ON #tmpSndKala.GInvID = TblInv.GInvID OUTER APPLY
	(SELECT SUM(Varede) - SUM(Sadere) AS Remain FROM #tmpSndKala AS VS 
		WHERE VS.GKalaID = #tmpSndKala.GKalaID 
		  AND VS.GInvID = #tmpSndKala.GInvID
		  AND VS.OperDate <= #tmpSndKala.OperDate
		  AND VS.SanadKalaID <= #tmpSndKala.SanadKalaID) AS T1
WHERE T1.Remain < 0

DROP TABLE #tmpSndKala";
            var sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = strQuery;
            sqlCommand.Parameters.AddWithValue("@GInvID", GInvID);
            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            // CREATE, INSERT and DROP return no result sets, so the reader sees only the final
            // SELECT's rows.
            IDataReader iDataReader = sqlCommand.ExecuteReader();

            List<VirtualSanadKalaModel> result = new List<VirtualSanadKalaModel>();
            while (iDataReader.Read())
            {
                VirtualSanadKalaModel virtualSanadKalaModel = new VirtualSanadKalaModel();
                virtualSanadKalaModel.GInvID = new Guid(iDataReader["GInvID"].ToString());
                virtualSanadKalaModel.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
                virtualSanadKalaModel.InvName = iDataReader["InvName"].ToString();
                virtualSanadKalaModel.KalaName = iDataReader["KalaName"].ToString();
                virtualSanadKalaModel.KalaNo = iDataReader["KalaNo"].ToString();
                virtualSanadKalaModel.Vahed1 = iDataReader["Vahed1"].ToString();
                virtualSanadKalaModel.FaniNo = iDataReader["FaniNo"].ToString();
                virtualSanadKalaModel.OperDate = iDataReader["OperDate"].ToString();
                virtualSanadKalaModel.OperName = iDataReader["OperName"].ToString();
                virtualSanadKalaModel.OperNo = iDataReader["OperNo"].ToString();
                // Remain cannot be NULL here, because a NULL sum fails the 'T1.Remain < 0' test
                // and the row is filtered out.
                virtualSanadKalaModel.SumRemain = decimal.Parse(iDataReader["Remain"].ToString());
                result.Add(virtualSanadKalaModel);
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return result;
        }


        /// <summary>
        /// Uses the same running-balance scan as the single-inventory SelectNagativeMojodi, but
        /// across all inventories of the financial year. Each row also carries OperDesc and its own
        /// Sadere, and the results are ordered by OperDate. The temp table stores quantities as
        /// decimal(18, 6), so values are rounded to six decimals before the sums are taken.
        /// </summary>
        public static List<RecieptStockDetailModel> SelectNagativeForReciept(int FinancialYear,SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText =
    @"CREATE TABLE #tmpSndKala (
	[SanadKalaID] int IDENTITY(1, 1) NOT NULL, 
	[GKalaID] uniqueidentifier,
	[GInvID] uniqueidentifier,
	[OperDate] nvarchar(10), 
	[Varede] decimal(18, 6), 
	[Sadere] decimal(18, 6),
	[OperName] nvarchar(500),
	[OperNo] nvarchar(50),
	[OperDesc] nvarchar(500)
)

--DECLARE @FinancialYear int
--SET @FinancialYear = 1400

INSERT INTO #tmpSndKala ([OperDate], [Varede], [Sadere], [GKalaID], [GInvID], [OperName], [OperNo], [OperDesc])
SELECT [OperDate], [Varede], [Sadere], [GKalaID], [GInvID], [OperName], [OperNo], [OperDesc]
FROM [View_SanadKala]
WHERE FinancialYear = @FinancialYear
ORDER BY GInvID, GKalaID, OperDate, Varede DESC, SanadKalaID

SELECT KalaNo, KalaName, vahed1, FaniNo, InvName, OperDate, OperName, OperNo, OperDesc, Sadere, T1.Remain, #tmpSndKala.GInvID, #tmpSndKala.GKalaID
FROM #tmpSndKala INNER JOIN TblKala ON #tmpSndKala.GKalaID = TblKala.GKalaID INNER JOIN 
		TblInv ON #tmpSndKala.GInvID = TblInv.GInvID OUTER APPLY
	(SELECT SUM(Varede) - SUM(Sadere) AS Remain FROM #tmpSndKala AS VS 
		WHERE VS.GKalaID = #tmpSndKala.GKalaID 
		  AND VS.GInvID = #tmpSndKala.GInvID
		  AND VS.OperDate <= #tmpSndKala.OperDate
		  AND VS.SanadKalaID <= #tmpSndKala.SanadKalaID) AS T1
WHERE T1.Remain < 0
ORDER BY OperDate

DROP TABLE #tmpSndKala";

            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader iDataReader = sqlCommand.ExecuteReader();

            List<RecieptStockDetailModel> result = new List<RecieptStockDetailModel>();
            while (iDataReader.Read())
            {
                RecieptStockDetailModel virtualSanadKalaModel = new RecieptStockDetailModel();
                virtualSanadKalaModel.GInvID = new Guid(iDataReader["GInvID"].ToString());
                virtualSanadKalaModel.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
                virtualSanadKalaModel.InvName = iDataReader["InvName"].ToString();
                virtualSanadKalaModel.KalaName = iDataReader["KalaName"].ToString();
                virtualSanadKalaModel.KalaNo = iDataReader["KalaNo"].ToString();
                virtualSanadKalaModel.Vahed1 = iDataReader["Vahed1"].ToString();
                virtualSanadKalaModel.FaniNo = iDataReader["FaniNo"].ToString();
                virtualSanadKalaModel.OperDate = iDataReader["OperDate"].ToString();
                virtualSanadKalaModel.OperName = iDataReader["OperName"].ToString();
                virtualSanadKalaModel.OperNo = iDataReader["OperNo"].ToString();
                virtualSanadKalaModel.OperDesc = iDataReader["OperDesc"].ToString();
                // Sadere can be NULL on a row; SaleQuantity then keeps whatever value the model
                // starts with, while Remain needs no check for the reason given above.
                if (iDataReader["Sadere"] != DBNull.Value)
                    virtualSanadKalaModel.SaleQuantity = decimal.Parse(iDataReader["Sadere"].ToString());
                virtualSanadKalaModel.SumRemain = decimal.Parse(iDataReader["Remain"].ToString());
                result.Add(virtualSanadKalaModel);
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return result;
        }
    }
}
