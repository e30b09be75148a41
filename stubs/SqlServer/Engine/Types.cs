// Part of the stand-in for Microsoft SQL Server (no real SQL Server can run here): PostgreSQL does the work.
// T-SQL data types: their PostgreSQL spelling, the Npgsql parameter type and conversions of .NET values.
using System.Globalization;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using NpgsqlTypes;

namespace SqlServerStandIn;

sealed class SqlType
{
    public string Name;          // T-SQL base name, lower case
    public string Pg;            // PostgreSQL type text
    public NpgsqlDbType Db;
    public int Length = -1;      // characters / bytes, -1 = max
    public byte Precision = 38, Scale;

    public static readonly SqlType Unknown = new() { Name = "nvarchar", Pg = "text", Db = NpgsqlDbType.Unknown };
    public static readonly SqlType Int = FromName("int", null);
    public static readonly SqlType NVarCharMax = FromName("nvarchar", new[] { "max" });

    public static SqlType From(DataTypeReference dt, bool inCast = false)
    {
        if (dt == null) return Unknown;
        var name = dt.Name.BaseIdentifier.Value;
        var args = new List<string>();
        if (dt is ParameterizedDataTypeReference p)
            foreach (var a in p.Parameters)
                args.Add(a is MaxLiteral ? "max" : a.Value);
        return FromName(name, args, inCast);
    }

    public static SqlType FromName(string name, IList<string> args, bool inCast = false)
    {
        name = name.ToLowerInvariant();
        int A(int i, int d) => args != null && args.Count > i && int.TryParse(args[i], out var v) ? v : d;
        bool max = args != null && args.Count > 0 && args[0] == "max";
        var t = new SqlType { Name = name };
        switch (name)
        {
            case "int": t.Pg = "integer"; t.Db = NpgsqlDbType.Integer; break;
            case "bigint": t.Pg = "bigint"; t.Db = NpgsqlDbType.Bigint; break;
            // tinyint is stored as smallint, so values from -32768 to 32767 are accepted, where
            // SQL Server's tinyint allows only 0 to 255.
            case "smallint": case "tinyint": t.Pg = "smallint"; t.Db = NpgsqlDbType.Smallint; break;
            case "bit": t.Pg = "boolean"; t.Db = NpgsqlDbType.Boolean; break;
            case "decimal": case "numeric":
                t.Precision = (byte)A(0, 18); t.Scale = (byte)A(1, 0);
                t.Pg = $"numeric({t.Precision},{t.Scale})"; t.Db = NpgsqlDbType.Numeric; break;
            case "money": t.Precision = 19; t.Scale = 4; t.Pg = "numeric(19,4)"; t.Db = NpgsqlDbType.Numeric; break;
            case "smallmoney": t.Precision = 10; t.Scale = 4; t.Pg = "numeric(10,4)"; t.Db = NpgsqlDbType.Numeric; break;
            case "float": t.Pg = A(0, 53) <= 24 ? "real" : "double precision"; t.Db = A(0, 53) <= 24 ? NpgsqlDbType.Real : NpgsqlDbType.Double; break;
            case "real": t.Pg = "real"; t.Db = NpgsqlDbType.Real; break;
            // All three types become timestamp, which keeps microseconds. SQL Server rounds
            // datetime to about 1/300 second and smalldatetime to the minute, so values that would
            // differ there compare equal here.
            case "datetime": case "datetime2": case "smalldatetime":
                t.Pg = "timestamp"; t.Db = NpgsqlDbType.Timestamp; break;
            case "datetimeoffset": t.Pg = "timestamptz"; t.Db = NpgsqlDbType.TimestampTz; break;
            case "date": t.Pg = "date"; t.Db = NpgsqlDbType.Date; break;
            case "time": t.Pg = "time"; t.Db = NpgsqlDbType.Time; break;
            case "uniqueidentifier": t.Pg = "uuid"; t.Db = NpgsqlDbType.Uuid; break;
            case "varbinary": case "binary": case "image": case "timestamp": case "rowversion":
                t.Pg = "bytea"; t.Db = NpgsqlDbType.Bytea; break;
            case "nvarchar": case "varchar": case "sysname":
                if (name == "sysname") { t.Length = 128; t.Pg = "varchar(128)"; }
                else if (max) t.Pg = "text";
                else { t.Length = A(0, inCast ? 30 : 1); t.Pg = $"varchar({t.Length})"; }
                t.Db = t.Length < 0 ? NpgsqlDbType.Text : NpgsqlDbType.Varchar;
                // columns, variables and parameters compare case-insensitively, as under SQL Server's default collation
                if (!inCast) { t.Pg = "citext"; t.Db = NpgsqlDbType.Citext; }
                break;
            case "nchar": case "char":
                t.Length = A(0, inCast ? 30 : 1); t.Pg = $"char({t.Length})"; t.Db = NpgsqlDbType.Char; break;
            // xml is plain text in this stub, so the content is not checked for well-formedness
            // the way SQL Server's xml type checks it.
            case "ntext": case "text": case "xml": case "sql_variant":
                t.Pg = "text"; t.Db = NpgsqlDbType.Text; break;
            default:
                throw new TsqlError(2715, $"Column, parameter, or variable: Cannot find data type {name}.");
        }
        return t;
    }

