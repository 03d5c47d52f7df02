using System;
using Dead;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class H19Scratch : GameTest
	{
		readonly ITestOutputHelper output;
		public H19Scratch(ITestOutputHelper output) { this.output = output; ProgressTests.Restart(); }

		[Theory]
		[InlineData(106)]
		[InlineData(107)]
		[InlineData(108)]
		[InlineData(109)]
		public void Deploy(int item)
		{
			var w = new System.IO.StringWriter(); Console.SetOut(w);
			PlayerProgress.LoadSettings();
			PlayerProgress.Loadout.Items = SafeVariable.ToSafeArray(new int[] { item });
			PlayerProgress.AddConsumable(item, 1);
			Player player = LevelTests.Play("Cabin", DifficultyValue.Easy, false);
			float unit = UIManager.UnitSize;
			StoreTests.Tap(new Rect(UIManager.Width - 16 * unit, player.GetComponent<PlayerHUD>().JoystickBorderTexture.Height * 0.66f + 14 * unit, 0, 0));
			EngineLoop.Run(30);
			foreach (ItemSpawn s in (ItemSpawn[])UnityEngine.Object.FindObjectsOfType(typeof(ItemSpawn))) output.WriteLine("spawn " + s.GetType() + " at " + s.transform.position);
			output.WriteLine("left " + PlayerProgress.GetAcquired(item));
			output.WriteLine(w.ToString().Length > 3000 ? w.ToString().Substring(0, 3000) : w.ToString());
		}
	}
}
