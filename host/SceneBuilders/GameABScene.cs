// The start (host/): stand-in doing Unity's part. Builds the scene "GameAB" of Double Chance Andar Bahar (room AB1).
using System.Collections.Generic;
using AB1;
using GameUtils;
using UnityEngine;
using UnityEngine.UI;

namespace Host.SceneBuilders
{
    /// <summary>
    /// GameAB {GameAB, AudioManager_AB}     the game, handed to UIManager and put under Canvas
    ///   WheelPanel/Wheel {WheelAB}         midWheel, innerWheel {SpinWheelnew}, CenterWheel, ...
    ///   WheelPanel/Highlight {HighlightAB} Outer, Mid, Inner (child 0 Text), Frame
    ///   WheelPanel/WinTxt, WinNameTxt, Result
    ///   Table/AndarBetContainer            A0..A9 made by GameAB from the slot prefabs
    ///   Table/BaharBetContainer            B0..B9
    ///   Table/DoubleBetContainer           00..99
    ///   Table/Rows/R0..R9, Table/Columns/C0..C9 {GroupBtnAB}   row and column bets
    ///   Chips/Chip2.. {BetChipAB}, Chips/ChipHighLight
    ///   Buttons/ClearButton, RepeatButton, DoubleButton, TripleButton, InfoButton, BetButton
    ///   RandomButtons/Random5..Random75
    ///   StatusBar/InPlayTxt, TimerBg, TimerTxt, MsgTxt, RoomIdTxt, NextSpinTxt, DateTxt, TimeTxt
    ///   History/Row0..Row9                 five Texts each
    ///   BetSlotInfoLayer                   the hover and win boxes and the win dialog go here
    ///   InsuffBalanceBox, InsuffBalanceBoxR
    ///   InfoPanel {InfoPanel}              RulesButton, PayButton, HistoryButton, InfoButton,
    ///                                      ReportButton, CloseButton and the four pages
    /// GameCanvas                           takes the game back when the scene is unloaded
    /// ~Prefabs (inactive)                  slots, info boxes, win dialog, history item
    /// </summary>
    public static class GameABScene
    {
        /// <summary>The chips on offer, the values GameManager lists.</summary>
        public static readonly int[] ChipValues = { 2, 5, 10, 20, 30, 40, 50, 100 };

        /// <summary>The random-bet buttons, in GameAB's order of slot counts.</summary>
        public static readonly int[] RandomCounts = { 5, 10, 15, 20, 25, 50, 75 };

