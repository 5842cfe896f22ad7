using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// Jeeto Joker 3 (room JJ3) played from the lobby: short rounds of 8 seconds, of which the first
    /// 2 take bets, and the server's seed 7, so the first draw is known. There is no test of the
    /// lobby and game tabs: the game hides the header with its tabs, and closes through its own
    /// exit button.
    /// </summary>
    public class JJ3Tests
    {
        const string G = "Canvas/GameJJ3/";
        const string Table = G + "Table/";
        const string FirstDraw = "00";

        static void Enter(TestSession s, UIManager.InputType input = UIManager.InputType.Mouse)
        {
            Assert.True(s.Login("player1", "pass1"));
            // the inspector's input mode, read as the game's cards come up
            UIManager.Instance.inputType = input;
            s.Do("click Canvas/Lobby/Panel/Games/JJ3");
            Assert.True(s.Until(() => s.Shown("Canvas/GameJJ3"), 10), "the game did not open");
        }

        static int Timer(TestSession s) => s.Number(G + "StatusBar/TimerTxt");

        static string Bar(TestSession s, string text) => s.Text(G + "StatusBar/" + text);

        static string Stake(TestSession s, string seatOrGroup) => s.Text(Table + seatOrGroup + "/Stake/Value");

        static Image Image(TestSession s, string path) => s.Find(G + path).GetComponent<Image>();

        static Animator Anim(TestSession s, string path) => s.Find(G + path).GetComponent<Animator>();

        static int Bets(TestSession s) => s.Server.Received.Count(r => r.Cmd == "bet");

        /// <summary>Waits for a round that still has a second or more for bets.</summary>
        static void UntilBettingOpens(TestSession s)
        {
            Assert.True(s.Until(() => Timer(s) >= 7 && !s.Shown(Table + "ButtonBlocker"), 40), "no round opened for bets");
        }

        [Fact]
        public void EnteringShowsBalanceRoomCountdownAndHistoryTheInfoPanelOpensAndTheExitClosesToTheLobby()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                // entered after the room's first draw, 8 s after the server starts, and before its second
                s.WaitForServerTime(9);
                Enter(s);
                Assert.True(s.Until(() => Image(s, "History/Card0").sprite != null, 10), "no history shown");
                Assert.Equal("card" + FirstDraw, Image(s, "History/Card0").sprite.name);
                Assert.NotEqual(string.Empty, s.Text(G + "History/Card0/Time"));
                Assert.False(Image(s, "History/Card1").enabled);
                Assert.Equal(s.Server.BalanceOf("player1"), s.HeaderBalance());
                Assert.Equal(s.HeaderBalance(), s.Number(G + "StatusBar/BalanceTxt"));
                Assert.NotEqual(string.Empty, Bar(s, "RoomIdTxt"));

                UntilBettingOpens(s);
                int left = Timer(s);
                s.Do("click " + G + "Buttons/InfoButton");
                Assert.True(s.Shown(G + "InfoPanel/GameHistoryCont"));
                s.Do("click " + G + "InfoPanel/RulesButton");
                Assert.True(s.Shown(G + "InfoPanel/RulesCont"));
                s.Do("wait 1.2");
                Assert.InRange(Timer(s), 1, left - 1);
                s.Do("click " + G + "InfoPanel/CloseButton");
                Assert.False(s.Shown(G + "InfoPanel"));

                s.Do("click " + G + "Buttons/ExitButton");
                Assert.True(s.Until(() => s.Shown("Canvas/Lobby") && s.Find("Canvas/GameJJ3") == null, 10), "the game did not close to the lobby");
                Assert.Contains(s.Server.Received, r => r.Cmd == "close_game");
            }
        }

        [Fact]
        public void CardAndGroupBetsUndoDoubleClearAndBetsPastTheLimitOrTheBalanceShowTheirMessages()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                Enter(s);
                UntilBettingOpens(s);
                int before = s.HeaderBalance();
                s.Do("click " + G + "Chips/Chip10");

                // row 1 is 01, 11, 21; column 0 is 00, 01, 02, 03; a group shows its chip once all its cards hold one
                s.Do("click " + Table + "00");
                s.Do("click " + Table + "00");
                s.Do("click " + Table + "Rows/R1");
                s.Do("click " + Table + "Columns/C0");
                Assert.Equal(new[] { "30", "20", "10", "10", "10", "10" }, new[] { "00", "01", "11", "21", "02", "03" }.Select(x => Stake(s, x)));
                Assert.Equal("10", Stake(s, "Rows/R1"));
                Assert.Equal("10", Stake(s, "Columns/C0"));
                Assert.Equal("90", Bar(s, "InPlayTxt"));
                Assert.Equal(before - 90, s.HeaderBalance());

                // a right click on a card takes back its last step, here column 0's chip
                s.Do("rclick " + Table + "01");
                Assert.Equal("10", Stake(s, "01"));
                Assert.Equal(string.Empty, Stake(s, "Columns/C0"));
                // on a group, its last chip from each of its cards
                s.Do("rclick " + Table + "Rows/R1");
                Assert.Equal(new[] { string.Empty, string.Empty, string.Empty }, new[] { "01", "11", "21" }.Select(x => Stake(s, x)));
                Assert.Equal(string.Empty, Stake(s, "Rows/R1"));
                Assert.Equal("50", Bar(s, "InPlayTxt"));

                // with no last round to repeat, Double keeps the shared place
                Assert.False(s.Shown(G + "Buttons/RepeatButton"));
                s.Do("click " + G + "Buttons/DoubleButton");
                Assert.Equal("60", Stake(s, "00"));
                Assert.Equal("20", Stake(s, "03"));
                Assert.Equal("100", Bar(s, "InPlayTxt"));
                Assert.Equal(before - 100, s.HeaderBalance());

                s.Do("click " + G + "Buttons/ClearButton");
                Assert.Equal(string.Empty, Stake(s, "00"));
                Assert.Equal("0", Bar(s, "InPlayTxt"));
                Assert.Equal(before, s.HeaderBalance());
                Assert.True(s.Shown(G + "Buttons/DoubleButton"));

                // a card takes 5000 at most; another card spends the other 5000, then neither a
                // card nor a column finds points
                s.Do("click " + G + "Chips/Chip100");
                for (int i = 0; i < 51; i++)
                {
                    s.Do("click " + Table + "00");
                }
                Assert.Equal("5000", Stake(s, "00"));
                Assert.Equal("Maximum bet limit reached", Bar(s, "MsgTxt"));
                for (int i = 0; i < 50; i++)
                {
                    s.Do("click " + Table + "01");
                }
                Assert.Equal(0, s.HeaderBalance());
                s.Do("click " + Table + "Columns/C2");
                Assert.Equal(string.Empty, Stake(s, "20"));
                Assert.Equal("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT", Bar(s, "MsgTxt"));
                s.Do("click " + Table + "02");
                Assert.Equal(string.Empty, Stake(s, "02"));
            }
        }

        [Fact]
        public void ACardsUndoTakesItsNewestStepAfterAnEarlierUndoOrAChipPastItsLimit()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                Enter(s);
                UntilBettingOpens(s);
                s.Do("click " + G + "Chips/Chip10");
                // row 0 is 00, 10, 20: the card takes back row 0's chip, then holds its own on top of row 0's next one
                s.Do("click " + Table + "00");
                s.Do("click " + Table + "Rows/R0");
                s.Do("rclick " + Table + "00");
                s.Do("click " + Table + "Rows/R0");
                s.Do("click " + Table + "00");
                s.Do("rclick " + Table + "00");
                Assert.Equal("20", Stake(s, "00"));
                Assert.Equal("10", Stake(s, "Rows/R0"));

                // a chip refused past the card's limit is no step, so the undo takes row 0's chip
                s.Do("click " + G + "Buttons/ClearButton");
                s.Do("click " + G + "Chips/Chip100");
                for (int i = 0; i < 49; i++)
                {
                    s.Do("click " + Table + "00");
                }
                s.Do("click " + G + "Chips/Chip10");
                s.Do("click " + Table + "Rows/R0");
                s.Do("click " + G + "Chips/Chip100");
                s.Do("click " + Table + "00");
                Assert.Equal("Maximum bet limit reached", Bar(s, "MsgTxt"));
                s.Do("rclick " + Table + "00");
                Assert.Equal("4900", Stake(s, "00"));
                Assert.Equal(string.Empty, Stake(s, "Rows/R0"));
            }
        }

        [Fact]
        public void BetsAreSentAtStopBettingAcceptedDrawnWonShownThenRepeatedAndSentWithTheBetButton()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                Enter(s);
                UntilBettingOpens(s);
                string room = Bar(s, "RoomIdTxt");
                int before = s.HeaderBalance();

                // every card holds 10: the drawn one pays 10 x 11
                s.Do("click " + G + "Chips/Chip10");
                for (int y = 0; y < 4; y++)
                {
                    s.Do("click " + Table + "Rows/R" + y);
                }
                Assert.Equal("120", Bar(s, "InPlayTxt"));
                Assert.True(s.Until(() => Bar(s, "MsgTxt") == "Your bet have been accepted", 10), "the bet was not accepted");
                JArray bets = (JArray)JObject.Parse(s.Server.Received.Single(r => r.Cmd == "bet").Params)["bets"];
                Assert.Equal(12, bets.Count(b => (int)b["bet"] == 10));
                Assert.Equal(before - 120, s.Server.BalanceOf("player1"));

                // the wheel spins, then stops on the drawn card, which is shown, highlighted and won
                Assert.True(s.Until(() => Anim(s, "Wheel/CenterWheel").stateName == "spin", 10), "the wheel did not spin");
                Assert.True(s.Until(() => Anim(s, "Wheel/CenterWheel").stateName != "spin", 5), "the wheel did not stop");
                string draw = Anim(s, "Wheel/CenterWheel").stateName;
                Assert.Equal("card" + draw, Image(s, "Result/Card").sprite.name);
                Assert.Equal("card" + draw, Image(s, "History/Card0").sprite.name);
                Assert.True(s.Shown(G + "Highlight/Frame"));
                Assert.Equal(s.Find(Table + draw).transform.position, s.Find(G + "Highlight/Frame").transform.position);
                Assert.True(Anim(s, "Table/" + draw + "/Bet").enabled);
                Assert.Equal("YOU WIN", Bar(s, "MsgTxt"));
                Assert.Equal("110", Bar(s, "WinTxt"));
                Assert.Equal(before - 10, s.HeaderBalance());
                Assert.Equal(before - 10, s.Number(G + "StatusBar/BalanceTxt"));
                Assert.Equal(before - 10, s.Server.BalanceOf("player1"));

                // the next round clears the table, and Repeat takes Double's place until it puts the
                // last round's bets back
                UntilBettingOpens(s);
                Assert.Equal("Place your chips", Bar(s, "MsgTxt"));
                Assert.NotEqual(room, Bar(s, "RoomIdTxt"));
                Assert.Equal(string.Empty, Stake(s, draw));
                Assert.Equal("0", Bar(s, "InPlayTxt"));
                Assert.False(s.Shown(G + "Buttons/DoubleButton"));
                s.Do("click " + G + "Buttons/RepeatButton");
                Assert.Equal("10", Stake(s, draw));
                Assert.Equal("120", Bar(s, "InPlayTxt"));
                Assert.False(s.Shown(G + "Buttons/RepeatButton"));
                Assert.True(s.Shown(G + "Buttons/DoubleButton"));

                // BET sends them at once and closes the table; stop_betting sends nothing more
                s.Do("click " + G + "Buttons/BetButton");
                Assert.Equal("No More Play", Bar(s, "MsgTxt"));
                Assert.True(s.Until(() => Bets(s) == 2, 2), "BET did not send the bets");
                Assert.True(s.Until(() => Bar(s, "MsgTxt") == "Your bet have been accepted" && Timer(s) <= 4, 10), "the bet was not accepted");
                Assert.Equal(2, Bets(s));
                Assert.Equal(before - 130, s.Server.BalanceOf("player1"));
            }
        }

        [Fact]
        public void InKeyboardModeAnAmountTypedIntoACardIsItsBetAndAnEmptyFieldClearsIt()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                Enter(s, UIManager.InputType.Keyboard);
                UntilBettingOpens(s);
                int before = s.HeaderBalance();

                // a click opens the card's field in place of a bet
                s.Do("click " + Table + "00");
                Assert.True(s.Shown(Table + "00/Input/Field"));
                Assert.Equal("0", Bar(s, "InPlayTxt"));
                s.Do("type " + Table + "00/Input/Field 250");
                Assert.Equal("250", Stake(s, "00"));
                Assert.Equal(before - 250, s.HeaderBalance());

                s.Do("click " + Table + "01");
                Assert.False(s.Shown(Table + "00/Input/Field"));
                s.Do("type " + Table + "01/Input/Field 6000");
                Assert.Equal("Maximum bet limit reached", Bar(s, "MsgTxt"));
                Assert.NotEqual("6000", Stake(s, "01"));

                s.Do("type " + Table + "01/Input/Field ");
                Assert.Equal(string.Empty, Stake(s, "01"));
                Assert.Equal("250", Bar(s, "InPlayTxt"));
                Assert.Equal(before - 250, s.HeaderBalance());

                Assert.True(s.Until(() => Bar(s, "MsgTxt") == "Your bet have been accepted", 10), "the bet was not accepted");
                JArray bets = (JArray)JObject.Parse(s.Server.Received.Single(r => r.Cmd == "bet").Params)["bets"];
                Assert.Equal("00=250", string.Join(",", bets.Select(b => (string)b["seat"] + "=" + (int)b["bet"])));
            }
        }
    }
}
