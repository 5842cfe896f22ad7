/*
 * Plays the frame's "FrameAnim" state from its start on PlayHighlightAnim; Start must cache the
 * Animator first.
 */
using UnityEngine;

namespace JJ3
{
	public class HighLightJJ : MonoBehaviour
	{
		public GameObject frame;
		private Animator animator;

		public GameObject HighLightBG;
		// Use this for initialization
		void Start()
		{
			animator = frame.GetComponent<Animator>();
		}
		
		public void Reset()
		{

		}
		public void PlayHighlightAnim()
		{
			animator.enabled = true;
			animator.speed = 1f;
			animator.CrossFade("FrameAnim", 0);
		}
	}
}
