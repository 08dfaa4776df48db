// Stand-in for SQL Server: a plain TDS 7.4 server over TCP, no encryption, enough for what
// Microsoft.Data.SqlClient sends for this back end: prelogin, a login checked against one user and
// password, and RPC calls (stored procedures by name, sp_executesql). StandInDatabase runs them.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace evvaFen.Stubs;

public sealed class SqlServerStandIn(StandInDatabase database, string user, string password)
{
    private const int PacketSize = 4096;
    private static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34];
    private TcpListener? _listener;

    public void Start(int port)
    {
        _listener = new TcpListener(IPAddress.Loopback, port);
        _listener.Start();
        _ = Task.Run(async () =>
        {
            while (true)
            {
                var client = await _listener.AcceptTcpClientAsync();
                _ = Task.Run(() => Serve(client));
            }
        });
    }

    public void Stop() => _listener?.Stop();

    private void Serve(TcpClient client)
    {
        using var _ = client;
        var stream = client.GetStream();
        try
        {
            while (ReadMessage(stream) is { } message)
            {
                var (type, body) = message;
                var reply = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                var keepOpen = type switch
                {
                    0x12 => Prelogin(reply),
                    0x10 => Login(reply, body),
                    0x03 => Rpc(reply, body),
                    _ => Done(reply, 0xFD, 0x0020, 0, 0),
                };
                Send(stream, ((MemoryStream)reply.BaseStream).ToArray());
                if (!keepOpen)
                    return;
            }
        }
        catch (IOException)
        {
            // The client closed the connection.
        }
    }

    private static (byte Type, byte[] Body)? ReadMessage(Stream stream)
    {
        var body = new MemoryStream();
        var header = new byte[8];
        do
        {
            if (stream.ReadAtLeast(header, 8, throwOnEndOfStream: false) < 8)
                return null;
            var data = new byte[(header[2] << 8 | header[3]) - 8];
            stream.ReadExactly(data);
            body.Write(data);
        } while ((header[1] & 0x01) == 0);
        return (header[0], body.ToArray());
    }

    private static void Send(Stream stream, byte[] payload)
    {
        byte packetId = 1;
        for (var at = 0; at == 0 || at < payload.Length; at += PacketSize - 8)
        {
            var size = Math.Min(PacketSize - 8, payload.Length - at);
            var last = at + size >= payload.Length;
            stream.Write([0x04, (byte)(last ? 1 : 0), (byte)((size + 8) >> 8), (byte)(size + 8), 0, 0, packetId++, 0]);
            stream.Write(payload, at, size);
        }
    }

    private static bool Prelogin(BinaryWriter w)
    {
        // VERSION at 16 (6 bytes), ENCRYPTION at 22 (NOT_SUP keeps the connection plain), MARS at 23.
        w.Write([0x00, 0, 16, 0, 6, 0x01, 0, 22, 0, 1, 0x04, 0, 23, 0, 1, 0xFF, 16, 0, 0x07, 0xD0, 0, 0, 0x02, 0x00]);
        return true;
    }

    private bool Login(BinaryWriter w, byte[] body)
    {
        string Field(int at, bool scrambled = false)
        {
            var bytes = body.AsSpan(BitConverter.ToUInt16(body, at), BitConverter.ToUInt16(body, at + 2) * 2).ToArray();
            if (scrambled)
                for (var i = 0; i < bytes.Length; i++)
                {
                    var b = bytes[i] ^ 0xA5;
                    bytes[i] = (byte)((b << 4 | b >> 4) & 0xFF);
                }
            return Encoding.Unicode.GetString(bytes);
        }
        var login = Field(40);
        // Only the user name and password are checked, and the requested database and the other
        // login fields are ignored, unlike SQL Server.
        if (login != user || Field(44, true) != password)
        {
            Error(w, 18456, 14, $"Login failed for user '{login}'.");
            return !Done(w, 0xFD, 0x0002, 0, 0);
        }
        w.Write([0xE3, 0x08, 0x00, 0x07, 0x05, .. Collation, 0x00]);
        // The packet size granted is always 4096, whatever the client asked for; SQL Server
        // normally grants the requested size.
        var size = PacketSize.ToString(CultureInfo.InvariantCulture);
        w.Write((byte)0xE3);
        w.Write((ushort)(3 + 4 * size.Length));
        w.Write((byte)4);
        BVarChar(w, size);
        BVarChar(w, size);
        const string program = "evvaFen SQL stand-in";
        w.Write((byte)0xAD);
        w.Write((ushort)(10 + 2 * program.Length));
        w.Write([0x01, 0x74, 0x00, 0x00, 0x04]);
        BVarChar(w, program);
        w.Write([0x10, 0x00, 0x07, 0xD0]);
        return Done(w, 0xFD, 0, 0, 0);
    }

    private bool Rpc(BinaryWriter w, byte[] body)
    {
        var r = new BinaryReader(new MemoryStream(body));
        r.BaseStream.Position = r.ReadUInt32();
        var nameLength = r.ReadUInt16();
        var procedure = nameLength == 0xFFFF
            ? (r.ReadUInt16() == 10 ? "sp_executesql" : "unknown")
            : Encoding.Unicode.GetString(r.ReadBytes(nameLength * 2)).Split('.')[^1].Trim('[', ']');
        r.ReadUInt16();
        var parameters = new List<(string Name, bool Output, ushort MaxLength, object? Value)>();
        while (r.BaseStream.Position < body.Length)
        {
            var name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
            var output = (r.ReadByte() & 0x01) != 0;
            var type = r.ReadByte();
            ushort maxLength = 0;
            object? value;
            if (type is 0xE7 or 0xA7)
            {
                maxLength = r.ReadUInt16();
                r.ReadBytes(5);
                var bytes = maxLength == 0xFFFF ? ReadPlp(r) : ReadShortLength(r);
                value = bytes == null ? null : (type == 0xE7 ? Encoding.Unicode : Encoding.Latin1).GetString(bytes);
            }
            else if (type is 0x26 or 0x68)
            {
                r.ReadByte();
                var length = r.ReadByte();
                value = length switch { 0 => null, 1 => (int)r.ReadByte(), 2 => (int)r.ReadInt16(), 4 => r.ReadInt32(), _ => (object)r.ReadInt64() };
            }
            else
                throw new NotSupportedException($"TDS type 0x{type:X2} is not served by the stand-in.");
            parameters.Add((name, output, maxLength, value));
        }

        try
        {
            var args = new Dictionary<string, object?>(StringComparer.OrdinalIgnoreCase);
            foreach (var p in parameters.Where(p => p.Name != ""))
                args[p.Name.TrimStart('@')] = p.Value;
            var result = procedure == "sp_executesql"
                ? database.ExecuteText((string?)parameters[0].Value ?? "", args)
                : database.Execute(procedure, args);
            if (result.Columns.Length > 0)
                Rows(w, result);
            if (result.Affected >= 0)
                Done(w, 0xFF, 0x0011, 0xC5, result.Affected);
            for (var i = 0; i < parameters.Count; i++)
            {
                if (!parameters[i].Output)
                    continue;
                w.Write((byte)0xAC);
                w.Write((ushort)i);
                BVarChar(w, parameters[i].Name);
                // Output parameters always come back as NVARCHAR with the length the client sent,
                // not in their declared type as SQL Server returns them.
                w.Write([0x01, 0, 0, 0, 0, 0x01, 0x00, 0xE7]);
                w.Write(parameters[i].MaxLength);
                w.Write(Collation);
                NVarChar(w, result.Outputs.GetValueOrDefault(parameters[i].Name.TrimStart('@')));
            }
            // The return status is always 0, whereas SQL Server sends the procedure's own return
            // value.
            w.Write((byte)0x79);
            w.Write(0);
            return Done(w, 0xFE, 0, 0xE0, 0);
        }
        catch (StandInSqlException ex)
        {
            Error(w, ex.Number, 16, ex.Message);
            return Done(w, 0xFE, 0x0002, 0xE0, 0);
        }
    }

    private static void Rows(BinaryWriter w, ProcResult result)
    {
        // A column whose values are whole numbers goes out as INT, any other as NVARCHAR(4000).
        var isInt = result.Columns.Select((_, c) => result.Rows.Any(row => row[c] is int)).ToArray();
        w.Write((byte)0x81);
        w.Write((ushort)result.Columns.Length);
        for (var c = 0; c < result.Columns.Length; c++)
        {
            w.Write([0, 0, 0, 0, 0x01, 0x00]);
            if (isInt[c])
                w.Write([0x26, 0x04]);
            else
            {
                w.Write((byte)0xE7);
                w.Write((ushort)8000);
                w.Write(Collation);
            }
            BVarChar(w, result.Columns[c]);
        }
        foreach (var row in result.Rows)
        {
            w.Write((byte)0xD1);
            for (var c = 0; c < row.Length; c++)
            {
                if (!isInt[c])
                    NVarChar(w, row[c] == null ? null : Convert.ToString(row[c], CultureInfo.InvariantCulture));
                else if (row[c] == null)
                    w.Write((byte)0);
                else
                {
                    w.Write((byte)4);
                    w.Write(Convert.ToInt32(row[c]));
                }
            }
        }
        Done(w, 0xFF, 0x0011, 0xC1, result.Rows.Count);
    }

    private static byte[]? ReadShortLength(BinaryReader r)
    {
        var length = r.ReadUInt16();
        return length == 0xFFFF ? null : r.ReadBytes(length);
    }

    private static byte[]? ReadPlp(BinaryReader r)
    {
        if (r.ReadUInt64() == ulong.MaxValue)
            return null;
        var data = new MemoryStream();
        for (var chunk = r.ReadUInt32(); chunk != 0; chunk = r.ReadUInt32())
            data.Write(r.ReadBytes((int)chunk));
        return data.ToArray();
    }

    private static void NVarChar(BinaryWriter w, string? value)
    {
        if (value == null)
        {
            w.Write((ushort)0xFFFF);
            return;
        }
        w.Write((ushort)(value.Length * 2));
        w.Write(Encoding.Unicode.GetBytes(value));
    }

    private static void BVarChar(BinaryWriter w, string value)
    {
        w.Write((byte)value.Length);
        w.Write(Encoding.Unicode.GetBytes(value));
    }

    private static void Error(BinaryWriter w, int number, byte severity, string message)
    {
        const string server = "STANDIN";
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4));
        w.Write(number);
        w.Write((byte)1);
        w.Write(severity);
        w.Write((ushort)message.Length);
        w.Write(Encoding.Unicode.GetBytes(message));
        BVarChar(w, server);
        w.Write((byte)0);
        w.Write(1);
    }

    /// <summary>
    /// Writes a DONE, DONEPROC or DONEINPROC token; always true, so a reply can end with it.
    /// </summary>
    private static bool Done(BinaryWriter w, byte token, ushort status, ushort command, long rowCount)
    {
        w.Write(token);
        w.Write(status);
        w.Write(command);
        w.Write(rowCount);
        return true;
    }
}
