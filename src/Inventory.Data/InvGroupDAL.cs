/*
 * Reads and writes inventory groups in the InvGroup table, where updates and deletes find rows by
 * the GInvGroupID guid. It also copies groups into another database. The methods that query
 * InvGroup or TblInv get a command from ConfigureCommand, passing the optional connection,
 * transaction and database name. Each runs one statement, maps rows through ConvertDataRowToObject
 * and ends with CloseConnection. CanDelete looks in TblInv for rows that reference a group.
 * InsertToOtherDB does not use the shared command setup; it works on its own connection built from
 * a connection string.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Inventory.Entity;

namespace Inventory.Data
{
    public sealed class InvGroupDAL
    {
        #region Constructor
        /// <summary>
        /// The constructor is private, so only the static members are used.
        /// </summary>
        private InvGroupDAL() { }

        #endregion

        #region Function Block
        /// <summary>
        /// Fields are read by column name, so SELECT * must keep returning InvGroupCode,
        /// InvGroupName, GInvGroupID and InvGroupID.
        /// </summary>
        private static InvGroupModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            InvGroupModel invGroup = new InvGroupModel();

            invGroup.InvGroupCode = iDataReader["InvGroupCode"].ToString();
            invGroup.InvGroupName = iDataReader["InvGroupName"].ToString();

            // A NULL GInvGroupID leaves the model's default value. Any other value must be a guid
            // string, or the Guid constructor throws FormatException.
            if (iDataReader["GInvGroupID"] != DBNull.Value)
                invGroup.GInvGroupID = new Guid(iDataReader["GInvGroupID"].ToString());

            // InvGroupID has no NULL check. A NULL turns into an empty string, which int.Parse
            // rejects with FormatException.
            invGroup.InvGroupID = int.Parse(iDataReader["InvGroupID"].ToString());

            return invGroup;
        }

        #endregion

        #region Insert
        public static void Insert(string InvGroupCode,
                                                    string InvGroupName,
                                                    SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null,
                                                    string DatabaseName = "")
        {
            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Only code and name are written. GInvGroupID and InvGroupID are not supplied here, so
            // whatever they hold is left to the table definition.
            sqlcomm.CommandText = "INSERT INTO InvGroup (InvGroupCode, InvGroupName) VALUES (@InvGroupCode, @InvGroupName)";
            sqlcomm.Parameters.AddWithValue("@InvGroupCode", InvGroupCode);
            sqlcomm.Parameters.AddWithValue("@InvGroupName", InvGroupName);

            sqlcomm.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);
        }

        #endregion

        #region Select

        public static InvGroupModel Select(Guid gInvGroupID,
                                                             SqlConnection sqlcon = null,
                                                             SqlTransaction sqlTran = null,
                                                             string DatabaseName = "")
        {
            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcomm.CommandText = "SELECT * FROM InvGroup WHERE GInvGroupID = @GInvGroupID";
            sqlcomm.Parameters.AddWithValue("@GInvGroupID", gInvGroupID);

            InvGroupModel newObject = null;
            // The reader is closed before CloseConnection is called. A connection that still holds
            // an open reader refuses further commands unless multiple active result sets are
            // enabled, and that matters when the caller keeps using sqlcon.
            IDataReader dReader = sqlcomm.ExecuteReader();

            // Only the first matching row is mapped. If nothing matches, the method returns null.
            if (dReader.Read())
            {
                newObject = ConvertDataRowToObject(dReader);
            }
            dReader.Close();

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);

            return newObject;
        }

        public static List<InvGroupModel> SelectAll(SqlConnection sqlcon = null,
                                                                      SqlTransaction sqlTran = null,
                                                                      string DatabaseName = "")
        {
            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcomm.CommandText = "SELECT * FROM InvGroup";

            List<InvGroupModel> retObjectList = new List<InvGroupModel>();
            IDataReader iResult = sqlcomm.ExecuteReader();

            while (iResult.Read())
            {
                retObjectList.Add(ConvertDataRowToObject(iResult));
            }
            iResult.Close();

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);

            return retObjectList;
        }

        #endregion

        #region Update
        public static void Update(string InvGroupCode,
                                                    String InvGroupName,
                                                    Guid gInvGroupID,
                                                    SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null,
                                                    string DatabaseName = "")
        {
            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Rows are matched by GInvGroupID. When none match, nothing changes and no error is
            // raised. The \r\n in the text is only whitespace inside the SQL.
            sqlcomm.CommandText = "UPDATE InvGroup SET InvGroupCode = @InvGroupCode, InvGroupName = @InvGroupName"
                         + "\r\n            WHERE GInvGroupID = @GInvGroupID";
            sqlcomm.Parameters.AddWithValue("@InvGroupCode", InvGroupCode);
            sqlcomm.Parameters.AddWithValue("@InvGroupName", InvGroupName);
            sqlcomm.Parameters.AddWithValue("@GInvGroupID", gInvGroupID);

            sqlcomm.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);
        }
        #endregion

        #region Delete

        public static void Delete(Guid gInvGroupID,
                                                   SqlConnection sqlcon = null,
                                                   SqlTransaction sqlTran = null,
                                                   string DatabaseName = "")
        {
            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // This removes the group row only. Checking for TblInv rows that still reference the
            // group is left to CanDelete.
            sqlcomm.CommandText = "DELETE FROM InvGroup WHERE GInvGroupID = @GInvGroupID";
            sqlcomm.Parameters.AddWithValue("@GInvGroupID", gInvGroupID);
            sqlcomm.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);
        }

        #endregion

        #region Other Functions
        public static InvGroupModel SelectByInvGroupCode(string InvGroupCode,
                                                                           SqlConnection sqlcon = null,
                                                                           SqlTransaction sqlTran = null,
                                                                           string DatabaseName = "")
        {
            string commandText = "SELECT * FROM InvGroup WHERE InvGroupCode = @InvGroupCode";
            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcomm.CommandText = commandText;
            sqlcomm.Parameters.AddWithValue("@InvGroupCode", InvGroupCode);

            IDataReader iResult = sqlcomm.ExecuteReader();

            InvGroupModel invGroup = null;
            // There is no ORDER BY, so if several rows share the code, the server decides which
            // one comes first and gets returned.
            if (iResult.Read())
            {
                invGroup = ConvertDataRowToObject(iResult);
            }

            iResult.Close();
            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);

            return invGroup;
        }

        /// <summary>
        /// Returns false when at least one TblInv row carries this group's GInvGroupID, and true
        /// otherwise. CurrentInvGroup must not be null, because its GInvGroupID is read before the
        /// query runs.
        /// </summary>
        public static bool CanDelete(InvGroupModel CurrentInvGroup,
                                                        SqlConnection sqlcon = null,
                                                        SqlTransaction sqlTran = null,
                                                        string DatabaseName = "")
        {
            bool ret = true;

            SqlCommand LocalCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            LocalCommand.CommandText = "SELECT TOP 1 1 FROM TblInv WHERE GInvGroupID = @GInvGroupID";
            LocalCommand.Parameters.AddWithValue("@GInvGroupID", CurrentInvGroup.GInvGroupID);

            // TOP 1 1 yields the value 1 when a referencing row exists. ExecuteScalar returns null
            // when the query yields no row, so ret stays true.
            object objResult = LocalCommand.ExecuteScalar();
            if ((objResult != null) && (objResult.ToString() == "1"))
                ret = false;

            DorsanexConnectionManager.CloseConnection(LocalCommand.Connection, sqlTran);

            return ret;
        }

        #endregion

        #region InsertToOtherDB
        /// <summary>
        /// Copies groups into the database named by DestinationSqlConnectionString, on a connection
        /// this method opens and closes itself. That connection is outside any connection or
        /// transaction passed to the other methods. GInvGroupID is copied as is, so the same guid
        /// identifies the group in both databases. InvGroupID is not copied.
        /// </summary>
        public static void InsertToOtherDB(List<InvGroupModel> LstInvGroup, string DestinationSqlConnectionString)
        {
            // IF NOT EXISTS skips any group whose GInvGroupID is already in the destination, so
            // running the copy again adds no duplicates. For example, copying three groups of
            // which one already exists inserts two rows.
            string commandText = "IF NOT EXISTS (SELECT TOP 1 1 FROM [InvGroup] WHERE [GInvGroupID] = @GInvGroupID) \r\nBEGIN \r\n" +
                "\tINSERT INTO InvGroup (GInvGroupID, InvGroupCode, InvGroupName) VALUES (@GInvGroupID, @InvGroupCode, @InvGroupName)\r\nEND";

            SqlConnection cnDestinationDB = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand sqlcomm = cnDestinationDB.CreateCommand();
            sqlcomm.CommandText = commandText;
            cnDestinationDB.Open();

            foreach (InvGroupModel invGroup in LstInvGroup)
            {
                // One command is reused for every group, so its parameters are cleared first.
                // Without this, AddWithValue would add a second @GInvGroupID to the collection.
                sqlcomm.Parameters.Clear();
                sqlcomm.Parameters.AddWithValue("@GInvGroupID", invGroup.GInvGroupID);
                sqlcomm.Parameters.AddWithValue("@InvGroupCode", invGroup.InvGroupCode);
                sqlcomm.Parameters.AddWithValue("@InvGroupName", invGroup.InvGroupName);
                sqlcomm.ExecuteNonQuery();
            }

            // An empty list still opens and closes the connection, but runs no insert.
            cnDestinationDB.Close();
        }
        #endregion
    }
}
