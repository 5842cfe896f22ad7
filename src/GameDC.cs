// Controller of DOUBLE_CHANCE, DOUBLE CHANCE TIMER (scene GameDC): single seats "0".."9" and double seats "00".."99" (UISetup), row and column bets (GroupBtnScript), chips (HoverButton), the wheel (WheelDC), its highlight and the win dialog.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Aptitude;
using GameUtils;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

public class GameDC : MonoBehaviour, GameCentre
{
    #region Scene objects
    /// <summary>
    /// redImg and greenImg are the empty looks that InitSeat gives a seat by its colour; wonImg
    /// replaces either one on the drawn seats in HighlightWonNumber.
    /// </summary>
    public Sprite redImg;
    public Sprite greenImg;
    public Sprite redSelectedImg;
    public Sprite greenSelectedImg;
    public Sprite wonImg;
    public GameObject insuffBalanceBox;
    public GameObject insuffBalanceBoxR;
    public GameObject wheel;
    public GameObject highlight;
    public GameObject infoPanel;
    public Text Result;
    public GameObject[] selectedChip;
    public GameObject betSlotInfoUI { get; private set; }
    public GameObject betSlotInfoRUI { get; private set; }
    public GameObject totalPlayInfoUI { get; private set; }
    public GameObject totalPlayInfoRUI { get; private set; }
    public GameObject chipHighLight;
    public GameObject singleBetContainer;
    public GameObject doubleBetContainer;
    public GameObject betSlotInfoLayer;
    public GameObject betSlotInfoPrefab;
    public GameObject totalPlayInfoRPrefab;
    public WinDialog winDialog;
    public Button clearBtn;
    public Button rebetBtn;
    public Button doubleUpBtn;
    public Button infoBtn;
    // Random buttons, in the order of sec2RandBetChips, with their sprites in the same order.
    public Button[] secLeftRandom;
    public Sprite[] randSpritesDisabled;
    public Sprite[] randSpritesEnabled;
    public Text winTxt;
    public Text winNameTxt;
    public Text txtBalance;
    public Text txtInPlay;
    public Text txtTimer;
    public Text txtMsg;
    public Text txtRoomID;
    // Last draws, newest first: child 0 the number, child 1 the bonus.
    public Transform[] gamePlayHis;
    #endregion

    #region Round state
    /// <summary>
    /// Each entry is how many double seats one random button bets on. Init pairs
    /// sec2RandBetChips[i] with secLeftRandom[i], so secLeftRandom must not have more than seven
    /// buttons.
    /// </summary>
    private readonly int[] sec2RandBetChips = new int[] { 5, 10, 15, 20, 25, 50, 75 };
    /// <summary>
    /// PlaceBets, SendClearRequest, SendRebetRequest and the single undo only act in COUNTDOWN. The
    /// countdown moves to STOP_BETTING at 5 seconds, and StopGame sets STOP_COUNTDOWN.
    /// </summary>
    private GameState gameState;
    /// <summary>
    /// A seat's total stake is checked against a limit chosen by the length of its key: one
    /// character uses singleBetLimit, any other length uses doubleBetLimit.
    /// </summary>
    private int singleBetLimit;
    private int doubleBetLimit;
    private List<SpinHistory> spinHistory = new List<SpinHistory>();
    /// <summary>
    /// The running countdown is kept so StartCountdown can stop it first; with two loops running,
    /// each would subtract a second on every tick.
    /// </summary>
    private IEnumerator countdownCo;
    // A reset that comes while the wheel turns waits for the draw to be shown.
    private ResetData resetData;
    /// <summary>
    /// This is true from the start of the spin to the end of ShowResult, and UpdateResetResponse
    /// holds back the reset while it is set.
    /// </summary>
    private bool showingResult;

    /// <summary>
    /// Reads and writes GameController.Instance.balance directly. Writing it does not refresh the
    /// text; that only happens when UpdateBalance is called.
    /// </summary>
    private int balance
    {
        get { return GameController.Instance.balance; }
        set { GameController.Instance.balance = value; }
    }
    #endregion

