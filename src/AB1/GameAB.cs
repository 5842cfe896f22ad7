using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using Sfs2X;
using Sfs2X.Entities.Data;
using Aptitude;
using System.Globalization;
using System.Linq;
using LitJson;
using GameUtils;
using ABC1;
namespace AB1
{

    public class GameAB : MonoBehaviour, GameCentre
    {

        #region GameUtils parameters
        // games play types
        private GameState gameState;
        /// <summary>
        /// How bets reach the server. NORMAL hides the Bet button and makes
        /// UpdateStopBettingResponse send the table, and it refunds the local stake at the
        /// five-second tick. PRINT sends only when the Bet button is pressed, through the
        /// PRINTER_BET request.
        /// </summary>
        private GameDeviceType deviceType;
        /// <summary>
        /// Full length of a round in seconds. UpdateTimer divides the elapsed seconds by it to size
        /// the timer bar. The division is done in floats, so a value of zero yields NaN or infinity
        /// instead of throwing.
        /// </summary>
        public int totalGameTime;
        /// <summary>
        /// A reset that arrived while the round was still running. UpdateResetResponse stores it
        /// with hasData set, and WaitForGameOver applies it through PopulateResetData after the
        /// wheel starts. Each path that applies a reset clears hasData, so a stored reset is used
        /// once.
        /// </summary>
        private ResetData resetData;
        /// <summary>
        /// SESSION while betting is open and SPINNING from UpdateLuckyResponse until a reset or
        /// init reopens betting. UpdateResetResponse applies a reset at once only when this still
        /// holds its default value or gameTime is zero.
        /// </summary>
        private GameSpinState gameSpinState;

        // server info
        public string gameName;
        public string gameID;
        /// <summary>
        /// String inserted into the middle of room IDs and ticket game IDs by UpdateRoomID and
        /// loadData. It is only displayed, never parsed.
        /// </summary>
        public string gameIDMark;

        private bool firstGame;
        /// <summary>
        /// Guards the decrement and clamp in UpdateGameTimer, so the read-modify-write of gameTime
        /// happens as one step.
        /// </summary>
        private readonly object lock_ = new object();
        public InfoPanelType infoPanelType;
        #endregion

        #region Models
        //Model Img
        public Sprite andarImg;
        public Sprite baharImg;
        public Sprite redImg;
        public Sprite greenImg;
        public Sprite redSelectedImg;
        public Sprite greenSelectedImg;
        public Sprite andarSelectedImg;
        public Sprite baharSelectedImg;
        public Sprite wonImg;
        public Sprite myNumberWonImg;
        //Model Prefab
        public GameObject andarBetSlotPrefab;
        public GameObject baharBetSlotPrefab;
        public GameObject doubleBetSlotPrefabR;
        public GameObject doubleBetSlotPrefabG;
        public GameObject chipHighLight;
        public GameObject betSlotInfoPrefab;
        public GameObject totalPlayInfoPrefab;
        public GameObject betSlotInfoRPrefab;
        public GameObject totalPlayInfoRPrefab;
        public GameObject rowSelectRightPrefab;
        public GameObject rowSelectLeftPrefab;
        public GameObject colSelectUpPrefab;
        public GameObject betSlotInfoLayer;
        public GameObject andarBetContainer;
        public GameObject baharBetContainer;
        public GameObject doubleBetContainer;

        //Buttons
        
        // Random Buttons
        public Sprite[] randSpritesDisabled;
        public Sprite[] randSpritesEnabled;

        public Button clearBtn;
        public Button rebetBtn;
        public Button infoBtn;
        public Button doubleUpBtn;
        public Button tripleUpBtn;
        public Button betBtn;
        public Sprite btnEnabled;
        public Button[] secLeftRandom;
        public GameObject insuffBalanceBox;
        public GameObject insuffBalanceBoxR;

        
        //Wheel Panel
        public GameObject wheel;
        public Text winTxt;
        public Text winNameTxt;
        public GameObject highlight;

        //Status bar
        public Text txtInPlay;
        public Text txtTimer;
        public Text txtMsg;
        public Text txtRoomID;
        public Image ButtonBlocker;
        public Image ButtonBlocker2;
        public Text nextSpin;
        public Text Result;
        /// <summary>
        /// Same storage as gameTime. UpdateResetResponse reads it to tell whether the countdown has
        /// run out.
        /// </summary>
        public int gameTimeR { get { return gameTime; } set { gameTime = value; } }

        /* For Secondary betting table chips below are the list of chips
         * part of Section 2
         * 00-09, Group 01-01, 10-19, Group 01-02, 20-29, Group 01-03, 30-39, Group 01-04, 40-49, Group 01-05,
         * 50-59, Group 02-01, 60-69, Group 02-02, 70-79, Group 02-03, 80-89, Group 02-04, 90-99, Group 02-05
         * */
        [HideInInspector]
        private List<string> section2Slots = new List<string>();		// Copy of Section 2 chips
        /// <summary>
        /// Each entry is the number of distinct section-2 slots one random button fills, each slot
        /// getting curChip: button 0 places curChip on 5 random slots, button 6 on 75.
        /// initRandomBetUI pairs these entries with secLeftRandom by index.
        /// </summary>
        private int[] sec2RandBetChips = new int[] { 5, 10, 15, 20, 25, 50, 75 };
        /// <summary>
        /// Per-seat stake caps, chosen by seat length: one-character seats use singleBetLimit,
        /// two-character seats doubleBetLimit and three-character seats tripleBetLimit, while other
        /// lengths have no cap. They stay zero until UpdateInitResponse, so any positive stake
        /// checked before then fails validation.
        /// </summary>
        private int singleBetLimit;
        private int doubleBetLimit;
        private int tripleBetLimit;

        [HideInInspector]
        public string nextSpinHis;
        [HideInInspector]
        public string ticketID;

        
        // Triple Bet index
        public int tripleBetTabIndex { get; set; }

        /* Current Chips Count
         * If Player tries to change chips, this value would get updated with their current selection*/
        [HideInInspector]
        public int curChip { get; set; }

        // Inplay Chips value
        public int inPlay { get; set; }

        // Game Time in seconds
        public int gameTime { get; set; }

        // Game Play History
        public Transform[] gamePlayHis;	// Game Play History UI

        public Text[] spinTime;
        public GameObject[] selectedChip;
        public bool showChipHighlight;
        [HideInInspector]
        public GameObject spinWheelCtrl2;
        [HideInInspector]
        public SpinWheelnew spinScriptCS2;
        [HideInInspector]
        public GameObject spinWheelCtrl3;
        [HideInInspector]
        public SpinWheelnew spinScriptCS3;
        public Animator blinkAnimator;

        // Info Panel
        public InfoPanel infoPanel;
        public GameObject winDialogPrefab;
        public string gameNameR { get { return gameName; } }
        public Image leftTxt;
        

        // Tint for History page
        public GameObject winDialogTint;

        //Timer 
        public Image timerBg;

        public Text currentDate;
        public Text currentTime;
        public GameObject winFrameAnim;
        public GameObject balanceAnim;

        public Sprite rulesPage;
        public Text gameVersion;
        public Sprite rules;

        public bool powerSpinMode { get; set; }
        public int powerSpinValue { get; set; }

        public GameObject[] notResBtns;
        //Dictionary for history
        private Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();
        //Dictionary for the market place keeps track of the number of chips of the market place type
        public Dictionary<string, int> seatBetDict { get; set; }

        /// <summary>
        /// Snapshot of the table from the last round, replayed by SendRebetRequest. It is refreshed
        /// when a reset is applied, when Highlight finishes a spin, at the five-second tick on
        /// NORMAL devices and when a PRINT device sends its bets, each time only if seatBetDict is
        /// not empty.
        /// </summary>
        public Dictionary<string, int> previousBet { get; set; }

        public Dictionary<string, int> groupBetDict { get; set; }
        public Dictionary<string, int> previousGroupBet { get; set; }
        public List<int> allClaimTickets { get; set; }

        public GameObject betSlotInfoUI { get; private set; }
        /// <summary>
        /// Static, so the popup created by the latest InitSlotInfo call is the one every GameAB
        /// instance sees. The same holds for totalPlayInfoRUI below.
        /// </summary>
        public static GameObject totalPlayInfoUI { get; private set; }
        public GameObject betSlotInfoRUI { get; private set; }
        public static GameObject totalPlayInfoRUI { get; set; }

        public GameObject winSingleBetSlotInfoUI { get; private set; }
        public GameObject winDoubleBetSlotInfoUI { get; private set; }

        /// <summary>
        /// Handle of the running StartCountdown coroutine, kept so that a reset can stop it before
        /// starting a fresh one.
        /// </summary>
        private IEnumerator countdownTimerCo;
        /// <summary>
        /// Handle of the pending WaitForGameOver coroutine. UpdateLuckyResponse stops any earlier
        /// one, so only the newest result is shown.
        /// </summary>
        private IEnumerator waitForGame;

        /// <summary>
        /// Set by UpdateBetResponse from the server's in-play amount. StartCountdown reads it at
        /// the three-second tick to choose between the accepted and not-accepted messages.
        /// </summary>
        private bool betSaved;

        public GameObject winDialog { get; set; }

        // Win chips of the last spin
        public float andarBetWinChips { get; set; }
        public float baharBetWinChips { get; set; }
        public float doubleBetWinChips { get; set; }
        public float totalBetWinChips { get; set; }

        /// <summary>
        /// Looks the component up on every access. If this object has no AudioManager_AB, it
        /// returns null and the caller throws.
        /// </summary>
        internal AudioManager_AB audioManager
        {
            get
            {
                return GetComponent<AudioManager_AB>();
            }
        }

        // Only For Power Spin Mode
        public bool playerBonus
        {
            // Reads and writes go straight to GameController.Instance, so the flag is shared with
            // every other reader of that object.
            get
            {
                return GameController.Instance.playerBonus;
            }
            set
            {
                GameController.Instance.playerBonus = value;
            }
        }
        /// <summary>
        /// The balance lives on GameController.Instance, and each local adjustment in this class
        /// writes through to it at once, before any server reply. The on-screen figure changes only
        /// when UpdateBalance is called.
        /// </summary>
        public int balance
        {
            get
            {
                return GameController.Instance.balance;
            }
            set
            {
                GameController.Instance.balance = value;
            }
        }

        /// <summary>
        /// Returns null when no Result text is assigned, so callers must check before using the
        /// transform.
        /// </summary>
        public Transform GetResult()
        {
            Transform obj = null;
            if (Result != null)
            {
                obj = Result.transform;
            }
            return obj;
        }

        /// <summary>
        /// The version label is filled but left hidden, and the win labels stay hidden until a win
        /// enables them.
        /// </summary>
        private void Start()
        {
            gameVersion.gameObject.SetActive(false);
            UpdateGameVersion();
            EnableWinLabel(false);
        }

        private void UpdateGameVersion()
        {
            gameVersion.text = "V " + Application.version;
        }

        //Displays the current time
        private void Update()
        {
            // Runs every frame, writing the local date as day-month-year and the time on a 12-hour
            // clock with the AM/PM designator of the current culture.
            currentDate.text = DateTime.Now.ToString("dd-MM-yyyy");
            currentTime.text = DateTime.Now.ToString("hh:mm:ss tt");
        }

        /// <summary>
        /// Closes the game through the Header component found on the UI manager's header object.
        /// </summary>
        private void Quit()
        {
            var header = UIManager.Instance.header.GetComponent<Header>();
            header.CloseTripleChance();
           
        }

        // Disables the Text field passed in for Section 4 grid
        public void DisableInputFields()
        {
            // betButtons is the static list, so this reaches every bet button registered in it,
            // not only the ones this instance built.
            for (int i = 0; i < betButtons.Count; i++)
            {
                betButtons[i].DisableInputField();
            }

        }

        // Connect to the server, and load needed Request data
        public void Init(string gID)
        {
            // Must run before any server response arrives. It creates the stake dictionaries, the
            // slot grids, the popups and the wheel references that the response handlers use.
            gameSpinState = GameSpinState.SESSION;
            gameID = gID;
            deviceType = GameDeviceType.NORMAL;
           
           // deviceType was set to NORMAL just above, so only the NORMAL case runs here and the
           // Bet button is hidden.
           switch (deviceType)
            {
                case GameDeviceType.PRINT:
                    betBtn.gameObject.SetActive(true);
                   
                    break;
                case GameDeviceType.NORMAL:
                    betBtn.gameObject.SetActive(false);
                   
                    break;
            }

            // Fresh dictionaries drop any stakes and any Repeat snapshot left from an earlier
            // Init.
            seatBetDict = new Dictionary<string, int>();
            previousBet = new Dictionary<string, int>();
            groupBetDict = new Dictionary<string, int>();
            previousGroupBet = new Dictionary<string, int>();
            winFrameAnim.SetActive(false);
            InitAndarBetContainer();
            InitBaharBetContainer();
            InitDoubleBetContainer();
            infoPanel.EnablePanel(false);
            // Mute receives the negation of the header's muteB flag, so audio plays only while
            // muteB is true.
            audioManager.Mute(!UIManager.Instance.header.muteB); // if press on the Music icon, at that time we set audio component.
          
            // AddListener adds rather than replaces, so each call to Init adds one more handler
            // per button. Every handler plays the INFO sound first, which PlayMusic skips while
            // gameState still holds its default value.
            clearBtn.onClick.AddListener(() => { PlayMusic(Music.INFO); ClearBtnPressed(); });
            rebetBtn.onClick.AddListener(() => { PlayMusic(Music.INFO); RepeatBtnPressed(); });
            doubleUpBtn.onClick.AddListener(() => { PlayMusic(Music.INFO); DoubleBtnPressed(); });
            tripleUpBtn.onClick.AddListener(() => { PlayMusic(Music.INFO); TripleBtnPressed(); });
            infoBtn.onClick.AddListener(() => { PlayMusic(Music.INFO); InfoBtnPressed(); });
            betBtn.onClick.AddListener(()=> { PlayMusic(Music.INFO); BetBtnPressed(); });
            // The action buttons start non-interactive. The Info button keeps its scene state
            // until a spin result or a clear enables it.
            EnablePlayButton(ButtonType.BET,false);
            EnablePlayButton(ButtonType.CLEAR, false);
            EnablePlayButton(ButtonType.REPEAT, false);
            EnablePlayButton(ButtonType.DOUBLE,false);
            EnablePlayButton(ButtonType.TRIPLE, false);
            
            highlight.SetActive(false);
            InitSlotInfo();
           
            
            // Section 2 is the 00–99 grid, and every left-side random button is wired to it.
            initRandomBetUI(secLeftRandom, sec2RandBetChips, 2);
           

        
            // Selecting the first chip sets the starting chip value. Reset later returns curChip
            // to the same chip.
            selectedChip[0].GetComponent<BetChipAB>().SelectChip(selectedChip[0].GetComponent<BetChipAB>().chips);
            // The two wheel children are looked up by name, and a missing child makes Find return
            // null and this line throw. midWheel shows the lucky number's first digit and
            // innerWheel its second.
            spinWheelCtrl2 = wheel.transform.Find("midWheel").gameObject;
            spinScriptCS2 = (SpinWheelnew)spinWheelCtrl2.GetComponent(typeof(SpinWheelnew));
            spinWheelCtrl3 = wheel.transform.Find("innerWheel").gameObject;
            spinScriptCS3 = (SpinWheelnew)spinWheelCtrl3.GetComponent(typeof(SpinWheelnew));
            // One win dialog is created per Init and hidden. It is parented under the info layer
            // with its scale reset, because SetParent keeps the world transform by default.
            winDialog = Instantiate(winDialogPrefab);
            winDialog.GetComponent<WinDialogAB>().EnableDialog(false);
            winDialog.transform.SetParent(betSlotInfoLayer.transform);
            winDialog.transform.localScale = new Vector3(1f, 1f, 1f);
            highlight.GetComponent<HighlightAB>().Reset();
            //Set all input fields to read only...
            DisableInputFields();
        }

