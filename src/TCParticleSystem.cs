/*
 * Unity component holding a private ParticleSystem reference; Start does no setup.
 */
using UnityEngine;

public class TCParticleSystem : MonoBehaviour
{
    private ParticleSystem ps;
    
	void Start () {
		
	}
}
