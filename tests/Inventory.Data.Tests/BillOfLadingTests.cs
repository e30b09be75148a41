using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    public class BillOfLadingTests
    {
        [Fact]
        public void OtherCostsOfABillAreStoredReadListedUpdatedAndDeleted()
        {
            Guid bill = Guid.NewGuid(), type = Guid.NewGuid(), moin = Guid.NewGuid(), tafzil = Guid.NewGuid(), t5 = Guid.NewGuid(), t6 = Guid.NewGuid(), company = Guid.NewGuid();
            string freight = Fresh("freight "), insurance = Fresh("insurance ");
            Guid g1 = BillStockOtherCostDAL.Insert(freight, 250.75m, 1, company, type, bill, moin, tafzil, t5, t6);
            Guid g2 = BillStockOtherCostDAL.Insert(insurance, 40m, 2, Guid.Empty, Guid.Empty, bill, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty);

            BillStockOtherCostModel read = BillStockOtherCostDAL.Select(g1);
            Assert.Equal((freight, 250.75m, (byte)1, company, type, bill, moin, tafzil, t5, t6),
                (read.Description, read.Price, read.BillStockOtherCostTypeCode, read.GCompanyID, read.GBillStockOtherCostTypeCode, read.GBillStockId, read.GMoinId, read.GTafzilId, read.GTafzil5Id, read.GTafzil6Id));
            Assert.Equal((Guid.Empty, Guid.Empty), (BillStockOtherCostDAL.Select(g2).GMoinId, BillStockOtherCostDAL.Select(g2).GCompanyID));
            Assert.Equal(new[] { (g1, freight), (g2, insurance) },
                BillStockOtherCostDAL.SelectAll().Where(c => c.GBillStockId == bill).Select(c => (c.GBillStockOtherCostId, c.Description)));

            BillStockOtherCostDAL.Update("customs", 99m, 3, g2, company, type, bill, moin, Guid.Empty, Guid.Empty, t6);
            BillStockOtherCostDAL.Delete(g1);
            read = BillStockOtherCostDAL.Select(g2);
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
            Assert.Equal(all.FindIndex(t => t.GBillStockTypeCode == g1) + 1, all.FindIndex(t => t.GBillStockTypeCode == g2 && t.BillStockTypeName == rail));

            BillStockTypeDAL.Update("sea", g2);
            BillStockTypeDAL.Delete(g1);
            Assert.Equal("sea", BillStockTypeDAL.Select(g2).BillStockTypeName);
            Assert.Null(BillStockTypeDAL.Select(g1));
            Assert.DoesNotContain(BillStockTypeDAL.SelectAll(), t => t.GBillStockTypeCode == g1);
        }
    }
}
