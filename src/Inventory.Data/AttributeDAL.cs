/*
 * Maps the Attribute table to and from AttributeModel objects, running one command for each public
 * method. Every method asks DorsanexConnectionManager.ConfigureCommand for a command built from
 * the optional connection, transaction and database name. It sets the procedure name or SQL text
 * and the parameters, then executes the command. It then passes the command's connection and the
 * same transaction to CloseConnection. Read methods turn each result row into a model through
 * ConvertDataRowToObject. Callers can share one connection and transaction across several calls by
 * passing them in.
 */
namespace Inventory.Data
{
    #region USING

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using Inventory.Entity;

    #endregion USING

    /// <summary>
    /// Summary description for AttributeDAL.
    /// </summary>
    public sealed class AttributeDAL
    {
        #region METHOD

        /// <summary>
        /// Builds one model from the reader's current row, so the caller must already have called
        /// Read and got true. AttributeName and Description are taken through ToString with no
        /// DBNull check. Every other column is parsed from its string form only when it is not
        /// DBNull; otherwise its property keeps whatever value a new AttributeModel holds. The
        /// method does not advance the reader.
        /// </summary>
        private static AttributeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            AttributeModel _Attribute = new AttributeModel();
            _Attribute.AttributeName = iDataReader["AttributeName"].ToString();
            _Attribute.Description = iDataReader["Description"].ToString();
            // Byte.Parse throws OverflowException for a stored value outside 0 to 255 (for example
            // 300), and FormatException for a non-integer string.
            if (iDataReader["AttributeTypeCode"] != DBNull.Value)
                _Attribute.AttributeTypeCode = Byte.Parse(iDataReader["AttributeTypeCode"].ToString());
            // The bool's ToString yields "True" or "False", which Boolean.Parse reads back. Any
            // other text, such as "1", throws FormatException.
            if (iDataReader["IsLookUp"] != DBNull.Value)
                _Attribute.IsLookUp = Boolean.Parse(iDataReader["IsLookUp"].ToString());
            if (iDataReader["AttributeForName"] != DBNull.Value)
                _Attribute.AttributeForName = Boolean.Parse(iDataReader["AttributeForName"].ToString());
            if (iDataReader["Label"] != DBNull.Value)
                _Attribute.Label = Boolean.Parse(iDataReader["Label"].ToString());
            if (iDataReader["FaniLabel"] != DBNull.Value)
                _Attribute.FaniLabel = Boolean.Parse(iDataReader["FaniLabel"].ToString());
            // The Guid string constructor accepts the standard text forms a uniqueidentifier
            // produces; malformed text throws FormatException.
            if (iDataReader["GAttributeID"] != DBNull.Value)
                _Attribute.GAttributeID = new Guid(iDataReader["GAttributeID"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value)
                _Attribute.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GAttributeTypeCode"] != DBNull.Value)
                _Attribute.GAttributeTypeCode = new Guid(iDataReader["GAttributeTypeCode"].ToString());
            return _Attribute;
        }

        #endregion METHOD

        #region PROCEDURE

