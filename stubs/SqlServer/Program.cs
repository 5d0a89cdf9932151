// Stand-in for SQL Server: a small TDS server on 127.0.0.1 that hands every stored-procedure call
// (an RPC request) to MariaDB through MySqlConnector, as CALL usp_X(...) with the RPC's parameters
// matched by name to the procedure's own, and answers with MariaDB's result sets, a return status,
// and MariaDB's errors as ERROR tokens. Only what SqlClient needs to connect and call is spoken.
// Usage: SqlServer PORT MARIADB_CONNECTION_STRING
using System.Data.SqlTypes;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MySqlConnector;

TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
while (true)
{
    TcpClient client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => new Session(client, args[1]).Run());
}

class Session(TcpClient client, string mariaDb)
{
    const byte IntN = 0x26, BitN = 0x68, FloatN = 0x6D, DateTimeN = 0x6F, DecimalN = 0x6A, NumericN = 0x6C, NVarChar = 0xE7;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly DateTime Epoch = new DateTime(1900, 1, 1);

    readonly NetworkStream net = client.GetStream();
    readonly MySqlConnection db = new MySqlConnection(mariaDb);
    int packetSize = 4096;

    public void Run()
    {
        using (client)
        using (db)
        {
            try
            {
                while (Receive(out byte type) is byte[] message)
                {
                    // Only prelogin, login and RPC messages are served; a SQL batch gets an error
                    // here, where SQL Server would run it.
                    if (type == 0x12) Send(Prelogin());
                    else if (type == 0x10) Send(Login(message));
                    else Send(type == 0x03 ? Call(message) : Error("Only stored-procedure calls (RPC requests) are served."));
                }
            }
            catch (IOException)
            {
            }
        }
    }

    byte[] Receive(out byte type)
    {
        MemoryStream message = new MemoryStream();
        byte[] header = new byte[8];
        type = 0;
        do
        {
            if (net.ReadAtLeast(header, 8, false) < 8)
                return null;
            type = header[0];
            byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
            net.ReadExactly(body);
            message.Write(body);
        }
        while ((header[1] & 1) == 0);
        return message.ToArray();
    }

