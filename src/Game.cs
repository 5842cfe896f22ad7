// Controller of TC1, TRIPLE CHANCE TIMER (scene Game90): single, double and triple seats on one table, the triple ones on ten tabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Aptitude;
using GameUtils;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

public class Game : MonoBehaviour, GameCentre
{
    #region Scene objects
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
    /// <summary>
    /// Holds the ten tab panels (tripleNumberPanelSwitch.tripleNumberPan), each with its hundred
    /// seats under "InnerFrame"; its parent carries the tripleNumberPanelSwitch.
    /// </summary>
    public GameObject tripleBetContainer;
    public GameObject singleBetContainer;
    public GameObject doubleBetContainer;

    // A seat: Image, Button and UISetup; child 0 and child 1 Texts, child 2 the hover Animator
    public GameObject betSlotPrefab;
    public GameObject betSlotInfoPrefab;
    public GameObject betSlotInfoRPrefab;
    public GameObject totalPlayInfoPrefab;
    public GameObject totalPlayInfoRPrefab;
    public GameObject betSlotInfoLayer;

    public Button clearBtn;
    public Button rebetBtn;
    public Button doubleUpBtn;
    public Button infoBtn;
    public Button exitBtn;
    // Random bets: the left ones on the double table, the right ones on the triple tab shown
    public Button[] secLeftRandom;
    public Button[] secRightRandom;
    public Sprite[] randSpritesDisabled;
    public Sprite[] randSpritesEnabled;

    public Text txtBalance;
    public Text txtInPlay;
    public Text txtTimer;
    public Text txtMsg;
    public Text txtRoomID;
    public Text winTxt;
    public WinDialog winDialog;
    // Ten rows of the last draws: child 0 the number, child 1 the bonus
    public Transform[] gamePlayHis;
    #endregion

    #region GameCentre state
    public Dictionary<string, int> seatBetDict { get; set; } = new Dictionary<string, int>();
    public Dictionary<string, int> groupBetDict { get; set; } = new Dictionary<string, int>();
    public Dictionary<string, int> previousBet { get; set; } = new Dictionary<string, int>();
    public Dictionary<string, int> previousGroupBet { get; set; } = new Dictionary<string, int>();
    public int curChip { get; set; }
    public int inPlay { get; set; }
    public bool powerSpinMode { get; set; }
    public int powerSpinValue { get; set; }
    public int tripleBetTabIndex { get; set; }
    public int gameTime { get; set; }
    #endregion

    /// <summary>
    /// Slot counts of the random buttons, in button order, on both sides.
    /// </summary>
    private readonly int[] randBetChips = new int[] { 5, 10, 15, 20, 25, 50, 75 };
    private GameState gameState;
    private int singleBetLimit;
    private int doubleBetLimit;
    private int tripleBetLimit;
    private List<SpinHistory> spinHistory = new List<SpinHistory>();
    private IEnumerator countdownCo;
    private IEnumerator resultCo;

    /// <summary>
    /// The balance lives on GameController, as the login set it.
    /// </summary>
    public int balance
    {
        get { return GameController.Instance.balance; }
        set { GameController.Instance.balance = value; }
    }

    private tripleNumberPanelSwitch tripleSwitch
    {
        get { return tripleBetContainer.transform.parent.GetComponent<tripleNumberPanelSwitch>(); }
    }

    #region Called by the game's scripts and UIManager
    public void InitSlotInfo()
    {
        betSlotInfoUI = NewSlotInfo(betSlotInfoPrefab);
        betSlotInfoRUI = NewSlotInfo(betSlotInfoRPrefab);
        totalPlayInfoUI = NewSlotInfo(totalPlayInfoPrefab);
        totalPlayInfoRUI = NewSlotInfo(totalPlayInfoRPrefab);
    }

    private GameObject NewSlotInfo(GameObject prefab)
    {
        GameObject box = Instantiate(prefab, betSlotInfoLayer.transform);
        box.SetActive(false);
        return box;
    }

    public void InitSingleBetContainer()
    {
        FillBetContainer(singleBetContainer.transform, 0, 10, "D1");
    }

    public void InitDoubleBetContainer()
    {
        FillBetContainer(doubleBetContainer.transform, 0, 100, "D2");
    }

