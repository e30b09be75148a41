/*
 * Reads and writes AttributeListValue rows, each mapped to an AttributeListValueModel with a
 * value, a title, a row number and three GUIDs. Every method gets its command from
 * DpaConnectionManager.ConfigureCommand with the optional connection, transaction and database
 * name, calls a stored procedure, and then passes the connection and transaction to
 * DpaConnectionManager.CloseConnection. Every GUID argument equal to Guid.Empty is sent as DBNull,
 * so an unset id reaches the procedures as NULL. Reader-based methods share
 * ConvertDataRowToObject, so each procedure's result must carry the columns it reads.
 */
using System;
using System.Data;
using System.Collections.Generic;

using System.Data.SqlClient;

using Inventory.Entity;
using Inventory.Data;


namespace Inventory.Data
{
    /// <summary>
    /// This class is used to access AttributeListValue data into the database.
    /// </summary> 
    /// 
    public sealed class AttributeListValueDAL
    {
        #region Constructors
        /// <summary>
        /// This class only has static members, so it can not be instantiated.
        /// </summary>
        private AttributeListValueDAL() { }
        #endregion

        /// <summary>
        /// This method generates a AttributeListValue Object From IDataReader.
        /// </summary>
        /// <param name="iDataReader">The DataBase Connection</param>
        /// <returns>Returns The AttributeListValueModel generated.</returns>
        private static AttributeListValueModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Maps only the reader's current row, so the caller must already have had Read return
            // true.
            AttributeListValueModel objNew = new AttributeListValueModel();

            // Text columns are copied through ToString, so a DBNull value becomes an empty string.
            objNew.ListValue = iDataReader["ListValue"].ToString();
            objNew.ListTitle = iDataReader["ListTitle"].ToString();
            // ListRowNumber is parsed from its string form only when it is not NULL. A NULL leaves
            // the model's default, and a value that int.Parse cannot read throws.
            if (iDataReader["ListRowNumber"] != DBNull.Value) objNew.ListRowNumber = int.Parse(iDataReader["ListRowNumber"].ToString());
            // GUID columns are likewise skipped when NULL and otherwise rebuilt from their text.
            if (iDataReader["GListID"] != DBNull.Value) objNew.GListID = new Guid(iDataReader["GListID"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value) objNew.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GAttributeID"] != DBNull.Value) objNew.GAttributeID = new Guid(iDataReader["GAttributeID"].ToString());

            return objNew;
        }


        /// <summary>
        /// This method provides inserting a new AttributeListValue item into the DataBase.
        /// </summary>  
        public static Guid Insert(string listValue, string listTitle, int listRowNumber, Guid gCompanyID, Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "") 
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeListValueInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@ListValue", listValue);
            cmd.Parameters.AddWithValue("@ListTitle", listTitle);
            // The row number is sent as given; only the two GUIDs below get the empty-to-NULL
            // mapping.
            cmd.Parameters.AddWithValue("@ListRowNumber", listRowNumber);
            
            if (gCompanyID == new Guid())
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gAttributeID == new Guid())
                cmd.Parameters.AddWithValue("@GAttributeID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);
            
            // The procedure's scalar result becomes the returned Guid. A null or non-GUID result
            // makes the Guid constructor throw FormatException.
            Guid FK = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return FK;

        }


        /// <summary>
        /// This method provides select a AttributeListValue item from the DataBase.
        /// </summary> 
        public static AttributeListValueModel Select(Guid gListID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "") 
        {
            AttributeListValueModel rst = null;
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            
            cmd.CommandText = "usp_AttributeListValueSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            // Guid.Empty is sent as NULL; what the procedure returns for a NULL id depends on the
            // procedure.
            if (gListID == new Guid())
                cmd.Parameters.AddWithValue("@GListID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GListID", gListID);
            
            IDataReader iDataReader = cmd.ExecuteReader();

            // Only the first row is mapped. With no row, rst stays null, so callers must test for
            // null.
            if (iDataReader.Read())
                rst = ConvertDataRowToObject(iDataReader);
            // The reader is closed explicitly before the connection is passed to CloseConnection.
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rst;
        }


