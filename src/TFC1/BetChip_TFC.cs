/*
 * Makes a chip button selectable. A click resets all chips through the controller, stores this
 * chip's value as the current one, plays the chip sound and, if set, spins the chip's first child.
 * It then either moves the shared highlight onto the chip or enlarges the chip to 1.1 scale. While
 * the chip is selected, Update keeps the highlight on its position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TFC1
{
    /// <summary>
    /// This class is used to track and update the buttons animation.
    /// </summary>

    [RequireComponent(typeof(Button))]
    public class BetChip_TFC : MonoBehaviour
    {
        public bool isSelected;
        public int chipValue;

        public bool rotateChip;
        private GameTFC gameS { get { return transform.GetComponentInParent<GameTFC>(); } }
        void Awake()
        {
            // Clearing first makes SelectChip the only listener this script leaves on the button.
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(SelectChip);
        }

        public void SelectChip()
        {
            gameS.betChipsController.ResetChips();
            gameS.betChipsController.curSelectedChip = chipValue;
            gameS.PlayMusic(Music.CHIPS);
            if (rotateChip)
            {
                LeanTween.rotateAroundLocal(transform.GetChild(0).gameObject, Vector3.back, 360, 8f).setLoopType(LeanTweenType.clamp);
            }
            if (gameS.betChipsController.showHighlight)
            {
                gameS.betChipsController.chipHighlight.position = transform.position;
            }
            else
            {
                transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            }
            isSelected = true;
        }

        void Update()
        {
            if (isSelected && gameS.betChipsController.showHighlight)
            {
                gameS.betChipsController.chipHighlight.position = transform.position;
            }
        }
        internal void ResetChip()
        {
            // Cancels the spin started in SelectChip, so it must target the same child object as
            // that tween.
            LeanTween.cancel(transform.GetChild(0).gameObject);
            isSelected = false;
            transform.localScale = new Vector3(1f, 1f, 1f);
        }


    }
}
