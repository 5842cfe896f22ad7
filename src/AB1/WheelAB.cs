/*
 * Drives the wheel's centre animation, the power-spin badge and the win effects. firstRun is true
 * from Awake until StartCenterWheelRotation is first called. While it is true,
 * ShowPowerModeOnReset just replays "DoubleChance". ShowPowerModeOnSpin stores the spin's mode,
 * and ShowPowerModeOnReset reads it later to decide whether to pulse the badge and the result
 * text. ShowWinAnim shows confetti, and optionally the frame animation, then hides both after a
 * delay.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AB1
{
	public class WheelAB : MonoBehaviour
	{
		public GameObject centerWheel;
		public Sprite[] powerValSprite;
		
		public Image powerSpinImg;

		public ParticleSystem coinPS;

		public bool firstRun;

		public GameObject wheelFrameAnim;
		public GameObject winConfed;

		GameAB gameS {
			get { return GetComponentInParent<GameAB>(); }
		}

		void Awake(){
			firstRun = true;
			wheelFrameAnim.SetActive (false);
			winConfed.SetActive (false);
			Animator a = centerWheel.GetComponent<Animator>();
			a.Play("DoubleChance");
		}

		public void StartCenterWheelRotation(string clip){
			firstRun = false;
			centerWheel.SetActive (true);
			Animator a = centerWheel.GetComponent<Animator>();
			a.CrossFade(clip,0.0f);
		}
		/// <summary>
		/// Unlike StartCenterWheelRotation, this neither activates the wheel nor clears firstRun;
		/// it only switches the clip at once.
		/// </summary>
		public void StopCenterWheelRotation(string clip){
			Animator a = centerWheel.GetComponent<Animator>();
			a.CrossFade(clip,0.0f);
		}

		public void Reset(){
		}
		public void CancelTweens(){
			powerSpinImg.gameObject.SetActive (false);
			gameS.Result.text = string.Empty;
		}
		public void ThrowCoins(){
		}
		bool previousPowerSpin;
		int previousPowerValue;
		public void ShowPowerModeBeforeSpin(int powerSpinValue, bool powerSpinMode)
		{
			powerSpinImg.gameObject.SetActive (false);
		}
		public void ShowPowerModeAfterSpin(int powerSpinValue, bool powerSpinMode)
		{
			// Stops any pulsing left from ShowPowerModeOnReset before the badge is hidden and the
			// result text is put back at its spin position (-7, -3).
			LeanTween.cancel (powerSpinImg.gameObject.GetComponent<RectTransform>());
			LeanTween.cancel (gameS.Result.gameObject);
			powerSpinImg.gameObject.SetActive (false);
			gameS.Result.gameObject.SetActive (true);
				powerSpinImg.color = new Color32(255,255,255,255);
			gameS.Result.transform.localPosition = new Vector3 (-7, -3, 0);
		}
		public void ShowPowerModeOnReset(int powerSpinValue,bool powerSpinMode)
		{
			if(!firstRun)
			{
				// The pulse runs only if the last recorded spin was in power mode and the player
				// bonus is on now.
				if(previousPowerSpin && Aptitude.GameController.Instance.playerBonus)
				{
				powerSpinImg.gameObject.SetActive (true);
				powerSpinImg.transform.localPosition = new Vector3 (-3.44f, 0, 0);
				gameS.Result.transform.localPosition = new Vector3 (0, 0, 0);
					centerWheel.transform.GetChild (0).gameObject.SetActive(true);
					powerSpinImg.color = new Color (255, 255, 255, 0);
					powerSpinImg.transform.localScale = new Vector3 (1, 1, 1);
					LeanTween.cancel (powerSpinImg.gameObject.GetComponent<RectTransform>());
					LeanTween.cancel (gameS.Result.gameObject);
					// Loops effectively forever, scaling the result text down and back up, while
					// the badge below fades in and out from alpha 0.
					LeanTween.scale (gameS.Result.gameObject, new Vector3 (0, 0, 0), 1.0f).setLoopPingPong(int.MaxValue);

					LeanTween.alpha (powerSpinImg.gameObject.GetComponent<RectTransform>(), 1, 1).setLoopPingPong(int.MaxValue);
				}
			}
			else{
				centerWheel.GetComponent<Animator> ().Play ("DoubleChance");
			}
			
		}
		public void ShowPowerModeOnSpin(int powerSpinValue,bool powerSpinMode)
		{
			Debug.Log ("Show called");
			previousPowerSpin = powerSpinMode;
			previousPowerValue = powerSpinValue;

			LeanTween.cancel (powerSpinImg.rectTransform);
				powerSpinImg.gameObject.SetActive (false);
				powerSpinImg.color = new Color32(255,255,255,255);
			
			LeanTween.cancel (gameS.Result.gameObject);
			gameS.Result.transform.localScale = new Vector3 (1, 1, 1);
			if (powerSpinMode && Aptitude.GameController.Instance.playerBonus) {
					// Power values 0 and 1 both use sprite 0; value 3 uses sprite 2. The value
					// must not exceed powerValSprite.Length.
					powerSpinImg.sprite = powerValSprite [powerSpinValue == 0 ? 0 : powerSpinValue - 1];
					gameS.Result.transform.localPosition = new Vector3 (-7, -3, 0);
					powerSpinImg.gameObject.SetActive (true);
				} else {
					powerSpinImg.sprite = powerValSprite [0];
					gameS.Result.transform.localPosition = new Vector3 (-7, -3, 0);
					powerSpinImg.gameObject.SetActive (true);
			}
			// All three tweens last 0.1 s and bring the badge to full scale, local Y 0 and full
			// alpha. The badge is shown on both branches; only the sprite differs.
			LeanTween.scale(powerSpinImg.rectTransform,new Vector3(1,1,1),0.1f);
			LeanTween.moveLocalY (powerSpinImg.gameObject, 0.0f, 0.1f);
			LeanTween.alpha (powerSpinImg.gameObject, 1.0f, 0.1f);
		}

		public void ScalePowerModeOnSpin(int powerSpinValue,bool powerSpinMode)
		{
			LeanTween.cancel (powerSpinImg.rectTransform);
			powerSpinImg.color = new Color (255, 255, 255, 255);
			LeanTween.scale(powerSpinImg.gameObject.GetComponent<RectTransform>(),new Vector3(1, 1, 1),0.3f);
			// Moves the badge over 0.3 s to (-3.44, 0), the same spot ShowPowerModeOnReset uses,
			// then cancels any tweens still on it.
			LeanTween.moveLocal (powerSpinImg.gameObject,new Vector3 (-3.44f, 0, 0),0.3f).setOnComplete(()=>{
				
				LeanTween.cancel(powerSpinImg.gameObject.GetComponent<RectTransform>());
			});
		}
		void OnDestroy(){
			Debug.Log ("wheel ps destroyed");
		}

		internal void ShowWinAnim(bool v)
		{
			// The frame animation follows v; the confetti is shown on every call.
			if(v)
			wheelFrameAnim.SetActive (true);
		else
				wheelFrameAnim.SetActive (false);

			winConfed.SetActive (true);
			// Stopping before Play restarts the particles from the beginning even if they are
			// still running.
			winConfed.transform.GetChild (0).GetComponent<ParticleSystem> ().Stop ();
			winConfed.transform.GetChild (0).GetComponent<ParticleSystem> ().Play ();

			// Both effects hide 4 seconds after the last call; an earlier pending hide is cancelled.
			CancelInvoke ("HideWinAnim");
			Invoke ("HideWinAnim", 4.0f);
		}
		void HideWinAnim(){
			winConfed.SetActive (false);
			wheelFrameAnim.SetActive (false);
		}
	}
}
