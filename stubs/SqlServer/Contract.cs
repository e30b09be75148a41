// Stand-in for Microsoft SQL Server (no real SQL Server runs here): the contract between the TDS
// front end (Tds*.cs, Program.cs) and the T-SQL engine on PostgreSQL (Engine/).
namespace SqlServerStandIn;

/// <summary>A result column or parameter type, as SQL Server would describe it to the client.</summary>
public sealed class ColumnInfo
{
    public string Name;
    /// <summary>string, int, long, short, byte, bool, decimal, double, float, DateTime, Guid or byte[].</summary>
    public Type ClrType = typeof(string);
    /// <summary>Characters for string, bytes for byte[]; -1 is (max).</summary>
    public int MaxLength = -1;
    public byte Precision = 38;
    public byte Scale;
    public bool Nullable = true;
}

/// <summary>A parameter of an RPC or sp_executesql call. Name keeps its '@'; Value is DBNull.Value for NULL.</summary>
public sealed class Parameter
{
    public string Name;
    public object Value;
    public ColumnInfo Type;
    public bool IsOutput;
}

/// <summary>Where the engine writes what a request produced, in order. The TDS side turns it into tokens.</summary>
public interface IResultSink
{
    void BeginResultSet(IReadOnlyList<ColumnInfo> columns);
    /// <summary>One row; DBNull.Value for NULL; values of the column's ClrType.</summary>
    void Row(object[] values);
    void EndResultSet(long rowCount);
    /// <summary>A statement that returns no rows finished (INSERT/UPDATE/DELETE count; -1 when there is none).</summary>
    void StatementDone(long rowsAffected);
    void Error(int number, byte state, byte severity, string message);
    /// <summary>The RETURN value of a procedure called by RPC.</summary>
    void ReturnStatus(int value);
    void Info(int number, string message);
}

/// <summary>One client session: one PostgreSQL connection.</summary>
public interface ISession : IDisposable
{
    string Database { get; }
    /// <summary>0 while no transaction is open, else an id that changes with each new transaction.</summary>
    long TransactionId { get; }
    /// <summary>A SQL batch (may hold several statements; no GO).</summary>
    void ExecuteBatch(string sql, IResultSink sink);
    /// <summary>sp_executesql: statement text and its bound parameters.</summary>
    void ExecuteSql(string sql, IReadOnlyList<Parameter> parameters, IResultSink sink);
    /// <summary>A stored procedure called by name (CommandType.StoredProcedure), possibly 'dbo.name' or '[dbo].[name]'.</summary>
    void ExecuteProcedure(string name, IReadOnlyList<Parameter> parameters, IResultSink sink);
    void BeginTransaction();
    void CommitTransaction();
    void RollbackTransaction();
    /// <summary>The reset-connection flag of a pooled connection: drop #temp tables, roll back, back to the login database.</summary>
    void Reset();
    /// <summary>Rows of a BulkLoad packet for the table named by the preceding 'INSERT BULK' statement.</summary>
    void BulkLoad(IReadOnlyList<ColumnInfo> columns, IReadOnlyList<object[]> rows, IResultSink sink);
}

public static partial class Engine
{
    // Implemented in Engine/: public static ISession Open(string database);
    //                          public static void LoadScript(string path);  (batches split on GO)
    // Configured once at start: public static string PostgresConnectionString;
}
