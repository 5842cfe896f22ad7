namespace HR1
{
    /// <summary>
    /// The last races of the room by the winning horse's number: the same score card as the TFC1
    /// game's.
    /// </summary>
    public class ScoreCard_TZ : TFC1.ScoreCard_TFC
    {
    }
}
