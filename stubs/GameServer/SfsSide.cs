// Stand-in for the game's servers: the SmartFox side, a TCP line protocol (one JSON message a line) on the given host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Typed values as the client's SFSObject and SFSArray carry them: an object maps each key to
    /// [type, value], an array holds [type, value] elements.
    /// </summary>
    public static class Typed
    {
        /// <summary>
        /// Only int, long, bool, string, object and array values can be built here, while the
        /// client's SFSObject and SFSArray also carry bytes, shorts, floats, doubles and typed
        /// arrays such as int or string arrays.
        /// </summary>
        public static JArray I(int v) { return new JArray("i", v); }
        public static JArray L(long v) { return new JArray("l", v); }
        public static JArray B(bool v) { return new JArray("b", v); }
        public static JArray S(string v) { return new JArray("s", v); }
        public static JArray O(JObject v) { return new JArray("o", v); }
        public static JArray A(IEnumerable<JToken> items) { return new JArray("a", new JArray(items)); }

        static JToken Value(JObject obj, string key)
        {
            JArray pair = obj == null ? null : obj[key] as JArray;
            return pair != null && pair.Count == 2 ? pair[1] : null;
        }

        public static string Str(JObject obj, string key)
        {
            JToken v = Value(obj, key);
            return v == null || v.Type == JTokenType.Null ? null : v.ToString();
        }

        public static int? Int(JObject obj, string key)
        {
            JToken v = Value(obj, key);
            if (v == null)
            {
                return null;
            }
            if (v.Type == JTokenType.Integer || v.Type == JTokenType.Float)
            {
                return (int)(double)v;
            }
            int n;
            return int.TryParse(v.ToString(), out n) ? n : (int?)null;
        }

        /// <summary>The elements of an array value, each still a [type, value] pair.</summary>
        public static JArray Arr(JObject obj, string key)
        {
            return Value(obj, key) as JArray;
        }

        /// <summary>The object inside a typed element ["o", {...}], or null.</summary>
        public static JObject ElementObject(JToken element)
        {
            JArray pair = element as JArray;
            return pair != null && pair.Count == 2 ? pair[1] as JObject : null;
        }

        /// <summary>The values without their types: what Received shows.</summary>
        public static JToken Plain(JToken typed)
        {
            JObject obj = typed as JObject;
            if (obj == null)
            {
                return JValue.CreateNull();
            }
            JObject plain = new JObject();
            foreach (JProperty p in obj.Properties())
            {
                plain[p.Name] = PlainElement(p.Value);
            }
            return plain;
        }

        static JToken PlainElement(JToken element)
        {
            JArray pair = element as JArray;
            if (pair == null || pair.Count != 2)
            {
                return element;
            }
            string type = (string)pair[0];
            if (type == "o")
            {
                return Plain(pair[1]);
            }
            if (type == "a")
            {
                JArray items = new JArray();
                foreach (JToken item in (pair[1] as JArray ?? new JArray()))
                {
                    items.Add(PlainElement(item));
                }
                return items;
            }
            return pair[1];
        }

        public static JObject Parse(string line)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(line)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                return JToken.ReadFrom(reader) as JObject;
            }
        }
    }

    /// <summary>One client's socket. Send may be called from any thread.</summary>
    public class Connection
    {
        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly object writeLock = new object();
        bool closed;

        /// <summary>The logged-in user on this connection, or null.</summary>
        public Session Session;

        public Connection(TcpClient client)
        {
            this.client = client;
            client.NoDelay = true;
            client.SendTimeout = 5000;
            stream = client.GetStream();
        }

        public NetworkStream Stream { get { return stream; } }

        public void Send(JObject message)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(message.ToString(Formatting.None) + "\n");
            lock (writeLock)
            {
                if (closed)
                {
                    return;
                }
                try
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
                catch (Exception)
                {
                    CloseLocked();
                }
            }
        }

        public void Close()
        {
            lock (writeLock)
            {
                CloseLocked();
            }
        }

        void CloseLocked()
        {
            if (!closed)
            {
                closed = true;
                client.Close();
            }
        }
    }

    /// <summary>
    /// Accepts clients and turns each line into a call on the server: login, logout, leave, ext,
    /// ping. Every answer goes back as an "ev" message.
    /// </summary>
    public class SfsSide
    {
        readonly Server server;
        TcpListener listener;
        Thread acceptThread;
        readonly List<Connection> connections = new List<Connection>();
        volatile bool running;

        public SfsSide(Server server)
        {
            this.server = server;
        }

        public int Port { get; private set; }

        public void Start(IPAddress address, int port)
        {
            listener = new TcpListener(address, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            running = true;
            acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "sfs-accept" };
            acceptThread.Start();
        }

        public void Stop()
        {
            running = false;
            if (listener != null)
            {
                listener.Stop();
            }
            Connection[] open;
            lock (connections)
            {
                open = connections.ToArray();
                connections.Clear();
            }
            foreach (Connection c in open)
            {
                c.Close();
            }
        }

        void AcceptLoop()
        {
            while (running)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                Connection conn = new Connection(client);
                lock (connections)
                {
                    connections.Add(conn);
                }
                new Thread(() => ReadLoop(conn)) { IsBackground = true, Name = "sfs-client" }.Start();
            }
        }

        void ReadLoop(Connection conn)
        {
            try
            {
                using (StreamReader reader = new StreamReader(conn.Stream, new UTF8Encoding(false)))
                {
                    string line;
                    while (running && (line = reader.ReadLine()) != null)
                    {
                        if (line.Trim().Length == 0)
                        {
                            continue;
                        }
                        JObject message;
                        try
                        {
                            message = Typed.Parse(line);
                        }
                        catch (JsonException)
                        {
                            message = null;
                        }
                        if (message == null)
                        {
                            Console.Error.WriteLine("sfs: not a JSON object: " + line);
                            continue;
                        }
                        Handle(conn, message);
                    }
                }
            }
            catch (Exception)
            {
                // the socket went away
            }
            server.Disconnected(conn);
            conn.Close();
            lock (connections)
            {
                connections.Remove(conn);
            }
        }

        void Handle(Connection conn, JObject message)
        {
            string op = (string)message["op"];
            switch (op)
            {
                case "login":
                    server.Login(conn, (string)message["zone"], (string)message["user"], (string)message["pass"],
                        message["params"] as JObject ?? new JObject());
                    break;
                case "logout":
                    server.Logout(conn);
                    break;
                case "leave":
                    server.LeaveRoom(conn);
                    break;
                case "ext":
                    server.Extension(conn, (string)message["cmd"], message["params"] as JObject ?? new JObject());
                    break;
                case "ping":
                    conn.Send(new JObject { ["ev"] = "pong", ["id"] = message["id"] });
                    break;
                default:
                    Console.Error.WriteLine("sfs: unknown op " + op);
                    break;
            }
        }
    }
}
