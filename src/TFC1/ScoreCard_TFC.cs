using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameUtils;

namespace TFC1
{
    /// <summary>
    /// The last results of the room, one row per entry, row 0 the latest. Each column is its own
    /// array of texts; history entries beyond a column's length are not shown.
    /// </summary>
    public class ScoreCard_TFC : MonoBehaviour
    {
        public Text[] luckyNoTxt;
        public Text[] bonusTxt;
        public Text[] timeTxt;

        public void Reset()
        {
            ClearColumn(luckyNoTxt);
            ClearColumn(bonusTxt);
            ClearColumn(timeTxt);
        }

        /// <summary>
        /// The key is the row. The bonus shows "N" for none (0 or 1) or when the player has no
        /// bonus, otherwise the multiplier as "3X".
        /// </summary>
        public void ShowSpinHistory(Dictionary<int, SpinHistory> spinHistory)
        {
            Reset();
            foreach (var entry in spinHistory)
            {
                int row = entry.Key;
                SpinHistory spin = entry.Value;
                SetText(luckyNoTxt, row, spin.luckyNo);
                bool bonus = spin.bonusSpin > 1 && Aptitude.GameController.Instance.playerBonus;
                SetText(bonusTxt, row, bonus ? spin.bonusSpin + "X" : "N");
                SetText(timeTxt, row, spin.drawTime);
            }
        }

        void SetText(Text[] column, int row, string text)
        {
            if (column != null && row >= 0 && row < column.Length)
            {
                column[row].text = text;
            }
        }

        void ClearColumn(Text[] column)
        {
            if (column == null)
            {
                return;
            }
            foreach (Text txt in column)
            {
                txt.text = string.Empty;
            }
        }
    }
}
