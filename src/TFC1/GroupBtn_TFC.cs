/*
 * Lets the player bet on a group spot that spans several seat buttons, whose object names are
 * listed in ConnectButtons. A left click sends a bet request through the parent GameTFC, and a
 * right click builds a dictionary of seat amounts and sends an undo request. ValueUpdates and
 * OnUndo take the resulting chip total, record each step's difference in betHistory and switch the
 * game buttons on or off. The component adds itself to the static GameTFC.grpBetButtons list in
 * Start and removes itself in OnDestroy. It reads the game's seatBetDict and groupBetDict to
 * decide undo amounts, button states and whether a win total counts.
 */
namespace TFC1
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class GroupBtn_TFC : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        /// <summary>
        /// Undo sends the last entry of this list for each connected seat, and GetTotalWinAmt adds
        /// up all of its entries. This class never appends to it.
        /// </summary>
        [HideInInspector]
        public List<int> chipValueHistory = new List<int>();
        public bool isButtonGroup;
        [Header("Buttons")]
        public string[] ConnectButtons;
        public GroupBetType _groupBetTypes;

        public int ChipValue { get; set; }

        /// <summary>
        /// Each access searches up the hierarchy again with GetComponentInParent, so the button
        /// must sit under a GameTFC object.
        /// </summary>
        private GameTFC gameS
        {
            get
            {
                return GetComponentInParent<GameTFC>();
            }
        }

        public GameObject valueChipG { get; set; }

        /// <summary>
        /// Running total at the moment of the last click or accepted update. ValueUpdates measures
        /// each new total against it.
        /// </summary>
        private int lastBet = 0;

        public string seat;
        public bool row;
        public int tab;
        public bool isGroupbet = false;
        public int[] childBetValue;
        public int GroupbetCount = 0;

        /// <summary>
        /// Holds the difference each accepted update added, oldest first. OnUndo pops from the end.
        /// </summary>
        public LinkedList<int> betHistory { get; set; }

        private int[] childValues;
        public int temp;
        public int totalWinAmt;

        private void Start()
        {
            // This array is created here, so Undo, clearV and GetTotalWinAmt all need Start to
            // have run first.
            childBetValue = new int[ConnectButtons.Length];
            GroupbetCount = 0;
            chipValueHistory.Clear();
            seat = this.name;
            betHistory = new LinkedList<int>();

            GameTFC.grpBetButtons.Add(this);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (isButtonGroup)
            {
                GetComponent<Image>().enabled = true;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (isButtonGroup)
            {
                GetComponent<Image>().enabled = false;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Right click undoes and left click bets. Any other button does nothing.
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                Undo();
            }
            else if (eventData.button == PointerEventData.InputButton.Left)
            {
                ClickBtn();
            }
        }

        private void ClickBtn()
        {
            gameS.PlayMusic(Music.BUTTON);
            // The running total is stored in lastBet before the request, so the delta recorded in
            // ValueUpdates is measured against it.
            lastBet = ChipValue;

            // The request carries the fixed value 2, the row flag, the tab and this object's name.
            // OnError is called only if the request fails.
            gameS.SendBetArrayRequest(2, row, tab, this.name, OnError);
        }

        private void OnError(Exception e)
        {
            string msg = string.Empty;

            // Exceptions of any other type leave msg as string.Empty.
            if (e is NotEnoughCoinsException)
            {
                msg = Constants_TFC.NOT_ENOUGH_POINTS;
            }
            else if (e is MaxLimitReachedException)
            {
                msg = Constants_TFC.MAX_LIMIT_REACHED;
            }

            gameS.UpdateStatusMsg(msg);
        }



        private void Undo()
        {
            gameS.PlayMusic(Music.UNDO);
            Dictionary<string, int> curSeatChipDict = new Dictionary<string, int>();

            // Both counters stop at zero instead of going negative.
            if (GroupbetCount > 0)
            {
                GroupbetCount--;

            }

            for (int i = 0; i < childBetValue.Length; i++)
            {
                if (childBetValue[i] > 0)
                {
                    childBetValue[i]--;
                }
            }

            // With history present, every connected seat that has a seat bet is sent the same last
            // history value. That entry is then removed once, after the loop. For example, history
            // [10, 20] with three bet seats sends 20 for each seat and leaves [10].
            if (chipValueHistory.Count > 0)
            {
                foreach (string child in ConnectButtons)
                {
                    if (gameS.seatBetDict.ContainsKey(child))
                    {
                        Button_TFC b = null;
                        // Each connected name must resolve to an active GameObject, because
                        // GameObject.Find is dereferenced directly.
                        if (GameObject.Find(child).GetComponent<Button_TFC>())
                        {
                            b = GameObject.Find(child).GetComponent<Button_TFC>();
                            b.groupBetCount--;

                            UpdateTotalAmount();
                        }

                        int value = chipValueHistory[chipValueHistory.Count - 1];
                        // Dictionary.Add throws on a repeated key, so ConnectButtons must not list
                        // the same name twice.
                        curSeatChipDict.Add(child, value);
                    }
                }

                chipValueHistory.RemoveAt(chipValueHistory.Count - 1);
            }
            else
            {
                foreach (string child in ConnectButtons)
                {
                    if (gameS.seatBetDict.ContainsKey(child))
                    {
                        Button_TFC b = null;
                        if (GameObject.Find(child).GetComponent<Button_TFC>())
                        {
                            b = GameObject.Find(child).GetComponent<Button_TFC>();
                            b.groupBetCount--;

                            UpdateTotalAmount();
                        }

                        // Without group history, the seat's own last betHistory entry is used, or
                        // 0 if that history is empty. This line needs a Button_TFC to have been
                        // found above.
                        int value = b.betHistory.LastOrDefault();

                        curSeatChipDict.Add(child, value);
                    }
                }
            }

            isGroupbet = false;
            // The request is sent even if no connected seat had a bet, in which case the
            // dictionary is empty.
            gameS.SendUndoGroupBetRequest(curSeatChipDict);
        }

        /// <summary>
        /// Resets this group's totals and history and drops it from groupBetDict. If no seat or
        /// group bets remain, it turns off Clear, Double and Bet, and turns on Repeat only when a
        /// previous round's bet is stored.
        /// </summary>
        public void Clear()
        {
            GroupbetCount = 0;
            clearV();

            gameS.groupBetDict.Remove(this.name);
            ChipValue = 0;
            betHistory.Clear();
            lastBet = 0;
            UpdateTotalAmount();

            if (gameS.seatBetDict.Count <= 0 && gameS.groupBetDict.Count <= 0)
            {
                gameS.EnableGameButtons(GameUtils.ButtonType.CLEAR, false);
                gameS.EnableGameButtons(GameUtils.ButtonType.DOUBLE, false);
                gameS.EnableGameButtons(GameUtils.ButtonType.BET, false);

                if (gameS.previousBet.Count > 0 || gameS.previousGroupBet.Count > 0)
                {
                    gameS.EnableGameButtons(GameUtils.ButtonType.REPEAT, true);
                }
                else
                {
                    gameS.EnableGameButtons(GameUtils.ButtonType.REPEAT, false);
                }
            }
        }

        public void OnUndo(int chip)
        {
            // RemoveLast throws on an empty list, so this method must only be called while
            // betHistory has an entry.
            int value = betHistory.LastOrDefault();
            betHistory.RemoveLast();
            lastBet -= value;

            // Passing undo as true stops ValueUpdates from recording the reduced total as a new
            // step.
            ValueUpdates(chip, true);

            if (betHistory.Count <= 0)
            {
                Clear();
                gameS.groupBetDict.Remove(gameObject.name);
            }
        }

        /// <summary>
        /// The chip argument is the new total for this group, not an increment. A total of zero or
        /// less clears the group.
        /// </summary>
        public void ValueUpdates(int chip, bool undo = false)
        {
            ChipValue = chip;

            if (chip > 0)
            {
                BetButtonChipUpdate();

                if (!undo)
                {
                    // For example, lastBet 10 and chip 30 record a step of 20, and lastBet becomes
                    // 30.
                    int value = chip - lastBet;
                    betHistory.AddLast(value);
                    lastBet = chip;
                }

                gameS.EnableGameButtons(GameUtils.ButtonType.DOUBLE, true);
                gameS.EnableGameButtons(GameUtils.ButtonType.CLEAR, true);
                gameS.EnableGameButtons(GameUtils.ButtonType.BET, true);
            }
            else
            {
                Clear();
            }
        }

        public void clearV()
        {
            for (int i = 0; i < childBetValue.Length; i++)
            {
                childBetValue[i] = 0;

            }

            chipValueHistory.Clear();
        }

        private void BetButtonChipUpdate()
        {

        }

        public void UpdateTotalAmount()
        {
            BetButtonChipUpdate();
        }

        /// <returns>The total win amount.</returns>
        public int GetTotalWinAmt()
        {
            // The result is the sum of chipValueHistory, but only when every checked seat has a
            // positive seat bet and GroupbetCount is above zero. Otherwise it is 0. For example,
            // history [10, 20] gives 30.
            totalWinAmt = 0;
            childValues = childBetValue;

            if (childValues.Length > 0)
            {
                // After the loop, temp holds the smallest entry in childBetValue.
                temp = childValues[0];

                foreach (int i in childValues)
                {
                    if (i < temp)
                    {
                        temp = i;
                    }
                }
            }

            if (hasAllConnectbuttons())
            {
                if (GroupbetCount > 0)
                {
                    foreach (int c in chipValueHistory)
                    {
                        totalWinAmt += c;
                    }
                }
                else
                {
                    totalWinAmt = 0;
                }
            }
            else
            {
                totalWinAmt = 0;
            }
            return totalWinAmt;
        }

        /// <summary>
        /// A row group checks its first three connected names, and any other group checks its first
        /// four. ConnectButtons must therefore have at least that many entries. The method is true
        /// only when every checked name is in seatBetDict with a value above zero.
        /// </summary>
        private bool hasAllConnectbuttons()
        {
            bool allHaveBets = false;
            if (row)
            {
                int seatBet0;
                // TryGetValue leaves 0 for a missing name, and the ContainsKey test below rejects
                // that case anyway.
                gameS.seatBetDict.TryGetValue(ConnectButtons[0], out seatBet0);
                int seatBet1;
                gameS.seatBetDict.TryGetValue(ConnectButtons[1], out seatBet1);
                int seatBet2;
                gameS.seatBetDict.TryGetValue(ConnectButtons[2], out seatBet2);

                if (gameS.seatBetDict.ContainsKey(ConnectButtons[0]) && gameS.seatBetDict.ContainsKey(ConnectButtons[1]) && gameS.seatBetDict.ContainsKey(ConnectButtons[2]))
                {
                    if (seatBet0 > 0 && seatBet1 > 0 && seatBet2 > 0)
                    {
                        allHaveBets = true;
                    }
                    else
                    {
                        allHaveBets = false;
                    }
                }
                else
                {
                    allHaveBets = false;
                }
            }
            else
            {

                int seatBet0;
                gameS.seatBetDict.TryGetValue(ConnectButtons[0], out seatBet0);
                int seatBet1;
                gameS.seatBetDict.TryGetValue(ConnectButtons[1], out seatBet1);
                int seatBet2;
                gameS.seatBetDict.TryGetValue(ConnectButtons[2], out seatBet2);
                int seatBet3;
                gameS.seatBetDict.TryGetValue(ConnectButtons[3], out seatBet3);

                if (gameS.seatBetDict.ContainsKey(ConnectButtons[0]) && gameS.seatBetDict.ContainsKey(ConnectButtons[1]) && gameS.seatBetDict.ContainsKey(ConnectButtons[2])
                    && gameS.seatBetDict.ContainsKey(ConnectButtons[3]))
                {
                    if (seatBet0 > 0 && seatBet1 > 0 && seatBet2 > 0 && seatBet3 > 0)
                    {
                        allHaveBets = true;
                    }
                    else
                    {
                        allHaveBets = false;
                    }
                }
                else
                {
                    allHaveBets = false;
                }

            }
            return allHaveBets;
        }

        public void ClearPlay(bool enable)
        {
        }

        void OnDestroy()
        {
            // betHistory is created only in Start, so it is still null if the object is destroyed
            // before Start runs.
            if (betHistory != null)
                betHistory.Clear();

            GameTFC.grpBetButtons.Remove(this);
        }

        public enum GroupBetType
        {
            AH, AS, AD, AC, AJ, AQ, AK, AA, AT, AN
        }
    }
}
