// Part of the stand-in for Microsoft SQL Server (no real SQL Server can run here): PostgreSQL does the work.
// Prints PostgreSQL SQL from a ScriptDom T-SQL tree: identifiers, TOP, APPLY, #temp tables, types, built-ins, string +.
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn;

/// <summary>A T-SQL error with its SQL Server number.</summary>
sealed class TsqlError : Exception
{
    public int Number; public byte State = 1; public byte Severity = 16;
    public TsqlError(int number, string message, byte severity = 16, byte state = 1) : base(message) { Number = number; Severity = severity; State = state; }
}

sealed class ColHint { public bool Star; public string Name; }

/// <summary>One translated statement: PostgreSQL text whose $1..$n are the T-SQL variables in Vars.</summary>
sealed class Translation
{
    public string Sql;
    public string[] Vars;
    public List<ColHint> Columns;   // for a statement that returns rows
    public bool ReturnsRows => Columns != null;
    public List<string> Assign;     // SELECT @a = …, @b = …: the variables, in column order
    public string CreatedTemp;      // SELECT … INTO #t
    public List<string> Names;      // column aliases as written (for the original casing of result names)
}

sealed class Translator
{
    readonly StringBuilder sb = new();
    readonly List<string> vars = new();
    readonly List<string> aliases = new();
    /// <summary>When set, variables are printed by this (PL/pgSQL bodies); else as positional parameters.</summary>
    public Func<string, string> VarName;

    public static string Q(string s) => "\"" + s.ToLowerInvariant().Replace("\"", "\"\"") + "\"";
    public static string Lit(string s) => "'" + s.Replace("'", "''") + "'";
    static NotSupportedException NS(TSqlFragment f, string what = null) =>
        new($"The SQL Server stand-in does not take {what ?? f.GetType().Name} yet.");

    Translation Done(List<ColHint> cols = null) =>
        new() { Sql = sb.ToString(), Vars = vars.ToArray(), Columns = cols, Names = aliases };

    // ---------------------------------------------------------------- entry points
    public static Translation Select(SelectStatement s, bool fmtOnly = false)
    {
        var t = new Translator();
        string into = null;
        if (s.Into != null)
        {
            into = t.TableName(s.Into);
            bool temp = s.Into.BaseIdentifier.Value.StartsWith("#");
            t.sb.Append(temp ? "CREATE TEMP TABLE " : "CREATE TABLE ").Append(into).Append(" AS ");
        }
        t.Ctes(s.WithCtesAndXmlNamespaces);
        if (fmtOnly) t.sb.Append("SELECT * FROM (");
        t.Query(s.QueryExpression);
        if (fmtOnly) t.sb.Append(") AS fmtonly LIMIT 0");
        var first = FirstSpec(s.QueryExpression);
        if (first != null && first.SelectElements.Any(e => e is SelectSetVariable))
        {
            var r = t.Done();
            r.Assign = first.SelectElements.Select(e => e is SelectSetVariable v ? v.Variable.Name.ToLowerInvariant() : null).ToList();
            return r;
        }
        if (into != null) { var r = t.Done(); r.CreatedTemp = s.Into.BaseIdentifier.Value.StartsWith("#") ? into : null; return r; }
        return t.Done(Hints(first));
    }

    public static Translation Expression(ScalarExpression e)
    {
        var t = new Translator();
        t.sb.Append("SELECT ");
        t.Expr(e);
        return t.Done();
    }

    public static Translation Predicate(BooleanExpression e)
    {
        var t = new Translator();
        t.sb.Append("SELECT CASE WHEN ");
        t.Bool(e);
        t.sb.Append(" THEN true ELSE false END");
        return t.Done();
    }

    /// <summary>For INSERT without a column list: the target's columns that take values (identity columns left out), or null.</summary>
    public Func<string, List<string>> InsertColumns;

    /// <summary>All columns of a table: in an UPDATE whose FROM names its target again, the unqualified columns of the
    /// target in SET values and WHERE are read from that FROM reference (as SQL Server does), not left ambiguous.</summary>
    public Func<string, List<string>> TableColumns;
    HashSet<string> selfCols;
    string selfRef;

    public static Translation Statement(TSqlStatement s, Func<string, List<string>> insertColumns = null, Func<string, List<string>> tableColumns = null)
    {
        var t = new Translator { InsertColumns = insertColumns, TableColumns = tableColumns };
        List<ColHint> cols = null;
        switch (s)
        {
            case InsertStatement i: t.Ctes(i.WithCtesAndXmlNamespaces); cols = t.Insert(i.InsertSpecification); break;
            case UpdateStatement u: t.Ctes(u.WithCtesAndXmlNamespaces); cols = t.Update(u.UpdateSpecification); break;
            case DeleteStatement d: t.Ctes(d.WithCtesAndXmlNamespaces); cols = t.Delete(d.DeleteSpecification); break;
            default: throw NS(s);
        }
        return t.Done(cols);
    }

    public static string Body(Action<Translator> print, Func<string, string> varName)
    {
        var t = new Translator { VarName = varName };
        print(t);
        return t.sb.ToString();
    }

    public Translator Append(string s) { sb.Append(s); return this; }
    public override string ToString() => sb.ToString();

    static QuerySpecification FirstSpec(QueryExpression q) => q switch
    {
        QuerySpecification qs => qs,
        BinaryQueryExpression b => FirstSpec(b.FirstQueryExpression),
        QueryParenthesisExpression p => FirstSpec(p.QueryExpression),
        _ => null
    };

    public static List<ColHint> Hints(QuerySpecification qs)
    {
        var list = new List<ColHint>();
        if (qs == null) return list;
        foreach (var e in qs.SelectElements)
            list.Add(e switch
            {
                SelectStarExpression => new ColHint { Star = true },
                SelectScalarExpression sc => new ColHint { Name = ElementName(sc) ?? "" },
                _ => new ColHint { Name = "" }
            });
        return list;
    }

    public static string ElementName(SelectScalarExpression sc)
    {
        if (sc.ColumnName != null) return sc.ColumnName.Value;
        if (sc.Expression is ColumnReferenceExpression c && c.ColumnType == ColumnType.Regular && c.MultiPartIdentifier != null)
            return c.MultiPartIdentifier.Identifiers.Last().Value;
        return null;
    }

