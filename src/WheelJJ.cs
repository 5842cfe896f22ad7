/*
 * Drives the centre wheel's visuals. It plays Animator states on the wheel, fires a coin particle
 * burst, and animates a power-spin badge image while placing the UIManager's ResultJJ transform.
 * Awake creates the coin particle object under centerWheel and hides the badge; ThrowCoins and
 * ShowPowerModeOnReset then use that object. ShowPowerModeOnSpin pops the badge to full scale and
 * slides it by an offset chosen per game type. ScalePowerModeOnSpin then shrinks the badge to half
 * scale and moves it again, and CancelTweens stops these tweens and returns the badge to a hidden,
 * half-scale rest state at the origin.
 */
using Aptitude;
using UnityEngine;
using UnityEngine.UI;

public class WheelJJ : MonoBehaviour
{

    public ParticleSystem centreWheelHit { get; set; }
    public ParticleSystem coinPS { get; set; }

    /// <summary>
    /// Sprite index rule used by both spin methods: power mode uses index powerSpinValue - 1, with
    /// 0 clamped to index 0, and non-power mode always uses index 0. For example, value 3 gives
    /// index 2, while values 0 and 1 both give index 0. The array therefore needs at least
    /// powerSpinValue entries.
    /// </summary>
    public Sprite[] powerValSprite;

    public GameObject centerWheel;

    private bool firstRun;

    public GameObject coinPSPrefab;

    public Image powerSpinImg;

    public Animator animator;

    private bool prevSpinMode;
    private int prevSpinValue;
    void Awake()
    {
        // animator is always read from centerWheel here, replacing any value assigned in the
        // Inspector before Awake.
        animator = centerWheel.GetComponent<Animator>();
        firstRun = true;
        // The coin effect is a separate instance kept inactive until ThrowCoins, so it does not
        // play on load.
        coinPS = Instantiate(coinPSPrefab).GetComponent<ParticleSystem>();
        coinPS.gameObject.SetActive(false);
        // Parenting under centerWheel and zeroing the local position make the burst appear at the
        // wheel's centre, at 0.66 of the wheel's scale.
        coinPS.transform.SetParent(centerWheel.transform);
        coinPS.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        coinPS.transform.localScale = new Vector3(0.66f, 0.66f, 0.66f);
        powerSpinImg.gameObject.SetActive(false);
        animator.Play("idle");
    }

    public void StartCenterWheelRotation(string clip)
    {
        // A fade duration of 0 switches to the clip at once, without blending from the current
        // state.
        animator.CrossFade(clip, 0);
    }

    public void StopCenterWheelRotation(string clip)
    {
        animator.Play(clip);
    }

    public void CancelTweens()
    {
        // ResultJJ must have at least two children, each carrying an Image, or the lookups below
        // fail.
        LeanTween.cancel(UIManager.Instance.ResultJJ.GetChild(0).gameObject);
        LeanTween.cancel(UIManager.Instance.ResultJJ.GetChild(1).gameObject);
        var img1 = UIManager.Instance.ResultJJ.GetChild(0).GetComponent<Image>();
        var img2 = UIManager.Instance.ResultJJ.GetChild(1).GetComponent<Image>();
        img1.color = new Color(255, 255, 255, 255);
        img2.color = new Color(255, 255, 255, 255);

        powerSpinImg.gameObject.SetActive(false);
        powerSpinImg.color = new Color(255, 255, 255, 255);
        // The position and scale are reset after the cancel, so a stopped tween cannot leave the
        // badge partway through a move.
        LeanTween.cancel(powerSpinImg.GetComponent<RectTransform>());
        powerSpinImg.transform.localPosition = new Vector3(0, 0, 0);
        powerSpinImg.transform.localScale = new Vector3(.5f, .5f, 1f);
    }

    public void ThrowCoins()
    {
        coinPS.gameObject.SetActive(true);
        coinPS.Play();
        AudioManager.Instance.PlayEffects(Effects.COIN_ANIMATION);
    }


