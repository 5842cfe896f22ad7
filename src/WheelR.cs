/*
 * Runs a roulette presentation with LeanTween and an Animator. StartWheelSpin keeps the wheel and
 * wheelImage turning in loops. For a result, SpinWheelSeq1 builds three rings of transforms
 * (outerPaths, paths and pocket placeHolders) that start from the winning pocket, then chains
 * tweens carrying Ball along the outer ring, the inner ring and the pockets before handing over to
 * Ball1 through FixPos. SpinWheel is a second route: it laps Ball round outerPaths, swaps to
 * Ball1, and SpinWheel1 places it and plays an Animator state named after the result. placeHolders
 * is indexed by the result's value, numbers gives the wheel order, and Reset hides both balls.
 */
using System.Collections.Generic;
using UnityEngine;

public class WheelR : MonoBehaviour
{
    public Transform[] placeHolders;
    public Transform Ball;
    public Transform Ball1;
    public Transform[] paths;
    public Transform[] outerPaths;
    /// <summary>
    /// Pocket values in wheel order; a value's position here gives its place on the wheel, while
    /// placeHolders is indexed by the value itself.
    /// </summary>
    int[] numbers = { 0, 28, 9, 26, 30, 11, 7, 20, 32, 17, 5, 22, 34, 15, 3, 24, 36, 13, 1, 37, 27, 10, 25, 29, 12, 8, 19, 31, 18, 6, 21, 33, 16, 4, 23, 35, 14, 2 };
    public List<Transform> pointssss = new List<Transform>();
    /// <summary>
    /// Scratch arrays rebuilt in SpinWheel1; with 38 slots, numbers, paths and placeHolders are
    /// read there as 38-entry sets.
    /// </summary>
    int[] finalNumbers = new int[38];
    Transform[] reversePath = new Transform[38];
    Transform[] reversePlaceHolder = new Transform[38];

    public int target;
    public int[] pathIndex;
    public Vector3[] finalPath;

    public GameObject wheelImage;

    void Start()
    {
        // The wheel starts turning at once, then Reset puts Ball at its start point and hides both
        // balls.
        StartWheelSpin(8);
        int i = 0;
        Vector3[] points = new Vector3[paths.Length];
        foreach (var item in paths)
        {
            points[i++] = item.position;
        }

        Reset();

    }

    public bool createPaths;

    void OnDrawGizmos()
    {
        if (createPaths)
        {
            // Steps through every value in numbers, one per tick of createPaths, wrapping to the
            // first after the 38th.
            if (previewIndex >= numbers.Length)
            {
                previewIndex = 0;
            }

            winNum = numbers[previewIndex].ToString();
            SpinWheelSeq1(winNum);
            previewIndex++;

            createPaths = false;
        }
    }

    public void StartWheelSpin(int speed)
    {
        // A running rotation is cancelled first, so the wheel never turns on two loops at once;
        // StopWheelSpin cancels it too.
        LeanTween.cancel(gameObject);
        LeanTween.cancel(wheelImage);
        // The time argument is seconds per 360-degree turn, so a larger speed turns more slowly;
        // both objects get the same duration so they stay in step.
        LeanTween.rotateAroundLocal(gameObject, Vector3.back, 360, speed).setLoopType(LeanTweenType.animationCurve);
        LeanTween.rotateAroundLocal(wheelImage, Vector3.back, 360, speed).setLoopType(LeanTweenType.animationCurve);
    }
    public void StopWheelSpin()
    {
        // Only Ball is hidden here; Ball1 keeps its state.
        Ball.gameObject.SetActive(false);
        LeanTween.cancel(gameObject);
        LeanTween.cancel(wheelImage);
    }

    public string winNum;
    public List<Transform> placeHolderPathR;
    public List<Transform> movePathR;
    public List<Transform> outerPathR;
    public Transform placeHolderHolder, movePathHolder, outerPathHolder;

