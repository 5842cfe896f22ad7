/*
 * Lazily found singleton that fills its Image by the fraction of time elapsed; 15 of 60 seconds
 * left gives 0.75.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JJ3
{
	public class Timer : MonoBehaviour {
	
		private static Timer timer;

		public static Timer Instance {
			get {
				if (timer == null) {
					timer = FindObjectOfType<Timer>();
				}
				return timer;
			}
		}

		public void updateImageTimer(int secondsLeft, int totalTime) {
			
			float diff = secondsLeft;
			
			gameObject.GetComponent<Image> ().fillAmount = ((totalTime-diff)/totalTime);
		}
}

}
