/*
 * Lays out and draws a two-tab missions panel. The daily tab shows a mission description, an
 * equip/buy button, a start button and nine reward slots. The monthly tab shows four week stamps
 * and eight monthly reward slots. SetupGUI runs from InitializeScreen and computes every Rect once
 * from the background area and UIManager.UnitSize. ScreenWillAppear copies progress from
 * MissionsContainer.Instance into those slots and caches the ownership and equip flags. Update
 * then draws each frame, and HandleInput hit-tests clicks against the same Rects; the Set...
 * methods write into arrays that SetupGUI creates, so they depend on it having run first.
 */
using UnityEngine;

public class MissionsScreen2 : GuiScreen
{
	/// <summary>
	/// Margins and heights are in layout units and are multiplied by UIManager.UnitSize wherever
	/// they are used. The top margin is taken off yMax and the bottom margin off yMin.
	/// </summary>
	private const float VerticalBorderMarginTop = 6.5f;
	private const float VerticalBorderMarginBot = 9;
	private const float HorizontalBorderMarginLeft = 12.5f;
	private const float HorizontalBorderMarginRight = 20;
	private const float TabHeight = 12;
	/// <summary>
	/// Height of the mission description block in units, placed directly under the tabs.
	/// </summary>
	private const float DescriptionHeight = 4 * 10;

	public BackgroundArea background;
	public UITexture exitButton;
	public UITexture genericButton;
	public UITexture rewardBackground;
	public UITexture tabHightlight;
	public UITexture slotActive;
	public UIFont descriptionFont;

	public ShopScreen2 shopScreen;
	public EquipScreen2 equipScreen;
	public LevelScreen levelScreen;

	public UITexture stampSquare;
	public UITexture sigil;

	private MenuLocalizedID tab1Title = MenuLocalizedID.DailyMissions_tab;
	private MenuLocalizedID tab2Title = MenuLocalizedID.MonthlyRewards_tab;

	/// <summary>
	/// Only the alpha of these colors animates. UpdateGUIAlpha copies guiColor's alpha into
	/// TableColor and titleColor and keeps their RGB.
	/// </summary>
	private Color32 guiColor = UIColor.White;
	private Color32 TableColor = UIColor.Black;
	private Color32 titleColor = new Color32(128, 0, 0, 255);


	private Rect backgroundArea;
	private Rect exitArea;

	private Rect firstTab;
	private Rect secondTab;
	private Rect tabSeparator;

	private int activeElementX = 0;
	private int activeElementY = 0;

	/// <summary>
	/// Cached in ScreenWillAppear. When true, the daily tab hides both buttons, ignores button
	/// clicks, and the "today" slot shows the previous day's reward.
	/// </summary>
	private bool isDailyCompleted = false;

	// Daily texts
	private Rect descriptionArea;

	// buttons
	private Rect equipArea;
	private Rect startArea;
	private Rect skipArea;

	/// <summary>
	/// These flags drive button labels, alpha and click routing. ScreenWillAppear and
	/// ArePrequisitsOwned set them, and AutoEquipItem can set hasItemsEquipped.
	/// </summary>
	private bool ownsItems;
	private bool hasItemsEquipped;
	private bool ownsMap = false;
	private bool ownsWeapons = false;
	// week progress
	private Rect weekTitle;
	private Rect monthlySeparator;
	private Rect monthlyRewardTitle;


	private WeekStamp[] weekStamps;
	private RewardSquare[] dailyRewards;
	private RewardSquare[] monthlyRewards;

	/// <summary>
	/// SetupGUI calls SetTab(true), so the daily tab is shown after setup despite this initial
	/// value.
	/// </summary>
	private bool isDailyTab = false;
	private Rect debugArea;


	public MissionsScreen2() { }

	protected override void InitializeScreen()
	{
		base.InitializeScreen();
		SetupGUI();
	}

