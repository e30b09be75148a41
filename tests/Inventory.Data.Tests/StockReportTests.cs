/*
 * Seeds two warehouses, two items, stock ledger rows and accounting vouchers for one financial
 * year, then checks each stock-movement report of GardeshMojodiDAL against figures worked out by
 * hand from that data. Ledger feeds the item ledger and Voucher the accounting side, and the
 * single test builds both before calling any report. Rows dated before 1403/02/01 make up the
 * opening figures and rows up to 1403/02/31 the movements; the closing figure equals opening plus
 * incoming minus outgoing. The operation kind on a row decides which split column its value lands
 * in.
 */
using System.Data;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    public class StockReportTests
    {
        /// <summary>
        /// Writes one SanadKala row. When no operation id is given, each row gets a new one, so
        /// only rows passed buy or sale are tied to a receipt or order document. scale goes into
        /// SecUnitVarede, which the item report returns as IncomeScale.
        /// </summary>
        static void Ledger(Guid inv, Guid kala, int year, string date, int operKind, decimal varede, decimal sadere, decimal price,
            Guid oper = default, string sefareshNo = "", decimal scale = 0) =>
            Row("SanadKala", "GSanadKalaID", "GInvID", inv, "GKalaID", kala, "FinancialYear", year, "OperDate", date, "OperKind", operKind,
                "GOperID", oper == default ? Guid.NewGuid() : oper, "Varede", varede, "Sadere", sadere, "TotalPrice", price, "SefareshNo", sefareshNo,
                "RadyabiNo", "", "SecUnitVarede", scale);

        /// <summary>
        /// Writes a voucher header in tblSanad and one line in tblSanadrad. tafzilColumn picks the
        /// column of the line that holds the detail id, and id lets a test know the header's key in
        /// advance.
        /// </summary>
        static void Voucher(int year, string date, int operKind, Guid acc, Guid tafzil, decimal debit, decimal credit, int status = 0, Guid id = default, string tafzilColumn = "GSubDetailID")
        {
            Guid sanad = id == default ? Guid.NewGuid() : id;
            Scalar("INSERT INTO tblSanad (GSanadID, SanadDate, OperKind, FinancialYear, Status) VALUES (@S, @D, @K, @Y, @St)",
                "@S", sanad, "@D", date, "@K", operKind, "@Y", year, "@St", status);
            Row("tblSanadrad", "GSanadradID", "GSanadID", sanad, "GAccID", acc, tafzilColumn, tafzil, "Debit", debit, "Credit", credit);
        }

        [Fact]
        public void StockMovementReportsGiveTheOpeningIncomingOutgoingAndClosingFiguresOfTheDocuments()
        {
            int year = FreshYear();
            string from = "1403/02/01", to = "1403/02/31";
            Guid user = Guid.NewGuid(), accA = Guid.NewGuid(), tafA = Guid.NewGuid(), accB = Guid.NewGuid();
            string codeA = Fresh("I"), codeB = Fresh("I");
            Guid invA = Row("tblInv", "GInvID", "InvCode", codeA, "InvName", "Inv A", "GAccID", accA, "GTafzilID", tafA);
            Guid invB = Row("tblInv", "GInvID", "InvCode", codeB, "InvName", "Inv B", "GAccID", accB, "GTafzilID", tafA);
            Row("InvUser", "GInvUserID", "GInvID", invA, "GuCode", user);
            Guid type = Guid.NewGuid();
            int typeId = (int)Scalar("INSERT INTO InvKalaType (GInvKalaTypeID, InvKalaTypeName) VALUES (@G, N'Goods'); SELECT InvKalaTypeID FROM InvKalaType WHERE GInvKalaTypeID = @G", "@G", type);
            Guid x = Row("tblKala", "GKalaID", "KalaNo", Fresh("K"), "KalaName", "X", "Vahed1", "pcs", "FaniNo", "FX", "InvKalaTypeID", typeId);
            Guid y = Row("tblKala", "GKalaID", "KalaNo", Fresh("K"), "KalaName", "Y", "Vahed1", "kg", "FaniNo", "FY", "InvKalaTypeID", typeId);
            Guid buy = Row("tblReceiptStock", "GReceiptStockID", "FinancialYear", year, "ReciveKindCode", 1), sale = Row("tblOrderStock", "GOrderStockID", "FinancialYear", year, "OrderKindCode", 1);

            // Before the range, item X in warehouse A gets 10 in for 1000 and 2 out for 200, so it
            // opens at 8 pieces worth 800. The 1403/03/01 row falls after the range and counts
            // only in the yearly check.
            Ledger(invA, x, year, "1403/01/10", 133, 10, 0, 1000);
            Ledger(invA, x, year, "1403/01/20", 134, 0, 2, 200);
            Ledger(invA, x, year, "1403/02/05", 133, 5, 0, 600, buy, "S1");
            Ledger(invA, x, year, "1403/02/10", 134, 0, 3, 330, sale);
            Ledger(invA, x, year, "1403/02/15", 135, 0, 1, 100);
            Ledger(invA, x, year, "1403/02/20", 150, 2, 0, 250);
            Ledger(invA, x, year, "1403/02/22", 150, 0, 1, 100);
            Ledger(invA, x, year, "1403/03/01", 133, 1, 0, 99);
            // Item Y has no rows before the range, so all of warehouse A's opening value of 800
            // comes from X.
            Ledger(invA, y, year, "1403/02/12", 133, 4, 0, 400, scale: 2);
            Ledger(invA, y, year, "1403/02/14", 139, 0, 1, 100);
            Ledger(invA, y, year, "1403/02/25", 136, 1, 0, 50);
            // This is the only row of warehouse B, whose warehouse is not linked to the user, so
            // the per-user report returns A alone.
            Ledger(invB, x, year, "1403/02/06", 133, 3, 0, 300);

            Guid firstSanad = Guid.NewGuid();
            Voucher(year, "1403/01/15", 133, accA, tafA, 700, 0);
            // This voucher is dated on the first day of the range and passed below as firstSanad.
            // The report counts its 100 together with the 700 of 1403/01/15 in the opening voucher
            // figure of 800.
            Voucher(year, "1403/02/01", 132, accA, tafA, 100, 0, id: firstSanad, tafzilColumn: "GSubDetailID5");
            Voucher(year, "1403/02/10", 110, accA, tafA, 50, 20);
            Voucher(year, "1403/02/11", 133, accA, tafA, 600, 0);
            // The hand-voucher figures below leave out this status-9 voucher's 1000, while the
            // yearly check still counts it.
            Voucher(year, "1403/02/12", 110, accA, tafA, 1000, 0, status: 9);
            Voucher(year, "1403/02/06", 133, accB, tafA, 300, 0);

            // By warehouse, with the vouchers of its account; the user sees warehouse A only
            InvGardeshModel a = Assert.Single(GardeshMojodiDAL.SelectInvGardesh(from, to, "", "", year, user, false, firstSanad, Guid.NewGuid()));
            // Income 1300 is 600 + 250 for X plus 400 + 50 for Y. Outgo 630 is 330 + 100 + 100 for
            // X plus 100 for Y. Closing is 800 + 1300 - 630 = 1470.
            Assert.Equal((invA, codeA, 800m, 1300m, 630m, 1470m), (a.GInvID, a.InvCode, a.FirstPrice, a.IncomePrice, a.OutgoPrice, a.LastPrice));
            // The kind-110 vouchers give the hand figures (debit 50, credit 20), and the kind-133
            // voucher inside the range gives the 600.
            Assert.Equal((800m, 50m, 20m, 600m, 0m), (a.FirstPrice_AccSanad, a.IncomePrice_HndSanad, a.OutgoPrice_HndSanad, a.IncomePrice_ThrSanad, a.OutgoPrice_ThrSanad));
            a = Assert.Single(GardeshMojodiDAL.SelectInvGardesh(from, to, "", "", year, user, true, Guid.Empty, Guid.Empty));
            // With the split flag on, each kind goes to its own column. The 600 tied to the buy
            // receipt and the 330 tied to the sale order are split out. Kind 150 gives 250 in and
            // 100 out, kind 136 the 50 balance, kind 135 the 100 transfer and kind 139 the 100
            // counted out. Only the 400 of Y's untied purchase stays in IncomePrice.
            Assert.Equal((800m, 400m, 0m, 600m, 330m, 250m, 100m), (a.FirstPrice, a.IncomePrice, a.OutgoPrice, a.IncomeBuyPrice, a.OutgoSalePrice, a.IncomeTolidPrice, a.OutgoTolidPrice));
            Assert.Equal((50m, 100m, 100m, 1470m), (a.IncomeBalancePrice, a.OutgoTransferPrice, a.OutgoWieldPrice, a.LastPrice));
            // Filtering on order number S1 keeps only the 600 purchase row.
            Assert.Equal(600m, Assert.Single(GardeshMojodiDAL.SelectInvGardesh(from, to, "S1", "", year, user, false, firstSanad, Guid.Empty)).IncomePrice);

            DataRowCollection all = GardeshMojodiDAL.SelectInvGardesh(from, to, year).Tables[0].Rows;
            // Rows come ordered by warehouse code, so the index depends on how the two codes
            // compare. Outgo 630 arrives here as 530 plus a separate 100.
            Assert.Equal(new object[] { codeA, "Inv A", 800m, 1300m, 530m, 100m, 1470m }, all[codeA.CompareTo(codeB) < 0 ? 0 : 1].ItemArray);
            Assert.Equal(new object[] { codeB, "Inv B", 0m, 300m, 0m, 0m, 300m }, all[codeA.CompareTo(codeB) < 0 ? 1 : 0].ItemArray);
            DataRow sm = Assert.Single(GardeshMojodiDAL.SelectSMInvGardesh(from, to, year, user).Tables[0].Rows.Cast<DataRow>());
            // Here kind 136's 50 sits apart in PriceTadil, so income shows 1250 instead of 1300.
            Assert.Equal((800m, 1250m, 50m, 630m, 1470m), ((decimal)sm["FirstPrice"], (decimal)sm["IncomePrice"], (decimal)sm["PriceTadil"], (decimal)sm["OutgoPrice"], (decimal)sm["LastPrice"]));

            // By item in a warehouse: amounts, scales and values, split by kind and by order number
            List<KalaGardeshModel> items = GardeshMojodiDAL.SelectKalaGardesh(invA, from, to, "", "", year, false, false);
            KalaGardeshModel kx = items.Single(k => k.gKalaID == x), ky = items.Single(k => k.gKalaID == y);
            // For X in A: 8 + 7 - 5 = 10 pieces, and 800 + 850 - 530 = 1120, where 850 is 600 +
            // 250 and 530 is 330 + 100 + 100.
            Assert.Equal((8m, 800m, 7m, 850m, 5m, 530m, 10m, 1120m), (kx.FirstAmount, kx.FirstPrice, kx.IncomeAmount, kx.IncomePrice, kx.OutgoAmount, kx.OutgoPrice, kx.LastAmount, kx.LastPrice));
            Assert.Equal(("X", "FX", "pcs", "Goods"), (kx.KalaName, kx.FaniNo, kx.Vahed1, kx.InvKalaTypeName));
            Assert.Equal((5m, 450m, 1m, 100m, 2m), (ky.IncomeAmount, ky.IncomePrice, ky.OutgoAmount, ky.OutgoPrice, ky.IncomeScale));
            // With both flags on, rows also split by order number and values by kind. X's S1
            // purchase sits on its own row, with its 600 as a buy and nothing in plain
            // IncomePrice.
            items = GardeshMojodiDAL.SelectKalaGardesh(invA, from, to, "", "", year, true, true);
            KalaGardeshModel s1 = items.Single(k => k.gKalaID == x && k.SefareshNo == "S1");
            Assert.Equal((5m, 600m, 0m), (s1.IncomeAmount, s1.IncomeBuyPrice, s1.IncomePrice));
            kx = items.Single(k => k.gKalaID == x && k.SefareshNo == "");
            Assert.Equal((800m, 330m, 250m, 100m, 100m), (kx.FirstPrice, kx.OutgoSalePrice, kx.IncomeTolidPrice, kx.OutgoTolidPrice, kx.OutgoTransferPrice));
            Assert.Equal((50m, 100m), (items.Single(k => k.gKalaID == y).IncomeBalancePrice, items.Single(k => k.gKalaID == y).OutgoWieldPrice));

            // Sales report: one warehouse, or all of them
            Assert.Equal((8m, 850m, 1120m), GardeshMojodiDAL.SelectSaleKalaGardesh(invA, from, to, year).Where(k => k.gKalaID == x).Select(k => (k.FirstAmount, k.IncomePrice, k.LastPrice)).Single());
            kx = GardeshMojodiDAL.SelectSaleKalaGardesh(Guid.Empty, from, to, year).Single(k => k.gKalaID == x);
            // Guid.Empty takes every warehouse: X's 7 in A plus 3 in B, worth 850 + 300.
            Assert.Equal((10m, 1150m, "Goods"), (kx.IncomeAmount, kx.IncomePrice, kx.InvKalaTypeName));

            // Ledger against vouchers over the year: warehouse A is off, B matches
            List<ErrorEntity> off = GardeshMojodiDAL.InvIsOK(year);
            Assert.Equal(2, off.Count);
            Assert.Equal(("Inv A", 1569m, 2430m), (off[1].EName, decimal.Parse(off[1].ECode), decimal.Parse(off[1].ECode1)));
        }
    }
}
