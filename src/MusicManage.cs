/*
 * Plays background music from prefabs and keeps its volume and mute settings in static state.
 * Setting MusicName loads the prefab through PrefabLoader without caching, creates it, keeps it
 * across scene loads, and gives its AudioSource the current volume and mute. Assigning a new
 * current object first hands the old one to a MusicFader and calls its Stop with MusicFadeTime.
 * IsMute and MusicLevel update the live AudioSource as well as the stored values.
 */
using UnityEngine;

public static class MusicManage
{
	static bool ismute = false;	//mute
	private static GameObject currentmusicgameobject;
	private static float musicfadetime = 1.0f;
	private static float musiclevel = 1.0f;
	private static string musicname = string.Empty;
	
	//播放音乐渐变的时间
	public static float MusicFadeTime
	{
		get
		{
			return musicfadetime;
		}
		set
		{
			musicfadetime = value;
		}
	}
	
	//mute
	public static bool IsMute
	{
		set
		{
			// Setting the same value again does nothing, so the current source is left alone.
			if (ismute == value) return;
			ismute = value;
			
			if(CurrentMusicGameObject!=null)
			{
				AudioSource audiosource = CurrentMusicGameObject.GetComponent<AudioSource>();
				if(audiosource!=null) audiosource.mute = ismute;
			}

		}
		
		get
		{
			return ismute;
		}
	}
	
	//背景音乐大小,0-1
	public static float MusicLevel
	{
		set
		{
			musiclevel = value;
			// Values outside the range are clamped, so -0.2 is stored as 0 and 1.5 as 1.
			if(musiclevel<0) musiclevel = 0;
			else if(musiclevel>1)musiclevel = 1;
			
			if(CurrentMusicGameObject!=null)
			{
				AudioSource audiosource = CurrentMusicGameObject.GetComponent<AudioSource>();
				// The volume is the square of the level, so a level of 0.5 gives a volume of 0.25.
				if(audiosource!=null) audiosource.volume = musiclevel*musiclevel;
			}
		}
		
		get
		{
			return musiclevel;
		}
	}
	
	//当前播放的音乐对象,会自动渐变过去
	private static GameObject CurrentMusicGameObject
	{
		set
		{
			if(currentmusicgameobject != null)
			{
				// The old object gets a new MusicFader each time it is replaced.
				currentmusicgameobject.AddComponent<MusicFader>().Stop(musicfadetime);
			}
			currentmusicgameobject = value;
		}
		
		get
		{
			return currentmusicgameobject;
		}
	}
	
	//设置音乐名称,调用这个接口播放数据
	public static string MusicName
	{
		set
		{
			if(musicname.CompareTo(value)==0) return;	//相同的名字不用地要操作
			musicname = value;
			// An empty name stops the current music without starting any new music.
			if(musicname.Length==0)
			{
				//这时需要关闭当前音乐
				CurrentMusicGameObject = null;
				return;
			}
			Object prefab = PrefabLoader.Load(musicname,false);
			if (prefab == null)
			{
				// The name "none" fails to load without logging an error. The new name is already
				// stored, so the old music keeps playing.
				if(musicname.CompareTo("none")!=0) Debug.LogError("Play Music Not Found : " +musicname);
				return ;
			}
			CurrentMusicGameObject = Object.Instantiate(prefab)as GameObject;//播放prefab
			// This keeps the music playing when a new scene loads.
			Object.DontDestroyOnLoad(CurrentMusicGameObject);
			AudioSource audiosource = CurrentMusicGameObject.GetComponent<AudioSource>();
			if(audiosource!=null)
			{
				audiosource.volume = musiclevel*musiclevel;
				audiosource.mute = ismute;
			}
		}
		
		get
		{
			return musicname;
		}
	}
}