    #region GameCentre state
    /// <summary>
    /// Holds the total stake per seat key, "0".."9" or "00".."99". It is sent to the server when
    /// bets close and copied to previousBet at reset. An undo can leave an entry at 0 without
    /// removing it.
    /// </summary>
    public Dictionary<string, int> seatBetDict { get; set; } = new Dictionary<string, int>();
    public Dictionary<string, int> groupBetDict { get; set; } = new Dictionary<string, int>();
    public Dictionary<string, int> previousBet { get; set; } = new Dictionary<string, int>();
    public Dictionary<string, int> previousGroupBet { get; set; } = new Dictionary<string, int>();
    /// <summary>
    /// curChip is the amount every placement adds to a seat. inPlay is the sum on the table:
    /// PlaceBets raises it, while the undo and clear paths lower it.
    /// </summary>
    public int curChip { get; set; }
    public int inPlay { get; set; }
    public bool powerSpinMode { get; set; }
    public int powerSpinValue { get; set; }
    public int tripleBetTabIndex { get; set; }
    /// <summary>
    /// Seconds left in the round. Countdown lowers it by one each second, UpdateCurrentTimeResponse
    /// overwrites it, and ShowResult waits for it to reach 0.
    /// </summary>
    public int gameTime { get; set; }
    #endregion

    #region Called by the game's scripts and UIManager
    // The hover boxes of the seats and of the groups, hidden until used. betSlotInfoRUI and
    // totalPlayInfoUI serve three-digit seats and their groups, which this game has not.
    public void InitSlotInfo()
    {
        // Init calls this once; each further call would add two more boxes under betSlotInfoLayer.
        betSlotInfoUI = Instantiate(betSlotInfoPrefab, betSlotInfoLayer.transform);
        betSlotInfoUI.SetActive(false);
        totalPlayInfoRUI = Instantiate(totalPlayInfoRPrefab, betSlotInfoLayer.transform);
        totalPlayInfoRUI.SetActive(false);
    }

    public void InitSingleBetContainer()
    {
        foreach (Transform seat in singleBetContainer.transform)
        {
            InitSeat(seat, false);
        }
    }

    // The double seats are a checkerboard: 00 green, 01 red, 10 red, 11 green.
    public void InitDoubleBetContainer()
    {
        foreach (Transform seat in doubleBetContainer.transform)
        {
            // Every child of the double container must be named by its number, or Convert.ToInt32
            // throws.
            int number = Convert.ToInt32(seat.name);
            // For example, "47" gives 4+7=11, which is odd, so the seat is red; "44" gives 8,
            // which is even, so the seat is green.
            InitSeat(seat, (number / 10 + number % 10) % 2 == 1);
        }
    }

    // The empty look of a seat, as UISetup.clear leaves it: its number on child 0, nothing on child 1.
    private void InitSeat(Transform seat, bool red)
    {
        seat.GetComponent<UISetup>().redBtn = red;
        seat.GetComponent<Image>().sprite = red ? redImg : greenImg;
        seat.GetChild(0).GetComponent<Text>().text = seat.name;
        seat.GetChild(1).GetComponent<Text>().text = string.Empty;
    }

    // The button's number is how many double seats, drawn at random, get the current chip.
    public void RandBet(int section, int randomChip, Button button)
    {
        AudioManager.Instance.PlayMusic(Music.BUTTON);
        // Range and "D2" give "00".."99", and sorting by Random.value shuffles them. Take then
        // picks randomChip distinct seats; with the 15 button, 15 seats each get curChip, so the
        // balance must cover 15 times curChip.
        List<string> seats = Enumerable.Range(0, 100).Select(n => n.ToString("D2")).OrderBy(n => UnityEngine.Random.value).Take(randomChip).ToList();
        // The batch is all-or-nothing. Only when it succeeds do the other random buttons go back
        // to their disabled sprite and this button shows its enabled one.
        if (PlaceBets(seats.ToDictionary(seat => seat, seat => curChip), OnError))
        {
            OnClearLeftRandom();
            button.GetComponent<Image>().sprite = randSpritesEnabled[Array.IndexOf(secLeftRandom, button)];
        }
    }

    public void OnError(Exception e)
    {
        // Any exception other than MaxLimitReachedException is reported as not enough points.
        UpdateStatusMsg(e is MaxLimitReachedException ? Constants.MAX_LIMIT_REACHED : Constants.NOT_ENOUGH_POINTS);
    }