    // ---------------------------------------------------------------- names
    public string TableName(SchemaObjectName n)
    {
        var b = n.BaseIdentifier.Value;
        var schema = n.SchemaIdentifier?.Value;
        if (string.IsNullOrEmpty(schema)) schema = null; // db..table: the default schema
        if (schema != null && (schema.Equals("sys", StringComparison.OrdinalIgnoreCase) || schema.Equals("information_schema", StringComparison.OrdinalIgnoreCase)))
            return Q(schema + "." + b);
        if (schema != null && !schema.Equals("dbo", StringComparison.OrdinalIgnoreCase) && !b.StartsWith("#"))
            return Q(schema) + "." + Q(b);
        return Q(b);
    }

    void Var(string name)
    {
        name = name.ToLowerInvariant();
        if (VarName != null) { sb.Append(VarName(name)); return; }
        int i = vars.IndexOf(name);
        if (i < 0) { vars.Add(name); i = vars.Count - 1; }
        sb.Append('$').Append(i + 1);
    }

    // ---------------------------------------------------------------- queries
    void Ctes(WithCtesAndXmlNamespaces w)
    {
        if (w == null || w.CommonTableExpressions.Count == 0) return;
        sb.Append("WITH RECURSIVE ");
        bool first = true;
        foreach (var c in w.CommonTableExpressions)
        {
            if (!first) sb.Append(", ");
            first = false;
            sb.Append(Q(c.ExpressionName.Value));
            if (c.Columns.Count > 0) sb.Append(" (").Append(string.Join(", ", c.Columns.Select(x => Q(x.Value)))).Append(')');
            sb.Append(" AS (");
            Query(c.QueryExpression);
            sb.Append(')');
        }
        sb.Append(' ');
    }

    public void Query(QueryExpression q)
    {
        var outerSelf = selfCols;
        selfCols = null;
        try { QueryBody(q); } finally { selfCols = outerSelf; }
    }

    void QueryBody(QueryExpression q)
    {
        switch (q)
        {
            case QuerySpecification qs: Spec(qs); break;
            case BinaryQueryExpression b:
                Branch(b.FirstQueryExpression);
                sb.Append(b.BinaryQueryExpressionType switch
                {
                    BinaryQueryExpressionType.Union => " UNION ",
                    BinaryQueryExpressionType.Except => " EXCEPT ",
                    _ => " INTERSECT "
                });
                if (b.All) sb.Append("ALL ");
                Branch(b.SecondQueryExpression);
                OrderBy(b.OrderByClause);
                Offset(b.OffsetClause);
                break;
            case QueryParenthesisExpression p:
                sb.Append('('); Query(p.QueryExpression); sb.Append(')');
                OrderBy(p.OrderByClause);
                Offset(p.OffsetClause);
                break;
            default: throw NS(q);
        }
    }

    void Branch(QueryExpression q)
    {
        bool wrap = q is QuerySpecification qs && (qs.TopRowFilter != null || qs.OrderByClause != null || qs.OffsetClause != null);
        if (wrap) sb.Append('(');
        Query(q);
        if (wrap) sb.Append(')');
    }

    void Spec(QuerySpecification qs)
    {
        // (SELECT expr FROM … FOR XML PATH('')): string concatenation
        if (qs.ForClause is XmlForClause xml && qs.SelectElements.Count == 1 && qs.SelectElements[0] is SelectScalarExpression only)
        {
            _ = xml;
            // SQL Server's FOR XML PATH('') escapes characters such as &, < and > in the joined
            // text and can wrap values in elements; string_agg here joins the raw text with no
            // escaping, and the XML mode and path argument are ignored.
            sb.Append("SELECT string_agg((");
            Expr(only.Expression);
            sb.Append(")::text, ''");
            if (qs.OrderByClause != null) { sb.Append(' '); OrderByInner(qs.OrderByClause); }
            sb.Append(')');
            FromWhere(qs);
            return;
        }
        if (qs.ForClause != null) throw NS(qs.ForClause, "FOR XML/JSON");
        sb.Append("SELECT ");
        if (qs.UniqueRowFilter == UniqueRowFilter.Distinct) sb.Append("DISTINCT ");
        bool firstEl = true;
        foreach (var e in qs.SelectElements)
        {
            if (!firstEl) sb.Append(", ");
            firstEl = false;
            switch (e)
            {
                case SelectStarExpression st:
                    if (st.Qualifier != null) sb.Append(Q(st.Qualifier.Identifiers.Last().Value)).Append('.');
                    sb.Append('*');
                    break;
                case SelectScalarExpression sc:
                    Expr(sc.Expression);
                    if (sc.ColumnName != null) { sb.Append(" AS ").Append(Q(sc.ColumnName.Value)); aliases.Add(sc.ColumnName.Value); }
                    break;
                case SelectSetVariable sv:
                    if (sv.AssignmentKind != AssignmentKind.Equals) throw NS(sv, "compound assignment in SELECT");
                    Expr(sv.Expression);
                    break;
                default: throw NS(e);
            }
        }
        FromWhere(qs);
        if (qs.GroupByClause != null)
        {
            sb.Append(" GROUP BY ");
            bool f = true;
            foreach (var g in qs.GroupByClause.GroupingSpecifications)
            {
                if (!f) sb.Append(", ");
                f = false;
                if (g is ExpressionGroupingSpecification eg) Expr(eg.Expression);
                else throw NS(g);
            }
        }
        if (qs.HavingClause != null) { sb.Append(" HAVING "); Bool(qs.HavingClause.SearchCondition); }
        OrderBy(qs.OrderByClause);
        if (qs.TopRowFilter != null)
        {
            var top = qs.TopRowFilter;
            if (top.Percent)
            {
                var pe = top.Expression;
                while (pe is ParenthesisExpression pp) pe = pp.Expression;
                // SQL Server accepts any TOP n PERCENT; this accepts only a literal 100, which
                // adds no limit at all, and rejects every other percentage.
                if (!(pe is IntegerLiteral il && il.Value == "100")) throw NS(top, "TOP … PERCENT");
            }
            else if (top.WithTies) { sb.Append(" FETCH FIRST ("); Expr(top.Expression); sb.Append(") ROWS WITH TIES"); }
            else { sb.Append(" LIMIT ("); Expr(top.Expression); sb.Append(')'); }
        }
        Offset(qs.OffsetClause);
    }

