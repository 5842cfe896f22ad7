/*
 * Fills and shows the win dialog: a multiplier above 1 uses the power-spin layout with base and
 * total win, otherwise the plain layout.
 */
using UnityEngine;
using UnityEngine.UI;
using Aptitude;
public class WindialogSTW : MonoBehaviour {

	[Header("Normal")]
    public Text winTxt;
	public GameObject winDialog1;
	[Space]
	[Header("PowerSPin")]
	public Text winAmout;
	public Text totalWinAmout;
	public GameObject winDialog2;
	public Image powerSpinImage;
	public Sprite[] powerSpinImages;

    public void SetWinData(string winChips,int powerSpin)
    {
		if (powerSpin > 1) {
			winDialog1.SetActive (false);
			winDialog2.SetActive (true);
			// Integer division: "500" with multiplier 3 gives 166, shown as "166.00".
			winAmout.text = (int.Parse(winChips)/powerSpin).ToString("F");
			totalWinAmout.text = int.Parse(winChips).ToString("F");
			// Multiplier 2 picks sprite index 1.
			powerSpinImage.sprite = powerSpinImages[powerSpin == 0 ? 0 : powerSpin - 1];
		} else {
			winDialog1.SetActive (true);
			winDialog2.SetActive (false);
			winTxt.text = int.Parse(winChips).ToString("F");
		}
    }

	public void DisableDia(){

		gameObject.SetActive (false);
		// Resets scale to 1 so the next showing is unscaled.
		Resize ();
	}
	public void EnableDialog(bool enable){
		gameObject.SetActive (enable);
	}

	public void Resize(){
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
	}
}
