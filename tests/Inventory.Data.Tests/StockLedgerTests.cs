/*
 * Integration tests that run SanadKalaData and KalaData against a database. Each test seeds rows
 * with raw SQL through Scalar or saves ledger entities through SanadKalaData.InsertSanadKala_Guid,
 * then calls the data methods and checks what they return and what they leave in the tables. Entry
 * builds a ledger row: its incoming (Varede) or outgoing (Sadere) quantity and its TotalPrice
 * drive every balance and price asserted. Within a test, later steps read the rows earlier steps
 * left, so the order of steps matters.
 */
using System.Data;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    public class StockLedgerTests
    {
        // Items (with their stock control), item groups and stock documents belong to other areas: bare rows of them.
        static Guid NewKala(string kalaNo, byte mojodiCtrl = 1, Guid gGroup = default)
        {
            Guid gKala = Guid.NewGuid();
            // FaniNo gets the same value as KalaNo and Vahed1 is fixed to 'kg', which the project
            // and movement reports echo back; GGroupID stays Guid.Empty unless a group is passed.
            Scalar("INSERT INTO tblKala (GKalaID, KalaNo, KalaName, Vahed1, FaniNo, MojodiCtrl, GGroupID) VALUES (@G, @No, @Name, N'kg', @No, @Ctrl, @Group)",
                "@G", gKala, "@No", kalaNo, "@Name", "name " + kalaNo, "@Ctrl", mojodiCtrl, "@Group", gGroup);
            return gKala;
        }

        /// <summary>
        /// The group's name is its code; test 3 builds a child group by appending "01" to a parent
        /// code and expects the parent code among the item's group columns.
        /// </summary>
        static Guid NewGroup(string code)
        {
            Guid gGroup = Guid.NewGuid();
            Scalar("INSERT INTO KalaGroup (GGroupID, GroupCode, GroupName) VALUES (@G, @Code, @Code)", "@G", gGroup, "@Code", code);
            return gGroup;
        }

        /// <summary>
        /// Builds an unsaved ledger entity. Varede adds to the warehouse balance and Sadere takes
        /// from it, so 10 in and 4 out leave 6. The stored UnitPrice is read back as TotalPrice
        /// divided by the quantity, so 1000 for 10 gives 100. OperNo defaults to "1".
        /// </summary>
        static SanadKalaEntity Entry(Guid gKala, Guid gInv, byte operKind, Guid gOper, string date, decimal varede, decimal sadere, decimal totalPrice, int year, string operNo = "1") =>
            new SanadKalaEntity { GKalaID = gKala, GInvID = gInv, OperKind = operKind, GOperID = gOper, OperDate = date, Varede = varede, Sadere = sadere, TotalPrice = totalPrice, FinancialYear = year, OperNo = operNo };

        /// <summary>
        /// Saves all given rows in one call; the tests then find them again by GOperID, kind, item
        /// or warehouse, not through these instances.
        /// </summary>
        static void Store(params SanadKalaEntity[] rows) => SanadKalaData.InsertSanadKala_Guid(rows.ToList());

        /// <summary>
        /// The column name is spliced into the SQL text, so only column names written in the tests
        /// go here; the row id goes in as a parameter.
        /// </summary>
        static object Value(string column, Guid gSanadKala) => Scalar("SELECT " + column + " FROM SanadKala WHERE GSanadKalaID = @G", "@G", gSanadKala);

        [Fact]
        public void LedgerRowsOfADocumentAreStoredReadCheckedRepricedAndDeleted()
        {
            int year = FreshYear();
            Guid gInv = NewInv(Fresh("W")), gKala1 = NewKala(Fresh("K")), gKala2 = NewKala(Fresh("K")), gOper = Guid.NewGuid();
            // Two lines of one document with the same GOperID, kind 133 and OperNo "77", both
            // incoming: 10 units for 1000 and 4 units for 200.
            Store(Entry(gKala1, gInv, 133, gOper, "1405/01/10", 10, 0, 1000, year, "77"), Entry(gKala2, gInv, 133, gOper, "1405/01/10", 4, 0, 200, year, "77"));

            // Ordering by Varede puts the 4-unit line first, so rows[1] is gKala1's 10-unit line
            // used by the price checks below.
            List<SanadKalaEntity> rows = SanadKalaData.SelectAllByGOperID(gOper).OrderBy(r => r.Varede).ToList();
            Assert.Equal(new[] { (gKala2, 4m, 200m), (gKala1, 10m, 1000m) }, rows.Select(r => (r.GKalaID, r.Varede, r.TotalPrice)));
            // On these incoming rows VaredePrice equals TotalPrice and SaderePrice is 0.
            Assert.All(rows, r => Assert.Equal((gInv, "1405/01/10", (byte)133, "77", year, r.TotalPrice, 0m), (r.GInvID, r.OperDate, r.OperKind, r.OperNo, r.FinancialYear, r.VaredePrice, r.SaderePrice)));
            Assert.Equal(new[] { 200m, 1000m }, SanadKalaData.SelectByInv(gInv, year).Select(r => r.VaredePrice).OrderBy(p => p));
            // UnitPrice is stored as TotalPrice / Varede: 1000 / 10 = 100.
            Assert.Equal(100m, (decimal)Value("UnitPrice", rows[1].GSanadKalaID));
            // The Top readers return a row when the item or warehouse has a ledger entry and null
            // for an unknown id.
            Assert.NotNull(SanadKalaData.SelectByGKalaIDTop(gKala1));
            Assert.Null(SanadKalaData.SelectByGKalaIDTop(Guid.NewGuid()));
            Assert.NotNull(SanadKalaData.SelectByGInvIDTop(gInv));
            Assert.Null(SanadKalaData.SelectByGInvIDTop(Guid.NewGuid()));

            // Repricing to 1500 for quantity 10 sets TotalPrice to 1500 and UnitPrice to 1500 / 10
            // = 150.
            SanadKalaData.UpdatePrice(rows[1].GSanadKalaID, 1500, 10);
            Assert.Equal((1500m, 150m), ((decimal)Value("TotalPrice", rows[1].GSanadKalaID), (decimal)Value("UnitPrice", rows[1].GSanadKalaID)));

            // A transfer of a transfer request: priced afterwards, listed and deleted by its request.
            Guid gRequest = Guid.NewGuid(), gTransfer = Guid.NewGuid();
            // The header links the transfer to gRequest, and the item row puts gKala1 on it;
            // SelectTransfer and the request-based delete below look rows up by that request id.
            Scalar("INSERT INTO tblTransfer (GTransferID, TransferDate, FinancialYear, GFromInvID, GTransferRequestID) VALUES (@T, '1405/02/01', @Y, @Inv, @R)", "@T", gTransfer, "@Y", year, "@Inv", gInv, "@R", gRequest);
            Scalar("INSERT INTO tblTransferItems (GTransferID, GKalaID) VALUES (@T, @K)", "@T", gTransfer, "@K", gKala1);
            // The transfer takes 3 units of gKala1 out with no price yet.
            Store(Entry(gKala1, gInv, 135, gTransfer, "1405/02/01", 0, 3, 0, year));
            DataTable transferKala = SanadKalaData.GetAllTransferKala(gTransfer, 135);
            Assert.Equal(("1405/02/01", gInv, gKala1), ((string)transferKala.Rows[0]["OperDate"], (Guid)transferKala.Rows[0]["GInvID"], (Guid)transferKala.Rows[0]["GKalaID"]));
            // Pricing at unit price 7 with other cost 2: after this and UpdateUnitPrice,
            // TotalPrice and SaderePrice are 3 × 7 = 21 and OtherCost is 2. The ledger and the
            // transfer item both show UnitPrice 7, and the header's FinalStatusCode reads 5.
            SanadKalaData.SetTransferUnitPrice(gKala1, gTransfer, 135, 7, 2);
            SanadKalaData.UpdateUnitPrice();
            SanadKalaEntity transferred = SanadKalaData.SelectTransfer(gRequest, 135).Single();
            Assert.Equal((3m, 21m, 2m, 21m), (transferred.Sadere, transferred.TotalPrice, transferred.OtherCost, transferred.SaderePrice));
            Assert.Equal(7m, (decimal)Value("UnitPrice", transferred.GSanadKalaID));
            Assert.Equal((7m, 5), ((decimal)Scalar("SELECT UnitPrice FROM tblTransferItems WHERE GTransferID = @T", "@T", gTransfer), Convert.ToInt32(Scalar("SELECT FinalStatusCode FROM tblTransfer WHERE GTransferID = @T", "@T", gTransfer))));
            // After the delete, SelectTransfer still yields one row for the transfer item, now
            // with an empty GSanadKalaID because the ledger row is gone.
            SanadKalaData.DeleteSanadKalaByTransferRequestID(gRequest, 135);
            Assert.Equal(Guid.Empty, SanadKalaData.SelectTransfer(gRequest, 135).Single().GSanadKalaID);

            // Issues for a project (order kind 3) and receipts from it (receipt kind 3); issues made by a sales invoice.
            Guid gProject = Guid.NewGuid(), gOrder = Guid.NewGuid(), gReceipt = Guid.NewGuid(), gSale = Guid.NewGuid();
            // The order is for the project through GTafzilID and is marked as made by sales
            // invoice gSale, which DeleteBySaleFactor uses below.
            Scalar("INSERT INTO tblOrderStock (GOrderStockID, OrderKindCode, GTafzilID, CreateBySaleFactor, GSaleFactorMasterId) VALUES (@O, 3, @P, 1, @S)", "@O", gOrder, "@P", gProject, "@S", gSale);
            Scalar("INSERT INTO tblReceiptStock (GReceiptStockID, ReciveKindCode, GCustID) VALUES (@R, 3, @P)", "@R", gReceipt, "@P", gProject);
            // An issue of 3 for 150 and a receipt of 1 for 50, both of gKala2 and both tied to the
            // project through their documents.
            Store(Entry(gKala2, gInv, 134, gOrder, "1405/03/01", 0, 3, 150, year), Entry(gKala2, gInv, 133, gReceipt, "1405/03/05", 1, 0, 50, year));
            List<SanadKalaEntity> project = SanadKalaData.SelectProject(gProject).OrderBy(r => r.OperDate).ToList();
            // SelectProject reports the project's receipt as a negative issue: 1 for 50 shows as
            // Sadere -1 and SaderePrice -50, next to the issue of 3 for 150.
            Assert.Equal(new[] { (gOrder, 3m, 150m), (gReceipt, -1m, -50m) }, project.Select(r => (r.GOperID, r.Sadere, r.SaderePrice)));
            Assert.All(project, r => Assert.Equal(("name " + r.KalaNo, "kg"), (r.KalaName, r.vahed1)));
            // Deleting by the sales invoice removes the ledger row of the order made by it; the
            // receipt stays.
            SanadKalaData.DeleteBySaleFactor(gSale);
            Assert.Equal(new[] { gReceipt }, SanadKalaData.SelectProject(gProject).Select(r => r.GOperID));

            // Deletes by item, warehouse, kind and year; afterwards the first document holds only
            // gKala1's line.
            SanadKalaData.DeleteSanadKalaByKalaInv(gKala2, gInv, 133, year);
            Assert.Equal(new[] { gKala1 }, SanadKalaData.SelectAllByGOperID(gOper).Select(r => r.GKalaID));
            SanadKalaData.DeleteSanadKalaByGOperID(gOper, 133);
            Assert.Empty(SanadKalaData.SelectAllByGOperID(gOper));
        }

        [Fact]
        public void OpeningStockIsStoredPostedToTheLedgerCarriedIntoTheNewYearAndLocked()
        {
            // HaveFirstZero and the InvStatus counts look at the whole year, so they hold only
            // while no other rows use this year.
            int year = FreshYear();
            Guid gInv = NewInv(Fresh("W")), gKala1 = NewKala(Fresh("K")), gKala2 = NewKala(Fresh("K"));
            // The one-warehouse list passed to the year-level methods below: carry-over, delete by
            // kind, delete of opening lines and the lock.
            var inv = new List<InvModel> { new InvModel { GInvID = gInv, InvCode = "W", InvName = "W" } };
            // Opening stock: 10 of gKala1 worth 500 with order and tracking numbers, and 4 of
            // gKala2 worth 100 with an explicit UnitPrice of 20. The third line has quantity 0 for
            // an item that has no tblKala row.
            SanadKalaData.InsertInvKala(new List<InvKalaEntity> {
                new InvKalaEntity { GKalaID = gKala1, FirstAmount = 10, FirstPrice = 500, SefareshNo = "S1", RadyabiNo = "R1" },
                new InvKalaEntity { GKalaID = gKala2, FirstAmount = 4, FirstPrice = 100, UnitPrice = 20 },
                new InvKalaEntity { GKalaID = Guid.NewGuid(), FirstAmount = 0, FirstPrice = 9 } }, gInv, year);
            // No line has a quantity at a zero price, and HaveFirstZero reports false; the later
            // line of 2 units at price 0 turns it true.
            Assert.False(SanadKalaData.HaveFirstZero(year));

            // Posts the opening lines as kind-132 ledger rows; only gKala1 and gKala2 come back,
            // so the zero-quantity line yields no row.
            SanadKalaData.InsertSanadKalaByInvKala(gInv, year);
            List<SanadKalaEntity> opening = SanadKalaData.SelectByInv(gInv, year).OrderBy(r => r.Varede).ToList();
            // Order and tracking numbers that were not given are read back as empty strings.
            Assert.Equal(new[] { (gKala2, 4m, 100m, "", ""), (gKala1, 10m, 500m, "S1", "R1") }, opening.Select(r => (r.GKalaID, r.Varede, r.TotalPrice, r.SefareshNo, r.RadyabiNo)));
            Assert.All(opening, r => Assert.Equal((byte)132, r.OperKind));
            // gKala2 keeps its explicit UnitPrice of 20 rather than 100 / 4 = 25, while gKala1
            // gets 500 / 10 = 50.
            Assert.Equal(new[] { 20m, 50m }, opening.Select(r => (decimal)Value("UnitPrice", r.GSanadKalaID)));

            // Carried into the next year: what is left of each item, at what it is worth.
            Store(SetNumbers(Entry(gKala1, gInv, 134, Guid.NewGuid(), "1405/05/01", 0, 4, 200, year), "S1", "R1"));
            // The issue stored just above takes 4 of gKala1 worth 200 and carries the same numbers
            // S1/R1 as its opening line; the carry-over returns an empty list here.
            Assert.Empty(SanadKalaData.TransferInvToNewYear(inv, year + 1));
            List<SanadKalaEntity> carried = SanadKalaData.SelectByInv(gInv, year + 1).OrderBy(r => r.Varede).ToList();
            // gKala1 had 10 worth 500 and issued 4 worth 200, so 6 worth 300 is carried; gKala2
            // carries its 4 worth 100 unchanged.
            Assert.Equal(new[] { (gKala2, 4m, 100m), (gKala1, 6m, 300m) }, carried.Select(r => (r.GKalaID, r.Varede, r.TotalPrice)));
            // The carried rows are of kind 132, so deleting that kind in the new year leaves the
            // warehouse empty there.
            SanadKalaData.DeleteByKind(inv, year + 1, 132);
            Assert.Empty(SanadKalaData.SelectByInv(gInv, year + 1));

            SanadKalaData.InsertInvKala(new List<InvKalaEntity> { new InvKalaEntity { GKalaID = gKala1, FirstAmount = 2, FirstPrice = 0, UnitPrice = 1 } }, gInv, year);
            Assert.True(SanadKalaData.HaveFirstZero(year));
            // Removes every opening line of the warehouse for the year, both batches included, as
            // the count of 0 shows.
            SanadKalaData.DeleteInvKalaByYear(inv, year);
            Assert.False(SanadKalaData.HaveFirstZero(year));
            Assert.Equal(0, (int)Scalar("SELECT COUNT(*) FROM tblInvKala WHERE GInvID = @G AND FinancialYear = @Y", "@G", gInv, "@Y", year));

            // Warehouses locked for the year (status 4), once however often, and unlocked.
            SanadKalaData.UpdateInvStatus(inv, year, "C1");
            // Calling twice with the same year and code still leaves a single InvStatus row, with
            // Status 4.
            SanadKalaData.UpdateInvStatus(inv, year, "C1");
            Assert.Equal((1, 4), ((int)Scalar("SELECT COUNT(*) FROM InvStatus WHERE FinancialYear = @Y", "@Y", year), Convert.ToInt32(Scalar("SELECT Status FROM InvStatus WHERE FinancialYear = @Y", "@Y", year))));
            SanadKalaData.DeleteLockInvStatus(year);
            Assert.Equal(0, (int)Scalar("SELECT COUNT(*) FROM InvStatus WHERE FinancialYear = @Y", "@Y", year));
        }

        /// <summary>
        /// Returns the same entity after setting its numbers, so it can be used inline inside
        /// Store.
        /// </summary>
        static SanadKalaEntity SetNumbers(SanadKalaEntity row, string sefareshNo, string radyabiNo)
        {
            row.SefareshNo = sefareshNo;
            row.RadyabiNo = radyabiNo;
            return row;
        }

        [Fact]
        public void IssuesThatWouldTakeStockBelowZeroAreReported()
        {
            int year = FreshYear();
            string kalaNo = Fresh("K"), parentCode = FreshGroupCode();
            NewGroup(parentCode);
            // gKala has MojodiCtrl 1 and sits in the child group whose code is the parent code
            // plus "01".
            Guid gInv = NewInv(Fresh("W")), gOther = NewInv(Fresh("W")), gKala = NewKala(kalaNo, 1, NewGroup(parentCode + "01")), gSale = Guid.NewGuid();
            // Balances: gInv receives 10 on 01/10 and issues 4 on 02/01, leaving 6; gOther
            // receives 1 and issues 1, leaving 0.
            Store(Entry(gKala, gInv, 133, Guid.NewGuid(), "1405/01/10", 10, 0, 1000, year), Entry(gKala, gInv, 134, Guid.NewGuid(), "1405/02/01", 0, 4, 400, year),
                Entry(gKala, gOther, 133, Guid.NewGuid(), "1405/01/10", 1, 0, 100, year), Entry(gKala, gOther, 134, Guid.NewGuid(), "1405/01/11", 0, 1, 100, year));

            // Stock 6 at the date: issuing 7 instead of nothing is reported, 5 is not; an incoming change of -7 likewise.
            KalaEntityChMojodi Change(decimal newValue, int entryKind = 2) => new KalaEntityChMojodi { GKalaID = gKala, GInvID = gInv, SefareshNo = "", RadyabiNo = "", EntryKind = entryKind, newValue = newValue, KalaNo = kalaNo };
            // EntryKind 2 with newValue 7 is checked against the balance of 6 at 1405/03/01 and
            // reported by item number; 5 fits within it.
            Assert.Equal(kalaNo, SanadKalaData.CheckKalaMojoodiNew(new List<KalaEntityChMojodi> { Change(7) }, year, "1405/03/01").Single().KalaNo);
            Assert.Empty(SanadKalaData.CheckKalaMojoodiNew(new List<KalaEntityChMojodi> { Change(5) }, year, "1405/03/01"));
            Assert.Single(SanadKalaData.CheckKalaMojoodiNew(new List<KalaEntityChMojodi> { Change(-7, 1) }, year, "1405/03/01"));
            // At 1405/01/31 only the receipt of 10 precedes the date, so the Amount for gInv is
            // 10; the issue of 02/01 is not yet counted.
            Assert.Equal(10m, SanadKalaData.CheckKalaMojoodiWithInv(new List<KalaEntityChMojodi> { Change(0) }, year, "1405/01/31").Single().Amount);

            // Each call builds a new unpriced issue from gInv on 1405/03/01 with its own GOperID.
            List<SanadKalaEntity> Issue(decimal quantity) => new List<SanadKalaEntity> { Entry(gKala, gInv, 134, Guid.NewGuid(), "1405/03/01", 0, quantity, 0, year) };
            var warnings = new List<ErrorEntity>();
            // Issuing 7 against 6 leaves 6 − 7 = -1; the entry at index 1 names the item and shows
            // that shortfall in its description.
            List<ErrorEntity> errors = KalaData.CheckVirtualMojoodi(new List<SanadKalaEntity>(), Issue(7), year, Guid.NewGuid(), 134, 1, ref warnings);
            Assert.Equal(kalaNo, errors[1].EName);
            Assert.Contains(" -1", errors[1].EDesc);
            Assert.Empty(KalaData.CheckVirtualMojoodi(new List<SanadKalaEntity>(), Issue(5), year, Guid.NewGuid(), 134, 1, ref warnings));
            // The _ForTajmi variant reports the same shortfall as a single entry keyed by ECode.
            Assert.Equal(kalaNo, KalaData.CheckVirtualMojoodi_ForTajmi(new List<SanadKalaEntity>(), Issue(7), year, 134, 1, ref warnings).Single().ECode);
            Assert.Empty(KalaData.CheckVirtualMojoodi_ForTajmi(new List<SanadKalaEntity>(), Issue(5), year, 134, 1, ref warnings));
            // With warehouse argument 1 the sale check looks at gInv alone: 7 fails and 5 passes.
            Assert.Equal(kalaNo, KalaData.CheckVirtualMojoodiForSale(gSale, Issue(7), year, 1, 1, ref warnings)[1].EName);
            Assert.Empty(KalaData.CheckVirtualMojoodiForSale(gSale, Issue(5), year, 1, 1, ref warnings));
            // None of these checks adds to the warnings list passed by ref.
            Assert.Empty(warnings);

            // gKala is listed for gInv with Remain 6 and BuyPrice 0; with the warehouses swapped
            // nothing is listed, gOther's balance being 1 − 1 = 0.
            KalaModel inStock = KalaData.SelectMojodiInInvOnInv(year, gInv, gOther).Single();
            Assert.Equal((gKala, kalaNo, 6m, 0m, parentCode + "01"), (inStock.GKalaID, inStock.KalaNo, inStock.Remain, inStock.BuyPrice, inStock.GroupCode));
            // The parent group's code shows up among the level code and name columns.
            Assert.Contains(parentCode, new[] { inStock.Code1, inStock.Code2, inStock.Code3, inStock.Name1, inStock.Name2, inStock.Name3 });
            Assert.Empty(KalaData.SelectMojodiInInvOnInv(year, gOther, gInv));

            // InvID 0 checks all warehouses together: 6 here and 2 in the other warehouse cover a sale of 8, not of 9.
            Store(Entry(gKala, gOther, 133, Guid.NewGuid(), "1405/02/15", 2, 0, 200, year));
            // With InvID 0 the balances add up: 6 in gInv plus 1 − 1 + 2 = 2 in gOther makes 8.
            Assert.Empty(KalaData.CheckVirtualMojoodiForSale(gSale, Issue(8), year, 1, 0, ref warnings));
            Assert.Contains(" -1", KalaData.CheckVirtualMojoodiForSale(gSale, Issue(9), year, 1, 0, ref warnings)[1].EDesc);

            Guid gBadDate = Guid.NewGuid();
            // The date lacks zero-padding in month and day, and the fresh OperNo lets the row be
            // picked out of the year-wide report.
            Store(Entry(gKala, gInv, 133, gBadDate, "1405/3/1", 1, 0, 0, year, Fresh("N")));
            string operNo = (string)Scalar("SELECT OperNo FROM SanadKala WHERE GOperID = @G", "@G", gBadDate);
            // The report lists the row by OperNo, the operation name of kind 133 and the date as
            // stored.
            Assert.Contains(SanadKalaData.IsCorrectSanadKalaDate(), e => (e.ECode, e.ECode1, e.EName) == (operNo, "رسید انبار", "1405/3/1"));
            SanadKalaData.DeleteSanadKalaByGOperID(gBadDate, 133);
            Assert.DoesNotContain(SanadKalaData.IsCorrectSanadKalaDate(), e => e.ECode == operNo);
        }

        [Fact]
        public void PricesAreTakenFromTheLedgerAndTheDocuments()
        {
            int year = FreshYear();
            Guid gInv = NewInv(Fresh("W")), gOtherInv = NewInv(Fresh("W")), gKala = NewKala(Fresh("K")), gCust = Guid.NewGuid();
            Guid gReceipt1 = Guid.NewGuid(), gReceipt2 = Guid.NewGuid(), gIssue = Guid.NewGuid(), gTransfer = Guid.NewGuid();
            // Two receipt documents of 10 units: to gCust at 100 on 01/10, and to another customer
            // at 120 on 02/10.
            foreach (var (gReceipt, date, cust, price) in new[] { (gReceipt1, "1405/01/10", gCust, 100m), (gReceipt2, "1405/02/10", Guid.NewGuid(), 120m) })
            {
                Scalar("INSERT INTO tblReceiptStock (GReceiptStockID, ReceiptStockDate, GCustID) VALUES (@R, @D, @C)", "@R", gReceipt, "@D", date, "@C", cust);
                Scalar("INSERT INTO tblReceiptStockItem (GReceiptStockID, GKalaID, Quantityv1, UnitPrice) VALUES (@R, @K, 10, @P)", "@R", gReceipt, "@K", gKala, "@P", price);
            }
            // Two sales to gCust inserted out of date order, so the latest sale (300 on 03/01) has
            // to be chosen by date.
            foreach (var (date, price) in new[] { ("1405/03/01", 300m), ("1405/02/01", 250m) })
            {
                Guid gSale = Guid.NewGuid();
                Scalar("INSERT INTO SaleFactorMaster (GSaleFactorMasterID, SaleFactorDate, AccYear, GSubDetailID4) VALUES (@S, @D, @Y, @C)", "@S", gSale, "@D", date, "@Y", year, "@C", gCust);
                Scalar("INSERT INTO SaleFactorDetail (GSaleFactorMasterID, GKalaID, Quantity, UnitPrice) VALUES (@S, @K, 1, @P)", "@S", gSale, "@K", gKala, "@P", price);
            }
            Scalar("INSERT INTO tblOrderStock (GOrderStockID, OrderKindCode) VALUES (@O, 10)", "@O", gIssue);
            // gInv receives 10 for 1000 and 10 for 1200, and issues 5 for 550 under gIssue.
            // gOtherInv receives 5 for 500 on 01/20 with no receipt document and gives 1 for 100
            // by transfer.
            Store(Entry(gKala, gInv, 133, gReceipt1, "1405/01/10", 10, 0, 1000, year), Entry(gKala, gInv, 133, gReceipt2, "1405/02/10", 10, 0, 1200, year),
                Entry(gKala, gOtherInv, 133, Guid.NewGuid(), "1405/01/20", 5, 0, 500, year), Entry(gKala, gInv, 134, gIssue, "1405/03/01", 0, 5, 550, year),
                Entry(gKala, gOtherInv, 135, gTransfer, "1405/03/02", 0, 1, 100, year));

            // Up to 02/15 the last price is the 02/10 receipt, 1200 / 10 = 120, returned as text
            // with four decimals.
            Assert.Equal(("120.0000", "1405/02/10"), (SanadKalaData.GetLastKalaPriceByDate(gKala, "1405/02/15")["UnitPrice"], SanadKalaData.GetLastKalaPriceByDate(gKala, "1405/02/15")["LastDate"]));
            // Up to 01/31 the latest entry is the 01/20 row of the other warehouse, so this lookup
            // spans warehouses.
            Assert.Equal("1405/01/20", SanadKalaData.GetLastKalaPriceByDate(gKala, "1405/01/31")["LastDate"]);
            // Received in gInv before the issue: 10 + 10 = 20 units worth 1000 + 1200 = 2200.
            DataRow income = SanadKalaData.GetAllIncomeKala(gKala, gInv, "1405/03/01", gIssue, 134, year).Rows[0];
            Assert.Equal((20m, 2200m), ((decimal)income["TotalCount"], (decimal)income["SumPrice"]));
            // Without a warehouse the other warehouse's 5 for 500 is added, giving 25 units worth
            // 2700; the transfer out is not subtracted.
            income = SanadKalaData.GetAllIncomeKala(gKala, "1405/03/01", gIssue, 134, year).Rows[0];
            Assert.Equal((25m, 2700m), ((decimal)income["TotalCount"], (decimal)income["SumPrice"]));
            // An item with no ledger rows falls back to its KalaStandardPrice for the year and
            // warehouse, counted as 1 unit worth 77.
            Guid gUnpriced = NewKala(Fresh("K"));
            Scalar("INSERT INTO KalaStandardPrice (GKalaID, Price, FinancialYear, GInvId) VALUES (@K, 77, @Y, @I)", "@K", gUnpriced, "@Y", year, "@I", gInv);
            income = SanadKalaData.GetAllIncomeKala(gUnpriced, gInv, "1405/03/01", gIssue, 134, year).Rows[0];
            Assert.Equal((1m, 77m), ((decimal)income["TotalCount"], (decimal)income["SumPrice"]));
            // For the issue the result is 2200, the value of all that gInv received before it.
            Assert.Equal(2200m, SanadKalaData.SelectUnitPriceByData(year, "1405/03/01", gIssue, gInv, gKala, "", ""));
            // For the second receipt only the 01/10 receipt of 1000 comes before it.
            Assert.Equal(1000m, SanadKalaData.SelectUnitPriceByData(year, "1405/02/10", gReceipt2, gInv, gKala, "", ""));

            // Latest sale is 300 on 03/01 and latest receipt price is 120 on 02/10.
            KalaModel info = SanadKalaData.SelectBuySaleInfo(year, gKala, gInv);
            Assert.Equal((300m, "1405/03/01", 120m, "1405/02/10", 110m), (info.SelPrice, info.SelDate, info.BuyPrice, info.BuyDate, info.Amount));
            // Restricted to gCust, the purchase is the 01/10 receipt at 100, since the 02/10
            // receipt belongs to another customer.
            info = SanadKalaData.SelectBuySaleInfo(gKala, gCust);
            Assert.Equal((300m, "1405/03/01", 100m, "1405/01/10"), (info.SelPrice, info.SelDate, info.BuyPrice, info.BuyDate));
            // At 01/31 both earlier entries, 1000 / 10 and 500 / 5, are worth 100 a unit.
            Assert.Equal((120m, 100m), (KalaData.SelectLastKalaPrice(gKala, "1405/02/15"), KalaData.SelectLastKalaPrice(gKala, "1405/01/31")));
            // The expected average is (100 + 120 + 100) / 25 = 12.8, 25 being the units received
            // across warehouses.
            Assert.Equal((100m + 120m + 100m) / 25m, KalaData.SelectKalaAveragePrice(gKala, "1405/12/29"));

            // Prices computed by the pricing run are cleared: issues of order kind 10 only when asked.
            SanadKalaData.DeletePricing(year, "1405/01/01", "1405/12/29", false);
            decimal Total(Guid gOper) => (decimal)Scalar("SELECT TotalPrice FROM SanadKala WHERE GOperID = @G", "@G", gOper);
            // Without the flag the receipt keeps 1000 and the kind-10 issue keeps 550, while the
            // transfer row is set to 0.
            Assert.Equal((1000m, 550m, 0m), (Total(gReceipt1), Total(gIssue), Total(gTransfer)));
            // With the flag the kind-10 issue is cleared as well; the receipt keeps its price in
            // both calls.
            SanadKalaData.DeletePricing(year, "1405/01/01", "1405/12/29", true);
            Assert.Equal((1000m, 0m), (Total(gReceipt1), Total(gIssue)));

            Guid gCalcKept = Guid.NewGuid(), gCalcCleared = Guid.NewGuid();
            // Two rows in Calc.SanadKala priced 90, 90 and 9: one of kind 133 and one of kind 135.
            foreach (var (g, kind) in new[] { (gCalcKept, 133), (gCalcCleared, 135) })
                Scalar("INSERT INTO Calc.SanadKala (GSanadKalaID, GKalaID, GInvID, OperDate, OperKind, FinancialYear, TotalPrice, VaredePrice, UnitPrice) VALUES (@G, @K, @I, '1405/04/01', @Kind, @Y, 90, 90, 9)",
                    "@G", g, "@K", gKala, "@I", gInv, "@Kind", kind, "@Y", year);
            SanadKalaData.Delete_Calc_Pricing(year, "1405/01/01", "1405/12/29", false);
            decimal CalcPrices(Guid g) => (decimal)Scalar("SELECT TotalPrice + VaredePrice + UnitPrice FROM Calc.SanadKala WHERE GSanadKalaID = @G", "@G", g);
            // The kind-133 row keeps 90 + 90 + 9 = 189; all three prices of the kind-135 row are
            // zeroed.
            Assert.Equal((189m, 0m), (CalcPrices(gCalcKept), CalcPrices(gCalcCleared)));
        }

        [Fact]
        public void ItemsAreReadAndTheirMovementReported()
        {
            int year = FreshYear();
            string groupCode = FreshGroupCode();
            // gSecondGroup has no row of its own; only the link table ties gKala to it, which is
            // enough for the group filter below.
            Guid gGroup = NewGroup(groupCode), gSecondGroup = Guid.NewGuid(), gInv = NewInv(Fresh("W"));
            string kalaNo = Fresh("K");
            // gSlow gets a little movement, gUnmoved none at all.
            Guid gKala = NewKala(kalaNo, 1, gGroup), gSlow = NewKala(Fresh("K"), 1, gGroup), gUnmoved = NewKala(Fresh("K"), 1, gGroup);
            Scalar("INSERT INTO SecondKalaGroupToKala (GSecondKalaGroupID, GKalaID) VALUES (@S, @K)", "@S", gSecondGroup, "@K", gKala);

            // Config.sqlconstr is pointed at the test database before the KalaData readers that
            // follow.
            Config.sqlconstr = ConnectionString;
            int kalaID = (int)Scalar("SELECT KalaID FROM tblKala WHERE GKalaID = @G", "@G", gKala);
            Assert.Equal(gKala, (Guid)KalaData.SelectByID(kalaID).Rows.Cast<DataRow>().Single()["GKalaID"]);
            Assert.Equal(kalaNo, (string)KalaData.SelectBygKalaID(gKala).Rows.Cast<DataRow>().Single()["KalaNo"]);
            Assert.Empty(KalaData.SelectBygKalaID(Guid.NewGuid()).Rows);

            // Opening 1000 before the period; a purchase (receipt kind 1), a sale issue (order kind 1) with its invoice,
            // a purchase return (order kind 2) with its document, in the period.
            Guid gBuy = Guid.NewGuid(), gSaleIssue = Guid.NewGuid(), gReturn = Guid.NewGuid(), gSale = Guid.NewGuid();
            Scalar("INSERT INTO tblReceiptStock (GReceiptStockID, ReciveKindCode) VALUES (@R, 1)", "@R", gBuy);
            Scalar("INSERT INTO tblOrderStock (GOrderStockID, OrderKindCode) VALUES (@O, 1)", "@O", gSaleIssue);
            Scalar("INSERT INTO tblOrderStock (GOrderStockID, OrderKindCode, OrderStockDate, FinancialYear) VALUES (@O, 2, '1405/04/01', @Y)", "@O", gReturn, "@Y", year);
            Scalar("INSERT INTO tblOrderStockItems (GOrderStockID, GKalaID, GInvID, Quantityv1, UnitPrice) VALUES (@O, @K, @I, 1, 130)", "@O", gReturn, "@K", gKala, "@I", gInv);
            Scalar("INSERT INTO SaleFactorMaster (GSaleFactorMasterID, SaleFactorDate, AccYear) VALUES (@S, '1405/03/01', @Y)", "@S", gSale, "@Y", year);
            Scalar("INSERT INTO SaleFactorDetail (GSaleFactorMasterID, GKalaID, GInvID, Quantity, UnitPrice) VALUES (@S, @K, @I, 3, 200)", "@S", gSale, "@K", gKala, "@I", gInv);
            // A sale return into this warehouse, by its receipt.
            Guid gSaleReturn = Guid.NewGuid(), gReturnReceipt = Guid.NewGuid();
            Scalar("INSERT INTO tblReceiptStock (GReceiptStockID, ReciveKindCode, GInvID) VALUES (@R, 6, @I)", "@R", gReturnReceipt, "@I", gInv);
            Scalar("INSERT INTO SaleReturnFactorMaster (GSaleReturnFactorMasterID, GRecieptStockID, SaleReturnFactorDate, AccYear) VALUES (@S, @R, '1405/05/01', @Y)", "@S", gSaleReturn, "@R", gReturnReceipt, "@Y", year);
            Scalar("INSERT INTO SaleReturnFactorDetail (GSaleReturnFactorMasterID, GKalaID, Quantity, UnitPrice) VALUES (@S, @K, 1, 200)", "@S", gSaleReturn, "@K", gKala);
            // gKala: 10 for 1000 on 01/01 before the period, a purchase of 5 for 600, a sale issue
            // of 3 for 330 and a return issue of 1 for 120. gSlow: 10 in for 100 and 1 out for 10.
            Store(Entry(gKala, gInv, 133, Guid.NewGuid(), "1405/01/01", 10, 0, 1000, year), Entry(gKala, gInv, 133, gBuy, "1405/02/05", 5, 0, 600, year),
                Entry(gKala, gInv, 134, gSaleIssue, "1405/03/01", 0, 3, 330, year), Entry(gKala, gInv, 134, gReturn, "1405/04/01", 0, 1, 120, year),
                Entry(gSlow, gInv, 133, Guid.NewGuid(), "1405/02/01", 10, 0, 100, year), Entry(gSlow, gInv, 134, Guid.NewGuid(), "1405/03/01", 0, 1, 10, year));

            // The same totals must come out with no filter, with the second group and with the
            // warehouse.
            foreach (var (groups, gFilter) in new[] { ("", Guid.Empty), ("'" + gSecondGroup + "'", Guid.Empty), ("", gInv) })
            {
                var summary = KalaData.SelectGardeshKala(year, gFilter, groups, "1405/02/01", "1405/12/29").ToDictionary(r => r.OperKind);
                // Kind 1 is gKala's 1000 held before the period. Kind 4 picks up gSlow's receipt
                // of 100 and drops to 0 under the group filter, gSlow not being in that group.
                Assert.Equal((1000m, groups == "" ? 100m : 0m), (summary[1].PriceByBuy, summary[4].PriceByBuy));
                // Kind 11 sets the issue's ledger value 330 against the invoice's 3 × 200 = 600,
                // leaving 600 − 330 = 270.
                Assert.Equal((600m, 330m, 600m, 270m), (summary[2].PriceByBuy, summary[11].PriceByBuy, summary[11].PriceBySale, summary[11].RemainPrice));
                // Kind 12 sets the return issue's 120 against the return document's 1 × 130,
                // leaving 10.
                Assert.Equal((120m, 130m, 10m), (summary[12].PriceByBuy, summary[12].PriceBySale, summary[12].RemainPrice));
                // Kind 3 is the sale return, 1 × 200, tied to gInv through its receipt.
                Assert.Equal(200m, summary[3].PriceBySale);
            }
            // Another warehouse: none of these movements is its own.
            Guid gOtherInv = NewInv(Fresh("W"));
            // A warehouse with no movements gives 0 in every kind, and its detail lists for kinds
            // 1, 3, 11 and 12 are empty.
            Assert.All(KalaData.SelectGardeshKala(year, gOtherInv, "", "1405/02/01", "1405/12/29"), r => Assert.Equal((0m, 0m), (r.PriceByBuy, r.PriceBySale)));
            foreach (int operKind in new[] { 1, 3, 11, 12 })
                Assert.Empty(KalaData.SelectGardeshKalaDetail(year, operKind, gOtherInv, "", "1405/02/01", "1405/12/29"));
            Assert.Single(KalaData.SelectGardeshKalaDetail(year, 3, gInv, "", "1405/02/01", "1405/12/29"));
            // A group filter naming an unknown group removes the purchase from kind 2.
            Assert.Equal(0m, KalaData.SelectGardeshKala(year, Guid.Empty, "'" + Guid.NewGuid() + "'", "1405/02/01", "1405/12/29").Single(r => r.OperKind == 2).PriceByBuy);
            var opening = KalaData.SelectGardeshKalaDetail(year, 1, Guid.Empty, "", "1405/02/01", "1405/12/29").Single(r => r.GKalaId == gKala);
            Assert.Equal((kalaNo, "kg", 1000m), (opening.KalaNo, opening.Vahed, opening.PriceByBuy));
            var returned = KalaData.SelectGardeshKalaDetail(year, 12, Guid.Empty, "'" + gSecondGroup + "'", "1405/02/01", "1405/12/29").Single();
            Assert.Equal(("1405/04/01", 120m, 130m, 10m), (returned.OperDate, returned.PriceByBuy, returned.PriceBySale, returned.RemainPrice));
            // In the kind-11 detail the invoice line (0, 600) and the ledger issue (330, 0) are
            // separate rows, which sum to the summary's 330 and 600.
            Assert.Equal(new[] { (0m, 600m), (330m, 0m) }, KalaData.SelectGardeshKalaDetail(year, 11, Guid.Empty, "", "1405/02/01", "1405/12/29").Select(r => (r.PriceByBuy, r.PriceBySale)).OrderBy(p => p));

            // Slow-moving: no more than 2 went out since the first day of the period.
            string inv = "'" + gInv + "'";
            // gSlow issued 1 in the period, within the limit of 2, so it is listed with 10 in, 1
            // out, 9 left, its group and an operation name.
            List<KalaModel> raked = KalaData.SelectKalaRaked("1405/01/01", "1405/12/29", "1405/02/01", "1405/12/29", 2, false, inv, "", year);
            KalaModel slow = raked.Single(k => k.GKalaID == gSlow);
            Assert.Equal((gInv, 10m, 1m, 9m, groupCode, gGroup, "حواله انبار"), (slow.GInvID, slow.SumVarede, slow.SumSadere, slow.Remain, slow.GroupCode, slow.GGroupID, slow.OperKindName));
            // gKala issued 3 + 1 = 4 and is left out; gUnmoved has no rows and stays out while the
            // flag is false.
            Assert.DoesNotContain(raked, k => k.GKalaID == gKala || k.GKalaID == gUnmoved);
            // With "133" as the kind list only those rows count, and none of them issues anything,
            // so gKala appears with SumSadere 0.
            Assert.Contains(KalaData.SelectKalaRaked("1405/01/01", "1405/12/29", "1405/02/01", "1405/12/29", 2, false, inv, "133", year), k => k.GKalaID == gKala && k.SumSadere == 0);
            // With the flag true, items without movement are added, with an empty GInvID.
            Assert.Contains(KalaData.SelectKalaRaked("1405/01/01", "1405/12/29", "1405/02/01", "1405/12/29", 2, true, inv, "", year), k => k.GKalaID == gUnmoved && k.GInvID == Guid.Empty);
        }
    }
}
