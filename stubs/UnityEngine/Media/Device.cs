// Stand-in for the Unity engine (UnityEngine): device and platform APIs (SystemInfo, SleepTimeout,
// Handheld, AndroidInput, AndroidJavaClass/AndroidJavaObject). Plain: a handheld device with no
// secondary touch pad; Java calls are only written down in AndroidJavaObject.Calls, nothing runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static DeviceType deviceType
		{
			get { return DeviceType.Handheld; }
		}

		public static string graphicsDeviceVersion
		{
			get { return "OpenGL ES 2.0"; }
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
		}
	}

	public static class AndroidInput
	{
		public static bool secondaryTouchEnabled
		{
			get { return false; }
		}

		public static int touchCountSecondary
		{
			get { return 0; }
		}

		public static int secondaryTouchWidth
		{
			get { return 0; }
		}

		public static Touch GetSecondaryTouch(int index)
		{
			return new Touch();
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		// Every call made, as "class.member(arg, ...)".
		public static readonly List<string> Calls = new List<string>();

		private readonly string className;

		internal AndroidJavaObject(string className)
		{
			this.className = className;
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Record(methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			Record(methodName, args);
			return Answer<T>(methodName);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Record(methodName, args);
			return Answer<T>(methodName);
		}

		public T GetStatic<T>(string fieldName)
		{
			Record(fieldName, null);
			return Answer<T>(fieldName);
		}

		// Nothing runs: a Java object asked for is a new stand-in that keeps its calls, any other value is the default.
		private T Answer<T>(string member)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(className + "." + member);
			return default(T);
		}

		public void Dispose()
		{
		}

		private void Record(string member, object[] args)
		{
			string text = className + "." + member;
			if (args != null)
			{
				text += "(" + string.Join(", ", args) + ")";
			}
			Calls.Add(text);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
