// Controller of GameS2W2 (room STW1), SPIN2WIN TIMER.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Aptitude;
using GameUtils;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

namespace STW2
{
    /// <summary>
    /// One wheel of the numbers 0 to 9, each a ButtonSTW seat. The stakes are kept on the table
    /// (seatBetDict) and sent at stop_betting; the draw's third digit is the wheel's number, and a
    /// power spin multiplies its win.
    /// </summary>
    public class GameSpin : MonoBehaviour, GameCentre
    {
        #region Scene objects
        /// <summary>
        /// Read through wheelSTW, which calls GetComponent on every access.
        /// </summary>
        public GameObject wheel;
        public GameObject highlight;
        public GameObject infoPanel;
        public Text Result;
        public GameObject[] selectedChip;
        public GameObject chipHighLight;
        public WindialogSTW winDialog;

        /// <summary>
        /// Arms removeMode and disables itself until EnablePlayButton turns it back on.
        /// </summary>
        public Button removeBtn;
        public Button clearBtn;
        public Button doubleBtn;
        public Button repeatBtn;
        public Button infoBtn;
        // The header is hidden in this game (Header.SwitchGame): the game is closed by its own button.
        public Button closeBtn;
        /// <summary>
        /// Paired by index with randBetChips, randSpritesDisabled and randSpritesEnabled; Init
        /// reads randBetChips[i] for every button, so there can be at most three.
        /// </summary>
        public Button[] randomBtns;
        public Sprite[] randSpritesDisabled;
        public Sprite[] randSpritesEnabled;
        /// <summary>
        /// Active from DisableUI until StartRound, covering the table while no bets are taken.
        /// </summary>
        public GameObject buttonBlocker;

        public Text txtBalance;
        public Text txtInPlay;
        public Text txtWin;
        public Text txtTimer;
        /// <summary>
        /// Filled to the share of totalGameTime left on the clock.
        /// </summary>
        public Image timerBg;
        public Text txtRoomID;
        // Rows of the last draws: child 0 the number, child 1 the power spin.
        public Transform[] gamePlayHis;
        /// <summary>
        /// The full length of a round in seconds; UpdateTimer divides by it, so with 60 a 30 second
        /// clock fills half.
        /// </summary>
        public int totalGameTime;
        #endregion

        #region GameCentre state
        /// <summary>
        /// Keyed by a ButtonSTW's seat string, holding that seat's total stake; it is sent whole at
        /// stop_betting.
        /// </summary>
        public Dictionary<string, int> seatBetDict { get; set; } = new Dictionary<string, int>();
        public Dictionary<string, int> groupBetDict { get; set; } = new Dictionary<string, int>();
        /// <summary>
        /// Copy of the last sent table, used by Repeat and by StartRound to enable it.
        /// </summary>
        public Dictionary<string, int> previousBet { get; set; } = new Dictionary<string, int>();
        public Dictionary<string, int> previousGroupBet { get; set; } = new Dictionary<string, int>();
        public int curChip { get; set; }
        /// <summary>
        /// Moved by Refund, where a negative amount stakes chips, and zeroed by ClearTable.
        /// </summary>
        public int inPlay { get; set; }
        /// <summary>
        /// Set by the init and lucky responses and reset to off with a multiplier of 1 whenever a
        /// reset opens a round.
        /// </summary>
        public bool powerSpinMode { get; set; }
        public int powerSpinValue { get; set; }
        public int tripleBetTabIndex { get; set; }
        public int gameTime { get; set; }
        #endregion

