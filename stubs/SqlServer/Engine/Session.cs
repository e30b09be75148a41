// Part of the stand-in for Microsoft SQL Server (no real SQL Server can run here): PostgreSQL does the work.
// One client session: one PostgreSQL connection, the transaction state, and the interpreter that runs
// batches and stored procedures statement by statement, sending each data statement to PostgreSQL.
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn;

sealed class Variable
{
    public string Name;
    public SqlType Type;
    public object Value = DBNull.Value;
}

sealed class Frame
{
    public readonly Dictionary<string, Variable> Vars = new(StringComparer.OrdinalIgnoreCase);
    public readonly List<string> Temps = new();     // dropped when the procedure / batch ends
    public readonly List<string> TableVars = new(); // table variables: dropped when the frame ends
    public bool IsProc;
    public int? ReturnValue;
}

enum Flow { Normal, Break, Continue, Return }

sealed partial class Session : ISession
{
    static long txCounter;
    static readonly ConditionalWeakTable<TSqlFragment, Translation> trCache = new();
    static readonly ConditionalWeakTable<TSqlFragment, Translation> trFmtCache = new();

    readonly string loginDb;
    string db;
    NpgsqlConnection cn;
    DbCatalog cat;
    NpgsqlTransaction tx;
    int trancount;
    long txId;
    bool noCount, fmtOnly;
    long rowCount;
    int lastError;
    TsqlError currentError;
    string bulkTarget;

    public Session(string database)
    {
        loginDb = db = database;
        cn = Engine.Connect(db);
        cat = Engine.Catalog(db, cn);
    }

    public string Database => db;
    public long TransactionId => trancount > 0 ? txId : 0;

    public void Dispose()
    {
        try { tx?.Rollback(); } catch { }
        tx = null; trancount = 0;
        cn?.Dispose();
        cn = null;
    }

    // ---------------------------------------------------------------- ISession
    public void ExecuteBatch(string sql, IResultSink sink)
    {
        var frame = new Frame();
        try { RunBatch(sql, frame, sink); }
        catch (TsqlError e) { Report(e, sink); }
        catch (Exception e) when (e is not OutOfMemoryException) { Report(new TsqlError(50000, "Stand-in engine failure: " + e.Message), sink); }
        finally { EndFrame(frame); fmtOnly = false; }
    }

    public void ExecuteSql(string sql, IReadOnlyList<Parameter> parameters, IResultSink sink)
    {
        var frame = new Frame();
        foreach (var p in parameters ?? Array.Empty<Parameter>())
        {
            var t = SqlType.FromClient(p.Type, p.Value);
            frame.Vars[p.Name] = new Variable { Name = p.Name, Type = t, Value = ClientValue(t, p.Value) };
        }
        try { RunBatch(sql, frame, sink); }
        catch (TsqlError e) { Report(e, sink); }
        catch (Exception e) when (e is not OutOfMemoryException) { Report(new TsqlError(50000, "Stand-in engine failure: " + e.Message), sink); }
        finally
        {
            foreach (var p in parameters ?? Array.Empty<Parameter>())
                if (p.IsOutput && frame.Vars.TryGetValue(p.Name, out var v)) p.Value = ToClient(v.Value, p.Type);
            EndFrame(frame);
        }
    }

    public void ExecuteProcedure(string name, IReadOnlyList<Parameter> parameters, IResultSink sink)
    {
        var bare = BareName(name);
        try
        {
            if (bare.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                var ps = parameters ?? Array.Empty<Parameter>();
                // The second RPC parameter, the declaration list, is skipped, and each variable
                // takes its type from its client parameter; SQL Server types these variables by
                // that declaration list.
                var rest = ps.Skip(2).ToList();
                ExecuteSql(ps.Count > 0 ? ps[0].Value?.ToString() ?? "" : "", rest, sink);
                return;
            }
            var args = (parameters ?? Array.Empty<Parameter>()).Select(p => new Arg
            {
                Name = string.IsNullOrEmpty(p.Name) ? null : p.Name,
                Value = p.Value ?? DBNull.Value,
                ClientType = p.Type,
                IsOutput = p.IsOutput,
                Client = p
            }).ToList();
            int ret = CallProcedure(bare, args, sink);
            sink.ReturnStatus(ret);
        }
        catch (TsqlError e) { Report(e, sink); }
        catch (Exception e) when (e is not OutOfMemoryException) { Report(new TsqlError(50000, "Stand-in engine failure: " + e.Message), sink); }
    }

    public void BeginTransaction() => Begin();

    public void CommitTransaction()
    {
        if (trancount > 0) Commit();
    }

    public void RollbackTransaction()
    {
        if (trancount > 0) Rollback();
    }

    public void Reset()
    {
        if (trancount > 0) try { Rollback(); } catch { }
        noCount = false; fmtOnly = false; bulkTarget = null; currentError = null; lastError = 0; rowCount = 0;
        if (!db.Equals(loginDb, StringComparison.OrdinalIgnoreCase)) SwitchDatabase(loginDb);
        else Raw("DISCARD TEMP");
    }

    public void BulkLoad(IReadOnlyList<ColumnInfo> columns, IReadOnlyList<object[]> rows, IResultSink sink)
    {
        try
        {
            if (bulkTarget == null) throw new TsqlError(4807, "The bulk data stream was sent without a preceding INSERT BULK.");
            long n = InsertRows(bulkTarget, columns.Select(c => c.Name).ToList(), columns, rows);
            rowCount = n;
            sink.StatementDone(n);
        }
        catch (TsqlError e) { Report(e, sink); }
        finally { bulkTarget = null; }
    }

    // ---------------------------------------------------------------- transactions
    void Begin()
    {
        if (trancount == 0)
        {
            tx = cn.BeginTransaction();
            txId = Interlocked.Increment(ref txCounter);
        }
        trancount++;
    }

    void Commit()
    {
        if (trancount == 0) throw new TsqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        trancount--;
        if (trancount == 0)
        {
            var t = tx; tx = null; txId = 0;
            try { t.Commit(); }
            catch (PostgresException e) { throw Map(e); }
        }
    }

    void Rollback()
    {
        if (trancount == 0) throw new TsqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        var t = tx; tx = null; trancount = 0; txId = 0;
        try { t.Rollback(); } catch (PostgresException e) { throw Map(e); }
    }

