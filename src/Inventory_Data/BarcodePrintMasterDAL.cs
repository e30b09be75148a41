/*
 * Provides static data access for barcode print master records by calling one stored procedure per
 * operation. Each public method gets a command from the shared connection manager, optionally
 * bound to a caller's connection, transaction and database name. It then fills parameters named
 * "@" plus a BarcodePrintMasterColumn member name, runs the procedure and passes the connection
 * and transaction back to the manager for closing. Rows read back go through one shared mapper,
 * ConvertDataRowToObject, into BarcodePrintMasterModel instances.
 */
namespace Inventory.Data
{
    #region ================= System References ==============
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using Entity;
    #endregion.
    /// <summary>
    /// Holds no state of its own, so each call is independent and all connection handling is left
    /// to the connection manager.
    /// </summary>
    public sealed class BarcodePrintMasterDAL
    {
        /// <summary>
        /// The private constructor means the class cannot be instantiated and its members are
        /// reached only statically.
        /// </summary>
        private BarcodePrintMasterDAL() { }
        /// <summary>
        /// Maps the reader's current row, so the caller must already have called Read() and got
        /// true; the reader is neither advanced nor closed here.
        /// </summary>
        private static BarcodePrintMasterModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            BarcodePrintMasterModel instance = new BarcodePrintMasterModel();

