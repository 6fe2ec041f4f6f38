/*
 * At Start, subscribes to the GameManager kill callback. Each kill then adds an item copy under
 * this object, given victim then killer.
 */
using UnityEngine;

public class Killfeed : MonoBehaviour
{
    [SerializeField]
    private GameObject killfeedItemPrefab;

    void Start(){
        GameManager.instance.onPlayerKilledCallback += OnKill;
    }

    void OnKill(string player, string source){
        GameObject item = Instantiate(killfeedItemPrefab, transform);
        item.GetComponent<killfeedItem>().Setup(player, source);
    }
}
