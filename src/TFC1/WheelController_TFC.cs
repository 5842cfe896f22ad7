using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TFC1
{
    /// <summary>
    /// The wheel of the game. StartSpin turns the wheel for spinTime seconds, easing out onto the
    /// lucky number's segment, and then hands back to the game through GameTFC.SpinComplete.
    /// segments lists the numbers clockwise from the pointer; a number that is not listed stops at
    /// 0 degrees.
    /// </summary>
    public class WheelController_TFC : MonoBehaviour
    {
        public Transform wheel;
        public string[] segments;
        public float spinTime = 4f;
        public int fullTurns = 5;
        [Space]
        public Highlight_TFC highlight;
        [Space]
        public Image powerSpinImg;
        public Sprite[] powerValSprite;
        public ParticleSystem coinPS;

        private bool lastPowerSpin;
        private int lastPowerValue;
        private IEnumerator spinCo;

        private GameTFC gameS { get { return GetComponentInParent<GameTFC>(); } }

        public void Reset()
        {
            StopSpin();
            ResetWheelComponents();
            highlight.ResetResult();
            lastPowerSpin = false;
            lastPowerValue = 0;
            powerSpinImg.gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides the coin effect. A spin in progress goes on.
        /// </summary>
        public void ResetWheelComponents()
        {
            coinPS.Stop();
            coinPS.gameObject.SetActive(false);
        }

        /// <summary>
        /// Stops a spin in progress, so that the game is not called back once it has stopped.
        /// </summary>
        public void RemoveListeners()
        {
            StopSpin();
        }

        public void ThrowCoins()
        {
            coinPS.gameObject.SetActive(true);
            coinPS.Play();
            gameS.PlayMusic(Music.COIN_ANIMATION);
        }

        /// <summary>
        /// While betting, the badge shows the multiplier of the last spin if it was a bonus spin and
        /// the player has the bonus.
        /// </summary>
        public void ShowBonusOnReset()
        {
            ShowBonus(lastPowerSpin, lastPowerValue);
        }

        public void StartSpin(string winNum, bool powerSpinMode, int powerSpinValue)
        {
            lastPowerSpin = powerSpinMode;
            lastPowerValue = powerSpinValue;
            ShowBonus(powerSpinMode, powerSpinValue);

            StopSpin();
            gameS.audioManager.StartWheelSpin();
            spinCo = Spin(winNum);
            StartCoroutine(spinCo);
        }

        /// <summary>
        /// Puts the wheel at rest on the number and gives it to the highlight.
        /// </summary>
        public void SetWinPos(string luckyNo)
        {
            wheel.eulerAngles = new Vector3(0f, 0f, AngleOf(luckyNo));
            highlight.luckyNo = luckyNo;
        }

        private IEnumerator Spin(string winNum)
        {
            float startAngle = wheel.eulerAngles.z;
            float rest = (AngleOf(winNum) - startAngle) % 360f;
            if (rest < 0f)
            {
                rest += 360f;
            }
            float travel = 360f * fullTurns + rest;
            float timer = 0f;
            while (timer < spinTime)
            {
                // Eases out: fast at the start, slowing to a stop on the segment.
                float t = timer / spinTime;
                float eased = 1f - (1f - t) * (1f - t);
                wheel.eulerAngles = new Vector3(0f, 0f, startAngle + travel * eased);
                timer += Time.deltaTime;
                yield return null;
            }
            spinCo = null;
            gameS.audioManager.StopWheelSpin();
            SetWinPos(winNum);
            gameS.SpinComplete();
        }

        private void StopSpin()
        {
            if (spinCo != null)
            {
                StopCoroutine(spinCo);
                spinCo = null;
                gameS.audioManager.StopWheelSpin();
            }
        }

        private float AngleOf(string luckyNo)
        {
            int index = segments == null ? -1 : Array.IndexOf(segments, luckyNo);
            if (index < 0)
            {
                return 0f;
            }
            return index * 360f / segments.Length;
        }

        /// <summary>
        /// Sprites are indexed by multiplier minus one; a multiplier without a sprite shows none.
        /// </summary>
        private void ShowBonus(bool powerSpinMode, int powerSpinValue)
        {
            int index = powerSpinValue - 1;
            bool show = powerSpinMode && powerSpinValue > 1 && Aptitude.GameController.Instance.playerBonus
                && powerValSprite != null && index < powerValSprite.Length;
            if (show)
            {
                powerSpinImg.sprite = powerValSprite[index];
            }
            powerSpinImg.gameObject.SetActive(show);
        }
    }
}
