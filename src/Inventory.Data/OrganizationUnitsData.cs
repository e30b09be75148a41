/*
 * Reads and writes OrganizationUnits rows through five dbo stored procedures and turns each result
 * row into an OrganizationUnitsEntity with an int Id and two text fields. Every method follows one
 * order: get a command from DorsanexConnectionManager.ConfigureCommand, set the procedure name and
 * parameters, execute, then call CloseConnection with the command's connection and the caller's
 * transaction. Insert, Update and Delete wrap execution in try/finally, so CloseConnection runs
 * even when execution or parsing throws. Select and SelectAll close the reader explicitly before
 * closing the connection.
 */
using System;
using System.Collections.Generic;
using Inventory.Entity;
using System.Data;
using System.Data.SqlClient;

namespace Inventory.Data
{
    public class OrganizationUnitsData : BaseData

    {
        /// <summary>
        /// Reads the current row; a NULL Id becomes 0 and NULL text becomes string.Empty, so the
        /// entity never carries null strings from the database.
        /// </summary>
        static OrganizationUnitsEntity ConvertDataRowToObject(IDataReader iDataReader)
        {

            OrganizationUnitsEntity organizationUnitsObj = new OrganizationUnitsEntity();
            if (iDataReader["Id"] != System.DBNull.Value)
                organizationUnitsObj.Id = int.Parse(iDataReader["Id"].ToString());
            else
                organizationUnitsObj.Id = 0;


            if (iDataReader["OrganizationUnitCode"] != System.DBNull.Value)
                organizationUnitsObj.OrganizationUnitCode = iDataReader["OrganizationUnitCode"].ToString();
            else
                organizationUnitsObj.OrganizationUnitCode = string.Empty;

            // The column, the property and the @OrganizationUintName parameters below all use this
            // exact name; changing one without the others breaks the mapping or the procedure
            // call.
            if (iDataReader["OrganizationUintName"] != System.DBNull.Value)
                organizationUnitsObj.OrganizationUintName = iDataReader["OrganizationUintName"].ToString();
            else
                organizationUnitsObj.OrganizationUintName = string.Empty;

            return organizationUnitsObj;
        }


        /// <summary>
        /// Returns the new id from the procedure's first result value. The entity's Id is neither
        /// sent nor updated.
        /// </summary>
        public static int Insert(OrganizationUnitsEntity organizationUnits, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand _SqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            _SqlCommand.CommandText = "dbo.usp_OrganizationUnits_InsertProcedure";

            _SqlCommand.CommandType = CommandType.StoredProcedure;


            _SqlCommand.Parameters.AddWithValue("@OrganizationUnitCode", organizationUnits.OrganizationUnitCode);

            _SqlCommand.Parameters.AddWithValue("@OrganizationUintName", organizationUnits.OrganizationUintName);

            int id;
            // id is assigned only inside try. If ExecuteScalar or int.Parse throws, the finally
            // still closes the connection and the exception propagates, so the return line is
            // reached only with a parsed id.
            try
            {
                // A null result throws NullReferenceException at ToString, and a value above
                // int.MaxValue (2147483647) makes int.Parse throw OverflowException.
                id = int.Parse(_SqlCommand.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(_SqlCommand.Connection, sqlTran);
            }

            return id;
        }

        /// <summary>
        /// Returns null when no row matches Id; otherwise it maps the first row only.
        /// </summary>
        public static OrganizationUnitsEntity Select(int Id, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            OrganizationUnitsEntity organizationUnits = null;
            SqlCommand _SqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            _SqlCommand.CommandText = "dbo.usp_OrganizationUnits_SelectProcedure";

            _SqlCommand.CommandType = CommandType.StoredProcedure;

            _SqlCommand.Parameters.AddWithValue("@Id", Id);


            IDataReader iDataReader = _SqlCommand.ExecuteReader();

            if (iDataReader.Read())
            {
                organizationUnits = ConvertDataRowToObject(iDataReader);
            }
            // Closing the reader before CloseConnection frees the connection for other commands.
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(_SqlCommand.Connection, sqlTran);

            return organizationUnits;
        }

        /// <summary>
        /// Returns an empty list, never null, when there are no rows.
        /// </summary>
        public static List<OrganizationUnitsEntity> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand _SqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            _SqlCommand.CommandText = "dbo.usp_OrganizationUnits_SelectAllProcedure";

            _SqlCommand.CommandType = System.Data.CommandType.StoredProcedure;

            List<OrganizationUnitsEntity> _Collection = new List<OrganizationUnitsEntity>();

            IDataReader iDataReader = _SqlCommand.ExecuteReader();

            while (iDataReader.Read())
            {
                _Collection.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(_SqlCommand.Connection, sqlTran);

            return _Collection;
        }

        /// <summary>
        /// The entity's Id picks the row to change, and the two text values replace what is stored.
        /// </summary>
        public static void Update(OrganizationUnitsEntity organizationUnits, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand _SqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            _SqlCommand.CommandText = "dbo.usp_OrganizationUnits_UpdateProcedure";

            _SqlCommand.CommandType = CommandType.StoredProcedure;

            _SqlCommand.Parameters.AddWithValue("@Id", organizationUnits.Id);


            _SqlCommand.Parameters.AddWithValue("@OrganizationUnitCode", organizationUnits.OrganizationUnitCode);

            _SqlCommand.Parameters.AddWithValue("@OrganizationUintName", organizationUnits.OrganizationUintName);

            try
            {
                _SqlCommand.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(_SqlCommand.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Deletes by Id. The rows-affected count is discarded, so a missing Id gives no error.
        /// </summary>
        public static void Delete(int Id, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand _SqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            _SqlCommand.CommandText = "dbo.usp_OrganizationUnits_DeleteProcedure";

            _SqlCommand.CommandType = CommandType.StoredProcedure;

            _SqlCommand.Parameters.AddWithValue("@Id", Id);


            try
            {
                _SqlCommand.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(_SqlCommand.Connection, sqlTran);
            }
        }
    }
}
