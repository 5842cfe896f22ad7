/*
 * Drives one group bet spot that spans several seat buttons named in ConnectButtons. A left click
 * asks UIManager to place the group bet, a right click builds an undo request with one entry per
 * connected seat, and hovering toggles the spot's own Image when isButtonGroup is set. Totals
 * passed to valueUpdates are stored as per-click deltas in betHistory so OnUndo can step back
 * through them. The group amount shown is the sum of chipValueHistory, and only while every
 * connected seat holds a positive entry in UIManager.seatBetDict. Each instance is listed in
 * GameManager.clearbtnCJJ from Start until OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aptitude;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GroupButtonJJ : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    /// <summary>
    /// When true, hovering shows this object's Image and leaving hides it again.
    /// </summary>
    public bool isButtonGroup;
    [Header("Buttons")] public string[] ConnectButtons;
    [Space]
    private GameController gameController;
    public GroupBetType _groupBetTypes;
   
    int lastBet = 0;
    public string seat;
    public bool row;
    public int tab;
    /// <summary>
    /// Group chip values in click order; Undo sends and removes the newest one, and GetTotalWinAmt
    /// sums them.
    /// </summary>
    public List<int> chipValueHistory=new List<int>();
    public bool isGroupbet = false;
    /// <summary>
    /// One counter per entry of ConnectButtons, sized in Start; Undo lowers each by one but never
    /// below zero, and clearV zeroes them.
    /// </summary>
    public int[] childBetValue;
    /// <summary>
    /// Undo lowers it by one but not below zero; GetTotalWinAmt reports 0 while it is zero.
    /// </summary>
    public int GroupbetCount=0;
    int[] betValues;
    public int temp;
    public int totalWinAmt;
    public enum GroupBetType
    {
        AH,
        AS,
        AD,
        AC,
        AJ,
        AQ,
        AK,
        AA,
    };

    public int ChipValue { get; set; }
    public GameObject valueChipG { get; set; }
    /// <summary>
    /// Per-click changes of the group total, oldest first; each entry is the difference
    /// valueUpdates computes against lastBet.
    /// </summary>
    public LinkedList<int> betHistory { get; set; }

    private void Start()
    {
        // Must run before Undo, clearV or GetTotalWinAmt, which all read this array.
        childBetValue = new int[ConnectButtons.Length];
        GroupbetCount = 0;
        chipValueHistory.Clear();
        
        // The GameObject name identifies this spot in bet requests and in groupBetDict.
        seat = this.name;
        gameController = GameController.Instance;
        betHistory = new LinkedList<int>();
        // Registered so the spot can be reached through GameManager.clearbtnCJJ; OnDestroy removes
        // it again.
        GameManager.clearbtnCJJ.Add(this);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hover is ignored while no UIManager exists.
        if (UIManager.Instance == null)
        {
            return;
        }

        if (isButtonGroup)
        {
            GetComponent<Image>().enabled = true;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (UIManager.Instance == null)
        {
            return;
        }

        if (isButtonGroup)
        {
            GetComponent<Image>().enabled = false;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Middle and other mouse buttons do nothing.
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            Undo();
        }
        else if (eventData.button == PointerEventData.InputButton.Left)
        {
            ClickBtn();
            AudioManager.Instance.PlayMusic(Music.BUTTON);
        }
    }

    void ClickBtn()
    {
        // Remembers the group's total before the server replies; valueUpdates later turns the new
        // total into a per-step delta.
        lastBet = ChipValue;
        // Sends row, tab and this object's name; a failed request is reported through OnError.
        UIManager.Instance.SendBetArrayRequest(2, row, tab, name, OnError);
    }

    private void OnError(Exception e)
    {
        // Any exception other than the two handled types leaves the message empty, and that empty
        // text is still passed on.
        string msg = string.Empty;

        if (e is NotEnoughCoinsException)
            msg = Constants.NOT_ENOUGH_POINTS;
        else if (e is MaxLimitReachedException)
            msg = Constants.MAX_LIMIT_REACHED;

        GameObject game = UIManager.Instance.game;
        // The status message is only shown while UIManager has a game object.
        if (game != null)
        {
            UIManager.Instance.UpdateStatusMsg(msg);
        }
    }
    
    void Undo()
    {
        AudioManager.Instance.PlayMusic(Music.UNDO);
        var bets = new SFSArray();
        
        // Counters are floored at zero, so extra undos leave them unchanged.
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
        if (chipValueHistory.Count > 0)
        {
            // Here seat is the loop variable naming a connected button, not the seat field; seats
            // missing from seatBetDict get no entry.
            foreach (var seat in ConnectButtons)
            {
                if (UIManager.Instance.seatBetDict.ContainsKey(seat))
                {
                    ButtonJJ button = null;
                    // GameObject.Find must return the seat's object here or GetComponent throws; a
                    // ButtonJJ found there loses one group count and drops this group from its
                    // parentName.
                    if (GameObject.Find(seat).GetComponent<ButtonJJ>())
                    {
                        button = GameObject.Find(seat).GetComponent<ButtonJJ>();
                        button.groupBetCount--;
                        button.parentName.Remove(name);
                        // The group total is redrawn after each seat change, so this can run
                        // several times in one undo.
                        UpdateTotalAmount();
                    }
                    // Every seat in this pass receives the same newest group chip value.
                    int btnValue = chipValueHistory[chipValueHistory.Count - 1];
                    var bet = new SFSObject();
                    bet.PutText("seat", seat);
                    bet.PutInt("bet", btnValue);
                    bets.AddSFSObject(bet);
                }
            }
            // Removed only after the loop so that all seats send that same value.
            chipValueHistory.RemoveAt(chipValueHistory.Count - 1);
        }
        else
        {
            // With no group chip history, each seat's own last bet is sent instead.
            foreach (var seat in ConnectButtons)
            {
                if (UIManager.Instance.seatBetDict.ContainsKey(seat))
                {
                    ButtonJJ button = null;
                    if (GameObject.Find(seat).GetComponent<ButtonJJ>())
                    {
                        button = GameObject.Find(seat).GetComponent<ButtonJJ>();
                        button.groupBetCount--;
                        UpdateTotalAmount();
                    }
                    // Seats without a ButtonJJ are read as Button52C; LastOrDefault yields 0 when
                    // that history is empty.
                    int btnValue = button != null ? button.betHistory.LastOrDefault() : GameObject.Find(seat).GetComponent<Button52C>().betHistory.LastOrDefault();
                    var bet = new SFSObject();
                    bet.PutText("seat", seat);
                    bet.PutInt("bet", btnValue);
                    bets.AddSFSObject(bet);
                }
            }
        }
        isGroupbet = false;
        // All seat entries go in one request; the array is empty when no connected seat is in
        // seatBetDict.
        UIManager.Instance.SendUndoGroupBetRequest(bets);
    }

    /// <summary>
    /// Resets this spot's display and bet state and, when no seat or group bet remains, updates the
    /// CLEAR, DOUBLE and REPEAT buttons.
    /// </summary>
    public void clear()
    {
        UIManager.Instance.groupBetDict.Remove(name);
        valueChipG.GetComponent<Image>().color = new Color(255, 255, 255, 0);
        // The label defaults to "Play"; the game-type branches below recolour it, GameJJ2 blanks
        // it, and other game types keep "Play" in its current colour.
        valueChipG.transform.GetChild(0).GetComponent<Text>().text = "Play";
        if (UIManager.Instance.gameType == GameUtils.GameType.GameJJ1)
        {
            valueChipG.transform.GetChild(0).GetComponent<Text>().color = Color.white;
            transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "Play";
        }
        else if(UIManager.Instance.gameType == GameUtils.GameType.GameJJ2)
        {
            valueChipG.transform.GetChild(0).GetComponent<Text>().color = Color.white;
            valueChipG.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
            transform.GetChild(3).GetChild(0).GetComponent<Text>().text = string.Empty;
        }
        if (UIManager.Instance.gameType == GameUtils.GameType.Game16C || UIManager.Instance.gameType == GameUtils.GameType.Game52C)
        {
            valueChipG.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "Play";
        }
        transform.GetChild(3).GetComponent<Image>().color = new Color(255, 255, 255, 0);
        // Returns the label to the 5-unit inset that UpdateTotalAmount also uses for an empty
        // spot.
        transform.GetChild(3).GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(5f, -5f);
        transform.GetChild(3).GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-5f, 5f);
        ChipValue = 0;
        betHistory.Clear();
        lastBet = 0;
        // CLEAR and DOUBLE are turned off only when no seat or group bets remain; REPEAT then
        // depends on whether a previous bet was kept.
        if (UIManager.Instance.seatBetDict.Count <= 0 && UIManager.Instance.groupBetDict.Count <= 0)
        {
            UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.CLEAR, false);
            UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.DOUBLE, false);
            if ((UIManager.Instance.previousBet.Count > 0) || (UIManager.Instance.previousGroupBet.Count > 0))
            {
                UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.REPEAT, true);
            }
            else
            {
                UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.REPEAT, false);
            }
        }
    }

    /// <summary>
    /// betHistory must not be empty here, since LinkedList.RemoveLast throws
    /// InvalidOperationException on an empty list.
    /// </summary>
    public void OnUndo(int chip)
    {
        int lastStep = betHistory.LastOrDefault();
       betHistory.RemoveLast();       
        // Rolls lastBet back by the removed step so the next delta is measured from the earlier
        // total. Example: totals 10 then 30 stored steps 10 and 20; undoing pops 20 and lastBet
        // goes from 30 to 10.
        lastBet -= lastStep;
        
        // undo=true keeps valueUpdates from recording this change as a new step.
        valueUpdates(chip, true);
        // Once the last step is gone the spot is fully reset.
        if (betHistory.Count <= 0)
        {
            clear();
            UIManager.Instance.groupBetDict.Remove(gameObject.name);
        }
    }

    /// <summary>
    /// Shows chip as the spot's amount; a chip of zero or less clears the spot instead.
    /// </summary>
    public void valueUpdates(int chip, bool undo = false)
    {
        ChipValue = chip;
        if (chip > 0)
        {
            valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();
            valueChipG.GetComponent<Image>().color = new Color(255, 255, 255, 255);
            valueChipG.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            valueChipG.transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(10f, -10f);
            valueChipG.transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-10f, 10f);
            transform.GetChild(3).GetComponent<Image>().color = new Color(255, 255, 255, 255);
            transform.GetChild(3).GetChild(0).GetComponent<Text>().text = chip.ToString();
            // The sprite is chosen from GetTotalWinAmt, not from chip.
            betButtonChipUpdate();

            if (!undo)
            {
                // The delta is taken against the total saved by ClickBtn; for example, ChipValue
                // 10 before the click and a new total of 25 stores 15.
                int step = chip - lastBet;
                betHistory.AddLast(step);
                lastBet = chip;
            }
            UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.DOUBLE, true);
            UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.CLEAR, true);
        }
        else
        {
            clear();
        }

       
    }

    /// <summary>
    /// Zeroes the per-seat counters and chip history without touching the display, betHistory or
    /// the UIManager dictionaries.
    /// </summary>
    public void clearV()
    {
        for (int i = 0; i < childBetValue.Length; i++)
        {
            childBetValue[i] = 0;
        }
        chipValueHistory.Clear();
    }

    public void clearPlay(bool enable)
    {
        // Blanks the label only when enable is true and it still reads "Play".
        if (valueChipG.transform.GetChild(0).GetComponent<Text>().text=="Play" && enable)
        {
            valueChipG.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
        }
    }
    /// <summary>
    /// Picks the chip sprite from UIManager.selectedChip by the group total: exactly chip 0's
    /// value, or at least chip i and below chip i+1 for i from 1 to 3, or at least chip 4. A total
    /// matching none of these leaves the sprite as it was. With chip values 1, 5, 10, 50, 100, a
    /// total of 7 picks chip 1's sprite and a total of 3 changes nothing.
    /// </summary>
    void betButtonChipUpdate()
    {
        int t = GetTotalWinAmt();
        if (t == UIManager.Instance.selectedChip[0].GetComponent<HoverButton>().chips)
        {
            valueChipG.GetComponent<Image>().sprite = UIManager.Instance.selectedChip[0].GetComponent<Image>().sprite;
            t -= UIManager.Instance.selectedChip[0].GetComponent<HoverButton>().chips;
        }
        else if (t >= UIManager.Instance.selectedChip[1].GetComponent<HoverButton>().chips && t < UIManager.Instance.selectedChip[2].GetComponent<HoverButton>().chips)
        {
            valueChipG.GetComponent<Image>().sprite = UIManager.Instance.selectedChip[1].GetComponent<Image>().sprite;
            t -= UIManager.Instance.selectedChip[1].GetComponent<HoverButton>().chips;
        }
        else if (t >= UIManager.Instance.selectedChip[2].GetComponent<HoverButton>().chips && t < UIManager.Instance.selectedChip[3].GetComponent<HoverButton>().chips)
        {
            valueChipG.GetComponent<Image>().sprite = UIManager.Instance.selectedChip[2].GetComponent<Image>().sprite;
            t -= UIManager.Instance.selectedChip[2].GetComponent<HoverButton>().chips;
        }
        else if (t >= UIManager.Instance.selectedChip[3].GetComponent<HoverButton>().chips && t < UIManager.Instance.selectedChip[4].GetComponent<HoverButton>().chips)
        {
            valueChipG.GetComponent<Image>().sprite = UIManager.Instance.selectedChip[3].GetComponent<Image>().sprite;
            t -= UIManager.Instance.selectedChip[3].GetComponent<HoverButton>().chips;
        }
        else if (t >= UIManager.Instance.selectedChip[4].GetComponent<HoverButton>().chips)
        {
            valueChipG.GetComponent<Image>().sprite = UIManager.Instance.selectedChip[4].GetComponent<Image>().sprite;
            t -= UIManager.Instance.selectedChip[4].GetComponent<HoverButton>().chips;
        }
    }

    /// <summary>
    /// Redraws the label, chip image and child 3 from GetTotalWinAmt, which is recomputed at each
    /// use.
    /// </summary>
    public void UpdateTotalAmount()
    {
        // A total of zero or less uses the 5-unit inset and the "Play" state; a positive total
        // uses the 10-unit inset.
        if (GetTotalWinAmt() <= 0)
        {
            valueChipG.transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(5f, -5f);
            valueChipG.transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-5f, 5f);
        }
        else
        {
            valueChipG.transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(10f, -10f);
            valueChipG.transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-10f, 10f);
        }

        valueChipG.transform.GetChild(0).GetComponent<Text>().text = GetTotalWinAmt() <= 0 ? "Play" : GetTotalWinAmt().ToString();
        valueChipG.GetComponent<Image>().color = (GetTotalWinAmt() <= 0 ? new Color32(255, 255, 255, 0) : new Color32(255, 255, 255, 255));
        // The child 3 image is disabled, not just made transparent, when the total is zero.
        transform.GetChild(3).GetComponent<Image>().enabled = GetTotalWinAmt() > 0;
        transform.GetChild(3).GetChild(0).GetComponent<Text>().text = GetTotalWinAmt() <= 0 ? "Play" : GetTotalWinAmt().ToString();
        if (UIManager.Instance.gameType == GameUtils.GameType.GameJJ1 || UIManager.Instance.gameType == GameUtils.GameType.Game16C)
        {
            transform.GetChild(3).GetChild(0).GetComponent<Text>().color = (GetTotalWinAmt() <= 0 ? Color.white : Color.black);
        }
        else if (UIManager.Instance.gameType == GameUtils.GameType.GameJJ2)
        {
            transform.GetChild(3).GetChild(0).GetComponent<Text>().color = (GetTotalWinAmt() <= 0 ? Color.white : Color.black);
            // GameJJ2 shows empty text instead of "Play" on both labels.
            transform.GetChild(3).GetChild(0).GetComponent<Text>().text = GetTotalWinAmt() <= 0 ? string.Empty : GetTotalWinAmt().ToString();
            valueChipG.transform.GetChild(0).GetComponent<Text>().text = GetTotalWinAmt() <= 0 ? string.Empty : GetTotalWinAmt().ToString();
        }
        else if (UIManager.Instance.gameType == GameUtils.GameType.Game52C)
        {
            transform.GetChild(3).GetChild(0).GetComponent<Text>().color = Color.black;
        }

        betButtonChipUpdate();
    }
    /// <summary>
    /// Returns the sum of chipValueHistory only when every connected seat has a positive seat bet
    /// and GroupbetCount is above zero, otherwise 0; for example, history 10 and 20 with all seats
    /// bet gives 30. The result is also stored in totalWinAmt.
    /// </summary>
    public int GetTotalWinAmt()
    {
        totalWinAmt = 0;
        betValues = childBetValue;
        temp = betValues[0];

        foreach (var n in betValues)
        {
            if (n < temp)
            {
                temp = n;
            }
        }
        if (hasAllConnectbuttons())
        {
            if (GroupbetCount > 0)
            {
                    foreach (int item in chipValueHistory)
                    {
                        totalWinAmt = totalWinAmt + item;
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
    /// Row groups check the first three entries of ConnectButtons and other groups the first four,
    /// so ConnectButtons must hold at least that many. Each checked seat must be a key in
    /// seatBetDict with a value above zero, and later entries are never checked.
    /// </summary>
    private bool hasAllConnectbuttons()
    {
        var button_1 = 0;
        var button_2 = 0;
        var button_3 = 0;
        var button_4 = 0;
        bool result = false;
        if (row)
        {
            UIManager.Instance.seatBetDict.TryGetValue(ConnectButtons[0], out button_1);
            UIManager.Instance.seatBetDict.TryGetValue(ConnectButtons[1], out button_2);
            UIManager.Instance.seatBetDict.TryGetValue(ConnectButtons[2], out button_3);

            if (UIManager.Instance.seatBetDict.ContainsKey(ConnectButtons[0]) && UIManager.Instance.seatBetDict.ContainsKey(ConnectButtons[1]) && UIManager.Instance.seatBetDict.ContainsKey(ConnectButtons[2]))
            {
                if (button_1 > 0 && button_2 > 0 && button_3 > 0)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }
        }
        else
        {
            UIManager.Instance.seatBetDict.TryGetValue(ConnectButtons[0], out button_1);
            UIManager.Instance.seatBetDict.TryGetValue(ConnectButtons[1], out button_2);
            UIManager.Instance.seatBetDict.TryGetValue(ConnectButtons[2], out button_3);
            UIManager.Instance.seatBetDict.TryGetValue(ConnectButtons[3], out button_4);
            if (UIManager.Instance.seatBetDict.ContainsKey(ConnectButtons[0]) && UIManager.Instance.seatBetDict.ContainsKey(ConnectButtons[1]) && UIManager.Instance.seatBetDict.ContainsKey(ConnectButtons[2]) && UIManager.Instance.seatBetDict.ContainsKey(ConnectButtons[3]))
            {
                if (button_1 > 0 && button_2 > 0 && button_3 > 0 && button_4 > 0)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }   
            }
            else
            {
                result = false;
            }
        }
        return result;

    }

    private void OnDestroy()
    {
        // Covers the case where Start never ran and betHistory is still null.
        if (betHistory != null)
        {
            betHistory.Clear();
        }


        // Removes what Start registered.
        GameManager.clearbtnCJJ.Remove(this);
    }
}
