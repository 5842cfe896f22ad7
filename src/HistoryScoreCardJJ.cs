/*
 * Re-enables the score card's Animator and Image, then deactivates this object.
 */
using UnityEngine;

public class HistoryScoreCardJJ : MonoBehaviour
{
    public Animator scoreCard1;

    public void DisableObject()
    {
        scoreCard1.enabled = true;
        scoreCard1.GetComponent<UnityEngine.UI.Image>().enabled = true;
        gameObject.SetActive(false);
    }
}
