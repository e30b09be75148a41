// Part of the stand-in for Microsoft SQL Server (no real SQL Server can run here): PostgreSQL does the work.
// The engine's entry points: opening sessions, creating the PostgreSQL database behind each SQL database,
// loading T-SQL scripts, and the per-database catalogs (procedures, original casing of names).
using System.Collections.Concurrent;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Npgsql;

namespace SqlServerStandIn;

public static partial class Engine
{
    public static string PostgresConnectionString;

    /// <summary>The database used when the login names none, and the one LoadScript fills (unless the script says USE).</summary>
    public const string DefaultDatabase = "Inventory";

    static readonly object createLock = new();
    static readonly HashSet<string> ready = new(StringComparer.OrdinalIgnoreCase);
    static readonly HashSet<string> freshlyLoaded = new(StringComparer.OrdinalIgnoreCase);
    static readonly ConcurrentDictionary<string, DbCatalog> catalogs = new(StringComparer.OrdinalIgnoreCase);

    public static ISession Open(string database)
    {
        var s = new Session(string.IsNullOrWhiteSpace(database) ? DefaultDatabase : database);
        return s;
    }

    public static void LoadScript(string path, string database = DefaultDatabase)
    {
        var text = File.ReadAllText(path);
        // Only a bare GO line (optionally followed by a comment) separates batches here, so a line
        // such as GO 5 is not treated as a separator, whereas sqlcmd and SSMS run the batch before
        // GO n that many times.
        var batches = Regex.Split(text, @"^\s*GO\s*(?:--.*)?$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        var firstDb = database;
        var m = Regex.Match(text, @"^\s*USE\s+\[?(\w+)\]?", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        if (m.Success && m.Index < (batches.Length > 0 ? batches[0].Length + 10 : 0)) firstDb = m.Groups[1].Value;
        lock (createLock)
        {
            // A server start loads its scripts into a fresh database, so every run sees the same schema.
            if (freshlyLoaded.Add(firstDb)) DropDatabase(firstDb);
        }
        using var session = new Session(firstDb);
        var sink = new ScriptSink(path);
        int line = 1;
        foreach (var b in batches)
        {
            if (b.Trim().Length > 0)
            {
                sink.Line = line;
                session.ExecuteBatch(b, sink);
            }
            line += b.Count(c => c == '\n') + 1;
        }
    }

    sealed class ScriptSink : IResultSink
    {
        readonly string path; public int Line;
        public ScriptSink(string p) { path = p; }
        public void BeginResultSet(IReadOnlyList<ColumnInfo> columns) { }
        public void Row(object[] values) { }
        public void EndResultSet(long rowCount) { }
        public void StatementDone(long rowsAffected) { }
        /// <summary>
        /// The first error in any batch aborts the whole load here, whereas sqlcmd by default
        /// reports the error and continues with the next batch.
        /// </summary>
        public void Error(int number, byte state, byte severity, string message) =>
            throw new InvalidOperationException($"{Path.GetFileName(path)} (batch at line {Line}): Msg {number}: {message}");
        public void ReturnStatus(int value) { }
        public void Info(int number, string message) => Console.Error.WriteLine(message);
    }

    internal static string PgName(string database) => database.ToLowerInvariant();

    static NpgsqlConnectionStringBuilder Builder(string database)
    {
        var b = new NpgsqlConnectionStringBuilder(PostgresConnectionString ?? "Host=127.0.0.1;Username=postgres");
        b.Database = database;
        b.Enlist = false;
        b.IncludeErrorDetail = true;
        b.NoResetOnClose = false;
        return b;
    }

    static void DropDatabase(string database)
    {
        var pg = PgName(database);
        using var admin = new NpgsqlConnection(Builder("postgres").ConnectionString);
        admin.Open();
        using var cmd = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{pg.Replace("\"", "\"\"")}\" WITH (FORCE)", admin);
        cmd.ExecuteNonQuery();
        NpgsqlConnection.ClearAllPools();
        ready.Remove(database);
        catalogs.TryRemove(database, out _);
    }

    /// <summary>An open connection to the database's PostgreSQL twin, creating and bootstrapping it the first time.</summary>
    internal static NpgsqlConnection Connect(string database)
    {
        var pg = PgName(database);
        lock (createLock)
        {
            if (!ready.Contains(database))
            {
                using var admin = new NpgsqlConnection(Builder("postgres").ConnectionString);
                admin.Open();
                bool exists;
                using (var c = new NpgsqlCommand("SELECT 1 FROM pg_database WHERE datname = $1", admin))
                {
                    c.Parameters.Add(new NpgsqlParameter { Value = pg });
                    exists = c.ExecuteScalar() != null;
                }
                if (!exists)
                {
                    using (var c = new NpgsqlCommand($"CREATE DATABASE \"{pg.Replace("\"", "\"\"")}\" TEMPLATE template0 ENCODING 'UTF8'", admin))
                        c.ExecuteNonQuery();
                    using var conn = new NpgsqlConnection(Builder(pg).ConnectionString);
                    conn.Open();
                    using var boot = new NpgsqlCommand(Bootstrap.Sql.Replace("{DB}", pg.Replace("\"", "\"\"")), conn);
                    boot.ExecuteNonQuery();
                    conn.ReloadTypes(); // the types the bootstrap created (citext)
                }
                ready.Add(database);
            }
        }
        var cn = new NpgsqlConnection(Builder(pg).ConnectionString);
        cn.Open();
        using (var sp = new NpgsqlCommand("SET search_path = public, pg_catalog", cn)) sp.ExecuteNonQuery();
        return cn;
    }

    internal static DbCatalog Catalog(string database, NpgsqlConnection cn)
    {
        return catalogs.GetOrAdd(database, _ =>
        {
            var c = new DbCatalog();
            using var cmd = new NpgsqlCommand("SELECT lname, name FROM tsql_names", cn);
            using var r = cmd.ExecuteReader();
            while (r.Read()) c.Names[r.GetString(0)] = r.GetString(1);
            return c;
        });
    }

    internal static TSqlFragment Parse(string sql, out IList<ParseError> errors)
    {
        var parser = new TSql160Parser(true);
        using var reader = new StringReader(sql);
        return parser.Parse(reader, out errors);
    }

    static readonly ConcurrentDictionary<string, TSqlScript> batchCache = new();

    internal static TSqlScript ParseBatch(string sql)
    {
        if (batchCache.TryGetValue(sql, out var s)) return s;
        var f = Parse(sql, out var errors);
        if (errors.Count > 0)
        {
            var e = errors[0];
            throw new TsqlError(102, $"Incorrect syntax near line {e.Line}, column {e.Column}: {e.Message}", 15);
        }
        s = (TSqlScript)f;
        if (batchCache.Count > 20000) batchCache.Clear();
        batchCache[sql] = s;
        return s;
    }
}

