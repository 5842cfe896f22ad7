// The start (host/): stand-in doing Unity's part. Builds the scene "GameDC" of Double Chance (room DC1).
using UnityEngine;
using UnityEngine.UI;

namespace Host.SceneBuilders
{
    /// <summary>
    /// GameDC {GameDC} (inactive)           the game, handed to UIManager and put under Canvas
    ///   WheelPanel/Wheel {WheelDC}         CenterWheel (Animator, child 0 Image), InnerWheel {InnerDC}, PowerSpinImg
    ///   WheelPanel/Highlight {Highlight}   Outer, Mid, Inner (child 0 Text), Frame, HighLightBG
    ///   WheelPanel/WinTxt, WinNameTxt, Result
    ///   Table/SingleBetContainer/0..9      seats {UISetup}: child 0 TopTxt, child 1 BottomTxt, child 2 Hover
    ///   Table/DoubleBetContainer/00..99
    ///   Table/Rows/0..9, Table/Columns/0..9 {GroupBtnScript}   row and column bets
    ///   Chips/Chip2.. {HoverButton}, Chips/ChipHighLight
    ///   Buttons/ClearButton, RepeatButton, DoubleButton, InfoButton, and CloseButton, since
    ///                                      the main header is hidden and inert in this game
    ///   RandomButtons/Random5..Random75
    ///   StatusBar/BalanceTxt, InPlayTxt, TimerTxt, MsgTxt, RoomIdTxt
    ///   History/Row0..Row9                 Number, Bonus
    ///   BetSlotInfoLayer                   the hover boxes go here
    ///   InsuffBalanceBox, WinDialog {WinDialog}
    ///   InfoPanel {InfoPanel}              as GameAB's
    /// GameCanvas                           takes the game back when the scene is unloaded
    /// ~Prefabs (inactive)                  info boxes, coin particles, history item
    /// </summary>
    public static class GameDCScene
    {
        public static void Build()
        {
            // Inactive until UIManager has set it up.
            GameObject root = Ui.Inactive(Ui.Root("GameDC"));
            GameDC game = root.AddComponent<GameDC>();
            GameObject gameCanvas = Ui.Root("GameCanvas");
            gameCanvas.AddComponent<Canvas>();
            GameObject prefabs = new GameObject("~Prefabs");
            prefabs.SetActive(false);

            game.redImg = Ui.Asset<Sprite>("red");
            game.greenImg = Ui.Asset<Sprite>("green");
            game.redSelectedImg = Ui.Asset<Sprite>("redSelected");
            game.greenSelectedImg = Ui.Asset<Sprite>("greenSelected");
            game.wonImg = Ui.Asset<Sprite>("won");
            game.betSlotInfoPrefab = GameABScene.InfoBoxPrefab(prefabs, "BetSlotInfo");
            game.totalPlayInfoRPrefab = GameABScene.InfoBoxPrefab(prefabs, "TotalPlayInfoR");

            BuildWheelPanel(root, game, prefabs);
            BuildTable(root, game);

            GameObject chips = Ui.Child(root, "Chips");
            game.selectedChip = new GameObject[GameABScene.ChipValues.Length];
            for (int i = 0; i < GameABScene.ChipValues.Length; i++)
            {
                int value = GameABScene.ChipValues[i];
                game.selectedChip[i] = Ui.Child(chips, "Chip" + value);
                game.selectedChip[i].AddComponent<Image>();
                game.selectedChip[i].AddComponent<HoverButton>().chips = value;
                Ui.Text(game.selectedChip[i], "Text", value.ToString());
            }
            game.chipHighLight = Ui.Inactive(Ui.Image(chips, "ChipHighLight").gameObject);

            GameObject buttons = Ui.Child(root, "Buttons");
            game.clearBtn = Ui.Button(buttons, "ClearButton", null, "CLEAR");
            game.rebetBtn = Ui.Button(buttons, "RepeatButton", null, "REPEAT");
            game.doubleUpBtn = Ui.Button(buttons, "DoubleButton", null, "DOUBLE");
            game.infoBtn = Ui.Button(buttons, "InfoButton", null, "INFO");
            Ui.Button(buttons, "CloseButton", UIManager.Instance.header.CloseTripleChance, "X");
            GameObject random = Ui.Child(root, "RandomButtons");
            int[] counts = GameABScene.RandomCounts;
            game.secLeftRandom = new Button[counts.Length];
            game.randSpritesDisabled = new Sprite[counts.Length];
            game.randSpritesEnabled = new Sprite[counts.Length];
            for (int i = 0; i < counts.Length; i++)
            {
                game.secLeftRandom[i] = Ui.Button(random, "Random" + counts[i], null, counts[i].ToString());
                game.randSpritesDisabled[i] = Ui.Asset<Sprite>("random" + counts[i]);
                game.randSpritesEnabled[i] = Ui.Asset<Sprite>("random" + counts[i] + "On");
            }

            GameObject bar = Ui.Child(root, "StatusBar");
            game.txtBalance = Ui.Text(bar, "BalanceTxt");
            game.txtInPlay = Ui.Text(bar, "InPlayTxt", "0");
            game.txtTimer = Ui.Text(bar, "TimerTxt");
            game.txtMsg = Ui.Text(bar, "MsgTxt");
            game.txtRoomID = Ui.Text(bar, "RoomIdTxt");

            GameObject history = Ui.Child(root, "History");
            game.gamePlayHis = new Transform[10];
            for (int i = 0; i < 10; i++)
            {
                GameObject row = Ui.Child(history, "Row" + i);
                Ui.Text(row, "Number");
                Ui.Text(row, "Bonus");
                game.gamePlayHis[i] = row.transform;
            }

            game.betSlotInfoLayer = Ui.Child(root, "BetSlotInfoLayer");
            game.insuffBalanceBox = Ui.Inactive(GameABScene.MessageBox(root, "InsuffBalanceBox"));
            GameObject winDialog = Ui.Inactive(Ui.Child(root, "WinDialog"));
            winDialog.AddComponent<Image>();
            game.winDialog = winDialog.AddComponent<WinDialog>();
            game.winDialog.winTxt = Ui.Text(winDialog, "WinTxt");
            game.winDialog.winSingleTxt = Ui.Text(winDialog, "SingleWinTxt");
            game.winDialog.winDoubleTxt = Ui.Text(winDialog, "DoubleWinTxt");
            game.winDialog.winTripleTxt = Ui.Text(winDialog, "TripleWinTxt");
            game.infoPanel = GameABScene.BuildInfoPanel(root, prefabs).gameObject;

            Filler.Fill(root, gameCanvas, prefabs);
        }

