/*
 * Turns a roulette wheel to a chosen slot and moves a ball into the pocket for a given result.
 * startRotation plays the ball back and forth along ballmovePath and then parents it to the
 * matching placeholder. Meanwhile SpinTheWheel eases the wheel's z rotation through several full
 * turns to a slot angle taken from gameItemNumber[temp]. startRotationImmediate skips both
 * animations, seating the ball and setting the wheel angle at once. Both rely on anglePerItem set
 * in Start, and on numbers and placeHolders sharing one index order.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System;

public class SpinWheelRoulette : MonoBehaviour
{
    public List<int> prize;

    public List<AnimationCurve> animationCurves;
    float anglePerItem;

    public int randomTime;

    public bool plus = true;

    int itemNumber;

    public int[] gameItemNumber;

    public int temp;

    float maxAngle;

    public float swNum;

    /// <summary>
    /// Labels in wheel order; the index of a label here is also the index into placeHolders for its
    /// pocket.
    /// </summary>
    string[] numbers = { "37", "27", "10", "25", "29", "12", "8", "19", "31", "18", "6", "21", "33", "16", "4", "23", "35", "14", "2", "0", "28", "9", "26", "30", "11", "7", "20", "32", "17", "5", "22", "34", "15", "3", "24", "36", "13", "1" };

    public Transform[] placeHolders;

    public Transform ball;

    public Transform[] ballmovePath;

    // Start is called before the first frame update

    void Start()
    {
        ball.gameObject.SetActive(false);
        // The division is done in integers before the float is stored, so 36 prizes give 10 and 40
        // give 9; an empty prize list throws here.
        anglePerItem = 360 / prize.Count;
    }

    public void startRotation(string number, int wheelIndex)
    {
        try
        {
            // A result of "37" skips the whole animation and leaves the wheel and ball as they
            // are.
            if (number != "37")
            {
                List<Vector3> tempPoints = new List<Vector3>();
                ball.SetParent(transform.parent);
                ball.SetSiblingIndex(1);
                int winNumberIndex = 0;

                // Matches by numeric value, so "07" matches "7"; a value not in the table leaves
                // index 0, and a non-numeric string throws and is logged by the catch below.
                for (int i = 0; i < numbers.Length; i++)
                {
                    if (int.Parse(numbers[i]) == int.Parse(number))
                    {
                        winNumberIndex = i;
                    }
                }

                // The points run from the last path transform back to the first and then out
                // again, so one pass goes there and back. They are local positions, which is why
                // the ball is first moved under the wheel's parent.
                for (int i = ballmovePath.Length - 1; i > -1; i--)
                {
                    tempPoints.Add(ballmovePath[i].localPosition);
                }

                for (int i = 0; i < ballmovePath.Length; i++)
                {
                    tempPoints.Add(ballmovePath[i].localPosition);
                }

                Debug.Log(number + " " + tempPoints.Count + " " + gameObject.name);
                Vector3[] vectorPoints = tempPoints.ToArray();

                LTBezierPath ltbPath = new LTBezierPath(vectorPoints);


                ball.gameObject.SetActive(true);
                // Five one-second repeats, then the ball is attached to the winning pocket and
                // slid to its local origin over a second, so it turns with the wheel from then on.
                LeanTween.moveLocal(ball.gameObject, ltbPath.pts, 1f).setOrientToPath(false).setRepeat(5).setOnComplete(() =>
                {
                    Debug.Log("Ball Spin Done");
                    LeanTween.cancel(ball.gameObject);
                    ball.gameObject.SetActive(true);
                    ball.SetParent(placeHolders[winNumberIndex]);
                    LeanTween.moveLocal(ball.gameObject, new Vector3(0, 0, 0), 1f).setOnComplete(() =>
                    {

                        ball.localPosition = new Vector3(0, 0, 0);
                    });
                });


                // The wheel's stopping slot comes from gameItemNumber at index temp, not from
                // number; only the ball's pocket depends on number.
                itemNumber = gameItemNumber[temp];

                if (plus)
                {
                    // For randomTime 3, itemNumber 5 and anglePerItem 10 this is 1080 + 50 = 1130
                    // degrees; with plus false it is -1080 + 50 = -1030.
                    maxAngle = 360 * randomTime + itemNumber * anglePerItem;
                }
                else
                {
                    maxAngle = -360 * randomTime + itemNumber * anglePerItem;
                }

                // Spin length scales with the turn count: swNum 2 and randomTime 3 give six
                // seconds.
                StartCoroutine(SpinTheWheel(swNum * randomTime, maxAngle, number, wheelIndex));
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }

    }

    /// <summary>
    /// Unlike startRotation there is no "37" check and no catch, so a non-numeric number throws to
    /// the caller.
    /// </summary>
    public void startRotationImmediate(string number, int wheelIndex)
    {
        int winNumberIndex = 0;

        for (int i = 0; i < numbers.Length; i++)
        {
            if (int.Parse(numbers[i]) == int.Parse(number))
            {
                winNumberIndex = i;
            }
        }
        itemNumber = gameItemNumber[temp];
        ball.SetParent(placeHolders[winNumberIndex]);
        ball.localPosition = Vector3.zero;

        Debug.Log(anglePerItem + " itemNumber: " + itemNumber);

        if (plus)
        {
            maxAngle = 360 * randomTime + itemNumber * anglePerItem;
        }
        else
        {
            maxAngle = -360 * randomTime + itemNumber * anglePerItem;
        }

        ball.gameObject.SetActive(true);

        // A zero time makes SpinTheWheel skip its loop and jump straight to the end angle, two
        // slots short of the animated target.
        StartCoroutine(SpinTheWheel(0, maxAngle + -(anglePerItem * 2), number, wheelIndex));
    }

    /// <summary>
    /// maxAngle arrives as an absolute target; subtracting the current z turns it into the distance
    /// to travel, so the curve scales that distance and the end still lands exactly on the target.
    /// </summary>
    private IEnumerator SpinTheWheel(float time, float maxAngle, string number, int wheelIndex)
    {
        float timer = 0.0f;
        float startAngle = transform.eulerAngles.z;
        maxAngle -= startAngle;

        // The curve is sampled at elapsed over total time, 0 to 1, so animationCurves needs at
        // least one entry whenever time is positive.
        while (timer < time)
        {
            //to calculate rotation
            float angle = maxAngle * animationCurves[0].Evaluate(timer / time);
            transform.eulerAngles = new Vector3(0.0f, 0.0f, angle + startAngle);
            timer += Time.deltaTime;
            yield return 0;
        }

        // The loop exits on the last frame before timer reaches time, so this sets the exact end
        // angle the curve may not have reached.
        transform.eulerAngles = new Vector3(0.0f, 0.0f, maxAngle + startAngle);

    }



    public bool drawGiz;
    void OnDrawGizmos()
    {
        if (drawGiz)
        {
            for (int i = 0; i < transform.GetChild(0).childCount; i++)
            {
            }
            // Clearing the flag makes the inspector toggle run once per tick.
            drawGiz = false;
        }
    }
}
