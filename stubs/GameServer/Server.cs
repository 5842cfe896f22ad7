// Stand-in for the game's servers: the zone "NPL" with its game extension (users, rooms, rounds, bets, records), for the console program and for tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class ServerOptions
    {
        public string Host { get; set; } = "127.0.0.1";
        public int SfsPort { get; set; } = 9937;
        /// <summary>0 picks a free port (see Server.RestPort once started).</summary>
        public int RestPort { get; set; } = 9097;
        /// <summary>Default: data/ beside the assembly.</summary>
        public string DataDir { get; set; }
        public int? Seed { get; set; }
        /// <summary>Overrides every room's round length.</summary>
        public double? RoundSeconds { get; set; }
    }

    /// <summary>An extension request as the server got it; Params is plain JSON (no type tags).</summary>
    public class Received
    {
        public string User { get; set; }
        public string Cmd { get; set; }
        public string Params { get; set; }
        public DateTime Time { get; set; }

        public override string ToString()
        {
            return Time.ToString("HH:mm:ss.fff") + " " + User + " " + Cmd + " " + Params;
        }
    }

    public class UserRecord
    {
        public string Name;
        public string Password;
        public int Balance;
        public string Rooms;

        public bool HasRoom(string code)
        {
            return Rooms.Split(',').Select(r => r.Trim()).Contains(code);
        }
    }

    /// <summary>A logged-in user; Room is the game room joined (null in the lobby).</summary>
    public class Session
    {
        public int Id;
        public UserRecord User;
        public Connection Conn;
        public RoomState Room;
        public bool Spawned;
    }

    public class Server : IDisposable
    {
        const int LobbyId = 1;
        const string Zone = "NPL";

        readonly ServerOptions options;
        readonly string dataDir;
        readonly JObject settings;
        /// <summary>
        /// Users come from users.json once, at construction, and are held only in memory here.
        /// Balance changes from bets and wins, and password changes, are never written back to the
        /// file.
        /// </summary>
        readonly Dictionary<string, UserRecord> users = new Dictionary<string, UserRecord>();
        readonly List<RoomState> rooms = new List<RoomState>();
        readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        readonly List<Ticket> tickets = new List<Ticket>();
        readonly List<Received> received = new List<Received>();
        readonly object sync = new object();
        int nextSessionId;
        int nextTicketId = 5000;
        long nextRoundId = 100000;
        SfsSide sfs;
        RestSide rest;
        Thread roundThread;
        volatile bool running;

        public Server(ServerOptions o)
        {
            options = o ?? new ServerOptions();
            dataDir = options.DataDir ?? Path.Combine(AppContext.BaseDirectory, "data");
            settings = ReadJson("settings.json") as JObject;
            foreach (JObject u in (JArray)ReadJson("users.json"))
            {
                UserRecord user = new UserRecord
                {
                    Name = (string)u["name"],
                    Password = (string)u["password"],
                    Balance = (int)u["balance"],
                    Rooms = (string)u["rooms"] ?? string.Empty
                };
                users[user.Name] = user;
            }
            int id = LobbyId;
            foreach (RoomDef def in RoomDef.Load((JObject)ReadJson("rooms.json")))
            {
                id++;
                RoomState room = new RoomState { Def = def, Id = id };
                room.Random = options.Seed.HasValue ? new Random(options.Seed.Value + id) : new Random();
                rooms.Add(room);
            }
        }

        JToken ReadJson(string name)
        {
            string path = Path.Combine(dataDir, name);
            using (JsonTextReader reader = new JsonTextReader(new StreamReader(path)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                return JToken.ReadFrom(reader);
            }
        }

        public string DataDir { get { return dataDir; } }
        public string Host { get { return options.Host; } }
        public int SfsPort { get { return sfs == null ? options.SfsPort : sfs.Port; } }
        public int RestPort { get { return rest == null ? options.RestPort : rest.Port; } }

        public IReadOnlyList<Received> Received
        {
            get
            {
                lock (sync)
                {
                    // Hands out a copy taken under the lock, so a test can read the requests while
                    // the round thread and the connections keep adding to the live list.
                    return received.ToArray();
                }
            }
        }

        /// <summary>A user's balance as the server holds it.</summary>
        public int BalanceOf(string user)
        {
            lock (sync)
            {
                return users[user].Balance;
            }
        }

        public void Start()
        {
            IPAddress address = Resolve(options.Host);
            sfs = new SfsSide(this);
            sfs.Start(address, options.SfsPort);
            int restPort = options.RestPort;
            if (restPort == 0)
            {
                TcpListener probe = new TcpListener(address, 0);
                probe.Start();
                restPort = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            rest = new RestSide(this);
            try
            {
                rest.Start(options.Host, restPort);
            }
            catch (Exception)
            {
                sfs.Stop();
                throw;
            }
            DateTime now = DateTime.Now;
            lock (sync)
            {
                foreach (RoomState room in rooms)
                {
                    NewRound(room, now);
                }
            }
            running = true;
            roundThread = new Thread(RoundLoop) { IsBackground = true, Name = "rounds" };
            roundThread.Start();
        }

        /// <summary>The host's address; the wildcard address is refused.</summary>
        static IPAddress Resolve(string host)
        {
            IPAddress address;
            if (!IPAddress.TryParse(host, out address))
            {
                if (host == "*" || host == "+")
                {
                    address = IPAddress.Any;
                }
                else
                {
                    address = Dns.GetHostAddresses(host).OrderBy(a => a.AddressFamily == AddressFamily.InterNetwork ? 0 : 1).First();
                }
            }
            if (address.Equals(IPAddress.Any) || address.Equals(IPAddress.IPv6Any))
            {
                throw new ArgumentException("the server listens on one host only, not on " + host);
            }
            return address;
        }

        public void Stop()
        {
            running = false;
            if (roundThread != null)
            {
                roundThread.Join();
                roundThread = null;
            }
            if (sfs != null)
            {
                sfs.Stop();
            }
            if (rest != null)
            {
                rest.Stop();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        #region Rounds

        void RoundLoop()
        {
            while (running)
            {
                DateTime now = DateTime.Now;
                lock (sync)
                {
                    foreach (RoomState room in rooms)
                    {
                        Tick(room, now);
                    }
                }
                // The stub drives every room by polling every 50 ms under the one lock. Its timer,
                // stop_betting, lucky and reset events can therefore come up to about 50 ms after
                // their moment.
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Betting: "timer" {sec} when the whole seconds left change, "stop_betting" once when they
        /// reach the room's stop_betting_seconds, the draw and "lucky" at 0. Then, after
        /// result_seconds, "reset" opens the next round.
        /// </summary>
        void Tick(RoomState room, DateTime now)
        {
            if (room.Phase == RoundPhase.Betting)
            {
                int sec = room.SecondsLeft(now);
                if (sec != room.LastSec)
                {
                    room.LastSec = sec;
                    if (sec > 0)
                    {
                        Broadcast(room, "timer", new JObject { ["sec"] = Typed.I(sec) });
                    }
                }
                if (!room.StopSent && sec <= room.StopBettingSeconds)
                {
                    room.StopSent = true;
                    Broadcast(room, "stop_betting", new JObject());
                }
                if (now >= room.RoundEnd)
                {
                    FinishRound(room, now);
                }
            }
            else if (now >= room.ResetAt)
            {
                NewRound(room, now);
                Broadcast(room, "reset", ResetParams(room, now));
            }
        }

        void NewRound(RoomState room, DateTime now)
        {
            double seconds = options.RoundSeconds ?? room.Def.RoundSeconds;
            room.RoundId = ++nextRoundId;
            room.Phase = RoundPhase.Betting;
            room.RoundSeconds = (int)Math.Ceiling(seconds);
            room.StopBettingSeconds = Math.Min(room.Def.StopBettingSeconds, room.RoundSeconds);
            room.RoundEnd = now.AddSeconds(seconds);
            room.StopSent = false;
            room.LastSec = -1;
        }

        void FinishRound(RoomState room, DateTime now)
        {
            string outcome = room.DrawOutcome();
            int power = room.Def.PowerSpins.Count > 0 ? room.Def.PowerSpins[room.Random.Next(room.Def.PowerSpins.Count)] : 1;
            room.History.Insert(0, new Draw { RoundId = room.RoundId, LuckyNo = outcome, Bonus = power, Time = now });
            int keep = (int?)settings["history_size"] ?? 10;
            if (room.History.Count > keep)
            {
                room.History.RemoveRange(keep, room.History.Count - keep);
            }
            List<Ticket> round = RoundTickets(room).ToList();
            foreach (Ticket ticket in round)
            {
                ticket.Settle(room.Def, outcome, power);
                // A printed ticket's win is claimed at the counter; other wins are paid now.
                if (!ticket.Printer)
                {
                    users[ticket.User].Balance += ticket.Win;
                    ticket.Claimed = true;
                }
            }
            foreach (Ticket ticket in round)
            {
                // The balance the user ends the round with.
                ticket.EndChips = users[ticket.User].Balance;
            }
            room.Phase = RoundPhase.Result;
            room.ResetAt = now.AddSeconds(room.Def.ResultSeconds);

            foreach (Session s in Members(room))
            {
                SendExt(s, "lucky", LuckyParams(room, s, outcome));
            }
        }

        IEnumerable<Ticket> RoundTickets(RoomState room)
        {
            return tickets.Where(t => t.Room == room.Def.Code && t.RoundId == room.RoundId);
        }

        int StakeThisRound(Session s, RoomState room)
        {
            return RoundTickets(room).Where(t => t.User == s.User.Name).Sum(t => t.Played);
        }

        IEnumerable<Session> Members(RoomState room)
        {
            return sessions.Values.Where(s => s.Room == room && s.Spawned).ToList();
        }

        void Broadcast(RoomState room, string cmd, JObject data)
        {
            foreach (Session s in Members(room))
            {
                SendExt(s, cmd, data);
            }
        }

        JArray HistoryArray(RoomState room)
        {
            return Typed.A(room.History.Select(d => (JToken)Typed.O(new JObject
            {
                ["lucky_no"] = Typed.S(d.LuckyNo),
                ["bonus"] = Typed.I(d.Bonus),
                ["time"] = Typed.S(d.Time.ToString("hh:mm:ss tt", CultureInfo.InvariantCulture))
            })));
        }

        void PutRoomRules(JObject data, RoomState room)
        {
            data["rules"] = Typed.S(room.Def.Rules);
            data["single_bet_limit"] = Typed.I(room.Def.SingleLimit);
            data["double_bet_limit"] = Typed.I(room.Def.DoubleLimit);
            data["triple_bet_limit"] = Typed.I(room.Def.TripleLimit);
        }

        JObject InitParams(Session s, RoomState room, DateTime now)
        {
            // This stub always sends power_spin_mode false and power_spin_value 1 in init,
            // whatever PowerSpins the room defines.
            JObject data = new JObject
            {
                ["id"] = Typed.I(s.Id),
                ["balance"] = Typed.I(s.User.Balance),
                ["inPlay"] = Typed.I(StakeThisRound(s, room)),
                ["sec"] = Typed.I(room.SecondsLeft(now)),
                ["spin_no"] = Typed.I((int)room.RoundId),
                ["result"] = HistoryArray(room),
                ["power_spin_mode"] = Typed.B(false),
                ["power_spin_value"] = Typed.I(1),
                ["started"] = Typed.B(room.Phase == RoundPhase.Betting)
            };
            PutRoomRules(data, room);
            List<JToken> prizes = new List<JToken>();
            foreach (SectionDef section in room.Def.Sections.GroupBy(x => x.Section).Select(g => g.First()))
            {
                prizes.Add(Typed.O(new JObject
                {
                    ["prize"] = Typed.I(section.Multiplier),
                    ["section"] = Typed.I(section.Section)
                }));
            }
            data["prize_chips"] = Typed.A(prizes);
            return data;
        }

        JObject ResetParams(RoomState room, DateTime now)
        {
            JObject data = new JObject
            {
                ["spin_no"] = Typed.I((int)room.RoundId),
                ["sec"] = Typed.I(room.SecondsLeft(now)),
                ["game_id"] = Typed.L(room.RoundId)
            };
            PutRoomRules(data, room);
            return data;
        }

        /// <summary>
        /// The draw for everyone; for a user who bet this round also win, the won amount of each
        /// section's key (single_bet_won, double_bet_won, triple_bet_won always), the stake and the
        /// new balance. The client reads the balance only when "win" is there.
        /// </summary>
        JObject LuckyParams(RoomState room, Session s, string outcome)
        {
            JObject data = new JObject
            {
                ["psv"] = Typed.I(room.History[0].Bonus),
                ["tc"] = Typed.S(outcome),
                ["gid"] = Typed.I((int)room.RoundId),
                ["lucky_nos"] = HistoryArray(room)
            };
            List<Ticket> mine = RoundTickets(room).Where(t => t.User == s.User.Name).ToList();
            if (mine.Count > 0)
            {
                data["win"] = Typed.I(mine.Sum(t => t.Win));
                List<string> keys = new List<string> { "single_bet_won", "double_bet_won", "triple_bet_won" };
                keys.AddRange(room.Def.Sections.Select(x => x.WonKey).Where(k => !keys.Contains(k)).Distinct());
                foreach (string key in keys)
                {
                    int won = 0;
                    foreach (Ticket t in mine)
                    {
                        int v;
                        if (t.WonByKey.TryGetValue(key, out v))
                        {
                            won += v;
                        }
                    }
                    data[key] = Typed.I(won);
                }
                data["balance"] = Typed.I(s.User.Balance);
                data["bet"] = Typed.I(mine.Sum(t => t.Played));
            }
            return data;
        }

        #endregion

        #region SmartFox side

        static JObject RoomJson(RoomState room)
        {
            if (room == null)
            {
                return new JObject { ["id"] = LobbyId, ["name"] = "Lobby", ["isGame"] = false };
            }
            return new JObject { ["id"] = room.Id, ["name"] = room.Def.Code, ["isGame"] = true };
        }

        static JObject UserJson(Session s)
        {
            return new JObject
            {
                ["id"] = s.Id,
                ["name"] = s.User.Name,
                ["vars"] = new JObject
                {
                    ["name"] = Typed.S(s.User.Name),
                    ["balance"] = Typed.S(s.User.Balance.ToString(CultureInfo.InvariantCulture)),
                    ["rooms"] = Typed.S(s.User.Rooms)
                }
            };
        }

        static void SendExt(Session s, string cmd, JObject data)
        {
            s.Conn.Send(new JObject
            {
                ["ev"] = "ext",
                ["cmd"] = cmd,
                ["params"] = data,
                ["room"] = s.Room == null ? LobbyId : s.Room.Id
            });
        }

        static void LoginError(Connection conn, int code, string message)
        {
            conn.Send(new JObject { ["ev"] = "loginError", ["code"] = code, ["message"] = message });
        }

        string VersionFor(string deviceType)
        {
            JObject versions = (JObject)settings["version"];
            return (string)versions[deviceType ?? "D"] ?? (string)versions["D"];
        }

        internal void Login(Connection conn, string zone, string name, string pass, JObject data)
        {
            lock (sync)
            {
                UserRecord user;
                if (zone != Zone)
                {
                    LoginError(conn, 2, "Zone " + zone + " does not exist");
                    return;
                }
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(pass))
                {
                    LoginError(conn, 200, "Empty user name or password");
                    return;
                }
                if (!users.TryGetValue(name, out user))
                {
                    LoginError(conn, 202, "Unknown user " + name);
                    return;
                }
                if (user.Password != pass)
                {
                    LoginError(conn, 201, "Wrong password");
                    return;
                }
                if (sessions.ContainsKey(name) || conn.Session != null)
                {
                    LoginError(conn, 203, "Already logged in");
                    return;
                }
                string version = VersionFor(Typed.Str(data, "device_type"));
                string clientVersion = Typed.Str(data, "game_version");
                if (clientVersion != version)
                {
                    LoginError(conn, 204, "Version " + clientVersion + " differs from the server's " + version);
                    return;
                }
                Session s = new Session { Id = ++nextSessionId, User = user, Conn = conn };
                sessions[name] = s;
                conn.Session = s;
                conn.Send(new JObject { ["ev"] = "login", ["user"] = UserJson(s), ["zone"] = Zone, ["data"] = new JObject() });
                conn.Send(new JObject { ["ev"] = "userVars", ["user"] = UserJson(s), ["changed"] = new JArray("name", "balance", "rooms") });
                conn.Send(new JObject { ["ev"] = "roomJoin", ["room"] = RoomJson(null) });
            }
        }

        internal void Logout(Connection conn)
        {
            lock (sync)
            {
                EndSession(conn);
                conn.Send(new JObject { ["ev"] = "logout" });
            }
        }

        internal void Disconnected(Connection conn)
        {
            lock (sync)
            {
                EndSession(conn);
            }
        }

        void EndSession(Connection conn)
        {
            Session s = conn.Session;
            if (s != null)
            {
                sessions.Remove(s.User.Name);
                conn.Session = null;
            }
        }

        internal void LeaveRoom(Connection conn)
        {
            lock (sync)
            {
                if (conn.Session != null && conn.Session.Room != null)
                {
                    ExitToLobby(conn.Session);
                }
            }
        }

        void ExitToLobby(Session s)
        {
            RoomState room = s.Room;
            s.Room = null;
            s.Spawned = false;
            s.Conn.Send(new JObject { ["ev"] = "userExitRoom", ["user"] = UserJson(s), ["room"] = RoomJson(room) });
            s.Conn.Send(new JObject { ["ev"] = "roomJoin", ["room"] = RoomJson(null) });
        }

        internal void Extension(Connection conn, string cmd, JObject data)
        {
            lock (sync)
            {
                DateTime now = DateTime.Now;
                Session s = conn.Session;
                received.Add(new Received
                {
                    User = s == null ? null : s.User.Name,
                    Cmd = cmd,
                    Params = Typed.Plain(data).ToString(Formatting.None),
                    Time = now
                });
                if (s == null)
                {
                    return;
                }
                switch (cmd)
                {
                    case "join_room":
                        JoinRoom(s, Typed.Str(data, "room_name"));
                        break;
                    case "spawnMe":
                        if (s.Room != null)
                        {
                            s.Spawned = true;
                            SendExt(s, "init", InitParams(s, s.Room, now));
                        }
                        break;
                    case "bet":
                        Bet(s, data, false, now);
                        break;
                    case "PRINTER_BET":
                        Bet(s, data, true, now);
                        break;
                    case "current_time":
                        SendExt(s, "current_time", new JObject { ["sec"] = Typed.I(s.Room == null ? 0 : s.Room.SecondsLeft(now)) });
                        break;
                    case "close_game":
                        if (s.Room != null)
                        {
                            ExitToLobby(s);
                        }
                        break;
                    case "password_change":
                        ChangePassword(s, Typed.Str(data, "cur_password"), Typed.Str(data, "new_password"));
                        break;
                    default:
                        // dummy (the keep-alive) and the table commands the client keeps to
                        // itself (clear, clrsb, double ...) get no answer.
                        break;
                }
            }
        }

        void JoinRoom(Session s, string code)
        {
            RoomState room = rooms.FirstOrDefault(r => r.Def.Code == code);
            if (room == null || !s.User.HasRoom(code))
            {
                long refused = (long?)settings["join_refused_code"] ?? 1;
                SendExt(s, "join_room", new JObject { ["error_code"] = Typed.L(refused) });
                return;
            }
            if (s.Room != null)
            {
                // As SmartFox does, the room joined last is left first.
                s.Conn.Send(new JObject { ["ev"] = "userExitRoom", ["user"] = UserJson(s), ["room"] = RoomJson(s.Room) });
            }
            s.Room = room;
            s.Spawned = false;
            s.Conn.Send(new JObject { ["ev"] = "roomJoin", ["room"] = RoomJson(room) });
        }

        void ChangePassword(Session s, string current, string next)
        {
            if (current != null && current == s.User.Password && next != null && next.Trim().Length > 0)
            {
                s.User.Password = next;
                SendExt(s, "password_change_success", new JObject());
            }
            else
            {
                SendExt(s, "password_change_invalid", new JObject());
            }
        }

        /// <summary>
        /// bets: [{seat, bet}] or, as TFC1 sends them, [{group_id, seats:[{seat}], bet}]. The whole
        /// request is refused (bet_not_saved) when the round no longer takes bets, a seat is not
        /// one of the room's, a stake is not positive, a seat goes over its limit or the balance
        /// does not cover the total.
        /// </summary>
        void Bet(Session s, JObject data, bool printer, DateTime now)
        {
            RoomState room = s.Room;
            List<BetEntry> entries = new List<BetEntry>();
            bool valid = room != null && room.TakesBets(now);
            foreach (JToken element in Typed.Arr(data, "bets") ?? new JArray())
            {
                if (!valid)
                {
                    break;
                }
                JObject bet = Typed.ElementObject(element);
                BetEntry entry = new BetEntry();
                JArray seats = Typed.Arr(bet, "seats");
                if (seats != null)
                {
                    foreach (JToken seat in seats)
                    {
                        entry.Seats.Add(Typed.Str(Typed.ElementObject(seat), "seat"));
                    }
                }
                else
                {
                    entry.Seats.Add(Typed.Str(bet, "seat"));
                }
                if (entry.Seats.Count > 1)
                {
                    entry.Group = Typed.Str(bet, "group_id") ?? "GROUP";
                }
                entry.Stake = Typed.Int(bet, "bet") ?? 0;
                valid = entry.Stake > 0 && entry.Seats.Count > 0 && entry.Seats.All(x => x != null && room.Def.Seats.Contains(x));
                entries.Add(entry);
            }
            if (valid)
            {
                Dictionary<string, int> perSeat = new Dictionary<string, int>();
                foreach (BetEntry entry in entries.Concat(RoundTickets(room).Where(t => t.User == s.User.Name).SelectMany(t => t.Bets)))
                {
                    if (entry.Group == null)
                    {
                        int sum;
                        perSeat.TryGetValue(entry.Seats[0], out sum);
                        perSeat[entry.Seats[0]] = sum + entry.Stake;
                    }
                }
                valid = perSeat.All(p => p.Value <= room.Def.LimitFor(p.Key));
            }
            int total = entries.Sum(e => e.Stake);
            if (!valid || total > s.User.Balance)
            {
                SendExt(s, "bet_not_saved", new JObject { ["balance"] = Typed.I(s.User.Balance) });
                return;
            }
            if (total > 0)
            {
                Ticket ticket = new Ticket
                {
                    Id = ++nextTicketId,
                    User = s.User.Name,
                    Room = room.Def.Code,
                    RoundId = room.RoundId,
                    Time = now,
                    Printer = printer,
                    Bets = entries,
                    Played = total,
                    StartChips = s.User.Balance
                };
                s.User.Balance -= total;
                tickets.Add(ticket);
            }
            SendExt(s, "bet", new JObject
            {
                ["balance"] = Typed.I(s.User.Balance),
                ["inplay"] = Typed.I(StakeThisRound(s, room))
            });
        }

        #endregion

        #region REST answers

        internal JObject Version()
        {
            JObject versions = (JObject)settings["version"];
            return new JObject { ["P"] = versions["P"], ["D"] = versions["D"], ["M"] = versions["M"] };
        }

        internal string UpdateFileName { get { return (string)settings["update_name"] ?? "NPL-Live.exe"; } }

        internal byte[] UpdateFile()
        {
            return File.ReadAllBytes(Path.Combine(dataDir, (string)settings["update_file"] ?? "update.bin"));
        }

        List<Ticket> TicketsOf(string user, string game, DateTime fromDay, DateTime toDay)
        {
            return tickets.Where(t => t.User == user && (game == null || t.Room == game)
                && t.Time.Date >= fromDay.Date && t.Time.Date <= toDay.Date).ToList();
        }

        double Commission(int played)
        {
            double percent = (double?)settings["commission_percent"] ?? 0.0;
            return Math.Round(played * percent / 100.0, 2);
        }

        /// <summary>Totals over the user's tickets of those days (inclusive).</summary>
        internal JObject PlayerGames(string user, DateTime fromDay, DateTime toDay)
        {
            lock (sync)
            {
                List<Ticket> list = TicketsOf(user, null, fromDay, toDay);
                double played = list.Sum(t => t.Played);
                double win = list.Where(t => t.Settled).Sum(t => t.Win);
                double claimed = list.Where(t => t.Claimed).Sum(t => t.Win);
                double unclaimed = list.Where(t => t.Settled && !t.Claimed).Sum(t => t.Win);
                double commission = Commission(list.Sum(t => t.Played));
                return new JObject
                {
                    ["playedChips"] = played,
                    ["winChips"] = win,
                    ["claimedChips"] = claimed,
                    ["unClaimedChips"] = unclaimed,
                    ["galrilixPoints"] = commission,
                    ["ntp"] = Math.Round(played - win - commission, 2)
                };
            }
        }

        /// <summary>
        /// The user's drawn tickets of that game and those days. winChips, startChips and endChips
        /// are whole numbers, or decimals when moneyAsDouble (as the wheelgame paths read them).
        /// </summary>
        internal JObject PrinterResults(string user, string game, DateTime fromDay, DateTime toDay, bool moneyAsDouble)
        {
            lock (sync)
            {
                JArray data = new JArray();
                foreach (Ticket t in TicketsOf(user, game, fromDay, toDay).Where(x => x.Settled))
                {
                    JArray bets = new JArray();
                    JArray groupBets = new JArray();
                    foreach (BetEntry b in t.Bets)
                    {
                        if (b.Group == null)
                        {
                            bets.Add(new JObject { ["seatNo"] = b.Seats[0], ["chips"] = b.Stake, ["prize"] = (double)b.Win });
                        }
                        else
                        {
                            groupBets.Add(new JObject { ["group"] = b.Group, ["seatNo"] = string.Join(",", b.Seats), ["chips"] = b.Stake, ["prize"] = (double)b.Win });
                        }
                    }
                    RoomState room = rooms.First(r => r.Def.Code == t.Room);
                    // In these records bonusSpinVal is always 1, and cancelled and bonusSpin are
                    // always false. They do not follow the power spin the round drew.
                    data.Add(new JObject
                    {
                        ["ticketId"] = t.Id,
                        ["playedChips"] = t.Played,
                        ["winChips"] = Money(t.Win, moneyAsDouble),
                        ["claimed"] = t.Claimed,
                        ["gameId"] = (int)t.RoundId,
                        ["stokezPoints"] = Commission(t.Played),
                        ["luckyNo"] = t.LuckyNo,
                        ["bonusSpinVal"] = 1,
                        ["ticketTime"] = t.Time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                        ["cancelled"] = false,
                        ["bonusSpin"] = false,
                        ["gameName"] = room.Def.Name,
                        ["deviceType"] = t.Printer ? "P" : "D",
                        ["startChips"] = Money(t.StartChips, moneyAsDouble),
                        ["endChips"] = Money(t.EndChips, moneyAsDouble),
                        ["bets"] = bets,
                        ["groupBets"] = groupBets
                    });
                }
                return new JObject { ["data"] = data };
            }
        }

        static JToken Money(int value, bool asDouble)
        {
            return asDouble ? new JValue((double)value) : new JValue(value);
        }

        #endregion
    }
}
