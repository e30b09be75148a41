/*
 * Reads and writes Attribute2KalaGroup rows, each linking an attribute to a group with a value and
 * a priority. Every static method builds one SqlCommand through ConfigureCommand, runs it, and
 * releases the connection with CloseConnection before returning. The optional sqlcon, sqlTran and
 * DatabaseName arguments are passed unchanged to ConfigureCommand, and sqlTran is also passed to
 * CloseConnection. Insert, Update, every Delete and the three Top lookups call stored procedures;
 * Select, SelectAll, the group queries and UpdatePriority use inline SQL. Plain table rows are
 * mapped by ConvertDataRowToObject, while the joined group queries use ConvertDataRowToObjectFull.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Holds no fields, so calls share nothing except a connection or transaction the caller passes
    /// in.
    /// </summary>
    public sealed class Attribute2KalaGroupDAL
    {
        /// <summary>
        /// Maps the reader's current row from a plain Attribute2KalaGroup query. The caller must
        /// already have called Read(), and the row must contain all seven columns named here, or
        /// the indexer throws. Nullable id columns and Priority are skipped on DBNull, which leaves
        /// those model properties unassigned. Value is always set, because DBNull.ToString() yields
        /// an empty string.
        /// </summary>
        private static Attribute2KalaGroupModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            Attribute2KalaGroupModel Attribute2KalaGroupModel = new Attribute2KalaGroupModel();
            Attribute2KalaGroupModel.Value = iDataReader["Value"].ToString();
            // Each Guid is rebuilt from its string form, so the column must hold text that Guid
            // can parse.
            if (iDataReader["GAttribute2KalaGroupID"] != DBNull.Value) Attribute2KalaGroupModel.GAttribute2KalaGroupID = new Guid(iDataReader["GAttribute2KalaGroupID"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value) Attribute2KalaGroupModel.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GAttributeID"] != DBNull.Value) Attribute2KalaGroupModel.GAttributeID = new Guid(iDataReader["GAttributeID"].ToString());
            if (iDataReader["GGroupID"] != DBNull.Value) Attribute2KalaGroupModel.GGroupID = new Guid(iDataReader["GGroupID"].ToString());
            if (iDataReader["GAttributeTypeCode"] != DBNull.Value) Attribute2KalaGroupModel.GAttributeTypeCode = new Guid(iDataReader["GAttributeTypeCode"].ToString());
            // Priority goes through ToString and int.Parse, so a stored value outside the int
            // range would throw OverflowException.
            if (iDataReader["Priority"] != DBNull.Value) Attribute2KalaGroupModel.Priority = int.Parse(iDataReader["Priority"].ToString());

            return Attribute2KalaGroupModel;
        }

        /// <summary>
        /// Adds one link row through usp_Attribute2KalaGroupInsert and returns the id the procedure
        /// yields. Priority defaults to 0 when the caller omits it. Unlike the Delete and Top
        /// methods, a default Guid argument is sent as a Guid value rather than as NULL.
        /// </summary>
        public static Guid Insert(string value, Guid gCompanyID, Guid gAttributeID, Guid gGroupID, Guid gAttributeTypeCode, int Priority = 0, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_Attribute2KalaGroupInsert";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            
            cmd.Parameters.AddWithValue("@Value", value);
            cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);
            cmd.Parameters.AddWithValue("@GGroupID", gGroupID);
            cmd.Parameters.AddWithValue("@GAttributeTypeCode", gAttributeTypeCode);
            cmd.Parameters.AddWithValue("@Priority", Priority);

            // ExecuteScalar returns the first column of the first row. If the procedure returns no
            // row or NULL, Convert.ToString yields an empty string and new Guid throws
            // FormatException, so Insert fails even though the procedure has already run.
            Guid gInsertedID = new Guid(Convert.ToString(cmd.ExecuteScalar()));

            // The id is read before the connection is handed to CloseConnection, since the scalar
            // must be fetched while the command can still use it.
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return gInsertedID;
        }

        /// <summary>
        /// Fetches one row by its id with a parameterised inline query. It returns null when
        /// nothing matches, and if several rows matched only the first would be mapped.
        /// </summary>
        public static Attribute2KalaGroupModel Select(Guid gAttribute2KalaGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM Attribute2KalaGroup WHERE GAttribute2KalaGroupID = @GAttribute2KalaGroupID";
            cmd.Parameters.AddWithValue("@GAttribute2KalaGroupID", gAttribute2KalaGroupID);

            IDataReader iDataReader = cmd.ExecuteReader();

            Attribute2KalaGroupModel Attribute2KalaGroupModel = null;
            if (iDataReader.Read())
            {
                Attribute2KalaGroupModel = ConvertDataRowToObject(iDataReader);
            }
            // The reader is closed before the connection goes to CloseConnection, so nothing is
            // still reading from it.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Attribute2KalaGroupModel;
        }

        /// <summary>
        /// خوشه بندی اطلاعات بر اساس فیلد گروه
        /// </summary>
        /// <param name="gGroupID">فیلد گروه</param>
        /// <param name="sqlcon">ارجاع به اتصال اس کیو ال</param>
        /// <param name="sqlTran">ارجاع به تراکنش اتصال اس کیو ال</param>
        public static List<Attribute2KalaGroupModel> SelectByGGroupID(Guid gGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // vg pairs every Attribute row with every KalaGroup, and the RIGHT OUTER JOIN keeps
            // each pair even without a link row. The result therefore lists every attribute with
            // AttributeTypeCode 7 for this group, whether linked or not. For unlinked attributes
            // the A2k columns are NULL, so ISNULL substitutes the fresh NEWID value and checked
            // becomes 0; a real link gives 1. SQL Server sorts NULL first in ascending order, so
            // unlinked rows come before linked ones.
            cmd.CommandText = "DECLARE @tmpID uniqueidentifier\r\nSET @tmpID = NEWID()\r\n\r\nSELECT vg.GGroupID, vg.GAttributeID, A2k.Value, A2k.GAttribute2KalaGroupID, A2k.Priority, vg.GAttributeTypeCode, vg.Description,\r\n    CAST(CASE ISNULL(A2k.GGroupID, @tmpID) WHEN @tmpID THEN 0 ELSE 1 END AS bit) AS checked, vg.AttributeName, vg.AttributeTypeCode\r\nFROM  dbo.Attribute2KalaGroup AS A2k RIGHT OUTER JOIN \r\n      (SELECT dbo.KalaGroup.GGroupID, dbo.Attribute.*\r\n       FROM  dbo.Attribute CROSS JOIN dbo.KalaGroup) AS vg ON A2k.GGroupID = vg.GGroupID AND A2k.GAttributeID = vg.GAttributeID\r\nWHERE     (vg.GGroupID = @GGroupID) AND (vg.AttributeTypeCode = 7)\r\nORDER BY A2k.Priority";
            cmd.Parameters.AddWithValue("@GGroupID", gGroupID);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<Attribute2KalaGroupModel> Attribute2KalaGroupsModel = new List<Attribute2KalaGroupModel>();
            while (iDataReader.Read())
            {
                // Uses the Full mapper because this query returns AttributeName and Description,
                // and unlinked rows carry NULL for the link id and Priority, which that mapper
                // leaves unassigned.
                Attribute2KalaGroupsModel.Add(ConvertDataRowToObjectFull(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Attribute2KalaGroupsModel;
        }

        /// <summary>
        /// Runs usp_Attribute2KalaGroupSelectByGAttributeIDTop and returns its raw scalar. The
        /// result is null when the procedure returns no rows, or DBNull when the first cell is
        /// NULL, so callers must test or cast it themselves.
        /// </summary>
        public static object SelectByGAttributeIDTop(Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_Attribute2KalaGroupSelectByGAttributeIDTop";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            // A default Guid (new Guid()) is sent as DBNull.Value instead of as a Guid value. What
            // the procedure does with NULL is decided inside the procedure.
            if (gAttributeID == new Guid()) cmd.Parameters.AddWithValue("@GAttributeID", DBNull.Value); else cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);

            object objReturn = cmd.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return objReturn;
        }

        /// <summary>
        /// Same raw-scalar pattern as SelectByGAttributeIDTop, keyed on the attribute type code; a
        /// default Guid reaches the procedure as NULL.
        /// </summary>
        public static object SelectByGAttributeTypeCodeTop(Guid gAttributeTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_Attribute2KalaGroupSelectByGAttributeTypeCodeTop";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            if (gAttributeTypeCode == new Guid()) cmd.Parameters.AddWithValue("@GAttributeTypeCode", DBNull.Value); else cmd.Parameters.AddWithValue("@GAttributeTypeCode", gAttributeTypeCode);

            object objReturn = cmd.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return objReturn;
        }

        /// <summary>
        /// Same raw-scalar pattern, keyed on the group id; a default Guid reaches the procedure as
        /// NULL.
        /// </summary>
        public static object SelectByGGroupIDTop(Guid gGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_Attribute2KalaGroupSelectByGGroupIDTop";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            if (gGroupID == new Guid()) cmd.Parameters.AddWithValue("@GGroupID", DBNull.Value); else cmd.Parameters.AddWithValue("@GGroupID", gGroupID);

            object objReturn = cmd.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return objReturn;
        }

        /// <summary>
        /// Loads the whole table with no filter and no ORDER BY, so row order is whatever SQL
        /// Server returns. An empty table gives an empty list, never null.
        /// </summary>
        public static List<Attribute2KalaGroupModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM Attribute2KalaGroup";

            IDataReader iDataReader = cmd.ExecuteReader();

            List<Attribute2KalaGroupModel> Attribute2KalaGroupsModel = new List<Attribute2KalaGroupModel>();
            while (iDataReader.Read())
            {
                Attribute2KalaGroupsModel.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Attribute2KalaGroupsModel;
        }

        /// <summary>
        /// Sends the row id plus all six column values to usp_Attribute2KalaGroupUpdate. A caller
        /// changing one field must therefore pass the current values of the others; UpdatePriority
        /// changes Priority alone.
        /// </summary>
        public static void Update(string value, Guid gAttribute2KalaGroupID, Guid gCompanyID, Guid gAttributeID, Guid gGroupID, Guid gAttributeTypeCode, int Priority, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_Attribute2KalaGroupUpdate";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            
            cmd.Parameters.AddWithValue("@Value", value);
            cmd.Parameters.AddWithValue("@GAttribute2KalaGroupID", gAttribute2KalaGroupID);
            cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);
            cmd.Parameters.AddWithValue("@GGroupID", gGroupID);
            cmd.Parameters.AddWithValue("@GAttributeTypeCode", gAttributeTypeCode);
            cmd.Parameters.AddWithValue("@Priority", Priority);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes by row id through the procedure; a default Guid is sent as NULL, and what that
        /// removes depends on the procedure's own WHERE clause.
        /// </summary>
        public static void Delete(Guid gAttribute2KalaGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_Attribute2KalaGroupDelete";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            if (gAttribute2KalaGroupID == new Guid()) cmd.Parameters.AddWithValue("@GAttribute2KalaGroupID", DBNull.Value); else cmd.Parameters.AddWithValue("@GAttribute2KalaGroupID", gAttribute2KalaGroupID);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes the links of one attribute through the procedure; a default Guid is sent as
        /// NULL.
        /// </summary>
        public static void DeleteByGAttributeID(Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_Attribute2KalaGroupDeleteByGAttributeID";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            if (gAttributeID == new Guid()) cmd.Parameters.AddWithValue("@GAttributeID", DBNull.Value); else cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes by attribute type code through the procedure; a default Guid is sent as NULL.
        /// </summary>
        public static void DeleteByGAttributeTypeCode(Guid gAttributeTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_Attribute2KalaGroupDeleteByGAttributeTypeCode";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            if (gAttributeTypeCode == new Guid()) cmd.Parameters.AddWithValue("@GAttributeTypeCode", DBNull.Value); else cmd.Parameters.AddWithValue("@GAttributeTypeCode", gAttributeTypeCode);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes every link of one group through the procedure; a default Guid is sent as NULL.
        /// </summary>
        public static void DeleteByGGroupID(Guid gGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_Attribute2KalaGroupDeleteByGGroupID";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            if (gGroupID == new Guid()) cmd.Parameters.AddWithValue("@GGroupID", DBNull.Value); else cmd.Parameters.AddWithValue("@GGroupID", gGroupID);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Unlike SelectByGGroupID, the INNER JOIN returns only attributes actually linked to the
        /// group, of any AttributeTypeCode, ordered by Priority. A link whose GAttributeID has no
        /// matching Attribute row is dropped. Value is not selected, which is why the Full mapper,
        /// which never reads it, is used.
        /// </summary>
        public static List<Attribute2KalaGroupModel> SelectAllGGroupID(Guid gGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT A2k.GGroupID, A2k.GAttributeID, A2k.GAttribute2KalaGroupID, A2k.[Priority], 
                                        Att.[Description], A2k.GAttributeTypeCode, Att.AttributeName
                                        FROM dbo.Attribute2KalaGroup AS A2k Inner Join 
                                        Attribute att On A2k.GAttributeID = Att.GAttributeID
                                        Where A2k.GGroupID = @GGroupID
                                        ORDER BY A2k.Priority";
            cmd.Parameters.AddWithValue("@GGroupID", gGroupID);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<Attribute2KalaGroupModel> Attribute2KalaGroupsModel = new List<Attribute2KalaGroupModel>();
            while (iDataReader.Read())
            {
                Attribute2KalaGroupsModel.Add(ConvertDataRowToObjectFull(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Attribute2KalaGroupsModel;
        }
        /// <summary>
        /// Starts from Attribute2KalaGroup with a LEFT OUTER JOIN to the same cross-joined vg set,
        /// keeping only type-7 attributes for this group. The extra ISNULL(vg.Label, 0) = 0
        /// condition excludes attributes whose Label is set to a nonzero value. Rows are ordered by
        /// the link's Priority.
        /// </summary>
        public static List<Attribute2KalaGroupModel> SelectCheckedAttributeGGroupID(Guid GGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"DECLARE @tmpID uniqueidentifier
SET @tmpID = NEWID()
SELECT  vg.AttributeID, vg.GGroupID, vg.GAttributeID, A2k.Value, A2k.GAttribute2KalaGroupID, A2k.Priority, vg.Description,
        CAST(CASE ISNULL(A2k.GGroupID, @tmpID) WHEN @tmpID THEN 0 ELSE 1 END AS bit) AS checked, vg.AttributeName, vg.GAttributeTypeCode
FROM  dbo.Attribute2KalaGroup AS A2k LEFT OUTER JOIN 
	(SELECT dbo.KalaGroup.GGroupID, Attribute.* 
	 FROM dbo.Attribute CROSS JOIN dbo.KalaGroup) AS vg ON A2k.GGroupID = vg.GGroupID AND A2k.GAttributeID = vg.GAttributeID
WHERE   (vg.GGroupID = @GGroupID) AND (vg.AttributeTypeCode = 7) AND ISNULL(vg.Label, 0) = 0
ORDER BY A2k.Priority";
            cmd.Parameters.AddWithValue("@GGroupID", GGroupID);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<Attribute2KalaGroupModel> Attribute2KalaGroupsModel = new List<Attribute2KalaGroupModel>();
            while (iDataReader.Read())
            {
                Attribute2KalaGroupsModel.Add(ConvertDataRowToObjectFull(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Attribute2KalaGroupsModel;
        }

        /// <summary>
        /// Maps rows from the joined group queries and reads neither Value nor GCompanyID, which
        /// those queries do not all return. The row must carry the seven columns read here.
        /// Description and AttributeName become empty strings on NULL. The id columns and Priority
        /// stay unassigned on NULL, which happens for unlinked attributes in SelectByGGroupID.
        /// </summary>
        private static Attribute2KalaGroupModel ConvertDataRowToObjectFull(IDataReader iDataReader)
        {
            Attribute2KalaGroupModel Attribute2KalaGroupModel = new Attribute2KalaGroupModel();
            if (iDataReader["GAttribute2KalaGroupID"] != DBNull.Value) Attribute2KalaGroupModel.GAttribute2KalaGroupID = new Guid(iDataReader["GAttribute2KalaGroupID"].ToString());
            if (iDataReader["GAttributeID"] != DBNull.Value) Attribute2KalaGroupModel.GAttributeID = new Guid(iDataReader["GAttributeID"].ToString());
            if (iDataReader["GGroupID"] != DBNull.Value) Attribute2KalaGroupModel.GGroupID = new Guid(iDataReader["GGroupID"].ToString());
            Attribute2KalaGroupModel.Description = iDataReader["Description"].ToString();
            if (iDataReader["GAttributeTypeCode"] != DBNull.Value) Attribute2KalaGroupModel.GAttributeTypeCode = new Guid(iDataReader["GAttributeTypeCode"].ToString());
            Attribute2KalaGroupModel.AttributeName = iDataReader["AttributeName"].ToString();
            if (iDataReader["Priority"] != DBNull.Value) Attribute2KalaGroupModel.Priority = int.Parse(iDataReader["Priority"].ToString());

            return Attribute2KalaGroupModel;
        }

        /// <summary>
        /// Sets Priority on every row matching this group and attribute pair, using inline SQL
        /// rather than a procedure. The affected-row count is discarded, so a pair with no row
        /// changes nothing and raises no error.
        /// </summary>
        public static void UpdatePriority(Guid gGroupID, Guid gAttributeID, int priority, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "Update dbo.Attribute2KalaGroup Set [Priority] = @Priority Where GGroupID = @GGroupID And GAttributeID = @GAttributeID ";

            cmd.Parameters.AddWithValue("@GGroupID", gGroupID);
            cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);
            cmd.Parameters.AddWithValue("@Priority", priority);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
