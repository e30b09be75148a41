/*
 * These are database tests for the serial-number data layer: item serials through KalaSerialDAL,
 * their warehouse movements through SerialDAL, serial sites, and serial changes with their
 * details. Each fact builds its own rows at the start. Items and warehouses are made through their
 * own data classes, and other tables are filled with Db.Row and Db.Insert. Values come from Fresh,
 * FreshGroupCode and FreshYear, and the lookups are filtered by the serial prefix, the warehouse
 * or the year so other rows in the shared tables stay out of the comparisons. Each fact then runs
 * one ordered scenario of stores, reads, lookups and deletes, and every assert depends on what the
 * earlier steps left behind.
 */
using System.Data;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    /// <summary>
    /// Each fact is one long sequence over the rows made at its start, so moving or dropping a step
    /// changes what later asserts see, most of all in the delete sections.
    /// </summary>
    public class SerialTests
    {
        // Rows of other areas: item groups bare (Db.Row), items and warehouses stored by their own classes.
        static Guid NewGroup() => Row("KalaGroup", "GGroupID", "GroupCode", FreshGroupCode(), "GroupName", Fresh("G"));
        /// <summary>
        /// The serial reads later expect this item's first unit to be "pcs", so Db.NewKala must
        /// give it that unit.
        /// </summary>
        static Guid NewItem(Guid group) => KalaDAL.Insert(Db.NewKala(Fresh("K"), Fresh("N"), group, 5));
        static Guid NewInv() => InvDAL.Insert(new InvModel { InvCode = Fresh("I"), InvName = Fresh("Inv") });

        /// <summary>
        /// Every serial made here enters as one unit (Varede 1) with fixed dates, and its
        /// description is built from its number so a read can be matched to its serial. gUser
        /// defaults to Guid.Empty, so only serials given a user carry a creator.
        /// </summary>
        static KalaSerialModel NewSerial(Guid gKala, string serialNo, Guid gInv, int year, Guid gUser = default) => new KalaSerialModel
        {
            GKalaID = gKala, SerialNo = serialNo, Varede = 1, SerialDate = "1403/01/05", Description = "about " + serialNo, ExpDate = "1410/01/01",
            WarrantyDate = "1404/01/01", GCreatedBy = gUser, CreatedDate = "1403/01/06", GInvID = gInv, FinancialYear = year
        };

        // A stocktaking of an item in a warehouse on a date (stocktaking's tables), counted, with the serials counted.
        static Guid NewStoreWield(Guid gInv, Guid gKala, DateTime date, params (string SerialNo, decimal Quantity)[] counted)
        {
            // The stocktaking tables form a chain. Each Row call returns the new key, and the next
            // row refers to it: stocktaking, warehouse detail, item detail, then the counting and
            // serial rows.
            Guid sw = Row("StoreWield", "GStoreWieldID", "DateRegister", date);
            Guid swdi = Row("StoreWieldDetailInv", "GStoreWieldDetailInvID", "GStoreWieldID", sw, "GInvID", gInv);
            Guid swdk = Row("StoreWieldDetailKala", "GStoreWieldDetailKalaID", "GStoreWieldID", sw, "GStoreWieldDetailInvID", swdi, "GKalaID", gKala, "GInvID", gInv);
            // Counting3 is the total counted. For counts (p02, 1) and (p09, 1) it is 2.
            Row("StoreWieldCounting", "GStoreWieldCountingID", "GStoreWieldDetailKalaID", swdk, "Counting3", counted.Sum(c => c.Quantity));
            foreach (var c in counted)
                Row("StoreWieldSerial", "GStoreWieldSerialID", "GStoreWieldDetailKalaID", swdk, "SerialNo", c.SerialNo, "Quantity", c.Quantity);
            return sw;
        }

        // Serials stored by an operation, and their movements in its warehouse.
        static List<KalaSerialModel> Store(byte operKind, Guid gOper, params KalaSerialModel[] serials)
        {
            // The same list goes to both calls. KalaSerialDAL.Insert runs first and gives each
            // model the GKalaSerialID that the movements stored by InsertByKalaSerial then carry,
            // and that the callers later read from the models.
            var list = serials.ToList();
            KalaSerialDAL.Insert(list, operKind, gOper);
            SerialDAL.InsertByKalaSerial(list, operKind, gOper);
            return list;
        }

        [Fact]
        public void ItemSerialsAreStoredReadListedCheckedNumberedLookedUpAndDeleted()
        {
            string p = Fresh("S");
            int year = FreshYear();
            // receipt is a bare Guid with no receipt row yet. Its tblReceiptStock row is added
            // only when the customer lookup needs it.
            Guid group = NewGroup(), ga = NewItem(group), gb = NewItem(group), inv = NewInv(), receipt = Guid.NewGuid();
            Guid user = Row("TUA_User", "GuCode", "uName", Fresh("U"));
            var (s1, s2) = (NewSerial(ga, p + "01", inv, year, user), NewSerial(ga, p + "02", inv, year));
            Store(133, receipt, s1, s2);
            KalaSerialModel first = NewSerial(gb, p + "03", inv, year);
            // Item gb's one serial is stored with kind 100 and no operation. The first-serial
            // lookups and exclusions below depend on it being the only serial of gb.
            Store(100, Guid.Empty, first);

            KalaSerialModel read = KalaSerialDAL.Select(s1.GKalaSerialID);
            // Select returns more than the stored fields: it resolves the kind's name from
            // OperKind, the creator's name from TUA_User, and the item's first unit.
            Assert.Equal((p + "01", ga, (byte)133, "رسید انبار", receipt, 1m), (read.SerialNo, read.GKalaID, read.OperKind, read.OperKindName, read.GOperID, read.Varede));
            Assert.Equal(("about " + p + "01", "1410/01/01", "1404/01/01", "1403/01/05", "1403/01/06"), (read.Description, read.ExpDate, read.WarrantyDate, read.SerialDate, read.CreatedDate));
            Assert.Equal((user, Scalar("SELECT uName FROM TUA_User WHERE GuCode = @G", "@G", user), "pcs"), (read.GCreatedBy, (object)read.CreatedByName, read.vahed1));
            Assert.Equal(new[] { p + "01", p + "02", p + "03" }, KalaSerialDAL.SelectAll().Where(s => s.SerialNo.StartsWith(p)).Select(s => s.SerialNo).OrderBy(s => s));
            // The second argument is the key to leave out of the check. With Guid.Empty, any
            // serial with that number counts as a duplicate. With s1's own key, s1 does not clash
            // with itself, so a serial saved again under its own number passes.
            Assert.True(KalaSerialDAL.IsDuplicate(p + "01", Guid.Empty));
            Assert.False(KalaSerialDAL.IsDuplicate(p + "01", s1.GKalaSerialID));

            // The next serial after a prefix, and the ranges, with and without the first serials of an item in a warehouse.
            Assert.Equal((p + "03", "0"), (KalaSerialDAL.GetMaxSerialByPreSerial(p), KalaSerialDAL.GetMaxSerialByPreSerial(Fresh("Z"))));
            // For gb, its first serials in inv for the year are left out. That drops p03, its
            // kind-100 serial, so the maximum is p02. For ga nothing is a first serial, so p03,
            // though of another item, stays the maximum.
            Assert.Equal(p + "02", KalaSerialDAL.GetMaxSerialByPreSerialExcludingFirstSerials(p, inv, gb, year));
            Assert.Equal(p + "03", KalaSerialDAL.GetMaxSerialByPreSerialExcludingFirstSerials(p, inv, ga, year));
            // The range comes back in one model: SerialNo holds the highest serial and PeygiriNo
            // the lowest. For ga's p01 and p02, that is p02 and p01.
            Assert.Equal((p + "02", p + "01"), (KalaSerialDAL.SelectMaxMinSerial(ga).SerialNo, KalaSerialDAL.SelectMaxMinSerial(ga).PeygiriNo));
            Assert.Equal((p + "03", p + "01"), (KalaSerialDAL.SelectMaxMinSerialByPreSerial(p).SerialNo, KalaSerialDAL.SelectMaxMinSerialByPreSerial(p).PeygiriNo));
            // The range excluding gb's first serials is the same as the plain range for ga,
            // because only p03 is removed from p01 to p03.
            KalaSerialModel range = KalaSerialDAL.SelectMaxMinSerialByPreSerialExcludingFirstSerials(p, inv, gb, year);
            Assert.Equal((p + "02", p + "01"), (range.SerialNo, range.PeygiriNo));

            // Lookups: first serials, by operation and serial numbers, by a customer's receipts, issues and sales invoice, by warehouse after s1 went out.
            Assert.Equal(new[] { first.GKalaSerialID }, KalaSerialDAL.SelectByFirstSerial(gb).Select(s => s.GKalaSerialID));
            // Only gb has first serials in this warehouse, so one item-warehouse pair comes back,
            // carrying gb's group name.
            InvKalaEntity distinct = Assert.Single(KalaSerialDAL.SelectDistinctFirst(inv));
            Assert.Equal((gb, inv, Scalar("SELECT GroupName FROM KalaGroup WHERE GGroupID = @G", "@G", group)), (distinct.GKalaID, distinct.GInvID, (object)distinct.GroupName));
            // The call filters by operation, warehouse, year and kind, and the two serials stored
            // by the receipt match. Both sides are sorted because the order of the list is not
            // fixed.
            Assert.Equal(new[] { s1.GKalaSerialID, s2.GKalaSerialID }.OrderBy(g => g),
                KalaSerialDAL.SelectAllByOperation(receipt, inv, year, 133).Select(s => s.GKalaSerialID).OrderBy(g => g));
            // The serials are matched by number alone, across items: p01 belongs to ga and p03 to
            // gb.
            Assert.Equal(new[] { p + "01", p + "03" }, KalaSerialDAL.SelectAllBySerials(new List<APISerial> { new APISerial { SerialNo = p + "01" }, new APISerial { SerialNo = p + "03" } })
                .Select(s => s.SerialNo).OrderBy(s => s));
            Guid customer = Row("tblSubDetailGroup", "GSubDetailID", "SubDetailName", Fresh("C"));
            // The receipt row is written with Insert under the receipt key itself, because the
            // serials already point at that key as their operation. This row is what ties them to
            // the customer.
            Insert("tblReceiptStock", "GReceiptStockID", receipt, "GCustID", customer);
            Assert.Equal(new[] { p + "01", p + "02" }, KalaSerialDAL.SelectByBuy(ga, inv, "1403/12/29", customer).Select(s => s.SerialNo).OrderBy(s => s));
            // A customer with no receipt gets nothing.
            Assert.Empty(KalaSerialDAL.SelectByBuy(ga, inv, "1403/12/29", Guid.NewGuid()));
            s1.Varede = 0;
            s1.Sadere = 1;
            Guid sale = Row("tblOrderStock", "GOrderStockID", "GTafzilID", customer);
            // Only the issue movement is stored, under an order row whose GTafzilID is the
            // customer. The serial record is not rewritten, so the sale lookups below find s1
            // through this movement.
            SerialDAL.InsertByKalaSerial(new List<KalaSerialModel> { s1 }, 134, sale);
            Assert.Equal(new[] { s1.GKalaSerialID }, KalaSerialDAL.SelectBySale(ga, "1403/12/29", customer).Select(s => s.GKalaSerialID));
            // A cut-off date before the serial's dates finds nothing, so the date acts as an upper
            // bound.
            Assert.Empty(KalaSerialDAL.SelectBySale(ga, "1403/01/01", customer));
            // The sales invoice reaches the serial only through SalefactorOrderStock, which links
            // it to the order that issued s1.
            Guid invoice = Row("SalefactorOrderStock", "SalefactorId", "OrderStockId", sale);
            Assert.Equal(new[] { s1.GKalaSerialID }, KalaSerialDAL.SelectAllBySaleFactor(invoice).Select(s => s.GKalaSerialID));
            // The warehouse listing reflects the issue: p01 now shows 0 and p02 still shows 1.
            Assert.Equal(new[] { (p + "01", 0m), (p + "02", 1m) }, KalaSerialDAL.SelectByInv(ga, inv, "1403/12/29").Select(s => (s.SerialNo, s.Varede)).OrderBy(s => s));
            // Of s1 and s2, only the issued s1 is reported.
            Assert.Equal(new[] { s1.GKalaSerialID }, KalaSerialDAL.SelectZeroSerials(new List<KalaSerialModel> { s1, s2 }).Select(s => s.GKalaSerialID));
            // The warehouse list is passed as text with the key in single quotes. For ga, only p02
            // is left in stock, with a quantity of 1.
            SerialMojodiModel stock = Assert.Single(KalaSerialDAL.SerialKalaMojodi(group, "'" + inv + "'", "1403/01/01", "1403/12/29", year), m => m.GKalaID == ga);
            Assert.Equal((p + "02", 1m, inv), (stock.SerialNo, stock.Quantity, stock.GInvID));

            // Opening stock: a serial already stored keeps its key, a new one is stored.
            var opening = new List<InvKalaEntity> { new InvKalaEntity { LstSerials = new List<KalaSerialModel> { NewSerial(ga, p + "01", inv, year), NewSerial(ga, p + "04", inv, year) } } };
            KalaSerialDAL.Insert_FromInvKala(opening);
            // p01 already exists, so its model is given s1's key instead of a new row. p04 is new
            // and is stored with kind 132.
            Assert.Equal(s1.GKalaSerialID, opening[0].LstSerials[0].GKalaSerialID);
            Assert.Equal((byte)132, KalaSerialDAL.Select(opening[0].LstSerials[1].GKalaSerialID).OperKind);

            // A stocktaking: the serials counted that are not stored yet are stored, dated as the stocktaking.
            Guid counting = NewStoreWield(inv, ga, new DateTime(2024, 3, 20), (p + "02", 1m), (p + "09", 1m));
            // p02 was counted but already exists, so only p09 is stored. It takes kind 139, the
            // stocktaking as its operation, the user as its creator, and its serial date from the
            // stocktaking's DateRegister.
            KalaSerialDAL.InsertNewSerialByStoreWield(counting, user);
            KalaSerialModel counted = Assert.Single(KalaSerialDAL.SelectAll(), s => s.SerialNo == p + "09");
            Assert.Equal((ga, (byte)139, counting, "1403/01/01", user), (counted.GKalaID, counted.OperKind, counted.GOperID, counted.SerialDate, counted.GCreatedBy));
            // There is still exactly one p02, so the stocktaking did not store a second copy of
            // it.
            Assert.Single(KalaSerialDAL.SelectAll(), s => s.SerialNo == p + "02");

            // Deletes: serials of an operation that have no movement, of first serials, of an item, of an item's operation kind, one.
            Guid transfer = Guid.NewGuid();
            // The kind-135 serial is stored without any movement, so deleting by its operation
            // removes it.
            KalaSerialDAL.Insert(new List<KalaSerialModel> { NewSerial(gb, p + "05", inv, year) }, 135, transfer);
            KalaSerialDAL.DeleteByOperation(transfer, 135);
            // p01 and p02 were stored together with movements, and the assert below shows that
            // deleting by the receipt keeps them while p05 is gone.
            KalaSerialDAL.DeleteByOperation(receipt, 133);
            Assert.Equal(new[] { p + "01", p + "02", p + "03", p + "04", p + "09" }, KalaSerialDAL.SelectAll().Where(s => s.SerialNo.StartsWith(p)).Select(s => s.SerialNo).OrderBy(s => s));
            // This removes gb's kind-100 serial p03 in this warehouse and year.
            KalaSerialDAL.DeleteByFirstOperation(inv, 100, year);
            Assert.Null(KalaSerialDAL.Select(first.GKalaSerialID));
            // After deleting ga's kind-133 serials, s2 is gone but s1, which also has the issue
            // movement, is kept.
            KalaSerialDAL.DeleteByKalaInvOperKind(inv, ga, 133, year);
            Assert.NotNull(KalaSerialDAL.Select(s1.GKalaSerialID));
            Assert.Null(KalaSerialDAL.Select(s2.GKalaSerialID));
            KalaSerialDAL.Delete(s1.GKalaSerialID);
            Assert.Null(KalaSerialDAL.Select(s1.GKalaSerialID));
            // What is left of ga, p04 and p09, goes here. gb's serials are already deleted, so no
            // serial with the prefix remains.
            KalaSerialDAL.DeleteByGKalaID(ga);
            Assert.DoesNotContain(KalaSerialDAL.SelectAll(), s => s.SerialNo.StartsWith(p));
        }
    
        [Fact]
        public void SerialMovementsAreStoredReadListedCheckedCardedAndDeleted()
        {
            string p = Fresh("S");
            int year = FreshYear();
            Guid group = NewGroup(), ga = NewItem(group), inv = NewInv(), receipt = Guid.NewGuid(), issue = Guid.NewGuid();
            var (s1, s2) = (NewSerial(ga, p + "01", inv, year), NewSerial(ga, p + "02", inv, year));
            // The serials are stored without movements, so s1 has no movement yet.
            KalaSerialDAL.Insert(new List<KalaSerialModel> { s1, s2 }, 133, receipt);
            Assert.False(SerialDAL.HasGardesh(s1.GKalaSerialID));
            SerialModel NewMove(KalaSerialModel s, byte kind, Guid oper, string date, decimal varede, decimal sadere) => new SerialModel
            {
                GKalaSerialID = s.GKalaSerialID, SerialNo = s.SerialNo, OperKind = kind, GOperID = oper, OperationDate = date,
                Varede = varede, Sadere = sadere, GInvID = inv, FinancialYear = year
            };
            // Each serial comes in once under the receipt, and s1 goes out once under the issue a
            // month later. HasGardesh turns true once a movement exists.
            Guid in1 = SerialDAL.Insert(NewMove(s1, 133, receipt, "1403/02/01", 1, 0)), in2 = SerialDAL.Insert(NewMove(s2, 133, receipt, "1403/02/01", 1, 0));
            Guid out1 = SerialDAL.Insert(NewMove(s1, 134, issue, "1403/03/01", 0, 1));
            Assert.True(SerialDAL.HasGardesh(s1.GKalaSerialID));

            SerialModel read = SerialDAL.Select(out1);
            Assert.Equal((p + "01", (byte)134, "حواله انبار", issue, "1403/03/01", 0m, 1m, inv), (read.SerialNo, read.OperKind, read.OperKindName, read.GOperID, read.OperationDate, read.Varede, read.Sadere, read.GInvID));
            Assert.Equal(new[] { in1, in2, out1 }.OrderBy(g => g), SerialDAL.SelectAll().Where(s => s.SerialNo.StartsWith(p)).Select(s => s.GSerialID).OrderBy(g => g));
            Assert.Equal(new[] { in1, in2 }.OrderBy(g => g), SerialDAL.SelectByGOPerId(receipt, 133).Select(s => s.GSerialID).OrderBy(g => g));
            // The lookup filters by kind as well as operation, so the receipt's key with the
            // issue's kind finds nothing.
            Assert.Empty(SerialDAL.SelectByGOPerId(receipt, 134));

            // The serial's card: its movements in the warehouse, with the number of the operation's ledger row.
            Row("SanadKala", "GSanadKalaID", "GKalaID", ga, "GInvID", inv, "OperKind", 134, "GOperID", issue, "Sadere", 1m, "FinancialYear", year, "OperNo", "H" + p);
            DataTable card = SerialDAL.SelectKardex(p + "01", inv).Tables[0];
            // The receipt movement has no ledger row, so its operation number reads as empty.
            // ToString makes a missing value compare as "".
            Assert.Equal(new[] { ("1403/02/01", 1m, 0m, ""), ("1403/03/01", 0m, 1m, "H" + p) },
                card.Rows.Cast<DataRow>().Select(r => ((string)r["تاریخ عملیات"], (decimal)r["وارده"], (decimal)r["صادره"], r["شماره عملیات"].ToString())));

            // The incoming report: the serials of a receipt with its number, seller and the item's unit price.
            string seller = Fresh("C");
            // The receipt row is written under the key the serials already use as their operation.
            // It supplies the receipt number, reference, date, year and seller for the report.
            Insert("tblReceiptStock", "GReceiptStockID", receipt, "ReceiptStockNo", "R" + p, "AtfNo", "A" + p, "ReceiptStockDate", "1403/02/01", "FinancialYear", year,
                "GCustID", Row("tblSubDetailGroup", "GSubDetailID", "SubDetailName", seller));
            Row("tblReceiptStockItem", "GReceiptStockItemID", "GReceiptStockID", receipt, "GKalaID", ga, "GInvId", inv, "UnitPrice", 7m);
            Assert.Equal(new[] { (p + "01", "R" + p, seller, 7m, 1m, "A" + p), (p + "02", "R" + p, seller, 7m, 1m, "A" + p) },
                SerialDAL.SelectReportVarede(inv, "1403/01/01", "1403/12/29", year).Tables[0].Rows.Cast<DataRow>().Select(r => ((string)r["شماره سریال"],
                    (string)r["شماره رسید"], (string)r["نام فروشنده"], (decimal)r["فی خرید"], (decimal)r["مقدار ورودی"], (string)r["عطف"])).OrderBy(r => r));
            // The same range in the next financial year has no rows, so the report filters by year
            // as well as by dates.
            Assert.Equal(0, SerialDAL.SelectReportVarede(inv, "1403/01/01", "1403/12/29", year + 1).Tables[0].Rows.Count);

            // A stocktaking on 1403/02/31: of the two serials in stock the one not counted goes out.
            Guid counting = NewStoreWield(inv, ga, new DateTime(2024, 5, 20), (p + "01", 1m));
            // On the stocktaking's date, p01 and p02 have each come in, and s1's issue is dated
            // later, so both are in stock. Only p01 was counted, so one kind-139 movement takes
            // p02 out.
            SerialDAL.UpdateSerialByStoreWield(counting, year);
            SerialModel balance = Assert.Single(SerialDAL.SelectByGOPerId(counting, 139));
            Assert.Equal((p + "02", 0m, 1m, "1403/02/31", inv), (balance.SerialNo, balance.Varede, balance.Sadere, balance.OperationDate, balance.GInvID));

            // The outgoing report: the serials of the issues of a sales invoice, with its number, buyer and the item's unit price.
            string buyer = Fresh("C");
            // The buyer is reached through GSubDetailID4. The issue is tied to the invoice in two
            // places: the link table and the order row marked as made by the invoice.
            Guid invoice = Row("SaleFactorMaster", "GSaleFactorMasterID", "SaleFactorNo", "F" + p, "SaleFactorDate", "1403/03/01", "AccYear", year,
                "GSubDetailID4", Row("tblSubDetailGroup", "GSubDetailID", "SubDetailName", buyer));
            Row("SaleFactorDetail", "GSaleFactorDetailID", "GSaleFactorMasterID", invoice, "GKalaID", ga, "GInvID", inv, "UnitPrice", 9m);
            Insert("SalefactorOrderStock", "SalefactorId", invoice, "OrderStockId", issue);
            Insert("tblOrderStock", "GOrderStockID", issue, "GSaleFactorMasterId", invoice, "CreateBySaleFactor", true);
            // With false, the call returns movements, and out1 is the only one under the invoice's
            // issue.
            Assert.Equal(new[] { out1 }, SerialDAL.SelectAllBySaleFactor(invoice, false).Select(s => s.GSerialID));
            // The serials sold on the invoice (sales' table), outgoing, in their second unit.
            Guid box = Row("tblSecondaryUnits", "GSecUnitID", "GKalaID", ga, "SecUnitName", "box");
            // With true, the serials come from the SaleSerial rows instead. Each row's key is
            // returned as GSerialID, the invoice as GOperID, and its quantity as Sadere with
            // Varede 0. sold2 therefore shows 2.
            Guid Sold(string no, decimal quantity) => Row("SaleSerial", "GSaleSerialID", "GSaleFactorMasterID", invoice, "GKalaID", ga, "GInvID", inv, "OperKind", 134,
                "SerialNo", p + no, "Quantity", quantity, "GSecUnitID", box, "OperationDate", "1403/03/01");
            var (sold1, sold2) = (Sold("01", 1), Sold("02", 2));
            Assert.Equal(new[] { (sold1, p + "01", (byte)134, "حواله انبار", invoice, 0m, 1m, box, "1403/03/01", inv), (sold2, p + "02", (byte)134, "حواله انبار", invoice, 0m, 2m, box, "1403/03/01", inv) },
                SerialDAL.SelectAllBySaleFactor(invoice, true).Select(s => (s.GSerialID, s.SerialNo, s.OperKind, s.OperKindName, s.GOperID, s.Varede, s.Sadere, s.GSecUnitID, s.OperationDate, s.GInvID)));
            // Only p01 appears. p02 left through the stocktaking, not through an issue of the
            // invoice, and the row takes the invoice's unit price of 9.
            Assert.Equal(new[] { (p + "01", "F" + p, buyer, 9m, 1m) }, SerialDAL.SelectReportSadere(inv, "1403/01/01", "1403/12/29", year).Tables[0].Rows.Cast<DataRow>()
                .Select(r => ((string)r["شماره سریال"], (string)r["شماره فروش"], (string)r["نام خریدار"], (decimal)r["فی فروش"], (decimal)r["مقدار خروجی"])));

            // Opening stock (a serial with no operation), of two items' lists.
            var (o1, o2) = (NewSerial(ga, p + "03", inv, year), NewSerial(ga, p + "04", inv, year));
            // The two serials are stored with kind 132 and no operation. The call below then
            // writes their movements from both entities' lists.
            KalaSerialDAL.Insert(new List<KalaSerialModel> { o1, o2 }, 132, Guid.Empty);
            SerialDAL.Insert_FromInvKala(new List<InvKalaEntity> { new InvKalaEntity { LstSerials = new List<KalaSerialModel> { o1 } }, new InvKalaEntity { LstSerials = new List<KalaSerialModel> { o2 } } });
            Assert.Equal(new[] { p + "03", p + "04" }, SerialDAL.SelectAll_FirstSerial().Where(s => s.SerialNo.StartsWith(p)).Select(s => s.SerialNo).OrderBy(s => s));

            // Deletes: of a sales invoice's issues, of an operation, of the opening stock of a warehouse, of an item's operation kind in a warehouse.
            SerialDAL.DeleteBySaleFactor(invoice);
            // Deleting by the invoice removes the movement of its issue.
            Assert.Null(SerialDAL.Select(out1));
            SerialDAL.DeleteByOperation(counting, 139);
            Assert.Empty(SerialDAL.SelectByGOPerId(counting, 139));
            SerialDAL.DeleteByKalaInvOperKind(inv, ga, 133, year);
            Assert.Empty(SerialDAL.SelectByGOPerId(receipt, 133));
            // Deleting ga's kind-133 movements leaves the two opening movements, which the next
            // call removes.
            Assert.Equal(2, SerialDAL.SelectAll_FirstSerial().Count(s => s.SerialNo.StartsWith(p)));
            SerialDAL.DeleteByFirstOperation(inv, 132, year);
            Assert.DoesNotContain(SerialDAL.SelectAll_FirstSerial(), s => s.SerialNo.StartsWith(p));
        }

        [Fact]
        public void SerialSitesAreStoredReadAndUpdated()
        {
            string first = Fresh("W"), second = Fresh("W");
            SerialSiteDAL.Insert(first);
            SerialSiteDAL.Insert(second);
            // Two sites exist, and the assertion accepts either name, so it does not fix which row
            // Select returns.
            SerialSiteModel site = SerialSiteDAL.Select();
            Assert.Contains(site.SerialSiteName, new[] { first, second });
            string NameOf(int id) => (string)Scalar("SELECT SerialSiteName FROM SerialSite WHERE SerialSiteId = @Id", "@Id", id);
            site.SerialSiteName = Fresh("W");
            // Update writes by SerialSiteId, and the read below checks the new name under that id.
            SerialSiteDAL.Update(site);
            Assert.Equal(site.SerialSiteName, NameOf(site.SerialSiteId));
        }

        [Fact]
        public void SerialChangesAreNumberedStoredReadListedUpdatedAppliedAndDeleted()
        {
            Guid group = NewGroup(), from = NewItem(group), to = NewItem(group), inv = NewInv();
            int year = FreshYear();
            // no is the next change number, taken before any insert.
            string p = Fresh("S"), no = ChangeSerialDAL.SelectNewCode();
            ChangeSerialModel NewChange(string number, string date) => new ChangeSerialModel
            {
                ChangeSerialNo = number, ChangeSerialDate = date, Amount = 2, Description = "d" + number, GKalaID = from, ToGkalaId = to, CreatedName = "me"
            };
            Guid change = ChangeSerialDAL.Insert(NewChange(no, "1403/04/01"));
            // The next number follows the stored one, zero-padded to six digits. If no was 000041,
            // the next is 000042.
            Assert.Equal((long.Parse(no) + 1).ToString().PadLeft(6, '0'), ChangeSerialDAL.SelectNewCode());
            Guid other = ChangeSerialDAL.Insert(NewChange(ChangeSerialDAL.SelectNewCode(), "1403/04/02"));

            ChangeSerialModel read = ChangeSerialDAL.Select(change);
            var kala = KalaDAL.Select(from);
            Assert.Equal((no, "1403/04/01", 2m, "d" + no, from, to, "me"), (read.ChangeSerialNo, read.ChangeSerialDate, read.Amount, read.Description, read.GKalaID, read.ToGkalaId, read.CreatedName));
            // The read also brings the source item's number, name and first unit, and the target
            // item's number.
            Assert.Equal((kala.KalaNo, kala.KalaName, "pcs", KalaDAL.Select(to).KalaNo), (read.KalaNo, read.KalaName, read.Vahed1, read.ToKalaNo));
            // Both changes fall in the date range. The one dated later, other, is listed first.
            Assert.Equal(new[] { other, change }, ChangeSerialDAL.SelectAll("1403/04/01", "1403/04/02").Where(c => c.GChangeSerialID == change || c.GChangeSerialID == other).Select(c => c.GChangeSerialID));
            // Every field is passed positionally. The date, amount, description and creator name
            // are checked after the read.
            ChangeSerialDAL.Update(no, "1403/04/03", 3, "new", Guid.Empty, change, from, "you", to);
            ChangeSerialDAL.Delete(other);
            Assert.Null(ChangeSerialDAL.Select(other));
            Assert.Equal(("1403/04/03", 3m, "new", "you"), (ChangeSerialDAL.Select(change).ChangeSerialDate, ChangeSerialDAL.Select(change).Amount, ChangeSerialDAL.Select(change).Description, ChangeSerialDAL.Select(change).CreatedName));

            // The serials changed: listed with their stock and movements; applying the change moves them to the other item, undoing it back.
            var serials = Store(133, Guid.NewGuid(), NewSerial(from, p + "01", inv, year), NewSerial(from, p + "02", inv, year));
            Guid d1 = ChangeSerialDetailDAL.Insert(new ChangeSerialDetailModel { GChangeSerialID = change, GKalaSerialID = serials[0].GKalaSerialID });
            ChangeSerialDetailDAL.Insert(new ChangeSerialDetailModel { GChangeSerialID = change, GKalaSerialID = serials[1].GKalaSerialID });
            List<ChangeSerialDetailModel> details = ChangeSerialDetailDAL.SelectAll(change);
            // Each detail shows its serial's stock (1), its number of movements (1, from Store),
            // the kind of that movement, and the number of the item it now belongs to.
            Assert.Equal(new[] { (p + "01", 1m, 1, (byte)133, kala.KalaNo), (p + "02", 1m, 1, (byte)133, kala.KalaNo) },
                details.Select(d => (d.SerialNo, d.Tedad, d.OperCount, d.OperKindCode, d.KalaNo)).OrderBy(d => d.Item1));
            Assert.Equal(d1, details.Single(d => d.SerialNo == p + "01").GChangeSerialDetailID);
            // With false, every serial in the change's details moves to ToGkalaId. With true, it
            // moves back to GKalaID.
            KalaSerialDAL.ChangeKala(change, false);
            Assert.Equal(new[] { to, to }, serials.Select(s => KalaSerialDAL.Select(s.GKalaSerialID).GKalaID));
            KalaSerialDAL.ChangeKala(change, true);
            Assert.Equal(new[] { from, from }, serials.Select(s => KalaSerialDAL.Select(s.GKalaSerialID).GKalaID));
            // Only the details are removed here. The change record itself is not deleted.
            ChangeSerialDetailDAL.DeleteByGChangeSerialID(change);
            Assert.Empty(ChangeSerialDetailDAL.SelectAll(change));
        }
}
}
