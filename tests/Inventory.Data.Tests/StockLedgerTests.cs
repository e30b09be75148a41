using System.Data;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    public class StockLedgerTests
    {
        // A financial year of the test's own, so that year-wide reads and deletes only meet the test's rows.
        static int FreshYear() => Random.Shared.Next(3000, 9000);

        // Items, warehouses and stock documents belong to other areas: bare rows of them.
        static Guid NewKala(string kalaNo, byte mojodiCtrl = 1, Guid gGroup = default)
        {
            Guid gKala = Guid.NewGuid();
            Scalar("INSERT INTO tblKala (GKalaID, KalaNo, KalaName, Vahed1, FaniNo, MojodiCtrl, GGroupID) VALUES (@G, @No, @Name, N'kg', @No, @Ctrl, @Group)",
                "@G", gKala, "@No", kalaNo, "@Name", "name " + kalaNo, "@Ctrl", mojodiCtrl, "@Group", gGroup);
            return gKala;
        }

        static Guid NewInv(string name)
        {
            Guid gInv = Guid.NewGuid();
            Scalar("INSERT INTO tblInv (GInvID, InvCode, InvName) VALUES (@G, @Name, @Name)", "@G", gInv, "@Name", name);
            return gInv;
        }

        static SanadKalaEntity Row(Guid gKala, Guid gInv, byte operKind, Guid gOper, string date, decimal varede, decimal sadere, decimal totalPrice, int year, string operNo = "1") =>
            new SanadKalaEntity { GKalaID = gKala, GInvID = gInv, OperKind = operKind, GOperID = gOper, OperDate = date, Varede = varede, Sadere = sadere, TotalPrice = totalPrice, FinancialYear = year, OperNo = operNo };

        static void Store(params SanadKalaEntity[] rows) => SanadKalaData.InsertSanadKala_Guid(rows.ToList());

        static object Value(string column, Guid gSanadKala) => Scalar("SELECT " + column + " FROM SanadKala WHERE GSanadKalaID = @G", "@G", gSanadKala);

        [Fact]
        public void LedgerRowsOfADocumentAreStoredReadCheckedRepricedAndDeleted()
        {
            int year = FreshYear();
            Guid gInv = NewInv(Fresh("W")), gKala1 = NewKala(Fresh("K")), gKala2 = NewKala(Fresh("K")), gOper = Guid.NewGuid();
            Store(Row(gKala1, gInv, 133, gOper, "1405/01/10", 10, 0, 1000, year, "77"), Row(gKala2, gInv, 133, gOper, "1405/01/10", 4, 0, 200, year, "77"));

            List<SanadKalaEntity> rows = SanadKalaData.SelectAllByGOperID(gOper).OrderBy(r => r.Varede).ToList();
            Assert.Equal(new[] { (gKala2, 4m, 200m), (gKala1, 10m, 1000m) }, rows.Select(r => (r.GKalaID, r.Varede, r.TotalPrice)));
            Assert.All(rows, r => Assert.Equal((gInv, "1405/01/10", (byte)133, "77", year, r.TotalPrice, 0m), (r.GInvID, r.OperDate, r.OperKind, r.OperNo, r.FinancialYear, r.VaredePrice, r.SaderePrice)));
            Assert.Equal(new[] { 200m, 1000m }, SanadKalaData.SelectByInv(gInv, year).Select(r => r.VaredePrice).OrderBy(p => p));
            Assert.Equal(100m, (decimal)Value("UnitPrice", rows[1].GSanadKalaID));
            Assert.NotNull(SanadKalaData.SelectByGKalaIDTop(gKala1));
            Assert.Null(SanadKalaData.SelectByGKalaIDTop(Guid.NewGuid()));
            Assert.NotNull(SanadKalaData.SelectByGInvIDTop(gInv));
            Assert.Null(SanadKalaData.SelectByGInvIDTop(Guid.NewGuid()));

            SanadKalaData.UpdatePrice(rows[1].GSanadKalaID, 1500, 10);
            Assert.Equal((1500m, 150m), ((decimal)Value("TotalPrice", rows[1].GSanadKalaID), (decimal)Value("UnitPrice", rows[1].GSanadKalaID)));

            // A transfer of a transfer request: priced afterwards, listed and deleted by its request.
            Guid gRequest = Guid.NewGuid(), gTransfer = Guid.NewGuid();
            Scalar("INSERT INTO tblTransfer (GTransferID, TransferDate, GFromInvID, GTransferRequestID) VALUES (@T, '1405/02/01', @Inv, @R)", "@T", gTransfer, "@Inv", gInv, "@R", gRequest);
            Scalar("INSERT INTO tblTransferItems (GTransferID, GKalaID) VALUES (@T, @K)", "@T", gTransfer, "@K", gKala1);
            Store(Row(gKala1, gInv, 135, gTransfer, "1405/02/01", 0, 3, 0, year));
            DataTable transferKala = SanadKalaData.GetAllTransferKala(gTransfer, 135);
            Assert.Equal(("1405/02/01", gInv, gKala1), ((string)transferKala.Rows[0]["OperDate"], (Guid)transferKala.Rows[0]["GInvID"], (Guid)transferKala.Rows[0]["GKalaID"]));
            SanadKalaData.SetTransferUnitPrice(gKala1, gTransfer, 135, 7, 2);
            SanadKalaData.UpdateUnitPrice();
            SanadKalaEntity transferred = SanadKalaData.SelectTransfer(gRequest, 135).Single();
            Assert.Equal((3m, 21m, 2m, 21m), (transferred.Sadere, transferred.TotalPrice, transferred.OtherCost, transferred.SaderePrice));
            Assert.Equal(7m, (decimal)Value("UnitPrice", transferred.GSanadKalaID));
            Assert.Equal((7m, 5), ((decimal)Scalar("SELECT UnitPrice FROM tblTransferItems WHERE GTransferID = @T", "@T", gTransfer), Convert.ToInt32(Scalar("SELECT FinalStatusCode FROM tblTransfer WHERE GTransferID = @T", "@T", gTransfer))));
            SanadKalaData.DeleteSanadKalaByTransferRequestID(gRequest, 135);
            Assert.Equal(Guid.Empty, SanadKalaData.SelectTransfer(gRequest, 135).Single().GSanadKalaID);

            // Issues for a project (order kind 3) and receipts from it (receipt kind 3); issues made by a sales invoice.
            Guid gProject = Guid.NewGuid(), gOrder = Guid.NewGuid(), gReceipt = Guid.NewGuid(), gSale = Guid.NewGuid();
            Scalar("INSERT INTO tblOrderStock (GOrderStockID, OrderKindCode, GTafzilID, CreateBySaleFactor, GSaleFactorMasterId) VALUES (@O, 3, @P, 1, @S)", "@O", gOrder, "@P", gProject, "@S", gSale);
            Scalar("INSERT INTO tblReceiptStock (GReceiptStockID, ReciveKindCode, GCustID) VALUES (@R, 3, @P)", "@R", gReceipt, "@P", gProject);
            Store(Row(gKala2, gInv, 134, gOrder, "1405/03/01", 0, 3, 150, year), Row(gKala2, gInv, 133, gReceipt, "1405/03/05", 1, 0, 50, year));
            List<SanadKalaEntity> project = SanadKalaData.SelectProject(gProject).OrderBy(r => r.OperDate).ToList();
            Assert.Equal(new[] { (gOrder, 3m, 150m), (gReceipt, -1m, -50m) }, project.Select(r => (r.GOperID, r.Sadere, r.SaderePrice)));
            Assert.All(project, r => Assert.Equal(("name " + r.KalaNo, "kg"), (r.KalaName, r.vahed1)));
            SanadKalaData.DeleteBySaleFactor(gSale);
            Assert.Equal(new[] { gReceipt }, SanadKalaData.SelectProject(gProject).Select(r => r.GOperID));

            SanadKalaData.DeleteSanadKalaByKalaInv(gKala2, gInv, 133, year);
            Assert.Equal(new[] { gKala1 }, SanadKalaData.SelectAllByGOperID(gOper).Select(r => r.GKalaID));
            SanadKalaData.DeleteSanadKalaByGOperID(gOper, 133);
            Assert.Empty(SanadKalaData.SelectAllByGOperID(gOper));
        }

        [Fact]
        public void OpeningStockIsStoredPostedToTheLedgerCarriedIntoTheNewYearAndLocked()
        {
            int year = FreshYear();
            Guid gInv = NewInv(Fresh("W")), gKala1 = NewKala(Fresh("K")), gKala2 = NewKala(Fresh("K"));
            var inv = new List<InvModel> { new InvModel { GInvID = gInv, InvCode = "W", InvName = "W" } };
            SanadKalaData.InsertInvKala(new List<InvKalaEntity> {
                new InvKalaEntity { GKalaID = gKala1, FirstAmount = 10, FirstPrice = 500, SefareshNo = "S1", RadyabiNo = "R1" },
                new InvKalaEntity { GKalaID = gKala2, FirstAmount = 4, FirstPrice = 100, UnitPrice = 20 },
                new InvKalaEntity { GKalaID = Guid.NewGuid(), FirstAmount = 0, FirstPrice = 9 } }, gInv, year);
            Assert.False(SanadKalaData.HaveFirstZero(year));

            SanadKalaData.InsertSanadKalaByInvKala(gInv, year);
            List<SanadKalaEntity> opening = SanadKalaData.SelectByInv(gInv, year).OrderBy(r => r.Varede).ToList();
            Assert.Equal(new[] { (gKala2, 4m, 100m, "", ""), (gKala1, 10m, 500m, "S1", "R1") }, opening.Select(r => (r.GKalaID, r.Varede, r.TotalPrice, r.SefareshNo, r.RadyabiNo)));
            Assert.All(opening, r => Assert.Equal((byte)132, r.OperKind));
            Assert.Equal(new[] { 20m, 50m }, opening.Select(r => (decimal)Value("UnitPrice", r.GSanadKalaID)));

            // Carried into the next year: what is left of each item, at what it is worth.
            Store(SetNumbers(Row(gKala1, gInv, 134, Guid.NewGuid(), "1405/05/01", 0, 4, 200, year), "S1", "R1"));
            Assert.Empty(SanadKalaData.TransferInvToNewYear(inv, year + 1));
            List<SanadKalaEntity> carried = SanadKalaData.SelectByInv(gInv, year + 1).OrderBy(r => r.Varede).ToList();
            Assert.Equal(new[] { (gKala2, 4m, 100m), (gKala1, 6m, 300m) }, carried.Select(r => (r.GKalaID, r.Varede, r.TotalPrice)));
            SanadKalaData.DeleteByKind(inv, year + 1, 132);
            Assert.Empty(SanadKalaData.SelectByInv(gInv, year + 1));

            SanadKalaData.InsertInvKala(new List<InvKalaEntity> { new InvKalaEntity { GKalaID = gKala1, FirstAmount = 2, FirstPrice = 0, UnitPrice = 1 } }, gInv, year);
            Assert.True(SanadKalaData.HaveFirstZero(year));
            SanadKalaData.DeleteInvKalaByYear(inv, year);
            Assert.False(SanadKalaData.HaveFirstZero(year));
            Assert.Equal(0, (int)Scalar("SELECT COUNT(*) FROM tblInvKala WHERE GInvID = @G AND FinancialYear = @Y", "@G", gInv, "@Y", year));

            // Warehouses locked for the year (status 4), once however often, and unlocked.
            SanadKalaData.UpdateInvStatus(inv, year, "C1");
            SanadKalaData.UpdateInvStatus(inv, year, "C1");
            Assert.Equal((1, 4), ((int)Scalar("SELECT COUNT(*) FROM InvStatus WHERE FinancialYear = @Y", "@Y", year), Convert.ToInt32(Scalar("SELECT Status FROM InvStatus WHERE FinancialYear = @Y", "@Y", year))));
            SanadKalaData.DeleteLockInvStatus(year);
            Assert.Equal(0, (int)Scalar("SELECT COUNT(*) FROM InvStatus WHERE FinancialYear = @Y", "@Y", year));
        }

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
            string kalaNo = Fresh("K");
            Guid gInv = NewInv(Fresh("W")), gOther = NewInv(Fresh("W")), gKala = NewKala(kalaNo), gSale = Guid.NewGuid();
            Store(Row(gKala, gInv, 133, Guid.NewGuid(), "1405/01/10", 10, 0, 1000, year), Row(gKala, gInv, 134, Guid.NewGuid(), "1405/02/01", 0, 4, 400, year),
                Row(gKala, gOther, 133, Guid.NewGuid(), "1405/01/10", 1, 0, 100, year), Row(gKala, gOther, 134, Guid.NewGuid(), "1405/01/11", 0, 1, 100, year));

            // Stock 6 at the date: issuing 7 instead of nothing is reported, 5 is not; an incoming change of -7 likewise.
            KalaEntityChMojodi Change(decimal newValue, int entryKind = 2) => new KalaEntityChMojodi { GKalaID = gKala, GInvID = gInv, SefareshNo = "", RadyabiNo = "", EntryKind = entryKind, newValue = newValue, KalaNo = kalaNo };
            Assert.Equal(kalaNo, SanadKalaData.CheckKalaMojoodiNew(new List<KalaEntityChMojodi> { Change(7) }, year, "1405/03/01").Single().KalaNo);
            Assert.Empty(SanadKalaData.CheckKalaMojoodiNew(new List<KalaEntityChMojodi> { Change(5) }, year, "1405/03/01"));
            Assert.Single(SanadKalaData.CheckKalaMojoodiNew(new List<KalaEntityChMojodi> { Change(-7, 1) }, year, "1405/03/01"));
            Assert.Equal(10m, SanadKalaData.CheckKalaMojoodiWithInv(new List<KalaEntityChMojodi> { Change(0) }, year, "1405/01/31").Single().Amount);

            List<SanadKalaEntity> Issue(decimal quantity) => new List<SanadKalaEntity> { Row(gKala, gInv, 134, Guid.NewGuid(), "1405/03/01", 0, quantity, 0, year) };
            var warnings = new List<ErrorEntity>();
            List<ErrorEntity> errors = KalaData.CheckVirtualMojoodi(new List<SanadKalaEntity>(), Issue(7), year, Guid.NewGuid(), 134, 1, ref warnings);
            Assert.Equal(kalaNo, errors[1].EName);
            Assert.Contains(" -1", errors[1].EDesc);
            Assert.Empty(KalaData.CheckVirtualMojoodi(new List<SanadKalaEntity>(), Issue(5), year, Guid.NewGuid(), 134, 1, ref warnings));
            Assert.Equal(kalaNo, KalaData.CheckVirtualMojoodi_ForTajmi(new List<SanadKalaEntity>(), Issue(7), year, 134, 1, ref warnings).Single().ECode);
            Assert.Empty(KalaData.CheckVirtualMojoodi_ForTajmi(new List<SanadKalaEntity>(), Issue(5), year, 134, 1, ref warnings));
            Assert.Equal(kalaNo, KalaData.CheckVirtualMojoodiForSale(gSale, Issue(7), year, 1, 1, ref warnings)[1].EName);
            Assert.Empty(KalaData.CheckVirtualMojoodiForSale(gSale, Issue(5), year, 1, 1, ref warnings));
            Assert.Empty(warnings);

            KalaModel inStock = KalaData.SelectMojodiInInvOnInv(year, gInv, gOther).Single();
            Assert.Equal((gKala, kalaNo, 6m, 0m), (inStock.GKalaID, inStock.KalaNo, inStock.Remain, inStock.BuyPrice));
            Assert.Empty(KalaData.SelectMojodiInInvOnInv(year, gOther, gInv));

            Guid gBadDate = Guid.NewGuid();
            Store(Row(gKala, gInv, 133, gBadDate, "1405/3/1", 1, 0, 0, year, Fresh("N")));
            string operNo = (string)Scalar("SELECT OperNo FROM SanadKala WHERE GOperID = @G", "@G", gBadDate);
            Assert.Contains(SanadKalaData.IsCorrectSanadKalaDate(), e => (e.ECode, e.ECode1, e.EName) == (operNo, "رسید انبار", "1405/3/1"));
            SanadKalaData.DeleteSanadKalaByGOperID(gBadDate, 133);
            Assert.DoesNotContain(SanadKalaData.IsCorrectSanadKalaDate(), e => e.ECode == operNo);
        }
    }
}
