/*
 * Integration tests for the code-list data access classes: brands, countries, item models,
 * varieties, item qualities, quality result types, standard prices, wanted items and item
 * formulas. Helpers insert items and warehouses with plain SQL and return their keys, NextCode
 * predicts the next generated code, and RowOf picks a row out of a DataSet by key. Most tests
 * follow one cycle: generate codes, insert, read back by key and in lists, check duplicate
 * detection, then update and delete. The last test passes a caller's connection and transaction to
 * the formula DAL to check that reads see uncommitted changes and that a rollback restores the
 * stored formula.
 */
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using Inventory.Data;
using Inventory.Entity;
using Xunit;
using static Inventory.Data.Tests.Db;

namespace Inventory.Data.Tests
{
    public class ReferenceListTests
    {
        /// <summary>
        /// Inserts an item and, in the same batch, selects its KalaID, the numeric id the database
        /// gives the row; kalaId returns that id and the Guid key is the result. FaniNo and
        /// IranCode default to empty strings and SerialForce to false.
        /// </summary>
        static Guid NewKala(string kalaNo, string kalaName, string vahed1, out int kalaId, string faniNo = "", string iranCode = "", bool serialForce = false)
        {
            Guid g = Guid.NewGuid();
            kalaId = Convert.ToInt32(Scalar(@"INSERT INTO tblKala (GKalaID, KalaNo, KalaName, Vahed1, FaniNo, IranCode, SerialForce)
VALUES (@G, @No, @Name, @Vahed1, @FaniNo, @IranCode, @SerialForce);
SELECT KalaID FROM tblKala WHERE GKalaID = @G",
                "@G", g, "@No", kalaNo, "@Name", kalaName, "@Vahed1", vahed1, "@FaniNo", faniNo, "@IranCode", iranCode, "@SerialForce", serialForce));
            return g;
        }

        /// <summary>
        /// Inserts a warehouse row with only code and name set and returns its key.
        /// </summary>
        static Guid NewInv(string invCode, string invName)
        {
            Guid g = Guid.NewGuid();
            Scalar("INSERT INTO tblInv (GInvID, InvCode, InvName) VALUES (@G, @Code, @Name)", "@G", g, "@Code", invCode, "@Name", invName);
            return g;
        }

        /// <summary>
        /// Parses a numeric code, adds one and left-pads with zeros to at least four digits: "0041"
        /// becomes "0042", while "9999" becomes "10000" because PadLeft never shortens. A code that
        /// is not a number throws.
        /// </summary>
        static string NextCode(string code) => (long.Parse(code) + 1).ToString().PadLeft(4, '0');

        /// <summary>
        /// Finds the one row of the DataSet's first table whose key column holds key; Single throws
        /// if the key is absent or appears twice, and the cast needs the column to hold Guids.
        /// </summary>
        static DataRow RowOf(DataSet ds, string keyColumn, Guid key) =>
            ds.Tables[0].Rows.Cast<DataRow>().Single(r => (Guid)r[keyColumn] == key);

        [Fact]
        public void BrandsAreStoredCheckedUpdatedAndDeleted()
        {
            // GetNewCode only proposes a code and reserves nothing, so the second call must come
            // after the first insert to yield the next number.
            string code1 = BrandDAL.GetNewCode(), name1 = Fresh("Brand ");
            Guid g1 = BrandDAL.Insert(new BrandModel { BrandCode = code1, BrandName = name1 });
            string code2 = BrandDAL.GetNewCode(), name2 = Fresh("Brand ");
            // The new code is the previous one plus one, for example "0007" then "0008".
            Assert.Equal(NextCode(code1), code2);
            Guid g2 = BrandDAL.Insert(new BrandModel { BrandCode = code2, BrandName = name2 });

            BrandModel b1 = BrandDAL.Select(g1);
            Assert.Equal((g1, code1, name1), (b1.GBrandId, b1.BrandCode, b1.BrandName));
            // BrandId is a database-assigned number separate from the Guid key.
            Assert.True(b1.BrandId > 0);
            Assert.Equal(name2, BrandDAL.SelectAll().Single(b => b.GBrandId == g2).BrandName);
            // SelectAllByDataSet returns the same rows in a DataSet.
            Assert.Equal(code2, RowOf(BrandDAL.SelectAllByDataSet(), "GBrandId", g2)["BrandCode"]);

            Assert.True(BrandDAL.IsDuplicateCode(code1, Guid.Empty));             // a new brand given a used code
            Assert.False(BrandDAL.IsDuplicateCode(code1, g1));                    // the brand's own code
            // A freshly generated code belongs to no brand yet.
            Assert.False(BrandDAL.IsDuplicateCode(BrandDAL.GetNewCode(), Guid.Empty));
            Assert.True(BrandDAL.IsDuplicateName(name1.Replace(" ", ""), Guid.Empty)); // spaces are ignored
            // Passing the brand's own key leaves it out of the check, so its name is not its own
            // duplicate.
            Assert.False(BrandDAL.IsDuplicateName(name1, g1));

            b1.BrandName = Fresh("Renamed ");
            BrandDAL.Update(b1);
            Assert.Equal(b1.BrandName, BrandDAL.Select(g1).BrandName);
            BrandDAL.Delete(g2);
            Assert.Null(BrandDAL.Select(g2));
            Assert.DoesNotContain(BrandDAL.SelectAll(), b => b.GBrandId == g2);
        }

