// Part of the stand-in for Microsoft SQL Server (no real SQL Server can run here): TDS data types,
// reading parameter/bulk values sent by the client and writing result values back.
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

/// <summary>A TYPE_INFO as read from the client.</summary>
sealed class TdsType
{
    /// <summary>
    /// Turns the TYPE_INFO and values that a client sends in RPC parameters and bulk-load rows into
    /// CLR values and column descriptions. It also writes result column metadata and values back in
    /// TDS form. Reading first fixes the wire layout and CLR type with ReadTypeInfo, and ReadValue
    /// then uses that TdsType to pick the length prefix and the conversion. Writing maps each
    /// ColumnInfo's CLR type to one wire type through KindOf, so WriteTypeInfo and WriteValue
    /// always agree on the format.
    /// </summary>
    public byte Tds;
    public int MaxLen;      // as on the wire (bytes); 0xFFFF for (max) = PLP
    public byte Precision, Scale;
    public bool Plp => (MaxLen == 0xFFFF && (Tds == 0xE7 || Tds == 0xA7 || Tds == 0xA5 || Tds == 0xEF || Tds == 0xAF || Tds == 0xAD)) || Tds == 0xF1;
    public ColumnInfo Column;
}

/// <summary>Cursor over a request message.</summary>
sealed class TdsReader
{
    readonly byte[] d;
    public int Pos;
    public TdsReader(byte[] data, int pos = 0) { d = data; Pos = pos; }
    public bool End => Pos >= d.Length;
    public byte Peek() => d[Pos];
    public byte Byte() => d[Pos++];
    public ushort U16() { var v = BitConverter.ToUInt16(d, Pos); Pos += 2; return v; }
    public int I32() { var v = BitConverter.ToInt32(d, Pos); Pos += 4; return v; }
    public uint U32() { var v = BitConverter.ToUInt32(d, Pos); Pos += 4; return v; }
    public long I64() { var v = BitConverter.ToInt64(d, Pos); Pos += 8; return v; }
    public byte[] Bytes(int n) { var b = new byte[n]; Buffer.BlockCopy(d, Pos, b, 0, n); Pos += n; return b; }
    public void Skip(int n) => Pos += n;
    public string UString(int chars) { var s = Encoding.Unicode.GetString(d, Pos, chars * 2); Pos += chars * 2; return s; }
    public string BVarChar() => UString(Byte());
    public string UsVarChar() => UString(U16());
    public string Rest() => Encoding.Unicode.GetString(d, Pos, d.Length - Pos);
    /// <summary>Skips ALL_HEADERS (SQLBatch, RPC, TransMgrReq) when present.</summary>
    public void SkipAllHeaders()
    {
        if (d.Length - Pos < 4) return;
        uint total = BitConverter.ToUInt32(d, Pos);
        if (total >= 4 && total <= d.Length - Pos && total < 1024 && (total == 4 || BitConverter.ToUInt32(d, Pos + 4) <= total - 4)) Pos += (int)total;
    }
}

