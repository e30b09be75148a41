/*
 * Manages the rows that attach a Kala (GKalaID) to a second-level group (GSecondKalaGroupID). The
 * methods insert a link, list a Kala's links with the group's code and name, probe a group's
 * links, and delete all of a Kala's links. Each method builds its command through
 * ConfigureCommand, runs a stored procedure, and passes the connection and the optional
 * transaction to CloseConnection.
 */
using Inventory.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Inventory.Data
{
    public sealed class SecondKalaGroupToKalaDAL
    {
        /// <summary>
        /// The private constructor blocks instantiation; the methods are static.
        /// </summary>
        private SecondKalaGroupToKalaDAL()
        {
        }
        /// <summary>
        /// Besides the three Guids, it reads SecondKalaGroupCode and SecondKalaGroupName. Any
        /// procedure read through it must therefore return the group's code and name with each
        /// link, or the indexer throws. NULL text columns become empty strings through ToString.
        /// </summary>
        private static SecondKalaGroupToKalaModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var skgtkm = new SecondKalaGroupToKalaModel();
            if (iDataReader["GKalaID"] != DBNull.Value)
                skgtkm.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            if (iDataReader["GSecondKalaGroupToKalaID"] != DBNull.Value)
                skgtkm.GSecondKalaGroupToKalaID = new Guid(iDataReader["GSecondKalaGroupToKalaID"].ToString());
            if (iDataReader["GSecondKalaGroupID"] != DBNull.Value)
                skgtkm.GSecondKalaGroupID = new Guid(iDataReader["GSecondKalaGroupID"].ToString());
            skgtkm.SecondKalaGroupCode = iDataReader["SecondKalaGroupCode"].ToString();
            skgtkm.SecondKalaGroupName = iDataReader["SecondKalaGroupName"].ToString();

            return skgtkm;
        }

        /// <summary>
        /// Sends only GKalaID and GSecondKalaGroupID, unchanged, without mapping Guid.Empty to
        /// NULL. The returned scalar is parsed as a Guid, so an empty or NULL result throws a
        /// FormatException.
        /// </summary>
        public static Guid Insert
                       (
                            Guid gCompanyID,
                            Guid gKalaID,
                            Guid gSecondKalaGroupID,
                            SqlConnection sqlcon = null,
                            SqlTransaction sqlTran = null,
                            string DatabaseName = ""
                        )
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_SecondKalaGroupToKalaInsert";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@GKalaID", gKalaID);
            command.Parameters.AddWithValue("@GSecondKalaGroupID", gSecondKalaGroupID);
            Guid result = new Guid(Convert.ToString(command.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return result;


        }

        /// <summary>
        /// Returns every link for one Kala, or an empty list. The Guid is sent as is, so Guid.Empty
        /// is not turned into NULL.
        /// </summary>
        public static List<SecondKalaGroupToKalaModel> SelectByGKalaID
                          (
                               Guid gKalaID,
                               SqlConnection sqlcon = null,
                               SqlTransaction sqlTran = null,
                               string DatabaseName = ""
                           )
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_SecondKalaGroupToKalaSelectByGKalaID";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@GKalaID", gKalaID);
            List<SecondKalaGroupToKalaModel> skgtkmCollection = new List<SecondKalaGroupToKalaModel>();
            IDataReader iDataReader = command.ExecuteReader();
            while (iDataReader.Read())
                skgtkmCollection.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return skgtkmCollection;
        }
        /// <summary>
        /// Returns the raw first column from the procedure: null when it returns no rows, and
        /// DBNull when the value is NULL. Callers convert it themselves.
        /// </summary>
        public static object SelectByGSecondKalaGroupIDTop(Guid gSecondKalaGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_SecondKalaGroupToKalaSelectByGSecondKalaGroupIDTop";
            command.CommandType = CommandType.StoredProcedure;
            if (gSecondKalaGroupID == default(Guid))
                command.Parameters.AddWithValue("@GSecondKalaGroupID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GSecondKalaGroupID", gSecondKalaGroupID);
            object value = command.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return value;

        }
        /// <summary>
        /// Removes every link of one Kala in a single call. Guid.Empty is sent as NULL.
        /// </summary>
        public static void DeleteByGKalaID(Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_SecondKalaGroupToKalaDeleteByGKalaID";
            command.CommandType = CommandType.StoredProcedure;
            if (gKalaID == default(Guid))
                command.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GKalaID", gKalaID);
            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

        }
    }
}
