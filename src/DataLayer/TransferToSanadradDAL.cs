/*
 * Reads and writes the rows that link transfers to Sanadrad lines, and writes Sanad headers with
 * their Sanadrad lines, all through static methods on a class that is never instantiated. Each
 * public method gets a command from DorsanexConnectionManager.ConfigureCommand using the caller's
 * optional connection, transaction and database name. It then runs a stored procedure or an inline
 * SQL batch and passes the command's connection and the transaction to CloseConnection before it
 * returns. InsertSanad is the composite path: it inserts a header, then for every line calls
 * InsertSanadrad and Insert with the same connection arguments. SelectDistinctSanad yields objects
 * carrying only GSanadID, which is the field DeleteAll reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;
using Inventory.Entity;
namespace Inventory.Data
{
    /// <summary>
    /// Handles all DML and report functions to and from the Database
    /// </summary>
    public sealed class TransferToSanadradDAL
    {
        /// <summary>
        /// The private constructor blocks instances, so every member is reached statically.
        /// </summary>
        private TransferToSanadradDAL()
        {
        }

        #region Private methods

        /// <summary>
        /// Converts the IDataReader to TransferToSanadradModel
        /// </summary>
        /// <param name="iDataReader"></param>
        /// <returns></returns>
        static TransferToSanadradModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Fields whose column is DBNull keep the model's defaults, so a NULL id comes back as
            // a default Guid rather than null.
            TransferToSanadradModel objTransferToSanadrad = new TransferToSanadradModel();

            // Each column must exist in the result set, because the reader's name indexer throws
            // for an unknown column; this is why SelectDistinctSanad selects NULL placeholders for
            // the columns it does not need. The value goes through ToString into the Guid
            // constructor, so it must have a Guid's text form. GCompanyID is not read here, so
            // models built by this method always carry a default GCompanyID even though Insert
            // writes one.
            if (iDataReader["GTransferToSanadradID"] != DBNull.Value) objTransferToSanadrad.GTransferToSanadradID = new Guid(iDataReader["GTransferToSanadradID"].ToString());
            if (iDataReader["GTransferID"] != DBNull.Value) objTransferToSanadrad.GTransferID = new Guid(iDataReader["GTransferID"].ToString());
            if (iDataReader["GSanadradID"] != DBNull.Value) objTransferToSanadrad.GSanadradID = new Guid(iDataReader["GSanadradID"].ToString());
            if (iDataReader["GSanadID"] != DBNull.Value) objTransferToSanadrad.GSanadID = new Guid(iDataReader["GSanadID"].ToString());

            return objTransferToSanadrad;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Writes the TransferToSanadrad into the database
        /// </summary>
        /// <param name="TransferToSanadrad">TransferToSanadradModel to be inserted</param>
        ///<param name="sqlcon">SqlConnection to be used for connecting to DB</param>
        ///<param name="sqlTran">SqlTransaction Under which Command works</param>
        /// <returns>New Identity value</returns>
        public static Guid Insert(TransferToSanadradModel TransferToSanadrad,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The optional sqlcon, sqlTran and DatabaseName are passed through unchanged, so a
            // caller that shares one connection and transaction across several of these methods
            // keeps all of their commands together.
            using (SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName))
            {
                cmd.CommandText = "usp_TransferToSanadradInsert";
                cmd.CommandType = CommandType.StoredProcedure;

                // A default (unset) Guid is sent as DBNull instead of as a value, and the same
                // mapping is applied to each optional id in this class. The model's own
                // GTransferToSanadradID is not sent; the new id comes from the procedure.
                if (TransferToSanadrad.GCompanyID == new Guid()) cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value); else cmd.Parameters.AddWithValue("@GCompanyID", TransferToSanadrad.GCompanyID);
                if (TransferToSanadrad.GTransferID == new Guid()) cmd.Parameters.AddWithValue("@GTransferID", DBNull.Value); else cmd.Parameters.AddWithValue("@GTransferID", TransferToSanadrad.GTransferID);
                if (TransferToSanadrad.GSanadradID == new Guid()) cmd.Parameters.AddWithValue("@GSanadradID", DBNull.Value); else cmd.Parameters.AddWithValue("@GSanadradID", TransferToSanadrad.GSanadradID);
                if (TransferToSanadrad.GSanadID == new Guid()) cmd.Parameters.AddWithValue("@GSanadID", DBNull.Value); else cmd.Parameters.AddWithValue("@GSanadID", TransferToSanadrad.GSanadID);

                // The procedure must return the new id in the first column of the first row. A
                // missing or non-Guid value makes the Guid constructor throw FormatException, and
                // in that case CloseConnection below is not reached.
                Guid identity = new Guid(Convert.ToString(cmd.ExecuteScalar()));
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                return identity;
            }
        }

        /// <summary>
        /// Returns an instance of TransferToSanadradModel, if it exists
        /// </summary>
        /// <param name="gTransferToSanadradID">gTransferToSanadradID of the Requested row</param>
        ///<param name="sqlcon">SqlConnection to be used for connecting to DB</param>
        ///<param name="sqlTran">SqlTransaction Under which Command works</param>
        /// <returns>Instance of TransferToSanadradModel</returns>
        public static TransferToSanadradModel Select(Guid gTransferToSanadradID,
             SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Stays null when no row matches, so callers must check for null.
            TransferToSanadradModel TransferToSanadrad = null;
            using (SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName))
            {
                cmd.CommandText = "usp_TransferToSanadradSelect";
                cmd.CommandType = CommandType.StoredProcedure;

                // An unset id is sent as DBNull, so what the procedure returns for it depends on
                // the procedure.
                if (gTransferToSanadradID == new Guid()) cmd.Parameters.AddWithValue("@GTransferToSanadradID", DBNull.Value); else cmd.Parameters.AddWithValue("@GTransferToSanadradID", gTransferToSanadradID);

                IDataReader iDataReader = cmd.ExecuteReader();
                // Only the first row is mapped; any further rows are ignored.
                if (iDataReader.Read())
                {
                    TransferToSanadrad = ConvertDataRowToObject(iDataReader);
                }
                // The reader is closed before CloseConnection so that the connection is not handed
                // back with an open reader on it.
                iDataReader.Close();
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return TransferToSanadrad;
        }

        /// <summary>
        /// Returns the list of TransferToSanadradModel of the given transfer
        /// </summary>
        /// <param name="gTransferID">gTransferID of the Requested rows</param>
        ///<param name="sqlcon">SqlConnection to be used for connecting to DB</param>
        ///<param name="sqlTran">SqlTransaction Under which Command works</param>
        /// <returns>List of TransferToSanadradModel</returns>
        public static List<TransferToSanadradModel> SelectByGTransferID(Guid gTransferID,
 SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            using (SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName))
            {
                cmd.CommandText = "usp_TransferToSanadradSelectByGTransferID";
                cmd.CommandType = CommandType.StoredProcedure;

                // An unset transfer id is sent as DBNull rather than as a value.
                if(gTransferID==new Guid())cmd.Parameters.AddWithValue("@GTransferID", DBNull.Value);else cmd.Parameters.AddWithValue("@GTransferID", gTransferID);

                // The list is returned even when empty, so a transfer with no links yields an
                // empty list and never null.
                List<TransferToSanadradModel> lstTransferToSanadrad = new List<TransferToSanadradModel>();

                IDataReader iDataReader = cmd.ExecuteReader();
                while (iDataReader.Read())
                {
                    TransferToSanadradModel objTransferToSanadrad = ConvertDataRowToObject(iDataReader);
                    lstTransferToSanadrad.Add(objTransferToSanadrad);
                }
                iDataReader.Close();
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                return lstTransferToSanadrad;
            }
        }

        /// <summary>
        /// Returns the first value returned for the given transfer
        /// </summary>
        /// <param name="gTransferID">gTransferID of the Requested row</param>
        ///<param name="sqlcon">SqlConnection to be used for connecting to DB</param>
        ///<param name="sqlTran">SqlTransaction Under which Command works</param>
        /// <returns>Scalar value returned by the database</returns>
        public static object SelectByGTransferIDTop(Guid gTransferID,
 SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            using (SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName))
            {
                cmd.CommandText = "usp_TransferToSanadradSelectByGTransferIDTop";
                cmd.CommandType = CommandType.StoredProcedure;

                if (gTransferID == new Guid()) cmd.Parameters.AddWithValue("@GTransferID", DBNull.Value); else cmd.Parameters.AddWithValue("@GTransferID", gTransferID);

                // The raw scalar is returned uncast. Under ADO.NET rules it is null when the
                // procedure returns no rows and DBNull.Value when the first cell is NULL, so
                // callers must handle both.
                object value = cmd.ExecuteScalar();
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                return value;
            }
        }

        /// <summary>
        /// Returns a list of TransferToSanadradModel
        ///<param name="sqlcon">SqlConnection to be used for connecting to DB</param>
        ///<param name="sqlTran">SqlTransaction Under which Command works</param>
        /// </summary>
        public static List<TransferToSanadradModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            using (SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName))
            {
                cmd.CommandText = "usp_TransferToSanadradSelectAll";
                cmd.CommandType = CommandType.StoredProcedure;

                // Rows are mapped in the order the procedure returns them; no filtering or sorting
                // happens here.
                List<TransferToSanadradModel> lstTransferToSanadrad = new List<TransferToSanadradModel>();

                IDataReader iDataReader = cmd.ExecuteReader();
                while (iDataReader.Read())
                {
                    TransferToSanadradModel objTransferToSanadrad = ConvertDataRowToObject(iDataReader);
                    lstTransferToSanadrad.Add(objTransferToSanadrad);
                }
                iDataReader.Close();
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                return lstTransferToSanadrad;
            }
        }

        /// <summary>
        /// Updates the TransferToSanadrad into the database
        /// </summary>
        /// <param name="gTransferToSanadradID">Id to be updated</param>
        /// <param name="gCompanyID">New gCompanyID value</param>
        /// <param name="gTransferID">New gTransferID value</param>
        /// <param name="gSanadradID">New gSanadradID value</param>
        /// <param name="gSanadID">New gSanadID value</param>
        ///<param name="sqlcon">SqlConnection to be used for connecting to DB</param>
        ///<param name="sqlTran">SqlTransaction Under which Command works</param>
        public static void Update(Guid gTransferToSanadradID, Guid gCompanyID, Guid gTransferID, Guid gSanadradID, Guid gSanadID,
                               SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            using (SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName))
            {
                cmd.CommandText = "usp_TransferToSanadradUpdate";
                cmd.CommandType = CommandType.StoredProcedure;

                // Every column is sent, so each argument is written as given. An unset Guid goes
                // out as DBNull rather than leaving the stored value untouched in this command.
                if (gTransferToSanadradID == new Guid()) cmd.Parameters.AddWithValue("@GTransferToSanadradID", DBNull.Value); else cmd.Parameters.AddWithValue("@GTransferToSanadradID", gTransferToSanadradID);
                if (gCompanyID == new Guid()) cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value); else cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
                if (gTransferID == new Guid()) cmd.Parameters.AddWithValue("@GTransferID", DBNull.Value); else cmd.Parameters.AddWithValue("@GTransferID", gTransferID);
                if (gSanadradID == new Guid()) cmd.Parameters.AddWithValue("@GSanadradID", DBNull.Value); else cmd.Parameters.AddWithValue("@GSanadradID", gSanadradID);
                if (gSanadID == new Guid()) cmd.Parameters.AddWithValue("@GSanadID", DBNull.Value); else cmd.Parameters.AddWithValue("@GSanadID", gSanadID);

                cmd.ExecuteNonQuery();
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Deletes the TransferToSanadrad from the database whose id is same as specified
        /// </summary>
        /// <param name="gTransferToSanadradID">gTransferToSanadradID of the row to be deleted</param>
        ///<param name="sqlcon">SqlConnection to be used for connecting to DB</param>
        ///<param name="sqlTran">SqlTransaction Under which Command works</param>
        public static void Delete(Guid gTransferToSanadradID, SqlConnection sqlcon = null,
 SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            using (SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName))
            {
                cmd.CommandText = "usp_TransferToSanadradDelete";
                cmd.CommandType = CommandType.StoredProcedure;

                // An unset id is sent as DBNull, so what gets deleted for it depends on the
                // procedure.
                if (gTransferToSanadradID == new Guid()) cmd.Parameters.AddWithValue("@GTransferToSanadradID", DBNull.Value); else cmd.Parameters.AddWithValue("@GTransferToSanadradID", gTransferToSanadradID);

                cmd.ExecuteNonQuery();
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Deletes the TransferToSanadrad rows of the specified transfer from the database
        /// </summary>
        /// <param name="gTransferID">gTransferID of the rows to be deleted</param>
        ///<param name="sqlcon">SqlConnection to be used for connecting to DB</param>
        ///<param name="sqlTran">SqlTransaction Under which Command works</param>
        public static void DeleteByGTransferID(Guid gTransferID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            using (SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName))
            {
                cmd.CommandText = "usp_TransferToSanadradDeleteByGTransferID";
                cmd.CommandType = CommandType.StoredProcedure;

                // Removes every link row of the transfer in one call, not one row by id.
                if (gTransferID == new Guid()) cmd.Parameters.AddWithValue("@GTransferID", DBNull.Value); else cmd.Parameters.AddWithValue("@GTransferID", gTransferID);

                cmd.ExecuteNonQuery();
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Writes the Sanad into the database
        /// </summary>
        /// <param name="SanadM">SanadModel to be inserted</param>
        ///<param name="sqlcon">SqlConnection to be used for connecting to DB</param>
        ///<param name="sqlTran">SqlTransaction Under which Command works</param>
        /// <returns>New Identity value</returns>
        public static Guid InsertSanad(SanadModel SanadM, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            using (SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName))
            {
                cmd.CommandText = "usp_SanadInsertByGuid";
                cmd.CommandType = CommandType.StoredProcedure;

                // Unlike the optional ids elsewhere, the header fields go out exactly as held,
                // with no default-to-DBNull mapping.
                cmd.Parameters.AddWithValue("@SanadID", SanadM.SanadID);
                cmd.Parameters.AddWithValue("@GSanadID", SanadM.GSanadID);
                cmd.Parameters.AddWithValue("@SanadNo", SanadM.SanadNo);
                cmd.Parameters.AddWithValue("@SanadDate", SanadM.SanadDate);
                cmd.Parameters.AddWithValue("@SanadDesc", SanadM.SanadDesc);
                cmd.Parameters.AddWithValue("@OperKind", SanadM.OperKind);
                cmd.Parameters.AddWithValue("@GOperID", SanadM.GOperID);
                cmd.Parameters.AddWithValue("@Status", SanadM.Status);
                cmd.Parameters.AddWithValue("@FinancialYear", SanadM.FinancialYear);
                cmd.Parameters.AddWithValue("@CreatedBy", SanadM.CreatedBy);
                cmd.Parameters.AddWithValue("@CreatedDate", SanadM.CreatedDate);
                cmd.Parameters.AddWithValue("@LastUpdatedBy", SanadM.LastUpdatedBy);
                cmd.Parameters.AddWithValue("@LastUpdatedDate", SanadM.LastUpdatedDate);
                cmd.Parameters.AddWithValue("@OkBy", SanadM.OkBy);
                cmd.Parameters.AddWithValue("@OkDate", SanadM.OkDate);
                cmd.Parameters.AddWithValue("@ZamimeCount", SanadM.ZamimeCount);
                cmd.Parameters.AddWithValue("@GCompanyID", SanadM.GCompanyID);

                // Starts with default values; if the procedure returns no row, the lines and links
                // below receive this default GSanadID, and that default is also what the method
                // returns.
                SanadModel objSanad = new SanadModel();
                IDataReader iDataReader = cmd.ExecuteReader();
                if (iDataReader.Read())
                {
                    // Only SanadID, GSanadID, SanadNo and SanadDate are read back from the
                    // insert's result row.
                    if (iDataReader["SanadID"] != DBNull.Value) objSanad.SanadID = int.Parse(iDataReader["SanadID"].ToString());
                    if (iDataReader["GSanadID"] != DBNull.Value) objSanad.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
                    if (iDataReader["SanadNo"] != DBNull.Value) objSanad.SanadNo = iDataReader["SanadNo"].ToString();
                    if (iDataReader["SanadDate"] != DBNull.Value) objSanad.SanadDate = iDataReader["SanadDate"].ToString();
                }
                // The reader must be closed before the loop, because the nested inserts issue new
                // commands and a SqlConnection without multiple active result sets allows only one
                // open reader.
                iDataReader.Close();
                // Each input line is inserted and linked one by one. For example, a header with
                // three lines runs three InsertSanadrad calls and three Insert calls, giving three
                // link rows that all share the header's GSanadID.
                foreach (SanadradModel objSanadrad in SanadM.lstSanadrad)
                {
                    //ارتباط با سند ترافیک
                    TransferToSanadradModel objTransferToSanadrad = new TransferToSanadradModel();

                    // Overwrites the caller's line object with the new header's GSanadID, so the
                    // caller's lstSanadrad is modified in place.
                    objSanadrad.GSanadID = objSanad.GSanadID;
                    objTransferToSanadrad.GSanadradID = InsertSanadrad(objSanadrad, sqlcon, sqlTran, DatabaseName);
                    // The line's GSerialID is stored as the transfer id of the link row.
                    objTransferToSanadrad.GTransferID = objSanadrad.GSerialID;
                    objTransferToSanadrad.GSanadID = objSanad.GSanadID;
                    objTransferToSanadrad.GCompanyID = objSanadrad.GCompanyID;
                    // The link id returned by Insert is discarded; only the header's GSanadID
                    // comes out of this method.
                    Insert(objTransferToSanadrad, sqlcon, sqlTran, DatabaseName);
                }
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                return objSanad.GSanadID;
            }
        }



        /// <summary>
        /// Writes the Sanadrad into the database
        /// </summary>
        /// <param name="sanadrad">SanadradModel to be inserted</param>
        ///<param name="sqlcon">SqlConnection to be used for connecting to DB</param>
        ///<param name="sqlTran">SqlTransaction Under which Command works</param>
        /// <returns>New Identity value</returns>
        public static Guid InsertSanadrad(SanadradModel sanadrad, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Starts as a default Guid, but it is only returned after the scalar has been read,
            // because any exception leaves the method first.
            Guid GTemp = new Guid();
            using (SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName))
            {
                cmd.CommandText = "usp_SanadradInsertByGuid";
                cmd.CommandType = CommandType.StoredProcedure;

                // GSanadID is sent as given, with no default-to-DBNull mapping, so the caller must
                // already have set it (InsertSanad does so before calling).
                cmd.Parameters.AddWithValue("@GSanadID", sanadrad.GSanadID);
                // The account, sub-detail, currency type and company ids are optional, so their
                // default Guids are sent as DBNull.
                if (sanadrad.GAccID == new Guid()) cmd.Parameters.AddWithValue("@GAccID", DBNull.Value); else cmd.Parameters.AddWithValue("@GAccID", sanadrad.GAccID);
                cmd.Parameters.AddWithValue("@Debit", sanadrad.Debit);
                cmd.Parameters.AddWithValue("@Credit", sanadrad.Credit);
                cmd.Parameters.AddWithValue("@AccKind", sanadrad.AccKind);
                cmd.Parameters.AddWithValue("@SerialId", sanadrad.SerialId);
                cmd.Parameters.AddWithValue("@Description", sanadrad.Description);
                if (sanadrad.GSubDetailID == new Guid()) cmd.Parameters.AddWithValue("@GSubDetailID", DBNull.Value); else cmd.Parameters.AddWithValue("@GSubDetailID", sanadrad.GSubDetailID);
                if (sanadrad.GSubDetailID5 == new Guid()) cmd.Parameters.AddWithValue("@GSubDetailID5", DBNull.Value); else cmd.Parameters.AddWithValue("@GSubDetailID5", sanadrad.GSubDetailID5);
                if (sanadrad.GSubDetailID6 == new Guid()) cmd.Parameters.AddWithValue("@GSubDetailID6", DBNull.Value); else cmd.Parameters.AddWithValue("@GSubDetailID6", sanadrad.GSubDetailID6);
                if (sanadrad.GCurrencyTypeID == new Guid()) cmd.Parameters.AddWithValue("@GCurrencyTypeID", DBNull.Value); else cmd.Parameters.AddWithValue("@GCurrencyTypeID", sanadrad.GCurrencyTypeID);
                if (sanadrad.GCompanyID == new Guid()) cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value); else cmd.Parameters.AddWithValue("@GCompanyID", sanadrad.GCompanyID);
                cmd.Parameters.AddWithValue("@CurrencyPrice", sanadrad.CurrencyPrice);
                cmd.Parameters.AddWithValue("@CurrencyRate", sanadrad.CurrencyRate);

                // ToString is called directly on the scalar, so a procedure that returns no row
                // throws NullReferenceException here.
                GTemp = new Guid(cmd.ExecuteScalar().ToString());
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return GTemp;
        }

        /// <summary>
        /// Returns the distinct Sanads linked to the given transfers
        /// </summary>
        public static List<TransferToSanadradModel> SelectDistinctSanad(List<TransferToSanadradModel> LstOsts,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The early return is required: with no items, the string stays empty, Substring(1)
            // would throw ArgumentOutOfRangeException, and the SQL would read IN ().
            if (LstOsts.Count == 0) return new List<TransferToSanadradModel>();
            // Builds a quoted, braced Guid list from the GTransferID of each item. For example,
            // transfers A and B give ",'{A}','{B}'", and Substring(1) drops the leading comma to
            // leave "'{A}','{B}'".
            String GOstIDs = "";
            foreach (TransferToSanadradModel objTransfer in LstOsts)
            {
                // Duplicate transfer ids only repeat inside the IN list; DISTINCT in the query
                // still yields each GSanadID once.
                GOstIDs += ",'{" + objTransfer.GTransferID.ToString() + "}'";
            }
            using (SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName))
            {
                // The command runs as text (the default CommandType) with the ids written into the
                // statement, not passed as parameters. The NULL columns exist only so that
                // ConvertDataRowToObject finds every name it reads; the returned objects therefore
                // carry only GSanadID.
                cmd.CommandText =
                    @"SELECT DISTINCT GSanadID, NULL AS GTransferToSanadradID, NULL AS GTransferID, NULL AS GSanadradID
                            FROM         dbo.TransferToSanadrad
                            WHERE     GTransferID IN (" + GOstIDs.Substring(1) + ")";

                List<TransferToSanadradModel> lstTransferToSanadrad = new List<TransferToSanadradModel>();

                IDataReader iDataReader = cmd.ExecuteReader();
                while (iDataReader.Read())
                {
                    TransferToSanadradModel objTransferToSanadrad = ConvertDataRowToObject(iDataReader);
                    lstTransferToSanadrad.Add(objTransferToSanadrad);
                }
                iDataReader.Close();
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                return lstTransferToSanadrad;
            }
        }

        /// <summary>
        /// Deletes the given Sanads, their Sanadrads and their links to transfers
        /// </summary>
        public static void DeleteAll(List<TransferToSanadradModel> LstOsts,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The early return keeps Substring(1) from throwing on an empty string and keeps the
            // batch from holding an empty IN list.
            if (LstOsts.Count == 0) return;
            string GOstIDs = "";
            foreach (TransferToSanadradModel objTransfer in LstOsts)
            {
                // This list is built from GSanadID, not GTransferID, so it matches the output of
                // SelectDistinctSanad.
                GOstIDs += ",'{" + objTransfer.GSanadID.ToString() + "}'";
            }
            using (SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName))
            {
                // Three DELETE statements run as one batch over the same id list, in this order:
                // the tblSanadrad lines, then the tblSanad headers, then the TransferToSanadrad
                // link rows.
                cmd.CommandText =
                    @"DELETE FROM dbo.tblSanadrad WHERE GSanadID IN (" + GOstIDs.Substring(1) + @")
                                                           DELETE FROM dbo.tblSanad WHERE GSanadID IN (" + GOstIDs.Substring(1) + @")
                                                           DELETE FROM dbo.TransferToSanadrad WHERE GSanadID IN (" + GOstIDs.Substring(1) + @")";

                cmd.ExecuteNonQuery();
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Sets the final status of the transfers linked to a Sanad
        /// </summary>
        public static void UpdateTransferStatus(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            using (SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName))
            {
                // Takes no arguments and is not scoped to one Sanad: it sets FinalStatusCode on
                // every tblTransfer row whose GTransferID appears anywhere in TransferToSanadrad,
                // including rows linked earlier.
                cmd.CommandText = "UPDATE tblTransfer SET FinalStatusCode = 6 WHERE GTransferID IN (SELECT DISTINCT GTransferID FROM TransferToSanadrad)";

                cmd.ExecuteNonQuery();
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Converts the given Sanad into a consolidated Sanad
        /// </summary>
        public static void TajmiSanad(Guid gSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            using (SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName))
            {
                cmd.CommandText = "usp_ConvertTajmieSanadByGuid";
                cmd.CommandType = CommandType.StoredProcedure;
                // The id is sent as given, so a default Guid goes to the procedure as a value
                // rather than as DBNull.
                cmd.Parameters.AddWithValue("@GSanadID", gSanadID);
                cmd.ExecuteNonQuery();
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }

        #endregion
    }
}
