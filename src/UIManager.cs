/*
 * Connects the login and lobby screens, the server-response layer and whichever game is loaded at
 * the moment. SwitchGame starts WaitForSceneLoad, which stores gameType and requests the game's
 * asset bundle. AssetLoader then raises onDownloadSuccess, and OnDownloadSuccess parents the game
 * under the main Canvas, binds gc through AssignInterface, initialises it and switches the tabs to
 * game mode. From then on, most members either route a call by gameType to the matching game
 * component or forward it straight to gc, so game, gc and gameType must agree for those calls to
 * reach anything. The login name, the password and the remember-me flag are kept in PlayerPrefs
 * under a key built from the app identifier and version.
 */
using Aptitude;
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// Every switch below uses gameType as its key. A type that a switch does not list gets the default
/// result (null, false or no call) instead of an error, so adding a game type means adding a case
/// to each switch that should handle it.
/// </summary>
public class UIManager : MonoBehaviour
{
	public bool calculateReportFromGameHistory = false;
	/// <summary>
	/// Common game interface that AssignInterface takes from the component on game. It stays null
	/// until the first download finishes, and UnloadGameScene sets it back to null. Members that
	/// use it without a null check therefore need a loaded and bound game.
	/// </summary>
	GameUtils.GameCentre gc = null;

	/// <summary>
	/// WaitForSceneLoad sets this before the asset download starts, so it already names the new
	/// game when OnDownloadSuccess and AssignInterface run.
	/// </summary>
	public GameUtils.GameType gameType{get;set;}

	/// <summary>
	/// Only TC1 and DOUBLE_CHANCE games have this box. For any other type, and while no game is
	/// loaded, the getter returns null. For example, with gameType GameS2W no case matches and
	/// retVal stays null.
	/// </summary>
	public GameObject insuffBalanceBox
	{
		get
		{
			GameObject retVal = null;
			if(game != null)
			{
				switch (gameType)
				{
				case GameUtils.GameType.TC1:
					retVal = game.GetComponent<Game>().insuffBalanceBox;
					break;
				case GameUtils.GameType.DOUBLE_CHANCE:
					retVal = game.GetComponent<GameDC>().insuffBalanceBox;
					break;
				}
			}
			return retVal;
		}
	}

	/// <summary>
	/// Same lookup as insuffBalanceBox, reading the R variant of the box. The result is null
	/// outside TC1 and DOUBLE_CHANCE.
	/// </summary>
	public GameObject insuffBalanceBoxR
	{
		get
		{
			GameObject retVal = null;
			if(game != null)
			{
				switch (gameType)
				{
				case GameUtils.GameType.TC1:
					retVal = game.GetComponent<Game>().insuffBalanceBoxR;
					break;
				case GameUtils.GameType.DOUBLE_CHANCE:
					retVal = game.GetComponent<GameDC>().insuffBalanceBoxR;
					break;
				}
			}
			return retVal;
		}
	}


	
	/// <summary>
	/// Returns 0 when no game interface is bound. The pass-through properties next to it read gc
	/// directly and have no such fallback.
	/// </summary>
	internal int gameTime
	{
		get {
			var gt = 0;
			if (gc != null)
			{
				gt = gc.gameTime;
			}
			return gt;
		}
	}
	

	/// <summary>
	/// Reads and writes go straight to gc, so this property and the pass-through properties below
	/// need a bound game interface.
	/// </summary>
	internal bool powerSpinMode
	{
		get {	return gc.powerSpinMode;}
		set {	gc.powerSpinMode = value;}
	}

	internal int powerSpinValue 
	{
		get {	return gc.powerSpinValue;}
		set {	gc.powerSpinValue = value;}
	}

	/// <summary>
	/// The chip value is held by the game interface, not here, so it is lost when gc is replaced on
	/// a game switch.
	/// </summary>
	public int curChip
	{
		get { return gc.curChip; }
		set { gc.curChip = value; }
	}

	/// <summary>
	/// The bet dictionaries are string-keyed with int values. Both accessors only pass through to
	/// gc, so each game keeps its own set.
	/// </summary>
	public System.Collections.Generic.Dictionary<string, int> seatBetDict
	{
		get { return gc.seatBetDict; }
		set { gc.seatBetDict = value; }
	}

	public System.Collections.Generic.Dictionary<string, int> groupBetDict
	{
		get { return gc.groupBetDict; }
		set { gc.groupBetDict = value; }
	}

	public System.Collections.Generic.Dictionary<string, int> previousBet
	{
		get { return gc.previousBet; }
		set { gc.previousBet = value; }
	}

	public System.Collections.Generic.Dictionary<string, int> previousGroupBet
	{
		get { return gc.previousGroupBet; }
		set { gc.previousGroupBet = value; }
	}

	/// <summary>
	/// Only the JJ1–JJ3, 16C and 52C games recompute their group totals. JJ1 and JJ2 share the
	/// GameJoker component, and JJ3 uses the JJ3 namespace variant. Other types do nothing. Nothing
	/// checks game for null, so a game of one of these types must be loaded.
	/// </summary>
	internal void UpdateTotalBalanceGroupJJ ()
	{
		switch (gameType)
		{
		case GameUtils.GameType.GameJJ3:
			game.GetComponent<JJ3.GameJoker>().UpdateTotalBalanceGroup();
			break;
		case GameUtils.GameType.GameJJ2:
		case GameUtils.GameType.GameJJ1:
			game.GetComponent<GameJoker>().UpdateTotalBalanceGroup();
			break;
		case GameUtils.GameType.Game16C:
			game.GetComponent<GameJoker16C>().UpdateTotalBalanceGroup();
			break;
		case GameUtils.GameType.Game52C:
			game.GetComponent<Game52C>().UpdateTotalBalanceGroup();
			break;
		}
	}

	/// <summary>
	/// Same TC1/DOUBLE_CHANCE lookup as the balance boxes. The result is null for every other type
	/// and while no game is loaded.
	/// </summary>
	public GameObject betSlotInfoUI
	{
		get
		{
			GameObject retVal = null;
			if(game != null)
			{
				switch (gameType)
				{
				case GameUtils.GameType.TC1:
					retVal = game.GetComponent<Game>().betSlotInfoUI;
					break;
				case GameUtils.GameType.DOUBLE_CHANCE:
					retVal = game.GetComponent<GameDC>().betSlotInfoUI;
					break;
				}
			}
			return retVal;
		}
	}

	/// <summary>
	/// R variant of betSlotInfoUI, with the same two supported types and the same null result for
	/// the rest.
	/// </summary>
	public GameObject betSlotInfoRUI
	{
		get
		{
			GameObject retVal = null;
			if(game != null)
			{
				switch (gameType)
				{
				case GameUtils.GameType.TC1:
					retVal = game.GetComponent<Game>().betSlotInfoRUI;
					break;
				case GameUtils.GameType.DOUBLE_CHANCE:
					retVal = game.GetComponent<GameDC>().betSlotInfoRUI;
					break;
				}
			}
			return retVal;
		}
	}

	/// <summary>
	/// The sprite getters from here to wonImg follow one rule. TC1 reads the sprite from Game and
	/// DOUBLE_CHANCE from GameDC. Every other type, and an unloaded game, yields null, so callers
	/// must handle a null Sprite.
	/// </summary>
	public Sprite redImg
	{
		get
		{
			Sprite retVal = null;
			if(game != null)
			{
				switch (gameType)
				{
				case GameUtils.GameType.TC1:
					retVal = game.GetComponent<Game>().redImg;
					break;
				case GameUtils.GameType.DOUBLE_CHANCE:
					retVal = game.GetComponent<GameDC>().redImg;
					break;
				}
			}
			return retVal;
		}
	}

	public Sprite greenImg
	{
		get
		{
			Sprite retVal = null;
			if(game != null)
			{
				switch (gameType)
				{
				case GameUtils.GameType.TC1:
					retVal = game.GetComponent<Game>().greenImg;
					break;
				case GameUtils.GameType.DOUBLE_CHANCE:
					retVal = game.GetComponent<GameDC>().greenImg;
					break;
				}
			}
			return retVal;
		}
	}

	public Sprite redSelectedImg
	{
		get
		{
			Sprite retVal = null;
			if(game != null)
			{
				switch (gameType)
				{
				case GameUtils.GameType.TC1:
					retVal = game.GetComponent<Game>().redSelectedImg;
					break;
				case GameUtils.GameType.DOUBLE_CHANCE:
					retVal = game.GetComponent<GameDC>().redSelectedImg;
					break;
				}
			}
			return retVal;
		}
	}

	public Sprite greenSelectedImg
	{
		get
		{
			Sprite retVal = null;
			if(game != null)
			{
				switch (gameType)
				{
				case GameUtils.GameType.TC1:
					retVal = game.GetComponent<Game>().greenSelectedImg;
					break;
				case GameUtils.GameType.DOUBLE_CHANCE:
					retVal = game.GetComponent<GameDC>().greenSelectedImg;
					break;
				}
			}
			return retVal;
		}
	}

	public Sprite wonImg
	{
		get
		{
			Sprite retVal = null;
			if(game != null)
			{
				switch (gameType)
				{
				case GameUtils.GameType.TC1:
					retVal = game.GetComponent<Game>().wonImg;
					break;
				case GameUtils.GameType.DOUBLE_CHANCE:
					retVal = game.GetComponent<GameDC>().wonImg;
					break;
				}
			}
			return retVal;
		}
	}
	
	/// <summary>
	/// Total-play panel, found only on the TC1 and DOUBLE_CHANCE components. The result is null
	/// otherwise.
	/// </summary>
	public GameObject totalPlayInfoUI
	{
		get
		{
			GameObject retVal = null;
			if(game != null)
			{
				switch (gameType)
				{
				case GameUtils.GameType.TC1:
					retVal = game.GetComponent<Game>().totalPlayInfoUI;
					break;
				case GameUtils.GameType.DOUBLE_CHANCE:
					retVal = game.GetComponent<GameDC>().totalPlayInfoUI;
					break;
				}
			}
			return retVal;
		}
	}