    // ---------------------------------------------------------------- errors
    void Report(TsqlError e, IResultSink sink)
    {
        lastError = e.Number;
        if (e.Severity <= 10) sink.Info(e.Number, e.Message);
        else sink.Error(e.Number, e.State, e.Severity, e.Message);
    }

    static TsqlError Map(PostgresException e)
    {
        string msg = e.MessageText + (string.IsNullOrEmpty(e.Detail) ? "" : " " + e.Detail);
        switch (e.SqlState)
        {
            case "23505":
                return new TsqlError(2627, $"Violation of PRIMARY KEY or UNIQUE constraint '{e.ConstraintName}'. Cannot insert duplicate key in object 'dbo.{e.TableName}'. {e.Detail}", 14);
            case "23503": return new TsqlError(547, $"The statement conflicted with the FOREIGN KEY constraint \"{e.ConstraintName}\". {msg}");
            case "23502": return new TsqlError(515, $"Cannot insert the value NULL into column '{e.ColumnName}', table '{e.TableName}'; column does not allow nulls.");
            case "23514": return new TsqlError(547, $"The statement conflicted with the CHECK constraint \"{e.ConstraintName}\". {msg}");
            case "42P01": return new TsqlError(208, "Invalid object name: " + msg);
            case "42703": return new TsqlError(207, "Invalid column name: " + msg);
            case "42883": return new TsqlError(195, msg);
            case "22012": return new TsqlError(8134, "Divide by zero error encountered.");
            case "22001": return new TsqlError(8152, "String or binary data would be truncated. " + msg);
            case "22003": return new TsqlError(8115, "Arithmetic overflow error. " + msg);
            case "22P02": case "22007": case "22008": return new TsqlError(245, "Conversion failed: " + msg);
            case "42P07": case "42723": case "42710": return new TsqlError(2714, "There is already an object with that name in the database: " + msg);
            case "40P01": return new TsqlError(1205, "Transaction was deadlocked. " + msg, 13);
            case "42601": return new TsqlError(102, "Incorrect syntax: " + msg, 15);
            default: return new TsqlError(50000, msg);
        }
    }

    // ---------------------------------------------------------------- PostgreSQL access
    void Raw(string sql)
    {
        using var c = new NpgsqlCommand(sql, cn, tx);
        c.ExecuteNonQuery();
    }

    NpgsqlParameter Param(string name, Frame f, bool textForUnknown)
    {
        object value; NpgsqlDbType type;
        if (name.StartsWith("@@"))
        {
            switch (name)
            {
                case "@@rowcount": value = (int)rowCount; type = NpgsqlDbType.Integer; break;
                case "@@trancount": value = trancount; type = NpgsqlDbType.Integer; break;
                case "@@error": value = lastError; type = NpgsqlDbType.Integer; break;
                // Always -1 here, whereas SQL Server's @@FETCH_STATUS reports the outcome of the
                // last cursor FETCH (0 on success).
                case "@@fetch_status": value = -1; type = NpgsqlDbType.Integer; break;
                // This is 1 inside a transaction and 0 otherwise, never -1, whereas SQL Server's
                // XACT_STATE() gives -1 for a transaction that can no longer be committed.
                case "@@xact_state": value = trancount > 0 ? 1 : 0; type = NpgsqlDbType.Smallint; value = (short)(int)value; break;
                case "@@error_number": value = currentError != null ? currentError.Number : DBNull.Value; type = NpgsqlDbType.Integer; break;
                case "@@error_severity": value = currentError != null ? (int)currentError.Severity : DBNull.Value; type = NpgsqlDbType.Integer; break;
                case "@@error_state": value = currentError != null ? (int)currentError.State : DBNull.Value; type = NpgsqlDbType.Integer; break;
                case "@@error_line": value = currentError != null ? 1 : DBNull.Value; type = NpgsqlDbType.Integer; break;
                case "@@error_message": value = currentError != null ? currentError.Message : DBNull.Value; type = NpgsqlDbType.Text; break;
                // Always null here, while SQL Server's ERROR_PROCEDURE() names the procedure in
                // which the error occurred.
                case "@@error_procedure": value = DBNull.Value; type = NpgsqlDbType.Text; break;
                default: throw new TsqlError(137, $"Must declare the scalar variable \"{name}\".", 15);
            }
            return new NpgsqlParameter { NpgsqlDbType = type, Value = value };
        }
        if (!f.Vars.TryGetValue(name, out var v))
            throw new TsqlError(137, $"Must declare the scalar variable \"{name}\".", 15);
        if (v.Type.Db == NpgsqlDbType.Unknown)
        {
            var s = v.Value is DBNull || v.Value == null ? (object)DBNull.Value : Convert.ToString(v.Value, CultureInfo.InvariantCulture);
            return new NpgsqlParameter { NpgsqlDbType = textForUnknown ? NpgsqlDbType.Text : NpgsqlDbType.Unknown, Value = s };
        }
        return new NpgsqlParameter { NpgsqlDbType = v.Type.Db, Value = v.Value ?? DBNull.Value };
    }

    /// <summary>Runs one PostgreSQL statement; inside a transaction it is wrapped in a savepoint so that an error leaves the transaction usable.</summary>
    T Run<T>(string sql, string[] vars, Frame f, Func<NpgsqlCommand, T> action)
    {
        bool textForUnknown = false;
        while (true)
        {
            using var cmd = new NpgsqlCommand(sql, cn, tx);
            if (vars != null)
                foreach (var v in vars) cmd.Parameters.Add(Param(v, f, textForUnknown));
            if (tx != null) Raw("SAVEPOINT tsql_stmt");
            try
            {
                var r = action(cmd);
                if (tx != null) Raw("RELEASE SAVEPOINT tsql_stmt");
                return r;
            }
            catch (Exception ex) when (ex is not TsqlError)
            {
                if (tx != null)
                {
                    try { Raw("ROLLBACK TO SAVEPOINT tsql_stmt"); Raw("RELEASE SAVEPOINT tsql_stmt"); }
                    catch (Exception) { }
                }
                if (ex is PostgresException e)
                {
                    if (!textForUnknown && (e.SqlState is "42P18" or "42725" or "42P08") && vars != null && vars.Length > 0)
                    {
                        textForUnknown = true;
                        continue;
                    }
                    throw Map(e);
                }
                if (ex is InvalidCastException or FormatException) throw new TsqlError(245, "Conversion failed: " + ex.Message);
                if (ex is OverflowException) throw new TsqlError(8115, "Arithmetic overflow error: " + ex.Message);
                if (ex is NpgsqlException ne) throw new TsqlError(50000, ne.Message + (ne.InnerException != null ? ": " + ne.InnerException.Message : ""), 20);
                throw;
            }
        }
    }

