/*
 * Stores and loads detail rows that link a parent record's GUID to an attribute GUID and an
 * attribute-detail GUID, using stored procedures and AttributeDasteDetailModel objects. Details
 * are written one at a time with Insert but read and deleted as a whole set by parent key. Each
 * method builds its command through the connection manager from the optional connection,
 * transaction and database name. After the reader is closed or the command has run, it passes the
 * connection and transaction back to the manager's close routine.
 */
namespace Inventory.Data
{
    #region USING

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using Inventory.Entity;

    #endregion USING

    /// <summary>
    /// Summary description for AttributeDasteDetailDAL.
    /// </summary>
    public sealed class AttributeDasteDetailDAL
    {
        #region Constractor

        /// <summary>
        /// Private constructor to prevent instances of the class being created
        /// </summary>
        AttributeDasteDetailDAL() { }

        #endregion Constractor

        #region METHOD

        /// <summary>
        /// Maps the reader's current row after a successful Read(). Key columns holding DBNull keep
        /// the model's defaults, and each non-null GUID column must hold GUID text or the
        /// constructor throws.
        /// </summary>
        private static AttributeDasteDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            AttributeDasteDetailModel AttributeDasteDetail = new AttributeDasteDetailModel();
            if (iDataReader["AttributeDasteDetailID"] != DBNull.Value)
                AttributeDasteDetail.AttributeDasteDetailID = Int32.Parse(iDataReader["AttributeDasteDetailID"].ToString());

            if (iDataReader["GAttributeDasteDetailID"] != DBNull.Value)
                AttributeDasteDetail.GAttributeDasteDetailID = new Guid(iDataReader["GAttributeDasteDetailID"].ToString());

            if (iDataReader["GAttributeDasteID"] != DBNull.Value)
                AttributeDasteDetail.GAttributeDasteID = new Guid(iDataReader["GAttributeDasteID"].ToString());

            if (iDataReader["GAttributeID"] != DBNull.Value)
                AttributeDasteDetail.GAttributeID = new Guid(iDataReader["GAttributeID"].ToString());

            if (iDataReader["GAttributeDetailID"] != DBNull.Value)
                AttributeDasteDetail.GAttributeDetailID = new Guid(iDataReader["GAttributeDetailID"].ToString());

            // Code, value and name are read without a DBNull check and are set only here. Insert
            // sends none of them, so their values come entirely from what the select procedure
            // returns.
            AttributeDasteDetail.AttributeDetailCode = iDataReader["AttributeDetailCode"].ToString();
            AttributeDasteDetail.AttributeDetailValue = iDataReader["AttributeDetailValue"].ToString();
            AttributeDasteDetail.AttributeName = iDataReader["AttributeName"].ToString();
            return (AttributeDasteDetail);
        }

        #endregion METHOD

        #region PROCEDURE

        /// <summary>
        /// Adds one link row and returns the GUID key the procedure produces. The model's own
        /// detail key is not sent.
        /// </summary>
        public static Guid Insert(AttributeDasteDetailModel AttributeDasteDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_AttributeDasteDetailInsert";
            sqlcom.CommandType = CommandType.StoredProcedure;
            // Each reference key left at Guid.Empty is sent as SQL NULL. For example, a model with
            // only GAttributeID set passes NULL for both the parent key and the attribute-detail
            // key.
            if (AttributeDasteDetail.GAttributeDasteID == Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GAttributeDasteID", DBNull.Value);
            else 
                sqlcom.Parameters.AddWithValue("@GAttributeDasteID", AttributeDasteDetail.GAttributeDasteID);
            if (AttributeDasteDetail.GAttributeID == Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GAttributeID", DBNull.Value);
            else 
                sqlcom.Parameters.AddWithValue("@GAttributeID", AttributeDasteDetail.GAttributeID);
            if (AttributeDasteDetail.GAttributeDetailID == Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GAttributeDetailID", DBNull.Value);
            else 
                sqlcom.Parameters.AddWithValue("@GAttributeDetailID", AttributeDasteDetail.GAttributeDetailID);
            
            // The first column of the first result row must be GUID text, otherwise parsing throws
            // FormatException.
            Guid _GAttributeDasteDetail = new Guid(Convert.ToString(sqlcom.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return _GAttributeDasteDetail;
        }

        /// <summary>
        /// Returns all detail rows for one parent key in read order. An unknown key gives an empty
        /// list, not null.
        /// </summary>
        public static List<AttributeDasteDetailModel> SelectByGAttributeDasteID(Guid gAttributeDasteID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_AttributeDasteDetailSelectByGAttributeDasteID";
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@GAttributeDasteID", gAttributeDasteID);

            List<AttributeDasteDetailModel> LstAttributeDasteDetail = new List<AttributeDasteDetailModel>();

            IDataReader iDataReader = sqlcom.ExecuteReader();
            while (iDataReader.Read())
                LstAttributeDasteDetail.Add(ConvertDataRowToObject(iDataReader));

            // The reader must be closed before the connection is handed back, since a connection
            // with an open reader cannot run other commands.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return (LstAttributeDasteDetail);
        }

        /// <summary>
        /// Removes all detail rows for the parent key in one command. The key is sent as given,
        /// without mapping Guid.Empty to NULL.
        /// </summary>
        public static void DeleteByGAttributeDasteID(Guid gAttributeDasteID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_AttributeDasteDetailDeleteByGAttributeDasteID";
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@GAttributeDasteID", gAttributeDasteID);
            sqlcom.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        #endregion PROCEDURE
    }
}