	public GameObject totalPlayInfoRUI
	{
		get
		{
			GameObject retVal = null;
			if(game != null)
			{
				switch (gameType)
				{
				case GameUtils.GameType.TC1:
					retVal = game.GetComponent<Game>().totalPlayInfoRUI;
					break;
				case GameUtils.GameType.DOUBLE_CHANCE:
					retVal = game.GetComponent<GameDC>().totalPlayInfoRUI;
					break;
				}
			}
			return retVal;
		}
	}

	/// <summary>
	/// Covers every wheel-based type, with JJ1 and JJ2 sharing GameJoker. ABC1, TFC1, HR1 and
	/// DC_AB1 have no case, so they return null.
	/// </summary>
	public GameObject wheel
	{
		get
		{
			GameObject retVal = null;
			if(game != null)
			{
				switch (gameType)
				{
				case GameUtils.GameType.TC1:
					retVal = game.GetComponent<Game>().wheel;
					break;
				case GameUtils.GameType.GameS2W:
					retVal = game.GetComponent<GameSpin>().wheel;
					break;
				case GameUtils.GameType.GameS2W2:
					retVal = game.GetComponent<STW2.GameSpin>().wheel;
					break;
				case GameUtils.GameType.DOUBLE_CHANCE:
					retVal = game.GetComponent<GameDC>().wheel;
					break;
				case GameUtils.GameType.GameJJ3:
					retVal = game.GetComponent<JJ3.GameJoker>().wheel;
					break;
				case GameUtils.GameType.GameJJ1:
				case GameUtils.GameType.GameJJ2:
					retVal = game.GetComponent<GameJoker>().wheel;
					break;
				case GameUtils.GameType.Game16C:
					retVal = game.GetComponent<GameJoker16C>().wheel;
					break;
				case GameUtils.GameType.Game52C:
					retVal = game.GetComponent<Game52C>().wheel;
					break;
				case GameUtils.GameType.RT1:
					retVal = game.GetComponent<GameR>().wheel;
					break;
				}
			}
			return retVal;
		}
	}

	/// <summary>
	/// For ABC1, TFC1, HR1 and DC_AB1 the value is read through .gameObject, so the getter returns
	/// a GameObject whatever those components hold. The On…Pressed handlers further down call
	/// GetComponent&lt;InfoPanel&gt; on this result, so those handlers get nothing for a type that
	/// is missing here.
	/// </summary>
	public GameObject infoPanel
	{
		get
		{
			GameObject retVal = null;
			if(game != null)
			{
				switch (gameType)
				{
				case GameUtils.GameType.TC1:
					retVal = game.GetComponent<Game>().infoPanel;
					break;
				case GameUtils.GameType.DOUBLE_CHANCE:
					retVal = game.GetComponent<GameDC>().infoPanel;
					break;
				case GameUtils.GameType.GameS2W:
					retVal = game.GetComponent<GameSpin>().infoPanel;
					break;
				case GameUtils.GameType.GameS2W2:
					retVal = game.GetComponent<STW2.GameSpin>().infoPanel;
					break;
				case GameUtils.GameType.GameJJ3:
					retVal = game.GetComponent<JJ3.GameJoker>().infoPanel;
					break;
				case GameUtils.GameType.GameJJ1:
				case GameUtils.GameType.GameJJ2:
					retVal = game.GetComponent<GameJoker>().infoPanel;
					break;
				case GameUtils.GameType.Game16C:
					retVal = game.GetComponent<GameJoker16C>().infoPanel;
					break;
				case GameUtils.GameType.Game52C:
					retVal = game.GetComponent<Game52C>().infoPanel;
					break;
				case GameUtils.GameType.RT1:
					retVal = game.GetComponent<GameR>().infoPanel;
					break;
				case GameUtils.GameType.ABC1:
					retVal = game.GetComponent<ABC1.GameAB>().infoPanel.gameObject;
					break;
				case GameUtils.GameType.TFC1:
					retVal = game.GetComponent<TFC1.GameTFC>().infoPanel.gameObject;
					break;
				case GameUtils.GameType.HR1:
					retVal = game.GetComponent<HR1.GameTez>().infoPanel.gameObject;
					break;
				case GameUtils.GameType.DC_AB1:
					retVal = game.GetComponent<AB1.GameAB>().infoPanel.gameObject;
					break;
				}
			}
			return retVal;
		}
	}

	/// <summary>
	/// Array of chip objects from the active game. ABC1, TFC1, HR1, DC_AB1 and an unloaded game all
	/// return null.
	/// </summary>
	public GameObject[] selectedChip
	{
		get
		{
			GameObject[] retVal = null;
			if(game != null)
			{

				switch (gameType)
				{
				case GameUtils.GameType.TC1:
					retVal = game.GetComponent<Game>().selectedChip;
					break;
				case GameUtils.GameType.DOUBLE_CHANCE:
					retVal = game.GetComponent<GameDC>().selectedChip;
					break;
				case GameUtils.GameType.GameS2W:
					retVal = game.GetComponent<GameSpin>().selectedChip;
					break;
				case GameUtils.GameType.GameS2W2:
					retVal = game.GetComponent<STW2.GameSpin>().selectedChip;
					break;
				case GameUtils.GameType.GameJJ1:
				case GameUtils.GameType.GameJJ2:
					retVal = game.GetComponent<GameJoker>().selectedChip;
					break;
				case GameUtils.GameType.GameJJ3:
					retVal = game.GetComponent<JJ3.GameJoker>().selectedChip;
					break;
				case GameUtils.GameType.Game16C:
					retVal = game.GetComponent<GameJoker16C>().selectedChip;
					break;
				case GameUtils.GameType.Game52C:
					retVal = game.GetComponent<Game52C>().selectedChip;
					break;
				case GameUtils.GameType.RT1:
					retVal = game.GetComponent<GameR>().selectedChip;
					break;
				}
			}
			return retVal;
		}
	}

	/// <summary>
	/// This getter, startG, the button-container getters and winMarker read the GameR component
	/// without checking gameType or null. They only have a meaning while an RT1 game is loaded.
	/// </summary>
	public GameObject betChipPrefab
	{
		get
		{
			var retVal = game.GetComponent<GameR> ().betChipPrefab;
			return retVal;
		}
	}

	/// <summary>
	/// Both directions go straight to the GameR component's startG field, so the flag belongs to
	/// that game object and is lost with it.
	/// </summary>
	public bool startG
	{
		get
		{
			bool retVal = false;
			retVal = game.GetComponent<GameR> ().startG;
			return retVal;
		}
		set{ game.GetComponent<GameR> ().startG = value;}
	}

	public Transform buttonContainer
	{
		get
		{
			Transform retVal = null;
			retVal = game.GetComponent<GameR> ().buttonContainer;
			return retVal;
		}
	}

	public Transform leftButtonContainer
	{
		get
		{
			Transform retVal = null;
			retVal = game.GetComponent<GameR> ().leftButtonContainer;
			return retVal;
		}
	}
	

	public Transform midButtonContainer
	{
		get
		{
			Transform retVal = null;
			retVal = game.GetComponent<GameR> ().midButtonContainer;
			return retVal;
		}
	}

	public Transform rightButtonContainer
	{
		get
		{
			Transform retVal = null;
			retVal = game.GetComponent<GameR> ().rightButtonContainer;
			return retVal;
		}
	}

	/// <summary>
	/// Unlike normalSprite further down, this getter has no Game52C case and returns null for that
	/// type. It also reads game without a null check.
	/// </summary>
	internal Sprite normalSpriteJJ
	{
		get 
		{
			Sprite retVal = null;
			switch (gameType)
			{
				case GameUtils.GameType.GameJJ1:
				case GameUtils.GameType.GameJJ2:
					retVal = game.GetComponent<GameJoker>().normalSprite;
					break;
				case GameUtils.GameType.GameJJ3:
					retVal = game.GetComponent<JJ3.GameJoker>().normalSprite;
					break;
				case GameUtils.GameType.Game16C:
					retVal = game.GetComponent<GameJoker16C>().normalSprite;
				break;
			}
			return retVal;
		}
	}

	public GameObject winMarker
	{
		get
		{
			GameObject retVal = null;
			retVal = game.GetComponent<GameR> ().winMarker;
			return retVal;
		}
	}

	/// <summary>
	/// Uses Unity's implicit bool on game, which is false both for null and for a destroyed object.
	/// It then forwards to GameR whatever gameType is.
	/// </summary>
	public void SplitIndicatorTxtUpdate(string split2)
	{
		if (game) 
		{
			game.GetComponent<GameR> ().SplitIndicatorTxtUpdate (split2);
		}
	}

    /// <summary>
    /// ResetHighlight calls GetComponent on this result. RT1, ABC1, TFC1, HR1 and DC_AB1 return
    /// null here, and ResetHighlight has no case for them either.
    /// </summary>
    public GameObject highlight
    {
        get
        {
            GameObject retVal = null;
            if (game != null)
            {

                switch (gameType)
                {
                    case GameUtils.GameType.TC1:
                        retVal = game.GetComponent<Game>().highlight;
                        break;
                    case GameUtils.GameType.GameS2W:
                        retVal = game.GetComponent<GameSpin>().highlight;
                        break;
                    case GameUtils.GameType.GameS2W2:
                        retVal = game.GetComponent<STW2.GameSpin>().highlight;
                        break;
                    case GameUtils.GameType.DOUBLE_CHANCE:
                        retVal = game.GetComponent<GameDC>().highlight;
                        break;
                    case GameUtils.GameType.GameJJ3:
                        retVal = game.GetComponent<JJ3.GameJoker>().highlight;
                        break;
                    case GameUtils.GameType.GameJJ1:
                    case GameUtils.GameType.GameJJ2:
                        retVal = game.GetComponent<GameJoker>().highlight;
                        break;
                    case GameUtils.GameType.Game16C:
                        retVal = game.GetComponent<GameJoker16C>().highlight;
                        break;
					case GameUtils.GameType.Game52C:
						retVal = game.GetComponent<Game52C>().highlight;
						break;
                }
            }
            return retVal;
        }
    }