        public static void Build()
        {
            // The game first: AssetLoader hands the scene's first root object to UIManager.
            GameObject root = Ui.Root("GameAB");
            GameAB game = root.AddComponent<GameAB>();
            ABC1.AudioManager_AB audio = root.AddComponent<ABC1.AudioManager_AB>();

            GameObject gameCanvas = Ui.Root("GameCanvas");
            gameCanvas.AddComponent<Canvas>();
            GameObject prefabs = new GameObject("~Prefabs");
            prefabs.SetActive(false);

            game.gameName = "DOUBLE CHANCE ANDAR BAHAR";
            game.gameIDMark = string.Empty;
            game.totalGameTime = 60;

            game.andarImg = Ui.Asset<Sprite>("andar");
            game.baharImg = Ui.Asset<Sprite>("bahar");
            game.redImg = Ui.Asset<Sprite>("red");
            game.greenImg = Ui.Asset<Sprite>("green");
            game.redSelectedImg = Ui.Asset<Sprite>("redSelected");
            game.greenSelectedImg = Ui.Asset<Sprite>("greenSelected");
            game.andarSelectedImg = Ui.Asset<Sprite>("andarSelected");
            game.baharSelectedImg = Ui.Asset<Sprite>("baharSelected");
            game.wonImg = Ui.Asset<Sprite>("won");
            game.myNumberWonImg = Ui.Asset<Sprite>("myNumberWon");
            game.btnEnabled = Ui.Asset<Sprite>("btnEnabled");

            game.andarBetSlotPrefab = SlotPrefab(prefabs, "AndarSlot");
            game.baharBetSlotPrefab = SlotPrefab(prefabs, "BaharSlot");
            game.doubleBetSlotPrefabR = SlotPrefab(prefabs, "DoubleSlotR");
            game.doubleBetSlotPrefabG = SlotPrefab(prefabs, "DoubleSlotG");
            game.betSlotInfoPrefab = InfoBoxPrefab(prefabs, "BetSlotInfo");
            game.betSlotInfoRPrefab = InfoBoxPrefab(prefabs, "BetSlotInfoR");
            game.totalPlayInfoPrefab = InfoBoxPrefab(prefabs, "TotalPlayInfo");
            game.totalPlayInfoRPrefab = InfoBoxPrefab(prefabs, "TotalPlayInfoR");
            game.winDialogPrefab = WinDialogPrefab(prefabs);

            BuildWheelPanel(root, game);
            BuildTable(root, game);
            BuildChips(root, game);
            BuildButtons(root, game);
            BuildStatusBar(root, game);
            BuildHistory(root, game);

            game.betSlotInfoLayer = Ui.Child(root, "BetSlotInfoLayer");
            game.insuffBalanceBox = Ui.Inactive(MessageBox(root, "InsuffBalanceBox"));
            game.insuffBalanceBoxR = Ui.Inactive(MessageBox(root, "InsuffBalanceBoxR"));
            game.winFrameAnim = Ui.Child(root, "WinFrameAnim");
            game.winFrameAnim.AddComponent<Image>();
            game.notResBtns = new GameObject[0];
            game.infoPanel = BuildInfoPanel(root, prefabs);

            GameObject sounds = Ui.Child(root, "Sounds");
            audio.wheelSpinSound = Ui.Child<AudioSource>(sounds, "WheelSpinSound");
            audio.effectsAudioSource = Ui.Child<AudioSource>(sounds, "Effects");
            audio.button = Ui.Asset<AudioClip>("button");
            audio.undo = Ui.Asset<AudioClip>("undo");
            audio.chips = Ui.Asset<AudioClip>("chips");
            audio.win = Ui.Asset<AudioClip>("win");
            audio.lastChanceClip = Ui.Asset<AudioClip>("lastChance");
            audio.noMoreBetClip = Ui.Asset<AudioClip>("noMoreBet");
            audio.placeYourBet = Ui.Asset<AudioClip>("placeYourBet");
            audio.coinClip = Ui.Asset<AudioClip>("coin");

            Filler.Fill(root, gameCanvas, prefabs);
        }

        /// <summary>
        /// A bet slot: Image and Animator; child 0 the selection marker (Image, Animator, with a
        /// child mark), child 1 the slot's number (Text with Outline), child 2 its chips (Text),
        /// child 3 the typed-bet field (InputField).
        /// </summary>
        static GameObject SlotPrefab(GameObject prefabs, string name)
        {
            GameObject go = Ui.Child(prefabs, name);
            go.AddComponent<Image>();
            go.AddComponent<Animator>();
            go.AddComponent<BetButtonAB>();
            GameObject marker = Ui.Child(go, "Marker");
            marker.AddComponent<Image>();
            marker.AddComponent<Animator>();
            Ui.Image(marker, "Mark");
            Ui.Text(go, "Number").gameObject.AddComponent<Outline>();
            Ui.Text(go, "Chips");
            Ui.Input(go, "Input");
            return go;
        }

        static GameObject InfoBoxPrefab(GameObject prefabs, string name)
        {
            GameObject go = Ui.Child(prefabs, name);
            go.AddComponent<Image>();
            Ui.Text(go, "NumberTxt");
            Ui.Text(go, "PlayForTxt");
            Ui.Text(go, "WinTxt");
            return go;
        }

        static GameObject WinDialogPrefab(GameObject prefabs)
        {
            GameObject go = Ui.Child(prefabs, "WinDialog");
            go.AddComponent<Image>();
            WinDialogAB dialog = go.AddComponent<WinDialogAB>();
            dialog.winTxt = Ui.Text(go, "WinTxt");
            dialog.winAndarTxt = Ui.Text(go, "AndarWinTxt");
            dialog.winBaharTxt = Ui.Text(go, "BaharWinTxt");
            dialog.winDoubleTxt = Ui.Text(go, "DoubleWinTxt");
            return go;
        }

        static GameObject MessageBox(GameObject parent, string name)
        {
            GameObject go = Ui.Child(parent, name);
            go.AddComponent<Image>();
            Ui.Text(go, "Text");
            return go;
        }

