// Stand-in for the game's servers: the rooms (what each game draws and pays), read from data/rooms.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// One kind of bet of a room: which seat an outcome makes win, and what it pays.
    /// Seat is a template on the drawn outcome: "{}" is the whole outcome, "{1}" its character 1,
    /// other characters are kept ("A{1}" for "47" is "A7"). Map, when given, names the seat of
    /// what the template gives ("{2}" with {"0": "SPADE"} makes "0601" a SPADE win).
    /// </summary>
    public class SectionDef
    {
        public int Section;
        public string Name;
        public string Seat;
        public Dictionary<string, string> Map;
        public int Multiplier;
        /// <summary>When given, what a group stake pays by the count of seats it covers.</summary>
        public Dictionary<int, int> GroupMultipliers;
        public string WonKey;

        public string WinningSeat(string outcome)
        {
            StringBuilder seat = new StringBuilder();
            int i = 0;
            while (i < Seat.Length)
            {
                if (Seat[i] == '{')
                {
                    int end = Seat.IndexOf('}', i);
                    string index = Seat.Substring(i + 1, end - i - 1);
                    if (index.Length == 0)
                    {
                        seat.Append(outcome);
                    }
                    else
                    {
                        int at = int.Parse(index);
                        if (at >= outcome.Length)
                        {
                            return null;
                        }
                        seat.Append(outcome[at]);
                    }
                    i = end + 1;
                }
                else
                {
                    seat.Append(Seat[i]);
                    i++;
                }
            }
            if (Map != null)
            {
                string mapped;
                return Map.TryGetValue(seat.ToString(), out mapped) ? mapped : null;
            }
            return seat.ToString();
        }
    }

    public class RoomDef
    {
        public string Code;
        public string Name;
        public int RoundSeconds;
        public int StopBettingSeconds;
        public int ResultSeconds;
        public string Rules;
        public int SingleLimit;
        public int DoubleLimit;
        public int TripleLimit;
        public List<string> Outcomes = new List<string>();
        public List<SectionDef> Sections = new List<SectionDef>();
        /// <summary>The power-spin multipliers a round may draw (1: none); empty, always 1.</summary>
        public List<int> PowerSpins = new List<int>();
        /// <summary>Every seat that some outcome makes win: the seats a bet may name.</summary>
        public HashSet<string> Seats = new HashSet<string>();

        /// <summary>
        /// The client checks a seat's stake against the limit of its name's length
        /// (1 single, 2 double, 3 triple); so does the server.
        /// </summary>
        public int LimitFor(string seat)
        {
            switch (seat.Length)
            {
                case 1: return SingleLimit;
                case 2: return DoubleLimit;
                default: return TripleLimit;
            }
        }

        public static List<RoomDef> Load(JObject json)
        {
            List<RoomDef> rooms = new List<RoomDef>();
            foreach (JProperty p in json.Properties())
            {
                JObject r = (JObject)p.Value;
                RoomDef room = new RoomDef();
                room.Code = p.Name;
                room.Name = (string)r["name"] ?? p.Name;
                room.RoundSeconds = (int?)r["round_seconds"] ?? 60;
                room.StopBettingSeconds = (int?)r["stop_betting_seconds"] ?? 6;
                room.ResultSeconds = (int?)r["result_seconds"] ?? 2;
                room.Rules = (string)r["rules"] ?? string.Empty;
                room.PowerSpins.AddRange((r["power_spins"] ?? new JArray()).Select(v => (int)v));
                JObject limits = r["limits"] as JObject ?? new JObject();
                room.SingleLimit = (int?)limits["single"] ?? 5000;
                room.DoubleLimit = (int?)limits["double"] ?? 5000;
                room.TripleLimit = (int?)limits["triple"] ?? 5000;

                JObject draw = (JObject)r["draw"];
                if (draw["outcomes"] != null)
                {
                    room.Outcomes.AddRange(draw["outcomes"].Select(o => (string)o));
                }
                else
                {
                    int from = (int)draw["from"];
                    int to = (int)draw["to"];
                    int digits = (int?)draw["digits"] ?? 1;
                    for (int n = from; n <= to; n++)
                    {
                        room.Outcomes.Add(n.ToString("D" + digits));
                    }
                }
                if (room.Outcomes.Count == 0)
                {
                    throw new FormatException("room " + room.Code + " draws nothing");
                }

                foreach (JObject s in (JArray)r["sections"])
                {
                    SectionDef section = new SectionDef();
                    section.Section = (int)s["section"];
                    section.Name = (string)s["name"];
                    section.Seat = (string)s["seat"] ?? "{}";
                    if (s["map"] is JObject map)
                    {
                        section.Map = map.Properties().ToDictionary(m => m.Name, m => (string)m.Value);
                    }
                    section.Multiplier = (int)s["multiplier"];
                    if (s["group_multipliers"] is JObject groups)
                    {
                        section.GroupMultipliers = groups.Properties().ToDictionary(g => int.Parse(g.Name), g => (int)g.Value);
                    }
                    section.WonKey = (string)s["won_key"];
                    room.Sections.Add(section);
                    foreach (string outcome in room.Outcomes)
                    {
                        string seat = section.WinningSeat(outcome);
                        if (seat != null)
                        {
                            room.Seats.Add(seat);
                        }
                    }
                }
                rooms.Add(room);
            }
            return rooms;
        }
    }

    public enum RoundPhase
    {
        Betting,
        Result
    }

    /// <summary>A drawn round, as the history and the REST records show it.</summary>
    public class Draw
    {
        public long RoundId;
        public string LuckyNo;
        public int Bonus;
        public DateTime Time;
    }

    /// <summary>The running state of one room: its round, its history, its random draw.</summary>
    public class RoomState
    {
        public RoomDef Def;
        public int Id;
        public Random Random;
        public long RoundId;
        public RoundPhase Phase;
        public DateTime RoundEnd;
        public DateTime ResetAt;
        public int LastSec = -1;
        public bool StopSent;
        public int RoundSeconds;
        public int StopBettingSeconds;
        /// <summary>Newest first.</summary>
        public List<Draw> History = new List<Draw>();

        public int SecondsLeft(DateTime now)
        {
            if (Phase != RoundPhase.Betting)
            {
                return 0;
            }
            double left = (RoundEnd - now).TotalSeconds;
            return left <= 0 ? 0 : (int)Math.Ceiling(left);
        }

        public bool TakesBets(DateTime now)
        {
            return Phase == RoundPhase.Betting && now < RoundEnd;
        }

        public string DrawOutcome()
        {
            return Def.Outcomes[Random.Next(Def.Outcomes.Count)];
        }
    }

    /// <summary>One stake of a ticket: a seat, or a group of seats sharing the stake.</summary>
    public class BetEntry
    {
        public string Group;
        public List<string> Seats = new List<string>();
        public int Stake;
        public int Win;
    }

    /// <summary>One accepted bet request: what the REST records report.</summary>
    public class Ticket
    {
        public int Id;
        public string User;
        public string Room;
        public long RoundId;
        public DateTime Time;
        public bool Printer;
        public List<BetEntry> Bets = new List<BetEntry>();
        public int Played;
        public int Win;
        public bool Settled;
        public bool Claimed;
        public string LuckyNo = string.Empty;
        public int StartChips;
        public int EndChips;
        public Dictionary<string, int> WonByKey = new Dictionary<string, int>();

        /// <summary>
        /// Pays each stake for every section whose winning seat it covers: a seat stake times the
        /// multiplier; a group stake shares it among its seats (stake * multiplier / seats), or is
        /// paid the section's multiplier for its count of seats when the room gives one; a power
        /// spin multiplies that again.
        /// </summary>
        public void Settle(RoomDef room, string outcome, int power = 1)
        {
            LuckyNo = outcome;
            Win = 0;
            WonByKey.Clear();
            foreach (BetEntry bet in Bets)
            {
                bet.Win = 0;
                foreach (SectionDef section in room.Sections)
                {
                    string seat = section.WinningSeat(outcome);
                    if (seat != null && bet.Seats.Contains(seat))
                    {
                        int multiplier;
                        int win = (bet.Seats.Count > 1 && section.GroupMultipliers != null && section.GroupMultipliers.TryGetValue(bet.Seats.Count, out multiplier)
                            ? bet.Stake * multiplier
                            : bet.Stake * section.Multiplier / bet.Seats.Count) * power;
                        bet.Win += win;
                        int sum;
                        WonByKey.TryGetValue(section.WonKey, out sum);
                        WonByKey[section.WonKey] = sum + win;
                    }
                }
                Win += bet.Win;
            }
            Settled = true;
        }
    }
}
