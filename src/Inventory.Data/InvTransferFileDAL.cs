/*
 * Stamps a company ID onto rows of a caller-named table whose GCompanyID is still NULL and whose
 * caller-named column equals a given value, using a command supplied by the connection manager.
 */
using System;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;
using Inventory.Entity;
using JalnovoAcc.Model;
using JalnovoAcc.Data;

namespace Inventory.Data
{
    public sealed class InvTransferFileDAL : BaseData
    {
        #region Constructor

        /// <summary>
        /// Private, so the class is reached only through its static methods.
        /// </summary>
        private InvTransferFileDAL() { }

        #endregion

        #region Update

        public static void UpdateGCompanyID(string TableName,
                                                string CondField,
                                                string CondValue,
                                                Guid gCompanyID,
                                                SqlConnection sqlcon = null,
                                                SqlTransaction sqlTran = null,
                                                string DatabaseName = "")
        {
            // The IS NULL test leaves rows that already have a company untouched, so repeating the
            // call changes nothing. Table and column names go into the text as given; only the
            // values are parameters.
            string commandText =
                "UPDATE " + TableName  +
                " SET GCompanyID = @GCompanyID"
                + " WHERE GCompanyID IS NULL AND " + CondField + " = @CondValue";

            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcomm.CommandText = commandText;
            sqlcomm.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            // A null CondValue is sent as an empty string, so it matches rows holding '' rather
            // than NULL rows.
            sqlcomm.Parameters.AddWithValue("@CondValue", (object)CondValue ?? string.Empty);

            sqlcomm.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);
        }

        #endregion


    }
}
