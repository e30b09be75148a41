/*
 * Wraps the barcode-print-detail stored procedures, plus one inline query, in static methods. They
 * insert, look up by detail, item or master id, update and delete rows, and read a DataSet joining
 * each detail line with item, master, price and attribute data. Every method runs in the same
 * order: ConfigureCommand with the caller's optional connection, transaction and database name,
 * then command text and parameters, then execution, then CloseConnection with the same
 * transaction. Guid.Empty arguments become SQL NULL except in DeleteByGBarcodePrintMasterID and
 * SelectByDataSet. Row-returning procedures are mapped by ConvertDataRowToObject, so each must
 * expose the columns it reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public sealed class BarcodePrintDetailDAL
    {
        /// <summary>
        /// The private constructor keeps the class static-only.
        /// </summary>
        private BarcodePrintDetailDAL() { }

        /// <summary>
        /// Maps the reader's current row, so Read() must already have returned true. The count is
        /// parsed with int.Parse from its string form, and the four Guids are parsed from their
        /// strings; NULL cells are skipped and leave the model's defaults. KalaName, KalaNo,
        /// vahed1, FaniNo and barCode are read without a NULL check. Any procedure routed here must
        /// return them, or the indexer throws IndexOutOfRangeException.
        /// </summary>
        private static BarcodePrintDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var item = new BarcodePrintDetailModel();

			if (iDataReader["BarcodePrintCount"] != DBNull.Value)
				item.BarcodePrintCount = int.Parse(iDataReader["BarcodePrintCount"].ToString());
			if (iDataReader["GBarcodePrintDetailID"] != DBNull.Value)
				item.GBarcodePrintDetailID = new Guid(iDataReader["GBarcodePrintDetailID"].ToString());
			if (iDataReader["GCompanyID"] != DBNull.Value)
				item.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
			if (iDataReader["GBarcodePrintMasterID"] != DBNull.Value)
				item.GBarcodePrintMasterID = new Guid(iDataReader["GBarcodePrintMasterID"].ToString());
			if (iDataReader["GKalaID"] != DBNull.Value)
				item.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
			item.KalaName = iDataReader["KalaName"].ToString();
			item.KalaNo = iDataReader["KalaNo"].ToString();
			item.vahed1 = iDataReader["vahed1"].ToString();
			item.FaniNo = iDataReader["FaniNo"].ToString();
			item.barCode = iDataReader["barCode"].ToString();
            return item;
        }


        public static Guid Insert(int barcodePrintCount, Guid gCompanyID, Guid gBarcodePrintMasterID, Guid gKalaID, SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null, string DatabaseName = "")/*Insert*/
        {
            
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_BarcodePrintDetailInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@BarcodePrintCount", barcodePrintCount);
            if (gCompanyID == new Guid())
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gBarcodePrintMasterID == new Guid())
                cmd.Parameters.AddWithValue("@GBarcodePrintMasterID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GBarcodePrintMasterID", gBarcodePrintMasterID);
            if (gKalaID == new Guid())
                cmd.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaID", gKalaID);
            // The new key comes from the procedure's first result cell read as text; a value that
            // is not a Guid string makes the Guid constructor throw.
            var result = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }


        public static BarcodePrintDetailModel Select(Guid gBarcodePrintDetailID, SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null, string DatabaseName = "")/*Select*/
        {
            BarcodePrintDetailModel result = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_BarcodePrintDetailSelect";
            cmd.CommandType = CommandType.StoredProcedure;

            if (gBarcodePrintDetailID == new Guid())
                cmd.Parameters.AddWithValue("@GBarcodePrintDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GBarcodePrintDetailID", gBarcodePrintDetailID);
            // The using statement covers just this if, so only the first row is mapped and the
            // reader is disposed before CloseConnection; with no row, null is returned.
            using (IDataReader iDataReader = cmd.ExecuteReader())
            if (iDataReader.Read())
            {
                result = ConvertDataRowToObject(iDataReader);
            }
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

/// <summary>
/// Returns every detail row for one item, and an empty list when there are none; a Guid.Empty item
/// id is sent as NULL.
/// </summary>
public static List<BarcodePrintDetailModel> SelectByGKalaID(Guid gKalaID, SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null, string DatabaseName = "")/*SelectByGKalaID*/
{
    SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
cmd.CommandText = "usp_BarcodePrintDetailSelectByGKalaID";
cmd.CommandType = CommandType.StoredProcedure;

if (gKalaID == new Guid())
cmd.Parameters.AddWithValue("@GKalaID", DBNull.Value);
else
cmd.Parameters.AddWithValue("@GKalaID", gKalaID);
 var result = new List<BarcodePrintDetailModel>();
// The using statement covers the whole while loop, so the reader is closed only after all rows are
// mapped and before the connection is handed to CloseConnection.
using (IDataReader iDataReader = cmd.ExecuteReader())
while (iDataReader.Read())
 {                  
     result.Add(ConvertDataRowToObject(iDataReader));  
 }          
DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
return result;
}

/// <summary>
/// Returns every detail row of one print master, with the same NULL mapping and empty-list
/// behaviour as SelectByGKalaID.
/// </summary>
public static List<BarcodePrintDetailModel> SelectByGBarcodePrintMasterID(Guid gBarcodePrintMasterID, SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null, string DatabaseName = "")/*SelectByGBarcodePrintMasterID*/
{
    SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
cmd.CommandText = "usp_BarcodePrintDetailSelectByGBarcodePrintMasterID";
cmd.CommandType = CommandType.StoredProcedure;

if (gBarcodePrintMasterID == new Guid())
cmd.Parameters.AddWithValue("@GBarcodePrintMasterID", DBNull.Value);
else
cmd.Parameters.AddWithValue("@GBarcodePrintMasterID", gBarcodePrintMasterID);
 var result = new List<BarcodePrintDetailModel>();
using (IDataReader iDataReader = cmd.ExecuteReader())
while (iDataReader.Read())
 {                  
     result.Add(ConvertDataRowToObject(iDataReader));  
 }          
DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
return result;
}

/// <summary>
/// Returns the raw ExecuteScalar value, which is the first column of the first row. It is null when
/// no row comes back and DBNull when that cell is NULL, so the caller must check and cast it.
/// </summary>
public static object SelectByGKalaIDTop(Guid gKalaID, SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null, string DatabaseName = "")/*SelectByGKalaIDTop*/
{
    SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
cmd.CommandText = "usp_BarcodePrintDetailSelectByGKalaIDTop";
cmd.CommandType = CommandType.StoredProcedure;

if (gKalaID == new Guid())
cmd.Parameters.AddWithValue("@GKalaID", DBNull.Value);
else
cmd.Parameters.AddWithValue("@GKalaID", gKalaID);
object result = cmd.ExecuteScalar();
DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
return result;
}

/// <summary>
/// Uses the same raw-scalar contract as SelectByGKalaIDTop, keyed by master id with Guid.Empty sent
/// as NULL.
/// </summary>
public static object SelectByGBarcodePrintMasterIDTop(Guid gBarcodePrintMasterID, SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null, string DatabaseName = "")/*SelectByGBarcodePrintMasterIDTop*/
{
    SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
cmd.CommandText = "usp_BarcodePrintDetailSelectByGBarcodePrintMasterIDTop";
cmd.CommandType = CommandType.StoredProcedure;

if (gBarcodePrintMasterID == new Guid())
cmd.Parameters.AddWithValue("@GBarcodePrintMasterID", DBNull.Value);
else
cmd.Parameters.AddWithValue("@GBarcodePrintMasterID", gBarcodePrintMasterID);
object result = cmd.ExecuteScalar();
DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
return result;
}
        /// <summary>
        /// Takes no filter parameters, maps every row of the select-all procedure, and yields an
        /// empty list when the table returns nothing.
        /// </summary>
        public static List<BarcodePrintDetailModel> SelectAll(SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null, string DatabaseName = "")/*SelectAll*/
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_BarcodePrintDetailSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            var result = new List<BarcodePrintDetailModel>();
            using (IDataReader iDataReader = cmd.ExecuteReader())
            while (iDataReader.Read())
            {
                result.Add(ConvertDataRowToObject(iDataReader));
            }
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }


        /// <summary>
        /// Sends all five values; each Guid.Empty becomes NULL, including gBarcodePrintDetailID,
        /// and nothing is returned to the caller.
        /// </summary>
        public static void Update(int barcodePrintCount, Guid gBarcodePrintDetailID, Guid gCompanyID, Guid gBarcodePrintMasterID, Guid gKalaID, SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null, string DatabaseName = "")/*Update*/
        {
            
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_BarcodePrintDetailUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@BarcodePrintCount", barcodePrintCount);
            if (gBarcodePrintDetailID == new Guid())
                cmd.Parameters.AddWithValue("@GBarcodePrintDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GBarcodePrintDetailID", gBarcodePrintDetailID);
            if (gCompanyID == new Guid())
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gBarcodePrintMasterID == new Guid())
                cmd.Parameters.AddWithValue("@GBarcodePrintMasterID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GBarcodePrintMasterID", gBarcodePrintMasterID);
            if (gKalaID == new Guid())
                cmd.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaID", gKalaID);
           cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }



        public static void Delete(Guid gBarcodePrintDetailID, SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null, string DatabaseName = "")/*Delete*/
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_BarcodePrintDetailDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            // An empty detail id reaches the delete procedure as NULL.
            if (gBarcodePrintDetailID == new Guid())
                cmd.Parameters.AddWithValue("@GBarcodePrintDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GBarcodePrintDetailID", gBarcodePrintDetailID);
           cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

