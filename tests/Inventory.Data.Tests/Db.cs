using System.Configuration;
using System.Data.SqlClient;
using Inventory.Entity;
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
        /// <summary>
        /// Every helper opens its own connection and runs without a transaction, so rows stay in
        /// the database after the run; tests keep apart through fresh codes and years, not cleanup.
        /// </summary>
        public static string ConnectionString => ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString;

        /// <summary>
        /// The prefix and the first 8 hex digits of a new GUID, e.g. "K" gives a 9-character code.
        /// </summary>
        public static string Fresh(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>A fresh item group code: digits, as group codes are (the Excel import compares them as numbers).</summary>
        public static string FreshGroupCode() => Random.Shared.NextInt64(1_000_000_000, 10_000_000_000).ToString();

        /// <summary>
        /// Arguments come in pairs of parameter name and value. An odd count throws when reading
        /// the missing value. The result is null when the statement returns no row, as inserts do.
        /// </summary>
        public static object Scalar(string sql, params object[] namesAndValues)
        {
            using var connection = new SqlConnection(ConnectionString);
            connection.Open();
            using var command = new SqlCommand(sql, connection);
            for (int i = 0; i < namesAndValues.Length; i += 2)
                command.Parameters.AddWithValue((string)namesAndValues[i], namesAndValues[i + 1]);
            return command.ExecuteScalar();
        }

        // Rows of other areas' tables and staged rows: bare rows, the columns given (Row: with a fresh key, returned).
        public static void Insert(string table, params object[] namesAndValues)
        {
            var columns = new List<string>();
            var args = new List<object>();
            // Parameters are named by the pair's position, so "A", 1, "B", 2 binds @p0 = 1 and @p2
            // = 2. Names and values go into one list so it can be passed straight to Scalar.
            for (int i = 0; i < namesAndValues.Length; i += 2) { columns.Add("[" + namesAndValues[i] + "]"); args.Add("@p" + i); args.Add(namesAndValues[i + 1]); }
            // Only the even entries, the parameter names, go into VALUES, e.g. "INSERT INTO t
            // ([A], [B]) VALUES (@p0, @p2)".
            Scalar($"INSERT INTO {table} ({string.Join(", ", columns)}) VALUES ({string.Join(", ", args.Where((a, i) => i % 2 == 0))})", args.ToArray());
        }

        /// <summary>
        /// The key column comes first with a new GUID; the given columns follow it.
        /// </summary>
        public static Guid Row(string table, string key, params object[] namesAndValues)
        {
            Guid g = Guid.NewGuid();
            Insert(table, new object[] { key, g }.Concat(namesAndValues).ToArray());
            return g;
        }

        public static Guid NewRow(string sql, params object[] namesAndValues)
        {
            Guid g = Guid.NewGuid();
            // The two Prepends put "@G" before the new key, so the statement must name its key
            // parameter @G.
            Scalar(sql, namesAndValues.Prepend(g).Prepend("@G").ToArray());
            return g;
        }

        /// <summary>
        /// A default group is stored as NULL, not as the empty GUID.
        /// </summary>
        public static Guid NewKala(string name, Guid gGroup = default) => NewRow("INSERT INTO tblKala (GKalaID, KalaNo, KalaName, Vahed1, FaniNo, barCode, SerialForce, GGroupID) VALUES (@G, @No, @Name, N'kg', N'F1', N'B1', 1, @Group)",
            "@No", Fresh("K"), "@Name", name, "@Group", gGroup == default ? DBNull.Value : gGroup);

        public static Guid NewInv(string name) => NewRow("INSERT INTO tblInv (GInvID, InvCode, InvName) VALUES (@G, @Code, @Name)", "@Code", Fresh("I"), "@Name", name);

        /// <summary>
        /// It starts at a random year so separate runs on the same database are unlikely to reuse
        /// years. Steps of 3 leave the years on either side of each handed-out year unused, e.g.
        /// 2003 and 2006 leave 2004 and 2005 free. Interlocked keeps parallel tests from getting
        /// the same year.
        /// </summary>
        static int lastYear = Random.Shared.Next(2000, 8000);

        /// <summary>A financial year no other test of the run gets, nor the years either side of it (tests carry stock into the next year
        /// and read the one before); four digits, as the dates built from it need.</summary>
        public static int FreshYear() => Interlocked.Add(ref lastYear, 3);

        /// <summary>An item to store with KalaDAL.Insert.</summary>
        public static KalaModel NewKala(string no, string name, Guid group, decimal price) => new KalaModel
        {
            KalaNo = no, KalaName = name, vahed1 = "pcs", MojodiCtrl = "0", FaniNo = "F" + no, PeygiriNo = "P", Length = "1", High = "2",
            Width = "3", Weight = "4", KalaStatus = "new", HEIGHT = 5, SCALE = 6, barCode = "", KalaDesc = "d1", KalaDesc2 = "d2",
            KalaDesc3 = "d3", KalaDesc4 = "", IranCode = "IR" + no, GGroupID = group, InvKalaTypeID = 1, HaveWarranty = true, WarrantyMonth = 12,
            KalaBatch = 10, Active = true, SaleInTablet = true, KalaLabel = "", YektaIdentity = "Y", YektaVahed = "", YektaName = "", YektaDedicate = "",
            YektaDedicateName = "", SelPrice = price, BuyPrice = price - 1, Amount = 0
        };

        // SyncLastUpdate (when an item last changed) belongs to another area: a bare row of it.
        public static void MarkUpdated(Guid gOper, string lastUpdatedDate)
        {
            Scalar("INSERT INTO SyncLastUpdate (GOperId, LastUpdatedDate) VALUES (@GOperId, @LastUpdatedDate)", "@GOperId", gOper, "@LastUpdatedDate", lastUpdatedDate);
        }
    }
}
