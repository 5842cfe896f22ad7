/*
 * Talks to a GameServer Server directly over the SmartFox protocol, with no client UI, to check
 * login codes, bet checks, payouts, room access and password change. Each test starts its own
 * Server on loopback with free ports and seed 3, then opens Client objects. A Client connects to
 * zone NPL when built and keeps incoming events in a locked list. Its methods send a request and
 * then Take the matching event, polling until it appears or timing out. A test therefore reads
 * replies in the order it needs them, not in the order they arrived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GameServer;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using Xunit;

namespace Games.Tests
{
    /// <summary>The server stand-in's rules, through the client replacement on a server of the test's own.</summary>
    public class ServerTests
    {
        /// <summary>A connected client whose events are kept (dispatched on the network thread) until taken.</summary>
        internal sealed class Client : IDisposable
        {
            readonly SmartFox sfs = new SmartFox();
            /// <summary>
            /// Events received and not yet taken, shared between the network thread (Keep) and the
            /// test thread (Take); every access locks this list.
            /// </summary>
            readonly List<BaseEvent> events = new List<BaseEvent>();

            public Client(Server server)
            {
                // With thread-safe mode on, SmartFox would hold events until ProcessEvents is
                // called, which this class never does. With it off, Keep gets each event as it
                // arrives.
                sfs.ThreadSafeMode = false;
                // Only these five event types are kept; any other event is dropped.
                foreach (string type in new[] { SFSEvent.CONNECTION, SFSEvent.LOGIN, SFSEvent.LOGIN_ERROR, SFSEvent.ROOM_JOIN, SFSEvent.EXTENSION_RESPONSE })
                {
                    sfs.AddEventListener(type, Keep);
                }
                sfs.Connect(new ConfigData { Host = server.Host, Port = server.SfsPort, Zone = "NPL" });
                // The constructor blocks until the connection event arrives and fails the test
                // unless it reports success, so a built Client is connected.
                Assert.True((bool)Take(x => x.Type == SFSEvent.CONNECTION).Params["success"]);
            }

            void Keep(BaseEvent e)
            {
                lock (events)
                {
                    events.Add(e);
                }
            }

            /// <summary>The first event not taken yet that matches; the wait fails the test after the seconds.</summary>
            public BaseEvent Take(Func<BaseEvent, bool> match, double seconds = 10)
            {
                // Polls every 10 ms and removes the first match in arrival order, so a later Take
                // of the same kind sees the next such event. Events that match nothing stay in the
                // list.
                DateTime end = DateTime.Now.AddSeconds(seconds);
                while (DateTime.Now < end)
                {
                    lock (events)
                    {
                        BaseEvent e = events.FirstOrDefault(match);
                        if (e != null)
                        {
                            events.Remove(e);
                            return e;
                        }
                    }
                    Thread.Sleep(10);
                }
                throw new TimeoutException("an awaited event did not come");
            }

            /// <summary>The LOGIN_ERROR's code, or 0 once logged in.</summary>
            public int Login(string user, string pass, string version = "1.0")
            {
                SFSObject data = new SFSObject();
                data.PutText("game_version", version);
                data.PutText("device_type", "D");
                // The version and device type travel in the login params, and the server checks
                // the version, as the 204 code for 0.9 shows.
                sfs.Send(new LoginRequest(user, pass, "NPL", data));
                BaseEvent e = Take(x => x.Type == SFSEvent.LOGIN || x.Type == SFSEvent.LOGIN_ERROR);
                // The error code arrives boxed as a short and is widened to int, leaving 0 for
                // success.
                return e.Type == SFSEvent.LOGIN ? 0 : (short)e.Params["errorCode"];
            }

            /// <summary>Sends the command and returns the params of the server's answer cmd.</summary>
            public ISFSObject Ext(string cmd, ISFSObject data, string answer)
            {
                // A null data is replaced by an empty object, and the request goes to the zone's
                // extension, with no room and over TCP.
                sfs.Send(new ExtensionRequest(cmd, data ?? new SFSObject(), null, false));
                // With answer null nothing is awaited and null is returned.
                return answer == null ? null : Next(answer);
            }

            /// <summary>The params of the next extension response of that cmd.</summary>
            public ISFSObject Next(string cmd)
            {
                return (ISFSObject)Take(x => x.Type == SFSEvent.EXTENSION_RESPONSE && (string)x.Params["cmd"] == cmd).Params["params"];
            }

            /// <summary>join_room then spawnMe: the init params.</summary>
            public ISFSObject Enter(string room)
            {
                SFSObject data = new SFSObject();
                data.PutText("room_name", room);
                Ext("join_room", data, null);
                // join_room is not awaited as an extension reply. The ROOM_JOIN event for that
                // room is awaited instead, and only then is spawnMe sent; its reply is init.
                Take(x => x.Type == SFSEvent.ROOM_JOIN && ((Sfs2X.Entities.Room)x.Params["room"]).Name == room);
                return Ext("spawnMe", null, "init");
            }

            public void Dispose()
            {
                sfs.Disconnect();
            }
        }

        static Server Start(double roundSeconds = 30)
        {
            // Port 0 lets the server pick free ports, which Client reads back from SfsPort. Seed 3
            // fixes the draws, and roundSeconds shortens rounds for the payout test.
            Server server = new Server(new ServerOptions { Host = "127.0.0.1", SfsPort = 0, RestPort = 0, Seed = 3, RoundSeconds = roundSeconds });
            server.Start();
            return server;
        }

        /// <summary>
        /// Builds bet params as a bets array of objects, each with a seat text and an int bet.
        /// </summary>
        static SFSObject Bets(params (string seat, int bet)[] bets)
        {
            SFSArray list = new SFSArray();
            foreach ((string seat, int bet) b in bets)
            {
                SFSObject o = new SFSObject();
                o.PutText("seat", b.seat);
                o.PutInt("bet", b.bet);
                list.AddSFSObject(o);
            }
            SFSObject data = new SFSObject();
            data.PutSFSArray("bets", list);
            return data;
        }

        [Fact]
        public void EachLoginFaultHasItsCode()
        {
            using (Server server = Start())
            using (Client first = new Client(server))
            using (Client other = new Client(server))
            {
                Assert.Equal(0, first.Login("player1", "pass1"));
                // player1 stays logged in on one client while the other tries: an empty password
                // gives 200, a wrong password 201, an unknown user 202, a user already logged in
                // 203, and an old version 204. The same client can retry after each refusal.
                Assert.Equal(200, other.Login("player2", ""));
                Assert.Equal(201, other.Login("player2", "pass1"));
                Assert.Equal(202, other.Login("nobody", "pass1"));
                Assert.Equal(203, other.Login("player1", "pass1"));
                Assert.Equal(204, other.Login("player2", "pass2", "0.9"));
                Assert.Equal(0, other.Login("player2", "pass2"));
            }
        }

        [Fact]
        public void ARefusedBetAnswersBetNotSavedAndLeavesTheBalance()
        {
            using (Server server = Start())
            using (Client c = new Client(server))
            {
                Assert.Equal(0, c.Login("player2", "pass2"));
                c.Enter("AB1");
                // over the balance (500), a seat the room has not, a stake that is not positive
                foreach (SFSObject bets in new[] { Bets(("A1", 300), ("B2", 201)), Bets(("Z9", 10)), Bets(("A1", 0)) })
                {
                    // Each refused bet answers bet_not_saved with the unchanged 500. The first is
                    // refused as a whole, because 300 + 201 exceeds 500 even though A1's 300 alone
                    // would fit.
                    Assert.Equal(500, c.Ext("bet", bets, "bet_not_saved").GetInt("balance"));
                }
                Assert.Equal(500, server.BalanceOf("player2"));
                // A valid bet of 100 is taken from the balance at once, before the round is drawn.
                Assert.Equal(400, c.Ext("bet", Bets(("A1", 100)), "bet").GetInt("balance"));
                Assert.Equal(400, server.BalanceOf("player2"));
            }
        }

        [Fact]
        public void AnAcceptedBetIsPaidByTheRoomsMultipliersAtLucky()
        {
            using (Server server = Start(3))
            using (Client c = new Client(server))
            {
                Assert.Equal(0, c.Login("player1", "pass1"));
                c.Enter("DC1");
                // The reset of the round this bet will join gives its id, so the lucky result
                // below can be matched to it.
                long round = c.Next("reset").GetLong("game_id");
                // every single (9x) and every double (90x): exactly one of each wins
                List<(string, int)> stakes = new List<(string, int)>();
                stakes.AddRange(Enumerable.Range(0, 10).Select(n => (n.ToString(), 10)));
                // Ten singles at 10 and a hundred doubles at 1 cost 100 + 100 = 200. Whatever the
                // draw, one single wins 10 x 9 = 90 and one double wins 1 x 90 = 90, 180 in all.
                stakes.AddRange(Enumerable.Range(0, 100).Select(n => (n.ToString("D2"), 1)));
                Assert.Equal(10000 - 200, c.Ext("bet", Bets(stakes.ToArray()), "bet").GetInt("balance"));
                ISFSObject lucky;
                // lucky messages from earlier rounds may still be queued, so they are skipped
                // until gid equals the round captured above.
                do
                {
                    lucky = c.Next("lucky");
                }
                while (lucky.GetLong("gid") != round);
                Assert.Equal(2, lucky.GetUtfString("tc").Length);
                Assert.Equal(90, lucky.GetInt("single_bet_won"));
                Assert.Equal(90, lucky.GetInt("double_bet_won"));
                Assert.Equal(180, lucky.GetInt("win"));
                Assert.Equal(10000 - 200 + 180, lucky.GetInt("balance"));
                Assert.Equal(10000 - 200 + 180, server.BalanceOf("player1"));
            }
        }

        [Fact]
        public void JoiningARoomTheUserLacksIsRefused()
        {
            using (Server server = Start())
            using (Client c = new Client(server))
            {
                Assert.Equal(0, c.Login("player2", "pass2"));
                SFSObject data = new SFSObject();
                data.PutText("room_name", "HR1");
                // HR1 is not among player2's rooms, so join_room answers with error_code 1 instead
                // of a ROOM_JOIN.
                Assert.Equal(1, c.Ext("join_room", data, "join_room").GetLong("error_code"));
                // still in no room: a bet has no round to go to
                Assert.Equal(500, c.Ext("bet", Bets(("A1", 10)), "bet_not_saved").GetInt("balance"));
                // After the refusal, joining an allowed room still works, and init reports the
                // untouched balance.
                Assert.Equal(500, c.Enter("AB1").GetInt("balance"));
            }
        }

        [Fact]
        public void AChangedPasswordIsTheOneThatLogsIn()
        {
            using (Server server = Start())
            {
                using (Client c = new Client(server))
                {
                    Assert.Equal(0, c.Login("player2", "pass2"));
                    SFSObject wrong = new SFSObject();
                    wrong.PutText("cur_password", "nope");
                    wrong.PutText("new_password", "secret");
                    // A wrong current password answers password_change_invalid, and the right one
                    // answers password_change_success.
                    c.Ext("password_change", wrong, "password_change_invalid");
                    SFSObject right = new SFSObject();
                    right.PutText("cur_password", "pass2");
                    right.PutText("new_password", "secret");
                    c.Ext("password_change", right, "password_change_success");
                }
                using (Client c = new Client(server))
                {
                    // the first session ends once the server sees the socket close
                    int code = 203;
                    // Retries while the server still answers 203, already logged in, for up to 5
                    // s. The first other code must be 201, because the old password no longer
                    // matches.
                    SpinWait.SpinUntil(() => (code = c.Login("player2", "pass2")) != 203, 5000);
                    Assert.Equal(201, code);
                    Assert.Equal(0, c.Login("player2", "secret"));
                }
            }
        }
    }
}
