/*
 * Forwards the animation callback to the grandparent WheelSTW with UIManager's current power-spin
 * settings.
 */
using UnityEngine;
using UnityEngine.UI;
using Aptitude;

public class InnerWheelSTW : MonoBehaviour {

	void OnXAnimComplete() {

        transform.parent.parent.GetComponent<WheelSTW>().ShowPowerModeOnSpin(UIManager.Instance.powerSpinValue, UIManager.Instance.powerSpinMode);
    }
}
