// The start (host/): stand-in doing Unity's part. Builds the scene "GameTFC1" of 24 Cards (room TFC1).
using TFC1;
using UnityEngine;
using UnityEngine.UI;

namespace Host.SceneBuilders
{
    /// <summary>
    /// GameTFC1 {GameTFC, AudioManager_TFC}   the game, handed to UIManager and put under Canvas
    ///   Wheel {WheelController_TFC}          Disc (turns), Highlight {Highlight_TFC}
    ///   Table/Cards                          "00".."53" {Button_TFC}: rank digit, suit digit
    ///   Table/Suits/AH, AS, AD, AC           {GroupBtn_TFC} the six cards of a suit
    ///   Table/Ranks/AJ, AQ, AK, AA, AT, AN   {GroupBtn_TFC} the four cards of a rank
    ///   Table/ButtonBlocker
    ///   Chips {BetChipController_TFC}        Chip2.. {BetChip_TFC}, ChipHighlight
    ///   Buttons/ClearButton, RepeatButton, DoubleButton, InfoButton, BetButton
    ///   RandomButtons/Random4..Random10
    ///   StatusBar/InPlayTxt, WinTxt, BalanceTxt, UserNameTxt, RoomIdTxt, TimerBg, TimerTxt
    ///   InstructionPanel {InstructionPanel_TFC}/MsgTxt
    ///   ScoreCard {ScoreCard_TFC}            Row0..Row9: LuckyNo, Bonus, Time
    ///   WinDialog {Windialog2X}, StarAnimPanel
    ///   InfoPanel {InfoPanel}                as GameAB's
    /// GameCanvas                             takes the game back when the scene is unloaded
    /// ~Prefabs (inactive)                    the value chip, the history item
    /// </summary>
    public static class GameTFC1Scene
    {
        /// <summary>Ranks by the seat's first digit and suits by its second, as GroupBetType lists them.</summary>
        public static readonly string[] Ranks = { "J", "Q", "K", "A", "10", "9" };
        public static readonly string[] Suits = { "H", "S", "D", "C" };

        /// <summary>The random-bet buttons: how many cards each fills (GameTFC's randomBetValues).</summary>
        public static readonly int[] RandomCounts = { 4, 6, 8, 10 };

        public static void Build()
        {
            GameObject root = Ui.Root("GameTFC1");
            GameTFC game = root.AddComponent<GameTFC>();

            GameObject gameCanvas = Ui.Root("GameCanvas");
            gameCanvas.AddComponent<Canvas>();
            GameObject prefabs = new GameObject("~Prefabs");
            prefabs.SetActive(false);

            game.gameName = "24 CARDS";
            game.gameIDMark = string.Empty;
            game.totalGameTime = 60;

            game.chipVPrefab = Ui.Child(prefabs, "ChipV");
            game.chipVPrefab.AddComponent<Image>();
            Ui.Text(game.chipVPrefab, "Text");

            BuildWheel(root, game);
            BuildTable(root, game);
            BuildChips(root, game);

            GameObject buttons = Ui.Child(root, "Buttons");
            game.clearBtn = Ui.Button(buttons, "ClearButton", null, "CLEAR");
            game.repeatBtn = Ui.Button(buttons, "RepeatButton", null, "REPEAT");
            game.doubleBtn = Ui.Button(buttons, "DoubleButton", null, "DOUBLE");
            game.infoBtn = Ui.Button(buttons, "InfoButton", null, "INFO");
            game.betBtn = Ui.Button(buttons, "BetButton", null, "BET");
            GameObject random = Ui.Child(root, "RandomButtons");
            game.randButton = new Button[RandomCounts.Length];
            for (int i = 0; i < RandomCounts.Length; i++)
            {
                game.randButton[i] = Ui.Button(random, "Random" + RandomCounts[i], null, RandomCounts[i].ToString());
            }

            GameObject bar = Ui.Child(root, "StatusBar");
            game.inplayTxt = Ui.Text(bar, "InPlayTxt", "0");
            game.winTxt = Ui.Text(bar, "WinTxt");
            game.balanceTxt = Ui.Text(bar, "BalanceTxt");
            game.usernameTxt = Ui.Text(bar, "UserNameTxt");
            game.roomIDTxt = Ui.Text(bar, "RoomIdTxt");
            game.timerBg = Ui.Image(bar, "TimerBg");
            game.timerBg.type = Image.Type.Filled;
            game.timerTxt = Ui.Text(bar, "TimerTxt");

            game.instructionPanel = Ui.Child<InstructionPanel_TFC>(root, "InstructionPanel");
            game.instructionPanel.msgTxt = Ui.Text(game.instructionPanel.gameObject, "MsgTxt");

            game.scoreCard = Ui.Child<ScoreCard_TFC>(root, "ScoreCard");
            game.scoreCard.luckyNoTxt = new Text[10];
            game.scoreCard.bonusTxt = new Text[10];
            game.scoreCard.timeTxt = new Text[10];
            for (int i = 0; i < 10; i++)
            {
                GameObject row = Ui.Child(game.scoreCard.gameObject, "Row" + i);
                game.scoreCard.luckyNoTxt[i] = Ui.Text(row, "LuckyNo");
                game.scoreCard.bonusTxt[i] = Ui.Text(row, "Bonus");
                game.scoreCard.timeTxt[i] = Ui.Text(row, "Time");
            }

            game.winDialog = Ui.Child<Windialog2X>(root, "WinDialog");
            game.starAnimPanel = Ui.Child<Animator>(root, "StarAnimPanel").gameObject;
            game.infoPanel = GameABScene.BuildInfoPanel(root, prefabs);

            Filler.Fill(root, gameCanvas, prefabs);
        }

