/*
 * Tests the item data access in KalaDAL against a real database, along with the attribute, group
 * and code-length DALs that supply it with data. The first test takes one pair of items through
 * insert and read, group and duplicate checks, next-code generation and attribute labels. It then
 * covers stock lookups by warehouse, user, barcode and serial, followed by updates, upserts and
 * deletes, seeding the tables those lookups join through the Db helpers. The second test copies
 * groups, items and code lengths into a second catalog and reads them back there. Lookups that
 * depend on AHelper.SystemType change that process-wide value and restore it in a finally block.
 */
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    // The item lookups are run with both product settings (AHelper.SystemType), a switch of the whole process.
    [Collection(SystemTypeCollection.Name)]
    public class KalaTests
    {
        [Fact]
        public void ItemsAreStoredReadLookedUpCheckedUpdatedAndDeleted()
        {
            // p is put in front of every item number, name, barcode and serial below, and the
            // lookups match on those prefixed values.
            string p = Fresh(""), groupCode = FreshGroupCode();
            Guid group = Guid.NewGuid(), user = Guid.NewGuid(), inv = Guid.NewGuid(), serial = Guid.NewGuid(), order = Guid.NewGuid(), formula = Guid.NewGuid();
            Insert("KalaGroup", "GGroupID", group, "GroupCode", groupCode, "GroupName", "Bolts");
            KalaModel a = NewKala(p + "0007", "Bolt " + p, group, 12.5m), b = NewKala(p + "0012", "Nut " + p, group, 3m);
            // Insert returns each new item's Guid, and ga and gb are the keys every later lookup
            // is compared against.
            Guid ga = KalaDAL.Insert(a), gb = KalaDAL.Insert(b);

            KalaModel read = KalaDAL.Select(ga);
            // Select joins the group as well, so GroupCode and GroupName come from the KalaGroup
            // row inserted above, while the other fields are the ones NewKala set.
            Assert.Equal((a.KalaNo, a.KalaName, "pcs", "F" + a.KalaNo, "d2", 12, true, 12.5m, 11.5m, 1, groupCode, "Bolts"), (read.KalaNo, read.KalaName,
                read.vahed1, read.FaniNo, read.KalaDesc2, read.WarrantyMonth, read.HaveWarranty, read.SelPrice, read.BuyPrice, read.GroupID, read.GroupCode, read.GroupName));
            // Assert.Equal compares sequences in order, so this expects a before b.
            Assert.Equal(new[] { ga, gb }, KalaDAL.SelectByGGroupID(group).Select(k => k.GKalaID));
            // The top lookup returns one item id of the group, cast here to Guid, and null for a
            // group with no items.
            Assert.Contains((Guid)KalaDAL.SelectByGGroupIDTop(group), new[] { ga, gb });
            Assert.Null(KalaDAL.SelectByGGroupIDTop(Guid.NewGuid()));
            // Both calls return true for a group that has items and false for an id that nothing
            // refers to, so CanDelete with a column name and a value reports whether an item uses
            // that value.
            Assert.True(KalaDAL.GroupKalaHaveKala(group) && KalaDAL.CanDelete("GGroupID", group));
            Assert.False(KalaDAL.GroupKalaHaveKala(Guid.NewGuid()) || KalaDAL.CanDelete("GGroupID", Guid.NewGuid()));
            // The second argument is the item left out of the check: a's number and name count as
            // duplicates when checking from b, and the upper-cased name still matches.
            Assert.True(KalaDAL.IsDuplicate(a.KalaNo, gb) && KalaDAL.IsDuplicateKalaName(a.KalaName.ToUpperInvariant(), gb));
            // When the check is made against a itself, its own number and name are not duplicates.
            Assert.False(KalaDAL.IsDuplicate(a.KalaNo, ga) || KalaDAL.IsDuplicateKalaName(a.KalaName, ga));
            // The group's numbers end in serials 0007 and 0012, and with the code-length model
            // passed here the expected next code is 12 + 1, returned as "13" without zero padding.
            Assert.Equal("13", KalaDAL.GetNextKalaCode(group, new GroupKalaLenghtModel { GroupKala1 = 8, SerialLength = 4 }, 0));

            // An attribute value of the item: listed as its first attribute and, being a label attribute, made its label.
            Guid colour = AttributeDAL.Insert(new AttributeModel { AttributeName = Fresh("A"), Label = true });
            Guid red = AttributeDetailDAL.Insert(new AttributeDetailModel { GAttributeID = colour, AttributeDetailCode = "01", AttributeDetailValue = "Red" });
            // Links value red of attribute colour to item a in position 1, which is where
            // AttribDesc1 below reads "Red" from.
            Attribute2TblKalaDAL.Insert(Guid.Empty, ga, group, colour, red, 1);
            // Runs after the link is made, so that the label assertion below sees the label
            // attribute's value.
            KalaDAL.UpdateKalaLabel();
            // b has no attribute link and reads empty strings, not null, for both the description
            // and the label.
            Assert.Equal(new[] { (12.5m, "Red", "Red"), (3m, "", "") },
                KalaDAL.SelectAll().Where(k => k.GKalaID == ga || k.GKalaID == gb).Select(k => (k.SelPrice, k.AttribDesc1, k.KalaLabel)));
            var redColour = new List<Attribute2TblKalaModel> { new Attribute2TblKalaModel { GAttributeID = colour, GAttributeDetailID = red } };
            // Here Guid.Empty is passed as the warehouse; the call further down passes inv once
            // the item has an order point there.
            Assert.Equal(ga, KalaDAL.SelectByKalaGroupAndAttribute(group, Guid.Empty, redColour).GKalaID);

            // Both items kept in a warehouse of the user, 10 in and 3 out of the first, a barcode of the first, a serial of the second.
            int year = FreshYear();
            // Order points tie both items to warehouse inv, InvUser gives the user that warehouse
            // and KalaGroupUser gives the user the group; the user-scoped lookups below rely on
            // these rows.
            foreach (Guid g in new[] { ga, gb })
                Insert("KalaOrderPoint", "GKalaId", g, "GInvID", inv);
            Insert("InvUser", "GInvID", inv, "GuCode", user);
            Insert("KalaGroupUser", "GuCode", user, "GKalaGroupId", group);
            Insert("SanadKala", "GKalaID", ga, "GInvID", inv, "OperKind", 133, "FinancialYear", year, "Varede", 10m, "Sadere", 0m);
            Insert("SanadKala", "GKalaID", ga, "GInvID", inv, "OperKind", 133, "FinancialYear", year, "Varede", 0m, "Sadere", 3m);
            Insert("KalaBarcode", "GKalaId", ga, "Barcode", "B" + p);
            Insert("KalaSerial", "GKalaSerialID", serial, "GKalaID", gb, "SerialNo", "S" + p);
            Insert("Serial", "GKalaSerialId", serial, "GInvID", inv, "Varede", 1m);
            Insert("ProductionOrderDetail", "GProductionOrderId", order, "GKalaID", gb);
            Insert("IngFormula", "GFormulaId", formula, "GKalaId", ga);
            // Only a gets a sync row, so the partition query further down returns a and not b.
            Insert("SyncLastUpdate", "GOperId", ga, "LastUpdatedDate", "9999/12/31");

            // With the warehouse given, a is still found through its order point in inv.
            Assert.Equal(ga, KalaDAL.SelectByKalaGroupAndAttribute(group, inv, redColour).GKalaID);
            Assert.Equal(ga, KalaDAL.SelectByKalaNo(a.KalaNo, user).GKalaID);
            // The lookup is scoped to the user: a random user with no group link gets null.
            Assert.Null(KalaDAL.SelectByKalaNo(a.KalaNo, Guid.NewGuid()));
            // Amount is taken from a's ledger rows in inv for that year: 10 in minus 3 out gives
            // 7.
            Assert.Equal((ga, 7m), (KalaDAL.SelectByKalaNoAndInv(a.KalaNo, inv, year, user).GKalaID, KalaDAL.SelectByKalaNoAndInv(a.KalaNo, inv, year, user).Amount));
            // b is found by its number through the service-number lookup as well.
            Assert.Equal(gb, KalaDAL.SelectByKalaServiceNo(b.KalaNo, inv, user).GKalaID);
            // A service of a service group the user may use is found in any warehouse.
            Guid serviceGroup = Guid.NewGuid(), service = Guid.NewGuid();
            Insert("ServiceInfo", "GServiceID", service, "ServiceCode", "V" + p, "ServiceName", "Fitting", "SGroupID", serviceGroup);
            Insert("KalaGroupUser", "GuCode", user, "GKalaGroupId", serviceGroup);
            // A service comes back in an item model, with its id in GKalaID and GroupID 0; the
            // warehouse is a random id, so no warehouse link is needed for a service.
            Assert.Equal((service, 0), (KalaDAL.SelectByKalaServiceNo("V" + p, Guid.NewGuid(), user).GKalaID, KalaDAL.SelectByKalaServiceNo("V" + p, Guid.NewGuid(), user).GroupID));
            Assert.Equal(gb, KalaDAL.SelectByFaniNo(b.FaniNo).GKalaID);
            // Only items with a sync row up to the given date are returned for partition 0, and b
            // has none.
            Assert.Equal(new[] { ga }, KalaDAL.SelectByPartition(0, "9999/12/31").Select(k => k.GKalaID).Where(g => g == ga || g == gb));
            // The scanned code is the stored barcode followed by "-2"; the lookup still returns a,
            // with its stock of 7 in inv for the year.
            KalaModel scanned = KalaDAL.SelectByBarCode("B" + p + "-2", inv, year);
            Assert.Equal((ga, 7m), (scanned.GKalaID, scanned.Amount));
            // The overload without warehouse and year matches the same suffixed code.
            Assert.Equal(ga, KalaDAL.SelectByBarCode("B" + p + "-2").GKalaID);
            // The serial lookup returns the KalaSerial row's id in GSerialID.
            Assert.Equal(serial, KalaDAL.SelectKalaBySerial("S" + p).GSerialID);
            // OrderBy on a bool puts false first, so a comes before b; stock[1] is therefore b,
            // whose numeric KalaID the image update further down uses.
            List<KalaModel> stock = KalaDAL.SelectByInvGroup(inv, group, year, user).OrderBy(k => k.GKalaID == gb).ToList();
            // b has no ledger rows and reads Amount 0; its Serial row with 1 in does not add to
            // it.
            Assert.Equal(new[] { (ga, 7m), (gb, 0m) }, stock.Select(k => (k.GKalaID, k.Amount)));
            // A formula id narrows the list to the item the IngFormula row names, which is a; a
            // production order id narrows it to b.
            Assert.Equal(new[] { ga }, KalaDAL.SelectByInvGroup(inv, group, year, user, formula).Select(k => k.GKalaID));
            Assert.Equal(new[] { gb }, KalaDAL.SelectByInvGroup(inv, group, order, year, user).Select(k => k.GKalaID));
            try
            {
                // Without Nira every group is offered; with Nira only the user's groups.
                foreach (var system in new[] { Aplus.None, Aplus.Nira })
                {
                    // AHelper.SystemType is static for the whole process, and the finally block
                    // sets it back to None so that later tests see the default.
                    AHelper.SystemType = system;
                    Assert.Equal(ga, KalaDAL.SelectByBarCode("B" + p, inv, user).GKalaID);
                    Assert.Equal(gb, KalaDAL.SelectKalaBySerialInv("S" + p, inv, user).GKalaID);
                    // With Guid.Empty as the warehouse and a random user, the barcode is found
                    // under None but not under Aplus.Nira.
                    Assert.Equal(system == Aplus.None, KalaDAL.SelectByBarCode("B" + p, Guid.Empty, Guid.NewGuid()) != null);
                    Assert.Equal(system == Aplus.None, KalaDAL.SelectKalaBySerialInv("S" + p, inv, Guid.NewGuid()) != null);
                }
            }
            finally { AHelper.SystemType = Aplus.None; }

            read.KalaName = "Renamed";
            KalaDAL.Update(read);
            KalaDAL.UpdateKalaDesc(ga, "about");
            KalaDAL.UpdateKalaImage(ga, new byte[] { 1, 2 });
            // This overload takes the numeric KalaID and a third string argument, and it stores
            // b's image.
            KalaDAL.UpdateKalaImage(stock[1].KalaID, new byte[] { 3 }, "");
            // The five calls with second argument 1 to 5 together give the settings read back
            // below: InvKalaTypeID 2, MojodiCtrl "1", Active false, tablet sale with 6 and 9, and
            // internet sale.
            KalaDAL.UpdateGrohi(gb, 1, 2, false, "", false, 0, 0, false);
            KalaDAL.UpdateGrohi(gb, 2, 0, false, "1", false, 0, 0, false);
            KalaDAL.UpdateGrohi(gb, 3, 0, false, "", false, 0, 0, false);
            KalaDAL.UpdateGrohi(gb, 4, 0, false, "", true, 6, 9, false);
            KalaDAL.UpdateGrohi(gb, 5, 0, false, "", false, 0, 0, true);
            Assert.Equal(("Renamed", "about"), (KalaDAL.Select(ga).KalaName, KalaDAL.Select(ga).KalaDesc2));
            Assert.Equal(new byte[] { 1, 2 }, KalaDAL.SelectImage(ga));
            Assert.Equal(new byte[] { 3 }, KalaDAL.SelectImage(gb));
            KalaModel changed = KalaDAL.Select(gb);
            Assert.Equal((2, "1", false, true, 6, 9, true), (changed.InvKalaTypeID, changed.MojodiCtrl, changed.Active, changed.SaleInTablet, changed.zaribTablet, changed.TabletOrder, changed.SaleInternet));

            // With Guid.Empty as the id, InsertUpdate inserts and returns the new key; called
            // again with that key, it updates the same row to number 0021 and unit box and returns
            // the same key.
            Guid gc = KalaDAL.InsertUpdate(Guid.Empty, p + "0020", "Washer " + p, "pcs", "0", "", "", "", "", "", "", "", null, 0, 0, "", "", "", "", "", "", Guid.Empty, Guid.Empty, Guid.Empty, group, 0, false, false, false, 0, "");
            Assert.Equal(gc, KalaDAL.InsertUpdate(gc, p + "0021", "Washer " + p, "box", "0", "", "", "", "", "", "", "", null, 0, 0, "", "", "", "", "", "", Guid.Empty, Guid.Empty, Guid.Empty, group, 0, false, false, false, 0, ""));
            KalaModel synced = NewKala(p + "0030", "Screw " + p, group, 1m);
            synced.GKalaID = Guid.NewGuid();
            // The list overload takes the id from the model: the first call inserts the row under
            // the preset id and the second updates it, as the name read back shows.
            KalaDAL.InsertUpdate(new List<KalaModel> { synced });
            synced.KalaName = "Screw";
            KalaDAL.InsertUpdate(new List<KalaModel> { synced });
            Assert.Equal(new[] { (p + "0021", "box"), (p + "0030", "pcs") }, new[] { gc, synced.GKalaID }.Select(g => KalaDAL.Select(g)).Select(k => (k.KalaNo, k.vahed1)));
            Assert.Equal("Screw", KalaDAL.Select(synced.GKalaID).KalaName);

            KalaDAL.Delete(ga);
            Assert.Null(KalaDAL.Select(ga));
            // After a is deleted, the group holds b, the washer and the screw, which makes 3.
            Assert.Equal(3, KalaDAL.SelectByGGroupID(group).Count);
            // DeleteByGGroupID removes every item of the group, so the list comes back empty.
            KalaDAL.DeleteByGGroupID(group);
            Assert.Empty(KalaDAL.SelectByGGroupID(group));
        }

        [Fact]
        public void ItemsGroupsAndCodeLengthsAreCopiedToAnotherDatabase()
        {
            // The second database is on the same server under catalog Inventory2; the copy methods
            // take its connection string, while SelectByGGroupID takes only the catalog name.
            string other = new SqlConnectionStringBuilder(ConnectionString) { InitialCatalog = "Inventory2" }.ConnectionString;
            Guid parent = Guid.NewGuid(), group = Guid.NewGuid();
            var groups = new List<KalaGroupModel>
            {
                new KalaGroupModel { GGroupID = parent, GroupKind = "1", GroupCode = FreshGroupCode(), GroupName = "Hardware" },
                new KalaGroupModel { GGroupID = group, GroupKind = "2", GroupCode = FreshGroupCode(), GroupName = "Bolts", GParentGroupID = parent }
            };
            string p = Fresh("");
            KalaModel a = NewKala(p + "1", "Bolt " + p, group, 2m), b = NewKala(p + "2", "Nut " + p, group, 1m);
            a.GKalaID = Guid.NewGuid();
            b.GKalaID = Guid.NewGuid();

            KalaGroupDAL.InsertToOtherDB(groups, other);
            KalaDAL.InsertToOtherDB(new List<KalaModel> { a, b }, other);
            // Copying groups and item a a second time does not overwrite anything: the name read
            // back below is still the original, and the group count stays at 2.
            a.KalaName = "not copied twice";
            KalaGroupDAL.InsertToOtherDB(groups, other);
            KalaDAL.InsertToOtherDB(new List<KalaModel> { a }, other);
            // Two code-length copies are made, and only the second survives, as the single row 3,
            // 2, 5, 7 read back shows.
            GroupKalaLenghtDAL.InsertToOtherDB(new List<GroupKalaLenghtModel> { new GroupKalaLenghtModel { GroupKala1 = 2, SerialLength = 4 } }, other);
            GroupKalaLenghtDAL.InsertToOtherDB(new List<GroupKalaLenghtModel> { new GroupKalaLenghtModel { GroupKala1 = 3, GroupKala2 = 2, SerialLength = 5, KalaSerialCount = 7 } }, other);

            // Reads the copied items from Inventory2 with their group code and name; IranCode is
            // expected as "IR" plus the item number.
            List<KalaModel> copied = KalaDAL.SelectByGGroupID(group, null, null, "Inventory2");
            Assert.Equal(new[] { (a.GKalaID, a.KalaNo, "Bolt " + p, "IR" + a.KalaNo, groups[1].GroupCode, "Bolts"), (b.GKalaID, b.KalaNo, "Nut " + p, "IR" + b.KalaNo, groups[1].GroupCode, "Bolts") },
                copied.Select(k => (k.GKalaID, k.KalaNo, k.KalaName, k.IranCode, k.GroupCode, k.GroupName)));
            // The copied ids exist only in Inventory2, and the main database has no row for a.
            Assert.Null(KalaDAL.Select(a.GKalaID));
            using var connection = new SqlConnection(other);
            connection.Open();
            // AND binds tighter than OR, so the query counts the kind-2 child of parent plus the
            // parent named Hardware; 2 after two copies means neither group was duplicated.
            using var groupsCopied = new SqlCommand("SELECT COUNT(*) FROM KalaGroup WHERE GParentGroupID = @parent AND GroupKind = '2' OR GGroupID = @parent AND GroupName = 'Hardware'", connection);
            groupsCopied.Parameters.AddWithValue("@parent", parent);
            Assert.Equal(2, groupsCopied.ExecuteScalar());
            var lengths = new System.Data.DataTable();
            new SqlDataAdapter("SELECT GroupKala1, GroupKala2, SerialLength, KalaSerialCount FROM GroupKalaLenght", connection).Fill(lengths);
            // Single throws if the table holds more than one row, so this also shows that the
            // second copy left exactly one row.
            Assert.Equal(new[] { 3, 2, 5, 7 }, lengths.Rows.Cast<System.Data.DataRow>().Single().ItemArray.Select(Convert.ToInt32));
        }
    }
}
