/*
 * Tests the item data class on an item's trade history, discount statements, customer notes,
 * internet-sale lists and the Excel export and staged import. Items are stored through
 * KalaDAL.Insert, while groups, invoice lines and discount statements are bare SQL rows. In the
 * import test order matters: the attribute columns must be built before export and staging, the
 * staging table is emptied first, and FillDataFromKalaExcel reads what was staged.
 */
using System.Data;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    public class KalaImportTests
    {
        // An item stored by KalaDAL.Insert; returns its key and its number (KalaID), which the invoice lines refer to.
        static (Guid, int) NewKala(string kalaNo, bool saleInternet, Guid gGroup = default)
        {
            // Qualified with Db so the call reaches the shared builder and not this method of the
            // same name.
            KalaModel kala = Db.NewKala(kalaNo, kalaNo, gGroup, 0);
            kala.SaleInternet = saleInternet;
            Guid gKala = KalaDAL.Insert(kala);
            // KalaID is assigned by the database, so it is read back after the insert.
            return (gKala, (int)Scalar("SELECT KalaID FROM tblKala WHERE GKalaID = @GKalaID", "@GKalaID", gKala));
        }

        // Item groups belong to another area: a bare row of KalaGroup.
        static (Guid, string) NewKalaGroup(string name)
        {
            Guid gGroup = Guid.NewGuid();
            string code = FreshGroupCode();
            Scalar("INSERT INTO KalaGroup (GGroupID, GroupCode, GroupName) VALUES (@GGroupID, @GroupCode, @GroupName)", "@GGroupID", gGroup, "@GroupCode", code, "@GroupName", name);
            return (gGroup, code);
        }

        // A discount statement of the sales system, with its lines (item, from, to, percent, customer group, price type).
        static void NewStatementDiscount(int no, string startDate, Guid gBranch, string desc, params (Guid, decimal, decimal, decimal, object, object)[] lines)
        {
            Guid gMain = Guid.NewGuid();
            // EndDate is fixed for every statement; an empty branch key and a null description are
            // stored as DB nulls.
            Scalar("INSERT INTO StatementDiscountMain (GStatementDiscountMainID, StatementDiscountNo, GBranchId, StartDate, EndDate, StatementDiscountDesc) VALUES (@G, @No, @B, @S, '1409/12/29', @D)",
                "@G", gMain, "@No", no, "@B", gBranch == default ? DBNull.Value : gBranch, "@S", startDate, "@D", (object)desc ?? DBNull.Value);
            // Customer group and price type are passed through as objects, so DBNull.Value leaves
            // them empty.
            foreach (var (gKala, from, to, price, gCustomerGroup, priceType) in lines)
                Scalar("INSERT INTO StatementDiscount (GStatementDiscountMainID, GKalaID, FromQuantity, ToQuantity, Price, GCustomerGroupID, PriceTypeCode) VALUES (@M, @K, @F, @T, @P, @C, @PT)",
                    "@M", gMain, "@K", gKala, "@F", from, "@T", to, "@P", price, "@C", gCustomerGroup, "@PT", priceType);
        }

        [Fact]
        public void AnItemsTradeHistoryDiscountsAndCustomersAreRead()
        {
            (Guid gGroup, _) = NewKalaGroup("Sold group");
            string soldNo = Fresh("K"), boughtNo = Fresh("K");
            (Guid gSold, int sold) = NewKala(soldNo, true, gGroup);
            (Guid gBought, int bought) = NewKala(boughtNo, false);
            // One bare line per invoice table: buys and buy returns for the bought item, sales and
            // sale returns for the sold one.
            foreach (var (table, kalaId) in new[] { ("tblBuyFactorItems", bought), ("tblRetBuyFactorItems", bought), ("tblSelFactorItems", sold), ("tblRetSelFactorItems", sold) })
                Scalar($"INSERT INTO {table} (KalaID) VALUES (@KalaID)", "@KalaID", kalaId);
            // Each check is true for the item with a line in that table and false for the other.
            Assert.Equal((true, false), (KalaDAL.SelecttblBuyFactorItemsByKalaID(bought), KalaDAL.SelecttblBuyFactorItemsByKalaID(sold)));
            Assert.Equal((true, false), (KalaDAL.SelecttblRetBuyFactorItemsByKalaID(bought), KalaDAL.SelecttblRetBuyFactorItemsByKalaID(sold)));
            Assert.Equal((true, false), (KalaDAL.SelecttbltblSelFactorItemsByKalaID(sold), KalaDAL.SelecttbltblSelFactorItemsByKalaID(bought)));
            Assert.Equal((true, false), (KalaDAL.SelecttblRetSelFactorItemsByKalaID(sold), KalaDAL.SelecttblRetSelFactorItemsByKalaID(bought)));

            // The latest statement (by start date, then number) gives an item's discount.
            Guid gBranch = Guid.NewGuid(), gCustomerGroup = Guid.NewGuid();
            int priceType = Random.Shared.Next(), no = Random.Shared.Next(1000, 1_000_000);
            Scalar("INSERT INTO Branches (GBranchId, BranchName) VALUES (@G, 'North'); INSERT INTO CustomerGroup (GCustomerGroupID, GroupName) VALUES (@C, 'Wholesale'); INSERT INTO PriceType (PriceTypeCode, PriceTypeName) VALUES (@P, 'Retail')",
                "@G", gBranch, "@C", gCustomerGroup, "@P", priceType);
            // The first statement holds two lines for the sold item, one limited to a customer
            // group and price type, and one line for the bought item.
            NewStatementDiscount(no, "1403/01/01", gBranch, "spring", (gSold, 10, 100, 7, DBNull.Value, DBNull.Value), (gSold, 0, 10, 5, gCustomerGroup, priceType), (gBought, 0, 5, 3, DBNull.Value, DBNull.Value));
            // Same start date as the first, next number.
            NewStatementDiscount(no + 1, "1403/01/01", default, null, (gBought, 0, 5, 4, DBNull.Value, DBNull.Value));
            // Same number as the first, later start date.
            NewStatementDiscount(no, "1403/06/01", default, null, (gSold, 0, 50, 9, DBNull.Value, DBNull.Value));
            Dictionary<Guid, decimal> latest = KalaDAL.SelectLatestStatementDiscounts();
            // The sold item's 9 comes from the later start; the bought item's two statements share
            // a start, so the higher number's 4 beats 3.
            Assert.Equal((9m, 4m), (latest[gSold], latest[gBought]));
            // All the sold item's lines across statements, the later start first, then the earlier
            // statement's lines by from-quantity; a missing branch, customer group, price type or
            // description reads as an empty string.
            Assert.Equal(new[]
            {
                (no.ToString(), "", "", "1403/06/01", 0m, 50m, 9m, "", ""),
                (no.ToString(), "North", "Wholesale", "1403/01/01", 0m, 10m, 5m, "Retail", "spring"),
                (no.ToString(), "North", "", "1403/01/01", 10m, 100m, 7m, "", "spring")
            }, KalaDAL.SelectStatementDiscountByGKalaId(gSold).Select(d => (d.StatementDiscountNo, d.BranchName, d.CustomerGroupName, d.StartDate, d.FromQuantity, d.ToQuantity, d.DiscountPercent, d.PriceTypeName, d.StatementDiscountDesc)));
            Assert.All(KalaDAL.SelectStatementDiscountByGKalaId(gBought), d => Assert.Equal("1409/12/29", d.EndDate));

            // A customer's name is added once to the item's fourth description; items listed by internet sale.
            foreach (string customer in new[] { "Ali", "ALI", "Reza" })
                KalaDAL.AddCustomerToKalaDesk4(gSold, customer);
            List<KalaModel> online = KalaDAL.SelectAllBySaleInternet(true), offline = KalaDAL.SelectAllBySaleInternet(false);
            // The second name differs from the first only in letter case and is not added again;
            // each kept name is followed by a comma and a space, the last too.
            Assert.Equal((soldNo, "Ali, Reza, ", "Sold group", true), online.Where(k => k.GKalaID == gSold).Select(k => (k.KalaNo, k.KalaDesc4, k.GroupName, k.SaleInternet)).Single());
            Assert.Equal((boughtNo, "", false), offline.Where(k => k.GKalaID == gBought).Select(k => (k.KalaName, k.KalaDesc4, k.SaleInternet)).Single());
            // The two lists split items by the flag; each list also carries the group name from
            // the join.
            Assert.DoesNotContain(online, k => k.GKalaID == gBought);
            Assert.DoesNotContain(offline, k => k.GKalaID == gSold);
        }

        [Fact]
        public void ItemsAreExportedToAndImportedFromAnExcelSheet()
        {
            (Guid gOldGroup, string oldGroupCode) = NewKalaGroup("Old group");
            (Guid gNewGroup, string newGroupCode) = NewKalaGroup("New group");
            // The fresh suffix makes the attribute, and so its sheet column, this test's own.
            string oldNo = Fresh("K"), newNo = Fresh("K"), colour = "Colour " + Fresh("A");
            (Guid gOld, _) = NewKala(oldNo, false, gOldGroup);
            Guid gColour = AttributeDAL.Insert(new AttributeModel { AttributeName = colour, Description = "", AttributeTypeCode = 7 });
            Guid gRed = AttributeDetailDAL.Insert(new AttributeDetailModel { GAttributeID = gColour, AttributeDetailCode = "0001", AttributeDetailValue = "Red" });
            // Links the old item to the value Red, so the attribute is in use.
            Attribute2TblKalaDAL.Insert(Guid.Empty, gOld, gOldGroup, gColour, gRed, 1);

            // The attribute in use becomes a column of the sheet, in the export and in the staging table.
            KalaDAL.ExecuteAttribute();
            // Once ExecuteAttribute has built the columns, each is named after its attribute with
            // spaces turned into underscores.
            string column = colour.Replace(" ", "_");
            // The argument is a SQL list of quoted keys spliced in as given; several keys are
            // joined by commas.
            DataRow exported = KalaDAL.SelectForExcel("N'" + gOld + "'").Tables[0].Rows.Cast<DataRow>().Single();
            // Group columns come from the join; name equals number because the item was stored
            // that way.
            Assert.Equal((oldGroupCode, "Old group", oldNo, oldNo, "Red"), (exported["کد گروه"], exported["نام گروه"], exported["کد کالا"], exported["نام کالا"], exported[column]));

            // Emptied first so rows staged elsewhere enter neither the listing nor the import.
            KalaDAL.EmptyKalaExcel();
            // The attribute column name is spliced into the SQL; both rows share unit, set count,
            // general id and Blue.
            string stage = "INSERT INTO KalaExcel ([کد گروه], [کد کالا], [نام کالا], [واحد], [شرح 4], [ارتفاع], [تعداد ست], [شناسه عمومی کالا], [" + column + "]) VALUES (@Group, @No, @Name, N'عدد', @Name, @Height, 6, N'2990001', N'Blue')";
            // Matches the existing item by its code, to be renamed and moved to the new group.
            Scalar(stage, "@Group", newGroupCode, "@No", oldNo, "@Name", "renamed", "@Height", 12);
            // The group code has an extra leading zero, yet the listing resolves it to the new
            // group.
            Scalar(stage, "@Group", "0" + newGroupCode, "@No", newNo, "@Name", "new item", "@Height", 30);
            DataTable staged = KalaDAL.SelectKalaExcel().Tables[0];
            // The status column tells the matched item from the new one; OrderBy puts the new row
            // last.
            Assert.Equal(new[] { (oldNo, "به روز رسانی", newGroupCode, "New group", "Blue"), (newNo, "جدید", newGroupCode, "New group", "Blue") },
                staged.Rows.Cast<DataRow>().Select(r => ((string)r["کد کالا"], (string)r["وضعیت رکورد"], (string)r["کد گروه موجود"], (string)r["عنوان گروه موجود"], (string)r[column])).OrderBy(r => r.Item2 == "جدید"));

            // Two rows written: one update, one insert.
            Assert.Equal(2, KalaDAL.FillDataFromKalaExcel());
            Guid gNew = (Guid)Scalar("SELECT GKalaID FROM tblKala WHERE KalaNo = @KalaNo", "@KalaNo", newNo);
            DataTable items = KalaDAL.SelectForExcel("N'" + gOld + "', N'" + gNew + "'").Tables[0];
            // Both items now sit in the new group with the staged unit, description, height, set
            // count and id; the sheet's attribute value is not applied, so the old item keeps Red
            // and the new one has none.
            Assert.Equal(new[] { (gOld, oldNo, "renamed", newGroupCode, "عدد", "renamed", 12, 6, "2990001", "Red"), (gNew, newNo, "new item", newGroupCode, "عدد", "new item", 30, 6, "2990001", "") },
                items.Rows.Cast<DataRow>().OrderBy(r => r["GKALAID"].Equals(gNew)).Select(r => ((Guid)r["GKALAID"], (string)r["کد کالا"], (string)r["نام کالا"], (string)r["کد گروه"], (string)r["واحد"],
                    (string)r["شرح 4"], (int)r["ارتفاع"], (int)r["تعداد ست"], (string)r["شناسه عمومی کالا"], r[column].ToString())));

            KalaDAL.EmptyKalaExcel();
            Assert.Empty(KalaDAL.SelectKalaExcel().Tables[0].Rows);
        }
    }
}