/// <summary>Per-database state shared by sessions: stored procedures (parsed once) and original name casing.</summary>
sealed class DbCatalog
{
    public readonly ConcurrentDictionary<string, string> Names = new(StringComparer.Ordinal);
    public readonly ConcurrentDictionary<string, ProcInfo> Procs = new(StringComparer.OrdinalIgnoreCase);

    public string OriginalName(string lname) => Names.TryGetValue(lname, out var n) ? n : lname;
}

sealed class ProcParam
{
    public string Name;      // '@name' lower case
    public SqlType Type;
    public ScalarExpression Default;
    public bool HasDefault;
    public bool IsOutput;
}

sealed class ProcInfo
{
    public string Name;
    public List<ProcParam> Params = new();
    public IList<TSqlStatement> Body;

    public static ProcInfo From(ProcedureStatementBody p)
    {
        var info = new ProcInfo { Name = p.ProcedureReference.Name.BaseIdentifier.Value, Body = p.StatementList?.Statements ?? new List<TSqlStatement>() };
        foreach (var prm in p.Parameters)
            info.Params.Add(new ProcParam
            {
                Name = prm.VariableName.Value.ToLowerInvariant(),
                Type = SqlType.From(prm.DataType),
                Default = prm.Value,
                HasDefault = prm.Value != null,
                IsOutput = prm.Modifier == ParameterModifier.Output
            });
        return info;
    }
}
