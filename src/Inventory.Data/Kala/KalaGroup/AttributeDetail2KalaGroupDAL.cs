/*
 * Reads and writes the rows that link attribute details to kala groups, each row holding its own
 * ID plus company, group, attribute-detail and attribute IDs. Every public method follows the same
 * steps: get a command from the connection manager using the caller's connection, transaction and
 * database name; bind Guid parameters; run a stored procedure or inline SQL; map each reader row
 * to an AttributeDetail2KalaGroupModel with one of two private mappers; then hand the connection
 * and transaction back to the manager. The two mappers differ in the columns they need, so each
 * query must return the columns its mapper reads. Callers that pass one connection and transaction
 * can combine several of these calls in one unit of work.
 */
namespace Inventory.Data
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Collections.Generic;
    using Inventory.Entity;

    /// <summary>
    /// Static-only data access for the AttributeDetail2KalaGroup table; it keeps no state between
    /// calls, so all context arrives through each method's optional connection, transaction and
    /// database-name arguments.
    /// </summary>
    public sealed class AttributeDetail2KalaGroupDAL
    {
        /// <summary>
        /// Maps the current reader row to a model using only the five ID columns. The reader must
        /// expose all five names, or the indexer throws. A NULL column leaves that property at its
        /// default Guid, so "not set" and "NULL in the database" look the same to callers.
        /// </summary>
        private static Inventory.Entity.AttributeDetail2KalaGroupModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            Inventory.Entity.AttributeDetail2KalaGroupModel attributedetail2kalagroupModel = new Inventory.Entity.AttributeDetail2KalaGroupModel();
            // Each ID is read as text and parsed back into a Guid, so the column must hold a
            // uniqueidentifier or another value whose text parses as a Guid.
            if (!DBNull.Value.Equals(iDataReader["GAttributeDetail2KalaGroupID"])) attributedetail2kalagroupModel.GAttributeDetail2KalaGroupID = new Guid(iDataReader["GAttributeDetail2KalaGroupID"].ToString());
            if (!DBNull.Value.Equals(iDataReader["GCompanyID"])) attributedetail2kalagroupModel.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (!DBNull.Value.Equals(iDataReader["GGroupID"])) attributedetail2kalagroupModel.GGroupID = new Guid(iDataReader["GGroupID"].ToString());
            if (!DBNull.Value.Equals(iDataReader["GAttributeDetailID"])) attributedetail2kalagroupModel.GAttributeDetailID = new Guid(iDataReader["GAttributeDetailID"].ToString());
            if (!DBNull.Value.Equals(iDataReader["GAttributeID"])) attributedetail2kalagroupModel.GAttributeID = new Guid(iDataReader["GAttributeID"].ToString());
            return attributedetail2kalagroupModel;
        }
        /// <summary>
        /// Same five ID mappings as ConvertDataRowToObject, plus the checked flag and three display
        /// columns. Only the inline-SQL queries that supply checked, AttributeDetailCode,
        /// AttributeDetailValue and AttributeName may use this mapper.
        /// </summary>
        private static Inventory.Entity.AttributeDetail2KalaGroupModel ConvertDataRowToObjectFull(IDataReader iDataReader)
        {
            Inventory.Entity.AttributeDetail2KalaGroupModel attributedetail2kalagroupModel = new Inventory.Entity.AttributeDetail2KalaGroupModel();
            if (!DBNull.Value.Equals(iDataReader["GAttributeDetail2KalaGroupID"])) attributedetail2kalagroupModel.GAttributeDetail2KalaGroupID = new Guid(iDataReader["GAttributeDetail2KalaGroupID"].ToString());
            if (!DBNull.Value.Equals(iDataReader["GCompanyID"])) attributedetail2kalagroupModel.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (!DBNull.Value.Equals(iDataReader["GGroupID"])) attributedetail2kalagroupModel.GGroupID = new Guid(iDataReader["GGroupID"].ToString());
            if (!DBNull.Value.Equals(iDataReader["GAttributeDetailID"])) attributedetail2kalagroupModel.GAttributeDetailID = new Guid(iDataReader["GAttributeDetailID"].ToString());
            if (!DBNull.Value.Equals(iDataReader["GAttributeID"])) attributedetail2kalagroupModel.GAttributeID = new Guid(iDataReader["GAttributeID"].ToString());
            // The checked column must be non-NULL, because bool.Parse accepts only text such as
            // "True" or "False", which is what a SQL bit turns into here.
            attributedetail2kalagroupModel.Checked = bool.Parse(iDataReader["checked"].ToString());
            attributedetail2kalagroupModel.AttributeDetailCode = iDataReader["AttributeDetailCode"].ToString();
            attributedetail2kalagroupModel.AttributeDetailValue = iDataReader["AttributeDetailValue"].ToString();
            attributedetail2kalagroupModel.AttributeName = iDataReader["AttributeName"].ToString();
            
            return attributedetail2kalagroupModel;
        }
        /// <summary>
        /// Adds one link row through the insert procedure and returns the ID that the procedure
        /// yields. Any ID argument left at its default value is sent as NULL.
        /// </summary>
        public static Guid Insert(Guid gCompanyID, Guid gGroupID, Guid gAttributeDetailID, Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The command comes from the connection manager, which gets the caller's connection,
            // transaction and database name, so this insert can join a transaction the caller
            // already has open.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeDetail2KalaGroupInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            // The same rule is used for every nullable ID in this class: the default Guid is sent
            // as database NULL instead of as a value.
            if (gCompanyID == default(Guid)) cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gGroupID == default(Guid)) cmd.Parameters.AddWithValue("@GGroupID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GGroupID", gGroupID);
            if (gAttributeDetailID == default(Guid)) cmd.Parameters.AddWithValue("@GAttributeDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeDetailID", gAttributeDetailID);
            if (gAttributeID == default(Guid)) cmd.Parameters.AddWithValue("@GAttributeID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);
            // ExecuteScalar returns the first column of the first row. The procedure must
            // therefore return the new ID as that value, or building the Guid from its text throws
            // and the connection is not handed back.
            Guid result = new Guid(System.Convert.ToString(cmd.ExecuteScalar()));
            // The transaction goes to the connection manager along with the connection, so the
            // manager knows the command ran inside a caller's transaction.
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }
        /// <summary>
        /// Fetches one link row by its own ID. It returns null when the procedure yields no rows,
        /// and it maps only the first row if there are several.
        /// </summary>
        public static Inventory.Entity.AttributeDetail2KalaGroupModel Select(Guid gAttributeDetail2KalaGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            Inventory.Entity.AttributeDetail2KalaGroupModel attributedetail2kalagroupModel = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeDetail2KalaGroupSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            // An unset ID is sent as NULL, so the lookup receives NULL instead of a value.
            if (gAttributeDetail2KalaGroupID == default(Guid)) cmd.Parameters.AddWithValue("@GAttributeDetail2KalaGroupID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeDetail2KalaGroupID", gAttributeDetail2KalaGroupID);
            // The reader is read and closed before the connection is released. On a shared
            // connection an open reader blocks any later command.
            IDataReader reader = cmd.ExecuteReader();
            if (reader.Read()) attributedetail2kalagroupModel = ConvertDataRowToObject(reader);
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return attributedetail2kalagroupModel;
        }
        /// <summary>
        /// Returns every link row for one attribute as ID-only models, or an empty list when none
        /// match.
        /// </summary>
        public static List<Inventory.Entity.AttributeDetail2KalaGroupModel> SelectByGAttributeID(Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeDetail2KalaGroupSelectByGAttributeID";
            cmd.CommandType = CommandType.StoredProcedure;
            if (gAttributeID == default(Guid)) cmd.Parameters.AddWithValue("@GAttributeID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);
            // The list is created before the query runs, so a query with no rows returns an empty
            // list, never null.
            List<Inventory.Entity.AttributeDetail2KalaGroupModel> resultList = new List<Inventory.Entity.AttributeDetail2KalaGroupModel>();
            IDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                AttributeDetail2KalaGroupModel attributeDetail2KalaGroupModel = new AttributeDetail2KalaGroupModel();
                attributeDetail2KalaGroupModel = ConvertDataRowToObject(reader);
                resultList.Add(attributeDetail2KalaGroupModel);
            }
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return resultList;
        }

        /// <summary>
        /// Returns one row for every attribute detail, with checked true only where the detail is
        /// linked to the given group. Callers can use it as a full pick-list for that group.
        /// </summary>
        public static List<Inventory.Entity.AttributeDetail2KalaGroupModel> SelectByGGroupID(Guid gGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The derived table keeps only the details linked to @GGroupID. NULL group IDs are
            // swapped for a fresh random @tmpID, which cannot match, so unlinked details drop out.
            // The RIGHT JOIN then brings back every AttributeDetail row, and checked tests whether
            // a link was found. Example: details A, B and C, with only A linked to group G, give A
            // with checked 1 and its link ID, and B and C with checked 0 and NULL link and group
            // IDs, which map to default Guids.
            cmd.CommandText = @"DECLARE @tmpID uniqueidentifier
                                SET @tmpID = NEWID()

                                SELECT     tt.GGroupID, AttributeDetail_1.GAttributeDetailID, AttributeDetail_1.AttributeDetailCode, AttributeDetail_1.AttributeDetailValue, AttributeDetail_1.GAttributeID, 
                                          CAST(CASE ISNULL(GGroupID, @tmpID) WHEN @tmpID THEN 0 ELSE 1 END AS bit) AS checked, tt.GAttributeDetail2KalaGroupID, dbo.Attribute.AttributeName, AttributeDetail_1.GCompanyID
                                FROM         (SELECT     dbo.AttributeDetail.GAttributeDetailID, dbo.AttributeDetail.AttributeDetailCode, dbo.AttributeDetail.AttributeDetailValue, 
                                                              dbo.AttributeDetail2KalaGroup.GAttributeDetail2KalaGroupID, dbo.AttributeDetail2KalaGroup.GGroupID, dbo.AttributeDetail2KalaGroup.GAttributeID
                                        FROM         dbo.AttributeDetail LEFT OUTER JOIN
                                                              dbo.AttributeDetail2KalaGroup ON dbo.AttributeDetail.GAttributeDetailID = dbo.AttributeDetail2KalaGroup.GAttributeDetailID
                                        WHERE     (ISNULL(dbo.AttributeDetail2KalaGroup.GGroupID, @tmpID) = @GGroupID)) AS tt RIGHT OUTER JOIN
                                      dbo.AttributeDetail AS AttributeDetail_1 ON tt.GAttributeDetailID = AttributeDetail_1.GAttributeDetailID LEFT OUTER JOIN
                                      dbo.Attribute ON AttributeDetail_1.GAttributeID = dbo.Attribute.GAttributeID";
            // An unset group ID becomes NULL. No link can then satisfy the equality, so every
            // detail comes back unchecked.
            if (gGroupID == default(Guid)) cmd.Parameters.AddWithValue("@GGroupID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GGroupID", gGroupID);
            List<Inventory.Entity.AttributeDetail2KalaGroupModel> resultList = new List<Inventory.Entity.AttributeDetail2KalaGroupModel>();
            IDataReader reader = cmd.ExecuteReader();
            // This query supplies the checked and display columns, so the full mapper is used
            // instead of the ID-only one.
            while (reader.Read())
                resultList.Add(ConvertDataRowToObjectFull(reader));
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return resultList;
        }

        /// <summary>
        /// Returns the link rows for a group whose attribute detail belongs to the given attribute,
        /// together with detail code, detail value and attribute name. Details with no link are not
        /// included.
        /// </summary>
        public static List<Inventory.Entity.AttributeDetail2KalaGroupModel> SelectByGKalaGroupIDAndGAttributeID(
            Guid gGroupID, Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The attribute filter is on the detail's GAttributeID, not on the link row's. Checked
            // is a constant false column, present so that the full mapper finds it, and the
            // reader's name lookup matches it to "checked" without regard to case. The inner joins
            // drop links whose detail or attribute row is missing.
            cmd.CommandText = @"SELECT ad2kg.GAttributeDetail2KalaGroupID, ad2kg.GCompanyID, ad2kg.GGroupID, 
                                    ad2kg.GAttributeDetailID, ad2kg.GAttributeID, cast(0 as bit) as Checked, 
                                    ad.AttributeDetailCode, ad.AttributeDetailValue, att.AttributeName
                                    FROM  dbo.AttributeDetail2KalaGroup ad2kg Inner Join dbo.AttributeDetail ad
                                       ON ad.GAttributeDetailID = ad2kg.GAttributeDetailID Inner Join 
                                       Attribute att On att.GAttributeID = ad.GAttributeID
                                    WHERE ad2kg.GGroupID = @GGroupID And ad.GAttributeID = @GAttributeID ";
            // Unlike the procedure-based methods, both IDs are bound as they are, so an unset Guid
            // is compared as a value and not as NULL.
            cmd.Parameters.AddWithValue("@GGroupID", gGroupID);
            cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);

            List<Inventory.Entity.AttributeDetail2KalaGroupModel> resultList = new List<Inventory.Entity.AttributeDetail2KalaGroupModel>();
            IDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
                resultList.Add(ConvertDataRowToObjectFull(reader));
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return resultList;
        }
        /// <summary>
        /// Deletes every link row for a group and attribute in one statement. The filter here is on
        /// the link row's own GAttributeID, while the matching select filters on the detail's
        /// attribute, so the two can cover different rows if those columns disagree.
        /// </summary>
        public static void DeleteByGKalaGroupIDAndGAttributeID(
            Guid gGroupID, Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Both IDs are bound as they are, so an unset Guid matches only rows that store that
            // exact value.
            cmd.CommandText = @"Delete FROM  dbo.AttributeDetail2KalaGroup WHERE GGroupID = @GGroupID And GAttributeID = @GAttributeID ";
            cmd.Parameters.AddWithValue("@GGroupID", gGroupID);
            cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns every link row that points at one attribute detail, mapped to ID-only models. It
        /// returns an empty list when there are none.
        /// </summary>
        public static List<Inventory.Entity.AttributeDetail2KalaGroupModel> SelectByGAttributeDetailID(Guid gAttributeDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeDetail2KalaGroupSelectByGAttributeDetailID";
            cmd.CommandType = CommandType.StoredProcedure;
            if (gAttributeDetailID == default(Guid)) cmd.Parameters.AddWithValue("@GAttributeDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeDetailID", gAttributeDetailID);
            List<Inventory.Entity.AttributeDetail2KalaGroupModel> resultList = new List<Inventory.Entity.AttributeDetail2KalaGroupModel>();
            IDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                AttributeDetail2KalaGroupModel attributeDetail2KalaGroupModel = new AttributeDetail2KalaGroupModel();
                attributeDetail2KalaGroupModel = ConvertDataRowToObject(reader);
                resultList.Add(attributeDetail2KalaGroupModel);
            }
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return resultList;
        }
        /// <summary>
        /// Runs the attribute-based "Top" procedure and returns its first column of the first row
        /// unchanged. The result is null when the procedure yields no rows and DBNull when that
        /// value is NULL, so callers must check for both.
        /// </summary>
        public static object SelectByGAttributeIDTop(Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeDetail2KalaGroupSelectByGAttributeIDTop";
            cmd.CommandType = CommandType.StoredProcedure;
            if (gAttributeID == default(Guid)) cmd.Parameters.AddWithValue("@GAttributeID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);
            // The raw scalar object is returned without conversion, so its type is whatever the
            // procedure selects.
            object result = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }
        /// <summary>
        /// Same scalar pattern as SelectByGAttributeIDTop, keyed by group ID. The result may be
        /// null for no rows or DBNull for a NULL value.
        /// </summary>
        public static object SelectByGGroupIDTop(Guid gGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeDetail2KalaGroupSelectByGGroupIDTop";
            cmd.CommandType = CommandType.StoredProcedure;
            if (gGroupID == default(Guid)) cmd.Parameters.AddWithValue("@GGroupID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GGroupID", gGroupID);
            object result = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }
        /// <summary>
        /// Same scalar pattern, keyed by attribute-detail ID. An unset ID is sent as NULL.
        /// </summary>
        public static object SelectByGAttributeDetailIDTop(Guid gAttributeDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeDetail2KalaGroupSelectByGAttributeDetailIDTop";
            cmd.CommandType = CommandType.StoredProcedure;
            if (gAttributeDetailID == default(Guid)) cmd.Parameters.AddWithValue("@GAttributeDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeDetailID", gAttributeDetailID);
            object result = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }
        /// <summary>
        /// Returns every row the select-all procedure yields, as ID-only models. The list is empty,
        /// not null, when the table has no rows.
        /// </summary>
        public static List<Inventory.Entity.AttributeDetail2KalaGroupModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeDetail2KalaGroupSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            List<Inventory.Entity.AttributeDetail2KalaGroupModel> resultList = new List<Inventory.Entity.AttributeDetail2KalaGroupModel>();
            IDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                AttributeDetail2KalaGroupModel attributeDetail2KalaGroupModel = new AttributeDetail2KalaGroupModel();
                attributeDetail2KalaGroupModel = ConvertDataRowToObject(reader);
                resultList.Add(attributeDetail2KalaGroupModel);
            }
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return resultList;
        }
        /// <summary>
        /// Sends all five IDs to the update procedure. Any ID left at its default Guid is passed as
        /// NULL, so callers must supply every value they want kept.
        /// </summary>
        public static void Update(Guid gAttributeDetail2KalaGroupID, Guid gCompanyID, Guid gGroupID, Guid gAttributeDetailID, Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeDetail2KalaGroupUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            if (gAttributeDetail2KalaGroupID == default(Guid)) cmd.Parameters.AddWithValue("@GAttributeDetail2KalaGroupID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeDetail2KalaGroupID", gAttributeDetail2KalaGroupID);
            if (gCompanyID == default(Guid)) cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gGroupID == default(Guid)) cmd.Parameters.AddWithValue("@GGroupID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GGroupID", gGroupID);
            if (gAttributeDetailID == default(Guid)) cmd.Parameters.AddWithValue("@GAttributeDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeDetailID", gAttributeDetailID);
            if (gAttributeID == default(Guid)) cmd.Parameters.AddWithValue("@GAttributeID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);
            // Rows affected are not checked, so an ID that matches nothing completes without any
            // signal.
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Deletes each listed link by its own ID, one procedure call per item, on a single reused
        /// command. An empty list runs no deletes but still hands the connection back. A null list
        /// throws before any delete runs.
        /// </summary>
        public static void Delete(List<AttributeDetail2KalaGroupModel> LstAttributeDetail2KalaGroup, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeDetail2KalaGroupDelete";
            cmd.CommandType = CommandType.StoredProcedure;
            foreach (AttributeDetail2KalaGroupModel item in LstAttributeDetail2KalaGroup)
            {
                // Parameters are cleared before each item. Otherwise a second
                // @GAttributeDetail2KalaGroupID would be added and the call would fail.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@GAttributeDetail2KalaGroupID", item.GAttributeDetail2KalaGroupID);
                // If one call throws, the earlier deletions have already run, unless they are
                // inside a caller's transaction that is then rolled back.
                cmd.ExecuteNonQuery();
            }
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        public static void DeleteByGAttributeID(Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeDetail2KalaGroupDeleteByGAttributeID";
            cmd.CommandType = CommandType.StoredProcedure;
            if (gAttributeID == default(Guid)) cmd.Parameters.AddWithValue("@GAttributeID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        public static void DeleteByGGroupID(Guid gGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeDetail2KalaGroupDeleteByGGroupID";
            cmd.CommandType = CommandType.StoredProcedure;
            if (gGroupID == default(Guid)) cmd.Parameters.AddWithValue("@GGroupID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GGroupID", gGroupID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        public static void DeleteByGAttributeDetailID(Guid gAttributeDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeDetail2KalaGroupDeleteByGAttributeDetailID";
            cmd.CommandType = CommandType.StoredProcedure;
            if (gAttributeDetailID == default(Guid)) cmd.Parameters.AddWithValue("@GAttributeDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeDetailID", gAttributeDetailID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns a DataSet with one table holding the details of one attribute that are linked to
        /// one group, sorted by numeric detail code.
        /// </summary>
        public static DataSet SelectCheckedByGroupID_AttributeIDByDataSet(Guid gGroupID, Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The WHERE on Adk.GGroupID removes unlinked details even though the join is LEFT, and
            // the INNER JOIN that follows keeps only those linked rows. As a result, every
            // returned row has checked = 1. The ORDER BY casts each code to int, so "2" sorts
            // before "10", and a code that is not numeric makes the query fail with a conversion
            // error.
            cmd.CommandText = @"SELECT tt.GGroupID, Atfd.GAttributeDetailID, Atfd.AttributeDetailCode, Atfd.AttributeDetailValue, Atfd.GAttributeID, 
	CAST(CASE WHEN GGroupID IS NULL THEN 0 ELSE 1 END AS bit) AS checked, tt.GAttributeDetail2KalaGroupID, dbo.Attribute.AttributeName
FROM (SELECT Atd.GAttributeDetailID, Atd.AttributeDetailCode, Atd.AttributeDetailValue, Adk.GAttributeDetail2KalaGroupID, Adk.GGroupID, Adk.GAttributeID
	  FROM  dbo.AttributeDetail AS Atd LEFT OUTER JOIN dbo.AttributeDetail2KalaGroup AS Adk ON Atd.GAttributeDetailID = Adk.GAttributeDetailID
      WHERE Adk.GGroupID = @GGroupID
	  ) AS tt INNER JOIN
            dbo.AttributeDetail AS Atfd ON tt.GAttributeDetailID = Atfd.GAttributeDetailID LEFT OUTER JOIN
            dbo.Attribute ON Atfd.GAttributeID = dbo.Attribute.GAttributeID
WHERE Atfd.GAttributeID = @GAttributeID
ORDER BY CAST(Atfd.AttributeDetailCode AS int)";
            // Both IDs are bound as they are, with no mapping of unset values to NULL.
            cmd.Parameters.AddWithValue("@GGroupID", gGroupID);
            cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);
            // The adapter runs the same command, so the query uses the connection and transaction
            // that the manager attached.
            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = cmd;
           
            DataSet ds = new DataSet();
            // Fill reads every row into the DataSet before the connection is handed back, so the
            // returned data stays usable afterwards.
            da.Fill(ds);

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// Passes a link ID and its four foreign IDs to the insert-or-update procedure. An unset
        /// Gid is sent as NULL. What the procedure does with it is up to the procedure; this method
        /// only returns the first value it yields, parsed as a Guid.
        /// </summary>
        public static Guid InsertUpdate(Guid Gid, Guid gCompanyID, Guid gGroupID, Guid gAttributeDetailID, Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeDetail2KalaGroupInsertUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            if (Gid == default(Guid)) cmd.Parameters.AddWithValue("@GAttributeDetail2KalaGroupID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeDetail2KalaGroupID", Gid);
            if (gCompanyID == default(Guid)) cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gGroupID == default(Guid)) cmd.Parameters.AddWithValue("@GGroupID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GGroupID", gGroupID);
            if (gAttributeDetailID == default(Guid)) cmd.Parameters.AddWithValue("@GAttributeDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeDetailID", gAttributeDetailID);
            if (gAttributeID == default(Guid)) cmd.Parameters.AddWithValue("@GAttributeID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);

            // As in Insert, the procedure must return a value whose text parses as a Guid.
            // Otherwise construction throws before the connection is handed back.
            Guid result = new Guid(System.Convert.ToString(cmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }
    }
}
