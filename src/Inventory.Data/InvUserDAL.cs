/*
 * Maintains the InvUser table, which pairs an inventory (GInvID) with a user (GuCode). The pairs
 * are read back through View_InvUser, together with its InvCode, InvName, uName and uTitle
 * columns. Writes to InvUser store only the two guids, while reads map view rows through
 * ConvertDataRowToObject. Insert and InsertToOtherDB add only pairs that are not yet present,
 * whereas InsertUpdate replaces the whole table with the given list. Every query method apart from
 * InsertToOtherDB gets its command from ConfigureCommand and ends with CloseConnection.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Inventory.Entity;

namespace Inventory.Data
{
    public sealed class InvUserDAL
    {
        #region Function Block

        /// <summary>
        /// Every guid column is checked for NULL, so a NULL leaves the model's default value. The
        /// four text columns become empty strings on NULL through DBNull.ToString. Columns are read
        /// by name, so the view must return all seven.
        /// </summary>
        private static InvUserModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            InvUserModel invUser = new InvUserModel();

            if (iDataReader["GInvUserID"] != DBNull.Value)
                invUser.GInvUserID = new Guid(iDataReader["GInvUserID"].ToString());
            if (iDataReader["GInvID"] != DBNull.Value)
                invUser.GInvID = new Guid(iDataReader["GInvID"].ToString());
            if (iDataReader["GuCode"] != DBNull.Value)
                invUser.GuCode = new Guid(iDataReader["GuCode"].ToString());

            invUser.InvCode = iDataReader["InvCode"].ToString();
            invUser.InvName = iDataReader["InvName"].ToString();
            invUser.uName = iDataReader["uName"].ToString();
            invUser.uTitle = iDataReader["uTitle"].ToString();

            return invUser;
        }

        #endregion

        #region Insert

        /// <summary>
        /// لیست مورد نمایش کاربران به کدام انبار دسترسی دارند
        /// </summary>
        public static void Insert(List<InvUserModel> LstInvUser,
                                                  SqlConnection sqlcon = null,
                                                  SqlTransaction sqlTran = null,
                                                  string DatabaseName = "")
        {
            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The existence check inserts each pair at most once. A pair already in InvUser is
            // skipped, and so is a pair that appears again later in the list.
            sqlcomm.CommandText = "IF NOT EXISTS (SELECT TOP 1 1 FROM InvUser WHERE GInvID = @GInvID AND GuCode = @GuCode)"
                + "\r\n    INSERT INTO InvUser (GInvID, GuCode) VALUES (@GInvID, @GuCode)";

            // One command is reused for each item, so its parameters are cleared before each pair
            // is bound. An empty list runs no statement.
            foreach (InvUserModel invUser in LstInvUser)
            {
                sqlcomm.Parameters.Clear();
                sqlcomm.Parameters.AddWithValue("@GuCode", invUser.GuCode);
                sqlcomm.Parameters.AddWithValue("@GInvID", invUser.GInvID);
                sqlcomm.ExecuteNonQuery();
            }

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);
        }

        #endregion

        #region Select

        public static List<InvUserModel> SelectAll(SqlConnection sqlcon = null,
                                                                     SqlTransaction sqlTran = null,
                                                                     string DatabaseName = "")
        {
            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // This reads the view rather than the table, so the rows carry the extra code, name
            // and title columns that ConvertDataRowToObject maps.
            sqlcomm.CommandText = "SELECT * FROM View_InvUser";

            List<InvUserModel> retObjectList = new List<InvUserModel>();
            IDataReader iResult = sqlcomm.ExecuteReader();

            while (iResult.Read())
            {
                retObjectList.Add(ConvertDataRowToObject(iResult));
            }
            iResult.Close();

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);

            return retObjectList;
        }

        /// <summary>
        /// Returns every pair for one inventory. If there is no match, the list is empty.
        /// </summary>
        public static List<InvUserModel> SelectByGInvID(Guid gInvID,
                                                                  SqlConnection sqlcon = null,
                                                                  SqlTransaction sqlTran = null,
                                                                  string DatabaseName = "")
        {
            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcomm.CommandText = "SELECT * FROM View_InvUser WHERE GInvID = @GInvID";
            sqlcomm.Parameters.AddWithValue("@GInvID", gInvID);

            List<InvUserModel> retObjectList = new List<InvUserModel>();
            IDataReader iResult = sqlcomm.ExecuteReader();

            while (iResult.Read())
            {
                retObjectList.Add(ConvertDataRowToObject(iResult));
            }
            iResult.Close();

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);

            return retObjectList;
        }

        /// <summary>
        /// لیست مورد نمایش کاربران به کدام انبار دسترسی دارند
        /// </summary>
        public static List<InvUserModel> SelectAllByGuCode(Guid GuCode,
                                                                              SqlConnection sqlcon = null,
                                                                              SqlTransaction sqlTran = null,
                                                                              string DatabaseName = "")
        {
            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Filters the same view by user, which gives every inventory that user is paired with.
            sqlcomm.CommandText = "SELECT * FROM View_InvUser WHERE GuCode = @GuCode";
            sqlcomm.Parameters.AddWithValue("@GuCode", GuCode);

            List<InvUserModel> retObjectList = new List<InvUserModel>();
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

        #region Delete

        /// <summary>
        /// Rows are deleted by GInvUserID, the row's own guid, so each model must carry that id.
        /// ConvertDataRowToObject sets it whenever the view returns it non-NULL.
        /// </summary>
        public static void Delete(List<InvUserModel> LstInvUser,
                                                   SqlConnection sqlcon = null,
                                                   SqlTransaction sqlTran = null,
                                                   string DatabaseName = "")
        {
            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcomm.CommandText = "DELETE FROM InvUser WHERE GInvUserID = @GInvUserID";

            foreach (InvUserModel invUser in LstInvUser)
            {
                sqlcomm.Parameters.Clear();
                sqlcomm.Parameters.AddWithValue("@GInvUserID", invUser.GInvUserID);
                sqlcomm.ExecuteNonQuery();
            }

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);
        }

        /// <summary>
        /// لیست مورد نمایش کاربران به کدام انبار دسترسی دارند
        /// </summary>
        public static void DeleteAll(SqlConnection sqlcon = null,
                                                      SqlTransaction sqlTran = null,
                                                      string DatabaseName = "")
        {
            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // There is no WHERE clause, so every pair for every inventory and user is removed.
            sqlcomm.CommandText = "DELETE FROM InvUser";
            sqlcomm.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);
        }

        public static void DeleteByGInvID(Guid gInvID,
                                                        SqlConnection sqlcon = null,
                                                        SqlTransaction sqlTran = null,
                                                        string DatabaseName = "")
        {
            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Removes the pairs of all users for the given inventory.
            sqlcomm.CommandText = "DELETE FROM InvUser WHERE GInvID = @GInvID";
            sqlcomm.Parameters.AddWithValue("@GInvID", gInvID);
            sqlcomm.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);
        }

        #endregion

        #region InsertToOtherDB
        /// <summary>
        /// Copies pairs into the database named by DestinationSqlConnectionString, on a connection
        /// this method opens itself, outside any connection or transaction passed to the other
        /// methods. Only GInvID and GuCode are copied; GInvUserID is not. The existence check skips
        /// pairs the destination already has. The catch passes any exception on to the caller.
        /// </summary>
        public static void InsertToOtherDB(List<InvUserModel> LstInvUser, string DestinationSqlConnectionString)
        {
            string commandText = "IF NOT EXISTS (SELECT TOP 1 1 FROM [InvUser] WHERE [GInvID] = @GInvID AND [GuCode] = @GuCode) \r\nBEGIN \r\n" +
                "\tINSERT INTO InvUser (GInvID, GuCode) VALUES (@GInvID, @GuCode)\r\nEND";
            try
            {
                SqlConnection cnDestinationDB = new SqlConnection(DestinationSqlConnectionString);
                SqlCommand sqlcomm = cnDestinationDB.CreateCommand();
                sqlcomm.CommandText = commandText;
                cnDestinationDB.Open();

                foreach (InvUserModel invUser in LstInvUser)
                {
                    sqlcomm.Parameters.Clear();
                    sqlcomm.Parameters.AddWithValue("@GInvID", invUser.GInvID);
                    sqlcomm.Parameters.AddWithValue("@GuCode", invUser.GuCode);
                    sqlcomm.ExecuteNonQuery();
                }

                cnDestinationDB.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region InsertUpdate
        /// <summary>
        /// Replaces the table's contents with the given list. When the list has items, every
        /// existing row is deleted first and then each item is inserted. Passing sqlTran puts the
        /// delete and all the inserts under the caller's transaction.
        /// </summary>
        public static void InsertUpdate(List<InvUserModel> LstInvUser,
                                                        SqlConnection sqlcon = null,
                                                        SqlTransaction sqlTran = null,
                                                        string DatabaseName = "")
        {
            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // An empty list skips the delete, so the table is left as it was rather than emptied.
            // Passing zero items changes nothing; passing two distinct pairs leaves exactly those
            // two rows.
            if (LstInvUser.Count > 0)
            {
                sqlcomm.CommandText = "DELETE FROM InvUser";
                sqlcomm.ExecuteNonQuery();
            }

            // Unlike Insert, this INSERT has no existence check, so a pair listed twice is stored
            // twice. The earlier delete has already removed the old rows.
            sqlcomm.CommandText = "INSERT INTO InvUser (GInvID, GuCode) VALUES (@GInvID, @GuCode)";
            foreach (InvUserModel invUser in LstInvUser)
            {
                sqlcomm.Parameters.Clear();
                sqlcomm.Parameters.AddWithValue("@GInvID", invUser.GInvID);
                sqlcomm.Parameters.AddWithValue("@GuCode", invUser.GuCode);
                sqlcomm.ExecuteNonQuery();
            }

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);
        }
        #endregion
    }
}
