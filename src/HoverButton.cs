/*
 * Turns a button into a selectable betting chip whose behaviour depends on
 * UIManager.Instance.gameType. A left click runs SelectChip, which clears the selected flag and
 * scale on sibling chips under the same parent, stores this chip's value in
 * UIManager.Instance.curChip and marks this one selected, so one chip per parent ends up selected.
 * Update then keeps the current game's chip highlight at the selected chip's local position each
 * frame. The pointer handlers scale the chip or show its own highlight on hover for the TC1 and
 * RT1 types only.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HoverButton : HandCursorButton, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    /// <summary>
    /// Value passed to SelectChip on a left click and stored as UIManager.Instance.curChip.
    /// </summary>
    public int chips;

    /// <summary>
    /// Set by SelectChip on this chip and cleared on its siblings; while true, Update moves the
    /// game's highlight here and OnPointerExit leaves the chip's scale and highlight alone.
    /// </summary>
    public bool selected { get; set; }
    /// <summary>
    /// Per-chip highlight used in RT1: shown on hover or selection, hidden on exit when not
    /// selected, and hidden on each sibling with a HoverButton when another chip is selected.
    /// </summary>
    public Transform dummyChipHighliht;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Each frame the selected chip pulls the game-specific highlight to its own localPosition,
        // so the highlight follows it if the layout moves; unselected chips do nothing, and types
        // not listed here, such as TC1 and the spin games, get no per-frame update.
        switch (UIManager.Instance.gameType)
        {
            case GameUtils.GameType.DOUBLE_CHANCE:
                if (selected)
                {
                    UIManager.Instance.game.GetComponent<GameDC>().chipHighLight.transform.localPosition = transform.localPosition;
                }
                break;
            // The three JJ types share the GameJoker component on UIManager.Instance.game.
            case GameUtils.GameType.GameJJ1:
            case GameUtils.GameType.GameJJ2:
            case GameUtils.GameType.GameJJ3:
                if (selected)
                {
                    UIManager.Instance.game.GetComponent<GameJoker>().chipHighlight.localPosition = transform.localPosition;
                }
                break;
            case GameUtils.GameType.Game16C:
                if (selected)
                {
                    UIManager.Instance.game.GetComponent<GameJoker16C>().chipHighlight.localPosition = transform.localPosition;
                }
                break;
            case GameUtils.GameType.Game52C:
                if (selected)
                {
                    UIManager.Instance.game.GetComponent<Game52C>().chipHighlight.localPosition = transform.localPosition;
                }
                break;
            case GameUtils.GameType.RT1:
                if (selected)
                {
                    UIManager.Instance.game.GetComponent<GameR>().chipHightLight.localPosition = transform.localPosition;
                }
                break;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hover effects exist only for TC1 and RT1; for other types the base handler is not called
        // either.
        switch(UIManager.Instance.gameType)
        {
            case GameUtils.GameType.TC1:
                base.OnPointerEnter(eventData);
                // TC1 enlarges the hovered chip to 1.2, the same scale SelectChip uses to mark the
                // selected chip, and OnPointerExit shrinks it back only when unselected.
                transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                break;
            case GameUtils.GameType.RT1:
                base.OnPointerEnter(eventData);
                
                // In RT1 a hovered unselected chip keeps its normal size and shows its own
                // highlight instead.
                if (!selected)
                {
                    transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    dummyChipHighliht.gameObject.SetActive(true);
                }
                break;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The base handler runs for any mouse button, but only a left click changes the selection.
        base.OnPointerClick(eventData);
        if(eventData.button == PointerEventData.InputButton.Left)
        SelectChip(chips);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // A selected chip keeps its hover look after the pointer leaves, and the base exit handler
        // is skipped for it too.
        if (!selected)
        {
            base.OnPointerExit(eventData);
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            // The highlight is hidden here only when it is assigned.
            if (dummyChipHighliht)
            {
                dummyChipHighliht.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Makes this chip the current one: resets sibling chips under the same parent to scale 1 and
    /// unselected, writes chip to UIManager.Instance.curChip, sets selected here, then positions
    /// any highlight the game type uses; for types not listed only the sound plays. For example,
    /// with three chips under one parent and the second selected, selecting the third clears the
    /// second's flag, so Update moves the highlight to the third.
    /// </summary>
    public void SelectChip(int chip)
    {
        AudioManager.Instance.PlayMusic(Music.CHIPS);
        switch (UIManager.Instance.gameType)
        {
            case GameUtils.GameType.TC1:
                AudioManager.Instance.PlayMusic(Music.CHIPS);
                // This case reads HoverButton from each child without checking for it, so each
                // child of the parent must have one.
                int count = transform.parent.childCount;
                for (int i = 0; i < count; i++)
                {
                    transform.parent.GetChild(i).transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    transform.parent.GetChild(i).GetComponent<HoverButton>().selected = false;
                }
                UIManager.Instance.curChip = chip;
                // Scale 1.2 marks the TC1 selection, matching the hover size.
                transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                selected = true;
                break;
            case GameUtils.GameType.DOUBLE_CHANCE:
                AudioManager.Instance.PlayMusic(Music.CHIPS);
                count = transform.parent.childCount;
                for (int i = 0; i < count; i++)
                {
                    transform.parent.GetChild(i).transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    // Children without a HoverButton still get their scale reset but have no flag
                    // to clear.
                    if (transform.parent.GetChild(i).GetComponent<HoverButton>())
                        transform.parent.GetChild(i).GetComponent<HoverButton>().selected = false;
                }
                UIManager.Instance.curChip = chip;
                
                transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                selected = true;
                // The DC highlight is shown and moved to this chip's world position at once;
                // Update then keeps it at the chip's local position each frame.
                UIManager.Instance.game.GetComponent<GameDC>()
                    .chipHighLight.SetActive(true);

                UIManager.Instance.game.GetComponent<GameDC>()
                    .chipHighLight.transform.position = transform.position;
                break;
            case GameUtils.GameType.GameS2W:
                transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
                // REMOVE is enabled when seatBetDict already holds at least one entry.
                if (UIManager.Instance.seatBetDict.Count > 0)
                {
                    UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.REMOVE, true);
                }
                AudioManager.Instance.PlayMusic(Music.CHIPS);
                count = transform.parent.childCount;
                for (int i = 0; i < count; i++)
                {
                    transform.parent.GetChild(i).transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    if (transform.parent.GetChild(i).GetComponent<HoverButton>())
                        transform.parent.GetChild(i).GetComponent<HoverButton>().selected = false;
                }
                UIManager.Instance.curChip = chip;

                // The 0.95 scale set at the start of this case is replaced here by 1.0 before the
                // method returns.
                transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                UIManager.Instance.game.GetComponent<GameSpin>().chipHighLight.SetActive(true);
                UIManager.Instance.game.GetComponent<GameSpin>()
                    .chipHighLight.transform.position = transform.position;
                selected = true;
                break;
            case GameUtils.GameType.GameS2W2:
                transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
                if (UIManager.Instance.seatBetDict.Count > 0)
                {
                    UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.REMOVE, true);
                }
                AudioManager.Instance.PlayMusic(Music.CHIPS);
                count = transform.parent.childCount;
                for (int i = 0; i < count; i++)
                {
                    transform.parent.GetChild(i).transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    if (transform.parent.GetChild(i).GetComponent<HoverButton>())
                        transform.parent.GetChild(i).GetComponent<HoverButton>().selected = false;
                }
                UIManager.Instance.curChip = chip;

                transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                // Same steps as GameS2W, but the highlight lives on the GameSpin type in the STW2
                // namespace.
                UIManager.Instance.game.GetComponent<STW2.GameSpin>().chipHighLight.SetActive(true);
                UIManager.Instance.game.GetComponent<STW2.GameSpin>()
                    .chipHighLight.transform.position = transform.position;
                selected = true;
                break;
            case GameUtils.GameType.GameJJ1:
            case GameUtils.GameType.GameJJ2:
            case GameUtils.GameType.GameJJ3:
                AudioManager.Instance.PlayMusic(Music.CHIPS);
                count = transform.parent.childCount;
                for (int i = 0; i < count; i++)
                {
                    transform.parent.GetChild(i).transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    if (transform.parent.GetChild(i).GetComponent<HoverButton>())
                        transform.parent.GetChild(i).GetComponent<HoverButton>().selected = false;
                }
                UIManager.Instance.curChip = chip;

                // No highlight is touched here; Update places GameJoker's highlight once selected
                // is true.
                transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                selected = true;
                break;
            case GameUtils.GameType.Game16C:
            case GameUtils.GameType.Game52C:
                AudioManager.Instance.PlayMusic(Music.CHIPS);
                count = transform.parent.childCount;
                for (int i = 0; i < count; i++)
                {
                    transform.parent.GetChild(i).transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    if (transform.parent.GetChild(i).GetComponent<HoverButton>())
                        transform.parent.GetChild(i).GetComponent<HoverButton>().selected = false;
                }
                UIManager.Instance.curChip = chip;

                // 16C and 52C likewise rely on Update to move their own highlight.
                transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                selected = true;
                break;
            case GameUtils.GameType.RT1:
                count = transform.parent.childCount;
                for (int i = 0; i < count; i++)
                {
                    transform.parent.GetChild(i).transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    if (transform.parent.GetChild(i).GetComponent<HoverButton>())
                    {
                        transform.parent.GetChild(i).GetComponent<HoverButton>().selected = false;
                        // RT1 also hides each sibling's own highlight, so after the loop only this
                        // chip's is switched on.
                        transform.parent.GetChild(i).GetComponent<HoverButton>().dummyChipHighliht.gameObject.SetActive(false);
                    }
                }
                UIManager.Instance.curChip = chip;
                selected = true;
                transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                dummyChipHighliht.gameObject.SetActive(true);
                // GameR positions its highlight from this chip's Transform; Update then tracks it
                // by local position.
                UIManager.Instance.game.GetComponent<GameR>()
                .SetChipHighLightPos(transform);
                break;
        }
            
    }


}