    public void ShowPowerModeBeforeSpin(int powerSpinValue, bool powerSpinMode)
    {
    }

    public void ShowPowerModeAfterSpin(int powerSpinValue, bool powerSpinMode)
    {
    }

    public void ShowPowerModeOnReset(int powerSpinValue, bool powerSpinMode)
    {
        coinPS.gameObject.SetActive(false);
    }


    public void ShowPowerModeOnSpin(bool powerSpinMode, int powerSpinValue)
    {
        GameUtils.PowerSpinType powerSpinType = GameUtils.PowerSpinType.NONE;



        // Stopping earlier tweens on the badge first keeps a leftover shrink or move from running
        // against the pop-in below.
        LeanTween.cancel(powerSpinImg.rectTransform);
        powerSpinImg.color = new Color32(255, 255, 255, 255);

        if (powerSpinMode)
        {
            powerSpinImg.sprite = powerValSprite[powerSpinValue == 0 ? 0 : powerSpinValue - 1];
        }
        else
        {
            powerSpinType = GameUtils.PowerSpinType.N;
            powerSpinImg.sprite = powerValSprite[0];
        }

        // The scale is set to 1 before the scale tween starts, so the badge jumps to full size
        // even if it was left at 0.5.
        powerSpinImg.transform.localScale = new Vector3(1f, 1f, 1f);
        LeanTween.scale(powerSpinImg.rectTransform, new Vector3(1f, 1f, 1f), 0.1f);
        // The vertical offset depends on the game type; any type not listed here, such as ABC1,
        // keeps its current position.
        switch (UIManager.Instance.gameType)
        {
            case GameUtils.GameType.GameJJ1:
            case GameUtils.GameType.Game16C:
                LeanTween.moveLocalY(powerSpinImg.gameObject, -25, 0.1f);
                break;
            case GameUtils.GameType.GameJJ2:
                LeanTween.moveLocalY(powerSpinImg.gameObject, -55, 0.1f);
                break;
            case GameUtils.GameType.Game52C:
                LeanTween.moveLocalY(powerSpinImg.gameObject, 25, 0.1f);
                break;
        }
        LeanTween.alpha(powerSpinImg.gameObject, 1f, 0.1f);

        // The badge is shown only when both playerBonus and powerSpinMode are true. If playerBonus
        // is true but the mode is off, the badge's active state stays as it was.
        if (Aptitude.GameController.Instance.playerBonus)
        {
            if (powerSpinMode)
            {
                powerSpinImg.gameObject.SetActive(true);
            }
        }
        else
        {
            powerSpinImg.gameObject.SetActive(false);
        }
    }

