/*
 * Fills in CardTableTests' hooks for the 52 Cards room and adds one test of its own. The overrides
 * turn a rank and suit into a card's two-digit seat name and back again. They also give the paths
 * of the suit and rank buttons and of a card's stake label, and supply the room's known draws, all
 * for the base class to use.
 */
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// 52 Cards in room FC1: card n "00".."51" the rank n % 13 of the suit n / 13, its stake on its
    /// ValueChip; suits Suits/Suit0..Suit3, ranks Ranks/Rank0..Rank12.
    /// </summary>
    public class FC1Tests : CardTableTests
    {
        protected override string Room => "FC1";
        protected override string Scene => "Game52C";
        protected override string[] Draws => new[] { "04", "26", "49", "50", "22", "28", "03", "24" };
        protected override int Pays => 50;
        protected override int Ranks => 13;
        /// <summary>
        /// Rank 4 of suit 2 is 13 * 2 + 4 = 30, named "30".
        /// </summary>
        protected override string Card(int rank, int suit) => (13 * suit + rank).ToString("D2");
        /// <summary>
        /// Card "30" gives 30 / 13 = 2 by integer division, suit 2.
        /// </summary>
        protected override int SuitOf(string card) => int.Parse(card) / 13;
        protected override string Suit(int suit) => "Suits/Suit" + suit;
        protected override string Rank(int rank) => "Ranks/Rank" + rank;
        protected override string StakeText => "ValueChip/Text";
        protected override string NoStake => string.Empty;

        [Fact]
        public void ACardsWholeUndoTakesItsStakeOffTheTableAndOutOfTheBetsSent()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                const string G = "Canvas/Game52C/";
                s.Enter("FC1", G);
                // Betting is open while the timer shows 7 or more and the table's ButtonBlocker is
                // hidden. The 40-second limit spans several rounds.
                Assert.True(s.Until(() => s.Number(G + "StatusBar/TimerTxt") >= 7 && !s.Shown(G + "Table/ButtonBlocker"), 40), "no round opened for bets");
                s.Do("click " + G + "Chips/Chip10");
                s.Do("click " + G + "Table/00");
                s.Do("click " + G + "Table/00");
                // Two clicks put 20 on card 00, and Undo on the card takes all of it back, not
                // just the last chip.
                s.Find(G + "Table/00").GetComponent<Button52C>().Undo();
                Assert.Equal(string.Empty, s.Text(G + "Table/00/ValueChip/Text"));
                // With the table empty again, Clear and Double turn non-interactive.
                Assert.False(s.Find(G + "Buttons/ClearButton").GetComponent<UnityEngine.UI.Button>().interactable);
                Assert.False(s.Find(G + "Buttons/DoubleButton").GetComponent<UnityEngine.UI.Button>().interactable);

                // betting stops with nothing on the table to send
                Assert.True(s.Until(() => s.Shown(G + "Table/ButtonBlocker"), 10), "betting did not stop");
                s.Do("wait 1");
                // The extra second gives a send time to arrive, and no bet command may reach the
                // server.
                Assert.DoesNotContain(s.Server.Received, r => r.Cmd == "bet");
            }
        }
    }
}
