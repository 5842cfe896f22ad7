// Controller of GameJJ1 and GameJJ2, JEETO JOKER TIMER: twelve cards on a table of seats "00".."23", with
// row and column groups that put a chip on each of their cards; one card is drawn each round.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Aptitude;
using GameUtils;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

public class GameJoker : MonoBehaviour, GameCentre
{
    #region Scene objects
    public GameObject wheel;
    public GameObject highlight;
    public GameObject infoPanel;
    public Transform Result;
    public Transform chipHighlight;
    public GameObject[] selectedChip;
    public Sprite normalSprite;
    public Sprite betSprite;

    // valueChipG of every seat and group is made from this prefab (Image, child 0 Text)
    public GameObject chipValuePrefab;

    public Button clearBtn;
    public Button doubleBtn;
    public Button repeatBtn;
    public Button infoBtn;
    // The header is hidden in this game, so the game offers its own way back to the lobby
    public Button exitBtn;
    public GameObject buttonBlocker;

    public Text balanceTxt;
    public Text inPlayTxt;
    public Text winTxt;
    public Image playWinImg;
    public Sprite playSprite;
    public Sprite winSprite;
    public Text timerTxt;
    public Text msgTxt;
    public Text roomIDTxt;
    public AnimationEndE winAnim;

    // The history score card, newest first, and the card that flies into its first place
    public Image[] scoreCards;
    public HistoryScoreCardJJ newScoreCard;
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

    #region Round state
    GameState gameState;
    GameSpinState gameSpinState;
    ResetData resetData;
    IEnumerator countdownTimerCo;
    List<SpinHistory> spinHistory = new List<SpinHistory>();
    // Cards are two-character seats, held to the server's double bet limit
    int doubleBetLimit;
    readonly object lock_ = new object();

    int balance
    {
        get { return GameController.Instance.balance; }
        set { GameController.Instance.balance = value; }
    }
    #endregion

    #region Called by the game's scripts and UIManager
    public void UpdateTotalBalanceGroup()
    {
        foreach (GroupButtonJJ group in GameManager.clearbtnCJJ)
        {
            group.UpdateTotalAmount();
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
                doubleBtn.interactable = enable;
                break;
            case ButtonType.REPEAT:
                repeatBtn.interactable = enable;
                break;
            case ButtonType.INFO:
                infoBtn.interactable = enable;
                break;
        }
    }

    public void EnableWinLabel(bool enable)
    {
        winTxt.gameObject.SetActive(enable);
    }

    // The label beside the in-play chips reads PLAY, or WIN once a round is won
    public void SwitchSpritePlayWin(bool b)
    {
        playWinImg.sprite = b ? winSprite : playSprite;
    }

    /// <summary>
    /// Marks the drawn card: the highlight frame on its seat and the seat's win animation; a win
    /// also shows its amount, the win animation and the coins.
    /// </summary>
    public void HighlightWonNumber(string number, int totalWin, int s, int d, int t)
    {
        GameObject seat = GameObject.Find(number);
        HighLightJJ highLightJJ = highlight.GetComponent<HighLightJJ>();
        highLightJJ.frame.SetActive(true);
        highLightJJ.frame.transform.position = seat.transform.position;
        highLightJJ.PlayHighlightAnim();
        PlayWinOnSeat(seat);
        if (totalWin > 0)
        {
            UpdateWonChips(totalWin.ToString());
            EnableWinLabel(true);
            SwitchSpritePlayWin(true);
            UpdateStatusMsg(Constants.YOU_WIN);
            AudioManager.Instance.PlayEffects(Effects.WIN_JJ);
            winAnim.gameObject.SetActive(true);
            // no animation event ends its clip here, so it is hidden when the clip would end
            winAnim.Invoke("DisableObject", 3f);
            wheel.GetComponent<WheelJJ>().ThrowCoins();
        }
        else
        {
            UpdateStatusMsg(Constants.GOOD_LUCK_NEXT);
        }
        EnablePlayButton(ButtonType.INFO, true);
    }

