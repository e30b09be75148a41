/*
 * Reads and writes rows of the KalaStandardPrice table, which are grouped by financial year and
 * inventory (GInvId). Each method gets a command from the connection manager using the optional
 * connection, transaction and database name. It then runs one SQL text or stored procedure and
 * passes the command's connection and the transaction to CloseConnection before returning.
 * SelectAll maps full joined rows through a shared mapper, while SelectAllFinancialYear builds
 * partial models itself. The year/inventory pair works as a unit: IsDuplicateFinancialYear checks
 * whether it exists, SelectAllFinancialYear lists the pairs, Delete removes one pair, and
 * Insert_Update upserts a single item within a pair.
 */
using System;
using Inventory.Entity;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;
using System.Collections.Generic;


namespace Inventory.Data
{   
    /// <summary>
    /// Exposes only static methods, and the private constructor prevents instances from being
    /// created.
    /// </summary>
    public sealed class KalaStandardPriceDAL
    {
        private KalaStandardPriceDAL() { }

        /// <summary>
        /// Expects the reader to be on a row carrying every column named below, as SelectAll's
        /// query returns. Numeric and Guid columns go through ToString and then a parse, so each is
        /// guarded against DBNull and keeps its default when NULL. Text columns are not guarded, so
        /// DBNull.ToString turns a NULL into an empty string.
        /// </summary>
        private static KalaStandardPriceModel ConvertDataRowToObject(System.Data.IDataReader iDataReader)
        {
            var informationModel = new KalaStandardPriceModel();

            if (iDataReader["KalaStandardPriceID"] != DBNull.Value)
                informationModel.KalaStandardPriceID = int.Parse(iDataReader["KalaStandardPriceID"].ToString());
            if (iDataReader["Price"] != DBNull.Value)
                informationModel.Price = decimal.Parse(iDataReader["Price"].ToString());
            if (iDataReader["FinancialYear"] != DBNull.Value)
                informationModel.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
            if (iDataReader["GKalaStandardPriceID"] != DBNull.Value)
                informationModel.GKalaStandardPriceID = new Guid(iDataReader["GKalaStandardPriceID"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value)
                informationModel.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GKalaID"] != DBNull.Value)
                informationModel.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            // These three tblKala columns come from a LEFT JOIN, so they are NULL, and end up
            // empty, when no tblKala row matches the price's GKalaID. The lookup for "Vahed1"
            // still finds the query's "vahed1", because SqlDataReader falls back to a
            // case-insensitive name match.
            informationModel.KalaName = iDataReader["KalaName"].ToString();
            informationModel.KalaNo = iDataReader["KalaNo"].ToString();
            informationModel.Vahed1 = iDataReader["Vahed1"].ToString();
            if (iDataReader["GInvId"] != DBNull.Value)
                informationModel.GInvId = new Guid(iDataReader["GInvId"].ToString());
            informationModel.InvCode = iDataReader["InvCode"].ToString();
            informationModel.InvName = iDataReader["InvName"].ToString();

            return informationModel;
        }

        /// <summary>
        /// Inserts a KalaStandardPrice record.
        /// </summary>
        /// <returns>Returns New KalaStandardPrice ID</returns>
        public static Guid Insert(decimal Price, int FinancialYear, Guid GCompanyID, Guid GKalaID, Guid GInvId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The connection, transaction and database name are forwarded unchanged. With the
            // defaults, the connection manager decides which connection to use.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaStandardPriceInsert";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Price", Price);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GCompanyID", GCompanyID);
            cmd.Parameters.AddWithValue("@GKalaID", GKalaID);
            cmd.Parameters.AddWithValue("@GInvId", GInvId);

            // The procedure's first column of the first row is converted through a string into a
            // Guid. If no row comes back, Convert.ToString(null) gives an empty string and the
            // Guid constructor throws FormatException.
            var id = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return id;
        }

        public static List<KalaStandardPriceModel> SelectAll(int FinancialYear, Guid GInvId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The INNER JOIN to tblInv drops prices whose GInvId has no tblInv row. The LEFT JOIN
            // keeps prices whose item is missing from tblKala.
            cmd.CommandText = @"SELECT dbo.KalaStandardPrice.KalaStandardPriceID, dbo.KalaStandardPrice.GKalaStandardPriceID, dbo.KalaStandardPrice.GKalaID, dbo.KalaStandardPrice.Price, 
        dbo.KalaStandardPrice.FinancialYear, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.vahed1, dbo.KalaStandardPrice.GCompanyID, 
        dbo.KalaStandardPrice.GInvId, dbo.tblInv.InvCode, dbo.tblInv.InvName
FROM  dbo.KalaStandardPrice INNER JOIN
        dbo.tblInv ON dbo.KalaStandardPrice.GInvId = dbo.tblInv.GInvID LEFT OUTER JOIN
        dbo.tblKala ON dbo.KalaStandardPrice.GKalaID = dbo.tblKala.GKalaID
WHERE  (dbo.KalaStandardPrice.FinancialYear = @FinancialYear AND dbo.KalaStandardPrice.GInvId = @GInvId)";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GInvId", GInvId);

            var iDataReader = cmd.ExecuteReader();
            var list = new List<KalaStandardPriceModel>();
            while (iDataReader.Read())
                list.Add(ConvertDataRowToObject(iDataReader));

            // The reader is closed before the connection is handed back, because a connection with
            // an open reader cannot run another command unless MARS is enabled.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return list;
        }

