/*
 * Covers the smaller tables around an item: details, units, barcodes, labels, barcode print
 * batches, similar items and order and tracking numbers. Items and groups are bare SQL rows whose
 * extra numbers are the item number plus a letter, so checks recompute them with KalaNo instead of
 * storing them. Some classes key rows by Guid, others by a database number such as KalaID,
 * SecUnitID or SimilarID, and the KalaID helper bridges the two. Reads are filtered by the test's
 * own keys, as other rows may be present.
 */
using System.Data;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    public class KalaPartsTests
    {
        // Items belong to another area: a bare row of tblKala with what these classes read of it.
        static Guid NewKala(string name, Guid gGroup = default)
        {
            Guid gKala = Guid.NewGuid();
            string no = Fresh("K");
            // Tracking number, technical number and barcode are the item number plus P, F and B;
            // length, width and weight are text, height a number; without a group the column is a
            // DB null.
            Scalar(@"INSERT INTO tblKala (GKalaID, KalaNo, KalaName, Vahed1, FaniNo, PeygiriNo, barCode, GGroupID, KalaStatus, Length, Width, Weight, HEIGHT)
                VALUES (@G, @No, @Name, N'kg', @F, @P, @B, @Group, N'ok', N'10', N'20', N'30', 40)",
                "@G", gKala, "@No", no, "@Name", name, "@F", no + "F", "@P", no + "P", "@B", no + "B", "@Group", gGroup == default ? DBNull.Value : gGroup);
            return gKala;
        }

        static int KalaID(Guid gKala) => (int)Scalar("SELECT KalaID FROM tblKala WHERE GKalaID = @G", "@G", gKala);

        static string KalaNo(Guid gKala) => (string)Scalar("SELECT KalaNo FROM tblKala WHERE GKalaID = @G", "@G", gKala);

        /// <summary>
        /// Each of the six fields is the text plus its index, "x1" to "x6" for "x".
        /// </summary>
        static KalaDetailModel Detail(Guid gKala, string text) => new KalaDetailModel
        {
            GKalaId = gKala, KalaDetail1 = text + "1", KalaDetail2 = text + "2", KalaDetail3 = text + "3", KalaDetail4 = text + "4", KalaDetail5 = text + "5", KalaDetail6 = text + "6"
        };

        [Fact]
        public void ItemDetailsAreStoredListedSyncedAndDeleted()
        {
            Guid gKala = NewKala("a"), gOther = NewKala("b");
            KalaDetailDAL.Insert(Detail(gKala, "x"));
            KalaDetailDAL.Insert(Detail(gKala, "y"));
            KalaDetailDAL.Insert(Detail(gOther, "z"));

            // Sorted by the first field because the query's order is not part of the check.
            List<KalaDetailModel> read = KalaDetailDAL.SelectByGKalaId(gKala).OrderBy(d => d.KalaDetail1).ToList();
            Assert.Equal(new[] { "x1", "y1" }, read.Select(d => d.KalaDetail1));
            Assert.Equal(("x6", gKala), (read[0].KalaDetail6, read[0].GKalaId));
            // Only the other item is stamped with this date, so the changed-since page lists its
            // detail and not gKala's.
            MarkUpdated(gOther, "9999/12/31");
            Assert.Contains(KalaDetailDAL.SelectByPartition(0, "9999/12/31"), d => d.GKalaId == gOther && d.KalaDetail3 == "z3");
            Assert.DoesNotContain(KalaDetailDAL.SelectByPartition(0, "9999/12/31"), d => d.GKalaId == gKala);

            KalaDetailModel synced = Detail(gKala, "w");
            synced.KalaDetailId = Guid.NewGuid();
            read[0].KalaDetail2 = "changed";
            // Matched by KalaDetailId: synced has a new key and is inserted, read[0] is updated,
            // leaving three rows for gKala.
            KalaDetailDAL.InsertUpdate(new List<KalaDetailModel> { synced, read[0] });
            Assert.Equal(new[] { "changed", "w2", "y2" }, KalaDetailDAL.SelectByGKalaId(gKala).Select(d => d.KalaDetail2).OrderBy(t => t));

            KalaDetailDAL.DeleteByGKalaId(gOther);
            Assert.Empty(KalaDetailDAL.SelectByGKalaId(gOther));
            // Takes a SQL list of quoted keys rather than a Guid.
            KalaDetailDAL.DeleteByKalaIds("'" + gKala + "'");
            Assert.Empty(KalaDetailDAL.SelectByGKalaId(gKala));
        }

        [Fact]
        public void UnitsAndSecondaryUnitsOfAnItemAreStoredListedUpdatedAndDeleted()
        {
            string code = Fresh("U");
            // Unit ids are longs assigned on insert.
            long box = KalaUnitData.Insert(new KalaUnitEntity { KalaUnitCode = code, KalaUnitName = "box" });
            long pack = KalaUnitData.Insert(new KalaUnitEntity { KalaUnitCode = code + "p", KalaUnitName = "pack" });
            Assert.Equal((box, code, "box"), (KalaUnitData.Select(box).Id, KalaUnitData.Select(box).KalaUnitCode, KalaUnitData.Select(box).KalaUnitName));
            Assert.Contains(KalaUnitData.SelectAll(), u => u.Id == pack && u.KalaUnitName == "pack");
            // The unit is found by Id and both code and name are rewritten.
            KalaUnitData.Update(new KalaUnitEntity { Id = pack, KalaUnitCode = code + "q", KalaUnitName = "carton" });
            KalaUnitData.Delete(box);
            // Select of a deleted unit gives null.
            Assert.Null(KalaUnitData.Select(box));
            Assert.Equal("carton", KalaUnitData.Select(pack).KalaUnitName);

            Guid gKala = NewKala("a"), gOther = NewKala("b"), gGiven = Guid.NewGuid();
            // With Guid.Empty the key is generated; a given key, as in the next call, is stored
            // and returned unchanged.
            Guid gBox = SecondaryUnitsDAL.Insert(gKala, Guid.Empty, "box", 1, 12, Guid.NewGuid());
            Assert.Equal(gGiven, SecondaryUnitsDAL.Insert(gKala, gGiven, "pack", 2, 5, Guid.Empty));
            // The check expects box, inserted first, to carry the lower SecUnitID.
            List<SecondaryUnitsModel> units = SecondaryUnitsDAL.SelectByGKalaID(gKala).OrderBy(u => u.SecUnitID).ToList();
            // Amounts read back as decimals.
            Assert.Equal(new[] { (gBox, "box", 1m, 12m), (gGiven, "pack", 2m, 5m) }, units.Select(u => (u.GSecUnitID, u.SecUnitName, u.SecUnitAmt, u.MainUnitAmt)));
            Assert.Contains(SecondaryUnitsDAL.SelectAll(), u => u.GSecUnitID == gGiven && u.GKalaID == gKala && u.SecUnitID == units[1].SecUnitID);

            // The row is addressed by SecUnitID and the item by numeric KalaID, so passing the
            // other item's number moves the unit with its key unchanged.
            SecondaryUnitsDAL.Update(units[1].SecUnitID, KalaID(gOther), "crate", 3, 36);
            Assert.Equal(new[] { (gGiven, "crate", 3m, 36m) }, SecondaryUnitsDAL.SelectByGKalaID(gOther).Select(u => (u.GSecUnitID, u.SecUnitName, u.SecUnitAmt, u.MainUnitAmt)));
            // Deletes by item key only; the moved unit stays with gOther.
            SecondaryUnitsDAL.DeleteByGKalaID(gKala);
            Assert.Empty(SecondaryUnitsDAL.SelectByGKalaID(gKala));
            Assert.Single(SecondaryUnitsDAL.SelectByGKalaID(gOther));
        }

        [Fact]
        public void BarcodesAreStoredCheckedForDuplicatesNumberedAndDeleted()
        {
            Guid gKala = NewKala("a"), gOther = NewKala("b");
            // A type-2 barcode of length 13.
            string next = KalaBarcodeDAL.GetNextBarcode(2, 13);
            Assert.Equal(13, next.Length);
            KalaBarcodeDAL.Insert(new KalaBarcodeModel { GKalaId = gKala, Barcode = next, CreateType = 2 });
            string manual = (long.Parse(next) + 1).ToString();
            KalaBarcodeDAL.Insert(new KalaBarcodeModel { GKalaId = gOther, Barcode = manual, CreateType = 1 });
            // The manual barcode is counted too: with N stored as type 2 and N+1 as type 1, the
            // next is N+2.
            Assert.Equal((long.Parse(next) + 2).ToString(), KalaBarcodeDAL.GetNextBarcode(2, 13));
            KalaBarcodeDAL.Insert(new KalaBarcodeModel { GKalaId = gKala, Barcode = Fresh("M"), CreateType = 1 });

            List<KalaBarcodeModel> read = KalaBarcodeDAL.SelectAll(gKala).OrderBy(b => b.KalaBarcodeId).ToList();
            // The manual value was not kept, so it is compared to its own read-back; the check is
            // on order and type.
            Assert.Equal(new[] { (next, (byte)2), (read[1].Barcode, (byte)1) }, read.Select(b => (b.Barcode, b.CreateType)));
            Assert.True(read[0].KalaBarcodeId > 0 && read.All(b => b.GKalaId == gKala));
            // True only when another item holds the barcode; its own item and an unused code give
            // false.
            Assert.True(KalaBarcodeDAL.IsDuplicate(next, gOther));
            Assert.False(KalaBarcodeDAL.IsDuplicate(next, gKala));
            Assert.False(KalaBarcodeDAL.IsDuplicate(Fresh("M"), gOther));

            // Takes the item key and removes all its barcodes; the other item's stays.
            KalaBarcodeDAL.Delete(gKala);
            Assert.Empty(KalaBarcodeDAL.SelectAll(gKala));
            Assert.Single(KalaBarcodeDAL.SelectAll(gOther));
        }

        [Fact]
        public void LabelsAndBarcodePrintBatchesAreStoredListedUpdatedAndDeleted()
        {
            // Labels: attribute values of items, listed for the groups a user sees.
            string groupCode = FreshGroupCode(), colour = Fresh("A");
            Guid gTop = Guid.NewGuid(), gGroup = Guid.NewGuid(), user = Guid.NewGuid();
            // Sub's code is top's plus "01", one level under top; the user is granted sub only.
            Scalar("INSERT INTO KalaGroup (GGroupID, GroupCode, GroupName) VALUES (@A, @C, N'top'), (@B, @D, N'sub')", "@A", gTop, "@B", gGroup, "@C", groupCode, "@D", groupCode + "01");
            Scalar("INSERT INTO KalaGroupUser (GuCode, GKalaGroupId) VALUES (@U, @G)", "@U", user, "@G", gGroup);
            Guid gKala = NewKala("a", gGroup), gOther = NewKala("b", gGroup);
            // The attribute is marked both as label and as technical label.
            Guid gColour = AttributeDAL.Insert(new AttributeModel { AttributeName = colour, Label = true, FaniLabel = true });
            Guid gRed = AttributeDetailDAL.Insert(new AttributeDetailModel { GAttributeID = gColour, AttributeDetailCode = "01", AttributeDetailValue = "Red", AttributeDetailDesc1 = "r1" });
            Guid gBlue = AttributeDetailDAL.Insert(new AttributeDetailModel { GAttributeID = gColour, AttributeDetailCode = "02", AttributeDetailValue = "Blue" });
            Guid company = Guid.NewGuid();
            KalaLabelDAL.Insert(new KalaLabelModel { GCompanyId = company, GKalaId = gKala, GAttributeId = gColour, GAttributeDetailId = gRed });
            KalaLabelDAL.Insert(new KalaLabelModel { GCompanyId = company, GKalaId = gOther, GAttributeId = gColour, GAttributeDetailId = gBlue });

            KalaLabelModel label = Assert.Single(KalaLabelDAL.SelectByGKalaId(gKala));
            // Attribute name and the value's code, text and first description come from the joins.
            Assert.Equal((company, gColour, colour, gRed, "01", "Red", "r1"), (label.GCompanyId, label.GAttributeId, label.AttributeName, label.GAttributeDetailId, label.AttributeDetailCode, label.AttributeDetailValue, label.AttributeDetailDesc1));
            // With true, the labels of items in the user's groups, with item number, tracking
            // number and barcode; an unknown user gets none.
            List<KalaLabelModel> seen = KalaLabelDAL.SelectAll(user, true);
            Assert.Equal(new[] { (gKala, "Red", KalaNo(gKala)), (gOther, "Blue", KalaNo(gOther)) }, seen.OrderBy(l => l.AttributeDetailCode).Select(l => (l.GKalaId, l.AttributeDetailValue, l.KalaNo)));
            Assert.Equal((KalaNo(gKala) + "P", KalaNo(gKala) + "B"), (seen.Single(l => l.GKalaId == gKala).PeygiriNo, seen.Single(l => l.GKalaId == gKala).BarCode));
            Assert.Empty(KalaLabelDAL.SelectAll(Guid.NewGuid(), true));
            // With one argument the attribute's values are listed; OrderBy puts Red first.
            Assert.Equal(new[] { gRed, gBlue }, KalaLabelDAL.SelectAll(user).Where(l => l.GAttributeId == gColour).Select(l => l.GAttributeDetailId).OrderBy(g => g != gRed));
            KalaLabelDAL.DeleteByGKalaId(gKala);
            Assert.Empty(KalaLabelDAL.SelectByGKalaId(gKala));

            // Barcode print batches: a batch, the items and counts to print, and their prices in the batch's price list.
            Guid gPrices = Guid.NewGuid(), gOtherPrices = Guid.NewGuid();
            // Two price lists numbered "7" and "8"; only the first prices gKala, at 1500.
            Scalar("INSERT INTO StatementPriceMain (GStatementPriceMainID, StatementPriceNo) VALUES (@A, N'7'), (@B, N'8')", "@A", gPrices, "@B", gOtherPrices);
            Scalar("INSERT INTO StatementPrice (GStatementPriceMainID, GKalaID, Price) VALUES (@P, @K, 1500)", "@P", gPrices, "@K", gKala);
            // Arguments: price list, print date, print count, description, company.
            Guid batch = BarcodePrintMasterDAL.Insert(gPrices, "1405/01/02", 3, "first", company);
            Guid other = BarcodePrintMasterDAL.Insert(Guid.Empty, "1405/01/03", 1, "second", Guid.Empty);
            BarcodePrintMasterModel read = BarcodePrintMasterDAL.Select(batch);
            // The price list number is joined from the batch's price list.
            Assert.Equal(("1405/01/02", 3, "first", gPrices, "7", company), (read.PrintDate, read.PrintCount, read.Descrioption, read.GStatementPriceMainID, read.StatementPriceNo, read.GCompanyID));
            Assert.Contains(BarcodePrintMasterDAL.SelectAll(), m => m.GBarcodePrintMasterID == other && m.Descrioption == "second" && m.GStatementPriceMainID == Guid.Empty);

            Assert.Null(BarcodePrintDetailDAL.SelectByGBarcodePrintMasterIDTop(batch));
            // Arguments: print count, company, batch, item.
            Guid lineA = BarcodePrintDetailDAL.Insert(5, company, batch, gKala);
            Guid lineB = BarcodePrintDetailDAL.Insert(2, company, batch, gOther);
            Guid lineOther = BarcodePrintDetailDAL.Insert(1, Guid.Empty, other, gKala);
            BarcodePrintDetailModel line = BarcodePrintDetailDAL.Select(lineA);
            // Item fields are joined from tblKala, so they match the bare row.
            Assert.Equal((5, company, batch, gKala, "a", KalaNo(gKala), "kg", KalaNo(gKala) + "F", KalaNo(gKala) + "B"),
                (line.BarcodePrintCount, line.GCompanyID, line.GBarcodePrintMasterID, line.GKalaID, line.KalaName, line.KalaNo, line.vahed1, line.FaniNo, line.barCode));
            Assert.Equal(new[] { lineA, lineB }.OrderBy(g => g), BarcodePrintDetailDAL.SelectByGBarcodePrintMasterID(batch).Select(l => l.GBarcodePrintDetailID).OrderBy(g => g));
            Assert.Equal(new[] { lineA, lineOther }.OrderBy(g => g), BarcodePrintDetailDAL.SelectByGKalaID(gKala).Select(l => l.GBarcodePrintDetailID).OrderBy(g => g));
            Assert.Contains(BarcodePrintDetailDAL.SelectAll(), l => l.GBarcodePrintDetailID == lineB && l.BarcodePrintCount == 2 && l.KalaName == "b");
            // gOther has one line, so its top pick is fixed; for the batch it may be either line.
            Assert.Equal(lineB, BarcodePrintDetailDAL.SelectByGKalaIDTop(gOther));
            Assert.Contains((Guid)BarcodePrintDetailDAL.SelectByGBarcodePrintMasterIDTop(batch), new[] { lineA, lineB });

            // Amount is the print count, so sorting puts gOther (2) first and gKala (5) second.
            DataRow[] rows = BarcodePrintDetailDAL.SelectByDataSet(batch).Tables[0].Rows.Cast<DataRow>().OrderBy(r => (int)r["Amount"]).ToArray();
            Assert.Equal(new object[] { 2, 5 }, rows.Select(r => r["Amount"]));
            // Prices come from the batch's price list: 1500 for gKala, 0 for gOther, which has no
            // price there.
            Assert.Equal(new object[] { 0m, 1500m }, rows.Select(r => r["KalaPrice"]));
            // The item's group path: top's code and name at level 1, sub's at level 2, and a DB
            // null at level 3 as the tree has two levels.
            Assert.Equal(new object[] { groupCode, "top", groupCode + "01", "sub", DBNull.Value }, new[] { rows[1]["code1"], rows[1]["name1"], rows[1]["code2"], rows[1]["name2"], rows[1]["code3"] });
            Assert.Equal("sub", rows[1]["GroupName"]);

            // The batch key is the fifth argument; switching price lists turns the joined number
            // into "8".
            BarcodePrintMasterDAL.Update(gOtherPrices, "1405/02/01", 4, "again", batch, Guid.Empty);
            // Moves lineB to the other batch with count 9.
            BarcodePrintDetailDAL.Update(9, lineB, company, other, gOther);
            read = BarcodePrintMasterDAL.Select(batch);
            Assert.Equal(("1405/02/01", 4, "again", "8", Guid.Empty), (read.PrintDate, read.PrintCount, read.Descrioption, read.StatementPriceNo, read.GCompanyID));
            Assert.Equal((9, other), (BarcodePrintDetailDAL.Select(lineB).BarcodePrintCount, BarcodePrintDetailDAL.Select(lineB).GBarcodePrintMasterID));

            BarcodePrintDetailDAL.Delete(lineOther);
            Assert.Null(BarcodePrintDetailDAL.Select(lineOther));
            // Removes lineA, gKala's only remaining line.
            BarcodePrintDetailDAL.DeleteByGKalaID(gKala);
            Assert.Null(BarcodePrintDetailDAL.SelectByGKalaIDTop(gKala));
            // The other batch now holds only lineB, moved there above.
            BarcodePrintDetailDAL.DeleteByGBarcodePrintMasterID(other);
            Assert.Empty(BarcodePrintDetailDAL.SelectByGBarcodePrintMasterID(other));
            // Deleting the other batch leaves the first in place.
            BarcodePrintMasterDAL.Delete(other);
            Assert.Null(BarcodePrintMasterDAL.Select(other));
            Assert.NotNull(BarcodePrintMasterDAL.Select(batch));
        }

        [Fact]
        public void SimilarItemsAreStoredListedWithTheirItemsAndDeleted()
        {
            Guid gMaster = NewKala("m"), gFirst = NewKala("a"), gSecond = NewKala("b"), gOtherMaster = NewKala("n");
            // Insert returns the numeric SimilarID; gFirst is also linked under a second master
            // below.
            int first = SimilarKalaDAL.Insert(gMaster, gFirst, Guid.NewGuid());
            int second = SimilarKalaDAL.Insert(gMaster, gSecond, Guid.Empty);
            SimilarKalaDAL.Insert(gOtherMaster, gFirst, Guid.Empty);

            // Each row carries the similar item's own fields from the join: number, unit, status
            // and sizes.
            List<SimilarKalaModel> byKey = SimilarKalaDAL.SelectByGMasterKalaID(gMaster).OrderBy(s => s.SimilarID).ToList();
            Assert.Equal(new[] { (first, gFirst, "a"), (second, gSecond, "b") }, byKey.Select(s => (s.SimilarID, s.GKalaID, s.KalaName)));
            Assert.Equal((gMaster, KalaNo(gFirst), "kg", "ok", "30", 40, "10", "20"),
                (byKey[0].GMasterKalaID, byKey[0].KalaNo, byKey[0].Vahed1, byKey[0].KalaStatus, byKey[0].Weight, byKey[0].HEIGHT, byKey[0].Length, byKey[0].Width));
            Assert.NotEqual(Guid.Empty, byKey[0].GSimilarID);
            // The numeric lookup takes the master's KalaID and returns KalaIDs.
            Assert.Equal(new[] { (first, KalaID(gFirst)), (second, KalaID(gSecond)) },
                SimilarKalaDAL.SelectAllByMasterKalaID(KalaID(gMaster)).OrderBy(s => s.SimilarID).Select(s => (s.SimilarID, s.KalaID)));
            Assert.Contains(SimilarKalaDAL.SelectAll(), s => s.SimilarID == second && s.MasterKalaID == KalaID(gMaster) && s.KalaName == "b");

            SimilarKalaDAL.Delete(first);
            Assert.Equal(new[] { second }, SimilarKalaDAL.SelectByGMasterKalaID(gMaster).Select(s => s.SimilarID));
            // Deletes by the master's KalaID; gFirst's link under the other master remains until
            // it is deleted by key.
            SimilarKalaDAL.DeletebyMasterKalaID(KalaID(gMaster));
            Assert.Empty(SimilarKalaDAL.SelectByGMasterKalaID(gMaster));
            SimilarKalaDAL.DeletebyMasterGKalaID(gOtherMaster);
            Assert.Empty(SimilarKalaDAL.SelectAllByMasterKalaID(KalaID(gOtherMaster)));
        }

        [Fact]
        public void OrderAndTrackingNumbersOfAnItemAreStoredListedAndDeleted()
        {
            Guid gKala = NewKala("a"), gOther = NewKala("b"), company = Guid.NewGuid();
            KalaSefRadDAL.Insert(new KalaSefRadModel { GKalaId = gKala, SefareshNo = "S1", RadyabiNo = "R1", GCompanyId = company });
            KalaSefRadDAL.Insert(new KalaSefRadModel { GKalaId = gKala, SefareshNo = "S2", RadyabiNo = "R2", GCompanyId = company });
            // No company set on this row.
            KalaSefRadDAL.Insert(new KalaSefRadModel { GKalaId = gOther, SefareshNo = "S3", RadyabiNo = "R3" });

            List<KalaSefRadModel> read = KalaSefRadDAL.SelectAll(gKala).OrderBy(k => k.SefareshNo).ToList();
            Assert.Equal(new[] { ("S1", "R1"), ("S2", "R2") }, read.Select(k => (k.SefareshNo, k.RadyabiNo)));
            // Keys are generated on insert.
            Assert.True(read.All(k => k.GKalaId == gKala && k.GCompanyId == company && k.GKalaSefRadId != Guid.Empty));

            // Takes the item key and removes all its rows; gOther's row remains.
            KalaSefRadDAL.Delete(gKala);
            Assert.Empty(KalaSefRadDAL.SelectAll(gKala));
            Assert.Equal("R3", Assert.Single(KalaSefRadDAL.SelectAll(gOther)).RadyabiNo);
        }
    }
}
