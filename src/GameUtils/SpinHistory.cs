using System;

namespace GameUtils
{
    /// <summary>
    /// One past result of a room as the server lists it in init and lucky: the lucky number, the
    /// bonus (power spin) multiplier it was drawn with and the draw time.
    /// </summary>
    [Serializable]
    public class SpinHistory
    {
        public string luckyNo;
        public int bonusSpin;
        public string drawTime;

        public SpinHistory(string luckyNo, int bonus, string time)
        {
            this.luckyNo = luckyNo;
            this.bonusSpin = bonus;
            this.drawTime = time;
        }
    }
}
