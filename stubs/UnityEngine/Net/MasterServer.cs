// Stand-in for the Unity engine (UnityEngine): the master server. Kept in this process: a host that
// this process registers is listed to this process's own host list requests.
using System.Collections.Generic;
using System.Net;

namespace UnityEngine
{
	public class HostData
	{
		internal string gameType;
		internal string gameName;
		public string comment { get; internal set; }

		public int connectedPlayers { get; internal set; }
		public int playerLimit { get; internal set; }
		public string[] ip { get; internal set; }
		public int port { get; internal set; }
	}

	public static class MasterServer
	{
		static HostData registered;
		static List<HostData> hostList = new List<HostData>();

		public static string ipAddress { get; set; }
		public static int port { get; set; }

		public static void RegisterHost(string gameTypeName, string gameName, string comment)
		{
			registered = new HostData();
			registered.gameType = gameTypeName;
			registered.gameName = gameName;
			registered.comment = comment;
			// The server's own player counts as connected.
			registered.connectedPlayers = 1 + Network.connections.Length;
			registered.playerLimit = Network.ConnectionLimit;
			registered.ip = new string[] { IPAddress.Loopback.ToString() };
			registered.port = Network.ListenPort;
		}

		public static void UnregisterHost()
		{
			registered = null;
		}

		public static void RequestHostList(string gameTypeName)
		{
			hostList.Clear();
			if (registered != null && registered.gameType == gameTypeName)
				hostList.Add(registered);
		}

		public static HostData[] PollHostList()
		{
			return hostList.ToArray();
		}

		public static void ClearHostList()
		{
			hostList.Clear();
		}

		internal static void ResetState()
		{
			registered = null;
			hostList.Clear();
		}
	}
}
