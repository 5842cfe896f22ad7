/*
 * Plays the Spin2Win room STW1 through the client UI with TestSession, reading labels by path
 * under G and acting through Do commands. The server's seed is fixed, so Draws gives each round's
 * wheel number and power spin in order. NextDraw picks the coming draw by counting the filled
 * history rows. Each test first calls UntilBettingOpens, so its clicks land inside the short
 * betting window of a fresh round. Balance also checks that the header and the status bar agree,
 * and the tests compare the UI with the server's own balance and the commands it received.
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
    /// Spin2Win (room STW1) played from the lobby: short rounds of 8 seconds, of which the first 2
    /// take bets, and the server's seed 7, so the draws and their power spins are known.
    /// </summary>
    public class STW1Tests
    {
        /// <summary>
        /// Root of the Spin2Win canvas; every UI path in these tests is built by appending to it.
        /// </summary>
        const string G = "Canvas/GameS2W2/";

        /// <summary>Room STW1's draws with the seed 7, in order: the wheel's number and the power spin.</summary>
        static readonly (string Number, int Power)[] Draws = { ("0", 3), ("7", 3), ("0", 1), ("6", 1), ("4", 5), ("9", 1), ("7", 3) };

        /// <summary>
        /// Seconds left in the round, read as a number from the status bar's timer label.
        /// </summary>
        static int Timer(TestSession s)
        {
            return s.Number(G + "StatusBar/TimerTxt");
        }

        static string Msg(TestSession s)
        {
            return s.Text(G + "InstructionPanel/Txt");
        }

        /// <summary>
        /// Stake label of a board seat; an empty string means the seat holds no chips, which the
        /// Clear, Remove and next-round checks rely on.
        /// </summary>
        static string Stake(TestSession s, string seat)
        {
            return s.Text(G + "Board/" + seat + "/Stake/Text");
        }

        static string InPlay(TestSession s)
        {
            return s.Text(G + "StatusBar/InPlayTxt");
        }

        /// <summary>The game's balance, which the header shows too.</summary>
        static int Balance(TestSession s)
        {
            // Fails the test when the header's chip text and the game's balance text differ, so
            // every Balance call also checks that the two stay in step.
            Assert.Equal(s.Text("Canvas/Header/Bar/Balance/BalChipTxt"), s.Text(G + "StatusBar/BalanceTxt"));
            return s.Number(G + "StatusBar/BalanceTxt");
        }

        static void UntilBettingOpens(TestSession s)
        {
            // In an 8 s round, a timer of 7 or more means the round has just begun. The hidden
            // ButtonBlocker shows the board takes clicks. Polls for up to 40 s, several rounds,
            // before failing.
            Assert.True(s.Until(() => Timer(s) >= 7 && !s.Shown(G + "ButtonBlocker"), 40), "no round opened for bets");
        }

        /// <summary>The draw to come: the one after those the history shows.</summary>
        static (string Number, int Power) NextDraw(TestSession s)
        {
            // Uses the count of history rows 0 to 9 that show a number as the index into Draws.
            // With two rows filled, the next draw is Draws[2], ("0", 1). This holds only while
            // fewer than seven draws are in the history, the length of Draws.
            return Draws[Enumerable.Range(0, 10).Count(i => s.Text(G + "History/Row" + i + "/Number") != string.Empty)];
        }

        [Fact]
        public void EnteringShowsBalanceRoomCountdownHistoryAndInfoAndClosesToTheLobby()
        {
            // Taken before the session starts, as the server's start time for the wait below.
            DateTime start = DateTime.Now;
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                Assert.True(s.Login("player1", "pass1"));
                // the room's first draw comes 8 s after the server starts
                s.Do("wait " + Math.Max(0, 9 - (DateTime.Now - start).TotalSeconds).ToString(System.Globalization.CultureInfo.InvariantCulture));
                s.Do("click Canvas/Lobby/Panel/Games/STW1");
                // The room is entered after exactly one finished round, so the top row shows
                // Draws[0], "0" with power 3. Hence the "3X" bonus and the empty second row.
                Assert.True(s.Until(() => s.Shown("Canvas/GameS2W2") && s.Text(G + "History/Row0/Number") == Draws[0].Number, 10));
                Assert.Equal("3X", s.Text(G + "History/Row0/Bonus"));
                Assert.Equal(string.Empty, s.Text(G + "History/Row1/Number"));
                Assert.Equal(s.Server.BalanceOf("player1"), Balance(s));
                Assert.NotEqual(string.Empty, s.Text(G + "StatusBar/RoomIdTxt"));

                UntilBettingOpens(s);
                // The info panel opens and closes while the timer keeps counting. After 1.2 s the
                // timer must have dropped by at least one and still be above zero.
                int left = Timer(s);
                s.Do("click " + G + "Buttons/InfoButton");
                Assert.True(s.Shown(G + "InfoPanel/GameHistoryCont"));
                s.Do("click " + G + "InfoPanel/CloseButton");
                Assert.False(s.Shown(G + "InfoPanel"));
                s.Do("wait 1.2");
                Assert.InRange(Timer(s), 1, left - 1);

                s.Do("click " + G + "TopBar/CloseButton");
                Assert.True(s.Until(() => s.Shown("Canvas/Lobby") && !s.Shown("Canvas/GameS2W2"), 10), "the game did not close to the lobby");
                // Closing must also reach the server as a close_game command, not only switch
                // canvases.
                Assert.Contains(s.Server.Received, r => r.Cmd == "close_game");
            }
        }

        [Fact]
        public void BetsAreSentWonTimesThePowerSpinShownAndRepeatedInTheNextRound()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("STW1", "Canvas/GameS2W2");
                UntilBettingOpens(s);
                // With a power of 1 the win would equal the plain payout, so rounds are skipped
                // until the coming draw has a larger power spin. The 3 s wait leaves the current
                // betting window before the next one is awaited.
                while (NextDraw(s).Power == 1)
                {
                    s.Do("wait 3");
                    UntilBettingOpens(s);
                }
                (string won, int power) = NextDraw(s);
                // A second seat that is never the drawn number, so that one stake surely loses:
                // for a draw of "1" it is "2", otherwise "1".
                string other = won == "1" ? "2" : "1";
                string room = s.Text(G + "StatusBar/RoomIdTxt");
                int before = Balance(s);

                s.Do("click " + G + "Chips/Chip10");
                // Selecting a chip moves the highlight onto it; the positions must match exactly.
                Assert.Equal(s.Find(G + "Chips/Chip10").transform.position, s.Find(G + "Chips/ChipHighLight").transform.position);
                // Two chips of 10 on the winning seat and one on the other give stakes of 20 and
                // 10 and 30 in play. The 30 leaves the balance at once, before the server sees any
                // bet.
                foreach (string seat in new[] { won, won, other })
                {
                    s.Do("click " + G + "Board/" + seat);
                }
                Assert.Equal("20", Stake(s, won));
                Assert.Equal("10", Stake(s, other));
                Assert.Equal("30", InPlay(s));
                Assert.Equal(before - 30, Balance(s));

                // sent at stop_betting and accepted
                Assert.True(s.Until(() => Msg(s) == "Your bet have been accepted", 10), "the bet was not accepted");
                // Exactly one bet command must reach the server, its params a JSON bets array of
                // seat and bet pairs. Both sides are sorted, so seat order does not matter.
                JArray bets = (JArray)JObject.Parse(s.Server.Received.Single(r => r.Cmd == "bet").Params)["bets"];
                Assert.Equal(new[] { other + "=10", won + "=20" }.OrderBy(x => x), bets.Select(b => (string)b["seat"] + "=" + (int)b["bet"]).OrderBy(x => x));
                Assert.Equal(before - 30, s.Server.BalanceOf("player1"));

                // the wheel turns to the number, then shows it with its power spin
                Assert.True(s.Until(() => s.Shown(G + "WheelPanel/Wheel/CenterWheel/Spin"), 10), "the wheel did not turn");
                // While turning, the Spin object's Animator state is named after the drawn number,
                // for example Spin7.
                Assert.Equal("Spin" + won, s.Find(G + "WheelPanel/Wheel/CenterWheel/Spin").GetComponent<Animator>().stateName);
                Assert.True(s.Until(() => s.Text(G + "WheelPanel/Result") == won, 10), "the number was not shown");
                Assert.False(s.Shown(G + "WheelPanel/Wheel/CenterWheel/Spin"));
                Assert.True(s.Shown(G + "WheelPanel/Wheel/PowerSpinImg"));
                Assert.Equal("power" + power + "x", s.Find(G + "WheelPanel/Wheel/PowerSpinImg").GetComponent<Image>().sprite.name);
                // The highlight moves onto the board seat that won and shows its background.
                Assert.Equal(s.Find(G + "Board/" + won).transform.position, s.Find(G + "WheelPanel/Highlight").transform.position);
                Assert.True(s.Shown(G + "WheelPanel/Highlight/HighLightBG"));
                Assert.Equal("YOU WIN", Msg(s));

                // 20 x 9, times the power spin
                int win = 20 * 9 * power;
                Assert.True(s.Shown(G + "WinDialog/Power"));
                Assert.Equal((20 * 9).ToString("F"), s.Text(G + "WinDialog/Power/WinTxt"));
                Assert.Equal(win.ToString("F"), s.Text(G + "WinDialog/Power/TotalWinTxt"));
                Assert.Equal(before - 30 + win, Balance(s));
                Assert.Equal(before - 30 + win, s.Server.BalanceOf("player1"));
                Assert.Equal(won, s.Text(G + "History/Row0/Number"));
                Assert.Equal(power + "X", s.Text(G + "History/Row0/Bonus"));

                // the next round, where Repeat puts the last round's bets back
                UntilBettingOpens(s);
                Assert.Equal("Place your chips", Msg(s));
                // A new round carries a new room id, and its board and in-play total start empty.
                Assert.NotEqual(room, s.Text(G + "StatusBar/RoomIdTxt"));
                Assert.False(s.Shown(G + "WinDialog"));
                Assert.Equal(string.Empty, Stake(s, won));
                Assert.Equal("0", InPlay(s));
                // Repeat restores the previous round's 20 and 10 on the same seats.
                s.Do("click " + G + "Buttons/RepeatButton");
                Assert.Equal("20", Stake(s, won));
                Assert.Equal("10", Stake(s, other));
                Assert.Equal("30", InPlay(s));
            }
        }

        [Fact]
        public void RandomUndoDoubleRemoveClearAndBetsPastTheLimitOrTheBalanceWorkOnTheTable()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("STW1", "Canvas/GameS2W2");
                UntilBettingOpens(s);
                int before = Balance(s);
                s.Do("click " + G + "Chips/Chip10");

                // Random3 puts the selected 10 chip on three different seats, and its button shows
                // the On sprite. Clear resets the sprite and returns the stakes to the balance.
                s.Do("click " + G + "RandomButtons/Random3");
                Assert.Equal(3, Enumerable.Range(0, 10).Count(n => Stake(s, n.ToString()) == "10"));
                Assert.Equal("random3On", s.Find(G + "RandomButtons/Random3").GetComponent<Image>().sprite.name);
                s.Do("click " + G + "Buttons/ClearButton");
                Assert.All(Enumerable.Range(0, 10), n => Assert.Equal(string.Empty, Stake(s, n.ToString())));
                Assert.Equal("random3", s.Find(G + "RandomButtons/Random3").GetComponent<Image>().sprite.name);
                Assert.Equal(before, Balance(s));

                // the right click takes back the last chip only
                s.Do("click " + G + "Board/1");
                s.Do("click " + G + "Board/1");
                // Two chips and then a right click leave 10 on seat 1. Double then doubles every
                // stake, taking seat 1 and seat 2 to 20 each.
                s.Do("rclick " + G + "Board/1");
                s.Do("click " + G + "Board/2");
                Assert.Equal("10", Stake(s, "1"));
                s.Do("click " + G + "Buttons/DoubleButton");
                Assert.Equal("20", Stake(s, "1"));
                Assert.Equal("20", Stake(s, "2"));
                // remove takes the next clicked number's whole stake back
                s.Do("click " + G + "Buttons/RemoveButton");
                s.Do("click " + G + "Board/2");
                Assert.Equal(string.Empty, Stake(s, "2"));
                // Remove applies to one click only, so the next click places a chip again. Seat 1
                // holds 20 and seat 2 holds 10, 30 in play.
                s.Do("click " + G + "Board/2");
                Assert.Equal("10", Stake(s, "2"));
                Assert.Equal("30", InPlay(s));
                Assert.Equal(before - 30, Balance(s));
                s.Do("click " + G + "Buttons/ClearButton");

                // a number takes 5000 at most; then the balance runs out
                s.Do("click " + G + "Chips/Chip100");
                // Fifty-one chips of 100 try to put 5100 on seat 5. The last one is refused at the
                // 5000 limit, with its message.
                for (int i = 0; i < 51; i++)
                {
                    s.Do("click " + G + "Board/5");
                }
                Assert.Equal("5000", Stake(s, "5"));
                Assert.Equal("Maximum bet limit reached", Msg(s));
                // Fifty more chips put 5000 on seat 6, which with seat 5's 5000 spends a balance
                // of 10000 down to 0.
                for (int i = 0; i < 50; i++)
                {
                    s.Do("click " + G + "Board/6");
                }
                Assert.Equal(0, Balance(s));
                // At a balance of 0, another chip is refused: the seat stays empty and the top-up
                // message shows.
                s.Do("click " + G + "Board/7");
                Assert.Equal(string.Empty, Stake(s, "7"));
                Assert.Equal("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT", Msg(s));
            }
        }
    }
}
