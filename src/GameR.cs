// Controller of RT1, JEETO VIP 36 TIMER: chips on the numbers (BetButton) and on their groups (ButtonConnecter), sent at stop_betting; WheelR1 turns the wheel and drops the ball on the draw.
using System;
using System.Collections;
using System.Collections.Generic;
using Aptitude;
using GameUtils;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stakes stay on the client until betting closes. PlaceChip moves each chip from the balance into
/// inPlay and into seatBetDict or groupBetDict, and UpdateStopBettingResponse sends both maps in
/// one bet request. gameState gates every table action: only COUNTDOWN accepts chips, SPINNING
/// holds a reset back until the ball lies, and PopulateResetData returns to COUNTDOWN for the next
/// round.
/// </summary>
public class GameR : MonoBehaviour, GameCentre
{
    #region Scene objects
    public GameObject wheel;
    public GameObject infoPanel;
    public Text Result;
    /// <summary>
    /// Init picks the chip of the first entry as the starting chip.
    /// </summary>
    public GameObject[] selectedChip;
    public Sprite[] selectChipsSprites;
    /// <summary>
    /// SetChipHighLightPos copies a chip's local position, so the highlight lines up with the chip
    /// only when both share a parent.
    /// </summary>
    public Transform chipHightLight;
    public GameObject betChipPrefab;
    /// <summary>
    /// Placed over the drawn number's scene object and hidden again when the next round opens.
    /// </summary>
    public GameObject winMarker;
    public Transform buttonContainer;
    public Transform leftButtonContainer;
    public Transform midButtonContainer;
    public Transform rightButtonContainer;
    public bool startG;

    public Button clearBtn;
    public Button repeatBtn;
    public Button doubleBtn;
    public Button infoBtn;
    public Button exitBtn;
    /// <summary>
    /// Active whenever the round is not in COUNTDOWN, so it covers the table while no chips are
    /// taken.
    /// </summary>
    public GameObject buttonBlocker;
    public WindialogR winDialog;

    public Text balanceTxt;
    public Text inPlayTxt;
    public Text winTxt;
    public Text timerTxt;
    public Text msgTxt;
    public Text roomIdTxt;
    public Text splitIndicatorTxt;

    // Last draws, newest first: child 0 the number, child 1 the time
    public Transform[] gamePlayHis;
    #endregion

    #region GameCentre state
    /// <summary>
    /// Keyed by a BetButton's GameObject name, holding that number's total stake for the round;
    /// PlaceChip later finds the button again by this name.
    /// </summary>
    public Dictionary<string, int> seatBetDict { get; set; } = new Dictionary<string, int>();
    /// <summary>
    /// Keyed by the ButtonConnecter's first name; SendAllBetRequest reads the connected seats from
    /// the object with that name.
    /// </summary>
    public Dictionary<string, int> groupBetDict { get; set; } = new Dictionary<string, int>();
    /// <summary>
    /// Copies taken at stop_betting; they outlive ClearTable, so Repeat can rebuild the last sent
    /// round.
    /// </summary>
    public Dictionary<string, int> previousBet { get; set; } = new Dictionary<string, int>();
    public Dictionary<string, int> previousGroupBet { get; set; } = new Dictionary<string, int>();
    public int curChip { get; set; }
    /// <summary>
    /// Sum of the stakes on the table that have not been sent yet; ClearTable sets it to 0 without
    /// giving it back.
    /// </summary>
    public int inPlay { get; set; }
    public bool powerSpinMode { get; set; }
    public int powerSpinValue { get; set; }
    public int tripleBetTabIndex { get; set; }
    /// <summary>
    /// Seconds left in the round: StartCountdown lowers it once a second, a current_time response
    /// overwrites it, and WaitForGameOver waits for it to reach 0.
    /// </summary>
    public int gameTime { get; set; }
    #endregion

