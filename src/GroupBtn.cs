/*
 * Unity component exposing a static RefreshInfoUI method whose body is empty.
 */
using UnityEngine.UI;
using UnityEngine;

public class GroupBtn : MonoBehaviour
{
    public static void RefreshInfoUI()
    {
    }
}
