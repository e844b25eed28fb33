/*
 * Runs each scene's lifetime: a black screen fade-in when the scene starts, a fade-out before a
 * queued scene change, an FPS counter, and developer console commands for scenes, language, auto
 * play and audio. FixedUpdate advances the scene clock, Update counts frames and the change
 * countdown, and OnGUI turns both into fade alpha through FadeScreen. SetNextScene queues a
 * change; Update then starts nextSceneNow, which waits until OnGUI reports full black through
 * bDark before loading. The fade overlay is created once and shared by all scenes through static
 * fields, and the last started instance is published through curScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Opencoding.CommandHandlerSystem;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class SceneManage : MonoBehaviour 
{
	/// <summary>
	/// Length in seconds of both the fade-in and the fade-out; IsStateReady also treats it as the
	/// minimum time a scene must have run.
	/// </summary>
	private const float m_FadeInTime = 0.25f;
	public string sceneMusicName=string.Empty;
	public string m_SceneName;
	public bool m_bShowFPS = false;
	public int m_FPS;
	public bool ShowStatusBar;

	private float m_SceneTime = 0f;
	/// <summary>
	/// Scene time as of the previous fixed step; OnGUI reads this one, so the fade lags the clock
	/// by one step.
	/// </summary>
	private float m_OldSceneTime = 0f;
	private float m_TimeForFPS=0f;
	private int m_FrameCount = 0;
	private Texture2D m_BlackTexture;
	/// <summary>
	/// Time spent fading out toward the queued scene, capped at m_FadeInTime by Update.
	/// </summary>
	private float m_CountDownTime = 0;
	/// <summary>
	/// Guards nextSceneNow so Update starts it only once per queued change; OnGUI clears it during
	/// fade-in.
	/// </summary>
	private bool bHaveNext=false;
	/// <summary>
	/// Set by OnGUI once the fade-out reaches full black; nextSceneNow waits on it before loading.
	/// </summary>
	private bool bDark = false;
	public bool m_bBlockFadeIn = false;
	private string m_strNextScenename = string.Empty;
	/// <summary>
	/// Fade overlay kept across scene loads; static so later scenes reuse it instead of creating
	/// another.
	/// </summary>
	public static GameObject s_goFade = null;
	public static Image s_DarkItem;

    public string SceneMusicName
	{
		get
		{
			return sceneMusicName;
		}	
		set
		{
			sceneMusicName = value;
		}
	}		
	private static SceneManage m_CurScene = null;

    /// <summary>
    /// Pairs with the registration in Awake so a destroyed scene object stays out of the command
    /// list.
    /// </summary>
    private void OnDestroy()
    {
        CommandHandlers.UnregisterCommandHandlers(this);
    }

    [CommandHandler]
    private void LoadScene([Autocomplete(typeof(SceneManage), "LevelAutocomplete")] string levelName)
    {
        // The name "restart" stands for the active scene, so it reloads whatever is open.
        if (levelName.CompareTo("restart") == 0)
        {
            levelName = SceneManager.GetActiveScene().name;
        }
        Debug.Log("LoadScene " + levelName);
        SceneManager.LoadScene(levelName);
    }
    static public IEnumerable<string> LevelAutocomplete()
    {
        return new[] { "restart", "ScenePlay", "SceneTitle" };
    }

    [CommandHandler]
    private void Language([Autocomplete(typeof(SceneManage), "Languagecomplete")] string Lang)
    {
        I2.Loc.LocalizationManager.CurrentLanguage = Lang;
        Debug.Log("Set Language = " + Lang);
    }
    static public IEnumerable<string> Languagecomplete()
    {
        return new[] { "Thai", "English" };
    }

    [CommandHandler]
    private void AutoPlay([Autocomplete(typeof(SceneManage), "AutoPlayAutocomplete")] bool autoPlay)
    {
        Debug.Log(autoPlay);
        M3Table.sAutoPlay = autoPlay;
        Debug.Log("Set Autoplay = " + autoPlay );
    }
    static public IEnumerable<string> AutoPlayAutocomplete()
    {
        return new[] { "false", "true" };
    }

    [CommandHandler]
    private void FPS([Autocomplete(typeof(SceneManage), "FPSAutocomplete")] bool bFPS)
    {
        m_bShowFPS = bFPS;
		if(m_bShowFPS)
		{
			Debug.Log("Show FPS");
		}
	    else
		{
			Debug.Log("Hide FPS");
		}

	}
    static public IEnumerable<string> FPSAutocomplete()
    {
        return new[] { "false", "true" };
    }

    [CommandHandler]
    private void Music([Autocomplete(typeof(SceneManage), "MusicAutocomplete")] bool bOpenMusic)
    {
        // Turning music on while its saved level is 0 raises the level to 1, so the switch is
        // audible.
        UserSaveGameData.Config.MusicOpen = bOpenMusic;
        if (bOpenMusic)
        {
            Debug.Log("Turn Music On");
        }
        else
        {
            Debug.Log("Turn Music Off");
        }

        if(bOpenMusic)
        {
            if( UserSaveGameData.Config.MusicLevel == 0.0f)
            {
                UserSaveGameData.Config.MusicLevel = 1.0f;
            }
        }
    }
    static public IEnumerable<string> MusicAutocomplete()
    {
        return new[] { "false", "true" };
    }

    [CommandHandler]
    private void Sound([Autocomplete(typeof(SceneManage), "SoundAutocomplete")] bool bOpenSound)
    {
        UserSaveGameData.Config.SoundOpen = bOpenSound;
        if (bOpenSound)
        {
            Debug.Log("Turn Sound On");
        }
        else
        {
            Debug.Log("Turn Sound Off");
        }

        if (bOpenSound)
        {
            if (UserSaveGameData.Config.SoundLevel == 0.0f)
            {
                UserSaveGameData.Config.SoundLevel = 1.0f;
            }
        }
    }
    static public IEnumerable<string> SoundAutocomplete()
    {
        return new[] { "false", "true" };
    }

    [CommandHandler]
    private void MusicLevel([Autocomplete(typeof(SceneManage), "MusicLevelAutocomplete")] float fMusic)
    {
        {
            MusicManage.MusicLevel = fMusic;
            if( fMusic <= 0)
            {
                UserSaveGameData.Config.MusicOpen = false;
                Debug.Log("Turn Music Off");
            }
            else
            {
                MusicManage.MusicLevel = fMusic;
                UserSaveGameData.Config.MusicOpen = true;
                Debug.Log("Set Music Volumn = " + fMusic);
            }
        }
    }
    static public IEnumerable<string> MusicLevelAutocomplete()
    {
        return new[] { "0", "0.25", "0.5", "0.75", "1.0" };
    }

    [CommandHandler]
    private void SoundLevel([Autocomplete(typeof(SceneManage), "SoundLevelAutocomplete")] float fSound)
    {
        // A level of 0 or below only clears SoundOpen and leaves SoundLevel as it was; a positive
        // level is clamped by SoundManage to at most 1.
        if (fSound <= 0)
        {
            UserSaveGameData.Config.SoundOpen = false;
            Debug.Log("Turn Sound Off");
        }
        else
        {
            SoundManage.SoundLevel = fSound;
            UserSaveGameData.Config.SoundOpen = true;
            Debug.Log("Set Sound Volumn = " + fSound);
        }
    }
    static public IEnumerable<string> SoundLevelAutocomplete()
    {
        return new[] { "0", "0.25", "0.5", "0.75", "1.0" };
    }

    void Awake() 
    {
        CommandHandlers.RegisterCommandHandlers(this);
    }

	public float GetTime()
	{
		return m_SceneTime;
	}

	public static bool IsGameLock()
	{
		return false;
	}

	public static SceneManage curScene()
	{
		return m_CurScene;
	}
	
	/// <summary>
	/// True only when no scene change is queued and at least 0.25 s of scene time has passed, i.e.
	/// after the fade-in.
	/// </summary>
	public bool IsStateReady()
	{
		return m_strNextScenename == string.Empty && m_SceneTime >= m_FadeInTime;
	}

	/// <summary>
	/// Repeating the name already queued does nothing, so calling this every frame does not restart
	/// the countdown. With m_bBlockFadeIn set, the scene loads at once without a fade.
	/// </summary>
	public void SetNextScene( string strNextScenename)
	{		
		if( m_strNextScenename.CompareTo(strNextScenename) != 0)
		{
			m_strNextScenename = strNextScenename;
			m_CountDownTime = 0f;
			if(m_bBlockFadeIn)
			{
				SceneManager.LoadScene(m_strNextScenename);
			}
			else
			{}
		}
	}

    void Start()
    {
        UserSaveGameData.ValidateLoadFromDisk();
		string id = GameID.ID();

		// Creates the shared overlay only if no earlier scene already did.
		InitFadeItem();

        id = string.Empty;
		
		Application.targetFrameRate = 60;
        // Publishes this instance for the static curScene lookup.
        m_CurScene = this;


        m_SceneTime = 0f;
        m_OldSceneTime = 0;
        m_BlackTexture = Resources.Load("engine/black") as Texture2D;
        if (m_BlackTexture == null)
        {
            Debug.Log("load Failed.");
        }

        if(this.SceneMusicName.Length > 0)
        {
            MusicManage.MusicName = this.SceneMusicName;
        }

        // FindObjectsOfTypeAll also returns inactive objects, so hidden buttons get the click
        // sound too.
        Object[] list = Resources.FindObjectsOfTypeAll(typeof(Button));
        foreach (Object obj in list) 
		{
            Button btn = obj as Button;

            btn.onClick.AddListener(() => OnButtonClick(btn.gameObject.name));

        }

        // Adds a scrolldrager to each scroll view that lacks one, so none gets a second copy.
        ScrollRect[] lstscroll = Resources.FindObjectsOfTypeAll(typeof(ScrollRect)) as ScrollRect[];

        foreach (ScrollRect s in lstscroll)
        {
            Debug.Log("dev3:" + Screen.width + "," + s.scrollSensitivity);
            if (s.gameObject.GetComponent<scrolldrager>() == null)
            {
                s.gameObject.AddComponent(typeof(scrolldrager));
            }

        }

    }


    /// <summary>
    /// For buttons created after Start, which the scan above never saw.
    /// </summary>
    public void RegisterButton(Button btn)
    {
        btn.onClick.AddListener(() => OnButtonClick(btn.gameObject.name));
    }
    void OnButtonClick(string strButtonName)
    {
        SoundManage.PlaySoundByName("SOUND/TICK");

    }
    
    /// <summary>
    /// The previous time is saved first so OnGUI works from a settled value. While m_bBlockFadeIn
    /// is set, both times are held at 0, so OnGUI keeps the overlay at full alpha.
    /// </summary>
    void FixedUpdate() 
	{
         m_OldSceneTime = m_SceneTime;
		if(m_bBlockFadeIn)
		{	
			m_OldSceneTime = m_SceneTime =0f;
		}
		else
		{
	        m_SceneTime += Time.deltaTime;
		}
	}

    void Update()
    {
		m_FrameCount++;

        float ts = Time.timeScale;

		// Frames divided by elapsed time once at least a second has passed, e.g. 61 frames in 1.01
		// s gives 60.
		m_TimeForFPS += Time.deltaTime;
		if(m_TimeForFPS >= 1.0f)
		{
			m_FPS = (int) (m_FrameCount/ m_TimeForFPS);
			m_FrameCount =0;
			m_TimeForFPS = 0;
		}
        

        // Only runs once SetNextScene has queued a name.
        if (m_strNextScenename.Length > 0)
        {
            m_CountDownTime += Time.deltaTime;
            
            if (m_CountDownTime > m_FadeInTime)
            {
                m_CountDownTime = m_FadeInTime;
            }

            if( bHaveNext == false)
            {
                bHaveNext = true;
                StartCoroutine(nextSceneNow());
            }
        }
    }

    /// <summary>
    /// Polls once per frame until OnGUI sets bDark, so the load happens behind a fully black
    /// screen.
    /// </summary>
    public IEnumerator nextSceneNow()
    {
        while(bDark == false)
        {
            yield return null;
        }

        SceneManager.LoadScene(m_strNextScenename);
    }

	public void on_click(string strButtonName)
	{
		switch(strButtonName)
		{
			case "BTN_RESET":
			break;
			
		}
	}

	
	/// <summary>
	/// The overlay starts transparent and inactive; FadeScreen activates it only while alpha is
	/// above zero.
	/// </summary>
	public void InitFadeItem()
	{
		// Create Fade Screen
		if(s_goFade==null)
		{
			Object goPrefab = PrefabLoader.Load("engine/FADE_SCREEN", false);
			s_goFade = Object.Instantiate(goPrefab) as GameObject;
			s_goFade.name = "FADE_SCREEN";

			DontDestroyOnLoad(s_goFade);

            s_DarkItem = Util.Search(s_goFade.transform, "BlackItem").gameObject.GetComponent<Image>();
			s_DarkItem.color = new Color(0,0,0,0);
			
			s_goFade.SetActive(false);		
		}			
	}

	public static Image DarkItem()
	{		
		return s_DarkItem;
	}

	/// <summary>
	/// Does nothing until InitFadeItem has built the overlay. A positive alpha shows the overlay at
	/// that opacity; zero or less hides it so it covers nothing.
	/// </summary>
	public static void FadeScreen(float fFadeAlpha)
	{
		if(s_goFade==null)
		{
			return;
		}
		
		if( fFadeAlpha > 0)
		{
			if(s_goFade.activeSelf==false)
			{
				s_goFade.SetActive(true);
			}
			DarkItem().color = new Color(0f, 0f, 0f, fFadeAlpha);
		}
		else
		{			
			if( s_goFade.activeSelf == true)
			{
				s_goFade.SetActive(false);
			}
			DarkItem().color = new Color(0f, 0f, 0f, 0f);
		}
	}
	
	void OnGUI()
    {
        // Fade-in: alpha drops from 1 to 0 over 0.25 s, e.g. at 0.1 s it is 1 - 0.1/0.25 = 0.6.
        // The handshake flags are reset here so a new scene starts clean.
        if (m_OldSceneTime < m_FadeInTime)
        {
			FadeScreen(1 - m_OldSceneTime / m_FadeInTime);

            bHaveNext = false;
            bDark = false;
        }
        else if (m_strNextScenename.Length > 0)
        {
            // Fade-out: alpha rises with the countdown, e.g. 0.125 s gives 0.5. At 0.25 s the
            // screen is fully black and bDark releases nextSceneNow.
            FadeScreen(m_CountDownTime / m_FadeInTime);
            if (m_CountDownTime >= m_FadeInTime)
            {
				FadeScreen(1f);
                bDark = true;
            }
        }
		else if (s_goFade.activeSelf == true )
		{
			FadeScreen(0f);
		}
		
		// Show FPS:
        if (m_bShowFPS)
        {
            GUI.Label(new Rect(0, 0, 500, 20), string.Empty + m_FPS);
        }
    }
	
	
	/// <summary>
	/// On resume only, tells the Facebook SDK the app is active, provided it is initialized.
	/// </summary>
	void  OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
        }
    }

  
}
