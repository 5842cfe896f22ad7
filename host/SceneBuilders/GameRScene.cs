// The start (host/): stand-in doing Unity's part. Builds the scene "GameR" of Jeeto VIP 36 roulette (room RT1).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host.SceneBuilders
{
    /// <summary>
    /// GameR {GameR}                         the game, inactive until UIManager shows it
    ///   WheelPanel (scale 0.01)             the canvas's scale: WheelR1 waits for the ball within
    ///                                       0.2 world units of the pocket
    ///     Wheel {WheelR1}                   WheelImage, P0..P37 (each number's pocket), BallStart,
    ///                                       Ball {BallR}
    ///     Result
    ///   Table/Numbers                       buttonContainer: " (0)"/0 and " (37)"/37, and the
    ///                                       groups {ButtonConnecter} named by their numbers
    ///                                       ("1-2", "1-2-3", ...) or by their kind (C1..C3, R1..R3,
    ///                                       FH, SH, EVEN, ODD, RED, BLACK)
    ///   Table/Numbers/Left, Mid, Right      " (1)"/1 .. " (36)"/36 {BetButton}, twelve each
    ///   Table/WinMarker, Table/ButtonBlocker
    ///   Chips/Chip2.. {HoverButton}, Chips/ChipHighLight
    ///   Buttons/ClearButton, RepeatButton, DoubleButton, InfoButton, ExitButton
    ///   StatusBar/BalanceTxt, InPlayTxt, WinTxt, TimerTxt, MsgTxt, RoomIdTxt, SplitIndicatorTxt
    ///   History/Row0..Row9                  Number, Time
    ///   WinDialog {WindialogR}, InfoPanel {InfoPanel}
    /// GameCanvas                            takes the game back when the scene is unloaded
    /// ~Prefabs (inactive)                   BetChip {BetChip}: Text, Highlight/Text
    /// </summary>
    public static class GameRScene
    {
        static readonly int[] Reds = { 1, 3, 5, 7, 9, 12, 14, 16, 18, 19, 21, 23, 25, 27, 30, 32, 34, 36 };

        public static void Build()
        {
            GameObject root = Ui.Root("GameR");
            GameR game = root.AddComponent<GameR>();
            GameObject gameCanvas = Ui.Root("GameCanvas");
            gameCanvas.AddComponent<Canvas>();
            GameObject prefabs = new GameObject("~Prefabs");
            prefabs.SetActive(false);

            game.betChipPrefab = BetChipPrefab(prefabs);
            BuildWheel(root, game);
            BuildTable(root, game);
            BuildChips(root, game);

            GameObject buttons = Ui.Child(root, "Buttons");
            game.clearBtn = Ui.Button(buttons, "ClearButton", null, "CLEAR");
            game.repeatBtn = Ui.Button(buttons, "RepeatButton", null, "REPEAT");
            game.doubleBtn = Ui.Button(buttons, "DoubleButton", null, "DOUBLE");
            game.infoBtn = Ui.Button(buttons, "InfoButton", null, "INFO");
            game.exitBtn = Ui.Button(buttons, "ExitButton", null, "X");

            GameObject bar = Ui.Child(root, "StatusBar");
            game.balanceTxt = Ui.Text(bar, "BalanceTxt");
            game.inPlayTxt = Ui.Text(bar, "InPlayTxt", "0");
            game.winTxt = Ui.Text(bar, "WinTxt");
            game.timerTxt = Ui.Text(bar, "TimerTxt");
            game.msgTxt = Ui.Text(bar, "MsgTxt");
            game.roomIdTxt = Ui.Text(bar, "RoomIdTxt");
            game.splitIndicatorTxt = Ui.Text(bar, "SplitIndicatorTxt");

            GameObject history = Ui.Child(root, "History");
            game.gamePlayHis = new Transform[10];
            for (int i = 0; i < game.gamePlayHis.Length; i++)
            {
                GameObject row = Ui.Child(history, "Row" + i);
                Ui.Text(row, "Number");
                Ui.Text(row, "Time");
                game.gamePlayHis[i] = row.transform;
            }

            GameObject dialog = Ui.Child(root, "WinDialog");
            dialog.AddComponent<Image>();
            game.winDialog = dialog.AddComponent<WindialogR>();
            game.winDialog.winTxt = Ui.Text(dialog, "WinTxt");

            game.infoPanel = GameABScene.BuildInfoPanel(root, prefabs).gameObject;

            Filler.Fill(root, gameCanvas, prefabs);
            root.SetActive(false);
        }

        /// <summary>
        /// A stake's chip: Image; child 0 the amount; child 1 the hover box with the amount.
        /// </summary>
        static GameObject BetChipPrefab(GameObject prefabs)
        {
            GameObject go = Ui.Child(prefabs, "BetChip");
            go.AddComponent<Image>();
            BetChip chip = go.AddComponent<BetChip>();
            Ui.Text(go, "Text");
            chip.chipHighLightTxt = Ui.Text(Ui.Child(go, "Highlight"), "Text");
            return go;
        }

        /// <summary>
        /// The wheel with a pocket for each number, in WheelR1's order round the wheel, on the
        /// circle of radius 130 where the ball runs last.
        /// </summary>
        static void BuildWheel(GameObject root, GameR game)
        {
            GameObject panel = Ui.Child(root, "WheelPanel");
            panel.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
            GameObject wheelGo = Ui.Child(panel, "Wheel");
            WheelR1 wheel = wheelGo.AddComponent<WheelR1>();
            wheel.wheelImage = Ui.Image(wheelGo, "WheelImage").gameObject;
            wheel.placeHolders = new Transform[wheel.numbers.Length];
            for (int k = 0; k < wheel.numbers.Length; k++)
            {
                float angle = Mathf.PI / 2f - k * 2f * Mathf.PI / wheel.numbers.Length;
                Transform pocket = Ui.Child(wheelGo, "P" + wheel.numbers[k]).transform;
                pocket.localPosition = new Vector3(Mathf.Cos(angle) * 130f, Mathf.Sin(angle) * 130f, 0f);
                wheel.placeHolders[wheel.numbers[k]] = pocket;
            }
            wheel.ballStartPos = Ui.Child(wheelGo, "BallStart").transform;
            wheel.ballStartPos.localPosition = new Vector3(0f, 200f, 0f);
            wheel.ball = Ui.Child<BallR>(wheelGo, "Ball");
            wheel.ball.gameObject.AddComponent<Image>();
            wheel.ball.gameObject.SetActive(false);
            game.wheel = wheelGo;
            game.Result = Ui.Text(panel, "Result");
        }

        /// <summary>
        /// The numbers 0, 00 (seat 37) and 1..36 in three rows (1, 4, .. 34 the first), and the
        /// groups that cover several of them.
        /// </summary>
        static void BuildTable(GameObject root, GameR game)
        {
            GameObject table = Ui.Child(root, "Table");
            GameObject numbers = Ui.Child(table, "Numbers");
            game.buttonContainer = numbers.transform;
            Number(numbers, 0);
            Number(numbers, 37);
            GameObject[] blocks = { Ui.Child(numbers, "Left"), Ui.Child(numbers, "Mid"), Ui.Child(numbers, "Right") };
            game.leftButtonContainer = blocks[0].transform;
            game.midButtonContainer = blocks[1].transform;
            game.rightButtonContainer = blocks[2].transform;
            for (int n = 1; n <= 36; n++)
            {
                Number(blocks[(n - 1) / 12], n);
            }

            Group(numbers, ButtonConnecter.GroupBetType.Connecter, 0, 37);
            Group(numbers, ButtonConnecter.GroupBetType.Connecter, 0, 1);
            Group(numbers, ButtonConnecter.GroupBetType.Connecter, 0, 2);
            Group(numbers, ButtonConnecter.GroupBetType.Connecter, 37, 2);
            Group(numbers, ButtonConnecter.GroupBetType.Connecter, 37, 3);
            Group(numbers, ButtonConnecter.GroupBetType.Connecter, 0, 37, 1, 2, 3);
            for (int n = 1; n <= 36; n++)
            {
                if (n <= 33)
                {
                    Group(numbers, ButtonConnecter.GroupBetType.Connecter, n, n + 3);
                }
                if (n % 3 != 0)
                {
                    Group(numbers, ButtonConnecter.GroupBetType.Connecter, n, n + 1);
                    if (n <= 33)
                    {
                        Group(numbers, ButtonConnecter.GroupBetType.Connecter, n, n + 1, n + 3, n + 4);
                    }
                }
                if (n % 3 == 1)
                {
                    Group(numbers, ButtonConnecter.GroupBetType.Connecter, n, n + 1, n + 2);
                    if (n <= 31)
                    {
                        Group(numbers, ButtonConnecter.GroupBetType.Connecter, Enumerable.Range(n, 6).ToArray());
                    }
                }
            }
            IEnumerable<int> all = Enumerable.Range(1, 36);
            Group(numbers, ButtonConnecter.GroupBetType.C1, all.Where(n => n <= 12).ToArray());
            Group(numbers, ButtonConnecter.GroupBetType.C2, all.Where(n => n > 12 && n <= 24).ToArray());
            Group(numbers, ButtonConnecter.GroupBetType.C3, all.Where(n => n > 24).ToArray());
            Group(numbers, ButtonConnecter.GroupBetType.R1, all.Where(n => n % 3 == 1).ToArray());
            Group(numbers, ButtonConnecter.GroupBetType.R2, all.Where(n => n % 3 == 2).ToArray());
            Group(numbers, ButtonConnecter.GroupBetType.R3, all.Where(n => n % 3 == 0).ToArray());
            Group(numbers, ButtonConnecter.GroupBetType.FH, all.Where(n => n <= 18).ToArray());
            Group(numbers, ButtonConnecter.GroupBetType.SH, all.Where(n => n > 18).ToArray());
            Group(numbers, ButtonConnecter.GroupBetType.EVEN, all.Where(n => n % 2 == 0).ToArray());
            Group(numbers, ButtonConnecter.GroupBetType.ODD, all.Where(n => n % 2 == 1).ToArray());
            Group(numbers, ButtonConnecter.GroupBetType.RED, all.Where(n => Reds.Contains(n)).ToArray());
            Group(numbers, ButtonConnecter.GroupBetType.BLACK, all.Where(n => !Reds.Contains(n)).ToArray());

            game.winMarker = Ui.Image(table, "WinMarker").gameObject;
            game.buttonBlocker = Ui.Image(table, "ButtonBlocker").gameObject;
        }

        /// <summary>A number: its cell " (n)" (the hover Image) holding the BetButton "n".</summary>
        static void Number(GameObject parent, int n)
        {
            GameObject cell = Ui.Child(parent, " (" + n + ")");
            cell.AddComponent<Image>();
            Button button = Ui.Button(cell, n.ToString(), null, n == 37 ? "00" : n.ToString());
            button.gameObject.AddComponent<BetButton>().red = Reds.Contains(n);
        }

        /// <summary>
        /// A group: a spot between the numbers it covers, named by them, or an outside box
        /// (isButtonGroup) named by its kind.
        /// </summary>
        static void Group(GameObject parent, ButtonConnecter.GroupBetType type, params int[] covered)
        {
            bool inside = type == ButtonConnecter.GroupBetType.Connecter;
            GameObject go = Ui.Child(parent, inside ? string.Join("-", covered) : type.ToString());
            go.AddComponent<Image>();
            ButtonConnecter group = go.AddComponent<ButtonConnecter>();
            group._groupBetTypes = type;
            group.isButtonGroup = !inside;
            group.ConnectButtons = covered.Select(n => n.ToString()).ToArray();
        }

        /// <summary>
        /// The chips, named by value, each with its hover highlight, and the highlight of the
        /// selected one.
        /// </summary>
        static void BuildChips(GameObject root, GameR game)
        {
            int[] values = { 2, 5, 10, 20, 30, 40, 50, 100 };
            GameObject chips = Ui.Child(root, "Chips");
            game.selectedChip = new GameObject[values.Length];
            game.selectChipsSprites = new Sprite[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                GameObject go = Ui.Child(chips, "Chip" + values[i]);
                go.transform.localPosition = new Vector3(i * 60f, 0f, 0f);
                go.AddComponent<Image>();
                HoverButton chip = go.AddComponent<HoverButton>();
                chip.chips = values[i];
                chip.dummyChipHighliht = Ui.Image(go, "Highlight").transform;
                Ui.Text(go, "Text", values[i].ToString());
                game.selectedChip[i] = go;
                game.selectChipsSprites[i] = Ui.Asset<Sprite>("chip" + values[i]);
            }
            game.chipHightLight = Ui.Image(chips, "ChipHighLight").transform;
        }
    }
}
