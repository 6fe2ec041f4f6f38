/*
 * Owns the player's weapon list, the equipped weapon and its graphics, and the isReloading flag
 * that PlayerShoot, PlayerUI and Scoping read. Start equips the first entry. Update moves to the
 * next entry every three kills, or when the local player presses M, and then refills it. Reloads
 * run as a coroutine and tell clients to play the reload animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class WeaponManager : NetworkBehaviour {
	
	private PlayerWeapon primaryWeapon;

	[SerializeField]
	private Transform WeaponHolder;

	[SerializeField]
	private string weaponLayerName = "Weapon";

	[SerializeField]
	private PlayerWeapon[] equipableWeapons;
	private int nextWeaponIndex = 1;

	public bool isReloading = false;
	void Start ()
	{
		primaryWeapon = equipableWeapons[0];
		EquipWeapon(primaryWeapon);
		player = GameManager.GetPlayer(transform.name);
	}

	void Update (){	
		//called for weapon change everytime
		if(player.Kills >= previouskills+3 || (isLocalPlayer && Input.GetKeyDown(KeyCode.M))){	
			foreach(Transform child in WeaponHolder){
				if(child!=null){
					if(child.name == equipableWeapons[nextWeaponIndex].weaponname){
						child.gameObject.SetActive(true);	//to enable the next weapon

					}else{
						child.gameObject.SetActive(false);	//to disable the previous.
					}
				}
			}	
			weaponchanged = true;
			Debug.Log("Changing Weapon");
			EquipWeapon(equipableWeapons[nextWeaponIndex]);	//to play the next weapon
			nextWeaponIndex++;
			// Once the index reaches 4 it stays there, so later switches re-equip entry 4.
			nextWeaponIndex = Mathf.Clamp(nextWeaponIndex , 0 , 4);	//maintain the weapon range
			previouskills = player.Kills;
			// weaponchanged makes this reload instant and skips the networked reload animation.
			Reload(false);	//for making the newer weapon reload
		}
	}

	void EquipWeapon (PlayerWeapon newWeapon){
		currentWeapon = newWeapon;

		GameObject _weaponIns = Instantiate(newWeapon.weaponGraphics, WeaponHolder.position , WeaponHolder.rotation);
		_weaponIns.transform.SetParent(WeaponHolder);

		currentGraphics = _weaponIns.GetComponent<WeaponGraphics>();
		if (currentGraphics == null)
		{
			Debug.LogError("No Weapon Graphics is assigned to object: "+_weaponIns.name);
		}

		if (isLocalPlayer){
			Util.SetLayerRecursively(_weaponIns, LayerMask.NameToLayer(weaponLayerName));
		}

	}

	private PlayerWeapon currentWeapon;
	public PlayerWeapon GetCurrentWeapon(){
		return currentWeapon;
	}

	private WeaponGraphics currentGraphics;
	public WeaponGraphics GetCurrentGraphics(){
		return currentGraphics;
	}

	private int previouskills;
	private Player player;
	public void Reload(bool isstart)
	{
		// A call made during a running reload is dropped, not queued.
		if (isReloading)
		{
			return;
		}
		Debug.Log("Reloading.....");
		StartCoroutine(Reload_Coroutine(isstart));
	}

	IEnumerator Reload_Coroutine(bool isstart)
	{
		isReloading = true;
		if (!weaponchanged)
		{
			CmdOnReload(isstart);
		}
		// Start and weapon-switch reloads wait zero seconds. Other reloads wait reloadTime, 1 s by
		// default, before refilling to max_Bullets.
		if (isstart || weaponchanged)
		{
			yield return new WaitForSeconds(0f);
			isstart = false;
		}
		else
		{
			yield return new WaitForSeconds(currentWeapon.reloadTime);
		}	
		currentWeapon.current_Bullets = currentWeapon.max_Bullets;
		weaponchanged = false;
		isReloading = false;    
	}
	private bool weaponchanged = false;
	[Command]
    void CmdOnReload(bool isstart)
    {
		RpcOnReload(isstart);
	}

	[ClientRpc]
	void RpcOnReload(bool isstart)
    {
		Animator anim = currentGraphics.GetComponent<Animator>();
		if(anim!=null && !isstart){
			anim.SetTrigger("Reload");
		}
	}

}
