/*
 * Shows a short text toast by calling a static Java method with an Android context.
 */
using UnityEngine;

/// <summary>
/// Provides Toast access.
/// </summary>
public static class CCToaster
{
    private static readonly string c_cToaster = "com.zenlatec.localnotifications.Toaster";
    private static readonly string c_fShowToast = "displayToast"; 

    public static void show(string text)
    {
        // This overload looks up the current Unity activity to use as the context, and each using
        // block releases its Java reference afterwards.
        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject context = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaClass cls_toaster = new AndroidJavaClass(c_cToaster))
                {
                    cls_toaster.CallStatic(c_fShowToast, context, text);
                }
            }
        }
    }

    /// <summary>
    /// Lets a caller that already holds a context skip the activity lookup.
    /// </summary>
    public static void show(AndroidJavaObject context, string text)
    {
        using (AndroidJavaClass cls_toaster = new AndroidJavaClass(c_cToaster))
        {
            cls_toaster.CallStatic(c_fShowToast, context, text);
        }
    }
}
