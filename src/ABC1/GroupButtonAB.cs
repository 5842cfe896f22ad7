/*
 * Drives one group-bet area under a GameAB. A left click asks GameAB to place a group bet named
 * after this object, and GameAB answers through valueUpdates, which stores each new total as a
 * step in betHistory and shows it on the labels under child 1. A right click runs Undo, which
 * moves the sum of the steps from inPlay back to balance and clears the area. Each instance joins
 * the static GameAB.grpBetButtons list on Start and leaves it on OnDestroy.
 */
namespace ABC1 {
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Aptitude;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GroupButtonAB : MonoBehaviour, IPointerClickHandler
{
    [Header("Buttons")]
    public string[] connectButtons;
    public GroupBetType _groupBetTypes;
    /// <summary>
    /// Last total passed to valueUpdates; each new total is stored in betHistory as its difference
    /// from this value.
    /// </summary>
    int lastBet;
    public string seat;

    /// <summary>
    /// Looked up with GetComponentInParent on every access, so this button must sit under a GameAB.
    /// </summary>
    GameAB gameS { get { return GetComponentInParent<GameAB>(); } }

    public int chipValue { get; set; }
    /// <summary>
    /// Steps of the bet, oldest first; while bets are only added, the steps sum to lastBet.
    /// </summary>
    public LinkedList<int> betHistory { get; set; }

    void Start()
    {
        GameAB.grpBetButtons.Add(this);
        seat = name;
        betHistory = new LinkedList<int>();
    }

    /// <summary>
    /// Three blinks of 0.5 s on and 0.5 s off, about three seconds in all.
    /// </summary>
    internal void StartGlow()
    {
        StartCoroutine(StartGlowAnim(3));
    }

    // blink the outlines of the button the given number of times
    IEnumerator StartGlowAnim(int length = 1)
    {
        for (int i = 0; i < length; i++)
        {
            EnableGlow();
            yield return new WaitForSeconds(0.5f);
            DisableGlow();
            yield return new WaitForSeconds(0.5f);
        }
    }

    internal void EnableGlow()
    {
        // Any LeanTween on each outline object is cancelled before the switch, so no running tween
        // keeps acting on it.
        Outline[] firstOutlines = transform.GetChild(0).GetComponentsInChildren<Outline>();
        Outline[] secondOutlines = transform.GetChild(1).GetComponentsInChildren<Outline>();
        foreach (Outline outline in firstOutlines)
        {
            LeanTween.cancel(outline.gameObject);
            outline.enabled = true;
        }
        foreach (Outline outline in secondOutlines)
        {
            LeanTween.cancel(outline.gameObject);
            outline.enabled = true;
        }
    }

    internal void DisableGlow()
    {
        Outline[] firstOutlines = transform.GetChild(0).GetComponentsInChildren<Outline>();
        Outline[] secondOutlines = transform.GetChild(1).GetComponentsInChildren<Outline>();
        foreach (Outline outline in firstOutlines)
        {
            LeanTween.cancel(outline.gameObject);
            outline.enabled = false;
        }
        foreach (Outline outline in secondOutlines)
        {
            LeanTween.cancel(outline.gameObject);
            outline.enabled = false;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            Undo();
        }
        else if (eventData.button == PointerEventData.InputButton.Left)
        {
            ClickButton();
        }
    }

    void ClickButton()
    {
        gameS.SendGroupBetRequest(gameObject.name, gameObject.name, OnError);
    }

    /// <summary>
    /// Drops this area from groupBetDict by its name and blanks its labels; when no seat or group
    /// bet remains, DOUBLE, CLEAR and BET are turned off.
    /// </summary>
    public void Clear()
    {
        gameS.groupBetDict.Remove(name);
        chipValue = 0;
        transform.GetChild(1).GetChild(0).GetComponent<Text>().text = string.Empty;
        transform.GetChild(1).GetChild(1).gameObject.SetActive(false);

        if (gameS.seatBetDict.Count <= 0 && gameS.groupBetDict.Count <= 0)
        {
            gameS.EnablePlayButton(GameUtils.ButtonType.DOUBLE, false);
            gameS.EnablePlayButton(GameUtils.ButtonType.CLEAR, false);
            gameS.EnablePlayButton(GameUtils.ButtonType.BET, false);
        }

        betHistory.Clear();
        lastBet = 0;
    }

    /// <summary>
    /// undo all bets on this group and give the chips back to the balance
    /// </summary>
    public void Undo()
    {
        // Sums the steps, so [10, 15] gives 25; that amount moves from inPlay back to balance
        // after Clear has reset the display and history.
        int totalBet = 0;
        foreach (int bet in betHistory)
        {
            totalBet += bet;
        }
        lastBet -= totalBet;
        valueUpdates(totalBet, true, false);
        Clear();
        gameS.inPlay -= totalBet;
        gameS.balance += totalBet;
        gameS.UpdateBalance(gameS.balance);
        gameS.UpdateInPlayChips(gameS.inPlay);
    }

    public void OnUndo(int chip)
    {
        // RemoveLast throws on an empty list, so at least one step must be recorded; chip is the
        // total to show once the step is taken off.
        int lastChip = betHistory.LastOrDefault();
        betHistory.RemoveLast();
        lastBet -= lastChip;
        valueUpdates(chip, true, false);
        if (betHistory.Count <= 0)
        {
            Clear();
            gameS.groupBetDict.Remove(gameObject.name);
        }
    }

    /// <summary>
    /// chip is the new total for this area, not the added amount: from lastBet 10, a chip of 25
    /// records a step of 15. With undo set no step is recorded, with initBet set the play buttons
    /// are left as they are, and a chip of zero or less clears the area.
    /// </summary>
    public void valueUpdates(int chip, bool undo = false, bool initBet = false)
    {
        if (chip > 0)
        {
            if (!undo)
            {
                int differencePreviousBet = chip - lastBet;
                betHistory.AddLast(differencePreviousBet);
                lastBet = chip;
            }

            transform.GetChild(1).GetChild(0).GetComponent<Text>().text = chip.ToString();
            transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            transform.GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().text = chip.ToString();

            if (!initBet)
            {
                gameS.EnablePlayButton(GameUtils.ButtonType.DOUBLE, true);
                gameS.EnablePlayButton(GameUtils.ButtonType.CLEAR, true);
                gameS.EnablePlayButton(GameUtils.ButtonType.BET, true);
                gameS.EnablePlayButton(GameUtils.ButtonType.REPEAT, false);
            }
        }
        else
        {
            Clear();
        }
    }

    void OnDestroy()
    {
        if (betHistory != null)
        {
            betHistory.Clear();
        }
        GameAB.grpBetButtons.Remove(this);
    }

    void OnError(Exception e)
    {
        string message = string.Empty;
        // Any other exception leaves message empty, and that empty text is still sent to the
        // status line.
        if (e is NotEnoughCoinsException)
        {
            message = Constants_AB.NOT_ENOUGH_POINTS;
        }
        else if (e is MaxLimitReachedException)
        {
            message = Constants_AB.MAX_LIMIT_REACHED;
        }
        gameS.UpdateStatusMsg(message);
    }

    public enum GroupBetType
    {
        SINGLE = 0,
        SMALL = 1,
        PERFECT = 2,
        BIG = 3,
        SPADE = 4,
        HEART = 5,
        DIAMOND = 6,
        CLUB = 7,
        RED = 8,
        BLACK = 9,
        ANDAR = 10,
        BAHAR = 11,
    }
}
}
