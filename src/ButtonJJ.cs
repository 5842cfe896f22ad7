/*
 * Drives one bet seat on the board. numberSelection asks UIManager to place a bet, and a right
 * click undoes the newest step by sending a clear request for its amount. The new seat total comes
 * back through valueUpdates, which records the increment in betHistory, redraws the chip and
 * label, and enables the clear and double buttons. OnUndo and Undo remove steps again. parentName
 * and groupBetCount keep a parallel stack that marks each step as a single bet ("S") or as coming
 * from a named GroupButtonJJ, so undo can also lower that group's counts. The seat joins
 * GameManager.clearbtnJJ in Start and leaves it in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using System.Collections.Generic;

public class ButtonJJ : MonoBehaviour, IPointerClickHandler
{
    // keeps track of values coming from the server 
    // so when user remove bets on those values server is updated
    public LinkedList<int> betHistory { get; set; }
    /// <summary>
    /// Set to the GameObject's name in Start. OnPointerClick also parses the first and second
    /// characters of that name as digits, so names must start with two digit characters.
    /// </summary>
    [HideInInspector]
    public string seat;
    [HideInInspector]
    public int chipValue { get; set; }
    /// <summary>
    /// Seat total at the last recorded step. betHistory holds differences between totals, so its
    /// entries always sum to this value; for example, totals 10 then 50 store 10 and 40.
    /// </summary>
    private int lastBet = 0;
    public GameObject valueChipG { get; set; }
    private Aptitude.GameController gameController;

    //For Group bet
    public int groupBetCount = 0;
    /// <summary>
    /// One entry per tracked step, newest last: "S" for a single bet or the name of a GroupButtonJJ
    /// GameObject. groupBetCount is the number of live entries.
    /// </summary>
    public List<string> parentName = new List<string>();
    public bool lastbetGroup = false;
    public Sprite currentSprite;


    // Use this for initialization
    void Start()
    {
        gameController = Aptitude.GameController.Instance;
        GameManager.clearbtnJJ.Add(this);
        seat = this.name;
        betHistory = new LinkedList<int>();
            // Hides the bet marker used by GameJJ2 until a bet is shown.
            transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only right clicks undo. The undo sound plays even when there is nothing to undo.
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            int undoChip = 0;
            if (betHistory.Count > 0)
            {
                if (parentName.Count > 0 && groupBetCount > 0)
                {
                    // Decrement first so the count becomes the index of the newest step, whose
                    // entry is removed below once read.
                    groupBetCount -= 1;
                    if (parentName[groupBetCount] != "S")
                    {
                        GroupButtonJJ group = GameObject.Find(parentName[groupBetCount]).GetComponent<GroupButtonJJ>();
                        if (group.row)
                        {
                            // A row group indexes its per-child counts by the first digit of this
                            // seat's name, and a column group by the second. For a seat named
                            // "37", a row uses index 3 and a column uses index 7.
                            if (group.childBetValue[int.Parse(gameObject.name.Substring(0, 1))] > 0)
                            {
                                group.childBetValue[int.Parse(gameObject.name.Substring(0, 1))] -= 1;

                                if (group.chipValueHistory.Count > 0)
                                {
                                    group.chipValueHistory.RemoveAt(group.chipValueHistory.Count - 1);
                                }
                            }
                            group.UpdateTotalAmount();
                        }
                        else
                        {
                            if (group.childBetValue[int.Parse(gameObject.name.Substring(1, 1))] > 0)
                            {
                                group.childBetValue[int.Parse(gameObject.name.Substring(1, 1))] -= 1;

                                if (group.chipValueHistory.Count > 0)
                                {
                                    group.chipValueHistory.RemoveAt(group.chipValueHistory.Count - 1);
                                }
                            }
                            group.UpdateTotalAmount();
                        }
                        UIManager.Instance.UpdateTotalBalanceGroupJJ();
                    }
                    parentName.RemoveAt(groupBetCount);
                }
                // Sends the newest step amount, not the seat total, so the server removes only the
                // latest increment.
                undoChip = betHistory.LastOrDefault();
                UIManager.Instance.SendClearSingleBetRequest(undoChip, seat, false);
            }
            AudioManager.Instance.PlayMusic(Music.UNDO);
        }

    }
    public void numberSelection()
    {
        AudioManager.Instance.PlayMusic(Music.BUTTON);
        UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.REPEAT, false);

        int steps = betHistory.Count;
        // The growth check below only sees steps that were added to betHistory before
        // SendBetRequest returns.
        UIManager.Instance.SendBetRequest(name, OnError);
        // Counted only when the bet was taken as a step, so a refused bet leaves no "S" behind.
        if (betHistory.Count > steps)
        {
            groupBetCount += 1;
            parentName.Add("S");
        }
    }
     /// <summary>
     /// Errors are reported only while UIManager has a game object. Exception types other than the
     /// two handled ones are ignored.
     /// </summary>
     public void OnError(System.Exception e)
        {
            GameObject game = UIManager.Instance.game;
            if (game != null)
            {
                if (e is NotEnoughCoinsException)
                {
                    UIManager.Instance.UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
                }
                else if (e is MaxLimitReachedException)
                {
                    UIManager.Instance.UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
                }
            }
        }
    /// <summary>
    /// Resets the seat to its empty look and state. Clear and double are disabled, and repeat is
    /// re-evaluated, only once no seat or group bets remain anywhere.
    /// </summary>
    public void clear()
    {
        chipValue = 0;
        groupBetCount = 0;
        parentName.Clear();
        lastbetGroup = false;
        // Makes the chip image transparent and restores the "Play" placeholder that clearPlay may
        // later blank.
        transform.GetChild(3).GetComponent<Image>().color = new Color32(255,255,255,0);
        transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "Play";
        switch (UIManager.Instance.gameType)
        {
            case GameUtils.GameType.GameJJ1:
                GetComponent<Image>().sprite = UIManager.Instance.normalSprite;
                break;
            case GameUtils.GameType.GameJJ2:
                transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
                break;
            case GameUtils.GameType.GameJJ3:
                transform.GetChild(3).GetComponent<Image>().sprite = UIManager.Instance.normalSprite;
                transform.GetChild(3).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                break;
        }
        currentSprite = UIManager.Instance.normalSprite;

        betHistory.Clear();
        lastBet = 0;
        UIManager.Instance.UpdateTotalBalanceGroupJJ();
        if (UIManager.Instance.seatBetDict.Count <= 0 && UIManager.Instance.groupBetDict.Count <= 0)
        {
            UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.CLEAR, false);
            UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.DOUBLE, false);
            if (UIManager.Instance.previousBet.Count > 0 || UIManager.Instance.previousGroupBet.Count > 0)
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
    /// Stops the win animation and restores the normal look. It is called by name through Invoke
    /// from PlayAnimation.
    /// </summary>
    public void SpriteChange()
    {
        GetComponent<Animator>().enabled = false;

        switch (UIManager.Instance.gameType)
        {
            case GameUtils.GameType.GameJJ1:
                GetComponent<Image>().sprite = UIManager.Instance.normalSprite;
                break;
            case GameUtils.GameType.GameJJ3:
                GetComponent<Image>().sprite = UIManager.Instance.normalSprite;
                break;
            case GameUtils.GameType.GameJJ2:
                transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
                break;
        }
        GetComponent<Image>().color = new Color32(255, 255, 255, 255);
    }
    public void PlayAnimation()
    {
        GetComponent<Animator>().enabled = true;
        // Scheduled before the animation starts, so the seat returns to its normal sprite 5
        // seconds later.
        Invoke("SpriteChange", (5f));
        GetComponent<Animator>().Play("WinAnim");
    }

    /// <summary>
    /// Removes the whole seat bet at once. Summing the steps gives the seat total, for example 10 +
    /// 40 = 50, so lastBet drops to 0 and inPlay falls by 50.
    /// </summary>
    public void Undo()
    {
        int totalBet = 0;
        foreach (int chip in betHistory)
        {
            totalBet += chip;
        }
        lastBet -= totalBet;
        // Passes undo = true so the total is shown without being recorded as a new step.
        valueUpdates(totalBet, true);
        UIManager.Instance.seatBetDict.Remove(seat);
        clear();				
        UIManager.Instance.inPlay -= totalBet;
        UIManager.Instance.UpdateInPlayChips(UIManager.Instance.inPlay);
    }

    /// <summary>
    /// Expects at least one step, because LinkedList.RemoveLast throws on an empty list. The chip
    /// argument is the seat's new total and is displayed without adding a step. When the last step
    /// goes, the seat leaves seatBetDict and is cleared.
    /// </summary>
    public void OnUndo(int chip)
    {
        int lastStep = betHistory.LastOrDefault();
        betHistory.RemoveLast();
        lastBet -= lastStep;
        valueUpdates(chip, true);
        if (betHistory.Count <= 0)
        {
            UIManager.Instance.seatBetDict.Remove(seat);
            clear();
        }
    }
    /// <summary>
    /// Takes the seat's new total. Any total of zero or less clears the seat instead of drawing it.
    /// </summary>
    public void valueUpdates(int chip, bool undo = false)
    {
        chipValue = chip;

        if (chip > 0)
        {
            valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();
            valueChipG.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            transform.GetChild(3).GetComponent<Image>().color = new Color(255, 255, 255, 255);
            transform.GetChild(3).GetChild(0).GetComponent<Text>().text = chip.ToString();
            betButtonChipUpdate();

            switch (UIManager.Instance.gameType)
            {
                case GameUtils.GameType.GameJJ1:
                    GetComponent<Image>().sprite = UIManager.Instance.betSprite;

                    break;
                case GameUtils.GameType.GameJJ3:
                    transform.GetChild(3).GetComponent<Image>().sprite = UIManager.Instance.betSprite;
                    break;
                case GameUtils.GameType.GameJJ2:
                    transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
                    break;
            }
            currentSprite = UIManager.Instance.betSprite;

            if (!undo)
            {
                // Stores only the increment. With lastBet 10 and chip 50, the step is 40 and
                // lastBet becomes 50.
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
        UIManager.Instance.UpdateTotalBalanceGroupJJ();

    }
    /// <summary>
    /// Blanks the "Play" placeholder only when enable is true and the label still shows it.
    /// </summary>
    public void clearPlay (bool enable)
    {
        if (gameObject.transform.GetChild(3).GetChild(0).GetComponent<Text>().text == "Play" && enable)
        {
            transform.GetChild(3).GetChild(0).GetComponent<Text>().text = string.Empty;
        }

    }
    /// <summary>
    /// Every chip denomination not above the total overwrites the sprite, so the last match in
    /// array order wins. With chips 10, 50, 100 and a total of 70, the 50 sprite is shown. A total
    /// below every chip leaves the sprite unchanged.
    /// </summary>
    void betButtonChipUpdate()
    {
        int total = chipValue;
        for (int i = 0; i < UIManager.Instance.selectedChip.Length; i++)
        {
            if (total >= UIManager.Instance.selectedChip[i].GetComponent<HoverButton>().chips)
            {
                valueChipG.GetComponent<Image>().sprite = UIManager.Instance.selectedChip[i].GetComponent<Image>().sprite;
                transform.GetChild(3).GetComponent<Image>().sprite = UIManager.Instance.selectedChip[i].GetComponent<Image>().sprite;
            }
        }
        switch (UIManager.Instance.gameType)
        {
           
            case GameUtils.GameType.GameJJ2:
                // GameJJ2 hides the separate value chip image and relies on the marker instead.
                valueChipG.GetComponent<Image>().enabled = false;
                break;
        }
    }
    private void OnDestroy()
    {
        if (betHistory != null)
            betHistory.Clear();
        // Removes the seat from the shared list so later clears no longer reach it.
        GameManager.clearbtnJJ.Remove(this);
    }
}
