/*
 * Maps rows of the StockRecOrd2Detail table to StockRecOrd2DetailModel objects and back. It uses
 * stored procedures for insert, select, update and delete, and inline SQL in three further
 * methods. Every public method follows one pattern: get a command from the connection manager
 * using the optional connection, transaction and database name, then set its text and parameters,
 * execute it, and hand the command's connection and the transaction to CloseConnection. Row
 * readers share ConvertDataRowToObject, so each result set they read must carry its column names.
 * Guid.Empty arguments are sent as SQL NULL rather than as a value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Holds no state between calls. The private constructor prevents instances, so all access is
    /// through the static methods.
    /// </summary>
    public sealed class StockRecOrd2DetailDAL
    {
        #region Constructors
        private StockRecOrd2DetailDAL() { }
        #endregion

        #region Utilities
        /// <summary>
        /// Builds one model from the reader's current row, looking up columns by name. Any result
        /// set passed here must include all seven columns read below, or the indexer throws for the
        /// missing name.
        /// </summary>
        private static StockRecOrd2DetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            StockRecOrd2DetailModel sroModel = new StockRecOrd2DetailModel();
            // Each GUID column is read through its string form and parsed. A NULL column is
            // skipped, so that property keeps whatever value a new model starts with.
            if (iDataReader["GStockRecOrd2DetailID"] != DBNull.Value) sroModel.GStockRecOrd2DetailID = new Guid(iDataReader["GStockRecOrd2DetailID"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value) sroModel.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GDetailID"] != DBNull.Value) sroModel.GDetailID = new Guid(iDataReader["GDetailID"].ToString());
            if (iDataReader["GOrderKindCode"] != DBNull.Value) sroModel.GOrderKindCode = new Guid(iDataReader["GOrderKindCode"].ToString());
            if (iDataReader["GReciveKindCode"] != DBNull.Value) sroModel.GReciveKindCode = new Guid(iDataReader["GReciveKindCode"].ToString());
            if (iDataReader["GAccID"] != DBNull.Value) sroModel.GAccID = new Guid(iDataReader["GAccID"].ToString());
            // Unlike the GUID columns, RecOrdKind has no NULL check and is always assigned from
            // the column's string form.
            sroModel.RecOrdKind = iDataReader["RecOrdKind"].ToString();            
            return sroModel;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Inserts one row and returns the GUID produced by the stored procedure. The two int codes
        /// are sent exactly as given, while each empty GUID argument becomes NULL.
        /// </summary>
        public static Guid Insert(Guid gCompanyID, Guid gDetailID, Guid gOrderKindCode, Guid gReciveKindCode, Guid gAccID, string recOrdKind, int OrderKindCode, int ReciveKindCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdInsert = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdInsert.CommandText = "usp_StockRecOrd2DetailInsert";
            cmdInsert.CommandType = CommandType.StoredProcedure;

            // Guid.Empty maps to DBNull so the column gets NULL. For example, passing Guid.Empty
            // for gAccID inserts a row with no account.
            if (gCompanyID == Guid.Empty) cmdInsert.Parameters.AddWithValue("@GCompanyID", DBNull.Value); else cmdInsert.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gDetailID == Guid.Empty) cmdInsert.Parameters.AddWithValue("@GDetailID", DBNull.Value); else cmdInsert.Parameters.AddWithValue("@GDetailID", gDetailID);
            if (gOrderKindCode == Guid.Empty) cmdInsert.Parameters.AddWithValue("@GOrderKindCode", DBNull.Value); else cmdInsert.Parameters.AddWithValue("@GOrderKindCode", gOrderKindCode);
            if (gReciveKindCode == Guid.Empty) cmdInsert.Parameters.AddWithValue("@GReciveKindCode", DBNull.Value); else cmdInsert.Parameters.AddWithValue("@GReciveKindCode", gReciveKindCode);
            if(gAccID == Guid.Empty) cmdInsert.Parameters.AddWithValue("@GAccID", DBNull.Value); else cmdInsert.Parameters.AddWithValue("@GAccID", gAccID);
            // AddWithValue infers the SQL type from the runtime value, so recOrdKind goes as a
            // string parameter and the two codes go as ints.
            cmdInsert.Parameters.AddWithValue("@RecOrdKind", recOrdKind);
            cmdInsert.Parameters.AddWithValue("@OrderKindCode", OrderKindCode);
            cmdInsert.Parameters.AddWithValue("@ReciveKindCode", ReciveKindCode);

            // ExecuteScalar returns the first column of the first row. That value must be GUID
            // text, or the Guid constructor throws and the close call below is not reached.
            Guid result = new Guid(Convert.ToString(cmdInsert.ExecuteScalar()));
            // Runs only after the scalar has been read, so the new key is safe in a local before
            // the connection is handed back.
            Data.DorsanexConnectionManager.CloseConnection(cmdInsert.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Looks up one row by its key and returns null when nothing matches. If several rows come
        /// back, only the first is mapped.
        /// </summary>
        public static StockRecOrd2DetailModel Select(Guid gStockRecOrd2DetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            StockRecOrd2DetailModel sroModel = null;
            SqlCommand cmdSelect = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdSelect.CommandText = "usp_StockRecOrd2DetailSelect";
            cmdSelect.CommandType = CommandType.StoredProcedure;

            if (gStockRecOrd2DetailID == Guid.Empty) cmdSelect.Parameters.AddWithValue("@GStockRecOrd2DetailID", DBNull.Value); else cmdSelect.Parameters.AddWithValue("@GStockRecOrd2DetailID", gStockRecOrd2DetailID);

            IDataReader dataReader = cmdSelect.ExecuteReader();
            // Mapping happens only when Read succeeds, so a key with no row leaves sroModel null.
            if (dataReader.Read()) sroModel = ConvertDataRowToObject(dataReader);
            // The reader is closed before the connection is handed back, because a connection with
            // an open reader cannot run another command.
            dataReader.Close();
            Data.DorsanexConnectionManager.CloseConnection(cmdSelect.Connection, sqlTran);
            return sroModel;
        }

        /// <summary>
        /// Returns every row linked to one order-kind GUID. When there is no match, the result is
        /// an empty list, never null.
        /// </summary>
        public static List<StockRecOrd2DetailModel> SelectByGOrderKindCode(Guid gOrderKindCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdSelect = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdSelect.CommandText = "usp_StockRecOrd2DetailSelectByGOrderKindCode";
            cmdSelect.CommandType = CommandType.StoredProcedure;

            if (gOrderKindCode == Guid.Empty) cmdSelect.Parameters.AddWithValue("@GOrderKindCode", DBNull.Value); else cmdSelect.Parameters.AddWithValue("@GOrderKindCode", gOrderKindCode);

            List<StockRecOrd2DetailModel> listStockRecOrd2DetailModel = new List<StockRecOrd2DetailModel>();

            IDataReader dataReader = cmdSelect.ExecuteReader();
            while (dataReader.Read()) listStockRecOrd2DetailModel.Add(ConvertDataRowToObject(dataReader));
            dataReader.Close();
            Data.DorsanexConnectionManager.CloseConnection(cmdSelect.Connection, sqlTran);
            return listStockRecOrd2DetailModel;
        }

        /// <summary>
        /// Returns the raw scalar from the procedure without conversion. By ADO.NET rules this is
        /// null when there are no rows and DBNull when the first column is NULL, so callers must
        /// test for both.
        /// </summary>
        public static object SelectByGOrderKindCodeTop(int OrderKindCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdSelect = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdSelect.CommandText = "usp_StockRecOrd2DetailSelectByGOrderKindCodeTop";
            cmdSelect.CommandType = CommandType.StoredProcedure;

            cmdSelect.Parameters.AddWithValue("@OrderKindCode", OrderKindCode);

            object Result = cmdSelect.ExecuteScalar();
            Data.DorsanexConnectionManager.CloseConnection(cmdSelect.Connection, sqlTran);
            return Result;
        }


        /// <summary>
        /// Reads every row the procedure returns into a list, mapping each row through
        /// ConvertDataRowToObject.
        /// </summary>
        public static List<StockRecOrd2DetailModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdSelect = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdSelect.CommandText = "usp_StockRecOrd2DetailSelectAll";
            cmdSelect.CommandType = CommandType.StoredProcedure;

            List<StockRecOrd2DetailModel> listStockRecOrd2DetailModel = new List<StockRecOrd2DetailModel>();

            IDataReader dataReader = cmdSelect.ExecuteReader();
            while (dataReader.Read()) listStockRecOrd2DetailModel.Add(ConvertDataRowToObject(dataReader));
            dataReader.Close();
            Data.DorsanexConnectionManager.CloseConnection(cmdSelect.Connection, sqlTran);
            return listStockRecOrd2DetailModel;
        }

        /// <summary>
        /// Sends all nine column values on each call, using the same empty-GUID-to-NULL rule as
        /// Insert. The row is matched by gStockRecOrd2DetailID.
        /// </summary>
        public static void Update(Guid gStockRecOrd2DetailID, Guid gCompanyID, Guid gDetailID, 
            Guid gOrderKindCode, Guid gReciveKindCode, Guid gAccID, string recOrdKind, int OrderKindCode,
            int ReciveKindCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdUpdate = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdUpdate.CommandText = "usp_StockRecOrd2DetailUpdate";
            cmdUpdate.CommandType = CommandType.StoredProcedure;

            if (gStockRecOrd2DetailID == Guid.Empty) cmdUpdate.Parameters.AddWithValue("@GStockRecOrd2DetailID", DBNull.Value); else cmdUpdate.Parameters.AddWithValue("@GStockRecOrd2DetailID", gStockRecOrd2DetailID);
            if (gCompanyID == Guid.Empty) cmdUpdate.Parameters.AddWithValue("@GCompanyID", DBNull.Value); else cmdUpdate.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gDetailID == Guid.Empty) cmdUpdate.Parameters.AddWithValue("@GDetailID", DBNull.Value); else cmdUpdate.Parameters.AddWithValue("@GDetailID", gDetailID);
            if (gOrderKindCode == Guid.Empty) cmdUpdate.Parameters.AddWithValue("@GOrderKindCode", DBNull.Value); else cmdUpdate.Parameters.AddWithValue("@GOrderKindCode", gOrderKindCode);
            if (gReciveKindCode == Guid.Empty) cmdUpdate.Parameters.AddWithValue("@GReciveKindCode", DBNull.Value); else cmdUpdate.Parameters.AddWithValue("@GReciveKindCode", gReciveKindCode);
            if (gAccID == Guid.Empty) cmdUpdate.Parameters.AddWithValue("@GAccID", DBNull.Value); else cmdUpdate.Parameters.AddWithValue("@GAccID", gAccID);
            cmdUpdate.Parameters.AddWithValue("@RecOrdKind", recOrdKind);
            cmdUpdate.Parameters.AddWithValue("@OrderKindCode", OrderKindCode);
            cmdUpdate.Parameters.AddWithValue("@ReciveKindCode", ReciveKindCode);
            // ExecuteNonQuery's affected-row count is discarded, so an update that matches no row
            // returns silently.
            cmdUpdate.ExecuteNonQuery();
            Data.DorsanexConnectionManager.CloseConnection(cmdUpdate.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes by key through the stored procedure. An empty GUID is sent as NULL.
        /// </summary>
        public static void Delete(Guid gStockRecOrd2DetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdDelete = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdDelete.CommandText = "usp_StockRecOrd2DetailDelete";
            cmdDelete.CommandType = CommandType.StoredProcedure;

            if (gStockRecOrd2DetailID == Guid.Empty) cmdDelete.Parameters.AddWithValue("@GStockRecOrd2DetailID", DBNull.Value); else cmdDelete.Parameters.AddWithValue("@GStockRecOrd2DetailID", gStockRecOrd2DetailID);
            cmdDelete.ExecuteNonQuery();
            Data.DorsanexConnectionManager.CloseConnection(cmdDelete.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes the rows tied to one order-kind GUID through its own procedure.
        /// </summary>
        public static void DeleteByGOrderKindCode(Guid gOrderKindCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdDelete = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdDelete.CommandText = "usp_StockRecOrd2DetailDeleteByGOrderKindCode";
            cmdDelete.CommandType = CommandType.StoredProcedure;

            if (gOrderKindCode == Guid.Empty) cmdDelete.Parameters.AddWithValue("@GOrderKindCode", DBNull.Value); else cmdDelete.Parameters.AddWithValue("@GOrderKindCode", gOrderKindCode);
            cmdDelete.ExecuteNonQuery();
            Data.DorsanexConnectionManager.CloseConnection(cmdDelete.Connection, sqlTran);
        }

        /// <summary>
        /// Chooses the key column from RecOrdKind and compares it case-insensitively with "rec".
        /// For example, "REC" deletes rows where ReciveKindCode = KindCode and RecOrdKind is 'rec'.
        /// Any other value, such as "ord" or "x", deletes rows where OrderKindCode = KindCode and
        /// RecOrdKind is 'ord'. RecOrdKind must not be null, since ToLower is called on it.
        /// </summary>
        public static void DeleteByKind(int KindCode, string RecOrdKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlSelect = string.Empty;
            if (RecOrdKind.ToLower() == "rec")
                sqlSelect = "Delete From StockRecOrd2Detail Where ReciveKindCode = @KindCode And RecOrdKind = 'rec'";
            else
                sqlSelect = "Delete From StockRecOrd2Detail Where OrderKindCode = @KindCode And RecOrdKind = 'ord'";

            // CommandType keeps its default of Text, so the chosen statement runs as given.
            // KindCode is bound as a parameter, not concatenated into the SQL.
            SqlCommand cmdDelete = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdDelete.CommandText = sqlSelect;
            cmdDelete.Parameters.AddWithValue("@KindCode", KindCode);
            cmdDelete.ExecuteNonQuery();
            Data.DorsanexConnectionManager.CloseConnection(cmdDelete.Connection, sqlTran);
        }

        /// <summary>
        /// Finds the first row with the given int order code and kind string. It returns null when
        /// there is none.
        /// </summary>
        public static StockRecOrd2DetailModel SelectByData(int orderKindCode, string recOrdKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            StockRecOrd2DetailModel sroModel = null;
            // The left outer join keeps detail rows whose GAccID has no match in tblCoding. The
            // select list also supplies every column that ConvertDataRowToObject reads.
            string sqlSelect = @"SELECT [GStockRecOrd2DetailID], StockRecOrd2Detail.GCompanyID, [GReciveKindCode], StockRecOrd2Detail.[GDetailID], [GOrderKindCode],
                            	[OrderKindCode], [RecOrdKind], StockRecOrd2Detail.[GAccID], tblCoding.AccCode, tblCoding.AccName
                               FROM [StockRecOrd2Detail] Left Outer Join tblCoding
            	                On StockRecOrd2Detail.GAccID = tblCoding.GAccID
                               WHERE OrderKindCode = @OrderKindCode And RecOrdKind = @RecOrdKind";
            SqlCommand cmdSelect = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdSelect.CommandText = sqlSelect;
            cmdSelect.Parameters.AddWithValue("@OrderKindCode", orderKindCode);
            cmdSelect.Parameters.AddWithValue("@RecOrdKind", recOrdKind);

            IDataReader dataReader = cmdSelect.ExecuteReader();
            if (dataReader.Read()) sroModel = ConvertDataRowToObject(dataReader);
            dataReader.Close();
            Data.DorsanexConnectionManager.CloseConnection(cmdSelect.Connection, sqlTran);            
            return sroModel;
        }

        /// <summary>
        /// Returns account data for the first detail row with this receive code that is also linked
        /// through FormsToTblCoding with FormsID 23.
        /// </summary>
        public static CodingModel SelectByReciveKindCode(byte ReciveKindCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdSelect = Data.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The inner join drops detail rows whose account has no FormsToTblCoding link. The
            // later left join can still leave AccCode and AccName NULL. With no ORDER BY, the
            // server decides which matching row TOP 1 returns.
            cmdSelect.CommandText = @"SELECT TOP 1 Srod.ReciveKindCode, Srod.GReciveKindCode, dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName
FROM  dbo.StockRecOrd2Detail AS Srod INNER JOIN
	[FormsToTblCoding] AS Ftt ON Srod.GAccID = Ftt.GAccID LEFT OUTER JOIN 
	dbo.tblCoding ON Srod.GAccID = dbo.tblCoding.GAccID
WHERE Ftt.FormsID = 23 AND Srod.ReciveKindCode = @ReciveKindCode";

            cmdSelect.Parameters.AddWithValue("@ReciveKindCode", ReciveKindCode);

            IDataReader dataReader = cmdSelect.ExecuteReader();
            // The model is created before reading, so the method never returns null. When no row
            // matches, the caller gets an unfilled model.
            CodingModel codingModel = new CodingModel();
            if (dataReader.Read())
            {
                if (dataReader["GAccID"] != DBNull.Value) codingModel.GAccID = new Guid(dataReader["GAccID"].ToString());
                // AccCode and AccName are assigned without a NULL check, unlike GAccID just above.
                codingModel.AccCode = dataReader["AccCode"].ToString();
                codingModel.AccName = dataReader["AccName"].ToString();
            }
            dataReader.Close();
            Data.DorsanexConnectionManager.CloseConnection(cmdSelect.Connection, sqlTran);            
            return codingModel;
        }
        #endregion
    }
}
