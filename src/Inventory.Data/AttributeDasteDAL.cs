/*
 * Reads and writes one kind of record through stored procedures, converting between reader rows
 * and AttributeDasteModel objects. Every public method asks the connection manager for a command
 * built from the optional connection, transaction and database name. It then sets a procedure name
 * and parameters, runs the command, and hands the command's connection and the transaction to the
 * manager's close routine. Reads share the private row mapper, and writes replace null text with
 * empty strings before sending. The constructor is private, so the class is used only through its
 * static methods.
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
    /// Summary description for AttributeDasteDAL.
    /// </summary>
    public sealed class AttributeDasteDAL
    {
        #region Constractor

        /// <summary>
        /// Private constructor to prevent instances of the class being created
        /// </summary>
        AttributeDasteDAL() { }

        #endregion Constractor

        #region METHOD

        /// <summary>
        /// Builds a model from the reader's current row, so the caller must first call Read() and
        /// get true. Key columns holding DBNull are skipped, which leaves the model's default for
        /// that property.
        /// </summary>
        private static AttributeDasteModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            AttributeDasteModel AttributeDaste = new AttributeDasteModel();
            // Parses the integer key through its string form, so the column must hold text that is
            // a valid Int32 or Int32.Parse throws.
            if (iDataReader["AttributeDasteID"] != DBNull.Value)
                AttributeDaste.AttributeDasteID = Int32.Parse(iDataReader["AttributeDasteID"].ToString());
            
            // The GUID key is rebuilt from text, so a non-null value not in a GUID format makes
            // the constructor throw FormatException.
            if (iDataReader["GAttributeDasteID"] != DBNull.Value)
                AttributeDaste.GAttributeDasteID = new Guid(iDataReader["GAttributeDasteID"].ToString());

            // Text columns get no DBNull check, so a null column comes through as DBNull's string
            // form and never as a null reference.
            AttributeDaste.AttributeDasteNo = iDataReader["AttributeDasteNo"].ToString();
            AttributeDaste.AttributeDasteTitle = iDataReader["AttributeDasteTitle"].ToString();

            return (AttributeDaste);
        }

        #endregion METHOD

        #region PROCEDURE

        /// <summary>
        /// Creates a record and returns the GUID key the procedure produces. No key is sent, so any
        /// GUID already on the passed model is ignored, and this method does not write the new key
        /// back to the model.
        /// </summary>
        public static Guid Insert(AttributeDasteModel AttributeDaste, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_AttributeDasteInsert";
            sqlcom.CommandType = CommandType.StoredProcedure;
            // Null text is sent as an empty string so the parameter always carries a value; a
            // plain null given to AddWithValue would count as a parameter that was not supplied.
            if (AttributeDaste.AttributeDasteNo == null)
                sqlcom.Parameters.AddWithValue("@AttributeDasteNo", "");
            else 
                sqlcom.Parameters.AddWithValue("@AttributeDasteNo", AttributeDaste.AttributeDasteNo);
            if (AttributeDaste.AttributeDasteTitle == null)
                sqlcom.Parameters.AddWithValue("@AttributeDasteTitle", "");
            else 
                sqlcom.Parameters.AddWithValue("@AttributeDasteTitle", AttributeDaste.AttributeDasteTitle);
            
            // Reads the first column of the first result row as text and parses it, so the
            // procedure must return the new key in GUID text form or new Guid throws.
            Guid _GAttributeDaste = new Guid(Convert.ToString(sqlcom.ExecuteScalar()));
            // The scalar is read before the close call because the result can only be fetched
            // while the connection is open.
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return _GAttributeDaste;
        }

        /// <summary>
        /// Returns the record whose GUID key matches, or null when the procedure yields no row, so
        /// callers must test for null.
        /// </summary>
        public static AttributeDasteModel Select(Guid gAttributeDasteID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_AttributeDasteSelect";
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@GAttributeDasteID", gAttributeDasteID);
            IDataReader iDataReader = sqlcom.ExecuteReader();
            AttributeDasteModel AttributeDaste = null;

            // Only the first row is mapped, and any further rows are ignored.
            if (iDataReader.Read())
                AttributeDaste = ConvertDataRowToObject(iDataReader);

            // The reader is closed before the connection is handed back, because a connection with
            // an open reader cannot run other commands.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return (AttributeDaste);
        }

        /// <summary>
        /// Returns every row the procedure yields as models, in read order. With no rows the list
        /// is empty, never null.
        /// </summary>
        public static List<AttributeDasteModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_AttributeDasteSelectAll";
            sqlcom.CommandType = CommandType.StoredProcedure;

            List<AttributeDasteModel> LstAttributeDaste = new List<AttributeDasteModel>();

            IDataReader iDataReader = sqlcom.ExecuteReader();
            while (iDataReader.Read())
                LstAttributeDaste.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return (LstAttributeDaste);
        }

        /// <summary>
        /// Runs the same procedure as SelectAll but returns the raw result through the manager's
        /// dataset helper, for callers that want tables instead of models.
        /// </summary>
        public static DataSet SelectAllByDataSet(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_AttributeDasteSelectAll";
            sqlcom.CommandType = CommandType.StoredProcedure;

            DataSet dataSet = DorsanexConnectionManager.ExecuteDataset(sqlcom);
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return (dataSet);
        }

        /// <summary>
        /// Writes the model's number and title to the record identified by its GUID key.
        /// </summary>
        public static void Update(AttributeDasteModel AttributeDaste, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_AttributeDasteUpdate";
            sqlcom.CommandType = CommandType.StoredProcedure;
            // An unset key, such as Guid.Empty on a model created with new, is sent as SQL NULL
            // instead of as a GUID value.
            if (AttributeDaste.GAttributeDasteID == Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GAttributeDasteID", DBNull.Value);
            else 
                sqlcom.Parameters.AddWithValue("@GAttributeDasteID", AttributeDaste.GAttributeDasteID);
            if (AttributeDaste.AttributeDasteNo == null)
                sqlcom.Parameters.AddWithValue("@AttributeDasteNo", "");
            else 
                sqlcom.Parameters.AddWithValue("@AttributeDasteNo", AttributeDaste.AttributeDasteNo);
            if (AttributeDaste.AttributeDasteTitle == null)
                sqlcom.Parameters.AddWithValue("@AttributeDasteTitle", "");
            else 
                sqlcom.Parameters.AddWithValue("@AttributeDasteTitle", AttributeDaste.AttributeDasteTitle);
            // The affected-row count is discarded, so a key that matches nothing raises no error
            // here.
            sqlcom.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Unlike Update, this passes the key as given, with no mapping from Guid.Empty to NULL.
        /// </summary>
        public static void Delete(Guid gAttributeDasteID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_AttributeDasteDelete";
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@GAttributeDasteID", gAttributeDasteID);
            sqlcom.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }
        #endregion PROCEDURE
    }
}
