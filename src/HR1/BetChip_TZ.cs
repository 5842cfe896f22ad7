/*
 * Makes a UI button act as a bet chip. Clicking it clears every chip through the parent GameTez's
 * controller and stores this chip's value as the current selection. It then marks the choice by
 * moving the shared highlight or by enlarging the chip, and spins the chip's first child.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace HR1
{
    [RequireComponent(typeof(Button))]
    public class BetChip_TZ : MonoBehaviour
    {
        public bool isSelected;
        public int chipValue;
        public Sprite enableSprite;
        public Sprite disableSprite;
        /// <summary>
        /// Searches the parents on every access, so the chip must sit under a GameTez.
        /// </summary>
        GameTez gameS
        {
            get
            {
                return transform.GetComponentInParent<GameTez>();
            }
        }
        public void EnableButton(bool enable)
        {
            GetComponent<Image>().sprite = enable ? enableSprite : disableSprite;
        }
        void Awake()
        {
            // Clears listeners first, so a click only ever calls SelectChip once per Awake.
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(() => SelectChip());
        }

        public void SelectChip()
        {
            // Resets all chips first, this one included, so only one chip stays selected and a
            // repeated click restarts the spin from scratch.
            gameS.betChipsController.ResetChips();
            // Stores the chip's value, not its position in the array.
            gameS.betChipsController.curSelectedChip = chipValue;
            gameS.PlayMusic(Music.CHIPS);
            if (gameS.betChipsController.showHighlight)
                gameS.betChipsController.chipHighlight.position = this.transform.position;
            else
                transform.localScale = new Vector3(1.1f,1.1f,1.1f);
            // Turns the first child one full turn over 8 seconds; ResetChip cancels this tween.
            LeanTween.rotateAroundLocal(transform.GetChild(0).gameObject, -Vector3.forward, 360f, 8f).setLoopType(LeanTweenType.clamp);
            isSelected = true;
        }

        void Update()
        {
            // Keeps the highlight on the selected chip if the chip moves after it was chosen.
            if(isSelected && gameS.betChipsController.showHighlight)
                gameS.betChipsController.chipHighlight.position = this.transform.position;
        }

        internal void ResetChip()
        {
            LeanTween.cancel(transform.GetChild(0).gameObject);
            isSelected = false;
            this.transform.localScale = new Vector3(1f,1f,1f);
        }
    }
}
