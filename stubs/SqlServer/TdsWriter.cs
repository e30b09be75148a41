// Part of the stand-in for Microsoft SQL Server (no real SQL Server can run here): TDS response packets
// and the IResultSink that turns the engine's output into TDS tokens.
using System.Text;

namespace SqlServerStandIn;

/// <summary>Writes one TDS message at a time, split into packets of the negotiated size.</summary>
sealed class TdsWriter
{
    readonly Stream s;
    byte[] buf;
    int pos = 8;
    byte type = 4, packetId = 1;
    public ushort Spid;
    public TdsWriter(Stream stream, int packetSize) { s = stream; buf = new byte[packetSize]; }
    public bool Started => pos > 8;
    public void SetPacketSize(int size) { if (pos == 8) buf = new byte[size]; }
    public void Begin(byte messageType) { type = messageType; pos = 8; }

    void Flush(bool eom)
    {
        buf[0] = type; buf[1] = (byte)(eom ? 1 : 0);
        buf[2] = (byte)(pos >> 8); buf[3] = (byte)pos;
        buf[4] = (byte)(Spid >> 8); buf[5] = (byte)Spid;
        buf[6] = packetId++; buf[7] = 0;
        s.Write(buf, 0, pos);
        pos = 8;
    }
    public void End() { Flush(true); s.Flush(); }

    public void Byte(byte b) { if (pos == buf.Length) Flush(false); buf[pos++] = b; }
    public void Bytes(ReadOnlySpan<byte> b)
    {
        while (b.Length > 0)
        {
            if (pos == buf.Length) Flush(false);
            int n = Math.Min(b.Length, buf.Length - pos);
            b[..n].CopyTo(buf.AsSpan(pos));
            pos += n; b = b[n..];
        }
    }
    public void U16(ushort v) { Byte((byte)v); Byte((byte)(v >> 8)); }
    public void I32(int v) { U16((ushort)v); U16((ushort)(v >> 16)); }
    public void U32(uint v) => I32((int)v);
    public void I64(long v) { I32((int)v); I32((int)(v >> 32)); }
    public void Chars(string v) => Bytes(Encoding.Unicode.GetBytes(v));
    public void BVarChar(string v) { v = Cut(v, 255); Byte((byte)v.Length); Chars(v); }
    public void UsVarChar(string v) { v = Cut(v, 32000); U16((ushort)v.Length); Chars(v); }
    static string Cut(string v, int n) => v == null ? "" : v.Length > n ? v[..n] : v;

    // ------------------------------------------------------------ tokens
    public void Done(byte token, int status, int curCmd, long count)
    {
        Byte(token); U16((ushort)status); U16((ushort)curCmd); I64(count < 0 ? 0 : count);
    }
    public void EnvChange(byte type, string newValue, string oldValue)
    {
        newValue = Cut(newValue, 255); oldValue = Cut(oldValue, 255);
        Byte(0xE3); U16((ushort)(3 + 2 * (newValue.Length + oldValue.Length))); Byte(type); BVarChar(newValue); BVarChar(oldValue);
    }
    public void EnvChangeBinary(byte type, byte[] newValue, byte[] oldValue)
    {
        Byte(0xE3); U16((ushort)(3 + newValue.Length + oldValue.Length)); Byte(type);
        Byte((byte)newValue.Length); Bytes(newValue); Byte((byte)oldValue.Length); Bytes(oldValue);
    }
    /// <summary>ERROR (0xAA) or INFO (0xAB).</summary>
    public void Message(byte token, int number, byte state, byte severity, string message, string proc, int line)
    {
        message = Cut(message, 4000); proc = Cut(proc, 128);
        string server = TdsServer.ServerName;
        Byte(token);
        U16((ushort)(4 + 1 + 1 + 2 + 2 * message.Length + 1 + 2 * server.Length + 1 + 2 * proc.Length + 4));
        I32(number); Byte(state); Byte(severity); UsVarChar(message); BVarChar(server); BVarChar(proc); I32(line);
    }
}

/// <summary>Turns IResultSink calls of one request into tokens; DONE tokens are held back one step so the last one goes without DONE_MORE.</summary>
sealed class TdsSink : IResultSink
{
    readonly TdsConnection conn;
    readonly TdsWriter w;
    readonly bool rpc;
    readonly string procName;
    IReadOnlyList<ColumnInfo> columns;
    bool hasPending, errorPending, errorSeen;
    int pendingStatus, pendingCmd;
    long pendingCount;
    public int? ReturnValue;
    public bool Cancelled;

    public TdsSink(TdsConnection conn, bool rpc, string procName) { this.conn = conn; w = conn.Writer; this.rpc = rpc; this.procName = procName ?? ""; }

    byte DoneToken => rpc ? (byte)0xFF : (byte)0xFD;

