/*
 * Fills one scoreboard row's three texts, such as "Player1", "Kills: 1" and "Deaths: 0".
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerScoreboardItem : MonoBehaviour
{
    [SerializeField]
    private Text usernameText;

    [SerializeField]
    private Text killsText;

    [SerializeField]
    private Text deathsText;

    public void setup(string username, int kills, int deaths){
        usernameText.text = username;
        killsText.text = "Kills: " + kills;
        deathsText.text = "Deaths: " + deaths;
    }
}
