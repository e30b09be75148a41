/*
 * Reads and writes KalaUnit rows through five dbo stored procedures, converting each result row
 * into a KalaUnitEntity. Each method gets a command from
 * DorsanexConnectionManager.ConfigureCommand, sets the procedure, adds parameters from the entity
 * or id, and executes. It then calls CloseConnection with the command's connection and the
 * caller's transaction. Entity values go to AddWithValue exactly as they are, with no DBNull
 * substitution.
 */
using System;
using System.Collections.Generic;
using Inventory.Entity;
using System.Data;
using System.Data.SqlClient;

namespace Inventory.Data
{
    public class KalaUnitData : BaseData

    {
        /// <summary>
        /// Maps the current row and gives NULL columns explicit fallbacks: Id becomes 0 and both
        /// strings become string.Empty, so none of them is ever null.
        /// </summary>
        static KalaUnitEntity  ConvertDataRowToObject(IDataReader iDataReader)
        {

            KalaUnitEntity kalaUnitObj = new KalaUnitEntity();
            // Id goes through ToString and long.Parse; for example, a stored 42 becomes "42" and
            // then 42L.
            if (iDataReader["Id"] != System.DBNull.Value)
                kalaUnitObj.Id = long.Parse(iDataReader["Id"].ToString());
            else
                kalaUnitObj.Id = 0;
            

            if (iDataReader["KalaUnitCode"] != System.DBNull.Value)
                kalaUnitObj.KalaUnitCode = iDataReader["KalaUnitCode"].ToString();
            else
                kalaUnitObj.KalaUnitCode =string.Empty;

            if (iDataReader["KalaUnitName"] != System.DBNull.Value)
                kalaUnitObj.KalaUnitName = iDataReader["KalaUnitName"].ToString();
            else
                kalaUnitObj.KalaUnitName = String.Empty;

            return kalaUnitObj;
        }


        /// <summary>
        /// Returns the new row's id, read from the first value the procedure returns. The entity's
        /// Id is neither sent nor set.
        /// </summary>
        public static long Insert(KalaUnitEntity kalaUnit, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand _SqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            _SqlCommand.CommandText = "dbo.usp_KalaUnit_InsertProcedure";

            _SqlCommand.CommandType = CommandType.StoredProcedure;

        
                _SqlCommand.Parameters.AddWithValue("@KalaUnitCode", kalaUnit.KalaUnitCode);
            
                _SqlCommand.Parameters.AddWithValue("@KalaUnitName", kalaUnit.KalaUnitName);
            
            // If the procedure returns no row, ExecuteScalar gives null and ToString throws
            // NullReferenceException. A DBNull result gives an empty string, and long.Parse then
            // throws FormatException.
            long id= long.Parse(_SqlCommand.ExecuteScalar().ToString());

            DorsanexConnectionManager.CloseConnection(_SqlCommand.Connection, sqlTran);

            return id;
        }

        /// <summary>
        /// Returns null when no row has this Id; otherwise it maps the first row only.
        /// </summary>
        public static KalaUnitEntity Select(long Id, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            KalaUnitEntity kalaUnit = null;
            SqlCommand _SqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            _SqlCommand.CommandText = "dbo.usp_KalaUnit_SelectProcedure";

            _SqlCommand.CommandType = CommandType.StoredProcedure;

            _SqlCommand.Parameters.AddWithValue("@Id", Id);


            // The using block disposes the reader even when reading throws, and it does so before
            // CloseConnection runs.
            using (IDataReader iDataReader = _SqlCommand.ExecuteReader())
            {
                if (iDataReader.Read())
                {
                    kalaUnit = ConvertDataRowToObject(iDataReader);
                }
            }

            DorsanexConnectionManager.CloseConnection(_SqlCommand.Connection, sqlTran);

            return kalaUnit;
        }

        /// <summary>
        /// Returns an empty list, not null, when the procedure yields no rows.
        /// </summary>
        public static List<KalaUnitEntity> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand _SqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            _SqlCommand.CommandText = "dbo.usp_KalaUnit_SelectAllProcedure";

            _SqlCommand.CommandType = System.Data.CommandType.StoredProcedure;

            List<KalaUnitEntity> _Collection = new List<KalaUnitEntity>();

            using (IDataReader iDataReader = _SqlCommand.ExecuteReader())
            {
                while (iDataReader.Read())
                {
                    _Collection.Add(ConvertDataRowToObject(iDataReader));
                }
            }

            DorsanexConnectionManager.CloseConnection(_SqlCommand.Connection, sqlTran);

            return _Collection;
        }

        /// <summary>
        /// Sends the entity's Id together with both strings, so the caller must have loaded or set
        /// Id first. Id 0, which the mapper gives for a NULL Id, matches only a row stored with
        /// that id.
        /// </summary>
        public static void Update(KalaUnitEntity kalaUnit, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand _SqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            _SqlCommand.CommandText = "dbo.usp_KalaUnit_UpdateProcedure";

            _SqlCommand.CommandType = CommandType.StoredProcedure;

            _SqlCommand.Parameters.AddWithValue("@Id", kalaUnit.Id);


            _SqlCommand.Parameters.AddWithValue("@KalaUnitCode", kalaUnit.KalaUnitCode);


            _SqlCommand.Parameters.AddWithValue("@KalaUnitName", kalaUnit.KalaUnitName);
            _SqlCommand.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(_SqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes by Id. The affected-row count from ExecuteNonQuery is discarded, so a missing Id
        /// raises no error.
        /// </summary>
        public static void Delete(long Id, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand _SqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            _SqlCommand.CommandText = "dbo.usp_KalaUnit_DeleteProcedure";

            _SqlCommand.CommandType = CommandType.StoredProcedure;

            _SqlCommand.Parameters.AddWithValue("@Id", Id);


            _SqlCommand.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(_SqlCommand.Connection, sqlTran);
        }
    }
}