    #region Round state
    private GameState gameState;
    /// <summary>
    /// PlaceChip chooses one of the three limits by the length of the spot's name.
    /// </summary>
    private int singleBetLimit;
    private int doubleBetLimit;
    private int tripleBetLimit;
    /// <summary>
    /// A reset kept while the ball runs; WaitForGameOver applies it once the result is shown.
    /// </summary>
    private ResetData resetData;
    /// <summary>
    /// Kept so PopulateResetData can stop the running countdown before starting a new one; two at
    /// once would lower gameTime twice a second.
    /// </summary>
    private IEnumerator countdownTimerCo;
    /// <summary>
    /// Kept so a repeated lucky response stops the earlier wait and only one spin starts.
    /// </summary>
    private IEnumerator waitForGame;

    /// <summary>
    /// Reads and writes GameController's shared balance; UpdateBalance only refreshes the texts
    /// that show it.
    /// </summary>
    public int balance
    {
        get { return GameController.Instance.balance; }
        set { GameController.Instance.balance = value; }
    }
    #endregion

    #region Called by the game's scripts and UIManager
    public void SetChipHighLightPos(Transform chip)
    {
        chipHightLight.localPosition = chip.localPosition;
    }

    public void SplitIndicatorTxtUpdate(string split)
    {
        splitIndicatorTxt.text = split;
    }

    // WheelR1 calls it once the ball lies in a pocket that won
    public void ShowWindialog(string totalWon)
    {
        winDialog.SetWinAmount(totalWon);
        winDialog.gameObject.SetActive(true);
    }

    // Marks the drawn number on the table and shows the result and the balance after it
    public void HighLightWonNumber(string number, int totalWin, int s, int d, int t)
    {
        Result.text = number;
        // The number is looked up as a scene object name, so each number's button must carry
        // exactly that name and be active for GameObject.Find to return it.
        winMarker.transform.position = GameObject.Find(number).transform.position;
        winMarker.SetActive(true);
        // A round without a win blanks the win text instead of showing 0.
        UpdateWonChips(totalWin > 0 ? totalWin.ToString() : string.Empty);
        EnableWinLabel(totalWin > 0);
        UpdateStatusMsg(totalWin > 0 ? Constants.YOU_WIN : Constants.GOOD_LUCK_NEXT);
        UpdateBalance(balance);
    }

    /// <summary>
    /// ButtonType values other than CLEAR, DOUBLE and REPEAT are ignored.
    /// </summary>
    public void EnablePlayButton(ButtonType bttonType, bool enable)
    {
        switch (bttonType)
        {
            case ButtonType.CLEAR:
                clearBtn.interactable = enable;
                break;
            case ButtonType.DOUBLE:
                doubleBtn.interactable = enable;
                break;
            case ButtonType.REPEAT:
                repeatBtn.interactable = enable;
                break;
        }
    }

    public void EnableWinLabel(bool enable)
    {
        winTxt.gameObject.SetActive(enable);
    }

    public void UpdateGamePlayHistory(int index, string data, string time)
    {
        // Indexes beyond the configured rows are dropped without error.
        if (index < gamePlayHis.Length)
        {
            gamePlayHis[index].GetChild(0).GetComponent<Text>().text = data;
            gamePlayHis[index].GetChild(1).GetComponent<Text>().text = time;
        }
    }
    #endregion

    #region GameCentre
    public void Init(string rName)
    {
        // The children are added, inactive ones included, to GameManager's shared lists that
        // ClearTable walks to empty every button.
        GameManager.clearBtnR.AddRange(GetComponentsInChildren<BetButton>(true));
        GameManager.clearBtnCR.AddRange(GetComponentsInChildren<ButtonConnecter>(true));
        clearBtn.onClick.AddListener(SendClearRequest);
        // Repeat and Double report a failure through OnError, which turns it into a status
        // message.
        repeatBtn.onClick.AddListener(() => SendRebetRequest(OnError));
        doubleBtn.onClick.AddListener(() => SendDoubleRequest(OnError));
        infoBtn.onClick.AddListener(UIManager.Instance.OnRulesPressed);
        // The header is hidden while this game shows (Header.SwitchGame), so the game closes itself
        exitBtn.onClick.AddListener(UIManager.Instance.header.CloseTripleChance);
        infoPanel.SetActive(false);
        winDialog.gameObject.SetActive(false);
        winMarker.SetActive(false);
        EnableWinLabel(false);
        // All three start disabled; PopulateResetData turns Repeat on when a previous round's
        // stakes exist.
        EnablePlayButton(ButtonType.CLEAR, false);
        EnablePlayButton(ButtonType.DOUBLE, false);
        EnablePlayButton(ButtonType.REPEAT, false);
        selectedChip[0].GetComponent<HoverButton>().SelectChip(selectedChip[0].GetComponent<HoverButton>().chips);
    }

