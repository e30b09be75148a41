// Part of the stand-in for Microsoft SQL Server (no real SQL Server can run here): the TDS 7.4 listener and
// one connection per client (PRELOGIN, LOGIN7, SQLBatch, RPC, TransMgrReq, Attention, BulkLoad).
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn;

/// <summary>
/// Acts as a TDS server that accepts TCP connections and gives each one a SPID counted up from 52.
/// Each connection gets two background threads. One reads packets, joins them into whole messages
/// and queues them. The other takes messages from the queue in order and writes one response for
/// each. An attention message also raises a flag that the running request checks. That request then
/// ends with a DONE token carrying the attention bit.
/// </summary>
static class TdsServer
{
    public const string ServerName = "STANDIN";
    public const string DefaultDatabase = "Inventory";
    static int nextSpid = 51;

    public static void Listen(int port, Action onReady)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start(64);
        onReady();
        while (true)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            var conn = new TdsConnection(client, (ushort)Interlocked.Increment(ref nextSpid));
            new Thread(conn.Run) { IsBackground = true, Name = "tds-" + conn.Spid }.Start();
        }
    }
}

sealed class TdsConnection
{
    sealed record Msg(byte Type, byte Status, byte[] Data);

    readonly TcpClient client;
    readonly NetworkStream stream;
    public readonly ushort Spid;
    public readonly TdsWriter Writer;
    readonly BlockingCollection<Msg> queue = new();
    ISession session;
    volatile bool attention;
    int attentionsAcked;
    long txSeen;   // the transaction id the client was last told about
    bool resetPending;
    /// <summary>A transaction that ends during this request is reported as rolled back (the contract does not say which).</summary>
    public bool RollbackHint;
    public bool AttentionRequested => attention;

    public TdsConnection(TcpClient client, ushort spid)
    {
        this.client = client; stream = client.GetStream(); Spid = spid;
        Writer = new TdsWriter(stream, 4096) { Spid = spid };
    }

    public void Run()
    {
        var reader = new Thread(ReadLoop) { IsBackground = true, Name = "tds-read-" + Spid };
        reader.Start();
        try
        {
            foreach (var m in queue.GetConsumingEnumerable())
            {
                if (m.Type == 6) { Attention(); continue; }
                if ((m.Status & 0x02) != 0) continue;   // message the client asked us to ignore
                Handle(m);
            }
        }
        catch (Exception ex) when (ex is IOException or SocketException or ObjectDisposedException) { }
        catch (Exception ex) { Console.Error.WriteLine($"connection {Spid}: {ex}"); }
        finally
        {
            try { session?.Dispose(); } catch (Exception ex) { Console.Error.WriteLine($"connection {Spid}: closing session: {ex.Message}"); }
            client.Close();
        }
    }

    void ReadLoop()
    {
        try
        {
            var header = new byte[8];
            while (true)
            {
                var data = new MemoryStream();
                byte type, status, first = 0;
                bool firstPacket = true;
                do
                {
                    if (!ReadFully(header, 8)) return;
                    type = header[0]; status = header[1];
                    if (firstPacket) { first = status; firstPacket = false; }
                    int len = (header[2] << 8) | header[3];
                    var body = new byte[Math.Max(0, len - 8)];
                    if (!ReadFully(body, body.Length)) return;
                    data.Write(body);
                } while ((status & 0x01) == 0);
                if (type == 6) attention = true;
                queue.Add(new Msg(type, (byte)(first | (status & 0x02)), data.ToArray()));
            }
        }
        catch (Exception) { }
        finally { queue.CompleteAdding(); }
    }

    bool ReadFully(byte[] b, int n)
    {
        for (int got = 0; got < n;)
        {
            int r = stream.Read(b, got, n - got);
            if (r <= 0) return false;
            got += r;
        }
        return true;
    }

