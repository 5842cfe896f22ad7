/*
 * Holds an inspector-assigned array of transforms and has no behavior of its own.
 */
namespace ABC1 {
using Aptitude;
using JJ3; 
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScoreCardAB : MonoBehaviour {

	public Transform[] gamePlayHis;
}
}
