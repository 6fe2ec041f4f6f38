/*
 * Zooms the camera for the sniper rifle on Fire2 by hiding the weapon camera and narrowing the
 * field of view, and drops out of zoom while reloading or dead. PlayerUI reacts to the same Fire2
 * press and weapon name with its own overlay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(WeaponManager))]
public class Scoping : MonoBehaviour {
    private Animator anim;
    private WeaponManager weaponManager;

    [SerializeField]
    private Camera cam;

    [SerializeField]
    private GameObject weaponCamera;

    private bool isscoped = false;
    private Player player;
    private bool coroutineStarted = false;

    void Start () {
        player = GameManager.GetPlayer(transform.name);
        weaponManager = GetComponent<WeaponManager>();
	}
	
	// Update is called once per frame
	void Update () {
        PlayerWeapon _currentWeapon = weaponManager.GetCurrentWeapon();
        if(_currentWeapon.weaponname == "L96_Sniper_Rifle"){
            // The animator is kept while still scoped on another weapon, so the unscope branches
            // below can still reach it.
            anim = weaponManager.GetCurrentGraphics().GetComponent<Animator>();
        }else if(!isscoped){
            anim = null;    //only the sniper scopes in
        }
        if(anim != null && !weaponManager.isReloading && !player.isdead){
            coroutineStarted = false;
            if((!isscoped && Input.GetButtonDown("Fire2"))){
                isscoped = true;
                anim.SetBool("isScoped",isscoped);
                StartCoroutine(Scoped());

            }
            else if(isscoped && Input.GetButtonDown("Fire2")){
                isscoped = false;
                anim.SetBool("isScoped",isscoped);
                Unscoped();

            }
        }
        else if(weaponManager.isReloading && isscoped && !player.isdead){
           if(!coroutineStarted){
                StartCoroutine(OnReloading(_currentWeapon.reloadTime));
                coroutineStarted = true;
            }

        }else if(player.isdead && isscoped){
            isscoped = false;
            anim.SetBool("isScoped",isscoped);
            Unscoped();
        }
	}

    public void Unscoped(){
        weaponCamera.SetActive(true);
        cam.fieldOfView = 60.0f;
    }

    /// <summary>
    /// Switches the view 0.15 s after the call, from the 60 degrees set by Unscoped to 15.
    /// </summary>
    IEnumerator Scoped(){
        yield return new WaitForSeconds(0.15f);
        weaponCamera.SetActive(false);  
        cam.fieldOfView = 15.0f;

    }

    /// <summary>
    /// isscoped stays true throughout, so the player is scoped again when the wait ends.
    /// </summary>
    IEnumerator OnReloading(float time){
        Unscoped();
        yield return new WaitForSeconds(time);
        StartCoroutine(Scoped());

    }
}
