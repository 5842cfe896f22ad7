/*
 * Stores node indices set in the inspector and has no behaviour of its own.
 */
using UnityEngine;

public class BallPath : MonoBehaviour
{
    //Node Index
    public int[] availablePoints;
}