    void FromWhere(QuerySpecification qs)
    {
        if (qs.FromClause != null) { sb.Append(" FROM "); From(qs.FromClause); }
        if (qs.WhereClause != null) { sb.Append(" WHERE "); Bool(qs.WhereClause.SearchCondition); }
    }

    void From(FromClause f)
    {
        bool first = true;
        foreach (var t in f.TableReferences)
        {
            if (!first) sb.Append(", ");
            first = false;
            Table(t);
        }
    }

    void OrderBy(OrderByClause o)
    {
        if (o == null) return;
        sb.Append(' ');
        OrderByInner(o);
    }

    void OrderByInner(OrderByClause o)
    {
        sb.Append("ORDER BY ");
        bool first = true;
        foreach (var e in o.OrderByElements)
        {
            if (!first) sb.Append(", ");
            first = false;
            Expr(e.Expression);
            // SQL Server sorts NULL first ascending, last descending: the opposite of PostgreSQL
            if (e.SortOrder == SortOrder.Descending) sb.Append(" DESC NULLS LAST");
            else sb.Append(" NULLS FIRST");
        }
    }

    void Offset(OffsetClause o)
    {
        if (o == null) return;
        sb.Append(" OFFSET ("); Expr(o.OffsetExpression); sb.Append(')');
        if (o.FetchExpression != null) { sb.Append(" LIMIT ("); Expr(o.FetchExpression); sb.Append(')'); }
    }

    void Alias(Identifier a)
    {
        if (a != null) sb.Append(" AS ").Append(Q(a.Value));
    }

    public void Table(TableReference t)
    {
        switch (t)
        {
            case NamedTableReference n:
                sb.Append(TableName(n.SchemaObject));
                Alias(n.Alias);
                break;
            case QualifiedJoin j:
                Table(j.FirstTableReference);
                sb.Append(j.QualifiedJoinType switch
                {
                    QualifiedJoinType.Inner => " INNER JOIN ",
                    QualifiedJoinType.LeftOuter => " LEFT JOIN ",
                    QualifiedJoinType.RightOuter => " RIGHT JOIN ",
                    _ => " FULL JOIN "
                });
                Table(j.SecondTableReference);
                sb.Append(" ON ");
                Bool(j.SearchCondition);
                break;
            case UnqualifiedJoin u:
                Table(u.FirstTableReference);
                switch (u.UnqualifiedJoinType)
                {
                    case UnqualifiedJoinType.CrossJoin: sb.Append(" CROSS JOIN "); Table(u.SecondTableReference); break;
                    case UnqualifiedJoinType.CrossApply: sb.Append(" CROSS JOIN LATERAL "); Table(u.SecondTableReference); break;
                    case UnqualifiedJoinType.OuterApply: sb.Append(" LEFT JOIN LATERAL "); Table(u.SecondTableReference); sb.Append(" ON true"); break;
                    default: throw NS(u);
                }
                break;
            case JoinParenthesisTableReference p:
                sb.Append('('); Table(p.Join); sb.Append(')');
                break;
            case QueryDerivedTable d:
                sb.Append('('); Query(d.QueryExpression); sb.Append(')');
                Alias(d.Alias);
                if (d.Columns.Count > 0) sb.Append(" (").Append(string.Join(", ", d.Columns.Select(c => Q(c.Value)))).Append(')');
                break;
            case SchemaObjectFunctionTableReference fn:
                sb.Append(TableName(fn.SchemaObject)).Append('(');
                Args(fn.Parameters);
                sb.Append(')');
                Alias(fn.Alias);
                break;
            case VariableTableReference v:
                sb.Append(Q(v.Variable.Name));
                Alias(v.Alias);
                break;
            case InlineDerivedTable idt:
                sb.Append("(VALUES ");
                bool first = true;
                foreach (var row in idt.RowValues)
                {
                    if (!first) sb.Append(", ");
                    first = false;
                    sb.Append('('); Args(row.ColumnValues); sb.Append(')');
                }
                sb.Append(')');
                Alias(idt.Alias);
                if (idt.Columns.Count > 0) sb.Append(" (").Append(string.Join(", ", idt.Columns.Select(c => Q(c.Value)))).Append(')');
                break;
            default: throw NS(t);
        }
    }

    void Args(IList<ScalarExpression> args)
    {
        bool first = true;
        foreach (var a in args)
        {
            if (!first) sb.Append(", ");
            first = false;
            Expr(a);
        }
    }

    // ---------------------------------------------------------------- DML
    List<ColHint> Output(OutputClause o, bool deleted)
    {
        if (o == null) return null;
        sb.Append(" RETURNING ");
        var hints = new List<ColHint>();
        bool first = true;
        foreach (var e in o.SelectColumns)
        {
            if (!first) sb.Append(", ");
            first = false;
            if (e is SelectScalarExpression sc)
            {
                if (sc.Expression is ColumnReferenceExpression c && c.MultiPartIdentifier?.Count == 2)
                {
                    var q = c.MultiPartIdentifier.Identifiers[0].Value.ToUpperInvariant();
                    // SQL Server allows DELETED columns in an UPDATE's OUTPUT to give the old
                    // values; this rejects them, and for INSERTED the prefix is dropped, so
                    // RETURNING gives the new row.
                    if (q == "DELETED" && !deleted) throw NS(o, "OUTPUT DELETED in UPDATE");
                    sb.Append(Q(c.MultiPartIdentifier.Identifiers[1].Value));
                }
                else Expr(sc.Expression);
                if (sc.ColumnName != null) sb.Append(" AS ").Append(Q(sc.ColumnName.Value));
                hints.Add(new ColHint { Name = ElementName(sc) ?? "" });
            }
            else if (e is SelectStarExpression) { sb.Append('*'); hints.Add(new ColHint { Star = true }); }
            else throw NS(e);
        }
        return hints;
    }

