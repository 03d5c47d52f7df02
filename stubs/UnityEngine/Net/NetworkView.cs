// Stand-in for the Unity engine (UnityEngine): NetworkView. One process only: every view is this
// process's own, and an RPC that would reach this process calls the [RPC] method on the scripts of
// the view's GameObject by reflection; an RPC meant only for other processes reaches nobody.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class NetworkView : Behaviour
	{
		public NetworkViewID viewID { get; set; }

		public bool isMine
		{
			get { return true; }
		}

		public NetworkPlayer owner
		{
			get { return Network.player; }
		}

		public NetworkView()
		{
			viewID = Network.AllocateViewID();
		}

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			switch (mode)
			{
				case RPCMode.All:
				case RPCMode.AllBuffered:
					CallLocal(name, args);
					break;
				case RPCMode.Server:
					// This process is the server, or plays alone.
					if (Network.isServer || Network.peerType == NetworkPeerType.Disconnected)
						CallLocal(name, args);
					break;
			}
		}

		public void RPC(string name, NetworkPlayer target, params object[] args)
		{
			if (target == Network.player)
				CallLocal(name, args);
		}

		void CallLocal(string name, object[] args)
		{
			if (args == null)
				args = new object[0];
			NetworkMessageInfo info = new NetworkMessageInfo();
			info.sender = Network.player;
			foreach (MonoBehaviour script in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (script.gameObject != gameObject)
					continue;
				MethodInfo method = FindRPC(script.GetType(), name, args.Length);
				if (method == null)
					continue;
				object[] callArgs = args;
				if (method.GetParameters().Length == args.Length + 1)
				{
					callArgs = new object[args.Length + 1];
					args.CopyTo(callArgs, 0);
					callArgs[args.Length] = info;
				}
				method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, callArgs, null);
			}
		}

		// A method marked [RPC] with this name that takes the arguments, or the arguments and a
		// trailing NetworkMessageInfo; private methods of base classes included.
		static MethodInfo FindRPC(Type type, string name, int argCount)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name != name || !method.IsDefined(typeof(RPC), true))
						continue;
					ParameterInfo[] parameters = method.GetParameters();
					if (parameters.Length == argCount)
						return method;
					if (parameters.Length == argCount + 1 && parameters[argCount].ParameterType == typeof(NetworkMessageInfo))
						return method;
				}
			}
			return null;
		}
	}
}
