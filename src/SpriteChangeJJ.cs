/*
 * Disables this object's Animator, then shows currentSprite on its Image at full opacity.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteChangeJJ : MonoBehaviour
{
    public Sprite currentSprite;

    public void SpriteChange()
    {
        GetComponent<Animator>().enabled = false;
        GetComponent<Image>().sprite = currentSprite;
        GetComponent<Image>().color = new Color32(255, 255, 255, 255);
    }
}
