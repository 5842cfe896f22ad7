using System;

namespace GameUtils
{
    /// <summary>
    /// The winnings of one round split by bet kind. Kinds a game does not have, or that the
    /// server did not send, stay 0.
    /// </summary>
    [Serializable]
    public class TotalWinAmount
    {
        public int singleWin;
        public int doubleWin;
        public int tripleWin;
        public int andarWin;
        public int baharWin;
    }
}