    public void OnClearLeftRandom()
    {
        for (int i = 0; i < secLeftRandom.Length; i++)
        {
            // randSpritesDisabled is indexed like secLeftRandom, so it needs at least as many
            // entries.
            secLeftRandom[i].GetComponent<Image>().sprite = randSpritesDisabled[i];
        }
    }

    // Looked up in its container: the group buttons carry the same one-digit names.
    public GameObject GetSeatBySeatNo(string seatNo)
    {
        // A one-character key selects the single container and any other key the double one. Find
        // matches direct children by name and gives null when none matches, so each key passed by
        // this class's callers must name a child.
        GameObject container = seatNo.Length == 1 ? singleBetContainer : doubleBetContainer;
        Transform seat = container.transform.Find(seatNo);
        return seat == null ? null : seat.gameObject;
    }

    // Marks the drawn single seat (the second digit) and double seat, and shows what they won.
    public void HighlightWonNumber(string number, int totalWin, int s, int d, int t)
    {
        // For a draw of "47", the single seat is "7" and the double seat is "47"; number must have
        // at least two characters.
        GameObject singleSeat = GetSeatBySeatNo(number.Substring(1, 1));
        GameObject doubleSeat = GetSeatBySeatNo(number);
        singleSeat.GetComponent<Image>().sprite = wonImg;
        doubleSeat.GetComponent<Image>().sprite = wonImg;
        // A win particle plays only on a seat whose own amount is positive, even when the total is
        // positive.
        if (s > 0)
        {
            UIManager.Instance.PlayWinPS(singleSeat.transform, 1);
        }
        if (d > 0)
        {
            UIManager.Instance.PlayWinPS(doubleSeat.transform, 2);
        }
        if (totalWin > 0)
        {
            AudioManager.Instance.PlayMusic(Music.WIN);
            EnableWinLabel(true);
            UpdateStatusMsg(Constants.YOU_WIN);
            winDialog.SetWinData(totalWin.ToString(), s.ToString(), d.ToString(), t.ToString());
            winDialog.EnableDialog(true);
        }
        else
        {
            UpdateStatusMsg(Constants.GOOD_LUCK_NEXT);
        }
    }

    public void EnablePlayButton(ButtonType bttonType, bool enable)
    {
        switch (bttonType)
        {
            case ButtonType.CLEAR:
                clearBtn.interactable = enable;
                break;
            case ButtonType.DOUBLE:
                doubleUpBtn.interactable = enable;
                break;
            case ButtonType.REPEAT:
                rebetBtn.interactable = enable;
                break;
        }
    }

    public void EnableInfoAnimation(bool enable)
    {
    }

    public void EnableWinLabel(bool enable)
    {
        winTxt.gameObject.SetActive(enable);
        winNameTxt.gameObject.SetActive(enable);
    }

    public void UpdateGamePlayHistory(int index, string data, int bonus)
    {
        // Indexes past the last slot are ignored, so a longer history shows only its first
        // gamePlayHis.Length entries.
        if (index < gamePlayHis.Length)
        {
            gamePlayHis[index].GetChild(0).GetComponent<Text>().text = data;
            // A bonus of 1 or less shows "N"; a bonus of 3 shows "3X".
            gamePlayHis[index].GetChild(1).GetComponent<Text>().text = bonus > 1 ? bonus + "X" : "N";
        }
    }

    private void ShowSpinHistory()
    {
        for (int i = 0; i < spinHistory.Count; i++)
        {
            UpdateGamePlayHistory(i, spinHistory[i].luckyNo, spinHistory[i].bonusSpin);
        }
    }
    #endregion

