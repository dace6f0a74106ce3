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
		void LBResponseReceived(int result, ArrayList scores,string aUsePosition,string aTotalNumber,string aUserScore);
	}
	
	public ArrayList scoreItems = new ArrayList();
	
	private string m_player_name=string.Empty;
	
	private string userpostion=string.Empty;
	private string tottalPlayer = string.Empty;
	
	int callGetscore ;
	int abcd;
	
	private ScoreManagerInterface observer;
	
	private static ScoreManager _instance = null;
	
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
		DontDestroyOnLoad(transform.gameObject);
	}


	public void SaveScore(float score,int level)
	{
		float highScin = 0.0f;
		highScin = PlayerPrefs.GetFloat("HighScore"+level);

		print("save score 1");
		if(highScin<=score)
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
		scoreItems.Clear();
		string tempGetTmep = GetHighscoreUrl;
		tempGetTmep +="limit=100&";
		tempGetTmep +="smAppId=YOUR_APP_ID&";
		tempGetTmep +="userId="+ SystemInfo.deviceUniqueIdentifier +"&";
		tempGetTmep +="deviceId="+ SystemInfo.deviceUniqueIdentifier +"&";
		tempGetTmep +="&order=DESC";
		tempGetTmep +="&order1=ASC";
		tempGetTmep +="&duration=0&";
		tempGetTmep +="leaderBordType=2&";
		tempGetTmep +="&level="+Level+"&";
		tempGetTmep +="&totalUsers=&";
		tempGetTmep +="&TS="+DateTime.Now.Ticks;

		Debug.Log("request "+tempGetTmep);

		WWW www = new WWW(tempGetTmep);
		
		yield return www;
		
		if(!string.IsNullOrEmpty(www.error)) 
		{
			observer.LBResponseReceived((int) -1, null,null,null,null);
		}
		
		else 
		{ 
		
			if(www.text == string.Empty)
			{
				Debug.Log("www test empty");
				observer.LBResponseReceived((int) -1, null,null,null,null);
			}
			else
			{
				scoreItems.Clear();

				JSONNode N = JSONNode.Parse(www.text);
				JSONArray scoreArray = N["score"].AsArray;
				userpostion = (string) N["user-position"];
				tottalPlayer = (string) N["totalUsers"];
				if (scoreArray != null && scoreArray.Count>0)
						{
						int counter=0;
						while(counter <scoreArray.Count)
						{
						    ScoreItem temp = new ScoreItem();
						    JSONNode tempNode =  scoreArray[counter];
						    temp.name = (string) tempNode["name"];
						    temp.score = (string) tempNode["score"];
						    temp.userLevelNum = (string) tempNode["level"];
						    temp.country = (string) tempNode["countryName"];   
						    scoreItems.Add(temp);
						    counter ++;
						}
					}
				
				observer.LBResponseReceived((int) 0, scoreItems,(string)N["user-position"],(string)N["totalUsers"],(string)N["user-score"]);
			}
		}
	}

	private IEnumerator SendScoretoServer(string name, int score,int levelnumber)
	{
		Debug.Log ("name  >> "+name+" << score >> "+score+"<<levelnumber >> "+levelnumber);

		int highscore = StatsController.Instance.HighestScore;
		Debug.Log ("in post score high 1 "+highscore+"hfhfhfh"+score);
		if(highscore <= score){
		highscore = score;
		
		string tempGetTmep = PostScoreUrl;
		tempGetTmep +="smAppId=YOUR_APP_ID&";
		tempGetTmep +="userIdType=0&";
		tempGetTmep +="userId="+ SystemInfo.deviceUniqueIdentifier +"&";
		tempGetTmep +="&level="+levelnumber+"&";
		tempGetTmep +="deviceId=390493840939fueoiwur935&";
		tempGetTmep +="score="+score+"&";
		tempGetTmep +="name="+WWW.EscapeURL(name)+"&";

		tempGetTmep +="pId=1&";
		tempGetTmep +="rank=0&";
		tempGetTmep +="extra1=0&";
		tempGetTmep +="extra2=0&";
		tempGetTmep +="leaderBordType=2&";
		tempGetTmep +="extraStr1=N/A&";
		tempGetTmep +="extraStr2=N/A&";
		tempGetTmep +="TS="+DateTime.Now.Ticks;
		
		Debug.Log ("url "+tempGetTmep);
		
		
		WWW www = new WWW(tempGetTmep);
		
		yield return www;
		}
	}
}
