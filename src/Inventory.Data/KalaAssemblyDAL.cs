/*
 * Maps rows of the KalaAssembly table to KalaAssemblyModel objects and back. Insert, select,
 * update and delete go through stored procedures, while inline SQL handles numbering, lookup by
 * operation, status changes and a check for records with no GSanadID. Every public method takes an
 * optional connection, transaction and database name and gets its command from
 * DpaConnectionManager.ConfigureCommand. After executing, it passes the command's connection and
 * the transaction to DpaConnectionManager.CloseConnection, closing any reader first. Select,
 * SelectAll and SelectByOperKind hand each reader row to ConvertDataRowToObject, so every query
 * feeding them must return all the columns that method reads.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Inventory.Entity;
using Inventory.Data;
using DPA.CommonLibrary;
using ArgessAccModel;
using ArgessAccData;

namespace Inventory.Data
{
    /// <summary>
    /// Summary description for KalaAssemblyDAL
    /// </summary>
    public sealed class KalaAssemblyDAL
    {
        #region Private methods
        /// <summary>
        /// Converts the DataRow to Business entity object
        /// </summary>
        /// <param name="iDataReader"></param>
        /// <returns></returns>
        private static KalaAssemblyModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Maps only the current row, so the caller must already have called Read and got true.
            // Looking up a column the result set lacks throws, so the query must supply every name
            // used below.
            KalaAssemblyModel smBusinessObject = new KalaAssemblyModel();

            // Nullable GUID and number columns are set only when not DBNull, and otherwise keep
            // the model's default. A non-null value must be text that the Guid constructor or the
            // Parse call accepts.
            if (iDataReader["GKalaAssemblyID"] != System.DBNull.Value) smBusinessObject.GKalaAssemblyID = new Guid(iDataReader["GKalaAssemblyID"].ToString());
            // String columns need no DBNull check, because DBNull.ToString gives an empty string.
            // A null number, date or description therefore becomes an empty string.
            smBusinessObject.KalaAssemblyNo = iDataReader["KalaAssemblyNo"].ToString();
            smBusinessObject.KalaAssemblyAtf = iDataReader["KalaAssemblyAtf"].ToString();
            smBusinessObject.KalaAssemblyDate = iDataReader["KalaAssemblyDate"].ToString();
            smBusinessObject.KalaAssemblyDescription = iDataReader["KalaAssemblyDescription"].ToString();

            // These two flags have no DBNull check. A bit column reads back as True or False,
            // which bool.Parse accepts, but a null would give an empty string and bool.Parse would
            // throw FormatException.
            smBusinessObject.IsMontaj = bool.Parse(iDataReader["IsMontaj"].ToString());
            smBusinessObject.IsHamgen = bool.Parse(iDataReader["IsHamgen"].ToString());

            if (iDataReader["GSanadID"] != System.DBNull.Value) smBusinessObject.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
            if (iDataReader["OperKind"] != System.DBNull.Value) smBusinessObject.OperKind = byte.Parse(iDataReader["OperKind"].ToString());
            if (iDataReader["GOperID"] != System.DBNull.Value) smBusinessObject.GOperID = new Guid(iDataReader["GOperID"].ToString());
            if (iDataReader["GCompanyID"] != System.DBNull.Value) smBusinessObject.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["FinancialYear"] != System.DBNull.Value) smBusinessObject.FinancialYear = Int32.Parse(iDataReader["FinancialYear"].ToString());
            if (iDataReader["CreatedBy"] != System.DBNull.Value) smBusinessObject.CreatedBy = new Guid(iDataReader["CreatedBy"].ToString());
            smBusinessObject.CreatedDate = iDataReader["CreatedDate"].ToString();
            if (iDataReader["LastUpdatedBy"] != System.DBNull.Value) smBusinessObject.LastUpdatedBy = new Guid(iDataReader["LastUpdatedBy"].ToString());
            smBusinessObject.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
            if (iDataReader["KalaAssemblyID"] != System.DBNull.Value) smBusinessObject.KalaAssemblyID = Int32.Parse(iDataReader["KalaAssemblyID"].ToString());
            if (iDataReader["StatusCode"] != System.DBNull.Value) smBusinessObject.StatusCode = byte.Parse(iDataReader["StatusCode"].ToString());
            // In SelectByOperKind this value is FinalStatus.Title, joined on StatusCode. When the
            // join finds no match the column is null and StatusName becomes an empty string.
            smBusinessObject.StatusName = iDataReader["StatusName"].ToString();

            return smBusinessObject;
        }

        #endregion

        /// <summary>
        /// Inserts a record to be added to the KalaAssembly table
        /// </summary>
        /// <returns></returns>
        public static Guid Insert(KalaAssemblyModel KalaAssembly
, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Returns the GUID that the insert procedure yields as the first column of its first
            // row. GSanadID is always sent as null and StatusCode always as 1, whatever the model
            // holds.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Create sql statement
            cmd.CommandText = @"usp_KalaAssemblyInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            // Add parameters and values
            cmd.Parameters.AddWithValue("@KalaAssemblyNo", KalaAssembly.KalaAssemblyNo);
            cmd.Parameters.AddWithValue("@KalaAssemblyAtf", KalaAssembly.KalaAssemblyAtf);
            cmd.Parameters.AddWithValue("@KalaAssemblyDate", KalaAssembly.KalaAssemblyDate);
            cmd.Parameters.AddWithValue("@KalaAssemblyDescription", KalaAssembly.KalaAssemblyDescription);
            cmd.Parameters.AddWithValue("@IsMontaj", KalaAssembly.IsMontaj);
            cmd.Parameters.AddWithValue("@IsHamgen", KalaAssembly.IsHamgen);
            cmd.Parameters.AddWithValue("@GSanadID", System.DBNull.Value);
            cmd.Parameters.AddWithValue("@OperKind", KalaAssembly.OperKind);
            // Guid.Empty means unset here, so each optional GUID is sent as DBNull and the column
            // receives null instead of the empty GUID.
            if (KalaAssembly.GOperID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GOperID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GOperID", KalaAssembly.GOperID);
            if (KalaAssembly.GCompanyID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GCompanyID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", KalaAssembly.GCompanyID);
            cmd.Parameters.AddWithValue("@FinancialYear", KalaAssembly.FinancialYear);
            if (KalaAssembly.CreatedBy == Guid.Empty)
                cmd.Parameters.AddWithValue("@CreatedBy", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@CreatedBy", KalaAssembly.CreatedBy);
            cmd.Parameters.AddWithValue("@CreatedDate", KalaAssembly.CreatedDate);
            if (KalaAssembly.LastUpdatedBy == Guid.Empty)
                cmd.Parameters.AddWithValue("@LastUpdatedBy", System.DBNull.Value);
            // LastUpdatedDate is sent as an empty string rather than the model's own value.
            cmd.Parameters.AddWithValue("@LastUpdatedDate", "");
            cmd.Parameters.AddWithValue("@StatusCode", 1);

            // Convert.ToString turns the scalar into text for the Guid constructor. If the
            // procedure returns no row, a null or text that is not a GUID, the constructor throws
            // FormatException.
            Guid retValue = new Guid(Convert.ToString(cmd.ExecuteScalar()));

            // Close the connection
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return retValue;
        }

        /// <summary>
        /// Retrieves a single row from the KalaAssembly table based upon the primary key value
        /// </summary>
        /// <param name="gKalaAssemblyID">Guid</param>
        /// <returns>SelectKalaAssembly</returns>
        public static KalaAssemblyModel Select(Guid gKalaAssemblyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // 2. Create the command object
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Looks up one record by its GUID key through the select procedure.
            cmd.CommandText = @"usp_KalaAssemblySelect";
            cmd.CommandType = CommandType.StoredProcedure;

            // 3. Add the parameters
            cmd.Parameters.AddWithValue("@GKalaAssemblyID", gKalaAssemblyID);

            // 4. Execute the command
            IDataReader iDataReader = cmd.ExecuteReader();

            // Stays null unless a row is read, and that null is how callers learn the record does
            // not exist.
            KalaAssemblyModel smBusinessObject = null;

            // Get the first row from the database
            if (iDataReader.Read())
            {
                // Only the first row is mapped, and any further rows from the procedure are
                // ignored.
                smBusinessObject = ConvertDataRowToObject(iDataReader);
            }
            // Closing the reader here lets a caller-supplied connection run its next command,
            // since without MARS a SqlConnection allows only one open reader at a time.
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            // 7. return BusinessObject
            return smBusinessObject;
        }

        /// <summary>
        /// Retrieves records from the KalaAssembly table
        /// </summary>
        /// <param name="FinancialYear">int</param>
        /// <returns>List SelectKalaAssembly</returns>
        public static List<KalaAssemblyModel> SelectAll(Int32 FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // 2. Create the command object
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Returns the records the procedure gives for one financial year, in the order it
            // gives them. When there are none, the result is an empty list, never null.
            cmd.CommandText = @"usp_KalaAssemblySelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            // 3. Add the parameters
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            // 4. Execute the command
            IDataReader iDataReader = cmd.ExecuteReader();

            List<KalaAssemblyModel> generatedSMObjects = new List<KalaAssemblyModel>();

            // Each row becomes its own model object and is added to the list in reader order.
            while (iDataReader.Read())
            {
                KalaAssemblyModel smBusinessObject = new KalaAssemblyModel();
                smBusinessObject = ConvertDataRowToObject(iDataReader);
                generatedSMObjects.Add(smBusinessObject);
            }
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            // 7. return list of BusinessObject
            return generatedSMObjects;
        }

        /// <summary>
        /// Updates a record in the KalaAssembly table
        /// </summary>
        public static void Update(KalaAssemblyModel KalaAssembly, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Sends every field of the model to the update procedure. Like Insert, it passes
            // GSanadID as null and StatusCode as 1 whatever the model holds. UpdateStatus is the
            // only method here that sends the model's own values for those two fields.
            cmd.CommandText = @"usp_KalaAssemblyUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            // An empty key is sent as DBNull, so the procedure receives null rather than a GUID.
            if (KalaAssembly.GKalaAssemblyID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GKalaAssemblyID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaAssemblyID", KalaAssembly.GKalaAssemblyID);
            cmd.Parameters.AddWithValue("@KalaAssemblyNo", KalaAssembly.KalaAssemblyNo);
            cmd.Parameters.AddWithValue("@KalaAssemblyAtf", KalaAssembly.KalaAssemblyAtf);
            cmd.Parameters.AddWithValue("@KalaAssemblyDate", KalaAssembly.KalaAssemblyDate);
            cmd.Parameters.AddWithValue("@KalaAssemblyDescription", KalaAssembly.KalaAssemblyDescription);
            cmd.Parameters.AddWithValue("@IsMontaj", KalaAssembly.IsMontaj);
            cmd.Parameters.AddWithValue("@IsHamgen", KalaAssembly.IsHamgen);
            cmd.Parameters.AddWithValue("@GSanadID", System.DBNull.Value);
            cmd.Parameters.AddWithValue("@OperKind", KalaAssembly.OperKind);
            if (KalaAssembly.GOperID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GOperID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GOperID", KalaAssembly.GOperID);
            if (KalaAssembly.GCompanyID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GCompanyID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", KalaAssembly.GCompanyID);
            cmd.Parameters.AddWithValue("@FinancialYear", KalaAssembly.FinancialYear);
            if (KalaAssembly.CreatedBy == Guid.Empty)
                cmd.Parameters.AddWithValue("@CreatedBy", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@CreatedBy", KalaAssembly.CreatedBy);
            cmd.Parameters.AddWithValue("@CreatedDate", KalaAssembly.CreatedDate);
            if (KalaAssembly.LastUpdatedBy == Guid.Empty)
                cmd.Parameters.AddWithValue("@LastUpdatedBy", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@LastUpdatedBy", KalaAssembly.LastUpdatedBy);
            // Unlike Insert, this method passes the model's LastUpdatedBy and LastUpdatedDate
            // through to the procedure.
            cmd.Parameters.AddWithValue("@LastUpdatedDate", KalaAssembly.LastUpdatedDate);
            cmd.Parameters.AddWithValue("@StatusCode", 1);
            cmd.ExecuteNonQuery();

            // Close the connection
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Delets KalaAssembly a record from the KalaAssembly table
        /// </summary>
        /// <param name="gKalaAssemblyID">Guid</param>
        public static void Delete(Guid gKalaAssemblyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Removes the record with the given GUID through the delete procedure. An empty GUID
            // is sent as DBNull.
            cmd.CommandText = @"usp_KalaAssemblyDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gKalaAssemblyID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GKalaAssemblyID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaAssemblyID", gKalaAssemblyID);
            cmd.ExecuteNonQuery();

            // Close the connection
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static string GetNextNo(Int32 FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Computes the next number for a year as the largest KalaAssemblyNo cast to bigint,
            // plus one. ISNULL makes a year with no records start at 1. Every number stored in
            // that year must be numeric text, or the cast fails in SQL Server.
            string sql = "Select ISNULL(MAX(CAST(KalaAssemblyNo AS Bigint)), 0) + 1 FROM KalaAssembly WHERE FinancialYear = @FinancialYear";
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sql;

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            // Left-pads the result with zeros to six characters. A maximum of 41 gives 42 and then
            // "000042", and an empty year gives "000001". PadLeft never truncates, so 1234567
            // stays seven digits.
            string ret = cmd.ExecuteScalar().ToString().PadLeft(6, '0');

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return ret;
        }

        public static KalaAssemblyModel SelectByOperKind(Guid GOperID, byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // 2. Create the command object
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Finds the record tied to one operation by its kind and GUID. The query selects every
            // column ConvertDataRowToObject reads, plus creator and updater names that the method
            // does not map. The LEFT joins keep a record even when its status or users have no
            // match.
            cmd.CommandText = @"SELECT KA.GKalaAssemblyID, KA.KalaAssemblyNo, KA.KalaAssemblyAtf, KA.KalaAssemblyDate, 
    KA.KalaAssemblyDescription, KA.GSanadID, KA.OperKind, KA.GOperID, 
    KA.GCompanyID, KA.CreatedBy, KA.CreatedDate, KA.LastUpdatedBy, 
    KA.LastUpdatedDate, dbo.TUA_User.uName AS CreatedByName, TUA_User_1.uName AS LastUpdatedByName, KA.KalaAssemblyID, 
    KA.StatusCode, dbo.FinalStatus.Title StatusName, FinancialYear, IsMontaj, IsHamgen
FROM dbo.KalaAssembly AS KA LEFT OUTER JOIN
    dbo.FinalStatus ON KA.StatusCode = dbo.FinalStatus.Code LEFT OUTER JOIN
    dbo.TUA_User ON dbo.TUA_User.GuCode = KA.CreatedBy LEFT OUTER JOIN
    dbo.TUA_User AS TUA_User_1 ON KA.LastUpdatedBy = TUA_User_1.GuCode
WHERE [OperKind] = @OperKind AND [GOperID] = @GOperID";

            // 3. Add the parameters
            if (GOperID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GOperID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GOperID", GOperID);
            // An empty GOperID was sent above as DBNull. With ANSI_NULLS on, [GOperID] = NULL is
            // never true, so that call returns null.
            cmd.Parameters.AddWithValue("@OperKind", OperKind);

            // 4. Execute the command
            IDataReader iDataReader = cmd.ExecuteReader();

            KalaAssemblyModel smBusinessObject = null;

            // Get the first row from the database
            if (iDataReader.Read())
            {
                // If several records share the kind and operation, only the first one returned is
                // used, and there is no ORDER BY to decide which one that is.
                smBusinessObject = ConvertDataRowToObject(iDataReader);
            }
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            // 7. return BusinessObject
            return smBusinessObject;
        }

        public static void UpdateStatus(KalaAssemblyModel KalaAssembly, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Changes only GSanadID and StatusCode of one record and leaves every other column as
            // it is.
            cmd.CommandText = @"UPDATE [KalaAssembly] SET
	[GSanadID] = @GSanadID,
    [StatusCode] = @StatusCode
WHERE [GKalaAssemblyID] = @GKalaAssemblyID";

            // The key is sent as given, so unlike Update and Delete, Guid.Empty is not turned into
            // DBNull here.
            cmd.Parameters.AddWithValue("@GKalaAssemblyID", KalaAssembly.GKalaAssemblyID);
            // An empty GSanadID clears the link by storing null in the column.
            if (KalaAssembly.GSanadID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSanadID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSanadID", KalaAssembly.GSanadID);
            cmd.Parameters.AddWithValue("@StatusCode", KalaAssembly.StatusCode);
            cmd.ExecuteNonQuery();

            // Close the connection
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static List<ErrorEntity> HaveBoreshWithoutSanad(Int32 FinancialYear, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // 2. Create the command object
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Lists records of the year dated on or before ToDate that have both IsMontaj and
            // IsHamgen false and no GSanadID. ISNULL makes a null GSanadID compare equal to the
            // empty GUID, so both count as missing.
            cmd.CommandText = @"SELECT DISTINCT KalaAssemblyNo, KalaAssemblyDate
FROM   dbo.KalaAssembly
WHERE  FinancialYear = @FinancialYear AND KalaAssemblyDate <= @KalaAssemblyDate AND IsMontaj = 0 AND IsHamgen = 0 AND
        ISNULL(GSanadID, '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000'";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // ToDate is bound as a string parameter, and SQL Server compares it with
            // KalaAssemblyDate.
            cmd.Parameters.AddWithValue("@KalaAssemblyDate", ToDate);

            // 4. Execute the command
            IDataReader iDataReader = cmd.ExecuteReader();

            List<ErrorEntity> list = new List<ErrorEntity>();

            while (iDataReader.Read())
            {
                // Each result row becomes an ErrorEntity with the number in ECode, the date in
                // EName and a fixed message in EDesc. Because of DISTINCT, records that share both
                // number and date appear only once.
                ErrorEntity ee = new ErrorEntity();
                ee.ECode = iDataReader["KalaAssemblyNo"].ToString();
                ee.EName = iDataReader["KalaAssemblyDate"].ToString();
                ee.EDesc = "مونتاژ و برش می بایست سند داشته باشد.";
                list.Add(ee);
            }
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            // An empty list means no record in the year up to that date lacks a GSanadID under
            // these conditions.
            return list;
        }
    }
}
