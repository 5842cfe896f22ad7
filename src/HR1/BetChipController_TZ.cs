/*
 * Keeps a set of bet chips in step: each chip reports its selection back here, and this controller
 * clears the others, swaps their sprites and holds the chosen chip's value. BetChip_TZ instances
 * find this controller through their parent GameTez and write into curSelectedChip, chipHighlight
 * and showHighlight.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HR1
{
    public class BetChipController_TZ : MonoBehaviour
    {

        public BetChip_TZ[] betChips;
        [Space]
        public int curSelectedChip = 0;
        public Transform chipHighlight;
        [Space]
        public bool showHighlight = false;

        /// <summary>
        /// Makes the highlight's active state match showHighlight at startup, so the highlight is
        /// shown only in highlight mode.
        /// </summary>
        void Awake()
        {
            if (!showHighlight)
                chipHighlight.gameObject.SetActive(false);
            else
                chipHighlight.gameObject.SetActive(true);
        }
        /// <summary>
        /// Delegates to the chip at this array position; an index outside betChips throws.
        /// </summary>
        public void SelectChip(int index)
        {
            betChips[index].SelectChip();
        }
        internal void ResetChips()
        {
            foreach (BetChip_TZ chip in betChips)
            {
                chip.ResetChip();
            }
        }

        /// <summary>
        /// Swaps the sprite on every chip.
        /// </summary>
        internal void EnableChips(bool enable)
        {
            foreach (BetChip_TZ chip in betChips)
            {
                chip.EnableButton(enable);
            }
        }
    }
}
