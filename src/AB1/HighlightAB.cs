/*
 * Manages a highlight made of three layered objects, a frame with an Animator and an optional
 * sparkle. Start puts the frame into its idle clip and hides the sparkle. Reset hides the layers,
 * the frame and this object, and clears the text on each layer's first child.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AB1
{
	public class HighlightAB: MonoBehaviour
	{
		public GameObject outerHighlight;
		public GameObject midHighlight;
		public GameObject innerHighlight;
		public GameObject frame;
		private Animator animator;
		public GameObject sparkle;

		public GameObject HighLightBG;

		public Sprite frameImage;

		void Start(){
			// frame must be assigned before Start, since its Animator is read without a null
			// check.
			animator = frame.GetComponent<Animator> ();
			StopHighlightAnim ();
			if(sparkle)
			sparkle.SetActive (false);
		}

		public void Reset(){
		outerHighlight.SetActive (false);
		outerHighlight.transform.GetChild (0).GetComponent<Text> ().text = string.Empty;
		midHighlight.SetActive (false);
		midHighlight.transform.GetChild (0).GetComponent<Text> ().text = string.Empty;
		innerHighlight.SetActive (false);
		innerHighlight.transform.GetChild (0).GetComponent<Text> ().text = string.Empty;
		frame.SetActive (false);
		gameObject.SetActive (false);
			if(animator != null)
			animator.gameObject.SetActive (false);
	}

		public void PlayHighlightAnim(){
			
		}
		public void StopHighlightAnim(){
			if(animator!= null)
			{
				animator.speed = 1;
				// A zero-length crossfade switches to the idle clip at once, and speed is restored
				// to normal first.
				animator.CrossFade ("wheelframeanimidle", 0.0f);
			}
			
		}
	}
}
