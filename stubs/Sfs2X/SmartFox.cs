// Replacement of the SmartFox 2X client API (stand-in), written from the project's calls: the client.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Managers;
using Sfs2X.Entities.Variables;
using Sfs2X.Logging;
using Sfs2X.Protocol;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
    /// <summary>
    /// Connects over TCP to ConfigData.Host:Port and speaks the line protocol of Sfs2X.Protocol.Wire.
    /// Messages are read on a background thread. With ThreadSafeMode (the default) their events
    /// are queued and dispatched by ProcessEvents on the caller's thread; without it they are
    /// dispatched at once on the network thread.
    /// </summary>
    public class SmartFox
    {
        private const int CONNECT_TIMEOUT_MS = 10000;

        private readonly object sync = new object();
        private readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
        private readonly Queue<BaseEvent> queue = new Queue<BaseEvent>();
        private readonly List<SFSRoom> joinedRooms = new List<SFSRoom>();

        private Connection connection;
        private bool connecting;
        private Room lastJoinedRoom;
        private User mySelf;
        private string currentZone;

        private Timer lagTimer;
        private int lagQueueSize;
        private int nextPingId;
        private readonly Dictionary<int, long> pingsSent = new Dictionary<int, long>();
        private readonly Queue<int> lagValues = new Queue<int>();

        public SmartFox()
        {
            ThreadSafeMode = true;
            UserManager = new SFSUserManager();
        }

        public bool ThreadSafeMode { get; set; }

        public bool Debug { get; set; }

        public ConfigData Config { get; private set; }

        public SFSUserManager UserManager { get; private set; }

        public bool IsConnected
        {
            get
            {
                lock (sync)
                {
                    return connection != null;
                }
            }
        }

        public bool IsConnecting
        {
            get
            {
                lock (sync)
                {
                    return connecting;
                }
            }
        }

        /// <summary>
        /// Always false: there is no UDP channel.
        /// </summary>
        public bool UdpInited
        {
            // Fixed at false, and this stub offers no InitUDP. In SmartFox 2X, this turns true
            // once InitUDP succeeds.
            get { return false; }
        }

        /// <summary>
        /// The ConfigData zone from Connect on, the server's zone from the login on.
        /// </summary>
        public string CurrentZone
        {
            get
            {
                lock (sync)
                {
                    return currentZone;
                }
            }
        }

        public Room LastJoinedRoom
        {
            get
            {
                lock (sync)
                {
                    return lastJoinedRoom;
                }
            }
        }

        /// <summary>
        /// The logged-in user, set by the login; null before and after the session.
        /// </summary>
        public User MySelf
        {
            get
            {
                lock (sync)
                {
                    return mySelf;
                }
            }
        }

        /// <summary>
        /// A listener added twice runs twice.
        /// </summary>
        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (listeners)
            {
                List<EventListenerDelegate> list;
                if (!listeners.TryGetValue(eventType, out list))
                {
                    list = new List<EventListenerDelegate>();
                    listeners[eventType] = list;
                }
                list.Add(listener);
            }
        }

        public void RemoveAllEventListeners()
        {
            lock (listeners)
            {
                listeners.Clear();
            }
        }

        /// <summary>
        /// Starts connecting on a background thread; CONNECTION tells the outcome. Ignored while
        /// connected or connecting.
        /// </summary>
        public void Connect(ConfigData cfg)
        {
            if (cfg == null)
            {
                throw new ArgumentNullException("cfg");
            }
            lock (sync)
            {
                if (connection != null || connecting)
                {
                    Log(LogLevel.WARN, "Connect ignored: already connected or connecting");
                    return;
                }
                connecting = true;
                Config = cfg;
                currentZone = cfg.Zone;
            }
            if (cfg.Debug)
            {
                Debug = true;
            }
            Thread thread = new Thread(() => Run(cfg.Host, cfg.Port));
            thread.IsBackground = true;
            thread.Name = "Sfs2X network";
            thread.Start();
        }

        /// <summary>
        /// Closes the connection; CONNECTION_LOST follows with reason "manual".
        /// </summary>
        public void Disconnect()
        {
            Connection current;
            lock (sync)
            {
                current = connection;
            }
            if (current != null)
            {
                Lost(current, "manual");
            }
        }

        /// <summary>
        /// Sends the request's message. Dropped (with a warning when Debug) while not connected,
        /// or when the request has nothing to send to (e.g. leaving with no room joined).
        /// </summary>
        public void Send(BaseRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            Connection current;
            lock (sync)
            {
                current = connection;
            }
            if (current == null)
            {
                Log(LogLevel.WARN, "Not connected: " + request.GetType().Name + " not sent");
                return;
            }
            JObject message = request.ToMessage(this);
            if (message == null)
            {
                Log(LogLevel.WARN, request.GetType().Name + " not sent: nothing to send it to");
                return;
            }
            Write(current, message);
        }

        /// <summary>
        /// Dispatches the queued events, in their order, on the calling thread. An exception from a
        /// listener stops the dispatch and leaves the later events queued.
        /// </summary>
        public void ProcessEvents()
        {
            int count;
            lock (queue)
            {
                count = queue.Count;
            }
            for (int i = 0; i < count; i++)
            {
                BaseEvent evt;
                lock (queue)
                {
                    if (queue.Count == 0)
                    {
                        return;
                    }
                    evt = queue.Dequeue();
                }
                Dispatch(evt);
            }
        }

        public void EnableLagMonitor(bool enabled, int interval)
        {
            EnableLagMonitor(enabled, interval, 10);
        }

        /// <summary>
        /// While enabled and connected, pings the server every interval seconds; each answer raises
        /// PING_PONG with lagValue, the mean round trip in ms of the last queueSize pings.
        /// </summary>
        public void EnableLagMonitor(bool enabled, int interval, int queueSize)
        {
            lock (sync)
            {
                StopLagMonitor();
                if (!enabled)
                {
                    return;
                }
                lagQueueSize = Math.Max(1, queueSize);
                int periodMs = Math.Max(1, interval) * 1000;
                lagTimer = new Timer(_ => SendPing(), null, periodMs, periodMs);
            }
        }

        private void StopLagMonitor()
        {
            if (lagTimer != null)
            {
                lagTimer.Dispose();
                lagTimer = null;
            }
            lock (pingsSent)
            {
                pingsSent.Clear();
                lagValues.Clear();
            }
        }

        private void SendPing()
        {
            Connection current;
            lock (sync)
            {
                current = connection;
            }
            if (current == null)
            {
                return;
            }
            int id;
            lock (pingsSent)
            {
                id = ++nextPingId;
                pingsSent[id] = Stopwatch.GetTimestamp();
            }
            JObject message = new JObject();
            message["op"] = "ping";
            message["id"] = id;
            Write(current, message);
        }

        private void Run(string host, int port)
        {
            TcpClient client = null;
            try
            {
                client = Dial(Dns.GetHostAddresses(host), port);
                client.NoDelay = true;
            }
            catch (Exception e)
            {
                if (client != null)
                {
                    client.Dispose();
                }
                Log(LogLevel.WARN, "Connection failed: " + e.Message);
                lock (sync)
                {
                    connecting = false;
                }
                Raise(SFSEvent.CONNECTION, "success", false, "errorMessage", e.Message);
                return;
            }

            Connection current = new Connection(client);
            lock (sync)
            {
                connecting = false;
                connection = current;
            }
            Log(LogLevel.DEBUG, "Connected to " + host + ":" + port);
            Raise(SFSEvent.CONNECTION, "success", true);
            ReadLoop(current);
        }

        /// <summary>
        /// Tries each address in turn; the last failure is thrown when none answers.
        /// </summary>
        private static TcpClient Dial(IPAddress[] addresses, int port)
        {
            Exception failure = null;
            foreach (IPAddress address in addresses)
            {
                TcpClient client = new TcpClient(address.AddressFamily);
                try
                {
                    Task attempt = client.ConnectAsync(address, port);
                    if (!attempt.Wait(CONNECT_TIMEOUT_MS))
                    {
                        throw new TimeoutException("Connection to " + address + ":" + port + " timed out");
                    }
                    return client;
                }
                catch (Exception e)
                {
                    client.Dispose();
                    failure = e is AggregateException ? e.GetBaseException() : e;
                }
            }
            throw failure;
        }

        private void ReadLoop(Connection current)
        {
            try
            {
                // The stream is read as UTF-8 lines of JSON, so only a server speaking this line
                // protocol is understood. A SmartFox 2X client and server exchange packets in the
                // library's binary format instead.
                StreamReader reader = new StreamReader(current.Stream, new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }
                    Log(LogLevel.DEBUG, "<- " + line);
                    JObject message;
                    try
                    {
                        message = Wire.ParseLine(line);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("[Sfs2X] bad message ignored: " + e.Message + ": " + line);
                        continue;
                    }
                    try
                    {
                        Handle(message);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("[Sfs2X] message not handled: " + e.Message + ": " + line);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            Lost(current, "unknown");
        }

        /// <summary>
        /// Ends the connection once: the first caller's reason is the one reported.
        /// </summary>
        private void Lost(Connection lost, string reason)
        {
            lock (sync)
            {
                if (connection != lost)
                {
                    return;
                }
                connection = null;
                StopLagMonitor();
                ClearSession();
            }
            lost.Close();
            Log(LogLevel.DEBUG, "Connection lost: " + reason);
            Raise(SFSEvent.CONNECTION_LOST, "reason", reason);
        }

        private void ClearSession()
        {
            mySelf = null;
            lastJoinedRoom = null;
            joinedRooms.Clear();
            UserManager.Clear();
        }

        private void Handle(JObject message)
        {
            string ev = (string)message["ev"];
            switch (ev)
            {
                case "login":
                {
                    SFSUser me;
                    string zone = (string)message["zone"];
                    lock (sync)
                    {
                        UserManager.Clear();
                        me = ReadUser((JObject)message["user"], true);
                        mySelf = me;
                        if (zone != null)
                        {
                            currentZone = zone;
                        }
                    }
                    Raise(SFSEvent.LOGIN, "user", me, "zone", zone ?? CurrentZone, "data", DecodeParams(message["data"]));
                    break;
                }
                case "loginError":
                case "roomJoinError":
                {
                    int code = (int)message["code"];
                    string text = SFSErrorCodes.GetErrorMessage(code, (string)message["message"]);
                    string type = ev == "loginError" ? SFSEvent.LOGIN_ERROR : SFSEvent.ROOM_JOIN_ERROR;
                    Raise(type, "errorCode", (short)code, "errorMessage", text);
                    break;
                }
                case "roomJoin":
                {
                    SFSRoom room;
                    lock (sync)
                    {
                        room = ReadRoom((JObject)message["room"]);
                        if (!joinedRooms.Contains(room))
                        {
                            joinedRooms.Add(room);
                        }
                        lastJoinedRoom = room;
                    }
                    Raise(SFSEvent.ROOM_JOIN, "room", room);
                    break;
                }
                case "userVars":
                {
                    SFSUser user;
                    lock (sync)
                    {
                        user = ReadUser((JObject)message["user"], false);
                    }
                    List<string> changed = new List<string>();
                    JArray names = message["changed"] as JArray;
                    if (names != null)
                    {
                        foreach (JToken name in names)
                        {
                            changed.Add((string)name);
                        }
                    }
                    Raise(SFSEvent.USER_VARIABLES_UPDATE, "user", user, "changedVars", changed);
                    break;
                }
                case "ext":
                {
                    Room room = null;
                    JToken roomId = message["room"];
                    if (roomId != null && roomId.Type == JTokenType.Integer)
                    {
                        lock (sync)
                        {
                            room = FindRoom((int)roomId);
                        }
                    }
                    Raise(SFSEvent.EXTENSION_RESPONSE, "cmd", (string)message["cmd"], "params", DecodeParams(message["params"]), "room", room);
                    break;
                }
                case "userExitRoom":
                {
                    SFSUser user;
                    SFSRoom room;
                    lock (sync)
                    {
                        user = ReadUser((JObject)message["user"], false);
                        room = ReadRoom((JObject)message["room"]);
                        if (user.IsItMe)
                        {
                            joinedRooms.Remove(room);
                            if (lastJoinedRoom == room)
                            {
                                lastJoinedRoom = joinedRooms.Count > 0 ? joinedRooms[joinedRooms.Count - 1] : null;
                            }
                        }
                    }
                    Raise(SFSEvent.USER_EXIT_ROOM, "user", user, "room", room);
                    break;
                }
                case "logout":
                {
                    lock (sync)
                    {
                        ClearSession();
                    }
                    Raise(SFSEvent.LOGOUT);
                    break;
                }
                case "pong":
                {
                    int lag = -1;
                    int id = (int)message["id"];
                    lock (pingsSent)
                    {
                        long sent;
                        if (pingsSent.TryGetValue(id, out sent))
                        {
                            pingsSent.Remove(id);
                            long elapsed = Stopwatch.GetTimestamp() - sent;
                            lagValues.Enqueue((int)(elapsed * 1000 / Stopwatch.Frequency));
                            while (lagValues.Count > lagQueueSize)
                            {
                                lagValues.Dequeue();
                            }
                            lag = (int)Math.Round(lagValues.Average());
                        }
                    }
                    if (lag >= 0)
                    {
                        Raise(SFSEvent.PING_PONG, "lagValue", lag);
                    }
                    break;
                }
                default:
                    Console.Error.WriteLine("[Sfs2X] unknown message ignored: " + message.ToString(Newtonsoft.Json.Formatting.None));
                    break;
            }
        }

        private static SFSObject DecodeParams(JToken json)
        {
            return (SFSObject)Wire.Decode(json as JObject);
        }

        /// <summary>
        /// The known user of that id (oneself included), created when new; its name and the
        /// variables in "vars" are updated from the message. Called under sync.
        /// </summary>
        private SFSUser ReadUser(JObject json, bool isMe)
        {
            int id = (int)json["id"];
            string name = (string)json["name"];
            SFSUser user = UserManager.GetUserById(id) as SFSUser;
            if (user == null || (isMe && !user.IsItMe))
            {
                bool me = isMe || (mySelf != null && mySelf.Id == id);
                user = new SFSUser(id, name, me);
                UserManager.AddUser(user);
            }
            if (name != null)
            {
                user.Name = name;
            }
            JObject vars = json["vars"] as JObject;
            if (vars != null)
            {
                ISFSObject values = Wire.Decode(vars);
                foreach (string key in values.GetKeys())
                {
                    user.SetVariable(new SFSUserVariable(key, ((SFSObject)values).RawValue(key)));
                }
            }
            return user;
        }

        /// <summary>
        /// A joined room of that id, or a new one from the message. Called under sync.
        /// </summary>
        private SFSRoom ReadRoom(JObject json)
        {
            int id = (int)json["id"];
            SFSRoom known = FindRoom(id) as SFSRoom;
            if (known != null)
            {
                return known;
            }
            bool isGame = json["isGame"] != null && (bool)json["isGame"];
            return new SFSRoom(id, (string)json["name"], isGame);
        }

        private Room FindRoom(int id)
        {
            foreach (SFSRoom room in joinedRooms)
            {
                if (room.Id == id)
                {
                    return room;
                }
            }
            return null;
        }

        private void Write(Connection target, JObject message)
        {
            string line = Wire.ToLine(message);
            Log(LogLevel.DEBUG, "-> " + line.TrimEnd('\n'));
            byte[] bytes = Encoding.UTF8.GetBytes(line);
            try
            {
                lock (target)
                {
                    target.Stream.Write(bytes, 0, bytes.Length);
                    target.Stream.Flush();
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                Lost(target, "unknown");
            }
        }

        private void Raise(string type, params object[] keysAndValues)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
            {
                args[(string)keysAndValues[i]] = keysAndValues[i + 1];
            }
            SFSEvent evt = new SFSEvent(type, args);
            if (ThreadSafeMode)
            {
                lock (queue)
                {
                    queue.Enqueue(evt);
                }
            }
            else
            {
                try
                {
                    Dispatch(evt);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("[Sfs2X] listener of " + type + " failed: " + e);
                }
            }
        }

        private void Dispatch(BaseEvent evt)
        {
            EventListenerDelegate[] targets;
            lock (listeners)
            {
                List<EventListenerDelegate> list;
                if (!listeners.TryGetValue(evt.Type, out list))
                {
                    return;
                }
                targets = list.ToArray();
            }
            foreach (EventListenerDelegate listener in targets)
            {
                listener(evt);
            }
        }

        private void Log(LogLevel level, string text)
        {
            if (Debug)
            {
                Console.Error.WriteLine("[Sfs2X " + level + "] " + text);
            }
        }

        /// <summary>
        /// One TCP connection; a new one replaces it on each Connect.
        /// </summary>
        private sealed class Connection
        {
            private readonly TcpClient client;

            public Connection(TcpClient client)
            {
                this.client = client;
                Stream = client.GetStream();
            }

            public NetworkStream Stream { get; private set; }

            public void Close()
            {
                try
                {
                    client.Client.Shutdown(SocketShutdown.Both);
                }
                catch (Exception)
                {
                }
                client.Dispose();
            }
        }
    }
}
