/*
 * Drives one bet slot on a betting board. A click plays a sound and sends a bet request for this
 * slot through UIManager. valueUpdates then receives the seat's new total and redraws the slot's
 * texts, its background or its chip stack, and records the increase in betHistory. The slot's
 * GameObject name is its seat key, and the length of that name (one, two or three characters)
 * picks the font sizes, the left or right popup and the betPriceMap entry. UIManager.seatBetDict
 * holds the per-seat totals that all slots share. Right click asks UIManager to take back the last
 * increment, and OnUndo replays the history backwards. Layout branches on UIManager.gameType
 * throughout.
 */
using System;
using System.Collections.Generic;
using Aptitude;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

public class UISetup : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{

    /// <summary>
    /// Chooses between the red and the green sprite pairs in changeBtnBG and clear.
    /// </summary>
    public bool redBtn;
    /// <summary>
    /// Holds the size of each recorded increase, oldest first. Outside undo, the entries add up to
    /// lastBet, because every push adds chip minus lastBet and then sets lastBet to chip.
    /// </summary>
    public LinkedList<int> betHistory { get; set; }

    [HideInInspector]
    public int chipValue { get; set; }

    /// <summary>
    /// The hover animation on child index 2. It is set only for TC1 and DOUBLE_CHANCE and stays
    /// null in the other game types.
    /// </summary>
    private Animator animator;

    [HideInInspector]
    public string seat;


    GameController gameController;
    /// <summary>
    /// Set by the pointer enter and exit handlers. RefreshSuggestionBox only reveals the popup
    /// while this is true.
    /// </summary>
    private bool onMouseOver = false;


    /// <summary>
    /// The seat total at the last recorded update. The next increase is measured against it, so 20
    /// followed by a total of 50 records 30.
    /// </summary>
    private int lastBet;
    public GameObject ChipContainer;
    public GameObject chipImage;

    /// <summary>
    /// Scratch value for BetButtonChipUpdate: the part of chipValue not yet covered by chips.
    /// </summary>
    private int remainder;






    // Use this for initialization
    void Start()
    {

        // The controller is cached here because betPriceMap is read from it on every hover and
        // refresh.
        gameController = GameController.Instance;

        // Registers this slot in the shared GameManager.clearbtn list. OnDestroy removes it again,
        // so destroyed slots do not stay in the list.
        GameManager.clearbtn.Add(this);

        seat = gameObject.name;

        // The history is only created here. Calling valueUpdates, OnUndo or clear before Start
        // runs would hit a null list.
        betHistory = new LinkedList<int>();
        // Only TC1 and DOUBLE_CHANCE have the hover animator as the third child. The spin games
        // leave animator null and never touch it.
        switch (UIManager.Instance.gameType)
        {

            case GameUtils.GameType.TC1:
                {
                    animator = transform.GetChild(2).GetComponent<Animator>();

                    break;
                }
            case GameUtils.GameType.GameS2W:
            case GameUtils.GameType.GameS2W2:
                {
                    break;
                }
            case GameUtils.GameType.DOUBLE_CHANCE:
                {
                    animator = transform.GetChild(2).GetComponent<Animator>();

                    break;
                }



        }


    }

