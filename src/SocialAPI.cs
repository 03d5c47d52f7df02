/*
 * Keeps static registries of achievements and leaderboards and forwards progress, score and
 * score-loading requests to Unity's Social API. Each entry maps a game-side integer ID to
 * per-platform string IDs in PlatformIndices, keyed by the Type of the currently active social
 * platform. The set and register methods create the lists on demand, while lookups and submissions
 * return early until one of them has run. Failed lookups return early, mostly with a log message,
 * and the score-loading callback is then not invoked.
 */
using System.Collections;
using System.Collections.Generic;

using System;

public class SocialAPI 
{
	public static bool Initialized = false;
	/// <summary>
	/// Returns the runtime Type of Social.Active; that Type object is the key expected in every
	/// PlatformIndices table.
	/// </summary>
	public static object GetPlatformIdentidifer() {
		return UnityEngine.Social.Active.GetType();

	}
	
	public class Achievement 
	{
		public int GameIndex;
		public Hashtable 	PlatformIndices;
	}

	public class Leaderboard 
	{
		public int LeaderboardID;
		public Hashtable 	PlatformIndices;
	}

	private static List<Achievement> achievements;
	private static List<Leaderboard> leaderboards;
	
	/// <summary>
	/// Creates both empty lists once; repeated calls do nothing after Initialized is set.
	/// </summary>
	static void Initialize() {
		if (Initialized == true)
		{
			return;
		}
		achievements = new List<Achievement>();
		leaderboards = new List<Leaderboard>();
		Initialized = true;
    }

	public static void SetAchievements(Achievement[] achievements) {
		if (Initialized == false)
		{
			Initialize();
		}
		// Replaces any registered achievements with a copy of the given array; a null array makes
		// the List constructor throw.
		SocialAPI.achievements = new List<Achievement>(achievements);
    }
	
	public static void RegisterAchievement(Achievement achievement) {
		if (Initialized == false)
		{
			Initialize();
		}
		// No duplicate check is made; GetAchievement returns the first entry with a matching
		// GameIndex.
		achievements.Add(achievement);
    }

	/// <summary>
	/// Returns null both before initialization and when no entry has the given GameIndex.
	/// </summary>
	public static Achievement GetAchievement(int gameIndex) {
		if (Initialized == false)
		{
			return null;
		}
		return achievements.Find
		(
			delegate(Achievement achievement) 
			{
				return achievement.GameIndex == gameIndex;
			}
		);
    }

	public static void ProgressAchievement(int gameIndex, double progress) {
		if (Initialized == false)
		{
			UnityEngine.Debug.Log("Failed to progress achievement, Initialized is false");
			return;
		}
		Achievement achievement = GetAchievement(gameIndex);
		
		if( achievement == null ) 
		{
			UnityEngine.Debug.Log("No achievement registered with gameIndex " + gameIndex);
			return;
		}
		
		object platformIndentifier = GetPlatformIdentidifer();
		
		// verify we have option for social platform
		if( ! achievement.PlatformIndices.Contains(platformIndentifier) ) {
			UnityEngine.Debug.Log("PlatformIndentifier had no PlatformIndex defined, for Achievement " + gameIndex);
			return;
		}
		
		string platformIndexername = achievement.PlatformIndices[platformIndentifier] as string;
		
		// verify that is a string
		if( platformIndexername == null ) {
			UnityEngine.Debug.Log("PlatformIndex was not of type string,  for Achievement " + gameIndex);
			return;
		}
		
		UnityEngine.Debug.Log("Do submit progress to Social.ReportProgress");
		// The result arrives asynchronously; a false result is only logged.
		UnityEngine.Social.ReportProgress(platformIndexername, progress, 
			delegate(bool result) 
			{
				if (result == false)
				{
					UnityEngine.Debug.LogWarning("Failed to update result, on achievement " + gameIndex);
				}
			}
		);
    }	
	
	public static void ShowAchievementsUI() {
		UnityEngine.Social.ShowAchievementsUI();
    }

	public static void SetLeaderboards(Leaderboard[] leaderboards) {
		if (Initialized == false)
		{
			Initialize();
		}
		SocialAPI.leaderboards = new List<Leaderboard>(leaderboards);
    }
	
	public static void RegisterLeaderboard(Leaderboard leaderboard) {
		if (Initialized == false)
		{
			Initialize();
		}
		leaderboards.Add(leaderboard);
    }

	public static Leaderboard GetLeaderboard(int leaderboardID) {
		if (Initialized == false)
		{
			return null;
		}
		return leaderboards.Find
		(
			delegate(Leaderboard leaderboard) 
			{
				return leaderboard.LeaderboardID == leaderboardID;
			}
		);
    }

	/// <summary>
	/// Unlike ProgressAchievement, this returns silently when nothing has been registered yet;
	/// otherwise it resolves the platform leaderboard ID the same way before calling
	/// Social.ReportScore.
	/// </summary>
	public static void SubmitLeaderboardScore(int leaderboardID, long score) {
		if (Initialized == false)
		{
			return;
		}
		Leaderboard leaderboard = GetLeaderboard(leaderboardID);
		
		if( leaderboard == null ) 
		{
			UnityEngine.Debug.Log("No leaderboard registered with leaderboardID " + leaderboardID);
			return;
		}
		
		object platformIndentifier = GetPlatformIdentidifer();
		
		// verify we have option for social platform
		if( ! leaderboard.PlatformIndices.Contains(platformIndentifier) ) {
			UnityEngine.Debug.Log("PlatformIndentifier had no PlatformIndex defined, for Leaderboard " + leaderboardID);
			return;
		}
		
		string platformIndexername = leaderboard.PlatformIndices[platformIndentifier] as string;
		
		// verify that is a string
		if( platformIndexername == null ) {
			UnityEngine.Debug.Log("PlatformIndex was not of type string,  for Leaderboard " + leaderboardID);
			return;
		}
		
		UnityEngine.Social.ReportScore(score, platformIndexername, 
			delegate(bool result) 
			{
				if (result == false)
				{
					UnityEngine.Debug.LogWarning("Failed to report score, to Leaderboard " + leaderboardID);
				}
			}
		);
    }	

	public static void GetLeaderboard(int leaderboardID, System.Action<UnityEngine.SocialPlatforms.IScore[]> callback)
	{
        // This overload has no Initialized check of its own, but the lookup returns null before
        // initialization, so the method logs and returns; on every early-return path the callback
        // is never invoked.
        Leaderboard leaderboard = GetLeaderboard(leaderboardID);
		
		if( leaderboard == null ) 
		{
			UnityEngine.Debug.Log("No leaderboard registered with leaderboardID " + leaderboardID);
			return;
		}
		
		object platformIndentifier = GetPlatformIdentidifer();
		
		// verify we have option for social platform
		if( ! leaderboard.PlatformIndices.Contains(platformIndentifier) ) {
			UnityEngine.Debug.Log("PlatformIndentifier had no PlatformIndex defined, for Leaderboard " + leaderboardID);
			return;
		}
		
		string platformIndexername = leaderboard.PlatformIndices[platformIndentifier] as string;
		
		// verify that is a string
		if( platformIndexername == null ) {
			UnityEngine.Debug.Log("PlatformIndex was not of type string,  for Leaderboard " + leaderboardID);
			return;
		}
		
		UnityEngine.Social.LoadScores( platformIndexername, callback);

	}
	
	public static void ShowLeaderboardUI() {
		UnityEngine.Social.ShowLeaderboardUI();
    }

}
