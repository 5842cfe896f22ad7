/*
 * Shows the centre wheel's spin animation, the power-spin multiplier image and a coin burst. Awake
 * builds the coin particles under the centre wheel and hides the animated child.
 * StartCenterWheelRotation then turns that child on and plays a clip. At the end of the spin,
 * InnerWheelSTW calls ShowPowerModeOnSpin, which hides the child, records the mode and starts
 * pulsing the result text and multiplier image. ScalePowerModeOnSpin later shrinks the image into
 * a corner pose, which ShowPowerModeAfterSpin sets instantly, and ShowPowerModeOnReset restarts
 * the pulsing only if the last spin was in power mode.
 */
using UnityEngine;
using UnityEngine.UI;
using Aptitude;

namespace STW2
{
    public class WheelSTW : MonoBehaviour {
        public GameObject centerWheel;

        /// <summary>
        /// Indexed by multiplier minus one, with 0 also mapping to the first sprite.
        /// </summary>
        public Sprite[] powerValSprite;
        public Image powerSpinImg;
        /// <summary>
        /// True from Awake until the first StartCenterWheelRotation call.
        /// </summary>
        public bool firstRun;
        public ParticleSystem coinPS { get; set; }
        public GameObject coinPSPrefab;
        /// <summary>
        /// Written only by ShowPowerModeOnSpin and read by ShowPowerModeOnReset.
        /// </summary>
        private bool previousPowerSpin;
        private int previousPowerValue;

        void Awake()
        {
            firstRun = true;
            // Creates one particle system per wheel, centred on the centre wheel at two-thirds
            // scale and kept hidden until ThrowCoins.
            coinPS = Instantiate(coinPSPrefab).GetComponent<ParticleSystem>();
            coinPS.gameObject.SetActive(false);
            coinPS.transform.SetParent(centerWheel.transform);
            coinPS.transform.localPosition = new Vector3(0, 0, 0);
            coinPS.transform.localScale = new Vector3(0.66f, 0.66f, 0.66f);

            // Child 0 of centerWheel is the animated wheel; its Animator stays off until a spin
            // starts.
            centerWheel.transform.GetChild(0).GetComponent<Animator>().enabled = false;
            centerWheel.transform.GetChild(0).gameObject.SetActive(false);
        }

        public void StartCenterWheelRotation(string clip)
        {
            firstRun = false;
            // Cancels any alpha pulse on the multiplier image and makes it fully opaque so it does
            // not keep a faded value from the last spin.
            LeanTween.cancel(powerSpinImg.gameObject);
            powerSpinImg.color = new Color32(255, 255, 255, 255);
            if (UIManager.Instance.powerSpinValue > 1)
            {
                PowerSpinParticle();
            }
            centerWheel.transform.GetChild(0).gameObject.SetActive(true);
            Animator anim = centerWheel.transform.GetChild(0).GetComponent<Animator>();
            anim.enabled = true;
            // A zero-length crossfade jumps straight to the state named by clip.
            anim.CrossFade(clip, 0f);
        }

        public void StopCenterWheelRotation(string clip)
        {
            Animator anim = centerWheel.transform.GetChild(0).GetComponent<Animator>();
            // Turns the Animator off as well as the object, so the next start re-enables both.
            anim.enabled = false;
            centerWheel.transform.GetChild(0).gameObject.SetActive(false);
        }

        public void Reset()
        {
        }

        public void ShowPowerModeBeforeSpin(int powerSpinValue, bool powerSpinMode)
        {
        }

        public void CancelTweens()
        {
        }


        public void ThrowCoins()
        {
            // Activates the particle object before Play, since it is kept inactive from Awake.
            coinPS.gameObject.SetActive(true);
            coinPS.Play();
            AudioManager.Instance.PlayEffects(Effects.COIN_ANIMATION);
        }

        public void PowerSpinParticle()
        {
           
        }

        public void ShowPowerModeAfterSpin(int powerSpinValue, bool powerSpinMode)
        {
            // Puts the image straight into the small corner pose, scale 0.3 at (-4.5, -49), the
            // same end pose that ScalePowerModeOnSpin animates to.
            powerSpinImg.transform.localPosition = new Vector3(-4.5f, -49f, 0f);
            powerSpinImg.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            UIManager.Instance.GetResultTxt().gameObject.SetActive(true);
            // The image is shown only when the player has a bonus; the result text goes to the
            // same spot either way.
            if (GameController.Instance.playerBonus)
            {
                powerSpinImg.gameObject.SetActive(true);
                UIManager.Instance.GetResultTxt().transform.localPosition = new Vector3(-4.5f, 0, 0);
            }
            else
            {
                powerSpinImg.gameObject.SetActive(false);
                UIManager.Instance.GetResultTxt().transform.localPosition = new Vector3(-4.5f, 0, 0);
            }
            // Without power mode the first sprite is used; otherwise multiplier 0 or 1 gives index
            // 0 and multiplier 3 gives index 2.
            if (!powerSpinMode)
            {
                powerSpinImg.sprite = powerValSprite[0];
            }
            else
            {
                powerSpinImg.sprite = powerValSprite[powerSpinValue == 0 ? 0 : powerSpinValue - 1];
            }
        }

