/*
 * Keeps one persistent instance, holds login state in static fields, and moves between the lobby
 * and main menu scenes on login and logout. Saving and loading user data run as DCF coroutines
 * with the stored username and password. The load path hands the returned string to a caller's
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using DatabaseControl;
using UnityEngine.SceneManagement;

public class UserAccountManager : MonoBehaviour
{
    public static UserAccountManager instance;
    public delegate void OnDataRieceivedCallback(string data);
    public static string LogInUsername {get;protected set;}
    private static string LogInPassword;

    public static string LoggedIn_Data {get;protected set;}
    public static bool IsLoggedIn {get;protected set;}

    public string LoggedInSceneName = "Lobby";
    public string LoggedOutSceneName = "MainMenu";


    /// <summary>
    /// A second copy removes only this component, leaving the first instance, which survives scene
    /// loads, as the one in use.
    /// </summary>
    private void Awake(){
        if(instance != null)
        {
            Destroy(this);
            return;
        }
        else{
            instance = this;
            DontDestroyOnLoad(this);
        }
    }

    public void LogOut(){
        LogInUsername = "";
        LogInPassword = "";
        IsLoggedIn = false;
        Debug.Log("User logged out");
        SceneManager.LoadScene(LoggedOutSceneName);
    }
    public void LogIn(string username,string password){
        LogInUsername = username;
        LogInPassword = password;
        IsLoggedIn = true;
        Debug.Log("User " + LogInUsername + " is logged in");
        SceneManager.LoadScene(LoggedInSceneName);

    }

    /// <summary>
    /// Steps DCF's enumerator by hand and yields each value so Unity waits on it. The last Current
    /// is the reply, and the literal "Error" means failure, with no callback.
    /// </summary>
    IEnumerator GetData(OnDataRieceivedCallback onDataRieceivedCallback){
        var IE = DCF.GetUserData(LogInUsername , LogInPassword);
        while (IE.MoveNext()){
            yield return IE.Current;
        }
        var response = IE.Current as string;
        if(response == "Error"){
            Debug.LogError("Couldn't get the data!");
        }
        else{
            onDataRieceivedCallback(response);
        }
    }

    IEnumerator SetData(string data){
        var IE = DCF.SetUserData(LogInUsername , LogInPassword , data);
        while (IE.MoveNext()){
            yield return IE.Current;
        }
        var response = IE.Current as string;
        if(response == "Success"){ 
            Debug.Log("Sent Data :)");
        }
        else{
            Debug.LogError("There is some problem with sending data!");
        }
    }

    public void LoggedIn_SaveDataButtonPressed(string data)
    {
        if(IsLoggedIn){
            StartCoroutine(SetData(data));
        }
    }

    /// <summary>
    /// When logged out nothing starts and the callback is never called.
    /// </summary>
    public void LoggedIn_LoadDataButtonPressed(OnDataRieceivedCallback onDataRieceivedCallback)
    {
        if (IsLoggedIn)
        {
            StartCoroutine(GetData(onDataRieceivedCallback));
        }
    }
}
