/*
 * Deactivates the GameObject this component sits on when DisableObject is called.
 */
using UnityEngine;

public class AnimationEndE : MonoBehaviour
{
    public void DisableObject()
    {
        gameObject.SetActive(false);
    }
}
