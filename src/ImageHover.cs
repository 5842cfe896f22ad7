/*
 * Drives a game tile on a selection screen: hovering shows a title looked up from gameName in the
 * text label, leaving hides it, and a click forwards gameName and index to onClick only when
 * gameName is "TC1".
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class ImageHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler,
IPointerClickHandler
{
    /// <summary>
    /// Callback given gameName and index on click; while it is null, clicks do nothing.
    /// </summary>
    public Action<string, int> onClick;
    public string gameName;
    public int index;
    public Sprite highlightSprite, normalSprite;

    public Text text;

	// Use this for initialization
	void Awake () {
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	
    public void OnEnable()
    {
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // The label is hidden on enable only if assigned, while the pointer handlers need it
        // assigned.
        if (text)
        text.gameObject.SetActive(false);
    }
	
	public void OnPointerEnter(PointerEventData eventData)
	{
        text.text = GameTitle();
        text.gameObject.SetActive(true);
	}

    internal void MoveUp(bool up)
    {
        // Places the tile 105 units above or below its parent's origin, with x and z set to 0.
        if(up)
            transform.localPosition = new Vector3(0, 105, 0);
        else
            transform.localPosition = new Vector3(0, -105, 0);
    }

    private string GameTitle()
    {
        // Codes not listed yield an empty title, so the label shows blank.
        if (gameName == "TC1")
            return "TRIPLE CHANCE TIMER";
        else if (gameName == "DC1")
            return "DOUBLE CHANCE TIMER";
        else if (gameName == "RT1")
            return "ROULETTE TIMER";
        else if (gameName == "STW1")
            return "SPIN 2 WIN TIMER";
        else if (gameName == "JJ1")
            return "JEETO JOKER TIMER";
        else if (gameName == "SC1")
            return "16 CARDS TIMER";
        else if (gameName == "FC1")
            return "52 CARDS TIMER";
        else
            return string.Empty;
    }

    public void OnPointerExit(PointerEventData eventData)
	{
        text.gameObject.SetActive(false);
	}

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            // Only TC1 tiles react to clicks; other codes are ignored.
            if (gameName == "TC1")
                onClick(gameName, index);
        }
    }
}
