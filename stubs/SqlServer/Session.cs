// One client connection of the TDS stand-in (see Program.cs): login, SQL batches and RPC calls,
// each handed on to this connection's own MySqlConnection.
using System.Buffers.Binary;
using System.Data.Common;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace EduPlate.SqlServerStandIn;

/// <summary>An error to send as SQL Server would (number and text).</summary>
sealed class SqlError : Exception
{
    public int Number;
    public SqlError(int number, string message) : base(message) { Number = number; }
}

sealed class Session
{
    const int TokDone = 0xFD, TokDoneProc = 0xFE, TokDoneInProc = 0xFF;

    readonly TcpClient _client;
    readonly string _cs;
    readonly int _id;
    NetworkStream _s;
    TdsWriter _w;
    MySqlConnection _db;

    public Session(TcpClient client, string cs, int id) { _client = client; _cs = cs; _id = id; }

    public void Run()
    {
        try
        {
            _s = _client.GetStream();
            _w = new TdsWriter(_s);
            while (true)
            {
                var m = TdsMessage.Read(_s);
                if (m == null) break;
                switch (m.Type)
                {
                    case 0x12: PreLogin(); break;
                    case 0x10: Login(m); break;
                    case 0x01: Batch(m); break;
                    case 0x03: Rpc(m); break;
                    // An attention is read only after the previous request has fully run, because
                    // messages are handled one at a time, so nothing is cancelled as SQL Server
                    // would cancel it; the reply only acknowledges the attention.
                    case 0x06: _w.Done(TokDone, TdsWriter.DoneAttn, 0, 0); _w.End(); break; // attention
                    // Transaction manager requests and bulk load are among the message types that
                    // get this error here, where SQL Server handles them.
                    default:
                        Log($"message type 0x{m.Type:X2} is not covered");
                        _w.Error(50000, $"TDS message type 0x{m.Type:X2} is not covered by the SQL Server stand-in", "");
                        _w.Done(TokDone, TdsWriter.DoneError, 0, 0); _w.End();
                        break;
                }
            }
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
        catch (Exception e) { Log("connection dropped: " + e); }
        finally
        {
            _db?.Dispose();
            _client.Dispose();
        }
    }

    void Log(string text) => Console.WriteLine($"[{_id}] {text}");

    MySqlConnection Db()
    {
        if (_db != null && _db.State != System.Data.ConnectionState.Open) { _db.Dispose(); _db = null; }
        if (_db == null)
        {
            _db = new MySqlConnection(_cs);
            _db.Open();
        }
        return _db;
    }

    // ---- PRELOGIN (MS-TDS 2.2.6.5): version, no encryption, no instance, no MARS ----
    void PreLogin()
    {
        // Encryption is answered as not supported, so the session goes on in plain text, where SQL
        // Server can offer TLS at this step.
        var opts = new (byte token, byte[] data)[]
        {
            (0x00, new byte[] { 11, 0, 0, 0, 0, 0 }), // VERSION
            (0x01, new byte[] { 0x02 }),              // ENCRYPTION: ENCRYPT_NOT_SUP
            (0x02, new byte[] { 0x00 }),              // INSTOPT: default instance
            (0x03, Array.Empty<byte>()),              // THREADID
            (0x04, new byte[] { 0x00 }),              // MARS off
        };
        int offset = opts.Length * 5 + 1;
        var head = new List<byte>();
        foreach (var (token, data) in opts)
        {
            head.Add(token);
            head.Add((byte)(offset >> 8)); head.Add((byte)offset);
            head.Add((byte)(data.Length >> 8)); head.Add((byte)data.Length);
            offset += data.Length;
        }
        head.Add(0xFF);
        _w.Bytes(head.ToArray());
        foreach (var (_, data) in opts) _w.Bytes(data);
        _w.End();
    }

    // ---- LOGIN7 (MS-TDS 2.2.6.4): any login is accepted; the database is the one of EDU_MARIADB ----
    void Login(TdsMessage m)
    {
        var d = m.Data;
        uint clientTds = BinaryPrimitives.ReadUInt32LittleEndian(d.AsSpan(4));
        int packetSize = Math.Clamp(BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(8)), 512, 32767);
        string database;
        try { database = Db().Database; }
        catch (Exception e)
        {
            Log("MariaDB not reachable: " + e.Message);
            _w.Error(18456, "Login failed: the SQL Server stand-in cannot reach MariaDB: " + e.Message, "", 14);
            _w.Done(TokDone, TdsWriter.DoneError, 0, 0); _w.End();
            return;
        }
        if (Program.Trace) Log($"login, TDS 0x{clientTds:X8}, packet size {packetSize}, database {database}");

        _w.EnvChange(1, database, "master");
        _w.U8(0xE3); _w.U16(3 + Col.Collation.Length); _w.U8(7); _w.U8(Col.Collation.Length); _w.Bytes(Col.Collation); _w.U8(0);
        _w.EnvChange(2, "us_english", "");

        const string prog = "Microsoft SQL Server";
        _w.U8(0xAD); _w.U16(1 + 4 + 1 + 2 * prog.Length + 4);
        _w.U8(1);                                    // interface: SQL_TSQL
        uint tds = Math.Min(clientTds, 0x74000004u); // TDS 7.4 at most, big-endian here
        _w.U8((int)(tds >> 24)); _w.U8((int)(tds >> 16)); _w.U8((int)(tds >> 8)); _w.U8((int)tds);
        _w.BVarChar(prog);
        _w.U8(11); _w.U8(0); _w.U8(0x0C); _w.U8(0x38); // version 11.0.3128

        _w.EnvChange(4, packetSize.ToString(), "4096");
        _w.Done(TokDone, 0, 0, 0);
        _w.PacketSize = packetSize;
        _w.End();
    }