    // A place of the history score card shows the face of the drawn card; an empty draw empties it
    public void UpdateGamePlayHistory(int index, string data, int bonus)
    {
        if (index < scoreCards.Length)
        {
            scoreCards[index].sprite = data == string.Empty ? null : CardFace(data);
            scoreCards[index].enabled = data != string.Empty;
        }
    }

    // The table has no random-bet buttons to reset
    public void OnClearLeftRandom()
    {
    }
    #endregion

    #region GameCentre
    public void Init(string rName)
    {
        foreach (ButtonJJ seat in GetComponentsInChildren<ButtonJJ>(true))
        {
            seat.valueChipG = Instantiate(chipValuePrefab, seat.transform);
        }
        foreach (GroupButtonJJ group in GetComponentsInChildren<GroupButtonJJ>(true))
        {
            group.valueChipG = Instantiate(chipValuePrefab, group.transform);
        }
        clearBtn.onClick.AddListener(() => { PlayMusic(Music.UNDO); ClearBtnPressed(); });
        doubleBtn.onClick.AddListener(() => { PlayMusic(Music.CHIPS); DoubleBtnPressed(); });
        repeatBtn.onClick.AddListener(() => { PlayMusic(Music.CHIPS); RepeatBtnPressed(); });
        infoBtn.onClick.AddListener(() => { PlayMusic(Music.INFO); infoPanel.GetComponent<InfoPanel>().OnHistoryPressed(); });
        exitBtn.onClick.AddListener(() => { UIManager.Instance.header.CloseTripleChance(); });
        infoPanel.GetComponent<InfoPanel>().EnablePanel(false);
        EnablePlayButton(ButtonType.CLEAR, false);
        EnablePlayButton(ButtonType.DOUBLE, false);
        EnablePlayButton(ButtonType.REPEAT, false);
        EnableWinLabel(false);
        SwitchSpritePlayWin(false);
        winAnim.gameObject.SetActive(false);
        newScoreCard.gameObject.SetActive(false);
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
        GameController.Instance.wheelSpinSound.Stop();
        gameState = GameState.STOP_COUNTDOWN;
    }

    public void ClearGame()
    {
        ClearTable();
        spinHistory.Clear();
        ShowSpinHistory();
    }

    public void UpdateInitResponse(int balance, int inplay, string roomID, int gameTime, string rules, int singleBetLimit, int doubleBetLimit, int tripleBetLimit, bool powerSpinMode, int powerSpinValue, List<SpinHistory> spinHistory, bool gameStarted, string spinID, string nextSpin, bool autoClaim)
    {
        this.balance = balance;
        this.doubleBetLimit = doubleBetLimit;
        this.gameTime = gameTime;
        this.powerSpinMode = powerSpinMode;
        this.powerSpinValue = powerSpinValue;
        this.spinHistory = spinHistory;
        ShowSpinHistory();

        // A player joining with 5 seconds or less left waits for the next round
        if (gameTime <= 5)
        {
            gameState = GameState.STOP_BETTING;
            DisableUI();
        }
        else
        {
            EnableBettingState();
        }
        UpdateBalance(balance);
        UpdateRoomID(roomID);
        UpdateTimer(gameTime);
        UpdatePlayForChips(inplay);
        RestartCountdown();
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
        gameSpinState = GameSpinState.SPINNING;
        StartCoroutine(WaitForGameOver(luckyNumber, winAmount, TWA));
    }

    public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateStopResponse()
    {
    }

    public void UpdateBonusResponse(bool powerMode, int powerValue)
    {
        powerSpinMode = powerMode;
        powerSpinValue = powerValue;
    }

