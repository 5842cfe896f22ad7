/*
 * Hands UIManager's current power spin value and mode to the parent WheelDC's spin display.
 */
using UnityEngine;

public class InnerDC : MonoBehaviour
{

    void OnXAnimComplete()
    {
        transform.parent.GetComponent<WheelDC>().ShowPowerModeOnSpin(UIManager.Instance.powerSpinValue, UIManager.Instance.powerSpinMode);
    }

}
