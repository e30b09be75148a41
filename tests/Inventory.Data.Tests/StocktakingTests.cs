using System.Data;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    public class StocktakingTests
    {
        // Items, warehouses, secondary units, users' warehouses, ledger rows and online invoices belong to other areas: bare rows of them.
        static Guid NewRow(string sql, params object[] namesAndValues)
        {
            Guid g = Guid.NewGuid();
            Scalar(sql, namesAndValues.Prepend(g).Prepend("@G").ToArray());
            return g;
        }

        static Guid NewKala(string name) => NewRow("INSERT INTO tblKala (GKalaID, KalaNo, KalaName, Vahed1, FaniNo, barCode, SerialForce) VALUES (@G, @No, @Name, N'kg', N'F1', N'B1', 1)",
            "@No", Fresh("K"), "@Name", name);

        static Guid NewInv(string name) => NewRow("INSERT INTO tblInv (GInvID, InvCode, InvName) VALUES (@G, @Code, @Name)", "@Code", Fresh("I"), "@Name", name);

        static Guid NewSecUnit(Guid gKala, string name) => NewRow("INSERT INTO tblSecondaryUnits (GSecUnitID, GKalaID, SecUnitName, SecUnitAmt, MainUnitAmt) VALUES (@G, @K, @Name, 1, 12)",
            "@K", gKala, "@Name", name);

        static void NewLedgerRow(Guid gInv, Guid gKala, int year, string date, int operKind, Guid gOper, decimal varede, decimal sadere, decimal price, string sefaresh = "") =>
            NewRow(@"INSERT INTO SanadKala (GSanadKalaID, GInvID, GKalaID, FinancialYear, OperDate, OperKind, GOperID, Varede, Sadere, TotalPrice, SefareshNo, RadyabiNo)
                VALUES (@G, @I, @K, @Y, @D, @O, @Op, @V, @S, @P, @Sf, '')", "@I", gInv, "@K", gKala, "@Y", year, "@D", date, "@O", operKind, "@Op", gOper,
                "@V", varede, "@S", sadere, "@P", price, "@Sf", sefaresh);

        static int FreshYear() => Random.Shared.Next(100000, int.MaxValue);

        // 1402/05/10 in the Persian calendar
        static readonly DateTime Day = new DateTime(2023, 8, 1);

        static Guid NewStocktaking(int year, Guid gType = default, string desc = "") =>
            StoreWieldDAL.Insert(Guid.Empty, StoreWieldDAL.SelectNewCode(), year, Day, Fresh("N"), Guid.Empty, gType, Guid.Empty, 3, false, desc);

        static StoreWieldCountingModel NewCount(Guid gStoreWield, Guid gDetailKala, Guid gKala, Guid gInv, decimal first, decimal third, decimal disparity, string sefaresh = "") =>
            new StoreWieldCountingModel
            {
                Counting1 = "x", DecimalCounting1 = first, Counting2 = "", Counting3 = "x", DecimalCounting3 = third, AmountDisparity = disparity,
                GStoreWieldID = gStoreWield, GStoreWieldDetailKalaID = gDetailKala, GKalaID = gKala, GInvID = gInv, SecUnitQuantity1 = 2, SefareshNo = sefaresh, RadyabiNo = ""
            };

        [Fact]
        public void StocktakingsAreStoredReadListedUpdatedDeletedNumberedAndSent()
        {
            int year = FreshYear();
            Guid gType = StoreWieldTypeDAL.Insert(Fresh("T"), Guid.Empty), gInv = NewInv("counted"), gUser = Guid.NewGuid();
            Scalar("INSERT INTO InvUser (GInvID, GuCode) VALUES (@I, @U)", "@I", gInv, "@U", gUser);
            string firstNo = StoreWieldDAL.SelectNewCode();
            Guid gFirst = StoreWieldDAL.Insert(Guid.Empty, firstNo, year, Day, "N1", Guid.Empty, gType, Guid.Empty, 2, false, "first");
            Assert.Equal((long.Parse(firstNo) + 1).ToString().PadLeft(6, '0'), StoreWieldDAL.SelectNewCode());
            Guid gSecond = NewStocktaking(year, desc: "second");
            Guid gDetailInv = StoreWieldDetailInvDAL.Insert(Guid.Empty, Guid.Empty, gFirst, gInv);
            Guid gKala = NewKala("counted item");
            Guid gDetailKala = StoreWieldDetailKalaDAL.Insert(Guid.Empty, gFirst, Guid.Empty, gDetailInv, gKala, gInv, Guid.Empty, "S1", "R1");
            StoreWieldCountingDAL.Insert(NewCount(gFirst, gDetailKala, gKala, gInv, 4, 6, 0));

            StoreWieldModel read = StoreWieldDAL.Select(gFirst);
            Assert.Equal((firstNo, year, Day, "N1", gType, (byte)2, "first"), (read.StoreWieldNo, read.FinancialYear, read.DateRegister, read.StoreWieldNumber, read.GStoreWieldTypeCode, read.CountingTypeCode, read.StoreWieldDesc));
            Assert.Equal(StoreWieldTypeDAL.Select(gType).StoreWieldTypeTitle, read.StoreWieldTypeTitle);
            Assert.NotEmpty(read.CountingTypeTitle);
            Assert.Equal(gFirst, StoreWieldDAL.SelectByGStoreWieldTypeCodeTop(gType));
            Assert.Null(StoreWieldDAL.SelectByGStoreWieldTypeCodeTop(Guid.NewGuid()));
            Assert.Equal(new[] { gFirst, gSecond }, StoreWieldDAL.SelectAll(gUser, year).Select(s => s.GStoreWieldID));
            Assert.Equal(new[] { gSecond }, StoreWieldDAL.SelectAll(Guid.NewGuid(), year).Select(s => s.GStoreWieldID));
            Assert.True(StoreWieldDAL.SelectByInvDate("1402/05/10", gInv));
            Assert.False(StoreWieldDAL.SelectByInvDate("1402/05/11", gInv));
            Assert.Equal(gFirst, StoreWieldDAL.SelectByDateInv("1402/05/10", gInv).GStoreWieldID);
            DataRow sheet = StoreWieldDAL.SelectAllByInvForExcel(gFirst).Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal((gDetailKala, "counted", "counted item", "S1", "R1", 4m, 0m, 6m), ((Guid)sheet["GSTOREWIELDDETAILKALAID"], (string)sheet["نام انبار"], (string)sheet["نام کالا"],
                (string)sheet["شماره سفارش"], (string)sheet["شماره ردیابی"], (decimal)sheet["شمارش اول"], (decimal)sheet["شمارش دوم"], (decimal)sheet["شمارش سوم"]));

            StoreWieldDAL.UpdateSentStatus(gFirst, 1);
            Assert.Equal(new[] { gSecond }, StoreWieldDAL.SelectAllForTransfer(year).Select(s => s.GStoreWieldID));
            StoreWieldDAL.Update(firstNo, Day.AddDays(1), "N9", Guid.Empty, gFirst, Guid.Empty, Guid.Empty, 1, "changed");
            StoreWieldDAL.Delete(gSecond);
            read = StoreWieldDAL.Select(gFirst);
            Assert.Equal(("N9", Guid.Empty, (byte)1, "changed"), (read.StoreWieldNumber, read.GStoreWieldTypeCode, read.CountingTypeCode, read.StoreWieldDesc));
            Assert.True(StoreWieldDAL.SelectByInvDate("1402/05/11", Guid.Empty));
            Assert.Null(StoreWieldDAL.Select(gSecond));
        }

        [Fact]
        public void StocktakingTypesAreStoredReadListedUpdatedAndDeleted()
        {
            string first = Fresh("T"), second = Fresh("T");
            Guid company = Guid.NewGuid();
            Guid gFirst = StoreWieldTypeDAL.Insert(first, company), gSecond = StoreWieldTypeDAL.Insert(second, Guid.Empty);

            Assert.Equal((first, company), (StoreWieldTypeDAL.Select(gFirst).StoreWieldTypeTitle, StoreWieldTypeDAL.Select(gFirst).GCompanyID));
            List<StoreWieldTypeModel> all = StoreWieldTypeDAL.SelectAll();
            Assert.Contains(all, t => t.GStoreWieldTypeCode == gFirst && t.StoreWieldTypeTitle == first);
            Assert.Contains(all, t => t.GStoreWieldTypeCode == gSecond && t.StoreWieldTypeTitle == second && t.GCompanyID == Guid.Empty);

            StoreWieldTypeDAL.Update("renamed", gSecond, company);
            StoreWieldTypeDAL.Delete(gFirst);
            Assert.Null(StoreWieldTypeDAL.Select(gFirst));
            Assert.Equal(("renamed", company), (StoreWieldTypeDAL.Select(gSecond).StoreWieldTypeTitle, StoreWieldTypeDAL.Select(gSecond).GCompanyID));
        }

        [Fact]
        public void WarehousesAndItemsOfAStocktakingAreStoredListedCheckedAndDeleted()
        {
            Guid gStoreWield = NewStocktaking(FreshYear()), company = Guid.NewGuid();
            Guid gInvA = NewInv("A"), gInvB = NewInv("B"), gKala = NewKala("item"), gOtherKala = NewKala("other");
            Guid gUnit = NewSecUnit(gKala, "box");
            Guid gDetailA = StoreWieldDetailInvDAL.Insert(Guid.Empty, company, gStoreWield, gInvA), gDetailB = StoreWieldDetailInvDAL.Insert(Guid.Empty, company, gStoreWield, gInvB);
            StoreWieldDetailInvModel inv = StoreWieldDetailInvDAL.Select(gDetailA);
            Assert.Equal((company, gStoreWield, gInvA, "A"), (inv.GCompanyID, inv.GStoreWieldID, inv.GInvID, inv.InvName));
            Assert.Equal(new[] { gDetailA, gDetailB }, StoreWieldDetailInvDAL.SelectByGStoreWieldID(gStoreWield).Select(i => i.GStoreWieldDetailInvID));
            Assert.Equal(new[] { gDetailB }, StoreWieldDetailInvDAL.SelectByGInvID(gInvB).Select(i => i.GStoreWieldDetailInvID));
            Assert.Equal((gDetailA, (object)null), (StoreWieldDetailInvDAL.SelectByGInvIDTop(gInvA), StoreWieldDetailInvDAL.SelectByGInvIDTop(Guid.NewGuid())));
            Assert.NotNull(StoreWieldDetailInvDAL.SelectByGStoreWieldIDTop(gStoreWield));
            Assert.Null(StoreWieldDetailInvDAL.SelectByGStoreWieldIDTop(Guid.NewGuid()));

            Guid gRowA = StoreWieldDetailKalaDAL.Insert(Guid.Empty, gStoreWield, company, gDetailA, gKala, gInvA, gUnit, "S1", null);
            Guid gRowA2 = StoreWieldDetailKalaDAL.Insert(Guid.Empty, gStoreWield, company, gDetailA, gOtherKala, gInvA, Guid.Empty, null, "R1");
            Guid gRowB = StoreWieldDetailKalaDAL.Insert(Guid.Empty, gStoreWield, company, gDetailB, gKala, gInvB, Guid.Empty, "", "");
            StoreWieldDetailKalaModel row = StoreWieldDetailKalaDAL.SelectByGStoreWieldDetailInvID(gDetailA).First();
            Assert.Equal((gRowA, gKala, "item", "kg", "B1", gUnit, "box", "S1", ""), (row.GStoreWieldDetailKalaID, row.GKalaID, row.KalaName, row.vahed1, row.BarCode, row.GKalaSecUnitID, row.SecUnitName, row.SefareshNo, row.RadyabiNo));
            Assert.Equal(new[] { gRowA, gRowA2, gRowB }, StoreWieldDetailKalaDAL.SelectByGStoreWieldID(gStoreWield).Select(k => k.GStoreWieldDetailKalaID));
            Assert.Equal((gRowB, (object)null), (StoreWieldDetailKalaDAL.SelectByGInvIDTop(gInvB), StoreWieldDetailKalaDAL.SelectByGInvIDTop(Guid.NewGuid())));
            Assert.Equal((gRowA2, (object)null), (StoreWieldDetailKalaDAL.SelectByGKalaIDTop(gOtherKala), StoreWieldDetailKalaDAL.SelectByGKalaIDTop(Guid.NewGuid())));
            Assert.Equal((gRowB, (object)null), (StoreWieldDetailKalaDAL.SelectByGStoreWieldDetailInvIDTop(gDetailB), StoreWieldDetailKalaDAL.SelectByGStoreWieldDetailInvIDTop(Guid.NewGuid())));

            StoreWieldDetailKalaDAL.UpdateSecUnit(new StoreWieldDetailKalaModel { GStoreWieldDetailKalaID = gRowA, GKalaSecUnitID = Guid.Empty });
            Assert.Equal(Guid.Empty, StoreWieldDetailKalaDAL.SelectByGStoreWieldDetailInvID(gDetailA).First().GKalaSecUnitID);
            StoreWieldDetailKalaDAL.DeleteByStoreWieldKalaIDs("'" + gRowA2 + "'");
            Assert.Equal(new[] { gRowA }, StoreWieldDetailKalaDAL.SelectByGStoreWieldDetailInvID(gDetailA).Select(k => k.GStoreWieldDetailKalaID));
            StoreWieldDetailKalaDAL.DeleteByStoreWieldInvIDs("'" + gDetailA + "'", gStoreWield);
            StoreWieldDetailInvDAL.DeleteByStoreWieldInvIDs("'" + gDetailA + "'", gStoreWield);
            Assert.Equal(new[] { gRowA }, StoreWieldDetailKalaDAL.SelectByGStoreWieldID(gStoreWield).Select(k => k.GStoreWieldDetailKalaID));
            Assert.Equal(new[] { gDetailA }, StoreWieldDetailInvDAL.SelectByGStoreWieldID(gStoreWield).Select(i => i.GStoreWieldDetailInvID));
            StoreWieldDetailKalaDAL.DeleteByGStoreWieldDetailInvID(gDetailA);
            Assert.Empty(StoreWieldDetailKalaDAL.SelectByGStoreWieldID(gStoreWield));
            StoreWieldDetailKalaDAL.Insert(Guid.Empty, gStoreWield, company, gDetailA, gKala, gInvA, Guid.Empty, "", "");
            StoreWieldDetailKalaDAL.DeleteByGStoreWieldID(gStoreWield);
            StoreWieldDetailInvDAL.DeleteByGStoreWieldID(gStoreWield);
            Assert.Empty(StoreWieldDetailKalaDAL.SelectByGStoreWieldID(gStoreWield));
            Assert.Empty(StoreWieldDetailInvDAL.SelectByGStoreWieldID(gStoreWield));
        }
    }
}
