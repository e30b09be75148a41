/*
 * Reads and writes SystemTransferItem rows, each describing one table to transfer: its name,
 * primary key column, what follows it in the FROM clause, file name, priority and date-filter
 * settings. The CRUD methods call stored procedures or fixed SQL through the connection manager:
 * ConfigureCommand builds the command from the optional connection, transaction and database name,
 * the command runs, and CloseConnection is given the connection and transaction. Rows come back
 * through ConvertDataRowToObject as SystemTransferItemModel objects. The custom methods use an
 * item's table settings to build dynamic SQL that reads a table's rows, upserts incoming rows, or
 * deletes rows in a date range; some of them open their own connection from Config.sqlconstr.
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
    /// Has only static members and a private constructor, so callers use it through the class name
    /// without creating an instance.
    /// </summary>
    public sealed class SystemTransferItemDAL : BaseData
    {
        private SystemTransferItemDAL()
        {

        }

        /// <summary>
        /// Copies the reader's current row without advancing it, so the caller must call Read
        /// first. Columns are read by name, so the reader must contain all ten. A DBNull in a Guid
        /// column makes the cast throw. A DBNull in a string column becomes an empty string. A
        /// DBNull in an int or byte column becomes an empty string and then makes Parse throw.
        /// </summary>
        private static SystemTransferItemModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            SystemTransferItemModel itemSystemTransferItem = new SystemTransferItemModel();
            itemSystemTransferItem.GSystemTransferItemID = (Guid)iDataReader["GSystemTransferItemID"];
            itemSystemTransferItem.GSystemTransferID = (Guid)iDataReader["GSystemTransferID"];
            // Numeric columns are converted to text and parsed back, e.g. a stored priority of 3
            // becomes "3" and then 3.
            itemSystemTransferItem.TransferTablePriority = int.Parse(iDataReader["TransferTablePriority"].ToString());
            itemSystemTransferItem.TransferTableName = iDataReader["TransferTableName"].ToString();
            itemSystemTransferItem.PKFieldName = iDataReader["PKFieldName"].ToString();
            itemSystemTransferItem.ParentTransferTableName = iDataReader["ParentTransferTableName"].ToString();
            itemSystemTransferItem.TableFileName = iDataReader["TableFileName"].ToString();
            itemSystemTransferItem.TableType = byte.Parse(iDataReader["TableType"].ToString());
            itemSystemTransferItem.TableDateName = iDataReader["TableDateName"].ToString();
            itemSystemTransferItem.TableDateType = byte.Parse(iDataReader["TableDateType"].ToString());
            return itemSystemTransferItem;
        }

        #region CURD
        /// <summary>
        /// Binds all ten column values to the insert procedure. Every parameter is always added, so
        /// a null string argument is passed to AddWithValue as it is.
        /// </summary>
        public static void Insert(Guid gSystemTransferItemID, Guid gSystemTransferID, int transferTablePriority, string transferTableName, string pKFieldName, string parentTransferTableName, string tableFileName, byte tableType, string tableDateName, byte tableDateType, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_SystemTransferItemInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GSystemTransferItemID", gSystemTransferItemID);
            cmd.Parameters.AddWithValue("@GSystemTransferID", gSystemTransferID);
            cmd.Parameters.AddWithValue("@TransferTablePriority", transferTablePriority);
            cmd.Parameters.AddWithValue("@TransferTableName", transferTableName);
            cmd.Parameters.AddWithValue("@PKFieldName", pKFieldName);
            cmd.Parameters.AddWithValue("@ParentTransferTableName", parentTransferTableName);
            cmd.Parameters.AddWithValue("@TableFileName", tableFileName);
            cmd.Parameters.AddWithValue("@TableType", tableType);
            cmd.Parameters.AddWithValue("@TableDateName", tableDateName);
            cmd.Parameters.AddWithValue("@TableDateType", tableDateType);

            cmd.ExecuteNonQuery();
            // Runs only after ExecuteNonQuery returns; an exception from the procedure propagates
            // before this call.
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns null when the procedure yields no row.
        /// </summary>
        public static SystemTransferItemModel Select(Guid gSystemTransferItemID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SystemTransferItemModel itemSystemTransferItem = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_SystemTransferItemSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GSystemTransferItemID", gSystemTransferItemID);

            IDataReader iDataReader = cmd.ExecuteReader();
            // Only the first row is mapped; any further rows are ignored.
            if (iDataReader.Read())
                itemSystemTransferItem = ConvertDataRowToObject(iDataReader);
            // The reader is closed before the connection is handed to CloseConnection.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return itemSystemTransferItem;
        }

        /// <summary>
        /// Uses inline SQL with the default Text command type and returns every item of one
        /// transfer in ascending TransferTablePriority. It returns an empty list when none match.
        /// </summary>
        public static List<SystemTransferItemModel> SelectByGSystemTransferID(Guid gSystemTransferID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT     TOP (100) PERCENT GSystemTransferItemID, GSystemTransferID, TransferTablePriority, TransferTableName, PKFieldName, ParentTransferTableName, 
                                              TableFileName, TableType, TableDateName, TableDateType
                        FROM         dbo.SystemTransferItem
                        WHERE     (GSystemTransferID = @GSystemTransferID)
                        ORDER BY TransferTablePriority";

            cmd.Parameters.AddWithValue("@GSystemTransferID", gSystemTransferID);
            List<SystemTransferItemModel> list = new List<SystemTransferItemModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                list.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return list;
        }

        /// <summary>
        /// Returns the first column of the procedure's first row as a raw object: null when there
        /// are no rows, DBNull.Value when that value is NULL. The caller must cast the result.
        /// </summary>
        public static Object SelectByGSystemTransferIDTop(Guid gSystemTransferID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_SystemTransferItemSelectByGSystemTransferIDTop";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GSystemTransferID", gSystemTransferID);

            Object result = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Maps every row returned by the procedure; an empty result gives an empty list.
        /// </summary>
        public static List<SystemTransferItemModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_SystemTransferItemSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            List<SystemTransferItemModel> list = new List<SystemTransferItemModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                list.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return list;
        }

        /// <summary>
        /// Same parameter set and binding as Insert, sent to the update procedure keyed by
        /// GSystemTransferItemID.
        /// </summary>
        public static void Update(Guid gSystemTransferItemID, Guid gSystemTransferID, int transferTablePriority, string transferTableName, string pKFieldName, string parentTransferTableName, string tableFileName, byte tableType, string tableDateName, byte tableDateType, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_SystemTransferItemUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GSystemTransferItemID", gSystemTransferItemID);
            cmd.Parameters.AddWithValue("@GSystemTransferID", gSystemTransferID);
            cmd.Parameters.AddWithValue("@TransferTablePriority", transferTablePriority);
            cmd.Parameters.AddWithValue("@TransferTableName", transferTableName);
            cmd.Parameters.AddWithValue("@PKFieldName", pKFieldName);
            cmd.Parameters.AddWithValue("@ParentTransferTableName", parentTransferTableName);
            cmd.Parameters.AddWithValue("@TableFileName", tableFileName);
            cmd.Parameters.AddWithValue("@TableType", tableType);
            cmd.Parameters.AddWithValue("@TableDateName", tableDateName);
            cmd.Parameters.AddWithValue("@TableDateType", tableDateType);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Removes one item by its own key.
        /// </summary>
        public static void Delete(Guid gSystemTransferItemID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_SystemTransferItemDelete";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GSystemTransferItemID", gSystemTransferItemID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Removes all items of one transfer with a single procedure call.
        /// </summary>
        public static void DeleteByGSystemTransferID(Guid gSystemTransferID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_SystemTransferItemDeleteByGSystemTransferID";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GSystemTransferID", gSystemTransferID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        #endregion

        #region CUSTOM METHODS
        /// <summary>
        /// Reads the rows of the table an item describes into a DataSet. ParentTransferTableName is
        /// appended right after the table name and becomes the rest of the FROM clause. For
        /// example, table "Orders" with an empty parent gives "SELECT Orders.* FROM Orders ".
        /// </summary>
        public static DataSet GetTableInfo(SystemTransferItemModel item, string CreateFromDate, string CreateToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            String sql = "SELECT " + item.TransferTableName + ".* FROM " + item.TransferTableName + " " + item.ParentTransferTableName;
            // Only TableType 2 adds a date range on the TableDateName column. Any other type
            // returns the whole table.
            if (item.TableType == 2)
                sql += " WHERE " + item.TableDateName + " BETWEEN @FromDate AND @ToDate";

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sql;
            if (item.TableType == 2)
            {
                // TableDateType 1 binds the date strings as they are; any other date type binds
                // them after conversion through AHelper.ToMiladi.
                if (item.TableDateType == 1)
                {
                    cmd.Parameters.AddWithValue("@FromDate", CreateFromDate);
                    cmd.Parameters.AddWithValue("@ToDate", CreateToDate);
                }
                else
                {
                    cmd.Parameters.AddWithValue("@FromDate", AHelper.ToMiladi(CreateFromDate));
                    cmd.Parameters.AddWithValue("@ToDate", AHelper.ToMiladi(CreateToDate));
                }
            }

            DataSet ds = DorsanexConnectionManager.ExecuteDataset(cmd);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// Upserts one incoming row into the item's table. It updates the row if the key exists,
        /// otherwise it inserts it. ListFieldNames and ListFieldValues are parallel arrays.
        /// FieldNames is a semicolon-separated column list for the INSERT and must follow the same
        /// order, because the VALUES list is built from ListFieldNames.
        /// </summary>
        public static void InsertOfflineData(SystemTransferItemModel item, String[] ListFieldNames, String[] ListFieldValues, String KeyValue, String FieldNames, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            String sql = @"IF EXISTS (SELECT TOP 1 1 FROM " + item.TransferTableName + " WHERE " + item.PKFieldName + " = @" + item.PKFieldName + @")
            BEGIN 
                UPDATE " + item.TransferTableName + " SET ";
            String CompanyValue = "";
            for (int i = 0; i < ListFieldNames.Length; i++)
            {
                // The key column is left out of SET, as is a field whose name prefixed with "G"
                // equals the key. For example, with key "GOrderID" both "GOrderID" and "OrderID"
                // are skipped.
                if (ListFieldNames[i] == item.PKFieldName || "G" + ListFieldNames[i] == item.PKFieldName)
                    continue;
                else if (ListFieldNames[i] == "GCompanyID")
                {
                    // GCompanyID gets a fixed parameter name instead of an indexed one, and its
                    // value is kept for binding as a Guid.
                    sql += "GCompanyID = @GCompanyID";
                    CompanyValue = ListFieldValues[i];
                }
                else
                    sql += ListFieldNames[i] + " = @Value" + i;
                // A separator follows every field but the last, even when later fields are
                // skipped. With fields [Title, GOrderID] and key GOrderID, SET reads "Title =
                // @Value0, " before trimming.
                if (ListFieldNames.Length - i > 1)
                    sql += ", ";
            }
            // Strips the trailing ", " left when the final field was skipped, giving "Title =
            // @Value0".
            sql = sql.TrimEnd(',', ' ');

            // Builds the VALUES list with a leading ", " per field. Here only an exact key match
            // maps to the key parameter; a "G"-prefixed variant gets an indexed parameter. Fields
            // [GOrderID, Title, GCompanyID] give ", @GOrderID, @Value1, @GCompanyID".
            String FieldNames1 = "";
            for (int i = 0; i < ListFieldNames.Length; i++)
            {
                if (ListFieldNames[i] == item.PKFieldName)
                    FieldNames1 += ", @" + item.PKFieldName;
                else if (ListFieldNames[i] == "GCompanyID")
                {
                    FieldNames1 += ", @GCompanyID";
                    CompanyValue = ListFieldValues[i];
                }
                else
                    FieldNames1 += ", @Value" + i;
            }

            // The WHERE clause and the IF EXISTS test both use the key parameter. Substring(1)
            // removes only the first comma of FieldNames1, leaving a leading space inside VALUES.
            // IDENTITY_INSERT is switched on before the INSERT so explicit values can be written
            // to an identity column.
            sql += @" WHERE " + item.PKFieldName + " = @" + item.PKFieldName + @"
                    END
                    ELSE BEGIN
                        SET IDENTITY_INSERT " + item.TransferTableName + @" ON
                        INSERT INTO " + item.TransferTableName + " (" + FieldNames.Replace(';', ',') + ") VALUES (" + FieldNames1.Substring(1) + @") 
                    END";
            // When no GCompanyID field was supplied, a fixed GUID string is used so the
            // @GCompanyID parameter can still be built as a Guid.
            if (CompanyValue == String.Empty)
                CompanyValue = "00000000-0000-0000-0000-000000000000";
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sql;
            // KeyValue must be valid GUID text, or the Guid constructor throws FormatException
            // before anything runs. SqlClient accepts the parameter name without the @ prefix.
            cmd.Parameters.AddWithValue(item.PKFieldName, new Guid(KeyValue));
            // Always bound, even when the SQL never refers to @GCompanyID.
            cmd.Parameters.AddWithValue("@GCompanyID", new Guid(CompanyValue));
            for (int i = 0; i < ListFieldNames.Length; i++)
            {
                // One indexed parameter per remaining field, matching the @Value names used in SET
                // and VALUES. Null values are sent as empty strings.
                if (ListFieldNames[i] != item.PKFieldName && ListFieldNames[i] != "GCompanyID")
                    cmd.Parameters.AddWithValue("@Value" + i, ListFieldValues[i] ?? "");
            }
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes the rows of an item's table that match the same FROM and date filter used by
        /// GetTableInfo. The key values are selected in a subquery and the DELETE is applied to
        /// those keys. It runs on a new connection from Config.sqlconstr; the sqlcon, sqlTran and
        /// DatabaseName arguments play no part.
        /// </summary>
        public static void DeleteOldData(SystemTransferItemModel item, string ReadFromDate, string ReadToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlConnection sqlcon1 = new SqlConnection(Config.sqlconstr);

            String sql = "SELECT " + item.PKFieldName + " FROM " + item.TransferTableName + " " + item.ParentTransferTableName;
            if (item.TableType == 2)
                sql += " WHERE " + item.TableDateName + " BETWEEN @FromDate AND @ToDate";
            // For TableType other than 2 the subquery has no WHERE, so every key it returns is
            // deleted.
            String sql1 = @"DELETE FROM " + item.TransferTableName + " WHERE " + item.PKFieldName + " IN (" + sql + ")";

            SqlCommand cmd = new SqlCommand(sql1, sqlcon1);
            if (item.TableType == 2)
            {
                if (item.TableDateType == 1)
                {
                    // Parameter names without @ still match the @FromDate and @ToDate placeholders
                    // in SqlClient.
                    cmd.Parameters.AddWithValue("FromDate", ReadFromDate);
                    cmd.Parameters.AddWithValue("ToDate", ReadToDate);
                }
                else
                {
                    cmd.Parameters.AddWithValue("FromDate", AHelper.ToMiladi(ReadFromDate));
                    cmd.Parameters.AddWithValue("ToDate", AHelper.ToMiladi(ReadToDate));
                }
            }

            // The new connection is opened here and closed right after the DELETE.
            if (sqlcon1.State != ConnectionState.Open)
                sqlcon1.Open();
            cmd.ExecuteNonQuery();
            sqlcon1.Close();
        }

        /// <summary>
        /// Like SelectByGSystemTransferID, but skips items with TableType 1 and returns the rest in
        /// descending priority. It uses its own connection from Config.sqlconstr, not the
        /// arguments.
        /// </summary>
        public static List<SystemTransferItemModel> SelectByGSystemTransferID2(Guid gSystemTransferID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlConnection sqlcon1 = new SqlConnection(Config.sqlconstr);
            SqlCommand cmd = new SqlCommand(@"SELECT TOP (100) PERCENT GSystemTransferItemID, GSystemTransferID, TransferTablePriority, TransferTableName, PKFieldName, ParentTransferTableName, 
                      TableFileName, TableType, TableDateName, TableDateType
                    FROM         dbo.SystemTransferItem
                    WHERE     (GSystemTransferID = @GSystemTransferID) AND (TableType <> 1)
                    ORDER BY TransferTablePriority DESC", sqlcon1);

            cmd.Parameters.AddWithValue("GSystemTransferID", gSystemTransferID);
            List<SystemTransferItemModel> list = new List<SystemTransferItemModel>();
            if (sqlcon1.State != ConnectionState.Open)
                sqlcon1.Open();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                list.Add(ConvertDataRowToObject(iDataReader));
            // Closing the connection also ends the open reader, which is not closed separately.
            sqlcon1.Close();
            return list;
        }

        /// <summary>
        /// Overload that names each parameter after its column and builds both the INSERT column
        /// list and the VALUES list from ListFieldNames. The key column must appear in
        /// ListFieldNames under its exact name, because its value is bound from ListFieldValues. It
        /// runs on its own connection from Config.sqlconstr.
        /// </summary>
        public static void InsertOfflineData(SystemTransferItemModel item, String[] ListFieldNames, String[] ListFieldValues, String KeyValue, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            String FieldNames = "    (";
            String ParamNames = "    (";
            String sql = "";
            for (int i = 0; i < ListFieldNames.Length; i++)
            {
                // Fields [GOrderID, Title] give a column list of "(GOrderID, Title)" with each
                // name on its own indented line, and a matching "(@GOrderID, @Title)". The closing
                // parenthesis is only added by the last field.
                FieldNames += "\r\n        " + ListFieldNames[i];
                ParamNames += "\r\n        @" + ListFieldNames[i];
                if (ListFieldNames.Length - i > 1)
                {
                    FieldNames += ",";
                    ParamNames += ",";
                }
                else
                {
                    FieldNames += "\r\n    )";
                    ParamNames += "\r\n    )";
                }
            }
            sql = @"IF EXISTS (SELECT TOP 1 1 FROM " + item.TransferTableName + " WHERE " + item.PKFieldName + " = @" + item.PKFieldName + @")
BEGIN 
    UPDATE " + item.TransferTableName + @" SET ";
            for (int i = 0; i < ListFieldNames.Length; i++)
            {
                // Uses the same skip rule as the other overload, so neither the key nor its
                // un-prefixed form is ever assigned in SET.
                if (ListFieldNames[i] == item.PKFieldName || "G" + ListFieldNames[i] == item.PKFieldName)
                    continue;
                sql += "\r\n        " + ListFieldNames[i] + " = @" + ListFieldNames[i];
                if (ListFieldNames.Length - i > 1)
                    sql += ",";
            }
            // Separators here are bare commas placed after a name, so trimming commas alone
            // removes the one left when the last field is skipped.
            sql = sql.TrimEnd(',');
            sql += @" WHERE " + item.PKFieldName + " = @" + item.PKFieldName + @"
END
ELSE BEGIN
    SET IDENTITY_INSERT " + item.TransferTableName + @" ON
    INSERT INTO " + item.TransferTableName + FieldNames + @"
    VALUES" + ParamNames + @"
END";

            SqlConnection sqlcon1 = new SqlConnection(Config.sqlconstr);
            SqlCommand cmd = new SqlCommand(sql, sqlcon1);
            for (int i = 0; i < ListFieldNames.Length; i++)
            {
                // Binds every field, including the key, under its column name. Null values are
                // sent as DBNull, unlike the other overload, which sends empty strings.
                cmd.Parameters.AddWithValue(ListFieldNames[i], (object)ListFieldValues[i] ?? DBNull.Value);
            }
            if (sqlcon1.State != ConnectionState.Open)
                sqlcon1.Open();
            cmd.ExecuteNonQuery();
            sqlcon1.Close();
        }
        #endregion
    }
}
