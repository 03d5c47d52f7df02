using System.IO;
using System.Reflection;
using Dead;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Co-op matchmaking, recording, graphics quality and sound, as the menu and the level run them.
	public class SystemsJobsTests : GameTest
	{
		public override void Dispose()
		{
			// The settings the tests change, back to their first values.
			GlobalGameSettings.UseMultiplayerFlow = false;
			UserGameSettings.activeQuality = 2;
			UserGameSettings.activeAudioVolume = UserGameSettings.activeMusicVolume = 1f;
			base.Dispose();
		}

		// The hub's co-op slide searches for a game on the preferred level; finding none in its
		// 30 s the search screen's status turns to "no games available, hosting", the server starts,
		// registers the game and the level loads through the Loader.
		[Fact]
		public void CoopSearchFindingNoHostHostsTheLevelAfterItsTimeout()
		{
			GlobalGameSettings.UseMultiplayerFlow = true;
			ProgressTests.Restart();
			PlayerProgress.LoadSettings();
			StoreTests.Menu();
			SlideMenu hub = GameObject.Find("MainMenu").GetComponent<SlideMenu>();
			EquipOptionAsset level = GameObject.Find("CoopScreen").GetComponent<CoopScreen>().preferedLevel;
			string scene = Path.GetFileNameWithoutExtension(ResourceLoader.Instance.GetPath(level.Hash));
			EngineLoop.Scenes.AddRange(new string[] { "Loader", "MainMenu", scene });
			EngineLoop.SceneLoading += Program.OnSceneLoading;

			hub.menuSlides[MainMenuScene.CoopSlide].PerformOnClick(hub);
			EngineLoop.Step();
			Assert.Equal(MatchmakingStatus.SearchingServer, ConnectionController.GetStatus());
			Assert.NotEqual(GUIState.Disabled, GameObject.Find("SearchingForGameScreen").GetComponent<SearchingForGameScreen>().CurrentGUIState);
			float searched = 0;
			while (ConnectionController.GetStatus() == MatchmakingStatus.SearchingServer)
			{
				searched = ConnectionController.GetConnectionTimer();
				EngineLoop.Step();
			}
			Assert.Equal(MatchmakingStatus.SetupServer, ConnectionController.GetStatus());
			Assert.InRange(searched, ConnectionController.ConnectionTimeOut - 0.1f, ConnectionController.ConnectionTimeOut);

			for (int frame = 0; frame < 900 && (Application.loadedLevelName != scene || GameObject.Find("Loader")); frame++)
				EngineLoop.Step();
			Assert.Equal(scene, Application.loadedLevelName);
			Assert.True(Network.isServer);
			MasterServer.RequestHostList("CoopSession");
			ServerInfo hosted = new ServerInfo();
			hosted.FromString(MasterServer.PollHostList()[0].comment);
			Assert.Equal(level.Hash, hosted.LevelHash);
			Assert.True(Player.Instance);
		}

		// Recording is not supported here: the setting starts off, the level's recorder starts
		// nothing, the pause menu the lost focus opens refuses the record switch, and the summary
		// lays out its buttons with no sharing button.
		[Fact]
		public void RecordingIsRefusedAndTheSummaryOffersNoSharing()
		{
			Player player = LevelTests.Play("Cabin", DifficultyValue.Easy, false);
			Assert.False(UserGameSettings.recordGameplay);
			Assert.True(player.GetComponentInChildren<PlayerRecorder>());

			EngineLoop.ApplicationPause(true);
			EngineLoop.ApplicationFocus(false);
			EngineLoop.Run(3);
			OptionsMenu2 options = player.GetComponent<OptionsMenu2>();
			Assert.True(Field<bool>(options, "canTakeInput"));
			options.SendInput(10);
			Assert.False(UserGameSettings.recordGameplay);

			player.ShowSummary(false);
			EngineLoop.Run(60);
			Assert.Equal(default(Rect), Field<Rect>(player.summaryScreen, "EveryplayButtonArea"));
			Assert.NotEqual(default(Rect), Field<Rect>(player.summaryScreen, "LeaderboardButtonArea"));
		}

		// Below quality 2 the level starts on the low preset and its quality controller hides the
		// scenery marked for quality 2 and stops its particles.
		[Fact]
		public void LowQualityHidesTheDetailScenery()
		{
			UserGameSettings.LoadSettings();
			UserGameSettings.activeQuality = 1;
			LevelTests.Play("Cabin", DifficultyValue.Easy, false);
			GameObject detail = GameObject.Find("Root").GetComponentInChildren<GraphicsQualityController>().controlledObjs[0].obj;
			Assert.False(detail.activeSelf);
			Assert.False(detail.particleEmitter.emit);
			Assert.True(GameObject.Find("SpawnPoints"));
			Assert.Equal(200, GraphicsQualityController.MaxLodQuality);
		}

		// The sound and music volumes set apply when the level starts; its music is off during
		// the story and on after it, and its ambience plays; a zombie's death cry plays on a source
		// from the audio manager's pool.
		[Fact]
		public void VolumesApplyMusicFollowsTheStoryAndDeathCryPlaysFromThePool()
		{
			UserGameSettings.LoadSettings();
			UserGameSettings.activeAudioVolume = 0.5f;
			UserGameSettings.activeMusicVolume = 0.4f;
			Player player = LevelTests.Play("Cabin", DifficultyValue.Easy, true);
			AudioSource music = player.musicContainers[0];
			Assert.Equal(0.5f, AudioListener.volume);
			Assert.False(music.enabled);
			EngineLoop.Run(300);
			Assert.True(music.enabled);
			Assert.Equal(0.4f, music.volume, 4);
			AmbienceSoundEffect ambience = (AmbienceSoundEffect)Object.FindObjectOfType(typeof(AmbienceSoundEffect));
			Assert.Same(ambience.soundEffect.sounds[0], ambience.audio.clip);

			CEnemy zombie = null;
			for (int frame = 0; frame < 3000 && (zombie == null || zombie.currentHealth <= 0); frame++)
			{
				EngineLoop.Step();
				zombie = (CEnemy)Object.FindObjectOfType(typeof(CEnemy));
			}
			while (zombie.currentHealth > 0)
				player.DamageCollider(zombie.HeadTransform.GetComponent<Collider>(), Vector3.forward);
			EngineLoop.Run(2);
			AudioSource cry = System.Array.Find(CAudioManager.Instance.audioSources, s => s.audio.clip && s.audio.clip.name == "ZombieDeath").audio;
			Assert.True(cry.isPlaying);
			Assert.Equal(zombie.transform.position, cry.transform.position);
		}

		static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
		}
	}
}
