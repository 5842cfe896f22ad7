/*
 * Animation event handler: asks the parent WheelJJ to show the game's current power spin mode and
 * value.
 */
using UnityEngine;

namespace JJ3 
{
	public class InnerJJ : MonoBehaviour
	{
		private GameJoker gameS { get { return GetComponentInParent<GameJoker>(); } }

		void OnXAnimComplete()
		{
			transform.parent.GetComponent<WheelJJ>().ShowPowerModeOnSpin(gameS.powerSpinMode, gameS.powerSpinValue);
		}
	}
}
