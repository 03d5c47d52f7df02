/*
 * Picks a control map for the first joystick whose name matches a user-saved pair, then a built-in
 * pair, falling back to defaultConfig, and publishes itself as s_instance. Each Update resets the
 * shared AnalogInputs and refills it from the active map's analog entries. KeyCodeUtil adds
 * any-key queries over key arrays.
 */
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;

public class ControlMapping : MonoBehaviour {
    public static ControlMapping s_instance { get; private set; }
	
	public ControlMapPair[] configurations;

	public ControlMapAsset defaultConfig;

	public ControlMapAsset activeController { get; private set; }

	public string activeName { get; private set; }

	public AnalogInputs inputs { get; private set; }

	public ControlMap.Keys keys { get { return activeController != null ? activeController.data.keys : null; } }

	public static readonly string[] axes = new string[] {
		"X Axis", "Y Axis", "3rd Axis", "4th Axis",	"5th Axis", "6th Axis", "7th Axis", "8th Axis", "9th Axis",
        "10th Axis", "11th Axis", "12th Axis", "13th Axis", "14th Axis", "15th Axis", "16th Axis", "17th Axis", "18th Axis", "19th Axis", "20th Axis"
	};
	
	protected void Start() {
		activeController = null;
		inputs = new AnalogInputs();

		findValidController();
		// With no joystick connected, no map found, or a map whose axis read fails, the component
		// removes itself at once and s_instance is not set.
		if (activeController != null && validateMappings(activeController.analogInputs)) {
			defaultConfig = null;
			s_instance = this;
		} else {
			DestroyImmediate(this);
		}
	}
	
	protected void OnDestroy() {
		if (s_instance == this) {
			s_instance = null;
		}
	}

	public void Update() {
		// Push moves each current value to previous and zeroes current, so edge checks such as
		// GetDown compare consecutive frames; fill must run after it.
		clear();
		fill(activeController.analogInputs);
	}

	protected void findValidController() {
		var names = Input.GetJoystickNames();

		var usrconfigs = new List<ControlMapPair>(UserGameSettings.controlMappings);
		if (names.Length > 0) {
			foreach (var name in names) {
				// For each name, user pairs are searched before the built-in configurations, and
				// the first joystick name that gives any match is used.
				findController(usrconfigs, name);

				if (activeController == null) {
					findController(configurations, name);
				}

				if (activeController != null) {
					return;
				}
			}
			
			if (activeController == null) {
				activeName = "default";
				activeController = defaultConfig;
			}
		}
	}

	public void findController(IList<ControlMapPair> configs, string name) {
		// The loop does not stop at a match, so when several pairs match, the last one in the list
		// is used.
		for (int i = 0, cnt = configs.Count; i < cnt; ++i) {
			if (configs[i].match(name)) {
				activeName = name;
				activeController = configs[i].mapAsset;
			}
		}
	}

	public void clear() {
		for (int i = 0, cnt = inputs.length; i < cnt; ++i) {
			inputs[i].Push();
		}
	}

	public void fill(ControlMap.Analog[] analogs) {
		foreach (var a in analogs) {
			var a_i = a.get();
			// When several entries feed one axis, the reading with the largest magnitude wins: 0.3
			// and -0.7 on MoveX leave -0.7.
			if (Mathf.Abs(inputs[a.target]) < Mathf.Abs(a_i)) {
				inputs[a.target].current = a_i;
			}
		}
	}

	public bool validateMappings(ControlMap.Analog[] analogs) {
		try {
			for (int i = 0, cnt = analogs.Length; i < cnt; ++i) {
				// If reading any id throws a UnityException, the error is logged and the mappings
				// count as invalid.
				Input.GetAxisRaw(analogs[i].id);
			}
		} catch (UnityException ue) {
			UnityEngine.Debug.LogException(ue, this);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Calls to this method are dropped at compile time unless CONTROL_DEBUG is defined.
	/// </summary>
	[Conditional("CONTROL_DEBUG")]
	void debugMappings() {
		string strList = string.Empty;

		var names = Input.GetJoystickNames();
		foreach (var name in names) {
			strList += '[';
			strList += name;
			strList += "], ";
		}

		foreach (var axeID in axes) {
			var val = Input.GetAxisRaw(axeID);
			if (Mathf.Abs(val) > 0.1f) {
				strList += axeID + " (" + val.ToString("0.0") + "), ";
			}
		}
		
		foreach (KeyCode kc in System.Enum.GetValues(typeof(KeyCode))) {
		    if (Input.GetKey(kc)) {
		        strList += System.Enum.GetName(typeof(KeyCode), kc) + ", ";
		    }
		}

		if (!string.IsNullOrEmpty(strList)) {
			CGuiMessageHandler.Reset();
			CGuiMessageHandler.PostMessage(HUDMessage.Pickup, strList);
		}
	}
}

public static class KeyCodeUtil {
	public static bool GetAny(this KeyCode[] keys) {
		bool v = false;
		// The loop stops at the first held key; an empty array gives false.
		for (int i = 0, cnt = keys.Length; i < cnt && !v; v |= Input.GetKey(keys[i]), ++i) {}
		return v;
	}

	public static bool GetAnyDown(this KeyCode[] keys) {
		bool v = false;
		for (int i = 0, cnt = keys.Length; i < cnt && !v; v |= Input.GetKeyDown(keys[i]), ++i) {}
		return v;
	}

	public static bool GetAnyUp(this KeyCode[] keys) {
		bool v = false;
		for (int i = 0, cnt = keys.Length; i < cnt && !v; v |= Input.GetKeyUp(keys[i]), ++i) {}
		return v;
	}
}
