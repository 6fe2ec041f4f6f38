/*
 * Keeps a static table from player name to Player, filled as each Player wakes, plus a kill
 * callback that Killfeed subscribes to and Player.Die raises through the last GameManager to wake.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public delegate void OnPlayerKilledCallback(string player, string source);
    public OnPlayerKilledCallback onPlayerKilledCallback;

    private static Dictionary<string, Player> players = new Dictionary<string, Player>();

    void Awake(){
        instance = this;
    }

    public static void RegisterPlayer(string _playerID, Player _player){
        players[_playerID] = _player;
    }

    public static Player GetPlayer(string _playerID){
        // An unregistered name throws KeyNotFoundException. A name registered twice keeps only the
        // later Player.
        return players[_playerID];
    }

    public static Player[] GetAllPlayers(){
        return players.Values.ToArray();
    }
}
