/*
 * Checks the data-access classes for assembly and cutting documents, item assembly documents,
 * goods shipped to and received back from contractors, contractor records, and contractor rates
 * with their service prices. Each test inserts parent and child rows, then reads them back. It
 * checks numbering, list order and the item, warehouse, unit, customer or user names that the
 * reads join in. It then updates and deletes rows, often so that a later assertion depends on an
 * earlier change. Rows owned by other areas are written as bare rows through the static Db
 * helpers.
 */
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    public class AssemblyTests
    {
        // Items, warehouses, secondary units, customers and users belong to other areas: bare rows of them.
        static Guid NewSecUnit(Guid gKala, string name) => NewRow("INSERT INTO tblSecondaryUnits (GSecUnitID, GKalaID, SecUnitName) VALUES (@G, @K, @Name)", "@K", gKala, "@Name", name);

        /// <summary>
        /// CustNo takes a Fresh value on each call; the contractor test reads that same number back
        /// as PeymankarNo.
        /// </summary>
        static Guid NewCustomer(string name) => NewRow("INSERT INTO tblCustomer (GCustomerID, CustNo, CustName) VALUES (@G, @No, @Name)", "@No", Fresh("C"), "@Name", name);

        [Fact]
        public void AssemblyDocumentsWithProductsAndConsumedPartsAreStoredNumberedListedUpdatedAndDeleted()
        {
            int year = FreshYear();
            Guid gOper = Guid.NewGuid(), company = Guid.NewGuid(), user = Guid.NewGuid();
            // With a year of its own, numbering starts from the beginning: both GetNextNo and
            // GetNextAtfNo give 000001 before any document exists for it.
            Assert.Equal(("000001", "000001"), (MontajDAL.GetNextNo(year), MontajDAL.GetNextAtfNo(year)));
            // StatusCode is not set here, yet it reads back as 1 below, so Insert stores status 1
            // for a new document.
            Guid gAssembly = MontajDAL.Insert(new MontajModel { MontajNo = "000001", MontajAtf = "000007", MontajDate = "1402/01/10", MontajDescription = "build",
                IsMontaj = true, OperKind = 3, GOperID = gOper, GCompanyID = company, FinancialYear = year, CreatedBy = user, CreatedDate = "1402/01/10" });
            // The cutting has IsMontaj false and a later date; the HaveBoreshWithoutSanad checks
            // below rely on both.
            Guid gCutting = MontajDAL.Insert(new MontajModel { MontajNo = "000002", MontajAtf = "000003", MontajDate = "1402/02/01", IsMontaj = false, FinancialYear = year });

            MontajModel read = MontajDAL.Select(gAssembly);
            Assert.Equal(("000001", "000007", "1402/01/10", "build", true), (read.MontajNo, read.MontajAtf, read.MontajDate, read.MontajDescription, read.IsMontaj));
            Assert.Equal(((byte)3, gOper, company, year, user, (byte)1), (read.OperKind, read.GOperID, read.GCompanyID, read.FinancialYear, read.CreatedBy, read.StatusCode));
            // SelectAll lists the year's documents with the assembly ahead of the cutting, the
            // order they were inserted and numbered in.
            Assert.Equal(new[] { gAssembly, gCutting }, MontajDAL.SelectAll(year).Select(m => m.GMontajID));
            Assert.Equal(gAssembly, MontajDAL.SelectByOperKind(gOper, 3).GMontajID);
            // A matching operation id with a different OperKind finds nothing and gives null, not
            // an empty model.
            Assert.Null(MontajDAL.SelectByOperKind(gOper, 4));
            // Next numbers are one above the highest stored ones, not the count: numbers 000001
            // and 000002 give 000003, while Atf values 000007 and 000003 give 000008.
            Assert.Equal(("000003", "000008"), (MontajDAL.GetNextNo(year), MontajDAL.GetNextAtfNo(year)));

            // A cutting (not an assembly) up to the date without a voucher is reported until it gets one.
            Assert.Equal(new[] { ("000002", "1402/02/01") }, MontajDAL.HaveBoreshWithoutSanad(year, "1402/12/29").Select(e => (e.ECode, e.EName)));
            // The assembly dated 1402/01/10 falls within this cutoff but is left out as an
            // assembly, and the cutting dated 1402/02/01 lies after the cutoff, so the list is
            // empty.
            Assert.Empty(MontajDAL.HaveBoreshWithoutSanad(year, "1402/01/31"));
            Guid gSanad = Guid.NewGuid();
            // UpdateStatus gets only the id, the voucher id and the status; once GSanadID is set,
            // the cutting drops out of the report.
            MontajDAL.UpdateStatus(new MontajModel { GMontajID = gCutting, GSanadID = gSanad, StatusCode = 2 });
            Assert.Empty(MontajDAL.HaveBoreshWithoutSanad(year, "1402/12/29"));
            Assert.Equal((gSanad, (byte)2), (MontajDAL.Select(gCutting).GSanadID, MontajDAL.Select(gCutting).StatusCode));

            // The model read back is changed and saved whole; Update writes the description and
            // the last-update fields checked next.
            read.MontajDescription = "rebuilt";
            read.LastUpdatedBy = user;
            read.LastUpdatedDate = "1402/03/01";
            MontajDAL.Update(read);
            Assert.Equal(("rebuilt", user, "1402/03/01"), (MontajDAL.Select(gAssembly).MontajDescription, MontajDAL.Select(gAssembly).LastUpdatedBy, MontajDAL.Select(gAssembly).LastUpdatedDate));

            // The joined values asserted below (unit kg, F1, B1, the serial flag) are what the
            // test expects the bare item rows from NewKala to carry.
            Guid gKala = NewKala("bike"), gPart = NewKala("wheel"), gInv = NewInv("store"), gBox = NewSecUnit(gKala, "box");
            Guid gProduct = MontajProductDAL.Insert(new MontajProductModel { GMontajID = gAssembly, GKalaID = gKala, GInvID = gInv, Quantity = 2, CostPrice = 50, UnitPrice = 60,
                SefareshNo = "S1", RadyabiNo = "R1", GKalaSecUnitID = gBox, SecUnitQuantity = 1, TotalPrice = 120, GCompanyID = company });
            // A second product with only the required fields, so the parent has two product rows.
            MontajProductDAL.Insert(new MontajProductModel { GMontajID = gAssembly, GKalaID = gPart, GInvID = gInv, Quantity = 1 });
            List<MontajProductModel> products = MontajProductDAL.SelectByGMontajID(gAssembly);
            Assert.Equal(new[] { gKala, gPart }, products.Select(p => p.GKalaID));
            MontajProductModel p = products[0];
            Assert.Equal((gProduct, 2m, 50m, 60m, 120m, "S1", "R1", company), (p.GMontajProductID, p.Quantity, p.CostPrice, p.UnitPrice, p.TotalPrice, p.SefareshNo, p.RadyabiNo, p.GCompanyID));
            // Item, warehouse and secondary-unit names are read through the product's ids rather
            // than stored on it.
            Assert.Equal(("bike", "kg", "F1", "B1", true, "store", gBox, "box", 1m), (p.KalaName, p.Vahed1, p.FaniNo, p.BarCode, p.SerialForce, p.InvName, p.GKalaSecUnitID, p.SecUnitName, p.SecUnitQuantity));

            Guid gConsum = MontajConsumDAL.Insert(new MontajConsumModel { GMontajID = gAssembly, GKalaID = gPart, GInvID = gInv, Quantity = 4, UnitPrice = 5, TotalPrice = 20, SefareshNo = "S2", RadyabiNo = "R2" });
            // This consumed row leaves TotalPrice and SefareshNo unset, and the assertion below
            // expects 0 and an empty string for them; its id is taken from the list because
            // Insert's return value is not kept.
            MontajConsumDAL.Insert(new MontajConsumModel { GMontajID = gAssembly, GKalaID = gKala, GInvID = gInv, Quantity = 1, GKalaSecUnitID = gBox, SecUnitQuantity = 3 });
            List<MontajConsumModel> parts = MontajConsumDAL.SelectByGMontajID(gAssembly);
            Assert.Equal(new[] { (gConsum, gPart, 4m, 20m, "S2", "wheel", "store"), (parts[1].GMontajConsumID, gKala, 1m, 0m, "", "bike", "store") },
                parts.Select(c => (c.GMontajConsumID, c.GKalaID, c.Quantity, c.TotalPrice, c.SefareshNo, c.KalaName, c.InvName)));
            Assert.Equal(("box", 3m), (parts[1].SecUnitName, parts[1].SecUnitQuantity));

            // Child rows are deleted by parent id; only the cutting document itself is deleted, so
            // the assembly header is still listed at the end.
            MontajProductDAL.DeleteByGMontajID(gAssembly);
            MontajConsumDAL.DeleteByGMontajID(gAssembly);
            MontajDAL.Delete(gCutting);
            Assert.Empty(MontajProductDAL.SelectByGMontajID(gAssembly));
            Assert.Empty(MontajConsumDAL.SelectByGMontajID(gAssembly));
            Assert.Null(MontajDAL.Select(gCutting));
            Assert.Equal(new[] { gAssembly }, MontajDAL.SelectAll(year).Select(m => m.GMontajID));
        }

        [Fact]
        public void ItemAssemblyAndDisassemblyDocumentsWithTheirRowsAreStoredNumberedListedUpdatedAndDeleted()
        {
            int year = FreshYear();
            Guid gOper = Guid.NewGuid(), user = Guid.NewGuid();
            // KalaAssemblyDAL numbers per year like the assembly documents, so nothing yet in this
            // fresh year gives 000001.
            Assert.Equal("000001", KalaAssemblyDAL.GetNextNo(year));
            Guid gJoin = KalaAssemblyDAL.Insert(new KalaAssemblyModel { KalaAssemblyNo = "000004", KalaAssemblyAtf = "A4", KalaAssemblyDate = "1402/05/01",
                KalaAssemblyDescription = "merge", IsHamgen = true, OperKind = 7, GOperID = gOper, FinancialYear = year, CreatedBy = user, CreatedDate = "1402/05/01" });
            // The split document sets neither IsMontaj nor IsHamgen; it is the one
            // HaveBoreshWithoutSanad reports below.
            Guid gSplit = KalaAssemblyDAL.Insert(new KalaAssemblyModel { KalaAssemblyNo = "000005", KalaAssemblyDate = "1402/06/01", FinancialYear = year });

            KalaAssemblyModel read = KalaAssemblyDAL.Select(gJoin);
            // IsMontaj was never set, so it reads back false, while IsHamgen stays true.
            Assert.Equal(("000004", "A4", "1402/05/01", "merge", false, true), (read.KalaAssemblyNo, read.KalaAssemblyAtf, read.KalaAssemblyDate, read.KalaAssemblyDescription, read.IsMontaj, read.IsHamgen));
            Assert.Equal(((byte)7, gOper, year, user, (byte)1), (read.OperKind, read.GOperID, read.FinancialYear, read.CreatedBy, read.StatusCode));
            Assert.Equal(new[] { gJoin, gSplit }, KalaAssemblyDAL.SelectAll(year).Select(k => k.GKalaAssemblyID));
            Assert.Equal(gJoin, KalaAssemblyDAL.SelectByOperKind(gOper, 7).GKalaAssemblyID);
            Assert.Null(KalaAssemblyDAL.SelectByOperKind(Guid.NewGuid(), 7));
            // Stored numbers 000004 and 000005 give 000006, one above the highest, although only
            // two documents exist.
            Assert.Equal("000006", KalaAssemblyDAL.GetNextNo(year));

            // Only a disassembly (neither assembly nor merge) without a voucher is reported.
            Assert.Equal(new[] { "000005" }, KalaAssemblyDAL.HaveBoreshWithoutSanad(year, "1402/12/29").Select(e => e.ECode));
            // Giving the split document a voucher id empties the report, as with the cutting in
            // the first test.
            KalaAssemblyDAL.UpdateStatus(new KalaAssemblyModel { GKalaAssemblyID = gSplit, GSanadID = Guid.NewGuid(), StatusCode = 2 });
            Assert.Empty(KalaAssemblyDAL.HaveBoreshWithoutSanad(year, "1402/12/29"));
            read.KalaAssemblyDescription = "merged";
            read.LastUpdatedBy = user;
            KalaAssemblyDAL.Update(read);
            Assert.Equal(("merged", user), (KalaAssemblyDAL.Select(gJoin).KalaAssemblyDescription, KalaAssemblyDAL.Select(gJoin).LastUpdatedBy));
            KalaAssemblyDAL.Delete(gSplit);
            Assert.Null(KalaAssemblyDAL.Select(gSplit));

            Guid gKala = NewKala("desk"), gPart = NewKala("leg"), gInv = NewInv("hall"), gPack = NewSecUnit(gKala, "pack"), company = Guid.NewGuid();
            // Before any row exists the Top lookup gives null; after rows are added it is cast to
            // Guid, so a value is expected then.
            Assert.Null(KalaAssemblyProductDAL.SelectByGKalaAssemblyIDTop(gJoin));
            Guid gRow = KalaAssemblyProductDAL.Insert(new KalaAssemblyProductModel { GKalaAssemblyID = gJoin, GKalaID = gKala, GInvID = gInv, Quantity = 3, CostPrice = 10,
                UnitPrice = 40, TotalPrice = 30, SefareshNo = "S", RadyabiNo = "R", GKalaSecUnitID = gPack, SecUnitQuantity = 1, GCompanyID = company });
            Guid gLegs = KalaAssemblyProductDAL.Insert(new KalaAssemblyProductModel { GKalaAssemblyID = gJoin, GKalaID = gPart, GInvID = gInv, Quantity = 12 });
            KalaAssemblyProductModel row = KalaAssemblyProductDAL.Select(gRow);
            Assert.Equal((gJoin, gKala, gInv, 3m, 10m, 40m, 30m, "S", "R", company), (row.GKalaAssemblyID, row.GKalaID, row.GInvID, row.Quantity, row.CostPrice, row.UnitPrice, row.TotalPrice, row.SefareshNo, row.RadyabiNo, row.GCompanyID));
            Assert.Equal(("desk", "kg", "B1", true, "hall", gPack, "pack", 1m), (row.KalaName, row.Vahed1, row.BarCode, row.SerialForce, row.InvName, row.GKalaSecUnitID, row.SecUnitName, row.SecUnitQuantity));
            // Select also accepts the KalaAssemblyProductID read back by the first select, and it
            // finds the same row.
            Assert.Equal(gRow, KalaAssemblyProductDAL.Select(row.KalaAssemblyProductID).GKalaAssemblyProductID);
            Assert.Equal(new[] { gRow, gLegs }, KalaAssemblyProductDAL.SelectByGKalaAssemblyID(gJoin).Select(r => r.GKalaAssemblyProductID));
            Assert.Equal(new[] { gLegs }, KalaAssemblyProductDAL.SelectByGKalaID(gPart).Select(r => r.GKalaAssemblyProductID));
            // SelectByGKalaIDTop returns the row's Guid rather than a model, and null for an item
            // with no rows.
            Assert.Equal(gLegs, KalaAssemblyProductDAL.SelectByGKalaIDTop(gPart));
            Assert.Null(KalaAssemblyProductDAL.SelectByGKalaIDTop(Guid.NewGuid()));
            // With two rows under the document, the test does not fix which one the Top lookup
            // returns, only that it is one of them.
            Assert.Contains((Guid)KalaAssemblyProductDAL.SelectByGKalaAssemblyIDTop(gJoin), new[] { gRow, gLegs });
            Assert.Contains(KalaAssemblyProductDAL.SelectAll(), r => r.GKalaAssemblyProductID == gLegs && r.Quantity == 12 && r.KalaName == "leg");

            // Switching GKalaID to the leg makes KalaName read back as leg, so the name follows
            // the stored item id.
            row.Quantity = 4;
            row.GKalaID = gPart;
            KalaAssemblyProductDAL.Update(row);
            Assert.Equal((4m, "leg"), (KalaAssemblyProductDAL.Select(gRow).Quantity, KalaAssemblyProductDAL.Select(gRow).KalaName));
            KalaAssemblyProductDAL.Delete(gLegs);
            Assert.Null(KalaAssemblyProductDAL.Select(gLegs));
            // gOther uses the desk item, while the earlier update moved gRow to the leg and gLegs
            // is already gone, so DeleteByGKalaID(gPart) removes only gRow and leaves gOther under
            // the document.
            Guid gOther = KalaAssemblyProductDAL.Insert(new KalaAssemblyProductModel { GKalaAssemblyID = gJoin, GKalaID = gKala, GInvID = gInv, Quantity = 1 });
            KalaAssemblyProductDAL.DeleteByGKalaID(gPart);
            Assert.Equal(new[] { gOther }, KalaAssemblyProductDAL.SelectByGKalaAssemblyID(gJoin).Select(r => r.GKalaAssemblyProductID));
            KalaAssemblyProductDAL.DeleteByGKalaAssemblyID(gJoin);
            Assert.Empty(KalaAssemblyProductDAL.SelectByGKalaAssemblyID(gJoin));
        }

        [Fact]
        public void GoodsSentToAContractorAreNumberedStoredWithTheirRowsListedUpdatedAndDeleted()
        {
            Guid gCustomer = NewCustomer("maker"), gFormula = Guid.NewGuid(), gUnit = Guid.NewGuid();
            // GetNewCode takes no year, so the test works from whatever it returns; for example,
            // after code 00041 is saved the next is 00042, five digits with leading zeros.
            string code = ShippingToMCDAL.GetNewCode();
            Guid gFirst = ShippingToMCDAL.Insert(new ShippingToMCModel { ShippingToMCNo = code, ShippingToMCDate = "1402/07/01", ShippingToMCAtf = "X1", GCustomerID = gCustomer,
                SDescription = "paint", GFormulaID = gFormula, Quantity = 5, GSecUnitID = gUnit, SecQuantity = 2 });
            Assert.Equal((int.Parse(code) + 1).ToString("00000"), ShippingToMCDAL.GetNewCode());
            // The second header carries only a new code and IsPersonel; the first one reads back
            // IsPersonel false and the customer's name joined in.
            Guid gSecond = ShippingToMCDAL.Insert(new ShippingToMCModel { ShippingToMCNo = ShippingToMCDAL.GetNewCode(), IsPersonel = true });

            ShippingToMCModel read = ShippingToMCDAL.Select(gFirst);
            Assert.Equal((code, "1402/07/01", "X1", false, gCustomer, "maker", "paint"), (read.ShippingToMCNo, read.ShippingToMCDate, read.ShippingToMCAtf, read.IsPersonel, read.GCustomerID, read.CustName, read.SDescription));
            Assert.Equal((gFormula, 5m, gUnit, 2m), (read.GFormulaID, read.Quantity, read.GSecUnitID, read.SecQuantity));
            // SelectAll covers every header in the table, so the check narrows to the two made
            // here and expects them in insert order.
            Assert.Equal(new[] { gFirst, gSecond }, ShippingToMCDAL.SelectAll().Where(h => h.GShippingToMCID == gFirst || h.GShippingToMCID == gSecond).Select(h => h.GShippingToMCID));
            read.SDescription = "varnish";
            ShippingToMCDAL.Update(read);
            // Update and Delete both run before the checks, so the reads that follow show that
            // both took effect.
            ShippingToMCDAL.Delete(gSecond);
            Assert.Equal("varnish", ShippingToMCDAL.Select(gFirst).SDescription);
            Assert.Null(ShippingToMCDAL.Select(gSecond));

            Guid gKala = NewKala("door"), gInv = NewInv("yard"), gBox = NewSecUnit(gKala, "box");
            // The Top lookup gives null while the header has no rows.
            Assert.Null(ShippingToMCDetailDAL.SelectByGShippingToMCIDTop(gFirst));
            Guid gRow = ShippingToMCDetailDAL.Insert(new ShippingToMCDetailModel { GShippingToMCID = gFirst, GInvID = gInv, GkalaID = gKala, Quntity = 4, GSecKalaUnitID = gBox, SecQuantity = 1, SefareshNo = "S", RadyabiNo = "R" });
            // This row has no warehouse and no unit, yet it still appears in the lists with its
            // quantity.
            Guid gOther = ShippingToMCDetailDAL.Insert(new ShippingToMCDetailModel { GShippingToMCID = gFirst, GkalaID = gKala, Quntity = 6 });
            ShippingToMCDetailModel row = ShippingToMCDetailDAL.Select(gRow);
            // Warehouse name, item name and unit kg come from the referenced rows, not from the
            // detail row.
            Assert.Equal((gFirst, gInv, "yard", gKala, "door", "kg", 4m), (row.GShippingToMCID, row.GInvID, row.InvName, row.GkalaID, row.kalaName, row.Vahed1, row.Quntity));
            Assert.Equal((gBox, "box", 1m, "S", "R"), (row.GSecKalaUnitID, row.SecunitName, row.SecQuantity, row.SefareshNo, row.RadyabiNo));
            Assert.Equal(new[] { gRow, gOther }, ShippingToMCDetailDAL.SelectByGShippingToMCID(gFirst).Select(d => d.GShippingToMCDetailID));
            Assert.Contains((Guid)ShippingToMCDetailDAL.SelectByGShippingToMCIDTop(gFirst), new[] { gRow, gOther });
            Assert.Contains(ShippingToMCDetailDAL.SelectAll(), d => d.GShippingToMCDetailID == gOther && d.Quntity == 6);
            row.Quntity = 3;
            ShippingToMCDetailDAL.Update(row);
            ShippingToMCDetailDAL.Delete(gOther);
            // After gRow is updated to 3 and gOther is deleted, the header's only row holds 3.
            Assert.Equal(new[] { 3m }, ShippingToMCDetailDAL.SelectByGShippingToMCID(gFirst).Select(d => d.Quntity));
            ShippingToMCDetailDAL.DeleteByGShippingToMCID(gFirst);
            Assert.Empty(ShippingToMCDetailDAL.SelectByGShippingToMCID(gFirst));
        }

        [Fact]
        public void GoodsReceivedBackFromAContractorAreNumberedStoredWithTheirRowsListedUpdatedAndDeleted()
        {
            // Runs the same steps as the shipping test on ReceiveFromMCDAL and
            // ReceiveFromMCDetailDAL, which keep their own codes and rows.
            Guid gCustomer = NewCustomer("maker"), gFormula = Guid.NewGuid(), gUnit = Guid.NewGuid();
            string code = ReceiveFromMCDAL.GetNewCode();
            Guid gFirst = ReceiveFromMCDAL.Insert(new ReceiveFromMCModel { ReceiveFromMCNo = code, ReceiveFromMCDate = "1402/07/01", ReceiveFromMCAtf = "X1", GCustomerID = gCustomer,
                SDescription = "painted", GFormulaID = gFormula, Quantity = 5, GSecUnitID = gUnit, SecQuantity = 2 });
            // As with shipping, the next code is the returned code plus one, in five digits.
            Assert.Equal((int.Parse(code) + 1).ToString("00000"), ReceiveFromMCDAL.GetNewCode());
            Guid gSecond = ReceiveFromMCDAL.Insert(new ReceiveFromMCModel { ReceiveFromMCNo = ReceiveFromMCDAL.GetNewCode(), IsPersonel = true });

            ReceiveFromMCModel read = ReceiveFromMCDAL.Select(gFirst);
            Assert.Equal((code, "1402/07/01", "X1", false, gCustomer, "maker", "painted"), (read.ReceiveFromMCNo, read.ReceiveFromMCDate, read.ReceiveFromMCAtf, read.IsPersonel, read.GCustomerID, read.CustName, read.SDescription));
            Assert.Equal((gFormula, 5m, gUnit, 2m), (read.GFormulaID, read.Quantity, read.GSecUnitID, read.SecQuantity));
            Assert.Equal(new[] { gFirst, gSecond }, ReceiveFromMCDAL.SelectAll().Where(h => h.GReceiveFromMCID == gFirst || h.GReceiveFromMCID == gSecond).Select(h => h.GReceiveFromMCID));
            read.SDescription = "varnished";
            ReceiveFromMCDAL.Update(read);
            ReceiveFromMCDAL.Delete(gSecond);
            Assert.Equal("varnished", ReceiveFromMCDAL.Select(gFirst).SDescription);
            Assert.Null(ReceiveFromMCDAL.Select(gSecond));

            Guid gKala = NewKala("door"), gInv = NewInv("yard"), gBox = NewSecUnit(gKala, "box");
            // Null before rows exist; afterwards it is the Guid of one of the two rows.
            Assert.Null(ReceiveFromMCDetailDAL.SelectByGReceiveFromMCIDTop(gFirst));
            Guid gRow = ReceiveFromMCDetailDAL.Insert(new ReceiveFromMCDetailModel { GReceiveFromMCID = gFirst, GInvID = gInv, GkalaID = gKala, Quntity = 4, GSecKalaUnitID = gBox, SecQuantity = 1, SefareshNo = "S", RadyabiNo = "R" });
            Guid gOther = ReceiveFromMCDetailDAL.Insert(new ReceiveFromMCDetailModel { GReceiveFromMCID = gFirst, GkalaID = gKala, Quntity = 6 });
            ReceiveFromMCDetailModel row = ReceiveFromMCDetailDAL.Select(gRow);
            Assert.Equal((gFirst, gInv, "yard", gKala, "door", "kg", 4m), (row.GReceiveFromMCID, row.GInvID, row.InvName, row.GkalaID, row.kalaName, row.Vahed1, row.Quntity));
            Assert.Equal((gBox, "box", 1m, "S", "R"), (row.GSecKalaUnitID, row.SecunitName, row.SecQuantity, row.SefareshNo, row.RadyabiNo));
            Assert.Equal(new[] { gRow, gOther }, ReceiveFromMCDetailDAL.SelectByGReceiveFromMCID(gFirst).Select(d => d.GReceiveFromMCDetailID));
            Assert.Contains((Guid)ReceiveFromMCDetailDAL.SelectByGReceiveFromMCIDTop(gFirst), new[] { gRow, gOther });
            Assert.Contains(ReceiveFromMCDetailDAL.SelectAll(), d => d.GReceiveFromMCDetailID == gOther && d.Quntity == 6);
            row.Quntity = 3;
            ReceiveFromMCDetailDAL.Update(row);
            ReceiveFromMCDetailDAL.Delete(gOther);
            Assert.Equal(new[] { 3m }, ReceiveFromMCDetailDAL.SelectByGReceiveFromMCID(gFirst).Select(d => d.Quntity));
            ReceiveFromMCDetailDAL.DeleteByGReceiveFromMCID(gFirst);
            Assert.Empty(ReceiveFromMCDetailDAL.SelectByGReceiveFromMCID(gFirst));
        }

        [Fact]
        public void ContractorsAreStoredReadListedActivatedAndDeleted()
        {
            // A Fresh name lets the read below tie the contractor's name to this particular
            // customer.
            string name = Fresh("P");
            Guid gPerson = NewCustomer(name), gOtherPerson = NewCustomer("other");
            // StatusCode 1 marks the active contractor and 0 the idle one, which is what
            // SelectAllActive filters on.
            Guid gActive = BSPeymankarData.Insert(new BSPeymankarModel { GPersonID = gPerson, PerosnKindCode = 2, StatusCode = 1 });
            Guid gIdle = BSPeymankarData.Insert(new BSPeymankarModel { GPersonID = gOtherPerson, PerosnKindCode = 1, StatusCode = 0 });

            BSPeymankarModel read = BSPeymankarData.Select(gActive);
            // PeymankarName is the customer's name joined in from tblCustomer.
            Assert.Equal((gPerson, 2, 1, name), (read.GPersonID, read.PerosnKindCode, read.StatusCode, read.PeymankarName));
            // PeymankarNo comes from the customer's CustNo, which is read here straight from
            // tblCustomer to compare.
            Assert.Equal(Scalar("SELECT CustNo FROM tblCustomer WHERE GCustomerID = @G", "@G", gPerson), read.PeymankarNo);
            Assert.Contains(BSPeymankarData.SelectAll(), p => p.GPeymankarID == gIdle && p.PeymankarName == "other");
            Assert.Contains(BSPeymankarData.SelectAllActive(), p => p.GPeymankarID == gActive);
            Assert.DoesNotContain(BSPeymankarData.SelectAllActive(), p => p.GPeymankarID == gIdle);

            // UpdateActive swaps the two states, and SelectAllActive follows the change.
            BSPeymankarData.UpdateActive(gIdle, 1);
            BSPeymankarData.UpdateActive(gActive, 0);
            Assert.Contains(BSPeymankarData.SelectAllActive(), p => p.GPeymankarID == gIdle);
            Assert.DoesNotContain(BSPeymankarData.SelectAllActive(), p => p.GPeymankarID == gActive);
            BSPeymankarData.Delete(gActive);
            // Unlike the assembly DALs, Select of a deleted id gives a model with Guid.Empty
            // rather than null.
            Assert.Equal(Guid.Empty, BSPeymankarData.Select(gActive).GPeymankarID);
            Assert.DoesNotContain(BSPeymankarData.SelectAll(), p => p.GPeymankarID == gActive);
        }

        [Fact]
        public void ContractorRatesAndTheirServicePricesAreStoredReadListedUpdatedAndDeleted()
        {
            string userName = Fresh("U");
            // A bare user row whose uName the rate reads back as CreatedByName and, after the
            // update, as LastUpdatedByName.
            Guid user = NewRow("INSERT INTO TUA_User (GuCode, uName) VALUES (@G, @Name)", "@Name", userName);
            Guid gRate = BSPeymanNerkhData.Insert(new BSPeymanNerkhModel { PeymanNerkhNo = "N1", PNFromDate = "1402/01/01", PNToDate = "1402/06/31", CreatedBy = user, CreatedDate = "1402/01/01" });
            // An older rate, kept to show at the end that deleting one rate leaves the others.
            Guid gOldRate = BSPeymanNerkhData.Insert(new BSPeymanNerkhModel { PeymanNerkhNo = "N0", PNFromDate = "1401/01/01", PNToDate = "1401/12/29" });

            BSPeymanNerkhModel read = BSPeymanNerkhData.Select(gRate);
            Assert.Equal(("N1", "1402/01/01", "1402/06/31", user, userName, "1402/01/01"), (read.PeymanNerkhNo, read.PNFromDate, read.PNToDate, read.CreatedBy, read.CreatedByName, read.CreatedDate));
            // With no updater set, LastUpdatedBy reads as Guid.Empty and its name as an empty
            // string.
            Assert.Equal((Guid.Empty, ""), (read.LastUpdatedBy, read.LastUpdatedByName));
            Assert.Contains(BSPeymanNerkhData.SelectAll(), r => r.GPeymanNerkhID == gOldRate && r.PeymanNerkhNo == "N0");
            read.PNToDate = "1402/12/29";
            read.LastUpdatedBy = user;
            read.LastUpdatedDate = "1402/07/01";
            BSPeymanNerkhData.Update(read);
            // Re-read after Update so that the last-update name is joined from the user row.
            read = BSPeymanNerkhData.Select(gRate);
            Assert.Equal(("1402/12/29", userName, "1402/07/01"), (read.PNToDate, read.LastUpdatedByName, read.LastUpdatedDate));

            string code = Fresh("V");
            // Two services with Fresh codes; the empty Guids and the zero are passed as they
            // stand, and the test checks only code, name, unit and description.
            Guid gWelding = ServiceInfoDAL.Insert(Guid.Empty, Guid.Empty, code, "welding", "hour", 0, "arc"), gPainting = ServiceInfoDAL.Insert(Guid.Empty, Guid.Empty, Fresh("V"), "painting", "m2", 0, "");
            Guid gWeldPrice = BSPeymanNerkhDetailData.Insert(new BSPeymanNerkhDetailModel { GPeymanNerkhID = gRate, GServiceID = gWelding, Price = 120 });
            Guid gPaintPrice = BSPeymanNerkhDetailData.Insert(new BSPeymanNerkhDetailModel { GPeymanNerkhID = gRate, GServiceID = gPainting, Price = 80 });
            BSPeymanNerkhDetailModel price = BSPeymanNerkhDetailData.Select(gWeldPrice);
            // Service code, name, unit and description are joined in from the service row.
            Assert.Equal((gRate, gWelding, 120m, code, "welding", "hour", "arc"), (price.GPeymanNerkhID, price.GServiceID, price.Price, price.ServiceCode, price.ServiceName, price.vahed1, price.ServiceDesc));
            Assert.Contains(BSPeymanNerkhDetailData.SelectAll(), d => d.GPeymanNerkhDetailID == gPaintPrice && d.Price == 80 && d.ServiceName == "painting");
            price.Price = 150;
            // Pointing the price at painting makes ServiceName read painting, so the name follows
            // GServiceID.
            price.GServiceID = gPainting;
            BSPeymanNerkhDetailData.Update(price);
            Assert.Equal((150m, "painting"), (BSPeymanNerkhDetailData.Select(gWeldPrice).Price, BSPeymanNerkhDetailData.Select(gWeldPrice).ServiceName));
            BSPeymanNerkhDetailData.Delete(gPaintPrice);
            // A deleted price reads back as an empty model.
            Assert.Equal(Guid.Empty, BSPeymanNerkhDetailData.Select(gPaintPrice).GPeymanNerkhDetailID);

            // Deleting a rate deletes its prices.
            BSPeymanNerkhData.Delete(gRate);
            // Both the rate and its remaining welding price now read as empty models, while the
            // older rate is still listed.
            Assert.Equal(Guid.Empty, BSPeymanNerkhData.Select(gRate).GPeymanNerkhID);
            Assert.Equal(Guid.Empty, BSPeymanNerkhDetailData.Select(gWeldPrice).GPeymanNerkhDetailID);
            Assert.Contains(BSPeymanNerkhData.SelectAll(), r => r.GPeymanNerkhID == gOldRate);
        }
    }
}
