/*
 * Keeps the player's options in protected fields, starting from the values in SetDefault, and
 * writes every change straight to a binary file. Each setter stores its value, and the sound and
 * music setters also pass it to MusicManage or SoundManage. SaveToDisk then copies all fields into
 * a SaveDataSet and overwrites the file. SettingDataToSystem applies all stored values at once,
 * and ResetAll restores the defaults, saves them and applies them, in that order. The class never
 * reads the file itself.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using I2.Loc;


/// <summary>
/// The player's settings (sound, music, language, Facebook id and server token). Every property
/// setter writes the record to GetSaveFilename(); UserSaveGameData reads it back in LoadFromDisk.
/// </summary>
public class BaseSaveData
{
	/// <summary>
	/// BinaryFormatter needs this attribute. The fields mirror the protected fields one to one, and
	/// SaveToDisk copies each of them.
	/// </summary>
	[System.Serializable]
	public class SaveDataSet {
		public bool   beModified	= false;
		public int 	  saveCount 	= 0;
		public bool   firstTimePlay;
		public bool soundOpen;
		public bool musicOpen;
		public float soundLevel;
		public float musicLevel;
		public string language;
		public string fbID;
		public string token;
	}

	/// <summary>
	/// beModified and saveCount change only in SetDefault and SaveToDisk: they start as false and
	/// 0, and three setter calls leave them as true and 3.
	/// </summary>
	protected bool		beModified;
	protected int		saveCount;
	protected bool		firstTimePlay;
	protected bool		soundOpen;
	protected bool		musicOpen;
	protected float		soundLevel;
	protected float		musicLevel;
	protected string	language;
	protected string	fbID;
	protected string	token;

	//=========================
	public BaseSaveData()
	{
		SetDefault();
	}

	public string	Token
	{
		get
		{
			return token;
		}
		set
		{
			token = value;
			// Every set rewrites the whole file, even when the new value equals the old one.
			SaveToDisk();
		}
	}

	public string	Language
	{
		get
		{
			return language;
		}
		set
		{
			language = value;
			SaveToDisk();
		}
	}

	public string	FBID
	{
		get
		{
			return fbID;
		}
		set
		{
			fbID = value;
			SaveToDisk();
		}
	}

	public bool		FirstTimePlay
	{
		get
		{
			return firstTimePlay;
		}
		set
		{
			firstTimePlay = value;
			SaveToDisk();
		}
	}

	// The music and sound setters also apply the new value, so a switch in the options is heard
	// at once.
	public bool		MusicOpen
	{
		get
		{
			return musicOpen;
		}
		set
		{
			musicOpen = value;
			// The flag is inverted for the manager, so setting MusicOpen to false mutes the music.
			MusicManage.IsMute = !musicOpen;
			SaveToDisk();
		}
	}

	public bool		SoundOpen
	{
		get
		{
			return soundOpen;
		}
		set
		{
			soundOpen = value;
			SoundManage.IsMute = !soundOpen;
			SaveToDisk();
		}
	}

	public float	MusicLevel
	{
		get
		{
			return musicLevel;
		}
		set
		{
			musicLevel = value;
			MusicManage.MusicLevel = musicLevel;
			SaveToDisk();
		}
	}

	public float	SoundLevel
	{
		get
		{
			return soundLevel;
		}
		set
		{
			soundLevel = value;
			SoundManage.SoundLevel = soundLevel;
			SaveToDisk();
		}
	}

	//------------------------------
	public virtual void		SettingDataToSystem()
	{
		MusicManage.IsMute = !musicOpen;
		MusicManage.MusicLevel = musicLevel;
		SoundManage.IsMute = !soundOpen;
		SoundManage.SoundLevel = soundLevel;

		// A null or empty language leaves the current localization language as it is.
		if (!string.IsNullOrEmpty(language))
		{
			LocalizationManager.CurrentLanguage = language;
		}
	}

	public virtual void		ResetAll()
	{
		// Saving comes before applying, so the file holds the defaults even if applying them
		// fails.
		SetDefault();
		SaveToDisk();
		SettingDataToSystem();
	}

	public string	GetSaveFilename()
	{
		return Application.persistentDataPath + "/savegame.dat";
	}

	//------------------------------
	void	SetDefault()
	{
		beModified		= false;
		saveCount		= 0;
		firstTimePlay	= true;
		soundOpen		= true;
		musicOpen		= true;
		soundLevel		= 1.0f;
		musicLevel		= 1.0f;
		language		= "English";
		fbID			= string.Empty;
		token			= string.Empty;
	}

	void	SaveToDisk()
	{
		beModified = true;
		// This counts writes made in this session only: the count restarts from 0 whenever
		// SetDefault runs.
		saveCount++;

		SaveDataSet st = new SaveDataSet();
		st.beModified		= beModified;
		st.saveCount		= saveCount;
		st.firstTimePlay	= firstTimePlay;
		st.soundOpen		= soundOpen;
		st.musicOpen		= musicOpen;
		st.soundLevel		= soundLevel;
		st.musicLevel		= musicLevel;
		st.language			= language;
		st.fbID				= fbID;
		st.token			= token;

		BinaryFormatter bf = new BinaryFormatter();
		// File.Create truncates an existing file, so each save replaces the previous record
		// instead of adding to it.
		FileStream file = File.Create(GetSaveFilename());
		bf.Serialize(file, st);
		file.Close();
	}
}
