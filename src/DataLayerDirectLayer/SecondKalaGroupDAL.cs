/*
 * Reads and writes SecondKalaGroup rows, each identified by an int SecondKalaGroupID and a Guid
 * GSecondKalaGroupID, and holding a code and a name. Each public method takes an optional
 * connection, transaction and database name, builds its command through ConfigureCommand, and ends
 * with CloseConnection. Reader rows are mapped by ConvertDataRowToObject. Tekrarinabudanekod and
 * MaxNumber use inline SQL on the code column: the first finds another group holding a code, and
 * the second proposes the next numeric code padded to four digits.
 */
using Inventory.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Inventory.Data
{
    public sealed class SecondKalaGroupDAL
    {
        /// <summary>
        /// The private constructor blocks instantiation; all access is through the static methods.
        /// </summary>
        private SecondKalaGroupDAL()
        {
        }
        /// <summary>
        /// Maps one reader row to a model. SecondKalaGroupID goes through int.Parse on its text
        /// form. Code and name are read with ToString, so a NULL column becomes an empty string
        /// rather than null. NULL Guid columns leave Guid.Empty.
        /// </summary>
        private static SecondKalaGroupModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var skgm = new SecondKalaGroupModel();
            if (iDataReader["SecondKalaGroupID"] != DBNull.Value)
                skgm.SecondKalaGroupID = int.Parse(iDataReader["SecondKalaGroupID"].ToString());
            skgm.SecondKalaGroupCode = iDataReader["SecondKalaGroupCode"].ToString();
            skgm.SecondKalaGroupName = iDataReader["SecondKalaGroupName"].ToString();
            if (iDataReader["GCompanyID"] != DBNull.Value)
                skgm.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GSecondKalaGroupID"] != DBNull.Value)
                skgm.GSecondKalaGroupID = new Guid(iDataReader["GSecondKalaGroupID"].ToString());

            return skgm;
        }
        /// <summary>
        /// Sends code and name unchanged and maps a Guid.Empty company to NULL. The returned scalar
        /// is parsed as a Guid, so a missing or NULL result throws a FormatException.
        /// </summary>
        public static Guid Insert(string secondKalaGroupCode, string secondKalaGroupName, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_SecondKalaGroupInsert";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@SecondKalaGroupCode", secondKalaGroupCode);
            command.Parameters.AddWithValue("@SecondKalaGroupName", secondKalaGroupName);
            if (gCompanyID == default(Guid))
                command.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            Guid result = new Guid(Convert.ToString(command.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return result;


        }
        /// <summary>
        /// Returns null when no group has the given Guid. Guid.Empty is sent as NULL.
        /// </summary>
        public static SecondKalaGroupModel Select(Guid gSecondKalaGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SecondKalaGroupModel skgm = null;
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_SecondKalaGroupSelect";
            command.CommandType = CommandType.StoredProcedure;
            if (gSecondKalaGroupID == default(Guid))
                command.Parameters.AddWithValue("@GSecondKalaGroupID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GSecondKalaGroupID", gSecondKalaGroupID);

            IDataReader iDataReader = command.ExecuteReader();
            if (iDataReader.Read())
                skgm = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return skgm;

        }
        /// <summary>
        /// Returns an empty list, not null, when the table has no rows.
        /// </summary>
        public static List<SecondKalaGroupModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_SecondKalaGroupSelectAll";
            command.CommandType = CommandType.StoredProcedure;
            List<SecondKalaGroupModel> skgmCollection = new List<SecondKalaGroupModel>();
            IDataReader iDataReader = command.ExecuteReader();
            while (iDataReader.Read())
                skgmCollection.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return skgmCollection;
        }
        /// <summary>
        /// Sends both keys: the int id unchanged, and the Guid with Guid.Empty mapped to NULL.
        /// </summary>
        public static void Update(int secondKalaGroupID, string secondKalaGroupCode, string secondKalaGroupName, Guid gCompanyID, Guid gSecondKalaGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_SecondKalaGroupUpdate";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@SecondKalaGroupID", secondKalaGroupID);
            command.Parameters.AddWithValue("@SecondKalaGroupCode", secondKalaGroupCode);
            command.Parameters.AddWithValue("@SecondKalaGroupName", secondKalaGroupName);
            if (gCompanyID == default(Guid))
                command.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gSecondKalaGroupID == default(Guid))
                command.Parameters.AddWithValue("@GSecondKalaGroupID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GSecondKalaGroupID", gSecondKalaGroupID);
            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

        }
        public static void Delete(Guid gSecondKalaGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_SecondKalaGroupDelete";
            command.CommandType = CommandType.StoredProcedure;
            if (gSecondKalaGroupID == default(Guid))
                command.Parameters.AddWithValue("@GSecondKalaGroupID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GSecondKalaGroupID", gSecondKalaGroupID);
            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

        }

        /// <summary>
        /// Looks for a different group that already uses the given code. Rows whose
        /// GSecondKalaGroupID is NULL never match, because != against NULL is not true in SQL. With
        /// Guid.Empty, as for a group not yet saved, any saved group with that code matches. When
        /// none is found, it returns a new model whose GSecondKalaGroupID is Guid.Empty, not null.
        /// </summary>
        public static SecondKalaGroupModel Tekrarinabudanekod(string SecondKalaGroupCode, Guid gSecondKalaGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "SELECT * FROM SecondKalaGroup WHERE SecondKalaGroupCode = @SecondKalaGroupCode AND GSecondKalaGroupID != @GSecondKalaGroupID";
            command.Parameters.AddWithValue("@SecondKalaGroupCode", SecondKalaGroupCode);
            command.Parameters.AddWithValue("@GSecondKalaGroupID", gSecondKalaGroupID);
            IDataReader iDataReader = command.ExecuteReader();
            SecondKalaGroupModel skgm = new SecondKalaGroupModel();
            if (iDataReader.Read())
            {
                skgm = ConvertDataRowToObject(iDataReader);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return skgm;
        }

        /// <summary>
        /// Proposes the next code: the largest code cast to bigint, plus one. ISNULL turns an empty
        /// table into 0 + 1. If any stored code is not numeric, the cast fails in SQL Server.
        /// </summary>
        public static string MaxNumber(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string result = string.Empty;
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "SELECT isnull(max(cast(SecondKalaGroupCode as bigint)),0)+1 as SecondKalaGroupCode from secondkalagroup";
            IDataReader iDataReader = command.ExecuteReader();
            // The aggregate always yields one row. PadLeft only fills up to four characters: 1
            // becomes "0001", 43 becomes "0043", and 12346 stays "12346".
            if (iDataReader.Read())
                result = iDataReader["SecondKalaGroupCode"].ToString().PadLeft(4, '0');
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return result;
        }
    }
}
