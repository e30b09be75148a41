/*
 * Reads and writes other-cost stock types in the OtherCostStockType table. Select, update and
 * delete find a type by the GOtherCostStockTypeID guid. GetNewCode only computes a code and Insert
 * only stores what it is given, so a caller that wants the next code runs both. Likewise,
 * CanDelete only reports references from OtherCostStock and Delete does not check them. Each
 * database method builds its command through ConfigureCommand, passing the optional connection,
 * transaction and database name, and finishes with CloseConnection.
 */
using System;
using System.Collections.Generic;
using DORSANEX.CommonLibrary;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public sealed class OtherCostStockTypeDAL
    {
        #region Function Block
        /// <summary>
        /// Both ids are checked for NULL, so a NULL leaves the model's default value. Code and name
        /// become empty strings on NULL.
        /// </summary>
        private static OtherCostStockTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            OtherCostStockTypeModel newOtherCostStockType = new OtherCostStockTypeModel();

            newOtherCostStockType.OtherCostStockTypeCode = iDataReader["OtherCostStockTypeCode"].ToString();
            newOtherCostStockType.OtherCostStockTypeName = iDataReader["OtherCostStockTypeName"].ToString();

            if (iDataReader["GOtherCostStockTypeID"] != DBNull.Value)
                newOtherCostStockType.GOtherCostStockTypeID = new Guid(iDataReader["GOtherCostStockTypeID"].ToString());
            if (iDataReader["OtherCostStockTypeID"] != DBNull.Value)
                newOtherCostStockType.OtherCostStockTypeID = int.Parse(iDataReader["OtherCostStockTypeID"].ToString());

            return newOtherCostStockType;
        }
        #endregion

        #region Insert
        public static void Insert(OtherCostStockTypeModel OtherCostStockType,
                                         SqlConnection sqlcon = null,
                                         SqlTransaction sqlTran = null,
                                         string DatabaseName = "")
        {
            // Only code and name are written; the model's id fields are not used here.
            String commandText = "INSERT INTO OtherCostStockType (OtherCostStockTypeCode, OtherCostStockTypeName) " +
                "VALUES (@OtherCostStockTypeCode, @OtherCostStockTypeName)";

            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcomm.CommandText = commandText;
            sqlcomm.Parameters.AddWithValue("@OtherCostStockTypeCode", OtherCostStockType.OtherCostStockTypeCode);
            sqlcomm.Parameters.AddWithValue("@OtherCostStockTypeName", OtherCostStockType.OtherCostStockTypeName);

            sqlcomm.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);
        }
        #endregion

        #region Select

        public static OtherCostStockTypeModel Select(Guid GOtherCostStockTypeID,
                                                     SqlConnection sqlcon = null,
                                                     SqlTransaction sqlTran = null,
                                                     string DatabaseName = "")
        {
            OtherCostStockTypeModel newOtherCostStockTypeModel = null;

            String commandText = "SELECT * FROM OtherCostStockType" +
            " WHERE GOtherCostStockTypeID = @GOtherCostStockTypeID";

            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcomm.CommandText = commandText;
            sqlcomm.Parameters.AddWithValue("@GOtherCostStockTypeID", GOtherCostStockTypeID);

            // The reader is closed before CloseConnection, so a connection the caller keeps using
            // is not left holding an open reader.
            IDataReader iResult = sqlcomm.ExecuteReader();
            // Only the first matching row is mapped. If nothing matches, the method returns null.
            if (iResult.Read())
            {
                newOtherCostStockTypeModel = ConvertDataRowToObject(iResult);
            }
            iResult.Close();

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);

            return newOtherCostStockTypeModel;

        }
        public static List<OtherCostStockTypeModel> SelectAll(SqlConnection sqlcon = null,
                                                   SqlTransaction sqlTran = null,
                                                   string DatabaseName = "")
        {
            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcomm.CommandText = "SELECT * FROM OtherCostStockType";

            List<OtherCostStockTypeModel> retObjectList = new List<OtherCostStockTypeModel>();
            IDataReader iResult = sqlcomm.ExecuteReader();

            // An empty table gives an empty list.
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
        public static void Update(OtherCostStockTypeModel OtherCostStockType,
                                         SqlConnection sqlcon = null,
                                         SqlTransaction sqlTran = null,
                                         string DatabaseName = "")
        {
            string commandText = "UPDATE OtherCostStockType" +
            " SET OtherCostStockTypeCode = @OtherCostStockTypeCode, OtherCostStockTypeName = @OtherCostStockTypeName" +
            " WHERE GOtherCostStockTypeID = @GOtherCostStockTypeID";

            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcomm.CommandText = commandText;
            // SqlClient binds parameters by name, so adding @GOtherCostStockTypeID first does not
            // need to match the order in the SQL text. If no row matches, nothing changes.
            sqlcomm.Parameters.AddWithValue("@GOtherCostStockTypeID", OtherCostStockType.GOtherCostStockTypeID);
            sqlcomm.Parameters.AddWithValue("@OtherCostStockTypeCode", OtherCostStockType.OtherCostStockTypeCode);
            sqlcomm.Parameters.AddWithValue("@OtherCostStockTypeName", OtherCostStockType.OtherCostStockTypeName);

            sqlcomm.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);
        }
        #endregion

        #region Delete

        public static void Delete(Guid GOtherCostStockTypeID,
                                         SqlConnection sqlcon = null,
                                         SqlTransaction sqlTran = null,
                                         string DatabaseName = "")
        {
            string commandText = "DELETE FROM OtherCostStockType WHERE GOtherCostStockTypeID = @GOtherCostStockTypeID";

            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcomm.CommandText = commandText;
            sqlcomm.Parameters.AddWithValue("@GOtherCostStockTypeID", GOtherCostStockTypeID);

            sqlcomm.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);
        }

        #endregion
        #region Other Methods
        /// <summary>
        /// Computes the next code as the largest existing code plus one, left-padded with zeros to
        /// four characters. An empty table gives ISNULL(NULL, 0) + 1 = 1, which is returned as
        /// "0001". A largest code of "0042" casts to 42 and gives "0043". PadLeft never truncates,
        /// so 9999 leads to "10000".
        /// </summary>
        public static String GetNewCode(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Every stored code must convert to INT, or the CAST fails and ExecuteScalar throws
            // SqlException. Codes are compared as numbers, so "100" counts as larger than "0099".
            sqlcomm.CommandText = "SELECT ISNULL(MAX(CAST(OtherCostStockTypeCode AS INT)), 0) + 1 FROM OtherCostStockType";
            List<OtherCostStockTypeModel> retObjectList = new List<OtherCostStockTypeModel>();
            // Nothing is inserted or reserved here; the returned code is only used once a later
            // Insert stores it.
            String strCode = sqlcomm.ExecuteScalar().ToString().PadLeft(4, '0');

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);

            return strCode;
        }

        /// <summary>
        /// Returns false when any OtherCostStock row references the given type, and true when none
        /// does.
        /// </summary>
        public static bool CanDelete(Guid GOtherCostStockTypeID,
                                                        SqlConnection sqlcon = null,
                                                        SqlTransaction sqlTran = null,
                                                        string DatabaseName = "")
        {
            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcomm.CommandText = "SELECT TOP 1 1 FROM OtherCostStock WHERE GOtherCostStockTypeID = @GOtherCostStockTypeID";
            sqlcomm.Parameters.AddWithValue("@GOtherCostStockTypeID", GOtherCostStockTypeID);        

            object objResult = sqlcomm.ExecuteScalar();

            // The connection is released before the result is checked, because objResult is
            // already in memory.
            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);

            bool ret = true;
            // ExecuteScalar gives null when no row matches and 1 from TOP 1 1 when one does, so
            // only a found row sets ret to false.
            if ((objResult != null) && (objResult.ToString() == "1"))
                ret = false;
            return ret;
        }
        #endregion
    }
}