        /// <summary>
        /// Creates the six bet and win popups, all hidden, under betSlotInfoLayer.
        /// HighlightWonNumber moves the single and double win popups over winning slots.
        /// </summary>
        public void InitSlotInfo()
        {
            // Instantiate all SlotInfo UI to disable
            betSlotInfoUI = Instantiate(betSlotInfoPrefab);
            betSlotInfoUI.SetActive(false);
            betSlotInfoUI.transform.SetParent(betSlotInfoLayer.transform);
            betSlotInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            

			winSingleBetSlotInfoUI = Instantiate(betSlotInfoPrefab);
			winSingleBetSlotInfoUI.SetActive(false);
            winSingleBetSlotInfoUI.transform.SetParent(betSlotInfoLayer.transform);
            winSingleBetSlotInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);


            winDoubleBetSlotInfoUI = Instantiate(betSlotInfoPrefab);
            winDoubleBetSlotInfoUI.SetActive(false);
            winDoubleBetSlotInfoUI.transform.SetParent(betSlotInfoLayer.transform);
            winDoubleBetSlotInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

            totalPlayInfoUI = Instantiate(totalPlayInfoPrefab);
            totalPlayInfoUI.SetActive(false);
            totalPlayInfoUI.transform.SetParent(betSlotInfoLayer.transform);
            totalPlayInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

            betSlotInfoRUI = Instantiate(betSlotInfoRPrefab);
            betSlotInfoRUI.SetActive(false);
            betSlotInfoRUI.transform.SetParent(betSlotInfoLayer.transform);
            betSlotInfoRUI.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

            totalPlayInfoRUI = Instantiate(totalPlayInfoRPrefab);
            totalPlayInfoRUI.SetActive(false);
            totalPlayInfoRUI.transform.SetParent(betSlotInfoLayer.transform);
            totalPlayInfoRUI.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        }

        public void UpdateNextSpinTxt(string data)
        {
            nextSpin.text = data;
        }

        private void initRandomBetUI(Button[] randButtons, int[] secRandBetChips, int section)
        {
            for (int i = 0; i < randButtons.Length; i++)
            {
                // Copies into loop locals so that each listener captures its own chip count and
                // button rather than the shared loop variable. randButtons must not be longer than
                // secRandBetChips, or the index throws.
                int randomChip = secRandBetChips[i];
                Button randButton = randButtons[i];
                randButtons[i].onClick.AddListener(() => RandBet(section, randomChip, randButton));

            }
        }

        /// <summary>
        /// Handles a random-bet button. GenRandomBet picks and places the stakes, and its result
        /// decides whether the button is lit and whether the low-points message shows.
        /// </summary>
        public void RandBet(int section, int randomChip, Button button)
        {
            PlayMusic(Music.BUTTON);
            // FULL means every chosen slot was staked and PARTIAL that the budget ran out part
            // way. NONE means an exception was thrown and OnError has already reported it.
            RandomBet retType = GenRandomBet(section, randomChip, OnError);
            bool isValidBet = false;
            bool isPartialBet = false;
            switch (retType)
            {
                case RandomBet.FULL:
                    isValidBet = true;
                    break;
                case RandomBet.PARTIAL:
                    isValidBet = true;
                    isPartialBet = true;
                    break;
                case RandomBet.NONE:
                    isValidBet = false;
                    break;
            }
            
            if (isValidBet)
            {
                // Lighting a new button first returns every section-2 random button to its
                // disabled sprite, so only the last successful one stays lit.
                if(section == 2)
                OnClearLeftRandom();
                // Chip counts map to sprite slots 0–7 in the order of this switch. A count that is
                // not listed leaves the sprite unchanged.
                switch (randomChip)
                {

                    case 5:
                        button.GetComponent<Image>().sprite = randSpritesEnabled[0];
                        break;
                    case 10:
                        button.GetComponent<Image>().sprite = randSpritesEnabled[1];
                        break;
                    case 15:
                        button.GetComponent<Image>().sprite = randSpritesEnabled[2];
                        break;
                    case 20:
                        button.GetComponent<Image>().sprite = randSpritesEnabled[3];
                        break;
                    case 25:
                        button.GetComponent<Image>().sprite = randSpritesEnabled[4];
                        break;
                    case 50:
                        button.GetComponent<Image>().sprite = randSpritesEnabled[5];
                        break;
                    case 75:
                        button.GetComponent<Image>().sprite = randSpritesEnabled[6];
                        break;
                    case 100:
                        button.GetComponent<Image>().sprite = randSpritesEnabled[7];
                        break;
                }
            }
            // For NONE this replaces the status line OnError wrote, so a limit error also ends on
            // the low-points message. The alert dialog opened by OnError stays open.
            if ((!isValidBet) || isPartialBet)
            {
                Debug.Log("show warning");
               
                UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
            }
        }
       
        /// <summary>
        /// Shows the limit message only for MaxLimitReachedException. Any other exception,
        /// including format and lookup errors raised while handling a bet, is reported as not
        /// enough points.
        /// </summary>
        public void OnError(System.Exception e)
        {
            if (e is MaxLimitReachedException)
            {
                UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
                UIManager.Instance.alertDialog.SetActive(true);
                UIManager.Instance.ShowAlertDialog(Constants.MAX_LIMIT_REACHED);
            }
            else
            {
                UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
                UIManager.Instance.alertDialog.SetActive(true);
                UIManager.Instance.ShowAlertDialog("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
            }
        }
       
        public void OnClearLeftRandom()
        {
            int arrCount = 0;
            foreach (Button randBtn in secLeftRandom)
            {
                if (randBtn != null)
                {
                    // arrCount advances only on non-null buttons, so sprites are taken in order
                    // for the buttons that exist. randSpritesDisabled needs one entry per non-null
                    // button.
                    randBtn.GetComponent<Image>().sprite = randSpritesDisabled[arrCount];
                    arrCount++;
                }
            }
        }

        //Initialise Andar Bet UI
        public void InitAndarBetContainer()
        {
            // Destroy takes effect at the end of the frame, so the old slots can still be found by
            // name until then.
            foreach (Transform child in andarBetContainer.transform)
            {
                Destroy(child.gameObject);
            }
            for (int i = 0; i < 10; i++)
            {
                GameObject slotBtn = Instantiate(andarBetSlotPrefab);
                slotBtn.transform.SetParent(andarBetContainer.transform);
                slotBtn.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                slotBtn.GetComponent<BetButtonAB>().buttonSection = BetButtonAB.ButtonSection.ANDAR;
                slotBtn.GetComponent<BetButtonAB>().DisableInputField();
                slotBtn.GetComponent<Image>().sprite = andarImg;
                slotBtn.GetComponent<Animator>().enabled = false;
                slotBtn.transform.GetChild(0).gameObject.SetActive(false);
                slotBtn.transform.GetChild(1).GetComponent<Text>().text = i.ToString();     // slot ID
                slotBtn.transform.GetChild(2).GetComponent<Text>().text = string.Empty;    // SET chips 

                // The names A0–A9 are how HighlightWonNumber finds the winning andar slot from the
                // lucky number's second digit.
                slotBtn.name = "A" + i.ToString();
                
            }
        }

        //Initialise Bahar Bet UI
        public void InitBaharBetContainer()
        {
            foreach (Transform child in baharBetContainer.transform)
            {
                Destroy(child.gameObject);
            }
            for (int i = 0; i < 10; i++)
            {
                GameObject slotBtn = Instantiate(baharBetSlotPrefab);
                slotBtn.transform.SetParent(baharBetContainer.transform);
                slotBtn.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                slotBtn.GetComponent<BetButtonAB>().buttonSection = BetButtonAB.ButtonSection.BAHAR;
                slotBtn.GetComponent<BetButtonAB>().DisableInputField();
                slotBtn.GetComponent<Image>().sprite = baharImg;
                slotBtn.GetComponent<Animator>().enabled = false;
                slotBtn.transform.GetChild(0).gameObject.SetActive(false);
                slotBtn.transform.GetChild(1).GetComponent<Text>().text = i.ToString();          // slot ID
                slotBtn.transform.GetChild(2).GetComponent<Text>().text = string.Empty;          // SET chips 

                // B0–B9 are matched against the lucky number's first digit.
                slotBtn.name = "B" + i.ToString();

            }
        }

        // Initialise Double/Triple Bet UI
        public void InitDoubleBetContainer()
        {
            foreach (Transform child in doubleBetContainer.transform)
            {
                Destroy(child.gameObject);
            }
            // Toggles at every multiple of ten, so rows alternate between having the marker set
            // and cleared: rows starting at 0, 20, 40 and so on have it set, and rows starting at
            // 10, 30, 50 and so on have it cleared.
            string colColorTypeR = string.Empty;
            for (int i = 0; i < 100; i++)
            {
                if (i % 10 == 0)
                {
                    colColorTypeR = colColorTypeR == string.Empty ? "red" : string.Empty;
                }
                GameObject slotBtn = null;

                // Together with even and odd, this gives a checkerboard. In rows with the marker
                // cleared, even numbers get the red prefab and odd numbers the green one; rows
                // with it set reverse that. So 00 is green, 01 red, 10 red and 11 green.
                if (colColorTypeR == string.Empty)
                {
                    if (i % 2 == 0)
                    {
                        //Instantiate red slot
                        slotBtn = Instantiate(doubleBetSlotPrefabR);
                        // redBtn is set only on red slots. Highlight reads it to restore the
                        // number text colour after a spin.
                        slotBtn.GetComponent<BetButtonAB>().redBtn = true;
                        slotBtn.GetComponent<Image>().sprite = redImg;
                        slotBtn.transform.GetChild(1).GetComponent<Text>().color = new Color32(255, 0, 255, 255);
                    }
                    else
                    {
                        //Instantiate green slot
                        slotBtn = Instantiate(doubleBetSlotPrefabG);
                        slotBtn.GetComponent<Image>().sprite = greenImg;
                        slotBtn.transform.GetChild(1).GetComponent<Text>().color = new Color32(50, 200, 50, 255);
                    }
                }
                else
                {
                    //Reverse in color
                    if (i % 2 == 0)
                    {
                        //Instantiate green slot
                        slotBtn = Instantiate(doubleBetSlotPrefabG);
                        slotBtn.GetComponent<Image>().sprite = greenImg;
                        slotBtn.transform.GetChild(1).GetComponent<Text>().color = new Color32(50, 200, 50, 255);
                    }
                    else
                    {
                        //Instantiate red slot
                        slotBtn = Instantiate(doubleBetSlotPrefabR);
                        slotBtn.GetComponent<BetButtonAB>().redBtn = true;
                        slotBtn.GetComponent<Image>().sprite = redImg;
                        slotBtn.transform.GetChild(1).GetComponent<Text>().color = new Color32(255, 0, 255, 255);
                    }
                }

                slotBtn.transform.SetParent(doubleBetContainer.transform);
                slotBtn.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                slotBtn.GetComponent<BetButtonAB>().buttonSection = BetButtonAB.ButtonSection.DOUBLE;
                slotBtn.GetComponent<BetButtonAB>().DisableInputField();

                slotBtn.transform.GetChild(0).gameObject.SetActive(false);
                slotBtn.transform.GetChild(1).GetComponent<Text>().text = i.ToString();   // slot ID
                slotBtn.transform.GetChild(2).GetComponent<Text>().text = string.Empty;   // SET chips   
                
                slotBtn.transform.GetChild(1).GetComponent<Outline>().enabled = true;     // Text=> Yellow Color Border    
                // Names 00–99 let HighlightWonNumber find the winning slot from the two-digit
                // lucky number. Every name is also added to section2Slots, the pool that random
                // bets draw from.
                slotBtn.name = i.ToString("D2");
                section2Slots.Add(slotBtn.name);
            }
        }

        // Get the bet game object by seatNo
        public GameObject GetSeatBySeatNo(string seatNo) {
			// GameObject.Find searches every active object in the scene by name and returns null
			// when none matches, so "A3", "B3" and "03" are three different seats.
			return GameObject.Find (seatNo);
		}

        // Highlight the bet that user win
        public void HighlightWonNumber(string number,float totaWin, float andarWin, float baharWin, float doubleWin)
        {
            // The four totals are zeroed and then set from the arguments. ShowWinDialog and
            // Highlight's coin threshold read them later.
            this.andarBetWinChips = 0;
            this.baharBetWinChips = 0;
            this.doubleBetWinChips = 0;
            this.totalBetWinChips = 0;

            // The lucky number is split by position: for "37" the bahar slot is B3, the andar slot
            // A7 and the double slot 37. number needs at least two characters and every slot
            // looked up must exist, or Substring or .gameObject throws.
            string andarDigit = number.Substring(1, 1);
            string baharDigit = number.Substring(0, 1);

            GameObject winDoubleSlot = doubleBetContainer.transform.Find(number).gameObject;

            GameObject winAndarSlot = andarBetContainer.transform.Find("A" + andarDigit).gameObject;
            GameObject winBaharSlot = baharBetContainer.transform.Find("B" + baharDigit).gameObject;
            GameController gController = GameController.Instance;

            this.andarBetWinChips = andarWin;
            this.baharBetWinChips = baharWin;
            this.doubleBetWinChips = doubleWin;
            this.totalBetWinChips = totaWin;           

            audioManager.StopWheelSpin();
            // Offset in world units from the winning slot's position to where its popup is placed.
            Vector3 infoOffset = new Vector3(0.5f, 0.7f, 0f);
            // A positive andar win plays the Win animation and may show a popup. Otherwise the
            // slot still plays Lucky, so the lucky digit is marked even without a stake.
            if (andarBetWinChips > 0)
            {

                        winAndarSlot.GetComponent<Animator>().enabled = true;
                        winAndarSlot.GetComponent<Animator>().StopPlayback();
                        winAndarSlot.GetComponent<Animator>().Play("Win");

                        string seat = winAndarSlot.GetComponent<BetButtonAB>().seat;
                        int lastChips = 0;

                        if(seatBetDict.ContainsKey(seat))
                        {
                            lastChips = seatBetDict[seat];
                        }

                        // A popup is shown only when GameController's betPriceMap has an entry for
                        // the seat's length. The played-for figure is the stake still in
                        // seatBetDict, or 0 if the seat has none.
                        if (gController.betPriceMap.ContainsKey(seat.Length))
                        {
                            
                            winSingleBetSlotInfoUI.SetActive(true);
                            winSingleBetSlotInfoUI.transform.position = winAndarSlot.transform.position + infoOffset;
                            winSingleBetSlotInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = seat;
                            winSingleBetSlotInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = lastChips.ToString();
                            winSingleBetSlotInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = andarBetWinChips.ToString();
                            
                        }                    
                        
            }
            else
            {
                winAndarSlot.GetComponent<Animator>().enabled = true;
            winAndarSlot.GetComponent<Animator>().Play("Lucky");
            }
            if (baharBetWinChips > 0)
            {
                string seat = winBaharSlot.GetComponent<BetButtonAB>().seat;
                int lastChips = 0;

                if (seatBetDict.ContainsKey(seat))
                {
                    lastChips = seatBetDict[seat];
                }
                winBaharSlot.GetComponent<Animator>().enabled = true;
                winBaharSlot.GetComponent<Animator>().StopPlayback();
                winBaharSlot.GetComponent<Animator>().Play("Win");
                if (gController.betPriceMap.ContainsKey(seat.Length))
                {
                   
                    // Andar and bahar share winSingleBetSlotInfoUI, so when both win, the popup
                    // ends up over the bahar slot with bahar's figures.
                    winSingleBetSlotInfoUI.SetActive(true);
                    winSingleBetSlotInfoUI.transform.position = winBaharSlot.transform.position + infoOffset;
                    winSingleBetSlotInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = seat;
                    winSingleBetSlotInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = lastChips.ToString();
                    winSingleBetSlotInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = baharBetWinChips.ToString();
                  
                }
            }
            else
            {
                winBaharSlot.GetComponent<Animator>().enabled = true;
                winBaharSlot.GetComponent<Animator>().Play("Lucky");
            }

            // Besides the Win animation, a winning double slot turns on its first grandchild and
            // blackens its number text. A losing one keeps that grandchild off, blackens the text
            // too and plays Lucky.
            if (doubleBetWinChips > 0)
            {
                Debug.Log(number);
                string seat = winDoubleSlot.GetComponent<BetButtonAB>().seat;
                int lastChips = 0;

                if (seatBetDict.ContainsKey(seat))
                {
                    lastChips = seatBetDict[seat];
                }
                winDoubleSlot.GetComponent<Animator>().enabled = true;      
                winDoubleSlot.GetComponent<Animator>().StopPlayback();      
                winDoubleSlot.GetComponent<Animator>().Play("Win");         
                winDoubleSlot.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);     
                winDoubleSlot.transform.GetChild(1).GetComponent<Text>().color = Color.black;   
                if (gController.betPriceMap.ContainsKey(seat.Length))
                {
                    
                    winDoubleBetSlotInfoUI.SetActive(true);
                    winDoubleBetSlotInfoUI.transform.position = winDoubleSlot.transform.position + infoOffset;
                    winDoubleBetSlotInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = seat;
                    winDoubleBetSlotInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = lastChips.ToString();
                    winDoubleBetSlotInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = doubleBetWinChips.ToString();
                   
                }
            }
            else
            {
             
                winDoubleSlot.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                winDoubleSlot.transform.GetChild(1).GetComponent<Text>().color = Color.black;
                winDoubleSlot.GetComponent<Animator>().enabled = true;
                winDoubleSlot.GetComponent<Animator>().Play("Lucky");
            }
            // A positive total starts the win frame, which hides after 4 s, the win label, the
            // wheel's win animation and, 3 s later, the win dialog. A zero total shows the
            // next-luck message and the wheel's no-win animation.
            if (totalBetWinChips > 0)
            {
                
                EnableWinFrame();
                EnableWinLabel(true);
                wheel.GetComponent<WheelAB>().CancelTweens();
                wheel.GetComponent<WheelAB>().ShowWinAnim(true);
                UpdateStatusMsg(Constants.YOU_WIN);
                StartCoroutine(ShowWinDialog());       
            }
            else
            {
                UpdateStatusMsg(Constants.GOOD_LUCK_NEXT);
                wheel.GetComponent<WheelAB>().ShowWinAnim(false);
            }
            // Whether or not anything was won, the close-game and Info buttons come back once the
            // result is marked.
            UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(true);
            EnablePlayButton(ButtonType.INFO, true);
        }

