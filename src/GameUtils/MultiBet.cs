using System;
using System.Collections.Generic;

namespace GameUtils
{
    /// <summary>
    /// A saved ticket of a game: the round it was placed in, its ticket id and its stakes per
    /// seat. The stakes are copied, so later changes to the game's bet table do not alter it.
    /// </summary>
    [Serializable]
    public class MultiBet
    {
        public string gameID;
        public string ticketID;
        public Dictionary<string, int> bets;
        public string ticketTime;

        public MultiBet(string gameID, string ticketID, Dictionary<string, int> bets, string ticketTime)
        {
            this.gameID = gameID;
            this.ticketID = ticketID;
            this.bets = bets != null ? new Dictionary<string, int>(bets) : new Dictionary<string, int>();
            this.ticketTime = ticketTime;
        }
    }
}