	private void SetupGUI()
	{
		// Layout is stacked from backgroundArea.yMax toward yMin: tab strip, description, button
		// row, then the daily slots fill what remains. The monthly tab reuses the area under the
		// tab strip.
		background.Initialize(UIManager.Height);
		backgroundArea = background.GetBackgroundArea();

		backgroundArea.xMin += (int)(HorizontalBorderMarginLeft * UIManager.UnitSize);
		backgroundArea.xMax -= HorizontalBorderMarginRight * UIManager.UnitSize;
		backgroundArea.yMin += (int)(VerticalBorderMarginBot * UIManager.UnitSize);
		backgroundArea.yMax -= (int)(VerticalBorderMarginTop * UIManager.UnitSize);

		int doubleBorder = 2 * UIManager.UnitSize;
		int tabHeightInt = (int)(UIManager.UnitSize * TabHeight);

		tabSeparator = new Rect(backgroundArea.xMin, backgroundArea.yMax - tabHeightInt, backgroundArea.width, UIManager.UnitSize);
		// Sits against the right edge, two units in, and is vertically centered within the tab
		// strip's height.
		exitArea = new Rect(backgroundArea.xMax - exitButton.Width - doubleBorder, backgroundArea.yMax - exitButton.Height - (tabHeightInt - exitButton.Height) / 2.0f + UIManager.UnitSize, exitButton.Height, exitButton.Width);

		// The tab strip runs from the left edge to two units short of the exit button, so a click
		// on the exit never lands inside a tab.
		Rect fullTabArea = new Rect(backgroundArea.xMin + UIManager.UnitSize / 2,  backgroundArea.yMax - tabHeightInt + UIManager.UnitSize / 2, exitArea.xMin - backgroundArea.xMin - doubleBorder, tabHeightInt +UIManager.UnitSize);

		firstTab = fullTabArea;
		// The two tabs overlap in the middle: the first keeps the left 45% and the second starts
		// at 45%. Because HandleTouchInput tests firstTab first, a click in the overlap selects
		// the first tab.
		firstTab.xMax -= fullTabArea.width * 0.55f;

		secondTab = fullTabArea;
		secondTab.xMin += fullTabArea.width * 0.45f;

		// descriptions
		descriptionArea = new Rect(backgroundArea.xMin, fullTabArea.yMin - DescriptionHeight * UIManager.UnitSize, backgroundArea.width, DescriptionHeight * UIManager.UnitSize);

		// Start sits four units in from the right, with its top edge against the description's
		// lower edge. Equip is placed one button width plus ten units further left on the same
		// row.
		startArea = new Rect(backgroundArea.xMax - genericButton.Width - UIManager.UnitSize * 4, descriptionArea.yMin - genericButton.Height,genericButton.Width, genericButton.Height);
		equipArea = startArea;
		equipArea.x -= startArea.width + UIManager.UnitSize * 10;

		// Daily slots get everything between the bottom of the button row and the bottom of the
		// background.
		Rect dailyParentArea = new Rect(backgroundArea.xMin, backgroundArea.yMin, backgroundArea.width, startArea.yMin - backgroundArea.yMin);

		debugArea = dailyParentArea;
		SetupDailyRewards(dailyParentArea);


		// Monthly tab, stacked from the separator toward yMin: week title strip, week stamp row, a
		// one-unit separator at the bottom of that row, a monthly title strip, and then the
		// monthly grid down to backgroundArea.yMin.
		weekTitle = tabSeparator;
		weekTitle.yMin -= tabHeightInt;

		Rect weekRewardArea = weekTitle;
		weekRewardArea.yMax -= tabHeightInt;
		weekRewardArea.yMin -= tabHeightInt + stampSquare.Height;

		monthlySeparator = weekRewardArea;
		// Shrinks the rect to a one-unit strip along weekRewardArea's yMin edge.
		monthlySeparator.yMax -= monthlySeparator.height - UIManager.UnitSize;

		monthlyRewardTitle = monthlySeparator;
		monthlyRewardTitle.yMin -= tabHeightInt;

		Rect monthlyRewardArea = monthlyRewardTitle;
		monthlyRewardArea.yMax = monthlyRewardArea.yMin;
		monthlyRewardArea.yMin = backgroundArea.yMin;

		SetupWeeklyProgress(weekRewardArea);
		SetupMonthlyRewards(monthlyRewardArea);
		debugArea = monthlyRewardArea;

		SetTab(true);
	}

	/// <summary>
	/// Builds a large "today" slot in the left third and two rows of four half-width slots in the
	/// remaining two thirds. With width 300, slot 0 spans 0–100 and the columns span 100–150,
	/// 150–200, 200–250 and 250–300.
	/// </summary>
	private void SetupDailyRewards(Rect rewardArea)
	{
		int border = UIManager.UnitSize * 3;
		int titleHeight = slotActive.Height;

		Rect[] dailies = new Rect[9];

		dailies[0] = rewardArea;
		// 0.66666 rather than 2/3 leaves slot 0 very slightly wider than a third.
		dailies[0].xMax -= rewardArea.width * 0.66666f;

		dailies[1] = dailies[0];
		dailies[1].xMin += dailies[0].width;
		dailies[1].xMax += dailies[0].width * 0.5f;

		dailies[2] = dailies[0];
		dailies[2].xMin += dailies[0].width * 1.5f;
		dailies[2].xMax += dailies[0].width;

		dailies[3] = dailies[0];
		dailies[3].xMin += dailies[0].width * 2.0f;
		dailies[3].xMax += dailies[0].width * 1.5f;

		dailies[4] = dailies[0];
		dailies[4].xMin += dailies[0].width * 2.5f;
		dailies[4].xMax += dailies[0].width * 2.0f;

		// Slots 5–8 start as copies of 1–4 so they share columns; the loop below splits them into
		// two rows.
		dailies[5] = dailies[1];
		dailies[6] = dailies[2];
		dailies[7] = dailies[3];
		dailies[8] = dailies[4];



		for (int i = 0; i < dailies.Length; i++)
		{
			// Slots 1–4 keep the upper half by raising yMin, and 5–8 keep the lower half by
			// lowering yMax. Every slot is then inset by border on both sides and loses
			// titleHeight at yMax for its label.
			if (i > 0 && i < 5)
			{
				dailies[i].yMin += dailies[0].height * 0.5f + border * 2;
			}
			else if (i >= 5)
			{
				dailies[i].yMax -= dailies[0].height * 0.5f + border;
			}

			dailies[i].xMin += border;
			dailies[i].xMax -= border;
			dailies[i].yMax -= titleHeight;
		}
		// Slot 0 and the second row need a border on their yMin edge; the first row already
		// received two borders in the loop.
		dailies[0].yMin += border;

		dailies[5].yMin += border;
		dailies[6].yMin += border;
		dailies[7].yMin += border;
		dailies[8].yMin += border;

		dailyRewards = new RewardSquare[dailies.Length];
		for (int i = 0; i < dailies.Length; i++)
		{
			dailyRewards[i] = new RewardSquare(dailies[i], titleHeight);
		}

		// The index scheme expected by SetDailyRewards: slot 0 is the "today" slot and reward i
		// goes to slot i+1.
		dailyRewards[0].SetTitle("TODAYS REWARD", true);

		dailyRewards[1].SetTitle("DAY 0", false);
		dailyRewards[2].SetTitle("DAY 1", false);
		dailyRewards[3].SetTitle("DAY 2", false);
		dailyRewards[4].SetTitle("DAY 3", false);

		dailyRewards[5].SetTitle("DAY 4", false);
		dailyRewards[6].SetTitle("DAY 5", false);
		dailyRewards[7].SetTitle("DAY 6", false);
		dailyRewards[8].SetTitle("DAY 7", false);
	}

