/*
 * Drives the ABC1 card game through a TestSession by clicking its table buttons by path and
 * reading labels, sprites and outlines back, then checks them against the server's balance and
 * received commands. Button files a bet name under Singles or Groups depending on whether
 * CardValue defines it. Bet, Glows and Sprite read a button's amount, its won outline and an
 * image's sprite name. The known draws let the round test work out the coming card, its side and
 * the losing side from the score card's shown rows, so it can bet two winners and one loser and
 * check the net payout. Each test waits with UntilBettingOpens before betting and keeps its
 * session in a using block.
 */
using System;
using System.Linq;
using ABC1;
using GameServer;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// Andar Bahar Cards (room ABC1) played from the lobby: rounds of 8 seconds, of which the
    /// first 2 take bets, and the server's seed 7, so the draws are known.
    /// </summary>
    public class ABC1Tests
    {
        /// <summary>
        /// Path prefix of the ABC1 game's objects, used by every helper.
        /// </summary>
        const string G = "Canvas/GameABC/";

        /// <summary>Room ABC1's draws with the seed 7, in order: value, suit, side (0 andar).</summary>
        static readonly string[] Draws = { "0121", "0110", "0420", "0501", "0410" };

        static int Timer(TestSession s) => s.Number(G + "StatusBar/TimerTxt");
        static string InPlay(TestSession s) => s.Text(G + "StatusBar/InPlayTxt");
        static string Msg(TestSession s) => s.Text(G + "StatusBar/MsgTxt");
        /// <summary>
        /// The null-conditional gives null while an Image has no sprite, so waits that compare it
        /// to a card name just keep waiting.
        /// </summary>
        static string Sprite(TestSession s, string path) => s.Find(path).GetComponent<Image>().sprite?.name;

        static void UntilBettingOpens(TestSession s)
        {
            // Unlike AB1, open betting is read from the table's CanvasGroup: blocksRaycasts must
            // be true, together with a countdown of 7 or more in an 8-second round.
            Assert.True(s.Until(() => Timer(s) >= 7 && s.Find(G + "Table").GetComponent<UnityEngine.CanvasGroup>().blocksRaycasts, 30), "no round opened for bets");
        }

        /// <summary>A group button: the singles are named by CardValue, the others by GroupBetType.</summary>
        static string Button(string name) => G + "Table/" + (Enum.IsDefined(typeof(CardValue), name) ? "Singles/" : "Groups/") + name;

        static void Click(TestSession s, params string[] buttons)
        {
            foreach (string b in buttons)
            {
                s.Do("click " + Button(b));
            }
        }

        /// <summary>
        /// An empty amount label means the button has no bet.
        /// </summary>
        static string Bet(TestSession s, string button) => s.Text(Button(button) + "/Bet/Amount");
        /// <summary>
        /// An enabled Outline on the label is how a won button glows.
        /// </summary>
        static bool Glows(TestSession s, string button) => s.Find(Button(button) + "/Label").GetComponent<Outline>().enabled;

        [Fact]
        public void EnteringShowsBalanceRoomCountdownScoreCardAndInfoAndClosesToTheLobby()
        {
            DateTime start = DateTime.Now;
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                Assert.True(s.Login("player1", "pass1"));
                // the room's first draw comes 8 s after the server starts
                s.Do("wait " + Math.Max(0, 9 - (DateTime.Now - start).TotalSeconds).ToString(System.Globalization.CultureInfo.InvariantCulture));
                // The wait before this click makes up 9 s since start, for example 5.5 s after a
                // 3.5 s login, so the first draw is already on the score card. InvariantCulture
                // keeps the dot in that wait under any locale.
                s.Do("click Canvas/Lobby/Panel/Games/ABC1");
                Assert.True(s.Until(() => s.Shown(G + "ScoreCard/Row0") && s.Text(G + "ScoreCard/Row0/Side") == "BAHAR", 10));
                Assert.Equal("TWO_Club", Sprite(s, G + "ScoreCard/Row0/Card"));
                // Row1 staying hidden proves that only one draw has come so far.
                Assert.False(s.Shown(G + "ScoreCard/Row1"));
                Assert.Equal(s.Server.BalanceOf("player1"), s.HeaderBalance());
                // The status bar's balance must match the header and the server too.
                Assert.Equal(s.Server.BalanceOf("player1"), s.Number(G + "StatusBar/BalanceTxt"));
                Assert.NotEqual(string.Empty, s.Text(G + "StatusBar/RoomIdTxt"));

                UntilBettingOpens(s);
                int left = Timer(s);
                s.Do("click " + G + "Buttons/InfoButton");
                Assert.True(s.Shown(G + "InfoPanel/GameHistoryCont"));
                s.Do("click " + G + "InfoPanel/CloseButton");
                Assert.False(s.Shown(G + "InfoPanel"));
                s.Do("wait 1.2");
                // Opening and closing the info panel leaves the countdown running: it must be at
                // least one lower and still above zero.
                Assert.InRange(Timer(s), 1, left - 1);

                s.Do("click Canvas/Header/Bar/CloseGameButton");
                Assert.True(s.Until(() => s.Shown("Canvas/Lobby") && !s.Shown("Canvas/GameABC"), 10), "the game did not close to the lobby");
                Assert.Contains(s.Server.Received, r => r.Cmd == "close_game");
            }
        }

        [Fact]
        public void BetsAreSentAtStopBettingTheDrawIsShownAndWonAndTheNextRoundRepeatsThem()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("ABC1", "Canvas/GameABC");
                UntilBettingOpens(s);
                // Shown score card rows, Row0 to Row9, count the past draws, so the count indexes
                // the next draw in Draws; with none shown it is "0121".
                string draw = Draws[Enumerable.Range(0, 10).Count(i => s.Shown(G + "ScoreCard/Row" + i))];
                // For "0501", the code gives value (CardValue)5, suit (CardSuite)0 and side BAHAR,
                // since the last digit is 1, with ANDAR as the losing side. The sprite name is
                // value_suit.
                string value = ((CardValue)int.Parse(draw.Substring(0, 2))).ToString();
                string side = draw[3] == '0' ? "ANDAR" : "BAHAR";
                string lost = draw[3] == '0' ? "BAHAR" : "ANDAR";
                string card = value + "_" + (CardSuite)(draw[2] - '0');
                string room = s.Text(G + "StatusBar/RoomIdTxt");
                int before = s.HeaderBalance();

                s.Do("click " + G + "Chips/Chip100");
                // Puts 100 on the value, 100 on the winning side and 100 on the losing side, 300
                // in all.
                Click(s, value, side, lost);
                Assert.Equal("300", InPlay(s));

                // sent at stop_betting and accepted
                Assert.True(s.Until(() => Msg(s) == "Your bet have been accepted", 10), "the bet was not accepted");
                Received sent = s.Server.Received.Single(r => r.Cmd == "bet");
                // Both lists are sorted before comparing, so the order the bets were sent in does
                // not matter.
                Assert.Equal(new[] { lost + "=100", side + "=100", value + "=100" }.OrderBy(x => x),
                    ((JArray)JObject.Parse(sent.Params)["bets"]).Select(b => (string)b["seat"] + "=" + (int)b["bet"]).OrderBy(x => x));
                Assert.Equal(before - 300, s.Server.BalanceOf("player1"));

                // the card, the glow of the won buttons, the score card; value 12x, side 2x
                Assert.True(s.Until(() => Sprite(s, G + "Card") == card, 10), "the card was not shown");
                Assert.Equal(0, Timer(s));
                Assert.Equal(card, Sprite(s, G + "ScoreCard/Row0/Card"));
                Assert.Equal(side, s.Text(G + "ScoreCard/Row0/Side"));
                // The glow can come after the card, so it is awaited; the losing side must not
                // glow.
                Assert.True(s.Until(() => Glows(s, value) && Glows(s, side), 2), "the won bets do not glow");
                Assert.False(Glows(s, lost));
                Assert.Equal("YOU WIN", Msg(s));
                Assert.True(s.Until(() => s.Shown(G + "WinDialog"), 2), "no win dialog");
                // The win of 1400 is 100 x 12 on the value plus 100 x 2 on the side. Less the 300
                // staked, the balance ends 1100 higher.
                Assert.Equal("1400", s.Text(G + "WinDialog/WinTxt"));
                Assert.Equal(before + 1100, s.Server.BalanceOf("player1"));
                Assert.Equal(before + 1100, s.HeaderBalance());
                Assert.Equal(before + 1100, s.Number(G + "StatusBar/BalanceTxt"));

                // the next round, where Repeat puts the bets back
                UntilBettingOpens(s);
                Assert.Equal("Place your chips", Msg(s));
                Assert.NotEqual(room, s.Text(G + "StatusBar/RoomIdTxt"));
                Assert.Equal(string.Empty, Bet(s, value));
                Assert.Equal("0", InPlay(s));
                // Repeat puts back the last round's three bets of 100, so 300 is in play again.
                s.Do("click " + G + "Buttons/RepeatButton");
                Assert.Equal("100", Bet(s, value));
                Assert.Equal("100", Bet(s, lost));
                Assert.Equal("300", InPlay(s));
            }
        }

        [Fact]
        public void ChipsEachGroupBetTypeUndoDoubleAndClearWorkOnTheTable()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("ABC1", "Canvas/GameABC");
                UntilBettingOpens(s);
                int before = s.HeaderBalance();
                // Twelve group buttons get 100 each, then KING gets 20 more: 1200 + 20 = 1220 in
                // play.
                string[] each = { "KING", "SMALL", "PERFECT", "BIG", "SPADE", "HEART", "DIAMOND", "CLUB", "RED", "BLACK", "ANDAR", "BAHAR" };
                s.Do("click " + G + "Chips/Chip100");
                Click(s, each);
                Assert.All(each, b => Assert.Equal("100", Bet(s, b)));
                s.Do("click " + G + "Chips/Chip20");
                Click(s, "KING");
                Assert.Equal("120", Bet(s, "KING"));
                Assert.Equal("1220", InPlay(s));

                // the right click takes the button's bets back
                s.Do("rclick " + Button("SMALL"));
                Assert.Equal(string.Empty, Bet(s, "SMALL"));
                Assert.Equal("1120", InPlay(s));

                // Double doubles each remaining bet: KING goes from 120 to 240 and BAHAR from 100
                // to 200. The total goes from 1120 to 2240, all taken from the balance.
                s.Do("click " + G + "Buttons/DoubleButton");
                Assert.Equal("240", Bet(s, "KING"));
                Assert.Equal("200", Bet(s, "BAHAR"));
                Assert.Equal("2240", InPlay(s));
                Assert.Equal(before - 2240, s.HeaderBalance());

                // Clear empties every button and returns the 2240.
                s.Do("click " + G + "Buttons/ClearButton");
                Assert.All(each, b => Assert.Equal(string.Empty, Bet(s, b)));
                Assert.Equal("0", InPlay(s));
                Assert.Equal(before, s.HeaderBalance());
            }
        }

        [Fact]
        public void BetsPastTheLimitOrTheBalanceShowTheirMessagesAndUnsentOnesComeBackOnClosing()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("ABC1", "Canvas/GameABC");
                UntilBettingOpens(s);
                s.Do("click " + G + "Chips/Chip1000");
                // a button takes 5000 at most
                Click(s, "RED", "RED", "RED", "RED", "RED", "RED");
                Assert.Equal("5000", Bet(s, "RED"));
                Assert.Equal("Maximum bet limit reached", Msg(s));

                // Five more clicks on BLACK spend the other 5000, so the ANDAR click finds no
                // points.
                Click(s, "BLACK", "BLACK", "BLACK", "BLACK", "BLACK");
                Assert.Equal(0, s.HeaderBalance());
                Click(s, "ANDAR");
                Assert.Equal(string.Empty, Bet(s, "ANDAR"));
                Assert.Equal("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT", Msg(s));

                // Closing before the bets are sent gives the 10000 staked back, so the header
                // balance again equals the server's.
                s.Do("click Canvas/Header/Bar/CloseGameButton");
                Assert.True(s.Until(() => s.Shown("Canvas/Lobby"), 10), "the game did not close to the lobby");
                Assert.Equal(s.Server.BalanceOf("player1"), s.HeaderBalance());
            }
        }
    }
}
