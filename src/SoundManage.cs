/*
 * Spawns one-shot sound prefabs by resource name under a shared parent object and applies a global
 * volume and mute setting. Volume and mute are read only at spawn time; each spawned sound gets a
 * SoundSelfDestroy so it removes itself once done.
 */
using UnityEngine;

public static class SoundManage
{
	static bool ismute = false;

	static Transform soundContainer = null;
	
	static float soundfadetime = 1;
	static float soundlevel = 1;
	
	static public float SoundFadeTime
	{
		get
		{
			return soundfadetime;
		}
		set
		{
			soundfadetime = value;
		}
	}
	
	static public bool IsMute
	{
		get
		{
			return ismute;
		}
		set
		{
			// Takes effect only for sounds spawned afterwards; sounds already playing keep their
			// mute state.
			if (ismute == value)
				return;
			
			ismute = value;
		}
	}
	
	static public float SoundLevel
	{
		get
		{
			return soundlevel;
		}
		set
		{
			// Clamped to the range 0 to 1.
			soundlevel = value;

			if( soundlevel <0)
			{
				soundlevel = 0f;
			}
			else if( soundlevel > 1f)
			{
				soundlevel = 1;
			}
		}
	}
	
	static public Transform SoundContainer
	{
		get
		{
			// Unity's null check is also true for a destroyed object, so a new container is made
			// if a scene load removed the old one.
			if (soundContainer == null)
			{
				soundContainer = (new GameObject()).transform;
				soundContainer.name = "AllSound";
			}
			return soundContainer;
		}
	}
	
	static public void PlaySoundByName(string strSoundName)
	{
		if (strSoundName.Length == 0)
		{
			return;
		}
			
		// Play sound does not use path and extension. Just the Name!!
		// exam : "SOUND/CLICK" instead of "SOUND/CLICK.prefab"
		
		Object goPrefab = PrefabLoader.Load(strSoundName, true);
		if (goPrefab == null)
		{
			Debug.LogError("Play Sound Not Found : " + strSoundName);
			return;
		}

		GameObject go = Object.Instantiate(goPrefab) as GameObject;
		AudioSource asc = go.GetComponent<AudioSource>();
		
		go.transform.parent = SoundContainer;
		
		if (asc != null)
		{
			// The level is squared for a gentler curve, e.g. 0.5 plays at 0.25.
			asc.volume = soundlevel*soundlevel;
			asc.mute = ismute;

			go.AddComponent<SoundSelfDestroy>();
		}
		else
		{ 
			Debug.LogError("Error This is not a sound prefeb : " + strSoundName);
		}
	}


}
