// Wire level of the TDS stand-in: packets in and out, the data types it sends (result columns,
// RETURNVALUE) and the data types it reads (RPC parameters). See Program.cs for what this is.
using System.Buffers.Binary;
using System.Globalization;
using System.Numerics;
using System.Text;

namespace EduPlate.SqlServerStandIn;

/// <summary>One client message: the payloads of its packets joined (MS-TDS 2.2.3).</summary>
sealed class TdsMessage
{
    public byte Type;
    public byte[] Data;
    public int Pos;

    /// <summary>Reads packets until end-of-message; null when the client has closed the connection.</summary>
    public static TdsMessage Read(Stream s)
    {
        var header = new byte[8];
        var body = new MemoryStream();
        byte type = 0;
        while (true)
        {
            if (!ReadExactly(s, header, 8)) return null;
            type = header[0];
            int len = BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2));
            if (len < 8) throw new InvalidDataException("bad TDS packet length " + len);
            var payload = new byte[len - 8];
            if (!ReadExactly(s, payload, payload.Length)) return null;
            body.Write(payload);
            if ((header[1] & 0x01) != 0) break; // EOM
        }
        return new TdsMessage { Type = type, Data = body.ToArray() };
    }

    static bool ReadExactly(Stream s, byte[] buf, int n)
    {
        int got = 0;
        while (got < n)
        {
            int r = s.Read(buf, got, n - got);
            if (r <= 0) return false;
            got += r;
        }
        return true;
    }

    public bool AtEnd => Pos >= Data.Length;
    public byte U8() => Data[Pos++];
    public ushort U16() { var v = BinaryPrimitives.ReadUInt16LittleEndian(Data.AsSpan(Pos)); Pos += 2; return v; }
    public int I32() { var v = BinaryPrimitives.ReadInt32LittleEndian(Data.AsSpan(Pos)); Pos += 4; return v; }
    public ulong U64() { var v = BinaryPrimitives.ReadUInt64LittleEndian(Data.AsSpan(Pos)); Pos += 8; return v; }
    public byte[] Bytes(int n) { var b = Data.AsSpan(Pos, n).ToArray(); Pos += n; return b; }
    public string Utf16(int chars) { var s = Encoding.Unicode.GetString(Data, Pos, chars * 2); Pos += chars * 2; return s; }
    public string BVarChar() => Utf16(U8());

    /// <summary>ALL_HEADERS (transaction descriptor etc.) in front of SQL batches and RPCs: skipped.</summary>
    public void SkipAllHeaders()
    {
        if (Data.Length - Pos < 4) return;
        int total = BinaryPrimitives.ReadInt32LittleEndian(Data.AsSpan(Pos));
        if (total >= 4 && total <= Data.Length - Pos) Pos += total;
    }
}

/// <summary>One server message, cut into packets of the negotiated size as it is written.</summary>
sealed class TdsWriter
{
    readonly Stream _s;
    byte[] _buf = new byte[4096];
    int _len = 8;
    byte _packetId = 1;
    public int PacketSize = 4096;

    public TdsWriter(Stream s) { _s = s; }

    void Send(bool eom)
    {
        _buf[0] = 0x04; // tabular result
        _buf[1] = (byte)(eom ? 0x01 : 0x00);
        BinaryPrimitives.WriteUInt16BigEndian(_buf.AsSpan(2), (ushort)_len);
        // The SPID is the same fixed value on every connection, where SQL Server sends each
        // session's own.
        _buf[4] = 0; _buf[5] = 0x35; // SPID
        _buf[6] = _packetId++;
        _buf[7] = 0;
        _s.Write(_buf, 0, _len);
        _len = 8;
        if (eom) { _s.Flush(); _packetId = 1; }
    }

    /// <summary>Ends the message (the last packet carries end-of-message).</summary>
    public void End()
    {
        Send(true);
        if (_buf.Length != PacketSize) _buf = new byte[PacketSize];
    }

