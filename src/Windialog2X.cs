/*
 * Fills a win dialog with the base win, the multiplied total and a multiplier image, and shows,
 * hides or rescales itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class Windialog2X : MonoBehaviour
{

    public Text winAmout, totalWinAmout;
    public Image powerSpinImage;
    public Sprite[] powerSpinImages;

    public void SetWinData(string winChips, int powerSpin)
    {
        Debug.Log(winChips + " winchips");
        // Only multipliers above 1 update the dialog. For example, "600" with powerSpin 3 shows
        // 200, a total of 600 and sprite index 2.
        if (powerSpin > 1)
        {
            winAmout.text = (int.Parse(winChips) / powerSpin).ToString();
            totalWinAmout.text = winChips;
            powerSpinImage.sprite = powerSpinImages[powerSpin == 0 ? powerSpin : powerSpin - 1];
        }
    }


    public void DisableDia()
    {
        gameObject.SetActive(false);
        Resize();
    }

    public void EnableDialog(bool enable)
    {
        gameObject.SetActive(enable);
    }

    public void Resize()
    {
        gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
    }
}
