/*
 * Maps rows of the Montaj table to MontajModel objects and writes them back, using stored
 * procedures and inline SQL. Every public method takes an optional connection, transaction and
 * database name and builds its command from them through the shared connection manager. It runs
 * the command and then passes the connection and transaction back to that manager, so one
 * connection and transaction can be handed to several calls. The three methods that return
 * MontajModel turn each reader row into a model through ConvertDataRowToObject. In most key
 * columns a Guid.Empty in the model is written as SQL NULL. The two GetNext methods compute the
 * next sequential number per financial year.
 */
using JalnovoDataAccess;
using DORSANEX.CommonLibrary;
using Inventory.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Inventory.Data
{
    /// <summary>
    /// Represents entity for Montaj table
    /// </summary>
    public sealed class MontajDAL
    {
        #region --------- Methods -------------
        /// <summary>
        /// Create a new Montaj object
        /// </summary>
        /// <param name="iDataReader">A IDataReader</param>	
        /// <returns>A Montaj entity </returns>
        private static MontajModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Builds a model from the reader's current row, so Read() must already have returned
            // true. The reader must expose every column named below, including StatusName, or the
            // lookup by name throws. Guid and numeric columns are parsed only when they are not
            // DBNull; otherwise they keep the model's default values.
            var entity                  = new MontajModel();

            if (iDataReader["GMontajID"]                != DBNull.Value) entity.GMontajID               = new Guid(iDataReader["GMontajID"].ToString() ?? string.Empty);
                                         // Text columns have no DBNull check. DBNull.ToString()
                                         // returns an empty string, so a NULL MontajNo, MontajAtf,
                                         // MontajDate or MontajDescription becomes "".
                                         entity.MontajNo                = iDataReader["MontajNo"]       .ToString() ?? string.Empty;
                                         entity.MontajAtf               = iDataReader["MontajAtf"]      .ToString() ?? string.Empty;
                                         entity.MontajDate              = iDataReader["MontajDate"]     .ToString() ?? string.Empty;
                                         entity.MontajDescription       = iDataReader["MontajDescription"].ToString() ?? string.Empty;
                                         // IsMontaj has no DBNull check. bool.Parse accepts only
                                         // "True" or "False", ignoring case, so a NULL column
                                         // yields "" and throws FormatException. This column must
                                         // therefore be non-null in every row read here.
                                         entity.IsMontaj                = bool.Parse(iDataReader["IsMontaj"].ToString() ?? string.Empty);
            if (iDataReader["GSanadID"]                 != DBNull.Value) entity.GSanadID                = new Guid(iDataReader["GSanadID"].ToString() ?? string.Empty);
            if (iDataReader["OperKind"]                 != DBNull.Value) entity.OperKind                = byte.Parse(iDataReader["OperKind"].ToString() ?? string.Empty);
            if (iDataReader["GOperID"]                  != DBNull.Value) entity.GOperID                 = new Guid(iDataReader["GOperID"].ToString() ?? string.Empty);
            if (iDataReader["GCompanyID"]               != DBNull.Value) entity.GCompanyID              = new Guid(iDataReader["GCompanyID"].ToString() ?? string.Empty);
            // Parsing goes through the value's text, so the column's text must fit Int32; a value
            // too large for it makes Int32.Parse throw OverflowException.
            if (iDataReader["FinancialYear"]            != DBNull.Value) entity.FinancialYear           = Int32.Parse(iDataReader["FinancialYear"].ToString() ?? string.Empty);
            if (iDataReader["CreatedBy"]                != DBNull.Value) entity.CreatedBy               = new Guid(iDataReader["CreatedBy"].ToString() ?? string.Empty);
                                         entity.CreatedDate             = iDataReader["CreatedDate"]    .ToString() ?? string.Empty;
            if (iDataReader["LastUpdatedBy"]            != DBNull.Value) entity.LastUpdatedBy           = new Guid(iDataReader["LastUpdatedBy"].ToString() ?? string.Empty);
                                         entity.LastUpdatedDate         = iDataReader["LastUpdatedDate"].ToString() ?? string.Empty;
                                   if (iDataReader["MontajID"]          != DBNull.Value) entity.MontajID                = int.Parse(iDataReader["MontajID"].ToString() ?? string.Empty);
                                   if (iDataReader["StatusCode"]        != DBNull.Value) entity.StatusCode              = byte.Parse(iDataReader["StatusCode"].ToString() ?? string.Empty);
                                      // StatusName comes from the FinalStatus join in
                                      // SelectByOperKind's query. The procedures behind Select and
                                      // SelectAll use this same converter, so they must return a
                                      // column with this name as well.
                                      entity.StatusName                = iDataReader["StatusName"].ToString() ?? string.Empty;
            return entity;
        }

        /// <summary>
        /// The Insert method inserts a new record into the table
        /// </summary>	
        public static Guid Insert(MontajModel Montaj, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Sends the model to usp_MontajInsert and returns the Guid that the procedure yields
            // as its scalar result.
            SqlCommand   iDbCommand                 = DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,DatabaseName);
            iDbCommand.CommandText                   = "usp_MontajInsert";
            iDbCommand.CommandType                   = CommandType.StoredProcedure;

            iDbCommand         .Parameters.AddWithValue("@MontajNo", Montaj.MontajNo);
            iDbCommand         .Parameters.AddWithValue("@MontajAtf", Montaj.MontajAtf);
            iDbCommand         .Parameters.AddWithValue("@MontajDate", Montaj.MontajDate);
            iDbCommand         .Parameters.AddWithValue("@MontajDescription", Montaj.MontajDescription);
            iDbCommand         .Parameters.AddWithValue("@IsMontaj", Montaj.IsMontaj);
            // GSanadID is always sent as NULL on insert. In this class, only UpdateStatus writes a
            // value to that column.
            iDbCommand         .Parameters.AddWithValue("@GSanadID", DBNull.Value);
            iDbCommand         .Parameters.AddWithValue("@OperKind", Montaj.OperKind);
            // Guid.Empty means "not set" and is stored as NULL. OperKind and FinancialYear have no
            // such mapping and are sent exactly as they are in the model.
            if (Montaj.GOperID == Guid.Empty) iDbCommand       .Parameters.AddWithValue("@GOperID", DBNull.Value); else iDbCommand    .Parameters.AddWithValue("@GOperID", Montaj.GOperID);
            if (Montaj.GCompanyID == Guid.Empty) iDbCommand    .Parameters.AddWithValue("@GCompanyID", DBNull.Value); else iDbCommand .Parameters.AddWithValue("@GCompanyID", Montaj.GCompanyID);
                                      iDbCommand  .Parameters.AddWithValue("@FinancialYear", Montaj.FinancialYear);
            if (Montaj.CreatedBy == Guid.Empty) iDbCommand      .Parameters.AddWithValue("@CreatedBy", DBNull.Value); else iDbCommand .Parameters.AddWithValue("@CreatedBy", Montaj.CreatedBy);
                                      iDbCommand  .Parameters.AddWithValue("@CreatedDate", Montaj.CreatedDate);
            if (Montaj.LastUpdatedBy == Guid.Empty) iDbCommand  .Parameters.AddWithValue("@LastUpdatedBy", DBNull.Value);
                               // A new row always starts with an empty LastUpdatedDate string and
                               // StatusCode 1, whatever the model holds.
                               iDbCommand                       .Parameters.AddWithValue("@LastUpdatedDate", "");
                               iDbCommand                       .Parameters.AddWithValue("@StatusCode", 1);
            
            // ExecuteScalar reads the first column of the first row. If no row comes back,
            // Convert.ToString(null) gives "", and new Guid("") throws FormatException.
            var newGuid = new Guid(Convert.ToString(iDbCommand.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(iDbCommand.Connection, sqlTran);
            return newGuid;
        }

        /// <summary>
        /// The GetNextAtfNo Method 
        /// </summary>	
        public static string GetNextAtfNo(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Casts every MontajAtf of the given year to bigint, so each must be numeric text or
            // the query fails. ISNULL turns an empty year into 0, so the first number is 1.
            // Example: if the highest MontajAtf is 41, the query returns 42.
            const string strSqlCommand = "SELECT ISNULL(MAX(CAST(MontajAtf AS Bigint)), 0) + 1 FROM Montaj WHERE FinancialYear = @FinancialYear";
            var iDbCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            iDbCommand.CommandText = strSqlCommand;
            iDbCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // The aggregate always returns exactly one row, so ExecuteScalar is not null here.
            // PadLeft pads to six characters: 42 becomes "000042" and 1 becomes "000001". A value
            // with six or more digits, such as 1234567, is returned unchanged.
            var iRecordsAffected = iDbCommand.ExecuteScalar().ToString().PadLeft(6,'0');
            DorsanexConnectionManager.CloseConnection(iDbCommand.Connection, sqlTran);
            return iRecordsAffected;
        }

        /// <summary>
        /// The Select method selects a record from the table
        /// </summary>	
        public static MontajModel Select(Guid gMontajID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Stays null when the procedure returns no row, so callers receive null for an id that
            // is not found.
            MontajModel entity = null;
            SqlCommand iDbCommand                   = DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,DatabaseName);
            iDbCommand.CommandText                   = "usp_MontajSelect";
            iDbCommand.CommandType                   = CommandType.StoredProcedure;

            // An empty id is passed as NULL; what matches a NULL id depends on usp_MontajSelect.
            if (gMontajID == Guid.Empty) iDbCommand.Parameters.AddWithValue("@GMontajID", DBNull.Value); else iDbCommand.Parameters.AddWithValue("@GMontajID", gMontajID);
            
            var iDataReader = iDbCommand.ExecuteReader();
            // Only the first row is converted; any further rows the procedure returns are ignored.
            if (iDataReader.Read())
            {
                entity = ConvertDataRowToObject(iDataReader);
            }
            // The reader is closed before the connection is handed back, because a connection with
            // an open reader cannot run another command.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(iDbCommand.Connection, sqlTran);
            return entity;
        }

        
        /// <summary>
        /// The SelectAll method returns a list
        /// </summary>	
        public static List<MontajModel> SelectAll(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand iDbCommand                   = DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,DatabaseName);
            iDbCommand.CommandText                   = "usp_MontajSelectAll";
            iDbCommand.CommandType                   = CommandType.StoredProcedure;

            // When the year has no rows the list stays empty, so the method never returns null.
            var entities                            = new List<MontajModel>();

            iDbCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            var iDataReader = iDbCommand.ExecuteReader();            
            while (iDataReader.Read())
            {
                    entities.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(iDbCommand.Connection, sqlTran);
            return entities;
        }



        /// <summary>
        /// The Update method updates a record in the table
        /// </summary>	
        public static void Update(MontajModel Montaj, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand iDbCommand                   = DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,DatabaseName);
            iDbCommand.CommandText                   = "usp_MontajUpdate";
            iDbCommand.CommandType                   = CommandType.StoredProcedure;

            // Every column is sent from the model, so the stored row takes the model's values
            // wholesale. An empty GMontajID becomes NULL, and what that matches depends on
            // usp_MontajUpdate.
            if (Montaj.GMontajID == Guid.Empty) iDbCommand         .Parameters.AddWithValue("@GMontajID", DBNull.Value); else iDbCommand .Parameters.AddWithValue("@GMontajID", Montaj.GMontajID);
                               iDbCommand                         .Parameters.AddWithValue("@MontajNo", Montaj.MontajNo);
                               iDbCommand                         .Parameters.AddWithValue("@MontajAtf", Montaj.MontajAtf);
                               iDbCommand                         .Parameters.AddWithValue("@MontajDate", Montaj.MontajDate);
                               iDbCommand                         .Parameters.AddWithValue("@MontajDescription", Montaj.MontajDescription);
                               iDbCommand                         .Parameters.AddWithValue("@IsMontaj", Montaj.IsMontaj);
                               // On every update GSanadID is sent as NULL and StatusCode as 1,
                               // whatever the model holds. UpdateStatus is the method here that
                               // writes those two columns from the model.
                               iDbCommand                         .Parameters.AddWithValue("@GSanadID", DBNull.Value);
                               iDbCommand                         .Parameters.AddWithValue("@OperKind", Montaj.OperKind);
            if (Montaj.GOperID == Guid.Empty) iDbCommand           .Parameters.AddWithValue("@GOperID", DBNull.Value); else iDbCommand     .Parameters.AddWithValue("@GOperID", Montaj.GOperID);
            if (Montaj.GCompanyID == Guid.Empty) iDbCommand        .Parameters.AddWithValue("@GCompanyID", DBNull.Value); else iDbCommand  .Parameters.AddWithValue("@GCompanyID", Montaj.GCompanyID);
                               iDbCommand                         .Parameters.AddWithValue("@FinancialYear", Montaj.FinancialYear);
            if (Montaj.CreatedBy == Guid.Empty) iDbCommand         .Parameters.AddWithValue("@CreatedBy", DBNull.Value); else iDbCommand  .Parameters.AddWithValue("@CreatedBy", Montaj.CreatedBy);
                               iDbCommand                         .Parameters.AddWithValue("@CreatedDate", Montaj.CreatedDate);
            if (Montaj.LastUpdatedBy == Guid.Empty) iDbCommand     .Parameters.AddWithValue("@LastUpdatedBy", DBNull.Value); else iDbCommand  .Parameters.AddWithValue("@LastUpdatedBy", Montaj.LastUpdatedBy);
                // Unlike Insert, LastUpdatedDate is taken from the model here rather than being
                // sent as an empty string.
                iDbCommand                                      .Parameters.AddWithValue("@LastUpdatedDate", Montaj.LastUpdatedDate);
                iDbCommand                                      .Parameters.AddWithValue("@StatusCode", 1);
            
            iDbCommand                                              .ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(iDbCommand.Connection, sqlTran);
        }


        /// <summary>
        /// The Delete method deletes a record from the table
        /// </summary>	
        public static void Delete(Guid gMontajID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand iDbCommand                   = DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,DatabaseName);
            iDbCommand.CommandText                   = "usp_MontajDelete";
            iDbCommand.CommandType                   = CommandType.StoredProcedure;

            // An empty id is sent as NULL; which rows that removes depends on usp_MontajDelete.
            if (gMontajID == Guid.Empty) iDbCommand.Parameters.AddWithValue("@GMontajID", DBNull.Value); else iDbCommand.Parameters.AddWithValue("@GMontajID", gMontajID);

            iDbCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(iDbCommand.Connection, sqlTran);
        }



        /// <summary>
        /// The GetNextNo Method 
        /// </summary>	
        public static string GetNextNo(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Same scheme as GetNextAtfNo, but over MontajNo: a year whose highest MontajNo is 7
            // yields "000008", and a year with no rows yields "000001". Every MontajNo of the year
            // must cast to bigint.
            const string strSqlCommand = "SELECT ISNULL(MAX(CAST(MontajNo AS Bigint)), 0) + 1 FROM Montaj WHERE FinancialYear = @FinancialYear";
            var iDbCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            iDbCommand.CommandText = strSqlCommand;
            iDbCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            var iRecordsAffected = iDbCommand.ExecuteScalar().ToString().PadLeft(6,'0');
            DorsanexConnectionManager.CloseConnection(iDbCommand.Connection, sqlTran);
            return iRecordsAffected;
        }

        /// <summary>
        /// The SelectByOperKind method selects a record from the table
        /// </summary>	
        public static MontajModel SelectByOperKind(Guid GOperID, byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            MontajModel entity = null;
            // The LEFT joins keep a Montaj row even when it has no matching FinalStatus code or
            // user. TUA_User is joined twice, once for the creator and once for the last updater.
            // CreatedByName and LastUpdatedByName are selected but ConvertDataRowToObject does not
            // read them.
            var sqlCommand                         = @"SELECT     dbo.Montaj.GMontajID, dbo.Montaj.MontajNo, dbo.Montaj.MontajAtf, dbo.Montaj.MontajDate, 
                                          dbo.Montaj.MontajDescription, dbo.Montaj.GSanadID, dbo.Montaj.OperKind, dbo.Montaj.GOperID, 
                                          dbo.Montaj.GCompanyID, dbo.Montaj.CreatedBy, dbo.Montaj.CreatedDate, dbo.Montaj.LastUpdatedBy, 
                                          dbo.Montaj.LastUpdatedDate, dbo.TUA_User.uName AS CreatedByName, TUA_User_1.uName AS LastUpdatedByName, dbo.Montaj.MontajID, 
                                          dbo.Montaj.StatusCode, dbo.FinalStatus.Title StatusName, FinancialYear, IsMontaj
                    FROM         dbo.Montaj LEFT OUTER JOIN
                                          dbo.FinalStatus ON dbo.Montaj.StatusCode = dbo.FinalStatus.Code LEFT OUTER JOIN
                                          dbo.TUA_User ON dbo.TUA_User.GuCode = dbo.Montaj.CreatedBy LEFT OUTER JOIN
                                          dbo.TUA_User AS TUA_User_1 ON dbo.Montaj.LastUpdatedBy = TUA_User_1.GuCode
                    WHERE
	                    [OperKind] = @OperKind AND [GOperID] = @GOperID";
            SqlCommand iDbCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,DatabaseName);
            iDbCommand.CommandText               = sqlCommand;
            
            // An empty GOperID is sent as NULL. Under SQL Server's default ANSI_NULLS setting,
            // "[GOperID] = NULL" is never true, so such a call matches no row and returns null.
            if (GOperID == Guid.Empty) iDbCommand.Parameters.AddWithValue("@GOperID", DBNull.Value); else iDbCommand.Parameters.AddWithValue("@GOperID", GOperID);
                iDbCommand.Parameters.AddWithValue("@OperKind", OperKind);

            var iDataReader = iDbCommand.ExecuteReader();
            // If several rows share this OperKind and GOperID, only the first one the server
            // returns is converted.
            if (iDataReader.Read())
            {
            entity = ConvertDataRowToObject(iDataReader);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(iDbCommand.Connection, sqlTran);
            return entity;
        }

        /// <summary>
        /// The UpdateStatus method updates a record in the table
        /// </summary>	
        public static void UpdateStatus(MontajModel Montaj, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Changes only GSanadID and StatusCode. Every other column keeps its stored value,
            // which is why this method exists alongside Update.
            const string sqlCommand                 = @"UPDATE [Montaj] SET
	[GSanadID] = @GSanadID,
    [StatusCode] = @StatusCode
WHERE [GMontajID] = @GMontajID";
            SqlCommand iDbCommand                   = DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,DatabaseName);
            iDbCommand.CommandText                   = sqlCommand;

                               // GMontajID is sent as it is, with no NULL mapping. Guid.Empty
                               // therefore matches only a row whose key actually holds that value.
                               iDbCommand                              .Parameters.AddWithValue("@GMontajID", Montaj.GMontajID);
            // An empty GSanadID clears the column to NULL, so passing Guid.Empty removes a
            // previous link.
            if (Montaj.GSanadID == Guid.Empty) iDbCommand              .Parameters.AddWithValue("@GSanadID", DBNull.Value); else iDbCommand .Parameters.AddWithValue("@GSanadID", Montaj.GSanadID);
                               iDbCommand                              .Parameters.AddWithValue("@StatusCode", Montaj.StatusCode);
            iDbCommand                                                 .ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(iDbCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Lists cutting records up to the given date that have no voucher
        /// </summary>	
        /// <returns>Return A ErrorEntity</returns>
        public static List<ErrorEntity> HaveBoreshWithoutSanad(int FinancialYear,string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var iDbCommand                          = DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,DatabaseName);
            // Selects rows of the year dated up to ToDate where IsMontaj is 0 and GSanadID is
            // unset. ISNULL makes a NULL GSanadID and one equal to Guid.Empty count the same.
            // DISTINCT reports each MontajNo and MontajDate pair once, even if several rows share
            // it.
            iDbCommand.CommandText                   = @"SELECT DISTINCT MontajNo, MontajDate
FROM   dbo.Montaj
WHERE  FinancialYear = @FinancialYear AND MontajDate <= @MontajDate AND IsMontaj = 0 AND 
        ISNULL(GSanadID, '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000'";
            iDbCommand          .Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // ToDate is compared with MontajDate using <=, so the result follows the column's SQL
            // type and the format of the text passed in.
            iDbCommand          .Parameters.AddWithValue("@MontajDate", ToDate);

            var iDataReader                         = iDbCommand.ExecuteReader();
            var entities                            = new List<ErrorEntity>();

            while (iDataReader.Read())
            {
            // Each row becomes one error entry: the number goes into ECode, the date into EName,
            // and a fixed message text into EDesc.
            var entity                          = new ErrorEntity();


            entity.ECode                        = iDataReader["MontajNo"].ToString();
            entity.EName                        = iDataReader["MontajDate"].ToString();
            entity.EDesc                        = "مونتاژ و برش می بایست سند داشته باشد.";
            entities.Add(entity);
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(iDbCommand.Connection, sqlTran);
            // An empty list means that no unlinked rows exist up to ToDate.
            return entities;
        }

        #endregion
    }
}
