// The start (host/): stand-in doing Unity's part. Builds the scene "Game90" of Triple Chance (room TC1).
using UnityEngine;
using UnityEngine.UI;

namespace Host.SceneBuilders
{
    /// <summary>
    /// GameCanvas {Canvas}                  UIManager takes its child 0 as the game
    ///   Game90 {Game}
    ///     Table/SingleBetContainer         0..9 made by Game from the slot prefab
    ///     Table/DoubleBetContainer         00..99
    ///     Table/Rows/0..9, Table/Columns/0..9 {GroupBtnScript}   section 2
    ///     Table/RandomButtons/Random5..Random75
    ///     RightPanel {tripleNumberPanelSwitch}
    ///       TabHeader/Tabs/Tab0..Tab9 {Button, Tab}
    ///       TripleBetContainer/Panel0..Panel9   InnerFrame (000..999 made by Game), Rows/0..9,
    ///                                      Columns/0..9 {GroupBtnScript} section 3 of its tab
    ///       RandomButtons/Random5..Random75
    ///     Wheel {Wheel}                    CenterWheel {Animator}, InnerWheel
    ///     Highlight {Highlight}            Outer, Mid, Inner (child 0 Text), Frame
    ///     Result, WinTxt, WinDialog {WinDialog}
    ///     Chips/Chip2..Chip100 {HoverButton}
    ///     Buttons/ClearButton, RepeatButton, DoubleButton, InfoButton, ExitButton
    ///     StatusBar/BalanceTxt, InPlayTxt, TimerTxt, Timer {Timer}, MsgTxt, RoomIdTxt
    ///     History/Row0..Row9               Number, Bonus
    ///     BetSlotInfoLayer, InsuffBalanceBox, InsuffBalanceBoxR, InfoPanel {InfoPanel}
    /// ~Prefabs (inactive)                  the slot, the info boxes, the coins
    /// </summary>
    public static class Game90Scene
    {
        public static void Build()
        {
            // Game90 is the canvas's first child, the position the layout above relies on; another
            // child added before it would change that.
            GameObject canvas = Ui.Root("GameCanvas");
            canvas.AddComponent<Canvas>();
            GameObject root = Ui.Child(canvas, "Game90");
            Game game = root.AddComponent<Game>();
            // Templates live under their own inactive root, outside the canvas, so they stay
            // inactive in the hierarchy while they wait to be copied.
            GameObject prefabs = new GameObject("~Prefabs");
            prefabs.SetActive(false);

            game.redImg = Ui.Asset<Sprite>("red");
            game.greenImg = Ui.Asset<Sprite>("green");
            game.redSelectedImg = Ui.Asset<Sprite>("redSelected");
            game.greenSelectedImg = Ui.Asset<Sprite>("greenSelected");
            game.wonImg = Ui.Asset<Sprite>("won");
            // Both sprite arrays are indexed like GameABScene.RandomCounts, the order
            // RandomButtons also uses, so sprite i belongs to random button i; each count N loads
            // randomN and randomNOn.
            game.randSpritesDisabled = new Sprite[GameABScene.RandomCounts.Length];
            game.randSpritesEnabled = new Sprite[GameABScene.RandomCounts.Length];
            for (int i = 0; i < GameABScene.RandomCounts.Length; i++)
            {
                game.randSpritesDisabled[i] = Ui.Asset<Sprite>("random" + GameABScene.RandomCounts[i]);
                game.randSpritesEnabled[i] = Ui.Asset<Sprite>("random" + GameABScene.RandomCounts[i] + "On");
            }

            // The slot template carries an Image, a Button and UISetup, Top and Bottom texts and a
            // Hover child with an Animator.
            game.betSlotPrefab = Ui.Child(prefabs, "Slot");
            game.betSlotPrefab.AddComponent<Image>();
            game.betSlotPrefab.AddComponent<Button>();
            game.betSlotPrefab.AddComponent<UISetup>();
            Ui.Text(game.betSlotPrefab, "Top");
            Ui.Text(game.betSlotPrefab, "Bottom");
            Ui.Child<Animator>(game.betSlotPrefab, "Hover");
            // Four info-box templates built by the same helper; each R variant is a separate
            // template.
            game.betSlotInfoPrefab = GameABScene.InfoBoxPrefab(prefabs, "BetSlotInfo");
            game.betSlotInfoRPrefab = GameABScene.InfoBoxPrefab(prefabs, "BetSlotInfoR");
            game.totalPlayInfoPrefab = GameABScene.InfoBoxPrefab(prefabs, "TotalPlayInfo");
            game.totalPlayInfoRPrefab = GameABScene.InfoBoxPrefab(prefabs, "TotalPlayInfoR");

            GameObject table = Ui.Child(root, "Table");
            game.singleBetContainer = Ui.Child(table, "SingleBetContainer");
            game.doubleBetContainer = Ui.Child(table, "DoubleBetContainer");
            // The table's row and column bets are section 2 with tab 0, as only the right panel
            // has tabs.
            Groups(table, 2, 0);
            game.secLeftRandom = RandomButtons(table);
            BuildRightPanel(root, game);
            BuildWheel(root, game, prefabs);

            GameObject chips = Ui.Child(root, "Chips");
            // selectedChip[i] belongs to ChipValues[i]: the object is named Chip plus the value,
            // its HoverButton holds the value in chips and its label shows it, e.g. a value of 25
            // gives Chip25.
            game.selectedChip = new GameObject[GameABScene.ChipValues.Length];
            for (int i = 0; i < game.selectedChip.Length; i++)
            {
                game.selectedChip[i] = Ui.Child(chips, "Chip" + GameABScene.ChipValues[i]);
                game.selectedChip[i].AddComponent<Image>();
                game.selectedChip[i].AddComponent<HoverButton>().chips = GameABScene.ChipValues[i];
                Ui.Text(game.selectedChip[i], "Text", GameABScene.ChipValues[i].ToString());
            }

            GameObject buttons = Ui.Child(root, "Buttons");
            game.clearBtn = Ui.Button(buttons, "ClearButton", null, "CLEAR");
            game.rebetBtn = Ui.Button(buttons, "RepeatButton", null, "REPEAT");
            game.doubleUpBtn = Ui.Button(buttons, "DoubleButton", null, "DOUBLE");
            game.infoBtn = Ui.Button(buttons, "InfoButton", null, "INFO");
            game.exitBtn = Ui.Button(buttons, "ExitButton", null, "X");

            GameObject bar = Ui.Child(root, "StatusBar");
            game.txtBalance = Ui.Text(bar, "BalanceTxt");
            game.txtInPlay = Ui.Text(bar, "InPlayTxt", "0");
            game.txtTimer = Ui.Text(bar, "TimerTxt");
            // The Timer object gets a filled Image, so its fill amount is what changes; show
            // prints fill= with two decimals whenever it is below 1.
            Ui.Child<Timer>(bar, "Timer").gameObject.AddComponent<Image>().type = Image.Type.Filled;
            game.txtMsg = Ui.Text(bar, "MsgTxt");
            game.txtRoomID = Ui.Text(bar, "RoomIdTxt");

            GameObject history = Ui.Child(root, "History");
            // gamePlayHis[i] is Row i, each holding a Number and a Bonus text, ten rows in all.
            game.gamePlayHis = new Transform[10];
            for (int i = 0; i < 10; i++)
            {
                GameObject row = Ui.Child(history, "Row" + i);
                Ui.Text(row, "Number");
                Ui.Text(row, "Bonus");
                game.gamePlayHis[i] = row.transform;
            }

            game.betSlotInfoLayer = Ui.Child(root, "BetSlotInfoLayer");
            // Both balance boxes start switched off.
            game.insuffBalanceBox = Ui.Inactive(GameABScene.MessageBox(root, "InsuffBalanceBox"));
            game.insuffBalanceBoxR = Ui.Inactive(GameABScene.MessageBox(root, "InsuffBalanceBoxR"));
            // BuildInfoPanel also receives the template root; only the panel's GameObject is kept.
            game.infoPanel = GameABScene.BuildInfoPanel(root, prefabs).gameObject;

            // Runs last, once every object and template exists, and is given both the canvas and
            // the template root.
            Filler.Fill(canvas, prefabs);
        }