    long NonQuery(Translation tr, Frame f) => Run(tr.Sql, tr.Vars, f, c => (long)c.ExecuteNonQuery());

    /// <summary>Runs a query and sends its rows as a result set; returns the row count.</summary>
    long Query(Translation tr, Frame f, IResultSink sink)
    {
        var (cols, rows) = Run(tr.Sql, tr.Vars, f, c =>
        {
            using var r = c.ExecuteReader();
            return ReadAll(r, tr.Columns);
        });
        if (cols == null) return 0;
        sink.BeginResultSet(cols);
        foreach (var row in rows) sink.Row(row);
        sink.EndResultSet(rows.Count);
        return rows.Count;
    }

    (ColumnInfo[] cols, List<object[]> rows) ReadAll(NpgsqlDataReader r, List<ColHint> hints)
    {
        int n = r.FieldCount;
        if (n == 0) return (null, null);
        var names = ColumnNames(r, hints);
        var cols = new ColumnInfo[n];
        for (int i = 0; i < n; i++) cols[i] = SqlType.Describe(names[i], r.GetDataTypeName(i));
        var rows = new List<object[]>();
        while (r.Read())
        {
            var vals = new object[n];
            for (int i = 0; i < n; i++)
                vals[i] = r.IsDBNull(i) ? DBNull.Value : SqlType.ResultValue(r.GetValue(i), cols[i].ClrType);
            rows.Add(vals);
        }
        for (int i = 0; i < n; i++)
        {
            if (cols[i].ClrType != typeof(decimal) || cols[i].Precision != 0) continue;
            int scale = 0;
            foreach (var row in rows)
                if (row[i] is decimal d) scale = Math.Max(scale, (decimal.GetBits(d)[3] >> 16) & 0xFF);
            cols[i].Precision = 38;
            cols[i].Scale = (byte)Math.Min(scale, 38);
        }
        return (cols, rows);
    }

    string[] ColumnNames(NpgsqlDataReader r, List<ColHint> hints)
    {
        int n = r.FieldCount;
        var names = new string[n];
        for (int i = 0; i < n; i++) names[i] = cat.OriginalName(r.GetName(i));
        if (hints == null || hints.Count == 0) return names;
        int firstStar = hints.FindIndex(h => h.Star), lastStar = hints.FindLastIndex(h => h.Star);
        if (firstStar < 0)
        {
            for (int i = 0; i < n && i < hints.Count; i++) names[i] = hints[i].Name;
            return names;
        }
        for (int i = 0; i < firstStar && i < n; i++) names[i] = hints[i].Name;
        int after = hints.Count - 1 - lastStar;
        for (int j = 0; j < after; j++)
        {
            int idx = n - after + j;
            if (idx >= 0 && idx < n) names[idx] = hints[lastStar + 1 + j].Name;
        }
        return names;
    }

    // ---------------------------------------------------------------- batches
    void RunBatch(string sql, Frame frame, IResultSink sink)
    {
        var script = Engine.ParseBatch(sql);
        foreach (var batch in script.Batches)
        {
            foreach (var st in batch.Statements)
            {
                if (st is CreateProcedureStatement or AlterProcedureStatement or CreateOrAlterProcedureStatement)
                {
                    StoreProcedure((ProcedureStatementBody)st, sql.Substring(st.StartOffset, st.FragmentLength));
                    continue;
                }
                var flow = Exec(st, frame, sink);
                if (flow == Flow.Return) return;
            }
        }
    }

    void EndFrame(Frame f)
    {
        foreach (var t in f.Temps.Concat(f.TableVars))
        {
            try { Run($"DROP TABLE IF EXISTS {t}", null, f, c => c.ExecuteNonQuery()); } catch (TsqlError) { }
        }
        f.Temps.Clear(); f.TableVars.Clear();
    }

    Flow ExecList(IList<TSqlStatement> list, Frame f, IResultSink sink)
    {
        foreach (var s in list)
        {
            var flow = Exec(s, f, sink);
            if (flow != Flow.Normal) return flow;
        }
        return Flow.Normal;
    }

    Translation Cached(TSqlFragment f, Func<Translation> make, bool fmt = false)
    {
        var table = fmt ? trFmtCache : trCache;
        if (table.TryGetValue(f, out var t)) return t;
        try { t = make(); }
        catch (NotSupportedException e) { throw new TsqlError(50000, e.Message); }
        catch (TsqlError) { throw; }
        table.AddOrUpdate(f, t);
        if (t.Names != null && t.Names.Count > 0) RecordNames(t.Names);
        return t;
    }

    Flow Exec(TSqlStatement s, Frame f, IResultSink sink)
    {
        try
        {
            var flow = ExecInner(s, f, sink);
            lastError = 0;
            return flow;
        }
        catch (TsqlError e) { lastError = e.Number; throw; }
        catch (NotSupportedException e) { lastError = 50000; throw new TsqlError(50000, e.Message); }
    }

