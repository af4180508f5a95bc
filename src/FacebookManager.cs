/*
 * Logs the player in with Facebook, reads their name, registers them with the game server and
 * reports the outcome through one stored callback as an int status. The statuses are 404 for no
 * connection or an unreadable reply, 304 if already logged in, 100 if the login was cancelled and
 * 200 on success. Control passes from logInWithFacebook to AuthCallBack, then gotName, then the
 * createUser coroutine. On success it saves to PlayerPrefs the server's score when it is
 * non-negative, along with the user ID, the name and a login flag.
 */
using UnityEngine;
using System.Collections;
using Facebook.MiniJSON;
using Facebook;
using System.Collections.Generic;
using System;

public class FacebookManager : MonoBehaviour {

    public delegate void loginDelegate(int status);


    bool isLoaded;
    string userName;
    string userID;
    /// <summary>
    /// Kept from the latest logInWithFacebook call so that every later step reports to the same
    /// caller.
    /// </summary>
    private loginDelegate loginCallBack ;

    private void Awake()
    {
        FB.Init(SetInit, OnHideUnity, null);
    }


    public void logInWithFacebook(loginDelegate loginCallBack)
    {
        this.loginCallBack = loginCallBack;
        if (!NetworkTester.testConnection())
        {


            loginCallBack(404);
            return;
        }

        // Covers an init from Awake that has not completed yet; isLoaded is set here without
        // waiting for SetInit.
        if (!isLoaded)
        {
            FB.Init(SetInit, OnHideUnity, null);
            isLoaded = true;
            Debug.Log("Called FB.Init");
        }


        Debug.Log("Logging in");
        if (!FB.IsLoggedIn)
        {
            FB.Login("email", AuthCallBack);
            Debug.Log("Logging in FB");
        }
        else
        {
            Debug.Log("Already Logged in on FB");
            loginCallBack(304);
        }
    }


    /// <summary>
    /// A timeScale of 0 freezes time-based game updates while the Facebook overlay covers the game,
    /// and 1 restores them.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    private void SetInit()
    {
        isLoaded = true;
        enabled = true; // "enabled" is a property inherited from MonoBehaviour
    }

    private void AuthCallBack(FBResult fbResults)
    {
        if (FB.IsLoggedIn)
        {
            Debug.Log("logged in as: " + FB.UserId + " : " + fbResults.Text);
            FB.API("me?fields=name", HttpMethod.GET, gotName, null);
        }
        else
        {
            loginCallBack(100);//user cancelled
        }
    }

    void gotName(FBResult fbresults)
    {
        Debug.Log(fbresults.Text);
        Dictionary<string, object> dict = Json.Deserialize(fbresults.Text) as Dictionary<string, object>;
        // Reply text that is not a JSON object deserializes to null, which is reported as 404.
        if (dict == null)
        {
            loginCallBack(404);
            return;
        }

        Debug.Log("deserialized: " + dict.GetType());
        Debug.Log("dict['name']: " + dict["name"]);
        userName = (string)dict["name"];
        StartCoroutine("createUser");

    }

   




    IEnumerator createUser()
    {
        // Both values are URL-escaped so that names with spaces or symbols survive the query
        // string.
        String url = "http://game-server.example/new?id=" + WWW.EscapeURL(FB.UserId) + "&name=" + WWW.EscapeURL(userName);

        Debug.Log("URL: " + url);
        WWW www = new WWW(url);
        yield return www;
        Debug.Log("User creation response: " + www.text);

        Dictionary<string, object> dict = Json.Deserialize(www.text) as Dictionary<string, object>;
        if (!string.IsNullOrEmpty(www.error) || dict == null)
        {
            loginCallBack(404);
            yield break;
        }
        // A negative SCORE leaves the local high score untouched; MiniJSON returns JSON integers
        // as long, hence the casts.
        if ((long)dict["SCORE"]>= 0)
        {
            PlayerPrefs.SetInt("highscore", (int)((long)dict["SCORE"]));
        }


        PlayerPrefs.SetString("userID", FB.UserId);
        PlayerPrefs.SetString("userName", userName);
        PlayerPrefs.SetInt("fbLogin", 1);

        loginCallBack(200);//success
    }




}