        #region Round state
        // The number of seats each random button fills, in the order of randomBtns.
        private readonly int[] randBetChips = new int[] { 1, 3, 5 };
        /// <summary>
        /// COUNTDOWN takes bets, STOP_BETTING follows DisableUI, SPINNING starts when the clock
        /// reaches 0, and STOP_COUNTDOWN after StopGame refuses every table action.
        /// </summary>
        private GameState gameState;
        /// <summary>
        /// Separate from gameState: SPINNING from the lucky response until the result is shown,
        /// even while the clock still runs, and it alone decides whether a reset has to wait.
        /// </summary>
        private GameSpinState gameSpinState;
        /// <summary>
        /// Non-null only while a reset is waiting for the spin to end.
        /// </summary>
        private ResetData resetData;
        /// <summary>
        /// The only limit used here: every seat is checked against it.
        /// </summary>
        private int singleBetLimit;
        // Armed by the remove button: the next seat clicked gives its whole stake back.
        private bool removeMode;
        /// <summary>
        /// Replaced whole by the init and lucky responses; ShowSpinHistory draws it.
        /// </summary>
        private List<SpinHistory> spinHistory = new List<SpinHistory>();
        /// <summary>
        /// Kept so StartRound can stop the previous countdown before starting another.
        /// </summary>
        private IEnumerator countdownTimerCo;

        public int balance
        {
            // The balance is GameController's shared value, so every change here is seen outside
            // this game as well.
            get { return GameController.Instance.balance; }
            set { GameController.Instance.balance = value; }
        }

        // The wheel shows the power-spin badge only while this is set.
        public bool playerBonus
        {
            get { return GameController.Instance.playerBonus; }
            set { GameController.Instance.playerBonus = value; }
        }

        /// <summary>
        /// Looked up on each access rather than cached.
        /// </summary>
        private WheelSTW wheelSTW { get { return wheel.GetComponent<WheelSTW>(); } }
        private HighlightSTW highlightSTW { get { return highlight.GetComponent<HighlightSTW>(); } }
        #endregion

