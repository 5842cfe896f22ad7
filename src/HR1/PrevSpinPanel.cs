using UnityEngine;
using UnityEngine.UI;

namespace HR1
{
    /// <summary>
    /// Shows the winner of the previous race.
    /// </summary>
    public class PrevSpinPanel : MonoBehaviour
    {
        public Image horsePhoto;
        public Text msgTxt;

        public void UpdateMsg(HorseData horseData)
        {
            horsePhoto.sprite = horseData.horsePhoto;
            msgTxt.text = horseData.index + "  " + horseData.name;
        }
    }
}
