/*
 * When OnXAnimComplete runs, sends the enclosing GameAB's current power-spin value and mode to the
 * parent object's WheelAB.
 */
using GameUtils;
using UnityEngine;
using UnityEngine.UI;

namespace AB1
{
	public class InnerAB: MonoBehaviour
	{
		private GameAB gameS {
			get { return GetComponentInParent<GameAB>(); }
		}

		private void OnXAnimComplete()
		{
			transform.parent.GetComponent<WheelAB> ().ShowPowerModeOnSpin (gameS.powerSpinValue,gameS.powerSpinMode);
		}
	}
}
