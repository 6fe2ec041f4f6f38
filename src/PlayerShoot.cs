using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(WeaponManager))] //used to force a component to have a weapon manager
public class PlayerShoot : NetworkBehaviour
{

    [SerializeField]
    private LayerMask mask;

    [SerializeField]
    private Camera cam;

    private const string PLAYER_TAG = "Player";

    private PlayerWeapon currentWeapon;

    private WeaponManager _weaponManager;

    void Start(){
        if(cam==null){
            Debug.LogError("PlayerShoot: Cam is not assigned.");
            this.enabled = false;
        }
        _weaponManager = GetComponent<WeaponManager>();
    }

    void Update(){

        currentWeapon = _weaponManager.GetCurrentWeapon();

        // On the first frame isstart is true, so the magazine is filled at once with no reload
        // animation, and the flag is then cleared for good.
        if(isstart){
            _weaponManager.Reload(isstart);
            isstart = false;
        }
        // R only reloads a partly used magazine. isstart is false by now, so the full reload time
        // and animation apply.
        if(currentWeapon.current_Bullets<currentWeapon.max_Bullets && Input.GetKeyDown(KeyCode.R)){
            _weaponManager.Reload(isstart);
        }
        // A fireRate of 0 or less fires once per click. Above 0, holding Fire1 repeats Shoot every
        // 1/fireRate seconds, e.g. 10 gives 0.1 s.
        if(currentWeapon.fireRate <= 0f){
            if (Input.GetButtonDown("Fire1") && !PauseMenu.isOn)
            {
                Shoot();
            }
        }else{
            if (Input.GetButtonDown("Fire1") && !PauseMenu.isOn)
            {
                InvokeRepeating("Shoot", 0f, 1f/currentWeapon.fireRate);
            }
            else if (Input.GetButtonUp("Fire1") || PauseMenu.isOn)
            {
                // Releasing the button or opening the pause menu stops the repeated Shoot calls.
                CancelInvoke("Shoot");
            }
        }
    }

    [Command]  //called on the server when the shoot is used by a player
    void CmdOnShoot(){
        RpcPlayShootGraphics();
    }

    [ClientRpc] //respond on all clients how does shoot
    void RpcPlayShootGraphics(){
        _weaponManager.GetCurrentGraphics().MuzzleFlash.Play();
    }

    [Command]
    void CmdOnHit(Vector3 _pos,Vector3 _norm){
        RpcPlayhitGraphics(_pos,_norm);
    }

    [ClientRpc]
    void RpcPlayhitGraphics(Vector3 _pos,Vector3 _norm){
        GameObject _hitEffect = Instantiate(_weaponManager.GetCurrentGraphics().HitEffectPrefab,_pos,Quaternion.LookRotation(_norm));
        Destroy(_hitEffect,1f);
    }

    [Client]
    void Shoot(){
        if(!isLocalPlayer || _weaponManager.isReloading){ //for not calling the RPC again and again,since it is monobehaviour
            return;
        }

        // With an empty magazine no shot is fired and a reload starts instead.
        if(currentWeapon.current_Bullets<=0){
            Debug.Log("Out of Bullets.");
            _weaponManager.Reload(isstart);
            return;
        }
        currentWeapon.current_Bullets--;
        Debug.Log("No. of Remaining Bullets: "+currentWeapon.current_Bullets);

        CmdOnShoot();

        RaycastHit _hit;

        if(Physics.Raycast(cam.transform.position,cam.transform.forward,out _hit, currentWeapon.range,mask)){ //to start the shoots from center of the screen,use cam's coordinates
            // Only colliders tagged Player take damage, but every hit spawns a hit effect.
            if(_hit.collider.tag == PLAYER_TAG){
                CmdPlayerIsShot(_hit.collider.name,currentWeapon.damage,transform.name);
            }
            //getting cordinated of hit object
            CmdOnHit(_hit.point,_hit.normal);
        }

        // Reloads right after the last bullet so the next click does not find an empty magazine.
        if(currentWeapon.current_Bullets<=0){
            _weaponManager.Reload(isstart);
        }

    }

    [Command] //Called on Server When someone is shot
    void CmdPlayerIsShot(string _playerid,int _damage,string _sourceID){
        Debug.Log(_playerid+" has been shot");
        // The server uses its own copy of the shooter's name and weapon damage; the _damage and
        // _sourceID arguments are not used.
        string _shooterID = transform.name; //the shooter is the player this command was sent for
        int _weaponDamage = _weaponManager.GetCurrentWeapon().damage; //damage comes from the shooter's weapon as known to the server
        GameManager.GetPlayer(_playerid).RpcTakeDamage(_weaponDamage,_shooterID); //able to call server from the client cause shoot is shared both on both the server and clients
    }

    /// <summary>
    /// Starts true so the first Update performs the instant initial fill.
    /// </summary>
    bool isstart = true;

}