    public void UpdateBalance(int v)
    {
        balanceTxt.text = v.ToString();
        UIManager.Instance.UpdatePlayerBalance(v);
    }

    public void UpdatePlayForChips(int v)
    {
        inPlayTxt.text = v.ToString();
    }

    public void UpdateStatusMsg(string msg)
    {
        msgTxt.text = msg;
    }

    public void UpdateWonChips(string chips)
    {
        winTxt.text = chips;
    }

    public void StopGame()
    {
        StopAllCoroutines();
        wheel.GetComponent<WheelR1>().StopWheelSpin();
    }

    public void ClearGame()
    {
        // Stakes not sent yet go back to the balance
        SendClearRequest();
        // SendClearRequest refunds only during COUNTDOWN; ClearTable then empties the maps in any
        // state, and an empty list blanks every history row.
        ClearTable();
        ShowSpinHistory(new List<SpinHistory>());
    }

    public void UpdateInitResponse(int balance, int inplay, string roomID, int gameTime, string rules, int singleBetLimit, int doubleBetLimit, int tripleBetLimit, bool powerSpinMode, int powerSpinValue, List<SpinHistory> spinHistory, bool gameStarted, string spinID, string nextSpin, bool autoClaim)
    {
        this.singleBetLimit = singleBetLimit;
        this.doubleBetLimit = doubleBetLimit;
        this.tripleBetLimit = tripleBetLimit;
        this.gameTime = gameTime;
        this.balance = balance;
        // Limits and time are stored first because the countdown and PlaceChip read them.
        ShowSpinHistory(spinHistory);
        // With 5 seconds or less left the round takes no more bets.
        gameState = gameTime > 5 ? GameState.COUNTDOWN : GameState.STOP_BETTING;
        EnableBlocker(gameState != GameState.COUNTDOWN);
        UpdateStatusMsg(gameState == GameState.COUNTDOWN ? Constants.PLACE_YOUR_CHIPS : Constants.NO_MORE_PLAY);
        UpdateBalance(balance);
        UpdatePlayForChips(inPlay);
        roomIdTxt.text = roomID;
        UpdateTimer(gameTime);
        // The countdown runs even when joining after betting has closed, so gameTime still reaches
        // 0 and a pending spin can start.
        countdownTimerCo = StartCountdown();
        StartCoroutine(countdownTimerCo);
    }

    public void UpdateCurrentTimeResponse(int sec)
    {
        // The server's time replaces the local clock; the running countdown goes on from the new
        // value.
        gameTime = sec;
        UpdateTimer(sec);
    }

