/*
 * Hides its own GameObject when DisableObject is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JJ3 
{
	public class HistoryScoreCardJJ : MonoBehaviour
	{
		public void DisableObject()
		{
			gameObject.SetActive(false);
		}

	}
}
