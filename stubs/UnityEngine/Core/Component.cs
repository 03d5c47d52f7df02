// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour, ScriptableObject.
// Plain: a component belongs to one GameObject and forwards to it; the frame loop (EngineLoop) sends
// MonoBehaviours their messages and runs their coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		public string tag
		{
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }

		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }

		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			m_gameObject.SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			m_gameObject.SendMessage(methodName, value, options);
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			m_gameObject.SendMessageUpwards(methodName, value, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			m_gameObject.BroadcastMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				if (this is MonoBehaviour && (object)m_gameObject != null)
					EngineLoop.Refresh((MonoBehaviour)this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// Awake sent; OnEnable sent (and no OnDisable since); Start sent.
		internal bool awoken;
		internal bool isOn;
		internal bool started;

		/// <summary>
		/// Only the IEnumerator form; Unity can also start a coroutine by method name.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine); }
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Only the generic form; Unity also takes a Type or a class name.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			ScriptableObject created = CreateBlank(typeof(T));
			EngineLoop.Send(created, "Awake", EngineLoop.NoArgs);
			EngineLoop.Send(created, "OnEnable", EngineLoop.NoArgs);
			return (T)created;
		}

		// No messages; the caller fills it first.
		internal static ScriptableObject CreateBlank(Type type)
		{
			return (ScriptableObject)Activator.CreateInstance(type, true);
		}
	}
}
