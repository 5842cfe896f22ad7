/*
 * Drives the wheel's visual feedback: the center wheel's Animator, a coin particle burst, and a
 * power-spin badge, plus the two balance images under the parent GameJoker's Result. Awake creates
 * the coin effect as its own object under the center wheel and hides both the effect and the
 * badge. ScalePowerModeOnSpin stores the spin mode and value, and ShowPowerModeOnReset reads that
 * stored mode, so the reset only shows the pulsing badge if a spin was scaled first. CancelTweens
 * stops the looping tweens and puts the badge and balance images back to their resting state.
 */
using UnityEngine;
using Aptitude;
using UnityEngine.UI;

namespace JJ3
{
    public class WheelJJ : MonoBehaviour
    {
        public Sprite[] powerValSprite;
        public GameObject centerWheel;

        /// <summary>
        /// Searches the parent hierarchy on every access, so each use repeats the lookup. Callers
        /// below expect Result to have at least two children.
        /// </summary>
        GameJoker gameS
        {
            get
            {
                return this.GetComponentInParent<GameJoker>();
            }
        }
        private bool firstRun;

        public ParticleSystem centreWheelHit { get; set; }
        public ParticleSystem coinPS { get; set; }
        public GameObject coinPSPrefab;

        public Image powerSpinImg;

        public Animator animator;
        public bool idleAnim;

        /// <summary>
        /// Written only by ScalePowerModeOnSpin. The mode flag is what ShowPowerModeOnReset tests
        /// in place of its own powerSpinMode argument.
        /// </summary>
        private bool prevSpinMode;
        private int prevSpinValue;

        void Awake()
        {
            animator = centerWheel.GetComponent<Animator>();
            firstRun = true;
            // The effect is a separate instance parented under centerWheel, so OnDestroy must
            // destroy it explicitly.
            coinPS = Instantiate(coinPSPrefab).GetComponent<ParticleSystem>();
            coinPS.gameObject.SetActive(false);
            coinPS.transform.SetParent(centerWheel.transform);
            coinPS.transform.localPosition = new Vector3(0, 0, 0);
            coinPS.transform.localScale = new Vector3(0.66f, 0.66f, 0.66f);
            powerSpinImg.gameObject.SetActive(false);
        }

        public void StartCenterWheelRotation(string clip)
        {
            // A cross-fade of duration 0 switches to the clip at once, with no blending.
            animator.CrossFade(clip, 0);
        }

        public void StopCenterWheelRotation(string clip)
        {
            animator.Play(clip);
        }

        /// <summary>
        /// Undoes the looping tweens started by ShowPowerModeOnReset. Each target must be cancelled
        /// before its position, scale or colour is reset, or the running tween would overwrite the
        /// new values on the next frame.
        /// </summary>
        public void CancelTweens()
        {
            gameS.UpdateResult("");
            LeanTween.cancel(gameS.Result.GetChild(0).gameObject);
            LeanTween.cancel(gameS.Result.GetChild(1).gameObject);
            powerSpinImg.gameObject.SetActive(false);
            powerSpinImg.color = new Color(255, 255, 255, 255);
            LeanTween.cancel(powerSpinImg.GetComponent<RectTransform>());
            powerSpinImg.transform.localPosition = new Vector3(0, -20, 0);
            powerSpinImg.transform.localScale = new Vector3(1, 1, 1);

            Image curBalanceImg = gameS.Result.GetChild(0).GetComponent<Image>();
            Image lastBalanceImg = gameS.Result.GetChild(1).GetComponent<Image>();

            curBalanceImg.color = new Color(255, 255, 255, 255);
            lastBalanceImg.color = new Color(255, 255, 255, 255);
        }

        public void ThrowCoins() {
            // The object is deactivated in Awake and on reset, so it has to be reactivated before
            // Play can show anything.
            coinPS.gameObject.SetActive(true);
            coinPS.Play();
            AudioManager.Instance.PlayEffects(Effects.COIN_ANIMATION);
        }

        public void ShowPowerModeBeforeSpin(int powerSpinValue, bool powerSpinMode)
        {
        }

        public void ShowPowerModeAfterSpin(int powerSpinValue, bool powerSpinMode)
        {
            powerSpinImg.gameObject.SetActive(false);
        }

