/*
 * Shows a given win amount string in a UI Text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindialogR : MonoBehaviour
{
    public Text winTxt;

    public void SetWinAmount(string winAmount)
    {
        winTxt.text = winAmount;
    }

}
