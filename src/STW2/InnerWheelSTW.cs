/*
 * Climbs two parents to WheelSTW and passes it UIManager's current power-spin value and mode.
 */
using Aptitude;
using UnityEngine;

namespace STW2
{
    public class InnerWheelSTW : MonoBehaviour
    {
        void OnXAnimComplete()
        {
            Debug.Log("spin complete");
            transform.parent.parent.GetComponent<WheelSTW>().ShowPowerModeOnSpin(UIManager.Instance.powerSpinValue, UIManager.Instance.powerSpinMode);
        }
    }
}
