// One client connection of the server stand-in: reads request lines, writes reply lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace GameServer
{
    public class Session
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };
        static int s_Count;

        readonly TcpClient client;
        readonly NetworkStream stream;
        public readonly int Id = ++s_Count;
        public Player Player;
        public bool Greeted;
        /// <summary>The connection resumed a player after a lost one (10077) rather than logging in.</summary>
        public bool Resumed;

        public Session(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
        }

        public void Run()
        {
            Program.Log("connection " + Id + " opened");
            var reader = new StreamReader(stream, new UTF8Encoding(false));
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0) Game.Handle(this, line);
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                Game.Closed(this);
                client.Close();
                Program.Log("connection " + Id + " closed");
            }
        }

        public void Send(Msg message)
        {
            byte[] bytes = JsonSerializer.SerializeToUtf8Bytes<Dictionary<string, object>>(message, Options);
            try
            {
                lock (stream)
                {
                    stream.Write(bytes, 0, bytes.Length);
                    stream.WriteByte((byte)'\n');
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                Program.Log("connection " + Id + ": send failed: " + e.Message);
            }
        }
    }

    /// <summary>A message to the client: its actionId and fields.</summary>
    public class Msg : Dictionary<string, object>
    {
        public Msg(int actionId)
        {
            this["actionId"] = actionId;
        }
    }

    /// <summary>A request from the client; scalars are read whether sent as numbers or strings.</summary>
    public class Req
    {
        readonly JsonElement root;
        public readonly int Action;

        public Req(string line)
        {
            root = JsonDocument.Parse(line).RootElement.Clone();
            Action = I("actionId");
        }

        public string S(string name)
        {
            if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty(name, out JsonElement v)) return "";
            return Text(v);
        }

        public long L(string name)
        {
            string s = S(name);
            if (long.TryParse(s, out long n)) return n;
            return double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? (long)d : 0;
        }

        public int I(string name)
        {
            return (int)L(name);
        }

        public List<string> List(string name)
        {
            var list = new List<string>();
            if (root.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement e in v.EnumerateArray()) list.Add(Text(e));
            }
            return list;
        }

        static string Text(JsonElement v)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.String: return v.GetString();
                case JsonValueKind.Null:
                case JsonValueKind.Undefined: return "";
                default: return v.GetRawText();
            }
        }
    }
}