        public void ShowPowerModeOnReset(int powerSpinValue, bool powerSpinMode)
        {
            // Acts only if the last spin was in power mode, restoring the centre pose and
            // restarting both pulses.
            if (previousPowerSpin)
            {
                powerSpinImg.transform.localPosition = new Vector3(-4.5f, 0, 0);
                powerSpinImg.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                powerSpinImg.color = new Color(255, 255, 255, 0);
                UIManager.Instance.GetResultTxt().transform.localPosition = new Vector3(-4.5f, 0, 0);
                // Cancels the earlier loops first so the new ping-pong tweens do not run alongside
                // the old ones.
                LeanTween.cancel(powerSpinImg.GetComponent<RectTransform>());
                LeanTween.cancel(UIManager.Instance.GetResultTxt().gameObject);
                // int.MaxValue loops make the pulse run until it is cancelled.
                LeanTween.scale(UIManager.Instance.GetResultTxt().gameObject, new Vector3(0, 0, 0), 1f).setLoopPingPong(int.MaxValue);
                LeanTween.alpha(powerSpinImg.GetComponent<RectTransform>(), 1f, 1).setLoopPingPong(int.MaxValue);
            }

        }

        public void ShowPowerModeOnSpin(int powerSpinValue, bool powerSpinMode)
        {
            // Remembers the mode so ShowPowerModeOnReset knows whether to pulse again.
            previousPowerSpin = powerSpinMode;
            previousPowerValue = powerSpinValue;
            powerSpinImg.transform.localPosition = new Vector3(-4.5f, 0, 0);
            powerSpinImg.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            powerSpinImg.color = new Color32(255, 255, 255, 255);
            powerSpinImg.sprite = powerValSprite[powerSpinValue == 0 ? 0 : powerSpinValue - 1];
            // Hiding the animated child ends the visible spin.
            centerWheel.transform.GetChild(0).gameObject.SetActive(false);
            Debug.Log("on spin");
            if (GameController.Instance.playerBonus)
            {
                powerSpinImg.gameObject.SetActive(true);
            }
            else
            {
                powerSpinImg.gameObject.SetActive(false);
            }
            powerSpinImg.color = new Color(255, 255, 255, 255);
            Animator anim = centerWheel.transform.GetChild(0).GetComponent<Animator>();
            anim.StopPlayback();
            // Cancels any text pulse first so repeated spins do not stack tweens; the text then
            // scales to 0 and back each second.
            LeanTween.cancel(UIManager.Instance.GetResultTxt().gameObject);
            LeanTween.scale(UIManager.Instance.GetResultTxt().gameObject, new Vector3(0, 0, 0), 1f).setLoopPingPong(int.MaxValue);
            // Fades the image to transparent and back in a one-second ping-pong.
            LeanTween.alpha(powerSpinImg.GetComponent<RectTransform>(), 0f, 1f).setLoopPingPong(int.MaxValue);
        }

        public void ScalePowerModeOnSpin(int powerSpinValue, bool powerSpinMode)
        {
            if (GameController.Instance.playerBonus)
            {
                UIManager.Instance.GetResultTxt().transform.localPosition = new Vector3(-4.5f, 0, 0);
            }
            else
            {
                UIManager.Instance.GetResultTxt().transform.localPosition = new Vector3(-4.5f, 0, 0);
            }
            powerSpinImg.sprite = powerValSprite[powerSpinValue == 0 ? 0 : powerSpinValue - 1];
            // Stops the alpha pulse before moving the image over one second to the corner pose at
            // scale 0.3.
            LeanTween.cancel(powerSpinImg.GetComponent<RectTransform>());
            LeanTween.scale(powerSpinImg.gameObject, new Vector3(0.3f, 0.3f, 0.3f), 1f);
            LeanTween.moveLocal(powerSpinImg.gameObject, new Vector3(-4.5f, -49, 0), 1f);
        }

        private void OnDestroy()
        {

        }
    }
}
