using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The outside SDKs' parts (JSON, notifications, Facebook) as the game's own code uses them.
	public class SdkPathTests : GameTest
	{
		// Server replies read by the game's response classes: a sign-in's typed fields, a refusal, a saved blob, a table.
		[Fact]
		public void ServerRepliesReadIntoGameData()
		{
			AuthResponse signIn = new AuthResponse(new JSONObject("{\"success\":true,\"message\":\"\",\"data\":{\"access_token\":\"t1\",\"user_guid\":\"g1\",\"username\":\"Ann\","
				+ "\"recurring_count\":\"3\",\"recurring_reward\":250,\"fb_connected\":true,\"likes_pages\":{\"page\":\"1\"}}}"));
			Assert.Equal("t1", signIn.user.accessToken);
			Assert.Equal("Ann", signIn.user.userName);
			Assert.Equal(3, signIn.user.recurringCount);
			Assert.Equal(250, signIn.user.recurringReward);
			Assert.True(signIn.user.isFacebookConnected);
			Assert.Equal("1", signIn.user.likesPages["page"]);

			AuthResponse refused = new AuthResponse(new JSONObject("{\"success\":false,\"message\":\"bad token\",\"data\":null}"));
			Assert.False(refused.success);
			Assert.Equal("bad token", refused.message);
			Assert.Null(refused.user);

			ApiResponse saved = new ApiResponse(new JSONObject("{\"success\":true,\"message\":\"\",\"data\":{\"data_name\":\"STATS\",\"data_blob\":\"AQID\"}}"));
			Assert.Equal(new byte[] { 1, 2, 3 }, new UserData(saved.data).data);

			ApiResponse table = new ApiResponse(new JSONObject("{\"success\":true,\"message\":\"\",\"data\":[{\"table_id\":\"21\",\"username\":\"Ann\","
				+ "\"score_value\":\"1500\",\"rank\":\"1\",\"meta_data\":\"\",\"is_user_row\":\"1\"}]}"));
			HighscoreTable scores = new HighscoreTable(table.data);
			Assert.Equal(21, scores.tableId);
			Assert.Equal(1500, scores.entries[0].ScoreInt);
			Assert.True(scores.entries[0].IsUser);
		}

		// A notice with a reward, saved when the game loses focus, pays the reward once fired at the next start.
		[Fact]
		public void FiredNoticeSavedOnFocusLossPaysRewardAtNextStart()
		{
			License cash = Store.Instance.Gold;
			Notices(cash);
			Dictionary<string, object> reward = new Dictionary<string, object>();
			reward.Add("reward", cash.Hash);
			CCNotificationServices.schedule(new CCNotificationInfo("Game", "Comeback", "Cash giveaway", 9, DateTime.Now.AddMinutes(-1), reward));
			EngineLoop.ApplicationFocus(false);

			Notices(cash);
			Assert.Equal(1, PlayerProgress.GetAcquired(cash.Hash));
			Assert.Equal("Comeback", CCNotificationServices.localNotifications[0].subject);
		}

		// A start of the game with the notification service (its rewards given).
		static void Notices(License reward)
		{
			Restart();
			PlayerProgress.LoadSettings();
			Scenery.Localization();
			GameObject go = Scenery.Make("Notifications", null, typeof(CCNotificationServices));
			go.GetComponent<CCNotificationServices>().rewards = new License[] { reward };
			go.SetActive(true);
		}

		// The first start's Facebook offer, answered with its login button, signs in and takes the user's name.
		[Fact]
		public void FacebookLoginTakesSignedInName()
		{
			Restart();
			PlayerProgress.LoadSettings();
			StoreTests.Menu();

			// The menu has signed in with Google Play ("Player"); the Facebook account has another name.
			Environment.SetEnvironmentVariable("GAME_SIGNIN_USER", "Tester");
			MenuHubTests.TapFacebook(1);
			EngineLoop.Run(4);
			Assert.True(FB.IsLoggedIn);
			Assert.Equal("Tester", ZenlatecFB.userName);
			// The game offers the other, Facebook name for the leaderboards.
			Assert.True(GenericPopup.Instance.IsShown());
		}
	}
}