    void Target(TableReference t)
    {
        switch (t)
        {
            case NamedTableReference n: sb.Append(TableName(n.SchemaObject)); break;
            case VariableTableReference v: sb.Append(Q(v.Variable.Name)); break;
            default: throw NS(t, "this DML target");
        }
    }

    List<ColHint> Insert(InsertSpecification i)
    {
        // SQL Server can send OUTPUT rows into a table or table variable with OUTPUT … INTO; here
        // that form is rejected outright.
        if (i.OutputIntoClause != null) throw NS(i, "OUTPUT … INTO");
        if (i.TopRowFilter != null) throw NS(i, "INSERT TOP");
        sb.Append("INSERT INTO ");
        Target(i.Target);
        if (i.Columns.Count > 0)
            sb.Append(" (").Append(string.Join(", ", i.Columns.Select(c => Q(c.MultiPartIdentifier.Identifiers.Last().Value)))).Append(')');
        else if (InsertColumns != null && i.Target is NamedTableReference nt && InsertColumns(TableName(nt.SchemaObject)) is { } cols)
            sb.Append(" (").Append(string.Join(", ", cols.Select(Q))).Append(')');
        var s0 = sb.Length;
        switch (i.InsertSource)
        {
            case ValuesInsertSource v when v.IsDefaultValues: sb.Append(" DEFAULT VALUES"); break;
            case ValuesInsertSource v:
                sb.Append(" VALUES ");
                bool first = true;
                foreach (var row in v.RowValues)
                {
                    if (!first) sb.Append(", ");
                    first = false;
                    sb.Append('('); Args(row.ColumnValues); sb.Append(')');
                }
                break;
            case SelectInsertSource s: sb.Append(' '); Query(s.Select); break;
            default: throw NS(i.InsertSource, "INSERT … EXEC here");
        }
        _ = s0;
        return Output(i.OutputClause, false);
    }

    /// <summary>Finds the FROM clause's reference to the UPDATE/DELETE target (by alias or name).</summary>
    static NamedTableReference FindTarget(TableReference t, string name)
    {
        switch (t)
        {
            case NamedTableReference n:
                if (n.Alias != null ? n.Alias.Value.Equals(name, StringComparison.OrdinalIgnoreCase)
                                    : n.SchemaObject.BaseIdentifier.Value.Equals(name, StringComparison.OrdinalIgnoreCase)) return n;
                return null;
            case JoinTableReference j: return FindTarget(j.FirstTableReference, name) ?? FindTarget(j.SecondTableReference, name);
            case JoinParenthesisTableReference p: return FindTarget(p.Join, name);
            default: return null;
        }
    }

    (string real, string refName) ResolveTarget(TableReference target, FromClause from)
    {
        if (from == null || target is not NamedTableReference nt || nt.SchemaObject.SchemaIdentifier != null && nt.SchemaObject.Count > 2) return (null, null);
        var name = nt.SchemaObject.BaseIdentifier.Value;
        foreach (var t in from.TableReferences)
        {
            var f = FindTarget(t, name);
            if (f != null) return (TableName(f.SchemaObject), f.Alias != null ? Q(f.Alias.Value) : TableName(f.SchemaObject));
        }
        return (null, null);
    }

    List<ColHint> Update(UpdateSpecification u)
    {
        if (u.OutputIntoClause != null) throw NS(u, "OUTPUT … INTO");
        var (real, refName) = ResolveTarget(u.Target, u.FromClause);
        sb.Append("UPDATE ");
        if (real != null) sb.Append(real).Append(" AS \"__t\"");
        else Target(u.Target);
        sb.Append(" SET ");
        bool first = true;
        if (real != null && TableColumns?.Invoke(real) is { } targetCols) (selfCols, selfRef) = (new HashSet<string>(targetCols, StringComparer.OrdinalIgnoreCase), refName);
        foreach (var c in u.SetClauses)
        {
            if (c is not AssignmentSetClause a || a.Column == null) throw NS(c, "this SET clause in UPDATE");
            if (!first) sb.Append(", ");
            first = false;
            var col = Q(a.Column.MultiPartIdentifier.Identifiers.Last().Value);
            sb.Append(col).Append(" = ");
            if (a.AssignmentKind != AssignmentKind.Equals)
            {
                sb.Append('(').Append(real != null ? refName + "." + col : col).Append(a.AssignmentKind switch
                {
                    AssignmentKind.AddEquals => " + ",
                    AssignmentKind.SubtractEquals => " - ",
                    AssignmentKind.MultiplyEquals => " * ",
                    AssignmentKind.DivideEquals => " / ",
                    _ => throw NS(a)
                });
                Expr(a.NewValue);
                sb.Append(')');
            }
            else Expr(a.NewValue);
        }
        var setCols = selfCols;
        selfCols = null;
        if (u.FromClause != null) { sb.Append(" FROM "); From(u.FromClause); }
        selfCols = setCols;
        WhereDml(u.WhereClause, real != null ? refName : null, u.TopRowFilter, u.Target);
        selfCols = null;
        return Output(u.OutputClause, false);
    }

    List<ColHint> Delete(DeleteSpecification d)
    {
        if (d.OutputIntoClause != null) throw NS(d, "OUTPUT … INTO");
        var (real, refName) = ResolveTarget(d.Target, d.FromClause);
        sb.Append("DELETE FROM ");
        if (real != null) sb.Append(real).Append(" AS \"__t\"");
        else Target(d.Target);
        if (d.FromClause != null) { sb.Append(" USING "); From(d.FromClause); }
        WhereDml(d.WhereClause, real != null ? refName : null, d.TopRowFilter, d.Target);
        return Output(d.OutputClause, true);
    }

