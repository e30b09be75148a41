using System.Data;
using System.Data.SqlClient;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    public class WarehouseTests
    {
        static readonly Random Rnd = new Random();
        static int FreshYear() { lock (Rnd) return Rnd.Next(3000, 2000000000); }
        static string FreshNumber() => Rnd.Next(100000000, 999999999).ToString();

        static InvModel NewInvModel(string code, Guid gGroup = default, Guid gCustomer = default) =>
            new InvModel { InvCode = code, InvName = "Inv " + code, GInvGroupID = gGroup, GCustomerID = gCustomer };

        static Guid NewInv(string code = null) => InvDAL.Insert(NewInvModel(code ?? FreshNumber()));

        // Rows of other areas (users, accounts, items, item groups, the stock ledger): plain SQL.
        static Guid Row(string table, string keyColumn, string columns = "", params object[] values)
        {
            Guid id = Guid.NewGuid();
            string names = columns == "" ? "" : ", " + columns;
            string parameters = string.Concat(columns.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(c => ", @" + c.Trim()));
            var args = new List<object> { "@Id", id };
            string[] cols = columns.Split(',', StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < cols.Length; i++) { args.Add("@" + cols[i].Trim()); args.Add(values[i]); }
            Scalar($"INSERT INTO {table} ({keyColumn}{names}) VALUES (@Id{parameters})", args.ToArray());
            return id;
        }

        static Guid NewKala(string kalaNo, Guid gGroup = default) =>
            Row("tblKala", "GKalaID", "KalaNo, KalaName, Vahed1, GGroupID", kalaNo, "Kala " + kalaNo, "pcs", gGroup == default ? DBNull.Value : gGroup);

        static Guid Ledger(Guid gInv, Guid gKala, int year, string date, decimal varede, decimal sadere, string sefareshNo = "", decimal price = 0) =>
            Row("SanadKala", "GSanadKalaID", "GInvID, GKalaID, FinancialYear, OperDate, OperKind, GOperID, Varede, Sadere, SefareshNo, TotalPrice, OperNo",
                gInv, gKala, year, date, 133, Guid.NewGuid(), varede, sadere, sefareshNo, price, FreshNumber());

        [Fact]
        public void WarehousesAreStoredReadListedUpdatedClosedAndDeleted()
        {
            Guid gUser = Row("TUA_User", "GuCode", "uName", Fresh("U"));
            Guid gAcc = Row("tblCoding", "GAccID", "AccCode, AccName", Fresh("C"), "Stock account");
            Guid gTafzil = Row("tblSubDetailGroup", "GSubDetailID", "SubDetailCode, SubDetailName", Fresh("T"), "Stock detail");
            Guid gCustomer = Row("tblCustomer", "GCustomerID", "CustNo, CustName", Fresh("P"), "Contractor");
            string groupCode = Fresh("G");
            InvGroupDAL.Insert(groupCode, "Main stores");
            Guid gGroup = InvGroupDAL.SelectByInvGroupCode(groupCode).GInvGroupID;
            string codeA = FreshNumber(), codeB = FreshNumber();
            InvModel a = NewInvModel(codeA, gGroup, gCustomer);
            a.GAccID = gAcc; a.GTafzilID = gTafzil; a.GKasrTafzilID6 = gTafzil; a.HavePeymankar = true;
            Guid gA = InvDAL.Insert(a), gB = NewInv(codeB);

            InvModel read = InvDAL.Select(gA);
            Assert.Equal((codeA, "Inv " + codeA, "Main stores", "Stock account", "Stock detail", "Stock detail", "Contractor"),
                (read.InvCode, read.InvName, read.InvGroupName, read.AccName, read.TafzilName, read.KasrTafzilName6, read.CustName));
            Assert.True(read.HavePeymankar && !read.NoCalc);
            Assert.Contains(InvDAL.SelectAll(), i => i.GInvID == gB && i.InvCode == codeB);
            Assert.Contains(InvDAL.SelectAll(gUser), i => i.GInvID == gB);
            Assert.Equal(new[] { gA }, InvDAL.SelectAll(gUser, gCustomer).Select(i => i.GInvID));
            MarkUpdated(gA, "9999/12/31");
            Assert.Contains(InvDAL.SelectAll("9999/12/31"), i => i.GInvID == gA);
            Assert.DoesNotContain(InvDAL.SelectAll("9999/12/31"), i => i.GInvID == gB);
            Assert.Equal(gB, InvDAL.SelectByInvCode(codeB).GInvID);
            Assert.Equal(gA, InvDAL.SelectByInvCode(codeA, gUser).GInvID);
            Assert.Null(InvDAL.SelectByInvCode(Fresh("X")));
            Assert.Equal(gA, InvDAL.SelectByGSubDetailID(gTafzil).GInvID);
            Assert.Equal(new[] { gA }, InvDAL.SelectByGTafzilID(gTafzil).Select(i => i.GInvID));
            Assert.Contains(InvDAL.SelectAllBalance(), i => i.GInvID == gA && i.AccName == "Stock account" && i.TafzilName == "Stock detail");

            // Stock of an item in the user's warehouses, from the ledger, at least the asked quantity.
            int year = FreshYear();
            Guid gKala = NewKala(Fresh("K"));
            Ledger(gA, gKala, year, "1402/01/10", 10, 3, "S1");
            Ledger(gB, gKala, year, "1402/01/10", 2, 0, "S2");
            Ledger(gA, gKala, year, "1402/05/01", 100, 0, "S1");
            InvModel stocked = Assert.Single(InvDAL.SelectAllWithKalaMojodi(gUser, gKala, 5, year, "1402/02/01", false));
            Assert.Equal((gA, 7m), (stocked.GInvID, stocked.KalaMojodi));
            Assert.Equal(new[] { ("S1", 7m), ("S2", 2m) }, InvDAL.SelectAllWithKalaMojodi(gUser, gKala, 1, year, "1402/02/01", true).Select(i => (i.SefareshNo, i.KalaMojodi)).OrderBy(s => s.SefareshNo));

            read.InvName = "renamed";
            InvDAL.Update(read);
            InvModel c = NewInvModel(FreshNumber());
            c.GInvID = InvDAL.InsertUpdate(c);
            InvModel b = InvDAL.Select(gB);
            b.NoCalc = true;
            Assert.Equal(gB, InvDAL.InsertUpdate(b));
            c.InvName = "synced";
            InvDAL.InsertUpdate(new List<InvModel> { c, NewInvModel(FreshNumber()) });
            InvDAL.UpdateCloseInv("1402/12/29");
            Assert.Equal(("renamed", true, "synced"), (InvDAL.Select(gA).InvName, InvDAL.Select(gB).NoCalc, InvDAL.Select(c.GInvID).InvName));
            Assert.Equal("1402/12/29", Scalar("SELECT CloseInvDate FROM tblInv WHERE GInvID = @G", "@G", gA));
            InvDAL.Delete(gB);
            Assert.Null(InvDAL.Select(gB));
        }

        [Fact]
        public void WarehousesAreImportedFromTheirExcelSheet()
        {
            string known = FreshNumber(), added = FreshNumber();
            Guid gKnown = NewInv(known);
            InvDAL.EmptyInvExcel();
            foreach (var (code, name) in new[] { (known, "from sheet"), (added, "new from sheet") })
                Scalar("INSERT INTO InvExcel ([کد انبار], [نام انبار]) VALUES (@Code, @Name)", "@Code", code, "@Name", name);

            Assert.True(InvDAL.FillDataFromInvExcel() >= 2);
            Assert.Equal("from sheet", InvDAL.Select(gKnown).InvName);
            Assert.Equal("new from sheet", InvDAL.SelectByInvCode(added).InvName);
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
            string other = new SqlConnectionStringBuilder(ConnectionString) { InitialCatalog = "Inventory2" }.ConnectionString;

            for (int i = 0; i < 2; i++)
            {
                InvGroupDAL.InsertToOtherDB(new List<InvGroupModel> { group }, other);
                InvDAL.InsertToOtherDB(new List<InvModel> { inv }, other);
                InvUserDAL.InsertToOtherDB(new List<InvUserModel> { user }, other);
            }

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
            InvDAL.Insert(NewInvModel(FreshNumber(), usedGroup.GInvGroupID));

            Assert.Equal(("Used group", usedGroup.InvGroupID), (InvGroupDAL.Select(usedGroup.GInvGroupID).InvGroupName, InvGroupDAL.Select(usedGroup.GInvGroupID).InvGroupID));
            Assert.Contains(InvGroupDAL.SelectAll(), g => g.GInvGroupID == spareGroup.GInvGroupID && g.InvGroupCode == spare);
            Assert.False(InvGroupDAL.CanDelete(usedGroup));
            Assert.True(InvGroupDAL.CanDelete(spareGroup));

            InvGroupDAL.Update(spare, "Renamed group", spareGroup.GInvGroupID);
            Assert.Equal("Renamed group", InvGroupDAL.Select(spareGroup.GInvGroupID).InvGroupName);
            InvGroupDAL.Delete(spareGroup.GInvGroupID);
            Assert.Null(InvGroupDAL.Select(spareGroup.GInvGroupID));
            Assert.Null(InvGroupDAL.SelectByInvGroupCode(spare));
        }

        [Fact]
        public void WarehouseUsersAreStoredListedAndDeleted()
        {
            // Users are stored after the warehouses, so that they are given only the warehouses stored for them here.
            string name = Fresh("U");
            Guid gA = NewInv(), gB = NewInv();
            Guid gUser = Row("TUA_User", "GuCode", "uName, uTitle", name, "Storekeeper");
            var users = new List<InvUserModel> { new InvUserModel { GInvID = gA, GuCode = gUser }, new InvUserModel { GInvID = gB, GuCode = gUser } };
            InvUserDAL.Insert(users);
            InvUserDAL.Insert(users);

            List<InvUserModel> ofUser = InvUserDAL.SelectAllByGuCode(gUser).Where(u => u.GInvID == gA || u.GInvID == gB).ToList();
            Assert.Equal(new[] { gA, gB }.OrderBy(g => g), ofUser.Select(u => u.GInvID).OrderBy(g => g));
            Assert.All(ofUser, u => Assert.Equal((name, "Storekeeper"), (u.uName, u.uTitle)));
            InvUserModel ofA = Assert.Single(InvUserDAL.SelectByGInvID(gA), u => u.GuCode == gUser);
            Assert.Equal(InvDAL.Select(gA).InvCode, ofA.InvCode);
            Assert.Contains(InvUserDAL.SelectAll(), u => u.GInvUserID == ofA.GInvUserID && u.GuCode == gUser);

            InvUserDAL.Delete(new List<InvUserModel> { ofA });
            Assert.DoesNotContain(InvUserDAL.SelectByGInvID(gA), u => u.GuCode == gUser);
            InvUserDAL.DeleteByGInvID(gB);
            Assert.Empty(InvUserDAL.SelectByGInvID(gB));
        }

        [Fact]
        public void TransferFilesStampTheirRowsWithTheCompany()
        {
            string code = FreshNumber(), other = FreshNumber();
            Guid gInv = NewInv(code), gOther = NewInv(other), company = Guid.NewGuid();

            InvTransferFileDAL.UpdateGCompanyID("tblInv", "InvCode", code, company);
            InvTransferFileDAL.UpdateGCompanyID("tblInv", "InvCode", code, Guid.NewGuid());

            Assert.Equal(company, InvDAL.Select(gInv).GCompanyID);
            Assert.Equal(Guid.Empty, InvDAL.Select(gOther).GCompanyID);
        }
    }
}
