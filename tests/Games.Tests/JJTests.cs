/*
 * Plays the room's table through the client against the local server with 8 s rounds, and checks
 * balance, countdown and history, the bet bookkeeping for cards, rows and columns, and one whole
 * round from bet to payout. Small helpers read the status bar, the stakes, images and animator
 * states under the game's path, and UntilBettingOpens is called before any chip is placed. The
 * undo tests fix how each card keeps a per-step stack holding both its own chips and those placed
 * by a row or column. Draws must match the server's seed, since the round test looks up the coming
 * draw by how many history cards are shown.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// Jeeto Joker played from the lobby in rooms JJ1 and JJ2, which both open the scene GameJJ2:
    /// short rounds of 8 seconds, of which the first 2 take bets, and the server's seed 7, so the
    /// draws are known.
    /// </summary>
    public class JJTests
    {
        /// <summary>
        /// Path prefixes for the game scene and its table, ending in a slash so child names can be
        /// appended.
        /// </summary>
        const string G = "Canvas/GameJJ2/";
        const string Table = G + "Table/";

        /// <summary>Room JJ1's draws with the seed 7, in order.</summary>
        static readonly string[] Draws = { "23", "10", "01", "01", "13", "00", "03", "11" };

        /// <summary>A number the status bar shows, -1 for none.</summary>
        static int Number(TestSession s, string text)
        {
            int n;
            // Text that is not a whole number, such as an empty timer between rounds, gives -1, so
            // checks like Timer(s) >= 7 simply fail instead of throwing.
            return int.TryParse(Bar(s, text), out n) ? n : -1;
        }

        static int Timer(TestSession s) => Number(s, "TimerTxt");

        /// <summary>The header's balance.</summary>
        static int Balance(TestSession s) => int.Parse(s.Text("Canvas/Header/Bar/Balance/BalChipTxt"));

        static string Bar(TestSession s, string text) => s.Text(G + "StatusBar/" + text);

        /// <summary>
        /// A card's or a group's stake label: the staked amount, "Play" on a card with nothing on
        /// it, and empty on a group that does not hold its chip on every card.
        /// </summary>
        static string Stake(TestSession s, string seatOrGroup)
        {
            return s.Text(Table + seatOrGroup + "/Stake/Text");
        }

        static Image Image(TestSession s, string path)
        {
            return s.Find(G + path).GetComponent<Image>();
        }

        static string Anim(TestSession s, string path)
        {
            return s.Find(G + path).GetComponent<Animator>().stateName;
        }

        /// <summary>Waits for a round that still has a second or more for bets.</summary>
        static void UntilBettingOpens(TestSession s)
        {
            // With 8 s rounds whose first 2 s take bets, a timer of 7 or more together with the
            // hidden blocker leaves about a second to click.
            Assert.True(s.Until(() => Timer(s) >= 7 && !s.Shown(Table + "ButtonBlocker"), 40), "no round opened for bets");
        }

        [Fact]
        public void EnteringJJ1ShowsBalanceRoomCountdownHistoryAndInfoAndTheExitClosesToTheLobby()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                // entered after the room's first draw, 8 s after the server starts, and before its second
                Assert.True(s.Login("player1", "pass1"));
                s.Do("wait 9");
                s.Do("click Canvas/Lobby/Panel/Games/JJ1");
                Assert.True(s.Until(() => s.Shown("Canvas/GameJJ2") && Image(s, "History/Card0").sprite != null, 10));
                // Only the first draw has happened, so the first history slot shows it and the
                // second stays disabled.
                Assert.Equal("card" + Draws[0], Image(s, "History/Card0").sprite.name);
                Assert.False(Image(s, "History/Card1").enabled);
                Assert.Equal(s.Server.BalanceOf("player1"), Balance(s));
                // The header balance, the server's balance and the status bar's balance all agree
                // on entry.
                Assert.Equal(Balance(s), Number(s, "BalanceTxt"));
                Assert.NotEqual(string.Empty, Bar(s, "RoomIdTxt"));

                UntilBettingOpens(s);
                int left = Timer(s);
                s.Do("click " + G + "Buttons/InfoButton");
                Assert.True(s.Shown(G + "InfoPanel/GameHistoryCont"));
                s.Do("click " + G + "InfoPanel/RulesButton");
                Assert.True(s.Shown(G + "InfoPanel/RulesCont"));
                // the countdown runs on behind the panel
                s.Do("wait 1.2");
                // After 1.2 s the timer must have fell by at least 1 and still be running: for
                // left = 7 the range is 1 to 6.
                Assert.InRange(Timer(s), 1, left - 1);
                s.Do("click " + G + "InfoPanel/CloseButton");
                Assert.False(s.Shown(G + "InfoPanel"));

                s.Do("click " + G + "Buttons/ExitButton");
                Assert.True(s.Until(() => s.Shown("Canvas/Lobby") && s.Find("Canvas/GameJJ2") == null, 10), "the game did not close to the lobby");
                Assert.Contains(s.Server.Received, r => r.Cmd == "close_game");
            }
        }

        [Fact]
        public void CardRowAndColumnBetsUndoDoubleAndClearWorkOnTheJJ2Table()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("JJ2", "Canvas/GameJJ2");
                UntilBettingOpens(s);
                int before = Balance(s);
                s.Do("click " + G + "Chips/Chip10");

                // row 1 is 01, 11, 21; column 0 is 00, 01, 02, 03; a group shows its chip once all its cards hold one
                s.Do("click " + Table + "00");
                s.Do("click " + Table + "00");
                s.Do("click " + Table + "Rows/R1");
                s.Do("click " + Table + "Columns/C0");
                // 00 has two chips plus column 0's (30). 01 has row 1's and column 0's (20). 11
                // and 21 have row 1's, and 02 and 03 have column 0's (10 each). Together that is
                // 90 in play.
                Assert.Equal(new[] { "30", "20", "10", "10", "10", "10" }, new[] { "00", "01", "11", "21", "02", "03" }.Select(x => Stake(s, x)));
                Assert.Equal("10", Stake(s, "Rows/R1"));
                Assert.Equal("10", Stake(s, "Columns/C0"));
                Assert.Equal("90", Bar(s, "InPlayTxt"));
                Assert.Equal(before - 90, Balance(s));

                // a right click on a card takes back its last step, here column 0's chip
                s.Do("rclick " + Table + "01");
                // The undo on 01 took only column 0's chip from 01, leaving row 1's 10. The column
                // loses its label because not all of its cards hold its chip.
                Assert.Equal("10", Stake(s, "01"));
                Assert.Equal(string.Empty, Stake(s, "Columns/C0"));
                Assert.Equal("10", Stake(s, "Rows/R1"));
                // on a group, its last chip from each of its cards
                s.Do("rclick " + Table + "Rows/R1");
                Assert.Equal(new[] { "Play", "Play", "Play" }, new[] { "01", "11", "21" }.Select(x => Stake(s, x)));
                Assert.Equal(string.Empty, Stake(s, "Rows/R1"));
                // 90 less 10 for the column chip on 01, less 30 for row 1's chip on 01, 11 and 21,
                // gives 50: that is 00 at 30 and 02 and 03 at 10 each.
                Assert.Equal("50", Bar(s, "InPlayTxt"));

                // Double doubles every stake: 00 goes from 30 to 60 and 03 from 10 to 20, so 50
                // becomes 100 and the balance drops by the added 50.
                s.Do("click " + G + "Buttons/DoubleButton");
                Assert.Equal("60", Stake(s, "00"));
                Assert.Equal("20", Stake(s, "03"));
                Assert.Equal("100", Bar(s, "InPlayTxt"));
                Assert.Equal(before - 100, Balance(s));

                // Clear removes every stake and returns all of it to the balance.
                s.Do("click " + G + "Buttons/ClearButton");
                Assert.Equal("Play", Stake(s, "00"));
                Assert.Equal("0", Bar(s, "InPlayTxt"));
                Assert.Equal(before, Balance(s));
            }
        }

        [Fact]
        public void ARowsUndoTakesItsOwnChipFromACardThatKeepsItsStepsForItsOwnUndo()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("JJ2", "Canvas/GameJJ2");
                UntilBettingOpens(s);
                int before = Balance(s);
                s.Do("click " + G + "Chips/Chip10");
                s.Do("click " + Table + "Rows/R0");
                s.Do("click " + G + "Chips/Chip50");
                s.Do("click " + Table + "00");
                // Row 0 put 10 on 00, 10 and 20 and the 50 chip raised 00 to 60. The row's undo
                // takes back only its own 10 from each card, leaving 00 at 50, which is also all
                // that is in play.
                s.Do("rclick " + Table + "Rows/R0");
                Assert.Equal("50", Stake(s, "00"));
                Assert.Equal("50", Bar(s, "InPlayTxt"));
                // The card's remaining step is its own 50, so one more undo empties it.
                s.Do("rclick " + Table + "00");
                Assert.Equal("Play", Stake(s, "00"));
                Assert.Equal("0", Bar(s, "InPlayTxt"));
                Assert.Equal(before, Balance(s));
            }
        }

        [Fact]
        public void ACardsUndoAfterItsOwnOrItsRowsEarlierUndoTakesItsNewestStepAndTheRowKeepsItsChip()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("JJ2", "Canvas/GameJJ2");
                UntilBettingOpens(s);
                s.Do("click " + G + "Chips/Chip10");
                // row 0 is 00, 10, 20: the card takes back row 0's chip, then holds its own on top of row 0's next one
                s.Do("click " + Table + "00");
                s.Do("click " + Table + "Rows/R0");
                // The card's newest step is row 0's chip, so this undo removes it from 00 and
                // leaves 10.
                s.Do("rclick " + Table + "00");
                s.Do("click " + Table + "Rows/R0");
                s.Do("click " + Table + "00");
                s.Do("rclick " + Table + "00");
                // 10 of its own, plus row 0's second chip, plus one more of its own makes 30, and
                // the undo takes back only the newest of these: 20 stays and the row keeps its
                // chip.
                Assert.Equal("20", Stake(s, "00"));
                Assert.Equal("10", Stake(s, "Rows/R0"));

                // the same after the row takes back its chip itself
                s.Do("rclick " + Table + "Rows/R0");
                s.Do("click " + Table + "Rows/R0");
                s.Do("click " + Table + "00");
                s.Do("rclick " + Table + "00");
                Assert.Equal("20", Stake(s, "00"));
                Assert.Equal("10", Stake(s, "Rows/R0"));
            }
        }

        [Fact]
        public void JJ1BetsAreSentAcceptedDrawnWonShownAndRepeatedInTheNextRound()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("JJ1", "Canvas/GameJJ2");
                UntilBettingOpens(s);
                // Each finished round adds one history card, so the number shown is the index of
                // the coming draw in Draws. For example, 3 shown cards give Draws[3].
                string draw = Draws[Enumerable.Range(0, 10).Count(i => Image(s, "History/Card" + i).enabled)];
                // A row is the cards that share the draw's second digit. For draw "13" that is 03,
                // 13 and 23.
                string[] row = Enumerable.Range(0, 3).Select(x => x + draw.Substring(1)).ToArray();
                string room = Bar(s, "RoomIdTxt");
                int before = Balance(s);

                s.Do("click " + G + "Chips/Chip10");
                s.Do("click " + Table + draw);
                s.Do("click " + Table + "Rows/R" + draw[1]);
                // The drawn card holds its own chip and the row's (20). The other two row cards
                // hold 10 each, so 40 is in play.
                Assert.Equal("20", Stake(s, draw));
                Assert.Equal("40", Bar(s, "InPlayTxt"));

                // sent at stop_betting and accepted
                Assert.True(s.Until(() => Bar(s, "MsgTxt") == "Your bet have been accepted", 10), "the bet was not accepted");
                JArray bets = (JArray)JObject.Parse(s.Server.Received.Single(r => r.Cmd == "bet").Params)["bets"];
                // The single bet message must hold each row card with its amount. Both sides are
                // turned into seat=amount strings and sorted, so their order does not matter.
                Assert.Equal(row.Select(x => x + "=" + (x == draw ? 20 : 10)).OrderBy(x => x), bets.Select(b => (string)b["seat"] + "=" + (int)b["bet"]).OrderBy(x => x));
                // The server debits the 40 when it accepts the bet.
                Assert.Equal(before - 40, s.Server.BalanceOf("player1"));

                // the wheel spins, then stops on the drawn card, which is highlighted and pays 20 x 11
                Assert.True(s.Until(() => Anim(s, "Wheel/CenterWheel") == "spin", 10), "the wheel did not spin");
                Assert.True(s.Until(() => Anim(s, "Wheel/CenterWheel") == draw, 5), "the wheel did not stop on the draw");
                Assert.Equal("card" + draw, Image(s, "Result/Card").sprite.name);
                Assert.Equal("WinAnim", Anim(s, "Table/" + draw));
                Assert.True(s.Shown(G + "Highlight/Frame"));
                Assert.Equal(s.Find(Table + draw).transform.position, s.Find(G + "Highlight/Frame").transform.position);
                Assert.Equal("YOU WIN", Bar(s, "MsgTxt"));
                Assert.Equal("220", Bar(s, "WinTxt"));
                // The balance after the round is the balance before, less 40 staked, plus the 220
                // paid, and the header, the status bar and the server must all show it.
                Assert.Equal(before - 40 + 220, Balance(s));
                Assert.Equal(before - 40 + 220, Number(s, "BalanceTxt"));
                Assert.Equal(before - 40 + 220, s.Server.BalanceOf("player1"));
                Assert.Equal("card" + draw, Image(s, "History/Card0").sprite.name);

                // the next round clears the table; Repeat puts the last round's bets back
                UntilBettingOpens(s);
                Assert.Equal("Place your chips", Bar(s, "MsgTxt"));
                // Every round gets a new room id.
                Assert.NotEqual(room, Bar(s, "RoomIdTxt"));
                Assert.False(s.Shown(G + "Highlight/Frame"));
                Assert.Equal("Play", Stake(s, draw));
                Assert.Equal("0", Bar(s, "InPlayTxt"));
                // Repeat restores last round's stakes: the drawn card at 20 and 40 in play.
                s.Do("click " + G + "Buttons/RepeatButton");
                Assert.Equal("20", Stake(s, draw));
                Assert.Equal("40", Bar(s, "InPlayTxt"));
            }
        }

        [Fact]
        public void JJ2BetsPastTheLimitOrTheBalanceShowTheirMessages()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("JJ2", "Canvas/GameJJ2");
                UntilBettingOpens(s);
                s.Do("click " + G + "Chips/Chip100");
                // a card takes 5000 at most
                for (int i = 0; i < 51; i++)
                {
                    // With 100 chips, 50 clicks reach the 5000 cap and the 51st is refused with
                    // the limit message.
                    s.Do("click " + Table + "00");
                }
                Assert.Equal("5000", Stake(s, "00"));
                Assert.Equal("Maximum bet limit reached", Bar(s, "MsgTxt"));

                // another card spends the other 5000; then neither a card nor a column finds points
                for (int i = 0; i < 50; i++)
                {
                    s.Do("click " + Table + "01");
                }
                // 5000 on each of two cards empties the balance, so this assumes player1 starts
                // with 10000.
                Assert.Equal(0, Balance(s));
                s.Do("click " + Table + "02");
                Assert.Equal("Play", Stake(s, "02"));
                Assert.Equal("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT", Bar(s, "MsgTxt"));
                // A column bet is refused as a whole when the points run out, so none of its
                // cards, such as 20, gets a chip.
                s.Do("click " + Table + "Columns/C2");
                Assert.Equal("Play", Stake(s, "20"));
                Assert.Equal("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT", Bar(s, "MsgTxt"));
            }
        }
    }
}
