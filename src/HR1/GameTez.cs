/*
 * Runs the client side of a horse-race betting round in Unity, driven by SmartFoxServer responses.
 * Server callbacks named Update*Response feed a state machine in ChangeState that moves through
 * INITIATED, COUNTDOWN, STOP_BETTING, SPINNING and SHOWING_RESULT. The StartCountdown coroutine
 * lowers gameTime once a second and triggers the last-chance, stop-betting and race-start steps.
 * During COUNTDOWN, player actions (single, repeat, double, odds/evens, random, undo) change
 * seatBetDict, inPlay and the shared balance locally, and SendAllBetRequest later sends the whole
 * table to the server. Init must run first, because its INITIATED step creates the bet
 * dictionaries that every other method uses. LoadHistory separately downloads ticket history over
 * HTTP into GameController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using System.Linq;
using Aptitude;
using System.Globalization;
using LitJson;
using UnityEngine.UI;

namespace HR1
{
	/// <summary>
	/// Unity adds an AudioManager_TZ beside this component, so the audioManager getter, which calls
	/// GetComponent on every access, always finds one.
	/// </summary>
	[RequireComponent(typeof(AudioManager_TZ))]
	public class GameTez : MonoBehaviour, GameUtils.GameCentre
	{
		#region DECLARATIONS
		/// <summary>
		/// Current round phase. StartCountdown keeps ticking only while this is COUNTDOWN or
		/// STOP_BETTING, and PlayMusic stays silent while it is INITIATED.
		/// </summary>
		GameUtils.GameState gameState;
		/// <summary>
		/// NORMAL refunds unsent chips at stop-betting and swaps the Clear and Repeat buttons;
		/// PRINT shows the Bet button and sends bets as PRINTER_BET. Init always sets NORMAL.
		/// </summary>
		internal GameUtils.GameDeviceType deviceType = GameUtils.GameDeviceType.NORMAL;
		public GameUtils.InfoPanelType infoPanelType;
		/// <summary>
		/// SESSION while bets are open, and SPINNING from the lucky-number response until
		/// EnableBettingState runs. UpdateResetResponse defers a reset while this is SPINNING and
		/// gameTime is above zero.
		/// </summary>
		GameUtils.GameSpinState gameSpinState;

		public GameObject	bettingSection;             
		public TrackController	 	trackSection;				

		public PrevSpinPanel prevSpinPanel;
		[Header ("Horse Details")]
		public HorseData[]  horselist;
		[Space]
		public Button_TZ[]	 betButton;

		[Header ("Buttons")]
		public Button 	clearBtn;						
		public Button 	repeatBtn;					
		public Button 	doubleBtn;
		public Button 	betBtn;
		[Space]
		public Button 	infoBtn;
		public Button 	exitBtn;

		[Space] [Header ("Bet Chips")]
		public BetChipController_TZ betChipsController;
		public int 		totalGameTime;
		public int 		gameTimeLimit;
		public string		gameName;
		public string 		gameID;
		bool firstGame;
		/// <summary>
		/// Inserted into the middle of each game ID built in LoadData, in the same way UpdateRoomID
		/// inserts TZ.
		/// </summary>
		public string gameIDMark;
		[HideInInspector]
		public string nextSpin;
		[HideInInspector]
		public string nextSpinHis;
		[HideInInspector]
		public string ticketID;

		[Space]
		public Color normalTimeColor;
		public Color lastChanceTimeColor;
		public Color noBetTimeColor;

		[Space]
		public Timer_TZ timerTxt;
		public Image timerBG;

		[Space]
		public Text inplayTxt;
		public Text winTxt;
		public Text balanceTxt;
		public Text roomIDTxt;

		[Space][Header ("StatusMsg")]
		public GameObject instructionPanel;
		public Text statusMsgTxt;

		[Space]
		public ScoreCard_TZ scoreCard;

		[Space]
		public GameObject buttonBlocker;

		[Space][Header("Info Components")]
		public Transform infoLayer;
		public Windialog_TZ winDialog;
		public InfoPanel infoPanel;
		public bool bonusSpin;
		public int bonusValue;

		GameUtils.TotalWinAmount winTotal;

		/// <summary>
		/// Set by StartLuckyDraw and read when SHOWING_RESULT fills the win dialog and decides
		/// whether to play the win message.
		/// </summary>
		float totalWinAmount;

		[Space] [Header ("Printer Components")]
		public GameObject drawTimePanel;
		public Text drawTime;

		[Space] 
		public Sprite rulesPage;

		[Space] 
		public Text currentTime;
		public GameObject balanceAnim;
		public ParticleSystem coinPS;

		/// <summary>
		/// Holds the running status-message coroutine. UpdateStatusMsg stops it before starting a
		/// new one, so an older three-second timer cannot hide a newer message early.
		/// </summary>
		IEnumerator messageIenum;
		IEnumerator waitForGame;

		/// <summary>
		/// A reset that arrived during a race is stored here with hasData set. WaitForGameOver
		/// applies it through PopulateResetData after the race starts.
		/// </summary>
		GameUtils.ResetData resetData = null;

		/// <summary>
		/// Set by UpdateBetResponse from the server's in-play total and read when three seconds
		/// remain, to show bet accepted or not accepted.
		/// </summary>
		bool betSaved;
		IEnumerator countdownTimerCo;
		/// <summary>
		/// Winning horse number as text, counted from 1: SHOWING_RESULT looks up horselist[number -
		/// 1], so "3" selects horselist[2].
		/// </summary>
		string winNumer;
		/// <summary>
		/// Cap on the chip total for a one-character seat, set in UpdateInitResponse. Seats with
		/// longer names are never checked against a limit.
		/// </summary>
		int singleBetLimit;
		int doubleBetLimit;
		int tripleBetLimit;

		internal AudioManager_TZ audioManager{
			get{
				return GetComponent < AudioManager_TZ > ();
			}
		}

		public int curChip{
			get{
				return betChipsController.curSelectedChip;
			}
			set{
				betChipsController.curSelectedChip = value;
			}
		}

		/// <summary>
		/// Seconds left in the round. UpdateGameTimer lowers it, and the server time, init and
		/// reset responses overwrite it.
		/// </summary>
		public int gameTime{
			get;
			set;
		}

		public int gameTimeR{
			get{
				return gameTime;
			}
			set{
				gameTime = value;
			}
		}

		public int tripleBetTabIndex{
			get;
			set;
		}

		public string gameNameR{
			get{
				return gameName;
			}
		}

		[Space]
		readonly object lock_ = new object ();

        /// <summary>
        /// Keyed 0, 1, 2… in the order the server listed the results; both UpdateInitResponse and
        /// UpdateSpinHistory rebuild it from scratch.
        /// </summary>
        Dictionary<int, GameUtils.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtils.SpinHistory>();

		/// <summary>
		/// Tickets saved this round, added by UpdateBetSavedResponse and removed by ticket ID in
		/// UpdateDeleteResponse. EnableBettingState empties it.
		/// </summary>
		public List<GameUtils.MultiBet> multiBetHistory = new List<GameUtils.MultiBet>();
        public List<int> allClaimTickets = new List<int>();

		[Space]
        internal static List<Button_TZ> betButtons = new List<Button_TZ>();

		/// <summary>
		/// Chips per seat for the current round. The key is the seat name, which is also the
		/// GameObject name that UpdateChipsOnSeat and OnUndo look up.
		/// </summary>
		public Dictionary<string,int> seatBetDict{
			get;
			set;
		}

		public Dictionary<string,int> groupBetDict{
			get;
			set;
		}

		/// <summary>
		/// Snapshot of seatBetDict that Repeat restores. SendAllBetRequest, PopulateResetData and
		/// UpdateResetResponse copy into it, and only when the table is not empty.
		/// </summary>
		public Dictionary<string,int> previousBet{
			get;
			set;
		}

		public Dictionary<string,int> previousGroupBet{
			get;
			set;
		}

		/// <summary>
		/// Chips on the table this round. Each local bet moves the same amount from balance to
		/// inPlay, and each undo or clear moves it back.
		/// </summary>
		public int inPlay{
			get;
			set;
		}

		/// <summary>
		/// Stored on the GameController singleton, so other screens see the same value. Setting it
		/// does not refresh any label; UpdateBalance does that.
		/// </summary>
		public int balance{
			set{
				GameController.Instance.balance = value;
			}
			get{
				return GameController.Instance.balance;
			}
		}

		public bool playerBonus{
			get{
				return GameController.Instance.playerBonus;
			}
			set{
				GameController.Instance.playerBonus = value;
			}
		}

		public bool powerSpinMode{
			get;
			set;
		}

		public int powerSpinValue{
			get;
			set;
		}

		#endregion

		#region MonoBehaviours
		/// <summary>
		/// Refreshes the on-screen clock every frame in 12-hour form with AM/PM.
		/// </summary>
		void Update () {
			currentTime.text = DateTime.Now.ToString("dd-MM-yyyy") +"     "+DateTime.Now.ToString("hh:mm:ss tt");
		}

		#endregion DECLARATIONS

		#region State Controller

		/// <summary>
		/// Applies the UI effects of each phase. STOP_COUNTDOWN has no case, so it only stores the
		/// state, which ends the StartCountdown loop.
		/// </summary>
		void ChangeState(GameUtils.GameState newState)
		{
            gameState = newState;

			switch (newState) {

            // Full reset for a fresh game: new bet dictionaries, track hidden, every button
            // disabled and the blocker raised until COUNTDOWN.
            case GameUtils.GameState.INITIATED:
				firstGame = true;
				gameSpinState = GameUtils.GameSpinState.SESSION;
				seatBetDict = new Dictionary<string, int> ();
				switch (deviceType) {
				case GameUtils.GameDeviceType.NORMAL:
					betBtn.gameObject.SetActive (false);
					break;
				case GameUtils.GameDeviceType.PRINT:
					betBtn.gameObject.SetActive (true);
					break;
                    }

					drawTimePanel.SetActive (false);

					seatBetDict = new Dictionary<string,int> ();
					groupBetDict = new Dictionary<string, int> ();
					previousBet = new Dictionary<string, int> ();
					previousGroupBet = new Dictionary<string, int> ();
					audioManager.StopWheelSpin ();
					EnableBetChips (false);
					trackSection.Reset ();
					SwitchToTrack (false);
					betButtons.Clear ();
					// Each handler plays its click sound before acting; PlayMusic stays silent
					// while the state is INITIATED.
					clearBtn.onClick.AddListener (() => {	PlayMusic(Music.UNDO);	OnClearBtnClick ();});
					doubleBtn.onClick.AddListener (() => {	PlayMusic(Music.CHIPS);	OnDoubleBtnClick ();});
					repeatBtn.onClick.AddListener (() => {	PlayMusic(Music.CHIPS);	OnRepeatBtnClick (); });
					infoBtn.onClick.AddListener (() => {	PlayMusic(Music.CHIPS);	OnInfoBtnClick (); });
					betBtn.onClick.AddListener (() => {	PlayMusic(Music.CHIPS);	OnBetBtnClick ();});
					exitBtn.onClick.AddListener(()=> {	UIManager.Instance.header.CloseTripleChance ();});

					EnablePlayButton (GameUtils.ButtonType.INFO, false);
					EnablePlayButton (GameUtils.ButtonType.CLEAR, false);
					EnablePlayButton (GameUtils.ButtonType.REPEAT, false);
					EnablePlayButton (GameUtils.ButtonType.DOUBLE, false);
					EnablePlayButton (GameUtils.ButtonType.BET, false);
					balanceAnim.SetActive (false);
					coinPS.gameObject.SetActive (false);
					InitButtonPanels ();
					EnableBlocker (true);
					scoreCard.Reset ();
					betChipsController.ResetChips ();
					betChipsController.SelectChip (0);
					UpdateInPlayChips (0);
					UpdateWonChips (0.ToString ());
					EnableWinLabel (false);
					winDialog.DisablePanel ();
					prevSpinPanel.gameObject.SetActive (false);
					UpdateBalance (balance);
					HideInstructionPanel ();
					break;

				// Opens the table: clears the bet button visuals, lowers the input blocker and
				// enables Info.
				case GameUtils.GameState.COUNTDOWN:
					ResetBetButtons ();
					EnableBlocker (false);

					EnablePlayButton (GameUtils.ButtonType.INFO, true);
					break;

				// Shows the track, locks chips and all play buttons, and raises the blocker so
				// that no bet changes after this point.
				case GameUtils.GameState.STOP_BETTING:

					SwitchToTrack (true);

					EnableBetChips (false);

					switch (deviceType) {

					// On a normal device the local bets are refunded and the table is cleared
					// here; the server's own record decides what was accepted (see betSaved).
					case GameUtils.GameDeviceType.NORMAL:
						balance += inPlay;
						seatBetDict.Clear ();
						inPlay = 0;
						UpdateInPlayChips (inPlay);
						UpdateBalance (balance);
						Clear ();
						break;
					}
					// With no time left there is no race to watch, so the betting view and the
					// previous-spin panel return instead of the track.
					if (gameTime <= 0) {
						SwitchToTrack (false);
						prevSpinPanel.gameObject.SetActive (true);
					}
					PlayMusic (Music.NO_MORE_BET);
					infoPanel.EnablePanel (false);
					EnableBlocker (true);
					DisableInputFields ();
					EnablePlayButton (GameUtils.ButtonType.INFO, false);
					EnablePlayButton (GameUtils.ButtonType.CLEAR, false);
					EnablePlayButton (GameUtils.ButtonType.REPEAT, false);
					EnablePlayButton (GameUtils.ButtonType.DOUBLE, false);
					EnablePlayButton (GameUtils.ButtonType.BET, false);
					trackSection.resultObj.gameObject.SetActive (false);

					break;
				case GameUtils.GameState.SPINNING:
					SwitchToTrack (true);
					break;
				// Entered from SpinComplete when the race animation ends.
				case GameUtils.GameState.SHOWING_RESULT:

					EnableWinLabel (true);

					scoreCard.ShowSpinHistory (spinHistoryDict);

                    if (totalWinAmount > 0) {
						UpdateStatusMsg (Constants_TZ.YOU_WIN);
						PlayMusic (Music.WIN);
					}

					// The winning number is counted from 1, so it indexes horselist after
					// subtracting one; a number outside the list's range would throw here.
					winDialog.SetWinData (totalWinAmount, bonusValue, winTotal, horselist[int.Parse (winNumer) - 1]);
					UpdateBalance (balance);

					UIManager.Instance.header.EnableCloseGameBtn (true);

					EnablePlayButton (GameUtils.ButtonType.INFO, true);

					// Moves straight back to COUNTDOWN so the next round's buttons are ready,
					// while the coroutine keeps the track visible for five more seconds.
					ChangeState (GameUtils.GameState.COUNTDOWN);
					StartCoroutine (SwitichingPanel ());
					break;
			}
		}

        public void ThrowCoins() {
			coinPS.gameObject.SetActive (true);
			coinPS.Play ();
            PlayMusic(Music.COIN_ANIMATION);
        }

		/// <summary>
		/// Keeps the finished race on screen for five seconds before returning to the betting
		/// section.
		/// </summary>
		IEnumerator SwitichingPanel(){
			yield return new WaitForSeconds(5f);
			SwitchToTrack (false);
		}

		internal void DisableInputFields(){
			foreach (var betButton1 in betButtons) {
				betButton1.DisableInputField ();
			}
		}
		/// <summary>
		/// The betting section and the track are never shown together; true shows the track.
		/// </summary>
		private void SwitchToTrack(bool enable){
			bettingSection.SetActive (!enable);
			trackSection.gameObject.SetActive (enable);
		}

		void EnableBlocker(bool v){
			buttonBlocker.SetActive (v);
		}

		/// <summary>
		/// Starts a fresh betting window. Because it zeros inPlay and empties seatBetDict before
		/// calling SendClearRequest, that call refunds nothing and only resets the buttons and the
		/// Repeat state.
		/// </summary>
		private void EnableBettingState(){
			UpdateBalance(balance);

			trackSection.Reset ();
			prevSpinPanel.gameObject.SetActive (false);
            

			EnableBetChips (true);
			UpdateStatusMsg (Constants_TZ.PLACE_YOUR_CHIPS);
			audioManager.PlayMusic(Music.PLACE_BETS);
			// Repeat is offered only when an earlier round left a snapshot in previousBet.
			if (previousBet.Count > 0) {
			
				EnablePlayButton (GameUtils.ButtonType.REPEAT, true);
			}

			inPlay = 0;
			seatBetDict.Clear ();
			multiBetHistory.Clear ();
		
			UpdateInPlayChips (inPlay);
			EnableBlocker (false);
			SendClearRequest ();
			gameSpinState = GameUtils.GameSpinState.SESSION;
		}

		#endregion State Controller

		#region public functions

		/// <summary>
		/// Entry point. It syncs mute with the header toggle and forces NORMAL mode before
		/// INITIATED builds the state that the other methods need.
		/// </summary>
		public void Init(string gID){
			audioManager.Mute (!UIManager.Instance.header.muteB);
			gameID = gID;
			deviceType = GameUtils.GameDeviceType.NORMAL;
			ChangeState (GameUtils.GameState.INITIATED);

		}
		#region View-related functions

		void InitButtonPanels(){
			InitSingleButtons ();
			InitHorses ();
		}

		void InitSingleButtons(){
			for (int i = 0; i < betButton.Length; i++) {
				betButton [i].Reset ();
				betButton [i].InitButton ();
			}
		}

		/// <summary>
		/// Gives horse i the entry horselist[i], so horselist must hold at least as many entries as
		/// the track has horses.
		/// </summary>
		void InitHorses(){
			for (int i = 0; i < trackSection.horses.Length; i++) {
				trackSection.horses [i].horseData = horselist [i];
			}
		}

		public GameObject GetSeatBySeatNo(string seatNo){
			return GameObject.Find (seatNo);
		}

		/// <summary>
		/// MaxLimitReachedException gets the limit message; any other exception is reported as not
		/// enough points.
		/// </summary>
		public void OnError(Exception e){
			if (e is MaxLimitReachedException) {
				UpdateStatusMsg(Constants_TZ.MAX_LIMIT_REACHED);
				UIManager.Instance.ShowAlertDialog (Constants_TZ.MAX_LIMIT_REACHED);
			} else {
				UpdateStatusMsg (Constants_TZ.NOT_ENOUGH_POINTS);  
				UIManager.Instance.ShowAlertDialog (Constants_TZ.NOT_ENOUGH_POINTS_CONTACT); 
			}
		}
		/// <summary>
		/// Clear and Repeat share one slot on normal devices: enabling Clear hides Repeat, and the
		/// REPEAT case shows whichever one matches enable.
		/// </summary>
		public void EnablePlayButton(GameUtils.ButtonType buttonType,bool enable){
			switch (buttonType) {
				case GameUtils.ButtonType.CLEAR:
					clearBtn.interactable = enable;

					if(enable){
						SwitchRepeat(false);
					}
					break;
				case GameUtils.ButtonType.REPEAT:  

					SwitchRepeat(enable);

					repeatBtn.interactable = enable;
					break;
				case GameUtils.ButtonType.DOUBLE:
					doubleBtn.interactable = enable;
					break;
				case GameUtils.ButtonType.INFO:
					infoBtn.interactable = enable;
					break;
				case GameUtils.ButtonType.BET:
					betBtn.interactable = enable;
					break;
			}
		}

		private void EnableBetChips(bool enable){
			betChipsController.EnableChips (enable);
		}

		/// <summary>
		/// Only normal devices swap the two buttons; in PRINT mode both keep their current
		/// visibility.
		/// </summary>
		private void SwitchRepeat(bool enable){

			switch (deviceType) {
				case GameUtils.GameDeviceType.NORMAL:
					if(enable){
						clearBtn.gameObject.SetActive (false);
						repeatBtn.gameObject.SetActive (true);
					}else{
						clearBtn.gameObject.SetActive (true);
						repeatBtn.gameObject.SetActive (false);
					}
					break;
			}


		}

		#endregion
		#endregion
		#region User Action handler
	

		void OnClearBtnClick()
		{
			DisableInputFields ();
			SendClearRequest();
		}

		void OnDoubleBtnClick()
		{
			SendDoubleRequest (OnError);
		}

		void OnRepeatBtnClick()
		{
			SendRebetRequest (OnError);
		}

		/// <summary>
		/// Sends the whole table and then clears it with betClr true, which on a printer device
		/// zeros inPlay without adding it back to balance.
		/// </summary>
		void OnBetBtnClick()
		{
			SendAllBetRequest();
			SendClearRequest (true);
		}

		void OnInfoBtnClick()
		{
			infoPanel.OnHistoryPressed ();
		}

		#endregion
		#region SFS data response

		void UpdateNextSpinTxt(string data){
			drawTime.text= data;
		}

		public void UpdateInPlayChips(int data){
			inplayTxt.text = data.ToString();
		}

		/// <summary>
		/// Writes to the same label as UpdateInPlayChips.
		/// </summary>
		public void UpdatePlayForChips(int data){
			inplayTxt.text = data.ToString();
		}

		public void UpdateWonChips(string data){
			winTxt.text = data;
		}

		void EnableWinLabel(bool enable){
			winTxt.enabled = enable;
		}

		public void UpdateBalance(int data){
			balanceTxt.text = data.ToString();
			UIManager.Instance.UpdatePlayerBalance (data);
		}

		/// <summary>
		/// Inserts TZ at the midpoint, so "1234" becomes "12TZ34" and "12345" becomes "12TZ345";
		/// shorter IDs get TZ appended, so "7" becomes "7TZ".
		/// </summary>
		public void UpdateRoomID(string roomid){
			if (roomid.Length >= 2) {
				int mid = roomid.Length / 2;
				string str1 = roomid.Substring (0, mid);
				string str2 = roomid.Substring (mid, roomid.Length - mid);
				roomid = str1 + "TZ" + str2;
			} else {
				roomid += "TZ";
			}
			// Unity's object truth test skips the label when it is unassigned or destroyed.
			if (roomIDTxt) {
				roomIDTxt.text=roomid;
			}
		}

		public void UpdateStatusMsg(string msg){
			
			if (messageIenum != null) {
				StopCoroutine(messageIenum);
			}
			statusMsgTxt.text = msg;
			messageIenum = ShowInstructionPanel ();
			StartCoroutine (messageIenum);
		}

		/// <summary>
		/// Shows the panel for three seconds. Restarting it through UpdateStatusMsg resets that
		/// three-second window.
		/// </summary>
		IEnumerator ShowInstructionPanel(){
			instructionPanel.gameObject.SetActive (true);
			yield return new WaitForSeconds (3f);
			HideInstructionPanel ();
		}

		void HideInstructionPanel(){
			instructionPanel.SetActive(false);
		}

		/// <summary>
		/// Polls every frame until the countdown reaches zero, so the result is never shown while
		/// bets are still open.
		/// </summary>
		IEnumerator WaitForGameOver(string lucky, float winAmount, GameUtils.TotalWinAmount totalWin, bool hasWin, int balance){
			
			while (gameTime > 0) {
				yield return null;
			}
			// The server's balance is applied only on a win; otherwise the win label is blanked.
			if (hasWin) {
				this.balance = balance;
				UpdateWonChips (winAmount.ToString ());
			} else {
				winTxt.text = string.Empty;
			}

            winNumer = lucky;
			StartLuckyDraw (lucky, winAmount, totalWin);

			// A reset that arrived mid-race is applied only now, after the race has started.
			if (resetData != null && resetData.hasData) {
				PopulateResetData ();
			}
		}

		/// <summary>
		/// Stores the win figures for SHOWING_RESULT before the race starts, because SpinComplete
		/// reads them when the race finishes.
		/// </summary>
		void StartLuckyDraw(string winNum, float winAmount, GameUtils.TotalWinAmount totalW){

			winTotal = totalW;
			totalWinAmount = winAmount;
			ChangeState (GameUtils.GameState.SPINNING);
			trackSection.StartRace(winNum);

		}

        /// <summary>
        /// Called when the race animation ends; it moves the game to SHOWING_RESULT.
        /// </summary>
        internal void SpinComplete() {
            ChangeState(GameUtils.GameState.SHOWING_RESULT);
        }


		public void PlayMusic(Music music){
			if (gameState != GameUtils.GameState.INITIATED) {
				audioManager.PlayMusic (music);
			}
		}
		/// <summary>
		/// Applies a stored reset. It sets gameState to COUNTDOWN directly before starting the
		/// coroutine, because StartCountdown exits at once in any other state.
		/// </summary>
		public void PopulateResetData(){
			UpdateNextSpinTxt (resetData.nextSpin);

			if (countdownTimerCo != null) {
				StopCoroutine (countdownTimerCo);
			}
			countdownTimerCo = StartCountdown ();

			// Keeps the round's bets as the Repeat snapshot before the new round starts.
			if (seatBetDict.Count > 0) {
				previousBet.Clear ();
				foreach (var kv in seatBetDict) {
					previousBet.Add (kv.Key, kv.Value);
				}

			}
			UpdateRoomID (resetData.gameID); 
			gameTime = resetData.gameTime;
			UpdateTimer (gameTime, GameUtils.TimeFormat.SEC);
			GameController.Instance.lagProcessed = false;
			gameState = GameUtils.GameState.COUNTDOWN;
			StopCoroutine (countdownTimerCo);
			StartCoroutine (countdownTimerCo);
			SendCurrentTimeRequest ();

			if (resetData != null) {
				resetData.hasData = false;
			}
		}

		/// <summary>
		/// Deducts an admin adjustment. If balance alone is short but balance plus inPlay covers
		/// it, the bets are cleared first: balance 50, inPlay 100, data 80 gives 150 after the
		/// refund and 70 after the deduction. If the total cannot cover it, nothing changes.
		/// </summary>
		public void UpdateAdjustPointResponse(int data)
		{
			if (balance >= data) {
				balance -= data;
			} else if (balance < data && balance + inPlay >= data) {
				UIManager.Instance.ShowAlertDialog ("Insufficient Balance..\nContact admin.");
				SendClearRequest ();
				balance -= data;
			} else {
				return;
			}
			UpdateBalance(balance);
			Debug.Log (data);
			UpdateStatusMsg ("Rs."+data +" has been deducted from your balance.");
		}
        
        /// <summary>
        /// Adds an admin transfer to the balance and announces it.
        /// </summary>
        public void UpdateTransferPointResponse(int data) {
            balance += data;
            UpdateBalance(balance);
            Debug.Log(data);
			UpdateStatusMsg ("Rs."+data +" has been added to your balance.");
        }

        /// <summary>
        /// Restores the table after joining. With five seconds or fewer left it goes straight to
        /// STOP_BETTING; otherwise it opens a betting window and then starts the countdown.
        /// </summary>
        public void UpdateInitResponse(int bal, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<GameUtils.SpinHistory> spinHistory, bool gameStarted, string spinID, string nextSpin, bool aClaim){
			
			UpdateNextSpinTxt (nextSpin);

			singleBetLimit = singleBetL;
			gameTime = gTime;

			int index = 0;
            spinHistoryDict.Clear();
            foreach(GameUtils.SpinHistory result in spinHistory) {
                // Only the first history entry fills the previous-spin panel; its lucky number is
                // counted from 1, like winNumer.
                if(index == 0) {
                    prevSpinPanel.UpdateMsg(horselist[int.Parse(result.luckyNo)-1]);
                }
                spinHistoryDict.Add(index, result);
				index++;
            }

            scoreCard.ShowSpinHistory(spinHistoryDict);

			if (gameTime <= 5) {
				ChangeState (GameUtils.GameState.STOP_BETTING);
			} else {
				ChangeState (GameUtils.GameState.COUNTDOWN);
				SwitchToTrack (false);
				EnableBettingState ();
			}
			UpdateBalance (balance);

			UpdateRoomID (roomID);
			UpdateTimer (gameTime, GameUtils.TimeFormat.SEC);
			UpdateInPlayChips (inplay);
			bonusSpin = powerSpinM;
			// A multiplier of 1 stands for no power spin.
			bonusValue = bonusSpin ? powerSpinV : 1;
			UpdateBalance (balance);
			countdownTimerCo = StartCountdown ();
			StartCoroutine (countdownTimerCo);
			gameSpinState = GameUtils.GameSpinState.SESSION;

		}

		/// <summary>
		/// Resynchronises the local countdown with the server's seconds.
		/// </summary>
		public void UpdateCurrentTimeResponse(int sec){
			
				gameTime = sec;
		
			UpdateTimer (sec, GameUtils.TimeFormat.SEC);
		}

		public void UpdateRoundTwoResponse(int sec, Dictionary<string,int> seatBet){
		}

		/// <summary>
		/// Receives the race result. The actual race waits in WaitForGameOver until the local
		/// countdown ends; starting it again cancels any earlier wait.
		/// </summary>
		public void UpdateLuckyResponse(string luckyNumber,bool hasWin,int betAmount,int winAmount,GameUtils.TotalWinAmount totalWinValue, List<GameUtils.SpinHistory> spinHistory,
			int bal, string gID, bool powerSpinM, int powerSpinV){
			firstGame = false;
			bonusSpin = powerSpinM;
			bonusValue = powerSpinV;
			UpdateSpinHistory (spinHistory);
			if (waitForGame != null) {
				StopCoroutine (waitForGame);
			}

			waitForGame = WaitForGameOver (luckyNumber, winAmount, totalWinValue, hasWin, bal);
			StartCoroutine (waitForGame);
			// SPINNING makes UpdateResetResponse store resets instead of applying them.
			gameSpinState = GameUtils.GameSpinState.SPINNING;
		}

		public void UpdateCheckNetworkResponse(string cmd, SFSObject obj){
		}

		public void UpdateBettingResponse(ISFSObject dt,int bal,int betInplay){
		}

		public void UpdateDoubleResponse(int bal,int betInplay,ISFSArray seatsChipsDoubeArr){
	
		}

		/// <summary>
		/// Trusts the server's balance and in-play figures, then empties the local table.
		/// </summary>
		public void UpdateClearResponse(int bal,int betInplay){
			UpdateBalance (bal);
			UpdateInPlayChips (betInplay);
			Clear ();	
		}

		public void UpdateStopResponse(){
		}

		public void UpdateBonusResponse(bool powerMode, int powerValue){

			bonusSpin = powerMode;
			bonusValue = powerValue;

		}	
		/// <summary>
		/// Applies a reset immediately when no race is pending, and otherwise stores it in
		/// resetData for WaitForGameOver.
		/// </summary>
		public void UpdateResetResponse(GameUtils.ResetData rData){
		
			if ((gameTime == 0) || gameSpinState == GameUtils.GameSpinState.SESSION) {
				// The round opens for bets first, so that EnableBettingState clears the table and
				// enables Info for a player who joined after the bets had closed.
				gameState = GameUtils.GameState.COUNTDOWN;
				EnableBettingState ();
				UpdateNextSpinTxt (rData.nextSpin);

				if (countdownTimerCo != null) {
					StopCoroutine (countdownTimerCo);
				}
				countdownTimerCo = StartCountdown ();
			
				if (seatBetDict.Count > 0) {
					previousBet.Clear ();
					foreach (var kv in seatBetDict) {
						previousBet.Add (kv.Key, kv.Value);
					}

				}
				UpdateRoomID (rData.gameID); 
				gameTime = rData.gameTime;
				UpdateTimer (gameTime, GameUtils.TimeFormat.SEC);
				GameController.Instance.lagProcessed = false;
				gameState = GameUtils.GameState.COUNTDOWN;
				UpdateBalance (balance);
				StopCoroutine (countdownTimerCo);
				StartCoroutine (countdownTimerCo);
				SendCurrentTimeRequest ();

				if (resetData != null) {
					resetData.hasData = false;
				}
			} else {
				// Held until the race has started, then applied through PopulateResetData.
				resetData = rData;
				resetData.hasData = true;
			}
		}

		public void UpdateHistoryResponse(string cmd, SFSObject obj){

		}

		/// <summary>
		/// A ticket ID of "0" means the save failed. On success the ticket is recorded with the
		/// current Repeat snapshot as its bets.
		/// </summary>
		public void UpdateBetSavedResponse(GameHistory ticketData, int bal, string ticketID, string nextSpinHis){
			if (ticketID == "0") {
				UpdateStatusMsg (Constants_TZ.TICKET_SAVED_FAILED);
			} else {
				balance = bal;
				UpdateStatusMsg (Constants_TZ.TICKET_SAVED + ticketID);

				multiBetHistory.Add (new GameUtils.MultiBet (gameID, ticketID,previousBet,string.Empty));
			}
			UpdateBalance(balance);
		}

		/// <summary>
		/// A ticket ID of "0" means the claim was rejected. The history panel reloads in either
		/// case.
		/// </summary>
		public void UpdateClaimTicketResponse(string ticketID, int bal){

			if (ticketID == "0") {
				UpdateStatusMsg (Constants_TZ.INVALID_CLAIM);
			} else {
				balance = bal;
				UpdateBalance (bal);
				UpdateStatusMsg (Constants_TZ.TICKET_CLAIMED);
			}

			infoPanel.OnHistoryPressed ();
		}

		public void UpdateAutoClaimResponse(bool autoC){
			if (autoC) {
				UpdateStatusMsg ("AUTO CLAIM ENABLED");
			} else {
				UpdateStatusMsg ("AUTO CLAIM DISABLED");
			}
		}

		public void UpdateClaimTodayTicketResponse(int bal){
			UpdateBalance (bal);
			UpdateStatusMsg (Constants_TZ.ALL_TICKETS_CLAIMED);
	        infoPanel.OnHistoryPressed ();
		}

		public void UpdateNotClaimedResponse(string cmd, SFSObject obj){
			
		}

		public void UpdateDeleteResponse(string tid, int bal){
		
			if (tid == "0") {
				UpdateStatusMsg (Constants_TZ.TICKET_CANCEL_FAILED);
			} else {
				balance = bal;
				UpdateBalance (balance);
				UpdateStatusMsg (Constants_TZ.TICKET_CANCELED);

				infoPanel.OnHistoryPressed ();
			}
			// If several tickets share the ID, the last match is removed; with no match, ml stays
			// null and Remove finds nothing.
			GameUtils.MultiBet ml  = null;
			foreach (var item in multiBetHistory) {
				if (item.ticketID == tid) {
					ml = item;
				}
			}

		
			multiBetHistory.Remove (ml);
		}

		/// <summary>
		/// Sets each returned seat to the server's chip count, replacing any local value.
		/// </summary>
		public void UpdateRebetResponse(ISFSArray seatsChipsArr,int bal,int betInplay){
			if (seatsChipsArr != null && seatsChipsArr.Count > 0) {
				foreach (SFSObject data in seatsChipsArr) {
					string seat = data.GetText ("seat");
					int chips = data.GetInt ("bet");
					UpdateChipsOnSeat (seat, chips);
					seatBetDict.Remove (seat);
					seatBetDict.Add (seat, chips);
				}
			}
			UpdateBalance (bal);
		
			UpdateInPlayChips (betInplay);

		}

		public void UpdateClrSbResponse(float bal, string seatNo,int lastBet,int betInplay ){
		}

		public void UpdateBetArrResponse(ISFSArray bets,int betInplay,int bal)
		{

			if (bets != null && bets.Count > 0) {
				foreach (SFSObject data in bets) {
					int chip = data.GetInt ("bet");
					string seatNo = data.GetText ("seat");
					UpdateChipsOnSeat (seatNo, chip);
					seatBetDict.Remove (seatNo);
					seatBetDict.Add (seatNo, chip);
				}
			}
			UpdateBalance (bal);
			UpdateInPlayChips (betInplay);

		}

		/// <summary>
		/// Seats that the server reports at zero are dropped from seatBetDict, and once none are
		/// left, Clear, Double and Bet are disabled.
		/// </summary>
		public void UpdateClrMbResponse(ISFSArray undobets,int bal,int betInplay)
		{

			if (undobets != null && undobets.Count > 0) {
				foreach (SFSObject data in undobets) {
					int chip = data.GetInt ("bet");
					string seat = data.GetText ("seat");
					UpdateChipsOnSeat (seat, chip);
					seatBetDict.Remove (seat);
					if (chip > 0)seatBetDict.Add (seat, chip);
				}
			}
			UpdateBalance (bal);    
			UpdateInPlayChips (betInplay);
			if (seatBetDict.Count <= 0) {
				EnablePlayButton (GameUtils.ButtonType.CLEAR, false);
				EnablePlayButton (GameUtils.ButtonType.DOUBLE, false);
				EnablePlayButton (GameUtils.ButtonType.BET, false);
			}
			UpdateBalance (bal);    
			UpdateInPlayChips (betInplay);
		}

		/// <summary>
		/// Replaces each listed seat's chips with the server's value.
		/// </summary>
		public void UpdateRandomBetResponse(ISFSArray randomBets,int bal,int betInplay){
			if (randomBets != null && randomBets.Count > 0) {
				foreach (SFSObject data in randomBets) {
					int chip = data.GetInt ("bet");
					string seatNo = data.GetText ("seat");
					UpdateChipsOnSeat (seatNo, chip);
					seatBetDict.Remove (seatNo);
					seatBetDict.Add (seatNo, chip);
				}
			}
			UpdateBalance (bal);
			UpdateInPlayChips (betInplay);
		}

		public void UpdatePaySlipResponse(string cmd, SFSObject obj){
		}

		/// <summary>
		/// A zero in-play total means the server kept nothing, so the local table is cleared as
		/// well.
		/// </summary>
		public void UpdateBetResponse(int bal,int betInplay)
		{   
			if (betInplay > 0) {
				betSaved = true;
			} else {
				betSaved = false;
				SendClearRequest();
			}
		}

		public void UpdateBetErrorResponse()
		{
			UpdateStatusMsg (Constants_TZ.BET_NOT_ACCEPTED);
		}

		/// <summary>
		/// Raises the blocker and, on a normal device, submits the whole table when the server
		/// closes betting.
		/// </summary>
		public void UpdateStopBettingResponse()
		{
			EnableBlocker (true);

			switch (deviceType) {
			case GameUtils.GameDeviceType.NORMAL:
				SendAllBetRequest();
				break;
			}
		}

		/// <summary>
		/// Reports the rejection, clears the local bets and takes the server's balance.
		/// </summary>
		public void UpdateBetNotSavedResponse(int bal)
		{
			UpdateStatusMsg (Constants_TZ.BET_NOT_ACCEPTED);
			SendClearRequest ();
			UpdateBalance (bal);
		}

		#endregion SFS data response

		#region private functions

		/// <summary>
		/// Ticks once a second while gameTime is positive and the phase is COUNTDOWN or
		/// STOP_BETTING. Cues fire at exactly 15, 5 and 3 seconds left, so a server resync that
		/// skips over one of these values also skips its cue.
		/// </summary>
		public IEnumerator StartCountdown()
		{
			while (gameTime > 0 && (gameState == GameUtils.GameState.COUNTDOWN || gameState == GameUtils.GameState.STOP_BETTING)) {
				yield return new WaitForSeconds (1);

					UpdateGameTimer (1);
					UpdateTimer (gameTime, GameUtils.TimeFormat.SEC);

			if (gameTime <= 15 && gameTime == 15) {
				PlayMusic (Music.FINAL_CHANCE);
				UpdateStatusMsg (Constants_TZ.LAST_CHANCE);
			}

				// At five seconds the table closes, which is also why UpdateInitResponse starts in
				// STOP_BETTING when five seconds or fewer remain.
				if (gameTime <= 5 && gameTime == 5) {
					UpdateStatusMsg (Constants_TZ.NO_MORE_PLAY);
					ChangeState (GameUtils.GameState.STOP_BETTING);
				}
				// By three seconds UpdateBetResponse should have set betSaved for the bets sent at
				// stop-betting.
				if(gameTime == 3 && deviceType == GameUtils.GameDeviceType.NORMAL){
					if(betSaved){
						UpdateStatusMsg (Constants_TZ.BET_ACCEPTED);
					}else{
						UpdateStatusMsg (Constants_TZ.BET_NOT_ACCEPTED);
					}
				}

				if (gameTime == 3) {
					trackSection.StartCountDown ();
				}

				// STOP_COUNTDOWN fails the loop condition, so the coroutine ends after this tick.
				if (gameTime <= 0) {
					ChangeState (GameUtils.GameState.STOP_COUNTDOWN);
				}
			}

		}

		/// <summary>
		/// Clamps at zero, so removing 3 seconds from 2 leaves 0, not -1.
		/// </summary>
		public void UpdateGameTimer(int seconds){
			lock (lock_) {
				gameTime -= seconds;
				if (gameTime < 0) {
					gameTime = 0;
				}
			}
		}

		/// <summary>
		/// Shows the time and picks the colour: above 15 seconds normal, 6 to 15 last chance, 5 or
		/// fewer no-bet.
		/// </summary>
		void UpdateTimer(float secs, GameUtils.TimeFormat timeFormat) {

			switch (timeFormat) {
			case GameUtils.TimeFormat.MIN_SEC:    
				// 125 seconds gives 2 minutes and 5 seconds, shown as "02:05".
				var minutes = Mathf.Floor(secs / 60);
				var seconds = secs - (minutes * 60);
					timerTxt.UpdateTimer (minutes.ToString ("00") + ":" + seconds.ToString ("00"), false);
				break;
			case GameUtils.TimeFormat.SEC:
					timerTxt.UpdateTimer (secs.ToString ("00"), false);
				break;
			}
				if(secs <= 15 && secs > 5){
				timerTxt.timerText.color = lastChanceTimeColor;
			}else if(secs <= 5){
				timerTxt.timerText.color = noBetTimeColor;
			}else if(secs > 15){
				timerTxt.timerText.color = normalTimeColor;
			}
				// The expression reduces to secs / totalGameTime, so 30 seconds of a 60-second
				// round fills half the bar.
				timerBG.fillAmount = 1f -(1f -secs/totalGameTime);
		}
			
		/// <summary>
		/// The reply arrives in UpdateCurrentTimeResponse, which overwrites gameTime.
		/// </summary>
		public void SendCurrentTimeRequest()
		{
			ISFSObject dt1 = new SFSObject();    
			dt1.PutUtfString("cmd", "current_time");
			SFSConnect.Instance.SendExtensionRequest("current_time", dt1);
		}

		/// <summary>
		/// Copies the table into previousBet for Repeat when it is not empty, then sends every seat
		/// and its total as one array. An empty table still sends an empty array.
		/// </summary>
		public void SendAllBetRequest(){
			if (seatBetDict.Count > 0) {
				EnablePlayButton (GameUtils.ButtonType.REPEAT, true);

				previousBet.Clear ();
				foreach (var kv in seatBetDict) {
					previousBet.Add (kv.Key, kv.Value);
				}
			}

			ISFSArray betArray = new SFSArray();
			foreach (var kv in seatBetDict) {
					ISFSObject dt = new SFSObject();
					dt.PutText ("seat", kv.Key);
					dt.PutInt ("bet", kv.Value);
					betArray.AddSFSObject (dt);
			}
			ISFSObject dt1 = new SFSObject();
			dt1.PutSFSArray("bets", betArray);
			dt1.PutUtfString("cmd", "bet");  
			// The command name depends on the device: printer devices use PRINTER_BET.
			switch (deviceType) {
			case GameUtils.GameDeviceType.NORMAL:
				SFSConnect.Instance.SendExtensionRequest ("bet",dt1);
				break;
			case GameUtils.GameDeviceType.PRINT:
				SFSConnect.Instance.SendExtensionRequest ("PRINTER_BET",dt1);
				break;
			}
		}

		/// <summary>
		/// Finds the seat by GameObject name and shows the seat's total, not the increment. It also
		/// hides the win label left from the last result.
		/// </summary>
		private void UpdateChipsOnSeat(string seatNo, int chip){

			EnableWinLabel (false);
			if (GameObject.Find (seatNo).GetComponent<Button_TZ> ()) {
				Button_TZ bbutton = GameObject.Find (seatNo).GetComponent<Button_TZ> ();
				bbutton.ValueUpdates (chip, false);
			}
		}

		/// <summary>
		/// Adds the selected chip to the seat. Balance and inPlay change only after
		/// ValidateSingleBet passes, and only during COUNTDOWN.
		/// </summary>
		public void SendBetRequest(string seat, Action<Exception> onError)
		{
			if (gameState == GameUtils.GameState.COUNTDOWN) {
				try {
					int val = betChipsController.curSelectedChip;
					ValidateSingleBet (val, seat);
					inPlay += val;
					balance -= val;
					UpdateBalance (balance);
					UpdateInPlayChips (inPlay);

					int oldVal = 0;
					if (seatBetDict.ContainsKey (seat)) {
						oldVal = seatBetDict [seat];
					}
						
					oldVal += val;
					seatBetDict[seat] = oldVal;
					UpdateChipsOnSeat (seat, oldVal);
				} catch (Exception e) {
					Debug.Log (e.ToString ());
					onError (e);
				}
			}
		}
		/// <summary>
		/// Sets the seat to currentBet instead of adding to it. The seat's old amount is refunded
		/// first, so the net change is the difference.
		/// </summary>
		public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
		{
			if (gameState == GameUtils.GameState.COUNTDOWN) {
				try {
					ValidateSingleBet (currentBet, seat);
					if (seatBetDict.ContainsKey (seat)) {
						inPlay -= seatBetDict [seat];
						balance += seatBetDict [seat];

					}
					inPlay += currentBet;
					balance -= currentBet;
					UpdateBalance (balance);
					UpdateInPlayChips (inPlay);

					seatBetDict [seat] = currentBet;
					UpdateChipsOnSeat (seat, currentBet);
				} catch (Exception e) {
					Debug.Log (e.ToString ());
					onError (e);
				}
			}
		}

		/// <summary>
		/// Replaces an earlier random bet. The previous seats are zeroed and prevRandBets is
		/// refunded, then each new seat is applied unless it is a single seat above singleBetLimit.
		/// </summary>
		public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList){
			if (gameState == GameUtils.GameState.COUNTDOWN) {
				if (betArray.Count > 0) {

					foreach (var seat in prevBetSeatList) {
						seatBetDict.Remove (seat);
						UpdateChipsOnSeat (seat, 0);
					}
				}
				ISFSObject dt =new SFSObject();
				dt.PutSFSArray ("bets", betArray);
				dt.PutInt ("section", section);
				dt.PutInt ("tab_index", tripleBetTabIndex);
				dt.PutUtfString ("cmd", "randomBet");

				// The refund happens even when betArray is empty, so an empty array only withdraws
				// the earlier random bet.
				balance += prevRandBets;
				inPlay -= prevRandBets;

				int amt = 0;
				bool maxLimit = false;
				if (betArray != null && betArray.Count > 0) {
					foreach (SFSObject data in betArray) {

						bool limitBreached = false;
						int val = data.GetInt ("bet");
						string seat = data.GetText ("seat");
						// Only one-character seats are checked; a breached seat is skipped, its
						// chips are not charged, and the limit message is shown afterwards.
						if(seat.Length == 1){
						
							if (val > singleBetLimit) {
								limitBreached = true;
							}	
						}

						if (!limitBreached) {
							seatBetDict [seat] = val;
							UpdateChipsOnSeat (seat, val);
							amt += val;
						} else {
							maxLimit = limitBreached;
						}
					}
				}
				balance -= amt;
				inPlay += amt;
				UpdateBalance (balance);
				UpdateInPlayChips (inPlay);

				if(maxLimit){
					UpdateStatusMsg (Constants_TZ.MAX_LIMIT_REACHED);

				}

			}
		}

		/// <summary>
		/// Doubles seats in the dictionary's enumeration order while the running total stays within
		/// balance. Balance 100 with A=30, B=50, C=40 gives totals 30, 80, 120, so A and B become
		/// 60 and 100, 80 chips are charged, and the shortfall message shows because 120 exceeds
		/// 100.
		/// </summary>
		public void SendDoubleRequest(Action<Exception> onError)
		{
			if (gameState == GameUtils.GameState.COUNTDOWN) {

				try {
					ValidateDoubleBet ();


					int chipsRequired = 0;
					List<string> eligibleSeats = new List<string> ();
					foreach (var kv in seatBetDict) {
						chipsRequired += kv.Value;
				
						if(chipsRequired <= balance){
							eligibleSeats.Add(kv.Key);
						}
				}
					Debug.Log("chipsRequired after: " + chipsRequired);

					int prevChips = 0;
					bool maxLimit=false;
					foreach (var seat in eligibleSeats) {

						bool limitBreached = false;
						int chips = 0;
						if(seatBetDict.ContainsKey(seat)){
							chips = seatBetDict [seat];
						}
						int dbl = chips * 2;
						if(seat.Length == 1){

							if(dbl > singleBetLimit){
								limitBreached = true;
							}
						}

						if (!limitBreached) {
							UpdateChipsOnSeat (seat, dbl);
							seatBetDict [seat] = dbl;
							prevChips += chips;
						}else{

							maxLimit = limitBreached;
						}

					}

					Debug.Log("chipsRequired: " + chipsRequired + ", balance: "+ balance);

					if (chipsRequired > balance) {
						UpdateStatusMsg (Constants_TZ.NOT_ENOUGH_POINTS);
					}  

					if(maxLimit){
						UpdateStatusMsg(Constants_TZ.MAX_LIMIT_REACHED);	
					}

					balance -= prevChips;
					inPlay += prevChips;
					UpdateBalance (balance);
					UpdateInPlayChips (inPlay);
				} catch (Exception e) {
					onError (e);
				}
			}
		}

		/// <summary>
		/// Refunds the current table in full and then places previousBet, so the net cost is the
		/// difference between the two totals.
		/// </summary>
		public void SendRebetRequest(Action<Exception> onError)
		{
			if (gameState == GameUtils.GameState.COUNTDOWN) {
				try {
					ValidateRebet ();
					int prevInPlay = 0, prevChips = 0;
					List<string> allSeats = new List<string> ();
					foreach (var kv in seatBetDict) {
						prevInPlay += kv.Value;
						allSeats.Add (kv.Key);
					}

					foreach(var seat in allSeats){
						seatBetDict [seat] = 0;
						UpdateChipsOnSeat (seat, 0);
					}

					balance += prevInPlay;
					inPlay -= prevInPlay;

					seatBetDict.Clear ();

					foreach (var kv in previousBet) {
						int val = kv.Value;
						string seat = kv.Key;
						UpdateChipsOnSeat (seat, val);
						seatBetDict [seat] = val;
						prevChips += val;
					}
					balance -= prevChips;
					inPlay += prevChips;
					UpdateBalance (balance);
					UpdateInPlayChips (inPlay);
					EnablePlayButton (GameUtils.ButtonType.REPEAT, false);
				} catch (Exception e) {
					onError (e);
				}
			}
		}

		/// <summary>
		/// Puts the selected chip on each of the five even or odd seats among 0 to 9, adding to
		/// existing chips; a chip of 10 on EVENS charges 50.
		/// </summary>
		public void SendBetArrayRequest(int section,bool row, int tab, string name, Action<Exception> onError)
		{
			if (gameState == GameUtils.GameState.COUNTDOWN) {
				try {
					int chipsRequired = 0;
					int val = betChipsController.curSelectedChip;
					string seat = null;

					ValidateOEBet (name);
			
					for (int i = 0; i < 10; i++) {

						seat = null;
						switch (name) {
						case "EVENS":
							if (i % 2 == 0) {
								seat = i.ToString ();
								val = betChipsController.curSelectedChip;
								if(seatBetDict.ContainsKey(seat)){
									val += seatBetDict [seat];
								}
								UpdateChipsOnSeat (seat, val);
								seatBetDict [seat] = val;
								chipsRequired += betChipsController.curSelectedChip;
							}
							break;
						case "ODDS":
							if (i % 2 != 0) {
								seat = i.ToString ();
								val = betChipsController.curSelectedChip;
								if(seatBetDict.ContainsKey(seat)){
									val += seatBetDict [seat];
								}
								UpdateChipsOnSeat (seat, val);
								seatBetDict [seat] = val;
								chipsRequired += betChipsController.curSelectedChip;
							}
							break;
						}
					}
					balance -= chipsRequired;
					inPlay += chipsRequired;
					UpdateBalance (balance);
					UpdateInPlayChips (inPlay);
				} catch (Exception e) {
					Debug.Log (e.ToString ());
					onError (e);
				}
			}
		}

		/// <summary>
		/// Checks only the new chips against balance, then checks the seat's new total against the
		/// limit for single seats: limit 100, 80 already on "3" and a new bet of 30 gives 110,
		/// which throws.
		/// </summary>
		private void ValidateSingleBet(int bet, string seat){

					int seatTotal = bet;

					if (seatTotal > balance) {
						throw new NotEnoughCoinsException ();
					}
					if (seatBetDict.ContainsKey (seat)) {
						seatTotal += seatBetDict [seat];
					}

					if(seat.Length == 1){
						if (seatTotal > singleBetLimit) {
							throw new MaxLimitReachedException ();
						}
					}
		}

		/// <summary>
		/// Throws only when even the first seat's chips exceed balance; SendDoubleRequest repeats
		/// the same running-total pass to choose seats.
		/// </summary>
		public void ValidateDoubleBet(){
					int chipsRequired = 0;
					List<string> eligibleSeats = new List<string> ();
					foreach (var kv in seatBetDict) {
						chipsRequired += kv.Value;
					
						if(chipsRequired <= balance){
							eligibleSeats.Add(kv.Key);
						}
					}

					if (eligibleSeats.Count <= 0) {
							throw new NotEnoughCoinsException ();
					}
		}
		/// <summary>
		/// Compares the snapshot's total with balance as it stands, before the current table is
		/// refunded; balance 40 with a snapshot of 50 throws even if 30 chips are on the table.
		/// </summary>
		public void ValidateRebet()
		{
			int chipsRequired = 0;
			foreach (var kv in seatBetDict) {
				chipsRequired += kv.Value;
			}

			int prevChipsRequired = 0;
			foreach (var kv in previousBet) {
				prevChipsRequired += kv.Value;
			}

			if (prevChipsRequired > balance) {
				throw new NotEnoughCoinsException ();
			}
		}

		/// <summary>
		/// Requires five times the chip in balance, then validates each of the five seats as a
		/// single bet. Any other bType skips the per-seat checks.
		/// </summary>
		private void ValidateOEBet(string bType){
			int chipsRequired = 0;
			chipsRequired = betChipsController.curSelectedChip * 5;

			if (chipsRequired > balance) {
				throw new NotEnoughCoinsException ();
			}
			List<string> list = new List<string>();
			list.Clear();
			for (int i = 0; i < 10; i++) {
				string seat=null;
				switch (bType) {
				case "EVENS":
					seat = i.ToString();
					if (i % 2 == 0) { list.Add (seat); }
					break;
				case "ODDS":
					seat = i.ToString();
					if (i % 2 != 0) { list.Add (seat); }
					break;
				}
			}

			foreach (string seat in list) {
				int val = betChipsController.curSelectedChip;
				
				try {
					ValidateSingleBet(val, seat);
				} catch (Exception e) {
					Debug.Log (e.ToString ());
					throw e;
				}
			}

		}

		/// <summary>
		/// Acts only during COUNTDOWN. It empties the table and re-offers Repeat when a snapshot
		/// exists.
		/// </summary>
		public void SendClearRequest(bool betClr = false)
		{
			if (gameState == GameUtils.GameState.COUNTDOWN) {
				switch (deviceType) {
				case GameUtils.GameDeviceType.NORMAL:
					balance += inPlay;
					inPlay = 0;
					UpdateInPlayChips (inPlay);
					UpdateBalance (balance);
					break;
				case GameUtils.GameDeviceType.PRINT:

						// When betClr is true the bets have just been sent, so inPlay is dropped
						// without being returned to balance.
						if (betClr) {
							inPlay = 0;
							UpdateInPlayChips (inPlay);
							UpdateBalance (balance);
						} else {
							balance += inPlay;
							inPlay = 0;
							UpdateInPlayChips (inPlay);
							UpdateBalance (balance);
						}
				break;
				}
				Clear ();
				EnablePlayButton (GameUtils.ButtonType.REPEAT, previousBet.Count > 0);
			}
		}

		/// <summary>
		/// Refunds the last chips placed on one seat and shows the seat's reduced total. The seat
		/// must already be in seatBetDict when lastBet is positive.
		/// </summary>
		public void SendClearSingleBetRequest(int lastBet, string seat, bool group = false)
		{
			balance += lastBet;
			inPlay -= lastBet;
			UpdateBalance (balance);
			UpdateInPlayChips(inPlay);

			if(lastBet > 0){
				int val = seatBetDict [seat];
				val -= lastBet;
				seatBetDict [seat] = val;

				OnUndo (seat, val);

			}
		}
			
		void OnUndo(string seat, int netChips){
			if (GameObject.Find (seat).GetComponent<Button_TZ> ()) {
				Button_TZ bbutton = GameObject.Find (seat).GetComponent<Button_TZ> ();
				bbutton.OnUndo (netChips);
			}
		}

		public void SendGroupBetRequest(string seat,string GroupName, Action<Exception> onError)
		{
		}

		public void SendUndoGroupBetRequest(ISFSArray betArray)
		{
		}

		/// <summary>
		/// Subtracts each amount from its seat and drops seats that reach zero or below; undoing 20
		/// from a seat holding 20 removes it and returns 20 to balance.
		/// </summary>
		public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
		{
			int prevVal;
			int differece = 0;
			if (betArray != null && betArray.Count > 0) {
				foreach (var dictBet in betArray) {
					int val = dictBet.Value;
					string seat = dictBet.Key;
					differece += val;
					prevVal = seatBetDict [seat];
					prevVal -= val;
					seatBetDict[seat] = prevVal;
					if (prevVal <= 0) { seatBetDict.Remove (seat); }

					OnUndo (seat, prevVal);
				}
			}

			balance = balance + differece;
			inPlay = inPlay - differece;
			UpdateBalance (balance);    
			UpdateInPlayChips(inPlay);
			if (seatBetDict.Count <= 0) {
				EnablePlayButton (GameUtils.ButtonType.CLEAR, false);
				EnablePlayButton (GameUtils.ButtonType.DOUBLE, false);
				EnablePlayButton (GameUtils.ButtonType.BET, false);
			}
		}

		/// <summary>
		/// Replaces the history with the server's list, keyed 0, 1, 2… in the order given.
		/// </summary>
		private void UpdateSpinHistory(List<GameUtils.SpinHistory> dt){

			spinHistoryDict.Clear ();
			int index = 0;
			foreach (GameUtils.SpinHistory result in dt) {
				spinHistoryDict.Add(index, result);
				index++;
			}
		}

		/// <summary>
		/// Stops every coroutine on this component, including the countdown, the race wait and the
		/// message timer.
		/// </summary>
		public void StopGame(){
			trackSection.Reset ();
			StopAllCoroutines ();
			audioManager.StopWheelSpin ();
			gameState = GameUtils.GameState.STOP_COUNTDOWN;
		}

		public void ClearGame(){
			ClearSpinHistory ();
			Clear ();
			betChipsController.ResetChips ();
			betChipsController.SelectChip (0);
			}

		/// <summary>
		/// Emptying seatBetDict before ResetBetButtons makes that call always find zero chips and
		/// disable Clear, Double and Bet.
		/// </summary>
		private void Clear(){
		
			seatBetDict.Clear ();
			ResetBetButtons ();

		}

		public void ClearSpinHistory(){
			scoreCard.Reset ();
			spinHistoryDict.Clear();
		}

		/// <summary>
		/// Clears every shared bet button and sums its seat's chips; when the sum is zero the
		/// bet-dependent buttons are disabled. Info is always enabled.
		/// </summary>
		public void ResetBetButtons(){
			int chip = 0;
			foreach (var betButton in betButtons) {
				betButton.Clear ();
				if (seatBetDict.ContainsKey(betButton.seat)) {
					chip += seatBetDict[betButton.seat];
				}
			}
			if (chip <= 0) {
				EnablePlayButton (GameUtils.ButtonType.CLEAR, false);
				EnablePlayButton (GameUtils.ButtonType.DOUBLE, false);
				EnablePlayButton (GameUtils.ButtonType.BET, false);

			}
			EnablePlayButton (GameUtils.ButtonType.INFO, true);
		}


		/// <summary>
		/// Requests today's ticket history, with both date bounds set to local midnight in
		/// milliseconds since 1970, plus the current UTC time.
		/// </summary>
		public void LoadHistory(GameUtils.PrintType printType){
			
			DateTime origin = new DateTime (1970, 1, 1);
			DateTime currentTime = new DateTime (DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
			TimeSpan diff = currentTime - origin;
			string milliSeconds = diff.TotalMilliseconds.ToString("####");

			string time = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

			string url = "http://" + SFSConnect.defaultHost + ":9097/valdario/gameHistoryREST/printerGameResultREST/index?username="+GameController.Instance.userName+"&game="+gameID+"&gametype=2&fromDate="+milliSeconds+"&toDate="+milliSeconds+"&time="+time;
			Debug.Log(url);
			StartCoroutine(LoadData(url, printType));
		}

		/// <summary>
		/// Returns the response text once the request has finished, and a placeholder string
		/// otherwise; LoadData calls it only after completion.
		/// </summary>
		private string jsonData(WWW www) {
			if (www.isDone) {
			
				return www.text;
			}
			else {
				return "not loaded";
			}
		}

		/// <summary>
		/// Waits each frame for the request. On an error it disposes the request and leaves the
		/// stored history untouched.
		/// </summary>
		private IEnumerator LoadData (string url,GameUtils.PrintType printType){
			string data = string.Empty;       
			WWW www = new WWW (url);      
			while (!www.isDone) {               
				yield return null;        
			}   
			if (www.error != null) { www.Dispose (); yield break; }
			data = jsonData(www);      
			www.Dispose ();
			JsonData rootData = JsonMapper.ToObject (data);      
			JsonData tData = rootData ["data"];

			// The old history is cleared only after a successful download, and then rebuilt from
			// each ticket in the JSON "data" array.
			GameController.Instance.gameHistory.Clear ();

			for (int i=0; i<tData.Count; i++){  
				int tId = (int)tData [i] ["ticketId"];  
				int pCs = (int)tData [i] ["playedChips"];   
				int wCs = (int)tData [i] ["winChips"];
				bool claimedd = (bool)tData [i] ["claimed"];  
				int gameIdd = (int)tData [i] ["gameId"];    
				double comm = (double)tData [i] ["stokezPoints"];   
				string LN = (string)tData [i] ["luckyNo"];   
				int PSV = (int)tData [i] ["bonusSpinVal"];   
				string drawTime= nextSpinHis;
				string ticketTime = (string)tData [i] ["ticketTime"];   
				bool canceled = (bool)tData [i] ["cancelled"];   
				bool hasBonus = (bool)tData [i] ["bonusSpin"];  
				int sPoint = (int)tData [i] ["startChips"];   
				int ePoint = (int)tData [i] ["endChips"];   

				List<Bets> singleBets = new List<Bets> ();    
				List<Bets> doubleBets = new List<Bets> ();   
				List<Bets> tripleBets = new List<Bets> ();   
				List<GroupBets> groupBets = new List<GroupBets> ();   

				// Inserts gameIDMark at the midpoint of the game ID, as UpdateRoomID does with TZ.
				string gId = gameIdd.ToString ();    
				int mid = gId.Length / 2;  
				string str1 = gId.Substring (0, mid);   
				string str2 = gId.Substring (mid, gId.Length - mid);   
				gId = str1 + gameIDMark + str2;  

				for (int j=0; j<tData [i] ["bets"].Count; j++) {
					string seat = (string)tData [i] ["bets"] [j] ["seatNo"];
					int chips = (int)tData [i] ["bets"] [j] ["chips"];     
					Debug.Log (tData [i] ["bets"] [j]);        
					double prize = (double)tData [i] ["bets"] [j] ["prize"];         
					Bets b = new Bets (seat, chips, prize);       
					// Bets are grouped by seat name length: one, two or three characters; any
					// other length is dropped.
					if(seat.Length == 1){        
						singleBets.Add (b);
					}else if(seat.Length == 2){   
						doubleBets.Add(b);
					}else if(seat.Length == 3){     
						tripleBets.Add(b);
					}
				}

				// Each group is sorted by seat name as text, so "10" sorts before "9".
				singleBets.Sort (delegate(Bets x, Bets y) {        
					return x.seatNo.CompareTo(y.seatNo);
				});      
				doubleBets.Sort (delegate(Bets x, Bets y) {         
					return x.seatNo.CompareTo(y.seatNo);     
				});     
				tripleBets.Sort (delegate(Bets x, Bets y) {     
					return x.seatNo.CompareTo(y.seatNo);   
				});          
				for (int k=0; k< tData [i] ["groupBets"].Count; k++) {  
					string group = (string)tData [i] ["groupBets"] [k] ["group"];   
					string seatNo = (string)tData [i] ["groupBets"] [k] ["seatNo"];  
					int chips = (int)tData [i] ["groupBets"] [k] ["chips"];    
					double prize = (double)tData [i] ["groupBets"] [k] ["prize"];
					GroupBets grpBet = new GroupBets (group, seatNo, chips, prize);   
					groupBets.Add (grpBet);   
				}
				
				GameHistory gc = new GameHistory (pCs, wCs, gId, PSV, LN, singleBets, doubleBets, tripleBets, groupBets);      
				GameController.Instance.gameHistory.Add (gc);
			}
		}

		void PrintTickets(GameUtils.PrintType printType){
		}

		void PrintAllTickets(GameUtils.PrintType printType){
		}

		#endregion
	}
}
