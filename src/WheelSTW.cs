/*
 * Drives the power-spin display of a wheel: Awake builds a coin particle effect under the center
 * wheel and hides its animated child; ShowPowerModeOnSpin shows the multiplier sprite and starts
 * endless pulsing of it and the result text; ScalePowerModeOnSpin shrinks and moves the sprite
 * down; ShowPowerModeAfterSpin sets its final place. The sprite is shown only when
 * GameController's playerBonus and the power-spin mode are both set.
 */
using UnityEngine;
using UnityEngine.UI;
using Aptitude;

public class WheelSTW : MonoBehaviour {

	public GameObject centerWheel;
	public Sprite[] powerValSprite;

	public Image powerSpinImg;
	public bool firstRun;

    public UnityEngine.ParticleSystem coinPS { get; set; }
    public GameObject coinPSPrefab;
    private bool previousPowerSpin;
    private int previousPowerValue;

    void Awake()
    {

        firstRun = true;

        // The effect stays inactive, centered on the center wheel at 0.66 scale, until ThrowCoins
        // turns it on.
        coinPS = Instantiate(coinPSPrefab).GetComponent<ParticleSystem>();
        coinPS.gameObject.SetActive(false);
        coinPS.transform.SetParent(centerWheel.transform);
        coinPS.transform.localPosition = new Vector3(0, 0, 0);
        coinPS.transform.localScale = new Vector3(0.66f, 0.66f, 0.66f);
        centerWheel.transform.GetChild(0).GetComponent<Animator>().enabled = false;
        centerWheel.transform.GetChild(0).gameObject.SetActive(false);
	}


	public void StartCenterWheelRotation (string clip) {

        firstRun = false;
	}

	/// <summary>
	/// Repeats Awake's step of disabling and hiding the center wheel's first child.
	/// </summary>
	public void StopCenterWheelRotation(string clip){

		Animator animator = centerWheel.transform.GetChild (0).GetComponent<Animator>();
		animator.enabled = false;
		centerWheel.transform.GetChild (0).gameObject.SetActive(false);
	}


	public void Reset(){
	}

	public void ShowPowerModeBeforeSpin(int powerSpinValue, bool powerSpinMode){
	}

	public void CancelTweens(){
		
		// Only the image's tweens stop here; the result text's pulse keeps running.
		LeanTween.cancel (powerSpinImg.gameObject);
		powerSpinImg.gameObject.SetActive (false);
	}
    public void ThrowCoins()
    {
        coinPS.gameObject.SetActive(true);
        coinPS.Play();
        AudioManager.Instance.PlayEffects(Effects.COIN_ANIMATION);
    }

    public void ShowPowerModeAfterSpin(int powerSpinValue, bool powerSpinMode){

		// Close to the size and spot that ScalePowerModeOnSpin tweens toward.
		powerSpinImg.transform.localPosition = new Vector3 (5f, -125f, 0);
		powerSpinImg.transform.localScale = new Vector3 (0.3f, 0.3f, 0.3f);

		// With playerBonus on but power-spin mode off, visibility and text position are left as
		// they were.
		if (GameController.Instance.playerBonus) {

			if (powerSpinMode) {
				
				powerSpinImg.gameObject.SetActive (true);
				UIManager.Instance.GetResultTxt ().transform.localPosition = new Vector3 (5, -65, 0);
			}
		} else {
			powerSpinImg.gameObject.SetActive (false);
			UIManager.Instance.GetResultTxt ().transform.localPosition = new Vector3 (5f, -65f, 0f);
		}

		if (!powerSpinMode) {
			powerSpinImg.sprite = powerValSprite [0];
			return;
		}

		// Values 0 and 1 both map to sprite 0; 3 maps to index 2. Values above the array length
		// throw.
		powerSpinImg.sprite = powerValSprite [powerSpinValue == 0 ? 0 : powerSpinValue - 1];
	}

	public void ShowPowerModeOnReset(int powerSpinValue, bool powerSpinMode){
	}

	//needed for power spin
	public void ShowPowerModeOnSpin(int powerSpinValue, bool powerSpinMode){
      
        previousPowerSpin = powerSpinMode;
        previousPowerValue = powerSpinValue;
        powerSpinImg.transform.localPosition = new Vector3(5f, -65f, 0f);
        powerSpinImg.transform.localScale = new Vector3(1f, 1f, 1f);
        // Full opacity first, so the alpha ping-pong below starts from visible.
        powerSpinImg.color = new Color32(255, 255, 255, 255);

       
		powerSpinImg.sprite = powerValSprite[powerSpinValue == 0 ? 0 : powerSpinValue - 1];
		centerWheel.transform.GetChild (0).gameObject.SetActive (false);

		if (GameController.Instance.playerBonus) {			

			if (powerSpinMode) {
				powerSpinImg.gameObject.SetActive (true);							
			}

		} else {			
			powerSpinImg.gameObject.SetActive (false);			
		}

        powerSpinImg.color = new Color(255, 255, 255, 255);

		Animator centerWheelAnimation = centerWheel.transform.GetChild (0).GetComponent<Animator> ();
		centerWheelAnimation.StopPlayback ();
        // Cancelling first keeps repeated spins from stacking tweens on the result text.
        LeanTween.cancel(UIManager.Instance.GetResultTxt().gameObject);
        // int.MaxValue loops make both pulses run until cancelled.
        LeanTween.scale(UIManager.Instance.GetResultTxt().gameObject, new Vector3(0f,0f,0f),1f).setLoopPingPong(int.MaxValue);
        LeanTween.alpha(powerSpinImg.GetComponent<RectTransform>(), 0f, 1f).setLoopPingPong(int.MaxValue);
    }

	public void ScalePowerModeOnSpin(int powerSpinValue, bool powerSpinMode){

		if (GameController.Instance.playerBonus) {
			UIManager.Instance.GetResultTxt ().transform.localPosition = new Vector3 (5, -65, 0);
		} else {
			UIManager.Instance.GetResultTxt ().transform.localPosition = new Vector3 (5f, -65f, 0f);
		}

   		powerSpinImg.sprite = powerValSprite [powerSpinValue == 0 ? 0 : powerSpinValue - 1];
		// Stops tweens on the image, such as the alpha pulse, before the shrink-and-move.
		LeanTween.cancel (powerSpinImg.GetComponent<RectTransform>());
		LeanTween.scale (powerSpinImg.gameObject, new Vector3 (0.3f, 0.3f, 0.3f), 1f);
		LeanTween.moveLocal (powerSpinImg.gameObject, new Vector3 (0f, -125f, 0f), 1f);
    }

    void OnDestroy(){
	}

}