    #region GameCentre
    public void Init(string rName)
    {
        InitSingleBetContainer();
        InitDoubleBetContainer();
        InitSlotInfo();
        infoPanel.GetComponent<InfoPanel>().EnablePanel(false);
        EnableWinLabel(false);
        // Listeners are added on every call, so calling Init twice would run each button's handler
        // twice.
        clearBtn.onClick.AddListener(SendClearRequest);
        rebetBtn.onClick.AddListener(SendRebetRequest);
        doubleUpBtn.onClick.AddListener(SendDoubleRequest);
        infoBtn.onClick.AddListener(infoPanel.GetComponent<InfoPanel>().OnHistoryPressed);
        for (int i = 0; i < secLeftRandom.Length; i++)
        {
            // The loop variable i is shared by every lambda, so the chip count and the button are
            // copied into per-iteration locals; otherwise every button would see the final i.
            int randomChip = sec2RandBetChips[i];
            Button button = secLeftRandom[i];
            button.onClick.AddListener(() => RandBet(2, randomChip, button));
        }
        EnablePlayButton(ButtonType.CLEAR, false);
        EnablePlayButton(ButtonType.DOUBLE, false);
        EnablePlayButton(ButtonType.REPEAT, false);
        // The table starts with the first chip selected.
        selectedChip[0].GetComponent<HoverButton>().SelectChip(selectedChip[0].GetComponent<HoverButton>().chips);
    }

    // The game's own balance and the header's.
    public void UpdateBalance(int v)
    {
        txtBalance.text = v.ToString();
        UIManager.Instance.UpdatePlayerBalance(v);
    }

    public void UpdatePlayForChips(int v)
    {
        txtInPlay.text = v.ToString();
    }

    public void UpdateStatusMsg(string msg)
    {
        txtMsg.text = msg;
    }

    public void UpdateWonChips(string chips)
    {
        winTxt.text = chips;
    }

    public void StopGame()
    {
        StopAllCoroutines();
        GameController.Instance.wheelSpinSound.Stop();
        gameState = GameState.STOP_COUNTDOWN;
    }

    public void ClearGame()
    {
        ClearTable();
    }

    public void UpdateInitResponse(int balance, int inplay, string roomID, int gameTime, string rules, int singleBetLimit, int doubleBetLimit, int tripleBetLimit, bool powerSpinMode, int powerSpinValue, List<SpinHistory> spinHistory, bool gameStarted, string spinID, string nextSpin, bool autoClaim)
    {
        // This writes the shared balance, and UpdateBalance(balance) below is what shows it.
        this.balance = balance;
        this.singleBetLimit = singleBetLimit;
        this.doubleBetLimit = doubleBetLimit;
        this.gameTime = gameTime;
        this.spinHistory = spinHistory;
        ShowSpinHistory();
        UpdateBalance(balance);
        UpdatePlayForChips(inplay);
        txtRoomID.text = roomID;
        // Bets close at 5 seconds; a player joining later waits for the next round.
        if (gameTime > 5)
        {
            OpenBetting();
        }
        else
        {
            gameState = GameState.STOP_BETTING;
            UpdateStatusMsg(Constants.NO_MORE_PLAY);
        }
        // The countdown runs in both branches so gameTime still reaches 0, which ShowResult waits
        // for.
        StartCountdown();
    }

    public void UpdateCurrentTimeResponse(int sec)
    {
        gameTime = sec;
        // The server's value replaces the local count, and Countdown goes on from it. The close
        // step fires only when the count lands exactly on 5.
        txtTimer.text = sec.ToString("D2");
    }

