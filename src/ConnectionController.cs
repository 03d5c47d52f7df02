using UnityEngine;

/// <summary>
/// Co-op matchmaking over the legacy networking and the master server. Hosting starts a server,
/// registers it with the master server under the chosen level and loads that level. Searching
/// asks the master server for hosts every RequestHostsInterval seconds, sorts them into valid,
/// full and wrong map, level or version, and connects to a valid one; when the search times out
/// or MaxAttempts connections fail, it hosts instead ("no games available, hosting"). Failed
/// means the server could not be started in MaxAttempts tries. IsConnected follows the network's
/// peer type, so a lost connection is left to the scripts' own OnDisconnectedFromServer.
/// </summary>
public static class ConnectionController
{
	public const float ConnectionTimeOut = 30f;
	private const float RequestHostsInterval = 2f;
	private const int MaxAttempts = 3;
	private const int MaxConnections = 4;
	private const int ListenPort = 0;
	private const string GameType = "CoopSession";
	/// <summary>
	/// Written into the host comment; hosts of another version are not joined.
	/// </summary>
	private const int NetworkVersion = 1;
	/// <summary>
	/// A host whose average player level is further than this from the player's is not joined.
	/// </summary>
	private const int MaxLevelDifference = 10;

	private static Helper helper;
	private static MatchmakingStatus status = MatchmakingStatus.Nothing;
	private static EquipOptionAsset levelToLoad;
	private static float connectionTimer;
	private static float requestHostsTimer;
	private static int connectionAttempts;
	private static HostData connectHostData;
	private static ServerInfo connectServerInfo;
	private static int serverCount, validServers, fullServers, wrongMapServers, wrongLevelServers, wrongVersion;

	public static bool IsConnected
	{
		get { return Network.peerType != NetworkPeerType.Disconnected; }
	}

	public static void SetLevelToLoad(EquipOptionAsset level)
	{
		levelToLoad = level;
	}

	/// <summary>
	/// use false stops a search or setup that is under way; use true hosts the level set by
	/// SetLevelToLoad, or searches for a game on it when host is false.
	/// </summary>
	public static void UseMultiplayer(bool use, bool host)
	{
		status = MatchmakingStatus.Nothing;
		connectHostData = null;
		connectServerInfo = null;
		connectionAttempts = 0;
		MasterServer.ClearHostList();
		if (!use)
			return;

		if (helper == null)
		{
			GameObject go = new GameObject("ConnectionController");
			Object.DontDestroyOnLoad(go);
			helper = go.AddComponent<Helper>();
		}

		if (host)
		{
			status = MatchmakingStatus.SetupServer;
		}
		else
		{
			status = MatchmakingStatus.SearchingServer;
			connectionTimer = 0f;
			requestHostsTimer = 0f;
			MasterServer.RequestHostList(GameType);
		}
	}

	/// <summary>
	/// Leaves the game or the search; a server also takes its game off the master server.
	/// </summary>
	public static void Disconnect()
	{
		if (Network.isServer)
			MasterServer.UnregisterHost();
		if (IsConnected)
			Network.Disconnect(200);
		UseMultiplayer(false, false);
	}

	/// <summary>
	/// Ends a running co-op session.
	/// </summary>
	public static void EndConnection()
	{
		Disconnect();
		levelToLoad = null;
	}

	public static MatchmakingStatus GetStatus() { return status; }
	public static float GetConnectionTimer() { return connectionTimer; }
	public static float GetRequestHostsTimer() { return requestHostsTimer; }
	public static int GetConnectionAttempts() { return connectionAttempts; }
	public static HostData GetConnectHostData() { return connectHostData; }
	public static ServerInfo GetConnectServerInfo() { return connectServerInfo; }
	public static int GetServerCount() { return serverCount; }
	public static int GetValidServers() { return validServers; }
	public static int GetFullServers() { return fullServers; }
	public static int GetWrongMapServers() { return wrongMapServers; }
	public static int GetWrongLevelServers() { return wrongLevelServers; }
	public static int GetWrongVersion() { return wrongVersion; }