    void WhereDml(WhereClause w, string selfJoinRef, TopRowFilter top, TableReference target)
    {
        // SQL Server supports positioned UPDATE and DELETE through a cursor with WHERE CURRENT OF;
        // here that form is rejected.
        if (w?.Cursor != null) throw NS(w, "WHERE CURRENT OF");
        var conds = new List<Action>();
        if (selfJoinRef != null) conds.Add(() => sb.Append("\"__t\".ctid = ").Append(selfJoinRef).Append(".ctid"));
        if (w != null) conds.Add(() => { sb.Append('('); Bool(w.SearchCondition); sb.Append(')'); });
        if (top != null)
        {
            // SQL Server allows TOP together with a FROM clause in UPDATE and DELETE; here that
            // mix is rejected, as is TOP … PERCENT.
            if (selfJoinRef != null || top.Percent) throw NS(top, "TOP in UPDATE/DELETE with FROM");
            conds.Add(() =>
            {
                sb.Append("ctid IN (SELECT ctid FROM "); Target(target);
                if (w != null) { sb.Append(" WHERE "); Bool(w.SearchCondition); }
                sb.Append(" LIMIT ("); Expr(top.Expression); sb.Append("))");
            });
        }
        for (int i = 0; i < conds.Count; i++)
        {
            sb.Append(i == 0 ? " WHERE " : " AND ");
            conds[i]();
        }
    }

    // ---------------------------------------------------------------- expressions
    void Multi(IList<Identifier> ids, int count)
    {
        // [db.][schema.]table.column → "table"."column"
        int start = Math.Max(0, count - 2);
        if (count == 1) { sb.Append(Q(ids[0].Value)); return; }
        for (int i = start; i < count; i++)
        {
            if (i > start) sb.Append('.');
            sb.Append(Q(ids[i].Value));
        }
    }

    public void Expr(ScalarExpression e)
    {
        switch (e)
        {
            case null: sb.Append("NULL"); break;
            case ColumnReferenceExpression c:
                if (c.ColumnType == ColumnType.Wildcard) { sb.Append('*'); break; }
                if (c.MultiPartIdentifier == null) throw NS(c, "$IDENTITY/$ROWGUID");
                if (selfCols != null && c.MultiPartIdentifier.Count == 1 && selfCols.Contains(c.MultiPartIdentifier[0].Value))
                    sb.Append(selfRef).Append('.');
                Multi(c.MultiPartIdentifier.Identifiers, c.MultiPartIdentifier.Count);
                break;
            case IntegerLiteral i: sb.Append(i.Value); break;
            case NumericLiteral n: sb.Append(n.Value); break;
            case RealLiteral r: sb.Append(r.Value).Append("::double precision"); break;
            case MoneyLiteral m: sb.Append(m.Value.TrimStart('$', '£', '€')); break;
            case StringLiteral s: sb.Append(Lit(s.Value)); if (s.Value.Length == 0) sb.Append("::text"); break; // '' stored into an int is 0
            case NullLiteral: sb.Append("NULL"); break;
            case BinaryLiteral b: sb.Append("'\\x").Append(b.Value.Substring(2)).Append("'::bytea"); break;
            case DefaultLiteral: sb.Append("DEFAULT"); break;
            case VariableReference v: Var(v.Name); break;
            case GlobalVariableExpression g: Global(g.Name); break;
            case ParenthesisExpression p: sb.Append('('); Expr(p.Expression); sb.Append(')'); break;
            case UnaryExpression u:
                sb.Append(u.UnaryExpressionType switch { UnaryExpressionType.Negative => "(-", UnaryExpressionType.Positive => "(+", _ => "(~" });
                Expr(u.Expression); sb.Append(')');
                break;
            case BinaryExpression b:
                sb.Append('(');
                Expr(b.FirstExpression);
                sb.Append(b.BinaryExpressionType switch
                {
                    BinaryExpressionType.Add => " + ",
                    BinaryExpressionType.Subtract => " - ",
                    BinaryExpressionType.Multiply => " * ",
                    BinaryExpressionType.Divide => " / ",
                    BinaryExpressionType.Modulo => " % ",
                    BinaryExpressionType.BitwiseAnd => " & ",
                    BinaryExpressionType.BitwiseOr => " | ",
                    BinaryExpressionType.BitwiseXor => " # ",
                    _ => throw NS(b)
                });
                Expr(b.SecondExpression);
                sb.Append(')');
                break;
            case SearchedCaseExpression sc:
                sb.Append("CASE");
                foreach (var w in sc.WhenClauses) { sb.Append(" WHEN "); Bool(w.WhenExpression); sb.Append(" THEN "); Expr(w.ThenExpression); }
                if (sc.ElseExpression != null) { sb.Append(" ELSE "); Expr(sc.ElseExpression); }
                sb.Append(" END");
                break;
            case SimpleCaseExpression cs:
                sb.Append("CASE ");
                Expr(cs.InputExpression);
                foreach (var w in cs.WhenClauses) { sb.Append(" WHEN "); Expr(w.WhenExpression); sb.Append(" THEN "); Expr(w.ThenExpression); }
                if (cs.ElseExpression != null) { sb.Append(" ELSE "); Expr(cs.ElseExpression); }
                sb.Append(" END");
                break;
            case IIfCall iif:
                sb.Append("CASE WHEN "); Bool(iif.Predicate); sb.Append(" THEN "); Expr(iif.ThenExpression);
                sb.Append(" ELSE "); Expr(iif.ElseExpression); sb.Append(" END");
                break;
            case CoalesceExpression co: sb.Append("COALESCE("); Args(co.Expressions); sb.Append(')'); break;
            case NullIfExpression ni: sb.Append("NULLIF("); Expr(ni.FirstExpression); sb.Append(", "); Expr(ni.SecondExpression); sb.Append(')'); break;
            case ScalarSubquery sq: sb.Append('('); Query(sq.QueryExpression); sb.Append(')'); break;
            case CastCall cc: Cast(cc.Parameter, cc.DataType, null); break;
            case ConvertCall cv: Cast(cv.Parameter, cv.DataType, cv.Style); break;
            case TryCastCall tc: Cast(tc.Parameter, tc.DataType, null); break;
            case TryConvertCall tv: Cast(tv.Parameter, tv.DataType, tv.Style); break;
            case LeftFunctionCall l: sb.Append("left("); Args(l.Parameters); sb.Append(')'); break;
            case RightFunctionCall r: sb.Append("right("); Args(r.Parameters); sb.Append(')'); break;
            case ParameterlessCall pc:
                // Besides CURRENT_TIMESTAMP, each parameterless call, such as USER, SESSION_USER
                // or SYSTEM_USER, gives the fixed text 'dbo', where SQL Server gives the actual
                // user or login name.
                sb.Append(pc.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp ? "getdate()" : "'dbo'");
                break;
            case FunctionCall f: Function(f); break;
            default: throw NS(e);
        }
    }

