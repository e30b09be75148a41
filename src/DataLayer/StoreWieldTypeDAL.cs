/*
 * Reads and maintains store wield types through stored procedures; each type is a title tied to a
 * company and keyed by GStoreWieldTypeCode. Every method gets its command from
 * DpaConnectionManager.ConfigureCommand with the caller's connection, transaction and database
 * name. It passes the connection and transaction to CloseConnection at the end, so calls can share
 * a transaction. Readers map rows through ConvertDataRowToObject, and every all-zero GUID argument
 * goes to the database as NULL.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DPA.CommonLibrary;
using Inventory.Entity;


#endregion

namespace Inventory.Data
{
    public sealed class StoreWieldTypeDAL
    {
        /// <summary>
        /// The private constructor keeps the class from being instantiated, since all its members
        /// are static.
        /// </summary>
        private StoreWieldTypeDAL()
        {
        }


        /// <summary>
        /// Maps the current row to a model. A NULL title becomes an empty string, and NULL GUID
        /// columns leave the model's defaults.
        /// </summary>
        private static StoreWieldTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var oStoreWieldTypeModel = new StoreWieldTypeModel();

            oStoreWieldTypeModel.StoreWieldTypeTitle = iDataReader["StoreWieldTypeTitle"].ToString();

            if (iDataReader["GStoreWieldTypeCode"] != DBNull.Value)
                oStoreWieldTypeModel.GStoreWieldTypeCode = new Guid(iDataReader["GStoreWieldTypeCode"].ToString());

            if (iDataReader["GCompanyID"] != DBNull.Value)
                oStoreWieldTypeModel.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());

            return oStoreWieldTypeModel;
        }


        /// <summary>
        /// Inserts a type and returns the key that the procedure hands back as its first result
        /// value. That value is turned into text and parsed. If the procedure returns no row or
        /// NULL, Convert.ToString yields an empty string and the Guid constructor throws
        /// FormatException.
        /// </summary>
        public static Guid Insert(string storeWieldTypeTitle, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldTypeInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@StoreWieldTypeTitle", storeWieldTypeTitle);
            if (gCompanyID == default(Guid))
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);

            var gWarehousingTypeCode = new Guid(Convert.ToString(cmd.ExecuteScalar()));

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return gWarehousingTypeCode;
        }


        /// <summary>
        /// Returns the model for one code, or null when no row comes back. Only the first row is
        /// read if more arrive.
        /// </summary>
        public static StoreWieldTypeModel Select(Guid gStoreWieldTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            StoreWieldTypeModel warehousingTypeModel = null;

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldTypeSelect";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gStoreWieldTypeCode == default(Guid))
                cmd.Parameters.AddWithValue("@GStoreWieldTypeCode", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GStoreWieldTypeCode", gStoreWieldTypeCode);

            var iDataReader = cmd.ExecuteReader();

            if (iDataReader.Read())
                warehousingTypeModel = ConvertDataRowToObject(iDataReader);

            // The reader is closed before CloseConnection so that no reader is left open on the
            // connection.
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return warehousingTypeModel;
        }


        /// <summary>
        /// Returns every type the procedure yields, or an empty list when there are none.
        /// </summary>
        public static List<StoreWieldTypeModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldTypeSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            var aWarehousingTypeModelList = new List<StoreWieldTypeModel>();

            var iDataReader = cmd.ExecuteReader();

            while (iDataReader.Read())
                aWarehousingTypeModelList.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return aWarehousingTypeModelList;
        }


        /// <summary>
        /// Sends title, code and company to the update procedure, with zero GUIDs sent as NULL.
        /// </summary>
        public static void Update(string storeWieldTypeTitle, Guid gStoreWieldTypeCode, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldTypeUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@StoreWieldTypeTitle", storeWieldTypeTitle);
            if (gStoreWieldTypeCode == default(Guid))
                cmd.Parameters.AddWithValue("@GStoreWieldTypeCode", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GStoreWieldTypeCode", gStoreWieldTypeCode);

            if (gCompanyID == default(Guid))
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        /// <summary>
        /// Deletes by code, with an all-zero code sent as NULL, so the procedure decides what that
        /// removes.
        /// </summary>
        public static void Delete(Guid gStoreWieldTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_StoreWieldTypeDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gStoreWieldTypeCode == default(Guid))
                cmd.Parameters.AddWithValue("@GStoreWieldTypeCode", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GStoreWieldTypeCode", gStoreWieldTypeCode);

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