        [Fact]
        public void CountriesAreStoredCheckedUpdatedAndDeleted()
        {
            string code1 = CountryDAL.GetNewCode(), name1 = Fresh("Country ");
            Guid g1 = CountryDAL.Insert(new CountryModel { CountryCode = code1, CountryName = name1 });
            string code2 = CountryDAL.GetNewCode(), name2 = Fresh("Country ");
            Assert.Equal(NextCode(code1), code2);
            Guid g2 = CountryDAL.Insert(new CountryModel { CountryCode = code2, CountryName = name2 });

            CountryModel c1 = CountryDAL.Select(g1);
            Assert.Equal((g1, code1, name1), (c1.GCountryId, c1.CountryCode, c1.CountryName));
            Assert.True(c1.CountryId > 0);
            Assert.Equal(name2, CountryDAL.SelectAll().Single(c => c.GCountryId == g2).CountryName);
            Assert.Equal(code2, RowOf(CountryDAL.SelectAllByDataSet(), "GCountryId", g2)["CountryCode"]);

            // The second argument is the key to leave out of the check; Guid.Empty leaves none
            // out.
            Assert.True(CountryDAL.IsDuplicateCode(code2, Guid.Empty));
            Assert.False(CountryDAL.IsDuplicateCode(code2, g2));
            // A leading space and doubled spaces still match, because spaces are not compared.
            Assert.True(CountryDAL.IsDuplicateName(" " + name2.Replace(" ", "  "), Guid.Empty));
            Assert.False(CountryDAL.IsDuplicateName(Fresh("Country "), Guid.Empty));

            // An update can change the code, not only the name.
            c1.CountryCode = CountryDAL.GetNewCode();
            CountryDAL.Update(c1);
            Assert.Equal(c1.CountryCode, CountryDAL.Select(g1).CountryCode);
            CountryDAL.Delete(g1);
            Assert.Null(CountryDAL.Select(g1));
            Assert.DoesNotContain(CountryDAL.SelectAll(), c => c.GCountryId == g1);
        }

        [Fact]
        public void ItemModelsAreStoredCheckedUpdatedAndDeleted()
        {
            string code1 = ModelKalaDAL.GetNewCode(), name1 = Fresh("Model ");
            Guid g1 = ModelKalaDAL.Insert(new ModelKalaModel { ModelKalaCode = code1, ModelKalaName = name1 });
            string code2 = ModelKalaDAL.GetNewCode(), name2 = Fresh("Model ");
            Assert.Equal(NextCode(code1), code2);
            Guid g2 = ModelKalaDAL.Insert(new ModelKalaModel { ModelKalaCode = code2, ModelKalaName = name2 });

            // Here the second model is read by key and the first through the list.
            ModelKalaModel m2 = ModelKalaDAL.Select(g2);
            Assert.Equal((g2, code2, name2), (m2.GModelKalaId, m2.ModelKalaCode, m2.ModelKalaName));
            Assert.True(m2.ModelKalaId > 0);
            Assert.Equal(code1, ModelKalaDAL.SelectAll().Single(m => m.GModelKalaId == g1).ModelKalaCode);
            Assert.Equal(name1, RowOf(ModelKalaDAL.SelectAllByDataSet(), "GModelKalaId", g1)["ModelKalaName"]);

            Assert.True(ModelKalaDAL.IsDuplicateCode(code1, g2));                  // another model's code
            Assert.False(ModelKalaDAL.IsDuplicateCode(code1, g1));
            // When the second model is excluded, the first model's name is still found.
            Assert.True(ModelKalaDAL.IsDuplicateName(name1, g2));
            Assert.False(ModelKalaDAL.IsDuplicateName(name2, g2));

            m2.ModelKalaName = Fresh("Renamed ");
            ModelKalaDAL.Update(m2);
            Assert.Equal(m2.ModelKalaName, ModelKalaDAL.SelectAll().Single(m => m.GModelKalaId == g2).ModelKalaName);
            ModelKalaDAL.Delete(g1);
            Assert.Null(ModelKalaDAL.Select(g1));
        }