    void Handle(Msg m)
    {
        switch (m.Type)
        {
            case 0x12: PreLogin(); return;
            case 0x10: Login(m.Data); return;
        }
        if (session == null) throw new IOException("request before login");
        if ((m.Status & 0x18) != 0) ResetSession();
        switch (m.Type)
        {
            case 0x01: SqlBatch(m.Data); break;
            case 0x03: Rpc(m.Data); break;
            case 0x0E: TransMgr(m.Data); break;
            case 0x07: BulkLoad(m.Data); break;
            default: Request(null, false, sink => sink.Error(50000, 1, 16, $"TDS message type {m.Type} is not supported by the stand-in"), s => s.FinishBatch()); break;
        }
    }

    // ---------------------------------------------------------------- login
    void PreLogin()
    {
        var w = Writer;
        w.Begin(4);
        byte[] opts = { 0, 1, 2, 3, 4 }; int[] lens = { 6, 1, 1, 4, 1 };
        int offset = opts.Length * 5 + 1;
        for (int i = 0; i < opts.Length; i++)
        {
            w.Byte(opts[i]); w.Byte((byte)(offset >> 8)); w.Byte((byte)offset); w.Byte(0); w.Byte((byte)lens[i]);
            offset += lens[i];
        }
        w.Byte(0xFF);
        w.Bytes(new byte[] { 16, 0, 0x03, 0xE8, 0, 0 });   // version 16.0.1000
        // Encryption is reported as not supported and MARS as off. SQL Server offers both, so a
        // client that demands encryption cannot connect here.
        w.Byte(0x02);                                      // ENCRYPT_NOT_SUP
        w.Byte(0);                                         // INSTOPT: instance matches
        w.Bytes(BitConverter.GetBytes((int)Spid));         // THREADID
        w.Byte(0);                                         // MARS off
        w.End();
    }

    void Login(byte[] d)
    {
        // Only the packet size and the database name are read from LOGIN7. User name and password
        // are ignored, so any login succeeds, whereas SQL Server checks the credentials.
        int packetSize = BitConverter.ToInt32(d, 8);
        string Field(int at) { int off = BitConverter.ToUInt16(d, at), n = BitConverter.ToUInt16(d, at + 2); return n == 0 || off + 2 * n > d.Length ? "" : Encoding.Unicode.GetString(d, off, 2 * n); }
        string db = Field(68);
        // An empty database name falls back to a fixed name here, where SQL Server uses the
        // login's default database.
        if (string.IsNullOrWhiteSpace(db)) db = TdsServer.DefaultDatabase;
        if (packetSize < 512 || packetSize > 32767) packetSize = 4096;
        var w = Writer;
        w.Begin(4);
        try { session = Engine.Open(db); }
        catch (Exception ex)
        {
            w.Message(0xAA, 4060, 1, 11, $"Cannot open database \"{db}\" requested by the login. The login failed. ({ex.Message})", "", 1);
            w.Done(0xFD, 0x02, 0, 0);
            w.End();
            throw new IOException("login failed");
        }
        w.EnvChange(1, session.Database ?? db, "master");
        w.Message(0xAB, 5701, 2, 0, $"Changed database context to '{session.Database ?? db}'.", "", 1);
        w.EnvChangeBinary(7, TdsTypes.Collation, Array.Empty<byte>());
        w.EnvChange(2, "us_english", "");
        var prog = "Microsoft SQL Server";
        w.Byte(0xAD); w.U16((ushort)(1 + 4 + 1 + 2 * prog.Length + 4));
        w.Byte(1); w.Bytes(new byte[] { 0x74, 0, 0, 4 }); w.BVarChar(prog); w.Bytes(new byte[] { 16, 0, 0x03, 0xE8 });
        w.EnvChange(4, packetSize.ToString(), "4096");
        w.Done(0xFD, 0, 0, 0);
        w.End();
        Writer.SetPacketSize(packetSize);
        txSeen = session.TransactionId;
    }

    void ResetSession()
    {
        try { session.Reset(); }
        catch (Exception ex) { Console.Error.WriteLine($"connection {Spid}: reset: {ex.Message}"); }
        resetPending = true;
        RollbackHint = true;
    }

