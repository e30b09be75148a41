/*
 * Reads and writes ChangeSerialDetail rows, each linking one GChangeSerialID to one KalaSerial
 * record. Every public method gets a command from ConfigureCommand, using the optional connection,
 * transaction and database name. It runs one statement and then passes the command's connection
 * and the transaction to CloseConnection. SelectAll joins each detail row with its KalaSerial row,
 * its tblKala row and an aggregate over Serial, and ConvertDataRowToObject turns each result row
 * into a model. Insert goes through a stored procedure and returns the Guid it yields, while
 * DeleteByGChangeSerialID removes every detail of one GChangeSerialID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;
using Inventory.Entity;

namespace Inventory.Data
{
    public sealed class ChangeSerialDetailDAL
    {
        /// <summary>
        /// Maps the reader's current row to a new model. Guid and numeric columns are set only when
        /// not DBNull, so NULLs leave the model's defaults. Text columns go through ToString, so a
        /// DBNull there becomes an empty string. Numbers are parsed from their text form. Every
        /// named column, including Vahed1, must be present in the reader.
        /// </summary>
        static ChangeSerialDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            ChangeSerialDetailModel objChangeSerialDetail = new ChangeSerialDetailModel();

            if (iDataReader["GChangeSerialDetailID"] != DBNull.Value)
                objChangeSerialDetail.GChangeSerialDetailID = new Guid(iDataReader["GChangeSerialDetailID"].ToString());
            if (iDataReader["ChangeSerialDetailID"] != DBNull.Value)
                objChangeSerialDetail.ChangeSerialDetailID = int.Parse(iDataReader["ChangeSerialDetailID"].ToString());
            if (iDataReader["GChangeSerialID"] != DBNull.Value)
                objChangeSerialDetail.GChangeSerialID = new Guid(iDataReader["GChangeSerialID"].ToString());
            objChangeSerialDetail.Description = iDataReader["Description"].ToString();
            objChangeSerialDetail.ExpDate = iDataReader["ExpDate"].ToString();
            if (iDataReader["GKalaSerialID"] != DBNull.Value)
                objChangeSerialDetail.GKalaSerialID = new Guid(iDataReader["GKalaSerialID"].ToString());
            if (iDataReader["OperCount"] != DBNull.Value)
                objChangeSerialDetail.OperCount = int.Parse(iDataReader["OperCount"].ToString());
            if (iDataReader["OperKind"] != DBNull.Value)
                objChangeSerialDetail.OperKind = Byte.Parse(iDataReader["OperKind"].ToString());
            if (iDataReader["OperKindCode"] != DBNull.Value)
                objChangeSerialDetail.OperKindCode = Byte.Parse(iDataReader["OperKindCode"].ToString());
            if (iDataReader["Quantity"] != DBNull.Value)
                objChangeSerialDetail.Quantity = decimal.Parse(iDataReader["Quantity"].ToString());
            objChangeSerialDetail.SerialDate = iDataReader["SerialDate"].ToString();
            objChangeSerialDetail.SerialNo = iDataReader["SerialNo"].ToString();
            // Tedad, OperKindCode and OperCount come from SelectAll's OUTER APPLY. For a
            // KalaSerial with no Serial rows, SUM and MAX return NULL, so Tedad and OperKindCode
            // keep their defaults, while COUNT(*) gives 0.
            if (iDataReader["Tedad"] != DBNull.Value)
                objChangeSerialDetail.Tedad = decimal.Parse(iDataReader["Tedad"].ToString());
            objChangeSerialDetail.WarrantyDate = iDataReader["WarrantyDate"].ToString();

            if (iDataReader["GKalaID"] != DBNull.Value)
                objChangeSerialDetail.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            objChangeSerialDetail.KalaNo = iDataReader["KalaNo"].ToString();
            objChangeSerialDetail.KalaName = iDataReader["KalaName"].ToString();
            objChangeSerialDetail.Vahed = iDataReader["Vahed1"].ToString();
            objChangeSerialDetail.FaniNo = iDataReader["FaniNo"].ToString();

            return objChangeSerialDetail;
        }

        /// <summary>
        /// Only the two keys reach usp_ChangeSerialDetailInsert; the model's other fields are not
        /// sent.
        /// </summary>
        public static Guid Insert(ChangeSerialDetailModel ChangeSerialDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_ChangeSerialDetailInsert";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GChangeSerialID", ChangeSerialDetail.GChangeSerialID);
            sqlCmd.Parameters.AddWithValue("@GKalaSerialID", ChangeSerialDetail.GKalaSerialID);

            // The first column of the first row the procedure returns is read as text and parsed
            // into a Guid. If no row comes back, the Guid constructor throws.
            Guid g = new Guid(Convert.ToString(sqlCmd.ExecuteScalar()));

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
           
            return g;
        }

        /// <summary>
        /// Returns every detail of one GChangeSerialID, or an empty list when none match. The INNER
        /// JOINs drop detail rows whose KalaSerial or tblKala row is missing, while the OUTER APPLY
        /// keeps rows that have no Serial entries. For example, two Serial rows with Varede -
        /// Sadere of 5 and -2 give Tedad 3 and OperCount 2.
        /// </summary>
        public static List<ChangeSerialDetailModel> SelectAll(Guid GChangeSerialID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT SIB.ChangeSerialDetailID, SIB.GChangeSerialDetailID, SIB.GChangeSerialID, SIB.GKalaSerialID, Kl.SerialNo, Kl.[Description], 
	Kl.ExpDate, Kl.OperKind, Kl.GKalaID, Kl.Quantity, Kl.SerialDate, Kl.WarrantyDate, Tedad, OperKindCode, OperCount, KalaNo, KalaName, vahed1, FaniNo
FROM dbo.ChangeSerialDetail AS SIB INNER JOIN dbo.KalaSerial AS Kl ON SIB.GKalaSerialID = Kl.GKalaSerialID INNER JOIN
	tblKala ON Kl.GKalaID = tblKala.GKalaID OUTER APPLY
	(SELECT SUM(Varede - Sadere) AS Tedad, MAX(OperKind) AS OperKindCode, COUNT(*) AS OperCount
	 FROM dbo.Serial AS Sr WHERE Kl.GKalaSerialID = Sr.GKalaSerialId) AS Pnq
WHERE SIB.GChangeSerialID = @GChangeSerialID";

            sqlCmd.Parameters.AddWithValue("@GChangeSerialID", GChangeSerialID);

            IDataReader iDataReader = sqlCmd.ExecuteReader();

            List<ChangeSerialDetailModel> lstChangeSerialDetail = new List<ChangeSerialDetailModel>();

            // The finally block closes the reader and hands the connection to CloseConnection even
            // when mapping a row throws.
            try
            {
                while (iDataReader.Read())
                    lstChangeSerialDetail.Add(ConvertDataRowToObject(iDataReader));
            }
            finally
            {
                iDataReader.Close();
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }

            return lstChangeSerialDetail;
        }

        /// <summary>
        /// Removes every detail row of the given GChangeSerialID; matching zero rows is not an
        /// error.
        /// </summary>
        public static void DeleteByGChangeSerialID(Guid GChangeSerialID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"DELETE FROM dbo.ChangeSerialDetail WHERE GChangeSerialID = @GChangeSerialID";

            sqlCmd.Parameters.AddWithValue("@GChangeSerialID", GChangeSerialID);
            sqlCmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }
    }
}
