// Controller of GameJJ3, JEETO JOKER TIMER: twelve cards on a table of seats "00".."23" (betButtonContainer),
// with row and column groups that put a chip on each of their cards; a card takes the chip of a click or, in
// keyboard mode, the amount typed into it; one card is drawn each round.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Aptitude;
using GameUtils;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

namespace JJ3
{
    public class GameJoker : MonoBehaviour, GameCentre
    {
        #region Scene objects
        public static List<ButtonJJ> betButtons = new List<ButtonJJ>();
        public static List<GroupButtonJJ> grpBetButtons = new List<GroupButtonJJ>();
        public GameObject wheel;
        public GameObject highlight;
        public GameObject infoPanel;
        // The drawn card shows in child 0
        public Transform Result;
        public Transform chipHighlight;
        public GameObject[] selectedChip;
        public Sprite normalSprite;
        public Sprite betSprite;
        public Sprite betGlowSprite;
        public Transform betButtonContainer;

        // valueChipG of every seat and group is made from this prefab (Image, child 0 and 1 Text)
        public GameObject chipValuePrefab;

        public Button clearBtn;
        // Double and Repeat take turns in one place (SwitchDoubleBtn)
        public Button doubleBtn;
        public Button repeatBtn;
        public Button betBtn;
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
        public int totalGameTime;
        public Text msgTxt;
        public Text roomIDTxt;
        public AnimationEndE winAnim;