    void Global(string name)
    {
        switch (name.ToUpperInvariant())
        {
            case "@@IDENTITY": sb.Append("tsql_identity()"); break;
            case "@@SPID": sb.Append("pg_backend_pid()"); break;
            // SQL Server's @@VERSION reports the real product build and operating system; this is
            // a fixed text.
            case "@@VERSION": sb.Append("'Microsoft SQL Server 2019 (stand-in on PostgreSQL)'"); break;
            // SQL Server returns the actual server and service names here; this always gives
            // 'localhost'.
            case "@@SERVERNAME": case "@@SERVICENAME": sb.Append("'localhost'"); break;
            // @@DATEFIRST is fixed at 7 here, so SET DATEFIRST has no effect on it; in SQL Server
            // it follows the session's setting.
            case "@@DATEFIRST": sb.Append('7'); break;
            // In SQL Server this follows the session's SET LANGUAGE; here it is always
            // 'us_english'.
            case "@@LANGUAGE": sb.Append("'us_english'"); break;
            case "@@MAX_PRECISION": sb.Append("38"); break;
            default: Var(name); break; // @@ROWCOUNT, @@TRANCOUNT, @@ERROR, @@FETCH_STATUS: bound by the session
        }
    }

    void Cast(ScalarExpression value, DataTypeReference dt, ScalarExpression style)
    {
        var t = SqlType.From(dt, inCast: true);
        if (style != null && (t.Name is "nvarchar" or "varchar" or "nchar" or "char"))
        {
            sb.Append("CAST(tsql_fmt(");
            if (value is StringLiteral) { Expr(value); sb.Append("::text"); } else Expr(value);
            sb.Append(", "); Expr(style); sb.Append(") AS ").Append(t.Pg).Append(')');
            return;
        }
        if (style != null && t.Name is "datetime" or "datetime2" or "smalldatetime" or "date")
        {
            sb.Append("CAST(tsql_todate(("); Expr(value); sb.Append(")::text, "); Expr(style); sb.Append(") AS ").Append(t.Pg).Append(')');
            return;
        }
        if (t.Name is "int" or "bigint" or "smallint" or "tinyint" && value is not StringLiteral && value is not IntegerLiteral)
        {
            // SQL Server truncates fractions when converting to an integer type
            sb.Append("CAST(tsql_trunc("); Expr(value); sb.Append(") AS ").Append(t.Pg).Append(')');
            return;
        }
        sb.Append("CAST(");
        Expr(value);
        sb.Append(" AS ").Append(t.Pg).Append(')');
    }

    static string DatePart(ScalarExpression e)
    {
        string p = e switch
        {
            ColumnReferenceExpression c => c.MultiPartIdentifier.Identifiers.Last().Value,
            IdentifierLiteral il => il.Value,
            StringLiteral s => s.Value,
            _ => throw NS(e, "this DATEADD/DATEDIFF part")
        };
        return p.ToLowerInvariant() switch
        {
            "year" or "yy" or "yyyy" => "year",
            "quarter" or "qq" or "q" => "quarter",
            "month" or "mm" or "m" => "month",
            "dayofyear" or "dy" or "y" => "dayofyear",
            "day" or "dd" or "d" => "day",
            "week" or "wk" or "ww" => "week",
            "weekday" or "dw" or "w" => "weekday",
            "hour" or "hh" => "hour",
            "minute" or "mi" or "n" => "minute",
            "second" or "ss" or "s" => "second",
            "millisecond" or "ms" => "millisecond",
            var x => x
        };
    }

    void Over(OverClause o)
    {
        if (o == null) return;
        sb.Append(" OVER (");
        if (o.Partitions.Count > 0) { sb.Append("PARTITION BY "); Args(o.Partitions); }
        if (o.OrderByClause != null) { if (o.Partitions.Count > 0) sb.Append(' '); OrderByInner(o.OrderByClause); }
        // SQL Server accepts ROWS and RANGE window frames in OVER; here any frame clause is
        // rejected.
        if (o.WindowFrameClause != null) throw NS(o.WindowFrameClause, "window frames");
        sb.Append(')');
    }