        /// <summary>The wheel's disc carries the 24 cards in table order; the highlight shows the draw and the win.</summary>
        static void BuildWheel(GameObject root, GameTFC game)
        {
            GameObject go = Ui.Child(root, "Wheel");
            WheelController_TFC wheel = go.AddComponent<WheelController_TFC>();
            wheel.wheel = Ui.Image(go, "Disc").transform;
            wheel.segments = new string[Ranks.Length * Suits.Length];
            for (int i = 0; i < wheel.segments.Length; i++)
            {
                wheel.segments[i] = (i / Suits.Length) + "" + (i % Suits.Length);
            }
            wheel.highlight = Ui.Child<Highlight_TFC>(go, "Highlight");
            wheel.highlight.frame = Ui.Image(wheel.highlight.gameObject, "Frame").gameObject;
            wheel.highlight.luckyNoTxt = Ui.Text(wheel.highlight.gameObject, "LuckyNoTxt");
            wheel.highlight.winTxt = Ui.Text(wheel.highlight.gameObject, "WinTxt");
            game.wheelController = wheel;
        }

        /// <summary>
        /// The 24 card seats, and the suit (row) and rank groups over them. A seat's children:
        /// 0 the card, 1 the chip marker, 2/0 the typed-bet field, 3 the highlight, 4 the value
        /// chip with its Text, 5 the win panel (child 1 its Text), 6 the label; GameTFC puts its
        /// value chip before the last child.
        /// </summary>
        static void BuildTable(GameObject root, GameTFC game)
        {
            GameObject table = Ui.Child(root, "Table");
            GameObject cards = Ui.Child(table, "Cards");
            game.betBtnContainer = cards.transform;
            game.betButton = new Button_TFC[Ranks.Length * Suits.Length];
            for (int i = 0; i < game.betButton.Length; i++)
            {
                int rank = i / Suits.Length;
                int suit = i % Suits.Length;
                Button seat = Ui.Button(cards, rank + "" + suit, null);
                Ui.Image(seat.gameObject, "Card");
                Ui.Image(seat.gameObject, "Marker");
                Ui.Input(Ui.Child(seat.gameObject, "Input"), "Field");
                Ui.Image(seat.gameObject, "Highlight");
                Ui.Text(Ui.Image(seat.gameObject, "Chip").gameObject, "Text");
                GameObject win = Ui.Child(seat.gameObject, "WinPanel");
                Ui.Image(win, "Bg");
                Ui.Text(win, "WinTxt");
                Ui.Text(seat.gameObject, "Label", Ranks[rank] + Suits[suit]);
                game.betButton[i] = seat.gameObject.AddComponent<Button_TFC>();
            }

            GameObject suits = Ui.Child(table, "Suits");
            for (int suit = 0; suit < Suits.Length; suit++)
            {
                string[] seats = new string[Ranks.Length];
                for (int rank = 0; rank < Ranks.Length; rank++)
                {
                    seats[rank] = rank + "" + suit;
                }
                Group(suits, (GroupBtn_TFC.GroupBetType)suit, true, suit, seats, Suits[suit]);
            }
            GameObject ranks = Ui.Child(table, "Ranks");
            for (int rank = 0; rank < Ranks.Length; rank++)
            {
                string[] seats = new string[Suits.Length];
                for (int suit = 0; suit < Suits.Length; suit++)
                {
                    seats[suit] = rank + "" + suit;
                }
                Group(ranks, (GroupBtn_TFC.GroupBetType)(Suits.Length + rank), false, rank, seats, Ranks[rank]);
            }
            game.buttonBlocker = Ui.Image(table, "ButtonBlocker").gameObject;
        }

        /// <summary>A group named by its GroupBetType; the Image lights while hovered.</summary>
        static void Group(GameObject parent, GroupBtn_TFC.GroupBetType type, bool row, int tab, string[] seats, string label)
        {
            GameObject go = Ui.Child(parent, type.ToString());
            go.AddComponent<Image>();
            GroupBtn_TFC group = go.AddComponent<GroupBtn_TFC>();
            group._groupBetTypes = type;
            group.isButtonGroup = true;
            group.row = row;
            group.tab = tab;
            group.ConnectButtons = seats;
            Ui.Text(go, "Text", label);
        }

        /// <summary>The chips, low to high, each with the face that turns at child 0.</summary>
        static void BuildChips(GameObject root, GameTFC game)
        {
            GameObject go = Ui.Child(root, "Chips");
            BetChipController_TFC chips = go.AddComponent<BetChipController_TFC>();
            int[] values = GameABScene.ChipValues;
            chips.betChips = new BetChip_TFC[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                GameObject chip = Ui.Button(go, "Chip" + values[i], null).gameObject;
                Ui.Text(Ui.Image(chip, "Face").gameObject, "Text", values[i].ToString());
                chips.betChips[i] = chip.AddComponent<BetChip_TFC>();
                chips.betChips[i].chipValue = values[i];
            }
            chips.chipHighlight = Ui.Image(go, "ChipHighlight").transform;
            chips.showHighlight = true;
            game.betChipsController = chips;
        }
    }
}
