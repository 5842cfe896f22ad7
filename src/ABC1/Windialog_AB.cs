/*
 * Shows a win amount in a popup: SetWinData activates it at zero scale and sets the text, one
 * second later ShowPanel grows it to 1.1 and settles at 1.0, and three seconds after that
 * DisablePanel shrinks it to zero and deactivates it.
 */
namespace ABC1 {
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;

public class Windialog_AB : MonoBehaviour
{
	public Text winTxt;
    public Text winSingleTxt;

	public void SetWinData(int winChips){

        gameObject.SetActive(true);

        transform.localScale = new Vector3(0, 0, 0);
		winTxt.text = winChips.ToString();

		// Invoke finds the method by its name string, so a renamed ShowPanel would not be called.
		Invoke("ShowPanel", 1);


	}

	void ShowPanel(){


		LeanTween.scale(gameObject, new Vector3(1.1f, 1.1f, 1.1f), 0.65f).setOnComplete(()=> {


			LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.10f); ;

            Invoke("DisablePanel", 3);
        });


	}

	internal void DisablePanel()
    {
        LeanTween.scale(gameObject, new Vector3(0, 0, 0), .5f).setOnComplete(() => {

            gameObject.SetActive(false);
        });
    }

}
}