        /// <summary>
        /// This method provides select a AttributeListValue item from the DataBase.
        /// </summary> 
        public static List<AttributeListValueModel> SelectByGAttributeID(Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeListValueSelectByGAttributeID";
            cmd.CommandType = CommandType.StoredProcedure;
            if (gAttributeID == new Guid())
                cmd.Parameters.AddWithValue("@GAttributeID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);

            List<AttributeListValueModel> rst = new List<AttributeListValueModel>();
            IDataReader iDataReader = cmd.ExecuteReader();

            // Every row is mapped in the order the procedure returns them. No rows gives an empty
            // list, never null.
            while (iDataReader.Read())
                rst.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rst;
        }

        public static object SelectByGAttributeIDTop(Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeListValueSelectByGAttributeIDTop";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gAttributeID == new Guid())
                cmd.Parameters.AddWithValue("@GAttributeID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);

            // Returns the first column of the first row as a raw object: null when there are no
            // rows, or possibly DBNull.Value. Callers must cast it themselves.
            object rst = cmd.ExecuteScalar();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rst;
        }



        /// <summary>
        /// This method provides select a AttributeListValue item from the DataBase.
        /// </summary> 
        public static List<AttributeListValueModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "") 
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Takes no parameters; the result is mapped row by row like SelectByGAttributeID.
            cmd.CommandText = "usp_AttributeListValueSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            List<AttributeListValueModel> rst = new List<AttributeListValueModel>();
            IDataReader iDataReader = cmd.ExecuteReader();

            while (iDataReader.Read())
                rst.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rst;
        }

        
        /// <summary>
        /// We use this method to update a AttributeListValue.
        /// </summary> 
        public static void Update(string listValue, string listTitle, int listRowNumber, Guid gListID, Guid gCompanyID, Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "") 
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeListValueUpdate";
            cmd.CommandType = CommandType.StoredProcedure;


            cmd.Parameters.AddWithValue("@ListValue", listValue);
            cmd.Parameters.AddWithValue("@ListTitle", listTitle);
            cmd.Parameters.AddWithValue("@ListRowNumber", listRowNumber);
            
            // Each of the three GUIDs equal to Guid.Empty is sent as DBNull, so the procedure sees
            // NULL for that id.
            if (gListID == new Guid())
                cmd.Parameters.AddWithValue("@GListID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GListID", gListID);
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


        public static void Delete(Guid gListID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeListValueDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            // Guid.Empty becomes NULL, so the procedure receives NULL rather than an id when none
            // is set.
            if (gListID == new Guid())
                cmd.Parameters.AddWithValue("@GListID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GListID", gListID);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static void DeleteByGAttributeID(Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeListValueDeleteByGAttributeID";
            cmd.CommandType = CommandType.StoredProcedure;

            // Guid.Empty is sent as NULL, the same as in the other methods.
            if (gAttributeID == new Guid())
                cmd.Parameters.AddWithValue("@GAttributeID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }



        public static Guid InsertUpdate(Guid Gid, string listValue, string listTitle, int listRowNumber, Guid gCompanyID, Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "") 
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_AttributeListValueInsertUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            // A Gid equal to Guid.Empty is sent as NULL in @GAttributeListValueID. The other
            // fields follow the same rules as Insert.
            if (Gid == new Guid())
                cmd.Parameters.AddWithValue("@GAttributeListValueID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeListValueID", Gid);
            
            cmd.Parameters.AddWithValue("@ListValue", listValue);
            cmd.Parameters.AddWithValue("@ListTitle", listTitle);
            cmd.Parameters.AddWithValue("@ListRowNumber", listRowNumber);

            if (gCompanyID == new Guid())
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gAttributeID == new Guid())
                cmd.Parameters.AddWithValue("@GAttributeID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAttributeID", gAttributeID);

            // The scalar result is parsed as the id the procedure returns. A null or non-GUID
            // result throws FormatException.
            Guid FK = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return FK;
        }

    }
}
