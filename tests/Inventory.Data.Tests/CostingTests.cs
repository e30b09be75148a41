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
        static Guid Ledger(Guid inv, Guid kala, int year, string date, int operKind, Guid oper, decimal varede, decimal sadere, decimal price, int filo, string operNo) =>
            Row("SanadKala", "GSanadKalaID", "GInvID", inv, "GKalaID", kala, "FinancialYear", year, "OperDate", date, "OperKind", operKind, "GOperID", oper,
                "Varede", varede, "Sadere", sadere, "TotalPrice", price, "Filo", filo, "OperNo", operNo, "SefareshNo", "", "RadyabiNo", "", "Descript", "");

        static Guid Issue(Guid inv, Guid kala, int year, string date, int kind, decimal quantity, string no)
        {
            Guid order = Row("tblOrderStock", "GOrderStockID", "OrderStockNo", no, "OrderStockDate", date, "FinancialYear", year, "OrderKindCode", kind, "GInvID", inv);
            Row("tblOrderStockItems", "GOrderStockItemsID", "GOrderStockID", order, "GKalaID", kala, "GInvID", inv, "Quantityv1", quantity, "KalaDescript", "");
            Ledger(inv, kala, year, date, 134, order, 0, quantity, 0, 11, no);
            return order;
        }

        static int FreshYear() => Random.Shared.Next(5000, 10000);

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
            Ledger(invA, z, year, D(5), 133, r1, 1, 0, -5, 1, "1");
            Guid i1 = Issue(invA, x, year, D(10), 1, 4, "1");
            Ledger(invA, x, year, D(15), 133, r2, 10, 0, 1301, 1, "2");
            Guid i2 = Issue(invA, x, year, D(20), 1, 8, "2");
            Guid t = Issue(invA, x, year, D(22), 10, 4, "3");
            Guid rt = Row("tblReceiptStock", "GReceiptStockID", "FinancialYear", year, "ReciveKindCode", 7, "GOrderStockID", t), orphan = Row("tblReceiptStock", "GReceiptStockID", "FinancialYear", year, "ReciveKindCode", 7);
            Row("tblReceiptStockItem", "GReceiptStockItemID", "GReceiptStockID", rt, "GKalaID", x, "Quantityv1", 4m, "Descript", "");
            Guid rtRow = Ledger(invB, x, year, D(22), 133, rt, 4, 0, 0, 1, "4");
            Guid i3 = Issue(invA, x, year, D(25), 1, 2, "4"), i4 = Issue(invA, x, year, D(25), 1, 2, "5");

            ErrorEntity copied = CalculateCostDAL.InsertSanadKalaToCalc(year, D(1), D(31), false);
            Assert.Equal(("9", "6"), (copied.ECode, copied.ECode1));
            List<string> days = CalculateCostDAL.SelectOperDateList(D(1), D(31), year);
            Assert.Equal(new[] { D(5), D(10), D(15), D(20), D(22), D(25) }, days);
            Assert.Empty(CalculateCostDAL.SelectOperationByDate(D(22), year, false, false));
            SanadKalaPricingEntity[] lastDay = CalculateCostDAL.SelectOperationByDate(D(25), year, false, false).ToArray();
            Assert.Equal(new[] { i3, i4 }, lastDay.Select(e => e.GOperID));
            Assert.Equal((kalaNo, "Inv A", (byte)134, 11, 2m), (lastDay[0].KalaNo, lastDay[0].InvName, lastDay[0].OperKind, lastDay[0].Filo, lastDay[0].Quantity));

            // The caller's loop: each day's operations, issues to other warehouses included, priced in order
            foreach (string day in days)
                foreach (SanadKalaPricingEntity e in CalculateCostDAL.SelectOperationByDate(day, year, true, false))
                    CalculateCostDAL.UpdateUnitPrice(e.GSanadKalaID, e.GKalaID, e.GInvID, year, day, e.GOperID, e.OperKind, e.Filo, e.OperKindCode,
                        false, false, e.SefareshNo, e.RadyabiNo, e.Quantity, e.Descript, e.KRemain);
            CalculateCostDAL.SanadKalaFix10R(year, D(31));
            Assert.Equal("1", CalculateCostDAL.SanadKalaUpdateZero());
            Assert.Equal("0", CalculateCostDAL.SanadKalaUpdateZero());
            CalculateCostDAL.UpdateOperationsFromTemp();
            Assert.Equal("رسید انتقال وارده فاقد حواله", CalculateCostDAL.UpdateUnitPrice_Reciept_Enteghal(Guid.NewGuid(), orphan, x, invB, year, false, 4, 1).ECode);
            Assert.Null(CalculateCostDAL.UpdateUnitPrice_Reciept_Enteghal(rtRow, rt, x, invB, year, false, 4, 1).ECode);
            CalculateCostDAL.UpdateSanadKalaFromTemp();

            // 4 of 10 at 1000: 400; 8 of 16 worth 1901: 950.5, rounded to even 950; 4 of 8 worth 951: 475.5 -> 476;
            // 2 of 4 worth 475 twice on one day: 237.5 -> 238 each, the last one less the 1 rial left over
            Assert.Equal((400m, 950m, 476m, 238m, 237m), (Price(i1, x), Price(i2, x), Price(t, x), Price(i3, x), Price(i4, x)));
            Assert.Equal((476m, 0m), (Price(rt, x), Price(r1, z)));
            Assert.Equal(119m, (decimal)Scalar("SELECT UnitPrice FROM tblReceiptStockItem WHERE GReceiptStockID = @R", "@R", rt));
            Assert.Equal(118.75m, (decimal)Scalar("SELECT UnitPrice FROM tblOrderStockItems WHERE GOrderStockID = @O", "@O", i2));
            Assert.Equal(1901m / 16, CalculateCostDAL.GetUnitPrice(x, invA, D(20), false, "", ""));
            Assert.Equal(119m, CalculateCostDAL.GetUnitPrice(x, invB, D(31), false, "", ""));

            // Where a transfer or a dispatch to a subcontractor comes from; the month's sales issues marked done
            Guid transfer = TransferDAL.Insert(new TransferModel { TransferNo = "1", TransferDate = D(22), FinancialYear = year, FinalStatusCode = 1, GFromInvID = invA, GToInvID = invB });
            Guid send = Guid.NewGuid();
            Row("SendKalaToPymankarDetail", "GSendKalaToPymankarDetailID", "GSendKalaToPymankarID", send, "GKalaID", x, "GInvId", invB);
            Assert.Equal((invA, Guid.Empty), (CalculateCostDAL.SelectSInv(transfer), CalculateCostDAL.SelectSInv(Guid.NewGuid())));
            Assert.Equal((invB, Guid.Empty), (CalculateCostDAL.SelectBSInv(send, x), CalculateCostDAL.SelectBSInv(send, z)));
            CalculateCostDAL.Update_Resid_Havale_Status(D(1), D(31), year);
            string status = "SELECT ISNULL(FinalStatusCode, 0) FROM tblOrderStock WHERE GOrderStockID = @O";
            Assert.Equal((2, 0), (Convert.ToInt32(Scalar(status, "@O", i1)), Convert.ToInt32(Scalar(status, "@O", t))));
        }
    }
}