    // ---- SQL batch: run as it stands ----
    static readonly Regex TsqlSet = new(
        @"\bSET\s+(FMTONLY|NO_BROWSETABLE|TEXTSIZE|ANSI_\w+|ARITHABORT|CONCAT_NULL_YIELDS_NULL|QUOTED_IDENTIFIER|NUMERIC_ROUNDABORT|" +
        @"XACT_ABORT|IMPLICIT_TRANSACTIONS|CURSOR_CLOSE_ON_COMMIT|NOCOUNT|DATEFIRST|DATEFORMAT|LANGUAGE|LOCK_TIMEOUT|DEADLOCK_PRIORITY)\b[^;\r\n]*;?",
        RegexOptions.IgnoreCase);

    void Batch(TdsMessage m)
    {
        m.SkipAllHeaders();
        string sql = m.Utf16((m.Data.Length - m.Pos) / 2);
        if (Program.Trace) Log("batch: " + sql);
        // The dropped options take no effect: with SET NOCOUNT ON, row counts still go out in DONE
        // tokens, and under SET FMTONLY ON the query still runs in full instead of returning only
        // metadata.
        sql = TsqlSet.Replace(sql, ""); // SQL Server session options that MariaDB doesn't know
        try
        {
            if (sql.Trim().Trim(';').Trim().Length == 0) { _w.Done(TokDone, 0, 0, 0); _w.End(); return; }
            using var cmd = new MySqlCommand(sql, Db());
            using var r = cmd.ExecuteReader();
            SendResults(r, TokDone);
            int n = r.RecordsAffected;
            _w.Done(TokDone, n >= 0 ? TdsWriter.DoneCount : 0, TdsWriter.CmdOther, Math.Max(n, 0));
        }
        catch (Exception e) when (e is not IOException)
        {
            SendError(e, "");
            _w.Done(TokDone, TdsWriter.DoneError, 0, 0);
        }
        _w.End();
    }

