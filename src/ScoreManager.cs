/*
 * Acts as a leaderboard client that lasts across scenes. SaveScore passes a level's score on to be
 * sent when it reaches the stored local high score and a user name exists. GetLeaderBoardScores
 * downloads up to 100 entries for a level and hands them to an observer. Both run as coroutines
 * over WWW requests that carry the device identifier and a tick-count timestamp in the query.
 * Parsed entries are kept in scoreItems as ScoreItem objects, and the result goes to the observer
 * set by the most recent GetLeaderBoardScores call.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;
using System.Text;
using System.Security.Cryptography;


public class ScoreManager : MonoBehaviour
{
	string PostScoreUrl = "http://leaderboard.example/smleaderboardv2/SaveScore?";
	string GetHighscoreUrl = "http://leaderboard.example/smleaderboardv2/GetScore?";


	public interface ScoreManagerInterface
	{
		/// <summary>
		/// result is 0 on success. It is -1 when the request errors or returns empty text, and then
		/// every other argument is null.
		/// </summary>
		void LBResponseReceived(int result, ArrayList scores,string aUsePosition,string aTotalNumber,string aUserScore);
	}
	
	public ArrayList scoreItems = new ArrayList();
	
	private string m_player_name=string.Empty;
	
	private string userPosition=string.Empty;
	private string totalPlayers = string.Empty;
	
	int callGetscore ;
	int abcd;
	
	private ScoreManagerInterface observer;
	
	private static ScoreManager _instance = null;
	
	/// <summary>
	/// Falls back to searching the scene if Awake has not run yet.
	/// </summary>
	public static ScoreManager getInstance(){
		if (_instance == null){
			_instance =  (ScoreManager) FindObjectOfType(typeof(ScoreManager));
		}
		return _instance;
	}
	
	public class ScoreItem
	{
		public string name;
		public string score;
		public string userLevelNum;
		public string country;
	}
	
	void Awake()
	{
		_instance = this;
		// Keeps the object alive across scene loads, so the same instance serves later scenes.
		DontDestroyOnLoad(transform.gameObject);
	}


	public void SaveScore(float score,int level)
	{
		float highScore = PlayerPrefs.GetFloat("HighScore"+level);

		print("save score 1");
		// A missing HighScore key reads as 0, and equal scores also pass.
		if(highScore<=score)
		{
			print("save score 2");
			if(PlayerPrefs.HasKey("UserName"))
			{
				print("save score 3");
				StartCoroutine(SendScoretoServer(PlayerPrefs.GetString("UserName", this.m_player_name),(int) score,level));
			}

		}
	}

	public float GetHighScore(int Level){

		return PlayerPrefs.GetFloat("HighScore"+Level);
	}

	public IEnumerator GetLeaderBoardScores(int Level, ScoreManagerInterface aObserver)
	{
		observer=aObserver;
		// scoreItems is shared and cleared for each request, so a list handed to an earlier
		// observer changes as well.
		scoreItems.Clear();
		string url = GetHighscoreUrl;
		url +="limit=100&";
		url +="smAppId=YOUR_APP_ID&";
		url +="userId="+ SystemInfo.deviceUniqueIdentifier +"&";
		url +="deviceId="+ SystemInfo.deviceUniqueIdentifier +"&";
		url +="&order=DESC";
		url +="&order1=ASC";
		url +="&duration=0&";
		url +="leaderBordType=2&";
		url +="&level="+Level+"&";
		url +="&totalUsers=&";
		// The tick timestamp makes each URL unique.
		url +="&TS="+DateTime.Now.Ticks;

		Debug.Log("request "+url);

		WWW www = new WWW(url);
		
		yield return www;
		
		if(!string.IsNullOrEmpty(www.error)) 
		{
			observer.LBResponseReceived(-1, null,null,null,null);
		}
		
		else 
		{ 
		
			if(www.text == string.Empty)
			{
				Debug.Log("www test empty");
				observer.LBResponseReceived(-1, null,null,null,null);
			}
			else
			{
				scoreItems.Clear();

				JSONNode N = JSONNode.Parse(www.text);
				JSONArray scoreArray = N["score"].AsArray;
				// user-position and totalUsers are stored in fields here, and the callback reads
				// them again from N.
				userPosition = N["user-position"];
				totalPlayers = N["totalUsers"];
				if (scoreArray != null && scoreArray.Count>0)
						{
						int counter=0;
						while(counter <scoreArray.Count)
						{
						    ScoreItem item = new ScoreItem();
						    JSONNode itemNode =  scoreArray[counter];
						    item.name = itemNode["name"];
						    item.score = itemNode["score"];
						    item.userLevelNum = itemNode["level"];
						    item.country = itemNode["countryName"];   
						    scoreItems.Add(item);
						    counter ++;
						}
					}
				
				// The observer gets the list even when the score array is missing or empty.
				observer.LBResponseReceived(0, scoreItems,N["user-position"],N["totalUsers"],N["user-score"]);
			}
		}
	}

	private IEnumerator SendScoretoServer(string name, int score,int levelnumber)
	{
		Debug.Log ("name  >> "+name+" << score >> "+score+"<<levelnumber >> "+levelnumber);

		int highscore = StatsController.Instance.HighestScore;
		Debug.Log ("in post score high 1 "+highscore+"hfhfhfh"+score);
		// Sends only when the score also reaches the stats controller's highest score; otherwise
		// the coroutine ends without a request.
		if(highscore <= score){
		highscore = score;
		
		string url = PostScoreUrl;
		url +="smAppId=YOUR_APP_ID&";
		url +="userIdType=0&";
		url +="userId="+ SystemInfo.deviceUniqueIdentifier +"&";
		url +="&level="+levelnumber+"&";
		url +="deviceId=390493840939fueoiwur935&";
		url +="score="+score+"&";
		// The name is URL-escaped; the other values are numbers or fixed text.
		url +="name="+WWW.EscapeURL(name)+"&";

		url +="pId=1&";
		url +="rank=0&";
		url +="extra1=0&";
		url +="extra2=0&";
		url +="leaderBordType=2&";
		url +="extraStr1=N/A&";
		url +="extraStr2=N/A&";
		url +="TS="+DateTime.Now.Ticks;
		
		Debug.Log ("url "+url);
		
		
		WWW www = new WWW(url);
		
		// The response is waited for but never read.
		yield return www;
		}
	}
}
