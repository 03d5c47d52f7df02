using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The jobs that talk to the game server, run against the server stand-in on a loopback port.
	public class ServerJobsTests : GameTest
	{
		Server server;
		readonly DateTime today = DateTime.UtcNow.Date.AddHours(12);

		public ServerJobsTests()
		{
			Restart();
		}

		public override void Dispose()
		{
			server.Dispose();
			base.Dispose();
		}

		// A new process on the same data folder, as the start has it: a new server on its file and the
		// machine's clock, and the engine and the game's static state start over.
		new void Restart()
		{
			Func<DateTime> clock = server != null ? server.Clock : () => today;
			if (server != null)
				server.Dispose();
			server = new Server();
			server.Start(0);
			server.Clock = clock;
			Program.MapHosts(server.Port);
			GameTest.Restart();
			FlurryApi.EndSession();
			NerdFlurry.Events.Clear();
		}

		// The game's start as the menu scene has it: Zenlatec on its own object, logged in to the server.
		static Zenlatec StartGame(bool canSynch = false)
		{
			Zenlatec zenlatec = new GameObject("Zenlatec").AddComponent<Zenlatec>();
			zenlatec.CanSynchData = canSynch;
			Until(() => Zenlatec.ZenlatecUser != null);
			return zenlatec;
		}

		// The menu parts these jobs reach: the localizers, the popup and the UI.
		static GenericPopup Menu()
		{
			Scenery.Localization();
			GameObject popup = Scenery.Make("GenericPopup", null, typeof(GenericPopup));
			Scenery.Fill(popup.GetComponent<GenericPopup>());
			GameObject camera = Scenery.Make("Main Camera", null, typeof(Camera), typeof(UIManager));
			camera.GetComponent<UIManager>().Sheets = new UISheet[] { Scenery.Sheet(true) };
			Scenery.Fill(camera.GetComponent<UIManager>());
			camera.SetActive(true);
			popup.SetActive(true);
			return popup.GetComponent<GenericPopup>();
		}

		// The rewards with the daily reward screen and the notifications, as the menu has them (day n
		// gives 100 n cash).
		static void Rewards()
		{
			GameObject go = Scenery.Make("RewardsHandler", null, typeof(RewardsHandling), typeof(DailyRewardScreen), typeof(CCNotificationServices));
			RewardsHandling rewards = go.GetComponent<RewardsHandling>();
			rewards.cash = Load<License>("Currencies/Cash");
			rewards.firstTimeReward = new Reward { license = Load<License>("Licenses/StarterPack"), amount = 1 };
			rewards.recurringReward = new Reward[7];
			for (int day = 0; day < 7; day++)
				rewards.recurringReward[day] = new Reward { license = rewards.cash, amount = 100 * (day + 1) };
			Scenery.FillTree(go);
			go.SetActive(true);
		}

		static T Load<T>(string path) where T : UnityEngine.Object
		{
			return Resources.Load(path) as T;
		}

		static int Cash { get { return Count("Currencies/Cash"); } }

		static int Count(string license)
		{
			return PlayerProgress.GetAcquired(Load<License>(license).Hash);
		}

		// A call to the server as another device or player makes it (fields: name, text or bytes); the reply's data.
		JSONObject Post(string path, params object[] fields)
		{
			MultipartFormDataContent form = new MultipartFormDataContent();
			for (int i = 0; i < fields.Length; i += 2)
				form.Add(fields[i + 1] is byte[] ? new ByteArrayContent((byte[])fields[i + 1]) : new StringContent((string)fields[i + 1]), (string)fields[i]);
			using (HttpClient client = new HttpClient())
				return new JSONObject(client.PostAsync("http://127.0.0.1:" + server.Port + "/gameapi/" + path, form).Result.Content.ReadAsStringAsync().Result).GetField("data");
		}

		// Another player's account: its user_guid and access_token fields.
		object[] OtherPlayer()
		{
			JSONObject user = Post("user/register", "username", "Rival");
			return new object[] { "user_guid", user["user_guid"].str, "access_token", user["access_token"].str };
		}

		static object[] With(object[] account, params object[] fields)
		{
			List<object> all = new List<object>(account);
			all.AddRange(fields);
			return all.ToArray();
		}

		// The first start registers and keeps the GUID; a later start authenticates with it and pings.
		[Fact]
		public void GuestAccountRegistersThenAuthenticatesAndPings()
		{
			StartGame();
			string guid = PlayerPrefs.GetString("localUserGuidProd");
			Assert.Equal(36, guid.Length);
			Assert.Equal(new[] { "gameapi/user/register" }, server.Calls);

			Restart();
			StartGame();
			Assert.Equal(guid, Zenlatec.ZenlatecUser.userGUID);
			EngineLoop.Run(30 * 900);
			Until(() => server.Calls.Count == 2);
			Assert.Equal(new[] { "gameapi/user/auth", "gameapi/user/ping" }, server.Calls);
		}

		// Saved progress goes up; a newer copy on the server makes the game ask, and the player takes it.
		[Fact]
		public void CloudSyncUploadsAndAsksBeforeTakingNewerRemote()
		{
			int cashHash = Load<License>("Currencies/Cash").Hash;
			Menu();
			StartGame(true);
			Until(() => PlayerProgress.Equipment != null && PlayerProgress.Equipment.unclaimedDailyReward == 0);
			PlayerProgress.AddConsumable(cashHash, 500);
			PlayerProgress.SaveSettings(true, PlayerProgress.ProgressArea.Items);
			Until(() => PlayerProgress.Equipment.SynchVersion == PlayerProgress.Equipment.FileVersion);
			object[] me = { "user_guid", Zenlatec.LocalUserGUID, "access_token", ZenvoVan.Config.sessionToken };
			PlayerEquipment remote = new PlayerEquipment();
			remote.Decode(new BinaryReader(new MemoryStream(Convert.FromBase64String(Post("userdata/LICENSES", With(me, "action", "get"))["data_blob"].str))));
			Assert.Equal(500, remote.GetAcquired(cashHash));

			// Another device saves 900 cash a minute later.
			remote.SetAcquired(cashHash, 900);
			typeof(PlayerEquipment).GetField("fileVersion", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(remote, remote.FileVersion + 60);
			MemoryStream blob = new MemoryStream();
			remote.Encode(new BinaryWriter(blob));
			Post("userdata/LICENSES", With(me, "action", "override", "file_version", "1", "synch_version", "1", "data_blob", blob.ToArray()));

			Restart();
			GenericPopup popup = Menu();
			StartGame(true);
			Until(() => popup.IsShown());
			Assert.Equal(500, Cash);
			// Taken while the server cannot be reached, the local copy stays and the sync ends without
			// an error; asked again later, the player takes it.
			List<string> errors = new List<string>();
			EngineLoop.Logged += (kind, text) => { if (kind == "Exception") errors.Add(text); };
			Program.MapHosts(1);
			Press(KeyCode.RightArrow);
			Press(KeyCode.Return);
			EngineLoop.Run(30);
			Assert.Equal(500, Cash);
			Program.MapHosts(server.Port);
			EngineLoop.Run(5 * 60 * 30 + 30);
			EngineLoop.ApplicationFocus(true);
			Until(() => popup.IsShown());
			Press(KeyCode.RightArrow);
			Press(KeyCode.Return);
			Until(() => Cash == 900);
			Assert.Empty(errors);
		}

		// A score submitted offline stays dirty and goes up when the game is back; the table
		// comes back ranked with the player's row, and the last run is merged in.
		[Fact]
		public void LeaderboardScoreIsResubmittedAndTableComesBackRanked()
		{
			LeaderboardIdAsset board = Load<LevelOptionAsset>("Levels/Cabin").Stats.leaderboards[0];
			StartGame();
			Application.internetReachability = NetworkReachability.NotReachable;
			HighscoreHandler.SubmitHighscore(board, 700, 5, 1, 0);
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Assert.DoesNotContain("gameapi/highscore/save", server.Calls);
			EngineLoop.ApplicationFocus(true);
			Until(() => server.Calls.Contains("gameapi/highscore/save"));
			object[] rival = OtherPlayer();
			string key = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes("<highscore-salt>" + rival[1] + "900" + board.hash)));
			Post("highscore/save", With(rival, "score_value", "900", "table_id", board.hash.ToString(), "key", key));

			HighscoreHandler.HighscoreRow[] rows = null;
			HighscoreHandler.GetHighscoreTable(board.hash, r => rows = r);
			Until(() => rows != null);
			Assert.Equal(new[] { "1", "2" }, Array.ConvertAll(rows, r => r.Rank));
			Assert.Equal(new[] { 900, 700 }, Array.ConvertAll(rows, r => r.ScoreVal));
			Assert.True(rows[1].isPlayer);
			Assert.Equal("5", rows[1].Wave);

			rows = HighscoreHandler.ModifyWithLast(rows, new HighscoreHandler.HighscoreRow { isPlayer = true, ScoreVal = 1000, Wave = "9" });
			Assert.Equal(new[] { 1000, 900 }, Array.ConvertAll(rows, r => r.ScoreVal));
		}

		// The server's login streak sets the day that can be claimed; the screen's claim button grants it
		// once, also after the game comes back to the front.
		[Fact]
		public void DailyRewardOfServerDayIsClaimedOnce()
		{
			StartGame();
			server.Clock = () => today.AddDays(1);
			Restart();
			Menu();
			Rewards();
			StartGame(true);
			Until(() => PlayerProgress.Equipment != null && PlayerProgress.Equipment.unclaimedDailyReward == 1);
			RewardsHandling.Instance.ShowDailyAwards();
			EngineLoop.Run(30);
			Rect claim = (Rect)typeof(DailyRewardScreen).GetField("btnRect", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(DailyRewardScreen.Instance);
			int cash = Cash;
			Tap(claim);
			Tap(claim);
			Assert.Equal(cash + 200, Cash);
			// Back in the game after the resynch interval, the day's reward is not handed out again.
			EngineLoop.Run(5 * 60 * 30 + 30);
			int calls = server.Calls.Count;
			EngineLoop.ApplicationFocus(true);
			Until(() => server.Calls.Count >= calls + 3);
			EngineLoop.Run(60);
			Assert.Equal(-1, PlayerProgress.Equipment.unclaimedDailyReward);
		}

		// The program's start on a new day picks a mission that the hub's Missions slide shows; the
		// player starts it there (its weapon equipped first) and meets its task in the level: the day's
		// reward is paid and saved. The next day keeps the streak and brings the next mission; a gap
		// resets the streak.
		[Fact]
		public void DailyMissionStartedFromMissionsSlidePaysRewardAndStreak()
		{
			Func<MissionsScreen2> start = () =>
			{
				Restart();
				EngineLoop.Scenes.AddRange(new[] { "Loader", "MainMenu", "Cabin" });
				EngineLoop.SceneLoading += Program.OnSceneLoading;
				Application.LoadLevel("Loader");
				Until(() => MissionsContainer.Instance != null && MissionsContainer.Instance.ActiveMission != null);
				EngineLoop.Run(60);
				// The first start's Facebook offer, declined with Escape; the starter pack then comes.
				if (FacebookScreen.Instance.CurrentGUIState == GUIState.Active)
					Press(KeyCode.Escape);
				Until(() => PlayerProgress.IsAcquired(1));
				EngineLoop.Run(60);
				foreach (KeyCode key in new[] { KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return })
				{
					Press(key);
					EngineLoop.Run(10);
				}
				EngineLoop.Run(40);
				return UnityEngine.Object.FindObjectOfType<MissionsScreen2>();
			};
			MissionsScreen2 screen = start();
			Assert.Equal(GUIState.Active, screen.CurrentGUIState);
			string mission = MissionsContainer.Instance.GetDailyMissionDescription();
			Assert.Contains("PISTOLS", mission);

			// Later that day: the same mission; Start equips its weapon if none is carried, then starts
			// its level.
			screen = start();
			Assert.Equal(mission, MissionsContainer.Instance.GetDailyMissionDescription());
			Rect startButton = (Rect)typeof(MissionsScreen2).GetField("startArea", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
			for (int i = 0; i < 2 && Application.loadedLevelName == "MainMenu"; i++)
				Tap(startButton);
			Until(() => Dead.Player.Instance != null && Dead.Player.Instance.CharacterState == CharacterState.Playing);

			// Zombies brought up and shot in the head until the task is met (a headshot kill counts for
			// both kinds of pistol mission); the cash just before the kill that met it.
			int cash = 0;
			GameObject zombies = GameObject.Find("Enemys/Zombies");
			for (int i = 0; i < 3000 && !MissionsContainer.Instance.IsDailyCompleted(); i++)
			{
				WaveManager.instance.ActivateEnemy(zombies);
				EngineLoop.Step();
				cash = Cash;
				foreach (CEnemy enemy in zombies.GetComponentsInChildren<CEnemy>())
					while (enemy.currentHealth > 0 && !MissionsContainer.Instance.IsDailyCompleted())
						Dead.Player.Instance.DamageCollider(enemy.HeadTransform.GetComponent<Collider>(), Vector3.forward);
			}
			Assert.True(MissionsContainer.Instance.IsDailyCompleted());
			Assert.Equal(cash + 100, Cash);
			// The server takes the save before the program ends, or the next start asks which copy to keep.
			Until(() => PlayerProgress.Equipment.SynchVersion == PlayerProgress.Equipment.FileVersion);
			cash = Cash;

			server.Clock = () => today.AddDays(1);
			start();
			Assert.Equal(cash, Cash);
			Assert.Equal(1, MissionsContainer.Instance.CompletedDailies);
			Assert.False(MissionsContainer.Instance.IsDailyCompleted());
			Assert.Contains("PISTOLS", MissionsContainer.Instance.GetDailyMissionDescription());

			server.Clock = () => today.AddDays(3);
			start();
			Assert.Equal(0, MissionsContainer.Instance.CompletedDailies);
		}

		// A watched rewarded video grants the shop item it was for; the ad network's confirmation
		// (its message to the Zenlatec object) makes the server pay the ad reward.
		[Fact]
		public void RewardedVideoGrantsItemAndServerPaysAdReward()
		{
			Menu();
			Rewards();
			Zenlatec zenlatec = StartGame();
			PlayerProgress.LoadSettings();
			Hashtable data = new Hashtable();
			data.Add("Action", ExternalScene.Action.VideoAd);
			data.Add("Item", Load<CurrencyOptionAsset>("Currencies/FreeGold"));
			HZIncentivizedAd.AvailableForTest = true;
			ExternalScene.Load(data);
			EngineLoop.Run(3);
			HZIncentivizedAd.AvailableForTest = false;
			Assert.Equal(10, Count("Currencies/Gold"));

			zenlatec.SendMessage("AdCallback", "completed");
			Until(() => Cash == 100);
		}

		// A friend's challenge is fetched, becomes the level's challenge, and beating its score
		// completes it on the server.
		[Fact]
		public void FriendChallengeIsCompletedByBeatingItsScore()
		{
			LevelOptionAsset cabin = Load<LevelOptionAsset>("Levels/Cabin");
			int table = cabin.Stats.leaderboards[(int)GlobalGameSettings.difficulty.enumValue].hash;
			Post("challenge/post", With(OtherPlayer(), "user_fbid", "friend", "score_value", "500", "table_id", table.ToString()));
			Scenery.Localization();
			StartGame();
			ChallengeTable challenges = null;
			Zenlatec.FbGetChallenges("me", r => challenges = r as ChallengeTable);
			Until(() => challenges != null);
			IngameChallenges.SetActiveChallenges(challenges);
			IngameChallenges.ActivateFirstChallenge(cabin);
			Assert.Equal(500, IngameChallenges.ActiveChallenge.ScoreIntValue);

			GameStatistics.Session.Clear();
			GameStatistics.OnScore(400);
			GameStatistics.OnScore(200);
			Until(() => server.Calls.Contains("gameapi/challenge/complete"));
			challenges = null;
			Zenlatec.FbGetChallenges("me", r => challenges = r as ChallengeTable);
			Until(() => challenges != null);
			Assert.Empty(challenges.entries);
		}

		// The co-op multiplayer config: the check asks the server and takes its master server and NAT facilitator.
		[Fact]
		public void MultiplayerCheckTakesServerConfig()
		{
			new GameObject("MultiplayerCheck").AddComponent<MultiplayerCheck>();
			Until(MultiplayerCheck.ReadyForMP);
			Assert.Equal("127.0.0.1", ZenvoVan.Config.MasterServerIP);
			Assert.Equal(server.Port, ZenvoVan.Config.MasterServerPort);
			Assert.Equal(server.Port, ZenvoVan.Config.NatFaciliatorPort);
		}

		// The analytics session opens with the game and closes on quit; events go to Flurry and to
		// the server's mirror.
		[Fact]
		public void AnalyticsReachFlurryAndServerMirror()
		{
			StartGame();
			Store.Instance.LogExternalBuyEvent(Load<RealMoneyGoods>("Currencies/FreeGold"), 0, "AdColony");
			Until(() => server.Calls.Contains("flurry"));
			Application.Quit();
			EngineLoop.Step();
			Assert.Equal(new[] { "StartSession", "LogEvent", "EndSession" }, NerdFlurry.Events.ConvertAll(e => e.call));
			Assert.Equal("External Buy", NerdFlurry.Events[1].id);
		}
	}
}
