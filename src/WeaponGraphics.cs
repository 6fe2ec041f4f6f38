/*
 * Holds the muzzle flash and hit effect that PlayerShoot plays for the current weapon.
 */
using UnityEngine;

public class WeaponGraphics : MonoBehaviour{

	public ParticleSystem MuzzleFlash;
	
	public GameObject HitEffectPrefab; 

}