    /// <summary>
    /// Tracks the login screen's remember-me choice. RemeberToggle flips it, and SaveUser reads it
    /// to decide whether the password and the flag '1' are written.
    /// </summary>
    public bool rememberMe;
    public bool GameActive;
    /// <summary>
    /// Three particle instances, one per section. Init creates them from winParticlePrefab and
    /// PlayWinPS reuses them. They are hidden in the inspector because they exist only at runtime.
    /// </summary>
    [HideInInspector]
    public GameObject section1WinPS;
    [HideInInspector]
    public GameObject section2WinPS;
    [HideInInspector]
    public GameObject section3WinPS;
    public GameObject winParticlePrefab;
    public GameObject frontPanel;
    public Header header;
    public GameObject login;
    public GameObject lobby;
    public GameObject gameLoader;
    public GameObject bulletinBoard;
    public GameObject updateDialog;
    public GameObject passwordDialog;
    public GameObject lobbyTab;
    public Text lobbyText;
    public GameObject tripleChanceTab;
    public Text GameNameTxt;
    public Sprite tabEnableSprite;
    public Sprite tabDisableSprite;
    public Sprite pwdDisable;
    public Sprite pwdEnable;
    public GameObject keyBtn;
    public GameObject retryConPanel;
    public GameObject networkErrorPanel;
    public GameObject signupPanel;
    public Texture2D cursor;
    [HideInInspector]
    public GameObject game;
    /// <summary>
    /// Scene-load operation that Update follows to move the loader bar. While it is null or
    /// finished, Update leaves the bar alone.
    /// </summary>
    private AsyncOperation sceneLoadAsync = null;
    public GameObject alertDialog;
    public GameObject popUpMsg;
    /// <summary>
    /// Cached instance, filled lazily by Instance; some SwitchTab branches read this field
    /// directly.
    /// </summary>
    static UIManager uiManager;
    public enum InputType { Mouse, Keyboard }
    public InputType inputType;
    /// <summary>
    /// Path to Data.json in the application data folder, set in Awake.
    /// </summary>
    private string dataPath;

    /// <summary>
    /// Looks the component up once with FindObjectOfType and caches it. The !uiManager test uses
    /// Unity's object check, so a destroyed instance triggers a fresh search. The result is null if
    /// no UIManager exists in the loaded scenes.
    /// </summary>
    public static UIManager Instance
    {
        get
        {
            if (!uiManager)
                uiManager = FindObjectOfType(typeof(UIManager)) as UIManager;
            return uiManager;
        }
    }

