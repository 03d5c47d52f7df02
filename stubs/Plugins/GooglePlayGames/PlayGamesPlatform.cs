// Stand-in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform): a social platform whose
// local user signs in as the one local user (GAME_SIGNIN_USER, default "Player"; id made from the name),
// answering next frame. Scores and achievements are accepted and nothing is loaded back; no UI is shown.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		public string userName { get; private set; } = "";
		public string id { get; private set; } = "";
		public IUserProfile[] friends { get; private set; } = new IUserProfile[0];

		public void Authenticate(Action<bool> callback)
		{
			PluginCallbacks.NextFrame(() =>
			{
				userName = LocalSignIn.Name();
				id = LocalSignIn.Id(userName);
				callback(true);
			});
		}

		public void LoadFriends(Action<bool> callback)
		{
			callback(true);
		}
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		private static PlayGamesPlatform instance;
		private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PlayGamesPlatform();
				}
				return instance;
			}
		}

		public ILocalUser localUser
		{
			get { return user; }
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			callback(true);
		}

		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			callback(new IScore[0]);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback(new IAchievement[0]);
		}

		public void ShowAchievementsUI()
		{
		}

		public void ShowLeaderboardUI()
		{
		}
	}
}