        [Fact]
        public void VarietiesAreStoredCheckedUpdatedAndDeleted()
        {
            string code1 = VarietyDAL.GetNewCode(), name1 = Fresh("Variety ");
            Guid g1 = VarietyDAL.Insert(new VarietyModel { VarietyCode = code1, VarietyName = name1 });
            string code2 = VarietyDAL.GetNewCode(), name2 = Fresh("Variety ");
            Assert.Equal(NextCode(code1), code2);
            Guid g2 = VarietyDAL.Insert(new VarietyModel { VarietyCode = code2, VarietyName = name2 });

            VarietyModel v1 = VarietyDAL.Select(g1);
            Assert.Equal((g1, code1, name1), (v1.GVarietyId, v1.VarietyCode, v1.VarietyName));
            Assert.True(v1.VarietyId > 0);
            Assert.Equal(name2, VarietyDAL.SelectAll().Single(v => v.GVarietyId == g2).VarietyName);
            Assert.Equal(code2, RowOf(VarietyDAL.SelectAllByDataSet(), "GVarietyId", g2)["VarietyCode"]);

            // When the first variety is excluded, the second variety's code counts as taken.
            Assert.True(VarietyDAL.IsDuplicateCode(code2, g1));
            Assert.False(VarietyDAL.IsDuplicateCode(code2, g2));
            // The name with its spaces removed still matches the second variety.
            Assert.True(VarietyDAL.IsDuplicateName(name2.Replace(" ", ""), g1));
            Assert.False(VarietyDAL.IsDuplicateName(name1, g1));

            // Code and name are both changed in one Update.
            v1.VarietyCode = VarietyDAL.GetNewCode();
            v1.VarietyName = Fresh("Renamed ");
            VarietyDAL.Update(v1);
            VarietyModel read = VarietyDAL.Select(g1);
            Assert.Equal((v1.VarietyCode, v1.VarietyName), (read.VarietyCode, read.VarietyName));
            VarietyDAL.Delete(g2);
            Assert.DoesNotContain(VarietyDAL.SelectAll(), v => v.GVarietyId == g2);
        }

        [Fact]
        public void ItemQualitiesAreStoredUpdatedAndDeleted()
        {
            Guid company = Guid.NewGuid();
            string desc1 = Fresh("Grade A "), desc2 = Fresh("Grade B ");
            // Insert takes the description and company rather than a model and returns the new
            // key.
            Guid g1 = KalaQualityDAL.Insert(desc1, company);
            Guid g2 = KalaQualityDAL.Insert(desc2, Guid.Empty);                  // no company: stored as NULL

            KalaQualityModel q1 = KalaQualityDAL.Select(g1);
            Assert.Equal((g1, desc1, company), (q1.GQualityCode, q1.QualityDesc, q1.GCompanyID));
            KalaQualityModel q2 = KalaQualityDAL.SelectAll().Single(q => q.GQualityCode == g2);
            // The NULL company reads back as Guid.Empty.
            Assert.Equal((desc2, Guid.Empty), (q2.QualityDesc, q2.GCompanyID));

            string renamed = Fresh("Grade C ");
            // Update takes description, company and then the key, with the key last.
            KalaQualityDAL.Update(renamed, company, g2);
            q2 = KalaQualityDAL.Select(g2);
            Assert.Equal((renamed, company), (q2.QualityDesc, q2.GCompanyID));
            KalaQualityDAL.Delete(g1);
            Assert.Null(KalaQualityDAL.Select(g1));
            Assert.DoesNotContain(KalaQualityDAL.SelectAll(), q => q.GQualityCode == g1);
        }