    /// <summary>Every result set of the reader as COLMETADATA, ROWs and a DONE(IN PROC) with its row count.</summary>
    void SendResults(MySqlDataReader r, int doneToken)
    {
        do
        {
            if (r.FieldCount == 0) continue;
            var schema = r.GetColumnSchema();
            var rows = new List<object[]>();
            while (r.Read())
            {
                var row = new object[r.FieldCount];
                for (int i = 0; i < row.Length; i++) row[i] = r.IsDBNull(i) ? null : r.GetValue(i);
                rows.Add(row);
            }
            var cols = new List<Col>();
            for (int i = 0; i < schema.Count; i++) cols.Add(ColumnFor(schema[i], rows, i));
            _w.ColMetadata(cols);
            foreach (var row in rows) _w.Row(cols, row);
            _w.Done(doneToken, TdsWriter.DoneMore | TdsWriter.DoneCount, TdsWriter.CmdSelect, rows.Count);
        } while (r.NextResult());
    }

    /// <summary>The TDS column for a MariaDB column, from the CLR type MySqlConnector gives it.</summary>
    static Col ColumnFor(DbColumn c, List<object[]> rows, int i)
    {
        var t = c.DataType ?? typeof(string);
        string name = c.ColumnName ?? "";
        if (t == typeof(bool)) return new Col(name, Kind.Bit);
        if (t == typeof(byte)) return new Col(name, Kind.Int, 1);
        if (t == typeof(sbyte) || t == typeof(short)) return new Col(name, Kind.Int, 2);
        if (t == typeof(ushort) || t == typeof(int)) return new Col(name, Kind.Int, 4);
        if (t == typeof(uint) || t == typeof(long) || t == typeof(ulong))
        {
            // An expression such as COUNT(*) or LAST_INSERT_ID() is BIGINT in MariaDB but int in SQL Server,
            // where callers unbox it as int: it goes as int when every value fits.
            bool expression = string.IsNullOrEmpty(c.BaseTableName);
            bool fits = rows.TrueForAll(row => row[i] == null || (Convert.ToDecimal(row[i]) is >= int.MinValue and <= int.MaxValue));
            return new Col(name, Kind.Int, expression && fits ? 4 : 8);
        }
        if (t == typeof(decimal))
        {
            int prec = Math.Clamp(c.NumericPrecision ?? 38, 1, 38);
            int scale = Math.Clamp(c.NumericScale ?? 0, 0, Math.Min(prec, 28));
            return new Col(name, Kind.Dec, 0, (byte)prec, (byte)scale);
        }
        if (t == typeof(double)) return new Col(name, Kind.Flt, 8);
        if (t == typeof(float)) return new Col(name, Kind.Flt, 4);
        if (t == typeof(DateTime) || t == typeof(DateOnly) || t == typeof(DateTimeOffset)) return new Col(name, Kind.DateTime);
        if (t == typeof(byte[])) return new Col(name, Kind.VarBinaryMax);
        bool small = rows.TrueForAll(row => row[i] == null || Col.ToText(row[i]).Length <= 4000);
        return small && (c.ColumnSize ?? int.MaxValue) <= 4000 ? new Col(name, Kind.NVarChar, 8000) : new Col(name, Kind.NVarCharMax);
    }

    void SendError(Exception e, string proc)
    {
        int number = e switch { MySqlException me => me.Number, SqlError se => se.Number, _ => 50000 };
        string text = e is MySqlException or SqlError ? e.Message : e.GetType().Name + ": " + e.Message;
        Log($"error {number} in '{proc}': {text}");
        _w.Error(number, text, proc);
    }