    void Function(FunctionCall f)
    {
        var name = f.FunctionName.Value;
        if (f.CallTarget != null)
        {
            if (f.CallTarget is not MultiPartIdentifierCallTarget) throw NS(f, "method calls");
            sb.Append(Q(name)).Append('(');
            Args(f.Parameters);
            sb.Append(')');
            return;
        }
        var p = f.Parameters;
        void Call(string pg, int skip = 0)
        {
            sb.Append(pg).Append('(');
            if (f.UniqueRowFilter == UniqueRowFilter.Distinct) sb.Append("DISTINCT ");
            Args(p.Skip(skip).ToList());
            sb.Append(')');
            Over(f.OverClause);
        }
        switch (name.ToUpperInvariant())
        {
            case "ISNULL":
                if (p.Count == 2 && (p[1] is IntegerLiteral || p[1] is UnaryExpression { Expression: IntegerLiteral }))
                { sb.Append("isnull("); Expr(p[0]); sb.Append(", "); Expr(p[1]); sb.Append(')'); }
                else { sb.Append("COALESCE("); Args(p); sb.Append(')'); }
                break;
            case "COUNT": sb.Append("CAST("); Call("count"); sb.Append(" AS integer)"); break;
            case "COUNT_BIG": Call("count"); break;
            case "STDEV": Call("stddev"); break;
            case "STDEVP": Call("stddev_pop"); break;
            case "VAR": Call("variance"); break;
            case "VARP": Call("var_pop"); break;
            case "GETDATE": case "SYSDATETIME": case "CURRENT_TIMESTAMP": sb.Append("getdate()"); break;
            case "GETUTCDATE": case "SYSUTCDATETIME": sb.Append("(statement_timestamp() AT TIME ZONE 'UTC')"); break;
            // SQL Server's NEWSEQUENTIALID gives GUIDs that increase on the machine; here it gives
            // a random UUID, like NEWID, so values do not sort in creation order.
            case "NEWID": case "NEWSEQUENTIALID": sb.Append("gen_random_uuid()"); break;
            case "SCOPE_IDENTITY": sb.Append("tsql_identity()"); break;
            case "DATEADD": sb.Append("dateadd(").Append(Lit(DatePart(p[0]))).Append(", "); Expr(p[1]); sb.Append(", "); Expr(p[2]); sb.Append(')'); break;
            case "DATEDIFF": case "DATEDIFF_BIG":
                sb.Append("datediff(").Append(Lit(DatePart(p[0]))).Append(", "); Expr(p[1]); sb.Append(", "); Expr(p[2]); sb.Append(')'); break;
            case "DATEPART": sb.Append("datepart(").Append(Lit(DatePart(p[0]))).Append(", "); Expr(p[1]); sb.Append(')'); break;
            case "CEILING": Call("ceiling"); break;
            case "LOG": Call(p.Count == 1 ? "ln" : "log"); break;
            case "LOG10": Call("log"); break;
            // The arguments are dropped, so RAND(seed) does not reseed and give a repeatable value
            // as it does in SQL Server; each call here is a fresh random number.
            case "RAND": sb.Append("random()"); break;
            case "REPLICATE": Call("repeat"); break;
            case "SPACE": sb.Append("repeat(' ', "); Expr(p[0]); sb.Append(')'); break;
            case "CHAR": case "NCHAR": Call("chr"); break;
            case "UNICODE": Call("ascii"); break;
            case "DB_NAME": sb.Append("current_database()"); break;
            // SQL Server returns the real login or user name for these functions; here each gives
            // the fixed text 'dbo'.
            case "SUSER_SNAME": case "SUSER_NAME": case "USER_NAME": case "CURRENT_USER": case "SYSTEM_USER": sb.Append("'dbo'"); break;
            // SQL Server's HOST_NAME gives the client workstation name; here it is always
            // 'localhost'.
            case "HOST_NAME": sb.Append("'localhost'"); break;
            // SQL Server's APP_NAME gives the application name set by the connection; here it is a
            // fixed text.
            case "APP_NAME": sb.Append("'.Net SqlClient Data Provider'"); break;
            case "ERROR_MESSAGE": case "ERROR_NUMBER": case "ERROR_SEVERITY": case "ERROR_STATE": case "ERROR_LINE": case "ERROR_PROCEDURE":
                Var("@@" + name.ToLowerInvariant()); break;
            case "XACT_STATE": Var("@@xact_state"); break;
            case "STRING_AGG": Call("string_agg"); break;
            // SQL Server supports PARSE and TRY_PARSE with culture-aware parsing; here both are
            // rejected.
            case "TRY_PARSE": case "PARSE": throw NS(f, name);
            default:
                Call(name.ToLowerInvariant());
                break;
        }
    }

    // ---------------------------------------------------------------- predicates
    public void Bool(BooleanExpression b)
    {
        switch (b)
        {
            case BooleanComparisonExpression c:
                Expr(c.FirstExpression);
                sb.Append(c.ComparisonType switch
                {
                    BooleanComparisonType.Equals => " = ",
                    BooleanComparisonType.NotEqualToBrackets or BooleanComparisonType.NotEqualToExclamation => " <> ",
                    BooleanComparisonType.GreaterThan => " > ",
                    BooleanComparisonType.LessThan => " < ",
                    BooleanComparisonType.GreaterThanOrEqualTo or BooleanComparisonType.NotLessThan => " >= ",
                    BooleanComparisonType.LessThanOrEqualTo or BooleanComparisonType.NotGreaterThan => " <= ",
                    _ => throw NS(c)
                });
                Expr(c.SecondExpression);
                break;
            case BooleanBinaryExpression bb:
                sb.Append('(');
                Bool(bb.FirstExpression);
                sb.Append(bb.BinaryExpressionType == BooleanBinaryExpressionType.And ? " AND " : " OR ");
                Bool(bb.SecondExpression);
                sb.Append(')');
                break;
            case BooleanNotExpression n: sb.Append("NOT ("); Bool(n.Expression); sb.Append(')'); break;
            case BooleanParenthesisExpression p: sb.Append('('); Bool(p.Expression); sb.Append(')'); break;
            case BooleanIsNullExpression n: Expr(n.Expression); sb.Append(n.IsNot ? " IS NOT NULL" : " IS NULL"); break;
            case InPredicate i:
                Expr(i.Expression);
                sb.Append(i.NotDefined ? " NOT IN (" : " IN (");
                if (i.Subquery != null) Query(i.Subquery.QueryExpression); else Args(i.Values);
                sb.Append(')');
                break;
            case LikePredicate l:
                Expr(l.FirstExpression);
                // ILIKE always ignores case, while SQL Server's LIKE follows the column's
                // collation. PostgreSQL patterns also treat [ ] as plain characters, where SQL
                // Server reads [a-z] and [^x] as character classes.
                sb.Append(l.NotDefined ? " NOT ILIKE " : " ILIKE ");
                Expr(l.SecondExpression);
                if (l.EscapeExpression != null) { sb.Append(" ESCAPE "); Expr(l.EscapeExpression); }
                else sb.Append(" ESCAPE ''");
                break;
            case BooleanTernaryExpression t:
                Expr(t.FirstExpression);
                sb.Append(t.TernaryExpressionType == BooleanTernaryExpressionType.Between ? " BETWEEN " : " NOT BETWEEN ");
                Expr(t.SecondExpression); sb.Append(" AND "); Expr(t.ThirdExpression);
                break;
            case ExistsPredicate e: sb.Append("EXISTS ("); Query(e.Subquery.QueryExpression); sb.Append(')'); break;
            case SubqueryComparisonPredicate s:
                Expr(s.Expression);
                sb.Append(s.ComparisonType switch
                {
                    BooleanComparisonType.Equals => " = ",
                    BooleanComparisonType.NotEqualToBrackets or BooleanComparisonType.NotEqualToExclamation => " <> ",
                    BooleanComparisonType.GreaterThan => " > ",
                    BooleanComparisonType.LessThan => " < ",
                    BooleanComparisonType.GreaterThanOrEqualTo => " >= ",
                    _ => " <= "
                });
                sb.Append(s.SubqueryComparisonPredicateType == SubqueryComparisonPredicateType.All ? "ALL (" : "ANY (");
                Query(s.Subquery.QueryExpression);
                sb.Append(')');
                break;
            default: throw NS(b);
        }
    }

