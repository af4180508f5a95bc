/*
 * Shows the global ranking after a game. getGlobalRankingData shows a loading state and starts a
 * thread that tests the connection. notifyMainThread stores the result in volatile fields that
 * Update polls, so networkTestCallBack changes the panels on Unity's main thread. With no
 * connection an error panel shows; with no saved user ID the Facebook login panel shows, and a
 * successful login reruns the request. Otherwise contactWebService sends the score, reads the
 * player's rank and the user list, and builds the table rows, giving the world-leader medal when
 * the flag is set and the rank matches a row.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using Facebook.MiniJSON;
using System.Collections.Generic;
using System.Threading;

public class GlobalRankingManager : MonoBehaviour
{
    public VerticalLayoutGroup tableContent;
    public GameObject loadingGraphic, noInternetConnectionPanel, fbLoginPanel;
    public FacebookManager fbManager;
    public Text highScoreValue;
    public Text rankValue;
    public Text rankLabel;
    public AchievementCreator achievementCreator;
    private int userScore;
    bool isHighScore;
    /// <summary>
    /// These flags are shared with the connection test running on another thread and read in
    /// Update, hence volatile.
    /// </summary>
    volatile bool networkStatus;
    volatile bool doneWithThread;
    bool scoreNotUpdated = true;



    public delegate void userCreationCallBack(bool result);

    void Awake()
    {
    }

    private void Start()
    {
    }

    private void loginCallBack(int responseStatus) // triggered by FB, user's reponse
    {
        // Only 200 and 100 are handled; any other status leaves the panels as they are.
        switch (responseStatus)
        {
            case 200:
                {
                    Debug.Log("Retrying");
                    // A 200 status means the user ID is now saved in PlayerPrefs, so the retry
                    // takes the web-service path, using the score and flag stored earlier.
                    getGlobalRankingData(userScore, isHighScore);
                    break;
                }
            case 100:
                {
                    Debug.Log("User cancelled the login");


                noInternetConnectionPanel.SetActive(true);
                    loadingGraphic.SetActive(false);
                    fbLoginPanel.SetActive(false);
                    // Reuses the no-connection panel to show a login failure message.
                    noInternetConnectionPanel.transform.GetComponentInChildren<Text>().text= "Failed to login\nwith FB";
                            break;
                }
        }
    }

    public void requestFBLogin()// triggered on rankbutton clicked
    {
        fbManager.logInWithFacebook(loginCallBack);
    }

    private void networkTestCallBack()
    {
        if (!networkStatus)
        {

            noInternetConnectionPanel.SetActive(true);
            loadingGraphic.SetActive(false);
            fbLoginPanel.SetActive(false);
            Debug.Log("GlobalRankingManager: No internet connection");
            tableContent.gameObject.SetActive(false);
        }
        else if (PlayerPrefs.GetString("userID").Equals(string.Empty))
        {
            // An empty stored user ID means no Facebook login has been saved yet, so the login
            // panel is shown instead of the table.
            scoreNotUpdated = false;
            fbLoginPanel.SetActive(true);
            loadingGraphic.SetActive(false);
            noInternetConnectionPanel.SetActive(false);
        }
        else
        {
            noInternetConnectionPanel.SetActive(false);
            tableContent.gameObject.SetActive(true);
            loadingGraphic.SetActive(false);
            fbLoginPanel.SetActive(false);
            // Started by name, matching the StopCoroutine call inside contactWebService.
            StartCoroutine("contactWebService");
        }
    }

    private void notifyMainThread(bool status)
    {
        // networkStatus is written before doneWithThread, so when Update sees the done flag it
        // reads the status from this test.
        networkStatus = status;
        doneWithThread = true;
    }
    public void threadFunc()
    {
        NetworkTester.testConnectionDelegated(notifyMainThread);

    }

    public void getGlobalRankingData(int score, bool isHS)
    {

        loadingGraphic.SetActive(true);
        noInternetConnectionPanel.SetActive(false);
        tableContent.gameObject.SetActive(false);
        fbLoginPanel.SetActive(false);
        userScore = score;
        isHighScore = isHS;

        rankLabel.gameObject.SetActive(false);
        rankValue.gameObject.SetActive(false);

        highScoreValue.text = userScore + "";

        loadingGraphic.GetComponentInChildren<Text>().text = "Checking network\nconnection";
        // The connection test runs on its own thread so that the frame is not blocked while it
        // waits.
        Thread thread = new Thread(threadFunc);
        thread.Start();

    }

    IEnumerator contactWebService()
    {
        Debug.Log("Request made");
        string url = string.Empty;
        yield return null;
        loadingGraphic.SetActive(true);

        loadingGraphic.GetComponentInChildren<Text>().text = "Fetching data from\nserver";

        // Sends the latest game's score along with the stored user ID; the reply carries rank,
        // flag and users.
        url = ("http://game-server.example/update?id=" + (PlayerPrefs.GetString("userID")) +  "&score=" + userScore);

        Debug.Log(url);


            // Old rows are destroyed at the end of the frame, before the new rows are built from
            // the response.
            for (int x = 0; x < tableContent.transform.childCount; x++)
            {
                Destroy(tableContent.transform.GetChild(x).gameObject);
            }



            WWW www = new WWW(url);
            yield return www;
            string response = www.text;
            Debug.Log("Error:" + www.error + "Response: " + response);



            Debug.Log("Response: " + response);
            if (string.IsNullOrEmpty(www.error))
            {
                Debug.Log("response: " + response);
                rankLabel.gameObject.SetActive(true);
                rankValue.gameObject.SetActive(true);
                Dictionary<string, object> dict = Json.Deserialize(response) as Dictionary<string, object>;
                Debug.Log("Count" + dict.Count + " ");

                // rank is compared as text with each row's position, so it must match the
                // one-based number shown, e.g. "3" for the third row.
                string userRank = dict["rank"].ToString();

                object temp = dict["flag"];
                Debug.Log("str Flag value: " + temp);
                // MiniJSON returns a JSON true or false as bool, so this cast holds only when flag
                // is a JSON boolean.
                bool flag = (bool)temp;

                rankValue.text = userRank;
                Debug.Log("Flag value: " + flag);
                Debug.Log("userRank: " + userRank);
                Debug.Log(dict["users"].ToString());

                // MiniJSON turns JSON arrays into List<object> and objects into Dictionary<string,
                // object>; SCORE comes back as long.
                List<System.Object> usersL = (List<System.Object>)dict["users"];
                GameObject tableHeadingPrefab = (GameObject)Instantiate(Resources.Load("tableHeading"));
                tableHeadingPrefab.transform.SetParent(tableContent.transform);

                for (int i = 0; i < usersL.Count; i++)
                {
                    Dictionary<string, object> userDict = (Dictionary<string, object>)usersL[i];
                    Debug.Log("name: " + (long)userDict["SCORE"]);
                    GameObject rowPrefab = (GameObject)Instantiate(Resources.Load("rankRow"));


                    // The first child of each row prefab holds three Text children: position, name
                    // and score.
                    rowPrefab.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = (i + 1) + string.Empty;
                    rowPrefab.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = (string)userDict["NAME"];
                    rowPrefab.transform.GetChild(0).GetChild(2).GetComponent<Text>().text = ((long)userDict["SCORE"]) + "";
                    // Example: rank "1" with flag true highlights the first row and calls
                    // addWorldLeaderAch; with flag false no row is highlighted.
                    if (flag)
                    {
                        if ((i + 1) + string.Empty == userRank)
                        {
                            rowPrefab.transform.GetChild(0).GetComponent<Image>().enabled = true;
                            achievementCreator.addWorldLeaderAch();
                        }
                    }

                    rowPrefab.transform.SetParent(tableContent.transform);
                }


                loadingGraphic.SetActive(false);
            }
            else
            {
                noInternetConnectionPanel.transform.GetChild(1).GetComponent<Text>().text = "Something went wrong in the server";
                noInternetConnectionPanel.SetActive(true);
                fbLoginPanel.SetActive(false);
                loadingGraphic.SetActive(false);
                tableContent.gameObject.SetActive(false);
                StopCoroutine("contactWebService");
            }
        
    

    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            gameObject.GetComponentInParent<GUIManager>().showMainMenu();
        }

        // Checked every frame; the flag is cleared after the callback, so each test result is
        // handled once.
        if (doneWithThread)
        {
            networkTestCallBack();
            doneWithThread = false;
        }


    }
}