	/// <summary>
	/// Splits the week row into four equal segments. Each segment is inset, gets a title strip of
	/// half a slot height, and keeps a centered square for the stamp box.
	/// </summary>
	private void SetupWeeklyProgress(Rect weeklyArea)
	{
		Rect[] squareWeeks = new Rect[4];

		squareWeeks[0] = weeklyArea;
		float segmentW = weeklyArea.width / 4.0f;
		squareWeeks[0].xMax -= segmentW * 3;

		squareWeeks[1] = squareWeeks[0];
		squareWeeks[1].x += segmentW;

		squareWeeks[2] = squareWeeks[1];
		squareWeeks[2].x += segmentW;

		squareWeeks[3] = squareWeeks[2];
		squareWeeks[3].x += segmentW;

		int doubleBorder = UIManager.UnitSize * 2;

		for (int i = 0; i < 4; i++)
		{
			squareWeeks[i].xMax -= doubleBorder;
			squareWeeks[i].xMin += doubleBorder;
			// Only yMin is inset, leaving the top of each week cell flush with the row.
			squareWeeks[i].yMin += doubleBorder * 2;
		}

		int titleHeight = slotActive.Height / 2;

		Rect[] titleWeeks = new Rect[4];
		for (int i = 0; i < 4; i++)
		{
			titleWeeks[i] = squareWeeks[i];
			titleWeeks[i].yMin += titleWeeks[i].height - titleHeight;
			squareWeeks[i].yMax -= titleHeight;
		}

		// stamps are squares, center them
		float stampSize = Mathf.Min(squareWeeks[0].width, squareWeeks[0].height);
		float centerMarginX = (squareWeeks[0].width - stampSize) / 2.0f;
		float centerMarginY = (squareWeeks[0].height - stampSize) / 2.0f;

		float stampOffset = 3 * UIManager.UnitSize;
		Rect[] StampWeeks = new Rect[4];

		for (int i = 0; i < 4; i++)
		{
			squareWeeks[i].xMin += centerMarginX;
			squareWeeks[i].xMax -= centerMarginX;
			squareWeeks[i].yMax -= centerMarginY;
			squareWeeks[i].yMin += centerMarginY;

			titleWeeks[i].xMin = squareWeeks[i].xMin;

			StampWeeks[i] = squareWeeks[i];



			// Seeding with the index makes every stamp's jitter the same each time the layout is
			// built. The jitter is up to ±3 units in x and y.
			UnityEngine.Random.seed = i;
			StampWeeks[i].x += UnityEngine.Random.Range(-stampOffset, stampOffset);
			StampWeeks[i].y += UnityEngine.Random.Range(-stampOffset, stampOffset);
		}

		weekStamps = new WeekStamp[4];

		for (int i = 0; i < 4; i++)
		{
			weekStamps[i] = new WeekStamp();
			weekStamps[i].squareArea = squareWeeks[i];
			weekStamps[i].stampArea = StampWeeks[i];
			weekStamps[i].titleArea = titleWeeks[i];
			// Converts whole degrees to radians. The integer Range excludes its maximum, so angles
			// run from -45 to 44 degrees, continuing the random sequence left by the last seed.
			weekStamps[i].rotation = 0.0174532925f * UnityEngine.Random.Range(-45, 45);
			weekStamps[i].title = "WEEK " + (i + 1);
		}
	}

