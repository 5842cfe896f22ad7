/*
 * Drives an Andar Bahar card table from player clicks and from the server replies that arrive
 * through the GameCentre Update methods. Chips leave the shared GameController balance when placed
 * and gather per button in groupBetDict. The whole table goes to the server as one bet request
 * only when betting stops. A one-second countdown, started by UpdateInitResponse and restarted by
 * UpdateResetResponse, closes betting at 5 seconds unless stop_betting comes first, and gameState
 * keeps it from closing twice. At the draw, the result string is split into value, suit and side
 * to set the card, the winning buttons and the score card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Aptitude;
using GameUtils;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

namespace ABC1
{
    /// <summary>
    /// ANDAR BAHAR CARDS TIMER (scene GameABC): one card is drawn each round and falls on andar or
    /// bahar. The bets are the group buttons (GroupButtonAB): the card's value, small, perfect,
    /// big, its suit, its colour and its side; they are sent together at stop_betting.
    /// The draw (lucky's "tc") reads VVSD: the CardValue in two digits, the CardSuite, and the side
    /// (0 andar, 1 bahar); "1231" is the king of diamonds on bahar.
    /// </summary>
    public class GameAB : MonoBehaviour, GameCentre
    {
        #region Scene objects
        /// <summary>
        /// Static, so every GameAB shares one list. PlaceBet finds a button in it by name, and
        /// First throws if none matches. ClearTable and the draw walk the whole list.
        /// </summary>
        public static List<GroupButtonAB> grpBetButtons = new List<GroupButtonAB>();
        public InfoPanel infoPanel;
        public Windialog_AB winDialog;
        public ScoreCardAB scoreCard;
        // The drawn card; cardSprites holds the 52 faces suit by suit, each in CardValue order.
        public Image cardImg;
        public Sprite[] cardSprites;
        public Button[] chips;
        /// <summary>
        /// Parallel to chips: the chip at index i is worth chipValues[i], so both arrays need the
        /// same length.
        /// </summary>
        public int[] chipValues;
        // Takes no clicks once betting is closed.
        public CanvasGroup table;
        public Button clearBtn;
        public Button repeatBtn;
        public Button doubleBtn;
        public Button infoBtn;
        public Button betBtn;
        public Text balanceTxt;
        public Text inPlayTxt;
        public Text winTxt;
        public Text timerTxt;
        public Text msgTxt;
        public Text roomIDTxt;
        #endregion

        #region GameCentre state
        public Dictionary<string, int> seatBetDict { get; set; } = new Dictionary<string, int>();
        /// <summary>
        /// Maps each button name to the chips on it this round. PlaceBet adds to it and ClearTable
        /// empties it; its sum matches inPlay while bets are being placed.
        /// </summary>
        public Dictionary<string, int> groupBetDict { get; set; } = new Dictionary<string, int>();
        public Dictionary<string, int> previousBet { get; set; } = new Dictionary<string, int>();
        /// <summary>
        /// A copy of the last round that had bets, replayed by Repeat.
        /// </summary>
        public Dictionary<string, int> previousGroupBet { get; set; } = new Dictionary<string, int>();
        /// <summary>
        /// Value of the selected chip, set by SelectChip from chipValues.
        /// </summary>
        public int curChip { get; set; }
        /// <summary>
        /// Chips on the table this round, already taken from balance.
        /// </summary>
        public int inPlay { get; set; }
        public bool powerSpinMode { get; set; }
        public int powerSpinValue { get; set; }
        public int tripleBetTabIndex { get; set; }
        /// <summary>
        /// Seconds left in the round. StartCountdown counts it down, and the init, reset and
        /// current-time replies set it.
        /// </summary>
        public int gameTime { get; set; }
        #endregion

        #region variables
        /// <summary>
        /// Reads and writes GameController's balance directly, so a change here is a change
        /// everywhere. The on-screen text follows only after UpdateBalance.
        /// </summary>
        public int balance
        {
            get { return GameController.Instance.balance; }
            set { GameController.Instance.balance = value; }
        }

        internal AudioManager_AB audioManager
        {
            // Looked up on each access, so an AudioManager_AB must sit on the same GameObject.
            get { return GetComponent<AudioManager_AB>(); }
        }

        /// <summary>
        /// COUNTDOWN is the only state in which clicks place bets and the timer may close betting.
        /// </summary>
        GameState gameState;
        /// <summary>
        /// The cap on each button's total, taken from singleBetLimit in the init reply.
        /// </summary>
        int betLimit;
        /// <summary>
        /// Kept so RestartCountdown and the draw can stop the running countdown.
        /// </summary>
        IEnumerator countdownTimerCo;
        #endregion

        #region Buttons
        // A group button sends its name as both seat and group.
        void PlaceBet(string seat, int chip)
        {
            // TryGetValue leaves total at 0 for a button not bet on yet. Example: BIG holds 50 and
            // a 10 chip is placed, so BIG becomes 60, inPlay rises by 10 and balance drops by 10
            // before the server hears of it.
            int total;
            groupBetDict.TryGetValue(seat, out total);
            total += chip;
            groupBetDict[seat] = total;
            inPlay += chip;
            balance -= chip;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            // Shows the button's new total; throws if no button in grpBetButtons has this name.
            grpBetButtons.First(b => b.name == seat).valueUpdates(total);
        }

        void SelectChip(int index)
        {
            curChip = chipValues[index];
            for (int i = 0; i < chips.Length; i++)
            {
                // The chosen chip is drawn at 1.2 times its size and every other chip at normal
                // size.
                chips[i].transform.localScale = i == index ? new Vector3(1.2f, 1.2f, 1.2f) : Vector3.one;
            }
            audioManager.PlayMusic(Music.CHIPS);
        }

        void OnClearBtnClick()
        {
            // All table chips go back, undoing the deductions made in PlaceBet. ClearTable then
            // empties the buttons and groupBetDict.
            balance += inPlay;
            inPlay = 0;
            ClearTable();
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
        }

        void OnDoubleBtnClick()
        {
            // Doubling places every bet once more, so the balance must cover what the table holds.
            // Example: bets of 30 and 40 need a balance of at least 70.
            if (groupBetDict.Values.Sum() > balance)
            {
                OnError(new NotEnoughCoinsException());
            }
            else if (groupBetDict.Values.Any(bet => bet * 2 > betLimit))
            {
                OnError(new MaxLimitReachedException());
            }
            else
            {
                // The keys are copied first because PlaceBet writes into groupBetDict, and
                // changing a dictionary while enumerating it can throw.
                foreach (string seat in groupBetDict.Keys.ToList())
                {
                    // Adding a bet's own amount to it doubles it.
                    PlaceBet(seat, groupBetDict[seat]);
                }
            }
        }

        // Puts the last round's bets back in place of the table's.
        void OnRepeatBtnClick()
        {
            // Clearing gives inPlay back before the replay, so the check allows for it. Example: a
            // balance of 100 and inPlay of 50 cover a previous round of 140, since 140 is not
            // above 150.
            if (previousGroupBet.Values.Sum() > balance + inPlay)
            {
                OnError(new NotEnoughCoinsException());
                return;
            }
            OnClearBtnClick();
            foreach (KeyValuePair<string, int> bet in previousGroupBet)
            {
                PlaceBet(bet.Key, bet.Value);
            }
            // Disabled after use; OpenBetting turns it on again next round when previousGroupBet
            // has bets.
            EnablePlayButton(ButtonType.REPEAT, false);
        }

        void OnError(Exception e)
        {
            // Any other exception clears the message.
            UpdateStatusMsg(e is NotEnoughCoinsException ? Constants_AB.NOT_ENOUGH_POINTS : e is MaxLimitReachedException ? Constants_AB.MAX_LIMIT_REACHED : string.Empty);
        }

        public void EnablePlayButton(ButtonType bttonType, bool enable)
        {
            switch (bttonType)
            {
                case ButtonType.DOUBLE:
                    doubleBtn.interactable = enable;
                    break;
                case ButtonType.CLEAR:
                    clearBtn.interactable = enable;
                    break;
                case ButtonType.BET:
                    betBtn.interactable = enable;
                    break;
                case ButtonType.REPEAT:
                    repeatBtn.interactable = enable;
                    break;
            }
        }
        #endregion

        #region Round
        void OpenBetting()
        {
            // The bets just played are kept for Repeat.
            if (groupBetDict.Count > 0)
            {
                // Copied, not shared, because ClearTable empties groupBetDict next. A round
                // without bets leaves the older copy in place.
                previousGroupBet = new Dictionary<string, int>(groupBetDict);
            }
            ClearTable();
            // inPlay goes to zero without a refund, because those chips were bet in the round just
            // finished.
            inPlay = 0;
            UpdateInPlayChips(inPlay);
            UpdateWonChips(string.Empty);
            gameState = GameState.COUNTDOWN;
            // Lets the table take clicks again after StopBetting blocked them.
            table.blocksRaycasts = true;
            EnablePlayButton(ButtonType.REPEAT, previousGroupBet.Count > 0);
            UpdateStatusMsg(Constants.PLACE_YOUR_CHIPS);
            audioManager.PlayMusic(Music.PLACE_BETS);
        }

        // Closes the table and sends its bets, at stop_betting or 5 s before the draw, whichever
        // comes first.
        void StopBetting()
        {
            gameState = GameState.STOP_BETTING;
            // Blocks clicks on the table; the chips already placed stay in inPlay.
            table.blocksRaycasts = false;
            EnablePlayButton(ButtonType.CLEAR, false);
            EnablePlayButton(ButtonType.DOUBLE, false);
            EnablePlayButton(ButtonType.REPEAT, false);
            UpdateStatusMsg(Constants.NO_MORE_PLAY);
            audioManager.PlayMusic(Music.NO_MORE_BET);
            // An empty table sends nothing.
            if (groupBetDict.Count > 0)
            {
                SendAllBetRequest();
            }
        }

        void SendAllBetRequest()
        {
            // One entry per button, with its name as seat and its total as bet. The command name
            // is repeated inside the payload as cmd.
            ISFSArray bets = new SFSArray();
            foreach (KeyValuePair<string, int> bet in groupBetDict)
            {
                ISFSObject placedBet = new SFSObject();
                placedBet.PutText("seat", bet.Key);
                placedBet.PutInt("bet", bet.Value);
                bets.AddSFSObject(placedBet);
            }
            ISFSObject sfsObj = new SFSObject();
            sfsObj.PutSFSArray("bets", bets);
            sfsObj.PutUtfString("cmd", "bet");
            SFSConnect.Instance.SendExtensionRequest("bet", sfsObj);
        }

        void SendCurrentTimeRequest()
        {
            ISFSObject sfsObj = new SFSObject();
            sfsObj.PutUtfString("cmd", "current_time");
            // The reply reaches UpdateCurrentTimeResponse, which resets gameTime.
            SFSConnect.Instance.SendExtensionRequest("current_time", sfsObj);
        }

        IEnumerator StartCountdown()
        {
            // Ends when gameTime reaches 0; the draw can stop it earlier.
            while (gameTime > 0)
            {
                yield return new WaitForSeconds(1f);
                // Ticks one second through UpdateGameTimer, which never lets gameTime fall below
                // 0.
                UpdateGameTimer(1);
                UpdateTimer(gameTime);
                // Exact matches, tested once per tick and only while betting is open. Each fires
                // at most once a round unless gameTime is set back to a higher value.
                if (gameTime == 15 && gameState == GameState.COUNTDOWN)
                {
                    audioManager.PlayMusic(Music.FINAL_CHANCE);
                    UpdateStatusMsg(Constants.LAST_CHANCE);
                }
                if (gameTime == 5 && gameState == GameState.COUNTDOWN)
                {
                    StopBetting();
                }
            }
        }

        void RestartCountdown()
        {
            // Stopping the old coroutine first keeps two of them from both counting down gameTime.
            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }
            countdownTimerCo = StartCountdown();
            StartCoroutine(countdownTimerCo);
        }

        void ClearTable()
        {
            // Resets each button's display and the bet dictionary; inPlay and balance are left to
            // the caller.
            foreach (GroupButtonAB btn in grpBetButtons)
            {
                btn.Clear();
            }
            groupBetDict.Clear();
        }

        static CardValue Value(string lucky)
        {
            // The first two characters read as a number. Example: "1231" gives 12.
            return (CardValue)int.Parse(lucky.Substring(0, 2));
        }

        static CardSuite Suit(string lucky)
        {
            // The third character read as a digit. Example: "1231" gives 3.
            return (CardSuite)(lucky[2] - '0');
        }

        static GroupButtonAB.GroupBetType Side(string lucky)
        {
            // The fourth character: '0' is andar and any other character is bahar.
            return lucky[3] == '0' ? GroupButtonAB.GroupBetType.ANDAR : GroupButtonAB.GroupBetType.BAHAR;
        }

        Sprite CardSprite(string lucky)
        {
            // Sprites run 13 to a suit, so "1231" picks 3 * 13 + 12 = 51, the last of 52. Values
            // must lie in 0 to 12 and suits in 0 to 3 to stay inside the array.
            return cardSprites[(int)Suit(lucky) * 13 + (int)Value(lucky)];
        }

        // Single buttons are named after their CardValue, suit buttons after their suit.
        static bool Won(GroupButtonAB btn, string lucky)
        {
            CardValue value = Value(lucky);
            CardSuite suit = Suit(lucky);
            // The button's type picks the test; only SINGLE uses the button's name.
            switch (btn._groupBetTypes)
            {
                case GroupButtonAB.GroupBetType.SINGLE:
                    return btn.name == value.ToString();
                case GroupButtonAB.GroupBetType.SMALL:
                    // Small, perfect and big compare by CardValue's numeric order against SEVEN.
                    return value < CardValue.SEVEN;
                case GroupButtonAB.GroupBetType.PERFECT:
                    return value == CardValue.SEVEN;
                case GroupButtonAB.GroupBetType.BIG:
                    return value > CardValue.SEVEN;
                case GroupButtonAB.GroupBetType.RED:
                    return suit == CardSuite.Heart || suit == CardSuite.Diamond;
                case GroupButtonAB.GroupBetType.BLACK:
                    return suit == CardSuite.Spade || suit == CardSuite.Club;
                case GroupButtonAB.GroupBetType.ANDAR:
                case GroupButtonAB.GroupBetType.BAHAR:
                    // A side button wins when its own type equals the decoded side.
                    return btn._groupBetTypes == Side(lucky);
                default:
                    // The remaining types are the suits. The suit name in capitals must equal the
                    // type name, so CardSuite.Heart becomes "HEART".
                    return btn._groupBetTypes.ToString() == suit.ToString().ToUpper();
            }
        }

        // The score card's rows, newest first: the card (child 0) and its side (child 1).
        void ShowHistory(List<SpinHistory> history)
        {
            // Every row is visited. Rows past the end of history are hidden, so a short history
            // leaves the lower rows off.
            for (int i = 0; i < scoreCard.gamePlayHis.Length; i++)
            {
                Transform row = scoreCard.gamePlayHis[i];
                row.gameObject.SetActive(i < history.Count);
                if (i < history.Count)
                {
                    row.GetChild(0).GetComponent<Image>().sprite = CardSprite(history[i].luckyNo);
                    // The side is shown as its enum name, ANDAR or BAHAR.
                    row.GetChild(1).GetComponent<Text>().text = Side(history[i].luckyNo).ToString();
                }
            }
        }

        void UpdateRoomID(string roomid)
        {
            roomIDTxt.text = roomid;
        }

        void UpdateTimer(int sec)
        {
            // At least two digits: 7 shows as "07".
            timerTxt.text = sec.ToString("D2");
        }

        public void UpdateInPlayChips(int inp)
        {
            inPlayTxt.text = inp.ToString();
        }
        #endregion

        #region GameCentre
        public void Init(string rName)
        {
            // Audio is muted when the header's muteB is false.
            audioManager.Mute(!UIManager.Instance.header.muteB);
            // Bets are sent at stop_betting; the BET button is a printer's.
            betBtn.gameObject.SetActive(false);
            // Each call adds listeners on top of any added earlier, and a click runs every
            // listener added.
            clearBtn.onClick.AddListener(() => { audioManager.PlayMusic(Music.UNDO); OnClearBtnClick(); });
            doubleBtn.onClick.AddListener(() => { audioManager.PlayMusic(Music.CHIPS); OnDoubleBtnClick(); });
            repeatBtn.onClick.AddListener(() => { audioManager.PlayMusic(Music.CHIPS); OnRepeatBtnClick(); });
            infoBtn.onClick.AddListener(() => { audioManager.PlayMusic(Music.BUTTON); infoPanel.OnHistoryPressed(); });
            for (int i = 0; i < chips.Length; i++)
            {
                // Copied on each pass so each chip's listener keeps its own index.
                int index = i;
                chips[i].onClick.AddListener(() => SelectChip(index));
            }
            // Selects the first chip, so chips and chipValues need at least one entry.
            SelectChip(0);
            infoPanel.EnablePanel(false);
            winDialog.gameObject.SetActive(false);
            // All play buttons start disabled; OpenBetting re-enables only REPEAT.
            EnablePlayButton(ButtonType.CLEAR, false);
            EnablePlayButton(ButtonType.DOUBLE, false);
            EnablePlayButton(ButtonType.REPEAT, false);
            EnablePlayButton(ButtonType.BET, false);
        }

        public void UpdateBalance(int bal)
        {
            balanceTxt.text = bal.ToString();
            // The header balance is updated along with this table's.
            UIManager.Instance.UpdatePlayerBalance(bal);
        }

        public void UpdatePlayForChips(int v)
        {
            UpdateInPlayChips(v);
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
            // Stops the countdown and any other coroutine on this component.
            StopAllCoroutines();
            // Bets not sent yet go back to the balance.
            if (gameState == GameState.COUNTDOWN)
            {
                OnClearBtnClick();
            }
            // STOP_COUNTDOWN is not COUNTDOWN, so from now on clicks place no bets and
            // stop_betting does nothing.
            gameState = GameState.STOP_COUNTDOWN;
        }

        public void ClearGame()
        {
            ClearTable();
        }

        public void UpdateInitResponse(int balance, int inplay, string roomID, int gameTime, string rules, int singleBetLimit, int doubleBetLimit, int tripleBetLimit, bool powerSpinMode, int powerSpinValue, List<SpinHistory> spinHistory, bool gameStarted, string spinID, string nextSpin, bool autoClaim)
        {
            // The server's balance replaces the shared one.
            this.balance = balance;
            this.gameTime = gameTime;
            // Only the single-bet limit is kept, and it caps every button.
            betLimit = singleBetLimit;
            UpdateRoomID(roomID);
            ShowHistory(spinHistory);
            if (spinHistory.Count > 0)
            {
                // The newest card is shown until the next draw.
                cardImg.sprite = CardSprite(spinHistory[0].luckyNo);
            }
            // A player joining with 5 seconds or less left joins with betting closed.
            if (gameTime <= 5)
            {
                // Example: joining at 4 seconds closes betting at once; joining at 6 opens the
                // table, and the countdown closes it one second later.
                StopBetting();
            }
            else
            {
                OpenBetting();
            }
            UpdateBalance(balance);
            UpdateInPlayChips(inplay);
            UpdateTimer(gameTime);
            // Started after the state is set, so the first tick sees the right gameState.
            RestartCountdown();
        }

        public void UpdateCurrentTimeResponse(int sec)
        {
            // The server's time overrides the local count; the running countdown continues from
            // it.
            gameTime = sec;
            UpdateTimer(sec);
        }

        public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet)
        {
        }

        // The draw: the card, the winning buttons glow, the score card, the win and the balance.
        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int betAmount, int winAmount, TotalWinAmount TWA, List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
        {
            // The countdown stops before the result, so it cannot close betting or tick during the
            // show.
            StopCoroutine(countdownTimerCo);
            gameState = GameState.SHOWING_RESULT;
            gameTime = 0;
            UpdateTimer(gameTime);
            // The balance is taken from the reply, replacing the local figure.
            balance = bal;
            cardImg.sprite = CardSprite(luckyNumber);
            audioManager.PlayMusic(Music.HOUSE_CARD);
            // A second clip names the side the card fell on.
            audioManager.PlayMusic(Side(luckyNumber) == GroupButtonAB.GroupBetType.ANDAR ? Music.ANDAR : Music.BAHAR);
            // Every button the card matches glows, whether or not the player bet on it.
            foreach (GroupButtonAB btn in grpBetButtons.Where(b => Won(b, luckyNumber)))
            {
                btn.StartGlow();
            }
            ShowHistory(spinHistory);
            // The win text, message, sound and dialog appear only for a positive win.
            if (winAmount > 0)
            {
                UpdateWonChips(winAmount.ToString());
                UpdateStatusMsg(Constants.YOU_WIN);
                audioManager.PlayMusic(Music.WIN);
                winDialog.SetWinData(winAmount);
            }
            UpdateBalance(balance);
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
            // Starts a new round with the server's time and game ID, an open table and a fresh
            // countdown.
            gameTime = rData.gameTime;
            UpdateRoomID(rData.gameID);
            UpdateTimer(gameTime);
            OpenBetting();
            // lagProcessed is reset on GameController for the new round.
            GameController.Instance.lagProcessed = false;
            RestartCountdown();
            // Sent after the countdown restarts; the reply then corrects gameTime.
            SendCurrentTimeRequest();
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
            // The reply's balance replaces the local one.
            balance = bal;
            UpdateBalance(bal);
            // A positive betInplay counts as accepted.
            UpdateStatusMsg(betInplay > 0 ? Constants.BET_ACCEPTED : Constants.BET_NOT_ACCEPTED);
        }

        public void UpdateBetErrorResponse()
        {
            UpdateStatusMsg(Constants.BET_NOT_ACCEPTED);
        }

        public void UpdateStopBettingResponse()
        {
            // Acts only while betting is open. If the local 5-second close already ran, the bets
            // are not sent again.
            if (gameState == GameState.COUNTDOWN)
            {
                StopBetting();
            }
        }

        // The server kept none of the bets: its balance stands and the table empties.
        public void UpdateBetNotSavedResponse(int bal)
        {
            UpdateStatusMsg(Constants.BET_NOT_ACCEPTED);
            balance = bal;
            // inPlay is zeroed without a refund, because the server's balance already stands.
            inPlay = 0;
            ClearTable();
            UpdateBalance(bal);
            UpdateInPlayChips(inPlay);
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

        // A bet of the chosen chip on a group button; the limit holds for each button's total.
        public void SendGroupBetRequest(string name1, string name2, Action<Exception> onError)
        {
            // The click sound plays even when the bet is refused or ignored.
            audioManager.PlayMusic(Music.BUTTON);
            // Outside COUNTDOWN the click is dropped without an error.
            if (gameState != GameState.COUNTDOWN)
            {
                return;
            }
            int total;
            groupBetDict.TryGetValue(name1, out total);
            // The chip must fit in the balance. On failure onError receives the reason; no
            // exception is thrown.
            if (curChip > balance)
            {
                onError(new NotEnoughCoinsException());
            }
            else if (total + curChip > betLimit)
            {
                onError(new MaxLimitReachedException());
            }
            else
            {
                // name1 serves as both the dictionary key and the button name.
                PlaceBet(name1, curChip);
            }
        }

        public void UpdateGameTimer(int seconds)
        {
            // Clamped at zero: 0 minus 1 stays 0.
            gameTime = Mathf.Max(0, gameTime - seconds);
        }
        #endregion
    }
}
