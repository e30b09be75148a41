/*
 * Reads and writes rows of the AttributeDetail table and maps each row to an AttributeDetailModel.
 * It also produces next-code values, duplicate counts and a report DataSet that joins details with
 * their Attribute rows. Every public method follows the same sequence: get a command from
 * DpaConnectionManager.ConfigureCommand with the optional connection, transaction and database
 * name, then set either a stored procedure name or parameterized SQL, execute it, and pass the
 * connection and transaction to DpaConnectionManager.CloseConnection. Reader-based methods share
 * ConvertDataRowToObject, so every query they run must return the columns it reads.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using Inventory.Entity;

using Inventory.Data;

namespace Inventory.Data
{
    /// <summary>
    /// This class is used to access AttributeDetail data into the database.
    /// </summary> 
    /// 
    public sealed class AttributeDetailDAL
    {
        /// <summary>
        /// This method generates a AttributeDetail Object From IDataReader.
        /// </summary>
        /// <param name="iDataReader">The DataBase Connection</param>
        /// <returns>Returns The AttributeDetailModel generated.</returns>
        private static AttributeDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Maps only the reader's current row, so the caller must already have called Read and
            // gotten true.
            AttributeDetailModel objNew = new AttributeDetailModel();

            // The three GUID columns are copied only when not DBNull, so a NULL leaves the model's
            // default. A non-null value is turned into a Guid through its string form.
            if (iDataReader["GAttributeDetailID"] != DBNull.Value) objNew.GAttributeDetailID = new Guid(iDataReader["GAttributeDetailID"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value) objNew.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GAttributeID"] != DBNull.Value) objNew.GAttributeID = new Guid(iDataReader["GAttributeID"].ToString());
            // Text columns are not null-checked: DBNull.ToString gives an empty string, so the
            // model cannot tell a NULL column from empty text.
            objNew.AttributeDetailCode = iDataReader["AttributeDetailCode"].ToString();
            objNew.AttributeDetailValue = iDataReader["AttributeDetailValue"].ToString();
            objNew.AttributeDetailDesc1 = iDataReader["AttributeDetailDesc1"].ToString();
            objNew.AttributeDetailDesc2 = iDataReader["AttributeDetailDesc2"].ToString();
            objNew.AttributeDetailDesc3 = iDataReader["AttributeDetailDesc3"].ToString();
            objNew.AttributeDetailDesc4 = iDataReader["AttributeDetailDesc4"].ToString();

            return objNew;
        }


        /// <summary>
        /// This method provides inserting a new AttributeDetail item into the DataBase.
        /// </summary>  
        public static Guid Insert(AttributeDetailModel AttributeDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "") 
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The procedure gets every field except GAttributeDetailID, and its scalar result is
            // read back as the new row's identifier.
            cmd.CommandText = "usp_AttributeDetailInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@AttributeDetailCode", AttributeDetail.AttributeDetailCode);
            cmd.Parameters.AddWithValue("@AttributeDetailValue", AttributeDetail.AttributeDetailValue);
            // These GUIDs are sent as they are, so Guid.Empty goes to the procedure as a value,
            // not as DBNull as in Update.
            cmd.Parameters.AddWithValue("@GCompanyID", AttributeDetail.GCompanyID);
            cmd.Parameters.AddWithValue("@GAttributeID", AttributeDetail.GAttributeID);
            cmd.Parameters.AddWithValue("@AttributeDetailDesc1", AttributeDetail.AttributeDetailDesc1);
            cmd.Parameters.AddWithValue("@AttributeDetailDesc2", AttributeDetail.AttributeDetailDesc2);
            cmd.Parameters.AddWithValue("@AttributeDetailDesc3", AttributeDetail.AttributeDetailDesc3);
            cmd.Parameters.AddWithValue("@AttributeDetailDesc4", AttributeDetail.AttributeDetailDesc4);

            // The scalar is converted to text and parsed. A null result becomes an empty string,
            // and that or any non-GUID text makes the Guid constructor throw FormatException.
            Guid FK = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return FK;
        }


       /// <summary>
        /// This method provides select a AttributeDetail item from the DataBase.
       /// </summary> 
        public static AttributeDetailModel Select(Guid gAttributeDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "") 
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            
            // SELECT * must return every column ConvertDataRowToObject reads, or the reader
            // indexer throws.
            cmd.CommandText = "SELECT * FROM AttributeDetail WHERE GAttributeDetailID = @GAttributeDetailID";
            
            cmd.Parameters.AddWithValue("@GAttributeDetailID", gAttributeDetailID);
            AttributeDetailModel rst = null;
            // The using block disposes the reader before the connection is handed to
            // CloseConnection.
            using (IDataReader iDataReader = cmd.ExecuteReader())
            {
                // Only the first matching row is mapped. With no match, rst stays null, so callers
                // must test for null.
                if (iDataReader.Read())
                    rst = ConvertDataRowToObject(iDataReader);
            }

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rst;
        }


        /// <summary>
        /// This method provides select a AttributeDetail item from the DataBase.
        /// </summary> 
        public static List<AttributeDetailModel> SelectByGAttributeID(Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "") 
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            
            // No ORDER BY is given, so rows come back in whatever order the server returns.
            cmd.CommandText = "SELECT * FROM AttributeDetail Where GAttributeID = @GAttributeID";
            
            cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);
            List<AttributeDetailModel> rst = new List<AttributeDetailModel>();
            using (IDataReader iDataReader = cmd.ExecuteReader())
            {
                // Every matching row is mapped. No match yields an empty list, never null.
                while (iDataReader.Read())
                    rst.Add(ConvertDataRowToObject(iDataReader));
            }

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rst;
        }

        /// <summary>
        /// Returns the raw first column of the first row the procedure produces, or null when it
        /// produces no rows. Callers must cast the value themselves and may also receive
        /// DBNull.Value.
        /// </summary>
        public static object SelectByGAttributeIDTop(Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeDetailSelectByGAttributeIDTop";
            cmd.CommandType = CommandType.StoredProcedure;

            // Guid.Empty is sent as DBNull, so the procedure receives NULL for an unset attribute
            // id.
            if (gAttributeID == new Guid())
                cmd.Parameters.AddWithValue("@GAttributeID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);

            object rst = cmd.ExecuteScalar();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rst;
        }




        /// <summary>
        /// This method provides select a AttributeDetail item from the DataBase.
        /// </summary> 
        public static List<AttributeDetailModel> SelectAll(bool SelectLabel = false, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "") 
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The inner join adds AttributeName from the parent Attribute row and drops details
            // whose attribute row does not exist. Text after -- is an SQL comment, so only the
            // equality test filters rows: false returns details of attributes whose Label is
            // false, and true returns those whose Label is true.
            cmd.CommandText = @"SELECT dbo.AttributeDetail.*, dbo.Attribute.AttributeName 
FROM  dbo.AttributeDetail INNER JOIN dbo.Attribute ON dbo.AttributeDetail.GAttributeID = dbo.Attribute.GAttributeID
WHERE Attribute.Label = @SelectLabel --OR @SelectLabel = 1 ";
            cmd.Parameters.AddWithValue("@SelectLabel", SelectLabel);

            List<AttributeDetailModel> rst = new List<AttributeDetailModel>();
            // try/finally makes CloseConnection run even when reading or mapping throws.
            try
            {
                using (IDataReader iDataReader = cmd.ExecuteReader())
                {
                    while (iDataReader.Read())
                    {
                        AttributeDetailModel model = ConvertDataRowToObject(iDataReader);
                        // ConvertDataRowToObject does not read AttributeName, so it is copied here
                        // from the joined column.
                        model.AttributeName = iDataReader["AttributeName"].ToString();
                        rst.Add(model);
                    }
                }
            }
            finally
            {
                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return rst;
        }


        /// <summary>
        /// This method provides select a page of 100 AttributeDetail items from the DataBase.
        /// </summary> 
        public static List<AttributeDetailModel> SelectAllByPartition(int Idx, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "") 
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // ROW_NUMBER numbers the joined rows by AttributeDetailId, and the outer WHERE keeps
            // one block of 100. Idx 0 gives RowNo 1 to 100 and Idx 2 gives 201 to 300. An Idx past
            // the last row, or a negative Idx such as -1 (rows -99 to 0), returns an empty list.
            cmd.CommandText = @"SELECT *
FROM (SELECT ROW_NUMBER() OVER (ORDER BY AttributeDetailId) AS RowNo, dbo.AttributeDetail.*, dbo.Attribute.AttributeName 
	  FROM  dbo.AttributeDetail INNER JOIN dbo.Attribute ON dbo.AttributeDetail.GAttributeID = dbo.Attribute.GAttributeID) AS Att
WHERE RowNo BETWEEN @Idx * 100 + 1 AND @Idx * 100 + 100";
            cmd.Parameters.AddWithValue("@Idx", Idx);

            List<AttributeDetailModel> rst = new List<AttributeDetailModel>();
            try
            {
                using (IDataReader iDataReader = cmd.ExecuteReader())
                {
                    while (iDataReader.Read())
                    {
                        AttributeDetailModel model = ConvertDataRowToObject(iDataReader);
                        model.AttributeName = iDataReader["AttributeName"].ToString();
                        rst.Add(model);
                    }
                }
            }
            finally
            {
                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return rst;
        }


        /// <summary>
        /// This method provides a method for checking duplicate AttributeDetailName in the database.
        /// </summary> 
        public static int IsDuplicate(AttributeDetailModel AttributeDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "") 
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Counts other details of the same attribute with the same AttributeDetailValue. The
            // row's own id is excluded, so updating a row without changing its value does not
            // count against itself. A result of 0 means no other detail of that attribute uses the
            // value.
            cmd.CommandText = "SELECT COUNT(*) FROM AttributeDetail WHERE GAttributeID = @GAttributeID AND AttributeDetailValue = @AttributeDetailValue AND GAttributeDetailID <> @GAttributeDetailID";
            cmd.Parameters.AddWithValue("@GAttributeID", AttributeDetail.GAttributeID);
            cmd.Parameters.AddWithValue("@AttributeDetailValue", AttributeDetail.AttributeDetailValue);
            cmd.Parameters.AddWithValue("@GAttributeDetailID", AttributeDetail.GAttributeDetailID);
            // COUNT(*) returns an SQL int, so the direct cast to int holds.
            int count = (int)cmd.ExecuteScalar();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return count;
        }

        
        /// <summary>
        /// We use this method to update a AttributeDetail.
        /// </summary> 
        public static void Update(string attributeDetailCode, string attributeDetailValue, Guid gAttributeDetailID, Guid gCompanyID, Guid gAttributeID, string desc1, string desc2, string desc3, string desc4, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "") 
        {
            // Update takes separate field values rather than a model; the description fields are
            // sent as given.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeDetailUpdate";
            cmd.CommandType = CommandType.StoredProcedure;


            cmd.Parameters.AddWithValue("@AttributeDetailCode", attributeDetailCode);
            cmd.Parameters.AddWithValue("@AttributeDetailValue", attributeDetailValue);
            
            cmd.Parameters.AddWithValue("@AttributeDetailDesc1", desc1);
            cmd.Parameters.AddWithValue("@AttributeDetailDesc2", desc2);
            cmd.Parameters.AddWithValue("@AttributeDetailDesc3", desc3);
            cmd.Parameters.AddWithValue("@AttributeDetailDesc4", desc4);

            // Each of the three GUIDs equal to Guid.Empty is sent as DBNull, so the procedure sees
            // NULL for that id.
            if (gAttributeDetailID == new Guid())
                cmd.Parameters.AddWithValue("@GAttributeDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeDetailID", gAttributeDetailID);
            if (gCompanyID == new Guid())
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gAttributeID == new Guid())
                cmd.Parameters.AddWithValue("@GAttributeID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        public static string GetNextCode(Guid GAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Takes the largest code of the attribute read as bigint, adds one, and uses 0 + 1
            // when the attribute has no details. For example, codes "0003" and "0012" give 13. If
            // any code of the attribute is not numeric, the CAST throws, the empty catch swallows
            // it, and Code stays "1".
            cmd.CommandText = "SELECT ISNULL(MAX(CAST(AttributeDetailCode AS bigint)), 0) + 1 AS NewCode FROM AttributeDetail WHERE GAttributeID = @GAttributeID";
            cmd.Parameters.AddWithValue("@GAttributeID", GAttributeID);
            
            string Code = "1";
            try
            {
                object obj = cmd.ExecuteScalar();
                // An aggregate query always returns one row, so obj is normally the computed
                // number.
                if (obj != null) Code = obj.ToString();
            }
            catch { }

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            // Pads to at least four digits: 13 becomes "0013" and 1 becomes "0001". 12345 stays
            // "12345" because PadLeft never truncates.
            return Code.PadLeft(4, '0');
        }


        public static void Delete(Guid gAttributeDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeDetailDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            // The id is passed as is; Guid.Empty is not turned into DBNull here.
            cmd.Parameters.AddWithValue("@GAttributeDetailID", gAttributeDetailID);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static void DeleteByGAttributeID(Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeDetailDeleteByGAttributeID";
            cmd.CommandType = CommandType.StoredProcedure;

            // Removes all details of one attribute through the procedure. The id is sent
            // unchanged, even when it is Guid.Empty.
            cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        public static void InsertUpdate(List<AttributeDetailModel> LstAttributeDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // One command is reused for every model in the list, and each model is sent in list
            // order as a separate procedure call.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeDetailInsertUpdate";
            cmd.CommandType = CommandType.StoredProcedure;


            foreach (AttributeDetailModel model in LstAttributeDetail)
            {
                // Parameters must be cleared on each pass because AddWithValue appends, which
                // would otherwise leave a second set of same-named parameters on the command.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@GAttributeID", model.GAttributeID);
                cmd.Parameters.AddWithValue("@GAttributeDetailID", model.GAttributeDetailID);
                cmd.Parameters.AddWithValue("@AttributeDetailCode", model.AttributeDetailCode);
                cmd.Parameters.AddWithValue("@AttributeDetailValue", model.AttributeDetailValue);
                cmd.Parameters.AddWithValue("@GCompanyID", model.GCompanyID);
                cmd.Parameters.AddWithValue("@AttributeDetailDesc1", model.AttributeDetailDesc1);
                cmd.Parameters.AddWithValue("@AttributeDetailDesc2", model.AttributeDetailDesc2);
                cmd.Parameters.AddWithValue("@AttributeDetailDesc3", model.AttributeDetailDesc3);
                cmd.Parameters.AddWithValue("@AttributeDetailDesc4", model.AttributeDetailDesc4);

                // Rows already sent stay executed if a later call throws, unless the caller's
                // sqlTran is rolled back. An empty list executes nothing.
                cmd.ExecuteNonQuery();
            }

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }



        /// <summary>
        /// Deletes every detail of GAttributeID whose id is not listed in GID, a comma-separated
        /// list of ids, so only the listed details remain.
        /// </summary>
        public static void Delete_Inverse(Guid GAttributeID, string GID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "") 
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            List<string> idParameters = new List<string>();
            // Each part is trimmed of spaces and single quotes before parsing, so "'id1', 'id2'"
            // and "id1,id2" are read alike. A part that is not a GUID is skipped, and a null GID
            // is treated as empty.
            foreach (string part in (GID ?? string.Empty).Split(','))
            {
                Guid id;
                if (Guid.TryParse(part.Trim().Trim('\''), out id))
                {
                    // Each parsed GUID gets its own numbered parameter, @GID0, @GID1 and so on, so
                    // the values are bound rather than placed in the SQL text.
                    string parameterName = "@GID" + idParameters.Count;
                    cmd.Parameters.AddWithValue(parameterName, id);
                    idParameters.Add(parameterName);
                }
            }

            // With two ids the clause becomes NOT IN (@GID0, @GID1). With none it becomes NOT IN
            // (NULL), which SQL never evaluates as true, so nothing is deleted.
            cmd.CommandText = "DELETE FROM AttributeDetail WHERE GAttributeID = @GAttributeID AND GAttributeDetailID NOT IN (" + (idParameters.Count > 0 ? string.Join(", ", idParameters) : "NULL") + ")";
            // Adding this parameter after CommandText is fine because SqlClient binds parameters
            // by name when the command runs.
            cmd.Parameters.AddWithValue("@GAttributeID", GAttributeID);
            
            cmd.ExecuteNonQuery();
            
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }



        public static DataSet SelectReport(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The left outer join lists every attribute, including one with no details, whose
            // detail columns then come back NULL. The columns carry localized display headers for
            // the report.
            cmd.CommandText = @"SELECT Att.AttributeName AS [عنوان خصوصیت], Att.Description AS [شرح خصوصیت], Attd.AttributeDetailCode AS [کد مقدار خصوصیت], 
    Attd.AttributeDetailValue AS [نام مقدار خصوصیت], Attd.AttributeDetailDesc1 AS [شرح مقدار خصوصیت 1], Attd.AttributeDetailDesc2 AS [شرح مقدار خصوصیت 2], 
    Attd.AttributeDetailDesc3 AS [شرح مقدار خصوصیت 3], Attd.AttributeDetailDesc4 AS [شرح مقدار خصوصیت 4]
FROM dbo.Attribute AS Att LEFT OUTER JOIN dbo.AttributeDetail AS Attd ON Att.GAttributeID = Attd.GAttributeID";

            DataSet dsReport = DpaConnectionManager.ExecuteDataset(cmd);
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return dsReport;
        }
    }
}
