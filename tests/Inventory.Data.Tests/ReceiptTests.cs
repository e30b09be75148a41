/*
 * Tests the receipt side of the inventory data layer against a real database: receipt headers,
 * their items, other costs and cost kinds, payment instalments, and receive kinds with their
 * account links. It also covers the receipt reports, import through the Excel staging tables with
 * export back, and the accounting voucher built from a receipt. Each test seeds its own warehouse,
 * user, accounts and items through the Db helpers, using fresh codes and a fresh financial year,
 * and scopes its queries by them. Small helpers build a user allowed on a warehouse, a receipt
 * model, an item, a final status, a cost kind and an other cost. The voucher test changes
 * AHelper.SystemType and restores it in a finally block.
 */
using System.Data;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    /// <summary>
    /// Tests in one xUnit collection do not run in parallel, and this class shares its collection
    /// with others because the voucher test changes the process-wide AHelper.SystemType.
    /// </summary>
    [Collection(SystemTypeCollection.Name)]
    public class ReceiptTests
    {
        /// <summary>
        /// Creates a user row and an InvUser row that links it to the warehouse; the user-scoped
        /// lists return nothing for a user without such a link.
        /// </summary>
        static Guid NewUserOfWarehouse(Guid gInv)
        {
            Guid user = Row("TUA_User", "GuCode", "uName", Fresh("U"));
            Row("InvUser", "GInvUserID", "GInvID", gInv, "GuCode", user);
            return user;
        }

        /// <summary>
        /// Sets every header field to a fixed value: OtherCost 5, Discount 2 and status 1 are the
        /// starting state, and the date also serves as registration, creation and last-update date.
        /// The number and the date drive the ordering and renumbering checks.
        /// </summary>
        static ReceiptStockModel NewReceipt(int year, string no, string date, int kind, Guid gInv, Guid gCust, Guid user) => new ReceiptStockModel
        {
            ReceiptStockNo = no, ReceiptStockDate = date, ReceiptStockTime = "10:30", ReceiptStockDesc = "receipt " + no, TahvilDahande = "giver",
            TahvilGirande = "taker", ReciveKindCode = kind, RegDate = date, FinancialYear = year, FinalStatusCode = 1, CreatedDate = date,
            LastUpdatedDate = date, OkDate = "", AtfNo = "A" + no, OtherCost = 5, Discount = 2, GInvID = gInv, GCustID = gCust, GCreatedBy = user,
            ReceiptStockDesc1 = "d1", ReceiptStockDesc2 = "d2", ReceiptStockDesc3 = "d3", ReceiptStockDesc4 = "d4", ReceiptStockDesc5 = "d5", MashmolKindCode = 1
        };

        /// <summary>
        /// Each item gets a random GKalaID with no item row behind it and a discount of 1; it is
        /// used where only the amounts matter.
        /// </summary>
        static Guid NewItem(Guid gReceipt, Guid gInv, decimal quantity, decimal unitPrice, decimal vat) =>
            ReceiptStockItemDAL.Insert(new ReceiptStockItemModel { GReceiptStockID = gReceipt, GInvId = gInv, GKalaID = Guid.NewGuid(), Quantityv1 = quantity, UnitPrice = unitPrice, VATPrice = vat, DiscountPrice = 1, Descript = "item" });

        [Fact]
        public void ReceiptDocumentsAreStoredReadListedCheckedApprovedRenumberedUpdatedAndDeleted()
        {
            int year = FreshYear();
            string invName = Fresh("W"), custCode = Fresh("C");
            Guid gInv = Row("tblInv", "GInvID", "InvCode", Fresh("I"), "InvName", invName);
            Guid user = NewUserOfWarehouse(gInv);
            Guid gDetail = Row("tblDetailGroup", "GDetailID", "DetailName", "suppliers");
            // The supplier is a sub-detail under a detail group, and its code is what the receipt
            // reads back as CustNo.
            Guid gCust = Row("tblSubDetailGroup", "GSubDetailID", "SubDetailCode", custCode, "SubDetailName", "Supplier", "GDetailID", gDetail);
            Guid gMoin = Row("tblCoding", "GAccID", "AccCode", Fresh("M"), "AccName", "Creditors");

            ReceiptStockModel buy = NewReceipt(year, "000002", "1403/01/20", 1, gInv, gCust, user);
            buy.GMoinId = gMoin;
            // The sale request gets a customer row so that Select can return both the request
            // number and that customer's name.
            buy.GSaleRequestID = Row("SaleRequestMaster", "GSaleRequestMasterID", "SaleRequestNo", "SR1", "GCustomerID", Row("tblCustomer", "GCustomerID", "CustName", "Buyer"));
            Guid gBuy = ReceiptStockDAL.Insert(buy);
            Guid gBill = Guid.NewGuid();
            ReceiptStockModel ret = NewReceipt(year, "000001", "1403/01/25", 6, gInv, gCust, user);
            ret.GBillStockID = gBill;
            Guid gRet = ReceiptStockDAL.Insert(ret);
            ReceiptStockModel other = NewReceipt(year, "000003", "1403/01/10", 1, gInv, Guid.NewGuid(), user);
            other.GReceiptStockID = Guid.NewGuid();
            // InsertWithId keeps the id already set on the model; gOther's customer is a random id
            // with no sub-detail row.
            ReceiptStockDAL.InsertWithId(other);
            Guid gOther = other.GReceiptStockID;

            ReceiptStockModel read = ReceiptStockDAL.Select(gBuy);
            Assert.Equal(("000002", "1403/01/20", "10:30", 1, year, "A000002", 5m, "d5"), (read.ReceiptStockNo, read.ReceiptStockDate, read.ReceiptStockTime, read.ReciveKindCode, read.FinancialYear, read.AtfNo, read.OtherCost, read.ReceiptStockDesc5));
            // Select joins the warehouse, supplier, moin account and sale request, so these names
            // come from the rows seeded above.
            Assert.Equal((invName, custCode, "Supplier", "Creditors", "SR1", "Buyer"), (read.InvName, read.CustNo, read.CustName, read.MoinName, read.SaleRequestNo, read.SaleReqCustName));
            // The receipt is returned only when its customer is the one given.
            Assert.NotNull(ReceiptStockDAL.SelectByGCustID(gBuy, gCust));
            Assert.Null(ReceiptStockDAL.SelectByGCustID(gOther, gCust));
            // The return receipt carries the bill id, so the bill lookup finds it, while an
            // unknown bill gives null.
            Assert.Equal(gRet, ReceiptStockDAL.SelectByGBillStockIDTop(gBill));
            Assert.Null(ReceiptStockDAL.SelectByGBillStockIDTop(Guid.NewGuid()));
            Assert.NotNull(ReceiptStockDAL.SelectByGInvIDTop(gInv));
            Assert.Null(ReceiptStockDAL.SelectByGInvIDTop(Guid.NewGuid()));
            // The year's receipts hold numbers 000001 to 000003, so the next number is 3 + 1,
            // padded to six digits as "000004".
            Assert.Equal("000004", ReceiptStockDAL.GetNextNo(year));
            Assert.Equal(custCode, ReceiptStockDAL.custFilds(custCode).SubDetailCode);

            // Lists of the user's warehouses: attachments counted, by kind, without price, for transfer
            Row("AttachedFiles", "GAttachedFileID", "GOperID", gBuy);
            // Two attachment rows for gBuy give the ZamimeCount of 2 expected below.
            Row("AttachedFiles", "GAttachedFileID", "GOperID", gBuy);
            var all = ReceiptStockDAL.SelectAllFull(year, user);
            // The expected order follows the receipt dates, earliest first: gOther, then gBuy,
            // then gRet.
            Assert.Equal(new[] { (gOther, 0), (gBuy, 2), (gRet, 0) }, all.Select(r => (r.GReceiptStockID, r.ZamimeCount)));
            Assert.Empty(ReceiptStockDAL.SelectAllFull(year, Guid.NewGuid()));
            NewItem(gBuy, gInv, 2, 100, 18);
            NewItem(gBuy, gInv, 1, 50, 9);
            // VatPrice adds up the VAT of the two items: 18 + 9 = 27.
            var report = ReceiptStockDAL.SelectAllFullReport(year, user).Single(r => r.GReceiptStockID == gBuy);
            Assert.Equal((27m, 275m), (report.VatPrice, report.QFPrice));
            Row("SaleReturnFactorMaster", "GSaleReturnFactorMasterID", "GRecieptStockID", gOther);
            // Returns true only when a sale return factor row refers to the receipt.
            Assert.True(ReceiptStockDAL.CheckSaleReturnFactor(gOther));
            Assert.False(ReceiptStockDAL.CheckSaleReturnFactor(gBuy));
            // Kind 1 lists the purchase receipt only, and kind 0 adds the kind-6 return receipt;
            // gOther appears in neither list.
            Assert.Equal(new[] { gBuy }, ReceiptStockDAL.SelectAllFullByRecieveKind(year, 1, user).Select(r => r.GReceiptStockID));
            Assert.Equal(new[] { gBuy, gRet }, ReceiptStockDAL.SelectAllFullByRecieveKind(year, 0, user).Select(r => r.GReceiptStockID));
            // A return factor with no receipt link does not hide gRet, and once a factor refers to
            // gRet the list below is empty.
            Row("SaleReturnFactorMaster", "GSaleReturnFactorMasterID");
            // Lists by number the return receipts up to the date that no sale return factor refers
            // to; 000001 is gRet.
            Assert.Equal(new[] { "000001" }, ReceiptStockDAL.CanReceiptReturnPrice(year, "1403/12/29").Select(e => e.ECode));
            Row("SaleReturnFactorMaster", "GSaleReturnFactorMasterID", "GRecieptStockID", gRet);
            Assert.Empty(ReceiptStockDAL.CanReceiptReturnPrice(year, "1403/12/29"));
            Assert.Contains(ReceiptStockDAL.SelectAllByKindCode(year, 6, "1403/01/25"), r => r.GReceiptStockID == gRet);
            // gBuy is in the transfer list until UpdateSentStatus marks it with 1.
            Assert.Contains(ReceiptStockDAL.SelectAllForTransfer(), r => r.GReceiptStockID == gBuy);
            ReceiptStockDAL.UpdateSentStatus(read, 1);
            Assert.DoesNotContain(ReceiptStockDAL.SelectAllForTransfer(), r => r.GReceiptStockID == gBuy);

            // Approval, status (emptying the prices of the receipt and of its ledger rows), voucher link
            ReceiptStockDAL.UpdateOk(gBuy, user, "1403/01/21");
            // UpdateOk sets FinalStatusCode to 2 and OkDate to the date passed.
            Assert.Equal(((byte)2, "1403/01/21"), (ReceiptStockDAL.Select(gBuy).FinalStatusCode, ReceiptStockDAL.Select(gBuy).OkDate));
            ReceiptStockDAL.ReturnOk(gBuy);
            // After ReturnOk, both gBuy and gOther are listed among the receipts without price.
            Assert.Equal(new[] { "000002", "000003" }, ReceiptStockDAL.StockReciveNoPrice(year, "1403/12/29").Select(e => e.ECode).Order());
            // A ledger row for gBuy with UnitPrice 100 and OtherCost 3, so that the effect of
            // UpdateStatus on ledger prices can be checked.
            Row("SanadKala", "GSanadKalaID", "GKalaID", Guid.NewGuid(), "GInvID", gInv, "UnitPrice", 100m, "OperKind", 133, "GOperID", gBuy, "Varede", 2m, "OtherCost", 3m, "FinancialYear", year);
            // Setting status 5 without emptying returns 275, the same figure the report gave gBuy
            // as QFPrice.
            Assert.Equal(275m, ReceiptStockDAL.UpdateStatus(gBuy, 5, false));
            // With status 5, gBuy is among the receipts that have no voucher.
            Assert.Equal(new[] { gBuy }, ReceiptStockDAL.SelectAllWithoutSanad(year, user).Select(r => r.GReceiptStockID));
            // gBuy has left the without-price list, while gOther is still on it.
            Assert.Equal(new[] { "000003" }, ReceiptStockDAL.StockReciveNoPrice(year, "1403/12/29").Select(e => e.ECode));
            Assert.Equal(new[] { gOther }, ReceiptStockDAL.SelectAllKharidWithoutPrice(year, Guid.Empty, user).Select(r => r.GReceiptStockID));
            // The receipt id passed as the second argument is listed as well, even though it had
            // priced rows in the call above.
            Assert.Equal(new[] { gOther, gBuy }, ReceiptStockDAL.SelectAllKharidWithoutPrice(year, gBuy, user).Select(r => r.GReceiptStockID));
            // With the flag true, UpdateStatus returns 0 and empties the prices of the ledger
            // rows, whose UnitPrice + OtherCost goes from 100 + 3 = 103 to 0.
            Assert.Equal(0m, ReceiptStockDAL.UpdateStatus(gBuy, 5, true));
            Assert.Equal(0m, Scalar("SELECT SUM(UnitPrice + OtherCost) FROM SanadKala WHERE GOperID = @G", "@G", gBuy));

            // Transport, payment, tax id
            Guid gTransfer = Guid.NewGuid(), gPardakht = Guid.NewGuid();
            // UpdateHaml takes the transport id first and the receipt second, and UpdatePardakht
            // reads both ids from a model that holds only those two fields.
            ReceiptStockDAL.UpdateHaml(gTransfer, gBuy);
            ReceiptStockDAL.UpdatePardakht(new ReceiptStockModel { GReceiptStockID = gBuy, GPardakhtID = gPardakht });
            ReceiptStockDAL.UpdateTaxId(gOther, "TAX" + year, user);
            read = ReceiptStockDAL.Select(gBuy);
            Assert.Equal((gTransfer, gPardakht), (read.GTransferId, read.GPardakhtID));
            Assert.Equal("TAX" + year, ReceiptStockDAL.Select(gOther).TaxId);
            // The check leaves out the receipt given: gBuy would duplicate gOther's tax id, while
            // gOther does not duplicate its own.
            Assert.True(ReceiptStockDAL.IsDuplicateTaxId(gBuy, "TAX" + year));
            Assert.False(ReceiptStockDAL.IsDuplicateTaxId(gOther, "TAX" + year));
            // SelectNext returns the receipt numbered after the given one; when none is found it
            // returns a model with Guid.Empty, not null.
            Assert.Equal(gBuy, ReceiptStockDAL.SelectNext("000001", year).GReceiptStockID);
            Assert.Equal(Guid.Empty, ReceiptStockDAL.SelectNext("000002", year).GReceiptStockID);

            // The year's VAT accounts, the printout, renumbering by date, update and delete
            Guid gVat = Row("tblCoding", "GAccID", "AccCode", Fresh("V"), "AccName", "VAT");
            ReceiptStockDAL.SetGlobalValue(new GlobalValueModel { FinancialYear = year, GVATAccId = gMoin, VATSubDetail4 = 1 });
            // A second SetGlobalValue for the same year replaces the first, and GetGlobalValue
            // resolves the detail account set here to its code, custCode.
            ReceiptStockDAL.SetGlobalValue(new GlobalValueModel { FinancialYear = year, GVATAccId = gVat, VATSubDetail4 = 2, GVATSubDetailID4 = gCust });
            GlobalValueModel global = ReceiptStockDAL.GetGlobalValue(year);
            Assert.Equal((gVat, 2, custCode), (global.GVATAccId, global.VATSubDetail4, global.VATTafzilCode));
            // The print columns have Persian names, and the first row holds the number, the
            // warehouse name and the supplier name.
            DataRow printed = ReceiptStockDAL.SelectForPrint(gBuy).Tables[0].Rows[0];
            Assert.Equal(("000002", invName, "Supplier"), (printed["شماره"], printed["نام انبار"], printed["نام تفصیل"]));
            // Called with an empty string and zeros, UpdateNumbers renumbers the year's receipts
            // by date, so gOther, the earliest, becomes 000001 and gRet 000003.
            ReceiptStockDAL.UpdateNumbers(year, "", 0, 0);
            Assert.Equal(new[] { ("000001", gOther), ("000002", gBuy), ("000003", gRet) },
                ReceiptStockDAL.SelectAllFull(year, user).Select(r => (r.ReceiptStockNo, r.GReceiptStockID)).OrderBy(r => r.ReceiptStockNo));
            read.ReceiptStockDesc = "changed";
            read.ReceiptStockNo = "000009";
            // Update writes the number as well, not only the description.
            ReceiptStockDAL.Update(read);
            Assert.Equal(("changed", "000009"), (ReceiptStockDAL.Select(gBuy).ReceiptStockDesc, ReceiptStockDAL.Select(gBuy).ReceiptStockNo));
            // Delete takes the user as well as the receipt id and removes the header row.
            ReceiptStockDAL.Delete(gRet, user);
            Assert.Null(ReceiptStockDAL.Select(gRet));
        }

        [Fact]
        public void ReceiptItemsAreStoredListedWithNamesPricedPrintedGivePurchaseArticlesAndAreDeleted()
        {
            int year = FreshYear();
            string invName = Fresh("W"), kalaNo = Fresh("K");
            Guid gInv = Row("tblInv", "GInvID", "InvCode", Fresh("I"), "InvName", invName);
            Guid gKala = Row("tblKala", "GKalaID", "KalaNo", kalaNo, "KalaName", "Bolt", "Vahed1", "pcs");
            // A secondary unit of the item, so the item list can show the unit name box.
            Guid gUnit = Row("tblSecondaryUnits", "GSecUnitID", "GKalaID", gKala, "SecUnitName", "box");
            Guid gAcc = Row("tblCoding", "GAccID", "AccCode", Fresh("A"), "AccName", "Purchases");
            // The supplier and user are Guid.Empty, since the item queries here do not need them.
            Guid gReceipt = ReceiptStockDAL.Insert(NewReceipt(year, "000001", "1403/02/01", 1, gInv, Guid.Empty, Guid.Empty));
            Guid gFirst = ReceiptStockItemDAL.Insert(new ReceiptStockItemModel { GReceiptStockID = gReceipt, GInvId = gInv, GKalaID = gKala, Quantityv1 = 3, UnitPrice = 40, DiscountPrice = 6, RowCostPrice = 2, VATPrice = 9, OtherCost = 1, GKalaSecUnitID = gUnit, SecUnitQuantity = 1, GAccID = gAcc, RadyabiNo = "R1", Descript = "first" });
            Guid gSecond = NewItem(gReceipt, gInv, 2, 100, 18);

            var items = ReceiptStockItemDAL.SelectByGReceiptStockID(gReceipt);
            Assert.Equal(new[] { gFirst, gSecond }, items.Select(i => i.GReceiptStockItemID));
            // The item list joins the item, warehouse, secondary unit and account to fill in these
            // names.
            Assert.Equal((kalaNo, "Bolt", "pcs", invName, "box", "Purchases", 3m, 40m, "R1"), (items[0].KalaNo, items[0].KalaName, items[0].Vahed1, items[0].InvName, items[0].SecUnitName, items[0].AccName, items[0].Quantityv1, items[0].UnitPrice, items[0].RadyabiNo));
            // Returns a receipt item id that uses the item, and null for an item that is not used.
            Assert.Equal(gFirst, ReceiptStockItemDAL.SelectByGKalaIDTop(gKala));
            Assert.Null(ReceiptStockItemDAL.SelectByGKalaIDTop(Guid.NewGuid()));
            // Each item adds quantity × price − discount + row cost + VAT + other cost: the first
            // gives 3 × 40 − 6 + 2 + 9 + 1 = 126, the second 2 × 100 − 1 + 18 = 217, together 343.
            Assert.Equal(3 * 40 - 6 + 2 + 9 + 1 + 217m, ReceiptStockItemDAL.GetTotalPrice(gReceipt));
            DataTable printed = ReceiptStockItemDAL.SelectForPrint(gReceipt, false).Tables[0];
            // The second item's random GKalaID has no item row, so its code column is DBNull.
            Assert.Equal(new object[] { kalaNo, DBNull.Value }, printed.Rows.Cast<DataRow>().Select(r => r["کد کالا"]));
            DataRow priced = ReceiptStockItemDAL.SelectForPrint(gReceipt, true).Tables[0].Rows[0];
            // With prices shown, the item amount is 3 × 40 = 120 and the total is 126, as traced
            // for GetTotalPrice.
            Assert.Equal((120m, 126m, "Purchases"), ((decimal)priced["مبلغ کالا"], (decimal)priced["مبلغ کل کالا"], priced["عنوان حساب"]));

            // Foreign purchase: the cost paid straight to the item, and each payment shared by the item's price
            Guid sdProforma = Guid.NewGuid(), sdOrder = Guid.NewGuid(), sd6 = Guid.NewGuid();
            Guid gCost = Row("FOCostInfo", "GFOCostInfoID", "GAccID", gAcc, "SubDetailKindCode", 3, "SubDetailKindCode5", 2, "SubDetailKindCode6", 1, "GSubDetailID6", sd6);
            Guid gProforma = Row("Proferma", "GProfermaID", "GSubDetailID", sdProforma);
            Guid gOrder = Row("FOKalaOrder", "GKalaOrderID", "GProfermaID", gProforma, "GSubDetailID", sdOrder);
            Guid gShipment = Row("FOPayMahmoleh", "FOPayMahmolehID", "GKalaOrderID", gOrder);
            Guid gPayKala = Row("FOPayKala", "GFOPayKalaID", "GFOPayMahmolehID", gShipment, "GKalaID", gKala, "UnitPrice", 10m);
            Guid gPay = Row("FOPay", "GFOPayID", "GFOCostInfoID", gCost, "FOPayMahmolehID", gShipment, "GFOPayKalaID", gPayKala, "PayPrice", 300m);
            Row("FOPay", "GFOPayID", "GFOCostInfoID", gCost, "FOPayMahmolehID", gShipment, "GFOPayKalaID", gPayKala, "PayPrice", 100m);
            Row("FOPayToKala", "GFOPayToKalaID", "GFOPayID", gPay, "GFOPayKalaID", gPayKala, "UnitPrice", 4m);
            // The model names the shipment, its paid item and a quantity of 2, and the articles
            // returned carry the credits expected below.
            var foreign = ReceiptStockItemDAL.SelectKharidKharejiSanadArtikle(new ReceiptStockItemModel { GFOPayKalaID = gPayKala, GFOPayMahmolehID = gShipment, GKalaID = gKala, Quantityv1 = 2 });
            Assert.Equal(new[] { 6m, 8m, 16m }, foreign.Select(a => a.Credit).Order());
            // Every article takes the cost info's account, with the proforma's, the order's and
            // the cost's sixth detail account.
            Assert.All(foreign, a => Assert.Equal((gAcc, sdProforma, sdOrder, sd6), (a.GAccID, a.GSubDetailID, a.GSubDetailID5, a.GSubDetailID6)));

            // Domestic purchase: the same, the order's detail account where the cost says so
            Guid gCostMu = Row("FOCostInfo", "GFOCostInfoID", "GAccID", gAcc, "SubDetailKindCode", 2, "GSubDetailID5", sd6);
            // The domestic shipment is tied to an order whose detail account is sdOrder.
            Guid gShipmentMu = Row("MuPayMahmoole", "MuPayMahmooleID", "GMuOrderID", Row("MuOrder", "GMuOrderID", "GSubDetailID", sdOrder));
            Guid gPayKalaMu = Row("MuPayKala", "GMuPayKalaID", "GMuPayMahmooleID", gShipmentMu, "GKalaID", gKala, "UnitPrice", 20m);
            Guid gPayMu = Row("MuPay", "GMuPayID", "GFOCostInfoID", gCostMu, "MuPayMahmooleID", gShipmentMu, "GMuPayKalaID", gPayKalaMu, "PayPrice", 50m);
            Row("MuPayToKala", "GMuPayToKalaID", "GMuPayID", gPayMu, "GMuPayKalaID", gPayKalaMu, "UnitPrice", 5m);
            var domestic = ReceiptStockItemDAL.SelectKharidDakheliSanadArtikle(new ReceiptStockItemModel { GMuPayKalaID = gPayKalaMu, GMuPayMahmooleID = gShipmentMu, GKalaID = gKala, Quantityv1 = 3 });
            Assert.Equal(new[] { 15m, 60m }, domestic.Select(a => a.Credit).Order());
            // Detail 5 takes the cost's own GSubDetailID5 value, sd6.
            Assert.All(domestic, a => Assert.Equal((gAcc, sdOrder, sd6), (a.GAccID, a.GSubDetailID, a.GSubDetailID5)));

            // Deleting by receipt removes both items.
            ReceiptStockItemDAL.DeleteByGReceiptStockID(gReceipt);
            Assert.Empty(ReceiptStockItemDAL.SelectByGReceiptStockID(gReceipt));
        }

        // A final status of the test's own (FinalStatus is a shared list the reports join)
        static byte NewFinalStatus()
        {
            // The upper bound of Next is exclusive, so codes run from 100 to 255 and fit a byte;
            // the loop draws again while a code is taken.
            byte code = (byte)Random.Shared.Next(100, 256);
            while (Scalar("SELECT COUNT(*) FROM FinalStatus WHERE Code = @C", "@C", code) is int n && n > 0) code = (byte)Random.Shared.Next(100, 256);
            // Scalar also runs the INSERT, and its result is not used.
            Scalar("INSERT INTO FinalStatus (Code, Title) VALUES (@C, @T)", "@C", code, "@T", Fresh("S"));
            return code;
        }

        // A kind of other cost with a numeric code of its own (codes are numbers: the next code is the largest + 1)
        static OtherCostStockTypeModel NewCostType(string name)
        {
            // Codes are numeric, drawn from 100000 up to 999999998; reading the row back by that
            // code gives the GOtherCostStockTypeID and numeric OtherCostStockTypeID that the tests
            // use.
            string code = Random.Shared.Next(100000, 999999999).ToString();
            OtherCostStockTypeDAL.Insert(new OtherCostStockTypeModel { OtherCostStockTypeCode = code, OtherCostStockTypeName = name });
            return OtherCostStockTypeDAL.SelectAll().Single(t => t.OtherCostStockTypeCode == code);
        }

        /// <summary>
        /// Every other cost made here has type code 1, payment kind 1 and an empty tax id, so only
        /// the amounts, the account and the kind vary.
        /// </summary>
        static Guid NewOtherCost(Guid gReceipt, string description, decimal price, decimal vat, Guid gMoin, Guid gType) =>
            OtherCostStockDAL.Insert(new OtherCostStockModel { GRecieptStockId = gReceipt, Description = description, Price = price, VATPrice = vat, GMoinId = gMoin, GOtherCostStockTypeID = gType, OtherCostTypeCode = 1, PardakhtTypeCode = 1, TaxId = "" });

        [Fact]
        public void ReceiptReportsAddUpTheReceiptsItemsAndOtherCosts()
        {
            int year = FreshYear();
            // fy is the same year as text, for the report methods that take it in that form.
            string from = "1403/03/01", to = "1403/03/31", fy = year.ToString();
            Guid gInv = Row("tblInv", "GInvID", "InvCode", Fresh("I"), "InvName", Fresh("W"));
            Guid user = NewUserOfWarehouse(gInv);
            Guid gGroup = Row("KalaGroup", "GGroupID", "GroupCode", FreshGroupCode(), "GroupName", "Fasteners");
            // Gives the user the item group of both items.
            Scalar("INSERT INTO KalaGroupUser (GuCode, GKalaGroupId) VALUES (@U, @G)", "@U", user, "@G", gGroup);
            Guid gBolt = Row("tblKala", "GKalaID", "KalaNo", Fresh("K"), "KalaName", "Bolt", "Vahed1", "pcs", "GGroupID", gGroup);
            Guid gNut = Row("tblKala", "GKalaID", "KalaNo", Fresh("K"), "KalaName", "Nut", "Vahed1", "pcs", "GGroupID", gGroup);
            Guid gSupplier = Row("tblSubDetailGroup", "GSubDetailID", "SubDetailCode", Fresh("C"), "SubDetailName", "Supplier");
            Guid gMoin = Row("tblCoding", "GAccID", "AccCode", Fresh("M"), "AccName", "Freight");
            // Both receipts get a final status of their own, which the stock receipt reports are
            // filtered by as text.
            byte status = NewFinalStatus();
            ReceiptStockModel a = NewReceipt(year, "000001", "1403/03/01", 1, gInv, gSupplier, user), b = NewReceipt(year, "000002", "1403/03/05", 1, gInv, gSupplier, user);
            a.FinalStatusCode = b.FinalStatusCode = status;
            Guid gA = ReceiptStockDAL.Insert(a), gB = ReceiptStockDAL.Insert(b);
            // Receipt A has 2 bolts at 100 with discount 5, VAT 10, other cost 3 and row cost 1,
            // plus 1 nut at 50; receipt B has 3 bolts at 100 with VAT 20.
            ReceiptStockItemDAL.Insert(new ReceiptStockItemModel { GReceiptStockID = gA, GInvId = gInv, GKalaID = gBolt, Quantityv1 = 2, UnitPrice = 100, DiscountPrice = 5, VATPrice = 10, OtherCost = 3, RowCostPrice = 1 });
            ReceiptStockItemDAL.Insert(new ReceiptStockItemModel { GReceiptStockID = gA, GInvId = gInv, GKalaID = gNut, Quantityv1 = 1, UnitPrice = 50 });
            ReceiptStockItemDAL.Insert(new ReceiptStockItemModel { GReceiptStockID = gB, GInvId = gInv, GKalaID = gBolt, Quantityv1 = 3, UnitPrice = 100, VATPrice = 20 });
            Guid gType = NewCostType("Transport").GOtherCostStockTypeID;
            // Other costs: A has freight 30 with VAT 3 and loading 20 without VAT; B has freight
            // 10 with VAT 1.
            NewOtherCost(gA, "freight", 30, 3, gMoin, gType);
            NewOtherCost(gA, "loading", 20, 0, gMoin, gType);
            NewOtherCost(gB, "freight", 10, 1, gMoin, gType);

            // Other costs and VAT, by receipt and summed, then as shared by the items
            Assert.Equal(new[] { ("000001", 30m), ("000001", 20m), ("000002", 10m) }, ReceiptStockDAL.SelectRecieptKoliReport(from, to, Guid.Empty, Guid.Empty, gInv, year).Select(r => (r.ReceiptStockNo, r.OtherCost)).OrderBy(r => r.Item1).ThenByDescending(r => r.Item2));
            // Filtering by supplier and by the nut leaves only A's costs, since A is the only
            // receipt with a nut.
            Assert.Equal(new[] { 20m, 30m }, ReceiptStockDAL.SelectRecieptKoliReport(from, to, gSupplier, gNut, Guid.Empty, year).Select(r => r.OtherCost).Order());
            var summed = ReceiptStockDAL.SelectKalaKoliReport(from, to, Guid.Empty, Guid.Empty, gInv, year);
            // Summed by description: freight 30 + 10 = 40, and loading 20.
            Assert.Equal(new[] { ("freight", 40m, "Transport"), ("loading", 20m, "Transport") }, summed.Select(r => (r.Description, r.SumOtherCost, r.BuyFactureOtherCostTypeName)).OrderBy(r => r.Item1));
            // One row per item line: A's bolt line keeps its other cost of 3, and SumPrice is
            // quantity × price, so 2 × 100 = 200.
            Assert.Equal(new[] { ("000001", 2m, 3m, 200m), ("000001", 1m, 0m, 50m), ("000002", 3m, 0m, 300m) }, ReceiptStockDAL.SelectRecieptTafkikReport(from, to, Guid.Empty, Guid.Empty, gInv, year).Select(r => (r.ReceiptStockNo, r.Amount, r.OtherCost, r.SumPrice)).OrderBy(r => r.Item1).ThenByDescending(r => r.Item2 == 2));
            // Per item across receipts: bolts 2 + 3 = 5, priced 200 + 300 = 500.
            Assert.Equal(new[] { ("Bolt", 5m, 3m, 500m), ("Nut", 1m, 0m, 50m) }, ReceiptStockDAL.SelectKalaTafkikReport(from, to, Guid.Empty, Guid.Empty, gInv, year).Select(r => (r.KalaName, r.SumAmount, r.SumOtherCost, r.SumPrice)).OrderBy(r => r.Item1));
            // Other-cost VAT per receipt: A has 3 + 0 = 3 and B has 1, summed to 4 in the next
            // call.
            Assert.Equal(new[] { 1m, 3m }, ReceiptStockDAL.SelectVATRecieptKoliReport(from, to, Guid.Empty, gInv, year).Select(r => r.VAT).Order());
            Assert.Equal(4m, Assert.Single(ReceiptStockDAL.SelectVATKalaKoliReport(from, to, Guid.Empty, gInv, year)).SumVAT);
            // VAT per item line is 10, 0 and 20, and the bolt's lines add up to 10 + 20 = 30.
            Assert.Equal(new[] { 0m, 10m, 20m }, ReceiptStockDAL.SelectVATRecieptTafkikReport(from, to, Guid.Empty, gInv, year).Select(r => r.VAT).Order());
            Assert.Equal(30m, ReceiptStockDAL.SelectVATKalaTafkikReport(from, to, gBolt, gInv, year).Single().SumVAT);
            var credit = ReceiptStockDAL.SelectVATEtebarReport(year, user, from, to, false);
            // Type 1 is a receipt's items net of discount, and type 2 its other costs that carry
            // VAT: A's items give 200 − 5 + 50 = 245 with VAT 10, and A's freight 30 with VAT 3,
            // while loading is absent; B gives 300 with 20, then 10 with 1.
            Assert.Equal(new[] { ("000001", 1, 245m, 10m), ("000001", 2, 30m, 3m), ("000002", 1, 300m, 20m), ("000002", 2, 10m, 1m) }, credit.Select(r => (r.ReceiptStockNo, r.SanadType, r.KalaPrice, r.VATPrice)));
            // With the last argument true, five rows come back instead of four.
            Assert.Equal(5, ReceiptStockDAL.SelectVATEtebarReport(year, user, from, to, true).Count);

            // Item rows of the receipts of the user's warehouses, with a purchase return, summed by item, last purchase price
            var rows = StockReceiptReportDAL.SelectAll("'" + gInv + "'", Guid.Empty, user, status.ToString(), "1", from, to, fy, "", "", false);
            Assert.Equal(new[] { ("Bolt", 2m, 200m), ("Nut", 1m, 50m), ("Bolt", 3m, 300m) }, rows.Select(r => (r.KalaName, r.Quantityv1, r.QFPrice)).OrderBy(r => r.Item3 == 300m).ThenByDescending(r => r.Item3));
            // An order of kind 2 for the supplier takes 1 bolt at 100 back.
            Guid gReturn = Row("tblOrderStock", "GOrderStockID", "OrderStockNo", "R1", "OrderStockDate", "1403/03/10", "FinancialYear", year, "OrderKindCode", 2, "FinalStatusCode", status, "GTafzilID", gSupplier);
            Row("tblOrderStockItems", "GOrderStockItemsID", "GOrderStockID", gReturn, "GKalaID", gBolt, "GInvID", gInv, "Quantityv1", 1m, "UnitPrice", 100m);
            // With the last flag true, the return shows as FactKind 2 with QFPrice −100.
            Assert.Equal(-100m, StockReceiptReportDAL.SelectAll("'" + gInv + "'", gSupplier, user, status.ToString(), "1", from, to, fy, "", "", true).Single(r => r.FactKind == 2).QFPrice);
            // SelectAllBuy lists both purchases of bolts together with the return at −100.
            Assert.Equal(new[] { -100m, 200m, 300m }, StockReceiptReportDAL.SelectAllBuy("'" + gInv + "'", gSupplier, user, from, to, fy, "", "").Where(r => r.GKalaID == gBolt).Select(r => r.QFPrice).Order());
            var ofBolt = new List<StockReceiptOrderByKalaReportModel> { new StockReceiptOrderByKalaReportModel { GKalaID = gBolt, GInvID = gInv, SefareshNo = "", RadyabiNo = "" } };
            Assert.Equal(new[] { 200m, 300m }, StockReceiptReportDAL.SelectAllByKalaID_New(ofBolt, user, year, status.ToString(), "1", from, to).Select(r => r.QFPrice).Order());
            var lastPrices = StockReceiptReportDAL.SelectAllBuyPrice(user, from, to, year);
            // Gives the last purchase unit price per item: 100 for bolts and 50 for nuts.
            Assert.Equal(new[] { ("Bolt", 100m), ("Nut", 50m) }, lastPrices.Select(r => (r.KalaName, r.UnitPrice)).OrderBy(r => r.Item1));
            var byKala = StockReceiptOrderByKalaReportDAL.SelectAll("'" + gInv + "'", Guid.Empty, user, status.ToString(), "1", from, to, fy, "", "");
            // Per item: bolts have 5, 500, VAT 10 + 20 = 30 and discount 5; nuts have 1 and 50
            // with no VAT or discount.
            Assert.Equal(new[] { ("Bolt", 5m, 500m, 30m, 5m), ("Nut", 1m, 50m, 0m, 0m) }, byKala.Select(r => (r.KalaName, r.Quantityv1, r.QFPrice, r.VAT, r.Discount)).OrderBy(r => r.Item1));
            Assert.All(StockReceiptOrderByKalaReportDAL.SelectAllByKalaCustomer("'" + gInv + "'", gSupplier, user, status.ToString(), "1", from, to, fy, "", ""), r => Assert.Equal("Supplier", r.SubDetailName));
        }

        /// <summary>
        /// Stages one item line of a receipt under the staging table's Persian column names; calls
        /// with the same number make up one receipt with several items. The item's warehouse code
        /// is the same as the header's.
        /// </summary>
        static void StageRow(string no, string date, string invCode, string custCode, string moinCode, string kalaNo, string quantity, string unitPrice) =>
            Insert("ReceiptStockExcel", "شماره", no, "تاریخ", date, "شرح", "imported " + no, "کد انبار", invCode, "کد مشتری", custCode, "کد معین طرف حساب", moinCode,
                "کد نوع رسید انبار", "1", "کد انبار کالا", invCode, "کد کالا", kalaNo, "مقدار", quantity, "مبلغ واحد", unitPrice, "VATOPTION", "1", "شرح کالا", kalaNo);

        [Fact]
        public void ReceiptsImportedFromExcelAreListedBeforeAndMadeWithTheirItemsCostsAndFields()
        {
            int year = FreshYear();
            string invCode = Fresh("I"), custCode = Fresh("C"), moinCode = Fresh("M"), bolt = Fresh("K"), nut = Fresh("K"), n1 = Fresh("N"), n2 = Fresh("N");
            Guid gInv = Row("tblInv", "GInvID", "InvCode", invCode, "InvName", "Main store");
            Guid user = NewUserOfWarehouse(gInv);
            Row("tblSubDetailGroup", "GSubDetailID", "SubDetailCode", custCode, "SubDetailName", "Supplier");
            Row("tblCoding", "GAccID", "AccCode", moinCode, "AccName", "Creditors");
            Row("tblKala", "GKalaID", "KalaNo", bolt, "KalaName", "Bolt", "Vahed1", "pcs");
            Row("tblKala", "GKalaID", "KalaNo", nut, "KalaName", "Nut", "Vahed1", "pcs");
            string typeCode = NewCostType("Transport").OtherCostStockTypeCode;

            // Clears the staging table first, so that SelectFromExcel lists only the rows staged
            // here.
            ReceiptStockDAL.EmptyReceiptStockExcel();
            StageRow(n1, "1403/04/01", invCode, custCode, moinCode, bolt, "2", "10");
            StageRow(n1, "1403/04/01", invCode, custCode, moinCode, nut, "1", "5");
            StageRow(n2, "1403/04/02", invCode, custCode, moinCode, bolt, "4", "12");
            // One other cost staged for n1, with payment kind 2 and the kind made above; the next
            // row stages a supplementary field for n1.
            Insert("ReceiptStockExcelOtherCost", "شماره رسید", n1, "کد معین", moinCode, "توضیحات", "freight", "مبلغ", 7m, "ارزش افزوده", 1m, "کد نوع پرداخت", (byte)2, "کد نوع هزینه", typeCode);
            Insert("ReceiptStockExcelTakmil", "شماره فاکتور", n1, "C0001", "field one");

            // ForCreate is true before the import, and the names are resolved from the staged
            // codes.
            var staged = ReceiptStockDAL.SelectFromExcel().OrderBy(r => r.ReceiptStockNo == n2).ToList();
            Assert.Equal(new[] { (true, n1, "Main store", "Supplier", "Creditors", "خرید"), (true, n2, "Main store", "Supplier", "Creditors", "خرید") },
                staged.Select(r => (r.ForCreate, r.ReceiptStockNo, r.InvName, r.CustName, r.MoinName, r.ReciveKindName)));
            Assert.Equal(new[] { ("Bolt", 2m, 10m), ("Nut", 1m, 5m) }, ReceiptStockDAL.SelectFromExcel_Detail(n1).Select(i => (i.KalaName, i.Quantityv1, i.UnitPrice)).OrderBy(i => i.KalaName));
            var cost = Assert.Single(ReceiptStockDAL.SelectFromExcel_OtherCost(n1));
            Assert.Equal((7m, 1m, "Creditors", "Transport", (byte)2), (cost.Price, cost.VATPrice, cost.MoinName, cost.OtherCostStockTypeName, cost.PardakhtTypeCode));

            // The import returns a positive value when it has made receipts.
            Assert.True(ReceiptStockDAL.FillDataFromReceiptStockExcel(year, user) > 0);
            var made = ReceiptStockDAL.SelectAllFull(year, user).OrderBy(r => r.ReceiptStockNo == n2).ToList();
            Assert.Equal(new[] { (n1, "1403/04/01", "imported " + n1, "Supplier"), (n2, "1403/04/02", "imported " + n2, "Supplier") }, made.Select(r => (r.ReceiptStockNo, r.ReceiptStockDate, r.ReceiptStockDesc, r.CustName)));
            // The two lines staged for n1 became its items.
            Assert.Equal(new[] { ("Bolt", 2m, 10m), ("Nut", 1m, 5m) }, ReceiptStockItemDAL.SelectByGReceiptStockID(made[0].GReceiptStockID).Select(i => (i.KalaName, i.Quantityv1, i.UnitPrice)).OrderBy(i => i.KalaName));
            // The staged cost became a type-1 other cost of n1.
            Assert.Equal(new[] { ("freight", 7m) }, OtherCostStockDAL.SelectByGRecieptStockId_OtherCostTypeCode(made[0].GReceiptStockID, 1).Select(o => (o.Description, o.Price)));
            // After the import every staged receipt reads ForCreate false, and a second import
            // adds nothing, so the year still has 2 receipts.
            Assert.All(ReceiptStockDAL.SelectFromExcel(), r => Assert.False(r.ForCreate));
            ReceiptStockDAL.FillDataFromReceiptStockExcel(year, user);
            Assert.Equal(2, ReceiptStockDAL.SelectAllFull(year, user).Count);

            // Exported back: the receipts with their items, and their supplementary fields
            string ids = string.Join(",", made.Select(r => "'" + r.GReceiptStockID + "'"));
            DataTable sheet = ReceiptStockDAL.SelectForExcel(ids).Tables[0];
            // Quantities come back as text with four decimals.
            Assert.Equal(new[] { (n1, bolt, "2.0000"), (n1, nut, "1.0000"), (n2, bolt, "4.0000") }, sheet.Rows.Cast<DataRow>().Select(r => ((string)r["شماره"], (string)r["کد کالا"], (string)r["مقدار"])).OrderBy(r => r.Item1 == n2).ThenBy(r => r.Item2 != bolt));
            DataRow fields = ReceiptStockDAL.SelectTakmilForExcel(ids).Tables[0].Rows.Cast<DataRow>().Single();
            // The supplementary field keeps its column name, C0001, in the export.
            Assert.Equal((n1, "field one"), (fields["شماره فاکتور"], fields["C0001"]));
        }

        // The voucher rows the accounting stand-in stored: account, debit, credit, level-5 detail account
        static List<(Guid Acc, decimal Debit, decimal Credit, object Detail5)> VoucherRows(Guid gSanad)
        {
            using var connection = new SqlConnection(ConnectionString);
            connection.Open();
            using var command = new SqlCommand("SELECT GAccID, Debit, Credit, GSubDetailID5 FROM tblSanadrad WHERE GSanadID = @G", connection);
            command.Parameters.AddWithValue("@G", gSanad);
            using var reader = command.ExecuteReader();
            var rows = new List<(Guid, decimal, decimal, object)>();
            while (reader.Read()) rows.Add((reader.GetGuid(0), reader.GetDecimal(1), reader.GetDecimal(2), reader[3]));
            return rows;
        }

        [Fact]
        public void ReceiptVoucherIsStoredBalancedWithTheAccountsOfTheReceiptAndRemovedWithoutArticles()
        {
            int year = FreshYear();
            Guid gStockAcc = Guid.NewGuid(), gSupplierAcc = Guid.NewGuid(), gServiceAcc = Guid.NewGuid(), gVatAcc = Guid.NewGuid(), gAvarezAcc = Guid.NewGuid(), gFreightAcc = Guid.NewGuid(), gBuyServiceAcc = Guid.NewGuid();
            // The warehouse carries the stock account that the goods are debited to.
            Guid gInv = Row("tblInv", "GInvID", "InvCode", Fresh("I"), "InvName", Fresh("W"), "GAccID", gStockAcc);
            Guid user = NewUserOfWarehouse(gInv);
            Guid gSupplier = Row("tblSubDetailGroup", "GSubDetailID", "SubDetailCode", Fresh("C"), "SubDetailName", "Supplier");
            Guid gGoods = Row("tblKala", "GKalaID", "KalaNo", Fresh("K"), "KalaName", "Bolt");
            ReceiptStockModel receipt = NewReceipt(year, "000001", "1403/05/01", 1, gInv, gSupplier, user);
            (receipt.GMoinId, receipt.GAccId, receipt.Discount) = (gSupplierAcc, gStockAcc, 0);
            Guid gReceipt = ReceiptStockDAL.Insert(receipt);
            // Goods are 2 × 100 with VAT 9 and other cost 10; the next item has no item row and
            // its own account, and serves as the service.
            ReceiptStockItemDAL.Insert(new ReceiptStockItemModel { GReceiptStockID = gReceipt, GInvId = gInv, GKalaID = gGoods, Quantityv1 = 2, UnitPrice = 100, VATPrice = 9, OtherCost = 10 });
            ReceiptStockItemDAL.Insert(new ReceiptStockItemModel { GReceiptStockID = gReceipt, GInvId = gInv, GKalaID = Guid.NewGuid(), Quantityv1 = 1, UnitPrice = 50, GAccID = gServiceAcc });
            NewOtherCost(gReceipt, "freight", 10, 0, gFreightAcc, Guid.Empty);
            // These are the year's VAT and duty accounts; the purchased-services account is set
            // only on the model read back, for the transfer variant.
            ReceiptStockDAL.SetGlobalValue(new GlobalValueModel { FinancialYear = year, GVATAccId = gVatAcc, GAvarezAccId = gAvarezAcc });
            GlobalValueModel global = ReceiptStockDAL.GetGlobalValue(year);
            global.GBuyServiceAccID = gBuyServiceAcc;
            // VAT of 9 percent splits into 6 and 3.
            var taxVat = new TaxVatModel { TaxPercent = 6, VatPercent = 3, SumPercent = 9 };

            // Goods on the warehouse's account with their share of other costs, the service on its own account, VAT split
            // into tax and duty, against the supplier and the freight account
            ReceiptStockModel read = ReceiptStockDAL.Select(gReceipt);
            var articles = KalaDAL.GetReceiveSanadArticle(read, true, global, taxVat, Guid.Empty, Guid.Empty);
            // Debits are 200 + 10 + 50 + 6 + 3 = 269; credits are the supplier's 200 + 50 + 9 =
            // 259 plus freight 10, also 269.
            var expected = new[] { (gStockAcc, 200m, 0m), (gStockAcc, 10m, 0m), (gServiceAcc, 50m, 0m), (gVatAcc, 6m, 0m), (gAvarezAcc, 3m, 0m), (gSupplierAcc, 0m, 259m), (gFreightAcc, 0m, 10m) };
            Assert.Equal(expected.OrderBy(a => a.ToString()), articles.Select(a => (a.GAccID, a.Debit, a.Credit)).OrderBy(a => a.ToString()));
            Guid gSanad;
            try
            {
                // Set to Aplus.Nira only around the save, and the finally block puts None back.
                AHelper.SystemType = Aplus.Nira;
                gSanad = KalaDAL.SaveReceiveSanadNew(read, 1, user, global, taxVat, Guid.Empty, Guid.Empty);
            }
            finally { AHelper.SystemType = Aplus.None; }
            var rows = VoucherRows(gSanad);
            // The stored voucher balances at 269, and the stock articles of 200 and 10 are kept as
            // one row of 210, which leaves six rows.
            Assert.Equal((269m, 269m), (rows.Sum(r => r.Debit), rows.Sum(r => r.Credit)));
            Assert.Equal(210m, rows.Single(r => r.Acc == gStockAcc).Debit);
            // No row has a level-5 detail when both detail ids passed are empty.
            Assert.All(rows, r => Assert.Equal(DBNull.Value, r.Detail5));
            read = ReceiptStockDAL.Select(gReceipt);
            // Saving links the voucher to the receipt, sets status 6 and gives the voucher a
            // number.
            Assert.Equal((gSanad, (byte)6), (read.GSanadID, read.FinalStatusCode));
            Assert.False(string.IsNullOrEmpty(read.SanadNo));

            // Saved again, the same voucher is written anew; the link to the voucher, then without it
            Assert.Equal(gSanad, KalaDAL.SaveReceiveSanadNew(read, 1, user, global, taxVat, Guid.Empty, Guid.Empty));
            // There are still six rows, so the rows are replaced, not appended.
            Assert.Equal(6, VoucherRows(gSanad).Count);
            ReceiptStockDAL.UpdateGSanadID(read, gSanad);
            // UpdateGSanadID adds a single RecieveSanad link row.
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM RecieveSanad WHERE GRecieveID = @R AND GSanadID = @S", "@R", gReceipt, "@S", gSanad));
            ReceiptStockDAL.DeleteGSanadID(read, gSanad);
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM RecieveSanad WHERE GSanadID = @S", "@S", gSanad));
            // DeleteGSanadID removes the voucher's link rows, sets the status back to 5 and clears
            // GSanadID.
            Assert.Equal(((byte)5, Guid.Empty), (ReceiptStockDAL.Select(gReceipt).FinalStatusCode, ReceiptStockDAL.Select(gReceipt).GSanadID));

            // For a transfer: goods on the receipt's account, services on the year's purchased-services account
            read.lstOtherCostStock = OtherCostStockDAL.SelectByGRecieptStockId_OtherCostTypeCode(gReceipt, 1);
            Guid gSd4 = Guid.NewGuid(), gSd5 = Guid.NewGuid();
            Guid gTransferSanad = KalaDAL.SaveReceiveSanad_ForTransfer(read, 1, user, global, taxVat, gSd4, gSd5);
            var transferRows = VoucherRows(gTransferSanad);
            Assert.Equal((269m, 269m), (transferRows.Sum(r => r.Debit), transferRows.Sum(r => r.Credit)));
            // Goods stay on the stock account at 210, and the service's 50 moves to the year's
            // purchased-services account.
            Assert.Equal((210m, 50m), (transferRows.Single(r => r.Acc == gStockAcc).Debit, transferRows.Single(r => r.Acc == gBuyServiceAcc).Debit));
            // gSd4, the first detail id passed, ends up in GSubDetailID5 of the supplier row.
            Assert.Equal(gSd4, transferRows.Single(r => r.Acc == gSupplierAcc).Detail5);

            // An other cost of 110 with VAT 10, split 6 to 3: the duty takes the remainder, so the articles balance
            NewOtherCost(gReceipt, "customs", 110, 10, gFreightAcc, Guid.Empty);
            // A further item that carries the 110 as its other cost.
            ReceiptStockItemDAL.Insert(new ReceiptStockItemModel { GReceiptStockID = gReceipt, GInvId = gInv, GKalaID = gGoods, Quantityv1 = 1, UnitPrice = 1000, OtherCost = 110 });
            articles = KalaDAL.GetReceiveSanadArticle(read, true, global, taxVat, Guid.Empty, Guid.Empty);
            Assert.Equal(articles.Sum(a => a.Credit), articles.Sum(a => a.Debit));

            // The same on a consignment receipt: the other cost's VAT goes 6 to tax and its remainder 4 to duty
            read.ReciveKindCode = 8;
            articles = KalaDAL.GetReceiveSanadArticle(read, true, global, taxVat, Guid.Empty, Guid.Empty);
            // Last picks the final VAT and duty articles, which the comment above says come from
            // the other cost's VAT.
            Assert.Equal((6m, 4m), (articles.Last(a => a.GAccID == gVatAcc).Debit, articles.Last(a => a.GAccID == gAvarezAcc).Debit));

            // Without articles the receipt's voucher is removed
            ReceiptStockItemDAL.DeleteByGReceiptStockID(gReceipt);
            OtherCostStockDAL.DeleteByGRecieptStockId(gReceipt);
            // GSanadID is set so that the save has a voucher to remove.
            read.GSanadID = gSanad;
            // With no items and no other costs, the save returns Guid.Empty and deletes the
            // voucher header and its rows.
            Assert.Equal(Guid.Empty, KalaDAL.SaveReceiveSanadNew(read, 1, user, global, taxVat, Guid.Empty, Guid.Empty));
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM tblSanad WHERE GSanadID = @S", "@S", gSanad));
            Assert.Empty(VoucherRows(gSanad));
        }

        [Fact]
        public void OtherCostsOfAReceiptAndTheirKindsAreStoredListedExportedPrintedAndDeleted()
        {
            OtherCostStockTypeModel transport = NewCostType("Transport"), customs = NewCostType("Customs");
            // GetNewCode parses to a number above the codes just made.
            Assert.True(int.Parse(OtherCostStockTypeDAL.GetNewCode()) > int.Parse(customs.OtherCostStockTypeCode));
            Assert.Equal(("Transport", transport.OtherCostStockTypeCode), (OtherCostStockTypeDAL.Select(transport.GOtherCostStockTypeID).OtherCostStockTypeName, OtherCostStockTypeDAL.Select(transport.GOtherCostStockTypeID).OtherCostStockTypeCode));
            // The numeric OtherCostStockTypeID grows in insertion order.
            Assert.True(customs.OtherCostStockTypeID > transport.OtherCostStockTypeID);

            Guid gInv = Row("tblInv", "GInvID", "InvCode", Fresh("I"), "InvName", Fresh("W"));
            Guid gReceipt = ReceiptStockDAL.Insert(NewReceipt(FreshYear(), "000001", "1403/06/01", 1, gInv, Guid.Empty, Guid.Empty));
            string accCode = Fresh("M"), tafzilCode = Fresh("T");
            Guid gMoin = Row("tblCoding", "GAccID", "AccCode", accCode, "AccName", "Freight");
            Guid gTafzil = Row("tblSubDetailGroup", "GSubDetailID", "SubDetailCode", tafzilCode, "SubDetailName", "Carrier");
            Guid gCurrency = Row("CurrencyType", "GCurrencyTypeID", "CurrencyTypeName", "Dollar", "CurrencyTypeEName", "USD");
            // A kind-1 cost with every optional field set; the duty has only a price and a kind,
            // and the third cost has type code 2.
            Guid gFreight = OtherCostStockDAL.Insert(new OtherCostStockModel { GRecieptStockId = gReceipt, OtherCostTypeCode = 1, Description = "freight", Price = 30, VATPrice = 3, GMoinId = gMoin, GTafzilId = gTafzil, GOtherCostStockTypeID = transport.GOtherCostStockTypeID, PardakhtTypeCode = 2, GCurrencyTypeID = gCurrency, CurrencyPrice = 1, CurrencyRate = 30, TaxId = "T1", SupplierPayment = true });
            OtherCostStockDAL.Insert(new OtherCostStockModel { GRecieptStockId = gReceipt, OtherCostTypeCode = 1, Description = "duty", Price = 12, GOtherCostStockTypeID = customs.GOtherCostStockTypeID, TaxId = "" });
            OtherCostStockDAL.Insert(new OtherCostStockModel { GRecieptStockId = gReceipt, OtherCostTypeCode = 2, Description = "other kind", Price = 5, TaxId = "" });

            // Only type code 1 is listed, with names joined from the account, detail, kind and
            // currency.
            var costs = OtherCostStockDAL.SelectByGRecieptStockId_OtherCostTypeCode(gReceipt, 1).OrderBy(c => c.Description).ToList();
            Assert.Equal(new[] { "duty", "freight" }, costs.Select(c => c.Description));
            OtherCostStockModel freight = costs[1];
            Assert.Equal((gFreight, 30m, 3m, accCode, "Freight", tafzilCode, "Carrier", "Transport", (byte)2, "Dollar", 30m, "T1", true),
                (freight.GId, freight.Price, freight.VATPrice, freight.MoinCode, freight.MoinName, freight.TafzilCode, freight.TafzilName, freight.OtherCostStockTypeName, freight.PardakhtTypeCode, freight.CurrencyTypeName, freight.CurrencyRate, freight.TaxId, freight.SupplierPayment));
            // The Excel export takes quoted ids in one string plus the type code, and its amount
            // column has a Persian name.
            Assert.Equal(new object[] { 30m, 12m }.Order(), OtherCostStockDAL.SelectByGRecieptStockIdForExcel("'" + gReceipt + "'", 1).Tables[0].Rows.Cast<DataRow>().Select(r => r["مبلغ"]).Order());
            // Printing type code 2 gives only the third cost.
            DataTable printed = OtherCostStockDAL.SelectForPrint(gReceipt, 2).Tables[0];
            Assert.Equal(("other kind", 5m), ((string)printed.Rows[0]["شرح"], (decimal)printed.Rows[0]["مبلغ"]));

            // A kind in use can't be deleted; renamed, then deleted once unused
            Assert.False(OtherCostStockTypeDAL.CanDelete(transport.GOtherCostStockTypeID));
            Assert.True(OtherCostStockTypeDAL.CanDelete(NewCostType("Unused").GOtherCostStockTypeID));
            transport.OtherCostStockTypeName = "Carriage";
            OtherCostStockTypeDAL.Update(transport);
            // The new name shows through the join on the cost.
            Assert.Equal("Carriage", OtherCostStockDAL.SelectByGRecieptStockId_OtherCostTypeCode(gReceipt, 1).Single(c => c.GId == gFreight).OtherCostStockTypeName);
            OtherCostStockDAL.DeleteByGRecieptStockId(gReceipt);
            Assert.Empty(OtherCostStockDAL.SelectByGRecieptStockId_OtherCostTypeCode(gReceipt, 1));
            // Once the receipt's costs are gone, the kind can be deleted, and the other kind
            // remains.
            Assert.True(OtherCostStockTypeDAL.CanDelete(transport.GOtherCostStockTypeID));
            OtherCostStockTypeDAL.Delete(transport.GOtherCostStockTypeID);
            Assert.Null(OtherCostStockTypeDAL.Select(transport.GOtherCostStockTypeID));
            Assert.Contains(OtherCostStockTypeDAL.SelectAll(), t => t.GOtherCostStockTypeID == customs.GOtherCostStockTypeID);
        }

        [Fact]
        public void PaymentInstalmentsOfAReceiptAreStoredListedPaidReportedAndDeleted()
        {
            int year = FreshYear();
            Guid gInv = Row("tblInv", "GInvID", "InvCode", Fresh("I"), "InvName", Fresh("W"));
            Guid user = NewUserOfWarehouse(gInv);
            string custCode = Fresh("C");
            Guid gSupplier = Row("tblSubDetailGroup", "GSubDetailID", "SubDetailCode", custCode, "SubDetailName", "Supplier");
            Guid gA = ReceiptStockDAL.Insert(NewReceipt(year, "000001", "1403/07/01", 1, gInv, gSupplier, user));
            Guid gB = ReceiptStockDAL.Insert(NewReceipt(year, "000002", "1403/07/09", 1, gInv, gSupplier, user));
            // The list is inserted out of Radif order and sorted by Radif before the comparison.
            ReceiptNahvePardakhtDAL.Insert(new List<ReceiptNahvePardakhtModel>
            {
                new ReceiptNahvePardakhtModel { GReceiptStockID = gA, Radif = 2, NahvePardakhtDate = "1403/09/01", NahvePardakhtPrice = 400, NahvePardakhtDesc = "cheque" },
                new ReceiptNahvePardakhtModel { GReceiptStockID = gA, Radif = 1, NahvePardakhtDate = "1403/08/01", NahvePardakhtPrice = 600 },
                new ReceiptNahvePardakhtModel { GReceiptStockID = gB, Radif = 1, NahvePardakhtDate = "1403/08/15", NahvePardakhtPrice = 250 }
            });

            var ofA = ReceiptNahvePardakhtDAL.SelectAll(gA);
            // A null description reads back as "".
            Assert.Equal(new[] { (1, "1403/08/01", 600m, ""), (2, "1403/09/01", 400m, "cheque") }, ofA.Select(p => (p.Radif, p.NahvePardakhtDate, p.NahvePardakhtPrice, p.NahvePardakhtDesc)).OrderBy(p => p.Radif));
            var first = ofA.Single(p => p.Radif == 1);
            (first.PardakhtDate, first.PardakhtPrice, first.PardakhtDesc) = ("1403/08/02", 600, "paid");
            // Update_Pardakht writes the paid date, amount and note of that instalment.
            ReceiptNahvePardakhtDAL.Update_Pardakht(first);
            Assert.Equal(("1403/08/02", 600m, "paid"), ReceiptNahvePardakhtDAL.SelectAll(gA).Where(p => p.Radif == 1).Select(p => (p.PardakhtDate, p.PardakhtPrice, p.PardakhtDesc)).Single());

            // The report: instalments of the receipts of the user's warehouses, all, paid or not paid
            string invs = "'" + gInv + "'";
            // The two flags select paid and unpaid instalments, so both true lists all three, with
            // PardakhtPrice 0 where nothing is paid; the date range is matched against receipt
            // dates, and both receipts fall inside it.
            var all = ReceiptNahvePardakhtDAL.SelectReport(invs, gSupplier, user, "1403/07/01", "1403/07/31", year, true, true);
            Assert.Equal(new[] { ("000001", 1, 600m), ("000001", 2, 0m), ("000002", 1, 0m) }, all.Select(p => (p.ReceiptStockNo, p.Radif, p.PardakhtPrice)));
            Assert.All(all, p => Assert.Equal((custCode, "Supplier", year), (p.CustNo, p.CustName, p.FinancialYear)));
            // Paid only returns the instalment of 600.
            Assert.Equal(new[] { 600m }, ReceiptNahvePardakhtDAL.SelectReport(invs, Guid.Empty, user, "1403/07/01", "1403/07/31", year, true, false).Select(p => p.NahvePardakhtPrice));
            // Unpaid only, over a range that holds just receipt A, returns the instalment of 400.
            Assert.Equal(new[] { 400m }, ReceiptNahvePardakhtDAL.SelectReport(invs, Guid.Empty, user, "1403/07/01", "1403/07/05", year, false, true).Select(p => p.NahvePardakhtPrice));
            // A user with no warehouse link gets nothing.
            Assert.Empty(ReceiptNahvePardakhtDAL.SelectReport(invs, Guid.Empty, Guid.NewGuid(), "1403/07/01", "1403/07/31", year, true, true));

            // Delete takes the receipt id and removes only that receipt's instalments.
            ReceiptNahvePardakhtDAL.Delete(gA);
            Assert.Empty(ReceiptNahvePardakhtDAL.SelectAll(gA));
            Assert.Single(ReceiptNahvePardakhtDAL.SelectAll(gB));
        }

        [Fact]
        public void ReceiveKindsAndTheOrderKindsDetailsAndAccountsTheyAllowAreStoredReadListedUpdatedAndDeleted()
        {
            Guid company = Guid.NewGuid();
            string consignment = Fresh("R"), gift = Fresh("R");
            // Insert returns the new id and gives the kind the next numeric code; Guid.Empty is
            // accepted as the company.
            Guid gConsignment = StockReciveKindDAL.Insert(consignment, company), gGift = StockReciveKindDAL.Insert(gift, Guid.Empty);
            StockReciveKindModel read = StockReciveKindDAL.Select(gConsignment);
            Assert.Equal((consignment, company), (read.ReciveKindName, read.GCompanyID));
            var kinds = StockReciveKindDAL.SelectAll();
            // Codes rise in insertion order and the new ones are above 1; code 1 holds a fixed
            // name.
            Assert.True(kinds.Single(k => k.ReciveKindName == gift).ReciveKindCode > read.ReciveKindCode && read.ReciveKindCode > 1);
            Assert.Equal("خرید", kinds.Single(k => k.ReciveKindCode == 1).ReciveKindName);
            StockReciveKindDAL.Update("gift in kind", gGift, company);
            Assert.Equal(("gift in kind", company), (StockReciveKindDAL.Select(gGift).ReciveKindName, StockReciveKindDAL.Select(gGift).GCompanyID));
            StockReciveKindDAL.Delete(gGift);
            Assert.Null(StockReciveKindDAL.Select(gGift));

            int orderCode = Random.Shared.Next(1000, 1000000000);
            Guid gOrderKind = Guid.NewGuid(), gDetail = Guid.NewGuid(), gDetail2 = Guid.NewGuid();
            string accCode = Fresh("A");
            Guid gAcc = Row("tblCoding", "GAccID", "AccCode", accCode, "AccName", "Consigned goods");
            Insert("FormsToTblCoding", "FormsID", 23, "GAccID", gAcc);
            // The arguments are company, detail group, order kind id, receive kind id, account,
            // the kind string ("ord" or "rec"), the order code and the receive code.
            Guid first = StockRecOrd2DetailDAL.Insert(company, gDetail, gOrderKind, Guid.Empty, gAcc, "ord", orderCode, 0);
            Guid second = StockRecOrd2DetailDAL.Insert(company, gDetail2, gOrderKind, Guid.Empty, Guid.Empty, "ord", orderCode, 0);
            Guid ofKind = StockRecOrd2DetailDAL.Insert(company, gDetail, Guid.Empty, gConsignment, gAcc, "rec", 0, read.ReciveKindCode);

            StockRecOrd2DetailModel row = StockRecOrd2DetailDAL.Select(first);
            Assert.Equal((company, gDetail, gOrderKind, Guid.Empty, gAcc, "ord"), (row.GCompanyID, row.GDetailID, row.GOrderKindCode, row.GReciveKindCode, row.GAccID, row.RecOrdKind));
            Assert.Equal(new[] { first, second }, StockRecOrd2DetailDAL.SelectByGOrderKindCode(gOrderKind).Select(r => r.GStockRecOrd2DetailID));
            // The top lookup by order code returns one of the two rows, and the next code has
            // none.
            Assert.Contains((Guid)StockRecOrd2DetailDAL.SelectByGOrderKindCodeTop(orderCode), new[] { first, second });
            Assert.Null(StockRecOrd2DetailDAL.SelectByGOrderKindCodeTop(orderCode + 1));
            Assert.Contains(StockRecOrd2DetailDAL.SelectAll(), r => r.GStockRecOrd2DetailID == ofKind && r.GReciveKindCode == gConsignment);
            // SelectByData matches on both the code and the kind string, and no "rec" row has the
            // order code.
            Assert.Contains(StockRecOrd2DetailDAL.SelectByData(orderCode, "ord").GStockRecOrd2DetailID, new[] { first, second });
            Assert.Null(StockRecOrd2DetailDAL.SelectByData(orderCode, "rec"));
            // The receive-kind lookup returns the linked account together with its code.
            Assert.Equal((gAcc, accCode), (StockRecOrd2DetailDAL.SelectByReciveKindCode((byte)read.ReciveKindCode).GAccID, StockRecOrd2DetailDAL.SelectByReciveKindCode((byte)read.ReciveKindCode).AccCode));

            // Moves second to the next order code, so the DeleteByKind call for that code removes
            // it.
            StockRecOrd2DetailDAL.Update(second, company, gDetail, gOrderKind, Guid.Empty, gAcc, "ord", orderCode + 1, 0);
            Assert.Equal((gDetail, gAcc), (StockRecOrd2DetailDAL.Select(second).GDetailID, StockRecOrd2DetailDAL.Select(second).GAccID));
            // DeleteByKind removes the rows with the given code and kind: ofKind for "rec" and
            // second for "ord".
            StockRecOrd2DetailDAL.DeleteByKind(read.ReciveKindCode, "rec");
            StockRecOrd2DetailDAL.DeleteByKind(orderCode + 1, "ord");
            Assert.Null(StockRecOrd2DetailDAL.Select(ofKind));
            Assert.Equal(new[] { first }, StockRecOrd2DetailDAL.SelectByGOrderKindCode(gOrderKind).Select(r => r.GStockRecOrd2DetailID));
            Guid third = StockRecOrd2DetailDAL.Insert(company, gDetail2, gOrderKind, Guid.Empty, Guid.Empty, "ord", orderCode, 0);
            // Delete removes a single row by id, and DeleteByGOrderKindCode then removes the rest
            // of the order kind.
            StockRecOrd2DetailDAL.Delete(first);
            Assert.Equal(new[] { third }, StockRecOrd2DetailDAL.SelectByGOrderKindCode(gOrderKind).Select(r => r.GStockRecOrd2DetailID));
            StockRecOrd2DetailDAL.DeleteByGOrderKindCode(gOrderKind);
            Assert.Empty(StockRecOrd2DetailDAL.SelectByGOrderKindCode(gOrderKind));
        }
    }
}
