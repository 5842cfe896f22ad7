/*
 * Plays Double Chance through a TestSession whose server runs 8-second rounds. The screen is
 * checked against the known draws and against the server's received commands and balances. Small
 * helpers turn seat names into scene paths and read the timer, the status message, a seat's chips
 * and the history. NextDraw counts the filled history rows to pick the coming draw from Draws.
 * Every test first waits for a round that still takes bets, because the clicks must land inside
 * the first 2 seconds of a round.
 */
using System;
using System.Linq;
using GameServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// Double Chance (room DC1) played from the lobby: short rounds of 8 seconds, of which the
    /// first 2 take bets, and the server's seed 7, so the draws are known.
    /// </summary>
    public class DC1Tests
    {
        /// <summary>
        /// Every game path starts under this root; the trailing slash lets child names be appended
        /// directly.
        /// </summary>
        const string G = "Canvas/GameDC/";

        /// <summary>Room DC1's draws with the seed 7, in order.</summary>
        static readonly string[] Draws = { "47", "04", "45", "90", "17", "17", "83", "96" };

        /// <summary>
        /// Seconds left in the round, read as a number from the status bar; it shows 0 once the
        /// draw is highlighted.
        /// </summary>
        static int Timer(TestSession s)
        {
            return s.Number(G + "StatusBar/TimerTxt");
        }

        static string InPlay(TestSession s)
        {
            return s.Text(G + "StatusBar/InPlayTxt");
        }

        static string Msg(TestSession s)
        {
            return s.Text(G + "StatusBar/MsgTxt");
        }

        /// <summary>Waits for a round that still has a second or more for bets.</summary>
        static void UntilBettingOpens(TestSession s)
        {
            // The message shows that bets are open, and a timer of 7 or more shows part of the
            // betting window is left. The 30-second limit spans several rounds.
            Assert.True(s.Until(() => Timer(s) >= 7 && Msg(s) == "Place your chips", 30), "no round opened for bets");
        }

        static string Seat(string seat)
        {
            // One-character seats "0".."9" sit in the single-bet container; two-character seats
            // "00".."99" sit in the double-bet container.
            return G + "Table/" + (seat.Length == 1 ? "SingleBetContainer/" : "DoubleBetContainer/") + seat;
        }

        /// <summary>A seat with chips shows them on top and its number below.</summary>
        static string Chips(TestSession s, string seat)
        {
            // For seat "45" with 20 on it, BottomTxt reads "45" and TopTxt "20", so "20" is
            // returned. When BottomTxt shows anything else, the result is an empty string, meaning
            // no chips.
            return s.Text(Seat(seat) + "/BottomTxt") == seat ? s.Text(Seat(seat) + "/TopTxt") : string.Empty;
        }

        static string[] DoubleSeatsWithChips(TestSession s)
        {
            // Scans all hundred double seats "00".."99"; single seats are not included.
            return Enumerable.Range(0, 100).Select(n => n.ToString("D2")).Where(n => Chips(s, n) != string.Empty).ToArray();
        }

        /// <summary>The draw to come: the one after those the history shows.</summary>
        static string NextDraw(TestSession s)
        {
            // With two filled history rows the count is 2, so the coming draw is Draws[2], "45".
            return Draws[Enumerable.Range(0, 10).Count(i => s.Text(G + "History/Row" + i + "/Number") != string.Empty)];
        }

        [Fact]
        public void EnteringShowsBalanceRoomCountdownHistoryTabsAndInfoAndClosesToTheLobby()
        {
            // The start time is taken before the session and login, so their time counts toward
            // the 9 seconds waited below.
            DateTime start = DateTime.Now;
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                Assert.True(s.Login("player1", "pass1"));
                // the room's first draw comes 8 s after the server starts
                s.Do("wait " + Math.Max(0, 9 - (DateTime.Now - start).TotalSeconds).ToString(System.Globalization.CultureInfo.InvariantCulture));
                s.Do("click Canvas/Lobby/Panel/Games/DC1");
                // Row0 holding Draws[0] while Row1 stays empty shows the room was entered after
                // exactly one draw.
                Assert.True(s.Until(() => s.Shown("Canvas/GameDC") && s.Text(G + "History/Row0/Number") == Draws[0], 10));
                Assert.Equal(string.Empty, s.Text(G + "History/Row1/Number"));
                // The balance must agree in three places: the server's record, the header and the
                // game's status bar.
                Assert.Equal(s.Server.BalanceOf("player1"), s.HeaderBalance());
                Assert.Equal(s.HeaderBalance(), s.Number(G + "StatusBar/BalanceTxt"));
                Assert.NotEqual(string.Empty, s.Text(G + "StatusBar/RoomIdTxt"));
                // in the game the lobby tab is off and the game tab names the game
                Assert.False(s.Find("Canvas/Header/Tabs/LobbyTab").GetComponent<Button>().interactable);
                Assert.Equal("DOUBLE CHANCE TIMER", s.Text("Canvas/Header/Tabs/TripleChanceTab/Text"));

                UntilBettingOpens(s);
                // The timer is read before the info panel opens, so the check after 1.2 seconds
                // shows the countdown kept running while the panel was up.
                int left = Timer(s);
                s.Do("click " + G + "Buttons/InfoButton");
                Assert.True(s.Shown(G + "InfoPanel/GameHistoryCont"));
                s.Do("click " + G + "InfoPanel/CloseButton");
                Assert.False(s.Shown(G + "InfoPanel"));
                s.Do("wait 1.2");
                // After 1.2 seconds the timer must have dropped by at least one and still be above
                // 0, as the round had 7 or more seconds left.
                Assert.InRange(Timer(s), 1, left - 1);

                s.Do("click " + G + "Buttons/CloseButton");
                // The game object must be gone from the scene, not just hidden, and the server
                // must have received close_game.
                Assert.True(s.Until(() => s.Shown("Canvas/Lobby") && s.Find("Canvas/GameDC") == null, 10), "the game did not close to the lobby");
                Assert.Contains(s.Server.Received, r => r.Cmd == "close_game");
                Assert.True(s.Find("Canvas/Header/Tabs/LobbyTab").GetComponent<Button>().interactable);
                Assert.False(s.Shown("Canvas/Header/Tabs/TripleChanceTab"));
            }
        }

        [Fact]
        public void BetsOnSingleAndDoubleAreSentWonAndShownAndTheNextRoundRepeatsThem()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("DC1", "Canvas/GameDC");
                UntilBettingOpens(s);
                // The draw is known before any bet. If it is "45", the single seat is "5", its
                // last digit.
                string draw = NextDraw(s);
                string single = draw.Substring(1);
                string room = s.Text(G + "StatusBar/RoomIdTxt");
                int before = s.HeaderBalance();

                s.Do("click " + G + "Chips/Chip10");
                Assert.True(s.Shown(G + "Chips/ChipHighLight"));
                // One click on the single seat and two on the double seat put 10 on "5" and 20 on
                // "45", 30 in play.
                foreach (string seat in new[] { single, draw, draw })
                {
                    s.Do("click " + Seat(seat));
                }
                Assert.Equal("10", Chips(s, single));
                Assert.Equal("20", Chips(s, draw));
                Assert.Equal("30", InPlay(s));
                // The stake leaves the shown balance at once, before anything is sent to the
                // server.
                Assert.Equal(before - 30, s.HeaderBalance());

                // sent at stop_betting and accepted
                Assert.True(s.Until(() => Msg(s) == "Your bet have been accepted", 10), "the bet was not accepted");
                // Single also checks the round sent exactly one bet command, with both seats in
                // it.
                Received sent = s.Server.Received.Single(r => r.Cmd == "bet");
                JArray bets = (JArray)JObject.Parse(sent.Params)["bets"];
                // Both lists are compared sorted, because the order of the bets in the message is
                // not fixed.
                Assert.Equal(new[] { draw + "=20", single + "=10" }, bets.Select(b => (string)b["seat"] + "=" + (int)b["bet"]).OrderBy(x => x));
                Assert.Equal(before - 30, s.Server.BalanceOf("player1"));

                // the wheel turns, then stops on the draw: its digits, its seats, the win
                Animator centre = s.Find(G + "WheelPanel/Wheel/CenterWheel").GetComponent<Animator>();
                // The centre wheel's animator must reach 2xAnim while turning, then WinAnim once
                // the draw is highlighted.
                Assert.True(s.Until(() => centre.stateName == "2xAnim", 10), "the wheel did not turn");
                Assert.True(s.Until(() => s.Text(G + "WheelPanel/Highlight/Inner/Text") == single, 10), "the draw was not highlighted");
                // The highlight shows the draw's last digit on its inner ring and the first digit
                // on the middle ring; for "45", "5" and "4".
                Assert.Equal(draw.Substring(0, 1), s.Text(G + "WheelPanel/Highlight/Mid/Text"));
                Assert.Equal("WinAnim", centre.stateName);
                // Both seats show the won sprite because the single seat matches the draw's last
                // digit and the double seat matches the whole draw.
                Assert.Equal(0, Timer(s));
                Assert.Equal("won", s.Find(Seat(single)).GetComponent<Image>().sprite.name);
                Assert.Equal("won", s.Find(Seat(draw)).GetComponent<Image>().sprite.name);
                Assert.Equal("YOU WIN", Msg(s));
                // single 10 x 9, double 20 x 90
                Assert.True(s.Shown(G + "WinDialog"));
                Assert.Equal("1890", s.Text(G + "WinDialog/WinTxt"));
                Assert.Equal("90", s.Text(G + "WinDialog/SingleWinTxt"));
                Assert.Equal("1800", s.Text(G + "WinDialog/DoubleWinTxt"));
                // 30 staked and 1890 won gives before - 30 + 1890 in the header, the status bar
                // and the server alike.
                Assert.Equal(before - 30 + 1890, s.HeaderBalance());
                Assert.Equal(before - 30 + 1890, s.Number(G + "StatusBar/BalanceTxt"));
                Assert.Equal(before - 30 + 1890, s.Server.BalanceOf("player1"));
                Assert.Equal(draw, s.Text(G + "History/Row0/Number"));

                // the next round
                UntilBettingOpens(s);
                // Each round has its own room id, so a changed id shows a new round began.
                Assert.NotEqual(room, s.Text(G + "StatusBar/RoomIdTxt"));
                Assert.False(s.Shown(G + "WinDialog"));
                Assert.Equal(string.Empty, Chips(s, draw));
                // The seat's sprite returns from won to green when the next round opens.
                Assert.Equal("green", s.Find(Seat(single)).GetComponent<Image>().sprite.name);
                Assert.Equal("0", InPlay(s));

                // Repeat puts the last round's bets back
                s.Do("click " + G + "Buttons/RepeatButton");
                // Repeat restores each seat's last amount and takes the 30 from the balance again:
                // before - 30 + 1890 - 30.
                Assert.Equal("10", Chips(s, single));
                Assert.Equal("20", Chips(s, draw));
                Assert.Equal("30", InPlay(s));
                Assert.Equal(before - 30 + 1890 - 30, s.HeaderBalance());

                // the highlight's reset, as each spin starts, hides the highlight and not the wheel
                s.Find(G + "WheelPanel/Highlight").GetComponent<Highlight>().Reset();
                Assert.True(s.Shown(G + "WheelPanel/Wheel/CenterWheel"));
            }
        }

        [Fact]
        public void GroupRandomUndoDoubleAndClearWorkOnTheTableAndBetsPastTheLimitOrBalanceShowTheirMessages()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("DC1", "Canvas/GameDC");
                UntilBettingOpens(s);
                int before = s.HeaderBalance();
                s.Do("click " + G + "Chips/Chip10");

                // Random5 puts the selected 10 chip on five random double seats, and its button
                // shows the random5On sprite.
                s.Do("click " + G + "RandomButtons/Random5");
                string[] random = DoubleSeatsWithChips(s);
                Assert.Equal(5, random.Length);
                Assert.All(random, seat => Assert.Equal("10", Chips(s, seat)));
                Assert.Equal("random5On", s.Find(G + "RandomButtons/Random5").GetComponent<Image>().sprite.name);
                Assert.Equal("50", InPlay(s));

                // a row is 30..39, a column 04, 14 .. 94; the right click on a row takes its last chips back
                s.Do("click " + G + "Table/Rows/3");
                s.Do("click " + G + "Table/Columns/4");
                // Seat 34 is in both row 3 and column 4, so it holds 20, or 30 if Random5 had
                // already chosen it.
                Assert.Equal((random.Contains("34") ? 30 : 20).ToString(), Chips(s, "34"));
                Assert.All(new[] { "30", "39", "04", "94" }, seat => Assert.NotEqual(string.Empty, Chips(s, seat)));
                // 50 from the random bets, plus 100 for row 3's ten seats, plus 100 for column 4's
                // ten seats, makes 250.
                Assert.Equal("250", InPlay(s));
                // A right click on the row takes back only the row's last 10 on each of its seats.
                // That returns 100, leaving 150 in play, and seat 34 loses 10.
                s.Do("rclick " + G + "Table/Rows/3");
                Assert.Equal((random.Contains("34") ? 20 : 10).ToString(), Chips(s, "34"));
                Assert.Equal("150", InPlay(s));

                // the right click on a seat takes back its last chip only
                s.Do("click " + Seat("1"));
                s.Do("click " + Seat("1"));
                s.Do("rclick " + Seat("1"));
                Assert.Equal("10", Chips(s, "1"));
                Assert.Equal("160", InPlay(s));

                // Double doubles every seat on the table: seat "1" goes from 10 to 20 and the
                // total from 160 to 320.
                s.Do("click " + G + "Buttons/DoubleButton");
                Assert.Equal("20", Chips(s, "1"));
                Assert.Equal("320", InPlay(s));
                Assert.Equal(before - 320, s.HeaderBalance());

                // Clear removes every chip, single and double, and returns the whole 320 to the
                // balance.
                s.Do("click " + G + "Buttons/ClearButton");
                Assert.Equal(string.Empty, Chips(s, "1"));
                Assert.Empty(DoubleSeatsWithChips(s));
                Assert.Equal("0", InPlay(s));
                Assert.Equal(before, s.HeaderBalance());

                // a seat takes 5000 at most
                s.Do("click " + G + "Chips/Chip100");
                // Fifty clicks of 100 reach the 5000 limit; the 51st is refused and shows the
                // limit message.
                for (int i = 0; i < 51; i++)
                {
                    s.Do("click " + Seat("1"));
                }
                Assert.Equal("5000", Chips(s, "1"));
                Assert.Equal("Maximum bet limit reached", Msg(s));

                // five rows of ten seats spend the other 5000; then neither a seat nor a row finds points
                for (int row = 0; row < 5; row++)
                {
                    // Each row puts 100 on ten seats, so five rows spend 5000. Together with seat
                    // "1"'s 5000, that leaves 0, so the balance before betting was 10000.
                    s.Do("click " + G + "Table/Rows/" + row);
                }
                Assert.Equal(0, s.HeaderBalance());
                // A single seat with no points left gets nothing and shows the status-bar message.
                s.Do("click " + Seat("2"));
                Assert.Equal(string.Empty, Chips(s, "2"));
                Assert.Equal("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT", Msg(s));
                // A whole row with no points gets nothing either, but it opens the
                // InsuffBalanceBox with its own text.
                s.Do("click " + G + "Table/Rows/5");
                Assert.Equal(string.Empty, Chips(s, "50"));
                Assert.True(s.Shown(G + "InsuffBalanceBox"));
                Assert.Equal("INSUFFICIENT BALANCE", s.Text(G + "InsuffBalanceBox/Text"));
            }
        }
    }
}
