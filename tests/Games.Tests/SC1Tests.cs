using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>16 Cards in room SC1: cards "XY", X the rank and Y the suit; suits Rows/R0..R3, ranks Columns/C0..C3.</summary>
    public class SC1Tests : CardTableTests
    {
        protected override string Room => "SC1";
        protected override string Scene => "Game16C";
        protected override string[] Draws => new[] { "21", "03", "10", "30", "33", "22", "22", "33" };
        protected override int Pays => 15;
        protected override int Ranks => 4;
        protected override string Card(int rank, int suit) => rank + "" + suit;
        protected override int SuitOf(string card) => card[1] - '0';
        protected override string Suit(int suit) => "Rows/R" + suit;
        protected override string Rank(int rank) => "Columns/C" + rank;
        protected override string StakeText => "Stake/Text";
        protected override string NoStake => "Play";
    }

    /// <summary>
    /// A card table of the Jeeto Joker scripts played from the lobby: its room, scene, cards and
    /// groups are the subclass's. Short rounds of 8 seconds, of which the first 2 take bets, and
    /// the server's seed 7, so the draws are known.
    /// </summary>
    public abstract class CardTableTests
    {
        protected abstract string Room { get; }
        protected abstract string Scene { get; }
        /// <summary>The room's draws with the seed 7, in order.</summary>
        protected abstract string[] Draws { get; }
        protected abstract int Pays { get; }
        protected abstract int Ranks { get; }
        protected abstract string Card(int rank, int suit);
        protected abstract int SuitOf(string card);
        /// <summary>A group's path under the table.</summary>
        protected abstract string Suit(int suit);
        protected abstract string Rank(int rank);
        /// <summary>Where a card shows its stake, and what it shows without one.</summary>
        protected abstract string StakeText { get; }
        protected abstract string NoStake { get; }

        string G => "Canvas/" + Scene + "/";
        string Table => G + "Table/";

        void Enter(TestSession s, double serverTime = 0)
        {
            Assert.True(s.Login("player1", "pass1"));
            s.WaitForServerTime(serverTime);
            s.Do("click Canvas/Lobby/Panel/Games/" + Room);
            Assert.True(s.Until(() => s.Shown(G), 10), "the game did not open");
        }

        int Bar(TestSession s, string text) => s.Number(G + "StatusBar/" + text);

        string Msg(TestSession s) => s.Text(G + "StatusBar/MsgTxt");

        string Stake(TestSession s, string card) => s.Text(Table + card + "/" + StakeText);

        string GroupStake(TestSession s, string group) => s.Text(Table + group + "/Stake/Text");

        Image Image(TestSession s, string path) => s.Find(G + path).GetComponent<Image>();

        string Anim(TestSession s, string path) => s.Find(G + path).GetComponent<Animator>().stateName;

        /// <summary>Waits for a round that still has a second or more for bets.</summary>
        void UntilBettingOpens(TestSession s)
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
                Assert.Equal(s.Server.BalanceOf("player1"), s.HeaderBalance());
                Assert.Equal(s.HeaderBalance(), Bar(s, "BalanceTxt"));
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
                Assert.True(s.Until(() => s.Shown("Canvas/Lobby") && s.Find(G) == null, 10), "the game did not close to the lobby");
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
                int before = s.HeaderBalance();
                s.Do("click " + G + "Chips/Chip10");

                // a group shows its chip once all its cards hold one
                s.Do("click " + Table + Card(0, 0));
                s.Do("click " + Table + Suit(1));
                s.Do("click " + Table + Rank(0));
                Assert.Equal(new[] { "20", "20", "10", "10", "10" }, new[] { Card(0, 0), Card(0, 1), Card(Ranks - 1, 1), Card(0, 2), Card(0, 3) }.Select(x => Stake(s, x)));
                Assert.Equal("10", GroupStake(s, Suit(1)));
                Assert.Equal("10", GroupStake(s, Rank(0)));
                Assert.Equal(10 * (1 + Ranks + 4), Bar(s, "InPlayTxt"));
                Assert.Equal(before - 10 * (1 + Ranks + 4), s.HeaderBalance());

                // a right click on a card takes back its last step, here the rank's chip; on a group, its chip from each card
                s.Do("rclick " + Table + Card(0, 1));
                Assert.Equal("10", Stake(s, Card(0, 1)));
                s.Do("rclick " + Table + Suit(1));
                Assert.Equal(new[] { NoStake, NoStake }, new[] { Card(0, 1), Card(Ranks - 1, 1) }.Select(x => Stake(s, x)));
                Assert.Equal("Play", GroupStake(s, Suit(1)));
                Assert.Equal(40, Bar(s, "InPlayTxt"));
                // a group that put no chip of its own takes back the last step of each of its cards
                s.Do("rclick " + Table + Suit(0));
                Assert.Equal("10", Stake(s, Card(0, 0)));
                Assert.Equal(30, Bar(s, "InPlayTxt"));

                s.Do("click " + G + "Buttons/DoubleButton");
                Assert.Equal("20", Stake(s, Card(0, 0)));
                Assert.Equal(60, Bar(s, "InPlayTxt"));
                s.Do("click " + G + "Buttons/ClearButton");
                Assert.Equal(NoStake, Stake(s, Card(0, 0)));
                Assert.Equal(before, s.HeaderBalance());

                // a card takes 5000 at most; with the balance spent neither a card nor a rank finds points
                s.Do("click " + G + "Chips/Chip100");
                for (int i = 0; i < 51; i++)
                {
                    s.Do("click " + Table + Card(0, 0));
                }
                Assert.Equal("5000", Stake(s, Card(0, 0)));
                Assert.Equal("Maximum bet limit reached", Msg(s));
                for (int i = 0; i < 50; i++)
                {
                    s.Do("click " + Table + Card(1, 0));
                }
                Assert.Equal(0, s.HeaderBalance());
                s.Do("click " + Table + Card(2, 0));
                Assert.Equal(NoStake, Stake(s, Card(2, 0)));
                Assert.Equal("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT", Msg(s));
                s.Do("click " + Table + Rank(3));
                Assert.Equal(NoStake, Stake(s, Card(3, 0)));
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
                string[] suit = Enumerable.Range(0, Ranks).Select(r => Card(r, SuitOf(draw))).ToArray();
                string room = s.Text(G + "StatusBar/RoomIdTxt");
                int before = s.HeaderBalance();
                int stake = 10 + 10 * Ranks;

                // the drawn card and its suit
                s.Do("click " + G + "Chips/Chip10");
                s.Do("click " + Table + draw);
                s.Do("click " + Table + Suit(SuitOf(draw)));
                Assert.Equal(stake, Bar(s, "InPlayTxt"));

                Assert.True(s.Until(() => Msg(s) == "Your bet have been accepted", 10), "the bet was not accepted");
                JArray bets = (JArray)JObject.Parse(s.Server.Received.Single(r => r.Cmd == "bet").Params)["bets"];
                Assert.Equal(suit.Select(x => x + "=" + (x == draw ? 20 : 10)).OrderBy(x => x), bets.Select(b => (string)b["seat"] + "=" + (int)b["bet"]).OrderBy(x => x));
                Assert.Equal(before - stake, s.Server.BalanceOf("player1"));

                // the wheel spins, then stops on the drawn card, which is highlighted and pays its 20
                Assert.True(s.Until(() => Anim(s, "Wheel/CenterWheel") == "spin", 10), "the wheel did not spin");
                Assert.True(s.Until(() => Anim(s, "Wheel/CenterWheel") == draw, 5), "the wheel did not stop on the draw");
                Assert.Equal("card" + draw, Image(s, "Result/Card").sprite.name);
                Assert.True(s.Shown(G + "Highlight/Frame"));
                Assert.Equal("YOU WIN", Msg(s));
                Assert.Equal(20 * Pays, Bar(s, "WinTxt"));
                Assert.Equal(before - stake + 20 * Pays, s.HeaderBalance());
                Assert.Equal(before - stake + 20 * Pays, Bar(s, "BalanceTxt"));
                Assert.Equal(before - stake + 20 * Pays, s.Server.BalanceOf("player1"));
                Assert.Equal("card" + draw, Image(s, "History/Card0").sprite.name);

                // the next round clears the table; Repeat puts the last round's bets back
                UntilBettingOpens(s);
                Assert.Equal("Place your chips", Msg(s));
                Assert.NotEqual(room, s.Text(G + "StatusBar/RoomIdTxt"));
                Assert.False(s.Shown(G + "Highlight/Frame"));
                Assert.Equal(NoStake, Stake(s, draw));
                s.Do("click " + G + "Buttons/RepeatButton");
                Assert.Equal("20", Stake(s, draw));
                Assert.Equal(stake, Bar(s, "InPlayTxt"));
            }
        }
    }
}
