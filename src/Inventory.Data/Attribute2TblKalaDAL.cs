/*
 * Reads and writes rows of the Attribute2TblKala table, which ties a GKalaID and GKalaGroupID to a
 * GAttributeID and GAttributeDetailID, using stored procedures and inline SQL. Every public method
 * follows one pattern. It gets a SqlCommand from DorsanexConnectionManager.ConfigureCommand with
 * the caller's optional connection, transaction and database name, sets the text and parameters,
 * and executes. It then hands the command's connection and the transaction to CloseConnection.
 * Reader-based selects turn each row into an Attribute2TblKalaModel, through
 * ConvertDataRowToObject or an equivalent inline mapping, and return a list. The class keeps no
 * state, so calls share only what the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using DORSANEX.CommonLibrary;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Holds only static methods, which receive the connection, transaction and database name on
    /// each call rather than storing them.
    /// </summary>
    public sealed class Attribute2TblKalaDAL
    {
        #region Private Methods

        /// <summary>
        /// Converts data row object to Attribute2TblKala object
        /// </summary>
        /// <param name="iDataReader"></param>
        /// <returns></returns>
        private static Attribute2TblKalaModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Columns are read by name, so the reader's result set must contain every column used
            // below, including AttributeName, AttributeDetailCode and AttributeDetailValue, or the
            // indexer throws IndexOutOfRangeException.
            Attribute2TblKalaModel objAttribute2TblKala = new Attribute2TblKalaModel();

            // The empty statement before else skips a NULL column, so the property keeps its
            // default of Guid.Empty or 0. A non-null value goes through ToString and is parsed
            // back, so text not in Guid or integer form throws FormatException.
            if (iDataReader["GAttribute2TblKalaID"] == DBNull.Value) ; else objAttribute2TblKala.GAttribute2TblKalaID = new Guid(iDataReader["GAttribute2TblKalaID"].ToString());
            if (iDataReader["Attribute2TblKalaID"] == DBNull.Value) ; else objAttribute2TblKala.Attribute2TblKalaID = int.Parse(iDataReader["Attribute2TblKalaID"].ToString());
            if (iDataReader["AttributeID"] == DBNull.Value) ; else objAttribute2TblKala.AttributeID = int.Parse(iDataReader["AttributeID"].ToString());

            if (iDataReader["GKalaID"] == DBNull.Value) ; else objAttribute2TblKala.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            if (iDataReader["GKalaGroupID"] == DBNull.Value) ; else objAttribute2TblKala.GKalaGroupID = new Guid(iDataReader["GKalaGroupID"].ToString());
            if (iDataReader["GAttributeID"] == DBNull.Value) ; else objAttribute2TblKala.GAttributeID = new Guid(iDataReader["GAttributeID"].ToString());
            if (iDataReader["GAttributeDetailID"] == DBNull.Value) ; else objAttribute2TblKala.GAttributeDetailID = new Guid(iDataReader["GAttributeDetailID"].ToString());

            // Text columns have no NULL check: DBNull.ToString returns String.Empty, so a NULL
            // code, value or name arrives as empty text rather than null.
            objAttribute2TblKala.AttributeDetailCode = iDataReader["AttributeDetailCode"].ToString();
            objAttribute2TblKala.AttributeDetailValue = iDataReader["AttributeDetailValue"].ToString();
            objAttribute2TblKala.AttributeName = iDataReader["AttributeName"].ToString();

            return objAttribute2TblKala;
        }

        #endregion
        /// <summary>
        /// Insert GAttribute2TblKala
        /// </summary>
        /// <param name="GCompanyID"></param>
        /// <param name="GKalaID"></param>
        /// <param name="GKalaGroupID"></param>
        /// <param name="GAttributeID"></param>
        /// <param name="GAttributeDetailID"></param>
        /// <param name="AttributeID"></param>
        /// <param name="sqlcon"></param>
        /// <param name="sqlTran"></param>
        /// <param name="DatabaseName"></param>
        /// <returns>Guid : GAttribute2TblKalaID</returns>
        public static Guid Insert(Guid GCompanyID, Guid GKalaID, Guid GKalaGroupID, Guid GAttributeID, Guid GAttributeDetailID, int AttributeID,
                                  SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Unlike Update and most of the delete methods, Insert sends each Guid as given and
            // does not turn Guid.Empty into DBNull.
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "usp_Attribute2TblKalaInsert";
            sqlCommand.CommandType = CommandType.StoredProcedure;

            sqlCommand.Parameters.AddWithValue("@AttributeID", AttributeID);
            sqlCommand.Parameters.AddWithValue("@GCompanyID", GCompanyID);
            sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaID);
            sqlCommand.Parameters.AddWithValue("@GKalaGroupID", GKalaGroupID); 
            sqlCommand.Parameters.AddWithValue("@GAttributeID", GAttributeID); 
            sqlCommand.Parameters.AddWithValue("@GAttributeDetailID", GAttributeDetailID);

            // ExecuteScalar gives the first column of the first row, and Convert.ToString plus new
            // Guid turn it into the new row's GAttribute2TblKalaID. If the procedure returns no
            // value or one that is not in Guid form, this line throws FormatException and
            // CloseConnection below is not reached.
            Guid gId = new Guid(Convert.ToString(sqlCommand.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return gId;
        }

        /// <summary>
        /// Unlike SelectAll, this query joins Attribute and AttributeDetail to supply the attribute
        /// name and the detail code and value. The inner joins drop any link row whose GAttributeID
        /// or GAttributeDetailID has no match, and rows come back ordered by AttributeID. A GKalaID
        /// with no rows gives an empty list.
        /// </summary>
        public static List<Attribute2TblKalaModel> SelectByGKalaID(Guid GKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "SELECT dbo.Attribute2TblKala.Attribute2TblKalaID, dbo.Attribute2TblKala.GAttribute2TblKalaID, dbo.Attribute2TblKala.GCompanyID, dbo.Attribute2TblKala.GKalaID, \r\n" +
                                        "\tdbo.Attribute2TblKala.GKalaGroupID, dbo.Attribute2TblKala.GAttributeID, dbo.Attribute2TblKala.GAttributeDetailID, dbo.Attribute.AttributeName, \r\n" +
                                        "\tdbo.AttributeDetail.AttributeDetailCode, dbo.AttributeDetail.AttributeDetailValue, dbo.Attribute2TblKala.AttributeID\r\n" +
                                        "FROM dbo.Attribute2TblKala INNER JOIN\r\n" +
                                        "    dbo.Attribute ON dbo.Attribute2TblKala.GAttributeID = dbo.Attribute.GAttributeID INNER JOIN\r\n" +
                                        "    dbo.AttributeDetail ON dbo.Attribute2TblKala.GAttributeDetailID = dbo.AttributeDetail.GAttributeDetailID\r\nWHERE dbo.Attribute2TblKala.GKalaID = @GKalaID\r\n" +
                                        "ORDER BY dbo.Attribute2TblKala.AttributeID";
            sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaID);

            IDataReader iDataReader = sqlCommand.ExecuteReader();
            List<Attribute2TblKalaModel> objListAttribute2TblKala = new List<Attribute2TblKalaModel>();

            while (iDataReader.Read())
            {
                // This is the same mapping as ConvertDataRowToObject, written inline, so a change
                // to the model's columns has to be made in both places.
                Attribute2TblKalaModel objAttribute2TblKala = new Attribute2TblKalaModel();

                if (iDataReader["Attribute2TblKalaID"] == DBNull.Value) ; else objAttribute2TblKala.Attribute2TblKalaID = int.Parse(iDataReader["Attribute2TblKalaID"].ToString());
                if (iDataReader["AttributeID"] == DBNull.Value) ; else objAttribute2TblKala.AttributeID = int.Parse(iDataReader["AttributeID"].ToString());

                if (iDataReader["GAttribute2TblKalaID"] == DBNull.Value) ; else objAttribute2TblKala.GAttribute2TblKalaID = new Guid(iDataReader["GAttribute2TblKalaID"].ToString());
                if (iDataReader["GKalaID"] == DBNull.Value) ; else objAttribute2TblKala.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
                if (iDataReader["GKalaGroupID"] == DBNull.Value) ; else objAttribute2TblKala.GKalaGroupID = new Guid(iDataReader["GKalaGroupID"].ToString());
                if (iDataReader["GAttributeID"] == DBNull.Value) ; else objAttribute2TblKala.GAttributeID = new Guid(iDataReader["GAttributeID"].ToString());
                if (iDataReader["GAttributeDetailID"] == DBNull.Value) ; else objAttribute2TblKala.GAttributeDetailID = new Guid(iDataReader["GAttributeDetailID"].ToString());

                objAttribute2TblKala.AttributeDetailCode = iDataReader["AttributeDetailCode"].ToString();
                objAttribute2TblKala.AttributeDetailValue = iDataReader["AttributeDetailValue"].ToString();
                objAttribute2TblKala.AttributeName = iDataReader["AttributeName"].ToString();


                objListAttribute2TblKala.Add(objAttribute2TblKala);
            }
            // The reader is closed before the connection goes to CloseConnection. An exception
            // while reading leaves the method before either call runs.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return objListAttribute2TblKala;
        }

        /// <summary>
        /// Runs the procedure and returns ExecuteScalar's raw result: the first column of the first
        /// row, null when no row comes back, or DBNull.Value when that column is NULL. Callers must
        /// test for both before casting. The three Top methods below work the same way, each with
        /// its own key and procedure.
        /// </summary>
        public static object SelectByGAttributeDetailIDTop(Guid gAttributeDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "usp_Attribute2TblKalaSelectByGAttributeDetailIDTop";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Parameters.AddWithValue("@GAttributeDetailID", gAttributeDetailID);
            object iDataReader = (object)sqlCommand.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return (object)iDataReader;
        }

        /// <summary>
        /// Same contract as SelectByGAttributeDetailIDTop, keyed on GAttributeID; the result is
        /// returned uncast.
        /// </summary>
        public static object SelectByGAttributeIDTop(Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "usp_Attribute2TblKalaSelectByGAttributeIDTop";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Parameters.AddWithValue("@GAttributeID", gAttributeID);
            object iDataReader = (object)sqlCommand.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return (object)iDataReader;
        }

        public static object SelectByGKalaGroupIDTop(Guid gKalaGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "usp_Attribute2TblKalaSelectByGKalaGroupIDTop";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Parameters.AddWithValue("@GKalaGroupID", gKalaGroupID);
            object iDataReader = (object)sqlCommand.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return (object)iDataReader;
        }

        public static object SelectByGKalaIDTop(Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "usp_Attribute2TblKalaSelectByGKalaIDTop";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Parameters.AddWithValue("@GKalaID", gKalaID);
            object iDataReader = (object)sqlCommand.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return (object)iDataReader;
        }

        /// <summary>
        /// Rows are mapped with ConvertDataRowToObject, so the SELECT * result must include the
        /// AttributeName, AttributeDetailCode and AttributeDetailValue columns that the mapper
        /// reads. There is no filter or ORDER BY, so the list holds every row in whatever order the
        /// server returns.
        /// </summary>
        public static List<Attribute2TblKalaModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "SELECT * FROM [Attribute2TblKala]";

            IDataReader iDataReader = sqlCommand.ExecuteReader();
            List<Attribute2TblKalaModel> objListAttribute2TblKala = new List<Attribute2TblKalaModel>();

            while (iDataReader.Read())
            {
                objListAttribute2TblKala.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return objListAttribute2TblKala;
        }

        /// <summary>
        /// Each Guid equal to Guid.Empty is sent as DBNull, so passing Guid.Empty sends NULL for
        /// that parameter. How a NULL is handled is up to the procedure.
        /// </summary>
        public static void Update(Guid gAttribute2TblKalaID, Guid gCompanyID, Guid gKalaID, Guid gKalaGroupID, Guid gAttributeID, Guid gAttributeDetailID,
                                  SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "usp_Attribute2TblKalaUpdate";
            sqlCommand.CommandType = CommandType.StoredProcedure;

            if (gAttribute2TblKalaID == default(Guid)) sqlCommand.Parameters.AddWithValue("@GAttribute2TblKalaID", DBNull.Value); else sqlCommand.Parameters.AddWithValue("@GAttribute2TblKalaID", gAttribute2TblKalaID);
            if (gCompanyID == default(Guid)) sqlCommand.Parameters.AddWithValue("@GCompanyID", DBNull.Value); else sqlCommand.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gKalaID == default(Guid)) sqlCommand.Parameters.AddWithValue("@GKalaID", DBNull.Value); else sqlCommand.Parameters.AddWithValue("@GKalaID", gKalaID);
            if (gKalaGroupID == default(Guid)) sqlCommand.Parameters.AddWithValue("@GKalaGroupID", DBNull.Value); else sqlCommand.Parameters.AddWithValue("@GKalaGroupID", gKalaGroupID);
            if (gAttributeID == default(Guid)) sqlCommand.Parameters.AddWithValue("@GAttributeID", DBNull.Value); else sqlCommand.Parameters.AddWithValue("@GAttributeID", gAttributeID);
            if (gAttributeDetailID == default(Guid)) sqlCommand.Parameters.AddWithValue("@GAttributeDetailID", DBNull.Value); else sqlCommand.Parameters.AddWithValue("@GAttributeDetailID", gAttributeDetailID);

            sqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Like Update, this turns Guid.Empty into DBNull before calling the procedure, and it
        /// removes whatever the procedure matches for that key.
        /// </summary>
        public static void Delete(Guid gAttribute2TblKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "usp_Attribute2TblKalaDelete";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            if (gAttribute2TblKalaID == default(Guid)) sqlCommand.Parameters.AddWithValue("@GAttribute2TblKalaID", DBNull.Value); else sqlCommand.Parameters.AddWithValue("@GAttribute2TblKalaID", gAttribute2TblKalaID);

            sqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// This method and the next two follow Delete's pattern with a different key and procedure,
        /// each turning Guid.Empty into DBNull.
        /// </summary>
        public static void DeleteByGAttributeDetailID(Guid gAttributeDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "usp_Attribute2TblKalaDeleteByGAttributeDetailID";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            if (gAttributeDetailID == default(Guid)) sqlCommand.Parameters.AddWithValue("@GAttributeDetailID", DBNull.Value); else sqlCommand.Parameters.AddWithValue("@GAttributeDetailID", gAttributeDetailID);

            sqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        public static void DeleteByGAttributeID(Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "usp_Attribute2TblKalaDeleteByGAttributeID";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            if (gAttributeID == default(Guid)) sqlCommand.Parameters.AddWithValue("@GAttributeID", DBNull.Value); else sqlCommand.Parameters.AddWithValue("@GAttributeID", gAttributeID);

            sqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        public static void DeleteByGKalaGroupID(Guid gKalaGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "usp_Attribute2TblKalaDeleteByGKalaGroupID";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            if (gKalaGroupID == default(Guid)) sqlCommand.Parameters.AddWithValue("@GKalaGroupID", DBNull.Value); else sqlCommand.Parameters.AddWithValue("@GKalaGroupID", gKalaGroupID);

            sqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Unlike the other single-key deletes, GKalaID is bound without a Guid.Empty check, so an
        /// empty Guid reaches the procedure as a value rather than as NULL.
        /// </summary>
        public static void DeleteByGKalaID(Guid GKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "usp_Attribute2TblKalaDeleteByGKalaID";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaID);
            sqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// The inline DELETE removes every row that matches both GKalaID and AttributeID, so
        /// repeated links for that pair all go at once. CommandType is not set here, unlike the
        /// procedure calls.
        /// </summary>
        public static void DeleteByKalaAttribID(Guid GKalaID, int AttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "DELETE FROM [Attribute2TblKala] WHERE [GKalaID] = @GKalaID AND AttributeID = @AttributeID";
            sqlCommand.Parameters.AddWithValue("@AttributeID", AttributeID);
            sqlCommand.Parameters.AddWithValue("@GKalaID", GKalaID);
            sqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Calls the procedure once per list item on one command, passing the model's values as
        /// they stand, Guid.Empty included. An empty list runs nothing but still calls
        /// CloseConnection. If one call throws, the earlier calls have already executed and
        /// CloseConnection is skipped.
        /// </summary>
        public static void InsertUpdate(List<Attribute2TblKalaModel> LstAttribute2TblKala, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "usp_Attribute2TblKalaInsertUpdate";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            foreach (Attribute2TblKalaModel tbl in LstAttribute2TblKala)
            {
                // The same command is reused for every item, so clearing is needed; without it
                // each pass would add another set of parameters with the same names.
                sqlCommand.Parameters.Clear();
                sqlCommand.Parameters.AddWithValue("@GAttribute2TblKalaID", tbl.GAttribute2TblKalaID);
                sqlCommand.Parameters.AddWithValue("@AttributeID", tbl.AttributeID);
                sqlCommand.Parameters.AddWithValue("@GCompanyID", tbl.GCompanyID);
                sqlCommand.Parameters.AddWithValue("@GKalaID", tbl.GKalaID);
                sqlCommand.Parameters.AddWithValue("@GKalaGroupID", tbl.GKalaGroupID);
                sqlCommand.Parameters.AddWithValue("@GAttributeID", tbl.GAttributeID);
                sqlCommand.Parameters.AddWithValue("@GAttributeDetailID", tbl.GAttributeDetailID);
                sqlCommand.ExecuteNonQuery();
            }
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Returns one page of up to 100 rows for items whose GKalaID appears as a GOperId in
        /// SyncLastUpdate with LastUpdatedDate on or after the given value. Rows are numbered by
        /// Attribute2TblKalaID and Idx counts from zero: Idx 0 gives RowNo 1 to 100, and Idx 3
        /// gives RowNo 301 to 400. The inner joins supply the text columns and drop unmatched rows.
        /// A page shorter than 100 rows means no further rows matched when the query ran.
        /// </summary>
        public static List<Attribute2TblKalaModel> SelectAllByPartition(int Idx, string LastUpdatedDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "SELECT *\r\nFROM (SELECT ROW_NUMBER() OVER (ORDER BY Attribute2TblKalaID) AS RowNo, dbo.Attribute2TblKala.Attribute2TblKalaID, dbo.Attribute2TblKala.GAttribute2TblKalaID, dbo.Attribute2TblKala.GCompanyID, dbo.Attribute2TblKala.GKalaID, \r\n\t    dbo.Attribute2TblKala.GKalaGroupID, dbo.Attribute2TblKala.GAttributeID, dbo.Attribute2TblKala.GAttributeDetailID, dbo.Attribute.AttributeName, \r\n\t    dbo.AttributeDetail.AttributeDetailCode, dbo.AttributeDetail.AttributeDetailValue, dbo.Attribute2TblKala.AttributeID\r\n    FROM dbo.Attribute2TblKala INNER JOIN\r\n         dbo.Attribute ON dbo.Attribute2TblKala.GAttributeID = dbo.Attribute.GAttributeID INNER JOIN\r\n         dbo.AttributeDetail ON dbo.Attribute2TblKala.GAttributeDetailID = dbo.AttributeDetail.GAttributeDetailID\r\n    WHERE GKalaID IN (SELECT GOperId FROM SyncLastUpdate WHERE LastUpdatedDate >= @LastUpdatedDate)) AS Att\r\nWHERE RowNo BETWEEN @Idx * 100 + 1 AND @Idx * 100 + 100";
          
            // The date is bound as text and compared with SyncLastUpdate.LastUpdatedDate, so its
            // format must be one the server can convert for that comparison.
            sqlCommand.Parameters.AddWithValue("@LastUpdatedDate", LastUpdatedDate);
            sqlCommand.Parameters.AddWithValue("@Idx", Idx);

            IDataReader iDataReader = sqlCommand.ExecuteReader();
            List<Attribute2TblKalaModel> objListAttribute2TblKala = new List<Attribute2TblKalaModel>();

            while (iDataReader.Read())
            {
                // The joined query returns every column ConvertDataRowToObject reads, plus RowNo,
                // which the mapper does not touch.
                objListAttribute2TblKala.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return objListAttribute2TblKala;
        }

        /// <summary>
        /// Deletes the link rows for several items given as one comma-separated string, and treats
        /// a null string as empty. RemoveEmptyEntries drops blanks between commas, so a trailing
        /// comma adds nothing.
        /// </summary>
        public static void DeleteByKalaIds(string KalaIds, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Each entry is trimmed of spaces, then single quotes, then spaces again, so an entry
            // written as ' x ' with quotes around it is bound as x. Each cleaned entry gets its
            // own parameter, @KalaId0, @KalaId1 and so on, and is sent as a string that must
            // convert to the GKalaId column's type.
            string[] kalaIdList = (KalaIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> parameterNames = new List<string>();
            for (int index = 0; index < kalaIdList.Length; index++)
            {
                string parameterName = "@KalaId" + index;
                parameterNames.Add(parameterName);
                sqlCommand.Parameters.AddWithValue(parameterName, kalaIdList[index].Trim().Trim('\'').Trim());
            }
            // The IN list holds one placeholder per parsed entry, so the ids themselves never
            // appear in the SQL text. The input needs at least one non-empty entry for the list to
            // form valid SQL.
            sqlCommand.CommandText = "DELETE FROM Attribute2TblKala WHERE GKalaId IN (" + string.Join(", ", parameterNames) + ")";
            sqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

    }
}
