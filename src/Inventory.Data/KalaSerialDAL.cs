/*
 * Reads and writes item serial numbers in the KalaSerial table, reading through View_KalaSerial
 * and joining the per-movement Serial and View_Serial rows to work out stock balances. Each public
 * static method follows the same sequence: ConfigureCommand builds a command from the optional
 * connection, transaction and database name; the method sets the SQL and parameters and executes
 * it; it closes any reader; then it passes the command's connection and the transaction to
 * CloseConnection. Methods that return full models send their rows through ConvertDataRowToObject,
 * so their queries must return every column it reads. The class holds no state, so calls share
 * only what the database and the caller's transaction share.
 */
namespace Inventory.Data
{
    using DORSANEX;
    using Inventory.Entity;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Stateless set of static data-access methods; each call works on whatever connection and
    /// transaction the caller passes in, or on what ConfigureCommand supplies when they are null.
    /// </summary>
    public sealed class KalaSerialDAL
    {
        /// <summary>
        /// Maps the current reader row to a KalaSerialModel. It reads columns by name, so every
        /// query that feeds it must return all of them, including GInvID, OperName and Quantity;
        /// several queries add a literal NULL GInvID column for this reason.
        /// </summary>
        private static KalaSerialModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            KalaSerialModel objModel = new KalaSerialModel();
            // Nullable key and number columns are checked against DBNull before parsing; a NULL
            // leaves the model property at its default instead of making Guid or Parse fail on an
            // empty string.
            if (iDataReader["KalaSerialID"] != DBNull.Value)
            {
                objModel.KalaSerialID = int.Parse(iDataReader["KalaSerialID"].ToString());
            }
            if (iDataReader["GKalaSerialID"] != DBNull.Value)
            {
                objModel.GKalaSerialID = new Guid(iDataReader["GKalaSerialID"].ToString());
            }
            if (iDataReader["GInvID"] != DBNull.Value)
            {
                objModel.GInvID = new Guid(iDataReader["GInvID"].ToString());
            }
            if (iDataReader["GKalaID"] != DBNull.Value)
            {
                objModel.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            }
            // Text columns are read without a DBNull check; DBNull.ToString returns an empty
            // string, so a NULL name or number becomes "".
            objModel.FaniNo = iDataReader["FaniNo"].ToString();
            objModel.KalaName = iDataReader["KalaName"].ToString();
            objModel.KalaNo = iDataReader["KalaNo"].ToString();
            objModel.vahed1 = iDataReader["vahed1"].ToString();
            objModel.PeygiriNo = iDataReader["PeygiriNo"].ToString();
            if (iDataReader["OperKind"] != DBNull.Value)
            {
                objModel.OperKind = byte.Parse(iDataReader["OperKind"].ToString());
            }
            // The view's OperName column fills the OperKindName property.
            objModel.OperKindName = iDataReader["OperName"].ToString();
            if (iDataReader["GOperID"] != DBNull.Value)
            {
                objModel.GOperID = new Guid(iDataReader["GOperID"].ToString());
            }
            objModel.SerialNo = iDataReader["SerialNo"].ToString();
            if (iDataReader["Quantity"] != DBNull.Value)
            {
                // The Quantity column goes into Varede; in the stock queries below this column is
                // a computed balance or movement amount rather than the stored KalaSerial
                // quantity.
                objModel.Varede = decimal.Parse(iDataReader["Quantity"].ToString());
            }
            if (iDataReader["GSecUnitID"] != DBNull.Value)
            {
                objModel.GSecUnitID = new Guid(iDataReader["GSecUnitID"].ToString());
            }
            objModel.SecUnitName = iDataReader["SecUnitName"].ToString();
            if (iDataReader["SecUnitQuantity"] != DBNull.Value)
            {
                objModel.SecUnitQuantity = decimal.Parse(iDataReader["SecUnitQuantity"].ToString());
            }
            objModel.SerialDate = iDataReader["SerialDate"].ToString();
            objModel.Description = iDataReader["Description"].ToString();
            objModel.ExpDate = iDataReader["ExpDate"].ToString();
            objModel.WarrantyDate = iDataReader["WarrantyDate"].ToString();
            if (iDataReader["GCreatedBy"] != DBNull.Value)
            {
                objModel.GCreatedBy = new Guid(iDataReader["GCreatedBy"].ToString());
            }
            objModel.CreatedByName = iDataReader["CreatedByName"].ToString();
            objModel.CreatedDate = iDataReader["CreatedDate"].ToString();
            return objModel;
        }

