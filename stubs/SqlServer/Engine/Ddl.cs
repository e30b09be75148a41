// Part of the stand-in for Microsoft SQL Server (no real SQL Server can run here): PostgreSQL does the work.
// Schema statements: tables, views, indexes, procedures (kept in the engine's catalog), and functions
// (scalar → PL/pgSQL, inline table-valued → SQL functions).
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Npgsql;

namespace SqlServerStandIn;

sealed partial class Session
{
    void Exec(string sql, Frame f) => Run(sql, null, f, c => c.ExecuteNonQuery());

    void Ddl(TSqlStatement s, Frame f, IResultSink sink)
    {
        var t = new Translator();
        switch (s)
        {
            case CreateTableStatement ct:
                {
                    var names = new List<string>();
                    Exec(Translator.CreateTable(ct, names), f);
                    if (ct.SchemaObjectName.BaseIdentifier.Value.StartsWith("#") && f.IsProc) f.Temps.Add(t.TableName(ct.SchemaObjectName));
                    RecordNames(names, true);
                    foreach (var ix in ct.Definition.Indexes)
                        Exec($"CREATE {(ix.Unique ? "UNIQUE " : "")}INDEX ON {t.TableName(ct.SchemaObjectName)} ({string.Join(", ", ix.Columns.Select(c => Translator.Q(c.Column.MultiPartIdentifier.Identifiers.Last().Value)))})", f);
                    return;
                }
            case DropTableStatement dt:
                foreach (var o in dt.Objects)
                {
                    if (dt.IsIfExists || o.BaseIdentifier.Value.StartsWith("#"))
                    {
                        var exists = Run("SELECT to_regclass($1) IS NOT NULL", null, f, c => { c.Parameters.Add(new NpgsqlParameter { Value = t.TableName(o) }); return (bool)c.ExecuteScalar(); });
                        if (!exists)
                        {
                            if (dt.IsIfExists) continue;
                            throw new TsqlError(3701, $"Cannot drop the table '{o.BaseIdentifier.Value}', because it does not exist or you do not have permission.", 11);
                        }
                    }
                    Exec($"DROP TABLE {t.TableName(o)}", f);
                }
                return;
            case TruncateTableStatement tt:
                Exec($"TRUNCATE TABLE {t.TableName(tt.TableName)} RESTART IDENTITY", f);
                return;
            case ViewStatementBody v:
                {
                    var name = t.TableName(v.SchemaObjectName);
                    var q = Translator.Body(x => x.Query(v.SelectStatement.QueryExpression), null);
                    var cte = v.SelectStatement.WithCtesAndXmlNamespaces != null ? Translator.Select(v.SelectStatement).Sql : null;
                    var body = cte ?? q;
                    var cols = v.Columns.Count > 0 ? " (" + string.Join(", ", v.Columns.Select(c => Translator.Q(c.Value))) + ")" : "";
                    if (s is CreateViewStatement) Exec($"CREATE VIEW {name}{cols} AS {body}", f);
                    else
                    {
                        try { Exec($"CREATE OR REPLACE VIEW {name}{cols} AS {body}", f); }
                        catch (TsqlError)
                        {
                            // If CREATE OR REPLACE fails, the view is dropped with CASCADE, which
                            // also removes any views built on it, whereas SQL Server's ALTER VIEW
                            // leaves dependent objects in place.
                            Exec($"DROP VIEW IF EXISTS {name} CASCADE", f);
                            Exec($"CREATE VIEW {name}{cols} AS {body}", f);
                        }
                    }
                    RecordNames(new[] { v.SchemaObjectName.BaseIdentifier.Value }.Concat(v.Columns.Select(c => c.Value)).Concat(SelectNames(v.SelectStatement.QueryExpression)), true);
                    return;
                }
            case DropViewStatement dv:
                foreach (var o in dv.Objects) Exec($"DROP VIEW {(dv.IsIfExists ? "IF EXISTS " : "")}{t.TableName(o)}", f);
                return;
            case DropProcedureStatement dp:
                foreach (var o in dp.Objects)
                {
                    var lname = o.BaseIdentifier.Value.ToLowerInvariant();
                    long n = Run("DELETE FROM tsql_procs WHERE name = $1", null, f, c => { c.Parameters.Add(new NpgsqlParameter { Value = lname }); return (long)c.ExecuteNonQuery(); });
                    cat.Procs.TryRemove(lname, out _);
                    if (n == 0 && !dp.IsIfExists)
                        throw new TsqlError(3701, $"Cannot drop the procedure '{o.BaseIdentifier.Value}', because it does not exist or you do not have permission.", 11);
                }
                return;
            case FunctionStatementBody fn:
                CreateFunction(fn, f);
                return;
            case DropFunctionStatement df:
                foreach (var o in df.Objects) Exec($"DROP FUNCTION {(df.IsIfExists ? "IF EXISTS " : "")}{t.TableName(o)}", f);
                return;
            case CreateIndexStatement ci:
                {
                    var table = t.TableName(ci.OnName);
                    var cols = string.Join(", ", ci.Columns.Select(c => Translator.Q(c.Column.MultiPartIdentifier.Identifiers.Last().Value) + (c.SortOrder == SortOrder.Descending ? " DESC" : "")));
                    // Index names become the table name, an underscore and the index name, so they
                    // appear that way in PostgreSQL's catalog; SQL Server keeps the plain index
                    // name, scoped to its table.
                    var idx = Translator.Q(ci.OnName.BaseIdentifier.Value + "_" + ci.Name.Value);
                    var sql = new StringBuilder($"CREATE {(ci.Unique ? "UNIQUE " : "")}INDEX {idx} ON {table} ({cols})");
                    if (ci.IncludeColumns.Count > 0)
                        sql.Append(" INCLUDE (").Append(string.Join(", ", ci.IncludeColumns.Select(c => Translator.Q(c.MultiPartIdentifier.Identifiers.Last().Value)))).Append(')');
                    if (ci.FilterPredicate != null) sql.Append(" WHERE ").Append(Translator.Body(x => x.Bool(ci.FilterPredicate), null));
                    Exec(sql.ToString(), f);
                    return;
                }
            case DropIndexStatement di:
                foreach (var c in di.DropIndexClauses)
                    if (c is DropIndexClause dic)
                        Exec($"DROP INDEX {(di.IsIfExists ? "IF EXISTS " : "")}{Translator.Q(dic.Object.BaseIdentifier.Value + "_" + dic.Index.Value)}", f);
                return;
            case AlterTableAddTableElementStatement add:
                {
                    var table = t.TableName(add.SchemaObjectName);
                    var names = new List<string>();
                    foreach (var c in add.Definition.ColumnDefinitions)
                    {
                        var tc = new Translator();
                        tc.Append($"ALTER TABLE {table} ADD COLUMN ");
                        Translator.ColumnDefinition(c, tc);
                        Exec(TextOf(tc), f);
                        names.Add(c.ColumnIdentifier.Value);
                    }
                    foreach (var con in add.Definition.TableConstraints)
                    {
                        if (con is DefaultConstraintDefinition d)
                        {
                            Exec($"ALTER TABLE {table} ALTER COLUMN {Translator.Q(d.Column.Value)} SET DEFAULT {Translator.Body(x => x.Expr(d.Expression), null)}", f);
                            continue;
                        }
                        var tc = new Translator();
                        tc.Append($"ALTER TABLE {table} ADD ");
                        tc.TableConstraint(con);
                        Exec(TextOf(tc), f);
                    }
                    RecordNames(names, true);
                    return;
                }
            case AlterTableDropTableElementStatement drop:
                {
                    var table = t.TableName(drop.SchemaObjectName);
                    foreach (var e in drop.AlterTableDropTableElements)
                    {
                        var kind = e.TableElementType == TableElementType.Column ? "COLUMN" : "CONSTRAINT";
                        Exec($"ALTER TABLE {table} DROP {kind} {(e.IsIfExists ? "IF EXISTS " : "")}{Translator.Q(e.Name.Value)}", f);
                    }
                    return;
                }
            case AlterTableAlterColumnStatement alt:
                {
                    var table = t.TableName(alt.SchemaObjectName);
                    var col = Translator.Q(alt.ColumnIdentifier.Value);
                    if (alt.DataType != null)
                    {
                        var type = SqlType.From(alt.DataType);
                        Exec($"ALTER TABLE {table} ALTER COLUMN {col} TYPE {type.Pg} USING {col}::{type.Pg}", f);
                    }
                    var text = alt.ScriptTokenStream == null ? "" : string.Concat(alt.ScriptTokenStream.Skip(alt.FirstTokenIndex).Take(alt.LastTokenIndex - alt.FirstTokenIndex + 1).Select(x => x.Text)).ToUpperInvariant();
                    if (text.Contains("NOT NULL")) Exec($"ALTER TABLE {table} ALTER COLUMN {col} SET NOT NULL", f);
                    else if (text.TrimEnd().EndsWith("NULL")) Exec($"ALTER TABLE {table} ALTER COLUMN {col} DROP NOT NULL", f);
                    return;
                }
            case AlterTableConstraintModificationStatement or AlterTableSetStatement or AlterTableTriggerModificationStatement:
                return; // NOCHECK/CHECK CONSTRAINT, table options, triggers: nothing to do
            case CreateSchemaStatement cs:
                Exec($"CREATE SCHEMA IF NOT EXISTS {Translator.Q(cs.Name.Value)}", f);
                return;
            // Statistics, CHECKPOINT, DBCC, GRANT, DENY and REVOKE are accepted and do nothing
            // here, while SQL Server acts on them; in particular, permissions never change.
            case CreateStatisticsStatement or UpdateStatisticsStatement or CheckpointStatement or DbccStatement or GrantStatement or DenyStatement or RevokeStatement:
                return;
            default:
                // Any statement kind not listed above throws NotSupportedException instead of
                // running as it would on SQL Server.
                throw new NotSupportedException($"The SQL Server stand-in does not take {s.GetType().Name} yet.");
        }
    }

