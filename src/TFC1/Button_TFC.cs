/*
 * Drives one bet spot on the table. InitButton registers the button in the shared
 * GameTFC.betButtons list and wires a left click to ask the game for a bet on this seat.
 * ValueUpdates takes a new total for the seat, records the change as a step in betHistory, and
 * updates the chip, the text and the game buttons. A right click undoes the newest step: it first
 * reverses any group-button count that step came from, then asks the game to clear that amount,
 * and OnUndo pops the step and shows the lower total. Clear wipes all bet state.
 */
using UnityEngine;
using UnityEngine.UI;
using Aptitude;

using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;

namespace TFC1
{
    [RequireComponent(typeof(Button))]
    public class Button_TFC : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [HideInInspector]
        public string seat;
        public int betButtonValue = 0;
        /// <summary>
        /// Running total that matches the steps in betHistory; each new total minus this value
        /// gives the next step.
        /// </summary>
        private int lastBet = 0;
        // for group bets
        public int groupBetCount = 0;
        /// <summary>
        /// One entry per bet, in the same order: "S" for a direct click, otherwise the name of the
        /// group button object. Undo reads it back by position through groupBetCount and removes it.
        /// </summary>
        public List<string> parentName = new List<string>();
        public bool lastbetGroup;

        private enum ButtonState
        {
            NORMAL, BET, WIN
        }
        private GameTFC gameS { get { return transform.GetComponentInParent<GameTFC>(); } }
        /// <summary>
        /// Holds the change each bet made, not the totals: totals of 10 and then 30 give steps of
        /// 10 and 20.
        /// </summary>
        public LinkedList<int> betHistory { get; set; }
        /// <summary>
        /// Must reference an object with an Image and a child Text before ValueUpdates or
        /// DisableInputField run; nothing in this class assigns it.
        /// </summary>
        public GameObject valueChipG { get; set; }
        /// <summary>
        /// Child indices used throughout: 1 is shown while a bet stands, 2/0 is the input field, 3
        /// the highlight, 4 the chip image with its text, 5 the win panel.
        /// </summary>
        private InputField inputField { get { return transform.GetChild(2).GetChild(0).GetComponent<InputField>(); } }

        private void OnEnable()
        {

        }
        public void InitButton()
        {
            DisableHighlight();
            DisableWinPanel();
            seat = gameObject.name;
            // The static list is shared by every button; OnDestroy removes this entry again.
            GameTFC.betButtons.Add(this);
            betHistory = new LinkedList<int>();
            transform.GetComponent<Button>().onClick.AddListener(ButtonClick);
            UpdateState(ButtonState.NORMAL);
        }

        private void SendBetRequest(string chipData)
        {
            // Non-empty text is read with int.Parse, so it must be a plain whole number. Empty
            // text clears the seat's stored bet or, if the seat has none, just resets the button
            // locally.
            if (chipData.Length > 0)
            {

                int value = int.Parse(chipData);
                gameS.SendBetRequest(seat, value, OnError);
            }
            else
            {
                if (gameS.seatBetDict.ContainsKey(seat))
                {
                    gameS.SendClearSingleBetRequest(gameS.seatBetDict[seat], seat, false);
                }
                else
                {
                    Clear();
                }
            }
        }
        public void DisableInputField()
        {
            if (betButtonValue > 0)
            {
                transform.GetChild(4).GetComponent<Image>().enabled = true;
                valueChipG.transform.GetChild(0).GetComponent<Text>().enabled = true;
            }
            else
            {
                valueChipG.transform.GetChild(0).GetComponent<Text>().enabled = true;
                transform.GetChild(4).GetChild(0).GetComponent<Text>().text = string.Empty;
            }
            if (inputField) inputField.gameObject.SetActive(false);
        }
        public void OnError(System.Exception e)
        {
            if (inputField != null)
            {
                // Drops the last typed character after a rejected bet, so "125" goes back to "12";
                // a single character is kept.
                if (inputField.text.Length > 1)
                {
                    inputField.text = inputField.text.Substring(0, inputField.text.Length - 1);
                }
            }
            // Only these two errors show a status message; any other exception shows nothing.
            if (e is NotEnoughCoinsException)
            {
                gameS.UpdateStatusMsg(Constants_TFC.NOT_ENOUGH_POINTS);
            }
            else if (e is MaxLimitReachedException)
            {
                gameS.UpdateStatusMsg(Constants_TFC.MAX_LIMIT_REACHED);
            }
        }

