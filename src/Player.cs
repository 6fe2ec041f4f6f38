/*
 * Tracks one player's health, kills and deaths. Each Player registers under its object's name when
 * it wakes, and only the local one instantiates its HUD at Start. Damage that brings health to
 * zero marks it dead, credits the killer through GameManager and raises the kill callback.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Player : NetworkBehaviour
{
    [SerializeField]
    private int maxHealth = 100;

    private int currentHealth;

    [SerializeField]
    private GameObject playerUIPrefab;

    public string username;
    public int Kills;
    public int Deaths;
    public bool isdead = false;

    void Awake(){
        currentHealth = maxHealth;
        username = transform.name;
        GameManager.RegisterPlayer(username, this);
    }

    void Start(){
        if(isLocalPlayer){
            GameObject ui = Instantiate(playerUIPrefab, null);
            ui.GetComponent<PlayerUI>().SetPlayer(this);
        }
    }

    public float GetHealthPct(){
        return (float)currentHealth / maxHealth;
    }

    [ClientRpc]
    public void RpcTakeDamage(int _amount, string _sourceID){
        if(isdead){
            return;
        }
        // Clamped so health never goes negative: 40 health taking 60 gives 0, and GetHealthPct
        // gives 0.
        currentHealth = Mathf.Clamp(currentHealth - _amount, 0, maxHealth);
        Debug.Log(transform.name + " now has " + currentHealth + " health.");
        if(currentHealth <= 0){
            Die(_sourceID);
        }
    }

    void Die(string _sourceID){
        isdead = true;
        Deaths++;
        // The source name must already be registered, or GetPlayer throws before any kill is
        // credited.
        Player source = GameManager.GetPlayer(_sourceID);
        source.Kills++;
        GetComponent<Collider>().enabled = false; //a dead player is no longer hit
        Debug.Log(transform.name + " is dead.");
        GameManager.instance.onPlayerKilledCallback?.Invoke(username, source.username);
    }
}
