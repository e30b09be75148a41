/*
 * Wraps the attribute-type stored procedures in static methods that insert, read, update, delete
 * and upsert rows, and maps result rows to AttributeTypeModel. Each method gets a command from
 * DorsanexConnectionManager.ConfigureCommand, passing through the caller's optional connection,
 * transaction and database name. It then sets the procedure and its parameters, executes, and
 * hands the command's connection and the same transaction to CloseConnection. A Guid.Empty
 * argument is sent as SQL NULL, and every reader-based method maps its rows through
 * ConvertDataRowToObject.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public sealed class AttributeTypeDAL
    {
        /// <summary>
        /// The private constructor blocks instantiation, so callers reach the data layer only
        /// through the static methods.
        /// </summary>
        private AttributeTypeDAL() { }

        /// <summary>
        /// Maps the reader's current row, so the caller must already have called Read(). The row
        /// must carry AttributeTypeName, GAttributeTypeCode and GCompanyID, because a column name
        /// the reader lacks makes its indexer throw IndexOutOfRangeException. Guid columns are
        /// parsed from their string form, and a NULL one leaves that property at the model's
        /// default.
        /// </summary>
        private static AttributeTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            AttributeTypeModel item = new AttributeTypeModel
                {AttributeTypeName = iDataReader["AttributeTypeName"].ToString()};
            if (iDataReader["GAttributeTypeCode"] != DBNull.Value)
                item.GAttributeTypeCode = new Guid(iDataReader["GAttributeTypeCode"].ToString());

            if (iDataReader["GCompanyID"] != DBNull.Value)
                item.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            return item;
        }


        public static Guid Insert(string attributeTypeName, Guid gCompanyID, SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null, string DatabaseName = "")/*Insert*/
        {
           
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeTypeInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@AttributeTypeName", attributeTypeName);
            // new Guid() equals Guid.Empty, which is sent as DBNull; for example, Insert("Color",
            // Guid.Empty) passes @GCompanyID as NULL.
            if (gCompanyID == new Guid())
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            // The procedure's first result cell is read as text and parsed into the returned key;
            // a value that is not a Guid string makes the Guid constructor throw.
            var result = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }


        public static AttributeTypeModel Select(Guid gAttributeTypeCode, SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null, string DatabaseName = "")/*Select*/
        {
            AttributeTypeModel result = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeTypeSelect";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gAttributeTypeCode == new Guid())
                cmd.Parameters.AddWithValue("@GAttributeTypeCode", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeTypeCode", gAttributeTypeCode);
            // The using statement covers only the if, so the reader is disposed after one Read and
            // before CloseConnection. Only the first row is mapped, and null is returned when the
            // procedure yields no row.
            using (IDataReader iDataReader = cmd.ExecuteReader())
            if (iDataReader.Read())
            {
                result = ConvertDataRowToObject(iDataReader);
            }
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        public static List<AttributeTypeModel> SelectAll(SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null, string DatabaseName = "")/*SelectAll*/
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeTypeSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            var result = new List<AttributeTypeModel>();
            // The loop maps every row, and an empty result gives an empty list rather than null.
            using (IDataReader iDataReader = cmd.ExecuteReader())
            while (iDataReader.Read())
            {
                result.Add(ConvertDataRowToObject(iDataReader));
            }
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }


        /// <summary>
        /// Sends the name and both ids, with each Guid.Empty becoming NULL, including the
        /// gAttributeTypeCode key; nothing is returned.
        /// </summary>
        public static void Update(string attributeTypeName, Guid gAttributeTypeCode, Guid gCompanyID, SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null, string DatabaseName = "")/*Update*/
        {
           
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeTypeUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@AttributeTypeName", attributeTypeName);
            if (gAttributeTypeCode == new Guid())
                cmd.Parameters.AddWithValue("@GAttributeTypeCode", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeTypeCode", gAttributeTypeCode);
            if (gCompanyID == new Guid())
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
           cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }



        public static void Delete(Guid gAttributeTypeCode, SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null, string DatabaseName = "")/*Delete*/
        {
            // An empty gAttributeTypeCode reaches the delete procedure as NULL.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeTypeDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gAttributeTypeCode == new Guid())
                cmd.Parameters.AddWithValue("@GAttributeTypeCode", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeTypeCode", gAttributeTypeCode);
           cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


     public static Guid InsertUpdate(Guid Gid, string attributeTypeName, Guid gCompanyID, SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null, string DatabaseName = "")
     {
         SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
         cmd.CommandText = "usp_AttributeTypeInsertUpdate";
         cmd.CommandType = CommandType.StoredProcedure;

         if (Gid == new Guid())
             cmd.Parameters.AddWithValue("@GAttributeTypeID", DBNull.Value);
         else
             cmd.Parameters.AddWithValue("@GAttributeTypeID", Gid);
         cmd.Parameters.AddWithValue("@AttributeTypeName", attributeTypeName);
         if (gCompanyID == new Guid())
             cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
         else
             cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
         var result = new Guid(Convert.ToString(cmd.ExecuteScalar()));
         DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
         return result;
     }
    }
}