    Flow ExecInner(TSqlStatement s, Frame f, IResultSink sink)
    {
        switch (s)
        {
            case SelectStatement sel:
                {
                    var tr = Cached(sel, () => Translator.Select(sel, fmtOnly), fmtOnly);
                    if (tr.Assign != null) { AssignSelect(tr, f); return Flow.Normal; }
                    if (sel.Into != null)
                    {
                        NonQuery(tr, f);
                        if (tr.CreatedTemp != null && f.IsProc) f.Temps.Add(tr.CreatedTemp);
                        var target = new Translator().TableName(sel.Into);
                        rowCount = Run($"SELECT count(*) FROM {target}", null, f, c => (long)c.ExecuteScalar());
                        RecordNames(new[] { sel.Into.BaseIdentifier.Value }.Concat(SelectNames(sel.QueryExpression)));
                        Done(rowCount, sink);
                        return Flow.Normal;
                    }
                    rowCount = Query(tr, f, sink);
                    return Flow.Normal;
                }
            case InsertStatement ins when ins.InsertSpecification.InsertSource is ExecuteInsertSource exs:
                InsertExec(ins, exs, f, sink);
                return Flow.Normal;
            case InsertStatement or UpdateStatement or DeleteStatement:
                {
                    var tr = Cached(s, () => Translator.Statement(s, table => ValueColumns(table, f), table => TableColumns(table, f)));
                    if (tr.ReturnsRows) rowCount = Query(tr, f, sink);
                    else { rowCount = NonQuery(tr, f); Done(rowCount, sink); }
                    return Flow.Normal;
                }
            case DeclareVariableStatement d:
                foreach (var e in d.Declarations)
                {
                    var v = new Variable { Name = e.VariableName.Value, Type = SqlType.From(e.DataType) };
                    f.Vars[v.Name] = v;
                    if (e.Value != null) v.Value = v.Type.Convert(Eval(e.Value, f));
                }
                return Flow.Normal;
            // Table variables become PostgreSQL temporary tables inside the current transaction,
            // so a ROLLBACK undoes their rows here, unlike SQL Server, where table variables are
            // not affected by a transaction rollback.
            case DeclareTableVariableStatement dt:
                {
                    var name = dt.Body.VariableName.Value;
                    var ct = new CreateTableStatement { SchemaObjectName = new SchemaObjectName(), Definition = dt.Body.Definition };
                    ct.SchemaObjectName.Identifiers.Add(new Identifier { Value = name });
                    var names = new List<string>();
                    var sql = Translator.CreateTable(ct, names).Replace("CREATE TABLE", "CREATE TEMP TABLE");
                    Run($"DROP TABLE IF EXISTS {Translator.Q(name)}", null, f, c => c.ExecuteNonQuery());
                    Run(sql, null, f, c => c.ExecuteNonQuery());
                    f.TableVars.Add(Translator.Q(name));
                    RecordNames(names.Skip(1));
                    return Flow.Normal;
                }
            case SetVariableStatement sv:
                {
                    if (sv.Expression == null) throw new NotSupportedException("The SQL Server stand-in does not take cursor variables yet.");
                    var v = Lookup(sv.Variable.Name, f);
                    object val;
                    if (sv.AssignmentKind == AssignmentKind.Equals) val = Eval(sv.Expression, f);
                    else
                    {
                        var tr = Cached(sv, () =>
                        {
                            var b = new BinaryExpression
                            {
                                FirstExpression = new VariableReference { Name = sv.Variable.Name },
                                SecondExpression = new ParenthesisExpression { Expression = sv.Expression },
                                BinaryExpressionType = sv.AssignmentKind switch
                                {
                                    AssignmentKind.AddEquals => BinaryExpressionType.Add,
                                    AssignmentKind.SubtractEquals => BinaryExpressionType.Subtract,
                                    AssignmentKind.MultiplyEquals => BinaryExpressionType.Multiply,
                                    AssignmentKind.DivideEquals => BinaryExpressionType.Divide,
                                    AssignmentKind.ModEquals => BinaryExpressionType.Modulo,
                                    _ => throw new NotSupportedException("The SQL Server stand-in does not take this compound assignment yet.")
                                }
                            };
                            return Translator.Expression(b);
                        });
                        val = Scalar(tr, f);
                    }
                    v.Value = v.Type.Convert(val);
                    return Flow.Normal;
                }
            case IfStatement ifs:
                if (EvalBool(ifs.Predicate, f)) return Exec(ifs.ThenStatement, f, sink);
                return ifs.ElseStatement != null ? Exec(ifs.ElseStatement, f, sink) : Flow.Normal;
            case WhileStatement w:
                while (EvalBool(w.Predicate, f))
                {
                    var flow = Exec(w.Statement, f, sink);
                    if (flow == Flow.Break) break;
                    if (flow == Flow.Return) return flow;
                }
                return Flow.Normal;
            case BeginEndBlockStatement be: return ExecList(be.StatementList.Statements, f, sink);
            case BreakStatement: return Flow.Break;
            case ContinueStatement: return Flow.Continue;
            case ReturnStatement r:
                if (r.Expression != null)
                {
                    var val = Eval(r.Expression, f);
                    f.ReturnValue = val is DBNull ? 0 : Convert.ToInt32(val, CultureInfo.InvariantCulture);
                }
                return Flow.Return;
            case ExecuteStatement ex: ExecStatement(ex, f, sink); return Flow.Normal;
            case PredicateSetStatement ps:
                if ((ps.Options & SetOptions.NoCount) != 0) noCount = ps.IsOn;
                if ((ps.Options & SetOptions.FmtOnly) != 0) fmtOnly = ps.IsOn;
                return Flow.Normal;
            // SET IDENTITY_INSERT ON has no effect here, unlike SQL Server, where it must be ON
            // before an INSERT can give explicit identity values. Turning it OFF moves the
            // identity sequence up to the table's current maximum, whereas SQL Server advances the
            // identity value as soon as a larger explicit value is inserted.
            case SetIdentityInsertStatement sii:
                if (!sii.IsOn) ResyncIdentity(sii.Table, f);
                return Flow.Normal;
            // These SET statements are accepted and ignored here; in SQL Server they take effect,
            // for instance SET ROWCOUNT limits the rows affected and SET TRANSACTION ISOLATION
            // LEVEL changes locking.
            case SetTransactionIsolationLevelStatement or SetRowCountStatement or SetCommandStatement
                or SetStatisticsStatement or SetOnOffStatement or SetErrorLevelStatement or SetTextSizeStatement:
                return Flow.Normal;
            case PrintStatement p:
                sink.Info(0, Convert.ToString(Eval(p.Expression, f), CultureInfo.InvariantCulture));
                return Flow.Normal;
            case RaiseErrorStatement re: RaiseError(re, f, sink); return Flow.Normal;
            case ThrowStatement th:
                if (th.ErrorNumber == null)
                {
                    if (currentError == null) throw new TsqlError(10704, "To rethrow an error, a THROW statement must be used inside a CATCH block.");
                    throw currentError;
                }
                throw new TsqlError(Convert.ToInt32(Eval(th.ErrorNumber, f)), Convert.ToString(Eval(th.Message, f)), 16,
                    (byte)Convert.ToInt32(Eval(th.State, f)));
            case TryCatchStatement tc:
                {
                    Flow flow;
                    try { flow = ExecList(tc.TryStatements.Statements, f, sink); }
                    catch (TsqlError e)
                    {
                        var saved = currentError;
                        currentError = e;
                        try { flow = ExecList(tc.CatchStatements.Statements, f, sink); }
                        finally { currentError = saved; }
                    }
                    return flow;
                }
            case BeginTransactionStatement: Begin(); return Flow.Normal;
            case CommitTransactionStatement: Commit(); return Flow.Normal;
            case RollbackTransactionStatement rb:
                if (rb.Name != null && trancount > 0)
                {
                    var spName = rb.Name.Value ?? Convert.ToString(Eval(rb.Name.ValueExpression, f));
                    try { Raw($"ROLLBACK TO SAVEPOINT {Translator.Q(spName)}"); }
                    catch (PostgresException) { Rollback(); }
                }
                else Rollback();
                return Flow.Normal;
            case SaveTransactionStatement save:
                // Outside a transaction SAVE TRANSACTION is silently ignored here, whereas SQL
                // Server raises an error.
                if (trancount > 0) Raw($"SAVEPOINT {Translator.Q(save.Name.Value ?? "sp")}");
                return Flow.Normal;
            case UseStatement use:
                SwitchDatabase(use.DatabaseName.Value);
                return Flow.Normal;
            case InsertBulkStatement ib:
                bulkTarget = Cached(ib, () => new Translation { Sql = new Translator().TableName(ib.To) }).Sql;
                return Flow.Normal;
            case CreateProcedureStatement or AlterProcedureStatement or CreateOrAlterProcedureStatement:
                throw new TsqlError(111, "'CREATE/ALTER PROCEDURE' must be the first statement in a query batch.", 15);
            default:
                Ddl(s, f, sink);
                return Flow.Normal;
        }
    }