        private void EnableWinFrame()
        {
            winFrameAnim.SetActive(true);
            // Invoke finds the method by its name string, so renaming HideWinFrame would stop the
            // frame from hiding without any compile error.
            Invoke("HideWinFrame", 4f);
        }
        private void HideWinFrame()
        {
            winFrameAnim.SetActive(false);
        }
        public void EnableArrayBtn(GroupBtnAB.ButtonStateG state)
        {
            // Finds every active GroupBtnAB in the scene on each call, so inactive group buttons
            // are not updated.
            GroupBtnAB[] groupBtnAB = GameObject.FindObjectsOfType(typeof(GroupBtnAB)) as GroupBtnAB[];
            foreach (GroupBtnAB groupBtn in groupBtnAB)
            {
                groupBtn.UpdateState(state);
            }
        }
        // Show the dialog win message for Coroutine
        private IEnumerator ShowWinDialog()
        {
            // Waits 3 s after the result so the dialog appears after the slot animations. It then
            // closes itself 3 s later through Invoke.
            yield return new WaitForSeconds(3f);
            WinDialogAB winDlg = winDialog.GetComponent<WinDialogAB>();
            winDlg.SetWinData("" + totalBetWinChips, "" +  this.andarBetWinChips, "" + this.baharBetWinChips, "" + this.doubleBetWinChips);
            winDlg.EnableDialog(true);
            // Invoke by name string again, so renaming CloseWinDialog stops the automatic close.
            Invoke("CloseWinDialog", 3f);
        }

        // Close win dialog
        public void CloseWinDialog()
        {
            winDialog.GetComponent<WinDialogAB>().EnableDialog(false);
           
        }

        // Close InfoDialog by show and false
        public void OnCloseInfoDialog()
        {
            infoPanel.EnablePanel(false);
        }

      
        // Play Button state
        public void EnablePlayButton(ButtonType bttonType, bool enable)
        {
            // Enabling swaps in the btnEnabled sprite. Disabling only clears interactable and
            // leaves whatever sprite the button already has. ButtonType values that are not listed
            // are ignored.
            switch (bttonType)
            {
                case ButtonType.CLEAR:
                    if (enable)
                    {
                        clearBtn.GetComponent<Image>().sprite = btnEnabled;
                        
                    }
                   
                    clearBtn.interactable = enable;
                   
                    break;
                case ButtonType.DOUBLE:
                    if (enable)
                    {
                        doubleUpBtn.GetComponent<Image>().sprite = btnEnabled;
                    }
                    
                    doubleUpBtn.interactable = enable;
                   
                    break;
                case ButtonType.TRIPLE:
                    if (enable)
                    {
                        tripleUpBtn.GetComponent<Image>().sprite = btnEnabled;
                    }
                   
                    tripleUpBtn.interactable = enable;
                   
                    break;
                case ButtonType.INFO:
                    if (enable)
                    {
                        infoBtn.GetComponent<Image>().sprite = btnEnabled;
                    }
                    
                    infoBtn.interactable = enable;
                    
                    break;
                case ButtonType.REPEAT:

                    if (enable)
                    {
                        rebetBtn.GetComponent<Image>().sprite = btnEnabled;
                      
                    }
                    
                    rebetBtn.interactable = enable;
                   
                    break;
                case ButtonType.BET:

                    if (enable)
                    {
                        betBtn.GetComponent<Image>().sprite = btnEnabled;

                    }

                    betBtn.interactable = enable;

                    break;
               
            }
        }

        public void EnableInfoAnimation(bool enable)
        {
            
        }

       
        // Display win label
        public void EnableWinLabel(bool enable)
        {
            winTxt.gameObject.SetActive(enable);
            winNameTxt.gameObject.SetActive(enable);
        }

        //Gamehistory of the number
        public void UpdateGamePlayHistory(int index, string data, int bonus,string time = "" )
        {
            // Only ten history rows exist. data needs at least two characters, and an empty string
            // blanks the row.
            if (index < 10 && data != string.Empty)
            {
                gamePlayHis[index].GetChild(0).GetComponent<Text>().text = data.Substring(0, 1);
                gamePlayHis[index].GetChild(1).GetComponent<Text>().text = data.Substring(1, 1);
                gamePlayHis[index].GetChild(2).GetComponent<Text>().text = data; 
                // Bonus multipliers show only while the player bonus flag is on. Bonus 0 or 1
                // prints N, and any other value prints the number followed by X, so 3 gives 3X.
                if (GameController.Instance.playerBonus)
				{
					gamePlayHis[index].GetChild(3).GetComponent<Text>().text = bonus == 0 || bonus == 1 ? "N" : bonus + "X";
				}else
				{
					gamePlayHis[index].GetChild(3).GetComponent<Text>().text = "N";					
				}

                gamePlayHis[index].GetChild(4).GetComponent<Text>().text = time;

              
            }
            else if (index < 10)
            {
                for (int i = 0; i < 5; i++)
                {
                    gamePlayHis[index].GetChild(i).GetComponent<Text>().text = string.Empty;
                }
            }
        }

        // Update won chips
        public void UpdateWonChips(string chips)
        {
            winTxt.text = chips;
        }

        // clear the bet
        public void ClearBtnPressed()
        {
            // Input fields go read-only first. The stakes are then refunded and the table cleared,
            // which happens only during COUNTDOWN.
            DisableInputFields();
            SendClearRequest(false);
        }

        // repeat the last game bet
        public void RepeatBtnPressed()
        {
            SendRebetRequest(OnError);
        }

        // Bring up info pages or slots
        public void InfoBtnPressed()
        {

            infoPanel.OnHistoryPressed();
           
        }
        public void OnHistoryPressed(bool useD)
        {

        }

     

        // Double the bet that on the table already
        public void DoubleBtnPressed()
        {
            
            SendDoubleRequest(OnError);
        }

        // Triple the bet that on the table already
        public void TripleBtnPressed()
        {
            
            SendTripleRequest(OnError);
        }
        // Bet Button pressed
        public void BetBtnPressed() {
            // Sends the table, then clears it with betClr true, which drops inPlay without
            // returning it because those chips are now committed. With balance 80 and inPlay 20,
            // the balance stays 80 and inPlay becomes 0. The clear only acts during COUNTDOWN.
            SendAllBetRequest();
            SendClearRequest(true);
           
        }

        public void GameHistoryItemClicked(string itemId)
        {

        }

        public void UpdateResult(string data)
        {
            Result.text = data;
        }

        // Shows the room id with the game id mark placed in the middle
        public void UpdateRoomID(string roomid)
        {
            // Puts gameIDMark between the two halves, with the longer half last. With mark "-",
            // "123456" becomes "123-456" and "12345" becomes "12-345". IDs shorter than two
            // characters get the mark appended, and a null roomid throws.
            if (roomid.Length >= 2)
            {
                int half = roomid.Length / 2;
                string roomPre = roomid.Substring(0, half);
                string roomPost = roomid.Substring(half, roomid.Length - half);
                roomid = roomPre + gameIDMark + roomPost;
            }
            else
            {
                roomid += gameIDMark;
            }
            txtRoomID.text = roomid;
        }

        // Updates the timer text, its colour and the timer bar
        public void UpdateTimer(int sec)
        {
            // Two digits with a leading zero, so 7 shows as 07.
            txtTimer.text = sec.ToString("D2");
            // Colour bands: above 15 seconds green, 6 to 15 yellow, and 5 or less the custom
            // colour below.
            if (sec <= 15 && sec > 5)
            {
                timerBg.color = Color.yellow;
                txtTimer.color = Color.yellow;
            }
            else if (sec <= 5)
            {
                timerBg.color = new Color32(214, 21, 24, 255);
                txtTimer.color = new Color32(214, 21, 24, 255);
            }
            else
            {
                timerBg.color = Color.green;
                txtTimer.color = Color.green;
            }
            // The bar shrinks as time passes. With totalGameTime 60 and 45 seconds left, elapsed
            // is 15 and the ratio 0.25, so UpdateTimerBar sets fillAmount to 0.75.
            float elapsed = totalGameTime - sec;
            UpdateTimerBar(elapsed / totalGameTime);
        }

        public void UpdateInPlayChips(int inp)
        {
            txtInPlay.text = Convert.ToString(inp);
        }

        /// <summary>
        /// Writes to the same txtInPlay label as UpdateInPlayChips.
        /// </summary>
        public void UpdatePlayForChips(int inp)
        {
            txtInPlay.text = Convert.ToString(inp);
        }

