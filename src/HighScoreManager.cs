/*
 * Shows the player's stored high score and a server leaderboard, gated by a network check and a
 * stored user ID. showGlobalRanking puts the panels into a loading state and runs the connection
 * test on a worker thread. The worker only sets two volatile fields, which Update polls on the
 * main thread before calling networkTestCallBack. That callback shows the offline panel or the
 * login panel, or starts the contactWebService coroutine, which fetches JSON and rebuilds the
 * table rows. A login result of 200 restarts the whole sequence through showGlobalRanking.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using UnityEngine.UI;
using Facebook.MiniJSON;
public class HighScoreManager : MonoBehaviour {
	public VerticalLayoutGroup tableContent;
	public GameObject loadingGraphic;
	public GameObject noInternetConnectionPanel;
	public GameObject fbLoginPanel;
	public Text highScoreValue;
	public Text rankValue;
	public Text rankLabel;
	
	public Sprite sadMango;
	public Sprite happyApple;
	public Image expressionImg;
	public FacebookManager fbManager;
	/// <summary>
	/// Written by the worker thread and read in Update; its value only counts once doneWithThread
	/// is true.
	/// </summary>
	volatile bool networkStatus;
	private volatile bool doneWithThread = false;
	private int userScore=0;
	private bool scoreNotUpdated = true;

	void Start () {
		Debug.Log ("HighScore Manager Started");
	}
	
	/// <summary>
	/// Only codes 200 and 100 are handled; any other code leaves the panels as they are.
	/// </summary>
	void loginCallBack (int responseStatus) {
		switch (responseStatus) {
		case 200:
			//Probably got the user Data. Retry
			Debug.Log ("Retrying");
			showGlobalRanking ();
			
			break;
		case 100:
			Debug.Log ("User cancelled the login");
			noInternetConnectionPanel.SetActive (true);
			loadingGraphic.SetActive (false);
			fbLoginPanel.SetActive (false);
			
			noInternetConnectionPanel.transform.GetComponentInChildren<Text> ().text = "Failed to login\nwith FB";
			break;
		}
	}
	
	public void requestFBLogin () {
		fbManager.logInWithFacebook (loginCallBack);
	}
	
	void networkTestCallBack () {
		//Results of the connection
		if (!networkStatus) {
			noInternetConnectionPanel.SetActive (true);
			noInternetConnectionPanel.GetComponentInChildren<Text> ().text = "No Internet\nconnection";
			loadingGraphic.SetActive (false);
			fbLoginPanel.SetActive (false);
			Debug.Log ("GlobalRankingManager: No internet connection");
			tableContent.gameObject.SetActive (false);
		} else if (PlayerPrefs.GetString ("userID").Equals (string.Empty)) {
			//Means no user data is present. Prompt the user with a login dialog
			scoreNotUpdated = false;
			fbLoginPanel.SetActive (true);
			loadingGraphic.SetActive (false);
			noInternetConnectionPanel.SetActive (false);
		} else {
			noInternetConnectionPanel.SetActive (false);
			tableContent.gameObject.SetActive (true);
			loadingGraphic.SetActive (false);
			fbLoginPanel.SetActive (false);
			StartCoroutine ("contactWebService");
		}
	}



	/// <summary>
	/// Runs on the worker thread, so it touches no Unity objects. networkStatus is set before
	/// doneWithThread, so Update never sees the flag with a stale status.
	/// </summary>
	void notifyMainThread (bool status){
		//Copy The status from Local thread to the thread in main
		networkStatus = status;
		//Turn off the lock incase the thread was being used to test the network connection by other classes that try to test the connection together. This will not cause conflict
		doneWithThread = true;
	}

	public void threadFunc () {
		NetworkTester.testConnectionDelegated (notifyMainThread);
	}

	public void showGlobalRanking () {
		// A missing highscore key reads as 0, which selects the sad image below.
		userScore = PlayerPrefs.GetInt ("highscore");
		rankLabel.gameObject.SetActive (false);
		rankValue.gameObject.SetActive (false);
		highScoreValue.text = userScore.ToString();
		loadingGraphic.SetActive (true);
		noInternetConnectionPanel.SetActive (false);
		tableContent.gameObject.SetActive (false);
		fbLoginPanel.SetActive (false);
		loadingGraphic.GetComponentInChildren<Text> ().text = "Checking network\nconnection";
		expressionImg.sprite = (userScore > 0)? happyApple : sadMango;
		// The blocking connection test runs off the main thread, so the frame loop keeps drawing
		// the loading graphic.
		Thread t = new Thread (new ThreadStart (threadFunc));
		t.Start ();
	}
	
	
	
	IEnumerator contactWebService (){
		Debug.Log ("Request made");
		loadingGraphic.SetActive (true);
		loadingGraphic.GetComponentInChildren<Text>().text = "Fetching data from\nserver";
		string url = string.Empty;
		Debug.Log (PlayerPrefs.GetString ("userID"));
		url = "http://leaderboard.example/leaderboard?id=" + PlayerPrefs.GetString ("userID");
		
		//Destroy all children and instantiate them again
		for (int i = 0; i < tableContent.transform.childCount; i++) {
			Destroy (tableContent.transform.GetChild (i).gameObject);
		}
		
		WWW www = new WWW (url);
		yield return www;
		
		string response = www.text;
		Debug.Log ("Error:"+ www.error + "Response: "+ response);
		if ( string.IsNullOrEmpty(www.error) ) {
			Debug.Log("response: " + response);
			
			rankLabel.gameObject.SetActive (true);
			rankValue.gameObject.SetActive (true);
			
			// Expects an object holding rank, score and a users array of objects with NAME and
			// SCORE.
			Dictionary <string,object> dict = Json.Deserialize(response) as Dictionary<string, object>;
			
			Debug.Log ("Count"+ dict.Count +" ");
			
			string userRank = dict["rank"].ToString();
			string userHighScore = dict["score"].ToString();
			rankValue.text = userRank;
			highScoreValue.text = userHighScore;
			
			Debug.Log ("userRank: "+ userRank);
			
			Debug.Log (dict["users"].ToString());
			List<object> usersL = (List<object>)dict["users"];
			
			GameObject tableHeadingPrefab = (GameObject)Instantiate (Resources.Load ("tableHeading"));
			tableHeadingPrefab.transform.SetParent (tableContent.transform);
			
			for (int i = 0; i < usersL.Count; i++) {
				Dictionary<string,object> userDict = (Dictionary<string,object>)usersL[i];
				// MiniJSON yields whole numbers as Int64, so this cast and the one below expect
				// integer scores.
				Debug.Log ("name: "+ (Int64)userDict["SCORE"]);
				
				GameObject rowPrefab = (GameObject)Instantiate (Resources.Load ("rankRow"));
				// Row positions come from list order, so the first user is shown as 1.
				rowPrefab.transform.GetChild (0).GetChild (0).GetComponent<Text>().text = (i+1) + string.Empty;
				rowPrefab.transform.GetChild (0).GetChild (1).GetComponent<Text>().text = (string)userDict["NAME"];
				rowPrefab.transform.GetChild (0).GetChild (2).GetComponent<Text>().text = ((Int64)userDict["SCORE"]).ToString();
				// Highlights the row whose 1-based position text equals the rank string; for
				// example, rank "3" marks the row for i = 2.
				if ((i+1).ToString ().Equals (userRank)){
					rowPrefab.transform.GetChild (0).GetComponent<Image>().enabled = true;
				}
				rowPrefab.transform.SetParent (tableContent.transform);
			}
			
			loadingGraphic.SetActive (false);
		} else {
			noInternetConnectionPanel.transform.GetChild (1).GetComponent<Text> ().text = "Something went wrong in the server";
			noInternetConnectionPanel.SetActive (true);
			fbLoginPanel.SetActive (false);
			loadingGraphic.SetActive (false);
			tableContent.gameObject.SetActive (false);
			StopCoroutine ("contactWebService");
		}
	}
	
	void Update () {
		//Handle the 'Back' button on Android
		if (Input.GetKeyUp (KeyCode.Escape)) {
			// Escape is also the Android back key; GetKeyUp fires once, when it is released.
			this.gameObject.GetComponentInParent<GUIManager> ().showMainMenu ();
		}

		// Polled each frame so that networkTestCallBack, which changes the UI, runs on the main
		// thread. Clearing the flag afterwards makes it run once per test.
		if (doneWithThread) {
			networkTestCallBack ();
			doneWithThread = false;
		}
	}
}
