/*
 * Stores and reads KalaDetail rows, each holding six text fields for one GKalaId. Like the other
 * data classes, each method gets a command from ConfigureCommand, runs its SQL and passes the
 * connection and transaction to CloseConnection. Insert lets the database create KalaDetailId.
 * InsertUpdate keeps the caller's KalaDetailId and inserts or updates by it, which matches rows
 * returned with their ids by SelectByPartition. SelectByPartition pages through details of Kala
 * listed in SyncLastUpdate since a given date. Deletion works either by one GKalaId or by a
 * comma-separated list of them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;
using Inventory.Entity;

namespace Inventory.Data
{
    public sealed class KalaDetailDAL
    {
        /// <summary>
        /// Guid columns are set only when not DBNull. Text columns use ToString, so DBNull becomes
        /// an empty string. Extra columns such as SelectByPartition's RowNumer are ignored.
        /// </summary>
        static KalaDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            KalaDetailModel obj = new KalaDetailModel();

            if (iDataReader["KalaDetailId"] != DBNull.Value)
                obj.KalaDetailId = new Guid(iDataReader["KalaDetailId"].ToString());
            if (iDataReader["GKalaId"] != DBNull.Value)
                obj.GKalaId = new Guid(iDataReader["GKalaId"].ToString());
            obj.KalaDetail1 = iDataReader["KalaDetail1"].ToString();
            obj.KalaDetail2 = iDataReader["KalaDetail2"].ToString();
            obj.KalaDetail3 = iDataReader["KalaDetail3"].ToString();
            obj.KalaDetail4 = iDataReader["KalaDetail4"].ToString();
            obj.KalaDetail5 = iDataReader["KalaDetail5"].ToString();
            obj.KalaDetail6 = iDataReader["KalaDetail6"].ToString();

            return obj;
        }

        /// <summary>
        /// KalaDetailId is generated by NEWID() in the statement, so the model's KalaDetailId is
        /// ignored and the new id is not returned.
        /// </summary>
        public static void Insert(KalaDetailModel KalaDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = @"INSERT INTO KalaDetail (KalaDetailId, GKalaId, KalaDetail1, KalaDetail2, KalaDetail3, KalaDetail4, KalaDetail5, KalaDetail6) 
    VALUES (NEWID(), @GKalaId, @KalaDetail1, @KalaDetail2, @KalaDetail3, @KalaDetail4, @KalaDetail5, @KalaDetail6)";

            sqlCmd.Parameters.AddWithValue("@GKalaId", KalaDetail.GKalaId);
            sqlCmd.Parameters.AddWithValue("@KalaDetail1", KalaDetail.KalaDetail1);
            sqlCmd.Parameters.AddWithValue("@KalaDetail2", KalaDetail.KalaDetail2);
            sqlCmd.Parameters.AddWithValue("@KalaDetail3", KalaDetail.KalaDetail3);
            sqlCmd.Parameters.AddWithValue("@KalaDetail4", KalaDetail.KalaDetail4);
            sqlCmd.Parameters.AddWithValue("@KalaDetail5", KalaDetail.KalaDetail5);
            sqlCmd.Parameters.AddWithValue("@KalaDetail6", KalaDetail.KalaDetail6);
            sqlCmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes all detail rows of one GKalaId; zero matches is not an error.
        /// </summary>
        public static void DeleteByGKalaId(Guid GKalaId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"DELETE FROM KalaDetail WHERE GKalaId = @GKalaId";

            sqlCmd.Parameters.AddWithValue("@GKalaId", GKalaId);
            sqlCmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Relies on SELECT * returning every column that ConvertDataRowToObject reads by name. It
        /// returns an empty list when the Kala has no details.
        /// </summary>
        public static List<KalaDetailModel> SelectByGKalaId(Guid GKalaId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT * FROM KalaDetail WHERE GKalaId = @GKalaId";

            sqlCmd.Parameters.AddWithValue("@GKalaId", GKalaId);

            IDataReader iDataReader = sqlCmd.ExecuteReader();

            List<KalaDetailModel> lstKalaDetail = new List<KalaDetailModel>();
            while (iDataReader.Read())
                lstKalaDetail.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            

            return lstKalaDetail;
        }

        /// <summary>
        /// Returns zero-based page i of at most 100 rows, numbered by KalaDetailId. For example, i
        /// = 0 covers rows 1 to 100 and i = 2 covers rows 201 to 300. A page past the end yields an
        /// empty list. Rows inserted or removed between calls shift later pages, because numbering
        /// is recomputed on each call.
        /// </summary>
        public static List<KalaDetailModel> SelectByPartition(int i, string LastUpdatedDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT * FROM (
	SELECT  ROW_NUMBER() OVER (ORDER BY KalaDetailId) AS RowNumer, KalaDetail.*
	FROM   dbo.KalaDetail
	WHERE GKalaID IN (SELECT GOperId FROM SyncLastUpdate WHERE LastUpdatedDate >= @LastUpdatedDate)) AS KKala
WHERE RowNumer BETWEEN @FromCode AND @ToCode";

            // The bounds are inclusive, matching BETWEEN: (i * 100 + 1) to ((i + 1) * 100).
            sqlCmd.Parameters.AddWithValue("@FromCode", i * 100 + 1);
            sqlCmd.Parameters.AddWithValue("@ToCode", (i + 1) * 100);
            sqlCmd.Parameters.AddWithValue("@LastUpdatedDate", LastUpdatedDate);

            IDataReader iDataReader = sqlCmd.ExecuteReader();
            List<KalaDetailModel> lstKalaDetail = new List<KalaDetailModel>();

            while (iDataReader.Read())
            {
                lstKalaDetail.Add(ConvertDataRowToObject(iDataReader));
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            
            return lstKalaDetail;
        }

        /// <summary>
        /// Applies each model as an upsert keyed on KalaDetailId. Existing rows get their six text
        /// fields updated, but GKalaId keeps its stored value. An empty list runs no statement but
        /// still closes the connection.
        /// </summary>
        public static void InsertUpdate(List<KalaDetailModel> LstKalaDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM KalaDetail WHERE KalaDetailId = @KalaDetailId)
    INSERT INTO KalaDetail (KalaDetailId, GKalaId, KalaDetail1, KalaDetail2, KalaDetail3, KalaDetail4, KalaDetail5, KalaDetail6) 
        VALUES (@KalaDetailId, @GKalaId, @KalaDetail1, @KalaDetail2, @KalaDetail3, @KalaDetail4, @KalaDetail5, @KalaDetail6)
ELSE 
    UPDATE KalaDetail SET KalaDetail1 = @KalaDetail1, KalaDetail2 = @KalaDetail2, KalaDetail3 = @KalaDetail3, KalaDetail4 = @KalaDetail4, KalaDetail5 = @KalaDetail5, KalaDetail6 = @KalaDetail6
    WHERE KalaDetailId = @KalaDetailId";

            foreach (KalaDetailModel KalaDetail in LstKalaDetail)
            {
                // The single command is reused for every model. Clearing stops the same parameter
                // names from piling up across iterations.
                sqlCmd.Parameters.Clear();

                sqlCmd.Parameters.AddWithValue("@KalaDetailId", KalaDetail.KalaDetailId);
                sqlCmd.Parameters.AddWithValue("@GKalaId", KalaDetail.GKalaId);
                sqlCmd.Parameters.AddWithValue("@KalaDetail1", KalaDetail.KalaDetail1);
                sqlCmd.Parameters.AddWithValue("@KalaDetail2", KalaDetail.KalaDetail2);
                sqlCmd.Parameters.AddWithValue("@KalaDetail3", KalaDetail.KalaDetail3);
                sqlCmd.Parameters.AddWithValue("@KalaDetail4", KalaDetail.KalaDetail4);
                sqlCmd.Parameters.AddWithValue("@KalaDetail5", KalaDetail.KalaDetail5);
                sqlCmd.Parameters.AddWithValue("@KalaDetail6", KalaDetail.KalaDetail6);
                sqlCmd.ExecuteNonQuery();
            }

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Accepts a comma-separated list of Guids. Each piece is trimmed of spaces and then of
        /// single quotes, so "'a', 'b'" and "a,b" are read alike. Pieces that do not parse are
        /// skipped, and a null string counts as empty.
        /// </summary>
        public static void DeleteByKalaIds(string KalaIds, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            List<string> paramNames = new List<string>();
            foreach (string part in (KalaIds ?? "").Split(','))
            {
                Guid kalaId;
                if (!Guid.TryParse(part.Trim().Trim('\''), out kalaId))
                    continue;
                // Names are numbered by how many ids have been kept so far, so skipped pieces
                // leave no gaps. For example, "x, junk, y" with x and y valid yields @KalaId0 and
                // @KalaId1.
                string paramName = "@KalaId" + paramNames.Count;
                sqlCmd.Parameters.AddWithValue(paramName, kalaId);
                paramNames.Add(paramName);
            }

            sqlCmd.CommandText = @"DELETE FROM KalaDetail WHERE GKalaId IN (" + string.Join(", ", paramNames) + @")";

            // With no valid ids the text would end in an empty "IN ()", which is invalid SQL, so
            // the delete runs only when at least one id was bound. The connection is still closed
            // either way.
            if (paramNames.Count > 0)
                sqlCmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }
    }
}
