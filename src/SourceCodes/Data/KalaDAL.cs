/*
 * Reads and writes item (Kala) rows in SQL Server, and turns stock receipts into accounting
 * voucher (Sanad) lines. Most methods take an optional connection, transaction and database name
 * and get a command from DorsanexConnectionManager.ConfigureCommand. They run one query or stored
 * procedure and map rows into KalaModel objects, mostly through ConvertDataRowToObject, then pass
 * the connection and the same transaction to CloseConnection. SaveReceiveSanadNew and
 * SaveReceiveSanad_ForTransfer load a receipt's items, build debit and credit lines, insert the
 * voucher through SanadData, then mark the receipt and run usp_ConvertTajmieSanadByGuid in the
 * caller's transaction. InsertToOtherDB opens its own connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;
using DORSANEX.CommonLibrary;
using JalnovoAccData;
using JalnovoAccModel;

namespace Inventory.Data
{
    /// <summary>
    /// Every member is static and the class keeps no fields. Each call depends only on its
    /// arguments and on the database that the passed or configured connection reaches, so methods
    /// can be called in any order. The save methods are the exception: they need the receipt and
    /// account models to be filled in first.
    /// </summary>
    public sealed class KalaDAL
    {
        /// <summary>
        /// Copies the reader's current row into a new KalaModel. The caller must already have
        /// called Read() and remains responsible for closing the reader. Every column named here
        /// must exist in the result set, because the reader's string indexer throws for an unknown
        /// column name. That is why many queries below add placeholder columns such as '' AS
        /// GroupCode or '' AS VarietyName. Plain string columns that hold NULL become empty
        /// strings, because DBNull.ToString() returns String.Empty.
        /// </summary>
        private static KalaModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            KalaModel iObject = new KalaModel();
            iObject.KalaNo = iDataReader["KalaNo"].ToString();
            iObject.KalaName = iDataReader["KalaName"].ToString();
            iObject.vahed1 = iDataReader["vahed1"].ToString();
            iObject.GroupCode = iDataReader["GroupCode"].ToString();
            iObject.GroupName = iDataReader["GroupName"].ToString();
            iObject.MojodiCtrl = iDataReader["MojodiCtrl"].ToString();
            iObject.FaniNo = iDataReader["FaniNo"].ToString();
            iObject.PeygiriNo = iDataReader["PeygiriNo"].ToString();
            iObject.Length = iDataReader["Length"].ToString();
            iObject.High = iDataReader["High"].ToString();
            iObject.Width = iDataReader["Width"].ToString();
            iObject.Weight = iDataReader["Weight"].ToString();
            iObject.KalaStatus = iDataReader["KalaStatus"].ToString();
            // Typed columns are read by turning the value into text and parsing it back. Each one
            // is guarded against DBNull, so a NULL leaves the model's default value in place
            // instead of throwing. Example: a NULL HEIGHT leaves HEIGHT at 0.
            if (iDataReader["HEIGHT"] != DBNull.Value)
                iObject.HEIGHT = int.Parse(iDataReader["HEIGHT"].ToString());
            if (iDataReader["SCALE"] != DBNull.Value)
                iObject.SCALE = int.Parse(iDataReader["SCALE"].ToString());
            if (iDataReader["Effective"] != DBNull.Value)
                iObject.Effective = bool.Parse(iDataReader["Effective"].ToString());
            iObject.barCode = iDataReader["barCode"].ToString();
            if (iDataReader["KalaBatch"] != DBNull.Value)
                iObject.KalaBatch = decimal.Parse(iDataReader["KalaBatch"].ToString());
            iObject.KalaDesc = iDataReader["KalaDesc"].ToString();
            iObject.KalaDesc2 = iDataReader["KalaDesc2"].ToString();
            iObject.KalaDesc3 = iDataReader["KalaDesc3"].ToString();
            iObject.KalaDesc4 = iDataReader["KalaDesc4"].ToString();
            iObject.IranCode = iDataReader["IranCode"].ToString();
            if (iDataReader["GKalaID"] != DBNull.Value)
                iObject.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value)
                iObject.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GParentID"] != DBNull.Value)
                iObject.GParentID = new Guid(iDataReader["GParentID"].ToString());
            if (iDataReader["GKalaUnitID"] != DBNull.Value)
                iObject.GKalaUnitID = new Guid(iDataReader["GKalaUnitID"].ToString());
            if (iDataReader["GGroupID"] != DBNull.Value)
                iObject.GGroupID = new Guid(iDataReader["GGroupID"].ToString());
            // InvKalaTypeID has no DBNull guard. A NULL here becomes an empty string, and
            // int.Parse then throws FormatException. Every query that feeds this converter must
            // therefore return a non-null value in this column.
            iObject.InvKalaTypeID = int.Parse(iDataReader["InvKalaTypeID"].ToString());
            if (iDataReader["KalaGroup"] != DBNull.Value)
                iObject.KalaGroup = bool.Parse(iDataReader["KalaGroup"].ToString());
            if (iDataReader["HaveWarranty"] != DBNull.Value)
                iObject.HaveWarranty = bool.Parse(iDataReader["HaveWarranty"].ToString());
            if (iDataReader["HaveDaghi"] != DBNull.Value)
                iObject.HaveDaghi = bool.Parse(iDataReader["HaveDaghi"].ToString());
            if (iDataReader["WarrantyMonth"] != DBNull.Value)
                iObject.WarrantyMonth = int.Parse(iDataReader["WarrantyMonth"].ToString());
            if (iDataReader["SerialForce"] != DBNull.Value)
                iObject.SerialForce = bool.Parse(iDataReader["SerialForce"].ToString());
            if (iDataReader["SerialPazir"] != DBNull.Value)
                iObject.SerialPazir = bool.Parse(iDataReader["SerialPazir"].ToString());
            if (iDataReader["SaleInternet"] != DBNull.Value)
                iObject.SaleInternet = bool.Parse(iDataReader["SaleInternet"].ToString());
            if (iDataReader["Maliat"] != DBNull.Value)
                iObject.Maliat = bool.Parse(iDataReader["Maliat"].ToString());
            if (iDataReader["KalaBatch"] != DBNull.Value)
                iObject.KalaBatch = decimal.Parse(iDataReader["KalaBatch"].ToString());
            if (iDataReader["TabletOrder"] != DBNull.Value)
                iObject.TabletOrder = int.Parse(iDataReader["TabletOrder"].ToString());
            if (iDataReader["Active"] != DBNull.Value)
                iObject.Active = bool.Parse(iDataReader["Active"].ToString());
            if (iDataReader["SaleInTablet"] != DBNull.Value)
                iObject.SaleInTablet = bool.Parse(iDataReader["SaleInTablet"].ToString());
            if (iDataReader["zaribTablet"] != DBNull.Value)
                iObject.zaribTablet = int.Parse(iDataReader["zaribTablet"].ToString());
            if (iDataReader["GVarietyId"] != DBNull.Value)
                iObject.GVarietyId = new Guid(iDataReader["GVarietyId"].ToString());
            // The lookup names VarietyName, BrandName, CountryName and ModelKalaName are read
            // without a guard, so they must be present in the result. Queries that read tblKala
            // directly and do not join those lookups supply them as empty-string literals for this
            // reason.
            iObject.VarietyName = iDataReader["VarietyName"].ToString();
            if (iDataReader["GBrandId"] != DBNull.Value)
                iObject.GBrandId = new Guid(iDataReader["GBrandId"].ToString());
            iObject.BrandName = iDataReader["BrandName"].ToString();
            if (iDataReader["GCountryId"] != DBNull.Value)
                iObject.GCountryId = new Guid(iDataReader["GCountryId"].ToString());
            iObject.CountryName = iDataReader["CountryName"].ToString();
            if (iDataReader["GModelKalaId"] != DBNull.Value)
                iObject.GModelKalaId = new Guid(iDataReader["GModelKalaId"].ToString());
            iObject.ModelKalaName = iDataReader["ModelKalaName"].ToString();
            iObject.KalaLabel = iDataReader["KalaLabel"].ToString();
            iObject.YektaIdentity = iDataReader["YektaIdentity"].ToString();
            iObject.YektaVahed = iDataReader["YektaVahed"].ToString();
            iObject.YektaName = iDataReader["YektaName"].ToString();
            iObject.YektaDedicate = iDataReader["YektaDedicate"].ToString();
            iObject.YektaDedicateName = iDataReader["YektaDedicateName"].ToString();
            return iObject;
        }

        /// <summary>
        /// Inserts one item through usp_tblKalaInsert and returns the Guid that the procedure
        /// yields in the first column of its first row. ExecuteScalar's result is converted to a
        /// string and parsed. If the procedure returns no row or a NULL, that string is empty and
        /// the Guid constructor throws FormatException. The procedure's parameter names must match
        /// the ones added here one for one.
        /// </summary>
        public static Guid Insert(KalaModel Kala, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The caller's connection and transaction go into the command, so the insert can join
            // work the caller has already started. With the default nulls and an empty name,
            // supplying the connection is left to the helper.
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_tblKalaInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            // AddWithValue infers each SQL type from the runtime value of the property. A string
            // property that holds null leaves the parameter without a value, and ADO.NET does not
            // send that as SQL NULL; only DBNull.Value is sent as SQL NULL. The Guid branches
            // below use DBNull.Value for that reason.
            cmd.Parameters.AddWithValue("@KalaNo", Kala.KalaNo);
            cmd.Parameters.AddWithValue("@KalaName", Kala.KalaName);
            cmd.Parameters.AddWithValue("@vahed1", Kala.vahed1);
            cmd.Parameters.AddWithValue("@MojodiCtrl", Kala.MojodiCtrl);
            cmd.Parameters.AddWithValue("@FaniNo", Kala.FaniNo);
            cmd.Parameters.AddWithValue("@PeygiriNo", Kala.PeygiriNo);
            cmd.Parameters.AddWithValue("@Length", Kala.Length);
            cmd.Parameters.AddWithValue("@High", Kala.High);
            cmd.Parameters.AddWithValue("@Width", Kala.Width);
            cmd.Parameters.AddWithValue("@Weight", Kala.Weight);
            cmd.Parameters.AddWithValue("@KalaStatus", Kala.KalaStatus);
            cmd.Parameters.AddWithValue("@HEIGHT", Kala.HEIGHT);
            cmd.Parameters.AddWithValue("@SCALE", Kala.SCALE);
            cmd.Parameters.AddWithValue("@Effective", Kala.Effective);
            cmd.Parameters.AddWithValue("@barCode", Kala.barCode);
            cmd.Parameters.AddWithValue("@KalaDesc", Kala.KalaDesc);
            cmd.Parameters.AddWithValue("@KalaDesc2", Kala.KalaDesc2);
            cmd.Parameters.AddWithValue("@KalaDesc3", Kala.KalaDesc3);
            cmd.Parameters.AddWithValue("@KalaDesc4", Kala.KalaDesc4);
            cmd.Parameters.AddWithValue("@IranCode", Kala.IranCode);
            // Only GCompanyID, GParentID, GKalaUnitID and GGroupID map Guid.Empty to DBNull, so an
            // unset reference is stored as NULL. GVarietyId, GBrandId, GCountryId and GModelKalaId
            // further down are sent as they are, whatever their value.
            if (Kala.GCompanyID == System.Guid.Empty)
                cmd.Parameters.AddWithValue("@GCompanyID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", Kala.GCompanyID);
            if (Kala.GParentID == System.Guid.Empty)
                cmd.Parameters.AddWithValue("@GParentID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GParentID", Kala.GParentID);
            if (Kala.GKalaUnitID == System.Guid.Empty)
                cmd.Parameters.AddWithValue("@GKalaUnitID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaUnitID", Kala.GKalaUnitID);
            if (Kala.GGroupID == System.Guid.Empty)
                cmd.Parameters.AddWithValue("@GGroupID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GGroupID", Kala.GGroupID);
            cmd.Parameters.AddWithValue("@InvKalaTypeID", Kala.InvKalaTypeID);
            cmd.Parameters.AddWithValue("@KalaGroup", Kala.KalaGroup);
            cmd.Parameters.AddWithValue("@HaveWarranty", Kala.HaveWarranty);
            cmd.Parameters.AddWithValue("@HaveDaghi", Kala.HaveDaghi);
            cmd.Parameters.AddWithValue("@WarrantyMonth", Kala.WarrantyMonth);
            cmd.Parameters.AddWithValue("@SerialForce", Kala.SerialForce);
            cmd.Parameters.AddWithValue("@SerialPazir", Kala.SerialPazir);
            cmd.Parameters.AddWithValue("@SaleInternet", Kala.SaleInternet);
            cmd.Parameters.AddWithValue("@Maliat", Kala.Maliat);
            cmd.Parameters.AddWithValue("@KalaBatch", Kala.KalaBatch);
            cmd.Parameters.AddWithValue("@Active", Kala.Active);
            cmd.Parameters.AddWithValue("@TabletOrder", Kala.TabletOrder);
            cmd.Parameters.AddWithValue("@SaleInTablet", Kala.SaleInTablet);
            cmd.Parameters.AddWithValue("@zaribTablet", Kala.zaribTablet);
            cmd.Parameters.AddWithValue("@GVarietyId", Kala.GVarietyId);
            cmd.Parameters.AddWithValue("@GBrandId", Kala.GBrandId);
            cmd.Parameters.AddWithValue("@GCountryId", Kala.GCountryId);
            cmd.Parameters.AddWithValue("@GModelKalaId", Kala.GModelKalaId);
            cmd.Parameters.AddWithValue("@KalaLabel", Kala.KalaLabel);
            cmd.Parameters.AddWithValue("@YektaIdentity", Kala.YektaIdentity);
            cmd.Parameters.AddWithValue("@YektaVahed", Kala.YektaVahed);
            cmd.Parameters.AddWithValue("@YektaName", Kala.YektaName);
            cmd.Parameters.AddWithValue("@YektaDedicate", Kala.YektaDedicate);
            cmd.Parameters.AddWithValue("@YektaDedicateName", Kala.YektaDedicateName);
            // SelPrice, BuyPrice and Amount are sent to the procedure, but ConvertDataRowToObject
            // never reads them back. Select reads the matching columns separately after the shared
            // mapping.
            cmd.Parameters.AddWithValue("@SelPrice", Kala.SelPrice);
            cmd.Parameters.AddWithValue("@BuyPrice", Kala.BuyPrice);
            cmd.Parameters.AddWithValue("@Amount", Kala.Amount);
            // The scalar is fetched while the command's connection is still open. Only after that
            // is the connection passed to CloseConnection, together with the same transaction the
            // caller supplied.
            Guid identity = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return identity;
        }

        /// <summary>
        /// Loads one item by GKalaID and returns null when no row matches. The query adds GroupCode
        /// and GroupName from KalaGroup. Besides the shared mapping, this method fills GroupID,
        /// which is parsed without a NULL guard. It also fills SelPrice, BuyPrice and Amount, each
        /// of which keeps its default when NULL. Only the first row is mapped if the view yields
        /// several rows for one id.
        /// </summary>
        public static KalaModel Select(System.Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The LEFT OUTER JOIN keeps items whose GGroupID has no KalaGroup row. GroupCode and
            // GroupName then come back NULL, and the converter turns them into empty strings.
            cmd.CommandText = @"SELECT Kala.*, dbo.KalaGroup.GroupCode, dbo.KalaGroup.GroupName 
FROM  dbo.View_KalaService AS Kala LEFT OUTER JOIN dbo.KalaGroup ON Kala.GGroupID = dbo.KalaGroup.GGroupID
WHERE [GKalaID] = @GKalaID";
            cmd.Parameters.AddWithValue("@GKalaID", gKalaID);
            IDataReader iDataReader = cmd.ExecuteReader();
            KalaModel Kala = null;
            if (iDataReader.Read())
            {
                Kala = ConvertDataRowToObject(iDataReader);
                Kala.GroupID = int.Parse(iDataReader["GroupID"].ToString());
                if (iDataReader["SelPrice"] != DBNull.Value)
                    Kala.SelPrice = decimal.Parse(iDataReader["SelPrice"].ToString());
                if (iDataReader["BuyPrice"] != DBNull.Value)
                    Kala.BuyPrice = decimal.Parse(iDataReader["BuyPrice"].ToString());
                if (iDataReader["Amount"] != DBNull.Value)
                    Kala.Amount = decimal.Parse(iDataReader["Amount"].ToString());
            }
            // The reader is closed before the connection is released. While a reader is open, the
            // same connection cannot run another command without multiple active result sets. This
            // matters when the caller passes one shared connection and transaction through several
            // of these calls.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Kala;
        }

        /// <summary>
        /// Returns the raw bytes of the item's kImage column. It returns null both when no item has
        /// this id and when the column is NULL, so callers cannot tell those two cases apart from
        /// the result.
        /// </summary>
        public static byte[] SelectImage(System.Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT [kImage] FROM tblKala WHERE GKalaID = @GKalaID";
            cmd.Parameters.AddWithValue("@GKalaID", gKalaID);
            IDataReader iDataReader = cmd.ExecuteReader();
            byte[] Kala = null;
            if (iDataReader.Read())
                if (iDataReader["kImage"] != DBNull.Value)
                    Kala = (byte[])iDataReader["kImage"];
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Kala;
        }
        
        /// <summary>
        /// Lists every item that usp_tblKalaSelectByGGroupID returns for a group, one model per
        /// row, in the procedure's order. An unknown group gives an empty list, never null. Unlike
        /// the other Guid filters in this file, Guid.Empty is passed as an actual value here rather
        /// than as DBNull.
        /// </summary>
        public static List<KalaModel> SelectByGGroupID(System.Guid gGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
	        cmd.CommandText = "usp_tblKalaSelectByGGroupID";
	        cmd.CommandType = CommandType.StoredProcedure;
	        cmd.Parameters.AddWithValue("@GGroupID",gGroupID); 
            IDataReader iDataReader = cmd.ExecuteReader();
            List<KalaModel> lstObject = new List<KalaModel>(); 
            while (iDataReader.Read())
                lstObject.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
	        return lstObject;
        }

        /// <summary>
        /// Returns the first column of the first row from usp_tblKalaSelectByGGroupIDTop without
        /// any typing. ExecuteScalar gives null when there is no row and DBNull.Value when that
        /// cell is NULL, so callers must test for both before converting. An empty group id is sent
        /// as NULL, and what NULL means is up to the procedure.
        /// </summary>
        public static object SelectByGGroupIDTop(System.Guid gGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_tblKalaSelectByGGroupIDTop";
            cmd.CommandType = CommandType.StoredProcedure;
            if (gGroupID == System.Guid.Empty)
                cmd.Parameters.AddWithValue("@GGroupID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GGroupID", gGroupID);
            object iObject = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return iObject;
        }

        /// <summary>
        /// Lists the items from usp_tblKalaSelectAll. For each one it adds the sale price and
        /// twenty attribute descriptions, all of which the result set must contain. SalePrice is
        /// parsed without a NULL guard, so a NULL price makes decimal.Parse throw FormatException
        /// and ends the whole listing. The AttribDesc columns become empty strings when NULL.
        /// </summary>
        public static List<KalaModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_tblKalaSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            IDataReader iDataReader = cmd.ExecuteReader();
            List<KalaModel> kalaList = new List<KalaModel>();
            while (iDataReader.Read())
            {
                KalaModel Kala = ConvertDataRowToObject(iDataReader);
                // The procedure's SalePrice column is stored in the model's SelPrice property. It
                // is the only price this listing fills.
                Kala.SelPrice = decimal.Parse(iDataReader["SalePrice"].ToString());
                
                Kala.AttribDesc1 = iDataReader["AttribDesc1"].ToString();
                Kala.AttribDesc2 = iDataReader["AttribDesc2"].ToString();
                Kala.AttribDesc3 = iDataReader["AttribDesc3"].ToString();
                Kala.AttribDesc4 = iDataReader["AttribDesc4"].ToString();
                Kala.AttribDesc5 = iDataReader["AttribDesc5"].ToString();
                Kala.AttribDesc6 = iDataReader["AttribDesc6"].ToString();
                Kala.AttribDesc7 = iDataReader["AttribDesc7"].ToString();
                Kala.AttribDesc8 = iDataReader["AttribDesc8"].ToString();
                Kala.AttribDesc9 = iDataReader["AttribDesc9"].ToString();
                Kala.AttribDesc10 = iDataReader["AttribDesc10"].ToString();
                Kala.AttribDesc11 = iDataReader["AttribDesc11"].ToString();
                Kala.AttribDesc12 = iDataReader["AttribDesc12"].ToString();
                Kala.AttribDesc13 = iDataReader["AttribDesc13"].ToString();
                Kala.AttribDesc14 = iDataReader["AttribDesc14"].ToString();
                Kala.AttribDesc15 = iDataReader["AttribDesc15"].ToString();
                Kala.AttribDesc16 = iDataReader["AttribDesc16"].ToString();
                Kala.AttribDesc17 = iDataReader["AttribDesc17"].ToString();
                Kala.AttribDesc18 = iDataReader["AttribDesc18"].ToString();
                Kala.AttribDesc19 = iDataReader["AttribDesc19"].ToString();
                Kala.AttribDesc20 = iDataReader["AttribDesc20"].ToString();
                
                kalaList.Add(Kala);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return kalaList;
        }

        /// <summary>
        /// Builds a lookup from item id to the Price of that item's most recent StatementDiscount
        /// line. Items without any discount line are absent from the dictionary, so callers should
        /// use TryGetValue or ContainsKey. The dictionary is built fresh on every call.
        /// </summary>
        public static Dictionary<Guid, decimal> SelectLatestStatementDiscounts(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The leading semicolon ends any statement before WITH, which T-SQL requires for a
            // common table expression. ROW_NUMBER restarts for each GKalaID and orders that item's
            // lines by StartDate, then StatementDiscountNo, then the detail id, all descending.
            // RowNo 1 is therefore the newest line. Example: two lines with equal StartDate and
            // statement numbers 4 and 7 keep the price from statement 7.
            cmd.CommandText = @";WITH LatestDiscount AS
(
    SELECT SD.GKalaID,
           SD.Price,
           ROW_NUMBER() OVER
           (
               PARTITION BY SD.GKalaID
               ORDER BY SDM.StartDate DESC,
                        SDM.StatementDiscountNo DESC,
                        SD.StatementDiscountID DESC
           ) AS RowNo
    FROM dbo.StatementDiscount AS SD
    INNER JOIN dbo.StatementDiscountMain AS SDM
        ON SD.GStatementDiscountMainID = SDM.GStatementDiscountMainID
)
SELECT GKalaID, Price
FROM LatestDiscount
WHERE RowNo = 1";

            IDataReader sqlData = cmd.ExecuteReader();
            Dictionary<Guid, decimal> dictionary = new Dictionary<Guid, decimal>();
            while (sqlData.Read())
            {
                Guid gKalaId;
                decimal price;
                // Rows whose id or price do not parse are skipped silently. The indexer assignment
                // overwrites a repeated key instead of throwing as Add would, although the RowNo =
                // 1 filter already leaves one row per item.
                if (Guid.TryParse(sqlData["GKalaID"].ToString(), out gKalaId) && decimal.TryParse(sqlData["Price"].ToString(), out price))
                    dictionary[gKalaId] = price;
            }

            sqlData.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return dictionary;
        }

        /// <summary>
        /// Lists every discount-statement line for one item, with its branch, customer group and
        /// price-type names. Newest statements come first, ordered by StartDate and then
        /// StatementDiscountNo, and lines within a statement follow ascending FromQuantity. The
        /// lookups are LEFT OUTER JOINs wrapped in ISNULL, so a missing branch, group or price type
        /// gives an empty name rather than dropping the line.
        /// </summary>
        public static List<KalaStatementDiscountReportModel> SelectStatementDiscountByGKalaId(Guid gKalaId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT SDM.StatementDiscountNo,
       ISNULL(B.BranchName, '') AS BranchName,
       ISNULL(CG.GroupName, '') AS CustomerGroupName,
       SDM.StartDate,
       SDM.EndDate,
       SD.FromQuantity,
       SD.ToQuantity,
       SD.Price AS DiscountPercent,
       ISNULL(PT.PriceTypeName, '') AS PriceTypeName,
       ISNULL(SDM.StatementDiscountDesc, '') AS StatementDiscountDesc
FROM dbo.StatementDiscountMain AS SDM
INNER JOIN dbo.StatementDiscount AS SD
    ON SDM.GStatementDiscountMainID = SD.GStatementDiscountMainID
LEFT OUTER JOIN dbo.Branches AS B
    ON SDM.GBranchId = B.GBranchId
LEFT OUTER JOIN dbo.CustomerGroup AS CG
    ON SD.GCustomerGroupID = CG.GCustomerGroupID
LEFT OUTER JOIN dbo.PriceType AS PT
    ON SD.PriceTypeCode = PT.PriceTypeCode
WHERE SD.GKalaID = @GKalaID
ORDER BY SDM.StartDate DESC, SDM.StatementDiscountNo DESC, SD.FromQuantity";
            cmd.Parameters.AddWithValue("@GKalaID", gKalaId);

            IDataReader sqlData = cmd.ExecuteReader();
            List<KalaStatementDiscountReportModel> lstObject = new List<KalaStatementDiscountReportModel>();
            while (sqlData.Read())
            {
                KalaStatementDiscountReportModel iObject = new KalaStatementDiscountReportModel();
                iObject.StatementDiscountNo = sqlData["StatementDiscountNo"].ToString();
                iObject.BranchName = sqlData["BranchName"].ToString();
                iObject.CustomerGroupName = sqlData["CustomerGroupName"].ToString();
                // The start and end dates are copied as text exactly as the database renders them,
                // and no date parsing happens here. A NULL EndDate becomes an empty string.
                iObject.StartDate = sqlData["StartDate"].ToString();
                iObject.EndDate = sqlData["EndDate"].ToString();
                decimal value;
                // TryParse turns NULL or unparsable quantities and percentages into zero instead
                // of throwing. The value stored in DiscountPercent is the StatementDiscount.Price
                // column, renamed by the query's alias.
                iObject.FromQuantity = decimal.TryParse(sqlData["FromQuantity"].ToString(), out value) ? value : decimal.Zero;
                iObject.ToQuantity = decimal.TryParse(sqlData["ToQuantity"].ToString(), out value) ? value : decimal.Zero;
                iObject.DiscountPercent = decimal.TryParse(sqlData["DiscountPercent"].ToString(), out value) ? value : decimal.Zero;
                iObject.PriceTypeName = sqlData["PriceTypeName"].ToString();
                iObject.StatementDiscountDesc = sqlData["StatementDiscountDesc"].ToString();

                lstObject.Add(iObject);
            }

            sqlData.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstObject;
        }

        /// <summary>
        /// Returns one page of at most 100 items that are flagged SaleInTablet = 1 and were
        /// recorded as changed since LastUpdatedDate. An item counts as changed when its GKalaID
        /// appears as GOperId in a SyncLastUpdate row whose LastUpdatedDate is at or after the
        /// argument. The date is passed as a string, so its comparison follows the column's type.
        /// </summary>
        public static List<KalaModel> SelectByPartition(int i, string LastUpdatedDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Rows are numbered by KalaNo inside the filtered set before paging, so each page
            // number maps to a fixed slice of that order. The six empty literals exist only so
            // ConvertDataRowToObject finds every column it reads; all other columns must come from
            // tblKala.*.
            cmd.CommandText = @"SELECT * FROM (
	SELECT  ROW_NUMBER() OVER (ORDER BY KalaNo) AS RowNumer, tblKala.*, '' AS GroupCode, '' AS GroupName, '' AS VarietyName, '' AS BrandName, '' AS CountryName, '' AS ModelKalaName
	FROM   dbo.tblKala
	WHERE SaleInTablet = 1 AND GKalaID IN (SELECT GOperId FROM SyncLastUpdate WHERE LastUpdatedDate >= @LastUpdatedDate)) AS KKala
WHERE RowNumer BETWEEN @FromCode AND @ToCode";
            // Page i covers row numbers i*100+1 through (i+1)*100, inclusive because of BETWEEN.
            // Example: i = 0 gives 1 to 100, and i = 2 gives 201 to 300. A page past the end
            // returns an empty list, which a caller can use to stop paging.
            cmd.Parameters.AddWithValue("@FromCode", (i * 100) + 1);
            cmd.Parameters.AddWithValue("@ToCode", (i + 1) * 100);
            cmd.Parameters.AddWithValue("@LastUpdatedDate", LastUpdatedDate);
            IDataReader iDataReader = cmd.ExecuteReader();
            List<KalaModel> lstObject = new List<KalaModel>();
            while (iDataReader.Read())
            {
                lstObject.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstObject;
        }

        /// <summary>
        /// Lists the items that usp_tblKalaSelectAllBySaleInternet returns for the given flag,
        /// mapped by the shared converter. The result set must therefore carry every column the
        /// converter reads. No match gives an empty list.
        /// </summary>
        public static List<KalaModel> SelectAllBySaleInternet(bool SaleInternet, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_tblKalaSelectAllBySaleInternet";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@SaleInternet", SaleInternet);
            List<KalaModel> kalaList = new List<KalaModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                kalaList.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return kalaList;
        }

        public static void Update(KalaModel Kala, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
	        cmd.CommandText = "usp_tblKalaUpdate";
	        cmd.CommandType = CommandType.StoredProcedure;
	        cmd.Parameters.AddWithValue("@KalaNo",Kala.KalaNo); 
	        cmd.Parameters.AddWithValue("@KalaName",Kala.KalaName); 
	        cmd.Parameters.AddWithValue("@vahed1",Kala.vahed1); 
	        cmd.Parameters.AddWithValue("@MojodiCtrl",Kala.MojodiCtrl); 
	        cmd.Parameters.AddWithValue("@FaniNo",Kala.FaniNo); 
	        cmd.Parameters.AddWithValue("@PeygiriNo",Kala.PeygiriNo); 
	        cmd.Parameters.AddWithValue("@Length",Kala.Length); 
	        cmd.Parameters.AddWithValue("@High",Kala.High); 
	        cmd.Parameters.AddWithValue("@Width",Kala.Width); 
	        cmd.Parameters.AddWithValue("@Weight",Kala.Weight); 
	        cmd.Parameters.AddWithValue("@KalaStatus",Kala.KalaStatus); 
	        cmd.Parameters.AddWithValue("@HEIGHT",Kala.HEIGHT); 
	        cmd.Parameters.AddWithValue("@SCALE",Kala.SCALE); 
	        cmd.Parameters.AddWithValue("@Effective",Kala.Effective); 
	        cmd.Parameters.AddWithValue("@barCode",Kala.barCode); 
	        cmd.Parameters.AddWithValue("@KalaDesc",Kala.KalaDesc); 
	        cmd.Parameters.AddWithValue("@KalaDesc2",Kala.KalaDesc2); 
	        cmd.Parameters.AddWithValue("@KalaDesc3",Kala.KalaDesc3); 
	        cmd.Parameters.AddWithValue("@KalaDesc4",Kala.KalaDesc4); 
	        cmd.Parameters.AddWithValue("@IranCode",Kala.IranCode);
            if (Kala.GKalaID == System.Guid.Empty)
                cmd.Parameters.AddWithValue("@GKalaID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaID", Kala.GKalaID);
            if (Kala.GCompanyID == System.Guid.Empty)
                cmd.Parameters.AddWithValue("@GCompanyID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", Kala.GCompanyID);
            if (Kala.GParentID == System.Guid.Empty)
                cmd.Parameters.AddWithValue("@GParentID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GParentID", Kala.GParentID);
            if (Kala.GKalaUnitID == System.Guid.Empty)
                cmd.Parameters.AddWithValue("@GKalaUnitID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaUnitID", Kala.GKalaUnitID);
            if (Kala.GGroupID == System.Guid.Empty)
                cmd.Parameters.AddWithValue("@GGroupID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GGroupID", Kala.GGroupID);
	        cmd.Parameters.AddWithValue("@InvKalaTypeID",Kala.InvKalaTypeID); 
            cmd.Parameters.AddWithValue("@KalaGroup", Kala.KalaGroup);
            cmd.Parameters.AddWithValue("@HaveWarranty", Kala.HaveWarranty);
            cmd.Parameters.AddWithValue("@HaveDaghi", Kala.HaveDaghi);
            cmd.Parameters.AddWithValue("@WarrantyMonth", Kala.WarrantyMonth);
            cmd.Parameters.AddWithValue("@SerialForce", Kala.SerialForce);
            cmd.Parameters.AddWithValue("@SerialPazir", Kala.SerialPazir);
            // From here on the parenthesised arguments are plain values. SelPrice, BuyPrice and
            // Amount are sent here too, although the shared reader never fills them back.
            cmd.Parameters.AddWithValue("@SaleInternet", (Kala.SaleInternet));
            cmd.Parameters.AddWithValue("@Maliat", (Kala.Maliat));
            cmd.Parameters.AddWithValue("@KalaBatch", (Kala.KalaBatch));
            cmd.Parameters.AddWithValue("@Active", (Kala.Active));
            cmd.Parameters.AddWithValue("@TabletOrder", (Kala.TabletOrder));
            cmd.Parameters.AddWithValue("@SaleInTablet", (Kala.SaleInTablet));
            cmd.Parameters.AddWithValue("@zaribTablet", (Kala.zaribTablet));
            cmd.Parameters.AddWithValue("@GVarietyId", (Kala.GVarietyId));
            cmd.Parameters.AddWithValue("@GBrandId", (Kala.GBrandId));
            cmd.Parameters.AddWithValue("@GCountryId", (Kala.GCountryId));
            cmd.Parameters.AddWithValue("@GModelKalaId", (Kala.GModelKalaId));
            cmd.Parameters.AddWithValue("@KalaLabel", (Kala.KalaLabel));
            cmd.Parameters.AddWithValue("@YektaIdentity", (Kala.YektaIdentity));
            cmd.Parameters.AddWithValue("@YektaVahed", (Kala.YektaVahed));
            cmd.Parameters.AddWithValue("@YektaName", (Kala.YektaName));
            cmd.Parameters.AddWithValue("@YektaDedicate", (Kala.YektaDedicate));
            cmd.Parameters.AddWithValue("@YektaDedicateName", (Kala.YektaDedicateName));
            cmd.Parameters.AddWithValue("@SelPrice", (Kala.SelPrice));
            cmd.Parameters.AddWithValue("@BuyPrice", (Kala.BuyPrice));
            cmd.Parameters.AddWithValue("@Amount", (Kala.Amount));
	        cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Overwrites only the KalaDesc2 column of one item with the given text. The argument is
        /// named KalaDesc, but the statement targets KalaDesc2. No other column changes, and an
        /// unknown id matches no row without any error.
        /// </summary>
        public static void UpdateKalaDesc(Guid GKalaId, string KalaDesc, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "UPDATE tblKala SET KalaDesc2 = @KalaDesc WHERE GKalaId = @GKalaId";
            cmd.Parameters.AddWithValue("@GKalaId", GKalaId);
            cmd.Parameters.AddWithValue("@KalaDesc", KalaDesc);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes one item through usp_tblKalaDelete, sending Guid.Empty as NULL. Nothing is
        /// returned, so callers cannot tell from here whether a row was removed.
        /// </summary>
        public static void Delete(System.Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
	        cmd.CommandText = "usp_tblKalaDelete";
	        cmd.CommandType = CommandType.StoredProcedure;
            if (gKalaID == System.Guid.Empty)
                cmd.Parameters.AddWithValue("@GKalaID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaID", gKalaID);
	        cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes through usp_tblKalaDeleteByGGroupID, keyed by a group id, with Guid.Empty sent
        /// as NULL. How many rows go, and what NULL means, is decided by the procedure.
        /// </summary>
        public static void DeleteByGGroupID(System.Guid gGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "") 
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
	        cmd.CommandText = "usp_tblKalaDeleteByGGroupID";
	        cmd.CommandType = CommandType.StoredProcedure;
            if (gGroupID == System.Guid.Empty)
                cmd.Parameters.AddWithValue("@GGroupID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GGroupID", gGroupID);
	        cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Finds an active item by its code, but only when the item's group is assigned to user
        /// GuCode in KalaGroupUser. It returns null when the code is unknown, the item is inactive,
        /// or the group is not one of the user's. When a code exists in more than one visible
        /// group, only the first row is mapped.
        /// </summary>
        public static KalaModel SelectByKalaNo(string kalaNo, System.Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The first statement copies the user's group ids into the temp table #KGU, and the
            // second joins against it. Both statements run as one batch on one command, so the
            // temp table exists while the join reads it. GroupCode and GroupName come from
            // KalaGroup, and the four name columns are empty literals for the converter.
            cmd.CommandText = @"SELECT GKalaGroupId INTO #KGU FROM KalaGroupUser WHERE GuCode = @GuCode

SELECT dbo.tblKala.*, '' AS VarietyName, '' AS BrandName, '' AS CountryName, '' AS ModelKalaName, dbo.KalaGroup.GroupCode, dbo.KalaGroup.GroupName
FROM  dbo.tblKala INNER JOIN #KGU ON tblKala.GGroupID = #KGU.GKalaGroupId LEFT OUTER JOIN 
      dbo.KalaGroup ON dbo.tblKala.GGroupID = dbo.KalaGroup.GGroupID
WHERE kalaNo = @KalaNo AND Active = 1";
            cmd.Parameters.AddWithValue("@KalaNo", kalaNo);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            
            IDataReader iDataReader = cmd.ExecuteReader();
            KalaModel Kala = null;
            if (iDataReader.Read())
                Kala = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Kala;
        }

        /// <summary>
        /// Returns true when at least one buy-invoice item row refers to this integer KalaID. "TOP
        /// 1 1" stops at the first match and selects only a constant, so the answer depends on
        /// whether a row exists, not on its contents.
        /// </summary>
        public static bool SelecttblBuyFactorItemsByKalaID(int kalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "Select Top 1 1 From tblBuyFactorItems Where KalaID = @KalaID";
            cmd.Parameters.AddWithValue("@KalaID", kalaID);
            IDataReader iDataReader = cmd.ExecuteReader();
            bool chk = false;
            if (iDataReader.Read())
                chk = true;
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return chk;
        }

        /// <summary>
        /// Same check as above against the sale-invoice item table: true when any row there uses
        /// this integer KalaID.
        /// </summary>
        public static bool SelecttbltblSelFactorItemsByKalaID(int kalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "Select Top 1 1 From tblSelFactorItems Where KalaID = @KalaID";
            cmd.Parameters.AddWithValue("@KalaID", kalaID);
            IDataReader iDataReader = cmd.ExecuteReader();
            bool chk = false;
            if (iDataReader.Read())
                chk = true;
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return chk;
        }

        /// <summary>
        /// Same check against the buy-return item table: true when any row there uses this integer
        /// KalaID.
        /// </summary>
        public static bool SelecttblRetBuyFactorItemsByKalaID(int kalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "Select Top 1 1 From tblRetBuyFactorItems Where KalaID = @KalaID";
            cmd.Parameters.AddWithValue("@KalaID", kalaID);
            IDataReader iDataReader = cmd.ExecuteReader();
            bool chk = false;
            if (iDataReader.Read())
                chk = true;
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return chk;
        }

        /// <summary>
        /// Same check against the sale-return item table: true when any row there uses this integer
        /// KalaID.
        /// </summary>
        public static bool SelecttblRetSelFactorItemsByKalaID(int kalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "Select Top 1 1 From tblRetSelFactorItems Where KalaID = @KalaID";
            cmd.Parameters.AddWithValue("@KalaID", kalaID);
            IDataReader iDataReader = cmd.ExecuteReader();
            bool chk = false;
            if (iDataReader.Read())
                chk = true;
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return chk;
        }

        /// <summary>
        /// Replaces the kImage column of the item that has this integer KalaID, leaving every other
        /// column unchanged. The connection comes from the three optional arguments, the same way
        /// as everywhere else in this class.
        /// </summary>
        public static void UpdateKalaImage(int kalaID, byte[] kImage, string StrCnn, SqlConnection sqlcon = null, SqlTransaction sqlTran = null , string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"UPDATE tblKala set kImage=@kImage where KalaID=@kalaID";
            cmd.Parameters.AddWithValue("kImage", kImage);
            cmd.Parameters.AddWithValue("KalaID", kalaID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns true when at least one item has GGroupID equal to the given group id. Only
        /// whether a row exists is checked, never how many rows there are.
        /// </summary>
        public static bool GroupKalaHaveKala(System.Guid GKalaGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null , string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT TOP 1 1 FROM TblKala WHERE GGroupID = @GGroupID";
            cmd.Parameters.AddWithValue("@GGroupID", GKalaGroupID);            
            bool chk = false;
            IDataReader iDataReader = cmd.ExecuteReader();
            if (iDataReader.Read())
                chk = true;
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return chk;
        }

        /// <summary>
        /// Returns true when an item other than gKalaId already uses this KalaNo. Excluding the row
        /// being edited lets an item keep its own code. Example: if items X and Y both have code
        /// 1001, checking X returns true; if only X has it, false. For a new item, pass an id that
        /// belongs to no row so that every existing use of the code counts.
        /// </summary>
        public static bool IsDuplicate(string KalaNo, System.Guid gKalaId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null , string DatabaseName = "")
        {
            bool chk = false;
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT TOP 1 1 FROM TblKala WHERE KalaNo = @KalaNo AND gKalaId <> @gKalaId";
            cmd.Parameters.AddWithValue("@KalaNo", KalaNo);
            cmd.Parameters.AddWithValue("@gKalaId", gKalaId);
            IDataReader iDataReader = cmd.ExecuteReader();
            if (iDataReader.Read())
                chk = true;
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return chk;
        }

        /// <summary>
        /// The same duplicate test applied to KalaName. The item gKalaId is excluded, and any other
        /// row with the identical name makes the result true.
        /// </summary>
        public static bool IsDuplicateKalaName(string KalaName, System.Guid gKalaId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null , string DatabaseName = "")
        {            
            bool chk = false;
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT TOP 1 1 FROM TblKala WHERE KalaName = @KalaName AND gKalaId <> @gKalaId";
            cmd.Parameters.AddWithValue("@KalaName", KalaName);
            cmd.Parameters.AddWithValue("@gKalaId", gKalaId);
            IDataReader iDataReader = cmd.ExecuteReader();
            if (iDataReader.Read())
                chk = true;
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return chk;
        }

        /// <summary>
        /// Computes the next serial number for item codes in a group. The serial part sits after a
        /// fixed-width prefix whose width comes from m_GroupKalaLenght and PropCount. The result is
        /// only the number as text without leading zeros, for example "13" rather than "0013", so
        /// the caller must pad it and build the full code.
        /// </summary>
        public static string GetNextKalaCode(Guid gGroupId, GroupKalaLenghtModel m_GroupKalaLenght, int PropCount, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Cnt is the count of leading characters before the serial: PropCount plus the six
            // group-level lengths. Example: PropCount 0 and group lengths 2, 3, 0, 0, 0, 0 give
            // Cnt 5, so the serial starts at character 6.
            var Cnt = PropCount + m_GroupKalaLenght.GroupKala1 + m_GroupKalaLenght.GroupKala2 + m_GroupKalaLenght.GroupKala3 + m_GroupKalaLenght.GroupKala4 + m_GroupKalaLenght.GroupKala5 + m_GroupKalaLenght.GroupKala6;
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Start and length are built into the text from integers; only the group id is a
            // parameter. ISNUMERIC keeps codes whose slice is numeric, MAX takes the largest, and
            // + 1 gives the next. With no qualifying code, ISNULL yields 0 + 1 = 1. Example: Cnt
            // 5, SerialLength 4, codes 123450007 and 123450012 give slices 0007 and 0012, so the
            // result is 13.
            cmd.CommandText =
@"SELECT ISNULL(MAX(CAST(SUBSTRING(KalaNo, " + (Cnt + 1) + ", " + m_GroupKalaLenght.SerialLength + @") AS BIGINT)), 0) + 1 AS KalaNo 
FROM TblKala 
WHERE ISNUMERIC(SUBSTRING(KalaNo, " + (Cnt + 1) + ", " + m_GroupKalaLenght.SerialLength + @")) = 1 
    AND	GGroupID = @GGroupId";
            string strKalaNo = string.Empty;
            cmd.Parameters.AddWithValue("@GGroupId", gGroupId);
            IDataReader iDataReader = cmd.ExecuteReader();
            // Only the read sits inside the try. An exception raised while reading falls back to
            // "1", but errors thrown by ExecuteReader itself still reach the caller.
            try
            {
                if (iDataReader.Read())
                    strKalaNo = iDataReader["KalaNo"].ToString();
            }
            catch
            {
                strKalaNo = "1";
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return strKalaNo;
        }

        /// <summary>
        /// Replaces the kImage column of the item with this GKalaID and leaves the rest of the row
        /// unchanged. This overload is keyed by the Guid id instead of the integer KalaID.
        /// </summary>
        public static void UpdateKalaImage(Guid GkalaID, byte[] kImage, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"UPDATE tblKala set kImage = @kImage WHERE GKalaID = @GkalaID";
            cmd.Parameters.AddWithValue("kImage", kImage);
            cmd.Parameters.AddWithValue("GKalaID", GkalaID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Looks up an active item by barcode, limited to items that have a KalaOrderPoint row for
        /// warehouse gInvID. It fills the stock balance for that warehouse and financial year. It
        /// returns null when nothing matches, and maps only the first row when several items match.
        /// </summary>
        public static Inventory.Entity.KalaModel SelectByBarCode(string BarCode, System.Guid gInvID, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // In "@Barcode LIKE Barcode + '%'" the stored barcode acts as the pattern. A stored
            // code therefore matches any scanned text that begins with it: stored 123 matches
            // scanned 123456 but not 12. The OUTER APPLY adds up Varede minus Sadere over
            // View_SanadKala for this item.
            cmd.CommandText = @"SELECT View_KalaService.*, '' AS GroupCode, '' As SefareshNo, '' AS RadyabiNo, ISNULL(T1.Amount, 0) AS TAmount  
FROM View_KalaService INNER JOIN dbo.KalaOrderPoint ON View_KalaService.GKalaID = dbo.KalaOrderPoint.GKalaId OUTER APPLY 
	(SELECT SUM(dbo.View_SanadKala.Varede) - SUM(dbo.View_SanadKala.Sadere) AS Amount
	 FROM dbo.View_SanadKala 
	 WHERE View_KalaService.GKalaID = dbo.View_SanadKala.GKalaID
	     AND  dbo.View_SanadKala.FinancialYear = @FinancialYear
	     AND  dbo.View_SanadKala.GInvID = @GInvID OR @GInvID IS NULL) AS T1
WHERE KalaOrderPoint.GInvID = @GInvID AND Active = 1
    AND View_KalaService.GKalaID IN (SELECT GKalaId FROM KalaBarcode WHERE @Barcode LIKE Barcode + '%')";
            cmd.Parameters.AddWithValue("@BarCode", BarCode);
            cmd.Parameters.AddWithValue("@GInvID", gInvID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            IDataReader iDataReader = cmd.ExecuteReader();
            KalaModel Kala = null;
            if (iDataReader.Read())
            {
                // Only the ids, code, name, unit, barcode, batch size and stock are filled. Every
                // other property keeps its default, so callers must not treat the result as a
                // complete item.
                Kala = new KalaModel();
                Kala.KalaID = int.Parse(iDataReader["KalaID"].ToString());
                Kala.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
                Kala.KalaNo = iDataReader["KalaNo"].ToString();
                Kala.KalaName = iDataReader["KalaName"].ToString();
                Kala.vahed1 = iDataReader["vahed1"].ToString();
                Kala.barCode = iDataReader["BarCode"].ToString();
                if (iDataReader["KalaBatch"] != DBNull.Value)
                    Kala.KalaBatch = decimal.Parse(iDataReader["KalaBatch"].ToString());

                // TAmount is the OUTER APPLY's net quantity, which ISNULL turns into 0 when the
                // item has no movements. It is never NULL, so the unguarded parse cannot meet an
                // empty string.
                Kala.Amount = decimal.Parse(iDataReader["TAmount"].ToString());
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Kala;
        }

        /// <summary>
        /// Looks up an item by exact barcode within the groups the current setup allows. It returns
        /// null when nothing matches, and otherwise maps only the first row. Items with GroupID 0
        /// are found whatever the warehouse.
        /// </summary>
        public static KalaModel SelectByBarCode(string Barcode, Guid GInvID, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The group filter depends on the system type. On Aplus.Nira, #KGU holds the groups
            // assigned to GuCode. Otherwise it holds every group that has an item in
            // View_KalaService, so the join removes nothing.
            string qry = "SELECT DISTINCT GGroupID AS GKalaGroupId INTO #KGU FROM View_KalaService";
            if (AHelper.SystemType == Aplus.Nira)
                qry = "SELECT GKalaGroupId INTO #KGU FROM KalaGroupUser WHERE GuCode = @GuCode";

            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The first SELECT returns active items with an order point at the warehouse, or at
            // any warehouse when @GInvID is NULL. UNION ALL then adds items with GroupID 0 without
            // any warehouse or Active test. Both halves require an exact, non-blank barcode match,
            // so an empty barcode never matches.
            cmd.CommandText = qry + @"

SELECT View_KalaService.*, '' AS GroupCode, '' AS SefareshNo, '' AS RadyabiNo  
FROM View_KalaService INNER JOIN #KGU ON View_KalaService.GGroupID = #KGU.GKalaGroupId INNER JOIN 
    dbo.KalaOrderPoint ON View_KalaService.GKalaID = dbo.KalaOrderPoint.GKalaId
WHERE (KalaOrderPoint.GInvID = @GInvID OR @GInvID IS NULL) AND Active = 1
    AND View_KalaService.GKalaID IN (SELECT GKalaId FROM KalaBarcode WHERE Barcode <> '' AND Barcode = @Barcode)
UNION ALL
SELECT View_KalaService.*, '' AS GroupCode, '' AS SefareshNo, '' AS RadyabiNo  
FROM View_KalaService INNER JOIN #KGU ON View_KalaService.GGroupID = #KGU.GKalaGroupId
WHERE (GroupID = 0) 
    AND View_KalaService.GKalaID IN (SELECT GKalaId FROM KalaBarcode WHERE Barcode <> '' AND Barcode = @Barcode)";
            cmd.Parameters.AddWithValue("@Barcode", Barcode);
            // @GuCode is added only when the Nira text that refers to it is in use, since the
            // other query text has no such parameter.
            if (AHelper.SystemType == Aplus.Nira)
                cmd.Parameters.AddWithValue("@GuCode", GuCode);
            // Guid.Empty is sent as NULL so that the "@GInvID IS NULL" branch drops the warehouse
            // filter in the first half of the union.
            if (GInvID == System.Guid.Empty)
                cmd.Parameters.AddWithValue("@GInvID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvID", GInvID);
            IDataReader iDataReader = cmd.ExecuteReader();
            KalaModel Kala = null;
            // An item found in both halves, or stocked at several warehouses when no warehouse is
            // given, produces several rows. Only the first of them is mapped.
            if (iDataReader.Read())
            {
                Kala = new KalaModel();
                // GroupID is parsed without a guard, which lets callers tell GroupID 0 items from
                // warehouse-stocked ones. The other fields match the partial model of the first
                // overload, without stock.
                Kala.GroupID = int.Parse(iDataReader["GroupID"].ToString());
                Kala.KalaID = int.Parse(iDataReader["KalaID"].ToString());
                Kala.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
                Kala.KalaNo = iDataReader["KalaNo"].ToString();
                Kala.KalaName = iDataReader["KalaName"].ToString();
                Kala.vahed1 = iDataReader["vahed1"].ToString();
                Kala.barCode = iDataReader["BarCode"].ToString();
                if (iDataReader["KalaBatch"] != DBNull.Value)
                    Kala.KalaBatch = decimal.Parse(iDataReader["KalaBatch"].ToString());
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Kala;
        }

        /// <summary>
        /// Looks up an active item by barcode prefix with no warehouse or user filter. The stored
        /// barcode acts as the LIKE pattern, as in the first overload. It returns null when nothing
        /// matches, and otherwise maps only the first row.
        /// </summary>
        public static KalaModel SelectByBarCode(string BarCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT *, '' AS GroupCode, '' As SefareshNo, '' AS RadyabiNo  
FROM View_KalaService 
WHERE GKalaID IN (SELECT GKalaId FROM KalaBarcode WHERE @Barcode LIKE Barcode + '%') AND Active = 1";
            cmd.Parameters.AddWithValue("@BarCode", BarCode);
            IDataReader iDataReader = cmd.ExecuteReader();
            KalaModel Kala = null;
            if (iDataReader.Read())
            {
                Kala = new KalaModel();
                Kala.KalaID = int.Parse(iDataReader["KalaID"].ToString());
                Kala.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
                Kala.KalaNo = iDataReader["KalaNo"].ToString();
                Kala.KalaName = iDataReader["KalaName"].ToString();
                Kala.vahed1 = iDataReader["vahed1"].ToString();
                Kala.barCode = iDataReader["BarCode"].ToString();
                // Unlike the other two overloads, KalaBatch is parsed without a DBNull check. This
                // lookup therefore needs the matched item to have a non-null batch, or
                // decimal.Parse throws FormatException.
                Kala.KalaBatch = decimal.Parse(iDataReader["KalaBatch"].ToString());
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Kala;
        }

        /// <summary>
        /// Creates or replaces the voucher for a stock receipt. It fills the header, builds the
        /// lines with GetReceiveSanadArticle, and inserts them or deletes the old voucher. It then
        /// marks the receipt with FinalStatusCode 6 and runs usp_ConvertTajmieSanadByGuid. Every
        /// step uses the caller's connection and transaction, so one transaction can cover them
        /// all, and the method returns the voucher id.
        /// </summary>
        public static Guid SaveReceiveSanadNew(ReceiptStockModel MasterReceiptstock, Int32 OperKind, Guid gUCode, GlobalValueModel global, TaxVatModel TaxVat, System.Guid GResponseAccID, System.Guid GEntezamAccID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SanadModel Sanad = new SanadModel();
            Sanad.GSanadID = MasterReceiptstock.GSanadID;
            Sanad.SanadNo = "";
            Sanad.SanadDate = MasterReceiptstock.ReceiptStockDate;
            // The header description joins the receipt number, date and description, and is then
            // cut to its first 500 characters.
            Sanad.SanadDesc = "رسید " + MasterReceiptstock.ReceiptStockNo + " مورخ " + MasterReceiptstock.ReceiptStockDate + " شرح: " + MasterReceiptstock.ReceiptStockDesc;
            if (Sanad.SanadDesc.Length > 500)
                Sanad.SanadDesc = Sanad.SanadDesc.Substring(0, 500);
            Sanad.OperKind = (byte)OperKind;
            Sanad.GOperID = MasterReceiptstock.GReceiptStockID;
            Sanad.Status = "0";
            Sanad.FinancialYear = MasterReceiptstock.FinancialYear;

            // A receipt without a voucher id gets a new voucher with creator and creation date set
            // and the update fields blank. A receipt that already has one gets only the update
            // fields, with the time converted by AHelper.ToShamsi.
            if (MasterReceiptstock.GSanadID == Guid.Empty)
            {
                Sanad.CreatedBy = gUCode;
                Sanad.CreatedDate = DORSANEX.CommonLibrary.AHelper.ToShamsi(DateTime.Now);
                Sanad.LastUpdatedBy = Guid.Empty;
                Sanad.LastUpdatedDate = "";
            }
            else
            {
                Sanad.CreatedBy = Guid.Empty;
                Sanad.CreatedDate = "";
                Sanad.LastUpdatedBy = gUCode;
                Sanad.LastUpdatedDate = DORSANEX.CommonLibrary.AHelper.ToShamsi(DateTime.Now);
            }

            Sanad.OkBy = Guid.Empty;
            Sanad.OkDate = "";
            // Building the lines also reloads the receipt's items and other costs into
            // MasterReceiptstock, so the caller's lists on that object are replaced as a side
            // effect.
            Sanad.lstSanadrad = GetReceiveSanadArticle(MasterReceiptstock, true, global, TaxVat, GResponseAccID, GEntezamAccID, sqlcon, sqlTran, DatabaseName);
            Guid id = Guid.Empty;
            // If there is at least one line, the voucher is inserted, after
            // SanadData.CheckCredSanad on Nira systems, and the new id is written back to the
            // voucher and the receipt. If there is none, any old voucher is deleted by its own id
            // and by the receipt's operation id with ReceiveFromBuySanad, and id stays Guid.Empty.
            if (Sanad.lstSanadrad.Count > 0)
            {
                if (AHelper.SystemType == Aplus.Nira)
                    SanadData.CheckCredSanad(Sanad, 1, sqlcon, sqlTran, DatabaseName);
                id = SanadData.Insert(Sanad, sqlcon, sqlTran, DatabaseName);
                Sanad.GSanadID = id;
                MasterReceiptstock.GSanadID = id;
            }
            else
            {
                SanadData.Delete(Sanad.GSanadID, gUCode, sqlcon, sqlTran, DatabaseName);
                SanadData.DeleteByGOperId(MasterReceiptstock.GReceiptStockID, (byte)OperationType.ReceiveFromBuySanad, gUCode, sqlcon, sqlTran, DatabaseName);
            }

            // The receipt is stamped FinalStatusCode 6 and linked to id on both paths. After the
            // delete path the stored link is Guid.Empty.
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"UPDATE tblReceiptStock SET FinalStatusCode = 6, GSanadID = @GSanadID WHERE GReceiptStockID = @GReceiptStockID";
            cmd.Parameters.AddWithValue("@GReceiptStockID", MasterReceiptstock.GReceiptStockID);
            cmd.Parameters.AddWithValue("@GSanadID", id);
            cmd.ExecuteNonQuery();

            // A second command runs usp_ConvertTajmieSanadByGuid on the same id. It must come
            // after the insert, because it receives the id that the insert produced.
            var cmdTajmie = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdTajmie.CommandText = @"usp_ConvertTajmieSanadByGuid";
            cmdTajmie.CommandType = CommandType.StoredProcedure;
            cmdTajmie.Parameters.AddWithValue("@GSanadID", id);
            cmdTajmie.ExecuteNonQuery();

            // The connection is handed back once, after both commands have run, and the id is
            // returned, Guid.Empty when no line was built.
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return id;
        }

        /// <summary>
        /// Builds the voucher lines for a stock receipt without saving anything. It reloads the
        /// items and other costs, totals them, and then emits lines by ReciveKindCode. Code 8 and
        /// code 11 each have a branch, and every other code goes to the default branch. Code 7 also
        /// gets extra lines after the branch. Line order follows the code; each line carries the
        /// receipt's voucher id, description and currency data where set.
        /// </summary>
        public static List<SanadradModel> GetReceiveSanadArticle(ReceiptStockModel MasterReceiptstock, Boolean DescHaveNumber, GlobalValueModel global, TaxVatModel TaxVat, System.Guid GResponseAccID, System.Guid GEntezamAccID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The receipt's items and other costs are reloaded through the caller's connection and
            // transaction, overwriting whatever lists the model carried before.
            MasterReceiptstock.lstReceiptStockItem = ReceiptStockItemDAL.SelectByGReceiptStockID(MasterReceiptstock.GReceiptStockID, sqlcon, sqlTran, DatabaseName);
            var OtherCosts = OtherCostStockDAL.SelectByGRecieptStockId_OtherCostTypeCode(MasterReceiptstock.GReceiptStockID, 1, sqlcon, sqlTran, DatabaseName);
            // Other costs of type code 1 are split on SupplierPayment. Costs the supplier did not
            // pay go to lstOtherCostStock, and costs the supplier paid go to lstOtherCostStock2.
            // Only the default branch uses the two lists separately.
            MasterReceiptstock.lstOtherCostStock = OtherCosts.Where(p => !p.SupplierPayment).ToList();
            MasterReceiptstock.lstOtherCostStock2 = OtherCosts.Where(p => p.SupplierPayment).ToList();

            var SumKala_Kharji = (decimal)0;
            var SumKala_Dakheli = (decimal)0;
            var SumPriceSub = (decimal)0;
            var VatSum = (decimal)0;
            // SumPrice_PishPardakht is the total Price plus VATPrice of the supplier-paid costs.
            // Example: two such costs of 100,000 + 9,000 and 50,000 + 0 give 159,000.
            var SumPrice_PishPardakht = MasterReceiptstock.lstOtherCostStock2.Sum(p => p.Price + p.VATPrice);
            // A GroupID 1 item adds to SumKala_Kharji and every other item to SumKala_Dakheli.
            // Both sums include OtherCost and RowCostPrice and subtract DiscountPrice. VatSum
            // collects each item's VATPrice.
            foreach (ReceiptStockItemModel RI in MasterReceiptstock.lstReceiptStockItem)
            {
                if (RI.GroupID == 1)
                    SumKala_Kharji += Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.OtherCost + RI.RowCostPrice - RI.DiscountPrice;
                else
                    SumKala_Dakheli += Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.OtherCost + RI.RowCostPrice - RI.DiscountPrice;

                // SumPriceSub counts VAT instead of OtherCost. This total becomes the amount owed
                // to the supplier in the default branch.
                SumPriceSub += Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.VATPrice + RI.RowCostPrice - RI.DiscountPrice;
                VatSum += RI.VATPrice;
            }

            // The receipt-level discount and the prepayment are taken off the supplier total.
            // Example: items worth 1,000,000 with VAT, a 50,000 discount and a 200,000 prepayment
            // leave 750,000.
            SumPriceSub = SumPriceSub - MasterReceiptstock.Discount - MasterReceiptstock.PishPardakhtPrice;

            // Desc is shared by every line. ReceiptStockDesc must not be null, because Trim is
            // called on it. When DescHaveNumber is false, a shorter text naming only the
            // counterparty is used, and either text is cut to 500 characters.
            string Desc = "رسید شماره " + MasterReceiptstock.ReceiptStockNo + " مورخ " + MasterReceiptstock.ReceiptStockDate + " طرف حساب: " + MasterReceiptstock.CustNo + " - " + MasterReceiptstock.CustName + (MasterReceiptstock.ReceiptStockDesc.Trim() == string.Empty ? "" : " توضیحات: " + MasterReceiptstock.ReceiptStockDesc);
            if (!DescHaveNumber)
                Desc = "رسید انبار، طرف حساب: " + MasterReceiptstock.CustNo + " - " + MasterReceiptstock.CustName;
            if (Desc.Length > 500)
                Desc = Desc.Substring(0, 500);

            List<SanadradModel> lstSanadRad = new List<SanadradModel>();
            SanadradModel objSanadRad;
            // Kind 8. First the per-item debit lines, then VAT and the purchase lines from
            // ReceiptStockItemDAL, and then every other cost, supplier-paid or not.
            if (MasterReceiptstock.ReciveKindCode == 8) //سند امانی
            {
                ////دبدت انبار
                foreach (ReceiptStockItemModel RI in MasterReceiptstock.lstReceiptStockItem)
                {
                    // Items outside GroupID 1 debit their own account GAccID, net of discount. A
                    // negative OtherCost is folded into that debit, and a positive one gets its
                    // own line.
                    if (RI.GroupID != 1)
                    {
                        // Example: UnitPrice 1,000, quantity 5, RowCostPrice 200, discount 300
                        // gives 4,900. An OtherCost of -100 lowers this to 4,800, while an
                        // OtherCost of +150 leaves 4,900 and adds a separate 150 line. A zero or
                        // negative result emits no main line.
                        var Bedehkar = Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.RowCostPrice - RI.DiscountPrice;
                        if (RI.OtherCost < (decimal)0)
                            Bedehkar = Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.RowCostPrice + RI.OtherCost - RI.DiscountPrice;
                        if (Bedehkar > (decimal)0)
                        {
                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = RI.GAccID;
                            objSanadRad.GSubDetailID = RI.GSubDetailID;
                            objSanadRad.GSubDetailID5 = RI.GSubDetailID5;
                            objSanadRad.GSubDetailID6 = RI.GSubDetailID6;
                            objSanadRad.Debit = Bedehkar;
                            objSanadRad.Credit = (decimal)0;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;
                            objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                            // CurrencyPrice is the line amount divided by the receipt's rate, and
                            // a rate of 0 gives 0 instead of dividing. Example: 4,900,000 at rate
                            // 49,000 gives 100.
                            objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : Bedehkar / MasterReceiptstock.CurrencyRate;
                            objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                            lstSanadRad.Add(objSanadRad);
                        }
                        // A positive OtherCost is its own debit on the same account and
                        // sub-details. It carries no currency type, price or rate, unlike the main
                        // line.
                        if (RI.OtherCost > (decimal)0)
                        {
                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = RI.GAccID;
                            objSanadRad.GSubDetailID = RI.GSubDetailID;
                            objSanadRad.GSubDetailID5 = RI.GSubDetailID5;
                            objSanadRad.GSubDetailID6 = RI.GSubDetailID6;
                            objSanadRad.Debit = RI.OtherCost;
                            objSanadRad.Credit = (decimal)0;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;
                            objSanadRad.GCurrencyTypeID = Guid.Empty;
                            objSanadRad.CurrencyPrice = (decimal)0;
                            objSanadRad.CurrencyRate = (decimal)0;
                            lstSanadRad.Add(objSanadRad);
                        }
                    }
                    else
                    {
                        // GroupID 1 items debit the inventory account GInvAccId with its three
                        // sub-details. The amount is worked out the same way as for other items.
                        var DebdetInbar = Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.RowCostPrice - RI.DiscountPrice;
                        if (RI.OtherCost < (decimal)0)
                            DebdetInbar = Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.RowCostPrice + RI.OtherCost - RI.DiscountPrice;
                        // When the discount exactly cancels the line, the amount is worked out
                        // again without the discount. The inventory is then still debited, and the
                        // customer lines that follow net to zero. Example: 3 × 100 with discount
                        // 300 gives 0, recomputed as 300. The lines are inventory debit 300,
                        // customer credit 300, customer debit 300, earned-account credit 300.
                        if (DebdetInbar == (decimal)0)
                        {
                            DebdetInbar = Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.RowCostPrice;
                            if (RI.OtherCost < (decimal)0)
                                DebdetInbar = Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.RowCostPrice + RI.OtherCost;
                            // If the line is still zero without the discount, for instance a zero
                            // price, the item produces no lines at all.
                            if (DebdetInbar == (decimal)0)
                                continue;

                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = RI.GInvAccId;
                            objSanadRad.GSubDetailID = RI.GInvTafzilId4;
                            objSanadRad.GSubDetailID5 = RI.GInvTafzilId5;
                            objSanadRad.GSubDetailID6 = RI.GInvTafzilId6;
                            objSanadRad.Debit = DebdetInbar;
                            objSanadRad.Credit = (decimal)0;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;
                            objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                            objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : DebdetInbar / MasterReceiptstock.CurrencyRate;
                            objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                            lstSanadRad.Add(objSanadRad);
                            if (RI.OtherCost > (decimal)0)
                            {
                                objSanadRad = new SanadradModel();
                                objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                                objSanadRad.GAccID = RI.GInvAccId;
                                objSanadRad.GSubDetailID = RI.GInvTafzilId4;
                                objSanadRad.GSubDetailID5 = RI.GInvTafzilId5;
                                objSanadRad.GSubDetailID6 = RI.GInvTafzilId6;
                                objSanadRad.Debit = RI.OtherCost;
                                objSanadRad.Credit = (decimal)0;
                                objSanadRad.AccKind = (byte)0;
                                objSanadRad.Description = Desc;
                                objSanadRad.GCurrencyTypeID = Guid.Empty;
                                objSanadRad.CurrencyPrice = (decimal)0;
                                objSanadRad.CurrencyRate = (decimal)0;
                                lstSanadRad.Add(objSanadRad);
                            }

                            // Customer credit, then customer debit, for the same amount, both on
                            // GMoinId with the receipt's customer and sub-details. The two lines
                            // cancel on that account.
                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = MasterReceiptstock.GMoinId;
                            objSanadRad.GSubDetailID = MasterReceiptstock.GCustID;
                            objSanadRad.GSubDetailID5 = MasterReceiptstock.GTafzil5Id;
                            objSanadRad.GSubDetailID6 = MasterReceiptstock.GTafzil6Id;
                            objSanadRad.Debit = (decimal)0;
                            objSanadRad.Credit = DebdetInbar;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;
                            objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                            objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : DebdetInbar / MasterReceiptstock.CurrencyRate;
                            objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                            lstSanadRad.Add(objSanadRad);

                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = MasterReceiptstock.GMoinId;
                            objSanadRad.GSubDetailID = MasterReceiptstock.GCustID;
                            objSanadRad.GSubDetailID5 = MasterReceiptstock.GTafzil5Id;
                            objSanadRad.GSubDetailID6 = MasterReceiptstock.GTafzil6Id;
                            objSanadRad.Debit = DebdetInbar;
                            objSanadRad.Credit = (decimal)0;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;
                            objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                            objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : DebdetInbar / MasterReceiptstock.CurrencyRate;
                            objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                            lstSanadRad.Add(objSanadRad);

                            // The matching credit goes to the earned account and sub-details from
                            // GlobalValueModel. This balances the inventory debit for a fully
                            // discounted item.
                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = global.GEarnedAccID;
                            objSanadRad.GSubDetailID = global.GEarnedSubDetailId;
                            objSanadRad.GSubDetailID5 = global.GEarnedSubDetailId5;
                            objSanadRad.GSubDetailID6 = global.GEarnedSubDetailId6;
                            objSanadRad.Debit = (decimal)0;
                            objSanadRad.Credit = DebdetInbar;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;
                            objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                            objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : DebdetInbar / MasterReceiptstock.CurrencyRate;
                            objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                            lstSanadRad.Add(objSanadRad);
                        }
                        else
                        {
                            // A nonzero net amount gives a single inventory debit, plus a separate
                            // line for a positive OtherCost. A negative net amount is still
                            // written here as a debit.
                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = RI.GInvAccId;
                            objSanadRad.GSubDetailID = RI.GInvTafzilId4;
                            objSanadRad.GSubDetailID5 = RI.GInvTafzilId5;
                            objSanadRad.GSubDetailID6 = RI.GInvTafzilId6;
                            objSanadRad.Debit = DebdetInbar;
                            objSanadRad.Credit = (decimal)0;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;
                            objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                            objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : DebdetInbar / MasterReceiptstock.CurrencyRate;
                            objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                            lstSanadRad.Add(objSanadRad);
                            if (RI.OtherCost > (decimal)0)
                            {
                                objSanadRad = new SanadradModel();
                                objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                                objSanadRad.GAccID = RI.GInvAccId;
                                objSanadRad.GSubDetailID = RI.GInvTafzilId4;
                                objSanadRad.GSubDetailID5 = RI.GInvTafzilId5;
                                objSanadRad.GSubDetailID6 = RI.GInvTafzilId6;
                                objSanadRad.Debit = RI.OtherCost;
                                objSanadRad.Credit = (decimal)0;
                                objSanadRad.AccKind = (byte)0;
                                objSanadRad.Description = Desc;
                                objSanadRad.GCurrencyTypeID = Guid.Empty;
                                objSanadRad.CurrencyPrice = (decimal)0;
                                objSanadRad.CurrencyRate = (decimal)0;
                                lstSanadRad.Add(objSanadRad);
                            }
                        }
                    }
                }

                //VAT
                if (VatSum > (decimal)0)
                {
                    // With TaxVat present, VAT is split between the tax account GVATAccId and the
                    // levy account GAvarezAccId in proportion TaxPercent / SumPercent. SumPercent
                    // must be nonzero, because decimal division by zero throws.
                    if (TaxVat != null)
                    {
                        // The tax share is cast to long, which drops the fraction, and the levy
                        // gets the rest. Example: VatSum 1,000, TaxPercent 6, SumPercent 9 gives
                        // 666.67, cut to 666, so the levy line is 334 and the two lines still
                        // total 1,000.
                        if ((VatSum * TaxVat.TaxPercent) / TaxVat.SumPercent > (decimal)0)
                        {
                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = global.GVATAccId; // Mali
                            objSanadRad.Debit = (long)((VatSum * TaxVat.TaxPercent) / TaxVat.SumPercent);
                            objSanadRad.Credit = (decimal)0;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;
                            // Setting 2 takes the 4th-level sub-detail from the receipt's
                            // customer, setting 3 from the branch, and any other value from the
                            // fixed id in GlobalValueModel. Levels 5 and 6 follow the same rule.
                            if (global.VATSubDetail4 == 2)
                                objSanadRad.GSubDetailID = MasterReceiptstock.GCustID;
                            else if (global.VATSubDetail4 == 3)
                                objSanadRad.GSubDetailID = MasterReceiptstock.GBranchSubDetailId;
                            else
                                objSanadRad.GSubDetailID = global.GVATSubDetailID4;

                            // GSubDetailIDVAT always records the receipt's customer, whatever the
                            // sub-detail settings say.
                            objSanadRad.GSubDetailIDVAT = MasterReceiptstock.GCustID;

                            if (global.VATSubDetail5 == 2)
                                objSanadRad.GSubDetailID5 = MasterReceiptstock.GCustID;
                            else if (global.VATSubDetail5 == 3)
                                objSanadRad.GSubDetailID5 = MasterReceiptstock.GBranchSubDetailId;
                            else
                                objSanadRad.GSubDetailID5 = global.GVATSubDetailID5;

                            if (global.VATSubDetail6 == 2)
                                objSanadRad.GSubDetailID6 = MasterReceiptstock.GCustID;
                            else if (global.VATSubDetail6 == 3)
                                objSanadRad.GSubDetailID6 = MasterReceiptstock.GBranchSubDetailId;
                            else
                                objSanadRad.GSubDetailID6 = global.GVATSubDetailID6;
                            objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                            objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : VatSum * TaxVat.TaxPercent / TaxVat.SumPercent / MasterReceiptstock.CurrencyRate;
                            objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                            lstSanadRad.Add(objSanadRad);
                        }
                        // The levy line's debit is VatSum minus the truncated tax share. It is
                        // emitted only when that remainder is positive, so a 100% tax share
                        // produces no levy line.
                        if ((VatSum - (long)((VatSum * TaxVat.TaxPercent) / TaxVat.SumPercent)) > (decimal)0)
                        {
                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = global.GAvarezAccId; // Avarez
                            objSanadRad.Debit = VatSum - (long)((VatSum * TaxVat.TaxPercent) / TaxVat.SumPercent);
                            objSanadRad.Credit = (decimal)0;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;

                            if (global.AvarezSubDetail4 == 2)
                                objSanadRad.GSubDetailID = MasterReceiptstock.GCustID;
                            else if (global.AvarezSubDetail4 == 3)
                                objSanadRad.GSubDetailID = MasterReceiptstock.GBranchSubDetailId;
                            else
                                objSanadRad.GSubDetailID = global.GAvarezSubDetailID4;

                            objSanadRad.GSubDetailIDVAT = MasterReceiptstock.GCustID;

                            if (global.AvarezSubDetail5 == 2)
                                objSanadRad.GSubDetailID5 = MasterReceiptstock.GCustID;
                            else if (global.AvarezSubDetail5 == 3)
                                objSanadRad.GSubDetailID5 = MasterReceiptstock.GBranchSubDetailId;
                            else 
                                objSanadRad.GSubDetailID5 = global.GAvarezSubDetailID5;

                            if (global.AvarezSubDetail6 == 2)
                                objSanadRad.GSubDetailID6 = MasterReceiptstock.GCustID;
                            else if (global.AvarezSubDetail6 == 3)
                                objSanadRad.GSubDetailID6 = MasterReceiptstock.GBranchSubDetailId;
                            else
                                objSanadRad.GSubDetailID6 = global.GAvarezSubDetailID6;
                            objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                            objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : VatSum * TaxVat.VatPercent / TaxVat.SumPercent / MasterReceiptstock.CurrencyRate;
                            objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                            lstSanadRad.Add(objSanadRad);
                        }
                    }
                    else
                    {
                        // Without TaxVat, the whole VatSum is debited to the tax account GVATAccId
                        // using the same sub-detail rules.
                        if (VatSum > (decimal)0)
                        {
                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = global.GVATAccId; // Mali
                            objSanadRad.Debit = VatSum;
                            objSanadRad.Credit = (decimal)0;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;
                            if (global.VATSubDetail4 == 2)
                                objSanadRad.GSubDetailID = MasterReceiptstock.GCustID;
                            else if (global.VATSubDetail4 == 3)
                                objSanadRad.GSubDetailID = MasterReceiptstock.GBranchSubDetailId;
                            else
                                objSanadRad.GSubDetailID = global.GVATSubDetailID4;

                            objSanadRad.GSubDetailIDVAT = MasterReceiptstock.GCustID;

                            if (global.VATSubDetail5 == 2)
                                objSanadRad.GSubDetailID5 = MasterReceiptstock.GCustID;
                            else if (global.VATSubDetail5 == 3)
                                objSanadRad.GSubDetailID5 = MasterReceiptstock.GBranchSubDetailId;
                            else
                                objSanadRad.GSubDetailID5 = global.GVATSubDetailID5;

                            if (global.VATSubDetail6 == 2)
                                objSanadRad.GSubDetailID6 = MasterReceiptstock.GCustID;
                            else if (global.VATSubDetail6 == 3)
                                objSanadRad.GSubDetailID6 = MasterReceiptstock.GBranchSubDetailId;
                            else
                                objSanadRad.GSubDetailID6 = global.GVATSubDetailID6;
                            objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                            objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : VatSum / MasterReceiptstock.CurrencyRate;
                            objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                            lstSanadRad.Add(objSanadRad);
                        }
                    }
                }

                // For each GroupID 1 item, the lines from SelectKharidKharejiSanadArtikle are
                // added first and those from SelectKharidDakheliSanadArtikle second. These calls
                // get null connection, null transaction and an empty name rather than the
                // caller's.
                List<SanadradModel> lstKharidSanadRad = new List<SanadradModel>();
                foreach (ReceiptStockItemModel RI in MasterReceiptstock.lstReceiptStockItem)
                {
                    if (RI.GroupID == 1)
                        lstKharidSanadRad.AddRange(ReceiptStockItemDAL.SelectKharidKharejiSanadArtikle(RI, null, null, ""));
                }
                foreach (ReceiptStockItemModel RI in MasterReceiptstock.lstReceiptStockItem)
                {
                    if (RI.GroupID == 1)
                        lstKharidSanadRad.AddRange(ReceiptStockItemDAL.SelectKharidDakheliSanadArtikle(RI, null, null, ""));
                }
                // Each collected purchase line is copied as a credit with its account and
                // sub-details. The copy takes this receipt's voucher id, description and currency,
                // and any debit in the source line is dropped.
                foreach (SanadradModel SR in lstKharidSanadRad)
                {
                    objSanadRad = new SanadradModel();
                    objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                    objSanadRad.GAccID = SR.GAccID;
                    objSanadRad.GSubDetailID = SR.GSubDetailID;
                    objSanadRad.GSubDetailID5 = SR.GSubDetailID5;
                    objSanadRad.GSubDetailID6 = SR.GSubDetailID6;
                    objSanadRad.Debit = (decimal)0;
                    objSanadRad.Credit = SR.Credit;
                    objSanadRad.AccKind = (byte)0;
                    objSanadRad.Description = Desc;
                    objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                    objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : SR.Credit / MasterReceiptstock.CurrencyRate;
                    objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                    lstSanadRad.Add(objSanadRad);
                }

                // In kind 8 every other cost, paid by the supplier or not, is credited to its own
                // account for Price plus VATPrice. A cost whose total is zero or less gives no
                // credit line.
                foreach (OtherCostStockModel OC in OtherCosts)
                {
                    if (OC.Price + OC.VATPrice > (decimal)0)
                    {
                        objSanadRad = new SanadradModel();
                        objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                        objSanadRad.GAccID = OC.GMoinId;
                        objSanadRad.Debit = (decimal)0;
                        objSanadRad.Credit = OC.Price + OC.VATPrice;
                        objSanadRad.AccKind = (byte)0;
                        objSanadRad.Description = Desc;
                        objSanadRad.GSubDetailID = OC.GTafzilId;
                        objSanadRad.GSubDetailID5 = OC.GTafzil5Id;
                        objSanadRad.GSubDetailID6 = OC.GTafzil6Id;
                        objSanadRad.GCurrencyTypeID = OC.GCurrencyTypeID;
                        objSanadRad.CurrencyPrice = OC.CurrencyRate == (decimal)0 ? (decimal)0 : (OC.Price + OC.VATPrice) / OC.CurrencyRate;
                        objSanadRad.CurrencyRate = OC.CurrencyRate;
                        lstSanadRad.Add(objSanadRad);
                    }

                    // A cost's VAT is debited and split exactly as the receipt VAT is. The one
                    // difference is that setting 2 takes the cost's own GTafzilId instead of the
                    // receipt's customer, and these lines carry no currency.
                    if (OC.VATPrice > (decimal)0)
                    {
                        if (TaxVat != null)
                        {
                            if ((OC.VATPrice * TaxVat.TaxPercent) / TaxVat.SumPercent > (decimal)0)
                            {
                                objSanadRad = new SanadradModel();
                                objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                                objSanadRad.GAccID = global.GVATAccId; // Mali
                                objSanadRad.Debit = (long)((OC.VATPrice * TaxVat.TaxPercent) / TaxVat.SumPercent);
                                objSanadRad.Credit = (decimal)0;
                                objSanadRad.AccKind = (byte)0;
                                objSanadRad.Description = Desc;
                                if (global.VATSubDetail4 == 2)
                                    objSanadRad.GSubDetailID = OC.GTafzilId;
                                else if (global.VATSubDetail4 == 3)
                                    objSanadRad.GSubDetailID = MasterReceiptstock.GBranchSubDetailId;
                                else
                                    objSanadRad.GSubDetailID = global.GVATSubDetailID4;

                                objSanadRad.GSubDetailIDVAT = MasterReceiptstock.GCustID;

                                if (global.VATSubDetail5 == 2)
                                    objSanadRad.GSubDetailID5 = OC.GTafzilId;
                                else if (global.VATSubDetail5 == 3)
                                    objSanadRad.GSubDetailID5 = MasterReceiptstock.GBranchSubDetailId;
                                else
                                    objSanadRad.GSubDetailID5 = global.GVATSubDetailID5;

                                if (global.VATSubDetail6 == 2)
                                    objSanadRad.GSubDetailID6 = OC.GTafzilId;
                                else if (global.VATSubDetail6 == 3)
                                    objSanadRad.GSubDetailID6 = MasterReceiptstock.GBranchSubDetailId;
                                else
                                    objSanadRad.GSubDetailID6 = global.GVATSubDetailID6;
                                objSanadRad.GCurrencyTypeID = Guid.Empty;
                                objSanadRad.CurrencyPrice = (decimal)0;
                                objSanadRad.CurrencyRate = (decimal)0;
                                lstSanadRad.Add(objSanadRad);
                            }
                            if ((OC.VATPrice - (long)((OC.VATPrice * TaxVat.TaxPercent) / TaxVat.SumPercent)) > (decimal)0)
                            {
                                objSanadRad = new SanadradModel();
                                objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                                objSanadRad.GAccID = global.GAvarezAccId; // Avarez
                                objSanadRad.Debit = OC.VATPrice - (long)((OC.VATPrice * TaxVat.TaxPercent) / TaxVat.SumPercent);
                                objSanadRad.Credit = (decimal)0;
                                objSanadRad.AccKind = (byte)0;
                                objSanadRad.Description = Desc;
                                if (global.AvarezSubDetail4 == 2)
                                    objSanadRad.GSubDetailID = OC.GTafzilId;
                                else if (global.AvarezSubDetail4 == 3)
                                    objSanadRad.GSubDetailID = MasterReceiptstock.GBranchSubDetailId;
                                else
                                    objSanadRad.GSubDetailID = global.GAvarezSubDetailID4;

                                objSanadRad.GSubDetailIDVAT = MasterReceiptstock.GCustID;

                                if (global.AvarezSubDetail5 == 2)
                                    objSanadRad.GSubDetailID5 = OC.GTafzilId;
                                else if (global.AvarezSubDetail5 == 3)
                                    objSanadRad.GSubDetailID5 = MasterReceiptstock.GBranchSubDetailId;
                                else
                                    objSanadRad.GSubDetailID5 = global.GAvarezSubDetailID5;

                                if (global.AvarezSubDetail6 == 2)
                                    objSanadRad.GSubDetailID6 = OC.GTafzilId;
                                else if (global.AvarezSubDetail6 == 3)
                                    objSanadRad.GSubDetailID6 = MasterReceiptstock.GBranchSubDetailId;
                                else
                                    objSanadRad.GSubDetailID6 = global.GAvarezSubDetailID6;
                                objSanadRad.GCurrencyTypeID = Guid.Empty;
                                objSanadRad.CurrencyPrice = (decimal)0;
                                objSanadRad.CurrencyRate = (decimal)0;
                                lstSanadRad.Add(objSanadRad);
                            }
                        }
                        else
                        {
                            // Without TaxVat, the cost's whole VATPrice is debited to the tax
                            // account. The sub-detail rules are the ones the cost VAT lines above
                            // use.
                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = global.GVATAccId; // Mali
                            objSanadRad.Debit = OC.VATPrice;
                            objSanadRad.Credit = (decimal)0;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;
                            if (global.VATSubDetail4 == 2)
                                objSanadRad.GSubDetailID = OC.GTafzilId;
                            else if (global.VATSubDetail4 == 3)
                                objSanadRad.GSubDetailID = MasterReceiptstock.GBranchSubDetailId;
                            else
                                objSanadRad.GSubDetailID = global.GVATSubDetailID4;

                            objSanadRad.GSubDetailIDVAT = MasterReceiptstock.GCustID;

                            if (global.VATSubDetail5 == 2)
                                objSanadRad.GSubDetailID5 = OC.GTafzilId;
                            else if (global.VATSubDetail5 == 3)
                                objSanadRad.GSubDetailID5 = MasterReceiptstock.GBranchSubDetailId;
                            else
                                objSanadRad.GSubDetailID5 = global.GVATSubDetailID5;

                            if (global.VATSubDetail6 == 2)
                                objSanadRad.GSubDetailID6 = OC.GTafzilId;
                            else if (global.VATSubDetail6 == 3)
                                objSanadRad.GSubDetailID6 = MasterReceiptstock.GBranchSubDetailId;
                            else
                                objSanadRad.GSubDetailID6 = global.GVATSubDetailID6;
                            objSanadRad.GCurrencyTypeID = Guid.Empty;
                            objSanadRad.CurrencyPrice = (decimal)0;
                            objSanadRad.CurrencyRate = (decimal)0;
                            lstSanadRad.Add(objSanadRad);
                        }
                    }
                }
            }
            else if (MasterReceiptstock.ReciveKindCode == 11)
            {
                // Kind 11 takes one total over all items, including OtherCost and net of discount,
                // and emits just two lines. No VAT, other-cost or supplier lines are built for
                // this kind.
                var SumKala = (decimal)0;
                foreach (ReceiptStockItemModel RI in MasterReceiptstock.lstReceiptStockItem)
                    SumKala += Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.OtherCost + RI.RowCostPrice - RI.DiscountPrice;
                // The debit goes to GResponseAccID with the customer as 4th-level sub-detail. The
                // equal credit goes to GEntezamAccID with no sub-details. Example: items totalling
                // 2,500,000 give a 2,500,000 debit and a 2,500,000 credit. A total of zero or less
                // emits nothing.
                if (SumKala > (decimal)0)
                {
                    objSanadRad = new SanadradModel();
                    objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                    objSanadRad.GAccID = GResponseAccID;
                    objSanadRad.GSubDetailID = MasterReceiptstock.GCustID;
                    objSanadRad.GSubDetailID5 = Guid.Empty;
                    objSanadRad.GSubDetailID6 = Guid.Empty;
                    objSanadRad.Debit = SumKala;
                    objSanadRad.Credit = (decimal)0;
                    objSanadRad.AccKind = (byte)0;
                    objSanadRad.Description = Desc;
                    objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                    objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : SumKala / MasterReceiptstock.CurrencyRate;
                    objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                    lstSanadRad.Add(objSanadRad);

                    objSanadRad = new SanadradModel();
                    objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                    objSanadRad.GAccID = GEntezamAccID;
                    objSanadRad.GSubDetailID = Guid.Empty;
                    objSanadRad.GSubDetailID5 = Guid.Empty;
                    objSanadRad.GSubDetailID6 = Guid.Empty;
                    objSanadRad.Debit = (decimal)0;
                    objSanadRad.Credit = SumKala;
                    objSanadRad.AccKind = (byte)0;
                    objSanadRad.Description = Desc;
                    objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                    objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : SumKala / MasterReceiptstock.CurrencyRate;
                    objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                    lstSanadRad.Add(objSanadRad);
                }
            }
            else
            {
                ////دبدت انبار
                foreach (ReceiptStockItemModel RI in MasterReceiptstock.lstReceiptStockItem)
                {
                    // The default branch covers every kind except 8 and 11, including kind 7. Its
                    // per-item lines repeat the kind-8 rules; VAT lines have no currency, and the
                    // supplier, prepayment and other-cost lines are built differently.
                    if (RI.GroupID != 1)
                    {
                        var Bedehkar = Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.RowCostPrice - RI.DiscountPrice;
                        if (RI.OtherCost < (decimal)0)
                            Bedehkar = Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.RowCostPrice + RI.OtherCost - RI.DiscountPrice;
                        if (Bedehkar > (decimal)0)
                        {
                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = RI.GAccID;
                            objSanadRad.GSubDetailID = RI.GSubDetailID;
                            objSanadRad.GSubDetailID5 = RI.GSubDetailID5;
                            objSanadRad.GSubDetailID6 = RI.GSubDetailID6;
                            objSanadRad.Debit = Bedehkar;
                            objSanadRad.Credit = (decimal)0;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;
                            objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                            objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : Bedehkar / MasterReceiptstock.CurrencyRate;
                            objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                            lstSanadRad.Add(objSanadRad);
                        }
                        if (RI.OtherCost > (decimal)0)
                        {
                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = RI.GAccID;
                            objSanadRad.GSubDetailID = RI.GSubDetailID;
                            objSanadRad.GSubDetailID5 = RI.GSubDetailID5;
                            objSanadRad.GSubDetailID6 = RI.GSubDetailID6;
                            objSanadRad.Debit = RI.OtherCost;
                            objSanadRad.Credit = (decimal)0;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;
                            objSanadRad.GCurrencyTypeID = Guid.Empty;
                            objSanadRad.CurrencyPrice = (decimal)0;
                            objSanadRad.CurrencyRate = (decimal)0;
                            lstSanadRad.Add(objSanadRad);
                        }
                    }
                    else
                    {
                        decimal DebdetInbar = Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.RowCostPrice - RI.DiscountPrice;
                        if (RI.OtherCost < (decimal)0)
                            DebdetInbar = Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.RowCostPrice + RI.OtherCost - RI.DiscountPrice;
                        // As in kind 8, a fully discounted GroupID 1 line is worked out again
                        // without the discount. It then gets the inventory debit, the two
                        // cancelling customer lines and the earned-account credit.
                        if (DebdetInbar == (decimal)0)
                        {
                            DebdetInbar = Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.RowCostPrice;
                            if (RI.OtherCost < (decimal)0)
                                DebdetInbar = Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.OtherCost + RI.RowCostPrice;
                            if (DebdetInbar == (decimal)0)
                            {
                                continue;
                            }
                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = RI.GInvAccId;
                            objSanadRad.GSubDetailID = RI.GInvTafzilId4;
                            objSanadRad.GSubDetailID5 = RI.GInvTafzilId5;
                            objSanadRad.GSubDetailID6 = RI.GInvTafzilId6;
                            objSanadRad.Debit = DebdetInbar;
                            objSanadRad.Credit = (decimal)0;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;
                            objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                            objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : DebdetInbar / MasterReceiptstock.CurrencyRate;
                            objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                            lstSanadRad.Add(objSanadRad);
                            if (RI.OtherCost > (decimal)0)
                            {
                                objSanadRad = new SanadradModel();
                                objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                                objSanadRad.GAccID = RI.GInvAccId;
                                objSanadRad.GSubDetailID = RI.GInvTafzilId4;
                                objSanadRad.GSubDetailID5 = RI.GInvTafzilId5;
                                objSanadRad.GSubDetailID6 = RI.GInvTafzilId6;
                                objSanadRad.Debit = RI.OtherCost;
                                objSanadRad.Credit = (decimal)0;
                                objSanadRad.AccKind = (byte)0;
                                objSanadRad.Description = Desc;
                                objSanadRad.GCurrencyTypeID = Guid.Empty;
                                objSanadRad.CurrencyPrice = (decimal)0;
                                objSanadRad.CurrencyRate = (decimal)0;
                                lstSanadRad.Add(objSanadRad);
                            }

                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = MasterReceiptstock.GMoinId;
                            objSanadRad.GSubDetailID = MasterReceiptstock.GCustID;
                            objSanadRad.GSubDetailID5 = MasterReceiptstock.GTafzil5Id;
                            objSanadRad.GSubDetailID6 = MasterReceiptstock.GTafzil6Id;
                            objSanadRad.Debit = (decimal)0;
                            objSanadRad.Credit = DebdetInbar;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;
                            objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                            objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : DebdetInbar / MasterReceiptstock.CurrencyRate;
                            objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                            lstSanadRad.Add(objSanadRad);

                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = MasterReceiptstock.GMoinId;
                            objSanadRad.GSubDetailID = MasterReceiptstock.GCustID;
                            objSanadRad.GSubDetailID5 = MasterReceiptstock.GTafzil5Id;
                            objSanadRad.GSubDetailID6 = MasterReceiptstock.GTafzil6Id;
                            objSanadRad.Debit = DebdetInbar;
                            objSanadRad.Credit = (decimal)0;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;
                            objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                            objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : DebdetInbar / MasterReceiptstock.CurrencyRate;
                            objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                            lstSanadRad.Add(objSanadRad);

                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = global.GEarnedAccID;
                            objSanadRad.GSubDetailID = global.GEarnedSubDetailId;
                            objSanadRad.GSubDetailID5 = global.GEarnedSubDetailId5;
                            objSanadRad.GSubDetailID6 = global.GEarnedSubDetailId6;
                            objSanadRad.Debit = (decimal)0;
                            objSanadRad.Credit = DebdetInbar;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;
                            objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                            objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : DebdetInbar / MasterReceiptstock.CurrencyRate;
                            objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                            lstSanadRad.Add(objSanadRad);
                        }
                        else
                        {
                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = RI.GInvAccId;
                            objSanadRad.GSubDetailID = RI.GInvTafzilId4;
                            objSanadRad.GSubDetailID5 = RI.GInvTafzilId5;
                            objSanadRad.GSubDetailID6 = RI.GInvTafzilId6;
                            objSanadRad.Debit = DebdetInbar;
                            objSanadRad.Credit = (decimal)0;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;
                            objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                            objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : DebdetInbar / MasterReceiptstock.CurrencyRate;
                            objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                            lstSanadRad.Add(objSanadRad);
                            if (RI.OtherCost > (decimal)0)
                            {
                                objSanadRad = new SanadradModel();
                                objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                                objSanadRad.GAccID = RI.GInvAccId;
                                objSanadRad.GSubDetailID = RI.GInvTafzilId4;
                                objSanadRad.GSubDetailID5 = RI.GInvTafzilId5;
                                objSanadRad.GSubDetailID6 = RI.GInvTafzilId6;
                                objSanadRad.Debit = RI.OtherCost;
                                objSanadRad.Credit = (decimal)0;
                                objSanadRad.AccKind = (byte)0;
                                objSanadRad.Description = Desc;
                                objSanadRad.GCurrencyTypeID = Guid.Empty;
                                objSanadRad.CurrencyPrice = (decimal)0;
                                objSanadRad.CurrencyRate = (decimal)0;
                                lstSanadRad.Add(objSanadRad);
                            }
                        }
                    }
                }

                //VAT
                if (VatSum > (decimal)0)
                {
                    // VAT is split by the same rule as in kind 8, with the tax share truncated and
                    // the levy taking the rest. These lines leave the currency fields empty
                    // instead of copying the receipt's rate.
                    if (TaxVat != null)
                    {
                        if ((VatSum * TaxVat.TaxPercent) / TaxVat.SumPercent > (decimal)0)
                        {
                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = global.GVATAccId; // Mali
                            objSanadRad.Debit = (long)((VatSum * TaxVat.TaxPercent) / TaxVat.SumPercent);
                            objSanadRad.Credit = (decimal)0;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;
                            if (global.VATSubDetail4 == 2)
                                objSanadRad.GSubDetailID = MasterReceiptstock.GCustID;
                            else if (global.VATSubDetail4 == 3)
                                objSanadRad.GSubDetailID = MasterReceiptstock.GBranchSubDetailId;
                            else
                                objSanadRad.GSubDetailID = global.GVATSubDetailID4;

                            objSanadRad.GSubDetailIDVAT = MasterReceiptstock.GCustID;

                            if (global.VATSubDetail5 == 2)
                                objSanadRad.GSubDetailID5 = MasterReceiptstock.GCustID;
                            else if (global.VATSubDetail5 == 3)
                                objSanadRad.GSubDetailID5 = MasterReceiptstock.GBranchSubDetailId;
                            else
                                objSanadRad.GSubDetailID5 = global.GVATSubDetailID5;

                            if (global.VATSubDetail6 == 2)
                                objSanadRad.GSubDetailID6 = MasterReceiptstock.GCustID;
                            else if (global.VATSubDetail6 == 3)
                                objSanadRad.GSubDetailID6 = MasterReceiptstock.GBranchSubDetailId;
                            else
                                objSanadRad.GSubDetailID6 = global.GVATSubDetailID6;
                            objSanadRad.GCurrencyTypeID = Guid.Empty;
                            objSanadRad.CurrencyPrice = (decimal)0;
                            objSanadRad.CurrencyRate = (decimal)0;
                            lstSanadRad.Add(objSanadRad);
                        }
                        if ((VatSum - (long)((VatSum * TaxVat.TaxPercent) / TaxVat.SumPercent)) > (decimal)0)
                        {
                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = global.GAvarezAccId; // Avarez
                            objSanadRad.Debit = VatSum - (long)((VatSum * TaxVat.TaxPercent) / TaxVat.SumPercent);
                            objSanadRad.Credit = (decimal)0;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;

                            if (global.AvarezSubDetail4 == 2)
                                objSanadRad.GSubDetailID = MasterReceiptstock.GCustID;
                            else if (global.AvarezSubDetail4 == 3)
                                objSanadRad.GSubDetailID = MasterReceiptstock.GBranchSubDetailId;
                            else
                                objSanadRad.GSubDetailID = global.GAvarezSubDetailID4;

                            objSanadRad.GSubDetailIDVAT = MasterReceiptstock.GCustID;

                            if (global.AvarezSubDetail5 == 2)
                                objSanadRad.GSubDetailID5 = MasterReceiptstock.GCustID;
                            else if (global.AvarezSubDetail5 == 3)
                                objSanadRad.GSubDetailID5 = MasterReceiptstock.GBranchSubDetailId;
                            else 
                                objSanadRad.GSubDetailID5 = global.GAvarezSubDetailID5;

                            if (global.AvarezSubDetail6 == 2)
                                objSanadRad.GSubDetailID6 = MasterReceiptstock.GCustID;
                            else if (global.AvarezSubDetail6 == 3)
                                objSanadRad.GSubDetailID6 = MasterReceiptstock.GBranchSubDetailId;
                            else
                                objSanadRad.GSubDetailID6 = global.GAvarezSubDetailID6;
                            objSanadRad.GCurrencyTypeID = Guid.Empty;
                            objSanadRad.CurrencyPrice = (decimal)0;
                            objSanadRad.CurrencyRate = (decimal)0;
                            lstSanadRad.Add(objSanadRad);
                        }
                    }
                    else
                    {
                        // Without TaxVat, the full VatSum goes to the tax account, again without
                        // currency data.
                        objSanadRad = new SanadradModel();
                        objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                        objSanadRad.GAccID = global.GVATAccId; // Mali
                        objSanadRad.Debit = VatSum;
                        objSanadRad.Credit = (decimal)0;
                        objSanadRad.AccKind = (byte)0;
                        objSanadRad.Description = Desc;
                        if (global.VATSubDetail4 == 2)
                            objSanadRad.GSubDetailID = MasterReceiptstock.GCustID;
                        else if (global.VATSubDetail4 == 3)
                            objSanadRad.GSubDetailID = MasterReceiptstock.GBranchSubDetailId;
                        else
                            objSanadRad.GSubDetailID = global.GVATSubDetailID4;

                        objSanadRad.GSubDetailIDVAT = MasterReceiptstock.GCustID;

                        if (global.VATSubDetail5 == 2)
                            objSanadRad.GSubDetailID5 = MasterReceiptstock.GCustID;
                        else if (global.VATSubDetail5 == 3)
                            objSanadRad.GSubDetailID5 = MasterReceiptstock.GBranchSubDetailId;
                        else
                            objSanadRad.GSubDetailID5 = global.GVATSubDetailID5;

                        if (global.VATSubDetail6 == 2)
                            objSanadRad.GSubDetailID6 = MasterReceiptstock.GCustID;
                        else if (global.VATSubDetail6 == 3)
                            objSanadRad.GSubDetailID6 = MasterReceiptstock.GBranchSubDetailId;
                        else
                            objSanadRad.GSubDetailID6 = global.GVATSubDetailID6;
                        objSanadRad.GCurrencyTypeID = Guid.Empty;
                        objSanadRad.CurrencyPrice = (decimal)0;
                        objSanadRad.CurrencyRate = (decimal)0;
                        lstSanadRad.Add(objSanadRad);
                    }
                }

                // The supplier is credited with SumPriceSub on GMoinId and the customer
                // sub-details. That amount already has the receipt discount and the prepayment
                // removed, and the line is skipped when it is zero or negative.
                if (SumPriceSub > (decimal)0)
                {
                    objSanadRad = new SanadradModel();
                    objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                    objSanadRad.GAccID = MasterReceiptstock.GMoinId;
                    objSanadRad.GSubDetailID = MasterReceiptstock.GCustID;
                    objSanadRad.GSubDetailID5 = MasterReceiptstock.GTafzil5Id;
                    objSanadRad.GSubDetailID6 = MasterReceiptstock.GTafzil6Id;
                    objSanadRad.Debit = (decimal)0;
                    objSanadRad.Credit = SumPriceSub;
                    objSanadRad.AccKind = (byte)0;
                    objSanadRad.Description = Desc;
                    objSanadRad.SerialId = 0;
                    objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                    objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : SumPriceSub / MasterReceiptstock.CurrencyRate;
                    objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                    lstSanadRad.Add(objSanadRad);
                }

                // Supplier-paid costs are settled through the supplier. The customer is debited
                // with their combined total, and each such cost is then credited to its own
                // account.
                if (SumPrice_PishPardakht > (decimal)0)
                {
                    objSanadRad = new SanadradModel();
                    objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                    objSanadRad.GAccID = MasterReceiptstock.GMoinId;
                    objSanadRad.GSubDetailID = MasterReceiptstock.GCustID;
                    objSanadRad.GSubDetailID5 = MasterReceiptstock.GTafzil5Id;
                    objSanadRad.GSubDetailID6 = MasterReceiptstock.GTafzil6Id;
                    objSanadRad.Debit = SumPrice_PishPardakht;
                    objSanadRad.Credit = (decimal)0;
                    objSanadRad.AccKind = (byte)0;
                    objSanadRad.Description = Desc;
                    objSanadRad.SerialId = 0;
                    objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                    objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : SumPrice_PishPardakht / MasterReceiptstock.CurrencyRate;
                    objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                    lstSanadRad.Add(objSanadRad);

                    // Every supplier-paid cost gets a credit line, even one whose amount is zero,
                    // because the outer test covers only the total.
                    foreach (OtherCostStockModel OC in MasterReceiptstock.lstOtherCostStock2)
                    {
                        objSanadRad = new SanadradModel();
                        objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                        objSanadRad.GAccID = OC.GMoinId;
                        objSanadRad.Debit = (decimal)0;
                        objSanadRad.Credit = OC.Price + OC.VATPrice;
                        objSanadRad.AccKind = (byte)0;
                        objSanadRad.Description = Desc;
                        objSanadRad.GSubDetailID = OC.GTafzilId;
                        objSanadRad.GSubDetailID5 = OC.GTafzil5Id;
                        objSanadRad.GSubDetailID6 = OC.GTafzil6Id;
                        objSanadRad.GCurrencyTypeID = OC.GCurrencyTypeID;
                        objSanadRad.CurrencyPrice = OC.CurrencyRate == (decimal)0 ? (decimal)0 : (OC.Price + OC.VATPrice) / OC.CurrencyRate;
                        objSanadRad.CurrencyRate = OC.CurrencyRate;
                        lstSanadRad.Add(objSanadRad);
                    }
                }

                // A positive prepayment is credited to the prepayment account and its sub-details.
                // Its amount was already subtracted from the supplier credit above.
                if (MasterReceiptstock.PishPardakhtPrice > (decimal)0)
                {
                    objSanadRad = new SanadradModel();
                    objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                    objSanadRad.GAccID = MasterReceiptstock.GPishPardakhtAccId;
                    objSanadRad.Debit = (decimal)0;
                    objSanadRad.Credit = MasterReceiptstock.PishPardakhtPrice;
                    objSanadRad.AccKind = (byte)0;
                    objSanadRad.Description = Desc;
                    objSanadRad.SerialId = 0;
                    objSanadRad.GSubDetailID = MasterReceiptstock.GPishPardakhtTafzilId;
                    objSanadRad.GSubDetailID5 = MasterReceiptstock.GPishPardakhtTafzilId5;
                    objSanadRad.GSubDetailID6 = MasterReceiptstock.GPishPardakhtTafzilId6;
                    objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                    objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : MasterReceiptstock.PishPardakhtPrice / MasterReceiptstock.CurrencyRate;
                    objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                    lstSanadRad.Add(objSanadRad);
                }

                // Only costs not paid by the supplier appear here. Each is credited to its own
                // account, and its VAT is debited and split as in kind 8.
                foreach (OtherCostStockModel OC in MasterReceiptstock.lstOtherCostStock)
                {
                    if (OC.Price + OC.VATPrice > (decimal)0)
                    {
                        objSanadRad = new SanadradModel();
                        objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                        objSanadRad.GAccID = OC.GMoinId;
                        objSanadRad.Debit = (decimal)0;
                        objSanadRad.Credit = OC.Price + OC.VATPrice;
                        objSanadRad.AccKind = (byte)0;
                        objSanadRad.Description = Desc;
                        objSanadRad.GSubDetailID = OC.GTafzilId;
                        objSanadRad.GSubDetailID5 = OC.GTafzil5Id;
                        objSanadRad.GSubDetailID6 = OC.GTafzil6Id;
                        objSanadRad.GCurrencyTypeID = OC.GCurrencyTypeID;
                        objSanadRad.CurrencyPrice = OC.CurrencyRate == (decimal)0 ? (decimal)0 : (OC.Price + OC.VATPrice) / OC.CurrencyRate;
                        objSanadRad.CurrencyRate = OC.CurrencyRate;
                        lstSanadRad.Add(objSanadRad);
                    }

                    if (OC.VATPrice > (decimal)0)
                    {
                        if (TaxVat != null)
                        {
                            if ((OC.VATPrice * TaxVat.TaxPercent) / TaxVat.SumPercent > (decimal)0)
                            {
                                objSanadRad = new SanadradModel();
                                objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                                objSanadRad.GAccID = global.GVATAccId; // Mali
                                objSanadRad.Debit = (long)((OC.VATPrice * TaxVat.TaxPercent) / TaxVat.SumPercent);
                                objSanadRad.Credit = (decimal)0;
                                objSanadRad.AccKind = (byte)0;
                                objSanadRad.Description = Desc;
                                if (global.VATSubDetail4 == 2)
                                    objSanadRad.GSubDetailID = OC.GTafzilId;
                                else if (global.VATSubDetail4 == 3)
                                    objSanadRad.GSubDetailID = MasterReceiptstock.GBranchSubDetailId;
                                else
                                    objSanadRad.GSubDetailID = global.GVATSubDetailID4;

                                objSanadRad.GSubDetailIDVAT = MasterReceiptstock.GCustID;

                                if (global.VATSubDetail5 == 2)
                                    objSanadRad.GSubDetailID5 = OC.GTafzilId;
                                else if (global.VATSubDetail5 == 3)
                                    objSanadRad.GSubDetailID5 = MasterReceiptstock.GBranchSubDetailId;
                                else
                                    objSanadRad.GSubDetailID5 = global.GVATSubDetailID5;

                                if (global.VATSubDetail6 == 2)
                                    objSanadRad.GSubDetailID6 = OC.GTafzilId;
                                else if (global.VATSubDetail6 == 3)
                                    objSanadRad.GSubDetailID6 = MasterReceiptstock.GBranchSubDetailId;
                                else
                                    objSanadRad.GSubDetailID6 = global.GVATSubDetailID6;
                                objSanadRad.GCurrencyTypeID = Guid.Empty;
                                objSanadRad.CurrencyPrice = (decimal)0;
                                objSanadRad.CurrencyRate = (decimal)0;
                                lstSanadRad.Add(objSanadRad);
                            }
                            if ((OC.VATPrice - (long)((OC.VATPrice * TaxVat.TaxPercent) / TaxVat.SumPercent)) > (decimal)0)
                            {
                                objSanadRad = new SanadradModel();
                                objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                                objSanadRad.GAccID = global.GAvarezAccId; // Avarez
                                objSanadRad.Debit = OC.VATPrice - (long)((OC.VATPrice * TaxVat.TaxPercent) / TaxVat.SumPercent);
                                objSanadRad.Credit = (decimal)0;
                                objSanadRad.AccKind = (byte)0;
                                objSanadRad.Description = Desc;
                                if (global.AvarezSubDetail4 == 2)
                                    objSanadRad.GSubDetailID = OC.GTafzilId;
                                else if (global.AvarezSubDetail4 == 3)
                                    objSanadRad.GSubDetailID = MasterReceiptstock.GBranchSubDetailId;
                                else
                                    objSanadRad.GSubDetailID = global.GAvarezSubDetailID4;

                                objSanadRad.GSubDetailIDVAT = MasterReceiptstock.GCustID;

                                if (global.AvarezSubDetail5 == 2)
                                    objSanadRad.GSubDetailID5 = OC.GTafzilId;
                                else if (global.AvarezSubDetail5 == 3)
                                    objSanadRad.GSubDetailID5 = MasterReceiptstock.GBranchSubDetailId;
                                else
                                    objSanadRad.GSubDetailID5 = global.GAvarezSubDetailID5;

                                if (global.AvarezSubDetail6 == 2)
                                    objSanadRad.GSubDetailID6 = OC.GTafzilId;
                                else if (global.AvarezSubDetail6 == 3)
                                    objSanadRad.GSubDetailID6 = MasterReceiptstock.GBranchSubDetailId;
                                else
                                    objSanadRad.GSubDetailID6 = global.GAvarezSubDetailID6;
                                objSanadRad.GCurrencyTypeID = Guid.Empty;
                                objSanadRad.CurrencyPrice = (decimal)0;
                                objSanadRad.CurrencyRate = (decimal)0;
                                lstSanadRad.Add(objSanadRad);
                            }
                        }
                        else
                        {
                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                            objSanadRad.GAccID = global.GVATAccId; // Mali
                            objSanadRad.Debit = OC.VATPrice;
                            objSanadRad.Credit = (decimal)0;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = Desc;
                            if (global.VATSubDetail4 == 2)
                                objSanadRad.GSubDetailID = OC.GTafzilId;
                            else if (global.VATSubDetail4 == 3)
                                objSanadRad.GSubDetailID = MasterReceiptstock.GBranchSubDetailId;
                            else
                                objSanadRad.GSubDetailID = global.GVATSubDetailID4;

                            objSanadRad.GSubDetailIDVAT = MasterReceiptstock.GCustID;

                            if (global.VATSubDetail5 == 2)
                                objSanadRad.GSubDetailID5 = OC.GTafzilId;
                            else if (global.VATSubDetail5 == 3)
                                objSanadRad.GSubDetailID5 = MasterReceiptstock.GBranchSubDetailId;
                            else
                                objSanadRad.GSubDetailID5 = global.GVATSubDetailID5;

                            if (global.VATSubDetail6 == 2)
                                objSanadRad.GSubDetailID6 = OC.GTafzilId;
                            else if (global.VATSubDetail6 == 3)
                                objSanadRad.GSubDetailID6 = MasterReceiptstock.GBranchSubDetailId;
                            else
                                objSanadRad.GSubDetailID6 = global.GVATSubDetailID6;
                            objSanadRad.GCurrencyTypeID = Guid.Empty;
                            objSanadRad.CurrencyPrice = (decimal)0;
                            objSanadRad.CurrencyRate = (decimal)0;
                            lstSanadRad.Add(objSanadRad);
                        }
                    }
                }
            }

            //////چنانچه نوع پذیرش رسید انبار باشد
            if (MasterReceiptstock.ReciveKindCode == 7)
            {
                // Kind 7 also ran the default branch above, so its receipts get those lines plus
                // these. Each GroupID 1 item with a positive total is debited to its own GAccID,
                // and MasterReceiptstock.GAccId is credited with SumKala_Kharji.
                if (SumKala_Kharji > (decimal)0)
                {
                    foreach (ReceiptStockItemModel RI in MasterReceiptstock.lstReceiptStockItem)
                    {
                        if (RI.GroupID == 1)
                        {
                            // This total includes OtherCost as well, unlike the inventory debit in
                            // the branches above. Example: 10 × 20,000 + OtherCost 5,000 +
                            // RowCostPrice 0 − discount 0 gives 205,000.
                            var DebdetInbar = Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.OtherCost + RI.RowCostPrice - RI.DiscountPrice;
                            if (DebdetInbar > (decimal)0)
                            {
                                objSanadRad = new SanadradModel();
                                objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                                objSanadRad.GAccID = RI.GAccID;
                                objSanadRad.Debit = Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.OtherCost + RI.RowCostPrice - RI.DiscountPrice;
                                objSanadRad.Credit = (decimal)0;
                                objSanadRad.AccKind = (byte)0;
                                objSanadRad.Description = Desc;
                                objSanadRad.GSubDetailID = RI.GSubDetailID;
                                objSanadRad.GSubDetailID5 = RI.GSubDetailID5;
                                objSanadRad.GSubDetailID6 = RI.GSubDetailID6;
                                objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                                objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : (Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.OtherCost + RI.RowCostPrice - RI.DiscountPrice) / MasterReceiptstock.CurrencyRate;
                                objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                                lstSanadRad.Add(objSanadRad);
                            }
                        }
                    }

                    // The single credit uses the receipt's GAccId and inventory sub-details, for
                    // the full SumKala_Kharji.
                    objSanadRad = new SanadradModel();
                    objSanadRad.GSanadID = MasterReceiptstock.GSanadID;
                    objSanadRad.GAccID = MasterReceiptstock.GAccId;
                    objSanadRad.Debit = (decimal)0;
                    objSanadRad.Credit = SumKala_Kharji;
                    objSanadRad.AccKind = (byte)0;
                    objSanadRad.Description = Desc;
                    objSanadRad.GSubDetailID = MasterReceiptstock.GInvTafzilId;
                    objSanadRad.GSubDetailID5 = MasterReceiptstock.GInvTafzilId5;
                    objSanadRad.GSubDetailID6 = MasterReceiptstock.GInvTafzilId6;
                    objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                    objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : SumKala_Kharji / MasterReceiptstock.CurrencyRate;
                    objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                    lstSanadRad.Add(objSanadRad);
                }
            }
            return lstSanadRad;
        }

        /// <summary>
        /// Lists the items of a group, or of all groups when gGroupId is empty. Each row carries
        /// stock for one financial year, counted only in warehouses linked to user GuCode in
        /// InvUser. Optional filters narrow it to warehouse GInvID, item type InvKalaTypeID (0
        /// means any) and items used in formula GFormulaId. Items with GroupID 0 and type 7 are
        /// excluded.
        /// </summary>
        public static List<KalaModel> SelectByInvGroup(System.Guid GInvID, System.Guid gGroupId, int FinancialYear, System.Guid GuCode, System.Guid GFormulaId = default(System.Guid), int InvKalaTypeID = 0, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The OUTER APPLY groups movements by RadyabiNo and SefareshNo. An item with stock
            // under several such pairs comes back once per pair, with the amount for that pair. An
            // item with no movements still appears once, with TAmount 0 and empty numbers.
            string qry = @"SELECT Kala.GroupID, Kala.GroupCode, Kala.GroupName, Kala.KalaID, Kala.KalaNo, Kala.KalaName, Kala.vahed1, Kala.FaniNo, Kala.PeygiriNo, 
    Kala.KalaDesc, Kala.KalaDesc2, Kala.KalaDesc3, Kala.KalaDesc4, Kala.MojodiCtrl, Kala.Length, Kala.High, Kala.Width, Kala.Weight, Kala.KalaStatus, Kala.HEIGHT, 
    Kala.SCALE, Kala.barCode, Kala.InvKalaTypeID, Kala.KalaGroup, Kala.GKalaID, Kala.GGroupID, Kala.IranCode, Kala.GCompanyID, Kala.GParentID, Kala.GKalaUnitID, 
    ISNULL(T1.Amount, 0) AS TAmount, ISNULL(T1.RadyabiNo, '') AS RadyabiNo, ISNULL(T1.SefareshNo, '') AS SefareshNo, kala.HaveWarranty, kala.HaveDaghi, kala.WarrantyMonth, 
    Kala.SerialForce, Kala.SerialPazir, Kala.SaleInternet, kala.KalaBatch, kala.Active, kala.SaleInTablet, kala.TabletOrder, Kala.zaribTablet, Kala.Maliat, VarietyName, 
    BrandName, CountryName, ModelKalaName, Kala.KalaLabel, Kala.Effective, Kala.GVarietyId, Kala.GBrandId, Kala.GCountryId, Kala.GModelKalaId, Kala.YektaIdentity, Kala.YektaVahed, Kala.YektaName, Kala.YektaDedicate, Kala.YektaDedicateName
FROM dbo.View_KalaService AS Kala OUTER APPLY 
	(SELECT SUM(dbo.View_SanadKala.Varede) - SUM(dbo.View_SanadKala.Sadere) AS Amount, 
	ISNULL(dbo.View_SanadKala.RadyabiNo, '') AS RadyabiNo, ISNULL(dbo.View_SanadKala.SefareshNo, '') AS SefareshNo
	FROM dbo.View_SanadKala INNER JOIN InvUser ON View_SanadKala.GInvID = InvUser.GInvID
	WHERE Kala.GKalaID = dbo.View_SanadKala.GKalaID
	AND   dbo.View_SanadKala.FinancialYear = @FinancialYear
	AND  (dbo.View_SanadKala.GInvID = @GInvID OR @GInvID IS NULL) 
	AND  (dbo.InvUser.GuCode = @GuCode) 
GROUP BY ISNULL(dbo.View_SanadKala.RadyabiNo, ''), ISNULL(dbo.View_SanadKala.SefareshNo, '')) AS T1 ";
            // With a warehouse given, the inner join keeps only items that have a KalaOrderPoint
            // row for that warehouse.
            if (GInvID != Guid.Empty)
                qry += @" INNER JOIN 
    (SELECT * FROM KalaOrderPoint WHERE KalaOrderPoint.GInvID = @GInvID) AS kop ON kop.GKalaID = Kala.GkalaID ";
            // "@GGroupID IS NULL" and "@InvKalaTypeID = 0" switch their filters off. Those are the
            // values the code below sends for an empty group and the default type.
            qry += @"
WHERE (Kala.GGroupID = @GGroupID OR @GGroupID IS NULL) AND GroupID <> 0
AND  Kala.InvKalaTypeID <> 7
AND  (Kala.InvKalaTypeID = @InvKalaTypeID OR @InvKalaTypeID = 0)";
            // The formula filter reaches four levels. It takes the formula's own items, then items
            // of formulas whose product is one of those, and so on twice more. Example: a product
            // made from a part that itself has parts includes both layers. Deeper nesting is not
            // followed.
            if (GFormulaId != Guid.Empty)
                qry += @"
      AND Kala.GKalaID IN (
	                        SELECT GKalaId FROM IngFormula WHERE GFormulaId = @FormulaID
	                        UNION ALL
	                        SELECT GKalaId FROM IngFormula WHERE GProductId IN (SELECT GKalaId FROM IngFormula WHERE GFormulaId = @FormulaID)
	                        UNION ALL
	                        SELECT GKalaId FROM IngFormula WHERE GProductId IN (SELECT GKalaId FROM IngFormula WHERE GProductId IN (SELECT GKalaId FROM IngFormula WHERE GFormulaId = @FormulaID))
	                        UNION ALL
	                        SELECT GKalaId FROM IngFormula WHERE GProductId IN (SELECT GKalaId FROM IngFormula WHERE GProductId IN (SELECT GKalaId FROM IngFormula WHERE GProductId IN (SELECT GKalaId FROM IngFormula WHERE GFormulaId = @FormulaID)))
	                      )";
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = qry;
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            if (GInvID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GInvID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvID", GInvID);
            if (GFormulaId != Guid.Empty)
                cmd.Parameters.AddWithValue("@FormulaId", GFormulaId);
            if (gGroupId == Guid.Empty)
                cmd.Parameters.AddWithValue("@gGroupId", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@gGroupId", gGroupId);
            cmd.Parameters.AddWithValue("@InvKalaTypeID", InvKalaTypeID);
            // CommandTimeout is counted in seconds, so int.MaxValue lets this query run as long as
            // it needs.
            cmd.CommandTimeout = int.MaxValue;
            IDataReader iDataReader = cmd.ExecuteReader();
            List<KalaModel> lstKalaModel = new List<KalaModel>();
            while (iDataReader.Read())
            {
                KalaModel Kala = ConvertDataRowToObject(iDataReader);
                if (iDataReader["TAmount"] != DBNull.Value)
                    Kala.Amount = decimal.Parse(iDataReader["TAmount"].ToString());
                // GroupID is set to 1 for every row rather than read, since the query has already
                // dropped GroupID 0. KalaID, SefareshNo and RadyabiNo come from the select list.
                Kala.GroupID = 1;
                Kala.KalaID = int.Parse(iDataReader["KalaID"].ToString());
                Kala.SefareshNo = iDataReader["SefareshNo"].ToString();
                Kala.RadyabiNo = iDataReader["RadyabiNo"].ToString();
                lstKalaModel.Add(Kala);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstKalaModel;
        }

        /// <summary>
        /// The same listing as the overload above, limited to items that appear in
        /// ProductionOrderDetail for gProductionOrderId. There are no item-type or formula filters,
        /// though type 7 rows get no stock from the OUTER APPLY. Group and warehouse filters,
        /// per-pair rows and GroupID 1 work as before.
        /// </summary>
        public static List<KalaModel> SelectByInvGroup(System.Guid GInvID, System.Guid gGroupId, System.Guid gProductionOrderId, int FinancialYear, System.Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string qry = @"SELECT Kala.GroupID, Kala.GroupCode, Kala.GroupName, Kala.KalaID, Kala.KalaNo, Kala.KalaName, Kala.vahed1, Kala.FaniNo, Kala.PeygiriNo, 
    Kala.KalaDesc, Kala.KalaDesc2, Kala.KalaDesc3, Kala.KalaDesc4, Kala.MojodiCtrl, Kala.Length, Kala.High, Kala.Width, Kala.Weight, Kala.KalaStatus, Kala.HEIGHT, 
    Kala.SCALE, Kala.barCode, Kala.InvKalaTypeID, Kala.KalaGroup, Kala.GKalaID, Kala.GGroupID, Kala.IranCode, Kala.GCompanyID, Kala.GParentID, Kala.GKalaUnitID, 
    ISNULL(T1.Amount, 0) AS TAmount, ISNULL(T1.RadyabiNo, '') AS RadyabiNo, ISNULL(T1.SefareshNo, '') AS SefareshNo, kala.HaveWarranty, kala.HaveDaghi, kala.WarrantyMonth, 
    Kala.SerialForce, Kala.SerialPazir, Kala.SaleInternet, kala.KalaBatch, kala.Active, kala.SaleInTablet, kala.TabletOrder, Kala.zaribTablet, Kala.Maliat, VarietyName, 
    BrandName, CountryName, ModelKalaName, Kala.KalaLabel, Kala.Effective, Kala.GVarietyId, Kala.GBrandId, Kala.GCountryId, Kala.GModelKalaId, Kala.YektaIdentity, Kala.YektaVahed, Kala.YektaName, Kala.YektaDedicate, Kala.YektaDedicateName
FROM dbo.View_KalaService AS Kala OUTER APPLY 
	(SELECT SUM(dbo.View_SanadKala.Varede) - SUM(dbo.View_SanadKala.Sadere) AS Amount, 
	ISNULL(dbo.View_SanadKala.RadyabiNo, '') AS RadyabiNo, ISNULL(dbo.View_SanadKala.SefareshNo, '') AS SefareshNo
	FROM dbo.View_SanadKala INNER JOIN InvUser ON View_SanadKala.GInvID = InvUser.GInvID
	WHERE Kala.GKalaID = dbo.View_SanadKala.GKalaID
	AND   dbo.View_SanadKala.FinancialYear = @FinancialYear
	AND  (dbo.View_SanadKala.GInvID = @GInvID OR @GInvID IS NULL) 
	AND  (dbo.InvUser.GuCode = @GuCode) 
    AND  Kala.InvKalaTypeID <> 7
GROUP BY ISNULL(dbo.View_SanadKala.RadyabiNo, ''), ISNULL(dbo.View_SanadKala.SefareshNo, '')) AS T1 ";
            if (GInvID != Guid.Empty)
                qry += " INNER JOIN (SELECT * FROM KalaOrderPoint WHERE KalaOrderPoint.GInvID = @GInvID) AS kop ON kop.GKalaID = Kala.GkalaID ";
            // The production-order test is always applied, so this overload only returns items
            // listed in that order.
            qry += @" WHERE (Kala.GGroupID = @GGroupID OR @GGroupID IS NULL) AND GroupID <> 0 AND
        Kala.GKalaID IN (SELECT GKalaID FROM dbo.ProductionOrderDetail WHERE GProductionOrderId = @GProductionOrderId)";
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = qry;
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            if (GInvID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GInvID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvID", GInvID);
            if (gGroupId == Guid.Empty)
                cmd.Parameters.AddWithValue("@gGroupId", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@gGroupId", gGroupId);
            cmd.Parameters.AddWithValue("@GProductionOrderId", gProductionOrderId);
            List<KalaModel> kalaList = new List<KalaModel>();
            cmd.CommandTimeout = int.MaxValue;
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
            {
                KalaModel Kala = ConvertDataRowToObject(iDataReader);
                if (iDataReader["TAmount"] != DBNull.Value)
                    Kala.Amount = decimal.Parse(iDataReader["TAmount"].ToString());
                Kala.GroupID = 1;
                Kala.KalaID = int.Parse(iDataReader["KalaID"].ToString());
                Kala.SefareshNo = iDataReader["SefareshNo"].ToString();
                Kala.RadyabiNo = iDataReader["RadyabiNo"].ToString();
                kalaList.Add(Kala);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return kalaList;
        }

        /// <summary>
        /// Finds the item that owns a serial number, via KalaSerial, and records that serial's id
        /// in GSerialID. It returns null for an unknown serial. No stock or warehouse check is
        /// made.
        /// </summary>
        public static KalaModel SelectKalaBySerial(string SerialNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT TOP 1 dbo.tblKala.*, GKalaSerialID, '' AS GroupCode, '' AS GroupName, '' AS VarietyName, '' AS BrandName, '' AS CountryName, '' AS ModelKalaName
FROM  dbo.KalaSerial INNER JOIN dbo.tblKala ON KalaSerial.GKalaID = dbo.tblKala.GKalaID
WHERE dbo.KalaSerial.SerialNo = @SerialNo";
            cmd.Parameters.AddWithValue("@SerialNo", SerialNo);
            IDataReader iDataReader = cmd.ExecuteReader();
            KalaModel Kala = null;
            if (iDataReader.Read())
            {
                Kala = ConvertDataRowToObject(iDataReader);
                Kala.GSerialID = new System.Guid(iDataReader["GKalaSerialID"].ToString());
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Kala;
        }

        /// <summary>
        /// Finds the item for a serial only while that serial has a positive balance in warehouse
        /// GInvId, and fills GSerialID. It returns null when the serial is unknown, already issued,
        /// or in another warehouse. The group filter follows the same Nira rule as the second
        /// SelectByBarCode overload.
        /// </summary>
        public static KalaModel SelectKalaBySerialInv(string SerialNo, System.Guid GInvId, System.Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string TableName = "SELECT DISTINCT GGroupID AS GKalaGroupId INTO #KGU FROM View_KalaService";
            if (AHelper.SystemType == Aplus.Nira)
                TableName = "SELECT GKalaGroupId INTO #KGU FROM KalaGroupUser WHERE GuCode = @GuCode";

            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // #Serial keeps each serial-and-warehouse pair whose total Varede minus Sadere is
            // above zero. Example: received twice and issued once leaves 1, so the pair is kept;
            // received once and issued once leaves 0, so it is dropped.
            cmd.CommandText = TableName + @"

SELECT SUM(Varede - Sadere) AS Amount, GKalaSerialId, GInvID INTO #Serial
FROM Serial GROUP BY GKalaSerialId, GInvID HAVING SUM(Varede - Sadere) > 0

SELECT TOP 1 tblKala.*, KalaSerial.GKalaSerialID, '' AS GroupCode, '' AS GroupName, #Serial.Amount
FROM View_KalaService AS tblKala INNER JOIN #KGU ON tblKala.GGroupID = #KGU.GKalaGroupId INNER JOIN 
    dbo.KalaSerial ON KalaSerial.GKalaID = tblKala.GKalaID INNER JOIN 
	#Serial ON KalaSerial.GKalaSerialID = #Serial.GKalaSerialId
WHERE dbo.KalaSerial.SerialNo = @SerialNo AND #Serial.GInvID = @GInvID";
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@SerialNo", SerialNo);
            cmd.Parameters.AddWithValue("@GInvId", GInvId);
            IDataReader iDataReader = cmd.ExecuteReader();
            KalaModel Kala = null;
            if (iDataReader.Read())
            {
                Kala = ConvertDataRowToObject(iDataReader);
                Kala.GSerialID = new System.Guid(iDataReader["GKalaSerialID"].ToString());
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Kala;
        }

        /// <summary>
        /// Finds an active item by code that is visible to user GuCode, has an order point in
        /// warehouse GInvID, and has a stock total for the year. Unlike the other single-item
        /// lookups, it returns an empty KalaModel rather than null when nothing matches.
        /// </summary>
        public static KalaModel SelectByKalaNoAndInv(System.String KalaNo, System.Guid GInvID, int FinancialYear, System.Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT GKalaGroupId INTO #KGU FROM KalaGroupUser WHERE GuCode = @GuCode

SELECT dbo.tblKala.*, '' AS VarietyName, '' AS BrandName, '' AS CountryName, '' AS ModelKalaName, dbo.KalaGroup.GroupCode, dbo.KalaGroup.GroupName, ISNULL(T1.Amount, 0) AS TAmount 
FROM  dbo.tblKala INNER JOIN #KGU ON tblKala.GGroupID = #KGU.GKalaGroupId INNER JOIN 
      dbo.KalaGroup ON dbo.tblKala.GGroupID = dbo.KalaGroup.GGroupID INNER JOIN
      dbo.KalaOrderPoint ON dbo.tblKala.GKalaID = dbo.KalaOrderPoint.GKalaID OUTER APPLY 
	    (SELECT SUM(dbo.View_SanadKala.Varede) - SUM(dbo.View_SanadKala.Sadere) AS Amount
	     FROM dbo.View_SanadKala 
	     WHERE tblKala.GKalaID = dbo.View_SanadKala.GKalaID
	        AND   dbo.View_SanadKala.FinancialYear = @FinancialYear
	        AND  (dbo.View_SanadKala.GInvID = @GInvID OR @GInvID IS NULL)) AS T1
WHERE  dbo.KalaOrderPoint.GInvID = @GInvID AND Active = 1
        AND kalaNo = @KalaNo";
            cmd.Parameters.AddWithValue("@KalaNo", KalaNo);
            cmd.Parameters.AddWithValue("@GInvID", GInvID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            IDataReader iDataReader = cmd.ExecuteReader();
            // The model is created up front and is only replaced when a row is read. A missed
            // lookup therefore hands back default values, so callers should check a key field such
            // as GKalaID instead of testing for null.
            KalaModel Kala = new KalaModel();
            if (iDataReader.Read())
            {
                Kala = ConvertDataRowToObject(iDataReader);
                if (iDataReader["TAmount"] != DBNull.Value)
                    Kala.Amount = decimal.Parse(iDataReader["TAmount"].ToString());
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Kala;
        }

        /// <summary>
        /// Returns the first item in a group that has every attribute value in the list, optionally
        /// limited to items with an order point in GInvID. An empty list adds no attribute test, so
        /// any item in the group qualifies. It returns null when none matches.
        /// </summary>
        public static KalaModel SelectByKalaGroupAndAttribute(System.Guid GGroupID, System.Guid GInvID, List<Attribute2TblKalaModel> Attribute2TblKalaBS, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string qry = "";
            int attrIndex = 0;
            foreach (Attribute2TblKalaModel attr in Attribute2TblKalaBS)
            {
                // Each attribute adds one AND clause, so an item must match all of them. Example:
                // two entries add clauses on @GAttributeID0/@GAttributeDetailID0 and
                // @GAttributeID1/@GAttributeDetailID1.
                qry += @"
                AND Kala.GKalaID IN (SELECT GKalaID FROM Attribute2TblKala WHERE GAttributeID = @GAttributeID" + attrIndex + " AND GAttributeDetailID = @GAttributeDetailID" + attrIndex + ")";
                attrIndex++;
            }

            string cmdTxt = "SELECT TOP 1 Kala.*, '' AS GroupCode, '' As SefareshNo, '' AS RadyabiNo FROM View_KalaService AS Kala ";
            if (GInvID != Guid.Empty)
                cmdTxt += " INNER JOIN (SELECT * FROM KalaOrderPoint WHERE KalaOrderPoint.GInvID = @GInvID) AS kop ON kop.GKalaID = Kala.GkalaID ";
            cmdTxt += " WHERE GGroupID = @GGroupID" + qry;
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = cmdTxt;
            if (GInvID != Guid.Empty)
                cmd.Parameters.AddWithValue("@GInvID", GInvID);
            cmd.Parameters.AddWithValue("@GGroupID", GGroupID);
            // The parameters are added in the same order and with the same indexes as the clauses
            // built above, which is what ties each id to its clause.
            for (int j = 0; j < Attribute2TblKalaBS.Count; j++)
            {
                cmd.Parameters.AddWithValue("@GAttributeID" + j, Attribute2TblKalaBS[j].GAttributeID);
                cmd.Parameters.AddWithValue("@GAttributeDetailID" + j, Attribute2TblKalaBS[j].GAttributeDetailID);
            }
            IDataReader iDataReader = cmd.ExecuteReader();
            KalaModel Kala = null;
            if (iDataReader.Read())
                Kala = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Kala;
        }

        /// <summary>
        /// Finds an item by code among user GuCode's groups, when it has an order point in GInvID
        /// or its GroupID is 0. The LEFT OUTER JOIN keeps items with no order point, so the GroupID
        /// 0 items get through. It returns null when nothing matches, and fills GroupID.
        /// </summary>
        public static KalaModel SelectByKalaServiceNo(System.String KalaNo, System.Guid GInvID, System.Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT GKalaGroupId INTO #KGU FROM KalaGroupUser WHERE GuCode = @GuCode

SELECT View_KalaService.*, '' AS GroupCode, '' As SefareshNo, '' AS RadyabiNo 
FROM View_KalaService INNER JOIN #KGU ON View_KalaService.GGroupID = #KGU.GKalaGroupId LEFT OUTER JOIN 
     KalaOrderPoint ON KalaOrderPoint.GKalaID = View_KalaService.GKalaID
WHERE KalaNo = @KalaNo AND (GInvID = @GInvID OR GroupID = 0)";
            cmd.Parameters.AddWithValue("@GInvID", GInvID);
            cmd.Parameters.AddWithValue("@KalaNo", KalaNo);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            IDataReader iDataReader = cmd.ExecuteReader();
            KalaModel Kala = null;
            if (iDataReader.Read())
            {
                Kala = ConvertDataRowToObject(iDataReader);
                Kala.GroupID = int.Parse(iDataReader["GroupID"].ToString());
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Kala;
        }

        /// <summary>
        /// Calls usp_tblKalaInsertUpdate with the individual fields and returns the Guid the
        /// procedure yields as its first scalar. Gid is sent as NULL when empty; whether that
        /// inserts a row or updates one is decided by the procedure. Fields not listed here are not
        /// sent.
        /// </summary>
        public static System.Guid InsertUpdate(System.Guid Gid, System.String kalaNo, System.String kalaName, System.String vahed1,
            System.String mojodiCtrl, System.String faniNo, System.String peygiriNo, System.String length, System.String high, System.String width, System.String weight,
            System.String kalaStatus, byte[] kImage, int hEIGHT, int sCALE, System.String barCode, System.String kalaDesc,
            System.String kalaDesc2, System.String kalaDesc3, System.String kalaDesc4, System.String iranCode, System.Guid gCompanyID, System.Guid gParentID, System.Guid gKalaUnitID, System.Guid gGroupID, int InvKalaTypeID, bool KalaGroup, bool Warranty, bool Daghi, int WarrantyMonth, System.String KalaLabel, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_tblKalaInsertUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            if (Gid == Guid.Empty)
                cmd.Parameters.AddWithValue("@GKalaId", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaId", Gid);
            cmd.Parameters.AddWithValue("@KalaNo", kalaNo);
            cmd.Parameters.AddWithValue("@KalaName", kalaName);
            cmd.Parameters.AddWithValue("@vahed1", vahed1);
            cmd.Parameters.AddWithValue("@MojodiCtrl", mojodiCtrl);
            cmd.Parameters.AddWithValue("@FaniNo", faniNo);
            cmd.Parameters.AddWithValue("@PeygiriNo", peygiriNo);
            cmd.Parameters.AddWithValue("@Length", length);
            cmd.Parameters.AddWithValue("@High", high);
            cmd.Parameters.AddWithValue("@Width", width);
            cmd.Parameters.AddWithValue("@Weight", weight);
            cmd.Parameters.AddWithValue("@KalaStatus", kalaStatus);
            cmd.Parameters.AddWithValue("@HEIGHT", hEIGHT);
            cmd.Parameters.AddWithValue("@SCALE", sCALE);
            cmd.Parameters.AddWithValue("@barCode", barCode);
            cmd.Parameters.AddWithValue("@IranCode", iranCode);
            if (gCompanyID == System.Guid.Empty)
                cmd.Parameters.AddWithValue("@GCompanyID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gParentID == System.Guid.Empty)
                cmd.Parameters.AddWithValue("@GParentID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GParentID", gParentID);
            if (gKalaUnitID == System.Guid.Empty)
                cmd.Parameters.AddWithValue("@GKalaUnitID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaUnitID", gKalaUnitID);
            if (gGroupID == System.Guid.Empty)
                cmd.Parameters.AddWithValue("@GGroupID", System.DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GGroupID", gGroupID);
            cmd.Parameters.AddWithValue("@InvKalaTypeID", InvKalaTypeID);
            cmd.Parameters.AddWithValue("@KalaGroup", KalaGroup);
            cmd.Parameters.AddWithValue("@HaveWarranty", Warranty);
            cmd.Parameters.AddWithValue("@HaveDaghi", Daghi);
            cmd.Parameters.AddWithValue("@WarrantyMonth", WarrantyMonth);
            cmd.Parameters.AddWithValue("@KalaLabel", KalaLabel);
            // A missing or NULL scalar gives an empty string, and the Guid constructor then throws
            // FormatException. The procedure must therefore always return an id.
            Guid identity = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return identity;
        }

        /// <summary>
        /// Copies items into the database that DestinationSqlConnectionString points to. An item
        /// whose GKalaID already exists there is left unchanged, so this adds rows but never
        /// updates them. It does not use DorsanexConnectionManager or any transaction, so each row
        /// is committed on its own.
        /// </summary>
        public static void InsertToOtherDB(List<KalaModel> LstKala, string DestinationSqlConnectionString)
        {
            // The IF NOT EXISTS guard and the INSERT run as one statement for each item. Only the
            // columns listed are written.
            string qry = @"IF NOT EXISTS (SELECT TOP 1 1 FROM [tblKala] WHERE [GKalaID] = @GKalaID) 
BEGIN 
	INSERT INTO [tblKala] ([KalaNo],[KalaName],[vahed1],[MojodiCtrl],[FaniNo],[PeygiriNo],[Length],[High],[Width],[Weight],[KalaStatus],[HEIGHT],[SCALE], [barCode],
                            [KalaDesc],[KalaDesc2],[KalaDesc3],[KalaDesc4],[IranCode],[GKalaID],[GCompanyID],[GParentID],[GKalaUnitID],[GGroupID],[InvKalaTypeID],
                            [KalaGroup],[HaveWarranty],[HaveDaghi],[WarrantyMonth],[SerialForce],[SerialPazir],[SaleInternet],[KalaBatch],[Maliat], [KalaLabel],
                            [YektaIdentity],[YektaVahed],[YektaName],[YektaDedicate],[YektaDedicateName]) 
                            VALUES (@KalaNo,@KalaName,@vahed1,@MojodiCtrl,@FaniNo,@PeygiriNo,@Length,@High,@Width,@Weight,@KalaStatus,@HEIGHT,@SCALE,@barCode,
                            @KalaDesc,@KalaDesc2,@KalaDesc3,@KalaDesc4,@IranCode,@GKalaID,@GCompanyID,@GParentID,@GKalaUnitID,@GGroupID,@InvKalaTypeID,
                            @KalaGroup,@HaveWarranty,@HaveDaghi,@WarrantyMonth,@SerialForce,@SerialPazir,@SaleInternet, @KalaBatch, @Maliat, @KalaLabel, 
                            @YektaIdentity, @YektaVahed, @YektaName, @YektaDedicate, @YektaDedicateName )
END";
            // The connection is opened once and one command is reused for every item, instead of a
            // new round of setup per row.
            var sqlConn = new SqlConnection(DestinationSqlConnectionString);
            var cmd = sqlConn.CreateCommand();
            cmd.CommandText = qry;
            sqlConn.Open();
            foreach (KalaModel Kala in LstKala)
            {
                // Parameters are cleared on every pass, because the same names are added again for
                // the next item.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@GKalaID", Kala.GKalaID);
                cmd.Parameters.AddWithValue("@KalaNo", Kala.KalaNo);
                cmd.Parameters.AddWithValue("@KalaName", Kala.KalaName);
                cmd.Parameters.AddWithValue("@vahed1", Kala.vahed1);
                cmd.Parameters.AddWithValue("@MojodiCtrl", Kala.MojodiCtrl);
                cmd.Parameters.AddWithValue("@FaniNo", Kala.FaniNo);
                cmd.Parameters.AddWithValue("@PeygiriNo", Kala.PeygiriNo);
                cmd.Parameters.AddWithValue("@Length", Kala.Length);
                cmd.Parameters.AddWithValue("@High", Kala.High);
                cmd.Parameters.AddWithValue("@Width", Kala.Width);
                cmd.Parameters.AddWithValue("@Weight", Kala.Weight);
                cmd.Parameters.AddWithValue("@KalaStatus", Kala.KalaStatus);
                cmd.Parameters.AddWithValue("@HEIGHT", Kala.HEIGHT);
                cmd.Parameters.AddWithValue("@SCALE", Kala.SCALE);
                cmd.Parameters.AddWithValue("@Effective", Kala.Effective);
                cmd.Parameters.AddWithValue("@barCode", Kala.barCode);
                cmd.Parameters.AddWithValue("@KalaDesc", Kala.KalaDesc);
                cmd.Parameters.AddWithValue("@KalaDesc2", Kala.KalaDesc2);
                cmd.Parameters.AddWithValue("@KalaDesc3", Kala.KalaDesc3);
                cmd.Parameters.AddWithValue("@KalaDesc4", Kala.KalaDesc4);
                cmd.Parameters.AddWithValue("@IranCode", Kala.IranCode);
                if (Kala.GCompanyID == System.Guid.Empty)
                    cmd.Parameters.AddWithValue("@GCompanyID", System.DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@GCompanyID", Kala.GCompanyID);
                if (Kala.GParentID == System.Guid.Empty)
                    cmd.Parameters.AddWithValue("@GParentID", System.DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@GParentID", Kala.GParentID);
                if (Kala.GKalaUnitID == System.Guid.Empty)
                    cmd.Parameters.AddWithValue("@GKalaUnitID", System.DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@GKalaUnitID", Kala.GKalaUnitID);
                if (Kala.GGroupID == System.Guid.Empty)
                    cmd.Parameters.AddWithValue("@GGroupID", System.DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@GGroupID", Kala.GGroupID);
                cmd.Parameters.AddWithValue("@InvKalaTypeID", Kala.InvKalaTypeID);
                cmd.Parameters.AddWithValue("@KalaGroup", Kala.KalaGroup);
                cmd.Parameters.AddWithValue("@HaveWarranty", Kala.HaveWarranty);
                cmd.Parameters.AddWithValue("@HaveDaghi", Kala.HaveDaghi);
                cmd.Parameters.AddWithValue("@WarrantyMonth", Kala.WarrantyMonth);
                cmd.Parameters.AddWithValue("@SerialForce", Kala.SerialForce);
                cmd.Parameters.AddWithValue("@SerialPazir", Kala.SerialPazir);
                cmd.Parameters.AddWithValue("@SaleInternet", Kala.SaleInternet);
                cmd.Parameters.AddWithValue("@Maliat", Kala.Maliat);
                cmd.Parameters.AddWithValue("@KalaBatch", Kala.KalaBatch);
                cmd.Parameters.AddWithValue("@Active", Kala.Active);
                cmd.Parameters.AddWithValue("@TabletOrder", Kala.TabletOrder);
                cmd.Parameters.AddWithValue("@SaleInTablet", Kala.SaleInTablet);
                cmd.Parameters.AddWithValue("@KalaLabel", Kala.KalaLabel);
                cmd.Parameters.AddWithValue("@YektaIdentity", Kala.YektaIdentity);
                cmd.Parameters.AddWithValue("@YektaVahed", Kala.YektaVahed);
                cmd.Parameters.AddWithValue("@YektaName", Kala.YektaName);
                cmd.Parameters.AddWithValue("@YektaDedicate", Kala.YektaDedicate);
                cmd.Parameters.AddWithValue("@YektaDedicateName", Kala.YektaDedicateName);
                cmd.ExecuteNonQuery();
            }
            sqlConn.Close();
        }

        /// <summary>
        /// Removes every row from KalaExcel, with no filter. It returns nothing.
        /// </summary>
        public static void EmptyKalaExcel(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"DELETE FROM KalaExcel";
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Runs usp_KalaExcel and returns what ExecuteNonQuery reports: the rows affected by the
        /// procedure's statements, or -1 if the procedure turns row counts off.
        /// </summary>
        public static int FillDataFromKalaExcel(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"[dbo].[usp_KalaExcel]";
            cmd.CommandType = CommandType.StoredProcedure;
            int cnt = cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return cnt;
        }

        /// <summary>
        /// Inserts or updates each item by GKalaID through the caller's connection and transaction.
        /// If any item fails, the exception stops the loop, and the items already processed remain
        /// as the surrounding transaction leaves them.
        /// </summary>
        public static void InsertUpdate(List<KalaModel> LstKala, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // A missing GKalaID takes the INSERT branch, and an existing one takes the UPDATE
            // branch. The UPDATE does not set KalaBatch, so existing rows keep their stored batch
            // value, while new rows receive the model's value.
            cmd.CommandText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM [tblKala] WHERE [GKalaID] = @GKalaID) 
    BEGIN 
	    INSERT INTO [tblKala] ([KalaNo],[KalaName],[vahed1],[MojodiCtrl],[FaniNo],[PeygiriNo],[Length],[High],[Width],[Weight],[KalaStatus],[HEIGHT],[SCALE],
        [barCode],[KalaDesc],[KalaDesc2],[KalaDesc3],[KalaDesc4],[IranCode],[GKalaID],[GCompanyID],[GParentID],[GKalaUnitID],[GGroupID], [InvKalaTypeID],
        [KalaGroup],[HaveWarranty],[HaveDaghi],[WarrantyMonth],[SerialForce],[SerialPazir],[SaleInternet],[KalaBatch],[ZaribTablet],[Maliat],[KalaLabel],
        [YektaIdentity],[YektaVahed],[YektaName],[YektaDedicate],[YektaDedicateName]) 
        VALUES (@KalaNo,@KalaName,@vahed1,@MojodiCtrl,@FaniNo,@PeygiriNo,@Length,@High,@Width,@Weight,@KalaStatus,@HEIGHT,@SCALE,
        @barCode,@KalaDesc,@KalaDesc2,@KalaDesc3,@KalaDesc4,@IranCode,@GKalaID,@GCompanyID,@GParentID,@GKalaUnitID,@GGroupID,@InvKalaTypeID,
        @KalaGroup,@HaveWarranty,@HaveDaghi,@WarrantyMonth,@SerialForce,@SerialPazir,@SaleInternet,@KalaBatch, @zaribTablet, @Maliat, @KalaLabel,
        @YektaIdentity,@YektaVahed, @YektaName, @YektaDedicate, @YektaDedicateName)
    END
ELSE
BEGIN
    UPDATE [tblKala] SET
	[KalaNo] = @KalaNo,
	[KalaName] = @KalaName,
	[vahed1] = @vahed1,
	[MojodiCtrl] = @MojodiCtrl,
	[FaniNo] = @FaniNo,
	[PeygiriNo] = @PeygiriNo,
	[Length] = @Length,
	[High] = @High,
	[Width] = @Width,
	[Weight] = @Weight,
	[KalaStatus] = @KalaStatus,
	[HEIGHT] = @HEIGHT,
	[SCALE] = @SCALE,
	[barCode] = @barCode,
	[KalaDesc] = @KalaDesc,
	[KalaDesc2] = @KalaDesc2,
	[KalaDesc3] = @KalaDesc3,
	[KalaDesc4] = @KalaDesc4,
	[IranCode] = @IranCode,
	[GCompanyID] = @GCompanyID,
	[GParentID] = @GParentID,
	[GKalaUnitID] = @GKalaUnitID,
	[GGroupID] = @GGroupID,
	[InvKalaTypeID] = @InvKalaTypeID,
    [KalaGroup] = @KalaGroup,
    [HaveWarranty] = @HaveWarranty,
    [HaveDaghi] = @HaveDaghi,
    [WarrantyMonth] = @WarrantyMonth,
    [SerialForce] = @SerialForce,
    [SerialPazir] = @SerialPazir,
    [SaleInternet] = @SaleInternet,
    [Maliat] = @Maliat,
    [zaribTablet] = @zaribTablet,
    [KalaLabel] = @KalaLabel,
    [YektaIdentity] = @YektaIdentity,
    [YektaVahed] = @YektaVahed,
    [YektaName] = @YektaName,
    [YektaDedicate] = @YektaDedicate,
    [YektaDedicateName] = @YektaDedicateName
WHERE [GKalaID] = @GKalaID  
END";
            // One command serves every item, with its parameters rebuilt on each pass and one
            // round trip per item.
            foreach (KalaModel Kala in LstKala)
            {
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@GKalaID", Kala.GKalaID);
                cmd.Parameters.AddWithValue("@KalaNo", Kala.KalaNo);
                cmd.Parameters.AddWithValue("@KalaName", Kala.KalaName);
                cmd.Parameters.AddWithValue("@vahed1", Kala.vahed1);
                cmd.Parameters.AddWithValue("@MojodiCtrl", Kala.MojodiCtrl);
                cmd.Parameters.AddWithValue("@FaniNo", Kala.FaniNo);
                cmd.Parameters.AddWithValue("@PeygiriNo", Kala.PeygiriNo);
                cmd.Parameters.AddWithValue("@Length", Kala.Length);
                cmd.Parameters.AddWithValue("@High", Kala.High);
                cmd.Parameters.AddWithValue("@Width", Kala.Width);
                cmd.Parameters.AddWithValue("@Weight", Kala.Weight);
                cmd.Parameters.AddWithValue("@KalaStatus", Kala.KalaStatus);
                cmd.Parameters.AddWithValue("@HEIGHT", Kala.HEIGHT);
                cmd.Parameters.AddWithValue("@SCALE", Kala.SCALE);
                cmd.Parameters.AddWithValue("@Effective", Kala.Effective);
                cmd.Parameters.AddWithValue("@barCode", Kala.barCode);
                cmd.Parameters.AddWithValue("@KalaDesc", Kala.KalaDesc);
                cmd.Parameters.AddWithValue("@KalaDesc2", Kala.KalaDesc2);
                cmd.Parameters.AddWithValue("@KalaDesc3", Kala.KalaDesc3);
                cmd.Parameters.AddWithValue("@KalaDesc4", Kala.KalaDesc4);
                cmd.Parameters.AddWithValue("@IranCode", Kala.IranCode);
                if (Kala.GCompanyID == System.Guid.Empty)
                    cmd.Parameters.AddWithValue("@GCompanyID", System.DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@GCompanyID", Kala.GCompanyID);
                if (Kala.GParentID == System.Guid.Empty)
                    cmd.Parameters.AddWithValue("@GParentID", System.DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@GParentID", Kala.GParentID);
                if (Kala.GKalaUnitID == System.Guid.Empty)
                    cmd.Parameters.AddWithValue("@GKalaUnitID", System.DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@GKalaUnitID", Kala.GKalaUnitID);
                if (Kala.GGroupID == System.Guid.Empty)
                    cmd.Parameters.AddWithValue("@GGroupID", System.DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@GGroupID", Kala.GGroupID);
                cmd.Parameters.AddWithValue("@InvKalaTypeID", Kala.InvKalaTypeID);
                cmd.Parameters.AddWithValue("@KalaGroup", Kala.KalaGroup);
                cmd.Parameters.AddWithValue("@HaveWarranty", Kala.HaveWarranty);
                cmd.Parameters.AddWithValue("@HaveDaghi", Kala.HaveDaghi);
                cmd.Parameters.AddWithValue("@WarrantyMonth", Kala.WarrantyMonth);
                cmd.Parameters.AddWithValue("@SerialForce", Kala.SerialForce);
                cmd.Parameters.AddWithValue("@SerialPazir", Kala.SerialPazir);
                cmd.Parameters.AddWithValue("@SaleInternet", Kala.SaleInternet);
                cmd.Parameters.AddWithValue("@Maliat", Kala.Maliat);
                cmd.Parameters.AddWithValue("@KalaBatch", Kala.KalaBatch);
                cmd.Parameters.AddWithValue("@Active", Kala.Active);
                cmd.Parameters.AddWithValue("@TabletOrder", Kala.TabletOrder);
                cmd.Parameters.AddWithValue("@SaleInTablet", Kala.SaleInTablet);
                cmd.Parameters.AddWithValue("@zaribTablet", Kala.zaribTablet);
                cmd.Parameters.AddWithValue("@KalaLabel", Kala.KalaLabel);
                cmd.Parameters.AddWithValue("@YektaIdentity", Kala.YektaIdentity);
                cmd.Parameters.AddWithValue("@YektaVahed", Kala.YektaVahed);
                cmd.Parameters.AddWithValue("@YektaName", Kala.YektaName);
                cmd.Parameters.AddWithValue("@YektaDedicate", Kala.YektaDedicate);
                cmd.Parameters.AddWithValue("@YektaDedicateName", Kala.YektaDedicateName);
                cmd.ExecuteNonQuery();
            }
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns a DataSet for export with Persian column captions, one row per requested item.
        /// Every non-id column of tblKalaAttributes is appended to the select list. GKalaIDs is a
        /// comma-separated list of Guids, each of which may be written as N'...'.
        /// </summary>
        public static DataSet SelectForExcel(string GKalaIDs, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The first query reads the attribute column names. Names containing ID are skipped,
            // which leaves out the key columns.
            cmd.CommandText = @"SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = N'tblKalaAttributes' AND NOT COLUMN_NAME LIKE '%ID%'";
            IDataReader iDataReader = cmd.ExecuteReader();
            string qry = @"SELECT  Kala.GGROUPID, Kala.GroupCode AS [کد گروه], Kala.GroupName AS [نام گروه], Kala.GKALAID, Kala.KalaNo AS [کد کالا], Kala.KalaName AS [نام کالا], Kala.vahed1 AS واحد, 
    Kala.FaniNo AS [شماره فنی], Kala.PeygiriNo AS [شماره پیگیری], Kala.KalaDesc AS [شرح کالا], Kala.KalaDesc2 AS [شرح 2], Kala.KalaDesc3 AS [شرح 3], Kala.KalaDesc4 AS [شرح 4], 
    Kala.MojodiCtrl AS [کنترل موجودی], Kala.Length AS طول, Kala.Width AS عرض, Kala.HEIGHT AS ارتفاع, Kala.SCALE AS وزن, Kala.barCode AS بارکد, Kala.IranCode AS [ایران کد], 
    CAST(Kala.KalaBatch AS INT) AS [تعداد ست], ISNULL(Kala.YektaIdentity, '') AS [شناسه عمومی کالا], ISNULL(Kala.YektaName, '') AS [نام شناسه عمومی کالا], 
	ISNULL(Kala.YektaDedicate, '') AS [شناسه اختصاصی کالا], ISNULL(Kala.YektaDedicateName, '') AS [نام شناسه اختصاصی کالا], ISNULL(Kala.YektaVahed, '') AS [شناسه واحد کالا]
";
            // Each name is appended as "," plus the column name, so the select list follows the
            // attribute table's current layout.
            while (iDataReader.Read())
            {
                qry += "," + iDataReader["COLUMN_NAME"].ToString();
            }
            // The reader must be closed before the same command and connection run the main query.
            iDataReader.Close();
            // Each entry is trimmed, loses a leading N and its quotes, and is parsed into a Guid
            // parameter. Example: "N'aa...', N'bb...'" gives @GKalaID0 and @GKalaID1. An entry
            // that does not parse makes Guid.Parse throw FormatException before any data is read.
            string[] ids = GKalaIDs.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> idParams = new List<string>();
            for (int i = 0; i < ids.Length; i++)
            {
                string paramName = "@GKalaID" + i;
                cmd.Parameters.AddWithValue(paramName, Guid.Parse(ids[i].Trim().TrimStart('N').Trim('\'').Trim()));
                idParams.Add(paramName);
            }
            // The IN list contains only the parameter names built above, never the id strings
            // themselves.
            cmd.CommandText = qry + @"
FROM  dbo.View_KalaService AS Kala LEFT OUTER JOIN dbo.tblKalaAttributes ON Kala.GKalaID = dbo.tblKalaAttributes.GKalaID
WHERE Kala.GKalaID IN (" + string.Join(", ", idParams) + @")";
            DataSet iDataSet = DorsanexConnectionManager.ExecuteDataset(cmd);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return iDataSet;
        }

        /// <summary>
        /// Runs two procedures in a fixed order on one command: first it fills tblKalaAttributes,
        /// then it fills KalaExcel from the refreshed data.
        /// </summary>
        public static void ExecuteAttribute(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "EXEC usp_AttributeKala_Fill_tblKalaAttributes";
            cmd.ExecuteNonQuery();
            cmd.CommandText = "EXEC usp_AttributeKala_Fill_KalaExcel";
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns the KalaExcel staging rows with the matching existing group's code and title.
        /// Each row also gets a status column saying whether it is a new item or an update.
        /// </summary>
        public static DataSet SelectKalaExcel(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // A row is marked as an update when its item code already exists in tblKala, and as
            // new otherwise. The group match compares both codes as bigint, so 007 and 7 are
            // treated as the same group.
            cmd.CommandText = @"SELECT dbo.KalaGroup.GroupCode AS [کد گروه موجود], dbo.KalaGroup.GroupName AS [عنوان گروه موجود], dbo.KalaExcel.*,
		CASE ISNULL(tblKala.KalaNo, '') WHEN '' THEN N'جدید' ELSE N'به روز رسانی' END AS [وضعیت رکورد]
FROM  dbo.KalaExcel LEFT OUTER JOIN dbo.tblKala ON dbo.tblKala.KalaNo = dbo.KalaExcel.[کد کالا] LEFT OUTER JOIN
      dbo.KalaGroup ON CAST(dbo.KalaExcel.[کد گروه] AS bigint) = CAST(dbo.KalaGroup.GroupCode AS bigint)";
            DataSet iDataSet = DorsanexConnectionManager.ExecuteDataset(cmd);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return iDataSet;
        }

        /// <summary>
        /// Builds and inserts a voucher for a transfer receipt in one call, then stamps the receipt
        /// and runs usp_ConvertTajmieSanadByGuid. The line rules are simpler than in
        /// GetReceiveSanadArticle. Every line then gets the given sub-details, as set out below. It
        /// returns the new voucher id.
        /// </summary>
        public static Guid SaveReceiveSanad_ForTransfer(ReceiptStockModel MasterReceiptstock, Int32 OperKind, Guid gUCode, GlobalValueModel global, TaxVatModel TaxVat, Guid GSubDetailId4, Guid GSubDetailId5, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Only the items are reloaded here. The other-cost list used further down is whatever
            // the caller has already set on the model.
            MasterReceiptstock.lstReceiptStockItem = ReceiptStockItemDAL.SelectByGReceiptStockID(MasterReceiptstock.GReceiptStockID, sqlcon, sqlTran, DatabaseName);

            var SumKala_Kharji = (decimal)0;
            var SumKala_Dakheli = (decimal)0;
            var SumPriceSub = (decimal)0;
            var VatSum = (decimal)0;
            foreach (ReceiptStockItemModel RI in MasterReceiptstock.lstReceiptStockItem)
            {
                if (RI.GroupID == 1)
                    SumKala_Kharji += Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.OtherCost + RI.RowCostPrice - RI.DiscountPrice;
                else
                    SumKala_Dakheli += Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.OtherCost + RI.RowCostPrice - RI.DiscountPrice;

                SumPriceSub += Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.VATPrice + RI.RowCostPrice - RI.DiscountPrice;
                VatSum += RI.VATPrice;
            }

            // The supplier total takes off only the receipt discount. This method makes no
            // prepayment deduction.
            SumPriceSub = SumPriceSub - MasterReceiptstock.Discount;
            SanadModel Sanad = new SanadModel();
            Sanad.GSanadID = MasterReceiptstock.GSanadID;
            // A null SanadNo becomes an empty string, and any other number is kept.
            Sanad.SanadNo = MasterReceiptstock.SanadNo == null ? "" : MasterReceiptstock.SanadNo;
            Sanad.SanadDate = MasterReceiptstock.ReceiptStockDate;
            Sanad.SanadDesc = "رسید شماره " + MasterReceiptstock.ReceiptStockNo + " مورخ " + MasterReceiptstock.ReceiptStockDate + " توضیحات: " + MasterReceiptstock.ReceiptStockDesc;
            Sanad.OperKind = (byte)OperKind;
            Sanad.GOperID = MasterReceiptstock.GReceiptStockID;
            Sanad.Status = "0";
            Sanad.FinancialYear = MasterReceiptstock.FinancialYear;

            if (MasterReceiptstock.GSanadID == Guid.Empty)
            {
                Sanad.CreatedBy = gUCode;
                Sanad.CreatedDate = DORSANEX.CommonLibrary.AHelper.ToShamsi(DateTime.Now);
                Sanad.LastUpdatedBy = Guid.Empty;
                Sanad.LastUpdatedDate = "";
            }
            else
            {
                Sanad.CreatedBy = Guid.Empty;
                Sanad.CreatedDate = "";
                Sanad.LastUpdatedBy = gUCode;
                Sanad.LastUpdatedDate = DORSANEX.CommonLibrary.AHelper.ToShamsi(DateTime.Now);
            }

            Sanad.OkBy = Guid.Empty;
            Sanad.OkDate = "";

            List<SanadradModel> lstSanadRad = new List<SanadradModel>();
            SanadradModel objSanadRad;
            // Foreign items (GroupID 1) are debited in one total to GAccId with the inventory
            // sub-details. All other items go to the global GBuyServiceAccID with no sub-details.
            if (SumKala_Kharji > (decimal)0)
            {
                objSanadRad = new SanadradModel();
                objSanadRad.GSanadID = Sanad.GSanadID;
                objSanadRad.GAccID = MasterReceiptstock.GAccId;
                objSanadRad.Debit = SumKala_Kharji;
                objSanadRad.Credit = (decimal)0;
                objSanadRad.AccKind = (byte)0;
                objSanadRad.Description = "رسید شماره " + MasterReceiptstock.ReceiptStockNo + " مورخ " + MasterReceiptstock.ReceiptStockDate + " توضیحات: " + MasterReceiptstock.ReceiptStockDesc;
                if (objSanadRad.Description.Length > 500)
                    objSanadRad.Description = objSanadRad.Description.Substring(0, 500);
                objSanadRad.GSubDetailID = MasterReceiptstock.GInvTafzilId;
                objSanadRad.GSubDetailID5 = MasterReceiptstock.GInvTafzilId5;
                objSanadRad.GSubDetailID6 = MasterReceiptstock.GInvTafzilId6;
                objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : SumKala_Kharji / MasterReceiptstock.CurrencyRate;
                objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                lstSanadRad.Add(objSanadRad);
            }

            if (SumKala_Dakheli > (decimal)0)
            {
                objSanadRad = new SanadradModel();
                objSanadRad.GSanadID = Sanad.GSanadID;
                objSanadRad.GAccID = global.GBuyServiceAccID;
                objSanadRad.Debit = SumKala_Dakheli;
                objSanadRad.Credit = (decimal)0;
                objSanadRad.AccKind = (byte)0;
                objSanadRad.Description = "رسید شماره " + MasterReceiptstock.ReceiptStockNo + " مورخ " + MasterReceiptstock.ReceiptStockDate + " توضیحات: " + MasterReceiptstock.ReceiptStockDesc;
                if (objSanadRad.Description.Length > 500)
                    objSanadRad.Description = objSanadRad.Description.Substring(0, 500);
                objSanadRad.GSubDetailID = Guid.Empty;
                objSanadRad.GSubDetailID5 = Guid.Empty;
                objSanadRad.GSubDetailID6 = Guid.Empty;
                objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : SumKala_Dakheli / MasterReceiptstock.CurrencyRate;
                objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                lstSanadRad.Add(objSanadRad);
            }

            // VAT is split into two unrounded shares, TaxPercent / SumPercent to the tax account
            // and VatPercent / SumPercent to the levy account. Example: 1,000 with 6, 3 and 9
            // gives 666.666… and 333.333…. Sub-details always come from the global fixed ids.
            if (VatSum > (decimal)0)
            {
                if (TaxVat != null)
                {
                    if ((VatSum * TaxVat.TaxPercent) / TaxVat.SumPercent > (decimal)0)
                    {
                        objSanadRad = new SanadradModel();
                        objSanadRad.GSanadID = Sanad.GSanadID;
                        objSanadRad.GAccID = global.GVATAccId;
                        objSanadRad.Debit = (VatSum * TaxVat.TaxPercent) / TaxVat.SumPercent;
                        objSanadRad.Credit = (decimal)0;
                        objSanadRad.AccKind = (byte)0;
                        objSanadRad.Description = "رسید شماره " + MasterReceiptstock.ReceiptStockNo + " مورخ " + MasterReceiptstock.ReceiptStockDate + " توضیحات: " + MasterReceiptstock.ReceiptStockDesc;
                        if (objSanadRad.Description.Length > 500)
                            objSanadRad.Description = objSanadRad.Description.Substring(0, 500);
                        objSanadRad.GSubDetailID = global.GVATSubDetailID4;
                        objSanadRad.GSubDetailID5 = global.GVATSubDetailID5;
                        objSanadRad.GSubDetailID6 = global.GVATSubDetailID6;
                        objSanadRad.GCurrencyTypeID = Guid.Empty;
                        objSanadRad.CurrencyPrice = (decimal)0;
                        objSanadRad.CurrencyRate = (decimal)0;
                        lstSanadRad.Add(objSanadRad);
                    }
                    if ((VatSum * TaxVat.VatPercent) / TaxVat.SumPercent > (decimal)0)
                    {
                        objSanadRad = new SanadradModel();
                        objSanadRad.GSanadID = Sanad.GSanadID;
                        objSanadRad.GAccID = global.GAvarezAccId;
                        objSanadRad.Debit = (VatSum * TaxVat.VatPercent) / TaxVat.SumPercent;
                        objSanadRad.Credit = (decimal)0;
                        objSanadRad.AccKind = (byte)0;
                        objSanadRad.Description = "رسید شماره " + MasterReceiptstock.ReceiptStockNo + " مورخ " + MasterReceiptstock.ReceiptStockDate + " توضیحات: " + MasterReceiptstock.ReceiptStockDesc;
                        if (objSanadRad.Description.Length > 500)
                            objSanadRad.Description = objSanadRad.Description.Substring(0, 500);
                        objSanadRad.GSubDetailID = global.GAvarezSubDetailID4;
                        objSanadRad.GSubDetailID5 = global.GAvarezSubDetailID5;
                        objSanadRad.GSubDetailID6 = global.GAvarezSubDetailID6;
                        objSanadRad.GCurrencyTypeID = Guid.Empty;
                        objSanadRad.CurrencyPrice = (decimal)0;
                        objSanadRad.CurrencyRate = (decimal)0;
                        lstSanadRad.Add(objSanadRad);
                    }
                }
                else
                {
                    objSanadRad = new SanadradModel();
                    objSanadRad.GSanadID = Sanad.GSanadID;
                    objSanadRad.GAccID = global.GVATAccId;
                    objSanadRad.Debit = VatSum;
                    objSanadRad.Credit = (decimal)0;
                    objSanadRad.AccKind = (byte)0;
                    objSanadRad.Description = "رسید شماره " + MasterReceiptstock.ReceiptStockNo + " مورخ " + MasterReceiptstock.ReceiptStockDate + " توضیحات: " + MasterReceiptstock.ReceiptStockDesc;
                    if (objSanadRad.Description.Length > 500)
                        objSanadRad.Description = objSanadRad.Description.Substring(0, 500);
                    objSanadRad.GSubDetailID = global.GVATSubDetailID4;
                    objSanadRad.GSubDetailID5 = global.GVATSubDetailID5;
                    objSanadRad.GSubDetailID6 = global.GVATSubDetailID6;
                    objSanadRad.GCurrencyTypeID = Guid.Empty;
                    objSanadRad.CurrencyPrice = (decimal)0;
                    objSanadRad.CurrencyRate = (decimal)0;
                    lstSanadRad.Add(objSanadRad);
                }
            }

            // The supplier is credited with SumPriceSub on GMoinId and the customer sub-details,
            // when that total is positive.
            if (SumPriceSub > (decimal)0)
            {
                objSanadRad = new SanadradModel();
                objSanadRad.GSanadID = Sanad.GSanadID;
                objSanadRad.GAccID = MasterReceiptstock.GMoinId;
                objSanadRad.Debit = (decimal)0;
                objSanadRad.Credit = SumPriceSub;
                objSanadRad.AccKind = (byte)0;
                objSanadRad.Description = "رسید شماره " + MasterReceiptstock.ReceiptStockNo + " مورخ " + MasterReceiptstock.ReceiptStockDate + " توضیحات: " + MasterReceiptstock.ReceiptStockDesc;
                if (objSanadRad.Description.Length > 500)
                    objSanadRad.Description = objSanadRad.Description.Substring(0, 500);
                objSanadRad.SerialId = 0;
                objSanadRad.GSubDetailID = MasterReceiptstock.GCustID;
                objSanadRad.GSubDetailID5 = MasterReceiptstock.GTafzil5Id;
                objSanadRad.GSubDetailID6 = MasterReceiptstock.GTafzil6Id;
                objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : SumPriceSub / MasterReceiptstock.CurrencyRate;
                objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                lstSanadRad.Add(objSanadRad);
            }

            // Each other cost is credited to its own account, and its VAT is split as above.
            // Paid-by-supplier costs are not treated separately here.
            foreach (OtherCostStockModel OC in MasterReceiptstock.lstOtherCostStock)
            {
                if (OC.Price + OC.VATPrice > (decimal)0)
                {
                    objSanadRad = new SanadradModel();
                    objSanadRad.GSanadID = Sanad.GSanadID;
                    objSanadRad.GAccID = OC.GMoinId;
                    objSanadRad.Debit = (decimal)0;
                    objSanadRad.Credit = OC.Price + OC.VATPrice;
                    objSanadRad.AccKind = (byte)0;
                    objSanadRad.Description = "رسید شماره " + MasterReceiptstock.ReceiptStockNo + " مورخ " + MasterReceiptstock.ReceiptStockDate + " توضیحات: " + MasterReceiptstock.ReceiptStockDesc;
                    if (objSanadRad.Description.Length > 500)
                        objSanadRad.Description = objSanadRad.Description.Substring(0, 500);
                    objSanadRad.GSubDetailID = OC.GTafzilId;
                    objSanadRad.GSubDetailID5 = OC.GTafzil5Id;
                    objSanadRad.GSubDetailID6 = OC.GTafzil6Id;
                    objSanadRad.GCurrencyTypeID = OC.GCurrencyTypeID;
                    objSanadRad.CurrencyPrice = OC.CurrencyRate == (decimal)0 ? (decimal)0 : (OC.Price + OC.VATPrice) / OC.CurrencyRate;
                    objSanadRad.CurrencyRate = OC.CurrencyRate;
                    lstSanadRad.Add(objSanadRad);
                }

                if (OC.VATPrice > (decimal)0)
                {
                    if (TaxVat != null)
                    {
                        if ((OC.VATPrice * TaxVat.TaxPercent) / TaxVat.SumPercent > (decimal)0)
                        {
                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = Sanad.GSanadID;
                            objSanadRad.GAccID = global.GVATAccId;
                            objSanadRad.Debit = (OC.VATPrice * TaxVat.TaxPercent) / TaxVat.SumPercent;
                            objSanadRad.Credit = (decimal)0;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = "رسید شماره " + MasterReceiptstock.ReceiptStockNo + " مورخ " + MasterReceiptstock.ReceiptStockDate + " توضیحات: " + MasterReceiptstock.ReceiptStockDesc;
                            if (objSanadRad.Description.Length > 500)
                                objSanadRad.Description = objSanadRad.Description.Substring(0, 500);
                            objSanadRad.GSubDetailID = global.GVATSubDetailID4;
                            objSanadRad.GSubDetailID5 = global.GVATSubDetailID5;
                            objSanadRad.GSubDetailID6 = global.GVATSubDetailID6;
                            objSanadRad.GCurrencyTypeID = Guid.Empty;
                            objSanadRad.CurrencyPrice = (decimal)0;
                            objSanadRad.CurrencyRate = (decimal)0;
                            lstSanadRad.Add(objSanadRad);
                        }
                        if ((OC.VATPrice * TaxVat.VatPercent) / TaxVat.SumPercent > (decimal)0)
                        {
                            objSanadRad = new SanadradModel();
                            objSanadRad.GSanadID = Sanad.GSanadID;
                            objSanadRad.GAccID = global.GAvarezAccId;
                            objSanadRad.Debit = (OC.VATPrice * TaxVat.VatPercent) / TaxVat.SumPercent;
                            objSanadRad.Credit = (decimal)0;
                            objSanadRad.AccKind = (byte)0;
                            objSanadRad.Description = "رسید شماره " + MasterReceiptstock.ReceiptStockNo + " مورخ " + MasterReceiptstock.ReceiptStockDate + " توضیحات: " + MasterReceiptstock.ReceiptStockDesc;
                            if (objSanadRad.Description.Length > 500)
                                objSanadRad.Description = objSanadRad.Description.Substring(0, 500);
                            objSanadRad.GSubDetailID = global.GAvarezSubDetailID4;
                            objSanadRad.GSubDetailID5 = global.GAvarezSubDetailID5;
                            objSanadRad.GSubDetailID6 = global.GAvarezSubDetailID6;
                            objSanadRad.GCurrencyTypeID = Guid.Empty;
                            objSanadRad.CurrencyPrice = (decimal)0;
                            objSanadRad.CurrencyRate = (decimal)0;
                            lstSanadRad.Add(objSanadRad);
                        }
                    }
                    else
                    {
                        objSanadRad = new SanadradModel();
                        objSanadRad.GSanadID = Sanad.GSanadID;
                        objSanadRad.GAccID = global.GVATAccId;
                        objSanadRad.Debit = OC.VATPrice;
                        objSanadRad.Credit = (decimal)0;
                        objSanadRad.AccKind = (byte)0;
                        objSanadRad.Description = "رسید شماره " + MasterReceiptstock.ReceiptStockNo + " مورخ " + MasterReceiptstock.ReceiptStockDate + " توضیحات: " + MasterReceiptstock.ReceiptStockDesc;
                        if (objSanadRad.Description.Length > 500)
                            objSanadRad.Description = objSanadRad.Description.Substring(0, 500);
                        objSanadRad.GSubDetailID = global.GVATSubDetailID4;
                        objSanadRad.GSubDetailID5 = global.GVATSubDetailID5;
                        objSanadRad.GSubDetailID6 = global.GVATSubDetailID6;
                        objSanadRad.GCurrencyTypeID = Guid.Empty;
                        objSanadRad.CurrencyPrice = (decimal)0;
                        objSanadRad.CurrencyRate = (decimal)0;
                        lstSanadRad.Add(objSanadRad);
                    }
                }
            }

            // Kind 7 adds the same item debits and GAccId credit that GetReceiveSanadArticle
            // produces for that kind.
            if (MasterReceiptstock.ReciveKindCode == 7)
            {
                if (SumKala_Kharji > (decimal)0)
                {
                    foreach (ReceiptStockItemModel RI in MasterReceiptstock.lstReceiptStockItem)
                    {
                        if (RI.GroupID == 1)
                        {
                            if (Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.OtherCost + RI.RowCostPrice - RI.DiscountPrice > (decimal)0)
                            {
                                objSanadRad = new SanadradModel();
                                objSanadRad.GSanadID = Sanad.GSanadID;
                                objSanadRad.GAccID = RI.GAccID;
                                objSanadRad.Debit = Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.OtherCost + RI.RowCostPrice - RI.DiscountPrice;
                                objSanadRad.Credit = (decimal)0;
                                objSanadRad.AccKind = (byte)0;
                                objSanadRad.Description = "رسید شماره " + MasterReceiptstock.ReceiptStockNo + " مورخ " + MasterReceiptstock.ReceiptStockDate + " توضیحات: " + MasterReceiptstock.ReceiptStockDesc;
                                if (objSanadRad.Description.Length > 500)
                                    objSanadRad.Description = objSanadRad.Description.Substring(0, 500);
                                objSanadRad.GSubDetailID = RI.GSubDetailID;
                                objSanadRad.GSubDetailID5 = RI.GSubDetailID5;
                                objSanadRad.GSubDetailID6 = RI.GSubDetailID6;
                                objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                                objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : (Math.Round(RI.UnitPrice * RI.Quantityv1) + RI.OtherCost + RI.RowCostPrice - RI.DiscountPrice) / MasterReceiptstock.CurrencyRate;
                                objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                                lstSanadRad.Add(objSanadRad);
                            }
                        }
                    }

                    objSanadRad = new SanadradModel();
                    objSanadRad.GSanadID = Sanad.GSanadID;
                    objSanadRad.GAccID = MasterReceiptstock.GAccId;
                    objSanadRad.Debit = (decimal)0;
                    objSanadRad.Credit = SumKala_Kharji;
                    objSanadRad.AccKind = (byte)0;
                    objSanadRad.Description = "رسید شماره " + MasterReceiptstock.ReceiptStockNo + " مورخ " + MasterReceiptstock.ReceiptStockDate + " توضیحات: " + MasterReceiptstock.ReceiptStockDesc;
                    if (objSanadRad.Description.Length > 500)
                        objSanadRad.Description = objSanadRad.Description.Substring(0, 500);
                    objSanadRad.GSubDetailID = MasterReceiptstock.GInvTafzilId;
                    objSanadRad.GSubDetailID5 = MasterReceiptstock.GInvTafzilId5;
                    objSanadRad.GSubDetailID6 = MasterReceiptstock.GInvTafzilId6;
                    objSanadRad.GCurrencyTypeID = MasterReceiptstock.GCurrencyTypeID;
                    objSanadRad.CurrencyPrice = MasterReceiptstock.CurrencyRate == (decimal)0 ? (decimal)0 : SumKala_Kharji / MasterReceiptstock.CurrencyRate;
                    objSanadRad.CurrencyRate = MasterReceiptstock.CurrencyRate;
                    lstSanadRad.Add(objSanadRad);
                }
            }

            // Every line's sub-details are then overridden. A line with no 4th-level sub-detail
            // gets GSubDetailId4 as 4th and GSubDetailId5 as 5th. A line that has one keeps it,
            // and its 5th and 6th become GSubDetailId4 and GSubDetailId5, replacing the values set
            // earlier.
            Sanad.lstSanadrad = lstSanadRad;
            foreach (SanadradModel SR in Sanad.lstSanadrad)
            {
                if (SR.GSubDetailID == Guid.Empty)
                {
                    SR.GSubDetailID = GSubDetailId4;
                    SR.GSubDetailID5 = GSubDetailId5;
                }
                else
                {
                    SR.GSubDetailID5 = GSubDetailId4;
                    SR.GSubDetailID6 = GSubDetailId5;
                }
            }
            // The Nira check runs, and then the voucher is inserted whether or not any line was
            // built. The new id is stored back on the voucher.
            if (AHelper.SystemType == Aplus.Nira)
                SanadData.CheckCredSanad(Sanad, 1, sqlcon, sqlTran, DatabaseName);
            Sanad.GSanadID = SanadData.Insert(Sanad, sqlcon, sqlTran, DatabaseName);
            // The receipt is marked FinalStatusCode 6 and linked to the new voucher id before the
            // final procedure runs.
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"Update tblReceiptStock Set FinalStatusCode = 6 , GSanadID = @GSanadID WHERE GReceiptStockID = @GReceiptStockID";
            cmd.Parameters.AddWithValue("@GReceiptStockID", MasterReceiptstock.GReceiptStockID);
            cmd.Parameters.AddWithValue("@GSanadID", Sanad.GSanadID);
            cmd.ExecuteNonQuery();

            var cmdTajmie = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdTajmie.CommandText = @"usp_ConvertTajmieSanadByGuid";
            cmdTajmie.CommandType = CommandType.StoredProcedure;
            cmdTajmie.Parameters.AddWithValue("@GSanadID", Sanad.GSanadID);
            cmdTajmie.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Sanad.GSanadID;
        }

        /// <summary>
        /// Bulk-edits one item, with rd choosing what changes. 1 sets InvKalaTypeID, 2 sets
        /// MojodiCtrl, 3 sets Active, 4 sets SaleInTablet, TabletOrder and ZaribTablet together,
        /// and 5 sets SaleInternet. Arguments that the chosen rd does not use are ignored.
        /// </summary>
        public static void UpdateGrohi(System.Guid Gid, int rd, int InvKalaTypeID, bool Active, string ControlMojodi, bool SaleTablet, int ZaribTablet, int OrderTablet, bool SaleInternet, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "Update tblKala Set ";
            // The blocks are separate ifs rather than else-ifs, but rd holds one value, so at most
            // one SET clause is appended.
            if (rd == 1)
            {
                cmd.CommandText += " InvKalaTypeID = @InvKalaTypeID ";
                cmd.Parameters.AddWithValue("@InvKalaTypeID", InvKalaTypeID);
            }

            if (rd == 2)
            {
                cmd.CommandText += " MojodiCtrl = @MojodiCtrl ";
                cmd.Parameters.AddWithValue("@MojodiCtrl", ControlMojodi);
            }
            if (rd == 3)
            {
                cmd.CommandText += " Active = @Active ";
                cmd.Parameters.AddWithValue("@Active", Active);
            }
            if (rd == 4)
            {
                cmd.CommandText += " SaleInTablet = @SaleInTablet, TabletOrder = @TabletOrder, ZaribTablet = @ZaribTablet ";
                cmd.Parameters.AddWithValue("@SaleInTablet", SaleTablet);
                cmd.Parameters.AddWithValue("@TabletOrder", OrderTablet);
                cmd.Parameters.AddWithValue("@ZaribTablet", ZaribTablet);
            }
            if (rd == 5)
            {
                cmd.CommandText += " SaleInternet = @SaleInternet ";
                cmd.Parameters.AddWithValue("@SaleInternet", SaleInternet);
            }
            // The WHERE clause is always appended last, so exactly one item, identified by Gid, is
            // changed.
            cmd.CommandText += " Where GKalaID = @GKalaID ";
            cmd.Parameters.AddWithValue("@GKalaId", Gid);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns the first item with this technical number, or null if there is none. Without an
        /// ORDER BY, the row chosen among duplicates is whichever the server returns first.
        /// </summary>
        public static Inventory.Entity.KalaModel SelectByFaniNo(string FaniNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            KalaModel Kala = null;
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT TOP 1 *, '' AS GroupCode, '' As SefareshNo, '' AS RadyabiNo FROM View_KalaService WHERE FaniNo = @FaniNo";
            cmd.Parameters.AddWithValue("@FaniNo", FaniNo);
            IDataReader iDataReader = cmd.ExecuteReader();
            if (iDataReader.Read())
                Kala = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Kala;
        }

        /// <summary>
        /// Appends a customer name and ", " to an item's KalaDesc4, unless the text already
        /// contains that name. Example: "Ali, " plus "Sara" becomes "Ali, Sara, ". The test is a
        /// substring match, so adding "Ali" to "Alireza, " changes nothing. A NULL KalaDesc4
        /// matches no row, because the NOT LIKE test then yields unknown.
        /// </summary>
        public static void AddCustomerToKalaDesk4(System.Guid GKalaID, string CustName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"UPDATE tblKala SET KalaDesc4 = KalaDesc4 + @CustName + ', '
WHERE GKalaID = @GKalaID 
    AND KalaDesc4 NOT LIKE '%' + @CustName + '%'";
            cmd.Parameters.AddWithValue("@GKalaID", GKalaID);
            cmd.Parameters.AddWithValue("@CustName", CustName);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Runs usp_UpdateKalaLabel with no arguments, which leaves which rows change to the
        /// procedure. Nothing is returned.
        /// </summary>
        public static void UpdateKalaLabel(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"[dbo].[usp_UpdateKalaLabel]";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns true when at least one tblKala row has column FieldName equal to fValue, and
        /// false when none has. FieldName is written into the SQL text, so it must be an existing
        /// column name. Only the value travels as a parameter.
        /// </summary>
        public static bool CanDelete(string FieldName, System.Guid fValue, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT TOP 1 1 FROM tblKala WHERE " + FieldName + " = @fValue";
            cmd.Parameters.AddWithValue("@fValue", fValue);
            IDataReader iDataReader = cmd.ExecuteReader();
            bool chk = false;
            if (iDataReader.Read())
                chk = true;
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return chk;
        }
    }
}
