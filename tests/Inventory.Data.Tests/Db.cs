using System.Configuration;
using System.Data.SqlClient;
using Xunit;

namespace Inventory.Data.Tests
{
    /// <summary>Tests that switch the product (AHelper.SystemType, one setting for the whole process) run alone.</summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class SystemTypeCollection
    {
        public const string Name = "SystemType";
    }

    /// <summary>What the tests share: fresh codes, and rows of neighbouring areas stored the way those areas would.</summary>
    static class Db
    {
        public static string ConnectionString => ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString;

        public static string Fresh(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        public static object Scalar(string sql, params object[] namesAndValues)
        {
            using var connection = new SqlConnection(ConnectionString);
            connection.Open();
            using var command = new SqlCommand(sql, connection);
            for (int i = 0; i < namesAndValues.Length; i += 2)
                command.Parameters.AddWithValue((string)namesAndValues[i], namesAndValues[i + 1]);
            return command.ExecuteScalar();
        }

        // SyncLastUpdate (when an item last changed) belongs to another area: a bare row of it.
        public static void MarkUpdated(Guid gOper, string lastUpdatedDate)
        {
            Scalar("INSERT INTO SyncLastUpdate (GOperId, LastUpdatedDate) VALUES (@GOperId, @LastUpdatedDate)", "@GOperId", gOper, "@LastUpdatedDate", lastUpdatedDate);
        }
    }
}
