/// <summary>
/// Matchmaking progress: idle, searching, connecting, setting up, failed or waiting for a response.
/// </summary>
public enum MatchmakingStatus {
    Nothing,
    SearchingServer,
    ConnectingServer,
    SetupServer,
    Failed,
    WaitingForResponse,
}