    int previewIndex;
    public Transform startPoint;
    public void SpinWheelSeq1(string lucky)
    {

        Ball.gameObject.SetActive(true);
        Ball1.gameObject.SetActive(false);
        // Ball1 is parked hidden at a fixed local spot while Ball runs the tweened route.
        Ball1.transform.localPosition = new Vector3(0, -175, -10);
        int selectedNum = int.Parse(lucky);
        List<Vector3> placeholderP = new List<Vector3>();
        List<Vector3> movePathPoints = new List<Vector3>();
        List<Vector3> outerPathPoints = new List<Vector3>();
        placeHolderPathR.Clear();
        placeholderP.Clear();
        int winIndex = 0;
        // winIndex is the result's position in wheel order; a value not in the table leaves 0.
        for (int i = 0; i < numbers.Length; i++)
        {
            if (numbers[i] == selectedNum)
            {
                winIndex = i;
            }
        }

        // create placeholderpath
        int placehorderPos = 0;
        int difference = 0;
        int moveIndex = 0;
        // Takes pockets from winIndex onward, at most 36, and placehorderPos ends one past the
        // last one taken. For example, winIndex 0 takes positions 0 to 35 and leaves 36, while
        // winIndex 5 takes 5 to 37 (33 pockets) and leaves 38, which wraps to 0 below.
        for (int i = winIndex; i < placeHolders.Length; i++)
        {
            if (placeHolderPathR.Count < 36)
            {
                placeHolderPathR.Add(placeHolders[numbers[i]]);
                placeholderP.Add(placeHolders[numbers[i]].localPosition);
                placehorderPos = i + 1;
            }
        }
        if (placehorderPos >= 38)
        {
            placehorderPos = 0;
        }
        Debug.Log(placehorderPos);
        Debug.Log("Placeholder length : " + placeHolderPathR.Count + " phase 1");
        // Tops the ring up to 36 from the start of the table; for winIndex 5 this adds positions 0
        // to 2 and sets placehorderPos to 3, just past the ring's end.
        if (placeHolderPathR.Count < 36)
        {
            Debug.Log("Differance : " + (36 - placeHolderPathR.Count));
            difference = 36 - placeHolderPathR.Count;
            for (int i = 0; i < difference; i++)
            {
                Debug.Log(i);
                placeHolderPathR.Add(placeHolders[numbers[i]]);
                placeholderP.Add(placeHolders[numbers[i]].localPosition);
                placehorderPos = difference;
            }
        }

        Debug.Log("Placeholder length : " + placeHolderPathR.Count + " phase 2");
        Debug.Log(placehorderPos);
        movePathR.Clear();
        movePathPoints.Clear();
        // The inner ring starts at placehorderPos so it lines up with the end of the pocket ring;
        // with 36 it takes paths 36 and 37, then paths 0 to 33 below. moveIndex ends as the
        // sibling index of the last transform taken.
        for (int i = placehorderPos; i < paths.Length; i++)
        {
            if (movePathR.Count < 36)
            {
                movePathR.Add(paths[i]);
                movePathPoints.Add(paths[i].localPosition);
                moveIndex = paths[i].GetSiblingIndex();
            }
        }

        Debug.Log("Move Path length : " + movePathR.Count + " phase 1");
        if (movePathR.Count < 36)
        {
            // placehorderPos is reused here as the count of wrapped entries needed.
            placehorderPos = 36 - movePathR.Count;
            for (int i = 0; i < placehorderPos; i++)
            {
                movePathR.Add(paths[i]);
                movePathPoints.Add(paths[i].localPosition);
                moveIndex = paths[i].GetSiblingIndex();
            }
        }

        outerPathR.Clear();
        outerPathPoints.Clear();
        Debug.Log(moveIndex + " outer start point");
        // moveIndex, a sibling index, is used as a position in outerPaths, so the outer ring
        // starts beside the inner ring's last point only when sibling order matches array order.
        for (int i = moveIndex; i < outerPaths.Length; i++)
        {
            if (outerPathR.Count < 36)
            {
                outerPathR.Add(outerPaths[i]);
                outerPathPoints.Add(outerPaths[i].localPosition);
            }
        }
        if (outerPathR.Count < 36)
        {
            moveIndex = 36 - outerPathR.Count;
            for (int i = 0; i < moveIndex; i++)
            {
                outerPathR.Add(outerPaths[i]);
                outerPathPoints.Add(outerPaths[i].localPosition);
            }
        }

        // Reversing makes the pocket ring end on the winning pocket, which was added first.
        placeHolderPathR.Reverse();
        placeholderP.Reverse();
        Vector3[] placeHolderPoints = placeholderP.ToArray();
        LTBezierPath bezierPHPath = new LTBezierPath(placeHolderPoints);

        // Dropping four points leaves 32. Both 36 and 32 are multiples of four, which LTBezierPath
        // reads as a start, two control points and an end per curve.
        for (int i = 0; i < 4; i++)
        {
            movePathR.RemoveAt(0);
            movePathPoints.RemoveAt(0);
        }
        movePathR.Reverse();
        movePathPoints.Reverse();

        Vector3[] movePathP = movePathPoints.ToArray();
        LTBezierPath bezierMPath = new LTBezierPath(movePathP);

        for (int i = 0; i < 4; i++)
        {
            outerPathR.RemoveAt(0);
            outerPathPoints.RemoveAt(0);
        }
        outerPathR.Reverse();
        outerPathPoints.Reverse();

        Debug.Log(outerPathPoints.Count);
        Vector3[] outerPathP = outerPathPoints.ToArray();
        LTBezierPath bezierOPath = new LTBezierPath(outerPathP);

        // Each leg's points are local positions under one holder, so the ball is moved under that
        // holder before the leg; StartWheelSpin(7) gives a seven-second turn during the run.
        Ball.SetParent(outerPathHolder);
        StartWheelSpin(7);
        LeanTween.moveLocal(Ball.gameObject, bezierOPath.pts, 1.85f).setOrientToPath(false).setOnComplete(() =>
        {
            Ball.SetParent(movePathHolder);
            // Half-second hops join the end of one ring to the first point of the next before its
            // curve starts.
            LeanTween.moveLocal(Ball.gameObject, movePathPoints[0], 0.5f).setOnComplete(() =>
            {
                Debug.Log("Outer path Complete");
                LeanTween.moveLocal(Ball.gameObject, bezierMPath.pts, 1.85f).setOrientToPath(false).setOnComplete(() =>
                {
                    Ball.SetParent(placeHolderHolder);
                    LeanTween.moveLocal(Ball.gameObject, placeHolderPoints[0], 0.5f).setOnComplete(() =>
                    {
                        Debug.Log("Move path Complete");

                        // After the two-second pocket leg, Ball1's Ball component gets the winning
                        // placeholder as its target, FixPos stops Ball1's tweens and the Animator,
                        // and the wheel returns to an eight-second turn.
                        LeanTween.moveLocal(Ball.gameObject, bezierPHPath.pts, 2).setOnComplete(() =>
                        {
                            LeanTween.cancel(Ball1.gameObject);
                            Ball1.GetComponent<Ball>().target = placeHolders[int.Parse(lucky)];
                            FixPos();
                            StartWheelSpin(8);
                            Debug.Log("spinComplete");
                        });


                    });
                });
            });
        });
    }

