// The start (host/): stand-in doing Unity's part. Builds the scene "GameTez" of the Horse Race (room HR1).
using HR1;
using UnityEngine;
using UnityEngine.UI;

namespace Host.SceneBuilders
{
    /// <summary>
    /// GameTez {GameTez, AudioManager_TZ}   the game, handed to UIManager and put under Canvas
    ///   Betting                            the betting view, hidden while the track shows
    ///     Horses/1..9, 0 {Button_TZ}       a horse's seat (horse 10 on seat 0): Chip (child 0
    ///                                      Text), Input, Label
    ///     EVENS, ODDS                      the five even or odd seats at once
    ///     Chips {BetChipController_TZ}     Chip2.. {BetChip_TZ} with a Face, ChipHighlight
    ///     Buttons/ClearButton, RepeatButton, DoubleButton, BetButton, InfoButton
    ///     ButtonBlocker
    ///   Track {TrackController}            Horse1..Horse10 {Horse}, Result, CountDownTxt
    ///   PrevSpinPanel {PrevSpinPanel}      HorsePhoto, MsgTxt
    ///   StatusBar/BalanceTxt, InPlayTxt, WinTxt, RoomIdTxt, TimerBg, TimerTxt {Timer_TZ},
    ///     DrawTimePanel/DrawTime, CurrentTime, InstructionPanel/MsgTxt
    ///   ScoreCard {ScoreCard_TZ}           Row0..Row9: LuckyNo, Bonus, Time
    ///   InfoLayer/WinDialog {Windialog_TZ} WinTxt, HorseTxt, HorseBadge/Text, HorsePhoto, ...
    ///   InfoPanel {InfoPanel}              as GameAB's
    /// GameCanvas                           takes the game back when the scene is unloaded
    /// ~Prefabs (inactive)                  the history item
    /// </summary>
    public static class GameTezScene
    {
        public static void Build()
        {
            GameObject root = Ui.Root("GameTez");
            GameTez game = root.AddComponent<GameTez>();
            GameObject gameCanvas = Ui.Root("GameCanvas");
            gameCanvas.AddComponent<Canvas>();
            GameObject prefabs = new GameObject("~Prefabs");
            prefabs.SetActive(false);

            game.gameName = "HORSE RACE";
            game.gameIDMark = "TZ";
            game.totalGameTime = 60;
            game.horselist = new HorseData[10];
            for (int i = 0; i < 10; i++)
            {
                game.horselist[i] = new HorseData { index = i + 1, name = "HORSE " + (i + 1), horsePhoto = Ui.Asset<Sprite>("horse" + (i + 1)), finishSprite = Ui.Asset<Sprite>("finish" + (i + 1)) };
            }

            BuildBetting(root, game);
            BuildTrack(root, game);
            game.prevSpinPanel = Ui.Child<PrevSpinPanel>(root, "PrevSpinPanel");
            game.prevSpinPanel.horsePhoto = Ui.Image(game.prevSpinPanel.gameObject, "HorsePhoto");
            game.prevSpinPanel.msgTxt = Ui.Text(game.prevSpinPanel.gameObject, "MsgTxt");
            BuildStatusBar(root, game);

            game.scoreCard = Ui.Child<ScoreCard_TZ>(root, "ScoreCard");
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

            game.infoLayer = Ui.Child(root, "InfoLayer").transform;
            game.winDialog = BuildWinDialog(game.infoLayer.gameObject);
            game.infoPanel = GameABScene.BuildInfoPanel(root, prefabs);
            Ui.Inactive(game.infoPanel.gameObject);

            Filler.Fill(root, gameCanvas, prefabs);
        }

