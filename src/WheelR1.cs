/*
 * Plays one roulette round as a coroutine driven by a BallR component. SpinWheelSeq1 starts
 * startRotation, which sets the wheel turning and launches the ball from ballStartPos under the
 * wheel. The ball gets three successively smaller parameter sets, 3, 3 and 2 seconds apart, and
 * the coroutine then waits until it reaches the result's placeholder. Finally it plays a win or
 * no-win effect, shows the win dialog when totalWon is positive, seats the ball in the pocket and
 * slows the wheel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WheelR1 : MonoBehaviour
{
    public Transform[] placeHolders;
    public BallR ball;
    public Transform ballStartPos;
    public int target;
    public GameObject wheelImage;
    public int[] numbers = { 0, 28, 9, 26, 30, 11, 7, 20, 32, 17, 5, 22, 34, 15, 3, 24, 36, 13, 1, 37, 27, 10, 25, 29, 12, 8, 19, 31, 18, 6, 21, 33, 16, 4, 23, 35, 14, 2 };
    public float distance;

    public void StartWheelSpin(int speed)
    {

        // Copies the wheel's rotation to the image first so both start aligned; speed is seconds
        // per turn.
        wheelImage.transform.rotation = transform.rotation;
        LeanTween.rotateAroundLocal(gameObject, Vector3.back, 360, speed).setLoopType(LeanTweenType.animationCurve);
        LeanTween.rotateAroundLocal(wheelImage, Vector3.back, 360, speed).setLoopType(LeanTweenType.animationCurve);
    }
    public void StopWheelSpin()
    {
        ball.gameObject.SetActive(false);
        LeanTween.cancel(gameObject);
        LeanTween.cancel(wheelImage);
    }

    public void ResetWheel()
    {
    }

    public void SpinWheelSeq1(string luckyNo, int totalWon)
    {
        StartCoroutine(startRotation(luckyNo, totalWon));
    }

    IEnumerator startRotation(string luckyNo, int totalWon)
    {
        StartWheelSpin(2);


        int lucky = int.Parse(luckyNo);
        // placeHolders is indexed by the result's value; a value outside its range throws here,
        // before the ball moves.
        Transform target_T = placeHolders[lucky];
        ball.transform.position = ballStartPos.position;
        ball.gameObject.SetActive(true);
        ball.transform.SetParent(transform);
        ball.enabled =true;
        ball.SetballParameters(200,200,10);
        ball.gameObject.SetActive(true);
        yield return new WaitForSeconds(3);

        ball.SetballParameters(155, 155, 7);
        yield return new WaitForSeconds(3);

        ball.SetballParameters(130, 130, 5);
        yield return new WaitForSeconds(2);
        distance = Vector3.Distance(target_T.position, ball.transform.position);
        // Polls every frame until the ball is within 0.2 world units of the pocket; distance is a
        // public field, shown in the inspector.
        while(distance > 0.2)
        {
            distance = Vector3.Distance(target_T.position, ball.transform.position);
            yield return null;
        }
       
        if (totalWon > 0)
        {
            AudioManager.Instance.PlayEffects(Effects.WIN_R);
            // Fixed-point format, so 150 shows as "150.00" under a culture with two decimal
            // digits.
            UIManager.Instance.game.GetComponent<GameR>().ShowWindialog(totalWon.ToString("F"));
        }
        else
        {
            AudioManager.Instance.PlayEffects(Effects.NO_WIN_R);

        }


        Debug.Log("Distance between ball and target "+ Vector3.Distance(target_T.position, ball.transform.position));
        // Parenting to the pocket and disabling BallR stops the ball's own motion; it then sits at
        // the pocket origin and turns with the wheel, which drops to a five-second turn.
        ball.transform.SetParent(target_T);
        ball.enabled = false;
        ball.transform.localPosition = Vector3.zero;
        StartWheelSpin(5);

    }

}
