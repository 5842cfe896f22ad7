using UnityEngine;

namespace HR1
{
    /// <summary>
    /// A horse on the track. TrackController moves it; GameTez gives it its data.
    /// </summary>
    public class Horse : MonoBehaviour
    {
        public HorseData horseData;
    }
}