        #region Called by the game's scripts and UIManager
        public void EnablePlayButton(ButtonType bttonType, bool enable)
        {
            switch (bttonType)
            {
                case ButtonType.REMOVE:
                    // Turning the button back on (a chip picked, a stake placed) disarms a removal.
                    removeBtn.interactable = enable;
                    if (enable)
                    {
                        removeMode = false;
                    }
                    break;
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

        // Puts the current chip on randomChip numbers picked at random; the section is the
        // single one.
        public void RandBet(int section, int randomChip, Button button)
        {
            // Outside COUNTDOWN the press does nothing, the sound included.
            if (gameState != GameState.COUNTDOWN)
            {
                return;
            }
            AudioManager.Instance.PlayMusic(Music.BUTTON);
            // All the random buttons go back to their disabled sprite, then the pressed one is
            // lit, found by its position in randomBtns.
            OnClearLeftRandom();
            button.GetComponent<Image>().sprite = randSpritesEnabled[Array.IndexOf(randomBtns, button)];
            // Cleared so the picked seats take chips instead of losing their stakes.
            removeMode = false;
            // Sorting by a random key shuffles the seats and Take keeps randomChip of them; the
            // second button puts curChip on 3 distinct seats. Each goes through SendBetRequest, so
            // a seat over its limit or beyond the balance reports through OnError while the others
            // still take their chip.
            foreach (ButtonSTW seat in GameManager.clearbtnSTW.OrderBy(b => UnityEngine.Random.value).Take(randomChip).ToList())
            {
                SendBetRequest(seat.seat, OnError);
            }
        }

        public void OnClearLeftRandom()
        {
            // randSpritesDisabled must be at least as long as randomBtns.
            for (int i = 0; i < randomBtns.Length; i++)
            {
                randomBtns[i].GetComponent<Image>().sprite = randSpritesDisabled[i];
            }
        }

        // number is the draw; its third digit is the wheel's number.
        public void HighlightWonNumber(string number, int totalWin, int s, int d, int t)
        {
            // Substring(2, 1) needs a draw of at least three characters: "123" gives "3"; a
            // shorter one throws ArgumentOutOfRangeException.
            string won = number.Substring(2, 1);
            Result.text = won;
            // Uses the power spin values that UpdateLuckyResponse stored before the spin.
            wheelSTW.ShowPowerModeAfterSpin(powerSpinValue, powerSpinMode);
            // Needs a ButtonSTW whose seat string is the digit; Seat returns null otherwise.
            highlight.transform.position = Seat(won).transform.position;
            // Given the whole draw, not only the digit.
            highlightSTW.ShowHighlightNumber(number);
            highlightSTW.ShowHighlightAnim();
            if (totalWin > 0)
            {
                AudioManager.Instance.PlayMusic(Music.WIN);
                UpdateStatusMsg(Constants.YOU_WIN);
                UpdateWonChips(totalWin.ToString());
                EnableWinLabel(true);
                // The dialog also gets the multiplier, which is 1 when no power spin was played.
                winDialog.SetWinData(totalWin.ToString(), powerSpinValue);
                winDialog.EnableDialog(true);
                wheelSTW.ThrowCoins();
            }
            else
            {
                UpdateStatusMsg(Constants.GOOD_LUCK_NEXT);
            }
            // The balance was already set from the lucky response; this only shows it.
            UpdateBalance(balance);
        }

        public void EnableWinLabel(bool enable)
        {
            txtWin.gameObject.SetActive(enable);
        }

        public void UpdateGamePlayHistory(int index, string data, int bonus)
        {
            // Indexes past the rows are dropped; empty data blanks both cells whatever the bonus,
            // as ClearGame relies on.
            if (index < gamePlayHis.Length)
            {
                gamePlayHis[index].GetChild(0).GetComponent<Text>().text = data;
                // A multiplier such as 3 shows "3X", no power spin "N".
                gamePlayHis[index].GetChild(1).GetComponent<Text>().text = data == string.Empty ? string.Empty : bonus > 1 ? bonus + "X" : "N";
            }
        }
        #endregion

        #region GameCentre
        public void Init(string rName)
        {
            // Arming a removal disables the button until EnablePlayButton(REMOVE, true) turns it
            // back on, which also disarms it.
            removeBtn.onClick.AddListener(() => { AudioManager.Instance.PlayMusic(Music.BUTTON); removeMode = true; removeBtn.interactable = false; });
            clearBtn.onClick.AddListener(() => { AudioManager.Instance.PlayMusic(Music.UNDO); SendClearRequest(); });
            doubleBtn.onClick.AddListener(() => { AudioManager.Instance.PlayMusic(Music.CHIPS); SendDoubleRequest(); });
            repeatBtn.onClick.AddListener(() => { AudioManager.Instance.PlayMusic(Music.CHIPS); SendRebetRequest(); });
            infoBtn.onClick.AddListener(() => { AudioManager.Instance.PlayMusic(Music.INFO); infoPanel.GetComponent<InfoPanel>().OnHistoryPressed(); });
            closeBtn.onClick.AddListener(UIManager.Instance.header.CloseTripleChance);
            for (int i = 0; i < randomBtns.Length; i++)
            {
                // Copied into locals so each listener keeps its own count and button instead of
                // sharing the loop variable.
                int randomChip = randBetChips[i];
                Button randButton = randomBtns[i];
                // The section is always 1.
                randButton.onClick.AddListener(() => RandBet(1, randomChip, randButton));
            }
            // Info is not included here; StartRound enables it.
            foreach (ButtonType type in new[] { ButtonType.REMOVE, ButtonType.CLEAR, ButtonType.DOUBLE, ButtonType.REPEAT })
            {
                EnablePlayButton(type, false);
            }
            infoPanel.GetComponent<InfoPanel>().EnablePanel(false);
            winDialog.EnableDialog(false);
            EnableWinLabel(false);
            OnClearLeftRandom();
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
            // The status goes to the shared InstructionPanel, not to a text on this object.
            InstructionPanel.instance.Txt.text = msg;
        }

        public void UpdateWonChips(string chips)
        {
            txtWin.text = chips;
        }

        public void StopGame()
        {
            StopAllCoroutines();
            GameController.Instance.wheelSpinSound.Stop();
            // STOP_COUNTDOWN makes every bet, clear, double and repeat return at once.
            gameState = GameState.STOP_COUNTDOWN;
        }

        public void ClearGame()
        {
            // Rows are blanked with a bonus of 1, which the empty data makes irrelevant.
            for (int i = 0; i < gamePlayHis.Length; i++)
            {
                UpdateGamePlayHistory(i, string.Empty, 1);
            }
            // ClearTable gives no stakes back.
            ClearTable();
        }

        public void UpdateInitResponse(int balance, int inplay, string roomID, int gameTime, string rules, int singleBetLimit, int doubleBetLimit, int tripleBetLimit, bool powerSpinMode, int powerSpinValue, List<SpinHistory> spinHistory, bool gameStarted, string spinID, string nextSpin, bool autoClaim)
        {
            this.balance = balance;
            this.singleBetLimit = singleBetLimit;
            this.powerSpinMode = powerSpinMode;
            this.powerSpinValue = powerSpinValue;
            this.spinHistory = spinHistory;
            ShowSpinHistory();
            txtRoomID.text = roomID;
            UpdateBalance(balance);
            UpdatePlayForChips(inplay);
            // StartRound opens betting with the given time; with 5 seconds or less, DisableUI
            // closes it at once while the countdown goes on, because its loop continues in
            // STOP_BETTING.
            StartRound(gameTime);
            // Joining in the last seconds waits for the next round.
            if (gameTime <= 5)
            {
                DisableUI();
            }
        }

        public void UpdateCurrentTimeResponse(int sec)
        {
            // The server's time replaces the local clock; the running countdown goes on from the
            // new value.
            gameTime = sec;
            UpdateTimer(sec);
        }

        public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet)
        {
        }

        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int betAmount, int winAmount, TotalWinAmount TWA, List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
        {
            // Power spin, balance and history are stored at once, while the wheel waits for the
            // clock.
            powerSpinMode = powerSpinM;
            powerSpinValue = powerSpinV;
            playerBonus = powerSpinM;
            balance = bal;
            this.spinHistory = spinHistory;
            // Set at once, before the clock ends, so a reset arriving any time after the draw
            // waits for the result.
            gameSpinState = GameSpinState.SPINNING;
            // A round without a win passes 0, so HighlightWonNumber shows no win.
            StartCoroutine(WaitForGameOver(luckyNumber, hasWin ? winAmount : 0));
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

        // A reset that comes while the wheel turns opens the round once the result is shown.
        public void UpdateResetResponse(ResetData rData)
        {
            // Outside a spin the reset applies at once.
            if (gameSpinState == GameSpinState.SPINNING)
            {
                resetData = rData;
            }
            else
            {
                PopulateResetData(rData);
            }
        }

        #region Printer tickets: this game has no printer mode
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
        #endregion

        // The server's answer to the bets sent at stop_betting.
        public void UpdateBetResponse(int bal, int betInplay)
        {
            // The server's balance replaces the client's, which already had the stakes taken off.
            balance = bal;
            UpdateBalance(bal);
            AudioManager.Instance.PlayMusic(Music.BET_PLACED);
            UpdateStatusMsg(Constants.BET_ACCEPTED);
        }

        public void UpdateBetErrorResponse()
        {
            // Only the message changes; the table and the balance stay as they are.
            UpdateStatusMsg(Constants.BET_NOT_ACCEPTED);
        }

        public void UpdateStopBettingResponse()
        {
            // An empty table keeps the older previousBet, so Repeat can still rebuild the last
            // round that was sent.
            if (seatBetDict.Count > 0)
            {
                previousBet = new Dictionary<string, int>(seatBetDict);
                SendAllBetRequest();
            }
            DisableUI();
        }

        // The bets were refused: the server kept the balance, the table is emptied.
        public void UpdateBetNotSavedResponse(int bal)
        {
            // No refund is made: the server's balance already counts the stakes, and ClearTable
            // only empties the seats.
            UpdateStatusMsg(Constants.BET_NOT_ACCEPTED);
            balance = bal;
            UpdateBalance(bal);
            ClearTable();
        }

        public void UpdateClearResponse(int bal, int betInplay)
        {
            // The server's balance already includes the stakes, so the table is emptied without a
            // refund.
            balance = bal;
            UpdateBalance(bal);
            ClearTable();
        }

        public void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay)
        {
            balance = bal;
            inPlay = betInplay;
            // The seat is set to the server's total under "bet", not increased by it.
            PlaceOnSeat(dt.GetText("seatno"), dt.GetInt("bet"));
        }

        public void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr)
        {
            foreach (SFSObject o in seatsChipsDoubeArr)
            {
                // Each entry is an object with one key, the seat, mapped to its new stake.
                string seat = o.GetKeys()[0];
                PlaceOnSeat(seat, o.GetInt(seat));
            }
            // Set after the loop, so PlaceOnSeat shows the old values until the two updates below.
            balance = bal;
            inPlay = betInplay;
            UpdateBalance(bal);
            UpdatePlayForChips(betInplay);
        }

