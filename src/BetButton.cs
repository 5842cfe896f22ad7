/*
 * Turns one table cell into a bet button. Its object name is the seat, a click sends a bet request
 * for that seat, and confirmed bets show on a chip placed in one of several UI containers.
 * valueUpdates takes each confirmed seat total and stores the increment in betHistory; Undo and
 * OnUndo walk that history back, and clear resets the cell and removes it from UIManager's seat
 * dictionary. Hovering highlights the cell and the chip label, and a right click undoes every bet
 * on the seat and refunds the balance. The class shares bet dictionaries, the in-play total and
 * the current chip with UIManager, and the balance with GameController.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sfs2X.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Aptitude;

public class BetButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    /// <summary>
    /// Per-bet increments for this seat, oldest first. Their sum is the seat's current total, and
    /// undo pops from the end.
    /// </summary>
    public LinkedList<int> betHistory = new LinkedList<int>();

    public bool red;

    [HideInInspector]
    public string seat;
    private GameController gameController;
    /// <summary>
    /// Last confirmed total for the seat. valueUpdates subtracts it from the next total to get the
    /// increment it stores in betHistory.
    /// </summary>
    private int lastBet = 0;
    public GameObject chipV;

    public int ChipValue { get; set; }

    void Start()
    {
        gameController = GameController.Instance;
        transform.GetChild(0).SetParent(transform);
        // Zeroing both offsets makes the child's rect match its anchors exactly.
        transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        // The object name is also the seat identifier used in bet requests, in seatBetDict and
        // when BetChip finds this button.
        seat = name;

        // A chip is created up front only when a game object exists. Otherwise updateChip creates
        // it on first hover or clear.
        if (UIManager.Instance.game)
        {
            chipV = Instantiate(UIManager.Instance.betChipPrefab);
            chipV.transform.GetComponent<BetChip>().seatNo = seat;
            chipV.transform.GetComponent<BetChip>().seat = true;
            chipV.transform.SetParent(transform);
            chipV.transform.SetAsLastSibling();
            chipV.transform.localScale = new Vector3(1f, 1f, 1f);
            chipV.transform.localPosition = new Vector3(0f, 0f, 0f);

            // The chip starts hidden and is shown by valueUpdates once a bet total is positive.
            chipV.gameObject.SetActive(false);
            // Seats 0 and 37 go to the shared buttonContainer. Seats 1–12, 13–24 and 25–36 go to a
            // child named with a leading space and the seat in parentheses under the left, mid or
            // right container; seat 14, for example, is looked up as " (14)" under the mid
            // container. Any other name leaves the chip under this button.
            switch (seat)
            {
                case "37":
                case "0":
                    chipV.transform.parent = UIManager.Instance.buttonContainer;
                    break;
                case "1":
                case "2":
                case "3":
                case "4":
                case "5":
                case "6":
                case "7":
                case "8":
                case "9":
                case "10":
                case "11":
                case "12":
                    {
                        Transform parent = UIManager.Instance.leftButtonContainer.transform.Find(" (" + seat + ")");
                        chipV.transform.SetParent(parent);
                    }
                    break;
                case "13":
                case "14":
                case "15":
                case "16":
                case "17":
                case "18":
                case "19":
                case "20":
                case "21":
                case "22":
                case "23":
                case "24":
                    {
                        Transform parent = UIManager.Instance.midButtonContainer.transform.Find(" (" + seat + ")");
                        chipV.transform.SetParent(parent);
                    }
                    break;
                case "25":
                case "26":
                case "27":
                case "28":
                case "29":
                case "30":
                case "31":
                case "32":
                case "33":
                case "34":
                case "35":
                case "36":
                    {
                        Transform parent = UIManager.Instance.rightButtonContainer.transform.Find(" (" + seat + ")");
                        chipV.transform.SetParent(parent);
                    }
                    break;
            }
        }

        // Left clicks reach numberSelection through the Button. The parent image is the hover
        // highlight and starts off.
        GetComponent<Button>().onClick.AddListener(numberSelection);
        transform.parent.GetComponent<Image>().enabled = false;
    }

    /// <summary>
    /// Builds and places the chip the same way as Start, but without checking for a game. It runs
    /// when chipV is missing at hover or clear time.
    /// </summary>
    void updateChip()
    {
        chipV = Instantiate(UIManager.Instance.betChipPrefab);
        chipV.transform.GetComponent<BetChip>().seatNo = seat;
        chipV.transform.GetComponent<BetChip>().seat = true;
        chipV.transform.SetParent(transform);
        chipV.transform.SetAsLastSibling();
        chipV.transform.localScale = new Vector3(1f, 1f, 1f);
        chipV.transform.localPosition = new Vector3(0f, 0f, 0f);

        chipV.gameObject.SetActive(false);
        switch (seat)
        {
            case "0":
            case "37":
                chipV.transform.parent = UIManager.Instance.buttonContainer;
                break;
            case "1":
            case "2":
            case "3":
            case "4":
            case "5":
            case "6":
            case "7":
            case "8":
            case "9":
            case "10":
            case "11":
            case "12":
                {
                    Transform parent = UIManager.Instance.leftButtonContainer.transform.Find(" (" + seat + ")");
                    chipV.transform.SetParent(parent);
                }
                break;
            case "13":
            case "14":
            case "15":
            case "16":
            case "17":
            case "18":
            case "19":
            case "20":
            case "21":
            case "22":
            case "23":
            case "24":
                {
                    Transform parent = UIManager.Instance.midButtonContainer.transform.Find(" (" + seat + ")");
                    //override anything default that might be there.
                    chipV.transform.SetParent(parent);
                }
                break;
            case "25":
            case "26":
            case "27":
            case "28":
            case "29":
            case "30":
            case "31":
            case "32":
            case "33":
            case "34":
            case "35":
            case "36":
                {
                    Transform parent = UIManager.Instance.rightButtonContainer.transform.Find(" (" + seat + ")");
                    chipV.transform.SetParent(parent);
                }
                break;
        }
    }

    /// <summary>
    /// Searched again on every access. It returns null if the button is not under a GameR.
    /// </summary>
    private GameR gameS
    {
        get
        {
            return GetComponentInParent<GameR>();
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {

        // Shows the highlight and the chip's value popup; OnPointerExit hides both and clears the
        // split indicator text.
        transform.parent.GetComponent<Image>().enabled = true;
        if (chipV)
        {
            if (chipV.activeSelf)
            {

                chipV.transform.GetComponent<BetChip>().ShowUndo();
            }
        }
        else
        {
            updateChip();
        }
        UIManager.Instance.SplitIndicatorTxtUpdate(ButtonSplits.Single1);

        chipV.GetComponent<BetChip>().chipHighLightTxt.transform.parent.gameObject.SetActive(true);

    }

    public void OnPointerExit(PointerEventData eventData)
    {

        transform.parent.GetComponent<Image>().enabled = false;

        UIManager.Instance.SplitIndicatorTxtUpdate(string.Empty);
        chipV.GetComponent<BetChip>().chipHighLightTxt.transform.parent.gameObject.SetActive(false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only the right button acts here, so a right click refunds the whole seat instead of
        // placing a bet.
        if (eventData.button == PointerEventData.InputButton.Right)
        {

            Undo();
            AudioManager.Instance.PlayMusic(Music.UNDO);
        }
    }

    public void numberSelection()
    {
        AudioManager.Instance.PlayMusic(Music.BUTTON);
        // The object name goes to UIManager as the seat, and failures come back through OnError.
        UIManager.Instance.SendBetRequest(gameObject.name, OnError);
    }

    public void OnError(Exception e)
    {
        // Exceptions other than the two known types leave message empty, so the status line is
        // cleared instead of showing an error.
        string message = string.Empty;
        GameObject game = UIManager.Instance.game;
        if (game != null)
        {
            if (e is NotEnoughCoinsException)
            {
                message = Constants.NOT_ENOUGH_POINTS;
            }
            else if (e is MaxLimitReachedException)
            {
                message = Constants.MAX_LIMIT_REACHED;
            }
            UIManager.Instance.UpdateStatusMsg(message);
        }
    }

    /// <summary>
    /// Resets the seat: removes it from seatBetDict, zeroes ChipValue, hides and blanks the chip
    /// (or creates one if missing), and drops the history and lastBet.
    /// </summary>
    public void clear()
    {
        UIManager.Instance.seatBetDict.Remove(this.seat);
        ChipValue = 0;
        if (this.chipV)
        {
            chipV.SetActive(false);
            // Child 0 of the chip is its value label.
            chipV.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
            if (chipV.GetComponent<BetChip>().chipHighLightTxt)
            {
                chipV.GetComponent<BetChip>().chipHighLightTxt.text = string.Empty;
                chipV.GetComponent<BetChip>().chipHighLightTxt.transform.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            updateChip();
        }

        // Double and Clear are turned off only when both seat and group bets are empty, so any
        // other bet on the table keeps them on.
        if (UIManager.Instance.seatBetDict.Count <= 0 && UIManager.Instance.groupBetDict.Count <= 0)
        {
            UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.DOUBLE, false);
            UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.CLEAR, false);
        }

        betHistory.Clear();
        lastBet = 0;
    }

    /// <summary>
    /// Refunds everything on the seat at once. For example, history 10, 20 gives sum 30: lastBet
    /// drops by 30, the chip is redrawn at 30 and then cleared, inPlay falls by 30 and the balance
    /// rises by 30. An empty history gives sum 0, so nothing is refunded and the seat is only
    /// cleared.
    /// </summary>
    public void Undo()
    {
        int sum = 0;
        foreach (var item in betHistory)
        {
            sum += item;
        }
        lastBet -= sum;
        valueUpdates(sum, true);
        clear();
        UIManager.Instance.inPlay -= sum;
        // The balance is restored on GameController and then pushed to the parent GameR display.
        gameController.balance += sum;
        gameS.UpdateBalance(gameController.balance);

        UIManager.Instance.UpdateInPlayChips(UIManager.Instance.inPlay);
    }

    /// <summary>
    /// When Undo Related Request Updated
    /// </summary>
    /// <param name="chip"></param>
    public void OnUndo(int chip)
    {
        // Removes the newest increment. LinkedList.RemoveLast throws on an empty list, so at least
        // one recorded bet is needed. For history 10, 20 with lastBet 30, it pops 20 and leaves
        // lastBet at 10.
        int lastNum = betHistory.LastOrDefault();
        betHistory.RemoveLast();
        lastBet -= lastNum;

        // chip is the seat's total after the undo; 0 or less sends valueUpdates to clear.
        valueUpdates(chip, true);
        if (betHistory.Count <= 0)
        {
            clear();
            UIManager.Instance.seatBetDict.Remove(this.seat);
        }
    }
    /// <summary>
    /// Takes the seat's running total, not the increment. For a new bet the increment is chip minus
    /// lastBet, so totals 10 and then 30 store 10 and 20 and leave lastBet at 30. With undo set,
    /// history is left alone; with initBet set, the Double, Clear and Repeat buttons are not
    /// changed. A chip of 0 or less clears the seat.
    /// </summary>
    public void valueUpdates(int chip, bool undo = false, bool initBet = false)
    {
        if (chip > 0)
        {
            if (!undo)
            {
                int lastNum = chip - lastBet;
                betHistory.AddLast(lastNum);
                lastBet = chip;
            }

            // The chip sprite takes the index of the selectable chip whose value equals
            // UIManager.curChip. If none matches, the sprite stays as it was.
            for (int i = 0; i < UIManager.Instance.game.GetComponent<GameR>().selectedChip.Length; i++)
            {
                if (UIManager.Instance.curChip == UIManager.Instance.game.GetComponent<GameR>().selectedChip[i].GetComponent<HoverButton>().chips)
                {
                    chipV.GetComponent<Image>().sprite = UIManager.Instance.game.GetComponent<GameR>().selectChipsSprites[i];
                }
            }

            //Change Button state in bet time
            if (!initBet)
            {
                UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.DOUBLE, true);
                UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.CLEAR, true);
                UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.REPEAT, false);
            }

            chipV.SetActive(true);
            chipV.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();
            chipV.GetComponent<BetChip>().chipHighLightTxt.text = chip.ToString();

            // The value popup shows for three seconds, and only while lastBet is positive.
            if (lastBet > 0)
            {
                chipV.GetComponent<BetChip>().EnableChipHighlightValue();
            }
        }
        else
        {
            clear();
        }
    }

    private void OnDestroy()
    {
        if (betHistory != null)
        {
            betHistory.Clear();
        }
        // Removes this button from GameManager.clearBtnR.
        GameManager.clearBtnR.Remove(this);
    }

}
