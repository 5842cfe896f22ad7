/*
 * Deactivates its own GameObject whenever DisableObject is called.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;

namespace JJ3 {
public class AnimationEndE: MonoBehaviour
{
    public void DisableObject()
    {
        gameObject.SetActive(false);
    }
}
}
