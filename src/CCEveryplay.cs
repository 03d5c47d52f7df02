#define UNITY_ANDROID
using UnityEngine;
using System.Collections;
using System.Diagnostics;

public class CCEveryplay : MonoBehaviour {
#if UNITY_IPHONE || UNITY_ANDROID
	public static bool readyToRecord { get; private set; }
	public static bool initialized { get; private set; }
	public static bool hasRecorded { get; private set; }

	private static void Init() {
		readyToRecord &= initialized && Everyplay.IsSupported();

		if (!initialized) {
			Everyplay.ReadyForRecording -= HandleReadyForRecording;
			Everyplay.ReadyForRecording += HandleReadyForRecording;

			Everyplay.RecordingStarted -= HandleStartedRecording;
			Everyplay.RecordingStarted += HandleStartedRecording;
		}
	}

	void Start() {
		Init();

		if (initialized)
		{
			// Everyplay has already been initialized, e.g. starting this scene for the 2nd time.
			Destroy(this);
			return;
		}

		EveryplaySettings settings = Resources.Load("EveryplaySettings") as EveryplaySettings;
		if (settings != null && settings.IsEnabled && settings.IsValid) {
			StartCoroutine(InitializeEveryplay());
		}
	}

	IEnumerator InitializeEveryplay() {
		yield return 0;
		Everyplay.Initialize();

		Destroy(this);
	}

	static void HandleReadyForRecording(bool enabled) {
		initialized = true;
		readyToRecord = enabled;
		SetupAndroidSettings();
	}

	static void HandleStartedRecording() {
		hasRecorded = true;
	}

	[Conditional("UNITY_ANDROID")]
	static void SetupAndroidSettings() {
		Everyplay.SetDisableSingleCoreDevices(true);
	}

	[Conditional("UNITY_IPHONE")]
	static void SetupIosSettings() {
	}
#endif

	public static bool IsRecordingSupported () {
#if UNITY_IPHONE || UNITY_ANDROID
		return readyToRecord && Everyplay.IsRecordingSupported();
#else
		return false;
#endif
	}
}