    public void InitTripleBetContainer()
    {
        for (int i = 0; i < 10; i++)
        {
            FillBetContainer(tripleSwitch.tripleNumberPan[i].transform.Find("InnerFrame"), i * 100, 100, "D3");
        }
    }

    /// <summary>
    /// Seats named by their number; red and green alternate along rows and columns, so 00 is
    /// green, 01 red, 10 red and 11 green.
    /// </summary>
    private void FillBetContainer(Transform container, int from, int count, string format)
    {
        for (int n = from; n < from + count; n++)
        {
            GameObject slot = Instantiate(betSlotPrefab, container);
            slot.name = n.ToString(format);
            UISetup seat = slot.GetComponent<UISetup>();
            seat.redBtn = (n / 10 + n) % 2 == 1;
            slot.GetComponent<Image>().sprite = seat.redBtn ? redImg : greenImg;
            slot.transform.GetChild(0).GetComponent<Text>().text = slot.name;
            slot.GetComponent<Button>().onClick.AddListener(seat.numberSelection);
        }
    }

    /// <summary>
    /// The button's value is the number of seats, each of which gets the current chip; the draw
    /// replaces the stakes already on the section (the double table, or the triple tab shown).
    /// </summary>
    public void RandBet(int section, int randomChip, Button button)
    {
        AudioManager.Instance.PlayMusic(Music.BUTTON);
        if (gameState != GameState.COUNTDOWN)
        {
            return;
        }
        int from = section == 3 ? tripleBetTabIndex * 100 : 0;
        List<string> slots = Enumerable.Range(from, 100).Select(n => n.ToString(section == 3 ? "D3" : "D2")).ToList();
        int prevSum = slots.Where(seatBetDict.ContainsKey).Sum(s => seatBetDict[s]);
        int fits = Math.Min(randomChip, (balance + prevSum) / curChip);
        if (fits <= 0)
        {
            UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
            return;
        }
        foreach (string seat in slots.Where(seatBetDict.ContainsKey).ToList())
        {
            SetStake(seat, 0);
        }
        Charge(-prevSum);
        for (int i = 0; i < fits; i++)
        {
            string seat = slots[UnityEngine.Random.Range(0, slots.Count)];
            slots.Remove(seat);
            SetStake(seat, curChip);
        }
        Charge(fits * curChip);
        if (section == 3)
        {
            OnClearRightRandom();
        }
        else
        {
            OnClearLeftRandom();
        }
        button.GetComponent<Image>().sprite = randSpritesEnabled[Array.IndexOf(randBetChips, randomChip)];
        if (fits < randomChip)
        {
            UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
        }
    }

    public void OnClearLeftRandom()
    {
        ResetRandomSprites(secLeftRandom);
    }

    public void OnClearRightRandom()
    {
        ResetRandomSprites(secRightRandom);
    }

