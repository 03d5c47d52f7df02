// Stand-in for the Unity engine (UnityEngine): Object, the base of everything the engine owns.
// Plain: a destroyed object compares equal to null (Unity's == and bool); Destroy happens at the end of
// the frame; Instantiate copies as EngineLoop.Clone describes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string m_name = string.Empty;
		// Destroyed for good (== null from now on).
		internal bool destroyed;
		// Being destroyed: gets OnDisable/OnDestroy, no other message.
		internal bool dying;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null || x.destroyed;
			bool yNull = (object)y == null || y.destroyed;
			if (xNull || yNull)
				return xNull && yNull;
			return (object)x == (object)y;
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return (object)exists != null && !exists.destroyed; }

		public static void Destroy(Object obj) { EngineLoop.DestroyLater(obj); }

		public static void DestroyObject(Object obj) { EngineLoop.DestroyLater(obj); }

		public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }

		// Keeps the root of the target's object through level loads.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component)
				go = ((Component)target).gameObject;
			if ((object)go != null)
				go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			return EngineLoop.Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return EngineLoop.Clone(original, true, position, rotation);
		}

		// Active scene objects only.
		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineLoop.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy || !go.InScene)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			// An array of the type asked for, as the engine gives, so callers may cast it.
			Array typed = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				typed.SetValue(found[i], i);
			return (Object[])typed;
		}
	}

	public class UnityException : Exception
	{
		public UnityException() { }

		public UnityException(string message) : base(message) { }
	}
}