    // ---------------------------------------------------------------- requests
    /// <summary>Runs one request: begins the response message, runs body, finishes it (or acknowledges an attention).</summary>
    void Request(string proc, bool rpc, Action<TdsSink> body, Action<TdsSink> finish)
    {
        var w = Writer;
        w.Begin(4);
        if (resetPending) { w.EnvChangeBinary(18, Array.Empty<byte>(), Array.Empty<byte>()); resetPending = false; }
        var sink = new TdsSink(this, rpc, proc);
        try { body(sink); }
        catch (Exception ex) { sink.Fail(ex); }
        finish(sink);
        EndResponse(sink.Cancelled);
        RollbackHint = false;
    }

    void EndResponse(bool cancelled)
    {
        if (cancelled || attention)
        {
            if (!cancelled) SyncTransaction();
            Writer.Done(0xFD, 0x20, 0, 0);
            attention = false;
            attentionsAcked++;
        }
        Writer.End();
    }

    void Attention()
    {
        if (attentionsAcked > 0) { attentionsAcked--; return; }
        attention = false;
        Writer.Begin(4);
        Writer.Done(0xFD, 0x20, 0, 0);
        Writer.End();
    }

    /// <summary>Tells the client about transactions begun or ended since it was last told (ENVCHANGE 8/9/10).</summary>
    public void SyncTransaction() => SyncTransaction(false);
    void SyncTransaction(bool rollback)
    {
        long now = session.TransactionId;
        if (now == txSeen) return;
        if (txSeen != 0) Writer.EnvChangeBinary((byte)(rollback || RollbackHint ? 10 : 9), Array.Empty<byte>(), BitConverter.GetBytes(txSeen));
        if (now != 0) Writer.EnvChangeBinary(8, BitConverter.GetBytes(now), Array.Empty<byte>());
        txSeen = now;
    }

    void SqlBatch(byte[] d)
    {
        var r = new TdsReader(d);
        r.SkipAllHeaders();
        string sql = r.Rest();
        RollbackHint |= sql.Contains("ROLLBACK", StringComparison.OrdinalIgnoreCase) && !sql.Contains("COMMIT", StringComparison.OrdinalIgnoreCase);
        Request(null, false, s => session.ExecuteBatch(sql, s), s => s.FinishBatch());
    }

    sealed record RpcCall(string Name, int ProcId, List<Parameter> Parameters);

    void Rpc(byte[] d)
    {
        var r = new TdsReader(d);
        r.SkipAllHeaders();
        var calls = new List<RpcCall>();
        try
        {
            while (!r.End)
            {
                int n = r.U16();
                string name = null; int id = 0;
                if (n == 0xFFFF) id = r.U16(); else name = r.UString(n);
                r.U16();   // option flags
                var ps = new List<Parameter>();
                while (!r.End)
                {
                    byte b = r.Peek();
                    if (b == 0xFF || b == 0x80 || b == 0xFE) { r.Byte(); break; }
                    string pname = r.BVarChar();
                    byte status = r.Byte();
                    var t = TdsTypes.ReadTypeInfo(r);
                    var v = TdsTypes.ReadValue(r, t, false);
                    t.Column.Name = pname;
                    ps.Add(new Parameter { Name = pname, Value = v, Type = t.Column, IsOutput = (status & 0x01) != 0 });
                }
                calls.Add(new RpcCall(name, id, ps));
            }
        }
        catch (Exception ex)
        {
            Request(null, false, s => s.Error(50000, 1, 16, "Could not read the RPC request: " + ex.Message), s => s.FinishBatch());
            return;
        }
        var w = Writer;
        w.Begin(4);
        if (resetPending) { w.EnvChangeBinary(18, Array.Empty<byte>(), Array.Empty<byte>()); resetPending = false; }
        bool cancelled = false;
        for (int i = 0; i < calls.Count && !cancelled; i++)
        {
            var c = calls[i];
            var sink = new TdsSink(this, true, c.Name);
            var ps = c.Parameters;
            try
            {
                if (c.Name != null) session.ExecuteProcedure(c.Name, ps, sink);
                else if (c.ProcId == 10)
                {
                    // Of the special procedure ids, only 10 (sp_executesql) is handled, while SQL
                    // Server also takes others such as sp_prepare and sp_execute. The second
                    // parameter, the parameter declarations, is skipped. Parameter types therefore
                    // come only from the TYPE_INFO sent with each value.
                    if (ps.Count == 0 || ps[0].Value is not string stmt) throw new ArgumentException("sp_executesql needs a statement");
                    session.ExecuteSql(stmt, ps.Count > 2 ? ps.GetRange(2, ps.Count - 2) : new List<Parameter>(), sink);
                }
                else throw new NotSupportedException($"RPC procedure id {c.ProcId} is not supported by the stand-in");
            }
            catch (Exception ex) { sink.Fail(ex); }
            sink.FinishRpc(ps, i < calls.Count - 1);
            cancelled = sink.Cancelled;
        }
        EndResponse(cancelled);
        RollbackHint = false;
    }

