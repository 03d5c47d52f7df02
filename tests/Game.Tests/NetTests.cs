using System;
using Dead;
using GameServer;
using UnityEngine;
using Xunit;
using ZenvoVan;

namespace Game.Tests
{
	// The game's own reading of a web reply (NetCom), over the engine's WWW.
	public class NetTests : GameTest
	{
		static Response Fetch(string url)
		{
			WWW www = new WWW(url);
			for (int i = 0; i < 300 && !www.isDone; i++)
			{
				EngineLoop.Step();
				System.Threading.Thread.Sleep(5);
			}
			return NetCom.getResponseFrom(www, Response.successfullyCompleted, "TEST");
		}

		// A mapped server host answers and the reply is parsed; a host that cannot be reached turns the
		// attempt into a misformed response with no body.
		[Fact]
		public void ReplyOfMappedHostIsParsedAndUnreachableHostFails()
		{
			using (Server server = new Server())
			{
				server.Start(0);
				Environment.SetEnvironmentVariable("GAME_HOST_MAP", "api.game-server.example=127.0.0.1:" + server.Port);
				Response reply = Fetch("http://api.game-server.example/gameapi/multiplayer/config");
				Environment.SetEnvironmentVariable("GAME_HOST_MAP", null);
				Assert.True(reply.hasResponse());
				Assert.True(((JSONObject)reply.getResponse()).GetField("success").b);
			}

			Response failed = Fetch("http://api.game-server.example/gameapi/multiplayer/config");
			Assert.Equal(Response.misformedResponse, failed.responseCode);
			Assert.False(failed.hasResponse());
		}

		// A co-op client's hit reaches the enemy on the server through the enemy's [RPC] damage method.
		[Fact]
		public void HitSentToTheServerByRpcDamagesTheEnemy()
		{
			Player player = LevelTests.Play("Club", DifficultyValue.Easy, false);
			GameObject zombies = GameObject.Find("Enemys/Zombies");
			WaveManager.instance.ActivateEnemy(zombies);
			EngineLoop.Step();
			CEnemy enemy = zombies.GetComponentsInChildren<CEnemy>()[0];
			int health = enemy.currentHealth;

			enemy.networkView.RPC("RPCTakeDamage", RPCMode.Server, 10, "Pistol", Vector3.forward, enemy.transform.position, 0f,
				(int)GameStatistics.Who.Zombie, (int)GameStatistics.With.Pistol, player.networkView.viewID);
			Assert.True(enemy.currentHealth < health);
		}
	}
}
