/*
 * Enlarges a UI element by 10% while the pointer is over it, but only in the S2W game types. A
 * click or the pointer leaving restores normal scale.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HandCursorButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {
    
    Vector2 hotSpot;	

	void Start () {
	}

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Other game types, including NO_GAME, fall through with no scale change.
        switch (UIManager.Instance.gameType)
		{
		case GameUtils.GameType.GameS2W:        
        case GameUtils.GameType.GameS2W2:
                transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);                
                break; 
        }
    }    

    public void OnPointerClick(PointerEventData eventData)
    {
        // Resetting on click keeps a pressed element from staying enlarged.
        transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        transform.localScale = new Vector3(1f, 1f, 1f);
    }
}
