/*
 * Reads and writes product defect reports in SQL Server: each report is a master row in
 * KalaDefectsMaster with detail rows in KalaDefectsDetail, and reads go through the views
 * View_KalaDefectsMaster and View_KalaDefectsDetail. Every public method builds its command with
 * DorsanexConnectionManager.ConfigureCommand from the optional connection, transaction and
 * database name, then hands the connection back through CloseConnection together with the same
 * transaction. Insert writes the master row first and then one detail row per item, passing its
 * own connection and transaction arguments on to InsertDetail. The select methods stream reader
 * rows through the two private mappers, which turn view columns into models.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;
using DORSANEX.CommonLibrary;

namespace Inventory.Data
{
    /// <summary>
    /// KalaDefectsMaster Data Access Layer.
    /// </summary>
    public sealed class KalaDefectsMasterDAL
    {

        /// <summary>
        /// Maps the current row of a View_KalaDefectsMaster reader to a master model. Every column
        /// named here must be present in the result, or the reader's indexer throws. A DBNull
        /// column turns into an empty string through ToString before any conversion is applied.
        /// </summary>
        private static KalaDefectsMasterModel ConvertDataRowToObject(IDataReader dr)
        {
            var model = new KalaDefectsMasterModel();

            model.GKalaDefectsMasterID = dr["GKalaDefectsMasterID"].ToString().ToGuid();
            model.Date = dr["Date"].ToString().ToDate();
            model.Description = dr["Description"].ToString();
            model.FilePath = dr["FilePath"].ToString();
            model.FactorNo = dr["FactorNo"].ToString();

            model.CustNo = dr["CustNo"].ToString();
            model.CustTitle = dr["CustTitle"].ToString();
            model.CustName = dr["CustName"].ToString();
            model.GCustomerID = dr["GCustomerID"].ToString().ToGuid();

            model.ShipmentCode = dr["ShipmentCode"].ToString();
            // ShipmentDate is kept as the raw string text, while Date is converted with ToDate.
            model.ShipmentDate = dr["ShipmentDate"].ToString();
            model.ShipmentTitle = dr["ShipmentTitle"].ToString();
            model.ShipmentTypeId = dr["ShipmentTypeId"].ToString().ToInt();

            return model;
        }

        /// <summary>
        /// Maps the current row of a View_KalaDefectsDetail reader to a detail model, including the
        /// item and default-defect title and group columns that the view supplies.
        /// </summary>
        private static KalaDefectsDetailModel ConvertDataRowToObjectDetail(IDataReader dr)
        {
            var model = new KalaDefectsDetailModel();

            model.GKalaDefectsMasterID = dr["GKalaDefectsMasterID"].ToString().ToGuid();
            model.GKalaDefectsDetailID = dr["GKalaDefectsDetailID"].ToString().ToGuid();
            model.GKalaID = dr["GKalaID"].ToString().ToGuid();
            model.GDefaultKalaDefectsID = dr["GDefaultKalaDefectsID"].ToString().ToGuid();
            model.DetailDescription = dr["DetailDescription"].ToString();
            model.KalaName = dr["KalaName"].ToString();
            model.KalaNo = dr["KalaNo"].ToString();
            model.DefaultKalaDefectsTitle = dr["DefaultKalaDefectsTitle"].ToString();
            model.DefaultKalaDefectsGroupCode = dr["DefaultKalaDefectsGroupCode"].ToString();
            model.DefaultKalaDefectsGroupName = dr["DefaultKalaDefectsGroupName"].ToString();

            return model;
        }

        /// <summary>
        /// Inserts one detail row under an existing master and returns its new key. The SQL batch
        /// creates the key with newid() and selects it back, so the caller never supplies
        /// GKalaDefectsDetailID.
        /// </summary>
        private static Guid InsertDetail(KalaDefectsDetailModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"declare @GKalaDefectsDetailID uniqueidentifier = newid()
INSERT INTO [dbo].[KalaDefectsDetail]
           ([GKalaDefectsDetailID]
           ,[GKalaDefectsMasterID]
           ,[GKalaID]
           ,[DetailDescription]
           ,[GDefaultKalaDefectsID])
     VALUES
           (@GKalaDefectsDetailID
           ,@GKalaDefectsMasterID
           ,@GKalaID
           ,@DetailDescription
           ,@GDefaultKalaDefectsID)

		      Select @GKalaDefectsDetailID as ID";

            cmd.Parameters.AddWithValue("@GKalaDefectsMasterID", model.GKalaDefectsMasterID);
            cmd.Parameters.AddWithValue("@GKalaID", model.GKalaID);
            cmd.Parameters.AddWithValue("@GDefaultKalaDefectsID", model.GDefaultKalaDefectsID);
            // A null description is sent as DBNull.Value, because AddWithValue does not accept a
            // plain null as a parameter value.
            cmd.Parameters.AddWithValue("@DetailDescription", (object)model.DetailDescription ?? DBNull.Value);

            // new Guid() is Guid.Empty, and it is the value returned when ExecuteScalar yields no
            // row.
            Guid res = new Guid();
            var result = cmd.ExecuteScalar();
            if (result != null)
            {
                res = new Guid(result.ToString());
            }
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return res;
        }

        /// <summary>
        /// Inserts a master report, then its details, and returns the new master key, or Guid.Empty
        /// when no key comes back. The server generates the key and the final SELECT returns it to
        /// ExecuteScalar.
        /// </summary>
        public static Guid Insert(KalaDefectsMasterModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"declare @GKalaDefectsMasterID uniqueidentifier = newid()

INSERT INTO [dbo].[KalaDefectsMaster]
           ([GKalaDefectsMasterID]
           ,[GCustomerID]
           ,[Date]
           ,[FactorNo]
           ,[Description]
           ,[FilePath]
           ,[ShipmentCode]
           ,[ShipmentTypeId]
           ,[ShipmentDate]
           ,[Status]

)
     VALUES
           (@GKalaDefectsMasterID
           ,@GCustomerID
           ,@Date
           ,@FactorNo
           ,@Description
           ,@FilePath
           ,@ShipmentCode
           ,@ShipmentTypeId
           ,@ShipmentDate
           ,@Status
        )

		   Select @GKalaDefectsMasterID as ID";

            cmd.Parameters.AddWithValue("@GCustomerID", model.GCustomerID);
            cmd.Parameters.AddWithValue("@Date", model.Date);
            // FactorNo, ShipmentTypeId, ShipmentDate and Status are passed as they are, without
            // the DBNull fallback used for the nullable text fields.
            cmd.Parameters.AddWithValue("@FactorNo", model.FactorNo);
            cmd.Parameters.AddWithValue("@Description", (object)model.Description ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@FilePath", (object)model.FilePath ?? DBNull.Value);

            cmd.Parameters.AddWithValue("@ShipmentCode", (object)model.ShipmentCode ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@ShipmentTypeId", model.ShipmentTypeId);
            cmd.Parameters.AddWithValue("@ShipmentDate", model.ShipmentDate);
            cmd.Parameters.AddWithValue("@Status", model.Status);
        
            Guid res = new Guid();
            var result = cmd.ExecuteScalar();
            if (result != null)
            {
                // The scalar is parsed from its string form, and new Guid throws FormatException
                // if that text is not a valid GUID.
                res = new Guid(result.ToString());
            }
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            // Details are written only after a master key exists. Each item in
            // kalaDefectsDetailModels gets that key assigned, which changes the caller's objects,
            // and the list must not be null at this point or the foreach throws.
            if (res != Guid.Empty)
            {
                foreach (var item in model.kalaDefectsDetailModels)
                {
                    item.GKalaDefectsMasterID = res;
                    InsertDetail(item, sqlcon, sqlTran, DatabaseName);
                }
            }
            return res;
        }

        /// <summary>
        /// Returns every detail row of one master, in the order the view yields them, or an empty
        /// list when none match.
        /// </summary>
        public static List<KalaDefectsDetailModel> SelectDetailByMasterID(Guid GKalaDefectsMasterID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"select * from View_KalaDefectsDetail WHERE GKalaDefectsMasterID = @GKalaDefectsMasterID";

            sqlCmd.Parameters.AddWithValue("@GKalaDefectsMasterID", GKalaDefectsMasterID);

            var iDataReader = sqlCmd.ExecuteReader();

            var KalaDefectsDetailModelList = new List<KalaDefectsDetailModel>();
            while (iDataReader.Read())
                KalaDefectsDetailModelList.Add(ConvertDataRowToObjectDetail(iDataReader));
            // The reader is closed before CloseConnection is called, so the connection is no
            // longer busy with an open reader when it is handed back.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            return KalaDefectsDetailModelList;
        }
        /// <summary>
        /// Returns all master reports for one customer, as an empty list when there are none.
        /// </summary>
        public static List<KalaDefectsMasterModel> SelectByGCustomerID(Guid GCustomerID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT * from View_KalaDefectsMaster WHERE GCustomerID = @GCustomerID";

            sqlCmd.Parameters.AddWithValue("@GCustomerID", GCustomerID);

            var iDataReader = sqlCmd.ExecuteReader();

            var KalaDefectsMasterModelList = new List<KalaDefectsMasterModel>();
            while (iDataReader.Read())
                KalaDefectsMasterModelList.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            return KalaDefectsMasterModelList;
        }

        /// <summary>
        /// Searches master reports by substring. A null or empty filter is skipped, so calling it
        /// with all three empty returns every row of the view.
        /// </summary>
        public static List<KalaDefectsMasterModel> SelectAll(string mobile,string custName,string factorNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Starting with "Where 1 = 1" lets each optional filter be appended as " And (...)"
            // without tracking whether it is the first condition. For example, custName "ab" and
            // factorNo "7" produce two And clauses with @CustName and @FactorNo, which match names
            // containing "ab" and factor numbers containing "7".
            sqlCmd.CommandText = @"select * from View_KalaDefectsMaster Where 1 = 1 ";
            if (custName != null && custName.Length > 0)
            {
                // The N prefix makes the wildcard literals Unicode for the name search. The user's
                // text is still bound as a parameter and never spliced into the SQL.
                sqlCmd.CommandText += " And (CustName Like N'%' + @CustName + N'%') ";
                sqlCmd.Parameters.AddWithValue("@CustName", custName);
            }
            if (mobile != null && mobile.Length > 0)
            {
                // Mobile is filtered on the view's Mobile column, but that column is not copied
                // into the returned model by ConvertDataRowToObject.
                sqlCmd.CommandText += " And (Mobile Like '%' + @Mobile + '%') ";
                sqlCmd.Parameters.AddWithValue("@Mobile", mobile);
            }
            if (factorNo != null && factorNo.Length > 0)
            {
                sqlCmd.CommandText += " And (FactorNo Like '%' + @FactorNo + '%') ";
                sqlCmd.Parameters.AddWithValue("@FactorNo", factorNo);
            }

            var iDataReader = sqlCmd.ExecuteReader();

            var KalaDefectsMasterModelList = new List<KalaDefectsMasterModel>();
            while (iDataReader.Read())
                KalaDefectsMasterModelList.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            return KalaDefectsMasterModelList;
        }

        /// <summary>
        /// Returns the master report with the given key, or null when no row matches. If the view
        /// returned several rows, only the first would be mapped.
        /// </summary>
        public static KalaDefectsMasterModel Select(Guid gKalaDefectsMasterID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"select * from View_KalaDefectsMaster WHERE GKalaDefectsMasterID = @GKalaDefectsMasterID";

            sqlCmd.Parameters.AddWithValue("@GKalaDefectsMasterID", gKalaDefectsMasterID);

            var iDataReader = sqlCmd.ExecuteReader();
            KalaDefectsMasterModel KalaDefectsMaster = null;
            if (iDataReader.Read())
                KalaDefectsMaster = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            return KalaDefectsMaster;
        }
    }
}
