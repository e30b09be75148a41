using System.Data;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    public class GoodsIssueTests
    {
        // A row of another area's table, by plain SQL: key column first, then column/value pairs.
        static Guid Row(string table, string key, params object[] columnsAndValues)
        {
            Guid id = Guid.NewGuid();
            var columns = new List<string> { key };
            var args = new List<object> { "@p0", id };
            for (int i = 0; i < columnsAndValues.Length; i += 2)
            {
                columns.Add((string)columnsAndValues[i]);
                args.Add("@p" + (i / 2 + 1));
                args.Add(columnsAndValues[i + 1]);
            }
            Scalar($"INSERT INTO {table} ({string.Join(", ", columns)}) VALUES ({string.Join(", ", columns.Select((_, i) => "@p" + i))})", args.ToArray());
            return id;
        }

        static int FreshYear() => Random.Shared.Next(5000, 10000);

        static Guid Inv(string name) => Row("tblInv", "GInvID", "InvCode", Fresh("I"), "InvName", name, "GTafzilID", Guid.NewGuid());
        static Guid SubDetail(string name) => Row("tblSubDetailGroup", "GSubDetailID", "SubDetailCode", Fresh("S"), "SubDetailName", name);
        static Guid Kala(string name) => Row("tblKala", "GKalaID", "KalaNo", Fresh("K"), "KalaName", name, "Vahed1", "pcs");

        static OrderStockModel NewOrder(int year, string no, int kind, Guid gInv, Guid gCust, string date = "01/02") => new OrderStockModel
        {
            OrderStockNo = no, AtfNo = "A" + no, OrderStockDate = year + "/" + date, OrderStockTime = "10:00", OrderStockDesc = "issue " + no,
            TahvilDahande = "giver", TahvilGirande = "taker", RegDate = year + "/" + date, FinancialYear = year, CreatedDate = year + "/" + date,
            OrderKindCode = kind, GInvID = gInv, GTafzilID = gCust, FinalStatusCode = 1, OrderStockDesc1 = "d1", OrderStockDesc2 = "d2",
            OrderStockDesc3 = "d3", OrderStockDesc4 = "d4", OrderStockDesc5 = "d5", MashmolKindCode = 2, IsLegal = true
        };

        static Guid NewItem(Guid gOrder, Guid gKala, Guid gInv, decimal qty, decimal price, decimal discount = 0, Guid gAcc = default) =>
            OrderStockItemsDAL.Insert(new OrderStockItemsModel
            {
                GOrderStockID = gOrder, GKalaID = gKala, GInvId = gInv, Quantityv1 = qty, UnitPrice = price, DiscountPrice = discount,
                VATPrice = 1, RadyabiNo = "R", SefareshNo = "S", KalaDescript = "about " + qty, FromSerial = "1", ToSerial = "9", GAccID = gAcc
            });

        static void Status(byte code)
        {
            Scalar("IF NOT EXISTS (SELECT 1 FROM FinalStatus WHERE Code = @C) INSERT INTO FinalStatus (Code, Title) VALUES (@C, @T)", "@C", code, "@T", "status " + code);
        }

        [Fact]
        public void IssueDocuments()
        {
            int year = FreshYear();
            Guid gInv = Inv("main store"), gCust = SubDetail("customer"), gUser = Row("TUA_User", "GuCode", "uName", "clerk");
            Scalar("INSERT INTO InvUser (GInvID, GuCode) VALUES (@I, @U)", "@I", gInv, "@U", gUser);
            Guid gRequest = Row("SaleRequestMaster", "GSaleRequestMasterID", "SaleRequestNo", "SR1", "GCustomerID", gCust);
            Guid gPre = Row("PreFactorMaster", "GPreFactorMasterID", "PreFactorNo", "P1");
            OrderStockModel first = NewOrder(year, "000001", 1, gInv, gCust);
            first.GCreatedBy = gUser; first.GSaleRequestID = gRequest; first.GPreFactorID = gPre;
            Guid gFirst = OrderStockDAL.Insert(first);
            Guid gSecond = OrderStockDAL.Insert(NewOrder(year, "000005", 3, gInv, gCust, "02/01"));

            OrderStockModel read = OrderStockDAL.Select(gFirst);
            Assert.Equal(("000001", "A000001", year + "/01/02", "issue 000001", "taker", "d5"), (read.OrderStockNo, read.AtfNo, read.OrderStockDate, read.OrderStockDesc, read.TahvilGirande, read.OrderStockDesc5));
            Assert.Equal((1, gInv, "main store", gCust, "customer", "clerk", "SR1"), (read.OrderKindCode, read.GInvID, read.InvName, read.GTafzilID, read.SubDetailName, read.uName, read.SaleRequestNo));
            Assert.True(read.IsLegal);
            Assert.Contains(OrderStockDAL.SelectAll(), o => o.GOrderStockID == gSecond && o.OrderStockNo == "000005");
            Assert.Equal(gFirst, OrderStockDAL.SelectByGPreFactorID(gPre).GOrderStockID);
            Assert.Equal(new[] { gFirst }, OrderStockDAL.SelectAllByGSaleRequestID(gRequest).Select(o => o.GOrderStockID));
            Assert.Equal(new[] { gSecond }, OrderStockDAL.SelectAllByOrderKindCode(year, gCust, 3, year + "/01/01").Select(o => o.GOrderStockID));
            Assert.Equal(new[] { gSecond, gFirst }, OrderStockDAL.SelectAllByFinancialYear(year, gUser).Select(o => o.GOrderStockID));
            Assert.Equal(new[] { gFirst }, OrderStockDAL.SelectAllByFinancialYear(year, gUser, "1").Select(o => o.GOrderStockID));
            Assert.Contains(OrderStockDAL.SelectAllByFactorStatus(0, year, false), o => o.GOrderStockID == gFirst);
            Assert.Contains(OrderStockDAL.SelectAllForTransfer(), o => o.GOrderStockID == gSecond);
            Assert.Equal("000006", OrderStockDAL.GetNextNo(year));

            // Invoiced: the issue leaves the list without an invoice and joins the invoiced one
            Guid gFactor = Row("SaleFactorMaster", "GSaleFactorMasterID", "SaleFactorNo", "F7");
            Scalar("INSERT INTO SalefactorOrderStock (SalefactorId, OrderStockId) VALUES (@F, @O)", "@F", gFactor, "@O", gFirst);
            Assert.DoesNotContain(OrderStockDAL.SelectAllByFactorStatus(0, year, false), o => o.GOrderStockID == gFirst);
            Assert.Equal(new[] { gFirst }, OrderStockDAL.SelectAllByFactorStatus(1, year, false).Select(o => o.GOrderStockID));
            OrderStockModel invoiced = OrderStockDAL.SelectAllByFinancialYear(year, gUser, "1").Single();
            Assert.True(invoiced.HasSaleFactor && !invoiced.PSend);
            Assert.Equal("F7", invoiced.SaleFactorNo);
            DataRow print = OrderStockDAL.SelectForPrint(gFirst).Tables[0].Rows[0];
            Assert.Equal(("000001", "F7", "P1", "customer"), ((string)print["شماره"], (string)print["شماره فاکتور"], (string)print["شماره پیش فاکتور"], (string)print["نام مشتری"]));

            // Updates
            read.OrderStockDesc = "changed"; read.LastUpdatedDate = "x";
            OrderStockDAL.Update(read);
            read.GReasonBy = gUser; read.ReasonDate = "1403/01/03"; read.ReasonTime = "11:00"; read.ReasonDesc = "late";
            OrderStockDAL.UpdateReason(read);
            OrderStockDAL.Ok(gUser, "1403/01/04", gFirst);
            OrderStockModel changed = OrderStockDAL.Select(gFirst);
            Assert.Equal(("changed", "late", "clerk", (byte)2, "1403/01/04", "clerk"), (changed.OrderStockDesc, changed.ReasonDesc, changed.ReasonByName, changed.FinalStatusCode, changed.OkDate, changed.OkByName));
            Guid gSanad = Guid.NewGuid(), gHaml = Guid.NewGuid();
            OrderStockDAL.UpdateSanadID(gFirst, gSanad, 6);
            OrderStockDAL.UpdateHaml(gHaml, gFirst);
            Assert.Equal((gSanad, (byte)6, gHaml), (OrderStockDAL.Select(gFirst).GSanadID, OrderStockDAL.Select(gFirst).FinalStatusCode, OrderStockDAL.Select(gFirst).GOrderTransfersId));
            OrderStockDAL.ReOk(gFirst);
            Assert.Equal((Guid.Empty, (byte)1), (OrderStockDAL.Select(gFirst).GSanadID, OrderStockDAL.Select(gFirst).FinalStatusCode));
            OrderStockDAL.ChangeStatuseCode(4, gFirst);
            Assert.Equal((byte)4, OrderStockDAL.Select(gFirst).FinalStatusCode);
            OrderStockDAL.UpdateSentStatus(OrderStockDAL.Select(gSecond), 3);
            Assert.DoesNotContain(OrderStockDAL.SelectAllForTransfer(), o => o.GOrderStockID == gSecond);

            // Renumbering by date gives 1, 2 in date order
            OrderStockDAL.UpdateNumbers(year, "", 0, 0);
            Assert.Equal(("000001", "000002"), (OrderStockDAL.Select(gFirst).OrderStockNo, OrderStockDAL.Select(gSecond).OrderStockNo));

            // Synchronised copy: inserted, then updated
            OrderStockModel synced = NewOrder(year, "000009", 2, gInv, gCust);
            synced.GOrderStockID = Guid.NewGuid();
            OrderStockDAL.Insert_Update(synced);
            synced.OrderStockDesc = "synced again";
            OrderStockDAL.Insert_Update(synced);
            Assert.Equal(("000009", "synced again"), (OrderStockDAL.Select(synced.GOrderStockID).OrderStockNo, OrderStockDAL.Select(synced.GOrderStockID).OrderStockDesc));

            // Deletes: by key, and the issues a sale invoice made
            OrderStockDAL.Delete(gSecond, gUser);
            Assert.Null(OrderStockDAL.Select(gSecond));
            OrderStockModel made = NewOrder(year, "000010", 1, gInv, gCust);
            made.GSaleFactorMasterID = gFactor; made.CreateBySaleFactor = true;
            Guid gMade = OrderStockDAL.Insert(made);
            OrderStockDAL.DeleteBySaleFactor(gFactor, gUser);
            Assert.Null(OrderStockDAL.Select(gMade));
            Assert.False(OrderStockDAL.CheckSaleFactor(gFirst));
        }

        [Fact]
        public void IssueChecks()
        {
            int year = FreshYear();
            Guid gInv = Inv("checked store"), gCust = SubDetail("c"), gKala = Kala("bolt");
            Assert.Null(OrderStockDAL.SelectByGInvIDTop(gInv));
            Assert.False(OrderStockDAL.StockOrderNoPrice(year, 3));
            OrderStockModel unpriced = NewOrder(year, "000001", 2, gInv, gCust, "02/10");
            Guid gUnpriced = OrderStockDAL.Insert(unpriced);
            NewItem(gUnpriced, gKala, gInv, 1, 0);
            Assert.Equal(gUnpriced, OrderStockDAL.SelectByGInvIDTop(gInv));
            Assert.False(OrderStockDAL.StockOrderNoPrice(year, 1));
            Assert.True(OrderStockDAL.StockOrderNoPrice(year, 2));

            Guid gSale = OrderStockDAL.Insert(NewOrder(year, "000002", 1, gInv, gCust));
            Assert.False(OrderStockDAL.CheckSaleFactor(gSale));
            Assert.Equal(new[] { "000002" }, OrderStockDAL.OrderStockNoFactor(year, year + "/12/29").Select(e => e.ECode));
            Guid gFactor = Row("SaleFactorMaster", "GSaleFactorMasterID", "SaleFactorNo", "F1");
            Scalar("INSERT INTO SalefactorOrderStock (SalefactorId, OrderStockId) VALUES (@F, @O)", "@F", gFactor, "@O", gSale);
            Assert.True(OrderStockDAL.CheckSaleFactor(gSale));
            Assert.Empty(OrderStockDAL.OrderStockNoFactor(year, year + "/12/29"));

            Assert.False(OrderStockDAL.HaveInvTransfer(year, 1));
            Row("tblTransfer", "GTransferID", "TransferDate", year + "/01/15", "FinancialYear", year, "FinalStatusCode", 1);
            Assert.True(OrderStockDAL.HaveInvTransfer(year, 1));

            // Non-sale issues need an account on every item; a purchase return (kind 2) needs its voucher
            Guid gUse = OrderStockDAL.Insert(NewOrder(year, "000003", 3, gInv, gCust));
            NewItem(gUse, gKala, gInv, 1, 10);
            Assert.Equal(new[] { "000001", "000003" }, OrderStockDAL.OrderStockNoAmel(year, year + "/12/29").Select(e => e.ECode).OrderBy(c => c));
            Guid gSanad = Row("tblSanad", "GSanadID", "SanadNo", 1);
            OrderStockDAL.UpdateSanadID(gUnpriced, gSanad, 6);
            Assert.Equal(new[] { "000003" }, OrderStockDAL.OrderStockNoAmel(year, year + "/12/29").Select(e => e.ECode));

            Assert.Empty(OrderStockDAL.OrderStockSadereNoSanad(year, year + "/12/29"));
            OrderStockDAL.Insert(NewOrder(year, "000004", 10, gInv, gCust));
            Assert.Equal(new[] { "000004" }, OrderStockDAL.OrderStockSadereNoSanad(year, year + "/12/29").Select(e => e.ECode));

            Assert.False(OrderStockDAL.CheckCRMFactorService(gSale));
            Row("CRMFactorService", "GCRMFactorServiceID", "GOrderStockID", gSale);
            Assert.True(OrderStockDAL.CheckCRMFactorService(gSale));
        }
    }
}
