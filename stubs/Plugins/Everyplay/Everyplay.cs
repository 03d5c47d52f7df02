// Stand-in for the Everyplay SDK (game video recording and sharing): recording is not supported here.
// IsSupported and IsRecordingSupported answer false, nothing records and no event is raised, so the
// game's own "not supported" paths run. SetMetadata keeps what it was told.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Everyplay
{
	public delegate void ReadyForRecordingDelegate(bool enabled);
	public delegate void RecordingStartedDelegate();

	public static event ReadyForRecordingDelegate ReadyForRecording;
	public static event RecordingStartedDelegate RecordingStarted;

	public static Dictionary<string, object> metadata;

	public static void Initialize()
	{
	}

	public static bool IsSupported()
	{
		return false;
	}

	public static bool IsRecordingSupported()
	{
		return false;
	}

	public static bool IsRecording()
	{
		return false;
	}

	public static bool IsPaused()
	{
		return false;
	}

	public static void StartRecording()
	{
	}

	public static void StopRecording()
	{
	}

	public static void PauseRecording()
	{
	}

	public static void ResumeRecording()
	{
	}

	public static void SetDisableSingleCoreDevices(bool disable)
	{
	}

	public static void SetMetadata(Dictionary<string, object> data)
	{
		metadata = data;
	}

	public static void ShowSharingModal()
	{
	}
}

// Everyplay is switched off here: no client is set up.
public class EveryplaySettings : ScriptableObject
{
	public bool IsEnabled
	{
		get { return false; }
	}

	public bool IsValid
	{
		get { return false; }
	}
}

public static class EveryplayDictionaryExtensions
{
	// Reads the key's value converted to T (numbers read back from JSON come as long or double).
	public static bool TryGetValue<T>(IDictionary<string, object> dict, string key, ref T value)
	{
		object found;
		if (!dict.TryGetValue(key, out found) || found == null)
		{
			return false;
		}
		value = (T)Convert.ChangeType(found, typeof(T), CultureInfo.InvariantCulture);
		return true;
	}
}
