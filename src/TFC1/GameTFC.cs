/*
 * Runs one wheel-betting table as a Unity component. Init enters INITIATED, and server responses
 * then feed the timer, history, balance and results into the view. A one-second countdown
 * coroutine moves the round from COUNTDOWN to STOP_BETTING at 5 and ends it at 0. Bets are kept
 * locally in seatBetDict and groupBetDict, each stake moving from balance (held on the shared
 * GameController) into inPlay, and SendAllBetRequest sends them as one batch. A lucky response
 * waits for the timer to reach 0 and then spins the wheel. SpinComplete shows the result, and
 * betting reopens three seconds later.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using GameUtils;
using Sfs2X.Entities.Data;
using UnityEngine.UI;
using Aptitude;

namespace TFC1
{
    /**
     * Main class that handles the lifecycle of the game. This implementation of GameCentre interface
     */
    [RequireComponent(typeof(AudioManager_TFC))]
    public class GameTFC : MonoBehaviour, GameCentre
    {
        /// <summary>
        /// Current round phase. ChangeState writes it, and PopulateResetData, UpdateResetResponse
        /// and StopGame also set it directly. Bet methods act only in COUNTDOWN, the countdown loop
        /// runs only in COUNTDOWN or STOP_BETTING, and PlayMusic is silent in INITIATED.
        /// </summary>
        GameState gameState;
        /// <summary>
        /// Init sets this to NORMAL. NORMAL branches send bets when the stop-betting response
        /// arrives and refund stakes locally. PRINT branches show the bet button and send stakes as
        /// printer bets.
        /// </summary>
        GameDeviceType deviceType;
        /// <summary>
        /// SESSION while betting is open and SPINNING from a lucky response until
        /// EnableBettingState. UpdateResetResponse reads it to decide whether a reset is applied at
        /// once or stored in resetData.
        /// </summary>
        GameSpinState gameSpinState;

        [Header("Info Components")]
        public Transform infoLayer;
        public Windialog2X winDialog;
        public InfoPanelType infoPanelType;
        public InfoPanel infoPanel;

        /// <summary>
        /// Inserted into the middle of the round id shown in roomIDTxt; see UpdateRoomID.
        /// </summary>
        public string gameIDMark;

        [HideInInspector]
        public string nextSpin;
        /// <summary>
        /// LoadData copies this into each history entry's draw time.
        /// </summary>
        [HideInInspector]
        public string nextSpinHis;
        [HideInInspector]
        public string ticketID;

        public GameObject balanceAnim;
        public GameObject starAnimPanel;

        /// <summary>
        /// Filled by StartLuckyDraw and WaitForGameOver. The SHOWING_RESULT entry reads winNumer
        /// and totalWinAmount after the wheel stops.
        /// </summary>
        TotalWinAmount winTotal;
        int totalWinAmount;
        /// <summary>
        /// Must equal the name of a child under betBtnContainer, because SHOWING_RESULT finds the
        /// lucky button by this name.
        /// </summary>
        string winNumer;

        #region UI Components

        [Header("Wheel Components")]
        public WheelController_TFC wheelController;

        [Header("Button Components")]
        public Button_TFC[] betButton;
        [Space(10)]
        public GameObject chipVPrefab;
        [Space(10)]
        public Transform betBtnContainer;

        [Space(10)]
        [Header("Buttons")]
        public Button clearBtn;
        public Button repeatBtn;
        public Button doubleBtn;
        public Button infoBtn;
        public Button betBtn;

        [Space(10)]
        public Sprite btnSprite;

        [Space(10)]
        [Header("Bet Chips")]
        public BetChipController_TFC betChipsController;

        [Space(10)]
        [Header("Timer Components")]
        [Space(10)]
        public int totalGameTime;

        public string gameName;

        public string gameID;

        public string spinID;

        [Space(10)]
        public Color normalTimeColor;
        public Color lastChanceTimeColor;
        public Color noBetTimeColor;

        [Space(10)]
        public Text timerTxt;
        public Image timerBg;

        [Space(10)]
        public Text inplayTxt;
        public Text inplayTxt1;
        public Text winLabelTxt;
        public Text winTxt;
        public Text winTxt1;
        public Text balanceTxt;
        public Text balanceTxt1;
        public Text usernameTxt;
        public Text roomIDTxt;

        [Space(10)]
        [Header("StatusMsg")]
        public InstructionPanel_TFC instructionPanel;

        [Space(10)]
        public ScoreCard_TFC scoreCard;

        [Space(10)]
        public GameObject buttonBlocker;


        /// <summary>
        /// Per-seat stake caps chosen by seat name length: 1 character uses single, 2 uses double
        /// and 3 uses triple. UpdateInitResponse sets them, and the random and double bet paths
        /// check them.
        /// </summary>
        int singleBetLimit;
        int doubleBetLimit;
        int tripleBetLimit;

        public Text currentTime;
        public Text currentDate;
        public Text gameVersion;

        public Button[] randButton;

        #region Printer Components

        [Header("Printer Components")]
        public GameObject drawTimePanel;
        public Text drawTime;

        [Space(10)]
        public Sprite rulesPage;
        public GameObject wheelPanel;

        public InputField ticketIDF;

        public Button claimBtn;

        public Toggle autoClaimToggle;
        public Toggle printT;
        #endregion
        #endregion

        #region variables

        //Dictionary for Lucky Number
        Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();

        /// <summary>
        /// Two-digit seat names for random section 1, filled by InitSec1BetSlots. GenRandomBet and
        /// ValidateRandBet copy this list before drawing from it.
        /// </summary>
        public List<string> section1Slots = new List<string>();

        /// <summary>
        /// Looked up on every access. RequireComponent on the class keeps the component present on
        /// the same GameObject.
        /// </summary>
        internal AudioManager_TFC audioManager
        {
            get { return GetComponent<AudioManager_TFC>(); }
        }

        /// <summary>
        /// Forwards to the chip controller, so every bet path reads the chip the player has
        /// selected at call time.
        /// </summary>
        public int curChip
        {
            get { return betChipsController.curSelectedChip; }
            set { betChipsController.curSelectedChip = value; }
        }

        IEnumerator messageIenum;

        //Game time
        public int gameTime
        {
            get;
            set;
        }

        /// <summary>
        /// Handle of the running WaitForGameOver, kept so that a newer lucky response can stop the
        /// older wait before starting its own.
        /// </summary>
        IEnumerator waitForGame;
        /// <summary>
        /// A reset that arrived mid-spin. WaitForGameOver applies it once the wheel starts, and
        /// hasData then stops it from being applied twice.
        /// </summary>
        ResetData resetData;

        /// <summary>
        /// True from the init response until the first lucky response. While it is true,
        /// UpdateResetResponse also runs EnableBettingState.
        /// </summary>
        bool firstGame;
        /// <summary>
        /// Set by UpdateBetResponse and read when the countdown reaches 3, to tell a NORMAL player
        /// whether the stake was accepted.
        /// </summary>
        bool betSaved;

        //Tab Index
        public int tripleBetTabIndex
        {
            get;
            set;
        }

        public string gameNameR { get { return gameName; } }

        //Dictionary to store bets placed on seat number

        public Dictionary<string, int> seatBetDict { get; set; }
        /// <summary>
        /// Group stakes keyed by the seat string passed to SendGroupBetRequest. SendAllBetRequest
        /// uses each key as a GameObject name to reach its GroupBtn_TFC.
        /// </summary>
        public Dictionary<string, int> groupBetDict { get; set; }
        /// <summary>
        /// Snapshot of seatBetDict that the Repeat button restores. It is overwritten only when
        /// there were bets to copy, so an empty round keeps the older stake.
        /// </summary>
        public Dictionary<string, int> previousBet { get; set; }
        public Dictionary<string, int> previousGroupBet { get; set; }
        /// <summary>
        /// Only UpdateDeleteResponse touches this list here, removing the entry whose ticketID
        /// matches.
        /// </summary>
        public LinkedList<MultiBet> multiBetHistory = new LinkedList<MultiBet>();

        /// <summary>
        /// Chips staked on the board this round. Local bet methods move amounts between balance and
        /// inPlay, so their sum stays the same until the server sends a new balance.
        /// </summary>
        public int inPlay { get; set; }

        /// <summary>
        /// Reads and writes go straight to the shared GameController, so every assignment here
        /// changes the balance the rest of the app sees.
        /// </summary>
        public int balance { get { return Aptitude.GameController.Instance.balance; } set { Aptitude.GameController.Instance.balance = value; } }

        public bool playerBonus { get { return Aptitude.GameController.Instance.playerBonus; } set { Aptitude.GameController.Instance.playerBonus = value; } }

        /// <summary>
        /// Bonus multiplier state. UpdateInitResponse forces powerSpinValue to 1 when the mode is
        /// off, while lucky and bonus responses store the server values as given. The wheel spin
        /// and the win dialog both receive it.
        /// </summary>
        public bool powerSpinMode
        {
            get;
            set;
        }

        public int powerSpinValue
        {
            get;
            set;
        }

        /// <summary>
        /// Seat counts for the random buttons, paired by index: randButton[0] bets 4 seats,
        /// randButton[1] bets 6, and so on. This array needs at least as many entries as randButton
        /// has buttons.
        /// </summary>
        int[] randomBetValues = { 4, 6, 8, 10 };

        public List<int> allClaimTickets { get; set; }

        #endregion

        #region Userdefine Functions

        public void Claim()
        {
            string s = ticketIDF.text;
        }
        public void AutoClaimToggle()
        {
        }
        public void PrintToggle()
        {
        }

        /// <summary>
        /// Runs every frame. "hh" gives a 12-hour clock and "tt" adds the AM/PM designator.
        /// </summary>
        void Update()
        {
            currentDate.text = DateTime.Now.ToString("dd-MM-yyyy");
            currentTime.text = DateTime.Now.ToString("hh:mm:ss tt");
        }

        public void OpenPanel(bool open)
        {
        }

        #region Change State
        /// <summary>
        /// Stores the new phase and then runs that phase's entry actions. STOP_COUNTDOWN and any
        /// other phase without a case only record the state.
        /// </summary>
        void ChangeState(GameState state)
        {
            gameState = state;
            switch (state)
            {
                case GameState.INITIATED:

                    gameSpinState = GameSpinState.SESSION;
                    gameVersion.text = "V " + Application.version;

                    UpdateUserName(GameController.Instance.userName);
                    

                    // Only PRINT devices show the bet button. NORMAL devices send bets
                    // automatically when betting stops.
                    switch (deviceType)
                    {
                        case GameDeviceType.NORMAL:
                            betBtn.gameObject.SetActive(false);
                            break;
                        case GameDeviceType.PRINT:
                            betBtn.gameObject.SetActive(true);
                            break;
                    }                    
                    

                    // Fresh dictionaries for the session. Every bet and response handler assumes
                    // they exist, so Init must run before any of them.
                    seatBetDict = new Dictionary<string, int>();
                    groupBetDict = new Dictionary<string, int>();
                    previousBet = new Dictionary<string, int>();
                    previousGroupBet = new Dictionary<string, int>();
                    allClaimTickets = new List<int>();

                    HideInstructionPanel();                                       

                    drawTimePanel.SetActive(true);

                    audioManager.StopWheelSpin();

                    infoPanel.EnablePanel(false);

                    // These lists are static, so they are shared by all instances and outlive this
                    // object. Clearing them here drops buttons left from an earlier session.
                    betButtons.Clear();
                    grpBetButtons.Clear();

                    balanceAnim.SetActive(false);
                    DisableStartAnimPanel();

                    // Each click first performs its action and then plays a sound.
                    clearBtn.onClick.AddListener(() => { OnClearBtnClick(); PlayMusic(Music.UNDO); });
                    doubleBtn.onClick.AddListener(() => { OnDoubleBtnClick(); PlayMusic(Music.CHIPS); });
                    repeatBtn.onClick.AddListener(() => { OnRepeatBtnClick(); PlayMusic(Music.CHIPS); });
                    infoBtn.onClick.AddListener(() => { OnInfoBtnClick(); PlayMusic(Music.CHIPS); });
                    betBtn.onClick.AddListener(() => { OnBetBtnClick(); PlayMusic(Music.CHIPS); });

                    // All action buttons stay disabled until betting opens and bets exist.
                    EnableGameButtons(ButtonType.INFO, false);
                    EnableGameButtons(ButtonType.CLEAR, false);
                    EnableGameButtons(ButtonType.REPEAT, false);
                    EnableGameButtons(ButtonType.DOUBLE, false);
                    EnableGameButtons(ButtonType.BET, false);

                    wheelController.Reset();

                    InitButtonPanels();
                    // The blocker covers the board until EnableBettingState lifts it.
                    EnableBlocker(true);


                    InitSec1BetSlots();
                    InitRandomBetButton(randButton, randomBetValues, 1);
                    scoreCard.Reset();
                    betChipsController.ResetChips();
                    betChipsController.SelectChip(0);
                    UpdatePlayForChips(0);
                    UpdateWonChips("0");
                    EnableWinLabel(false);
                    DisableWinDialog();
                    UpdateBalance(balance);
                    UpdateStatusMsg(string.Empty);

                    break;
                case GameState.COUNTDOWN:
                    infoPanel.EnablePanel(false);
                    EnableGameButtons(ButtonType.INFO, true);
                    break;
                case GameState.STOP_BETTING:
                    switch (deviceType)
                    {
                        case GameDeviceType.NORMAL:
                            // Example: balance 900 and inPlay 100 become balance 1000 and inPlay
                            // 0. UpdateLuckyResponse later overwrites balance with the server's
                            // figure.
                            balance = balance + inPlay;
                            // The stakes just sent are kept for Repeat before the table empties.
                            if (seatBetDict.Count > 0)
                            {
                                previousBet = new Dictionary<string, int>(seatBetDict);
                            }
                            seatBetDict.Clear();
                            inPlay = 0;
                            UpdatePlayForChips(inPlay);
                            UpdateBalance(balance);
                            Clear();
                            break;
                        case GameDeviceType.PRINT:
                            break;
                    }

                    // These steps run for both device types: the board is locked, inputs are
                    // disabled and the action buttons are turned off until betting reopens.
                    PlayMusic(Music.NO_MORE_BET);
                    infoPanel.EnablePanel(false);
                    EnableWinLabel(false);
                    wheelController.ResetWheelComponents();
                    EnableBlocker(true);
                    DisablePlay(true);
                    DisableInputFields();
                    SwitchSpritePlayWin(false);
                    EnableGameButtons(ButtonType.INFO, false);
                    EnableGameButtons(ButtonType.CLEAR, false);
                    EnableGameButtons(ButtonType.REPEAT, false);
                    EnableGameButtons(ButtonType.DOUBLE, false);

                    break;
                case GameState.SPINNING:
                    // Clears the previous result highlight before StartLuckyDraw starts the wheel.
                    wheelController.highlight.ResetResult();
                    break;
                case GameState.SHOWING_RESULT:
                    EnableWinLabel(true);
                    scoreCard.ShowSpinHistory(spinHistoryDict);

                    // Transform.Find returns null when no child has this name, and reading
                    // .gameObject on it would then throw. winNumer must name a direct child of
                    // betBtnContainer.
                    GameObject luckyButton = betBtnContainer.transform.Find(winNumer).gameObject;
                    luckyButton.GetComponent<Button_TFC>().ShowHighlight();

                    wheelController.highlight.ShowResult(2, totalWinAmount);

                    // Win effects run only for a positive total. A zero win still updates history,
                    // balance and the next round.
                    if (totalWinAmount > 0)
                    {
                        luckyButton.GetComponent<Button_TFC>().ShowWinData(totalWinAmount);
                        UpdateStatusMsg(Constants_TFC.YOU_WIN);
                            
                        SwitchSpritePlayWin(true);

                        PlayMusic(Music.WIN);
                        balanceAnim.SetActive(false);
                        ShowStartAnimPanel();

                        winDialog.SetWinData(totalWinAmount.ToString(), powerSpinValue);

                        // Coins are thrown only for wins of at least 900.
                        if (totalWinAmount >= 900)
                        {
                            wheelController.ThrowCoins();
                        }
                    // This check sits inside the win branch, so the multiplier dialog needs a win,
                    // a multiplier above 1 and the player bonus flag all at once.
                    if (powerSpinValue > 1 && Aptitude.GameController.Instance.playerBonus)
                    {
                        ShowWinDialog();
                    }
                    }
                    
                    UpdateBalance(balance);

                    // Leaving the game is allowed again once a result is on screen.
                    UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(true);

                    EnableGameButtons(ButtonType.INFO, true);
                    // The nested call leaves the state at COUNTDOWN. Invoke runs
                    // EnableBettingState by name three seconds later, so the win highlight stays
                    // visible until the board is cleared.
                    ChangeState(GameState.COUNTDOWN);
                    Invoke("EnableBettingState", 3);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Shows the dialog and hides it after 3 seconds. Invoke refers to DisableWinDialog by its
        /// string name, so renaming that method stops the auto-hide without a compile error.
        /// </summary>
        public void ShowWinDialog()
        {
            winDialog.EnableDialog(true);
            Invoke("DisableWinDialog", 3);
        }

        public void DisableWinDialog()
        {
            winDialog.EnableDialog(false);
        }

        /// <summary>
        /// Plays the win star animation and switches the panel off after 5 seconds through Invoke.
        /// </summary>
        void ShowStartAnimPanel()
        {
            starAnimPanel.SetActive(true);
            starAnimPanel.GetComponent<Animator>().Play("StartPanelAnim");
            Invoke("DisableStartAnimPanel", 5);
        }

        void DisableStartAnimPanel()
        {
            starAnimPanel.SetActive(false);
        }

        /// <summary>
        /// Builds 24 names, "00"–"03", "10"–"13", up to "50"–"53". The D2 format pads to two
        /// digits, so 3 becomes "03". These strings must match seatBetDict keys and seat GameObject
        /// names.
        /// </summary>
        void InitSec1BetSlots()
        {
            for (int i = 0; i < 4; i++)
            {
                section1Slots.Add(i.ToString("D2"));
            }
            for (int i = 10; i < 14; i++)
            {
                section1Slots.Add(i.ToString("D2"));
            }
            for (int i = 20; i < 24; i++)
            {
                section1Slots.Add(i.ToString("D2"));
            }
            for (int i = 30; i < 34; i++)
            {
                section1Slots.Add(i.ToString("D2"));
            }
            for (int i = 40; i < 44; i++)
            {
                section1Slots.Add(i.ToString("D2"));
            }
            for (int i = 50; i < 54; i++)
            {
                section1Slots.Add(i.ToString("D2"));
            }
        }

        internal void DisableInputFields()
        {
            foreach (Button_TFC btn in betButtons)
            {
                btn.DisableInputField();
            }
        }

        public void EnableBlocker(bool v)
        {
            buttonBlocker.SetActive(v);
        }

        /// <summary>
        /// Reopens the board for a new round: it keeps a Repeat snapshot, empties the board and
        /// unblocks input.
        /// </summary>
        void EnableBettingState()
        {
            UpdateBalance(balance);
            UpdateStatusMsg(Constants_TFC.PLACE_YOUR_CHIPS);
            audioManager.PlayMusic(Music.PLACE_BETS);

            // The snapshot is replaced only when bets exist. In the NORMAL flow STOP_BETTING
            // already emptied seatBetDict, so the copy taken there is the one that stands.
            if (seatBetDict.Count > 0)
                previousBet.Clear();
            foreach (var bet in seatBetDict)
                previousBet.Add(bet.Key, bet.Value);
            if (previousBet.Count > 0)
                EnableGameButtons(ButtonType.REPEAT, true);

            // Zeroed without crediting balance, so any stake still counted here stays deducted.
            inPlay = 0;

            #region game reset
            // ResetBetButtons runs while seatBetDict still holds entries, so it can see leftover
            // stakes before the dictionary is emptied.
            ResetBetButtons();
            seatBetDict.Clear();
            UpdatePlayForChips(inPlay);            
            #endregion

            EnableBlocker(false);
            wheelController.ShowBonusOnReset();
            gameSpinState = GameSpinState.SESSION;

            OpenPanel(false);

            // SendClearRequest acts only in COUNTDOWN, which both callers reach before this runs.
            // With inPlay already 0 it refunds nothing and only reruns Clear.
            SendClearRequest();
        }

        /// <summary>
        /// Entry point for a session. It sets up audio, the device type and the claim button, then
        /// enters INITIATED.
        /// </summary>
        public void Init(string gID)
        {
            #region GAME SPECIFC
            // The header flag is negated before it is passed to Mute.
            audioManager.Mute(!UIManager.Instance.header.muteB);

            deviceType = GameDeviceType.NORMAL;
            gameID = gID;

            printT.onValueChanged.AddListener(delegate
            {
                PrintToggle();
            });

            // Existing listeners are removed first, so calling Init again does not stack claim
            // handlers.
            claimBtn.onClick.RemoveAllListeners();
            claimBtn.onClick.AddListener(delegate
            {
                Claim();
            });
            // Added after Claim, so Claim reads ticketIDF.text before this listener empties the
            // field.
            claimBtn.onClick.AddListener(delegate
            {
                ticketIDF.text = "";
            });
            ChangeState(GameState.INITIATED);
            #endregion
        }

        #region Buttons

        void InitButtonPanels()
        {
            InitSingleButtons();
        }

        /// <summary>
        /// Gives every single-seat button a hidden value chip labelled "Play", then resets and
        /// initialises the button.
        /// </summary>
        void InitSingleButtons()
        {
            foreach (Button_TFC btn in betButton)
            {
                GameObject valueChip = Instantiate(chipVPrefab, btn.transform);
                // The new chip is the last child at this point. Index childCount − 2 moves it just
                // before the previously last child, which keeps drawing on top. Example: 3
                // children become 4, the chip moves to index 2 and the old last child stays at
                // index 3.
                valueChip.transform.SetSiblingIndex(valueChip.transform.parent.childCount - 2);

                valueChip.transform.localPosition = new Vector3(-1, -28);

                btn.valueChipG = valueChip;
                btn.DisableInputField();
                valueChip.GetComponent<RectTransform>().sizeDelta = new Vector2(50, 50);
                // The chip's image starts hidden, and its label is set to "Play" just below.
                valueChip.GetComponent<Image>().enabled = false;

                valueChip.transform.GetChild(0).GetComponent<Text>().text = "Play";

                btn.GetComponent<Button_TFC>().Reset();

                btn.GetComponent<Button_TFC>().InitButton();
            }
        }

        /// <summary>
        /// Wires each random button to RandBet with the seat count at the same index.
        /// </summary>
        void InitRandomBetButton(Button[] randButtons, int [] seatCounts, int section)
        {         
            for (int i = 0; i < randButtons.Length; i++)
            {
                // Loop-local copies give each lambda its own seat count and button. Capturing i
                // directly would leave every lambda with the final loop value.
                int seatCount = seatCounts[i];
                Button randButton = randButtons[i];
                randButtons[i].onClick.AddListener(() => RandBet(section, seatCount, randButton));
            }

        }

        /// <summary>
        /// Runs a random bet and warns the player when it was only partly placed or not placed at
        /// all. A full placement shows nothing.
        /// </summary>
        public void RandBet(int section, int seatCount, Button button)
        {
            PlayMusic(Music.BUTTON);
            RandomBet status = GenRandomBet(section, seatCount, OnError);

            bool validateSuccess = false;
            bool partialBetSuccess = false;

            switch (status)
            {
                case RandomBet.FULL:
                    validateSuccess = true;
                    break;
                case RandomBet.PARTIAL:
                    validateSuccess = true;
                    partialBetSuccess = true;
                    break;
                case RandomBet.NONE:
                    validateSuccess = false;
                    break;
            }
            if (!validateSuccess || partialBetSuccess)
            {
                UpdateStatusMsg(Constants_TFC.NOT_ENOUGH_POINTS);
                UIManager.Instance.alertDialog.SetActive(true);
                UIManager.Instance.alertDialog.GetComponent<AlertDialog>().SetText("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
            }
            
        }

        /// <summary>
        /// Chooses seatCount random section-1 seats, stakes curChip on each one the player can
        /// afford, and returns FULL, PARTIAL or NONE.
        /// </summary>
        public RandomBet GenRandomBet(int section, int seatCount, Action<System.Exception> onError)
        {
            int chipsReq = 0;
            ISFSArray randomBets = new SFSArray();
            int prevRandBets = 0;
            // Kept because balance changes inside SendRandomBetRequest, and the return test needs
            // the balance from before the bet.
            int startBalance = balance;
            try
            {
                // Throws when not even one chip fits. chipsReq and prevRandBets then stay 0, so
                // the method returns FULL and the only message comes from onError.
                ValidateRandBet(section, seatCount);

                List<string> selectedSlots = null;

                List<string> slotsForPlay = new List<string>();             

                int slots = 0;

                if (section == 1)
                {
                    slots = section1Slots.Count;
                    selectedSlots = new List<string>(section1Slots);
                }

                List<string> prevBetSeatList = new List<string>();

                // Stakes already on section seats are summed into prevRandBets because
                // SendRandomBetRequest refunds them and replaces those seats.
                foreach (var slot in selectedSlots)
                {
                    if (seatBetDict.ContainsKey(slot))
                    {
                        prevRandBets += seatBetDict[slot];
                        prevBetSeatList.Add(slot);
                    }
                }
                for (int i = 0; i < seatCount; i++)
                {
                    // Each pick is removed from the copy, so the same seat cannot be drawn twice
                    // in one call.
                    int randomIndex = UnityEngine.Random.Range(0, selectedSlots.Count);
                    string slot = selectedSlots[randomIndex];
                    slotsForPlay.Add(slot);
                    selectedSlots.Remove(slot);
                }
                
                foreach (string slot in slotsForPlay)
                {
                    chipsReq += curChip;

                    // The running cost is compared with balance plus the refundable old stakes.
                    // Example: curChip 10, balance 25, nothing previous, 4 seats: 10 and 20 pass,
                    // 30 and 40 fail, so two bets are added.
                    if (chipsReq <= balance + prevRandBets)
                    {
                        SFSObject obj = new SFSObject();
                        obj.PutText("seat", slot);
                        obj.PutInt("bet", curChip);
                        randomBets.AddSFSObject(obj);
                    }
                }

                // Uses tab index 1, and hands over the seats whose old stakes must be wiped.
                SendRandomBetRequest(section, randomBets, 1, prevRandBets, prevBetSeatList, chipsReq, prevRandBets);
            }
            catch (Exception e)
            {
                onError(e);
            }

            // chipsReq counts every drawn seat, including rejected ones. In the example above 40 >
            // 25 with two bets added, so the result is PARTIAL.
            if (chipsReq <= startBalance + prevRandBets)
            {
                return RandomBet.FULL;
            }
            if (randomBets.Count > 0)
            {
                return RandomBet.PARTIAL;
            }
            return RandomBet.NONE;
        }

        /// <summary>
        /// Searches the whole scene for group buttons on every call, so each group recomputes its
        /// total from the current seat values.
        /// </summary>
        public void UpdateTotalBalanceGroup()
        {
            GroupBtn_TFC[] allGroups = FindObjectsOfType<GroupBtn_TFC>();

            foreach (GroupBtn_TFC group in allGroups)
            {
                group.UpdateTotalAmount();
            }
        }

        /// <summary>
        /// Matches by GameObject name anywhere in the scene, so seat names must be unique across
        /// the scene.
        /// </summary>
        public GameObject GetSeatBySeatNo(string seatNo)
        {
            return GameObject.Find(seatNo);
        }

        /// <summary>
        /// MaxLimitReachedException shows the limit message. Any other exception, whatever its
        /// type, shows the not-enough-points alert.
        /// </summary>
        public void OnError(Exception e)
        {
            if (e is MaxLimitReachedException)
            {
                UpdateStatusMsg(Constants_TFC.MAX_LIMIT_REACHED);
                UIManager.Instance.alertDialog.SetActive(true);
                UIManager.Instance.alertDialog.GetComponent<AlertDialog>().SetText(Constants_TFC.MAX_LIMIT_REACHED);
            }
            else
            {
                UpdateStatusMsg(Constants_TFC.NOT_ENOUGH_POINTS);
                UIManager.Instance.alertDialog.SetActive(true);
                UIManager.Instance.alertDialog.GetComponent<AlertDialog>().SetText(Constants_TFC.NOT_ENOUGH_POINTS);
            }
        }

        
        
        #endregion

        /// <summary>
        /// Enabling also swaps in btnSprite, while disabling leaves the current sprite in place.
        /// INFO only toggles interactability.
        /// </summary>
        public void EnableGameButtons(ButtonType buttonType, bool enable)
        {
            switch (buttonType)
            {
                case ButtonType.CLEAR:
                    
                    clearBtn.interactable = enable;
                    if (enable)
                    {
                        clearBtn.image.sprite = btnSprite;
                    }
                    break;
                case ButtonType.REPEAT:

                    repeatBtn.interactable = enable;
                    if (enable)
                    {
                        repeatBtn.image.sprite = btnSprite;
                    }
                    break;
                case ButtonType.DOUBLE:

                    doubleBtn.interactable = enable;
                    if (enable)
                    {
                        doubleBtn.image.sprite = btnSprite;
                    }
                    break;
                case ButtonType.INFO:

                    infoBtn.interactable = enable;
                    break;
                case ButtonType.BET:

                    betBtn.interactable = enable;
                    if (enable)
                    {
                        betBtn.image.sprite = btnSprite;
                    }
                    break;
            }
        }
        
        /// <summary>
        /// The order matters: SendClearRequest ends in Clear, which empties seatBetDict, so sending
        /// after it would send no seat bets.
        /// </summary>
        public void OnBetBtnClick()
        {
            SendAllBetRequest();
            SendClearRequest();
        }
        void OnClearBtnClick()
        {
            SendClearRequest();
        }

        void OnDoubleBtnClick()
        {
            SendDoubleRequest(OnError);
        }

        void OnRepeatBtnClick()
        {
            SendRebetRequest(OnError);
        }

        void OnInfoBtnClick()
        {
            infoPanel.OnHistoryPressed();
        }           

        public void UpdatePlayForChips(int data)
        {
            // Both labels show the same value.
            inplayTxt.text = data.ToString();
            inplayTxt1.text = data.ToString();
        }

        public void UpdateWonChips(string data)
        {
            winTxt.text = data.ToString();
            winTxt1.text = data.ToString();
        }

        /// <summary>
        /// Toggles only the Text components. The GameObjects stay active.
        /// </summary>
        void EnableWinLabel(bool enable)
        {
            winTxt.enabled = enable;
            winTxt1.enabled = enable;
        }

        /// <summary>
        /// Only true does anything. Passing false leaves the objects as they are.
        /// </summary>
        public void SwitchSpritePlayWin(bool b)
        {
            if (b == true)
            {
                winTxt.gameObject.SetActive(true);
                winTxt1.gameObject.SetActive(true);
            }
        }

        void UpdateUserName(string data)
        {
            usernameTxt.text = data;
        }

        /// <summary>
        /// Unity's bool conversion skips labels that are unassigned or destroyed. The header
        /// balance is updated in every case.
        /// </summary>
        public void UpdateBalance(int data)
        {
            if (balanceTxt)
                balanceTxt.text = data.ToString();
            if (balanceTxt1)
                balanceTxt1.text = data.ToString();

            UIManager.Instance.UpdatePlayerBalance(data);
        }

        /// <summary>
        /// Puts gameIDMark into the middle of the id. Example: "123456" gives mid 3, so the result
        /// is "123"+mark+"456". "12345" gives mid 2, so the result is "12"+mark+"345".
        /// </summary>
        public void UpdateRoomID(string roomid)
        {
            if (roomid.Length >= 2)
            {
                int mid = roomid.Length / 2;

                string spinIdFirstHalf = roomid.Substring(0, mid);
                string spinIdSecondHalf = roomid.Substring(mid, roomid.Length - mid);
                roomid = spinIdFirstHalf + gameIDMark + spinIdSecondHalf;
            }
            else
            {
                // Ids shorter than two characters get the mark appended at the end instead.
                roomid += gameIDMark;
            }

            if(roomIDTxt)
            roomIDTxt.text = roomid;
        }

        void UpdateNextSpinTxt(string data)
        {
            drawTime.text = data;
        }
        /// <summary>
        /// Replaces the message at once, and stops messageIenum first if one is set.
        /// </summary>
        public void UpdateStatusMsg(string msg)
        {
            if (messageIenum != null)
            {
                StopCoroutine(messageIenum);
            }
            instructionPanel.msgTxt.text = msg;
        }

        /// <summary>
        /// Shows the panel, waits 3 seconds and then calls HideInstructionPanel.
        /// </summary>
        IEnumerator ShowInstructionPanel()
        {
            instructionPanel.gameObject.SetActive(true);

            yield return new WaitForSeconds(3);

            HideInstructionPanel();
        }

        internal void HideInstructionPanel()
        {
        }

        /// <summary>
        /// Holds a lucky result until the visible countdown reaches 0, then shows the win amount
        /// and starts the spin.
        /// </summary>
        IEnumerator WaitForGameOver(string lucky, int winAmount, TotalWinAmount totalWin, bool hasWin, int balance)
        {
            // Polls once per frame. A result that arrives with time left waits for the local
            // timer.
            while (gameTime > 0)
            {
                yield return null;
            }
            if (hasWin)
            {
                UpdateWonChips(winAmount.ToString());
            }
            else
            {
                winTxt.text = string.Empty;
                winTxt1.text = string.Empty;
            }
            // Must be set before StartLuckyDraw, because the SHOWING_RESULT entry reads winNumer
            // once the wheel stops.
            winNumer = lucky;
            StartLuckyDraw(lucky, winAmount, totalWin);

            // A reset that came in during the spin is applied now, which restarts the countdown
            // for the next round.
            if (resetData != null && resetData.hasData)
            {
                PopulateResetData();
            }
        }

        /// <summary>
        /// Stores the win values for SHOWING_RESULT, then enters SPINNING before the wheel starts
        /// so the old highlight is cleared first.
        /// </summary>
        void StartLuckyDraw(string winNum, int winAmount, TotalWinAmount totalW)
        {
            winTotal = totalW;
            totalWinAmount = winAmount;

            ChangeState(GameState.SPINNING);
            wheelController.StartSpin(winNum, powerSpinMode, powerSpinValue);
        }

        /// <summary>
        /// Moves the round to its result display. That entry runs on into COUNTDOWN and schedules
        /// betting to reopen.
        /// </summary>
        internal void SpinComplete()
        {
            ChangeState(GameState.SHOWING_RESULT);
        }

        #region Sound
        public void PlayMusic(Music music)
        {
            // Setup in INITIATED plays no sounds, including those from its own reset steps.
            if (gameState != GameState.INITIATED)
            {
                audioManager.PlayMusic(music);
            }
        }
        #endregion

        /// <summary>
        /// Applies the stored resetData: next spin text, round id, remaining time and a new
        /// countdown.
        /// </summary>
        public void PopulateResetData()
        {
            UpdateNextSpinTxt(resetData.nextSpin);

            // The old countdown is stopped first so that two loops never tick gameTime together.
            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }
            countdownTimerCo = StartCountdown();

            // The current board is copied for Repeat before the new round begins.
            if (seatBetDict.Count > 0)
            {
                previousBet.Clear();
                foreach (var bet in seatBetDict)
                    this.previousBet.Add(bet.Key, bet.Value);
            }

            spinID = resetData.gameID;
            UpdateRoomID(resetData.gameID);
            gameTime = resetData.gameTime;

            UpdateTimer(gameTime, TimeFormat.SEC);
            // Clears the shared lag flag for the new round.
            GameController.Instance.lagProcessed = false;

            // Set directly, so the COUNTDOWN entry actions do not run. It must come before
            // StartCoroutine because the loop only runs in COUNTDOWN or STOP_BETTING.
            gameState = GameState.COUNTDOWN;
            // countdownTimerCo now holds the fresh enumerator, so this stop has nothing running to
            // halt before it is started.
            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);

            // Asks the server for the remaining seconds so the timer lines up with it.
            SendCurrentTimeRequest();
            if (resetData != null)
            {
                resetData.hasData = false;
            }
        }

        /// <summary>
        /// Deducts a server-requested amount. If balance alone covers it, the amount is taken
        /// directly. If balance plus inPlay covers it, the board is cleared first to free the
        /// stake. Otherwise nothing happens.
        /// </summary>
        public void UpdateAdjustPointResponse(int data)
        {
            if (balance >= data)
            {
                balance = balance - data;
            }
            else if (balance < data && (balance + inPlay) >= data)
            {
                // Example: balance 50, inPlay 80, amount 100. The clear refunds 80 to make 130,
                // and the deduction leaves 30.
                UIManager.Instance.alertDialog.SetActive(true);
                UIManager.Instance.alertDialog.GetComponent<AlertDialog>().SetText("Insufficient Balance..\nContact admin.");
                SendClearRequest();
                balance = balance - data;
            }
            else
            {
                return;
            }

            UpdateBalance(balance);

            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
        }

        public void UpdateTransferPointResponse(int data)
        {
            // The server adds points directly to the local balance, and the message reports the
            // amount.
            balance = balance + data;

            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been added to your balance.");
        }

        /// <summary>
        /// Sets up a round joined mid-session: limits, history, timer, room id and bonus state,
        /// then starts the countdown.
        /// </summary>
        public void UpdateInitResponse(int bal, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<SpinHistory> spinHistory, bool gameStarted, string spinID, string nextSpin, bool aClaim)
        {
            firstGame = true;

            UpdateNextSpinTxt(nextSpin);

            singleBetLimit = singleBetL;
            doubleBetLimit = doubleBetL;
            tripleBetLimit = tripleBetL;
            gameTime = gTime;
            int i = 0;
            // Entries are indexed from 0 in list order, and the wheel is placed on the first
            // entry's lucky number.
            spinHistoryDict.Clear();
            foreach (var spin in spinHistory)
            {
                spinHistoryDict.Add(i, spin);
                if (i == 0 )
                    wheelController.SetWinPos(spin.luckyNo);
                i++;
            }

            scoreCard.ShowSpinHistory(spinHistoryDict);

            // With 5 seconds or fewer left, betting is already closed. Example: gTime 4 enters
            // STOP_BETTING, and the countdown still runs because its loop accepts that state.
            if (gameTime <= 5)
            {
                ChangeState(GameState.STOP_BETTING);
            }
            else
            {
                ChangeState(GameState.COUNTDOWN);
                EnableBettingState();
            }

            if(gameTime < 3)
            {
                OpenPanel(true);
            }
            else
            {
                OpenPanel(false);
            }
            this.spinID = spinID;
            UpdateBalance(balance);
            UpdateRoomID(roomID);
            UpdateTimer(gameTime, TimeFormat.SEC);
            UpdatePlayForChips(inplay);            

            powerSpinMode = powerSpinM;
            // The multiplier counts only while bonus mode is on. Otherwise it is 1.
            powerSpinValue = powerSpinMode ? powerSpinV : 1;            

            UpdateBalance(balance);

            // A new countdown enumerator is created and started for the joined round.
            countdownTimerCo = StartCountdown();

            StartCoroutine(countdownTimerCo);
            gameSpinState = GameSpinState.SESSION;
        }

        /// <summary>
        /// Overwrites the remaining time. The running countdown carries on from the new value.
        /// </summary>
        public void UpdateCurrentTimeResponse(int sec)
        {
            gameTime = sec;
            UpdateTimer(sec, TimeFormat.SEC);
        }

        public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet)
        {
        }

        /// <summary>
        /// Records the round result. The server balance replaces the local one, the history is
        /// replaced, and a fresh wait for the timer begins.
        /// </summary>
        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int betAmount, int winAmount, TotalWinAmount totalWinValue, List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
        {
            firstGame = false;

            powerSpinMode = powerSpinM;
            powerSpinValue = powerSpinV;
            balance = bal;

            UpdateSpinHistory(spinHistory);

            // Only one wait may run, so a repeated lucky response restarts it with the newest
            // values.
            if (waitForGame != null)
            {
                StopCoroutine(waitForGame);
            }
            waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinValue, hasWin, bal);
            StartCoroutine(waitForGame);
            // While SPINNING, UpdateResetResponse stores resets instead of applying them.
            gameSpinState = GameSpinState.SPINNING;
        }

        public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
        {
            //Do Nothing
        }

        public void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay)
        {
           
        }

        public void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr)
        {
        }

        /// <summary>
        /// Takes the server's balance and stake, then empties the board.
        /// </summary>
        public void UpdateClearResponse(int bal, int betInplay)
        {
            UpdateBalance(bal);
            UpdatePlayForChips(betInplay);
            Clear();
        }

        public void UpdateStopResponse()
        {
        }

        public void UpdateBonusResponse(bool powerMode, int powerValue)
        {
            powerSpinMode = powerMode;
            powerSpinValue = powerValue;
        }

        /// <summary>
        /// Applies a new round at once when the timer has run out or betting is still open. During
        /// a spin with time left, it stores the data for WaitForGameOver.
        /// </summary>
        public void UpdateResetResponse(ResetData rData)
        {
            if ((gameTime == 0) || (gameSpinState == GameSpinState.SESSION))
            {
                // The first reset after the init response also reopens the board.
                if(firstGame)
                {
                    EnableBettingState();
                }

                UpdateNextSpinTxt(rData.nextSpin);

                if (countdownTimerCo != null)
                {
                    StopCoroutine(countdownTimerCo);
                }
                countdownTimerCo = StartCountdown();

                if (seatBetDict.Count > 0)
                {
                    previousBet.Clear();
                    foreach (var bet in seatBetDict)
                        this.previousBet.Add(bet.Key, bet.Value);
                }

                UpdateRoomID(rData.gameID);
                gameTime = rData.gameTime;

                UpdateTimer(gameTime, TimeFormat.SEC);
                spinID = rData.gameID;
                GameController.Instance.lagProcessed = false;

                // Set directly, as in PopulateResetData, so the countdown loop can run without
                // COUNTDOWN entry actions.
                gameState = GameState.COUNTDOWN;
                StopCoroutine(countdownTimerCo);
                StartCoroutine(countdownTimerCo);

                SendCurrentTimeRequest();
                if (resetData != null)
                {
                    resetData.hasData = false;
                }
            }
            else
            {
                // Kept until WaitForGameOver sees hasData and calls PopulateResetData.
                resetData = rData;
                resetData.hasData = true;
            }
        }        

        public void UpdateHistoryResponse(string cmd, SFSObject obj)
        {

        }

        public void UpdateBetSavedResponse(GameHistory ticketData, int balance, string ticketID, string nextSpinHis)
        {
            // A ticket id of "0" is treated as a failed save. Either way the server balance is
            // shown.
            if(ticketID == "0")
            {
                UpdateStatusMsg(Constants_TFC.TICKET_SAVED_FAILED);
            }
            else
            {
                UpdateStatusMsg(Constants_TFC.TICKET_SAVED + ticketID);
            }

            UpdateBalance(balance);
        }

        /// <summary>
        /// "0" means the claim was rejected and balance stays as it is. If the history list is
        /// open, it is reloaded to show the new claim state.
        /// </summary>
        public void UpdateClaimTicketResponse(string ticketID, int bal)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_TFC.INVALID_CLAIM);
            }
            else
            {
                balance = bal;
                UpdateBalance(bal);
                UpdateStatusMsg(Constants_TFC.TICKET_CLAIMED);
            }
            if (infoPanel.gameHistoryCont.activeSelf)
            {
                infoPanel.OnHistoryPressed();
            }
        }

        public void UpdateAutoClaimResponse(bool autoC)
        {
            if (autoC)
            {
                UpdateStatusMsg("AUTO CLAIM ENABLED");
            }
            else
            {
                UpdateStatusMsg("AUTO CLAIM DISABLED");
            }
        }

        /// <summary>
        /// The server balance after claiming all tickets is shown, and an open history list is
        /// refreshed.
        /// </summary>
        public void UpdateClaimTodayTicketResponse(int bal)
        {
            UpdateBalance(bal);
            UpdateStatusMsg(Constants_TFC.ALL_TICKETS_CLAIMED);
            if (infoPanel.gameHistoryCont.activeSelf)
            {
                infoPanel.OnHistoryPressed();
            }
        }

        public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
        {
        }

        /// <summary>
        /// "0" means the cancel failed. A successful cancel takes the server balance. Either way
        /// the matching ticket is removed from multiBetHistory.
        /// </summary>
        public void UpdateDeleteResponse(string tid, int balance)
        {
            if (tid == "0")
            {
                UpdateStatusMsg(Constants_TFC.TICKET_CANCEL_FAILED);
            }
            else
            {
                this.balance = balance;
                UpdateBalance(balance);
                UpdateStatusMsg(Constants_TFC.TICKET_CANCELED);
                if (infoPanel.gameHistoryCont.activeSelf)
                {
                    infoPanel.OnHistoryPressed();
                }
            }

            Debug.Log(balance);
            Debug.Log(tid + " delete ticket");

            MultiBet selectedMulti = null;

            // If several nodes match, the last one wins. With no match selectedMulti stays null
            // and Remove finds nothing.
            foreach (MultiBet node in multiBetHistory)
            {
                if (node.ticketID == tid)
                {
                    selectedMulti = node;
                }
            }

            multiBetHistory.Remove(selectedMulti);
        }

        /// <summary>
        /// Writes the server's repeated stakes onto the board and takes its balance and stake
        /// total.
        /// </summary>
        public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay)
        {
            if (seatsChipsArr != null && seatsChipsArr.Count > 0)
            {
                
                foreach (SFSObject seatBet in seatsChipsArr)
                {
                    string chipOnSeat = seatBet.GetText("seat");
                    int betValue = seatBet.GetInt("bet");
                    UpdateChipsOnSeat(chipOnSeat, betValue);
                    // Remove before Add overwrites the entry, because Add alone throws when the
                    // seat already has a key.
                    seatBetDict.Remove(chipOnSeat);
                    seatBetDict.Add(chipOnSeat, betValue);
                }
                
            }
            UpdateBalance(bal);
            UpdatePlayForChips(betInplay);
        }

        public void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay)
        {
            //Do Nothing
        }

        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal)
        {
            if (bets != null && bets.Count > 0)
            {
                
                foreach (SFSObject seatBet in bets)
                {
                    int betValue = seatBet.GetInt("bet");
                    string chipOnSeat = seatBet.GetText("seat");

                    UpdateChipsOnSeat(chipOnSeat, betValue);
                    seatBetDict.Remove(chipOnSeat);
                    seatBetDict.Add(chipOnSeat, betValue);
                }
            }
            UpdateBalance(bal);
            UpdatePlayForChips(betInplay);
        }

        /// <summary>
        /// Applies server undo amounts. Seats left at 0 are dropped from seatBetDict, so its count
        /// is the number of seats still holding stakes.
        /// </summary>
        public void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
        {
            if (undobets != null && undobets.Count > 0)
            {
                
                foreach (SFSObject seatBet in undobets)
                {
                    int betValue = seatBet.GetInt("bet");
                    string chipOnSeat = seatBet.GetText("seat");

                    UpdateChipsOnSeat(chipOnSeat, betValue);
                    seatBetDict.Remove(chipOnSeat);
                    if(betValue > 0)
                    {
                        seatBetDict.Add(chipOnSeat, betValue);
                    }
                }
            }
            UpdateBalance(bal);
            UpdatePlayForChips(betInplay);
            // Clear and Double turn off once no seat holds a stake.
            if (seatBetDict.Count <= 0)
            {
                EnableGameButtons(ButtonType.CLEAR, false);
                EnableGameButtons(ButtonType.DOUBLE, false);
            }
            UpdateBalance(bal);
            UpdatePlayForChips(betInplay);
        }

        /// <summary>
        /// Places the server's random bets on the board and takes its balance and stake total.
        /// </summary>
        public void UpdateRandomBetResponse(ISFSArray randomBets, int bal, int betInplay)
        {
            if (randomBets != null && randomBets.Count > 0)
            {   //Section 1
                foreach (SFSObject seatBet in randomBets)
                {
                    int betValue = seatBet.GetInt("bet");
                    string chipOnSeat = seatBet.GetText("seat");

                    UpdateChipsOnSeat(chipOnSeat, betValue);
                    seatBetDict.Remove(chipOnSeat);
                    seatBetDict.Add(chipOnSeat, betValue);
                }
            }
            UpdateBalance(bal);
            UpdatePlayForChips(betInplay);
        }

        public void UpdatePaySlipResponse(string cmd, SFSObject obj)
        {
        }

        /// <summary>
        /// A positive stake total means the server kept the bet. Zero marks it unsaved and clears
        /// the board locally.
        /// </summary>
        public void UpdateBetResponse(int bal, int betInplay)
        {
            if (betInplay > 0)
            {
                betSaved = true;
            }
            else
            {
                betSaved = false;
                SendClearRequest();
            }
        }

        /// <summary>
        /// Only NORMAL devices show the rejection message.
        /// </summary>
        public void UpdateBetErrorResponse()
        {
            switch (deviceType)
            {
                case GameDeviceType.NORMAL:
                    UpdateStatusMsg(Constants_TFC.BET_NOT_ACCEPTED);
                    break;
                case GameDeviceType.PRINT:
                    break;
            }
        }

        /// <summary>
        /// Tells the player the bet was refused, clears the board and shows the server balance.
        /// </summary>
        public void UpdateBetNotSavedResponse(int bal)
        {
            UpdateStatusMsg(Constants_TFC.BET_NOT_ACCEPTED);
            SendClearRequest();
            UpdateBalance(bal);
        }

        /// <summary>
        /// Locks the board. On NORMAL devices it sends the round's bets.
        /// </summary>
        public void UpdateStopBettingResponse()
        {
            EnableBlocker(true);
            switch (deviceType)
            {
                case GameDeviceType.NORMAL:
                    // SendAllBetRequest reads seatBetDict, which the NORMAL STOP_BETTING entry
                    // empties. Bets reach the server only if this response comes before the local
                    // countdown reaches 5.
                    SendAllBetRequest();
                    break;
                case GameDeviceType.PRINT:
                    break;
            }
        }
        #region Timer

        /// <summary>
        /// Ticks once per second while time remains and the state is COUNTDOWN or STOP_BETTING. Any
        /// other state, such as SPINNING, ends the loop. Milestones compare with ==, so a resync
        /// that jumps past a value skips that milestone. Example: 6 then 4 never enters
        /// STOP_BETTING here.
        /// </summary>
        public IEnumerator StartCountdown()
        {
            while (gameTime > 0 && (gameState == GameState.COUNTDOWN || gameState == GameState.STOP_BETTING))
            {
                yield return new WaitForSeconds(1);

                UpdateGameTimer(1);
                UpdateTimer(gameTime, TimeFormat.SEC);

                // The last-chance sound and message fire once, exactly at 15 seconds.
                if (gameTime <= 15 && gameTime == 15)
                {
                    PlayMusic(Music.FINAL_CHANCE);
                    UpdateStatusMsg(Constants_TFC.LAST_CHANCE);
                }

                // At exactly 5 seconds betting closes and the board is locked.
                if (gameTime <= 5 && gameTime == 5)
                {
                    UpdateStatusMsg(Constants_TFC.NO_MORE_PLAY);
                    ChangeState(GameState.STOP_BETTING);
                }
                // At 3 seconds NORMAL players learn whether UpdateBetResponse marked the stake as
                // saved.
                if (gameTime == 3)
                {
                    if (deviceType == GameDeviceType.NORMAL)
                    {
                        if (betSaved)
                        {
                            UpdateStatusMsg(Constants_TFC.BET_ACCEPTED);
                        }
                        else
                        {
                            UpdateStatusMsg(Constants_TFC.BET_NOT_ACCEPTED);
                        }
                    }
                }
                if (gameTime == 2)
                {
                    OpenPanel(true);
                }   
                

                // STOP_COUNTDOWN has no case in ChangeState, so it only records the state. The
                // loop then stops because gameTime is 0.
                if (gameTime <= 0)
                {
                    ChangeState(GameState.STOP_COUNTDOWN);
                }
            }
        }

        /// <summary>
        /// Subtracts the elapsed seconds under lock_ and clamps at zero. Example: 1 − 1 = 0, and 0
        /// − 1 is held at 0.
        /// </summary>
        public void UpdateGameTimer(int seconds)
        {
            lock (lock_)
            {
                gameTime -= seconds;

                if (gameTime < 0)
                {
                    gameTime = 0;
                }
            }
        }

        void UpdateTimer(float secs, TimeFormat timeFormat)
        {
            switch (timeFormat)
            {
                case TimeFormat.MIN_SEC:
                    // Example: 75 seconds gives minutes 1 and seconds 15, shown as "01:15".
                    float minutes = Mathf.Floor(secs / 60);
                    float seconds = secs - minutes * 60;
                    timerTxt.text = minutes.ToString("00") + ":" + seconds.ToString("00");
                    break;
                case TimeFormat.SEC:
                    // "00" pads single digits, so 7 is shown as "07".
                    timerTxt.text = secs.ToString("00");
                    break;
            }
            // The fill grows as time runs out. Example: totalGameTime 60 and 15 seconds left give
            // 1 − 0.25 = 0.75.
            timerBg.fillAmount = 1 - (secs / totalGameTime);
        }
        #endregion

        #region SentRespRequests

        /// <summary>
        /// Sends a current_time extension request, with the same value as cmd.
        /// </summary>
        public void SendCurrentTimeRequest()
        {
            SFSObject currTimObj = new SFSObject();
            currTimObj.PutUtfString("cmd", "current_time");
            
            SFSConnect.Instance.SendExtensionRequest("current_time", currTimObj);
        }        

        /// <summary>
        /// Packs all board bets into one request. Each seat bet becomes an entry with one seat, and
        /// each group bet becomes an entry listing all of its connected seats.
        /// </summary>
        public void SendAllBetRequest()
        {
            ISFSArray singleBets = new SFSArray();

            foreach (KeyValuePair<string, int> bet in seatBetDict)
            {
                ISFSObject betobj = new SFSObject();

                ISFSObject innerbetobj = new SFSObject();
                ISFSArray connectedSeats = new SFSArray();

                // Single seats always use group id TFC_GRP1.
                innerbetobj.PutText("group_id", "TFC_GRP1");
                betobj.PutText("seat", bet.Key);
                connectedSeats.AddSFSObject(betobj);
                innerbetobj.PutSFSArray("seats", connectedSeats);
                innerbetobj.PutInt("bet", bet.Value);
                singleBets.AddSFSObject(innerbetobj);
            }

            if (groupBetDict.Count > 0)
            {
                foreach (KeyValuePair<string, int> groupBet in groupBetDict)
                {
                    GroupBtn_TFC group = GameObject.Find(groupBet.Key).GetComponent<GroupBtn_TFC>();
                    ISFSObject innergroupbetobj = new SFSObject();
                    ISFSArray connectedGroup = new SFSArray();
                    // The group id counts the connected seats, so a group joining 4 seats sends
                    // "TFC_GRP4".
                    innergroupbetobj.PutText("group_id", "TFC_GRP" + group.ConnectButtons.Length);
                    foreach (string seat in group.ConnectButtons)
                    {
                        ISFSObject innerperseatobj = new SFSObject();
                        innerperseatobj.PutText("seat", seat);
                        connectedGroup.AddSFSObject(innerperseatobj);
                    }
                    innergroupbetobj.PutSFSArray("seats", connectedGroup);
                    innergroupbetobj.PutInt("bet", groupBet.Value);
                    singleBets.AddSFSObject(innergroupbetobj);
                }
            }

            SFSObject singlebetobj = new SFSObject();
            singlebetobj.PutSFSArray("bets", singleBets);
            singlebetobj.PutUtfString("cmd", "bet");
            switch (deviceType)
            {
                case GameDeviceType.NORMAL:
                    SFSConnect.Instance.SendExtensionRequest("bet", singlebetobj);
                    break;
                case GameDeviceType.PRINT:
                    // Printer bets keep a Repeat snapshot at the moment of sending, because
                    // OnBetBtnClick clears the board right after.
                    if (seatBetDict.Count > 0 )
                    {
                        EnableGameButtons(ButtonType.REPEAT, true);
                        previousBet.Clear();
                        foreach (var bet in seatBetDict)
                            previousBet.Add(bet.Key, bet.Value);
                    }

                    SFSConnect.Instance.SendExtensionRequest("PRINTER_BET", singlebetobj);
                    break;
            }
        }

        /// <summary>
        /// Shows an amount on the seat or group named seatNo, preferring a Button_TFC over a
        /// GroupBtn_TFC. GameObject.Find returns null for an unknown name, and the GetComponent
        /// call on it would then throw.
        /// </summary>
        void UpdateChipsOnSeat(string seatNo, int chip)
        {
            EnableWinLabel(false);
            SwitchSpritePlayWin(false);
            if ((GameObject.Find(seatNo).GetComponent<Button_TFC>()))
            {
                Button_TFC btn = GameObject.Find(seatNo).GetComponent<Button_TFC>();
                btn.ValueUpdates(chip, false);
            }
            else if ((GameObject.Find(seatNo).GetComponent<GroupBtn_TFC>()))
            {
                GroupBtn_TFC btn = GameObject.Find(seatNo).GetComponent<GroupBtn_TFC>();
                btn.ValueUpdates(chip, false);
            }
        }

        /// <summary>
        /// Adds the selected chip to a seat. Validation runs before any money moves, so a rejected
        /// bet changes nothing. Example: chip 10 on a seat holding 20 gives 30, balance 100 becomes
        /// 90 and inPlay rises by 10.
        /// </summary>
        public void SendBetRequest(string seat, Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    int chip = betChipsController.curSelectedChip;
                    ValidateSingleBet(chip, seat);

                    inPlay += chip;
                    balance = balance - chip;
                    UpdateBalance(balance);

                    UpdatePlayForChips(inPlay);

                    int seatBetAmount = 0;

                    if (seatBetDict.ContainsKey(seat))
                    {
                        seatBetAmount = seatBetDict[seat];
                    }
                    seatBetAmount += chip;
                    seatBetDict[seat] = seatBetAmount;
                    UpdateChipsOnSeat(seat, seatBetAmount);
                }
                catch (Exception e)
                {
                    //handle exception
                    Debug.Log(e);
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Sets a seat to an absolute amount instead of adding to it. Validation compares
        /// currentBet with the balance before the old stake is refunded, and the 10000 cap counts
        /// the old stake too.
        /// </summary>
        public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    int chip = currentBet;
                    ValidateSingleBet(chip, seat);
                    // The old stake is refunded first. Example: a seat at 20 set to 50 changes
                    // balance by +20 then −50, a net −30, and inPlay moves the other way.
                    if (seatBetDict.ContainsKey(seat))
                    {
                        inPlay -= seatBetDict[seat];
                        balance += seatBetDict[seat];
                    }
                    inPlay += chip;
                    balance = balance - chip;
                    UpdateBalance(balance);

                    UpdatePlayForChips(inPlay);

                    seatBetDict[seat] = chip;
                    UpdateChipsOnSeat(seat, chip);
                }
                catch (Exception e)
                {
                    //handle exception
                    Debug.Log(e);
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Replaces the stakes on the given seats with betArray's stakes. A seat whose amount is
        /// over its length-based limit is skipped and the limit message is shown.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList)
        {
            if (gameState == GameState.COUNTDOWN)
            {

                // Old seats are wiped only when new bets exist, and before the new amounts are
                // written, so a seat drawn again ends with only its new stake.
                if (betArray.Count > 0)
                {
                    foreach (string seat in prevBetSeatList)
                    {
                        seatBetDict.Remove(seat);                       
                        UpdateChipsOnSeat(seat, 0);
                    }
                }
                ISFSObject singlebetobj = new SFSObject();
                singlebetobj.PutSFSArray("bets", betArray);
                singlebetobj.PutInt("section", section);
                singlebetobj.PutInt("tab_index", tripleBetTabIndex);
                singlebetobj.PutUtfString("cmd", "randomBet");

                // The old section stakes go back to balance before the new ones are charged.
                // Example: 30 refunded and three new bets of 10 charged leave balance and inPlay
                // unchanged.
                balance += prevRandBets;
                inPlay -= prevRandBets;

                int chipsReq = 0;
                bool isExceeded = false;
                if (betArray != null && betArray.Count > 0)
                {
                    //Section 1
                    foreach (SFSObject seatBet in betArray)
                    {
                        bool isSingleExceeded = false;
                        int betValue = seatBet.GetInt("bet");
                        string chipOnSeat = seatBet.GetText("seat");
                        // Name length picks the cap. Section-1 names have two characters, so
                        // doubleBetLimit applies. Other lengths are not checked.
                        switch (chipOnSeat.Length)
                        {
                            case 1:
                                if (betValue > singleBetLimit)
                                {
                                    isSingleExceeded = true;
                                }
                                break;
                            case 2:
                                if (betValue > doubleBetLimit)
                                {
                                    isSingleExceeded = true;
                                }
                                break;
                            case 3:
                                if (betValue > tripleBetLimit)
                                {
                                    isSingleExceeded = true;
                                }
                                break;
                        }
                        if (!isSingleExceeded)
                        {
                            seatBetDict[chipOnSeat] = betValue;
                            UpdateChipsOnSeat(chipOnSeat, betValue);

                            chipsReq += betValue;
                        }
                        else
                        {
                            isExceeded = isSingleExceeded;
                        }
                    }
                }
                // Only accepted bets are charged. Skipped seats cost nothing.
                balance = balance - chipsReq;
                inPlay = inPlay + chipsReq;
                UpdateBalance(balance);
                UpdatePlayForChips(inPlay);
                if (isExceeded)
                {
                    UpdateStatusMsg(Constants_TFC.MAX_LIMIT_REACHED);
                }
            }
        }

        /// <summary>
        /// This is the overload GenRandomBet calls. It follows the same refund-then-charge steps as
        /// the five-argument version.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet)
        {
            if (gameState == GameState.COUNTDOWN)
            {

                // Clearing before writing means a seat picked again keeps only its new stake.
                if (betArray.Count > 0)
                {
                    foreach (string seat in prevBetSeatList)
                    {
                        seatBetDict.Remove(seat);                       
                        UpdateChipsOnSeat(seat, 0);
                    }
                }
                ISFSObject singlebetobj = new SFSObject();
                singlebetobj.PutSFSArray("bets", betArray);
                singlebetobj.PutInt("section", section);
                singlebetobj.PutInt("tab_index", tripleBetTabIndex);
                singlebetobj.PutUtfString("cmd", "randomBet");

                // The refunded old stakes are part of the amount that GenRandomBet's affordability
                // test allowed for.
                balance += prevRandBets;
                inPlay -= prevRandBets;

                int chipsReq = 0;
                bool isExceeded = false;
                if (betArray != null && betArray.Count > 0)
                {
                    //Section 1
                    foreach (SFSObject seatBet in betArray)
                    {
                        bool isSingleExceeded = false;
                        int betValue = seatBet.GetInt("bet");
                        string chipOnSeat = seatBet.GetText("seat");
                        switch (chipOnSeat.Length)
                        {
                            case 1:
                                if (betValue > singleBetLimit)
                                {
                                    isSingleExceeded = true;
                                }
                                break;
                            case 2:
                                if (betValue > doubleBetLimit)
                                {
                                    isSingleExceeded = true;
                                }
                                break;
                            case 3:
                                if (betValue > tripleBetLimit)
                                {
                                    isSingleExceeded = true;
                                }
                                break;
                        }
                        if (!isSingleExceeded)
                        {
                            seatBetDict[chipOnSeat] = betValue;
                            UpdateChipsOnSeat(chipOnSeat, betValue);

                            chipsReq += betValue;
                        }
                        else
                        {
                            isExceeded = isSingleExceeded;
                        }
                    }
                }
                balance = balance - chipsReq;
                inPlay = inPlay + chipsReq;
                UpdateBalance(balance);
                UpdatePlayForChips(inPlay);
                if (isExceeded)
                {
                    UpdateStatusMsg(Constants_TFC.MAX_LIMIT_REACHED);
                }
            }
        }

        /// <summary>
        /// Doubles existing seat stakes while they fit the balance, skipping seats whose doubled
        /// amount passes the length-based cap.
        /// </summary>
        public void SendDoubleRequest(Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    ValidateDoubleBet();

                    int chipsRequired = 0;
                    List<string> releventBets = new List<string>();

                    // The running total only grows, so once it passes the balance every later seat
                    // is left out. Dictionary order is unspecified, so which seats double can
                    // vary.
                    foreach (KeyValuePair<string, int> bet in seatBetDict)
                    {
                        chipsRequired += bet.Value;
                        if (chipsRequired <= this.balance)
                            releventBets.Add(bet.Key);
                    }

                    Debug.Log("chipsRequired after: " + chipsRequired);


                    int totalCostDouble = 0;
                    bool isExceeded = false;

                    // Seats are taken from a separate list because writing seatBetDict while
                    // enumerating it would throw.
                    foreach (string seat in releventBets)
                    {
                        bool isSingleExceeded = false;
                        int currentBet = 0;

                        if (seatBetDict.ContainsKey(seat))
                        {
                            currentBet = seatBetDict[seat];
                        }

                        // Example: balance 50 with seats A, B and C at 20 each. The totals 20 and
                        // 40 pass and 60 fails, so A and B become 40 and cost 40 in all.
                        int doubleBet = currentBet * 2;

                        switch (seat.Length)
                        {
                            case 1:
                                if (doubleBet > singleBetLimit)
                                {
                                    isSingleExceeded = true;
                                }
                                break;
                            case 2:
                                if (doubleBet > doubleBetLimit)
                                {
                                    isSingleExceeded = true;
                                }
                                break;
                            case 3:
                                if (doubleBet > tripleBetLimit)
                                {
                                    isSingleExceeded = true;
                                }
                                break;
                        }
                        if (!isSingleExceeded)
                        {
                            UpdateChipsOnSeat(seat, doubleBet);
                            seatBetDict[seat] = doubleBet;

                            totalCostDouble += currentBet;
                        }
                        else
                        {
                            isExceeded = isSingleExceeded;
                        }
                    }

                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);
                    // In that example 60 > 50, so the not-enough-points message appears even
                    // though A and B were doubled.
                    if (chipsRequired > balance)
                    {
                        UpdateStatusMsg(Constants_TFC.NOT_ENOUGH_POINTS);
                    }
                    if (isExceeded)
                    {
                        UpdateStatusMsg(Constants_TFC.MAX_LIMIT_REACHED);
                    }
                    // Only the added half is charged: doubling 20 to 40 moves 20 from balance into
                    // inPlay.
                    balance = balance - totalCostDouble;
                    inPlay += totalCostDouble;

                    UpdateBalance(balance);
                    UpdatePlayForChips(inPlay);
                    UpdateTotalBalanceGroup();
                }
                catch (Exception e)
                {
                    //handle exception
                    onError(e);
                }
            }
        }
       
        /// <summary>
        /// Replaces the current board with previousBet. Current stakes are refunded first, then the
        /// snapshot is charged. Example: current 30, previous 50, balance 40: 40 + 30 = 70, then 70
        /// − 50 = 20.
        /// </summary>
        public void SendRebetRequest(Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    ValidateRebet();

                    int totalBal = 0;
                    int totalCostRebet = 0;

                    List<string> seatBets = new List<string>();
                    foreach (KeyValuePair<string, int> bet in seatBetDict)
                    {
                        totalBal += bet.Value;
                        seatBets.Add(bet.Key);
                    }

                    // Zeroing each seat refreshes its button before the dictionary is emptied.
                    foreach (string seat in seatBets)
                    {
                        seatBetDict[seat] = 0;
                        UpdateChipsOnSeat(seat, 0);
                    }

                    balance = balance + totalBal;
                    inPlay = inPlay - totalBal;

                    seatBetDict.Clear();

                    foreach (KeyValuePair<string, int> bet in previousBet)
                    {
                        int chip = bet.Value;
                        string seat = bet.Key;
                        UpdateChipsOnSeat(seat, chip);
                        seatBetDict[seat] = chip;
                        totalCostRebet += chip;
                    }
                    balance = balance - totalCostRebet;
                    inPlay = inPlay + totalCostRebet;

                    UpdateBalance(balance);
                    UpdatePlayForChips(inPlay);
                    // Repeat is used once per round, and EnableBettingState or a printer bet turns
                    // it back on.
                    EnableGameButtons(ButtonType.REPEAT, false);
                }
                catch (Exception e)
                {
                    //handle exception
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Places curChip on every seat of a row or column group and updates the counters on the
        /// group and the seat buttons. Example: curChip 5 and 4 connected seats charge 20.
        /// </summary>
        public void SendBetArrayRequest(int section, bool row, int tab, string name, Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    int chipsReq = 0;
                    int betValue = curChip;

                    ValidateMultiBet(section, row, tab, name);

                    GroupBtn_TFC grp = GameObject.Find(name).GetComponent<GroupBtn_TFC>();
                    grp.GroupbetCount++;
                    grp.chipValueHistory.Add(curChip);
                    foreach (var seat in grp.ConnectButtons)
                    {
                        Button_TFC btnCom = GameObject.Find(seat).GetComponent<Button_TFC>();
                        btnCom.groupBetCount++;
                        btnCom.parentName.Add(name);
                        btnCom.lastbetGroup = row;
                        if (btnCom.lastbetGroup)
                        {
                            // The last parentName entry is the group name just added, so this
                            // counts the bet on this group. For a row the index is the seat name's
                            // first digit: "23" gives index 2.
                            GameObject.Find(btnCom.parentName[btnCom.parentName.Count - 1]).GetComponent<GroupBtn_TFC>().childBetValue[int.Parse(btnCom.name.Substring(0, 1))]++;
                        }
                        else
                        {
                            // For a column the index is the second digit, so seat "23" gives index
                            // 3.
                            GameObject.Find(btnCom.parentName[btnCom.parentName.Count - 1]).GetComponent<GroupBtn_TFC>().childBetValue[int.Parse(btnCom.name.Substring(1, 1))]++;
                        }

                        betValue = curChip;

                        // The chip is added to what the seat already holds, so a group bet stacks
                        // on single bets.
                        if (seatBetDict.ContainsKey(seat))
                        {
                            betValue += seatBetDict[seat];
                        }
                        UpdateChipsOnSeat(seat, betValue);
                        seatBetDict[seat] = betValue;
                        chipsReq += curChip;
                    }

                    balance = balance - chipsReq;
                    inPlay += chipsReq;
                    UpdateBalance(balance);

                    UpdatePlayForChips(inPlay);
                    UpdateTotalBalanceGroup();
                }
                catch (Exception e)
                {
                    //handle exception
                    Debug.Log(e);
                    onError(e);

                }
            }
        }

        /// <summary>
        /// Two checks: the new chip alone must fit the balance, and the seat's total including this
        /// chip must not pass 10000. Example: a seat holding 9995 plus a chip of 10 gives 10005,
        /// which raises MaxLimitReachedException.
        /// </summary>
        void ValidateSingleBet(int bet, string seat, bool group = false)
        {
            int chipsReq = bet;
            if (chipsReq > balance)
            {
                throw new NotEnoughCoinsException();
            }
            if (seatBetDict.ContainsKey(seat))
            {
                chipsReq += seatBetDict[seat];
            }
            if (chipsReq > 10000)
            {
                throw new MaxLimitReachedException();
            }
        }

        /// <summary>
        /// Throws when not one chip of the request fits. Every pick costs curChip, so the outcome
        /// depends only on seatCount and not on which slots are drawn. Example: curChip 10, balance
        /// 5 and no stakes in the section throws.
        /// </summary>
        public void ValidateRandBet(int section, int seatCount)
        {
            
            List<string> selectedSlots = null;

            List<string> slotsForPlay = new List<string>();           

            int slots = 0;

            if (section == 1)
            {
                slots = section1Slots.Count;
                selectedSlots = new List<string>(section1Slots);
            }

            int prevbet = 0;

            foreach (var slot in selectedSlots)
            {
                if (seatBetDict.ContainsKey(slot))
                {
                    prevbet += seatBetDict[slot];                    
                }
            }
            for (int i = 0; i < seatCount; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, selectedSlots.Count);
                string slot = selectedSlots[randomIndex];
                slotsForPlay.Add(slot);
                selectedSlots.Remove(slot);
            }
            int chipsReq = 0;
            int validBet = 0;
            foreach (string slot in slotsForPlay)
            {
                chipsReq += (curChip);


                // Old section stakes count as available because the random bet refunds them.
                if (chipsReq <= (balance + prevbet))
                {
                    validBet++;
                }                
            }

            if (validBet <= 0)
            {
                throw new NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Passes when the first seat's stake fits the balance, because the running total can only
        /// grow. An empty board fails, so pressing Double with no bets reports not enough points.
        /// </summary>
        public void ValidateDoubleBet()
        {
            int totalCostDouble = 0;
            List<string> releventBets = new List<string>();
            foreach (KeyValuePair<string, int> bet in seatBetDict)
            {
                totalCostDouble += bet.Value;
                if (totalCostDouble <= this.balance)
                    releventBets.Add(bet.Key);
            }
            if (releventBets.Count <= 0)
            {
                throw new NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Passes when the snapshot's total fits the balance plus the current stakes that Repeat
        /// would refund. Example: previous 50, balance 40, current 30 gives 50 ≤ 70, so it passes.
        /// </summary>
        public void ValidateRebet()
        {
           
            int totalCostRebet = 0;
            int totalBal = 0;
            foreach (KeyValuePair<string, int> bet in seatBetDict)
            {
                totalBal += bet.Value;
            }

            foreach (KeyValuePair<string, int> bet in previousBet)
            {
                totalCostRebet += bet.Value;
            }
            
            if (totalCostRebet > balance + totalBal)
            {
                throw new NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Checks a row or column group before SendBetArrayRequest charges it. This builds seat
        /// names from tab, while the charge uses the group's ConnectButtons, so both must name the
        /// same seats for the check to cover the charge.
        /// </summary>
        public void ValidateMultiBet(int section, bool row, int tab, string seatName)
        {
            int chipsReq = curChip * 10;          
            string seat = null;
            if (row)
            {
                for (int i = 0; i < 6; i++)
                {
                    // A row has 6 seats, and all must be affordable at once: curChip 10 needs a
                    // balance of at least 60.
                    chipsReq = (curChip) * 6;
                    if (chipsReq > balance)
                    {
                        throw new NotEnoughCoinsException();
                    }

                    // Row seats vary the first digit: tab 3 gives "03", "13" up to "53".
                    seat = i + "" + tab;

                    try
                    {
                        ValidateSingleBet(curChip, seat);
                    }
                    catch (Exception e)
                    {
                        //handle exception
                        Debug.Log(e);
                        throw e;
                    }
                }
            }
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    // A column has 4 seats, so curChip 10 needs at least 40.
                    chipsReq = (curChip) * 4;
                    if (chipsReq > balance)
                    {
                        throw new NotEnoughCoinsException();
                    }

                    // Column seats vary the second digit: tab 2 gives "20" to "23".
                    seat = tab + "" + i;

                    try
                    {
                        ValidateSingleBet(curChip, seat);
                    }
                    catch (Exception e)
                    {
                        //handle exception
                        Debug.Log(e);
                        throw e;
                    }
                }
            }
        }

        /// <summary>
        /// Empties the board during COUNTDOWN and returns the stake to balance. The exception is
        /// PRINT with betClr, where inPlay is zeroed without a refund. Example: balance 70 and
        /// inPlay 30 become 100 and 0.
        /// </summary>
        public void SendClearRequest(bool betClr = false)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                switch (deviceType)
                {
                    case GameDeviceType.NORMAL:
                        balance = balance + inPlay;
                        inPlay = 0;
                        UpdatePlayForChips(inPlay);
                        UpdateBalance(balance);
                        break;
                    case GameDeviceType.PRINT:
                        if (betClr)
                        {
                            inPlay = 0;
                            UpdatePlayForChips(inPlay);
                            UpdateBalance(balance);
                        }
                        else
                        {
                            balance = balance + inPlay;
                            inPlay = 0;
                            UpdatePlayForChips(inPlay);
                            UpdateBalance(balance);
                        }
                        break;
                }
                // Clear only touches the board and dictionaries, which is why the money has to be
                // settled above first.
                Clear();
            }
        }

        /// <summary>
        /// Takes back the last chip on one seat without checking the state. Example: a seat at 30
        /// with lastBet 10 becomes 20 and balance rises by 10. The seat stays in the dictionary
        /// even when it reaches 0.
        /// </summary>
        public void SendClearSingleBetRequest(int lastBet, string seat, bool group = false)
        {
            balance = balance + lastBet;                
            inPlay = inPlay - lastBet;
            UpdateBalance(balance);
            UpdatePlayForChips(inPlay);

            if(lastBet > 0)
            {
                // With lastBet above 0 the seat must already be a key, or the indexer throws.
                int netChips = seatBetDict[seat];
                netChips -= lastBet;
                seatBetDict[seat] = netChips;
                OnUndo(seat, netChips);
            }
        }

        /// <summary>
        /// Only seats with a Button_TFC are redrawn. A group name here changes nothing.
        /// </summary>
        void OnUndo(string seat, int netChips)
        {
            if ((GameObject.Find(seat).GetComponent<Button_TFC>()))
            {
                Button_TFC btn = GameObject.Find(seat).GetComponent<Button_TFC>();
                btn.OnUndo(netChips);
            }
        }

        /// <summary>
        /// Stakes a chip on a group. The amount is kept under seat in groupBetDict and drawn on
        /// GroupName. The button sound plays even outside COUNTDOWN.
        /// </summary>
        public void SendGroupBetRequest(string seat, string GroupName, Action<Exception> onError)
        {
            PlayMusic(Music.BUTTON);
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    int chip = curChip;
                    // The 10000 cap reads seatBetDict for this key, not groupBetDict.
                    ValidateSingleBet(curChip, seat, true);

                    inPlay += chip;
                    balance = balance - chip;
                    UpdateBalance(balance);

                    UpdatePlayForChips(inPlay);

                    int seatBetAmount = 0;

                    if (groupBetDict.ContainsKey(seat))
                    {
                        seatBetAmount = groupBetDict[seat];
                    }
                    seatBetAmount += chip;
                    groupBetDict[seat] = seatBetAmount;
                    UpdateChipsOnSeat(GroupName, seatBetAmount);
                }
                catch (Exception e)
                {
                    //handle exception
                    Debug.Log(e);
                    onError(e);
                }
            }
        }

        public void SendUndoGroupBetRequest(ISFSArray betArray)
        {
        }

        /// <summary>
        /// Reverses group bets seat by seat, then refunds their total. Every key must already be in
        /// seatBetDict, or the lookup throws.
        /// </summary>
        public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
        {
            int seatBetAmount;
            int chipsReq = 0;
            if (betArray != null && betArray.Count > 0)
            {
                foreach (KeyValuePair<string, int> item in betArray)
                {
                    int betValue = item.Value;
                    string chipOnSeat = item.Key;
                    chipsReq += betValue;

                    seatBetAmount = seatBetDict[chipOnSeat];
                    seatBetAmount -= betValue;
                    seatBetDict[chipOnSeat] = seatBetAmount;
                    // The group's chip becomes the card's last step, so the undo takes it and the card keeps its own steps
                    GameObject.Find(chipOnSeat).GetComponent<Button_TFC>().betHistory.AddLast(betValue);
                    GameObject.Find(chipOnSeat).GetComponent<Button_TFC>().betHistory.Remove(betValue);
                    OnUndo(chipOnSeat, seatBetAmount);
                }
            }

            // Example: undoing 5 on each of 4 seats refunds 20 and lowers inPlay by 20.
            balance = balance + chipsReq;
            inPlay = inPlay - chipsReq;
            UpdateBalance(balance);
            UpdatePlayForChips(inPlay);
            UpdateTotalBalanceGroup();

            if (seatBetDict.Count <= 0)
            {
                EnableGameButtons(ButtonType.CLEAR, false);
                EnableGameButtons(ButtonType.DOUBLE, false);
            }
        }
        #endregion

        #region 

        /// <summary>
        /// Passes the flag to ClearPlay on every single and group button in the shared static
        /// lists.
        /// </summary>
        public void DisablePlay(bool enable)
        {

            foreach (var btn in betButtons)
            {
                btn.ClearPlay(enable);
            }
            foreach (var btn in grpBetButtons)
            {
                btn.ClearPlay(enable);
            }
        }
        #endregion

        #region clear

        /// <summary>
        /// Scene-wide search, so every group button's value is reset, including any not listed in
        /// grpBetButtons.
        /// </summary>
        public void ClearGroupButtonValue()
        {
            GroupBtn_TFC[] groupButtons = FindObjectsOfType<GroupBtn_TFC>();

            foreach (GroupBtn_TFC btn in groupButtons)
            {
                btn.clearV();
            }
        }

        /// <summary>
        /// Rebuilds the history keys from 0 in list order, the same numbering UpdateInitResponse
        /// uses.
        /// </summary>
        void UpdateSpinHistory(List<SpinHistory> dt)
        {
            spinHistoryDict.Clear();
            int i = 0;

            foreach (SpinHistory node in dt)
            {
                spinHistoryDict.Add(i, node);
                i++;
            }
        }

        /// <summary>
        /// Halts the table: wheel listeners come off, and the countdown and result waits end.
        /// StopAllCoroutines does not cancel calls scheduled with Invoke.
        /// </summary>
        public void StopGame()
        {
            wheelController.ResetWheelComponents();
            wheelController.RemoveListeners();

            StopAllCoroutines();

            audioManager.StopWheelSpin();
            gameState = GameState.STOP_COUNTDOWN;
        }

        /// <summary>
        /// Wipes history, board and chip selection, then selects the first chip again.
        /// </summary>
        public void ClearGame()
        {
            ClearSpinHistory();
            Clear();
            betChipsController.ResetChips();
            betChipsController.SelectChip(0);
        }

        /// <summary>
        /// Clears stakes and visuals only. Callers settle balance and inPlay before calling it.
        /// </summary>
        void Clear()
        {
            seatBetDict.Clear();
            groupBetDict.Clear();
            ClearGroupButtonValue();
            ResetBetButtons();
        }

        public void ClearSpinHistory()
        {
            scoreCard.Reset();
            spinHistoryDict.Clear();
        }

        /// <summary>
        /// Clears every button, then sums any stakes still in seatBetDict for those seats. When
        /// Clear calls this the dictionary is already empty, so Clear and Double always turn off
        /// there. Info is always turned on.
        /// </summary>
        public void ResetBetButtons()
        {
            int seatBets = 0;
            foreach (var btn in betButtons)
            {
                btn.Clear();
                if(seatBetDict.ContainsKey(btn.seat))
                {
                    seatBets += seatBetDict[btn.seat];
                }
            }
            if (seatBets <= 0)
            {
                EnableGameButtons(ButtonType.CLEAR, false);
                EnableGameButtons(ButtonType.DOUBLE, false);
            }
            EnableGameButtons(ButtonType.INFO, true);
        }
        #endregion

        #region History

        public void LoadHistory(PrintType printType)
        {
            DateTime epochStart = new System.DateTime(1970, 1, 1);
            // From and to are both today's local midnight, so the request covers the current day.
            DateTime fromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);

            // DateTime subtraction ignores Kind, so local midnight is measured from the Unix epoch
            // without a time-zone shift.
            TimeSpan UnixTime = fromDate - epochStart;

            // "####" has no decimal point, so the milliseconds are rounded to a whole number with
            // no separators.
            string fromDateMillis = UnixTime.TotalMilliseconds.ToString("####");

            // The time stamp is UTC with milliseconds and uses invariant culture, so the format
            // does not depend on device settings.
            string nowDateTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);

            // The query carries the user name, game id, game type 2, and the same midnight value
            // as both from and to.
            string url = "http://" + SFSConnect.defaultHost + ":9097/wheelgame/gameHistoryREST/printerGameResultREST/index?username=" + GameController.Instance.userName + "&game=" + gameID + "&gametype=2&fromDate=" + fromDateMillis + "&toDate=" + fromDateMillis + "&time=" + nowDateTime;

            Debug.Log(url);

            StartCoroutine(LoadData(url, printType));
        }

        /// <summary>
        /// Returns the response text once the request is done, and a fixed marker text otherwise.
        /// </summary>
        private string jsonData(WWW url)
        {
            if (url.isDone)
                return url.text;
            return "not loaded";
        }

        /// <summary>
        /// Downloads the ticket history, waiting one frame at a time, then rebuilds the shared
        /// gameHistory list from its "data" array.
        /// </summary>
        IEnumerator LoadData(string url, PrintType printType)
        {
            string data = string.Empty;
            WWW www1 = new WWW(url);
            while (!www1.isDone)
            {
                yield return null;
            }

            data = jsonData(www1);
            www1.Dispose();

            JsonData dataJSON = JsonMapper.ToObject(data);

            JsonData parseData = dataJSON["data"];

            // The shared list is emptied only after the download, so old entries stay visible
            // until new data arrives.
            GameController.Instance.gameHistory.Clear();

            for (int eachGameIndex = 0; eachGameIndex < parseData.Count; ++eachGameIndex)
            {
                int tId = (int)parseData[eachGameIndex]["ticketId"];
                int pCs = (int)parseData[eachGameIndex]["playedChips"];
                // Win, start and end chips are read as doubles and truncated: 12.9 becomes 12. The
                // other casts require the JSON value to already have that type.
                int wCs = (int)(double)parseData[eachGameIndex]["winChips"];
                bool claimedd = (bool)parseData[eachGameIndex]["claimed"];
                int gameIdd = (int)parseData[eachGameIndex]["gameId"];
                double comm = (double)parseData[eachGameIndex]["stokezPoints"];
                string LN = (string)parseData[eachGameIndex]["luckyNo"];
                int PSV = (int)parseData[eachGameIndex]["bonusSpinVal"];                
                string drawTime = nextSpinHis;                
                string ticketTime = (string)parseData[eachGameIndex]["ticketTime"];                   
                bool canceled = (bool)parseData[eachGameIndex]["cancelled"];
                bool hasBonus = (bool)parseData[eachGameIndex]["bonusSpin"];
                int sPoint = (int)(double)parseData[eachGameIndex]["startChips"];
                int ePoint = (int)(double)parseData[eachGameIndex]["endChips"];

                List<Bets> bets1 = new List<Bets>();
                List<Bets> bets2 = new List<Bets>();
                List<Bets> bets3 = new List<Bets>();

                List<GroupBets> lgroupBetV = new List<GroupBets>();

                string ticketGameId = gameIdd.ToString();

                // Inserts gameID into the middle of the numeric id, as UpdateRoomID does with
                // gameIDMark. Example: "1234" with gameID "7" gives "12"+"7"+"34".
                int mid = ticketGameId.Length / 2;

                string spinIdFirstHalf = ticketGameId.Substring(0, mid);
                string spinIdSecondHalf = ticketGameId.Substring(mid, ticketGameId.Length - mid);

                ticketGameId = spinIdFirstHalf + gameID + spinIdSecondHalf;


                for (int betGroupIndex = 0; betGroupIndex < parseData[eachGameIndex]["bets"].Count; ++betGroupIndex)
                {
                    string seatName = (string)parseData[eachGameIndex]["bets"][betGroupIndex]["seatNo"];
                    int chipss = (int)parseData[eachGameIndex]["bets"][betGroupIndex]["chips"];
                    Debug.Log(parseData[eachGameIndex]["bets"][betGroupIndex]);
                    double prizeM = (double)parseData[eachGameIndex]["bets"][betGroupIndex]["prize"];

                    Bets tempBet = new Bets(seatName, chipss, prizeM);

                    // Bets are grouped by seat name length. Names of other lengths are left out of
                    // the entry.
                    if (seatName.Length == 1)
                    {
                        bets1.Add(tempBet);
                    }
                    else if (seatName.Length == 2)
                    {
                        bets2.Add(tempBet);
                    }
                    else if (seatName.Length == 3)
                    {
                        bets3.Add(tempBet);
                    }
                }

                // Each group is sorted by seat name with string comparison, so "03" comes before
                // "12".
                bets1.Sort(delegate(Bets x, Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });

                bets2.Sort(delegate(Bets x, Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });              

                bets3.Sort(delegate(Bets x, Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });

                // Group bets keep the order the server sent them in.
                for (int groupBetIndex = 0; groupBetIndex < parseData[eachGameIndex]["groupBets"].Count; ++groupBetIndex)
                {
                    string groupName = (string)parseData[eachGameIndex]["groupBets"][groupBetIndex]["group"];
                    string seatName = (string)parseData[eachGameIndex]["groupBets"][groupBetIndex]["seatNo"];

                    int chipss = (int)parseData[eachGameIndex]["groupBets"][groupBetIndex]["chips"];
                    double prizM = (double)parseData[eachGameIndex]["groupBets"][groupBetIndex]["prize"];
                    GroupBets tempGroupBet = new GroupBets(groupName, seatName, chipss, prizM);
                    lgroupBetV.Add(tempGroupBet);
                }

                

                // Each ticket becomes one history entry with played and won chips, the display id,
                // bonus value, lucky number and the seat and group bet lists.
                GameHistory newNode = new GameHistory(pCs, wCs, ticketGameId, PSV, LN, bets1, bets2, bets3, lgroupBetV);

                GameController.Instance.gameHistory.Add(newNode);
            }
        }

        void PrintTickets(PrintType printType)
        {
        }

        void PrintAllTickets(PrintType printType)
        {
        }
        #endregion


        #endregion
        #region Variables
        /// <summary>
        /// Static lists shared by all instances, which DisableInputFields, ResetBetButtons and
        /// DisablePlay iterate. INITIATED clears both.
        /// </summary>
        [Space(10)]
        internal static List<Button_TFC> betButtons = new List<Button_TFC>();
        public static List<GroupBtn_TFC> grpBetButtons = new List<GroupBtn_TFC>();

        //Hash for lock
        private readonly object lock_ = new object();

        //Coroutines
        IEnumerator countdownTimerCo;
        #endregion
    }
}
