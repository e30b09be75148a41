/*
 * Integration tests run the warehouse data-access classes against the database: warehouses, their
 * groups and users, opening stock, order points, negative stock, stock reports and company stamps
 * on transferred rows. Each test builds its own rows, through the class under test where that area
 * stores them and through Db.Row and Scalar otherwise, using codes from Fresh and FreshNumber and
 * a year from FreshYear. Most assertions filter on the keys a test created, so rows left by other
 * tests don't change the result. Ledger rows in SanadKala supply the stock movements, and many
 * expected values are sums traced from those rows.
 */
using System.Data;
using System.Data.SqlClient;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    // Run alone, after the other classes: the totals report reads a column of tblKalaAttributes for every attribute that
    // items use, so no other test may give an item a new attribute between the columns being added and the report.
    [CollectionDefinition(nameof(WarehouseTests), DisableParallelization = true), Collection(nameof(WarehouseTests))]
    public class WarehouseTests
    {
        /// <summary>
        /// One generator is shared by every test. Random is not thread-safe, so each use locks on
        /// it.
        /// </summary>
        static readonly Random Rnd = new Random();
        /// <summary>
        /// Next's upper bound is exclusive, so the result is always a nine-digit string from
        /// 100000000 to 999999998. That fits an int, which the negative-stock test relies on when
        /// it parses a warehouse code back with int.Parse.
        /// </summary>
        static string FreshNumber() { lock (Rnd) return Rnd.Next(100000000, 999999999).ToString(); }

        /// <summary>
        /// The name is derived from the code, e.g. code 123456789 gives "Inv 123456789", and
        /// assertions rebuild it the same way. Group and customer default to Guid.Empty.
        /// </summary>
        static InvModel NewInvModel(string code, Guid gGroup = default, Guid gCustomer = default) =>
            new InvModel { InvCode = code, InvName = "Inv " + code, GInvGroupID = gGroup, GCustomerID = gCustomer };

        /// <summary>
        /// A null code is replaced with a fresh number. The key returned by InvDAL.Insert is what
        /// the tests use from then on.
        /// </summary>
        static Guid NewInv(string code = null) => InvDAL.Insert(NewInvModel(code ?? FreshNumber()));

        // Items are stored as the items area stores them (KalaDAL.Insert); rows of other areas (users, accounts, item groups,
        // the stock ledger): plain SQL (Db.Row).
        static Guid NewKala(string kalaNo, Guid gGroup = default) => KalaDAL.Insert(Db.NewKala(kalaNo, "Kala " + kalaNo, gGroup, 0));

        /// <summary>
        /// Varede is the quantity received and Sadere the quantity issued, so the stock the queries
        /// report is their running difference. Every row gets OperKind 133, its own new GOperID and
        /// a fresh OperNo. The key Row returns lets a test read back the row's GOperID.
        /// </summary>
        static Guid Ledger(Guid gInv, Guid gKala, int year, string date, decimal varede, decimal sadere, string sefareshNo = "", decimal price = 0) =>
            Row("SanadKala", "GSanadKalaID", "GInvID", gInv, "GKalaID", gKala, "FinancialYear", year, "OperDate", date, "OperKind", 133, "GOperID", Guid.NewGuid(),
                "Varede", varede, "Sadere", sadere, "SefareshNo", sefareshNo, "TotalPrice", price, "OperNo", FreshNumber());

        [Fact]
        public void WarehousesAreStoredReadListedUpdatedClosedAndDeleted()
        {
            // A user with no warehouse rows yet; later assertions show which lookups still return
            // warehouses for it.
            Guid gUser = Row("TUA_User", "GuCode", "uName", Fresh("U"));
            Guid gAcc = Row("tblCoding", "GAccID", "AccCode", Fresh("C"), "AccName", "Stock account");
            Guid gTafzil = Row("tblSubDetailGroup", "GSubDetailID", "SubDetailCode", Fresh("T"), "SubDetailName", "Stock detail");
            Guid gCustomer = Row("tblCustomer", "GCustomerID", "CustNo", Fresh("P"), "CustName", "Contractor");
            string groupCode = Fresh("G");
            // The group's key is read back by its code, because the test needs the GInvGroupID and
            // does not take it from Insert.
            InvGroupDAL.Insert(groupCode, "Main stores");
            Guid gGroup = InvGroupDAL.SelectByInvGroupCode(groupCode).GInvGroupID;
            string codeA = FreshNumber(), codeB = FreshNumber();
            InvModel a = NewInvModel(codeA, gGroup, gCustomer);
            // The same detail row is used for both GTafzilID and GKasrTafzilID6, so "Stock detail"
            // appears twice in the expected tuple.
            a.GAccID = gAcc; a.GTafzilID = gTafzil; a.GKasrTafzilID6 = gTafzil; a.HavePeymankar = true;
            Guid gA = InvDAL.Insert(a), gB = NewInv(codeB);

            // Select returns the names joined from the group, account, detail and customer rows
            // along with the warehouse's own code and name.
            InvModel read = InvDAL.Select(gA);
            Assert.Equal((codeA, "Inv " + codeA, "Main stores", "Stock account", "Stock detail", "Stock detail", "Contractor"),
                (read.InvCode, read.InvName, read.InvGroupName, read.AccName, read.TafzilName, read.KasrTafzilName6, read.CustName));
            // NoCalc was never set on a, so it must read back false.
            Assert.True(read.HavePeymankar && !read.NoCalc);
            Assert.Contains(InvDAL.SelectAll(), i => i.GInvID == gB && i.InvCode == codeB);
            // gB is listed for gUser even though no InvUser row links them.
            Assert.Contains(InvDAL.SelectAll(gUser), i => i.GInvID == gB);
            // With a customer key the list narrows to the single warehouse stored with that
            // customer.
            Assert.Equal(new[] { gA }, InvDAL.SelectAll(gUser, gCustomer).Select(i => i.GInvID));
            // MarkUpdated stamps gA with a far-future date, so the date-filtered list can be
            // checked for gA alone: gB, not stamped, must be absent.
            MarkUpdated(gA, "9999/12/31");
            Assert.Contains(InvDAL.SelectAll("9999/12/31"), i => i.GInvID == gA);
            Assert.DoesNotContain(InvDAL.SelectAll("9999/12/31"), i => i.GInvID == gB);
            Assert.Equal(gB, InvDAL.SelectByInvCode(codeB).GInvID);
            Assert.Equal(gA, InvDAL.SelectByInvCode(codeA, gUser).GInvID);
            // The same code looked up for a second, newly created user returns null, so this
            // overload depends on the user key.
            Assert.Null(InvDAL.SelectByInvCode(codeA, Row("TUA_User", "GuCode", "uName", Fresh("U"))));
            // An unknown code gives null, not an exception.
            Assert.Null(InvDAL.SelectByInvCode(Fresh("X")));
            Assert.Equal(gA, InvDAL.SelectByGSubDetailID(gTafzil).GInvID);
            Assert.Equal(new[] { gA }, InvDAL.SelectByGTafzilID(gTafzil).Select(i => i.GInvID));
            // The balance listing carries the account and detail names as well.
            Assert.Contains(InvDAL.SelectAllBalance(), i => i.GInvID == gA && i.AccName == "Stock account" && i.TafzilName == "Stock detail");

            // Stock of an item in the user's warehouses, from the ledger, at least the asked quantity.
            int year = FreshYear();
            // Stock as of 1402/02/01: gA has 10 in and 3 out, which is 7. The 100 received on
            // 1402/05/01 is after the date and doesn't count. gB has 2.
            Guid gKala = NewKala(Fresh("K"));
            Ledger(gA, gKala, year, "1402/01/10", 10, 3, "S1");
            Ledger(gB, gKala, year, "1402/01/10", 2, 0, "S2");
            Ledger(gA, gKala, year, "1402/05/01", 100, 0, "S1");
            // The minimum quantity is 5, so only gA (7) qualifies and gB (2) is dropped.
            InvModel stocked = Assert.Single(InvDAL.SelectAllWithKalaMojodi(gUser, gKala, 5, year, "1402/02/01", false));
            Assert.Equal((gA, 7m), (stocked.GInvID, stocked.KalaMojodi));
            // With the last argument true and minimum 1, stock is split by order number: S1 holds
            // gA's 7 and S2 holds gB's 2.
            Assert.Equal(new[] { ("S1", 7m), ("S2", 2m) }, InvDAL.SelectAllWithKalaMojodi(gUser, gKala, 1, year, "1402/02/01", true).Select(i => (i.SefareshNo, i.KalaMojodi)).OrderBy(s => s.SefareshNo));

            read.InvName = "renamed";
            // read is the model loaded earlier, so only the name changes and the joined keys are
            // written back unchanged.
            InvDAL.Update(read);
            InvModel c = NewInvModel(FreshNumber());
            // For a new model InsertUpdate returns the new key. It is stored in c so the list call
            // below updates this row instead of adding another.
            c.GInvID = InvDAL.InsertUpdate(c);
            InvModel b = InvDAL.Select(gB);
            b.NoCalc = true;
            // For an existing warehouse InsertUpdate returns the same key instead of inserting.
            Assert.Equal(gB, InvDAL.InsertUpdate(b));
            c.InvName = "synced";
            // The list overload updates c and inserts the second, new model in one call.
            InvDAL.InsertUpdate(new List<InvModel> { c, NewInvModel(FreshNumber()) });
            // The close date is written to warehouses in general, not to a chosen key; gA is
            // checked below.
            InvDAL.UpdateCloseInv("1402/12/29");
            Assert.Equal(("renamed", true, "synced"), (InvDAL.Select(gA).InvName, InvDAL.Select(gB).NoCalc, InvDAL.Select(c.GInvID).InvName));
            Assert.Equal("1402/12/29", Scalar("SELECT CloseInvDate FROM tblInv WHERE GInvID = @G", "@G", gA));
            InvDAL.Delete(gB);
            // After Delete, Select returns null instead of throwing.
            Assert.Null(InvDAL.Select(gB));
        }

        [Fact]
        public void WarehousesAreImportedFromTheirExcelSheet()
        {
            string known = FreshNumber(), added = FreshNumber();
            Guid gKnown = NewInv(known);
            // The staging table is emptied first, so the count below covers only the two rows
            // inserted here.
            InvDAL.EmptyInvExcel();
            // The first sheet row repeats an existing code with a new name, and the second brings
            // a code not yet stored.
            foreach (var (code, name) in new[] { (known, "from sheet"), (added, "new from sheet") })
                Scalar("INSERT INTO InvExcel ([کد انبار], [نام انبار]) VALUES (@Code, @Name)", "@Code", code, "@Name", name);

            // Both rows are applied: the known warehouse is renamed and the new code is inserted.
            Assert.Equal(2, InvDAL.FillDataFromInvExcel());
            Assert.Equal("from sheet", InvDAL.Select(gKnown).InvName);
            Assert.Equal("new from sheet", InvDAL.SelectByInvCode(added).InvName);
            // Emptying afterwards leaves the staging table empty for the next import.
            InvDAL.EmptyInvExcel();
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM InvExcel"));
        }

        [Fact]
        public void WarehousesGroupsAndUsersAreCopiedToAnotherDatabase()
        {
            string groupCode = Fresh("G");
            InvGroupDAL.Insert(groupCode, "Copied group");
            InvGroupModel group = InvGroupDAL.SelectByInvGroupCode(groupCode);
            InvModel inv = InvDAL.Select(InvDAL.Insert(NewInvModel(FreshNumber(), group.GInvGroupID)));
            var user = new InvUserModel { GInvID = inv.GInvID, GuCode = Guid.NewGuid() };
            // The second database is reached through the same server settings with only the
            // catalog changed.
            string other = new SqlConnectionStringBuilder(ConnectionString) { InitialCatalog = "Inventory2" }.ConnectionString;

            // Each copy runs twice, and the single user expected below shows the second pass adds
            // no duplicate rows.
            for (int i = 0; i < 2; i++)
            {
                // The group is copied before the warehouse so that the copy's group name can be
                // read in the other database.
                InvGroupDAL.InsertToOtherDB(new List<InvGroupModel> { group }, other);
                InvDAL.InsertToOtherDB(new List<InvModel> { inv }, other);
                InvUserDAL.InsertToOtherDB(new List<InvUserModel> { user }, other);
            }

            // DatabaseName makes Select read from the copy; the group name comes from the copied
            // group row.
            InvModel copy = InvDAL.Select(inv.GInvID, DatabaseName: "Inventory2");
            Assert.Equal((inv.InvCode, inv.InvName, "Copied group"), (copy.InvCode, copy.InvName, copy.InvGroupName));
            Assert.Equal(new[] { user.GuCode }, InvUserDAL.SelectByGInvID(inv.GInvID, DatabaseName: "Inventory2").Select(u => u.GuCode));
        }

        [Fact]
        public void WarehouseGroupsAreStoredReadListedUpdatedAndDeletedWhenUnused()
        {
            string used = Fresh("G"), spare = Fresh("G");
            InvGroupDAL.Insert(used, "Used group");
            InvGroupDAL.Insert(spare, "Spare group");
            InvGroupModel usedGroup = InvGroupDAL.SelectByInvGroupCode(used), spareGroup = InvGroupDAL.SelectByInvGroupCode(spare);
            // Only the used group gets a warehouse, so CanDelete can be checked both ways.
            InvDAL.Insert(NewInvModel(FreshNumber(), usedGroup.GInvGroupID));

            Assert.Equal(("Used group", usedGroup.InvGroupID), (InvGroupDAL.Select(usedGroup.GInvGroupID).InvGroupName, InvGroupDAL.Select(usedGroup.GInvGroupID).InvGroupID));
            Assert.Contains(InvGroupDAL.SelectAll(), g => g.GInvGroupID == spareGroup.GInvGroupID && g.InvGroupCode == spare);
            // A group that a warehouse points to cannot be deleted; a group with no warehouses
            // can.
            Assert.False(InvGroupDAL.CanDelete(usedGroup));
            Assert.True(InvGroupDAL.CanDelete(spareGroup));

            // Update takes the code, the new name and the key of the row to change.
            InvGroupDAL.Update(spare, "Renamed group", spareGroup.GInvGroupID);
            Assert.Equal("Renamed group", InvGroupDAL.Select(spareGroup.GInvGroupID).InvGroupName);
            InvGroupDAL.Delete(spareGroup.GInvGroupID);
            Assert.Null(InvGroupDAL.Select(spareGroup.GInvGroupID));
            // After Delete neither the key nor the code finds the group.
            Assert.Null(InvGroupDAL.SelectByInvGroupCode(spare));
        }

        [Fact]
        public void WarehouseUsersAreStoredListedAndDeleted()
        {
            // Users are stored after the warehouses, so that they are given only the warehouses stored for them here.
            string name = Fresh("U");
            Guid gA = NewInv(), gB = NewInv();
            Guid gUser = Row("TUA_User", "GuCode", "uName", name, "uTitle", "Storekeeper");
            var users = new List<InvUserModel> { new InvUserModel { GInvID = gA, GuCode = gUser }, new InvUserModel { GInvID = gB, GuCode = gUser } };
            // The same two links are inserted twice. The single row per warehouse expected below
            // shows duplicates are not stored.
            InvUserDAL.Insert(users);
            InvUserDAL.Insert(users);

            // Only the two warehouses made here are kept, so links the user may have elsewhere
            // don't affect the check.
            List<InvUserModel> ofUser = InvUserDAL.SelectAllByGuCode(gUser).Where(u => u.GInvID == gA || u.GInvID == gB).ToList();
            Assert.Equal(new[] { gA, gB }.OrderBy(g => g), ofUser.Select(u => u.GInvID).OrderBy(g => g));
            // Each link carries the user's name and title joined from TUA_User.
            Assert.All(ofUser, u => Assert.Equal((name, "Storekeeper"), (u.uName, u.uTitle)));
            InvUserModel ofA = Assert.Single(InvUserDAL.SelectByGInvID(gA), u => u.GuCode == gUser);
            // The link also carries the warehouse code joined from tblInv.
            Assert.Equal(InvDAL.Select(gA).InvCode, ofA.InvCode);
            Assert.Contains(InvUserDAL.SelectAll(), u => u.GInvUserID == ofA.GInvUserID && u.GuCode == gUser);

            // Delete takes the rows to remove; only gA's link goes and gB's stays.
            InvUserDAL.Delete(new List<InvUserModel> { ofA });
            Assert.DoesNotContain(InvUserDAL.SelectByGInvID(gA), u => u.GuCode == gUser);
            // DeleteByGInvID removes every user link of the warehouse.
            InvUserDAL.DeleteByGInvID(gB);
            Assert.Empty(InvUserDAL.SelectByGInvID(gB));
        }

        static Guid NewKalaGroup(string code) => Row("KalaGroup", "GGroupID", "GroupCode", code, "GroupName", "Group " + code);

        /// <summary>
        /// Argument values are derived from the order point: for 5 the maximum stock is 15, the
        /// fixed order amount 10, the amount type 1 and the buying deadline 7, as the order-point
        /// test reads back.
        /// </summary>
        static Guid NewOrderPoint(Guid gInv, Guid gKala, decimal orderPoint) =>
            KalaOrderPointDAL.Insert(orderPoint, orderPoint * 3, false, 1, orderPoint * 2, Guid.Empty, gInv, gKala, Guid.Empty, 7);

        [Fact]
        public void OpeningStockIsStoredListedCarriedOverAndDeleted()
        {
            int year = FreshYear();
            string kalaNoA = Fresh("K"), kalaNoB = Fresh("K");
            Guid gGroup = NewKalaGroup(FreshGroupCode()), gInv = NewInv(), gOtherInv = NewInv();
            Guid gKalaA = NewKala(kalaNoA, gGroup), gKalaB = NewKala(kalaNoB, gGroup);
            // 5 units costing 50, so the row reads back with a unit price of 10 (50 / 5).
            Guid rowA = InvKalaDAL.Insert(5, 50, 5, 50, 1, 0, 5, year, "R1", "S1", Guid.Empty, gGroup, gInv, gKalaA, Guid.Empty, 0);
            Guid rowB = InvKalaDAL.Insert(2, 10, 2, 10, 0, 0, 2, year, "", "", Guid.Empty, gGroup, gInv, gKalaB, Guid.Empty, 0);

            InvKalaEntity read = InvKalaDAL.Select(rowA);
            Assert.Equal((5m, 50m, 10m, year, "S1", gKalaA, kalaNoA, "Kala " + kalaNoA, "pcs"),
                (read.FirstAmount, read.FirstPrice, read.UnitPrice, read.FinancialYear, read.SefareshNo, read.GKalaID, read.KalaNo, read.KalaName, read.Vahed1));
            // Both rows belong to gInv in this year, compared in key order.
            Assert.Equal(new[] { rowA, rowB }.OrderBy(r => r), InvKalaDAL.SelectByGInvID(gInv, year).Select(r => r.GInvKalaId).OrderBy(r => r));
            Assert.Equal(new[] { 2m }, InvKalaDAL.SelectByGKalaID(gKalaB).Select(r => r.FirstAmount));
            Assert.Contains(InvKalaDAL.SelectAll(), r => r.GInvKalaId == rowB && r.GroupName == read.GroupName);
            // The top lookup returns one of the warehouse's rows, as a nullable key.
            Assert.Contains((Guid)InvKalaDAL.SelectByGInvIDTop(gInv), new[] { rowA, rowB });
            Assert.Equal(rowA, InvKalaDAL.SelectByGKalaIDTop(gKalaA));
            // A warehouse with no opening stock rows gives null.
            Assert.Null(InvKalaDAL.SelectByGInvIDTop(gOtherInv));
            Assert.Equal(new[] { kalaNoA, kalaNoB }.OrderBy(k => k), InvKalaDAL.SelectByGGroupID(gGroup).Select(k => k.KalaNo).OrderBy(k => k));
            // The transfer list for the year includes both rows of gInv.
            Assert.Equal(2, InvKalaDAL.SelectAllForTransfer(year).Count(r => r.GInvID == gInv));
            // Only rowB gets the far-future stamp, so the partition lookup by that date returns
            // gKalaB alone.
            MarkUpdated(rowB, "9999/12/31");
            Assert.Equal(new[] { gKalaB }, InvKalaDAL.SelectLastMojodiByPartition(year, gInv, 0, "9999/12/31").Select(r => r.GKalaID));

            // Opening stock stored with its ledger rows, and stock remaining at the year's end carried over.
            InvKalaDAL.InsertUpdate(new List<InvKalaEntity> {
                new InvKalaEntity { GInvID = gOtherInv, GKalaID = gKalaA, FirstAmount = 4, UnitPrice = 3, FinancialYear = year },
                new InvKalaEntity { GInvID = gOtherInv, GKalaID = gKalaB, FirstAmount = 0, UnitPrice = 3, FinancialYear = year } });
            // Issues 1 unit of A from gOtherInv, so the stock left there is 4 - 1 = 3.
            Guid gIssue = Ledger(gOtherInv, gKalaA, year, "1402/03/01", 0, 1);
            // The issue's operation key is read back to show how SelectByKalaID excludes a
            // document's own rows.
            Guid gIssueOper = (Guid)Scalar("SELECT GOperID FROM SanadKala WHERE GSanadKalaID = @G", "@G", gIssue);
            // With an unrelated operation key the issue counts, giving 4 - 1 = 3. With the issue's
            // own operation key and kind 133 its row is left out, giving 4.
            Assert.Equal((3m, 4m), (InvKalaDAL.SelectByKalaID(gKalaA, gOtherInv, year, Guid.NewGuid(), 133, "1402/12/29"),
                InvKalaDAL.SelectByKalaID(gKalaA, gOtherInv, year, gIssueOper, 133, "1402/12/29")));
            // Only A's row was stored: B had a FirstAmount of 0. FirstPrice is amount times unit
            // price, 4 × 3 = 12.
            Assert.Equal(new[] { (12m, 4m) }, InvKalaDAL.SelectByGInvID(gOtherInv, year).Select(r => (r.FirstPrice, r.FirstAmount)));
            // Stock left at the year's end is 3 for A in gOtherInv, and it carries the item's
            // group.
            InvKalaEntity last = Assert.Single(InvKalaDAL.SelectLastMojodi(year), r => r.GInvID == gOtherInv);
            Assert.Equal((gKalaA, 3m, gGroup), (last.GKalaID, last.FirstAmount, last.GGroupID));
            var carried = new List<SanadKalaModel> { new SanadKalaModel { GInvID = gInv, GKalaID = gKalaA, FinancialYear = year + 1, Remain = 3, TotalPrice = 30 } };
            // Carried twice, and the next year's opening amount becomes 6, so each call adds the
            // remaining 3 to the existing row instead of replacing it.
            InvKalaDAL.Update_From_InvPricing(carried);
            InvKalaDAL.Update_From_InvPricing(carried);
            Assert.Equal(new[] { 6m }, InvKalaDAL.SelectByGInvID(gInv, year + 1).Select(r => r.FirstAmount));
            // Nothing moves in the next year, so SelectByKalaID returns the opening amount 6
            // unchanged.
            Assert.Equal(6m, InvKalaDAL.SelectByKalaID(gKalaA, gInv, year + 1, Guid.Empty, 0, "1403/01/01"));

            InvKalaDAL.Update(7, 70, 7, 70, 0, 0, 7, year, "", "", rowB, Guid.Empty, gGroup, gInv, gKalaB);
            // 7 units costing 70 gives a unit price of 10 again.
            Assert.Equal((7m, 10m), (InvKalaDAL.Select(rowB).FirstAmount, InvKalaDAL.Select(rowB).UnitPrice));
            InvKalaDAL.Delete(rowB);
            Assert.Null(InvKalaDAL.Select(rowB));
            // Removing A's rows leaves gInv with no opening stock, since rowB is already gone.
            InvKalaDAL.DeleteByGKalaID(gKalaA);
            Assert.Null(InvKalaDAL.SelectByGInvIDTop(gInv));
            InvKalaDAL.DeleteAll(year);
            // A fresh row is stored only so that DeleteByGInvID has something to remove.
            InvKalaDAL.Insert(1, 1, 1, 1, 0, 0, 1, year, "", "", Guid.Empty, gGroup, gOtherInv, gKalaB, Guid.Empty, 0);
            InvKalaDAL.DeleteByGInvID(gOtherInv);
            Assert.Null(InvKalaDAL.SelectByGInvIDTop(gOtherInv));
            // The opening stock of A in gOtherInv is gone but the issue of 1 remains, so the stock
            // reads 0 - 1 = -1.
            Assert.Equal(-1m, InvKalaDAL.SelectByKalaID(gKalaA, gOtherInv, year, Guid.Empty, 0, "1402/12/29"));
        }

        [Fact]
        public void OpeningStockIsImportedFromItsExcelSheet()
        {
            int year = FreshYear();
            string code = FreshNumber(), kalaNoA = Fresh("K"), kalaNoB = Fresh("K");
            Guid gInv = NewInv(code), gKalaA = NewKala(kalaNoA), gKalaB = NewKala(kalaNoB);
            // B has an order point but no opening stock row; the sheet below still lists it, with
            // 0.
            NewOrderPoint(gInv, gKalaA, 1);
            NewOrderPoint(gInv, gKalaB, 1);
            InvKalaDAL.Insert(5, 50, 5, 50, 0, 0, 5, year, "", "", Guid.Empty, Guid.Empty, gInv, gKalaA, Guid.Empty, 0);

            // The sheet lists every item of the warehouse with its opening stock of the year.
            DataRow[] sheet = InvKalaDAL.SelectAllByInvForExcel(year).Tables[0].Rows.Cast<DataRow>().Where(r => (string)r["کد انبار"] == code).ToArray();
            // A shows its stored 5 and B shows 0.
            Assert.Equal(new[] { (kalaNoA, 5m), (kalaNoB, 0m) }.OrderBy(r => r.Item1),
                sheet.Select(r => ((string)r["کد کالا"], Convert.ToDecimal(r["مقدار اول دوره"]))).OrderBy(r => r.Item1));

            // The staging table is emptied before the new amounts are written, so only these two
            // rows are imported.
            InvKalaDAL.EmptyInvKalaExcel();
            foreach (var (gKala, amount, price) in new[] { (gKalaA, 8m, 2m), (gKalaB, 3m, 4m) })
                Scalar("INSERT INTO InvKalaExcel (GINVID, [کد انبار], GKALAID, [مقدار اول دوره], [مبلغ واحد], [سال]) VALUES (@I, @C, @K, @A, @P, @Y)",
                    "@I", gInv, "@C", code, "@K", gKala, "@A", amount, "@P", price, "@Y", year);
            // The import returns 3 for the two sheet rows.
            Assert.Equal(3, InvKalaDAL.FillDataFromInvKalaExcel());
            InvKalaDAL.EmptyInvKalaExcel();

            // The sheet replaces A's 5 with 8. Prices are amount times unit price: 8 × 2 = 16 for
            // A and 3 × 4 = 12 for B.
            Assert.Equal(new[] { (kalaNoA, 8m, 16m), (kalaNoB, 3m, 12m) }.OrderBy(r => r.Item1),
                InvKalaDAL.SelectByGInvID(gInv, year).Select(r => (r.KalaNo, r.FirstAmount, r.FirstPrice)).OrderBy(r => r.Item1));
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM InvKalaExcel"));
        }

        [Fact]
        public void OrderPointsAreStoredPerWarehouseAndItemAndItemsUnderThemListed()
        {
            int year = FreshYear();
            Guid gInv = NewInv(), gOtherInv = NewInv(), gUser = Row("TUA_User", "GuCode", "uName", Fresh("U"));
            // The user is linked to gInv only, so the under-order-point list covers gInv's stock
            // and not gOtherInv's.
            InvUserDAL.Insert(new List<InvUserModel> { new InvUserModel { GInvID = gInv, GuCode = gUser } });
            string kalaNoA = Fresh("K");
            Guid gKalaA = NewKala(kalaNoA, NewKalaGroup(FreshGroupCode())), gKalaB = NewKala(Fresh("K")), gKalaC = NewKala(Fresh("K"));
            // Before any order point exists the warehouse is not reported as holding A.
            Assert.False(KalaOrderPointDAL.InvHaveKala(gKalaA, gInv));
            Guid opA = NewOrderPoint(gInv, gKalaA, 5), opB = NewOrderPoint(gInv, gKalaB, 1);
            // InsertGroup stores a list; here it gives A an order point of 2 in the other
            // warehouse.
            KalaOrderPointDAL.InsertGroup(new List<KalaOrderPointModel> { new KalaOrderPointModel { GInvID = gOtherInv, GKalaID = gKalaA, OrderPoint = 2, BuyDeadLine = 3 } });

            Assert.True(KalaOrderPointDAL.InvHaveKala(gKalaA, gInv));
            KalaOrderPointModel read = Assert.Single(KalaOrderPointDAL.SelectByGInvID(gInv), o => o.GKalaOrderPointId == opA);
            // The values derived in NewOrderPoint read back, with the item number and warehouse
            // code joined.
            Assert.Equal((5m, 15m, 10m, (byte)1, 7, kalaNoA, InvDAL.Select(gInv).InvCode), (read.OrderPoint, read.MaxInventory, read.OrderAmountFixed, read.OrderAmountTypeCode, read.BuyDeadLine, read.KalaNo, read.InvCode));
            Assert.Equal(new[] { opA, opB }.OrderBy(o => o), KalaOrderPointDAL.SelectByGInvID(gInv).Select(o => o.GKalaOrderPointId).OrderBy(o => o));
            Assert.Contains(KalaOrderPointDAL.SelectAll(), o => o.GInvID == gOtherInv && o.GKalaID == gKalaA && o.OrderPoint == 2);
            Assert.Contains((Guid)KalaOrderPointDAL.SelectByGInvIDTop(gInv), new[] { opA, opB });
            // For one item, each warehouse's order point is listed: 5 in gInv and 2 in gOtherInv.
            Assert.Equal(new[] { (gInv, 5m), (gOtherInv, 2m) }.OrderBy(o => o.Item2), InvOrderPointDAL.Select(gKalaA).Select(o => (o.GInvID, o.OrderPoint)).OrderBy(o => o.Item2));

            // Items whose stock in the user's warehouses is at or under their order point.
            Ledger(gInv, gKalaA, year, "1402/01/01", 4, 0);
            // B's stock of 9 is above its order point of 1, so B is not listed yet.
            Ledger(gInv, gKalaB, year, "1402/01/01", 9, 0);
            // A's stock of 4 is under its order point of 5, so A is the only item listed.
            KalaUnderOrderPointModel under = Assert.Single(KalaUnderOrderPointDAL.Select(year, gUser));
            Assert.Equal((opA, gKalaA, 4m, 5m, 10m, 0m), (under.GKalaOrderPointId, under.GKalaID, under.Mojodi, under.OrderPoint, under.OrderAmountFixed, under.AmountInWay));
            under.DescGuCode = gUser; under.DescDate = "1402/01/02"; under.DescDesc = "ordered";
            // Update stores the note, date and user on the order point; Select returns them below.
            KalaUnderOrderPointDAL.Update(under);
            Assert.Equal(("1402/01/02", "ordered", gUser), (KalaUnderOrderPointDAL.Select(year, gUser)[0].DescDate, KalaUnderOrderPointDAL.Select(year, gUser)[0].DescDesc, KalaUnderOrderPointDAL.Select(year, gUser)[0].DescGuCode));
            // On its way: what was bought less what was received, of each item alone (A: 10 bought, 4 received; B: nothing; C: 2 bought).
            Guid gPayA = Row("FOPayKala", "GFOPayKalaID", "GKalaID", gKalaA, "QuantityV1", 10m);
            Row("tblReceiptStockItem", "GReceiptStockItemID", "GReceiptStockID", Guid.NewGuid(), "GKalaID", gKalaA, "Quantityv1", 4m, "GFOPayKalaID", gPayA);
            Row("FOPayKala", "GFOPayKalaID", "GKalaID", gKalaC, "QuantityV1", 2m);
            // Issuing all 9 of B brings its stock to 0, under its order point of 1, so B joins the
            // list.
            Ledger(gInv, gKalaB, year, "1402/01/03", 0, 9);
            // A is 10 bought less 4 received, so 6. B has nothing bought, so 0. C has no order
            // point in gInv and is not listed.
            Assert.Equal(new[] { (gKalaA, 6m), (gKalaB, 0m) }.OrderBy(u => u.Item1), KalaUnderOrderPointDAL.Select(year, gUser).Select(u => (u.GKalaID, u.AmountInWay)).OrderBy(u => u.Item1));
            Row("tblReceiptStockItem", "GReceiptStockItemID", "GReceiptStockID", Guid.NewGuid(), "GKalaID", gKalaA, "Quantityv1", 3m, "GFOPayKalaID", gPayA);
            // A second receipt of 3 against the same purchase line gives 10 - 4 - 3 = 3.
            Assert.Equal(3m, KalaUnderOrderPointDAL.Select(year, gUser).Single(u => u.GKalaID == gKalaA).AmountInWay);

            // Incoming document lines add an order point where the warehouse has none.
            KalaOrderPointDAL.UpdateFromSanadKala(new List<SanadKalaEntity> {
                new SanadKalaEntity { GInvID = gInv, GKalaID = gKalaA, Varede = 1 }, new SanadKalaEntity { GInvID = gInv, GKalaID = gKalaC, Varede = 1 } });
            // A already had an order point in gInv, so only C is added, giving A, B and C.
            Assert.Equal(3, KalaOrderPointDAL.SelectByGInvID(gInv).Count);
            // opB is overwritten with an order point of 8 and a buying deadline of 4.
            KalaOrderPointDAL.Update(8, 9, true, 2, 3, opB, Guid.Empty, gInv, gKalaB, Guid.Empty, 4);
            // An empty key makes InsertUpdate insert, here for B in the other warehouse.
            Guid opNew = KalaOrderPointDAL.InsertUpdate(Guid.Empty, 6, 6, false, 0, 6, Guid.Empty, gOtherInv, gKalaB, Guid.Empty);
            // With an existing key InsertUpdate updates that row and returns the same key.
            Assert.Equal(opA, KalaOrderPointDAL.InsertUpdate(opA, 11, 12, false, 0, 13, Guid.Empty, gInv, gKalaA, Guid.Empty));
            Assert.Equal(new[] { (gKalaA, 11m), (gKalaB, 8m) }.OrderBy(o => o.Item2),
                KalaOrderPointDAL.SelectByGInvID(gInv).Where(o => o.GKalaID != gKalaC).Select(o => (o.GKalaID, o.OrderPoint)).OrderBy(o => o.Item2));
            Assert.Contains(InvOrderPointDAL.Select(gKalaB), o => o.GInvID == gOtherInv && o.OrderPoint == 6);

            KalaOrderPointDAL.Delete(opNew);
            // DeleteByGKalaID removes C's order point that UpdateFromSanadKala added in gInv.
            KalaOrderPointDAL.DeleteByGKalaID(gKalaC);
            // With opNew deleted, only gInv's order point for B remains.
            Assert.Equal(new[] { gInv }, InvOrderPointDAL.Select(gKalaB).Select(o => o.GInvID));
            KalaOrderPointDAL.DeleteByGInvID(gInv);
            Assert.Null(KalaOrderPointDAL.SelectByGInvIDTop(gInv));
        }

        [Fact]
        public void ItemsWithNegativeStockAreListedWithTheDocumentThatTookThemUnderZero()
        {
            int year = FreshYear();
            string code = FreshNumber(), kalaNoA = Fresh("K"), kalaNoB = Fresh("K");
            Guid gGroup = NewKalaGroup(FreshGroupCode()), gInv = NewInv(code), gUser = Row("TUA_User", "GuCode", "uName", Fresh("U"));
            InvUserDAL.Insert(new List<InvUserModel> { new InvUserModel { GInvID = gInv, GuCode = gUser } });
            Guid gKalaA = NewKala(kalaNoA, gGroup), gKalaB = NewKala(kalaNoB, gGroup);
            // Nothing is stored yet for the fresh year, so the check is false.
            Assert.False(KalaBaMojodieManfiDAL.ExistKalaUnderOrderPoint(year));
            Ledger(gInv, gKalaA, year, "1402/01/01", 5, 0, "S1");
            Ledger(gInv, gKalaA, year, "1402/02/01", 0, 8, "S1");
            Ledger(gInv, gKalaA, year, "1402/03/01", 10, 0, "S1");
            Ledger(gInv, gKalaB, year, "1402/01/01", 0, 1);
            NewOrderPoint(gInv, gKalaB, 0);
            // After the rows above, B stands at -1 with an order point of 0, and the check turns
            // true.
            Assert.True(KalaBaMojodieManfiDAL.ExistKalaUnderOrderPoint(year));

            // As of 1402/02/15, A is 5 - 8 = -3, since the 10 received on 1402/03/01 is after that
            // date, and B is -1.
            List<KalaBaMojodieManfiModel> negative = KalaBaMojodieManfiDAL.Select("", "", gGroup, gInv, "1402/02/15", year, "", "");
            Assert.Equal(new[] { (kalaNoA, -3m), (kalaNoB, -1m) }.OrderBy(n => n.Item1), negative.Select(n => (n.KalaNo, n.Mojodi)).OrderBy(n => n.Item1));
            // InvCode comes back as a number, so it is compared with the parsed code.
            Assert.All(negative, n => Assert.Equal((int.Parse(code), gGroup, (Guid?)gInv), (n.InvCode, n.GGroupID, n.GInvID)));
            // Filtering on order number S1 keeps A alone, because B's ledger row has no order
            // number.
            Assert.Equal(new[] { kalaNoA }, KalaBaMojodieManfiDAL.Select("", "", gGroup, gInv, "1402/02/15", year, "S1", "").Select(n => n.KalaNo));
            // With B's number as both ends of the range, only B is returned, still at -1 at the
            // year's end.
            DataTable table = KalaBaMojodieManfiDAL.selectByDataSet(kalaNoB, kalaNoB, gGroup, gInv, "", "1402/12/29", year, "", "").Tables[0];
            Assert.Equal((kalaNoB, -1m), ((string)Assert.Single(table.Rows.Cast<DataRow>())["KalaNo"], (decimal)table.Rows[0]["mojodi"]));

            // Running stock by document: where it first falls under zero.
            VirtualSanadKalaModel fell = Assert.Single(KalaBaMojodieManfiDAL.SelectNagativeMojodi(year, "1402/01/01", "1402/12/29", gInv, Guid.Empty, kalaNoA, kalaNoA, "", "", gUser));
            Assert.Equal((gKalaA, "1402/02/01", -3m), (fell.GKalaID, fell.OperDate, fell.SumRemain));
            Assert.Equal(new[] { (kalaNoA, "1402/02/01", -3m), (kalaNoB, "1402/01/01", -1m) }.OrderBy(n => n.Item1),
                KalaBaMojodieManfiDAL.SelectNagativeMojodi(year, gInv).Select(n => (n.KalaNo, n.OperDate, n.SumRemain)).OrderBy(n => n.Item1));
            // SaleQuantity is the issue that took the item under zero: 8 for A and 1 for B.
            Assert.Equal(new[] { (kalaNoA, 8m, -3m), (kalaNoB, 1m, -1m) }.OrderBy(n => n.Item1),
                KalaBaMojodieManfiDAL.SelectNagativeForReciept(year).Select(n => (n.KalaNo, n.SaleQuantity, n.SumRemain)).OrderBy(n => n.Item1));
        }

        [Fact]
        public void StockReportsByWarehouseGroupAddUpTheLedgerAndTheReservations()
        {
            int year = FreshYear();
            string code = FreshNumber(), kalaNoA = Fresh("K"), kalaNoB = Fresh("K"), groupCode = FreshGroupCode();
            Guid gGroup = NewKalaGroup(groupCode), gInv = NewInv(code), gUser = Row("TUA_User", "GuCode", "uName", Fresh("U"));
            InvUserDAL.Insert(new List<InvUserModel> { new InvUserModel { GInvID = gInv, GuCode = gUser } });
            Guid gKalaA = NewKala(kalaNoA, gGroup), gKalaB = NewKala(kalaNoB, gGroup);
            NewOrderPoint(gInv, gKalaA, 1);
            NewOrderPoint(gInv, gKalaB, 1);
            Ledger(gInv, gKalaA, year, "1402/01/05", 10, 0, "", 100);
            Ledger(gInv, gKalaA, year, "1402/03/05", 5, 0, "", 60);
            Ledger(gInv, gKalaA, year, "1402/03/09", 0, 3, "", 30);
            Ledger(gInv, gKalaB, year, "1402/03/05", 2, 0, "", 8);
            // A standard price of 7 for A gives the standard value of the remaining stock in the
            // reports below.
            Row("KalaStandardPrice", "GKalaStandardPriceID", "GKalaID", gKalaA, "FinancialYear", year, "Price", 7, "GInvId", gInv);
            Guid gType = Row("InvKalaType", "GInvKalaTypeID", "InvKalaTypeName", "Goods");
            // The item type is set for every item of the group at once, through its integer key.
            Scalar("UPDATE tblKala SET InvKalaTypeID = (SELECT InvKalaTypeID FROM InvKalaType WHERE GInvKalaTypeID = @T) WHERE GGroupID = @G", "@T", gType, "@G", gGroup);
            Guid gCustomer = Row("tblCustomer", "GCustomerID", "CustNo", Fresh("C"), "CustName", "Buyer", "Phone", "021");
            // A pre-invoice reserving 2 of A; its status code is 4 and its year matches the
            // ledger's.
            Guid gPreFactor = Row("PreFactorMaster", "GPreFactorMasterID", "PreFactorNo", "P1", "PreFactorDate", "1402/03/10", "PreFactorStatusCode", 4, "AccYear", year, "GCustomerID", gCustomer);
            Row("PreFactorDetail", "GPreFactorDetailID", "GPreFactorMasterID", gPreFactor, "GKalaID", gKalaA, "GInvId", gInv, "Quantity", 2, "Descript", "reserved");
            // A sale request reserving 1 of A, dated inside the report period.
            Guid gRequest = Row("SaleRequestMaster", "GSaleRequestMasterID", "SaleRequestNo", "R1", "SaleRequestDate", "1402/03/11", "SaleRequestStatusCode", 1, "GCustomerID", gCustomer, "GInvId", gInv);
            Row("SaleRequestDetail", "GSaleRequestDetailID", "GSaleRequestMasterID", gRequest, "GKalaID", gKalaA, "Quantity", 1);

            // The fourth argument picks the source: 0 lists the pre-invoice (P1, quantity 2), 1
            // the sale request (R1).
            DataRow reserved = Assert.Single(GroupAnbarKalaDAL.SelectReservedCustomers(gKalaA, "1402/03/01", "1402/03/31", 0, year).Rows.Cast<DataRow>());
            Assert.Equal(("Buyer", "P1", 2m, "reserved"), ((string)reserved["CustName"], (string)reserved["DocumentNo"], (decimal)reserved["Quantity"], (string)reserved["Descript"]));
            Assert.Equal("R1", Assert.Single(GroupAnbarKalaDAL.SelectReservedCustomers(gKalaA, "1402/03/01", "1402/03/31", 1, year).Rows.Cast<DataRow>())["DocumentNo"]);
            // B has no reservations, so the table is empty.
            Assert.Empty(GroupAnbarKalaDAL.SelectReservedCustomers(gKalaB, "1402/03/01", "1402/03/31", 0, year).Rows);

            // The items of the user's warehouses, by item number range, group and warehouse.
            Assert.Equal(new[] { kalaNoA, kalaNoB }.OrderBy(k => k), GroupAnbarKalaDAL.Select("0", "-1", gGroup, gInv, false, gUser).Select(m => m.KalaNo).OrderBy(k => k));
            Assert.Equal(new[] { code }, GroupAnbarKalaDAL.Select(kalaNoB, kalaNoB, Guid.Empty, gInv, true, gUser).Where(m => m.GInvID == gInv).Select(m => m.InvCode));
            Guid gService = ServiceInfoDAL.Insert(Guid.Empty, Guid.Empty, Fresh("V"), "Fitting", "hour", 0, "");
            // The service is listed next to items, with its name as KalaName.
            Assert.Contains(GroupAnbarKalaDAL.Select(kalaNoB, kalaNoB, Guid.Empty, gInv, true, gUser), m => m.GKalaID == gService && m.KalaName == "Fitting");
            int invId = (int)Scalar("SELECT InvID FROM tblInv WHERE GInvID = @G", "@G", gInv);
            // This overload takes integer keys; -1 is passed for the group, and the range narrows
            // the result to A.
            DataRow byIds = Assert.Single(GroupAnbarKalaDAL.selectByDataSet(kalaNoA, kalaNoA, -1, invId, false).Tables[0].Rows.Cast<DataRow>());
            Assert.Equal((kalaNoA, code), ((string)byIds["KalaNo"], (string)byIds["InvCode"]));

            // Detailed: before the period, in and out in it, reserved by pre-invoices or by sale requests.
            List<MojodiReportModel> detail = GroupAnbarKalaDAL.SelectReportTafkik(gGroup, "," + gInv, year, "1402/03/01", "1402/03/31", "", "", 0, false, true, Guid.Empty, Guid.Empty);
            // Period 1402/03/01 to 1402/03/31. A starts at 10 worth 100, receives 5 and issues 3,
            // leaving 12. Pre-invoices reserve 2, so 10 is available. The standard value is 12 × 7
            // = 84.
            MojodiReportModel a = Assert.Single(detail, m => m.GKalaID == gKalaA);
            Assert.Equal((10m, 100m, 5m, 3m, 12m, 2m, 10m, 84m), (a.FirstMojodi, a.FirstMojodiPrice, a.IncomeMojodi, a.OutcomeMojodi, a.RemainMojodi, a.ReservedMojodi, a.AvailableMojodi, a.RemainStandardPrice));
            // B only receives in the period: 2 worth 8.
            Assert.Equal((2m, 8m), (detail.Single(m => m.GKalaID == gKalaB).IncomeMojodi, detail.Single(m => m.GKalaID == gKalaB).IncomeMojodiPrice));
            // With reservation source 1 the sale request's 1 is counted instead of the
            // pre-invoice's 2.
            Assert.Equal(1m, GroupAnbarKalaDAL.SelectReportTafkik(gGroup, "," + gInv, year, "1402/03/01", "1402/03/31", "", "", 1, false, true, Guid.Empty, Guid.Empty).Single(m => m.GKalaID == gKalaA).ReservedMojodi);

            // Totals of the chosen warehouses. The items area keeps a column of tblKalaAttributes for each attribute in use.
            KalaDAL.ExecuteAttribute();
            // The name given here, "All", comes back as InvName on each row.
            List<MojodiReportModel> totals = GroupAnbarKalaDAL.SelectReportKoli2(gGroup, gInv.ToString(), "All", year, "1402/03/01", "1402/03/31", "", "", 0, false, true, Guid.Empty, Guid.Empty);
            MojodiReportModel totalA = Assert.Single(totals, m => m.GKalaID == gKalaA);
            Assert.Equal(("All", 10m, 5m, 3m, 12m, 2m, 84m), (totalA.InvName, totalA.FirstMojodi, totalA.IncomeMojodi, totalA.OutcomeMojodi, totalA.RemainMojodi, totalA.ReservedMojodi, totalA.RemainStandardPrice));

            // By operation kind, and by report group.
            DataTable byKind = GroupAnbarKalaDAL.SelectReportMojodiTafkikOperkind(gInv, year, "1402/03/01", "1402/03/31", "", "");
            // Per item within the period: A received 5 and issued 3, B received 2 and issued none.
            Assert.Equal(new[] { (kalaNoA, 5m, 3m), (kalaNoB, 2m, 0m) }.OrderBy(r => r.Item1), byKind.Rows.Cast<DataRow>().Select(r => ((string)r["KalaNo"], (decimal)r["Varede"], (decimal)r["Sadere"])).OrderBy(r => r.Item1));
            MojodiReportModel total = Assert.Single(GroupAnbarKalaDAL.SelectByReportGroup(false, gGroup.ToString(), gInv.ToString(), "All", year, "1402/03/01", "1402/03/31"));
            // The group adds both items: opening 10, received 5 + 2 = 7, issued 3, remaining 12 +
            // 2 = 14. Its value is 100 + 60 - 30 + 8 = 138.
            Assert.Equal((groupCode, "All", 10m, 7m, 3m, 14m, 138m), (total.GroupCode, total.InvName, total.FirstMojodi, total.IncomeMojodi, total.OutcomeMojodi, total.RemainMojodi, total.RemainMojodiPrice));
        }

        [Fact]
        public void TransferFilesStampTheirRowsWithTheCompany()
        {
            string code = FreshNumber(), other = FreshNumber();
            Guid gInv = NewInv(code), gOther = NewInv(other), company = Guid.NewGuid();

            // The company key is written to the tblInv row whose InvCode matches.
            InvTransferFileDAL.UpdateGCompanyID("tblInv", "InvCode", code, company);
            // A second stamp with another company does not replace the first, as the next
            // assertion shows.
            InvTransferFileDAL.UpdateGCompanyID("tblInv", "InvCode", code, Guid.NewGuid());

            Assert.Equal(company, InvDAL.Select(gInv).GCompanyID);
            // The warehouse with a different code keeps Guid.Empty.
            Assert.Equal(Guid.Empty, InvDAL.Select(gOther).GCompanyID);
        }
    }
}
