/*
 * Gives a tab button hover feedback, swapping to the highlight sprite on pointer enter and back on
 * exit, unless the tab is selected or bet.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Tab : MonoBehaviour, IPointerEnterHandler , IPointerExitHandler
{
	public  tripleNumberPanelSwitch.TabState tabState;
	[HideInInspector]
	public bool isSelected { get; set; }

	[HideInInspector]
	public bool isBet { get; set; }

	Button button;

	Sprite highlightSprite;
	Sprite normalSprite;

	// Use this for initialization
	void Start () {
		button = GetComponent<Button> ();
		// Both sprites come from a tripleNumberPanelSwitch three parents up; Start throws if the
		// hierarchy differs.
		highlightSprite = transform.parent.parent.parent.GetComponent<tripleNumberPanelSwitch> ().highlightedSprite;
		normalSprite = transform.parent.parent.parent.GetComponent<tripleNumberPanelSwitch> ().disableSprite;
	}
	
	public void OnPointerEnter(PointerEventData eventData)
	{
		if(!isSelected && !isBet)
			button.image.sprite=highlightSprite;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if(!isSelected && !isBet)
			button.image.sprite=normalSprite;
	}
}
