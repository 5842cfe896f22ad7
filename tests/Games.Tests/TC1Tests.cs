/*
 * Plays the Triple Chance room TC1 through the client UI, on a table of single, double and triple
 * seats. Seat maps a seat's digits to its UI path by their count, and Chips reads a seat's stake,
 * empty when it has none. Draws lists seed 7's three-digit results, and the current one is picked
 * by counting filled history rows. That lets a test bet on exactly the single, double and triple
 * that will win. Each test waits for a fresh betting window, then clicks and compares the status
 * bar, the server's balance and the commands it received.
 */
using System.Linq;
using GameServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// Triple Chance (room TC1) played from the lobby: rounds of 8 seconds, of which the first 3
    /// take bets, 6 seconds of result, and the server's seed 7, so the draws are known.
    /// </summary>
    public class TC1Tests
    {
        /// <summary>
        /// Root of the Triple Chance canvas; every UI path here is built by appending to it.
        /// </summary>
        const string G = "Canvas/Game90/";

        /// <summary>Room TC1's draws with the seed 7, in order.</summary>
        static readonly string[] Draws = { "428", "458", "058", "479", "269", "423", "938", "957" };

        static string Msg(TestSession s)
        {
            return s.Text(G + "StatusBar/MsgTxt");
        }

        static string InPlay(TestSession s)
        {
            return s.Text(G + "StatusBar/InPlayTxt");
        }

        static int Balance(TestSession s)
        {
            int game = s.Number(G + "StatusBar/BalanceTxt");
            // Fails unless the header shows the same number, so every call checks both labels.
            Assert.Equal(game, s.Number("Canvas/Header/Bar/Balance/BalChipTxt"));
            return game;
        }

        static void UntilBettingOpens(TestSession s)
        {
            // A timer of 7 or more together with the place-your-chips message means a round has
            // just opened; polls for up to 30 s.
            Assert.True(s.Until(() => s.Number(G + "StatusBar/TimerTxt") >= 7 && Msg(s) == "Place your chips", 30), "no round opened for bets");
        }

        static string Seat(string seat)
        {
            // One digit is a single on the table and two a double. Three digits are a triple in
            // the right panel, under the panel of its first digit: "428" maps to
            // Panel4/InnerFrame/428.
            switch (seat.Length)
            {
                case 1: return G + "Table/SingleBetContainer/" + seat;
                case 2: return G + "Table/DoubleBetContainer/" + seat;
                default: return G + "RightPanel/TripleBetContainer/Panel" + seat[0] + "/InnerFrame/" + seat;
            }
        }

        /// <summary>A seat with chips shows them on top and its number below.</summary>
        static string Chips(TestSession s, string seat)
        {
            // An empty Bottom is read as no chips, whatever Top shows then.
            return s.Text(Seat(seat) + "/Bottom") == string.Empty ? string.Empty : s.Text(Seat(seat) + "/Top");
        }

        static string[] SeatsWithChips(TestSession s, int from, string format)
        {
            // Checks a hundred seats from the given start, formatted with the given format. From 0
            // with D2 gives 00 to 99, and from 900 with D3 gives 900 to 999, the triples of tab 9.
            return Enumerable.Range(from, 100).Select(n => n.ToString(format)).Where(n => Chips(s, n) != string.Empty).ToArray();
        }

        static string Sprite(TestSession s, string path)
        {
            return s.Find(path).GetComponent<Image>().sprite.name;
        }

        [Fact]
        public void EnteringShowsBalanceRoomCountdownAndHistoryAndInfoAndCloseWork()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                Assert.True(s.Login("player1", "pass1"));
                // the room's first draw comes 8 s after the server starts
                s.WaitForServerTime(9);
                s.Do("click Canvas/Lobby/Panel/Games/TC1");
                // Entered after one round, the history holds only Draws[0], 428.
                Assert.True(s.Until(() => s.Shown("Canvas/Game90") && s.Text(G + "History/Row0/Number") == Draws[0], 10));
                Assert.Equal(string.Empty, s.Text(G + "History/Row1/Number"));
                Assert.Equal(s.Server.BalanceOf("player1"), Balance(s));
                Assert.NotEqual(string.Empty, s.Text(G + "StatusBar/RoomIdTxt"));

                UntilBettingOpens(s);
                int left = s.Number(G + "StatusBar/TimerTxt");
                s.Do("click " + G + "Buttons/InfoButton");
                Assert.True(s.Shown(G + "InfoPanel/RulesCont"));
                s.Do("click " + G + "InfoPanel/CloseButton");
                Assert.False(s.Shown(G + "InfoPanel"));
                s.Do("wait 1.2");
                Assert.InRange(s.Number(G + "StatusBar/TimerTxt"), 1, left - 1);

                // Exit destroys the Game90 canvas, so Find must return null, not merely a hidden
                // object.
                s.Do("click " + G + "Buttons/ExitButton");
                Assert.True(s.Until(() => s.Shown("Canvas/Lobby") && s.Find("Canvas/Game90") == null, 10), "the game did not close to the lobby");
                Assert.Contains(s.Server.Received, r => r.Cmd == "close_game");
            }
        }

        [Fact]
        public void BetsOnSingleDoubleAndTripleAreSentWonShownAndRepeatedInTheNextRound()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("TC1", "Canvas/Game90");
                UntilBettingOpens(s);
                // Index of the coming draw: with one row filled it is Draws[1], 458.
                string draw = Draws[Enumerable.Range(0, 10).Count(i => s.Text(G + "History/Row" + i + "/Number") != string.Empty)];
                // For 458 the seats are 8, 58 and 458, the draw's last one, two and three digits,
                // so all three win.
                string[] seats = { draw.Substring(2), draw.Substring(1), draw };
                string room = s.Text(G + "StatusBar/RoomIdTxt");
                int before = Balance(s);

                s.Do("click " + G + "Chips/Chip10");
                // Opens the tab of the draw's first digit, for 458 Tab4, so the triple seat is
                // shown and can be clicked.
                s.Do("click " + G + "RightPanel/TabHeader/Tabs/Tab" + draw[0]);
                foreach (string seat in seats)
                {
                    s.Do("click " + Seat(seat));
                }
                Assert.All(seats, seat => Assert.Equal("10", Chips(s, seat)));
                Assert.Equal("30", InPlay(s));
                Assert.Equal(before - 30, Balance(s));

                // sent at stop_betting and accepted
                Assert.True(s.Until(() => Msg(s) == "Your bet have been accepted", 10), "the bet was not accepted");
                Received sent = s.Server.Received.Single(r => r.Cmd == "bet");
                // The seats must arrive in click order, single then double then triple, each at
                // 10.
                Assert.Equal(seats.Select(x => x + "=10"), ((JArray)JObject.Parse(sent.Params)["bets"]).Select(b => (string)b["seat"] + "=" + (int)b["bet"]));
                Assert.Equal(before - 30, s.Server.BalanceOf("player1"));

                // the wheel turns, then the highlight shows the digits and the won seats
                Assert.True(s.Until(() => s.Find(G + "Wheel/CenterWheel").GetComponent<Animator>().stateName == "2xAnim", 10), "the wheel did not turn");
                Assert.True(s.Until(() => s.Shown(G + "WinDialog"), 10), "no win dialog");
                Assert.Equal("centreWheelAnim", s.Find(G + "Wheel/CenterWheel").GetComponent<Animator>().stateName);
                // The outer, middle and inner highlight texts, joined, give the three digits of
                // the draw.
                Assert.Equal(draw, string.Concat(new[] { "Outer", "Mid", "Inner" }.Select(d => s.Text(G + "Highlight/" + d + "/Text"))));
                Assert.All(seats, seat => Assert.Equal("won", Sprite(s, Seat(seat))));
                // single 10 x 9, double 10 x 90, triple 10 x 900
                Assert.Equal(new[] { "9990", "90", "900", "9000" }, new[] { "WinTxt", "SingleWinTxt", "DoubleWinTxt", "TripleWinTxt" }.Select(t => s.Text(G + "WinDialog/" + t)));
                Assert.Equal("YOU WIN", Msg(s));
                // 9990 is 90 + 900 + 9000. Every stake won and all were taken earlier, so the
                // balance ends at before - 30 + 9990.
                Assert.Equal(before - 30 + 9990, Balance(s));
                Assert.Equal(before - 30 + 9990, s.Server.BalanceOf("player1"));
                Assert.Equal(draw, s.Text(G + "History/Row0/Number"));

                // the next round, where Repeat puts the bets back
                UntilBettingOpens(s);
                // A new round carries a new room id, and its seats and in-play total start empty.
                Assert.NotEqual(room, s.Text(G + "StatusBar/RoomIdTxt"));
                Assert.False(s.Shown(G + "WinDialog"));
                Assert.All(seats, seat => Assert.Equal(string.Empty, Chips(s, seat)));
                Assert.Equal("0", InPlay(s));
                s.Do("click " + G + "Buttons/RepeatButton");
                Assert.All(seats, seat => Assert.Equal("10", Chips(s, seat)));
                Assert.Equal("30", InPlay(s));
            }
        }

        [Fact]
        public void ChipsTabsGroupAndRandomBetsUndoDoubleAndClearWorkOnTheTable()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("TC1", "Canvas/Game90");
                UntilBettingOpens(s);
                int before = Balance(s);
                s.Do("click " + G + "Chips/Chip5");
                // The selected chip grows to scale 1.2 while the others stay at 1. Chip5 then puts
                // 5 on single seat 3.
                Assert.Equal(1.2f, s.Find(G + "Chips/Chip5").transform.localScale.x);
                Assert.Equal(1f, s.Find(G + "Chips/Chip2").transform.localScale.x);
                s.Do("click " + Seat("3"));
                Assert.Equal("5", Chips(s, "3"));

                // each tab shows its hundred seats: 000 on the first, 111 on the second ...
                for (int tab = 0; tab < 10; tab++)
                {
                    s.Do("click " + G + "RightPanel/TabHeader/Tabs/Tab" + tab);
                    Assert.True(s.Shown(G + "RightPanel/TripleBetContainer/Panel" + tab));
                    // (tab + 1) % 10 checks that the next panel is hidden, wrapping to Panel0 for
                    // tab 9.
                    Assert.False(s.Shown(G + "RightPanel/TripleBetContainer/Panel" + (tab + 1) % 10));
                    // tab * 111 as D3 gives 000, 111 and so on up to 999, a seat in that tab's
                    // panel.
                    s.Do("click " + Seat((tab * 111).ToString("D3")));
                    Assert.Equal("5", Chips(s, (tab * 111).ToString("D3")));
                }
                // Every tab holding a stake shows the tabBet sprite. Eleven chips of 5, ten
                // triples plus single 3, make 55 in play.
                Assert.All(Enumerable.Range(0, 10), tab => Assert.Equal("tabBet", Sprite(s, G + "RightPanel/TabHeader/Tabs/Tab" + tab)));
                Assert.Equal("55", InPlay(s));

                // a row is 40..49, a column 02, 12 .. 92; on the ninth tab column 9 is 909 .. 999
                s.Do("click " + G + "Table/Rows/4");
                s.Do("click " + G + "Table/Columns/2");
                s.Do("click " + G + "RightPanel/TripleBetContainer/Panel9/Columns/9");
                // Row 4 adds 5 to 40..49, column 2 adds 5 to 02..92, and triple column 9 adds 5 to
                // 909..999. 42 lies in both groups and 999 already held 5, so both show 10. In
                // play grows by 3 x 50 to 205.
                Assert.Equal(new[] { "5", "10", "5", "5", "10" }, new[] { "40", "42", "92", "909", "999" }.Select(seat => Chips(s, seat)));
                Assert.Equal("205", InPlay(s));

                // the right click takes back the last chip of a seat, or of each seat of a group
                s.Do("rclick " + Seat("42"));
                Assert.Equal("5", Chips(s, "42"));
                // The column's right click takes one chip from each of its seats. 42, already down
                // to 5, empties, as does 92, while 40 keeps the row's chip. In play drops 5 for 42
                // and then 50 for the column, to 150.
                s.Do("rclick " + G + "Table/Columns/2");
                Assert.Equal(new[] { string.Empty, string.Empty, "5" }, new[] { "42", "92", "40" }.Select(seat => Chips(s, seat)));
                Assert.Equal("150", InPlay(s));

                // a random bet puts the chip on as many seats of its table, in place of its stakes
                s.Do("click " + G + "Table/RandomButtons/Random5");
                // Random5 replaces only the two-digit table's stakes, and Random10 only the shown
                // tab 9's triples. 125 is single 3 at 5, five doubles at 25, triples 000..888 kept
                // at 45, and ten random triples on tab 9 at 50.
                Assert.Equal(5, SeatsWithChips(s, 0, "D2").Length);
                Assert.Equal("random5On", Sprite(s, G + "Table/RandomButtons/Random5"));
                s.Do("click " + G + "RightPanel/RandomButtons/Random10");
                Assert.Equal(10, SeatsWithChips(s, 900, "D3").Length);
                Assert.Equal("125", InPlay(s));

                // Double doubles every stake: single 3 goes to 10, and in play goes from 125 to
                // 250, taken from the balance.
                s.Do("click " + G + "Buttons/DoubleButton");
                Assert.Equal("10", Chips(s, "3"));
                Assert.Equal("250", InPlay(s));
                Assert.Equal(before - 250, Balance(s));

                // the group's undo also finds its seats on a tab not shown: 111 on the second tab
                s.Find(G + "RightPanel/TripleBetContainer/Panel1/Rows/1").GetComponent<GroupBtnScript>().OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Right });
                Assert.Equal("5", Chips(s, "111"));

                s.Do("click " + G + "Buttons/ClearButton");
                Assert.Equal(string.Empty, Chips(s, "3"));
                Assert.Empty(SeatsWithChips(s, 0, "D2"));
                Assert.Equal("0", InPlay(s));
                Assert.Equal(before, Balance(s));
                // Clear also resets the tab sprites to tab, so no tab stays marked as holding a
                // bet.
                Assert.Equal("tab", Sprite(s, G + "RightPanel/TabHeader/Tabs/Tab0"));
            }
        }

        [Fact]
        public void BetsPastTheLimitOrTheBalanceShowTheirMessages()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("TC1", "Canvas/Game90");
                UntilBettingOpens(s);
                s.Do("click " + G + "Chips/Chip100");
                // a seat takes 5000 at most
                for (int i = 0; i < 51; i++)
                {
                    s.Do("click " + Seat("1"));
                }
                // Fifty-one chips of 100 on single 1 try 5100. The last one is refused at 5000,
                // and both the status message and the InsuffBalanceBox report it.
                Assert.Equal("5000", Chips(s, "1"));
                Assert.Equal("Maximum bet limit reached", Msg(s));
                Assert.Equal("LIMIT EXCEEDED", s.Text(G + "InsuffBalanceBox/Text"));

                // five rows of ten seats spend the other 5000; then neither a seat nor a row finds points
                for (int row = 0; row < 5; row++)
                {
                    // Each row click puts 100 on each of its ten seats, 1000 a row, so rows 0 to 4
                    // spend 5000.
                    s.Do("click " + G + "Table/Rows/" + row);
                }
                Assert.Equal(0, Balance(s));
                // At a balance of 0 a single seat is refused, with the top-up message.
                s.Do("click " + Seat("2"));
                Assert.Equal(string.Empty, Chips(s, "2"));
                Assert.Equal("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT", Msg(s));
                // A row at a balance of 0 is refused too, but shows the InsuffBalanceBox with
                // INSUFFICIENT BALANCE instead.
                s.Do("click " + G + "Table/Rows/5");
                Assert.Equal(string.Empty, Chips(s, "50"));
                Assert.True(s.Shown(G + "InsuffBalanceBox"));
                Assert.Equal("INSUFFICIENT BALANCE", s.Text(G + "InsuffBalanceBox/Text"));
            }
        }
    }
}
