// The start (host/): stand-in doing Unity's part. Builds the scene "Game52C" of 52 Cards (room FC1).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host.SceneBuilders
{
    /// <summary>
    /// The GameJJ2 scene with Game52C on its root "Game52C" and a table of 52 cards:
    /// Table/00..51 {Button52C}, card n the rank n % 13 of the suit n / 13, its stake in ValueChip;
    /// Table/Suits/Suit0..Suit3 and Table/Ranks/Rank0..Rank12 {GroupButtonJJ}.
    /// </summary>
    public static class Game52CScene
    {
        public static void Build()
        {
            GameJJ2Scene.Build<Game52C>("Game52C", Table);
        }

        static GameObject Table(GameObject root)
        {
            GameObject table = Ui.Child(root, "Table");
            for (int n = 0; n < 52; n++)
            {
                Button button = GameJJ2Scene.Card(table, n.ToString("D2"));
                Button52C seat = button.gameObject.AddComponent<Button52C>();
                button.onClick.AddListener(seat.numberSelection);
                seat.valueChipG = Ui.Image(button.gameObject, "ValueChip").gameObject;
                Ui.Text(seat.valueChipG, "Text");
            }
            GameObject suits = Ui.Child(table, "Suits");
            for (int s = 0; s < 4; s++)
            {
                GameJJ2Scene.Group(suits, "Suit" + s, true, s, Enumerable.Range(13 * s, 13).Select(n => n.ToString("D2")).ToArray());
            }
            GameObject ranks = Ui.Child(table, "Ranks");
            for (int r = 0; r < 13; r++)
            {
                GameJJ2Scene.Group(ranks, "Rank" + r, false, r, Enumerable.Range(0, 4).Select(s => (13 * s + r).ToString("D2")).ToArray());
            }
            return table;
        }
    }
}
