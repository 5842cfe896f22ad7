using UnityEngine;
using UnityEngine.UI;

namespace TFC1
{
    /// <summary>
    /// The result shown on the wheel: the lucky number that the wheel stopped on, the amount won,
    /// and a frame that lights up for a few seconds when the result is shown.
    /// </summary>
    public class Highlight_TFC : MonoBehaviour
    {
        public GameObject frame;
        public Text luckyNoTxt;
        public Text winTxt;

        /// <summary>
        /// Set by the wheel when it stops.
        /// </summary>
        internal string luckyNo = string.Empty;

        public void ResetResult()
        {
            CancelInvoke(nameof(HideFrame));
            frame.SetActive(false);
            luckyNoTxt.text = string.Empty;
            winTxt.text = string.Empty;
        }

        /// <summary>
        /// The frame hides again after frameSeconds; the texts stay until ResetResult. A win of 0
        /// leaves the win text empty.
        /// </summary>
        public void ShowResult(int frameSeconds, int winAmount)
        {
            luckyNoTxt.text = luckyNo;
            winTxt.text = winAmount > 0 ? winAmount.ToString() : string.Empty;
            frame.SetActive(true);
            CancelInvoke(nameof(HideFrame));
            Invoke(nameof(HideFrame), frameSeconds);
        }

        void HideFrame()
        {
            frame.SetActive(false);
        }
    }
}
