/*
 * Runs the category data layer against the database. One test stores two categories and follows
 * them through single reads, list and DataSet reads, an update and a delete. The other inserts on
 * a connection and transaction owned by the caller, then rolls back and checks that nothing
 * remains.
 */
using System.Data;
using System.Data.SqlClient;
using Inventory.Data;
using Inventory.Entity;
using Xunit;

namespace Inventory.Data.Tests
{
    public class AttributeDasteTests
    {
        /// <summary>
        /// Only the number and the title are set. The number comes from Fresh with prefix "D", and
        /// Insert returns the Guid key that every later call uses.
        /// </summary>
        static AttributeDasteModel NewDaste(string title)
        {
            return new AttributeDasteModel { AttributeDasteNo = Db.Fresh("D"), AttributeDasteTitle = title };
        }

        [Fact]
        public void CategoriesAreStoredReadListedUpdatedAndDeleted()
        {
            // The first title is in Arabic script, so reading it back checks that non-Latin text
            // round-trips unchanged.
            AttributeDasteModel first = NewDaste("رنگ"), second = NewDaste("Size");
            Guid gFirst = AttributeDasteDAL.Insert(first);
            Guid gSecond = AttributeDasteDAL.Insert(second);

            AttributeDasteModel read = AttributeDasteDAL.Select(gFirst);
            Assert.Equal(first.AttributeDasteNo, read.AttributeDasteNo);
            Assert.Equal("رنگ", read.AttributeDasteTitle);
            Assert.Equal(second.AttributeDasteNo, AttributeDasteDAL.Select(gSecond).AttributeDasteNo);
            // This assertion requires the later insert to get a larger numeric ID than the earlier
            // one.
            Assert.True(AttributeDasteDAL.Select(gSecond).AttributeDasteID > read.AttributeDasteID);

            // Both listings are checked with Contains rather than counts, so rows already in the
            // table don't affect the result.
            List<AttributeDasteModel> all = AttributeDasteDAL.SelectAll();
            Assert.Contains(all, d => d.GAttributeDasteID == gFirst && d.AttributeDasteTitle == "رنگ");
            Assert.Contains(all, d => d.GAttributeDasteID == gSecond && d.AttributeDasteNo == second.AttributeDasteNo);
            DataTable table = AttributeDasteDAL.SelectAllByDataSet().Tables[0];
            // The DataSet columns are read by name and cast to Guid and string, so those column
            // names and types must match what the DAL returns.
            Assert.Contains(table.Rows.Cast<DataRow>(), r => (Guid)r["GAttributeDasteID"] == gSecond && (string)r["AttributeDasteTitle"] == "Size");

            read.AttributeDasteTitle = "Colour";
            AttributeDasteDAL.Update(read);
            // The update and the delete both run before any checks, so the reads below show one
            // row changed and the other gone.
            AttributeDasteDAL.Delete(gSecond);

            Assert.Equal("Colour", AttributeDasteDAL.Select(gFirst).AttributeDasteTitle);
            // A Guid with no row gives null from Select rather than an exception.
            Assert.Null(AttributeDasteDAL.Select(gSecond));
            Assert.DoesNotContain(AttributeDasteDAL.SelectAll(), d => d.GAttributeDasteID == gSecond);
        }

        [Fact]
        public void InsertsInsideACallersRolledBackTransactionLeaveNoRow()
        {
            // These keys are declared outside the using block so they can still be queried after
            // the connection is disposed.
            Guid gFirst, gSecond;
            using (SqlConnection connection = new SqlConnection(Db.ConnectionString))
            {
                connection.Open();
                SqlTransaction transaction = connection.BeginTransaction();
                gFirst = AttributeDasteDAL.Insert(NewDaste("first"), connection, transaction);
                gSecond = AttributeDasteDAL.Insert(NewDaste("second"), connection, transaction);
                // The read joins the same transaction, so it sees the uncommitted row.
                Assert.Equal("second", AttributeDasteDAL.Select(gSecond, connection, transaction).AttributeDasteTitle);
                transaction.Rollback();
            }

            // After the rollback, the Select overload without a connection must find neither row.
            Assert.Null(AttributeDasteDAL.Select(gFirst));
            Assert.Null(AttributeDasteDAL.Select(gSecond));
        }
    }
}
