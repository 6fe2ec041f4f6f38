/*
 * Builds one row per player each time the scoreboard is shown and destroys every row when it is
 * hidden, so each showing starts empty and reflects current kills and deaths.
 */
using UnityEngine;

public class Scoreboard : MonoBehaviour
{
    [SerializeField]
    private GameObject playerListItem;

    [SerializeField]
    private Transform playerList;

    void OnEnable()
    {
        foreach(Player i in GameManager.GetAllPlayers()){
            GameObject g = Instantiate(playerListItem,playerList);
            PlayerScoreboardItem s = g.GetComponent<PlayerScoreboardItem>();
            if(s!=null){
                s.setup(i.username,i.Kills,i.Deaths);
            }
        }
    }

    void OnDisable()
    {
        foreach(Transform child in playerList){
            Destroy(child.gameObject);
        }
    }
}
