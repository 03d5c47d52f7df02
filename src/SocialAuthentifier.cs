/*
 * Manages sign-in to one of several registered Unity social platforms, remembering the last
 * successful platform and the player's login preference in PlayerPrefs. BeginAuthorization first
 * tries a silent login with the remembered platform, then the default platform, and otherwise
 * enters LoginSelect, which starts a login automatically when exactly one platform is registered.
 * BeginLogin switches Social.Active and authenticates, and the result goes to success or failure
 * handlers that update the remembered platform and report state through OnUserStatus. Subclasses
 * extend behavior through the virtual Awake, Start and OnUserStatus.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class SocialAuthentifier : MonoBehaviour {

    public delegate void OnUserAuthenticated(string socialIdentifier, ILocalUser user);

    protected const string c_ignoreSocialAuth = "IgnoreSocialAuthentification";
    protected const string c_lastLoginString = "LastLoginID";
    /// <summary>
    /// The presence of this key marks that a previous login succeeded; BeginAuthorization attempts
    /// a silent login only when it exists.
    /// </summary>
    protected const string c_lastLoginBool = "LastLogin";

    public enum UserLoginState {
        Undefined,
        UserLoggedIn,
        LoginAborted,
        SilentLoginTest,
        SilentLoginSuccess,
        SilentLoginFailed,
        LoginSelect,
        LoginInitiated,
        LoginFailed,
        LoginSuccess
    };

    public static SocialAuthentifier instance { get; private set; }

    public OnUserAuthenticated onUserAuthenticated;

    public string defaultPlatform = string.Empty;

    public bool loginOnSuccess = true;

    protected List<SocialOptions> socialPlatforms = new List<SocialOptions>();

    protected UserLoginState currentState;

    protected LoginPreference ignorePreference; 

    /// <summary>
    /// Keeps the first instance alive across scene loads and destroys the game object of any later
    /// one.
    /// </summary>
    protected virtual void Awake() {
	    if (instance == null){
		    //if not, set instance to this
		    instance = this;
            DontDestroyOnLoad(gameObject);
        }
	    //If instance already exists and it's not this:
        else if (instance != this) {
		    //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance.
		    Destroy(gameObject);
	    }
	}

    /// <summary>
    /// The stored preference is read before any automatic authorization, which starts only when a
    /// default platform is configured.
    /// </summary>
    protected virtual void Start() {
        ignorePreference = GetIgnorePreference();
        if (!string.IsNullOrEmpty(defaultPlatform))
        {
            BeginAuthorization();
        }
    }

    public void AddNewSocialPlatform(string name, string ID, ISocialPlatform platform)
    {
        socialPlatforms.Add(new SocialOptions() { name = name, socialPlatformID = ID, socialPlatform = platform });
    }

    protected class SocialOptions
    {
        public ISocialPlatform socialPlatform;
        public string socialPlatformID;
        public string name;
    }

    protected virtual void OnApplicationPause(bool pause) {
            Debug.Log("Did pause, unpause, set login to Undefined to force a relogin if needed.");
    }

    public void DisplayLoginDialog() {
        GenericPopupContent content = new GenericPopupContent((int)GenericPopupType.MULTIPLE_CHOICE);
        content.message = "Login to social platform";
        content.buttonsText = new string[] { "Yes", "No", "Later" };
        // Each button returns the integer of a LoginPreference, which HandlePreferencePopup casts
        // back; the popup is skipped when no GenericPopup instance exists.
        content.buttonsResponses = new int[] { (int)LoginPreference.Always, (int)LoginPreference.Never, (int)LoginPreference.Later };
        content.callback = new DialogCallback(HandlePreferencePopup);
        if (GenericPopup.Instance != null) {
            GenericPopup.Instance.EnqueuePopup(content);
        }
    }

    private void HandlePreferencePopup(int response) {
        SetIgnorePreference((LoginPreference)response);
        // The choice is stored in every case, but only Always starts authorization right away.
        if ((LoginPreference)response == LoginPreference.Always ) {
            BeginAuthorization();
        }
    }

    public void BeginAuthorization() {
        if (!Zenlatec.hasInternet()) {
            Debug.Log("Internet is not available"); return;
        }

        if( socialPlatforms.Count < 1 ) {
            Debug.Log("No social platforms added!");return;
        }
        ignorePreference = GetIgnorePreference();
        bool triedToLogin = false;
        if (PlayerPrefs.HasKey(c_lastLoginBool)) {
            OnUserStatus(UserLoginState.SilentLoginTest);
            // triedToLogin is true whenever the remembered platform is known, even if no login
            // call was made because the user is already logged in, so the default login is then
            // skipped.
            triedToLogin = TrySilentLogin();
        }

        if (!triedToLogin && ignorePreference != LoginPreference.Never) {
            triedToLogin = TryDefaultLogin();
        }

        if(!triedToLogin)
            OnUserStatus(UserLoginState.LoginSelect);
    }

    private bool TrySilentLogin() {
        string platformId = PlayerPrefs.GetString(c_lastLoginString);
        SocialOptions option = GetSocialOption(platformId);
        
        // An unknown remembered ID returns false so BeginAuthorization can fall back to the
        // default platform.
        if (option == null) {
            Debug.Log("Unknown platformtype"); return false;
        }

        if (currentState != UserLoginState.UserLoggedIn)
            BeginLogin(option, true);
        return true;
    }

    protected bool TryDefaultLogin() {
        // Both Never and Later block the default login here, though BeginAuthorization still
        // reaches LoginSelect afterwards.
        if (ignorePreference == LoginPreference.Never || ignorePreference == LoginPreference.Later)
            return false;

        if (defaultPlatform == string.Empty)
            return false;

        SocialOptions option = GetSocialOption(defaultPlatform);

        if (option == null)  
            return false;

        if (currentState != UserLoginState.UserLoggedIn)
            BeginLogin(option, false);
        return true;
    }

    protected virtual void OnUserStatus(UserLoginState userState) {
        Debug.Log("User status:" + userState + " from:" + currentState);    // test if all status really being called
        currentState = userState;
        // Entering LoginSelect with exactly one registered platform starts a non-silent login on
        // it at once; with several, nothing further happens here.
        if (currentState == UserLoginState.LoginSelect && currentState != UserLoginState.UserLoggedIn) {
            if( socialPlatforms.Count == 1 )
                BeginLogin(socialPlatforms[0], false);

        }
    }

    protected void AbortLogin(LoginPreference preference) {
        SetIgnorePreference(preference);
        OnUserStatus(UserLoginState.LoginAborted);
        //Deny login
        SetLastLoginMethod(string.Empty);
    }

    protected void BeginLogin(SocialOptions platform) {
        if (platform != null)
        {
            BeginLogin(platform, false);
        }
        else
        {
            Debug.LogError("Login failure, no platform specified.");
        }
    }

    private void BeginLogin(SocialOptions platform,  bool silent) {
        Debug.Log("Attempting login with " + platform.name + "[" + platform.socialPlatform.GetType().ToString() + "]");
        // Social.Active is switched before authenticating so that Social.localUser belongs to the
        // chosen platform and GetSocialOption() can later find this option by reference.
        Social.Active = platform.socialPlatform;
        OnUserStatus(UserLoginState.LoginInitiated);

        Social.localUser.Authenticate((bool result) =>
        {
            Debug.Log("Authentication returned result " + result);
            // The silent flag only selects which success or failure state is reported.
            if (result) OnLoginSuccess(silent); else OnLoginFailure(silent); 
        });
    }

    protected SocialOptions GetSocialOption(string platformID) {
        foreach (SocialOptions option in socialPlatforms) {
            if (option.socialPlatformID == platformID) {
                return option;
            }
        }

        return null;
    }

    protected SocialOptions GetSocialOption() {
        int index = socialPlatforms.FindIndex((SocialOptions item) => item.socialPlatform == Social.Active);
        return (index != -1) ? socialPlatforms[index] : null;
    }

    private void OnLoginSuccess(bool isSilent) {    
        OnUserStatus(isSilent ? UserLoginState.SilentLoginSuccess : UserLoginState.LoginSuccess);

        SocialOptions option = GetSocialOption();
        // If the active platform was not registered, the literal "undefined" is stored as the last
        // login and passed to the callback.
        string socialId = (option != null) ? option.socialPlatformID : "undefined";

        SetLastLoginMethod(socialId);

        if (onUserAuthenticated != null) {
            onUserAuthenticated.Invoke(socialId, Social.Active.localUser);
        }

        // When loginOnSuccess is false the state stays LoginSuccess or SilentLoginSuccess until a
        // subclass calls LoginComplete.
        if (loginOnSuccess)
        {
            LoginComplete();
        }
    }

    protected void LoginFailed()
    {
        OnLoginFailure(false);
    }

    private void OnLoginFailure(bool isSilent) {
        OnUserStatus(isSilent ? UserLoginState.SilentLoginFailed : UserLoginState.LoginFailed);
        SetLastLoginMethod(string.Empty);
    }

    protected void LoginComplete()
    {
        currentState = UserLoginState.UserLoggedIn;
    }

    protected void SetLastLoginMethod(string platformID) {
        Debug.Log("Setting last login method to: " + platformID);
        PlayerPrefs.SetString(c_lastLoginString, platformID);    // set the last login method.
        // An empty ID deletes the flag key so the next BeginAuthorization skips silent login; any
        // other ID sets it. For example, a failed login stores an empty ID and clears the flag,
        // while a success with ID GooglePlay stores that ID and sets the flag.
        if (PlayerPrefs.HasKey(c_lastLoginBool) && platformID == string.Empty)
            PlayerPrefs.DeleteKey(c_lastLoginBool);
        else if (platformID != string.Empty)
            PlayerPrefs.SetString(c_lastLoginBool, "set");
        PlayerPrefs.Save();
    }

    protected LoginPreference GetIgnorePreference() {
        if (PlayerPrefs.HasKey(c_ignoreSocialAuth)) {
            return (LoginPreference)PlayerPrefs.GetInt(c_ignoreSocialAuth);
        }
        // Unspecified is returned when the player has never chosen, which still allows the default
        // login.
        return LoginPreference.Unspecified;
    }

    protected void SetIgnorePreference(LoginPreference preference) {
        PlayerPrefs.SetInt(c_ignoreSocialAuth, (int)preference);
        PlayerPrefs.Save();
    }
}
