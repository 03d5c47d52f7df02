/*
 * Holds the player's settings in static fields and reads and writes them to PlayerPrefs under
 * fixed keys. It also keeps a list of control mappings persisted through ControlLoader.
 * LoadSettings runs once per process, guarded by isLoaded. It must come before anything that
 * touches the mappings or the resolution helpers, because it creates the list and captures the
 * screen size. SaveSettings writes every field back and flushes PlayerPrefs. The Default methods
 * change fields in memory only. LoadSettings also disables device sleep and, when the config says
 * the master server is live, points MasterServer and the NAT facilitator at it.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class UserGameSettings {
    // PlayerPrefs
    private const string CONTROLLER = "SETTINGS_CONTROLLER"; // ControlType
    private const string SENSITIVITY = "SETTINGS_SENSITIVITY"; // Float
    private const string SENSITIVITY_Y = "SETTINGS_SENSITIVITY_Y"; // Float
    private const string INVERTY = "SETTINGS_INVERTY"; // Int
    private const string LEFTHAND = "SETTINGS_LEFTHAND"; // Int
    private const string VOLUMELEVEL = "SETTINGS_VOLUMELEVEL"; // Float
    private const string MUSIC_VOLUME = "SETTINGS_MUSIC_VOLUME"; // Float
    private const string ISMUTED = "SETTINGS_ISMUTED"; // Int
    private const string DOUBLETAP = "SETTINGS_DOUBLETAP"; // Int
    private const string TAPSWAP = "SETTINGS_TAPSWAP"; // Int
    private const string VIBRATION = "SETTINGS_VIBRATION"; // Int
    private const string INTRO_MOVIE = "SETTINGS_INTRO_MOVIE"; // Int
    private const string INTRO_STORY = "SETTINGS_INTRO_STORY"; // Int
    private const string QUALITY = "SETTINGS_QUALITY"; // Int
    private const string SMOOTHENING = "SETTINGS_SMOOTHENING"; // Int
    private const string RECORDGAMEPLAY = "SETTINGS_EVERYPLAY"; // Int
    private const string AUTOFIRE = "SETTINGS_AUTOFIRE"; // Int
    private const string AUTOHOST = "SETTINGS_AUTOHOST"; // Int
    private const string LANGUAGE = "LANGUAGE"; // String

    /// <summary>
    /// These hold zero width and height until LoadSettings fills them from the screen size, so the
    /// resolution helpers depend on it having run.
    /// </summary>
    private static Resolution lowResolution = new Resolution();
    private static Resolution normalResolution = new Resolution();

    // Profile Settings
	// Controller
    public static ControlType activeController = ControlType.TouchPad;

	// Sensitivity
    public static float activeSensitivity_x = 0.5f;
    public static float activeSensitivity_y = 0.5f;

	// Invert Y
    public static bool invertY = false;

    // Lefthanded
    public static bool leftHand = false;

    // Double-tap weapon/item change
    public static bool doubleTapItems = false;

    // Button tap to reload instead of swap on item button
    public static bool reloadButton = false;

    // Smooth input
    public static bool smoothInput = false;

    // Vibration
    public static bool vibration = true;

    // Show intro movie
    public static bool intro_movie = false;

    // Always play story
    public static bool alwaysPlayStory = false;

    // Graphic Quality
    public static int activeQuality = 2;

    // Everyplay
    public static bool recordGameplay = false;

    // Speacial button settings
    public static bool autoFire = true;
    public static bool autoHost = true;

	// Language
    public static string language = Application.systemLanguage.ToString();

	// Volume
    public static float activeAudioVolume = 1.0f;
    public static float activeMusicVolume = 1.0f;
    public static bool isAudioMuted = false;

    /// <summary>
    /// Set only at the end of LoadSettings; once true, later LoadSettings calls return at once.
    /// </summary>
    public static bool isLoaded = false;

    //Default screen dimensions
    public static int DefaultScreenWidth = -1;
    public static int DefaultScreenHeight = -1;
    /// <summary>
    /// Null until LoadSettings creates it. Callers get only a read-only view, so changes go through
    /// AddControlMapping and DefaultMappingSettings.
    /// </summary>
    private static List<ControlMapPair> controlMappings_internal;
    public static IList<ControlMapPair> controlMappings {
        get {
            return controlMappings_internal.AsReadOnly();
        }
    }

    /// <summary>
    /// Save settings to PlayerPrefs
    /// </summary>
    public static void SaveSettings() {
        // The enum is stored as its int value, and LoadSettings casts it back.
        PlayerPrefs.SetInt(CONTROLLER, (int)activeController);
        PlayerPrefs.SetFloat(SENSITIVITY, activeSensitivity_x);
        PlayerPrefs.SetFloat(SENSITIVITY_Y, activeSensitivity_y);
        PlayerPrefsUtility.SetBoolValue(INVERTY, invertY);
        PlayerPrefsUtility.SetBoolValue(LEFTHAND, leftHand);
        PlayerPrefsUtility.SetBoolValue(DOUBLETAP, doubleTapItems);
        PlayerPrefsUtility.SetBoolValue(TAPSWAP, reloadButton);
        PlayerPrefsUtility.SetBoolValue(SMOOTHENING, smoothInput);
        PlayerPrefsUtility.SetBoolValue(VIBRATION, vibration);
        PlayerPrefsUtility.SetBoolValue(INTRO_MOVIE, intro_movie);
        PlayerPrefsUtility.SetBoolValue(INTRO_STORY, alwaysPlayStory);
        PlayerPrefsUtility.SetBoolValue(ISMUTED, isAudioMuted);
        PlayerPrefs.SetFloat(VOLUMELEVEL, activeAudioVolume);
        PlayerPrefs.SetFloat(MUSIC_VOLUME, activeMusicVolume);
        PlayerPrefs.SetInt(QUALITY, activeQuality);
        PlayerPrefsUtility.SetBoolValue(RECORDGAMEPLAY, recordGameplay);
        PlayerPrefsUtility.SetBoolValue(AUTOFIRE, autoFire);
        PlayerPrefsUtility.SetBoolValue(AUTOHOST, autoHost);
        PlayerPrefs.SetString(LANGUAGE, language);
        // Flushes PlayerPrefs to disk; the mappings are written separately by ControlLoader
        // afterward.
        PlayerPrefs.Save();
        ControlLoader.Save(controlMappings_internal);
    }

    /// <summary>
    /// Load settings from PlayerPrefs
    /// </summary>
    public static void LoadSettings() {
        if(isLoaded) {
            return;
        }

        // Load controller scheme
        if(PlayerPrefs.HasKey(CONTROLLER)){
            activeController = (ControlType)PlayerPrefs.GetInt(CONTROLLER);
        }

        // Load Sensitivity X
        if(PlayerPrefs.HasKey(SENSITIVITY)){
            activeSensitivity_x = PlayerPrefs.GetFloat(SENSITIVITY);
        }

        // Load Sensitivity Y
        if(PlayerPrefs.HasKey(SENSITIVITY_Y)) {
            activeSensitivity_y = PlayerPrefs.GetFloat(SENSITIVITY_Y);
        }

        // Fallbacks here differ from some initializers. With no stored key, intro_movie and
        // alwaysPlayStory load as true and autoFire as false.
        invertY = PlayerPrefsUtility.GetBoolValue(INVERTY, false);

        // Load isLefthanded
        leftHand = PlayerPrefsUtility.GetBoolValue(LEFTHAND, false);

        // Load doubletap items
        doubleTapItems = PlayerPrefsUtility.GetBoolValue(DOUBLETAP, false);

        reloadButton = PlayerPrefsUtility.GetBoolValue(TAPSWAP, false);

        smoothInput = PlayerPrefsUtility.GetBoolValue(SMOOTHENING, false);

        // Load vibration
        vibration = PlayerPrefsUtility.GetBoolValue(VIBRATION, true);

        intro_movie = PlayerPrefsUtility.GetBoolValue(INTRO_MOVIE, true);

        alwaysPlayStory = PlayerPrefsUtility.GetBoolValue(INTRO_STORY, true);

        // Load isMuted
        isAudioMuted = PlayerPrefsUtility.GetBoolValue(ISMUTED, false);

        // With no stored choice, recording is on exactly when the device supports it.
        recordGameplay = PlayerPrefs.HasKey(RECORDGAMEPLAY) ? PlayerPrefsUtility.GetBoolValue(RECORDGAMEPLAY, false) : CCEveryplay.IsRecordingSupported();

        autoFire = PlayerPrefsUtility.GetBoolValue(AUTOFIRE, false);

        autoHost = PlayerPrefsUtility.GetBoolValue(AUTOHOST, true);

        language = PlayerPrefsUtility.GetStringValue(LANGUAGE, Application.systemLanguage.ToString());

		// Graphic quality
        activeQuality = PlayerPrefs.GetInt(QUALITY, DetectDefaultQuality());

        // Sound volume
        activeAudioVolume = PlayerPrefs.GetFloat(VOLUMELEVEL, activeAudioVolume);
        activeMusicVolume = PlayerPrefs.GetFloat(MUSIC_VOLUME, activeMusicVolume);
        // Captured once. For example, a 1920x1080 screen gives a low resolution of 960x540 through
        // integer division.
        DefaultScreenHeight = Screen.height;
        DefaultScreenWidth = Screen.width;

        normalResolution.height = DefaultScreenHeight;
        normalResolution.width = DefaultScreenWidth;

        lowResolution.height = DefaultScreenHeight / 2;
        lowResolution.width = DefaultScreenWidth / 2;

        // The as cast gives null if ControlLoader returns nothing or another IList type; the list
        // is then replaced with an empty one.
        controlMappings_internal = ControlLoader.Load() as List<ControlMapPair>;
        if(controlMappings_internal == null) {
            controlMappings_internal = new List<ControlMapPair>(0);
        }

        // Never let the device go to sleep
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
        if(ZenvoVan.Config.IsMasterServerLive) {
            MasterServer.ipAddress = ZenvoVan.Config.MasterServerIP;
            MasterServer.port = ZenvoVan.Config.MasterServerPort;
            Network.natFacilitatorIP = ZenvoVan.Config.NatFaciliatorIP;
            Network.natFacilitatorPort = ZenvoVan.Config.NatFaciliatorPort;
        }

        // Set last, so if an earlier step throws, a later call loads again.
        isLoaded = true;
    }

    /// <summary>
    /// Returns (1, 1) at quality above 0, and about (0.5, 0.5) at quality 0 or below. For example,
    /// 960/1920 = 0.5, while an odd height like 1081 gives 540/1081, just under half.
    /// </summary>
    public static Vector2 GetResolutionScale() {
        Resolution resolution = GetQualityResolution();
        return new Vector2((float)resolution.width / normalResolution.width, (float)resolution.height / normalResolution.height);
    }

    public static Resolution GetQualityResolution() {
        // Any quality at or below zero selects half resolution; every higher value selects full
        // resolution.
        return activeQuality <= 0 ? lowResolution : normalResolution;
    }

    /// <summary>
    /// Resets option fields in memory only. activeController and isAudioMuted are left unchanged,
    /// and nothing is saved until SaveSettings.
    /// </summary>
    public static void DefaultOptionSettings() {
        activeSensitivity_x = 0.5f;
        activeSensitivity_y = 0.5f;
        invertY = false;
        leftHand = false;
        doubleTapItems = false;
        reloadButton = false;
        smoothInput = false;
        recordGameplay = CCEveryplay.IsRecordingSupported();
        autoFire = false;
        autoHost = true;
        language = Application.systemLanguage.ToString();
    }

    public static void DefaultGameplaySettings() {
        // Graphic quality
        activeQuality = DetectDefaultQuality();

        // Sound volume
        activeAudioVolume = 1.0f;
        activeMusicVolume = 1.0f;

        vibration = true;

        intro_movie = true;

        alwaysPlayStory = true;
    }

    /// <summary>
    /// Empties the in-memory list and the stored mappings; the list must already exist from
    /// LoadSettings.
    /// </summary>
    public static void DefaultMappingSettings() {
        controlMappings_internal.Clear();
        ControlLoader.Clear();
    }

    /// <summary>
    /// Resets options, then gameplay settings, then mappings.
    /// </summary>
    public static void DefaultSettings() {
        DefaultOptionSettings();
        DefaultGameplaySettings();
        DefaultMappingSettings();
    }

    /// <summary>
    /// Replaces the first existing mapping that matches any key in map.contains, otherwise appends.
    /// For example, if entry 2 matches, it is overwritten and later entries are not checked. A map
    /// with no keys is always appended.
    /// </summary>
    public static void AddControlMapping(ControlMapPair map) {
        bool exists = false;
        for(int i = 0, l = controlMappings_internal.Count; i < l; i++) {
            ControlMapPair existing = controlMappings_internal[i];
            foreach(string key in map.contains) {
                exists |= existing.match(key);
            }
            if(exists) {
                controlMappings_internal[i] = map;
                break;
            }
        }
        if(!exists) {
            controlMappings_internal.Add(map);
        }
    }

    /// <summary>
    /// Returns 2.
    /// </summary>
    private static int DetectDefaultQuality() {
    	int defQual = 0; // Start of default as low quality
        defQual = 2;
    	return defQual;
    }
}