        /// <summary>
        /// Sends every field except GAttributeID to usp_AttributeInsert and returns the key that
        /// the procedure reports. The key is read as the first column of the first row.
        /// </summary>
        public static Guid Insert(AttributeModel Attribute, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_AttributeInsert";
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@AttributeName", Attribute.AttributeName);
            sqlcom.Parameters.AddWithValue("@Description", Attribute.Description);
            sqlcom.Parameters.AddWithValue("@AttributeTypeCode", Attribute.AttributeTypeCode);
            sqlcom.Parameters.AddWithValue("@IsLookUp", Attribute.IsLookUp);
            sqlcom.Parameters.AddWithValue("@AttributeForName", Attribute.AttributeForName);
            sqlcom.Parameters.AddWithValue("@Label", Attribute.Label);
            sqlcom.Parameters.AddWithValue("@FaniLabel", Attribute.FaniLabel);
            sqlcom.Parameters.AddWithValue("@GCompanyID", Attribute.GCompanyID);
            // Guid.Empty is treated as no attribute type and is sent as SQL NULL rather than as an
            // all-zero uniqueidentifier.
            if (Attribute.GAttributeTypeCode == Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GAttributeTypeCode", DBNull.Value);
            else sqlcom.Parameters.AddWithValue("@GAttributeTypeCode", Attribute.GAttributeTypeCode);
            // The scalar is converted to text and then to a Guid. The procedure must therefore
            // return a GUID value here, or the constructor throws.
            Guid _GAttribute = new Guid(Convert.ToString(sqlcom.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return _GAttribute;
        }

        /// <summary>
        /// Returns the model for one key, or null when the procedure returns no row. Only the first
        /// row is read, even if more come back.
        /// </summary>
        public static AttributeModel Select(Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_AttributeSelect";
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@GAttributeID", gAttributeID);
            IDataReader iDataReader = sqlcom.ExecuteReader();
            AttributeModel _Attribute = null;
            if (iDataReader.Read())
                _Attribute = ConvertDataRowToObject(iDataReader);
            // The reader is closed before the connection is released. A connection can hold only
            // one open reader at a time, so a caller still using a shared connection needs the
            // reader closed.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return _Attribute;
        }

        /// <summary>
        /// Returns every row the procedure yields for the given type code, in the procedure's
        /// order. The list is empty, not null, when no rows match.
        /// </summary>
        public static List<AttributeModel> SelectByGAttributeTypeCode(Guid gAttributeTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_AttributeSelectByGAttributeTypeCode";
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@GAttributeTypeCode", gAttributeTypeCode);
            IDataReader iDataReader = sqlcom.ExecuteReader();
            List<AttributeModel> LstAttribute = new List<AttributeModel>();
            while (iDataReader.Read())
                LstAttribute.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return (LstAttribute);
        }


        /// <summary>
        /// Returns the raw first column of the first row, as ExecuteScalar gives it. The caller
        /// receives null when no row is returned and DBNull.Value when that cell is NULL, so it
        /// must check for both before casting.
        /// </summary>
        public static object SelectByGAttributeTypeCodeTop(Guid gAttributeTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_AttributeSelectByGAttributeTypeCodeTop";
            sqlcom.CommandType = CommandType.StoredProcedure;
            // As in Insert, Guid.Empty becomes SQL NULL, which leaves the procedure to decide what
            // a missing type code selects.
            if (gAttributeTypeCode == Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GAttributeTypeCode", DBNull.Value);
            else sqlcom.Parameters.AddWithValue("@GAttributeTypeCode", gAttributeTypeCode);
            object i = sqlcom.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return (i);
        }


        /// <summary>
        /// Lists the attributes from usp_AttributeSelectAll. SelectLabel is passed through as a bit
        /// parameter, and its effect on which rows return is decided inside the procedure.
        /// </summary>
        public static List<AttributeModel> SelectAll(bool SelectLabel = false, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_AttributeSelectAll";
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@SelectLabel", SelectLabel);
            IDataReader iDataReader = sqlcom.ExecuteReader();
            List<AttributeModel> LstAttribute = new List<AttributeModel>();
            while (iDataReader.Read())
                LstAttribute.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return (LstAttribute);
        }
        /// <summary>
        /// Writes every field of the model, keyed by GAttributeID, through usp_AttributeUpdate.
        /// Nothing is returned, so the caller gets no row count to confirm a match.
        /// </summary>
        public static void Update(AttributeModel Attribute, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_AttributeUpdate";
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@GAttributeID", Attribute.GAttributeID);
            sqlcom.Parameters.AddWithValue("@AttributeName", Attribute.AttributeName);
            sqlcom.Parameters.AddWithValue("@Description", Attribute.Description);
            sqlcom.Parameters.AddWithValue("@AttributeTypeCode", Attribute.AttributeTypeCode);
            sqlcom.Parameters.AddWithValue("@IsLookUp", Attribute.IsLookUp);
            sqlcom.Parameters.AddWithValue("@AttributeForName", Attribute.AttributeForName);
            sqlcom.Parameters.AddWithValue("@Label", Attribute.Label);
            sqlcom.Parameters.AddWithValue("@FaniLabel", Attribute.FaniLabel);
            sqlcom.Parameters.AddWithValue("@GCompanyID", Attribute.GCompanyID);
            // The same Guid.Empty-to-NULL rule as Insert, so that both writes store a missing type
            // code the same way.
            if (Attribute.GAttributeTypeCode == Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GAttributeTypeCode", DBNull.Value);
            else sqlcom.Parameters.AddWithValue("@GAttributeTypeCode", Attribute.GAttributeTypeCode);
            sqlcom.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Removes the single attribute with the given key; what happens to dependent rows depends
        /// on the procedure and the schema.
        /// </summary>
        public static void Delete(Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_AttributeDelete";
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@GAttributeID", gAttributeID);
            sqlcom.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }
        /// <summary>
        /// Removes every attribute that carries the given type code, in one procedure call.
        /// </summary>
        public static void DeleteByGAttributeTypeCode(Guid gAttributeTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_AttributeDeleteByGAttributeTypeCode";
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@GAttributeTypeCode", gAttributeTypeCode);
            sqlcom.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }
        /// <summary>
        /// Runs usp_AttributeInsertUpdate once per list item, all on one command and therefore on
        /// one connection and transaction. With an empty list nothing executes, but the connection
        /// is still handed to CloseConnection.
        /// </summary>
        public static void InsertUpdate(List<AttributeModel> LstAttribute, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_AttributeInsertUpdate";
            sqlcom.CommandType = CommandType.StoredProcedure;
            foreach (var _Attribute in LstAttribute)
            {
                // Clearing is required because AddWithValue appends. Without it, the second item
                // would add a second set of parameters with the same names.
                sqlcom.Parameters.Clear();
                sqlcom.Parameters.AddWithValue("@GAttributeId", _Attribute.GAttributeID);
                sqlcom.Parameters.AddWithValue("@AttributeName", _Attribute.AttributeName);
                sqlcom.Parameters.AddWithValue("@Description", _Attribute.Description);
                sqlcom.Parameters.AddWithValue("@AttributeTypeCode", _Attribute.AttributeTypeCode);
                sqlcom.Parameters.AddWithValue("@IsLookUp", _Attribute.IsLookUp);
                sqlcom.Parameters.AddWithValue("@AttributeForName", _Attribute.AttributeForName);
                sqlcom.Parameters.AddWithValue("@GCompanyID", _Attribute.GCompanyID);
                // Unlike Insert and Update, an empty GAttributeTypeCode is sent as the all-zero
                // Guid value here, not as NULL.
                sqlcom.Parameters.AddWithValue("@GAttributeTypeCode", _Attribute.GAttributeTypeCode);
                sqlcom.Parameters.AddWithValue("@Label", _Attribute.Label);
                sqlcom.Parameters.AddWithValue("@FaniLabel", _Attribute.FaniLabel);
                sqlcom.ExecuteNonQuery();
            }
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Runs inline SQL against View_AttributeKala instead of a procedure, and no CommandType is
        /// set on the command here. DISTINCT yields one row per name. Each model returned has only
        /// AttributeName filled.
        /// </summary>
        public static List<AttributeModel> SelectAllUsedAttrib(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "SELECT DISTINCT AttributeName FROM View_AttributeKala";
            IDataReader iDataReader = sqlcom.ExecuteReader();
            List<AttributeModel> LstAttribute = new List<AttributeModel>();
            while (iDataReader.Read())
                LstAttribute.Add(new AttributeModel() { AttributeName = iDataReader["AttributeName"].ToString() });
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return (LstAttribute);
        }

        #endregion PROCEDURE
    }
}
