/*
 * Controls the double-chance center wheel: its animator clips, a coin particle effect and a power
 * spin image. Awake creates the coin effect under the wheel and starts the "DoubleChance" clip.
 * Start and stop calls cross-fade other clips and clear firstRun, so a reset replays
 * "DoubleChance" only before the first spin. Spin, after-spin and scale calls cancel the power
 * image's running tweens before starting new ones. The image is shown only when the player has a
 * bonus and power mode is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class WheelDC : MonoBehaviour {

	public GameObject centerWheel;	
	public Sprite[] powerValSprite;
	public Image powerSpinImg;
    public GameObject coinPSPrefab;
    private bool previousPowerSpin;
    private int previousPowerValue;
    public bool firstRun;

    /// <summary>
    /// Created and owned by this wheel; OnDestroy destroys it.
    /// </summary>
    public ParticleSystem coinPS { get; set; }

    void Awake()
    {
        firstRun = true;
        Animator centerWheelAnim = centerWheel.GetComponent<Animator>();
        // The effect starts hidden at the wheel center at 0.66 scale and shows only when
        // ThrowCoins runs.
        coinPS = Instantiate(coinPSPrefab).GetComponent<ParticleSystem>();
        coinPS.gameObject.SetActive(false);
        coinPS.transform.SetParent(centerWheel.transform);
        coinPS.transform.localPosition = new Vector3(0, 0, 0);
        coinPS.transform.localScale = new Vector3(0.66f, 0.66f, 0.66f);        
        centerWheelAnim.Play("DoubleChance");
    }

    public void StartCenterWheelRotation(string clip)
    {       
        // Once false, ShowPowerModeOnReset no longer replays the "DoubleChance" clip.
        firstRun = false;
        centerWheel.SetActive(true);            
        Animator centerWheelAnim = centerWheel.GetComponent<Animator>();       
        // A zero fade length switches clips at once.
        centerWheelAnim.CrossFade(clip, 0f);	
	}	

    public void StopCenterWheelRotation(string clip)
    {
        Animator centerWheelAnim = centerWheel.GetComponent<Animator>();        
        centerWheelAnim.CrossFade(clip, 0f);
    }   

    public void Reset()
    {
    }


    public void CancelTweens()
    {
        powerSpinImg.gameObject.SetActive(false);
        // The wheel's first child must carry an Image. Its tweens are cancelled first, so the
        // 0.3-second fade to alpha 0 is not overridden.
        Image doublyChance = centerWheel.transform.GetChild(0).GetComponent<Image>();
        LeanTween.cancel(doublyChance.GetComponent<RectTransform>());
        LeanTween.alpha(doublyChance.GetComponent<RectTransform>(), 0, 0.3f);
    }

    public void ThrowCoins()
    {
        coinPS.gameObject.SetActive(true);
        coinPS.Play();
        AudioManager.Instance.PlayEffects(Effects.COIN_ANIMATION);
    }    

    public void ShowPowerModeBeforeSpin(int powerSpinValue, bool powerSpinMode)
    {
        if (powerSpinMode)
        {
        }
        else
        {
            powerSpinImg.gameObject.SetActive(false);                     
        }       
    }

    public void ShowPowerModeAfterSpin(int powerSpinValue, bool powerSpinMode)
    {        
        // Cancelling both targets first keeps a running move or fade from overriding the placement
        // below.
        LeanTween.cancel(powerSpinImg.GetComponent<RectTransform>());
        LeanTween.cancel(UIManager.Instance.GetResultTxt().gameObject);

        if (Aptitude.GameController.Instance.playerBonus)
        {
            if (powerSpinMode)
            {                
                powerSpinImg.gameObject.SetActive(true);
                powerSpinImg.color = new Color32(255, 255, 255, 255);
            }

            UIManager.Instance.GetResultTxt().gameObject.SetActive(true);
            UIManager.Instance.GetResultTxt().transform.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            powerSpinImg.gameObject.SetActive(false);
            UIManager.Instance.GetResultTxt().transform.localPosition = new Vector3(0, 0, 0);
        }
    }

    public void ShowPowerModeOnReset(int powerSpinValue, bool powerSpinMode)
    {           
        coinPS.gameObject.SetActive(false);

        if (!firstRun)
        {   
        }
        else
        {
            centerWheel.GetComponent<Animator>().Play("DoubleChance");
        }
    }

    public void ShowPowerModeOnSpin(int powerSpinValue, bool powerSpinMode)
    {      
        // Records the last mode and value passed to a spin.
        previousPowerSpin = powerSpinMode;
        previousPowerValue = powerSpinValue;
        LeanTween.cancel(powerSpinImg.rectTransform);    

        powerSpinImg.gameObject.SetActive(false);
        powerSpinImg.color = new Color32(255, 255, 255, 255);

        LeanTween.cancel(UIManager.Instance.GetResultTxt().gameObject);

        if (Aptitude.GameController.Instance.playerBonus)
        {          
            UIManager.Instance.GetResultTxt().transform.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            UIManager.Instance.GetResultTxt().transform.localPosition = new Vector3(0, 0, 0);
        }
        
        if (powerSpinMode)
        {
            // Values 0 and 1 both map to the first sprite, and 3 maps to index 2. A value above
            // the array length throws.
            powerSpinImg.sprite = powerValSprite[powerSpinValue == 0 ? 0 : powerSpinValue - 1];
        }
        else
        {
            powerSpinImg.sprite = powerValSprite[0];
        }

        // These 0.1-second tweens bring the image back to full size, y 0 and full alpha, reversing
        // the shrink in ScalePowerModeOnSpin.
        LeanTween.scale(powerSpinImg.rectTransform, new Vector3(1f, 1f, 1f), 0.1f);
        LeanTween.moveLocalY(powerSpinImg.gameObject, 0, 0.1f);
        LeanTween.alpha(powerSpinImg.gameObject, 1, 0.1f);

        // The image stays hidden unless both the player bonus and power mode are on.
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
        LeanTween.cancel(powerSpinImg.rectTransform);

        powerSpinImg.color = new Color(255, 255, 255, 255);

        if (powerSpinMode)    
        {
            powerSpinImg.sprite = powerValSprite[powerSpinValue == 0 ? 0 : powerSpinValue - 1];
        }
        else
        {
            powerSpinImg.sprite = powerValSprite[0];
        }     

        // Shrinks the image to 0.4 scale while moving it to y -40, both over 0.3 seconds.
        LeanTween.scale(powerSpinImg.GetComponent<RectTransform>(), new Vector3(0.4f, 0.4f, 0.4f), 0.3f);
        LeanTween.moveLocal(powerSpinImg.gameObject, new Vector3(0, -40, 0), 0.3f).setOnComplete(() =>
        {            
            LeanTween.cancel(powerSpinImg.GetComponent<RectTransform>());            
        });
    }

    void OnDestroy()
    {
        Debug.Log("wheel ps destroyed");
        // The particle object was created separately in Awake, so it is destroyed here if it still
        // exists.
        if(coinPS != null)
        {
            Destroy(coinPS.gameObject);
        }
    }
}