    /// <summary>The SqlType of a parameter the client sent.</summary>
    public static SqlType FromClient(ColumnInfo c, object value)
    {
        var clr = c?.ClrType ?? value?.GetType() ?? typeof(string);
        if (value == null || value is DBNull) return Unknown;
        if (clr == typeof(int)) return FromName("int", null);
        if (clr == typeof(long)) return FromName("bigint", null);
        if (clr == typeof(short) || clr == typeof(byte)) return FromName("smallint", null);
        if (clr == typeof(bool)) return FromName("bit", null);
        if (clr == typeof(decimal)) return new SqlType { Name = "decimal", Pg = "numeric", Db = NpgsqlDbType.Numeric };
        if (clr == typeof(double)) return FromName("float", null);
        if (clr == typeof(float)) return FromName("real", null);
        if (clr == typeof(DateTime)) return FromName("datetime", null);
        if (clr == typeof(DateTimeOffset)) return FromName("datetimeoffset", null);
        if (clr == typeof(Guid)) return FromName("uniqueidentifier", null);
        if (clr == typeof(byte[])) return FromName("varbinary", new[] { "max" });
        if (clr == typeof(TimeSpan)) return FromName("time", null);
        return Unknown;
    }

    /// <summary>Converts a .NET value to the .NET representation of this type (as Npgsql wants it), like SQL Server's implicit conversion.</summary>
    public object Convert(object v)
    {
        if (v == null || v is DBNull) return DBNull.Value;
        var ci = CultureInfo.InvariantCulture;
        try
        {
            switch (Db)
            {
                case NpgsqlDbType.Integer: return v is bool b1 ? (b1 ? 1 : 0) : v is string s1 ? (s1.Trim() == "" ? 0 : int.Parse(s1.Trim(), ci)) : System.Convert.ToInt32(v, ci);
                case NpgsqlDbType.Bigint: return v is bool b2 ? (b2 ? 1L : 0L) : v is string s2 ? (s2.Trim() == "" ? 0L : long.Parse(s2.Trim(), ci)) : System.Convert.ToInt64(v, ci);
                case NpgsqlDbType.Smallint: return v is bool b3 ? (short)(b3 ? 1 : 0) : v is string s3 ? (s3.Trim() == "" ? (short)0 : short.Parse(s3.Trim(), ci)) : System.Convert.ToInt16(v, ci);
                case NpgsqlDbType.Boolean:
                    // A string other than "1" or "true" (ignoring case) gives false. For example,
                    // "abc" gives false and does not fail, whereas SQL Server raises conversion
                    // error 245. A numeric string such as "2" also gives false here.
                    if (v is string s4) { s4 = s4.Trim(); return s4 == "1" || s4.Equals("true", StringComparison.OrdinalIgnoreCase); }
                    return System.Convert.ToBoolean(v, ci);
                case NpgsqlDbType.Numeric:
                    {
                        var d = v is bool b5 ? (b5 ? 1m : 0m) : v is string s5 ? decimal.Parse(s5.Trim(), NumberStyles.Float, ci) : System.Convert.ToDecimal(v, ci);
                        return Pg == "numeric" ? d : Math.Round(d, Scale, MidpointRounding.AwayFromZero);
                    }
                case NpgsqlDbType.Double: return v is string s6 ? double.Parse(s6, ci) : System.Convert.ToDouble(v, ci);
                case NpgsqlDbType.Real: return v is string s7 ? float.Parse(s7, ci) : System.Convert.ToSingle(v, ci);
                case NpgsqlDbType.Timestamp:
                    {
                        var dt = v is string s8 ? DateTime.Parse(s8, ci) : v is DateTimeOffset o ? o.DateTime : System.Convert.ToDateTime(v, ci);
                        return DateTime.SpecifyKind(dt, DateTimeKind.Unspecified);
                    }
                case NpgsqlDbType.TimestampTz:
                    return v is DateTimeOffset o2 ? o2.ToUniversalTime() : new DateTimeOffset(DateTime.SpecifyKind(System.Convert.ToDateTime(v, ci), DateTimeKind.Utc));
                case NpgsqlDbType.Date:
                    return DateTime.SpecifyKind((v is string s9 ? DateTime.Parse(s9, ci) : System.Convert.ToDateTime(v, ci)).Date, DateTimeKind.Unspecified);
                case NpgsqlDbType.Time: return v is TimeSpan ts ? ts : v is DateTime dd ? dd.TimeOfDay : TimeSpan.Parse(v.ToString(), ci);
                case NpgsqlDbType.Uuid: return v is Guid g ? g : Guid.Parse(v.ToString().Trim());
                case NpgsqlDbType.Bytea: return v is byte[] ? v : v is Guid g2 ? g2.ToByteArray() : throw new TsqlError(257, "Implicit conversion to varbinary is not allowed.");
                case NpgsqlDbType.Unknown: return v;
                default:
                    {
                        string s = v switch
                        {
                            string x => x,
                            Guid g3 => g3.ToString().ToUpperInvariant(),
                            bool b6 => b6 ? "1" : "0",
                            DateTime d6 => d6.ToString("yyyy-MM-dd HH:mm:ss.fff", ci),
                            IFormattable f => f.ToString(null, ci),
                            _ => v.ToString()
                        };
                        if (Length > 0 && s.Length > Length) s = s.Substring(0, Length);
                        return s;
                    }
            }
        }
        catch (TsqlError) { throw; }
        catch (Exception)
        {
            throw new TsqlError(245, $"Conversion failed when converting the value '{v}' to data type {Name}.");
        }
    }