    private void ResetRandomSprites(Button[] buttons)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].GetComponent<Image>().sprite = randSpritesDisabled[i];
        }
    }

    /// <summary>
    /// Looked up in its own container: a triple seat may sit on a hidden tab, which
    /// GameObject.Find does not see.
    /// </summary>
    public GameObject GetSeatBySeatNo(string seatNo)
    {
        Transform seat = null;
        switch (seatNo.Length)
        {
            case 1:
                seat = singleBetContainer.transform.Find(seatNo);
                break;
            case 2:
                seat = doubleBetContainer.transform.Find(seatNo);
                break;
            case 3:
                seat = tripleSwitch.GetTabById(seatNo[0] - '0').transform.Find("InnerFrame/" + seatNo);
                break;
        }
        return seat != null ? seat.gameObject : null;
    }

    /// <summary>
    /// The last digit wins the single seat, the last two the double seat, all three the triple.
    /// </summary>
    public void HighlightWonNumber(string number, int totalWin, int s, int d, int t)
    {
        foreach (string seat in new[] { number.Substring(2), number.Substring(1), number })
        {
            GetSeatBySeatNo(seat).GetComponent<Image>().sprite = wonImg;
        }
        if (totalWin > 0)
        {
            AudioManager.Instance.PlayMusic(Music.WIN);
            UpdateWonChips(totalWin.ToString());
            EnableWinLabel(true);
            UpdateStatusMsg(Constants.YOU_WIN);
            winDialog.SetWinData(totalWin.ToString(), s.ToString(), d.ToString(), t.ToString());
            winDialog.EnableDialog(true);
            // The coin shower is kept for a win of 900 or more.
            if (totalWin >= 900)
            {
                wheel.GetComponent<Wheel>().ThrowCoins();
            }
        }
        else
        {
            UpdateStatusMsg(Constants.GOOD_LUCK_NEXT);
        }
        UpdateBalance(balance);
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
            case ButtonType.INFO:
                infoBtn.interactable = enable;
                break;
        }
    }

    public void EnableInfoAnimation(bool enable)
    {
    }

    public void EnableWinLabel(bool enable)
    {
        winTxt.gameObject.SetActive(enable);
    }

    public void UpdateGamePlayHistory(int index, string data, int bonus)
    {
        if (index < gamePlayHis.Length)
        {
            gamePlayHis[index].GetChild(0).GetComponent<Text>().text = data;
            // A bonus of 0 or 1 shows "N", a multiplier such as 3 shows "3X".
            gamePlayHis[index].GetChild(1).GetComponent<Text>().text = data == string.Empty ? data : bonus > 1 ? bonus + "X" : "N";
        }
    }
    #endregion

    #region GameCentre
    public void Init(string rName)
    {
        InitSingleBetContainer();
        InitDoubleBetContainer();
        InitTripleBetContainer();
        InitSlotInfo();
        infoPanel.GetComponent<InfoPanel>().EnablePanel(false);
        winDialog.EnableDialog(false);
        EnableWinLabel(false);

        clearBtn.onClick.AddListener(ClearBtnPressed);
        rebetBtn.onClick.AddListener(RepeatBtnPressed);
        doubleUpBtn.onClick.AddListener(DoubleBtnPressed);
        infoBtn.onClick.AddListener(() => infoPanel.GetComponent<InfoPanel>().OnRulesPressed());
        // The header is hidden while this game shows (Header.SwitchGame), so the game closes itself
        exitBtn.onClick.AddListener(UIManager.Instance.header.CloseTripleChance);
        for (int i = 0; i < randBetChips.Length; i++)
        {
            int chips = randBetChips[i];
            Button left = secLeftRandom[i];
            Button right = secRightRandom[i];
            left.onClick.AddListener(() => RandBet(2, chips, left));
            right.onClick.AddListener(() => RandBet(3, chips, right));
        }
        EnablePlayButton(ButtonType.CLEAR, false);
        EnablePlayButton(ButtonType.DOUBLE, false);
        EnablePlayButton(ButtonType.REPEAT, false);
        // The first chip is the one in hand at start.
        selectedChip[0].GetComponent<HoverButton>().SelectChip(selectedChip[0].GetComponent<HoverButton>().chips);
    }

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
        ShowSpinHistory(new List<SpinHistory>());
        Clear();
    }

    public void UpdateInitResponse(int balance, int inplay, string roomID, int gameTime, string rules, int singleBetLimit, int doubleBetLimit, int tripleBetLimit, bool powerSpinMode, int powerSpinValue, List<SpinHistory> spinHistory, bool gameStarted, string spinID, string nextSpin, bool autoClaim)
    {
        this.balance = balance;
        this.gameTime = gameTime;
        this.singleBetLimit = singleBetLimit;
        this.doubleBetLimit = doubleBetLimit;
        this.tripleBetLimit = tripleBetLimit;
        ShowSpinHistory(spinHistory);
        // The seats of every tab have started by now, so the other tabs can be hidden.
        tripleSwitch.Switch(0);
        // Joining in the last five seconds waits for the next round.
        if (gameTime <= 5)
        {
            DisableUI();
        }
        else
        {
            EnableBettingState();
        }
        UpdateBalance(balance);
        UpdatePlayForChips(inplay);
        UpdateRoomID(roomID);
        StartCountdown(gameTime);
    }

    public void UpdateCurrentTimeResponse(int sec)
    {
        gameTime = sec;
        UpdateTimer(sec);
    }

    public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet)
    {
    }

    public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int betAmount, int winAmount, TotalWinAmount TWA, List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
    {
        powerSpinMode = powerSpinM;
        powerSpinValue = powerSpinV;
        balance = bal;
        this.spinHistory = spinHistory;
        if (resultCo != null)
        {
            StopCoroutine(resultCo);
        }
        resultCo = ShowResult(luckyNumber, winAmount, TWA);
        StartCoroutine(resultCo);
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

    /// <summary>
    /// A new round ends the show of the last one, keeps its stakes for Repeat and opens the table.
    /// </summary>
    public void UpdateResetResponse(ResetData rData)
    {
        if (resultCo != null)
        {
            StopCoroutine(resultCo);
        }
        GameController.Instance.lagProcessed = false;
        highlight.GetComponent<Highlight>().StopHighlightAnim();
        gameTime = rData.gameTime;
        UpdateRoomID(rData.gameID);
        EnableBettingState();
        StartCountdown(gameTime);
        ISFSObject sfsObj = new SFSObject();
        sfsObj.PutUtfString("cmd", "current_time");
        SFSConnect.Instance.SendExtensionRequest("current_time", sfsObj);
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
        UpdateStatusMsg(Constants.BET_ACCEPTED);
    }

    public void UpdateBetErrorResponse()
    {
        UpdateStatusMsg(Constants.BET_NOT_ACCEPTED);
    }

    /// <summary>
    /// At stop_betting the table's stakes go to the server in one request.
    /// </summary>
    public void UpdateStopBettingResponse()
    {
        DisableUI();
        if (seatBetDict.Count > 0)
        {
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

    /// <summary>
    /// A refused bet keeps the server's balance and empties the table.
    /// </summary>
    public void UpdateBetNotSavedResponse(int bal)
    {
        UpdateStatusMsg(Constants.BET_NOT_ACCEPTED);
        UpdateClearResponse(bal, 0);
    }

    public void UpdateClearResponse(int bal, int betInplay)
    {
        balance = bal;
        inPlay = betInplay;
        Clear();
        UpdateBalance(bal);
        UpdatePlayForChips(betInplay);
    }

    public void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay)
    {
        GameController.Instance.UIUpdate(dt);
    }

    public void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr)
    {
        // Each entry holds one key, the seat, whose value is its new stake.
        foreach (ISFSObject o in seatsChipsDoubeArr)
        {
            string seat = o.GetKeys()[0];
            SetStake(seat, o.GetInt(seat));
        }
        balance = bal;
        inPlay = betInplay;
        UpdateBalance(bal);
        UpdatePlayForChips(betInplay);
    }

    public void UpdateTransferPointResponse(int tPoint)
    {
        balance += tPoint;
        UpdateBalance(balance);
        UpdateStatusMsg("Rs." + tPoint + " has been added to your balance.");
    }

    public void UpdateAdjustPointResponse(int aPoint)
    {
        balance -= aPoint;
        UpdateBalance(balance);
        UpdateStatusMsg("Rs." + aPoint + " has been deducted from your balance.");
    }

    public void SendBetRequest(string betName, Action<Exception> onError)
    {
        AddChips(new List<string> { betName }, onError);
    }

    /// <summary>
    /// The seat's last chip (lastB) goes back to the balance.
    /// </summary>
    public void SendClearSingleBetRequest(int lastB, string seat, bool v)
    {
        Undo(seat, lastB);
    }

    /// <summary>
    /// A row or column of ten seats, each taking the current chip.
    /// </summary>
    public void SendBetArrayRequest(int v, bool row, int tab, string name, Action<Exception> onError)
    {
        List<string> seats = new List<string>();
        for (int i = 0; i < 10; i++)
        {
            // A row "3" covers 30..39, a column "3" covers 03, 13 .. 93; section 3 adds the tab's
            // hundreds.
            int n = row ? Convert.ToInt32(name) * 10 + i : i * 10 + Convert.ToInt32(name);
            seats.Add(v == 3 ? (tab * 100 + n).ToString("D3") : n.ToString("D2"));
        }
        AddChips(seats, onError);
    }

    public void SendUndoGroupBetRequest(ISFSArray betArray)
    {
        foreach (ISFSObject o in betArray)
        {
            Undo(o.GetText("seat"), o.GetInt("bet"));
        }
        GroupBtnScript.RefreshInfoUI();
    }

    public void SendGroupBetRequest(string name1, string name2, Action<Exception> onError)
    {
    }

    public void UpdateGameTimer(int v)
    {
        gameTime = Math.Max(0, gameTime - v);
    }
    #endregion

    #region The round
    /// <summary>
    /// All the seats take the chip, or none: the balance must cover them all and no seat may go
    /// past the limit of its length.
    /// </summary>
    private void AddChips(List<string> seats, Action<Exception> onError)
    {
        if (gameState != GameState.COUNTDOWN)
        {
            return;
        }
        try
        {
            if (curChip * seats.Count > balance)
            {
                throw new NotEnoughCoinsException();
            }
            if (seats.Any(seat => Stake(seat) + curChip > LimitOf(seat)))
            {
                throw new MaxLimitReachedException();
            }
            foreach (string seat in seats)
            {
                SetStake(seat, Stake(seat) + curChip);
            }
            Charge(curChip * seats.Count);
            GroupBtnScript.RefreshInfoUI();
        }
        catch (Exception e)
        {
            onError(e);
        }
    }

    private void Undo(string seat, int chip)
    {
        if (gameState != GameState.COUNTDOWN || !seatBetDict.ContainsKey(seat))
        {
            return;
        }
        seatBetDict[seat] -= chip;
        Charge(-chip);
        GetSeatBySeatNo(seat).GetComponent<UISetup>().OnUndo(seatBetDict[seat]);
    }

    private int Stake(string seat)
    {
        return seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0;
    }

    private int LimitOf(string seat)
    {
        return seat.Length == 1 ? singleBetLimit : seat.Length == 2 ? doubleBetLimit : tripleBetLimit;
    }

    /// <summary>
    /// A stake of 0 empties the seat (UISetup drops it from seatBetDict).
    /// </summary>
    private void SetStake(string seat, int chip)
    {
        seatBetDict[seat] = chip;
        GetSeatBySeatNo(seat).GetComponent<UISetup>().valueUpdates(chip);
    }

    /// <summary>
    /// Moves chips from the balance onto the table; a negative amount gives them back.
    /// </summary>
    private void Charge(int chips)
    {
        balance -= chips;
        inPlay += chips;
        UpdateBalance(balance);
        UpdatePlayForChips(inPlay);
    }

    public void ClearBtnPressed()
    {
        if (gameState == GameState.COUNTDOWN)
        {
            Charge(-inPlay);
            Clear();
        }
    }

    public void RepeatBtnPressed()
    {
        if (gameState != GameState.COUNTDOWN)
        {
            return;
        }
        int total = previousBet.Values.Sum();
        if (total > balance + inPlay)
        {
            UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
            return;
        }
        Charge(-inPlay);
        Clear();
        foreach (KeyValuePair<string, int> pair in previousBet)
        {
            SetStake(pair.Key, pair.Value);
        }
        Charge(total);
        EnablePlayButton(ButtonType.REPEAT, false);
    }

    /// <summary>
    /// Doubles the seats in table order while the balance covers them; a seat that would pass
    /// its limit keeps its stake.
    /// </summary>
    public void DoubleBtnPressed()
    {
        if (gameState != GameState.COUNTDOWN)
        {
            return;
        }
        int cost = 0;
        foreach (string seat in seatBetDict.Keys.ToList())
        {
            int stake = seatBetDict[seat];
            if (cost + stake > balance)
            {
                UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
                break;
            }
            if (stake * 2 > LimitOf(seat))
            {
                UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
                continue;
            }
            cost += stake;
            SetStake(seat, stake * 2);
        }
        Charge(cost);
    }

    /// <summary>
    /// Empties every seat, the random buttons and the tabs' bet marks.
    /// </summary>
    private void Clear()
    {
        foreach (UISetup seat in GameManager.clearbtn)
        {
            seat.clear();
        }
        seatBetDict.Clear();
        OnClearLeftRandom();
        OnClearRightRandom();
        tripleSwitch.Reset();
    }

    private void EnableBettingState()
    {
        if (seatBetDict.Count > 0)
        {
            previousBet = new Dictionary<string, int>(seatBetDict);
        }
        gameState = GameState.COUNTDOWN;
        inPlay = 0;
        Clear();
        UpdatePlayForChips(inPlay);
        UpdateBalance(balance);
        winDialog.EnableDialog(false);
        EnableWinLabel(false);
        EnablePlayButton(ButtonType.REPEAT, previousBet.Count > 0);
        EnablePlayButton(ButtonType.INFO, true);
        AudioManager.Instance.PlayMusic(Music.PLACE_BETS);
        UpdateStatusMsg(Constants.PLACE_YOUR_CHIPS);
    }

    private void DisableUI()
    {
        gameState = GameState.STOP_BETTING;
        infoPanel.GetComponent<InfoPanel>().EnablePanel(false);
        EnablePlayButton(ButtonType.CLEAR, false);
        EnablePlayButton(ButtonType.DOUBLE, false);
        EnablePlayButton(ButtonType.REPEAT, false);
        EnablePlayButton(ButtonType.INFO, false);
        AudioManager.Instance.PlayMusic(Music.NO_MORE_BET);
        UpdateStatusMsg(Constants.NO_MORE_PLAY);
    }

    private void UpdateRoomID(string roomID)
    {
        txtRoomID.text = roomID;
    }

    private void UpdateTimer(int sec)
    {
        txtTimer.text = sec.ToString("D2");
        Timer.Instance.updateImageTimer(sec);
    }

    private void StartCountdown(int sec)
    {
        if (countdownCo != null)
        {
            StopCoroutine(countdownCo);
        }
        UpdateTimer(sec);
        countdownCo = Countdown();
        StartCoroutine(countdownCo);
    }

    private IEnumerator Countdown()
    {
        while (gameTime > 0)
        {
            yield return new WaitForSeconds(1f);
            UpdateGameTimer(1);
            UpdateTimer(gameTime);
            if (gameTime == 15 && gameState == GameState.COUNTDOWN)
            {
                AudioManager.Instance.PlayMusic(Music.FINAL_CHANCE);
                UpdateStatusMsg(Constants.LAST_CHANCE);
            }
        }
    }

    private void ShowSpinHistory(List<SpinHistory> history)
    {
        for (int i = 0; i < gamePlayHis.Length; i++)
        {
            UpdateGamePlayHistory(i, i < history.Count ? history[i].luckyNo : string.Empty, i < history.Count ? history[i].bonusSpin : 1);
        }
    }

    /// <summary>
    /// Once the countdown is over: the wheel turns for two seconds, then the highlight shows the
    /// three digits half a second apart, the won seats, the win and the history.
    /// </summary>
    private IEnumerator ShowResult(string lucky, int winAmount, TotalWinAmount twa)
    {
        while (gameTime > 0)
        {
            yield return null;
        }
        Highlight h = highlight.GetComponent<Highlight>();
        h.Reset();
        Result.text = string.Empty;
        GameController.Instance.wheelSpinSound.Play();
        wheel.GetComponent<Wheel>().StartCenterWheelRotation("2xAnim");
        yield return new WaitForSeconds(2f);
        highlight.SetActive(true);
        GameObject[] digits = { h.outerHighlight, h.midHighlight, h.innerHighlight };
        for (int i = 0; i < digits.Length; i++)
        {
            digits[i].SetActive(true);
            digits[i].transform.GetChild(0).GetComponent<Text>().text = lucky.Substring(i, 1);
            AudioManager.Instance.PlayMusic(Music.WHEEL_STOP);
            yield return new WaitForSeconds(0.5f);
        }
        GameController.Instance.wheelSpinSound.Stop();
        wheel.GetComponent<Wheel>().StopCenterWheelRotation("centreWheelAnim");
        h.frame.SetActive(true);
        h.PlayHighlightAnim();
        Result.text = lucky;
        HighlightWonNumber(lucky, winAmount, twa.singleWin, twa.doubleWin, twa.tripleWin);
        ShowSpinHistory(spinHistory);
        resultCo = null;
    }
    #endregion
}
