/*
 * Checks the transfer data layer against a live database: transfers, their items, transfer
 * requests and their items, services, the item report, voucher links and table exchange between
 * two databases. Each test builds its own rows with the shared Db helpers (Fresh, FreshYear,
 * NewInv, NewKala, NewRow, Row, Scalar), calls the DAL methods and compares what reads back. Most
 * tests take a fresh financial year, so listings and next numbers by year see only that test's
 * transfers. Status is built lazily once and shared by the tests that need a status title. Two
 * tests set the static Config.sqlconstr, and SystemTransferTests moves it between two databases
 * mid-test, so its order of calls matters.
 */
using System.Data;
using Inventory.Data;
using Inventory.Entity;
using JalnovoAccModel;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    /// <summary>
    /// Every test here except the services one takes its own FreshYear, so its numbering and month
    /// and year listings are not disturbed by other tests' transfers.
    /// </summary>
    public class TransferTests
    {
        /// <summary>
        /// Builds a transfer in month 01 of the given year: day "05" gives "{year}/01/05". AtfNo is
        /// "A" plus the number and Description is "moved " plus the number, and later assertions
        /// compare against both. The status defaults to 1 and OkDate starts empty.
        /// </summary>
        static TransferModel NewTransferModel(int year, string no, string day, Guid from, Guid to, byte status = 1) => new TransferModel
        {
            TransferNo = no, TransferDate = $"{year}/01/{day}", Description = "moved " + no, RegDate = "r", CreatedDate = "c", LastUpdatedDate = "l",
            OkDate = "", FinalStatusCode = status, FinancialYear = year, AtfNo = "A" + no, GFromInvID = from, GToInvID = to
        };

        /// <summary>
        /// Inserts an item and returns the id that TransferItemsDAL.Insert hands back. KalaMojodi
        /// is fixed at 50 and the description is "item " plus the quantity (quantity 4 gives "item
        /// 4"), and the item tests check both. The default tracking number "R1" is what the report
        /// test filters and groups on, with "R2" as the contrast.
        /// </summary>
        static Guid NewItem(Guid gTransfer, Guid gKala, decimal quantity, decimal price, string radyabi = "R1") => TransferItemsDAL.Insert(new TransferItemsModel
        {
            GTransferID = gTransfer, GKalaID = gKala, Quantityv1 = quantity, UnitPrice = price, QualityCode = 1, RadyabiNo = radyabi, SefareshNo = "S1",
            TransferItemsDesc = "item " + quantity, KalaMojodi = 50, SecUnitQuantity = 0, ProductionOrderNo = "P1", BasisTransferCode = "B"
        });

        // A sale request (sales) of a customer, that a transfer or request row is made for.
        static Guid NewSaleRequest(string no, string customer) => NewRow("INSERT INTO SaleRequestMaster (GSaleRequestMasterID, SaleRequestNo, GCustomerID) VALUES (@G, @No, @C)",
            "@No", no, "@C", NewRow("INSERT INTO tblCustomer (GCustomerID, CustName) VALUES (@G, @Name)", "@Name", customer));

        // A final status of the transfers (another area's list), stored once under a code no other row uses.
        static readonly Lazy<(byte Code, string Title)> Status = new(() =>
        {
            // Takes a code from 1 to 255 that FinalStatus does not yet hold, shuffled by sorting
            // on new Guids. First throws if all 255 codes are already taken.
            byte code = Enumerable.Range(1, 255).Select(c => (byte)c).Except(FinalStatusDAL.SelectAll().Select(f => f.Code)).OrderBy(c => Guid.NewGuid()).First();
            string title = Fresh("S");
            // Stores the title under that code, so a transfer given this code must read back this
            // title through its status join (FinalStatusName, Title). Lazy runs this at most once
            // per test run.
            Scalar("INSERT INTO FinalStatus (Code, Title) VALUES (@Code, @Title)", "@Code", code, "@Title", title);
            return (code, title);
        });

        [Fact]
        public void TransfersAreNumberedStoredCheckedListedApprovedDeliveredAndDeleted()
        {
            // With a fresh year, GetNextNo starts at "000001" because no transfer of that year
            // exists yet.
            int year = FreshYear();
            string fromName = Fresh("From"), toName = Fresh("To"), creator = Fresh("U");
            (byte code, string status) = Status.Value;
            // okBy comes from the Row helper as a user whose name the print row later has to show
            // as "approver"; user is inserted by hand on the next line.
            Guid from = NewInv(fromName), to = NewInv(toName), request = Guid.NewGuid(), user = Guid.NewGuid(), okBy = Row("TUA_User", "GuCode", "uName", "approver");
            Scalar("INSERT INTO TUA_User (GuCode, uName) VALUES (@G, @Name)", "@G", user, "@Name", creator);
            // Links the user to the 'to' inventory only. SelectAllByFinancialYear later still
            // returns g3, whose source is that inventory, so the user filter matches either end of
            // a transfer.
            Scalar("INSERT INTO InvUser (GInvID, GuCode) VALUES (@Inv, @User)", "@Inv", to, "@User", user);
            // Both Top lookups must return null while no transfer uses these inventories.
            Assert.Equal("000001", TransferDAL.GetNextNo(year));
            Assert.Null(TransferDAL.SelectByGFromInvIDTop(from));
            Assert.Null(TransferDAL.SelectByGToInvIDTop(to));

            TransferModel first = NewTransferModel(year, "000001", "05", from, to, code);
            first.GCreatedBy = user;
            first.GTransferRequestID = request;
            first.GSaleRequestID = NewSaleRequest("SR1", "Reza");
            // Insert creates the id. The creator, request id and sale request set above must come
            // back through Select's joins.
            Guid g1 = TransferDAL.Insert(first);
            TransferModel second = NewTransferModel(year, "000002", "20", from, to, code);
            second.GTransferID = Guid.NewGuid();
            // InsertWithId keeps the caller's GTransferID, which the assertion two lines down
            // checks.
            Guid g2 = TransferDAL.InsertWithId(second);
            // g3 goes the other way (to → from) and takes number 000007, which leaves a gap after
            // 000002.
            Guid g3 = TransferDAL.Insert(NewTransferModel(year, "000007", "25", to, from, code));
            Assert.Equal(second.GTransferID, g2);
            // Two items on g1, 3×10 + 2×5 = 40, which SelectAllByMonth must report as g1's
            // SumQFPrice.
            NewItem(g1, NewKala(Fresh("K")), 3, 10);
            NewItem(g1, NewKala(Fresh("K")), 2, 5);

            TransferModel read = TransferDAL.Select(g1);
            Assert.Equal(("000001", $"{year}/01/05", "moved 000001", "A000001", year), (read.TransferNo, read.TransferDate, read.Description, read.AtfNo, read.FinancialYear));
            // Select must fill in both inventory names, the status title, the creator's user name
            // and the request id.
            Assert.Equal((from, to, fromName, toName, status, creator, request), (read.GFromInvID, read.GToInvID, read.FromInvName, read.ToInvName, read.FinalStatusName, read.CreateByName, read.GTransferRequestID));
            Assert.Equal(("SR1", "Reza"), (read.SaleRequestNo, read.SaleRequestCustName));
            // Three transfers exist but the next number is 000008, so it is one past the highest
            // number in the year, not a count.
            Assert.Equal("000008", TransferDAL.GetNextNo(year));
            // Two transfers leave 'from', and either may be the Top one, so only membership is
            // checked. Only g3 arrives at 'from'.
            Assert.Contains((Guid)TransferDAL.SelectByGFromInvIDTop(from), new[] { g1, g2 });
            Assert.Equal(g3, TransferDAL.SelectByGToInvIDTop(from));
            Assert.Contains(TransferDAL.SelectAll(), t => t.GTransferID == g2 && t.TransferNo == "000002" && t.ToInvName == toName);
            List<TransferModel> month = TransferDAL.SelectAllByMonth(year, 1);
            // The month listing is ordered by date (days 05, 20, 25). g2 has no items, so its
            // SumQFPrice is 0, not null.
            Assert.Equal(new[] { g1, g2, g3 }, month.Select(t => t.GTransferID));
            Assert.Equal((40m, 0m, fromName), (month[0].SumQFPrice, month[1].SumQFPrice, month[0].FromInvName));
            // No transfer falls in month 2, so the list is empty rather than null.
            Assert.Empty(TransferDAL.SelectAllByMonth(year, 2));
            // The year listing is in reverse order, newest first. An unknown user sees nothing,
            // because the filter goes through InvUser.
            Assert.Equal(new[] { g3, g2, g1 }, TransferDAL.SelectAllByFinancialYear(year, user).Select(t => t.GTransferID));
            Assert.Empty(TransferDAL.SelectAllByFinancialYear(year, Guid.NewGuid()));
            // The check returns a bool: true while any transfer carries the request id.
            Assert.True(TransferDAL.SelectByGTransferRequestID(request));
            Assert.False(TransferDAL.SelectByGTransferRequestID(Guid.NewGuid()));

            read.Description = "changed";
            read.GLastUpDatedBy = Row("TUA_User", "GuCode", "uName", "editor");
            read.TransferDate = $"{year}/01/06";
            // Update writes the description, the last editor and the date. Approval and delivery
            // have separate calls below, and the re-read at the end shows all three writes kept.
            TransferDAL.Update(read);
            // UpdateForOK sets the approver, the OK date and the status code by transfer id.
            TransferDAL.UpdateForOK(g1, okBy, "1400/02/02", code);
            read.TahvilDate = "1400/02/03"; read.TahvilDesc = "at the door"; read.TahvilGirande = "Ali"; read.TahvilTime = "10:30";
            // UpdateTahvil writes only the four delivery fields from the model.
            TransferDAL.UpdateTahvil(read);
            // A TakmilDetail row keyed by the transfer id supplies the first extra column of the
            // print row.
            Scalar("INSERT INTO TakmilDetail (GOperID, C0001) VALUES (@G, N'extra')", "@G", g1);
            TransferModel updated = TransferDAL.Select(g1);
            Assert.Equal(("changed", $"{year}/01/06", okBy, "1400/02/02"), (updated.Description, updated.TransferDate, updated.GOkBy, updated.OkDate));
            Assert.Equal(("1400/02/03", "at the door", "Ali", "10:30"), (updated.TahvilDate, updated.TahvilDesc, updated.TahvilGirande, updated.TahvilTime));
            // SelectForPrint must return exactly one row per transfer, with localized column
            // headers. The assertion below reads the number, both inventory names, creator,
            // approver, last editor, the first extra field and the receiver.
            DataRow print = TransferDAL.SelectForPrint(g1).Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "000001", fromName, toName, creator, "approver", "editor", "extra", "Ali" },
                new[] { print["کد انتقال"], print["از نام انبار"], print["به نام انبار"], print["ایجاد کننده"], print["تائید کننده"], print["آخرین ویرایش کننده"], print["تکمیلی 1"], print["تحویل گیرنده"] });

            // Deleting a transfer removes its voucher and its rows in the stock ledger.
            Guid sanad = Guid.NewGuid();
            // A voucher and a stock-ledger row whose GOperID is g2 with OperKind 4. Passing the
            // same 4 to Delete, with GSanadID set on the model, must remove both along with the
            // transfer.
            Scalar("INSERT INTO tblSanad (GSanadID, SanadNo) VALUES (@G, 1)", "@G", sanad);
            Scalar("INSERT INTO SanadKala (GKalaID, GInvID, OperKind, GOperID, FinancialYear, Varede) VALUES (@G, @G, 4, @Oper, 1, 1)", "@G", Guid.NewGuid(), "@Oper", g2);
            second.GSanadID = sanad;
            TransferDAL.Delete(second, 4);
            Assert.Null(TransferDAL.Select(g2));
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM SanadKala WHERE GOperID = @G", "@G", g2));
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM tblSanad WHERE GSanadID = @G", "@G", sanad));
            // The Guid overload deletes by id alone, with no voucher or kind.
            TransferDAL.Delete(g3);
            Assert.Null(TransferDAL.Select(g3));
            // Deleting by request id must also remove g1's items, which the last assertion checks.
            TransferDAL.DeleteByGTransferRequestID(request);
            Assert.Null(TransferDAL.Select(g1));
            Assert.Empty(TransferItemsDAL.SelectByGTransferID(g1));
        }

        [Fact]
        public void TransferItemsAreStoredListedPricedPrintedCheckedImportedAndDeleted()
        {
            int year = FreshYear();
            // A group with a fresh code. Only kala1 is placed in it, so kala2's print row has
            // DBNull for the group.
            Guid group = NewRow("INSERT INTO KalaGroup (GGroupID, GroupCode, GroupName) VALUES (@G, @Code, N'Tools')", "@Code", FreshGroupCode());
            string name1 = Fresh("K"), name2 = Fresh("K");
            Guid kala1 = NewKala(name1, group), kala2 = NewKala(name2), master = Guid.NewGuid(), detail = Guid.NewGuid();
            Guid gTransfer = TransferDAL.Insert(NewTransferModel(year, "000001", "10", NewInv(Fresh("I")), NewInv(Fresh("I"))));
            // No item uses kala1 yet, so the Top lookup is null.
            Assert.Null(TransferItemsDAL.SelectByGKalaIDTop(kala1));
            Guid item1 = NewItem(gTransfer, kala1, 4, 7);
            // Built without a description, and it must read back as "" rather than null. It points
            // at a request detail row that is inserted after the item.
            TransferItemsModel second = new TransferItemsModel { GTransferID = gTransfer, GKalaID = kala2, Quantityv1 = 9, UnitPrice = 2, RadyabiNo = "R2", GRequestKalaDetailID = detail, RequestKalaRemain = 1 };
            Guid item2 = TransferItemsDAL.Insert(second);
            // Ties the detail to master, so SelectByGRequestKalaMasterID(master) becomes true
            // through the item's GRequestKalaDetailID.
            Scalar("INSERT INTO RequestKalaDetail (GRequestKalaDetailID, GRequestKalaMasterID) VALUES (@D, @M)", "@D", detail, "@M", master);
            Guid main = NewRow("INSERT INTO StatementPriceMain (GStatementPriceMainID, StartDate) VALUES (@G, @Date)", "@Date", $"{year}/01/01");
            // A price list starting on day 01 of the year prices kala1 at 11 for quantities 1 to
            // 5. Item1's quantity 4 falls in that band.
            Scalar("INSERT INTO StatementPrice (GStatementPriceMainID, GKalaID, Price, FromQuantity, ToQuantity) VALUES (@M, @K, 11, 1, 5)", "@M", main, "@K", kala1);

            List<TransferItemsModel> items = TransferItemsDAL.SelectByGTransferID(gTransfer);
            // TransferItemID numbers the items 1 and 2 in insertion order within the transfer.
            Assert.Equal(new[] { (item1, 1, name1, 4m, 7m, "R1", "item 4"), (item2, 2, name2, 9m, 2m, "R2", "") },
                items.Select(i => (i.GTransferItemID, i.TransferItemID, i.KalaName, i.Quantityv1, i.UnitPrice, i.RadyabiNo, i.TransferItemsDesc)));
            Assert.Equal(("kg", 50m, "P1", detail), (items[0].vahed1, items[0].KalaMojodi, items[0].ProductionOrderNo, items[1].GRequestKalaDetailID));
            Assert.Equal(item1, TransferItemsDAL.SelectByGKalaIDTop(kala1));
            // On day 10 kala1 takes the list price 11 in place of its stored 7, and kala2 has no
            // price row, so it gets 0. On a day before the list starts, both prices are 0.
            Assert.Equal(new[] { (kala1, 11m), (kala2, 0m) }, TransferItemsDAL.SelectAllByStatement(gTransfer, $"{year}/01/10").Select(i => (i.GKalaID, i.UnitPrice)));
            Assert.Equal(new[] { 0m, 0m }, TransferItemsDAL.SelectAllByStatement(gTransfer, $"{year - 1}/12/29").Select(i => i.UnitPrice));
            DataRow[] print = TransferItemsDAL.SelectForPrint(gTransfer).Tables[0].Rows.Cast<DataRow>().ToArray();
            // Three columns per item, flattened in row order: name, group, quantity.
            Assert.Equal(new object[] { name1, "Tools", 4m, name2, DBNull.Value, 9m },
                print.SelectMany(r => new[] { r["نام کالا"], r["گروه کالا"], r["مقدار واحد 1"] }));
            Assert.True(TransferItemsDAL.SelectByGRequestKalaMasterID(master));
            Assert.False(TransferItemsDAL.SelectByGRequestKalaMasterID(Guid.NewGuid()));

            // Removing every item also empties the kala Top lookup.
            TransferItemsDAL.DeleteByGTransferID(gTransfer);
            Assert.Empty(TransferItemsDAL.SelectByGTransferID(gTransfer));
            Assert.Null(TransferItemsDAL.SelectByGKalaIDTop(kala1));

            // The importing application stages the sheet's rows; they come back with the items their codes name.
            string no1 = (string)Scalar("SELECT KalaNo FROM tblKala WHERE GKalaID = @G", "@G", kala1);
            // Emptying the staging table first keeps rows staged earlier out of this read.
            TransferItemsDAL.EmptyTransferExcel();
            Scalar("INSERT INTO TransferExcel ([کد کالا], مقدار, [شماره ردیابی], [شماره سفارش], شرح, موجودی) VALUES (@No, 6, N'R9', N'S9', N'from sheet', 3)", "@No", no1);
            // A code that matches no item still comes back: GKalaID is Guid.Empty and the text
            // fields are "".
            Scalar("INSERT INTO TransferExcel ([کد کالا], مقدار) VALUES (N'no such item', 1)");
            List<TransferItemsModel> imported = TransferItemsDAL.SelectFromTransferExcel();
            // The order of returned rows is not fixed. Sorting on Quantityv1 == 1 puts the matched
            // row first and the unmatched one last.
            Assert.Equal(new[] { (kala1, name1, 6m, "R9", "S9", "from sheet"), (Guid.Empty, "", 1m, "", "", "") },
                imported.OrderBy(i => i.Quantityv1 == 1).Select(i => (i.GKalaID, i.KalaName, i.Quantityv1, i.RadyabiNo, i.SefareshNo, i.TransferItemsDesc)));
            TransferItemsDAL.EmptyTransferExcel();
            Assert.Empty(TransferItemsDAL.SelectFromTransferExcel());
        }

        [Fact]
        public void TransferRequestsWithTheirItemsAreNumberedStoredCheckedListedReleasedAndDeleted()
        {
            int year = FreshYear();
            string fromName = Fresh("From");
            Guid from = NewInv(fromName), to = NewInv(Fresh("To")), user = Guid.NewGuid(), kala = NewKala(Fresh("K")), company = Guid.NewGuid();
            // The user is linked to the source inventory, which is what SelectAll(year, user)
            // filters on in this test.
            Scalar("INSERT INTO InvUser (GInvID, GuCode) VALUES (@Inv, @User)", "@Inv", from, "@User", user);
            Assert.Equal("000001", TransferRequestDAL.GetNextNo(year));
            Assert.Null(TransferRequestDAL.SelectByGFromInvIDTop(from));
            TransferRequestModel NewRequest(string no) => new TransferRequestModel
            {
                TransferRequestNo = no, TransferRequestDate = $"{year}/03/01", Description = "need " + no, RegDate = "r", RegTime = "09:00", CreatedBy = "u1",
                CreatedDate = "c", LastUpdatedBy = "", LastUpdatedDate = "", OkBy = "", OkDate = "", FinalStatusCode = 1, FinancialYear = year, AtfNo = "",
                GCompanyID = company, GFromInvID = from, GToInvID = to
            };
            // Numbers 000001 and 000004, so the next number is 000005, one past the highest.
            Guid r1 = TransferRequestDAL.Insert(NewRequest("000001")), r2 = TransferRequestDAL.Insert(NewRequest("000004"));

            TransferRequestModel read = TransferRequestDAL.Select(r1);
            // FinalStatusCode and FinancialYear are nullable on the request model, so the expected
            // values are cast.
            Assert.Equal(("000001", "need 000001", "09:00", "u1", (byte?)1, (int?)year, from, fromName), (read.TransferRequestNo, read.Description, read.RegTime, read.CreatedBy, read.FinalStatusCode, read.FinancialYear, read.GFromInvID, read.FromInvName));
            Assert.Equal("000005", TransferRequestDAL.GetNextNo(year));
            Assert.Contains((Guid)TransferRequestDAL.SelectByGFromInvIDTop(from), new[] { r1, r2 });
            Assert.Contains((Guid)TransferRequestDAL.SelectByGToInvIDTop(to), new[] { r1, r2 });
            // No request goes to 'from', so the Top lookup by destination is null.
            Assert.Null(TransferRequestDAL.SelectByGToInvIDTop(from));
            // The listing order is not asserted. Sorting on g == r2 puts r1 first before
            // comparing.
            Assert.Equal(new[] { r1, r2 }, TransferRequestDAL.SelectAll(year, user).Select(r => r.GTransferRequestID).OrderBy(g => g == r2));
            Assert.Empty(TransferRequestDAL.SelectAll(year, Guid.NewGuid()));

            read.Description = "changed";
            read.OkBy = "u2";
            TransferRequestDAL.Update(read);
            // ReleaseFromTransfer must set r2's status to 3. The update of r1 must keep RegTime,
            // which is checked on the next line.
            TransferRequestDAL.ReleaseFromTransfer(r2);
            Assert.Equal(("changed", "u2", "09:00"), (TransferRequestDAL.Select(r1).Description, TransferRequestDAL.Select(r1).OkBy, TransferRequestDAL.Select(r1).RegTime));
            Assert.Equal((byte?)3, TransferRequestDAL.Select(r2).FinalStatusCode);
            TransferRequestDAL.Delete(r2);
            Assert.Null(TransferRequestDAL.Select(r2));

            // The items of a request
            Guid saleRequest = NewSaleRequest("SR2", "Sara");
            Assert.Null(TransferRequestItemsDAL.SelectByGKalaIDTop(kala));
            TransferRequestItemsModel NewRequestItem(decimal quantity) => new TransferRequestItemsModel
            {
                GTransferRequestID = r1, GKalaID = kala, GInvId = from, Quantityv1 = quantity, ApproveAmount = quantity - 1, QualityCode = 1, RadyabiNo = "R", SefareshNo = "S",
                GCompanyID = company, TransferItemsDesc = "row " + quantity, BasisTransferType = 2, GSaleRequestID = saleRequest
            };
            // ApproveAmount is one less than the quantity, so 5 gives 4 and 8 gives 7.
            Guid i1 = TransferRequestItemsDAL.Insert(NewRequestItem(5)), i2 = TransferRequestItemsDAL.Insert(NewRequestItem(8));
            List<TransferRequestItemsModel> items = TransferRequestItemsDAL.SelectByGTransferRequestID(r1);
            Assert.Equal(new[] { (i1, 5m, 4m, "row 5", fromName, 2), (i2, 8m, 7m, "row 8", fromName, 2) },
                items.Select(i => (i.GTransferRequestItemID, i.Quantityv1, i.ApproveAmount, i.TransferItemsDesc, i.InvName, i.BasisTransferType)));
            // BasisTransferCode is never set on these items and reads back as "". The sale request
            // number and customer come through a join.
            Assert.Equal((kala, "kg", "", "SR2", "Sara"), (items[0].GKalaID, items[0].vahed1, items[0].BasisTransferCode, items[1].SaleRequestNo, items[1].SaleRequestCustName));
            Assert.Contains((Guid)TransferRequestItemsDAL.SelectByGKalaIDTop(kala), new[] { i1, i2 });
            // Deleting by request id empties both the list and the kala Top lookup.
            TransferRequestItemsDAL.DeleteByGTransferRequestID(r1);
            Assert.Empty(TransferRequestItemsDAL.SelectByGTransferRequestID(r1));
            Assert.Null(TransferRequestItemsDAL.SelectByGKalaIDTop(kala));
        }

        [Fact]
        public void TransfersOfAMonthAreReadThroughTheConfiguredConnection()
        {
            int year = FreshYear();
            Guid from = NewInv(Fresh("I")), to = NewInv(Fresh("I"));
            // Day 31 of month 01 still counts as January. A February transfer is added below to
            // show month filtering.
            Guid g1 = TransferDAL.Insert(NewTransferModel(year, "000001", "31", from, to));
            Guid g2 = TransferDAL.Insert(NewTransferModel(year, "000002", "01", from, to));
            TransferModel march = NewTransferModel(year, "000003", "01", from, to);
            march.TransferDate = $"{year}/02/01";
            TransferDAL.Insert(march);
            TransferModel lastDay = NewTransferModel(year, "000004", "01", from, to);
            lastDay.TransferDate = $"{year}/12/30";
            Guid g4 = TransferDAL.Insert(lastDay);
            // TransferKalaData reads through the static Config.sqlconstr, so it is pointed at the
            // test database before the query.
            Config.sqlconstr = ConnectionString;

            // Month 1 returns g1 and g2 with no fixed order, so rows are sorted by number. Month 3
            // has nothing and month 12 returns only the day-30 transfer.
            DataTable month = TransferKalaData.SelectTransferKalaByData(year, 1);
            Assert.Equal(new[] { (g1, "000001", from), (g2, "000002", from) },
                month.Rows.Cast<DataRow>().Select(r => ((Guid)r["GTransferID"], (string)r["TransferNo"], (Guid)r["GFromInvID"])).OrderBy(r => r.Item2));
            Assert.Empty(TransferKalaData.SelectTransferKalaByData(year, 3).Rows);
            Assert.Equal(new[] { g4 }, TransferKalaData.SelectTransferKalaByData(year, 12).Rows.Cast<DataRow>().Select(r => (Guid)r["GTransferID"]));
        }

        [Fact]
        public void ServicesOfATransferAreStoredListedWithTheirAccountsAndDeleted()
        {
            // gTransfer is never inserted as a transfer, so services are stored and listed by that
            // id alone.
            Guid gTransfer = Guid.NewGuid(), company = Guid.NewGuid();
            string serviceCode = Fresh("S"), contractor = Fresh("C"), accName = Fresh("A"), detailName = Fresh("D");
            Guid service = NewRow("INSERT INTO ServiceInfo (GServiceID, ServiceCode, ServiceName) VALUES (@G, @Code, N'Carriage')", "@Code", serviceCode);
            Guid person = NewRow("INSERT INTO tblCustomer (GCustomerID, CustNo, CustName) VALUES (@G, N'77', @Name)", "@Name", contractor);
            // The contractor row points at a customer, whose number "77" and name must come back
            // as PeymankarNo and PeymankarName.
            Guid peymankar = NewRow("INSERT INTO BSPeymankar (GPeymankarID, GPersonID) VALUES (@G, @P)", "@P", person);
            Guid acc = NewRow("INSERT INTO tblCoding (GAccID, AccCode, AccName) VALUES (@G, N'101', @Name)", "@Name", accName);
            Guid detail = NewRow("INSERT INTO tblSubDetailGroup (GSubDetailID, SubDetailCode, SubDetailName) VALUES (@G, N'5', @Name)", "@Name", detailName);
            TransferServiceDAL.Insert(new TransferServiceModel { GTransferId = gTransfer, GServiceId = service, Quantity = 2, UnitPrice = 30, Description = "first", GCreditAccID = acc, GPeymankarID = peymankar, GDebitSubDetailID5 = detail, GCompanyID = company });
            // The second service sets only a debit account. Unset account names read back as "".
            TransferServiceDAL.Insert(new TransferServiceModel { GTransferId = gTransfer, GServiceId = service, Quantity = 1, UnitPrice = 5, Description = "second", GDebitAccID = acc });

            // Sorted by TransferServiceId so that the first insert comes first in the assertions.
            List<TransferServiceModel> services = TransferServiceDAL.SelectAllByTransferId(gTransfer).OrderBy(s => s.TransferServiceId).ToList();
            Assert.Equal(new[] { ("first", 2m, 30m, serviceCode, "Carriage"), ("second", 1m, 5m, serviceCode, "Carriage") },
                services.Select(s => (s.Description, s.Quantity, s.UnitPrice, s.ServiceCode, s.ServiceName)));
            Assert.Equal((accName, "77", contractor, detailName, ""), (services[0].CreditAccName, services[0].PeymankarNo, services[0].PeymankarName, services[0].DebitSubDetailName5, services[0].DebitAccName));
            Assert.Equal(("101", accName, ""), (services[1].DebitAccCode, services[1].DebitAccName, services[1].CreditAccName));
            TransferServiceDAL.DeleteByTransferId(gTransfer);
            Assert.Empty(TransferServiceDAL.SelectAllByTransferId(gTransfer));
        }

        [Fact]
        public void TransferReportListsEachTransferredItemAndSumsThemByItem()
        {
            int year = FreshYear();
            string fromName = Fresh("From"), kalaName = Fresh("K");
            (byte code, string status) = Status.Value;
            Guid group = NewRow("INSERT INTO KalaGroup (GGroupID, GroupCode, GroupName) VALUES (@G, @Code, N'Parts')", "@Code", FreshGroupCode());
            // t3 leaves 'other' with quantity 100. The listing by source 'from' excludes it, and
            // the summed read by destination 'to' includes it.
            Guid from = NewInv(fromName), to = NewInv(Fresh("To")), other = NewInv(Fresh("O"));
            Guid kala = NewKala(kalaName, group), kala2 = NewKala(Fresh("K"), group);
            Guid t1 = TransferDAL.Insert(NewTransferModel(year, "000001", "03", from, to, code));
            Guid t2 = TransferDAL.Insert(NewTransferModel(year, "000002", "04", from, to, code));
            Guid t3 = TransferDAL.Insert(NewTransferModel(year, "000003", "05", other, to, code));
            NewItem(t1, kala, 3, 10);
            NewItem(t2, kala, 4, 12);
            NewItem(t2, kala2, 1, 1, "R2");
            NewItem(t3, kala, 100, 1);

            string first = $"{year}/01/01", last = $"{year}/01/31";
            // Guid.Empty and the "0" strings leave those filters off. With source 'from' and the
            // month's range, the rows are t1/kala, t2/kala and t2/kala2, three in all.
            List<TransferKalaReportModel> rows = TransferKalaReportDAL.SelectAll(from, Guid.Empty, first, last, year, "0", "0", "0", "0", "0", "0");
            Assert.Equal(new[] { ("000001", kalaName, 3m, 10m), ("000002", kalaName, 4m, 12m) },
                rows.Where(r => r.GKalaID == kala).OrderBy(r => r.TransferKalaNo).Select(r => (r.TransferKalaNo, r.KalaName, r.Quantityv1, r.UnitPrice)));
            Assert.Equal((fromName, "Parts", status, "R1", "moved 000001"), (rows[0].FromInvName, rows[0].GroupName, rows[0].Title, rows[0].RadyabiNo, rows.Single(r => r.GTransferID == t1).Description));
            Assert.Equal(3, rows.Count);
            // The seventh argument filters on tracking number: "R2" leaves only t2's kala2 row.
            Assert.Single(TransferKalaReportDAL.SelectAll(from, to, first, last, year, "0", "R2", "0", "0", "0", "0"));
            // A number range from 000002 to 000002 keeps only t2's rows.
            Assert.Equal(new[] { t2 }, TransferKalaReportDAL.SelectAll(from, to, first, last, year, "0", "0", "000002", "000002", "0", "0").Select(r => r.GTransferID).Distinct());

            List<TransferKalaReportModel> summed = TransferKalaReportDAL.SelectAll_Tajmi(from, Guid.Empty, first, last, year, "0", "0", "0", "0", "0", "0");
            // Summed by item and tracking number: kala R1 is 3 + 4 = 7, and kala2 R2 is 1.
            Assert.Equal(new[] { (kala, "R1", 7m), (kala2, "R2", 1m) }, summed.OrderBy(r => r.RadyabiNo).Select(r => (r.GKalaID, r.RadyabiNo, r.Quantityv1)));
            // Filtering on destination 'to' and R1 takes in t3 too: 3 + 4 + 100 = 107.
            Assert.Equal(107m, TransferKalaReportDAL.SelectAll_Tajmi(Guid.Empty, to, first, last, year, "0", "R1", "0", "0", "0", "0").Sum(r => r.Quantityv1));
        }

        [Fact]
        public void TransferVouchersAreWrittenLinkedMergedAndDeletedAndMarkTheirTransfers()
        {
            int year = FreshYear();
            Guid inv = NewInv(Fresh("I")), acc = Guid.NewGuid(), other = Guid.NewGuid(), company = Guid.NewGuid();
            Guid t1 = TransferDAL.Insert(NewTransferModel(year, "000001", "02", inv, inv)), t2 = TransferDAL.Insert(NewTransferModel(year, "000002", "03", inv, inv));
            // unlinked gets no voucher, so its status must stay 1 after UpdateTransferStatus.
            Guid unlinked = TransferDAL.Insert(NewTransferModel(year, "000003", "04", inv, inv));

            // The links themselves
            Assert.Null(TransferToSanadradDAL.SelectByGTransferIDTop(t1));
            // Two links on t1. SelectByGTransferID must return both, and the order is not fixed,
            // so both sides are sorted.
            Guid link = TransferToSanadradDAL.Insert(new TransferToSanadradModel { GTransferID = t1, GSanadradID = Guid.NewGuid(), GSanadID = Guid.NewGuid(), GCompanyID = company });
            Guid link2 = TransferToSanadradDAL.Insert(new TransferToSanadradModel { GTransferID = t1, GSanadradID = Guid.NewGuid(), GSanadID = Guid.NewGuid() });
            Assert.Equal(t1, TransferToSanadradDAL.Select(link).GTransferID);
            Assert.Equal(new[] { link, link2 }.OrderBy(g => g), TransferToSanadradDAL.SelectByGTransferID(t1).Select(l => l.GTransferToSanadradID).OrderBy(g => g));
            Assert.Contains((Guid)TransferToSanadradDAL.SelectByGTransferIDTop(t1), new[] { link, link2 });
            Assert.Contains(TransferToSanadradDAL.SelectAll(), l => l.GTransferToSanadradID == link2 && l.GTransferID == t1);
            Guid sanadradOf2 = Guid.NewGuid();
            // Update rewrites the link's transfer, voucher row and voucher. Here it moves link2 to
            // t2 with GSanadID set to Guid.Empty.
            TransferToSanadradDAL.Update(link2, company, t2, sanadradOf2, Guid.Empty);
            Assert.Equal((t2, sanadradOf2, Guid.Empty), (TransferToSanadradDAL.Select(link2).GTransferID, TransferToSanadradDAL.Select(link2).GSanadradID, TransferToSanadradDAL.Select(link2).GSanadID));
            TransferToSanadradDAL.Delete(link2);
            Assert.Null(TransferToSanadradDAL.Select(link2));
            TransferToSanadradDAL.DeleteByGTransferID(t1);
            Assert.Empty(TransferToSanadradDAL.SelectByGTransferID(t1));

            // A voucher of the two transfers: its rows are written, each linked to the transfer it is for (GSerialID).
            SanadradModel Row(Guid transfer, Guid account, decimal debit, decimal credit) =>
                new SanadradModel { GSerialID = transfer, GAccID = account, Debit = debit, Credit = credit, Description = "transfer", GCompanyID = company };
            // Four balanced rows, 10/10 for t1 and 5/5 for t2. Each row's GSerialID names its
            // transfer, and InsertSanad writes a link per row from that.
            var sanad = new SanadModel { GSanadID = Guid.NewGuid(), SanadDate = $"{year}/01/05", SanadDesc = "transfers", OperKind = 135, FinancialYear = year, OkDate = $"{year}/01/06",
                lstSanadrad = new List<SanadradModel> { Row(t1, acc, 10, 0), Row(t1, other, 0, 10), Row(t2, acc, 5, 0), Row(t2, other, 0, 5) } };
            Guid gSanad = TransferToSanadradDAL.InsertSanad(sanad);
            Assert.Equal(sanad.GSanadID, gSanad);
            // In a fresh financial year the voucher must be numbered 1.
            Assert.Equal(1, Scalar("SELECT SanadNo FROM tblSanad WHERE GSanadID = @G", "@G", gSanad));
            // t2 gets one link for each of its two rows, both pointing at the same voucher.
            Assert.Equal(new[] { gSanad, gSanad }, TransferToSanadradDAL.SelectByGTransferID(t2).Select(l => l.GSanadID));
            var links = new List<TransferToSanadradModel> { new() { GTransferID = t1 }, new() { GTransferID = t2 } };
            // SelectDistinctSanad reduces the links of both transfers to one entry per voucher. A
            // transfer with no links gives an empty list.
            Assert.Equal(new[] { gSanad }, TransferToSanadradDAL.SelectDistinctSanad(links).Select(l => l.GSanadID));
            Assert.Empty(TransferToSanadradDAL.SelectDistinctSanad(new List<TransferToSanadradModel> { new() { GTransferID = unlinked } }));

            // Takes no arguments. Linked t1 and t2 must end with status 6, and unlinked keeps 1.
            TransferToSanadradDAL.UpdateTransferStatus();
            Assert.Equal(new byte[] { 6, 6, 1 }, new[] { t1, t2, unlinked }.Select(t => TransferDAL.Select(t).FinalStatusCode));
            // TajmiSanad merges the voucher's rows by account: four rows become two, and acc's
            // debit is 10 + 5 = 15.
            TransferToSanadradDAL.TajmiSanad(gSanad);
            Assert.Equal(2, Scalar("SELECT COUNT(*) FROM tblSanadrad WHERE GSanadID = @G", "@G", gSanad));
            Assert.Equal(15m, Scalar("SELECT Debit FROM tblSanadrad WHERE GSanadID = @G AND GAccID = @A", "@G", gSanad, "@A", acc));

            // DeleteAll removes the voucher, its rows and the links of each voucher passed to it.
            TransferToSanadradDAL.DeleteAll(TransferToSanadradDAL.SelectDistinctSanad(links));
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM tblSanad WHERE GSanadID = @G", "@G", gSanad));
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM tblSanadrad WHERE GSanadID = @G", "@G", gSanad));
            Assert.Empty(TransferToSanadradDAL.SelectByGTransferID(t2));
        }
    }

    /// <summary>
    /// The named collection keeps this class from running in parallel with the other classes in
    /// that collection. The test switches the static Config.sqlconstr between databases.
    /// </summary>
    [Collection(SystemTypeCollection.Name)]
    public class SystemTransferTests
    {
        [Fact]
        public void ExchangesBetweenSitesCarryTheRowsOfTheirTablesToTheOtherDatabaseAndBack()
        {
            string code1 = Fresh("X"), code2 = Fresh("X");
            Guid ex1 = Guid.NewGuid(), ex2 = Guid.NewGuid();
            // Exchange headers get code and name. ex2 is renamed and deleted, and ex1 is kept for
            // the table entries below.
            SystemTransferDAL.Insert(ex1, code1, "transfers");
            SystemTransferDAL.Insert(ex2, code2, "other");
            Assert.Equal((code1, "transfers"), (SystemTransferDAL.Select(ex1).SystemTransferCode, SystemTransferDAL.Select(ex1).SystemTransferName));
            Assert.Contains(SystemTransferDAL.SelectAll(), s => s.GSystemTransferID == ex2 && s.SystemTransferCode == code2);
            SystemTransferDAL.Update(ex2, code2, "renamed");
            Assert.Equal("renamed", SystemTransferDAL.Select(ex2).SystemTransferName);
            SystemTransferDAL.Delete(ex2);
            Assert.Null(SystemTransferDAL.Select(ex2));

            // The tables of an exchange: transfers dated in a year of this test's own, and their items.
            int year = FreshYear();
            Guid tItems = Guid.NewGuid(), tTransfers = Guid.NewGuid();
            Assert.Null(SystemTransferItemDAL.SelectByGSystemTransferIDTop(ex1));
            // Table entries for ex1: items with number 2, transfers with number 1. Insert takes
            // id, exchange, that number, table, key field, a string, file name, table type, date
            // column and a last value.
            SystemTransferItemDAL.Insert(tItems, ex1, 2, "tblTransferItems", "GTransferItemID", "", "items.xml", 1, "", 1);
            SystemTransferItemDAL.Insert(tTransfers, ex1, 1, "tblTransfer", "GTransferID", "", "t.xml", 1, "", 1);
            // The update gives the transfer entry table type 2, its final file name and
            // TransferDate as its date column. The assertions below depend on these values.
            SystemTransferItemDAL.Update(tTransfers, ex1, 1, "tblTransfer", "GTransferID", "", "transfers.xml", 2, "TransferDate", 1);
            SystemTransferItemModel item = SystemTransferItemDAL.Select(tTransfers);
            Assert.Equal(("tblTransfer", "GTransferID", "transfers.xml", (byte)2, "TransferDate"), (item.TransferTableName, item.PKFieldName, item.TableFileName, item.TableType, item.TableDateName));
            // Listed by the number passed third (1 before 2), not in insertion order.
            Assert.Equal(new[] { tTransfers, tItems }, SystemTransferItemDAL.SelectByGSystemTransferID(ex1).Select(i => i.GSystemTransferItemID));
            Assert.Contains((Guid)SystemTransferItemDAL.SelectByGSystemTransferIDTop(ex1), new[] { tTransfers, tItems });
            Assert.Contains(SystemTransferItemDAL.SelectAll(), i => i.GSystemTransferItemID == tItems && i.TableFileName == "items.xml");
            // The second database's string is made by renaming the catalog. If ConnectionString
            // lacks "Initial Catalog=Inventory", Replace leaves it unchanged and both point at the
            // same database.
            string other = ConnectionString.Replace("Initial Catalog=Inventory", "Initial Catalog=Inventory2");
            Config.sqlconstr = ConnectionString;
            // Reads through Config.sqlconstr and returns only tTransfers, the entry updated to
            // table type 2 with a date column.
            Assert.Equal(new[] { tTransfers }, SystemTransferItemDAL.SelectByGSystemTransferID2(ex1).Select(i => i.GSystemTransferItemID));

            Guid from = NewInv(Fresh("I"));
            Guid g1 = TransferDAL.Insert(NewTransfer(year, "000001", "05/01", from)), g2 = TransferDAL.Insert(NewTransfer(year, "000002", "05/02", from));
            // A transfer of the next year falls outside the range Rows reads, so only g1 and g2
            // are exchanged.
            TransferDAL.Insert(NewTransfer(year + 1, "000003", "01/01", from));
            string[] fields = { "GTransferID", "TransferID", "TransferNo", "TransferDate", "FinancialYear" };
            // Reads the entry's table within the year's range from the named database, sorted by
            // TransferDate, with the chosen fields as strings.
            string[][] Rows(string database) => SystemTransferItemDAL.GetTableInfo(item, $"{year}/01/01", $"{year}/12/29", DatabaseName: database).Tables[0].Rows.Cast<DataRow>()
                .OrderBy(r => r["TransferDate"]).Select(r => fields.Select(f => r[f].ToString()).ToArray()).ToArray();
            string[][] here = Rows("Inventory");
            Assert.Equal(new[] { g1.ToString(), g2.ToString() }, here.Select(r => r[0]));

            // Into the other database (both forms of InsertOfflineData), an update of a row there, and back.
            SystemTransferItemDAL.InsertOfflineData(item, fields, here[0], here[0][0], string.Join(";", fields), DatabaseName: "Inventory2");
            Config.sqlconstr = other;
            // The short form writes wherever Config.sqlconstr points, which is now the second
            // database.
            SystemTransferItemDAL.InsertOfflineData(item, fields, here[1], here[1][0]);
            here[0][2] = "000009";
            // Sending g1 again with number 000009 must update the existing row there, since the
            // comparison below expects the changed number and not a second row.
            SystemTransferItemDAL.InsertOfflineData(item, fields, here[0], here[0][0], string.Join(";", fields), DatabaseName: "Inventory2");
            string[][] there = Rows("Inventory2");
            Assert.Equal(here, there);
            // DeleteOldData works through Config, which is still the second database, and clears
            // that date range there.
            SystemTransferItemDAL.DeleteOldData(item, $"{year}/01/01", $"{year}/12/29");
            Assert.Empty(Rows("Inventory2"));
            Config.sqlconstr = ConnectionString;
            // Back on the first database, a one-day range deletes only g2 and leaves g1.
            SystemTransferItemDAL.DeleteOldData(item, $"{year}/05/02", $"{year}/05/02");
            Assert.Equal(new[] { g1.ToString() }, Rows("Inventory").Select(r => r[0]));
            // Sending the second database's rows back restores g2 and overwrites g1's number with
            // 000009.
            foreach (string[] row in there)
                SystemTransferItemDAL.InsertOfflineData(item, fields, row, row[0]);
            Assert.Equal(there, Rows("Inventory"));
            Assert.Equal("000009", TransferDAL.Select(g1).TransferNo);

            SystemTransferItemDAL.Delete(tItems);
            Assert.Null(SystemTransferItemDAL.Select(tItems));
            SystemTransferItemDAL.DeleteByGSystemTransferID(ex1);
            Assert.Empty(SystemTransferItemDAL.SelectByGSystemTransferID(ex1));
        }

        /// <summary>
        /// day carries month and day ("05/01"). Source and destination are the same inventory.
        /// </summary>
        static TransferModel NewTransfer(int year, string no, string day, Guid from) =>
            new TransferModel { TransferNo = no, TransferDate = $"{year}/{day}", FinancialYear = year, FinalStatusCode = 1, GFromInvID = from, GToInvID = from };
    }
}
