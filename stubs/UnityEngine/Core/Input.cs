// Stand-in for the Unity engine (UnityEngine): input. Plain: nothing is read from devices; the start or a
// test sets keys, mouse, axes and touches through the Set* methods; "Horizontal" and "Vertical" follow the
// arrow keys (and A/D, W/S) until set themselves. "Down" and "Up" are the change since the last frame.
// As on a device, the first touch also moves the mouse and holds its button 0.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	// Numbered as in Unity (Mouse7-9 after the rest), so that saved key codes read back the same.
	public enum KeyCode
	{
		None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Alpha1 = 49, Alpha2 = 50,
		Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, A = 97, C = 99, D = 100, F = 102, P = 112, Q = 113, R = 114,
		S = 115, W = 119, Y = 121, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		PageUp = 280, PageDown = 281, RightShift = 303, LeftShift = 304, Mouse3 = 326, Mouse4 = 327,
		Mouse5 = 328, Mouse6 = 329, JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332,
		JoystickButton3 = 333, JoystickButton4 = 334, JoystickButton5 = 335, JoystickButton6 = 336,
		JoystickButton7 = 337, JoystickButton8 = 338, JoystickButton9 = 339, JoystickButton10 = 340,
		JoystickButton11 = 341, JoystickButton12 = 342, JoystickButton13 = 343, JoystickButton14 = 344,
		JoystickButton15 = 345, JoystickButton16 = 346, JoystickButton17 = 347, JoystickButton18 = 348,
		JoystickButton19 = 349, Joystick1Button0 = 350, Mouse7 = 510, Mouse8 = 511, Mouse9 = 512
	}

	public static class Input
	{
		private const int MouseButtons = 7;
		private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
		private static readonly bool[] mouse = new bool[MouseButtons];
		private static readonly bool[] lastMouse = new bool[MouseButtons];
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		private static Touch[] touchList = new Touch[0];
		private static string[] joystickNames = new string[0];
		private static bool touchHoldsMouse;

		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }

		public static Touch GetTouch(int index) { return touchList[index]; }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }

		// By Unity's key name: "joystick button 2", "left shift", "space"...
		public static bool GetKeyDown(string name)
		{
			if (name.StartsWith("joystick button "))
				return GetKeyDown(KeyCode.JoystickButton0 + int.Parse(name.Substring(16)));
			return GetKeyDown((KeyCode)System.Enum.Parse(typeof(KeyCode), name.Replace(" ", string.Empty), true));
		}

		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && lastKeys.Contains(key); }

		public static bool GetMouseButton(int button) { return mouse[button]; }

		public static bool GetMouseButtonDown(int button) { return mouse[button] && !lastMouse[button]; }

		public static bool GetMouseButtonUp(int button) { return !mouse[button] && lastMouse[button]; }

		// Every axis exists; one that was never set is 0, but for "Horizontal" and "Vertical", which follow
		// the arrow keys and A/D, W/S as the engine's default input settings have them.
		public static float GetAxis(string axisName)
		{
			float value;
			if (axes.TryGetValue(axisName, out value))
				return value;
			if (axisName == "Horizontal")
				return KeyAxis(KeyCode.LeftArrow, KeyCode.A, KeyCode.RightArrow, KeyCode.D);
			if (axisName == "Vertical")
				return KeyAxis(KeyCode.DownArrow, KeyCode.S, KeyCode.UpArrow, KeyCode.W);
			return 0f;
		}

		// -1 while a negative key is held, 1 while a positive one is, 0 for both or neither.
		private static float KeyAxis(KeyCode negative, KeyCode altNegative, KeyCode positive, KeyCode altPositive)
		{
			return (GetKey(positive) || GetKey(altPositive) ? 1f : 0f) - (GetKey(negative) || GetKey(altNegative) ? 1f : 0f);
		}

		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		public static string[] GetJoystickNames() { return (string[])joystickNames.Clone(); }

		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
				keys.Add(key);
			else
				keys.Remove(key);
		}

		public static void SetMouseButton(int button, bool down) { mouse[button] = down; }

		public static void SetMousePosition(Vector3 position) { mousePosition = position; }

		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		public static void SetTouches(params Touch[] touches)
		{
			touchList = (Touch[])touches.Clone();
			if (touches.Length > 0)
			{
				mousePosition = touches[0].position;
				mouse[0] = touches[0].phase != TouchPhase.Ended && touches[0].phase != TouchPhase.Canceled;
				touchHoldsMouse = true;
			}
			else if (touchHoldsMouse)
			{
				mouse[0] = false;
				touchHoldsMouse = false;
			}
		}

		public static void SetJoystickNames(params string[] names) { joystickNames = (string[])names.Clone(); }

		// What "Down" and "Up" compare against next frame.
		internal static void EndFrame()
		{
			lastKeys.Clear();
			lastKeys.UnionWith(keys);
			mouse.CopyTo(lastMouse, 0);
		}

		internal static void Reset()
		{
			keys.Clear();
			lastKeys.Clear();
			System.Array.Clear(mouse, 0, MouseButtons);
			System.Array.Clear(lastMouse, 0, MouseButtons);
			axes.Clear();
			touchList = new Touch[0];
			joystickNames = new string[0];
			mousePosition = Vector3.zero;
			touchHoldsMouse = false;
		}
	}
}
