using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Buying in the main menu: the screens built as the scene holds them, answered with touches and keys.
	public class StoreTests : GameTest
	{
		readonly GameObject root;

		public StoreTests()
		{
			PlayerProgress.LoadSettings();
			// A returning player: the Facebook offer is not shown again.
			PlayerPrefsUtility.SetBoolValue("FB_LOGIN_SKIPPING", true);
			root = Menu();
			// The hub steps aside, as when it opens a screen.
			GameObject.Find("MainMenu").GetComponent<SlideMenu>().SetActive(false, false);
		}

		// The main menu scene with Root's screens activated as the Loader does.
		internal static GameObject Menu()
		{
			GameObject menu = MainMenuScene.Build();
			for (int i = menu.transform.childCount - 1; i >= 0; i--)
				menu.transform.GetChild(i).gameObject.SetActive(true);
			EngineLoop.Run(3);
			return menu;
		}

		T Screen<T>() where T : GuiScreen
		{
			return root.GetComponentsInChildren<T>(true)[0];
		}

		// The shop's cash button on the first item (Bandage, 100 cash) is refused while cash is short, then pays.
		[Fact]
		public void ShopCashButtonBuysItemOnlyWhenAffordable()
		{
			int cash = Store.Instance.Gold.Hash;
			ShopScreen2 shop = Screen<ShopScreen2>();
			Hashtable itemsTab = new Hashtable();
			itemsTab.Add("Tab", 1);
			shop.SetActive(true, false, itemsTab);
			PlayerProgress.AddConsumable(cash, 50);
			EngineLoop.Run(2);
			Rect cashButton = (Rect)typeof(ShopScreen2).GetField("cashBuyButtonArea", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(shop);

			Tap(cashButton);
			Assert.Equal(50, PlayerProgress.GetAcquired(cash));
			Assert.Equal(0, PlayerProgress.GetAcquired(100));

			PlayerProgress.AddConsumable(cash, 250);
			Tap(cashButton);
			Assert.Equal(200, PlayerProgress.GetAcquired(cash));
			Assert.Equal(1, PlayerProgress.GetAcquired(100));
		}

		// The buy popup of the locked Club (50 gems), focused and confirmed with keys, buys it.
		[Fact]
		public void LevelBuyPopupBuysLockedLevelWithGems()
		{
			int gems = Store.Instance.Diamond.Hash;
			PlayerProgress.AddConsumable(gems, 60);
			LevelScreen levels = Screen<LevelScreen>();
			levels.SetActive(true, false);
			EngineLoop.Run(2);
			levels.GetComponent<UIItemSlider>().ChangeSlide(1, true);
			levels.buyLevelPopup.Show(levels.menuSlides[1].onClick.level);
			EngineLoop.Run(2);

			// Down moves the focus off the popup (where it starts while no key was used), and again back onto it.
			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			Press(KeyCode.Return);
			Assert.True(PlayerProgress.IsAcquired(2));
			Assert.Equal(10, PlayerProgress.GetAcquired(gems));
			Assert.Equal(GUIState.Disabled, levels.buyLevelPopup.CurrentGUIState);
		}

		// The founder pack's buy asks the billing: unpaid grants nothing; paid grants the pack and its contents.
		[Fact]
		public void FounderPackGrantedOnlyWhenBillingPays()
		{
			FounderpackScreen founder = Screen<FounderpackScreen>();
			founder.SetActive(true, false);
			EngineLoop.Run(2);

			Press(KeyCode.Return);
			Assert.False(PlayerProgress.IsAcquired(26));
			// The hub shows the screen again, as on a return from the store.
			EngineLoop.Run(40);

			StoreAndroid.AnswerPaidForTest("founder_pack");
			Press(KeyCode.Return);
			Assert.True(PlayerProgress.IsAcquired(26));
			Assert.True(PlayerProgress.IsAcquired(44));
			Assert.Equal(500, PlayerProgress.GetAcquired(Store.Instance.Diamond.Hash));
		}
	}
}
