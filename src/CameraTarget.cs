/*
 * Turns this object toward the target after every frame's updates, in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraTarget : MonoBehaviour {

	public Transform m_TargetOffset;      
	
	void LateUpdate(){
		transform.LookAt (m_TargetOffset);
	}
}