    void Done(long n, IResultSink sink)
    {
        if (!noCount) sink.StatementDone(n);
    }

    Variable Lookup(string name, Frame f)
    {
        if (!f.Vars.TryGetValue(name, out var v))
            throw new TsqlError(137, $"Must declare the scalar variable \"{name}\".", 15);
        return v;
    }

    /// <summary>An output parameter's value as the type the client declared for it.</summary>
    static object ToClient(object v, ColumnInfo c)
    {
        if (v == null || v is DBNull || c == null || c.ClrType == null || c.ClrType.IsInstanceOfType(v)) return v ?? DBNull.Value;
        try
        {
            if (c.ClrType == typeof(string)) return v is Guid g ? g.ToString().ToUpperInvariant() : v is bool b ? (b ? "1" : "0") : Convert.ToString(v, CultureInfo.InvariantCulture);
            if (c.ClrType == typeof(Guid)) return Guid.Parse(v.ToString());
            if (c.ClrType == typeof(byte[])) return v is Guid g2 ? g2.ToByteArray() : DBNull.Value;
            return Convert.ChangeType(v is bool b2 && c.ClrType != typeof(bool) ? (b2 ? 1 : 0) : v, c.ClrType, CultureInfo.InvariantCulture);
        }
        catch (Exception) { return v; }
    }

    static object ClientValue(SqlType t, object v)
    {
        if (v == null || v is DBNull) return DBNull.Value;
        return t.Db == NpgsqlDbType.Unknown ? Convert.ToString(v, CultureInfo.InvariantCulture) : t.Convert(v);
    }

    // ---------------------------------------------------------------- expressions
    object Scalar(Translation tr, Frame f) => Run(tr.Sql, tr.Vars, f, c =>
    {
        using var r = c.ExecuteReader();
        if (!r.Read() || r.IsDBNull(0)) return (object)DBNull.Value;
        var v = r.GetValue(0);
        return v is DateOnly d ? d.ToDateTime(TimeOnly.MinValue) : v;
    });

    object Eval(ScalarExpression e, Frame f)
    {
        switch (e)
        {
            case null: return DBNull.Value;
            case NullLiteral: return DBNull.Value;
            case IntegerLiteral i:
                return int.TryParse(i.Value, out var iv) ? iv : long.TryParse(i.Value, out var lv) ? lv : decimal.Parse(i.Value, CultureInfo.InvariantCulture);
            case StringLiteral s: return s.Value;
            case VariableReference v: return Lookup(v.Name, f).Value;
            case UnaryExpression { UnaryExpressionType: UnaryExpressionType.Negative, Expression: IntegerLiteral il } when int.TryParse(il.Value, out var n):
                return -n;
            case ParenthesisExpression p when p.Expression is IntegerLiteral or StringLiteral or NullLiteral or VariableReference:
                return Eval(p.Expression, f);
        }
        var tr = Cached(e, () => Translator.Expression(e));
        return Scalar(tr, f);
    }

    bool EvalBool(BooleanExpression b, Frame f)
    {
        if (b is BooleanIsNullExpression { Expression: VariableReference vr } isn)
        {
            var val = Lookup(vr.Name, f).Value;
            bool isNull = val == null || val is DBNull;
            return isn.IsNot ? !isNull : isNull;
        }
        var tr = Cached(b, () => Translator.Predicate(b));
        var r = Scalar(tr, f);
        return r is bool x && x;
    }

    void AssignSelect(Translation tr, Frame f)
    {
        var targets = tr.Assign.Select(n => n == null ? null : Lookup(n, f)).ToArray();
        long count = Run(tr.Sql, tr.Vars, f, c =>
        {
            using var r = c.ExecuteReader();
            long k = 0;
            var last = new object[r.FieldCount];
            bool any = false;
            while (r.Read())
            {
                k++; any = true;
                for (int i = 0; i < r.FieldCount && i < targets.Length; i++)
                    last[i] = r.IsDBNull(i) ? DBNull.Value : r.GetValue(i);
                for (int i = 0; i < targets.Length && i < last.Length; i++)
                    if (targets[i] != null) targets[i].Value = targets[i].Type.Convert(last[i] is DateOnly d ? d.ToDateTime(TimeOnly.MinValue) : last[i]);
            }
            _ = any;
            return k;
        });
        rowCount = count;
    }