    /// <summary>Describes a PostgreSQL result column (type display name with modifiers) as SQL Server would.</summary>
    public static ColumnInfo Describe(string name, string pgType)
    {
        var c = new ColumnInfo { Name = name };
        string t = pgType ?? "text";
        int paren = t.IndexOf('(');
        string baseName = paren >= 0 ? t.Substring(0, paren).Trim() : t;
        int[] mods = Array.Empty<int>();
        if (paren >= 0)
        {
            int close = t.IndexOf(')', paren);
            mods = t.Substring(paren + 1, close - paren - 1).Split(',').Select(x => int.TryParse(x.Trim(), out var n) ? n : 0).ToArray();
            if (close + 1 < t.Length) baseName += t.Substring(close + 1);
        }
        switch (baseName)
        {
            case "integer": c.ClrType = typeof(int); break;
            case "bigint": c.ClrType = typeof(long); break;
            case "smallint": c.ClrType = typeof(short); break;
            case "boolean": c.ClrType = typeof(bool); break;
            case "numeric":
                c.ClrType = typeof(decimal);
                if (mods.Length > 0) { c.Precision = (byte)Math.Min(38, mods[0]); c.Scale = (byte)(mods.Length > 1 ? mods[1] : 0); }
                else { c.Precision = 0; c.Scale = 0; } // derived from the values later
                break;
            case "uuid": c.ClrType = typeof(Guid); break;
            case "timestamp without time zone": case "timestamp with time zone": case "date": case "timestamp": case "timestamptz":
                c.ClrType = typeof(DateTime); break;
            case "double precision": c.ClrType = typeof(double); break;
            case "real": c.ClrType = typeof(float); break;
            case "bytea": c.ClrType = typeof(byte[]); c.MaxLength = -1; break;
            case "character varying": case "character": case "bpchar":
                c.ClrType = typeof(string); c.MaxLength = mods.Length > 0 && mods[0] > 0 && mods[0] <= 4000 ? mods[0] : -1; break;
            default: c.ClrType = typeof(string); c.MaxLength = -1; break;
        }
        return c;
    }

    public static object ResultValue(object v, Type clr)
    {
        if (v == null || v is DBNull) return DBNull.Value;
        if (clr == typeof(string) && v is not string)
            return v switch
            {
                IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
                char[] ca => new string(ca),
                _ => v.ToString()
            };
        if (clr == typeof(DateTime))
        {
            if (v is DateTime d) return d.Kind == DateTimeKind.Utc ? d.ToLocalTime() : d;
            if (v is DateOnly od) return od.ToDateTime(TimeOnly.MinValue);
            if (v is DateTimeOffset o) return o.LocalDateTime;
        }
        return v;
    }
}
