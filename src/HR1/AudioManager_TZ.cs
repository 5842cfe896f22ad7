namespace HR1
{
    /// <summary>
    /// The horse race's sound class: the same as the TFC1 game's.
    /// </summary>
    public class AudioManager_TZ : TFC1.AudioManager_TFC
    {
    }
}