    // ---- RPC (MS-TDS 2.2.6.6): stored procedures, and the parameter query of DeriveParameters ----
    void Rpc(TdsMessage m)
    {
        m.SkipAllHeaders();
        while (!m.AtEnd)
        {
            string proc = "";
            var ps = new List<RpcParam>();
            Exception parseError = null;
            try
            {
                int nameLen = m.U16();
                proc = nameLen == 0xFFFF ? "procid " + m.U16() : m.Utf16(nameLen);
                m.U16(); // option flags
                while (!m.AtEnd && m.Data[m.Pos] is not (0x80 or 0xFF or 0xFE)) ps.Add(RpcParam.Read(m));
                if (!m.AtEnd) m.Pos++; // batch separator
            }
            catch (Exception e) when (e is not IOException) { parseError = e; m.Pos = m.Data.Length; }
            bool last = m.AtEnd;
            int more = last ? 0 : TdsWriter.DoneMore;
            string shortName = LastPart(proc);
            if (Program.Trace) Log($"rpc {proc}(" + string.Join(", ", ps.Select(p => $"{p.Name}{(p.IsOutput ? " out" : "")}={Clip(p.Value)}")) + ")");
            try
            {
                if (parseError != null) throw parseError;
                if (proc.StartsWith("procid ")) throw new SqlError(50000, $"RPC {proc} (sp_executesql and the like) is not covered by the SQL Server stand-in");
                if (shortName.StartsWith("sp_procedure_params", StringComparison.OrdinalIgnoreCase)) ProcedureParams(ps);
                else CallProcedure(shortName, ps);
                // The return status is always 0, where SQL Server sends the value the procedure's
                // RETURN statement gave.
                _w.U8(0x79); _w.I32(0); // RETURNSTATUS
                for (int i = 0; i < ps.Count; i++)
                {
                    var p = ps[i];
                    if (!p.IsOutput) continue;
                    // An output parameter is always sent with user type 0 and the type its
                    // incoming value arrived in, not the declared type of the procedure's
                    // parameter as SQL Server would report it.
                    _w.U8(0xAC); _w.U16(i); _w.BVarChar(p.Name); _w.U8(0x01); _w.I32(0); _w.U16(0x0001); // RETURNVALUE
                    p.OutType.WriteTypeInfo(_w);
                    p.OutType.WriteValue(_w, p.Value);
                }
                _w.Done(TokDoneProc, more, 0, 0);
            }
            catch (Exception e) when (e is not IOException)
            {
                SendError(e, shortName);
                _w.Done(TokDoneProc, TdsWriter.DoneError | more, 0, 0);
            }
        }
        _w.End();
    }

    static string Clip(object v)
    {
        string s = v == null ? "NULL" : Col.ToText(v);
        return s.Length > 100 ? s[..100] + "..." : s;
    }

    static string LastPart(string name)
    {
        int dot = name.LastIndexOf('.');
        return name[(dot + 1)..].Trim().Trim('[', ']', '"', '`');
    }

    sealed record ProcParam(string Mode, string Name, string DataType, long? CharLen, long? Prec, long? Scale, string Dtd);

    /// <summary>The procedure's parameters in order, from information_schema; null when there is no such procedure.</summary>
    List<ProcParam> ProcParams(string proc)
    {
        var db = Db();
        using (var cmd = new MySqlCommand("SELECT COUNT(*) FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = DATABASE() " +
                                          "AND LOWER(ROUTINE_NAME) = LOWER(@n) AND ROUTINE_TYPE = 'PROCEDURE'", db))
        {
            cmd.Parameters.AddWithValue("@n", proc);
            if (Convert.ToInt64(cmd.ExecuteScalar()) == 0) return null;
        }
        var list = new List<ProcParam>();
        using (var cmd = new MySqlCommand("SELECT PARAMETER_MODE, PARAMETER_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, " +
                                          "NUMERIC_SCALE, DTD_IDENTIFIER FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE() " +
                                          "AND LOWER(SPECIFIC_NAME) = LOWER(@n) AND ROUTINE_TYPE = 'PROCEDURE' ORDER BY ORDINAL_POSITION", db))
        {
            cmd.Parameters.AddWithValue("@n", proc);
            using var r = cmd.ExecuteReader();
            long? N(int i) => r.IsDBNull(i) ? null : Convert.ToInt64(r.GetValue(i));
            while (r.Read())
                list.Add(new ProcParam(r.GetString(0).ToUpperInvariant(), r.GetString(1), r.GetString(2).ToLowerInvariant(),
                                       N(3), N(4), N(5), r.IsDBNull(6) ? "" : r.GetString(6).ToLowerInvariant()));
        }
        return list;
    }