	/// <summary>
	/// Lays out a 4×2 grid. Each cell loses border on three sides and a half-slot title strip at
	/// yMax, and is then trimmed to a centered square.
	/// </summary>
	private void SetupMonthlyRewards(Rect rewardArea)
	{
		int border = UIManager.UnitSize * 3;
		int titleHeight = slotActive.Height / 2;

		Rect[] rews = new Rect[8];

		float rewW = rewardArea.width / 4.0f;
		float rewH = rewardArea.height / 2.0f;
		//row1
		rews[0] = rewardArea;
		rews[0].xMax -= rewW * 3;
		// Row one is the half at yMax; slots 4–7 copy it and shift down by one row height in the
		// loop.
		rews[0].yMin += rewH;

		rews[1] = rews[0];
		rews[1].x += rewW;

		rews[2] = rews[1];
		rews[2].x += rewW;

		rews[3] = rews[2];
		rews[3].x += rewW;

		// row 2
		rews[4] = rews[0];

		rews[5] = rews[1];
		rews[6] = rews[2];
		rews[7] = rews[3];

		for (int i = 0; i < rews.Length; i++)
		{
			if (i >= 4)
			{
				rews[i].y -= rewH;
			}

			rews[i].xMin += border;
			rews[i].xMax -= border;

			rews[i].yMin += border;
			rews[i].yMax -= titleHeight;
		}

		float imgSize = Mathf.Min(rews[0].width, rews[0].height);
		float imgCenterMarginX = (rews[0].width - imgSize) / 2.0f;
		float imgCenterMargin = (rews[0].height - imgSize) / 2.0f;

		for (int i = 0; i < rews.Length; i++)
		{
			rews[i].xMin += imgCenterMarginX;
			rews[i].xMax -= imgCenterMarginX;

			rews[i].yMax -= imgCenterMargin;
			rews[i].yMin += imgCenterMargin;
		}

		monthlyRewards = new RewardSquare[rews.Length];
		for (int i = 0; i < monthlyRewards.Length; i++)
		{
			// Monthly titles are given twice the height used for the cell's title strip.
			monthlyRewards[i] = new RewardSquare(rews[i], titleHeight * 2);
		}

		for (int i = 0; i < monthlyRewards.Length; i++)
		{
			// Placeholder titles; SetMonthlyRewards replaces them when the screen appears.
			monthlyRewards[i].SetTitle("MONTH " + i, false);
		}
	}

	protected override void ScreenWillAppear()
	{
		base.ScreenWillAppear();

		// Must be read before SetDailyRewards, which uses it to pick the item shown in the "today"
		// slot.
		isDailyCompleted = MissionsContainer.Instance.IsDailyCompleted();

		SetDailyRewards(MissionsContainer.Instance.CompletedDailies, MissionsContainer.Instance.dailyRewards, MissionsContainer.Instance.dailyRewardImages);
		SetWeekly(MissionsContainer.Instance.CompletedWeeks);
		SetMonthlyRewards(MissionsContainer.Instance.CompletedMonths, MissionsContainer.Instance.monthlyRewards, MissionsContainer.Instance.monthlyRewardImages);
		ownsItems = ArePrequisitsOwned();

		// Owning everything implies both individual flags. When not owned, ArePrequisitsOwned has
		// already set whichever flag failed.
		if (ownsItems)
		{
			ownsMap = true;
			ownsWeapons = true;
		}
		hasItemsEquipped = ArePrequisitsEquipped();
	}

	protected override void UpdateAnimation()
	{
		base.UpdateAnimation();

		float animVal = AnimationValue;

		// Lerp clamps t, so the alpha stays 0 while AnimationValue is at or below 0.5 and then
		// rises linearly. For example, 0.75 gives t = 0.5 and half alpha.
		if (base.CurrentGUIState == GUIState.AnimateIn)
		{
			float newVal = Mathf.Lerp(0.0f, 1.0f, animVal * 2.0f - 1.0f);
			UpdateGUIAlpha(newVal);
		}
		else if (base.CurrentGUIState == GUIState.AnimateOut)
		{
			float newVal = Mathf.Lerp(0.0f, 1.0f, animVal * 2.0f - 1.0f);
			UpdateGUIAlpha(newVal);
		}
	}

	private void UpdateGUIAlpha(float alphaValue)
	{
		// Color32.Lerp clamps alphaValue to 0–1. Only the resulting alpha is copied to the table
		// and title colors.
		guiColor = Color32.Lerp(UIColor.TransparentBlack, UIColor.White, alphaValue);
		TableColor.a = guiColor.a;
		titleColor.a = guiColor.a;
	}

	/// <summary>
	/// Reward i goes to slot i+1. The slot for the active day is active+1. The "today" slot shows
	/// reward active, or reward active-1 once today's daily is done and active is at least 1. If
	/// active is outside every range, no slot is highlighted and the "today" slot keeps its
	/// previous item.
	/// </summary>
	private void SetDailyRewards(int active, License.SubLicense[] rewards, UITexture[] rewardImages)
	{
		// Bounds on all three arrays keep mismatched lengths from throwing, and slot i+1 is
		// bounded by dailyRewards.Length.
		for (int i = 0; i < rewards.Length && i + 1 < dailyRewards.Length && i < rewardImages.Length; i++)
		{
			dailyRewards[i + 1].SetItem(rewardImages[i], rewards[i].Count);
		}

		if (active > -1 && active < rewards.Length && active + 1 < dailyRewards.Length)
		{
			dailyRewards[active + 1].SetTitle(dailyRewards[active + 1].title, true);

			if (isDailyCompleted && (active - 1) >= 0)
			{
				dailyRewards[0].SetItem(rewardImages[active - 1], rewards[active - 1].Count);
			}
			else
			{
				dailyRewards[0].SetItem(rewardImages[active], rewards[active].Count);
			}
		}
	}

	private void SetWeekly(int weeksCompleted)
	{
		for (int i = 0; i < weekStamps.Length; i++)
		{
			weekStamps[i].isStamped = i < weeksCompleted;
		}
	}

