/*
 * Integration tests that write rows straight into the database with Scalar, which takes the SQL
 * followed by parameter name and value pairs. They call the data-access classes for defect
 * reports, warehouse item types, final statuses, consumption units, services, VAT rates,
 * organization units and the cost project report, then compare what they read back. Each test
 * makes its own keys and strings with Guid.NewGuid, Fresh and random numbers, and asserts only on
 * rows it created. The tests therefore rely on those values matching nothing already stored. Two
 * tests pass an open connection and transaction into DAL overloads, one to check that rolled-back
 * writes leave nothing behind and one to read inside a transaction.
 */
using System.Data.SqlClient;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    /// <summary>
    /// No fields or constructor are shared between the tests; each one builds the rows it needs, so
    /// none depends on another having run first.
    /// </summary>
    public class ReferenceList2Tests
    {
        // A customer, a shipment type, an item and a standard defect with its group, as their own areas store them.
        sealed class DefectsSetup
        {
            /// <summary>
            /// Keys are made here rather than by the database so the constructor can insert the
            /// rows and the tests can compare the joined values read back.
            /// </summary>
            public Guid Customer = Guid.NewGuid(), Kala = Guid.NewGuid(), Defect = Guid.NewGuid();
            /// <summary>
            /// The mobile is "09" followed by nine random digits, eleven characters in all; the
            /// search test drops the first two with Substring(2) to check a partial match.
            /// </summary>
            public string CustName = Fresh("Cust"), Mobile = "09" + new Random().Next(100000000, 999999999);
            public string KalaNo = Fresh("K"), GroupCode = Fresh("G");
            /// <summary>
            /// ShipmentTypeId is given explicitly in the insert, so a random value from 1000 up to
            /// int.MaxValue keeps separate setups from reusing one id.
            /// </summary>
            public int ShipmentTypeId = new Random().Next(1000, int.MaxValue);

            /// <summary>
            /// Writes the referenced rows with plain SQL, so the defect DAL is only exercised
            /// through the joins it reads them back with.
            /// </summary>
            public DefectsSetup()
            {
                // The group key is kept local: only the defect row points at it, and its code and
                // name come back through the detail join.
                Guid group = Guid.NewGuid();
                // CustNo is CustName with "No" appended and the title is fixed to "Mr"; the read
                // test expects exactly these joined values.
                Scalar("INSERT INTO tblCustomer (GCustomerID, CustNo, CustTitle, CustName, Mobile) VALUES (@G, @No, N'Mr', @Name, @Mobile)",
                    "@G", Customer, "@No", CustName + "No", "@Name", CustName, "@Mobile", Mobile);
                Scalar("INSERT INTO ShipmentType (ShipmentTypeId, ShipmentTitle) VALUES (@Id, N'Post')", "@Id", ShipmentTypeId);
                Scalar("INSERT INTO tblKala (GKalaID, KalaNo, KalaName) VALUES (@G, @No, N'Pump')", "@G", Kala, "@No", KalaNo);
                Scalar("INSERT INTO DefaultKalaDefectsGroup (GDefaultKalaDefectsGroupID, DefaultKalaDefectsGroupCode, DefaultKalaDefectsGroupName) VALUES (@G, @Code, N'Body')",
                    "@G", group, "@Code", GroupCode);
                // Every detail built by Report points at this single defect, which in turn carries
                // the group inserted above.
                Scalar("INSERT INTO DefaultKalaDefects (GDefaultKalaDefectsID, GDefaultKalaDefectsGroupID, DefaultKalaDefectsTitle) VALUES (@G, @Group, N'Cracked')",
                    "@G", Defect, "@Group", group);
            }

            /// <summary>
            /// Builds an unsaved report for the setup's customer and shipment type, with one detail
            /// per description, all on the same item and defect. The fixed date lets the read test
            /// compare it exactly. The description, file path and shipment code embed factorNo, so
            /// two reports differ in every text field; for example "F1" gives "returned F1",
            /// "c:/scan/F1.pdf" and "SHF1".
            /// </summary>
            public KalaDefectsMasterModel Report(string factorNo, params string[] detailDescriptions)
            {
                return new KalaDefectsMasterModel
                {
                    GCustomerID = Customer, Date = new DateTime(2024, 3, 5, 10, 30, 0), FactorNo = factorNo, Description = "returned " + factorNo,
                    FilePath = "c:/scan/" + factorNo + ".pdf", ShipmentCode = "SH" + factorNo, ShipmentTypeId = ShipmentTypeId, ShipmentDate = "1402/12/15", Status = 1,
                    kalaDefectsDetailModels = detailDescriptions.Select(d => new KalaDefectsDetailModel { GKalaID = Kala, GDefaultKalaDefectsID = Defect, DetailDescription = d }).ToList()
                };
            }
        }

        [Fact]
        public void DefectReportsAreStoredWithTheirItemsAndFoundByCustomerNameMobileAndInvoice()
        {
            DefectsSetup s = new DefectsSetup();
            string factor1 = Fresh("F"), factor2 = Fresh("F");
            // Insert returns the new master key; the first report carries two details and the
            // second one, so detail lookups by master key can be told apart.
            Guid g1 = KalaDefectsMasterDAL.Insert(s.Report(factor1, "left side", "right side"));
            Guid g2 = KalaDefectsMasterDAL.Insert(s.Report(factor2, "top"));

            KalaDefectsMasterModel read = KalaDefectsMasterDAL.Select(g1);
            // The date must come back unchanged, including its time of day.
            Assert.Equal(new DateTime(2024, 3, 5, 10, 30, 0), read.Date);
            Assert.Equal(("returned " + factor1, "c:/scan/" + factor1 + ".pdf", factor1), (read.Description, read.FilePath, read.FactorNo));
            // Customer number, title and name are not in the inserted model; they come from the
            // customer row joined on GCustomerID.
            Assert.Equal((s.CustName + "No", "Mr", s.CustName, s.Customer), (read.CustNo, read.CustTitle, read.CustName, read.GCustomerID));
            // ShipmentTitle likewise comes from the ShipmentType row, while code, date and type id
            // are stored on the report itself.
            Assert.Equal(("SH" + factor1, "1402/12/15", "Post", s.ShipmentTypeId), (read.ShipmentCode, read.ShipmentDate, read.ShipmentTitle, read.ShipmentTypeId));

            List<KalaDefectsDetailModel> details = KalaDefectsMasterDAL.SelectDetailByMasterID(g1);
            // Detail order is not asserted, so the descriptions are sorted before comparing.
            Assert.Equal(new[] { "left side", "right side" }, details.Select(d => d.DetailDescription).OrderBy(d => d));
            // Each detail carries its master key plus item number and name, defect title, and
            // defect group code and name, all joined from the setup rows.
            Assert.All(details, d => Assert.Equal((g1, s.Kala, s.KalaNo, "Pump", s.Defect, "Cracked", s.GroupCode, "Body"),
                (d.GKalaDefectsMasterID, d.GKalaID, d.KalaNo, d.KalaName, d.GDefaultKalaDefectsID, d.DefaultKalaDefectsTitle, d.DefaultKalaDefectsGroupCode, d.DefaultKalaDefectsGroupName)));
            Assert.Equal("top", Assert.Single(KalaDefectsMasterDAL.SelectDetailByMasterID(g2)).DetailDescription);

            // The setup's customer is new, so exactly these two reports belong to it; both lists
            // are sorted because the DAL's order is not part of the check.
            Assert.Equal(new[] { g1, g2 }.OrderBy(g => g), KalaDefectsMasterDAL.SelectByGCustomerID(s.Customer).Select(m => m.GKalaDefectsMasterID).OrderBy(g => g));
            // SelectAll is given the mobile without its leading "09" and the name without its
            // first four characters, and still finds both reports; a null invoice number leaves
            // that filter out.
            Assert.Equal(new[] { factor1, factor2 }.OrderBy(f => f), KalaDefectsMasterDAL.SelectAll(s.Mobile.Substring(2), s.CustName.Substring(4), null).Select(m => m.FactorNo).OrderBy(f => f));
            // With only the invoice number given, the search narrows to the second report.
            Assert.Equal(g2, Assert.Single(KalaDefectsMasterDAL.SelectAll(null, null, factor2)).GKalaDefectsMasterID);
            // A name that matches nothing gives no rows even though mobile and invoice match, so
            // all the given filters must hold together.
            Assert.Empty(KalaDefectsMasterDAL.SelectAll(s.Mobile, Fresh("nobody"), factor1));
        }

        [Fact]
        public void ADefectReportInsertedInACallersRolledBackTransactionLeavesNoItemRows()
        {
            DefectsSetup s = new DefectsSetup();
            Guid g;
            // The caller owns the connection and transaction; the Insert overload is expected to
            // run both the master and the detail writes inside them.
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                SqlTransaction transaction = connection.BeginTransaction();
                g = KalaDefectsMasterDAL.Insert(s.Report(Fresh("F"), "dent"), connection, transaction);
                // Rolled back while the connection is still open, before the using block disposes
                // it.
                transaction.Rollback();
            }

            // Select returns null for a missing key, and the detail query returns an empty list
            // rather than null.
            Assert.Null(KalaDefectsMasterDAL.Select(g));
            Assert.Empty(KalaDefectsMasterDAL.SelectDetailByMasterID(g));
        }

        [Fact]
        public void ItemInWarehouseTypesAreListedWithTheirIdsAndNames()
        {
            Guid g1 = Guid.NewGuid(), g2 = Guid.NewGuid();
            string name1 = Fresh("Consigned"), name2 = Fresh("Own");
            // InvKalaTypeID is not supplied in these inserts, so the numeric id comes from the
            // database.
            Scalar("INSERT INTO InvKalaType (GInvKalaTypeID, InvKalaTypeName) VALUES (@G, @Name)", "@G", g1, "@Name", name1);
            Scalar("INSERT INTO InvKalaType (GInvKalaTypeID, InvKalaTypeName) VALUES (@G, @Name)", "@G", g2, "@Name", name2);

            List<InvKalaTypeModel> all = InvKalaTypeDAL.SelectAll();
            // Assert.Single both finds each inserted type and checks that its key occurs only once
            // in the list.
            InvKalaTypeModel first = Assert.Single(all, t => t.GInvKalaTypeID == g1), second = Assert.Single(all, t => t.GInvKalaTypeID == g2);
            Assert.Equal((name1, name2), (first.InvKalaTypeName, second.InvKalaTypeName));
            // The database-assigned ids are positive and follow insertion order, so the second
            // row's id is larger.
            Assert.True(first.InvKalaTypeID > 0 && second.InvKalaTypeID > first.InvKalaTypeID);
        }

        [Fact]
        public void FinalStatusesAreReadByCodeAndListed()
        {
            // Codes are bytes, so the test first reads which codes are taken, to avoid clashing
            // with existing statuses.
            List<byte> used = FinalStatusDAL.SelectAll().Select(f => f.Code).ToList();
            // Shuffles the free codes from 1 to 255 by ordering on new Guids and takes three: two
            // are inserted and the third stays unused to test a missing code. If fewer than three
            // codes are free, the array is shorter and the indexing below throws.
            byte[] codes = Enumerable.Range(1, 255).Select(c => (byte)c).Except(used).OrderBy(c => Guid.NewGuid()).Take(3).ToArray();
            string title1 = Fresh("Closed"), title2 = Fresh("Open");
            Scalar("INSERT INTO FinalStatus (Code, Title) VALUES (@Code, @Title)", "@Code", codes[0], "@Title", title1);
            Scalar("INSERT INTO FinalStatus (Code, Title) VALUES (@Code, @Title)", "@Code", codes[1], "@Title", title2);

            Assert.Equal((codes[0], title1), (FinalStatusDAL.Select(codes[0]).Code, FinalStatusDAL.Select(codes[0]).Title));
            Assert.Equal(title2, FinalStatusDAL.Select(codes[1]).Title);
            // A code with no row gives null rather than an empty model.
            Assert.Null(FinalStatusDAL.Select(codes[2]));
            List<FinalStatusModel> all = FinalStatusDAL.SelectAll();
            Assert.Equal(title1, Assert.Single(all, f => f.Code == codes[0]).Title);
            Assert.Equal(title2, Assert.Single(all, f => f.Code == codes[1]).Title);
        }

        [Fact]
        public void ConsumptionUnitsAreStoredWithTheirAccountAndDetailsReadListedUpdatedAndDeleted()
        {
            // One account and three sub-detail rows are linked to the first unit; sd, sd5 and sd6
            // fill the unit's three sub-detail slots.
            Guid acc = Guid.NewGuid(), sd = Guid.NewGuid(), sd5 = Guid.NewGuid(), sd6 = Guid.NewGuid();
            string accCode = Fresh("A");
            Scalar("INSERT INTO tblCoding (GAccID, AccCode, AccName, AccKind) VALUES (@G, @Code, N'Overhead', 70)", "@G", acc, "@Code", accCode);
            // Code and name are "S" and "N" plus the first eight hex digits of each key, so the
            // expected joined values can be rebuilt from the key alone; a key starting 1a2b3c4d
            // gives "S1a2b3c4d".
            foreach (Guid g in new[] { sd, sd5, sd6 })
                Scalar("INSERT INTO tblSubDetailGroup (GSubDetailID, SubDetailCode, SubDetailName) VALUES (@G, @Code, @Name)", "@G", g, "@Code", "S" + g.ToString("N").Substring(0, 8), "@Name", "N" + g.ToString("N").Substring(0, 8));

            MasrafUnitModel first = new MasrafUnitModel { MasrafUnitCode = Fresh("M"), MasrafUnitName = "Paint shop", GAccId = acc, GSubDetailId = sd, GSubDetailId5 = sd5, GSubDetailId6 = sd6 };
            // The second unit has no account and no sub-details, to check how empty links read
            // back.
            MasrafUnitModel second = new MasrafUnitModel { MasrafUnitCode = Fresh("M"), MasrafUnitName = "Assembly" };
            Guid g1 = MasrafUnitDAL.Insert(first), g2 = MasrafUnitDAL.Insert(second);

            MasrafUnitModel read = MasrafUnitDAL.Select(g1);
            // Account code and name are joined from tblCoding by GAccId.
            Assert.Equal((g1, first.MasrafUnitCode, "Paint shop", acc, accCode, "Overhead"), (read.MasrafUnitId, read.MasrafUnitCode, read.MasrafUnitName, read.GAccId, read.AccCode, read.AccName));
            // Each sub-detail slot joins its own code and name.
            Assert.Equal((sd, "S" + sd.ToString("N").Substring(0, 8), "N" + sd.ToString("N").Substring(0, 8)), (read.GSubDetailId, read.SubDetailCode, read.SubDetailName));
            Assert.Equal((sd5, "S" + sd5.ToString("N").Substring(0, 8), sd6, "N" + sd6.ToString("N").Substring(0, 8)), (read.GSubDetailId5, read.SubDetailCode5, read.GSubDetailId6, read.SubDetailName6));
            MasrafUnitModel readSecond = Assert.Single(MasrafUnitDAL.SelectAll(), m => m.MasrafUnitId == g2);
            // An unlinked unit reads Guid.Empty for the account and an empty string for its code,
            // not null.
            Assert.Equal((second.MasrafUnitCode, "Assembly", Guid.Empty, ""), (readSecond.MasrafUnitCode, readSecond.MasrafUnitName, readSecond.GAccId, readSecond.AccCode));
            // SelectAll joins the same columns as Select, checked here on the sixth sub-detail
            // code.
            Assert.Contains(MasrafUnitDAL.SelectAll(), m => m.MasrafUnitId == g1 && m.SubDetailCode6 == "S" + sd6.ToString("N").Substring(0, 8));

            readSecond.MasrafUnitName = "Final assembly";
            readSecond.GAccId = acc;
            // Update stores the account link added to the second unit, which the next read shows
            // as the joined code.
            MasrafUnitDAL.Update(readSecond);
            MasrafUnitDAL.Delete(g1);

            Assert.Equal(("Final assembly", accCode), (MasrafUnitDAL.Select(g2).MasrafUnitName, MasrafUnitDAL.Select(g2).AccCode));
            // After Delete, Select returns null.
            Assert.Null(MasrafUnitDAL.Select(g1));
            Assert.DoesNotContain(MasrafUnitDAL.SelectAll(), m => m.MasrafUnitId == g1);
        }

        [Fact]
        public void ServicesAreStoredReadListedUpdatedAndDeleted()
        {
            Guid company = Guid.NewGuid(), subDetail = Guid.NewGuid();
            string code1 = Fresh("S"), code2 = Fresh("S");
            // Insert takes company, sub-detail, code, name, unit, price and description as
            // separate arguments and returns the new key.
            Guid g1 = ServiceInfoDAL.Insert(company, subDetail, code1, "Installation", "hour", 125.50m, "on site");
            // Guid.Empty is passed for company and sub-detail; the list read below gives
            // Guid.Empty back for the company.
            Guid g2 = ServiceInfoDAL.Insert(Guid.Empty, Guid.Empty, code2, "Transport", "trip", 40m, "");

            ServiceInfoModel read = ServiceInfoDAL.Select(g1);
            Assert.Equal((g1, company, subDetail, code1, "Installation"), (read.GServiceID, read.GCompanyID, read.GSubDetailID, read.ServiceCode, read.ServiceName));
            // vahed1 holds the unit text given to Insert; the price keeps its two decimal places.
            Assert.Equal(("hour", 125.50m, "on site"), (read.vahed1, read.Price, read.ServiceDesc));
            ServiceInfoModel readSecond = Assert.Single(ServiceInfoDAL.SelectAll(), s => s.GServiceID == g2);
            Assert.Equal((code2, "trip", 40m, Guid.Empty, ""), (readSecond.ServiceCode, readSecond.vahed1, readSecond.Price, readSecond.GCompanyID, readSecond.ServiceDesc));
            Assert.Contains(ServiceInfoDAL.SelectAll(), s => s.GServiceID == g1 && s.ServiceCode == code1);

            // Update takes the key first, then the same arguments as Insert, and rewrites them,
            // here setting a company that was empty.
            ServiceInfoDAL.Update(g2, company, Guid.Empty, code2, "Delivery", "trip", 55.25m, "by truck");
            ServiceInfoDAL.Delete(g1);

            ServiceInfoModel updated = ServiceInfoDAL.Select(g2);
            Assert.Equal(("Delivery", 55.25m, "by truck", company), (updated.ServiceName, updated.Price, updated.ServiceDesc, updated.GCompanyID));
            Assert.Null(ServiceInfoDAL.Select(g1));
            Assert.DoesNotContain(ServiceInfoDAL.SelectAll(), s => s.GServiceID == g1);
        }

        [Fact]
        public void VatRatesAreStoredAndTheRateOfADateIsFound()
        {
            // A random year from 2000 to 8999 and the year after keep these ranges apart from
            // stored rates; dates are kept as "yyyy/MM/dd" text.
            string year1 = new Random().Next(2000, 9000).ToString(), year2 = (int.Parse(year1) + 1).ToString();
            TaxVatModel first = new TaxVatModel { FromDate = year1 + "/01/01", ToDate = year1 + "/12/29", TaxPercent = 3m, VatPercent = 6m };
            // The second range ends on "/06/31"; the dates are stored and compared as the given
            // text, and this end date is used below to check the range's upper bound.
            TaxVatModel second = new TaxVatModel { FromDate = year2 + "/01/01", ToDate = year2 + "/06/31", TaxPercent = 3.5m, VatPercent = 5.5m };
            Guid g1 = TaxVatDAL.Insert(first), g2 = TaxVatDAL.Insert(second);

            TaxVatModel read = TaxVatDAL.Select(g1);
            Assert.Equal((g1, year1 + "/01/01", year1 + "/12/29", 3m, 6m), (read.GInvTaxVatId, read.FromDate, read.ToDate, read.TaxPercent, read.VatPercent));
            TaxVatModel listed = Assert.Single(TaxVatDAL.SelectAll(), t => t.GInvTaxVatId == g2);
            Assert.Equal((year2 + "/06/31", 3.5m, 5.5m), (listed.ToDate, listed.TaxPercent, listed.VatPercent));
            // InvTaxVatId is a numeric id that grows with insertion order.
            Assert.True(listed.InvTaxVatId > read.InvTaxVatId);
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                SqlTransaction transaction = connection.BeginTransaction();
                // These Select and SelectAll overloads run on the caller's connection and
                // transaction; nothing is written, so the commit changes nothing.
                Assert.Equal(g1, TaxVatDAL.Select(g1, connection, transaction).GInvTaxVatId);
                Assert.Contains(TaxVatDAL.SelectAll(connection, transaction), t => t.GInvTaxVatId == g2);
                transaction.Commit();
            }

            // SelectByDate finds the rate whose range contains the date; with year1 2345,
            // "2345/07/15" lies between "2345/01/01" and "2345/12/29", giving the first rate.
            Assert.Equal(g1, TaxVatDAL.SelectByDate(year1 + "/07/15").GInvTaxVatId);
            // The end date itself still matches, so the range includes its end.
            Assert.Equal(g2, TaxVatDAL.SelectByDate(year2 + "/06/31").GInvTaxVatId);
            // A date past the second range, with no rate covering it, gives null.
            Assert.Null(TaxVatDAL.SelectByDate(year2 + "/07/01"));

            // Shortening the first range to end on 06/31 leaves 07/15 uncovered, so the lookup of
            // 07/15 below finds nothing once the update is stored.
            read.ToDate = year1 + "/06/31";
            read.VatPercent = 7m;
            TaxVatDAL.Update(read);
            TaxVatDAL.Delete(g2);

            Assert.Null(TaxVatDAL.SelectByDate(year1 + "/07/15"));
            Assert.Equal(7m, TaxVatDAL.SelectByDate(year1 + "/02/01").VatPercent);
            // Unlike the other Select methods here, this one returns a model with an empty key for
            // a deleted row instead of null.
            Assert.Equal(Guid.Empty, TaxVatDAL.Select(g2).GInvTaxVatId);
            Assert.DoesNotContain(TaxVatDAL.SelectAll(), t => t.GInvTaxVatId == g2);
        }

        [Fact]
        public void OrganizationUnitsAreStoredReadListedUpdatedAndDeleted()
        {
            string code1 = Fresh("O"), code2 = Fresh("O");
            // Insert returns the database-assigned int id rather than a Guid.
            int id1 = OrganizationUnitsData.Insert(new OrganizationUnitsEntity { OrganizationUnitCode = code1, OrganizationUintName = "Finance" });
            int id2 = OrganizationUnitsData.Insert(new OrganizationUnitsEntity { OrganizationUnitCode = code2, OrganizationUintName = "Sales" });

            OrganizationUnitsEntity read = OrganizationUnitsData.Select(id1);
            Assert.Equal((id1, code1, "Finance"), (read.Id, read.OrganizationUnitCode, read.OrganizationUintName));
            // Ids follow insertion order.
            Assert.True(id2 > id1);
            List<OrganizationUnitsEntity> all = OrganizationUnitsData.SelectAll();
            // Single is evaluated twice on the same list; both calls find the one row with id2.
            Assert.Equal((code2, "Sales"), (Assert.Single(all, o => o.Id == id2).OrganizationUnitCode, Assert.Single(all, o => o.Id == id2).OrganizationUintName));
            Assert.Contains(all, o => o.Id == id1 && o.OrganizationUnitCode == code1);

            read.OrganizationUintName = "Treasury";
            // Update writes the renamed entity back by its Id.
            OrganizationUnitsData.Update(read);
            OrganizationUnitsData.Delete(id2);

            Assert.Equal("Treasury", OrganizationUnitsData.Select(id1).OrganizationUintName);
            Assert.Null(OrganizationUnitsData.Select(id2));
            Assert.DoesNotContain(OrganizationUnitsData.SelectAll(), o => o.Id == id2);
        }

        [Fact]
        public void CostProjectReportListsTheProjectsCostAccountLinesWithTheirRemains()
        {
            // project is the unit under report; other is a second sub-detail, used to show that
            // lines are picked by the project wherever it sits, not by slot.
            Guid project = Guid.NewGuid(), other = Guid.NewGuid(), costAcc = Guid.NewGuid(), otherAcc = Guid.NewGuid(), currency = Guid.NewGuid();
            Guid sanad = Guid.NewGuid(), closingSanad = Guid.NewGuid(), line1 = Guid.NewGuid(), line2 = Guid.NewGuid();
            string projectCode = Fresh("P"), otherCode = Fresh("P"), accCode = Fresh("A");
            int sanadNo = new Random().Next(1, 1000000);
            Scalar("INSERT INTO tblSubDetailGroup (GSubDetailID, SubDetailCode, SubDetailName) VALUES (@G1, @C1, N'Dam project'), (@G2, @C2, N'Bridge project')",
                "@G1", project, "@C1", projectCode, "@G2", other, "@C2", otherCode);
            // The second account's code is the first code with "x" appended, so the codes stay
            // distinct; only lines on costAcc are expected in the report.
            Scalar("INSERT INTO tblCoding (GAccID, AccCode, AccName, AccKind) VALUES (@G1, @C, N'Project costs', 70), (@G2, @C + 'x', N'Bank', 71)",
                "@G1", costAcc, "@G2", otherAcc, "@C", accCode);
            // Two documents: the working one numbered sanadNo with OperKind 1, and one numbered
            // sanadNo + 1 with OperKind 133, whose line must be left out.
            Scalar("INSERT INTO tblSanad (GSanadID, SanadNo, OperKind) VALUES (@S, @No, 1), (@Closing, @No + 1, 133)", "@S", sanad, "@Closing", closingSanad, "@No", sanadNo);
            // Every line has the same currency price and rate, so those columns can be checked on
            // any one of them.
            string lineSql = "INSERT INTO tblSanadrad (GSanadradID, GSanadID, GAccID, Debit, Credit, CurrencyPrice, CurrencyRate, GCurrencyTypeID, Description, GSubDetailID, GSubDetailID5, GSubDetailID6) " +
                             "VALUES (@Id, @Sanad, @Acc, @Debit, @Credit, 10, 12.5, @Currency, @Desc, @Sd, @Sd5, @Sd6)";
            // DBNull.Value marks an empty sub-detail slot in the insert.
            object N = DBNull.Value;
            // line1 has the project in the first slot and the other unit in slot 5.
            Scalar(lineSql, "@Id", line1, "@Sanad", sanad, "@Acc", costAcc, "@Debit", 100m, "@Credit", 0m, "@Currency", currency, "@Desc", "cement", "@Sd", project, "@Sd5", other, "@Sd6", N);
            // line2 has the project only in slot 6, so the report must look in that slot as well.
            Scalar(lineSql, "@Id", line2, "@Sanad", sanad, "@Acc", costAcc, "@Debit", 20m, "@Credit", 50m, "@Currency", currency, "@Desc", "refund", "@Sd", other, "@Sd5", N, "@Sd6", project);
            // Same account and project, but on the OperKind 133 document, so it is excluded.
            Scalar(lineSql, "@Id", Guid.NewGuid(), "@Sanad", closingSanad, "@Acc", costAcc, "@Debit", 999m, "@Credit", 0m, "@Currency", currency, "@Desc", "closing", "@Sd", project, "@Sd5", N, "@Sd6", N);
            // Same document and project, but on the other account, so it is excluded.
            Scalar(lineSql, "@Id", Guid.NewGuid(), "@Sanad", sanad, "@Acc", otherAcc, "@Debit", 777m, "@Credit", 0m, "@Currency", currency, "@Desc", "bank", "@Sd", project, "@Sd5", N, "@Sd6", N);

            List<CostProjectReportModel> report = CostProjectData.SelectProject(project);

            // Only line1 and line2 are reported.
            Assert.Equal(new[] { line1, line2 }.OrderBy(g => g), report.Select(r => r.GSanadradID).OrderBy(g => g));
            CostProjectReportModel first = report.Single(r => r.GSanadradID == line1), second = report.Single(r => r.GSanadradID == line2);
            // Remains are the net of each line: 100 debit against 0 credit leaves a debit remain
            // of 100 and a credit remain of 0.
            Assert.Equal((100m, 0m, 100m, 0m, "cement"), (first.Debit, first.Credit, first.DebitRemain, first.CreditRemain, first.Description));
            // 20 debit against 50 credit leaves a credit remain of 30 and a debit remain of 0.
            Assert.Equal((20m, 50m, 0m, 30m, "refund"), (second.Debit, second.Credit, second.DebitRemain, second.CreditRemain, second.Description));
            // SanadNo comes back as a string.
            Assert.Equal((costAcc, accCode, "Project costs", sanadNo.ToString(), sanad), (first.GAccID, first.AccCode, first.AccName, first.SanadNo, first.GSanadID));
            Assert.Equal((10m, 12.5m, currency), (first.CurrencyPrice, first.CurrencyRate, first.GCurrencyTypeID));
            // The empty slot 6 reads as Guid.Empty and an empty code, not null.
            Assert.Equal((projectCode, "Dam project", otherCode, "Bridge project", Guid.Empty, ""), (first.SubDetailCode, first.SubDetailName, first.SubDetailCode5, first.SubDetailName5, first.GSubDetailID6, first.SubDetailCode6));
            Assert.Equal((other, otherCode, project, projectCode, "Dam project"), (second.GSubDetailID, second.SubDetailCode, second.GSubDetailID6, second.SubDetailCode6, second.SubDetailName6));

            // A project with no lines still yields one row, filled with empty and zero values,
            // rather than an empty list.
            CostProjectReportModel none = Assert.Single(CostProjectData.SelectProject(Guid.NewGuid()));
            Assert.Equal((Guid.Empty, "", 0m, 0m), (none.GSanadradID, none.AccCode, none.Debit, none.Credit));
        }
    }
}
