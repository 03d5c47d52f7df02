using UnityEngine;

/// <summary>
/// One highscore table: hash is the table's id on the game server (0 means no table),
/// GooglePlayID the leaderboard's id on Google Play.
/// </summary>
public class LeaderboardIdAsset : ScriptableObject
{
	public int hash;
	public string GooglePlayID;
}