        // Shows the message for the current game state
        public void UpdateMsg()
        {
            // Only the two betting states change the screen; any other state does nothing here.
            // STOP_BETTING raises both blockers, and COUNTDOWN drops them and plays the place-bets
            // cue.
            switch (gameState)
            {
                case GameState.STOP_BETTING:
                    ButtonBlocker.gameObject.SetActive(true);
                    ButtonBlocker2.gameObject.SetActive(true);
                    UpdateStatusMsg(Constants.NO_MORE_PLAY);
                    break;
                case GameState.COUNTDOWN:
                    UpdateStatusMsg(Constants.PLACE_YOUR_CHIPS);
                    PlayMusic(Music.PLACE_BETS);
                    ButtonBlocker.gameObject.SetActive(false);
                    ButtonBlocker2.gameObject.SetActive(false);
                    break;
            }
        }

        public void EnableBlocker(bool enabled)
        {
            if (enabled)
            {
                ButtonBlocker.gameObject.SetActive(true);
                // ButtonBlocker2 is optional and checked through Unity's null test. ButtonBlocker
                // is used without a check.
                if (ButtonBlocker2)
                {
                    ButtonBlocker2.gameObject.SetActive(true);
                }
            }
            else
            {
                if (ButtonBlocker2)
                {
                    ButtonBlocker2.gameObject.SetActive(false);
                }
                ButtonBlocker.gameObject.SetActive(false);
            }
        }

        // Opens the table for a new round of betting
        private void EnableBettingState()
        {
            // Every caller sets gameState to COUNTDOWN first. UpdateMsg and the SendClearRequest
            // at the end both depend on that state.
            UpdateBalance(balance);
            UpdateMsg();
            if (previousBet.Count > 0)
            {
                EnablePlayButton(ButtonType.REPEAT, true);
            }
            inPlay = 0;
            // clrAction runs before seatBetDict is cleared, so it still counts any stakes left
            // from the last round when deciding whether to disable Clear and Double.
            clrAction(false);
            seatBetDict.Clear();
            EnableBlocker(false);
            UpdateInPlayChips(inPlay);
            ShowPowerModeOnReset(powerSpinMode, powerSpinValue);
            CloseWinDialog();
            EnableArrayBtn(GroupBtnAB.ButtonStateG.ENABLE);
            // inPlay is already zero here, so this clear refunds nothing. It only empties
            // seatBetDict again and refreshes the buttons.
            SendClearRequest(false);
            gameSpinState = GameSpinState.SESSION;
        }

        /// <summary>
        /// Every status change restarts the BlinkAB animation on blinkAnimator.
        /// </summary>
        public void UpdateStatusMsg(string msg)
        {
            txtMsg.text = msg;
            blinkAnimator.Play("BlinkAB");
        }

        /// <summary>
        /// time is the elapsed fraction from 0 to 1, and the bar shows what is left, so 0 fills it
        /// completely.
        /// </summary>
        public void UpdateTimerBar(float time)
        {
            timerBg.fillAmount = 1f - time;
        }

        private void HideMsg()
        {
            txtMsg.text = string.Empty;
        }

        public void CancelTweens()
        {
            wheel.GetComponent<WheelAB>().CancelTweens();
        }

        /// <summary>
        /// WheelAB takes the value before the mode, the reverse of this method's parameters. The
        /// three methods below make the same swap.
        /// </summary>
        public void ShowPowerModeAfterSpin(bool powerSpinMode, int powerSpinValue)
        {
            wheel.GetComponent<WheelAB>().ShowPowerModeAfterSpin(powerSpinValue, powerSpinMode);
        }

        public void ShowPowerModeOnReset(bool powerSpinMode, int powerSpinValue)
        {
            wheel.GetComponent<WheelAB>().ShowPowerModeOnReset(powerSpinValue, powerSpinMode);
        }

        public void ShowPowerModeBeforeSpin(bool powerSpinMode, int powerSpinValue)
        {
            wheel.GetComponent<WheelAB>().ShowPowerModeBeforeSpin(powerSpinValue, powerSpinMode);
        }

        public void ScalePowerModeOnSpin(bool powerSpinMode, int powerSpinValue)
        {
            wheel.GetComponent<WheelAB>().ScalePowerModeOnSpin(powerSpinValue, powerSpinMode);
        }

        /// <summary>
        /// The popups and the win dialog were instantiated as separate objects, so they are
        /// destroyed explicitly along with this component.
        /// </summary>
        private void OnDestroy()
        {
            Destroy(winDialog);
            Destroy(betSlotInfoUI);
            Destroy(winSingleBetSlotInfoUI);
            Destroy(winDoubleBetSlotInfoUI);
            Destroy(totalPlayInfoUI);
            Destroy(betSlotInfoRUI);
            Destroy(totalPlayInfoRUI);
        }

        // Clears all bet buttons and updates the play buttons
        public void clrAction(bool timeOver = false)
        {
            // Sums the stakes of the seats on every registered bet button while their visuals are
            // cleared. seatBetDict itself is not cleared here. Clear empties it before calling
            // this, so on that path the total is always zero and Clear and Double are disabled.
            int totalChips = 0;
            foreach (BetButtonAB btn in betButtons)
            {
                btn.Clear();
                if (seatBetDict.ContainsKey(btn.seat))
                {
                    totalChips += seatBetDict[btn.seat];
                }
            }
            // The random buttons go back to their disabled sprites whenever the table is cleared.
            OnClearLeftRandom();
            if (totalChips <= 0)
            {
                EnablePlayButton(ButtonType.CLEAR, false);
                EnablePlayButton(ButtonType.DOUBLE, false);
            }
            if (previousBet.Count > 0)
            {
                EnablePlayButton(ButtonType.REPEAT, true);
            }
            // timeOver is true only from the five-second tick, so Info stays off during the spin,
            // matching DisableUI.
            if (timeOver)
            {
                EnablePlayButton(ButtonType.INFO, false);
            }
            else
            {
                EnablePlayButton(ButtonType.INFO, true);
            }
        }

        private void revertUISelectionSystem(string seatNo)
        {
            // seatNo must name an active object, or Find returns null and this throws. Objects
            // without BetButtonAB are resolved through notResBtns by name instead.
            if (GameObject.Find(seatNo).GetComponent<BetButtonAB>())
            {
                BetButtonAB betBtn = GameObject.Find(seatNo).GetComponent<BetButtonAB>();
                betBtn.Clear();
            }
            else
            {
                // Maps the names 50, 100, 200 and so on up to 900 onto notResBtns 0–9. Any other
                // name falls back to index 0.
                int btnIndex = 0;
                switch (seatNo)
                {
                    case "50":
                        btnIndex = 0;
                        break;
                    case "100":
                        btnIndex = 1;
                        break;
                    case "200":
                        btnIndex = 2;
                        break;
                    case "300":
                        btnIndex = 3;
                        break;
                    case "400":
                        btnIndex = 4;
                        break;
                    case "500":
                        btnIndex = 5;
                        break;
                    case "600":
                        btnIndex = 6;
                        break;
                    case "700":
                        btnIndex = 7;
                        break;
                    case "800":
                        btnIndex = 8;
                        break;
                    case "900":
                        btnIndex = 9;
                        break;
                }
                BetButtonAB notResBtn = notResBtns[btnIndex].GetComponent<BetButtonAB>();
                notResBtn.Clear();
            }
        }