        public void UpdateTransferPointResponse(int tPoint)
        {
        }

        public void UpdateAdjustPointResponse(int aPoint)
        {
        }

        // A seat's click: the current chip goes on it, or, with a removal armed, its stake comes
        // off.
        public void SendBetRequest(string betName, Action<Exception> onError)
        {
            if (gameState != GameState.COUNTDOWN)
            {
                return;
            }
            // The armed flag is used up by this click even when the seat holds no stake.
            if (removeMode)
            {
                removeMode = false;
                if (seatBetDict.ContainsKey(betName))
                {
                    Refund(seatBetDict[betName]);
                    Seat(betName).clear();
                }
                EnablePlayButton(ButtonType.REMOVE, seatBetDict.Count > 0);
                return;
            }
            try
            {
                // A seat without a stake counts as 0.
                int bet = seatBetDict.ContainsKey(betName) ? seatBetDict[betName] : 0;
                // Both checks come before any change. Example: limit 100, stake 90 and chip 20
                // give 110, so MaxLimitReachedException is thrown and nothing is placed.
                if (curChip > balance)
                {
                    throw new NotEnoughCoinsException();
                }
                if (bet + curChip > singleBetLimit)
                {
                    throw new MaxLimitReachedException();
                }
                // A negative refund moves the chip from the balance into inPlay.
                Refund(-curChip);
                PlaceOnSeat(betName, bet + curChip);
            }
            catch (Exception e)
            {
                onError(e);
            }
        }