    /// <summary>Before each token: stop if the client sent an attention, write the held DONE (with DONE_MORE) and transaction changes.</summary>
    bool Prepare(bool throwIfCancelled = true)
    {
        if (!Cancelled && conn.AttentionRequested) Cancelled = true;
        if (Cancelled) { if (throwIfCancelled) throw new OperationCanceledException("The request was cancelled by the client."); return false; }
        FlushPending(true);
        conn.SyncTransaction();
        return true;
    }

    void FlushPending(bool more)
    {
        if (!hasPending) return;
        w.Done(DoneToken, pendingStatus | (more ? 0x01 : 0), pendingCmd, pendingCount);
        hasPending = false;
    }

    void Hold(int status, int cmd, long count)
    {
        if (errorPending) { status |= 0x02; errorPending = false; }
        hasPending = true; pendingStatus = status; pendingCmd = cmd; pendingCount = count;
    }

    public void BeginResultSet(IReadOnlyList<ColumnInfo> columns)
    {
        Prepare();
        this.columns = columns;
        w.Byte(0x81); w.U16((ushort)columns.Count);
        foreach (var c in columns) { TdsTypes.WriteTypeInfo(w, c); w.BVarChar(c.Name ?? ""); }
    }

    public void Row(object[] values)
    {
        if (conn.AttentionRequested) { Cancelled = true; throw new OperationCanceledException("The request was cancelled by the client."); }
        w.Byte(0xD1);
        for (int i = 0; i < columns.Count; i++) TdsTypes.WriteValue(w, columns[i], i < values.Length ? values[i] : DBNull.Value);
    }

    public void EndResultSet(long rowCount)
    {
        if (!Prepare(false)) return;
        columns = null;
        Hold(0x10, 0xC1, rowCount);
    }

    public void StatementDone(long rowsAffected)
    {
        if (!Prepare(false)) return;
        // Every finished statement is reported with curCmd 0xC3 in this stub, whatever kind of
        // statement it was; SQL Server sets the command code of a DONE token to match the
        // statement.
        Hold(rowsAffected >= 0 ? 0x10 : 0, 0xC3, rowsAffected);
    }

    public void Error(int number, byte state, byte severity, string message)
    {
        if (!Prepare(false)) return;
        // Every message goes out with line number 1, and a severity of 0 becomes 16, in this stub;
        // SQL Server reports the line within the batch or procedure where the message arose.
        w.Message(0xAA, number, state, severity == 0 ? (byte)16 : severity, message, procName, 1);
        if (severity > 10 || severity == 0) { errorPending = errorSeen = true; conn.RollbackHint = true; }
    }

    public void Info(int number, string message)
    {
        if (!Prepare(false)) return;
        w.Message(0xAB, number, 1, 0, message, procName, 1);
    }

    public void ReturnStatus(int value) => ReturnValue = value;

    /// <summary>An exception escaped the engine: report it as an error (unless the request was cancelled).</summary>
    public void Fail(Exception ex)
    {
        if (Cancelled || ex is OperationCanceledException && conn.AttentionRequested) { Cancelled = true; return; }
        if (columns != null) columns = null;   // a half-sent result set just ends with the error
        // Engine exceptions all surface as error number 50000 in this stub, the number SQL Server
        // uses for RAISERROR messages without a message id; SQL Server itself reports its own
        // numbered errors.
        Error(50000, 1, 16, ex is NotSupportedException or NotImplementedException or InvalidOperationException or ArgumentException or FormatException or OverflowException or InvalidCastException or Npgsql.PostgresException
            ? ex.Message : ex.GetType().Name + ": " + ex.Message);
    }

    /// <summary>Ends a SQL batch or bulk load: the held DONE becomes the final DONE.</summary>
    public void FinishBatch()
    {
        if (Cancelled) return;
        conn.SyncTransaction();
        if (hasPending) { if (errorPending) pendingStatus |= 0x02; FlushPending(false); }
        else w.Done(0xFD, errorPending ? 0x02 : 0, 0, 0);
    }

    /// <summary>Ends one RPC: held DONEINPROC, RETURNSTATUS, RETURNVALUEs of output parameters, DONEPROC.</summary>
    public void FinishRpc(IReadOnlyList<Parameter> parameters, bool more)
    {
        if (Cancelled) return;
        conn.SyncTransaction();
        FlushPending(true);
        w.Byte(0x79); w.I32(ReturnValue ?? 0);
        for (int i = 0; i < parameters.Count; i++)
        {
            var p = parameters[i];
            if (!p.IsOutput) continue;
            w.Byte(0xAC); w.U16((ushort)i); w.BVarChar(p.Name); w.Byte(0x01);
            var c = p.Type ?? new ColumnInfo { ClrType = p.Value is null or DBNull ? typeof(string) : p.Value.GetType() };
            TdsTypes.WriteTypeInfo(w, c);
            TdsTypes.WriteValue(w, c, p.Value);
        }
        w.Done(0xFE, (more ? 0x01 : 0) | (errorSeen ? 0x02 : 0), 0xE0, 0);
    }
}
