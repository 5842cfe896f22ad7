using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// 16 Cards played from the lobby in room SC1: cards "XY", X the rank and Y the suit, suit
    /// groups R0..R3 and rank groups C0..C3; short rounds of 8 seconds, of which the first 2 take
    /// bets, and the server's seed 7, so the draws are known.
    /// </summary>
    public class SC1Tests
    {
        const string G = "Canvas/Game16C/";
        const string Table = G + "Table/";
        const string Header = "Canvas/Header/Bar/Balance/BalChipTxt";

        /// <summary>Room SC1's draws with the seed 7, in order.</summary>
        static readonly string[] Draws = { "21", "03", "10", "30", "33", "22", "22", "33" };

        static void Enter(TestSession s, double serverTime = 0)
        {
            Assert.True(s.Login("player1", "pass1"));
            s.WaitForServerTime(serverTime);
            s.Do("click Canvas/Lobby/Panel/Games/SC1");
            Assert.True(s.Until(() => s.Shown("Canvas/Game16C"), 10), "the game did not open");
        }

        static int Bar(TestSession s, string text) => s.Number(G + "StatusBar/" + text);

        static string Msg(TestSession s) => s.Text(G + "StatusBar/MsgTxt");

        static string Stake(TestSession s, string seatOrGroup) => s.Text(Table + seatOrGroup + "/Stake/Text");

        static Image Image(TestSession s, string path) => s.Find(G + path).GetComponent<Image>();

        static string Anim(TestSession s, string path) => s.Find(G + path).GetComponent<Animator>().stateName;

        /// <summary>Waits for a round that still has a second or more for bets.</summary>
        static void UntilBettingOpens(TestSession s)
        {
            Assert.True(s.Until(() => Bar(s, "TimerTxt") >= 7 && !s.Shown(Table + "ButtonBlocker"), 40), "no round opened for bets");
        }

        [Fact]
        public void EnteringAfterTheFirstDrawShowsBalanceRoomCountdownHistoryAndInfoAndTheExitClosesToTheLobby()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                Enter(s, 9);
                Assert.True(s.Until(() => Image(s, "History/Card0").sprite != null, 10));
                Assert.Equal("card" + Draws[0], Image(s, "History/Card0").sprite.name);
                Assert.False(Image(s, "History/Card1").enabled);
                Assert.Equal(s.Server.BalanceOf("player1"), s.Number(Header));
                Assert.Equal(s.Number(Header), Bar(s, "BalanceTxt"));
                Assert.NotEqual(string.Empty, s.Text(G + "StatusBar/RoomIdTxt"));

                UntilBettingOpens(s);
                int left = Bar(s, "TimerTxt");
                s.Do("click " + G + "Buttons/InfoButton");
                Assert.True(s.Shown(G + "InfoPanel/GameHistoryCont"));
                s.Do("wait 1.2");
                Assert.InRange(Bar(s, "TimerTxt"), 1, left - 1);
                s.Do("click " + G + "InfoPanel/CloseButton");
                Assert.False(s.Shown(G + "InfoPanel"));

                s.Do("click " + G + "Buttons/ExitButton");
                Assert.True(s.Until(() => s.Shown("Canvas/Lobby") && s.Find("Canvas/Game16C") == null, 10), "the game did not close to the lobby");
                Assert.Contains(s.Server.Received, r => r.Cmd == "close_game");
            }
        }

        [Fact]
        public void CardSuitAndRankBetsUndoDoubleClearAndTheLimitAndBalanceMessages()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                Enter(s);
                UntilBettingOpens(s);
                int before = s.Number(Header);
                s.Do("click " + G + "Chips/Chip10");

                // suit 1 is 01, 11, 21, 31; rank 0 is 00, 01, 02, 03; a group shows its chip once all its cards hold one
                s.Do("click " + Table + "00");
                s.Do("click " + Table + "Rows/R1");
                s.Do("click " + Table + "Columns/C0");
                Assert.Equal(new[] { "20", "20", "10", "10", "10" }, new[] { "00", "01", "31", "02", "03" }.Select(x => Stake(s, x)));
                Assert.Equal("10", Stake(s, "Rows/R1"));
                Assert.Equal("10", Stake(s, "Columns/C0"));
                Assert.Equal(90, Bar(s, "InPlayTxt"));
                Assert.Equal(before - 90, s.Number(Header));

                // a right click on a card takes back its last step, here rank 0's chip; on a group, its chip from each card
                s.Do("rclick " + Table + "01");
                Assert.Equal("10", Stake(s, "01"));
                Assert.Equal("Play", Stake(s, "Columns/C0"));
                s.Do("rclick " + Table + "Rows/R1");
                Assert.Equal(new[] { "Play", "Play" }, new[] { "01", "31" }.Select(x => Stake(s, x)));
                Assert.Equal("Play", Stake(s, "Rows/R1"));
                Assert.Equal(40, Bar(s, "InPlayTxt"));

                s.Do("click " + G + "Buttons/DoubleButton");
                Assert.Equal("40", Stake(s, "00"));
                Assert.Equal(80, Bar(s, "InPlayTxt"));
                s.Do("click " + G + "Buttons/ClearButton");
                Assert.Equal("Play", Stake(s, "00"));
                Assert.Equal(before, s.Number(Header));

                // a card takes 5000 at most; with the balance spent neither a card nor a rank finds points
                s.Do("click " + G + "Chips/Chip100");
                for (int i = 0; i < 51; i++)
                {
                    s.Do("click " + Table + "00");
                }
                Assert.Equal("5000", Stake(s, "00"));
                Assert.Equal("Maximum bet limit reached", Msg(s));
                for (int i = 0; i < 50; i++)
                {
                    s.Do("click " + Table + "01");
                }
                Assert.Equal(0, s.Number(Header));
                s.Do("click " + Table + "02");
                Assert.Equal("Play", Stake(s, "02"));
                Assert.Equal("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT", Msg(s));
                s.Do("click " + Table + "Columns/C3");
                Assert.Equal("Play", Stake(s, "30"));
            }
        }

        [Fact]
        public void BetsAreSentAcceptedDrawnWonShownAndRepeatedInTheNextRound()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                Enter(s);
                UntilBettingOpens(s);
                string draw = Draws[Enumerable.Range(0, 10).Count(i => Image(s, "History/Card" + i).enabled)];
                string room = s.Text(G + "StatusBar/RoomIdTxt");
                int before = s.Number(Header);

                // the drawn card and its suit
                s.Do("click " + G + "Chips/Chip10");
                s.Do("click " + Table + draw);
                s.Do("click " + Table + "Rows/R" + draw[1]);
                Assert.Equal(50, Bar(s, "InPlayTxt"));

                Assert.True(s.Until(() => Msg(s) == "Your bet have been accepted", 10), "the bet was not accepted");
                JArray bets = (JArray)JObject.Parse(s.Server.Received.Single(r => r.Cmd == "bet").Params)["bets"];
                Assert.Equal(Enumerable.Range(0, 4).Select(x => x + draw.Substring(1)).Select(x => x + "=" + (x == draw ? 20 : 10)).OrderBy(x => x),
                    bets.Select(b => (string)b["seat"] + "=" + (int)b["bet"]).OrderBy(x => x));
                Assert.Equal(before - 50, s.Server.BalanceOf("player1"));

                // the wheel spins, then stops on the drawn card, which is highlighted and pays 20 x 15
                Assert.True(s.Until(() => Anim(s, "Wheel/CenterWheel") == "spin", 10), "the wheel did not spin");
                Assert.True(s.Until(() => Anim(s, "Wheel/CenterWheel") == draw, 5), "the wheel did not stop on the draw");
                Assert.Equal("card" + draw, Image(s, "Result/Card").sprite.name);
                Assert.Equal("WinAnim", Anim(s, "Table/" + draw));
                Assert.True(s.Shown(G + "Highlight/Frame"));
                Assert.Equal("YOU WIN", Msg(s));
                Assert.Equal(300, Bar(s, "WinTxt"));
                Assert.Equal(before - 50 + 300, s.Number(Header));
                Assert.Equal(before - 50 + 300, Bar(s, "BalanceTxt"));
                Assert.Equal(before - 50 + 300, s.Server.BalanceOf("player1"));
                Assert.Equal("card" + draw, Image(s, "History/Card0").sprite.name);

                // the next round clears the table; Repeat puts the last round's bets back
                UntilBettingOpens(s);
                Assert.Equal("Place your chips", Msg(s));
                Assert.NotEqual(room, s.Text(G + "StatusBar/RoomIdTxt"));
                Assert.False(s.Shown(G + "Highlight/Frame"));
                Assert.Equal("Play", Stake(s, draw));
                s.Do("click " + G + "Buttons/RepeatButton");
                Assert.Equal("20", Stake(s, draw));
                Assert.Equal(50, Bar(s, "InPlayTxt"));
            }
        }
    }
}
