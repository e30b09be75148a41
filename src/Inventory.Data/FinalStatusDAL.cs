/*
 * Reads final-status rows from the database and turns each into a FinalStatusModel. Select fetches
 * one status by its code through a stored procedure, and SelectAll reads the whole FinalStatus
 * table. Both build their models through ConvertDataRowToObject and then call CloseConnection with
 * the command's connection and the caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Inventory.Entity;

namespace Inventory.Data
{
    public sealed class FinalStatusDAL
    {
        #region Constructor

        /// <summary>
        /// The constructor is private, so the class is reached only through its static members.
        /// </summary>
        private FinalStatusDAL() { }

        #endregion

        #region Function Block

        private static FinalStatusModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            FinalStatusModel atel = new FinalStatusModel();

            atel.Title = iDataReader["Title"].ToString();
            // Code is parsed as a byte, so a stored value outside 0 to 255 throws
            // OverflowException. A NULL Code leaves the model's default value. A NULL Title
            // becomes an empty string through DBNull.ToString.
            if (iDataReader["Code"] != DBNull.Value)
                atel.Code = byte.Parse(iDataReader["Code"].ToString());

            return atel;
        }

        #endregion

        #region Select
        public static FinalStatusModel Select(int code,
                                                 SqlConnection sqlcon = null,
                                                 SqlTransaction sqlTran = null,
                                                 string DatabaseName = "")
        {
            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcomm.CommandText = "usp_FinalStatusSelectByFinalStatusId";
            sqlcomm.CommandType = CommandType.StoredProcedure;
            sqlcomm.Parameters.AddWithValue("@Code", code);

            FinalStatusModel retObject = null;

            using (IDataReader iResult = sqlcomm.ExecuteReader())
            {
                // Only the first returned row is mapped. If the procedure returns no row, the
                // method returns null.
                if (iResult.Read())
                {
                    retObject = ConvertDataRowToObject(iResult);
                }
            }

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);

            return retObject;

        }

        public static List<FinalStatusModel> SelectAll(SqlConnection sqlcon = null,
                                              SqlTransaction sqlTran = null,
                                              string DatabaseName = "")
        {
            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcomm.CommandText = "SELECT * FROM FinalStatus";

            List<FinalStatusModel> retObjectList = new List<FinalStatusModel>();
            // The try/finally makes sure CloseConnection runs even when reading throws. An empty
            // table gives an empty list, not null.
            try
            {
                using (IDataReader iResult = sqlcomm.ExecuteReader())
                {
                    while (iResult.Read())
                    {
                        retObjectList.Add(ConvertDataRowToObject(iResult));
                    }
                }
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);
            }

            return retObjectList;
        }

        #endregion
    }
}