	private static void Update()
	{
		if (status == MatchmakingStatus.SetupServer)
		{
			// One try per frame until the server is up; OnServerInitialized carries on from there.
			if (Network.peerType == NetworkPeerType.Disconnected && Network.InitializeServer(MaxConnections, ListenPort) != NetworkConnectionError.NoError)
			{
				connectionAttempts++;
				if (connectionAttempts >= MaxAttempts)
					status = MatchmakingStatus.Failed;
			}
		}
		else if (status == MatchmakingStatus.SearchingServer)
		{
			connectionTimer += Time.unscaledDeltaTime;
			if (connectionTimer >= ConnectionTimeOut)
			{
				StartHosting();
				return;
			}

			requestHostsTimer += Time.unscaledDeltaTime;
			if (requestHostsTimer >= RequestHostsInterval)
			{
				requestHostsTimer = 0f;
				MasterServer.RequestHostList(GameType);
			}

			SortHosts(MasterServer.PollHostList());
			if (connectHostData != null)
			{
				status = MatchmakingStatus.ConnectingServer;
				Network.Connect(connectHostData.ip[0], connectHostData.port);
			}
		}
		else if (status == MatchmakingStatus.ConnectingServer)
		{
			connectionTimer += Time.unscaledDeltaTime;
		}
	}

	/// <summary>
	/// Counts the hosts by kind and keeps the first valid one in connectHostData.
	/// </summary>
	private static void SortHosts(HostData[] hosts)
	{
		serverCount = hosts.Length;
		validServers = fullServers = wrongMapServers = wrongLevelServers = wrongVersion = 0;
		connectHostData = null;
		connectServerInfo = null;
		int playerLevel = PlayerProgress.GetPlayerLevel();
		foreach (HostData host in hosts)
		{
			ServerInfo info = new ServerInfo();
			info.FromString(host.comment);
			if (info.GameVersion != NetworkVersion)
				wrongVersion++;
			else if (info.LevelHash != levelToLoad.Hash)
				wrongMapServers++;
			else if (Mathf.Abs(info.AverageLevel - playerLevel) > MaxLevelDifference)
				wrongLevelServers++;
			else if (host.connectedPlayers >= host.playerLimit)
				fullServers++;
			else
			{
				validServers++;
				if (connectHostData == null)
				{
					connectHostData = host;
					connectServerInfo = info;
				}
			}
		}
	}

	private static void StartHosting()
	{
		MasterServer.ClearHostList();
		connectionAttempts = 0;
		status = MatchmakingStatus.SetupServer;
	}

	/// <summary>
	/// Network messages wait until Root.StartGame resumes them in the loaded level.
	/// </summary>
	private static void LoadLevel()
	{
		status = MatchmakingStatus.Nothing;
		Network.isMessageQueueRunning = false;
		Loader.LoadScene(levelToLoad as LevelOptionAsset);
	}

	/// <summary>
	/// Receives the frame updates and the network messages for the static controller.
	/// </summary>
	private class Helper : MonoBehaviour
	{
		void Update()
		{
			ConnectionController.Update();
		}

		void OnServerInitialized()
		{
			ServerInfo info = new ServerInfo(NetworkVersion, levelToLoad.Hash, (int)GlobalGameSettings.difficulty.enumValue, new PlayerInfo(Network.player, PlayerProgress.GetPlayerLevel()));
			MasterServer.RegisterHost(GameType, levelToLoad.name, info.ToString());
			LoadLevel();
		}

		void OnConnectedToServer()
		{
			// The host's difficulty rules the session.
			DifficultyAsset difficulty = DifficultyAsset.get((DifficultyValue)connectServerInfo.Difficulty);
			if (difficulty != null)
				GlobalGameSettings.difficulty = difficulty;
			LoadLevel();
		}

		void OnFailedToConnect(NetworkConnectionError error)
		{
			// A cancelled attempt does not restart the search.
			if (status != MatchmakingStatus.ConnectingServer)
				return;
			connectionAttempts++;
			if (connectionAttempts >= MaxAttempts)
			{
				StartHosting();
			}
			else
			{
				status = MatchmakingStatus.SearchingServer;
				connectHostData = null;
				connectServerInfo = null;
			}
		}
	}
}
