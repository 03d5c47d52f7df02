/*
 * Pairs a NetworkPlayer with that player's level for server summaries.
 */
using UnityEngine;

public class PlayerInfo
{
	public int PlayerLevel;
	public NetworkPlayer Player;
	
	public PlayerInfo(NetworkPlayer player, int playerLevel)
	{
		Player = player;
		PlayerLevel = playerLevel;
	}
}
