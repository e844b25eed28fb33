/*
 * Exposes the settings object and the progress object through static properties, and loads
 * settings from disk the first time Config is read. ValidateLoadFromDisk reads a binary
 * SaveDataSet when the file exists, copies its fields onto the object, then applies the settings
 * through SettingDataToSystem.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;


public class UserSaveGameData : BaseSaveData
{
	#region	StaticPublicDataMember
	

	
	
	/// <summary>
	/// Set at the start of loading rather than the end, so that the Config reads inside
	/// ValidateLoadFromDisk do not start the load again.
	/// </summary>
	static  bool			s_bLoaded=false;
	
	public static UserSaveGameData	Config
	{
		get
		{
			UserSaveGameData	saveGame=	ST<UserSaveGameData>.obj;
			if(!s_bLoaded) ValidateLoadFromDisk();
			return saveGame;
		}
	}	

	public static UserProgressData	Game
	{
		get
		{
			return	ST<UserProgressData>.obj;
		}
	}	
	//------------------------------
	public static void	ValidateLoadFromDisk()
	{
		if(s_bLoaded) return;
		
		s_bLoaded=true;
		
		
		string sz = Config.ToString();		
		
		
		
		Config.LoadFromDisk(); 
	
	}		
	#endregion	

	//-------------------------------------------
	//=========================
	public UserSaveGameData()
	{
		
		
		
		Reset();
	}
	
	
	public virtual void		SettingDataToSystem()
	{
		base.SettingDataToSystem();
	
	
	}
	
	
	/// <summary>
	/// With no file, the current values stay as they are, but SettingDataToSystem still runs on
	/// ST&lt;UserSaveGameData&gt;.obj.
	/// </summary>
	protected virtual void	LoadFromDisk()
	{//read and overwrite this object with the file meaning
		

		// load 
		if (File.Exists(GetSaveFilename())) {
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open(GetSaveFilename(), FileMode.Open);
			BaseSaveData.SaveDataSet st;
			try { st = (BaseSaveData.SaveDataSet)bf.Deserialize(file); }
			finally { file.Close(); }
			
			beModified						=st.beModified;
			saveCount						=st.saveCount;

			
			firstTimePlay					=st.firstTimePlay;
			soundOpen						=st.soundOpen;			
			musicOpen						=st.musicOpen;
			soundLevel						=st.soundLevel;
			musicLevel						=st.musicLevel;
			language						=st.language;
			fbID							=st.fbID;
			
			token							=st.token;			
		}
				
		ST<UserSaveGameData>.obj.SettingDataToSystem();
		
	}
	
	public virtual void		ResetAll()
	{
		
		base.ResetAll();
		Reset();
	}
	
	
	public virtual string GetDefaultLanguage()
	{
		return "English";
		
	}
	

	
	void Reset()
	{
	}
	
	

	
	public virtual void		OnUserChangeFBID(string strFBID,string strOldFBID)
	{
		
	}	

}