        // A seat's right click takes back its last chip.
        public void SendClearSingleBetRequest(int lastB, string seat, bool v)
        {
            // Seats without a stake are ignored.
            if (gameState != GameState.COUNTDOWN || !seatBetDict.ContainsKey(seat))
            {
                return;
            }
            // Example: stake 50 and last chip 10 put 10 back on the balance and leave the seat
            // showing 40.
            Refund(lastB);
            seatBetDict[seat] -= lastB;
            Seat(seat).OnUndo(seatBetDict[seat]);
        }

        #region Group bets: this game has none
        public void SendBetArrayRequest(int v, bool row, int tab, string name, Action<Exception> onError)
        {
        }

        public void SendUndoGroupBetRequest(ISFSArray betArray)
        {
        }

        public void SendGroupBetRequest(string name1, string name2, Action<Exception> onError)
        {
        }
        #endregion

        public void UpdateGameTimer(int v)
        {
            // Clamped at 0, so the loops waiting on gameTime > 0 end.
            gameTime = Mathf.Max(0, gameTime - v);
        }
        #endregion

        #region Table
        private ButtonSTW Seat(string seat)
        {
            // Searches GameManager's list by seat string and returns null when no seat matches.
            return GameManager.clearbtnSTW.Find(b => b.seat == seat);
        }

        /// <summary>
        /// Sets the total without touching the balance; callers move the chips with Refund first.
        /// The win label is hidden because the table has new stakes.
        /// </summary>
        private void PlaceOnSeat(string seat, int chip)
        {
            seatBetDict[seat] = chip;
            Seat(seat).valueUpdates(chip);
            EnableWinLabel(false);
            UpdateBalance(balance);
            UpdatePlayForChips(inPlay);
        }

        // Moves chips from the table back to the balance (a negative amount stakes them).
        private void Refund(int chips)
        {
            // Example: Refund(-20) with balance 100 and inPlay 0 leaves 80 and 20.
            balance += chips;
            inPlay -= chips;
            UpdateBalance(balance);
            UpdatePlayForChips(inPlay);
        }

        private void OnError(Exception e)
        {
            UpdateStatusMsg(e is MaxLimitReachedException ? Constants.MAX_LIMIT_REACHED : Constants.NOT_ENOUGH_POINTS);
        }