    private void OnEnable()
    {
        // Unity runs OnEnable before the first Start, so animator is still null on the first
        // enable. The null check covers that case.
        if (animator != null)
        {
            animator.gameObject.SetActive(false);
        }
    }
    void OnDisable()
    {
        if (animator != null)
        {
            animator.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {


        // Start may never have run on this object, so the history can still be null here.
        if (betHistory != null)
        {
            betHistory.Clear();
        }
        GameManager.clearbtn.Remove(this);
    }

    public void numberSelection()
    {


        // Every game type plays the button sound and sends the same bet request with OnError as
        // the failure callback. TC1 plays the sound only when the header is not muted. The spin
        // games also disable their REPEAT button first, each through its own GameSpin component.
        switch (UIManager.Instance.gameType)
        {

            case GameUtils.GameType.TC1:
                {
                    if (!UIManager.Instance.header.muteB)
                    {
                        AudioManager.Instance.PlayMusic(Music.BUTTON);
                    }
                    UIManager.Instance.SendBetRequest(this.gameObject.name, OnError);

                    break;
                }
            case GameUtils.GameType.GameS2W:
                {
                    AudioManager.Instance.PlayMusic(Music.BUTTON);
                    UIManager.Instance.game.GetComponent<GameSpin>().EnablePlayButton(GameUtils.ButtonType.REPEAT, false);
                    UIManager.Instance.SendBetRequest(this.gameObject.name, OnError);
                    break;
                }
            case GameUtils.GameType.GameS2W2:
                {
                    AudioManager.Instance.PlayMusic(Music.BUTTON);
                    UIManager.Instance.game.GetComponent<STW2.GameSpin>().EnablePlayButton(GameUtils.ButtonType.REPEAT, false);
                    UIManager.Instance.SendBetRequest(this.gameObject.name, OnError);
                    break;
                }
            case GameUtils.GameType.DOUBLE_CHANCE:
                {
                    AudioManager.Instance.PlayMusic(Music.BUTTON);
                    UIManager.Instance.SendBetRequest(this.gameObject.name, OnError);

                    break;
                }
        }
    }
    /// <summary>
    /// Failure callback for the bet request. It maps the two known exception types to a status
    /// message. In TC1 it also shows the insufficient-balance box beside the slot and hides the bet
    /// info popup.
    /// </summary>
    public void OnError(Exception e)
    {

        string msg = string.Empty;
        GameObject gameObj = UIManager.Instance.game;

        
        if (gameObj != null)
        {
            // For any other exception type, msg stays empty and the status line is not updated.
            // The TC1 box below still opens, with empty text.
            if (e is NotEnoughCoinsException)
            {
                msg = "INSUFFICIENT BALANCE";
                UIManager.Instance.UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
            }
            else if (e is MaxLimitReachedException)
            {
                msg = "LIMIT EXCEEDED";
                UIManager.Instance.UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
            }

            switch (UIManager.Instance.gameType)
            {

                case GameUtils.GameType.TC1:
                    {
                        GameObject betInfoUI = UIManager.Instance.betSlotInfoUI;
                        GameObject insuffBalBox = UIManager.Instance.insuffBalanceBox;
                        Vector3 offset = new Vector3(0.5f, 0.7f, 0.0f);

                        // Three-character seats use the right-side box and popup, and the offset
                        // is mirrored to negative x so the box opens to the left of the slot.
                        if (seat.Length == 3)
                        {
                            offset = new Vector3(-0.5f, 0.7f, 0.0f);
                            insuffBalBox = UIManager.Instance.insuffBalanceBoxR;
                            betInfoUI = UIManager.Instance.betSlotInfoRUI;
                        }

                        insuffBalBox.transform.position = transform.position + offset;
                        insuffBalBox.SetActive(true);
                        insuffBalBox.transform.GetChild(0).GetComponent<Text>().text = msg;
                        betInfoUI.SetActive(false);
                        break;
                    }
            }







        }
    }




    //Increments Bet amount after each press of Chip Button.
    public void valueUpdates(int chip, bool undo = false)
    {



        // chip is the seat's new total, not the size of one chip. A total of zero or less resets
        // the slot through clear instead of drawing it. When undo is true the display is redrawn
        // but nothing is added to betHistory, because OnUndo has already adjusted the history and
        // lastBet.
        switch (UIManager.Instance.gameType)
        {

            case GameUtils.GameType.TC1:
                {
                    int topTextSize = 25;
                    int bottomTextSize = 18;
                    // Two- and three-character seats get the same smaller sizes. Any other name
                    // length keeps the 25/18 defaults.
                    if (seat.Length == 3)
                    {
                        topTextSize = 16;
                        bottomTextSize = 15;
                    }
                    else if (seat.Length == 2)
                    {
                        topTextSize = 16;
                        bottomTextSize = 15;
                    }
                    else if (seat.Length == 1)
                    {
                        topTextSize = 20;
                        bottomTextSize = 18;
                    }

                    // Child 0 switches from showing the seat name to showing the total. Child 1
                    // then takes over the seat name, in bold white.
                    gameObject.transform.GetChild(0).GetComponent<Text>().fontSize = topTextSize;
                    gameObject.transform.GetChild(0).GetComponent<Text>().alignment = TextAnchor.LowerCenter;
                    gameObject.transform.GetChild(0).GetComponent<Text>().color = new Color32(114, 62, 8, 255);
                    gameObject.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();

                    gameObject.transform.GetChild(1).GetComponent<Text>().text = gameObject.name;
                    gameObject.transform.GetChild(1).GetComponent<Text>().fontSize = bottomTextSize;
                    gameObject.transform.GetChild(1).GetComponent<Text>().fontStyle = FontStyle.Bold;
                    gameObject.transform.GetChild(1).GetComponent<Text>().color = Color.white;


                    if (chip > 0)
                    {
                        if (gameObject.name.Length == 3)
                        {
                            // Integer division picks the tab for the hundreds digit, so seat "375"
                            // marks tab 3 of the triple-number panel as holding a bet.
                            int groupNo = Convert.ToInt32(gameObject.name) / 100;

                            // In TC1 the tripleNumberPanelSwitch sits on the parent of
                            // tripleBetContainer. The DOUBLE_CHANCE branch reads it from the
                            // container itself.
                            tripleNumberPanelSwitch tripleBetScript = UIManager.Instance.game.GetComponent<Game>().tripleBetContainer.transform.parent.GetComponent<tripleNumberPanelSwitch>();
                            Tab tripleBetTab = tripleBetScript.tripleBetTabHeader[groupNo].GetComponent<Tab>();
                            tripleBetTab.tabState = tripleNumberPanelSwitch.TabState.BET;
                            tripleBetScript.ChangeTabSprite(groupNo, tripleNumberPanelSwitch.TabState.BET);
                        }

                        changeBtnBG();

                        UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.DOUBLE, true);
                        UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.CLEAR, true);

                        if (!undo)
                        {
                            // Records only the increase. For example, lastBet 20 and chip 50 push
                            // 30 and set lastBet to 50.
                            int lastBetPlaced = chip - lastBet;
                            betHistory.AddLast(lastBetPlaced);
                            lastBet = chip;
                        }
                    }
                    else
                    {
                        clear();
                    }

                    // Keeps the popup's amount and win figures in step with seatBetDict after
                    // every update, including after a reset.
                    RefreshSuggestionBox();
                    break;
                }
            case GameUtils.GameType.GameS2W:
            case GameUtils.GameType.GameS2W2:
                {


                    // The spin layouts nest their texts one level deeper: the seat name is under
                    // child 0 and the total is under child 1.
                    gameObject.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = gameObject.name;


                    gameObject.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = chip.ToString();


                    // chipValue must be set before BetButtonChipUpdate, which builds the chip
                    // stack from it.
                    chipValue = chip;
                    BetButtonChipUpdate();




                    if (chip > 0)
                    {
                        UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.DOUBLE, true);
                        UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.CLEAR, true);
                        // Only the spin layouts have a REMOVE button; clear disables it again once
                        // no seat holds a bet.
                        UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.REMOVE, true);

                        if (!undo)
                        {
                            int lastBetPlaced = chip - lastBet;
                            betHistory.AddLast(lastBetPlaced);
                            lastBet = chip;
                        }
                    }
                    else
                    {
                        clear();
                    }

