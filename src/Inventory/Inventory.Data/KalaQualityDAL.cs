/*
 * Reads and writes quality records, each a description plus company and quality-code keys, through
 * stored procedures and turns reader rows into KalaQualityModel objects. Each public method gets a
 * command from DorsanexConnectionManager.ConfigureCommand using the caller's optional connection,
 * transaction and database name. It sends Guid.Empty keys as SQL NULL, executes, and passes the
 * connection and transaction to CloseConnection. Select and SelectAll share
 * ConvertDataRowToObject, so both procedures must return the columns it reads.
 */
namespace Inventory.Data
{

    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Collections.Generic;
    using Inventory.Entity;



    public sealed class KalaQualityDAL
    {

        private KalaQualityDAL()
        {
        }


        /// <summary>
        /// Maps the current reader row. The two key columns are skipped when NULL, but QualityDesc
        /// is read without a DBNull check. A NULL description therefore arrives as an empty string,
        /// because DBNull.ToString returns one.
        /// </summary>
        private static KalaQualityModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            KalaQualityModel iDataRow = new KalaQualityModel();

            iDataRow.QualityDesc = iDataReader["QualityDesc"].ToString();
            if (iDataReader["GCompanyID"] != DBNull.Value)
                iDataRow.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GQualityCode"] != DBNull.Value)
                iDataRow.GQualityCode = new Guid(iDataReader["GQualityCode"].ToString());

            return iDataRow;
        }


        /// <summary>
        /// Unlike the keys, qualityDesc is passed as given, and a null string is not turned into
        /// DBNull. ADO.NET treats a parameter whose value is null as not supplied, leaving the
        /// procedure to use its default or fail. The new key is parsed from ExecuteScalar's text,
        /// so the procedure must return it in the first column.
        /// </summary>
        public static Guid Insert(string qualityDesc, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaQualityInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@QualityDesc", qualityDesc);

            if (gCompanyID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);

            Guid newGKalaQualityCode = new Guid(Convert.ToString(cmd.ExecuteScalar()));

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return newGKalaQualityCode;
        }


        /// <summary>
        /// Returns the first row for the given quality code, or null when there is none.
        /// </summary>
        public static KalaQualityModel Select(Guid gQualityCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            KalaQualityModel iDataRow = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaQualitySelect";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gQualityCode == Guid.Empty)
                cmd.Parameters.AddWithValue("@GQualityCode", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GQualityCode", gQualityCode);

            IDataReader iDataReader = cmd.ExecuteReader();
            if (iDataReader.Read())
                iDataRow = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return iDataRow;
        }


        /// <summary>
        /// Returns all rows, or an empty list when the procedure yields none.
        /// </summary>
        public static List<KalaQualityModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaQualitySelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            List<KalaQualityModel> IDataRowList = new List<KalaQualityModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                IDataRowList.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return IDataRowList;
        }


        /// <summary>
        /// The key to update is the last argument, after the description and company, whereas
        /// KalaGroup2AttributeDetailDAL.Update takes its key first. Both Guids here have the same
        /// type, so a call that swaps gCompanyID and gQualityCode still compiles and updates the
        /// wrong row or none.
        /// </summary>
        public static void Update(string qualityDesc, Guid gCompanyID, Guid gQualityCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaQualityUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@QualityDesc", qualityDesc);

            if (gCompanyID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gQualityCode == Guid.Empty)
                cmd.Parameters.AddWithValue("@GQualityCode", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GQualityCode", gQualityCode);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        /// <summary>
        /// Deletes by quality code. The affected-row count from ExecuteNonQuery is discarded, so a
        /// code that does not exist is not reported.
        /// </summary>
        public static void Delete(Guid gQualityCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaQualityDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gQualityCode == Guid.Empty)
                cmd.Parameters.AddWithValue("@GQualityCode", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GQualityCode", gQualityCode);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
