/*
 * Runs the centre wheel of a round: Awake creates a coin particle system parented to the wheel and
 * starts the "TripleChanceTimer" animation, and the rotation methods switch the wheel's Animator
 * to a named clip immediately. The power-spin badge, powerSpinImg, gets a sprite chosen from the
 * power value and is tweened with LeanTween: ShowPowerModeOnSpin grows it to full size, and
 * ScalePowerModeOnSpin shrinks it and moves it down. The badge stays visible only when the
 * controller's playerBonus is set and power mode is on. prevSpinMode and prevSpinValue keep the
 * last values passed to ShowPowerModeOnSpin.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wheel : MonoBehaviour {

    public GameObject centerWheel;
    public Sprite[] powerValSprite;
    public Image powerSpinImg;
    public GameObject coinPSPrefab;
    private bool prevSpinMode;
    private int prevSpinValue;
    /// <summary>
    /// Cleared by the first StartCenterWheelRotation call.
    /// </summary>
    public bool firstRun;
    public ParticleSystem coinPS { get; set; }

    void Awake()
    {


        firstRun = true;


        Animator anim = centerWheel.GetComponent<Animator>();

        // The particle system is spawned inactive under the centre wheel at its origin and at 0.66
        // scale. ThrowCoins activates it later.
        coinPS = Instantiate(coinPSPrefab).GetComponent<ParticleSystem>();
        coinPS.gameObject.SetActive(false);
        coinPS.transform.SetParent(centerWheel.transform);
        coinPS.transform.localPosition = new Vector3(0f, 0f, 0f);
        coinPS.transform.localScale = new Vector3(0.66f, 0.66f, 0.66f);

        anim.Play("TripleChanceTimer");




    }

    public void StartCenterWheelRotation(string clip)
    {


        firstRun = false;

        Animator anim = centerWheel.GetComponent<Animator>();
        // A cross-fade of length zero switches to the clip at once, without blending.
        anim.CrossFade(clip, 0.000f);

    }

    public void StopCenterWheelRotation(string clip)
    {


        Animator anim = centerWheel.GetComponent<Animator>();
        anim.CrossFade(clip, 0.000f);
    }

    public void Reset()
    {



    }

    public void CancelTweens()
    {


        powerSpinImg.gameObject.SetActive(false);
        // Child 0 of the centre wheel is the result image. Its running tweens are cancelled first,
        // so the 0.3 second fade-out does not compete with another alpha tween.
        Image resultTxt = centerWheel.transform.GetChild(0).GetComponent<Image>();
        LeanTween.cancel(resultTxt.GetComponent<RectTransform>());
        LeanTween.alpha(resultTxt.GetComponent<RectTransform>(), 0.0f, 0.3f);
    }



    /// <summary>
    /// Plays the coin particle effect
    /// </summary>
    public void ThrowCoins()
    {


        coinPS.gameObject.SetActive(true);
        coinPS.Play();
        AudioManager.Instance.PlayEffects(Effects.COIN_ANIMATION);

    }


    public void ShowPowerModeBeforeSpin(int powerSpinValue, bool powerSpinMode)
    {

    }

    /// <summary>
    /// Cancels the running tweens on the badge and the result text, then shows the result text. The
    /// text is recentred whenever playerBonus is off, and also when the badge is shown. With the
    /// bonus on and power mode off, neither the badge nor the text position is touched.
    /// </summary>
    public void ShowPowerModeAfterSpin(int powerSpinValue, bool powerSpinMode)
    {
        LeanTween.cancel(powerSpinImg.GetComponent<RectTransform>());
        LeanTween.cancel(UIManager.Instance.GetResultTxt().gameObject);
        UIManager.Instance.GetResultTxt().gameObject.SetActive(true);
        if (Aptitude.GameController.Instance.playerBonus)
        {
            if (powerSpinMode == true)
            {
                powerSpinImg.gameObject.SetActive(true);

                UIManager.Instance.GetResultTxt().transform.localPosition = new Vector3(0f, 0f, 0f);
            }
        }
        else
        {
            powerSpinImg.gameObject.SetActive(false);

            UIManager.Instance.GetResultTxt().transform.localPosition = new Vector3(0f, 0f, 0f);
        }
    }

    public void ShowPowerModeOnReset(int powerSpinValue, bool powerSpinMode)
    {
    }

    public void ShowPowerModeOnSpin(int powerSpinValue, bool powerSpinMode)
    {
        Debug.Log("showOnspin");
        prevSpinMode = powerSpinMode;
        prevSpinValue = powerSpinValue;
        LeanTween.cancel(powerSpinImg.rectTransform);
        powerSpinImg.gameObject.SetActive(false);
        powerSpinImg.color = new Color32(255, 255, 255, 255);
        if (powerSpinMode == true)
        {
            // The power value starts at 1 for the first sprite, with 0 also mapped to it, so a
            // value of 3 selects sprite index 2.
            powerSpinImg.sprite = powerValSprite[powerSpinValue == 0 ? 0 : powerSpinValue - 1];
        }
        else
        {
            powerSpinImg.sprite = powerValSprite[0];
        }
        // The tweens return the badge to full scale, local y 0 and full alpha over 0.1 seconds.
        // They undo the shrink and drop left by ScalePowerModeOnSpin.
        LeanTween.scale(powerSpinImg.rectTransform, new Vector3(1f, 1f, 1f), 0.1f);
        LeanTween.moveLocalY(powerSpinImg.gameObject, 0f, 0.1f);
        LeanTween.alpha(powerSpinImg.gameObject, 1f, 0.1f);


        if (Aptitude.GameController.Instance.playerBonus)
        {
            if (powerSpinMode == true)
            {
                powerSpinImg.gameObject.SetActive(true);
            }
        }
        else
        {
            powerSpinImg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Prepares the same sprite choice as ShowPowerModeOnSpin, but leaves the badge hidden while it
    /// shrinks to 0.4 scale and moves to local y -40 over 0.3 seconds.
    /// </summary>
    public void ScalePowerModeOnSpin(int powerSpinValue, bool powerSpinMode)
    {
        LeanTween.cancel(powerSpinImg.rectTransform);
        powerSpinImg.gameObject.SetActive(false);
        if (powerSpinMode == true)
        {
            powerSpinImg.sprite = powerValSprite[powerSpinValue == 0 ? 0 : powerSpinValue - 1];
        }
        else
        {
            powerSpinImg.sprite = powerValSprite[0];
        }
        LeanTween.cancel(powerSpinImg.rectTransform);
        powerSpinImg.color = new Color(255, 255, 255, 255);
        powerSpinImg.gameObject.SetActive(false);
        LeanTween.scale(powerSpinImg.GetComponent<RectTransform>(), new Vector3(0.4f, 0.4f, 0.4f), 0.3f);
        LeanTween.moveLocal(powerSpinImg.gameObject, new Vector3(0, -40f, 0), 0.3f);
    }

    void OnDestroy()
    {
        // The spawned particle object is destroyed along with this component.
        if (null != coinPS)
        {
            Destroy(coinPS.gameObject);
        }
    }
}