    /// <summary>
    /// Laps the outer ring once per second; setRepeat(-1) repeats until the tween is cancelled.
    /// </summary>
    void FollowOuterPath()
    {
        List<Vector3> pathPoints = new List<Vector3>();

        foreach (Transform item in outerPaths)
        {
            pathPoints.Add(item.localPosition);
        }
        Vector3[] myPaths = pathPoints.ToArray();

        LTBezierPath bezierPath = new LTBezierPath(myPaths);

        LeanTween.moveLocal(Ball.gameObject, bezierPath.pts, 1).setOrientToPath(false).
            setRepeat(-1);
    }

    public void SpinWheel(string lucky)
    {
        Ball.gameObject.SetActive(true);
        Ball1.gameObject.SetActive(false);
        Ball1.transform.localPosition = new Vector3(0, -175, -10);

        List<Vector3> pathPoints = new List<Vector3>();

        foreach (Transform item in outerPaths)
        {
            pathPoints.Add(item.localPosition);
        }
        Vector3[] myPaths = pathPoints.ToArray();

        LTBezierPath bezierPath = new LTBezierPath(myPaths);

        // Four one-second laps of the full outer ring, then a one-second run over its first half
        // (integer half, so 38 transforms give 19 points), before Ball is swapped for Ball1.
        LeanTween.moveLocal(Ball.gameObject, bezierPath.pts, 1).setOrientToPath(false).
            setRepeat(4).setOnComplete(() =>
            {
                pathPoints.Clear();

                for (int i = 0; i < outerPaths.Length / 2; i++)
                {
                    pathPoints.Add(outerPaths[i].localPosition);
                }

                myPaths = pathPoints.ToArray();
                bezierPath = new LTBezierPath(myPaths);
                LeanTween.moveLocal(Ball.gameObject, bezierPath.pts, 1f).setOrientToPath(false).setMoveCurvedLocal().setOnComplete(() =>
                {
                    Ball.gameObject.SetActive(false);
                    Ball1.gameObject.SetActive(true);
                    SpinWheel1(lucky);
                });
                
            });
    }