        // Applies the reset data that arrived during the spin
        public void PopulateResetData()
        {
            // Stops the old countdown before a new iterator is created. StartCountdown's body does
            // not run until StartCoroutine below, and by then gameTime holds the reset value.
            if (countdownTimerCo != null)
                StopCoroutine(countdownTimerCo);
            countdownTimerCo = StartCountdown();

            gameTime = resetData.gameTime;

            UpdateBalance(balance);
            UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(true);
            Debug.Log(nextSpin + " ext spin");
            // The Repeat snapshot is taken before EnableBettingState clears seatBetDict.
            if (seatBetDict.Count > 0)
            {
                previousBet.Clear();
                foreach (KeyValuePair<string, int> pair in seatBetDict)
                {
                    previousBet.Add(pair.Key, pair.Value);
                }
            }
            // COUNTDOWN must be set before EnableBettingState, because its message, blockers and
            // clear request all check the state.
            gameState = GameState.COUNTDOWN;
            EnableBettingState();
            UpdateNextSpinTxt(resetData.nextSpin);
            winSingleBetSlotInfoUI.SetActive(false);
            winDoubleBetSlotInfoUI.SetActive(false);
            UpdateTxtColor(leftTxt, new Color32(255, 255, 255, 255));

            UpdateRoomID(resetData.gameID);
            UpdateTimer(gameTime);
            GameController.Instance.lagProcessed = false;
            EnableInfoAnimation(true);
            highlight.GetComponent<HighlightAB>().StopHighlightAnim();

            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);
            SendCurrentTimeRequest();
            // Marks the stored reset as used, so WaitForGameOver does not apply it again.
            if (resetData != null)
            {
                resetData.hasData = false;
            }
        }

        public void PlayMusic(Music music)
        {
            // Nothing plays while gameState still equals default(GameState). That holds from
            // creation until a response or the countdown first assigns the state.
            if (gameState != default(GameState))
            {
                audioManager.PlayMusic(music);
            }
        }

        public void UpdateAdjustPointResponse(int data)
        {
            // When balance covers the amount it is deducted directly. If only balance plus the
            // stake covers it, the table is cleared first, which refunds the stake during
            // COUNTDOWN, and then the amount is deducted. Otherwise nothing is deducted or reported.
            if (balance >= data)
            {
                // Worked cases: balance 100 with data 80 leaves 20. Balance 100, inPlay 50 and
                // data 120 take the second branch: the clear returns 50, giving 150, and the
                // deduction leaves 30. Balance 100, inPlay 10 and data 120 match neither branch
                // and change nothing.
                balance -= data;
            }
            else if (balance < data && balance + inPlay >= data)
            {
                UIManager.Instance.alertDialog.SetActive(true);
                UIManager.Instance.ShowAlertDialog("Insufficient Balance..\nContact admin.");
                SendClearRequest(false);
                balance -= data;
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
            // Adds the transferred amount to the stored balance and redraws it. No request is sent
            // from here.
            balance += data;
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been added to your balance.");
        }

        // Initial game data from the server
        public void UpdateInitResponse(int bal, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<SpinHistory> spinHistory, bool gameStarted, string spinID, string nextSpin, bool aClaim)
        {
            // The caps and power-spin settings come only from this response, so bets checked
            // before it meet zero caps.
            firstGame = true;
            singleBetLimit = singleBetL;
            doubleBetLimit = doubleBetL;
            tripleBetLimit = tripleBetL;
            gameTime = gTime;
            powerSpinMode = powerSpinM;
            powerSpinValue = powerSpinV;

            int index = 0;
            // History indices follow list order. Index 0 is taken as the latest result, so both
            // wheels jump to its two digits without animation.
            spinHistoryDict.Clear();
            foreach (SpinHistory history in spinHistory)
            {
                string luckyNo = history.luckyNo;
                spinHistoryDict.Add(index, history);
                if (index == 0)
                {
                    // set the wheels to the last result
                    spinScriptCS2.startRotationImmediate(luckyNo.Substring(0, 1), 0);
                    spinScriptCS3.startRotationImmediate(luckyNo.Substring(1, 1), 0);
                }
                index++;
            }
            // Entries beyond the tenth are ignored by UpdateGamePlayHistory.
            ShowSpinHistory();

            // Joining with five seconds or less left lands in the closing phase: betting is locked
            // with the no-more-play message. The countdown below still runs, because its loop also
            // continues through STOP_BETTING.
            if (gameTime <= 5)
            {
                gameState = GameState.STOP_BETTING;
                DisableUI(true);
                EnableArrayBtn(GroupBtnAB.ButtonStateG.DISABLE);
            }
            else
            {
                EnableInfoAnimation(true);
                gameState = GameState.COUNTDOWN;
                EnableBettingState();
            }
            UpdateBalance(balance);
            UpdateRoomID(roomID);
            UpdateTimer(gameTime);
            UpdateInPlayChips(inplay);
            Debug.Log(spinID + " :spinID");
            ShowPowerModeBeforeSpin(powerSpinMode, powerSpinValue);
            UpdateNextSpinTxt(nextSpin);

            // Starts a countdown from the time given in this response. It keeps ticking until
            // gameTime reaches zero.
            countdownTimerCo = StartCountdown();
            StartCoroutine(countdownTimerCo);
            gameSpinState = GameSpinState.SESSION;
        }

        /// <summary>
        /// The server's remaining seconds replace the local countdown value, and StartCountdown
        /// continues from there.
        /// </summary>
        public void UpdateCurrentTimeResponse(int sec)
        {
            gameTime = sec;
            UpdateTimer(sec);
        }

        public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet)
        {

        }

        // Result of the spin
        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int betAmount, int winAmount, TotalWinAmount totalWinValue, List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
        {
            firstGame = false;
            powerSpinValue = powerSpinV;
            powerSpinMode = powerSpinM;
            // The server's balance replaces the stored one at once. The label is redrawn by Res, 8
            // s after the wheel starts.
            balance = bal;
            Debug.Log(luckyNumber + " : lucky number");
            // Only the history data is replaced here. ShowSpinHistory runs from Highlight, so the
            // new result reaches the history rows only after the wheel stops.
            UpdateSpinHistory(spinHistory);
            if (waitForGame != null)
                StopCoroutine(waitForGame);
            Debug.Log(totalWinValue.andarWin + " Amdar");
            Debug.Log(totalWinValue.baharWin + " bagar");
            // WaitForGameOver holds the result until the countdown reaches zero and then starts
            // the wheel.
            waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinValue.andarWin, totalWinValue.baharWin, totalWinValue.doubleWin, hasWin);
            StartCoroutine(waitForGame);
            gameSpinState = GameSpinState.SPINNING;
        }

        public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
        {

        }

        /// <summary>
        /// Applies one seat's stake and the balance from the server object, then shows the in-play
        /// total the response carries.
        /// </summary>
        public void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay)
        {
            UIUpdate(dt);
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr)
        {
            if (seatsChipsDoubeArr != null && seatsChipsDoubeArr.Count > 0)
            {
                foreach (SFSObject o in seatsChipsDoubeArr)
                {
                    // Each element holds a single key, the seat, whose int value is the new stake.
                    // Remove followed by Add overwrites any existing entry.
                    string seat = o.GetKeys()[0];
                    int chip = o.GetInt(seat);
                    UpdateChipsOnSeat(seat, chip);
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, chip);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdateClearResponse(int bal, int betInplay)
        {
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
            // After the server confirms the clear, ClearGame resets the history rows, the table
            // and the chip selection.
            ClearGame();
        }

        public void UpdateStopResponse()
        {

        }

        public void UpdateBonusResponse(bool powerMode, int powerValue)
        {

        }

        // reset data, applied now or kept until the spin is over
        public void UpdateResetResponse(ResetData rData)
        {
            // Applied at once when the countdown has run out or the spin state is still default.
            // Otherwise the data waits in resetData for WaitForGameOver.
            if (gameTimeR == 0 || gameSpinState == default(GameSpinState))
            {
                gameState = GameState.COUNTDOWN;
                EnableBettingState();
                if (countdownTimerCo != null)
                    StopCoroutine(countdownTimerCo);
                // The new iterator reads gameTime only after StartCoroutine runs, so setting
                // gameTime on the next line still takes effect.
                countdownTimerCo = StartCountdown();

                gameTime = rData.gameTime;

                UpdateBalance(balance);
                UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(true);
                Debug.Log(nextSpin + " ext spin");
                if (seatBetDict.Count > 0)
                {
                    previousBet.Clear();
                    foreach (KeyValuePair<string, int> pair in seatBetDict)
                    {
                        previousBet.Add(pair.Key, pair.Value);
                    }
                }
                UpdateNextSpinTxt(rData.nextSpin);
                winSingleBetSlotInfoUI.SetActive(false);
                winDoubleBetSlotInfoUI.SetActive(false);
                UpdateTxtColor(leftTxt, new Color32(255, 255, 255, 255));

                UpdateRoomID(rData.gameID);
                UpdateTimer(gameTime);
                GameController.Instance.lagProcessed = false;
                EnableInfoAnimation(true);
                highlight.GetComponent<HighlightAB>().StopHighlightAnim();

                StopCoroutine(countdownTimerCo);
                StartCoroutine(countdownTimerCo);
                SendCurrentTimeRequest();
                // Discards any reset stored earlier, so WaitForGameOver will not apply an older
                // one after this.
                if (resetData != null)
                {
                    resetData.hasData = false;
                }
            }
            else
            {
                // The object is kept by reference, and hasData marks it as pending.
                resetData = rData;
                resetData.hasData = true;
            }
        }

        public void UpdateBetSavedResponse(GameHistory ticketData, int balance, string ticketID, string nextSpinHis)
        {
            PlayMusic(Music.BET_PLACED);
            // A ticket ID of "0" is how the server reports a failed save.
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants.TICKET_SAVED_FAILED);
            }
            else
            {
                UpdateStatusMsg(Constants.TICKET_SAVED + ticketID);
            }
            // Only the stake dictionary is emptied. Slot visuals and inPlay are left as they are.
            seatBetDict.Clear();
        }

        public void UpdateClaimTicketResponse(string ticketID, int bal)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants.INVALID_CLAIM);
            }
            else
            {
                balance = bal;
                UpdateBalance(bal);
                UpdateStatusMsg(Constants.TICKET_CLAIMED);
            }
            // The history panel reloads whether or not the claim succeeded.
            infoPanel.OnHistoryPressed();
        }

        public void UpdateAutoClaimResponse(bool autoC)
        {
            if (autoC)
                UpdateStatusMsg("AUTO CLAIM ENABLED");
            else
                UpdateStatusMsg("AUTO CLAIM DISABLED");
        }

        public void UpdateClaimTodayTicketResponse(int bal)
        {
            UpdateBalance(bal);
            UpdateStatusMsg(Constants.ALL_TICKETS_CLAIMED);
            infoPanel.OnHistoryPressed();
        }

        public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
        {

        }

        public void UpdateDeleteResponse(string tid, int balance)
        {
            if (tid == "0")
            {
                UpdateStatusMsg(Constants.TICKET_CANCEL_FAILED);
            }
            else
            {
                // The balance parameter hides the property, so this. is needed to write the shared
                // balance. The logs below print the parameter.
                this.balance = balance;
                UpdateBalance(balance);
                UpdateStatusMsg(Constants.TICKET_CANCELED);
                infoPanel.OnHistoryPressed();
            }
            Debug.Log(balance);
            Debug.Log(tid + " delete ticket");
        }

        public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay)
        {
            if (seatsChipsArr != null && seatsChipsArr.Count > 0)
            {
                foreach (SFSObject o in seatsChipsArr)
                {
                    // Rebet entries carry separate seat and bet fields, unlike the single-key
                    // entries of the double response.
                    string seat = o.GetText("seat");
                    int chip = o.GetInt("bet");
                    UpdateChipsOnSeat(seat, chip);
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, chip);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay)
        {
            // A lastBet of zero or less means the seat is now empty: its visual is cleared and it
            // leaves seatBetDict. A positive lastBet becomes the seat's stake and is shown through
            // OnUndo.
            if (lastBet <= 0)
            {
                revertUISelectionSystem(seatNo);
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
            if (seatBetDict.ContainsKey(seatNo) && lastBet <= 0)
            {
                seatBetDict.Remove(seatNo);
            }
            if (lastBet > 0)
            {
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, lastBet);
                OnUndo(seatNo, lastBet);
            }
        }

        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal)
        {
            if (bets != null && bets.Count > 0)
            {
                foreach (SFSObject o in bets)
                {
                    int chip = o.GetInt("bet");
                    string seatNo = o.GetText("seat");
                    UpdateChipsOnSeat(seatNo, chip);
                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, chip);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
            // The group buttons' info popups refresh after the server's stakes are applied.
            GroupBtnAB.RefreshInfoUI();
        }

        public void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
        {
            if (undobets != null && undobets.Count > 0)
            {
                foreach (SFSObject o in undobets)
                {
                    int chip = o.GetInt("bet");
                    string seatNo = o.GetText("seat");

                    UpdateChipsOnSeat(seatNo, chip);
                    seatBetDict.Remove(seatNo);
                    // A zero stake removes the seat rather than keeping a zero entry.
                    if (chip > 0)
                    {
                        seatBetDict.Add(seatNo, chip);
                    }
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
            GroupBtnAB.RefreshInfoUI();
            // Clear and Double are turned off once no seat holds a stake.
            if (seatBetDict.Count <= 0)
            {
                EnablePlayButton(ButtonType.CLEAR, false);
                EnablePlayButton(ButtonType.DOUBLE, false);
            }
        }

        /// <summary>
        /// Server stakes overwrite local ones seat by seat. Seats missing from the array keep their
        /// local stake.
        /// </summary>
        public void UpdateRandomBetResponse(ISFSArray betsArray, int bal, int betInplay)
        {
            if (betsArray != null && betsArray.Count > 0)
            {
                foreach (SFSObject o in betsArray)
                {
                    int chip = o.GetInt("bet");
                    string seatNo = o.GetText("seat");
                    UpdateChipsOnSeat(seatNo, chip);
                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, chip);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdatePaySlipResponse(string cmd, SFSObject obj)
        {

        }

        // update bet response
        public void UpdateBetResponse(int bal, int betInplay)
        {
            // A positive in-play amount means the server kept the bets. Zero means it kept none,
            // and a clear is requested, which acts only during COUNTDOWN.
            if (betInplay > 0)
            {
                betSaved = true;
            }
            else
            {
                betSaved = false;
                SendClearRequest(false);
            }
        }

        // update bet error response
        public void UpdateBetErrorResponse()
        {
            UpdateStatusMsg(Constants.BET_NOT_ACCEPTED);
        }

        /// <summary>
        /// The clear refunds only while still in COUNTDOWN. UpdateBalance then shows bal without
        /// storing it.
        /// </summary>
        public void UpdateBetNotSavedResponse(int bal)
        {
            UpdateStatusMsg(Constants.BET_NOT_ACCEPTED);
            SendClearRequest(false);
            UpdateBalance(bal);
        }

        public void UpdateStopBettingResponse()
        {
            // Locks the table without the status message, then, on NORMAL devices, sends the
            // stakes in seatBetDict. The five-second tick of StartCountdown empties seatBetDict,
            // so the bets reach the server only if this response is handled before that tick.
            DisableUI(false);
            switch (deviceType)
            {
                case GameDeviceType.NORMAL:
                    SendAllBetRequest();
                    break;
            }
        }

		public void SendClearSingleBetRequest(int lastBet, string seat,bool Group = false)
        {
            ISFSObject sfsObj = new SFSObject();
            sfsObj.PutText("seatno", seat);
            sfsObj.PutInt("lastbet", lastBet);
            sfsObj.PutUtfString("cmd", "clrsb");

            // The refund is applied locally at once: with 30 on seat 37 and lastBet 10, the
            // balance rises by 10 and the seat shows 20. When lastBet is positive the seat must
            // already be in seatBetDict, or the indexer throws. A seat brought down to zero stays
            // in the dictionary with 0.
            balance = balance + lastBet;
            inPlay -= lastBet;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);

                if (lastBet > 0)
                {
                    int chip = seatBetDict[seat];
                    chip -= lastBet;
                    seatBetDict[seat] = chip;

                    OnUndo(seat,chip);
                }
			
		}


        /// <summary>
        /// Only redraws the balance label through UIManager. The balance property is not changed,
        /// so a server figure passed here is shown but not stored.
        /// </summary>
        public void UpdateBalance(int bal)
        {
            UIManager.Instance.UpdatePlayerBalance(bal);
        }

        public void SendUndoGroupBetRequest(ISFSArray betArray)
        {
        
            ISFSObject ob = new SFSObject();
            int seatStake = 0;
            ob.PutSFSArray("undobets", betArray);
            ob.PutUtfString("cmd", "clrmb");

            int undoSum = 0;
            seatStake = 0;

            // Each undo entry lowers its seat's stake by its bet, and the total is refunded. Every
            // seat named must already be in seatBetDict, and seats brought down to zero keep a
            // zero entry.
            if (betArray != null && betArray.Count > 0)
            {
                foreach (SFSObject o in betArray)
                {
                    int bet = o.GetInt("bet");
                    string seatNo = o.GetText("seat");
                    undoSum += bet;

                        seatStake = seatBetDict[seatNo];
                        seatStake -= bet;
                        seatBetDict[seatNo] = seatStake;

                        OnUndo(seatNo, seatStake);
                    
                }
            }

            // Undoing 10 on seat 37 and 5 on seat 38 refunds 15 to the balance and lowers inPlay
            // by 15.
            balance = balance + undoSum;
            inPlay -= undoSum;

            UpdateBalance(balance);
        
            UpdateInPlayChips(inPlay);
            GroupBtnAB.RefreshInfoUI();
            if (seatBetDict.Count <= 0)
            {
                EnablePlayButton(ButtonType.CLEAR, false);
                EnablePlayButton(ButtonType.DOUBLE, false);
            }
        }
        public void SendDoubleRequest(Action<System.Exception> onError)
        {

            // Doubling works only while betting is open. In any other state the press does
            // nothing.
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    // Throws when even the first seat's stake exceeds the balance. That sends the
                    // error to onError and skips everything below.
                    ValidateDoubleBet();

                    ISFSObject sfsObj = new SFSObject();

                    sfsObj.PutUtfString("cmd", "double");



                    int chipsRequired = 0;
                    List<string> eligibleSeats = new List<string>();

                    // Running total of the added cost, which for doubling equals each seat's
                    // current stake. Seats qualify while the total still fits the balance; because
                    // the total only grows, the qualifying seats are a prefix in dictionary order.
                    // Balance 50 with stakes 20, 25 and 10 gives totals 20, 45 and 55, so the
                    // first two seats qualify.
                    foreach (KeyValuePair<string, int> pair in seatBetDict)
                    {
                        chipsRequired += pair.Value;
                        if (chipsRequired <= balance)
                        {
                            eligibleSeats.Add(pair.Key);
                        }
                    }
                    Debug.Log("chipsRequired after: " + chipsRequired);
                    int balDecChips = 0;
                    bool hasExceed = false;
                    foreach (string seat in eligibleSeats)
                    {
                        bool hasError = false;
                        int currSeatChip = 0;
                        if (seatBetDict.ContainsKey(seat))
                            currSeatChip = seatBetDict[seat];
                        // Doubled stakes are checked against the cap for the seat's length. A seat
                        // over its cap keeps its stake and only sets the limit message.
                        int doubledChips = currSeatChip * 2;

                        Debug.Log("doubledChips: " + doubledChips + ",tripleBetLimit: " + tripleBetLimit);
                        switch (seat.Length)
                        {
                            case 1:
                                if (doubledChips > singleBetLimit)
                                {
                                    hasError = true;
                                }
                                break;
                            case 2:
                                if (doubledChips > doubleBetLimit)
                                {
                                    hasError = true;
                                }
                                break;
                            case 3:
                                if (doubledChips > tripleBetLimit)
                                {
                                    hasError = true;
                                }
                                break;
                        }
                        if (!hasError)
                        {                      
							UpdateChipsOnSeat (seat, doubledChips);
							seatBetDict [seat] = doubledChips;
							balDecChips += currSeatChip;

                        }
                        else
                        {
                            hasExceed = hasError;
                        }

                    }
                    
                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);
                    // In the example above the total of 55 exceeds 50, so the low-points message
                    // shows. If the limit message also applies, it is written last and is the one
                    // seen.
                    if (chipsRequired > balance)
                    {
                        UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
                    }
                    if (hasExceed)
                    {
                        UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
                    }

					// Only the extra stake of the seats actually doubled is charged: doubling 20
					// and 25 charges 45.
					balance -= balDecChips;
					inPlay += balDecChips;

					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);
                }
                catch (System.Exception e)
                {
                    onError(e);
                }
            }
        }

        public void SendTripleRequest(Action<System.Exception> onError)
        {


            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    ValidateTripleBet();

                    ISFSObject sfsObj = new SFSObject();
                    
                    sfsObj.PutUtfString("cmd", "triple");                  

                    int chipsRequired = 0;
                    List<string> eligibleSeats = new List<string>();

                    // Tripling costs twice each stake, so the running total adds double. Balance
                    // 100 with stakes 20, 30 and 10 gives 40, 100 and 120, so the first two seats
                    // qualify.
                    foreach (KeyValuePair<string, int> pair in seatBetDict)
                    {
                        chipsRequired += pair.Value * 2;
                        if (chipsRequired <= balance)
                        {
                            eligibleSeats.Add(pair.Key);
                        }
                    }
                    Debug.Log("chipsRequired after: " + chipsRequired);

					int balDecChips = 0;
					bool hasExceed = false;
                    foreach (string seat in eligibleSeats)
                    {
                        bool hasError = false;
                        int currSeatChip = 0;
                        if (seatBetDict.ContainsKey(seat))
                            currSeatChip = seatBetDict[seat];
                        // A stake of 20 becomes 60, which is checked against the seat's cap and
                        // charges 40.
                        int tripledChips = currSeatChip * 3;

                        Debug.Log("tripledChips: " + tripledChips +",tripleBetLimit: " + tripleBetLimit);
                        switch (seat.Length)
                        {
                            case 1:
                                if (tripledChips > singleBetLimit)
                                {
                                    hasError = true;
                                }
                                break;
                            case 2:
                                if (tripledChips > doubleBetLimit)
                                {
                                    hasError = true;
                                }
                                break;
                            case 3:
                                if (tripledChips > tripleBetLimit)
                                {
                                    hasError = true;
                                }
                                break;
                        }
                        if (!hasError)
                        {
							UpdateChipsOnSeat (seat, tripledChips);
                            seatBetDict[seat] = tripledChips;
							balDecChips += currSeatChip * 2;

                        }
                        else
                        {
                            hasExceed = hasError;
                        }

                    }
                  
                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);
                    if (chipsRequired > balance)
                    {
                        UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
                    }
                    if (hasExceed)
                    {
                        UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
                    }

					balance -= balDecChips;
					inPlay += balDecChips;

					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);
                }
                catch (System.Exception e)
                {
                    onError(e);
                }
            }
        }

		public void SendHistoryRequest()
        {
          
        }

		public void SendPaySlipRequest(){
			if (gameState == GameState.COUNTDOWN) {
				ISFSObject sfsObj = new SFSObject ();
				sfsObj.PutUtfString("cmd", "paySlip");

				// Sent only while betting is open.
				Aptitude.SFSConnect.Instance.SendExtensionRequest ("paySlip", sfsObj); 
			}
		}

        public void SendRebetRequest(Action<System.Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    // Throws if last round's total exceeds the balance plus the stake now on the
                    // table, since that stake is refunded first.
                    ValidateRebet();
                    int clrChip = 0;
                    int rebetSum = 0;
                    List<string> eligibleSeats = new List<string>();
                    // The whole current table is refunded and zeroed, then previousBet is placed
                    // again. Balance 100 with 30 on the table and a previous total of 120 gives
                    // 130 after the refund and 10 after the rebet, with inPlay at 120. The stakes
                    // are replayed without per-seat cap checks.
                    foreach (KeyValuePair<string, int> pair in seatBetDict)
                    {
                        clrChip += pair.Value;
                        eligibleSeats.Add(pair.Key);
                    }

                    foreach (string seat in eligibleSeats)
                    {
                        seatBetDict[seat] = 0;
                        UpdateChipsOnSeat(seat, 0);

                    }
                    balance += clrChip;
                    inPlay -= clrChip;
                    seatBetDict.Clear();

                    foreach (KeyValuePair<string, int> pair in previousBet)
                    {
                        int chip = pair.Value;
                        string seat = pair.Key;
                        UpdateChipsOnSeat(seat, chip);
                        seatBetDict[seat] = chip;
                        rebetSum += chip;
                    }

                    balance -= rebetSum;
                    inPlay += rebetSum;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    // Repeat is disabled after one use. EnableBettingState and clrAction turn it
                    // back on when a snapshot exists.
                    EnablePlayButton(ButtonType.REPEAT, false);
                }
                catch (System.Exception e)
                {
                    onError(e);
                }
            }
        }

		public void SendBetRequest(string seat, Action<System.Exception> onError){

			if (gameState == GameState.COUNTDOWN) {

				try{

                    int currBet = curChip;
                    // Checks the chip alone against the balance, and the seat's new total against
                    // its cap. With curChip 10, 90 already on seat 5 and a single cap of 100, the
                    // bet goes through; the next press throws MaxLimitReachedException.
                    ValidateSingleBet(currBet, seat);
					inPlay += currBet;
                    
                    // may require deduct cheaps every time the user submits the bet ?
					balance -= currBet;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    // Stakes accumulate: the chip is added to whatever the seat already holds.
                    int bet = 0;
                    if (seatBetDict.ContainsKey(seat)) {
						bet = seatBetDict [seat];
					}
                    bet += currBet;
					seatBetDict [seat] = bet;
					UpdateChipsOnSeat (seat, bet);
                }

                catch (System.Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);

                }
            }
		}

        /// <summary>
        /// Sets a seat to an exact stake instead of adding to it.
        /// </summary>
        public void SendBetRequest(string seat,int currentBet, Action<System.Exception> onError)
        {

            if (gameState == GameState.COUNTDOWN)
            {

                try
                {
                    
                    // Validation runs before the old stake is refunded. currentBet must fit the
                    // balance as it stands, and currentBet plus the old stake must fit the seat's
                    // cap.
                    ValidateSingleBet(currentBet, seat);
                    // The old stake is returned first, so only the difference is charged overall:
                    // old 30 and new 50 move 20 from the balance to inPlay.
                    if (seatBetDict.ContainsKey(seat))
                    {
                        inPlay -= seatBetDict[seat];
                        balance += seatBetDict[seat];
                    }
                    inPlay += currentBet;

                    // may require deduct cheaps every time the user submits the bet ?
                    balance -= currentBet;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    seatBetDict[seat] = currentBet;             
                    UpdateChipsOnSeat(seat, currentBet);
                }
                catch (System.Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        // Places the current chip on each of the ten seats of a row or column
        public void SendBetArrayRequest(int section, bool row, int tab, string name, Action<System.Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    int lineStake = 0;
                    ISFSArray betArray = new SFSArray();
                    int chip = curChip;
                    string keySeat = null;
                    // Throws before any seat changes, so a failed line leaves the table untouched.
                    ValidateMultiBet(section, row, tab, name);
                    for (int i = 0; i < 10; i++)
                    {                 
                        keySeat = null;
                        if (row)
                        {
                            // A row fixes the tens digit from name and runs through the units:
                            // section 2 with name "4" gives seats 40–49.
                            if (section == 2)
                            {
                                keySeat = (i + (Convert.ToInt32(name) * 10)).ToString("D2");
                            }
                            else if (section == 3)
                            {
                                // Section 3 adds a hundreds digit from tab: tab 2 with name "4"
                                // gives 240–249, and tab 0 gives 040–049. Any section other than 2
                                // or 3 leaves the key null, and the dictionary lookup during
                                // validation then throws. A non-numeric name makes Convert.ToInt32
                                // throw.
                                int tabSel = tab == 0 ? 0 : (tab) * 100;
                                keySeat = (tabSel + (i + (Convert.ToInt32(name) * 10))).ToString("D3");
                            }
                        }
                        else
                        {
                            if (section == 2)
                            {
                                // A column fixes the units digit and runs through the tens:
                                // section 2 with name "4" gives 04, 14 and so on up to 94.
                                keySeat = (i * 10 + Convert.ToInt32(name)).ToString("D2");
                            }
                            else if (section == 3)
                            {
                                int tabSel = tab == 0 ? 0 : (tab) * 100;
                                keySeat = (tabSel + (i * 10 + Convert.ToInt32(name))).ToString("D3");
                            }
                        }
                        chip = curChip;
                        
                        if (seatBetDict.ContainsKey(keySeat))
                        {
                            chip += seatBetDict[keySeat];
                        }

                        UpdateChipsOnSeat(keySeat, chip);
                        seatBetDict[keySeat] = chip;
                        // lineStake adds only the new chip per seat, because earlier stakes on those
                        // seats were already charged.
                        lineStake += curChip;

                    }

                    // Ten seats at curChip 5 charge 50, whatever those seats held before.
                    balance -= lineStake;
                    inPlay += lineStake;

                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    GroupBtnAB.RefreshInfoUI();

                }
                catch (System.Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Asks the server for the remaining time. UpdateCurrentTimeResponse applies the reply.
        /// </summary>
        public void SendCurrentTimeRequest(){
			ISFSObject sfsObj = new SFSObject();
			sfsObj.PutUtfString ("cmd", "current_time");
			Aptitude.SFSConnect.Instance.SendExtensionRequest ("current_time", sfsObj);
            
        }

        public void SendGroupBetRequest(string seat,string GroupName, Action<System.Exception> onError)
        {
        }

        // Sends the bet to the API
        public void SendAllBetRequest()
        {
            // One entry per seat in seatBetDict with its total stake, including any seat left at
            // zero. An empty table still sends an empty array.
            ISFSArray bettingArray = new SFSArray();
            foreach (KeyValuePair<string, int> pair in seatBetDict)
            {
                ISFSObject placedBet = new SFSObject();
                placedBet.PutText("seat", pair.Key);
                placedBet.PutInt("bet", pair.Value);
                bettingArray.AddSFSObject(placedBet);
            }
            ISFSObject sfsObj = new SFSObject();

            sfsObj.PutSFSArray("bets", bettingArray);
            sfsObj.PutUtfString("cmd", "bet");            

            switch (deviceType)
            {
                case GameDeviceType.PRINT:
                    // PRINT devices snapshot the table for Repeat here and turn the Bet button
                    // off.
                    if (seatBetDict.Count > 0)
                    {
                        EnablePlayButton(ButtonType.REPEAT, true);
                        EnablePlayButton(ButtonType.BET, false);
                        previousBet.Clear();
                        foreach (KeyValuePair<string, int> pair in seatBetDict)
                        {
                            previousBet.Add(pair.Key, pair.Value);
                        }
                    }

                    Aptitude.SFSConnect.Instance.SendExtensionRequest("PRINTER_BET", sfsObj);  //request for server     
                    break;
                case GameDeviceType.NORMAL:
                    Aptitude.SFSConnect.Instance.SendExtensionRequest("bet", sfsObj);  //request for server    
                    break;
                
            }

            
        }

        // Applies the random bet to the table
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex,int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                // When new bets exist, the old stakes on the section's seats are taken off the
                // table before the new ones are placed.
                if (betArray.Count > 0)
                {
                    foreach (string seat in prevBetSeatList)
                    {
                        seatBetDict.Remove(seat);
                        UpdateChipsOnSeat(seat, 0);
                    }
                }

                ISFSObject sfsObj = new SFSObject();
                sfsObj.PutSFSArray("bets", betArray);
                sfsObj.PutInt("section", section);
                sfsObj.PutInt("tab_index", tripleBetTabIndex);
                sfsObj.PutUtfString("cmd", "randomBet");

                // prevRandBets, the old stake on those seats, is returned to the balance before
                // the new total is charged.
                balance = balance + prevRandBets;
                inPlay -= prevRandBets;

                int chipSum = 0;
                bool hasExceed = false;
                if (betArray != null && betArray.Count > 0)
                {
                    foreach (SFSObject o in betArray)
                    {
                        bool hasError = false;
                        int chip = o.GetInt("bet");
                        string seat = o.GetText("seat");
                        // Each bet is capped by seat length. A bet over its cap is skipped and
                        // only raises the limit message.
                        switch (seat.Length)
                        {
                            case 1:
                                if (chip > singleBetLimit)
                                {
                                    hasError = true;
                                }
                                break;
                            case 2:
                                if (chip > doubleBetLimit)
                                {
                                    hasError = true;
                                }
                                break;
                            case 3:
                                if (chip > tripleBetLimit)
                                {
                                    hasError = true;
                                }
                                break;
                        }
                        if (!hasError)
                        {
                            seatBetDict[seat] = chip;
                            UpdateChipsOnSeat(seat, chip);
                            chipSum += chip;
                        }
                        else
                        {
                            hasExceed = hasError;
                        }
                    }
                }

                // With 30 refunded from old seats and 15 new bets of 10, the balance moves by +30
                // and −150, and inPlay by −30 and +150.
                balance = balance - chipSum;
                inPlay = inPlay + chipSum;

                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
                if (hasExceed)
                {
                    UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
                }
            }
        }
        
        // Clears the bets on the table
        public void SendClearRequest(bool betClr = false)
        {
            // Outside COUNTDOWN nothing is cleared and the balances stay as they are.
            if (gameState == GameState.COUNTDOWN)
            {
                ISFSObject sfsObject = new SFSObject();
                sfsObject.PutUtfString("cmd", "clear");

                    // betClr true means the stake was just sent as a bet, so it is dropped rather
                    // than refunded. false returns inPlay to the balance: balance 80 and inPlay 20
                    // become 100 and 0.
                    if (betClr)
                    {
                        inPlay = 0;
                        UpdateInPlayChips(inPlay);
                        UpdateBalance(balance);
                    }
                    else
                    {
                        balance += inPlay;
                        inPlay = 0;
                        UpdateInPlayChips(inPlay);
                        UpdateBalance(balance);
                    }
                    // Clear empties seatBetDict and resets every registered bet button.
                    Clear();
            }	
		}

        #endregion
        /// <summary>
        /// Throws NotEnoughCoinsException when the bet alone exceeds the balance. Otherwise it
        /// throws MaxLimitReachedException when the seat's existing stake plus the bet exceeds the
        /// cap for its length.
        /// </summary>
        public void ValidateSingleBet(int bet, string seat, bool groupB = false)
        {       
            int totalBet = bet;

            if (totalBet > balance)
            {
                throw new NotEnoughCoinsException();
            }
            // The balance check uses only the new bet, while the cap check uses the seat's running
            // total.
            if (seatBetDict.ContainsKey(seat))
            {
                totalBet += seatBetDict[seat];
            }
            switch (seat.Length)
            {
                case 1:
                    if (totalBet > singleBetLimit)
                    {
                        throw new MaxLimitReachedException();
                    }
                    break;
                case 2:
                    if (totalBet > doubleBetLimit)
                    {
                        throw new MaxLimitReachedException();
                    }
                    break;
                case 3:
                    if (totalBet > tripleBetLimit)
                    {
                        throw new MaxLimitReachedException();
                    }
                    break;
            }
        }
        /// <summary>
        /// Checks that five chips fit the balance, then runs ValidateSingleBet with curChip on each
        /// single-digit seat 0–9.
        /// </summary>
        private void ValidateOEBet(int section, bool row, int tab, string name)
        {
            int totalBet = curChip * 5;
            if (totalBet > balance)
            {
                throw new NotEnoughCoinsException();
            }
            List<string> seatList = new List<string>();
            seatList.Clear();
            for (int i = 0; i < 10; i++)
            {
                string key = null;               
                if (name == "E")
                {
                    key = i.ToString();
                    seatList.Add(key);
                }
                else
                {
                    key = i.ToString();
                    seatList.Add(key);
                }
            }

            foreach (string gameSeat in seatList)
            {
                int chip = curChip;
                try
                {
                    ValidateSingleBet(chip, gameSeat, false);
                }
                catch (System.Exception e)
                {
                    Debug.Log(e.ToString());
                    throw e;
                }
            }
        }

        /// <summary>
        /// Uses the same seat pattern as SendBetArrayRequest. It checks that ten chips fit the
        /// balance and that each of the ten seats stays within its cap, throwing on the first
        /// failure.
        /// </summary>
        public void ValidateMultiBet(int section, bool row, int tab, string name)
        {
            int totalBet = curChip * 10;
            string key = null;
            if (totalBet > balance)
            {
                throw new NotEnoughCoinsException();
            }

            for (int i = 0; i < 10; i++)
            {
                int chip = curChip;
                key = null;
                if (row)
                {
                    if (section == 2)
                    {
                        key = (i + (Convert.ToInt32(name) * 10)).ToString("D2");
                    }
                    else if (section == 3)
                    {
                        int tabSel = tab == 0 ? 0 : (tab ) * 100;
                        key = (tabSel + (i + (Convert.ToInt32(name) * 10))).ToString("D3");
                    }
                }
                else
                {
                    if (section == 2)
                    {
                        key = (i * 10 + Convert.ToInt32(name)).ToString("D2");
                    }
                    else if (section == 3)
                    {
                        int tabSel = tab == 0 ? 0 : (tab ) * 100;
                        key = (tabSel + (i * 10 + Convert.ToInt32(name))).ToString("D3");
                    }
                }
                try
                {
                    ValidateSingleBet(chip, key, false);
                }
                catch (System.Exception e)
                {
                    Debug.Log(e.ToString());
                    throw e;
                }               
            }           
        }

        /// <summary>
        /// Every selected slot costs curChip, so the check passes exactly when randBetChip is
        /// positive and curChip fits within the balance plus the stakes already on the section.
        /// Which slots are drawn does not change the result.
        /// </summary>
        public void ValidateRandBet(int section, int randBetChip)
        {
            List<string> availableSlots = null;
            List<string> selectedSlots = new List<string>();

            // Only section 2 has a slot pool. For other sections availableSlots stays null and the
            // loop below throws.
            if (section == 2)
            {
                availableSlots = new List<string>(section2Slots);
            }

            int prevSumChip = 0;
            foreach (string slot in availableSlots)
            {
                if (seatBetDict.ContainsKey(slot))
                {
                    prevSumChip += seatBetDict[slot];
                }
            }

            // Draws without replacement. randBetChip must not exceed the pool size: once the list
            // is empty, Range returns 0 and the index throws.
            for (int i = 0; i < randBetChip; i++)
            {
                int randInt = UnityEngine.Random.Range(0, availableSlots.Count);
                string randSlot = availableSlots[randInt];
                selectedSlots.Add(randSlot);
                availableSlots.Remove(randSlot);
            }

            int sumChip = 0;
            int numAssignedSlots = 0;
            foreach (string assignSlot in selectedSlots)
            {
                sumChip += curChip;

                // prevSumChip counts as spendable because those stakes are refunded before the
                // random bets are placed.
                if (sumChip <= balance + prevSumChip)
                {
                    numAssignedSlots++;
                }
                
            }

            if (numAssignedSlots <= 0)
            {
                throw new NotEnoughCoinsException();
            }
        }

        public void ValidateDoubleBet()
        {
            int chipsRequired = 0;
            List<string> eligibleSeats = new List<string>();

            // Running sum of the stakes. At least the first seat must fit the balance, or doubling
            // is refused with NotEnoughCoinsException. An empty table also throws.
            foreach (KeyValuePair<string, int> pair in seatBetDict)
            {
                chipsRequired += pair.Value;
                if (chipsRequired <= balance)
                {
                    eligibleSeats.Add(pair.Key);
                }
            }
            if (eligibleSeats.Count <= 0)
            {
                throw new NotEnoughCoinsException();
            }
        }
        /// <summary>
        /// Works like ValidateDoubleBet, but tripling costs twice each stake, so the first seat
        /// needs twice its stake within the balance.
        /// </summary>
        public void ValidateTripleBet()
        {
            int chipsRequired = 0;
            List<string> eligibleSeats = new List<string>();

            foreach (KeyValuePair<string, int> pair in seatBetDict)
            {
                chipsRequired += pair.Value * 2;
                if (chipsRequired <= balance)
                {
                    eligibleSeats.Add(pair.Key);
                }
            }
            if (eligibleSeats.Count <= 0)
            {
                throw new NotEnoughCoinsException();
            }
        }
        /// <summary>
        /// Repeat is allowed when last round's total fits the balance plus the stake now on the
        /// table. Balance 100, table 30 and a previous total of 120 pass; a previous total of 140
        /// fails.
        /// </summary>
        public void ValidateRebet()
        {
            int tableStake = 0;
            foreach (KeyValuePair<string, int> pair in seatBetDict)
            {
                tableStake += pair.Value;
            }
            int prvBetBal = 0;
            foreach (KeyValuePair<string, int> pair in previousBet)
            {
                prvBetBal += pair.Value;
            }
            // the chips on the table are given back before the rebet
            if (prvBetBal > balance + tableStake)
            {
                throw new NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Ticks once a second while time remains and the state is COUNTDOWN or STOP_BETTING. Each
        /// tick lowers gameTime, redraws the timer and fires the 15, 5, 3 and 0 second events
        /// below. Any other state ends the loop at its next check.
        /// </summary>
        public IEnumerator StartCountdown()
        {
            while (gameTime > 0 && (gameState == GameState.COUNTDOWN || gameState == GameState.STOP_BETTING))
            {
                yield return new WaitForSeconds(1.0f);
                // Decrements through UpdateGameTimer, which clamps at zero.
                UpdateGameTimer(1);
                UpdateTimer(gameTime);

                // Each event fires only on its exact second, so a gameTime moved past it by a
                // reset or a time response skips it.
                if (gameTime == 15)
                {
                    PlayMusic(Music.FINAL_CHANCE);
                    UpdateStatusMsg(Constants.LAST_CHANCE);
                }
                // At five seconds, NORMAL devices return the local stake to the balance and empty
                // the table. The server's balance later replaces it in UpdateLuckyResponse.
                if (gameTime == 5)
                {
                    switch (deviceType)
                    {
                        case GameDeviceType.PRINT:
                            break;
                        case GameDeviceType.NORMAL:
                            balance += inPlay;
                            // The stakes just sent are kept for Repeat before the table empties.
                            if (seatBetDict.Count > 0)
                            {
                                previousBet = new Dictionary<string, int>(seatBetDict);
                            }
                            seatBetDict.Clear();
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);
                            Clear(true);                       	

                            break;
                    }

                }

                // Betting closes for every device type at five seconds, and the win label is
                // hidden ahead of the spin.
                if (gameTime <= 5 && gameTime == 5)
                {
                    gameState = GameState.STOP_BETTING;
                    EnableWinLabel(false);

                    
                    
                    PlayMusic(Music.NO_MORE_BET);
                    UpdateStatusMsg(Constants.NO_MORE_PLAY);
                }
                // At three seconds, NORMAL devices report whether UpdateBetResponse saw a positive
                // in-play amount.
                if (gameTime == 3)
                {
                    if (deviceType == GameDeviceType.NORMAL)
                    {
                        if (betSaved)
                        {
                            PlayMusic(Music.BET_PLACED);
                            UpdateStatusMsg(Constants.BET_ACCEPTED);
                        }
                        else
                        {
                            UpdateStatusMsg(Constants.BET_NOT_ACCEPTED);
                        }
                    }
                }
                // Ending in STOP_COUNTDOWN stops this loop. Later clears and bets then do nothing
                // until a reset or init sets COUNTDOWN again.
                if (gameTime <= 0)
                {
                    gameState = GameState.STOP_COUNTDOWN;
                }
            }
        }

        // Updates game time as the game progress in coroutine
        public void UpdateGameTimer(int seconds)
        {
            // A gameTime of 1 minus 3 gives 0, never a negative value.
            lock (lock_)
            {
                gameTime -= seconds;
                if (gameTime < 0)
                {
                    gameTime = 0;
                }
            }
        }

        //DisableUI should be used only when the time is between 5-0 . STOP BETTING PART

        public void DisableUI(bool notification = true)
        {
            gameState = GameState.STOP_BETTING;
            // With notification, UpdateMsg supplies the state message and both blockers. Without
            // it, only the blockers go up.
            if (notification)
            {
                UpdateMsg();
            }
            else {
                EnableBlocker(true);
            }
            // Leaves the close-game button, the info panel, the group buttons and the play buttons
            // off until a reset or a spin result turns them back on.
            UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(false);
            OnCloseInfoDialog();
            EnableArrayBtn(GroupBtnAB.ButtonStateG.DISABLE);
            UpdateTxtColor(leftTxt, new Color32(255, 0, 0, 255));
            EnablePlayButton(ButtonType.CLEAR, false);
            EnablePlayButton(ButtonType.DOUBLE, false);
            EnablePlayButton(ButtonType.INFO, false);
            EnablePlayButton(ButtonType.REPEAT, false);
            EnablePlayButton(ButtonType.TRIPLE, false);
            EnableInfoAnimation(false);
        }

        /// <summary>
        /// Tweens the image colour over 0.3 s. A null image is skipped.
        /// </summary>
        public void UpdateTxtColor(Image text, Color32 color)
        {
            if (text != null)
            {
                LeanTween.color(text.GetComponent<RectTransform>(), color, 0.3f);
            }
        }

        // On Table undo is selected  

        public void OnUndo(string seatNo,int chip)
        {
            // seatNo must name an active object, or Find returns null and this throws. Objects
            // without BetButtonAB are ignored.
            if (GameObject.Find(seatNo).GetComponent<BetButtonAB>())
            {

                BetButtonAB betBtn = GameObject.Find(seatNo).GetComponent<BetButtonAB>();
                betBtn.OnUndo(chip);
            }
        }

		//Chips Visual changes
        public void UpdateChipsOnSeat(string seatNo, int chip)
        {
         
            // Any stake change clears the win amount and hides the win labels.
            winTxt.text = string.Empty;
            EnableWinLabel(false);
            BetButtonAB betBtn = null;
            // seatNo must name an active object; objects without BetButtonAB get no visual update.
            if (GameObject.Find(seatNo).GetComponent<BetButtonAB>())
            {
                betBtn = GameObject.Find(seatNo).GetComponent<BetButtonAB>();
                betBtn.valueUpdates(chip, false);
            }
        }

        //Clear Past Information
        public void ClearGame()
        {
            // History rows, table stakes and the chip selection all reset, and curChip returns to
            // the first chip.
            ClearHistory();
            Clear();
            Reset();
            
        }

        // Clear all seatNo on UI

        public void Clear(bool timeOver = false)
        {
            // Clearing the dictionary before clrAction means clrAction always counts zero on this
            // path.
            seatBetDict.Clear();
            clrAction(timeOver);
        }

        //Update past history
        private void UpdateSpinHistory(List<SpinHistory> dt)
        {
            // Keys are list positions, so entry 0 is the first in the server's list.
            spinHistoryDict.Clear();
            int i = 0;
            foreach (SpinHistory rD in dt)
            {
                spinHistoryDict.Add(i, rD);
                i++;
            }
        }

        public void ShowSpinHistory()
        {
            string spinHistory = string.Empty;
            foreach (KeyValuePair<int, SpinHistory> pair in spinHistoryDict)
            {
                spinHistory = pair.Value.luckyNo;
                // Only the first two characters of each lucky number are shown. A shorter number
                // throws.
                string r = spinHistory.Substring(0, 2);
                string passTime = pair.Value.drawTime;
                UpdateGamePlayHistory(pair.Key, r, pair.Value.bonusSpin,passTime);
            }
        }

        /// <summary>
        /// Blanks all ten rows, then drops the history data.
        /// </summary>
        public void ClearHistory()
        {
            for (int i = 0; i < 10; i++)
            {
                UpdateGamePlayHistory(i, string.Empty, 1);
            }
            spinHistoryDict.Clear();
        }

        public void UpdateHistoryResponse(string cmd, SFSObject obj)
        {

        }

        // Game Wait for results

        IEnumerator WaitForGameOver(string lucky,float winAmount, float andarWin,float baharWin,float doubleWin,bool hasWin)
        {
            // Polls once per frame until StartCountdown drives gameTime to zero. It relies on that
            // coroutine to lower the time.
            while (gameTime > 0)
            {
                yield return null;
            }
            if (hasWin)
            {
                UpdateWonChips("" + winAmount);
            }else{
                UpdateWonChips("");
            }
            

            // The highlight resets before the wheel starts. A stored reset is applied right after
            // the wheel starts, not after it stops, so the next countdown runs during the spin
            // animation.
            highlight.GetComponent<HighlightAB>().Reset();
			StartWheelRotation(lucky, winAmount,andarWin,baharWin,doubleWin);
			if (resetData != null && resetData.hasData) {
                PopulateResetData();
             }
		}


        /// <summary>
        /// chip here is the number of slots to fill, each with curChip. prevSumChip is the stake
        /// already on section-2 slots, which is refunded and so counts as spendable.
        /// </summary>
        public RandomBet GenRandomBet(int section,int chip, Action<System.Exception> onError){
            int chipSum = 0;
            // The balance before the bet, since SendRandomBetRequest charges it.
            int balanceBeforeBet = balance;

            ISFSArray betArray = new SFSArray();
            int prevSumChip = 0;
            try
            {
                // Validation throws when not even one slot is affordable, and the method then
                // returns NONE after onError.
                ValidateRandBet(section, chip);

                List<string> availableSlots = null;
                List<string> selectedSlots = new List<string>();
                if (section == 2)
                {
                    availableSlots = new List<string>(section2Slots);
                }
                List<string> prevBetSeatList = new List<string>();
                foreach (string slot in availableSlots)
                {
                    if (seatBetDict.ContainsKey(slot))
                    {
                        prevSumChip += seatBetDict[slot];
                        prevBetSeatList.Add(slot);
                    }
                }

                // A second, independent draw: the slots picked here are not the ones
                // ValidateRandBet drew.
                for (int i = 0; i < chip; i++)
                {
                    int randInt = UnityEngine.Random.Range(0, availableSlots.Count);
                    string randSlot = availableSlots[randInt];
                    selectedSlots.Add(randSlot);
                    availableSlots.Remove(randSlot);
                }

                foreach (string assignSlot in selectedSlots)
                {
                    chipSum += curChip;

                    // chipSum grows for every selected slot, but a bet is emitted only while the
                    // sum fits. With balance 120, prior stake 30, curChip 10 and 20 slots, the
                    // first 15 slots get bets and chipSum ends at 200.
                    if (chipSum <= balance + prevSumChip)
                    {
                        ISFSObject placedBet = new SFSObject();
                        placedBet.PutText("seat", assignSlot);
                        placedBet.PutInt("bet", curChip);
                        betArray.AddSFSObject(placedBet);
                    }
                }
                // Sends the accepted bets along with prevSumChip, which is refunded, and the list
                // of old seats to clear.
                SendRandomBetRequest(section, betArray, 0,prevSumChip,prevBetSeatList,chipSum,prevSumChip);
                
             }
            catch (System.Exception e)
            {
                onError(e);
                return RandomBet.NONE;
            }

            // Compared with the balance captured before SendRandomBetRequest charged it. In the
            // example above, 200 exceeds 150, so the result is PARTIAL because some bets were
            // placed.
            if (chipSum <= balanceBeforeBet + prevSumChip)
            {
                return RandomBet.FULL;
            }

            if (betArray.Count > 0)
            {
                return RandomBet.PARTIAL;
            }
            return RandomBet.NONE;
        }

        public void UIUpdate(ISFSObject dt)
        {
            int bet = dt.GetInt("bet");
            string key = dt.GetText("seatno");
            // The server's balance, in-play amount and seat stake overwrite the local values.
            balance = dt.GetInt("balance");
            
            UpdateBalance(balance);
            UpdateInPlayChips(dt.GetInt("inplay"));
			seatBetDict[key] = bet;

            if (GameObject.Find(key).GetComponent<BetButtonAB>())
            {
                BetButtonAB betBtn = GameObject.Find(key).GetComponent<BetButtonAB>();
                betBtn.valueUpdates(bet,false);
            }
        }
		
		public void StartWheelRotation(string luckyNo, float totalWon, float andarW, float baharW, float doubleW) {
		
            // Brings the result text to full alpha over 0.1 s, then cancels its tweens.
            LeanTween.alpha(Result.rectTransform, 1.0f, 0.1f).setOnComplete(() =>
            {
                LeanTween.cancel(Result.rectTransform);
                
            });
            wheel.GetComponent<WheelAB>().CancelTweens();
			// The first digit drives the middle wheel and the second the inner wheel. Both must be
			// digits, or int.Parse throws.
			string val = luckyNo.Substring (0, 1);
			int outer = int.Parse (val);
			val = luckyNo.Substring (1, 1);
			int inner = int.Parse (val);
			audioManager.StartWheelSpin ();
			Result.GetComponent<Text> ().text = " ";
            ShowResultTxt (luckyNo, totalWon);
			spinScriptCS2.startRotation (outer.ToString (), 0);
			spinScriptCS3.startRotation (inner.ToString (), 0);
                        wheel.GetComponent<WheelAB> ().StartCenterWheelRotation ("2xAnim");
			// Highlight reveals the result on a fixed schedule: the highlight at 5 s, the middle
			// digit at 6 s, the inner digit and winning slots at 7.6 s, the timer bar reset at 8.6
			// s and the slots cleared at 11.6 s.
			StartCoroutine (Highlight (outer.ToString(), inner.ToString(), totalWon,andarW,baharW,doubleW));
		}

        private IEnumerator Highlight(string outer, string inner, float totalWon,float andarW, float baharW, float doubleW)
        {
           yield return new WaitForSeconds(5.0f);
			highlight.SetActive (true);
			if (totalWon > 0) {
				PlayMusic (Music.WIN);
			}
			yield return new WaitForSeconds(1.0f);
			highlight.GetComponent<HighlightAB>().midHighlight.SetActive (true);
			PlayMusic (Music.WHEEL_STOP);
			highlight.GetComponent<HighlightAB> ().midHighlight.transform.GetChild (0).GetComponent<Text> ().text = outer;
			ScalePowerModeOnSpin (powerSpinMode, powerSpinValue);
			yield return new WaitForSeconds(1.6f);
			highlight.GetComponent<HighlightAB>().innerHighlight.SetActive (true);
			PlayMusic (Music.WHEEL_STOP);
			highlight.GetComponent<HighlightAB> ().innerHighlight.transform.GetChild (0).GetComponent<Text> ().text = inner;
			highlight.GetComponent<HighlightAB> ().PlayHighlightAnim ();
			highlight.GetComponent<HighlightAB>().frame.SetActive (true);
            // HighlightWonNumber sets totalBetWinChips, so the coin check below reads this spin's
            // total. A total of 900 or more throws coins.
            HighlightWonNumber(outer+inner,totalWon,andarW,baharW,doubleW);
            wheel.GetComponent<WheelAB> ().StopCenterWheelRotation ("centreWheelAnim");
            if (totalBetWinChips >= 900.0f)
            {
                wheel.GetComponent<WheelAB>().ThrowCoins();
            }
            ShowPowerModeAfterSpin (powerSpinMode, powerSpinValue);
            // Shows the history loaded by UpdateLuckyResponse, now that the result is on screen.
            ShowSpinHistory();
			yield return new WaitForSeconds(1.0f);
            timerBg.color = Color.green;
            UpdateTimerBar(0);
			yield return new WaitForSeconds(3.0f);
            winSingleBetSlotInfoUI.SetActive(false);
            winDoubleBetSlotInfoUI.SetActive(false);

            // Snapshots the stakes still on the table for Repeat. It then returns every bet button
            // to idle and restores the double grid's text colours according to redBtn.
            if (seatBetDict.Count > 0)
            {
                previousBet.Clear();
                foreach (KeyValuePair<string, int> pair in seatBetDict)
                {
                    previousBet.Add(pair.Key, pair.Value);
                }
            }

            foreach (BetButtonAB btn in betButtons)
            {
                btn.Clear();
                btn.GetComponent<Animator>().Play("Idle");
                if (btn.buttonSection == BetButtonAB.ButtonSection.DOUBLE)
                {
                    if (btn.GetComponent<BetButtonAB>().redBtn)
                    {
                        btn.transform.GetChild(1).GetComponent<Text>().color = new Color32(176, 19, 176, 255);
                    }
                    else
                    {
                        btn.transform.GetChild(1).GetComponent<Text>().color = new Color32(0, 153, 0, 255);
                    }


                }
            }

       }
		
		
        // show the number on the screen
		private void ShowResultTxt(string number,float totalWin) {
			// The number is set now but stays hidden until Res shows it.
			Result.gameObject.SetActive (false);
			Result.GetComponent<Text> ().text = number;
			EnableWinLabel (false);
			StartCoroutine (Res (number, totalWin));
		}

		IEnumerator Res (string number,float totalWin) {
			// A realtime wait, so the time scale does not stretch the 8 s delay. The number pops
			// in 0.4 s after Highlight marks the winning slots at 7.6 s.
			yield return new WaitForSecondsRealtime (8.0f);
			LeanTween.cancel (Result.gameObject);
			// Scales to zero instantly, activates, then grows back to full size over 0.3 s. The
			// balance and in-play labels refresh at the same moment.
			LeanTween.scale (Result.gameObject, new Vector3 (0, 0, 0), 0.0f).setOnComplete (() => {
				Result.gameObject.SetActive (true);
				LeanTween.scale (Result.gameObject, new Vector3 (1.0f, 1.0f, 1.0f), 0.3f);
			});
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
		}

		/// <summary>
		/// curChip returns to the first chip's value, so selectedChip[0] must have a BetChipAB.
		/// </summary>
		public void Reset() {
			curChip = selectedChip[0].GetComponent<BetChipAB>().chips;
		}
		
		public void StopGame() {
			wheel.GetComponent<WheelAB>().CancelTweens();
            // Stops every coroutine on this behaviour, including the countdown, the result wait
            // and the highlight sequence. Delayed calls started with Invoke are not coroutines and
            // still run.
            StopAllCoroutines();
			audioManager.StopWheelSpin ();
			gameState = GameState.STOP_COUNTDOWN;
		}

		public void loadHistory (PrintType printType) {
			// Both range values are the milliseconds from the Unix epoch to the start of today's
			// local date, counted as if that date were UTC. The same value is used for from and
			// to.
			DateTime date1 = new DateTime(1970, 1, 1); // define the start of Unix time
			DateTime date2 = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
			// substract the date
			TimeSpan timeSpan = date2 - date1;
			// The "####" format prints the whole number with no separators or decimals.
			string fDate = timeSpan.TotalMilliseconds.ToString ("####");

			// UTC timestamp with milliseconds in the invariant culture, so its format does not
			// depend on the device locale.
			string finaltime =  DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
          
            // HTTP request to the game server's host, carrying the user name, the game ID and the
            // day's range in the query.
            string url = "http://" + SFSConnect.defaultHost + ":9097/gameserver/gameHistoryREST/printerGameResultREST/index?username=" + GameController.Instance.userName + "&game=" + gameID + "&gametype=2&fromDate=" + fDate + "&toDate=" + fDate + "&time=" + finaltime;

            // WWW starts the request when it is constructed, and loadData waits for it to finish.
            var loadUrl = new WWW (url);
            Debug.Log(url);
			StartCoroutine (loadData(loadUrl,printType));
		}

		/// <summary>
		/// Returns "not loaded" while the request is still running. loadData calls it only after
		/// isDone.
		/// </summary>
		string jsonData(WWW url){
			if (url.isDone) {
				return url.text;
			} else {
				return "not loaded";
			}
		}

		IEnumerator loadData(WWW url,PrintType printType) {
			// Polls once per frame until the request finishes. A body that is not JSON makes
			// JsonMapper throw below.
			while (!url.isDone) {
				yield return null;
			}
			var data = jsonData (url);
			url.Dispose ();

			var json = JsonMapper.ToObject (data);
			var tickets = json ["data"];
			// The shared history list is emptied before refilling, so it holds only the tickets
			// from this response.
			GameController.Instance.gameHistory.Clear();
			for (int i = 0; i < tickets.Count; i++) {
				// Each explicit cast requires the field to have the JSON type the cast names; a
				// mismatch throws.
				int tId = (int)tickets [i] ["ticketId"];
				int playedChips = (int)tickets [i] ["playedChips"];
				int winChips = (int)tickets [i] ["winChips"];
				bool claimedd = (bool)tickets [i] ["claimed"];
				int gameIdd = (int)tickets [i] ["gameId"];
				double comm = (double)tickets [i] ["stokezPoints"];
				string luckyNo = (string)tickets [i] ["luckyNo"];
				int bonusSpinVal = (int)tickets [i] ["bonusSpinVal"];
				string drawTime = nextSpinHis;
				string ticketTime = (string)tickets [i] ["ticketTime"];
				bool canceled = (bool)tickets [i] ["cancelled"];
				bool hasBonus = (bool)tickets [i] ["bonusSpin"];

				string gameName = (tickets [i] ["gameName"]).ToString();
				string deviceType = (tickets [i]["deviceType"]).ToString();
				int sPoint = (int)tickets [i] ["startChips"];
				int ePoint = (int)tickets [i] ["endChips"];

				List<Bets> singleBets = new List<Bets>();
				List<Bets> doubleBets = new List<Bets>();
				List<Bets> tripleBets = new List<Bets>();
				List<GroupBets> groupBets = new List<GroupBets>();

				// The ticket game ID gets the same mid-string mark as UpdateRoomID: 12345 becomes
				// "12", the mark, then "345". A one-digit ID gets the mark in front.
				string ticketGameId = gameIdd.ToString();
				int gameIDLen = ticketGameId.Length / 2;
				string gameIDPre = ticketGameId.Substring (0, gameIDLen);
				string gameIDPost = ticketGameId.Substring (gameIDLen, ticketGameId.Length - gameIDLen);
				ticketGameId = gameIDPre + gameIDMark + gameIDPost;

				// Bets are split by seat length into single, double and triple lists. Seats of any
				// other length are dropped.
				for (int j = 0; j < tickets [i] ["bets"].Count; j++) {
					string seatno = (string)tickets [i] ["bets"] [j] ["seatNo"];
					int chips = (int)tickets [i] ["bets"] [j] ["chips"];
					Debug.Log(tickets [i] ["bets"] [j]);
					double prize1 = (double)tickets [i] ["bets"] [j] ["prize"];
					Bets bet = new Bets (seatno, chips, prize1);
					if (seatno.Length == 1) {
						singleBets.Add (bet);
					} else if (seatno.Length == 2) {
						doubleBets.Add (bet);
					} else if (seatno.Length == 3) {
						tripleBets.Add (bet);
					}
				}
					// Sorted by seat string. Within one list every seat has the same length, so
					// digit seats come out in numeric order.
					singleBets.Sort(delegate(Bets x, Bets y) {
						return x.seatNo.CompareTo(y.seatNo);
					});

					doubleBets.Sort(delegate(Bets x, Bets y) {
						return x.seatNo.CompareTo(y.seatNo);
					});

					tripleBets.Sort(delegate(Bets x, Bets y) {
						return x.seatNo.CompareTo(y.seatNo);
					});

				for (int j = 0; j < tickets [i] ["groupBets"].Count; j++) {
					string group1 = (string)tickets [i] ["groupBets"] [j] ["group"];
					string seatno = (string)tickets [i] ["groupBets"] [j] ["seatNo"];
					int chips = (int)tickets [i] ["groupBets"] [j] ["chips"];
					double prize1 = (double)tickets [i] ["groupBets"] [j] ["prize"];
					GroupBets groupBet = new GroupBets (group1, seatno, chips, prize1);
					groupBets.Add (groupBet);
				}
				// Only the chip totals, the formatted game ID, the bonus value, the lucky number
				// and the bet lists go into the history entry.
				GameHistory result = new GameHistory (playedChips, winChips, ticketGameId, bonusSpinVal, luckyNo, singleBets, doubleBets, tripleBets, groupBets);
				GameController.Instance.gameHistory.Add (result);
				
			}
		}

        private void PrintTickets(PrintType printType)
        {

        }

        private void PrintAllTickets(PrintType printType)
        {

        }
        /// <summary>
        /// Static, so one list is shared by every GameAB. clrAction, DisableInputFields and
        /// Highlight iterate it, but nothing in this class adds to it.
        /// </summary>
        public static List<BetButtonAB> betButtons = new List<BetButtonAB>();
    }

}
