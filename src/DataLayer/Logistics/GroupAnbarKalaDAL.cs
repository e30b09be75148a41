/*
 * Reads stock and reservation data from SQL Server and returns it as MojodiModel or
 * MojodiReportModel lists, or as a DataTable or DataSet. Each public method gets a SqlCommand from
 * ConfigureCommand, which receives the caller's optional connection, transaction and database
 * name. It builds the SQL text, sometimes splicing in fragments chosen by flags, and binds
 * parameters; a default Guid or an empty string usually becomes DBNull so that the matching filter
 * is switched off. It then reads the rows and hands the connection and transaction to
 * CloseConnection. The two report queries share ConvertDataRowToObjectReport, which also derives
 * remaining and available quantities. AddGuidListParameters turns a comma-separated id string into
 * one parameter per id for the IN lists.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

#endregion

namespace Inventory.Data
{
    /// <summary>
    /// All members are static and keep no fields, so calls share no state; whatever links one call
    /// to the next comes only through the connection and transaction the caller passes in.
    /// </summary>
    public class GroupAnbarKalaDAL : BaseData
    {
        /// <summary>
        /// Lists the customer documents that hold quantity of one GKalaID, with document number,
        /// date and line details. basis 0 reads PreFactor tables, keeping only status 4 in the
        /// given financial year. basis 1 reads SaleRequest tables with status 1 or 3 in any year.
        /// The date range is inclusive at both ends (BETWEEN), and both dates are sent as
        /// NVarChar(10) text.
        /// </summary>
        public static DataTable SelectReservedCustomers(Guid itemId, string fromDate, string toDate, int basis, int financialYear)
        {
            // basis picks table and column names that are spliced into the SQL text, so it is
            // checked before anything else; for any other value there would be no table to name.
            if (basis != 0 && basis != 1)
                throw new ArgumentOutOfRangeException("basis");

            // Each name comes from a fixed pair of literals and never from caller text, so the
            // query can only take one of the two layouts.
            string masterTable = basis == 0 ? "PreFactorMaster" : "SaleRequestMaster";
            string detailTable = basis == 0 ? "PreFactorDetail" : "SaleRequestDetail";
            // Master and detail tables use the same key column name, so one variable serves both
            // sides of the join.
            string masterIdColumn = basis == 0 ? "GPreFactorMasterID" : "GSaleRequestMasterID";
            // The prefix is joined to "No" and "Date", giving for example PreFactorNo and
            // PreFactorDate for basis 0. These are aliased to DocumentNo and DocumentDate, so
            // callers see the same column names whichever basis they pick.
            string documentPrefix = basis == 0 ? "PreFactor" : "SaleRequest";
            // Only the basis 0 filter refers to @FinancialYear; for basis 1, documents from every
            // year are counted.
            string statusFilter = basis == 0
                ? "m.PreFactorStatusCode = 4 AND m.AccYear = @FinancialYear"
                : "m.SaleRequestStatusCode IN (1, 3)";

            // A null connection, a null transaction and an empty database name are passed, so this
            // method never joins a caller's transaction. The using block disposes the command once
            // the connection has been handed back.
            using (var command = DorsanexConnectionManager.ConfigureCommand(null, null, ""))
            {
                try
                {
                    // The customer join is LEFT, so a document line with no matching customer row
                    // is still returned, with null customer columns. ORDER BY refers to the
                    // DocumentDate and DocumentNo aliases defined in the select list.
                    command.CommandText =
                        @"SELECT c.CustNo, c.CustName, c.Phone, c.Mobile,
                        m." + documentPrefix + @"No AS DocumentNo, m." + documentPrefix + @"Date AS DocumentDate,
                        d.Quantity, d.SefareshNo, d.RadyabiNo, d.Descript
                        FROM dbo." + detailTable + @" AS d INNER JOIN dbo." + masterTable + @" AS m ON d." + masterIdColumn + @" = m." + masterIdColumn + @"
                        LEFT JOIN dbo.tblCustomer AS c ON c.GCustomerID = m.GCustomerID
                        WHERE d.GKalaID = @ItemId AND " + statusFilter + @"
                        AND m." + documentPrefix + @"Date BETWEEN @FromDate AND @ToDate
                        ORDER BY DocumentDate, DocumentNo, c.CustNo";

                    command.Parameters.Add("@ItemId", SqlDbType.UniqueIdentifier).Value = itemId;
                    command.Parameters.Add("@FromDate", SqlDbType.NVarChar, 10).Value = fromDate;
                    command.Parameters.Add("@ToDate", SqlDbType.NVarChar, 10).Value = toDate;
                    // Added for both bases. With basis 1 the SQL never refers to it, and the value
                    // is simply not used.
                    command.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = financialYear;

                    var result = new DataTable();
                    // DataTable.Load takes its columns from the reader's schema. A query with no
                    // matches therefore still returns a table with all columns and zero rows.
                    using (var reader = command.ExecuteReader())
                    {
                        result.Load(reader);
                    }
                    return result;
                }
                finally
                {
                    // Runs whether the query succeeds or throws, so the connection set up by
                    // ConfigureCommand is always handed back.
                    DorsanexConnectionManager.CloseConnection(command.Connection, null);
                }
            }
        }

        private static string AddGuidListParameters(SqlCommand command, string ids, string prefix)
        {
            var names = new List<string>();
            foreach (string part in ids.Split(','))
            {
                // Trims in three passes: outer whitespace, then single quotes, then whitespace
                // that was inside the quotes. So " ' x ' " becomes "x", and quoted and unquoted
                // lists are both accepted.
                string value = part.Trim().Trim('\'').Trim();
                // Empty pieces, such as those from a trailing comma or a doubled comma, are
                // skipped rather than rejected.
                if (value.Length == 0)
                    continue;
                Guid id;
                if (!Guid.TryParse(value, out id))
                    throw new ArgumentException("Invalid warehouse id list.", "ids");
                // Names are numbered by the count of accepted ids, so skipped pieces leave no
                // gaps. The prefix must not clash with any other parameter on the same command.
                string name = prefix + names.Count;
                command.Parameters.Add(name, SqlDbType.UniqueIdentifier).Value = id;
                names.Add(name);
            }
            // "IN ()" is not valid SQL, so an empty list yields "NULL" instead. IN (NULL) is never
            // true, so no rows match rather than the query failing.
            return names.Count == 0 ? "NULL" : string.Join(", ", names);
        }

        #region GetData
        /// <summary>
        /// Maps the current reader row to a MojodiModel by column name, so every column named here
        /// must be present in the result set. String fields get "" for SQL NULL, because
        /// DBNull.ToString() returns an empty string. Numeric and Guid fields are set only when the
        /// column is not DBNull, and otherwise keep the model's default.
        /// </summary>
        private static MojodiModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            MojodiModel obj = new MojodiModel();
            obj.barCode = iDataReader["barCode"].ToString();
            obj.FaniNo = iDataReader["FaniNo"].ToString();
            obj.GroupName = iDataReader["GroupName"].ToString();
            if (iDataReader["HEIGHT"] != DBNull.Value)
                obj.HEIGHT = int.Parse(iDataReader["HEIGHT"].ToString());
            obj.High = iDataReader["High"].ToString();
            obj.InvCode = iDataReader["InvCode"].ToString();
            obj.InvName = iDataReader["InvName"].ToString();
            // Unlike GGroupID and GInvID, GKalaID has no DBNull check, so every row must carry it
            // or the Guid constructor throws.
            obj.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            obj.KalaName = iDataReader["KalaName"].ToString();
            obj.KalaNo = iDataReader["KalaNo"].ToString();
            obj.Vahed1 = iDataReader["Vahed1"].ToString();
            obj.Length = iDataReader["Length"].ToString();
            obj.MojodiCtrl = iDataReader["MojodiCtrl"].ToString();
            obj.PeygiriNo = iDataReader["PeygiriNo"].ToString();
            if (iDataReader["SCALE"] != DBNull.Value)
                obj.SCALE = int.Parse(iDataReader["SCALE"].ToString());
            obj.Weight = iDataReader["Weight"].ToString();
            obj.Width = iDataReader["Width"].ToString();
            if (iDataReader["GGroupID"] != DBNull.Value)
                obj.GGroupID = new Guid(iDataReader["GGroupID"].ToString());
            obj.Code1 = iDataReader["Code1"].ToString();
            obj.Name1 = iDataReader["Name1"].ToString();
            obj.Code2 = iDataReader["Code2"].ToString();
            obj.Name2 = iDataReader["Name2"].ToString();
            obj.Code3 = iDataReader["Code3"].ToString();
            obj.Name3 = iDataReader["Name3"].ToString();
            obj.Code4 = iDataReader["Code4"].ToString();
            obj.Name4 = iDataReader["Name4"].ToString();
            obj.Code5 = iDataReader["Code5"].ToString();
            obj.Name5 = iDataReader["Name5"].ToString();
            obj.Code6 = iDataReader["Code6"].ToString();
            obj.Name6 = iDataReader["Name6"].ToString();
            if (iDataReader["GInvID"] != DBNull.Value)
                obj.GInvID = new Guid(iDataReader["GInvID"].ToString());
            return obj;
        }

        /// <summary>
        /// Returns one row per distinct combination of GKalaID and warehouse, limited to warehouses
        /// linked in InvUser to GuCode. GROUP BY over every selected column removes duplicates, and
        /// HAVING then applies the filters. '0' as FromKalaNo removes the lower KalaNo bound and
        /// '-1' as ToKalaNo removes the upper one. A default Guid for gGroupID or gInvId removes
        /// that filter.
        /// </summary>
        public static List<MojodiModel> Select(string FromKalaNo, string ToKalaNo, Guid gGroupID, Guid gInvId,
            bool khadamat, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            string khadamatQuery = "";
            // When khadamat is set, rows with GroupID 0 are added first through UNION ALL. They
            // carry null InvCode, InvName and GInvID, and none of the method's filters or GuCode
            // apply to them.
            if (khadamat)
                khadamatQuery = @"SELECT  KalaNo, GKalaID, KalaName, GGroupID, vahed1, MojodiCtrl, FaniNo, PeygiriNo, Length, High, Width, Weight, HEIGHT, SCALE, barCode, null AS InvCode, 
                                  null AS InvName, KalaDesc, KalaDesc2, KalaDesc3, KalaDesc4, null AS GInvID, GroupName, Code1, Name1, Code2, Name2, Code3, Name3, Code4, Name4, code5, name5, code6, name6
            FROM         dbo.View_KalaServiceWithGroup AS kala
            WHERE     (GroupID = 0) 
            UNION ALL ";
            // The caller's connection and transaction are passed through, so this read can run
            // inside work the caller already has open.
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = khadamatQuery + @"SELECT kala.KalaNo, kala.GKalaID, kala.KalaName, kala.GGroupID, kala.vahed1, kala.MojodiCtrl, kala.FaniNo, kala.PeygiriNo, kala.Length, 
                    kala.High, kala.Width, kala.Weight, kala.HEIGHT, kala.SCALE, kala.barCode, dbo.tblInv.InvCode, dbo.tblInv.InvName, kala.KalaDesc, kala.KalaDesc2, kala.KalaDesc3, kala.KalaDesc4, 
                    dbo.KalaOrderPoint.GInvId, kala.GroupName, Code1, Name1, Code2, Name2, Code3, Name3, Code4, Name4, code5, name5, code6, name6
                FROM  dbo.tblInv INNER JOIN dbo.KalaOrderPoint ON dbo.tblInv.GInvID = dbo.KalaOrderPoint.GInvId RIGHT OUTER JOIN
                      dbo.View_KalaServiceWithGroup AS kala ON dbo.KalaOrderPoint.GKalaId = kala.GKalaID INNER JOIN 
                      InvUser ON InvUser.GInvID = tblInv.GInvID
                WHERE kala.GroupID <> 0 AND InvUser.GuCode = @GuCode
                GROUP BY kala.KalaNo, kala.GKalaID, kala.KalaName, kala.GGroupID, kala.vahed1, kala.MojodiCtrl, kala.FaniNo, kala.PeygiriNo, kala.Length, kala.High, 
                        kala.Width, kala.Weight, kala.HEIGHT, kala.SCALE, kala.barCode, dbo.tblInv.InvCode, dbo.tblInv.InvName, kala.KalaDesc, kala.KalaDesc2, 
                        kala.KalaDesc3, kala.KalaDesc4, dbo.KalaOrderPoint.GInvId, kala.GroupName, Code1, Name1, Code2, Name2, Code3, Name3, Code4, Name4, code5, name5, code6, name6
                HAVING  (Kala.KalaNo >= @FromKalaNo or @FromKalaNo = '0') 
                        AND (Kala.KalaNo <= @ToKalaNo OR @TokalaNo = '-1')
                        AND (kala.GGroupID = @GGroupID OR @GGroupID IS NULL)
                        AND (dbo.KalaOrderPoint.GInvId = @GInvId OR @GInvId IS NULL)";
            command.Parameters.AddWithValue("@FromKalaNo", FromKalaNo);
            command.Parameters.AddWithValue("@ToKalaNo", ToKalaNo);
            // A default Guid binds NULL, which makes "@GGroupID IS NULL" true and so matches every
            // group; any other value restricts the result to that group.
            if (gGroupID == new Guid())
                command.Parameters.AddWithValue("@GGroupID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GGroupID", gGroupID);
            if (gInvId == new Guid())
                command.Parameters.AddWithValue("@GInvId", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GInvId", gInvId);
            // GuCode is bound as given, with no NULL mapping, so the InvUser restriction always
            // applies.
            command.Parameters.AddWithValue("@GuCode", GuCode);
            List<MojodiModel> coll = new List<MojodiModel>();
            try
            {
                // The reader is disposed before the finally block runs, so CloseConnection never
                // sees a connection with an open reader.
                using (IDataReader iDataReader = command.ExecuteReader())
                {
                    while (iDataReader.Read())
                    {
                        coll.Add(ConvertDataRowToObject(iDataReader));
                    }
                }
            }
            finally
            {
                // sqlTran is passed along, so CloseConnection is given the caller's transaction
                // together with the connection.
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
            return coll;

        }

        /// <summary>
        /// Builds the same item and warehouse list as Select, but with integer keys (KalaID,
        /// GroupID, InvId) and without any InvUser restriction, and returns it as a DataSet. Here
        /// -1 switches off the GroupID and InvId filters, and GroupID 0 rows are excluded by
        /// HAVING. When khadamat is set, plain UNION joins the GroupID 0 rows, so rows repeated
        /// across the two parts appear only once.
        /// </summary>
        public static DataSet selectByDataSet(string FromKalaNo, string ToKalaNo, int GroupID,
            int InvId, bool khadamat, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            string khadamatQuery = "";
            if (khadamat)
                khadamatQuery = @"SELECT     KalaNo, KalaID, KalaName, GroupID, vahed1, MojodiCtrl, FaniNo, PeygiriNo, Length, High, Width, Weight, HEIGHT, SCALE, barCode, null AS InvCode, 
                                          null AS InvName, KalaDesc, KalaDesc2, KalaDesc3, KalaDesc4, null AS invID, GroupName
                    FROM         dbo.View_KalaService AS kala
                    WHERE     (GroupID = 0) union ";
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = khadamatQuery + @"SELECT     kala.KalaNo, kala.KalaID, kala.KalaName, kala.GroupID, kala.vahed1, kala.MojodiCtrl, kala.FaniNo, kala.PeygiriNo, kala.Length, kala.High, kala.Width, 
                                          kala.Weight, kala.HEIGHT, kala.SCALE, kala.barCode, dbo.tblInv.InvCode, dbo.tblInv.InvName, kala.KalaDesc, kala.KalaDesc2, kala.KalaDesc3, 
                                          kala.KalaDesc4, dbo.KalaOrderPoint.InvId, kala.GroupName
                    FROM         dbo.tblInv INNER JOIN
                                          dbo.KalaOrderPoint ON dbo.tblInv.InvID = dbo.KalaOrderPoint.InvId RIGHT OUTER JOIN
                                          dbo.View_KalaService AS kala ON dbo.KalaOrderPoint.KalaId = kala.KalaID
                    GROUP BY kala.KalaNo, kala.KalaID, kala.KalaName, kala.GroupID, kala.vahed1, kala.MojodiCtrl, kala.FaniNo, kala.PeygiriNo, kala.Length, kala.High, 
                                          kala.Width, kala.Weight, kala.HEIGHT, kala.SCALE, kala.barCode, dbo.tblInv.InvCode, dbo.tblInv.InvName, kala.KalaDesc, kala.KalaDesc2, 
                                          kala.KalaDesc3, kala.KalaDesc4, dbo.KalaOrderPoint.InvId, kala.GroupName
                    HAVING                (kala.KalaNo >= @FromKalaNo or @FromKalaNo = '0') 
                                        AND (kala.KalaNo <= @ToKalaNo OR @TokalaNo = '-1')
                                            AND (kala.GroupID = @GroupID OR @GroupID = -1) And kala.GroupID <> 0
                                            AND (dbo.KalaOrderPoint.InvId = @InvId OR @InvId = -1)";
            command.Parameters.AddWithValue("@FromKalaNo", FromKalaNo);
            command.Parameters.AddWithValue("@ToKalaNo", ToKalaNo);
            command.Parameters.AddWithValue("@GroupID", GroupID);
            command.Parameters.AddWithValue("@InvId", InvId);
            // SqlDataAdapter.Fill opens the command's connection if it is closed and restores its
            // earlier state afterwards. It puts the result into a single table of the new DataSet.
            SqlDataAdapter AnbarKalaDataAdapter = new SqlDataAdapter();
            AnbarKalaDataAdapter.SelectCommand = command;
            DataSet anbarKalaDataSet = new DataSet();
            AnbarKalaDataAdapter.Fill(anbarKalaDataSet);
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return anbarKalaDataSet;

        }



        #endregion


        #region Report
        /// <summary>
        /// Maps the current reader row to a MojodiReportModel, reading the same columns as
        /// ConvertDataRowToObject plus the Yekta, KalaDesc, quantity and price columns. Quantity
        /// and price columns are set only when not DBNull. Remaining and available figures are then
        /// derived from them.
        /// </summary>
        private static MojodiReportModel ConvertDataRowToObjectReport(IDataReader iDataReader)
        {
            MojodiReportModel obj = new MojodiReportModel();
            obj.InvKalaTypeName = iDataReader["InvKalaTypeName"].ToString();
            obj.barCode = iDataReader["barCode"].ToString();
            obj.FaniNo = iDataReader["FaniNo"].ToString();
            obj.GroupName = iDataReader["GroupName"].ToString();
            if (iDataReader["HEIGHT"] != DBNull.Value)
                obj.HEIGHT = int.Parse(iDataReader["HEIGHT"].ToString());
            obj.High = iDataReader["High"].ToString();
            obj.InvCode = iDataReader["InvCode"].ToString();
            obj.InvName = iDataReader["InvName"].ToString();
            // Unlike the plain mapper, GKalaID is checked for DBNull here, so a row without it
            // keeps the model's default.
            if (iDataReader["GKalaID"] != DBNull.Value)
                obj.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            obj.KalaName = iDataReader["KalaName"].ToString();
            obj.KalaNo = iDataReader["KalaNo"].ToString();
            obj.Vahed1 = iDataReader["Vahed1"].ToString();
            obj.Length = iDataReader["Length"].ToString();
            obj.MojodiCtrl = iDataReader["MojodiCtrl"].ToString();
            obj.PeygiriNo = iDataReader["PeygiriNo"].ToString();
            if (iDataReader["SCALE"] != DBNull.Value)
                obj.SCALE = int.Parse(iDataReader["SCALE"].ToString());
            obj.Weight = iDataReader["Weight"].ToString();
            obj.Width = iDataReader["Width"].ToString();
            if (iDataReader["GGroupID"] != DBNull.Value)
                obj.GGroupID = new Guid(iDataReader["GGroupID"].ToString());
            obj.Code1 = iDataReader["Code1"].ToString();
            obj.Name1 = iDataReader["Name1"].ToString();
            obj.Code2 = iDataReader["Code2"].ToString();
            obj.Name2 = iDataReader["Name2"].ToString();
            obj.Code3 = iDataReader["Code3"].ToString();
            obj.Name3 = iDataReader["Name3"].ToString();
            obj.Code4 = iDataReader["Code4"].ToString();
            obj.Name4 = iDataReader["Name4"].ToString();
            obj.Code5 = iDataReader["Code5"].ToString();
            obj.Name5 = iDataReader["Name5"].ToString();
            obj.Code6 = iDataReader["Code6"].ToString();
            obj.Name6 = iDataReader["Name6"].ToString();
            obj.YektaIdentity = iDataReader["YektaIdentity"].ToString();
            obj.YektaName = iDataReader["YektaName"].ToString();
            obj.YektaDedicate = iDataReader["YektaDedicate"].ToString();
            obj.YektaDedicateName = iDataReader["YektaDedicateName"].ToString();
            obj.YektaVahed = iDataReader["YektaVahed"].ToString();
            obj.KalaDesc = iDataReader["KalaDesc"].ToString();
            obj.KalaDesc2 = iDataReader["KalaDesc2"].ToString();
            obj.KalaDesc3 = iDataReader["KalaDesc3"].ToString();
            obj.KalaDesc4 = iDataReader["KalaDesc4"].ToString();
            if (iDataReader["GInvID"] != DBNull.Value)
                obj.GInvID = new Guid(iDataReader["GInvID"].ToString());
            if (iDataReader["FirstMojodi"] != DBNull.Value)
                obj.FirstMojodi = decimal.Parse(iDataReader["FirstMojodi"].ToString());
            if (iDataReader["FirstMojodiPrice"] != DBNull.Value)
                obj.FirstMojodiPrice = decimal.Parse(iDataReader["FirstMojodiPrice"].ToString());
            if (iDataReader["IncomeMojodi"] != DBNull.Value)
                obj.IncomeMojodi = decimal.Parse(iDataReader["IncomeMojodi"].ToString());
            if (iDataReader["IncomeMojodiPrice"] != DBNull.Value)
                obj.IncomeMojodiPrice = decimal.Parse(iDataReader["IncomeMojodiPrice"].ToString());
            if (iDataReader["OutcomeMojodi"] != DBNull.Value)
                obj.OutcomeMojodi = decimal.Parse(iDataReader["OutcomeMojodi"].ToString());
            if (iDataReader["OutcomeMojodiPrice"] != DBNull.Value)
                obj.OutcomeMojodiPrice = decimal.Parse(iDataReader["OutcomeMojodiPrice"].ToString());
            if (iDataReader["ReservedMojodi"] != DBNull.Value)
                obj.ReservedMojodi = decimal.Parse(iDataReader["ReservedMojodi"].ToString());
            // All reads come first because the three derived values depend on them, and
            // AvailableMojodi depends on RemainMojodi. For example, First 10, Income 5, Outcome 3
            // and Reserved 4 give RemainMojodi 12 and AvailableMojodi 8.
            obj.RemainMojodi = obj.FirstMojodi + obj.IncomeMojodi - obj.OutcomeMojodi;
            obj.AvailableMojodi = obj.RemainMojodi - obj.ReservedMojodi;
            obj.RemainMojodiPrice = obj.FirstMojodiPrice + obj.IncomeMojodiPrice - obj.OutcomeMojodiPrice;
            return obj;
        }


        /// <summary>
        /// Builds a stock report with one row per item, summed across every warehouse listed in
        /// gInvIDs. InvCode is empty, GInvID is NULL and InvName is the caller's text. The opening
        /// amount comes from documents dated before FromDate, and income and outcome from documents
        /// dated FromDate through ToDate, all within FinancialYear. Reserved quantity, standard and
        /// sale unit prices, and up to 20 attribute columns are attached. With TafkikSefaresh, rows
        /// are also split by SefareshNo and RadyabiNo.
        /// </summary>
        public static List<MojodiReportModel> SelectReportKoli2(Guid gGroupID, string gInvIDs, string InvName,
            int FinancialYear, string FromDate, string ToDate, string RadyabiNo, string SefareshNo,
            int MabnaMojodi, bool TafkikSefaresh, bool ShowZero, Guid GCustomerGroupID, Guid GBranchId,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string fieldName = "";
            string whereCauseMabna = "";
            // fieldName goes into both inner selects, the outer select and the GROUP BY, so the
            // split applies all the way through. whereCauseMabna ties reservations to the same
            // pair. ISNULL makes NULL and '' count as equal on both sides.
            if (TafkikSefaresh == true)
            {
                fieldName = ", SefareshNo, RadyabiNo";
                whereCauseMabna =
                    " AND ISNULL(t1.SefareshNo, '') = ISNULL(P.SefareshNo, '') AND ISNULL(t1.RadyabiNo, '') = ISNULL(P.RadyabiNo, '') ";
            }
            string Reserved;
            // MabnaMojodi 1 counts SaleRequest lines with status 1 or 3 in any year. Any other
            // value counts PreFactor lines with status 4 in FinancialYear, and that year is
            // written into the text as an integer. Neither branch matches on warehouse, so
            // reservations are totalled per item.
            if (MabnaMojodi == 1)
                Reserved = @"OUTER APPLY 
					   (SELECT SUM(P.Quantity) AS Amount
						FROM  dbo.SaleRequestDetail AS P INNER JOIN dbo.SaleRequestMaster AS Srm ON P.GSaleRequestMasterID = Srm.GSaleRequestMasterID
						WHERE P.GKalaID = t1.GKalaID " + whereCauseMabna + @" AND 
							Srm.SaleRequestStatusCode IN (1, 3)) AS T2 ";
            else
                Reserved = @"OUTER APPLY 
					   (SELECT SUM(P.Quantity) AS Amount
						FROM  dbo.PreFactorDetail AS P INNER JOIN dbo.PreFactorMaster AS Pfm ON P.GPreFactorMasterID = Pfm.GPreFactorMasterID
						WHERE t1.GKalaID = P.GKalaID  " + whereCauseMabna + @" 
							AND Pfm.AccYear =  " + FinancialYear + @" AND Pfm.PreFactorStatusCode = 4) AS T2";
            // Each attribute becomes a column of tblKalaAttributes, selected by name in brackets
            // with spaces replaced by underscores. For example, "Pack Size" becomes [Pack_Size] AS
            // AttribDesc1, numbered in the order the list is returned.
            var collAttr = AttributeDAL.SelectAllUsedAttrib(null, null, "");
            string attrib = "";
            int attrIndex = 1;
            foreach (AttributeModel item in collAttr)
            {
                attrib += ", [" + item.AttributeName.Replace(" ", "_") + "] AS AttribDesc" + attrIndex;
                attrIndex++;
            }
            // Pads with NULL columns up to AttribDesc20, so the fixed reads of AttribDesc1 through
            // AttribDesc20 in the loop below always find a column. Attributes past the twentieth
            // are selected but never read.
            attrIndex = collAttr.Count;
            for (; attrIndex < 21; attrIndex++)
                attrib += ", NULL AS AttribDesc" + attrIndex;
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Must run before CommandText is set, because it both adds the parameters and returns
            // the names spliced into the two IN clauses. Both clauses reuse the same parameters.
            string invIdList = AddGuidListParameters(command, gInvIDs, "@InvIdItem");
            // The batch copies tblKala, keeps the latest statement price per item in
            // #StatementPrice, and stages View_KalaServiceWithGroup as #KalaService. The latest
            // price is the TOP 1 by StartDate, then StatementPriceNo, descending, filtered by
            // customer group and branch when given. MMM then unions opening rows, where First =
            // Varede - Sadere, with period rows holding the movements, and the outer GROUP BY sums
            // them. For example, 10 in and 2 out before FromDate, then 5 in and 3 out within the
            // range, give First 8, Income 5 and Outcome 3.
            command.CommandText = @"
SELECT * INTO #Kala FROM tblKala
SELECT GKalaID, ISNULL(SaleUnitPrice, 0) AS SaleUnitPrice INTO #StatementPrice 
FROM #Kala OUTER APPLY (
	SELECT TOP 1 Price AS SaleUnitPrice 
	FROM View_StatementPrice 
	WHERE GKalaID = #Kala.GKalaID AND (GCustomerGroupID = @GCustomerGroupID OR @GCustomerGroupID IS NULL) AND (GBranchId = @GBranchId OR @GBranchId IS NULL)
	ORDER BY StartDate DESC, StatementPriceNo DESC) AS T

SELECT * INTO #KalaService FROM View_KalaServiceWithGroup

SELECT t1.*, ISNULL(T2.Amount, 0) AS ReservedMojodi " + attrib + @" 
FROM ( SELECT KalaNo, GKalaID, KalaName, InvKalaTypeName, GGroupID, vahed1, MojodiCtrl, FaniNo, KalaLabel, PeygiriNo, Length, High, Width, Weight, HEIGHT, SCALE, barCode, N'' AS InvCode, 
	        @InvName AS InvName, KalaDesc, KalaDesc2, KalaDesc3, KalaDesc4, GroupName, code1, name1, code2, name2, code3, name3, code4, name4, code5, name5, code6, name6, 
            YektaIdentity, YektaName, YektaDedicate, YektaDedicateName, YektaVahed, SUM(FirstMojodi) AS FirstMojodi, 
	        SUM(FirstScale) AS FirstScale, SUM(FirstMojodiPrice) AS FirstMojodiPrice, SUM(IncomeMojodi) AS IncomeMojodi, SUM(IncomeScale) AS IncomeScale, FinancialYear, SUM(IncomeMojodiPrice) AS IncomeMojodiPrice, 
	        SUM(OutcomeMojodi) AS OutcomeMojodi, SUM(OutcomeScale) AS OutcomeScale, SUM(OutcomeMojodiPrice) AS OutcomeMojodiPrice, NULL AS GInvID, KSP.StandardUnitPrice, SaleUnitPrice " + fieldName + @"
	   FROM  (SELECT kala.*, Inv.InvCode, Inv.InvName, SK.Varede - SK.Sadere AS FirstMojodi, SK.VaredeScale - SK.SadereScale AS FirstScale, SK.VaredePrice - SK.SaderePrice AS FirstMojodiPrice, 
					 0 AS IncomeMojodi, 0 AS IncomeScale, 0 AS IncomeMojodiPrice, 0 AS OutcomeMojodi, 0 AS OutcomeScale, 0 AS OutcomeMojodiPrice, SK.OperName, SK.OperDate, Inv.GInvID, SK.FinancialYear " + fieldName + @"
			  FROM #KalaService AS kala INNER JOIN 
						dbo.View_SanadKala AS SK ON kala.GKalaID = SK.GKalaID INNER JOIN dbo.tblInv AS Inv ON SK.GInvID = Inv.GInvID
		      WHERE (SK.OperDate < @FromDate) AND (Inv.GInvID IN (" + invIdList + @")) AND (SK.FinancialYear = @FinancialYear)
                    AND (@GGroupID IS NULL OR kala.GGroupID = @GGroupID)
                    AND (@SefareshNo IS NULL OR SK.SefareshNo = @SefareshNo)
                    AND (@RadyabiNo IS NULL OR SK.RadyabiNo = @RadyabiNo)
	          UNION ALL
		      SELECT kala.* , Inv.InvCode, Inv.InvName, 0 AS FirstMojodi, 0 AS FirstScale, 0 AS FirstMojodiPrice, SK.Varede AS IncomeMojodi, 
				    SK.VaredeScale AS IncomeScale, SK.VaredePrice AS IncomeMojodiPrice, SK.Sadere AS OutcomeMojodi, SK.SadereScale AS OutcomeScale, 
                    SK.SaderePrice AS OutcomeMojodiPrice, SK.OperName, SK.OperDate, Inv.GInvID, SK.FinancialYear " + fieldName + @"
		      FROM    #KalaService AS kala INNER JOIN dbo.View_SanadKala AS SK ON kala.GKalaID = SK.GKalaID INNER JOIN dbo.tblInv AS Inv ON SK.GInvID = Inv.GInvID 
		      WHERE (SK.OperDate BETWEEN @FromDate AND @Todate) AND (SK.GInvID IN (" + invIdList + @")) AND (SK.FinancialYear = @FinancialYear)
                    AND (@GGroupID IS NULL OR kala.GGroupID = @GGroupID)
                    AND (@SefareshNo IS NULL OR SK.SefareshNo = @SefareshNo)
                    AND (@RadyabiNo IS NULL OR SK.RadyabiNo = @RadyabiNo)) AS MMM INNER JOIN
			    InvKalaType ON InvKalaType.InvKalaTypeID = MMM.InvKalaTypeID OUTER APPLY (SELECT TOP 1 Price AS StandardUnitPrice FROM KalaStandardPrice WHERE FinancialYear = MMM.FinancialYear AND GKalaID = MMM.GKalaID) AS KSP 
			    OUTER APPLY (SELECT TOP 1 SaleUnitPrice FROM #StatementPrice WHERE GKalaID = MMM.GKalaID) AS SF 
       GROUP BY KalaNo, GKalaID, KalaName, InvKalaTypeName, GGroupID, vahed1, MojodiCtrl, FaniNo, KalaLabel, PeygiriNo, Length, High, Width, Weight, HEIGHT, SCALE, barCode, KalaDesc, 
            KalaDesc2, KalaDesc3, KalaDesc4, GroupName, code1, name1, code2, name2, code3, name3, code4, name4, code5, name5, code6, name6, FinancialYear, KSP.StandardUnitPrice, 
            SaleUnitPrice, YektaIdentity, YektaName, YektaDedicate, YektaDedicateName, YektaVahed " + fieldName + @") t1  
	        LEFT OUTER JOIN dbo.tblKalaAttributes ON t1.GKalaID = dbo.tblKalaAttributes.GKalaID LEFT OUTER JOIN dbo.KalaGroup ON t1.GGroupID = dbo.KalaGroup.GGroupID " + Reserved;
            if (gGroupID == new Guid())
                command.Parameters.AddWithValue("@GGroupID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GGroupID", gGroupID);
            // A null InvName is sent as "" because a parameter whose Value is null is treated as
            // not supplied.
            command.Parameters.AddWithValue("@InvName", (object)InvName ?? "");
            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            command.Parameters.AddWithValue("@FromDate", FromDate);
            command.Parameters.AddWithValue("@ToDate", ToDate);
            // An empty RadyabiNo, like an empty SefareshNo below, binds NULL, so the "@RadyabiNo
            // IS NULL OR …" test passes for every document.
            if (RadyabiNo != "")
                command.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
            else
                command.Parameters.AddWithValue("@RadyabiNo", DBNull.Value);
            if (GCustomerGroupID == new Guid())
                command.Parameters.AddWithValue("@GCustomerGroupID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GCustomerGroupID", GCustomerGroupID);
            if (GBranchId == new Guid())
                command.Parameters.AddWithValue("@GBranchId", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GBranchId", GBranchId);
            if (SefareshNo != "")
                command.Parameters.AddWithValue("@SefareshNo", SefareshNo);
            else
                command.Parameters.AddWithValue("@SefareshNo", DBNull.Value);
            // int.MaxValue seconds means the command effectively never times out, since the report
            // query can run for a long time.
            command.CommandTimeout = int.MaxValue;
            List<MojodiReportModel> coll = new List<MojodiReportModel>();
            try
            {
            using (IDataReader iDataReader = command.ExecuteReader())
            {
            while (iDataReader.Read())
            {
                MojodiReportModel model = ConvertDataRowToObjectReport(iDataReader);
                model.KalaLabel = iDataReader["KalaLabel"].ToString();
                // The check follows the mapper because RemainMojodi is computed there. Rows with
                // zero remaining quantity are dropped even if their price totals are non-zero, and
                // the remaining columns are never read for them.
                if ((!ShowZero) && (model.RemainMojodi == 0))
                    continue;
                if (iDataReader["FirstScale"] != DBNull.Value)
                    model.FirstScale = decimal.Parse(iDataReader["FirstScale"].ToString());
                if (iDataReader["IncomeScale"] != DBNull.Value)
                    model.IncomeScale = decimal.Parse(iDataReader["IncomeScale"].ToString());
                if (iDataReader["OutcomeScale"] != DBNull.Value)
                    model.OutcomeScale = decimal.Parse(iDataReader["OutcomeScale"].ToString());
                if (iDataReader["StandardUnitPrice"] != DBNull.Value)
                    model.StandardUnitPrice = decimal.Parse(iDataReader["StandardUnitPrice"].ToString());
                // Uses whatever StandardUnitPrice holds after the read above. For example,
                // RemainMojodi 12 at 2.5 gives 30.
                model.RemainStandardPrice = model.RemainMojodi * model.StandardUnitPrice;
                if (iDataReader["SaleUnitPrice"] != DBNull.Value)
                    model.SaleUnitPrice = decimal.Parse(iDataReader["SaleUnitPrice"].ToString());
                model.RemainSalePrice = model.RemainMojodi * model.SaleUnitPrice;
                // These columns exist only when TafkikSefaresh added them through fieldName, so
                // the same flag must guard the reads.
                if (TafkikSefaresh == true)
                {
                    model.SefareshNo = iDataReader["SefareshNo"].ToString();
                    model.RadyabiNo = iDataReader["RadyabiNo"].ToString();
                }
                model.AttribDesc1 = iDataReader["AttribDesc1"].ToString();
                model.AttribDesc2 = iDataReader["AttribDesc2"].ToString();
                model.AttribDesc3 = iDataReader["AttribDesc3"].ToString();
                model.AttribDesc4 = iDataReader["AttribDesc4"].ToString();
                model.AttribDesc5 = iDataReader["AttribDesc5"].ToString();
                model.AttribDesc6 = iDataReader["AttribDesc6"].ToString();
                model.AttribDesc7 = iDataReader["AttribDesc7"].ToString();
                model.AttribDesc8 = iDataReader["AttribDesc8"].ToString();
                model.AttribDesc9 = iDataReader["AttribDesc9"].ToString();
                model.AttribDesc10 = iDataReader["AttribDesc10"].ToString();
                model.AttribDesc11 = iDataReader["AttribDesc11"].ToString();
                model.AttribDesc12 = iDataReader["AttribDesc12"].ToString();
                model.AttribDesc13 = iDataReader["AttribDesc13"].ToString();
                model.AttribDesc14 = iDataReader["AttribDesc14"].ToString();
                model.AttribDesc15 = iDataReader["AttribDesc15"].ToString();
                model.AttribDesc16 = iDataReader["AttribDesc16"].ToString();
                model.AttribDesc17 = iDataReader["AttribDesc17"].ToString();
                model.AttribDesc18 = iDataReader["AttribDesc18"].ToString();
                model.AttribDesc19 = iDataReader["AttribDesc19"].ToString();
                model.AttribDesc20 = iDataReader["AttribDesc20"].ToString();
                coll.Add(model);
            }
            }
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }

            return coll;

        }

        /// <summary>
        /// Builds a per-warehouse stock report: InvCode, InvName and GInvID are grouped, and
        /// reservations are matched to the row's warehouse. Document rows are first narrowed into
        /// #SndKala by financial year, SefareshNo, RadyabiNo and warehouse list, and an empty
        /// SefareshNo or RadyabiNo switches off that test. Opening and period amounts are split as
        /// in SelectReportKoli2. No scale or attribute columns are produced.
        /// </summary>
        public static List<MojodiReportModel> SelectReportTafkik(Guid gGroupID, string gInvIDs, int FinancialYear,
            string FromDate, string ToDate, string RadyabiNo, string SefareshNo, int VirtualMojodiMabna,
            bool TafkikSefaresh, bool ShowZero, Guid GCustomerGroupID, Guid GBranchId, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string reverseOperands = "";
            string whereCauseMabna = "";
            if (TafkikSefaresh == true)
            {
                reverseOperands = ", SefareshNo, RadyabiNo";
                whereCauseMabna =
                    "AND ISNULL(MMM.SefareshNo, '') = ISNULL(Pfd.SefareshNo, '') AND ISNULL(MMM.RadyabiNo, '') = ISNULL(Pfd.RadyabiNo, '') ";
            }
            string Reserved;
            // VirtualMojodiMabna 0 counts PreFactor lines with status 4 in FinancialYear. Any
            // other value counts SaleRequest lines with status 1 or 3 in any year. Both branches
            // match GInvId, so reservations are per item and warehouse.
            if (VirtualMojodiMabna == 0)
                Reserved = @" OUTER APPLY 
            (SELECT SUM(Pfd.Quantity) AS Amount
            FROM  dbo.PreFactorDetail AS Pfd INNER JOIN dbo.PreFactorMaster AS Pfm ON Pfd.GPreFactorMasterID = Pfm.GPreFactorMasterID
            WHERE MMM.GKalaID = Pfd.GKalaID " + whereCauseMabna + @" AND Pfm.AccYear = @FinancialYear 
                AND Pfm.PreFactorStatusCode = 4 AND Pfd.GInvId = MMM.GInvId) AS T2 ";
            else
                Reserved = @" OUTER APPLY 
            (SELECT SUM(Pfd.Quantity) AS Amount
            FROM  dbo.SaleRequestDetail AS Pfd INNER JOIN dbo.SaleRequestMaster AS Srm ON Pfd.GSaleRequestMasterID = Srm.GSaleRequestMasterID
            WHERE Pfd.GKalaID = MMM.GKalaID " + whereCauseMabna + @" AND 
	            Srm.SaleRequestStatusCode IN (1, 3) AND Srm.GInvId = MMM.GInvId) AS T2 ";
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The first character of gInvIDs is dropped before splitting, so ",a,b" becomes "a,b".
            // An empty gInvIDs makes Substring throw ArgumentOutOfRangeException.
            string invIdList = AddGuidListParameters(command, gInvIDs.Substring(1), "@InvIdItem");
            // The reservation APPLY is correlated on each MMM row's GKalaID and GInvId, plus
            // SefareshNo and RadyabiNo when split. Its amount is therefore the same for every row
            // of a group, and ISNULL(T2.Amount, 0) is listed in GROUP BY to keep it in the output.
            command.CommandText = @"
SELECT * INTO #Kala FROM tblKala
SELECT GKalaID, ISNULL(SaleUnitPrice, 0) AS SaleUnitPrice INTO #StatementPrice 
FROM #Kala OUTER APPLY (
	SELECT TOP 1 Price AS SaleUnitPrice 
	FROM View_StatementPrice 
	WHERE GKalaID = #Kala.GKalaID AND (GCustomerGroupID = @GCustomerGroupID OR @GCustomerGroupID IS NULL) AND (GBranchId = @GBranchId OR @GBranchId IS NULL)
	ORDER BY StartDate DESC, StatementPriceNo DESC) AS T

SELECT * INTO #KalaService FROM View_KalaServiceWithGroup

SELECT * INTO #SndKala FROM dbo.View_SanadKala 
WHERE FinancialYear = @FinancialYear AND (SefareshNo = @SefareshNo OR @SefareshNo = '') AND (RadyabiNo = @RadyabiNo OR @RadyabiNo = '')
	AND GInvID IN (" + invIdList + @")

SELECT KalaNo, GKalaID, KalaName, InvKalaTypeName, GGroupID, vahed1, MojodiCtrl, FaniNo, KalaLabel, PeygiriNo, Length, High, Width, Weight, HEIGHT, SCALE, barCode, 
	InvCode, InvName, KalaDesc, KalaDesc2, KalaDesc3, KalaDesc4, GroupName, code1, name1, code2, name2, code3, name3, code4, name4, code5, name5, code6, name6, 
    YektaIdentity, YektaName, YektaDedicate, YektaDedicateName, YektaVahed, SUM(FirstMojodi) AS FirstMojodi, 
	SUM(FirstMojodiPrice) AS FirstMojodiPrice, SUM(IncomeMojodi) AS IncomeMojodi, SUM(IncomeMojodiPrice) AS IncomeMojodiPrice, SUM(OutcomeMojodi) AS OutcomeMojodi, ISNULL(T2.Amount, 0) AS ReservedMojodi, 
	SUM(OutcomeMojodiPrice) AS OutcomeMojodiPrice, GInvID, FinancialYear, KSP.StandardUnitPrice, SaleUnitPrice" + reverseOperands + @"
FROM (SELECT kala.KalaNo, kala.GKalaID, kala.KalaName, InvKalaTypeID, kala.GGroupID, kala.vahed1, kala.MojodiCtrl, kala.FaniNo, kala.KalaLabel, kala.PeygiriNo, 
			kala.Length, kala.High, kala.Width, kala.Weight, kala.HEIGHT, kala.SCALE, kala.barCode, Inv.InvCode, Inv.InvName, kala.KalaDesc, 
			kala.KalaDesc2, kala.KalaDesc3, kala.KalaDesc4, kala.GroupName, kala.code1, kala.name1, kala.code2, kala.name2, kala.code3, kala.name3, 
			kala.code4, kala.name4, kala.code5, kala.name5, kala.code6, kala.name6, YektaIdentity, YektaName, YektaDedicate, YektaDedicateName, YektaVahed, 
            Sk.Varede - Sk.Sadere AS FirstMojodi, Sk.VaredePrice - Sk.SaderePrice AS FirstMojodiPrice, 0 AS IncomeMojodi, 0 AS IncomeMojodiPrice, 
            0 AS OutcomeMojodi, 0 AS OutcomeMojodiPrice, Sk.OperName, Sk.OperDate, Inv.GInvID, Sk.FinancialYear" + reverseOperands + @"
    FROM  #KalaService AS kala INNER JOIN #SndKala AS Sk ON kala.GKalaID = Sk.GKalaID RIGHT OUTER JOIN dbo.tblInv AS Inv ON Sk.GInvID = Inv.GInvID
    WHERE (Sk.OperDate < @FromDate) AND (Inv.GInvID IN (" + invIdList + @")) 
    AND (kala.GGroupID = @GGroupID OR @GGroupID IS NULL) 
    UNION ALL
    SELECT kala.KalaNo, kala.GKalaID, kala.KalaName, InvKalaTypeID, kala.GGroupID, kala.vahed1, kala.MojodiCtrl, kala.FaniNo, kala.KalaLabel, kala.PeygiriNo, kala.Length, kala.High, kala.Width, 
            kala.Weight, kala.HEIGHT, kala.SCALE, kala.barCode, Inv.InvCode, Inv.InvName, kala.KalaDesc, kala.KalaDesc2, kala.KalaDesc3, kala.KalaDesc4, kala.GroupName, 
            kala.code1, kala.name1, kala.code2, kala.name2, kala.code3, kala.name3, kala.code4, kala.name4, kala.code5, kala.name5, kala.code6, kala.name6, 
            YektaIdentity, YektaName, YektaDedicate, YektaDedicateName, YektaVahed, 0 AS FirstMojodi, 0 AS FirstMojodiPrice, Sk.Varede AS IncomeMojodi, 
			Sk.VaredePrice AS IncomeMojodiPrice, Sk.Sadere AS OutcomeMojodi, Sk.SaderePrice AS OutcomeMojodiPrice, Sk.OperName, 
            Sk.OperDate, Inv.GInvID, Sk.FinancialYear" + reverseOperands + @"
    FROM  #KalaService AS kala INNER JOIN #SndKala AS Sk ON kala.GKalaID = Sk.GKalaID RIGHT OUTER JOIN dbo.tblInv AS Inv ON Sk.GInvID = Inv.GInvID
    WHERE  (Sk.OperDate BETWEEN @FromDate AND @ToDate) AND (Sk.GInvID IN (" + invIdList + @")) 
           AND (kala.GGroupID = @GGroupID OR @GGroupID IS NULL)) AS MMM INNER JOIN
	InvKalaType ON InvKalaType.InvKalaTypeID = MMM.InvKalaTypeID OUTER APPLY (SELECT TOP 1 Price AS StandardUnitPrice FROM KalaStandardPrice WHERE FinancialYear = MMM.FinancialYear AND GKalaID = MMM.GKalaID) AS KSP 
		OUTER APPLY (SELECT TOP 1 SaleUnitPrice FROM #StatementPrice WHERE GKalaID = MMM.GKalaID) AS SF " + Reserved + @"
GROUP BY KalaNo, ISNULL(T2.Amount, 0), GKalaID, KalaName, InvKalaTypeName, GGroupID, vahed1, MojodiCtrl, FaniNo, KalaLabel, PeygiriNo, Length, High, Width, Weight, HEIGHT, SCALE, barCode, 
    InvCode, InvName, KalaDesc, KalaDesc2, KalaDesc3, KalaDesc4, GroupName, code1, name1, code2, name2, code3, name3, code4, code5, name5, code6, name6, name4, code5, name5, code6, name6, 
    YektaIdentity, YektaName, YektaDedicate, YektaDedicateName, YektaVahed, GInvID, FinancialYear, KSP.StandardUnitPrice, SaleUnitPrice" + reverseOperands;
            if (gGroupID == new Guid())
                command.Parameters.AddWithValue("@GGroupID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GGroupID", gGroupID);
            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            command.Parameters.AddWithValue("@FromDate", FromDate);
            command.Parameters.AddWithValue("@ToDate", ToDate);
            // RadyabiNo and SefareshNo are bound as given. The "= ''" tests inside #SndKala, not
            // NULL, are what switch those filters off.
            command.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
            command.Parameters.AddWithValue("@SefareshNo", SefareshNo);
            if (GCustomerGroupID == new Guid())
                command.Parameters.AddWithValue("@GCustomerGroupID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GCustomerGroupID", GCustomerGroupID);
            if (GBranchId == new Guid())
                command.Parameters.AddWithValue("@GBranchId", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GBranchId", GBranchId);
            command.CommandTimeout = int.MaxValue;
            List<MojodiReportModel> coll = new List<MojodiReportModel>();
            try
            {
            using (IDataReader iDataReader = command.ExecuteReader())
            {
            while (iDataReader.Read())
            {
                MojodiReportModel model = ConvertDataRowToObjectReport(iDataReader);
                model.KalaLabel = iDataReader["KalaLabel"].ToString();
                // Drops zero-remaining rows before the price reads, as in SelectReportKoli2.
                if ((!ShowZero) && (model.RemainMojodi == 0))
                    continue;
                if (iDataReader["StandardUnitPrice"] != DBNull.Value)
                    model.StandardUnitPrice = decimal.Parse(iDataReader["StandardUnitPrice"].ToString());
                model.RemainStandardPrice = model.RemainMojodi * model.StandardUnitPrice;
                if (iDataReader["SaleUnitPrice"] != DBNull.Value)
                    model.SaleUnitPrice = decimal.Parse(iDataReader["SaleUnitPrice"].ToString());
                model.RemainSalePrice = model.RemainMojodi * model.SaleUnitPrice;
                if (TafkikSefaresh == true)
                {
                    model.SefareshNo = iDataReader["SefareshNo"].ToString();
                    model.RadyabiNo = iDataReader["RadyabiNo"].ToString();
                }
                coll.Add(model);
            }
            }
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }

            return coll;
        }

        /// <summary>
        /// Runs the stored procedure usp_GetKalaReportTafkikOperkind for one warehouse and returns
        /// its first result table. If the procedure returns no tables, an empty DataTable is
        /// returned instead.
        /// </summary>
        public static DataTable SelectReportMojodiTafkikOperkind(Guid gInvID, int FinancialYear, string FromDate,
            string ToDate, string RadyabiNo, string SefareshNo, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            DataTable dt = new DataTable();
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_GetKalaReportTafkikOperkind";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            command.Parameters.AddWithValue("@FromDate", FromDate);
            command.Parameters.AddWithValue("@ToDate", ToDate);
            command.Parameters.AddWithValue("@RadyabiNo", RadyabiNo);
            command.Parameters.AddWithValue("@SefareshNo", SefareshNo);
            command.Parameters.AddWithValue("@GInvID", gInvID);
            command.CommandTimeout = int.MaxValue;
            // ExecuteDataset is given the configured command, and only Tables[0] of its result is
            // used.
            DataSet ds = DorsanexConnectionManager.ExecuteDataset(command);
            if (ds.Tables.Count > 0)
                dt = ds.Tables[0];
            return dt;
        }

        /// <summary>
        /// Runs usp_MojodiKalaByReportGroup and maps each row to a MojodiReportModel holding group
        /// code and name, warehouse name, and quantity, price and scale totals. InvIDs goes to the
        /// procedure as a single string, without the per-id split used by the inline reports.
        /// </summary>
        public static List<MojodiReportModel> SelectByReportGroup(Boolean TafkikAnbar, string ReportGroupID, string InvIDs, string InvName,
            int FinancialYear, string FromDate, string ToDate, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_MojodiKalaByReportGroup";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            command.Parameters.AddWithValue("@FromDate", FromDate);
            command.Parameters.AddWithValue("@ToDate", ToDate);
            command.Parameters.AddWithValue("@TafkikAnbar", TafkikAnbar);
            command.Parameters.AddWithValue("@InvIDs", InvIDs);
            command.Parameters.AddWithValue("@InvName", InvName);
            command.Parameters.AddWithValue("@ReportGroupID", ReportGroupID);
            command.CommandTimeout = int.MaxValue;
            // The reader is not in a using block. The rows are read and then the reader is closed
            // before the connection is handed back.
            IDataReader iDataReader = command.ExecuteReader();
            List<MojodiReportModel> coll = new List<MojodiReportModel>();
            while (iDataReader.Read())
            {
                MojodiReportModel model = new MojodiReportModel();
                model.GroupCode = iDataReader["GroupCode"].ToString();
                model.GroupName = iDataReader["GroupName"].ToString();
                model.InvName = iDataReader["InvName"].ToString();
                if (iDataReader["FirstMojodi"] != DBNull.Value)
                    model.FirstMojodi = decimal.Parse(iDataReader["FirstMojodi"].ToString());
                if (iDataReader["FirstMojodiPrice"] != DBNull.Value)
                    model.FirstMojodiPrice = decimal.Parse(iDataReader["FirstMojodiPrice"].ToString());
                if (iDataReader["IncomeMojodi"] != DBNull.Value)
                    model.IncomeMojodi = decimal.Parse(iDataReader["IncomeMojodi"].ToString());
                if (iDataReader["IncomeMojodiPrice"] != DBNull.Value)
                    model.IncomeMojodiPrice = decimal.Parse(iDataReader["IncomeMojodiPrice"].ToString());
                if (iDataReader["OutcomeMojodi"] != DBNull.Value)
                    model.OutcomeMojodi = decimal.Parse(iDataReader["OutcomeMojodi"].ToString());
                if (iDataReader["OutcomeMojodiPrice"] != DBNull.Value)
                    model.OutcomeMojodiPrice = decimal.Parse(iDataReader["OutcomeMojodiPrice"].ToString());
                if (iDataReader["FirstScale"] != DBNull.Value)
                    model.FirstScale = decimal.Parse(iDataReader["FirstScale"].ToString());
                if (iDataReader["IncomeScale"] != DBNull.Value)
                    model.IncomeScale = decimal.Parse(iDataReader["IncomeScale"].ToString());
                if (iDataReader["OutcomeScale"] != DBNull.Value)
                    model.OutcomeScale = decimal.Parse(iDataReader["OutcomeScale"].ToString());
                // Remain = First + Income - Outcome, applied separately to quantity, price and
                // scale. For example, scale 4 + 6 - 3 gives RemainScale 7. AvailableMojodi is not
                // derived here.
                model.RemainMojodi = model.FirstMojodi + model.IncomeMojodi - model.OutcomeMojodi;
                model.RemainMojodiPrice = model.FirstMojodiPrice + model.IncomeMojodiPrice - model.OutcomeMojodiPrice;
                model.RemainScale = model.FirstScale + model.IncomeScale - model.OutcomeScale;
                coll.Add(model);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return coll;

        }
        #endregion
    }
}