    /// <summary>CALL on MariaDB: parameters bound by name, OUT values read back through user variables.</summary>
    void CallProcedure(string proc, List<RpcParam> ps)
    {
        if (proc.Contains('`')) throw new SqlError(2812, $"Could not find stored procedure '{proc}'.");
        var defs = ProcParams(proc) ?? throw new SqlError(2812, $"Could not find stored procedure '{proc}'.");
        foreach (var p in ps)
            if (!defs.Exists(d => string.Equals("@" + d.Name, p.Name, StringComparison.OrdinalIgnoreCase)))
                throw new SqlError(8145, $"{p.Name} is not a parameter for procedure {proc}.");

        var db = Db();
        var args = new List<string>();
        var outs = new List<(RpcParam p, string var)>();
        var set = new MySqlCommand("", db);
        var call = new MySqlCommand("", db);
        var pre = new StringBuilder();
        for (int i = 0; i < defs.Count; i++)
        {
            var d = defs[i];
            var p = ps.Find(x => string.Equals(x.Name, "@" + d.Name, StringComparison.OrdinalIgnoreCase))
                ?? throw new SqlError(201, $"Procedure or function '{proc}' expects parameter '@{d.Name}', which was not supplied.");
            if (d.Mode == "IN")
            {
                args.Add("@a" + i);
                call.Parameters.AddWithValue("@a" + i, p.Value ?? DBNull.Value);
                continue;
            }
            string v = "@__tds_out" + i;
            args.Add(v);
            if (d.Mode == "INOUT") { pre.Append($"SET {v} = @a{i};"); set.Parameters.AddWithValue("@a" + i, p.Value ?? DBNull.Value); }
            else pre.Append($"SET {v} = NULL;");
            if (p.IsOutput) outs.Add((p, v));
        }
        using (set)
            if (pre.Length > 0) { set.CommandText = pre.ToString(); set.ExecuteNonQuery(); }
        using (call)
        {
            call.CommandText = $"CALL `{proc}`({string.Join(", ", args)})";
            using var r = call.ExecuteReader();
            SendResults(r, TokDoneInProc);
            if (r.RecordsAffected > 0) _w.Done(TokDoneInProc, TdsWriter.DoneMore | TdsWriter.DoneCount, TdsWriter.CmdOther, r.RecordsAffected);
        }
        if (outs.Count == 0) return;
        using var get = new MySqlCommand("SELECT " + string.Join(", ", outs.Select(o => o.var)), db);
        using var g = get.ExecuteReader();
        g.Read();
        for (int i = 0; i < outs.Count; i++) outs[i].p.Value = g.IsDBNull(i) ? null : g.GetValue(i);
    }

