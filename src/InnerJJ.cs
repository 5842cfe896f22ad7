/*
 * Forwards UIManager's current power-spin mode and value to the parent's WheelJJ when
 * OnXAnimComplete runs.
 */
using UnityEngine;
using Aptitude;
using JJ3;

public class InnerJJ : MonoBehaviour
{
    void OnXAnimComplete()
    {
        transform.parent.GetComponent<WheelJJ>().ShowPowerModeOnSpin(UIManager.Instance.powerSpinMode,UIManager.Instance.powerSpinValue);
    }
}