    public void ScalePowerModeOnSpin(int powerSpinValue, bool powerSpinMode)
    {
        prevSpinMode = powerSpinMode;
        prevSpinValue = powerSpinValue;

        // This cancels the pop-in from ShowPowerModeOnSpin so that the shrink below starts from
        // the badge's current state.
        LeanTween.cancel(powerSpinImg.rectTransform);

        if (powerSpinMode)
        {
            //Power spin mode
            powerSpinImg.sprite = powerValSprite[powerSpinValue == 0 ? 0 : powerSpinValue - 1];

            switch (UIManager.Instance.gameType)
            {
                case GameUtils.GameType.GameJJ1:
                case GameUtils.GameType.Game16C:
                    // In power mode, JJ2 places ResultJJ at (1.5, 12), where the non-power branch
                    // uses (0, 0). JJ1, 16C and 52C use (0, -40) in both modes.
                    UIManager.Instance.ResultJJ.localPosition = new Vector3(0, -40);
                    break;
                case GameUtils.GameType.GameJJ2:
                    UIManager.Instance.ResultJJ.localPosition = new Vector3(1.5f, 12);
                    break;
                case GameUtils.GameType.Game52C:
                    UIManager.Instance.ResultJJ.localPosition = new Vector3(0, -40);
                    break;
                case GameUtils.GameType.ABC1:
                    break;
                case GameUtils.GameType.TFC1:
                    break;
            }
        }
        else
        {
            powerSpinImg.sprite = powerValSprite[0];

            switch (UIManager.Instance.gameType)
            {
                case GameUtils.GameType.ABC1:
                    break;
                case GameUtils.GameType.TFC1:
                    break;
                case GameUtils.GameType.GameJJ1:
                case GameUtils.GameType.Game16C:
                    UIManager.Instance.ResultJJ.localPosition = new Vector3(0, -40);
                    break;
                case GameUtils.GameType.GameJJ2:
                    UIManager.Instance.ResultJJ.localPosition = new Vector3(0, 0);
                    break;
                case GameUtils.GameType.Game52C:
                    UIManager.Instance.ResultJJ.localPosition = new Vector3(0, -40);
                    break;
            }
        }

        // The same visibility rule as in ShowPowerModeOnSpin applies here; the ResultJJ placement
        // is applied again after the badge is shown.
        if (Aptitude.GameController.Instance.playerBonus)
        {
            if (powerSpinMode)
            {
                powerSpinImg.gameObject.SetActive(true);
                switch (UIManager.Instance.gameType)
                {
                    case GameUtils.GameType.ABC1:
                        break;
                    case GameUtils.GameType.TFC1:
                        break;
                    case GameUtils.GameType.GameJJ1:
                    case GameUtils.GameType.Game16C:
                        UIManager.Instance.ResultJJ.localPosition = new Vector3(0, -40);
                        break;
                    case GameUtils.GameType.GameJJ2:
                        UIManager.Instance.ResultJJ.localPosition = new Vector3(1.5f, 12);
                        break;
                    case GameUtils.GameType.Game52C:
                        UIManager.Instance.ResultJJ.localPosition = new Vector3(0, -40);
                        break;
                }
            }
        }
        else
        {
            powerSpinImg.gameObject.SetActive(false);

            switch (UIManager.Instance.gameType)
            {
                case GameUtils.GameType.ABC1:
                    break;
                case GameUtils.GameType.TFC1:
                    break;
                case GameUtils.GameType.GameJJ1:
                case GameUtils.GameType.Game16C:
                    UIManager.Instance.ResultJJ.localPosition = new Vector3(0, -40);
                    break;
                case GameUtils.GameType.GameJJ2:
                    UIManager.Instance.ResultJJ.localPosition = new Vector3(0, 0);
                    break;
                case GameUtils.GameType.Game52C:
                    UIManager.Instance.ResultJJ.localPosition = new Vector3(0, -40);
                    break;
            }
        }

        LeanTween.cancel(powerSpinImg.rectTransform);
        powerSpinImg.color = new Color(255, 255, 255, 255f);
        // The badge shrinks to half size over 0.3 seconds, which matches the 0.5 rest scale that
        // CancelTweens restores.
        LeanTween.scale(powerSpinImg.GetComponent<RectTransform>(), new Vector3(.5f, .5f, .5f), .3f);
        // The final resting offsets differ by game type: -95 for JJ1 and 16C, -55 for JJ2, and -45
        // for 52C. Other types are left unmoved.
        switch (UIManager.Instance.gameType)
        {
            case GameUtils.GameType.GameJJ1:
            case GameUtils.GameType.Game16C:
                LeanTween.moveLocal(powerSpinImg.gameObject, new Vector3(0, -95, 0), 0.3f);
                break;
            case GameUtils.GameType.GameJJ2:
                LeanTween.moveLocal(powerSpinImg.gameObject, new Vector3(0, -55, 0), 0.3f);
                break;
            case GameUtils.GameType.Game52C:
                LeanTween.moveLocal(powerSpinImg.gameObject, new Vector3(0, -45, 0), 0.3f);
                break;
        }
    }

    void OnDestroy()
    {
        // The coin object from Awake is a separate instance, so it is destroyed here along with
        // this component. The null check covers the case where it is already gone.
        if (coinPS != null)
        {
            Destroy(coinPS.gameObject);
        }
    }
}
