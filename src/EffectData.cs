/*
 * Serializable settings for one effect: a GameObject, a time in seconds, a sorting layer and
 * order, and a position, rotation and scale. Scale defaults to one, and the three foldout flags
 * start true.
 */
using UnityEngine;
using System;

[Serializable]
public class EffectData
{
	public float m_fTimeSec;
	public GameObject m_goEffect;
	
	//For Sorting Layer
	public int m_SortingLayerID;
	public int m_SortingOrder;
	
	public bool m_bFoldoutOpen = true;
	public bool m_bTransformFoldout = true;
	public Vector3 m_goPos = new Vector3( 0, 0, 0 );
	public Vector3 m_goRotation = new Vector3( 0, 0, 0 );
	public Vector3 m_goScale = new Vector3( 1, 1, 1 );
	public bool m_bSortingFoldout = true;
}
