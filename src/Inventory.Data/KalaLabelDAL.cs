/*
 * Stores and reads the links between Kala rows (GKalaId) and attribute detail values, kept in the
 * KalaLabel table, using inline SQL. Insert adds one link, DeleteByGKalaId removes all links of
 * one Kala row, and SelectByGKalaId reads them back joined to Attribute and AttributeDetail for
 * names, codes, values and the four description fields. SelectAll serves two listings through the
 * same mapping: labels limited by a user's Kala groups, or attribute details flagged FaniLabel.
 * Every method passes the connection and transaction to CloseConnection at the end, and the
 * reading methods close their reader first.
 */
using DORSANEX.CommonLibrary;
using Inventory.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Inventory.Data
{
    public sealed class KalaLabelDAL
    {
        /// <summary>
        /// Shared by every read in this class; the result set must contain each column named here,
        /// including GCompanyID, or the indexer throws. GUID columns are parsed only when they are
        /// not DBNull, so NULL GUIDs keep the default value, and DBNull text columns become empty
        /// strings.
        /// </summary>
        static KalaLabelModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            KalaLabelModel kalaLabel = new KalaLabelModel();
            if (iDataReader["GKalaLabelID"] != DBNull.Value) kalaLabel.GKalaLabelId = new Guid(iDataReader["GKalaLabelID"].ToString());
            if (iDataReader["GKalaID"] != DBNull.Value) kalaLabel.GKalaId = new Guid(iDataReader["GKalaID"].ToString());
            if (iDataReader["GAttributeID"] != DBNull.Value) kalaLabel.GAttributeId = new Guid(iDataReader["GAttributeID"].ToString());
            kalaLabel.AttributeName = iDataReader["AttributeName"].ToString();
            if (iDataReader["GAttributeDetailID"] != DBNull.Value) kalaLabel.GAttributeDetailId = new Guid(iDataReader["GAttributeDetailID"].ToString());
            kalaLabel.AttributeDetailCode = iDataReader["AttributeDetailCode"].ToString();
            kalaLabel.AttributeDetailValue = iDataReader["AttributeDetailValue"].ToString();
            kalaLabel.AttributeDetailDesc1 = iDataReader["AttributeDetailDesc1"].ToString();
            kalaLabel.AttributeDetailDesc2 = iDataReader["AttributeDetailDesc2"].ToString();
            kalaLabel.AttributeDetailDesc3 = iDataReader["AttributeDetailDesc3"].ToString();
            kalaLabel.AttributeDetailDesc4 = iDataReader["AttributeDetailDesc4"].ToString();
            if (iDataReader["GCompanyID"] != DBNull.Value) kalaLabel.GCompanyId = new Guid(iDataReader["GCompanyID"].ToString());
            return kalaLabel;
        }

        /// <summary>
        /// Adds one KalaLabel row from the four GUIDs on the model; GKalaLabelId is not among the
        /// inserted columns.
        /// </summary>
        public static void Insert(KalaLabelModel KalaLabel, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText =
                @"INSERT INTO [dbo].[KalaLabel] ([GCompanyId], [GKalaId], [GAttributeId], [GAttributeDetailId])
                VALUES (@GCompanyId, @GKalaId, @GAttributeId, @GAttributeDetailId)";
            cmd.Parameters.AddWithValue("@GCompanyId", KalaLabel.GCompanyId);
            cmd.Parameters.AddWithValue("@GKalaID", KalaLabel.GKalaId);
            cmd.Parameters.AddWithValue("@GAttributeID", KalaLabel.GAttributeId);
            cmd.Parameters.AddWithValue("@GAttributeDetailID", KalaLabel.GAttributeDetailId);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns all labels of one Kala row, or an empty list when there are none. The INNER
        /// JOINs drop any label whose attribute or attribute detail row does not exist.
        /// </summary>
        public static List<KalaLabelModel> SelectByGKalaId(Guid GKalaId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText =
            @"SELECT dbo.KalaLabel.GKalaLabelId, dbo.KalaLabel.GCompanyId, dbo.KalaLabel.GKalaId, dbo.KalaLabel.GAttributeId, 
                dbo.KalaLabel.GAttributeDetailId, dbo.Attribute.AttributeName, Atd.AttributeDetailCode, Atd.AttributeDetailValue,
	        Atd.AttributeDetailDesc1, Atd.AttributeDetailDesc2, Atd.AttributeDetailDesc3, Atd.AttributeDetailDesc4
            FROM dbo.KalaLabel INNER JOIN
                dbo.Attribute ON dbo.KalaLabel.GAttributeID = dbo.Attribute.GAttributeID INNER JOIN
                dbo.AttributeDetail AS Atd ON dbo.KalaLabel.GAttributeDetailID = Atd.GAttributeDetailID
            WHERE dbo.KalaLabel.GKalaId = @GKalaId";
            cmd.Parameters.AddWithValue("@GKalaId", GKalaId);

            var reader = cmd.ExecuteReader();
            List<KalaLabelModel> kalaLabels = new List<KalaLabelModel>();
            while (reader.Read())
                kalaLabels.Add(ConvertDataRowToObject(reader));
            reader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return kalaLabels;
        }

        /// <summary>
        /// Removes every label of the given Kala row in one statement; when no row matches, nothing
        /// is deleted and no error is raised.
        /// </summary>
        public static void DeleteByGKalaId(Guid GKalaId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "DELETE FROM KalaLabel WHERE GKalaId = @GKalaId";
            cmd.Parameters.AddWithValue("@GKalaId", GKalaId);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// With IsLabel true, returns labels of Kala rows that are in groups assigned to GuCode and
        /// whose attribute has Label set. Otherwise, returns one row for each detail of every
        /// attribute flagged FaniLabel, with no Kala or user filter.
        /// </summary>
        public static List<KalaLabelModel> SelectAll(Guid GuCode, bool IsLabel = false, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            if (IsLabel)
            {
                // The batch first copies the Kala group IDs granted to GuCode into the temporary
                // table #KGU, then joins tblKala to it so that only Kala rows in those groups
                // appear. @Label is sent as IsLabel, which is true in this branch.
                cmd.CommandText =
                    @"SELECT GKalaGroupId INTO #KGU FROM KalaGroupUser WHERE GuCode = @GuCode

SELECT GKalaLabelId, KalaNo, KalaName, FaniNo, IranCode, PeygiriNo, BarCode, KalaLabel.GCompanyId, KalaLabel.GKalaId, 
    KalaLabel.GAttributeId, KalaLabel.GAttributeDetailId, AttributeName, AttributeDetailCode, AttributeDetailValue,
	Atd.AttributeDetailDesc1, Atd.AttributeDetailDesc2, Atd.AttributeDetailDesc3, Atd.AttributeDetailDesc4
FROM  dbo.tblKala INNER JOIN #KGU ON tblKala.GGroupID = #KGU.GKalaGroupId INNER JOIN 
    dbo.KalaLabel ON dbo.tblKala.GKalaID = dbo.KalaLabel.GKalaId INNER JOIN
    dbo.Attribute ON dbo.KalaLabel.GAttributeID = dbo.Attribute.GAttributeID INNER JOIN
    dbo.AttributeDetail AS Atd ON dbo.KalaLabel.GAttributeDetailID = Atd.GAttributeDetailID
WHERE Attribute.[Label] = @Label";
                cmd.Parameters.AddWithValue("@GuCode", GuCode);
                cmd.Parameters.AddWithValue("@Label", IsLabel);
            }
            else
            {
                // Kala-specific columns are returned as empty strings, and GKalaLabelId, GKalaId
                // and GCompanyId as NULL, so both branches produce every column that the mapping
                // and the loop below read. The NULL GUIDs leave the model defaults in place.
                cmd.CommandText =
                    @"SELECT Label, FaniLabel, NULL AS GKalaLabelId, N'' AS KalaNo, N'' AS KalaName, N'' AS FaniNo, N'' AS IranCode, N'' AS PeygiriNo, N'' AS BarCode, 
	NULL AS GCompanyId, NULL AS GKalaId, Attribute.GAttributeId, GAttributeDetailId, AttributeName, AttributeDetailCode, 
	AttributeDetailValue, Atd.AttributeDetailDesc1, Atd.AttributeDetailDesc2, Atd.AttributeDetailDesc3, Atd.AttributeDetailDesc4
FROM  dbo.Attribute INNER JOIN dbo.AttributeDetail AS Atd ON Attribute.GAttributeID = Atd.GAttributeID
WHERE Attribute.FaniLabel = 1 ";
            }

            var reader = cmd.ExecuteReader();
            var kalaLabels = new List<KalaLabelModel>();
            while (reader.Read())
            {
                // The extra Kala fields are read here rather than in the shared mapping because
                // only SelectAll's queries return them; SelectByGKalaId's query has no such
                // columns.
                var kalaLabel = ConvertDataRowToObject(reader);
                kalaLabel.KalaNo = reader["KalaNo"].ToString();
                kalaLabel.KalaName = reader["KalaName"].ToString();
                kalaLabel.FaniNo = reader["FaniNo"].ToString();
                kalaLabel.IranCode = reader["IranCode"].ToString();
                kalaLabel.PeygiriNo = reader["PeygiriNo"].ToString();
                kalaLabel.BarCode = reader["BarCode"].ToString();
                kalaLabels.Add(kalaLabel);
            }
            reader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return kalaLabels;
        }
    }
}
