using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace HR1
{
    /// <summary>
    /// Betting spot of one horse, named by its seat. Child indexes are fixed: 0 is the value chip
    /// (an Image with the amount in its child 0 Text) and 1 the InputField.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class Button_TZ : MonoBehaviour, IPointerClickHandler
    {
        [HideInInspector]
        public string seat;
        public int betButtonValue = 0;
        private int lastBet = 0;

        private GameTez gameS { get { return transform.GetComponentInParent<GameTez>(); } }
        /// <summary>
        /// The amount added by each bet, in order, so that undo takes back exactly the last one.
        /// </summary>
        public LinkedList<int> betHistory { get; set; }
        private Image valueChip { get { return transform.GetChild(0).GetComponent<Image>(); } }
        private Text valueTxt { get { return transform.GetChild(0).GetChild(0).GetComponent<Text>(); } }
        private InputField inputField { get { return transform.GetChild(1).GetComponent<InputField>(); } }

        /// <summary>
        /// Must run before any click or undo, because betHistory is created here. Adds this spot
        /// to GameTez.betButtons, which the game empties before it inits the spots again.
        /// </summary>
        public void InitButton()
        {
            seat = gameObject.name;
            GameTez.betButtons.Add(this);
            betHistory = new LinkedList<int>();
            Button button = GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(ButtonClick);
        }

        internal void Reset()
        {
            DisableInputField();
        }

        public void DisableInputField()
        {
            if (betButtonValue > 0)
            {
                valueChip.enabled = true;
            }
            else
            {
                valueTxt.text = string.Empty;
            }
            if (inputField) inputField.gameObject.SetActive(false);
        }

        public void ButtonClick()
        {
            gameS.SendBetRequest(seat, gameS.OnError);
            gameS.PlayMusic(Music.BUTTON);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Right-click undoes the most recent bet. It does nothing when no bet is in the
            // history.
            if (eventData.button == PointerEventData.InputButton.Right && betHistory != null && betHistory.Count > 0)
            {
                gameS.PlayMusic(Music.UNDO);
                gameS.SendClearSingleBetRequest(betHistory.LastOrDefault(), seat, false);
            }
        }

        /// <summary>
        /// chip is the seat's amount after the undo. The history entry is removed here, so the
        /// undo does not add it again. Once the history is empty, the spot is cleared.
        /// </summary>
        public void OnUndo(int chip)
        {
            int lastValue = betHistory.LastOrDefault();
            if (betHistory.Count > 0)
            {
                betHistory.RemoveLast();
            }
            lastBet -= lastValue;
            ValueUpdates(chip, true);
            if (betHistory.Count <= 0)
            {
                gameS.seatBetDict.Remove(seat);
                Clear();
            }
        }

        /// <summary>
        /// chip is the seat's whole amount. A positive amount shows it and enables Clear, Double and
        /// Bet; 0 clears the spot.
        /// </summary>
        public void ValueUpdates(int chip, bool undo = false)
        {
            betButtonValue = chip;
            if (chip > 0)
            {
                if (inputField) inputField.text = chip.ToString();
                valueTxt.text = chip.ToString();
                valueChip.enabled = true;
                if (!undo)
                {
                    // The history stores the amount added each time. For example, raising 10 to 25
                    // stores 15.
                    betHistory.AddLast(chip - lastBet);
                    lastBet = chip;
                }
                BetButtonChipUpdate();
                gameS.EnablePlayButton(GameUtils.ButtonType.DOUBLE, true);
                gameS.EnablePlayButton(GameUtils.ButtonType.BET, true);
                gameS.EnablePlayButton(GameUtils.ButtonType.CLEAR, true);
            }
            else
            {
                Clear();
            }
        }

        /// <summary>
        /// Resets all bet state for this spot. Once no spot holds a bet, Clear, Double and Bet are
        /// disabled.
        /// </summary>
        internal void Clear()
        {
            betButtonValue = 0;
            gameS.seatBetDict.Remove(seat);
            valueChip.enabled = false;
            valueTxt.text = string.Empty;
            if (betHistory != null) betHistory.Clear();
            lastBet = 0;
            if (gameS.seatBetDict.Count <= 0)
            {
                gameS.EnablePlayButton(GameUtils.ButtonType.CLEAR, false);
                gameS.EnablePlayButton(GameUtils.ButtonType.DOUBLE, false);
                gameS.EnablePlayButton(GameUtils.ButtonType.BET, false);
            }
        }

        /// <summary>
        /// The chip shown is the last one whose value does not exceed the amount. With chips of 10,
        /// 50 and 100, 75 shows the 50 chip.
        /// </summary>
        private void BetButtonChipUpdate()
        {
            foreach (BetChip_TZ chip in gameS.betChipsController.betChips)
            {
                if (betButtonValue >= chip.chipValue)
                {
                    valueChip.sprite = chip.GetComponent<Image>().sprite;
                }
            }
        }

        private void OnDestroy()
        {
            if (betHistory != null) betHistory.Clear();
            GameTez.betButtons.Remove(this);
        }
    }
}