static class TdsTypes
{
    static readonly DateTime SqlBase = new(1900, 1, 1);
    static Encoding ansi;
    public static Encoding Ansi
    {
        get
        {
            if (ansi != null) return ansi;
            // Single-byte strings are always decoded with code page 1252, or Latin-1 if it cannot
            // be loaded. The five collation bytes sent with each char type are skipped. SQL
            // Server, by contrast, decodes by that collation.
            try { Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); ansi = Encoding.GetEncoding(1252); }
            catch { ansi = Encoding.Latin1; }
            return ansi;
        }
    }
    /// <summary>SQL_Latin1_General_CP1_CI_AS.</summary>
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    // ---------------------------------------------------------------- reading
    public static TdsType ReadTypeInfo(TdsReader r)
    {
        var t = new TdsType { Tds = r.Byte() };
        var c = new ColumnInfo();
        switch (t.Tds)
        {
            case 0x1F: break;                                                         // NULLTYPE
            case 0x30: t.MaxLen = 1; c.ClrType = typeof(byte); break;                 // INT1
            case 0x32: t.MaxLen = 1; c.ClrType = typeof(bool); break;                 // BIT
            case 0x34: t.MaxLen = 2; c.ClrType = typeof(short); break;                // INT2
            case 0x38: t.MaxLen = 4; c.ClrType = typeof(int); break;                  // INT4
            case 0x7F: t.MaxLen = 8; c.ClrType = typeof(long); break;                 // INT8
            case 0x3B: t.MaxLen = 4; c.ClrType = typeof(float); break;                // FLT4
            case 0x3E: t.MaxLen = 8; c.ClrType = typeof(double); break;               // FLT8
            case 0x3A: t.MaxLen = 4; c.ClrType = typeof(DateTime); break;             // DATETIM4
            case 0x3D: t.MaxLen = 8; c.ClrType = typeof(DateTime); break;             // DATETIME
            case 0x3C: t.MaxLen = 8; c.ClrType = typeof(decimal); c.Precision = 19; c.Scale = 4; break; // MONEY
            case 0x7A: t.MaxLen = 4; c.ClrType = typeof(decimal); c.Precision = 10; c.Scale = 4; break; // MONEY4
            case 0x26: t.MaxLen = r.Byte(); c.ClrType = t.MaxLen switch { 1 => typeof(byte), 2 => typeof(short), 4 => typeof(int), _ => typeof(long) }; break;
            case 0x68: t.MaxLen = r.Byte(); c.ClrType = typeof(bool); break;
            case 0x6D: t.MaxLen = r.Byte(); c.ClrType = t.MaxLen == 4 ? typeof(float) : typeof(double); break;
            case 0x6F: t.MaxLen = r.Byte(); c.ClrType = typeof(DateTime); break;
            case 0x6E: t.MaxLen = r.Byte(); c.ClrType = typeof(decimal); c.Precision = (byte)(t.MaxLen == 4 ? 10 : 19); c.Scale = 4; break;
            case 0x24: t.MaxLen = r.Byte(); c.ClrType = typeof(Guid); break;
            case 0x6A: case 0x6C: case 0x37: case 0x3F:
                t.MaxLen = r.Byte(); t.Precision = r.Byte(); t.Scale = r.Byte();
                c.ClrType = typeof(decimal); c.Precision = t.Precision; c.Scale = t.Scale; break;
            case 0x28: t.MaxLen = 3; c.ClrType = typeof(DateTime); break;             // DATEN
            case 0x29: t.Scale = r.Byte(); c.ClrType = typeof(TimeSpan); c.Scale = t.Scale; break;       // TIMEN
            case 0x2A: t.Scale = r.Byte(); c.ClrType = typeof(DateTime); c.Scale = t.Scale; break;       // DATETIME2N
            case 0x2B: t.Scale = r.Byte(); c.ClrType = typeof(DateTimeOffset); c.Scale = t.Scale; break; // DATETIMEOFFSETN
            case 0xE7: case 0xEF: case 0xA7: case 0xAF:                               // (N)VARCHAR, (N)CHAR
                t.MaxLen = r.U16(); r.Skip(5);
                c.MaxLength = t.MaxLen == 0xFFFF ? -1 : (t.Tds == 0xE7 || t.Tds == 0xEF ? t.MaxLen / 2 : t.MaxLen); break;
            case 0xA5: case 0xAD:                                                     // BIGVARBINARY, BIGBINARY
                t.MaxLen = r.U16(); c.ClrType = typeof(byte[]); c.MaxLength = t.MaxLen == 0xFFFF ? -1 : t.MaxLen; break;
            case 0x27: case 0x2F: t.MaxLen = r.Byte(); r.Skip(5); c.MaxLength = t.MaxLen; break;       // legacy VARCHAR/CHAR (no collation pre-7.1 but SqlClient never sends these)
            case 0x25: case 0x2D: t.MaxLen = r.Byte(); c.ClrType = typeof(byte[]); c.MaxLength = t.MaxLen; break;
            case 0x23: case 0x63: t.MaxLen = r.I32(); r.Skip(5); c.MaxLength = -1; break;            // TEXT, NTEXT
            case 0x22: t.MaxLen = r.I32(); c.ClrType = typeof(byte[]); c.MaxLength = -1; break;      // IMAGE
            case 0xF1:                                                                                // XML
                // Any XML schema collection named here is read and discarded, so values are not
                // checked against a schema as SQL Server would check them.
                if (r.Byte() != 0) { r.BVarChar(); r.BVarChar(); r.UsVarChar(); }
                c.MaxLength = -1; break;
            // Types not listed, such as sql_variant, CLR user-defined types and table-valued
            // parameters, are rejected here, though SQL Server accepts them.
            default: throw new NotSupportedException($"TDS data type 0x{t.Tds:X2} is not supported by the stand-in");
        }
        t.Column = c;
        return t;
    }

    /// <summary>Reads one value. inRow: the value is in a ROW token (BulkLoad), where TEXT/NTEXT/IMAGE carry a text pointer.</summary>
    public static object ReadValue(TdsReader r, TdsType t, bool inRow)
    {
        byte[] data;
        if (t.Plp) data = ReadPlp(r);
        else switch (t.Tds)
        {
            case 0x1F: return DBNull.Value;
            case 0x30: case 0x32: case 0x34: case 0x38: case 0x7F: case 0x3B: case 0x3E: case 0x3A: case 0x3D: case 0x3C: case 0x7A:
                data = r.Bytes(t.MaxLen); break;
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                { int n = r.U16(); data = n == 0xFFFF ? null : r.Bytes(n); break; }
            case 0x23: case 0x63: case 0x22:
                if (inRow) { int tp = r.Byte(); if (tp == 0) { data = null; break; } r.Skip(tp + 8); }
                { int n = r.I32(); data = n == -1 ? null : r.Bytes(n); break; }
            default:
                { int n = r.Byte(); data = n == 0 ? null : r.Bytes(n); break; }
        }
        if (data == null) return DBNull.Value;
        switch (t.Tds)
        {
            case 0xE7: case 0xEF: case 0x63: case 0xF1: return Encoding.Unicode.GetString(data);
            case 0xA7: case 0xAF: case 0x23: case 0x27: case 0x2F: return Ansi.GetString(data);
            case 0xA5: case 0xAD: case 0x22: case 0x25: case 0x2D: return data;
            case 0x24: return new Guid(data);
            case 0x68: case 0x32: return data[0] != 0;
            case 0x6A: case 0x6C: case 0x37: case 0x3F: return ToDecimal(data, t.Scale);
            case 0x28: return DateTime.MinValue.AddDays(Int24(data, 0));
            case 0x29: return TimeSpan.FromTicks(TimeTicks(data, 0, data.Length, t.Scale));
            case 0x2A: { int tl = data.Length - 3; return DateTime.MinValue.AddDays(Int24(data, tl)).AddTicks(TimeTicks(data, 0, tl, t.Scale)); }
            case 0x2B:
                {
                    int tl = data.Length - 5;
                    var utc = DateTime.MinValue.AddDays(Int24(data, tl)).AddTicks(TimeTicks(data, 0, tl, t.Scale));
                    var off = TimeSpan.FromMinutes(BitConverter.ToInt16(data, tl + 3));
                    return new DateTimeOffset(utc + off, off);
                }
        }
        // fixed-size numbers (INTN, FLTN, DATETIMN, MONEYN and their fixed forms)
        switch (t.Tds == 0x26 || t.Tds == 0x6D || t.Tds == 0x6F || t.Tds == 0x6E ? (t.Tds << 8) | data.Length : t.Tds)
        {
            case 0x30: case 0x2601: return data[0];
            case 0x34: case 0x2602: return BitConverter.ToInt16(data);
            case 0x38: case 0x2604: return BitConverter.ToInt32(data);
            case 0x7F: case 0x2608: return BitConverter.ToInt64(data);
            case 0x3B: case 0x6D04: return BitConverter.ToSingle(data);
            case 0x3E: case 0x6D08: return BitConverter.ToDouble(data);
            case 0x3D: case 0x6F08: return ReadDateTime(BitConverter.ToInt32(data, 0), BitConverter.ToInt32(data, 4));
            case 0x3A: case 0x6F04: return SqlBase.AddDays(BitConverter.ToUInt16(data, 0)).AddMinutes(BitConverter.ToUInt16(data, 2));
            case 0x3C: case 0x6E08: return (((long)BitConverter.ToInt32(data, 0) << 32) | BitConverter.ToUInt32(data, 4)) / 10000m;
            case 0x7A: case 0x6E04: return BitConverter.ToInt32(data) / 10000m;
        }
        throw new NotSupportedException($"TDS value of type 0x{t.Tds:X2} (length {data.Length})");
    }

    static byte[] ReadPlp(TdsReader r)
    {
        ulong total = (ulong)r.I64();
        if (total == ulong.MaxValue) return null;
        var ms = new MemoryStream(total < 0x7FFFFFFF ? (int)total : 0);
        for (uint n; (n = r.U32()) != 0;) ms.Write(r.Bytes((int)n));
        return ms.ToArray();
    }

    static int Int24(byte[] b, int o) => b[o] | (b[o + 1] << 8) | (b[o + 2] << 16);
    static long TimeTicks(byte[] b, int o, int len, byte scale)
    {
        long v = 0;
        for (int i = len - 1; i >= 0; i--) v = (v << 8) | b[o + i];
        for (int s = scale; s < 7; s++) v *= 10;
        return v;
    }

    static DateTime ReadDateTime(int days, int ticks) =>
        new DateTime(SqlBase.Ticks + days * TimeSpan.TicksPerDay + (long)(ticks / 0.3 + 0.5) * TimeSpan.TicksPerMillisecond);

    static decimal ToDecimal(byte[] data, byte scale)
    {
        bool positive = data[0] == 1;
        var m = new BigInteger(data.AsSpan(1), isUnsigned: true);
        int s = scale;
        var max = (BigInteger.One << 96) - 1;
        // A .NET decimal holds only 96 bits of mantissa. A wider value is rounded down in scale,
        // one digit at a time, until it fits. SQL Server keeps all 38 digits.
        while (m > max && s > 0) { m = BigInteger.Divide(m + 5, 10); s--; }
        if (m > max) throw new OverflowException("decimal value out of range");
        var b = m.ToByteArray(isUnsigned: true);
        Array.Resize(ref b, 12);
        return new decimal(BitConverter.ToInt32(b, 0), BitConverter.ToInt32(b, 4), BitConverter.ToInt32(b, 8), !positive, (byte)s);
    }

    // ---------------------------------------------------------------- writing
    enum Kind { NVarChar, NVarCharMax, Int1, Int2, Int4, Int8, Bit, Decimal, Flt4, Flt8, DateTime, Guid, VarBinary, VarBinaryMax }

    /// <summary>
    /// Results go out in a narrow set of wire types. Every string is sent as NVARCHAR, even if it
    /// was declared char or varchar. DateTime is sent as legacy DATETIME, rounded to 1/300 second.
    /// TimeSpan, DateTimeOffset and any other CLR type become NVARCHAR(MAX) text. SQL Server
    /// instead returns each column in its declared type, such as time, date, datetime2 or
    /// datetimeoffset.
    /// </summary>
    static Kind KindOf(ColumnInfo c)
    {
        var t = c.ClrType;
        if (t == typeof(string)) return c.MaxLength >= 1 && c.MaxLength <= 4000 ? Kind.NVarChar : Kind.NVarCharMax;
        if (t == typeof(int)) return Kind.Int4;
        if (t == typeof(long)) return Kind.Int8;
        if (t == typeof(short)) return Kind.Int2;
        if (t == typeof(byte)) return Kind.Int1;
        if (t == typeof(bool)) return Kind.Bit;
        if (t == typeof(decimal)) return Kind.Decimal;
        if (t == typeof(double)) return Kind.Flt8;
        if (t == typeof(float)) return Kind.Flt4;
        if (t == typeof(DateTime)) return Kind.DateTime;
        if (t == typeof(Guid)) return Kind.Guid;
        if (t == typeof(byte[])) return c.MaxLength >= 1 && c.MaxLength <= 8000 ? Kind.VarBinary : Kind.VarBinaryMax;
        return Kind.NVarCharMax;
    }

    /// <summary>Writes UserType, Flags and TYPE_INFO of a column (COLMETADATA / RETURNVALUE).</summary>
    public static void WriteTypeInfo(TdsWriter w, ColumnInfo c)
    {
        w.U32(0);
        w.U16((ushort)((c.Nullable ? 0x01 : 0) | 0x08));   // nullable, updatable = unknown (not read-only)
        switch (KindOf(c))
        {
            // Every string column reports the same fixed collation, whatever collation the
            // engine's column has.
            case Kind.NVarChar: w.Byte(0xE7); w.U16((ushort)(c.MaxLength * 2)); w.Bytes(Collation); break;
            case Kind.NVarCharMax: w.Byte(0xE7); w.U16(0xFFFF); w.Bytes(Collation); break;
            case Kind.Int1: w.Byte(0x26); w.Byte(1); break;
            case Kind.Int2: w.Byte(0x26); w.Byte(2); break;
            case Kind.Int4: w.Byte(0x26); w.Byte(4); break;
            case Kind.Int8: w.Byte(0x26); w.Byte(8); break;
            case Kind.Bit: w.Byte(0x68); w.Byte(1); break;
            case Kind.Decimal:
                w.Byte(0x6A); w.Byte(17);
                w.Byte(c.Precision is >= 1 and <= 38 ? c.Precision : (byte)38);
                w.Byte(Math.Min(c.Scale, c.Precision is >= 1 and <= 38 ? c.Precision : (byte)38)); break;
            case Kind.Flt4: w.Byte(0x6D); w.Byte(4); break;
            case Kind.Flt8: w.Byte(0x6D); w.Byte(8); break;
            case Kind.DateTime: w.Byte(0x6F); w.Byte(8); break;
            case Kind.Guid: w.Byte(0x24); w.Byte(16); break;
            case Kind.VarBinary: w.Byte(0xA5); w.U16((ushort)c.MaxLength); break;
            case Kind.VarBinaryMax: w.Byte(0xA5); w.U16(0xFFFF); break;
        }
    }

    public static void WriteValue(TdsWriter w, ColumnInfo c, object v)
    {
        var k = KindOf(c);
        bool isNull = v == null || v is DBNull;
        switch (k)
        {
            case Kind.NVarChar:
                if (isNull) { w.U16(0xFFFF); break; }
                { var b = Encoding.Unicode.GetBytes(AsString(v)); if (b.Length > 8000) Array.Resize(ref b, 8000); w.U16((ushort)b.Length); w.Bytes(b); break; }
            case Kind.NVarCharMax: WritePlp(w, isNull ? null : Encoding.Unicode.GetBytes(AsString(v))); break;
            case Kind.VarBinary:
                if (isNull) { w.U16(0xFFFF); break; }
                { var b = AsBytes(v); w.U16((ushort)b.Length); w.Bytes(b); break; }
            case Kind.VarBinaryMax: WritePlp(w, isNull ? null : AsBytes(v)); break;
            default:
                if (isNull) { w.Byte(0); break; }
                switch (k)
                {
                    case Kind.Int1: w.Byte(1); w.Byte(Convert.ToByte(v)); break;
                    case Kind.Int2: w.Byte(2); w.U16((ushort)Convert.ToInt16(v)); break;
                    case Kind.Int4: w.Byte(4); w.I32(Convert.ToInt32(v)); break;
                    case Kind.Int8: w.Byte(8); w.I64(Convert.ToInt64(v)); break;
                    case Kind.Bit: w.Byte(1); w.Byte((byte)(Convert.ToBoolean(v) ? 1 : 0)); break;
                    case Kind.Flt4: w.Byte(4); w.Bytes(BitConverter.GetBytes(Convert.ToSingle(v))); break;
                    case Kind.Flt8: w.Byte(8); w.Bytes(BitConverter.GetBytes(Convert.ToDouble(v))); break;
                    case Kind.Guid: w.Byte(16); w.Bytes((v is Guid g ? g : Guid.Parse(v.ToString())).ToByteArray()); break;
                    case Kind.DateTime:
                        {
                            var d = v is DateTimeOffset o ? o.DateTime : Convert.ToDateTime(v);
                            long day = (d.Date - SqlBase).Days;
                            long t = (long)((d.TimeOfDay.Ticks / (double)TimeSpan.TicksPerMillisecond) * 0.3 + 0.5);
                            if (t >= 300L * 86400) { day++; t = 0; }
                            w.Byte(8); w.I32((int)day); w.I32((int)t); break;
                        }
                    case Kind.Decimal:
                        {
                            byte prec = c.Precision is >= 1 and <= 38 ? c.Precision : (byte)38, scale = Math.Min(c.Scale, prec);
                            var d = Math.Round(Convert.ToDecimal(v), Math.Min((int)scale, 28), MidpointRounding.AwayFromZero);
                            var bits = decimal.GetBits(d);
                            int sc = (bits[3] >> 16) & 0xFF;
                            var m = ((BigInteger)(uint)bits[2] << 64) | ((BigInteger)(uint)bits[1] << 32) | (uint)bits[0];
                            if (sc < scale) m *= BigInteger.Pow(10, scale - sc);
                            var b = m.ToByteArray(isUnsigned: true);
                            Array.Resize(ref b, 16);
                            w.Byte(17); w.Byte((byte)(bits[3] < 0 && !m.IsZero ? 0 : 1)); w.Bytes(b); break;
                        }
                }
                break;
        }
    }

    static string AsString(object v) => v switch
    {
        string s => s,
        bool b => b ? "1" : "0",
        DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.fff"),
        IFormattable f => f.ToString(null, System.Globalization.CultureInfo.InvariantCulture),
        _ => v.ToString()
    };

    static byte[] AsBytes(object v) => v is byte[] b ? b : v is Guid g ? g.ToByteArray() : Encoding.Unicode.GetBytes(AsString(v));

    static void WritePlp(TdsWriter w, byte[] b)
    {
        if (b == null) { w.I64(-1); return; }
        w.I64(b.Length);
        if (b.Length > 0) { w.U32((uint)b.Length); w.Bytes(b); }
        w.U32(0);
    }
}
