/*
 * Finds items whose stock in a financial year has fallen to or below their order point, within the
 * inventories a user may access. It also records a note on an order point. Select runs a two-step
 * SQL batch and maps each row with ConvertDataRowToObject, while Update writes the note fields
 * back to KalaOrderPoint. Both methods get their command from DorsanexConnectionManager and hand
 * the connection back to it when done.
 */
using System;
using System.Collections.Generic;
using Inventory.Entity;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;

namespace Inventory.Data
{
    public sealed class KalaUnderOrderPointDAL
    {
        /// <summary>
        /// GKalaOrderPointId, GInvID, GKalaID, OrderPoint, BuyDeadLine, OrderAmountFixed and
        /// AmountInWay are parsed without a null check, so each row must carry a value for them.
        /// FinancialYear is checked because an order point with no stock row comes back with a null
        /// year.
        /// </summary>
        private static KalaUnderOrderPointModel ConvertDataRowToObject(System.Data.IDataReader iDataReader)
        {
            var model = new KalaUnderOrderPointModel();

            model.GKalaOrderPointId = new Guid(iDataReader["GKalaOrderPointId"].ToString());
            if (iDataReader["FinancialYear"] != DBNull.Value)
                model.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
            model.InvCode = iDataReader["InvCode"].ToString();
            model.GInvID = new Guid(iDataReader["GInvID"].ToString());
            model.InvName = iDataReader["InvName"].ToString();
            model.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            model.KalaName = iDataReader["KalaName"].ToString();
            model.KalaNo = iDataReader["KalaNo"].ToString();
            if (iDataReader["Mojodi"] != DBNull.Value)
                model.Mojodi = decimal.Parse(iDataReader["Mojodi"].ToString());
            model.OrderPoint = decimal.Parse(iDataReader["OrderPoint"].ToString());
            model.Vahed1 = iDataReader["Vahed1"].ToString();
            model.KalaDesc = iDataReader["KalaDesc"].ToString();
            model.KalaDesc2 = iDataReader["KalaDesc2"].ToString();
            model.KalaDesc3 = iDataReader["KalaDesc3"].ToString();
            model.KalaDesc4 = iDataReader["KalaDesc4"].ToString();
            model.BuyDeadLine = int.Parse(iDataReader["BuyDeadLine"].ToString());
            model.OrderAmountFixed = decimal.Parse(iDataReader["OrderAmountFixed"].ToString());
            model.AmountInWay = decimal.Parse(iDataReader["AmountInWay"].ToString());
            if (iDataReader["DescGuCode"] != DBNull.Value)
                model.DescGuCode = new Guid(iDataReader["DescGuCode"].ToString());
            if (iDataReader["DescDate"] != DBNull.Value)
                model.DescDate = iDataReader["DescDate"].ToString();
            if (iDataReader["DescDesc"] != DBNull.Value)
                model.DescDesc = iDataReader["DescDesc"].ToString();

            return model;
        }

        /// <summary>
        /// GuCode limits both statements to inventories linked to that user in InvUser;
        /// FinancialYear selects which stock figures are used.
        /// </summary>
        public static List<KalaUnderOrderPointModel> Select(int FinancialYear, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The first statement copies stock per inventory and item into the temporary table
            // #mj. It adds the quantity in transit, summed over all of the item's FOPayKala lines
            // regardless of inventory: each line's QuantityV1 minus what tblReceiptStockItem
            // received against it, with no receipts counting as zero. For example, lines of 100
            // and 40, with receipts of 30 and 20 against the first, give 50 + 40 = 90. The second
            // statement keeps an order point when its stock, taken as 0 when #mj has no row, is at
            // most OrderPoint. The temporary table is dropped at the end of the batch.
            cmd.CommandText = @"SELECT Mojodi, GInvID, GKalaID, AmountInWay, FinancialYear INTO #mj 
FROM dbo.View_Mojodi OUTER APPLY
		(SELECT SUM(Fpk.QuantityV1 - ISNULL(Rsi.Quantityv1, 0)) AS AmountInWay
		FROM   dbo.FOPayKala AS Fpk LEFT OUTER JOIN (SELECT GFOPayKalaID, GKalaID, SUM(Quantityv1) AS Quantityv1 FROM dbo.tblReceiptStockItem GROUP BY GFOPayKalaID, GKalaID) AS Rsi ON Rsi.GFOPayKalaID = Fpk.GFOPayKalaID AND Rsi.GKalaID = Fpk.GKalaID
		WHERE Fpk.GKalaID = View_Mojodi.GKalaID) AS InWay
WHERE FinancialYear = @FinancialYear AND GInvID IN (SELECT GInvID FROM InvUser WHERE GuCode = @GuCode)

SELECT Kls.*, Kop.GKalaorderPointID, Kop.DescDate, Kop.DescDesc, Kop.DescGuCode, Kop.GInvID, ISNULL(MMJJ.Mojodi, 0) AS Mojodi, Kop.OrderPoint, 
	OrderAmountFixed, BuyDeadLine, MMJJ.FinancialYear, Inv.InvCode, Inv.InvName, ISNULL(AmountInWay, 0) AS AmountInWay
FROM dbo.KalaOrderPoint AS Kop INNER JOIN
	dbo.View_KalaService AS Kls ON Kop.GKalaId = Kls.GKalaID INNER JOIN
	dbo.tblInv AS Inv ON Kop.GInvID = Inv.GInvID OUTER APPLY 
	(SELECT * FROM #mj WHERE GInvID = Kop.GInvId AND GKalaID = Kop.GKalaId) AS MMJJ
WHERE ISNULL(MMJJ.Mojodi, 0) <= Kop.OrderPoint AND Kop.GInvID IN (SELECT GInvID FROM InvUser WHERE GuCode = @GuCode)

DROP TABLE #mj";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);

            var iDataReader = cmd.ExecuteReader();

            var list = new List<KalaUnderOrderPointModel>();

            while (iDataReader.Read())
                list.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return list;
        }
        /// <summary>
        /// Overwrites only DescDate, DescDesc and DescGuCode of the order point matching
        /// GKalaOrderPointId. Other columns stay unchanged, and an unknown ID updates no rows
        /// without raising an error.
        /// </summary>
        public static void Update(KalaUnderOrderPointModel item, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"Update KalaOrderPoint Set DescDate = @DescDate , DescDesc = @DescDesc, 
                                    DescGuCode = @DescGuCode WHERE GKalaorderPointID = @GKalaorderPointID ";

            cmd.Parameters.AddWithValue("@GKalaorderPointID", item.GKalaOrderPointId);
            cmd.Parameters.AddWithValue("@DescGuCode", item.DescGuCode);
            cmd.Parameters.AddWithValue("@DescDate", item.DescDate);
            cmd.Parameters.AddWithValue("@DescDesc", item.DescDesc);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
