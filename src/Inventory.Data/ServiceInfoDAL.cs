/*
 * Moves service records between callers and a SQL Server database through stored procedures, with
 * one static method per operation. Each method asks DorsanexConnectionManager.ConfigureCommand for
 * a command built from the optional connection, transaction and database name. It then sets the
 * procedure and its parameters, executes it, and hands the connection and transaction to
 * CloseConnection. The read methods turn each reader row into a ServiceInfoModel through
 * ConvertDataRowToObject. GUID arguments equal to Guid.Empty are sent as SQL NULL, and NULL GUID
 * or price columns are skipped on the way back, leaving the model's own value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;
using Inventory.Entity;

namespace Inventory.Data
{
    //class ServiceInfoDAL Provides services to manipulate object in data store
    public sealed class ServiceInfoDAL
    {
        /// <summary>
        /// Maps the reader's current row to a new model, so the caller must have advanced the
        /// reader with Read first. Nullable columns are checked against DBNull before parsing
        /// because new Guid and decimal.Parse would throw on its text.
        /// </summary>
        private static ServiceInfoModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var tServiceInfoModel = new ServiceInfoModel();

            if (iDataReader["GServiceID"] != DBNull.Value)
                tServiceInfoModel.GServiceID = new Guid(iDataReader["GServiceID"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value)
                tServiceInfoModel.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GSubDetailID"] != DBNull.Value)
                tServiceInfoModel.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
            // Text columns are copied without a DBNull check; DBNull.ToString gives an empty
            // string, so a NULL code or name arrives as empty text rather than null.
            tServiceInfoModel.ServiceCode = iDataReader["ServiceCode"].ToString();
            tServiceInfoModel.ServiceName = iDataReader["ServiceName"].ToString();
            tServiceInfoModel.vahed1 = iDataReader["vahed1"].ToString();
            // Price goes to its string form and back, and both steps use the current culture, so
            // 12.50 becomes "12.50" and then 12.50m again.
            if (iDataReader["Price"] != DBNull.Value)
                tServiceInfoModel.Price = decimal.Parse(iDataReader["Price"].ToString());
            tServiceInfoModel.ServiceDesc = iDataReader["ServiceDesc"].ToString();

            return tServiceInfoModel;
        }


        /// <summary>
        /// Adds a service through usp_ServiceInfoInsert and returns the identifier the procedure
        /// yields as its first column, so the new row's key is created on the database side.
        /// </summary>
        public static Guid Insert(Guid gCompanyID, Guid gSubDetailID, string serviceCode, string serviceName,
            string vahed1, decimal price, string serviceDesc, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand icCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            icCmd.CommandText = "usp_ServiceInfoInsert";
            icCmd.CommandType = CommandType.StoredProcedure;
            // Guid.Empty stands for no value here and is written as NULL, which matches how
            // ConvertDataRowToObject skips NULL when reading.
            if (gCompanyID != default(Guid))
                icCmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            else
                icCmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            if (gSubDetailID != default(Guid))
                icCmd.Parameters.AddWithValue("@GSubDetailID", gSubDetailID);
            else
                icCmd.Parameters.AddWithValue("@GSubDetailID", DBNull.Value);
            icCmd.Parameters.AddWithValue("@ServiceCode", serviceCode);
            icCmd.Parameters.AddWithValue("@ServiceName", serviceName);
            icCmd.Parameters.AddWithValue("@vahed1", vahed1);
            icCmd.Parameters.AddWithValue("@Price", price);
            icCmd.Parameters.AddWithValue("@ServiceDesc", serviceDesc);

            // The scalar result is turned into text and parsed as a Guid. If the procedure returns
            // no row or a value that is not a GUID, the constructor throws FormatException and the
            // CloseConnection call below is not reached.
            var newID = new Guid(Convert.ToString(icCmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(icCmd.Connection, sqlTran);
            return newID;
        }


        /// Selects a single row from the database.
        public static ServiceInfoModel Select(Guid gServiceID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Stays null when the procedure returns no row, which is how callers learn the ID was
            // not found.
            ServiceInfoModel odataObj = null;
            SqlCommand icCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            icCmd.CommandText = "usp_ServiceInfoSelect";
            icCmd.CommandType = CommandType.StoredProcedure;

            // An empty ID is sent as NULL; what comes back for NULL depends on the procedure's own
            // definition.
            if (gServiceID != default(Guid))
                icCmd.Parameters.AddWithValue("@GServiceID", gServiceID);
            else
                icCmd.Parameters.AddWithValue("@GServiceID", DBNull.Value);

            IDataReader iReader = icCmd.ExecuteReader();

            // Only the first row is mapped, and any further rows are ignored.
            if (iReader.Read())
                odataObj = ConvertDataRowToObject(iReader);

            // The reader is closed before the connection is handed to CloseConnection, so no open
            // reader is left on it.
            iReader.Close();
            DorsanexConnectionManager.CloseConnection(icCmd.Connection, sqlTran);

            return odataObj;
        }

        /// Selects all rows from the database.
        public static List<ServiceInfoModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand icCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            icCmd.CommandText = "usp_ServiceInfoSelectAll";
            icCmd.CommandType = CommandType.StoredProcedure;

            // An empty result set yields an empty list, never null.
            var lst = new List<ServiceInfoModel>();
            IDataReader iReader = icCmd.ExecuteReader();

            while (iReader.Read())
                lst.Add(ConvertDataRowToObject(iReader));

            iReader.Close();
            DorsanexConnectionManager.CloseConnection(icCmd.Connection, sqlTran);
            return lst;
        }

        /// <summary>
        /// Overwrites the row matched by gServiceID with every other argument, so callers must pass
        /// all fields, not just the changed ones.
        /// </summary>
        public static void Update(Guid gServiceID, Guid gCompanyID, Guid gSubDetailID, string serviceCode,
            string serviceName, string vahed1, decimal price, string serviceDesc, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand icCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            icCmd.CommandText = "usp_ServiceInfoUpdate";
            icCmd.CommandType = CommandType.StoredProcedure;
            if (gServiceID != default(Guid))
                icCmd.Parameters.AddWithValue("@GServiceID", gServiceID);
            else
                icCmd.Parameters.AddWithValue("@GServiceID", DBNull.Value);
            if (gCompanyID != default(Guid))
                icCmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            else
                icCmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            if (gSubDetailID != default(Guid))
                icCmd.Parameters.AddWithValue("@GSubDetailID", gSubDetailID);
            else
                icCmd.Parameters.AddWithValue("@GSubDetailID", DBNull.Value);
            icCmd.Parameters.AddWithValue("@ServiceCode", serviceCode);
            icCmd.Parameters.AddWithValue("@ServiceName", serviceName);
            icCmd.Parameters.AddWithValue("@vahed1", vahed1);
            icCmd.Parameters.AddWithValue("@Price", price);
            icCmd.Parameters.AddWithValue("@ServiceDesc", serviceDesc);

            // The affected row count is discarded, so an ID that matches nothing completes without
            // any signal.
            icCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(icCmd.Connection, sqlTran);
        }

        /// Deletes a row from the database.
        public static void Delete(Guid gServiceID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand icCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            icCmd.CommandText = "usp_ServiceInfoDelete";
            icCmd.CommandType = CommandType.StoredProcedure;

            if (gServiceID != default(Guid))
                icCmd.Parameters.AddWithValue("@GServiceID", gServiceID);
            else
                icCmd.Parameters.AddWithValue("@GServiceID", DBNull.Value);

            // As with Update, no row count is returned, so deleting a missing ID looks the same as
            // a successful delete.
            icCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(icCmd.Connection, sqlTran);
        }
    }
}