        /// <summary>
        /// The wheel with its two digit wheels "midWheel" and "innerWheel", the centre, the
        /// highlight and the result texts.
        /// </summary>
        static void BuildWheelPanel(GameObject root, GameAB game)
        {
            GameObject panel = Ui.Child(root, "WheelPanel");
            GameObject wheelGo = Ui.Child(panel, "Wheel");
            wheelGo.AddComponent<Image>();
            WheelAB wheel = wheelGo.AddComponent<WheelAB>();
            DigitWheel(wheelGo, "midWheel", true);
            DigitWheel(wheelGo, "innerWheel", false);
            wheel.centerWheel = Ui.Child(wheelGo, "CenterWheel");
            wheel.centerWheel.AddComponent<Animator>();
            wheel.centerWheel.AddComponent<InnerAB>();
            Ui.Image(wheel.centerWheel, "Image");
            wheel.powerSpinImg = Ui.Image(wheelGo, "PowerSpinImg");
            wheel.powerValSprite = new Sprite[10];
            for (int i = 0; i < wheel.powerValSprite.Length; i++)
            {
                wheel.powerValSprite[i] = Ui.Asset<Sprite>("power" + (i + 1) + "x");
            }
            wheel.coinPS = Ui.Child<ParticleSystem>(wheelGo, "CoinPS");
            wheel.wheelFrameAnim = Ui.Child(wheelGo, "WheelFrameAnim");
            wheel.wheelFrameAnim.AddComponent<Image>();
            wheel.winConfed = Ui.Child(wheelGo, "WinConfed");
            Ui.Child<ParticleSystem>(wheel.winConfed, "Particles");
            game.wheel = wheelGo;

            GameObject highlightGo = Ui.Child(panel, "Highlight");
            HighlightAB highlight = highlightGo.AddComponent<HighlightAB>();
            highlight.outerHighlight = MessageBox(highlightGo, "Outer");
            highlight.midHighlight = MessageBox(highlightGo, "Mid");
            highlight.innerHighlight = MessageBox(highlightGo, "Inner");
            highlight.frame = Ui.Child(highlightGo, "Frame");
            highlight.frame.AddComponent<Image>();
            highlight.frame.AddComponent<Animator>();
            highlight.sparkle = Ui.Child(highlightGo, "Sparkle");
            highlight.HighLightBG = Ui.Child(highlightGo, "HighLightBG");
            highlight.HighLightBG.AddComponent<Image>();
            game.highlight = highlightGo;

            game.winTxt = Ui.Text(panel, "WinTxt");
            game.winNameTxt = Ui.Text(panel, "WinNameTxt", "WIN");
            game.Result = Ui.Text(panel, "Result");
        }

        /// <summary>
        /// A digit wheel of ten slices; it turns over its curve for swNum seconds a turn.
        /// </summary>
        static void DigitWheel(GameObject wheel, string name, bool clockwise)
        {
            GameObject go = Ui.Child(wheel, name);
            go.AddComponent<Image>();
            SpinWheelnew spin = go.AddComponent<SpinWheelnew>();
            spin.prize = new List<int>();
            spin.gameItemNumber = new int[10];
            for (int i = 0; i < 10; i++)
            {
                spin.prize.Add(i);
                spin.gameItemNumber[i] = i;
            }
            spin.animationCurves = new List<AnimationCurve> { AnimationCurve.EaseInOut(0f, 0f, 1f, 1f) };
            spin.plus = clockwise;
            spin.randomTime = 5;
            spin.swNum = 1f;
        }

        /// <summary>
        /// The three slot containers, and the row and column headers of the double table:
        /// R0..R9 bet on 00..09, 10..19, ...; C0..C9 on 00, 10, ... 90 and so on.
        /// </summary>
        static void BuildTable(GameObject root, GameAB game)
        {
            GameObject table = Ui.Child(root, "Table");
            game.andarBetContainer = Ui.Child(table, "AndarBetContainer");
            game.baharBetContainer = Ui.Child(table, "BaharBetContainer");
            game.doubleBetContainer = Ui.Child(table, "DoubleBetContainer");
            Sprite enable = Ui.Asset<Sprite>("groupEnable");
            Sprite disable = Ui.Asset<Sprite>("groupDisable");
            GameObject rows = Ui.Child(table, "Rows");
            GameObject columns = Ui.Child(table, "Columns");
            for (int i = 0; i < 10; i++)
            {
                GroupButton(rows, "R" + i, true, enable, disable);
                GroupButton(columns, "C" + i, false, enable, disable);
            }
            game.ButtonBlocker = Ui.Image(table, "ButtonBlocker");
            game.ButtonBlocker2 = Ui.Image(table, "ButtonBlocker2");
            Ui.Inactive(game.ButtonBlocker.gameObject);
            Ui.Inactive(game.ButtonBlocker2.gameObject);
        }

