using UnityEngine;

/// <summary>
/// Typed reads and writes over PlayerPrefs. Bools are stored as ints, 1 for true and 0 for false.
/// The three debug keys are off unless a true value was stored under them.
/// </summary>
public static class PlayerPrefsUtility
{
	public const string DebugPathLines = "DEBUG_PATH_LINES";
	public const string TestLowQuality = "TEST_LOW_QUALITY";
	public const string UseGravity = "USE_GRAVITY";

	public static bool GetBoolValue(string key, bool defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	public static void SetBoolValue(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static int GetIntValue(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static string GetStringValue(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	/// <summary>
	/// Adds one to the stored count and returns the count from before this call, so the first call
	/// for a key returns 0.
	/// </summary>
	public static int Increment(string key)
	{
		int count = PlayerPrefs.GetInt(key, 0);
		PlayerPrefs.SetInt(key, count + 1);
		return count;
	}
}
