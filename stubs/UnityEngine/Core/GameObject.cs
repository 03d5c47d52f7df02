// Stand-in for the Unity engine (UnityEngine): game objects. Plain: a name, tag, layer, active flag,
// a Transform and a list of components; messages go to its MonoBehaviours by reflection (EngineLoop).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		// Kept out of the scene (a prefab): no messages, not found; its copies are scene objects.
		internal bool isPrefab;
		internal bool keepOnLoad;
		private readonly Transform m_transform;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_transform = new Transform();
			Attach(m_transform);
			EngineLoop.objects.Add(this);
			if (components != null)
			{
				foreach (Type type in components)
					AddComponent(type);
			}
		}

		/// <summary>
		/// Any string is accepted as a tag in this stub; Unity rejects a tag that is not defined in
		/// the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept as the layer in this stub; Unity accepts only layers 0 to 31 and reports
		/// an error for others.
		/// </summary>
		public int layer { get; set; }
		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = m_transform.parent;
				return active && !dying && !destroyed && ((object)parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		// False for prefabs and everything under them.
		internal bool InScene
		{
			get
			{
				for (Transform t = m_transform; (object)t != null; t = t.parent)
					if (t.gameObject.isPrefab)
						return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			EngineLoop.RefreshTree(this);
		}

		internal void Attach(Component component)
		{
			component.m_gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour)
				EngineLoop.behaviours.Add((MonoBehaviour)component);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className) { return AddComponent(EngineLoop.FindType(className)); }

		public Component AddComponent(Type componentType)
		{
			if ((object)componentType == null)
			{
				Debug.LogError("AddComponent: no such component type");
				return null;
			}
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type type in required.types)
					if ((object)type != null && !type.IsAbstract && GetComponent(type) == null)
						AddComponent(type);
			}
			Component component = (Component)Activator.CreateInstance(componentType);
			Attach(component);
			if (component is MonoBehaviour)
				EngineLoop.Refresh((MonoBehaviour)component);
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			Type found = EngineLoop.FindType(type);
			return (object)found == null ? null : GetComponent(found);
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
				if (c is T)
					found.Add((T)(object)c);
			return found.ToArray();
		}

		// This object and its children, active ones only.
		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>(false);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			CollectInChildren(m_transform, includeInactive, found);
			return found.ToArray();
		}

		private static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy)
				return;
			foreach (Component c in t.gameObject.components)
				if (c is T)
					found.Add((T)(object)c);
			foreach (Transform child in t.children.ToArray())
				CollectInChildren(child, includeInactive, found);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			EngineLoop.SendMessage(new GameObject[] { this }, methodName, value, options);
		}

		// This object and its parents.
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			List<GameObject> targets = new List<GameObject>();
			for (Transform t = m_transform; (object)t != null; t = t.parent)
				targets.Add(t.gameObject);
			EngineLoop.SendMessage(targets.ToArray(), methodName, value, options);
		}

		// This object and its children.
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			List<GameObject> targets = new List<GameObject>();
			foreach (Transform t in GetComponentsInChildren<Transform>(true))
				targets.Add(t.gameObject);
			EngineLoop.SendMessage(targets.ToArray(), methodName, value, options);
		}

		// Active scene objects; "A/B" finds B under an object named A.
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
			foreach (GameObject go in EngineLoop.objects.ToArray())
			{
				if (go.name != parts[0] || !go.activeInHierarchy || !go.InScene)
					continue;
				if (name.StartsWith("/") && (object)go.transform.parent != null)
					continue;
				if (parts.Length == 1)
					return go;
				Transform found = go.transform.Find(parts[1]);
				if ((object)found != null && found.gameObject.activeInHierarchy)
					return found.gameObject;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, and so null from
		/// FindGameObjectWithTag, unlike Unity, which throws a UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in EngineLoop.objects.ToArray())
				if (go.tag == tag && go.activeInHierarchy && go.InScene)
					found.Add(go);
			return found.ToArray();
		}
	}
}
