/*
 * Drives the local player's HUD each frame: the fuel and health bars, the ammo text, the pause
 * menu, the Tab scoreboard and the sniper scope overlay. SetPlayer must run before Update, because
 * Update reads the player's PlayerControler, Player and WeaponManager. The overlay is flipped
 * rather than set, so isscoped, coroutineStarted and the overlay's active state must stay in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerUI : MonoBehaviour
{

    [SerializeField]
    private RectTransform ThrusterFuelChanges;

    [SerializeField]
    private RectTransform HealthbarChanges;

    [SerializeField]
    private Text Ammotext;

    [SerializeField]
    private GameObject pauseMenu;

    public GameObject scopedUI;

    [SerializeField]
    private GameObject scoreboard;

    private PlayerControler controler;
    private Player player;
    private WeaponManager weaponManager;
    public bool isscoped;
    private bool coroutineStarted = false;

    public void SetPlayer(Player _player){
        player = _player;
        controler = player.GetComponent<PlayerControler>();
        weaponManager = player.GetComponent<WeaponManager>();
    }
    void Update()
    {
        SetFuelAmount(controler.GetThrusterFuelAmount());
        SetHealthAmount(player.GetHealthPct());
        SetAmmoAmount(weaponManager.GetCurrentWeapon().current_Bullets);
        if(Input.GetKeyDown(KeyCode.Escape)){
            TogglePauseMenu();
        }
        if(Input.GetKeyDown(KeyCode.Tab)){
            scoreboard.SetActive(true);
        }else if(Input.GetKeyUp(KeyCode.Tab)){
            scoreboard.SetActive(false);
        }
        // Passes the state before flipping it. Scoping in (false) waits 0.15 s, the same delay
        // Scoping.Scoped uses before zooming, while scoping out hides the overlay at once.
        if(Input.GetButtonDown("Fire2") && weaponManager.GetCurrentWeapon().weaponname == "L96_Sniper_Rifle" && !weaponManager.isReloading && !player.isdead){
            StartCoroutine(ToggleScopedUI(isscoped));
            isscoped = !isscoped;
        }
        // A dead player drops out of scope, and the reload guard is cleared so a later reload can
        // start the overlay coroutine again.
        if(player.isdead && isscoped){
            StartCoroutine(ToggleScopedUI(isscoped));
            isscoped = false;
            coroutineStarted = false;
        }
        // coroutineStarted stops a new coroutine from starting on every frame of the same reload.
        if(weaponManager.isReloading && isscoped && !coroutineStarted){
            StartCoroutine(onReloading(weaponManager.GetCurrentWeapon().reloadTime));
        }
    }

    //To set Fuel Amount Change
    void SetFuelAmount(float amount){
        // The amount becomes the bar's Y scale, so 1 shows a full bar and 0.5 shows half.
        ThrusterFuelChanges.localScale = new Vector3(1f,amount,1f);

    }
    void SetHealthAmount(float amount)
    {
        HealthbarChanges.localScale = new Vector3(1f,amount, 1f);

    }
    //To set Ammo Amount in Ammo bar
    void SetAmmoAmount(int amount){
        Ammotext.text = amount.ToString();

    }
    public void TogglePauseMenu(){
        pauseMenu.SetActive(!pauseMenu.activeSelf);
        // PlayerShoot reads PauseMenu.isOn to block firing while the menu is open.
        PauseMenu.isOn = pauseMenu.activeSelf;
    }

    IEnumerator ToggleScopedUI(bool _isscoped){
        if(_isscoped){
            yield return new WaitForSeconds(0f); 
        }
        else{
            yield return new WaitForSeconds(0.15f);
        }
        scopedUI.SetActive(!scopedUI.activeSelf);
    }

    IEnumerator onReloading(float time){
        coroutineStarted = true;
        StartCoroutine(ToggleScopedUI(true));
        yield return new WaitForSeconds(time);
        StartCoroutine(ToggleScopedUI(false));
        coroutineStarted = false;
    }

}
