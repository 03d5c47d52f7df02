// Stand-in for the Unity engine (UnityEngine): what Object.Instantiate copies. Plain: a GameObject is
// copied with its children and components; the game's fields that Unity would serialise (public or
// [SerializeField], of a serialisable type) are copied deeply, the engine's own fields all; references to
// objects inside the copied tree point to their copies. Other objects are copied field by field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		private const int MaxCopyDepth = 10;

		internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if ((object)source == null && original is Component)
				source = ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			if ((object)source == null)
			{
				Object asset = (Object)CreateAny(original.GetType());
				map[original] = asset;
				CopyFields(original, asset, map, 0);
				asset.name = original.name + "(Clone)";
				if (asset is ScriptableObject)
				{
					Send(asset, "Awake", NoArgs);
					Send(asset, "OnEnable", NoArgs);
				}
				return asset;
			}
			List<Component[]> pairs = new List<Component[]>();
			List<GameObject> made = new List<GameObject>();
			GameObject copy = CloneTree(source, null, map, pairs, made);
			foreach (Component[] pair in pairs)
			{
				CopyFields(pair[0], pair[1], map, 0);
				if (pair[0] is Behaviour)
					((Behaviour)pair[1]).m_enabled = ((Behaviour)pair[0]).m_enabled;
			}
			copy.name = source.name + "(Clone)";
			copy.transform.position = placed ? position : source.transform.position;
			copy.transform.rotation = placed ? rotation : source.transform.rotation;
			foreach (GameObject go in made)
				go.isPrefab = false;
			RefreshTree(copy);
			return map[original];
		}

		// The copies stay silent (as prefabs) until the whole tree is filled in.
		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component[]> pairs, List<GameObject> made)
		{
			GameObject copy = new GameObject(source.name);
			copy.isPrefab = true;
			made.Add(copy);
			copy.active = source.active;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.SetParentKeepLocal(parent);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform)
					continue;
				Component d = (Component)Activator.CreateInstance(c.GetType());
				copy.Attach(d);
				map[c] = d;
				pairs.Add(new Component[] { c, d });
			}
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, copy.transform, map, pairs, made);
			return copy;
		}

		private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = source.GetType(); (object)t != null && t != typeof(object) && t != typeof(ValueType) && !IsCore(t); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine || IsSerialized(f))
						f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
			}
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			// A null stays null here; for a serialised game field, Unity's copy would hold an
			// empty array or list, or a new instance of a [Serializable] class, instead.
			if (value == null)
				return null;
			if (value is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || depth > MaxCopyDepth)
				return value;
			if (value is Array)
			{
				Array array = (Array)value;
				if (array.Rank != 1)
					return value;
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
					copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			if (t.Assembly == typeof(Object).Assembly || !IsSerializable(t))
				return value;
			object made = CreateAny(t);
			CopyFields(value, made, map, depth + 1);
			return made;
		}

		// What Unity would serialise in a game script: public or [SerializeField], not [NonSerialized].
		internal static bool IsSerialized(FieldInfo f)
		{
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly
				&& !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(f.FieldType);
		}

		private static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(t.GetGenericArguments()[0]);
			if (t.Assembly == typeof(Object).Assembly)
				return true;
			if (t.IsAbstract || t.IsInterface || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t)
				|| (t.Namespace != null && t.Namespace.StartsWith("System")))
			{
				return false;
			}
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		// With its parameterless constructor if it has one.
		internal static object CreateAny(Type t)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(t))
				return ScriptableObject.CreateBlank(t);
			if (t.IsValueType || (object)t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}
	}
}
