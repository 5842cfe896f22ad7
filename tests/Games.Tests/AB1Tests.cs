/*
 * Drives the AB1 game through a TestSession by clicking scene objects by path and reading their
 * labels back, then checks the screen against the server's balances and the commands it received.
 * The helpers build every path under G and read the countdown, stake and message labels. Seat maps
 * a seat name to its bet container. Because the seed fixes the draws, NextDraw predicts the coming
 * result from how many history rows are filled, so a test can place only winning bets and check
 * the exact payout. Each test waits with UntilBettingOpens before betting and keeps its session in
 * a using block, which disposes it even when an assertion fails.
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
    /// Double Chance Andar Bahar (room AB1) played from the lobby: short rounds of 8 seconds, of
    /// which the first 2 take bets, and the server's seed 7, so the draws are known.
    /// </summary>
    public class AB1Tests
    {
        /// <summary>
        /// Path prefix of the AB1 game's objects; every helper and every click path starts with it.
        /// </summary>
        const string G = "Canvas/GameAB/";

        /// <summary>Room AB1's draws with the seed 7, in order.</summary>
        static readonly string[] Draws = { "69", "97", "44", "04", "68", "91", "31", "97" };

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
            // Both conditions must hold: a countdown of 7 or more in an 8-second round, and the
            // ButtonBlocker over the table hidden.
            Assert.True(s.Until(() => Timer(s) >= 7 && !s.Shown(G + "Table/ButtonBlocker"), 30), "no round opened for bets");
        }

        static string Seat(string seat)
        {
            // The seat's first letter picks its container. "A7" goes to AndarBetContainer/A7 and
            // "B9" to BaharBetContainer/B9. Any other name, such as the two-digit "97", goes to
            // DoubleBetContainer/97.
            string container = seat[0] == 'A' ? "AndarBetContainer/" : seat[0] == 'B' ? "BaharBetContainer/" : "DoubleBetContainer/";
            return G + "Table/" + container + seat;
        }

        static string Chips(TestSession s, string seat)
        {
            // An empty Chips label means the seat has no bet; otherwise it holds the seat's total,
            // such as "20" after two 10 chips.
            return s.Text(Seat(seat) + "/Chips");
        }

        static string[] DoubleSeatsWithChips(TestSession s)
        {
            // Tries every double seat from 00 to 99. D2 turns 4 into "04", and only seats whose
            // Chips label is not empty are kept.
            return Enumerable.Range(0, 100).Select(n => n.ToString("D2")).Where(n => Chips(s, n) != string.Empty).ToArray();
        }

        /// <summary>The draw to come: the one after those the history shows.</summary>
        static string NextDraw(TestSession s)
        {
            // Rows Row0 to Row9 are counted, not read, and the count indexes Draws: with only Row0
            // filled the count is 1, so the next draw is Draws[1], "97".
            return Draws[Enumerable.Range(0, 10).Count(i => s.Text(G + "History/Row" + i + "/Number") != string.Empty)];
        }

        static float Angle(TestSession s, string wheel)
        {
            // Only the z Euler angle is read, which wraps at 360, so the checks below compare it
            // with DeltaAngle.
            return s.Find(G + "WheelPanel/Wheel/" + wheel).transform.eulerAngles.z;
        }

        [Fact]
        public void EnteringShowsBalanceRoomCountdownHistoryAndInfoAndClosesToTheLobby()
        {
            // Taken before the session is created, so the wait below counts from that moment.
            DateTime start = DateTime.Now;
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                Assert.True(s.Login("player1", "pass1"));
                // the room's first draw comes 8 s after the server starts
                s.Do("wait " + Math.Max(0, 9 - (DateTime.Now - start).TotalSeconds).ToString(System.Globalization.CultureInfo.InvariantCulture));
                // The wait before this click makes up 9 s since start, for example 5.5 s after a
                // 3.5 s login, so the first draw is already in the room's history.
                // InvariantCulture writes that wait with a dot under any locale, and Math.Max
                // keeps it from going negative.
                s.Do("click Canvas/Lobby/Panel/Games/AB1");
                Assert.True(s.Until(() => s.Shown("Canvas/GameAB") && s.Text(G + "History/Row0/Number") == Draws[0], 10));
                // A history row shows the whole draw and each digit on its own; Row1 staying empty
                // proves that only one draw has come so far.
                Assert.Equal("6", s.Text(G + "History/Row0/Digit1"));
                Assert.Equal("9", s.Text(G + "History/Row0/Digit2"));
                Assert.Equal(string.Empty, s.Text(G + "History/Row1/Number"));
                Assert.Equal(s.Server.BalanceOf("player1"), s.HeaderBalance());
                Assert.NotEqual(string.Empty, s.Text(G + "StatusBar/RoomIdTxt"));

                UntilBettingOpens(s);
                // The countdown is read once bets are open so the later check can show that it
                // kept running while the info panel was open and shut: after 1.2 s it must be at
                // least one lower and still above zero.
                int left = Timer(s);
                s.Do("click " + G + "Buttons/InfoButton");
                Assert.True(s.Shown(G + "InfoPanel/GameHistoryCont"));
                s.Do("click " + G + "InfoPanel/CloseButton");
                Assert.False(s.Shown(G + "InfoPanel"));
                s.Do("wait 1.2");
                Assert.InRange(Timer(s), 1, left - 1);

                s.Do("click Canvas/Header/Bar/CloseGameButton");
                Assert.True(s.Until(() => s.Shown("Canvas/Lobby") && !s.Shown("Canvas/GameAB"), 10), "the game did not close to the lobby");
                // Closing must also reach the server, seen as a close_game command among those it
                // received.
                Assert.Contains(s.Server.Received, r => r.Cmd == "close_game");
            }
        }

        [Fact]
        public void BetsOnAndarBaharAndDoubleAreSentWonAndShownAndTheNextRoundOpens()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("AB1", "Canvas/GameAB");
                UntilBettingOpens(s);
                // The seats are built from the coming draw so that every bet wins: for "97", Andar
                // bets on A7 (the second digit), Bahar on B9 (the first digit), and the double
                // seat is 97 itself.
                string draw = NextDraw(s);
                string andar = "A" + draw[1];
                string bahar = "B" + draw[0];
                string room = s.Text(G + "StatusBar/RoomIdTxt");
                int before = s.HeaderBalance();

                s.Do("click " + G + "Chips/Chip10");
                // With the 10 chip selected, the double seat is clicked twice, so it holds 20. The
                // four clicks put 40 in play, taken from the header balance at once.
                foreach (string seat in new[] { andar, bahar, draw, draw })
                {
                    s.Do("click " + Seat(seat));
                }
                Assert.Equal("10", Chips(s, andar));
                Assert.Equal("10", Chips(s, bahar));
                Assert.Equal("20", Chips(s, draw));
                Assert.Equal("40", InPlay(s));
                Assert.Equal(before - 40, s.HeaderBalance());

                // sent at stop_betting and accepted
                Assert.True(s.Until(() => Msg(s) == "Your bet have been accepted", 10), "the bet was not accepted");
                // Only one bet command may carry seats; Single also fails if the bets were split
                // over several commands.
                Received sent = s.Server.Received.Single(r => r.Cmd == "bet" && r.Params.Contains("seat"));
                JArray bets = (JArray)JObject.Parse(sent.Params)["bets"];
                // The sent bets are sorted A, then B, then double before comparing, so the order
                // they were sent in does not matter.
                Assert.Equal(new[] { andar + "=10", bahar + "=10", draw + "=20" },
                    bets.Select(b => (string)b["seat"] + "=" + (int)b["bet"]).OrderBy(x => x[0] == 'A' ? 0 : x[0] == 'B' ? 1 : 2));
                Assert.Equal(before - 40, s.Server.BalanceOf("player1"));

                // the draw turns both wheels, then highlights its digits and the won seats
                Assert.True(s.Until(() => Angle(s, "midWheel") > 1f && Angle(s, "innerWheel") > 1f, 10), "the wheels did not turn");
                Assert.True(s.Until(() => s.Text(G + "WheelPanel/Highlight/Inner/Text") == draw.Substring(1), 10), "the draw was not highlighted");
                Assert.Equal(draw.Substring(0, 1), s.Text(G + "WheelPanel/Highlight/Mid/Text"));
                // the wheels stop at the drawn digits, ten slots of 36 degrees
                Assert.InRange(Mathf.DeltaAngle(Angle(s, "midWheel"), (draw[0] - '0') * 36f), -1f, 1f);
                Assert.InRange(Mathf.DeltaAngle(Angle(s, "innerWheel"), (draw[1] - '0') * 36f), -1f, 1f);
                // shown within the round's result time, before the next round opens
                Assert.Equal(0, Timer(s));
                Assert.Equal("Win", s.Find(Seat(andar)).GetComponent<Animator>().stateName);
                Assert.Equal("Win", s.Find(Seat(draw)).GetComponent<Animator>().stateName);
                Assert.Equal("YOU WIN", Msg(s));

                // andar 10 x 9, bahar 10 x 9, double 20 x 90
                Assert.True(s.Until(() => s.Shown(G + "BetSlotInfoLayer/WinDialog(Clone)"), 5), "no win dialog");
                // The payout 90 + 90 + 1800 = 1980 comes on top of the 40 already taken, so both
                // balances end 1940 above the start.
                Assert.Equal("1980", s.Text(G + "BetSlotInfoLayer/WinDialog(Clone)/WinTxt"));
                Assert.Equal("90", s.Text(G + "BetSlotInfoLayer/WinDialog(Clone)/AndarWinTxt"));
                Assert.Equal("90", s.Text(G + "BetSlotInfoLayer/WinDialog(Clone)/BaharWinTxt"));
                Assert.Equal("1800", s.Text(G + "BetSlotInfoLayer/WinDialog(Clone)/DoubleWinTxt"));
                Assert.Equal(before - 40 + 1980, s.HeaderBalance());
                Assert.Equal(before - 40 + 1980, s.Server.BalanceOf("player1"));
                // The newest draw goes to Row0.
                Assert.Equal(draw, s.Text(G + "History/Row0/Number"));

                // the next round
                UntilBettingOpens(s);
                Assert.Equal("Place your chips", Msg(s));
                // Each round gets a new room id, and the previous round's chips and stake are
                // cleared.
                Assert.NotEqual(room, s.Text(G + "StatusBar/RoomIdTxt"));
                Assert.False(s.Shown(G + "BetSlotInfoLayer/WinDialog(Clone)"));
                Assert.Equal(string.Empty, Chips(s, draw));
                Assert.Equal("0", InPlay(s));

                // Repeat puts the last round's bets back
                s.Do("click " + G + "Buttons/RepeatButton");
                Assert.Equal("10", Chips(s, andar));
                Assert.Equal("20", Chips(s, draw));
                Assert.Equal("40", InPlay(s));

                // the info panel's history page lists the round's ticket, once loaded from the server
                s.Do("click " + G + "Buttons/InfoButton");
                // The history page fills from a server reply, so the test waits until exactly one
                // ticket, this round's, is listed.
                Assert.True(s.Until(() => s.Find(G + "InfoPanel/GameHistoryCont/Items").transform.childCount == 1, 10), "the history page lists nothing");
                GameObject ticket = s.Find(G + "InfoPanel/GameHistoryCont/Items").transform.GetChild(0).gameObject;
                // The ticket line is an id, stake 40, win 1980 and the draw, each separated by two
                // spaces.
                Assert.Matches("^[0-9]+  40  1980  " + draw + "$", ticket.GetComponentInChildren<Text>().text);
                // The details button stays disabled until a ticket is clicked.
                Assert.False(s.Find(G + "InfoPanel/GameHistoryCont/DetailsButton").GetComponent<Button>().interactable);
                s.Do("click " + G + "InfoPanel/GameHistoryCont/Items/" + ticket.name);
                Assert.True(s.Find(G + "InfoPanel/GameHistoryCont/DetailsButton").GetComponent<Button>().interactable);
            }
        }

        [Fact]
        public void GroupAndRandomBetsUndoDoubleTripleAndClearWorkOnTheTable()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("AB1", "Canvas/GameAB");
                UntilBettingOpens(s);
                int before = s.HeaderBalance();
                s.Do("click " + G + "Chips/Chip10");

                // Random5 puts the selected 10 chip on five double seats and switches the button's
                // sprite to its on state. The seats are found by scanning, since they are random.
                s.Do("click " + G + "RandomButtons/Random5");
                string[] random = DoubleSeatsWithChips(s);
                Assert.Equal(5, random.Length);
                Assert.All(random, seat => Assert.Equal("10", Chips(s, seat)));
                Assert.Equal("random5On", s.Find(G + "RandomButtons/Random5").GetComponent<Image>().sprite.name);
                Assert.Equal("50", InPlay(s));

                // a row is 30..39, a column 04, 14 .. 94
                s.Do("click " + G + "Table/Rows/R3");
                s.Do("click " + G + "Table/Columns/C4");
                // Row 3 and column 4 both hold 34, so it gets 20, or 30 if Random5 also chose it.
                // Each group adds 10 x 10 = 100, so 50 + 100 + 100 = 250.
                Assert.Equal((random.Contains("34") ? 30 : 20).ToString(), Chips(s, "34"));
                Assert.All(new[] { "30", "39", "04", "94" }, seat => Assert.NotEqual(string.Empty, Chips(s, seat)));
                Assert.Equal("250", InPlay(s));

                // the right click takes back the last chip only
                s.Do("click " + Seat("A1"));
                s.Do("click " + Seat("A1"));
                s.Do("rclick " + Seat("A1"));
                // Two clicks and one right click leave 10 on A1, so 250 + 10 = 260 is in play.
                Assert.Equal("10", Chips(s, "A1"));
                Assert.Equal("260", InPlay(s));

                // Double doubles every bet on the table, from 260 to 520. Triple then triples what
                // is there: A1 goes from 20 to 60 and the total from 520 to 1560, all taken from
                // the balance.
                s.Do("click " + G + "Buttons/DoubleButton");
                Assert.Equal("20", Chips(s, "A1"));
                Assert.Equal("520", InPlay(s));
                s.Do("click " + G + "Buttons/TripleButton");
                Assert.Equal("60", Chips(s, "A1"));
                Assert.Equal("1560", InPlay(s));
                Assert.Equal(before - 1560, s.HeaderBalance());

                // Clear removes every bet, the random and group ones included, and gives the whole
                // 1560 back.
                s.Do("click " + G + "Buttons/ClearButton");
                Assert.Equal(string.Empty, Chips(s, "A1"));
                Assert.Empty(DoubleSeatsWithChips(s));
                Assert.Equal("0", InPlay(s));
                Assert.Equal(before, s.HeaderBalance());
            }
        }

        [Fact]
        public void RandomAndTripleBetsSpendTheBalanceNoFurtherAndAChipShowsNoHighlightWhenSetSo()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("AB1", "Canvas/GameAB");
                // The flag is set before any chip is chosen, so selecting Chip100 must leave
                // ChipHighLight hidden.
                s.Find("Canvas/GameAB").GetComponent<AB1.GameAB>().showChipHighlight = false;
                s.Do("click " + G + "Chips/Chip100");
                Assert.False(s.Shown(G + "Chips/ChipHighLight"));

                // 75 seats of 100 fit the balance of 10000 whole
                UntilBettingOpens(s);
                // 75 x 100 = 7500 goes into play, leaving 2500 with no warning message.
                s.Do("click " + G + "RandomButtons/Random75");
                Assert.Equal(75, DoubleSeatsWithChips(s).Length);
                Assert.Equal("7500", InPlay(s));
                Assert.Equal("Place your chips", Msg(s));

                // tripling a seat costs two stakes more, so the 2500 left triple 12 seats
                s.Do("click " + G + "Buttons/TripleButton");
                // Each tripled seat needs 200 more, so 12 x 200 = 2400 takes play to 9900 and
                // leaves 100, too little for a 13th. The other 63 seats stay at 100.
                Assert.Equal(12, DoubleSeatsWithChips(s).Count(seat => Chips(s, seat) == "300"));
                Assert.Equal("9900", InPlay(s));
                Assert.Equal(100, s.HeaderBalance());
            }
        }

        [Fact]
        public void AResetThatComesBeforeTheCountdownEndsOpensTheNextRoundOnceTheWheelTurns()
        {
            using (TestSession s = new TestSession(roundSeconds: 20))
            {
                s.Enter("AB1", "Canvas/GameAB");
                Assert.True(s.Until(() => Timer(s) == 3, 30), "the countdown did not reach 3");
                // the frames stall while the round ends and the next one opens (15 s later), so
                // the result and the reset come here with the countdown not yet out
                System.Threading.Thread.Sleep(19500);
                // Bets must reopen, with the right message, within 8 after the stall. This shows
                // that a reset taken in before the countdown ended still opens the following
                // round.
                Assert.True(s.Until(() => Timer(s) >= 7 && !s.Shown(G + "Table/ButtonBlocker") && Msg(s) == "Place your chips", 8), "the next round did not open for bets");
            }
        }

        [Fact]
        public void BetsPastTheLimitOrTheBalanceShowTheirMessages()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("AB1", "Canvas/GameAB");
                UntilBettingOpens(s);
                s.Do("click " + G + "Chips/Chip100");
                // a seat takes 5000 at most
                for (int i = 0; i < 51; i++)
                {
                    s.Do("click " + Seat("A1"));
                }
                Assert.Equal("5000", Chips(s, "A1"));
                Assert.Equal("Maximum bet limit reached", Msg(s));

                // five rows of ten seats spend the other 5000; then neither a seat nor a row finds points
                for (int row = 0; row < 5; row++)
                {
                    s.Do("click " + G + "Table/Rows/R" + row);
                }
                Assert.Equal(0, s.HeaderBalance());
                // A refused single seat answers in the status bar, while a refused row, below,
                // opens InsuffBalanceBox instead.
                s.Do("click " + Seat("B2"));
                Assert.Equal(string.Empty, Chips(s, "B2"));
                Assert.Equal("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT", Msg(s));
                s.Do("click " + G + "Table/Rows/R5");
                Assert.Equal(string.Empty, Chips(s, "50"));
                Assert.True(s.Shown(G + "InsuffBalanceBox"));
                Assert.Equal("INSUFFICIENT BALANCE", s.Text(G + "InsuffBalanceBox/Text"));
            }
        }
    }
}
