/*
 * Groups compile-time build settings: six debug and shop switches, all false, the PlayerPrefs GUID
 * key, backend and analytics endpoints, an access token string and a level presentation offset of
 * zero.
 */
using UnityEngine;

public static class BuildConfig
{
    public const bool EnableCheats = false;
    public const bool EnableDebug = false;
    public const bool DrawFpsMeter = false;
    public const bool ResetAllData = false;
    public const bool AlwaysConfirmPurchase = false;
    public const bool LogShopFlowEvents = false;

    public const string playerPrefsGuidField = "localUserGuidProd";
    public const string hostingAddress = "http://game-backend.example/gameapi/";
    public const string analyticsAddress = "http://game-backend.example/flurry/";
    public const string accessToken = "YOUR_ACCESS_TOKEN";

    public const int LevelPresentationOffset = 0;
}
