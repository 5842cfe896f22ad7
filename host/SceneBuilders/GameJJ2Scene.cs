// The start (host/): stand-in doing Unity's part. Builds the scene "GameJJ2" of Jeeto Joker (rooms JJ1 and JJ2).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host.SceneBuilders
{
    /// <summary>
    /// GameJJ2 {GameJoker}                  the game, handed to UIManager and put under Canvas
    ///   Wheel {WheelJJ}                    CenterWheel {Animator}, Inner {InnerJJ}, PowerSpinImg
    ///   Result                             Card {SpriteChangeJJ}, Frame: the drawn card
    ///   Highlight {HighLightJJ}            Frame {Animator}, HighLightBG
    ///   Table/00..23 {ButtonJJ}            card XY: column X (J, Q, K), row Y (a suit)
    ///   Table/Rows/R0..R3, Table/Columns/C0..C2 {GroupButtonJJ}, Table/ButtonBlocker
    ///   Chips/Chip2.. {HoverButton}, Chips/ChipHighlight
    ///   Buttons/ClearButton, DoubleButton, RepeatButton, InfoButton, ExitButton
    ///   StatusBar/BalanceTxt, InPlayTxt, PlayWin, WinTxt, Timer {Timer}, TimerTxt, MsgTxt, RoomIdTxt
    ///   History/Card0..Card9, History/NewCard {HistoryScoreCardJJ}
    ///   WinAnim {AnimationEndE}
    ///   InfoPanel {InfoPanel}
    /// GameCanvas                           takes the game back when the scene is unloaded
    /// ~Prefabs (inactive)                  the chip on a card or group, the coins, the history item
    /// The seat, group, wheel, result, highlight, chips and history parts serve every game of
    /// these scripts.
    /// </summary>
    public static class GameJJ2Scene
    {
        public static void Build()
        {
            Build<GameJoker>("GameJJ2", root => Table(root, 3, 4));
        }

        /// <summary>The scene of a game of these scripts: its controller T, its name and its table.</summary>
        public static void Build<T>(string name, Func<GameObject, GameObject> makeTable) where T : GameJoker
        {
            GameObject root = Ui.Root(name);
            T game = root.AddComponent<T>();
            GameObject gameCanvas = Ui.Root("GameCanvas");
            gameCanvas.AddComponent<Canvas>();
            GameObject prefabs = Ui.Inactive(new GameObject("~Prefabs"));

            game.normalSprite = Ui.Asset<Sprite>("normal");
            game.betSprite = Ui.Asset<Sprite>("bet");
            game.chipValuePrefab = Ui.Image(prefabs, "ChipValue").gameObject;
            Ui.Text(game.chipValuePrefab, "Text");
            game.wheel = Wheel(root, prefabs).gameObject;
            game.Result = Result(root);
            game.highlight = Highlight(root).gameObject;
            GameObject table = makeTable(root);
            game.buttonBlocker = Ui.Inactive(Ui.Image(table, "ButtonBlocker").gameObject);
            game.selectedChip = Chips(root, GameABScene.ChipValues, out game.chipHighlight);

            GameObject buttons = Ui.Child(root, "Buttons");
            game.clearBtn = Ui.Button(buttons, "ClearButton", null, "CLEAR");
            game.doubleBtn = Ui.Button(buttons, "DoubleButton", null, "DOUBLE");
            game.repeatBtn = Ui.Button(buttons, "RepeatButton", null, "REPEAT");
            game.infoBtn = Ui.Button(buttons, "InfoButton", null, "INFO");
            game.exitBtn = Ui.Button(buttons, "ExitButton", null, "EXIT");

            GameObject bar = Ui.Child(root, "StatusBar");
            game.balanceTxt = Ui.Text(bar, "BalanceTxt");
            game.inPlayTxt = Ui.Text(bar, "InPlayTxt", "0");
            game.playWinImg = Ui.Image(bar, "PlayWin");
            game.playSprite = Ui.Asset<Sprite>("play");
            game.winSprite = Ui.Asset<Sprite>("win");
            game.winTxt = Ui.Text(bar, "WinTxt");
            Ui.Image(bar, "Timer").gameObject.AddComponent<Timer>();
            game.timerTxt = Ui.Text(bar, "TimerTxt");
            game.msgTxt = Ui.Text(bar, "MsgTxt");
            game.roomIDTxt = Ui.Text(bar, "RoomIdTxt");

            game.newScoreCard = History(root, 10, out game.scoreCards);
            GameObject winAnim = Ui.Image(root, "WinAnim").gameObject;
            winAnim.AddComponent<Animator>();
            game.winAnim = winAnim.AddComponent<AnimationEndE>();
            game.infoPanel = GameABScene.BuildInfoPanel(root, prefabs).gameObject;

            Filler.Fill(root, gameCanvas, prefabs);
        }

        /// <summary>
        /// The cards "XY", X the column and Y the row, and their groups: row Y ("R" + Y) links the
        /// row's card of each column, column X ("C" + X) the column's card of each row.
        /// </summary>
        public static GameObject Table(GameObject parent, int columns, int rows)
        {
            return Table(parent, columns, rows, (p, name) => Seat(p, name), (p, name, row, tab, seats) => Group(p, name, row, tab, seats));
        }

        /// <summary>The same table, with the given makers of a card and of a group.</summary>
        public static GameObject Table(GameObject parent, int columns, int rows, Action<GameObject, string> seat, Action<GameObject, string, bool, int, string[]> group)
        {
            GameObject table = Ui.Child(parent, "Table");
            for (int x = 0; x < columns; x++)
            {
                for (int y = 0; y < rows; y++)
                {
                    seat(table, x + "" + y);
                }
            }
            GameObject rowGroups = Ui.Child(table, "Rows");
            for (int y = 0; y < rows; y++)
            {
                group(rowGroups, "R" + y, true, y, Enumerable.Range(0, columns).Select(x => x + "" + y).ToArray());
            }
            GameObject columnGroups = Ui.Child(table, "Columns");
            for (int x = 0; x < columns; x++)
            {
                group(columnGroups, "C" + x, false, x, Enumerable.Range(0, rows).Select(y => x + "" + y).ToArray());
            }
            return table;
        }

        /// <summary>A card with ButtonJJ (a click bets, a right click undoes).</summary>
        public static ButtonJJ Seat(GameObject parent, string name)
        {
            Button button = Card(parent, name);
            ButtonJJ seat = button.gameObject.AddComponent<ButtonJJ>();
            button.onClick.AddListener(seat.numberSelection);
            return seat;
        }

        /// <summary>
        /// A card: Image, Button, Animator ("WinAnim"); child 0 its face (0 the card's art "card" +
        /// name, 1 its name, 2 the bet marker), 1 hover, 2 glow, 3 its stake.
        /// </summary>
        public static Button Card(GameObject parent, string name)
        {
            Button button = Ui.Button(parent, name, null);
            button.gameObject.AddComponent<Animator>();
            GameObject face = Ui.Image(button.gameObject, "Face").gameObject;
            Ui.Image(face, "Card").sprite = Ui.Asset<Sprite>("card" + name);
            Ui.Text(face, "Name", name);
            Ui.Image(face, "BetMark");
            Ui.Image(button.gameObject, "Hover");
            Ui.Image(button.gameObject, "Glow");
            Stake(button.gameObject, "Play");
            return button;
        }

        /// <summary>
        /// A row or column group of the given seats: its Image shows on hover; child 0 its name,
        /// 1 frame, 2 glow, 3 its stake.
        /// </summary>
        public static GroupButtonJJ Group(GameObject parent, string name, bool row, int tab, string[] seats)
        {
            GameObject go = Ui.Child(parent, name);
            go.AddComponent<Image>().enabled = false;
            GroupButtonJJ group = go.AddComponent<GroupButtonJJ>();
            group.isButtonGroup = true;
            group.row = row;
            group.tab = tab;
            group.ConnectButtons = seats;
            Ui.Text(go, "Name", name);
            Ui.Image(go, "Frame");
            Ui.Image(go, "Glow");
            Stake(go, string.Empty);
            return group;
        }

        /// <summary>The stake: an Image with its amount in child 0 Text.</summary>
        static void Stake(GameObject parent, string text)
        {
            Ui.Text(Ui.Image(parent, "Stake").gameObject, "Text", text);
        }

        /// <summary>
        /// The wheel: the centre wheel whose Animator plays the spin and stop clips, the InnerJJ
        /// child, the power-spin badge, and the coins prefab.
        /// </summary>
        public static WheelJJ Wheel(GameObject parent, GameObject prefabs)
        {
            GameObject go = Ui.Child(parent, "Wheel");
            go.AddComponent<Image>();
            WheelJJ wheel = go.AddComponent<WheelJJ>();
            wheel.centerWheel = Ui.Image(go, "CenterWheel").gameObject;
            wheel.centerWheel.AddComponent<Animator>();
            Ui.Child<InnerJJ>(go, "Inner");
            wheel.powerSpinImg = Ui.Image(go, "PowerSpinImg");
            wheel.powerValSprite = Enumerable.Range(1, 10).Select(i => Ui.Asset<Sprite>("power" + i + "x")).ToArray();
            wheel.coinPSPrefab = Ui.Child<ParticleSystem>(prefabs, "CoinPS").gameObject;
            return wheel;
        }

        /// <summary>The drawn card (child 0, turned by SpriteChangeJJ) and its frame (child 1).</summary>
        public static Transform Result(GameObject parent)
        {
            GameObject result = Ui.Child(parent, "Result");
            GameObject card = Ui.Image(result, "Card").gameObject;
            card.AddComponent<Animator>();
            card.AddComponent<SpriteChangeJJ>();
            Ui.Image(result, "Frame");
            return result.transform;
        }

        public static HighLightJJ Highlight(GameObject parent)
        {
            HighLightJJ highlight = Ui.Child<HighLightJJ>(parent, "Highlight");
            highlight.frame = Ui.Image(highlight.gameObject, "Frame").gameObject;
            highlight.frame.AddComponent<Animator>();
            highlight.HighLightBG = Ui.Image(highlight.gameObject, "HighLightBG").gameObject;
            return highlight;
        }

        /// <summary>The chips, named by value, rising, with the highlight beside them.</summary>
        public static GameObject[] Chips(GameObject parent, int[] values, out Transform highlight)
        {
            GameObject chips = Ui.Child(parent, "Chips");
            GameObject[] selected = new GameObject[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                selected[i] = Ui.Image(chips, "Chip" + values[i]).gameObject;
                selected[i].GetComponent<Image>().sprite = Ui.Asset<Sprite>("chip" + values[i]);
                selected[i].AddComponent<HoverButton>().chips = values[i];
                Ui.Text(selected[i], "Text", values[i].ToString());
            }
            highlight = Ui.Image(chips, "ChipHighlight").transform;
            return selected;
        }

        /// <summary>
        /// The history score card: count places, newest first, and the card that flies into the
        /// first one (its scoreCard1).
        /// </summary>
        public static HistoryScoreCardJJ History(GameObject parent, int count, out Image[] cards)
        {
            GameObject history = Ui.Child(parent, "History");
            cards = new Image[count];
            for (int i = 0; i < count; i++)
            {
                cards[i] = Ui.Image(history, "Card" + i);
                cards[i].gameObject.AddComponent<Animator>();
            }
            HistoryScoreCardJJ newCard = Ui.Image(history, "NewCard").gameObject.AddComponent<HistoryScoreCardJJ>();
            newCard.gameObject.AddComponent<Animator>();
            newCard.scoreCard1 = cards[0].GetComponent<Animator>();
            return newCard;
        }
    }
}