        /// <summary>
        /// Moves every KalaSerial row that is linked to one ChangeSerial header through
        /// ChangeSerialDetail onto another item. When applying, rows get ChangeSerial.ToGkalaId;
        /// with IsDelete true they are set back to ChangeSerial.GKalaID, which undoes the change.
        /// </summary>
        public static void ChangeKala(Guid GChangeSerialId, bool IsDelete, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd =DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"UPDATE dbo.KalaSerial SET GKalaID = dbo.ChangeSerial.ToGkalaId
FROM   dbo.KalaSerial INNER JOIN
       dbo.ChangeSerialDetail ON dbo.KalaSerial.GKalaSerialID = dbo.ChangeSerialDetail.GKalaSerialID INNER JOIN
       dbo.ChangeSerial ON dbo.ChangeSerialDetail.GChangeSerialID = dbo.ChangeSerial.GChangeSerialID
WHERE dbo.ChangeSerial.GChangeSerialID = @GChangeSerialID";

            // The IsDelete text replaces the whole statement; only the source column of the new
            // GKalaID differs, and the join and filter stay the same.
            if (IsDelete)
                cmd.CommandText = @"UPDATE dbo.KalaSerial SET GKalaID = dbo.ChangeSerial.GKalaID
FROM   dbo.KalaSerial INNER JOIN
       dbo.ChangeSerialDetail ON dbo.KalaSerial.GKalaSerialID = dbo.ChangeSerialDetail.GKalaSerialID INNER JOIN
       dbo.ChangeSerial ON dbo.ChangeSerialDetail.GChangeSerialID = dbo.ChangeSerial.GChangeSerialID
WHERE dbo.ChangeSerial.GChangeSerialID = @GChangeSerialID";

            // One parameter serves both statement texts, since both filter on the same
            // ChangeSerial header.
            cmd.Parameters.AddWithValue("@GChangeSerialId", GChangeSerialId);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Writes each model in the list as a KalaSerial row. All rows share the OperKind and
        /// GOperID arguments, so one call records the serials of a single operation; the rest of
        /// the values come from each model.
        /// </summary>
        public static void Insert(List<KalaSerialModel> LstKalaSerial, byte OperKind, Guid GOperID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd =DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The insert is guarded by the row id, so a model whose GKalaSerialID already exists
            // is skipped without error and the existing row keeps its values; calling Insert twice
            // with the same models adds no duplicates.
            cmd.CommandText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM KalaSerial WHERE GKalaSerialID = @GKalaSerialID)
    INSERT INTO KalaSerial (GKalaSerialID, GKalaID, OperKind, GOperID, SerialNo, Quantity, GSecUnitID, SecUnitQuantity, 
		    SerialDate, [Description], ExpDate, WarrantyDate, GCreatedBy, CreatedDate)
    VALUES (@GKalaSerialID, @GKalaID, @OperKind, @GOperID, @SerialNo, @Quantity, @GSecUnitID, @SecUnitQuantity, 
		    @SerialDate, @Description, @ExpDate, @WarrantyDate, @GCreatedBy, @CreatedDate)";

            // One command is reused for every model, which is why the parameters are cleared at
            // the top of each pass.
            foreach (KalaSerialModel objKalaSerialM in LstKalaSerial)
            {
                cmd.Parameters.Clear();

                // A model with an empty GUID gets a new one. It is written back into the model, so
                // after the call the caller holds the id of the inserted row.
                if (objKalaSerialM.GKalaSerialID == new Guid())
                    objKalaSerialM.GKalaSerialID = Guid.NewGuid();

                cmd.Parameters.AddWithValue("@GKalaSerialId", objKalaSerialM.GKalaSerialID);
                cmd.Parameters.AddWithValue("@GKalaID", objKalaSerialM.GKalaID);
                cmd.Parameters.AddWithValue("@OperKind", OperKind);
                cmd.Parameters.AddWithValue("@GOperID", GOperID);
                cmd.Parameters.AddWithValue("@SerialNo", objKalaSerialM.SerialNo);
                cmd.Parameters.AddWithValue("@Quantity", objKalaSerialM.Varede);
                cmd.Parameters.AddWithValue("@GSecUnitID", objKalaSerialM.GSecUnitID);
                cmd.Parameters.AddWithValue("@SecUnitQuantity", objKalaSerialM.SecUnitQuantity);
                // Null text values are sent as empty strings, so these columns receive "" rather
                // than a database NULL. The models themselves are not changed here, unlike in
                // Insert_FromInvKala.
                if (objKalaSerialM.SerialDate == null)
                    cmd.Parameters.AddWithValue("@SerialDate", "");
                else
                    cmd.Parameters.AddWithValue("@SerialDate", objKalaSerialM.SerialDate);
                if (objKalaSerialM.Description == null)
                    cmd.Parameters.AddWithValue("@Description", "");
                else
                    cmd.Parameters.AddWithValue("@Description", objKalaSerialM.Description);
                if (objKalaSerialM.ExpDate == null)
                    cmd.Parameters.AddWithValue("@ExpDate", "");
                else
                    cmd.Parameters.AddWithValue("@ExpDate", objKalaSerialM.ExpDate);
                if (objKalaSerialM.WarrantyDate == null)
                    cmd.Parameters.AddWithValue("@WarrantyDate", "");
                else
                    cmd.Parameters.AddWithValue("@WarrantyDate", objKalaSerialM.WarrantyDate);
                cmd.Parameters.AddWithValue("@GCreatedBy", objKalaSerialM.GCreatedBy);
                cmd.Parameters.AddWithValue("@CreatedDate", objKalaSerialM.CreatedDate);

                // One statement runs per model; an empty list runs nothing but still reaches
                // CloseConnection.
                cmd.ExecuteNonQuery();
            }

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns the highest SerialNo that begins with PreSerial, or "0" when none does. The
        /// comparison is on strings, so with serials "A9" and "A10" and prefix "A" the result is
        /// "A9". Any numbering built on it has to take that ordering into account.
        /// </summary>
        public static string GetMaxSerialByPreSerial(string PreSerial, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd =DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The prefix test uses LEFT with LEN of the prefix. An empty prefix gives LEN 0, and
            // LEFT of 0 characters equals '' for every row, so the maximum is taken over the whole
            // table. LEN also ignores trailing spaces in the prefix.
            cmd.CommandText = "SELECT ISNULL(MAX(SerialNo), '0') FROM KalaSerial WHERE LEFT(SerialNo, LEN(@PreSerial)) = @PreSerial";
            cmd.Parameters.AddWithValue("@PreSerial", PreSerial);

            // An aggregate without GROUP BY always returns one row, and ISNULL turns an empty
            // match into '0', so ExecuteScalar yields a value here.
            string MaxSerial = cmd.ExecuteScalar().ToString();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return MaxSerial;
        }

        /// <summary>
        /// Same prefix maximum as GetMaxSerialByPreSerial, except that it skips serials of the
        /// given item that have an OperKind 100 Serial row in the given inventory and financial
        /// year. Serials of other items with the same prefix still count. For example, if item X
        /// has serials P5 and P7 and P7 has such a row, the result is P5.
        /// </summary>
        public static string GetMaxSerialByPreSerialExcludingFirstSerials(
    string PreSerial,
    Guid GInvID,
            Guid GKalaID,
    int FinancialYear,
    SqlConnection sqlcon = null,
    SqlTransaction sqlTran = null,
    string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // NOT (item match AND EXISTS ...) removes a row only when both parts hold. A serial of
            // this item with no matching Serial row, or a matching Serial row under another item,
            // stays in the maximum. GInvID is compared directly, so Guid.Empty matches only rows
            // that store the empty GUID.
            cmd.CommandText = @"SELECT ISNULL(MAX(ks.SerialNo), '0')
FROM KalaSerial ks
WHERE LEFT(ks.SerialNo, LEN(@PreSerial)) = @PreSerial
  AND NOT (
        ks.GKalaID = @GKalaID
        AND EXISTS (
            SELECT TOP 1 1
            FROM Serial sr
            WHERE sr.GKalaSerialID = ks.GKalaSerialID
              AND sr.GInvID = @GInvID
              AND sr.OperKind = 100
              AND sr.FinancialYear = @FinancialYear
        )
  )";

            cmd.Parameters.AddWithValue("@PreSerial", PreSerial);
            cmd.Parameters.AddWithValue("@GInvID", GInvID);
            cmd.Parameters.AddWithValue("@GKalaID", GKalaID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            string MaxSerial = cmd.ExecuteScalar().ToString();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return MaxSerial;
        }


        /// <summary>
        /// Returns the view row for one serial id, or null when there is none; only the first row
        /// is read.
        /// </summary>
        public static KalaSerialModel Select(Guid GKalaSerialID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd =DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The literal NULL GInvID column supplies the column that ConvertDataRowToObject
            // reads, so the model's GInvID stays unset.
            cmd.CommandText = "SELECT *, NULL AS GInvID FROM View_KalaSerial WHERE GKalaSerialID = @GKalaSerialID";
            cmd.Parameters.AddWithValue("@GKalaSerialID", GKalaSerialID);

            IDataReader iDataReader = cmd.ExecuteReader();

            KalaSerialModel objKalaSerialModel = null;
            if (iDataReader.Read())
            {
                objKalaSerialModel = ConvertDataRowToObject(iDataReader);
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return objKalaSerialModel;
        }

        /// <summary>
        /// Loads every row of View_KalaSerial with no filter, mapped the same way as Select; an
        /// empty view gives an empty list.
        /// </summary>
        public static List<KalaSerialModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd =DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "SELECT *, NULL AS GInvID FROM View_KalaSerial";

            IDataReader iDataReader = cmd.ExecuteReader();

            List<KalaSerialModel> LstKalaSerialM = new List<KalaSerialModel>();
            while (iDataReader.Read())
            {
                LstKalaSerialM.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return LstKalaSerialM;
        }

        /// <summary>
        /// Deletes the serials that an operation of the given kind created, keeping any serial that
        /// still has at least one Serial row. Passing Guid.Empty as GOperID matches rows whose
        /// GOperID is NULL, through the ISNULL on the column.
        /// </summary>
        public static void DeleteByOperation(Guid GOperID, byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd;

            cmd =DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The subquery maps NULL GKalaSerialID values to the empty GUID. A single NULL inside
            // a NOT IN list makes the test unknown for every row, and then nothing would be
            // deleted.
            cmd.CommandText = @"DELETE FROM [KalaSerial]
WHERE ISNULL([GOperID], '00000000-0000-0000-0000-000000000000') = @GOperID AND
	[OperKind] = @OperKind
    AND GKalaSerialID NOT IN (SELECT ISNULL(GKalaSerialID, '00000000-0000-0000-0000-000000000000') FROM [Serial])";
            cmd.Parameters.AddWithValue("@GOperID", GOperID);
            cmd.Parameters.AddWithValue("@OperKind", OperKind);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        /// <summary>
        /// Deletes serials whose Serial rows have no GOperID and match the kind, financial year and
        /// inventory. Only KalaSerial rows are removed; the matching Serial rows are not touched
        /// here.
        /// </summary>
        public static void DeleteByFirstOperation(Guid GInvID, byte OperKind, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd;

            cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"DELETE FROM [KalaSerial]
WHERE GKalaSerialID IN (SELECT GKalaSerialId FROM [Serial] WHERE [GOperID] IS NULL AND [OperKind] = @OperKind AND FinancialYear = @FinancialYear AND GInvID = @GInvID)";
            cmd.Parameters.AddWithValue("@GInvID", GInvID);
            cmd.Parameters.AddWithValue("@OperKind", OperKind);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns true when any KalaSerial row other than GKalaSerialID carries the same SerialNo.
        /// For a serial that is not yet saved, pass Guid.Empty so that every existing row counts.
        /// </summary>
        public static bool IsDuplicate(string SerialNo, Guid GKalaSerialID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            bool IsDuplicate = false;
            string Query;
            SqlCommand cmd;

            Query = "SELECT TOP 1 1 FROM KalaSerial WHERE GKalaSerialID <> @GKalaSerialID AND SerialNo = @SerialNo";

            cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = Query;
            cmd.Parameters.AddWithValue("@SerialNo", SerialNo);
            cmd.Parameters.AddWithValue("@GKalaSerialID", GKalaSerialID);

            // ExecuteScalar returns null when no row matches, so the null check comes before
            // comparing with "1".
            object objKalaSerial = cmd.ExecuteScalar();
            if (objKalaSerial != null && objKalaSerial.ToString() == "1")
                IsDuplicate = true;

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return IsDuplicate;
        }

        /// <summary>
        /// Lists distinct items, with their secondary unit, that have OperKind 100 serials which
        /// also appear in View_Serial as OperKind 100 for the given inventory. Each result carries
        /// the inventory id back as a column.
        /// </summary>
        public static List<InvKalaEntity> SelectDistinctFirst(Guid GInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd =DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // DISTINCT covers the item columns together with GSecUnitID, so an item whose serials
            // use two secondary units appears twice.
            cmd.CommandText = @"SELECT  DISTINCT VS.GKalaID, VK.GroupName, VK.KalaNo, VK.KalaName, VK.vahed1, VK.FaniNo, VS.GSecUnitID, SecUnitName, @GInvID AS GInvID
FROM   View_KalaSerial AS VS INNER JOIN View_KalaServiceWithGroup AS VK ON VS.GKalaID = VK.GKalaID
WHERE OperKind = 100 AND GKalaSerialID IN (SELECT GKalaSerialID FROM View_Serial WHERE OperKind = 100 AND GInvID = @GInvID)";
            cmd.Parameters.AddWithValue("@GInvID", GInvID);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<InvKalaEntity> LstInvKalaM = new List<InvKalaEntity>();
            while (iDataReader.Read())
            {
                InvKalaEntity objInvKalaM = new InvKalaEntity();

                // GKalaID and GInvID are parsed without a DBNull check; the inner join and the
                // echoed parameter supply both.
                objInvKalaM.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
                objInvKalaM.GInvID = new Guid(iDataReader["GInvID"].ToString());
                if (iDataReader["GSecUnitID"] != DBNull.Value)
                    objInvKalaM.GKalaSecUnitID = new Guid(iDataReader["GSecUnitID"].ToString());
                objInvKalaM.GroupName = iDataReader["GroupName"].ToString();
                objInvKalaM.KalaNo = iDataReader["KalaNo"].ToString();
                objInvKalaM.KalaName = iDataReader["KalaName"].ToString();
                objInvKalaM.Vahed1 = iDataReader["Vahed1"].ToString();
                objInvKalaM.FaniNo = iDataReader["FaniNo"].ToString();
                objInvKalaM.SecUnitName = iDataReader["SecUnitName"].ToString();

                LstInvKalaM.Add(objInvKalaM);
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return LstInvKalaM;
        }

        /// <summary>
        /// Removes every serial of the item, whether or not Serial rows still refer to it.
        /// </summary>
        public static void DeleteByGKalaID(Guid GKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd =DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"DELETE FROM [KalaSerial] WHERE GkalaID = @GkalaID";
            cmd.Parameters.AddWithValue("@GKalaID", GKalaID);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Lists an item's serials with their balance up to OperDate: the sum of Varede minus
        /// Sadere over View_Serial rows on or before that date. For example, movements of 5 in and
        /// 2 out give Quantity 3. Zero and negative balances are returned too.
        /// </summary>
        public static List<KalaSerialModel> SelectByInv(Guid GKalaID, Guid GInvID, string OperDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // GInvID is among the GROUP BY columns, so with no inventory filter a serial held in
            // two inventories comes back as two rows, each with its own balance.
            cmd.CommandText = @"SELECT   ks.KalaSerialID, ks.GKalaSerialID, ks.GKalaID, ks.KalaNo, ks.KalaName, ks.vahed1, ks.FaniNo, ks.PeygiriNo, GInvID,
    ks.OperKind, ks.OperName, ks.GOperID, ks.SerialNo, ks.GSecUnitID, ks.SecUnitName, ks.SecUnitQuantity, ks.[Description], ks.SerialDate, ks.ExpDate, 
    SUM(sr.Varede) - SUM(sr.Sadere) AS Quantity, ks.WarrantyDate, ks.GCreatedBy, ks.CreatedDate, ks.CreatedByName
FROM  dbo.View_KalaSerial AS ks INNER JOIN dbo.View_Serial AS sr ON ks.GKalaSerialID = sr.GKalaSerialId
WHERE (GInvID = @GInvID OR @GInvID IS NULL) AND GKalaID = @GKalaID AND OperationDate <= @OperDate --AND FinancialYear = @FinancialYear
GROUP BY ks.KalaSerialID, ks.GKalaSerialID, ks.GKalaID, ks.KalaNo, ks.KalaName, ks.vahed1, ks.FaniNo, ks.PeygiriNo, ks.OperKind, GInvID,
    ks.OperName, ks.GOperID, ks.SerialNo, ks.GSecUnitID, ks.SecUnitName, ks.SecUnitQuantity, ks.[Description],
	ks.SerialDate, ks.ExpDate, ks.WarrantyDate, ks.GCreatedBy, ks.CreatedDate, ks.CreatedByName";
            cmd.Parameters.AddWithValue("@GKalaID", GKalaID);
            // Guid.Empty becomes DBNull, which makes the "@GInvID IS NULL" branch true and removes
            // the inventory filter.
            if (GInvID == new Guid())
                cmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvID", GInvID);
            // OperDate is passed as a string and compared with OperationDate, so it has to be in a
            // form that compares correctly against that column.
            cmd.Parameters.AddWithValue("@OperDate", OperDate);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<KalaSerialModel> LstKalaSerialM = new List<KalaSerialModel>();
            while (iDataReader.Read())
            {
                LstKalaSerialM.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return LstKalaSerialM;
        }

        /// <summary>
        /// Lists an item's serials with a positive balance up to OperDate, counting only the Serial
        /// rows whose operation is a tblReceiptStock row with GCustID equal to GSubDetailId. The
        /// balance therefore comes only from those receipt movements.
        /// </summary>
        public static List<KalaSerialModel> SelectByBuy(Guid GKalaID, Guid GInvID, string OperDate, Guid GSubDetailId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd =DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // HAVING drops groups whose summed Varede minus Sadere is zero or below, so a serial
            // with 1 in and 1 out in these rows is not listed.
            cmd.CommandText = @"SELECT ks.KalaSerialID, ks.GKalaSerialID, ks.GKalaID, ks.KalaNo, ks.KalaName, ks.vahed1, ks.FaniNo, ks.PeygiriNo, sr.GInvID,
    ks.OperKind, ks.OperName, ks.GOperID, ks.SerialNo, ks.GSecUnitID, ks.SecUnitName, ks.SecUnitQuantity, ks.[Description], ks.SerialDate, ks.ExpDate, 
    SUM(sr.Varede) - SUM(sr.Sadere) AS Quantity, ks.WarrantyDate, ks.GCreatedBy, ks.CreatedDate, ks.CreatedByName
FROM dbo.View_KalaSerial AS ks INNER JOIN dbo.View_Serial AS sr ON ks.GKalaSerialID = sr.GKalaSerialId INNER JOIN
	tblReceiptStock AS RS ON sr.GOperID = RS.GReceiptStockID
WHERE GKalaID = @GKalaID AND OperationDate <= @OperDate --AND sr.FinancialYear = @FinancialYear
	AND RS.GCustID = @GSubDetailId
GROUP BY ks.KalaSerialID, ks.GKalaSerialID, ks.GKalaID, ks.KalaNo, ks.KalaName, ks.vahed1, ks.FaniNo, ks.PeygiriNo, ks.OperKind, sr.GInvID,
    ks.OperName, ks.GOperID, ks.SerialNo, ks.GSecUnitID, ks.SecUnitName, ks.SecUnitQuantity, ks.[Description],
	ks.SerialDate, ks.ExpDate, ks.WarrantyDate, ks.GCreatedBy, ks.CreatedDate, ks.CreatedByName
HAVING SUM(sr.Varede) - SUM(sr.Sadere) > 0";
            cmd.Parameters.AddWithValue("@GKalaID", GKalaID);
            cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
            cmd.Parameters.AddWithValue("@OperDate", OperDate);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<KalaSerialModel> LstKalaSerialM = new List<KalaSerialModel>();
            while (iDataReader.Read())
            {
                LstKalaSerialM.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return LstKalaSerialM;
        }

        /// <summary>
        /// Lists an item's serial movements up to OperDate whose operation is a tblOrderStock row
        /// with GTafzilID equal to GSubDetailId. There is no grouping, so each matching Serial row
        /// gives its own model and its Quantity is read as stored.
        /// </summary>
        public static List<KalaSerialModel> SelectBySale(Guid GKalaID, string OperDate, Guid GSubDetailId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd =DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"SELECT   ks.KalaSerialID, ks.GKalaSerialID, ks.GKalaID, ks.KalaNo, ks.KalaName, ks.vahed1, ks.FaniNo, ks.PeygiriNo, sr.GInvID,
    ks.OperKind, ks.OperName, ks.GOperID, ks.SerialNo, ks.GSecUnitID, ks.SecUnitName, ks.SecUnitQuantity, ks.[Description], ks.SerialDate, ks.ExpDate, 
    Quantity, ks.WarrantyDate, ks.GCreatedBy, ks.CreatedDate, ks.CreatedByName
FROM  dbo.View_KalaSerial AS ks INNER JOIN dbo.View_Serial AS sr ON ks.GKalaSerialID = sr.GKalaSerialId INNER JOIN
	tblOrderStock AS OS ON sr.GOperID = OS.GOrderStockID
WHERE GKalaID = @GKalaID AND OperationDate <= @OperDate --AND sr.FinancialYear <= @FinancialYear
	AND OS.GTafzilID = @GSubDetailId";
            cmd.Parameters.AddWithValue("@GKalaID", GKalaID);
            cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
            cmd.Parameters.AddWithValue("@OperDate", OperDate);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<KalaSerialModel> LstKalaSerialM = new List<KalaSerialModel>();
            while (iDataReader.Read())
            {
                LstKalaSerialM.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return LstKalaSerialM;
        }

        /// <summary>
        /// Lists an item's serials created with KalaSerial OperKind 100 that have no Serial row of
        /// any other kind. The result has one model per View_Serial row, and OperKind is taken from
        /// the Serial side.
        /// </summary>
        public static List<KalaSerialModel> SelectByFirstSerial(Guid GKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd =DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"SELECT ks.KalaSerialID, ks.GKalaSerialID, ks.GKalaID, ks.KalaNo, ks.KalaName, ks.vahed1, ks.FaniNo, ks.PeygiriNo, sr.GInvID,
    sr.OperKind, ks.OperName, ks.GOperID, ks.SerialNo, ks.GSecUnitID, ks.SecUnitName, ks.SecUnitQuantity, ks.[Description], 
	ks.SerialDate, ks.ExpDate, Quantity, ks.WarrantyDate, ks.GCreatedBy, ks.CreatedDate, ks.CreatedByName
FROM  dbo.View_KalaSerial AS ks INNER JOIN dbo.View_Serial AS sr ON ks.GKalaSerialID = sr.GKalaSerialId
WHERE GKalaID = @GKalaID AND ks.OperKind = 100
	AND ks.GKalaSerialID NOT IN (SELECT GKalaSerialID FROM Serial WHERE OperKind <> 100)";
            cmd.Parameters.AddWithValue("@GKalaID", GKalaID);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<KalaSerialModel> LstKalaSerialM = new List<KalaSerialModel>();
            while (iDataReader.Read())
            {
                LstKalaSerialM.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return LstKalaSerialM;
        }

        /// <summary>
        /// Lists the serials moved by one operation, in one financial year and of one kind, with
        /// the amount each movement carried.
        /// </summary>
        public static List<KalaSerialModel> SelectAllByOperation(Guid GOperID, Guid GInvID, int FinancialYear,
            byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Quantity is Varede + Sadere, so a movement stored as 3 in and 0 out reports 3, and
            // one stored as 0 in and 2 out reports 2.
            cmd.CommandText = @"SELECT ks.KalaSerialID, ks.GKalaSerialID, ks.GKalaID, ks.KalaNo, ks.KalaName, ks.vahed1, ks.FaniNo, ks.PeygiriNo, GInvID, ks.OperKind, ks.OperName, ks.GOperID, 
       ks.SerialNo, ks.GSecUnitID, ks.SecUnitName, ks.SecUnitQuantity, ks.Description, sr.Varede + sr.Sadere AS Quantity, ks.SerialDate, 
       ks.ExpDate, ks.WarrantyDate, ks.GCreatedBy, ks.CreatedDate, ks.CreatedByName
FROM  dbo.View_KalaSerial AS ks INNER JOIN dbo.View_Serial AS sr ON ks.GKalaSerialID = sr.GKalaSerialId
WHERE (GInvID = @GInvID OR @GInvID IS NULL) AND ISNULL(sr.GOperID, '00000000-0000-0000-0000-000000000000') = @GOperID
	AND FinancialYear = @FinancialYear AND sr.OperKind = @OperKind";

            // Guid.Empty for GInvID removes the inventory filter. Guid.Empty for GOperID matches
            // movements with no operation id, through the ISNULL on sr.GOperID.
            if (GInvID == new Guid())
                cmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvID", GInvID);
            cmd.Parameters.AddWithValue("@GOperID", GOperID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@OperKind", OperKind);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<KalaSerialModel> LstKalaSerialM = new List<KalaSerialModel>();
            while (iDataReader.Read())
            {
                KalaSerialModel objKalaSerialM = ConvertDataRowToObject(iDataReader);
                // ConvertDataRowToObject does not read FinancialYear, so the year used in the
                // filter is copied onto each model.
                objKalaSerialM.FinancialYear = FinancialYear;
                LstKalaSerialM.Add(objKalaSerialM);
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return LstKalaSerialM;
        }

        /// <summary>
        /// Lists the serial movements of every operation linked to the sale factor through
        /// SalefactorOrderStock, with the same Varede + Sadere quantity as SelectAllByOperation.
        /// </summary>
        public static List<KalaSerialModel> SelectAllBySaleFactor(Guid GSaleFactorMasterID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd =DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"SELECT ks.KalaSerialID, ks.GKalaSerialID, ks.GKalaID, ks.KalaNo, ks.KalaName, ks.vahed1, ks.FaniNo, ks.PeygiriNo, sr.GInvID, ks.OperKind, ks.OperName, ks.GOperID, 
       ks.SerialNo, ks.GSecUnitID, ks.SecUnitName, ks.SecUnitQuantity, ks.Description, sr.Varede + sr.Sadere AS Quantity, ks.SerialDate, 
       ks.ExpDate, ks.WarrantyDate, ks.GCreatedBy, ks.CreatedDate, ks.CreatedByName
FROM   dbo.View_KalaSerial AS ks INNER JOIN dbo.View_Serial AS sr ON ks.GKalaSerialID = sr.GKalaSerialId
WHERE ISNULL(sr.GOperID, '00000000-0000-0000-0000-000000000000') IN (SELECT OrderStockId FROM SalefactorOrderStock WHERE SalefactorId = @GSaleFactorMasterID)";

            cmd.Parameters.AddWithValue("@GSaleFactorMasterID", GSaleFactorMasterID);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<KalaSerialModel> LstKalaSerialM = new List<KalaSerialModel>();
            while (iDataReader.Read())
            {
                LstKalaSerialM.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return LstKalaSerialM;
        }

        /// <summary>
        /// Saves the serials held under each InvKalaEntity with OperKind 132 and an empty GOperID.
        /// An insert is skipped when the SerialNo already exists, and each model then receives the
        /// id of the row that holds its number.
        /// </summary>
        public static void Insert_FromInvKala(List<InvKalaEntity> lstInvKalaM, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd =DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The guard is on SerialNo, not on the id, and the trailing SELECT runs in both cases.
            // A number that already exists therefore returns the existing row's id instead of the
            // one prepared below.
            cmd.CommandText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM KalaSerial WHERE SerialNo = @SerialNo)
BEGIN 
    INSERT INTO KalaSerial (GKalaSerialID, GKalaID, OperKind, GOperID, SerialNo, Quantity, GSecUnitID, SecUnitQuantity, 
	    SerialDate, [Description], ExpDate, WarrantyDate, GCreatedBy, CreatedDate)
    VALUES (@GKalaSerialID, @GKalaID, @OperKind, @GOperID, @SerialNo, @Quantity, @GSecUnitID, @SecUnitQuantity, 
	    @SerialDate, @Description, @ExpDate, @WarrantyDate, @GCreatedBy, @CreatedDate)
END

SELECT GKalaSerialID FROM KalaSerial WHERE SerialNo = @SerialNo";

            foreach (InvKalaEntity objInvKalaM in lstInvKalaM)
            {
                foreach (KalaSerialModel objKalaSerialModel in objInvKalaM.LstSerials)
                {
                    // These defaults are written into the caller's models, so after the call null
                    // text properties read as "" and a missing id has been filled in.
                    if (objKalaSerialModel.GKalaSerialID == new Guid())
                        objKalaSerialModel.GKalaSerialID = Guid.NewGuid();
                    if (objKalaSerialModel.SerialDate == null)
                        objKalaSerialModel.SerialDate = "";
                    if (objKalaSerialModel.Description == null)
                        objKalaSerialModel.Description = "";
                    if (objKalaSerialModel.ExpDate == null)
                        objKalaSerialModel.ExpDate = "";
                    if (objKalaSerialModel.WarrantyDate == null)
                        objKalaSerialModel.WarrantyDate = "";

                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@GKalaSerialId", objKalaSerialModel.GKalaSerialID);
                    cmd.Parameters.AddWithValue("@GKalaID", objKalaSerialModel.GKalaID);
                    cmd.Parameters.AddWithValue("@OperKind", 132);
                    cmd.Parameters.AddWithValue("@GOperID", new Guid());
                    cmd.Parameters.AddWithValue("@SerialNo", objKalaSerialModel.SerialNo);
                    cmd.Parameters.AddWithValue("@Quantity", objKalaSerialModel.Varede);
                    cmd.Parameters.AddWithValue("@GSecUnitID", objKalaSerialModel.GSecUnitID);
                    cmd.Parameters.AddWithValue("@SecUnitQuantity", objKalaSerialModel.SecUnitQuantity);
                    cmd.Parameters.AddWithValue("@SerialDate", objKalaSerialModel.SerialDate);
                    cmd.Parameters.AddWithValue("@Description", objKalaSerialModel.Description);
                    cmd.Parameters.AddWithValue("@ExpDate", objKalaSerialModel.ExpDate);
                    cmd.Parameters.AddWithValue("@WarrantyDate", objKalaSerialModel.WarrantyDate);
                    cmd.Parameters.AddWithValue("@GCreatedBy", objKalaSerialModel.GCreatedBy);
                    cmd.Parameters.AddWithValue("@CreatedDate", objKalaSerialModel.CreatedDate);

                    // The id returned by the final SELECT overwrites the model's id. For a new
                    // number this is the GUID just inserted; for an existing number the freshly
                    // generated GUID is discarded.
                    objKalaSerialModel.GKalaSerialID = new Guid(cmd.ExecuteScalar().ToString());
                }
            }

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Adds serials counted in one StoreWield to KalaSerial in a single INSERT ... SELECT, with
        /// OperKind 139, the StoreWield id as GOperID, no secondary unit, a fixed description, and
        /// both dates derived from the StoreWield DateRegister through dbo.DateMDToSHD2.
        /// </summary>
        public static void InsertNewSerialByStoreWield(Guid GStoreWieldID, Guid GCreatedBy, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd =DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Only detail rows with a non-null Counting3 contribute, and a serial number already
            // present in KalaSerial is skipped, so running the call again after a successful run
            // adds nothing for the numbers already inserted.
            cmd.CommandText = @"INSERT INTO KalaSerial (GKalaSerialID, GKalaID, OperKind, GOperID, SerialNo, Quantity, GSecUnitID, SecUnitQuantity, 
		SerialDate, [Description], ExpDate, WarrantyDate, GCreatedBy, CreatedDate)
SELECT NEWID(), SWDK.GKalaID, 139, SW.GStoreWieldID, SerialNo, Quantity, '00000000-0000-0000-0000-000000000000', 0, 
	dbo.DateMDToSHD2(SW.DateRegister) AS SerialDate, N'شمارش انبار گردانی', '', '', @GCreatedBy, dbo.DateMDToSHD2(SW.DateRegister) AS CreatedDate
FROM  dbo.StoreWieldSerial AS SWS INNER JOIN
    dbo.StoreWieldDetailKala AS SWDK ON SWS.GStoreWieldDetailKalaID = SWDK.GStoreWieldDetailKalaID INNER JOIN
    dbo.StoreWieldDetailInv AS SWDI ON SWDK.GStoreWieldDetailInvID = SWDI.GStoreWieldDetailInvID INNER JOIN
    dbo.StoreWield AS SW ON SWDI.GStoreWieldID = SW.GStoreWieldID INNER JOIN
    dbo.StoreWieldCounting ON SWDK.GStoreWieldDetailKalaID = dbo.StoreWieldCounting.GStoreWieldDetailKalaID
WHERE dbo.StoreWieldCounting.Counting3 IS NOT NULL AND SW.GStoreWieldID = @GStoreWieldID
	AND SWS.SerialNo NOT IN (SELECT SerialNo FROM KalaSerial)";
            cmd.Parameters.AddWithValue("@GStoreWieldID", GStoreWieldID);
            cmd.Parameters.AddWithValue("@GCreatedBy", GCreatedBy);

            int result = cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Builds a per-inventory, per-serial stock report: the sum of Varede minus Sadere over
        /// View_Serial rows in the financial year and date range, with only positive totals kept,
        /// optionally limited to one group, and ordered by SerialNo.
        /// </summary>
        public static List<SerialMojodiModel> SerialKalaMojodi(Guid GGroupId, string InvIDs, string FromDate, string ToDate, int FinancialYear, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // InvIDs is a comma-separated text. Each piece that parses as a GUID becomes its own
            // numbered parameter, and pieces that do not parse are dropped. For example, "'g1', x,
            // g2" yields ", @GInvID0, @GInvID1" with two parameters.
            string InvParams = "";
            int InvIndex = 0;
            foreach (string InvID in (InvIDs ?? "").Split(','))
            {
                Guid GInvID;
                // The trim, quote-strip, trim sequence accepts forms such as " 'guid' ", where
                // spaces sit both outside and inside the quotes.
                if (Guid.TryParse(InvID.Trim().Trim('\'').Trim(), out GInvID))
                {
                    InvParams += ", @GInvID" + InvIndex;
                    cmd.Parameters.AddWithValue("@GInvID" + InvIndex, GInvID);
                    InvIndex++;
                }
            }

            // Substring(2) drops the leading ", ". With no valid ids the list becomes IN (NULL),
            // which matches no row, so the report comes back empty rather than covering every
            // inventory.
            cmd.CommandText = @"SELECT Sr.GInvID, Sr.InvCode, Sr.InvName, KS.GKalaID, KS.KalaNo, KS.KalaName, KS.vahed1, KS.FaniNo, KS.SerialNo, KG.GroupName, 
       KG.GroupCode, SUM(Sr.Varede) - SUM(Sr.Sadere) AS Quantity, KalaDesc, KalaDesc2, KalaDesc3, KalaDesc4
FROM  dbo.View_KalaSerial AS KS INNER JOIN dbo.View_Serial AS Sr ON KS.GKalaSerialID = Sr.GKalaSerialId INNER JOIN
    dbo.tblKala AS Kl ON KS.GKalaID = Kl.GKalaID INNER JOIN dbo.KalaGroup AS KG ON Kl.GGroupID = KG.GGroupID
WHERE  Sr.FinancialYear = @FinancialYear AND Sr.OperationDate BETWEEN @FromDate AND @ToDate AND (KG.GGroupID = @GGroupID OR @GGroupID IS NULL)
	AND Sr.GInvID IN (" + (InvParams.Length > 0 ? InvParams.Substring(2) : "NULL") + @")
GROUP BY Sr.GInvID, Sr.InvCode, Sr.InvName, KS.GKalaID, KS.KalaNo, KS.KalaName, KS.vahed1, KS.FaniNo, KS.SerialNo, KG.GroupName, 
    KG.GroupCode, KalaDesc, KalaDesc2, KalaDesc3, KalaDesc4
HAVING SUM(Sr.Varede) - SUM(Sr.Sadere) > 0
ORDER BY SerialNo";
            // Guid.Empty turns into DBNull, which disables the group filter through "@GGroupID IS
            // NULL".
            if (GGroupId == new Guid())
                cmd.Parameters.AddWithValue("@GGroupId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GGroupId", GGroupId);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader reader = cmd.ExecuteReader();

            List<SerialMojodiModel> lstSerialMojodi = new List<SerialMojodiModel>();

            while (reader.Read())
            {
                SerialMojodiModel objKalaMojodiM = new SerialMojodiModel();

                objKalaMojodiM.FaniNo = reader["FaniNo"].ToString();
                objKalaMojodiM.GInvID = new Guid(reader["GInvID"].ToString());
                objKalaMojodiM.GKalaID = new Guid(reader["GKalaID"].ToString());
                objKalaMojodiM.GroupName = reader["GroupName"].ToString();
                objKalaMojodiM.InvName = reader["InvName"].ToString();
                objKalaMojodiM.KalaName = reader["KalaName"].ToString();
                objKalaMojodiM.KalaNo = reader["KalaNo"].ToString();
                objKalaMojodiM.Quantity = decimal.Parse(reader["Quantity"].ToString());
                objKalaMojodiM.SerialNo = reader["SerialNo"].ToString();
                objKalaMojodiM.Vahed = reader["Vahed1"].ToString();
                objKalaMojodiM.KalaDesc = reader["KalaDesc"].ToString();
                objKalaMojodiM.KalaDesc2 = reader["KalaDesc2"].ToString();
                objKalaMojodiM.KalaDesc3 = reader["KalaDesc3"].ToString();
                objKalaMojodiM.KalaDesc4 = reader["KalaDesc4"].ToString();


                lstSerialMojodi.Add(objKalaMojodiM);
            }
            reader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return lstSerialMojodi;
        }

        /// <summary>
        /// Returns those of the given serials whose total Varede minus Sadere across all Serial
        /// rows is exactly zero. A serial with 2 in and 2 out is returned; a serial with no Serial
        /// rows at all is not, because it forms no group.
        /// </summary>
        public static List<KalaSerialModel> SelectZeroSerials(List<KalaSerialModel> LstSerial, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string LstIDs = "";
            foreach (KalaSerialModel objKalaSerialM in LstSerial)
                LstIDs += ",'" + objKalaSerialM.GKalaSerialID.ToString() + "'";

            // An empty input list returns before any command is built, so the IN list below always
            // has at least one entry.
            if (LstSerial.Count == 0)
                return new List<KalaSerialModel>();

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The ids are placed in the text as quoted literals taken from Guid.ToString, and
            // Substring(1) removes the first comma. The temporary table is filled and then joined
            // to the view; the SELECT INTO returns no result set, so the reader starts at the
            // join.
            cmd.CommandText = @"SELECT SUM(Varede - Sadere) AS Tedad, GKalaSerialId, SerialNo INTO #Serials
FROM Serial
GROUP BY GKalaSerialId, SerialNo
HAVING SUM(Varede - Sadere) = 0 AND
	GKalaSerialId IN (" + LstIDs.Substring(1) + @")

SELECT View_KalaSerial.*, NULL AS GInvId
FROM #Serials INNER JOIN View_KalaSerial ON #Serials.GKalaSerialId = View_KalaSerial.GKalaSerialID

DROP TABLE #Serials";

            IDataReader reader = cmd.ExecuteReader();

            List<KalaSerialModel> LstKalaSerialM = new List<KalaSerialModel>();

            while (reader.Read())
                LstKalaSerialM.Add(ConvertDataRowToObject(reader));
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return LstKalaSerialM;
        }

        /// <summary>
        /// Returns a new model holding the item's highest SerialNo in SerialNo and its lowest in
        /// PeygiriNo, both compared as strings. With no serials the aggregate row holds NULLs, both
        /// read as "", and the method never returns null.
        /// </summary>
        public static KalaSerialModel SelectMaxMinSerial(Guid GKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd =DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"SELECT MAX(SerialNo) AS MaxSerial, MIN(SerialNo) AS MinSerial
FROM KalaSerial
WHERE GKalaID = @GKalaID";
            cmd.Parameters.AddWithValue("@GKalaID", GKalaID);

            IDataReader reader = cmd.ExecuteReader();

            KalaSerialModel objKalaSerialM = new KalaSerialModel();

            if (reader.Read())
            {
                objKalaSerialM.SerialNo = reader["MaxSerial"].ToString();
                objKalaSerialM.PeygiriNo = reader["MinSerial"].ToString();
            }
            reader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return objKalaSerialM;
        }

        /// <summary>
        /// Looks up KalaSerial rows by serial number and returns only SerialNo and GKalaSerialID
        /// for each match. Numbers that are not found are simply missing from the result.
        /// </summary>
        public static List<KalaSerialModel> SelectAllBySerials(List<APISerial> LstSerials, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string strSerials = "";
            int SerialIndex = 0;
            // Each entry adds a numbered placeholder, @SerialNo0, @SerialNo1 and so on. The loop
            // at the parameters uses the same index order, so placeholder i is bound to
            // LstSerials[i].
            foreach (APISerial objKalaSerialM in LstSerials)
                strSerials += ", @SerialNo" + SerialIndex++;

            // An empty list returns early, so the IN list is never empty and Substring(2) always
            // has a ", " to drop.
            if (LstSerials.Count == 0)
                return new List<KalaSerialModel>();

            strSerials = strSerials.Substring(2);

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"SELECT * FROM dbo.View_KalaSerial WHERE SerialNo IN (" + strSerials + @")";
            for (int i = 0; i < LstSerials.Count; i++)
                cmd.Parameters.AddWithValue("@SerialNo" + i, (object)LstSerials[i].SerialNo ?? "");

            IDataReader reader = cmd.ExecuteReader();

            List<KalaSerialModel> LstKalaSerialM = new List<KalaSerialModel>();
            while (reader.Read())
                LstKalaSerialM.Add(new KalaSerialModel() { SerialNo = reader["SerialNo"].ToString(), GKalaSerialID = new Guid(reader["GKalaSerialID"].ToString()) });
            reader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return LstKalaSerialM;
        }

        /// <summary>
        /// Same minimum and maximum as SelectMaxMinSerial, but over all serials starting with
        /// PreSerial. It uses LIKE, so unlike the LEFT test in GetMaxSerialByPreSerial, a '%', '_'
        /// or '[' in the prefix acts as a pattern character.
        /// </summary>
        public static KalaSerialModel SelectMaxMinSerialByPreSerial(string PreSerial, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd =DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"SELECT MAX(SerialNo) AS MaxSerial, MIN(SerialNo) AS MinSerial
FROM KalaSerial
WHERE SerialNo LIKE @PreSerial + '%'";
            cmd.Parameters.AddWithValue("@PreSerial", PreSerial);

            IDataReader reader = cmd.ExecuteReader();

            KalaSerialModel objKalaSerialM = new KalaSerialModel();

            if (reader.Read())
            {
                objKalaSerialM.SerialNo = reader["MaxSerial"].ToString();
                objKalaSerialM.PeygiriNo = reader["MinSerial"].ToString();
            }
            reader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return objKalaSerialM;
        }

        /// <summary>
        /// Combines the LIKE prefix range of SelectMaxMinSerialByPreSerial with the exclusion used
        /// by GetMaxSerialByPreSerialExcludingFirstSerials. The item's serials that have an
        /// OperKind 100 Serial row in this inventory and year are left out of both the minimum and
        /// the maximum.
        /// </summary>
        public static KalaSerialModel SelectMaxMinSerialByPreSerialExcludingFirstSerials(
    string PreSerial,
    Guid GInvID,
    Guid GKalaID,
    int FinancialYear,
    SqlConnection sqlcon = null,
    SqlTransaction sqlTran = null,
    string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"SELECT MAX(ks.SerialNo) AS MaxSerial, MIN(ks.SerialNo) AS MinSerial
FROM KalaSerial ks
WHERE ks.SerialNo LIKE @PreSerial + '%'
  AND NOT (
        ks.GKalaID = @GKalaID
        AND EXISTS (
            SELECT TOP 1 1
            FROM Serial sr
            WHERE sr.GKalaSerialID = ks.GKalaSerialID
              AND sr.GInvID = @GInvID
              AND sr.OperKind = 100
              AND sr.FinancialYear = @FinancialYear
        )
  )";

            cmd.Parameters.AddWithValue("@PreSerial", PreSerial);
            cmd.Parameters.AddWithValue("@GInvID", GInvID);
            cmd.Parameters.AddWithValue("@GKalaID", GKalaID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader reader = cmd.ExecuteReader();

            KalaSerialModel objKalaSerialM = new KalaSerialModel();

            if (reader.Read())
            {
                objKalaSerialM.SerialNo = reader["MaxSerial"].ToString();
                objKalaSerialM.PeygiriNo = reader["MinSerial"].ToString();
            }
            reader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return objKalaSerialM;
        }


        /// <summary>
        /// Deletes the item's serials of the given kind that have a Serial row of that kind in this
        /// inventory and year and no Serial row of any other kind. A serial that has already taken
        /// part in another kind of movement is kept.
        /// </summary>
        public static void DeleteByKalaInvOperKind(Guid GInvId, Guid GKalaId, int OperKind, int FinancialYear,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd =DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"DELETE FROM KalaSerial 
WHERE GKalaID = @GKalaId AND OperKind = @OperKind
	AND [GKalaSerialId] IN (SELECT [GKalaSerialId] FROM [Serial] WHERE [GInvId] = @GInvId AND [OperKind] = @OperKind AND FinancialYear = @FinancialYear)
	AND [GKalaSerialId] NOT IN (SELECT [GKalaSerialId] FROM [Serial] WHERE [OperKind] <> @OperKind)";

            cmd.Parameters.AddWithValue("@GInvId", GInvId);
            cmd.Parameters.AddWithValue("@GKalaId", GKalaId);
            cmd.Parameters.AddWithValue("@OperKind", OperKind);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes one KalaSerial row by id without checking Serial rows that still refer to it; a
        /// missing id deletes nothing.
        /// </summary>
        public static void Delete(Guid GKalaSerialID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"DELETE FROM KalaSerial WHERE GKalaSerialID = @GKalaSerialID";
            cmd.Parameters.AddWithValue("@GKalaSerialID", GKalaSerialID);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

    }
}