        public void ShowPowerModeOnReset(int powerSpinValue, bool powerSpinMode)
        {
            Debug.Log(powerSpinValue);
            coinPS.gameObject.SetActive(false);
            // Uses the mode saved by the last ScalePowerModeOnSpin call, not this method's
            // powerSpinMode parameter.
            if (prevSpinMode && GameController.Instance.playerBonus)
            {
                LeanTween.cancel(powerSpinImg.GetComponent<RectTransform>());
                LeanTween.cancel(gameS.Result.GetChild(0).gameObject);
                LeanTween.cancel(gameS.Result.GetChild(1).gameObject);
                powerSpinImg.transform.localPosition = new Vector3(0, -25, 0);
                powerSpinImg.transform.localScale = new Vector3(1, 1, 1);
                // Shrinks the badge to zero and back for int.MaxValue loops, so the pulse runs
                // until CancelTweens or a spin cancels it.
                LeanTween.scale(powerSpinImg.gameObject, new Vector3(0f, 0f, 0f), 1f).setLoopPingPong(int.MaxValue);

                Image curBalanceImg = gameS.Result.GetChild(0).GetComponent<Image>();
                Image lastBalanceImg = gameS.Result.GetChild(1).GetComponent<Image>();

                if (GameController.Instance.playerBonus)
                {
                    gameS.Result.localPosition = new Vector3(1.5f, -20);
                }
                else
                {
                    gameS.Result.localPosition = new Vector3(1.5f, -20);
                }

                // The balance images start transparent so the ping-pong alpha tweens below fade
                // them in and out.
                curBalanceImg.color = new Color(255, 255, 255, 0);
                lastBalanceImg.color = new Color(255, 255, 255, 0);
                powerSpinImg.gameObject.SetActive(true);

                LeanTween.alpha(curBalanceImg.GetComponent<RectTransform>(), 1, 1).setLoopPingPong(int.MaxValue);
                LeanTween.alpha(lastBalanceImg.GetComponent<RectTransform>(), 1, 1).setLoopPingPong(int.MaxValue);
            }
            else
            {
                powerSpinImg.gameObject.SetActive(false);
            }
        }


        public void ShowPowerModeOnSpin(bool powerSpinMode, int powerSpinValue)
        {
            LeanTween.cancel(powerSpinImg.rectTransform);
            powerSpinImg.color = new Color32(255, 255, 255, 255);
            powerSpinImg.gameObject.SetActive(true);
            if (powerSpinMode && GameController.Instance.playerBonus)
            {
                powerSpinImg.gameObject.SetActive(true);
                // Values are 1-based and 0 is folded onto the first sprite: 0 and 1 both give
                // index 0, and 3 gives index 2. powerSpinValue must not exceed
                // powerValSprite.Length.
                powerSpinImg.sprite = powerValSprite[powerSpinValue == 0 ? 0 : (powerSpinValue - 1)];

            }
            else
            {
                powerSpinImg.sprite = powerValSprite[0];
                powerSpinImg.gameObject.SetActive(true);
            }

            powerSpinImg.transform.localScale = new Vector3(1,1,1);
            powerSpinImg.color = new Color(255, 255, 255, 255);

        }

        public void ScalePowerModeOnSpin(int powerSpinValue, bool powerSpinMode)
        {
            // Saved here so a later ShowPowerModeOnReset can decide whether to show the pulsing
            // badge.
            prevSpinMode = powerSpinMode;
            prevSpinValue = powerSpinValue;

            LeanTween.cancel(powerSpinImg.rectTransform);
            powerSpinImg.gameObject.SetActive(true);

            if (powerSpinMode && GameController.Instance.playerBonus)
            {
                powerSpinImg.sprite = powerValSprite[powerSpinValue == 0 ? 0 : (powerSpinValue - 1)];
                powerSpinImg.gameObject.SetActive(true);

                gameS.Result.localPosition = new Vector3(1.5f, -20);
            }
            else {
                powerSpinImg.sprite = powerValSprite[0];
                powerSpinImg.gameObject.SetActive(false);

                gameS.Result.localPosition = new Vector3(1.5f, -20);
            }

            LeanTween.cancel(powerSpinImg.rectTransform);

            powerSpinImg.color = new Color(255, 255, 255, 255);
        }

        void OnDestroy()
        {
            // The null check covers destruction before Awake has created the effect.
            if (coinPS != null)
            {
                Destroy(coinPS.gameObject);
            }
        }

    }
}