        /// <summary>
        /// The seats of the ten horses, the even and odd bets, the chips and the round's buttons
        /// (GameTez adds their listeners in Init).
        /// </summary>
        static void BuildBetting(GameObject root, GameTez game)
        {
            GameObject betting = Ui.Child(root, "Betting");
            game.bettingSection = betting;
            GameObject horses = Ui.Child(betting, "Horses");
            game.betButton = new Button_TZ[10];
            for (int i = 0; i < 10; i++)
            {
                Button seat = Ui.Button(horses, ((i + 1) % 10).ToString(), null);
                game.betButton[i] = seat.gameObject.AddComponent<Button_TZ>();
                Ui.Text(Ui.Image(seat.gameObject, "Chip").gameObject, "Text");
                Ui.Input(seat.gameObject, "Input");
                Ui.Text(seat.gameObject, "Label", (i + 1).ToString());
            }
            foreach (string group in new[] { "EVENS", "ODDS" })
            {
                Ui.Button(betting, group, () => game.SendBetArrayRequest(1, false, 0, group, game.OnError), group);
            }

            game.betChipsController = Ui.Child<BetChipController_TZ>(betting, "Chips");
            GameObject chips = game.betChipsController.gameObject;
            game.betChipsController.betChips = new BetChip_TZ[GameABScene.ChipValues.Length];
            for (int i = 0; i < GameABScene.ChipValues.Length; i++)
            {
                BetChip_TZ chip = Ui.Button(chips, "Chip" + GameABScene.ChipValues[i], null).gameObject.AddComponent<BetChip_TZ>();
                chip.chipValue = GameABScene.ChipValues[i];
                Ui.Image(chip.gameObject, "Face");
                Ui.Text(chip.gameObject, "Text", chip.chipValue.ToString());
                game.betChipsController.betChips[i] = chip;
            }
            game.betChipsController.chipHighlight = Ui.Image(chips, "ChipHighlight").transform;
            game.betChipsController.showHighlight = true;

            GameObject buttons = Ui.Child(betting, "Buttons");
            game.clearBtn = Ui.Button(buttons, "ClearButton", null, "CLEAR");
            game.repeatBtn = Ui.Button(buttons, "RepeatButton", null, "REPEAT");
            game.doubleBtn = Ui.Button(buttons, "DoubleButton", null, "DOUBLE");
            game.betBtn = Ui.Button(buttons, "BetButton", null, "BET");
            game.infoBtn = Ui.Button(buttons, "InfoButton", null, "INFO");
            game.buttonBlocker = Ui.Image(betting, "ButtonBlocker").gameObject;
        }

        /// <summary>The track: ten horses on their start line, the winner's picture and the countdown.</summary>
        static void BuildTrack(GameObject root, GameTez game)
        {
            game.trackSection = Ui.Child<TrackController>(root, "Track");
            GameObject track = game.trackSection.gameObject;
            game.trackSection.horses = new Horse[10];
            for (int i = 0; i < 10; i++)
            {
                game.trackSection.horses[i] = Ui.Child<Horse>(track, "Horse" + (i + 1));
                Ui.Image(game.trackSection.horses[i].gameObject, "Image");
                game.trackSection.horses[i].transform.localPosition = new Vector3(-300f, 40f * i, 0f);
            }
            game.trackSection.resultObj = Ui.Image(track, "Result");
            game.trackSection.countDownTxt = Ui.Text(track, "CountDownTxt");
        }

        static void BuildStatusBar(GameObject root, GameTez game)
        {
            GameObject bar = Ui.Child(root, "StatusBar");
            game.balanceTxt = Ui.Text(bar, "BalanceTxt");
            game.inplayTxt = Ui.Text(bar, "InPlayTxt", "0");
            game.winTxt = Ui.Text(bar, "WinTxt");
            game.roomIDTxt = Ui.Text(bar, "RoomIdTxt");
            game.timerBG = Ui.Image(bar, "TimerBg");
            game.timerBG.type = Image.Type.Filled;
            game.timerTxt = Ui.Child<Timer_TZ>(bar, "TimerTxt");
            game.timerTxt.timerText = game.timerTxt.gameObject.AddComponent<Text>();
            game.drawTimePanel = Ui.Child(bar, "DrawTimePanel");
            game.drawTime = Ui.Text(game.drawTimePanel, "DrawTime");
            game.currentTime = Ui.Text(bar, "CurrentTime");
            game.instructionPanel = Ui.Child(bar, "InstructionPanel");
            game.statusMsgTxt = Ui.Text(game.instructionPanel, "MsgTxt");
        }

        /// <summary>
        /// The win dialog: the amount, the winner's name, number badge and photo, and the finish
        /// panel whose child 0 shows the winner crossing the line.
        /// </summary>
        static Windialog_TZ BuildWinDialog(GameObject layer)
        {
            GameObject go = Ui.Inactive(Ui.Child(layer, "WinDialog"));
            go.AddComponent<Image>();
            Windialog_TZ dialog = go.AddComponent<Windialog_TZ>();
            dialog.winTxt = Ui.Text(go, "WinTxt");
            dialog.horseTxt = Ui.Text(go, "HorseTxt");
            dialog.horseBadge = Ui.Image(go, "HorseBadge");
            Ui.Text(dialog.horseBadge.gameObject, "Text");
            dialog.horsePhoto = Ui.Image(go, "HorsePhoto");
            dialog.bonusImage = Ui.Image(go, "BonusImage");
            dialog.leftPanel = Ui.Child(go, "LeftPanel");
            dialog.finishPanel = Ui.Child(go, "FinishPanel");
            Ui.Image(dialog.finishPanel, "Image");
            dialog.finishTObj = Ui.Child(go, "FinishT");
            dialog.pin1Obj = Ui.Child(go, "Pin1");
            dialog.pin2Obj = Ui.Child(go, "Pin2");
            return dialog;
        }
    }
}
