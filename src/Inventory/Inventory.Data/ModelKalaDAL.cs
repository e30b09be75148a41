/*
 * Maps rows of the ModelKala table to ModelKalaModel objects and back through stored procedures,
 * plus a few inline queries for duplicate checks and for the next code. Every public method gets
 * its command from ConfigureCommand with the optional connection, transaction and database name.
 * Each then calls CloseConnection with the command's connection and the same transaction once its
 * work is done, so a caller can pass one connection and transaction through several calls. Records
 * are identified by the GUID GModelKalaId, not by the integer ModelKalaId.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;
using Inventory.Entity;

namespace Inventory.Data
{
    public sealed class ModelKalaDAL
    {
        /// <summary>
        /// Builds a model from the reader's current row. A DBNull id or GUID leaves that property
        /// at its default. Code and name go through ToString, so a DBNull there becomes an empty
        /// string rather than null.
        /// </summary>
        static ModelKalaModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            ModelKalaModel obj = new ModelKalaModel();

            if (iDataReader["ModelKalaId"] != DBNull.Value)
                obj.ModelKalaId = int.Parse(iDataReader["ModelKalaId"].ToString());
            if (iDataReader["GModelKalaId"] != DBNull.Value)
                obj.GModelKalaId = new Guid(iDataReader["GModelKalaId"].ToString());
            obj.ModelKalaCode = iDataReader["ModelKalaCode"].ToString();
            obj.ModelKalaName = iDataReader["ModelKalaName"].ToString();

            return obj;
        }

        /// <summary>
        /// Returns the GUID that usp_ModelKalaInsert yields as the first column of its first row.
        /// </summary>
        public static Guid Insert(ModelKalaModel ModelKala, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_ModelKalaInsert";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            // Null code or name is sent as an empty string so the parameter always carries a
            // value; Update does the same.
            if (ModelKala.ModelKalaCode == null)
                sqlCmd.Parameters.AddWithValue("@ModelKalaCode", "");
            else
                sqlCmd.Parameters.AddWithValue("@ModelKalaCode", ModelKala.ModelKalaCode);

            if (ModelKala.ModelKalaName == null)
                sqlCmd.Parameters.AddWithValue("@ModelKalaName", "");
            else
                sqlCmd.Parameters.AddWithValue("@ModelKalaName", ModelKala.ModelKalaName);

            // If the procedure returns no row, Convert.ToString gives an empty string and the Guid
            // constructor throws FormatException before the connection is closed.
            Guid g = new Guid(Convert.ToString(sqlCmd.ExecuteScalar()));

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
           
           
            return g;
        }

        /// <summary>
        /// Returns null when no row matches; if several rows come back, only the first is mapped.
        /// </summary>
        public static ModelKalaModel Select(Guid gModelKalaId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_ModelKalaSelect";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GModelKalaId", gModelKalaId);
            
            IDataReader iDataReader = sqlCmd.ExecuteReader();

            ModelKalaModel ModelKala = null;
            if (iDataReader.Read())
                ModelKala = ConvertDataRowToObject(iDataReader);
            // The reader is closed before CloseConnection so the connection is not left with an
            // open reader.
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            return ModelKala;
        }

        /// <summary>
        /// Returns an empty list, not null, when the procedure yields no rows.
        /// </summary>
        public static List<ModelKalaModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_ModelKalaSelectAll";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            
            IDataReader iDataReader = sqlCmd.ExecuteReader();

            List<ModelKalaModel> lstModelKala = new List<ModelKalaModel>();
            while (iDataReader.Read())
                lstModelKala.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            return lstModelKala;
        }

        /// <summary>
        /// Runs the same procedure as SelectAll but returns the raw result as a DataSet for binding
        /// instead of mapped objects.
        /// </summary>
        public static DataSet SelectAllByDataSet(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_ModelKalaSelectAll";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            DataSet myDataset = DorsanexConnectionManager.ExecuteDataset(sqlCmd);

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            

            return myDataset;
        }

        /// <summary>
        /// Matches the row by GModelKalaId; ModelKalaId is not sent, so it cannot be changed here.
        /// </summary>
        public static void Update(ModelKalaModel ModelKala, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_ModelKalaUpdate";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GModelKalaId", ModelKala.GModelKalaId);

            if (ModelKala.ModelKalaCode == null)
                sqlCmd.Parameters.AddWithValue("@ModelKalaCode", "");
            else
                sqlCmd.Parameters.AddWithValue("@ModelKalaCode", ModelKala.ModelKalaCode);

            if (ModelKala.ModelKalaName == null)
                sqlCmd.Parameters.AddWithValue("@ModelKalaName", "");
            else
                sqlCmd.Parameters.AddWithValue("@ModelKalaName", ModelKala.ModelKalaName);

            sqlCmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        public static void Delete(Guid gModelKalaId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_ModelKalaDelete";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GModelKalaId", gModelKalaId);

            sqlCmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }
        
        /// <summary>
        /// True when another row already has this exact code. Rows whose GUID equals GModelKalaId
        /// are excluded, so passing the id of the record being edited keeps it from matching
        /// itself.
        /// </summary>
        public static bool IsDuplicateCode(string ModelKalaCode, Guid GModelKalaId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT TOP 1 1 FROM ModelKala WHERE ModelKalaCode = @ModelKalaCode AND GModelKalaId <> @GModelKalaId";

            sqlCmd.Parameters.AddWithValue("@GModelKalaId", GModelKalaId);
            sqlCmd.Parameters.AddWithValue("@ModelKalaCode", ModelKalaCode);
            object ReturnedValue = sqlCmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            
            bool IsDuplicate = false;
            // With no match ExecuteScalar returns null, and TOP 1 1 returns the integer 1 on a
            // match, so only "1" counts as a duplicate.
            if (ReturnedValue != null && ReturnedValue.ToString() == "1")
                IsDuplicate = true;

            return IsDuplicate;
        }

        /// <summary>
        /// Like IsDuplicateCode, but spaces are removed on both sides before comparing, so "Model
        /// A" and "ModelA" count as the same name. Only the space character is stripped, not tabs.
        /// </summary>
        public static bool IsDuplicateName(string ModelKalaName, Guid GModelKalaId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT TOP 1 1 FROM ModelKala WHERE REPLACE(ModelKalaName, ' ', '') = REPLACE(@ModelKalaName, ' ', '') AND GModelKalaId <> @GModelKalaId";

            sqlCmd.Parameters.AddWithValue("@GModelKalaId", GModelKalaId);
            sqlCmd.Parameters.AddWithValue("@ModelKalaName", ModelKalaName);
            object ReturnedValue = sqlCmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            bool IsDuplicate = false;
            if (ReturnedValue != null && ReturnedValue.ToString() == "1")
                IsDuplicate = true;

            return IsDuplicate;
        }

        /// <summary>
        /// Returns the largest numeric code plus one, padded to at least four digits. For example,
        /// a highest code of "0041" casts to 41, becomes 42 and returns "0042". An empty table
        /// gives ISNULL 0 + 1 = "0001", and 12345 becomes "12346" with no truncation. The CAST
        /// requires every stored code to convert to bigint, or the query fails.
        /// </summary>
        public static string GetNewCode(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT ISNULL(MAX(CAST(ModelKalaCode AS bigint)), 0) + 1 FROM ModelKala";
            string ModelKalaCode = sqlCmd.ExecuteScalar().ToString().PadLeft(4, '0');
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            

            return ModelKalaCode;
        }
    }
}