        /// <summary>
        /// Row and column bets of a section: the button's name is its digit; its click places the
        /// bet (btnClick), its right click takes it back.
        /// </summary>
        static void Groups(GameObject parent, int section, int tab)
        {
            // Each section gets ten row and ten column buttons named 0 to 9, so
            // GameCanvas/Game90/RightPanel/TripleBetContainer/Panel4/Columns/7 is section 3, tab
            // 4, column 7.
            foreach (string kind in new[] { "Rows", "Columns" })
            {
                GameObject line = Ui.Child(parent, kind);
                for (int i = 0; i < 10; i++)
                {
                    Button button = Ui.Button(line, i.ToString(), null, i.ToString());
                    // btnClick is added as the Button's listener, so a click reaches it through
                    // the Button; the fields set next tell the script its section, tab and
                    // direction, row being true for Rows and false for Columns.
                    GroupBtnScript group = button.gameObject.AddComponent<GroupBtnScript>();
                    button.onClick.AddListener(group.btnClick);
                    group.section = section;
                    group.row = kind == "Rows";
                    group.tab = tab;
                }
            }
        }

        static Button[] RandomButtons(GameObject parent)
        {
            GameObject random = Ui.Child(parent, "RandomButtons");
            // Buttons are named Random plus the count and keep the RandomCounts order, matching
            // the sprite arrays set in Build.
            Button[] buttons = new Button[GameABScene.RandomCounts.Length];
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i] = Ui.Button(random, "Random" + GameABScene.RandomCounts[i], null, GameABScene.RandomCounts[i].ToString());
            }
            return buttons;
        }

        /// <summary>
        /// The triple seats: ten tabs of a hundred; a tab's header shows its panel (panSwitcher)
        /// and finds the switch three parents up.
        /// </summary>
        static void BuildRightPanel(GameObject root, Game game)
        {
            GameObject panel = Ui.Child(root, "RightPanel");
            tripleNumberPanelSwitch switcher = panel.AddComponent<tripleNumberPanelSwitch>();
            switcher.enableSprite = Ui.Asset<Sprite>("tabSelected");
            switcher.disableSprite = Ui.Asset<Sprite>("tab");
            switcher.betSprite = Ui.Asset<Sprite>("tabBet");
            switcher.highlightedSprite = Ui.Asset<Sprite>("tabHighlighted");
            GameObject tabs = Ui.Child(Ui.Child(panel, "TabHeader"), "Tabs");
            game.tripleBetContainer = Ui.Child(panel, "TripleBetContainer");
            switcher.tripleBetTabHeader = new Button[10];
            switcher.tripleNumberPan = new GameObject[10];
            for (int i = 0; i < 10; i++)
            {
                // A copy per pass: the for variable is one shared variable, so a lambda capturing
                // i directly would see its final value, 10, on every tab.
                int tab = i;
                // Tab i is labelled with its first number in three digits, e.g. tab 3 shows 300
                // and tab 0 shows 000; tripleBetTabHeader[i] and tripleNumberPan[i] always belong
                // to the same tab.
                switcher.tripleBetTabHeader[i] = Ui.Button(tabs, "Tab" + i, () => switcher.panSwitcher(tab), (i * 100).ToString("D3"));
                switcher.tripleBetTabHeader[i].gameObject.AddComponent<Tab>();
                switcher.tripleNumberPan[i] = Ui.Child(game.tripleBetContainer, "Panel" + i);
                Ui.Child(switcher.tripleNumberPan[i], "InnerFrame");
                // Each panel's groups are section 3 with the panel's own tab number.
                Groups(switcher.tripleNumberPan[i], 3, i);
            }
            game.secRightRandom = RandomButtons(panel);
        }

        static void BuildWheel(GameObject root, Game game, GameObject prefabs)
        {
            GameObject wheelGo = Ui.Child(root, "Wheel");
            Wheel wheel = wheelGo.AddComponent<Wheel>();
            // The center wheel is a child with an Animator and an Image child of its own, so show
            // lists its anim= state.
            wheel.centerWheel = Ui.Child(wheelGo, "CenterWheel");
            wheel.centerWheel.AddComponent<Animator>();
            Ui.Image(wheel.centerWheel, "Image");
            // The coin particle template goes under the inactive template root with the other
            // templates.
            wheel.coinPSPrefab = Ui.Child(prefabs, "CoinPS");
            wheel.coinPSPrefab.AddComponent<ParticleSystem>();
            Ui.Child<InnerWheel>(wheelGo, "InnerWheel");
            game.wheel = wheelGo;

            GameObject highlightGo = Ui.Child(root, "Highlight");
            Highlight highlight = highlightGo.AddComponent<Highlight>();
            // Outer, Mid and Inner are built by the same message-box helper used for the balance
            // boxes.
            highlight.outerHighlight = GameABScene.MessageBox(highlightGo, "Outer");
            highlight.midHighlight = GameABScene.MessageBox(highlightGo, "Mid");
            highlight.innerHighlight = GameABScene.MessageBox(highlightGo, "Inner");
            highlight.frame = Ui.Child(highlightGo, "Frame");
            highlight.frame.AddComponent<Animator>();
            game.highlight = highlightGo;

            // Result and WinTxt sit on Game90 itself, while the dialog has a WinTxt of its own, so
            // find WinTxt prints two paths.
            game.Result = Ui.Text(root, "Result");
            game.winTxt = Ui.Text(root, "WinTxt");
            GameObject dialog = Ui.Child(root, "WinDialog");
            game.winDialog = dialog.AddComponent<WinDialog>();
            game.winDialog.winTxt = Ui.Text(dialog, "WinTxt");
            game.winDialog.winSingleTxt = Ui.Text(dialog, "SingleWinTxt");
            game.winDialog.winDoubleTxt = Ui.Text(dialog, "DoubleWinTxt");
            game.winDialog.winTripleTxt = Ui.Text(dialog, "TripleWinTxt");
        }
    }
}