        public static bool IsDuplicateFinancialYear(int FinancialYear, Guid GInvId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Selects a constant from at most one row, so the first Read() is true exactly when
            // any price exists for this year and inventory.
            cmd.CommandText = "SELECT TOP 1 1 FROM KalaStandardPrice WHERE FinancialYear = @FinancialYear AND GInvId = @GInvId";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GInvId", GInvId);

            var iDataReader = cmd.ExecuteReader();
            bool isNotEmplty = iDataReader.Read();

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return isNotEmplty;
        }

        public static List<KalaStandardPriceModel> SelectAllFinancialYear(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // DISTINCT gives one row per year/inventory pair, however many items that pair prices.
            // Each resulting model has only FinancialYear, GInvId, InvCode and InvName set.
            cmd.CommandText = @"SELECT DISTINCT dbo.KalaStandardPrice.FinancialYear, dbo.KalaStandardPrice.GInvId, dbo.tblInv.InvCode, dbo.tblInv.InvName
FROM            dbo.KalaStandardPrice INNER JOIN  dbo.tblInv ON dbo.KalaStandardPrice.GInvId = dbo.tblInv.GInvID";

            var iDataReader = cmd.ExecuteReader();
            var list = new List<KalaStandardPriceModel>();
            while (iDataReader.Read())
            {
                KalaStandardPriceModel model = new KalaStandardPriceModel();

                // These are parsed without DBNull checks. GInvId cannot be NULL here, because the
                // join's equality test never matches a NULL key. A NULL FinancialYear would make
                // int.Parse throw FormatException.
                model.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
                model.GInvId = new Guid(iDataReader["GInvId"].ToString());
                model.InvCode = iDataReader["InvCode"].ToString();
                model.InvName = iDataReader["InvName"].ToString();

                list.Add(model);
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return list;
        }

        public static void Delete(int FinancialYear, Guid GInvId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Removes the prices of every item in the year/inventory pair in a single statement.
            // The affected row count is not read, so deleting nothing passes silently.
            cmd.CommandText = "DELETE FROM KalaStandardPrice WHERE FinancialYear = @FinancialYear AND GInvId = @GInvId";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GInvId", GInvId);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static void Insert_Update(decimal Price, int FinancialYear, Guid GKalaID, Guid GInvId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Upserts keyed on item, year and inventory. When no matching row exists, only Price,
            // FinancialYear, GKalaID and GInvId are inserted. Otherwise Price is overwritten on
            // every matching row. The check and the write are separate statements within one
            // batch.
            cmd.CommandText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM KalaStandardPrice WHERE GKalaID = @GKalaId AND FinancialYear = @FinancialYear AND GInvId = @GInvId)
BEGIN
	INSERT INTO [dbo].[KalaStandardPrice] ([Price], [FinancialYear], [GKalaID], [GInvId])
		VALUES (@Price, @FinancialYear, @GKalaId, @GInvId)
END
ELSE
	UPDATE [KalaStandardPrice] SET [Price] = @Price WHERE GKalaID = @GKalaId AND FinancialYear = @FinancialYear AND GInvId = @GInvId";

            cmd.Parameters.AddWithValue("@Price", Price);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GKalaID", GKalaID);
            cmd.Parameters.AddWithValue("@GInvId", GInvId);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static object SelectByGKalaIDTop(Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_KalaStandardPriceSelectByGKalaIDTop";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GKalaID", gKalaID);

            // Returns the first column of the procedure's first row as a raw object. It is null
            // when no row comes back and DBNull.Value when that column is NULL, so callers must
            // test for both before converting.
            var lastPrice = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lastPrice;
        }
    }
}
