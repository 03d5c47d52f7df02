/*
 * These tests check how game data is looked up by hash, level id and leaderboard, and how a
 * language change reloads the localization tables, falling back to English when a language has no
 * table.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CatalogueTests : GameTest
	{
		// The catalogue: options are found by hash across the profile's lists, levels by id and by leaderboard.
		[Fact]
		public void CatalogueFindsOptionsByHashAndLevelsByIdAndLeaderboard()
		{
			WeaponOptionAsset pistol = EquipOptionAsset.Get(40) as WeaponOptionAsset;
			Assert.Equal(GameStatistics.With.Pistol, pistol.Stats.Category);
			// A hash that matches no option returns null rather than throwing.
			Assert.Null(EquipOptionAsset.Get(-1));

			LevelOptionAsset club = LevelOptionAsset.Get(LevelID.Club);
			Assert.Same(club, EquipOptionAsset.Get(club.Hash));
			Assert.Equal(4, club.Stats.leaderboards.Length);
			Assert.Same(club, LevelOptionAsset.GetByLeaderboardIndex(club.Stats.leaderboards[2].hash));
		}

		// Changing the language reloads the tables; a language with no table falls back to English.
		[Fact]
		public void ChangeLanguageReloadsTablesFallingBackToEnglish()
		{
			GameObject go = new GameObject("UI", typeof(MenuLocalized));
			go.SetActive(false);
			UIManager ui = go.AddComponent<UIManager>();
			// The sheets are set before activation so the manager starts with none.
			ui.Sheets = new UISheet[0];
			go.SetActive(true);
			Assert.Equal("Purchase", MenuLocalized.Instance.Get(MenuLocalizedID.Purchase));

			string table = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "MenuLocalized_Swedish.json");
			// The Swedish table exists only during the switch and is deleted even if the switch
			// throws; the Swedish text read afterwards shows the table stayed loaded.
			File.WriteAllText(table, "{ \"$type\": \"LocalizationTable\", \"Culture\": \"sv-SE\", \"Table\": [\"Köp\"] }");
			try
			{
				ui.ChangeLanguage("Swedish");
			}
			finally
			{
				File.Delete(table);
			}
			Assert.Equal("Köp", MenuLocalized.Instance.Get(MenuLocalizedID.Purchase));

			// No German table exists, so English is used, yet the choice is still saved.
			ui.ChangeLanguage("German");
			Assert.Equal("Purchase", MenuLocalized.Instance.Get(MenuLocalizedID.Purchase));
			Assert.Equal("German", PlayerPrefs.GetString("LANGUAGE"));
		}
	}
}
