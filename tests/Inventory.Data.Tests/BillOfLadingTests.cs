/*
 * Exercises the bill-of-lading data layer through the Db helpers. BillStockDAL covers the bill
 * header, BillStockItemDAL its items, ReceiptStockDAL the lookup of a receipt by bill, and
 * BillStockOtherCostDAL and BillStockTypeDAL the side tables. Each test builds its own rows from
 * Fresh values and filters any shared listing down to the keys it made. The first test takes one
 * bill through insert, read, listing, approval, reports, quality control, update and delete. Its
 * steps must stay in that order, because later assertions depend on the status, items and
 * warehouse that earlier steps left behind.
 */
using System.Data;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    public class BillOfLadingTests
    {
        // A quality result type with a code of the tinyint the items keep (made once, whichever test comes first).
        static string Quality(byte code) => (string)Scalar(@"IF NOT EXISTS (SELECT 1 FROM QualityResultType WHERE QualityResultCode = @Code)
    INSERT INTO QualityResultType (QualityResultCode, QualityResultTitle) VALUES (@Code, N'Grade ' + CAST(@Code AS nvarchar(10)))
SELECT QualityResultTitle FROM QualityResultType WHERE QualityResultCode = @Code", "@Code", (int)code);

        /// <summary>
        /// Fills every header field from the number and date, so the read-back can be compared
        /// field by field. CreatedDate and LastUpdatedDate add 08:00 and 09:00 to the date, and
        /// AtfNo is "A" plus the number. BillStockTypeCode is always 2.
        /// </summary>
        static BillStockModel NewBill(int year, string no, string date, Guid gInv) => new BillStockModel
        {
            BillStockNo = no, BillStockDate = date, BillStockDesc = "bill " + no, RegDate = date, FinancialYear = year, CreatedDate = date + " 08:00",
            LastUpdatedDate = date + " 09:00", OtherCost = 120.5m, Discount = 20m, AtfNo = "A" + no, BillStockTypeCode = 2, GInvID = gInv,
            CustName = "cust " + no, TahvilGirande = "receiver " + no, TahvilDahande = "driver " + no, QcDate = date
        };

        /// <summary>
        /// Several fields are derived from the quantity, and the items test checks them. For a
        /// quantity of 10 this gives RadyabiNo "R10", SefareshNo "S10", SecUnitQuantity 20,
        /// CountInBasteh 5 and DescQuality "checked 10".
        /// </summary>
        static BillStockItemModel NewItem(Guid gBill, Guid gKala, decimal quantity, decimal accepted) => new BillStockItemModel
        {
            GBillStockID = gBill, GKalaID = gKala, Quantityv1 = quantity, AcceptQuantity = accepted, OtherCost = 3m, RadyabiNo = "R" + quantity,
            SefareshNo = "S" + quantity, SecUnitQuantity = quantity * 2, VATPrice = 9m, Descript = "item " + quantity, DiscountPercent = 5m,
            DiscountPrice = 1.5m, DescQuality = "checked " + quantity, BastehKind = "box", BastehCount = 2m, CountInBasteh = quantity / 2
        };

        [Fact]
        public void BillsOfLadingAreStoredReadListedNumberedApprovedReportedUpdatedAndDeleted()
        {
            // A fresh year has no bills yet, so numbering starts at 000001.
            int year = FreshYear();
            Assert.Equal("000001", BillStockDAL.GetNextNo(year));
            string invCode = Fresh("W"), user = Fresh("U"), accCode = Fresh("A"), vendor = Fresh("V");
            Guid inv = Row("tblInv", "GInvID", "InvCode", invCode, "InvName", "store " + invCode), otherInv = Row("tblInv", "GInvID", "InvCode", Fresh("W"));
            Guid creator = Row("TUA_User", "GuCode", "uName", user), approver = Row("TUA_User", "GuCode", "uName", user + "ok");
            Row("InvUser", "GInvUserID", "GInvID", inv, "GuCode", creator);
            string kind = Fresh("Kind ");
            int kindCode = Convert.ToInt32(Scalar("INSERT INTO StockReciveKind (ReciveKindName) VALUES (@Name); SELECT ReciveKindCode FROM StockReciveKind WHERE ReciveKindName = @Name", "@Name", kind));
            // Bills are inserted out of number order, 000007 before 000003, and into two different
            // warehouses. This lets numbering, listing order and warehouse filtering each be told
            // apart.
            BillStockModel first = NewBill(year, "000007", "1403/01/10", inv), second = NewBill(year, "000003", "1403/01/20", otherInv);
            first.ReciveKindCode = kindCode;
            first.GCreatedBy = first.GLastUpdatedBy = first.GQcBy = creator;
            first.GMoinId = Row("tblCoding", "GAccID", "AccCode", accCode, "AccName", "acc " + accCode);
            first.GTafzil5Id = Row("tblSubDetailGroup", "GSubDetailID", "SubDetailCode", vendor + "5", "SubDetailName", "level5");
            first.GTafzil6Id = Row("tblSubDetailGroup", "GSubDetailID", "SubDetailCode", vendor + "6", "SubDetailName", "level6");
            first.GVendorID = Row("tblSubDetailGroup", "GSubDetailID", "SubDetailCode", vendor, "SubDetailName", "vendor " + vendor);
            // These three keys point at no row. The read-back expects them unchanged, so they are
            // stored as they are.
            first.GSupplierID = first.GTransferId = first.GCompanyID = Guid.NewGuid();
            Guid g1 = BillStockDAL.Insert(first), g2 = BillStockDAL.Insert(second);
            // The next number is the highest number plus one (7 + 1 = 8), not the count of bills
            // plus one (which would give 3).
            Assert.Equal("000008", BillStockDAL.GetNextNo(year));

            BillStockModel read = BillStockDAL.Select(g1);
            Assert.Equal(("000007", "1403/01/10", "bill 000007", "1403/01/10", year, "1403/01/10 08:00", "1403/01/10 09:00", 120.5m, 20m, "A000007", (byte)2),
                (read.BillStockNo, read.BillStockDate, read.BillStockDesc, read.RegDate, read.FinancialYear, read.CreatedDate, read.LastUpdatedDate, read.OtherCost, read.Discount, read.AtfNo, read.BillStockTypeCode));
            Assert.Equal((first.GSupplierID, first.GTransferId, first.GCompanyID, "cust 000007", "receiver 000007", "driver 000007", "1403/01/10"),
                (read.GSupplierID, read.GTransferId, read.GCompanyID, read.CustName, read.TahvilGirande, read.TahvilDahande, read.QcDate));
            // The creator was set as creator, last updater and QC user, so all three name fields
            // resolve to the same uName.
            Assert.Equal((kindCode, kind, user, user, user, invCode, "store " + invCode, accCode, "acc " + accCode),
                (read.ReciveKindCode, read.ReciveKindName, read.CreatedByName, read.LastUpdatedByName, read.QcByName, read.InvCode, read.InvName, read.MoinCode, read.MoinName));
            Assert.Equal((vendor + "5", "level5", vendor + "6", "level6", vendor, "vendor " + vendor),
                (read.SubDetailCode5, read.SubDetailName5, read.SubDetailCode6, read.SubDetailName6, read.VendorCode, read.VendorName));
            // The second bill was given no creator, and its GCreatedBy reads back as Guid.Empty.
            Assert.Equal(Guid.Empty, BillStockDAL.Select(g2).GCreatedBy);

            // The year's bills of a status in the warehouses of a user; every bill as a DataSet.
            Assert.Equal(new[] { g1 }, BillStockDAL.SelectAll(year, creator, 0).Select(b => b.GBillStockID));
            DataTable all = BillStockDAL.SelectAllByDataSet().Tables[0];
            // The rows come back in insertion order (000007, then 000003), not sorted by number.
            Assert.Equal(new object[] { "000007", "000003" }, all.Rows.Cast<DataRow>().Where(r => r["FinancialYear"].Equals(year)).Select(r => r["BillStockNo"]));

            Guid facture = Guid.NewGuid();
            // The approval sets the status to 2, the facture key, the approver and the OkDate. The
            // listings that follow show the bill moving from status 0 to status 2.
            BillStockDAL.UpdateStatus(g1, facture, 2, approver, "1403/01/12");
            read = BillStockDAL.Select(g1);
            Assert.Equal(((byte)2, facture, approver, user + "ok", "1403/01/12"), (read.FinalStatusCode, read.GBuyFactureID, read.GOkBy, read.OkByName, read.OkDate));
            Assert.Empty(BillStockDAL.SelectAll(year, creator, 0));
            Assert.Single(BillStockDAL.SelectAll(year, creator, 2));

            // TakmilDetail rows are keyed by the bill's GOperID. Their C0001 and C0026 columns
            // appear as the last two report columns checked below.
            Scalar("INSERT INTO TakmilDetail (GOperID, C0001, C0026) VALUES (@G, N'first extra', N'last extra')", "@G", g1);
            DataRow report = BillStockDAL.SelectForReport(g1).Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "000007", "1403/01/10", invCode, accCode, "level5", "level6", vendor, "vendor " + vendor, "receiver 000007", user, user + "ok", user, "first extra", "last extra" },
                new[] { "شماره", "تاریخ", "کد انبار", "کد حساب", "سطح 5", "سطح 6", "کد تامین کننده", "نام تامین کننده", "تحویل گیرنده", "ثبت کننده", "تائید کننده", "ثبت کنترل کیفی", "تکمیلی 1", "تکمیلی 26" }.Select(c => report[c]));

            // Quality control of the items of the bills dated in a range.
            Guid kala = Row("tblKala", "GKalaID", "KalaNo", Fresh("K"), "KalaName", "bolt");
            // Code 201 is used only by this test and code 202 only by the items test, so each
            // one's grade title belongs to it alone.
            string grade = Quality(201);
            BillStockItemModel item = NewItem(g1, kala, 10m, 7.5m);
            item.QualityCode = 201;
            Guid gItem = BillStockItemDAL.Insert(item);
            BillStockItemDAL.Insert(NewItem(g2, kala, 4m, 4m));
            // The range 1403/01/01 to 1403/01/15 takes in g1 (dated 01/10) and leaves out g2
            // (dated 01/20). Only g1's single item remains after the filter.
            DataRow[] qc = BillStockDAL.SelectQCReportByDate("1403/01/01", "1403/01/15").Rows.Cast<DataRow>().Where(r => new[] { g1, g2 }.Contains((Guid)r["GBillStockID"])).ToArray();
            // The rejected quantity is 10 − 7.5 = 2.5. The QC user's name comes from the bill's
            // GQcBy.
            Assert.Equal(new object[] { gItem, "000007", "bolt", 10m, 7.5m, 2.5m, grade, "checked 10", user },
                new[] { "GBillStockItemID", "شماره", "نام کالا", "مقدار", "مقدار تائید شده", "مقدار رد شده", "کیفیت", "شرح کیفیت", "ثبت کنترل کیفی" }.Select(c => Assert.Single(qc)[c]));

            first.GBillStockID = g1;
            first.BillStockDesc = "changed";
            // The bill is moved to otherInv by a full Update, not by a status call.
            first.GInvID = otherInv;
            BillStockDAL.Update(first);
            BillStockDAL.Delete(g2);
            read = BillStockDAL.Select(g1);
            // The model still carries status 0, and Update writes it back, so the approval is
            // undone.
            Assert.Equal(("changed", otherInv, (byte)0), (read.BillStockDesc, read.GInvID, read.FinalStatusCode));
            Assert.Null(BillStockDAL.Select(g2));
            // This is empty even for status 0, because the bill now lies in otherInv, where the
            // creator has no InvUser row.
            Assert.Empty(BillStockDAL.SelectAll(year, creator, 0));
        }

        [Fact]
        public void AReceiptThatRefersToABillIsFoundByIt()
        {
            // The receipt is linked only by its GBillStockID column. Before that row exists the
            // lookup returns null, and afterwards it returns the receipt's key.
            Guid bill = BillStockDAL.Insert(NewBill(1403, Fresh("B"), "1403/03/01", Guid.Empty)), receipt = Guid.NewGuid();
            Assert.Null(ReceiptStockDAL.SelectByGBillStockIDTop(bill));
            Scalar("INSERT INTO tblReceiptStock (GReceiptStockID, GBillStockID) VALUES (@G, @Bill)", "@G", receipt, "@Bill", bill);
            Assert.Equal(receipt, ReceiptStockDAL.SelectByGBillStockIDTop(bill));
        }

        [Fact]
        public void ItemsOfABillAreStoredListedReportedAndDeletedWithTheirBill()
        {
            // A second bill with one item shows that the listing and the delete below reach only
            // their own bill's items.
            Guid bill = BillStockDAL.Insert(NewBill(1403, Fresh("B"), "1403/02/01", Guid.Empty)), otherBill = BillStockDAL.Insert(NewBill(1403, Fresh("B"), "1403/02/01", Guid.Empty));
            string boltNo = Fresh("K"), nutNo = Fresh("K"), grade = Quality(202);
            // The bolt has a secondary unit row and the nut has none. This makes SecUnitName
            // differ between the two items.
            Guid bolt = Row("tblKala", "GKalaID", "KalaNo", boltNo, "KalaName", "bolt", "Vahed1", "pcs"), nut = Row("tblKala", "GKalaID", "KalaNo", nutNo, "KalaName", "nut", "Vahed1", "kg");
            Guid box = Row("tblSecondaryUnits", "GSecUnitID", "GKalaID", bolt, "SecUnitName", "box");
            BillStockItemModel boltItem = NewItem(bill, bolt, 10m, 8m);
            boltItem.QualityCode = 202;
            boltItem.GKalaSecUnitID = box;
            boltItem.IsAward = true;
            Guid gBolt = BillStockItemDAL.Insert(boltItem), gNut = BillStockItemDAL.Insert(NewItem(bill, nut, 3m, 3m));
            Guid gOther = BillStockItemDAL.Insert(NewItem(otherBill, nut, 1m, 1m));

            List<BillStockItemModel> items = BillStockItemDAL.SelectByGBillStockID(bill);
            // Items come back in insertion order, the bolt before the nut.
            Assert.Equal(new[] { gBolt, gNut }, items.Select(i => i.GBillStockItemID));
            BillStockItemModel b = items[0];
            Assert.Equal((bill, bolt, 1, boltNo, "bolt", "pcs", 10m, 8m, (byte)202, grade, 3m, "R10", "S10", box, "box"),
                (b.GBillStockID, b.GKalaID, b.GroupID, b.KalaNo, b.KalaName, b.Vahed1, b.Quantityv1, b.AcceptQuantity, b.QualityCode, b.QualityDesc, b.OtherCost, b.RadyabiNo, b.SefareshNo, b.GKalaSecUnitID, b.SecUnitName));
            Assert.Equal((20m, 9m, "item 10", 5m, 1.5m, true, "checked 10", "box", 2m, 5m),
                (b.SecUnitQuantity, b.VATPrice, b.Descript, b.DiscountPercent, b.DiscountPrice, b.IsAward, b.DescQuality, b.BastehKind, b.BastehCount, b.CountInBasteh));
            // With no GKalaSecUnitID set, the nut's SecUnitName reads back as an empty string, not
            // null. IsAward stays false.
            Assert.Equal(("nut", "kg", false, ""), (items[1].KalaName, items[1].Vahed1, items[1].IsAward, items[1].SecUnitName));

            // The printed bill shows the accepted quantity only when prices are shown.
            Scalar("INSERT INTO TakmilDetail (GOperID, C0002) VALUES (@G, N'heat 42')", "@G", gBolt);
            // Rows are sorted by BillStockItemID here, and the next check expects the bolt first.
            DataRow[] withPrice = BillStockItemDAL.SelectForReport(bill, true).Tables[0].Rows.Cast<DataRow>().OrderBy(r => r["BillStockItemID"]).ToArray();
            Assert.Equal(new object[] { 10m, 8m, boltNo, "bolt", "pcs", "box", grade, "heat 42", true },
                new[] { "مقدار", "مقدار تائید شده", "کد کالا", "نام کالا", "واحد شمارش", "واحد 2", "کیفیت", "تکمیلی 2", "جایزه" }.Select(c => withPrice[0][c]));
            Assert.Equal(new object[] { gBolt, gNut }, withPrice.Select(r => r["GBillStockItemID"]));
            // With prices off, every row's accepted-quantity column is 0, including the bolt's,
            // whose stored accepted quantity is 8.
            Assert.All(BillStockItemDAL.SelectForReport(bill, false).Tables[0].Rows.Cast<DataRow>(), r => Assert.Equal(0, Convert.ToInt32(r["مقدار تائید شده"])));

            // Only this bill's items are deleted, and the other bill keeps its one item.
            BillStockItemDAL.DeleteByGBillStockID(bill);
            Assert.Empty(BillStockItemDAL.SelectByGBillStockID(bill));
            Assert.Equal(new[] { gOther }, BillStockItemDAL.SelectByGBillStockID(otherBill).Select(i => i.GBillStockItemID));
        }

        [Fact]
        public void OtherCostsOfABillAreStoredReadListedUpdatedAndDeleted()
        {
            Guid bill = Guid.NewGuid(), type = Guid.NewGuid(), moin = Guid.NewGuid(), tafzil = Guid.NewGuid(), t5 = Guid.NewGuid(), t6 = Guid.NewGuid(), company = Guid.NewGuid();
            string freight = Fresh("freight "), insurance = Fresh("insurance ");
            // The bill, type, account and company keys are plain new Guids with no rows behind
            // them. This table stores them as given.
            Guid g1 = BillStockOtherCostDAL.Insert(freight, 250.75m, 1, company, type, bill, moin, tafzil, t5, t6);
            Guid g2 = BillStockOtherCostDAL.Insert(insurance, 40m, 2, Guid.Empty, Guid.Empty, bill, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty);

            BillStockOtherCostModel read = BillStockOtherCostDAL.Select(g1);
            Assert.Equal((freight, 250.75m, (byte)1, company, type, bill, moin, tafzil, t5, t6),
                (read.Description, read.Price, read.BillStockOtherCostTypeCode, read.GCompanyID, read.GBillStockOtherCostTypeCode, read.GBillStockId, read.GMoinId, read.GTafzilId, read.GTafzil5Id, read.GTafzil6Id));
            Assert.Equal((Guid.Empty, Guid.Empty), (BillStockOtherCostDAL.Select(g2).GMoinId, BillStockOtherCostDAL.Select(g2).GCompanyID));
            // SelectAll is filtered to this bill's key. Within it the two costs come back in
            // insertion order.
            Assert.Equal(new[] { (g1, freight), (g2, insurance) },
                BillStockOtherCostDAL.SelectAll().Where(c => c.GBillStockId == bill).Select(c => (c.GBillStockOtherCostId, c.Description)));

            // Update takes the cost's own key as its fourth argument, after the type code. Insert
            // has no such argument.
            BillStockOtherCostDAL.Update("customs", 99m, 3, g2, company, type, bill, moin, Guid.Empty, Guid.Empty, t6);
            BillStockOtherCostDAL.Delete(g1);
            read = BillStockOtherCostDAL.Select(g2);
            // Every field written by the update is read back: the tafzil key set to Guid.Empty and
            // the level-6 key set to t6.
            Assert.Equal(("customs", 99m, (byte)3, company, moin, Guid.Empty, t6), (read.Description, read.Price, read.BillStockOtherCostTypeCode, read.GCompanyID, read.GMoinId, read.GTafzilId, read.GTafzil6Id));
            Assert.Null(BillStockOtherCostDAL.Select(g1));
            Assert.DoesNotContain(BillStockOtherCostDAL.SelectAll(), c => c.GBillStockOtherCostId == g1);
        }

        [Fact]
        public void BillTypesAreStoredReadListedUpdatedAndDeleted()
        {
            string road = Fresh("road "), rail = Fresh("rail ");
            Guid g1 = BillStockTypeDAL.Insert(road), g2 = BillStockTypeDAL.Insert(rail);

            Assert.Equal(road, BillStockTypeDAL.Select(g1).BillStockTypeName);
            List<BillStockTypeModel> all = BillStockTypeDAL.SelectAll();
            // The index of rail is one more than the index of road, so SelectAll returns the two
            // types next to each other in insertion order.
            Assert.Equal(all.FindIndex(t => t.GBillStockTypeCode == g1) + 1, all.FindIndex(t => t.GBillStockTypeCode == g2 && t.BillStockTypeName == rail));

            // Update takes the new name first and then the key.
            BillStockTypeDAL.Update("sea", g2);
            BillStockTypeDAL.Delete(g1);
            Assert.Equal("sea", BillStockTypeDAL.Select(g2).BillStockTypeName);
            Assert.Null(BillStockTypeDAL.Select(g1));
            Assert.DoesNotContain(BillStockTypeDAL.SelectAll(), t => t.GBillStockTypeCode == g1);
        }
    }
}
