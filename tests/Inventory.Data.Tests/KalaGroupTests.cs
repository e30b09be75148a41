/*
 * Tests the item-group data classes: KalaGroupDAL's tree of coded groups, GroupKalaLenghtDAL's
 * code-length settings, and SecondKalaGroupDAL with its item links. Rows from other areas are
 * written as bare SQL through the shared Db helpers, so each test builds its own fixture. The
 * tables may hold other rows, so checks look up the test's own keys, codes or markers instead of
 * expecting whole tables. The first test is one long sequence in which later steps depend on the
 * tree, items and renumbering made earlier.
 */
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    public class KalaGroupTests
    {
        // Accounts, detail accounts, services, items and the stock ledger belong to other areas: bare rows of them.
        static Guid NewAccount(string code) => NewRow("INSERT INTO tblCoding (GAccID, AccCode, AccName) VALUES (@G, @Code, @Name)", "@Code", code, "@Name", code + " name");

        static Guid NewSubDetail(string code) => NewRow("INSERT INTO tblSubDetailGroup (GSubDetailID, SubDetailCode, SubDetailName) VALUES (@G, @Code, @Name)", "@Code", code, "@Name", code + " name");

        /// <summary>
        /// Number and name share one value; only the group link matters to the stock query.
        /// </summary>
        static Guid NewItem(Guid gGroup) => NewRow("INSERT INTO tblKala (GKalaID, KalaNo, KalaName, GGroupID) VALUES (@G, @No, @No, @GGroupID)", "@No", Fresh("K"), "@GGroupID", gGroup);

        /// <summary>
        /// One ledger line per call with OperKind fixed at 1; Varede is the quantity in and Sadere
        /// the quantity out.
        /// </summary>
        static void Stock(Guid gKala, Guid gInv, int year, decimal varede, decimal sadere) =>
            NewRow("INSERT INTO SanadKala (GSanadKalaID, GKalaID, GInvID, OperKind, Varede, Sadere, FinancialYear) VALUES (@G, @GKalaID, @GInvID, 1, @Varede, @Sadere, @Year)",
                "@GKalaID", gKala, "@GInvID", gInv, "@Varede", varede, "@Sadere", sadere, "@Year", year);

        [Fact]
        public void ItemGroupsFormATreeWithNextCodesChecksRenumberingAndStockPerLevel()
        {
            // Child codes are the parent's code plus two digits, e.g. top+"01" for A and
            // top+"0201" for B1 under B.
            string top = FreshGroupCode(), forosh = Fresh("F"), tafzil = Fresh("T");
            Guid company = Guid.NewGuid(), gForosh = NewAccount(forosh), gTafzil = NewSubDetail(tafzil), gTax = NewAccount(Fresh("X"));
            Guid gTop = KalaGroupDAL.Insert("1", "Top", top, company, Guid.Empty);
            // With no children yet the next code is the bare "1", not top+"01".
            Assert.Equal("1", KalaGroupDAL.GetNextGroupCode(gTop));
            Guid gA = KalaGroupDAL.Insert("1", "A", top + "01", company, gTop);
            // The model overload also stores the sales account and the level-4 detail with its
            // kind; GCompanyID is left unset and reads back as Guid.Empty.
            var bModel = new KalaGroupModel { GroupKind = "2", GroupName = "B", GroupCode = top + "02", GParentGroupID = gTop, ForoshAccID = gForosh, ForoshTafzil4Kind = 3, ForoshTafzilID4 = gTafzil };
            Guid gB = KalaGroupDAL.Insert(bModel);
            // Guid.Empty as key makes InsertUpdate insert and return a new key.
            Guid gB1 = KalaGroupDAL.InsertUpdate(Guid.Empty, "1", "B1", top + "0201", company, gB);
            // The next code follows the last child suffix: 01 and 02 are taken, so 03.
            Assert.Equal(top + "03", KalaGroupDAL.GetNextGroupCode(gTop));

            KalaGroupModel b = KalaGroupDAL.Select(gB);
            Assert.Equal(("2", "B", top + "02", gTop, Guid.Empty), (b.GroupKind, b.GroupName, b.GroupCode, b.GParentGroupID, b.GCompanyID));
            Assert.Equal((gForosh, 3, gTafzil), (b.ForoshAccID, b.ForoshTafzil4Kind, b.ForoshTafzilID4));
            // Codes and names come from the joined account and sub-detail rows, not from the group
            // row.
            Assert.Equal((forosh, forosh + " name", tafzil, tafzil + " name"), (b.ForoshAccCode, b.ForoshAccName, b.ForoshTafzilID4Code, b.ForoshTafzilID4Name));
            Assert.Equal("B", KalaGroupDAL.SelectNameByCode(top + "02"));
            // Direct children only, each with the parent's code and name; the grandchild B1 is
            // absent.
            Assert.Equal(new[] { ("A", top, "Top"), ("B", top, "Top") }, KalaGroupDAL.SelectAll(gTop).Select(g => (g.GroupName, g.ParentCode, g.ParentName)));
            // OrderBy on a bool puts gA (false) before gB, so the check does not depend on the
            // query's row order.
            Assert.Equal(new[] { gA, gB }, KalaGroupDAL.SelectByParentGroup(gTop).Select(g => g.GGroupID).OrderBy(g => g == gB));
            // Lookup by code returns the group itself together with the groups under it.
            Assert.Equal(new[] { gB, gB1 }, KalaGroupDAL.SelectChildrenByGroupCode(top + "02").Select(g => g.GGroupID).OrderBy(g => g == gB1));
            var under = KalaGroupDAL.SelectAllUnderLevel(gTop).Select(g => g.GGroupID).ToList();
            Assert.True(under.Contains(gA) && under.Contains(gB1) && !under.Contains(gTop));
            // Leaves are groups with no child group, so B and Top are excluded; false leaves
            // services out.
            var leaves = KalaGroupDAL.SelectAllLastLeaf(false);
            Assert.Contains(leaves, g => g.GGroupID == gB1 && g.ParentName == "B" && g.GroupCode == top + "0201");
            Assert.DoesNotContain(leaves, g => g.GGroupID == gB || g.GGroupID == gTop);
            // A random key still returns B1, so the argument does not restrict these rows.
            Assert.Contains(KalaGroupDAL.SelectAllTree(Guid.NewGuid()), g => g.GGroupID == gB1 && g.GParentGroupID == gB && g.GroupName == "B1");
            Assert.Equal("A", KalaGroupDAL.SelectByCode(top + "01").GroupName);
            // B exists under this code but is not returned; the groups found by code here, A and
            // later B1, are kind 1 without children.
            Assert.Null(KalaGroupDAL.SelectByCode(top + "02"));
            // True only when a different group holds the code; a group's own code is no duplicate.
            Assert.True(KalaGroupDAL.IsDuplicateCode(gB, top + "01"));
            Assert.False(KalaGroupDAL.IsDuplicateCode(gA, top + "01"));
            // B has child B1; A has neither child nor item yet, as items are added further down.
            Assert.True(KalaGroupDAL.HaveChildORKala(gB));
            Assert.False(KalaGroupDAL.HaveChildORKala(gA));
            // Pairs checked as they stand: B1 gives its own name at levels 1 and 4, Top at 2, B at
            // 3, while A at level 2 gives an empty string.
            Assert.Equal(new[] { "B1", "Top", "B", "B1", "" }, new[] { KalaGroupDAL.SelectGroupName(1, gB1), KalaGroupDAL.SelectGroupName(2, gTop),
                KalaGroupDAL.SelectGroupName(3, gB), KalaGroupDAL.SelectGroupName(4, gB1), KalaGroupDAL.SelectGroupName(2, gA) });

            // Services and their groups are listed with the item groups.
            string serviceGroup = Fresh("S");
            Guid gServiceGroup = NewRow("INSERT INTO ServiceGroup (SGroupID, SGroupCode, SGroupName) VALUES (@G, @Code, @Code)", "@Code", serviceGroup);
            Guid gService = NewRow("INSERT INTO ServiceInfo (GServiceID, ServiceCode, ServiceName, SGroupID) VALUES (@G, @Code, @Code, @SGroupID)", "@Code", Fresh("S"), "@SGroupID", gServiceGroup);
            // With true, services join the leaf list with their service group's code as parent
            // code, and item leaves stay in it.
            Assert.Contains(KalaGroupDAL.SelectAllLastLeaf(true), g => g.GGroupID == gService && g.ParentCode == serviceGroup);
            Assert.Contains(KalaGroupDAL.SelectAllLastLeaf(true), g => g.GGroupID == gA && g.ParentName == "Top");
            var withServices = KalaGroupDAL.SelectAllWithSrvGroup();
            Assert.Contains(withServices, g => g.GGroupID == gServiceGroup && g.GroupName == serviceGroup);
            Assert.Contains(withServices, g => g.GGroupID == gB1 && g.ParentCode == top + "02" && g.GroupKindName == "گروه کالا");

            // The groups of a level that a user may see.
            Guid user = Guid.NewGuid();
            foreach (Guid g in new[] { gTop, gA, gB1 })
                Scalar("INSERT INTO KalaGroupUser (GuCode, GKalaGroupId) VALUES (@GuCode, @G)", "@GuCode", user, "@G", g);
            // Level is the depth in the tree: 1 holds Top, 2 holds A and B, 3 holds B1; B is not
            // granted, so level 2 yields only A.
            Assert.Equal(new[] { new[] { gTop }, new[] { gA }, new[] { gB1 } }, new[] { 1, 2, 3 }.Select(l => KalaGroupDAL.SelectAllByLevel(l, user).Select(g => g.GGroupID).ToArray()));

            // The stock of an item's group and of the groups above it, in one warehouse and year.
            int year = FreshYear();
            Guid gInv = Guid.NewGuid(), gKalaA = NewItem(gA), gKalaB1 = NewItem(gB1);
            Stock(gKalaA, gInv, year, 10, 3);
            Stock(gKalaB1, gInv, year, 5, 0);
            // Neither of these lines counts: one is in another warehouse, the other in the
            // previous year.
            Stock(gKalaA, Guid.NewGuid(), year, 100, 0);
            Stock(gKalaA, gInv, year - 1, 100, 0);
            // Only groups on the item's path are listed, with stock as text in GroupKind: A has 10
            // in minus 3 out = 7, shown as "07"; Top adds B1's 5 to get 12; B is not on the path.
            Assert.Equal(new[] { (top, "Top", "12"), (top + "01", "A", "07") },
                KalaGroupDAL.SelectMojodiInLevels(gKalaA, gInv, year).Select(g => (g.GroupCode, g.GroupName, g.GroupKind)).OrderBy(g => g.GroupCode));

            // Accounts set on a group and handed down to the groups under it; renumbering a group with its children.
            KalaGroupModel a = KalaGroupDAL.Select(gA);
            a.GroupName = "A2";
            KalaGroupDAL.Update(a);
            // Only the key and tax fields are set; the accounts reach the groups under Top, while
            // Top itself reads back no tax account code.
            KalaGroupDAL.UpdateKalaGroupInDetail(new KalaGroupModel { GGroupID = gTop, TaxAccID = gTax, TaxTafzil5Kind = 2 });
            // Children are renamed first, prefix top+"02" to top+"05", so B1 becomes top+"0501";
            // then UpdateNewCode moves B itself and reports one changed row.
            KalaGroupDAL.UpdateChildren(top + "02", top + "05");
            Assert.Equal(1, KalaGroupDAL.UpdateNewCode(b, top + "05"));
            Assert.Equal(("A2", gTax, 2), (KalaGroupDAL.Select(gA).GroupName, KalaGroupDAL.Select(gB1).TaxAccID, KalaGroupDAL.Select(gB1).TaxTafzil5Kind));
            Assert.Null(KalaGroupDAL.Select(gTop).TaxAccCode);
            Assert.Equal(gB1, KalaGroupDAL.SelectByCode(top + "0501").GGroupID);
            Assert.Equal(top + "05", KalaGroupDAL.Select(gB).GroupCode);

            // Groups sent by another copy: new ones inserted, known ones updated; listed in pages when changed since a date.
            var synced = new KalaGroupModel { GGroupID = Guid.NewGuid(), GroupKind = "1", GroupName = "C", GroupCode = top + "06", GParentGroupID = gTop, VatAccID = gTax };
            a.GroupName = "A3";
            // Rows are matched by GGroupID: synced's new key is inserted with its VAT account, a's
            // known key is updated.
            KalaGroupDAL.InsertUpdate(new List<KalaGroupModel> { synced, a });
            Assert.Equal(("C", gTax), (KalaGroupDAL.Select(synced.GGroupID).GroupName, KalaGroupDAL.Select(synced.GGroupID).VatAccID));
            Assert.Equal("A3", KalaGroupDAL.Select(gA).GroupName);
            // Only the synced row is stamped with this date, so page 0 of the changed-since list
            // holds it but not A.
            MarkUpdated(synced.GGroupID, "9999/12/31");
            Assert.Contains(KalaGroupDAL.SelectAll(0, "9999/12/31"), g => g.GGroupID == synced.GGroupID && g.GroupName == "C");
            Assert.DoesNotContain(KalaGroupDAL.SelectAll(0, "9999/12/31"), g => g.GGroupID == gA);
            KalaGroupDAL.Delete(synced.GGroupID);
            Assert.Null(KalaGroupDAL.Select(synced.GGroupID));
        }

        /// <summary>
        /// level1 sets the first level's length; leftSerial is a random marker for finding this row
        /// among others.
        /// </summary>
        static Guid InsertLengths(int leftSerial, byte level1) =>
            GroupKalaLenghtDAL.Insert(level1, 4, 2, 0, 0, 0, 5, 13, 1, Guid.Empty, 0, 0, true, 1, 3, 4, 5, 6, 7, leftSerial);

        [Fact]
        public void GroupCodeLengthsAreStoredReadListedAndUpdated()
        {
            int first = Random.Shared.Next(), second = Random.Shared.Next();
            Assert.NotEqual(InsertLengths(first, 2), InsertLengths(second, 3));
            var all = GroupKalaLenghtDAL.SelectAll();
            GroupKalaLenghtModel row = all.Single(r => r.LeftKalaSerial == first);
            Assert.Contains(all, r => r.LeftKalaSerial == second && r.GroupKala1 == 3);
            row = GroupKalaLenghtDAL.Select(row.Id);
            // The positional arguments read back as: first length 2, second 4, sixth 0, serial 5,
            // barcode length 13, type 1, the bool as KalaName, and the last small number, 7, as
            // KalaName5.
            Assert.Equal(((byte)2, (byte)4, (byte)0, (byte)5, 13, 1, true, 7), (row.GroupKala1, row.GroupKala2, row.GroupKala6, row.SerialLength, row.BarcodeLenght, row.BarcodeType, row.KalaName, row.KalaName5));

            // Update takes the Id first and has no key argument: 9 lands in KalaSerialCount, and
            // passing first again keeps the marker.
            GroupKalaLenghtDAL.Update(row.Id, 3, 3, 3, 0, 0, 0, 6, 12, 2, 1, 9, false, 2, 1, 2, 3, 4, 5, first);
            row = GroupKalaLenghtDAL.Select(row.Id);
            Assert.Equal(((byte)3, (byte)6, 12, 9, false, 2, 5), (row.GroupKala3, row.SerialLength, row.BarcodeLenght, row.KalaSerialCount, row.KalaName, row.KalaNameGroup, row.KalaName5));
        }

        [Fact]
        public void SecondItemGroupsAndTheirItemsAreStoredCheckedNumberedAndDeleted()
        {
            // MaxNumber gives the next free code as text; the second group takes a code five
            // higher, leaving a gap.
            string next = SecondKalaGroupDAL.MaxNumber(), code = (long.Parse(next) + 5).ToString();
            Guid company = Guid.NewGuid();
            Guid gFirst = SecondKalaGroupDAL.Insert(next, "first", company);
            Guid gSecond = SecondKalaGroupDAL.Insert(code, "second", Guid.Empty);
            // The next number follows the highest code, not the count: codes "0012" and "17" give
            // "0018", padded to four digits.
            Assert.Equal((long.Parse(code) + 1).ToString().PadLeft(4, '0'), SecondKalaGroupDAL.MaxNumber());

            SecondKalaGroupModel first = SecondKalaGroupDAL.Select(gFirst);
            Assert.Equal((next, "first", company), (first.SecondKalaGroupCode, first.SecondKalaGroupName, first.GCompanyID));
            Assert.Contains(SecondKalaGroupDAL.SelectAll(), g => g.GSecondKalaGroupID == gSecond && g.SecondKalaGroupCode == code && g.SecondKalaGroupName == "second");
            // Returns the group holding the code when it is another group; asked about the holder
            // itself, it returns a model with a Guid.Empty key, not null.
            Assert.Equal(gSecond, SecondKalaGroupDAL.Tekrarinabudanekod(code, gFirst).GSecondKalaGroupID);
            Assert.Equal(Guid.Empty, SecondKalaGroupDAL.Tekrarinabudanekod(code, gSecond).GSecondKalaGroupID);

            Guid gKala = Guid.NewGuid();
            // Null while the group has no item links.
            Assert.Null(SecondKalaGroupToKalaDAL.SelectByGSecondKalaGroupIDTop(gSecond));
            Guid linkFirst = SecondKalaGroupToKalaDAL.Insert(company, gKala, gFirst);
            Guid linkSecond = SecondKalaGroupToKalaDAL.Insert(company, gKala, gSecond);
            SecondKalaGroupToKalaDAL.Insert(company, Guid.NewGuid(), gSecond);
            Assert.Equal(new[] { (linkFirst, gFirst, "first"), (linkSecond, gSecond, "second") },
                SecondKalaGroupToKalaDAL.SelectByGKalaID(gKala).Select(l => (l.GSecondKalaGroupToKalaID, l.GSecondKalaGroupID, l.SecondKalaGroupName)));
            Assert.NotNull(SecondKalaGroupToKalaDAL.SelectByGSecondKalaGroupIDTop(gSecond));

            // The numeric id comes first and the key last; the company becomes Guid.Empty.
            SecondKalaGroupDAL.Update(first.SecondKalaGroupID, next, "renamed", Guid.Empty, gFirst);
            Assert.Equal(("renamed", Guid.Empty), (SecondKalaGroupDAL.Select(gFirst).SecondKalaGroupName, SecondKalaGroupDAL.Select(gFirst).GCompanyID));
            SecondKalaGroupToKalaDAL.DeleteByGKalaID(gKala);
            Assert.Empty(SecondKalaGroupToKalaDAL.SelectByGKalaID(gKala));
            SecondKalaGroupDAL.Delete(gSecond);
            Assert.Null(SecondKalaGroupDAL.Select(gSecond));
        }
    }
}
