/*
 * Reads and writes links between a master item and its similar items in tblSimilarKala, using two
 * key schemes side by side: int keys (MasterKalaID, KalaID) and Guid keys (GMasterKalaID,
 * GKalaID). Insert, SelectAll and Delete call stored procedures. The by-master deletes and selects
 * run inline parameterised SQL, and those selects join tblKala so each row also carries the item's
 * number, name, unit and dimensions. The two mappers split along the key schemes, so each select
 * must return exactly the columns its mapper reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Holds only static methods, and the private constructor prevents instances; the connection,
    /// transaction and database name are supplied on every call.
    /// </summary>
    public sealed class SimilarKalaDAL : BaseData
    {
        private SimilarKalaDAL()
        {
        }

        /// <summary>
        /// Maps rows from the Guid-keyed query in SelectByGMasterKalaID. It reads SimilarID and the
        /// three Guid columns with DBNull checks and never touches MasterKalaID or KalaID, which
        /// that query does not return.
        /// </summary>
        private static SimilarKalaModel ConvertDataRowToObject2(IDataReader iDataReader)
        {
            SimilarKalaModel similarKalaModel = new SimilarKalaModel();
            if (iDataReader["SimilarID"] != DBNull.Value)
                similarKalaModel.SimilarID = int.Parse(iDataReader["SimilarID"].ToString());
            if (iDataReader["GSimilarID"] != DBNull.Value)
                similarKalaModel.GSimilarID = new Guid(iDataReader["GSimilarID"].ToString());
            if (iDataReader["GMasterKalaID"] != DBNull.Value)
                similarKalaModel.GMasterKalaID = new Guid(iDataReader["GMasterKalaID"].ToString());
            if (iDataReader["GKalaID"] != DBNull.Value)
                similarKalaModel.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            // The joined queries select vahed1 in lower case; the indexer still finds it because
            // SqlDataReader falls back to a case-insensitive name lookup.
            similarKalaModel.Vahed1 = iDataReader["Vahed1"].ToString();
            similarKalaModel.KalaStatus = iDataReader["KalaStatus"].ToString();
            // Weight, Length and Width stay strings, while HEIGHT alone is parsed to an int and
            // keeps its default when NULL.
            similarKalaModel.Weight = iDataReader["Weight"].ToString();
            if (iDataReader["HEIGHT"] != DBNull.Value)
                similarKalaModel.HEIGHT = int.Parse(iDataReader["HEIGHT"].ToString());
            similarKalaModel.Length = iDataReader["Length"].ToString();
            similarKalaModel.Width = iDataReader["Width"].ToString();
            similarKalaModel.KalaNo = iDataReader["KalaNo"].ToString();
            similarKalaModel.KalaName = iDataReader["KalaName"].ToString();
            return similarKalaModel;
        }

        /// <summary>
        /// Maps int-keyed rows from SelectAll and SelectAllByMasterKalaID. SimilarID, MasterKalaID
        /// and KalaID are parsed without DBNull checks, so a NULL in any of them becomes an empty
        /// string and int.Parse throws FormatException. The Guid properties are left unset.
        /// </summary>
        private static SimilarKalaModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            SimilarKalaModel similarKalaModel = new SimilarKalaModel();
            similarKalaModel.SimilarID = int.Parse(iDataReader["SimilarID"].ToString());
            similarKalaModel.MasterKalaID = int.Parse(iDataReader["MasterKalaID"].ToString());
            similarKalaModel.KalaID = int.Parse(iDataReader["KalaID"].ToString());
            similarKalaModel.Vahed1 = iDataReader["Vahed1"].ToString();
            similarKalaModel.KalaStatus = iDataReader["KalaStatus"].ToString();
            similarKalaModel.Weight = iDataReader["Weight"].ToString();
            if (iDataReader["HEIGHT"] != DBNull.Value)
                similarKalaModel.HEIGHT = int.Parse(iDataReader["HEIGHT"].ToString());
            similarKalaModel.Length = iDataReader["Length"].ToString();
            similarKalaModel.Width = iDataReader["Width"].ToString();
            similarKalaModel.KalaNo = iDataReader["KalaNo"].ToString();
            similarKalaModel.KalaName = iDataReader["KalaName"].ToString();
            return similarKalaModel;
        }

        /// <summary>
        /// Links gkalaID to gMasterKalaID for gCompanyID. The Guids are bound as given, without the
        /// Guid.Empty-to-NULL mapping that ShippingToMCDetailDAL applies.
        /// </summary>
        public static int Insert(Guid gMasterKalaID, Guid gkalaID, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlComm.CommandText = "usp_tblSimilarKalaInsert";
            sqlComm.CommandType = CommandType.StoredProcedure;
            SqlParameter sqlParam = new SqlParameter("@GMasterKalaID", gMasterKalaID);
            sqlComm.Parameters.Add(sqlParam);

            SqlParameter sqlParam1 = new SqlParameter("@GKalaID", gkalaID);
            sqlComm.Parameters.Add(sqlParam1);

            SqlParameter sqlParam2 = new SqlParameter("@GCompanyID", gCompanyID);
            sqlComm.Parameters.Add(sqlParam2);
            // The procedure's first returned value becomes the id. Convert.ToInt32 turns a missing
            // row (null) into 0 but throws InvalidCastException on DBNull.
            int id = Convert.ToInt32(sqlComm.ExecuteScalar());
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            return id;
        }

        public static List<SimilarKalaModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlComm.CommandText = "usp_tblSimilarKalaSelectAll";
            sqlComm.CommandType = CommandType.StoredProcedure;

            List<SimilarKalaModel> similarKalas = new List<SimilarKalaModel>();
            IDataReader iDataReader = sqlComm.ExecuteReader();
            while (iDataReader.Read())
            {
                similarKalas.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            return similarKalas;
        }

        public static void Delete(int similarID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlComm.CommandText = "usp_tblSimilarKalaDelete";
            sqlComm.CommandType = CommandType.StoredProcedure;

            SqlParameter sqlParamIndexError = new SqlParameter("@SimilarID", similarID);
            sqlComm.Parameters.Add(sqlParamIndexError);

            sqlComm.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
        }

        /// <summary>
        /// This is an inline statement with no CommandType assignment, so it runs with whatever
        /// type ConfigureCommand left. It removes every link for the master, and matching zero rows
        /// is not an error.
        /// </summary>
        public static void DeletebyMasterKalaID(int MasterKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlComm.CommandText = "DELETE tblSimilarKala WHERE MasterKalaID=@MasterKalaID";

            SqlParameter sqlParamIndexError = new SqlParameter("@MasterKalaID", MasterKalaID);
            sqlComm.Parameters.Add(sqlParamIndexError);

            sqlComm.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
        }
        //به همراه جدول کالا******************

        public static List<SimilarKalaModel> SelectAllByMasterKalaID(int MasterKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The INNER JOIN on KalaID drops any link whose item has no tblKala row, so the result
            // can be shorter than the stored links. The selected names must match what
            // ConvertDataRowToObject reads.
            sqlComm.CommandText = "SELECT     dbo.tblSimilarKala.SimilarID, dbo.tblSimilarKala.MasterKalaID, dbo.tblSimilarKala.KalaID, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, " +
                                                  "dbo.tblKala.vahed1, dbo.tblKala.Length, dbo.tblKala.Width, dbo.tblKala.Weight, dbo.tblKala.HEIGHT, dbo.tblKala.KalaStatus\r\n" +
                                                   "FROM         dbo.tblSimilarKala INNER JOIN\r\n                                              dbo.tblKala ON dbo.tblSimilarKala.KalaID = dbo.tblKala.KalaID\r\n" +
                                                   "WHERE     (dbo.tblSimilarKala.MasterKalaID = @MasterKalaID)";
            SqlParameter sqlParamIndexError = new SqlParameter("@MasterKalaID", MasterKalaID);
            sqlComm.Parameters.Add(sqlParamIndexError);

            List<SimilarKalaModel> similarKalas = new List<SimilarKalaModel>();
            IDataReader iDataReader = sqlComm.ExecuteReader();
            while (iDataReader.Read())
            {
                similarKalas.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            return similarKalas;
        }

        //************Guid***********
        public static void DeletebyMasterGKalaID(Guid GKalaId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The GKalaId argument is compared with GMasterKalaID, so this removes the links whose
            // master is that item, not the links where it is the similar item.
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlComm.CommandText = "DELETE tblSimilarKala WHERE GMasterKalaID = @GMasterKalaID";

            SqlParameter sqlParamIndexError = new SqlParameter("@GMasterKalaID", GKalaId);
            sqlComm.Parameters.Add(sqlParamIndexError);

            sqlComm.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
        }

        public static List<SimilarKalaModel> SelectByGMasterKalaID(Guid gMasterKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Uses the same join as SelectAllByMasterKalaID but on the Guid columns. It returns
            // GSimilarID, GMasterKalaID and GKalaID instead of the int keys, which is why rows go
            // through ConvertDataRowToObject2.
            sqlComm.CommandText = "SELECT dbo.tblSimilarKala.SimilarID, dbo.tblSimilarKala.GSimilarID, dbo.tblSimilarKala.GMasterKalaID, dbo.tblSimilarKala.GKalaID, " +
                                    "dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.vahed1, dbo.tblKala.Length, dbo.tblKala.Width, dbo.tblKala.Weight, dbo.tblKala.HEIGHT, dbo.tblKala.KalaStatus\r\n" +
                                    "FROM         dbo.tblSimilarKala INNER JOIN dbo.tblKala ON dbo.tblSimilarKala.GKalaID = dbo.tblKala.GKalaID\r\n" +
                                    "WHERE     (dbo.tblSimilarKala.GMasterKalaID = @GMasterKalaID)";
            SqlParameter sqlParamIndexError = new SqlParameter("@GMasterKalaID", gMasterKalaID);
            sqlComm.Parameters.Add(sqlParamIndexError);

            List<SimilarKalaModel> similarKalas = new List<SimilarKalaModel>();
            IDataReader iDataReader = sqlComm.ExecuteReader();
            while (iDataReader.Read())
            {
                similarKalas.Add(ConvertDataRowToObject2(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            return similarKalas;
        }
    }
}
