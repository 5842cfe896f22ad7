// The start (host/): stand-in doing Unity's part. Builds the scene "GameJJ3" of Jeeto Joker 3 (room JJ3).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host.SceneBuilders
{
    // Inside the namespace, so that the game's own scripts come before the global ones of the same names
    using JJ3;

    /// <summary>
    /// GameJJ3 {JJ3.GameJoker}              the game, handed to UIManager and put under Canvas
    ///   Wheel {WheelJJ}                    CenterWheel {Animator}, Inner {InnerJJ}, PowerSpinImg
    ///   Result                             Card: the drawn card, Frame
    ///   Highlight {HighLightJJ}            Frame {Animator}, HighLightBG
    ///   Table/00..23 {ButtonJJ}            card XY (column X: J, Q, K; row Y: a suit), the betButtonContainer
    ///   Table/Rows/R0..R3, Table/Columns/C0..C2 {GroupButtonJJ}, Table/ButtonBlocker
    ///   Chips/Chip2.. {HoverButton}, Chips/ChipHighlight
    ///   Buttons/ClearButton, DoubleButton, RepeatButton, BetButton, InfoButton, ExitButton
    ///   StatusBar/BalanceTxt, InPlayTxt, PlayWin, WinTxt, Timer {Timer}, TimerTxt, MsgTxt, RoomIdTxt
    ///   History/Card0..Card9 (child 0 the draw time), History/NewCard {HistoryScoreCardJJ}
    ///   WinAnim {AnimationEndE}
    ///   InfoPanel {InfoPanel}
    /// GameCanvas                           takes the game back when the scene is unloaded
    /// ~Prefabs (inactive)                  the chip on a card or group, the coins, the history item
    /// </summary>
    public static class GameJJ3Scene
    {
        public static void Build()
        {
            GameObject root = Ui.Root("GameJJ3");
            GameJoker game = root.AddComponent<GameJoker>();
            GameObject gameCanvas = Ui.Root("GameCanvas");
            gameCanvas.AddComponent<Canvas>();
            GameObject prefabs = Ui.Inactive(new GameObject("~Prefabs"));

            game.normalSprite = Ui.Asset<Sprite>("normal");
            game.betSprite = Ui.Asset<Sprite>("bet");
            game.betGlowSprite = Ui.Asset<Sprite>("betGlow");
            game.chipValuePrefab = Stake(prefabs, "ChipValue");
            game.wheel = Wheel(root, prefabs);
            game.Result = Ui.Child(root, "Result").transform;
            Ui.Image(game.Result.gameObject, "Card");
            Ui.Image(game.Result.gameObject, "Frame");
            HighLightJJ highlight = Ui.Child<HighLightJJ>(root, "Highlight");
            highlight.frame = Ui.Inactive(Ui.Image(highlight.gameObject, "Frame").gameObject);
            highlight.frame.AddComponent<Animator>();
            highlight.HighLightBG = Ui.Image(highlight.gameObject, "HighLightBG").gameObject;
            game.highlight = highlight.gameObject;
            GameObject table = GameJJ2Scene.Table(root, 3, 4, Seat, Group);
            game.betButtonContainer = table.transform;
            game.buttonBlocker = Ui.Inactive(Ui.Image(table, "ButtonBlocker").gameObject);

            GameObject chips = Ui.Child(root, "Chips");
            game.selectedChip = GameABScene.ChipValues.Select(v =>
            {
                Button chip = Ui.Button(chips, "Chip" + v, null, v.ToString());
                chip.image.sprite = Ui.Asset<Sprite>("chip" + v);
                chip.gameObject.AddComponent<HoverButton>().chips = v;
                return chip.gameObject;
            }).ToArray();
            game.chipHighlight = Ui.Image(chips, "ChipHighlight").transform;

            GameObject buttons = Ui.Child(root, "Buttons");
            game.clearBtn = Ui.Button(buttons, "ClearButton", null, "CLEAR");
            game.doubleBtn = Ui.Button(buttons, "DoubleButton", null, "DOUBLE");
            game.repeatBtn = Ui.Button(buttons, "RepeatButton", null, "REPEAT");
            game.betBtn = Ui.Button(buttons, "BetButton", null, "BET");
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
            game.totalGameTime = 60;
            game.msgTxt = Ui.Text(bar, "MsgTxt");
            game.roomIDTxt = Ui.Text(bar, "RoomIdTxt");

            GameObject history = Ui.Child(root, "History");
            game.scoreCards = Enumerable.Range(0, 10).Select(i => Ui.Image(history, "Card" + i)).ToArray();
            foreach (Image card in game.scoreCards)
            {
                Ui.Text(card.gameObject, "Time");
            }
            game.newScoreCard = Ui.Image(history, "NewCard").gameObject.AddComponent<HistoryScoreCardJJ>();
            GameObject winAnim = Ui.Image(root, "WinAnim").gameObject;
            winAnim.AddComponent<Animator>();
            game.winAnim = winAnim.AddComponent<AnimationEndE>();
            game.infoPanel = GameABScene.BuildInfoPanel(root, prefabs).gameObject;

            Filler.Fill(root, gameCanvas, prefabs);
        }

        /// <summary>
        /// A card: Image, Button (a click bets or opens its field), ButtonJJ (a right click undoes);
        /// child 0 its face ("card" + name, with an Outline), 1 the bet glow (SpriteChangeJJ, Animator)
        /// with its marker, 2 the field for a typed amount (2/0, shown in keyboard mode), 3 its stake.
        /// </summary>
        static void Seat(GameObject table, string name)
        {
            Button button = Ui.Button(table, name, null);
            Image face = Ui.Image(button.gameObject, "Card");
            face.sprite = Ui.Asset<Sprite>("card" + name);
            face.gameObject.AddComponent<Outline>();
            GameObject glow = Ui.Image(button.gameObject, "Bet").gameObject;
            glow.AddComponent<Animator>();
            glow.AddComponent<SpriteChangeJJ>();
            Ui.Image(glow, "Mark");
            Ui.Inactive(Ui.Input(Ui.Child(button.gameObject, "Input"), "Field").gameObject);
            Stake(button.gameObject, "Stake");
            button.onClick.AddListener(button.gameObject.AddComponent<ButtonJJ>().numberSelection);
        }

        /// <summary>
        /// A row or column group of the given seats: its Image shows on hover; child 0 its name,
        /// 1 frame, 2 glow, 3 its stake.
        /// </summary>
        static void Group(GameObject parent, string name, bool row, int tab, string[] seats)
        {
            GameObject go = Ui.Child(parent, name);
            go.AddComponent<Image>().enabled = false;
            Ui.Text(go, "Name", name);
            Ui.Image(go, "Frame");
            Ui.Image(go, "Glow");
            Stake(go, "Stake");
            GroupButtonJJ group = go.AddComponent<GroupButtonJJ>();
            group.isButtonGroup = true;
            group.row = row;
            group.tab = tab;
            group.ConnectButtons = seats;
        }

        /// <summary>A stake: an Image with its amount in child 0 Text and "Play" in child 1.</summary>
        static GameObject Stake(GameObject parent, string name)
        {
            GameObject stake = Ui.Image(parent, name).gameObject;
            stake.GetComponent<Image>().enabled = false;
            Ui.Text(stake, "Value");
            Ui.Text(stake, "Play", "Play");
            return stake;
        }

        /// <summary>
        /// The wheel: the centre wheel whose Animator plays the spin and stop clips, the InnerJJ
        /// child, the power-spin badge, and the coins prefab.
        /// </summary>
        static GameObject Wheel(GameObject parent, GameObject prefabs)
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
            return go;
        }
    }
}