/// <summary>
/// Deletes through the by-item procedure; a Guid.Empty item id is sent as NULL.
/// </summary>
public static void DeleteByGKalaID(Guid gKalaID, SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null, string DatabaseName = "")/*DeleteByGKalaID*/
{
    SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
cmd.CommandText = "usp_BarcodePrintDetailDeleteByGKalaID";
cmd.CommandType = CommandType.StoredProcedure;

if (gKalaID == new Guid())
cmd.Parameters.AddWithValue("@GKalaID", DBNull.Value);
else
cmd.Parameters.AddWithValue("@GKalaID", gKalaID);
 cmd.ExecuteNonQuery();
DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
}

public static void DeleteByGBarcodePrintMasterID(Guid gBarcodePrintMasterID, SqlConnection sqlcon = null,
                                                    SqlTransaction sqlTran = null, string DatabaseName = "")/*DeleteByGBarcodePrintMasterID*/
{
    SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
cmd.CommandText = "usp_BarcodePrintDetailDeleteByGBarcodePrintMasterID";
cmd.CommandType = CommandType.StoredProcedure;

// Unlike the other methods, this id is added without the Guid.Empty check, so an empty Guid is
// passed as a Guid value rather than NULL.
cmd.Parameters.AddWithValue("@GBarcodePrintMasterID", gBarcodePrintMasterID);
 cmd.ExecuteNonQuery();
DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
}

       /// <summary>
       /// Returns a DataSet built by ExecuteDataset instead of models, so callers read the columns
       /// by the aliases in the query below.
       /// </summary>
       public static DataSet SelectByDataSet(Guid GBarcodePrintMasterID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")/*SelectByDataSet*/
       {
           SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
           // The inner query AAA keeps only detail lines of the given master that match both an
           // item in View_KalaServiceWithGroup and their master row, and takes the master's
           // GStatementPriceMainID. The outer LEFT JOINs keep every such line. Price is matched on
           // both the price-list id and the item id, and falls back to 0 through ISNULL.
           // tblKalaAttributes.* adds all attribute columns, which are NULL when the item has
           // none. BarcodePrintCount is renamed Amount, and each extra price or attribute match
           // yields another row.
           cmd.CommandText =
               @"SELECT AAA.BarcodePrintCount AS Amount, AAA.GBarcodePrintDetailID, AAA.GCompanyID, AAA.GBarcodePrintMasterID, AAA.BarcodePrintMasterID, AAA.KalaNo, AAA.KalaName, 
       AAA.vahed1, AAA.FaniNo, AAA.barCode, AAA.GStatementPriceMainID, ISNULL(dbo.StatementPrice.Price, 0) AS KalaPrice, tblKalaAttributes.*, AAA.KalaDesc, AAA.KalaDesc2, AAA.KalaDesc3, 
       AAA.KalaDesc4, AAA.Length, AAA.Width, AAA.HEIGHT, AAA.SCALE, AAA.code1, AAA.name1, AAA.code2, AAA.name2, AAA.code3, AAA.name3, AAA.code4, AAA.name4, AAA.code5, AAA.name5, AAA.code6, AAA.name6,
	   AAA.GroupName, AAA.IranCode, AAA.PeygiriNo, AAA.High, AAA.Weight, AAA.KalaBatch, AAA.HaveWarranty, AAA.HaveDaghi, AAA.WarrantyMonth, AAA.SerialForce, AAA.SerialPazir, AAA.SaleInternet
FROM   (SELECT dbo.BarcodePrintDetail.BarcodePrintCount, dbo.BarcodePrintDetail.GBarcodePrintDetailID, dbo.BarcodePrintDetail.GCompanyID, 
            dbo.BarcodePrintDetail.GBarcodePrintMasterID, dbo.BarcodePrintDetail.BarcodePrintMasterID, Kala.KalaNo, Kala.KalaName, Kala.vahed1, Kala.FaniNo, 
            dbo.BarcodePrintMaster.GStatementPriceMainID, Kala.barCode, Kala.GKalaID, Kala.KalaDesc, Kala.KalaDesc2, Kala.KalaDesc3, Kala.KalaDesc4, Kala.Length, 
            Kala.Width, Kala.HEIGHT, Kala.SCALE, Kala.code1, Kala.name1, Kala.code2, Kala.name2, Kala.code3, Kala.name3, Kala.code4, Kala.name4, Kala.code5, 
            Kala.name5, Kala.code6, Kala.name6, Kala.GroupName, Kala.IranCode, Kala.PeygiriNo, Kala.High, Kala.Weight, Kala.KalaBatch, Kala.HaveWarranty, 
            Kala.HaveDaghi, Kala.WarrantyMonth, Kala.SerialForce, Kala.SerialPazir, Kala.SaleInternet
        FROM   dbo.BarcodePrintDetail INNER JOIN
               dbo.View_KalaServiceWithGroup AS Kala ON dbo.BarcodePrintDetail.GKalaID = Kala.GKalaID INNER JOIN
               dbo.BarcodePrintMaster ON dbo.BarcodePrintDetail.GBarcodePrintMasterID = dbo.BarcodePrintMaster.GBarcodePrintMasterID
		WHERE BarcodePrintDetail.GBarcodePrintMasterID = @GBarcodePrintMasterID) AS AAA LEFT OUTER JOIN
     dbo.StatementPrice ON AAA.GStatementPriceMainID = dbo.StatementPrice.GStatementPriceMainID AND AAA.GKalaID = dbo.StatementPrice.GKalaID LEFT OUTER JOIN
     dbo.tblKalaAttributes ON AAA.GKalaID = dbo.tblKalaAttributes.GKalaID";
           // The parameter feeds the inner WHERE and is sent without the Guid.Empty-to-NULL
           // mapping, so an empty id filters on that value.
           cmd.Parameters.AddWithValue("@GBarcodePrintMasterID", GBarcodePrintMasterID);
           DataSet result = DorsanexConnectionManager.ExecuteDataset(cmd);
           DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
           return result;
       }
    }
}