    public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet)
    {
    }

    public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int betAmount, int winAmount, TotalWinAmount TWA, List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
    {
        // The new balance is stored now but shown only after the wheel stops, when ShowResult
        // calls UpdateBalance.
        balance = bal;
        powerSpinMode = powerSpinM;
        powerSpinValue = powerSpinV;
        // This runs as a coroutine so the draw stays hidden until the countdown reaches zero.
        StartCoroutine(ShowResult(luckyNumber, winAmount, TWA, spinHistory));
    }

    // When the countdown is over the wheel turns for 3 s, then stops on the draw: its digits on the
    // highlight, the seats marked, the win, the balance and the history, until the next round.
    private IEnumerator ShowResult(string lucky, int winAmount, TotalWinAmount win, List<SpinHistory> history)
    {
        while (gameTime > 0)
        {
            // Polled once per frame.
            yield return null;
        }
        showingResult = true;
        Highlight hl = highlight.GetComponent<Highlight>();
        WheelDC wheelDC = wheel.GetComponent<WheelDC>();
        hl.Reset();
        Result.text = string.Empty;
        wheelDC.StartCenterWheelRotation("2xAnim");
        GameController.Instance.wheelSpinSound.Play();
        yield return new WaitForSeconds(3f);

        GameController.Instance.wheelSpinSound.Stop();
        AudioManager.Instance.PlayMusic(Music.WHEEL_STOP);
        wheelDC.StopCenterWheelRotation("centreWheelAnim");
        highlight.SetActive(true);
        // A first showing runs the highlight's Start, which sets the wheel's idle clip, before it plays.
        yield return null;
        hl.midHighlight.SetActive(true);
        // For a draw of "47", the middle ring shows "4" and the inner ring shows "7".
        hl.midHighlight.transform.GetChild(0).GetComponent<Text>().text = lucky.Substring(0, 1);
        hl.innerHighlight.SetActive(true);
        hl.innerHighlight.transform.GetChild(0).GetComponent<Text>().text = lucky.Substring(1, 1);
        hl.frame.SetActive(true);
        hl.PlayHighlightAnim();
        Result.text = lucky;
        UpdateWonChips(winAmount > 0 ? winAmount.ToString() : string.Empty);
        HighlightWonNumber(lucky, winAmount, win.singleWin, win.doubleWin, win.tripleWin);
        UpdateBalance(balance);
        spinHistory = history;
        ShowSpinHistory();
        showingResult = false;
        if (resetData != null)
        {
            PopulateResetData();
        }
    }

    public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateStopResponse()
    {
    }

    public void UpdateBonusResponse(bool powerMode, int powerValue)
    {
    }

    public void UpdateResetResponse(ResetData rData)
    {
        // The data is always stored; it is applied at once unless a result is being shown, in
        // which case ShowResult applies it.
        resetData = rData;
        if (!showingResult)
        {
            PopulateResetData();
        }
    }

    // The next round: its id, its time, the table emptied, its bets kept for Repeat, and open for bets.
    private void PopulateResetData()
    {
        // When nothing was bet this round, previousBet keeps an older round's bets, so Repeat
        // still offers them.
        if (seatBetDict.Count > 0)
        {
            previousBet = new Dictionary<string, int>(seatBetDict);
        }
        inPlay = 0;
        UpdatePlayForChips(inPlay);
        // Unlike SendClearRequest, no stake goes back into the balance; the balance stays as the
        // last response set it.
        ClearTable();
        winDialog.DisableDia();
        gameTime = resetData.gameTime;
        txtRoomID.text = resetData.gameID;
        resetData = null;
        // The next ping may correct this round's time again.
        GameController.Instance.lagProcessed = false;
        EnableWinLabel(false);
        highlight.GetComponent<Highlight>().StopHighlightAnim();
        OpenBetting();
        StartCountdown();
        // A current_time request is sent once the countdown has already started from resetData's
        // time.
        ISFSObject sfsObj = new SFSObject();
        sfsObj.PutUtfString("cmd", "current_time");
        SFSConnect.Instance.SendExtensionRequest("current_time", sfsObj);
    }

    private void OpenBetting()
    {
        gameState = GameState.COUNTDOWN;
        UpdateStatusMsg(Constants.PLACE_YOUR_CHIPS);
        AudioManager.Instance.PlayMusic(Music.PLACE_BETS);
        // Repeat is enabled only when a previous round's bets exist.
        EnablePlayButton(ButtonType.REPEAT, previousBet.Count > 0);
    }

    private void StartCountdown()
    {
        if (countdownCo != null)
        {
            StopCoroutine(countdownCo);
        }
        // The new value is shown at once rather than after the first one-second wait.
        txtTimer.text = gameTime.ToString("D2");
        countdownCo = Countdown();
        StartCoroutine(countdownCo);
    }

    private IEnumerator Countdown()
    {
        while (gameTime > 0)
        {
            yield return new WaitForSeconds(1f);
            // The wait comes before the decrement: from 8 the timer shows 07, 06, 05. At 5 betting
            // closes, and the loop goes on down to 00.
            UpdateGameTimer(1);
            txtTimer.text = gameTime.ToString("D2");
            if (gameTime == 5)
            {
                UpdateStopBettingResponse();
            }
        }
    }

    public void UpdateBetSavedResponse(GameHistory ticketData, int balance, string ticketID, string nextSpinHis)
    {
    }

    public void UpdateClaimTicketResponse(string ticketID, int bal)
    {
    }

    public void UpdateAutoClaimResponse(bool autoC)
    {
    }

    public void UpdateClaimTodayTicketResponse(int bal)
    {
    }

    public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateDeleteResponse(string tid, int balance)
    {
    }

    public void UpdateBetResponse(int bal, int betInplay)
    {
        balance = bal;
        UpdateBalance(bal);
        AudioManager.Instance.PlayMusic(Music.BET_PLACED);
        UpdateStatusMsg(Constants.BET_ACCEPTED);
    }

    public void UpdateBetErrorResponse()
    {
    }

    // Bets close: the table's bets go to the server once.
    public void UpdateStopBettingResponse()
    {
        // The state check makes this act once per round; a second call, or a call after StopGame,
        // does nothing.
        if (gameState != GameState.COUNTDOWN)
        {
            return;
        }
        gameState = GameState.STOP_BETTING;
        AudioManager.Instance.PlayMusic(Music.NO_MORE_BET);
        UpdateStatusMsg(Constants.NO_MORE_PLAY);
        EnablePlayButton(ButtonType.CLEAR, false);
        EnablePlayButton(ButtonType.DOUBLE, false);
        EnablePlayButton(ButtonType.REPEAT, false);
        if (seatBetDict.Count > 0)
        {
            // The payload is an array of objects with a "seat" text and a "bet" int, one per
            // seatBetDict entry, under the "bet" command.
            ISFSArray bets = new SFSArray();
            foreach (KeyValuePair<string, int> pair in seatBetDict)
            {
                ISFSObject bet = new SFSObject();
                bet.PutText("seat", pair.Key);
                bet.PutInt("bet", pair.Value);
                bets.AddSFSObject(bet);
            }
            ISFSObject sfsObj = new SFSObject();
            sfsObj.PutSFSArray("bets", bets);
            sfsObj.PutUtfString("cmd", "bet");
            SFSConnect.Instance.SendExtensionRequest("bet", sfsObj);
        }
    }

    // The server kept nothing: the stake is back in the balance and the table is empty.
    public void UpdateBetNotSavedResponse(int bal)
    {
        UpdateStatusMsg(Constants.BET_NOT_ACCEPTED);
        // The server's balance is taken as given; inPlay and the table are emptied without
        // refunding inPlay.
        balance = bal;
        inPlay = 0;
        UpdateBalance(bal);
        UpdatePlayForChips(inPlay);
        ClearTable();
    }

    public void UpdateClearResponse(int bal, int betInplay)
    {
    }

    public void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay)
    {
    }

    public void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr)
    {
    }

    public void UpdateTransferPointResponse(int tPoint)
    {
    }

    public void UpdateAdjustPointResponse(int aPoint)
    {
    }

    public void SendBetRequest(string betName, Action<Exception> onError)
    {
        // One chip of the current size goes on the seat betName.
        PlaceBets(new Dictionary<string, int> { { betName, curChip } }, onError);
    }

    // Takes the last chip lastB off the seat; UISetup forgets it.
    public void SendClearSingleBetRequest(int lastB, string seat, bool v)
    {
        if (gameState != GameState.COUNTDOWN || !seatBetDict.ContainsKey(seat))
        {
            return;
        }
        // For example, a seat at 30 undoing a last chip of 10 drops to 20, with balance up 10 and
        // inPlay down 10. The key stays even when it reaches 0.
        int chip = seatBetDict[seat] - lastB;
        seatBetDict[seat] = chip;
        balance += lastB;
        inPlay -= lastB;
        UpdateBalance(balance);
        UpdatePlayForChips(inPlay);
        GetSeatBySeatNo(seat).GetComponent<UISetup>().OnUndo(chip);
    }

    // The current chip on each seat of a row (name the tens digit: "3" is 30..39) or a column
    // (name the units digit: "3" is 03, 13 .. 93).
    public void SendBetArrayRequest(int v, bool row, int tab, string name, Action<Exception> onError)
    {
        int digit = Convert.ToInt32(name);
        Dictionary<string, int> bets = new Dictionary<string, int>();
        for (int i = 0; i < 10; i++)
        {
            bets[(row ? digit * 10 + i : i * 10 + digit).ToString("D2")] = curChip;
        }
        // The limit is checked per seat, so one seat of the ten at its limit refuses the whole row
        // or column.
        PlaceBets(bets, onError);
        // The group info is refreshed whether or not the bets were placed.
        GroupBtnScript.RefreshInfoUI();
    }

    public void SendUndoGroupBetRequest(ISFSArray betArray)
    {
        foreach (ISFSObject bet in betArray)
        {
            // Each entry is undone on its own and passes the COUNTDOWN and key checks separately.
            SendClearSingleBetRequest(bet.GetInt("bet"), bet.GetText("seat"), true);
        }
        GroupBtnScript.RefreshInfoUI();
    }

    // Adds each stake to its seat, all of them or, when the balance or a seat's limit does not
    // allow it, none; true when placed.
    private bool PlaceBets(Dictionary<string, int> bets, Action<Exception> onError)
    {
        if (gameState != GameState.COUNTDOWN)
        {
            return false;
        }
        try
        {
            // For example, with a balance of 100, ten stakes of 10 are allowed, but ten stakes of
            // 11 throw.
            if (bets.Values.Sum() > balance)
            {
                throw new NotEnoughCoinsException();
            }
            // The check counts what is already on the seat. With doubleBetLimit 500 and a seat at
            // 480, a chip of 25 makes 505, which refuses the whole batch.
            if (bets.Any(bet => StakeOn(bet.Key) + bet.Value > (bet.Key.Length == 1 ? singleBetLimit : doubleBetLimit)))
            {
                throw new MaxLimitReachedException();
            }
        }
        catch (Exception e)
        {
            // The exceptions only carry the reason to onError; nothing has been changed yet.
            onError(e);
            return false;
        }
        // Changes start only after both checks pass, which keeps the batch all-or-nothing.
        foreach (KeyValuePair<string, int> bet in bets)
        {
            int stake = StakeOn(bet.Key) + bet.Value;
            seatBetDict[bet.Key] = stake;
            // UISetup receives the seat's new total, not the amount added.
            GetSeatBySeatNo(bet.Key).GetComponent<UISetup>().valueUpdates(stake);
            balance -= bet.Value;
            inPlay += bet.Value;
        }
        UpdateBalance(balance);
        UpdatePlayForChips(inPlay);
        return true;
    }

    private int StakeOn(string seat)
    {
        int stake;
        // A seat that is missing leaves stake at its default of 0.
        seatBetDict.TryGetValue(seat, out stake);
        return stake;
    }

    // Each seat's stake once more.
    public void SendDoubleRequest()
    {
        // A copy is passed because PlaceBets writes seatBetDict while it walks the bets. For
        // example, seats at 10 and 20 become 20 and 40, costing 30 more.
        PlaceBets(new Dictionary<string, int>(seatBetDict), OnError);
    }

    // The last round's bets in place of the table's.
    public void SendRebetRequest()
    {
        if (gameState != GameState.COUNTDOWN)
        {
            return;
        }
        // The refund happens first, so if the rebet fails, the table stays empty.
        SendClearRequest();
        if (PlaceBets(new Dictionary<string, int>(previousBet), OnError))
        {
            // Repeat turns off after a success, so it can be used once per round.
            EnablePlayButton(ButtonType.REPEAT, false);
        }
    }

    // The table's stake back into the balance.
    public void SendClearRequest()
    {
        if (gameState != GameState.COUNTDOWN)
        {
            return;
        }
        // The whole table's stake comes back in one step, and every seat entry is then removed.
        balance += inPlay;
        inPlay = 0;
        UpdateBalance(balance);
        UpdatePlayForChips(inPlay);
        ClearTable();
    }

    private void ClearTable()
    {
        // It walks a copy of GameManager.clearbtn, so clear() changing the list cannot break the
        // loop.
        foreach (UISetup seat in GameManager.clearbtn.ToList())
        {
            seat.clear();
        }
        seatBetDict.Clear();
        OnClearLeftRandom();
    }

    public void SendGroupBetRequest(string name1, string name2, Action<Exception> onError)
    {
    }

    public void UpdateGameTimer(int v)
    {
        // The value is clamped at 0, so a large step never goes negative and the loops waiting on
        // gameTime > 0 end.
        gameTime = Math.Max(0, gameTime - v);
    }
    #endregion
}
