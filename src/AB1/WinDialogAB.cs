/*
 * Shows the win dialog with four amounts passed in as ready-made strings. EnableDialog toggles it,
 * and DisableDia hides it and restores unit scale so the next showing starts at normal size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AB1
{
	public class WinDialogAB : MonoBehaviour
	{
		public Text winTxt, winAndarTxt, winBaharTxt, winDoubleTxt;

		public void SetWinData(string winChips, string andarWinChips, string baharWinChips, string doubleWinChips){
			winTxt.text = winChips;
			winAndarTxt.text = andarWinChips;
			winBaharTxt.text = baharWinChips;
			winDoubleTxt.text = doubleWinChips;
		}
		public void DisableDia(){
			gameObject.SetActive (false);
				Resize ();
		}
		public void EnableDialog(bool enable){
			gameObject.SetActive (enable);
		}
		public void Resize(){
			gameObject.transform.localScale = new Vector3 (1, 1, 1);
		}
	}
}
