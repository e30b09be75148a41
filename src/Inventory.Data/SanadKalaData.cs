/*
 * Reads and writes the SanadKala movement rows and the tables tied to them, such as tblInvKala
 * opening rows, InvStatus, transfers, and the tmpCheckMojodi work table. Every method follows one
 * pattern: it gets a command from the connection manager's ConfigureCommand with the optional
 * connection, transaction and database name, runs SQL text or a stored procedure, and then calls
 * CloseConnection with the transaction. Because of this, a caller can run several of these methods
 * inside one transaction of its own. The two stock-check methods share state through
 * tmpCheckMojodi: each one empties it, refills it with keys, and then joins it in a select, so the
 * fill and the read must follow each other. Readers map rows into SanadKalaEntity,
 * KalaEntityChMojodi or KalaModel objects, and the price methods compute derived values such as a
 * unit price from a total and a quantity.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Inventory.Entity;
using DORSANEX.CommonLibrary;

namespace Inventory.Data
{
    /// <summary>
    /// Has only static members. All state lives in the database, and the connection and transaction
    /// come from the caller through the optional parameters on each method.
    /// </summary>
    public class SanadKalaData : BaseData
    {
        #region Transfer

        /// <summary>
        /// Rewrites the price of one item within one transfer, in three steps. First it updates the
        /// SanadKala rows of that item, operation and kind. Then it updates the matching
        /// tblTransferItems row, whose GTransferID must equal gOperID. Last it marks the whole
        /// tblTransfer row with FinalStatusCode 5. Example: unitPrice 1200 on a row with Varede 0
        /// and Sadere 3 gives TotalPrice 3600, and otherCost is stored as given.
        /// </summary>
        public static void SetTransferUnitPrice(Guid gKalaID, Guid gOperID, byte operKind, decimal unitPrice, decimal otherCost,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The same sqlcon, sqlTran and DatabaseName go to all three ConfigureCommand calls.
            // When the caller supplies a transaction, the three updates therefore run on that
            // transaction.
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The quantity is taken as Varede + Sadere, so one formula covers rows that hold their
            // amount in either column. The total is rebuilt from the unit price and does not add
            // OtherCost.
            com.CommandText = "UPDATE SanadKala SET TotalPrice = @UnitPrice * (Varede + Sadere) , OtherCost = @OtherCost " +
                        "WHERE GKalaID = @GKalaID And GOperID = @GOperID And Operkind = @OperKind";
            com.Parameters.AddWithValue("@GOperID", gOperID);
            com.Parameters.AddWithValue("@OperKind", operKind);
            com.Parameters.AddWithValue("@GKalaID", gKalaID);
            com.Parameters.AddWithValue("@UnitPrice", unitPrice);
            com.Parameters.AddWithValue("@OtherCost", otherCost);
            com.ExecuteNonQuery();

            SqlCommand com1 = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Only the unit price is copied to the transfer item, and the row is matched on item
            // and transfer. OperKind plays no part here, unlike the SanadKala update above.
            com1.CommandText = "UPDATE tblTransferItems SET UnitPrice = @UnitPrice  " +
                        "WHERE GKalaID = @GKalaID And GTransferID = @GOperID ";
            com1.Parameters.Clear();
            com1.Parameters.AddWithValue("@GOperID", gOperID);
            com1.Parameters.AddWithValue("@GKalaID", gKalaID);
            com1.Parameters.AddWithValue("@UnitPrice", unitPrice);
            com1.ExecuteNonQuery();

            SqlCommand com2 = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Every call sets this status again for the whole transfer, whichever of its items was
            // priced.
            com2.CommandText = "UPDATE tblTransfer SET FinalStatusCode = 5 " +
                        "WHERE GTransferID = @GOperID ";
            com2.Parameters.Clear();
            com2.Parameters.AddWithValue("@GOperID", gOperID);
            com2.ExecuteNonQuery();

            // One close call follows all three updates, with sqlTran passed through as in every
            // other method here.
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
        }

        /// <summary>
        /// Returns one row per item of the transfer gOperID. Each row holds the transfer date, the
        /// source inventory GFromInvID, the item id, and the item's number, name and vahed1.
        /// </summary>
        public static DataTable GetAllTransferKala(Guid gOperID, int operKind,
           SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The aliases OperDate and GInvID give the result the same column names that the
            // SanadKala queries in this class use.
            com.CommandText = "SELECT tblTransfer.TransferDate AS OperDate, tblTransfer.GFromInvID AS GInvID, tblTransferItems.GKalaID, tblKala.KalaNo, tblKala.KalaName, tblKala.vahed1\r\n" +
        "FROM  dbo.tblTransfer INNER JOIN dbo.tblTransferItems ON dbo.tblTransfer.GTransferID = dbo.tblTransferItems.GTransferID INNER JOIN\r\n" +
        "      dbo.tblKala ON dbo.tblTransferItems.GKalaID = dbo.tblKala.GKalaID WHERE tblTransfer.GTransferID = @GOperID ";
            // The adapter wraps com itself, so the parameter added through SelectCommand lands on
            // the same command.
            SqlDataAdapter da = new SqlDataAdapter(com);

            da.SelectCommand.Parameters.AddWithValue("@GOperID", gOperID);
            DataTable dt = new DataTable();
            da.Fill(dt);
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            return dt;
        }
        #endregion

        /// <summary>
        /// Deletes the tblInvKala rows of all listed inventories for one year in a single
        /// statement. The IN list is built as text, with each id written as ,'{guid}', and
        /// Substring(1) then drops the first comma. Example: ids a and b give '{a}','{b}'. An empty
        /// list leaves InvCode empty, and Substring(1) then throws ArgumentOutOfRangeException
        /// before any SQL runs.
        /// </summary>
        public static void DeleteInvKalaByYear(List<InvModel> LstInv, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string InvCode = "";
            foreach (InvModel Inv in LstInv)
            {
                // The braced GUID text is compared with GInvID through SQL Server's conversion
                // from string to uniqueidentifier.
                InvCode += ",'{" + Inv.GInvID.ToString() + "}'";
            }

            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // FinancialYear is written into the text as a plain integer, not passed as a
            // parameter.
            com.CommandText = "DELETE From TblInvKala WHERE GInvID IN (" + InvCode.Substring(1) + ") AND FinancialYear = " + FinancialYear.ToString();
            com.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
        }

        /// <summary>
        /// Uses the same text-built IN list as DeleteInvKalaByYear, and the same rule that the list
        /// must not be empty. It then narrows the delete to SanadKala rows of one OperKind in one
        /// year.
        /// </summary>
        public static void DeleteByKind(List<InvModel> LstInv, int FinancialYear, byte kind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string InvCode = "";
            foreach (InvModel Inv in LstInv)
            {
                InvCode += ",'{" + Inv.GInvID.ToString() + "}'";
            }

            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The byte kind is written into the SQL as its decimal digits.
            com.CommandText = "DELETE From SanadKala WHERE GInvID IN (" + InvCode.Substring(1) + ") AND FinancialYear = " + FinancialYear.ToString()
                + " AND OperKind = " + kind.ToString();
            com.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
        }

        /// <summary>
        /// Runs one statement per inventory. If the InvStatus row for that year and inventory
        /// exists, its Status is set to 4; otherwise a row is inserted with Status 4 and the given
        /// CompanyID. Each pass configures and closes its own command.
        /// </summary>
        public static void UpdateInvStatus(List<InvModel> LstInv, int FinancialYear, string CompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            foreach (InvModel Inv in LstInv)
            {
                SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
                // Placeholders {0}, {2} and {4} all receive FinancialYear, and {1}, {3} and {5}
                // all receive the Guid in its default hyphenated form. Only CompanyID goes in as a
                // real parameter, and it is used only on the insert branch.
                com.CommandText = String.Format(@"IF EXISTS (SELECT TOP 1 1 FROM InvStatus WHERE FinancialYear = {0} AND GInvID = '{1}') 
                    BEGIN UPDATE InvStatus SET Status = 4 WHERE FinancialYear = {2} AND GInvID = '{3}' END ELSE BEGIN
INSERT INTO InvStatus (CompanyId, FinancialYear, GInvID, Status) VALUES (@CompanyID, {4}, '{5}', 4) END",
                    FinancialYear, Inv.GInvID, FinancialYear, Inv.GInvID, FinancialYear, Inv.GInvID);
                com.Parameters.AddWithValue("@CompanyID", CompanyID);
                com.ExecuteNonQuery();
                DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Finds the latest OperKind 133 row of the item dated on or before the given date with a
        /// positive TotalPrice. It returns a dictionary with the keys "UnitPrice" and "LastDate".
        /// When no row matches, the values are "0" and "". The date goes in as a string, so the
        /// comparison and the ordering are text comparisons; they match date order only when all
        /// dates share one fixed-width form.
        /// </summary>
        public static Dictionary<string, string> GetLastKalaPriceByDate(Guid GkalaID, string date, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = @"SELECT TOP 1 UnitPrice, OperDate FROM dbo.View_SanadKala
                                WHERE OperKind = 133 AND OperDate <= @Date AND GKalaID = @GKalaId AND TotalPrice > 0
                                ORDER BY OperDate DESC";
            com.Parameters.AddWithValue("@GKalaID", GkalaID);
            com.Parameters.AddWithValue("@Date", date);

            // These defaults are what the caller receives when the reader finds no row.
            string Price = "0";
            String LastDate = "";
            IDataReader dr = com.ExecuteReader();
            if (dr.Read())
            {
                // Both values come back as text through ToString, so the price string follows the
                // current culture's number format.
                Price = dr["UnitPrice"].ToString();
                LastDate = dr["OperDate"].ToString();
            }
            dr.Close();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);

            Dictionary<string, string> Result = new Dictionary<string, string>();
            Result.Add("UnitPrice", Price);
            Result.Add("LastDate", LastDate);
            return Result;
        }

        /// <summary>
        /// Replaces the opening rows of one inventory for one year. First it deletes every
        /// tblInvKala row for GInvID and FinancialYear, then inserts one row for each entity with a
        /// nonzero FirstAmount. Amount, Price, AveragePrice and StockAmount always start at 0. A
        /// zero UnitPrice is derived as FirstPrice / FirstAmount and written back into the caller's
        /// entity. Example: FirstPrice 5000 and FirstAmount 4 give UnitPrice 1250.
        /// </summary>
        public static void InsertInvKala(List<InvKalaEntity> LstInvKala, Guid GInvID, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            #region Delete
            SqlCommand com1 = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The year is concatenated into the text, while GInvID is a parameter. Every row of
            // that inventory and year goes, including rows for items that no longer appear in
            // LstInvKala.
            com1.CommandText = "DELETE FROM tblInvKala WHERE GInvID = @GInvID AND FinancialYear = " + FinancialYear.ToString();
            com1.Parameters.AddWithValue("@GInvID", GInvID);
            com1.ExecuteNonQuery();
            // The delete command is closed before the insert command is configured, the same way
            // every command in this class is closed after use.
            DorsanexConnectionManager.CloseConnection(com1.Connection, sqlTran);
            #endregion
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // One command text serves the whole loop, and only its parameter values change for
            // each entity.
            com.CommandText = @"INSERT INTO tblInvKala (GInvID, GKalaID, FirstAmount, FirstPrice, Amount, Price, OrderPoint, AveragePrice, StockAmount, FinancialYear, RadyabiNo, SefareshNo, GCompanyID, UnitPrice)
                                             VALUES (@GInvID, @GKalaID, @FirstAmount, @FirstPrice, @Amount, @Price, @OrderPoint, @AveragePrice, @StockAmount, @FinancialYear, @RadyabiNo, @SefareshNo, @GCompanyID, @UnitPrice)";

            foreach (InvKalaEntity IE in LstInvKala)
            {
                // A row with FirstAmount 0 is neither inserted nor kept, since the delete above
                // removed it. The skip also keeps the division below from ever seeing a zero
                // divisor.
                if (IE.FirstAmount == 0)
                    continue;
                // The derived unit price changes the entity in the caller's list, so the caller
                // sees the new value after this method returns.
                if(IE.UnitPrice == 0)
                    IE.UnitPrice = IE.FirstPrice / IE.FirstAmount;
                // Clear comes first on each pass, because adding the same names again without it
                // would leave duplicate parameters on the command.
                com.Parameters.Clear();
                com.Parameters.AddWithValue("@GInvID", GInvID);
                com.Parameters.AddWithValue("@GKalaID", IE.GKalaID);
                com.Parameters.AddWithValue("@FirstAmount", IE.FirstAmount);
                com.Parameters.AddWithValue("@FirstPrice", IE.FirstPrice);
                com.Parameters.AddWithValue("@Amount", 0);
                com.Parameters.AddWithValue("@Price", 0);
                com.Parameters.AddWithValue("@OrderPoint", IE.OrderPoint);
                com.Parameters.AddWithValue("@AveragePrice", 0);
                com.Parameters.AddWithValue("@StockAmount", 0);
                com.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                com.Parameters.AddWithValue("@RadyabiNo", IE.RadyabiNo);
                com.Parameters.AddWithValue("@SefareshNo", IE.SefareshNo);
                com.Parameters.AddWithValue("@GCompanyID", IE.GCompanyID);
                com.Parameters.AddWithValue("@UnitPrice", IE.UnitPrice);
                com.ExecuteNonQuery();
            }
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
        }

        /// <summary>
        /// Hands one inventory and year to the stored procedure usp_SanadKalaInsertByInvKala.
        /// Everything this call does lies in that procedure.
        /// </summary>
        public static void InsertSanadKalaByInvKala(Guid GInvID, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = "[dbo].[usp_SanadKalaInsertByInvKala]";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@GInvID", GInvID);
            com.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            com.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
        }

        /// <summary>
        /// Gathers the movement rows tied to one GSubDetailID along two routes. The first is
        /// OperKind 134 rows whose operation is a tblOrderStock with OrderKindCode 3 and a matching
        /// GTafzilID. The second is OperKind 133 rows whose operation is a tblReceiptStock with
        /// ReciveKindCode 3 and a matching GCustID. UNION ALL keeps rows that appear in both parts.
        /// The result always holds at least one entity.
        /// </summary>
        public static List<SanadKalaEntity> SelectProject(Guid GSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText =
    @"SELECT sk.OperName, sk.OperDate, sk.Varede, sk.Sadere, sk.VaredePrice, sk.SaderePrice, sk.OperNo, sk.RadyabiNo, sk.SefareshNo, sk.FinancialYear, sk.GInvID, sk.GKalaID, sk.OperKind, 
	sk.GOperID, sk.GSanadKalaID, sk.TotalPrice, sk.OtherCost, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.vahed1, dbo.tblInv.InvCode, dbo.tblInv.InvName
FROM dbo.View_SanadKala AS sk INNER JOIN dbo.tblOrderStock ON sk.GOperID = dbo.tblOrderStock.GOrderStockID INNER JOIN
     dbo.tblKala ON sk.GKalaID = dbo.tblKala.GKalaID INNER JOIN dbo.tblInv ON sk.GInvID = dbo.tblInv.GInvID
WHERE (sk.OperKind = 134) AND (dbo.tblOrderStock.OrderKindCode = 3) AND (dbo.tblOrderStock.GTafzilID = @GSubDetailID)
UNION ALL
SELECT sk.OperName, sk.OperDate, sk.Varede, sk.Sadere, sk.VaredePrice, sk.SaderePrice, sk.OperNo, sk.RadyabiNo, sk.SefareshNo, sk.FinancialYear, sk.GInvID, sk.GKalaID, sk.OperKind, 
    sk.GOperID, sk.GSanadKalaID, sk.TotalPrice, sk.OtherCost, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.vahed1, dbo.tblInv.InvCode, dbo.tblInv.InvName
FROM dbo.View_SanadKala AS sk INNER JOIN dbo.tblKala ON sk.GKalaID = dbo.tblKala.GKalaID INNER JOIN
    dbo.tblReceiptStock AS Recieve ON sk.GOperID = Recieve.GReceiptStockID INNER JOIN dbo.tblInv ON sk.GInvID = dbo.tblInv.GInvID
WHERE (sk.OperKind = 133) AND (Recieve.ReciveKindCode = 3) AND (Recieve.GCustID = @GSubDetailID)";
            // The one parameter serves both halves of the union, once as GTafzilID and once as
            // GCustID.
            com.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);

            List<SanadKalaEntity> LstSanadKala = new List<SanadKalaEntity>();
            IDataReader dr = com.ExecuteReader();
            while (dr.Read())
            {
                SanadKalaEntity sanadkala = new SanadKalaEntity();
                // No column is checked for DBNull here. A null turns into "" through ToString, and
                // int.Parse, decimal.Parse or new Guid then throws FormatException.
                sanadkala.FinancialYear = int.Parse(dr["FinancialYear"].ToString());
                sanadkala.InvCode = dr["InvCode"].ToString();
                sanadkala.GInvID = new Guid(dr["GInvID"].ToString());
                sanadkala.InvName = dr["InvName"].ToString();
                sanadkala.GKalaID = new Guid(dr["GKalaID"].ToString());
                sanadkala.KalaName = dr["KalaName"].ToString();
                sanadkala.KalaNo = dr["KalaNo"].ToString();
                sanadkala.OperDate = dr["OperDate"].ToString();
                sanadkala.GOperID = new Guid(dr["GOperID"].ToString());
                sanadkala.OperKind = byte.Parse(dr["OperKind"].ToString());
                sanadkala.OperName = dr["OperName"].ToString();
                sanadkala.OperNo = dr["OperNo"].ToString();
                sanadkala.OtherCost = decimal.Parse(dr["OtherCost"].ToString());
                sanadkala.RadyabiNo = dr["RadyabiNo"].ToString();
                sanadkala.Sadere = decimal.Parse(dr["Sadere"].ToString());
                sanadkala.SaderePrice = decimal.Parse(dr["SaderePrice"].ToString());
                sanadkala.GSanadKalaID = new Guid(dr["GSanadKalaID"].ToString());
                sanadkala.SefareshNo = dr["SefareshNo"].ToString();
                sanadkala.TotalPrice = decimal.Parse(dr["TotalPrice"].ToString());
                sanadkala.vahed1 = dr["vahed1"].ToString();
                sanadkala.Varede = decimal.Parse(dr["Varede"].ToString());
                sanadkala.VaredePrice = decimal.Parse(dr["VaredePrice"].ToString());
                // Sadere and SaderePrice become net values, outgoing minus incoming. Example:
                // Varede 2 and Sadere 5 give Sadere 3, and Varede 4 with Sadere 0 gives Sadere -4.
                // Varede and VaredePrice keep their raw values.
                sanadkala.Sadere -= sanadkala.Varede;
                sanadkala.SaderePrice -= sanadkala.VaredePrice;
                LstSanadKala.Add(sanadkala);
            }
            // With no rows, one placeholder entity is added, holding empty strings, zeros and
            // Guid.Empty ids. Callers therefore never get an empty list and must recognise this
            // row themselves. The placeholder sets SanadKalaID, while GSanadKalaID keeps its
            // default.
            if (LstSanadKala.Count == 0)
            {
                SanadKalaEntity sanadkala = new SanadKalaEntity();
                sanadkala.FinancialYear = 0;
                sanadkala.InvCode = "";
                sanadkala.GInvID = new Guid();
                sanadkala.InvName = "";
                sanadkala.GKalaID = new Guid();
                sanadkala.KalaName = "";
                sanadkala.KalaNo = "";
                sanadkala.OperDate = "";
                sanadkala.GOperID = new Guid();
                sanadkala.OperKind = 0;
                sanadkala.OperName = "";
                sanadkala.OperNo = "";
                sanadkala.OtherCost = 0;
                sanadkala.RadyabiNo = "";
                sanadkala.Sadere = 0;
                sanadkala.SaderePrice = 0;
                sanadkala.SanadKalaID = 0;
                sanadkala.SefareshNo = "";
                sanadkala.TotalPrice = 0;
                sanadkala.vahed1 = "";
                sanadkala.Varede = 0;
                sanadkala.VaredePrice = 0;
                LstSanadKala.Add(sanadkala);
            }
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            dr.Close();
            return LstSanadKala;
        }

        /// <summary>
        /// Inserts one SanadKala row per entity through one reused command. Every row gets a fresh
        /// Guid.NewGuid key, and the entity's own GSanadKalaID is ignored. The new key is not
        /// written back, so passing the same list twice inserts two sets of rows.
        /// </summary>
        public static void InsertSanadKala_Guid(List<SanadKalaEntity> ListSanadKala, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The VALUES list uses named parameters. The order in which they are added below does
            // not have to match the column order.
            com.CommandText = @"INSERT INTO SanadKala ([GSanadKalaID],[GKalaID],[GInvID],[OperDate],[TotalPrice],[UnitPrice],[OperKind],[GOperID],[Varede],[Sadere],[OtherCost],[FinancialYear],[OperNo],[RadyabiNo],[SefareshNo],[GKalaSecUnitID],[SecUnitSadere],[SecUnitVarede],[IsAward],[Descript])
                                               VALUES (@GSanadKalaID, @GKalaID, @GInvID, @OperDate, @TotalPrice, @UnitPrice, @OperKind, @GOperID, @Varede, @Sadere, @OtherCost, @FinancialYear, @OperNo, @RadyabiNo, @SefareshNo, @GKalaSecUnitID, @SecUnitSadere, @SecUnitVarede, @IsAward, @Descript)";
            foreach (SanadKalaEntity sanadKala in ListSanadKala)
            {
                com.Parameters.Clear();
                Guid GSanadKalaID = Guid.NewGuid();
                com.Parameters.AddWithValue("@GSanadKalaID", GSanadKalaID);
                com.Parameters.AddWithValue("@GKalaID", sanadKala.GKalaID);
                com.Parameters.AddWithValue("@GInvID", sanadKala.GInvID);
                com.Parameters.AddWithValue("@OperDate", sanadKala.OperDate);
                com.Parameters.AddWithValue("@TotalPrice", sanadKala.TotalPrice);
                com.Parameters.AddWithValue("@OperKind", sanadKala.OperKind);
                com.Parameters.AddWithValue("@GOperID", sanadKala.GOperID);
                com.Parameters.AddWithValue("@Varede", sanadKala.Varede);
                com.Parameters.AddWithValue("@Sadere", sanadKala.Sadere);
                com.Parameters.AddWithValue("@OtherCost", sanadKala.OtherCost);
                com.Parameters.AddWithValue("@FinancialYear", sanadKala.FinancialYear);
                com.Parameters.AddWithValue("@OperNo", sanadKala.OperNo);
                // A zero UnitPrice is derived as (TotalPrice - OtherCost) / (Varede + Sadere),
                // with the divisor set to 1 when the quantity is zero, and the result is written
                // back into the entity. Example: TotalPrice 1100, OtherCost 100 and Varede 4 give
                // 250. With both quantities 0, the same prices give 1000.
                if(sanadKala.UnitPrice == 0)
                    sanadKala.UnitPrice = (sanadKala.TotalPrice - sanadKala.OtherCost) / ((sanadKala.Varede+sanadKala.Sadere) == 0 ? 1 : (sanadKala.Varede+sanadKala.Sadere));
                com.Parameters.AddWithValue("@UnitPrice", sanadKala.UnitPrice);
                // Null SefareshNo, RadyabiNo and Descript are stored as empty strings, not NULL.
                // This matches the ISNULL(..., '') grouping that the stock-check queries use.
                if (sanadKala.SefareshNo != null)
                    com.Parameters.AddWithValue("@SefareshNo", sanadKala.SefareshNo);
                else
                    com.Parameters.AddWithValue("@SefareshNo", "");
                if (sanadKala.RadyabiNo != null)
                    com.Parameters.AddWithValue("@RadyabiNo", sanadKala.RadyabiNo);
                else
                    com.Parameters.AddWithValue("@RadyabiNo", "");
                // The second-unit fields and IsAward are passed as they are, with no null
                // handling.
                com.Parameters.AddWithValue("@GKalaSecUnitID", sanadKala.GKalaSecUnitID);
                com.Parameters.AddWithValue("@SecUnitVarede", sanadKala.SecUnitVarede);
                com.Parameters.AddWithValue("@SecUnitSadere", sanadKala.SecUnitSadere);
                com.Parameters.AddWithValue("@IsAward", sanadKala.IsAward);
                if (sanadKala.Descript != null)
                    com.Parameters.AddWithValue("@Descript", sanadKala.Descript);
                else
                    com.Parameters.AddWithValue("@Descript", "");
                com.ExecuteNonQuery();
            }
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
        }

        /// <summary>
        /// Returns every view row of one inventory in one year as entities. Most numeric and Guid
        /// columns are checked for DBNull first, so a null leaves the entity's default value in
        /// place. Unlike SelectProject, Sadere is not netted against Varede here, and the result is
        /// an empty list when nothing matches.
        /// </summary>
        public static List<SanadKalaEntity> SelectByInv(Guid GInvID, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = @"SELECT OperName, OperDate, Varede, Sadere, VaredePrice, SaderePrice, TotalPrice, OperNo, RadyabiNo, SefareshNo, 
	FinancialYear, GInvID, GKalaID, OperKind, GOperID, GSanadKalaID, OtherCost
FROM  dbo.View_SanadKala
WHERE GInvID = @GInvID AND FinancialYear = @FinancialYear";

            com.Parameters.AddWithValue("@GInvID", GInvID);
            com.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            List<SanadKalaEntity> LstSanadKala = new List<SanadKalaEntity>();
            IDataReader dr = com.ExecuteReader();
            while (dr.Read())
            {
                SanadKalaEntity sanadkala = new SanadKalaEntity();
                if (dr["FinancialYear"] != DBNull.Value)
                    sanadkala.FinancialYear = int.Parse(dr["FinancialYear"].ToString());
                if (dr["GInvID"] != DBNull.Value)
                    sanadkala.GInvID = new Guid(dr["GInvID"].ToString());
                if (dr["GKalaID"] != DBNull.Value)
                    sanadkala.GKalaID = new Guid(dr["GKalaID"].ToString());
                // The string columns need no check, because DBNull.ToString() gives "".
                sanadkala.OperDate = dr["OperDate"].ToString();
                if (dr["GOperID"] != DBNull.Value)
                    sanadkala.GOperID = new Guid(dr["GOperID"].ToString());
                if (dr["GOperID"] != DBNull.Value)
                    sanadkala.OperKind = byte.Parse(dr["OperKind"].ToString());
                if (dr["OtherCost"] != DBNull.Value)
                    sanadkala.OtherCost = decimal.Parse(dr["OtherCost"].ToString());
                sanadkala.RadyabiNo = dr["RadyabiNo"].ToString();
                if (dr["Sadere"] != DBNull.Value)
                    sanadkala.Sadere = decimal.Parse(dr["Sadere"].ToString());
                if (dr["SaderePrice"] != DBNull.Value)
                    sanadkala.SaderePrice = decimal.Parse(dr["SaderePrice"].ToString());
                if (dr["GSanadKalaID"] != DBNull.Value)
                    sanadkala.GSanadKalaID = new Guid(dr["GSanadKalaID"].ToString());
                sanadkala.SefareshNo = dr["SefareshNo"].ToString();
                if (dr["TotalPrice"] != DBNull.Value)
                    sanadkala.TotalPrice = decimal.Parse(dr["TotalPrice"].ToString());
                if (dr["Varede"] != DBNull.Value)
                    sanadkala.Varede = decimal.Parse(dr["Varede"].ToString());
                if (dr["VaredePrice"] != DBNull.Value)
                    sanadkala.VaredePrice = decimal.Parse(dr["VaredePrice"].ToString());
                LstSanadKala.Add(sanadkala);
            }
            dr.Close();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            return LstSanadKala;
        }

        /// <summary>
        /// Removes every SanadKala row of one operation and one kind. Rows of the same operation
        /// under other kinds stay in place.
        /// </summary>
        public static void DeleteSanadKalaByGOperID(Guid gOperID, byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = "DELETE FROM SanadKala WHERE GOperID = @GOperID AND OperKind = @OperKind";
            com.Parameters.AddWithValue("@GOperID", gOperID);
            com.Parameters.AddWithValue("@OperKind", OperKind);
            com.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
        }


        /// <summary>
        /// Returns one row with TotalCount and SumPrice for one item in one inventory and year, up
        /// to OperDate. It leaves out rows of the operation given by OperKind and GOperID, all
        /// OperKind 134 rows dated exactly OperDate, and rows with TotalPrice 0. Example: Varede
        /// 10, Sadere 4, VaredePrice 1000 and SaderePrice 400 give TotalCount 6 and SumPrice 600.
        /// </summary>
        public static DataTable GetAllIncomeKala(Guid GkalaID, Guid GInvID, string OperDate, Guid GOperID, byte OperKind, int FinancialYear,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // A SumPrice between -1 and 1 inclusive is replaced by the item's KalaStandardPrice
            // for the year, or 0 when there is none. A net count of 0 becomes 1, so dividing
            // SumPrice by TotalCount never divides by zero.
            com.CommandText = @"SELECT MojodiKardex.TotalCount, CASE WHEN MojodiKardex.SumPrice BETWEEN -1 AND 1 THEN ISNULL(dbo.KalaStandardPrice.Price, 0) 
    ELSE MojodiKardex.SumPrice END AS SumPrice
FROM (SELECT CASE ISNULL(SUM(dbo.View_SanadKala.Varede), 0) - ISNULL(SUM(dbo.View_SanadKala.Sadere) , 0)
			WHEN 0 THEN 1 
			ELSE ISNULL(SUM(dbo.View_SanadKala.Varede), 0) - ISNULL(SUM(dbo.View_SanadKala.Sadere), 0) END AS TotalCount, 
			ISNULL(SUM(VaredePrice), 0) - ISNULL(SUM(SaderePrice), 0) AS SumPrice, @GKalaID AS GKalaID, @FinancialYear AS FinancialYear
		FROM  dbo.View_SanadKala
		WHERE (GInvID = @GInvID) AND (OperDate <= @OperDate) AND (GKalaID = @GKalaID) AND (FinancialYear = @FinancialYear)
			AND GSanadKalaID NOT IN (SELECT GSanadKalaID FROM View_SanadKala WHERE (OperKind = @OperKind AND GInvID = @GInvID AND GKalaID = @GKalaID AND GOperID = @GOperID) OR (OperKind = 134 AND OperDate = @OperDate))
			AND TotalPrice <> 0) AS MojodiKardex LEFT OUTER JOIN
	dbo.KalaStandardPrice ON MojodiKardex.GKalaID = dbo.KalaStandardPrice.GKalaID AND MojodiKardex.FinancialYear = dbo.KalaStandardPrice.FinancialYear";

            SqlDataAdapter da = new SqlDataAdapter(com);

            da.SelectCommand.Parameters.AddWithValue("@GKalaID", GkalaID);
            da.SelectCommand.Parameters.AddWithValue("@GInvID", GInvID);
            da.SelectCommand.Parameters.AddWithValue("@OperDate", OperDate);
            da.SelectCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            da.SelectCommand.Parameters.AddWithValue("@GOperID", GOperID);
            da.SelectCommand.Parameters.AddWithValue("@OperKind", OperKind);
            DataTable dt = new DataTable();
            da.Fill(dt);
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            return dt;
        }

        /// <summary>
        /// Works like the overload above but across all inventories. The inventory condition is
        /// gone from both the main filter and the exclusion subquery. It also keeps rows with a
        /// nonzero UnitPrice instead of a nonzero TotalPrice.
        /// </summary>
        public static DataTable GetAllIncomeKala(Guid GkalaID, string OperDate, Guid GOperID, byte OperKind, int FinancialYear,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = @"SELECT MojodiKardex.TotalCount, CASE WHEN MojodiKardex.SumPrice BETWEEN -1 AND 1 THEN ISNULL(dbo.KalaStandardPrice.Price, 0) 
    ELSE MojodiKardex.SumPrice END AS SumPrice
FROM (SELECT CASE ISNULL(SUM(dbo.View_SanadKala.Varede), 0) - ISNULL(SUM(dbo.View_SanadKala.Sadere) , 0)
			WHEN 0 THEN 1 
			ELSE ISNULL(SUM(dbo.View_SanadKala.Varede), 0) - ISNULL(SUM(dbo.View_SanadKala.Sadere), 0) END AS TotalCount, 
			ISNULL(SUM(VaredePrice), 0) - ISNULL(SUM(SaderePrice), 0) AS SumPrice, @GKalaID AS GKalaID, @FinancialYear AS FinancialYear
		FROM  dbo.View_SanadKala
		WHERE (OperDate <= @OperDate) AND (GKalaID = @GKalaID) AND (FinancialYear = @FinancialYear)
			AND GSanadKalaID NOT IN (SELECT GSanadKalaID FROM View_SanadKala WHERE (OperKind = @OperKind AND GKalaID = @GKalaID AND GOperID = @GOperID) OR (OperKind = 134 AND OperDate = @OperDate))
			AND UnitPrice <> 0) AS MojodiKardex LEFT OUTER JOIN
	dbo.KalaStandardPrice ON MojodiKardex.GKalaID = dbo.KalaStandardPrice.GKalaID AND MojodiKardex.FinancialYear = dbo.KalaStandardPrice.FinancialYear";
            SqlDataAdapter da = new SqlDataAdapter(com);

            da.SelectCommand.Parameters.AddWithValue("@GKalaID", GkalaID);
            da.SelectCommand.Parameters.AddWithValue("@OperDate", OperDate);
            da.SelectCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            da.SelectCommand.Parameters.AddWithValue("@GOperID", GOperID);
            da.SelectCommand.Parameters.AddWithValue("@OperKind", OperKind);

            DataTable dt = new DataTable();
            da.Fill(dt);
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            return dt;
        }

        /// <summary>
        /// Returns the entries whose change would drive a controlled item's balance below zero. The
        /// input keys are staged in tmpCheckMojodi, and the balance per inventory, item, SefareshNo
        /// and RadyabiNo is computed up to OperDate in the year. Each changed entry is then tested.
        /// The result is an empty list when no entry falls short.
        /// </summary>
        public static List<KalaEntityChMojodi> CheckKalaMojoodiNew(List<KalaEntityChMojodi> lstKala, int FinancialYear, string OperDate,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            #region Insert into temporary table
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Every row is removed, not just this caller's, so at the select the table holds
            // exactly the keys inserted below.
            com.CommandText = @"DELETE FROM tmpCheckMojodi";
            com.ExecuteNonQuery();

            com.CommandText = @"INSERT INTO tmpCheckMojodi (GKalaID,GInvID,SefareshNo,RadyabiNo)
                                VALUES (@GKalaID,@GInvID,@SefareshNo,@RadyabiNo)";
            foreach (KalaEntityChMojodi k in lstKala)
            {
                // Entries whose newValue equals oldValue are not staged. They get no balance row
                // and so can never be reported.
                if (k.newValue == k.oldValue)
                    continue;
                com.Parameters.Clear();
                com.Parameters.AddWithValue("@GKalaID", k.GKalaID);
                com.Parameters.AddWithValue("@GInvID", k.GInvID);
                com.Parameters.AddWithValue("@SefareshNo", k.SefareshNo);
                com.Parameters.AddWithValue("@RadyabiNo", k.RadyabiNo);
                com.ExecuteNonQuery();
            }
            #endregion

            List<KalaEntityChMojodi> LstMojodi = new List<KalaEntityChMojodi>();

            #region
            SqlCommand com1 = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The RIGHT JOIN keeps every staged key, and keys without any movement get Mandeh 0
            // through ISNULL. The inner joins with tblKala and tblInv then drop keys whose item or
            // inventory is missing from those tables.
            com1.CommandText =
            @"SELECT T1.Mandeh, T1.GKalaID, T1.SefareshNo, T1.RadyabiNo, T1.GInvID, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.vahed1, dbo.tblInv.InvName, dbo.tblKala.MojodiCtrl
FROM         (SELECT     ISNULL(SndKala.Mandeh, 0) AS Mandeh, dbo.tmpCheckMojodi.GKalaID, dbo.tmpCheckMojodi.GInvID, dbo.tmpCheckMojodi.SefareshNo,  dbo.tmpCheckMojodi.RadyabiNo
                        FROM         (SELECT     SUM(Varede) - SUM(Sadere) AS Mandeh, GKalaID, GInvID, ISNULL(SefareshNo, '') AS SefareshNo, ISNULL(RadyabiNo, '') AS RadyabiNo
                                                FROM         dbo.View_SanadKala
                                                WHERE     (FinancialYear = @FinancialYear) AND (OperDate <= @OperDate)
                                                GROUP BY GInvID, GKalaID, ISNULL(RadyabiNo, ''), ISNULL(SefareshNo, '')) AS SndKala RIGHT OUTER JOIN
                                              dbo.tmpCheckMojodi ON SndKala.GInvID = dbo.tmpCheckMojodi.GInvID AND SndKala.GKalaID = dbo.tmpCheckMojodi.GKalaID AND 
                                              SndKala.SefareshNo = ISNULL(dbo.tmpCheckMojodi.SefareshNo, N'') AND SndKala.RadyabiNo = ISNULL(dbo.tmpCheckMojodi.RadyabiNo, N'')) 
                      AS T1 INNER JOIN
                      dbo.tblKala ON T1.GKalaID = dbo.tblKala.GKalaID INNER JOIN
                      dbo.tblInv ON T1.GInvID = dbo.tblInv.GInvID";
            com1.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            com1.Parameters.AddWithValue("@OperDate", OperDate);

            IDataReader dr = com1.ExecuteReader();
            while (dr.Read())
            {
                // Only items whose MojodiCtrl reads as the text "1" are checked. All other rows
                // are skipped.
                if (dr["MojodiCtrl"].ToString() != "1")
                    continue;
                foreach (KalaEntityChMojodi k in lstKala)
                {
                    // A match needs all four keys to agree. The two numbers are compared as
                    // strings taken from the staged row.
                    if (k.GKalaID == new Guid(dr["GKalaID"].ToString()) && k.GInvID == new Guid(dr["GInvID"].ToString()) &&
                        k.SefareshNo == dr["SefareshNo"].ToString() && k.RadyabiNo == dr["RadyabiNo"].ToString())
                    {
                        decimal remain = decimal.Parse(dr["Mandeh"].ToString());
                        // With EntryKind 1, the change newValue - oldValue is added to the
                        // balance; with any other kind it is subtracted. Example: remain 5, old
                        // 10, new 3 gives -2 for kind 1, and remain 5, old 1, new 8 gives -2 for
                        // other kinds. Both are reported.
                        if (k.EntryKind == 1)
                        {
                            if (remain - k.oldValue + k.newValue < 0)
                            {
                                // The reported entity copies only the identifying and display
                                // fields. Amounts and values are left at their defaults.
                                KalaEntityChMojodi km = new KalaEntityChMojodi();
                                km.GKalaID = k.GKalaID;
                                km.GInvID = k.GInvID;
                                km.SefareshNo = k.SefareshNo;
                                km.RadyabiNo = k.RadyabiNo;
                                km.KalaNo = k.KalaNo;
                                km.KalaName = k.KalaName;
                                km.InvName = k.InvName;
                                LstMojodi.Add(km);
                                // The search stops only after a shortage is recorded. A matching
                                // entry that stays non-negative lets the loop move on to later
                                // entries with the same key.
                                break;
                            }
                        }
                        else
                        {
                            if (remain + k.oldValue - k.newValue < 0)
                            {
                                KalaEntityChMojodi km = new KalaEntityChMojodi();
                                km.GKalaID = k.GKalaID;
                                km.GInvID = k.GInvID;
                                km.SefareshNo = k.SefareshNo;
                                km.RadyabiNo = k.RadyabiNo;
                                km.KalaNo = k.KalaNo;
                                km.KalaName = k.KalaName;
                                km.InvName = k.InvName;
                                LstMojodi.Add(km);
                                break;
                            }
                        }
                    }
                }
            }
            dr.Close();
            #endregion

            // Only com's connection is passed to the close call, after the reader is closed.
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            return LstMojodi;
        }

        /// <summary>
        /// Returns the current balance for each input key, up to OperDate in the year, in Amount.
        /// Every entry is staged, with no check of old and new values, and MojodiCtrl is not
        /// consulted. Keys with no movement come back with Amount 0. A key listed twice is staged
        /// twice and so returns two rows.
        /// </summary>
        public static List<KalaEntityChMojodi> CheckKalaMojoodiWithInv(List<KalaEntityChMojodi> lstKala, int FinancialYear, string OperDate, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            #region Insert into temporary table
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Like CheckKalaMojoodiNew, this empties the whole shared table before staging its own
            // keys.
            com.CommandText = @"DELETE FROM tmpCheckMojodi";
            com.ExecuteNonQuery();

            com.CommandText = @"INSERT INTO tmpCheckMojodi (GKalaID,GInvID,SefareshNo,RadyabiNo)
                                VALUES (@GKalaID,@GInvID,@SefareshNo,@RadyabiNo)";
            foreach (KalaEntityChMojodi k in lstKala)
            {
                com.Parameters.Clear();
                com.Parameters.AddWithValue("@GKalaID", k.GKalaID);
                com.Parameters.AddWithValue("@GInvID", k.GInvID);
                com.Parameters.AddWithValue("@SefareshNo", k.SefareshNo);
                com.Parameters.AddWithValue("@RadyabiNo", k.RadyabiNo);
                com.ExecuteNonQuery();
            }
            #endregion

            SqlCommand com1 = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com1.CommandText =
@"SELECT T1.Mandeh, T1.GKalaID, T1.SefareshNo, T1.RadyabiNo, T1.GInvID, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.vahed1, dbo.tblInv.InvName, dbo.tblKala.MojodiCtrl
FROM  (SELECT ISNULL(SndKala.Mandeh, 0) AS Mandeh, dbo.tmpCheckMojodi.GKalaID, dbo.tmpCheckMojodi.GInvID, dbo.tmpCheckMojodi.SefareshNo,  dbo.tmpCheckMojodi.RadyabiNo
       FROM   (SELECT SUM(Varede) - SUM(Sadere) AS Mandeh, GKalaID, GInvID, ISNULL(SefareshNo, '') AS SefareshNo, ISNULL(RadyabiNo, '') AS RadyabiNo
               FROM   dbo.View_SanadKala
               WHERE  FinancialYear = @FinancialYear AND OperDate <= @OperDate
               GROUP BY GInvID, GKalaID, ISNULL(RadyabiNo, ''), ISNULL(SefareshNo, '')) AS SndKala RIGHT OUTER JOIN
                dbo.tmpCheckMojodi ON SndKala.GInvID = dbo.tmpCheckMojodi.GInvID AND SndKala.GKalaID = dbo.tmpCheckMojodi.GKalaID AND 
					SndKala.SefareshNo = ISNULL(dbo.tmpCheckMojodi.SefareshNo, N'') AND SndKala.RadyabiNo = ISNULL(dbo.tmpCheckMojodi.RadyabiNo, N'')) AS T1 INNER JOIN
			dbo.tblKala ON T1.GKalaID = dbo.tblKala.GKalaID INNER JOIN
			dbo.tblInv ON T1.GInvID = dbo.tblInv.GInvID";
            com1.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            com1.Parameters.AddWithValue("@OperDate", OperDate);

            IDataReader dr = com1.ExecuteReader();
            List<KalaEntityChMojodi> LstMojodi = new List<KalaEntityChMojodi>();
            while (dr.Read())
            {
                // The names and display fields are not read here. Only the four keys and Mandeh
                // fill the result entity.
                KalaEntityChMojodi k = new KalaEntityChMojodi();
                k.GKalaID = new Guid(dr["GKalaID"].ToString());
                k.GInvID = new Guid(dr["GInvID"].ToString());
                k.SefareshNo = dr["SefareshNo"].ToString();
                k.RadyabiNo = dr["RadyabiNo"].ToString();
                k.Amount = decimal.Parse(dr["Mandeh"].ToString());
                LstMojodi.Add(k);
            }
            dr.Close();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            return LstMojodi;
        }

        /// <summary>
        /// Deletes the rows of one item in one inventory for one kind and year. Rows of other
        /// items, inventories, kinds or years stay in place.
        /// </summary>
        public static void DeleteSanadKalaByKalaInv(Guid GkalaID, Guid GInvID, byte OperKind, int FinancialYear,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = @"DELETE FROM SanadKala WHERE GkalaID = @GkalaID AND GInvID = @GInvID AND OperKind = @OperKind AND FinancialYear = @FinancialYear";
            com.Parameters.AddWithValue("@GkalaID", GkalaID);
            com.Parameters.AddWithValue("GInvID", GInvID);
            com.Parameters.AddWithValue("OperKind", OperKind);
            com.Parameters.AddWithValue("FinancialYear", FinancialYear);
            com.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
        }

        /// <summary>
        /// Removes the InvStatus rows of the year for every inventory and company. UpdateInvStatus,
        /// by contrast, only sets rows to status 4.
        /// </summary>
        public static void DeleteLockInvStatus(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = String.Format(@"DELETE FROM InvStatus WHERE FinancialYear = {0}", FinancialYear);
            com.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
        }

        /// <summary>
        /// Returns 1 when any view row mentions the item and null otherwise, since ExecuteScalar
        /// gives null for an empty result. Callers should test for null, not for a value.
        /// </summary>
        public static object SelectByGKalaIDTop(Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = @"SELECT TOP 1 1 FROM View_SanadKala WHERE GKalaID = @GKalaID";
            com.Parameters.AddWithValue("@GKalaID", gKalaID);
            object res = com.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            return res;
        }

        /// <summary>
        /// Gives the same kind of scalar as SelectByGKalaIDTop, but its content comes from the
        /// stored procedure usp_SanadKalaSelectByGInvIDTop.
        /// </summary>
        public static object SelectByGInvIDTop(Guid gInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = @"usp_SanadKalaSelectByGInvIDTop";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@GInvID", gInvID);
            object res = com.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            return res;
        }

        /// <summary>
        /// Sets TotalPrice and UnitPrice to 0 on SanadKala rows of the year dated from FromDate to
        /// ToDate inclusive, compared as text. A row is chosen when its OperKind is outside the
        /// listed set, or it is 133 with code 6, or 140 with code 1, or 134. For kind 134, rows
        /// with OperKindCode 10 are kept unless OrderSadere is true.
        /// </summary>
        public static void DeletePricing(int year, string FromDate, string ToDate, bool OrderSadere, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Example: with OrderSadere false, the clause becomes OperKind = 134 AND OperKindCode
            // <> 10. With true, it becomes just OperKind = 134, so every 134 row is reset.
            string OrderSaderINTot = " AND OperKindCode <> 10";
            if (OrderSadere)
                OrderSaderINTot = "";

            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = @"UPDATE SanadKala SET 
	TotalPrice = 0,
	UnitPrice = 0
WHERE GSanadKalaID IN (
SELECT GSanadKalaID FROM View_SanadKala
WHERE  OperKind NOT IN (136, 133, 132, 134, 140, 144) OR
	(OperKind = 133 AND OperKindCode = 6) OR
	(OperKind = 140 AND OperKindCode IN (1)) OR
	(OperKind = 134 " + OrderSaderINTot + "))\r\n" +
"AND OperDate Between @FromDate AND @ToDate \r\n" +
"AND FinancialYear = @FinancialYear";
            com.Parameters.AddWithValue("@FinancialYear", year);
            com.Parameters.AddWithValue("@FromDate", FromDate);
            com.Parameters.AddWithValue("@ToDate", ToDate);
            com.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
        }

        /// <summary>
        /// Uses the same selection rules as DeletePricing, applied to Calc.SanadKala and read from
        /// that same table. It also sets VaredePrice and SaderePrice to 0.
        /// </summary>
        public static void Delete_Calc_Pricing(int year, string FromDate, string ToDate, bool OrderSadere, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string OrderSaderINTot = " AND OperKindCode <> 10";
            if (OrderSadere)
                OrderSaderINTot = "";

            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = @"UPDATE Calc.SanadKala SET 
	TotalPrice = 0,
	VaredePrice = 0,
	SaderePrice = 0,
	UnitPrice = 0
WHERE GSanadKalaID IN (
SELECT GSanadKalaID FROM Calc.SanadKala
WHERE OperKind NOT IN (136, 133, 132, 134, 140, 144) OR
	(OperKind = 133 AND OperKindCode IN (6)) OR
	(OperKind = 140 AND OperKindCode IN (1)) OR
	(OperKind = 134 " + OrderSaderINTot + "))\r\n" +
"AND OperDate Between @FromDate AND @ToDate \r\n" +
"AND FinancialYear = @FinancialYear";
            com.Parameters.AddWithValue("@FinancialYear", year);
            com.Parameters.AddWithValue("@FromDate", FromDate);
            com.Parameters.AddWithValue("@ToDate", ToDate);
            com.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
        }

        /// <summary>
        /// Builds one row of price facts for an item. It gives the latest positive sale price and
        /// date from any sale factor, the latest positive receipt price and date, and the average
        /// SUM(VaredePrice) / SUM(Varede) over the item's priced incoming rows in the given
        /// inventory and year. The average comes back in KalaModel.Amount.
        /// </summary>
        public static KalaModel SelectBuySaleInfo(int FinancialYear, Guid GKalaID, Guid GInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The temp table starts as one row of zeros and empty dates, so a missing sale or
            // receipt leaves those defaults. The DECIMAL(18, 0) columns store whole numbers; for
            // example, an average of 1000 / 3 is stored as 333.
            com.CommandText = @"CREATE TABLE #tmpKala (
	SelPrice DECIMAL(18, 0) NULL, 
	SelDate NVARCHAR(10) NULL, 
	BuyPrice DECIMAL(18, 0) NULL, 
	BuyDate NVARCHAR(10) NULL, 
	AveragePrice DECIMAL(18, 0) NULL
)

INSERT INTO #tmpKala (SelPrice, BuyPrice, AveragePrice, SelDate, BuyDate) VALUES (0, 0, 0, '', '')

UPDATE #tmpKala SET
	SelPrice = UnitPrice,
	SelDate = SaleFactorDate 
FROM (SELECT TOP 1 UnitPrice, SaleFactorDate FROM SaleFactorDetail INNER JOIN SaleFactorMaster 
		ON SaleFactorDetail.GSaleFactorMasterID = SaleFactorMaster.GSaleFactorMasterID
	  WHERE GKalaID = @GKalaID AND UnitPrice > 0
	  ORDER BY SaleFactorDate DESC) AS SaleP

UPDATE #tmpKala SET
	BuyPrice = UnitPrice,
	BuyDate = ReceiptStockDate
FROM (SELECT TOP 1 UnitPrice, ReceiptStockDate FROM tblReceiptStockItem INNER JOIN tblReceiptStock 
		ON tblReceiptStockItem.GReceiptStockID = tblReceiptStock.GReceiptStockID
	  WHERE GKalaID = @GKalaID AND UnitPrice > 0
	  ORDER BY ReceiptStockDate DESC) AS Buy_P

UPDATE #tmpKala SET
	AveragePrice = (SELECT SUM(VaredePrice) / SUM(Varede) AS Avrg FROM View_SanadKala
				WHERE GKalaID = @GKalaID AND GInvID = @GInvID AND FinancialYear = @FinancialYear
					AND VaredePrice > 0)

SELECT * FROM #tmpKala
DROP TABLE #tmpKala";

            com.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            com.Parameters.AddWithValue("@GInvID", GInvID);
            com.Parameters.AddWithValue("@GKalaID", GKalaID);

            IDataReader dr = com.ExecuteReader();
            KalaModel k = new KalaModel();
            if (dr.Read())
            {
                if (dr["SelPrice"] != DBNull.Value)
                    k.SelPrice = decimal.Parse(dr["SelPrice"].ToString());
                k.SelDate = dr["SelDate"].ToString();
                if (dr["BuyPrice"] != DBNull.Value)
                    k.BuyPrice = decimal.Parse(dr["BuyPrice"].ToString());
                k.BuyDate = dr["BuyDate"].ToString();
                if (dr["AveragePrice"] != DBNull.Value)
                    k.Amount = decimal.Parse(dr["AveragePrice"].ToString());
            }
            dr.Close();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            return k;
        }

        /// <summary>
        /// Works like the overload above, but both lookups are restricted to one party, through
        /// GSubDetailID4 on sale factors and GCustID on receipts. This overload computes no
        /// average.
        /// </summary>
        public static KalaModel SelectBuySaleInfo(Guid GKalaID, Guid GSubDetailId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = @"CREATE TABLE #tmpKala (
	SelPrice DECIMAL(18, 0) NULL, 
	SelDate NVARCHAR(10) NULL, 
	BuyPrice DECIMAL(18, 0) NULL, 
	BuyDate NVARCHAR(10) NULL
)

INSERT INTO #tmpKala (SelPrice, BuyPrice, SelDate, BuyDate) VALUES (0, 0, '', '')

UPDATE #tmpKala SET
	SelPrice = UnitPrice,
	SelDate = SaleFactorDate 
FROM (SELECT TOP 1 UnitPrice, SaleFactorDate FROM SaleFactorDetail INNER JOIN SaleFactorMaster 
		ON SaleFactorDetail.GSaleFactorMasterID = SaleFactorMaster.GSaleFactorMasterID
	  WHERE GKalaID = @GKalaID AND GSubDetailID4 = @GSubDetailId AND UnitPrice > 0
	  ORDER BY SaleFactorDate DESC) AS SaleP

UPDATE #tmpKala SET
	BuyPrice = UnitPrice,
	BuyDate = ReceiptStockDate
FROM (SELECT TOP 1 UnitPrice, ReceiptStockDate FROM tblReceiptStockItem INNER JOIN tblReceiptStock 
		ON tblReceiptStockItem.GReceiptStockID = tblReceiptStock.GReceiptStockID
	  WHERE GKalaID = @GKalaID AND GCustID = @GSubDetailId AND UnitPrice > 0
	  ORDER BY ReceiptStockDate DESC) AS Buy_P

SELECT * FROM #tmpKala
DROP TABLE #tmpKala";

            com.Parameters.AddWithValue("@GKalaID", GKalaID);
            com.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);

            IDataReader dr = com.ExecuteReader();
            KalaModel k = new KalaModel();
            if (dr.Read())
            {
                if (dr["SelPrice"] != DBNull.Value)
                    k.SelPrice = decimal.Parse(dr["SelPrice"].ToString());
                k.SelDate = dr["SelDate"].ToString();
                if (dr["BuyPrice"] != DBNull.Value)
                    k.BuyPrice = decimal.Parse(dr["BuyPrice"].ToString());
                k.BuyDate = dr["BuyDate"].ToString();
            }
            dr.Close();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            return k;
        }

        /// <summary>
        /// Deletes OperKind 134 rows whose operation is a tblOrderStock created by the given sale
        /// factor, meaning CreateBySaleFactor = 1. OperKind is passed as the integer 134.
        /// </summary>
        public static void DeleteBySaleFactor(Guid GSaleFactorMasterID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = @"DELETE FROM SanadKala WHERE OperKind = @OperKind
	AND GOperID IN (SELECT GOrderStockID FROM tblOrderStock WHERE CreateBySaleFactor = 1 AND GSaleFactorMasterId = @GSaleFactorMasterId)";
            com.Parameters.AddWithValue("@GSaleFactorMasterID", GSaleFactorMasterID);
            com.Parameters.AddWithValue("@OperKind", 134);

            com.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
        }

        /// <summary>
        /// Runs two passes over the inventories. Every inventory goes through
        /// usp_SanadKalaTransferToNewYear first, then through usp_SanadKalaTransferToNewYearPrice.
        /// A failure is caught per inventory and per pass, so the other inventories go on, and an
        /// inventory that failed the first pass still enters the second. The returned list is empty
        /// when every call succeeded.
        /// </summary>
        public static List<ErrorEntity> TransferInvToNewYear(List<InvModel> lstInv, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            List<ErrorEntity> LstError = new List<ErrorEntity>();

            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = @"[dbo].[usp_SanadKalaTransferToNewYear]";
            com.CommandType = CommandType.StoredProcedure;
            foreach (InvModel inv in lstInv)
            {
                com.Parameters.Clear();
                com.Parameters.AddWithValue("@GInvID", inv.GInvID);
                com.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                try
                {
                    com.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    ErrorEntity g = new ErrorEntity();
                    g.ECode = inv.InvCode;
                    // Each failure records the inventory code, its name plus a fixed suffix, and
                    // the exception message. The two passes use different suffixes, so both
                    // failures of one inventory can be told apart.
                    g.EName = inv.InvName + "- انتقال موجودی";
                    g.EDesc = ex.Message;
                    LstError.Add(g);
                }
            }
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);

            // Set UnitPrice and Total Price of InvKala
            com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = @"[dbo].[usp_SanadKalaTransferToNewYearPrice]";
            com.CommandType = CommandType.StoredProcedure;
            foreach (InvModel inv in lstInv)
            {
                com.Parameters.Clear();
                com.Parameters.AddWithValue("@GInvID", inv.GInvID);
                com.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                try
                {
                    com.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    ErrorEntity g = new ErrorEntity();
                    g.ECode = inv.InvCode;
                    g.EName = inv.InvName + "- انتقال مبلغ";
                    g.EDesc = ex.Message;
                    LstError.Add(g);
                }
            }
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);

            return LstError;
        }

        /// <summary>
        /// Returns rows of one OperKind whose operation is any tblTransfer belonging to the
        /// transfer request. Sadere and SaderePrice are netted against the incoming values as in
        /// SelectProject. A single placeholder entity is returned when nothing matches. The item
        /// and inventory names are not filled from this query.
        /// </summary>
        public static List<SanadKalaEntity> SelectTransfer(Guid GTransferRequestID, byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = @"SELECT * FROM View_SanadKala WHERE OperKind = @OperKind 
    AND GOperID IN (SELECT GTransferId FROM [tblTransfer] WHERE [GTransferRequestID] = @GTransferRequestID)";
            com.Parameters.AddWithValue("@GTransferRequestID", GTransferRequestID);
            com.Parameters.AddWithValue("@OperKind", OperKind);

            IDataReader dr = com.ExecuteReader();
            List<SanadKalaEntity> LstSK = new List<SanadKalaEntity>();
            while (dr.Read())
            {
                SanadKalaEntity sanadkala = new SanadKalaEntity();
                sanadkala.FinancialYear = int.Parse(dr["FinancialYear"].ToString());
                sanadkala.GInvID = new Guid(dr["GInvID"].ToString());
                sanadkala.GKalaID = new Guid(dr["GKalaID"].ToString());
                sanadkala.OperDate = dr["OperDate"].ToString();
                sanadkala.GOperID = new Guid(dr["GOperID"].ToString());
                sanadkala.OperKind = byte.Parse(dr["OperKind"].ToString());
                sanadkala.OperName = dr["OperName"].ToString();
                sanadkala.OperNo = dr["OperNo"].ToString();
                sanadkala.OtherCost = decimal.Parse(dr["OtherCost"].ToString());
                sanadkala.RadyabiNo = dr["RadyabiNo"].ToString();
                sanadkala.Sadere = decimal.Parse(dr["Sadere"].ToString());
                sanadkala.SaderePrice = decimal.Parse(dr["SaderePrice"].ToString());
                sanadkala.GSanadKalaID = new Guid(dr["GSanadKalaID"].ToString());
                sanadkala.SefareshNo = dr["SefareshNo"].ToString();
                sanadkala.TotalPrice = decimal.Parse(dr["TotalPrice"].ToString());
                sanadkala.Varede = decimal.Parse(dr["Varede"].ToString());
                sanadkala.VaredePrice = decimal.Parse(dr["VaredePrice"].ToString());
                sanadkala.Sadere -= sanadkala.Varede;
                sanadkala.SaderePrice -= sanadkala.VaredePrice;
                LstSK.Add(sanadkala);
            }

            if (LstSK.Count == 0)
            {
                SanadKalaEntity sanadkala = new SanadKalaEntity();
                sanadkala.FinancialYear = 0;
                sanadkala.InvCode = "";
                sanadkala.GInvID = new Guid();
                sanadkala.InvName = "";
                sanadkala.GKalaID = new Guid();
                sanadkala.KalaName = "";
                sanadkala.KalaNo = "";
                sanadkala.OperDate = "";
                sanadkala.GOperID = new Guid();
                sanadkala.OperKind = 0;
                sanadkala.OperName = "";
                sanadkala.OperNo = "";
                sanadkala.OtherCost = 0;
                sanadkala.RadyabiNo = "";
                sanadkala.Sadere = 0;
                sanadkala.SaderePrice = 0;
                sanadkala.SanadKalaID = 0;
                sanadkala.SefareshNo = "";
                sanadkala.TotalPrice = 0;
                sanadkala.vahed1 = "";
                sanadkala.Varede = 0;
                sanadkala.VaredePrice = 0;
                LstSK.Add(sanadkala);
            }

            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            dr.Close();

            return LstSK;
        }

        /// <summary>
        /// Deletes the rows that SelectTransfer would return, using the same kind and the same
        /// transfers of the request.
        /// </summary>
        public static void DeleteSanadKalaByTransferRequestID(Guid GTransferRequestID, byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = @"DELETE FROM SanadKala WHERE OperKind = @OperKind 
    AND GOperID IN (SELECT GTransferId FROM [tblTransfer] WHERE [GTransferRequestID] = @GTransferRequestID)";
            com.Parameters.AddWithValue("@GTransferRequestID", GTransferRequestID);
            com.Parameters.AddWithValue("@OperKind", OperKind);

            com.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
        }

        /// <summary>
        /// Sets a row's TotalPrice and its UnitPrice, with the unit price computed in C# as
        /// TotalPrice / Quantity. Example: 900 over 4 gives 225. A Quantity of 0 throws
        /// DivideByZeroException before any SQL runs.
        /// </summary>
        public static void UpdatePrice(Guid GSanadKalaId, decimal TotalPrice, decimal Quantity, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = @"UPDATE SanadKala SET TotalPrice = @TotalPrice, UnitPrice = @UnitPrice WHERE GSanadKalaId = @GSanadKalaId";
            com.Parameters.AddWithValue("@GSanadKalaId", GSanadKalaId);
            com.Parameters.AddWithValue("@TotalPrice", TotalPrice);
            com.Parameters.AddWithValue("@UnitPrice", TotalPrice / Quantity);
            com.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
        }

        /// <summary>
        /// Lists view rows whose OperDate is not 10 characters long, leaving out OperKind 132. The
        /// first entity is a fixed header row, so a list of one means nothing was found. A NULL
        /// OperDate is not listed, because LEN(NULL) &lt;&gt; 10 is not true.
        /// </summary>
        public static List<ErrorEntity> IsCorrectSanadKalaDate(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = @"SELECT OperNo, OperKindName, OperDate
FROM View_SanadKala  
WHERE LEN(OperDate) <> 10 AND OperKind <> 132";
            IDataReader dr = com.ExecuteReader();
            List<ErrorEntity> Lst = new List<ErrorEntity>();
            // The header puts its labels in the same three fields that each data row fills: ECode,
            // ECode1 and EName.
            ErrorEntity er = new ErrorEntity();
            er.ECode = "شماره";
            er.ECode1 = "عملیات";
            er.EName = "تاریخ";
            Lst.Add(er);
            while (dr.Read())
            {
                er = new ErrorEntity();
                er.ECode = dr["OperNo"].ToString();
                er.ECode1 = dr["OperKindName"].ToString();
                er.EName = dr["OperDate"].ToString();
                Lst.Add(er);
            }
            dr.Close();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);

            return Lst;
        }

        /// <summary>
        /// Fills every zero UnitPrice in SanadKala, across all years, with TotalPrice / (Sadere +
        /// Varede). Example: TotalPrice 600 and Sadere 3 give 200. Rows whose quantity is not
        /// positive keep 0, and so does a row with a zero total.
        /// </summary>
        public static void UpdateUnitPrice(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = @"UPDATE SanadKala SET UnitPrice = TotalPrice / (Sadere + Varede) WHERE (Sadere + Varede) > 0 AND UnitPrice = 0";
            com.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
        }

        /// <summary>
        /// Returns all view rows of one operation, of any kind, with raw Sadere values. It returns
        /// no placeholder, so the list is empty when nothing matches.
        /// </summary>
        public static List<SanadKalaEntity> SelectAllByGOperID(Guid GOperId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = @"SELECT * FROM View_SanadKala WHERE GOperId = @GOperId";
            com.Parameters.AddWithValue("@GOperId", GOperId);

            IDataReader dr = com.ExecuteReader();
            List<SanadKalaEntity> LstSK = new List<SanadKalaEntity>();
            while (dr.Read())
            {
                SanadKalaEntity sanadkala = new SanadKalaEntity();
                sanadkala.FinancialYear = int.Parse(dr["FinancialYear"].ToString());
                sanadkala.GInvID = new Guid(dr["GInvID"].ToString());
                sanadkala.GKalaID = new Guid(dr["GKalaID"].ToString());
                sanadkala.OperDate = dr["OperDate"].ToString();
                sanadkala.GOperID = new Guid(dr["GOperID"].ToString());
                sanadkala.OperKind = byte.Parse(dr["OperKind"].ToString());
                sanadkala.OperName = dr["OperName"].ToString();
                sanadkala.OperNo = dr["OperNo"].ToString();
                sanadkala.OtherCost = decimal.Parse(dr["OtherCost"].ToString());
                sanadkala.RadyabiNo = dr["RadyabiNo"].ToString();
                sanadkala.Sadere = decimal.Parse(dr["Sadere"].ToString());
                sanadkala.SaderePrice = decimal.Parse(dr["SaderePrice"].ToString());
                sanadkala.GSanadKalaID = new Guid(dr["GSanadKalaID"].ToString());
                sanadkala.SefareshNo = dr["SefareshNo"].ToString();
                sanadkala.TotalPrice = decimal.Parse(dr["TotalPrice"].ToString());
                sanadkala.Varede = decimal.Parse(dr["Varede"].ToString());
                sanadkala.VaredePrice = decimal.Parse(dr["VaredePrice"].ToString());
                LstSK.Add(sanadkala);
            }
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            dr.Close();
            return LstSK;
        }

        /// <summary>
        /// Sums the remaining value and amount of one item in one inventory and year. It counts all
        /// rows dated before OperDate, plus incoming rows on OperDate from other operations that
        /// are priced, or are OperKind 133 with codes other than 6 and 99, or are OperKind 135 or
        /// 136. ExecuteScalar reads only the first column, so the method returns RemainPrice.
        /// </summary>
        public static decimal SelectUnitPriceByData(int FinancialYear, string OperDate, Guid GOperID, Guid GInvID, Guid GKalaID, string SefareshNo, string RadyabiNo,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The aggregate always gives one row, and ISNULL turns an empty match into 0. The
            // result is therefore never null.
            com.CommandText = @"SELECT ISNULL(Sum(VaredePrice), 0) - ISNULL(Sum(SaderePrice), 0) AS RemainPrice, ISNULL(Sum(Varede), 0) - ISNULL(Sum(Sadere), 0) AS RemainAmount
FROM View_SanadKala 
WHERE FinancialYear = @FinancialYear AND GKalaID = @GKalaID AND GInvID = @GInvID AND 
    (OperDate < @OperDate OR (OperDate = @OperDate AND GOperID <> @GOperID AND Varede > 0 AND
	(TotalPrice > 0 OR (OperKind = 133 AND OperKindCode <> 6 AND OperKindCode <> 99) OR (Varede > 0 AND OperKind = 136) OR (Varede > 0 AND OperKind = 135)))) ";
            // The lot filter is added only when at least one number is given, and a missing one is
            // compared as "". When both are empty, all lots of the item are pooled.
            if (!string.IsNullOrEmpty(SefareshNo) || !string.IsNullOrEmpty(RadyabiNo))
            {
                // The filter follows the fully closed OR group, so it narrows both the
                // earlier-date rows and the same-date rows.
                com.CommandText += @"
        AND SefareshNo = @SefareshNo AND RadyabiNo = @RadyabiNo";
                com.Parameters.AddWithValue("@SefareshNo", SefareshNo ?? "");
                com.Parameters.AddWithValue("@RadyabiNo", RadyabiNo ?? "");
            }
            com.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            com.Parameters.AddWithValue("@OperDate", OperDate);
            com.Parameters.AddWithValue("@GOperID", GOperID);
            com.Parameters.AddWithValue("@GInvID", GInvID);
            com.Parameters.AddWithValue("@GKalaID", GKalaID);
            // The scalar is parsed from its text form, so it goes through the current culture's
            // number format.
            decimal result = decimal.Parse(com.ExecuteScalar().ToString());
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Returns true when any tblInvKala row of the year has FirstPrice 0. ExecuteScalar returns
        /// null when no row matches, and then the method returns false.
        /// </summary>
        public static bool HaveFirstZero(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = @"SELECT TOP 1 1 FROM tblInvKala WHERE FinancialYear = @FinancialYear AND FirstPrice = 0";
            com.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            object result =  com.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            if (result != null && result.ToString() == "1")
                return true;
            return false;
        }
    }
}