	/// <summary>
	/// Shows up to eight months at a time. Values 0–6 use the first layout and 7 or more switch to
	/// a second, shifted layout.
	/// </summary>
	private void SetMonthlyRewards(int active, License[] rewards, UITexture[] rewardImages)
	{
		int idRewardOffset = 0;
		int idMonthlyOffset = 1;

		int yearShift = 0;

		// Example with active = 9: rewards start at index 6 and fill slots from 0, so slot i shows
		// image i+6. Titles become "MONTH " + (i+7), and active becomes 2, which highlights slot
		// 2, labeled MONTH 9. With active = 3, slot i+1 shows image i, titles are "MONTH i", and
		// slot 3 is highlighted.
		if (active >= 7)
		{
			idRewardOffset = 6;
			idMonthlyOffset = 0;
			yearShift = 1;
			active -= 7;
		}

		for (int i = 0; i + idRewardOffset < rewards.Length &&
			 i + idMonthlyOffset < monthlyRewards.Length &&
			 i + idRewardOffset < rewardImages.Length; i++)
		{
			// The count is fixed at 1, so monthly slots never draw a count label (that label needs
			// givenCount > 1). In the first layout slot 0 gets no item here.
			monthlyRewards[i + idMonthlyOffset].SetItem(rewardImages[i + idRewardOffset], 1);
		}

		// Resetting every title with isActive false clears old highlights before the current month
		// is marked below.
		for (int i = 0; i < monthlyRewards.Length; i++)
		{
			monthlyRewards[i].SetTitle("MONTH " + (i + idRewardOffset + yearShift), false);
		}

		if (active > -1 && active < monthlyRewards.Length)
		{
			monthlyRewards[active].SetTitle(monthlyRewards[active].title, true);
		}
	}

	private void SetTab(bool daily)
	{
		isDailyTab = daily;
	}

	private void StartMission()
	{
		// Accepts the active mission with no ownership or equip checks, unlike PressStart.
		MissionsContainer.Instance.AcceptMission();
	}

	/// <summary>
	/// Checks the map first and then, for mission types other than KillBoss and
	/// ReachWaveWithoutDamage, looks for an acquired profile weapon whose category matches
	/// miss.with. It updates ownsMap, and ownsWeapons only when no weapon matches. A null mission
	/// returns false and leaves both flags alone.
	/// </summary>
	private bool ArePrequisitsOwned()
	{
		MissionsContainer.MissionAsset miss = MissionsContainer.Instance.ActiveMission;

		if (miss == null)
		{
			return false;
		}

		LevelOptionAsset level = LevelOptionAsset.Get(miss.level);

		if (!PlayerProgress.IsAcquired(level.Hash, true))
		{
			ownsMap = false;
			return false;
		}

		ownsMap = true;

		// These two mission types need only the map, so the weapon search is skipped.
		if (miss.type == MissionsContainer.MissionAsset.MissionType.KillBoss ||
		miss.type == MissionsContainer.MissionAsset.MissionType.ReachWaveWithoutDamage)
		{
			return true;
		}

		for (int i = 0; i < PlayerProfile.Weapons.Length; i++)
		{
			WeaponOptionAsset option = PlayerProfile.Weapons[i] as WeaponOptionAsset;
			if (option != null && option.Stats.Category == miss.with && PlayerProgress.IsAcquired(option.Hash, true))
			{
				return true;
			}
		}
		ownsWeapons = false;
		return false;
	}

