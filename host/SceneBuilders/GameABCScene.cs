// The start (host/): stand-in doing Unity's part. Builds the scene "GameABC" of Andar Bahar Cards (room ABC1).
using System;
using ABC1;
using UnityEngine;
using UnityEngine.UI;

namespace Host.SceneBuilders
{
    /// <summary>
    /// GameABC {GameAB, AudioManager_AB}    the game, handed to UIManager and put under Canvas
    ///   Table {CanvasGroup}                 Singles/ACE..KING, Groups/SMALL..BAHAR {GroupButtonAB}:
    ///                                       child 0 Label (Outline), child 1 Bet with Amount
    ///                                       (Outline) and Chip/Text
    ///   Card                                the drawn card's face
    ///   ScoreCard {ScoreCardAB}             Row0..Row9: Card (Image), Side (Text)
    ///   Chips/Chip10..Chip1000, Buttons/ClearButton, RepeatButton, DoubleButton, InfoButton, BetButton
    ///   StatusBar/BalanceTxt, InPlayTxt, WinTxt, TimerTxt, MsgTxt, RoomIdTxt
    ///   WinDialog {Windialog_AB}            WinTxt, WinSingleTxt
    ///   InfoPanel {InfoPanel}               as GameAB's
    /// GameCanvas                            takes the game back when the scene is unloaded
    /// ~Prefabs (inactive)                   the history item
    /// </summary>
    public static class GameABCScene
    {
        public static readonly int[] ChipValues = { 10, 20, 50, 100, 500, 1000 };

        public static void Build()
        {
            // The root's name is the scene's: UIManager unloads the scene by the game's name.
            GameObject root = Ui.Root("GameABC");
            GameAB game = root.AddComponent<GameAB>();
            AudioManager_AB audio = root.AddComponent<AudioManager_AB>();
            Ui.Root("GameCanvas").AddComponent<Canvas>();
            GameObject prefabs = new GameObject("~Prefabs");
            prefabs.SetActive(false);

            GameObject table = Ui.Child(root, "Table");
            game.table = table.AddComponent<CanvasGroup>();
            GameObject singles = Ui.Child(table, "Singles");
            foreach (CardValue value in Enum.GetValues(typeof(CardValue)))
            {
                GroupButton(singles, value.ToString(), GroupButtonAB.GroupBetType.SINGLE);
            }
            GameObject groups = Ui.Child(table, "Groups");
            foreach (GroupButtonAB.GroupBetType type in Enum.GetValues(typeof(GroupButtonAB.GroupBetType)))
            {
                if (type != GroupButtonAB.GroupBetType.SINGLE)
                {
                    GroupButton(groups, type.ToString(), type);
                }
            }

            game.cardImg = Ui.Image(root, "Card");
            game.cardSprites = new Sprite[52];
            foreach (CardSuite suit in Enum.GetValues(typeof(CardSuite)))
            {
                foreach (CardValue value in Enum.GetValues(typeof(CardValue)))
                {
                    game.cardSprites[(int)suit * 13 + (int)value] = Ui.Asset<Sprite>(value + "_" + suit);
                }
            }

            GameObject scoreCardGo = Ui.Child(root, "ScoreCard");
            game.scoreCard = scoreCardGo.AddComponent<ScoreCardAB>();
            game.scoreCard.gamePlayHis = new Transform[10];
            for (int i = 0; i < 10; i++)
            {
                GameObject row = Ui.Child(scoreCardGo, "Row" + i);
                Ui.Image(row, "Card");
                Ui.Text(row, "Side");
                game.scoreCard.gamePlayHis[i] = row.transform;
            }

            GameObject chips = Ui.Child(root, "Chips");
            game.chipValues = ChipValues;
            game.chips = new Button[ChipValues.Length];
            for (int i = 0; i < ChipValues.Length; i++)
            {
                game.chips[i] = Ui.Button(chips, "Chip" + ChipValues[i], null, ChipValues[i].ToString());
            }
            GameObject buttons = Ui.Child(root, "Buttons");
            game.clearBtn = Ui.Button(buttons, "ClearButton", null, "CLEAR");
            game.repeatBtn = Ui.Button(buttons, "RepeatButton", null, "REPEAT");
            game.doubleBtn = Ui.Button(buttons, "DoubleButton", null, "DOUBLE");
            game.infoBtn = Ui.Button(buttons, "InfoButton", null, "INFO");
            game.betBtn = Ui.Button(buttons, "BetButton", null, "BET");

            GameObject bar = Ui.Child(root, "StatusBar");
            game.balanceTxt = Ui.Text(bar, "BalanceTxt");
            game.inPlayTxt = Ui.Text(bar, "InPlayTxt", "0");
            game.winTxt = Ui.Text(bar, "WinTxt");
            game.timerTxt = Ui.Text(bar, "TimerTxt");
            game.msgTxt = Ui.Text(bar, "MsgTxt");
            game.roomIDTxt = Ui.Text(bar, "RoomIdTxt");

            GameObject dialog = Ui.Child(root, "WinDialog");
            dialog.AddComponent<Image>();
            game.winDialog = dialog.AddComponent<Windialog_AB>();
            game.winDialog.winTxt = Ui.Text(dialog, "WinTxt");
            game.winDialog.winSingleTxt = Ui.Text(dialog, "WinSingleTxt");

            game.infoPanel = GameABScene.BuildInfoPanel(root, prefabs);

            GameObject sounds = Ui.Child(root, "Sounds");
            audio.wheelSpinSound = Ui.Child<AudioSource>(sounds, "WheelSpinSound");
            audio.effectsAudioSource = Ui.Child<AudioSource>(sounds, "Effects");

            Filler.Fill(root, prefabs);
        }

        /// <summary>
        /// A group bet button, named by what it bets on; it takes the clicks itself (left bets,
        /// right undoes). Its outlines glow when it wins, so they start off.
        /// </summary>
        static void GroupButton(GameObject parent, string name, GroupButtonAB.GroupBetType type)
        {
            GameObject go = Ui.Child(parent, name);
            go.AddComponent<Image>();
            go.AddComponent<GroupButtonAB>()._groupBetTypes = type;
            Ui.Text(go, "Label", name).gameObject.AddComponent<Outline>().enabled = false;
            GameObject bet = Ui.Child(go, "Bet");
            Ui.Text(bet, "Amount").gameObject.AddComponent<Outline>().enabled = false;
            GameObject chip = Ui.Inactive(Ui.Child(bet, "Chip"));
            chip.AddComponent<Image>();
            Ui.Text(chip, "Text");
        }
    }
}
