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
        protected override string Card(int rank, int suit) => (13 * suit + rank).ToString("D2");
        protected override int SuitOf(string card) => int.Parse(card) / 13;
        protected override string Suit(int suit) => "Suits/Suit" + suit;
        protected override string Rank(int rank) => "Ranks/Rank" + rank;
        protected override string StakeText => "ValueChip/Text";
        protected override string NoStake => string.Empty;
    }
}
