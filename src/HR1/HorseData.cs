using System;
using UnityEngine;

namespace HR1
{
    /// <summary>
    /// One horse of the race: its number (the lucky number that it wins with), its name, its photo
    /// and the picture of it crossing the line.
    /// </summary>
    [Serializable]
    public class HorseData
    {
        public int index;
        public string name;
        public Sprite horsePhoto;
        public Sprite finishSprite;
    }
}
