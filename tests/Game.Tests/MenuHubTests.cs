using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class MenuHubTests : GameTest
	{
		readonly ITestOutputHelper output;
		public MenuHubTests(ITestOutputHelper output) { this.output = output; }

		static object F(object o, string name) { return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o); }

		void Show(EquipScreen2 equip, string tag)
		{
			output.WriteLine(tag + " lvl " + PlayerProgress.GetWeaponUpgradeLevel(40) + " cash " + PlayerProgress.GetAcquired(Store.Instance.Gold.Hash) + " parts " + PlayerProgress.GetAcquired(90) + " mode " + equip.UpgradeMode + " popup " + GenericPopup.Instance.IsShown() + " avail " + F(equip, "availableUpgradeRect") + " c2 " + equip.backgroundArea.GetColumn2Area() + " btn " + F(equip, "UpgradeButtonArea"));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void Explore(bool fix)
		{
			ProgressTests.Restart();
			PlayerProgress.LoadSettings();
			PlayerPrefsUtility.SetBoolValue("FB_LOGIN_SKIPPING", true);
			PlayerProgress.AddConsumableRecursive(Resources.Load("Licenses/StarterPack") as License, 1);
			License parts = Resources.Load("Materials/WeaponParts") as License;
			output.WriteLine("parts hash " + parts.Hash);
			PlayerProgress.AddConsumable(parts.Hash, 2);
			PlayerProgress.Loadout.Weapons = new int[] { 40 }.ToSafeArray();
			PlayerProgress.Loadout.Character.Value = 10;
			PlayerProgress.SaveSettings(false, PlayerProgress.ProgressArea.All);
			GameObject root = StoreTests.Menu();
			GameObject.Find("MainMenu").GetComponent<SlideMenu>().SetActive(false, false);
			EquipScreen2 equip = root.GetComponentsInChildren<EquipScreen2>(true)[0];
			if (fix)
			{
				equip.backgroundArea.background.Width = 896; equip.backgroundArea.background.Height = 591;
				equip.backgroundArea.column1.Width = 300; equip.backgroundArea.column1.Height = 400;
				equip.nameBackground.Width = 256; equip.nameBackground.Height = 32;
				typeof(EquipScreen2).GetMethod("SetupGUI", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(equip, null);
				typeof(EquipScreen2).GetMethod("SetTab", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(equip, new object[] { EquipSlotType.Weapon });
			}
			equip.SetActive(true, true);
			EngineLoop.Run(40);
			Show(equip, "open");
			StoreTests.Tap((Rect)F(equip, "UpgradeButtonArea"));
			EngineLoop.Run(5);
			Show(equip, "upgrade tap");
			StoreTests.Tap((Rect)F(equip, "availableUpgradeRect"));
			EngineLoop.Run(5);
			Show(equip, "avail tap");
			StoreTests.Press(KeyCode.Return);
			EngineLoop.Run(5);
			Show(equip, "yes");
		}
	}
}
