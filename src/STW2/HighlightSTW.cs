/*
 * Drives a highlight made of a frame with an Animator and a background that pops in. Start caches
 * the frame's Animator and stops it, which restores the static frame sprite. ShowHighlightAnim
 * pops the background in from a large scale, and Reset hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace STW2
{
    public class HighlightSTW : MonoBehaviour
    {
        public GameObject frame;
        private Animator animator;
        public Sprite frameImage;
        public GameObject HighLightBG;
        void Start()
        {
            animator = frame.GetComponent<Animator>();
            StopHighlightAnim();
        }

        /// <summary>
        /// Cancels the LeanTween scale tween so a pop-in still running cannot overwrite the scale
        /// set just before.
        /// </summary>
        public void Reset()
        {
            HighLightBG.SetActive(false);
            HighLightBG.transform.localScale = new Vector3(1f, 1f, 1f);
            LeanTween.cancel(HighLightBG);
        }
        public void ShowHighlightNumber(string lucky)
        {
            string tempString = lucky.Substring(2, 1);
        }
        public void ShowHighlightAnim()
        {
            // Starts at 4.1 times size and shrinks to normal over half a second.
            HighLightBG.transform.localScale = new Vector3(4.1f, 4.1f, 4.1f);
            HighLightBG.SetActive(true);
            LeanTween.scale(HighLightBG, new Vector3(1f, 1f, 1f), 0.5f);
        }
        public void PlayHighlightAnim()
        {
        }
        public void StopHighlightAnim()
        {
            // Does nothing until Start has cached the Animator.
            if (animator != null) {
                animator.speed = 1;
                animator.enabled = false;
                frame.GetComponent<Image>().sprite = frameImage;
            }            
        }
    }
}