        [Fact]
        public void QualityResultTypesAreReadByCodeAndInCodeOrder()
        {
            // Two consecutive random nine-digit codes, so no other code can fall between them in a
            // list sorted by code.
            int code1 = Random.Shared.Next(100_000_000, 1_000_000_000), code2 = code1 + 1;
            string title1 = Fresh("Accepted "), title2 = Fresh("Rejected ");
            const string insert = "INSERT INTO QualityResultType (QualityResultCode, QualityResultTitle, isSystem) VALUES (@Code, @Title, @IsSystem)";
            // The higher code is inserted first, so finding it right after the lower one shows the
            // list is ordered by code, not by insertion.
            Scalar(insert, "@Code", code2, "@Title", title2, "@IsSystem", false);
            Scalar(insert, "@Code", code1, "@Title", title1, "@IsSystem", true);

            QualityModel q1 = QualityResultTypeDAL.Select(code1);
            Assert.Equal((code1, title1, true), (q1.QualityCode, q1.QualityDesc, q1.isSystem));
            // A code with no row gives null.
            Assert.Null(QualityResultTypeDAL.Select(code2 + 1));

            List<QualityModel> all = QualityResultTypeDAL.SelectAll();
            int i1 = all.FindIndex(q => q.QualityCode == code1), i2 = all.FindIndex(q => q.QualityCode == code2);
            Assert.Equal(i1 + 1, i2);
            // isSystem reads back as stored, false for the second type.
            Assert.Equal((title2, false), (all[i2].QualityDesc, all[i2].isSystem));
        }

        [Fact]
        public void StandardPricesAreKeptPerFinancialYearAndWarehouse()
        {
            string invCode = Fresh("W"), invName = Fresh("Store ");
            Guid inv = NewInv(invCode, invName), company = Guid.NewGuid();
            string kalaNoA = Fresh("K"), kalaNameA = Fresh("Bolt ");
            Guid kalaA = NewKala(kalaNoA, kalaNameA, "pcs", out _), kalaB = NewKala(Fresh("K"), Fresh("Nut "), "kg", out _);

            // Insert takes price, financial year, company, item and warehouse; two prices go into
            // 1403 and one earlier price into 1402, on the same item and warehouse.
            Guid gA = KalaStandardPriceDAL.Insert(1500.25m, 1403, company, kalaA, inv);
            KalaStandardPriceDAL.Insert(320m, 1403, company, kalaB, inv);
            KalaStandardPriceDAL.Insert(1400m, 1402, company, kalaA, inv);

            // SelectAll filters on both year and warehouse, so the 1402 price is not in this list.
            List<KalaStandardPriceModel> year1403 = KalaStandardPriceDAL.SelectAll(1403, inv);
            Assert.Equal(2, year1403.Count);
            KalaStandardPriceModel a = year1403.Single(p => p.GKalaID == kalaA);
            Assert.Equal((gA, 1500.25m, 1403, company), (a.GKalaStandardPriceID, a.Price, a.FinancialYear, a.GCompanyID));
            // Item number, name and unit, and warehouse code and name, are joined in.
            Assert.Equal((kalaNoA, kalaNameA, "pcs", inv, invCode, invName), (a.KalaNo, a.KalaName, a.Vahed1, a.GInvId, a.InvCode, a.InvName));
            Assert.Equal(320m, year1403.Single(p => p.GKalaID == kalaB).Price);

            Assert.True(KalaStandardPriceDAL.IsDuplicateFinancialYear(1403, inv));   // the year already has prices
            Assert.False(KalaStandardPriceDAL.IsDuplicateFinancialYear(1404, inv));
            // SelectAllFinancialYear gives one row per year and warehouse, not per item: two
            // prices in 1403 still yield a single 1403 row.
            List<KalaStandardPriceModel> years = KalaStandardPriceDAL.SelectAllFinancialYear().Where(y => y.GInvId == inv).ToList();
            Assert.Equal(new[] { 1402, 1403 }, years.Select(y => y.FinancialYear).OrderBy(y => y));
            Assert.All(years, y => Assert.Equal((invCode, invName), (y.InvCode, y.InvName)));
            Assert.Equal(1500.25m, KalaStandardPriceDAL.SelectByGKalaIDTop(kalaA));   // the latest year's price
            // An item with no price gives null.
            Assert.Null(KalaStandardPriceDAL.SelectByGKalaIDTop(Guid.NewGuid()));

            KalaStandardPriceDAL.Insert_Update(1600m, 1403, kalaA, inv);             // existing row: updated
            KalaStandardPriceDAL.Insert_Update(50m, 1404, kalaB, inv);               // new year: inserted
            Assert.Equal(1600m, KalaStandardPriceDAL.SelectAll(1403, inv).Single(p => p.GKalaID == kalaA).Price);
            Assert.Equal(50m, KalaStandardPriceDAL.SelectAll(1404, inv).Single().Price);

            // Delete removes every price of one year in one warehouse; the 1402 price survives.
            KalaStandardPriceDAL.Delete(1403, inv);
            Assert.Empty(KalaStandardPriceDAL.SelectAll(1403, inv));
            Assert.Equal(1400m, KalaStandardPriceDAL.SelectAll(1402, inv).Single().Price);
        }

