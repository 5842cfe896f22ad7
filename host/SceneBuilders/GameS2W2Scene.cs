// The start (host/): stand-in doing Unity's part. Builds the scene "GameS2W2" of Spin2Win (room STW1).
using UnityEngine;
using UnityEngine.UI;

namespace Host.SceneBuilders
{
    // Inside the namespace, so that STW2's scripts come before the global ones of the same names.
    using STW2;

    /// <summary>
    /// GameS2W2 {GameSpin}                  the game, handed to UIManager and put under Canvas
    ///   WheelPanel/Wheel {WheelSTW}        CenterWheel/Spin {Animator, InnerWheelSTW}, PowerSpinImg
    ///   WheelPanel/Highlight {HighlightSTW} Frame, HighLightBG
    ///   WheelPanel/Result
    ///   Board/0..9 {ButtonSTW}             Text, Stake/Text, ChipContainer
    ///   Chips/Chip2.. {HoverButton}, Chips/ChipHighLight
    ///   Buttons/RemoveButton, ClearButton, DoubleButton, RepeatButton, InfoButton
    ///   RandomButtons/Random1, Random3, Random5
    ///   TopBar/CloseButton                 the header's close, which the game hides
    ///   StatusBar/BalanceTxt, InPlayTxt, WinTxt, TimerBg, TimerTxt, RoomIdTxt
    ///   InstructionPanel {InstructionPanel} Txt
    ///   History/Row0..Row9                 Number, Bonus
    ///   ButtonBlocker
    ///   WinDialog {WindialogSTW}           Normal/WinTxt; Power/WinTxt, TotalWinTxt, PowerSpinImg
    ///   InfoPanel {InfoPanel}              as GameAB's
    /// GameCanvas                           takes the game back when the scene is unloaded
    /// ~Prefabs (inactive)                  chip image, coin burst, history item
    /// </summary>
    public static class GameS2W2Scene
    {
        public static void Build()
        {
            GameObject root = Ui.Root("GameS2W2");
            GameSpin game = root.AddComponent<GameSpin>();
            GameObject gameCanvas = Ui.Root("GameCanvas");
            gameCanvas.AddComponent<Canvas>();
            GameObject prefabs = new GameObject("~Prefabs");
            prefabs.SetActive(false);
            game.totalGameTime = 60;

            GameObject panel = Ui.Child(root, "WheelPanel");
            BuildWheel(panel, game, prefabs);
            GameObject highlightGo = Ui.Child(panel, "Highlight");
            HighlightSTW highlight = highlightGo.AddComponent<HighlightSTW>();
            highlight.frame = Ui.Image(highlightGo, "Frame").gameObject;
            highlight.frame.AddComponent<Animator>();
            highlight.HighLightBG = Ui.Image(highlightGo, "HighLightBG").gameObject;
            game.highlight = highlightGo;
            game.Result = Ui.Text(panel, "Result");

            // The seats, red and green in turn, side by side; the chips too.
            GameObject board = Ui.Child(root, "Board");
            GameObject chipImage = Ui.Image(prefabs, "ChipImage").gameObject;
            for (int i = 0; i < 10; i++)
            {
                Button button = Ui.Button(board, i.ToString(), null, i.ToString());
                button.transform.localPosition = new Vector3(i * 80f, 0f, 0f);
                ButtonSTW seat = button.gameObject.AddComponent<ButtonSTW>();
                seat.redBtn = i % 2 == 1;
                Ui.Text(Ui.Child(button.gameObject, "Stake"), "Text");
                seat.ChipContainer = Ui.Child(button.gameObject, "ChipContainer");
                seat.chipImage = chipImage;
            }

            GameObject chips = Ui.Child(root, "Chips");
            game.selectedChip = new GameObject[GameABScene.ChipValues.Length];
            for (int i = 0; i < game.selectedChip.Length; i++)
            {
                GameObject chip = Ui.Image(chips, "Chip" + GameABScene.ChipValues[i]).gameObject;
                chip.transform.localPosition = new Vector3(i * 60f, 0f, 0f);
                chip.AddComponent<HoverButton>().chips = GameABScene.ChipValues[i];
                Ui.Text(chip, "Text", GameABScene.ChipValues[i].ToString());
                game.selectedChip[i] = chip;
            }
            game.chipHighLight = Ui.Image(chips, "ChipHighLight").gameObject;

            GameObject buttons = Ui.Child(root, "Buttons");
            game.removeBtn = Ui.Button(buttons, "RemoveButton", null, "REMOVE");
            game.clearBtn = Ui.Button(buttons, "ClearButton", null, "CLEAR");
            game.doubleBtn = Ui.Button(buttons, "DoubleButton", null, "DOUBLE");
            game.repeatBtn = Ui.Button(buttons, "RepeatButton", null, "REPEAT");
            game.infoBtn = Ui.Button(buttons, "InfoButton", null, "INFO");
            GameObject random = Ui.Child(root, "RandomButtons");
            int[] counts = { 1, 3, 5 };
            game.randomBtns = new Button[counts.Length];
            game.randSpritesDisabled = new Sprite[counts.Length];
            game.randSpritesEnabled = new Sprite[counts.Length];
            for (int i = 0; i < counts.Length; i++)
            {
                game.randomBtns[i] = Ui.Button(random, "Random" + counts[i], null, counts[i].ToString());
                game.randSpritesDisabled[i] = Ui.Asset<Sprite>("random" + counts[i]);
                game.randSpritesEnabled[i] = Ui.Asset<Sprite>("random" + counts[i] + "On");
            }
            GameObject top = Ui.Child(root, "TopBar");
            game.closeBtn = Ui.Button(top, "CloseButton", null, "X");

            GameObject bar = Ui.Child(root, "StatusBar");
            game.txtBalance = Ui.Text(bar, "BalanceTxt");
            game.txtInPlay = Ui.Text(bar, "InPlayTxt", "0");
            game.txtWin = Ui.Text(bar, "WinTxt");
            game.timerBg = Ui.Image(bar, "TimerBg");
            game.timerBg.type = Image.Type.Filled;
            game.txtTimer = Ui.Text(bar, "TimerTxt");
            game.txtRoomID = Ui.Text(bar, "RoomIdTxt");
            GameObject instruction = Ui.Child(root, "InstructionPanel");
            InstructionPanel instructionPanel = instruction.AddComponent<InstructionPanel>();
            instructionPanel.BG = instruction.AddComponent<Image>();
            instructionPanel.Txt = Ui.Text(instruction, "Txt");

            GameObject history = Ui.Child(root, "History");
            game.gamePlayHis = new Transform[10];
            for (int i = 0; i < game.gamePlayHis.Length; i++)
            {
                GameObject row = Ui.Child(history, "Row" + i);
                Ui.Text(row, "Number");
                Ui.Text(row, "Bonus");
                game.gamePlayHis[i] = row.transform;
            }

            game.buttonBlocker = Ui.Image(root, "ButtonBlocker").gameObject;
            game.winDialog = BuildWinDialog(root);
            game.infoPanel = GameABScene.BuildInfoPanel(root, prefabs).gameObject;
            Filler.Fill(root, gameCanvas, prefabs);
        }

