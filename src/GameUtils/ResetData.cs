using System;

namespace GameUtils
{
    /// <summary>
    /// The next round announced by a reset. A game that is still showing the last result keeps it
    /// with hasData set and applies it once the result is over, then clears hasData so it is
    /// applied only once.
    /// </summary>
    [Serializable]
    public class ResetData
    {
        public int gameTime;
        public string gameID;
        public string nextSpin;
        public bool hasData;

        public ResetData(string spinNo, int gameTime, string gameID, string nextSpin, string nextSpinHis)
        {
            this.gameTime = gameTime;
            this.gameID = gameID;
            this.nextSpin = nextSpin;
            this.hasData = true;
        }
    }
}
