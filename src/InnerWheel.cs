/*
 * Hands UIManager's stored power-spin value and mode to the parent Wheel's ShowPowerModeOnSpin
 * when OnXAnimComplete is called.
 */
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

public class InnerWheel : MonoBehaviour
{
    void OnXAnimComplete()
    {
        transform.parent.GetComponent<Wheel>().ShowPowerModeOnSpin(UIManager.Instance.powerSpinValue, UIManager.Instance.powerSpinMode);
    }
}