        private void SendClearRequest()
        {
            if (gameState == GameState.COUNTDOWN)
            {
                // The refund has to come first, because ClearTable zeroes inPlay without giving it
                // back.
                Refund(inPlay);
                ClearTable();
            }
        }

        // Empties the seats; the stakes are not given back here.
        private void ClearTable()
        {
            // Only seats holding a stake are cleared; the list is copied before the dictionary is
            // emptied.
            foreach (ButtonSTW seat in GameManager.clearbtnSTW.Where(b => seatBetDict.ContainsKey(b.seat)).ToList())
            {
                seat.clear();
            }
            seatBetDict.Clear();
            inPlay = 0;
            UpdatePlayForChips(inPlay);
            // The random buttons also return to their disabled sprite.
            OnClearLeftRandom();
        }

        // Doubles every stake, or none when the balance or a seat's limit does not allow it.
        private void SendDoubleRequest()
        {
            if (gameState != GameState.COUNTDOWN)
            {
                return;
            }
            // Doubling needs the table's total once more. Example: stakes 20 and 30 need a balance
            // of 50 and a limit of at least 60; otherwise nothing changes.
            int total = seatBetDict.Values.Sum();
            if (total > balance)
            {
                UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
            }
            else if (seatBetDict.Values.Any(chip => chip * 2 > singleBetLimit))
            {
                UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
            }
            else
            {
                Refund(-total);
                // Iterates over a copy, because PlaceOnSeat writes to the same dictionary.
                foreach (KeyValuePair<string, int> pair in seatBetDict.ToList())
                {
                    PlaceOnSeat(pair.Key, pair.Value * 2);
                }
            }
        }

        // Puts the last sent round's stakes back in place of the table's.
        private void SendRebetRequest()
        {
            if (gameState != GameState.COUNTDOWN)
            {
                return;
            }
            // Compared with balance plus inPlay because the clear below first returns inPlay.
            // Example: balance 40, inPlay 20 and a previous total of 60 go ahead, leaving a
            // balance of 0.
            if (previousBet.Values.Sum() > balance + inPlay)
            {
                UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
                return;
            }
            SendClearRequest();
            // The whole previous total is staked in one move before the seats are filled.
            Refund(-previousBet.Values.Sum());
            foreach (KeyValuePair<string, int> pair in previousBet)
            {
                PlaceOnSeat(pair.Key, pair.Value);
            }
            // Off until the next round, so the same stakes are not added twice.
            EnablePlayButton(ButtonType.REPEAT, false);
        }

        private void SendAllBetRequest()
        {
            // Sends every seat in one request; the command name goes in the payload and as the
            // request name.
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

        private void SendCurrentTimeRequest()
        {
            // Sent after every reset so the clock of the new round is asked of the server.
            ISFSObject sfsObj = new SFSObject();
            sfsObj.PutUtfString("cmd", "current_time");
            SFSConnect.Instance.SendExtensionRequest("current_time", sfsObj);
        }
        #endregion

        #region Round
        // Opens the table for bets with gTime seconds on the clock.
        private void StartRound(int gTime)
        {
            // Both states start over: bets are open and no spin is pending.
            gameState = GameState.COUNTDOWN;
            gameSpinState = GameSpinState.SESSION;
            gameTime = gTime;
            // No refunds are made: the last round's stakes were already sent.
            ClearTable();
            EnablePlayButton(ButtonType.REPEAT, previousBet.Count > 0);
            EnablePlayButton(ButtonType.INFO, true);
            buttonBlocker.SetActive(false);
            winDialog.EnableDialog(false);
            EnableWinLabel(false);
            highlightSTW.Reset();
            UpdateStatusMsg(Constants.PLACE_YOUR_CHIPS);
            AudioManager.Instance.PlayMusic(Music.PLACE_BETS);
            UpdateTimer(gameTime);
            // The old countdown is stopped so only one coroutine lowers gameTime.
            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }
            countdownTimerCo = StartCountdown();
            StartCoroutine(countdownTimerCo);
        }