        /// <summary>
        /// The wheel: the centre's child "Spin" turns by its Animator's clip, the badge shows the
        /// power spin's multiplier.
        /// </summary>
        static void BuildWheel(GameObject panel, GameSpin game, GameObject prefabs)
        {
            GameObject wheelGo = Ui.Image(panel, "Wheel").gameObject;
            WheelSTW wheel = wheelGo.AddComponent<WheelSTW>();
            wheel.centerWheel = Ui.Image(wheelGo, "CenterWheel").gameObject;
            GameObject spin = Ui.Image(wheel.centerWheel, "Spin").gameObject;
            spin.AddComponent<Animator>();
            spin.AddComponent<InnerWheelSTW>();
            wheel.powerSpinImg = Ui.Image(wheelGo, "PowerSpinImg");
            Ui.Inactive(wheel.powerSpinImg.gameObject);
            wheel.powerValSprite = PowerSprites();
            wheel.coinPSPrefab = Ui.Child<ParticleSystem>(prefabs, "CoinPS").gameObject;
            game.wheel = wheelGo;
        }

        static Sprite[] PowerSprites()
        {
            Sprite[] sprites = new Sprite[10];
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i] = Ui.Asset<Sprite>("power" + (i + 1) + "x");
            }
            return sprites;
        }

        /// <summary>The plain win, and the power spin's base win, total and multiplier.</summary>
        static WindialogSTW BuildWinDialog(GameObject root)
        {
            GameObject go = Ui.Image(root, "WinDialog").gameObject;
            WindialogSTW dialog = go.AddComponent<WindialogSTW>();
            dialog.winDialog1 = Ui.Child(go, "Normal");
            dialog.winTxt = Ui.Text(dialog.winDialog1, "WinTxt");
            dialog.winDialog2 = Ui.Child(go, "Power");
            dialog.winAmout = Ui.Text(dialog.winDialog2, "WinTxt");
            dialog.totalWinAmout = Ui.Text(dialog.winDialog2, "TotalWinTxt");
            dialog.powerSpinImage = Ui.Image(dialog.winDialog2, "PowerSpinImg");
            dialog.powerSpinImages = PowerSprites();
            return dialog;
        }
    }
}
