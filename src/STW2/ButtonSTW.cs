/*
 * Handles one seat button on the betting board. The GameObject's name is used as the seat key. A
 * left click sends a bet request through UIManager. When the bet is accepted, valueUpdates
 * receives the seat's new total, which updates the labels, the chip stack and a history of
 * per-click increments. A right click asks UIManager to remove the last increment, and OnUndo then
 * pops that entry. clear resets the button and drops the seat from UIManager.seatBetDict. While
 * seats remain in that dictionary, the DOUBLE, CLEAR and REMOVE buttons stay enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace STW2
{
    public class ButtonSTW : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler {
        public bool redBtn;
        Animator animator;
        [HideInInspector]
        public string seat;
        Aptitude.GameController gameController;
        private bool onMouseOver;
        /// <summary>
        /// Seat total at the last recorded bet, used to turn each new total into an increment.
        /// </summary>
        int lastBet = 0;
        [HideInInspector]
        public int chipValue { get; set; }

        /// <summary>
        /// One entry per accepted bet, holding the amount added by that bet rather than the running
        /// total.
        /// </summary>
        public LinkedList<int> betHistory { get; set; }

        public GameObject ChipContainer;
        public GameObject chipImage;
        private int remainder;

        void Start()
        {
            gameController = Aptitude.GameController.Instance;
            // Registers in a shared static list, so OnDestroy must remove it to avoid a stale
            // entry.
            GameManager.clearbtnSTW.Add(this);
            GetComponent<Button>().onClick.AddListener(numberSelection);

            seat = gameObject.name;
            betHistory = new LinkedList<int>();
        }

        void OnEnable() {
            if (animator != null)
            {
                animator.gameObject.SetActive(false);
            }
        }

        void OnDisable() {
            if (animator != null)
                animator.gameObject.SetActive(false);
        }

        void OnDestroy() {

            if (betHistory != null)
            {
                betHistory.Clear();
            }

            GameManager.clearbtnSTW.Remove(this);
        }

        public void numberSelection() {
            AudioManager.Instance.PlayMusic(Music.BUTTON);
            // Disables REPEAT as soon as a new bet is placed by hand, before the server answers.
            UIManager.Instance.game.GetComponent<GameSpin>().EnablePlayButton(GameUtils.ButtonType.REPEAT, false);
            UIManager.Instance.SendBetRequest(gameObject.name, OnError);
        }

        public void OnError(Exception e) {
            // Only these two exception types produce a message. Any other error is ignored here.
            if (e is NotEnoughCoinsException) {
                UIManager.Instance.UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
            }
            else if (e is MaxLimitReachedException) {
                UIManager.Instance.UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
            }
        }

        // if chip is 0 then clear the chips
        public void valueUpdates(int chip, bool undo = false) {

            // Child 0 is the seat label and child 1's first child is the amount label.
            gameObject.transform.GetChild(0).GetComponent<Text>().text =  gameObject.name;

            gameObject.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = chip.ToString();
            chipValue = chip;

            BetButtonChipUpdate();

            if (chip > 0) {
                UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.DOUBLE, true);
                UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.CLEAR, true);
                UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.REMOVE, true);

                if (!undo) {
                    // Stores the increment. Totals of 10 and then 25 give a history of [10, 15]
                    // and a lastBet of 25. Undo passes undo = true so that restoring a total does
                    // not record a new entry.
                    int curChip = chip - lastBet;
                    betHistory.AddLast(curChip);
                    lastBet = chip;
                }

            }
            else {
                clear();
            }

            RefreshSuggestionBox();
        }

        /// <summary>
        /// Splits chipValue into chip images using the selectable chip denominations from GameSpin.
        /// </summary>
        void BetButtonChipUpdate() {

            remainder = chipValue;

            int[] chipCounts = new int[UIManager.Instance.game.GetComponent<GameSpin>().selectedChip.Length];

            // Walks from the last denomination to the first and takes at most one chip of each
            // value that still fits. With values [1, 5, 10, 25] and 40, it takes 25, then 10, then
            // 5, and the remainder is 0. Any remainder left over is not drawn.
            for (int i = UIManager.Instance.game.GetComponent<GameSpin>().selectedChip.Length - 1; i > -1; i--) {
                if (remainder >= UIManager.Instance.game.GetComponent<GameSpin>().selectedChip[i].GetComponent<HoverButton>().chips) {
                    chipCounts[i]++;
                    remainder -= UIManager.Instance.game.GetComponent<GameSpin>().selectedChip[i].GetComponent<HoverButton>().chips;
                }
            }

            // Destroy is deferred to the end of the frame, so childCount stays constant during
            // this loop and every old chip is removed.
            for (int i = 0; i < ChipContainer.transform.childCount; i++) {
                Destroy(ChipContainer.transform.GetChild(i).gameObject);
            }

            for (int i = 0; i < chipCounts.Length; i++) {
                for (int j = 0; j < chipCounts[i]; j++) {
                    GameObject chip = Instantiate(chipImage, new Vector3(-50f, -40f, 0), Quaternion.identity, ChipContainer.transform);

                    chip.GetComponent<Image>().sprite = UIManager.Instance.game.GetComponent<GameSpin>().selectedChip[i].GetComponent<Image>().sprite;
                    // The localPosition set here replaces the world position given to Instantiate,
                    // so all chips stack at the same local point.
                    chip.transform.localPosition = new Vector3(-40f, -40f, 0);
                }
            }
        }

        public void changeBtnBG() {
            UIManager ui = UIManager.Instance;
            if (!redBtn) {
                GetComponent<Image>().sprite = ui.greenSelectedImg;
            }
            else {
                GetComponent<Image>().sprite = ui.redSelectedImg;
            }
        }

        /// <summary>
        /// Resets the label layout and the chip stack. It also removes this seat's entry from the
        /// shared bet dictionary and clears the undo history, so a later bet starts from a zero
        /// baseline.
        /// </summary>
        public void clear() {

            BetButtonChipUpdate();

            gameObject.transform.GetChild(0).GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
            gameObject.transform.GetChild(0).GetComponent<Text>().text = gameObject.name;
            gameObject.transform.GetChild(0).GetComponent<Text>().color = Color.white;

            RectTransform textRect = gameObject.transform.GetChild(0).GetComponent<RectTransform>();
            textRect.offsetMax = new Vector2(0, 0);

            gameObject.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "";

            for (int i = 0; i < ChipContainer.transform.childCount; i++) {
                Destroy(ChipContainer.transform.GetChild(i).gameObject);
            }

            chipValue = 0;
            UIManager.Instance.seatBetDict.Remove(seat);

            RefreshSuggestionBox();

            betHistory.Clear();
            lastBet = 0;

            // The bet-editing buttons are disabled only once no seat on the board holds a bet.
            if (UIManager.Instance.seatBetDict.Count <= 0) {
                UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.REMOVE, false);
                UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.CLEAR, false);
                UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.DOUBLE, false);
            }
        }

        /// <summary>
        /// Reverses the last increment. With history [10, 15] and lastBet 25, it pops 15, sets
        /// lastBet to 10, and redraws with the restored total chip without recording it. If the
        /// history becomes empty, the seat is cleared.
        /// </summary>
        public void OnUndo(int chip) {
            int curBet = betHistory.LastOrDefault();
            betHistory.RemoveLast();
            Debug.Log("OnUndo curBet: " + curBet);
            lastBet -= curBet;
            valueUpdates(chip, true);

            if (betHistory.Count <= 0) {
                clear();
                UIManager.Instance.seatBetDict.Remove(seat);
            }
        }


        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
            }
            else if (eventData.button == PointerEventData.InputButton.Middle)
            {
            }
            else if (eventData.button == PointerEventData.InputButton.Right)
            {
                AudioManager.Instance.PlayMusic(Music.UNDO);

                int betValueToSend = 0;
                if (betHistory.Count > 0)
                {
                    // Sends the last increment, not the seat total, so the removal matches what
                    // OnUndo will pop.
                    betValueToSend = betHistory.LastOrDefault();
                    UIManager.Instance.SendClearSingleBetRequest(betValueToSend, seat, false);
                }

            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {

        }

        /// <summary>
        /// Fills the shared info panel with this seat's stake and potential win, placing it beside
        /// the button.
        /// </summary>
        void RefreshSuggestionBox()
        {
            Vector3 offsetPos;

            offsetPos = new Vector3(0.5f, 0.7f, 0);
            GameObject curBetSlotInfoUI = UIManager.Instance.betSlotInfoUI;

            // Seats with three-character names use the right-hand panel, offset to the left of the
            // button.
            if (seat.Length == 3)
            {
                offsetPos = new Vector3(-0.5f, 0.7f, 0);
                curBetSlotInfoUI = UIManager.Instance.betSlotInfoRUI;
            }

            if (curBetSlotInfoUI != null)
            {

                int chipValue = 0;
                bool present = false;
                if (UIManager.Instance.seatBetDict.ContainsKey(seat))
                {
                    present = true;
                    chipValue = UIManager.Instance.seatBetDict[seat];
                }

                // The payout ratio is keyed by the seat name's length. A stake of 20 with a ratio
                // of 5 shows 100 as the win. If there is no ratio for that length, the panel is
                // left untouched.
                if (gameController.betPriceMap.ContainsKey(seat.Length))
                {
                    int ratio = gameController.betPriceMap[seat.Length];

                    curBetSlotInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = seat;
                    curBetSlotInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = chipValue.ToString();
                    curBetSlotInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = (chipValue * ratio).ToString();
                    // This method can only activate the panel, never hide it, and it does so only
                    // for a positive recorded stake while onMouseOver is set.
                    if (chipValue > 0 && present && onMouseOver)
                    {
                        curBetSlotInfoUI.SetActive(true);
                    }
                    curBetSlotInfoUI.transform.position = transform.position + offsetPos;

                }
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }
    }
}
