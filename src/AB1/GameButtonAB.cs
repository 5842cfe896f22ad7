/*
 * Plays a hover animation on the Animator of the button's first child, picked by buttonType.
 * Pointer exit plays the matching reverse clip.
 */
using UnityEngine;
using UnityEngine.UI;
using GameUtils;
using UnityEngine.EventSystems;

namespace AB1{
public class GameButtonAB : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler
{
		public ButtonType buttonType;
		public void OnPointerEnter(PointerEventData eventData){
		// Both handlers act only while the Button is interactable. If the button turns
		// non-interactable while hovered, the reverse clip on exit is skipped and the child stays
		// at the end of its forward animation. A buttonType with no case here plays nothing.
		if(GetComponent<Button>().interactable){
			switch (buttonType){
			case ButtonType.CLEAR:
				transform.GetChild (0).GetComponent<Animator>().Play ("ClearAnim");
				break;
			case ButtonType.DOUBLE:
				transform.GetChild (0).GetComponent<Animator> ().Play ("DoubleAnim");
				break;
			case ButtonType.TRIPLE:
				transform.GetChild (0).GetComponent<Animator>().Play ("TripleAnim");
				break;
			case ButtonType.INFO:
				transform.GetChild (0).GetComponent<Animator>().Play ("InfoAnim");
				break;
			case ButtonType.REPEAT:
				transform.GetChild (0).GetComponent<Animator>().Play ("RebetAnim");
				break;

			}
		}

		}
		public void OnPointerExit(PointerEventData eventData){
		if(GetComponent<Button>().interactable){
			switch (buttonType){
			case ButtonType.CLEAR:
				transform.GetChild (0).GetComponent<Animator>().Play ("ClearAnim_Reversed");
				break;
			case ButtonType.DOUBLE:
				transform.GetChild (0).GetComponent<Animator>().Play ("DoubleAnim_Reverse");
				break;
			case ButtonType.TRIPLE:
				transform.GetChild (0).GetComponent<Animator>().Play ("TripleAnim_Reverse");
				break;
			case ButtonType.INFO:
				transform.GetChild (0).GetComponent<Animator>().Play ("InfoAnim_Reverse");
				break;
			case ButtonType.REPEAT:
				transform.GetChild (0).GetComponent<Animator>().Play ("RebetAnim_Reverse");
				break;


			}
		}
		
		}

	}
}
