/*
 * Maps inventory records between SQL Server and InvModel objects. Most reads come from the
 * View_Inv view or from stored procedures, and their rows pass through one shared row mapper.
 * Writes send each model field as a parameter and turn Guid.Empty references into database NULL.
 * Most methods follow one sequence: get a command from the connection manager using the optional
 * connection, transaction and database name, execute it, close any reader, then hand the
 * connection and transaction to CloseConnection. Per-user access lives in the InvUser link table:
 * Insert links a new inventory to every user in TUA_User, and the GuCode overloads filter through
 * that table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Every member is static and the class has no fields, so nothing is shared between calls. A
    /// caller who wants several calls in one transaction passes the same sqlcon and sqlTran to
    /// each.
    /// </summary>
    public sealed class InvDAL
    {
        #region private methodes
        /// <summary>
        /// Builds one InvModel from the reader's current row, so the caller must already have
        /// called Read and got true. Every column named below must be in the result set. Any view
        /// or procedure that feeds this mapper therefore has to return the full View_Inv column
        /// list, including the Kasr, Tafzil5/6 and customer columns.
        /// </summary>
        private static InvModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var inventory = new InvModel();
            // Text columns are copied with ToString, so a NULL text column becomes an empty
            // string, never a null reference.
            inventory.InvCode = iDataReader["InvCode"].ToString();
            inventory.InvName = iDataReader["InvName"].ToString();
            // Guid columns are guarded against DBNull because the Guid constructor cannot parse a
            // NULL value's text. When the column is NULL, the property keeps whatever a new
            // InvModel starts with.
            if (iDataReader["GInvID"] != DBNull.Value) inventory.GInvID = new Guid(iDataReader["GInvID"].ToString());
            inventory.InvGroupCode = iDataReader["InvGroupCode"].ToString();
            inventory.InvGroupName = iDataReader["InvGroupName"].ToString();
            if (iDataReader["GInvGroupID"] != DBNull.Value) inventory.GInvGroupID = new Guid(iDataReader["GInvGroupID"].ToString());

            // The same NULL guard covers the account and detail references. These are the columns
            // that the write methods set to DBNull when the model holds Guid.Empty, so NULL
            // round-trips to an unset property and back.
            if (iDataReader["GCompanyID"] != DBNull.Value) inventory.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GAccID"] != DBNull.Value) inventory.GAccID = new Guid(iDataReader["GAccID"].ToString());
            inventory.AccCode = iDataReader["AccCode"].ToString();
            inventory.AccName = iDataReader["AccName"].ToString();
            if (iDataReader["GTafzilID"] != DBNull.Value) inventory.GTafzilID = new Guid(iDataReader["GTafzilID"].ToString());
            inventory.TafzilCode = iDataReader["TafzilCode"].ToString();
            inventory.TafzilName = iDataReader["TafzilName"].ToString();

            if (iDataReader["GTafzilID5"] != DBNull.Value) inventory.GTafzilID5 = new Guid(iDataReader["GTafzilID5"].ToString());
            inventory.TafzilCode5 = iDataReader["TafzilCode5"].ToString();
            inventory.TafzilName5 = iDataReader["TafzilName5"].ToString();

            if (iDataReader["GTafzilID6"] != DBNull.Value) inventory.GTafzilID6 = new Guid(iDataReader["GTafzilID6"].ToString());
            inventory.TafzilCode6 = iDataReader["TafzilCode6"].ToString();
            inventory.TafzilName6 = iDataReader["TafzilName6"].ToString();

            // The Kasr columns mirror the main account and detail set one for one, with the same
            // NULL handling.
            if (iDataReader["GKasrAccID"] != DBNull.Value) inventory.GKasrAccID = new Guid(iDataReader["GKasrAccID"].ToString());
            inventory.KasrAccCode = iDataReader["KasrAccCode"].ToString();
            inventory.KasrAccName = iDataReader["KasrAccName"].ToString();
            if (iDataReader["GKasrTafzilID"] != DBNull.Value) inventory.GKasrTafzilID = new Guid(iDataReader["GKasrTafzilID"].ToString());
            inventory.KasrTafzilCode = iDataReader["KasrTafzilCode"].ToString();
            inventory.KasrTafzilName = iDataReader["KasrTafzilName"].ToString();

            if (iDataReader["GKasrTafzilID5"] != DBNull.Value) inventory.GKasrTafzilID5 = new Guid(iDataReader["GKasrTafzilID5"].ToString());
            inventory.KasrTafzilCode5 = iDataReader["KasrTafzilCode5"].ToString();
            inventory.KasrTafzilName5 = iDataReader["KasrTafzilName5"].ToString();

            if (iDataReader["GKasrTafzilID6"] != DBNull.Value) inventory.GKasrTafzilID6 = new Guid(iDataReader["GKasrTafzilID6"].ToString());
            inventory.KasrTafzilCode6 = iDataReader["KasrTafzilCode6"].ToString();
            inventory.KasrTafzilName6 = iDataReader["KasrTafzilName6"].ToString();

            // bool.Parse accepts the "True"/"False" text a bit column yields, but there is no NULL
            // guard here. A NULL NoCalc or HavePeymankar produces text that does not parse and
            // throws FormatException, so both columns must be non-null.
            inventory.NoCalc = bool.Parse(iDataReader["NoCalc"].ToString());
            inventory.HavePeymankar = bool.Parse(iDataReader["HavePeymankar"].ToString());

            if (iDataReader["GCustomerID"] != DBNull.Value) inventory.GCustomerID = new Guid(iDataReader["GCustomerID"].ToString());
            inventory.CustNo = iDataReader["CustNo"].ToString();
            inventory.CustName = iDataReader["CustName"].ToString();

            return inventory;
        }
        #endregion

        #region Public Methodes
        /// <summary>
        /// Creates an inventory through usp_tblInvInsert and returns the Guid the procedure
        /// reports. It then links that inventory to every user in TUA_User, so each user can find
        /// it through the GuCode-filtered queries. Both statements run on the same command, so they
        /// share the connection and any transaction passed in.
        /// </summary>
        public static Guid Insert(InvModel Inv, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_tblInvInsert";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@InvCode", Inv.InvCode);
            command.Parameters.AddWithValue("@InvName", Inv.InvName);
            // Each optional reference follows one rule: Guid.Empty means "not set" and is sent as
            // DBNull, so the column is stored as NULL.
            if (Inv.GCompanyID == System.Guid.Empty)
                command.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GCompanyID", Inv.GCompanyID);
            if (Inv.GAccID == System.Guid.Empty)
                command.Parameters.AddWithValue("@GAccID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GAccID", Inv.GAccID);
            if (Inv.GTafzilID == System.Guid.Empty)
                command.Parameters.AddWithValue("@GTafzilID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzilID", Inv.GTafzilID);
            if (Inv.GTafzilID5 == System.Guid.Empty)
                command.Parameters.AddWithValue("@GTafzilID5", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzilID5", Inv.GTafzilID5);
            if (Inv.GTafzilID6 == System.Guid.Empty)
                command.Parameters.AddWithValue("@GTafzilID6", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzilID6", Inv.GTafzilID6);
            if (Inv.GKasrAccID == System.Guid.Empty)
                command.Parameters.AddWithValue("@GKasrAccID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GKasrAccID", Inv.GKasrAccID);
            if (Inv.GKasrTafzilID == System.Guid.Empty)
                command.Parameters.AddWithValue("@GKasrTafzilID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GKasrTafzilID", Inv.GKasrTafzilID);
            if (Inv.GKasrTafzilID5 == System.Guid.Empty)
                command.Parameters.AddWithValue("@GKasrTafzilID5", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GKasrTafzilID5", Inv.GKasrTafzilID5);
            if (Inv.GKasrTafzilID6 == System.Guid.Empty)
                command.Parameters.AddWithValue("@GKasrTafzilID6", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GKasrTafzilID6", Inv.GKasrTafzilID6);
            if (Inv.GInvGroupID == System.Guid.Empty)
                command.Parameters.AddWithValue("@GInvGroupID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GInvGroupID", Inv.GInvGroupID);
            // The two flags always carry a value and are passed as they are, with no NULL mapping.
            command.Parameters.AddWithValue("@NoCalc", Inv.NoCalc);
            command.Parameters.AddWithValue("@HavePeymankar", Inv.HavePeymankar);
            if (Inv.GCustomerID == Guid.Empty)
                command.Parameters.AddWithValue("@GCustomerID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GCustomerID", Inv.GCustomerID);

            // ExecuteScalar returns the first column of the first row the procedure selects. That
            // value is turned into text and parsed, so the procedure must select the new Guid. A
            // missing or non-Guid result throws here, before any user links are written.
            Guid _gInvID = new Guid(Convert.ToString(command.ExecuteScalar()));

            //'''' User Kala Insert
            string _cmdText = @"INSERT INTO InvUser (GInvID, GuCode) SELECT @GInvID AS GInvID, GuCode FROM dbo.TUA_User ";
            // The same command object is reused for a second statement. Switching to Text and
            // clearing the parameters drops the fifteen procedure parameters, so only @GInvID is
            // bound to this INSERT.
            command.CommandText = _cmdText;
            command.CommandType = CommandType.Text;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@GInvID", _gInvID);

            // Inserts one InvUser row for each row in TUA_User. If that table is empty, nothing is
            // linked, and the inventory never appears in the GuCode overloads of SelectAll or
            // SelectByInvCode.
            command.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return _gInvID;
        }


        /// <summary>
        /// Fetches one inventory by Guid via usp_tblInvSelect. It returns null when no row comes
        /// back, and maps only the first row if the procedure returns several.
        /// </summary>
        public static InvModel Select(Guid gInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_tblInvSelect";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@GInvID", gInvID);

            var iDataReader = command.ExecuteReader();
            InvModel Inv = null;
            if (iDataReader.Read())
            {
                Inv = ConvertDataRowToObject(iDataReader);
            }
            // The reader is closed before the connection is handed back. An open reader blocks
            // other commands on the same connection unless MARS is enabled, which matters when a
            // caller reuses sqlcon.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return Inv;
        }


        /// <summary>
        /// Lists inventories. With the default GuCode (new Guid(), equal to Guid.Empty) it runs
        /// usp_tblInvSelectAll; any other GuCode limits the list to inventories linked to that user
        /// in InvUser. For example, SelectAllBalance passes only named connection arguments, which
        /// selects this overload and its procedure branch.
        /// </summary>
        public static List<InvModel> SelectAll(Guid GuCode = new Guid(),
                                                SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // new Guid() equals Guid.Empty, so this branch is the "no user filter" case.
            if (GuCode == new Guid())
            {
                command.CommandText = "usp_tblInvSelectAll";
                command.CommandType = CommandType.StoredProcedure;
            }
            else
            {
                // DISTINCT drops duplicate inventory rows that the InvUser join would produce if
                // one inventory had several link rows for the same user. Results are ordered by
                // InvCode.
                string _cmdText = @"SELECT DISTINCT inv.*
FROM   dbo.View_Inv AS inv INNER JOIN dbo.InvUser ON inv.GInvID = dbo.InvUser.GInvID
WHERE  dbo.InvUser.GuCode = @GuCode
ORDER BY inv.InvCode";
                // This branch sets no command type. It relies on what the connection manager
                // leaves on the command, and for raw SQL that has to be Text.
                command.CommandText = _cmdText;
                command.Parameters.AddWithValue("@GuCode", GuCode);
            }

            var list = new List<InvModel>();

            var iDataReader = command.ExecuteReader();

            while (iDataReader.Read())
            {
                list.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return list;
        }


        /// <summary>
        /// Applies the same user filter as the previous overload and also keeps only inventories
        /// whose GCustomerID equals GPeymankarID. This overload has no unfiltered branch. Rows with
        /// a NULL GCustomerID never match, because equality with NULL is not true in SQL.
        /// </summary>
        public static List<InvModel> SelectAll(Guid GuCode, Guid GPeymankarID,
                                                SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            string _cmdText = @"SELECT DISTINCT inv.*
                    FROM   dbo.View_Inv AS inv INNER JOIN dbo.InvUser ON inv.GInvID = dbo.InvUser.GInvID
                    WHERE  dbo.InvUser.GuCode = @GuCode AND GCustomerID = @GCustomerID
                    ORDER BY inv.InvCode";
            command.CommandText = _cmdText;
            // Both ids are sent as given, without the Guid.Empty-to-NULL mapping that the write
            // methods use.
            command.Parameters.AddWithValue("@GuCode", GuCode);
            command.Parameters.AddWithValue("@GCustomerID", GPeymankarID);
            var list = new List<InvModel>();

            var iDataReader = command.ExecuteReader();

            while (iDataReader.Read())
            {
                list.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return list;
        }

        /// <summary>
        /// Returns inventories whose GInvID appears in SyncLastUpdate with a LastUpdatedDate at or
        /// after the given value. The value is sent as a string, so how it compares depends on the
        /// type of that column. There is no ORDER BY, so rows come back in whatever order the
        /// server returns them.
        /// </summary>
        public static List<InvModel> SelectAll(string LastUpdatedDate,
                                        SqlConnection sqlcon = null,
                                        SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            string _cmdText = "SELECT * FROM dbo.View_Inv AS inv " +
                               "WHERE GInvID IN (SELECT GOperId FROM SyncLastUpdate WHERE LastUpdatedDate >= @LastUpdatedDate)";
            command.CommandText = _cmdText;
            command.Parameters.AddWithValue("@LastUpdatedDate", LastUpdatedDate);

            var iDataReader = command.ExecuteReader();

            var _list = new List<InvModel>();

            while (iDataReader.Read())
            {
                _list.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

            return _list;
        }

        public static void Update(InvModel Inv, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
                                    string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_tblInvUpdate";
            command.CommandType = CommandType.StoredProcedure;
            // Unlike the reference columns below, the id is sent as its value even when it is
            // Guid.Empty; it is never mapped to NULL.
            command.Parameters.AddWithValue("@GInvID", Inv.GInvID);
            command.Parameters.AddWithValue("@InvCode", Inv.InvCode);
            command.Parameters.AddWithValue("@InvName", Inv.InvName);
            if (Inv.GCompanyID == System.Guid.Empty)
                command.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GCompanyID", Inv.GCompanyID);
            if (Inv.GAccID == System.Guid.Empty)
                command.Parameters.AddWithValue("@GAccID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GAccID", Inv.GAccID);
            if (Inv.GTafzilID == System.Guid.Empty)
                command.Parameters.AddWithValue("@GTafzilID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzilID", Inv.GTafzilID);
            if (Inv.GTafzilID5 == System.Guid.Empty)
                command.Parameters.AddWithValue("@GTafzilID5", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzilID5", Inv.GTafzilID5);
            if (Inv.GTafzilID6 == System.Guid.Empty)
                command.Parameters.AddWithValue("@GTafzilID6", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzilID6", Inv.GTafzilID6);
            if (Inv.GKasrAccID == System.Guid.Empty)
                command.Parameters.AddWithValue("@GKasrAccID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GKasrAccID", Inv.GKasrAccID);
            if (Inv.GKasrTafzilID == System.Guid.Empty)
                command.Parameters.AddWithValue("@GKasrTafzilID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GKasrTafzilID", Inv.GKasrTafzilID);
            if (Inv.GKasrTafzilID5 == System.Guid.Empty)
                command.Parameters.AddWithValue("@GKasrTafzilID5", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GKasrTafzilID5", Inv.GKasrTafzilID5);
            if (Inv.GKasrTafzilID6 == System.Guid.Empty)
                command.Parameters.AddWithValue("@GKasrTafzilID6", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GKasrTafzilID6", Inv.GKasrTafzilID6);
            if (Inv.GInvGroupID == System.Guid.Empty)
                command.Parameters.AddWithValue("@GInvGroupID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GInvGroupID", Inv.GInvGroupID);
            command.Parameters.AddWithValue("@NoCalc", Inv.NoCalc);
            command.Parameters.AddWithValue("@HavePeymankar", Inv.HavePeymankar);
            if (Inv.GCustomerID == Guid.Empty)
                command.Parameters.AddWithValue("@GCustomerID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GCustomerID", Inv.GCustomerID);

            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes one inventory by id via usp_tblInvDelete. Guid.Empty is sent as NULL, so the
        /// procedure decides what that case does. This method does not touch the InvUser links.
        /// </summary>
        public static void Delete(Guid gInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
                                    string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_tblInvDelete";
            command.CommandType = CommandType.StoredProcedure;
            // The same empty-to-NULL rule as the write methods, applied here to the key itself.
            if (gInvID == Guid.Empty)
                command.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GInvID", gInvID);

            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Projects the unfiltered inventory list into InvBalancModel items, one for each
        /// inventory. Only the identity, name, account, Kasr and detail fields are copied. Group,
        /// company, customer and the two flags are not carried over.
        /// </summary>
        public static List<InvBalancModel> SelectAllBalance(SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
                                                            string DatabaseName = "")
        {
            var list = new List<InvBalancModel>();
            // Named arguments leave GuCode at its default, so overload resolution picks the first
            // SelectAll and its usp_tblInvSelectAll branch. Passing a Guid positionally here would
            // switch to the user-filtered query.
            var InvList = SelectAll(sqlcon: sqlcon, sqlTran: sqlTran, DatabaseName: DatabaseName);
            foreach (var I in InvList)
            {
                var Inv = new InvBalancModel();
                Inv.AccCode = I.AccCode;
                Inv.GAccID = I.GAccID;
                Inv.AccName = I.AccName;
                Inv.InvCode = I.InvCode;
                Inv.InvID = I.InvID;
                Inv.GInvID = I.GInvID;
                Inv.InvName = I.InvName;
                Inv.KasrAccCode = I.KasrAccCode;
                Inv.GKasrAccID = I.GKasrAccID;
                Inv.KasrAccName = I.KasrAccName;
                Inv.KasrTafzilCode = I.KasrTafzilCode;
                Inv.KasrTafzilCode5 = I.KasrTafzilCode5;
                Inv.KasrTafzilCode6 = I.KasrTafzilCode6;
                Inv.KasrTafzilName = I.KasrTafzilName;
                Inv.KasrTafzilName5 = I.KasrTafzilName5;
                Inv.KasrTafzilName6 = I.KasrTafzilName6;
                Inv.TafzilCode = I.TafzilCode;
                Inv.TafzilCode5 = I.TafzilCode5;
                Inv.TafzilCode6 = I.TafzilCode6;
                Inv.GTafzilID = I.GTafzilID;
                Inv.GTafzilID5 = I.GTafzilID5;
                Inv.GTafzilID6 = I.GTafzilID6;
                Inv.TafzilName = I.TafzilName;
                Inv.TafzilName5 = I.TafzilName5;
                Inv.TafzilName6 = I.TafzilName6;
                list.Add(Inv);
            }
            return list;
        }

        /// <summary>
        /// Looks up an inventory by code in View_Inv with no user filter. It returns null when the
        /// code is absent. If several rows share the code, only the first one returned is mapped,
        /// and with no ORDER BY that row is not fixed.
        /// </summary>
        public static InvModel SelectByInvCode(string InvCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
                                            string DatabaseName = "")
        {
            string _cmdText = "SELECT * FROM View_Inv WHERE InvCode = @InvCode";
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = _cmdText;
            command.Parameters.AddWithValue("@InvCode", InvCode);
            var iDataReader = command.ExecuteReader();
            InvModel _Inv = null;
            if (iDataReader.Read())
            {
                _Inv = ConvertDataRowToObject(iDataReader);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return _Inv;
        }

        /// <summary>
        /// Does the same code lookup, but only among inventories linked to GuCode in InvUser. An
        /// inventory that exists but is not linked to that user yields null.
        /// </summary>
        public static InvModel SelectByInvCode(string InvCode, Guid GuCode,
                                            SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
                                            string DatabaseName = "")
        {
            string _cmdText = @"SELECT DISTINCT Inv.*
FROM  dbo.View_Inv AS Inv INNER JOIN dbo.InvUser ON Inv.GInvID = dbo.InvUser.GInvID
WHERE InvCode = @InvCode AND dbo.InvUser.GuCode = @GuCode";
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = _cmdText;
            command.Parameters.AddWithValue("@InvCode", InvCode);
            command.Parameters.AddWithValue("@GuCode", GuCode);
            var iDataReader = command.ExecuteReader();
            InvModel _Inv = null;
            if (iDataReader.Read())
            {
                _Inv = ConvertDataRowToObject(iDataReader);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return _Inv;
        }
        #endregion

        #region SanaInv SubDetails
        /// <summary>
        /// Calls usp_tblInvSelectByGTafzilID and keeps only the first row, sending Guid.Empty as
        /// NULL. SelectByGTafzilID calls the same procedure and keeps every row, so the two differ
        /// only in how many results they return.
        /// </summary>
        public static InvModel SelectByGSubDetailID(Guid gSubDetailID, SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_tblInvSelectByGTafzilID";
            command.CommandType = CommandType.StoredProcedure;

            if (gSubDetailID == Guid.Empty)
                command.Parameters.AddWithValue("@GTafzilID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzilID", gSubDetailID);

            InvModel inventory = null;
            var iDataReader = command.ExecuteReader();
            if (iDataReader.Read())
            {
                inventory = ConvertDataRowToObject(iDataReader);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return inventory;
        }

        /// <summary>
        /// List form of the same lookup: every row from usp_tblInvSelectByGTafzilID is mapped, and
        /// an empty list means no match.
        /// </summary>
        public static List<InvModel> SelectByGTafzilID(Guid gTafzilID, SqlConnection sqlcon = null,
                                                       SqlTransaction sqlTran = null,
                                                       string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_tblInvSelectByGTafzilID";
            command.CommandType = CommandType.StoredProcedure;

            if (gTafzilID == Guid.Empty)
                command.Parameters.AddWithValue("@GTafzilID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzilID", gTafzilID);

            var list = new List<InvModel>();
            var iDataReader = command.ExecuteReader();

            while (iDataReader.Read())
            {
                list.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return list;
        }
        #endregion

        #region Update and Insert
        /// <summary>
        /// Sends the full model, including GInvID, to usp_tblInvInsertUpdate and returns the Guid
        /// the procedure selects back. Unlike Insert, it writes no InvUser links, so a row it
        /// creates is not linked to any user by this method.
        /// </summary>
        public static Guid InsertUpdate(InvModel Inv, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
                                        string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_tblInvInsertUpdate";
            command.CommandType = CommandType.StoredProcedure;
            // The id is sent as is, even when empty; the procedure decides whether that value
            // means a new row.
            command.Parameters.AddWithValue("@GInvID", Inv.GInvID);
            command.Parameters.AddWithValue("@InvCode", Inv.InvCode);
            command.Parameters.AddWithValue("@InvName", Inv.InvName);
            if (Inv.GCompanyID == Guid.Empty)
                command.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GCompanyID", Inv.GCompanyID);
            if (Inv.GAccID == Guid.Empty)
                command.Parameters.AddWithValue("@GAccID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GAccID", Inv.GAccID);
            if (Inv.GTafzilID == Guid.Empty)
                command.Parameters.AddWithValue("@GTafzilID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzilID", Inv.GTafzilID);
            if (Inv.GTafzilID5 == Guid.Empty)
                command.Parameters.AddWithValue("@GTafzilID5", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzilID5", Inv.GTafzilID5);
            if (Inv.GTafzilID6 == Guid.Empty)
                command.Parameters.AddWithValue("@GTafzilID6", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzilID6", Inv.GTafzilID6);
            if (Inv.GKasrAccID == Guid.Empty)
                command.Parameters.AddWithValue("@GKasrAccID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GKasrAccID", Inv.GKasrAccID);
            if (Inv.GKasrTafzilID == Guid.Empty)
                command.Parameters.AddWithValue("@GKasrTafzilID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GKasrTafzilID", Inv.GKasrTafzilID);
            if (Inv.GKasrTafzilID5 == Guid.Empty)
                command.Parameters.AddWithValue("@GKasrTafzilID5", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GKasrTafzilID5", Inv.GKasrTafzilID5);
            if (Inv.GKasrTafzilID6 == Guid.Empty)
                command.Parameters.AddWithValue("@GKasrTafzilID6", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GKasrTafzilID6", Inv.GKasrTafzilID6);
            if (Inv.GInvGroupID == Guid.Empty)
                command.Parameters.AddWithValue("@GInvGroupID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GInvGroupID", Inv.GInvGroupID);
            command.Parameters.AddWithValue("@NoCalc", Inv.NoCalc);
            command.Parameters.AddWithValue("@HavePeymankar", Inv.HavePeymankar);
            if (Inv.GCustomerID == Guid.Empty)
                command.Parameters.AddWithValue("@GCustomerID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GCustomerID", Inv.GCustomerID);

            // Uses the same text-to-Guid parse as Insert, so a null or non-Guid scalar throws
            // before the connection is handed back.
            Guid _gInvID = new Guid(Convert.ToString(command.ExecuteScalar()));

            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return _gInvID;
        }

        /// <summary>
        /// Copies inventories into another database named by a connection string, bypassing the
        /// connection manager. One connection is opened for the whole list, and one command is
        /// reused for each item. Items whose GInvID already exists in the destination are skipped,
        /// not updated, so a repeated run only adds missing inventories. No transaction is used, so
        /// rows inserted before a failure stay in place.
        /// </summary>
        public static void InsertToOtherDB(List<InvModel> LstInv, string DestinationSqlConnectionString)
        {
            // Each item costs one round trip that checks for the row and inserts it. GInvID is
            // copied from the source, so an inventory keeps the same id in both databases.
            string _cmdText =
                "IF NOT EXISTS (SELECT TOP 1 1 FROM [TblInv] WHERE [GInvID] = @GInvID) \r\nBEGIN \r\n	INSERT INTO [tblInv] ([InvCode],[InvName],[GInvID],[GCompanyID],[GAccID],[GTafzilID],[GTafzilID5],[GTafzilID6],[GKasrAccID],[GKasrTafzilID],[GKasrTafzilID5],[GKasrTafzilID6],[GInvGroupID],[HavePeymankar],[NoCalc],[GCustomerID]" +
                @"
        ) VALUES (@InvCode,@InvName,@GInvID,@GCompanyID,@GAccID,@GTafzilID,@GTafzilID5,@GTafzilID6,@GKasrAccID,@GKasrTafzilID,@GKasrTafzilID5,@GKasrTafzilID6,@GInvGroupID,@HavePeymankar, @NoCalc, @GCustomerID)
END";
            try
            {
                SqlConnection _cn = new SqlConnection(DestinationSqlConnectionString);
                SqlCommand _cmd = _cn.CreateCommand();
                _cmd.CommandText = _cmdText;
                _cn.Open();
                foreach (var Inv in LstInv)
                {
                    // The parameters are cleared on each pass because the command object is
                    // reused, so each execution carries only the current item's sixteen values.
                    _cmd.Parameters.Clear();
                    _cmd.Parameters.AddWithValue("@GInvID", Inv.GInvID);
                    _cmd.Parameters.AddWithValue("@InvCode", Inv.InvCode);
                    _cmd.Parameters.AddWithValue("@InvName", Inv.InvName);
                    if (Inv.GCompanyID == Guid.Empty)
                        _cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
                    else
                        _cmd.Parameters.AddWithValue("@GCompanyID", Inv.GCompanyID);
                    if (Inv.GAccID == Guid.Empty)
                        _cmd.Parameters.AddWithValue("@GAccID", DBNull.Value);
                    else
                        _cmd.Parameters.AddWithValue("@GAccID", Inv.GAccID);
                    if (Inv.GTafzilID == Guid.Empty)
                        _cmd.Parameters.AddWithValue("@GTafzilID", DBNull.Value);
                    else
                        _cmd.Parameters.AddWithValue("@GTafzilID", Inv.GTafzilID);
                    if (Inv.GTafzilID5 == Guid.Empty)
                        _cmd.Parameters.AddWithValue("@GTafzilID5", DBNull.Value);
                    else
                        _cmd.Parameters.AddWithValue("@GTafzilID5", Inv.GTafzilID5);
                    if (Inv.GTafzilID6 == Guid.Empty)
                        _cmd.Parameters.AddWithValue("@GTafzilID6", DBNull.Value);
                    else
                        _cmd.Parameters.AddWithValue("@GTafzilID6", Inv.GTafzilID6);
                    if (Inv.GKasrAccID == Guid.Empty)
                        _cmd.Parameters.AddWithValue("@GKasrAccID", DBNull.Value);
                    else
                        _cmd.Parameters.AddWithValue("@GKasrAccID", Inv.GKasrAccID);
                    if (Inv.GKasrTafzilID == Guid.Empty)
                        _cmd.Parameters.AddWithValue("@GKasrTafzilID", DBNull.Value);
                    else
                        _cmd.Parameters.AddWithValue("@GKasrTafzilID", Inv.GKasrTafzilID);
                    if (Inv.GKasrTafzilID5 == Guid.Empty)
                        _cmd.Parameters.AddWithValue("@GKasrTafzilID5", DBNull.Value);
                    else
                        _cmd.Parameters.AddWithValue("@GKasrTafzilID5", Inv.GKasrTafzilID5);
                    if (Inv.GKasrTafzilID6 == Guid.Empty)
                        _cmd.Parameters.AddWithValue("@GKasrTafzilID6", DBNull.Value);
                    else
                        _cmd.Parameters.AddWithValue("@GKasrTafzilID6", Inv.GKasrTafzilID6);
                    if (Inv.GInvGroupID == Guid.Empty)
                        _cmd.Parameters.AddWithValue("@GInvGroupID", DBNull.Value);
                    else
                        _cmd.Parameters.AddWithValue("@GInvGroupID", Inv.GInvGroupID);
                    _cmd.Parameters.AddWithValue("@NoCalc", Inv.NoCalc);
                    _cmd.Parameters.AddWithValue("@HavePeymankar", Inv.HavePeymankar);
                    if (Inv.GCustomerID == Guid.Empty)
                        _cmd.Parameters.AddWithValue("@GCustomerID", DBNull.Value);
                    else
                        _cmd.Parameters.AddWithValue("@GCustomerID", Inv.GCustomerID);
                    _cmd.ExecuteNonQuery();
                }
                _cn.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Removes every row of the InvExcel table in one unfiltered DELETE; nothing is returned.
        /// </summary>
        public static void EmptyInvExcel(SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
                                        string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "DELETE FROM [InvExcel]";

            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Runs usp_InvExcel and returns ExecuteNonQuery's result. For a procedure, that is the
        /// total number of rows its statements affected, or -1 if the procedure turns row counts
        /// off with SET NOCOUNT ON.
        /// </summary>
        public static int FillDataFromInvExcel(SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
                                        string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "[dbo].[usp_InvExcel]";
            command.CommandType = CommandType.StoredProcedure;

            int _liRetVal = command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return _liRetVal;
        }

        /// <summary>
        /// Upserts a list of inventories through one reused text command on the managed connection.
        /// For each item, the first block inserts the row if its GInvID is missing. The second
        /// BEGIN...END has no condition, so the UPDATE runs for every item: it rewrites a
        /// just-inserted row with the same values, or refreshes an existing row. With an empty list
        /// no statement runs, but the connection is still handed back.
        /// </summary>
        public static void InsertUpdate(List<InvModel> LstInv, SqlConnection sqlcon = null,
                                        SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The INSERT's columns and VALUES must stay in matching order, and the UPDATE must
            // list the same fifteen non-key columns. Otherwise the insert path and the update path
            // would store different data for the same item.
            command.CommandText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM [TblInv] WHERE [GInvID] = @GInvID) 
BEGIN 
	INSERT INTO [tblInv] ([InvCode],[InvName],[GInvID],[GCompanyID],[GAccID],[GTafzilID],[GTafzilID5],[GTafzilID6],[GKasrAccID],[GKasrTafzilID],[GKasrTafzilID5],[GKasrTafzilID6],[GInvGroupID],[HavePeymankar],[NoCalc],[GCustomerID])
          VALUES (@InvCode,@InvName,@GInvID,@GCompanyID,@GAccID,@GTafzilID,@GTafzilID5,@GTafzilID6,@GKasrAccID,@GKasrTafzilID,@GKasrTafzilID5,@GKasrTafzilID6,@GInvGroupID,@HavePeymankar, @NoCalc, @GCustomerID)
END
BEGIN
    UPDATE [tblInv] SET
	    [InvCode] = @InvCode,
	    [InvName] = @InvName,
	    [GCompanyID] = @GCompanyID,
	    [GAccID] = @GAccID,
	    [GTafzilID] = @GTafzilID,
	    [GTafzilID5] = @GTafzilID5,
	    [GTafzilID6] = @GTafzilID6,
	    [GKasrAccID] = @GKasrAccID,
	    [GKasrTafzilID] = @GKasrTafzilID,
	    [GKasrTafzilID5] = @GKasrTafzilID5,
	    [GKasrTafzilID6] = @GKasrTafzilID6,
	    [GInvGroupID] = @GInvGroupID,
        [NoCalc] = @NoCalc, 
        [HavePeymankar] = @HavePeymankar, 
        [GCustomerID] = @GCustomerID
    WHERE  [GInvID] = @GInvID
END";
            foreach (var Inv in LstInv)
            {
                // The parameters are cleared on every pass, so the reused command holds only this
                // item's sixteen values.
                command.Parameters.Clear();
                command.Parameters.AddWithValue("@GInvID", Inv.GInvID);
                command.Parameters.AddWithValue("@InvCode", Inv.InvCode);
                command.Parameters.AddWithValue("@InvName", Inv.InvName);
                if (Inv.GCompanyID == Guid.Empty)
                    command.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
                else
                    command.Parameters.AddWithValue("@GCompanyID", Inv.GCompanyID);
                if (Inv.GAccID == Guid.Empty)
                    command.Parameters.AddWithValue("@GAccID", DBNull.Value);
                else
                    command.Parameters.AddWithValue("@GAccID", Inv.GAccID);
                if (Inv.GTafzilID == Guid.Empty)
                    command.Parameters.AddWithValue("@GTafzilID", DBNull.Value);
                else
                    command.Parameters.AddWithValue("@GTafzilID", Inv.GTafzilID);
                if (Inv.GTafzilID5 == Guid.Empty)
                    command.Parameters.AddWithValue("@GTafzilID5", DBNull.Value);
                else
                    command.Parameters.AddWithValue("@GTafzilID5", Inv.GTafzilID5);
                if (Inv.GTafzilID6 == Guid.Empty)
                    command.Parameters.AddWithValue("@GTafzilID6", DBNull.Value);
                else
                    command.Parameters.AddWithValue("@GTafzilID6", Inv.GTafzilID6);
                if (Inv.GKasrAccID == Guid.Empty)
                    command.Parameters.AddWithValue("@GKasrAccID", DBNull.Value);
                else
                    command.Parameters.AddWithValue("@GKasrAccID", Inv.GKasrAccID);
                if (Inv.GKasrTafzilID == Guid.Empty)
                    command.Parameters.AddWithValue("@GKasrTafzilID", DBNull.Value);
                else
                    command.Parameters.AddWithValue("@GKasrTafzilID", Inv.GKasrTafzilID);
                if (Inv.GKasrTafzilID5 == Guid.Empty)
                    command.Parameters.AddWithValue("@GKasrTafzilID5", DBNull.Value);
                else
                    command.Parameters.AddWithValue("@GKasrTafzilID5", Inv.GKasrTafzilID5);
                if (Inv.GKasrTafzilID6 == Guid.Empty)
                    command.Parameters.AddWithValue("@GKasrTafzilID6", DBNull.Value);
                else
                    command.Parameters.AddWithValue("@GKasrTafzilID6", Inv.GKasrTafzilID6);
                if (Inv.GInvGroupID == Guid.Empty)
                    command.Parameters.AddWithValue("@GInvGroupID", DBNull.Value);
                else
                    command.Parameters.AddWithValue("@GInvGroupID", Inv.GInvGroupID);
                command.Parameters.AddWithValue("@NoCalc", Inv.NoCalc);
                command.Parameters.AddWithValue("@HavePeymankar", Inv.HavePeymankar);
                if (Inv.GCustomerID == Guid.Empty)
                    command.Parameters.AddWithValue("@GCustomerID", DBNull.Value);
                else
                    command.Parameters.AddWithValue("@GCustomerID", Inv.GCustomerID);
                // Each item is its own statement. If one fails, the earlier items stay written
                // unless the caller's transaction rolls them back.
                command.ExecuteNonQuery();
            }
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        #endregion
        
        /// <summary>
        /// Sets CloseInvDate on every row of tblInv at once, because the UPDATE has no WHERE
        /// clause. The date is sent as a string, and SQL Server converts it to the column's type.
        /// </summary>
        public static void UpdateCloseInv(string CloseInvDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
                                        string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"UPDATE tblInv SET CloseInvDate = @CloseInvDate";
            command.Parameters.AddWithValue("@CloseInvDate", CloseInvDate);
            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Returns the user's inventories that hold at least Quantity of one item (GKalaId) in a
        /// financial year up to OperDate, with the computed stock in KalaMojodi. One batch builds
        /// two temp tables: #Inv holds the inventories linked to GuCode, and #SanadKala holds the
        /// stock per inventory. The batch then joins the two and filters by Quantity. Inventories
        /// with no View_SanadKala rows for the item drop out of the inner join, even when Quantity
        /// is zero.
        /// </summary>
        public static List<InvModel> SelectAllWithKalaMojodi(Guid GuCode, Guid GKalaId,
                                                decimal Quantity, int FinancialYear, string OperDate, bool SefRad, 
                                                SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
                                                string DatabaseName = "")
        {
            // columns is either empty or one fixed literal. It is pasted into the #SanadKala
            // select list, its GROUP BY and the final select, so the grouping and the output
            // always match.
            string columns = "";
            if (SefRad)
                columns = ", SefareshNo, RadyabiNo";

            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Stock is SUM(Varede - Sadere) over the matching View_SanadKala rows. For example,
            // rows (Varede 10, Sadere 3) and (Varede 5, Sadere 0) give KalaMojodi 12, which is
            // kept for Quantity 12 and dropped for 13. With SefRad, if those rows carry different
            // SefareshNo values, they yield separate groups of 7 and 5, each compared with
            // Quantity on its own, so one inventory can appear more than once.
            string _cmdText = @"SELECT DISTINCT inv.GInvID, InvCode, InvName INTO #Inv
FROM  dbo.View_Inv AS inv INNER JOIN dbo.InvUser ON inv.GInvID = dbo.InvUser.GInvID
WHERE GuCode = @GuCode


SELECT GInvID, SUM(Varede - Sadere) AS KalaMojodi" + columns + @"
INTO #SanadKala
FROM View_SanadKala
WHERE FinancialYear = @FinancialYear AND OperDate <= @OperDate AND GKalaID = @GKalaID
GROUP BY GInvID" + columns + @"


SELECT #Inv.GInvID, InvCode, InvName, KalaMojodi" + columns + @"
FROM  #Inv INNER JOIN #SanadKala ON #Inv.GInvID = #SanadKala.GInvID
WHERE KalaMojodi >= @Quantity
ORDER BY #Inv.InvCode";
            command.CommandText = _cmdText;
            command.Parameters.AddWithValue("@GuCode", GuCode);
            command.Parameters.AddWithValue("@GKalaId", GKalaId);
            command.Parameters.AddWithValue("@Quantity", Quantity);
            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // OperDate is sent as text and compared with View_SanadKala.OperDate, so its format
            // has to suit that column's comparison.
            command.Parameters.AddWithValue("@OperDate", OperDate);
            var iDataReader = command.ExecuteReader();

            var List = new List<InvModel>();

            while (iDataReader.Read())
            {
                // Rows are mapped by hand because this result carries only a few columns, and
                // ConvertDataRowToObject would throw on the absent ones. Every other property
                // keeps the new model's default.
                InvModel inventory = new InvModel();
                inventory.InvCode = iDataReader["InvCode"].ToString();
                inventory.InvName = iDataReader["InvName"].ToString();
                if (iDataReader["GInvID"] != DBNull.Value)
                    inventory.GInvID = new Guid(iDataReader["GInvID"].ToString());
                // SefareshNo and RadyabiNo are read only when SefRad added them to the query;
                // otherwise they are not in the result set.
                if (SefRad)
                {
                    inventory.SefareshNo = iDataReader["SefareshNo"].ToString();
                    inventory.RadyabiNo = iDataReader["RadyabiNo"].ToString();
                }
                // The sum goes to text and back under the current culture on both sides, so the
                // decimal round-trips. A NULL sum fails the >= comparison in SQL and so never
                // reaches this line.
                if (iDataReader["KalaMojodi"] != DBNull.Value)
                    inventory.KalaMojodi = decimal.Parse(iDataReader["KalaMojodi"].ToString());
                List.Add(inventory);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return List;
        }
    }
}