    void TransMgr(byte[] d)
    {
        var r = new TdsReader(d);
        r.SkipAllHeaders();
        int type = r.U16();
        Request(null, false, sink =>
        {
            switch (type)
            {
                case 5:   // begin
                    r.Byte(); r.BVarChar();
                    session.BeginTransaction();
                    break;
                case 7: case 8:   // commit / rollback, optionally beginning a new one
                    {
                        string name = r.BVarChar();
                        bool begin = !r.End && (r.Byte() & 1) != 0;
                        if (type == 8 && name.Length > 0 && session.TransactionId != 0 && !begin)
                        { session.ExecuteBatch("ROLLBACK TRANSACTION " + Quote(name), sink); break; }   // to a savepoint
                        if (type == 7) session.CommitTransaction(); else session.RollbackTransaction();
                        SyncTransaction(type == 8);
                        if (begin) session.BeginTransaction();
                        break;
                    }
                case 9:   // save
                    session.ExecuteBatch("SAVE TRANSACTION " + Quote(r.BVarChar()), sink);
                    break;
                default:
                    // Only begin, commit, rollback and save are handled. SQL Server also accepts
                    // the distributed-transaction requests, such as promote, which fail here with
                    // an error.
                    throw new NotSupportedException($"transaction manager request {type} is not supported by the stand-in");
            }
            SyncTransaction(type == 8);
        }, s => s.FinishBatch());
    }

    static string Quote(string name) => "[" + name.Replace("]", "]]") + "]";

    void BulkLoad(byte[] d)
    {
        var r = new TdsReader(d);
        var columns = new List<ColumnInfo>();
        var types = new List<TdsType>();
        var rows = new List<object[]>();
        Exception bad = null;
        try
        {
            while (!r.End)
            {
                byte token = r.Byte();
                if (token == 0x81)
                {
                    int n = r.U16();
                    if (n == 0xFFFF) continue;
                    for (int i = 0; i < n; i++)
                    {
                        r.U32();
                        int flags = r.U16();
                        var t = TdsTypes.ReadTypeInfo(r);
                        if (t.Tds is 0x23 or 0x63 or 0x22) { int parts = r.Byte(); for (int p = 0; p < parts; p++) r.UsVarChar(); }
                        t.Column.Name = r.BVarChar();
                        t.Column.Nullable = (flags & 1) != 0;
                        types.Add(t); columns.Add(t.Column);
                    }
                }
                else if (token == 0xD1)
                {
                    var row = new object[types.Count];
                    for (int i = 0; i < row.Length; i++) row[i] = TdsTypes.ReadValue(r, types[i], true);
                    rows.Add(row);
                }
                else if (token is 0xFD or 0xFE or 0xFF) { r.Skip(12); }
                else throw new NotSupportedException($"token 0x{token:X2} in a bulk load");
            }
        }
        catch (Exception ex) { bad = ex; }
        Request(null, false, s =>
        {
            if (bad != null) throw new InvalidOperationException("Could not read the bulk load data: " + bad.Message);
            session.BulkLoad(columns, rows, s);
        }, s => s.FinishBatch());
    }
}