        [Fact]
        public void WantedItemsCarryTheirCreatorAndShamsiCreationDate()
        {
            Guid user = Guid.NewGuid();
            string userName = Fresh("user ");
            // The creator row supplies the CreatedByName joined into each wanted item.
            Scalar("INSERT INTO TUA_User (GuCode, uName) VALUES (@G, @Name)", "@G", user, "@Name", userName);
            string name1 = Fresh("Gear "), name2 = Fresh("Belt ");
            // The test does not set CreatedDate; the database fills it on insert, so it is bounded
            // by the clock before and after.
            DateTime before = DateTime.Now;
            WantedKalaDAL.Insert(new WantedKalaModel { KalaName = name1, Quantity = "12 boxes", GCreatedBy = user });
            WantedKalaDAL.Insert(new WantedKalaModel { KalaName = name2, Quantity = "3", GCreatedBy = user });

            List<WantedKalaModel> all = WantedKalaDAL.SelectAll();
            WantedKalaModel w1 = all.Single(w => w.KalaName == name1);
            Assert.Equal(("12 boxes", user, userName), (w1.Quantity, w1.GCreatedBy, w1.CreatedByName));
            // The two-minute margins allow for the database clock differing from the test
            // machine's.
            Assert.InRange(w1.CreatedDate, before.AddMinutes(-2), DateTime.Now.AddMinutes(2));
            var pc = new PersianCalendar();
            DateTime d = w1.CreatedDate;
            // CreatedDateSh is CreatedDate in the Persian calendar, as zero-padded year/month/day
            // followed by the 24-hour time.
            Assert.Equal($"{pc.GetYear(d):0000}/{pc.GetMonth(d):00}/{pc.GetDayOfMonth(d):00} {d:HH:mm:ss}", w1.CreatedDateSh);

            // Insert does not return the key, so the row is found by its unique name.
            Guid g2 = all.Single(w => w.KalaName == name2).GWantedKalaId;
            WantedKalaModel w2 = WantedKalaDAL.Select(g2);
            Assert.Equal((name2, "3", userName), (w2.KalaName, w2.Quantity, w2.CreatedByName));

            // Nowruz 1403 fell on 20 March 2024.
            Scalar("UPDATE WantedKala SET CreatedDate = '2024-03-20T10:30:15' WHERE GWantedKalaId = @G", "@G", g2);
            // Setting the stored date directly checks the conversion on a known day rather than on
            // today's date.
            Assert.Equal("1403/01/01 10:30:15", WantedKalaDAL.Select(g2).CreatedDateSh);

            WantedKalaDAL.Delete(g2);
            Assert.Null(WantedKalaDAL.Select(g2));
            Assert.DoesNotContain(WantedKalaDAL.SelectAll(), w => w.GWantedKalaId == g2);
        }