                    RefreshSuggestionBox();
                    break;
                }
            case GameUtils.GameType.DOUBLE_CHANCE:
                {
                    int topTextSize = 25;
                    int bottomTextSize = 18;
                    if (seat.Length == 3)
                    {
                        topTextSize = 16;
                        bottomTextSize = 15;
                    }
                    else if (seat.Length == 2)
                    {
                        topTextSize = 16;
                        bottomTextSize = 15;
                    }
                    else if (seat.Length == 1)
                    {
                        topTextSize = 20;
                        bottomTextSize = 18;
                    }

                    gameObject.transform.GetChild(0).GetComponent<Text>().fontSize = topTextSize;

                    // In DOUBLE_CHANCE, one-character seats override both sizes set above with 35.
                    if (seat.Length == 1)
                    {
                        gameObject.transform.GetChild(0).GetComponent<Text>().fontSize = 35;
                    }

                    gameObject.transform.GetChild(0).GetComponent<Text>().alignment = TextAnchor.LowerCenter;
                    gameObject.transform.GetChild(0).GetComponent<Text>().color = new Color32(114, 62, 8, 255);
                    gameObject.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();

                    gameObject.transform.GetChild(1).GetComponent<Text>().text = gameObject.name;
                    gameObject.transform.GetChild(1).GetComponent<Text>().fontSize = bottomTextSize;

                    if (seat.Length == 1)
                    {
                        gameObject.transform.GetChild(1).GetComponent<Text>().fontSize = 35;
                    }

                    gameObject.transform.GetChild(1).GetComponent<Text>().fontStyle = FontStyle.Bold;
                    gameObject.transform.GetChild(1).GetComponent<Text>().color = Color.white;


                    if (chip > 0)
                    {
                        if (gameObject.name.Length == 3)
                        {
                            int groupNo = Convert.ToInt32(gameObject.name) / 100;
                            tripleNumberPanelSwitch tripleBetScript = UIManager.Instance.game.GetComponent<Game>().tripleBetContainer.GetComponent<tripleNumberPanelSwitch>();


                            Tab tripleBetTab = tripleBetScript.tripleBetTabHeader[groupNo].GetComponent<Tab>();
                            tripleBetTab.tabState = tripleNumberPanelSwitch.TabState.BET;
                            tripleBetScript.ChangeTabSprite(groupNo, tripleNumberPanelSwitch.TabState.BET);
                        }

                        changeBtnBG();

                        UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.DOUBLE, true);
                        UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.CLEAR, true);

                        if (!undo)
                        {
                            int lastBetPlaced = chip - lastBet;
                            betHistory.AddLast(lastBetPlaced);
                            lastBet = chip;
                        }
                    }
                    else
                    {
                        clear();
                    }

                    RefreshSuggestionBox();
                    break;
                }



        }

    }

    /// <summary>
    /// Rebuilds the chip stack under ChipContainer to represent chipValue. It walks the
    /// denominations from the last index to the first and takes each one at most once. With
    /// hypothetical values 10, 50 and 100, a total of 160 gives one of each, and 250 also gives one
    /// of each, leaving 90 in remainder that no chip represents.
    /// </summary>
    void BetButtonChipUpdate()
    {

        remainder = chipValue;
        // GameS2W2 has its own spin component, STW2.GameSpin, whose chips carry their own sprites.
        bool isGameS2W2 = UIManager.Instance.gameType == GameUtils.GameType.GameS2W2;
        // selectedChip supplies the denomination of each chip button through its HoverButton.chips
        // value.
        GameObject[] selectedChip = isGameS2W2 ? UIManager.Instance.game.GetComponent<STW2.GameSpin>().selectedChip : UIManager.Instance.game.GetComponent<GameSpin>().selectedChip;

        int[] chipCounts = new int[selectedChip.Length];

        for (int i = selectedChip.Length - 1; i > -1; i--)
        {
            if (remainder >= selectedChip[i].GetComponent<HoverButton>().chips)
            {
                chipCounts[i]++;
                remainder -= selectedChip[i].GetComponent<HoverButton>().chips;
            }
        }



        // Destroy is deferred to the end of the frame, so childCount does not shrink during this
        // loop and every old chip is reached.
        for (int j = 0; j < ChipContainer.transform.childCount; j++)
        {

            Destroy(ChipContainer.transform.GetChild(j).gameObject);
        }
        for (int i = 0; i < chipCounts.Length; i++)
        {
            for (int j = 0; j < chipCounts[i]; j++)
            {

                // The spawn position is replaced right away by the local position below, so every
                // chip lands at the same spot inside the container.
                GameObject ChipObj = Instantiate(chipImage, new Vector3(-50, -40, 0), Quaternion.identity, ChipContainer.transform);
                // GameS2W2 copies the sprite from the chip button itself. GameS2W takes the sprite
                // with the same index from GameSpin.chipSprite.
                ChipObj.GetComponent<Image>().sprite = isGameS2W2 ? selectedChip[i].GetComponent<Image>().sprite : UIManager.Instance.game.GetComponent<GameSpin>().chipSprite[i];
                ChipObj.transform.localPosition = new Vector3(-40, -40, 0);
            }
        }


    }

    /// <summary>
    /// Switches the slot background to the selected variant of its colour. clear switches it back
    /// to the plain variant.
    /// </summary>
    public void changeBtnBG()
    {
        UIManager instance = UIManager.Instance;

        if (redBtn == false)
        {
            GetComponent<Image>().sprite = instance.greenSelectedImg;
        }
        else
        {
            GetComponent<Image>().sprite = instance.redSelectedImg;
        }
    }

    /// <summary>
    /// Returns the slot to its empty look with the seat name centred, and removes this seat from
    /// seatBetDict. It empties betHistory and sets lastBet back to zero. When seatBetDict is empty
    /// afterwards, the play buttons that need a bet are disabled.
    /// </summary>
    public void clear()
    {
        UIManager instance = UIManager.Instance;



        switch (UIManager.Instance.gameType)
        {

            case GameUtils.GameType.TC1:
                {
                    int topTextSize = 25;
                    // Two- and three-character names use 18, and one-character names keep 25.
                    if (gameObject.name.Length == 3)
                    {
                        topTextSize = 18;
                    }
                    else if (gameObject.name.Length == 2)
                    {
                        topTextSize = 18;
                    }
                    else if (gameObject.name.Length == 1)
                    {
                        topTextSize = 25;
                    }

                    gameObject.transform.GetChild(0).GetComponent<Text>().fontSize = topTextSize;
                    gameObject.transform.GetChild(0).GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
                    gameObject.transform.GetChild(0).GetComponent<Text>().text = gameObject.name;
                    gameObject.transform.GetChild(0).GetComponent<Text>().color = new Color32(0, 0, 0, 255);

                    gameObject.transform.GetChild(1).GetComponent<Text>().text = string.Empty;

                    if (redBtn == false)
                    {
                        GetComponent<Image>().sprite = instance.greenImg;
                    }
                    else
                    {
                        GetComponent<Image>().sprite = instance.redImg;
                    }



                    if (UIManager.Instance.seatBetDict.ContainsKey(seat))
                    {

                        UIManager.Instance.seatBetDict.Remove(seat);
                    }


                    // Runs after the seat is removed from seatBetDict, so the popup is refreshed
                    // with a zero amount and zero win. It is not hidden here.
                    RefreshSuggestionBox();
                    betHistory.Clear();
                    lastBet = 0;

                    if (UIManager.Instance.seatBetDict.Count <= 0)
                    {
                        UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.CLEAR, false);
                        UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.DOUBLE, false);
                    }

                    break;
                }
            case GameUtils.GameType.GameS2W:
            case GameUtils.GameType.GameS2W2:
                {
                    gameObject.transform.GetChild(0).GetChild(0).GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
                    gameObject.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = gameObject.name;
                    gameObject.transform.GetChild(0).GetChild(0).GetComponent<Text>().color = new Color32(255, 255, 255, 255);
                    // Resets the name text's top-right inset to zero on the spin layouts.
                    gameObject.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(0, 0f);

                    gameObject.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = string.Empty;

                    for (int j = 0; j < ChipContainer.transform.childCount; j++)
                    {
                        Destroy(ChipContainer.transform.GetChild(j).gameObject);
                    }
                    // Zeroes chipValue together with the destroyed chips, so a later
                    // BetButtonChipUpdate starts from an empty stack.
                    chipValue = 0;

                    if (UIManager.Instance.seatBetDict.ContainsKey(seat))
                    {

                        UIManager.Instance.seatBetDict.Remove(seat);
                    }


                    RefreshSuggestionBox();
                    betHistory.Clear();
                    lastBet = 0;

                    if (UIManager.Instance.seatBetDict.Count <= 0)
                    {
                        UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.REMOVE, false);
                        UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.CLEAR, false);
                        UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.DOUBLE, false);
                    }

                    break;
                }
            case GameUtils.GameType.DOUBLE_CHANCE:
                {
                    int topTextSize = 20;

                    gameObject.transform.GetChild(0).GetComponent<Text>().fontSize = topTextSize;

                    // One-character seats get a larger empty-state font (40) than the others (20).
                    if (seat.Length == 1)
                    {
                        gameObject.transform.GetChild(0).GetComponent<Text>().fontSize = 40;
                    }

                    gameObject.transform.GetChild(0).GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
                    gameObject.transform.GetChild(0).GetComponent<Text>().text = gameObject.name;
                    gameObject.transform.GetChild(0).GetComponent<Text>().color = new Color32(0, 0, 0, 255);

                    gameObject.transform.GetChild(1).GetComponent<Text>().text = string.Empty;


                    if (redBtn == false)
                    {
                        GetComponent<Image>().sprite = instance.greenImg;
                    }
                    else
                    {
                        GetComponent<Image>().sprite = instance.redImg;
                    }



                    if (UIManager.Instance.seatBetDict.ContainsKey(seat))
                    {

                        UIManager.Instance.seatBetDict.Remove(seat);
                    }


                    RefreshSuggestionBox();
                    betHistory.Clear();
                    lastBet = 0;

                    if (UIManager.Instance.seatBetDict.Count <= 0)
                    {
                        UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.CLEAR, false);
                        UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.DOUBLE, false);
                    }

                    break;
                }



        }
    }

    /// <summary>
    /// Takes back the newest history entry. chip is the seat total after the removal. Example:
    /// history 20, 30 and lastBet 50; the pop removes 30, lastBet becomes 20, and the slot is
    /// redrawn with chip. On an empty list LastOrDefault gives 0, but RemoveLast throws
    /// InvalidOperationException, so the history must hold an entry.
    /// </summary>
    public void OnUndo(int chip)
    {
        int removeBet = betHistory.LastOrDefault();
        betHistory.RemoveLast();
        lastBet = lastBet - removeBet;
        valueUpdates(chip, true);

        // Once the last increment is gone the slot is fully reset. clear already drops the seat
        // from seatBetDict, so the check below finds nothing left to remove.
        if (betHistory.Count <= 0)
        {
            clear();

            if (UIManager.Instance.seatBetDict.ContainsKey(seat))
            {

                UIManager.Instance.seatBetDict.Remove(seat);
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {


        // Left and middle clicks do nothing here. Right click asks to remove the newest increment.
        switch (eventData.button)
        {
            case PointerEventData.InputButton.Left:
                {

                    break;
                }
            case PointerEventData.InputButton.Middle:
                {

                    break;
                }
            case PointerEventData.InputButton.Right:
                {




                    AudioManager.Instance.PlayMusic(Music.UNDO);

                    int removeBet = 0;
                    // Only the size of the newest increment is sent. The history itself is not
                    // changed in this method.
                    if (betHistory.Count > 0)
                    {
                        removeBet = betHistory.LastOrDefault();
                        UIManager.Instance.SendClearSingleBetRequest(removeBet, this.seat, false);
                    }

                    break;
                }
        }

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Only TC1 and DOUBLE_CHANCE react to hover, since only they set animator in Start.
        switch (UIManager.Instance.gameType)
        {

            case GameUtils.GameType.TC1:
            case GameUtils.GameType.DOUBLE_CHANCE:
                {
                    onMouseOver = true;
                    animator.gameObject.SetActive(true);
                    animator.Play("betslot_in_anim");
                    Vector3 offset = new Vector3(0.5f, 0.7f, 0.0f);
                    GameObject betInfoUI = UIManager.Instance.betSlotInfoUI;

                    if (seat.Length == 3)
                    {
                        betInfoUI = UIManager.Instance.betSlotInfoRUI;
                        offset = new Vector3(-0.5f, 0.7f, 0.0f);
                    }

                    GameObject insuffBalBox = seat.Length == 3 ? UIManager.Instance.insuffBalanceBoxR : UIManager.Instance.insuffBalanceBox;

                    // While the insufficient-balance box is open for this side, the bet info popup
                    // stays hidden and the popup texts are not updated.
                    if (insuffBalBox.activeSelf == true)
                    {
                        betInfoUI.SetActive(false);
                        return;
                    }


                    // betPriceMap is keyed by seat length. A seat whose length has no entry gets
                    // no popup update.
                    if (gameController.betPriceMap.ContainsKey(seat.Length))
                    {
                        int betPrice = gameController.betPriceMap[seat.Length];


                        if (betInfoUI == null)
                        {
                            return;
                        }

                        int seatAmount = 0;
                        bool hasPlayInSeat = false;


                        if (UIManager.Instance.seatBetDict.ContainsKey(seat))
                        {
                            seatAmount = UIManager.Instance.seatBetDict[seat];
                            hasPlayInSeat = true;
                        }


                        betInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = seat;
                        betInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = seatAmount.ToString();
                        // The possible win is the seat total times the price for the seat length.
                        // For example, 20 at a price of 9 shows 180.
                        betInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = (seatAmount * betPrice).ToString();

                        // The popup is only revealed when the seat already holds a bet. Its texts
                        // and position are updated either way.
                        if (hasPlayInSeat)
                        {
                            betInfoUI.SetActive(true);
                        }

                        betInfoUI.transform.position = transform.position + offset;
                    }
                    break;
                }





        }
    }


    /// <summary>
    /// Updates the popup's number, amount and win texts for this seat, using the same side choice
    /// and formula as OnPointerEnter. It reveals the popup only when the seat holds a positive
    /// amount and the pointer is over the slot, and it never hides the popup.
    /// </summary>
    private void RefreshSuggestionBox()
    {
        Vector3 offset = new Vector3(0.5f, 0.7f, 0.0f);
        GameObject betInfoUI = UIManager.Instance.betSlotInfoUI;

        if (seat.Length == 3)
        {
            offset = new Vector3(-0.5f, 0.7f, 0.0f);
            betInfoUI = UIManager.Instance.betSlotInfoRUI;
        }






        if (betInfoUI != null)
        {
            int seatAmount = 0;
            bool hasPlayInSeat = false;

            if (UIManager.Instance.seatBetDict.ContainsKey(seat))
            {
                hasPlayInSeat = true;
                seatAmount = UIManager.Instance.seatBetDict[seat];
            }

            if (gameController.betPriceMap.ContainsKey(seat.Length))
            {
                int betPrice = gameController.betPriceMap[seat.Length];

                betInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = seat;
                betInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = seatAmount.ToString();
                betInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = (seatAmount * betPrice).ToString();

                if (seatAmount > 0 && hasPlayInSeat && onMouseOver)
                {
                    betInfoUI.SetActive(true);
                }
                betInfoUI.transform.position = transform.position + offset;
            }
        }

    }

    public void OnPointerExit(PointerEventData eventData)
    {

        switch (UIManager.Instance.gameType)
        {

            case GameUtils.GameType.TC1:
            case GameUtils.GameType.DOUBLE_CHANCE:
                {
                    onMouseOver = false;
                    animator.Play("betslot_out_anim");

                    GameObject insuffBalBox = UIManager.Instance.insuffBalanceBox; ;
                    GameObject betInfoUI = null;
                    // One- and two-character seats both use the left popup, and three-character
                    // seats use the right one.
                    if (seat.Length == 2)
                    {
                        betInfoUI = UIManager.Instance.betSlotInfoUI;
                    }
                    else if (seat.Length == 3)
                    {
                        betInfoUI = UIManager.Instance.betSlotInfoRUI;
                    }
                    else
                    {
                        betInfoUI = UIManager.Instance.betSlotInfoUI;
                    }
                    // If the popup is missing, the method returns before the insufficient-balance
                    // box is reset.
                    if (betInfoUI == null)
                    {
                        return;
                    }

                    betInfoUI.SetActive(false);

                    //Insuff Balance.... Resetting Number Panel
                    if (seat.Length == 3)
                    {
                        insuffBalBox = UIManager.Instance.insuffBalanceBoxR;
                    }

                    // Moves the box back onto the slot and hides it, so the next hover in
                    // OnPointerEnter finds it closed.
                    insuffBalBox.transform.position = transform.position;
                    insuffBalBox.SetActive(false);

                    break;
                }





        }
    }


}
