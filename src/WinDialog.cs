/*
 * Unity component that fills a win dialog's text fields with chip amounts according to UIManager's
 * current game type, and shows, hides or resets the scale of its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinDialog : MonoBehaviour
{
    public Text winTxt;
    public Text winSingleTxt;
    public Text winDoubleTxt;
    public Text winTripleTxt;
    

    /// <summary>
    /// Only the fields used by the active game type are written; the rest keep their previous text,
    /// and an unmatched game type changes nothing.
    /// </summary>
    public void SetWinData (string winChips, string singleWinChips, string doubleWinChips, string tripleWinChips)
    {
        switch(UIManager.Instance.gameType)
        {
            case GameUtils.GameType.TC1:
                winTxt.text = winChips;
                winSingleTxt.text = singleWinChips;
                winDoubleTxt.text = doubleWinChips;
                winTripleTxt.text = tripleWinChips;
                break;

            case GameUtils.GameType.DOUBLE_CHANCE:
                 winTxt.text = winChips;
                 winSingleTxt.text = singleWinChips;
                 winDoubleTxt.text = doubleWinChips;
                break;

            // These two game types show only the single-win amount.
            case GameUtils.GameType.GameS2W:
            case GameUtils.GameType.GameS2W2:
                 winSingleTxt.text = singleWinChips;
                 break;

            case GameUtils.GameType.GameJJ1:
            case GameUtils.GameType.GameJJ2:
                winTxt.text = winChips;
                break;
            case GameUtils.GameType.Game16C:
            case GameUtils.GameType.Game52C:
                winTxt.text = winChips;
                break;

        }
    }

    public void DisableDia ()
    {
        gameObject.SetActive(false);
        // Hiding also restores unit scale, so the dialog is at scale 1 when it is next shown
        // unless something rescales it.
        Resize();
    }

    public void EnableDialog (bool enable)
    {
        gameObject.SetActive(enable);
    }

    public void Resize()
    {
        gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
    }
}
