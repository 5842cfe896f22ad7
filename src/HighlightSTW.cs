using UnityEngine;
using UnityEngine.UI;

public class HighlightSTW : MonoBehaviour {

	public GameObject frame;		//child object for highlight of bet amount
	private Animator animator;
	public Sprite frameImage;
	public GameObject HighLightBG;	//child object for highlighted background of bet amount
	// Use this for initialization
	void Start () {

		// Start caches the frame's Animator and resets it, so the frame must carry an Animator
		// before play begins.
		animator = frame.GetComponent<Animator> ();
		StopHighlightAnim ();
    }

    public void Reset(){
		HighLightBG.SetActive (false);
	}

	public void PlayHighlightAnim () {
    }

	public void StopHighlightAnim() {
		
		if (animator != null) {

			animator.speed = 1;
			// Disabling the animator leaves the frame on its last pose, so the base sprite is
			// restored by hand.
			animator.enabled = false;
			frame.GetComponent<Image> ().sprite = frameImage; //show base bet amount frame
		}
	}
}
