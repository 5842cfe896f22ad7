/*
 * Makes a chip a selectable bet amount. Hovering enlarges an unselected chip, and a left click
 * calls SelectChip. SelectChip deselects every object in gameS.selectedChip, stops their spin,
 * marks this chip selected, spins it and stores its value as gameS.curChip. Depending on
 * gameS.showChipHighlight, either the shared chipHighLight moves onto the chip or the chip itself
 * is enlarged.
 */
namespace AB1
{
	using UnityEngine;
	using UnityEngine.EventSystems;

    public class BetChipAB : HandCursorButton, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        /// <summary>
        /// Amount this chip sets as the current chip when clicked.
        /// </summary>
        public int chips;

        public Transform dummyChipHighliht;

        private GameAB gameS
        {
            get
            {
                return GetComponentInParent<GameAB>();
            }
        }

        public bool selected
        {
            get;
            set;
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        /// <summary>
        /// Selected chips ignore hover, so enter and exit cannot undo their selected scale.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!this.selected)
            {
                base.OnPointerEnter(eventData);
                base.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                this.SelectChip(this.chips);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!this.selected)
            {
                base.OnPointerExit(eventData);
                base.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }

        public void SelectChip(int chip)
        {
            this.gameS.PlayMusic(Music.CHIPS);
            // Resets every chip in the shared list, this one included, before this one is marked
            // selected.
            foreach (GameObject gameObject in this.gameS.selectedChip)
            {
                gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                if (gameObject.GetComponent<BetChipAB>())
                {
                    gameObject.GetComponent<BetChipAB>().selected = false;
                    LeanTween.cancel(gameObject.transform.GetChild(0).gameObject);
                }
            }
            if(this.gameS.showChipHighlight)
            {
                this.gameS.chipHighLight.gameObject.SetActive(true);
                this.gameS.chipHighLight.transform.localPosition = base.transform.localPosition;
            }
            else {
                this.gameS.chipHighLight.gameObject.SetActive(false);
                base.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            }
            // Spins child 0 a full turn over 8 seconds; the next SelectChip cancels the tween.
            LeanTween.rotateAroundLocal(base.transform.GetChild(0).gameObject, Vector3.back, 360f, 8f).setLoopType(LeanTweenType.clamp);
            this.gameS.curChip = chip;
            this.selected = true;
            // The highlight shows only while showChipHighlight is set.
            this.gameS.chipHighLight.SetActive(this.gameS.showChipHighlight);
            this.gameS.chipHighLight.transform.position = base.transform.position;
        }
    }

}
