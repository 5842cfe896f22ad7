/*
 * Hides its own GameObject when OnClose is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup : MonoBehaviour
{

    public void OnClose()
    {
        gameObject.SetActive(false);
    }

}
