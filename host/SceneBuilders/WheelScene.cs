// The start (host/): stand-in doing Unity's part. Builds the main scene "wheel": connection, login, lobby, header and dialogs.
using System;
using System.Linq;
using Aptitude;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host.SceneBuilders
{
    /// <summary>
    /// Main Camera {SFSConnect, GameController, LoginController}
    /// EventSystem
    /// Canvas {UIManager}
    ///   FrontPanel
    ///   Lobby {LobbyCS}              Panel/Title, Panel/Games/&lt;room code&gt; (TC1, DC1, ... AB1)
    ///   BulletinBoard {BulletinBoard}
    ///   Login {Login}                UsernameField, PasswordField, RememberMe, LoginButton,
    ///                                SignUpButton, LoginErrorTxt, MsgBox/ErrorText, Loader,
    ///                                BtnHolderBg/CloseButton, BtnHolderBg/MinButton, VersionTxt
    ///   Header {Header}              Bar/... (UserNameTxt, Balance/BalChipTxt, KeyButton,
    ///                                MuteButton, MinButton, ExitButton, CloseGameButton),
    ///                                Tabs/LobbyTab, Tabs/TripleChanceTab
    ///   GameLoader {GenericLoader}, PasswordDialog {PasswordDialog}, Signup {Signup},
    ///   UpdateDialog {UpdateDialog}, Report {Report}, RetryConPanel {RetryConnection},
    ///   NetworkErrorPanel {NetworkErrorPanel}, ExitDialog, PopUpMsg, AlertDialog {AlertDialog}
    /// GameManager {GameManager}
    /// AssetLoader {AssetLoader}
    /// AudioManager {AudioManager}
    /// ~Prefabs (inactive): WinParticle, DayItem
    /// </summary>
    public static class WheelScene
    {
        /// <summary>The rooms the lobby offers, each a button named by its code.</summary>
        public static readonly string[] RoomCodes =
        {
            "TC1", "DC1", "STW1", "JJ1", "JJ2", "JJ3", "SC1", "FC1", "RT1", "ABC1", "TFC1", "HR1", "AB1"
        };

        /// <summary>UIManager's input mode (mouse or keyboard bets), a value of its inspector.</summary>
        public static UIManager.InputType InputType;

        /// <summary>
        /// Creates every scene object in one pass and fills each component's fields and listeners
        /// with the objects made here. The steps depend on order. The exit dialog exists before
        /// Login and Header because their buttons open it. The Header is built before its buttons
        /// and tabs are copied onto UIManager. The exit dialog is moved last only once the panels
        /// it must cover exist. The roots go to Filler.Fill at the very end, after all wiring is
        /// done.
        /// </summary>
        public static void Build()
        {
            // SFSConnect first: its Awake makes the instance that GameController's Awake uses.
            GameObject camera = new GameObject("Main Camera");
            // The tag is what tag lookups such as GameObject.FindWithTag("MainCamera") match; the
            // object gets no Camera component here.
            camera.tag = "MainCamera";
            SFSConnect sfsConnect = camera.AddComponent<SFSConnect>();
            GameController gameController = camera.AddComponent<GameController>();
            LoginController loginController = camera.AddComponent<LoginController>();
            // The wheel sound plays from an AudioSource on the same object as GameController.
            gameController.wheelSpinSound = camera.AddComponent<AudioSource>();
            // An empty array rather than null, so a loop over notResBtns runs zero times.
            gameController.notResBtns = new GameObject[0];

            GameObject eventSystem = new GameObject("EventSystem");
            eventSystem.AddComponent<EventSystem>();

            GameObject prefabs = new GameObject("~Prefabs");
            // Deactivated before anything is added under it, so the templates built below it
            // (WinParticle, DayItem) stay hidden and their scripts get no Awake or Start while
            // this parent is inactive.
            prefabs.SetActive(false);

            GameObject managerGo = new GameObject("GameManager");
            GameManager gameManager = managerGo.AddComponent<GameManager>();

            GameObject canvas = Ui.Root("Canvas");
            canvas.AddComponent<Canvas>();
            UIManager ui = canvas.AddComponent<UIManager>();
            // The mode comes from the static InputType, so it must be set before Build runs;
            // changing it afterwards leaves this UIManager as it was.
            ui.inputType = InputType;

            ui.frontPanel = Ui.Child(canvas, "FrontPanel");
            ui.frontPanel.AddComponent<Image>();

            LobbyCS lobby = BuildLobby(canvas);
            // UIManager keeps the Lobby's GameObject, which BuildLobby returns already inactive.
            ui.lobby = lobby.gameObject;

            GameObject board = Ui.Child(canvas, "BulletinBoard");
            board.AddComponent<Image>();
            board.AddComponent<BulletinBoard>();
            Ui.Text(board, "Text", "NOTICE");
            // Ui.Inactive hands back the object it deactivates, so a panel can be hidden and
            // stored in one step.
            ui.bulletinBoard = Ui.Inactive(board);

            // Built now because BuildLogin and BuildHeader wire buttons that activate it.
            GameObject exitDialog = BuildExitDialog(canvas, gameManager);

            Login login = BuildLogin(canvas, ui, loginController, exitDialog);
            ui.login = login.gameObject;
            // UIManager gets the same Toggle that Login holds, so both refer to one checkbox.
            ui.rememberMeT = login.rememberMe;

            ui.header = BuildHeader(canvas, ui, gameManager, exitDialog);
            // UIManager receives the GameObjects of buttons that Header also holds as Buttons;
            // both refer to the same objects.
            ui.keyBtn = ui.header.keyBtn.gameObject;
            ui.lobbyTab = ui.header.lobbyTab.gameObject;
            // Each tab's label is taken as child 0 of its button, which requires Ui.Button to
            // place its label Text first. The TripleChanceTab label starts empty and is handed to
            // UIManager as GameNameTxt.
            ui.lobbyText = ui.header.lobbyTab.transform.GetChild(0).GetComponent<Text>();
            ui.tripleChanceTab = ui.header.tcTab.gameObject;
            ui.GameNameTxt = ui.header.tcTab.transform.GetChild(0).GetComponent<Text>();
            ui.tabEnableSprite = Ui.Asset<Sprite>("tabEnable");
            ui.tabDisableSprite = Ui.Asset<Sprite>("tabDisable");

            GameObject gameLoaderGo = Ui.Child(canvas, "GameLoader");
            GenericLoader gameLoader = gameLoaderGo.AddComponent<GenericLoader>();
            // The loader's slider is kept on GenericLoader; the text beside it is fixed.
            gameLoader.slider = Ui.Slider(gameLoaderGo, "Slider");
            Ui.Text(gameLoaderGo, "Text", "Loading...");
            ui.gameLoader = Ui.Inactive(gameLoaderGo);

            ui.passwordDialog = Ui.Inactive(BuildPasswordDialog(canvas).gameObject);
            ui.signupPanel = Ui.Inactive(BuildSignup(canvas).gameObject);
            ui.updateDialog = Ui.Inactive(FirstScene.BuildUpdateDialog(canvas).gameObject);
            // The Report is built and hidden but not stored on UIManager.
            Ui.Inactive(BuildReport(canvas, prefabs).gameObject);

            GameObject retry = Ui.Child(canvas, "RetryConPanel");
            retry.AddComponent<Image>();
            retry.AddComponent<RetryConnection>();
            Ui.Text(retry, "Text", "Unable to connect to the server. Retrying...");
            ui.retryConPanel = Ui.Inactive(retry);

            GameObject networkError = Ui.Child(canvas, "NetworkErrorPanel");
            networkError.AddComponent<Image>();
            NetworkErrorPanel networkErrorPanel = networkError.AddComponent<NetworkErrorPanel>();
            // The network error panel carries its own AlertDialog as a child, separate from the
            // canvas-level AlertDialog built further down; both are inactive at start.
            networkErrorPanel.alertDialog = FirstScene.BuildAlertDialog(networkError, "AlertDialog",
                "Unable to connect to the server. Check the network and start again.");
            Ui.Inactive(networkErrorPanel.alertDialog.gameObject);
            ui.networkErrorPanel = Ui.Inactive(networkError);

            // Moved after every panel built so far. Children of a Canvas draw in sibling order, so
            // the exit dialog now covers the lobby, login, header and other dialogs. PopUpMsg and
            // the canvas AlertDialog, created after this, still draw over it.
            exitDialog.transform.SetAsLastSibling();

            GameObject popUp = Ui.Child(canvas, "PopUpMsg");
            Ui.Text(popUp, "Text");
            popUp.AddComponent<Image>();
            ui.popUpMsg = Ui.Inactive(popUp);

            ui.alertDialog = Ui.Inactive(FirstScene.BuildAlertDialog(canvas, "AlertDialog").gameObject);

            // The particle template lives under the inactive ~Prefabs object; UIManager gets the
            // template itself, not a copy.
            GameObject particle = Ui.Child(prefabs, "WinParticle");
            particle.AddComponent<ParticleSystem>();
            ui.winParticlePrefab = particle;

            GameObject assetLoader = new GameObject("AssetLoader");
            assetLoader.AddComponent<AssetLoader>();

            GameObject audioGo = new GameObject("AudioManager");
            AudioManager audio = audioGo.AddComponent<AudioManager>();
            audio.musicSource = new GameObject("Music").AddComponent<AudioSource>();
            // SetParent with false keeps the source's local position at zero, so it sits at the
            // AudioManager object's position.
            audio.musicSource.transform.SetParent(audioGo.transform, false);
            audio.effectsSource = new GameObject("Effects").AddComponent<AudioSource>();
            audio.effectsSource.transform.SetParent(audioGo.transform, false);
            // One clip per enum member, fetched by member name in Enum.GetNames order, which
            // follows the members' values. Indexing with (int)Music.X then finds X's clip as long
            // as the values run from 0 without gaps; the same holds for Effects below.
            audio.musicClips = Enum.GetNames(typeof(Music)).Select(n => Ui.Asset<AudioClip>(n)).ToArray();
            audio.effectClips = Enum.GetNames(typeof(Effects)).Select(n => Ui.Asset<AudioClip>(n)).ToArray();
            audio.wheelSpinClipJJ = Ui.Asset<AudioClip>("wheelSpinJJ");
            audio.wheelR = Ui.Asset<AudioClip>("wheelR");

            // LoginController's inputs are the same objects Login uses. The password field, error
            // text and message box are found by the names BuildLogin gave them, so renaming a
            // child there makes Find return null and GetComponent throw here.
            loginController.nameInput = login.usernameField;
            loginController.passInput = login.transform.Find("PasswordField").GetComponent<InputField>();
            loginController.loginButton = login.loginButton;
            loginController.loginErrorTxt = login.transform.Find("LoginErrorTxt").GetComponent<Text>();
            loginController.msgBox = login.transform.Find("MsgBox").gameObject;
            // MsgBox was deactivated in BuildLogin; Transform.Find still reaches inactive
            // children, so ErrorText is found.
            loginController.errorText = loginController.msgBox.transform.Find("ErrorText").GetComponent<Text>();

            // UIManager receives both VersionTxt labels, the Login's and the inactive Lobby's.
            ui.gameVersion = new[]
            {
                login.transform.Find("VersionTxt").GetComponent<Text>(),
                lobby.transform.Find("VersionTxt").GetComponent<Text>()
            };

            // Fill gets only the root objects; everything else built here hangs below them.
            Filler.Fill(camera, eventSystem, prefabs, managerGo, canvas, assetLoader, audioGo);
        }

        /// <summary>
        /// One button a room, named by its code, that joins the room; its child 0 is the tile with
        /// ImageHover and the title shown on hover. LobbyCS shows only the user's rooms.
        /// </summary>
        static LobbyCS BuildLobby(GameObject canvas)
        {
            GameObject go = Ui.Child(canvas, "Lobby");
            go.AddComponent<Image>();
            LobbyCS lobby = go.AddComponent<LobbyCS>();
            GameObject panel = Ui.Child(go, "Panel");
            Ui.Text(panel, "Title", "SELECT A GAME");
            GameObject games = Ui.Child(panel, "Games");
            // Sized to RoomCodes, so gameButtons[i] is the button for RoomCodes[i] and for the
            // tile whose hover index is i.
            lobby.gameButtons = new GameObject[RoomCodes.Length];
            for (int i = 0; i < RoomCodes.Length; i++)
            {
                // A fresh local on each pass, because the lambda below captures it. Capturing the
                // for variable i instead would give every button the value i has after the loop,
                // RoomCodes.Length, which indexes past the array.
                string code = RoomCodes[i];
                Button button = Ui.Button(games, code, () => lobby.gamePlayBtnPressed(code));
                GameObject tile = Ui.Child(button.gameObject, "Tile");
                tile.AddComponent<Image>();
                ImageHover hover = tile.AddComponent<ImageHover>();
                // The hover carries the room code and its position in RoomCodes; its Title text
                // starts empty.
                hover.gameName = code;
                hover.index = i;
                hover.text = Ui.Text(tile, "Title");
                lobby.gameButtons[i] = button.gameObject;
            }
            // This VersionTxt hangs on the Lobby itself, not on Panel; Build finds it by that
            // name.
            Ui.Text(go, "VersionTxt");
            // Inactive until the lobby is joined, so that its Start sees the user's rooms.
            return Ui.Inactive(go).GetComponent<LobbyCS>();
        }

        /// <summary>
        /// Builds the login form. The password field is not stored on Login, so Build later finds
        /// it by the name PasswordField.
        /// </summary>
        static Login BuildLogin(GameObject canvas, UIManager ui, LoginController loginController, GameObject exitDialog)
        {
            GameObject go = Ui.Child(canvas, "Login");
            go.AddComponent<Image>();
            Login login = go.AddComponent<Login>();
            login.usernameField = Ui.Input(go, "UsernameField", "Username");
            InputField password = Ui.Password(go, "PasswordField", "Password");
            login.rememberMe = Ui.Toggle(go, "RememberMe", "Remember me");
            // The toggle's new value is ignored; every change calls UIManager.RemeberToggle.
            login.rememberMe.onValueChanged.AddListener(on => ui.RemeberToggle());
            // LOGIN goes straight to LoginController, while SIGN UP goes to Login itself.
            login.loginButton = Ui.Button(go, "LoginButton", loginController.OnLoginButtonClick, "LOGIN");
            Ui.Button(go, "SignUpButton", login.OnSignUp, "SIGN UP");
            Ui.NavigateDown(login.usernameField, password, login.rememberMe, login.loginButton);
            Ui.Text(go, "LoginErrorTxt");
            GameObject msgBox = Ui.Child(go, "MsgBox");
            msgBox.AddComponent<Image>();
            Ui.Text(msgBox, "ErrorText");
            // The message box starts hidden.
            Ui.Inactive(msgBox);
            GameObject loader = Ui.Child(go, "Loader");
            loader.AddComponent<Image>();
            loader.AddComponent<Animator>();
            login.loader = Ui.Inactive(loader);
            login.clsBtnHolderBg = Ui.Image(go, "BtnHolderBg");
            // Close does not quit directly: it shows the exit dialog, whose YES button calls
            // GameManager.Exit.
            Ui.Button(login.clsBtnHolderBg.gameObject, "CloseButton", () => exitDialog.SetActive(true), "X");
            // This minimise button and the header's call the same UIManager method.
            Ui.Button(login.clsBtnHolderBg.gameObject, "MinButton", ui.OnMinimizeButtonClick, "_");
            Ui.Text(go, "VersionTxt");
            return login;
        }

        /// <summary>
        /// Child 0 "Bar": welcome, user name, balance and the header's buttons; child 1 "Tabs":
        /// the lobby tab and the game tab. The mute button is wired by Header itself.
        /// </summary>
        static Header BuildHeader(GameObject canvas, UIManager ui, GameManager gameManager, GameObject exitDialog)
        {
            GameObject go = Ui.Child(canvas, "Header");
            go.AddComponent<Image>();
            go.AddComponent<CanvasGroup>();
            Header header = go.AddComponent<Header>();

            GameObject bar = Ui.Child(go, "Bar");
            header.welcomeImg = Ui.Image(bar, "WelcomeImg");
            header.usernameTxt = Ui.Text(bar, "UserNameTxt");
            header.balance = Ui.Child(bar, "Balance");
            header.balance.AddComponent<Image>();
            // gameBalTrans is the Transform of the same Balance object that balance holds.
            header.gameBalTrans = header.balance.transform;
            header.balTxt = Ui.Text(header.balance, "BalTxt", "BALANCE");
            header.balChipTxt = Ui.Text(header.balance, "BalChipTxt");
            header.balChipTxt.gameObject.AddComponent<Shadow>();
            header.amuseTxt = Ui.Text(bar, "AmuseTxt", "FOR AMUSEMENT ONLY");
            header.logo = Ui.Child(bar, "Logo");
            header.logo.AddComponent<Image>();
            header.keyBtn = Ui.Button(bar, "KeyButton", header.OnPasswordChange);
            // A null action is passed, so this button gets no click handler here.
            header.muteButton = Ui.Button(bar, "MuteButton", null);
            header.minBtn = Ui.Button(bar, "MinButton", ui.OnMinimizeButtonClick);
            header.exitBtn = Ui.Button(bar, "ExitButton", () => exitDialog.SetActive(true));
            // Closing a game goes to GameManager, not to Header.
            header.closeGameBtn = Ui.Button(bar, "CloseGameButton", gameManager.closeGameRequest);
            header.muteOn = Ui.Asset<Sprite>("muteOn");
            header.muteOff = Ui.Asset<Sprite>("muteOff");
            // The mute button starts showing the muteOff sprite.
            header.muteButton.GetComponent<Image>().sprite = header.muteOff;

            GameObject tabs = Ui.Child(go, "Tabs");
            header.lobbyTab = Ui.Button(tabs, "LobbyTab", header.OnSelectLobby, "LOBBY");
            // The game tab starts with an empty label.
            header.tcTab = Ui.Button(tabs, "TripleChanceTab", header.OnSelectTC, string.Empty);
            return header;
        }

        /// <summary>
        /// GameManager's AlertBox: asks before leaving; yes runs Exit, no closes the box.
        /// </summary>
        static GameObject BuildExitDialog(GameObject canvas, GameManager gameManager)
        {
            GameObject go = Ui.Child(canvas, "ExitDialog");
            go.AddComponent<Image>();
            // GameManager receives the dialog as AlertBox and its message Text as AlertMsg.
            gameManager.AlertBox = go;
            gameManager.AlertMsg = Ui.Text(go, "MsgTxt", "Do you want to exit?");
            Ui.Button(go, "YesButton", gameManager.Exit, "YES");
            // NO passes this dialog to GameManager.closeGO rather than deactivating it here.
            Ui.Button(go, "NoButton", () => gameManager.closeGO(go), "NO");
            // Hidden at start; CloseButton and ExitButton activate it.
            return Ui.Inactive(go);
        }

        /// <summary>
        /// Three masked fields and CHANGE and CANCEL buttons driven by PasswordDialog, which keeps
        /// CHANGE as a GameObject.
        /// </summary>
        static PasswordDialog BuildPasswordDialog(GameObject canvas)
        {
            GameObject go = Ui.Child(canvas, "PasswordDialog");
            go.AddComponent<Image>();
            PasswordDialog dialog = go.AddComponent<PasswordDialog>();
            dialog.curPassword = Ui.Password(go, "CurPassword", "Current password");
            dialog.newPassword = Ui.Password(go, "NewPassword", "New password");
            dialog.confirmPassword = Ui.Password(go, "ConfirmPassword", "Confirm password");
            Button change = Ui.Button(go, "ChangeButton", dialog.OnChange, "CHANGE");
            dialog.ChangeButton = change.gameObject;
            Ui.Button(go, "CancelButton", dialog.OnCancel, "CANCEL");
            // The navigation chain runs through the three fields to CHANGE; CANCEL is left out of
            // it.
            Ui.NavigateDown(dialog.curPassword, dialog.newPassword, dialog.confirmPassword, change);
            return dialog;
        }

        /// <summary>
        /// Username, date of birth and email fields feeding Signup, which also receives the message
        /// text.
        /// </summary>
        static Signup BuildSignup(GameObject canvas)
        {
            GameObject go = Ui.Child(canvas, "Signup");
            go.AddComponent<Image>();
            Signup signup = go.AddComponent<Signup>();
            signup.usernameField = Ui.Input(go, "UsernameField", "Username");
            // The date field's placeholder shows the expected dd/mm/yyyy form.
            signup.dobField = Ui.Input(go, "DobField", "dd/mm/yyyy");
            signup.emailField = Ui.Input(go, "EmailField", "Email");
            signup.msgTxt = Ui.Text(go, "MsgTxt");
            Ui.Button(go, "SubmitButton", signup.OnSubmit, "SIGN UP");
            Ui.Button(go, "CloseButton", signup.OnClose, "X");
            Ui.NavigateDown(signup.usernameField, signup.dobField, signup.emailField);
            return signup;
        }

        /// <summary>
        /// The sales report: two date pickers, the totals, and view, print and close buttons.
        /// It is opened from a game's info panel.
        /// </summary>
        static Report BuildReport(GameObject canvas, GameObject prefabs)
        {
            GameObject go = Ui.Child(canvas, "Report");
            go.AddComponent<Image>();
            Report report = go.AddComponent<Report>();

            // One DayItem template under the inactive ~Prefabs object, shared by both calendars as
            // their dayItemPrefab.
            GameObject dayItem = Ui.Child(prefabs, "DayItem");
            dayItem.AddComponent<Image>();
            dayItem.AddComponent<Button>();
            dayItem.AddComponent<CalendarDateItem>();
            Ui.Text(dayItem, "Text");

            // gameHistory0 is the FromDate picker and gameHistory1 the ToDate picker.
            report.gameHistory0 = BuildCalendar(go, "FromDate", dayItem);
            report.gameHistory1 = BuildCalendar(go, "ToDate", dayItem);
            // Today's date as day-month-year with a two-digit day and month. It is taken once when
            // the scene is built, not when the report opens.
            report.date = Ui.Text(go, "DateTxt", DateTime.Today.ToString("dd-MM-yyyy"));
            report.userName = Ui.Text(go, "UserNameTxt");
            report.bet = Ui.Text(go, "BetTxt");
            report.win = Ui.Text(go, "WinTxt");
            report.endPoint = Ui.Text(go, "EndPointTxt");
            report.commi = Ui.Text(go, "CommiTxt");
            report.claim = Ui.Text(go, "ClaimTxt");
            report.unclaim = Ui.Text(go, "UnclaimTxt");
            report.ntp = Ui.Text(go, "NtpTxt");
            report.ntpPer = Ui.Text(go, "NtpPerTxt");
            Ui.Button(go, "ViewButton", report.OnViewReultPresed, "VIEW");
            Ui.Button(go, "PrintButton", report.PrintReport, "PRINT");
            // Close hides the Report directly, with no Report method involved.
            Ui.Button(go, "CloseButton", () => go.SetActive(false), "X");
            return report;
        }

        /// <summary>
        /// Child 0 "Panel" is the calendar (month heading, month and year arrows, the day grid);
        /// "DateButton" shows the picked day and opens the panel.
        /// </summary>
        static CalendarController BuildCalendar(GameObject parent, string name, GameObject dayItem)
        {
            GameObject go = Ui.Child(parent, name);
            CalendarController calendar = go.AddComponent<CalendarController>();
            GameObject panel = Ui.Child(go, "Panel");
            panel.AddComponent<Image>();
            calendar.monthTxt = Ui.Text(panel, "MonthTxt");
            Ui.Button(panel, "PrevMonth", calendar.MonthPrev, "<");
            Ui.Button(panel, "NextMonth", calendar.MonthNext, ">");
            // Days is the container that receives day items made from dayItemPrefab.
            calendar.dayContainer = Ui.Child(panel, "Days").transform;
            calendar.dayItemPrefab = dayItem;
            Button dateButton = Ui.Button(go, "DateButton", calendar.ShowCalendar);
            // The picked day is written to target, the DateButton's own Text.
            calendar.target = Ui.Text(dateButton.gameObject, "Text");
            return calendar;
        }
    }
}
