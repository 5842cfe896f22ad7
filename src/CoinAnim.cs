/*
 * Deactivates the coin's parent GameObject when OnAnimEnd is called.
 */
using UnityEngine;


public class CoinAnim : MonoBehaviour
{

    public void OnAnimEnd()
    {
        transform.parent.gameObject.SetActive(false);
    }
}
