/*
 * Moves a game object along a chain of path transforms while moveBall is set, then pins it to
 * target once the chain is done. Update calls MoveBalll every frame. MoveBalll steps toward the
 * current node and calls ChangeDestNode once the object is within reachDis. After the last node,
 * moveBall turns off and fixPos turns on, and Update then snaps the object to target whenever no
 * tween is running on it.
 */
using Sfs2X.Util;
using UnityEngine;

public class Ball : MonoBehaviour
{
    public Transform target;
    public Transform[] movePath;
    public float reachDis = 0.1f;
    public float speed = 1f;
    public float alternateSpeed = 2f;
    public float rotSpeed = 10f;
    public bool moveBall;
    public int currentNodeID;
    public bool longPath;
    public bool startPosFix;
    public bool fixPos;

    public void MoveBalll()
    {
        // startPosFix is a one-shot flag: the first call copies node 0's local position and clears
        // the flag, so later frames move normally.
        if (startPosFix)
        {
            transform.localPosition = movePath[0].localPosition;
            startPosFix = false;
        }

        Vector3 dest = movePath[currentNodeID].position;

        // Direction Bet Ball And Target
        Vector3 dir = dest - transform.position;


        if (currentNodeID <= 24)
        {
            longPath = false;
        }
        // The step does not depend on frame rate. With speed 1 the object covers one world unit
        // per second, and it hands off once within reachDis, which defaults to 0.1.
        if (dir.magnitude > reachDis)
        {
            dir = dir.normalized;
            transform.Translate(dir * speed * Time.deltaTime, Space.World);
        }
        else
        {
            Debug.Log(currentNodeID + " offset max" + dir.sqrMagnitude);
            ChangeDestNode();
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, reachDis);
    }

    void ChangeDestNode()
    {
        // Increment The Currnet NodeID
        currentNodeID++;
        Debug.Log(currentNodeID + " nodesC");

        // Checking The Last Node
        if (currentNodeID == movePath.Length)
        {
            moveBall = false;
            fixPos = true;
        }
    }
    void Update()
    {
        if (moveBall)
        {


            LeanTween.cancel(gameObject);
            MoveBalll();
        }

        if (target && fixPos && !LeanTween.isTweening(this.gameObject))
        {
            LeanTween.cancel(gameObject);
            transform.position = target.position;
        }
    }
}