    public void Bytes(ReadOnlySpan<byte> b)
    {
        if (_scratch != null) { _scratch.Write(b); return; }
        while (b.Length > 0)
        {
            if (_len == _buf.Length) Send(false);
            int n = Math.Min(b.Length, _buf.Length - _len);
            b[..n].CopyTo(_buf.AsSpan(_len));
            _len += n;
            b = b[n..];
        }
    }
    public void U8(int v) { Span<byte> b = stackalloc byte[1]; b[0] = (byte)v; Bytes(b); }
    public void U16(int v) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(b, (ushort)v); Bytes(b); }
    public void I32(int v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(b, v); Bytes(b); }
    public void U32(uint v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteUInt32LittleEndian(b, v); Bytes(b); }
    public void I64(long v) { Span<byte> b = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(b, v); Bytes(b); }
    public void BVarChar(string s) { s ??= ""; if (s.Length > 255) s = s[..255]; U8(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { s ??= ""; if (s.Length > 32000) s = s[..32000]; U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    // ---- tokens (MS-TDS 2.2.7) ----
    public const int DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
    public const int CmdSelect = 0xC1, CmdOther = 0xC3; // what the client sees as CurCmd

    public void Done(int token, int status, int curCmd, long count)
    {
        U8(token); U16(status); U16(curCmd); I64(count);
    }

    public void Error(int number, string message, string proc, int cls = 16)
    {
        var msg = Encoding.Unicode.GetBytes(message ?? "");
        int len = 4 + 1 + 1 + 2 + msg.Length + 1 + 2 * Program.ServerName.Length + 1 + 2 * Math.Min((proc ?? "").Length, 255) + 4;
        // The state byte here and the line number written at the end are both always 1, where SQL
        // Server reports the error's actual state and the line it occurred on.
        U8(0xAA); U16(len); I32(number); U8(1); U8(cls);
        U16(msg.Length / 2); Bytes(msg);
        BVarChar(Program.ServerName); BVarChar(proc ?? ""); I32(1);
    }

    public void EnvChange(int type, string newValue, string oldValue)
    {
        U8(0xE3); U16(1 + 1 + 2 * newValue.Length + 1 + 2 * oldValue.Length);
        U8(type); BVarChar(newValue); BVarChar(oldValue);
    }

    public void ColMetadata(IList<Col> cols)
    {
        U8(0x81); U16(cols.Count);
        foreach (var c in cols)
        {
            I32(0);           // user type
            // Every column is flagged nullable with user type 0, whatever the MariaDB column
            // allows, where SQL Server reports each column's real nullability and flags.
            U16(0x0001);      // flags: nullable
            c.WriteTypeInfo(this);
            BVarChar(c.Name);
        }
    }

    MemoryStream _scratch;

    /// <summary>A ROW token; rendered aside first, so a value that can't be sent leaves no half row.</summary>
    public void Row(IList<Col> cols, object[] values)
    {
        var row = new MemoryStream();
        _scratch = row;
        try
        {
            U8(0xD1);
            for (int i = 0; i < cols.Count; i++) cols[i].WriteValue(this, values[i]);
        }
        finally { _scratch = null; }
        Bytes(row.GetBuffer().AsSpan(0, (int)row.Length));
    }
}

/// <summary>The kinds of column the stand-in sends: all nullable variants.</summary>
enum Kind { Int, Bit, Dec, Flt, DateTime, NVarChar, NVarCharMax, VarBinaryMax }

/// <summary>A result column or an output parameter as it goes to the client.</summary>
sealed class Col
{
    public string Name;
    public Kind Kind;
    public int Len;          // Int: 1/2/4/8, Flt: 4/8, NVarChar: max bytes
    public byte Prec, Scale; // Dec

    /// <summary>
    /// Every string column and the collation change sent at login use this one collation, where SQL
    /// Server reports the collation of the column or database.
    /// </summary>
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // Latin1_General_CI_AS, LCID 1033

    public Col(string name, Kind kind, int len = 0, byte prec = 0, byte scale = 0)
    { Name = name; Kind = kind; Len = len; Prec = prec; Scale = scale; }

    public void WriteTypeInfo(TdsWriter w)
    {
        switch (Kind)
        {
            case Kind.Int: w.U8(0x26); w.U8(Len); break;                               // INTN
            case Kind.Bit: w.U8(0x68); w.U8(1); break;                                 // BITN
            case Kind.Dec: w.U8(0x6A); w.U8(17); w.U8(Prec); w.U8(Scale); break;       // DECIMALN
            case Kind.Flt: w.U8(0x6D); w.U8(Len); break;                               // FLTN
            // Date, datetime, timestamp and DateTimeOffset values all go out as the 8-byte
            // datetime type with its 1/300-second precision, and a DateTimeOffset loses its
            // offset, where SQL Server has separate date, datetime2 and datetimeoffset types.
            case Kind.DateTime: w.U8(0x6F); w.U8(8); break;                            // DATETIMN
            case Kind.NVarChar: w.U8(0xE7); w.U16(Len); w.Bytes(Collation); break;     // NVARCHAR(n)
            case Kind.NVarCharMax: w.U8(0xE7); w.U16(0xFFFF); w.Bytes(Collation); break; // NVARCHAR(MAX), PLP
            case Kind.VarBinaryMax: w.U8(0xA5); w.U16(0xFFFF); break;                  // VARBINARY(MAX), PLP
        }
    }

    public void WriteValue(TdsWriter w, object v)
    {
        bool isNull = v == null || v is DBNull;
        switch (Kind)
        {
            case Kind.Int:
                if (isNull) { w.U8(0); break; }
                long n = ToLong(v);
                w.U8(Len);
                switch (Len)
                {
                    case 1: w.U8(checked((byte)n)); break;
                    case 2: w.U16((ushort)checked((short)n)); break;
                    case 4: w.I32(checked((int)n)); break;
                    default: w.I64(n); break;
                }
                break;
            case Kind.Bit:
                if (isNull) { w.U8(0); break; }
                w.U8(1); w.U8(ToBool(v) ? 1 : 0);
                break;
            case Kind.Dec:
                if (isNull) { w.U8(0); break; }
                {
                    decimal d = Math.Round(Convert.ToDecimal(v is string str ? decimal.Parse(str, CultureInfo.InvariantCulture) : v, CultureInfo.InvariantCulture), Math.Min((int)Scale, 28));
                    var bits = decimal.GetBits(d);
                    var mant = new BigInteger((uint)bits[0]) | (new BigInteger((uint)bits[1]) << 32) | (new BigInteger((uint)bits[2]) << 64);
                    int sc = (bits[3] >> 16) & 0xFF;
                    mant *= BigInteger.Pow(10, Scale - sc);
                    var bytes = new byte[16];
                    mant.TryWriteBytes(bytes, out _, isUnsigned: true);
                    w.U8(17); w.U8(d < 0 ? 0 : 1); w.Bytes(bytes);
                }
                break;
            case Kind.Flt:
                if (isNull) { w.U8(0); break; }
                w.U8(Len);
                if (Len == 4) w.I32(BitConverter.SingleToInt32Bits(Convert.ToSingle(v, CultureInfo.InvariantCulture)));
                else w.I64(BitConverter.DoubleToInt64Bits(Convert.ToDouble(v, CultureInfo.InvariantCulture)));
                break;
            case Kind.DateTime:
                if (isNull) { w.U8(0); break; }
                {
                    DateTime t = ToDateTime(v);
                    int days = (t.Date - new DateTime(1900, 1, 1)).Days;
                    long ticks300 = (long)Math.Round(t.TimeOfDay.Ticks / (TimeSpan.TicksPerSecond / 300.0));
                    if (ticks300 >= 300L * 86400) { days++; ticks300 = 0; }
                    w.U8(8); w.I32(days); w.U32((uint)ticks300);
                }
                break;
            case Kind.NVarChar:
                if (isNull) { w.U16(0xFFFF); break; }
                {
                    var b = Encoding.Unicode.GetBytes(ToText(v));
                    int len = Math.Min(b.Length, Len) & ~1;
                    w.U16(len); w.Bytes(b.AsSpan(0, len));
                }
                break;
            case Kind.NVarCharMax:
            case Kind.VarBinaryMax:
                if (isNull) { w.I64(-1); break; } // PLP_NULL
                {
                    byte[] b = Kind == Kind.VarBinaryMax && v is byte[] raw ? raw : Encoding.Unicode.GetBytes(ToText(v));
                    w.I64(b.Length);
                    if (b.Length > 0) { w.I32(b.Length); w.Bytes(b); }
                    w.I32(0); // PLP terminator
                }
                break;
        }
    }

    static long ToLong(object v) => v switch
    {
        bool b => b ? 1 : 0,
        ulong u => checked((long)u),
        string s => long.Parse(s, CultureInfo.InvariantCulture),
        byte[] b => long.Parse(Encoding.UTF8.GetString(b), CultureInfo.InvariantCulture),
        _ => Convert.ToInt64(v, CultureInfo.InvariantCulture),
    };

    static bool ToBool(object v) => v switch
    {
        bool b => b,
        string s => s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase),
        _ => ToLong(v) != 0,
    };

    static DateTime ToDateTime(object v) => v switch
    {
        DateTime d => d,
        DateTimeOffset o => o.DateTime,
        DateOnly d => d.ToDateTime(TimeOnly.MinValue),
        byte[] b => DateTime.Parse(Encoding.UTF8.GetString(b), CultureInfo.InvariantCulture),
        string s => DateTime.Parse(s, CultureInfo.InvariantCulture),
        _ => Convert.ToDateTime(v, CultureInfo.InvariantCulture),
    };

    public static string ToText(object v) => v switch
    {
        string s => s,
        byte[] b => Encoding.UTF8.GetString(b),
        DateTime d => d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
        bool b => b ? "1" : "0",
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => v.ToString(),
    };
}

/// <summary>A parameter of an incoming RPC: its name, status, value and the type to send it back in.</summary>
sealed class RpcParam
{
    public string Name;
    public bool IsOutput;
    public object Value;  // null for NULL
    public Col OutType;

    /// <summary>Reads ParamMetaData + value (MS-TDS 2.2.6.6) for the types SqlClient sends.</summary>
    public static RpcParam Read(TdsMessage m)
    {
        var p = new RpcParam { Name = m.BVarChar() };
        p.IsOutput = (m.U8() & 0x01) != 0;
        byte t = m.U8();
        int maxLen = 0; byte prec = 0, scale = 0; bool plp = false;
        int fixedLen = t switch
        {
            0x1F => 0, 0x30 => 1, 0x32 => 1, 0x34 => 2, 0x38 => 4, 0x3A => 4, 0x3B => 4,
            0x3C => 8, 0x3D => 8, 0x3E => 8, 0x7A => 4, 0x7F => 8, _ => -1,
        };
        switch (t)
        {
            case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: maxLen = m.U8(); break;
            case 0x37: case 0x3F: case 0x6A: case 0x6C: maxLen = m.U8(); prec = m.U8(); scale = m.U8(); break;
            case 0x28: break;                                   // DATEN
            case 0x29: case 0x2A: case 0x2B: scale = m.U8(); break; // TIMEN, DATETIME2N, DATETIMEOFFSETN
            case 0xA5: case 0xAD: maxLen = m.U16(); plp = maxLen == 0xFFFF; break;
            case 0xA7: case 0xAF: case 0xE7: case 0xEF: maxLen = m.U16(); m.Bytes(5); plp = maxLen == 0xFFFF; break;
            case 0x22: maxLen = m.I32(); break;
            case 0x23: case 0x63: maxLen = m.I32(); m.Bytes(5); break;
            default:
                // Types without a case here end the call with this error, where SQL Server accepts
                // them; table-valued, xml and sql_variant parameters are among these types.
                if (fixedLen < 0) throw new NotSupportedException($"parameter {p.Name}: TDS type 0x{t:X2} is not covered by the stand-in");
                maxLen = fixedLen;
                break;
        }

        // the value's bytes (null stays null)
        byte[] data;
        if (fixedLen >= 0) data = fixedLen == 0 ? null : m.Bytes(fixedLen);
        else if (plp)
        {
            ulong total = m.U64();
            if (total == ulong.MaxValue) data = null;
            else
            {
                var ms = new MemoryStream();
                for (int chunk = m.I32(); chunk != 0; chunk = m.I32()) ms.Write(m.Bytes(chunk));
                data = ms.ToArray();
            }
        }
        else if (t is 0xA5 or 0xAD or 0xA7 or 0xAF or 0xE7 or 0xEF) { int n = m.U16(); data = n == 0xFFFF ? null : m.Bytes(n); }
        else if (t is 0x22 or 0x23 or 0x63) { int n = m.I32(); data = n == -1 ? null : m.Bytes(n); }
        else { int n = m.U8(); data = n == 0 ? null : m.Bytes(n); }

        (p.Value, p.OutType) = Decode(t, data, maxLen, prec, scale, plp);
        p.OutType.Name = p.Name;
        return p;
    }

    static (object, Col) Decode(byte t, byte[] d, int maxLen, byte prec, byte scale, bool plp)
    {
        var le = new ReadOnlySpan<byte>(d);
        switch (t)
        {
            case 0x1F: return (null, new Col("", Kind.NVarChar, 8000));
            case 0x30: case 0x34: case 0x38: case 0x7F: case 0x26:
                {
                    int len = t switch { 0x30 => 1, 0x34 => 2, 0x38 => 4, 0x7F => 8, _ => maxLen };
                    object v = d == null ? null : d.Length switch
                    {
                        1 => (object)d[0],
                        2 => BinaryPrimitives.ReadInt16LittleEndian(le),
                        4 => BinaryPrimitives.ReadInt32LittleEndian(le),
                        _ => BinaryPrimitives.ReadInt64LittleEndian(le),
                    };
                    return (v, new Col("", Kind.Int, len));
                }
            case 0x32: case 0x68: return (d == null ? null : d[0] != 0, new Col("", Kind.Bit));
            case 0x3B: case 0x3E: case 0x6D:
                {
                    int len = t == 0x3B ? 4 : t == 0x3E ? 8 : maxLen;
                    object v = d == null ? null : d.Length == 4 ? BitConverter.Int32BitsToSingle(BinaryPrimitives.ReadInt32LittleEndian(le))
                                                                : BitConverter.Int64BitsToDouble(BinaryPrimitives.ReadInt64LittleEndian(le));
                    return (v, new Col("", Kind.Flt, len));
                }
            case 0x3C: case 0x7A: case 0x6E: // MONEY: value * 10^4, 8 bytes as high int then low uint
                {
                    object v = null;
                    if (d != null)
                    {
                        long raw = d.Length == 4 ? BinaryPrimitives.ReadInt32LittleEndian(le)
                            : ((long)BinaryPrimitives.ReadInt32LittleEndian(le) << 32) | BinaryPrimitives.ReadUInt32LittleEndian(le[4..]);
                        v = raw / 10000m;
                    }
                    return (v, new Col("", Kind.Dec, 0, 19, 4));
                }
            case 0x3D: case 0x3A: case 0x6F:
                {
                    object v = null;
                    if (d != null && d.Length == 8)
                        v = new DateTime(1900, 1, 1).AddDays(BinaryPrimitives.ReadInt32LittleEndian(le))
                            .AddTicks((long)Math.Round(BinaryPrimitives.ReadUInt32LittleEndian(le[4..]) * (TimeSpan.TicksPerSecond / 300.0)));
                    else if (d != null)
                        v = new DateTime(1900, 1, 1).AddDays(BinaryPrimitives.ReadUInt16LittleEndian(le)).AddMinutes(BinaryPrimitives.ReadUInt16LittleEndian(le[2..]));
                    return (v, new Col("", Kind.DateTime));
                }
            case 0x28: case 0x29: case 0x2A: case 0x2B:
                {
                    object v = null;
                    if (d != null)
                    {
                        int timeLen = t == 0x28 ? 0 : scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                        long time = 0;
                        for (int i = timeLen - 1; i >= 0; i--) time = (time << 8) | d[i];
                        long ticks = time * (long)Math.Pow(10, 7 - Math.Min((int)scale, 7));
                        // A time parameter becomes text, and as an output parameter it returns as
                        // nvarchar rather than as SQL Server's time type.
                        if (t == 0x29) v = TimeSpan.FromTicks(ticks).ToString();
                        else
                        {
                            int days = d[timeLen] | (d[timeLen + 1] << 8) | (d[timeLen + 2] << 16);
                            var dt = new DateTime(1, 1, 1).AddDays(days).AddTicks(ticks);
                            if (t == 0x2B) dt = dt.AddMinutes(BinaryPrimitives.ReadInt16LittleEndian(le[(timeLen + 3)..]));
                            v = dt;
                        }
                    }
                    return (v, t == 0x29 ? new Col("", Kind.NVarChar, 32) : new Col("", Kind.DateTime));
                }
            case 0x37: case 0x3F: case 0x6A: case 0x6C:
                {
                    object v = null;
                    if (d != null)
                    {
                        var mant = new BigInteger(le[1..], isUnsigned: true);
                        if (mant < (BigInteger.One << 96) && scale <= 28)
                            v = new decimal((int)(uint)(mant & uint.MaxValue), (int)(uint)((mant >> 32) & uint.MaxValue),
                                            (int)(uint)(mant >> 64), d[0] == 0, scale);
                        else
                            v = (decimal)((double)mant / Math.Pow(10, scale) * (d[0] == 0 ? -1 : 1));
                    }
                    return (v, new Col("", Kind.Dec, 0, prec, scale));
                }
            // A uniqueidentifier parameter becomes text, and as an output parameter it returns as
            // nvarchar rather than as uniqueidentifier.
            case 0x24: return (d == null ? null : new Guid(d).ToString(), new Col("", Kind.NVarChar, 72));
            case 0xE7: case 0xEF: case 0x63:
                return (d == null ? null : Encoding.Unicode.GetString(d),
                        plp || t == 0x63 ? new Col("", Kind.NVarCharMax) : new Col("", Kind.NVarChar, Math.Max(2, maxLen)));
            case 0xA7: case 0xAF: case 0x23:
                return (d == null ? null : Encoding.Latin1.GetString(d),
                        plp || t == 0x23 || maxLen > 4000 ? new Col("", Kind.NVarCharMax) : new Col("", Kind.NVarChar, Math.Max(2, maxLen * 2)));
            default: // binary kinds
                return (d, new Col("", Kind.VarBinaryMax));
        }
    }
}
