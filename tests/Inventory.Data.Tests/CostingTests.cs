/*
 * Tests the stock costing in CalculateCostDAL and its neighbours. SanadKala ledger rows and their
 * source documents are written straight into tables. The pricing calls then run in the order a
 * caller would make them, and the prices written back are checked. The weighted-average test calls
 * InsertSanadKalaToCalc, prices each operation date's rows in turn, runs the fix and zero passes,
 * prices transfer receipts, and ends with UpdateSanadKalaFromTemp. The production test prices each
 * kind of document on its own date before that same write-back. The remaining tests cover negative
 * stock, voucher queries and month records, and the price analysis of remaining stock.
 */
using System.Data;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    // Costing works on the ledger of a whole financial year: each test has a year of its own (four digits, as GetUnitPrice
    // reads the year from the date).
    public class CostingTests
    {
        /// <summary>
        /// Writes one SanadKala row for a warehouse, item and operation, with empty SefareshNo,
        /// RadyabiNo and Descript, and returns the key Row gives it. OperKindCode defaults to 0.
        /// </summary>
        static Guid Ledger(Guid inv, Guid kala, int year, string date, int operKind, Guid oper, decimal varede, decimal sadere, decimal price, int filo, string operNo, int kindCode = 0) =>
            Row("SanadKala", "GSanadKalaID", "GInvID", inv, "GKalaID", kala, "FinancialYear", year, "OperDate", date, "OperKind", operKind, "GOperID", oper,
                "Varede", varede, "Sadere", sadere, "TotalPrice", price, "Filo", filo, "OperNo", operNo, "SefareshNo", "", "RadyabiNo", "", "Descript", "", "OperKindCode", kindCode);

        /// <summary>
        /// Creates an order with one item row and a ledger row of OperKind 134 and Filo 11. The
        /// quantity goes into Sadere and the total price is left at 0 for pricing to fill in. The
        /// order key it returns is the GOperID that Price looks up.
        /// </summary>
        static Guid Issue(Guid inv, Guid kala, int year, string date, int kind, decimal quantity, string no)
        {
            Guid order = Row("tblOrderStock", "GOrderStockID", "OrderStockNo", no, "OrderStockDate", date, "FinancialYear", year, "OrderKindCode", kind, "GInvID", inv);
            Row("tblOrderStockItems", "GOrderStockItemsID", "GOrderStockID", order, "GKalaID", kala, "GInvID", inv, "Quantityv1", quantity, "KalaDescript", "");
            Ledger(inv, kala, year, date, 134, order, 0, quantity, 0, 11, no);
            return order;
        }

        /// <summary>
        /// Creates an item with a fresh number. InvKalaTypeID defaults to 1, and only M is created
        /// with type 2.
        /// </summary>
        static Guid Kala(string name, int type = 1) => Row("tblKala", "GKalaID", "KalaNo", Fresh("K"), "KalaName", name, "InvKalaTypeID", type);

        /// <summary>
        /// Reads back the ledger TotalPrice of one item within one operation, which pricing has
        /// written by then.
        /// </summary>
        static decimal Price(Guid oper, Guid kala) => (decimal)Scalar("SELECT TotalPrice FROM SanadKala WHERE GOperID = @O AND GKalaID = @K", "@O", oper, "@K", kala);

        [Fact]
        public void UnitPricesAreWorkedOutByWeightedAverage()
        {
            int year = FreshYear();
            string D(int day) => $"{year}/01/{day:00}";
            Guid invA = Row("tblInv", "GInvID", "InvCode", Fresh("I"), "InvName", "Inv A"), invB = Row("tblInv", "GInvID", "InvCode", Fresh("I"), "InvName", "Inv B");
            string kalaNo = Fresh("K");
            Guid x = Row("tblKala", "GKalaID", "KalaNo", kalaNo, "KalaName", "X"), z = Row("tblKala", "GKalaID", "KalaNo", Fresh("K"), "KalaName", "Z");

            // Two receipts at 100 and 130.1, issues between and after them, a transfer to warehouse B on its way out, and two issues on one day
            Guid r1 = Row("tblReceiptStock", "GReceiptStockID", "FinancialYear", year, "ReciveKindCode", 1), r2 = Row("tblReceiptStock", "GReceiptStockID", "FinancialYear", year, "ReciveKindCode", 1);
            Ledger(invA, x, year, D(5), 133, r1, 10, 0, 1000, 1, "1");
            // The z receipt is stored at a total of -5. The zero pass below brings it to 0.
            Ledger(invA, z, year, D(5), 133, r1, 1, 0, -5, 1, "1");
            Guid i1 = Issue(invA, x, year, D(10), 1, 4, "1");
            Ledger(invA, x, year, D(15), 133, r2, 10, 0, 1301, 1, "2");
            Guid i2 = Issue(invA, x, year, D(20), 1, 8, "2");
            // This issue has order kind 10, going to another warehouse. Receipt rt brings its 4
            // units into invB the same day and refers back to it through GOrderStockID.
            Guid t = Issue(invA, x, year, D(22), 10, 4, "3");
            // The orphan receipt has the same kind 7 but no GOrderStockID. It is used below to get
            // the error code back.
            Guid rt = Row("tblReceiptStock", "GReceiptStockID", "FinancialYear", year, "ReciveKindCode", 7, "GOrderStockID", t), orphan = Row("tblReceiptStock", "GReceiptStockID", "FinancialYear", year, "ReciveKindCode", 7);
            Row("tblReceiptStockItem", "GReceiptStockItemID", "GReceiptStockID", rt, "GKalaID", x, "Quantityv1", 4m, "Descript", "");
            Guid rtRow = Ledger(invB, x, year, D(22), 133, rt, 4, 0, 0, 1, "4");
            Guid i3 = Issue(invA, x, year, D(25), 1, 2, "4"), i4 = Issue(invA, x, year, D(25), 1, 2, "5");

            // Nine ledger rows were written for this year, spread over six distinct dates.
            ErrorEntity copied = CalculateCostDAL.InsertSanadKalaToCalc(year, D(1), D(31), false);
            Assert.Equal(("9", "6"), (copied.ECode, copied.ECode1));
            List<string> days = CalculateCostDAL.SelectOperDateList(D(1), D(31), year);
            // Each date is listed once and in order, though the 5th, 22nd and 25th each hold two
            // ledger rows.
            Assert.Equal(new[] { D(5), D(10), D(15), D(20), D(22), D(25) }, days);
            // On the 22nd there are only the kind-10 issue and the receipt that follows it. With
            // the third argument false neither is returned. The pricing loop below passes true.
            Assert.Empty(CalculateCostDAL.SelectOperationByDate(D(22), year, false, false));
            SanadKalaPricingEntity[] lastDay = CalculateCostDAL.SelectOperationByDate(D(25), year, false, false).ToArray();
            Assert.Equal(new[] { i3, i4 }, lastDay.Select(e => e.GOperID));
            // Quantity is the row's Sadere of 2, and Filo and OperKind are those that Issue wrote.
            Assert.Equal((kalaNo, "Inv A", (byte)134, 11, 2m), (lastDay[0].KalaNo, lastDay[0].InvName, lastDay[0].OperKind, lastDay[0].Filo, lastDay[0].Quantity));

            // The caller's loop: each day's operations, issues to other warehouses included, priced in order
            foreach (string day in days)
                foreach (SanadKalaPricingEntity e in CalculateCostDAL.SelectOperationByDate(day, year, true, false))
                    CalculateCostDAL.UpdateUnitPrice(e.GSanadKalaID, e.GKalaID, e.GInvID, year, day, e.GOperID, e.OperKind, e.Filo, e.OperKindCode,
                        false, false, e.SefareshNo, e.RadyabiNo, e.Quantity, e.Descript, e.KRemain);
            CalculateCostDAL.SanadKalaFix10R(year, D(31));
            // The first call reports "1", which leaves the z receipt at 0 as expected below. A
            // second call reports "0".
            Assert.Equal("1", CalculateCostDAL.SanadKalaUpdateZero());
            Assert.Equal("0", CalculateCostDAL.SanadKalaUpdateZero());
            CalculateCostDAL.UpdateOperationsFromTemp();
            // A kind-7 receipt with no order behind it returns this error code. The linked receipt
            // rt is priced with a null ECode.
            Assert.Equal("رسید انتقال وارده فاقد حواله", CalculateCostDAL.UpdateUnitPrice_Reciept_Enteghal(Guid.NewGuid(), orphan, x, invB, year, false, 4, 1).ECode);
            Assert.Null(CalculateCostDAL.UpdateUnitPrice_Reciept_Enteghal(rtRow, rt, x, invB, year, false, 4, 1).ECode);
            CalculateCostDAL.UpdateSanadKalaFromTemp();

            // 4 of 10 at 1000: 400; 8 of 16 worth 1901: 950.5, rounded to even 950; 4 of 8 worth 951: 475.5 -> 476;
            // 2 of 4 worth 475 twice on one day: 237.5 -> 238 each, the last one less the 1 rial left over
            Assert.Equal((400m, 950m, 476m, 238m, 237m), (Price(i1, x), Price(i2, x), Price(t, x), Price(i3, x), Price(i4, x)));
            // Receipt rt takes the 476 of its issue t.
            Assert.Equal((476m, 0m), (Price(rt, x), Price(r1, z)));
            // 476 / 4 = 119 per unit on the receipt's item row.
            Assert.Equal(119m, (decimal)Scalar("SELECT UnitPrice FROM tblReceiptStockItem WHERE GReceiptStockID = @R", "@R", rt));
            // 950 / 8 = 118.75 per unit on the issue's item row.
            Assert.Equal(118.75m, (decimal)Scalar("SELECT UnitPrice FROM tblOrderStockItems WHERE GOrderStockID = @O", "@O", i2));
            // After the 20th's issue the stock is 6 left from the first receipt (worth 600) plus
            // 1301, so 1901 / 16. This average is unrounded.
            Assert.Equal(1901m / 16, CalculateCostDAL.GetUnitPrice(x, invA, D(20), false, "", ""));
            // invB holds only the 4 units received at 476, which gives 119.
            Assert.Equal(119m, CalculateCostDAL.GetUnitPrice(x, invB, D(31), false, "", ""));

            // Where a transfer or a dispatch to a subcontractor comes from; the month's sales issues marked done
            Guid transfer = TransferDAL.Insert(new TransferModel { TransferNo = "1", TransferDate = D(22), FinancialYear = year, FinalStatusCode = 1, GFromInvID = invA, GToInvID = invB });
            Guid send = Guid.NewGuid();
            Row("SendKalaToPymankarDetail", "GSendKalaToPymankarDetailID", "GSendKalaToPymankarID", send, "GKalaID", x, "GInvId", invB);
            // The transfer's source is its GFromInvID. An unknown key gives Guid.Empty.
            Assert.Equal((invA, Guid.Empty), (CalculateCostDAL.SelectSInv(transfer), CalculateCostDAL.SelectSInv(Guid.NewGuid())));
            // The warehouse comes from the SendKalaToPymankarDetail row of that item. Item z has
            // no such row, so it gives Guid.Empty.
            Assert.Equal((invB, Guid.Empty), (CalculateCostDAL.SelectBSInv(send, x), CalculateCostDAL.SelectBSInv(send, z)));
            CalculateCostDAL.Update_Resid_Havale_Status(D(1), D(31), year);
            string status = "SELECT ISNULL(FinalStatusCode, 0) FROM tblOrderStock WHERE GOrderStockID = @O";
            // The sales issue i1 (order kind 1) is marked 2, while the kind-10 issue t stays at 0.
            Assert.Equal((2, 0), (Convert.ToInt32(Scalar(status, "@O", i1)), Convert.ToInt32(Scalar(status, "@O", t))));
        }

        [Fact]
        public void AssemblyProductionAndSubcontractingAreCosted()
        {
            int year = FreshYear();
            // Dates here are fixed in 1403, while FinancialYear is the fresh year. G gives the
            // same Persian days as DateTime values for the Production date column.
            string D(int day) => $"1403/01/{day:00}";
            DateTime G(int day) => new System.Globalization.PersianCalendar().ToDateTime(1403, 1, day, 0, 0, 0, 0);
            Guid acc = Guid.NewGuid(), taf = Guid.NewGuid(), ingCost = Guid.NewGuid(), absMaterial = Guid.NewGuid(), absWage = Guid.NewGuid();
            Guid inv = Row("tblInv", "GInvID", "InvCode", Fresh("I"), "InvName", "Plant", "GAccID", acc, "GTafzilID", taf);
            Guid m = Kala("M", 2), n = Kala("N"), p1 = Kala("P1"), p2 = Kala("P2"), p3 = Kala("P3"), p5 = Kala("P5"), p6 = Kala("P6");
            // This is the opening stock the traces start from: 10 of M worth 1000 and 10 of N
            // worth 2000.
            Ledger(inv, m, year, D(1), 133, Guid.NewGuid(), 10, 0, 1000, 1, "1");
            Ledger(inv, n, year, D(1), 133, Guid.NewGuid(), 10, 0, 2000, 1, "1");

            // Assembly (Montaj) and kit assembly (KalaAssembly): parts consumed, products made
            Guid montaj = Guid.NewGuid(), kit = Guid.NewGuid();
            MontajConsumDAL.Insert(new MontajConsumModel { GMontajID = montaj, GKalaID = m, GInvID = inv, Quantity = 2, SefareshNo = "", RadyabiNo = "" });
            MontajProductDAL.Insert(new MontajProductModel { GMontajID = montaj, GKalaID = p1, GInvID = inv, Quantity = 1, SefareshNo = "", RadyabiNo = "" });
            Ledger(inv, m, year, D(5), 141, montaj, 0, 2, 0, 11, "1");
            Ledger(inv, p1, year, D(5), 141, montaj, 1, 0, 0, 1, "1");
            Row("KalaAssemblyConsum", "GKalaAssemblyConsumID", "GKalaAssemblyID", kit, "GKalaID", n, "GInvID", inv, "Quantity", 1m);
            KalaAssemblyProductDAL.Insert(new KalaAssemblyProductModel { GKalaAssemblyID = kit, GKalaID = p2, GInvID = inv, Quantity = 2, SefareshNo = "", RadyabiNo = "" });
            Ledger(inv, n, year, D(6), 140, kit, 0, 1, 0, 11, "1");
            Ledger(inv, p2, year, D(6), 140, kit, 2, 0, 0, 1, "1");

            // Production: 3 of M, 2.5 hours at 40 with 50% overhead, a service of 70; a contractor's production with no service
            Guid production = Row("Production", "GProductionId", "ProductionNo", "1", "ProductionDate", G(7), "FinancialYear", year, "GProductId", p3, "GInvID", inv, "Amount", 2m);
            // This second production has HavePeymankar set and no service row. Dated the 10th, it
            // is what HaveIndustryWithoutOtherCost finds below.
            Row("Production", "GProductionId", "ProductionNo", "2", "ProductionDate", G(10), "FinancialYear", year, "GProductId", p3, "GInvID", inv, "HavePeymankar", true);
            Row("ProductionIngredients", "GProductionIngredientsId", "GProductionId", production, "GKalaId", m, "GInvID", inv, "Amount", 3m, "SefareshNo", "", "RadyabiNo", "");
            Guid centre = Row("tblCenterBase", "GcbID", "SharingBaseCode", 1);
            Row("CenterBaseHourRate", "GCenterBaseHourRateID", "GCbID", centre, "yYear", year, "Month", 1, "WageRate", 40m, "OverheadRate", 0m, "OverheadPercent", 50m);
            // PersonelFunction 000002:30:00 is 2.5 hours. At WageRate 40 this gives 100 in wages,
            // and OverheadPercent 50 adds 50.
            Row("ProductionToCenterBase", "GProductionToCenterBaseId", "GProductionId", production, "GCbId", centre, "PersonelFunction", "000002:30:00", "MachineFunction", "000001:00:00");
            Row("ProductionService", "GProductionServiceId", "GProductionId", production, "Quantity", 1m, "UnitPrice", 70m);
            Ledger(inv, m, year, D(7), 150, production, 0, 3, 0, 15, "1");
            // The production's output row has Filo 5 and OperKindCode 1, and its consumption row
            // has Filo 15.
            Ledger(inv, p3, year, D(7), 150, production, 2, 0, 0, 5, "1", 1);

            // Semi-finished product: 1 of N taken (its stored price 150), 1 of M (stored at 90) into 2 of P5 with wages 30 and overhead 20
            Guid pinp = Row("PinpProduct", "GPinpProductID", "PinpProductDate", D(8), "GInvID", inv, "GPinpKalaID", n, "Amount", 1m, "UnitPrice", 150m, "SefareshNo", "", "RadyabiNo", "");
            Guid detail = Row("PinpProductDetail", "GPinpProductDetailID", "GPinpProductID", pinp, "GKalaID", p5, "GInvID", inv, "Amount", 2m, "PinpProductAmount", 1m, "PaymentPrice", 30m, "OverheadPrice", 20m);
            Row("PinpProductIng", "GPinpProductIngID", "GPinpProductID", pinp, "GPinpProductDetailID", detail, "GKalaId", m, "GInvID", inv, "IngAmount", 1m, "UnitPrice", 90m);
            Ledger(inv, n, year, D(8), 151, pinp, 1, 0, 0, 0, "1", 1);
            Ledger(inv, m, year, D(8), 151, pinp, 0, 1, 0, 0, "1", 2);
            Ledger(inv, p5, year, D(8), 151, pinp, 2, 0, 0, 0, "1");

            // Subcontracting: 2 of N used by the contractor, a service of 150, 1 of P6 received
            Guid send = Row("SendKalaToPymankar", "GSendKalaToPymankarID", "GInvId", inv);
            Guid get = Row("GetKalaFromPymankar", "GGetKalaFromPymankarID", "GSendKalaToPymankarID", send, "GetKalaFromPymankarDate", D(9), "Quantity", 1m);
            Row("GetKalaFromPymankarIng", "GGetKalaFromPymankarIngID", "GGetKalaFromPymankarID", get, "GKalaID", n, "GInvId", inv, "Quantity", 2m, "SefareshNo", "", "RadyabiNo", "");
            Row("GetKalaFromPymankarService", "GGetKalaFromPymankarServiceID", "GGetKalaFromPymankarID", get, "Quantity", 1m, "UnitPrice", 150m);
            Row("PeymankarSanadSetting", "GPeymankarSanadSettingID", "GIngCostAccId", ingCost, "GAbsMaterialAccId", absMaterial, "GAbsPaymankarAccId", absWage);
            Ledger(inv, n, year, D(9), 148, get, 0, 2, 0, 18, "1", 18);
            Ledger(inv, p6, year, D(9), 148, get, 1, 0, 0, 1, "1", 1);

            CalculateCostDAL.InsertSanadKalaToCalc(year, D(1), D(31), false);
            // Each document is priced on its own date and in date order, so each sees the stock
            // left by the one before. When production takes 3 of M on the 7th, M has 8 left worth
            // 800.
            CalculateCostDAL.UpdateUnitPrice_Montaj(montaj, false, false, D(5), year);
            CalculateCostDAL.UpdateUnitPrice_KalaAssembly(kit, false, false, D(6), year);
            CalculateCostDAL.UpdateUnitPrice_Production(production, p3, inv, year, 1, false, false, Guid.Empty, D(7));
            CalculateCostDAL.UpdateUnitPrice_PinpProduct(pinp, n, inv, year, 1, false, false, D(8));
            CalculateCostDAL.UpdateUnitPrice_BoroonSepari(get, year, D(9), false, false, Guid.Empty);
            CalculateCostDAL.UpdateSanadKalaFromTemp();

            // Montaj: 2 of 10 M worth 1000 -> 200; kit: 1 of 10 N worth 2000 -> 200 for 2 products (100 each);
            // production: 3 of 8 M worth 800 = 300, + wages 100 + overhead 50 + service 70 = 520;
            // semi-finished: N's row 1 of 9 worth 1800 = 200, M 1 of 5 worth 500 = 100, P5 = 90 + 150 + 30 + 20 = 290;
            // subcontracting: 2 of 10 N worth 2000 = 400, + 150 = 550
            Assert.Equal(240m, (decimal)Scalar("SELECT IngredientsPrice FROM PinpProductDetail WHERE GPinpProductDetailID = @G", "@G", detail));
            Assert.Equal((200m, 200m, 520m, 290m, 550m), (Price(montaj, p1), Price(kit, p2), Price(production, p3), Price(pinp, p5), Price(get, p6)));
            // These are the consumption rows. M in production is 3 × 100 = 300. In the
            // semi-finished product, N is 200 and M is 100. In subcontracting, N is 2 × 200 = 400.
            Assert.Equal((300m, 200m, 100m, 400m), (Price(production, m), Price(pinp, n), Price(pinp, m), Price(get, n)));
            Assert.Equal((200m, 200m), ((decimal)Scalar("SELECT TotalPrice FROM MontajConsum WHERE GMontajID = @G", "@G", montaj), (decimal)Scalar("SELECT UnitPrice FROM MontajProduct WHERE GMontajID = @G", "@G", montaj)));
            // The kit's 200 of N is split over its 2 products, so the unit price is 100.
            Assert.Equal((200m, 100m), ((decimal)Scalar("SELECT TotalPrice FROM KalaAssemblyConsum WHERE GKalaAssemblyID = @G", "@G", kit), (decimal)Scalar("SELECT UnitPrice FROM KalaAssemblyProduct WHERE GKalaAssemblyID = @G", "@G", kit)));

            // What the cost vouchers of production read back
            decimal payment = 0, overhead = 0, other = 0;
            bool contractor = false;
            // The four ref arguments are overwritten by the call, so their starting zeros do not
            // matter.
            CalculateCostDAL.CalculatePaymentForProduct(production, ref payment, ref overhead, ref contractor, ref other, year, 1);
            // Wages are 2.5 × 40 = 100, overhead is 50% of 100 = 50, and the other cost is the
            // service of 1 × 70.
            Assert.Equal((100m, 50m, true, 70m), (payment, overhead, contractor, other));
            Assert.Equal(2.5m, CalculateCostDAL.GetWorkHaour("000002:30:00"));
            // This is the 300 worth of M consumed by the production.
            Assert.Equal(300m, CalculateCostDAL.GetSumMaterialsForProduct(production));
            DataRow made = Assert.Single(CalculateCostDAL.GetProductionPrice(production).Tables[0].Rows.Cast<DataRow>());
            // vp is the product's 520 and sp the 300 of material issued.
            Assert.Equal((520m, 300m, inv), ((decimal)made["vp"], (decimal)made["sp"], (Guid)made["GInvID"]));
            DataRow forSanad = CalculateCostDAL.SelectForSanadProduction(D(1), D(31)).Tables[0].Rows.Cast<DataRow>().Single(r => (Guid)r["GOperID"] == production);
            Assert.Equal((D(7), true), ((string)forSanad["OperDate"], (bool)forSanad["IsKala"]));
            // Up to the 31st the range takes in the second production, which has no service row.
            // Up to the 9th it holds only the first production, which has a service, so the result
            // is false.
            Assert.True(CalculateCostDAL.HaveIndustryWithoutOtherCost(G(1), G(31), year));
            Assert.False(CalculateCostDAL.HaveIndustryWithoutOtherCost(G(1), G(9), year));
            // The 100 returned is the M row of the semi-finished product. payment and overhead are
            // overwritten with the detail's 30 and 20.
            Assert.Equal(100m, CalculateCostDAL.GetSumPriceForPinpProduct(pinp, ref payment, ref overhead));
            Assert.Equal((30m, 20m), (payment, overhead));
            Assert.Contains(CalculateCostDAL.SelectForSanadPinpProduct(D(1), D(31)).Tables[0].Rows.Cast<DataRow>(), r => (Guid)r["GOperID"] == pinp && (string)r["OperDate"] == D(8));
            var lines = CalculateCostDAL.GetKalaFromPymankar(D(1), D(31), "Farvardin").Select(l => (l.GAccID, l.Debit, l.Credit)).ToList();
            // The warehouse account is debited with the 550 of P6 received and credited with the
            // 400 of N used.
            Assert.Contains((acc, 550m, 0m), lines);
            Assert.Contains((acc, 0m, 400m), lines);
            // The three settings accounts carry the other sides: ingredient cost debited 400,
            // absorbed material credited 400 and absorbed contractor wage credited with the 150
            // service.
            Assert.Contains((ingCost, 400m, 0m), lines);
            Assert.Contains((absMaterial, 0m, 400m), lines);
            Assert.Contains((absWage, 0m, 150m), lines);
        }

        [Fact]
        public void ItemsGoingBelowZeroAreListed()
        {
            int year = FreshYear();
            string D(int day) => $"1403/02/{day:00}";
            Guid inv = Row("tblInv", "GInvID", "InvCode", Fresh("I"), "InvName", "Inv N");
            Guid good = Kala("G"), back = Kala("B"), shortK = Kala("C"), off = Kala("Z");
            // Receipts and issues of a given quantity and total price, each under a new operation
            // key.
            Guid In(Guid kala, int day, decimal quantity, decimal price) => Ledger(inv, kala, year, D(day), 133, Guid.NewGuid(), quantity, 0, price, 1, "1");
            Guid Out(Guid kala, int day, decimal quantity, decimal price) => Ledger(inv, kala, year, D(day), 134, Guid.NewGuid(), 0, quantity, price, 11, "1");
            // G takes in 5 and issues 3 and then 2, so it reaches 0 but never goes below.
            In(good, 1, 5, 500); Out(good, 10, 3, 300); Out(good, 20, 2, 200);
            Guid backOut = Out(back, 5, 2, 0); In(back, 12, 5, 500);
            In(shortK, 1, 1, 100); Guid shortOut = Out(shortK, 18, 3, 300);
            // Z ends at 0 in quantity but 1500 in value: 2000 in, 500 out.
            In(off, 1, 2, 2000); Out(off, 20, 2, 500);

            // In the period from the 2nd: B below zero on the 5th (before its receipt), C on the 18th; G and Z never
            var fell = CalculateCostDAL.SelectNagativeMojodi(D(2), D(31), year).OrderBy(k => k.OperDate).ToList();
            // Each item appears once, at the date of its first negative balance. The list is
            // sorted by that date here.
            Assert.Equal(new[] { (back, D(5)), (shortK, D(18)) }, fell.Select(k => (k.GKalaID, k.OperDate)));
            Assert.Equal((backOut, "Inv N", "B"), (fell[0].GSanadKalaID, fell[0].InvName, fell[0].KalaName));
            Assert.Equal(shortOut, fell[1].GSanadKalaID);

            // Before pricing: day by day, and over the year as a whole (where B has made up for it)
            Assert.Equal(new[] { (back, D(5), -2m), (shortK, D(18), -2m) },
                CalculateCostDAL.SelectNagativeMojodiForPricing(D(31), year, false, false).OrderBy(k => k.OperDate).Select(k => (k.GKalaID, k.OperDate, k.Remain)));
            // Over the whole year B ends at −2 + 5 = 3 and drops out, while C ends at 1 − 3 = −2.
            // For this case OperDate holds the year as text.
            Assert.Equal(new[] { (shortK, year.ToString(), -2m) },
                CalculateCostDAL.SelectNagativeMojodiForPricing(D(31), year, true, false).Select(k => (k.GKalaID, k.OperDate, k.Remain)));

            // In a warehouse: Z used up but still worth 1500, then C short in quantity and value
            Assert.Equal(new[] { (off, 0m, 1500m), (shortK, -2m, -200m) }, CalculateCostDAL.SelectNagativeMojodi(year, inv).Select(k => (k.GKalaID, k.Remain, k.RemainPrice)));
        }

        [Fact]
        public void CostVouchersOfAMonthAreSummedByAccountAndRecorded()
        {
            int year = FreshYear();
            string D(int day) => $"1403/03/{day:00}";
            Guid accA = Guid.NewGuid(), tafA = Guid.NewGuid(), custTaf = Guid.NewGuid(), itemAcc = Guid.NewGuid(), itemTaf = Guid.NewGuid(), branchTaf = Guid.NewGuid();
            Guid btAcc = Guid.NewGuid(), groupTaf = Guid.NewGuid(), invoiceTaf6 = Guid.NewGuid(), serviceAcc = Guid.NewGuid(), returnTaf = Guid.NewGuid();
            Guid invA = Row("tblInv", "GInvID", "InvCode", Fresh("I"), "InvName", "Inv A", "GAccID", accA, "GTafzilID", tafA), invB = Row("tblInv", "GInvID", "InvCode", Fresh("I"), "InvName", "Inv B");
            // The group carries the cost-of-sales account and its level-4 detail. The kinds 1, 2
            // and 3 pick the detail sources for the voucher line checked below.
            Guid group = KalaGroupDAL.Insert(new KalaGroupModel { GroupKind = "1", GroupName = "Sold", GroupCode = FreshGroupCode(), BTAccID = btAcc,
                BTTafzil4Kind = 1, BTTafzilID4 = groupTaf, BTTafzil5Kind = 2, BTTafzil6Kind = 3 });
            Guid x = Row("tblKala", "GKalaID", "KalaNo", Fresh("K"), "KalaName", "X", "GGroupID", group);

            // A sale issue (2 at 240, and 1 given away at 60) for an invoice of a branch; a consignment return; an issue to another warehouse; a transfer with a service
            Guid branch = Row("Branches", "GBranchId", "BranchName", "North", "GSubDetailID", branchTaf);
            Guid invoice = Row("SaleFactorMaster", "GSaleFactorMasterID", "GBranchID", branch, "DebitTafzilID6", invoiceTaf6);
            Guid sale = Row("tblOrderStock", "GOrderStockID", "FinancialYear", year, "OrderKindCode", 1, "OrderStockDate", D(5), "GTafzilID", custTaf, "GInvID", invA);
            // This link row ties the sale issue to the invoice. Through it the branch's detail and
            // the invoice's DebitTafzilID6 reach the voucher queries.
            Insert("SalefactorOrderStock", "SalefactorId", invoice, "OrderStockId", sale);
            Row("tblOrderStockItems", "GOrderStockItemsID", "GOrderStockID", sale, "GKalaID", x, "GInvID", invA, "Quantityv1", 2m, "UnitPrice", 150m, "DiscountPrice", 10m,
                "VATPrice", 27m, "RadyabiNo", "", "SefareshNo", "", "KalaDescript", "", "GAccID", itemAcc, "GSubDetailID", itemTaf);
            Ledger(invA, x, year, D(5), 134, sale, 0, 2, 240, 11, "1");
            // The gift is a second ledger row of the same sale, with IsAward set: 1 unit at 60.
            Row("SanadKala", "GSanadKalaID", "GInvID", invA, "GKalaID", x, "FinancialYear", year, "OperDate", D(5), "OperKind", 134, "GOperID", sale,
                "Sadere", 1m, "TotalPrice", 60m, "IsAward", true, "Descript", "award", "SefareshNo", "", "RadyabiNo", "");
            Guid back = Row("tblReceiptStock", "GReceiptStockID", "FinancialYear", year, "ReciveKindCode", 99, "GTafzil5Id", returnTaf);
            Ledger(invA, x, year, D(6), 133, back, 1, 0, 120, 1, "2");
            Guid toB = Row("tblOrderStock", "GOrderStockID", "FinancialYear", year, "OrderKindCode", 10, "OrderStockDate", D(7), "GInvID", invA);
            Ledger(invA, x, year, D(7), 134, toB, 0, 1, 120, 11, "3");
            Guid transfer = TransferDAL.Insert(new TransferModel { TransferNo = "1", TransferDate = D(8), FinancialYear = year, FinalStatusCode = 1, GFromInvID = invA, GToInvID = invB });
            TransferServiceDAL.Insert(new TransferServiceModel { GTransferId = transfer, Quantity = 2, UnitPrice = 15, GDebitAccID = serviceAcc });
            Ledger(invA, x, year, D(8), 135, transfer, 0, 1, 100, 11, "4");
            Ledger(invB, x, year, D(8), 135, transfer, 1, 0, 100, 1, "4");

            // The operations to make vouchers for: the sale with its branch's detail, the return with its own; the issue to a warehouse only when asked
            DataRow[] ops = CalculateCostDAL.SelectOperationForSanad(D(1), D(31), false).Tables[0].Rows.Cast<DataRow>().Where(r => r["GInvID"].Equals(invA)).ToArray();
            // The rows come back in the order sale, return, transfer. The kind-10 issue toB is
            // missing until the flag is true.
            Assert.Equal(new[] { (sale, branch, branchTaf), (back, Guid.Empty, returnTaf), (transfer, Guid.Empty, Guid.Empty) },
                ops.Select(r => ((Guid)r["GOperID"], r["GBranchId"] as Guid? ?? Guid.Empty, (Guid)r["GSubDetailID"])));
            Assert.Contains(CalculateCostDAL.SelectOperationForSanad(D(1), D(31), true).Tables[0].Rows.Cast<DataRow>(), r => r["GOperID"].Equals(toB));

            // The sale's value: in all, by award, by side, per voucher account of its items, as a purchase return, and the cost of sales by item group
            Assert.Equal((300m, 60m, 240m), (CalculateCostDAL.GetSumPrice(sale, invA), CalculateCostDAL.GetSumPrice(sale, invA, true), CalculateCostDAL.GetSumPrice(sale, invA, false)));
            DataRow price = CalculateCostDAL.GetSanadKalaPrice(sale, invA).Tables[0].Rows[0];
            // Nothing came in under this operation, so vp is 0. The 300 issued is sp.
            Assert.Equal((0m, 300m), ((decimal)price["vp"], (decimal)price["sp"]));
            using (IDataReader items = CalculateCostDAL.SelectOrderStockItems(sale, invA))
            {
                Assert.True(items.Read());
                // QfiPrice is the 240 of the non-award ledger row. The detail keys come from the
                // order and its item row.
                Assert.Equal((240m, custTaf, itemAcc, itemTaf), ((decimal)items["QfiPrice"], (Guid)items["GTafzilID"], (Guid)items["GAccID"], (Guid)items["GSubDetailID4"]));
                Assert.False(items.Read());
            }
            using (IDataReader ret = CalculateCostDAL.SelectOrderStockItems_RetBuy(sale))
            {
                Assert.True(ret.Read());
                // MasterQFiPrice is 2 × 150 − 10 = 290. MasterVatPrice is the item's 27.
                Assert.Equal((300m, 290m, 27m), ((decimal)ret["QfiPrice"], (decimal)ret["MasterQFiPrice"], (decimal)ret["MasterVatPrice"]));
            }
            var bt = Assert.Single(CalculateCostDAL.GetBTSanadradDebit(sale, invA, false, "Khordad"));
            // The group's account and level-4 detail are used, the branch's detail becomes level 5
            // and the invoice's DebitTafzilID6 becomes level 6. The debit is the non-award 240.
            Assert.Equal((btAcc, groupTaf, branchTaf, invoiceTaf6, 240m), (bt.GAccID, bt.GSubDetailID, bt.GSubDetailID5, bt.GSubDetailID6, bt.Debit));
            Assert.Equal(60m, Assert.Single(CalculateCostDAL.GetBTSanadradDebit(sale, invA, true, "Khordad")).Debit);

            // Transfers: each warehouse's side, and the service charged to the receiving one
            var transfers = CalculateCostDAL.GetTransferPrice(D(1), D(31)).Tables[0].Rows.Cast<DataRow>()
                .Where(r => r["GInvID"].Equals(invA) || r["GInvID"].Equals(invB)).Select(r => ((Guid)r["GInvID"], (decimal)r["VaredePrice"], (decimal)r["SaderePrice"], Convert.ToDecimal(r["CostPrice"]))).ToList();
            // invA has its issue side, and invB has its receipt side plus a separate row for the
            // service of 2 × 15 = 30.
            Assert.Equal(3, transfers.Count);
            Assert.Contains((invA, 0m, 100m, 0m), transfers);
            Assert.Contains((invB, 100m, 0m, 0m), transfers);
            Assert.Contains((invB, 30m, 0m, 30m), transfers);

            // Settings: the voucher accounts of production, and the year's cost-of-sales accounts (only a year with both accounts)
            Guid payAcc = Guid.NewGuid(), earned = Guid.NewGuid(), cost = Guid.NewGuid();
            Row("IndustrySanadSetting", "GIndustrySanadSettingID", "GPaymentAccID", payAcc);
            using (IDataReader setting = CalculateCostDAL.SelectIndustrySanadSetting())
                Assert.True(setting.Read() && setting["GPaymentAccID"] is Guid);
            Insert("tblGlobalValue", "FinancialYear", year, "AccYear", year, "GEarnedAccID", earned, "GCostAccID", cost);
            Insert("tblGlobalValue", "FinancialYear", year - 1, "AccYear", year - 1, "GEarnedAccID", earned, "GCostAccID", Guid.Empty);
            DataRow global = Assert.Single(CalculateCostDAL.GetEarnCostGlobalValue(year).Tables[0].Rows.Cast<DataRow>());
            Assert.Equal((earned, cost), ((Guid)global["GEarnedAccID"], (Guid)global["GCostAccID"]));
            Assert.Empty(CalculateCostDAL.GetEarnCostGlobalValue(year - 1).Tables[0].Rows);

            // The month's voucher records: stored (a second one for the same month and date replaces the first), listed with the
            // kardex pricing vouchers not recorded, and deleted
            Guid first = Guid.NewGuid(), second = Guid.NewGuid(), third = Guid.NewGuid(), kardex = Guid.NewGuid();
            YearMonthSanadModel Month(byte month, Guid sanad) => new YearMonthSanadModel { FinancialYear = year, Month = month, YearMonthSanadTypeCode = 2, GSanadID = sanad, SanadDate = $"1403/0{month}/31" };
            CalculateCostDAL.InsertYearMonthSanad(Month(3, first));
            CalculateCostDAL.InsertYearMonthSanad(Month(4, second));
            // This record has the same month and date as the first one, so it takes its place.
            // Only the third key is left for month 3.
            CalculateCostDAL.InsertYearMonthSanad(Month(3, third));
            // A tblSanad voucher with OperKind 155 in the range is listed as type 1 with month 0,
            // even though no month record was stored for it.
            Scalar("INSERT INTO tblSanad (GSanadID, SanadDate, OperKind, FinancialYear) VALUES (@S, @D, 155, @Y)", "@S", kardex, "@D", D(15), "@Y", year);
            var records = CalculateCostDAL.SelectYearMonthSanadByDate(year, D(1), "1403/04/31", 2).OrderByDescending(r => r.YearMonthSanadTypeCode).ThenBy(r => r.Month).ToList();
            // The order comes from the sort here: type 2 before type 1, then by month.
            Assert.Equal(new[] { (third, (byte)3, (byte)2), (second, (byte)4, (byte)2), (kardex, (byte)0, (byte)1) }, records.Select(r => (r.GSanadID, r.Month, r.YearMonthSanadTypeCode)));
            Assert.Equal(("قیمت تمام شده کالای فروش رفته", "قیمت گذاری کاردکس", false), (records[0].YearMonthSanadTypeName, records[2].YearMonthSanadTypeName, records[0].NeedToEdit));
            CalculateCostDAL.DeleteYearMonthSanad(Month(4, second));
            // After the month-4 delete, the month-3 record and the kardex voucher remain.
            Assert.Equal(new[] { third, kardex }.Order(), CalculateCostDAL.SelectYearMonthSanadByDate(year, D(1), "1403/04/31", 2).Select(r => r.GSanadID).Order());
        }

        [Fact]
        public void PriceAnalysisOfTheRemainingStockTakesThePricesOfItsPurchases()
        {
            int year = FreshYear();
            Guid inv = Row("tblInv", "GInvID", "InvCode", Fresh("I"), "InvName", "Inv P"), dollar = Guid.NewGuid(), euro = Guid.NewGuid(), x = Guid.NewGuid(), y = Guid.NewGuid();
            // Each purchase is one receipt with one item. CurrencyRate is 1, so the unit price
            // equals the currency price.
            void Purchase(string date, Guid currency, decimal quantity, decimal currencyPrice)
            {
                Guid receipt = ReceiptStockDAL.Insert(new ReceiptStockModel { ReceiptStockNo = Fresh(""), ReceiptStockDate = date, ReciveKindCode = 1, FinancialYear = year,
                    GInvID = inv, GCurrencyTypeID = currency, CurrencyRate = 1 });
                ReceiptStockItemDAL.Insert(new ReceiptStockItemModel { GReceiptStockID = receipt, GInvId = inv, GKalaID = x, Quantityv1 = quantity, UnitPrice = currencyPrice, CurrencyPrice = currencyPrice });
            }
            Purchase("1403/01/10", dollar, 4, 10);
            Purchase("1403/02/10", dollar, 3, 12);
            Purchase("1403/03/10", dollar, 2, 15);
            // The euro purchase does not count when the analysis is asked for dollars.
            Purchase("1403/03/20", euro, 5, 99);

            MojodiReportModel Stock(Guid kala, string invName, decimal remain) =>
                new MojodiReportModel { GKalaID = kala, InvName = invName, GroupName = "G", KalaNo = "K1", KalaName = "X", Vahed1 = "pcs", RemainMojodi = remain };
            // The same item x stands in two warehouses with different remaining quantities. Item y
            // was never bought.
            var analysis = PriceAnalysisDAL.GetPriceAnalyses(new List<MojodiReportModel> { Stock(x, "A", 4), Stock(x, "B", 10), Stock(y, "C", 1) }, dollar)
                .OrderBy(p => p.InvName).ToList();

            // 4 left: the latest 2 at 15 and 2 of the 3 at 12 -> 54 / 4; 10 left: all 9 bought in dollars -> 106 / 9; nothing bought: 0
            Assert.Equal(new[] { ("A", 4m, 13.5m), ("B", 10m, 11.7778m), ("C", 1m, 0m) }, analysis.Select(p => (p.InvName, p.RemainMojodi, decimal.Parse(p.PriceAnalysis))));
            // The descriptive fields of the stock rows come back unchanged.
            Assert.Equal(("G", "K1", "X", "pcs", x), (analysis[0].GroupName, analysis[0].KalaNo, analysis[0].KalaName, analysis[0].Vahed1, analysis[0].GKalaID));
        }
    }
}
