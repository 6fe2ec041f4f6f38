/*
 * Fills two labels with the signed-in user's kill and death totals, fetched once at start through
 * UserAccountManager and parsed by DataSplitter.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerStats : MonoBehaviour
{
    public Text killCount;
    public Text deathCount;


    void Start()
    {
        if (UserAccountManager.IsLoggedIn)
        {
            UserAccountManager.instance.LoggedIn_LoadDataButtonPressed(new UserAccountManager.OnDataRieceivedCallback(OnRecieveData));
        }
    }

    /// <summary>
    /// Runs later as the fetch callback; a kill count of 5 shows as "5 Kills".
    /// </summary>
    void OnRecieveData(string data)
    {
        killCount.text = DataSplitter.KillCount(data).ToString() + " Kills";
        deathCount.text = DataSplitter.DeathCount(data).ToString() + " Deaths";
    }

}
