/*
 * Drives the top header bar: mute toggling, the password dialog, lobby and game tab switching, and
 * username and balance display. SwitchGame restyles some controls for the chosen game and then
 * hides the whole header through its CanvasGroup. SwitchToLobby makes the header visible again and
 * restores the lobby styling. It also sets the shared game type to NO_GAME, which GameManager
 * checks before deciding whether to close a game or exit. Closing a game and leaving the lobby are
 * sent as server requests through SFSConnect.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;

using Aptitude;

public class Header : MonoBehaviour {
    public Button tcTab;
    public Button lobbyTab;
    public Button closeGameBtn;
	public Button keyBtn;
	public Button exitBtn;
	public Button minBtn;	
	public Sprite gameBalSprite;
	public Image welcomeImg;
	public GameObject balance;
	public Transform gameBalTrans;	
	/// <summary>
	/// Starting local position of the game balance, captured once in Awake.
	/// </summary>
	private Vector2 gameBalVector;

	public Sprite gameExitNormalSprite;
	public Sprite gameExitPressedSprite;
	public Sprite gameMinNormalSprite;
	public Sprite gameMinPressedSprite;

	public Text usernameTxt;
	public Text balTxt;
	public Text balChipTxt;
	public Text amuseTxt;
	public GameObject logo;

	public Button muteButton;
	public Sprite muteOn;
	public Sprite muteOff;

	public bool muteB;

	/// <summary>
	/// Wiring the mute listener here means it exists before any Start or click runs.
	/// </summary>
	void Awake()
	{
		muteButton.onClick.AddListener (() => {
			Mute ();
		});
		logo.SetActive (false);
		gameBalVector = gameBalTrans.localPosition;
	}

	void Start()
	{
	}

	public void CloseTripleChance()
	{
		// The command name goes both in the payload's "cmd" field and as the extension request
		// name.
		SFSObject sfs = new SFSObject ();
		sfs.PutUtfString ("cmd", "close_game");
		SFSConnect.Instance.SendExtensionRequest ("close_game", sfs);
		logo.SetActive (false);
	}

    public void CloseLobby()
    {
        SFSConnect.Instance.SendLogoutRequest();
    }

	/// <summary>
	/// Sources receive the old muteB before it flips. Starting from false, the first call disables
	/// every source found, sets muteB true, shows muteOn and calls AudioManager.Mute(false). The
	/// next call reverses each step. FindObjectsOfType returns only active objects, so sources that
	/// are inactive or created later keep their state.
	/// </summary>
	public void Mute()
	{   
		AudioSource[] audioSrcs = FindObjectsOfType<AudioSource> ();

		foreach (AudioSource src in audioSrcs) 
		{
			src.enabled = muteB;
		}

		muteB = !muteB;

		if(muteB)
			muteButton.GetComponent<Image> ().sprite = muteOn;
		else
			muteButton.GetComponent<Image> ().sprite = muteOff;
		
		AudioManager.Instance.Mute (!muteB);
	}

    public void OnSelectLobby()
    {
        Debug.Log("OnSelectLobby");
        UIManager.Instance.frontPanel.SetActive(true);
        // The lobby tab passes true as the second flag and the game tab passes false. SwitchTab
        // receives the same choice.
        UIManager.Instance.RestLoginAndLobby(false, true);		
        UIManager.Instance.SwitchTab(true);
    }

    public void OnSelectTC()
    {
		UIManager.Instance.RestLoginAndLobby (false, false);
		UIManager.Instance.SwitchTab (false);		
    }

	public void OnPasswordChange()
	{
		UIManager.Instance.passwordDialog.SetActive (true);
	}

    /// <summary>
    /// True greys the lobby tab's first-child text (128 per channel); false restores white.
    /// </summary>
    public void ToggleLoobyFontOpacity(bool enable)
    {
        if (enable)
        {
            lobbyTab.transform.GetChild(0).GetComponent<Text>().color = new Color32(128, 128, 128, 255);
        }
        else
        {
            lobbyTab.transform.GetChild(0).GetComponent<Text>().color = new Color32(255, 255, 255, 255);
        }
    }

    public void EnableCloseGameBtn(bool enable)
    {
    }

    /// <summary>
    /// Styling is chosen per game type. Types with no case skip restyling but still reach the hide
    /// step below.
    /// </summary>
    public void SwitchGame(GameUtils.GameType gameType)
    {        
        closeGameBtn.interactable = true;
		switch (gameType)
		{
            case GameUtils.GameType.TC1:

                keyBtn.interactable = false;
                welcomeImg.enabled = true;

                usernameTxt.color = new Color32(255, 255, 255, 255);
                balTxt.color = new Color32(255, 255, 255, 255);
                balChipTxt.color = new Color32(255, 255, 255, 255);
                
                usernameTxt.alignment = TextAnchor.MiddleLeft;
                
                SpriteState spriteExitState;
                spriteExitState = new SpriteState();
                // Highlighted and pressed states share one sprite, so hovering looks the same as
                // pressing.
                spriteExitState.highlightedSprite = gameExitPressedSprite;
                spriteExitState.pressedSprite = gameExitPressedSprite;

                exitBtn.GetComponent<Image>().sprite = gameExitNormalSprite;
                exitBtn.spriteState = spriteExitState;

                SpriteState spriteMinState;
                spriteMinState = new SpriteState();
                spriteMinState.highlightedSprite = gameMinPressedSprite;
                spriteMinState.pressedSprite = gameMinPressedSprite;
              
                minBtn.GetComponent<Image>().sprite = gameMinNormalSprite;
                minBtn.spriteState = spriteMinState;              

                // Alpha 168 of 255 gives a partly transparent white shadow.
                balChipTxt.gameObject.GetComponent<Shadow>().effectColor = new Color32(255, 255, 255, 168);
                
                break;
            case GameUtils.GameType.GameS2W:        
            case GameUtils.GameType.GameS2W2:
            case GameUtils.GameType.RT1:

                keyBtn.GetComponent<Button>().interactable = false;
                welcomeImg.enabled = true;

                usernameTxt.alignment = TextAnchor.MiddleLeft;
                exitBtn.GetComponent<Image>().sprite = gameExitNormalSprite;
                minBtn.GetComponent<Image>().sprite = gameMinNormalSprite;
                break;
			case GameUtils.GameType.DOUBLE_CHANCE:

				keyBtn.GetComponent<Button> ().interactable = false;
                balChipTxt.color = new Color32(255, 255, 255, 255);                

                break;
        }        
        
        // The header is hidden and stops taking input for every game type, including those without
        // a case.
        GetComponent<CanvasGroup>().alpha = 0f;
        GetComponent<CanvasGroup>().interactable = false;   
    }

    public void SwitchToLobby()
    {
        GetComponent<CanvasGroup>().alpha = 1f;
        GetComponent<CanvasGroup>().interactable = true; 
        // This resets the shared game type; closeGameRequest reads it to choose between closing a
        // game and exiting.
        UIManager.Instance.gameType = GameUtils.GameType.NO_GAME;
        
        keyBtn.GetComponent<Button>().interactable = true;
        welcomeImg.enabled = true;

        // Restores the game balance sprite on the balance panel.
        balance.GetComponent<Image>().sprite = gameBalSprite;

        usernameTxt.color = new Color32(255, 255, 255, 255);
        balTxt.color = new Color32(255, 255, 255, 255);
        balChipTxt.color = new Color32(255, 255, 255, 255);     
        usernameTxt.alignment = TextAnchor.MiddleLeft;        
        logo.SetActive(false);

        SpriteState spriteExitState;
        spriteExitState = new SpriteState();
        spriteExitState.highlightedSprite = gameExitPressedSprite;
        spriteExitState.pressedSprite = gameExitPressedSprite;

        exitBtn.GetComponent<Image>().sprite = gameExitNormalSprite;
        exitBtn.spriteState = spriteExitState;

        SpriteState spriteMinState;
        spriteMinState = new SpriteState();
        spriteMinState.highlightedSprite = gameMinPressedSprite;
        spriteMinState.pressedSprite = gameMinPressedSprite;

        minBtn.GetComponent<Image>().sprite = gameMinNormalSprite;
        minBtn.spriteState = spriteMinState;

        balChipTxt.gameObject.GetComponent<Shadow>().effectColor = new Color32(255, 255, 255, 168);
    }

	internal void UpdateUserName(string uName)
	{
		usernameTxt.text = uName;
	}

	internal void UpdateBalance(string v)
	{
		balChipTxt.text = v;
	}
}