    public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet)
    {
    }

    // The spin waits for the end of the countdown
    public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int betAmount, int winAmount, TotalWinAmount TWA, List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
    {
        // Stopping the earlier wait keeps two spins from starting for one round.
        if (waitForGame != null)
            StopCoroutine(waitForGame);
        waitForGame = WaitForGameOver(luckyNumber, winAmount, bal, spinHistory);
        StartCoroutine(waitForGame);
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

    // A reset that comes while the ball still runs opens the next round once it lies
    public void UpdateResetResponse(ResetData rData)
    {
        // Stored even when applied at once; PopulateResetData clears hasData so WaitForGameOver
        // does not reopen the round a second time.
        resetData = rData;
        if (gameState != GameState.SPINNING)
        {
            PopulateResetData();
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
        // The server's balance replaces the client's, which already had the stakes taken off when
        // the chips were placed.
        balance = bal;
        UpdateBalance(bal);
        UpdateStatusMsg(Constants.BET_ACCEPTED);
    }

    public void UpdateBetErrorResponse()
    {
    }

    // Betting closes: the stakes on the table are sent and kept for Repeat
    public void UpdateStopBettingResponse()
    {
        gameState = GameState.STOP_BETTING;
        EnableBlocker(true);
        UpdateStatusMsg(Constants.NO_MORE_PLAY);
        EnablePlayButton(ButtonType.CLEAR, false);
        EnablePlayButton(ButtonType.DOUBLE, false);
        EnablePlayButton(ButtonType.REPEAT, false);
        // With nothing on the table no request goes out and the previous copies stay, so Repeat
        // can still offer the last round that was sent.
        if (seatBetDict.Count > 0 || groupBetDict.Count > 0)
        {
            // New dictionaries are built so that clearing seatBetDict in the next round leaves the
            // copies intact.
            previousBet = new Dictionary<string, int>(seatBetDict);
            previousGroupBet = new Dictionary<string, int>(groupBetDict);
            SendAllBetRequest();
        }
    }

    // The server kept none of the stakes: its balance stands and the table empties
    public void UpdateBetNotSavedResponse(int bal)
    {
        // The shared balance is set before ClearTable, whose UpdateBalance then shows it; inPlay
        // is zeroed, not refunded.
        balance = bal;
        ClearTable();
        UpdateStatusMsg(Constants.BET_NOT_ACCEPTED);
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
        // Clicks outside COUNTDOWN are ignored without a message.
        if (gameState == GameState.COUNTDOWN)
        {
            try
            {
                // PlaceChip runs both of its checks before it changes anything, so when it throws
                // the stake, balance and button stay as they were.
                PlaceChip(seatBetDict, betName, curChip);
            }
            catch (Exception e)
            {
                onError(e);
            }
        }
    }

    public void SendClearSingleBetRequest(int lastB, string seat, bool v)
    {
    }

    public void SendBetArrayRequest(int v, bool row, int tab, string name, Action<Exception> onError)
    {
    }

    public void SendUndoGroupBetRequest(ISFSArray betArray)
    {
    }

    // A ButtonConnecter names itself twice: its stake is kept under its name
    public void SendGroupBetRequest(string name1, string name2, Action<Exception> onError)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            try
            {
                PlaceChip(groupBetDict, name1, curChip);
            }
            catch (Exception e)
            {
                onError(e);
            }
        }
    }

    public void UpdateGameTimer(int v)
    {
        // Clamped at 0: with 1 second left, subtracting 3 gives 0, so the loops waiting on
        // gameTime > 0 end.
        gameTime = Mathf.Max(0, gameTime - v);
    }
    #endregion

    #region Bets
    // Adds chip to a number's or a group's stake, within the balance and the spot's limit
    void PlaceChip(Dictionary<string, int> bets, string spot, int chip)
    {
        int stake;
        // A spot without a stake leaves stake at 0.
        bets.TryGetValue(spot, out stake);
        if (chip > balance)
        {
            throw new NotEnoughCoinsException();
        }
        // As the server: one-character names take the single limit, two the double, longer the triple
        int limit = spot.Length == 1 ? singleBetLimit : spot.Length == 2 ? doubleBetLimit : tripleBetLimit;
        if (stake + chip > limit)
        {
            throw new MaxLimitReachedException();
        }
        // Both checks passed, so the chip moves from the balance into inPlay and the spot's total
        // grows.
        balance -= chip;
        inPlay += chip;
        bets[spot] = stake + chip;
        UpdateBalance(balance);
        UpdatePlayForChips(inPlay);
        // The spot must be an active scene object carrying a BetButton or a ButtonConnecter; the
        // button is given the new total, not the chip.
        GameObject button = GameObject.Find(spot);
        if (button.GetComponent<BetButton>())
        {
            button.GetComponent<BetButton>().valueUpdates(stake + chip);
        }
        else
        {
            button.GetComponent<ButtonConnecter>().valueUpdates(stake + chip);
        }
    }

    void OnError(Exception e)
    {
        // Any exception other than the limit one is shown as not enough points.
        UpdateStatusMsg(e is MaxLimitReachedException ? Constants.MAX_LIMIT_REACHED : Constants.NOT_ENOUGH_POINTS);
    }

    // Each spot takes its stake once more, as far as the balance and its limit go
    void SendDoubleRequest(Action<Exception> onError)
    {
        if (gameState != GameState.COUNTDOWN)
        {
            return;
        }
        Exception error = null;
        foreach (Dictionary<string, int> bets in new[] { seatBetDict, groupBetDict })
        {
            // Iterates over a copy, because PlaceChip writes to the same dictionary and changing a
            // Dictionary while enumerating it throws InvalidOperationException.
            foreach (KeyValuePair<string, int> bet in new List<KeyValuePair<string, int>>(bets))
            {
                try
                {
                    // The chip equals the current stake, so a stake of 30 becomes 60 when the
                    // balance holds 30 and the limit allows 60; spots that fail keep their stake.
                    PlaceChip(bets, bet.Key, bet.Value);
                }
                catch (Exception e)
                {
                    // Later spots are still tried; only the last error reaches onError.
                    error = e;
                }
            }
        }
        if (error != null)
        {
            onError(error);
        }
    }

    // The table goes back to the stakes sent last
    void SendRebetRequest(Action<Exception> onError)
    {
        if (gameState != GameState.COUNTDOWN)
        {
            return;
        }
        int total = 0;
        foreach (int stake in previousBet.Values)
            total += stake;
        foreach (int stake in previousGroupBet.Values)
            total += stake;
        // Compared with balance plus inPlay because the clear below first returns inPlay to the
        // balance. Example: balance 20, inPlay 30 and a previous total of 50 go ahead.
        if (total > balance + inPlay)
        {
            onError(new NotEnoughCoinsException());
            return;
        }
        SendClearRequest();
        // Each previous stake is placed as a single chip, so it also has to fit the spot's current
        // limit.
        foreach (KeyValuePair<string, int> bet in previousBet)
            PlaceChip(seatBetDict, bet.Key, bet.Value);
        foreach (KeyValuePair<string, int> bet in previousGroupBet)
            PlaceChip(groupBetDict, bet.Key, bet.Value);
        // Off until PopulateResetData opens the next round, so the same stakes are not added
        // twice.
        EnablePlayButton(ButtonType.REPEAT, false);
    }

    // The stakes go back to the balance
    void SendClearRequest()
    {
        // Outside COUNTDOWN the stakes have already been sent, so nothing is returned.
        if (gameState == GameState.COUNTDOWN)
        {
            balance += inPlay;
            ClearTable();
        }
    }

    void ClearTable()
    {
        // Gives nothing back; a caller that refunds adds inPlay to the balance before calling
        // this.
        inPlay = 0;
        seatBetDict.Clear();
        groupBetDict.Clear();
        // Every registered button is cleared, including those that never held a stake.
        foreach (BetButton btn in GameManager.clearBtnR)
            btn.clear();
        foreach (ButtonConnecter btn in GameManager.clearBtnCR)
            btn.clear();
        UpdateBalance(balance);
        UpdatePlayForChips(inPlay);
    }

    // bets: [{seat, bet}] for the numbers, [{group_id, seats:[{seat}], bet}] for the groups
    void SendAllBetRequest()
    {
        ISFSArray bets = new SFSArray();
        foreach (KeyValuePair<string, int> bet in seatBetDict)
        {
            ISFSObject seatBet = new SFSObject();
            seatBet.PutText("seat", bet.Key);
            seatBet.PutInt("bet", bet.Value);
            bets.AddSFSObject(seatBet);
        }
        foreach (KeyValuePair<string, int> bet in groupBetDict)
        {
            ISFSObject groupBet = new SFSObject();
            ISFSArray seats = new SFSArray();
            // A group's seats come from the ConnectButtons of the object named by its key, so that
            // object must still be active when the request is built.
            foreach (string seat in GameObject.Find(bet.Key).GetComponent<ButtonConnecter>().ConnectButtons)
            {
                ISFSObject seatObj = new SFSObject();
                seatObj.PutText("seat", seat);
                seats.AddSFSObject(seatObj);
            }
            groupBet.PutText("group_id", bet.Key);
            groupBet.PutSFSArray("seats", seats);
            groupBet.PutInt("bet", bet.Value);
            bets.AddSFSObject(groupBet);
        }
        ISFSObject sfsObj = new SFSObject();
        sfsObj.PutSFSArray("bets", bets);
        // The command name goes both in the payload and as the extension request name.
        sfsObj.PutUtfString("cmd", "bet");
        SFSConnect.Instance.SendExtensionRequest("bet", sfsObj);
    }
    #endregion

    #region Round
    void EnableBlocker(bool enable)
    {
        buttonBlocker.SetActive(enable);
    }

    void UpdateTimer(int sec)
    {
        timerTxt.text = sec.ToString();
    }

    IEnumerator StartCountdown()
    {
        // Keeps ticking after betting closes; it is the clock that WaitForGameOver watches.
        while (gameTime > 0)
        {
            yield return new WaitForSeconds(1f);
            UpdateGameTimer(1);
            UpdateTimer(gameTime);
            // The warning shows only on the tick that reaches exactly 15, and only while chips are
            // still taken.
            if (gameTime == 15 && gameState == GameState.COUNTDOWN)
            {
                UpdateStatusMsg(Constants.LAST_CHANCE);
            }
        }
    }

    // The ball lies once WheelR1 has put it in the drawn number's pocket
    IEnumerator WaitForGameOver(string lucky, int winAmount, int bal, List<SpinHistory> spinHistory)
    {
        while (gameTime > 0)
        {
            // Checks once per frame.
            yield return null;
        }
        // SPINNING makes UpdateResetResponse store a reset instead of applying it.
        gameState = GameState.SPINNING;
        WheelR1 wheelR = wheel.GetComponent<WheelR1>();
        // lucky must parse as a whole number within placeHolders, since it is the index of the
        // pocket; int.Parse throws on anything else.
        Transform pocket = wheelR.placeHolders[int.Parse(lucky)];
        GameController.Instance.wheelSpinSound.Play();
        wheelR.SpinWheelSeq1(lucky, winAmount);
        // Waits until WheelR1 has made the ball a child of the drawn pocket.
        while (wheelR.ball.transform.parent != pocket)
        {
            yield return null;
        }
        GameController.Instance.wheelSpinSound.Stop();
        gameState = GameState.SHOWING_RESULT;
        // The server's balance after the draw is set before HighLightWonNumber shows it.
        balance = bal;
        HighLightWonNumber(lucky, winAmount, 0, 0, 0);
        ShowSpinHistory(spinHistory);
        // hasData is true only for a reset that came during the spin and has not been applied yet.
        if (resetData != null && resetData.hasData)
        {
            PopulateResetData();
        }
    }

    // Opens the next round: the last round's chips, win and marker go
    void PopulateResetData()
    {
        // Cleared first so the reset cannot be applied a second time.
        resetData.hasData = false;
        gameTime = resetData.gameTime;
        roomIdTxt.text = resetData.gameID;
        gameState = GameState.COUNTDOWN;
        winDialog.gameObject.SetActive(false);
        winMarker.SetActive(false);
        EnableWinLabel(false);
        // No refund here: the last round's stakes were already sent.
        ClearTable();
        EnableBlocker(false);
        // Repeat is enabled only when a sent round left stakes to rebuild.
        EnablePlayButton(ButtonType.REPEAT, previousBet.Count > 0 || previousGroupBet.Count > 0);
        UpdateStatusMsg(Constants.PLACE_YOUR_CHIPS);
        UpdateTimer(gameTime);
        // The old countdown is stopped so only one coroutine lowers gameTime.
        if (countdownTimerCo != null)
            StopCoroutine(countdownTimerCo);
        countdownTimerCo = StartCountdown();
        StartCoroutine(countdownTimerCo);
    }

    void ShowSpinHistory(List<SpinHistory> spinHistory)
    {
        for (int i = 0; i < gamePlayHis.Length; i++)
        {
            // Rows beyond the list are blanked; with 3 draws and 5 rows, rows 3 and 4 come out
            // empty.
            bool shown = i < spinHistory.Count;
            UpdateGamePlayHistory(i, shown ? spinHistory[i].luckyNo : string.Empty, shown ? spinHistory[i].drawTime : string.Empty);
        }
    }
    #endregion
}
