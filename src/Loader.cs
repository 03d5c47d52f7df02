/*
 * Runs in its own scene between levels: a static LoadScene call stores the target level name and
 * opens the scene holding this component, which survives the level switch and draws a help image
 * or background, a spinner and a fade while the target loads. Start launches the LoadLevel
 * coroutine, which waits for the help image where one is used and then loads the level
 * asynchronously. Update then polls the shared timestamps: one second after loading ends it finds
 * "Root" and activates its hierarchy a few objects per frame, one second after that it calls
 * FinalizeLoad, and on the next frame it destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dead;
using UnityEngine;
using System.IO;

public class Loader : MonoBehaviour
{
	private const string menuScene = "MainMenu";
	private const string externalScene = "ExternalScene";

	private const string HelpScreen1_Name = "help_screen_range_rifle";
	private const string HelpScreen2_Name = "help_screen_melee";

	private static WWW download;
	private static string baseUrl;

	public UITexture Spinner;

	/// <summary>
	/// Timestamps from Time.realtimeSinceStartup; endTime and finishTime stay 0 until loading ends
	/// and root activation finishes, and Update compares them with Mathf.Epsilon to tell those
	/// phases apart.
	/// </summary>
	float startTime;
	float endTime;
	float finishTime;

	public UIFont Font;

	public UITexture backgroundImage;

	public TipsLocalizedID[] tooltips;

	TipsLocalizedID activeTip;

	public UIManager manager;
	
	private StreamingTexture streamingTexture = new StreamingTexture();
	
	/// <summary>
	/// True for every load except first launch; it picks the help image over the background when
	/// Update draws.
	/// </summary>
	private bool isHelpscreen = false;
	private UITexture helpTexture;
	/// <summary>
	/// Set by LoadLevel for levels that show a help image; Update issues the localized file request
	/// on a later frame and clears it.
	/// </summary>
	private bool pendingFileRequest = false;
	/// <summary>
	/// Static so the name set by LoadScene before the scene switch is still there when the new
	/// Loader runs Start; empty means nothing was requested, which LoadLevel treats as first
	/// launch.
	/// </summary>
	private static string levelToLoad = string.Empty;

	private Color32 fadeColor;

	bool playingMovie = false;

	bool destroy = false;

	/// <summary>
	/// Static so the alternation in GetHelpScreenName carries across loads, each of which uses a
	/// new Loader.
	/// </summary>
	static int helpScreenIndexer;

	delegate void OnFinished();

	public void Awake()
	{
		// Starts with a null Atlas; IsHelpScreenDone treats a non-null Atlas as the image having
		// arrived, and Update assigns it.
		helpTexture = ScriptableObject.CreateInstance<UITexture>();
		helpTexture.Rectangle = new Rect(0, 0, 1, 1);
		helpTexture.Atlas = null;	
		
		UserGameSettings.LoadSettings();
		PlayerProgress.LoadSettings();
		if (Zenlatec.Instance != null)
			Zenlatec.Instance.CanSynchData = false;
		
		// Random.Range with int arguments excludes the upper bound, so any index from 0 to Length
		// - 1; tooltips needs at least one entry.
		activeTip = tooltips[UnityEngine.Random.Range (0, tooltips.Length)];
		
		// Kept across the level switch so it can keep drawing the loading screen and finish
		// activating the new level's Root.
		DontDestroyOnLoad(gameObject);
		
		ResetStatics();
    }
	
	private void OnDestroy(){
		streamingTexture.Destroy();
		streamingTexture = null;
	}
	
	private void SetScreenResolution(){
		
		Resolution res = UserGameSettings.GetQualityResolution();		
		if (Screen.width != res.width){
			Screen.SetResolution(res.width, res.height, Screen.fullScreen);
		}
	}

	private void ResetStatics()
	{
		CEnemy.ClearStaticReferences ();
	}
	
	public void Start()
	{
		SetScreenResolution();

		StartCoroutine (LoadLevel (levelToLoad));
	}
	
	private IEnumerator LoadLevel(string levelToLoad)
	{
		Glare.GlareCount = 0;
		
		// Empty name means first launch: load the main menu with the background image and a 60 FPS
		// cap. The static is set too, since UseHelpScreen, IsHelpScreenDone and Update read the
		// static field, not this parameter.
		if (levelToLoad == string.Empty)
		{
			levelToLoad = menuScene;
			Loader.levelToLoad = levelToLoad;
			playingMovie = true;
			Application.targetFrameRate = 60;
		}

		isHelpscreen = !playingMovie;
		if (UseHelpScreen())
			pendingFileRequest = true;

		fadeColor = UIColor.TransparentBlack;

		startTime = Time.realtimeSinceStartup;
		
		// For the menu and external scenes IsHelpScreenDone is true at once; gameplay levels wait
		// until the help image has arrived.
		while (!IsHelpScreenDone())
			yield return 0;
		
		yield return Application.LoadLevelAsync (levelToLoad);
		
		// endTime turning non-zero is what Update waits for before looking for Root.
		needsToActivateRoot = true;
		activateRootInProgress = false;
		endTime = Time.realtimeSinceStartup;
	}

	private string GetHelpScreenName()
	{
		PlayerLoadout loadout = PlayerProgress.Loadout;
		
		// The first equipped weapon picks the screen; other categories, non-weapon items or an
		// empty loadout fall through to alternation.
		if (loadout != null && loadout.Weapons.Length > 0)
		{
			EquipOptionAsset equipAsset = EquipOptionAsset.Get (loadout.Weapons[0].Value);

			if (equipAsset is WeaponOptionAsset)
			{
				WeaponOptionAsset weaponAsset = equipAsset as WeaponOptionAsset;

				switch (weaponAsset.Stats.Category)
				{
				case GameStatistics.With.Melee:
					return HelpScreen2_Name;
				case GameStatistics.With.Shotgun:
					return "help_screen_range";
				case GameStatistics.With.Rifle:
				case GameStatistics.With.AssaultRifle:
					return HelpScreen1_Name;
				case GameStatistics.With.Pistol:
					return "help_screen_range_pistol";
				default:
					break;
				}
			}
		}

		// otherwise alternate between the two screens
		helpScreenIndexer = (helpScreenIndexer + 1) % 2;
		
		// Example: indexer 0 becomes 1 and gives the melee screen; the next call makes it 0 and
		// gives the rifle screen.
		return (helpScreenIndexer == 0) ? HelpScreen1_Name : HelpScreen2_Name;
	}
	
	private bool UseHelpScreen()
	{
		// Same tests as IsHelpScreenDone without the Atlas check: a help image is requested only
		// on non-first loads of gameplay levels.
		if (!isHelpscreen)
			return false;
		
		if (levelToLoad == externalScene)
			return false;
		if (levelToLoad == menuScene)
			return false;
		
		return true;
	}

	private bool IsHelpScreenDone()
	{
		if (!isHelpscreen)
			return true;
		if (levelToLoad == externalScene)
			return true;
		if (levelToLoad == menuScene)
			return true;

		return (helpTexture.Atlas != null);
	}
	
	public void Update()
	{
		// For the external scene the loader removes itself on its first Update, so no help screen,
		// fade or root activation runs; otherwise destroy is set by FinalizeLoad a frame earlier.
		if (levelToLoad == externalScene || destroy)
		{
			Destroy(gameObject);
			return;
		}

		// A ready streamed image becomes the help texture, sized to its pixel size times the UI
		// unit over 4; e.g. 1024 px wide with unit 2 gives 512.
		if(streamingTexture.Update()){
			int unit = UIManager.UnitSize;
			helpTexture.Atlas = streamingTexture.Texture;
			helpTexture.Width = streamingTexture.Texture.width * unit / 4;
			helpTexture.Height = streamingTexture.Texture.height * unit / 4;
		} 
		else if (pendingFileRequest)
		{
			// The language stored under "LANGUAGE" in player prefs wins, with the system language
			// name as fallback.
			string language = PlayerPrefsUtility.GetStringValue ("LANGUAGE", Application.systemLanguage.ToString());
			streamingTexture.Load_Localized("LocalizedScreens/", GetHelpScreenName(), ".png", language);
			pendingFileRequest = false;
		}

		float fadeIn = Time.realtimeSinceStartup - startTime;
		float fadeFinish = Time.realtimeSinceStartup - finishTime;

		// Load has finished; the intro-movie branch only clears playingMovie, so root handling
		// starts on a later frame.
		if (endTime >= Mathf.Epsilon)
		{
			if (playingMovie && UserGameSettings.intro_movie)
				playingMovie = false;
			else
			if (Time.realtimeSinceStartup - endTime > 1)
			{
				if (root != null)
				{
					if (!activateRootInProgress)
					{
						activateRootInProgress = true;

						// Eight objects per frame, so a large Root hierarchy is not switched on in
						// one frame.
						StartCoroutine(SetActiveRecursively(root, true, 8, () => {
							finishTime = Time.realtimeSinceStartup;
						}));
					}
				}
				else
				{
					root = GameObject.Find("Root");
				}
			}
		}

		bool finish = finishTime > Mathf.Epsilon;
		// FinalizeLoad runs once the fade-out has lasted a full second after activation finished.
		bool fade = finish && fadeFinish > 1;
		
		if (fade)
		{
            
			FinalizeLoad();
		}
            
        // Alpha rises from 0 to 255 over the first second of the load, then falls after finish;
        // e.g. 0.25 s after finish it is (1 - 0.25) * 255, truncated to 191.
        fadeColor = new Color32(255, 255, 255, finish ? (byte)(Mathf.Clamp01(1 - fadeFinish) * 255) : (byte)(Mathf.Clamp01(fadeIn) * 255));
         
      
        // Help image on normal loads, background on first launch; the spinner is drawn either way.
        if (isHelpscreen)
            DrawHelpscreens();
        else if (playingMovie)
            DrawBackground();

        DrawSpinner();
    }

    private void FinalizeLoad()
    {
        // Gameplay levels get enemy statics set up and their Root's StartGame called; the menu
        // just gets its root activated and its audio played.
        if (levelToLoad != menuScene && levelToLoad != externalScene)
        {
            CEnemy.InitializeStaticReferences();

            Root r = root.GetComponent<Root>();
            if (r)
            {
                r.StartGame();
            }
        } else if (levelToLoad == menuScene)
        {
            UnityHelper.SetActive (root, true);
            AudioSource audio = root.GetComponent<AudioSource>();
            if (audio)
            {
                audio.Play();
            }
        }

        // Read by the next Update, which destroys the loader.
        destroy = true;
    }



    GameObject root;
    bool needsToActivateRoot = true;
    /// <summary>
    /// Keeps a second activation coroutine from starting while one is running.
    /// </summary>
    bool activateRootInProgress = false;

    IEnumerator SetActiveRecursively(GameObject rootObject, bool active, int maxCount, OnFinished callback)
    {
        yield return StartCoroutine(SetActiveRecursively(rootObject, active, maxCount));
        callback();
    }

    /// <summary>
    /// Depth-first walk with an explicit stack: each popped object is activated and its children
    /// pushed, so the last child is visited first. Every maxCount activations it waits for end of
    /// frame; maxCount 8 and 20 objects gives three frames of 8, 8 and 4.
    /// </summary>
    IEnumerator SetActiveRecursively(GameObject rootObject, bool active, int maxCount)
    {
        Stack <GameObject> recursion = new Stack<GameObject>(64);
        recursion.Push(rootObject);
        
        int count = 0;

        do
        {
            GameObject current = recursion.Pop();

            // Null entries, e.g. objects destroyed during a wait, are skipped and not counted.
            if (current != null)
            {
                Transform curTransform = current.transform;

                current.SetActive(true);
                
                for (int i = 0, n = curTransform.childCount; i < n; i++)
                {
                    recursion.Push(curTransform.GetChild(i).gameObject);
                }

                if (++count >= maxCount)
                {
                    count = 0;
                    yield return new WaitForEndOfFrame();
                }
            }
            
        }
        while (recursion.Count > 0);
    }

    /// <summary>
    /// Same walk in a single call, without yielding or null checks.
    /// </summary>
    static void SetActiveRecursively(GameObject rootObject, bool active)
    {
        Stack<GameObject> recursion = new Stack<GameObject>(64);
        recursion.Push(rootObject);

        do
        {
            GameObject current = recursion.Pop();
            Transform curTransform = current.transform;

            current.SetActive(true);

            for (int i = 0, n = curTransform.childCount; i < n; i++)
            {
                recursion.Push(curTransform.GetChild(i).gameObject);
            }
        }
        while (recursion.Count > 0);
    }

    static void ActivateAllChildren(GameObject go)
    {
        for (int i = 0, n = go.transform.childCount; i < n; i++)
        {
            go.transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    Rect backgroundRect;

    /// <summary>
    /// Fits the background inside the screen at its own aspect ratio and centres it; e.g. a 4:3
    /// image on 1920x1080 gets height 1080, width 1440 and x offset 240.
    /// </summary>
    void DrawBackground()
    {
        float screenRatio = (float)UIManager.Width / (float)UIManager.Height;
        float backgroundRatio = (float)backgroundImage.Width / (float)backgroundImage.Height;

        float width = 2;
        float height = 2;

        if (screenRatio > backgroundRatio)
        {
            height = UIManager.Height;
            width = height * backgroundRatio;
        } else
        {
            width = UIManager.Width;
            height = width / backgroundRatio;
        }

        backgroundRect = new Rect(
            (UIManager.Width - width) / 2,
            (UIManager.Height - height) / 2,
            width,
            height
        );

        DrawTexture(backgroundImage, backgroundRect, fadeColor);
    }

    /// <summary>
    /// Same fit-and-centre for the help texture; it also stores backgroundRect, where DrawTooltip
    /// places its text.
    /// </summary>
    void DrawHelpscreens()
    {
        float screenRatio = (float)UIManager.Width / (float)UIManager.Height;
        float textureRatio = (float)helpTexture.Width / (float)helpTexture.Height;

        float width = 2;
        float height = 2;

        if (screenRatio > textureRatio)
        {
            height = UIManager.Height;
            width = height * textureRatio;
        } else
        {
            width = UIManager.Width;
            height = width / textureRatio;
        }

        backgroundRect = new Rect(
            (UIManager.Width - width) / 2,
            (UIManager.Height - height) / 2,
            width,
            height
        );

        DrawTexture(helpTexture, backgroundRect, fadeColor);
    }

    /// <summary>
    /// Draws the active tip in upper case at the top-left of the last drawn rectangle; nothing is
    /// drawn without a TipsLocalized instance.
    /// </summary>
    void DrawTooltip()
    {
        if (TipsLocalized.Instance == null)
        {
            return;
        }

        string text = TipsLocalized.Instance.Get(activeTip);

        DrawText(new Vector3(backgroundRect.xMin, backgroundRect.yMin), text.ToUpper(), fadeColor);
    }

    void DrawSpinner()
    {
        // The fractional part of elapsed seconds times 2π, so the spinner turns once per second.
        float angle = Mathf.Repeat(Time.realtimeSinceStartup - startTime, 1) * Mathf.PI * 2;
        int offset = UIManager.UnitSize * 4;

        // This point is the spinner's centre, inset by 4 UI units plus the spinner's size from the
        // corner at full width and zero height.
        Vector3 pos = new Vector3(UIManager.Width - offset - Spinner.Width, offset + Spinner.Height);

        DrawTexture(Spinner, pos, angle, fadeColor);
    }

    public void DrawTexture(UITexture texture, Rect bounds)
    {
        DrawTexture(texture, bounds, UIColor.White);
    }

    public void DrawTexture(UITexture texture, Rect bounds, Color32 color)
    {
        manager.DrawQuad(
            texture.Atlas,
            new Vector3(bounds.xMin, bounds.yMin),
            new Vector3(bounds.width, 0, 0),
            new Vector3(0, bounds.height, 0),
            texture.Rectangle,
            color
        );
    }

    void DrawTexture(UITexture texture, Vector3 position, float rotation, Color32 color)
    {
        // Half the texture size; the axes are scaled by it so the quad turns around its centre.
        Vector3 center = new Vector3(texture.Width / 2, texture.Height / 2);

        Vector3 xAxis = new Vector3(Mathf.Cos(rotation), Mathf.Sin(rotation));
        Vector3 yAxis = new Vector3(-xAxis.y, xAxis.x);

        xAxis *= center.x;
        yAxis *= center.y;

        // Moves from centre to corner; e.g. at rotation 0 a 32x32 texture starts at position minus
        // (16, 16) with edges (32, 0) and (0, 32).
        position += -xAxis - yAxis;

        manager.DrawQuad(
            texture.Atlas,
            position,
            xAxis * 2,
            yAxis * 2,
            texture.Rectangle,
            color
        );
    }

    public void DrawText(Vector3 position, string text)
    {
        DrawText(position, text, UIColor.Text);
    }

    public void DrawText(Vector3 position, string text, Color32 color)
    {
        // Encode fills the glyph buffer and returns how many entries it used; the text is then
        // shifted by its measured height.
        UIFont.Character[] glyphs = new UIFont.Character[12];
        int length = Font.Encode(text, glyphs);
        Rect bounds = Font.Measure(glyphs, length);

        Font.Draw(position + new Vector3(0, bounds.height), new Vector3(1, 0, 0), new Vector3(0, 1, 0), glyphs, length, color, manager);
    }

    public static void LoadScene(LevelOptionAsset level)
    {
        // A path that can't be resolved loads nothing; otherwise the scene name is the file name
        // without extension.
        string path = ResourceLoader.Instance.GetPath(level.Hash);
        
        if (path != null)
        {
            LoadScene(Path.GetFileNameWithoutExtension(path));
        }
    }

    public static void LoadScene(string sceneName)
    {
        // Stores the target for the next Loader, resets time scale to 1 through GameTime, and
        // opens the Loader scene, whose Loader starts the real load.
        levelToLoad = sceneName;
        GameTime.SetTimeScale(1);
        Application.LoadLevel("Loader");
    }

    public static void LoadMainMenu()
    {
        LoadScene(menuScene);
    }
}
