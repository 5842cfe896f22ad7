/*
 * Chip selector button. A click plays a sound, makes its chip value the game's current chip, and
 * resets every sibling chip's scale, selection flag and spin tween. It then spins its own first
 * child a full turn over 8 seconds. While selected, Update moves the shared chipHighlight to this
 * button's local position every frame.
 */
using Aptitude;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace JJ3 
{
	public class HoverButton : HandCursorButton, IPointerEnterHandler, IPointerExitHandler
	{
		private GameJoker gameS { get { return GetComponentInParent<GameJoker>(); } }

		public int chips;
		public bool selected { get; set; }

		void Start()
		{
			GetComponent<Button>().onClick.AddListener(() => { SelectChip(chips); });
		}
		void Update()
		{
			if (selected)
			{
				gameS.chipHighlight.localPosition = transform.localPosition;
			}
		}
		public void OnPointerEnter(PointerEventData eventData)
		{
		}
		public void OnPointerExit(PointerEventData eventData)
		{
			base.OnPointerExit(eventData);

			if (!selected)
			{
				transform.localScale = new Vector3(1, 1, 1);
			}
		}
		internal void SelectChip(int chip)
		{
			AudioManager.Instance.PlayMusic(Music.CHIPS);
			// j caches the sibling count; siblings without a HoverButton still get their scale
			// reset.
			for (int j = transform.parent.childCount, i = 0; i < j; i++)
			{
				transform.parent.GetChild(i).transform.localScale = new Vector3(1, 1, 1);
				if (transform.parent.GetChild(i).GetComponent<HoverButton>())
				{
					transform.parent.GetChild(i).GetComponent<HoverButton>().selected = false;
					LeanTween.cancel(transform.parent.GetChild(i).GetChild(0).gameObject);
				}
			}

			gameS.curChip = chip;
			LeanTween.rotateAroundLocal(transform.GetChild(0).gameObject, Vector3.back, 360, 8).setLoopType(LeanTweenType.animationCurve);
			transform.localScale = new Vector3(1, 1, 1);
			selected = true;
		}
	}
}
