/*
 * Drives the roulette room RT1 through a test session that clicks, hovers and reads scene objects
 * by path, and checks what the client shows and what the server receives and books. The static
 * helpers turn a bet spot such as "23", "1-2" or "RED" into the path of its button or chip.
 * Because the server's seed fixes the draws, NextDraw reads how many history rows are filled to
 * pick the coming number, and GroupsOf lists every group that covers it, so a test can bet on a
 * sure win. Each test opens its own session with 8-second rounds and disposes it at the end.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// Jeeto VIP 36 roulette (room RT1) played from the lobby: short rounds of 8 seconds, of which
    /// the first 2 take bets, 12 seconds for the result, and the server's seed 7, so the draws are
    /// known.
    /// </summary>
    public class RT1Tests
    {
        /// <summary>
        /// Every path below starts at the roulette scene's root, so Table and Bar must keep this
        /// prefix.
        /// </summary>
        const string G = "Canvas/GameR/";
        const string Table = G + "Table/Numbers/";
        const string Bar = G + "StatusBar/";

        /// <summary>Room RT1's draws with the seed 7, in order.</summary>
        static readonly int[] Draws = { 23, 30, 24, 7, 33, 15, 19, 36, 3, 20 };

        /// <summary>
        /// Opening the game requires a logged-in player; the wait passes once the scene is shown
        /// and the status bar has a message, with a limit of 10.
        /// </summary>
        static void Enter(TestSession s)
        {
            Assert.True(s.Login("player1", "pass1"));
            s.Do("click Canvas/Lobby/Panel/Games/RT1");
            Assert.True(s.Until(() => s.Shown("Canvas/GameR") && s.Text(Bar + "MsgTxt") != string.Empty, 10), "the game did not open");
        }

        /// <summary>Waits for a round that still has a second or more for bets.</summary>
        static void UntilBettingOpens(TestSession s)
        {
            // In an 8-second round whose first 2 seconds take bets, a timer of 7 or 8 means
            // betting is still open, and the blocker must also be hidden or clicks on the table
            // are swallowed.
            Assert.True(s.Until(() => s.Number(Bar + "TimerTxt") >= 7 && !s.Shown(G + "Table/ButtonBlocker"), 40), "no round opened for bets");
        }

        /// <summary>A number's cell, under Left, Mid or Right by its dozen; null for a group.</summary>
        static string Cell(string spot)
        {
            int n;
            // Groups such as "1-2", "C1" or "RED" don't parse as numbers and have no cell of their
            // own.
            if (!int.TryParse(spot, out n))
            {
                return null;
            }
            // 0 and 37 sit right under Numbers; 1..12 sit under Left, 13..24 under Mid and 25..36
            // under Right, so 23 gives (23 - 1) / 12 = 1, "Mid/", and the path ends in "Mid/
            // (23)".
            string block = n == 0 || n == 37 ? string.Empty : new[] { "Left/", "Mid/", "Right/" }[(n - 1) / 12];
            return Table + block + " (" + n + ")";
        }

        static string Spot(string spot)
        {
            // A number's button is a child named after it inside its cell, such as ".../Mid/
            // (23)/23"; a group's button lies straight under Numbers, such as ".../Numbers/1-2".
            return Cell(spot) != null ? Cell(spot) + "/" + spot : Table + spot;
        }

        /// <summary>The stake a spot's chip shows, empty while it has none.</summary>
        static string Chips(TestSession s, string spot)
        {
            // A number's stake shows on a cloned BetChip inside its cell, and a group's stake
            // shows on a sibling named after the group plus "CV", so "RED" reads "REDCV".
            string chip = Cell(spot) != null ? Cell(spot) + "/BetChip(Clone)" : Table + spot + "CV";
            // A hidden chip reads as an empty string, which is what the tests compare against for
            // "no stake".
            return s.Shown(chip) ? s.Text(chip + "/Text") : string.Empty;
        }

        static void Click(TestSession s, params string[] spots)
        {
            foreach (string spot in spots)
            {
                // The path is quoted because cell names contain a space, as in " (23)".
                s.Do("click \"" + Spot(spot) + "\"");
            }
        }

        /// <summary>The draw to come: the one after those the history shows.</summary>
        static int NextDraw(TestSession s)
        {
            // Rows filled in the history give the number of draws so far; with three rows filled
            // the next draw is Draws[3], which is 7.
            return Draws[Enumerable.Range(0, 10).Count(i => s.Text(G + "History/Row" + i + "/Number") != string.Empty)];
        }

        /// <summary>
        /// The groups that cover n (1..36): split, street, corner, line, dozen, column, odd or even.
        /// </summary>
        static string[] GroupsOf(int n)
        {
            // Street is the first number of n's row of three: for 23, (23 - 1) % 3 = 1, so street
            // 22 gives 22-23-24.
            int street = n - (n - 1) % 3;
            // A number in the third column can't start a corner, so it uses its left neighbour: 24
            // becomes 23, giving 23-24-26-27.
            int corner = n % 3 == 0 ? n - 1 : n;
            // A corner that would start at 34 or 35 runs past 36, so it moves one row back: 35
            // gives 32-33-35-36.
            corner = corner > 33 ? corner - 3 : corner;
            // The line covers two streets, so the last street, 34, moves back to 31 and gives
            // 31..36.
            int line = street > 31 ? street - 3 : street;
            // For 23 this gives "23-24", "22-23-24", "23-24-26-27", "22-23-24-25-26-27", "C2",
            // "R2" and "ODD"; the split pairs n with its right neighbour, or with its left
            // neighbour in the third column.
            return new[]
            {
                n % 3 == 0 ? (n - 1) + "-" + n : n + "-" + (n + 1),
                string.Join("-", Enumerable.Range(street, 3)),
                string.Join("-", new[] { corner, corner + 1, corner + 3, corner + 4 }),
                string.Join("-", Enumerable.Range(line, 6)),
                "C" + ((n - 1) / 12 + 1),
                "R" + ((n - 1) % 3 + 1),
                n % 2 == 0 ? "EVEN" : "ODD"
            };
        }

        [Fact]
        public void EnteringShowsBalanceRoomCountdownHistoryAndInfoAndClosesToTheLobby()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                Assert.True(s.Login("player1", "pass1"));
                // the room's first draw comes 8 s after the server starts
                s.WaitForServerTime(9);
                s.Do("click Canvas/Lobby/Panel/Games/RT1");
                // Waiting for server time 9 leaves exactly one draw behind, so row 0 must hold
                // Draws[0] and row 1 must stay empty.
                Assert.True(s.Until(() => s.Shown("Canvas/GameR") && s.Text(G + "History/Row0/Number") == Draws[0].ToString(), 10));
                Assert.NotEqual(string.Empty, s.Text(G + "History/Row0/Time"));
                Assert.Equal(string.Empty, s.Text(G + "History/Row1/Number"));
                Assert.Equal(s.Server.BalanceOf("player1"), s.Number(Bar + "BalanceTxt"));
                Assert.Equal(s.Server.BalanceOf("player1"), s.HeaderBalance());
                // the game names itself on the header's game tab; the header stays hidden and the
                // lobby tab disabled while it shows
                Assert.Equal("JEETO VIP 36 TIMER", s.Text("Canvas/Header/Tabs/TripleChanceTab/Text"));
                // An alpha of 0 is how the header is hidden while the game is open.
                Assert.Equal(0f, s.Find("Canvas/Header").GetComponent<CanvasGroup>().alpha);
                Assert.False(s.Find("Canvas/Header/Tabs/LobbyTab").GetComponent<Button>().IsInteractable());

                UntilBettingOpens(s);
                string room = s.Text(Bar + "RoomIdTxt");
                Assert.NotEqual(string.Empty, room);
                // The timer is read before the info panel opens; after 1.2 seconds it must have
                // fallen by at least one, which shows that the countdown keeps running behind the
                // panel.
                int left = s.Number(Bar + "TimerTxt");
                s.Do("click " + G + "Buttons/InfoButton");
                Assert.True(s.Shown(G + "InfoPanel/RulesCont"));
                s.Do("click " + G + "InfoPanel/CloseButton");
                Assert.False(s.Shown(G + "InfoPanel"));
                s.Do("wait 1.2");
                Assert.InRange(s.Number(Bar + "TimerTxt"), 1, left - 1);

                s.Do("click " + G + "Buttons/ExitButton");
                // Find returns null once the game scene is gone, which proves that the game closed
                // and was not only hidden.
                Assert.True(s.Until(() => s.Shown("Canvas/Lobby") && s.Find("Canvas/GameR") == null, 10), "the game did not close to the lobby");
                Assert.Contains(s.Server.Received, r => r.Cmd == "close_game");
                Assert.True(s.Find("Canvas/Header/Tabs/LobbyTab").GetComponent<Button>().IsInteractable());
            }
        }

        [Fact]
        public void BetsOnANumberAndItsGroupsAreSentWonAndShownAndTheNextRoundOpens()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                Enter(s);
                UntilBettingOpens(s);
                // The seed lets the draw be known before betting, so every bet below on the draw
                // and its groups is meant to win.
                int draw = NextDraw(s);
                string[] groups = GroupsOf(draw);
                string room = s.Text(Bar + "RoomIdTxt");
                int before = s.Number(Bar + "BalanceTxt");

                s.Do("click " + G + "Chips/Chip10");
                // The bet on 0 is meant to lose. With the draw and its seven groups it makes 9
                // chips of 10, the 90 in play.
                Click(s, draw.ToString(), "0");
                Click(s, groups);
                Assert.Equal("10", Chips(s, draw.ToString()));
                Assert.All(groups, group => Assert.Equal("10", Chips(s, group)));
                Assert.Equal("90", s.Text(Bar + "InPlayTxt"));
                Assert.Equal(before - 90, s.Number(Bar + "BalanceTxt"));
                Assert.Equal(before - 90, s.HeaderBalance());

                // sent at stop_betting and accepted: the numbers by seat, the groups with their seats
                Assert.True(s.Until(() => s.Text(Bar + "MsgTxt") == "Your bet have been accepted", 10), "the bet was not accepted");
                // Single also asserts that exactly one bet message reached the server for the
                // round.
                JArray bets = (JArray)JObject.Parse(s.Server.Received.Single(r => r.Cmd == "bet").Params)["bets"];
                // Number bets carry a single "seat", group bets a "seats" array, so the filter
                // splits the two kinds; both sides are sorted so the order sent doesn't matter.
                Assert.Equal(new[] { "0=10", draw + "=10" }, bets.Where(b => b["seat"] != null).Select(b => (string)b["seat"] + "=" + (int)b["bet"]).OrderBy(x => x));
                Assert.Equal(groups.OrderBy(x => x), bets.Where(b => b["seats"] != null).Select(b => (string)b["group_id"]).OrderBy(x => x));
                // The split's seats, joined in the order sent, must spell its group id, such as
                // "23-24".
                Assert.Equal(groups[0], string.Join("-", bets.Single(b => (string)b["group_id"] == groups[0])["seats"].Select(x => (string)x["seat"])));
                Assert.Equal(before - 90, s.Server.BalanceOf("player1"));

                // the wheel turns, and the ball comes to lie in the drawn number's pocket
                Assert.True(s.Until(() => s.Text(G + "WheelPanel/Result") == draw.ToString(), 20), "the draw was not shown");
                Assert.NotNull(s.Find(G + "WheelPanel/Wheel/P" + draw + "/Ball"));
                Assert.NotEqual(0f, s.Find(G + "WheelPanel/Wheel").transform.eulerAngles.z);
                Assert.True(s.Shown(G + "Table/WinMarker"));
                Assert.Equal("YOU WIN", s.Text(Bar + "MsgTxt"));
                // straight 36x, split 18x, street 12x, corner 9x, line 6x, dozen and column 3x, even money 2x
                Assert.True(s.Shown(G + "WinDialog"));
                // The payout multiplies each 10 by the listed rate: 360 + 180 + 120 + 90 + 60 + 30
                // + 30 + 20 = 890, and the bet on 0 pays nothing.
                Assert.Equal("890.00", s.Text(G + "WinDialog/WinTxt"));
                Assert.Equal(before - 90 + 890, s.Number(Bar + "BalanceTxt"));
                Assert.Equal(before - 90 + 890, s.HeaderBalance());
                Assert.Equal(before - 90 + 890, s.Server.BalanceOf("player1"));
                Assert.Equal(draw.ToString(), s.Text(G + "History/Row0/Number"));

                // the next round
                UntilBettingOpens(s);
                Assert.Equal("Place your chips", s.Text(Bar + "MsgTxt"));
                // Each round gets a new room id, so the id taken before betting must have changed.
                Assert.NotEqual(room, s.Text(Bar + "RoomIdTxt"));
                Assert.False(s.Shown(G + "WinDialog"));
                Assert.Equal(string.Empty, Chips(s, draw.ToString()));
                Assert.Equal(string.Empty, Chips(s, groups[0]));
                Assert.Equal("0", s.Text(Bar + "InPlayTxt"));

                // Repeat puts the last round's bets back
                s.Do("click " + G + "Buttons/RepeatButton");
                Assert.Equal("10", Chips(s, draw.ToString()));
                Assert.All(groups, group => Assert.Equal("10", Chips(s, group)));
                Assert.Equal("90", s.Text(Bar + "InPlayTxt"));
            }
        }

        [Fact]
        public void ChipsOddsGroupBetsUndoDoubleClearAndLimitsWorkOnTheTable()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                Enter(s);
                s.Do("click " + G + "Chips/Chip20");
                // Choosing a chip moves the shared highlight onto its position and turns on only
                // that chip's Highlight.
                Assert.Equal(s.Find(G + "Chips/Chip20").transform.localPosition, s.Find(G + "Chips/ChipHighLight").transform.localPosition);
                Assert.True(s.Shown(G + "Chips/Chip20/Highlight"));
                Assert.False(s.Shown(G + "Chips/Chip2/Highlight"));

                // the odds of each kind of spot while the pointer is on it
                string[] spots = { "7", "1-2", "1-2-3", "1-2-4-5", "0-37-1-2-3", "1-2-3-4-5-6", "C1", "R1", "RED" };
                // The odds line up with spots by index, one kind of bet per entry: straight,
                // split, street, corner, five-number, line, dozen, column and even money.
                string[] odds = { "35:1", "17:1", "11:1", "8:1", "6:1", "5:1", "2:1", "2:1", "1:1" };
                for (int i = 0; i < spots.Length; i++)
                {
                    s.Do("hover \"" + Spot(spots[i]) + "\"");
                    Assert.EndsWith("With Odds " + odds[i], s.Text(Bar + "SplitIndicatorTxt"));
                }
                s.Do("unhover");
                Assert.Equal(string.Empty, s.Text(Bar + "SplitIndicatorTxt"));

                UntilBettingOpens(s);
                int before = s.Number(Bar + "BalanceTxt");
                // The 9 spots at 20 each make 180, and the second click on "1-2" brings that spot
                // to 40 and the total to 200.
                Click(s, spots);
                Click(s, "1-2");
                Assert.Equal("40", Chips(s, "1-2"));
                Assert.All(spots.Where(x => x != "1-2"), spot => Assert.Equal("20", Chips(s, spot)));
                Assert.Equal("200", s.Text(Bar + "InPlayTxt"));

                // the right click takes the spot's stake back
                s.Do("rclick \"" + Spot("1-2") + "\"");
                Assert.Equal(string.Empty, Chips(s, "1-2"));
                Assert.Equal("160", s.Text(Bar + "InPlayTxt"));
                Assert.Equal(before - 160, s.Number(Bar + "BalanceTxt"));

                // Double doubles each remaining stake, from 20 to 40, so 160 becomes 320.
                s.Do("click " + G + "Buttons/DoubleButton");
                Assert.Equal("40", Chips(s, "7"));
                Assert.Equal("40", Chips(s, "RED"));
                Assert.Equal("320", s.Text(Bar + "InPlayTxt"));

                s.Do("click " + G + "Buttons/ClearButton");
                Assert.All(spots, spot => Assert.Equal(string.Empty, Chips(s, spot)));
                Assert.Equal("0", s.Text(Bar + "InPlayTxt"));
                Assert.Equal(before, s.Number(Bar + "BalanceTxt"));

                // a spot takes 5000 at most; past the balance neither a number nor a group finds points
                s.Do("click " + G + "Chips/Chip100");
                // 51 chips of 100 would make 5100, so the last click is refused at the 5000 cap
                // and shows the limit message.
                for (int i = 0; i < 51; i++)
                {
                    Click(s, "1");
                }
                Assert.Equal("5000", Chips(s, "1"));
                Assert.Equal("Maximum bet limit reached", s.Text(Bar + "MsgTxt"));
                // These clicks spend what the balance has left, up to another 5000, so the balance
                // must end at 0.
                for (int i = 0; i < 50; i++)
                {
                    Click(s, "2");
                }
                Assert.Equal(0, s.Number(Bar + "BalanceTxt"));
                // With nothing left, neither a number nor a group gets a chip, and the status bar
                // asks for a top-up.
                Click(s, "3", "EVEN");
                Assert.Equal(string.Empty, Chips(s, "3"));
                Assert.Equal(string.Empty, Chips(s, "EVEN"));
                Assert.Equal("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT", s.Text(Bar + "MsgTxt"));
            }
        }
    }
}