    /// <summary>The answer to [db].[sys].[sp_procedure_params_100_managed] (SqlCommandBuilder.DeriveParameters):
    /// @RETURN_VALUE first, then each parameter with the SQL Server type that stands for its MariaDB type.</summary>
    void ProcedureParams(List<RpcParam> ps)
    {
        string proc = ps.Find(p => p.Name.Equals("@procedure_name", StringComparison.OrdinalIgnoreCase))?.Value as string ?? "";
        var defs = ProcParams(proc) ?? throw new SqlError(2812, $"Could not find stored procedure '{proc}'.");
        string[] names = { "PROCEDURE_CATALOG", "PROCEDURE_SCHEMA", "PROCEDURE_NAME", "PARAMETER_NAME", "ORDINAL_POSITION",
            "PARAMETER_TYPE", "MANAGED_DATA_TYPE", "CHARACTER_MAXIMUM_LENGTH", "NUMERIC_PRECISION", "NUMERIC_SCALE",
            "TYPE_CATALOG_NAME", "TYPE_SCHEMA_NAME", "TYPE_NAME", "XML_CATALOGNAME", "XML_SCHEMANAME",
            "XML_SCHEMACOLLECTIONNAME", "SS_DATETIME_PRECISION" };
        var cols = names.Select(n => n switch
        {
            "ORDINAL_POSITION" or "CHARACTER_MAXIMUM_LENGTH" or "SS_DATETIME_PRECISION" => new Col(n, Kind.Int, 4),
            "PARAMETER_TYPE" or "MANAGED_DATA_TYPE" or "NUMERIC_PRECISION" or "NUMERIC_SCALE" => new Col(n, Kind.Int, 2),
            _ => new Col(n, Kind.NVarChar, 256),
        }).ToList();
        string catalog = Db().Database;
        object[] Row(int ordinal, string name, short direction, (short type, string typeName, int? size, short prec, short scale) t) =>
            new object[] { catalog, "dbo", proc, name, ordinal, direction, t.type, t.size, t.prec, t.scale,
                           null, null, t.typeName, null, null, null, null };
        var rows = new List<object[]> { Row(0, "@RETURN_VALUE", 4, (8, "int", null, 10, 0)) };
        for (int i = 0; i < defs.Count; i++)
        {
            var d = defs[i];
            // SQL Server describes every OUTPUT parameter as input/output (2); SqlClient makes it InputOutput.
            short direction = d.Mode == "IN" ? (short)1 : (short)2;
            rows.Add(Row(i + 1, "@" + d.Name, direction, SqlServerType(d)));
        }
        _w.ColMetadata(cols);
        foreach (var row in rows) _w.Row(cols, row);
        _w.Done(TokDoneInProc, TdsWriter.DoneMore | TdsWriter.DoneCount, TdsWriter.CmdSelect, rows.Count);
    }

    /// <summary>SqlDbType (as SqlClient numbers it), type name, size, precision, scale for a MariaDB parameter type.</summary>
    static (short, string, int?, short, short) SqlServerType(ProcParam d)
    {
        bool unsigned = d.Dtd.Contains("unsigned");
        int? chars = d.CharLen is > 0 and <= 4000 ? (int)d.CharLen : 0; // 0: SqlClient makes it MAX
        switch (d.DataType)
        {
            case "tinyint" when d.Dtd.StartsWith("tinyint(1)"): case "bit": case "bool": case "boolean":
                return (2, "bit", null, 1, 0);
            case "tinyint": return unsigned ? ((short)20, "tinyint", null, 3, 0) : ((short)16, "smallint", null, 5, 0);
            case "smallint": case "year": return unsigned ? ((short)8, "int", null, 10, 0) : ((short)16, "smallint", null, 5, 0);
            case "mediumint": case "int": case "integer": return unsigned ? ((short)0, "bigint", null, 19, 0) : ((short)8, "int", null, 10, 0);
            case "bigint": return (0, "bigint", null, 19, 0);
            case "decimal": case "numeric":
                {
                    short prec = (short)Math.Clamp(d.Prec ?? 18, 1, 38);
                    return (5, "decimal", null, prec, (short)Math.Clamp(d.Scale ?? 0, 0, Math.Min((int)prec, 28)));
                }
            case "float": return (13, "real", null, 24, 0);
            case "double": case "real": return (6, "float", null, 53, 0);
            case "datetime": case "timestamp": case "date": return (4, "datetime", null, 23, 3);
            case "binary": case "varbinary": case "tinyblob": case "blob": case "mediumblob": case "longblob":
                return (21, "varbinary", d.CharLen is > 0 and <= 8000 ? (int)d.CharLen : 0, 0, 0);
            case "char": case "varchar": case "enum": case "set": return (12, "nvarchar", chars, 0, 0);
            default: return (12, "nvarchar", 0, 0, 0); // text, longtext, json, time ...: nvarchar(max)
        }
    }
}