	/// <summary>
	/// Looks only at weapon categories in the current loadout and does not check acquisition. The
	/// two map-only mission types count as equipped.
	/// </summary>
	private bool ArePrequisitsEquipped()
	{
		MissionsContainer.MissionAsset miss = MissionsContainer.Instance.ActiveMission;

		if (miss == null)
		{
			return false;
		}

		if (miss.type == MissionsContainer.MissionAsset.MissionType.KillBoss ||
		miss.type == MissionsContainer.MissionAsset.MissionType.ReachWaveWithoutDamage)
		{
			return true;
		}

		for (int i = 0; i < PlayerProgress.Loadout.Weapons.Length; i++)
		{
			WeaponOptionAsset option = WeaponOptionAsset.Get(PlayerProgress.Loadout.Weapons[i].Value);

			if (option != null && option.Stats.Category == miss.with)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Appends the weapon while the loadout has fewer than EquipScreen2.OwnedWeaponSlots entries
	/// and otherwise overwrites slot 0. With 3 slots and 2 equipped, it is written at index 2; with
	/// 3 equipped, it replaces index 0.
	/// </summary>
	private void EquipItem(int hash)
	{
		int[] weaponList = SafeVariable.ToStandardArray(PlayerProgress.Loadout.Weapons);

		int nextIndex = 0;
		if (PlayerProgress.Loadout.Weapons.Length < EquipScreen2.OwnedWeaponSlots)
		{
			System.Array.Resize(ref weaponList, weaponList.Length + 1);
			nextIndex = weaponList.Length - 1;
		}
		else
		{
			nextIndex = 0;
		}

		weaponList[nextIndex] = hash;

		// The loadout is stored back as a new safe array built from the edited plain copy.
		PlayerProgress.Loadout.Weapons = SafeVariable.ToSafeArray(weaponList);
	}

	protected override void Update()
	{
		base.Update();
		Draw();
	}

	protected override bool HandleInput()
	{
		if (!base.HandleInput())
		{
			return false;
		}

		// Input is acted on only when base.HandleInput passes, and only for a click.
		if (GUINavigator.GotClick())
		{
			HandleTouchInput();
		}
		else if (GUINavigator.UsingHint)
		{
		}

		return true;
	}

	private bool HandleTouchInput()
	{
		Vector2 touchPosition = GUINavigator.ToUIManagerPosition(GUINavigator.GetClickPos());

		// Tabs and exit are tested first and work on both tabs. The action buttons respond only on
		// the daily tab while the daily mission is not completed, the same condition DrawDaily
		// uses to show them.
		if (firstTab.Contains(touchPosition))
		{
			SetTab(true);
		}
		else if (secondTab.Contains(touchPosition))
		{
			SetTab(false);
		}
		else if (exitArea.Contains(touchPosition))
		{
			GoBack();
		}
		else if (isDailyTab && !isDailyCompleted)
		{
			// Routing follows the equip button's label. Without the items it opens the map shop if
			// the map is missing, otherwise the weapon shop. With the items equipped it opens the
			// inventory. Owned but unequipped does nothing, matching the half-alpha button.
			if (equipArea.Contains(touchPosition))
			{
				if (!ownsItems)
				{
					if (!ownsMap)
					{
						PressBuyMap();
					}
					else if (!ownsWeapons)
					{
						PressBuyWeapon();
					}
				}
				else if (hasItemsEquipped)
				{
					GoInventory();
				}
			}
			else if (startArea.Contains(touchPosition) && ownsItems)
			{
				if (!hasItemsEquipped)
				{
					AutoEquipItem();
				}
				else
				{
					PressStart();
				}
			}
		}




		return true;
	}

	private void PressStart()
	{
		// Rechecks ownership and loadout instead of trusting the flags cached in ScreenWillAppear.
		// These calls also refresh ownsMap and ownsWeapons.
		if (!ArePrequisitsOwned())
		{
			return;
		}

		if (!ArePrequisitsEquipped())
		{
			return;
		}

		MissionsContainer.Instance.AcceptMission();
	}

	private void PressBuyMap()
	{
		// Hides this screen and opens the level screen with this screen set as its temporary
		// parent; the two methods below do the same for the shop and equip screens.
		StackHide();
		levelScreen.SetActive(true, true);
		levelScreen.SetTempParent(this);
	}

	private void PressBuyWeapon()
	{
		StackHide();
		shopScreen.SetActive(true, true);
		shopScreen.SetTempParent(this);
	}

	private void GoInventory()
	{
		StackHide();
		equipScreen.SetActive(true, true);
		equipScreen.SetTempParent(this);
	}

	/// <summary>
	/// Equips the first acquired profile weapon whose category matches the mission, which is the
	/// same search ArePrequisitsOwned uses. Setting hasItemsEquipped switches the start button from
	/// auto-equip to start on the next frame.
	/// </summary>
	private void AutoEquipItem()
	{
		MissionsContainer.MissionAsset miss = MissionsContainer.Instance.ActiveMission;

		if (miss == null)
		{
			return;
		}

		if (
			miss.type == MissionsContainer.MissionAsset.MissionType.KillBoss ||
			miss.type == MissionsContainer.MissionAsset.MissionType.ReachWaveWithoutDamage)
		{
			return;
		}

		for (int i = 0; i < PlayerProfile.Weapons.Length; i++)
		{
			WeaponOptionAsset option = PlayerProfile.Weapons[i] as WeaponOptionAsset;
			if (option != null && option.Stats.Category == miss.with &&
				PlayerProgress.IsAcquired(option.Hash, true))
			{
				EquipItem(option.Hash);
				hasItemsEquipped = true;
				return;
			}
		}
	}

	private void Draw()
	{
		// Once the screen is Active, the alpha is forced to full in case the animation stopped
		// short of 1.
		if (CurrentGUIState == GUIState.Active && guiColor.a != 255)
		{
			UpdateGUIAlpha(1);
		}

		background.Draw(this, guiColor);
		DrawTabs();
		DrawExit();

		if (isDailyTab)
		{
			DrawDaily();
		}
		else
		{
			DrawMonthly();
		}
	}

	private void DrawTabs()
	{
		activeFont = Font;
		if (isDailyTab)
		{
			DrawTexture(tabHightlight, firstTab, guiColor);
		}

		// A rect of one unit with negative width draws the divider just left of the tab's right
		// edge.
		DrawTexture(WhiteTexture, new Rect(firstTab.xMax, firstTab.yMin, -UIManager.UnitSize, firstTab.height), TableColor);
		DrawTextAligned(new Vector3(firstTab.xMin, firstTab.yMin), MenuLocalized.Instance.Get(tab1Title).ToUpper(), (int)(firstTab.width), (int)firstTab.height,
			TextAnchor.MiddleCenter, titleColor, 1.2f);

		if (!isDailyTab)
		{
			DrawTexture(tabHightlight, secondTab, guiColor);
		}

		DrawTexture(WhiteTexture, new Rect(secondTab.xMax, secondTab.yMin, -UIManager.UnitSize, secondTab.height), TableColor);
		DrawTextAligned(new Vector3(secondTab.xMin, secondTab.yMin), MenuLocalized.Instance.Get(tab2Title).ToUpper(), (int)secondTab.width, (int)secondTab.height,
			TextAnchor.MiddleCenter, titleColor, 1.2f);

		DrawTexture(WhiteTexture, tabSeparator, TableColor);
	}

	private void DrawExit()
	{
		DrawTexture(exitButton, exitArea, guiColor);
	}

	/// <summary>
	/// Outlines a rect with four strips one unit thick. The top strip starts at yMax, outside the
	/// rect, and the right strip uses a negative width to stay inside it.
	/// </summary>
	private void DrawRect(Rect rectangle, Color32 color)
	{
		DrawTexture(WhiteTexture, new Rect(rectangle.xMin, rectangle.yMax, rectangle.width, UIManager.UnitSize), color);
		DrawTexture(WhiteTexture, new Rect(rectangle.xMin, rectangle.yMin, rectangle.width, UIManager.UnitSize), color);

		DrawTexture(WhiteTexture, new Rect(rectangle.xMin, rectangle.yMin, UIManager.UnitSize, rectangle.height), color);
		DrawTexture(WhiteTexture, new Rect(rectangle.xMax, rectangle.yMin, -UIManager.UnitSize, rectangle.height), color);
	}

	private void DrawDaily()
	{
		DrawDescription();
		if (!isDailyCompleted)
		{
			DrawEquipmentBtn();
			DrawStartBtn();
		}


		DrawDailyRewards();
	}

	private void DrawDescription()
	{
		activeFont = descriptionFont;
		string description = MissionsContainer.Instance.GetDailyMissionDescription();

		StatsWidget.DrawDescription(this, descriptionArea.xMin, descriptionArea.yMax, description, 0, TableColor, TableColor, descriptionFont, descriptionArea.width, 1);
	}

	private void DrawEquipmentBtn()
	{
		Color32 color = guiColor;

		// An owned but unequipped loadout halves the alpha, because the click does nothing in that
		// state.
		if (ownsItems && !hasItemsEquipped)
		{
			color.a /= 2;
		}

		Color32 colorTitle = titleColor;
		colorTitle.a = color.a;

		// The label follows the order used on click: buy map, then buy weapon, otherwise
		// inventory.
		MenuLocalizedID id = MenuLocalizedID.Missions_Inventory;
		if (!ownsMap)
		{
			id = MenuLocalizedID.Missions_BuyMap;
		}
		else if (!ownsWeapons)
		{
			id = MenuLocalizedID.Missions_BuyWeapon;
		}

		activeFont = Font;

		DrawRotatedButton(genericButton,
						  new Vector3(equipArea.xMin + genericButton.Width / 2, equipArea.yMin + genericButton.Height / 2),
						  Vector3.zero, genericButton.Width, genericButton.Height, 1, 0,
						  MenuLocalized.Instance.Get(id),
						  color, colorTitle);
	}

	private void DrawStartBtn()
	{
		bool isOwned = ownsItems;
		Color32 color = guiColor;
		if (!isOwned)
		{
			color.a /= 2;
		}

		Color32 colorTitle = titleColor;
		colorTitle.a = color.a;

		MenuLocalizedID id = MenuLocalizedID.Missions_Start;
		if (!hasItemsEquipped)
		{
			id = MenuLocalizedID.Missions_AutoEquip;
		}

		activeFont = Font;
		DrawRotatedButton(genericButton,
						  new Vector3(startArea.xMin + genericButton.Width / 2, startArea.yMin + genericButton.Height / 2),
						  Vector3.zero, genericButton.Width, genericButton.Height, 1, 0,
						  MenuLocalized.Instance.Get(id),
						  color, colorTitle);
	}

	private void DrawSkipBtn()
	{

	}


	/// <summary>
	/// Three passes ensure every background is drawn before any item and every label and highlight
	/// is drawn over all items.
	/// </summary>
	private void DrawDailyRewards()
	{
		activeFont = descriptionFont;
		RewardSquare rew;
		for (int i = 0; i < dailyRewards.Length; i++)
		{
			rew = dailyRewards[i];
			DrawTexture(rewardBackground, rew.squareArea, guiColor);
		}

		for (int i = 0; i < dailyRewards.Length; i++)
		{
			rew = dailyRewards[i];
			if (rew.hasItem)
			{
				DrawTexture(rew.itemTexture, rew.itemArea, guiColor);
			}
		}

		for (int i = 0; i < dailyRewards.Length; i++)
		{
			rew = dailyRewards[i];
			// Counts of 0 or 1 are not shown.
			if (rew.givenCount > 1)
			{
				DrawText(new Vector3(rew.squareArea.xMin + UIManager.UnitSize, rew.squareArea.yMin + UIManager.UnitSize), rew.givenCount.ToString(), titleColor);
			}

			if (rew.isActive)
			{
				DrawTexture(slotActive, rew.activeArea, guiColor);
			}

			// The title is drawn in the label strip whether or not the slot is highlighted.
			DrawTextCentered(new Vector3(rew.activeArea.xMin, rew.activeArea.yMin), rew.title, (int)rew.activeArea.width, (int)rew.activeArea.height, TableColor);
		}
	}


	private void DrawMonthly()
	{
		DrawWeekStamps();

		DrawTexture(WhiteTexture, monthlySeparator, TableColor);

		DrawMonthlyRewards();
	}

	private void DrawWeekStamps()
	{
		activeFont = descriptionFont;
		if (weekStamps == null)
		{
			return;
		}

		WeekStamp week;
		for (int i = 0; i < weekStamps.Length; i++)
		{
			week = weekStamps[i];
			DrawTexture(stampSquare, week.squareArea, guiColor);

			if (week.isStamped)
			{
				// The sigil is drawn centered on the jittered stamp rect and rotated by the angle
				// chosen at setup.
				DrawTexture(sigil, new Vector3(week.stampArea.xMin + week.stampArea.width / 2.0f, week.stampArea.yMin + week.stampArea.height / 2.0f),
				week.stampArea.width, week.stampArea.height, week.rotation, guiColor);
			}

			DrawText(new Vector3(week.titleArea.xMin, week.titleArea.yMin), week.title, TableColor);
		}

		DrawText(new Vector3(weekTitle.xMin + UIManager.UnitSize * 10, weekTitle.yMin + UIManager.UnitSize * 4), MenuLocalized.Instance.Get(MenuLocalizedID.Weeks_Completed).ToUpper(), titleColor);
	}

	private void DrawMonthlyRewards()
	{
		activeFont = descriptionFont;
		if (monthlyRewards == null)
		{
			return;
		}

		RewardSquare rew;
		for (int i = 0; i < monthlyRewards.Length; i++)
		{
			rew = monthlyRewards[i];
			DrawTexture(rewardBackground, rew.squareArea, guiColor);
		}

		for (int i = 0; i < monthlyRewards.Length; i++)
		{
			rew = monthlyRewards[i];
			if (rew.hasItem)
			{
				DrawTexture(rew.itemTexture, rew.itemArea, guiColor);
			}
		}

		for (int i = 0; i < monthlyRewards.Length; i++)
		{
			rew = monthlyRewards[i];
			if (rew.givenCount > 1)
			{
				DrawText(new Vector3(rew.squareArea.xMin, rew.squareArea.yMin), rew.givenCount.ToString(), titleColor);
			}

			if (rew.isActive)
			{
				DrawTexture(slotActive, rew.activeArea, guiColor);
			}

			DrawTextCentered(new Vector3(rew.activeArea.xMin, rew.activeArea.yMin), rew.title, (int)rew.activeArea.width, (int)rew.activeArea.height, TableColor);
		}

		DrawText(new Vector3(monthlyRewardTitle.xMin + UIManager.UnitSize * 10, monthlyRewardTitle.yMin + UIManager.UnitSize * 4), MenuLocalized.Instance.Get(MenuLocalizedID.MonthlyRewards_tab).ToUpper(), titleColor);
	}

	/// <summary>
	/// Holds one reward slot's layout and contents. Rects are fixed at construction, and SetItem
	/// and SetTitle only change what is shown.
	/// </summary>
	public class RewardSquare
	{
		public string title;
		public int givenCount;
		public bool isActive;

		public bool hasItem;

		public Rect squareArea;
		public Rect activeArea;
		public Rect itemArea;
		public UITexture itemTexture;

		public RewardSquare(Rect targetPosition, float titleHeight)
		{
			hasItem = false;
			title = string.Empty;
			isActive = false;
			squareArea = targetPosition;

			int border = UIManager.UnitSize * 4;
			float wMargin = squareArea.width * 0.065f;

			// The label strip is 6.5% of the width wider on each side and starts four units in
			// from squareArea.yMax. A 100-wide square gives a strip 113 wide starting 5.5 left of
			// the square.
			activeArea = new Rect(squareArea.xMin - wMargin + 1, squareArea.yMax - border, squareArea.width + wMargin * 2.0f, titleHeight);
		}

		/// <summary>
		/// Fits the texture inside squareArea while keeping its aspect ratio. Example on a 100×80
		/// square: a 200×100 texture gives 100×50 with 15 margin top and bottom; a 100×200 texture
		/// gives a height of 200, scaled by 0.4 to 40×80, with 30 margin each side.
		/// </summary>
		public void SetItem(UITexture item, int count)
		{
			itemTexture = item;
			givenCount = count;
			hasItem = true;

			float ratio = (float)itemTexture.Width / (float)itemTexture.Height;

			float newH = squareArea.width / ratio;
			float newW = squareArea.width;

			if (newH > squareArea.height)
			{
				float factor = squareArea.height / newH;

				newH = newH * factor;
				newW = newW * factor;
			}

			float hMargin = (squareArea.height - newH) / 2.0f;
			float wMargin = (squareArea.width - newW) / 2.0f;

			itemArea = squareArea;
			itemArea.xMin += wMargin;
			itemArea.xMax -= wMargin;
			itemArea.yMax -= hMargin;
			itemArea.yMin += hMargin;
		}

		public void SetTitle(string text, bool isActive)
		{
			title = text;
			this.isActive = isActive;
		}
	}

	/// <summary>
	/// Per-week data filled once by SetupWeeklyProgress; only isStamped changes later, in
	/// SetWeekly.
	/// </summary>
	public class WeekStamp
	{
		public string title;

		public bool isStamped;
		public float rotation;

		public Rect squareArea;
		public Rect stampArea;
		public Rect titleArea;
	}
}
