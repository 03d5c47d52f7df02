/*
 * Keeps two lists of notifications: those whose fire time had passed at startup and those still
 * pending. On Android, startup loads the saved list, moves already-fired entries to the first
 * list, tries to grant a reward for each one carrying a "reward" extra, and then schedules the two
 * recurring notifications again. The static schedule, cancel and cancelAll methods call a Java
 * class through the current Unity activity and keep the pending list in step. The pending list is
 * saved whenever the app loses focus or quits, or the singleton is destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Dead;
using Dead.MiniJSON;

public class CCNotificationServices : MonoBehaviour
{
    private static readonly string c_cDelayedNotif = "com.zenlatec.localnotifications.DelayedNotification";
    private static readonly string c_fSchedule     = "schedule"; 
    private static readonly string c_fStopAll      = "clearAll";

    /// <summary>
    /// Searched by Hash for the id stored under a fired notification's "reward" extra.
    /// </summary>
    public License[] rewards;

    /// <summary>
    /// Notifications whose fire time had passed when init ran; only init_Android adds to it.
    /// </summary>
    public static List<CCNotificationInfo> localNotifications { get; private set; }
    /// <summary>
    /// Notifications handed to the Java scheduler and not yet fired, cancelled or cleared; this is
    /// the list saved on exit.
    /// </summary>
    public static List<CCNotificationInfo> scheduledLocalNotifications { get; private set; }

    #region Singleton Stuff

    public static CCNotificationServices s_instance { get; private set; }

    public void Awake()
    {
        // Only the first instance runs startup, and init must come first because it creates the
        // lists that handleRewards and scheduleInfo use.
        if (s_instance == null)
        {
            s_instance = this;
            DontDestroyOnLoad(s_instance);
            init();
            handleRewards();

            scheduleInfo();
        }
        else if (s_instance != this)
        {
            // Destroys only this component and leaves its GameObject in place.
            Destroy(this);
        }
    }

    public void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
            Exit_Android();
        }
    }

    public void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            // Losing focus is treated like quitting, so the pending list is saved each time the
            // app goes to the background.
            OnApplicationQuit();
        }
    }

    public void OnApplicationQuit()
    {
        Exit_Android();
    }

    #endregion

    #region C-Sharp Functions

    /// <summary>
    /// With the Conditional attribute, every call to this method is dropped from builds where
    /// UNITY_ANDROID is not defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_ANDROID")]
    public void Exit_Android()
    {
        ScheduledNotifications.save(scheduledLocalNotifications);
    }

    public static void init()
    {
        localNotifications = new List<CCNotificationInfo>(4);
        scheduledLocalNotifications = new List<CCNotificationInfo>(4);
        init_Android();
    }
    
    private void handleRewards()
    {
        foreach (CCNotificationInfo info in localNotifications)
        {
            if (info.userInfo != null)
            {
                int rewardId = 0;
                if (EveryplayDictionaryExtensions.TryGetValue<int>(info.userInfo, "reward", ref rewardId))
                {
                    // Array.Find yields the default value when no License has that Hash, and the
                    // check below then skips the grant.
                    License reward = Array.Find(rewards, l => l.Hash == rewardId);
                    if (reward)
                    {
                        PlayerProgress.AddConsumableRecursive(reward, 1);
                    }                    
                }
            }
        }
    }

    private static void scheduleInfo()
    {
        DateTime date = DateTime.Today;
        // Today at midnight plus 7 days and 12 hours gives noon one week from today.
        date = date.Add(new TimeSpan(7, 12, 0, 0));

        var dict = new Dictionary<string, object>(1);
        dict.Add("reward", 51);

        var info = new CCNotificationInfo("The Dead: Beginning", "Comeback", NotificationsLocalized.Instance._Cash_Giveaway, 3, date, dict);

        // Cancelling id 3 before scheduling it moves this notification a week ahead each time this
        // runs.
        cancel(info);
        schedule(info);

        // Noon on the coming Saturday, or noon today when today is Saturday; on a Wednesday the
        // offset is (6 - 3 + 7) % 7 = 3 days.
        date = DateTimeExt.getNextWeekday(DateTime.Today.AddHours(12), DayOfWeek.Saturday);
        info = new CCNotificationInfo("The Dead: Beginning", "Bonanza!", NotificationsLocalized.Instance._Special_Event, 2, date);
        // Id 2 is left alone while it is pending, so its date holds until it fires and drops out
        // of the pending list at a later startup.
        if (!isScheduled(info))
        {
            schedule(info);
        }
    }

    [System.Diagnostics.Conditional("UNITY_ANDROID")]
    protected static void init_Android()
    {
        CCNotificationInfo[] temp;
        // The list built from temp replaces the empty one that init just created.
        ScheduledNotifications.load(out temp);

        scheduledLocalNotifications = new List<CCNotificationInfo>(temp);
        for (int i = 0; i < scheduledLocalNotifications.Count; ++i)
        {
            CCNotificationInfo item = scheduledLocalNotifications[i];
            if (item.shown())
            {
                localNotifications.Add(item);
                // The post-decrement steps i back, so the item that shifts into slot i after a
                // removal is checked next.
                scheduledLocalNotifications.RemoveAt(i--);
            }
        }
    }

    [System.Diagnostics.Conditional("UNITY_IOS")]
    protected static void init_iOS()
    {
    }
    #endregion

    /// <summary>
    /// Matches by id only; titles, bodies and dates are not compared.
    /// </summary>
    public static bool isScheduled(CCNotificationInfo info)
    {
        return scheduledLocalNotifications.Exists(item => {
            return item.id == info.id;
        });
    }

    #region Android Functions

    public static void schedule(CCNotificationInfo info)
    {
        //get the current unity player activity
        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject context = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaClass cls_delayedNotif = new AndroidJavaClass(c_cDelayedNotif))
                {
                    string extras = string.Empty;
                    // Extras travel as a JSON string, which stays empty when userInfo is null.
                    if (info.userInfo != null) extras = Json.Serialize(info.userInfo);
                    // The fire date goes across as milliseconds since 1970 from toJava, which
                    // reads the DateTime as local time.
                    cls_delayedNotif.CallStatic(c_fSchedule, context, info.title, info.subject, info.body, info.fireDate.toJava(), info.id, extras);
                    // Added without a duplicate check, so a caller that may repeat an id cancels
                    // it first, as scheduleInfo does.
                    scheduledLocalNotifications.Add(info);
                }
            }
        }
    }

    public static void cancel(CCNotificationInfo info)
    {
        //get the current unity player activity
        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject context = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaClass cls_delayedNotif = new AndroidJavaClass(c_cDelayedNotif))
                {
                    cls_delayedNotif.CallStatic(c_fStopAll, context, info.id);
                    // Because count is cached, both i and count step back after each removal; with
                    // ids [3, 3, 2] and id 3, both 3s go and the loop ends after checking 2.
                    for (int i = 0, count = scheduledLocalNotifications.Count; i < count; ++i)
                    {
                        var item = scheduledLocalNotifications[i];
                        if (item.id == info.id) 
                        {
                            scheduledLocalNotifications.RemoveAt(i);
                            --i;
                            --count;
                        }
                    }

                }
            }
        }
    }

    public static void cancelAll()
    {
        //get the current unity player activity
        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject context = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaClass cls_delayedNotif = new AndroidJavaClass(c_cDelayedNotif))
                {
                    // Only ids held in the pending list are sent to the Java side.
                    foreach (CCNotificationInfo info in scheduledLocalNotifications)
                    {
                        cls_delayedNotif.CallStatic(c_fStopAll, context, info.id);
                    }

                    scheduledLocalNotifications.Clear();
                }
            }
        }
    }
    #endregion
}
