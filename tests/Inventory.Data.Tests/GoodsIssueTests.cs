/*
 * Runs the goods-issue data layer against the SQL Server database that Db reaches. It covers issue
 * headers, items, other costs, order kinds, reports, voucher links, internal sales, and transport
 * of issued and received goods. Each test takes a fresh financial year and fresh codes, so its
 * queries see only its own rows; nothing wraps a test in a transaction. Rows of neighbouring areas
 * are seeded bare with Row or Scalar, while the tested rows go through the DAL classes and are
 * read back through them. Within a test the steps build on each other, so later assertions depend
 * on the state the earlier calls left.
 */
using System.Data;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    public class GoodsIssueTests
    {
        /// <summary>
        /// Bare rows of other areas' tables with fresh codes. Inv also gives the store a new random
        /// GTafzilID.
        /// </summary>
        static Guid Inv(string name) => Row("tblInv", "GInvID", "InvCode", Fresh("I"), "InvName", name, "GTafzilID", Guid.NewGuid());
        static Guid SubDetail(string name) => Row("tblSubDetailGroup", "GSubDetailID", "SubDetailCode", Fresh("S"), "SubDetailName", name);
        static Guid Kala(string name) => Row("tblKala", "GKalaID", "KalaNo", Fresh("K"), "KalaName", name, "Vahed1", "pcs");

        /// <summary>
        /// Builds an issue dated year/date (01/02 by default) with every text column filled, so a
        /// read can compare each one. Its status starts at 1, and callers set the links they need
        /// afterwards.
        /// </summary>
        static OrderStockModel NewOrder(int year, string no, int kind, Guid gInv, Guid gCust, string date = "01/02") => new OrderStockModel
        {
            OrderStockNo = no, AtfNo = "A" + no, OrderStockDate = year + "/" + date, OrderStockTime = "10:00", OrderStockDesc = "issue " + no,
            TahvilDahande = "giver", TahvilGirande = "taker", RegDate = year + "/" + date, FinancialYear = year, CreatedDate = year + "/" + date,
            OrderKindCode = kind, GInvID = gInv, GTafzilID = gCust, FinalStatusCode = 1, OrderStockDesc1 = "d1", OrderStockDesc2 = "d2",
            OrderStockDesc3 = "d3", OrderStockDesc4 = "d4", OrderStockDesc5 = "d5", MashmolKindCode = 2, IsLegal = true
        };

        /// <summary>
        /// Stores one item through OrderStockItemsDAL and returns its key. VATPrice is always 1,
        /// which the report totals include. Leaving gAcc at its default stores an item with
        /// Guid.Empty as its account.
        /// </summary>
        static Guid NewItem(Guid gOrder, Guid gKala, Guid gInv, decimal qty, decimal price, decimal discount = 0, Guid gAcc = default) =>
            OrderStockItemsDAL.Insert(new OrderStockItemsModel
            {
                GOrderStockID = gOrder, GKalaID = gKala, GInvId = gInv, Quantityv1 = qty, UnitPrice = price, DiscountPrice = discount,
                VATPrice = 1, RadyabiNo = "R", SefareshNo = "S", KalaDescript = "about " + qty, FromSerial = "1", ToSerial = "9", GAccID = gAcc
            });

        /// <summary>
        /// Adds the title "status N" only when the code is missing, so calling it again, in this
        /// run or a later one, adds no second row.
        /// </summary>
        static void Status(byte code)
        {
            Scalar("IF NOT EXISTS (SELECT 1 FROM FinalStatus WHERE Code = @C) INSERT INTO FinalStatus (Code, Title) VALUES (@C, @T)", "@C", code, "@T", "status " + code);
        }

        [Fact]
        public void IssueDocumentsAreStoredReadListedNumberedApprovedRenumberedUpdatedAndDeleted()
        {
            // The whole lifecycle sits in one test because each step reads what the steps before
            // it changed. Reordering the steps changes the expected numbers and lists.
            int year = FreshYear();
            Guid gInv = Inv("main store"), gCust = SubDetail("customer"), gUser = Row("TUA_User", "GuCode", "uName", "clerk");
            // Ties gUser to the store; the per-user lists below expect this store's issues to show
            // up for gUser.
            Scalar("INSERT INTO InvUser (GInvID, GuCode) VALUES (@I, @U)", "@I", gInv, "@U", gUser);
            Guid gRequest = Row("SaleRequestMaster", "GSaleRequestMasterID", "SaleRequestNo", "SR1", "GCustomerID", gCust);
            Guid gPre = Row("PreFactorMaster", "GPreFactorMasterID", "PreFactorNo", "P1");
            OrderStockModel first = NewOrder(year, "000001", 1, gInv, gCust);
            // GReturnBuyAccID is a fresh key with no account row behind it. The voucher-balance
            // check later looks up the return credit by this key.
            first.GCreatedBy = gUser; first.GSaleRequestID = gRequest; first.GPreFactorID = gPre; first.GReturnBuyAccID = Guid.NewGuid();
            Guid gFirst = OrderStockDAL.Insert(first);
            // Number 000005, kind 3, dated 02/01: later in date than the first issue, with a gap
            // in numbering that renumbering closes.
            Guid gSecond = OrderStockDAL.Insert(NewOrder(year, "000005", 3, gInv, gCust, "02/01"));

            OrderStockModel read = OrderStockDAL.Select(gFirst);
            // Tuples let one assertion compare many columns. InvName, SubDetailName, uName and
            // SaleRequestNo come from joined rows, not from the issue row itself.
            Assert.Equal(("000001", "A000001", year + "/01/02", "issue 000001", "taker", "d5"), (read.OrderStockNo, read.AtfNo, read.OrderStockDate, read.OrderStockDesc, read.TahvilGirande, read.OrderStockDesc5));
            Assert.Equal((1, gInv, "main store", gCust, "customer", "clerk", "SR1"), (read.OrderKindCode, read.GInvID, read.InvName, read.GTafzilID, read.SubDetailName, read.uName, read.SaleRequestNo));
            Assert.True(read.IsLegal);
            Assert.Contains(OrderStockDAL.SelectAll(), o => o.GOrderStockID == gSecond && o.OrderStockNo == "000005");
            Assert.Equal(gFirst, OrderStockDAL.SelectByGPreFactorID(gPre).GOrderStockID);
            Assert.Equal(new[] { gFirst }, OrderStockDAL.SelectAllByGSaleRequestID(gRequest).Select(o => o.GOrderStockID));
            // Among this year's issues for gCust, only gSecond has kind 3, so the kind filter must
            // return it alone.
            Assert.Equal(new[] { gSecond }, OrderStockDAL.SelectAllByOrderKindCode(year, gCust, 3, year + "/01/01").Select(o => o.GOrderStockID));
            // The expected order puts gSecond (02/01) before gFirst (01/02), so the list comes
            // newest first.
            Assert.Equal(new[] { gSecond, gFirst }, OrderStockDAL.SelectAllByFinancialYear(year, gUser).Select(o => o.GOrderStockID));
            // The extra "1" narrows the list to gFirst alone. The same call is reused after
            // invoicing to read the invoice fields.
            Assert.Equal(new[] { gFirst }, OrderStockDAL.SelectAllByFinancialYear(year, gUser, "1").Select(o => o.GOrderStockID));
            // Status 0 covers issues without a sale invoice, and gFirst has none yet.
            Assert.Contains(OrderStockDAL.SelectAllByFactorStatus(0, year, false), o => o.GOrderStockID == gFirst);
            Assert.Contains(OrderStockDAL.SelectAllForTransfer(), o => o.GOrderStockID == gSecond);
            // The highest number stored for the year is 000005, so the next one is 000006, kept at
            // six digits with leading zeros.
            Assert.Equal("000006", OrderStockDAL.GetNextNo(year));

            // Invoiced: the issue leaves the list without an invoice and joins the invoiced one
            Guid gFactor = Row("SaleFactorMaster", "GSaleFactorMasterID", "SaleFactorNo", "F7");
            Scalar("INSERT INTO SalefactorOrderStock (SalefactorId, OrderStockId) VALUES (@F, @O)", "@F", gFactor, "@O", gFirst);
            // The SalefactorOrderStock row alone moves gFirst from the status-0 list to the
            // status-1 list.
            Assert.DoesNotContain(OrderStockDAL.SelectAllByFactorStatus(0, year, false), o => o.GOrderStockID == gFirst);
            Assert.Equal(new[] { gFirst }, OrderStockDAL.SelectAllByFactorStatus(1, year, false).Select(o => o.GOrderStockID));
            OrderStockModel invoiced = OrderStockDAL.SelectAllByFinancialYear(year, gUser, "1").Single();
            Assert.True(invoiced.HasSaleFactor && !invoiced.PSend);
            Assert.Equal("F7", invoiced.SaleFactorNo);
            // The DataSet's columns carry display captions; each field is read by its caption and
            // cast to string.
            DataRow print = OrderStockDAL.SelectForPrint(gFirst).Tables[0].Rows[0];
            Assert.Equal(("000001", "F7", "P1", "customer"), ((string)print["شماره"], (string)print["شماره فاکتور"], (string)print["شماره پیش فاکتور"], (string)print["نام مشتری"]));

            // Updates
            read.OrderStockDesc = "changed"; read.LastUpdatedDate = "x";
            OrderStockDAL.Update(read);
            read.GReasonBy = gUser; read.ReasonDate = "1403/01/03"; read.ReasonTime = "11:00"; read.ReasonDesc = "late";
            OrderStockDAL.UpdateReason(read);
            // As read back next, Ok stamps the approval date and sets FinalStatusCode to 2. Both
            // OkByName and ReasonByName resolve gUser to "clerk".
            OrderStockDAL.Ok(gUser, "1403/01/04", gFirst);
            OrderStockModel changed = OrderStockDAL.Select(gFirst);
            Assert.Equal(("changed", "late", "clerk", (byte)2, "1403/01/04", "clerk"), (changed.OrderStockDesc, changed.ReasonDesc, changed.ReasonByName, changed.FinalStatusCode, changed.OkDate, changed.OkByName));
            // The voucher holds a credit and a debit of 100, so it is balanced before the change.
            // gHaml is a key with no row behind it; it is only stored and read back.
            Guid gSanad = Row("tblSanad", "GSanadID", "SanadNo", 3), gHaml = Guid.NewGuid();
            Guid gArticle = Row("tblSanadrad", "GSanadradID", "GSanadID", gSanad, "Credit", 100m);
            Row("tblSanadrad", "GSanadradID", "GSanadID", gSanad, "Debit", 100m);
            OrderStockDAL.UpdateSanadID(gFirst, gSanad, 6);
            // Takes the old and new amounts (100 and 90); the existing credit row is expected to
            // end at the new one.
            OrderStockDAL.ChangeRetBuySanad(gFirst, 100, 90);
            Assert.Equal(90m, Scalar("SELECT Credit FROM tblSanadrad WHERE GSanadradID = @R", "@R", gArticle));
            // the voucher stays balanced: the 10 of difference is credited to the return account
            Assert.Equal(new object[] { 0m, 10m }, new[] { Scalar("SELECT SUM(Debit - Credit) FROM tblSanadrad WHERE GSanadID = @S", "@S", gSanad),
                Scalar("SELECT SUM(Credit) FROM tblSanadrad WHERE GSanadID = @S AND GAccID = @A", "@S", gSanad, "@A", first.GReturnBuyAccID) });
            OrderStockDAL.UpdateHaml(gHaml, gFirst);
            // Each Select is a separate read: UpdateSanadID set voucher and status 6, and
            // UpdateHaml set the transfer key.
            Assert.Equal((gSanad, (byte)6, gHaml), (OrderStockDAL.Select(gFirst).GSanadID, OrderStockDAL.Select(gFirst).FinalStatusCode, OrderStockDAL.Select(gFirst).GOrderTransfersId));
            OrderStockDAL.ReOk(gFirst);
            // ReOk undoes the voucher step: the voucher key reads back as Guid.Empty and the
            // status returns to 1.
            Assert.Equal((Guid.Empty, (byte)1), (OrderStockDAL.Select(gFirst).GSanadID, OrderStockDAL.Select(gFirst).FinalStatusCode));
            OrderStockDAL.ChangeStatuseCode(4, gFirst);
            Assert.Equal((byte)4, OrderStockDAL.Select(gFirst).FinalStatusCode);
            // Status 3 takes gSecond off the transfer list it was on at the start.
            OrderStockDAL.UpdateSentStatus(OrderStockDAL.Select(gSecond), 3);
            Assert.DoesNotContain(OrderStockDAL.SelectAllForTransfer(), o => o.GOrderStockID == gSecond);

            // Renumbering by date gives 1, 2 in date order
            OrderStockDAL.UpdateNumbers(year, "", 0, 0);
            // gFirst (01/02) becomes 000001 and gSecond (02/01) becomes 000002, so gSecond's old
            // 000005 is gone.
            Assert.Equal(("000001", "000002"), (OrderStockDAL.Select(gFirst).OrderStockNo, OrderStockDAL.Select(gSecond).OrderStockNo));
            // by number, counted apart per order kind: the second kind from 10001
            OrderStockDAL.UpdateNumbers(year, "", 1, 2);
            Assert.Equal(("000001", "010001"), (OrderStockDAL.Select(gFirst).OrderStockNo, OrderStockDAL.Select(gSecond).OrderStockNo));

            // Synchronised copy: inserted, then updated
            OrderStockModel synced = NewOrder(year, "000009", 2, gInv, gCust);
            // Insert_Update takes the key from the model, so it is set before the call. The second
            // call with the same key must update the row, not add one.
            synced.GOrderStockID = Guid.NewGuid();
            OrderStockDAL.Insert_Update(synced);
            synced.OrderStockDesc = "synced again";
            OrderStockDAL.Insert_Update(synced);
            Assert.Equal(("000009", "synced again"), (OrderStockDAL.Select(synced.GOrderStockID).OrderStockNo, OrderStockDAL.Select(synced.GOrderStockID).OrderStockDesc));

            // Deletes: by key, and the issues a sale invoice made
            OrderStockDAL.Delete(gSecond, gUser);
            // Delete also takes the acting user; the deleted issue reads back as null.
            Assert.Null(OrderStockDAL.Select(gSecond));
            OrderStockModel made = NewOrder(year, "000010", 1, gInv, gCust);
            made.GSaleFactorMasterID = gFactor; made.CreateBySaleFactor = true;
            Guid gMade = OrderStockDAL.Insert(made);
            // Targets the issue made by gFactor, that is, with GSaleFactorMasterID set and
            // CreateBySaleFactor true.
            OrderStockDAL.DeleteBySaleFactor(gFactor, gUser);
            Assert.Null(OrderStockDAL.Select(gMade));
            // gFirst was linked to gFactor through SalefactorOrderStock; after deleting by that
            // invoice, CheckSaleFactor must find no link for it.
            Assert.False(OrderStockDAL.CheckSaleFactor(gFirst));
        }

        [Fact]
        public void IssueChecksAreAnsweredBothWays()
        {
            int year = FreshYear();
            Guid gInv = Inv("checked store"), gCust = SubDetail("c"), gKala = Kala("bolt");
            // The store's top issue is null until an issue of this store has an item, and is that
            // issue's key afterwards.
            Assert.Null(OrderStockDAL.SelectByGInvIDTop(gInv));
            // In a fresh year, no issue of kind 3 lacks a price yet.
            Assert.False(OrderStockDAL.StockOrderNoPrice(year, 3));
            OrderStockModel unpriced = NewOrder(year, "000001", 2, gInv, gCust, "02/10");
            Guid gUnpriced = OrderStockDAL.Insert(unpriced);
            // A unit price of 0 leaves this kind-2 issue unpriced. StockOrderNoPrice answers per
            // kind: true for 2, false for 1.
            NewItem(gUnpriced, gKala, gInv, 1, 0);
            Assert.Equal(gUnpriced, OrderStockDAL.SelectByGInvIDTop(gInv));
            Assert.False(OrderStockDAL.StockOrderNoPrice(year, 1));
            Assert.True(OrderStockDAL.StockOrderNoPrice(year, 2));

            Guid gSale = OrderStockDAL.Insert(NewOrder(year, "000002", 1, gInv, gCust));
            Assert.False(OrderStockDAL.CheckSaleFactor(gSale));
            // Only kind-1 issues without a sale invoice up to year/12/29 are expected, so the
            // kind-2 issue 000001 is not listed.
            Assert.Equal(new[] { "000002" }, OrderStockDAL.OrderStockNoFactor(year, year + "/12/29").Select(e => e.ECode));
            Guid gFactor = Row("SaleFactorMaster", "GSaleFactorMasterID", "SaleFactorNo", "F1");
            Scalar("INSERT INTO SalefactorOrderStock (SalefactorId, OrderStockId) VALUES (@F, @O)", "@F", gFactor, "@O", gSale);
            Assert.True(OrderStockDAL.CheckSaleFactor(gSale));
            // Linking the invoice empties the list again.
            Assert.Empty(OrderStockDAL.OrderStockNoFactor(year, year + "/12/29"));

            Assert.False(OrderStockDAL.HaveInvTransfer(year, 1));
            // The list overload with an empty list also answers false while no SanadKala row
            // points at a transfer.
            Assert.False(OrderStockDAL.HaveInvTransfer(year, 1, new List<OrderStockModel>()));
            Guid gTransfer = Row("tblTransfer", "GTransferID", "TransferDate", year + "/01/15", "FinancialYear", year, "FinalStatusCode", 1);
            // A transfer row of the year with status 1 is enough for the plain overload to answer
            // true.
            Assert.True(OrderStockDAL.HaveInvTransfer(year, 1));
            // This SanadKala row ties the transfer to a store and an item with Sadere 1. Only
            // after it does the list overload answer true.
            Scalar("INSERT INTO SanadKala (GKalaID, GInvID, OperKind, GOperID, Sadere, FinancialYear) VALUES (@K, @I, 135, @T, 1, @Y)", "@K", gKala, "@I", gInv, "@T", gTransfer, "@Y", year);
            Assert.True(OrderStockDAL.HaveInvTransfer(year, 1, new List<OrderStockModel>()));

            // Non-sale issues need an account on every item; a purchase return (kind 2) needs its voucher
            Guid gUse = OrderStockDAL.Insert(NewOrder(year, "000003", 3, gInv, gCust));
            NewItem(gUse, gKala, gInv, 1, 10);
            // Expects 000001 (kind 2, no voucher yet) and 000003 (kind 3, item with no account).
            // The codes are sorted because the method's order isn't asserted.
            Assert.Equal(new[] { "000001", "000003" }, OrderStockDAL.OrderStockNoAmel(year, year + "/12/29").Select(e => e.ECode).OrderBy(c => c));
            Guid gSanad = Row("tblSanad", "GSanadID", "SanadNo", 1);
            // Giving the kind-2 issue a voucher drops it from the list; 000003 stays because its
            // item still has no account.
            OrderStockDAL.UpdateSanadID(gUnpriced, gSanad, 6);
            Assert.Equal(new[] { "000003" }, OrderStockDAL.OrderStockNoAmel(year, year + "/12/29").Select(e => e.ECode));

            Assert.Empty(OrderStockDAL.OrderStockSadereNoSanad(year, year + "/12/29"));
            // The kind-10 issue without a voucher is the only one this query lists; the kind 1, 2
            // and 3 issues above don't appear.
            OrderStockDAL.Insert(NewOrder(year, "000004", 10, gInv, gCust));
            Assert.Equal(new[] { "000004" }, OrderStockDAL.OrderStockSadereNoSanad(year, year + "/12/29").Select(e => e.ECode));

            Assert.False(OrderStockDAL.CheckCRMFactorService(gSale));
            Row("CRMFactorService", "GCRMFactorServiceID", "GOrderStockID", gSale);
            Assert.True(OrderStockDAL.CheckCRMFactorService(gSale));
        }

        [Fact]
        public void IssueItemsAreStoredListedPrintedAndDeleted()
        {
            int year = FreshYear();
            Guid gInv = Inv("items store"), gCust = SubDetail("c"), gBolt = Kala("bolt"), gNut = Kala("nut"), gAcc = Row("tblCoding", "GAccID", "AccCode", "81", "AccName", "use");
            Guid gRequest = Row("SaleRequestMaster", "GSaleRequestMasterID", "SaleRequestNo", "SR");
            // The request is for 10 bolts, and both issues point at it. The remaining quantity for
            // one issue then counts what the other issue took.
            Row("SaleRequestDetail", "GSaleRequestDetailID", "GSaleRequestMasterID", gRequest, "GKalaID", gBolt, "Quantity", 10m, "Descript", "ten bolts");
            OrderStockModel model = NewOrder(year, "000001", 3, gInv, gCust, "03/05");
            // GPreFactorID is a key with no row behind it; it is only carried through to the
            // invoice view of the items.
            model.GSaleRequestID = gRequest; model.GPreFactorID = Guid.NewGuid();
            OrderStockModel earlier = NewOrder(year, "000002", 1, gInv, gCust);
            earlier.GSaleRequestID = gRequest;
            Guid gOrder = OrderStockDAL.Insert(model), gEarlier = OrderStockDAL.Insert(earlier);
            Assert.Null(OrderStockItemsDAL.SelectByGKalaIDTop(gNut));
            // CanSaveSanad is false for kind 3 before any item exists. After the items it is true
            // for kind 3 and false for kind 4.
            Assert.False(OrderStockItemsDAL.CanSaveSanad(year, 3));
            // First item: 4 bolts at 25 with discount 10 and account gAcc. Second: 2 nuts at 5,
            // with no discount and no account.
            Guid gFirst = NewItem(gOrder, gBolt, gInv, 4, 25, 10, gAcc), gSecond = NewItem(gOrder, gNut, gInv, 2, 5);
            NewItem(gEarlier, gBolt, gInv, 1, 25);

            List<OrderStockItemsModel> items = OrderStockItemsDAL.SelectByGOrderStockID(gOrder);
            // Items come back in insertion order.
            Assert.Equal(new[] { gFirst, gSecond }, items.Select(i => i.GOrderStockItemsID));
            Assert.Equal(("bolt", 4m, 25m, 10m, "81", "items store", "about 4"), (items[0].KalaName, items[0].Quantityv1, items[0].UnitPrice, items[0].DiscountPrice, items[0].AccCode, items[0].InvName, items[0].KalaDescript));
            OrderStockItemsModel forFactor = OrderStockItemsDAL.SelectByGOrderStockID(gOrder, true)[0];
            // The expected UnitPrice2 of 22.5 matches 25 - 10 / 4, the discount of 10 spread over
            // the 4 bolts.
            Assert.Equal((22.5m, model.GPreFactorID), (forFactor.UnitPrice2, forFactor.GPreFactorMasterID));
            // Contains over a one-element array checks that the returned object equals gSecond,
            // the nut's only item.
            Assert.Contains((Guid)OrderStockItemsDAL.SelectByGKalaIDTop(gNut), new[] { gSecond });
            Assert.True(OrderStockItemsDAL.CanSaveSanad(year, 3));
            Assert.False(OrderStockItemsDAL.CanSaveSanad(year, 4));
            // Print rows are read by their display captions and follow the item order.
            DataTable print = OrderStockItemsDAL.SelectForPrint(gOrder, true).Tables[0];
            Assert.Equal(new object[] { "bolt", "nut" }, print.Rows.Cast<DataRow>().Select(r => r["نام کالا"]));
            Assert.Equal("81", print.Rows[0]["کد حساب"]);
            // A price statement starting year/01/01 gives the bolt a price of 30. The print with
            // sale price then shows 30 and 30 × 4 = 120.
            Guid gPrices = Row("StatementPriceMain", "GStatementPriceMainID", "StatementPriceNo", "1", "StartDate", year + "/01/01");
            Row("StatementPrice", "GStatementPriceID", "GStatementPriceMainID", gPrices, "GKalaID", gBolt, "Price", 30m);
            DataRow priced = OrderStockItemsDAL.SelectForPrintWithSalePrice(OrderStockDAL.Select(gOrder)).Tables[0].Rows[0];
            Assert.Equal((30m, 120m), ((decimal)priced["فی فروش"], (decimal)priced["جمع کالا"]));

            // 10 bolts requested, 1 issued on the other issue: 9 remain for this one
            OrderStockItemsModel remain = Assert.Single(OrderStockItemsDAL.SelectSaleRequestRemain(gRequest, gOrder));
            Assert.Equal((gBolt, 9m, "ten bolts"), (remain.GKalaID, remain.Quantityv1, remain.KalaDescript));

            // gRequestKala has no master row, only a detail row. The lookup answers whether any
            // issue item points at one of its details.
            Guid gRequestKala = Guid.NewGuid(), gRequestRow = Row("RequestKalaDetail", "GRequestKalaDetailID", "GRequestKalaMasterID", gRequestKala);
            Assert.False(OrderStockItemsDAL.SelectByGRequestKalaMasterID(gRequestKala));
            OrderStockItemsDAL.Insert(new OrderStockItemsModel { GOrderStockID = gEarlier, GKalaID = gNut, GRequestKalaDetailID = gRequestRow, Quantityv1 = 1, KalaDescript = "" });
            Assert.True(OrderStockItemsDAL.SelectByGRequestKalaMasterID(gRequestKala));

            OrderStockItemsDAL.DeleteByGOrderStockID(gOrder);
            Assert.Empty(OrderStockItemsDAL.SelectByGOrderStockID(gOrder));
            Guid gFactor = Guid.NewGuid();
            OrderStockModel made = NewOrder(year, "000003", 1, gInv, gCust);
            made.GSaleFactorMasterID = gFactor; made.CreateBySaleFactor = true;
            Guid gMade = OrderStockDAL.Insert(made);
            NewItem(gMade, gBolt, gInv, 1, 1);
            // Only items of issues made by that invoice are deleted.
            OrderStockItemsDAL.DeleteBySaleFactor(gFactor);
            Assert.Empty(OrderStockItemsDAL.SelectByGOrderStockID(gMade));
            // gEarlier keeps its two items: the bolt, and the nut added through the request
            // detail.
            Assert.Equal(2, OrderStockItemsDAL.SelectByGOrderStockID(gEarlier).Count);
        }

        [Fact]
        public void OtherCostsOfAnIssueAreStoredListedPrintedAndDeleted()
        {
            int year = FreshYear();
            Guid gOrder = OrderStockDAL.Insert(NewOrder(year, "000001", 3, Inv("s"), SubDetail("c")));
            Guid gAcc = Row("tblCoding", "GAccID", "AccCode", "62", "AccName", "freight"), gTafzil = SubDetail("carrier");
            Guid gType = Row("OtherCostStockType", "GOtherCostStockTypeID", "OtherCostStockTypeCode", "1", "OtherCostStockTypeName", "transport");
            // The first cost has a credit account, a detail, a type and VAT. The second has only a
            // debit account and no VAT.
            OtherCostOrderStockDAL.Insert(new List<OtherCostOrderStockModel> {
                new OtherCostOrderStockModel { GOrderStockId = gOrder, Description = "freight", Price = 100, VATPrice = 9, TaxId = "T1", GMoinId_C = gAcc, GTafzilId_C = gTafzil, GOtherCostStockTypeID = gType, PardakhtTypeCode = 2 },
                new OtherCostOrderStockModel { GOrderStockId = gOrder, Description = "loading", Price = 40, TaxId = "T2", GMoinId_D = gAcc } });

            // Sorted by Id so that freight comes first.
            List<OtherCostOrderStockModel> costs = OtherCostOrderStockDAL.SelectByGOrderStockId(gOrder).OrderBy(c => c.Id).ToList();
            Assert.Equal(new[] { ("freight", 100m, 9m), ("loading", 40m, 0m) }, costs.Select(c => (c.Description, c.Price, c.VATPrice)));
            Assert.Equal(("62", "freight", "carrier", "transport", (byte)2, "T1"), (costs[0].MoinCode_C, costs[0].MoinName_C, costs[0].TafzilName_C, costs[0].OtherCostStockTypeName, costs[0].PardakhtTypeCode, costs[0].TaxId));
            // With no credit account, MoinCode_C reads back as empty text, not null.
            Assert.Equal(("62", ""), (costs[1].MoinCode_D, costs[1].MoinCode_C));
            // A third cost with OtherCostTypeCode 1. SelectForPrint with 0 leaves it out, hence
            // the two rows.
            OtherCostOrderStockDAL.Insert(new List<OtherCostOrderStockModel> { new OtherCostOrderStockModel { GOrderStockId = gOrder, Description = "customs", TaxId = "T3", OtherCostTypeCode = 1 } });
            DataRow[] print = OtherCostOrderStockDAL.SelectForPrint(gOrder, 0).Tables[0].Rows.Cast<DataRow>().OrderBy(r => (long)r["Id"]).ToArray();
            Assert.Equal(2, print.Length);
            Assert.Equal(new object[] { "freight", 100m, "62", "carrier", "transport" }, new[] { print[0]["شرح"], print[0]["مبلغ"], print[0]["کد حساب"], print[0]["نام تفصیل"], print[0]["نوع هزینه"] });
            // In print, the missing credit account shows as DBNull, unlike the empty text of the
            // model read.
            Assert.Equal(new object[] { "loading", 40m, DBNull.Value }, new[] { print[1]["شرح"], print[1]["مبلغ"], print[1]["کد حساب"] });

            OtherCostOrderStockDAL.DeleteByGOrderStockId(gOrder);
            Assert.Empty(OtherCostOrderStockDAL.SelectByGOrderStockId(gOrder));
        }

        [Fact]
        public void OrderKindsAreStoredReadListedUpdatedAndDeleted()
        {
            string sale = Fresh("K"), use = Fresh("K");
            Guid company = Guid.NewGuid(), gAcc = Guid.NewGuid();
            // Insert returns a key. The numeric OrderKindCode is read back afterwards to exercise
            // the int overload of Select.
            Guid gSale = StockOrderKindDAL.Insert(sale, company, gAcc), gUse = StockOrderKindDAL.Insert(use, Guid.Empty, Guid.Empty);

            StockOrderKindModel read = StockOrderKindDAL.Select(gSale);
            Assert.Equal((sale, company, gAcc), (read.OrderKindName, read.GCompanyID, read.GAccID));
            Assert.Equal(sale, StockOrderKindDAL.Select(read.OrderKindCode).OrderKindName);
            Assert.Contains(StockOrderKindDAL.SelectAll(), k => k.OrderKindName == use && k.GCompanyID == Guid.Empty);

            // Passing Guid.Empty clears the account. The read that follows checks the name by code
            // and the account by key.
            StockOrderKindDAL.Update("renamed", gSale, company, Guid.Empty);
            StockOrderKindDAL.Delete(gUse);
            Assert.Equal(("renamed", Guid.Empty), (StockOrderKindDAL.Select(read.OrderKindCode).OrderKindName, StockOrderKindDAL.Select(gSale).GAccID));
            Assert.Null(StockOrderKindDAL.Select(gUse));
        }

        [Fact]
        public void IssueReportsAddUpTheStoredIssues()
        {
            int year = FreshYear();
            // The report shows FinalStatus titles, so codes 1 and 2 must exist.
            Status(1); Status(2);
            Guid gGroup = Row("KalaGroup", "GGroupID", "GroupCode", FreshGroupCode(), "GroupName", "fasteners");
            Guid gInv = Inv("report store"), gCust = SubDetail("buyer"), gBolt = Row("tblKala", "GKalaID", "KalaNo", "B1", "KalaName", "bolt", "Vahed1", "pcs", "GGroupID", gGroup);
            // A fresh kind keeps this test's two issues apart from other tests' issues in the kind
            // filters.
            Guid gKind = StockOrderKindDAL.Insert(Fresh("K"), Guid.Empty, Guid.Empty);
            int kind = StockOrderKindDAL.Select(gKind).OrderKindCode;
            Guid gFirst = OrderStockDAL.Insert(NewOrder(year, "000001", kind, gInv, gCust, "01/10"));
            Guid gSecond = OrderStockDAL.Insert(NewOrder(year, "000002", kind, gInv, gCust, "01/20"));
            NewItem(gFirst, gBolt, gInv, 3, 10, 5);
            NewItem(gSecond, gBolt, gInv, 2, 10);
            // Approving only gSecond, with an empty user and date, makes it status 2.
            OrderStockDAL.Ok(Guid.Empty, "", gSecond);
            // Records 20 bolts entered into the store this year, which the stock figures below use
            // as real stock.
            Scalar("INSERT INTO SanadKala (GKalaID, GInvID, OperKind, Varede, FinancialYear) VALUES (@K, @I, 133, 20, @Y)", "@K", gBolt, "@I", gInv, "@Y", year);

            List<StockOrderReportModel> all = StockOrderReportDAL.SelectAll(gCust, gInv.ToString(), kind.ToString(), "1,2", year + "/01/01", year + "/12/29", year, "", "", Guid.Empty, Guid.Empty)
                .OrderBy(r => r.OrderStockNo).ToList();
            // First issue: 3 × 10 = 30, 30 - 5 = 25, and 25 + 1 = 26 with the VATPrice 1 from
            // NewItem. Second issue: 2 × 10 = 20, then 20 and 21.
            Assert.Equal(new[] { (3m, 30m, 25m, 26m), (2m, 20m, 20m, 21m) }, all.Select(r => (r.Quantityv1, r.TotalPriceOfKala, r.TotalPriceWithDiscount, r.TotalPrice)));
            Assert.Equal(("bolt", "fasteners", "buyer", "status 1"), (all[0].KalaName, all[0].GroupName, all[0].SubDetailName, all[0].Title));
            // The status list "2" leaves only the approved gSecond.
            Assert.Single(StockOrderReportDAL.SelectAll(gCust, gInv.ToString(), kind.ToString(), "2", year + "/01/01", year + "/12/29", year, "", "", Guid.Empty, Guid.Empty));
            // From year/01/15 on, only gSecond (dated 01/20) qualifies.
            List<StockOrderReportModel> byKala = StockOrderReportDAL.SelectAllByKalaID(gBolt, gInv, year, "S", "R", 0, kind.ToString(), year + "/01/15", year + "/12/29", Guid.Empty, Guid.Empty);
            Assert.Equal(new[] { ("000002", 2m) }, byKala.Select(r => (r.OrderStockNo, r.Quantityv1)));

            PhisicalMojodiEntity approved = Assert.Single(StockOrderReportDAL.SelectAllApproved(gInv, year + "/01/01", year + "/12/29", year));
            // Approved 2 (gSecond), not approved 3 (gFirst), real stock 20 from SanadKala, and
            // physical 17 = 20 - 3.
            Assert.Equal((2m, 3m, 20m, 17m), (approved.Approved, approved.NotApprove, approved.RealMojodi, approved.PhisicalMojodi));

            StockOrderByKalaReportModel total = Assert.Single(StockOrderByKalaReportDAL.SelectAll(Guid.Empty, gInv.ToString(), "1,2", kind.ToString(), year + "/01/01", year + "/12/29", year.ToString(), "", ""));
            // One line for the bolt, summing 3 + 2 = 5 and carrying the order and tracking numbers
            // from NewItem.
            Assert.Equal((gBolt, "B1", 5m, "S", "R"), (total.GKalaID, total.KalaNo, total.Quantityv1, total.SefareshNo, total.RadyabiNo));
        }

        [Fact]
        public void IssueVoucherLinksAreStoredMergedAndDeleted()
        {
            int year = FreshYear();
            Guid gInv = Inv("s"), gCust = SubDetail("c"), gFactor = Guid.NewGuid(), gAcc = Row("tblCoding", "GAccID", "AccCode", "1", "AccName", "stock");
            OrderStockModel made = NewOrder(year, "000001", 1, gInv, gCust);
            made.GSaleFactorMasterID = gFactor; made.CreateBySaleFactor = true;
            Guid gSaleIssue = OrderStockDAL.Insert(made), gOther = OrderStockDAL.Insert(NewOrder(year, "000002", 3, gInv, gCust));
            // Vouchers through the accounting system: two credits to the stock account for the sale issue, one for the other
            Guid Voucher(Guid gIssue, params decimal[] credits) => JalnovoAccData.SanadData.Insert(new JalnovoAccModel.SanadModel
            {
                SanadDate = year + "/01/02", SanadDesc = "issue", OperKind = 134, GOperID = gIssue, FinancialYear = year,
                lstSanadrad = credits.Select(c => new JalnovoAccModel.SanadradModel { GAccID = gAcc, Credit = c, Description = "stock" }).ToList()
            });
            // gSanad gets credits of 30 and 20 to gAcc; gOtherSanad gets one credit of 5.
            Guid gSanad = Voucher(gSaleIssue, 30, 20), gOtherSanad = Voucher(gOther, 5);
            // Credits are distinct within each voucher, so each query finds exactly one voucher
            // row key.
            Guid[] rows = new[] { (gSanad, 30m), (gSanad, 20m), (gOtherSanad, 5m) }
                .Select(r => (Guid)Scalar("SELECT GSanadradID FROM tblSanadrad WHERE GSanadID = @S AND Credit = @C", "@S", r.Item1, "@C", r.Item2)).ToArray();
            Assert.Null(OrderStockToSanadradDAL.SelectByGOrderStockIDTop(gSaleIssue));
            Guid gFirst = OrderStockToSanadradDAL.Insert(new OrderStockToSanadradModel { GOrderStockID = gSaleIssue, GSanadID = gSanad, GSanadradID = rows[0] });
            // A second link to the same voucher row is stored too; Update below moves it to
            // rows[1].
            Guid gSecond = OrderStockToSanadradDAL.Insert(new OrderStockToSanadradModel { GOrderStockID = gSaleIssue, GSanadID = gSanad, GSanadradID = rows[0] });
            Guid gThird = OrderStockToSanadradDAL.Insert(new OrderStockToSanadradModel { GOrderStockID = gOther, GSanadID = gOtherSanad, GSanadradID = rows[2] });

            OrderStockToSanadradModel read = OrderStockToSanadradDAL.Select(gFirst);
            Assert.Equal((gSaleIssue, gSanad, rows[0]), (read.GOrderStockID, read.GSanadID, read.GSanadradID));
            Assert.Equal(gThird, OrderStockToSanadradDAL.SelectByGOrderStockID(gOther).GOrderStockToSanadradID);
            // Either of the two links to the sale issue may come back as the top one.
            Assert.Contains(OrderStockToSanadradDAL.SelectByGOrderStockIDTop(gSaleIssue), new object[] { gFirst, gSecond });
            Assert.Contains(OrderStockToSanadradDAL.SelectAll(), l => l.GOrderStockToSanadradID == gThird && l.GSanadradID == rows[2]);
            Assert.Equal(gSanad, OrderStockToSanadradDAL.SelectBySaleFactor(gFactor).GSanadID);
            List<OrderStockToSanadradModel> both = new[] { gSaleIssue, gOther }.Select(g => new OrderStockToSanadradModel { GOrderStockID = g }).ToList();
            // Distinct vouchers of both issues, sorted because their order isn't asserted.
            Assert.Equal(new[] { gSanad, gOtherSanad }.OrderBy(g => g), OrderStockToSanadradDAL.SelectDistinctSanad(both).Select(l => l.GSanadID).OrderBy(g => g));

            // The first argument is Guid.Empty, and gSecond is the link being rewritten.
            OrderStockToSanadradDAL.Update(Guid.Empty, gSecond, gSaleIssue, gSanad, rows[1]);
            Assert.Equal(rows[1], OrderStockToSanadradDAL.Select(gSecond).GSanadradID);
            // With links for both issues, each is expected to end at status 6.
            OrderStockToSanadradDAL.UpdateOrderStockStatus();
            Assert.Equal(((byte)6, (byte)6), (OrderStockDAL.Select(gSaleIssue).FinalStatusCode, OrderStockDAL.Select(gOther).FinalStatusCode));

            // Merging the voucher: its two credits to the same account become one
            OrderStockToSanadradDAL.TajmiSanad(gSanad);
            // HAVING COUNT(*) = 1 yields null when more than one row is left. The check therefore
            // covers both the sum 30 + 20 = 50 and that only one row remains.
            Assert.Equal(50m, Scalar("SELECT SUM(Credit) FROM tblSanadrad WHERE GSanadID = @S HAVING COUNT(*) = 1", "@S", gSanad));

            OrderStockToSanadradDAL.Delete(gFirst);
            Assert.Null(OrderStockToSanadradDAL.Select(gFirst));
            // The models carry only GSanadID; the links and the voucher rows of gOtherSanad are
            // expected to go.
            OrderStockToSanadradDAL.DeleteAll(new List<OrderStockToSanadradModel> { new OrderStockToSanadradModel { GSanadID = gOtherSanad } });
            Assert.Null(OrderStockToSanadradDAL.Select(gThird));
            // COUNT(*) comes back as an int, so 0 is compared as an int.
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM tblSanadrad WHERE GSanadID = @S", "@S", gOtherSanad));
            OrderStockToSanadradDAL.DeleteByGOrderStockID(gSaleIssue);
            Assert.Null(OrderStockToSanadradDAL.SelectByGOrderStockIDTop(gSaleIssue));
        }

        /// <summary>
        /// An internal sale from gFrom to gTo, dated year/02/02, at status 1. Callers set seller,
        /// buyer and branch when they need them.
        /// </summary>
        static InternalSaleModel NewInternalSale(int year, string no, Guid gFrom, Guid gTo) => new InternalSaleModel
        {
            InternalSaleNo = no, InternalSaleDate = year + "/02/02", Description = "sale " + no, RegDate = year + "/02/02", CreatedDate = "c", LastUpdatedDate = "",
            OkDate = "", FinalStatusCode = 1, FinancialYear = year, AtfNo = "A" + no, GFromInvId = gFrom, GToInvId = gTo
        };

        /// <summary>
        /// The sale price is price + 1 and the buy price price - 1, which gives the print totals
        /// checked below.
        /// </summary>
        static Guid NewInternalSaleItem(Guid gSale, Guid gKala, decimal qty, decimal price) => InternalSaleItemsDAL.Insert(new InternalSaleItemsModel
        {
            GInternalSaleId = gSale, GKalaID = gKala, Quantityv1 = qty, UnitPrice = price, SaleUnitPrice = price + 1, BuyUnitPrice = price - 1,
            RadyabiNo = "R", SefareshNo = "S", InternalSaleItemsDesc = "row " + qty, SecUnitQuantity = 0, QualityCode = 1, KalaMojodi = 5,
            GSaleRequestID = Guid.Empty, CenterProjectId1 = Guid.Empty, CenterProjectId2 = Guid.Empty, MasrafUnitId = Guid.Empty
        });

        [Fact]
        public void InternalSalesAreNumberedStoredCheckedApprovedAndDeleted()
        {
            int year = FreshYear();
            Guid gFrom = Inv("source"), gTo = Inv("target"), gUser = Row("TUA_User", "GuCode", "uName", "seller clerk"), gBolt = Kala("bolt");
            Scalar("INSERT INTO InvUser (GInvID, GuCode) VALUES (@I, @U)", "@I", gTo, "@U", gUser);
            // In a fresh year no internal sale exists, so numbering starts at 000001.
            Assert.Equal("000001", InternalSaleDAL.GetNextNo(year));
            Assert.Null(InternalSaleDAL.SelectByGFromInvIDTop(gFrom));
            Assert.Null(InternalSaleDAL.SelectByGToInvIDTop(gTo));
            InternalSaleModel model = NewInternalSale(year, "000001", gFrom, gTo);
            model.GSellerId = SubDetail("seller"); model.GBuyerId = SubDetail("buyer"); model.GCreatedBy = gUser;
            model.GFromBranchId = Row("Branches", "GBranchId", "BranchCode", "B1", "BranchName", "north");
            // The second sale goes the other way, from gTo to gFrom.
            Guid gFirst = InternalSaleDAL.Insert(model), gSecond = InternalSaleDAL.Insert(NewInternalSale(year, "000002", gTo, gFrom));
            Guid gItem = NewInternalSaleItem(gFirst, gBolt, 3, 10);
            NewInternalSaleItem(gFirst, Kala("nut"), 1, 2);

            InternalSaleModel read = InternalSaleDAL.Select(gFirst);
            Assert.Equal(("000001", "sale 000001", "source", "target", "seller", "buyer", "north", "seller clerk"), (read.InternalSaleNo, read.Description, read.FromInvName, read.ToInvName, read.SellerName, read.BuyerName, read.FromBranchName, read.CreateByName));
            Assert.Equal("000003", InternalSaleDAL.GetNextNo(year));
            Assert.Contains(InternalSaleDAL.SelectByGFromInvIDTop(gFrom), new object[] { gFirst });
            // gSecond goes to gFrom, so the by-target lookup for gFrom finds it.
            Assert.Contains(InternalSaleDAL.SelectByGToInvIDTop(gFrom), new object[] { gSecond });
            Assert.Contains(InternalSaleDAL.SelectAll(), s => s.GInternalSaleId == gSecond && s.InternalSaleNo == "000002");
            // gUser is linked to gTo, the target of gFirst and the source of gSecond. Both sales
            // are listed, gSecond first.
            Assert.Equal(new[] { gSecond, gFirst }, InternalSaleDAL.SelectAllByFinancialYear(year, gUser).Select(s => s.GInternalSaleId));
            Assert.Equal("seller", InternalSaleDAL.SelectForPrint(gFirst).Tables[0].Rows[0]["نام فروشنده"]);

            List<InternalSaleItemsModel> items = InternalSaleItemsDAL.SelectByGInternalSaleId(gFirst);
            Assert.Equal(new[] { ("bolt", 3m, 10m, 11m, 9m), ("nut", 1m, 2m, 3m, 1m) }, items.OrderBy(i => i.KalaName).Select(i => (i.KalaName, i.Quantityv1.Value, i.UnitPrice.Value, i.SaleUnitPrice.Value, i.BuyUnitPrice.Value)));
            // The by-item lookup returns 1, not a key, when a row exists, and null otherwise.
            Assert.Equal(1, InternalSaleItemsDAL.SelectByGKalaIDTop(gBolt));
            Assert.Null(InternalSaleItemsDAL.SelectByGKalaIDTop(Guid.NewGuid()));
            DataRow printed = InternalSaleItemsDAL.SelectForPrint(gFirst).Tables[0].Rows[0];
            // Bolt totals: 3 × 10 = 30, 3 × 11 = 33, and 3 × 9 = 27.
            Assert.Equal(("bolt", 30m, 33m, 27m), ((string)printed["نام کالا"], (decimal)printed["جمع مبلغ"], (decimal)printed["جمع مبلغ فروش"], (decimal)printed["جمع مبلغ خرید"]));

            read.Description = "changed"; read.GLastUpDatedBy = Row("TUA_User", "GuCode", "uName", "editor");
            InternalSaleDAL.Update(read);
            Guid gSanad = Row("tblSanad", "GSanadID", "SanadNo", 77);
            read.GSanadId = gSanad;
            // Called with null, null and empty text for the other arguments; the voucher's number
            // 77 then reads back as the text "77".
            InternalSaleDAL.UpdateSanad(read, null, null, "");
            // gUser approves on year/02/03 with status 2.
            InternalSaleDAL.UpdateForOK(gFirst, gUser, year + "/02/03", 2);
            read = InternalSaleDAL.Select(gFirst);
            Assert.Equal(("changed", "77", (byte)2, year + "/02/03", "seller clerk"), (read.Description, read.SanadNo, read.FinalStatusCode, read.OkDate, read.OkByName));
            DataRow signed = InternalSaleDAL.SelectForPrint(gFirst).Tables[0].Rows[0];
            Assert.Equal(("seller clerk", "editor"), ((string)signed["تائید کننده"], (string)signed["آخرین ویرایش کننده"]));

            // Deleting with its voucher and ledger rows, and by key
            Scalar("INSERT INTO tblSanadrad (GSanadID) VALUES (@S)", "@S", gSanad);
            Scalar("INSERT INTO SanadKala (GKalaID, GInvID, OperKind, GOperID, FinancialYear) VALUES (@K, @I, 135, @O, @Y)", "@K", gBolt, "@I", gFrom, "@O", gFirst, "@Y", year);
            // As the counts show, deleting with 135 also removes the voucher's rows and the sale's
            // SanadKala rows.
            InternalSaleDAL.Delete(read, 135);
            Assert.Null(InternalSaleDAL.Select(gFirst));
            Assert.Empty(InternalSaleItemsDAL.SelectByGInternalSaleId(gFirst));
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM tblSanadrad WHERE GSanadID = @S", "@S", gSanad));
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM SanadKala WHERE GOperID = @O", "@O", gFirst));
            NewInternalSaleItem(gSecond, gBolt, 1, 1);
            // Items first, then the sale by key.
            InternalSaleItemsDAL.DeleteByGInternalSaleId(gSecond);
            InternalSaleDAL.Delete(gSecond);
            Assert.Null(InternalSaleDAL.Select(gSecond));
            Assert.Empty(InternalSaleItemsDAL.SelectByGInternalSaleId(gSecond));
        }

        [Fact]
        public void InternalSaleVouchersKeptAtKardexValueTakeTheLedgersOutgoingValue()
        {
            int year = FreshYear();
            Guid gFrom = Inv("source"), gTo = Inv("target"), gBolt = Kala("bolt");
            // A sale of 3 × 10 with its voucher at 30 / 30, and 24 going out of the source in the ledger (and 24 coming into the target)
            Guid Sale(bool kardex, string date)
            {
                InternalSaleModel model = NewInternalSale(year, Fresh("N"), gFrom, gTo);
                model.InternalSaleDate = year + date; model.SaveSanadWithKardex = kardex; model.GSanadId = Row("tblSanad", "GSanadID", "SanadNo", 1);
                Guid gSale = InternalSaleDAL.Insert(model);
                NewInternalSaleItem(gSale, gBolt, 3, 10);
                Row("tblSanadrad", "GSanadradID", "GSanadID", model.GSanadId, "Debit", 30m);
                Row("tblSanadrad", "GSanadradID", "GSanadID", model.GSanadId, "Credit", 30m);
                Scalar("INSERT INTO SanadKala (GKalaID, GInvID, OperKind, GOperID, Sadere, Varede, TotalPrice, FinancialYear) VALUES (@K, @F, 135, @O, 3, 0, 24, @Y), (@K, @T, 136, @O, 0, 3, 24, @Y)",
                    "@K", gBolt, "@F", gFrom, "@T", gTo, "@O", gSale, "@Y", year);
                return model.GSanadId;
            }
            Guid kept = Sale(true, "/02/02"), priced = Sale(false, "/02/02"), later = Sale(true, "/03/01");
            // The range year/01/01 to year/02/29 takes in the two sales dated 02/02 but not the
            // one dated 03/01.
            InternalSaleDAL.ChaneSanadByKardex(year + "/01/01", year + "/02/29", null, null, "");
            (decimal, decimal) Sides(Guid gSanad) => ((decimal)Scalar("SELECT SUM(Debit) FROM tblSanadrad WHERE GSanadID = @S", "@S", gSanad), (decimal)Scalar("SELECT SUM(Credit) FROM tblSanadrad WHERE GSanadID = @S", "@S", gSanad));
            // Only the kardex sale inside the range is rewritten to 24 / 24. The non-kardex sale
            // and the one dated 03/01 keep 30 / 30.
            Assert.Equal(new[] { (24m, 24m), (30m, 30m), (30m, 30m) }, new[] { kept, priced, later }.Select(Sides));
        }

        // A transport model (of an issue or of a receipt) with every text filled: the car's name, the rest the start of their own names
        static T Transport<T>(T model, string car, decimal price)
        {
            // Every writable string property gets its own name's first four letters, so each such
            // name needs at least four characters or Substring throws.
            foreach (var p in typeof(T).GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanWrite))
                p.SetValue(model, p.Name == "CarName" ? car : p.Name.Substring(0, 4));
            // T needs a Price property that takes a decimal; otherwise GetProperty returns null
            // and SetValue throws.
            typeof(T).GetProperty("Price").SetValue(model, price);
            return model;
        }

        [Fact]
        public void TransportOfIssuedGoodsIsStoredListedReportedAndDeleted()
        {
            int year = FreshYear();
            Guid gInv = Inv("s"), gCust = SubDetail("receiver"), gBolt = Kala("bolt");
            Guid gOrder = OrderStockDAL.Insert(NewOrder(year, "000001", 1, gInv, gCust)), gOther = OrderStockDAL.Insert(NewOrder(year, "000002", 1, gInv, gCust));
            Guid gFirstItem = NewItem(gOrder, gBolt, gInv, 4, 1), gSecondItem = NewItem(gOrder, Kala("nut"), gInv, 6, 1);
            // The scale values are set in the initializer; Transport touches only the strings and
            // Price.
            Guid gTransfer = OrderTransfersDAL.Insert(Transport(new OrderTransfersModel { GOrderStockID = gOrder, FreeScale = 1000, PoorScale = 1500 }, "truck", 300));
            Guid gOtherTransfer = OrderTransfersDAL.Insert(Transport(new OrderTransfersModel { GOrderStockID = gOther }, "van", 50));

            OrderTransfersModel read = OrderTransfersDAL.Select(gTransfer);
            // CarPelak reads back as the first four letters of its own name.
            Assert.Equal(("truck", "CarP", 300m, 1500m, gOrder), (read.CarName, read.CarPelak, read.Price, read.PoorScale, read.GOrderStockID));
            Assert.Equal(gOtherTransfer, OrderTransfersDAL.SelectByGOrderStockID(gOther).GOrderTransfersID);
            Assert.Contains(OrderTransfersDAL.SelectAll(), t => t.GOrderTransfersID == gOtherTransfer && t.CarName == "van");
            // Report rows are sorted by issue number, so truck (000001) comes before van (000002).
            DataRow[] report = OrderTransfersDAL.SelectReport(gCust, year + "/01/01", year + "/12/29", year).Tables[0].Rows.Cast<DataRow>().OrderBy(r => r["شماره"]).ToArray();
            Assert.Equal(new object[] { "truck", "van" }, report.Select(r => r["نوع ماشین"]));
            Assert.Equal(300m, report[0]["هزینه حمل بارنامه"]);

            // Scale weighings: none yet, then one per item
            Assert.Equal(new[] { (1, gFirstItem, 0m), (2, gSecondItem, 0m) }, OrderTransfersDetailDAL.SelectNew(gOrder).Select(d => (d.RowNo, d.GOrderStockItemsID, d.FullScaleWeith)));
            OrderTransfersDetailDAL.Insert(new OrderTransfersDetailModel { GOrderTransfersID = gTransfer, GOrderStockItemsID = gFirstItem, RowNo = 1, FreeScaleNo = "F1", FreeScaleWeith = 1000, FullScaleNo = "P1", FullScaleWeith = 1200, OwnCompanyScale = 1 });
            OrderTransfersDetailDAL.Insert(new OrderTransfersDetailModel { GOrderTransfersID = gTransfer, GOrderStockItemsID = gSecondItem, RowNo = 2, FreeScaleNo = "F2", FreeScaleWeith = 1200, FullScaleNo = "P2", FullScaleWeith = 1500 });
            List<OrderTransfersDetailModel> details = OrderTransfersDetailDAL.SelectAll(gTransfer, gOrder).OrderBy(d => d.RowNo).ToList();
            // OwnCompanyScale wasn't set on the nut's weighing, so it reads back as 0.
            Assert.Equal(new[] { ("bolt", 4m, "P1", 1200m, 1m), ("nut", 6m, "P2", 1500m, 0m) }, details.Select(d => (d.KalaName, d.Quantityv1, d.FullScaleNo, d.FullScaleWeith, d.OwnCompanyScale)));
            // The report covers every issue of the receiver; keeping only 000001 leaves its two
            // weighed rows.
            DataRow[] items = OrderTransfersDetailDAL.SelectReport(gCust, year + "/01/01", year + "/12/29", year).Tables[0].Rows.Cast<DataRow>()
                .Where(r => r["شماره"].Equals("000001")).OrderBy(r => r["ردیف"]).ToArray();
            // The empty weights come from each detail row (1000 and 1200).
            Assert.Equal(new object[] { 1000m, 1200m }, items.Select(r => r["وزن خالی"]));
            Assert.Equal(new object[] { "truck", "truck" }, items.Select(r => r["نوع ماشین"]));

            read.CarName = "lorry";
            OrderTransfersDAL.Update(read);
            Assert.Equal("lorry", OrderTransfersDAL.Select(gTransfer).CarName);
            OrderTransfersDetailDAL.Delete(gTransfer);
            // After Delete the items are still listed, each with an empty detail key.
            Assert.All(OrderTransfersDetailDAL.SelectAll(gTransfer, gOrder), d => Assert.Equal(Guid.Empty, d.GOrderTransfersDetailID));
            OrderTransfersDetailDAL.Insert(new OrderTransfersDetailModel { GOrderTransfersID = gTransfer, GOrderStockItemsID = gFirstItem, RowNo = 1, FreeScaleNo = "", FullScaleNo = "" });
            OrderTransfersDetailDAL.DeleteByGOrderStockID(gOrder);
            Assert.DoesNotContain(OrderTransfersDetailDAL.SelectNew(gOrder), d => d.GOrderTransfersID == gTransfer);
            OrderTransfersDAL.Delete(gTransfer);
            Assert.Null(OrderTransfersDAL.Select(gTransfer));
        }

        [Fact]
        public void TransportOfReceivedGoodsIsStoredListedReportedAndDeleted()
        {
            Guid gInv = Inv("receiving"), gSupplier = SubDetail("supplier"), gBolt = Kala("bolt");
            string date = FreshYear() + "/03/03";
            // The receipt and its items are bare rows of another area, and the second item has no
            // store.
            Guid gReceipt = Row("tblReceiptStock", "GReceiptStockID", "ReceiptStockNo", "R1", "ReceiptStockDate", date, "GInvID", gInv, "GCustID", gSupplier);
            Guid gFirstItem = Row("tblReceiptStockItem", "GReceiptStockItemID", "GReceiptStockID", gReceipt, "GKalaID", gBolt, "GInvId", gInv, "Quantityv1", 8m, "QualityCode", 1);
            Guid gSecondItem = Row("tblReceiptStockItem", "GReceiptStockItemID", "GReceiptStockID", gReceipt, "GKalaID", Kala("nut"), "Quantityv1", 2m, "QualityCode", 2);
            string car = Fresh("car");
            Guid gTransfer = TransfersDAL.Insert(Transport(new TransfersModel { GReceiptStockID = gReceipt, InvCostPrice = 20 }, car, 400));
            // A transport with no receipt, there only to be found by SelectAll.
            Guid gOther = TransfersDAL.Insert(Transport(new TransfersModel(), Fresh("car"), 10));

            TransfersModel read = TransfersDAL.Select(gTransfer);
            Assert.Equal((car, "Driv", 400m, 20m, gReceipt), (read.CarName, read.DriverName, read.Price, read.InvCostPrice, read.GReceiptStockID));
            Assert.Equal(gTransfer, TransfersDAL.SelectByGReceiptStockID(gReceipt).GTransfersID);
            Assert.Contains(TransfersDAL.SelectAll(), t => t.GTransfersID == gOther);
            // SelectAll_Lov carries the company name, which Transport filled with the first four
            // letters of its own name.
            Assert.Single(TransfersDAL.SelectAll_Lov(), t => t.CarName == car && t.CompanyName == "Comp");

            // SelectNew numbers the receipt's items from 1 and carries their quality codes.
            Assert.Equal(new[] { (1, gFirstItem, (byte)1), (2, gSecondItem, (byte)2) }, TransfersDetailDAL.SelectNew(gReceipt).Select(d => (d.RowNo, d.GReceiptStockItemID, d.QualityCode)));
            TransfersDetailDAL.Insert(new TransfersDetailModel { GTransfersID = gTransfer, GReceiptStockItemID = gFirstItem, RowNo = 1, FreeScaleNo = "F1", FreeScaleWeith = 900, FullScaleNo = "P1", FullScaleWeith = 1700, OwnCompanyScale = 1 });
            List<TransfersDetailModel> details = TransfersDetailDAL.SelectAll(gTransfer, gReceipt).OrderBy(d => d.KalaName).ToList();
            // The unweighed nut comes back with an empty scale number and zero weight.
            Assert.Equal(new[] { ("bolt", 8m, "P1", 1700m), ("nut", 2m, "", 0m) }, details.Select(d => (d.KalaName, d.Quantityv1, d.FullScaleNo, d.FullScaleWeith)));
            // For the receipt's date, filter "133" finds the bolt's weighed row, while "134" finds
            // nothing.
            DataRow row = Assert.Single(TransfersDAL.SelectReport(date, date, "133", gSupplier).Tables[0].Rows.Cast<DataRow>());
            Assert.Equal(("R1", car, 400m, "bolt", 8m, 1700m), ((string)row["شماره"], (string)row["نوع ماشین"], (decimal)row["هزینه حمل"], (string)row["نام کالا"], (decimal)row["مقدار"], (decimal)row["وزن بهمراه بار"]));
            Assert.Empty(TransfersDAL.SelectReport(date, date, "134", gSupplier).Tables[0].Rows);

            read.CarName = "lorry";
            TransfersDAL.Update(read);
            Assert.Equal("lorry", TransfersDAL.Select(gTransfer).CarName);
            TransfersDetailDAL.Delete(gTransfer);
            // Deleting the details leaves the items listed with no transport key.
            Assert.All(TransfersDetailDAL.SelectNew(gReceipt), d => Assert.Equal(Guid.Empty, d.GTransfersID));
            TransfersDetailDAL.Insert(new TransfersDetailModel { GTransfersID = gTransfer, GReceiptStockItemID = gSecondItem, RowNo = 2, FreeScaleNo = "", FullScaleNo = "" });
            TransfersDetailDAL.DeleteByGReceiptStockID(gReceipt);
            Assert.All(TransfersDetailDAL.SelectNew(gReceipt), d => Assert.Equal(Guid.Empty, d.GTransfersID));
            TransfersDAL.Delete(gTransfer);
            Assert.Null(TransfersDAL.Select(gTransfer));
        }
    }
}
