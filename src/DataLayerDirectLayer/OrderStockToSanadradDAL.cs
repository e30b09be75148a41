/*
 * Reads and writes the rows that link an order-stock record (GOrderStockID) to a Sanad and a
 * Sanadrad record. It uses stored procedures plus a few inline SQL batches. Every public method
 * takes an optional connection, transaction and database name, gets its command from
 * ConfigureCommand, runs it, then hands the command's connection and the transaction to
 * CloseConnection. Result rows go through ConvertDataRowToObject, so any query read that way must
 * return the four Guid columns it reads. SelectDistinctSanad and DeleteAll turn a list of models
 * into an IN list; DeleteAll removes the Sanad and Sanadrad rows for those models along with their
 * link rows.
 */
using Inventory.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Inventory.Data
{
    public sealed class OrderStockToSanadradDAL
    {
        /// <summary>
        /// The private constructor blocks instantiation, so the type is reached only through its
        /// static methods.
        /// </summary>
        private OrderStockToSanadradDAL()
        {
        }
        /// <summary>
        /// Maps the current reader row to a model. The columns GOrderStockToSanadradID,
        /// GOrderStockID, GSanadID and GSanadradID must all exist in the result set, even if NULL,
        /// or the indexer throws. A NULL column leaves its property at Guid.Empty. GCompanyID is
        /// never read, so models built here carry Guid.Empty for it.
        /// </summary>
        private static OrderStockToSanadradModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var osts = new OrderStockToSanadradModel();
            if (iDataReader["GOrderStockToSanadradID"] != DBNull.Value)
                osts.GOrderStockToSanadradID = new Guid(iDataReader["GOrderStockToSanadradID"].ToString());
            if (iDataReader["GOrderStockID"] != DBNull.Value)
                osts.GOrderStockID = new Guid(iDataReader["GOrderStockID"].ToString());
            if (iDataReader["GSanadID"] != DBNull.Value)
                osts.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
            if (iDataReader["GSanadradID"] != DBNull.Value)
                osts.GSanadradID = new Guid(iDataReader["GSanadradID"].ToString());

            return osts;
        }
        /// <summary>
        /// Inserts one link row and returns the Guid the procedure yields.
        /// </summary>
        public static Guid Insert(OrderStockToSanadradModel OrderStockToSanadrad, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_OrderStockToSanadradInsert";
            command.CommandType = CommandType.StoredProcedure;
            // Every Guid argument follows the same rule: Guid.Empty is sent as SQL NULL, and any
            // other value is sent as is.
            if (OrderStockToSanadrad.GCompanyID == default(Guid))
                command.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GCompanyID", OrderStockToSanadrad.GCompanyID);
            if (OrderStockToSanadrad.GOrderStockID == default(Guid))
                command.Parameters.AddWithValue("@GOrderStockID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GOrderStockID", OrderStockToSanadrad.GOrderStockID);
            if (OrderStockToSanadrad.GSanadID == default(Guid))
                command.Parameters.AddWithValue("@GSanadID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GSanadID", OrderStockToSanadrad.GSanadID);
            if (OrderStockToSanadrad.GSanadradID == default(Guid))
                command.Parameters.AddWithValue("@GSanadradID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GSanadradID", OrderStockToSanadrad.GSanadradID);
            // The scalar is turned into a string before parsing. If the procedure returns no row
            // or NULL, Convert.ToString gives an empty string and the Guid constructor throws a
            // FormatException.
            Guid result = new Guid(Convert.ToString(command.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return result;


        }
        /// <summary>
        /// Returns null when no row matches. This differs from SelectByGOrderStockID and
        /// SelectBySaleFactor, which return an empty model instead.
        /// </summary>
        public static OrderStockToSanadradModel Select(Guid gOrderStockToSanadradID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            OrderStockToSanadradModel OrderStockToSanadrad = null;
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_OrderStockToSanadradSelect";
            command.CommandType = CommandType.StoredProcedure;
            if (gOrderStockToSanadradID == default(Guid))
                command.Parameters.AddWithValue("@GOrderStockToSanadradID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GOrderStockToSanadradID", gOrderStockToSanadradID);

            IDataReader iDataReader = command.ExecuteReader();
            if (iDataReader.Read())
                OrderStockToSanadrad = ConvertDataRowToObject(iDataReader);
            // The reader is closed before CloseConnection so the connection is free when it is
            // handed back, which matters when a caller's connection is shared across calls.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return OrderStockToSanadrad;

        }
        /// <summary>
        /// Unlike the other lookups, the Guid is passed without the Empty-to-NULL mapping. When
        /// nothing matches, the caller gets a new model whose Guids are all Guid.Empty rather than
        /// null, so callers must test a field such as GOrderStockToSanadradID.
        /// </summary>
        public static OrderStockToSanadradModel SelectByGOrderStockID(Guid gOrderStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_OrderStockToSanadradSelectByGOrderStockID";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@GOrderStockID", gOrderStockID);

            var Result = new OrderStockToSanadradModel();
            IDataReader iDataReader = command.ExecuteReader();
            if (iDataReader.Read())
                Result = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return Result;

        }
        /// <summary>
        /// Returns the raw scalar, with no conversion: null when the procedure returns no rows,
        /// DBNull when the first column is NULL.
        /// </summary>
        public static object SelectByGOrderStockIDTop(Guid gOrderStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_OrderStockToSanadradSelectByGOrderStockIDTop";
            command.CommandType = CommandType.StoredProcedure;
            if (gOrderStockID == default(Guid))
                command.Parameters.AddWithValue("@GOrderStockID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GOrderStockID", gOrderStockID);
            object value = command.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return value;

        }
        /// <summary>
        /// Returns an empty list, not null, when there are no rows.
        /// </summary>
        public static List<OrderStockToSanadradModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_OrderStockToSanadradSelectAll";
            command.CommandType = CommandType.StoredProcedure;
            List<OrderStockToSanadradModel> OrderStockToSanadradCollection = new List<OrderStockToSanadradModel>();
            IDataReader iDataReader = command.ExecuteReader();
            while (iDataReader.Read())
                OrderStockToSanadradCollection.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return OrderStockToSanadradCollection;
        }
        /// <summary>
        /// Sends all five identifiers, each mapped from Guid.Empty to NULL, so a caller cannot
        /// leave a column out.
        /// </summary>
        public static void Update(Guid gCompanyID, Guid gOrderStockToSanadradID, Guid gOrderStockID, Guid gSanadID, Guid gSanadradID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_OrderStockToSanadradUpdate";
            command.CommandType = CommandType.StoredProcedure;
            if (gCompanyID == default(Guid))
                command.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gOrderStockToSanadradID == default(Guid))
                command.Parameters.AddWithValue("@GOrderStockToSanadradID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GOrderStockToSanadradID", gOrderStockToSanadradID);
            if (gOrderStockID == default(Guid))
                command.Parameters.AddWithValue("@GOrderStockID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GOrderStockID", gOrderStockID);
            if (gSanadID == default(Guid))
                command.Parameters.AddWithValue("@GSanadID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GSanadID", gSanadID);
            if (gSanadradID == default(Guid))
                command.Parameters.AddWithValue("@GSanadradID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GSanadradID", gSanadradID);
            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

        }
        /// <summary>
        /// A Guid.Empty key is sent as NULL; what the procedure then deletes is decided in the
        /// database.
        /// </summary>
        public static void Delete(Guid gOrderStockToSanadradID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_OrderStockToSanadradDelete";
            command.CommandType = CommandType.StoredProcedure;
            if (gOrderStockToSanadradID == default(Guid))
                command.Parameters.AddWithValue("@GOrderStockToSanadradID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GOrderStockToSanadradID", gOrderStockToSanadradID);
            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

        }
        public static void DeleteByGOrderStockID(Guid gOrderStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_OrderStockToSanadradDeleteByGOrderStockID";
            command.CommandType = CommandType.StoredProcedure;
            if (gOrderStockID == default(Guid))
                command.Parameters.AddWithValue("@GOrderStockID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GOrderStockID", gOrderStockID);
            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

        }

        /// <summary>
        /// Returns each distinct GSanadID linked to any of the given order stocks. The early return
        /// matters: with an empty list the string stays "", and Substring(1) on it would throw. A
        /// null list fails at Count.
        /// </summary>
        public static List<OrderStockToSanadradModel> SelectDistinctSanad(List<OrderStockToSanadradModel> LstOsts, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            if (LstOsts.Count == 0) return new List<OrderStockToSanadradModel>();
            string orderStockIdString = "";
            foreach (OrderStockToSanadradModel osts in LstOsts)
            {
                // Each pass appends a leading comma. For two models with ids a and b, the string
                // becomes ",'{a}','{b}'", and Substring(1) below trims it to "'{a}','{b}'". SQL
                // Server converts these braced strings to uniqueidentifier. Duplicate ids do not
                // change the result of IN.
                orderStockIdString += ",'{" + osts.GOrderStockID.ToString() + "}'";
            }
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The three other columns are selected as NULL only so ConvertDataRowToObject finds
            // them. The returned models therefore carry just GSanadID, with the other Guids left
            // at Guid.Empty.
            command.CommandText = @"SELECT DISTINCT GSanadID, NULL AS GOrderStockToSanadradID, NULL AS GOrderStockID, NULL AS GSanadradID
                    FROM         dbo.OrderStockToSanadrad
                    WHERE     GOrderStockID IN (" + orderStockIdString.Substring(1) + ")";
            var Result = new List<OrderStockToSanadradModel>();
            IDataReader iDataReader = command.ExecuteReader();
            while (iDataReader.Read())
                Result.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Deletes by the GSanadID of each model, not by its link id. It clears tblSanadrad, then
        /// tblSanad, then every OrderStockToSanadrad row for those Sanads, in one batch. When
        /// sqlTran is given, the three statements share that transaction. An empty list returns
        /// before any SQL is built.
        /// </summary>
        public static void DeleteAll(List<OrderStockToSanadradModel> LstOsts, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            if (LstOsts.Count == 0) return;
            string SanadIdString = "";
            foreach (OrderStockToSanadradModel osts in LstOsts)
            {
                SanadIdString += ",'{" + osts.GSanadID.ToString() + "}'";
            }
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"DELETE FROM dbo.tblSanadrad WHERE GSanadID IN (" + SanadIdString.Substring(1) + @")
                                DELETE FROM dbo.tblSanad WHERE GSanadID IN (" + SanadIdString.Substring(1) + @")
                                DELETE FROM dbo.OrderStockToSanadrad WHERE GSanadID IN (" + SanadIdString.Substring(1) + ")";
            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Takes no argument and sets FinalStatusCode to 6 on every tblOrderStock row that has at
        /// least one link row, not only on rows written in the current call. Running it twice
        /// leaves the same result.
        /// </summary>
        public static void UpdateOrderStockStatus(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"UPDATE tblOrderStock SET FinalStatusCode = 6 WHERE GOrderStockID IN (SELECT DISTINCT GOrderStockID FROM OrderStockToSanadrad)";
            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Calls usp_ConvertTajmieSanadByGuid for one Sanad. The Guid is sent as is, so Guid.Empty
        /// is not turned into NULL here.
        /// </summary>
        public static void TajmiSanad(Guid gSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_ConvertTajmieSanadByGuid";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@GSanadID", gSanadID);
            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Finds a link row for an order stock created from the given sale factor
        /// (CreateBySaleFactor = 1). Only the first row read is mapped, and no ORDER BY picks which
        /// one. When none match, it returns a model with all Guids empty.
        /// </summary>
        public static OrderStockToSanadradModel SelectBySaleFactor(Guid GSaleFactorMasterID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "SELECT * FROM OrderStockToSanadrad WHERE GOrderStockID IN (SELECT GOrderStockID FROM tblOrderStock WHERE CreateBySaleFactor = 1 AND GSaleFactorMasterId = @GSaleFactorMasterId)";
            command.Parameters.AddWithValue("@GSaleFactorMasterID", GSaleFactorMasterID);

            IDataReader iDataReader = command.ExecuteReader();
            OrderStockToSanadradModel Result = new OrderStockToSanadradModel();
            if (iDataReader.Read())
                Result = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return Result;
        }
    }
}
