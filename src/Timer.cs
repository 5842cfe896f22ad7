/*
 * Lazily cached scene instance whose Image fill is (90 - timer) / 90, so timer 0 gives a full fill
 * and 90 an empty one.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    static Timer timer;

    public static Timer Instance
    {
        get
        {
            if (timer == null)
            {
                timer = FindObjectOfType<Timer>();
            }
            return timer;
        }
    }
    public void updateImageTimer(int timer){
    float fillvalue = 90 - timer;
        gameObject.GetComponent<Image>().fillAmount = fillvalue/90f;
    }
}
