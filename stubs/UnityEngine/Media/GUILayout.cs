// Stand-in for the Unity engine (UnityEngine): automatic-layout GUI and GUIText. Plain: draws nothing,
// buttons are never pressed and text fields keep the text they are given.

namespace UnityEngine
{
	public class GUILayoutOption
	{
	}

	public static class GUILayout
	{
		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return false;
		}

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			return text;
		}

		public static GUILayoutOption MinWidth(float minWidth)
		{
			return new GUILayoutOption();
		}
	}

	public class GUIText : Behaviour
	{
	}
}
