/*
 * Reads ledger line totals for one sub-detail from the voucher tables and turns each result row
 * into a CostProjectReportModel with its debit or credit balance. A single static method does the
 * work. It builds the command through DorsanexConnectionManager, reads every row, and substitutes
 * a zero-valued placeholder when nothing matched. It then closes the connection in a finally
 * block, so the connection is handed back even if reading throws.
 */
using System;
using System.Collections.Generic;
using DORSANEX.CommonLibrary;
using Inventory.Entity;
using System.Data.SqlClient;

namespace Inventory.Data
{
    public class CostProjectData:BaseData
    {
        /// <summary>
        /// Returns one model per grouped ledger row in which the given ID appears in any of the
        /// three sub-detail slots: GSubDetailID, GSubDetailID5 or GSubDetailID6. The list is never
        /// empty, because a blank row stands in when nothing matches.
        /// </summary>
        public static List<CostProjectReportModel> SelectProject(Guid GSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Only vouchers whose OperKind is neither 133 nor 134, and only accounts with AccKind
            // 70, are considered. GSanadradID and every descriptive column are in the GROUP BY, so
            // Debit and Credit are summed only across rows that agree on all of them. The HAVING
            // filter tests grouped columns, so it keeps the same rows a WHERE on the sub-detail
            // IDs would keep. The three sub-detail lookups are LEFT joins, so a line with an empty
            // slot still appears, with a null code and name for that slot.
            string query = @"SELECT SUM(dbo.tblSanadrad.Debit) AS Debit, SUM(dbo.tblSanadrad.Credit) AS Credit, dbo.tblSanadrad.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName, 
                                          dbo.tblSanadrad.CurrencyPrice, dbo.tblSanadrad.CurrencyRate, dbo.tblSanadrad.GCurrencyTypeID, dbo.tblSanadrad.Description, dbo.tblSanad.SanadNo, 
                                          dbo.tblSanadrad.GSanadID, dbo.tblSanadrad.GSanadradID, dbo.tblSubDetailGroup.SubDetailCode, tblSubDetailGroup_1.SubDetailCode AS SubDetailCode5, 
                                          tblSubDetailGroup_2.SubDetailCode AS SubDetailCode6, dbo.tblSanadrad.GSubDetailID, dbo.tblSanadrad.GSubDetailID5, dbo.tblSanadrad.GSubDetailID6, 
                                          dbo.tblSubDetailGroup.SubDetailName, tblSubDetailGroup_1.SubDetailName AS SubDetailName5, tblSubDetailGroup_2.SubDetailName AS SubDetailName6
                    FROM         dbo.tblSanad INNER JOIN
                                          dbo.tblSanadrad ON dbo.tblSanad.GSanadID = dbo.tblSanadrad.GSanadID INNER JOIN
                                          dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID LEFT OUTER JOIN
                                          dbo.tblSubDetailGroup ON dbo.tblSanadrad.GSubDetailID = dbo.tblSubDetailGroup.GSubDetailID LEFT OUTER JOIN
                                          dbo.tblSubDetailGroup AS tblSubDetailGroup_2 ON dbo.tblSanadrad.GSubDetailID6 = tblSubDetailGroup_2.GSubDetailID LEFT OUTER JOIN
                                          dbo.tblSubDetailGroup AS tblSubDetailGroup_1 ON dbo.tblSanadrad.GSubDetailID5 = tblSubDetailGroup_1.GSubDetailID
                    WHERE     (dbo.tblSanad.OperKind <> 133 AND dbo.tblSanad.OperKind <> 134) AND (dbo.tblCoding.AccKind = 70)
                    GROUP BY dbo.tblSanadrad.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName, dbo.tblSanadrad.CurrencyPrice, dbo.tblSanadrad.CurrencyRate, 
                                          dbo.tblSanadrad.GCurrencyTypeID, dbo.tblSanadrad.Description, dbo.tblSanad.SanadNo, dbo.tblSanadrad.GSanadID, dbo.tblSanadrad.GSanadradID, 
                                          dbo.tblSubDetailGroup.SubDetailCode, tblSubDetailGroup_1.SubDetailCode, tblSubDetailGroup_2.SubDetailCode, dbo.tblSanadrad.GSubDetailID, 
                                          dbo.tblSanadrad.GSubDetailID5, dbo.tblSanadrad.GSubDetailID6, dbo.tblSubDetailGroup.SubDetailName, tblSubDetailGroup_1.SubDetailName, 
                                          tblSubDetailGroup_2.SubDetailName
                    HAVING      (dbo.tblSanadrad.GSubDetailID = @GSubDetailID) OR (dbo.tblSanadrad.GSubDetailID5 = @GSubDetailID) OR (dbo.tblSanadrad.GSubDetailID6 = @GSubDetailID)";

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = query;
            
            // The single parameter feeds all three HAVING comparisons.
            cmd.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);