    static string TextOf(Translator t) => t.ToString();

    // ---------------------------------------------------------------- functions
    static string PlVar(string name) => Translator.Q("v_" + name.TrimStart('@'));

    void CreateFunction(FunctionStatementBody fn, Frame f)
    {
        var name = new Translator().TableName(fn.Name);
        var paramTypes = new Dictionary<string, SqlType>(StringComparer.OrdinalIgnoreCase);
        var sig = new StringBuilder();
        foreach (var p in fn.Parameters)
        {
            var type = SqlType.From(p.DataType);
            paramTypes[p.VariableName.Value.ToLowerInvariant()] = type;
            if (sig.Length > 0) sig.Append(", ");
            sig.Append(PlVar(p.VariableName.Value)).Append(' ').Append(type.Pg);
            if (p.Value != null) sig.Append(" DEFAULT ").Append(Translator.Body(x => x.Expr(p.Value), null));
        }
        string replace = fn is CreateFunctionStatement ? "" : "OR REPLACE ";
        string sql;
        switch (fn.ReturnType)
        {
            case ScalarFunctionReturnType sr:
                {
                    var ret = SqlType.From(sr.DataType);
                    var decls = new Dictionary<string, string>();
                    var body = new StringBuilder();
                    foreach (var st in fn.StatementList.Statements) Pl(st, body, decls, ret.Pg);
                    var declText = new StringBuilder("DECLARE _r record;\n");
                    foreach (var d in decls) declText.Append(PlVar(d.Key)).Append(' ').Append(d.Value).Append(";\n");
                    sql = $"CREATE {replace}FUNCTION {name}({sig}) RETURNS {ret.Pg} LANGUAGE plpgsql AS $tsqlfn$\n{declText}BEGIN\n{body}END\n$tsqlfn$";
                    break;
                }
            case SelectFunctionReturnType sel:
                {
                    // column types: probe the query through a temporary view, parameters as typed NULLs
                    var probe = Translator.Body(x =>
                    {
                        x.Query(sel.SelectStatement.QueryExpression);
                    }, v => paramTypes.TryGetValue(v, out var pt) ? $"CAST(NULL AS {pt.Pg})" : "NULL");
                    Exec("DROP VIEW IF EXISTS pg_temp.tsql_probe", f);
                    Exec($"CREATE TEMP VIEW tsql_probe AS {probe}", f);
                    var cols = Run("SELECT a.attname::text, format_type(a.atttypid, a.atttypmod) FROM pg_attribute a WHERE a.attrelid = 'pg_temp.tsql_probe'::regclass AND a.attnum > 0 ORDER BY a.attnum", null, f, c =>
                    {
                        using var r = c.ExecuteReader();
                        var list = new List<string>();
                        while (r.Read()) list.Add(Translator.Q(r.GetString(0)) + " " + r.GetString(1));
                        return list;
                    });
                    Exec("DROP VIEW IF EXISTS pg_temp.tsql_probe", f);
                    var q = Translator.Body(x => x.Query(sel.SelectStatement.QueryExpression), PlVar);
                    sql = $"CREATE {replace}FUNCTION {name}({sig}) RETURNS TABLE ({string.Join(", ", cols)}) LANGUAGE sql STABLE AS $tsqlfn$ {q} $tsqlfn$";
                    RecordNames(SelectNames(sel.SelectStatement.QueryExpression));
                    break;
                }
            default:
                // Other return kinds, such as multi-statement table-valued functions, throw
                // NotSupportedException here, although SQL Server creates them.
                throw new NotSupportedException("The SQL Server stand-in does not take multi-statement table-valued functions yet.");
        }
        if (fn is CreateOrAlterFunctionStatement or AlterFunctionStatement)
        {
            try { Exec(sql, f); }
            catch (TsqlError)
            {
                // This fallback uses DROP FUNCTION with CASCADE, which also drops objects that
                // depend on the function; SQL Server's ALTER FUNCTION does not do that.
                Exec($"DROP FUNCTION IF EXISTS {name} CASCADE", f);
                Exec(sql.Replace("CREATE OR REPLACE", "CREATE"), f);
            }
        }
        else Exec(sql, f);
        RecordNames(new[] { fn.Name.BaseIdentifier.Value });
    }

