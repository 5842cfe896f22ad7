using UnityEngine;
using UnityEngine.UI;

namespace HR1
{
    /// <summary>
    /// The round's countdown text. GameTez colours timerText itself.
    /// </summary>
    public class Timer_TZ : MonoBehaviour
    {
        public Text timerText;

        /// <summary>
        /// With blink set, the text swells once and comes back to its size.
        /// </summary>
        public void UpdateTimer(string time, bool blink)
        {
            timerText.text = time;
            if (blink)
            {
                LeanTween.cancel(timerText.gameObject);
                timerText.transform.localScale = new Vector3(1f, 1f, 1f);
                LeanTween.scale(timerText.gameObject, new Vector3(1.2f, 1.2f, 1.2f), 0.25f).setLoopPingPong(1);
            }
        }
    }
}
