/*
 * Reads StoreWieldOnlineFactor rows, joined to tblInv and tblKala, into
 * StoreWieldOnlineFactorModel objects. SelectDistinct lists inventory and date pairs.
 * SelectAllByInvDate takes one GInvID and ShamsiDate from that list and fetches that pair's rows.
 * Both queries build the date with dbo.DateMDToSHD2, so a ShamsiDate from the first matches the
 * filter in the second. Each method gets a configured command from DorsanexConnectionManager,
 * reads to the end, closes the reader, then passes the connection and transaction to
 * CloseConnection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;
using DORSANEX.CommonLibrary;

namespace Inventory.Data
{
    public sealed class StoreWieldOnlineFactorDAL
    {
        /// <summary>
        /// Maps the current SelectAllByInvDate row to a model. GInvID and GKalaID keep their
        /// defaults when the column is DBNull, and the Guids are parsed from the values' string
        /// form.
        /// </summary>
        private static StoreWieldOnlineFactorModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            StoreWieldOnlineFactorModel sOnFactor = new StoreWieldOnlineFactorModel();

            sOnFactor.ShamsiDate = iDataReader["ShamsiDate"].ToString();

            if (iDataReader["GInvID"] != DBNull.Value)
                sOnFactor.GInvID = new Guid(iDataReader["GInvID"].ToString());
            sOnFactor.InvCode = iDataReader["InvCode"].ToString();
            sOnFactor.InvName = iDataReader["InvName"].ToString();

            if (iDataReader["GKalaID"] != DBNull.Value)
                sOnFactor.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            sOnFactor.KalaNo = iDataReader["KalaNo"].ToString();
            sOnFactor.KalaName = iDataReader["KalaName"].ToString();
            sOnFactor.Vahed = iDataReader["vahed1"].ToString();
            // SqlDataReader falls back to a case-insensitive name match, so "Barcode" finds the
            // barCode column the query selects.
            sOnFactor.Barcode = iDataReader["Barcode"].ToString();
            sOnFactor.FaniNo = iDataReader["FaniNo"].ToString();
            sOnFactor.PeygiriNo = iDataReader["PeygiriNo"].ToString();
            sOnFactor.SefareshNo = iDataReader["SefareshNo"].ToString();
            sOnFactor.RadyabiNo = iDataReader["RadyabiNo"].ToString();

            // The "0" prefix lets an empty value, including DBNull whose ToString is empty, parse
            // as 0: "" becomes "0" and gives 0, while "12" becomes "012" and gives 12.
            sOnFactor.Count = int.Parse("0" + iDataReader["Count"].ToString());

            return sOnFactor;
        }

        public static List<StoreWieldOnlineFactorModel> SelectDistinct(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // DISTINCT gives one row per inventory and converted date. The inner join drops factor
            // rows that have no tblInv match, and the sort is on the converted string.
            command.CommandText = @"SELECT DISTINCT tblInv.GInvID, InvCode, InvName, dbo.DateMDToSHD2([Date]) AS ShamsiDate
FROM StoreWieldOnlineFactor INNER JOIN tblInv ON StoreWieldOnlineFactor.GInvID = tblInv.GInvID
ORDER BY ShamsiDate DESC";

            IDataReader dataReader = command.ExecuteReader();
            List<StoreWieldOnlineFactorModel> lstStoreFactor = new List<StoreWieldOnlineFactorModel>();
            while (dataReader.Read())
                lstStoreFactor.Add(new StoreWieldOnlineFactorModel()
                {
                    GInvID = new Guid(dataReader["GInvID"].ToString()),
                    InvCode = dataReader["InvCode"].ToString(),
                    InvName = dataReader["InvName"].ToString(),
                    ShamsiDate = dataReader["ShamsiDate"].ToString()
                });
            dataReader.Close();

            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

            return lstStoreFactor;
        }

        public static List<StoreWieldOnlineFactorModel> SelectAllByInvDate(Guid GInvID, string ShDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // GKalaID, SefareshNo, RadyabiNo and Count reach ConvertDataRowToObject only through
            // StoreWieldOnlineFactor.*. Rows need both an inventory and an item match. ShDate is
            // compared against the converted string, so it must be in the form SelectDistinct
            // returns.
            command.CommandText = @"SELECT StoreWieldOnlineFactor.*, dbo.DateMDToSHD2([Date]) AS ShamsiDate, InvCode, InvName,
	KalaNo, KalaName, vahed1, FaniNo, PeygiriNo, barCode
FROM StoreWieldOnlineFactor INNER JOIN tblInv ON StoreWieldOnlineFactor.GInvID = tblInv.GInvID INNER JOIN
	tblKala ON StoreWieldOnlineFactor.GKalaID = tblKala.GKalaID
WHERE StoreWieldOnlineFactor.GInvID = @GInvID AND dbo.DateMDToSHD2([Date]) = @ShDate";
            command.Parameters.AddWithValue("GInvID", GInvID);
            command.Parameters.AddWithValue("ShDate", ShDate);

            IDataReader dataReader = command.ExecuteReader();
            List<StoreWieldOnlineFactorModel> lstOnFactor = new List<StoreWieldOnlineFactorModel>();
            while (dataReader.Read())
                lstOnFactor.Add(ConvertDataRowToObject(dataReader));
            dataReader.Close();

            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

            return lstOnFactor;
        }
    }
}
