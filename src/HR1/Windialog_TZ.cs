/*
 * Shows an animated win dialog for a finishing horse. SetWinData fills in the horse's sprites,
 * name, index and win amount, keeps the dialog at zero scale, and schedules ShowPanel one second
 * later. ShowPanel slides the dialog in and chains tweens that bring in the finish panel, the
 * finish text object and two pins one after another. It then reveals the bonus image and schedules
 * DisablePanel five seconds on. Reset first returns every moving part to its start position, so a
 * new win can interrupt an earlier one at any stage.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HR1
{
    public class Windialog_TZ : MonoBehaviour
    {
        public Text winTxt;
        public Text horseTxt;
        public Image horseBadge;
        public Image horsePhoto;
        [Space]
        public Image bonusImage;
        public BonusSprites bonusSprites;
        [Header("Windialog")]
        public Vector3 winDialogStartPos;
        public Vector3 winDialogEndPos;
        public ParticleSystem coinPS;
        [Space]
        public int windialogRotaionAngle;
        [Space]
        public GameObject leftPanel;
        [Space]
        public GameObject finishPanel;
        [Space]
        public Vector3 finishPStartPos;
        public Vector3 finishPEndPos;
        [Space]
        public GameObject finishTObj;
        [Space]
        public Vector3 finishTStartPos;
        public Vector3 finishTEndPos;
        [Space]
        public GameObject pin1Obj;
        [Space]
        public Vector3 pin1StartPos;
        public Vector3 pin1EndPos;
        [Space]
        public GameObject pin2Obj;
        [Space]
        public Vector3 pin2StartPos;
        public Vector3 pin2EndPos;
        /// <summary>
        /// Looked up through the parent hierarchy on every access; used here only for the coin
        /// sound.
        /// </summary>
        private GameTez gameS { get { return transform.GetComponentInParent<GameTez>(); } }
        void Awake()
        {
            // Kept hidden so the coin particles appear only once ThrowCoins runs.
            coinPS.gameObject.SetActive(false);
        }
        public void ThrowCoins()
        {
            coinPS.gameObject.SetActive(true);
            coinPS.Play();
            gameS.PlayMusic(Music.COIN_ANIMATION);
        }

        public void SetWinData(float winChips,  int bonus, GameUtils.TotalWinAmount totalWin, HorseData horseData)
        {
            gameObject.SetActive(true);
            Reset();
            // Zero scale keeps the filled-in dialog invisible during the one-second wait, until
            // ShowPanel restores it.
            transform.localScale = new Vector3(0, 0, 0);
            finishPanel.transform.GetChild(0).GetComponent<Image>().sprite = horseData.finishSprite;
            horsePhoto.sprite = horseData.horsePhoto;
            horseBadge.transform.GetChild(0).GetComponent<Text>().text = horseData.index.ToString();
            horseTxt.text = horseData.name;
            if (winChips >= 900)
            {

                ThrowCoins();
            }

            if (bonus > 1 && Aptitude.GameController.Instance.playerBonus)
            {
                // The sprite list is indexed by bonus minus one, so bonus 2 takes element 1; a
                // bonus of 1 or less never shows an image.
                bonusImage.sprite = bonusSprites.bonusSprites[bonus - 1];
                // Fading to transparent and blowing up to 40 times size sets the starting point
                // from which the end of ShowPanel's chain fades it in and shrinks it to normal
                // size.
                LeanTween.alpha(bonusImage.gameObject, 0, 0.1f);
                bonusImage.transform.localScale = new Vector3(40, 40, 0);
                bonusImage.gameObject.SetActive(true);
            }
            else
            {
                bonusImage.gameObject.SetActive(false);
            }

            if (winChips > 0)
            {
                winTxt.text = (winChips).ToString();
            }
            else
            {
                winTxt.text = string.Empty;
            }

            // The chain in ShowPanel lasts 0.25+0.25+0.15+0.15+0.15 = 0.95 s, so the bonus reveal
            // starts about 1.95 s after this call and DisablePanel about 6.95 s after it.
            Invoke(nameof(ShowPanel), 1);
        }

        private void ShowPanel()
        {

            transform.localScale = new Vector3(1, 1, 1);
            LeanTween.rotateZ(gameObject, 0, 0.25f);
            LeanTween.moveLocal(gameObject, winDialogEndPos, 0.25f).setOnComplete(() =>
            {

                leftPanel.SetActive(true);
                LeanTween.moveLocal(finishPanel, finishPEndPos, 0.25f).setOnComplete(() =>
                {
                    LeanTween.moveLocal(finishTObj, finishTEndPos, 0.15f).setOnComplete(() =>
                    {
                        LeanTween.moveLocal(pin1Obj, pin1EndPos, 0.15f).setOnComplete(() =>
                        {
                            LeanTween.moveLocal(pin2Obj, pin2EndPos, 0.15f).setOnComplete(() =>
                            {
                                // Stops any tween still running on the bonus image, so it cannot
                                // compete with the fade-in and scale below.
                                LeanTween.cancel(bonusImage.gameObject);
                                LeanTween.alpha(bonusImage.gameObject, 1, 0.5f);

                                LeanTween.scale(bonusImage.gameObject, new Vector3(1, 1, 1), 0.5f);
                                Invoke(nameof(DisablePanel), 5f);
                            });
                        });
                    });
                });
            });
        }
        internal void DisablePanel()
        {
            // The object is deactivated only when the shrink completes; Reset cancels this tween,
            // so a new SetWinData during the shrink leaves the dialog active.
            LeanTween.scale(gameObject, new Vector3(0, 0, 0), 0.5f).setOnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
        /// <summary>
        /// Cancels pending invokes and running tweens before moving each part back to its start
        /// position, so a late invoke or tween cannot hide or pull it away again.
        /// </summary>
        private void Reset()
        {
            leftPanel.SetActive(false);
            CancelInvoke();
            LeanTween.cancel(gameObject);
            transform.localPosition = winDialogStartPos;

            LeanTween.cancel(finishPanel);
            finishPanel.transform.localPosition = finishPStartPos;

            LeanTween.cancel(finishTObj);
            finishTObj.transform.localPosition = finishTStartPos;

            LeanTween.cancel(pin1Obj);
            pin1Obj.transform.localPosition = pin1StartPos;

            LeanTween.cancel(pin2Obj);
            pin2Obj.transform.localPosition = pin2StartPos;

        }
    }
}