    // ---------------------------------------------------------------- DDL
    public static string ColumnDefinition(ColumnDefinition c, Translator t)
    {
        var sb = t.sb;
        sb.Append(Q(c.ColumnIdentifier.Value)).Append(' ');
        if (c.ComputedColumnExpression != null)
        {
            // SQL Server supports computed columns (AS expression, optionally PERSISTED); here any
            // computed column is rejected.
            throw NS(c, "computed columns");
        }
        var type = SqlType.From(c.DataType);
        sb.Append(type.Pg);
        if (c.IdentityOptions != null)
        {
            sb.Append(" GENERATED BY DEFAULT AS IDENTITY");
            var io = c.IdentityOptions;
            if (io.IdentitySeed != null || io.IdentityIncrement != null)
            {
                sb.Append(" (");
                if (io.IdentitySeed != null) { sb.Append("START WITH "); t.Expr(io.IdentitySeed); sb.Append(' '); }
                if (io.IdentityIncrement != null) { sb.Append("INCREMENT BY "); t.Expr(io.IdentityIncrement); }
                sb.Append(')');
            }
        }
        if (c.DefaultConstraint != null) { sb.Append(" DEFAULT "); t.Expr(c.DefaultConstraint.Expression); }
        foreach (var con in c.Constraints)
        {
            switch (con)
            {
                case NullableConstraintDefinition n: sb.Append(n.Nullable ? " NULL" : " NOT NULL"); break;
                case UniqueConstraintDefinition u: sb.Append(u.IsPrimaryKey ? " PRIMARY KEY" : " UNIQUE"); break;
                case ForeignKeyConstraintDefinition fk:
                    sb.Append(" REFERENCES ").Append(t.TableName(fk.ReferenceTableName));
                    if (fk.ReferencedTableColumns.Count > 0) sb.Append(" (").Append(string.Join(", ", fk.ReferencedTableColumns.Select(x => Q(x.Value)))).Append(')');
                    FkActions(fk, sb);
                    break;
                case CheckConstraintDefinition ck: sb.Append(" CHECK ("); t.Bool(ck.CheckCondition); sb.Append(')'); break;
                case DefaultConstraintDefinition d: sb.Append(" DEFAULT "); t.Expr(d.Expression); break;
                // Column constraints of other kinds are skipped without an error, where SQL Server
                // would apply them.
                default: break;
            }
        }
        return type.Pg;
    }

    static void FkActions(ForeignKeyConstraintDefinition fk, StringBuilder sb)
    {
        if (fk.DeleteAction == DeleteUpdateAction.Cascade) sb.Append(" ON DELETE CASCADE");
        else if (fk.DeleteAction == DeleteUpdateAction.SetNull) sb.Append(" ON DELETE SET NULL");
        else if (fk.DeleteAction == DeleteUpdateAction.SetDefault) sb.Append(" ON DELETE SET DEFAULT");
        // SQL Server also accepts ON UPDATE SET DEFAULT; here that action is not printed, so the
        // key falls back to PostgreSQL's default of NO ACTION.
        if (fk.UpdateAction == DeleteUpdateAction.Cascade) sb.Append(" ON UPDATE CASCADE");
        else if (fk.UpdateAction == DeleteUpdateAction.SetNull) sb.Append(" ON UPDATE SET NULL");
    }

    public void TableConstraint(ConstraintDefinition con)
    {
        if (con.ConstraintIdentifier != null) sb.Append("CONSTRAINT ").Append(Q(con.ConstraintIdentifier.Value)).Append(' ');
        switch (con)
        {
            case UniqueConstraintDefinition u:
                sb.Append(u.IsPrimaryKey ? "PRIMARY KEY (" : "UNIQUE (");
                sb.Append(string.Join(", ", u.Columns.Select(x => Q(x.Column.MultiPartIdentifier.Identifiers.Last().Value)))).Append(')');
                break;
            case ForeignKeyConstraintDefinition fk:
                sb.Append("FOREIGN KEY (").Append(string.Join(", ", fk.Columns.Select(x => Q(x.Value)))).Append(") REFERENCES ")
                  .Append(TableName(fk.ReferenceTableName));
                if (fk.ReferencedTableColumns.Count > 0) sb.Append(" (").Append(string.Join(", ", fk.ReferencedTableColumns.Select(x => Q(x.Value)))).Append(')');
                FkActions(fk, sb);
                break;
            case CheckConstraintDefinition ck: sb.Append("CHECK ("); Bool(ck.CheckCondition); sb.Append(')'); break;
            default: throw NS(con);
        }
    }

    public static string CreateTable(CreateTableStatement ct, List<string> names)
    {
        var t = new Translator();
        var sb = t.sb;
        bool temp = ct.SchemaObjectName.BaseIdentifier.Value.StartsWith("#");
        names.Add(ct.SchemaObjectName.BaseIdentifier.Value);
        sb.Append(temp ? "CREATE TEMP TABLE " : "CREATE TABLE ").Append(t.TableName(ct.SchemaObjectName)).Append(" (");
        bool first = true;
        var defaults = new List<string>();
        foreach (var c in ct.Definition.ColumnDefinitions)
        {
            if (!first) sb.Append(", ");
            first = false;
            ColumnDefinition(c, t);
            names.Add(c.ColumnIdentifier.Value);
        }
        foreach (var con in ct.Definition.TableConstraints)
        {
            if (con is DefaultConstraintDefinition d)
            {
                var tt = new Translator(); tt.Expr(d.Expression);
                defaults.Add($"ALTER TABLE {t.TableName(ct.SchemaObjectName)} ALTER COLUMN {Q(d.Column.Value)} SET DEFAULT {tt.sb}");
                continue;
            }
            sb.Append(", ");
            t.TableConstraint(con);
        }
        sb.Append(')');
        foreach (var d in defaults) sb.Append("; ").Append(d);
        return sb.ToString();
    }
}
