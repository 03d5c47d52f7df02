// Stand-in for the Unity engine (UnityEngine): legacy networking, one process only. A server starts
// with no clients, connecting to another machine fails through OnFailedToConnect, and the messages
// (OnServerInitialized, OnFailedToConnect, OnDisconnectedFromServer) arrive on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum NetworkPeerType
	{
		Disconnected,
		Server,
		Client,
		Connecting
	}

	public enum NetworkConnectionError
	{
		NoError,
		ConnectionFailed
	}

	public enum NetworkDisconnection
	{
		LostConnection,
		Disconnected
	}

	public enum RPCMode
	{
		Server,
		Others,
		OthersBuffered,
		All,
		AllBuffered
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute
	{
	}

	public struct NetworkPlayer
	{
		internal int index;

		internal NetworkPlayer(int index)
		{
			this.index = index;
		}

		public static bool operator ==(NetworkPlayer lhs, NetworkPlayer rhs)
		{
			return lhs.index == rhs.index;
		}

		public static bool operator !=(NetworkPlayer lhs, NetworkPlayer rhs)
		{
			return lhs.index != rhs.index;
		}

		public override bool Equals(object other)
		{
			return other is NetworkPlayer && ((NetworkPlayer)other).index == index;
		}

		public override int GetHashCode()
		{
			return index;
		}
	}

	public struct NetworkViewID
	{
		internal int id;

		internal NetworkViewID(int id)
		{
			this.id = id;
		}

		public static bool operator ==(NetworkViewID lhs, NetworkViewID rhs)
		{
			return lhs.id == rhs.id;
		}

		public static bool operator !=(NetworkViewID lhs, NetworkViewID rhs)
		{
			return lhs.id != rhs.id;
		}

		public override bool Equals(object other)
		{
			return other is NetworkViewID && ((NetworkViewID)other).id == id;
		}

		public override int GetHashCode()
		{
			return id;
		}
	}

	public struct NetworkMessageInfo
	{
		public NetworkPlayer sender { get; internal set; }
	}

	public static class Network
	{
		static int lastViewID;
		static int connectionLimit;
		static int listenPort;

		public static NetworkPeerType peerType { get; private set; }

		public static bool isServer
		{
			get { return peerType == NetworkPeerType.Server; }
		}

		// This process is always player 0; no other player ever joins.
		public static NetworkPlayer player
		{
			get { return new NetworkPlayer(0); }
		}

		/// <summary>
		/// Always empty here, unlike Unity, which lists the players connected at the time, so a
		/// server here never sees a client.
		/// </summary>
		public static NetworkPlayer[] connections
		{
			get { return new NetworkPlayer[0]; }
		}

		public static bool isMessageQueueRunning { get; set; } = true;
		public static string natFacilitatorIP { get; set; }
		public static int natFacilitatorPort { get; set; }

		internal static int ConnectionLimit
		{
			get { return connectionLimit; }
		}

		internal static int ListenPort
		{
			get { return listenPort; }
		}

		public static void InitializeSecurity()
		{
		}

		public static NetworkConnectionError InitializeServer(int connections, int listenPort)
		{
			// No socket is opened and nothing listens on the port, unlike Unity; the limit and
			// port are only kept for MasterServer.RegisterHost.
			connectionLimit = connections;
			Network.listenPort = listenPort;
			peerType = NetworkPeerType.Server;
			NetworkMessageQueue.Post(delegate
			{
				if (peerType == NetworkPeerType.Server)
					EngineLoop.Broadcast("OnServerInitialized");
			});
			return NetworkConnectionError.NoError;
		}

		// No other machine is reached: the attempt fails on the next frame.
		public static NetworkConnectionError Connect(string IP, int remotePort)
		{
			peerType = NetworkPeerType.Connecting;
			NetworkMessageQueue.Post(delegate
			{
				if (peerType == NetworkPeerType.Connecting)
				{
					peerType = NetworkPeerType.Disconnected;
					EngineLoop.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
				}
			});
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect(int timeout)
		{
			if (peerType == NetworkPeerType.Disconnected)
				return;
			bool wasConnected = peerType != NetworkPeerType.Connecting;
			peerType = NetworkPeerType.Disconnected;
			if (wasConnected)
			{
				NetworkMessageQueue.Post(delegate
				{
					EngineLoop.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
				});
			}
		}

		public static int GetAveragePing(NetworkPlayer player)
		{
			return -1;
		}

		public static NetworkViewID AllocateViewID()
		{
			lastViewID++;
			return new NetworkViewID(lastViewID);
		}

		// Object.Instantiate, with new view IDs for the copy's network views.
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			// Unlike Unity, nothing is sent to other processes and the group is ignored; only the
			// copy's network views get new IDs.
			Object clone = Object.Instantiate(prefab, position, rotation);
			GameObject go = clone as GameObject;
			if (go == null && clone is Component)
				go = ((Component)clone).gameObject;
			if (go != null)
			{
				foreach (NetworkView view in go.GetComponentsInChildren<NetworkView>(true))
					view.viewID = AllocateViewID();
			}
			return clone;
		}

		// For EngineLoop.Reset: back to a disconnected process with no hosts and no pending messages.
		internal static void ResetState()
		{
			peerType = NetworkPeerType.Disconnected;
			lastViewID = 0;
			connectionLimit = 0;
			listenPort = 0;
			isMessageQueueRunning = true;
			NetworkMessageQueue.Clear();
			MasterServer.ResetState();
		}
	}

	// Holds network messages until the frame after the call that caused them, then delivers them.
	internal class NetworkMessageQueue : MonoBehaviour
	{
		static NetworkMessageQueue instance;
		static List<KeyValuePair<int, Action>> queued = new List<KeyValuePair<int, Action>>();

		internal static void Post(Action deliver)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("NetworkMessageQueue");
				Object.DontDestroyOnLoad(go);
				instance = go.AddComponent<NetworkMessageQueue>();
			}
			queued.Add(new KeyValuePair<int, Action>(Time.frameCount, deliver));
		}

		internal static void Clear()
		{
			queued.Clear();
			instance = null;
		}

		void Update()
		{
			List<Action> due = new List<Action>();
			for (int i = 0; i < queued.Count; )
			{
				if (queued[i].Key < Time.frameCount)
				{
					due.Add(queued[i].Value);
					queued.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
			foreach (Action deliver in due)
				deliver();
		}
	}
}
