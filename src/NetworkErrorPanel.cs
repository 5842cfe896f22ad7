/*
 * Shows an alert whenever the panel is enabled, and quits the application once that alert is
 * closed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NetworkErrorPanel : MonoBehaviour
{
	public AlertDialog alertDialog;
	void Start()
	{
	}

	void OnEnable()
	{
		alertDialog.gameObject.SetActive(true);
		alertDialog.onClose += OnClose;
	}
	void OnDisable()
	{
		// Unsubscribing on disable keeps repeated enables from stacking handlers.
		alertDialog.onClose -= OnClose;
	}

	public void OnClose()
	{
		Application.Quit();
	}
}
