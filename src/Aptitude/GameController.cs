/*
 * Receives the game server's extension responses through SFSConnect events, reads the fields each
 * command carries and passes them on to UIManager. Responses reach OnExtensionResponse only
 * between AddListener and RemoveListener. The "stop" command, the lag teardown and Disconnect all
 * call RemoveListener. Ping-pong lag reports are subscribed in Awake and act only while
 * UIManager.gameTime is positive and lagProcessed is false. They either tear the game down or
 * correct the game timer. UIUpdate applies a single seat bet to the board and stores the returned
 * balance, which the "lucky" handler later falls back on when no win is reported.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Sfs2X.Util;
using Sfs2X.Requests;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Core;
using Aptitude;

namespace Aptitude
{
	public class GameController : MonoBehaviour
	{
		/// <summary>
		/// Backing field for Instance, filled on first access.
		/// </summary>
		static GameController gameController;

		public string spinID;

		//store User name
		public string userName { get; set; }

		//store user balance amount
		public int balance{ get; set; }

		public AudioSource wheelSpinSound;

		public GameObject[] notResBtns;

		public Text HandIDTxt;

		public GameObject alertBox;
		public Text alertMsgTxt;

		/// <summary>
		/// Section number to prize, filled from the "prize_chips" array of an "init" response; the
		/// first prize seen for a section is kept and later duplicates are ignored.
		/// </summary>
		public  Dictionary<int, int> betPriceMap = new Dictionary<int, int>();

		public  List<GameHistory> gameHistory = new List<GameHistory>();

		/// <summary>
		/// Returns the cached controller, or searches the scene with FindObjectOfType when none is
		/// cached (or the cached one was destroyed); yields null if the scene holds none.
		/// </summary>
		public static GameController Instance {
			get {
				if (gameController == null) {
					gameController = FindObjectOfType<GameController> ();
				}
				return gameController;
			}
		}

		/// <summary>
		/// Room names; LobbyCS.Start shows only the game buttons whose object name matches an entry
		/// here.
		/// </summary>
		public List<string> assginedGames = new List<string> ();

		public bool playerBonus = false;

		/// <summary>
		/// Subscribed in Awake rather than in AddListener, so lag reports arrive even while
		/// extension responses are not being listened to.
		/// </summary>
		void Awake() {
			SFSConnect.Instance.onPingPong += OnPingPong;
		}

		// Use this for initialization
		void Start ()
		{
			wheelSpinSound.Stop ();
		}

		public void AddListener ()
		{
			// Subscribing twice adds the handler twice, so each response would be processed twice;
			// pair every call with RemoveListener.
			SFSConnect.Instance.onExtensionResponse += OnExtensionResponse;
		}

		public void RemoveListener() {
			SFSConnect.Instance.onExtensionResponse -= OnExtensionResponse;
		}
		
		/// <summary>
		/// Both strings are built once during static initialisation from the value
		/// SFSConnect.defaultHost has at that moment.
		/// </summary>
		public static readonly string baseURL = "http://" + SFSConnect.defaultHost + ":9097/wheelgame/gameHistoryREST/";
		public static readonly string baseURLResult = "http://" + SFSConnect.defaultHost + ":9097/wheelgame/printerGameResultREST/";

		DateTime requesTime, responceTime;
		/// <summary>
		/// lagValue is in milliseconds. For example, 5300 becomes 5.3 s, which is over 5, so the
		/// game is torn down. 2300 becomes 2.3 s, which is rounded up to 3 and passed to
		/// UpdateGameTimer. Only one report is handled per game, because lagProcessed is then set.
		/// </summary>
		public void OnPingPong(int lagValue){
			if (UIManager.Instance.gameTime > 0 && !lagProcessed) {
				float lagSeconds = (float)lagValue/1000;
				if (lagSeconds > 5f) {
					Debug.Log ("Lag greater than 5 secs");
					// The listener is removed before the UI is cleared, so no late server response
					// can update a board that is being torn down.
					RemoveListener ();
					UIManager.Instance.ClearGame ();
					UIManager.Instance.StopGame ();
					StopAllCoroutines ();
					SFSConnect.Instance.CancelInvoke ();
					UIManager.Instance.lobby.GetComponent<LobbyCS> ().showBanner = true;
					UIManager.Instance.EnableHeader (false);
					UIManager.Instance.RestLoginAndLobby (true, false);
					UIManager.Instance.frontPanel.SetActive (true);
					UIManager.Instance.retryConPanel.SetActive (true);
					UIManager.Instance.alertDialog.GetComponent<AlertDialog> ().SetText ("Unable to connect server...");
					UIManager.Instance.alertDialog.GetComponent<AlertDialog> ().ButtonEnable (true);
					UIManager.Instance.alertDialog.SetActive (true);
				} else {
					UIManager.Instance.UpdateGameTimer (Mathf.CeilToInt(lagSeconds));
				}
				// Set in both branches, so later pings are ignored until other code resets the
				// flag.
				lagProcessed = true;
			}
		}

		/// <summary>
		/// Internal so that other classes in the assembly can re-arm lag handling for a new game.
		/// </summary>
		internal bool lagProcessed = false;
		// Update is called once per frame
		void Update ()
		{
		}

		/// <summary>
		/// Dispatches on cmd. Unknown commands and the empty cases ("timer", "bonus", "history",
		/// "max", "paySlip") do nothing. Any exception, such as a missing key, is logged and
		/// swallowed, so one bad message stops only its own handling.
		/// </summary>
		void OnExtensionResponse (string cmd, ISFSObject dt)
		{
			try {
				Debug.Log ("OnExtensionResponse :cmd - " + cmd);
				switch (cmd) {
				case "init":
					int id = dt.GetInt ("id");
					// If no user has this id, reading player.Name throws, and the exception
					// handler skips the whole init update.
					User player = SFSConnect.Instance.GetUserById (id);
					userName = player.Name;
					int balanceInit = dt.GetInt ("balance");
					int inPlayInit = dt.GetInt ("inPlay");
					int gTimeInit = dt.GetInt ("sec");
					responceTime = DateTime.Now;
					Debug.Log (gTimeInit + " game Timer init");
					string spinNo = dt.GetInt ("spin_no").ToString ();

					ISFSArray resultArr = dt.GetSFSArray ("result");

					List<GameUtils.SpinHistory> resultData = new List<GameUtils.SpinHistory> ();
					foreach (ISFSObject obj in resultArr) {
						string time = obj.GetText ("time");
						GameUtils.SpinHistory data = new GameUtils.SpinHistory (obj.GetText ("lucky_no"), obj.GetInt ("bonus"), time);
						resultData.Add (data);

					}

					string rules = dt.GetText ("rules");
					int singleBetLimit = dt.GetInt ("single_bet_limit");
					int doubleBetLimit = dt.GetInt ("double_bet_limit");
					int tripleBetLimit = dt.GetInt ("triple_bet_limit");

					bool powerSpinModeInit = dt.GetBool ("power_spin_mode");
					// The value defaults to 1 and is read from the message only when power spin
					// mode is on.
					int powerSpinValueInit = 1;
					if (powerSpinModeInit) {
						powerSpinValueInit = dt.GetInt ("power_spin_value");
					}

					Debug.Log ("powerSpinMode: " + powerSpinModeInit);
					Debug.Log ("powerSpinValue: " + powerSpinValueInit);

					ISFSArray prizeChipArray = dt.GetSFSArray ("prize_chips");
					// A null or empty array leaves betPriceMap as it was.
					if (prizeChipArray != null && prizeChipArray.Count > 0) {
						foreach (SFSObject itemMap in prizeChipArray) {
							int itemPrize = itemMap.GetInt ("prize");
							int itemSection = itemMap.GetInt ("section");
							if (!betPriceMap.ContainsKey (itemSection)) {
								betPriceMap.Add (itemSection, itemPrize);
							}
						}
					}

					bool gameStarted = dt.GetBool ("started");

					UIManager.Instance.UpdateInitResponse (userName, balanceInit, inPlayInit, spinNo, gTimeInit, rules, singleBetLimit, doubleBetLimit, tripleBetLimit, powerSpinModeInit, powerSpinValueInit, resultData, gameStarted, string.Empty, string.Empty, false);
					break;
				case "timer":
					break;
				case "lucky":
					// Reuses locals declared in the "init" case, which share the switch scope. A
					// psv above 1 turns power spin mode on: 2 gives true, while 1 or 0 gives
					// false.
					powerSpinValueInit = dt.GetInt ("psv");
					Debug.Log (powerSpinValueInit + " psv");
					if (powerSpinValueInit > 1) {
						powerSpinModeInit = true;
					} else {
						powerSpinModeInit = false;
					}

					string luckyNumber = dt.GetText ("tc");
					Debug.Log ("Lucky Number: " + luckyNumber);
					bool hasWin = false;
					int winAmount = 0;
					int singleWinAmt = 0;
					int doubleWinAmt = 0;
					int tripleWinAmt = 0;
					int andarWinAmt = 0;
					int baharWinAmt = 0;
					GameUtils.TotalWinAmount totalWin = new GameUtils.TotalWinAmount ();
					// Per-category winnings are read only when "win" is present. The andar and
					// bahar amounts are optional and are left as constructed when absent. Without
					// a win, the balance comes from the cached balance property, which only
					// UIUpdate sets in this class.
					if (dt.ContainsKey ("win")) {
						hasWin = true;
						winAmount = dt.GetInt ("win");
						Debug.Log ("Win Amount: " + winAmount);

						//get win amount
						singleWinAmt = dt.GetInt ("single_bet_won");
						doubleWinAmt = dt.GetInt ("double_bet_won");
						tripleWinAmt = dt.GetInt ("triple_bet_won");
		                totalWin.singleWin = singleWinAmt;
						totalWin.doubleWin = doubleWinAmt;
						totalWin.tripleWin = tripleWinAmt;
						if (dt.ContainsKey ("andhar_bet_won")) {
							andarWinAmt = dt.GetInt ("andhar_bet_won");
							totalWin.andarWin = andarWinAmt;
						}

						if (dt.ContainsKey ("bahar_bet_won")) {
							baharWinAmt = dt.GetInt ("bahar_bet_won");
							totalWin.baharWin = baharWinAmt;
						}
                        
						balanceInit = dt.GetInt ("balance");
					} else {
						balanceInit = balance;
					}

					string sGameID = dt.GetInt ("gid").ToString ();

					resultArr = dt.GetSFSArray ("lucky_nos");
					resultData = new List<GameUtils.SpinHistory> ();
					foreach (ISFSObject obj in resultArr) {
						string time = obj.GetText ("time");
						GameUtils.SpinHistory data = new GameUtils.SpinHistory (obj.GetText ("lucky_no"), obj.GetInt ("bonus"), time);
						resultData.Add (data);

					}

					// Stays 0 when the response carries no "bet" key.
					int inPlay = 0;
					if (dt.ContainsKey ("bet")) {
						inPlay = dt.GetInt ("bet");
					}

					UIManager.Instance.UpdateLuckyResponse(luckyNumber, hasWin, inPlay, winAmount, totalWin, resultData, balanceInit, sGameID, powerSpinModeInit, powerSpinValueInit);

					break;
				case "betting":
					balanceInit = dt.GetInt ("balance");
					// These responses use the key "inplay", while "init" uses "inPlay".
					int inPlayBet = dt.GetInt ("inplay");
					UIManager.Instance.UpdateBettingResponse (dt, balanceInit, inPlayBet);
					break;
				case "double":
					ISFSArray seats = dt.GetSFSArray("seats");
					//online amount
					balanceInit = dt.GetInt ("balance");
					inPlayBet = dt.GetInt ("inplay");
					UIManager.Instance.UpdateDoubleResponse(balanceInit, inPlayBet, seats);
					break;
				case "clear":
					//online amount
					balanceInit = dt.GetInt ("balance");
					inPlayBet = dt.GetInt ("inplay");
					UIManager.Instance.UpdateClearResponse(balanceInit, inPlayBet);
					break;
				case "stop":
					// Coroutines, pending invokes on SFSConnect and the listener are all stopped
					// before the UI is told. Further responses are ignored until AddListener is
					// called again.
					StopAllCoroutines ();
					SFSConnect.Instance.CancelInvoke ();
					RemoveListener ();
					UIManager.Instance.UpdateStopResponse ();
					break;
				case "bonus":
					break;
				case "bet_not_saved":
					balanceInit = dt.GetInt ("balance");
					UIManager.Instance.UpdateBetNotSavedResponse (balanceInit);
					break;
				case "reset":
					powerSpinModeInit = false;
					powerSpinValueInit = 1;
					rules = dt.GetText ("rules");
					singleBetLimit = dt.GetInt ("single_bet_limit");
					doubleBetLimit = dt.GetInt ("double_bet_limit");
					tripleBetLimit = dt.GetInt ("triple_bet_limit");
					spinNo = dt.GetInt ("spin_no").ToString ();
					gTimeInit = dt.GetInt ("sec");
					// game_id is read as a long here, whereas "lucky" reads "gid" as an int.
					string gameID = dt.GetLong("game_id").ToString();

					UIManager.Instance.UpdateResetResponse (new GameUtils.ResetData(spinNo, gTimeInit, gameID, string.Empty, string.Empty));
					break;
				case "history":
					break;
				case "max":
					break;
				case "reBet":
					seats = dt.GetSFSArray ("seats");
					balanceInit = dt.GetInt ("balance");
					inPlayBet = dt.GetInt ("inplay");
					UIManager.Instance.UpdateRebetResponse (seats, balanceInit, inPlayBet);
					break;

				case "clrsb":
					balanceInit = dt.GetInt ("balance");
					string seatno = dt.GetText ("seatno");
					int bet = dt.GetInt ("bet");
					inPlayBet = dt.GetInt ("inplay");
					UIManager.Instance.UpdateClrSbResponse (balanceInit, seatno, bet, inPlayBet);
					break;
				case "betarr":
					ISFSArray bets = dt.GetSFSArray ("bets");
					inPlayBet = dt.GetInt ("inplay");
					balanceInit = dt.GetInt ("balance");
					UIManager.Instance.UpdateBetArrResponse (bets, inPlayBet, balanceInit);
					break;

				case "clrmb":
					ISFSArray mbClrBets = dt.GetSFSArray ("bets");
					balanceInit = dt.GetInt ("balance");
					inPlayBet = dt.GetInt ("inplay");
					UIManager.Instance.UpdateClrMbResponse (mbClrBets, balanceInit, inPlayBet);
					break;

				case "randomBet":
					ISFSArray randBetArr = dt.GetSFSArray ("bets");
					balanceInit = dt.GetInt ("balance");
					inPlayBet = dt.GetInt ("inplay");
					UIManager.Instance.UpdateRandomBetResponse (randBetArr, balanceInit, inPlayBet);
					break;

				case "paySlip":
					break;

				case "bet":
					balanceInit = dt.GetInt ("balance");
					inPlayBet = dt.GetInt ("inplay");
					UIManager.Instance.UpdateBetResponse (balanceInit, inPlayBet);
					break;

				case "stop_betting":
					UIManager.Instance.UpdateStopBettingResponse ();
					break;

				}
			} catch (Exception ex) {
				Debug.Log ("Exception handling response: " + ex.Message + " >>> " + ex.StackTrace);
			}
		}

		/// <summary>
		/// Clears the seat object found by name when it carries a UISetup. Otherwise it maps "50"
		/// to index 0 and "100" through "900" to indices 1–9 in notResBtns. Any other name falls
		/// back to index 0.
		/// </summary>
		private void revertUISelectionSystem(string seatNo)
		{
			if(UnityEngine.GameObject.Find(seatNo).GetComponent<UISetup>())
			{
				UISetup ui = UnityEngine.GameObject.Find(seatNo).GetComponent<UISetup> ();
				ui.clear ();
			}
			else 
			{
				int seatNoValue = 0;
				if(seatNo == "50")
				{
					seatNoValue = 0;
				}
				else if(seatNo == "100")
				{
					seatNoValue = 1;
				}
				else if(seatNo == "200")
				{
					seatNoValue = 2;
				}
				else if(seatNo == "300")
				{
					seatNoValue = 3;
				}
				else if(seatNo == "400")
				{
					seatNoValue = 4;
				}
				else if(seatNo == "500")
				{
					seatNoValue = 5;
				}
				else if(seatNo == "600")
				{
					seatNoValue = 6;
				}
				else if(seatNo == "700")
				{
					seatNoValue = 7;
				}
				else if(seatNo == "800")
				{
					seatNoValue = 8;
				}
				else if(seatNo == "900")
				{
					seatNoValue = 9;
				}
				
				UISetup alreadyTickSelected = notResBtns[seatNoValue].GetComponent<UISetup>();
				alreadyTickSelected.clear();
			}
		}

		void HandleHistory (ISFSObject dt)
		{
		}

		public void SendHistoryRequest ()
		{
			HandleHistory (null);
		}

		public void SendPaySlipRequest ()
		{
		}

		/// <summary>
		/// Records the request time and sends "spawnMe", repeating the command name inside the
		/// payload under "cmd".
		/// </summary>
		public void SendSpawnRequest ()
		{
			requesTime = DateTime.Now;
			Debug.Log ("spawn req "+requesTime +" : reques time");

			SFSObject dataObject = new SFSObject ();
			dataObject.PutUtfString ("cmd", "spawnMe");
			SFSConnect.Instance.SendExtensionRequest ("spawnMe", dataObject);
		}


		/// <summary>
		/// Applies one seat's bet from a server object. It stores the balance (later used by
		/// "lucky" when there is no win), refreshes balance and in-play chips, and records the bet
		/// in seatBetDict under the seat string.
		/// </summary>
		public void UIUpdate (ISFSObject dt)
		{
			int bet = dt.GetInt ("bet");
			int section = dt.GetInt ("section");
			string opt = dt.GetText ("seatno");
			balance = dt.GetInt ("balance");
			UIManager.Instance.UpdatePlayerBalance (balance);
			UIManager.Instance.UpdateInPlayChips (dt.GetInt ("inplay"));
			UIManager.Instance.seatBetDict [opt] = bet;

			int optLength = opt.Length;
			// Three-character seats live on tabs. For example, "347" gives sstr "300" (floor of
			// 3.47 times 100) and key 3, which selects the tab from tripleNumberPanelSwitch. The
			// seat is then found at "InnerFrame/347".
			if (optLength == 3) {
				string sstr = Convert.ToString (Math.Floor (Convert.ToInt32 (opt) / 100.0) * 100);
				int key = Convert.ToInt32 (opt.Substring (0, 1));

				tripleNumberPanelSwitch tripleBetTab = GameObject.Find ("RightPanel").GetComponent<tripleNumberPanelSwitch> ();
				GameObject tabFetched = tripleBetTab.GetTabById (key);


				Transform childTransform = tabFetched.transform.Find ("InnerFrame/" + opt);
				UISetup seat = childTransform.GetComponent<UISetup> ();
				seat.valueUpdates (bet, false);
			} else {
				// Other seats are found by global object name and updated only when they carry a
				// UISetup.
				if (UnityEngine.GameObject.Find (opt).GetComponent<UISetup> ()) {
					UISetup seat = UnityEngine.GameObject.Find (opt).GetComponent<UISetup> ();
					seat.valueUpdates (bet, false);
				}
			}
		}

		void OnUserLeaveRoom (BaseEvent evt)
		{
			Debug.Log ("OnUserLeaveRoom");
		}

		public void Disconnect ()
		{
			Debug.Log ("player ------------ Disconnect");
			// The listener is removed before the connection is closed, so no response is handled
			// during shutdown.
			RemoveListener ();
			SFSConnect.Instance.OnApplicationQuit ();
		}

		void OnApplicationQuit(){
			SFSConnect.Instance.OnApplicationQuit ();
		}
	}
}
