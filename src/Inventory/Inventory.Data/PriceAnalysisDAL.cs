/*
 * Computes a price figure for each item in a list of stock rows. It stages the rows in a session
 * temporary table, calls a database function per row and reads the rows back with the result. The
 * steps must run in order on one connection: create the table, bulk copy the data, query, then
 * drop the table. ConvertToDataTable supplies exactly the seven columns that the table and the
 * bulk copy mappings use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;
using Inventory.Entity;

namespace Inventory.Data
{
    public sealed class PriceAnalysisDAL
    {
        public static List<PriceAnalysisModel> GetPriceAnalyses(List<MojodiReportModel> yourObjectList, Guid gCurrencyTypeId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var results = new List<PriceAnalysisModel>();
            // All commands below must share this connection, because a # table exists only in the
            // session that created it. The using block disposes the connection at the end.
            using (SqlConnection connection = DorsanexConnectionManager.GetConnection(sqlcon, DatabaseName))
            {
                // 1. Create temporary table
                using (SqlCommand cmdCreateTemp = new SqlCommand("CREATE TABLE #TempObjects (GKalaID uniqueidentifier ,InvName NVARCHAR(Max), GroupName NVARCHAR(Max), KalaNo NVARCHAR(Max) , KalaName NVARCHAR(Max), Vahed1 NVARCHAR(Max), RemainMojodi DECIMAL(18,2))", connection))
                {
                    cmdCreateTemp.ExecuteNonQuery();
                }

                // 2. Bulk insert data into temporary table
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(connection))
                {
                    // Mappings are by column name. They rely on ConvertToDataTable having produced
                    // each of these seven names, which needs MojodiReportModel to expose a
                    // property with each name.
                    bulkCopy.DestinationTableName = "#TempObjects";
                    bulkCopy.ColumnMappings.Add("GKalaID", "GKalaID");
                    bulkCopy.ColumnMappings.Add("InvName", "InvName");
                    bulkCopy.ColumnMappings.Add("GroupName", "GroupName");
                    bulkCopy.ColumnMappings.Add("KalaNo", "KalaNo");
                    bulkCopy.ColumnMappings.Add("KalaName", "KalaName");
                    bulkCopy.ColumnMappings.Add("Vahed1", "Vahed1");
                    bulkCopy.ColumnMappings.Add("RemainMojodi", "RemainMojodi");

                    // Every item in the list becomes one row; an empty list copies nothing, and
                    // the query then returns no rows.
                    DataTable dataTable = ConvertToDataTable(yourObjectList);
                    bulkCopy.WriteToServer(dataTable);
                }

                // 3. Execute SQL query
                using (SqlCommand cmdQuery = new SqlCommand("SELECT obj.*, dbo.CalculateWeightedAveragePriceUSD(obj.RemainMojodi,@GCurrencyTypeID ,obj.GKalaID ) as PriceAnalysis FROM  #TempObjects obj", connection))
                {
                    // The function receives each row's remaining quantity, the chosen currency and
                    // the item GUID, so one currency applies to the whole list.
                    cmdQuery.Parameters.AddWithValue("@GCurrencyTypeID", gCurrencyTypeId);
                    using (SqlDataReader dr = cmdQuery.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            results.Add(ConvartDataRowToObject(dr));
                        }
                    }
                }

                // 4. Drop temporary table
                using (SqlCommand cmdDropTemp = new SqlCommand("DROP TABLE #TempObjects", connection))
                {
                    // Dropping the table frees the name, so a later call on the same session can
                    // create #TempObjects again.
                    cmdDropTemp.ExecuteNonQuery();
                }
            }
            return results;
        }

        /// <summary>
        /// Maps one result row back to a model. The staged values round-trip as text, and
        /// PriceAnalysis is kept as a string as returned, with DBNull giving an empty string.
        /// </summary>
        private static PriceAnalysisModel ConvartDataRowToObject(SqlDataReader dr)
        {
            PriceAnalysisModel objPriceAnalysis = new PriceAnalysisModel();
            objPriceAnalysis.GKalaID = new Guid(dr["GKalaID"].ToString());
            objPriceAnalysis.InvName = dr["InvName"].ToString();
            objPriceAnalysis.GroupName = dr["GroupName"].ToString();
            objPriceAnalysis.KalaNo = dr["KalaNo"].ToString();
            objPriceAnalysis.KalaName = dr["KalaName"].ToString();
            objPriceAnalysis.Vahed1 = dr["Vahed1"].ToString();
            objPriceAnalysis.RemainMojodi = decimal.Parse(dr["RemainMojodi"].ToString());
            objPriceAnalysis.PriceAnalysis = dr["PriceAnalysis"].ToString();
           
            return objPriceAnalysis;
        }

        /// <summary>
        /// Builds a DataTable holding only the seven properties in majorPropert, in the order
        /// TypeDescriptor lists them. Other properties of T are ignored.
        /// </summary>
        private static DataTable ConvertToDataTable<T>(IList<T> data)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(T));
            DataTable table = new DataTable();

            var majorPropert = new List<string>();
            majorPropert.Add("GKalaID");
            majorPropert.Add("InvName");
            majorPropert.Add("GroupName");
            majorPropert.Add("KalaNo");
            majorPropert.Add("KalaName");
            majorPropert.Add("Vahed1");
            majorPropert.Add("RemainMojodi");
            

            foreach (PropertyDescriptor prop in properties)
            { 
                // DataTable columns cannot be Nullable types, so a decimal? property becomes a
                // decimal column.
                if(majorPropert.Exists(p=> p == prop.Name)) 
                    table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            }


            foreach (T item in data)
            {
                DataRow row = table.NewRow();
                foreach (PropertyDescriptor prop in properties) {
                    if (majorPropert.Exists(p => p == prop.Name))
                        row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
                }
                table.Rows.Add(row);
            }

            return table;
        }

    }
}