    // A reset that comes while the draw is still showing opens the next round once it is shown
    public void UpdateResetResponse(ResetData rData)
    {
        if (gameSpinState == GameSpinState.SPINNING)
        {
            resetData = rData;
        }
        else
        {
            OpenRound(rData);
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

    // The server took the bets sent at stop_betting: its balance and stake are shown
    public void UpdateBetResponse(int bal, int betInplay)
    {
        balance = bal;
        UpdateBalance(bal);
        UpdatePlayForChips(betInplay);
        UpdateStatusMsg(betInplay > 0 ? Constants.BET_ACCEPTED : Constants.BET_NOT_ACCEPTED);
    }

    public void UpdateBetErrorResponse()
    {
        UpdateStatusMsg(Constants.BET_NOT_ACCEPTED);
    }

    public void UpdateStopBettingResponse()
    {
        gameState = GameState.STOP_BETTING;
        DisableUI();
        if (seatBetDict.Count > 0)
        {
            SendAllBetRequest();
        }
    }

    // The bets were refused: the table is cleared and the server's balance shown
    public void UpdateBetNotSavedResponse(int bal)
    {
        UpdateStatusMsg(Constants.BET_NOT_ACCEPTED);
        balance = bal;
        inPlay = 0;
        ClearTable();
        UpdateBalance(bal);
        UpdatePlayForChips(inPlay);
    }

    public void UpdateClearResponse(int bal, int betInplay)
    {
        balance = bal;
        inPlay = betInplay;
        ClearTable();
        UpdateBalance(bal);
        UpdatePlayForChips(betInplay);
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

    // A click on a card puts the current chip on it
    public void SendBetRequest(string betName, Action<Exception> onError)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            try
            {
                ValidateSingleBet(curChip, betName);
                AddToSeat(betName, curChip);
                UpdateBalance(balance);
                UpdatePlayForChips(inPlay);
            }
            catch (Exception e)
            {
                onError(e);
            }
        }
    }

    // A right click on a card takes back its last chip, lastB
    public void SendClearSingleBetRequest(int lastB, string seat, bool v)
    {
        if (lastB > 0)
        {
            TakeFromSeat(seat, lastB);
        }
        UpdateBalance(balance);
        UpdatePlayForChips(inPlay);
    }

    /// <summary>
    /// A row or column group puts the current chip on each of its cards, and counts the step where
    /// the undo of a card (parentName, groupBetCount) and of the group (GroupbetCount,
    /// chipValueHistory, childBetValue by the card's row or column digit) find it.
    /// </summary>
    public void SendBetArrayRequest(int v, bool row, int tab, string name, Action<Exception> onError)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            try
            {
                GroupButtonJJ group = GameObject.Find(name).GetComponent<GroupButtonJJ>();
                ValidateMultiBet(group);
                group.GroupbetCount++;
                group.chipValueHistory.Add(curChip);
                foreach (string seat in group.ConnectButtons)
                {
                    AddGroupStep(group, seat);
                    AddToSeat(seat, curChip);
                }
                UpdateBalance(balance);
                UpdatePlayForChips(inPlay);
                UpdateTotalBalanceGroup();
            }
            catch (Exception e)
            {
                onError(e);
            }
        }
    }

    // A right click on a group takes back one chip from each of its cards: betArray [{seat, bet}]
    public void SendUndoGroupBetRequest(ISFSArray betArray)
    {
        foreach (ISFSObject o in betArray)
        {
            // The group's chip becomes the card's last step, so the undo takes it and the card keeps its own steps
            StepsOnSeat(o.GetText("seat")).AddLast(o.GetInt("bet"));
            StepsOnSeat(o.GetText("seat")).Remove(o.GetInt("bet"));
            TakeFromSeat(o.GetText("seat"), o.GetInt("bet"));
        }
        UpdateBalance(balance);
        UpdatePlayForChips(inPlay);
        UpdateTotalBalanceGroup();
        if (seatBetDict.Count <= 0)
        {
            EnablePlayButton(ButtonType.CLEAR, false);
            EnablePlayButton(ButtonType.DOUBLE, false);
        }
    }

    // Groups bet through SendBetArrayRequest
    public void SendGroupBetRequest(string name1, string name2, Action<Exception> onError)
    {
    }

    public void UpdateGameTimer(int v)
    {
        lock (lock_)
        {
            gameTime -= v;
            if (gameTime < 0)
            {
                gameTime = 0;
            }
        }
    }
    #endregion

    #region Play buttons
    void ClearBtnPressed()
    {
        if (gameState == GameState.COUNTDOWN)
        {
            balance += inPlay;
            inPlay = 0;
            ClearTable();
            UpdateBalance(balance);
            UpdatePlayForChips(inPlay);
        }
    }

    /// <summary>
    /// Doubles each card's stake while the balance covers it; a card whose double passes the limit
    /// keeps its stake. Either shortfall shows its message.
    /// </summary>
    void DoubleBtnPressed()
    {
        if (gameState != GameState.COUNTDOWN)
        {
            return;
        }
        bool notEnough = false;
        bool exceeded = false;
        foreach (string seat in seatBetDict.Keys.ToList())
        {
            int chip = seatBetDict[seat];
            if (chip > balance)
            {
                notEnough = true;
            }
            else if (chip * 2 > doubleBetLimit)
            {
                exceeded = true;
            }
            else
            {
                AddToSeat(seat, chip);
            }
        }
        if (notEnough)
        {
            UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
        }
        if (exceeded)
        {
            UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
        }
        UpdateBalance(balance);
        UpdatePlayForChips(inPlay);
        UpdateTotalBalanceGroup();
    }

    // Puts the last round's stakes back in place of the table's
    void RepeatBtnPressed()
    {
        if (gameState != GameState.COUNTDOWN)
        {
            return;
        }
        if (previousBet.Values.Sum() > balance + inPlay)
        {
            UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
            return;
        }
        balance += inPlay;
        inPlay = 0;
        ClearTable();
        foreach (KeyValuePair<string, int> pair in previousBet)
        {
            AddToSeat(pair.Key, pair.Value);
        }
        UpdateBalance(balance);
        UpdatePlayForChips(inPlay);
        EnablePlayButton(ButtonType.REPEAT, false);
    }
    #endregion

    #region Round
    void EnableBettingState()
    {
        gameState = GameState.COUNTDOWN;
        inPlay = 0;
        ClearTable();
        UpdatePlayForChips(inPlay);
        UpdateBalance(balance);
        highlight.GetComponent<HighLightJJ>().Reset();
        EnableWinLabel(false);
        SwitchSpritePlayWin(false);
        wheel.GetComponent<WheelJJ>().ShowPowerModeOnReset(powerSpinValue, powerSpinMode);
        buttonBlocker.SetActive(false);
        EnablePlayButton(ButtonType.INFO, true);
        EnablePlayButton(ButtonType.REPEAT, previousBet.Count > 0);
        UpdateStatusMsg(Constants.PLACE_YOUR_CHIPS);
        PlayMusic(Music.PLACE_BETS);
    }

    // Betting closed: nothing on the table can change until the next round
    void DisableUI()
    {
        buttonBlocker.SetActive(true);
        EnablePlayButton(ButtonType.CLEAR, false);
        EnablePlayButton(ButtonType.DOUBLE, false);
        EnablePlayButton(ButtonType.REPEAT, false);
        EnablePlayButton(ButtonType.INFO, false);
        infoPanel.GetComponent<InfoPanel>().EnablePanel(false);
        UIManager.Instance.header.EnableCloseGameBtn(false);
        ClearPlayOnSeats();
        foreach (GroupButtonJJ group in GameManager.clearbtnCJJ)
        {
            group.clearPlay(true);
        }
        UpdateStatusMsg(Constants.NO_MORE_PLAY);
        PlayMusic(Music.NO_MORE_BET);
    }

    // The stakes just played are kept for Repeat before the next round clears the table
    void OpenRound(ResetData rData)
    {
        resetData = null;
        if (seatBetDict.Count > 0)
        {
            previousBet = new Dictionary<string, int>(seatBetDict);
        }
        gameTime = rData.gameTime;
        EnableBettingState();
        UpdateRoomID(rData.gameID);
        UpdateTimer(gameTime);
        GameController.Instance.lagProcessed = false;
        RestartCountdown();
        SendCurrentTimeRequest();
    }

    void RestartCountdown()
    {
        if (countdownTimerCo != null)
        {
            StopCoroutine(countdownTimerCo);
        }
        countdownTimerCo = StartCountdown();
        StartCoroutine(countdownTimerCo);
    }

    IEnumerator StartCountdown()
    {
        while (gameTime > 0 && (gameState == GameState.COUNTDOWN || gameState == GameState.STOP_BETTING))
        {
            yield return new WaitForSeconds(1f);
            UpdateGameTimer(1);
            UpdateTimer(gameTime);
            if (gameTime == 15)
            {
                PlayMusic(Music.FINAL_CHANCE);
                UpdateStatusMsg(Constants.LAST_CHANCE);
            }
        }
    }

    /// <summary>
    /// Once the countdown ends the wheel spins for 3 seconds and stops on the drawn card (the stop
    /// clip of each card is named by it); then the result card turns to it, the card is
    /// highlighted with the win, and the draw joins the history score card.
    /// </summary>
    IEnumerator WaitForGameOver(string lucky, int winAmount, TotalWinAmount TWA)
    {
        while (gameTime > 0)
        {
            yield return null;
        }
        gameState = GameState.SPINNING;
        WheelJJ wheelJJ = wheel.GetComponent<WheelJJ>();
        wheelJJ.CancelTweens();
        SpriteChangeJJ card = Result.GetChild(0).GetComponent<SpriteChangeJJ>();
        card.GetComponent<Animator>().enabled = true;
        wheelJJ.StartCenterWheelRotation("spin");
        GameController.Instance.wheelSpinSound.Play();
        yield return new WaitForSeconds(3f);

        GameController.Instance.wheelSpinSound.Stop();
        PlayMusic(Music.WHEEL_STOP);
        wheelJJ.StopCenterWheelRotation(lucky);
        card.currentSprite = CardFace(lucky);
        card.SpriteChange();
        HighlightWonNumber(lucky, winAmount, TWA.singleWin, TWA.doubleWin, TWA.tripleWin);
        UpdateBalance(balance);
        ShowSpinHistory();
        newScoreCard.GetComponent<Image>().sprite = CardFace(lucky);
        newScoreCard.scoreCard1.enabled = false;
        newScoreCard.scoreCard1.GetComponent<Image>().enabled = false;
        newScoreCard.gameObject.SetActive(true);
        newScoreCard.Invoke("DisableObject", 1f);

        gameState = GameState.SHOWING_RESULT;
        gameSpinState = GameSpinState.SESSION;
        if (resetData != null)
        {
            OpenRound(resetData);
        }
    }

    // The places past the draws so far stay empty
    void ShowSpinHistory()
    {
        for (int i = 0; i < scoreCards.Length; i++)
        {
            UpdateGamePlayHistory(i, i < spinHistory.Count ? spinHistory[i].luckyNo : string.Empty, i < spinHistory.Count ? spinHistory[i].bonusSpin : 1);
        }
    }

    // The face of a card is its seat's child 0/0 Image
    Sprite CardFace(string seat)
    {
        return GameObject.Find(seat).transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite;
    }

    void UpdateRoomID(string roomID)
    {
        roomIDTxt.text = roomID;
    }

    void UpdateTimer(int sec)
    {
        timerTxt.text = sec.ToString("D2");
        Timer.Instance.updateImageTimer(sec);
    }

    void PlayMusic(Music music)
    {
        AudioManager.Instance.PlayMusic(music);
    }
    #endregion

    #region Table
    void ValidateSingleBet(int bet, string seat)
    {
        int total = bet;
        if (total > balance)
        {
            throw new NotEnoughCoinsException();
        }
        if (seatBetDict.ContainsKey(seat))
        {
            total += seatBetDict[seat];
        }
        if (total > doubleBetLimit)
        {
            throw new MaxLimitReachedException();
        }
    }

    void ValidateMultiBet(GroupButtonJJ group)
    {
        if (curChip * group.ConnectButtons.Length > balance)
        {
            throw new NotEnoughCoinsException();
        }
        foreach (string seat in group.ConnectButtons)
        {
            ValidateSingleBet(curChip, seat);
        }
    }

    // Moves chip from the balance to a card's stake, and shows the stake
    void AddToSeat(string seat, int chip)
    {
        int bet = chip;
        if (seatBetDict.ContainsKey(seat))
        {
            bet += seatBetDict[seat];
        }
        seatBetDict[seat] = bet;
        EnableWinLabel(false);
        SwitchSpritePlayWin(false);
        UpdateChipsOnSeat(seat, bet);
        inPlay += chip;
        balance -= chip;
    }

    // Moves chip from a card's stake back to the balance; the card undoes its last step
    void TakeFromSeat(string seat, int chip)
    {
        int bet = seatBetDict[seat] - chip;
        seatBetDict[seat] = bet;
        UndoOnSeat(seat, bet);
        inPlay -= chip;
        balance += chip;
    }

    // Empties the table: every card and group back to its empty look, with its counters
    void ClearTable()
    {
        seatBetDict.Clear();
        groupBetDict.Clear();
        ClearSeats();
        foreach (GroupButtonJJ group in GameManager.clearbtnCJJ)
        {
            group.clearV();
            group.clear();
        }
    }

    // The stakes on the table, sent when betting stops: [{seat, bet}]
    void SendAllBetRequest()
    {
        ISFSArray bets = new SFSArray();
        foreach (KeyValuePair<string, int> pair in seatBetDict)
        {
            ISFSObject bet = new SFSObject();
            bet.PutText("seat", pair.Key);
            bet.PutInt("bet", pair.Value);
            bets.AddSFSObject(bet);
        }
        ISFSObject obj = new SFSObject();
        obj.PutSFSArray("bets", bets);
        obj.PutUtfString("cmd", "bet");
        SFSConnect.Instance.SendExtensionRequest("bet", obj);
    }

    void SendCurrentTimeRequest()
    {
        ISFSObject obj = new SFSObject();
        obj.PutUtfString("cmd", "current_time");
        SFSConnect.Instance.SendExtensionRequest("current_time", obj);
    }
    #endregion

    #region Seats
    // A card's script does these: ButtonJJ on these tables; a table of other cards overrides them

    protected virtual void UpdateChipsOnSeat(string seat, int chip)
    {
        GameObject.Find(seat).GetComponent<ButtonJJ>().valueUpdates(chip);
    }

    protected virtual void UndoOnSeat(string seat, int chip)
    {
        GameObject.Find(seat).GetComponent<ButtonJJ>().OnUndo(chip);
    }

    protected virtual LinkedList<int> StepsOnSeat(string seat)
    {
        return GameObject.Find(seat).GetComponent<ButtonJJ>().betHistory;
    }

    protected virtual void PlayWinOnSeat(GameObject seat)
    {
        seat.GetComponent<ButtonJJ>().PlayAnimation();
    }

    protected virtual void ClearSeats()
    {
        foreach (ButtonJJ seat in GameManager.clearbtnJJ)
        {
            seat.clear();
        }
    }

    protected virtual void ClearPlayOnSeats()
    {
        foreach (ButtonJJ seat in GameManager.clearbtnJJ)
        {
            seat.clearPlay(true);
        }
    }

    // The card counts the group's step where its right click finds it (parentName, and the
    // group's childBetValue by the card's column digit in a row, its row digit in a column)
    protected virtual void AddGroupStep(GroupButtonJJ group, string seat)
    {
        ButtonJJ btn = GameObject.Find(seat).GetComponent<ButtonJJ>();
        btn.groupBetCount++;
        btn.parentName.Add(group.name);
        btn.lastbetGroup = group.row;
        group.childBetValue[int.Parse(seat.Substring(group.row ? 0 : 1, 1))]++;
    }
    #endregion
}
