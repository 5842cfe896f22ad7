/*
 * Start turns off the animator, the glow image and the sibling outline, and shows the normal
 * sprite on the first child. PlayAnimation runs the animator, and SpriteChange five seconds later
 * stops it. SpriteChange then shows the pink glow or nothing and restores currentSprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JJ3 
{
	public class SpriteChangeJJ : MonoBehaviour
	{
		private GameJoker gameS { get { return GetComponentInParent<GameJoker>(); } }
		public Sprite currentSprite;
		public bool glowPink;

		void Start()
		{
			GetComponent<Animator>().enabled = false;
			GetComponent<Image>().enabled = false;
			transform.parent.GetChild(0).GetComponent<Outline>().enabled = false;
			currentSprite = gameS.normalSprite;
			transform.GetChild(0).GetComponent<Image>().sprite = currentSprite;
			transform.GetChild(0).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
		}

		public void SpriteChange()
		{
			GetComponent<Animator>().enabled = false;
			if (glowPink)
			{
				GetComponent<Image>().enabled = true;
				GetComponent<Image>().sprite = gameS.betGlowSprite;

			}
			else
			{
				GetComponent<Image>().enabled = false;
			}
			transform.GetChild(0).GetComponent<Image>().sprite = currentSprite;
			GetComponent<Image>().color = new Color32(255, 255, 255, 255);
		}

		public void PlayAnimation()
		{
			GetComponent<Animator>().enabled = true;
			// Invoke finds the method by name, so renaming SpriteChange stops the delayed reset.
			Invoke("SpriteChange", 5);
		}


	}
}
