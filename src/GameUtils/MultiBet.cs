using System;
using System.Collections.Generic;

namespace GameUtils
{
    /// <summary>
    /// A saved ticket of a game, found again by its ticket id when it is deleted.
    /// </summary>
    [Serializable]
    public class MultiBet
    {
        public string ticketID;

        public MultiBet(string gameID, string ticketID, Dictionary<string, int> bets, string ticketTime)
        {
            this.ticketID = ticketID;
        }
    }
}