        private void PopulateResetData(ResetData rData)
        {
            // Cleared so WaitForGameOver cannot reopen the round a second time.
            resetData = null;
            powerSpinMode = false;
            // Each round starts without a power spin, with a multiplier of 1.
            powerSpinValue = 1;
            txtRoomID.text = rData.gameID;
            StartRound(rData.gameTime);
            // DisableUI turned the header's close button off; a new round turns it back on.
            UIManager.Instance.header.EnableCloseGameBtn(true);
            GameController.Instance.lagProcessed = false;
            SendCurrentTimeRequest();
        }

        // Betting is over: the table is blocked until the next round.
        private void DisableUI()
        {
            // Bets stop here, while the clock keeps running to 0.
            gameState = GameState.STOP_BETTING;
            buttonBlocker.SetActive(true);
            infoPanel.GetComponent<InfoPanel>().EnablePanel(false);
            foreach (ButtonType type in new[] { ButtonType.REMOVE, ButtonType.CLEAR, ButtonType.DOUBLE, ButtonType.REPEAT, ButtonType.INFO })
            {
                EnablePlayButton(type, false);
            }
            AudioManager.Instance.PlayMusic(Music.NO_MORE_BET);
            UpdateStatusMsg(Constants.NO_MORE_PLAY);
            UIManager.Instance.header.EnableCloseGameBtn(false);
        }

        private IEnumerator StartCountdown()
        {
            // Keeps ticking through STOP_BETTING so the clock reaches 0 and the spin can start;
            // any other state ends the loop at the next check.
            while (gameTime > 0 && (gameState == GameState.COUNTDOWN || gameState == GameState.STOP_BETTING))
            {
                yield return new WaitForSeconds(1.0f);
                UpdateGameTimer(1);
                UpdateTimer(gameTime);
                // The warning shows only on the tick that reaches exactly 15 while bets are open.
                if (gameTime == 15 && gameState == GameState.COUNTDOWN)
                {
                    AudioManager.Instance.PlayMusic(Music.FINAL_CHANCE);
                    UpdateStatusMsg(Constants.LAST_CHANCE);
                }
            }
        }

        private void UpdateTimer(int sec)
        {
            // "D2" pads to two digits: 7 shows "07".
            txtTimer.text = sec.ToString("D2");
            timerBg.fillAmount = (float)sec / totalGameTime;
        }

        // Turns the wheel once the countdown is over, then shows the number, the win and the
        // history; a reset that came meanwhile opens the next round.
        private IEnumerator WaitForGameOver(string lucky, int winAmount)
        {
            // Checks once per frame.
            while (gameTime > 0)
            {
                yield return null;
            }
            // From here SendBetRequest and the other table actions return at once.
            gameState = GameState.SPINNING;
            highlightSTW.Reset();
            Result.text = string.Empty;
            // The animation name is "Spin" followed by the wheel's digit, so a draw ending its
            // third character in 3 plays "Spin3".
            wheelSTW.StartCenterWheelRotation("Spin" + lucky.Substring(2, 1));
            GameController.Instance.wheelSpinSound.Play();
            // The wheel turns for a fixed 4 seconds whatever the draw.
            yield return new WaitForSeconds(4f);
            GameController.Instance.wheelSpinSound.Stop();
            wheelSTW.StopCenterWheelRotation("Spin" + lucky.Substring(2, 1));
            AudioManager.Instance.PlayMusic(Music.WHEEL_STOP);
            HighlightWonNumber(lucky, winAmount, 0, 0, 0);
            ShowSpinHistory();
            // SESSION is set before the check, so a reset arriving later applies at once.
            gameSpinState = GameSpinState.SESSION;
            if (resetData != null)
            {
                PopulateResetData(resetData);
            }
        }

        // The newest draw first; each row shows the wheel's number and its power spin.
        private void ShowSpinHistory()
        {
            // Loops over the list, not the rows: UpdateGamePlayHistory drops entries past the last
            // row, and rows past the list's end are not touched.
            for (int i = 0; i < spinHistory.Count; i++)
            {
                UpdateGamePlayHistory(i, spinHistory[i].luckyNo.Substring(2, 1), spinHistory[i].bonusSpin);
            }
        }
        #endregion
    }
}
