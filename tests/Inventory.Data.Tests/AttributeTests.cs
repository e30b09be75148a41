/*
 * Runs the attribute data layer end to end against the database. It covers attribute types,
 * attributes, their coded values, list values, categories and their members, and the tables that
 * link attributes and values to item groups and to items. Each test creates its own rows from new
 * Guids and names returned by Fresh. It then checks reads, listings, ordering, updates and the
 * delete variants. Assertions are narrowed to the test's own rows by filters or Contains.
 * NewAttribute and NewValue build rows whose descriptions follow a fixed pattern, and later
 * assertions rebuild that pattern to check reads and reports.
 */
using System.Data;
using System.Data.SqlClient;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    // The paging check counts every attribute value: no other test class may add values meanwhile.
    [CollectionDefinition(nameof(AttributeTests), DisableParallelization = true), Collection(nameof(AttributeTests))]
    public class AttributeTests
    {

        /// <summary>
        /// The defaults give type code 7, no label and an empty type Guid. Description is always
        /// "about " plus the name, a string several assertions rebuild.
        /// </summary>
        static AttributeModel NewAttributeModel(string name, byte typeCode = 7, bool label = false, Guid gType = default) =>
            new AttributeModel { AttributeName = name, Description = "about " + name, AttributeTypeCode = typeCode, Label = label, GAttributeTypeCode = gType };

        /// <summary>
        /// Inserts with an empty type Guid and returns the new attribute's key.
        /// </summary>
        static Guid NewAttribute(string name, byte typeCode = 7, bool label = false) => AttributeDAL.Insert(NewAttributeModel(name, typeCode, label));

        /// <summary>
        /// Each value's four descriptions are the value followed by "-1" to "-4", so "Red" gets
        /// "Red-1" through "Red-4". The read and report tests compare against exactly these
        /// strings.
        /// </summary>
        static Guid NewValue(Guid gAttribute, string code, string value) =>
            AttributeDetailDAL.Insert(new AttributeDetailModel
            {
                GAttributeID = gAttribute, AttributeDetailCode = code, AttributeDetailValue = value,
                AttributeDetailDesc1 = value + "-1", AttributeDetailDesc2 = value + "-2", AttributeDetailDesc3 = value + "-3", AttributeDetailDesc4 = value + "-4"
            });

        // Item groups belong to another area: a bare row of KalaGroup, on the connection the DAL classes use.
        static Guid NewKalaGroup()
        {
            // The key is generated here so it is known before the insert and can be returned
            // without reading it back.
            Guid gGroup = Guid.NewGuid();
            // The insert supplies only GGroupID, which is all the link tables in these tests need
            // from a group.
            Scalar("INSERT INTO KalaGroup (GGroupID) VALUES (@GGroupID)", "@GGroupID", gGroup);
            return gGroup;
        }

        [Fact]
        public void AttributeTypesAreStoredReadListedUpdatedAndDeleted()
        {
            string first = Fresh("A"), second = Fresh("A");
            Guid company = Guid.NewGuid();
            // One type gets a new company Guid and the other gets Guid.Empty, so reading back
            // checks that both kinds of company value round-trip.
            Guid gFirst = AttributeTypeDAL.Insert(first, company);
            Guid gSecond = AttributeTypeDAL.Insert(second, Guid.Empty);

            AttributeTypeModel read = AttributeTypeDAL.Select(gFirst);
            Assert.Equal(first, read.AttributeTypeName);
            Assert.Equal(company, read.GCompanyID);
            Assert.Equal(Guid.Empty, AttributeTypeDAL.Select(gSecond).GCompanyID);
            List<AttributeTypeModel> all = AttributeTypeDAL.SelectAll();
            Assert.Contains(all, t => t.GAttributeTypeCode == gFirst && t.AttributeTypeName == first);
            Assert.Contains(all, t => t.GAttributeTypeCode == gSecond && t.AttributeTypeName == second);

            // Update takes the name first, then the key, then the company.
            AttributeTypeDAL.Update("renamed", gFirst, company);
            // With Guid.Empty as key, InsertUpdate inserts and returns a new Guid. With an
            // existing key it updates that row and returns the same key.
            Guid gThird = AttributeTypeDAL.InsertUpdate(Guid.Empty, "third", company);
            Assert.Equal(gSecond, AttributeTypeDAL.InsertUpdate(gSecond, "second again", company));
            AttributeTypeDAL.Delete(gFirst);

            Assert.Null(AttributeTypeDAL.Select(gFirst));
            Assert.Equal("third", AttributeTypeDAL.Select(gThird).AttributeTypeName);
            Assert.Equal("second again", AttributeTypeDAL.Select(gSecond).AttributeTypeName);
            // The InsertUpdate call also replaced the company, which was Guid.Empty when this type
            // was inserted.
            Assert.Equal(company, AttributeTypeDAL.Select(gSecond).GCompanyID);
        }

        [Fact]
        public void AttributesAreStoredReadListedByTypeAndLabelUpdatedAndDeleted()
        {
            // A type of its own keeps the by-type listing limited to the attributes this test
            // creates.
            Guid gType = AttributeTypeDAL.Insert(Fresh("A"), Guid.Empty);
            string colour = Fresh("A"), label = Fresh("A");
            Guid gColour = AttributeDAL.Insert(NewAttributeModel(colour, 7, false, gType));
            AttributeModel labelModel = NewAttributeModel(label, 3, true, gType);
            // The chained assignment sets both IsLookUp and FaniLabel to true. AttributeForName is
            // left false, as the read checks.
            labelModel.IsLookUp = labelModel.FaniLabel = true;
            Guid gLabel = AttributeDAL.Insert(labelModel);

            AttributeModel read = AttributeDAL.Select(gLabel);
            Assert.Equal(label, read.AttributeName);
            Assert.Equal("about " + label, read.Description);
            Assert.Equal((byte)3, read.AttributeTypeCode);
            Assert.True(read.IsLookUp && read.Label && read.FaniLabel && !read.AttributeForName);
            Assert.Equal(gType, read.GAttributeTypeCode);
            // The exact sequence requires the by-type listing to return the attributes in
            // insertion order: colour, then label.
            Assert.Equal(new[] { gColour, gLabel }, AttributeDAL.SelectByGAttributeTypeCode(gType).Select(a => a.GAttributeID));
            // The Top variant returns one matching key as a nullable Guid. Either attribute is
            // accepted because which row comes back isn't fixed, and the cast throws if the result
            // is null.
            Assert.Contains((Guid)AttributeDAL.SelectByGAttributeTypeCodeTop(gType), new[] { gColour, gLabel });
            Assert.Null(AttributeDAL.SelectByGAttributeTypeCodeTop(Guid.NewGuid()));
            Assert.Contains(AttributeDAL.SelectAll(), a => a.GAttributeID == gColour && a.AttributeName == colour);
            // SelectAll without an argument leaves out label attributes. Passing true includes
            // them.
            Assert.DoesNotContain(AttributeDAL.SelectAll(), a => a.GAttributeID == gLabel);
            Assert.Contains(AttributeDAL.SelectAll(true), a => a.GAttributeID == gLabel);

            read.AttributeName = "renamed";
            read.AttributeForName = true;
            AttributeDAL.Update(read);
            AttributeModel synced = NewAttributeModel(Fresh("A"), 7, false, gType);
            synced.GAttributeID = Guid.NewGuid();
            // The caller chooses the Guid. The first InsertUpdate inserts the missing row, and the
            // second updates it, which shows in the changed Description.
            AttributeDAL.InsertUpdate(new List<AttributeModel> { synced });
            synced.Description = "changed";
            AttributeDAL.InsertUpdate(new List<AttributeModel> { synced });
            AttributeDAL.Delete(gColour);

            Assert.Null(AttributeDAL.Select(gColour));
            Assert.True(AttributeDAL.Select(gLabel).AttributeForName);
            Assert.Equal("renamed", AttributeDAL.Select(gLabel).AttributeName);
            Assert.Equal("changed", AttributeDAL.Select(synced.GAttributeID).Description);
            // Deleting by type removes every remaining attribute of that type, including the label
            // and the synced one.
            AttributeDAL.DeleteByGAttributeTypeCode(gType);
            Assert.Empty(AttributeDAL.SelectByGAttributeTypeCode(gType));
        }

        [Fact]
        public void AttributeValuesGetNextCodesAndAreStoredReadListedUpdatedAndDeleted()
        {
            string name = Fresh("A");
            Guid gAttribute = NewAttribute(name), gOther = NewAttribute(Fresh("A"));
            // An attribute with no values starts at "0001".
            Assert.Equal("0001", AttributeDetailDAL.GetNextCode(gAttribute));
            Assert.Null(AttributeDetailDAL.SelectByGAttributeIDTop(gAttribute));
            Guid gRed = NewValue(gAttribute, "0001", "Red");
            Guid gBlue = NewValue(gAttribute, "0009", "Blue");
            // A value coded "0042" under the other attribute shows that codes are counted per
            // attribute.
            NewValue(gOther, "0042", "Other");

            AttributeDetailModel red = AttributeDetailDAL.Select(gRed);
            // IsDuplicate looks for the same value within one attribute. The stored Red row is not
            // its own duplicate and gives 0. A new model with "Red" under the same attribute gives
            // 1. "Red" under the other attribute gives 0.
            Assert.Equal(0, AttributeDetailDAL.IsDuplicate(red));
            Assert.Equal(1, AttributeDetailDAL.IsDuplicate(new AttributeDetailModel { GAttributeID = gAttribute, AttributeDetailValue = "Red" }));
            Assert.Equal(0, AttributeDetailDAL.IsDuplicate(new AttributeDetailModel { GAttributeID = gOther, AttributeDetailValue = "Red" }));
            Assert.Equal(("0001", "Red", gAttribute), (red.AttributeDetailCode, red.AttributeDetailValue, red.GAttributeID));
            Assert.Equal(new[] { "Red-1", "Red-2", "Red-3", "Red-4" },
                new[] { red.AttributeDetailDesc1, red.AttributeDetailDesc2, red.AttributeDetailDesc3, red.AttributeDetailDesc4 });
            // The stored codes are "0001" and "0009", so the next is "0010": the highest code plus
            // one, padded to four digits. The other attribute's "0042" is ignored.
            Assert.Equal("0010", AttributeDetailDAL.GetNextCode(gAttribute));
            // Both sides are sorted by Guid, so this checks which values are listed, not their
            // order.
            Assert.Equal(new[] { gRed, gBlue }.OrderBy(g => g), AttributeDetailDAL.SelectByGAttributeID(gAttribute).Select(d => d.GAttributeDetailID).OrderBy(g => g));
            Assert.Contains((Guid)AttributeDetailDAL.SelectByGAttributeIDTop(gAttribute), new[] { gRed, gBlue });
            // SelectAll carries the attribute's name alongside each value.
            Assert.Contains(AttributeDetailDAL.SelectAll(), d => d.GAttributeDetailID == gBlue && d.AttributeDetailValue == "Blue" && d.AttributeName == name);

            // Blue becomes code "0002" with value "Navy". The fourth argument is Guid.Empty, and
            // the four descriptions become "n1" to "n4".
            AttributeDetailDAL.Update("0002", "Navy", gBlue, Guid.Empty, gAttribute, "n1", "n2", "n3", "n4");
            Guid gGreen = Guid.NewGuid();
            // Green's key is new, so it is inserted. Red's key exists, so Red is updated to
            // "Crimson" with its code unchanged.
            AttributeDetailDAL.InsertUpdate(new List<AttributeDetailModel> {
                new AttributeDetailModel { GAttributeDetailID = gGreen, GAttributeID = gAttribute, AttributeDetailCode = "0003", AttributeDetailValue = "Green" },
                new AttributeDetailModel { GAttributeDetailID = gRed, GAttributeID = gAttribute, AttributeDetailCode = "0001", AttributeDetailValue = "Crimson" } });
            Assert.Equal(("0002", "Navy", "n4"), (AttributeDetailDAL.Select(gBlue).AttributeDetailCode, AttributeDetailDAL.Select(gBlue).AttributeDetailValue, AttributeDetailDAL.Select(gBlue).AttributeDetailDesc4));
            Assert.Equal("Crimson", AttributeDetailDAL.Select(gRed).AttributeDetailValue);
            // The codes are now "0001", "0002" and "0003", because Blue moved from "0009" to
            // "0002". The next code is therefore "0004".
            Assert.Equal("0004", AttributeDetailDAL.GetNextCode(gAttribute));

            // The second argument is a comma-separated list of quoted Guids. The attribute's
            // values outside the list are deleted, which here is only Blue.
            AttributeDetailDAL.Delete_Inverse(gAttribute, "'" + gRed + "','" + gGreen + "'");
            Assert.Null(AttributeDetailDAL.Select(gBlue));
            AttributeDetailDAL.Delete(gGreen);
            Assert.Equal(new[] { gRed }, AttributeDetailDAL.SelectByGAttributeID(gAttribute).Select(d => d.GAttributeDetailID));
            AttributeDetailDAL.DeleteByGAttributeID(gAttribute);
            Assert.Empty(AttributeDetailDAL.SelectByGAttributeID(gAttribute));
            // Deleting by attribute leaves the other attribute's single value in place.
            Assert.Single(AttributeDetailDAL.SelectByGAttributeID(gOther));
        }

        [Fact]
        public void AttributeValueReportAndPagesShowEveryStoredValueWithItsAttribute()
        {
            string name = Fresh("A"), bare = Fresh("A");
            // The attribute is created as a label. The bare attribute below gets no values at all.
            Guid gAttribute = NewAttribute(name, 7, true);
            NewAttribute(bare);
            Guid gFirst = NewValue(gAttribute, "0001", "Small"), gSecond = NewValue(gAttribute, "0002", "Large");

            // Report columns are looked up by their display headers, so renaming a header in the
            // report breaks these reads.
            DataRow[] rows = AttributeDetailDAL.SelectReport().Tables[0].Rows.Cast<DataRow>().ToArray();
            // Sorting by value code puts Small ("0001") before Large ("0002").
            DataRow[] mine = rows.Where(r => (string)r["عنوان خصوصیت"] == name).OrderBy(r => (string)r["کد مقدار خصوصیت"]).ToArray();
            Assert.Equal(new[] { "Small", "Large" }, mine.Select(r => (string)r["نام مقدار خصوصیت"]));
            // Each value row carries the attribute's description next to the value's own
            // descriptions.
            Assert.Equal(new[] { "about " + name, "Large-1", "Large-4" }, new[] { mine[1]["شرح خصوصیت"], mine[1]["شرح مقدار خصوصیت 1"], mine[1]["شرح مقدار خصوصیت 4"] });
            // An attribute with no values still appears exactly once, with a null value code.
            DataRow bareRow = Assert.Single(rows, r => (string)r["عنوان خصوصیت"] == bare);
            Assert.Equal(DBNull.Value, bareRow["کد مقدار خصوصیت"]);

            // Label attributes are listed only when asked for; the pages of 100 hold every value once.
            Assert.DoesNotContain(AttributeDetailDAL.SelectAll(), d => d.GAttributeDetailID == gFirst);
            Assert.Contains(AttributeDetailDAL.SelectAll(true), d => d.GAttributeDetailID == gFirst && d.AttributeName == name);
            var paged = new List<AttributeDetailModel>();
            // Pages are fetched from index 0 until one holds fewer than 100 rows. If the total is
            // an exact multiple of 100, one extra empty page is read.
            for (int idx = 0; ; idx++)
            {
                List<AttributeDetailModel> page = AttributeDetailDAL.SelectAllByPartition(idx);
                Assert.True(page.Count <= 100);
                paged.AddRange(page);
                if (page.Count < 100) break;
            }
            // The sum matches only if SelectAll() and SelectAll(true) split the values between
            // them without overlap, and the pages return each value.
            Assert.Equal(AttributeDetailDAL.SelectAll().Count + AttributeDetailDAL.SelectAll(true).Count, paged.Count);
            // No value may appear on two pages.
            Assert.Equal(paged.Count, paged.Select(d => d.GAttributeDetailID).Distinct().Count());
            Assert.Contains(paged, d => d.GAttributeDetailID == gSecond && d.AttributeDetailValue == "Large" && d.AttributeName == name);
        }

        [Fact]
        public void ListValuesOfAnAttributeAreStoredReadListedInRowOrderUpdatedAndDeleted()
        {
            Guid gAttribute = NewAttribute(Fresh("A")), company = Guid.NewGuid();
            Assert.Null(AttributeListValueDAL.SelectByGAttributeIDTop(gAttribute));
            // The arguments are value, title, row number, company and attribute. The row numbered
            // 2 is inserted first, so the listing below must sort by row number rather than
            // insertion order.
            Guid gSecond = AttributeListValueDAL.Insert("L", "Large", 2, company, gAttribute);
            Guid gFirst = AttributeListValueDAL.Insert("S", "Small", 1, company, gAttribute);

            AttributeListValueModel first = AttributeListValueDAL.Select(gFirst);
            Assert.Equal(("S", "Small", 1, company, gAttribute), (first.ListValue, first.ListTitle, first.ListRowNumber, first.GCompanyID, first.GAttributeID));
            Assert.Equal(new[] { gFirst, gSecond }, AttributeListValueDAL.SelectByGAttributeID(gAttribute).Select(v => v.GListID));
            Assert.Contains((Guid)AttributeListValueDAL.SelectByGAttributeIDTop(gAttribute), new[] { gFirst, gSecond });
            Assert.Contains(AttributeListValueDAL.SelectAll(), v => v.GListID == gSecond && v.ListTitle == "Large" && v.ListRowNumber == 2);

            // Row number 0 moves "XL" ahead of "S" (1) and "M" (5) in the ordered listing below.
            AttributeListValueDAL.Update("XL", "Extra large", 0, gSecond, company, gAttribute);
            Guid gThird = AttributeListValueDAL.InsertUpdate(Guid.Empty, "M", "Medium", 5, company, gAttribute);
            // As with the other InsertUpdate methods, an existing key is updated and returned
            // unchanged.
            Assert.Equal(gFirst, AttributeListValueDAL.InsertUpdate(gFirst, "S", "Petite", 1, company, gAttribute));
            Assert.Equal(new[] { ("XL", "Extra large"), ("S", "Petite"), ("M", "Medium") },
                AttributeListValueDAL.SelectByGAttributeID(gAttribute).Select(v => (v.ListValue, v.ListTitle)));

            AttributeListValueDAL.Delete(gThird);
            Assert.Null(AttributeListValueDAL.Select(gThird));
            AttributeListValueDAL.DeleteByGAttributeID(gAttribute);
            Assert.Empty(AttributeListValueDAL.SelectByGAttributeID(gAttribute));
        }

        [Fact]
        public void CategoryMembersAreStoredWithTheirAttributeAndValueAndDeletedWithTheirCategory()
        {
            string colour = Fresh("A"), size = Fresh("A");
            Guid gColour = NewAttribute(colour), gSize = NewAttribute(size);
            Guid gRed = NewValue(gColour, "0001", "Red");
            Guid gCategory = AttributeDasteDAL.Insert(new AttributeDasteModel { AttributeDasteNo = Fresh("A"), AttributeDasteTitle = "Summer" });
            Guid gOther = AttributeDasteDAL.Insert(new AttributeDasteModel { AttributeDasteNo = Fresh("A"), AttributeDasteTitle = "Winter" });

            Guid gRedMember = AttributeDasteDetailDAL.Insert(new AttributeDasteDetailModel { GAttributeDasteID = gCategory, GAttributeID = gColour, GAttributeDetailID = gRed });
            // The size member has no value Guid set, so it stays Guid.Empty.
            Guid gSizeMember = AttributeDasteDetailDAL.Insert(new AttributeDasteDetailModel { GAttributeDasteID = gCategory, GAttributeID = gSize });
            Guid gOtherMember = AttributeDasteDetailDAL.Insert(new AttributeDasteDetailModel { GAttributeDasteID = gOther, GAttributeID = gSize });

            List<AttributeDasteDetailModel> members = AttributeDasteDetailDAL.SelectByGAttributeDasteID(gCategory);
            Assert.Equal(new[] { gRedMember, gSizeMember }, members.Select(m => m.GAttributeDasteDetailID));
            // The member listing joins the value's code and text and the attribute's name onto
            // each row.
            Assert.Equal((gCategory, gColour, gRed, "0001", "Red", colour),
                (members[0].GAttributeDasteID, members[0].GAttributeID, members[0].GAttributeDetailID, members[0].AttributeDetailCode, members[0].AttributeDetailValue, members[0].AttributeName));
            // A member with no value reads back as Guid.Empty with an empty string, not null, as
            // its value text.
            Assert.Equal((Guid.Empty, "", size), (members[1].GAttributeDetailID, members[1].AttributeDetailValue, members[1].AttributeName));
            // The order checked above is matched by the numeric IDs, with the later member getting
            // the larger ID.
            Assert.True(members[1].AttributeDasteDetailID > members[0].AttributeDasteDetailID);

            AttributeDasteDetailDAL.DeleteByGAttributeDasteID(gCategory);
            Assert.Empty(AttributeDasteDetailDAL.SelectByGAttributeDasteID(gCategory));
            // Deleting one category's members leaves the other category's member untouched.
            Assert.Equal(gOtherMember, Assert.Single(AttributeDasteDetailDAL.SelectByGAttributeDasteID(gOther)).GAttributeDasteDetailID);
        }

        [Fact]
        public void AttributesOfAnItemGroupAreListedByPriorityWithTheCheckedOnesAndUpdatedAndDeleted()
        {
            // The type Guid is new and matches no stored attribute type; only the link rows carry
            // it.
            Guid gGroup = NewKalaGroup(), gOtherGroup = NewKalaGroup(), gType = Guid.NewGuid(), company = Guid.NewGuid();
            string nameA = Fresh("A"), nameB = Fresh("A");
            Guid gA = NewAttribute(nameA), gB = NewAttribute(nameB), gUnlinked = NewAttribute(Fresh("A")), gLabel = NewAttribute(Fresh("A"), 7, true);
            // The arguments are value, company, attribute, group, type and priority.
            Guid linkA = Attribute2KalaGroupDAL.Insert("va", company, gA, gGroup, gType, 2);
            Guid linkB = Attribute2KalaGroupDAL.Insert("vb", company, gB, gGroup, gType, 1);
            Guid linkLabel = Attribute2KalaGroupDAL.Insert("vl", company, gLabel, gGroup, gType, 3);
            // This link uses another group and type at priority 1. It shows that the priority
            // update and the type delete below affect only the first group's rows.
            Guid linkOther = Attribute2KalaGroupDAL.Insert("vo", company, gA, gOtherGroup, Guid.NewGuid(), 1);

            Attribute2KalaGroupModel read = Attribute2KalaGroupDAL.Select(linkA);
            Assert.Equal(("va", company, gA, gGroup, gType, 2), (read.Value, read.GCompanyID, read.GAttributeID, read.GGroupID, read.GAttributeTypeCode, read.Priority));
            Assert.Contains(Attribute2KalaGroupDAL.SelectAll(), l => l.GAttribute2KalaGroupID == linkB && l.Value == "vb" && l.Priority == 1);
            List<Attribute2KalaGroupModel> ofGroup = Attribute2KalaGroupDAL.SelectAllGGroupID(gGroup);
            // The group's links come back by ascending priority: B (1), A (2), label (3).
            Assert.Equal(new[] { linkB, linkA, linkLabel }, ofGroup.Select(l => l.GAttribute2KalaGroupID));
            // The listing also carries each attribute's name and description.
            Assert.Equal((nameB, "about " + nameB, gType), (ofGroup[0].AttributeName, ofGroup[0].Description, ofGroup[0].GAttributeTypeCode));

            // Every attribute of type 7 is offered for the group; those linked to it carry their link.
            List<Attribute2KalaGroupModel> offered = Attribute2KalaGroupDAL.SelectByGGroupID(gGroup);
            Assert.Equal(new[] { linkB, linkA, linkLabel }, offered.Where(o => o.GAttribute2KalaGroupID != Guid.Empty).Select(o => o.GAttribute2KalaGroupID));
            // An unlinked attribute is offered with Guid.Empty as its link and the requested group
            // filled in.
            Assert.Contains(offered, o => o.GAttributeID == gUnlinked && o.GAttribute2KalaGroupID == Guid.Empty && o.GGroupID == gGroup);
            // The checked list has the linked attributes in priority order but leaves out the
            // linked label attribute.
            Assert.Equal(new[] { gB, gA }, Attribute2KalaGroupDAL.SelectCheckedAttributeGGroupID(gGroup).Select(c => c.GAttributeID));

            // B has exactly one link, so its Top result can be compared exactly.
            Assert.Equal(linkB, Attribute2KalaGroupDAL.SelectByGAttributeIDTop(gB));
            Assert.Null(Attribute2KalaGroupDAL.SelectByGAttributeIDTop(gUnlinked));
            Assert.Contains((Guid)Attribute2KalaGroupDAL.SelectByGGroupIDTop(gGroup), new[] { linkA, linkB, linkLabel });
            Assert.Contains((Guid)Attribute2KalaGroupDAL.SelectByGAttributeTypeCodeTop(gType), new[] { linkA, linkB, linkLabel });

            // Only A's link in this group drops to priority 0. The other group's link to A keeps
            // priority 1.
            Attribute2KalaGroupDAL.UpdatePriority(gGroup, gA, 0);
            Attribute2KalaGroupDAL.Update("new", linkLabel, company, gLabel, gGroup, gType, -1);
            // After the update the priorities are label -1, A 0 and B 1, so the order reverses.
            Assert.Equal(new[] { linkLabel, linkA, linkB }, Attribute2KalaGroupDAL.SelectAllGGroupID(gGroup).Select(l => l.GAttribute2KalaGroupID));
            Assert.Equal("new", Attribute2KalaGroupDAL.Select(linkLabel).Value);
            Assert.Equal(1, Attribute2KalaGroupDAL.Select(linkOther).Priority);

            Attribute2KalaGroupDAL.Delete(linkB);
            Assert.Null(Attribute2KalaGroupDAL.Select(linkB));
            Attribute2KalaGroupDAL.DeleteByGAttributeID(gLabel);
            Assert.Equal(new[] { linkA }, Attribute2KalaGroupDAL.SelectAllGGroupID(gGroup).Select(l => l.GAttribute2KalaGroupID));
            // Only linkA still has this type, so the group is left with no links.
            Attribute2KalaGroupDAL.DeleteByGAttributeTypeCode(gType);
            Assert.Null(Attribute2KalaGroupDAL.SelectByGGroupIDTop(gGroup));
            Attribute2KalaGroupDAL.DeleteByGGroupID(gOtherGroup);
            Assert.Null(Attribute2KalaGroupDAL.Select(linkOther));
        }

        [Fact]
        public void AttributeValuesOfAnItemGroupAreCheckedListedUpdatedAndDeleted()
        {
            Guid gGroup = NewKalaGroup(), gOtherGroup = NewKalaGroup(), company = Guid.NewGuid();
            string colour = Fresh("A");
            Guid gColour = NewAttribute(colour), gSize = NewAttribute(Fresh("A"));
            // The codes "0001", "0002" and "0010" let the listings below be sorted by code. Green
            // is linked first even though its code is highest.
            Guid gRed = NewValue(gColour, "0001", "Red"), gBlue = NewValue(gColour, "0002", "Blue"), gGreen = NewValue(gColour, "0010", "Green");
            Guid gSmall = NewValue(gSize, "0001", "Small");
            Guid linkGreen = AttributeDetail2KalaGroupDAL.Insert(company, gGroup, gGreen, gColour);
            Guid linkRed = AttributeDetail2KalaGroupDAL.Insert(company, gGroup, gRed, gColour);
            Guid linkSmall = AttributeDetail2KalaGroupDAL.Insert(company, gGroup, gSmall, gSize);
            Guid linkRedOther = AttributeDetail2KalaGroupDAL.Insert(company, gOtherGroup, gRed, gColour);

            AttributeDetail2KalaGroupModel read = AttributeDetail2KalaGroupDAL.Select(linkRed);
            Assert.Equal((company, gGroup, gRed, gColour), (read.GCompanyID, read.GGroupID, read.GAttributeDetailID, read.GAttributeID));
            // Links are listed in insertion order, across both groups.
            Assert.Equal(new[] { linkGreen, linkRed, linkRedOther }, AttributeDetail2KalaGroupDAL.SelectByGAttributeID(gColour).Select(l => l.GAttributeDetail2KalaGroupID));
            Assert.Equal(new[] { linkRed, linkRedOther }, AttributeDetail2KalaGroupDAL.SelectByGAttributeDetailID(gRed).Select(l => l.GAttributeDetail2KalaGroupID));
            Assert.Contains(AttributeDetail2KalaGroupDAL.SelectAll(), l => l.GAttributeDetail2KalaGroupID == linkSmall && l.GAttributeDetailID == gSmall);
            // With a one-element array, Contains amounts to an equality check on the only size
            // link.
            Assert.Contains((Guid)AttributeDetail2KalaGroupDAL.SelectByGAttributeIDTop(gSize), new[] { linkSmall });
            Assert.Contains((Guid)AttributeDetail2KalaGroupDAL.SelectByGGroupIDTop(gGroup), new[] { linkGreen, linkRed, linkSmall });
            Assert.Null(AttributeDetail2KalaGroupDAL.SelectByGAttributeDetailIDTop(gBlue));

            // Every value is offered for the group, checked when it is linked to it.
            var offered = AttributeDetail2KalaGroupDAL.SelectByGGroupID(gGroup).Where(o => o.GAttributeID == gColour).OrderBy(o => o.AttributeDetailCode).ToList();
            // Blue is offered unchecked with Guid.Empty as its link. Red and Green are checked
            // with their link keys.
            Assert.Equal(new[] { ("0001", true, linkRed), ("0002", false, Guid.Empty), ("0010", true, linkGreen) },
                offered.Select(o => (o.AttributeDetailCode, o.Checked, o.GAttributeDetail2KalaGroupID)));
            Assert.All(offered, o => Assert.Equal(colour, o.AttributeName));
            // Unlike the offer list, this returns only the values linked to the group for that
            // attribute, with value text and attribute name.
            var ofColour = AttributeDetail2KalaGroupDAL.SelectByGKalaGroupIDAndGAttributeID(gGroup, gColour);
            Assert.Equal(new[] { ("0001", "Red", colour), ("0010", "Green", colour) }, ofColour.OrderBy(o => o.AttributeDetailCode).Select(o => (o.AttributeDetailCode, o.AttributeDetailValue, o.AttributeName)));
            DataTable checkedTable = AttributeDetail2KalaGroupDAL.SelectCheckedByGroupID_AttributeIDByDataSet(gGroup, gColour).Tables[0];
            // Red comes before Green here although Green was linked first.
            Assert.Equal(new object[] { "Red", "Green" }, checkedTable.Rows.Cast<DataRow>().Select(r => r["AttributeDetailValue"]));
            Assert.All(checkedTable.Rows.Cast<DataRow>(), r => Assert.Equal(true, r["checked"]));

            // The Green link is repointed to the Blue value and keeps its own key.
            AttributeDetail2KalaGroupDAL.Update(linkGreen, company, gGroup, gBlue, gColour);
            Guid linkNew = AttributeDetail2KalaGroupDAL.InsertUpdate(Guid.Empty, company, gOtherGroup, gGreen, gColour);
            // The other group's Red link now points to Blue, and linkNew adds Green to that group.
            Assert.Equal(linkRedOther, AttributeDetail2KalaGroupDAL.InsertUpdate(linkRedOther, company, gOtherGroup, gBlue, gColour));
            Assert.Equal(gBlue, AttributeDetail2KalaGroupDAL.Select(linkGreen).GAttributeDetailID);
            // Sorting on whether each value is Green puts Blue first without depending on the
            // order the DAL returns.
            Assert.Equal(new[] { gBlue, gGreen }, AttributeDetail2KalaGroupDAL.SelectByGKalaGroupIDAndGAttributeID(gOtherGroup, gColour).Select(o => o.GAttributeDetailID).OrderBy(g => g == gGreen));

            // Delete takes a list of models. Here it removes the Red link read earlier.
            AttributeDetail2KalaGroupDAL.Delete(new List<AttributeDetail2KalaGroupModel> { read });
            AttributeDetail2KalaGroupDAL.DeleteByGKalaGroupIDAndGAttributeID(gGroup, gSize);
            // Only the former Green link, now pointing to Blue, remains for colour in the group.
            Assert.Equal(new[] { linkGreen }, AttributeDetail2KalaGroupDAL.SelectByGKalaGroupIDAndGAttributeID(gGroup, gColour).Select(o => o.GAttributeDetail2KalaGroupID));
            Assert.Null(AttributeDetail2KalaGroupDAL.Select(linkSmall));
            // Deleting by value removes linkNew, the only link still pointing to Green.
            AttributeDetail2KalaGroupDAL.DeleteByGAttributeDetailID(gGreen);
            Assert.Null(AttributeDetail2KalaGroupDAL.Select(linkNew));
            AttributeDetail2KalaGroupDAL.DeleteByGGroupID(gGroup);
            Assert.Null(AttributeDetail2KalaGroupDAL.SelectByGGroupIDTop(gGroup));
            AttributeDetail2KalaGroupDAL.DeleteByGAttributeID(gColour);
            Assert.Empty(AttributeDetail2KalaGroupDAL.SelectByGAttributeID(gColour));
        }

        [Fact]
        public void ValuesLinkedToAnItemGroupAreStoredReadListedUpdatedAndDeleted()
        {
            Guid gGroup = NewKalaGroup(), gOtherGroup = NewKalaGroup(), company = Guid.NewGuid();
            Guid gAttribute = NewAttribute(Fresh("A"));
            Guid gRed = NewValue(gAttribute, "0001", "Red"), gBlue = NewValue(gAttribute, "0002", "Blue");
            // The arguments are company, group and value.
            Guid linkRed = KalaGroup2AttributeDetailDAL.Insert(company, gGroup, gRed);
            Guid linkBlue = KalaGroup2AttributeDetailDAL.Insert(company, gGroup, gBlue);
            Guid linkRedOther = KalaGroup2AttributeDetailDAL.Insert(company, gOtherGroup, gRed);

            KalaGroup2AttributeDetailModel read = KalaGroup2AttributeDetailDAL.Select(linkBlue);
            Assert.Equal((company, gGroup, gBlue), (read.GCompanyID, read.GGroupID, read.GAttributeDetailID));
            // Both listings come back in insertion order.
            Assert.Equal(new[] { linkRed, linkBlue }, KalaGroup2AttributeDetailDAL.SelectByGGroupID(gGroup).Select(l => l.GKalaGroup2AttributeDetailID));
            Assert.Equal(new[] { linkRed, linkRedOther }, KalaGroup2AttributeDetailDAL.SelectByGAttributeDetailID(gRed).Select(l => l.GKalaGroup2AttributeDetailID));
            Assert.Contains(KalaGroup2AttributeDetailDAL.SelectAll(), l => l.GKalaGroup2AttributeDetailID == linkRedOther && l.GGroupID == gOtherGroup);
            Assert.Equal(linkBlue, KalaGroup2AttributeDetailDAL.SelectByGAttributeDetailIDTop(gBlue));
            Assert.Equal(linkRedOther, KalaGroup2AttributeDetailDAL.SelectByGGroupIDTop(gOtherGroup));
            Assert.Null(KalaGroup2AttributeDetailDAL.SelectByGGroupIDTop(Guid.NewGuid()));

            // linkRedOther is repointed to Blue while staying in the other group.
            KalaGroup2AttributeDetailDAL.Update(linkRedOther, company, gOtherGroup, gBlue);
            Guid linkNew = KalaGroup2AttributeDetailDAL.InsertUpdate(Guid.Empty, company, gOtherGroup, gRed);
            // Updating through InsertUpdate with Guid.Empty as company overwrites the stored
            // company, as the check below shows.
            Assert.Equal(linkBlue, KalaGroup2AttributeDetailDAL.InsertUpdate(linkBlue, Guid.Empty, gGroup, gBlue));
            // The other group now holds the repointed Blue row first, then the new Red row.
            Assert.Equal(new[] { gBlue, gRed }, KalaGroup2AttributeDetailDAL.SelectByGGroupID(gOtherGroup).Select(l => l.GAttributeDetailID));
            Assert.Equal(Guid.Empty, KalaGroup2AttributeDetailDAL.Select(linkBlue).GCompanyID);

            KalaGroup2AttributeDetailDAL.Delete(linkNew);
            Assert.Null(KalaGroup2AttributeDetailDAL.Select(linkNew));
            // Red is still linked to the first group, so this removes linkRed, leaving only
            // linkBlue there.
            KalaGroup2AttributeDetailDAL.DeleteByGAttributeDetailID(gRed);
            Assert.Equal(new[] { linkBlue }, KalaGroup2AttributeDetailDAL.SelectByGGroupID(gGroup).Select(l => l.GKalaGroup2AttributeDetailID));
            KalaGroup2AttributeDetailDAL.DeleteByGGroupID(gOtherGroup);
            Assert.Empty(KalaGroup2AttributeDetailDAL.SelectByGGroupID(gOtherGroup));
        }

        [Fact]
        public void AttributeValuesOfAnItemAreStoredListedWithNamesUpdatedAndDeleted()
        {
            // The items and the group are bare Guids; no item or group row is created for them.
            Guid gKala = Guid.NewGuid(), gOtherKala = Guid.NewGuid(), gGroup = Guid.NewGuid(), company = Guid.NewGuid();
            string colour = Fresh("A"), size = Fresh("A"), unused = Fresh("A");
            Guid gColour = NewAttribute(colour), gSize = NewAttribute(size), gUnused = NewAttribute(unused);
            Guid gRed = NewValue(gColour, "0001", "Red"), gBlue = NewValue(gColour, "0002", "Blue"), gSmall = NewValue(gSize, "0001", "Small");
            // The arguments are company, item, group, attribute, value and the numeric
            // AttributeID. Size is inserted first with 2 and colour with 1, so the per-item
            // listing sorts colour first.
            Guid rowSize = Attribute2TblKalaDAL.Insert(company, gKala, gGroup, gSize, gSmall, 2);
            Guid rowColour = Attribute2TblKalaDAL.Insert(company, gKala, gGroup, gColour, gRed, 1);
            Guid rowOther = Attribute2TblKalaDAL.Insert(company, gOtherKala, Guid.NewGuid(), gColour, gBlue, 1);

            List<Attribute2TblKalaModel> ofKala = Attribute2TblKalaDAL.SelectByGKalaID(gKala);
            // Each item row carries the attribute name and the value's code and text.
            Assert.Equal(new[] { (rowColour, 1, colour, "0001", "Red"), (rowSize, 2, size, "0001", "Small") },
                ofKala.Select(a => (a.GAttribute2TblKalaID, a.AttributeID, a.AttributeName, a.AttributeDetailCode, a.AttributeDetailValue)));
            Assert.Equal((gKala, gGroup, gColour, gRed), (ofKala[0].GKalaID, ofKala[0].GKalaGroupID, ofKala[0].GAttributeID, ofKala[0].GAttributeDetailID));
            Assert.Contains(Attribute2TblKalaDAL.SelectAll(), a => a.GAttribute2TblKalaID == rowOther && a.GKalaID == gOtherKala && a.AttributeName == colour && a.AttributeDetailValue == "Blue");
            Assert.Equal(rowSize, Attribute2TblKalaDAL.SelectByGAttributeDetailIDTop(gSmall));
            Assert.Equal(rowSize, Attribute2TblKalaDAL.SelectByGAttributeIDTop(gSize));
            Assert.Contains((Guid)Attribute2TblKalaDAL.SelectByGKalaGroupIDTop(gGroup), new[] { rowSize, rowColour });
            Assert.Contains((Guid)Attribute2TblKalaDAL.SelectByGKalaIDTop(gKala), new[] { rowSize, rowColour });
            Assert.Null(Attribute2TblKalaDAL.SelectByGAttributeIDTop(gUnused));
            // SelectAllUsedAttrib lists attributes that have item rows.
            List<string> used = AttributeDAL.SelectAllUsedAttrib().Select(a => a.AttributeName).ToList();
            Assert.Contains(colour, used);
            // Colour is used by two items but must appear only once.
            Assert.Single(used, colour);
            Assert.DoesNotContain(unused, used);

            // Items changed since a date are sent in pages of 100, with their attribute names and values.
            MarkUpdated(gOtherKala, "9999/12/31");
            // The date string uses year/month/day with slashes. Only the other item's row is
            // expected on page 0 after it is marked.
            Assert.Contains(Attribute2TblKalaDAL.SelectAllByPartition(0, "9999/12/31"), a => a.GAttribute2TblKalaID == rowOther && a.AttributeName == colour && a.AttributeDetailValue == "Blue");
            Assert.DoesNotContain(Attribute2TblKalaDAL.SelectAllByPartition(0, "9999/12/31"), a => a.GKalaID == gKala);

            // The colour row now points to the Blue value, which the code "0002" in SelectAll
            // reflects.
            Attribute2TblKalaDAL.Update(rowColour, company, gKala, gGroup, gColour, gBlue);
            // The synced row has no company or group. It uses the unused attribute with the Blue
            // value and AttributeID 3.
            Attribute2TblKalaModel synced = new Attribute2TblKalaModel { GAttribute2TblKalaID = Guid.NewGuid(), AttributeID = 3, GKalaID = gKala, GAttributeID = gUnused, GAttributeDetailID = gBlue };
            Attribute2TblKalaDAL.InsertUpdate(new List<Attribute2TblKalaModel> { synced });
            // Values come in AttributeID order: 1 Blue, 2 Small, 3 Blue.
            Assert.Equal(new[] { "Blue", "Small", "Blue" }, Attribute2TblKalaDAL.SelectByGKalaID(gKala).Select(a => a.AttributeDetailValue));
            Assert.Contains(Attribute2TblKalaDAL.SelectAll(), a => a.GAttribute2TblKalaID == rowColour && a.AttributeDetailCode == "0002");

            // This removes only the item's row with AttributeID 3.
            Attribute2TblKalaDAL.DeleteByKalaAttribID(gKala, 3);
            Attribute2TblKalaDAL.Delete(rowSize);
            Assert.Equal(new[] { rowColour }, Attribute2TblKalaDAL.SelectByGKalaID(gKala).Select(a => a.GAttribute2TblKalaID));
            // Both the first item's remaining row and the other item's row point to Blue, so both
            // items end up with no rows.
            Attribute2TblKalaDAL.DeleteByGAttributeDetailID(gBlue);
            Assert.Null(Attribute2TblKalaDAL.SelectByGKalaIDTop(gKala));
            Assert.Null(Attribute2TblKalaDAL.SelectByGKalaIDTop(gOtherKala));
        }

        [Fact]
        public void AttributeRowsOfItemsAreDeletedByItemGroupAttributeAndItemList()
        {
            Guid gKala1 = Guid.NewGuid(), gKala2 = Guid.NewGuid(), gKala3 = Guid.NewGuid(), gKala4 = Guid.NewGuid(), gGroup = Guid.NewGuid();
            Guid gColour = NewAttribute(Fresh("A")), gSize = NewAttribute(Fresh("A"));
            Guid gRed = NewValue(gColour, "0001", "Red"), gSmall = NewValue(gSize, "0001", "Small");
            // Each of the four items gets a colour row. Only the first carries the group; the
            // others have Guid.Empty there.
            foreach (Guid gKala in new[] { gKala1, gKala2, gKala3, gKala4 })
                Attribute2TblKalaDAL.Insert(Guid.Empty, gKala, gKala == gKala1 ? gGroup : Guid.Empty, gColour, gRed, 1);
            // The fourth item also gets a size row, so deleting by attribute can be seen to spare
            // its colour row.
            Attribute2TblKalaDAL.Insert(Guid.Empty, gKala4, Guid.Empty, gSize, gSmall, 2);

            Attribute2TblKalaDAL.DeleteByGKalaGroupID(gGroup);
            Attribute2TblKalaDAL.DeleteByGKalaID(gKala2);
            // The item list uses the same quoted, comma-separated Guid format as Delete_Inverse.
            Attribute2TblKalaDAL.DeleteByKalaIds("'" + gKala3 + "'");
            Attribute2TblKalaDAL.DeleteByGAttributeID(gSize);

            Assert.Empty(Attribute2TblKalaDAL.SelectByGKalaID(gKala1));
            Assert.Empty(Attribute2TblKalaDAL.SelectByGKalaID(gKala2));
            Assert.Empty(Attribute2TblKalaDAL.SelectByGKalaID(gKala3));
            // Each delete removed only its matching rows, so the fourth item keeps its colour row.
            Assert.Equal(new[] { gColour }, Attribute2TblKalaDAL.SelectByGKalaID(gKala4).Select(a => a.GAttributeID));
        }

        [Fact]
        public void AttributesRequiredOfAnItemAreStoredReadListedUpdatedAndDeleted()
        {
            Guid gKala = Guid.NewGuid(), company = Guid.NewGuid();
            Guid gColour = NewAttribute(Fresh("A")), gSize = NewAttribute(Fresh("A"));
            Assert.Null(KalaToAttributeDAL.SelectByGKalaIDTop(gKala));
            // The arguments are the mandatory flag as a byte, company, item and attribute.
            Guid gMandatory = KalaToAttributeDAL.Insert(1, company, gKala, gColour);
            Guid gOptional = KalaToAttributeDAL.Insert(0, company, gKala, gSize);

            KalaToAttributeModel read = KalaToAttributeDAL.Select(gMandatory);
            Assert.Equal(((byte)1, company, gKala, gColour), (read.IsMandatory, read.GCompanyID, read.GKalaID, read.GAttributeID));
            Assert.Equal(new[] { (gMandatory, (byte)1), (gOptional, (byte)0) }, KalaToAttributeDAL.SelectByGKalaID(gKala).Select(k => (k.GKalaToAttributeID, k.IsMandatory)));
            Assert.Contains((Guid)KalaToAttributeDAL.SelectByGKalaIDTop(gKala), new[] { gMandatory, gOptional });
            Assert.Contains(KalaToAttributeDAL.SelectAll(), k => k.GKalaToAttributeID == gOptional && k.GAttributeID == gSize);

            // Update takes the flag first, then the key, company, item and attribute. Here it
            // marks size as mandatory.
            KalaToAttributeDAL.Update(1, gOptional, company, gKala, gSize);
            Guid gThird = KalaToAttributeDAL.InsertUpdate(Guid.Empty, 0, company, gKala, NewAttribute(Fresh("A")));
            Assert.Equal(gMandatory, KalaToAttributeDAL.InsertUpdate(gMandatory, 0, company, gKala, gColour));
            // In insertion order the flags are now colour 0, size 1 and the third attribute 0.
            Assert.Equal(new byte[] { 0, 1, 0 }, KalaToAttributeDAL.SelectByGKalaID(gKala).Select(k => k.IsMandatory));

            KalaToAttributeDAL.Delete(gThird);
            Assert.Null(KalaToAttributeDAL.Select(gThird));
            // Deleting by item removes the two remaining rows in one call.
            KalaToAttributeDAL.DeleteByGKalaID(gKala);
            Assert.Empty(KalaToAttributeDAL.SelectByGKalaID(gKala));
        }
    }
}
