/*
 * Drives room TFC1 the way a user does, through TestSession with 8-second rounds: it logs in,
 * opens the game from the lobby, clicks chips, cards, suits, ranks and buttons, then checks the
 * texts on screen and the server's received commands and balances. Small helpers build paths under
 * G and read the status bar, the instruction message, the chip labels and the wheel's angle.
 * NextDraw counts the filled score card rows to pick the next entry of Draws, so a test knows
 * which card will win before it bets. Each test first waits in UntilBettingOpens so its clicks
 * land in a round that still has betting time.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// 24 Cards (room TFC1) played from the lobby: short rounds of 8 seconds, of which the first 2
    /// take bets, and the server's seed 7, so the draws are known. A card is named by its rank
    /// digit and its suit digit.
    /// </summary>
    public class TFC1Tests
    {
        /// <summary>
        /// Root of the game's scene objects; every helper path is built by appending to it, so
        /// moving the game's canvas only needs this changed.
        /// </summary>
        const string G = "Canvas/GameTFC1/";

        /// <summary>Room TFC1's draws with the seed 7, in order.</summary>
        static readonly string[] Draws = { "33", "21", "01", "32", "42", "03", "22", "53" };

        /// <summary>
        /// Number returns -1 when the text is not a whole number, so a blank timer never passes the
        /// checks that compare it with 7 or with a range.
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
            return s.Text(G + "InstructionPanel/MsgTxt");
        }

        static string RoomId(TestSession s)
        {
            return s.Text(G + "StatusBar/RoomIdTxt");
        }

        /// <summary>Waits for a round that still has a second or more for bets.</summary>
        static void UntilBettingOpens(TestSession s)
        {
            // With an 8 s countdown, 7 or more means at least a second of betting is left; the
            // hidden ButtonBlocker is also required so table clicks are not swallowed. Gives up
            // after 30 s.
            Assert.True(s.Until(() => Timer(s) >= 7 && !s.Shown(G + "Table/ButtonBlocker"), 30), "no round opened for bets");
        }

        static string Card(string seat)
        {
            return G + "Table/Cards/" + seat;
        }

        static string Chips(TestSession s, string seat)
        {
            return s.Text(Card(seat) + "/Chip/Text");
        }

        static string[] CardsWithChips(TestSession s)
        {
            // Index i maps to rank i / 4 and suit i % 4, so 0..23 yields "00" to "53"; for
            // example, i = 9 gives "21". A card counts when its chip label is not empty.
            return Enumerable.Range(0, 24).Select(i => i / 4 + "" + i % 4).Where(c => Chips(s, c) != string.Empty).ToArray();
        }

        /// <summary>The draw to come: the one after those the score card shows.</summary>
        static string NextDraw(TestSession s)
        {
            // With one filled row the count is 1 and the result is Draws[1] = "21". Rows are
            // counted, not read, so the score card must fill from Row0 in draw order.
            return Draws[Enumerable.Range(0, 10).Count(i => s.Text(G + "ScoreCard/Row" + i + "/LuckyNo") != string.Empty)];
        }

        static float Angle(TestSession s)
        {
            // Only the z Euler angle is read; it runs from 0 to 360, which is why callers compare
            // it through Mathf.DeltaAngle.
            return s.Find(G + "Wheel/Disc").transform.eulerAngles.z;
        }

        [Fact]
        public void EnteringShowsBalanceRoomCountdownScoreCardAndInfoAndClosesToTheLobby()
        {
            DateTime start = DateTime.Now;
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                // player2 is the account the balance checks below expect to hold 500.
                Assert.True(s.Login("player2", "pass2"));
                // the room's first draw comes 8 s after the server starts
                s.Do("wait " + Math.Max(0, 9 - (DateTime.Now - start).TotalSeconds).ToString(System.Globalization.CultureInfo.InvariantCulture));
                s.Do("click Canvas/Lobby/Panel/Games/TFC1");
                // Row0 must hold the first draw and Row1 must stay empty, so the game is entered
                // after exactly one finished round.
                Assert.True(s.Until(() => s.Shown("Canvas/GameTFC1") && s.Text(G + "ScoreCard/Row0/LuckyNo") == Draws[0], 10));
                Assert.Equal("N", s.Text(G + "ScoreCard/Row0/Bonus"));
                Assert.Equal(string.Empty, s.Text(G + "ScoreCard/Row1/LuckyNo"));
                Assert.Equal(500, s.HeaderBalance());
                Assert.Equal("500", s.Text(G + "StatusBar/BalanceTxt"));
                Assert.NotEqual(string.Empty, RoomId(s));

                UntilBettingOpens(s);
                Assert.Equal("Place your chips", Msg(s));
                int left = Timer(s);
                s.Do("click " + G + "Buttons/InfoButton");
                Assert.True(s.Shown(G + "InfoPanel/GameHistoryCont"));
                s.Do("click " + G + "InfoPanel/CloseButton");
                Assert.False(s.Shown(G + "InfoPanel"));
                s.Do("wait 1.2");
                // After 1.2 s the countdown must have dropped by at least one second, while still
                // showing at least 1. This proves it kept running while the info panel was open.
                Assert.InRange(Timer(s), 1, left - 1);

                s.Do("click Canvas/Header/Bar/CloseGameButton");
                Assert.True(s.Until(() => s.Shown("Canvas/Lobby") && !s.Shown("Canvas/GameTFC1"), 10), "the game did not close to the lobby");
                Assert.Contains(s.Server.Received, r => r.Cmd == "close_game");
            }
        }

        [Fact]
        public void CardBetsAreSentWonAndShownRepeatedInTheNextRoundAndStopAtTheLimit()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("TFC1", "Canvas/GameTFC1");
                UntilBettingOpens(s);
                string draw = NextDraw(s);
                // A second card that is certain not to win, so one bet wins and one loses.
                string other = draw == "00" ? "01" : "00";
                string room = RoomId(s);
                float angle = Angle(s);
                int before = s.HeaderBalance();

                // the picked chip is the stake of a click
                s.Do("click " + G + "Chips/Chip100");
                // Chip100 then Chip10 on the same card stacks to 110; the picked chip stays
                // selected until another is clicked.
                s.Do("click " + Card(draw));
                s.Do("click " + G + "Chips/Chip10");
                s.Do("click " + Card(draw));
                s.Do("click " + Card(other));
                Assert.Equal("110", Chips(s, draw));
                Assert.Equal("10", Chips(s, other));
                Assert.Equal("120", InPlay(s));
                // The header balance drops as soon as chips are placed, before anything is sent.
                Assert.Equal(before - 120, s.HeaderBalance());

                // sent at stop_betting, a group of one card each, and accepted
                Assert.True(s.Until(() => s.Server.BalanceOf("player1") == before - 120, 10), "the bet was not accepted");
                // Only one bet command carries seats, which shows the chips are sent together once
                // and not per click.
                JArray bets = (JArray)JObject.Parse(s.Server.Received.Single(r => r.Cmd == "bet" && r.Params.Contains("seat")).Params)["bets"];
                Assert.All(bets, b => Assert.Equal("TFC_GRP1", (string)b["group_id"]));
                Assert.Equal(new[] { draw + "=110", other + "=10" }.OrderBy(x => x),
                    bets.Select(b => (string)b["seats"][0]["seat"] + "=" + (int)b["bet"]).OrderBy(x => x));

                // the wheel turns, stops on the drawn card (24 segments of 15 degrees) and the result shows
                Assert.True(s.Until(() => Mathf.Abs(Mathf.DeltaAngle(Angle(s), angle)) > 1f && s.Text(G + "Wheel/Highlight/LuckyNoTxt") == string.Empty, 15), "the wheel did not turn");
                Assert.True(s.Until(() => s.Text(G + "Wheel/Highlight/LuckyNoTxt") == draw, 10), "the draw was not highlighted");
                // The wheel has 24 segments of 15 degrees; card "33", for example, is (3 * 4 + 3)
                // * 15 = 225 degrees. The stop may be off by up to 1 degree.
                Assert.InRange(Mathf.DeltaAngle(Angle(s), ((draw[0] - '0') * 4 + draw[1] - '0') * 15f), -1f, 1f);
                Assert.True(s.Shown(Card(draw) + "/Highlight"));
                // The 110 on the drawn card pays 2420, which is 22 times the stake; the 10 on the
                // other card is lost. The balance becomes before - 120 + 2420.
                Assert.Equal("2420", s.Text(Card(draw) + "/WinPanel/WinTxt"));
                Assert.Equal("2420", s.Text(G + "Wheel/Highlight/WinTxt"));
                Assert.Equal("2420", s.Text(G + "StatusBar/WinTxt"));
                Assert.Equal("YOU WIN", Msg(s));
                Assert.Equal(before - 120 + 2420, s.HeaderBalance());
                Assert.Equal(before - 120 + 2420, s.Server.BalanceOf("player1"));
                Assert.Equal((before - 120 + 2420).ToString(), s.Text(G + "StatusBar/BalanceTxt"));
                Assert.Equal(draw, s.Text(G + "ScoreCard/Row0/LuckyNo"));

                // today's ticket is listed by its draw's number with the game's mark in the middle
                s.Do("click " + G + "Buttons/InfoButton");
                Assert.True(s.Until(() => s.Find(G + "InfoPanel/GameHistoryCont/Items").transform.childCount == 1, 10), "the history page lists nothing");
                // The entry's object name must be digits, then TFC1, then digits.
                Assert.Matches("^[0-9]+TFC1[0-9]+$", s.Find(G + "InfoPanel/GameHistoryCont/Items").transform.GetChild(0).name);
                s.Do("click " + G + "InfoPanel/CloseButton");

                // the next round
                UntilBettingOpens(s);
                Assert.Equal("Place your chips", Msg(s));
                // Each round gets a new room id, and the table and in-play total start empty.
                Assert.NotEqual(room, RoomId(s));
                Assert.Empty(CardsWithChips(s));
                Assert.Equal("0", InPlay(s));

                // Repeat puts the last round's bets back
                s.Do("click " + G + "Buttons/RepeatButton");
                Assert.Equal("110", Chips(s, draw));
                Assert.Equal("10", Chips(s, other));
                Assert.Equal("120", InPlay(s));

                // a card takes 10000 at most
                s.Do("click " + G + "Chips/Chip100");
                // After Repeat the card holds 110; each click adds 100. 98 clicks reach 110 + 9800
                // = 9910, and the 99th would pass 10000, so it is refused with the limit message.
                for (int i = 0; i < 99; i++)
                {
                    s.Do("click " + Card(draw));
                }
                Assert.Equal("9910", Chips(s, draw));
                Assert.Equal("Maximum bet limit reached", Msg(s));
            }
        }

        [Fact]
        public void RandomSuitAndRankBetsUndoDoubleClearAndBetsPastTheBalance()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                // player2 starts with 500, which the balance arithmetic in this test relies on.
                s.Enter("TFC1", "Canvas/GameTFC1", "player2", "pass2");
                UntilBettingOpens(s);
                // four cards of 100 take more than half the balance, but all of it fits
                s.Do("click " + G + "Chips/Chip100");
                s.Do("click " + G + "RandomButtons/Random4");
                string[] random = CardsWithChips(s);
                // Random4 puts the selected chip on four cards at once; 400 of 500 fits, so no
                // alert is shown.
                Assert.Equal(4, random.Length);
                Assert.All(random, c => Assert.Equal("100", Chips(s, c)));
                Assert.Equal("400", InPlay(s));
                Assert.Equal("Place your chips", Msg(s));
                Assert.False(s.Shown("Canvas/AlertDialog"));
                s.Do("click " + G + "Buttons/ClearButton");
                Assert.Empty(CardsWithChips(s));
                Assert.Equal("0", InPlay(s));
                Assert.Equal(500, s.HeaderBalance());
                s.Do("click " + G + "Chips/Chip10");

                // spades are x1, kings 2x; the king of spades gets both
                s.Do("click " + G + "Table/Suits/AS");
                s.Do("click " + G + "Table/Ranks/AK");
                // AS covers suit 1 on all six ranks and AK covers rank 2 in all four suits. Nine
                // cards get chips, and "21" is in both, so it holds 20: 10 * (6 + 4) = 100 in
                // play.
                Assert.Equal(new[] { "01", "11", "20", "21", "22", "23", "31", "41", "51" }, CardsWithChips(s));
                Assert.Equal("20", Chips(s, "21"));
                Assert.Equal("100", InPlay(s));

                // the right click takes back a group's last chips, or a card's last chip
                s.Do("rclick " + G + "Table/Ranks/AK");
                // Undoing the rank takes 10 off each of its four cards: "20" empties, "21" keeps
                // its spade chip, and 60 stays in play.
                Assert.Equal("10", Chips(s, "21"));
                Assert.Equal(string.Empty, Chips(s, "20"));
                s.Do("click " + Card("21"));
                s.Do("rclick " + Card("21"));
                Assert.Equal("10", Chips(s, "21"));
                Assert.Equal("60", InPlay(s));

                s.Do("click " + G + "Buttons/DoubleButton");
                Assert.Equal("20", Chips(s, "51"));
                Assert.Equal("120", InPlay(s));
                // Double doubles every stake, 60 to 120, and 500 - 120 = 380 is left.
                Assert.Equal(380, s.HeaderBalance());

                // a suit of 100s needs 600; then three cards of 100 leave 80 for a fourth
                s.Do("click " + G + "Chips/Chip100");
                s.Do("click " + G + "Table/Suits/AH");
                // Six cards of 100 need 600 against 380, so the whole suit is refused and nothing
                // is placed.
                Assert.Equal("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT", Msg(s));
                Assert.Equal(string.Empty, Chips(s, "00"));
                Assert.Equal(380, s.HeaderBalance());
                for (int i = 0; i < 4; i++)
                {
                    s.Do("click " + Card("00"));
                }
                Assert.Equal("300", Chips(s, "00"));
                // Three clicks fit (300, leaving 80); the fourth needs 100 and is refused.
                Assert.Equal(80, s.HeaderBalance());
            }
        }

        [Fact]
        public void UndoOnACardAndOnAGroupTakesBackTheRightSteps()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("TFC1", "Canvas/GameTFC1", "player2", "pass2");
                UntilBettingOpens(s);

                // a card's undo of a group's chip, then of its own chip, leaves the group its other chip
                s.Do("click " + G + "Chips/Chip10");
                s.Do("click " + G + "Table/Suits/AS");
                s.Do("click " + G + "Table/Suits/AS");
                // Two spade clicks put 20 on each spade; undoing on card "21" takes back one group
                // chip there, leaving 10.
                s.Do("rclick " + Card("21"));
                s.Do("click " + G + "Chips/Chip50");
                s.Do("click " + Card("21"));
                s.Do("rclick " + Card("21"));
                s.Do("click " + Card("01"));
                // "01" holds 20 from the suit plus the 50 just placed; the 50 on "21" was undone.
                Assert.Equal("70", Chips(s, "01"));
                Assert.Equal("10", Chips(s, "21"));
                s.Do("rclick " + G + "Table/Suits/AS");
                Assert.Equal("60", Chips(s, "01"));
                Assert.Equal("10", Chips(s, "11"));
                // Undoing the suit takes 10 from each spade; "21" had only 10 left, so it empties.
                Assert.Equal(string.Empty, Chips(s, "21"));
                // the card's own chip is still its last step
                s.Do("rclick " + Card("01"));
                Assert.Equal("10", Chips(s, "01"));
                // Five spades at 10 each, with "21" empty, make 50 in play.
                Assert.Equal("50", InPlay(s));

                // a click that finds too few points is no step to undo
                s.Do("click " + G + "Buttons/ClearButton");
                s.Do("click " + G + "Chips/Chip20");
                s.Do("click " + G + "Table/Suits/AS");
                s.Do("click " + G + "Chips/Chip50");
                s.Do("click " + G + "Table/Suits/AS");
                s.Do("click " + G + "Chips/Chip100");
                s.Do("click " + Card("21"));
                // 120 + 300 on the spades leaves 80, too little for a chip of 100.
                Assert.Equal("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT", Msg(s));
                s.Do("rclick " + Card("21"));
                // The refused click left no step, so the undo on "21" takes back the group's 50
                // there, leaving 20.
                Assert.Equal("20", Chips(s, "21"));
                s.Do("rclick " + G + "Table/Suits/AS");
                Assert.Equal("50", Chips(s, "01"));
                Assert.Equal(string.Empty, Chips(s, "21"));
                // The suit undo leaves 50 on each of the five other spades and none on "21": 5 *
                // 50 = 250 in play, and 500 - 250 = 250 left.
                Assert.Equal("250", InPlay(s));
                Assert.Equal(250, s.HeaderBalance());
            }
        }
    }
}
