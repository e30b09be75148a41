/*
 * Static data-access methods over tblKala and View_SanadKala. Each public method passes its
 * optional connection, transaction and database name to ConfigureCommand, runs SQL text or a
 * stored procedure, maps rows into entities or a DataTable, and calls CloseConnection with the
 * same transaction. The CheckVirtualMojoodi variants copy matching View_SanadKala rows into a
 * temporary #Virtual table, delete the rows being replaced, add pending rows as inline SELECTs,
 * and keep a running SumRemain per group, reporting rows whose total drops below zero.
 * SelectGardeshKala and SelectGardeshKalaDetail share four temporary tables: one gives totals per
 * OperKind, the other lists one OperKind's rows.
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
    /// کلاس داده های عملیات مربوط به کالا
    /// </summary>
    public class KalaData : BaseData
    {
        /// <summary>
        /// Doubles every single quote so a text value can sit inside a '...' literal in the
        /// concatenated SQL, e.g. a'b becomes a''b. A null input returns null, which C# string
        /// concatenation turns into nothing, so the literal becomes ''.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static string AddGuidListParameters(SqlCommand cmd, string ids, string prefix)
        {
            List<string> names = new List<string>();
            foreach (string part in ids.Split(','))
            {
                // Strips spaces, then surrounding single or double quotes, then any spaces left
                // inside them, so quoted and unquoted lists both parse. A token that is empty
                // after trimming, as from ",," or a trailing comma, is skipped.
                string token = part.Trim().Trim('\'', '"').Trim();
                if (token.Length == 0)
                    continue;
                // Guid.Parse throws FormatException on any token that is not a Guid, so a bad list
                // fails before the command runs.
                Guid id = Guid.Parse(token);
                string name = prefix + names.Count.ToString();
                cmd.Parameters.AddWithValue(name, id);
                names.Add(name);
            }
            // If no token survives, this returns an empty string and the caller's IN list has
            // nothing inside it.
            return string.Join(", ", names);
        }

        /// <summary>
        /// گرفتن جدول کالا بر اساس کد
        /// </summary>
        /// <param name="kalaID">کد کالا</param>
        /// <param name="sqlcon">اتصال اگر برابر با نال باشد اتصال جدید برقرار می گردد</param>
        /// <param name="sqlTran">تراکنش</param>
        /// <param name="DatabaseName">نام پایگاه داده در صورتی که خالی باشد مثل بانک های فعلی عمل می شود</param>
        /// <returns></returns>
        public static DataTable SelectByID(int kalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Per the parameter notes, ConfigureCommand gives a command bound to the given
            // connection and transaction, or to a new connection when sqlcon is null, and to the
            // database named by DatabaseName.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "Select * from tblKala Where KalaID = @KalaID";
            cmd.Parameters.AddWithValue("@KalaID", kalaID);

            DataTable dtable = new DataTable();

            SqlDataAdapter ada = new SqlDataAdapter();
            ada.SelectCommand = cmd;
            // Fill runs the query and loads every matching row. An unknown KalaID gives a table
            // with columns but no rows.
            ada.Fill(dtable);
            // The transaction is passed along with the command's connection so CloseConnection can
            // decide how to finish with it. The filled DataTable is disconnected and stays usable
            // afterwards.
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return dtable;
        }

        /// <summary>
        /// گرفتن جدول کالا بر اساس کد یکتا
        /// </summary>
        /// <param name="gKalaID">کد یکتای کالا</param>
        /// <param name="sqlcon">اتصال اگر برابر با نال باشد اتصال جدید برقرار می گردد</param>
        /// <param name="sqlTran">تراکنش</param>
        /// <param name="DatabaseName">نام پایگاه داده در صورتی که خالی باشد مثل بانک های فعلی عمل می شود</param>
        /// <returns></returns>
        public static DataTable SelectBygKalaID(Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Same pattern as SelectByID, but keyed by the GKalaID Guid column instead of the
            // integer KalaID.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "SELECT * FROM tblKala WHERE GKalaID = @GKalaID";
            cmd.Parameters.AddWithValue("@GKalaID", gKalaID);

            DataTable dtable = new DataTable();
            SqlDataAdapter ada = new SqlDataAdapter();
            ada.SelectCommand = cmd;
            ada.Fill(dtable);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return dtable;
        }

        /// <summary>
        /// بررسی محاسبه موجودی لحظه ای
        /// </summary>
        /// <param name="DeleteSanadKala"></param>
        /// <param name="InsertSanadKala"></param>
        /// <param name="FinancialYear"></param>
        /// <param name="gOperId"></param>
        /// <param name="OperKind"></param>
        /// <param name="Kind">اگر معتبر باشد یک در غیراینصورت صفر</param>
        /// <param name="lstHoshdar">لیست هشدارها</param>
        /// <param name="sqlcon">اتصال اگر برابر با نال باشد اتصال جدید برقرار می گردد</param>
        /// <param name="sqlTran">تراکنش</param>
        /// <param name="DatabaseName">نام پایگاه داده در صورتی که خالی باشد مثل بانک های فعلی عمل می شود</param>
        public static List<ErrorEntity> CheckVirtualMojoodi(List<SanadKalaEntity> DeleteSanadKala, List<SanadKalaEntity> InsertSanadKala, int FinancialYear, Guid gOperId, int OperKind, int Kind, ref List<ErrorEntity> lstHoshdar, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The three strings are SQL fragments grown per item. WhereKala and WhereInv are '
            // UNION SELECT ...' chains of distinct Guids for the #Kalas and #Invs filter tables.
            // TableName is a UNION ALL chain of one-row SELECTs that stand for the pending rows.
            string WhereKala = "";
            string WhereInv = "";
            string TableName = "";

            // After the loops these hold the last item's inventory and kala. They seed the first
            // row of #Invs and #Kalas, and GInvID is also sent as @GInvID.
            Guid GInvID = new Guid(), GKalaID = new Guid();

            // Seen-lists that keep each Guid from being appended to WhereKala or WhereInv more
            // than once; each check is a linear scan.
            List<Guid> lstInv = new List<Guid>();
            List<Guid> lstKala = new List<Guid>();

            // Deleted items widen the #Kalas and #Invs filters. When InsertSanadKala is empty,
            // they are also the rows written back into #Virtual.
            foreach (var item in DeleteSanadKala)
            {
                bool blnFind = false;
                foreach (var objKala in lstKala)
                {
                    if (objKala == item.GKalaID)
                        blnFind = true;
                }

                if (!blnFind)
                {
                    lstKala.Add(item.GKalaID);
                    // Each fragment starts with " UNION", so cutting the first six characters
                    // later turns the chain into a SELECT ... UNION SELECT ... list.
                    WhereKala += " UNION SELECT '" + item.GKalaID.ToString() + "'";
                }

                blnFind = false;
                foreach (var objInv in lstInv)
                {
                    if (objInv == item.GInvID)
                        blnFind = true;
                }

                if (!blnFind)
                {
                    lstInv.Add(item.GInvID);
                    WhereInv += " UNION SELECT '" + item.GInvID.ToString() + "'";
                }

                // A one-row SELECT with the item's values as literals. OperKind and GOperID come
                // from the method arguments, not from the item, and the three text fields pass
                // through EscapeSqlText. Varede and Sadere are written into the SQL text with
                // ToString.
                TableName += @"UNION ALL
SELECT TOP 1 '" + item.GInvID.ToString() + "' AS GInvID,'" + item.GKalaID.ToString() + "' AS GKalaID," + OperKind.ToString() + " AS OperKind,'" + gOperId.ToString() + "' AS GOperID,'" + EscapeSqlText(item.OperDate) + "' AS OperDate," + item.Varede.ToString()
                    + " AS Varede," + item.Sadere.ToString() + @" AS Sadere, N'" + EscapeSqlText(item.SefareshNo) + @"' AS SefareshNo, N'" + EscapeSqlText(item.RadyabiNo) + @"' AS RadyabiNo 
";

                // Overwritten on every item, so only the last deleted item's values remain here,
                // unless the insert loop replaces GInvID.
                GInvID = item.GInvID;
                GKalaID = item.GKalaID;
            }

            // When there are pending inserts, the deleted items' row SELECTs are dropped. They
            // then only affect the filters, and the new rows alone are added back.
            if (InsertSanadKala.Count > 0)
                TableName = "";

            // Same filter and fragment building as for deleted items. GInvID follows each item,
            // while GKalaID keeps its value from the delete loop.
            foreach (var item in InsertSanadKala)
            {
                GInvID = item.GInvID;

                bool blnFind = false;
                foreach (var objKala in lstKala)
                {
                    if (objKala == item.GKalaID)
                        blnFind = true;
                }

                if (!blnFind)
                {
                    lstKala.Add(item.GKalaID);
                    WhereKala += " UNION SELECT '" + item.GKalaID.ToString() + "'";
                }

                blnFind = false;
                foreach (var objInv in lstInv)
                {
                    if (objInv == item.GInvID)
                        blnFind = true;
                }

                if (!blnFind)
                {
                    lstInv.Add(item.GInvID);
                    WhereInv += " UNION SELECT '" + item.GInvID.ToString() + "'";
                }

                TableName += @"UNION ALL
SELECT TOP 1 '" + item.GInvID.ToString() + "' AS GInvID,'" + item.GKalaID.ToString() + "' AS GKalaID," + OperKind.ToString() + " AS OperKind,'" + gOperId.ToString() + "' AS GOperID,'" + EscapeSqlText(item.OperDate) + "' AS OperDate," + item.Varede.ToString()
                  + " AS Varede," + @"" + item.Sadere.ToString() + @" AS Sadere, N'" + EscapeSqlText(item.SefareshNo) + @"' AS SefareshNo, N'" + EscapeSqlText(item.RadyabiNo) + @"' AS RadyabiNo 
";
            }

            // Removes the leading UNION ALL and its line break from the first fragment so the
            // chain can be the body of FROM (...). The length check skips this when no fragment
            // was added.
            if (TableName.Length > 9)
                TableName = TableName.Substring(10);

            // #Invs and #Kalas are created by SELECT INTO with one seed row and then filled from
            // the UNION lists. Substring(6) on an empty WhereInv or WhereKala throws
            // ArgumentOutOfRangeException, so at least one item across the two lists is required.
            // #Virtual then holds the View_SanadKala rows of FinancialYear whose GKalaID and
            // GInvID appear in those tables.
            string Query = @"SELECT '" + GInvID.ToString() + @"' AS ID INTO #Invs 
                    INSERT INTO #Invs " + WhereInv.Substring(6) + @"
                    SELECT '" + GKalaID.ToString() + @"' AS ID INTO #Kalas 
                    INSERT INTO #Kalas " + WhereKala.Substring(6) + @"
                    SELECT [GInvID],[GKalaID],[OperKind],[GOperID],[OperDate],[Varede],[Sadere],[SefareshNo],[RadyabiNo]
                    INTO #Virtual
                    FROM [View_SanadKala]
                    WHERE FinancialYear = @FinancialYear AND GKalaID IN (SELECT ID FROM  #Kalas)
                    AND GInvID IN (SELECT ID FROM  #Invs)

                    DELETE FROM #Virtual WHERE (GOperID = @GOperID OR (@OperKind = 132 AND GInvID = @GInvID)) AND OperKind = @OperKind

                    IF (@Kind = 1)
                    BEGIN
	                    INSERT INTO #Virtual ([GInvID],[GKalaID],[OperKind],[GOperID],[OperDate],[Varede],[Sadere],[SefareshNo],[RadyabiNo])
	                    SELECT [GInvID],[GKalaID],[OperKind],[GOperID],[OperDate],[Varede],[Sadere],[SefareshNo],[RadyabiNo] FROM (" + TableName + @") AS MMM
                    END

                    SELECT TblKala.GKalaID, KalaNo, KalaName, vahed1, MojodiCtrl, FaniNo, OperDate, Sadere, Varede, SefareshNo, RadyabiNo, vv.GInvID, TblInv.InvName
                    FROM tblKala LEFT OUTER JOIN #Virtual vv ON tblKala.GKalaID = vv.GKalaID INNER JOIN tblInv ON vv.GInvID = tblInv.GInvID
                    WHERE MojodiCtrl IN (1, 2)
                    ORDER BY TblKala.GKalaID, vv.GInvID, SefareshNo, RadyabiNo, OperDate, Varede DESC";

            // The final SELECT keeps kalas with MojodiCtrl 1 or 2. It orders rows by kala,
            // inventory, SefareshNo, RadyabiNo and OperDate, with larger Varede first on equal
            // keys; the running total below relies on that order.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The DELETE removes the existing rows of the operation being replaced: rows with this
            // OperKind and GOperID, and for OperKind 132 also every row of that OperKind in
            // @GInvID. The TableName rows are inserted back only when @Kind is 1, so with Kind 0
            // the check sees stock as if the operation did not exist.
            cmd.CommandText = Query;
            // In the batch, @GInvID is read only by the OperKind 132 branch of the DELETE.
            cmd.Parameters.AddWithValue("@GInvID", GInvID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GOperID", gOperId);
            cmd.Parameters.AddWithValue("@OperKind", OperKind);
            // @Kind is tested inside the SQL, not in C#, so the TableName text is built and sent
            // even when it will not be inserted.
            cmd.Parameters.AddWithValue("@Kind", Kind);
            // Allows the whole batch up to 300 seconds instead of the 30-second SqlCommand
            // default.
            cmd.CommandTimeout = 300;

            // The temp-table statements return no result set, so the reader is positioned on the
            // final SELECT.
            IDataReader reader = cmd.ExecuteReader();

            List<VirtualSanadKalaModel> lst = new List<VirtualSanadKalaModel>();
            // VarSad is the running sum for the current group. It starts at 0 and is reset to the
            // row's own Remain whenever the group changes.
            decimal VarSad = 0;

            // Key of the previous row's group: kala, inventory, SefareshNo and RadyabiNo.
            Guid KalaId = new Guid();
            Guid InventoryId = new Guid();
            string SefareshNo = "";
            string RadyabiNo = "";

            while (reader.Read())
            {
                VirtualSanadKalaModel ent = new VirtualSanadKalaModel();
                ent.FaniNo = reader["FaniNo"].ToString();
                // GInvID or GKalaID can come back NULL, in which case the entity keeps its default
                // Guid.
                if (reader["GInvID"] != DBNull.Value)
                   ent.GInvID = new Guid(reader["GInvID"].ToString());
                ent.InvName = reader["InvName"].ToString();
                if (reader["GkalaID"] != DBNull.Value)
                    ent.GKalaID = new Guid(reader["GkalaID"].ToString());
                ent.KalaNo = reader["KalaNo"].ToString();
                ent.KalaName = reader["KalaName"].ToString();
                ent.Vahed1 = reader["Vahed1"].ToString();
                if (reader["MojodiCtrl"] != DBNull.Value) ent.MojodiCtrl = int.Parse(reader["MojodiCtrl"].ToString());
                if (reader["OperDate"] != DBNull.Value) ent.OperDate = reader["OperDate"].ToString();
                if (reader["Sadere"] != DBNull.Value) ent.Sadere = decimal.Parse(reader["Sadere"].ToString());
                if (reader["Varede"] != DBNull.Value) ent.Varede = decimal.Parse(reader["Varede"].ToString());
                // Lower-cased so SefareshNo and RadyabiNo values that differ only in letter case
                // fall into the same group in the comparison below. A DBNull becomes an empty
                // string.
                ent.SefareshNo = reader["SefareshNo"].ToString().ToLower();
                ent.RadyabiNo = reader["RadyabiNo"].ToString().ToLower();

                // Rows arrive sorted by the group key, so a change in any key part starts a new
                // total. For example, three rows of one group with Remain 10, -4 and -8 give
                // SumRemain 10, 6 and -2, and only the third is reported.
                if (ent.GKalaID == KalaId && ent.GInvID == InventoryId && ent.SefareshNo == SefareshNo && ent.RadyabiNo == RadyabiNo)
                    VarSad += ent.Remain;
                else
                {
                    KalaId = ent.GKalaID;
                    InventoryId = ent.GInvID;
                    SefareshNo = ent.SefareshNo;
                    RadyabiNo = ent.RadyabiNo;
                    VarSad = ent.Remain;
                }

                // Each row keeps the total up to and including itself, so the row where stock
                // first goes negative is the one reported.
                ent.SumRemain = VarSad;
                lst.Add(ent);
            }
            List<ErrorEntity> lstMojodi = new List<ErrorEntity>();
            // Header entry placed at the front of a list just before that list's first error row.
            // The same instance can end up in both lists.
            ErrorEntity headEntity = new ErrorEntity();
            headEntity.ECode = "سفارش";
            headEntity.ECode1 = "ردیابی";
            headEntity.EName = "کد کالا";
            headEntity.EName1 = "نام کالا";
            headEntity.EDesc = "شرح";
            foreach (VirtualSanadKalaModel mo in lst)
            {
                // Every row with a negative running total is reported, so one group can produce
                // several entries while its total stays below zero.
                if (mo.SumRemain < 0)
                {
                    ErrorEntity ent = new ErrorEntity();
                    ent.ECode = mo.SefareshNo;
                    ent.ECode1 = mo.RadyabiNo;
                    ent.EName = mo.KalaNo;
                    ent.EName1 = mo.KalaName;
                    // Dividing by a one with twenty decimal places leaves the amount unchanged. It
                    // bears only on the decimal's scale, and so on the digits ToString prints.
                    ent.EDesc = mo.OperDate + " " + mo.InvName + " " + ((mo.SumRemain / 1.00000000000000000000m).ToString());
                    // MojodiCtrl 1 rows go to the returned list. Any other value that passed the
                    // SQL filter, which allows only 1 and 2, goes to the caller's lstHoshdar.
                    if (mo.MojodiCtrl == 1)
                    {
                        if (lstMojodi.Count == 0)
                            lstMojodi.Add(headEntity);
                        lstMojodi.Add(ent);
                    }
                    else
                    {
                        // lstHoshdar belongs to the caller and may already hold entries, in which
                        // case no header is added to it.
                        if (lstHoshdar.Count == 0)
                            lstHoshdar.Add(headEntity);
                        lstHoshdar.Add(ent);
                    }
                }
            }
            // The reader is closed before CloseConnection, because an open reader keeps the
            // connection busy.
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            // The caller gets the MojodiCtrl 1 entries as the return value and the rest through
            // lstHoshdar. An empty return means no MojodiCtrl 1 row went negative.
            return lstMojodi;
        }

        /// <summary>
        /// گرفتن جدول کالای موجود در انبار مربوطه و کسر کردن بقیه انبارها
        /// </summary>
        /// <param name="financialYear"></param>
        /// <param name="gIn_InvId">شناسه یکایانبارمربوطه</param>
        /// <param name="gOn_InvId">شناسه یکایبقیه انبارها</param>
        /// <param name="sqlcon">اتصال اگر برابر با نال باشد اتصال جدید برقرار می گردد</param>
        /// <param name="sqlTran">تراکنش</param>
        /// <param name="DatabaseName">نام پایگاه داده در صورتی که خالی باشد مثل بانک های فعلی عمل می شود</param>
        /// <returns>جدول کالای موجود در انبار مربوطه و کسر کردن بقیه انبارها</returns>
        public static List<KalaModel> SelectMojodiInInvOnInv(int financialYear, Guid gIn_InvId, Guid gOn_InvId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Runs usp_Mojodi_In_Inv_Not_On_Inv with the two inventory Guids and the year. Which
            // rows come back is decided by the procedure; this method only maps them to KalaModel.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"usp_Mojodi_In_Inv_Not_On_Inv";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@InInvID", gIn_InvId);
            cmd.Parameters.AddWithValue("@NotInInvID", gOn_InvId);
            cmd.Parameters.AddWithValue("@year", financialYear);
            cmd.CommandTimeout = 300;
            IDataReader reader = cmd.ExecuteReader();
            List<KalaModel> lstKala = new List<KalaModel>();
            while (reader.Read())
            {
                KalaModel kala = new KalaModel();
                // GKalaID must be non-null in every row: DBNull turns into an empty string, and
                // new Guid on it throws FormatException.
                kala.GKalaID = new Guid(reader["GKalaID"].ToString());
                kala.GroupCode = reader["GroupCode"].ToString();
                kala.GroupName = reader["GroupName"].ToString();
                kala.KalaNo = reader["KalaNo"].ToString();
                kala.KalaName = reader["KalaName"].ToString();
                kala.vahed1 = reader["vahed1"].ToString();
                kala.KalaDesc = reader["KalaDesc"].ToString();
                kala.KalaDesc2 = reader["KalaDesc2"].ToString();
                kala.KalaDesc3 = reader["KalaDesc3"].ToString();
                kala.KalaDesc4 = reader["KalaDesc4"].ToString();
                // The procedure's NaMojod column is stored in KalaModel.BuyPrice. A NULL leaves
                // BuyPrice at its default.
                if (reader["NaMojod"] != DBNull.Value) kala.BuyPrice = decimal.Parse(reader["NaMojod"].ToString());
                if (reader["Remain"] != DBNull.Value) kala.Remain = decimal.Parse(reader["Remain"].ToString());
                kala.Code1= reader["Code1"].ToString();
                kala.Code2 = reader["Code2"].ToString();
                kala.Code3 = reader["Code3"].ToString();
                kala.Code4 = reader["Code4"].ToString();
                kala.Code5 = reader["Code5"].ToString();
                kala.Code6 = reader["Code6"].ToString();
                kala.Name1 = reader["Name1"].ToString();
                kala.Name2= reader["Name2"].ToString();
                kala.Name3 = reader["Name3"].ToString();
                kala.Name4 = reader["Name4"].ToString();
                kala.Name5 = reader["Name5"].ToString();
                kala.Name6= reader["Name6"].ToString();
                lstKala.Add(kala);
            }
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            
            return lstKala;
        }

        /// <summary>
        /// بررسی محاسبه موجودی لحظه ای برای تجمیع
        /// </summary>
        /// <param name="DeleteSanadKala"></param>
        /// <param name="InsertSanadKala"></param>
        /// <param name="FinancialYear"></param>
        /// <param name="OperKind"></param>
        /// <param name="Kind">اگر معتبر باشد یک در غیراینصورت صفر</param>
        /// <param name="lstHoshdar">لیست هشدارها</param>
        /// <param name="sqlcon">اتصال اگر برابر با نال باشد اتصال جدید برقرار می گردد</param>
        /// <param name="sqlTran">تراکنش</param>
        /// <param name="DatabaseName">نام پایگاه داده در صورتی که خالی باشد مثل بانک های فعلی عمل می شود</param>
        public static List<ErrorEntity> CheckVirtualMojoodi_ForTajmi(List<SanadKalaEntity> DeleteSanadKala, List<SanadKalaEntity> InsertSanadKala, int FinancialYear, int OperKind, int Kind, ref List<ErrorEntity> lstHoshdar, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Variant of CheckVirtualMojoodi without #Invs, SefareshNo or RadyabiNo. The kala
            // filter is a plain comma list, deleted rows are matched by their own GOperID, and the
            // running total is kept per kala and inventory only.
            string WhereKala = "";
            string WhereOper = "";
            string TableName = "";

            Guid GInvID = new Guid();

            // GInvID ends up as the last item's inventory and is sent as @GInvID.
            foreach (var item in DeleteSanadKala)
            {
                GInvID = item.GInvID;
                // Each item appends ",'<guid>'" with no de-duplication; repeated Guids in an IN
                // list match the same rows. Substring(1) later removes the first comma.
                WhereKala += @",'" + item.GKalaID.ToString() + @"'";
                // Collects the deleted items' GOperID values for the DELETE statement built after
                // the loop.
                WhereOper += @",'" + item.GOperID.ToString() + @"'";
                // Deleted items are written back with their own GOperID, unlike the insert rows,
                // which carry NULL.
                TableName +=
@"UNION ALL
SELECT TOP 1 '" + item.GInvID.ToString() + @"' AS GInvID,'" + item.GKalaID.ToString() + @"' AS GKalaID," + OperKind.ToString() + @" AS OperKind,'" + item.GOperID.ToString() + @"' AS GOperID,'" + EscapeSqlText(item.OperDate) + @"' AS OperDate," + item.Varede.ToString()
+ @" AS Varede," + item.Sadere.ToString() + @" AS Sadere 
";
            }

            // With pending inserts there is no DELETE at all and only the new rows are added.
            // Without inserts, WhereOper becomes a DELETE of the listed GOperIDs for this
            // OperKind, and the deleted items' rows stay in TableName. That Substring(1) needs
            // DeleteSanadKala to be non-empty when InsertSanadKala is empty.
            if (InsertSanadKala.Count > 0)
            {
                WhereOper = "";
                TableName = "";
            }
            else WhereOper = "DELETE FROM #Virtual WHERE GOperID IN (" + WhereOper.Substring(1) + ") AND OperKind = " + OperKind.ToString();

            // Insert rows only widen the kala filter; GInvID tracks each item.
            foreach (var item in InsertSanadKala)
            {
                GInvID = item.GInvID;
                WhereKala += @",'" + item.GKalaID.ToString() + @"'";
                // Pending rows carry a NULL GOperID and take OperKind from the argument.
                TableName +=
@"UNION ALL
SELECT TOP 1 '" + item.GInvID.ToString() + @"' AS GInvID,'" + item.GKalaID.ToString() + @"' AS GKalaID," + OperKind.ToString() + @" AS OperKind, NULL AS GOperID,'" + EscapeSqlText(item.OperDate) + @"' AS OperDate," + item.Varede.ToString()
+ @" AS Varede," + item.Sadere.ToString() + @" AS Sadere 
";
            }

            // Same removal of the leading UNION ALL as in CheckVirtualMojoodi.
            if (TableName.Length > 9)
                TableName = TableName.Substring(10);

            // WhereKala.Substring(1) needs at least one item in either list. Unlike
            // CheckVirtualMojoodi, #Virtual here is filtered by kala only, across every inventory,
            // and the running total separates inventories afterwards.
            string Query = @"SELECT [GInvID],[GKalaID],[OperKind],[GOperID],[OperDate],[Varede],[Sadere]
                    INTO #Virtual
                    FROM [View_SanadKala]
                    WHERE FinancialYear = @FinancialYear AND GKalaID IN (" + WhereKala.Substring(1) + @")

                    " + WhereOper + @"

                    IF (@Kind = 1)
                    BEGIN
	                    INSERT INTO #Virtual ([GInvID],[GKalaID],[OperKind],[GOperID],[OperDate],[Varede],[Sadere])
	                    SELECT [GInvID],[GKalaID],[OperKind],[GOperID],[OperDate],[Varede],[Sadere] FROM (" + TableName + @") AS MMM
                    END

                    SELECT TblKala.GKalaID, KalaNo, KalaName, vahed1, MojodiCtrl, FaniNo, OperDate, Sadere, Varede, vv.GInvID, TblInv.InvName
                    FROM tblKala LEFT OUTER JOIN #Virtual vv ON tblKala.GKalaID = vv.GKalaID INNER JOIN tblInv ON vv.GInvID = tblInv.GInvID
                    WHERE MojodiCtrl IN (1, 2)
                    ORDER BY TblKala.GKalaID, vv.GInvID, OperDate, Varede DESC";

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = Query;
            cmd.Parameters.AddWithValue("@GInvID", GInvID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@OperKind", OperKind);
            cmd.Parameters.AddWithValue("@Kind", Kind);
            cmd.CommandTimeout = 300;

            IDataReader reader = cmd.ExecuteReader();

            List<VirtualSanadKalaModel> lst = new List<VirtualSanadKalaModel>();
            decimal VarSad = 0;

            Guid KalaId = new Guid();
            Guid InventoryId = new Guid();

            while (reader.Read())
            {
                VirtualSanadKalaModel ent = new VirtualSanadKalaModel();
                ent.FaniNo = reader["FaniNo"].ToString();
                if (reader["GInvID"] != DBNull.Value)
                    ent.GInvID = new Guid(reader["GInvID"].ToString());
                ent.InvName = reader["InvName"].ToString();
                if (reader["GkalaID"] != DBNull.Value)
                    ent.GKalaID = new Guid(reader["GkalaID"].ToString());
                ent.KalaNo = reader["KalaNo"].ToString();
                ent.KalaName = reader["KalaName"].ToString();
                ent.Vahed1 = reader["Vahed1"].ToString();
                if (reader["MojodiCtrl"] != DBNull.Value) ent.MojodiCtrl = int.Parse(reader["MojodiCtrl"].ToString());
                if (reader["OperDate"] != DBNull.Value) ent.OperDate = reader["OperDate"].ToString();
                if (reader["Sadere"] != DBNull.Value) ent.Sadere = decimal.Parse(reader["Sadere"].ToString());
                if (reader["Varede"] != DBNull.Value) ent.Varede = decimal.Parse(reader["Varede"].ToString());

                // The group key is kala plus inventory. For example, rows with Remain 5 then -7
                // for one pair give totals 5 and -2.
                if (ent.GKalaID == KalaId && ent.GInvID == InventoryId)
                    VarSad += ent.Remain;
                else
                {
                    KalaId = ent.GKalaID;
                    InventoryId = ent.GInvID;
                    VarSad = ent.Remain;
                }

                ent.SumRemain = VarSad;
                lst.Add(ent);
            }
            // No header entry here. Each entry carries KalaNo in ECode and KalaName in EName.
            List<ErrorEntity> lstMojodi = new List<ErrorEntity>();
            foreach (VirtualSanadKalaModel mo in lst)
            {
                if (mo.SumRemain < 0)
                {
                    ErrorEntity ent = new ErrorEntity();
                    ent.ECode = mo.KalaNo;
                    ent.EName = mo.KalaName;
                    // The total is printed as is, without the division by one used in
                    // CheckVirtualMojoodi.
                    ent.EDesc = mo.OperDate + " " + mo.InvName + " " + (mo.SumRemain.ToString());
                    // Same routing by MojodiCtrl as CheckVirtualMojoodi, but lstHoshdar entries
                    // are appended without a header.
                    if (mo.MojodiCtrl == 1)
                        lstMojodi.Add(ent);
                    else
                        lstHoshdar.Add(ent);
                }
            }
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstMojodi;
        }

        /// <summary>
        /// Maps the rows of usp_KalaRakedReport, run with the two date ranges, ToQty,
        /// FinancialYear, the GInvIDs and OperKinds strings and the KalaWithoutInv flag; the
        /// selection logic lives in the procedure. No CommandTimeout is set, so the 30-second
        /// default applies.
        /// </summary>
        public static List<KalaModel> SelectKalaRaked(string FromInDate, string ToInDate, string FromOutDate, string ToOutDate, decimal ToQty, bool KalaWithoutInv, string GInvIDs, string OperKinds, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "[dbo].[usp_KalaRakedReport]";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@FromInDate", FromInDate);
            cmd.Parameters.AddWithValue("@ToInDate", ToInDate);
            cmd.Parameters.AddWithValue("@FromOutDate", FromOutDate);
            cmd.Parameters.AddWithValue("@ToOutDate", ToOutDate);
            cmd.Parameters.AddWithValue("@ToQty", ToQty);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // GInvIDs and OperKinds go in as single string parameters, so the caller must build
            // whatever list format the procedure expects.
            cmd.Parameters.AddWithValue("@GInvIDs", GInvIDs);
            cmd.Parameters.AddWithValue("@OperKinds", OperKinds);
            cmd.Parameters.AddWithValue("@KalaWithoutInv", KalaWithoutInv);

            IDataReader reader = cmd.ExecuteReader();
            List<KalaModel> lstKala = new List<KalaModel>();
            while (reader.Read())
            {
                KalaModel kala = new KalaModel();
                if (reader["GInvID"] != DBNull.Value) kala.GInvID = new Guid(reader["GInvID"].ToString());
                kala.OperKindName = reader["OperKindName"].ToString();
                // SumVarede, SumSadere, Remain, GKalaID, GGroupID and InvKalaTypeID are parsed
                // without a DBNull check, so a NULL in any of them throws FormatException. Only
                // GInvID may be NULL.
                kala.SumVarede = decimal.Parse(reader["SumVarede"].ToString());
                kala.SumSadere = decimal.Parse(reader["SumSadere"].ToString());
                kala.Remain = decimal.Parse(reader["Remain"].ToString());
                kala.InvName = reader["InvName"].ToString();
                kala.KalaNo = reader["KalaNo"].ToString();
                kala.KalaName = reader["KalaName"].ToString();
                kala.vahed1 = reader["vahed1"].ToString();
                kala.GroupCode = reader["GroupCode"].ToString();
                kala.GroupName = reader["GroupName"].ToString();
                kala.FaniNo = reader["FaniNo"].ToString();
                kala.PeygiriNo = reader["PeygiriNo"].ToString();
                kala.barCode = reader["barCode"].ToString();
                kala.KalaDesc = reader["KalaDesc"].ToString();
                kala.KalaDesc2 = reader["KalaDesc2"].ToString();
                kala.KalaDesc3 = reader["KalaDesc3"].ToString();
                kala.KalaDesc4 = reader["KalaDesc4"].ToString();
                kala.IranCode = reader["IranCode"].ToString();
                kala.GKalaID = new Guid(reader["GKalaID"].ToString());
                kala.GGroupID = new Guid(reader["GGroupID"].ToString());
                kala.InvKalaTypeID = int.Parse(reader["InvKalaTypeID"].ToString());
                kala.InvKalaTypeName = reader["InvKalaTypeName"].ToString();
                lstKala.Add(kala);
            }
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstKala;
        }

        /// <summary>
        /// دریافت آخرین قیمت
        /// </summary>
        /// <param name="GKalaID">شناسه کالا</param>
        /// <param name="LastBuyDate">تاریخ آخرین قیمت</param>
        /// <param name="sqlcon">اتصال به بانک داده اگر نال باشد ایجاد می شود</param>
        /// <param name="sqlTran">اتصال تراکنشی در صورت استفاده</param>
        /// <param name="DatabaseName">نام بانک اطلاعاتی</param>
        /// <returns>آخرین قیمت کالای انتخابی</returns>
        public static decimal SelectLastKalaPrice(Guid GKalaID, string LastBuyDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Stays 0 when no receipt line matches.
            decimal UnitPrice = 0;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // TOP 1 with ORDER BY ReceiptStockDate DESC picks the kala's newest receipt line dated
            // on or before LastBuyDate, skipping lines whose UnitPrice is not positive. Between
            // lines on the same date, the SQL fixes no choice.
            cmd.CommandText
              = @"SELECT TOP 1 dbo.tblReceiptStockItem.UnitPrice
FROM   dbo.tblReceiptStock INNER JOIN dbo.tblReceiptStockItem ON dbo.tblReceiptStock.GReceiptStockID = dbo.tblReceiptStockItem.GReceiptStockID
WHERE  dbo.tblReceiptStockItem.GKalaID = @GKalaID AND dbo.tblReceiptStock.ReceiptStockDate <= @LastBuyDate AND dbo.tblReceiptStockItem.UnitPrice > 0
ORDER BY dbo.tblReceiptStock.ReceiptStockDate DESC";

            cmd.Parameters.AddWithValue("@GKalaID", GKalaID);
            cmd.Parameters.AddWithValue("@LastBuyDate", LastBuyDate);
            // ExecuteScalar returns null when the query yields no row, which leaves UnitPrice at
            // 0.
            Object obj = cmd.ExecuteScalar();

            if (obj != null)
                UnitPrice = decimal.Parse(obj.ToString());
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return UnitPrice;
        }

        /// <summary>
        /// دریافت قیمت میانگین
        /// </summary>
        /// <param name="GKalaID">شناسه کالا</param>
        /// <param name="LastDate">تاریخ مورد نظر جهت محاسبه میانگین</param>
        /// <param name="sqlcon">اتصال به بانک داده اگر نال باشد ایجاد می شود</param>
        /// <param name="sqlTran">اتصال تراکنشی در صورت استفاده</param>
        /// <param name="DatabaseName">نام بانک اطلاعاتی</param>
        /// <returns>میانگین قیمت کالا تا تاریخ مورد نظر</returns>
        public static decimal SelectKalaAveragePrice(Guid GKalaID, string LastDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Stays 0 when no incoming row exists up to LastDate.
            decimal UnitPrice = 0;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Divides the total UnitPrice by the total Varede over rows with Varede > 0 up to
            // LastDate. For example, rows with UnitPrice 1000 and 3000 and Varede 10 and 20 give
            // 4000 / 30 = 133.33... The Varede > 0 filter keeps the divisor positive whenever any
            // row matches.
            cmd.CommandText
              = @"SELECT SUM(UnitPrice) / SUM(Varede) AS AveragePrice
FROM   dbo.View_SanadKala
WHERE  (OperDate <= @LastDate) AND (Varede > 0) AND (GKalaID = @GKalaID)";
            cmd.Parameters.AddWithValue("@GKalaID", GKalaID);
            cmd.Parameters.AddWithValue("@LastDate", LastDate);
            object obj = cmd.ExecuteScalar();

            // An aggregate over no rows still returns one row whose value is NULL, so the DBNull
            // check is what turns that case into 0.
            if (obj != null && obj != DBNull.Value)
                UnitPrice = decimal.Parse(obj.ToString());
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return UnitPrice;
        }

        /// <summary>
        /// بررسی محاسبه موجودی لحظه ای حواله فروش
        /// </summary>
        /// <param name="GSaleFactorMasterID"></param>
        /// <param name="InsertSanadKala"></param>
        /// <param name="FinancialYear"></param>
        /// <param name="Kind">اگر معتبر باشد یک در غیراینصورت صفر</param>
        /// <param name="InvID">شناسه انبار در صورت صفر بودن کنترل کل انبار ها صورت می گیرد</param>
        /// <param name="lstHoshdar">لیست هشدارها</param>
        /// <param name="sqlcon">اتصال اگر برابر با نال باشد اتصال جدید برقرار می گردد</param>
        /// <param name="sqlTran">تراکنش</param>
        /// <param name="DatabaseName">نام پایگاه داده در صورتی که خالی باشد مثل بانک های فعلی عمل می شود</param>
        public static List<ErrorEntity> CheckVirtualMojoodiForSale(Guid GSaleFactorMasterID, List<SanadKalaEntity> InsertSanadKala, int FinancialYear, int Kind, int InvID, ref List<ErrorEntity> lstHoshdar, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Check for a sale document. Existing OperKind 134 rows are removed when they are tied
            // to GSaleFactorMasterID through SalefactorOrderStock or carry any item's GOperID, and
            // the items are added back as OperKind 134 rows. With InvID 0, every inventory is
            // folded into one group per kala, SefareshNo and RadyabiNo.
            string WhereKala = "";
            string WhereInv = "";
            string TableName = "";
            string WhereOper = "";

            Guid GInvID = new Guid(), GKalaID = new Guid();

            List<Guid> lstInv = new List<Guid>();
            List<Guid> lstKala = new List<Guid>();

            // Only InsertSanadKala is used. The same de-duplicated UNION chains as in
            // CheckVirtualMojoodi feed #Kalas and #Invs.
            foreach (var item in InsertSanadKala)
            {
                GInvID = item.GInvID;
                bool blnFind = false;
                foreach (var objKala in lstKala)
                {
                    if (objKala == item.GKalaID)
                        blnFind = true;
                }

                if (!blnFind)
                {
                    lstKala.Add(item.GKalaID);
                    WhereKala += " UNION SELECT '" + item.GKalaID.ToString() + "'";
                }

                blnFind = false;
                foreach (var objInv in lstInv)
                {
                    if (objInv == item.GInvID)
                        blnFind = true;
                }

                if (!blnFind)
                {
                    lstInv.Add(item.GInvID);
                    WhereInv += " UNION SELECT '" + item.GInvID.ToString() + "'";
                }

                // Each item's GOperID goes into the DELETE list, so rows already saved under these
                // operations are not counted alongside the pending ones.
                WhereOper += ", '" + item.GOperID.ToString() + "'";

                // In the pending rows, OperKind is fixed at 134 and GOperID at Guid.Empty. Each
                // fragment begins with twelve spaces before UNION ALL.
                TableName += @"            UNION ALL
            SELECT TOP 1 '" + item.GInvID.ToString() + "' AS GInvID,'" + item.GKalaID.ToString() + "' AS GKalaID, 134" + " AS OperKind,'" + Guid.Empty.ToString() + "' AS GOperID,'" + EscapeSqlText(item.OperDate) + "' AS OperDate, " + item.Varede.ToString()
                    + " AS Varede, " + item.Sadere.ToString() + @" AS Sadere, N'" + EscapeSqlText(item.RadyabiNo) + @"' AS RadyabiNo, N'" + EscapeSqlText(item.SefareshNo) + @"' AS SefareshNo 
";

            }

            // Substring(22) drops the twelve spaces, the nine letters of UNION ALL and one
            // line-break character from the first fragment: 12 + 9 + 1 = 22.
            if (TableName.Length > 9)
                TableName = TableName.Substring(22);

                // With @InvID = 0, the inventory filter is bypassed and both the view rows and the
                // pending rows get one constant GInvID, so all inventories of a kala share one
                // running total. Otherwise rows keep their own GInvID and must be in #Invs.
                // WhereInv, WhereKala and WhereOper are cut with Substring, so InsertSanadKala
                // must not be empty.
                string Query = @"SELECT '" + GInvID.ToString() + @"' AS ID 
INTO #Invs 

INSERT INTO #Invs 
" + WhereInv.Substring(6) + @"

SELECT '" + GKalaID.ToString() + @"' AS ID 
INTO #Kalas 

INSERT INTO #Kalas 
" + WhereKala.Substring(6) + @"

SELECT CASE @InvID WHEN 0 THEN '00000000-0000-0000-0000-000000000000' ELSE [GInvID] END AS [GInvID], [GKalaID],[OperKind],[GOperID],[OperDate],[Varede],[Sadere],[RadyabiNo],[SefareshNo]
INTO #Virtual
FROM [View_SanadKala]
WHERE FinancialYear = @FinancialYear AND GKalaID IN (SELECT ID FROM  #Kalas)
        AND (GInvID IN (SELECT ID FROM  #Invs) OR @InvID = 0)

DELETE FROM #Virtual WHERE OperKind = 134 AND 
    (
    GOperID IN (SELECT OrderStockId FROM SalefactorOrderStock WHERE SalefactorId = @GSaleFactorMasterID)
    OR
    GOperID IN (" + WhereOper.Substring(1) + @")
    )

IF (@Kind = 1)
BEGIN
	INSERT INTO #Virtual ([GInvID],[GKalaID],[OperKind],[GOperID],[OperDate],[Varede],[Sadere],[RadyabiNo],[SefareshNo])
	SELECT CASE @InvID WHEN 0 THEN '00000000-0000-0000-0000-000000000000' ELSE [GInvID] END,[GKalaID],[OperKind],[GOperID],[OperDate],[Varede],[Sadere],[RadyabiNo],[SefareshNo]
    FROM (" + TableName + @") AS MMM
END

SELECT TblKala.GKalaID, KalaNo, KalaName, vahed1, MojodiCtrl, FaniNo, OperDate, Sadere, Varede, RadyabiNo, SefareshNo, vv.GInvID, TblInv.InvName
FROM tblKala INNER JOIN #Virtual vv ON tblKala.GKalaID = vv.GKalaID LEFT OUTER JOIN tblInv ON vv.GInvID = tblInv.GInvID
WHERE MojodiCtrl IN (1, 2)
ORDER BY TblKala.GKalaID, vv.GInvID, RadyabiNo, SefareshNo, OperDate, Varede DESC";

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = Query;
            // @GSaleFactorMasterID selects the order rows linked to the sale in
            // SalefactorOrderStock for the DELETE.
            cmd.Parameters.AddWithValue("@GSaleFactorMasterID", GSaleFactorMasterID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@Kind", Kind);
            // InvID is an int used only as the 0 / non-0 switch in the SQL; the inventories
            // themselves come from #Invs.
            cmd.Parameters.AddWithValue("@InvID", InvID);
            cmd.CommandTimeout = 300;

            IDataReader reader = cmd.ExecuteReader();

            List<VirtualSanadKalaModel> lst = new List<VirtualSanadKalaModel>();
            decimal VarSad = 0;

            Guid KalaId = new Guid();
            Guid InventoryId = new Guid();
            string SefareshNo = "";
            string RadyabiNo = "";

            while (reader.Read())
            {
                VirtualSanadKalaModel ent = new VirtualSanadKalaModel();
                ent.FaniNo = reader["FaniNo"].ToString();
                if (reader["GInvID"] != DBNull.Value)
                    ent.GInvID = new Guid(reader["GInvID"].ToString());
                ent.InvName = reader["InvName"].ToString();
                if (reader["GkalaID"] != DBNull.Value)
                    ent.GKalaID = new Guid(reader["GkalaID"].ToString());
                ent.KalaNo = reader["KalaNo"].ToString();
                ent.KalaName = reader["KalaName"].ToString();
                ent.Vahed1 = reader["Vahed1"].ToString();
                if (reader["MojodiCtrl"] != DBNull.Value) ent.MojodiCtrl = int.Parse(reader["MojodiCtrl"].ToString());
                if (reader["OperDate"] != DBNull.Value) ent.OperDate = reader["OperDate"].ToString();
                if (reader["Sadere"] != DBNull.Value) ent.Sadere = decimal.Parse(reader["Sadere"].ToString());
                if (reader["Varede"] != DBNull.Value) ent.Varede = decimal.Parse(reader["Varede"].ToString());
                ent.SefareshNo = reader["SefareshNo"].ToString().ToLower();
                ent.RadyabiNo = reader["RadyabiNo"].ToString().ToLower();

                // Same running total as in CheckVirtualMojoodi. The SQL sorts RadyabiNo before
                // SefareshNo here, but sorting on all four key parts keeps each group's rows
                // together in either order.
                if (ent.GKalaID == KalaId && ent.GInvID == InventoryId && ent.SefareshNo == SefareshNo && ent.RadyabiNo == RadyabiNo)
                    VarSad += ent.Remain;
                else
                {
                    KalaId = ent.GKalaID;
                    InventoryId = ent.GInvID;
                    SefareshNo = ent.SefareshNo;
                    RadyabiNo = ent.RadyabiNo;
                    VarSad = ent.Remain;
                }

                ent.SumRemain = VarSad;
                lst.Add(ent);
            }
            List<ErrorEntity> lstMojodi = new List<ErrorEntity>();
            // Header entry with the same role as in CheckVirtualMojoodi. It is added only to a
            // list that is empty when that list's first error arrives.
            ErrorEntity headEntity = new ErrorEntity();
            headEntity.ECode = "سفارش";
            headEntity.ECode1 = "ردیابی";
            headEntity.EName = "کد کالا";
            headEntity.EName1 = "نام کالا";
            headEntity.EDesc = "شرح";
            foreach (VirtualSanadKalaModel mo in lst)
            {
                if (mo.SumRemain < 0)
                {
                    ErrorEntity ent = new ErrorEntity();
                    ent.ECode = mo.SefareshNo;
                    ent.ECode1 = mo.RadyabiNo;
                    ent.EName = mo.KalaNo;
                    ent.EName1 = mo.KalaName;
                    ent.EDesc = mo.OperDate + " " + mo.InvName + " " + ((mo.SumRemain / 1.00000000000000000000m).ToString());
                    if (mo.MojodiCtrl == 1)
                    {
                        if (lstMojodi.Count == 0)
                            lstMojodi.Add(headEntity);
                        lstMojodi.Add(ent);
                    }
                    else
                    {
                        if (lstHoshdar.Count == 0)
                            lstHoshdar.Add(headEntity);
                        lstHoshdar.Add(ent);
                    }
                }
            }
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstMojodi;
        }

        /// <summary>
        /// Summary per OperKind for FinancialYear between FromDate and ToDate. PriceByBuy comes
        /// from View_SanadKala, and PriceBySale from SaleFactor, SaleReturnFactor and OrderKindCode
        /// 2 tblOrderStock totals. An empty GInvId means all inventories, and an empty
        /// SecondGKalaGroupIds means no group filter.
        /// </summary>
        public static List<KalaGardeshMainModel> SelectGardeshKala(int FinancialYear, Guid GInvId, string SecondGKalaGroupIds, string FromDate, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // WithSecondGKalaGroup is appended after every WHERE below, so the parameters
            // @SecondGroup0, @SecondGroup1, ... are added once and referenced in each query.
            string WithSecondGKalaGroup = "";
            // Only the empty string skips the filter; callers must pass "" rather than null, since
            // null goes on to Split inside AddGuidListParameters. A string with no Guid tokens
            // leaves the IN list empty.
            if (SecondGKalaGroupIds != "")
                WithSecondGKalaGroup = @"
AND GKalaID IN (SELECT GKalaID FROM SecondKalaGroupToKala AS Sk WHERE Sk.GSecondKalaGroupID IN (" + AddGuidListParameters(cmd, SecondGKalaGroupIds, "@SecondGroup") + "))";

            // The four temporary tables hold the period's View_SanadKala rows and the sale,
            // sale-return and order detail lines. Kinds 3, 11 and 12 appear twice, with PriceByBuy
            // from #SanadKala and PriceBySale from the sale tables. GROUP BY OperKind, OperName
            // merges each pair because the names are identical. Constant-zero rows make kinds 5,
            // 24, 9, 19, 29 and 30 appear even with no data. Kind 1 sums VaredePrice - SaderePrice
            // before FromDate.
            cmd.CommandText = @"SELECT * INTO #SanadKala FROM View_SanadKala WHERE OperDate BETWEEN @FromDate AND @ToDate AND FinancialYear = @FinancialYear AND (GInvID = @GInvId OR @GInvId IS NULL) " + WithSecondGKalaGroup + @"

SELECT Sfd.* INTO #SalesKala FROM SaleFactorMaster AS Sf INNER JOIN SaleFactorDetail AS Sfd ON Sf.GSaleFactorMasterID = Sfd.GSaleFactorMasterID
WHERE SaleFactorDate BETWEEN @FromDate AND @ToDate AND AccYear = @FinancialYear AND (Sfd.GInvID = @GInvId OR @GInvId IS NULL) " + WithSecondGKalaGroup + @"

SELECT Sfd.* INTO #RetSlKala FROM SaleReturnFactorMaster AS Sf INNER JOIN SaleReturnFactorDetail AS Sfd ON Sf.GSaleReturnFactorMasterID = Sfd.GSaleReturnFactorMasterID
WHERE SaleReturnFactorDate BETWEEN @FromDate AND @ToDate AND AccYear = @FinancialYear AND (Sf.GRecieptStockID IN (SELECT GReceiptStockID FROM tblReceiptStock WHERE GInvID = @GInvId) OR @GInvId IS NULL) " + WithSecondGKalaGroup + @"

SELECT Sfd.* INTO #OrderKala FROM tblOrderStock AS Sf INNER JOIN tblOrderStockItems AS Sfd ON Sf.GOrderStockID = Sfd.GOrderStockID
WHERE OrderStockDate BETWEEN @FromDate AND @ToDate AND FinancialYear = @FinancialYear AND OrderKindCode = 2 AND (Sfd.GInvID = @GInvId OR @GInvId IS NULL) " + WithSecondGKalaGroup + @"

SELECT OperKind, OperName, SUM(PriceByBuy) AS PriceByBuy, SUM(PriceBySale) AS PriceBySale
FROM (
	SELECT 1 AS OperKind, N'کالای اول دوره' AS OperName, SUM(VaredePrice - SaderePrice) AS PriceByBuy, 0 AS PriceBySale 
	FROM View_SanadKala 
	WHERE OperDate < @FromDate AND FinancialYear = @FinancialYear AND (GInvID = @GInvId OR @GInvId IS NULL) " + WithSecondGKalaGroup + @"
	UNION ALL
	SELECT 2 AS OperKind, N'خرید' AS OperName, SUM(VaredePrice) AS PriceByBuy, 0 AS PriceBySale 
	FROM #SanadKala
	WHERE OperKind = 133 AND OperKindCode IN (1, 8, 99)
	UNION ALL
	SELECT 3 AS OperKind, N'برگشت از فروش' AS OperName, SUM(VaredePrice) AS PriceByBuy, 0 AS PriceBySale  -- بهای تمام شده
	FROM #SanadKala
	WHERE OperKind = 133 AND OperKindCode = 6
	UNION ALL
	SELECT 4 AS OperKind, N'انتقال وارده' AS OperName, SUM(VaredePrice) AS PriceByBuy, 0 AS PriceBySale 
	FROM #SanadKala
	WHERE (OperKind = 133 AND OperKindCode NOT IN (1, 6, 8, 99)) OR OperKind <> 133
	UNION ALL
	SELECT 5 AS OperKind, N'هزینه های خرید کالا' AS OperName, 0 AS PriceByBuy, 0 AS PriceBySale 
	UNION ALL
	SELECT 11 AS OperKind, N'فروش' AS OperName, SUM(SaderePrice) AS PriceByBuy, 0 AS PriceBySale 
	FROM #SanadKala
	WHERE OperKind = 134 AND OperKindCode = 1
	UNION ALL
	SELECT 12 AS OperKind, N'برگشت از خرید' AS OperName, SUM(SaderePrice) AS PriceByBuy, 0 AS PriceBySale 
	FROM #SanadKala
	WHERE OperKind = 134 AND OperKindCode = 2
	UNION ALL
	SELECT 13 AS OperKind, N'انتقال صادره' AS OperName, SUM(SaderePrice) AS PriceByBuy, 0 AS PriceBySale 
	FROM #SanadKala
	WHERE (OperKind = 134 AND OperKindCode NOT IN (1, 2)) OR OperKind <> 134
	UNION ALL
	SELECT 3 AS OperKind, N'برگشت از فروش' AS OperName, 0 AS PriceByBuy, SUM(Quantity * UnitPrice) AS PriceBySale -- مبالغ عملیات
	FROM #RetSlKala
	UNION ALL
	SELECT 11 AS OperKind, N'فروش' AS OperName, 0 AS PriceByBuy, SUM(Quantity * UnitPrice) AS PriceBySale 
	FROM #SalesKala
	UNION ALL
	SELECT 12 AS OperKind, N'برگشت از خرید' AS OperName, 0 AS PriceByBuy, SUM(Quantityv1 * UnitPrice) AS PriceBySale 
	FROM #OrderKala
    UNION ALL
	SELECT 24 AS OperKind, N'ضایعات یا مصرف کالا' AS OperName, 0 AS PriceByBuy, 0 AS PriceBySale
    UNION ALL
	SELECT 9 AS OperKind, N'' AS OperName, 0 AS PriceByBuy, 0 AS PriceBySale
    UNION ALL
	SELECT 19 AS OperKind, N'' AS OperName, 0 AS PriceByBuy, 0 AS PriceBySale
    UNION ALL
	SELECT 29 AS OperKind, N'' AS OperName, 0 AS PriceByBuy, 0 AS PriceBySale
    UNION ALL
	SELECT 30 AS OperKind, N'' AS OperName, 0 AS PriceByBuy, 0 AS PriceBySale) AS Oprate
GROUP BY OperKind, OperName
ORDER BY OperKind

DROP TABLE #SanadKala 
DROP TABLE #SalesKala 
DROP TABLE #RetSlKala 
DROP TABLE #OrderKala";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // Guid.Empty is sent as NULL, so every "@GInvId IS NULL" test in the SQL is true and
            // the inventory filter is dropped.
            if (GInvId == Guid.Empty)
                cmd.Parameters.AddWithValue("@GInvId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvId", GInvId);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);

            IDataReader reader = cmd.ExecuteReader();
            List<KalaGardeshMainModel> lstData = new List<KalaGardeshMainModel>();
            while (reader.Read())
            {
                KalaGardeshMainModel data = new KalaGardeshMainModel();
                if (reader["PriceByBuy"] != DBNull.Value) data.PriceByBuy = decimal.Parse(reader["PriceByBuy"].ToString());
                if (reader["PriceBySale"] != DBNull.Value) data.PriceBySale = decimal.Parse(reader["PriceBySale"].ToString());
                if (reader["OperKind"] != DBNull.Value) data.OperKind = int.Parse(reader["OperKind"].ToString());
                data.OperName = reader["OperName"].ToString();

                // For kind 3, RemainPrice is PriceByBuy minus PriceBySale. For kinds 11 and 12 it
                // is PriceBySale minus PriceByBuy; for example, PriceByBuy 800 and PriceBySale
                // 1000 give 200. Other kinds keep the default RemainPrice.
                if (data.OperKind == 3) data.RemainPrice = data.PriceByBuy - data.PriceBySale;
                if (data.OperKind == 11 || data.OperKind == 12) data.RemainPrice = data.PriceBySale - data.PriceByBuy;
                lstData.Add(data);
            }
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstData;
        }

        /// <summary>
        /// Detail rows behind one OperKind of SelectGardeshKala, built from the same four temporary
        /// tables and filters. Only OperKind 1, 2, 3, 4, 11, 12 and 13 have a branch; any other
        /// value runs no SELECT, and the result is an empty list.
        /// </summary>
        public static List<KalaGardeshDetailModel> SelectGardeshKalaDetail(int FinancialYear, int OperKind, Guid GInvId, string SecondGKalaGroupIds, string FromDate, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The filter here qualifies the column as Sfd.GKalaID, so every query it is appended
            // to aliases its detail source as Sfd.
            string WithSecondGKalaGroup = "";
            if (SecondGKalaGroupIds != "")
                WithSecondGKalaGroup = @"
        AND Sfd.GKalaID IN (SELECT GKalaID FROM SecondKalaGroupToKala AS Sk WHERE Sk.GSecondKalaGroupID IN (" + AddGuidListParameters(cmd, SecondGKalaGroupIds, "@SecondGroup") + "))";

            // Kinds 3, 11 and 12 put the #SanadKala rows and the matching sale-table rows in one
            // derived table and group by kala, OperDate and GOperID. A PriceByBuy row and a
            // PriceBySale row therefore share an output row only when both have the same OperDate
            // and GOperID. Kind 1 sums per kala over rows before FromDate and returns an empty
            // OperDate. Kinds 2, 4 and 13 return one row per #SanadKala row without grouping.
            cmd.CommandText = @"SELECT * INTO #SanadKala FROM View_SanadKala AS Sfd WHERE OperDate BETWEEN @FromDate AND @ToDate AND FinancialYear = @FinancialYear AND (Sfd.GInvID = @GInvId OR @GInvId IS NULL) " + WithSecondGKalaGroup + @"

SELECT Sfd.*, SaleFactorDate INTO #SalesKala FROM SaleFactorMaster AS Sf INNER JOIN SaleFactorDetail AS Sfd ON Sf.GSaleFactorMasterID = Sfd.GSaleFactorMasterID
WHERE SaleFactorDate BETWEEN @FromDate AND @ToDate AND AccYear = @FinancialYear AND (Sfd.GInvID = @GInvId OR @GInvId IS NULL) " + WithSecondGKalaGroup + @"

SELECT Sfd.*, SaleReturnFactorDate INTO #RetSlKala FROM SaleReturnFactorMaster AS Sf INNER JOIN SaleReturnFactorDetail AS Sfd ON Sf.GSaleReturnFactorMasterID = Sfd.GSaleReturnFactorMasterID
WHERE SaleReturnFactorDate BETWEEN @FromDate AND @ToDate AND AccYear = @FinancialYear AND (Sf.GRecieptStockID IN (SELECT GReceiptStockID FROM tblReceiptStock WHERE GInvID = @GInvId) OR @GInvId IS NULL) " + WithSecondGKalaGroup + @"

SELECT Sfd.*, Sf.OrderStockDate INTO #OrderKala FROM tblOrderStock AS Sf INNER JOIN tblOrderStockItems AS Sfd ON Sf.GOrderStockID = Sfd.GOrderStockID
WHERE OrderStockDate BETWEEN @FromDate AND @ToDate AND FinancialYear = @FinancialYear AND OrderKindCode = 2 AND (Sfd.GInvID = @GInvId OR @GInvId IS NULL) " + WithSecondGKalaGroup + @"

IF @OperKind = 1
BEGIN
	SELECT tblKala.GKalaId, KalaNo, KalaName, Vahed1, FaniNo, '' AS OperDate, SUM(VaredePrice - SaderePrice) AS PriceByBuy, 0 AS PriceBySale 
	FROM View_SanadKala AS Sfd INNER JOIN tblKala ON Sfd.GKalaId = tblKala.GKalaId
	WHERE OperDate < @FromDate AND FinancialYear = @FinancialYear AND (Sfd.GInvID = @GInvId OR @GInvId IS NULL) " + WithSecondGKalaGroup + @"
	GROUP BY tblKala.GKalaId, KalaNo, KalaName, Vahed1, FaniNo
END
ELSE IF @OperKind = 2
BEGIN
	SELECT tblKala.GKalaId, KalaNo, KalaName, Vahed1, FaniNo, OperDate, VaredePrice AS PriceByBuy, 0 AS PriceBySale 
	FROM #SanadKala INNER JOIN tblKala ON #SanadKala.GKalaId = tblKala.GKalaId
	WHERE OperKind = 133 AND OperKindCode IN (1, 8, 99)
END
ELSE IF @OperKind = 3
BEGIN
	SELECT GKalaId, KalaNo, KalaName, Vahed1, FaniNo, OperDate, SUM(PriceByBuy) AS PriceByBuy, SUM(PriceBySale) AS PriceBySale, GOperID
	FROM (
		SELECT tblKala.GKalaId, KalaNo, KalaName, Vahed1, FaniNo, OperDate, VaredePrice AS PriceByBuy, 0 AS PriceBySale, GOperID
		FROM #SanadKala INNER JOIN tblKala ON #SanadKala.GKalaId = tblKala.GKalaId
		WHERE OperKind = 133 AND OperKindCode = 6
		UNION ALL
		SELECT tblKala.GKalaId, KalaNo, KalaName, Vahed1, FaniNo, SaleReturnFactorDate, 0 AS PriceByBuy, Quantity * UnitPrice AS PriceBySale, GSaleReturnFactorMasterID AS GOperID
		FROM #RetSlKala INNER JOIN tblKala ON #RetSlKala.GKalaId = tblKala.GKalaId
		) AS SaleReturn
	GROUP BY GKalaId, KalaNo, KalaName, Vahed1, FaniNo, OperDate, GOperID
END
ELSE IF @OperKind = 4
BEGIN
	SELECT tblKala.GKalaId, KalaNo, KalaName, Vahed1, FaniNo, OperDate, VaredePrice AS PriceByBuy, 0 AS PriceBySale 
	FROM #SanadKala INNER JOIN tblKala ON #SanadKala.GKalaId = tblKala.GKalaId
	WHERE (OperKind = 133 AND OperKindCode NOT IN (1, 6, 8, 99)) OR OperKind <> 133
END
ELSE IF @OperKind = 11
BEGIN
	SELECT GKalaId, KalaNo, KalaName, Vahed1, FaniNo, OperDate, SUM(PriceByBuy) AS PriceByBuy, SUM(PriceBySale) AS PriceBySale, GOperID
	FROM (
		SELECT tblKala.GKalaId, KalaNo, KalaName, Vahed1, FaniNo, OperDate, SaderePrice AS PriceByBuy, 0 AS PriceBySale, GOperID
		FROM #SanadKala INNER JOIN tblKala ON #SanadKala.GKalaId = tblKala.GKalaId
		WHERE OperKind = 134 AND OperKindCode = 1
		UNION ALL
		SELECT tblKala.GKalaId, tblKala.KalaNo, KalaName, Vahed1, FaniNo, SaleFactorDate, 0 AS PriceByBuy, Quantity * UnitPrice AS PriceBySale, GSaleFactorMasterID AS GOperID
		FROM #SalesKala INNER JOIN tblKala ON #SalesKala.GKalaId = tblKala.GKalaId
		) AS SaleFact
	GROUP BY GKalaId, KalaNo, KalaName, Vahed1, FaniNo, OperDate, GOperID
END
ELSE IF @OperKind = 12
BEGIN
	SELECT GKalaId, KalaNo, KalaName, Vahed1, FaniNo, OperDate, SUM(PriceByBuy) AS PriceByBuy, SUM(PriceBySale) AS PriceBySale, GOperID
	FROM (
		SELECT tblKala.GKalaId, KalaNo, KalaName, Vahed1, FaniNo, OperDate, SaderePrice AS PriceByBuy, 0 AS PriceBySale, GOperID
		FROM #SanadKala INNER JOIN tblKala ON #SanadKala.GKalaId = tblKala.GKalaId
		WHERE OperKind = 134 AND OperKindCode = 2
		UNION ALL
		SELECT tblKala.GKalaId, KalaNo, KalaName, Vahed1, FaniNo, OrderStockDate, 0 AS PriceByBuy, Quantityv1 * UnitPrice AS PriceBySale, GOrderStockID AS GOperID
		FROM #OrderKala INNER JOIN tblKala ON #OrderKala.GKalaId = tblKala.GKalaId
		) AS SaleFact
	GROUP BY GKalaId, KalaNo, KalaName, Vahed1, FaniNo, OperDate, GOperID
END
ELSE IF @OperKind = 13
BEGIN
	SELECT tblKala.GKalaId, KalaNo, KalaName, Vahed1, FaniNo, OperDate, SaderePrice AS PriceByBuy, 0 AS PriceBySale 
	FROM #SanadKala INNER JOIN tblKala ON #SanadKala.GKalaId = tblKala.GKalaId
	WHERE (OperKind = 134 AND OperKindCode NOT IN (1, 2)) OR OperKind <> 134
END


DROP TABLE #SanadKala 
DROP TABLE #SalesKala 
DROP TABLE #RetSlKala 
DROP TABLE #OrderKala";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@OperKind", OperKind);
            // As in SelectGardeshKala, Guid.Empty becomes NULL to drop the inventory filter.
            if (GInvId == Guid.Empty)
                cmd.Parameters.AddWithValue("@GInvId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvId", GInvId);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);

            IDataReader reader = cmd.ExecuteReader();
            List<KalaGardeshDetailModel> lstData = new List<KalaGardeshDetailModel>();
            while (reader.Read())
            {
                KalaGardeshDetailModel data = new KalaGardeshDetailModel();
                // GKalaId, PriceByBuy and PriceBySale are parsed without a DBNull check, so every
                // branch must return them non-null.
                data.GKalaId = new Guid(reader["GKalaId"].ToString());
                data.KalaNo = reader["KalaNo"].ToString();
                data.KalaName = reader["KalaName"].ToString();
                data.Vahed = reader["vahed1"].ToString();
                data.FaniNo = reader["FaniNo"].ToString();
                data.OperDate = reader["OperDate"].ToString();
                data.PriceByBuy = decimal.Parse(reader["PriceByBuy"].ToString());
                data.PriceBySale = decimal.Parse(reader["PriceBySale"].ToString());
                // Uses the requested OperKind, since detail rows carry no OperKind column. The
                // RemainPrice rules match SelectGardeshKala.
                if (OperKind == 3) data.RemainPrice = data.PriceByBuy - data.PriceBySale;
                if (OperKind == 11 || OperKind == 12) data.RemainPrice = data.PriceBySale - data.PriceByBuy;
                lstData.Add(data);
            }
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstData;
        }
    }
}
