/*
 * Keeps summary numbers for a hosted game plus the joined players' levels, and converts the
 * summary to and from a comma-separated string. Adding or removing a player recomputes the
 * minimum, maximum and average level from the whole list. FromString and ToString share one
 * six-field order, and the player list is not part of that string.
 */
using UnityEngine;
using System.Collections.Generic;

public class ServerInfo
{
	public int GameVersion;
	public int LevelHash;
	public int MinLevel;
	public int MaxLevel;
	public int AverageLevel;
	public int Difficulty;
	
	private List<PlayerInfo> players;

    public ServerInfo()
    {
    }
	
	public ServerInfo(int gameVersion, int levelHash, int difficulty, PlayerInfo serverPlayer)
	{
		GameVersion = gameVersion;
		LevelHash = levelHash;
		Difficulty = difficulty;
        MinLevel = int.MaxValue;
        MaxLevel = int.MinValue;
        AverageLevel = 1;
        players = null;
        // A null serverPlayer still creates the empty list, but it leaves MinLevel and MaxLevel at
        // their sentinels and AverageLevel at 1.
        AddPlayerInfo(serverPlayer);
	}
	
	public void AddPlayerInfo(PlayerInfo info)
	{
		if (players == null)
			players = new List<PlayerInfo>();
		
		if (info == null)
			return;
		
		players.Add(info);
        UpdateInfo();
	}
	
	public void RemovePlayerInfo(NetworkPlayer player)
	{
		if (players == null)
			return;
		
		PlayerInfo toRemove = null;
		foreach(PlayerInfo info in players)
		{
			if (info.Player == player)
			{
				toRemove = info;
				// Only the first entry for the player is removed; leaving the loop before Remove
				// keeps the list unchanged during foreach.
				break;
			}
		}
		
		if (toRemove != null)
		{
            players.Remove(toRemove);
            UpdateInfo();
		}
	}

    void UpdateInfo()
    {
        MinLevel = int.MaxValue;
        MaxLevel = int.MinValue;
        int sum = 0;
        for (int i = 0, max = players.Count; i < max; ++i)
        {
            int level = players[i].PlayerLevel;
            sum += level;
            MinLevel = Mathf.Min(MinLevel, level);
            MaxLevel = Mathf.Max(MaxLevel, level);
        }

        // For example, levels 3, 4 and 8 give a sum of 15 and an average of 5. Levels 2 and 3 give
        // 2.5, which Mathf.RoundToInt rounds to 2. The result is never below 1.
        AverageLevel = Mathf.Max(Mathf.RoundToInt((float)sum / (float)players.Count), 1);
    }

    public void FromString(string serverComment)
    {
        if (string.IsNullOrEmpty(serverComment))
        {
            GameVersion = -1;
            return;
        }

        string[] strings = serverComment.Split(',');
        // Fewer than six fields, or a non-numeric field, lands in the catch and marks GameVersion
        // as -1. Fields parsed before the failure keep their new values.
        try
        {
            GameVersion = int.Parse(strings[0]);
            LevelHash = int.Parse(strings[1]);
            Difficulty = int.Parse(strings[2]);
            MinLevel = int.Parse(strings[3]);
            MaxLevel = int.Parse(strings[4]);
            AverageLevel = int.Parse(strings[5]);
        }
        catch
        {
            GameVersion = -1;
        }
    }

	public override string ToString()
	{
        // Starting from string.Empty makes each + a string concatenation; otherwise GameVersion +
        // ',' would add the char code as an integer.
        string formatted = string.Empty + GameVersion + ',' +
                            LevelHash + ',' +
                            Difficulty + ',' +
                            MinLevel + ',' +
                            MaxLevel + ',' +
                            AverageLevel;

        return formatted;
	}
}