    /// <summary>The T-SQL subset of scalar function bodies, as PL/pgSQL; RETURN converts to the declared type (retType), as SQL Server does.</summary>
    static void Pl(TSqlStatement s, StringBuilder sb, Dictionary<string, string> decls, string retType)
    {
        string E(ScalarExpression e) => Translator.Body(x => x.Expr(e), PlVar);
        string B(BooleanExpression e) => Translator.Body(x => x.Bool(e), PlVar);
        switch (s)
        {
            case DeclareVariableStatement d:
                foreach (var e in d.Declarations)
                {
                    decls[e.VariableName.Value.ToLowerInvariant()] = SqlType.From(e.DataType).Pg;
                    if (e.Value != null) sb.Append(PlVar(e.VariableName.Value)).Append(" := ").Append(E(e.Value)).Append(";\n");
                }
                break;
            case SetVariableStatement sv:
                {
                    var v = PlVar(sv.Variable.Name);
                    var val = E(sv.Expression);
                    var op = sv.AssignmentKind switch
                    {
                        AssignmentKind.Equals => null,
                        AssignmentKind.AddEquals => "+",
                        AssignmentKind.SubtractEquals => "-",
                        AssignmentKind.MultiplyEquals => "*",
                        AssignmentKind.DivideEquals => "/",
                        _ => "%"
                    };
                    sb.Append(v).Append(" := ").Append(op == null ? val : $"{v} {op} ({val})").Append(";\n");
                    break;
                }
            case SelectStatement sel when sel.QueryExpression is QuerySpecification qs && qs.SelectElements.All(e => e is SelectSetVariable):
                {
                    var vars = qs.SelectElements.Cast<SelectSetVariable>().ToList();
                    var q = Translator.Body(x => x.Query(sel.QueryExpression), PlVar);
                    // columns are named c1..cn so that the loop can read them
                    var cols = string.Join(", ", vars.Select((v, i) => $"c{i + 1}"));
                    sb.Append($"FOR _r IN SELECT * FROM ({q}) AS _q ({cols}) LOOP\n");
                    for (int i = 0; i < vars.Count; i++) sb.Append(PlVar(vars[i].Variable.Name)).Append($" := _r.c{i + 1};\n");
                    sb.Append("END LOOP;\n");
                    break;
                }
            case IfStatement i:
                sb.Append("IF ").Append(B(i.Predicate)).Append(" THEN\n");
                Pl(i.ThenStatement, sb, decls, retType);
                if (i.ElseStatement != null) { sb.Append("ELSE\n"); Pl(i.ElseStatement, sb, decls, retType); }
                sb.Append("END IF;\n");
                break;
            case WhileStatement w:
                sb.Append("WHILE ").Append(B(w.Predicate)).Append(" LOOP\n");
                Pl(w.Statement, sb, decls, retType);
                sb.Append("END LOOP;\n");
                break;
            case BeginEndBlockStatement be:
                sb.Append("NULL;\n");
                foreach (var x in be.StatementList.Statements) Pl(x, sb, decls, retType);
                break;
            case ReturnStatement r:
                sb.Append("RETURN ").Append(r.Expression == null ? "NULL" : $"CAST(({E(r.Expression)}) AS {retType})").Append(";\n");
                break;
            case BreakStatement: sb.Append("EXIT;\n"); break;
            case ContinueStatement: sb.Append("CONTINUE;\n"); break;
            case PredicateSetStatement: break;
            default:
                throw new NotSupportedException($"The SQL Server stand-in does not take {s.GetType().Name} in a function body yet.");
        }
    }
}