        /// <summary>
        /// A group header: its Button sends the row or column bet (btnClick), its GroupBtnAB
        /// takes the right click (undo) and the hover; child 0 the label, child 1 the hover hint.
        /// </summary>
        static void GroupButton(GameObject parent, string name, bool row, Sprite enable, Sprite disable)
        {
            Button button = Ui.Button(parent, name, null);
            GroupBtnAB group = button.gameObject.AddComponent<GroupBtnAB>();
            button.onClick.AddListener(group.btnClick);
            group.section = 2;
            group.row = row;
            group.tab = 0;
            group.enableSprite = enable;
            group.disableSprite = disable;
            group.groupBtn = new GameObject[0];
            Ui.Text(button.gameObject, "Text", name);
            Ui.Image(button.gameObject, "Hint");
        }

        /// <summary>
        /// The chips, named by value, with the highlight beside them; child 0 of a chip is the
        /// face that turns while it is selected.
        /// </summary>
        static void BuildChips(GameObject root, GameAB game)
        {
            GameObject chips = Ui.Child(root, "Chips");
            game.selectedChip = new GameObject[ChipValues.Length];
            for (int i = 0; i < ChipValues.Length; i++)
            {
                GameObject go = Ui.Child(chips, "Chip" + ChipValues[i]);
                go.AddComponent<Image>();
                BetChipAB chip = go.AddComponent<BetChipAB>();
                chip.chips = ChipValues[i];
                Ui.Image(go, "Face");
                Ui.Text(go, "Text", ChipValues[i].ToString());
                game.selectedChip[i] = go;
            }
            game.chipHighLight = Ui.Child(chips, "ChipHighLight");
            game.chipHighLight.AddComponent<Image>();
            game.showChipHighlight = true;
        }

        /// <summary>
        /// The round's buttons (GameAB adds their listeners in Init) with their hover animation
        /// on child 0, and the random-bet buttons.
        /// </summary>
        static void BuildButtons(GameObject root, GameAB game)
        {
            GameObject buttons = Ui.Child(root, "Buttons");
            game.clearBtn = PlayButton(buttons, "ClearButton", ButtonType.CLEAR, "CLEAR");
            game.rebetBtn = PlayButton(buttons, "RepeatButton", ButtonType.REPEAT, "REPEAT");
            game.doubleUpBtn = PlayButton(buttons, "DoubleButton", ButtonType.DOUBLE, "DOUBLE");
            game.tripleUpBtn = PlayButton(buttons, "TripleButton", ButtonType.TRIPLE, "TRIPLE");
            game.infoBtn = PlayButton(buttons, "InfoButton", ButtonType.INFO, "INFO");
            game.betBtn = PlayButton(buttons, "BetButton", ButtonType.BET, "BET");

            GameObject random = Ui.Child(root, "RandomButtons");
            game.secLeftRandom = new Button[RandomCounts.Length];
            game.randSpritesDisabled = new Sprite[RandomCounts.Length];
            game.randSpritesEnabled = new Sprite[RandomCounts.Length];
            for (int i = 0; i < RandomCounts.Length; i++)
            {
                game.secLeftRandom[i] = Ui.Button(random, "Random" + RandomCounts[i], null, RandomCounts[i].ToString());
                game.randSpritesDisabled[i] = Ui.Asset<Sprite>("random" + RandomCounts[i]);
                game.randSpritesEnabled[i] = Ui.Asset<Sprite>("random" + RandomCounts[i] + "On");
                game.secLeftRandom[i].GetComponent<Image>().sprite = game.randSpritesDisabled[i];
            }
        }