            // Text columns are copied with ToString(), so a database NULL becomes an empty string
            // rather than null.
            instance.PrintDate = iDataReader[BarcodePrintMasterColumn.PrintDate.ToString()].ToString();
            // Nullable numeric and GUID columns are checked against DBNull first; when NULL, the
            // model keeps its default, and otherwise the value is rebuilt from its string form, so
            // a PrintCount of 5 goes "5" → int.Parse → 5.
            if (!(iDataReader[BarcodePrintMasterColumn.PrintCount.ToString()] == System.DBNull.Value)) instance.PrintCount = int.Parse(iDataReader[BarcodePrintMasterColumn.PrintCount.ToString()].ToString());
            instance.Descrioption = iDataReader[BarcodePrintMasterColumn.Descrioption.ToString()].ToString();
            if (!(iDataReader[BarcodePrintMasterColumn.GStatementPriceMainID.ToString()] == System.DBNull.Value)) instance.GStatementPriceMainID = new System.Guid(iDataReader[BarcodePrintMasterColumn.GStatementPriceMainID.ToString()].ToString());
            instance.StatementPriceNo = (iDataReader[BarcodePrintMasterColumn.StatementPriceNo.ToString()].ToString());
            if (!(iDataReader[BarcodePrintMasterColumn.GBarcodePrintMasterID.ToString()] == System.DBNull.Value)) instance.GBarcodePrintMasterID = new System.Guid(iDataReader[BarcodePrintMasterColumn.GBarcodePrintMasterID.ToString()].ToString());
            if (!(iDataReader[BarcodePrintMasterColumn.GCompanyID.ToString()] == System.DBNull.Value)) instance.GCompanyID = new System.Guid(iDataReader[BarcodePrintMasterColumn.GCompanyID.ToString()].ToString());
            return instance;
        }
        /// <summary>
        /// A Guid.Empty argument for either foreign key is sent as SQL NULL, and the method returns
        /// the new record's ID as the procedure reports it.
        /// </summary>
        public static System.Guid Insert(System.Guid GStatementPriceMainID, string printDate, int printCount, string descrioption, System.Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            using (SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName))
            {
                sqlcmd.CommandText = "usp_BarcodePrintMasterInsert";
                sqlcmd.CommandType = CommandType.StoredProcedure;
                // Parameter names come from the enum member names, so renaming a
                // BarcodePrintMasterColumn member renames the parameter and must match the stored
                // procedure.
                sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.PrintDate.ToString(), printDate);
                sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.PrintCount.ToString(), printCount);
                sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.Descrioption.ToString(), descrioption);
                // For example, gCompanyID equal to Guid.Empty sends @GCompanyID as DBNull.Value,
                // while any other value is sent as the GUID itself.
                if (gCompanyID == System.Guid.Empty)
                    sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.GCompanyID.ToString(), System.DBNull.Value);
                else { sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.GCompanyID.ToString(), gCompanyID); }
                if (GStatementPriceMainID == System.Guid.Empty)
                    sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.GStatementPriceMainID.ToString(), System.DBNull.Value);
                else { sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.GStatementPriceMainID.ToString(), GStatementPriceMainID); }
                // The first column of the first result row is turned into text and parsed as a
                // GUID, so the procedure must return the new ID there; a NULL or non-GUID value
                // makes the Guid constructor throw.
                System.Guid iD = new System.Guid(System.Convert.ToString(sqlcmd.ExecuteScalar()));
                // Close the connection.
                DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
                return iD;
            }
        }
        /// <summary>
        /// Returns null when no row matches and maps only the first row when several come back.
        /// </summary>
        public static BarcodePrintMasterModel Select(System.Guid gBarcodePrintMasterID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            BarcodePrintMasterModel instance = null;
            using (SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName))
            {
                sqlcmd.CommandText = "usp_BarcodePrintMasterSelect";
                sqlcmd.CommandType = CommandType.StoredProcedure;
                if (gBarcodePrintMasterID == System.Guid.Empty)
                    sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.GBarcodePrintMasterID.ToString(), System.DBNull.Value);
                else { sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.GBarcodePrintMasterID.ToString(), gBarcodePrintMasterID); }
                // The finally block hands the connection back even when ExecuteReader or the
                // mapping throws, and it runs only after the reader has been disposed.
                try
                {
                    using (IDataReader iDataReader = sqlcmd.ExecuteReader())
                    {
                        // A single Read() means any extra rows returned by the procedure are
                        // ignored.
                        if (iDataReader.Read())
                        {
                            instance = ConvertDataRowToObject(iDataReader);
                        }
                    }
                }
                finally
                {
                    DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
                }
            }
            return instance;
        }
        /// <summary>
        /// Maps every returned row in reader order; the connection is handed back in the finally
        /// block even when reading fails.
        /// </summary>
        public static List<BarcodePrintMasterModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            using (SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName))
            {
                sqlcmd.CommandText = "usp_BarcodePrintMasterSelectAll";
                sqlcmd.CommandType = CommandType.StoredProcedure;
                List<BarcodePrintMasterModel> resultEntity = new List<BarcodePrintMasterModel>();
                try
                {
                    using (IDataReader iDataReader = sqlcmd.ExecuteReader())
                    {
                        while (iDataReader.Read())
                        {
                            BarcodePrintMasterModel instance = ConvertDataRowToObject(iDataReader);
                            resultEntity.Add(instance);
                        }
                    }
                }
                finally
                {
                    DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
                }
                // The list is created before reading, so a result with no rows yields an empty
                // list, never null.
                return resultEntity;
            }
        }
        /// <summary>
        /// Sends every column on each call, so the caller must pass current values for fields it
        /// does not mean to change.
        /// </summary>
        public static void Update(System.Guid GStatementPriceMainID, string printDate, int printCount, string descrioption, System.Guid gBarcodePrintMasterID, System.Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            using (SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName))
            {
                sqlcmd.CommandText = "usp_BarcodePrintMasterUpdate";
                sqlcmd.CommandType = CommandType.StoredProcedure;
                sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.PrintDate.ToString(), printDate);
                sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.PrintCount.ToString(), printCount);
                sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.Descrioption.ToString(), descrioption);
                // A Guid.Empty record ID is sent as NULL, and which rows that affects is left to
                // the stored procedure.
                if (gBarcodePrintMasterID == System.Guid.Empty)
                    sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.GBarcodePrintMasterID.ToString(), System.DBNull.Value);
                else { sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.GBarcodePrintMasterID.ToString(), gBarcodePrintMasterID); }
                if (gCompanyID == System.Guid.Empty)
                    sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.GCompanyID.ToString(), System.DBNull.Value);
                else { sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.GCompanyID.ToString(), gCompanyID); }

                if (GStatementPriceMainID == System.Guid.Empty)
                    sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.GStatementPriceMainID.ToString(), System.DBNull.Value);
                else { sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.GStatementPriceMainID.ToString(), GStatementPriceMainID); }

                // The affected-row count from ExecuteNonQuery is discarded, so updating an ID that
                // does not exist is not reported to the caller.
                sqlcmd.ExecuteNonQuery();
                DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            }
        }
        /// <summary>
        /// Removes the record with the given ID, with the same Guid.Empty to NULL mapping as Update
        /// and Select.
        /// </summary>
        public static void Delete(System.Guid gBarcodePrintMasterID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            using (SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName))
            {
                sqlcmd.CommandText = "usp_BarcodePrintMasterDelete";
                sqlcmd.CommandType = CommandType.StoredProcedure;
                if (gBarcodePrintMasterID == System.Guid.Empty)
                    sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.GBarcodePrintMasterID.ToString(), System.DBNull.Value);
                else { sqlcmd.Parameters.AddWithValue("@" + BarcodePrintMasterColumn.GBarcodePrintMasterID.ToString(), gBarcodePrintMasterID); }
                // As in Update, the affected-row count is not checked, so no error is raised when
                // nothing matched.
                sqlcmd.ExecuteNonQuery();
                DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            }
        }
    }
}
