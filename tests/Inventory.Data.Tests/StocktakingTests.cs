/*
 * Exercises the stocktaking data layer against the database: stocktaking headers and types, the
 * warehouses and item rows chosen for a count, the counts themselves, the Excel import, counted
 * serials, online invoices and stock balancing documents with their ledger rows and vouchers.
 * Helpers at the top write rows of other areas straight with SQL, or build a stocktaking and a
 * count model with fixed defaults, so each test sets only what it checks. Each test builds its own
 * rows with new Guids and Fresh and FreshYear values, in the order header, warehouse row, item
 * row, count, and reads them back through the DAL calls. Expected stock figures follow from the
 * ledger rows dated up to the stocktaking's day.
 */
using System.Data;
using System.Data.SqlClient;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    public class StocktakingTests
    {
        // Secondary units, users' warehouses, ledger rows and online invoices belong to other areas: bare rows of them.
        static Guid NewSecUnit(Guid gKala, string name) => NewRow("INSERT INTO tblSecondaryUnits (GSecUnitID, GKalaID, SecUnitName, SecUnitAmt, MainUnitAmt) VALUES (@G, @K, @Name, 1, 12)",
            "@K", gKala, "@Name", name);

        /// <summary>
        /// Writes a SanadKala row with an empty tracking number. gOper lets a test tie the row to a
        /// stocktaking, whose own rows the stock queries leave out.
        /// </summary>
        static void NewLedgerRow(Guid gInv, Guid gKala, int year, string date, int operKind, Guid gOper, decimal varede, decimal sadere, decimal price, string sefaresh = "") =>
            NewRow(@"INSERT INTO SanadKala (GSanadKalaID, GInvID, GKalaID, FinancialYear, OperDate, OperKind, GOperID, Varede, Sadere, TotalPrice, SefareshNo, RadyabiNo)
                VALUES (@G, @I, @K, @Y, @D, @O, @Op, @V, @S, @P, @Sf, '')", "@I", gInv, "@K", gKala, "@Y", year, "@D", date, "@O", operKind, "@Op", gOper,
                "@V", varede, "@S", sadere, "@P", price, "@Sf", sefaresh);

        static DataRow ReadRow(string sql, params object[] namesAndValues)
        {
            using var connection = new SqlConnection(ConnectionString);
            using var command = new SqlCommand(sql, connection);
            for (int i = 0; i < namesAndValues.Length; i += 2)
                command.Parameters.AddWithValue((string)namesAndValues[i], namesAndValues[i + 1]);
            var table = new DataTable();
            new SqlDataAdapter(command).Fill(table);
            return table.Rows.Cast<DataRow>().Single();
        }

        // 1402/05/10 in the Persian calendar
        static readonly DateTime Day = new DateTime(2023, 8, 1);

        /// <summary>
        /// Inserts a stocktaking dated Day with the next number, a Fresh number text, no type and
        /// counting type 3.
        /// </summary>
        static Guid NewStocktaking(int year, string desc = "") =>
            StoreWieldDAL.Insert(Guid.Empty, StoreWieldDAL.SelectNewCode(), year, Day, Fresh("N"), Guid.Empty, Guid.Empty, Guid.Empty, 3, false, desc);

        /// <summary>
        /// Builds a count whose first and third counts are marked and given as numbers while the
        /// second is left blank, with 2 in the secondary unit. The update test sets the id and the
        /// second count itself.
        /// </summary>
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
            // Numbers are six digits, zero-padded, one above the last: after 000041 comes 000042.
            Assert.Equal((long.Parse(firstNo) + 1).ToString().PadLeft(6, '0'), StoreWieldDAL.SelectNewCode());
            Guid gSecond = NewStocktaking(year, "second");
            // Choosing this warehouse ties the first stocktaking to it; the second stocktaking
            // gets no warehouse.
            Guid gDetailInv = StoreWieldDetailInvDAL.Insert(Guid.Empty, Guid.Empty, gFirst, gInv);
            Guid gKala = NewKala("counted item");
            Guid gDetailKala = StoreWieldDetailKalaDAL.Insert(Guid.Empty, gFirst, Guid.Empty, gDetailInv, gKala, gInv, Guid.Empty, "S1", "R1");
            // This count gives the sheet its figures: 4 first, 6 third, and the blank second count
            // read back as 0.
            StoreWieldCountingDAL.Insert(NewCount(gFirst, gDetailKala, gKala, gInv, 4, 6, 0));

            StoreWieldModel read = StoreWieldDAL.Select(gFirst);
            Assert.Equal((firstNo, year, Day, "N1", gType, (byte)2, "first"), (read.StoreWieldNo, read.FinancialYear, read.DateRegister, read.StoreWieldNumber, read.GStoreWieldTypeCode, read.CountingTypeCode, read.StoreWieldDesc));
            Assert.Equal(StoreWieldTypeDAL.Select(gType).StoreWieldTypeTitle, read.StoreWieldTypeTitle);
            Assert.NotEmpty(read.CountingTypeTitle);
            Assert.Equal(gFirst, StoreWieldDAL.SelectByGStoreWieldTypeCodeTop(gType));
            Assert.Null(StoreWieldDAL.SelectByGStoreWieldTypeCodeTop(Guid.NewGuid()));
            // The user linked to the warehouse sees both stocktakings, while any other user sees
            // only the second, which has no warehouse at all.
            Assert.Equal(new[] { gFirst, gSecond }, StoreWieldDAL.SelectAll(gUser, year).Select(s => s.GStoreWieldID));
            Assert.Equal(new[] { gSecond }, StoreWieldDAL.SelectAll(Guid.NewGuid(), year).Select(s => s.GStoreWieldID));
            // This matches the stocktaking's day, 1402/05/10, and warehouse; one day later gives
            // false.
            Assert.True(StoreWieldDAL.SelectByInvDate("1402/05/10", gInv));
            Assert.False(StoreWieldDAL.SelectByInvDate("1402/05/11", gInv));
            Assert.Equal(gFirst, StoreWieldDAL.SelectByDateInv("1402/05/10", gInv).GStoreWieldID);
            // The export gives one row per counted item row, with Persian-named columns holding
            // the warehouse name, item name, order and tracking numbers and the three counts.
            DataRow sheet = StoreWieldDAL.SelectAllByInvForExcel(gFirst).Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal((gDetailKala, "counted", "counted item", "S1", "R1", 4m, 0m, 6m), ((Guid)sheet["GSTOREWIELDDETAILKALAID"], (string)sheet["نام انبار"], (string)sheet["نام کالا"],
                (string)sheet["شماره سفارش"], (string)sheet["شماره ردیابی"], (decimal)sheet["شمارش اول"], (decimal)sheet["شمارش دوم"], (decimal)sheet["شمارش سوم"]));

            // Marking the first stocktaking as sent takes it off the transfer list, leaving the
            // unsent second.
            StoreWieldDAL.UpdateSentStatus(gFirst, 1);
            Assert.Equal(new[] { gSecond }, StoreWieldDAL.SelectAllForTransfer(year).Select(s => s.GStoreWieldID));
            // The update moves the date a day on, to 1402/05/11, and clears the type; the checks
            // below read both changes back.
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
            // The second type is stored without a company, and SelectAll returns it with
            // Guid.Empty.
            Guid gFirst = StoreWieldTypeDAL.Insert(first, company), gSecond = StoreWieldTypeDAL.Insert(second, Guid.Empty);

            Assert.Equal((first, company), (StoreWieldTypeDAL.Select(gFirst).StoreWieldTypeTitle, StoreWieldTypeDAL.Select(gFirst).GCompanyID));
            List<StoreWieldTypeModel> all = StoreWieldTypeDAL.SelectAll();
            Assert.Contains(all, t => t.GStoreWieldTypeCode == gFirst && t.StoreWieldTypeTitle == first);
            Assert.Contains(all, t => t.GStoreWieldTypeCode == gSecond && t.StoreWieldTypeTitle == second && t.GCompanyID == Guid.Empty);

            // Update takes the title, the id and the company, so renaming also sets the second
            // type's company.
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
            // Both warehouses are chosen for the same stocktaking under one company.
            Guid gDetailA = StoreWieldDetailInvDAL.Insert(Guid.Empty, company, gStoreWield, gInvA), gDetailB = StoreWieldDetailInvDAL.Insert(Guid.Empty, company, gStoreWield, gInvB);
            StoreWieldDetailInvModel inv = StoreWieldDetailInvDAL.Select(gDetailA);
            Assert.Equal((company, gStoreWield, gInvA, "A"), (inv.GCompanyID, inv.GStoreWieldID, inv.GInvID, inv.InvName));
            Assert.Equal(new[] { gDetailA, gDetailB }, StoreWieldDetailInvDAL.SelectByGStoreWieldID(gStoreWield).Select(i => i.GStoreWieldDetailInvID));
            Assert.Equal(new[] { gDetailB }, StoreWieldDetailInvDAL.SelectByGInvID(gInvB).Select(i => i.GStoreWieldDetailInvID));
            // The Top queries return a matching id, or null when nothing matches.
            Assert.Equal((gDetailA, (object)null), (StoreWieldDetailInvDAL.SelectByGInvIDTop(gInvA), StoreWieldDetailInvDAL.SelectByGInvIDTop(Guid.NewGuid())));
            Assert.NotNull(StoreWieldDetailInvDAL.SelectByGStoreWieldIDTop(gStoreWield));
            Assert.Null(StoreWieldDetailInvDAL.SelectByGStoreWieldIDTop(Guid.NewGuid()));

            // A null tracking number on insert reads back as an empty string, as the check below
            // shows.
            Guid gRowA = StoreWieldDetailKalaDAL.Insert(Guid.Empty, gStoreWield, company, gDetailA, gKala, gInvA, gUnit, "S1", null);
            Guid gRowA2 = StoreWieldDetailKalaDAL.Insert(Guid.Empty, gStoreWield, company, gDetailA, gOtherKala, gInvA, Guid.Empty, null, "R1");
            Guid gRowB = StoreWieldDetailKalaDAL.Insert(Guid.Empty, gStoreWield, company, gDetailB, gKala, gInvB, Guid.Empty, "", "");
            StoreWieldDetailKalaModel row = StoreWieldDetailKalaDAL.SelectByGStoreWieldDetailInvID(gDetailA).First();
            // The unit and barcode come from the item, and the unit name from the secondary unit
            // set on the row.
            Assert.Equal((gRowA, gKala, "item", "kg", "B1", gUnit, "box", "S1", ""), (row.GStoreWieldDetailKalaID, row.GKalaID, row.KalaName, row.vahed1, row.BarCode, row.GKalaSecUnitID, row.SecUnitName, row.SefareshNo, row.RadyabiNo));
            Assert.Equal(new[] { gRowA, gRowA2, gRowB }, StoreWieldDetailKalaDAL.SelectByGStoreWieldID(gStoreWield).Select(k => k.GStoreWieldDetailKalaID));
            Assert.Equal((gRowB, (object)null), (StoreWieldDetailKalaDAL.SelectByGInvIDTop(gInvB), StoreWieldDetailKalaDAL.SelectByGInvIDTop(Guid.NewGuid())));
            Assert.Equal((gRowA2, (object)null), (StoreWieldDetailKalaDAL.SelectByGKalaIDTop(gOtherKala), StoreWieldDetailKalaDAL.SelectByGKalaIDTop(Guid.NewGuid())));
            Assert.Equal((gRowB, (object)null), (StoreWieldDetailKalaDAL.SelectByGStoreWieldDetailInvIDTop(gDetailB), StoreWieldDetailKalaDAL.SelectByGStoreWieldDetailInvIDTop(Guid.NewGuid())));

            // Only the secondary unit is changed, here cleared to Guid.Empty.
            StoreWieldDetailKalaDAL.UpdateSecUnit(new StoreWieldDetailKalaModel { GStoreWieldDetailKalaID = gRowA, GKalaSecUnitID = Guid.Empty });
            Assert.Equal(Guid.Empty, StoreWieldDetailKalaDAL.SelectByGStoreWieldDetailInvID(gDetailA).First().GKalaSecUnitID);
            // The ids go in as one string of quoted ids. Deleting A2 leaves A.
            StoreWieldDetailKalaDAL.DeleteByStoreWieldKalaIDs("'" + gRowA2 + "'");
            Assert.Equal(new[] { gRowA }, StoreWieldDetailKalaDAL.SelectByGStoreWieldDetailInvID(gDetailA).Select(k => k.GStoreWieldDetailKalaID));
            // These two calls keep the listed warehouse row and its items and delete the
            // stocktaking's others. After them, row A and warehouse A remain, while warehouse B
            // and its row are gone.
            StoreWieldDetailKalaDAL.DeleteByStoreWieldInvIDs("'" + gDetailA + "'", gStoreWield);
            StoreWieldDetailInvDAL.DeleteByStoreWieldInvIDs("'" + gDetailA + "'", gStoreWield);
            Assert.Equal(new[] { gRowA }, StoreWieldDetailKalaDAL.SelectByGStoreWieldID(gStoreWield).Select(k => k.GStoreWieldDetailKalaID));
            Assert.Equal(new[] { gDetailA }, StoreWieldDetailInvDAL.SelectByGStoreWieldID(gStoreWield).Select(i => i.GStoreWieldDetailInvID));
            // Deleting by warehouse row empties the stocktaking's item rows, since only A's were
            // left.
            StoreWieldDetailKalaDAL.DeleteByGStoreWieldDetailInvID(gDetailA);
            Assert.Empty(StoreWieldDetailKalaDAL.SelectByGStoreWieldID(gStoreWield));
            // A row is added back so that deleting by stocktaking has something to remove.
            StoreWieldDetailKalaDAL.Insert(Guid.Empty, gStoreWield, company, gDetailA, gKala, gInvA, Guid.Empty, "", "");
            StoreWieldDetailKalaDAL.DeleteByGStoreWieldID(gStoreWield);
            StoreWieldDetailInvDAL.DeleteByGStoreWieldID(gStoreWield);
            Assert.Empty(StoreWieldDetailKalaDAL.SelectByGStoreWieldID(gStoreWield));
            Assert.Empty(StoreWieldDetailInvDAL.SelectByGStoreWieldID(gStoreWield));
        }
            [Fact]
        public void CountsAreStoredReadByItemRowWarehouseAndStocktakingUpdatedAndDeleted()
        {
            int year = FreshYear();
            Guid gStoreWield = NewStocktaking(year), gInv = NewInv("W"), gKalaA = NewKala("A"), gKalaB = NewKala("B");
            Guid gDetail = StoreWieldDetailInvDAL.Insert(Guid.Empty, Guid.Empty, gStoreWield, gInv);
            Guid gRowA = StoreWieldDetailKalaDAL.Insert(Guid.Empty, gStoreWield, Guid.Empty, gDetail, gKalaA, gInv, Guid.Empty, "S1", "");
            Guid gRowB = StoreWieldDetailKalaDAL.Insert(Guid.Empty, gStoreWield, Guid.Empty, gDetail, gKalaB, gInv, Guid.Empty, "", "");
            // Ten of item A go in under order S1 for 200 before the day, so the average price is
            // 200 / 10 = 20.
            NewLedgerRow(gInv, gKalaA, year, "1402/05/01", 133, Guid.NewGuid(), 10, 0, 200, "S1");
            // A is counted 8 against a stock of 10, giving disparity -2. B is counted 3 with
            // disparity 3.
            Guid gCountA = StoreWieldCountingDAL.Insert(NewCount(gStoreWield, gRowA, gKalaA, gInv, 7, 8, -2, "S1"));
            Guid gCountB = StoreWieldCountingDAL.Insert(NewCount(gStoreWield, gRowB, gKalaB, gInv, 3, 3, 3));

            // Both sides are ordered by id, so the comparison does not depend on the order rows
            // come back in.
            Assert.Equal(new[] { (gCountA, 7m, "", 8m, -2m, gKalaA, "S1"), (gCountB, 3m, "", 3m, 3m, gKalaB, "") }.OrderBy(c => c.Item1),
                StoreWieldCountingDAL.SelectByGStoreWieldID(gStoreWield).Select(c => (c.GStoreWieldCountingID, c.DecimalCounting1, c.Counting2, c.DecimalCounting3, c.AmountDisparity, c.GKalaID, c.SefareshNo)).OrderBy(c => c.Item1));
            Assert.Equal(new[] { (8m, "S1") }, StoreWieldCountingDAL.SelectByGStoreWieldDetailKalaID(gRowA).Select(c => (c.DecimalCounting3, c.SefareshNo)));
            Assert.Empty(StoreWieldCountingDAL.SelectByGStoreWieldDetailKalaID(gRowB));
            Assert.Equal((gCountA, (object)null), (StoreWieldCountingDAL.SelectByGKalaIDTop(gKalaA), StoreWieldCountingDAL.SelectByGKalaIDTop(Guid.NewGuid())));
            Assert.NotNull(StoreWieldCountingDAL.SelectByGInvIDTop(gInv));
            Assert.Null(StoreWieldCountingDAL.SelectByGInvIDTop(Guid.NewGuid()));
            // by warehouse: each item with the stock of the ledger on the day and the value of the disparity at the stock's average price (200 / 10), a shortage negative
            var byInv = StoreWieldCountingDAL.SelectByGStoreWieldDetailInvID(gDetail, gInv, gStoreWield, "1402/05/10", year).ToDictionary(c => c.GKalaID);
            // For A, the ledger stock is 10 and the disparity of -2 is valued at 20 each, giving
            // -40.
            Assert.Equal((10m, -2m, -40m, "W", true, "S1"), (byInv[gKalaA].Amount, byInv[gKalaA].AmountDisparity, byInv[gKalaA].TotalPrice, byInv[gKalaA].InvName, byInv[gKalaA].SerialForce, byInv[gKalaA].SefareshNo));
            // B has no ledger row, so its stock and value are 0 whatever was counted.
            Assert.Equal((0m, 3m, 0m), (byInv[gKalaB].Amount, byInv[gKalaB].DecimalCounting3, byInv[gKalaB].TotalPrice));

            // The update is found by GStoreWieldCountingID and changes the counts to 5, 6 and 4,
            // with disparity 1.
            StoreWieldCountingModel changed = NewCount(gStoreWield, gRowB, gKalaB, gInv, 5, 4, 1);
            changed.GStoreWieldCountingID = gCountB;
            changed.Counting2 = "x";
            changed.DecimalCounting2 = 6;
            StoreWieldCountingDAL.Update(changed);
            // Removing A's counts by its item row leaves only B's updated count.
            StoreWieldCountingDAL.DeleteByGStoreWieldDetailKalaID(gRowA);
            Assert.Equal(new[] { (gCountB, 5m, 6m, 4m, 1m) }, StoreWieldCountingDAL.SelectByGStoreWieldID(gStoreWield).Select(c => (c.GStoreWieldCountingID, c.DecimalCounting1, c.DecimalCounting2, c.DecimalCounting3, c.AmountDisparity)));
            StoreWieldCountingDAL.DeleteByGStoreWieldID(gStoreWield);
            Assert.Empty(StoreWieldCountingDAL.SelectByGStoreWieldID(gStoreWield));
        }

        [Fact]
        public void CountsAreImportedFromTheStocktakingsExcelSheet()
        {
            Guid gStoreWield = NewStocktaking(FreshYear()), gInv = NewInv("W"), gKalaA = NewKala("A"), gKalaB = NewKala("B");
            Guid gDetail = StoreWieldDetailInvDAL.Insert(Guid.Empty, Guid.Empty, gStoreWield, gInv);
            Guid gRowA = StoreWieldDetailKalaDAL.Insert(Guid.Empty, gStoreWield, Guid.Empty, gDetail, gKalaA, gInv, Guid.Empty, "", "");
            Guid gRowB = StoreWieldDetailKalaDAL.Insert(Guid.Empty, gStoreWield, Guid.Empty, gDetail, gKalaB, gInv, Guid.Empty, "S1", "");
            // Row A already has a count of 1; the import below replaces it instead of adding a
            // second.
            StoreWieldCountingDAL.Insert(NewCount(gStoreWield, gRowA, gKalaA, gInv, 1, 1, 0));

            // The application fills the counts into the sheet it exported and stages its rows.
            StoreWieldCountingDAL.EmptyStoreWieldCountingExcel();
            // Each exported row is staged with its keys, item code and order number. A gets counts
            // 5, 6 and 7, and B gets 2, 6 and 2.
            foreach (DataRow r in StoreWieldDAL.SelectAllByInvForExcel(gStoreWield).Tables[0].Rows)
                Scalar(@"INSERT INTO StoreWieldCountingExcel (GSTOREWIELDID, GSTOREWIELDDETAILKALAID, GINVID, GKALAID, [کد کالا], [شماره سفارش], [شمارش اول], [شمارش دوم], [شمارش سوم])
                    VALUES (@S, @D, @I, @K, @No, @Sf, @C1, @C2, @C3)", "@S", r["GSTOREWIELDID"], "@D", r["GSTOREWIELDDETAILKALAID"], "@I", r["GINVID"], "@K", r["GKALAID"],
                    "@No", r["کد کالا"], "@Sf", r["شماره سفارش"], "@C1", (Guid)r["GKALAID"] == gKalaA ? 5 : 2, "@C2", 6, "@C3", (Guid)r["GKALAID"] == gKalaA ? 7 : 2);
            // The import returns 2 for the two staged rows: A's existing count is overwritten and
            // B's is created.
            Assert.Equal(2, StoreWieldCountingDAL.FillDataFromStoreWieldCountingExcel());
            StoreWieldCountingDAL.EmptyStoreWieldCountingExcel();

            Assert.Equal(new[] { (gRowA, 5m, 6m, 7m, ""), (gRowB, 2m, 6m, 2m, "S1") }.OrderBy(c => c.Item1),
                StoreWieldCountingDAL.SelectByGStoreWieldID(gStoreWield).Select(c => (c.GStoreWieldDetailKalaID, c.DecimalCounting1, c.DecimalCounting2, c.DecimalCounting3, c.SefareshNo)).OrderBy(c => c.Item1));
            // Emptying removes every staged row.
            Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM StoreWieldCountingExcel")));
        }

        [Fact]
        public void StockDocumentsOfAStocktakingGiveEachItemsCountAgainstTheLedgerStock()
        {
            int year = FreshYear();
            Guid gStoreWield = NewStocktaking(year), gInv = NewInv("W"), gKalaA = NewKala("A"), gKalaB = NewKala("B"), gUnit = NewSecUnit(gKalaA, "box");
            Guid gDetail = StoreWieldDetailInvDAL.Insert(Guid.Empty, Guid.Empty, gStoreWield, gInv);
            // Item A has two rows, one without an order number and with a box unit, one for order
            // S8. B has a row but no stock.
            Guid gRowA = StoreWieldDetailKalaDAL.Insert(Guid.Empty, gStoreWield, Guid.Empty, gDetail, gKalaA, gInv, gUnit, "", "");
            Guid gRowA8 = StoreWieldDetailKalaDAL.Insert(Guid.Empty, gStoreWield, Guid.Empty, gDetail, gKalaA, gInv, Guid.Empty, "S8", "");
            Guid gRowB = StoreWieldDetailKalaDAL.Insert(Guid.Empty, gStoreWield, Guid.Empty, gDetail, gKalaB, gInv, Guid.Empty, "", "");
            StoreWieldCountingDAL.Insert(NewCount(gStoreWield, gRowA, gKalaA, gInv, 6, 6, -2));
            StoreWieldCountingDAL.Insert(NewCount(gStoreWield, gRowA8, gKalaA, gInv, 2, 2, 0, "S8"));
            StoreWieldCountingDAL.Insert(NewCount(gStoreWield, gRowB, gKalaB, gInv, 1, 1, 1));
            // A: 10 in, 3 out, 1 from another stocktaking by the day; not counted: later rows, this stocktaking's own, other warehouses and years
            NewLedgerRow(gInv, gKalaA, year, "1402/05/01", 133, Guid.NewGuid(), 10, 0, 100);
            NewLedgerRow(gInv, gKalaA, year, "1402/05/05", 134, Guid.NewGuid(), 0, 3, 30);
            NewLedgerRow(gInv, gKalaA, year, "1402/05/02", 139, Guid.NewGuid(), 1, 0, 10);
            NewLedgerRow(gInv, gKalaA, year, "1402/05/20", 133, Guid.NewGuid(), 100, 0, 1000);
            NewLedgerRow(gInv, gKalaA, year, "1402/05/10", 139, gStoreWield, 50, 0, 500);
            NewLedgerRow(NewInv("other"), gKalaA, year, "1402/05/01", 133, Guid.NewGuid(), 5, 0, 50);
            NewLedgerRow(gInv, gKalaA, year + 1, "1402/05/01", 133, Guid.NewGuid(), 5, 0, 50);
            // A by order number: S8 (counted) 2, S7 (not counted) 4
            NewLedgerRow(gInv, gKalaA, year, "1402/05/03", 133, Guid.NewGuid(), 2, 0, 20, "S8");
            NewLedgerRow(gInv, gKalaA, year, "1402/05/03", 133, Guid.NewGuid(), 4, 0, 40, "S7");

            // Stock per row is read as of 1402/05/10. A's plain row has 10 - 3 + 1 = 8, because
            // the S7 and S8 stock is not added to it.
            var rows = StoreWieldCountingDAL.SelectForSanadKala(gDetail, gStoreWield, "1402/05/10", year).ToDictionary(c => c.GStoreWieldDetailKalaID);
            Assert.Equal(3, rows.Count);
            // Box and 12 come from the secondary unit on row A, and the count of 6 against 8 gives
            // the -2.
            Assert.Equal((8m, 6m, -2m, "box", 12m, "W", ""), (rows[gRowA].Amount, rows[gRowA].DecimalCounting3, rows[gRowA].AmountDisparity, rows[gRowA].SecUnitName, rows[gRowA].MainUnitAmt, rows[gRowA].InvName, rows[gRowA].SefareshNo));
            Assert.Equal((2m, 2m, "S8"), (rows[gRowA8].Amount, rows[gRowA8].DecimalCounting3, rows[gRowA8].SefareshNo));
            // B has no ledger rows, so its stock is 0 against a count of 1.
            Assert.Equal((0m, 1m, gKalaB), (rows[gRowB].Amount, rows[gRowB].DecimalCounting3, rows[gRowB].GKalaID));

            // stock under an order number the stocktaking did not count: all of it is short
            Assert.Equal(new[] { (gKalaA, gInv, "S7", 4m) },
                StoreWieldCountingDAL.SelectForSanadKala_Sefaresh_Radyabi(gStoreWield, "1402/05/10", year).Select(c => (c.GKalaID, c.GInvID, c.SefareshNo, c.Amount)));
        }

        [Fact]
        public void SerialsCountedAreStoredListedAndDeleted()
        {
            // The item row ids are just new Guids: serials are stored without such rows existing.
            Guid gStoreWield = NewStocktaking(FreshYear()), gRowA = Guid.NewGuid(), gRowB = Guid.NewGuid();
            string serialA = Fresh("SN"), serialB = Fresh("SN");
            // GStoreWieldSerialID is not set on insert; the read below checks that it has been
            // assigned.
            StoreWieldSerialDAL.Insert(new StoreWieldSerialModel { GStoreWieldID = gStoreWield, GStoreWieldDetailKalaID = gRowA, SerialNo = serialA, Quantity = 1 });
            StoreWieldSerialDAL.Insert(new StoreWieldSerialModel { GStoreWieldID = gStoreWield, GStoreWieldDetailKalaID = gRowB, SerialNo = serialB, Quantity = 2 });

            StoreWieldSerialModel read = StoreWieldSerialDAL.SelectByGStoreWieldDetailKalaID(gRowA).Single();
            Assert.Equal((gStoreWield, serialA, 1m), (read.GStoreWieldID, read.SerialNo, read.Quantity));
            Assert.NotEqual(Guid.Empty, read.GStoreWieldSerialID);
            // Sorted by StoreWieldSerialID, the two serials are expected in insert order.
            Assert.Equal(new[] { (gRowA, serialA), (gRowB, serialB) }, StoreWieldSerialDAL.SelectByGStoreWieldID(gStoreWield).OrderBy(s => s.StoreWieldSerialID).Select(s => (s.GStoreWieldDetailKalaID, s.SerialNo)));
            Assert.Contains(StoreWieldSerialDAL.SelectAll(), s => s.SerialNo == serialB && s.Quantity == 2);

            // Deleting by item row leaves B's serial, and deleting by stocktaking then leaves
            // none.
            StoreWieldSerialDAL.DeleteByGStoreWieldDetailKalaID(gRowA);
            Assert.Equal(new[] { serialB }, StoreWieldSerialDAL.SelectByGStoreWieldID(gStoreWield).Select(s => s.SerialNo));
            StoreWieldSerialDAL.DeleteByGStoreWieldID(gStoreWield);
            Assert.Empty(StoreWieldSerialDAL.SelectByGStoreWieldID(gStoreWield));
        }

        [Fact]
        public void OnlineInvoicesDuringAStocktakingAreListedByWarehouseAndDay()
        {
            Guid gInv = NewInv("shop"), gKalaA = NewKala("A"), gKalaB = NewKala("B");
            // Two invoices fall on Day, five hours apart, and one falls a day later. Day is
            // 1402/05/10, so the later one is 1402/05/11.
            foreach (var (gKala, date, count) in new[] { (gKalaA, Day, 3), (gKalaB, Day.AddHours(5), 1), (gKalaA, Day.AddDays(1), 2) })
                NewRow("INSERT INTO StoreWieldOnlineFactor (GStoreWieldOnlineFactorID, GInvID, GKalaID, [Date], SefareshNo, RadyabiNo, [Count]) VALUES (@G, @I, @K, @D, N'S1', N'R1', @C)",
                    "@I", gInv, "@K", gKala, "@D", date, "@C", count);

            // There is one entry per warehouse and Persian date, with the later day listed first;
            // Day and Day plus five hours share 1402/05/10.
            Assert.Equal(new[] { "1402/05/11", "1402/05/10" }, StoreWieldOnlineFactorDAL.SelectDistinct().Where(f => f.GInvID == gInv).Select(f => f.ShamsiDate));
            Assert.Equal("shop", StoreWieldOnlineFactorDAL.SelectDistinct().First(f => f.GInvID == gInv).InvName);
            // Sorting by count puts B's 1 before A's 3. The Vahed, Barcode and FaniNo values come
            // from the items NewKala made.
            var day = StoreWieldOnlineFactorDAL.SelectAllByInvDate(gInv, "1402/05/10").OrderBy(f => f.Count).ToList();
            Assert.Equal(new[] { ("B", 1, "kg", "B1", "F1", "S1", "R1"), ("A", 3, "kg", "B1", "F1", "S1", "R1") },
                day.Select(f => (f.KalaName, f.Count, f.Vahed, f.Barcode, f.FaniNo, f.SefareshNo, f.RadyabiNo)));
            Assert.Equal(("shop", "1402/05/10"), (day[0].InvName, day[0].ShamsiDate));
        }
            [Fact]
        public void StockBalancingTypesAreStoredReadListedUpdatedAndDeleted()
        {
            string first = Fresh("T"), second = Fresh("T");
            Guid company = Guid.NewGuid();
            Guid gFirst = StockInventoryBalancingTypeDAL.Insert(first, company), gSecond = StockInventoryBalancingTypeDAL.Insert(second, Guid.Empty);

            StockInventoryBalancingTypeModel read = StockInventoryBalancingTypeDAL.Select(gFirst);
            Assert.Equal((first, company), (read.StockInventoryBalancingTypeTitle, read.GCompanyID));
            // Codes go up by one per insert, so the second type's code is the first's plus 1.
            Assert.Equal(read.StockInventoryBalancingTypeCode + 1, StockInventoryBalancingTypeDAL.Select(gSecond).StockInventoryBalancingTypeCode);
            Assert.Contains(StockInventoryBalancingTypeDAL.SelectAll(), t => t.GStockInventoryBalancingTypeCode == gSecond && t.StockInventoryBalancingTypeTitle == second);

            StockInventoryBalancingTypeDAL.Update("renamed", gSecond, company);
            StockInventoryBalancingTypeDAL.Delete(gFirst);
            Assert.Null(StockInventoryBalancingTypeDAL.Select(gFirst));
            Assert.Equal(("renamed", company), (StockInventoryBalancingTypeDAL.Select(gSecond).StockInventoryBalancingTypeTitle, StockInventoryBalancingTypeDAL.Select(gSecond).GCompanyID));
        }

        [Fact]
        public void StockBalancingsAreStoredReadListedCheckedUpdatedDeletedAndNumbered()
        {
            Guid gInv = NewInv("W"), gKala = NewKala("A"), gUnit = NewSecUnit(gKala, "box"), gUser = Guid.NewGuid();
            Scalar("INSERT INTO InvUser (GInvID, GuCode) VALUES (@I, @U)", "@I", gInv, "@U", gUser);
            // The accounts and the detail group are written straight to their tables, and their
            // codes and names come back on the balancing document.
            Guid gDebit = NewRow("INSERT INTO tblCoding (GAccID, AccCode, AccName) VALUES (@G, N'D1', N'stock')");
            Guid gCredit = NewRow("INSERT INTO tblCoding (GAccID, AccCode, AccName) VALUES (@G, N'C1', N'differences')");
            Guid gTafzil = NewRow("INSERT INTO tblSubDetailGroup (GSubDetailID, SubDetailCode, SubDetailName) VALUES (@G, N'T1', N'store')");
            string firstNo = StockInventoryBalancingDAL.SelectNewCode();
            // 1404/01/10 and 1404/01/11
            DateTime day = new DateTime(2025, 3, 30);
            // This document has type 1, amount 2, price 40, a secondary unit and the serial flag
            // set. The next one has type 2 and price 0.
            Guid gShort = StockInventoryBalancingDAL.Insert(Guid.Empty, firstNo, day, 2, 40, "short", "R1", "S1", Guid.Empty, Guid.Empty, gInv, gKala, Guid.Empty, Guid.Empty,
                1, gDebit, gTafzil, Guid.Empty, Guid.Empty, gCredit, Guid.Empty, Guid.Empty, Guid.Empty, gUnit, 1, true, "clerk");
            // Balancing documents are numbered like stocktakings: six digits, one above the last.
            Assert.Equal((long.Parse(firstNo) + 1).ToString().PadLeft(6, '0'), StockInventoryBalancingDAL.SelectNewCode());
            Guid gOver = StockInventoryBalancingDAL.Insert(Guid.Empty, StockInventoryBalancingDAL.SelectNewCode(), day.AddDays(1), 3, 0, "over", "", "", Guid.Empty, Guid.Empty, gInv, gKala,
                Guid.Empty, Guid.Empty, 2, gCredit, Guid.Empty, Guid.Empty, Guid.Empty, gDebit, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, 0, false, "clerk");

            StockInventoryBalancingModel read = StockInventoryBalancingDAL.Select(gShort);
            Assert.Equal((firstNo, day, 2m, 40m, "short", "R1", "S1", gInv, "W", gKala, "A", "kg", (byte)1, true), (read.StockInventoryBalancingNo, read.DateRegister, read.Amount, read.Price,
                read.Description, read.RadyabiNo, read.SefareshNo, read.GInvID, read.InvName, read.GKalaID, read.KalaName, read.Vahed1, read.InventoryBalancingTypeCode, read.IsFromInd));
            Assert.Equal((gDebit, "D1", "stock", gTafzil, "T1", gCredit, "C1", "differences", gUnit, "box", 1m, true, "clerk"), (read.GDebitMoinId, read.DebitAccCode, read.DebitAccName,
                read.GDebitTafzilId, read.DebitSubDetailCode, read.GCreditMoinId, read.CreditAccCode, read.CreditAccName, read.GKalaSecUnitID, read.SecUnitName, read.SecUnitQuantity, read.SerialForce, read.CreatedName));
            // SelectAll filters by the user's warehouses and a day range that includes both ends,
            // listing the later day first.
            Assert.Equal(new[] { gOver, gShort }, StockInventoryBalancingDAL.SelectAll(gUser, "1404/01/10", "1404/01/11").Select(b => b.GStockInventoryBalancingID));
            Assert.Equal(new[] { gShort }, StockInventoryBalancingDAL.SelectAll(gUser, "1404/01/01", "1404/01/10").Select(b => b.GStockInventoryBalancingID));
            Assert.Empty(StockInventoryBalancingDAL.SelectAll(Guid.NewGuid(), "1404/01/10", "1404/01/11"));
            Assert.Equal((gShort, (object)null), (StockInventoryBalancingDAL.SelectByGInvIDTop(gInv), StockInventoryBalancingDAL.SelectByGInvIDTop(Guid.NewGuid())));
            Assert.NotNull(StockInventoryBalancingDAL.SelectByGKalaIDTop(gKala));
            Assert.Null(StockInventoryBalancingDAL.SelectByGKalaIDTop(Guid.NewGuid()));
            // The result is true for the day whose document has price 0 (1404/01/11) and false for
            // the day whose only document has price 40.
            Assert.True(StockInventoryBalancingDAL.HaveZiroPrice("1404/01/11", "1404/01/11"));
            Assert.False(StockInventoryBalancingDAL.HaveZiroPrice("1404/01/10", "1404/01/10"));

            // Passing Guid.Empty for the debit detail and the secondary unit clears them. The
            // amount goes to 4, the price to 80 and the creator to boss.
            StockInventoryBalancingDAL.Update(read.StockInventoryBalancingNo, day, 4, 80, "shorter", "R1", "S1", Guid.Empty, gShort, gInv, gKala, Guid.Empty, Guid.Empty, 1,
                gDebit, Guid.Empty, Guid.Empty, Guid.Empty, gCredit, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, 0, "boss");
            StockInventoryBalancingDAL.Delete(gOver);
            Assert.Null(StockInventoryBalancingDAL.Select(gOver));
            read = StockInventoryBalancingDAL.Select(gShort);
            Assert.Equal((4m, 80m, "shorter", Guid.Empty, "", "boss"), (read.Amount, read.Price, read.Description, read.GDebitTafzilId, read.SecUnitName, read.CreatedName));

            // its ledger row (the shortage goes out at its unit price, with its serial) and its voucher (stock account debited,
            // differences credited), each written anew when the document is saved again
            Scalar("INSERT INTO TUA_User (GuCode, uName) VALUES (@U, N'approver')", "@U", gUser);
            int year = FreshYear();
            // The ledger row is expected on this Persian date, in financial year 1404, with one
            // outgoing serial.
            read.ShamsiDateRegister = "1404/01/10";
            read.LstSerials = new List<KalaSerialModel> { new KalaSerialModel { SerialNo = Fresh("SN"), Sadere = 1, GInvID = gInv, FinancialYear = 1404 } };
            // After calls with 1 and then 2, ReadRow's Single below shows that only one ledger row
            // exists for the document. The id from the second call is kept on the model.
            StockInventoryBalancingDAL.UpdateSanadKalaRecord(read, 1);
            read.GSanadKalaID = StockInventoryBalancingDAL.UpdateSanadKalaRecord(read, 2);
            DataRow ledger = ReadRow("SELECT Sadere, Varede, UnitPrice, TotalPrice, OperDate, FinancialYear, GSanadKalaID FROM SanadKala WHERE GOperID = @O AND OperKind = 136", "@O", gShort);
            // The unit price is derived as 80 / 4 = 20, and the amount goes out as Sadere.
            Assert.Equal((4m, 0m, 20m, 80m, "1404/01/10", 1404, read.GSanadKalaID), ((decimal)ledger["Sadere"], (decimal)ledger["Varede"], (decimal)ledger["UnitPrice"],
                (decimal)ledger["TotalPrice"], (string)ledger["OperDate"], (int)ledger["FinancialYear"], (Guid)ledger["GSanadKalaID"]));
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Serial WHERE GOperID = @O AND OperKind = 136 AND Sadere = 1", "@O", gShort)));
            // The first call creates the voucher and sets GSanadID on the model. The second call,
            // after the price changes to 90, keeps the same voucher id.
            StockInventoryBalancingDAL.UpdateSanadRecord(read, gUser, year);
            (Guid gSanad, Guid gSanadKala) = (read.GSanadID, read.GSanadKalaID);
            read.Price = 90;
            StockInventoryBalancingDAL.UpdateSanadRecord(read, gUser, year);
            Assert.Equal(gSanad, read.GSanadID);
            read = StockInventoryBalancingDAL.Select(gShort);
            Assert.Equal((gSanad, gSanadKala, "1", "approver"), (read.GSanadID, read.GSanadKalaID, read.SanadNo, read.SanadOkName));
            // STRING_AGG orders the lines by Credit, so the stock account's 90 debit comes before
            // the differences account's 90 credit.
            Assert.Equal("90.00/0.00|0.00/90.00", Scalar(@"SELECT STRING_AGG(CAST(Debit AS nvarchar(20)) + '/' + CAST(Credit AS nvarchar(20)), '|') WITHIN GROUP (ORDER BY Credit)
                FROM tblSanadrad WHERE GSanadID = @S AND GAccID IN (@D, @C)", "@S", gSanad, "@D", gDebit, "@C", gCredit));
        }
    }
}
