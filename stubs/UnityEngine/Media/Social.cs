// Stand-in for the Unity engine (UnityEngine, UnityEngine.SocialPlatforms): the social API. Plain: the
// default platform is a local one; its user signs in at once as GAME_SIGNIN_USER (default "Player") and
// reported scores and achievement progress are kept in memory. No UI is shown.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		IUserProfile[] friends { get; }
		void Authenticate(Action<bool> callback);
		void LoadFriends(Action<bool> callback);
	}

	public interface IScore
	{
	}

	public interface IAchievement
	{
	}

	public interface IAchievementDescription
	{
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public class Local : ISocialPlatform
	{
		public class User : ILocalUser
		{
			public string userName { get; private set; } = "";
			public string id { get; private set; } = "";
			public IUserProfile[] friends { get; private set; } = new IUserProfile[0];

			public void Authenticate(Action<bool> callback)
			{
				string name = Environment.GetEnvironmentVariable("GAME_SIGNIN_USER");
				userName = string.IsNullOrEmpty(name) ? "Player" : name;
				id = userName;
				callback(true);
			}

			public void LoadFriends(Action<bool> callback)
			{
				callback(true);
			}
		}

		public class Score : IScore
		{
			public string leaderboardID;
			public long value;
			public string userID;
		}

		public class Achievement : IAchievement
		{
			public string id;
			public double percentCompleted;
		}

		private readonly User user = new User();

		public readonly List<Score> scores = new List<Score>();
		public readonly List<Achievement> achievements = new List<Achievement>();

		public ILocalUser localUser
		{
			get { return user; }
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			// Any board name is taken and the user need not have signed in, unlike Unity's Local
			// platform, which reports failure for a leaderboard it does not hold and requires an
			// authenticated user first; a null callback throws here, where Unity checks for null.
			scores.Add(new Score { leaderboardID = board, value = score, userID = user.id });
			callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			// Any achievement ID is taken and added on first report, unlike Unity's Local
			// platform, which fails for an ID it has no description of.
			Achievement achievement = achievements.Find(a => a.id == achievementID);
			if (achievement == null)
			{
				achievement = new Achievement { id = achievementID };
				achievements.Add(achievement);
			}
			achievement.percentCompleted = progress;
			callback(true);
		}

		// The board's scores, highest first.
		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			List<Score> board = scores.FindAll(s => s.leaderboardID == leaderboardID);
			board.Sort((a, b) => b.value.CompareTo(a.value));
			callback(board.ToArray());
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback(achievements.ToArray());
		}

		public void ShowAchievementsUI()
		{
		}

		public void ShowLeaderboardUI()
		{
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		private static ISocialPlatform active;

		public static ISocialPlatform Active
		{
			get
			{
				if (active == null)
				{
					active = new Local();
				}
				return active;
			}
			set { active = value; }
		}

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			Active.LoadScores(leaderboardID, callback);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			Active.LoadAchievements(callback);
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}

		public static void ShowLeaderboardUI()
		{
			Active.ShowLeaderboardUI();
		}
	}
}