    void Send(byte[] message)
    {
        int chunk = packetSize - 8, packet = 1;
        for (int at = 0; at < message.Length || at == 0; at += chunk)
        {
            int length = Math.Min(chunk, message.Length - at);
            bool last = at + length >= message.Length;
            net.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, (byte)packet++, 0 });
            net.Write(message, at, length);
            if (last) break;
        }
    }

    static byte[] Prelogin()
    {
        // VERSION, ENCRYPTION (NOT_SUP), INSTOPT and MARS, each with its offset and length.
        byte[][] options = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
        byte[] ids = { 0, 1, 2, 4 };
        MemoryStream table = new MemoryStream(), data = new MemoryStream();
        for (int i = 0; i < options.Length; i++)
        {
            int offset = options.Length * 5 + 1 + (int)data.Length;
            table.Write(new byte[] { ids[i], (byte)(offset >> 8), (byte)offset, 0, (byte)options[i].Length });
            data.Write(options[i]);
        }
        table.WriteByte(0xFF);
        data.WriteTo(table);
        return table.ToArray();
    }

    byte[] Login(byte[] login)
    {
        int asked = BitConverter.ToInt32(login, 8);
        if (asked > 512) packetSize = asked;
        // The login record's user name and password are never read, so every login succeeds,
        // unlike SQL Server, which checks them. The MariaDB connection string alone decides
        // access.
        db.Open();
        return Tokens(w =>
        {
            Token(w, 0xE3, t => { t.Write((byte)1); BVarChar(t, db.Database); BVarChar(t, ""); });
            Token(w, 0xE3, t => { t.Write((byte)7); t.Write((byte)5); t.Write(Collation); t.Write((byte)0); });
            Token(w, 0xE3, t => { t.Write((byte)4); BVarChar(t, packetSize.ToString()); BVarChar(t, packetSize.ToString()); });
            Token(w, 0xAD, t => { t.Write((byte)1); t.Write(new byte[] { 0x74, 0, 0, 4 }); BVarChar(t, "SqlServer stand-in"); t.Write(new byte[] { 16, 0, 0, 0 }); });
            Done(w, 0xFD, 0, 0);
        });
    }

    byte[] Call(byte[] request)
    {
        BinaryReader r = new BinaryReader(new MemoryStream(request), Encoding.Unicode);
        r.ReadBytes(r.ReadInt32() - 4);
        int nameLength = r.ReadUInt16();
        if (nameLength == 0xFFFF)
            return Error("Calls by procedure id are not served.");
        string procedure = Encoding.Unicode.GetString(r.ReadBytes(nameLength * 2));
        r.ReadUInt16();
        Dictionary<string, object> sent = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        while (r.BaseStream.Position < request.Length)
        {
            string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2)).TrimStart('@');
            bool isDefault = (r.ReadByte() & 2) != 0;
            object value = ReadValue(r);
            // A parameter sent as DEFAULT becomes NULL. The other status bits, the output flag
            // among them, are not read, so no output values come back.
            sent[name] = isDefault ? null : value;
        }
        try
        {
            List<string> names = new List<string>();
            using (MySqlCommand lookup = new MySqlCommand("SELECT PARAMETER_NAME FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE() AND SPECIFIC_NAME = @name AND ROUTINE_TYPE = 'PROCEDURE' ORDER BY ORDINAL_POSITION", db))
            {
                lookup.Parameters.AddWithValue("@name", procedure);
                using (MySqlDataReader reader = lookup.ExecuteReader())
                    while (reader.Read())
                        names.Add(reader.GetString(0));
            }
            string unknown = sent.Keys.FirstOrDefault(n => !names.Contains(n, StringComparer.OrdinalIgnoreCase));
            if (unknown != null)
                return Error("Procedure or function '" + procedure + "' has no parameter named '@" + unknown + "'.");
            using MySqlCommand call = new MySqlCommand("CALL `" + procedure.Replace("`", "``") + "`(" + string.Join(", ", names.Select((_, i) => "@p" + i)) + ")", db);
            for (int i = 0; i < names.Count; i++)
                call.Parameters.AddWithValue("@p" + i, sent.GetValueOrDefault(names[i]) ?? DBNull.Value);
            using (MySqlDataReader reader = call.ExecuteReader())
                return Tokens(w =>
                {
                    do
                        if (reader.FieldCount > 0)
                            ResultSet(w, reader);
                    while (reader.NextResult());
                    // The return status is always 0, where SQL Server sends the value of the
                    // procedure's RETURN.
                    w.Write((byte)0x79);
                    w.Write(0);
                    Done(w, 0xFE, 0, 0);
                });
        }
        catch (MySqlException exception)
        {
            return Error(exception.Message);
        }
    }

    static object ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        if (type == NVarChar || type == 0xA7)
        {
            int max = r.ReadUInt16();
            r.ReadBytes(5);
            byte[] text = max == 0xFFFF ? ReadPlp(r) : r.ReadUInt16() is var length && length != 0xFFFF ? r.ReadBytes(length) : null;
            return text == null ? null : type == NVarChar ? Encoding.Unicode.GetString(text) : Encoding.Latin1.GetString(text);
        }
        if (type == DecimalN || type == NumericN)
        {
            r.ReadBytes(2);
            byte scale = r.ReadByte();
            int length = r.ReadByte();
            if (length == 0) return null;
            bool positive = r.ReadByte() == 1;
            byte[] magnitude = new byte[16];
            r.Read(magnitude, 0, length - 1);
            int[] parts = Enumerable.Range(0, 4).Select(i => BitConverter.ToInt32(magnitude, i * 4)).ToArray();
            return new SqlDecimal(38, scale, positive, parts).Value;
        }
        if (type != IntN && type != BitN && type != FloatN && type != DateTimeN)
            throw new IOException("TDS type 0x" + type.ToString("X2") + " is not served.");
        r.ReadByte();
        int size = r.ReadByte();
        byte[] b = r.ReadBytes(size);
        if (size == 0) return null;
        if (type == BitN) return b[0] != 0;
        if (type == FloatN) return size == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
        if (type == DateTimeN)
            return size == 4
                ? Epoch.AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2))
                : Epoch.AddDays(BitConverter.ToInt32(b)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) * 10 / 3.0));
        return size == 1 ? b[0] : size == 2 ? BitConverter.ToInt16(b) : size == 4 ? BitConverter.ToInt32(b) : BitConverter.ToInt64(b);
    }

    static byte[] ReadPlp(BinaryReader r)
    {
        if (r.ReadUInt64() == ulong.MaxValue) return null;
        MemoryStream data = new MemoryStream();
        for (int chunk = r.ReadInt32(); chunk > 0; chunk = r.ReadInt32())
            data.Write(r.ReadBytes(chunk));
        return data.ToArray();
    }

    static void ResultSet(BinaryWriter w, MySqlDataReader reader)
    {
        var schema = reader.GetColumnSchema();
        byte[] types = new byte[reader.FieldCount], sizes = new byte[reader.FieldCount];
        w.Write((byte)0x81);
        w.Write((ushort)types.Length);
        for (int i = 0; i < types.Length; i++)
        {
            Type field = reader.GetFieldType(i);
            // Columns are typed from the .NET field type alone. Anything not mapped, binary data
            // included, goes out as nvarchar text, unlike SQL Server, which reports each column's
            // declared type.
            types[i] = field == typeof(bool) ? BitN : field == typeof(decimal) ? DecimalN : field == typeof(double) || field == typeof(float) ? FloatN
                : field == typeof(DateTime) ? DateTimeN : field.IsPrimitive && field != typeof(char) ? IntN : NVarChar;
            sizes[i] = (byte)(types[i] == BitN ? 1 : types[i] == IntN && Type.GetTypeCode(field) < TypeCode.UInt32 ? 4 : 8);
            w.Write(0);
            w.Write((ushort)1);
            w.Write(types[i]);
            if (types[i] == NVarChar) { w.Write((ushort)8000); w.Write(Collation); }
            else if (types[i] == DecimalN) { w.Write((byte)17); w.Write((byte)38); w.Write((byte)(schema[i].NumericScale ?? 0)); }
            else w.Write(sizes[i]);
            BVarChar(w, reader.GetName(i));
        }
        long rows = 0;
        for (; reader.Read(); rows++)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < types.Length; i++)
                WriteValue(w, types[i], sizes[i], reader.GetValue(i), (byte)(schema[i].NumericScale ?? 0));
        }
        Done(w, 0xFF, 0x11, rows);
    }

    static void WriteValue(BinaryWriter w, byte type, byte size, object value, byte scale)
    {
        if (value is DBNull)
        {
            if (type == NVarChar) w.Write((ushort)0xFFFF);
            else w.Write((byte)0);
        }
        else if (type == NVarChar)
        {
            byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            w.Write((ushort)text.Length);
            w.Write(text);
        }
        else if (type == BitN) { w.Write((byte)1); w.Write((bool)value); }
        else if (type == FloatN) { w.Write((byte)8); w.Write(Convert.ToDouble(value)); }
        else if (type == IntN && size == 4) { w.Write(size); w.Write(Convert.ToInt32(value)); }
        else if (type == IntN) { w.Write(size); w.Write(Convert.ToInt64(value)); }
        else if (type == DateTimeN)
        {
            DateTime date = (DateTime)value;
            w.Write((byte)8);
            w.Write((date.Date - Epoch).Days);
            w.Write((uint)Math.Min(Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3), 25919999));
        }
        else
        {
            SqlDecimal number = SqlDecimal.ConvertToPrecScale(new SqlDecimal(Convert.ToDecimal(value)), 38, scale);
            w.Write((byte)17);
            w.Write((byte)(number.IsPositive ? 1 : 0));
            foreach (int part in number.Data) w.Write(part);
        }
    }

    static byte[] Error(string message)
    {
        return Tokens(w =>
        {
            Token(w, 0xAA, t =>
            {
                t.Write(50000);
                t.Write((byte)1);
                t.Write((byte)16);
                t.Write((ushort)message.Length);
                t.Write(Encoding.Unicode.GetBytes(message));
                BVarChar(t, "SqlServer stand-in");
                BVarChar(t, "");
                t.Write(1);
            });
            Done(w, 0xFE, 2, 0);
        });
    }

    static byte[] Tokens(Action<BinaryWriter> write)
    {
        MemoryStream stream = new MemoryStream();
        write(new BinaryWriter(stream));
        return stream.ToArray();
    }

    static void Token(BinaryWriter w, byte type, Action<BinaryWriter> write)
    {
        byte[] body = Tokens(write);
        w.Write(type);
        w.Write((ushort)body.Length);
        w.Write(body);
    }

    static void Done(BinaryWriter w, byte token, ushort status, long rows)
    {
        w.Write(token);
        w.Write(status);
        w.Write((ushort)0);
        w.Write(rows);
    }

    static void BVarChar(BinaryWriter w, string text)
    {
        w.Write((byte)text.Length);
        w.Write(Encoding.Unicode.GetBytes(text));
    }
}
