/*
 * Lobby screen. Start hides every game button, then shows those whose object name appears in
 * GameController.assginedGames. While the lobby is enabled it listens for extension responses and
 * shows alerts for password changes and failed room joins. OnLobbyJoined switches UIManager panels
 * from login to the lobby.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Logging;
using Sfs2X.Entities.Data;
using Aptitude;

public class LobbyCS : MonoBehaviour
{

	public GameObject bannerDialog;

	Button tab1Btn, tab2Btn, tab3Btn, tab4Btn, tab5Btn;

	public GameObject[] tabs;
	public Text[] tabTitle;
	public GameObject[] gameButtons;

	public bool showBanner { get; set;  }

	// Use this for initialization ...swapping gameobjects
	void Start ()
	{
		if (gameButtons.Length > 0) {
			foreach (GameObject g in gameButtons)
				g.gameObject.SetActive (false);
			// Each assigned room is compared with every button. A room with no matching button
			// shows nothing, and two buttons with the same name are both shown.
			foreach (string roomName in GameController.Instance.assginedGames) {
				for (int i = 0; i < gameButtons.Length; i++) {
					if (gameButtons [i].name == roomName) {
						gameButtons [i].SetActive (true);

						// Even indices call MoveUp(true) and odd ones MoveUp(false): indices 0 and
						// 2 get true, 1 and 3 get false.
						if (i % 2 == 0){
							gameButtons[i].transform.GetChild (0).GetComponent<ImageHover> ().MoveUp (true);
						}
						else{
							gameButtons[i].transform.GetChild (0).GetComponent<ImageHover> ().MoveUp (false);
						}
					}
				}
			}
		}

		//handling scaling issue

		Transform pos = transform.GetChild(0).GetChild(1).transform;
		// Sets the world position of the second child of the first child, not its local position.
		pos.position = new Vector3(1, 1, 1);
	}

	private void EnableTabAt (int index, bool enable)
	{
	}

	void OnClickGame (string gameName, int index)
	{
		// Only index 18 joins the room; every other index does nothing.
		switch (index) {
		case 18:
			SFSConnect.Instance.JoinRoom (gameName);
			break;
		default:
			break;
		}
	}

	public void OnLobbyJoined ()
	{
		UIManager ui = UIManager.Instance;
		ui.login.SetActive (false);
		ui.EnableHeader (true);
		ui.lobby.SetActive (true);
		ui.lobbyTab.SetActive (true);
		ui.tripleChanceTab.SetActive (false);

		ui.SwapLobbyTabSprite (true);

		ui.login.GetComponent<Login> ().EnableBtnHolderBg (false);

		ui.lobbyTab.GetComponent<Button> ().interactable = true;
		ui.header.GetComponent<Header> ().ToggleLoobyFontOpacity (false);
		UIManager.Instance.header.GetComponent<Header>().SwitchToLobby();

		UIManager.Instance.bulletinBoard.GetComponent<BulletinBoard> ().Enable (true);
	}

	void OnEnable ()
	{
		// Paired with OnDisable, so responses are handled only while the lobby object is active.
		SFSConnect.Instance.onExtensionResponse += OnExtensionResponse;
	}

	void OnDisable ()
	{
		SFSConnect.Instance.onExtensionResponse -= OnExtensionResponse;
	}

	public void gamePlayBtnPressed (string roomName)
	{
		SFSConnect.Instance.JoinRoom (roomName);
	}

	void OnExtensionResponse (string cmd, ISFSObject dt)
	{
		// Exceptions are swallowed without logging.
		try {
			switch (cmd) {
			case "password_change_invalid":
				UIManager.Instance.ShowAlertDialog (Constants.PASSWORD_CHANGED_INVALID);
				break;
			case "password_change_success":
				UIManager.Instance.passwordDialog.SetActive(false);
				UIManager.Instance.ShowAlertDialog (Constants.PASSWORD_CHANGED_MSG);
				break;
			case "join_room":
				// Any "join_room" response is treated as a refusal; the error code is only logged.
				UIManager.Instance.alertDialog.GetComponent<AlertDialog> ().SetText ("You are not authorized to join this room...");
				UIManager.Instance.alertDialog.SetActive (true);
				Debug.Log ("room join failed " + dt.GetLong ("error_code"));
				break;
			}
		} catch (System.Exception) {
		}
	}
}