        static Button PlayButton(GameObject parent, string name, ButtonType type, string label)
        {
            Button button = Ui.Button(parent, name, null);
            GameObject anim = Ui.Child(button.gameObject, "Anim");
            anim.AddComponent<Animator>();
            Ui.Text(anim, "Text", label);
            button.gameObject.AddComponent<GameButtonAB>().buttonType = type;
            return button;
        }

        static void BuildStatusBar(GameObject root, GameAB game)
        {
            GameObject bar = Ui.Child(root, "StatusBar");
            game.txtInPlay = Ui.Text(bar, "InPlayTxt", "0");
            game.timerBg = Ui.Image(bar, "TimerBg");
            game.timerBg.type = Image.Type.Filled;
            game.txtTimer = Ui.Text(bar, "TimerTxt");
            game.txtMsg = Ui.Text(bar, "MsgTxt");
            game.blinkAnimator = game.txtMsg.gameObject.AddComponent<Animator>();
            game.txtRoomID = Ui.Text(bar, "RoomIdTxt");
            game.nextSpin = Ui.Text(bar, "NextSpinTxt");
            game.leftTxt = Ui.Image(bar, "LeftTxt");
            game.currentDate = Ui.Text(bar, "DateTxt");
            game.currentTime = Ui.Text(bar, "TimeTxt");
            game.gameVersion = Ui.Text(bar, "VersionTxt");
        }

        /// <summary>Ten rows of the last draws: both digits, the number, the bonus, the time.</summary>
        static void BuildHistory(GameObject root, GameAB game)
        {
            GameObject history = Ui.Child(root, "History");
            game.gamePlayHis = new Transform[10];
            for (int i = 0; i < 10; i++)
            {
                GameObject row = Ui.Child(history, "Row" + i);
                Ui.Text(row, "Digit1");
                Ui.Text(row, "Digit2");
                Ui.Text(row, "Number");
                Ui.Text(row, "Bonus");
                Ui.Text(row, "Time");
                game.gamePlayHis[i] = row.transform;
            }
        }

        /// <summary>
        /// The info panel with its four pages and their buttons. Its report button opens the
        /// main scene's Report.
        /// </summary>
        internal static InfoPanel BuildInfoPanel(GameObject root, GameObject prefabs)
        {
            GameObject go = Ui.Child(root, "InfoPanel");
            go.AddComponent<Image>();
            InfoPanel panel = go.AddComponent<InfoPanel>();
            panel.rulesCont = Page(go, "RulesCont", "RULES");
            panel.payCheckCont = Page(go, "PayCheckCont", "PAY TABLE");
            panel.gameHistoryCont = Page(go, "GameHistoryCont", "GAME HISTORY");
            panel.infoCont = Page(go, "InfoCont", "INFO");
            panel.historyItemContainer = Ui.Child(panel.gameHistoryCont, "Items").transform;
            panel.detailsBtn = Ui.Button(panel.gameHistoryCont, "DetailsButton", null, "DETAILS");

            GameObject item = Ui.Child(prefabs, "HistoryItem");
            item.AddComponent<Image>();
            item.AddComponent<Button>();
            item.AddComponent<GameHistoryItem>();
            Ui.Text(item, "Text");
            panel.historyItemPrefab = item;

            Ui.Button(go, "RulesButton", panel.OnRulesPressed, "RULES");
            Ui.Button(go, "PayButton", panel.OnPayCheckPressed, "PAY");
            Ui.Button(go, "HistoryButton", panel.OnHistoryPressed, "HISTORY");
            Ui.Button(go, "InfoButton", panel.OnInfoPressed, "INFO");
            panel.reportBtn = Ui.Button(go, "ReportButton", null, "REPORT");
            Report report = MainReport();
            if (report != null)
            {
                panel.reportBtn.onClick.AddListener(report.OnReportPressed);
            }
            Ui.Button(go, "CloseButton", panel.OnCloseInfoDialog, "X");
            return panel;
        }

        static GameObject Page(GameObject parent, string name, string title)
        {
            GameObject go = Ui.Child(parent, name);
            Ui.Text(go, "Title", title);
            return go;
        }

        /// <summary>The Report of the main scene, which stays loaded beside the game.</summary>
        static Report MainReport()
        {
            GameObject canvas = GameObject.Find("Canvas");
            if (canvas == null)
            {
                return null;
            }
            Transform report = canvas.transform.Find("Report");
            return report != null ? report.GetComponent<Report>() : null;
        }
    }
}
