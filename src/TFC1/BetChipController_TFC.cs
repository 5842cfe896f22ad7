/*
 * Holds the chip buttons, the value of the chosen chip and a shared highlight marker. Awake shows
 * the marker only when showHighlight is set, and ResetChips clears every chip before a new one is
 * selected.
 */
using UnityEngine;

namespace TFC1
{
    /// <summary>
    /// This class is used to track and update the buttons animation.
    /// </summary>
    public class BetChipController_TFC : MonoBehaviour
    {
        public BetChip_TFC[] betChips;
        [Space]
        public int curSelectedChip;
        public Transform chipHighlight;
        [Space]
        public bool showHighlight;
        void Awake()
        {
            if (!showHighlight)
            {
                chipHighlight.gameObject.SetActive(false);
            }
            else
            {
                chipHighlight.gameObject.SetActive(true);
            }
        }

        public void SelectChip(int index)
        {

            betChips[index].SelectChip();
        }
        internal void ResetChips()
        {
            foreach (var chip in betChips)
            {
                chip.ResetChip();

            }

        }
    }
}
