using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace HR1
{
    /// <summary>
    /// The race track. StartCountDown counts the last three seconds of the round, and StartRace
    /// runs the horses along the track for raceTime seconds with the lucky horse crossing the line
    /// first, shows it in resultObj and hands back to the game through GameTez.SpinComplete.
    /// </summary>
    public class TrackController : MonoBehaviour
    {
        public Horse[] horses;
        public Image resultObj;
        public Text countDownTxt;
        [Space]
        public float trackLength = 600f;
        public float raceTime = 6f;

        private Vector3[] startPositions;

        private GameTez gameS { get { return GetComponentInParent<GameTez>(); } }

        /// <summary>
        /// Stops a race or countdown in progress and puts the horses back on the start line.
        /// </summary>
        public void Reset()
        {
            StopAllCoroutines();
            SaveStartPositions();
            for (int i = 0; i < horses.Length; i++)
            {
                horses[i].transform.localPosition = startPositions[i];
            }
            resultObj.gameObject.SetActive(false);
            countDownTxt.gameObject.SetActive(false);
        }

        public void StartCountDown()
        {
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(CountDown());
            }
        }

        /// <summary>
        /// The lucky number is the winner's number, 1-based as in GameTez: "1" is horses[0].
        /// </summary>
        public void StartRace(string winNum)
        {
            StopAllCoroutines();
            SaveStartPositions();
            countDownTxt.gameObject.SetActive(false);
            resultObj.gameObject.SetActive(false);
            StartCoroutine(Race(int.Parse(winNum) - 1));
        }

        private IEnumerator CountDown()
        {
            countDownTxt.gameObject.SetActive(true);
            for (int i = 3; i > 0; i--)
            {
                countDownTxt.text = i.ToString();
                gameS.PlayMusic(Music.COUNTDOWN);
                yield return new WaitForSeconds(1f);
            }
            countDownTxt.gameObject.SetActive(false);
        }

        private IEnumerator Race(int winner)
        {
            // The winner takes raceTime to reach the line; every other horse is slower, so it is
            // still short of the line when the race ends.
            float[] finishTimes = new float[horses.Length];
            for (int i = 0; i < horses.Length; i++)
            {
                finishTimes[i] = i == winner ? raceTime : raceTime * UnityEngine.Random.Range(1.05f, 1.3f);
            }

            gameS.audioManager.StartWheelSpin();
            float timer = 0f;
            while (timer < raceTime)
            {
                timer += Time.deltaTime;
                for (int i = 0; i < horses.Length; i++)
                {
                    float run = finishTimes[i] > 0f ? timer / finishTimes[i] : 1f;
                    if (run > 1f)
                    {
                        run = 1f;
                    }
                    Vector3 start = startPositions[i];
                    horses[i].transform.localPosition = new Vector3(start.x + trackLength * run, start.y, start.z);
                }
                yield return null;
            }
            gameS.audioManager.StopWheelSpin();

            if (winner >= 0 && winner < horses.Length)
            {
                resultObj.sprite = horses[winner].horseData.horsePhoto;
            }
            resultObj.gameObject.SetActive(true);
            gameS.SpinComplete();
        }

        /// <summary>
        /// The horses' places when the track is first used are their start line.
        /// </summary>
        private void SaveStartPositions()
        {
            if (startPositions != null && startPositions.Length == horses.Length)
            {
                return;
            }
            startPositions = new Vector3[horses.Length];
            for (int i = 0; i < horses.Length; i++)
            {
                startPositions[i] = horses[i].transform.localPosition;
            }
        }
    }
}