        [Fact]
        public void ItemFormulasListTheComponentsOfAMasterItem()
        {
            Guid company = Guid.NewGuid();
            Guid master = NewKala(Fresh("P"), Fresh("Table "), "pcs", out _);
            string noA = Fresh("K"), nameA = Fresh("Leg ");
            // The first component gets a technical number, an Iran code and SerialForce true, so
            // the joined item columns can be checked.
            Guid compA = NewKala(noA, nameA, "pcs", out int kalaIdA, "F-12", "IR-77", true);
            Guid compB = NewKala(Fresh("K"), Fresh("Glue "), "kg", out _);

            // Insert takes master item, component item, company and amount and returns the formula
            // key.
            Guid f1 = KalaFormulaDAL.Insert(master, compA, company, 4m);
            Guid f2 = KalaFormulaDAL.Insert(master, compB, company, 0.75m);

            KalaFormulaModel a = KalaFormulaDAL.Select(f1);
            Assert.Equal((f1, master, compA, company, 4m), (a.GKalaFormulaID, a.GMasterKalaID, a.GKalaID, a.GCompanyID, a.Amount));
            // The component's item columns, including KalaID, are joined from tblKala.
            Assert.Equal((kalaIdA, noA, nameA, "pcs", "F-12", "IR-77", true), (a.KalaID, a.KalaNo, a.KalaName, a.Vahed1, a.FaniNo, a.IranCode, a.SerialForce));
            List<KalaFormulaModel> parts = KalaFormulaDAL.SelectByGKalaMasterID(master);
            Assert.Equal(2, parts.Count);
            // The second component's SerialForce reads back as the false default set by NewKala.
            Assert.Equal((compB, 0.75m, false), parts.Where(p => p.GKalaFormulaID == f2).Select(p => (p.GKalaID, p.Amount, p.SerialForce)).Single());
            Assert.Equal(master, KalaFormulaDAL.SelectAll().Single(p => p.GKalaFormulaID == f2).GMasterKalaID);

            // This Update takes the amount as text; "1.25" is stored as 1.25.
            KalaFormulaDAL.Update(f2, master, compB, company, "1.25");
            Assert.Equal(1.25m, KalaFormulaDAL.Select(f2).Amount);
            Assert.Equal(f1, KalaFormulaDAL.InsertUpdate(f1, master, compA, company, 3m));      // stored row: updated
            Assert.Equal(3m, KalaFormulaDAL.Select(f1).Amount);
            Guid f3 = KalaFormulaDAL.InsertUpdate(Guid.Empty, master, compB, company, 2m);       // no key: inserted
            Assert.NotEqual(Guid.Empty, f3);
            Assert.Equal(2m, KalaFormulaDAL.Select(f3).Amount);

            KalaFormulaDAL.Delete(f2);
            Assert.Null(KalaFormulaDAL.Select(f2));
            // Delete removes one formula row and leaves the master's other components in place.
            Assert.Equal(new[] { f1, f3 }.OrderBy(g => g), KalaFormulaDAL.SelectByGKalaMasterID(master).Select(p => p.GKalaFormulaID).OrderBy(g => g));
            // DeleteByGKalaMasterID clears every component of the master.
            KalaFormulaDAL.DeleteByGKalaMasterID(master);
            Assert.Empty(KalaFormulaDAL.SelectByGKalaMasterID(master));
        }

        [Fact]
        public void AFormulaRewrittenInATransactionIsReadInsideItAndRolledBack()
        {
            Guid company = Guid.NewGuid();
            Guid master = NewKala(Fresh("P"), Fresh("Chair "), "pcs", out _);
            Guid compA = NewKala(Fresh("K"), Fresh("Seat "), "pcs", out _), compB = NewKala(Fresh("K"), Fresh("Screw "), "pcs", out _);
            Guid f1 = KalaFormulaDAL.Insert(master, compA, company, 1m);

            using (var con = new SqlConnection(ConnectionString))
            {
                con.Open();
                // Every call below passes con and tran, so they all see the same uncommitted
                // changes.
                SqlTransaction tran = con.BeginTransaction();
                // The master's stored formula is removed and replaced inside the transaction.
                KalaFormulaDAL.DeleteByGKalaMasterID(master, con, tran);
                Guid f2 = KalaFormulaDAL.InsertUpdate(Guid.Empty, master, compB, company, 8m, con, tran);
                List<KalaFormulaModel> inside = KalaFormulaDAL.SelectByGKalaMasterID(master, con, tran);
                // Inside the transaction, only the new component is listed.
                Assert.Equal((f2, compB, 8m), inside.Select(p => (p.GKalaFormulaID, p.GKalaID, p.Amount)).Single());
                Assert.Equal(8m, KalaFormulaDAL.Select(f2, con, tran).Amount);          // the connection is still usable
                Assert.Contains(KalaFormulaDAL.SelectAll(con, tran), p => p.GKalaFormulaID == f2);
                // The deleted row is already gone for readers on this transaction.
                Assert.Null(KalaFormulaDAL.Select(f1, con, tran));
                // Rolled back before the connection is disposed.
                tran.Rollback();
            }

            // Outside the transaction, the original single formula and its amount are back, and
            // the replacement was never kept.
            Assert.Equal((f1, 1m), KalaFormulaDAL.SelectByGKalaMasterID(master).Select(p => (p.GKalaFormulaID, p.Amount)).Single());
        }
    }
}
