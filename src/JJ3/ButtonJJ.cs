/*
 * Runs one number button of the board under a GameJoker. Bets come in by mouse click through
 * numberSelection or, in keyboard mode, by typing into the button's input field; both send
 * requests to GameJoker, which answers through ValueUpdates to record the new total as a step in
 * betHistory and redraw the sprites. Right clicks undo one step at a time, also taking a count
 * back from a row or column GroupButtonJJ when that step came from a group. Clear resets the
 * button and the game's play buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Aptitude;
using JJ3;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JJ3 {
public class ButtonJJ : MonoBehaviour, IPointerClickHandler
{
    // child indices of the button hierarchy
    const int BET_P_SLOT = 1;
    const int BET_SLOT = 0;
    /// <summary>
    /// NUMBER_P_SLOT holds the input field at INPUT_SLOT; PLAY_SLOT holds the total at
    /// PLAY_VALUE_SLOT and the "Play" label at PLAY_NUMBER_SLOT.
    /// </summary>
    const int NUMBER_P_SLOT = 2;
    const int INPUT_SLOT = 0;
    const int PLAY_SLOT = 3;
    const int PLAY_VALUE_SLOT = 0;
    const int PLAY_NUMBER_SLOT = 1;
    const int CHIP_VALUE_SLOT = 0;
    const int CHIP_NUMBER_SLOT = 1;

    [HideInInspector]
    public string seat;
    GameJoker gameS { get { return GetComponentInParent<GameJoker>(); } }
    public LinkedList<int> betHistory { get; set; }

    [HideInInspector]
    public int chipValue { get; set; }

    /// <summary>
    /// Last total shown; each new total is stored in betHistory as its difference from this value.
    /// </summary>
    int lastBet;
    GameController gameController;
    /// <summary>
    /// groupBetCount and parentName form an undo stack beside betHistory: each entry is "S" for a
    /// direct bet or the name of the group object that placed it, and groupBetCount is the next
    /// index to pop.
    /// </summary>
    public int groupBetCount;
    public List<string> parentName = new List<string>();
    /// <summary>
    /// Names of group objects looked up with GameObject.Find in Clear; the bet background stays lit
    /// while any of them holds chips.
    /// </summary>
    public List<string> parents = new List<string>();
    public bool lastbetGroup;
    public GameObject valueChipG { get; set; }


    void Start()
    {
        gameController = GameController.Instance;
        GameJoker.betButtons.Add(this);
        seat = name;
        betHistory = new LinkedList<int>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only right clicks are handled; they undo the newest step, and the undo sound plays even
        // when there is no bet.
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            int lastStep = 0;
            if (betHistory.Count > 0)
            {
                if (parentName.Count > 0 && groupBetCount > 0)
                {
                    groupBetCount--;
                    if (parentName[groupBetCount] != "S")
                    {
                        // The group's slot comes from this button's name: a row group uses the
                        // first character, a column group the second, so "37" maps to slot 3 in a
                        // row group and 7 in a column group.
                        var group = GameObject.Find(parentName[groupBetCount]).GetComponent<GroupButtonJJ>();
                        if (group.row)
                        {
                            if (group.childBetValue[int.Parse(name.Substring(0, 1))] > 0)
                            {
                                group.childBetValue[int.Parse(name.Substring(0, 1))] -= 1;
                                if (group.chipValueHistory.Count > 0)
                                    group.chipValueHistory.RemoveAt(group.chipValueHistory.Count - 1);
                            }
                            group.UpdateTotalAmount();
                        }
                        else
                        {
                            if (group.childBetValue[int.Parse(name.Substring(1, 1))] > 0)
                            {
                                group.childBetValue[int.Parse(name.Substring(1, 1))] -= 1;
                                if (group.chipValueHistory.Count > 0)
                                    group.chipValueHistory.RemoveAt(group.chipValueHistory.Count - 1);
                            }
                            group.UpdateTotalAmount();
                        }
                        gameS.UpdateTotalBalanceGroup();
                    }
                    // groupBetCount was lowered first, so this removes the entry just read.
                    parentName.RemoveAt(groupBetCount);
                }
                lastStep = betHistory.LastOrDefault();
                // The newest step goes to GameJoker as the amount to take off this seat.
                gameS.SendClearSingleBetRequest(lastStep, seat);
            }
            AudioManager.Instance.PlayMusic(Music.UNDO);
        }
    }


    private void OnEnable()
    {
        // Listeners are removed before any are added, so enabling the button again does not send
        // each change twice.
        inputField = transform.GetChild(NUMBER_P_SLOT).GetChild(INPUT_SLOT).GetComponent<InputField>();
        inputField.onValueChanged.RemoveAllListeners();

        if (UIManager.Instance.inputType == UIManager.InputType.Keyboard)        //bet initiate by keyboard 
        {
            inputField.onValueChanged.AddListener((string data) =>
            {
                SendBetRequest(data);
            });
        }
    }

    void SendBetRequest(string chipData)
    {
        if (inputField.gameObject.activeSelf)
        {
            // Empty text removes the bet: a seat already in seatBetDict asks GameJoker to take off
            // its full amount, otherwise the button is just reset.
            if (chipData.Length <= 0)     // clear bet
            {
                if (gameS.seatBetDict.ContainsKey(seat))     // key board typing 
                    gameS.SendClearSingleBetRequest(gameS.seatBetDict[seat], seat);
                else         // mouse inptu by typing
                    Clear();
                return;
            }
            Debug.Log(chipData);
            // int.Parse throws on anything but an integer, so the field must hold digits only.
            int value = int.Parse(chipData);
            gameS.SendBetRequest(gameObject.name, value, (e) => OnError(e));
        }
    }
    InputField inputField;
    public void numberSelection()
    {
        AudioManager.Instance.PlayMusic(Music.BUTTON);
        gameS.EnablePlayButton(GameUtils.ButtonType.REPEAT, false);
        if (UIManager.Instance.inputType == UIManager.InputType.Mouse)       // if player click on number to bet
        {
            // Comparing the step count before and after the request shows whether ValueUpdates ran
            // before SendBetRequest returned.
            int steps = betHistory.Count;
            gameS.SendBetRequest(gameObject.name, (e) => OnError(e));
            // Keeps the undo stack in step with the click bet just sent, when it was taken as a step.
            if (betHistory.Count > steps)
            {
                groupBetCount += 1;
                parentName.Add("S");
            }
        }
        else         // if player use input fields for bet
        {
            // Every other input field is closed first so only this one is open and focused, and
            // the Play label and chip image are hidden while typing.
            gameS.DisableInputFields();
            inputField.gameObject.SetActive(true);
            inputField.Select();        //bet initiate by input field 
            transform.GetChild(PLAY_SLOT).GetChild(PLAY_NUMBER_SLOT).GetComponent<Text>().text = string.Empty;
            valueChipG.GetComponent<Image>().enabled = false;
        }
    }

    public void DisableInputField()
    {
        // Restores the chip image when a bet stands, or the "Play" label when none does, then
        // hides the field.
        if (chipValue > 0)
        {
            valueChipG.GetComponent<Image>().enabled = true;
        }
        else
        {
            transform.GetChild(PLAY_SLOT).GetChild(PLAY_NUMBER_SLOT).GetComponent<Text>().text = "Play";
        }
        if (inputField)
        {
            inputField.gameObject.SetActive(false);
        }
    }
















    /// <summary>
    /// Exceptions handling
    /// </summary>
    /// <param name="e">Exception object</param>
    public void OnError(System.Exception e)
    {
        // A rejected typed bet drops its last character, so "125" turns back to "12"; a single
        // character is left as it is.
        if (inputField != null && inputField.text.Length > 1)
        {
            inputField.text = inputField.text.Substring(0, inputField.text.Length - 1);
        }
        if (e is NotEnoughCoinsException)
        {
            UIManager.Instance.UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
        }
        else if (e is MaxLimitReachedException)
        {
            UIManager.Instance.UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
        }
    }

    // show play text of button
    internal void EnablePlay(bool e)
    {
        if (chipValue <= 0)
        {
            transform.GetChild(PLAY_SLOT).GetChild(PLAY_NUMBER_SLOT).GetComponent<Text>().text = e ? "Play" : string.Empty;
        }
    }

    /// <summary>
    /// Clears the bet placed on this button
    /// </summary>
    /// <param name="timeOver">if betting time is over</param>
    public void Clear(bool timeOver = false)
    {
        // Resets the amount, the group undo stack and the labels; with timeOver set the "Play"
        // label stays empty instead of being restored.
        inputField.text = string.Empty;
        chipValue = 0;
        groupBetCount = 0;
        parentName.Clear();
        lastbetGroup = false;

        transform.GetChild(PLAY_SLOT).GetComponent<Image>().enabled = false;

        if (timeOver)
        {
            transform.GetChild(PLAY_SLOT).GetChild(PLAY_VALUE_SLOT).GetComponent<Text>().text = string.Empty;
            transform.GetChild(PLAY_SLOT).GetChild(PLAY_NUMBER_SLOT).GetComponent<Text>().text = string.Empty;
        }
        else
        {
           

            transform.GetChild(PLAY_SLOT).GetChild(PLAY_VALUE_SLOT).GetComponent<Text>().text = string.Empty;
            transform.GetChild(PLAY_SLOT).GetChild(PLAY_NUMBER_SLOT).GetComponent<Text>().text = "Play";
        }

        transform.GetChild(BET_P_SLOT).GetComponent<Image>().enabled = false;
        transform.GetChild(BET_P_SLOT).GetComponent<Image>().sprite = gameS.normalSprite;


        int count = 0;
        foreach (var item in parents)
        {
            var group = GameObject.Find(item).GetComponent<GroupButtonJJ>();
            if (group.ChipValue > 0)
            {
                count += 1;
            }
        }
        if (count > 0)
            EnableBetBG(true);
        else
            EnableBetBG(false);

        betHistory.Clear();
        lastBet = 0;

        gameS.UpdateTotalBalanceGroup();

        // With no seat or group bet left, REPEAT is offered only if a previous round's bets are
        // stored, and SwitchDoubleBtn gets the opposite flag.
        if (gameS.seatBetDict.Count <= 0 && gameS.groupBetDict.Count <= 0)
        {
            gameS.EnablePlayButton(GameUtils.ButtonType.CLEAR, false);
            gameS.EnablePlayButton(GameUtils.ButtonType.DOUBLE, false);

            if (gameS.previousBet.Count > 0 || gameS.previousGroupBet.Count > 0)
            {
                gameS.EnablePlayButton(GameUtils.ButtonType.REPEAT, true);
                gameS.SwitchDoubleBtn(false);
            }
            else
            {
                gameS.EnablePlayButton(GameUtils.ButtonType.REPEAT, false);
                gameS.SwitchDoubleBtn(true);
            }

            gameS.EnablePlayButton(GameUtils.ButtonType.BET, false);
        }
    }

    /// <summary>
    /// undo betting for one bot
    /// </summary>
    public void Undo()
    {
        // The steps' sum comes off inPlay; the seat leaves seatBetDict before Clear so Clear's
        // check for remaining bets no longer counts it, and balance is not changed here.
        int totalBet = 0;
        foreach (int bet in betHistory)
        {
            totalBet += bet;
        }
        lastBet -= totalBet;
        ValueUpdates(totalBet, true);
        gameS.seatBetDict.Remove(seat);
        Clear();
        gameS.inPlay -= totalBet;
        gameS.UpdateInPlayChips(gameS.inPlay);
    }
    /// <summary>
    /// undo the last bet placed on this number
    /// </summary>
    /// <param name="chip"></param>
    public void OnUndo(int chip)
    {
        // chip is the total left after the step; RemoveLast throws on an empty list, so at least
        // one step must exist, and the seat leaves seatBetDict before Clear as in Undo.
        int lastStep = betHistory.LastOrDefault();
        betHistory.RemoveLast();
        lastBet -= lastStep;
        ValueUpdates(chip, true);
        if (betHistory.Count <= 0)
        {
            gameS.seatBetDict.Remove(seat);
            Clear();
        }
    }
    public void EnableBetBG(bool enable)
    {
        if (enable)
        {
            transform.GetChild(BET_P_SLOT).GetComponent<Image>().enabled = true;
            transform.GetChild(BET_P_SLOT).GetComponent<Image>().sprite = gameS.betGlowSprite;
            transform.GetChild(BET_P_SLOT).GetChild(BET_SLOT).GetComponent<Image>().sprite = gameS.betSprite;
        }
        else
        {
            transform.GetChild(BET_P_SLOT).GetComponent<Image>().sprite = gameS.betGlowSprite;
            transform.GetChild(BET_P_SLOT).GetComponent<Image>().enabled = false;
            transform.GetChild(BET_P_SLOT).GetChild(BET_SLOT).GetComponent<Image>().sprite = gameS.normalSprite;
        }
    }
    /// <summary>
    /// Value update when players deposit chips to bet. Calculates Chip, updates UI and enable/disable buttons.
    /// </summary>
    /// <param name="chip">Selected chip value</param>
    /// <param name="undo">if undo for bet is true or false</param>
    public void ValueUpdates(int chip, bool undo = false)
    {
        // chipValue is set first because BetButtonChipUpdate reads it; from lastBet 10 a chip of
        // 25 records a step of 15, and with undo set no step is recorded.
        chipValue = chip;
        if (chip > 0)
        {
            if (UIManager.Instance.inputType == UIManager.InputType.Keyboard)
            {
                inputField.text = chip.ToString();
            }

            valueChipG.transform.GetChild(CHIP_VALUE_SLOT).GetComponent<Text>().text = chip.ToString();
            valueChipG.transform.GetChild(CHIP_NUMBER_SLOT).GetComponent<Text>().text = string.Empty;
            valueChipG.GetComponent<Image>().enabled = true;
            transform.GetChild(PLAY_SLOT).GetComponent<Image>().enabled = true;

            transform.GetChild(PLAY_SLOT).GetChild(PLAY_VALUE_SLOT).GetComponent<Text>().text = chip.ToString();
            transform.GetChild(PLAY_SLOT).GetChild(PLAY_NUMBER_SLOT).GetComponent<Text>().text = string.Empty;
            BetButtonChipUpdate();
            transform.GetChild(BET_P_SLOT).GetComponent<Image>().sprite = gameS.betGlowSprite;
            transform.GetChild(BET_P_SLOT).GetComponent<Image>().enabled = true;
            transform.GetChild(BET_P_SLOT).GetChild(BET_SLOT).GetComponent<Image>().sprite = gameS.betSprite;
            // With keyboard input and the field open, the chip image stays hidden.
            if (UIManager.Instance.inputType == UIManager.InputType.Keyboard)  // if we are using input field
                if (inputField.gameObject.activeInHierarchy)                  // if player enable input field
                    valueChipG.GetComponent<Image>().enabled = false;

            if (!undo)
            {
                int differencePreviousBet = chip - lastBet;
                betHistory.AddLast(differencePreviousBet);
                lastBet = chip;
            }

            gameS.EnablePlayButton(GameUtils.ButtonType.DOUBLE, true);
            gameS.EnablePlayButton(GameUtils.ButtonType.REPEAT, false);
            gameS.EnablePlayButton(GameUtils.ButtonType.CLEAR, true);
            gameS.EnablePlayButton(GameUtils.ButtonType.BET, true);
            gameS.SwitchDoubleBtn(true);
        }
        // Clear bet if chip is 0 or less
        else
        {
            Clear();
        }

        gameS.UpdateTotalBalanceGroup();
    }
    /// <summary>
    /// to disable clear play text
    /// </summary>
    /// <param name="enable"></param>
    public void ClearPlay(bool enable)
    {
        // Removes "Play" only when it is the current text and enable is true; a shown amount is
        // left alone.
        if (gameObject.transform.GetChild(PLAY_SLOT).GetChild(PLAY_NUMBER_SLOT).GetComponent<Text>().text == "Play" && enable)
        {
            transform.GetChild(PLAY_SLOT).GetChild(PLAY_NUMBER_SLOT).GetComponent<Text>().text = string.Empty;
        }
    }
    /// <summary>
    /// value update on play button
    /// </summary>
    void BetButtonChipUpdate()
    {
        // Each chip at or below the total overwrites the sprite, so the last match wins: with
        // chips 10, 50, 100 in that order, a total of 75 shows the 50 chip; below the smallest
        // chip the sprite is unchanged.
        int chip = chipValue;
        for (int i = 0; i < gameS.selectedChip.Length; i++)
        {
            if (chip >= gameS.selectedChip[i].GetComponent<HoverButton>().chips)
            {
                valueChipG.GetComponent<Image>().sprite = gameS.selectedChip[i].GetComponent<UnityEngine.UI.Image>().sprite;
                transform.GetChild(PLAY_SLOT).GetComponent<Image>().sprite = gameS.selectedChip[i].GetComponent<UnityEngine.UI.Image>().sprite;
            }
        }
    }
    private void OnDestroy()
    {
        if (betHistory != null)
        {
            betHistory.Clear();
        }
        GameJoker.betButtons.Remove(this);
    }
}
}