            var modellist = new List<CostProjectReportModel>();
            try
            {
            // The reader is disposed when the loop ends, before the finally block closes the
            // connection.
            using (var dr = cmd.ExecuteReader())
            while (dr.Read())
            {
                CostProjectReportModel model = new CostProjectReportModel();

                // Nullable columns are copied only when present; otherwise the model keeps its
                // default value. Text columns use ToString directly, and DBNull.ToString gives an
                // empty string.
                if (dr["GAccID"] != DBNull.Value)
                    model.GAccID = new Guid(dr["GAccID"].ToString());
                model.AccCode = dr["AccCode"].ToString();
                if (dr["Credit"] != DBNull.Value)
                    model.Credit = decimal.Parse(dr["Credit"].ToString());
                model.AccName = dr["AccName"].ToString();
                if (dr["CurrencyPrice"] != DBNull.Value)
                    model.CurrencyPrice = decimal.Parse(dr["CurrencyPrice"].ToString());
                if (dr["CurrencyRate"] != DBNull.Value)
                    model.CurrencyRate = decimal.Parse(dr["CurrencyRate"].ToString());
                if (dr["GCurrencyTypeID"] != DBNull.Value)
                    model.GCurrencyTypeID = new Guid(dr["GCurrencyTypeID"].ToString());
                if (dr["Debit"] != DBNull.Value)
                    model.Debit = decimal.Parse(dr["Debit"].ToString());
                model.Description = dr["Description"].ToString();
                model.SanadNo = dr["SanadNo"].ToString();
                if (dr["GSanadID"] != DBNull.Value)
                    model.GSanadID = new Guid(dr["GSanadID"].ToString());
                if (dr["GSanadradID"] != DBNull.Value)
                    model.GSanadradID = new Guid(dr["GSanadradID"].ToString());
                model.SubDetailCode = dr["SubDetailCode"].ToString();
                model.SubDetailCode5 = dr["SubDetailCode5"].ToString();
                model.SubDetailCode6 = dr["SubDetailCode6"].ToString();
                if (dr["GSubDetailID"] != DBNull.Value)
                    model.GSubDetailID = new Guid(dr["GSubDetailID"].ToString());
                if (dr["GSubDetailID5"] != DBNull.Value)
                    model.GSubDetailID5 = new Guid(dr["GSubDetailID5"].ToString());
                if (dr["GSubDetailID6"] != DBNull.Value)
                    model.GSubDetailID6 = new Guid(dr["GSubDetailID6"].ToString());
                model.SubDetailName = dr["SubDetailName"].ToString();
                model.SubDetailName5 = dr["SubDetailName5"].ToString();
                model.SubDetailName6 = dr["SubDetailName6"].ToString();
                // At most one side of the balance is non-zero. Debit 500 and Credit 200 give
                // DebitRemain 300 and CreditRemain 0. Equal totals leave both at 0.
                model.DebitRemain = model.Debit > model.Credit ? model.Debit - model.Credit : 0;
                model.CreditRemain = model.Credit > model.Debit ? model.Credit - model.Debit : 0;

                modellist.Add(model);
            }

            // With no matching rows, a single placeholder with empty strings, empty GUIDs and zero
            // amounts is added, so the returned list always holds at least one element.
            if (modellist.Count == 0)
            {
                CostProjectReportModel model = new CostProjectReportModel();

                model.GAccID = Guid.Empty;
                model.AccCode = string.Empty;
                model.Credit = 0;
                model.AccName = string.Empty;
                model.CurrencyPrice = 0;
                model.CurrencyRate = 0;
                model.CurrencyTypeID = 0;
                model.Debit = 0;
                model.Description = string.Empty;
                model.SanadNo = string.Empty;
                model.SanadID = 0;
                model.GSanadradID = Guid.Empty;
                model.SubDetailCode = string.Empty;
                model.SubDetailCode5 = string.Empty;
                model.SubDetailCode6 = string.Empty;
                model.GSubDetailID = Guid.Empty;
                model.GSubDetailID5 = Guid.Empty;
                model.GSubDetailID6 = Guid.Empty;
                model.SubDetailName = string.Empty;
                model.SubDetailName5 = string.Empty;
                model.SubDetailName6 = string.Empty;
                model.DebitRemain = 0;
                model.CreditRemain = 0;

                modellist.Add(model);
            }

            }
            finally
            {
                // Runs whether reading succeeded or threw, passing both the command's connection
                // and the caller's transaction to the manager.
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return modellist;
        }
    }
}
