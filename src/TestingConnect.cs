/*
 * Provides a test harness for Unity's legacy networking. It asks the master server for hosts under
 * one game type, copies a result's address and port into editable fields, and uses OnGUI buttons
 * to connect as a client, start and register a server, or disconnect. It also shows the current
 * peer status and ping. IsConnected and Disconnect are static, so they can be used without an
 * instance.
 */
using UnityEngine;


public class TestingConnect : MonoBehaviour {

	private int connectPort = 0;
	private string connectToIP = string.Empty;

	void Awake() {
		// Running in the background keeps the network traffic flowing while the window is
		// unfocused.
		Application.runInBackground = true;
		MasterServer.ClearHostList();
		MasterServer.RequestHostList("TheDeadCoop");
	}

	void Update() {
		// The host list is cleared once it has been read, so it reads as empty on later frames;
		// with several hosts, the last one's port and address stay in the fields.
		if (MasterServer.PollHostList().Length != 0) {
			HostData[] data = MasterServer.PollHostList();
			for (int i = 0; i < data.Length; i++) {
				connectPort = data[i].port;
				string iplist = string.Empty;
				for (int j = 0; j < data[i].ip.Length; j++) {
					iplist = data[i].ip[j] + " ";
				}
				connectToIP = iplist;
			}
			MasterServer.ClearHostList();
		}
	}

	void OnGUI()
	{
		if (Network.peerType == NetworkPeerType.Disconnected)
		{
			GUILayout.Label("Connection status: Disconnected");

			connectToIP = GUILayout.TextField(connectToIP, GUILayout.MinWidth(100f));
			int parsedPort;
			// The port field is parsed each frame, and text that is not a number leaves the
			// previous port in place.
			if (int.TryParse(GUILayout.TextField(connectPort.ToString()), out parsedPort))
				connectPort = parsedPort;
			GUILayout.BeginVertical();
			if (GUILayout.Button("Connect as client"))
			{
				Network.Connect(connectToIP, connectPort);
			}

			if (GUILayout.Button("Start Server"))
			{
				Network.InitializeSecurity();
				// Allows four connections, passes 0 as the port, and registers under the same game
				// type string that Awake requests, so other instances can list this host.
				Network.InitializeServer(4, 0);
				MasterServer.RegisterHost("TheDeadCoop","TheDead","cabin");
			}

			GUILayout.EndVertical();
		}
		else
		{
			if (Network.peerType == NetworkPeerType.Connecting)
			{
				GUILayout.Label("Connection status: Connecting");
			}
			else if (Network.peerType == NetworkPeerType.Client)
			{
				GUILayout.Label("Connection status: Client!");
				// On a client, connections[0] is the server.
				GUILayout.Label("Ping to server: " + Network.GetAveragePing(Network.connections[0]));
			}
			else if (Network.peerType == NetworkPeerType.Server)
			{
				GUILayout.Label("Connection status: Server!");
				GUILayout.Label("Connections: " + Network.connections.Length);
				if (Network.connections.Length >= 1)
				{
					GUILayout.Label("Ping to first player: " + Network.GetAveragePing(Network.connections[0]));
				}
			}

			if (GUILayout.Button("Disconnect"))
			{
				// The 200 is the disconnect timeout in milliseconds.
				Network.Disconnect(200);
				MasterServer.UnregisterHost();
			}
		}
	}

	public static bool IsConnected
	{
		get
		{
			return Network.peerType != NetworkPeerType.Disconnected;
		}
	}

	public static void Disconnect()
	{
		Network.Disconnect(200);
		// Only a server has a master server registration to remove.
		if(Network.isServer)
			MasterServer.UnregisterHost();
	}

	void OnConnectedToServer()
	{
		// Incoming network messages are held back until isMessageQueueRunning is set to true
		// again.
		Network.isMessageQueueRunning = false;
	}
	void OnDisconnectedFromServer(NetworkDisconnection info)
	{
	}
	void OnFailedToConnect(NetworkConnectionError error)
	{
	}
	void OnPlayerConnected(NetworkPlayer player)
	{
	}
	void OnServerInitialized()
	{
		Network.isMessageQueueRunning = false;
	}
	void OnPlayerDisconnected(NetworkPlayer player)
	{
	}
	void OnFailedToConnectToMasterServer(NetworkConnectionError info)
	{}
}
