/*
 * Specializes SocialAuthentifier for Google Play Games, registering it as the default platform
 * when an internet check passes at Awake. After authentication it marks the user logged in itself,
 * then loads friends and achievements, sets the user name, and may open the achievements screen.
 * Failure states only add an error log.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using System.Net;

public class StarionAuthentifier : SocialAuthentifier {

    //Indicates if the player tried to auth with this friendly manager.
    public static bool hasTriedSocial = false;

    public bool ShowAchievementsOnLogin = true;

    protected override void Awake() {
        // Without connectivity the base Awake is skipped, so instance stays unset, no platform is
        // registered and hasTriedSocial stays false.
        if (HasInternet()) {
            base.Awake();
            onUserAuthenticated += OnUserLoggedIn;
            // Disabling loginOnSuccess hands completion to OnUserLoggedIn, which calls
            // LoginComplete through ThirdPartyLoginComplete.
            loginOnSuccess = false;
            SetupAndroid();
            hasTriedSocial = true;
        }
    }

    /// <summary>
    /// Makes a blocking web request to a fixed address on the calling thread; any exception, such
    /// as no network or a timeout, returns false.
    /// </summary>
    public static bool HasInternet() {
	    try{
		    using (WebClient client=new WebClient())
			    using (client.OpenRead("http://www.google.com"))
				    return true;
		    }
	    catch {
		    return false;
	    }
    }

    [System.Diagnostics.Conditional("UNITY_IOS")]
    protected void SetupIOS() {
    }

    /// <summary>
    /// Calls to this method are compiled only where UNITY_ANDROID is defined at the call site;
    /// otherwise no platform is registered here.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_ANDROID")]
    protected void SetupAndroid()
    {
        // The platform ID is the name of the GooglePlay account type, and using it as
        // defaultPlatform lets TryDefaultLogin find this option.
        defaultPlatform = Zenlatec.AccountType.GooglePlay.ToString();
        AddNewSocialPlatform("Google Play Games", defaultPlatform, PlayGamesPlatform.Instance);
    }

    protected override void OnUserStatus(UserLoginState userState) {
        Debug.Log("Authentifier userState: " + userState.ToString());
        base.OnUserStatus(userState);
        switch (userState) {
            case UserLoginState.LoginFailed:
            case UserLoginState.SilentLoginFailed:
                {
                    OnThirdpartyFailed();
                }
                break;
        }
    }

    public void OnUserLoggedIn(string socialIdentifier, ILocalUser user) {
        Debug.Log("OnUserLoggedIn from " + socialIdentifier + " with user " + user.userName + "[" + user.id + "]");
        ThirdPartyLoginComplete();
    }

    private void ThirdPartyLoginComplete() {
        LoginComplete();
        Social.Active.localUser.LoadFriends(HandleFriendsLoaded);
        Social.LoadAchievements(HandleAchievementsLoaded);
        Zenlatec.Instance.SetUserName(Social.localUser.userName);
    }

    private void OnThirdpartyFailed() {
        string id = Social.localUser != null ? Social.localUser.id : "[NONE]";
        Debug.LogError("Login failed, ID: " + id);
    }

    void HandleFriendsLoaded(bool success)
    {
        if (Social.localUser != null && Social.localUser.friends != null)
        {
            Debug.Log("*** HandleFriendsLoaded: success = " + success + " friendcount = " + Social.localUser.friends.Length);
            foreach (IUserProfile friend in Social.localUser.friends)
            {
                Debug.Log("*   friend = " + friend.ToString());
            }
        }
    }

    void HandleAchievementsLoaded(IAchievement[] achievements)
    {
        Debug.Log("*** HandleAchievementsLoaded");
        foreach (IAchievement achievement in achievements)
        {
            Debug.Log("*   achievement = " + achievement.ToString());
        }

        // The achievements UI is opened only when at least one achievement loaded and
        // ShowAchievementsOnLogin is set.
        if (achievements.Length > 0 && ShowAchievementsOnLogin)
            Social.ShowAchievementsUI();
    }

    void HandleAchievementDescriptionsLoaded(IAchievementDescription[] achievementDescriptions)
    {
        Debug.Log("*** HandleAchievementDescriptionsLoaded");
        foreach (IAchievementDescription achievementDescription in achievementDescriptions)
        {
            Debug.Log("*   achievementDescription = " + achievementDescription.ToString());
        }
    }
}