        private void UpdateState(ButtonState buttonState)
        {
            switch (buttonState)
            {
                case ButtonState.NORMAL:
                    break;
                case ButtonState.BET:
                    break;
            }
        }

        internal void Reset()
        {
            DisableInputField();
        }
        public void ButtonClick()
        {
            int steps = betHistory.Count;
            gameS.SendBetRequest(seat, OnError);
            gameS.PlayMusic(Music.BUTTON);

            // Counted only when the bet went through and added a step to the history.
            if (betHistory.Count > steps)
            {
                groupBetCount++;
                parentName.Add("S");
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Only a right click with at least one recorded step undoes anything.
            if (eventData.button == PointerEventData.InputButton.Right && betHistory.Count > 0)
            {
                if (parentName.Count > 0 && groupBetCount > 0)
                {
                    // Decrementing first turns the count into the index of the newest parentName
                    // entry: with 3 entries, index 2 is read and then removed.
                    groupBetCount--;
                    if (parentName[groupBetCount] != "S")
                    {
                        // GameObject.Find looks the group button up by name, so that name must
                        // belong to one active object.
                        var GroupBtnS = GameObject.Find(parentName[groupBetCount]).GetComponent<GroupBtn_TFC>();
                        if (GroupBtnS.row)
                        {
                            // Row groups index their per-child counts by the seat's first digit,
                            // and other groups by the second: for seat "34" that is 3 or 4.
                            if (GroupBtnS.childBetValue[int.Parse(seat.Substring(0, 1))] > 0)
                            {

                                GroupBtnS.childBetValue[int.Parse(seat.Substring(0, 1))]--;
                                if (GroupBtnS.chipValueHistory.Count > 0)
                                {
                                    GroupBtnS.chipValueHistory.RemoveAt(GroupBtnS.chipValueHistory.Count - 1);
                                }
                            }
                            GroupBtnS.UpdateTotalAmount();
                        }
                        else
                        {
                            if (GroupBtnS.childBetValue[int.Parse(seat.Substring(1, 1))] > 0)
                            {

                                GroupBtnS.childBetValue[int.Parse(seat.Substring(1, 1))]--;
                                if (GroupBtnS.chipValueHistory.Count > 0)
                                {
                                    GroupBtnS.chipValueHistory.RemoveAt(GroupBtnS.chipValueHistory.Count - 1);
                                }
                            }
                            GroupBtnS.UpdateTotalAmount();
                        }
                        gameS.UpdateTotalBalanceGroup();
                    }

                    parentName.RemoveAt(groupBetCount);
                }

                gameS.PlayMusic(Music.UNDO);
                // The history is known to be non-empty here, so this clears the amount of a real
                // step rather than the default 0.
                gameS.SendClearSingleBetRequest(betHistory.LastOrDefault(), seat, false);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }
        public void OnUndo(int chip)
        {
            // Example: with steps 10 and 20 and lastBet 30, undo removes 20, lastBet becomes 10,
            // and the chip total is shown without adding a step.
            int lastValue = betHistory.LastOrDefault();
            betHistory.RemoveLast();
            lastBet -= lastValue;
            ValueUpdates(chip, true);
            // When the last step is gone, the seat leaves seatBetDict and the button is fully
            // reset.
            if (betHistory.Count <= 0)
            {
                gameS.seatBetDict.Remove(seat);
                Clear();
            }
        }
        public void ValueUpdates(int chip, bool undo = false)
        {
            betButtonValue = chip;

            if (chip > 0)
            {
                inputField.text = chip.ToString();
                valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();
                valueChipG.GetComponent<Image>().enabled = true;
                transform.GetChild(1).gameObject.SetActive(true);
                transform.GetChild(4).GetComponent<Image>().enabled = true;
                transform.GetChild(4).GetChild(0).GetComponent<Text>().text = chip.ToString();
                // Undo passes true, so showing the lower total does not record a new step.
                if (!undo)
                {
                    int delta = chip - lastBet;
                    betHistory.AddLast(delta);
                    lastBet = chip;
                }
                BetButtonChipUpdate();
                gameS.EnableGameButtons(GameUtils.ButtonType.DOUBLE, true);
                gameS.EnableGameButtons(GameUtils.ButtonType.BET, true);
                gameS.EnableGameButtons(GameUtils.ButtonType.CLEAR, true);
                UpdateState(ButtonState.BET);
            }
            else
            {
                // A zero or negative total is treated as no bet.
                Clear();
                UpdateState(ButtonState.NORMAL);
            }
            gameS.UpdateTotalBalanceGroup();
        }

        internal void Clear()
        {

            betButtonValue = 0;
            groupBetCount = 0;
            parentName.Clear();
            lastbetGroup = false;
            gameS.seatBetDict.Remove(seat);
            transform.GetChild(1).gameObject.SetActive(false);
            transform.GetChild(4).GetComponent<Image>().enabled = false;
            transform.GetChild(4).GetChild(0).GetComponent<Text>().text = string.Empty;
            betHistory.Clear();
            lastBet = 0;
            gameS.UpdateTotalBalanceGroup();
            UpdateState(ButtonState.NORMAL);
            // The game buttons turn off only once no seat holds a bet; evens and odds are enabled
            // at that point.
            if (gameS.seatBetDict.Count <= 0)
            {
                gameS.EnableGameButtons(GameUtils.ButtonType.CLEAR, false);
                gameS.EnableGameButtons(GameUtils.ButtonType.DOUBLE, false);
                gameS.EnableGameButtons(GameUtils.ButtonType.BET, false);
                gameS.EnableGameButtons(GameUtils.ButtonType.EVENS, true);
                gameS.EnableGameButtons(GameUtils.ButtonType.ODDS, true);
            }
        }

        private void BetButtonChipUpdate()
        {
            int value = betButtonValue;

            // The last chip in array order whose value is at or below the total wins: with 10, 50,
            // 100 in that order, 70 shows the 50 chip. A total under every chip keeps the current
            // sprite.
            for (int j = 0; j < gameS.betChipsController.betChips.Length; j++)
            {
                if (value >= gameS.betChipsController.betChips[j].chipValue)
                {
                    valueChipG.GetComponent<Image>().sprite = gameS.betChipsController.betChips[j].GetComponent<Image>().sprite;
                    transform.GetChild(4).GetComponent<Image>().sprite = gameS.betChipsController.betChips[j].GetComponent<Image>().sprite;
                }
            }
        }
        private void OnDestroy()
        {
            // Removes the entry, so the shared static list holds no destroyed button.
            if (betHistory != null) betHistory.Clear();
            GameTFC.betButtons.Remove(this);
        }
        public void ClearPlay(bool enable)
        {
            if (gameObject.transform.GetChild(4).GetChild(0).GetComponent<Text>().text == string.Empty && enable)
            {
                transform.GetChild(4).GetChild(0).GetComponent<Text>().text = string.Empty;
            }
        }
        public void ShowHighlight()
        {
            transform.GetChild(3).gameObject.SetActive(true);
            // The highlight and the win panel below each hide themselves after four seconds.
            Invoke(nameof(DisableHighlight), 4);
        }
        public void DisableHighlight()
        {
            transform.GetChild(3).gameObject.SetActive(false);
        }

        internal void ShowWinData(int totalWinAmount)
        {
            transform.GetChild(5).gameObject.SetActive(true);
            transform.GetChild(5).transform.GetChild(1).GetComponent<Text>().text = totalWinAmount.ToString();
            Invoke(nameof(DisableWinPanel), 4);
        }
        public void DisableWinPanel()
        {
            transform.GetChild(5).gameObject.SetActive(false);
        }
    }
}
