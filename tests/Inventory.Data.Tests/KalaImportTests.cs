using System.Data;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    public class KalaImportTests
    {
        // An item as a bare row of tblKala; returns its key and its number (KalaID), which the invoice lines refer to.
        static (Guid, int) NewKala(string kalaNo, bool saleInternet, Guid gGroup = default)
        {
            Guid gKala = Guid.NewGuid();
            int kalaId = (int)Scalar("INSERT INTO tblKala (GKalaID, KalaNo, KalaName, KalaDesc4, SaleInternet, GGroupID) VALUES (@GKalaID, @KalaNo, @KalaNo, '', @SaleInternet, @GGroupID); SELECT KalaID FROM tblKala WHERE GKalaID = @GKalaID",
                "@GKalaID", gKala, "@KalaNo", kalaNo, "@SaleInternet", saleInternet, "@GGroupID", gGroup == default ? DBNull.Value : gGroup);
            return (gKala, kalaId);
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
            Scalar("INSERT INTO StatementDiscountMain (GStatementDiscountMainID, StatementDiscountNo, GBranchId, StartDate, EndDate, StatementDiscountDesc) VALUES (@G, @No, @B, @S, '1409/12/29', @D)",
                "@G", gMain, "@No", no, "@B", gBranch == default ? DBNull.Value : gBranch, "@S", startDate, "@D", (object)desc ?? DBNull.Value);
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
            foreach (var (table, kalaId) in new[] { ("tblBuyFactorItems", bought), ("tblRetBuyFactorItems", bought), ("tblSelFactorItems", sold), ("tblRetSelFactorItems", sold) })
                Scalar($"INSERT INTO {table} (KalaID) VALUES (@KalaID)", "@KalaID", kalaId);
            Assert.Equal((true, false), (KalaDAL.SelecttblBuyFactorItemsByKalaID(bought), KalaDAL.SelecttblBuyFactorItemsByKalaID(sold)));
            Assert.Equal((true, false), (KalaDAL.SelecttblRetBuyFactorItemsByKalaID(bought), KalaDAL.SelecttblRetBuyFactorItemsByKalaID(sold)));
            Assert.Equal((true, false), (KalaDAL.SelecttbltblSelFactorItemsByKalaID(sold), KalaDAL.SelecttbltblSelFactorItemsByKalaID(bought)));
            Assert.Equal((true, false), (KalaDAL.SelecttblRetSelFactorItemsByKalaID(sold), KalaDAL.SelecttblRetSelFactorItemsByKalaID(bought)));

            // The latest statement (by start date, then number) gives an item's discount.
            Guid gBranch = Guid.NewGuid(), gCustomerGroup = Guid.NewGuid();
            int priceType = Random.Shared.Next(), no = Random.Shared.Next(1000, 1_000_000);
            Scalar("INSERT INTO Branches (GBranchId, BranchName) VALUES (@G, 'North'); INSERT INTO CustomerGroup (GCustomerGroupID, GroupName) VALUES (@C, 'Wholesale'); INSERT INTO PriceType (PriceTypeCode, PriceTypeName) VALUES (@P, 'Retail')",
                "@G", gBranch, "@C", gCustomerGroup, "@P", priceType);
            NewStatementDiscount(no, "1403/01/01", gBranch, "spring", (gSold, 10, 100, 7, DBNull.Value, DBNull.Value), (gSold, 0, 10, 5, gCustomerGroup, priceType), (gBought, 0, 5, 3, DBNull.Value, DBNull.Value));
            NewStatementDiscount(no + 1, "1403/01/01", default, null, (gBought, 0, 5, 4, DBNull.Value, DBNull.Value));
            NewStatementDiscount(no, "1403/06/01", default, null, (gSold, 0, 50, 9, DBNull.Value, DBNull.Value));
            Dictionary<Guid, decimal> latest = KalaDAL.SelectLatestStatementDiscounts();
            Assert.Equal((9m, 4m), (latest[gSold], latest[gBought]));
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
            Assert.Equal((soldNo, "Ali, Reza, ", "Sold group", true), online.Where(k => k.GKalaID == gSold).Select(k => (k.KalaNo, k.KalaDesc4, k.GroupName, k.SaleInternet)).Single());
            Assert.Equal((boughtNo, "", false), offline.Where(k => k.GKalaID == gBought).Select(k => (k.KalaName, k.KalaDesc4, k.SaleInternet)).Single());
            Assert.DoesNotContain(online, k => k.GKalaID == gBought);
            Assert.DoesNotContain(offline, k => k.GKalaID == gSold);
        }
    }
}
