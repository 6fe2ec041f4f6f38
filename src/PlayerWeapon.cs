/*
 * Weapon stats that can be edited in the Inspector. A new instance starts with a full magazine, 25
 * rounds by default, and a fireRate of 0 means one shot per click.
 */
using UnityEngine;

[System.Serializable]
public class PlayerWeapon{

	public string weaponname = "Dummy";

	public int damage = 15;
	public float range = 50f;

	public float fireRate;

	public int max_Bullets = 25;
	[HideInInspector]
	public int current_Bullets;

	public float reloadTime = 1f;
	public GameObject weaponGraphics;

	public PlayerWeapon(){
		current_Bullets = max_Bullets;
	}
}
