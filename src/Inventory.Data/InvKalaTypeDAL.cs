/*
 * Reads every item type in the InvKalaType table into InvKalaTypeModel objects. Each row is mapped
 * through ConvertDataRowToObject, and the reader is closed before CloseConnection is called.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Inventory.Entity;

namespace Inventory.Data
{
    public sealed class InvKalaTypeDAL
    {
        #region Constructor

        /// <summary>
        /// Instances cannot be created; the class is reached through its static SelectAll.
        /// </summary>
        private InvKalaTypeDAL()
        { }

        #endregion

        #region Function Block

        private static InvKalaTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            InvKalaTypeModel invKalaType = new InvKalaTypeModel();

            invKalaType.InvKalaTypeName = iDataReader["InvKalaTypeName"].ToString();

            // Neither id has a NULL check. A NULL becomes an empty string, which makes the Guid
            // constructor or int.Parse throw FormatException and ends SelectAll with that
            // exception.
            invKalaType.GInvKalaTypeID = new Guid(iDataReader["GInvKalaTypeID"].ToString());
            invKalaType.InvKalaTypeID = int.Parse(iDataReader["InvKalaTypeID"].ToString());

            return invKalaType;
        }

        #endregion

        #region Select

        public static List<InvKalaTypeModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string commandText = "SELECT * FROM InvKalaType";

            SqlCommand sqlcomm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcomm.CommandText = commandText;

            IDataReader iResult = sqlcomm.ExecuteReader();

            List<InvKalaTypeModel> retObjectList = new List<InvKalaTypeModel>();
            // An empty table returns an empty list rather than null.
            while (iResult.Read())
            {
                retObjectList.Add(ConvertDataRowToObject(iResult));
            }
            iResult.Close();

            DorsanexConnectionManager.CloseConnection(sqlcomm.Connection, sqlTran);

            return retObjectList;
        }

        #endregion


    }
}