    void RaiseError(RaiseErrorStatement re, Frame f, IResultSink sink)
    {
        var first = Eval(re.FirstParameter, f);
        int severity = Convert.ToInt32(Eval(re.SecondParameter, f));
        int state = Convert.ToInt32(Eval(re.ThirdParameter, f));
        string msg; int number = 50000;
        // A numeric message id gives the text "Error n" here, whereas SQL Server takes the message
        // text for that id from sys.messages.
        if (first is int id) { number = id; msg = $"Error {id}"; }
        else msg = Convert.ToString(first, CultureInfo.InvariantCulture) ?? "";
        if (re.OptionalParameters.Count > 0)
        {
            var args = re.OptionalParameters.Select(p => Eval(p, f)).ToList();
            var sbm = new StringBuilder();
            int ai = 0;
            for (int i = 0; i < msg.Length; i++)
            {
                if (msg[i] == '%' && i + 1 < msg.Length)
                {
                    int j = i + 1;
                    while (j < msg.Length && "-+ #0123456789.lhI".IndexOf(msg[j]) >= 0) j++;
                    if (j < msg.Length && "sdiuoxX".IndexOf(msg[j]) >= 0)
                    {
                        sbm.Append(ai < args.Count ? Convert.ToString(args[ai++], CultureInfo.InvariantCulture) : "");
                        i = j;
                        continue;
                    }
                    if (msg[j < msg.Length ? j : i] == '%') { sbm.Append('%'); i = j; continue; }
                }
                sbm.Append(msg[i]);
            }
            msg = sbm.ToString();
        }
        if (severity <= 10) { sink.Info(number, msg); return; }
        throw new TsqlError(number, msg, (byte)Math.Min(severity, 25), (byte)Math.Max(state, 0));
    }

    // ---------------------------------------------------------------- procedures
    sealed class Arg
    {
        public string Name;
        public object Value;
        public ColumnInfo ClientType;
        public bool IsOutput;
        public bool IsDefault;
        public Variable OutTarget;   // EXEC … @p = @v OUTPUT
        public string Bound;         // the procedure parameter it was bound to
        public Parameter Client;     // RPC parameter
    }

    static string BareName(string name)
    {
        var n = name.Trim();
        int dot = n.LastIndexOf('.');
        if (dot >= 0 && !(n.EndsWith("]") && n.LastIndexOf('[') > dot)) n = n.Substring(dot + 1);
        else if (dot >= 0) n = n.Substring(n.LastIndexOf('['));
        return n.Trim('[', ']', '"');
    }

    void ExecStatement(ExecuteStatement ex, Frame f, IResultSink sink)
    {
        var spec = ex.ExecuteSpecification;
        switch (spec.ExecutableEntity)
        {
            case ExecutableProcedureReference pr:
                {
                    string name;
                    if (pr.ProcedureReference.ProcedureVariable != null)
                        name = Convert.ToString(Lookup(pr.ProcedureReference.ProcedureVariable.Name, f).Value);
                    else name = pr.ProcedureReference.ProcedureReference.Name.BaseIdentifier.Value;
                    name = BareName(name);
                    var args = new List<Arg>();
                    foreach (var p in pr.Parameters)
                    {
                        var a = new Arg { Name = p.Variable?.Name, IsOutput = p.IsOutput };
                        if (p.ParameterValue is DefaultLiteral) a.IsDefault = true;
                        else if (p.ParameterValue is ColumnReferenceExpression cr && cr.MultiPartIdentifier?.Count == 1)
                            a.Value = cr.MultiPartIdentifier.Identifiers[0].Value; // EXEC p @x = bareword
                        else a.Value = Eval(p.ParameterValue, f);
                        if (p.IsOutput && p.ParameterValue is VariableReference vr) a.OutTarget = Lookup(vr.Name, f);
                        args.Add(a);
                    }
                    int ret;
                    var lname = name.ToLowerInvariant();
                    if (lname == "sp_executesql")
                    {
                        ret = ExecDynamic(args, f, sink);
                    }
                    else if (lname is "sp_tablecollations_100" or "sp_tablecollations_90")
                    {
                        TableCollations(Convert.ToString(args.FirstOrDefault()?.Value) ?? "", f, sink);
                        ret = 0;
                    }
                    else ret = CallProcedure(name, args, sink);
                    if (spec.Variable != null) Lookup(spec.Variable.Name, f).Value = Lookup(spec.Variable.Name, f).Type.Convert(ret);
                    break;
                }
            case ExecutableStringList sl:
                {
                    var sql = new StringBuilder();
                    foreach (var v in sl.Strings) sql.Append(Convert.ToString(Eval(v, f), CultureInfo.InvariantCulture));
                    var inner = new Frame();
                    try { RunBatch(sql.ToString(), inner, sink); }
                    finally { EndFrame(inner); }
                    break;
                }
            default: throw new NotSupportedException("The SQL Server stand-in does not take this EXEC form yet.");
        }
    }

    int ExecDynamic(List<Arg> args, Frame f, IResultSink sink)
    {
        if (args.Count == 0) return 0;
        var sql = Convert.ToString(args[0].Value, CultureInfo.InvariantCulture) ?? "";
        var inner = new Frame();
        if (args.Count > 1)
        {
            var decl = Convert.ToString(args[1].Value, CultureInfo.InvariantCulture) ?? "";
            var declared = new List<Variable>();
            if (decl.Trim().Length > 0)
            {
                var script = Engine.ParseBatch("DECLARE " + decl);
                var d = (DeclareVariableStatement)script.Batches[0].Statements[0];
                foreach (var e in d.Declarations) declared.Add(new Variable { Name = e.VariableName.Value, Type = SqlType.From(e.DataType) });
            }
            int pos = 0;
            foreach (var a in args.Skip(2))
            {
                var v = a.Name != null ? declared.FirstOrDefault(x => x.Name.Equals(a.Name, StringComparison.OrdinalIgnoreCase)) : pos < declared.Count ? declared[pos] : null;
                pos++;
                if (v == null) throw new TsqlError(8145, $"{a.Name} is not a parameter for procedure sp_executesql.");
                v.Value = a.IsDefault ? DBNull.Value : v.Type.Convert(a.Value);
            }
            foreach (var v in declared) inner.Vars[v.Name] = v;
            try { RunBatch(sql, inner, sink); }
            finally
            {
                foreach (var a in args.Skip(2))
                    if (a.OutTarget != null && inner.Vars.TryGetValue(a.Name ?? "", out var v)) a.OutTarget.Value = a.OutTarget.Type.Convert(v.Value);
                EndFrame(inner);
            }
            return 0;
        }
        try { RunBatch(sql, inner, sink); } finally { EndFrame(inner); }
        return 0;
    }