        /// <summary>
        /// The wheel turns by its centre's animation; the highlight shows the drawn digits.
        /// </summary>
        static void BuildWheelPanel(GameObject root, GameDC game, GameObject prefabs)
        {
            GameObject panel = Ui.Child(root, "WheelPanel");
            GameObject wheelGo = Ui.Child(panel, "Wheel");
            wheelGo.AddComponent<Image>();
            WheelDC wheel = wheelGo.AddComponent<WheelDC>();
            wheel.centerWheel = Ui.Child(wheelGo, "CenterWheel");
            wheel.centerWheel.AddComponent<Animator>();
            Ui.Image(wheel.centerWheel, "Image");
            Ui.Child<InnerDC>(wheelGo, "InnerWheel");
            wheel.powerSpinImg = Ui.Image(wheelGo, "PowerSpinImg");
            wheel.coinPSPrefab = Ui.Child(prefabs, "CoinPS");
            wheel.coinPSPrefab.AddComponent<ParticleSystem>();
            game.wheel = wheelGo;

            GameObject highlightGo = Ui.Child(panel, "Highlight");
            highlightGo.AddComponent<Animator>();
            Highlight highlight = highlightGo.AddComponent<Highlight>();
            highlight.outerHighlight = GameABScene.MessageBox(highlightGo, "Outer");
            highlight.midHighlight = GameABScene.MessageBox(highlightGo, "Mid");
            highlight.innerHighlight = GameABScene.MessageBox(highlightGo, "Inner");
            highlight.frame = Ui.Child(highlightGo, "Frame");
            highlight.frame.AddComponent<Image>();
            highlight.frame.AddComponent<Animator>();
            highlight.HighLightBG = Ui.Image(highlightGo, "HighLightBG").gameObject;
            game.highlight = highlightGo;

            game.winTxt = Ui.Text(panel, "WinTxt");
            game.winNameTxt = Ui.Text(panel, "WinNameTxt", "WIN");
            game.Result = Ui.Text(panel, "Result");
        }

        /// <summary>
        /// The seats, whose Button bets (numberSelection) and whose UISetup takes the right click
        /// (undo) and the hover; the row headers 0..9 bet on 00..09, 10..19, ..., the column
        /// headers on 00, 10, .. 90 and so on.
        /// </summary>
        static void BuildTable(GameObject root, GameDC game)
        {
            GameObject table = Ui.Child(root, "Table");
            game.singleBetContainer = Ui.Child(table, "SingleBetContainer");
            game.doubleBetContainer = Ui.Child(table, "DoubleBetContainer");
            for (int i = 0; i < 100; i++)
            {
                if (i < 10)
                {
                    Seat(game.singleBetContainer, i.ToString());
                }
                Seat(game.doubleBetContainer, i.ToString("D2"));
            }
            GameObject rows = Ui.Child(table, "Rows");
            GameObject columns = Ui.Child(table, "Columns");
            for (int i = 0; i < 10; i++)
            {
                GroupButton(rows, i.ToString(), true);
                GroupButton(columns, i.ToString(), false);
            }
        }

        static void Seat(GameObject parent, string name)
        {
            Button button = Ui.Button(parent, name, null);
            UISetup seat = button.gameObject.AddComponent<UISetup>();
            button.onClick.AddListener(seat.numberSelection);
            Ui.Text(button.gameObject, "TopTxt", name);
            Ui.Text(button.gameObject, "BottomTxt");
            Ui.Inactive(Ui.Child<Animator>(button.gameObject, "Hover").gameObject);
        }

        static void GroupButton(GameObject parent, string name, bool row)
        {
            Button button = Ui.Button(parent, name, null, name);
            GroupBtnScript group = button.gameObject.AddComponent<GroupBtnScript>();
            button.onClick.AddListener(group.btnClick);
            group.section = 2;
            group.row = row;
        }
    }
}