    private void SpinWheel1(string lucky)
    {
        List<Vector3> pathPoints = new List<Vector3>();
        int inputNumber = int.Parse(lucky);


        pointssss.Clear();
        Transform aftertarget = placeHolders[inputNumber];

        // finalNumbers and reversePath run the wheel order backwards, and reversePlaceHolder[i] is
        // the pocket of finalNumbers[i].
        for (int i = 0; i < numbers.Length; i++)
        {
            finalNumbers[i] = numbers[(37 - i)];
        }
        for (int i = 0; i < paths.Length; i++)
        {
            reversePath[i] = paths[(37 - i)];
        }
        for (int i = 0; i < placeHolders.Length; i++)
        {
            reversePlaceHolder[i] = placeHolders[finalNumbers[i]];
        }

        // inputNumber started as the result's value and becomes its position in reversed order; a
        // value not in the table keeps the value itself.
        for (int i = 0; i < finalNumbers.Length; i++)
        {
            if (finalNumbers[i] == int.Parse(lucky))
            {
                inputNumber = i;
            }
        }


        int counter = 0;



        // Collects the 12 entries just before the result's reversed position, e.g. position 20
        // gives entries 8 to 19.
        if (inputNumber > 12)
        {
            for (int i = inputNumber - 12; i < inputNumber; i++)
            {
                // counter cycles 0 to 3, so the route alternates two pockets, then two track
                // points.
                if (counter == 4)
                {
                    counter = 0;
                }
                if (counter < 2)
                {
                    pointssss.Add(reversePlaceHolder[i]);
                    pathPoints.Add(reversePlaceHolder[i].localPosition);
                    counter++;
                }
                else
                {
                    pointssss.Add(reversePath[i]);
                    pathPoints.Add(reversePath[i].localPosition);
                    counter++;
                }
            }
        }
        else
        {

            // At positions 12 and below the 12 entries wrap: position 5 takes 31 to 37, then 0 to
            // 4. counter carries across both loops, so the two-and-two pattern continues.
            for (int i = 26 + inputNumber; i < 38; i++)
            {
                if (counter == 4)
                {
                    counter = 0;
                }
                if (counter < 2)
                {
                    pointssss.Add(reversePlaceHolder[i]);
                    pathPoints.Add(reversePlaceHolder[i].localPosition);
                    counter++;
                }
                else
                {
                    pointssss.Add(reversePath[i]);
                    pathPoints.Add(reversePath[i].localPosition);
                    counter++;
                }
            }

            for (int i = 0; i < inputNumber; i++)
            {
                if (counter == 4)
                {
                    counter = 0;
                }
                if (counter < 2)
                {
                    pointssss.Add(reversePlaceHolder[i]);
                    pathPoints.Add(reversePlaceHolder[i].localPosition);
                    counter++;
                }
                else
                {
                    pointssss.Add(reversePath[i]);
                    pathPoints.Add(reversePath[i].localPosition);
                    counter++;
                }
            }
        }


        // The route ends on the winning pocket itself.
        pointssss.Add(aftertarget);
        pathPoints.Add(aftertarget.localPosition);


        // Ball1 starts at the first collected point; the Animator state named by the result text
        // is then played at half speed, and FixPos disables the Animator again.
        Ball1.localPosition = pointssss[0].localPosition;
        Ball1.gameObject.SetActive(true);
        LeanTween.cancel(Ball1.gameObject);
        Ball1.GetComponent<Ball>().target = placeHolders[int.Parse(lucky)];
        GetComponent<Animator>().enabled = true;
        GetComponent<Animator>().Play(lucky);
        GetComponent<Animator>().speed = 0.5f;
    }


    public void ChangeSpeed0()
    {
    }


    /// <summary>
    /// Cancelling Ball1's tweens and disabling the Animator frees its transform; setting fixPos on
    /// its Ball component passes control to that component.
    /// </summary>
    public void FixPos()
    {
        LeanTween.cancel(Ball1.gameObject);
        GetComponent<Animator>().enabled = false;
        Debug.Log("fix pos started");
        Ball1.GetComponent<Ball>().fixPos = true;
    }


    public void Reset()
    {
        // Returns Ball to a fixed local start point and hides both balls.
        Ball.transform.localPosition = new Vector3(-0.01501465f, 	1.667f, -7.27f);
        Ball.gameObject.SetActive(false);
        Ball1.gameObject.SetActive(false);
    }

}