    ProcInfo GetProcedure(string name, Frame f)
    {
        var lname = name.ToLowerInvariant();
        if (cat.Procs.TryGetValue(lname, out var info)) return info;
        var def = Run("SELECT def FROM tsql_procs WHERE name = $1", Array.Empty<string>(), f, c =>
        {
            c.Parameters.Add(new NpgsqlParameter { Value = lname });
            return c.ExecuteScalar() as string;
        });
        if (def == null) throw new TsqlError(2812, $"Could not find stored procedure '{name}'.");
        var frag = Engine.Parse(def, out var errors);
        if (errors.Count > 0) throw new TsqlError(102, $"Stored procedure '{name}' does not parse: {errors[0].Message}", 15);
        var body = ((TSqlScript)frag).Batches[0].Statements.OfType<ProcedureStatementBody>().First();
        info = ProcInfo.From(body);
        cat.Procs[lname] = info;
        return info;
    }

    void StoreProcedure(ProcedureStatementBody p, string text)
    {
        var name = p.ProcedureReference.Name.BaseIdentifier.Value;
        var lname = name.ToLowerInvariant();
        var info = ProcInfo.From(p); // validates the parameter types
        var f = new Frame();
        string sql = p switch
        {
            CreateProcedureStatement => "INSERT INTO tsql_procs (name, def) VALUES ($1, $2)",
            AlterProcedureStatement => "UPDATE tsql_procs SET def = $2 WHERE name = $1",
            _ => "INSERT INTO tsql_procs (name, def) VALUES ($1, $2) ON CONFLICT (name) DO UPDATE SET def = excluded.def"
        };
        long n;
        try
        {
            n = Run(sql, Array.Empty<string>(), f, c =>
            {
                c.Parameters.Add(new NpgsqlParameter { Value = lname });
                c.Parameters.Add(new NpgsqlParameter { Value = text });
                return (long)c.ExecuteNonQuery();
            });
        }
        catch (TsqlError e) when (e.Number == 2627)
        {
            throw new TsqlError(2714, $"There is already an object named '{name}' in the database.");
        }
        if (n == 0) throw new TsqlError(208, $"Invalid object name '{name}'.");
        cat.Procs[lname] = info;
        RecordNames(new[] { name });
    }

    int CallProcedure(string name, List<Arg> args, IResultSink sink)
    {
        var outer = new Frame();
        var info = GetProcedure(name, outer);
        var frame = new Frame { IsProc = true };
        int pos = 0;
        var used = new HashSet<Arg>();
        foreach (var p in info.Params)
        {
            Arg a = null;
            if (pos < args.Count && args[pos].Name == null) { a = args[pos]; pos++; }
            else a = args.FirstOrDefault(x => x.Name != null && x.Name.Equals(p.Name, StringComparison.OrdinalIgnoreCase));
            var v = new Variable { Name = p.Name, Type = p.Type };
            if (a != null) { used.Add(a); a.Bound = p.Name; }
            if (a != null && !a.IsDefault) v.Value = p.Type.Convert(a.Value);
            else if (p.HasDefault) v.Value = p.Type.Convert(Eval(p.Default, frame));
            else if (!p.IsOutput || a == null)
                throw new TsqlError(201, $"Procedure or function '{info.Name}' expects parameter '{p.Name}', which was not supplied.");
            frame.Vars[p.Name] = v;
        }
        foreach (var a in args)
            if (!used.Contains(a))
                throw new TsqlError(8145, $"{a.Name ?? "A parameter"} is not a parameter for procedure {info.Name}.");
        bool savedNoCount = noCount;
        try
        {
            ExecList(info.Body, frame, sink);
        }
        finally
        {
            noCount = savedNoCount;
            EndFrame(frame);
        }
        foreach (var a in args)
        {
            if (!a.IsOutput || a.Bound == null || !frame.Vars.TryGetValue(a.Bound, out var v)) continue;
            if (a.OutTarget != null) a.OutTarget.Value = a.OutTarget.Type.Convert(v.Value);
            if (a.Client != null) a.Client.Value = ToClient(v.Value, a.ClientType);
        }
        return frame.ReturnValue ?? 0;
    }

    sealed class CaptureSink : IResultSink
    {
        public readonly IResultSink Inner;
        public IReadOnlyList<ColumnInfo> Columns;
        public readonly List<object[]> Rows = new();
        public CaptureSink(IResultSink inner) { Inner = inner; }
        public void BeginResultSet(IReadOnlyList<ColumnInfo> columns) { Columns ??= columns; }
        public void Row(object[] values) => Rows.Add(values);
        public void EndResultSet(long rowCount) { }
        public void StatementDone(long rowsAffected) { }
        public void Error(int number, byte state, byte severity, string message) => Inner.Error(number, state, severity, message);
        public void ReturnStatus(int value) { }
        public void Info(int number, string message) => Inner.Info(number, message);
    }

    void InsertExec(InsertStatement ins, ExecuteInsertSource exs, Frame f, IResultSink sink)
    {
        var spec = ins.InsertSpecification;
        var target = Cached(ins, () => new Translation
        {
            Sql = spec.Target switch
            {
                NamedTableReference n => new Translator().TableName(n.SchemaObject),
                VariableTableReference v => Translator.Q(v.Variable.Name),
                _ => throw new NotSupportedException("The SQL Server stand-in does not take this INSERT target yet.")
            }
        }).Sql;
        var cap = new CaptureSink(sink);
        ExecStatement(new ExecuteStatement { ExecuteSpecification = exs.Execute }, f, cap);
        if (cap.Columns == null) { rowCount = 0; Done(0, sink); return; }
        List<string> cols;
        if (spec.Columns.Count > 0) cols = spec.Columns.Select(c => c.MultiPartIdentifier.Identifiers.Last().Value).ToList();
        else cols = null;
        rowCount = InsertRows(target, cols, cap.Columns, cap.Rows);
        Done(rowCount, sink);
    }

