/*
 * Holds a player's game progress and keeps it in step across a local binary file, a bundled JSON
 * default and a server. On construction it reads the local file if one exists and passes the
 * loaded object to ST<UserProgressData>.Reset; otherwise it fills itself from the bundled
 * resource. A static flag skips that loading while the server copy is being parsed from JSON. Save
 * stamps the time, bumps save_count, writes the file and, when FBManager.IsFBLoggedIn is true,
 * PUTs JSON to the server. LoadFromServer adopts the server copy only when its save_count is
 * higher. Request callbacks pass through the static scallback fields, which are set before each
 * request and read when it completes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using BestHTTP;
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;

/// <summary>
/// Callback signatures passed into Save and LoadFromServer; none take arguments, so callers learn
/// only which outcome happened.
/// </summary>
public delegate void OnSaveSuccess();
public delegate void OnSaveFailed();
public delegate void OnLoadSaveSuccess();
public delegate void OnLoadSaveNotFoudUser();

/// <summary>
/// Static slots for the callbacks of the latest save and load requests; because they are shared,
/// starting a second request before the first completes replaces the callbacks the first one will
/// invoke.
/// </summary>
public static class  scallback
{
	public static OnSaveSuccess pSaveSuccess=null;		
	public static OnSaveFailed	pSaveFailed=null;									

	public static OnLoadSaveSuccess		eventCallSuccess;		
	public static OnLoadSaveNotFoudUser eventCallNotFound;										

}

[Serializable]
public class UserProgressData {

	private string _alloc_id=string.Empty;
	/// <summary>
	/// Read once when the type is initialised; the constructor and SaveToFile both use this path.
	/// </summary>
	private static string  pathsaveprogresspath = all_config.localSavePath;

	[Serializable]
	public class PlayAssets {
		public PlayAssets() {}
		public int neodymiums {get;set;}
		public int golds {get;set;}
		public int live {get;set;}
		public long last_live {get;set;}
	}	
	
	
	[Serializable]
	public class EventLog {
		public EventLog() {}
		public string eventName{get;set;}
		public int	num_active{get;set;}
	}	

	[Serializable]
	public class Suite {
		public Suite() {}
		public int col_0 {get;set;}
		public int col_1 {get;set;}
		public int col_2 {get;set;}
		public int col_3 {get;set;}
		public int col_4 {get;set;}
		public int col_5 {get;set;}
		public int col_6 {get;set;}

	}	

	[Serializable]
	public class MySuite {
		public MySuite() {}
		public int current {get;set;}
		public List<Suite> suites {get;set;}
	}	

	
	
	[Serializable]
	public class AllowCustomizeMale {
		public AllowCustomizeMale() {}
		public List<bool> head {get;set;}
		public List<bool> skin {get;set;}
		public List<bool> hair {get;set;}
		public List<bool> haircolor {get;set;}
		public List<bool> suite {get;set;}
	}	

	[Serializable]
	public class AllowCustomizeFemale {
		public AllowCustomizeFemale() {}
		public List<bool> head {get;set;}
		public List<bool> skin {get;set;}
		public List<bool> hair {get;set;}
		public List<bool> haircolor {get;set;}
		public List<bool> suite {get;set;}
	}	
	
	
	[Serializable]
	public class Avatar {
		public Avatar() {}
		public int my_gender  {get;set;}
		public int my_face  {get;set;}
		public int my_eyecolor  {get;set;}
		public int my_facecolor  {get;set;}
		public int my_hair  {get;set;}
		public int my_haircolor  {get;set;}
		public bool my_helmet {get;set;}
		public MySuite my_suite {get;set;}

		public AllowCustomizeMale   allow_customize_male  {get;set;}
		public AllowCustomizeFemale   allow_customize_female {get;set;}
	}	

	
	[Serializable]
	public class Ship {
		public Ship() {}
		public int col_0 {get;set;}
		public int col_1 {get;set;}
		public int col_2 {get;set;}
		public int col_3 {get;set;}
		public int col_4 {get;set;}
		public int col_5 {get;set;}
		public int col_6 {get;set;}
		
	}	
	
	[Serializable]
	public class Ships {
		
		public Ships() {}
		public int current {get;set;}
		public string name {get;set;}
		public List<Ship> ship {get;set;}
		public List<bool> allow_ship {get;set;}
		

		
	}	
	
	[Serializable]
	public class HelperItems {
		public HelperItems() {}
		public List<bool> active_item {get;set;}
		public int item_01 {get;set;}
		public int item_02 {get;set;}
		public int item_03 {get;set;}
		public int item_04 {get;set;}
		public int item_05 {get;set;}
		public int item_06 {get;set;}
		public int item_07 {get;set;}
		public int item_08 {get;set;}
		public int item_09 {get;set;}
		public int item_10 {get;set;}
	}

	
	[Serializable]
	public class BallItems {
		public BallItems() {}
		public int ball_01 {get;set;}
		public int ball_02 {get;set;}
		public int ball_03 {get;set;}
		public int ball_04 {get;set;}
		public int ball_05 {get;set;}
		public int ball_06 {get;set;}
		public int ball_07 {get;set;}
		public int ball_08 {get;set;}
		public int ball_09 {get;set;}
		public int ball_10 {get;set;}
		public int ball_11 {get;set;}
		public int ball_12 {get;set;}
		public int ball_13 {get;set;}
		public int ball_14 {get;set;}
		public int ball_15 {get;set;}
		public int ball_16 {get;set;}
		public int ball_17 {get;set;}
		public int ball_18 {get;set;}
		public int ball_19 {get;set;}
		public int ball_20 {get;set;}
	}

	
	[Serializable]
	public class Stage {
		public Stage() {}
		public int play_count {get;set;}
		public int wins {get;set;}
		public int lose {get;set;}
		public int top_score {get;set;}
		public int star {get;set;}
	
	}
	
	[Serializable]
	public class Planet {
		public Planet() {}
		public int current_stage  {get;set;}
		public List<Stage> stages  {get;set;}
	}
	
	[Serializable]
	public class Progress {
		public Progress() {}
		public int unloked_stage_id {get;set;}
		public int unlocked_planet {get;set;}
		public int unlocked_stage {get;set;}
		public int current_planet {get;set;}
		
		public List<Planet> planets {get;set;}
	}	

	[Serializable]
	public class Savedata {
		public Savedata() {}
		public string display_name { get; set; }
		public PlayAssets play_assets {get;set;}
		public List<EventLog> event_log { get; set; }
		public Avatar avatar {get;set;}
		public Ships  ships {get;set;}
		public HelperItems helper_items {get;set;}
		public BallItems ball_items {get;set;}
		public Progress progress {get;set;}
		public string temp_shortdesc { get; set ;}
	}	
	

	/// <summary>
	/// When the stored id is empty, the first read assigns one from GameID.ID(), so defaults loaded
	/// from JSON get an id on first use while a deserialized object keeps its stored id.
	/// </summary>
	public string	alloc_id{ 
		get
		{
			if(_alloc_id.Length==0)
			{
				_alloc_id=GameID.ID();
			}
			return _alloc_id;
		}
		set
		{
			_alloc_id=value;
		}
	}
	/// <summary>
	/// Incremented by every Save; OnLoadFromServerFinished compares this count to decide whether
	/// the server copy replaces the local one.
	/// </summary>
	public int    	save_count{ get; set;}
	public long  created_savetime{ get; set;}
	public long	 	last_savetime{ get; set;}
	public Savedata savedata { get; set;}

	public int 		gameplaydata_version{ get; set;}	
	/// <summary>
	/// While true the constructor returns at once; OnLoadFromServerFinished sets it around JSON
	/// deserialization so that building the server copy does not reload the local file or the
	/// bundled default.
	/// </summary>
	static bool s_bIn=false;
	/// <summary>
	/// Set after a save gets no response and cleared by any successful save or any load that
	/// returns data.
	/// </summary>
	static private bool bFirstShowOffline=false;
	static bool bHaveShowMessage=false;
	
	public bool showing_rank { get;set;}
	public int	summary_score {get; set;}
	
	
	/// <summary>
	/// Survives adoption of server data, because OnLoadFromServerFinished copies the local value
	/// onto the incoming object.
	/// </summary>
	public bool is_user_goto_prepare { get;set;}
	
	//==========================
	public UserProgressData()
	{//load file on local or the default resource
		
		if(s_bIn) return;
		
		s_bIn=true;
		
		
		
		// load 
		if (File.Exists( pathsaveprogresspath)) {
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open(pathsaveprogresspath, FileMode.Open);
			UserProgressData locallastdata;
			try { locallastdata = (UserProgressData)bf.Deserialize(file); }
			finally { file.Close(); }
			
			ST<UserProgressData>.Reset(locallastdata);
		}
		else
		{//file not found in  device ,try from default int local resource
			// Fallback: the bundled TextAsset named commonsavegame is parsed as JSON straight onto
			// this instance.
			TextAsset asset   = Resources.Load("commonsavegame") as TextAsset;
			string content_data = asset.text;
			JsonConvert.PopulateObject(content_data, this);
		}
	
		s_bIn=false;
	}	

	void Reset()
	{
	}
	

	//==================================================
	public static int GetPlayerEventLog(string	strEventName)
	{
		return UserSaveGameData.Game._GetPlayerEventLog(strEventName);
		
	}	
	
	//--------------------------------
	public static void ResetEventLog(string	strEventName)
	{
		UserSaveGameData.Game._ResetEventLog(strEventName);			
	}

	//--------------------------------
	public static void IncreaseEventLog(string	strEventName)
	{
		UserSaveGameData.Game._IncreaseEventLog(strEventName);		
	}

	//--------------------------------
	public static void SetPlayerEventLog(string	strEventName, int	nNum)
	{
		UserSaveGameData.Game._SetPlayerEventLog(strEventName,nNum);		
	}
	//--------------------------------

	#region EventLog
	public int _GetPlayerEventLog(string	strEventName)
	{
		strEventName=strEventName.ToLower();
		foreach (EventLog el in savedata.event_log)
		{
			if(strEventName.CompareTo(el.eventName.ToLower())==0)
			{
				return el.num_active;
			}
		}		
		return 0;
	}	
	
	//--------------------------------
	public void _ResetEventLog(string	strEventName)
	{
		_SetPlayerEventLog(strEventName,0);			
	}
	//--------------------------------
	public void _IncreaseEventLog(string	strEventName)
	{
		// The count is read and then written, so an event not yet in the list is created with a
		// count of 1.
		_SetPlayerEventLog(strEventName,_GetPlayerEventLog(strEventName)+1);			
	}
	
	//------------------------
	public void _SetPlayerEventLog(string	strEventName, int	nNum)
	{
		strEventName=strEventName.ToLower();
		
		foreach (EventLog el in savedata.event_log)
		{
			if(strEventName.CompareTo(el.eventName.ToLower())==0)
			{
				el.num_active=nNum;
				return;
			}
		}
		EventLog newel=new EventLog();
		newel.eventName=strEventName;
		newel.num_active=nNum;
		savedata.event_log.Add(newel);
		
		
	}
	
	
	#endregion	

	/// <summary>
	/// Serializes the whole object, savedata included, with Json.NET; SaveToServer sends this text
	/// as the request body.
	/// </summary>
	public string toJson()
	{
		

		return	JsonConvert.SerializeObject(this);
	}

	
	////--------------------------------------------------------------------
	public void Save(OnSaveSuccess callback1=null,OnSaveFailed	callback2=null)
	{
		
				
		DateTime dt0 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// Seconds since the Unix epoch in UTC, truncated to int before being stored in the long
		// field. Example: 90.7 seconds after the epoch stores 90.
		last_savetime=(int)(DateTime.UtcNow - dt0).TotalSeconds;

		// Incremented before writing, so the file and the server copy both carry the new count.
		save_count++;
		

		SaveToFile();
		
		// The upload happens only when this is true; otherwise neither callback is ever invoked.
		if(FBManager.IsFBLoggedIn)
		{
			SaveToServer(callback1,callback2);
						
		}
			
		
	}	
		
	//------------------------------------------------
	public void SaveToFile ()
	{
		
			BinaryFormatter bf = new BinaryFormatter();
			// File.Create replaces any existing file, so each save overwrites the previous local
			// copy.
			FileStream file = File.Create (pathsaveprogresspath);
			bf.Serialize (file, this);
			file.Close ();
	}
	
	//------------------------------------------------
	public void SaveToServer(OnSaveSuccess callback1=null,OnSaveFailed	callback2=null)
	{
		
		// PUT to all_config.server_user_savepath; the body is the JSON of UserSaveGameData.Game,
		// which need not be this instance.
		HTTPRequest request = new HTTPRequest(new Uri(all_config.server_user_savepath), HTTPMethods.Put, OnRequestFinished);
		scallback.pSaveSuccess=callback1;
		scallback.pSaveFailed=callback2;//set share parameter before call send
		request.RawData=System.Text.Encoding.UTF8.GetBytes(UserSaveGameData.Game.toJson());
		request.Timeout = TimeSpan.FromSeconds(20);
		request.Send();	
		
		
	}

	
	//-------------------
	// Callback function of the request
	private void OnRequestFinished(HTTPRequest request, HTTPResponse response)
	{
		
		// BestHTTP passes a null response when a request ends without a reply, such as on a
		// timeout or connection error; this is treated as a failed save.
		if(response==null)
		{
			if(!bFirstShowOffline && !bHaveShowMessage)
			{
				bHaveShowMessage=true;//only one create;
			}
			bFirstShowOffline=true;
			if (scallback.pSaveFailed!=null)
			{
				scallback.pSaveFailed();
			}
			return;
		}

		// Success needs an HTTP success status and a body that is neither null nor the literal
		// text "null"; anything else fires the failure callback.
		if (response.IsSuccess && response.DataAsText != null && response.DataAsText.CompareTo("null")!=0 )
		{        
			Debug.Log("Save Finished! Text Response received");      
			bFirstShowOffline=false;
			
			//save ok
			if (scallback.pSaveSuccess!=null)
			{
				scallback.pSaveSuccess();
			}
		}
		else
		{
			Debug.Log("Save Failed");
			
			if (scallback.pSaveFailed!=null)
			{
				scallback.pSaveFailed();
			}
		}
	}
		
	
	//------------------------
	public void	LoadFromServer(OnLoadSaveSuccess callback=null,OnLoadSaveNotFoudUser callback2=null )
	{
		scallback.eventCallSuccess=callback;
		scallback.eventCallNotFound=callback2;

		
		// GET with a 10-second timeout; the callbacks were stored just above so that the
		// completion handler can find them.
		var request = new HTTPRequest(new Uri(all_config.server_user_savepath),HTTPMethods.Get, OnLoadFromServerFinished);
		request.Timeout = TimeSpan.FromSeconds(10);
		request.Send();
	}
	
	
	//-------------------
	void OnLoadFromServerFinished(HTTPRequest request, HTTPResponse response)
	{
		// With no reply or an error status, a CV_MSG prefab is created and kept across scene
		// loads, and neither stored callback fires.
		if(response==null || !response.IsSuccess)
		{
			UnityEngine.Object pPrefab = PrefabLoader.Load("system/CV_MSG",true);
			GameObject  go_new=GameObject.Instantiate(pPrefab) as GameObject;
			go_new.name="CV_MSG";
			GameObject.DontDestroyOnLoad(go_new);	
			
			return;
		}
		
		// A body of the literal text "null" counts as no saved data for this user and fires the
		// not-found callback.
		if (response.DataAsText != null && response.DataAsText.CompareTo("null")!=0)
		{   
			s_bIn=true;
			UserProgressData server_data = JsonConvert.DeserializeObject<UserProgressData>(response.DataAsText);
			s_bIn=false;
			int server_save_count = server_data.save_count;
			bool is_user_goto_prepare = ST<UserProgressData>.obj.is_user_goto_prepare;
			int local_save_count=ST<UserProgressData>.obj.save_count;
			bFirstShowOffline=false;
		
		
		
			if(FBManager.IsFBLoggedIn)
			{
				Debug.Log("Load player data from server !!!!!!!");
			}
			// The server copy wins only when its save_count is strictly higher. Local 5 against
			// server 7 adopts the server copy; 5 against 5 keeps the local one. The success
			// callback fires in both cases.
			if(server_save_count>local_save_count)
			{
				server_data.is_user_goto_prepare=is_user_goto_prepare;
				ST<UserProgressData>.Reset(server_data);
			}
			if(scallback.eventCallSuccess!=null)
			{
				scallback.eventCallSuccess();
			}


		}
		else
		{
			Debug.Log("Server Data Not Found Use Default Data");
			if(scallback.eventCallNotFound!=null)
			{
				scallback.eventCallNotFound();
			}
		}   
	}

}
