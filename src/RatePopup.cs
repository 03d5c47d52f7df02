/*
 * Asks the player for a rating after the app has been resumed on enough separate UTC days. The
 * count and the time of its last change are kept in PlayerPrefs. A resume adds one only when no
 * popup is showing and the last change happened on an earlier date. When the count equals
 * RestartCount, Update lowers it by one and queues a popup. Rate or No sets the count to 4, which
 * disables the component at the next Start, and Later resets it to 0 so counting starts over.
 */
using System;
using System.Collections;
using UnityEngine;


/// <summary>
/// Parent: None
/// </summary>
// Attach to Empty GameObject in Scene
public class RatePopup : MonoBehaviour {
    /// <summary>
    /// Sentinel value that is actually the number of restarts tolerated, less one.
    /// </summary>
    const int RestartCount = 3;
    
    /// <summary>
    /// The PlayerPrefs keys used for the count and for the last-change time.
    /// </summary>
    const string STARTUP_COUNTER = "FOCUS_COUNT";
    const string LAST_MODIFICAION = "RATING_LAST_MODIFICATION";

    const int APPLE_APP_ID = 0; // placeholder: App Store app id
    const string GOOGLE_PLAY_IDENTIFIER = "YOUR_GOOGLE_PLAY_PACKAGE_ID";

    /// <summary>
    /// Tracks number of times the game has been started.
    /// </summary>
    public int focusCount;
    /// <summary>
    /// Stores the last time the focus count was modified (UTC).
    /// </summary>
    public string lastModTime;

    public bool paused;

    #region Unity Events
    void Awake() { }

    void Start() {
        // get the values for the focus count and last modified from persistent memory
        focusCount = PlayerPrefsUtility.GetIntValue(STARTUP_COUNTER, 0);
        // Falls back to the current time when nothing is stored, so resuming later on the same day
        // does not add to the count.
        lastModTime = PlayerPrefs.GetString(LAST_MODIFICAION, Unix.DateTimeToString(DateTime.UtcNow));
        paused = false;

        // A count above RestartCount means the player already answered. Disabling stops Update,
        // and OnApplicationPause checks enabled as well.
        if (focusCount > RestartCount) {
            enabled = false;
            return;
        }
    }

    void Update() {
        if (focusCount == RestartCount) {
            // Lowering the count before queuing means only one popup is queued, because the next
            // frame no longer matches. The lowered value is also saved.
            SetFocusCount(focusCount -= 1);

            var popup = new GenericPopupContent(3);
            popup.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.Rate).ToUpper();
            popup.buttonsResponses[0] = 1;
            popup.buttonsText[1] = MenuLocalized.Instance.Get(MenuLocalizedID.No).ToUpper();
            popup.buttonsResponses[1] = 0;
            popup.buttonsText[2] = MenuLocalized.Instance.Get(MenuLocalizedID.Later).ToUpper();
            popup.buttonsResponses[2] = 2;

            popup.caption = MenuLocalized.Instance.Get(MenuLocalizedID.RatingTitle).ToUpper();
            popup.message = MenuLocalized.Instance.Get(MenuLocalizedID.RatingText).ToUpper();
            popup.callback = delegate(int callbackResponse) {
                if (callbackResponse == 1) {
                    // 4 is above RestartCount, so Start disables this component on the next
                    // launch.
                    SetFocusCount(4);

                    var data = new Hashtable();
                    data.Add("Action", ExternalScene.Action.Rate);

                    ExternalScene.Load(data);
                } else if (callbackResponse == 0) {
                    SetFocusCount(4);
                } else if (callbackResponse == 2) {
                    SetFocusCount(0);
                }
            };

            GenericPopup.Instance.EnqueuePopup(popup);
        }
    }
    #endregion

    void OnApplicationFocus(bool focusStatus) {
        // Losing focus is treated like a pause, so getting focus back counts as a resume.
        OnApplicationPause(!focusStatus);
    }

    void OnApplicationPause(bool Paused) {
        if (!enabled) {
            return;
        }
        // Only a change from paused to unpaused can add to the count. Repeated resume events
        // without a pause in between do nothing.
        if (paused && !Paused) { // reactivated
            if (GenericPopup.Instance == null) {
                return;
            }
            else if (GenericPopup.Instance.IsShown()) {
                return;
            } else {
                if (HasEnoughTimePasset()) {
                    SetFocusCount(focusCount += 1);
                }
            }
        }
        paused = Paused;
    }

    /// <summary>
    /// Saves the count and the current UTC time right away, so both survive the app being killed.
    /// </summary>
    private void SetFocusCount(int count) {
        focusCount = count;
        lastModTime = Unix.DateTimeToString(DateTime.UtcNow);
        PlayerPrefs.SetInt(STARTUP_COUNTER, focusCount);
        PlayerPrefs.SetString(LAST_MODIFICAION, lastModTime);
        PlayerPrefs.Save();
    }

    bool HasEnoughTimePasset() {
        try {
            DateTime dLast = Unix.ToDateTime(lastModTime);
            DateTime dNow = DateTime.UtcNow;
            // Compares UTC calendar dates, not elapsed time, so a change at 23:59 followed by a
            // resume at 00:01 counts. A stored time that cannot be read counts as enough time
            // passed.
            return dLast.Date < dNow.Date;
        } catch {
            return true;
        }
    }

    public static string GetGooglePlayID() {
        return GOOGLE_PLAY_IDENTIFIER;
    }

    public static int GetAppleAppID() {
        return APPLE_APP_ID;
    }
}
