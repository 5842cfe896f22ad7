/*
 * Drives the login screen and the switching between the login, lobby and game panels in response
 * to connection events from SFSConnect. Start subscribes each handler to SFSConnect's callbacks
 * and then calls Reconnect, which keeps the input fields locked until OnConnection(true) unlocks
 * them. A login goes out through SFSConnect.SendLoginRequest and comes back as OnLoginSuccess or
 * OnLoginError. User-variable updates then fill the lobby header through OnLobbyDataRecieved, and
 * joining a game room picks a game type from the room name. Logging out, leaving a game room and
 * losing the connection share one teardown sequence; they differ only in which panel they return
 * to.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Logging;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests.Game;
using UnityEngine.EventSystems;

namespace Aptitude
{
    public class LoginController : MonoBehaviour
    {
        public InputField nameInput;
        public InputField passInput;
        public Button loginButton;
        /// <summary>
        /// errorText and msgBox carry general errors through ShowErrorAndMsg, while loginErrorTxt
        /// holds the inline login-failure text.
        /// </summary>
        public Text errorText;
        public Text loginErrorTxt;
        public GameObject msgBox;

        public Image signalBG;
        public Text signalStatusMsg;
        public Text LobbyUserNameTxt;
        public Text LobbyBalanceTxt;
        public Sprite offlineSprite;
        public Sprite onlineSprite;


        void Start()
        {
            // Handlers are subscribed before Reconnect runs, so a connection result reaches them
            // whether it is reported at once or later through SFSConnect.FixedUpdate.
            UIManager.Instance.frontPanel.SetActive(true);
            UIManager.Instance.RestLoginAndLobby(true, false);
            // Keeps Update and FixedUpdate running while the app is unfocused, so SFSConnect goes
            // on dispatching events and running its retry countdown.
            Application.runInBackground = true;

            SFSConnect.Instance.onConnection += OnConnection;
            SFSConnect.Instance.onConnectionLost += OnConnectionLost;
            SFSConnect.Instance.onLogout += OnLogout;

            SFSConnect.Instance.onUDPInitSuccess += OnUDPInitSuccess;
            SFSConnect.Instance.onUDPInitFailure += OnUDPInitFailure;

            SFSConnect.Instance.onError += ShowErrorAndMsg;

            SFSConnect.Instance.onLoginError += OnLoginError;
            SFSConnect.Instance.onLoginSuccess += OnLoginSuccess;
            SFSConnect.Instance.onLobbyDataRecieved += OnLobbyDataRecieved;
            SFSConnect.Instance.onRoomJoined += OnRoomJoined;
            SFSConnect.Instance.onConStatusUpdate += OnUpdateConnectionStatus;

            SFSConnect.Instance.onUserLeaveRoom += OnUserLeaveRoom;

            errorText.text = string.Empty;
            Reconnect();

        }

        /// <summary>
        /// Locks the login fields, then either reuses a live connection by calling
        /// OnConnection(true) directly, or builds a fresh SmartFox client and connects. The
        /// not-initialised and disconnected cases take the same path, and the fields unlock only
        /// when OnConnection receives true.
        /// </summary>
        public void Reconnect()
        {
            EnableLoginUI(false);
            if (!SFSConnect.IsInitialized)
            {
                SFSConnect.Instance.InitSmartFox();
                SFSConnect.Instance.Connect();
            }
            else
            {
                if (SFSConnect.IsConnected)
                {
                    OnConnection(true);
                }
                else
                {
                    SFSConnect.Instance.InitSmartFox();
                    SFSConnect.Instance.Connect();
                }
            }
        }


        // OnLoginButtonClick is the click event of the USER's Login Button.
        public void OnLoginButtonClick()
        {
            // Clears the previous failure text; the loader started here is stopped by
            // OnLoginSuccess or OnLoginError.
            loginErrorTxt.text = string.Empty;
            UIManager.Instance.login.GetComponent<Login>().PlayLoaderAnim();
            SFSConnect.Instance.SendLoginRequest(nameInput.text, passInput.text);

        }

        /// <summary>
        /// Both fields and the button change together, and the name field is selected and activated
        /// whether enabling or disabling.
        /// </summary>
        private void EnableLoginUI(bool enable)
        {
            nameInput.interactable = enable;
            passInput.interactable = enable;
            loginButton.interactable = enable;
            nameInput.Select();
            nameInput.ActivateInputField();
        }

        public void ShowErrorAndMsg(string msg)
        {
            msgBox.SetActive(true);
            errorText.text = msg;
        }


        /// <summary>
        /// Raised only for game rooms. Hides both login and lobby, then chooses the game type by
        /// exact, case-sensitive room name; for example "DC1" switches to DOUBLE_CHANCE. A name
        /// that matches no branch leaves both panels hidden and switches in no game.
        /// </summary>
        private void OnRoomJoined(string roomName)
        {
            Debug.Log("roomName: " + roomName);
            UIManager.Instance.RestLoginAndLobby(false, false);

            if (roomName.Equals("TC1"))
            {
                UIManager.Instance.SwitchGame(GameUtils.GameType.TC1, roomName);                
            }
            else if (roomName.Equals("STW1"))
            {
                UIManager.Instance.SwitchGame(GameUtils.GameType.GameS2W2, roomName);
            }
            else if (roomName.Equals("DC1"))
            {
                UIManager.Instance.SwitchGame(GameUtils.GameType.DOUBLE_CHANCE, roomName);
            }
            else if (roomName.Equals("JJ1"))
            {
                UIManager.Instance.SwitchGame(GameUtils.GameType.GameJJ2, roomName);
            }else if (roomName.Equals("JJ2"))
            {
                UIManager.Instance.SwitchGame(GameUtils.GameType.GameJJ2, roomName);
            }
            else if (roomName.Equals("JJ3"))
            {
                UIManager.Instance.SwitchGame(GameUtils.GameType.GameJJ3, roomName);
            }
            else if (roomName.Equals("SC1"))
            {
                UIManager.Instance.SwitchGame(GameUtils.GameType.Game16C, roomName);
            }
            else if (roomName.Equals("FC1"))
            {
                UIManager.Instance.SwitchGame(GameUtils.GameType.Game52C, roomName);
            }
            else if (roomName.Equals("RT1"))
            {
                UIManager.Instance.SwitchGame(GameUtils.GameType.RT1, roomName);
            }
            else if (roomName.Equals("ABC1"))
            {
                UIManager.Instance.SwitchGame(GameUtils.GameType.ABC1, roomName);
            }
            else if (roomName.Equals("TFC1"))
            {
                UIManager.Instance.SwitchGame(GameUtils.GameType.TFC1, roomName);
            }else if (roomName.Equals("HR1")) {
                UIManager.Instance.SwitchGame(GameUtils.GameType.HR1, roomName);
            }else if (roomName.Equals("AB1"))
            {
                UIManager.Instance.SwitchGame(GameUtils.GameType.DC_AB1, roomName);
            }

        }

        /// <summary>
        /// Each comma-separated entry is appended to GameController.assginedGames: "TC1,DC1" adds
        /// two entries, and an empty string adds one empty entry because Split returns a single
        /// empty element. The balance must parse as an Int32. "1500" works, but "" (no balance
        /// variable) or "12.5" throws FormatException after the header text has already been set.
        /// </summary>
        void OnLobbyDataRecieved(string username, string balance, string rooms)
        {

            string[] roomsList = rooms.Split(',');
            for (int i = 0; i < roomsList.Length; i++)
            {
                GameController.Instance.assginedGames.Add(roomsList[i]);
            }

            UIManager.Instance.UpdateUserName("Welcome, " + username.ToUpper());

            GameController.Instance.userName = username;
            UIManager.Instance.header.balChipTxt.text = balance;
            GameController.Instance.balance = Convert.ToInt32(balance);

        }

        /// <summary>
        /// errorCode arrives as text and must parse as an integer. The message always goes to
        /// loginErrorTxt and the loader stops. Code 204 also opens the update dialog and 207 opens
        /// a popup. Code 206 and any unlisted code, such as 200 to 203 registered in
        /// SFSConnect.Awake, show only the inline text.
        /// </summary>
        private void OnLoginError(string msg, string errorCode)
        {
            loginErrorTxt.text = msg;
            UIManager.Instance.login.GetComponent<Login>().StopLoaderAnim();
            switch (Convert.ToInt32(errorCode))
            {
                case 204:
                    UIManager.Instance.ShowUpdateDialog();
                    UIManager.Instance.updateDialog.GetComponent<UpdateDialog>().Upgrade();
                    break;
                case 206:
                    loginErrorTxt.text = msg;
                    break;
                case 207:
                    UIManager.Instance.ShowMsgPopUp(msg);
                    break;
            }
        }


        private void OnLoginSuccess()
        {
            Debug.Log("OnLogin Success");
            UIManager.Instance.SaveUser();
            // The typed credentials stay in the fields only when rememberMe is set.
            if (!UIManager.Instance.rememberMe)
            {
                nameInput.text = string.Empty;
                passInput.text = string.Empty;
            }
            UIManager.Instance.lobby.GetComponent<LobbyCS>().showBanner = true;
            UIManager.Instance.login.GetComponent<Login>().StopLoaderAnim();
        }

        /// <summary>
        /// Tears down any running game: the GameController on the object named "Main Camera" stops
        /// listening and its coroutines stop, and the game is stopped and cleared. CancelInvoke
        /// ends SFSConnect's repeating keep-alive. The handler then returns to the login panel with
        /// the header hidden and unloads the game scene, passing an empty name when no game is
        /// loaded. If "Main Camera" is missing or has no GameController, a NullReferenceException
        /// is thrown.
        /// </summary>
        private void OnLogout()
        {
            var gameController = GameObject.Find("Main Camera").GetComponent<GameController>();
            gameController.RemoveListener();

            UIManager.Instance.StopGame();
            UIManager.Instance.ClearGame();

            gameController.StopAllCoroutines();
            SFSConnect.Instance.CancelInvoke();

            UIManager.Instance.lobby.GetComponent<LobbyCS>().showBanner = true;
            UIManager.Instance.EnableHeader(false);

            UIManager.Instance.frontPanel.SetActive(true);
            UIManager.Instance.RestLoginAndLobby(true, false);

            UIManager.Instance.UnloadGameScene((UIManager.Instance.game != null) ? UIManager.Instance.game.name : string.Empty);

        }

        /// <summary>
        /// Runs the same teardown as OnLogout, but the player stays logged in:
        /// RestLoginAndLobby(false, true) shows the lobby and LobbyCS.OnLobbyJoined refreshes it.
        /// SFSConnect raises this only when the local user leaves a game room.
        /// </summary>
        private void OnUserLeaveRoom()
        {
            var gameController = GameObject.Find("Main Camera").GetComponent<GameController>();
            gameController.RemoveListener();

            UIManager.Instance.StopGame();
            UIManager.Instance.ClearGame();

            gameController.StopAllCoroutines();
            SFSConnect.Instance.CancelInvoke();

            UIManager.Instance.frontPanel.SetActive(true);
            UIManager.Instance.RestLoginAndLobby(false, true);
            UIManager.Instance.lobby.GetComponent<LobbyCS>().OnLobbyJoined();

            UIManager.Instance.UnloadGameScene((UIManager.Instance.game != null) ? UIManager.Instance.game.name : string.Empty);
        }

        /// <summary>
        /// SFSConnect raises this each time a non-game room is joined.
        /// </summary>
        private void OnUDPInitSuccess()
        {
            UIManager.Instance.lobby.GetComponent<LobbyCS>().OnLobbyJoined();
        }

        private void OnUDPInitFailure(string message)
        {
            ShowErrorAndMsg(message);
        }

        /// <summary>
        /// Runs the same teardown as OnLogout and also shows the retry panel over the login screen.
        /// SFSConnect's retry counter decides on its own whether an automatic reconnect follows.
        /// </summary>
        private void OnConnectionLost(string message)
        {

            var gameController = GameObject.Find("Main Camera").GetComponent<GameController>();
            gameController.RemoveListener();

            UIManager.Instance.StopGame();
            UIManager.Instance.ClearGame();

            gameController.StopAllCoroutines();
            SFSConnect.Instance.CancelInvoke();

            UIManager.Instance.lobby.GetComponent<LobbyCS>().showBanner = true;
            UIManager.Instance.EnableHeader(false);

            UIManager.Instance.RestLoginAndLobby(true, false);
            UIManager.Instance.frontPanel.SetActive(true);
            UIManager.Instance.retryConPanel.SetActive(true);
        }

        public void OnUpdateConnectionStatus(string message)
        {
        }

        /// <summary>
        /// On true, login is enabled, with a warning when SFSConnect measured the connect at 8
        /// seconds or more. On false, which comes only after SFSConnect has used up its retry, the
        /// network error panel is shown; closing it quits the application.
        /// </summary>
        private void OnConnection(bool connected)
        {
            if (connected)
            {
                UIManager.Instance.retryConPanel.SetActive(false);
                if (SFSConnect.Instance.IsSlowInternetConnectivity)
                {
                    UIManager.Instance.alertDialog.SetActive(true);
                    UIManager.Instance.alertDialog.GetComponent<AlertDialog>().SetText("Slow Internet Connectivity. Playing " + Application.productName + " is not recommended on this connection");
                }
                EnableLoginUI(true);
            }
            else
            {
                UIManager.Instance.retryConPanel.SetActive(false);
                UIManager.Instance.networkErrorPanel.SetActive(true);
            }
        }
    }
}
