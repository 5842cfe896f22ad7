/*
 * StopAnim halts the panel's animation by disabling the Animator on the same object.
 */
using UnityEngine;

namespace AB1
{
	public class InstructionPanelAB: MonoBehaviour
	{
		public void StopAnim(){
			GetComponent<Animator> ().enabled = false;
		}
	}
}
