/*
 * Implements a clickable bet area that stands for a group of other buttons named in
 * ConnectButtons. Hovering highlights those buttons and shows a split indicator chosen by how many
 * there are. A left click sends a group bet request through UIManager, and a right click undoes
 * every amount on this area. A chip object (chipV) shows the current total. betHistory holds the
 * per-step increments, and lastBet holds the running total that valueUpdates, OnUndo, Undo and
 * clear keep in step.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;

public class ButtonConnecter : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{




    /// <summary>
    /// When true, this object's own Image is hidden and is shown only while the pointer is over it.
    /// Otherwise the Image stays enabled but is made fully transparent.
    /// </summary>
    public bool isButtonGroup;

    [Header("Buttons")]
    public string[] ConnectButtons;

    [Space]
    private Aptitude.GameController gameController;
    public GameObject chipV;
    public enum GroupBetType
    {
        Connecter,
        R1,
        R2,
        R3,
        C1,
        C2,
        C3,
        FH,
        SH,
        EVEN,
        ODD,
        RED,
        BLACK,
        BetButton
    }
    public GroupBetType _groupBetTypes;

    /// <summary>
    /// Running total last passed to valueUpdates. For example, totals of 10 and then 25 store the
    /// increments 10 and 15 in betHistory and leave lastBet at 25.
    /// </summary>
    int lastBet;
    public string seat;
    /// <summary>
    /// Looked up from the parents on every access instead of being cached.
    /// </summary>
    GameR gameS
    {
        get
        {
            return GetComponentInParent<GameR>();
        }
    }

    public int ChipValue
    {
        get;
        set;
    }

    public LinkedList<int> betHistory
    {
        get;set;
    }

    // Use this for initialization
    void Start()
    {
        // The object name becomes the seat id, which is copied into the chip's seatNo.
        seat = this.name;
        gameController = Aptitude.GameController.Instance;
        betHistory = new LinkedList<int>();

        if (UIManager.Instance != null && UIManager.Instance.game)
        {

            // The chip is parented here first so that a local position of zero centres it on this
            // button.
            chipV = Instantiate(UIManager.Instance.betChipPrefab);
            chipV.name = this.name + "CV";

            chipV.transform.SetParent(this.transform);
            chipV.transform.SetAsLastSibling();
            chipV.transform.localScale = new Vector3(1, 1, 1);
            chipV.transform.localPosition = new Vector3(0, 0, 0);
            chipV.SetActive(false);
            chipV.transform.GetComponent<BetChip>().seat = false;
            chipV.transform.GetComponent<BetChip>().seatNo = seat;
            // SetParent keeps world position by default, so the chip stays over the button after
            // moving to the shared container.
            chipV.transform.SetParent(UIManager.Instance.buttonContainer.transform);

        }

        if (isButtonGroup)
        {
            GetComponent<Image>().enabled = false;
        }
        else
        {
            // An alpha of 0 makes the Image invisible while leaving it enabled, unlike the group
            // case.
            GetComponent<Image>().color = new Color(255, 255, 255, 0);
        }

    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (chipV)
        {
            // Undo is offered only when the chip is visible, which means a bet is shown.
            if (chipV.activeSelf)
            {
                 chipV.GetComponent<BetChip>().ShowUndo();
            }

        }
        else if (UIManager.Instance != null)
        {
            // Creates the chip lazily if Start skipped creating it because no game was set.
            updateChipV();
        }
        if (UIManager.Instance == null)
        {
            return;
        }
        for (int i = 0; i < ConnectButtons.Length; i++)
        {
            GameObject.Find(ConnectButtons[i]).transform.parent.GetComponent<Image>().enabled = true;

        }
        chipV.GetComponent<BetChip>().chipHighLightTxt.transform.parent.gameObject.SetActive(true);
        // Lengths 2, 3, 4, 5, 6, 12 and 18 map to split labels. Any other length leaves the
        // indicator text unchanged.
        switch (ConnectButtons.Length)
        {
            case 2:
                UIManager.Instance.SplitIndicatorTxtUpdate(ButtonSplits.Split2);
                break;
            case 3:
                UIManager.Instance.SplitIndicatorTxtUpdate(ButtonSplits.Street3);
                break;
            case 4:
                UIManager.Instance.SplitIndicatorTxtUpdate(ButtonSplits.Corner4);
                break;
            case 5:
                UIManager.Instance.SplitIndicatorTxtUpdate(ButtonSplits.TopLine5);
                break;
            case 6:
                UIManager.Instance.SplitIndicatorTxtUpdate(ButtonSplits.Line6);
                break;
            case 12:
                UIManager.Instance.SplitIndicatorTxtUpdate(ButtonSplits.Split12);
                break;
            case 18:
                UIManager.Instance.SplitIndicatorTxtUpdate(ButtonSplits.Split18);
                break;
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
        // Clears the indicator that OnPointerEnter set.
        UIManager.Instance.SplitIndicatorTxtUpdate(string.Empty);
        for (int i = 0; i < ConnectButtons.Length; i++)
        {
            GameObject.Find(ConnectButtons[i]).transform.parent.GetComponent<Image>().enabled = false;
        }
        chipV.GetComponent<BetChip>().chipHighLightTxt.transform.parent.gameObject.SetActive(false);

        if (isButtonGroup)
        {
            GetComponent<Image>().enabled = false;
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
            ClickBtn();
        }
    }

    void updateChipV()
    {

        chipV = Instantiate(UIManager.Instance.betChipPrefab);
        chipV.name = this.name + "CV";
        // Assigning parent behaves like SetParent with world position kept, so this mirrors the
        // placement done in Start.
        chipV.transform.parent = this.transform;
        chipV.transform.SetAsLastSibling();
        chipV.transform.localScale = new Vector3(1, 1, 1);
        chipV.transform.localPosition = new Vector3(0, 0, 0);
        chipV.SetActive(false);
        chipV.transform.GetComponent<BetChip>().seat = false;
        chipV.transform.GetComponent<BetChip>().seatNo = this.seat;
        chipV.transform.parent = UIManager.Instance.buttonContainer.transform;
    }

    private void ClickBtn()
    {
        // The object name is passed as both arguments. Failures come back through OnError.
        UIManager.Instance.SendGroupBetRequest(gameObject.name, gameObject.name, OnError);
    }

    void OnError(Exception e)
    {
        string errorString = string.Empty;

        // Any other exception type produces an empty status message.
        if (e is NotEnoughCoinsException)
            errorString = Constants.NOT_ENOUGH_POINTS;
        else if (e is MaxLimitReachedException)
            errorString = Constants.MAX_LIMIT_REACHED;

        UIManager.Instance.UpdateStatusMsg(errorString);
    }

    public void clear()
    {
        // The entry is removed before the count check below, so this button no longer counts as an
        // active bet.
        UIManager.Instance.groupBetDict.Remove(name);
        ChipValue = 0;
        if (chipV)
        {
            chipV.SetActive(false);
            chipV.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
            if (chipV.GetComponent<BetChip>().chipHighLightTxt)
            {
                chipV.GetComponent<BetChip>().chipHighLightTxt.text = string.Empty;
            }

        }
        else
        {
            updateChipV();
        }


        // DOUBLE and CLEAR are disabled only when no seat bets and no group bets remain.
        if (UIManager.Instance.seatBetDict.Count <= 0 && UIManager.Instance.groupBetDict.Count <= 0)
        {
            UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.DOUBLE, false);
            UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.CLEAR, false);
        }


        betHistory.Clear();
        lastBet = 0;

    }

    public void Undo()
    {
        // The sum of the increments equals lastBet when the history is consistent. For example,
        // increments 10 and 15 give 25, which returns lastBet to 0 and puts 25 back into the
        // balance.
        int sum = 0;
        foreach (int b in betHistory)
        {
            sum += b;
        }
        lastBet -= sum;
        // Shows the summed amount with undo set so nothing is recorded. The clear call right after
        // it then hides the chip and empties the history. When the sum is 0, valueUpdates already
        // calls clear.
        valueUpdates(sum, true);
        clear();
        UIManager.Instance.inPlay -= sum;
        gameController.balance += sum;
        gameS.UpdateBalance(gameController.balance);
        UIManager.Instance.UpdateInPlayChips(UIManager.Instance.inPlay);

    }

    public void OnUndo(int chip)
    {

        // betHistory must not be empty here, because RemoveLast throws on an empty LinkedList.
        int last = betHistory.LastOrDefault();
        betHistory.RemoveLast();
        lastBet -= last;
        // chip is the total the caller wants shown after removing the last step. undo=true keeps
        // it out of the history.
        valueUpdates(chip, true);
        if (betHistory.Count <= 0)
        {
            clear();
            UIManager.Instance.groupBetDict.Remove(gameObject.name);
        }
    }

    public void valueUpdates(int chip, bool undo = false, bool initBet = false)
    {
        // A zero or negative total resets the button through clear.
        if (chip > 0)
        {
            if (!undo)
            {
                // Stores only the difference from the previous total. A total of 25 after 10
                // records 15.
                int current = chip - lastBet;
                betHistory.AddLast(current);
                lastBet = chip;
            }
            if (!chipV)
            {
                updateChipV();
            }
            // Picks the sprite of the selected chip whose value equals curChip. If several match,
            // the last one wins.
            for (int i = 0; i < UIManager.Instance.game.GetComponent<GameR>().selectedChip.Length; i++)
            {
                if (UIManager.Instance.curChip == UIManager.Instance.game.GetComponent<GameR>().selectedChip[i].GetComponent<HoverButton>().chips)
                {
                    chipV.GetComponent<Image>().sprite = UIManager.Instance.game.GetComponent<GameR>().selectChipsSprites[i];
                }
            }
            // Activates the highlight only when ConnectButtons has at least one entry and lastBet
            // is positive.
            for (int j = 0; j < ConnectButtons.Length; j++)
            {
                if (lastBet > 0)
                    chipV.GetComponent<BetChip>().chipHighLightTxt.transform.parent.gameObject.SetActive(true);
            }
            if (chipV)
            {
                chipV.SetActive(true);
                // The chip label shows the full total, not the latest increment.
                chipV.transform.GetChild(0).GetComponent<Text>().text = chip + string.Empty;

            }
            else
            {
                updateChipV();
            }

            if (lastBet > 0)
                chipV.GetComponent<BetChip>().EnableChipHighlightValue();


            chipV.GetComponent<BetChip>().chipHighLightTxt.text = chip + string.Empty;
            // initBet skips the button-state changes. Otherwise placing a bet enables DOUBLE and
            // CLEAR and disables REPEAT.
            if (!initBet)
            {
                UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.DOUBLE, true);
                UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.CLEAR, true);
                UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.REPEAT, false);

            }
        }
        else
        {
            clear();
        }
    }

    void OnDestroy()
    {
        if (betHistory != null)
        {
            betHistory.Clear();
        }
        // Unregisters this button from GameManager.clearBtnCR so the destroyed object is not kept
        // there.
        GameManager.clearBtnCR.Remove(this);
    }
}