        // The history score card, newest first (each place with its draw time in child 0), and the
        // card that flies into its first place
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
            foreach (GroupButtonJJ group in grpBetButtons)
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
                case ButtonType.BET:
                    betBtn.interactable = enable;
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
        /// Marks the drawn card: the highlight frame on its seat and the glow of its bet marker; a
        /// win also shows its amount, the win animation and the coins.
        /// </summary>
        public void HighlightWonNumber(string number, int totalWin)
        {
            Transform seat = betButtonContainer.Find(number);
            HighLightJJ highLightJJ = highlight.GetComponent<HighLightJJ>();
            highLightJJ.frame.SetActive(true);
            highLightJJ.frame.transform.position = seat.position;
            highLightJJ.PlayHighlightAnim();
            seat.GetChild(1).GetComponent<SpriteChangeJJ>().PlayAnimation();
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

        // A place of the history score card shows the face of the drawn card and its time; an empty
        // draw empties it
        public void UpdateGamePlayHistory(int index, string data, int bonus, string time = "")
        {
            if (index < scoreCards.Length)
            {
                scoreCards[index].sprite = data == string.Empty ? null : CardFace(data);
                scoreCards[index].enabled = data != string.Empty;
                scoreCards[index].transform.GetChild(0).GetComponent<Text>().text = time;
            }
        }

        // The table has no random-bet buttons to reset
        public void OnClearLeftRandom()
        {
        }

        // Double while the table holds a stake, otherwise Repeat in its place
        public void SwitchDoubleBtn(bool enable)
        {
            doubleBtn.gameObject.SetActive(enable);
            repeatBtn.gameObject.SetActive(!enable);
        }

        public void DisableInputFields()
        {
            foreach (ButtonJJ seat in betButtons)
            {
                seat.DisableInputField();
            }
        }

        public void UpdateInPlayChips(int inp)
        {
            UpdatePlayForChips(inp);
        }

        public void UpdateResult(string data)
        {
            Result.GetChild(0).GetComponent<Image>().sprite = data == string.Empty ? null : CardFace(data);
        }

        // An amount typed into a card becomes its stake
        public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
        {
            int stake;
            seatBetDict.TryGetValue(seat, out stake);
            if (gameState == GameState.COUNTDOWN && currentBet != stake)
            {
                try
                {
                    ValidateSingleBet(currentBet - stake, seat);
                    AddToSeat(seat, currentBet - stake);
                    if (currentBet == 0)
                    {
                        seatBetDict.Remove(seat);
                    }
                    UpdateBalance(balance);
                    UpdatePlayForChips(inPlay);
                }
                catch (Exception e)
                {
                    onError(e);
                }
            }
        }

        // A right click on a card takes back its last chip, lastBet; an emptied field all of its stake
        public void SendClearSingleBetRequest(int lastBet, string seat, bool group = false)
        {
            if (lastBet > 0)
            {
                TakeFromSeat(seat, lastBet);
            }
            UpdateBalance(balance);
            UpdatePlayForChips(inPlay);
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
            betBtn.onClick.AddListener(() => { PlayMusic(Music.CHIPS); CloseBets(); });
            infoBtn.onClick.AddListener(() => { PlayMusic(Music.INFO); infoPanel.GetComponent<InfoPanel>().OnHistoryPressed(); });
            exitBtn.onClick.AddListener(() => { UIManager.Instance.header.CloseTripleChance(); });
            infoPanel.GetComponent<InfoPanel>().EnablePanel(false);
            EnablePlayButton(ButtonType.CLEAR, false);
            EnablePlayButton(ButtonType.DOUBLE, false);
            EnablePlayButton(ButtonType.REPEAT, false);
            EnablePlayButton(ButtonType.BET, false);
            SwitchDoubleBtn(true);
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
            StartCoroutine(WaitForGameOver(luckyNumber, winAmount));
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

        // The server took the bets: its balance and stake are shown
        public void UpdateBetResponse(int bal, int betInplay)
        {
            balance = bal;
            UpdateBalance(bal);
            UpdatePlayForChips(betInplay);
            UpdateStatusMsg(betInplay > 0 ? Constants.BET_ACCEPTED : Constants.BET_NOT_ACCEPTED);
        }

        public void UpdateBetErrorResponse()
        {
        }

        // Bets already sent with the BET button are not sent again
        public void UpdateStopBettingResponse()
        {
            if (gameState == GameState.COUNTDOWN)
            {
                CloseBets();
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
                        ButtonJJ btn = Seat(seat);
                        btn.groupBetCount++;
                        btn.parentName.Add(name);
                        btn.lastbetGroup = row;
                        group.childBetValue[int.Parse(seat.Substring(row ? 0 : 1, 1))]++;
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
                Seat(o.GetText("seat")).betHistory.AddLast(o.GetInt("bet"));
                Seat(o.GetText("seat")).betHistory.Remove(o.GetInt("bet"));
                TakeFromSeat(o.GetText("seat"), o.GetInt("bet"));
            }
            UpdateBalance(balance);
            UpdatePlayForChips(inPlay);
            UpdateTotalBalanceGroup();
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

        // Puts the last round's stakes back on the table
        void RepeatBtnPressed()
        {
            if (gameState != GameState.COUNTDOWN)
            {
                return;
            }
            if (previousBet.Values.Sum() > balance)
            {
                UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
                return;
            }
            foreach (KeyValuePair<string, int> pair in previousBet)
            {
                AddToSeat(pair.Key, pair.Value);
            }
            UpdateBalance(balance);
            UpdatePlayForChips(inPlay);
        }

        // Betting closes for this player: at stop_betting, or earlier with the BET button; the
        // table's stakes go to the server
        void CloseBets()
        {
            if (gameState == GameState.COUNTDOWN)
            {
                gameState = GameState.STOP_BETTING;
                DisableUI();
                if (seatBetDict.Count > 0)
                {
                    SendAllBetRequest();
                }
            }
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
            EnableWinLabel(false);
            SwitchSpritePlayWin(false);
            wheel.GetComponent<WheelJJ>().ShowPowerModeOnReset(powerSpinValue, powerSpinMode);
            buttonBlocker.SetActive(false);
            EnablePlayButton(ButtonType.INFO, true);
            EnablePlayButton(ButtonType.REPEAT, previousBet.Count > 0);
            SwitchDoubleBtn(previousBet.Count == 0);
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
            EnablePlayButton(ButtonType.BET, false);
            EnablePlayButton(ButtonType.INFO, false);
            infoPanel.GetComponent<InfoPanel>().EnablePanel(false);
            DisableInputFields();
            foreach (ButtonJJ seat in betButtons)
            {
                seat.EnablePlay(false);
            }
            foreach (GroupButtonJJ group in grpBetButtons)
            {
                group.EnablePlay(false);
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
        /// clip of each card is named by it); then the result shows the card, the card is highlighted
        /// with the win, and the draw joins the history score card.
        /// </summary>
        IEnumerator WaitForGameOver(string lucky, int winAmount)
        {
            while (gameTime > 0)
            {
                yield return null;
            }
            gameState = GameState.SPINNING;
            WheelJJ wheelJJ = wheel.GetComponent<WheelJJ>();
            wheelJJ.CancelTweens();
            wheelJJ.StartCenterWheelRotation("spin");
            GameController.Instance.wheelSpinSound.Play();
            yield return new WaitForSeconds(3f);

            GameController.Instance.wheelSpinSound.Stop();
            PlayMusic(Music.WHEEL_STOP);
            wheelJJ.StopCenterWheelRotation(lucky);
            UpdateResult(lucky);
            HighlightWonNumber(lucky, winAmount);
            UpdateBalance(balance);
            ShowSpinHistory();
            newScoreCard.GetComponent<Image>().sprite = CardFace(lucky);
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
                SpinHistory draw = i < spinHistory.Count ? spinHistory[i] : new SpinHistory(string.Empty, 1, string.Empty);
                UpdateGamePlayHistory(i, draw.luckyNo, draw.bonusSpin, draw.drawTime);
            }
        }

        // The face of a card is its seat's child 0 Image
        Sprite CardFace(string seat)
        {
            return betButtonContainer.Find(seat).GetChild(0).GetComponent<Image>().sprite;
        }

        void UpdateRoomID(string roomID)
        {
            roomIDTxt.text = roomID;
        }

        void UpdateTimer(int sec)
        {
            timerTxt.text = sec.ToString("D2");
            Timer.Instance.updateImageTimer(sec, totalGameTime);
        }

        void PlayMusic(Music music)
        {
            AudioManager.Instance.PlayMusic(music);
        }
        #endregion

        #region Table
        ButtonJJ Seat(string seat)
        {
            return betButtonContainer.Find(seat).GetComponent<ButtonJJ>();
        }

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
            Seat(seat).ValueUpdates(bet);
            inPlay += chip;
            balance -= chip;
        }

        // Moves chip from a card's stake back to the balance; the card undoes its last step
        void TakeFromSeat(string seat, int chip)
        {
            int bet = seatBetDict[seat] - chip;
            seatBetDict[seat] = bet;
            Seat(seat).OnUndo(bet);
            inPlay -= chip;
            balance += chip;
        }

        // Empties the table: every card and group back to its empty look, with its counters
        void ClearTable()
        {
            seatBetDict.Clear();
            groupBetDict.Clear();
            foreach (ButtonJJ seat in betButtons)
            {
                seat.Clear();
            }
            foreach (GroupButtonJJ group in grpBetButtons)
            {
                group.ClearV();
                group.clear();
            }
        }

        // The stakes on the table, sent when betting closes: [{seat, bet}]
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
    }
}