    /// <summary>Multi-row INSERT of client or captured rows.</summary>
    long InsertRows(string table, List<string> names, IReadOnlyList<ColumnInfo> types, IReadOnlyList<object[]> rows)
    {
        if (rows.Count == 0) return 0;
        int ncol = types.Count;
        int chunk = Math.Max(1, 30000 / Math.Max(1, ncol));
        long total = 0;
        var f = new Frame();
        for (int start = 0; start < rows.Count; start += chunk)
        {
            var part = rows.Skip(start).Take(chunk).ToList();
            var sb = new StringBuilder("INSERT INTO ").Append(table);
            if (names != null) sb.Append(" (").Append(string.Join(", ", names.Select(Translator.Q))).Append(')');
            sb.Append(" VALUES ");
            var ps = new List<NpgsqlParameter>();
            for (int r = 0; r < part.Count; r++)
            {
                if (r > 0) sb.Append(", ");
                sb.Append('(');
                for (int c = 0; c < ncol; c++)
                {
                    if (c > 0) sb.Append(", ");
                    var val = c < part[r].Length ? part[r][c] : DBNull.Value;
                    var t = SqlType.FromClient(types[c], val);
                    ps.Add(new NpgsqlParameter
                    {
                        NpgsqlDbType = t.Db,
                        Value = t.Db == NpgsqlDbType.Unknown ? (val is DBNull || val == null ? DBNull.Value : Convert.ToString(val, CultureInfo.InvariantCulture)) : t.Convert(val)
                    });
                    sb.Append('$').Append(ps.Count);
                }
                sb.Append(')');
            }
            total += Run(sb.ToString(), null, f, c =>
            {
                foreach (var p in ps) c.Parameters.Add(p);
                return (long)c.ExecuteNonQuery();
            });
        }
        return total;
    }

    void TableCollations(string target, Frame f, IResultSink sink)
    {
        var name = BareName(target);
        var rows = Run("SELECT a.attnum::integer, a.attname::text FROM pg_attribute a WHERE a.attrelid = to_regclass($1) AND a.attnum > 0 AND NOT a.attisdropped ORDER BY a.attnum",
            null, f, c =>
            {
                c.Parameters.Add(new NpgsqlParameter { Value = Translator.Q(name) });
                using var r = c.ExecuteReader();
                var list = new List<object[]>();
                while (r.Read()) list.Add(new object[] { r.GetInt32(0), cat.OriginalName(r.GetString(1)), DBNull.Value, DBNull.Value });
                return list;
            });
        sink.BeginResultSet(new[]
        {
            new ColumnInfo { Name = "colid", ClrType = typeof(int) },
            new ColumnInfo { Name = "name", ClrType = typeof(string), MaxLength = 128 },
            new ColumnInfo { Name = "tds_collation_100", ClrType = typeof(byte[]), MaxLength = 5 },
            new ColumnInfo { Name = "collation_name", ClrType = typeof(string), MaxLength = 128 },
        });
        foreach (var r in rows) sink.Row(r);
        sink.EndResultSet(rows.Count);
    }

    void ResyncIdentity(SchemaObjectName table, Frame f)
    {
        var t = new Translator().TableName(table);
        var col = Run("SELECT a.attname::text FROM pg_attribute a WHERE a.attrelid = to_regclass($1) AND a.attidentity <> ''", null, f, c =>
        {
            c.Parameters.Add(new NpgsqlParameter { Value = t });
            return c.ExecuteScalar() as string;
        });
        if (col == null) return;
        var q = Translator.Q(col);
        Run($"SELECT setval(pg_get_serial_sequence($1, $2), GREATEST(COALESCE((SELECT max({q}) FROM {t}), 0), 1), EXISTS (SELECT 1 FROM {t}))", null, f, c =>
        {
            c.Parameters.Add(new NpgsqlParameter { Value = t });
            c.Parameters.Add(new NpgsqlParameter { Value = col });
            return c.ExecuteScalar();
        });
    }

    /// <summary>A table's columns in order, each with whether it is an identity or generated column.</summary>
    List<(string Name, bool Generated)> Columns(string table, Frame f) =>
        Run("SELECT a.attname::text, a.attidentity <> '' OR a.attgenerated <> '' FROM pg_attribute a WHERE a.attrelid = to_regclass($1) AND a.attnum > 0 AND NOT a.attisdropped ORDER BY a.attnum",
            null, f, c =>
            {
                c.Parameters.Add(new NpgsqlParameter { Value = table });
                using var r = c.ExecuteReader();
                var list = new List<(string, bool)>();
                while (r.Read()) list.Add((r.GetString(0), r.GetBoolean(1)));
                return list;
            });

    /// <summary>The columns an INSERT without column list fills, when the table has an identity column (which SQL Server skips).</summary>
    List<string> ValueColumns(string table, Frame f)
    {
        var cols = Columns(table, f);
        if (!cols.Any(c => c.Generated)) return null;
        return cols.Where(c => !c.Generated).Select(c => c.Name).ToList();
    }

    /// <summary>All columns of a table.</summary>
    List<string> TableColumns(string table, Frame f) => Columns(table, f).Select(c => c.Name).ToList();

    void SwitchDatabase(string name)
    {
        if (trancount > 0) throw new TsqlError(226, "USE statement not allowed within multi-statement transaction.");
        var newCn = Engine.Connect(name);
        cn.Dispose();
        cn = newCn;
        db = name;
        cat = Engine.Catalog(db, cn);
    }

    /// <summary>Remembers names as written, for the casing of result columns; definitions (tables, views) win over aliases.</summary>
    void RecordNames(IEnumerable<string> names, bool definition = false)
    {
        foreach (var n in names)
        {
            if (string.IsNullOrEmpty(n)) continue;
            var l = n.ToLowerInvariant();
            if (cat.Names.TryGetValue(l, out var old) && (!definition || old == n)) continue;
            cat.Names[l] = n;
            try
            {
                Run(definition ? "INSERT INTO tsql_names (lname, name) VALUES ($1, $2) ON CONFLICT (lname) DO UPDATE SET name = excluded.name"
                               : "INSERT INTO tsql_names (lname, name) VALUES ($1, $2) ON CONFLICT (lname) DO NOTHING", null, new Frame(), c =>
                {
                    c.Parameters.Add(new NpgsqlParameter { Value = l });
                    c.Parameters.Add(new NpgsqlParameter { Value = n });
                    return c.ExecuteNonQuery();
                });
            }
            catch (TsqlError) { }
        }
    }

    static IEnumerable<string> SelectNames(QueryExpression q)
    {
        while (q is BinaryQueryExpression b) q = b.FirstQueryExpression;
        while (q is QueryParenthesisExpression p) q = p.QueryExpression;
        if (q is QuerySpecification qs)
            foreach (var e in qs.SelectElements.OfType<SelectScalarExpression>())
            {
                var n = Translator.ElementName(e);
                if (n != null) yield return n;
            }
    }
}