    /// <summary>
    /// Win32 imports from user32.dll, which are only available on Windows builds.
    /// </summary>
    delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);
    [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
    static extern int GetWindowThreadProcessId(HandleRef handle, out int processId);

    [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
    static extern bool EnumWindows(EnumWindowsProc callback, IntPtr extraData);
    [DllImport("user32.dll")]
    static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);

    [DllImport("user32.dll")]
    static extern IntPtr GetActiveWindow();

    /// <summary>
    /// Passes the Win32 minimise command to ShowWindow for the window that is active on this
    /// thread, which minimises the player window.
    /// </summary>
    public void OnMinimizeButtonClick()
    {
        ShowWindow(GetActiveWindow(), 2);
    }

    /// <summary>
    /// Builds the data path and runs Init in Awake, so the panels are hidden and the saved login is
    /// restored before any Start method runs.
    /// </summary>
    void Awake()
    {
        dataPath = Application.dataPath + "/Data.json";
        Init();
    }

    public Text[] gameVersion;

    /// <summary>
    /// Every inspector reference used here must be assigned, and the scene must contain a 'Main
    /// Camera' object with a LoginController for LoadUser; nothing is null-checked. The remember-me
    /// flag and the Login toggle are cleared before LoadUser runs, and LoadUser may turn
    /// rememberMeT back on from saved data.
    /// </summary>
    public void Init()
    {
        header.gameObject.SetActive(false);
        passwordDialog.SetActive(false);
        gameLoader.SetActive(false);
        signupPanel.GetComponent<Signup>().Init();
        updateDialog.SetActive(false);
        login.GetComponent<Login>().rememberMe.isOn = false;
        rememberMe = false;
        LoadUser();
        // Three separate instances let the section wins play at the same time without restarting
        // each other. All three start inactive until PlayWinPS shows one.
        section1WinPS = Instantiate(winParticlePrefab);
        section2WinPS = Instantiate(winParticlePrefab);
        section3WinPS = Instantiate(winParticlePrefab);
        section1WinPS.SetActive(false);
        section2WinPS.SetActive(false);
        section3WinPS.SetActive(false);
    }


    /// <summary>
    /// Puts 'V ' followed by Application.version into every label in gameVersion, so all version
    /// labels show the same text.
    /// </summary>
    void UpdateGameVersion()
    {
        foreach (var txt in gameVersion)
		{
			txt.text = "V " + Application.version;
		}
    }
    
    /// <summary>
    /// Subscribes in Start, after every Awake has run, so AssetLoader.Instance is expected to exist
    /// by now. From then on, each downloaded game reaches OnDownloadSuccess.
    /// </summary>
    void Start()
    {
        UpdateGameVersion();
        AssetLoader.Instance.onDownloadSuccess += OnDownloadSuccess;
    }

    /// <summary>
    /// Builds a three-field record, name,password,flag, and stores it under the
    /// identifier-plus-version key that LoadUser reads. With remember me off the password field is
    /// left empty, so the name player1 is stored as 'player1,,0'.
    /// </summary>
    public void SaveUser()
    {
        LoginController loginController = GameObject.Find("Main Camera").GetComponent<LoginController>();
        // The password is kept only when remember me is set; the fields are escaped so a comma stays in its field.
        string csv = Uri.EscapeDataString(loginController.nameInput.text) + "," + (rememberMe ? Uri.EscapeDataString(loginController.passInput.text) : string.Empty) + "," + (rememberMe ? "1" : "0");
        // The log line records the name and flag but leaves out the password.
        Debug.Log("Saving Data : " + loginController.nameInput.text + "," + (rememberMe ? "1" : "0"));
        // Adding string.Empty changes nothing, so the key is the identifier followed directly by
        // the version. A build with a new version reads a different key and finds no saved login.
        PlayerPrefs.SetString(Application.identifier + string.Empty + Application.version, csv);
    }

    /// <summary>
    /// Reads the record SaveUser wrote. With flag '1', both inputs are filled from the unescaped
    /// fields and rememberMeT is switched on. With '0', both inputs are cleared and the toggle is
    /// switched off. Only the toggle is set here; the rememberMe field keeps the value Init gave
    /// it.
    /// </summary>
    public void LoadUser()
    {
        Debug.Log(Application.identifier + string.Empty + Application.version);
        if (PlayerPrefs.HasKey(Application.identifier + string.Empty + Application.version))
        {

            LoginController loginController = GameObject.Find("Main Camera").GetComponent<LoginController>();
            string csvString = PlayerPrefs.GetString(Application.identifier + string.Empty + Application.version);
            // Because SaveUser escapes both text fields, the only raw commas are the two
            // separators. For example, 'player1,,0' splits into three parts with an empty middle
            // one, and data[2] is '0'.
            string[] data = csvString.Split(',');
            bool saveMe = data[2] == "1" ? true : false;
            if (saveMe)
            {
                loginController.nameInput.text = Uri.UnescapeDataString(data[0]);
                loginController.passInput.text = Uri.UnescapeDataString(data[1]);
                rememberMeT.isOn = true;
            }
            else
            {
                loginController.nameInput.text = string.Empty;
                loginController.passInput.text = string.Empty;
                rememberMeT.isOn = false;
            }
        }
        else
        {
            rememberMeT.isOn = false;
			// When there is no saved record for this identifier and version, every PlayerPrefs
			// entry of the app is deleted, not just the login key.
			PlayerPrefs.DeleteAll ();
        }
    }

    /// <summary>
    /// Tab index and in-play amount live on the game interface, so both need a bound game and both
    /// reset with it.
    /// </summary>
    internal int tripleBetTabIndex
    {
        get { return gc.tripleBetTabIndex; }
        set { gc.tripleBetTabIndex = value; }
    }

    internal int inPlay
    {
        get { return gc.inPlay; }
        set { gc.inPlay = value; }
    }

    public Toggle rememberMeT;

    /// <summary>
    /// Flips rememberMe and sets the Login toggle to match, so the two stay in step whatever state
    /// they start in. Calling it twice restores the original state.
    /// </summary>
    public void RemeberToggle()
    {
        if (rememberMe)
        {
            login.GetComponent<Login>().rememberMe.isOn = false;
            rememberMe = false;
        }
        else
        {
            login.GetComponent<Login>().rememberMe.isOn = true;
            rememberMe = true;
        }
    }

    /// <summary>
    /// While C and L are both held, the key 'PJ' plus the version is deleted again on every frame.
    /// </summary>
    void Update()
    {
		if (Input.GetKey(KeyCode.C) && Input.GetKey(KeyCode.L))
		{
			PlayerPrefs.DeleteKey("PJ" + Application.version);
		}

        if (sceneLoadAsync != null && !sceneLoadAsync.isDone)
        {
            // Unity reports load progress only up to 0.9 until activation, so dividing by 0.9 maps
            // that range onto 0–1. For example, 0.45 becomes 0.5 and 0.9 becomes 1, and Clamp01
            // caps anything above that.
            float progress =  Mathf.Clamp01(sceneLoadAsync.progress / 0.9f);
            gameLoader.GetComponent<GenericLoader>().SetProgress(progress);
        }
    }

    /// <summary>
    /// Only TC1 and DOUBLE_CHANCE have slot info. Other types, and a missing game, do nothing.
    /// </summary>
    void InitSlotInfo()
    {
        if (game != null)
        {
            switch (gameType)
            {
            case GameUtils.GameType.TC1:
                game.GetComponent<Game>().InitSlotInfo();
                break; 
            case GameUtils.GameType.DOUBLE_CHANCE:
                game.GetComponent<GameDC>().InitSlotInfo();
                break;
            }
        }
    }
    /// <summary>
    /// Adds one listener per button that places secRandBetChips[j] on the given section. randomChip
    /// and randButton are copied into locals inside the loop so each delegate keeps its own values;
    /// capturing j would leave every listener with the final loop value. secRandBetChips must be at
    /// least as long as randButtons. Listeners are added rather than replaced, so a second call on
    /// the same buttons bets twice per click.
    /// </summary>
    void initRandomBetUI(Button[] randButtons, int[] secRandBetChips, int section)
    {
        for (int j = 0; j < randButtons.Length; j++)
        {
            var randomChip = secRandBetChips[j];
            var randButton = randButtons[j];
            randButtons[j].onClick.AddListener(
                delegate() { RandBet(section, randomChip, randButton); });
        }
    }

    /// <summary>
    /// Only TC1, GameS2W, GameS2W2 and DOUBLE_CHANCE take random bets; clicks for any other type
    /// are ignored.
    /// </summary>
    void RandBet(int section, int randomChip, Button button)
    {
        if (game != null)
        {

            switch (gameType)
            {
                case GameUtils.GameType.TC1:
                    game.GetComponent<Game>().RandBet(section, randomChip, button);
                    break;
                case GameUtils.GameType.GameS2W:
                    game.GetComponent<GameSpin>().RandBet(section, randomChip, button);
                    break;
                case GameUtils.GameType.GameS2W2:
                    game.GetComponent<STW2.GameSpin>().RandBet(section, randomChip, button);
                    break;
                case GameUtils.GameType.DOUBLE_CHANCE:
                    game.GetComponent<GameDC>().RandBet(section, randomChip, button);
                    break;
            }
        }
    }

    /// <summary>
    /// There is no case for Game52C, RT1, ABC1, TFC1, HR1 or DC_AB1, so the call does nothing for
    /// those types.
    /// </summary>
    public void OnClearLeftRandom()
    {
        if (game != null)
        {

            switch (gameType)
            {
                case GameUtils.GameType.TC1:
                    game.GetComponent<Game>().OnClearLeftRandom();
                    break;
                case GameUtils.GameType.DOUBLE_CHANCE:
                    game.GetComponent<GameDC>().OnClearLeftRandom();
                    break;
                case GameUtils.GameType.GameS2W:
                    game.GetComponent<GameSpin>().OnClearLeftRandom();
                    break;
                case GameUtils.GameType.GameS2W2:
                    game.GetComponent<STW2.GameSpin>().OnClearLeftRandom();
                    break;
                case GameUtils.GameType.GameJJ3:
                    game.GetComponent<JJ3.GameJoker>().OnClearLeftRandom();
                    break;
                case GameUtils.GameType.GameJJ1:
                case GameUtils.GameType.GameJJ2:
                    game.GetComponent<GameJoker>().OnClearLeftRandom();
                    break;
                case GameUtils.GameType.Game16C:
                    game.GetComponent<GameJoker16C>().OnClearLeftRandom();
                    break;
            }
        }
    }

    /// <summary>
    /// Only a TC1 game handles this call; every other type ignores it.
    /// </summary>
    public void OnClearRightRandom()
    {
        if (game != null)
        {

            switch (gameType)
            {
                case GameUtils.GameType.TC1:
                    game.GetComponent<Game>().OnClearRightRandom();
                    break;
            }
        }
    }

    /// <summary>
    /// Besides switching the two panels on or off, this passes the login flag on to the background
    /// of the Login component's button holder.
    /// </summary>
    public void RestLoginAndLobby(bool enableLogin, bool enableLobby)
    {
        EnableLogin(enableLogin);
        EnableLobby(enableLobby);
        login.GetComponent<Login>().EnableBtnHolderBg(enableLogin);
    }

    /// <summary>
    /// These three toggles only change active state; they do not touch any saved login or game
    /// data.
    /// </summary>
    public void EnableLogin(bool enable)
    {
        login.SetActive(enable);
    }
    public void EnableLobby(bool enable)
    {
        lobby.SetActive(enable);
    }

    public void EnableHeader(bool enable)
    {
        header.gameObject.SetActive(enable);
    }



    /// <summary>
    /// Includes Game52C, which normalSpriteJJ leaves out. Both getters read game without a null
    /// check, so a game of a listed type must be loaded.
    /// </summary>
    public Sprite normalSprite
    {
        get
        {
            Sprite retVal = null;
            switch (gameType)
            {
                case GameUtils.GameType.GameJJ3:
                    retVal = game.GetComponent<JJ3.GameJoker>().normalSprite;
                    break;
                case GameUtils.GameType.GameJJ2:
                case GameUtils.GameType.GameJJ1:
                    retVal = game.GetComponent<GameJoker>().normalSprite;
                    break;
                case GameUtils.GameType.Game16C:
                    retVal = game.GetComponent<GameJoker16C>().normalSprite;
                    break;
                case GameUtils.GameType.Game52C:
                    retVal = game.GetComponent<Game52C>().normalSprite;
                break;
            }
            return retVal;
        }
    }

    /// <summary>
    /// Same four-way lookup as normalSprite, returning the bet-state sprite. The result is null for
    /// other types.
    /// </summary>
    public Sprite betSprite
    {
        get
        {
            Sprite retVal = null;
            switch (gameType)
            {
                case GameUtils.GameType.GameJJ3:
                    retVal = game.GetComponent<JJ3.GameJoker>().betSprite;
                    break;
                case GameUtils.GameType.GameJJ2:
                case GameUtils.GameType.GameJJ1:
                    retVal = game.GetComponent<GameJoker>().betSprite;
                    break;
                case GameUtils.GameType.Game16C:
                    retVal = game.GetComponent<GameJoker16C>().betSprite;
                    break;
                case GameUtils.GameType.Game52C:
                    retVal = game.GetComponent<Game52C>().betSprite;
                break;
            }
            return retVal;
        }
    }

    /// <summary>
    /// Title that SwitchTab puts in GameNameTxt when entering game mode. GameS2W and GameS2W2 share
    /// one title, as do JJ1–JJ3, and a type with no case gives null.
    /// </summary>
    string GameName()
    {
        string ret = null;
        switch (gameType)
        {
            case GameUtils.GameType.GameS2W:
            case GameUtils.GameType.GameS2W2:
                ret = "SPIN2WIN TIMER";
                break;
            case GameUtils.GameType.TC1:
                ret = "TRIPLE CHANCE TIMER";
                break;
            case GameUtils.GameType.DOUBLE_CHANCE:
                ret = "DOUBLE CHANCE TIMER";
                break;
            case GameUtils.GameType.GameJJ1:
            case GameUtils.GameType.GameJJ2:
            case GameUtils.GameType.GameJJ3:
                ret = "JEETO JOKER TIMER";
                break;
            case GameUtils.GameType.Game16C:
                ret = "16 CARDS TIMER";
                break;
            case GameUtils.GameType.Game52C:
                ret = "52 CARDS TIMER";
                break;
            case GameUtils.GameType.RT1:
                ret = "JEETO VIP 36 TIMER";
                break;
            case GameUtils.GameType.ABC1:
                ret = "ANDAR BAHAR CARDS TIMER";
                break;
            case GameUtils.GameType.TFC1:
                ret = "24 CARDS CARDS TIMER";
                break;
            case GameUtils.GameType.HR1:
                ret = "HORSE RACE TIMER";
                break;
            case GameUtils.GameType.DC_AB1:
                ret = "DOUBLE CHANCE ANDAR BAHAR TIMER";
                break;
        }

        return ret;
    }

    /// <summary>
    /// With lobby true, this restores the lobby look: lobby tab sprite on, game tab sprite off,
    /// password button enabled. With lobby false, it shows the game: bulletin board off, lobby tab
    /// no longer interactable, game tab titled from GameName, header switched to gameType. Each
    /// type differs in details such as the logo and the header children, and ABC1, TFC1, HR1 and
    /// DC_AB1 have no case, so nothing changes for them.
    /// </summary>
    public void SwitchTab(bool lobby)
    {
        switch (gameType)
        {
            case GameUtils.GameType.TC1:
                if (lobby)
                {
                    bulletinBoard.GetComponent<BulletinBoard>().Enable(true);
                    SwapLobbyTabSprite(true);
                    SwapTCTabSprite(false);
                    lobbyTab.SetActive(true);
                    header.ToggleLoobyFontOpacity(false);
                    header.logo.SetActive(false);
                    EnableWinLabel(false);
                    // Colour channels are written as 0–255 values divided by 255 to give Unity's
                    // 0–1 range.
                    lobbyText.color = new Color(73f / 255f, 29f / 255f, 1f / 255f);
                    EnablePasswordButton(true);
                }
                else
                {
                    bulletinBoard.GetComponent<BulletinBoard>().Enable(false);
                    lobbyTab.GetComponent<Button>().interactable = false;
                    lobbyText.color = new Color(68f / 255f, 48f / 255f, 11f / 255f);
					SwapLobbyTabSprite(false);
					SwapTCTabSprite(true);
					lobbyTab.SetActive(true);
					tripleChanceTab.SetActive (true);
					GameNameTxt.text = GameName ();
					header.ToggleLoobyFontOpacity(true);
					EnablePasswordButton(false);
					header.SwitchGame(gameType);
                    header.logo.SetActive(true);
                    // TC1 and DOUBLE_CHANCE put the header logo at a fixed local position with
                    // scale 1. The other types either hide the logo or leave it as it is.
                    header.logo.transform.localPosition = new Vector3(-265f, -20f, 0f);
                    header.logo.transform.localScale = new Vector3(1f, 1f, 1f);
                }
                break;
            case GameUtils.GameType.GameS2W:
            case GameUtils.GameType.GameS2W2:
				if (lobby)
				{
					bulletinBoard.GetComponent<BulletinBoard>().Enable(true);
					SwapLobbyTabSprite(true);
					SwapTCTabSprite(false);
					// For the GameS2W types, the header's first child stays on in both modes and
					// the second appears only in game mode. This depends on the header keeping
					// that child order.
					header.transform.GetChild(0).gameObject.SetActive(true);
					header.transform.GetChild(1).gameObject.SetActive(false);
					EnableWinLabel(false);
					lobbyText.gameObject.SetActive(false);
					EnablePasswordButton(true);
				}
				else
				{
					// Clears the previous result text before entering the game. GetResultTxt has a
					// case for both GameS2W types, so the lookup finds a Text.
					GetResultTxt().text = string.Empty;
					header.transform.GetChild(0).gameObject.SetActive(true);
					header.transform.GetChild(1).gameObject.SetActive(true);
					bulletinBoard.GetComponent<BulletinBoard>().Enable(false);
					lobbyTab.GetComponent<Button>().interactable = false;
					lobbyText.gameObject.SetActive(true);
					SwapLobbyTabSprite(false);
					SwapTCTabSprite(true);
					lobbyTab.SetActive(true);
					tripleChanceTab.SetActive (true);
					GameNameTxt.text = GameName ();
					uiManager.EnablePasswordButton(false);
					header.SwitchGame(gameType);
                    header.logo.SetActive(false);
                }
                break;
            case GameUtils.GameType.DOUBLE_CHANCE:
                if (lobby)
                {
                    bulletinBoard.GetComponent<BulletinBoard>().Enable(true);
                    SwapLobbyTabSprite(true);
                    SwapTCTabSprite(false);
                    lobbyTab.SetActive(true);
                    EnableWinLabel(false);
                    lobbyText.gameObject.SetActive(false);
                    EnablePasswordButton(true);
                }
                else
                {
                    bulletinBoard.GetComponent<BulletinBoard>().Enable(false);
                    lobbyTab.GetComponent<Button>().interactable = false;
                    lobbyText.gameObject.SetActive(true);
                    SwapLobbyTabSprite(false);
                    SwapTCTabSprite(true);
                    lobbyTab.SetActive(true);
                    tripleChanceTab.SetActive (true);
					GameNameTxt.text = GameName ();
                    Instance.EnablePasswordButton(false);
					header.SwitchGame(gameType);
                    header.logo.SetActive(true);
                    header.logo.transform.localPosition = new Vector3(-265f, -20f, 0f);
                    header.logo.transform.localScale = new Vector3(1f, 1f, 1f);
                }
                break; 
            case GameUtils.GameType.GameJJ1:
            case GameUtils.GameType.GameJJ2:
            case GameUtils.GameType.GameJJ3:
                if (lobby)
                {
                    SwapLobbyTabSprite(true);
                    SwapTCTabSprite(false);
                    // In lobby mode the JJ types hide the logo but leave the bulletin board and
                    // the lobby tab's active state as they are.
                    EnableWinLabel(false);
                    EnableWinLabel(false);
                    lobbyText.gameObject.SetActive(true);
                    Instance.EnablePasswordButton(true);
                    header.logo.SetActive(false);
                }
                else
                {
                    uiManager.EnablePasswordButton(false);
                    bulletinBoard.GetComponent<BulletinBoard>().Enable(false);
					lobbyTab.GetComponent<Button>().interactable = false;
                    lobbyText.gameObject.SetActive(true);
                    SwapLobbyTabSprite(false);
                    SwapTCTabSprite(true);
					lobbyTab.SetActive(true);
					tripleChanceTab.SetActive (true);
                    GameNameTxt.text = GameName();
                    header.SwitchGame(gameType);
                }
                break;
            case GameUtils.GameType.Game16C:
			case GameUtils.GameType.Game52C:
				if (lobby)
				{
					SwapLobbyTabSprite(true);
					SwapTCTabSprite(false);
					EnableWinLabel(false);
					EnableWinLabel(false);
					lobbyText.gameObject.SetActive(true);
					EnablePasswordButton(true);
					header.logo.SetActive(false);
				}
				else
				{
					uiManager.EnablePasswordButton(false);
					bulletinBoard.GetComponent<BulletinBoard>().Enable(false);
					lobbyTab.GetComponent<Button>().interactable = false;
					lobbyText.gameObject.SetActive(true);
					SwapLobbyTabSprite(false);
					SwapTCTabSprite(true);
					lobbyTab.SetActive(true);
					tripleChanceTab.SetActive (true);
					GameNameTxt.text = GameName();
					header.SwitchGame(gameType);
				}
				break;
            // RT1 never touches the header logo, so it keeps whatever state the previous screen
            // left.
            case GameUtils.GameType.RT1:
                if (lobby)
                {
                    SwapLobbyTabSprite(true);
                    SwapTCTabSprite(false);
                    EnableWinLabel(false);
                    lobbyText.gameObject.SetActive(true);
                    EnablePasswordButton(true);
                }
                else
                {
					EnablePasswordButton(false);
                    bulletinBoard.GetComponent<BulletinBoard>().Enable(false);
                    lobbyTab.GetComponent<Button>().interactable = false;
                    lobbyText.gameObject.SetActive(true);
                    SwapLobbyTabSprite(false);
                    SwapTCTabSprite(true);
					lobbyTab.SetActive(true);
					tripleChanceTab.SetActive (true);
                    GameNameTxt.text = GameName();
                    header.SwitchGame(gameType);
                }
                break;
        }
    }
    
    /// <summary>
    /// The lobby and game tabs use the same enabled/disabled sprite pair. Entering a game gives the
    /// game tab the enabled sprite and the lobby tab the disabled one.
    /// </summary>
    public void SwapLobbyTabSprite(bool enable)
    {
        if (enable)
            lobbyTab.GetComponent<Image>().sprite = tabEnableSprite;
        else
            lobbyTab.GetComponent<Image>().sprite = tabDisableSprite;
    }

    public void SwapTCTabSprite(bool enable)
    {
        if (enable)
            tripleChanceTab.GetComponent<Image>().sprite = tabEnableSprite;
        else
            tripleChanceTab.GetComponent<Image>().sprite = tabDisableSprite;
    }

    /// <summary>
    /// The info handlers share one pattern: skip when there is no game, otherwise call the
    /// InfoPanel component found on infoPanel. A type that infoPanel does not list gives a null
    /// panel.
    /// </summary>
    public void OnRulesPressed()
    {
        if (game != null)
        {
            infoPanel.GetComponent<InfoPanel>().OnRulesPressed();
        }
    }

    public void OnPayCheckPressed()
    {
        if (game != null)
        {
            infoPanel.GetComponent<InfoPanel>().OnPayCheckPressed();
        }
    }

    public void OnHistoryPressed()
    {
        if (game != null)
        {
            infoPanel.GetComponent<InfoPanel>().OnHistoryPressed();
        }
    }

    public void OnInfoPressed()
    {
        if (game != null)
        {
            infoPanel.GetComponent<InfoPanel>().OnInfoPressed();
        }
    }

    public void OnCloseInfoDialog()
    {
        if (game != null)
        {
            infoPanel.GetComponent<InfoPanel>().OnCloseInfoDialog();
        }
    }

    /// <summary>
    /// Single and double containers exist only for TC1 and DOUBLE_CHANCE. The triple container
    /// below is read from the Game component alone.
    /// </summary>
    void InitSingleBetContainer()
    {
        if (game != null)
        {
            switch (gameType)
            {
                case GameUtils.GameType.TC1:
                    game.GetComponent<Game>().InitSingleBetContainer();
                    break;
                case GameUtils.GameType.DOUBLE_CHANCE:
                    game.GetComponent<GameDC>().InitSingleBetContainer();
                    break;
            }
        }
    }

    void InitDoubleBetContainer()
    {
        if (game != null)
        {
            switch (gameType)
            {
                case GameUtils.GameType.TC1:
                    game.GetComponent<Game>().InitDoubleBetContainer();
                    break;
                case GameUtils.GameType.DOUBLE_CHANCE:
                    game.GetComponent<GameDC>().InitDoubleBetContainer();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the Game component without checking gameType, so it only applies to a TC1 game.
    /// </summary>
    void InitTripleBetContainer()
    {
        if (game != null)
        {
            game.GetComponent<Game>().InitTripleBetContainer();
        }
    }

    /// <summary>
    /// Seat lookup works only for TC1 and DOUBLE_CHANCE; every other case, and a missing game,
    /// returns null.
    /// </summary>
    public GameObject GetSeatBySeatNo(string seatNo)
    {
        var retVal = (GameObject)null;
        if (game != null)
        {
            switch (gameType)
            {
                case GameUtils.GameType.TC1:
                    retVal = game.GetComponent<Game>().GetSeatBySeatNo(seatNo);
                    break;
                case GameUtils.GameType.DOUBLE_CHANCE:
                    retVal = game.GetComponent<GameDC>().GetSeatBySeatNo(seatNo);
                    break;
            }
        }
        return retVal;
    }

    public void PopulatePaySlip(ISFSArray betPaySlips, int section)
    {
    }

    /// <summary>
    /// Most games receive number, totalWin and the three section values s, d and t. JJ3 takes only
    /// number and totalWin, and RT1 is reached through GameR's HighLightWonNumber. ABC1, TFC1, HR1
    /// and DC_AB1 get no call.
    /// </summary>
    public void HighlightWonNumber(string number, int totalWin, int s, int d, int t)
    {
        if (game != null)
        {
            switch (gameType)
            {
                case GameUtils.GameType.TC1:
                    game.GetComponent<Game>().HighlightWonNumber(number, totalWin, s, d, t);
                    break;
                case GameUtils.GameType.GameS2W:
                    game.GetComponent<GameSpin>().HighlightWonNumber(number, totalWin, s, d, t);
                    break;
                case GameUtils.GameType.GameS2W2:
                    game.GetComponent<STW2.GameSpin>().HighlightWonNumber(number, totalWin, s, d, t);
                    break;
                case GameUtils.GameType.DOUBLE_CHANCE:
                    game.GetComponent<GameDC>().HighlightWonNumber(number, totalWin, s, d, t);
                    break;
                case GameUtils.GameType.GameJJ3:
                    game.GetComponent<JJ3.GameJoker>().HighlightWonNumber(number, totalWin);
                    break;
                case GameUtils.GameType.GameJJ1:
                case GameUtils.GameType.GameJJ2:
                    game.GetComponent<GameJoker>().HighlightWonNumber(number, totalWin, s, d, t);
                    break;
                case GameUtils.GameType.Game16C:
                    game.GetComponent<GameJoker16C>().HighlightWonNumber(number, totalWin, s, d, t);
                    break; 
                case GameUtils.GameType.Game52C:
                    game.GetComponent<Game52C>().HighlightWonNumber(number, totalWin, s, d, t);
                break;
                case GameUtils.GameType.RT1:
                    game.GetComponent<GameR>().HighLightWonNumber(number, totalWin, s, d, t);
                    break;
            }
        }
    }

    /// <summary>
    /// Sets interactability only, so the key button stays visible while disabled. SwitchTab and
    /// UpdateInitResponse both drive it.
    /// </summary>
    public void EnablePasswordButton(bool enable)
    {
        keyBtn.GetComponent<Button>().interactable = enable;
    }

    /// <summary>
    /// Forwards the button type and flag to every wheel game. ABC1, TFC1, HR1 and DC_AB1 ignore the
    /// call.
    /// </summary>
    public void EnablePlayButton(GameUtils.ButtonType bttonType, bool enable)
    {
        if (game != null)
        {
            switch (gameType)
            {
                case GameUtils.GameType.TC1:
                    game.GetComponent<Game>().EnablePlayButton(bttonType, enable);
                    break;
                case GameUtils.GameType.GameS2W:
                    game.GetComponent<GameSpin>().EnablePlayButton(bttonType, enable);
                    break;
                case GameUtils.GameType.GameS2W2:
                    game.GetComponent<STW2.GameSpin>().EnablePlayButton(bttonType, enable);
                    break;
                case GameUtils.GameType.DOUBLE_CHANCE:
                    game.GetComponent<GameDC>().EnablePlayButton(bttonType, enable);
                    break;
                case GameUtils.GameType.GameJJ3:
                    game.GetComponent<JJ3.GameJoker>().EnablePlayButton(bttonType, enable);
                    break;
                case GameUtils.GameType.GameJJ1:
                case GameUtils.GameType.GameJJ2:
                    game.GetComponent<GameJoker>().EnablePlayButton(bttonType, enable);
                    break;
                case GameUtils.GameType.Game16C:
                    game.GetComponent<GameJoker16C>().EnablePlayButton(bttonType, enable);
                    break;
				case GameUtils.GameType.Game52C:
					game.GetComponent<Game52C>().EnablePlayButton(bttonType, enable);
				break;
                case GameUtils.GameType.RT1:
                    game.GetComponent<GameR>().EnablePlayButton(bttonType, enable);
                    break;
            }
        }
    }

    /// <summary>
    /// Only TC1 and DOUBLE_CHANCE have an info animation to switch.
    /// </summary>
    public void EnableInfoAnimation(bool enable)
    {
        if (game != null)
        {
            switch (gameType)
            {
                case GameUtils.GameType.TC1:
                    game.GetComponent<Game>().EnableInfoAnimation(enable);
                    break;
                case GameUtils.GameType.DOUBLE_CHANCE:
                    game.GetComponent<GameDC>().EnableInfoAnimation(enable);
                    break;
            }
        }
    }

    /// <summary>
    /// SwitchTab calls this for each mode change. While no game is loaded it does nothing.
    /// </summary>
    public void EnableWinLabel(bool enable)
    {
        if (game != null)
        {
            switch (gameType)
            {
                case GameUtils.GameType.TC1:
                    game.GetComponent<Game>().EnableWinLabel(enable);
                    break;
                case GameUtils.GameType.GameS2W:
                    game.GetComponent<GameSpin>().EnableWinLabel(enable);
                    break;
                case GameUtils.GameType.GameS2W2:
                    game.GetComponent<STW2.GameSpin>().EnableWinLabel(enable);
                    break;
                case GameUtils.GameType.DOUBLE_CHANCE:
                    game.GetComponent<GameDC>().EnableWinLabel(enable);
                    break;
                case GameUtils.GameType.GameJJ3:
                    game.GetComponent<JJ3.GameJoker>().EnableWinLabel(enable);
                    break;
                case GameUtils.GameType.GameJJ1:
                case GameUtils.GameType.GameJJ2:
                    game.GetComponent<GameJoker>().EnableWinLabel(enable);
                    break;
                case GameUtils.GameType.Game16C:
                    game.GetComponent<GameJoker16C>().EnableWinLabel(enable);
                    break;
				case GameUtils.GameType.Game52C:
					game.GetComponent<Game52C>().EnableWinLabel(enable);
				break;
                case GameUtils.GameType.RT1:
                    game.GetComponent<GameR>().EnableWinLabel(enable);
                    break;
            }
        }
    }

    /// <summary>
    /// JJ3's method takes an extra string, which is passed empty. RT1 receives data with an empty
    /// string in place of bonus, so the bonus value never reaches GameR.
    /// </summary>
    public void UpdateGamePlayHistory(int index, string data, int bonus)
    {
        if (game != null)
        {
            switch (gameType)
            {

                case GameUtils.GameType.TC1:
                    game.GetComponent<Game>().UpdateGamePlayHistory(index, data, bonus);
                    break;
                case GameUtils.GameType.GameS2W:
                    game.GetComponent<GameSpin>().UpdateGamePlayHistory(index, data, bonus);
                    break;
                case GameUtils.GameType.GameS2W2:
                    game.GetComponent<STW2.GameSpin>().UpdateGamePlayHistory(index, data, bonus);
                    break;
                case GameUtils.GameType.DOUBLE_CHANCE:
                    game.GetComponent<GameDC>().UpdateGamePlayHistory(index, data, bonus);
                    break;
                case GameUtils.GameType.GameJJ3:
                    game.GetComponent<JJ3.GameJoker>().UpdateGamePlayHistory(index, data, bonus, string.Empty);
                    break;
                case GameUtils.GameType.GameJJ1:
                case GameUtils.GameType.GameJJ2:
                    game.GetComponent<GameJoker>().UpdateGamePlayHistory(index, data, bonus);
                    break;
                case GameUtils.GameType.Game16C:
                    game.GetComponent<GameJoker16C>().UpdateGamePlayHistory(index, data, bonus);
                    break; 
                case GameUtils.GameType.Game52C:
                    game.GetComponent<Game52C>().UpdateGamePlayHistory(index, data, bonus);
                break; 
                case GameUtils.GameType.RT1:
                    game.GetComponent<GameR>().UpdateGamePlayHistory(index, data, string.Empty);
                    break;
            }
        }
    }

    /// <summary>
    /// Begins loading a new game. It remembers gameID for InitGame, shows the loader, destroys the
    /// current game object and sets a random starting progress between 0.17 and 0.3 before
    /// WaitForSceneLoad runs. The gameType parameter shadows the property, which changes only when
    /// the coroutine assigns it.
    /// </summary>
    public void SwitchGame(GameUtils.GameType gameType, string gameID)
    {
        currentGameID = gameID;
        gameLoader.SetActive(true); 
        if (this.game != null)
            Destroy(game);
        gameLoader.GetComponent<GenericLoader>().progress = UnityEngine.Random.Range(0.17f, 0.3f);
        StartCoroutine(WaitForSceneLoad(gameType));
    }

    /// <summary>
    /// Holds the gameID from SwitchGame until OnDownloadSuccess passes it to InitGame.
    /// </summary>
    private string currentGameID;

    /// <summary>
    /// Handler for AssetLoader's download event. When the Game90 scene is loaded, the passed object
    /// is replaced by the first child of a root object with a Canvas in that scene, and the last
    /// such root wins. Otherwise the passed object is used as it is.
    /// </summary>
    public void OnDownloadSuccess(GameObject game)
    {
        Debug.Log("OnDownloadSuccess: " + game);
        Scene scene = SceneManager.GetSceneByName("Game90");
        if (scene.isLoaded)
        {
            GameObject[] rootObjects = scene.GetRootGameObjects();
            foreach (GameObject obj in rootObjects)
            {
                Canvas canvas = obj.GetComponent<Canvas>();
                if (canvas != null)
                {
                    Debug.Log("obj: " + obj.transform.GetChild(0).gameObject.name);
                    if (obj.transform.childCount > 0)
                        game = obj.transform.GetChild(0).gameObject;
                }
            }
        }
        // Moves the game under the object named 'Canvas'. Zero offsetMin and offsetMax make its
        // RectTransform sit exactly on its anchors, and the scale is reset to 1.
        this.game = game;
        this.game.transform.SetParent(GameObject.Find("Canvas").transform);
        this.game.transform.GetComponent<RectTransform>().offsetMin = new Vector2(0f, 0f);
        this.game.transform.GetComponent<RectTransform>().offsetMax = new Vector2(0f, 0f);
        this.game.transform.GetComponent<RectTransform>().transform.position = new Vector3(0f, 0f, 0f);
        this.game.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
		this.game.transform.GetComponent<RectTransform> ().offsetMin = new Vector2 (0f, 0f);
		this.game.transform.GetComponent<RectTransform> ().offsetMax = new Vector2 (0f, 0f);
        // AssignInterface must run before InitGame because InitGame calls gc.Init. gameType was
        // already set by WaitForSceneLoad, so the new component is picked.
        AssignInterface();
        InitGame(currentGameID);
        this.game.SetActive(true);
        // As the first sibling, the game is drawn before, and so behind, the later children of the
        // Canvas.
        this.game.transform.SetAsFirstSibling();
        gameLoader.SetActive(false);
        frontPanel.SetActive(false);
        ResetHighlight();
        var gameController = GameObject.Find("Main Camera").GetComponent<GameController>();
        // Tabs switch to game mode before GameController's AddListener and SendSpawnRequest run.
        SwitchTab(false);
        gameController.AddListener();
        gameController.SendSpawnRequest();
    }

    /// <summary>
    /// Every listed type has a component that can be stored as GameCentre, and JJ1 and JJ2 both use
    /// GameJoker. An unlisted type leaves gc unchanged, and a missing component leaves it null.
    /// </summary>
    private void AssignInterface()
    {
        switch (gameType)
        {
            case GameUtils.GameType.TC1:
                gc = game.GetComponent<Game>();
                break;
            case GameUtils.GameType.GameS2W:
                gc = game.GetComponent<GameSpin>();
                break;
            case GameUtils.GameType.GameS2W2:
                gc = game.GetComponent<STW2.GameSpin>();
                break;
            case GameUtils.GameType.DOUBLE_CHANCE:
                gc = game.GetComponent<GameDC>();
                break;
            case GameUtils.GameType.GameJJ1:
                gc = game.GetComponent<GameJoker>();
                break;
            case GameUtils.GameType.GameJJ2:
                gc = game.GetComponent<GameJoker>();
                break;
            case GameUtils.GameType.GameJJ3:
                gc = game.GetComponent<JJ3.GameJoker>();
                break;
            case GameUtils.GameType.Game16C:
                gc = game.GetComponent<GameJoker16C>();
                break;
			case GameUtils.GameType.Game52C:
				gc = game.GetComponent<Game52C>();
				break;
            case GameUtils.GameType.RT1:
                gc = game.GetComponent<GameR>();
                break;
            case GameUtils.GameType.ABC1:
                gc = game.GetComponent<ABC1.GameAB>();
                break;
            case GameUtils.GameType.TFC1:
                gc = game.GetComponent<TFC1.GameTFC>();
                break;
            case GameUtils.GameType.HR1:
                gc = game.GetComponent<HR1.GameTez>();
                break;
            case GameUtils.GameType.DC_AB1:
                gc = game.GetComponent<AB1.GameAB>();
                break;
        }
    }

    /// <summary>
    /// Each game has its own highlight component type: TC1 and DOUBLE_CHANCE share Highlight, while
    /// JJ1, JJ2, 16C and 52C use HighLightJJ. RT1 and the remaining types are skipped.
    /// </summary>
    public void ResetHighlight()
    {
        switch (gameType)
        {
            case GameUtils.GameType.DOUBLE_CHANCE:
            case GameUtils.GameType.TC1:
                highlight.GetComponent<Highlight>().Reset();
                break;
            case GameUtils.GameType.GameS2W:
                highlight.GetComponent<HighlightSTW>().Reset();
                break;
            case GameUtils.GameType.GameS2W2:
                highlight.GetComponent<STW2.HighlightSTW>().Reset();
                break;
            case GameUtils.GameType.GameJJ3:
                highlight.GetComponent<JJ3.HighLightJJ>().Reset();
                break;
            case GameUtils.GameType.GameJJ1:
            case GameUtils.GameType.GameJJ2:
                highlight.GetComponent<HighLightJJ>().Reset();
                break;
            case GameUtils.GameType.Game16C:
                highlight.GetComponent<HighLightJJ>().Reset();
                break;
			case GameUtils.GameType.Game52C:
				highlight.GetComponent<HighLightJJ>().Reset();
			break;
        }
    }

    /// <summary>
    /// rName is the gameID stored by SwitchGame, and gc must already be bound by AssignInterface.
    /// </summary>
    void InitGame(string rName)
    {
        gc.Init(rName);
    }

    /// <summary>
    /// Maps gameType to an asset bundle and a scene name, picks the wheel spin clip for the wheel
    /// games, stores gameType and then waits on AssetLoader.DownloadAsset. Completion is reported
    /// through onDownloadSuccess, not here. A type with no case passes two empty names.
    /// </summary>
    IEnumerator WaitForSceneLoad(GameUtils.GameType gameType)
    {
        string sceneName = string.Empty;
        string assetBundleName = string.Empty;

        switch (gameType) 
        {
            case GameUtils.GameType.GameS2W:
                GameController.Instance.wheelSpinSound.clip = AudioManager.Instance.wheelSpinClipJJ;
			    assetBundleName = "stw1";
                sceneName = "GameS2W";
                break;
            case GameUtils.GameType.GameS2W2:
                GameController.Instance.wheelSpinSound.clip = AudioManager.Instance.wheelSpinClipJJ;
			    assetBundleName = "stw2";
                sceneName = "GameS2W2";
                break;
            case GameUtils.GameType.TC1:
                GameController.Instance.wheelSpinSound.clip = AudioManager.Instance.wheelSpinClipJJ;
                assetBundleName = "tc1";
                sceneName = "Game90";
                break;
            case GameUtils.GameType.DOUBLE_CHANCE:
                GameController.Instance.wheelSpinSound.clip = AudioManager.Instance.wheelSpinClipJJ;
			    assetBundleName = "dc1";
                sceneName = "GameDC";
                break;
            case GameUtils.GameType.GameJJ1:
                GameController.Instance.wheelSpinSound.clip = AudioManager.Instance.wheelSpinClipJJ;
			    assetBundleName = "jj1";
                sceneName = "GameJJ_PS";
                break;
            case GameUtils.GameType.GameJJ2:
                GameController.Instance.wheelSpinSound.clip = AudioManager.Instance.wheelSpinClipJJ;
			    assetBundleName = "jj2";
                sceneName = "GameJJ2";
                break;
            case GameUtils.GameType.GameJJ3:
                GameController.Instance.wheelSpinSound.clip = AudioManager.Instance.wheelSpinClipJJ;
			    assetBundleName = "jj3";
                sceneName = "GameJJ3";
                break;
            case GameUtils.GameType.Game16C:
                GameController.Instance.wheelSpinSound.clip = AudioManager.Instance.wheelSpinClipJJ;
			    assetBundleName = "jj2";
                sceneName = "Game16C";
                break;
			case GameUtils.GameType.Game52C:
				GameController.Instance.wheelSpinSound.clip = AudioManager.Instance.wheelSpinClipJJ;
				assetBundleName = "fc1";
				sceneName = "Game52C";
				break;
            case GameUtils.GameType.RT1:
                assetBundleName = "rt1";
                sceneName = "GameR";
                // RT1 is the only type given wheelR. ABC1, TFC1, HR1 and DC_AB1 leave the clip as
                // it was.
                GameController.Instance.wheelSpinSound.clip = AudioManager.Instance.wheelR;
                break;
            case GameUtils.GameType.ABC1:
                assetBundleName = "abc1";
                sceneName = "GameABC";
                break;
            case GameUtils.GameType.TFC1:
                assetBundleName = "tfc1";
                sceneName = "GameTFC1";
                break;
            case GameUtils.GameType.HR1:
                assetBundleName = "hr1";
                sceneName = "GameTez";
                break;
            case GameUtils.GameType.DC_AB1:
                assetBundleName = "ab1";
                sceneName = "GameAB";
                break;
        }
        this.gameType = gameType;
        // Both assignments happen in the same frame, before the first yield, so the loader shows
        // the second value, between 0.8 and 1, while the download runs.
        gameLoader.GetComponent<GenericLoader>().progress = UnityEngine.Random.Range(0.3f, 0.8f);
        gameLoader.GetComponent<GenericLoader>().progress = UnityEngine.Random.Range(0.8f, 1f);

        yield return StartCoroutine(AssetLoader.Instance.DownloadAsset(assetBundleName, sceneName));
    }

    /// <summary>
    /// Forwards the chip value to gc's UpdatePlayForChips, so a bound game is needed.
    /// </summary>
    internal void UpdateInPlayChips(int v)
    {
        gc.UpdatePlayForChips(v);
    }

    /// <summary>
    /// Moves game under each root Canvas of the named scene before unloading it, so the game object
    /// belongs to that scene when it is unloaded. Clearing gc afterwards makes guarded calls such
    /// as StopGame and UpdateBetResponse do nothing. Nothing happens if the scene is not loaded.
    /// </summary>
    public void UnloadGameScene(string sceneName)
    {
        Scene scene = SceneManager.GetSceneByName(sceneName);
        if (scene.isLoaded)
        {
            GameObject[] rootObjects = scene.GetRootGameObjects();
            foreach (GameObject obj in rootObjects)
            {
                Canvas canvas = obj.GetComponent<Canvas>();
                if (canvas != null)
                {
                    game.transform.SetParent(canvas.transform);
                }
            }
            SceneManager.UnloadSceneAsync(scene);
            gc = null;
        }
    }

    public void UpdateStatusMsg(string msg)
    {
        gc.UpdateStatusMsg(msg);
    }

    /// <summary>
    /// Transform of the result display for JJ1–JJ3, 16C and 52C. GetResultTxt covers the other
    /// wheel games with a Text instead.
    /// </summary>
    public Transform ResultJJ
    {
        get
        {
            Transform obj = null;
            switch (gameType)
            {
                case GameUtils.GameType.GameJJ3:
                    obj = game.GetComponent<JJ3.GameJoker>().Result;
                    break;
                case GameUtils.GameType.GameJJ2:
                case GameUtils.GameType.GameJJ1:
                    obj = game.GetComponent<GameJoker>().Result;
                    break;
                case GameUtils.GameType.Game16C:
                    obj = game.GetComponent<GameJoker16C>().Result;
                    break;
                case GameUtils.GameType.Game52C:
                    obj = game.GetComponent<Game52C>().Result;
                    break;
            }
            return obj;
        }
    }

    /// <summary>
    /// Returns null for the types ResultJJ covers and for ABC1, TFC1, HR1 and DC_AB1. SwitchTab
    /// relies on it for both GameS2W types.
    /// </summary>
    public Text GetResultTxt()
    {
        Text obj = null;
        switch (gameType)
        {
            case GameUtils.GameType.TC1:
                obj = game.GetComponent<Game>().Result;
                break;
            case GameUtils.GameType.GameS2W:
                obj = game.GetComponent<GameSpin>().Result;
                break;
            case GameUtils.GameType.GameS2W2:
                obj = game.GetComponent<STW2.GameSpin>().Result;
                break;
            case GameUtils.GameType.DOUBLE_CHANCE:
                obj = game.GetComponent<GameDC>().Result;
                break;
            case GameUtils.GameType.RT1:
                obj = game.GetComponent<GameR>().Result;
                break;
        }
        return obj;
    }

    /// <summary>
    /// Only JJ1–JJ3, 16C and 52C switch between play and win sprites; other types, and a missing
    /// game, do nothing.
    /// </summary>
    public void SwitchSpritePlayWin(bool b)
    {
        if (game != null)
        {
            switch (gameType)
            {
                case GameUtils.GameType.GameJJ3:
                    game.GetComponent<JJ3.GameJoker>().SwitchSpritePlayWin(b);
                    break;
                case GameUtils.GameType.GameJJ2:
                case GameUtils.GameType.GameJJ1:
                    game.GetComponent<GameJoker>().SwitchSpritePlayWin(b);
                    break;
                case GameUtils.GameType.Game16C:
                    game.GetComponent<GameJoker16C>().SwitchSpritePlayWin(b);
                    break;
				case GameUtils.GameType.Game52C:
					game.GetComponent<Game52C>().SwitchSpritePlayWin(b);
				break;
            }
        }
    }

    /// <summary>
    /// The text is set before the dialog is activated, so it appears with the new message.
    /// </summary>
    public void ShowAlertDialog(string message)
    {
        alertDialog.GetComponent<AlertDialog>().SetText(message);
        alertDialog.SetActive(true);
    }

    /// <summary>
    /// An index of 1, 2 or 3 selects one of the instances made in Init, moves it to parent's
    /// position and replays it; any other index is ignored. Playing the same index again restarts
    /// that one instance.
    /// </summary>
    public void PlayWinPS(Transform parent, int index)
    {
        switch (index)
        {
            case 1:
                section1WinPS.SetActive(true);
                section1WinPS.transform.position = parent.transform.position;
                section1WinPS.GetComponent<ParticleSystem>().Play();
                break;
            case 2:
                section2WinPS.SetActive(true);
                section2WinPS.transform.position = parent.transform.position;
                section2WinPS.GetComponent<ParticleSystem>().Play();
                break;
            case 3:
                section3WinPS.SetActive(true);
                section3WinPS.transform.position = parent.transform.position;
                section3WinPS.GetComponent<ParticleSystem>().Play();
                break;
        }
    }

    /// <summary>
    /// Invoke finds hideMsgPopUp by name, so renaming that method would stop the popup from
    /// closing. Each call schedules its own hide two seconds after it.
    /// </summary>
    public void ShowMsgPopUp(string data)
    {
        popUpMsg.SetActive(true);
        popUpMsg.transform.GetChild(0).GetComponent<Text>().text = data;
        Invoke("hideMsgPopUp", 2f);
    }

    void hideMsgPopUp()
    {
        popUpMsg.SetActive(false);
    }

    public void ShowUpdateDialog()
    {
        updateDialog.SetActive(true);
    }

    /// <summary>
    /// Header text only; the name is not stored here.
    /// </summary>
    public void UpdateUserName(string uName)
    {
        header.UpdateUserName(uName);
    }

    /// <summary>
    /// The balance is shown as its plain decimal string; for example, 1500 becomes '1500'.
    /// </summary>
    public void UpdatePlayerBalance(int bal)
    {
        header.UpdateBalance(Convert.ToString(bal));
    }

    /// <summary>
    /// Adjust and transfer point results go straight to gc, which must be bound.
    /// </summary>
    internal void UpdateAdjustPointsResponse(int aPoint)
    {
        gc.UpdateAdjustPointResponse(aPoint);
    }

    internal void UpdateTransferPointsResponse(int tPoint)
    {
        gc.UpdateTransferPointResponse(tPoint);
    }

    /// <summary>
    /// Updates the header first and hands the rest to gc. A balance of zero or less disables the
    /// password button. A gameTime below 5 disables the close-game button, so 4 disables it and 5
    /// enables it. The three bet limits arrive as float and are cast to int, which truncates toward
    /// zero: 99.9 becomes 99.
    /// </summary>
    internal void UpdateInitResponse(string uName, int balance, int inplay, string roomID, int gameTime, string rules, float singleBetLimit, float doubleBetLimit, float tripleBetLimit, bool powerSpinMode, int powerSpinValue, List<GameUtils.SpinHistory> spinHistory, bool gameStarted, string spinID, string drawT, bool autoC)
    {
        UpdatePlayerBalance(balance);
        // The user name is shown in upper case.
        UpdateUserName(uName.ToUpper());
        if (balance <= 0)
        {
            EnablePasswordButton(false);
        }
        if (gameTime < 5)
        {
            header.EnableCloseGameBtn(false);
        }
        else
        {
            header.EnableCloseGameBtn(true);
        }
        gc.UpdateInitResponse(balance, inplay, roomID, gameTime, rules, (int)singleBetLimit, (int)doubleBetLimit, (int)tripleBetLimit,
            powerSpinMode, powerSpinValue, spinHistory, gameStarted, spinID, drawT, autoC);
    }


    internal void UpdateCurrentTimeResponse(int sec)
    {
        gc.UpdateCurrentTimeResponse(sec);
    }

    /// <summary>
    /// Round-two and lucky results are forwarded unchanged to gc, including the seat-bet dictionary
    /// and the spin history list.
    /// </summary>
    internal void UpdateRoundTwoResponse(int sec, System.Collections.Generic.Dictionary<string, int> seatBet)
    {
        gc.UpdateRoundTwoResponse(sec, seatBet);
    }

    internal void UpdateLuckyResponse(string luckyNumber, bool hasWin, int betA, int winAmount, GameUtils.TotalWinAmount TWA,
        List<GameUtils.SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
    {
        gc.UpdateLuckyResponse(luckyNumber, hasWin, betA, winAmount, TWA, spinHistory, bal, gID, powerSpinM, powerSpinV);
    }

    public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
    {
        gc.UpdateCheckNetworkResponse(cmd, obj);
    }

    public void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay)
    {
        gc.UpdateBettingResponse(dt, bal, betInplay);
    }

    internal void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr)
    {
        gc.UpdateDoubleResponse(bal, betInplay, seatsChipsDoubeArr);
    }

    public void UpdateClearResponse(int bal, int betInplay)
    {
        gc.UpdateClearResponse(bal, betInplay);
    }

    /// <summary>
    /// StopGame and ClearGame do nothing when gc is null, so they can run after UnloadGameScene.
    /// </summary>
    internal void StopGame()
    {
        if (gc != null)
        {
            gc.StopGame();
        }
    }

    internal void ClearGame()
    {
        if (gc != null)
        {
            gc.ClearGame();
        }
    }
    /// <summary>
    /// Returns the session to the login screen. It clears and then stops the game, flags the lobby
    /// banner, hides the header, shows login without the lobby, brings up the front and retry
    /// panels, and opens the alert with its button enabled. The final call goes to gc directly, so
    /// it needs a bound game.
    /// </summary>
    public void UpdateStopResponse()
    {
        ClearGame();
        StopGame();
        lobby.GetComponent<LobbyCS>().showBanner = true;
        EnableHeader(false);
        RestLoginAndLobby(true, false);
        frontPanel.SetActive(true);
        retryConPanel.SetActive(true);
        alertDialog.GetComponent<AlertDialog>().SetText("Unable to connect server...");
        alertDialog.GetComponent<AlertDialog>().ButtonEnable(true);
        alertDialog.SetActive(true);
        gc.UpdateStopResponse();
    }

    public void UpdateBonusResponse(bool powerMode, int powerValue)
    {
        gc.UpdateBonusResponse(powerMode, powerValue);
    }

    /// <summary>
    /// Re-enables the close-game button, which UpdateInitResponse disables when gameTime is below
    /// 5.
    /// </summary>
    public void UpdateResetResponse(GameUtils.ResetData rData)
    {
        header.EnableCloseGameBtn(true);
        gc.UpdateResetResponse(rData);
    }

    public void UpdateHistoryResponse(string cmd, SFSObject obj)
    {
    }

    /// <summary>
    /// Bet-saved, claim and delete results go straight to gc with the balance the server layer
    /// passed in.
    /// </summary>
    public void UpdateBetSavedResponse(GameHistory tickData, int balance, string ticketID, string nextSpinHis)
    {
        gc.UpdateBetSavedResponse (tickData, balance, ticketID, nextSpinHis);
    }

    public void UpdateClaimTicketResponse(string ticketID, int bal)
    {
        gc.UpdateClaimTicketResponse(ticketID, bal);
    }

    public void UpdateAutoClaimResponse(bool autoC)
    {
        gc.UpdateAutoClaimResponse(autoC);
    }

    internal void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
    {
    }

    public void UpdateClaimTodayTicketResponse(int bal)
    {
        gc.UpdateClaimTodayTicketResponse(bal);
    }

    public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
    {
        gc.UpdateNotClaimedResponse(cmd, obj);
    }

    public void UpdateDeleteResponse(string tid, int balance)
    {
        gc.UpdateDeleteResponse(tid, balance);
    }

    public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay)
    {
    }

    public void UpdateClrSbResponse(float bal, string seatNo, int lastBet, int betInplay)
    {
    }

    public void UpdateBetArrResponse(ISFSArray bets, int betInplay, float bal)
    {
    }

    public void UpdateRandomBetResponse(ISFSArray betsArray, float bal, int betInplay)
    {
    }

    public void UpdatePaySlipResponse(string cmd, SFSObject obj)
    {
    }

    /// <summary>
    /// Bet responses that arrive after UnloadGameScene has cleared gc are dropped.
    /// </summary>
    public void UpdateBetResponse(int bal, int betInplay)
    {
        if (gc != null)
        {
            gc.UpdateBetResponse(bal, betInplay);
        }
    }

    public void UpdateBetErrorResponse()
    {
        if (gc != null)
        {
            gc.UpdateBetErrorResponse();
        }
    }

    public void UpdateBetNotSavedResponse(int bal)
    {
        if (gc != null)
        {
            gc.UpdateBetNotSavedResponse(bal);
        }
    }

    /// <summary>
    /// The session request is sent even when no game is bound.
    /// </summary>
    public void UpdateStopBettingResponse()
    {
        if (gc != null)
        {
            gc.UpdateStopBettingResponse();
        }
        Aptitude.SFSConnect.Instance.SendNeverExpireSessionRequest();
    }

    /// <summary>
    /// The Send methods forward to gc without a check, and each onError callback is handed to gc
    /// unchanged.
    /// </summary>
    internal void SendBetRequest(string betName, Action<Exception> onError)
    {
        gc.SendBetRequest(betName, onError);
    }

    internal void SendClearSingleBetRequest(int lastB, string seat, bool v)
    {
        gc.SendClearSingleBetRequest(lastB, seat, v);
    }

    /// <summary>
    /// The row, tab and name arguments go through as given, so their meaning is whatever the bound
    /// game's SendBetArrayRequest gives them.
    /// </summary>
    internal void SendBetArrayRequest(int v, bool row, int tab, string name, Action<Exception> onError)
    {
        gc.SendBetArrayRequest(v, row, tab, name, onError);
    }

    internal void SendUndoGroupBetRequest(ISFSArray betArray)
    {
        gc.SendUndoGroupBetRequest(betArray);
    }

    /// <summary>
    /// Timer ticks go to gc directly, so they need a bound game.
    /// </summary>
    internal void UpdateGameTimer(int v)
    {
        gc.UpdateGameTimer(v);
    }

    internal void SendGroupBetRequest(string name1, string name2, Action<Exception> onError)
    {
        gc.SendGroupBetRequest(name1, name2, onError);
    }
}
