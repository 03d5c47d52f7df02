/*
 * Equipment screen where the player fills loadout slots with owned weapons, items, a character,
 * rewards and upgrades, and can buy weapon upgrade levels. All owned, equippable assets go into
 * one equipOptions array. An index into that array is a slider slide index, an ItemSlot.equipIndex
 * and what GetEquipIndex returns. The active tab sets activeFilter, which picks the visible slides
 * and how many of the six slots are unlocked. Each equip or removal rewrites the matching
 * PlayerProgress.Loadout list from the occupied slots, and GoBack saves it but refuses while the
 * weapon tab has no weapon. Update starts the deferred character image load and draws; HandleInput
 * routes clicks, touches and key navigation, and upgrade mode takes clicks first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// InitializeScreen must run before any other member, since it creates itemSlots, equipOptions and
/// the preview texture that the draw and input paths index without checks.
/// </summary>
public class EquipScreen2 : GuiScreen
{   // Inventory slot counts
    /// <summary>
    /// InitializeScreen overwrites these with the acquired counts of the three slot licenses, so
    /// the values here only hold until then.
    /// </summary>
    public static int OwnedWeaponSlots = 2;
    public static int OwnedItemSlots = 2;
    public static int OwnedStatsSlots = 1;

    #region Unity Editor Members

    /// <summary>
    /// The acquired count of each license is the number of unlocked slots. The stat slot license
    /// serves both the reward and the upgrade tab.
    /// </summary>
    public License WeaponSlotLicense;
    public License ItemSlotLicense;
    public License StatSlotLicense;

    /// <summary>
    /// Holds one slide per equipOptions entry, in the same order. The callbacks set in
    /// InitializeScreen get slide indices that are equipOptions indices.
    /// </summary>
    public UIItemSlider slider;
    public UITexture	slotFree;
    public UITexture	slotOccupied;
    public UITexture	slotLocked;
    /// <summary>
    /// Drawn over the active slot. InitializeScreen collapses its rectangle to zero height at its
    /// vertical centre.
    /// </summary>
    public UITexture    slotHighlight;
    public UITexture    genericButton;
    /// <summary>
    /// For the character, currency, upgrade and reward categories the small highlight is drawn
    /// behind the active slide; the large one is used for every other category.
    /// </summary>
    public UITexture	sliderItemHighlight;
    public UITexture	sliderItemHighlight_large;
    public UITexture	detailsTexture;
    /// <summary>
    /// Its width sizes the space kept at the right of the tab row. It is also drawn at
    /// weaponUpgradeExitRect in upgrade mode, a rectangle sized from upgradeExitButton.
    /// </summary>
    public UITexture   exitButton;
    public UITexture   upgradeExitButton;
    public UITexture    upgradeAppliedBackground;
    public UITexture    upgradeLocked;
    public UITexture    upgradeAvailable;
    public UITexture    upgradeApplied;
    public UITexture	nameBackground;


    /// <summary>
    /// Cell frames in the upgrade list. The plain frame is for applied levels and the next level;
    /// the locked frame is for levels behind the player-level barrier or past the next level.
    /// </summary>
    public UISlice9Texture upgradeRectSlice9;
    public UISlice9Texture upgradeRectLockedSlice9;

    public TabController tabController;
    public StatusBar statusBar;
    /// <summary>
    /// Supplies the layout rectangles (tab row, two columns, slider, background) and the
    /// scaleFactor used for preview and stat widths.
    /// </summary>
    public ItemsBackgroundArea backgroundArea;

    /// <summary>
    /// Full-screen texture that DrawForeground draws only to the left and right of the slider.
    /// </summary>
    public Texture2D Background;

    public AudioClip[] sndItemSelected;
    public AudioClip[] sndClickTab;
    public AudioClip sndItemDrop;
    public AudioClip sndExitScreen;

    #endregion

    #region Other Members

    /// <summary>
    /// Loads the large character image in the background. Update polls it each frame and OnDestroy
    /// releases it.
    /// </summary>
    StreamingTexture streamingTexture = new StreamingTexture();

    /// <summary>
    /// Key navigation row 0 is the tab row; row n (n ≥ 1) is item slot n - 1.
    /// </summary>
    const int TabButtonsVIndex = 0;
    /// <summary>
    /// Seconds a touch must stay down before HandleInput treats it as a long press.
    /// </summary>
    const float PressTimer = 0.35f;
    const float InventoryButtonBottomMargin = 7.0f;
    const float InventoryButtonLeftMargin = 2.0f;
    const float InventoryButtonRightMargin = 12.0f;
    /// <summary>
    /// DrawCharacterSlot removes this share of the item area height, plus four units, from the
    /// space the character preview may fill.
    /// </summary>
    const float NameAreaPercentage = 0.08620690f;

    /// <summary>
    /// UpdateGUIAlpha sets the alpha of these four together during screen animation. Most draw
    /// calls pass one of them, so everything fades as one.
    /// </summary>
    Color32 guiColor = UIColor.White;
    Color32 nameTextColor = UIColor.Red;
    Color32 textColor = UIColor.Text;
    Color32 tableColor = UIColor.DarkGray;

    /// <summary>
    /// The character whose large image is to load. pendingFileRequest stays true until Update
    /// starts that load.
    /// </summary>
    EquipOptionAsset activeInfo;
    bool pendingFileRequest;

    /// <summary>
    /// SetPreviewImageInfo clears its Atlas and Update sets it once loading ends. DrawCharacterSlot
    /// draws nothing while Atlas is null.
    /// </summary>
    UITexture charPreviewTexture;

    Store store;

    /// <summary>
    /// True while the no-weapon popup is queued or shown, so repeated triggers don't stack popups;
    /// its callback clears it.
    /// </summary>
    bool alertPopupActive;

    #endregion

    #region Generic Equipment Screen
    
    /// <summary>
    /// Owned, equippable assets in the fixed order weapons, items, characters, rewards, upgrades.
    /// RefreshScreen rebuilds it, so stored indices are only valid until then.
    /// </summary>
    EquipOptionAsset[] equipOptions;
    /// <summary>
    /// Category of the open tab. It chooses the slides in GetFilterArray and is checked by
    /// SetSlotItem, drawing and input.
    /// </summary>
    EquipSlotType activeFilter;
    /// <summary>
    /// The equipOptions indices whose type matches activeFilter, as last handed to the slider.
    /// </summary>
    int[] activeSlides;

    /// <summary>
    /// Always six slots. The first slotCount slots of the tab are unlocked and the rest locked, so
    /// locked slots are always at the end.
    /// </summary>
    ItemSlot[] itemSlots;
    /// <summary>
    /// Index of the selected slot, or -1 for none.
    /// </summary>
    int activeSlot;
    /// <summary>
    /// Finger being timed for a long press, or -1 when none is tracked.
    /// </summary>
    int dragFingerID = -1;

    /// <summary>
    /// itemArea is column 1, holding the slots or the character preview. statsArea and nameArea
    /// split column 2; SetupGUI computes them.
    /// </summary>
    Rect itemArea;
    Rect statsArea;
    Rect nameArea;
    /// <summary>
    /// Set by OnEquipButton so that the next successful SetSlotItem marks the tab as changed for
    /// the equipment log.
    /// </summary>
    bool removeButtonPressed;
    /// <summary>
    /// True when the open tab's slots were edited. ChangeTab then logs the slots before switching.
    /// </summary>
    bool tabSlotsChanged;
    /// <summary>
    /// equipOptions index of the equipped character. It lets SetSlotItem tell a real change from
    /// re-equipping the same one.
    /// </summary>
    int currentCharacter;

    /// <summary>
    /// Position of the key-navigation cursor: a tab index on row 0, otherwise a slot row.
    /// </summary>
    int activeHoriElement = 0;
    int activeVertElement = 0;

    float holdTimer = 0;

    /// <summary>
    /// Order matters here. Slots and options must exist before the slider is given textures and
    /// before SetTab fills slots.
    /// </summary>
    protected override void InitializeScreen()
    {
        base.InitializeScreen();

        // SetupGUI creates itemSlots and SetupEquipOptions fills equipOptions. GetTextureArray and
        // SetTab below index into both.
        SetupGUI();
        SetupEquipOptions();
        slider.SetupSlides(GetTextureArray());
        slider.SetSlideClickCallback(new UIItemSlider.ActiveSlideChanged(ClickSlide));
        slider.SetChangeCallback(new UIItemSlider.ActiveSlideChanged(SlideChanged));

        // tabTransition is set while SetTab runs, so the slide changes it causes don't reach
        // SlideChanged.
        SetTab(EquipSlotType.Weapon);
        tabController.SetActiveTab(TabButtonsVIndex);

        // Starts with a unit rectangle and no Atlas. Update fills in the loaded texture and its
        // size later.
        charPreviewTexture = ScriptableObject.CreateInstance<UITexture>();
        charPreviewTexture.Rectangle = new Rect(0, 0, 1, 1);

        if (slotHighlight != null)
        {
            // Setup default highlight animation
            slotHighlight.Rectangle.y += slotHighlight.Rectangle.height / 2;
            // With the line above, this leaves a zero-height rectangle at the old centre: y 100
            // and height 40 become y 120 and height 0.
            slotHighlight.Rectangle.height = 0;
        }

        // The second argument here is true, while SetupSlots reads the same licenses with false.
        OwnedWeaponSlots = PlayerProgress.GetAcquired(WeaponSlotLicense.Hash, true);
        OwnedItemSlots = PlayerProgress.GetAcquired(ItemSlotLicense.Hash, true);
        OwnedStatsSlots = PlayerProgress.GetAcquired(StatSlotLicense.Hash, true);
    }

    /// <summary>
    /// Lays out the screen from the status bar upward. The bar height comes from its background
    /// texture, and every other rectangle comes from backgroundArea, which is initialised with the
    /// bar's top edge.
    /// </summary>
    private void SetupGUI()
    {
        float statusBarHeight = statusBar.barBackground.Texture.Height;
        // The bar spans the full width along the yMax edge of the screen: with a height of 1080
        // and a 60-pixel bar, it runs from y 1020 to 1080.
        Rect barRect = new Rect(0, UIManager.Height - statusBarHeight, UIManager.Width, statusBarHeight);
        statusBar.SetPosition(barRect);

        int unit = UIManager.UnitSize;

        backgroundArea.Initialize(barRect.yMin);
        // Space kept for the exit button is its width plus two units. The tab controller gets the
        // tab row less 1.1 times that.
        float totalTabWidth = exitButton.Width + unit * 2;
        Rect tabArea = backgroundArea.GetTabbArea();
        tabController.SetTabArea(new Rect(tabArea.xMin, tabArea.yMin, tabArea.width - 1.1f * totalTabWidth, tabArea.height));

        // The exit button sits at the right end of the tab row and is centred vertically in it.
        exitBtnRect = new Rect(
            tabArea.xMax - totalTabWidth,
            0.5f * (tabArea.yMin + tabArea.yMax - exitButton.Height),
            exitButton.Width,
            exitButton.Height);

        itemArea = backgroundArea.GetColumn1Area();

        Rect col2 = backgroundArea.GetColumn2Area();
        // nameArea is a ten-unit strip along column 2's yMax edge. statsArea is the rest of column
        // 2, less that strip, one unit and 2 pixels, then inset by four units on the left and
        // trimmed by four units at yMax.
        float nameAreaHeight = unit * 10.0f;
        nameArea = new Rect(col2.xMin, col2.yMax - nameAreaHeight, col2.width, nameAreaHeight);
        statsArea = col2;
        statsArea.yMax -= nameArea.height + unit + 2;
        statsArea.xMin += UIManager.UnitSize * 4; 
        statsArea.yMax -= UIManager.UnitSize * 4; 

        Rect sliderArea = backgroundArea.GetSliderArea();
        slider.SetDrawRect(sliderArea);

        CreateItemSlots();
    }

    /// <summary>
    /// Splits itemArea into six equal bands. Slot 0 ends at itemArea.yMax and each later slot lies
    /// directly below it in y. With itemArea from y 0 to 600, slot 0 covers 500–600 and slot 5
    /// covers 0–100. All start Free; SetupSlots sets the real states.
    /// </summary>
    private void CreateItemSlots()
    {
        itemSlots = new ItemSlot[6];

        float slotHeight = itemArea.height / 6.0f;
        float slotWidth = itemArea.width;
        float slotxOfs = itemArea.xMin;
        float slotyOfs = itemArea.yMax;

        itemSlots[0] = new ItemSlot(slotxOfs, slotyOfs, slotWidth, slotHeight);
        itemSlots[0].SetState(ItemSlotState.Free, slotFree);

        slotyOfs -= slotHeight;
        itemSlots[1] = new ItemSlot(slotxOfs, slotyOfs, slotWidth, slotHeight);
        itemSlots[1].SetState(ItemSlotState.Free, slotFree);

        slotyOfs -= slotHeight;
        itemSlots[2] = new ItemSlot(slotxOfs, slotyOfs, slotWidth, slotHeight);
        itemSlots[2].SetState(ItemSlotState.Free, slotFree);

        slotyOfs -= slotHeight;
        itemSlots[3] = new ItemSlot(slotxOfs, slotyOfs, slotWidth, slotHeight);
        itemSlots[3].SetState(ItemSlotState.Free, slotFree);

        slotyOfs -= slotHeight;
        itemSlots[4] = new ItemSlot(slotxOfs, slotyOfs, slotWidth, slotHeight);
        itemSlots[4].SetState(ItemSlotState.Free, slotFree);

        slotyOfs -= slotHeight;
        itemSlots[5] = new ItemSlot(slotxOfs, slotyOfs, slotWidth, slotHeight);
        itemSlots[5].SetState(ItemSlotState.Free, slotFree);
    }

    /// <summary>
    /// Collects owned assets from each PlayerProfile list, skipping entries of the wrong asset
    /// type. Items and upgrades must also have canEquip set.
    /// </summary>
    private void SetupEquipOptions()
    {
        List<EquipOptionAsset> tmp = new List<EquipOptionAsset>();

        // Weapons
        for (int i = 0; i < PlayerProfile.Weapons.Length; i++)
        {
            WeaponOptionAsset wPrefab = PlayerProfile.Weapons[i] as WeaponOptionAsset;
            if (wPrefab != null && PlayerProgress.IsAcquired(wPrefab.Hash, true))
            {
                tmp.Add(wPrefab);
            }
        }

        // Items
        for (int i = 0; i < PlayerProfile.Items.Length; i++)
        {
            ItemOptionAsset temp = PlayerProfile.Items[i] as ItemOptionAsset;
            if (temp != null && temp.Option.canEquip && PlayerProgress.IsAcquired(temp.Hash, false))
            {
                tmp.Add(temp);
            }
        }

        // Character
        for (int i = 0; i < PlayerProfile.Characters.Length; i++)
        {
            CharacterOptionAsset cPrefab = PlayerProfile.Characters[i] as CharacterOptionAsset;
            if (cPrefab != null && PlayerProgress.IsAcquired(cPrefab.Hash, true))
            {
                tmp.Add(cPrefab);
            }
        }

        // Rewards
        for (int i = 0; i < PlayerProfile.Rewards.Length; i++)
        {
            RewardOptionAsset rPrefab = PlayerProfile.Rewards[i] as RewardOptionAsset;
            if (rPrefab != null && PlayerProgress.IsAcquired(rPrefab.Hash, false))
            {
                tmp.Add(rPrefab);
            }
        }

        // Upgrades
        for (int i = 0; i < PlayerProfile.Upgrades.Length; i++)
        {
            UpgradeOptionAsset uPrefab = PlayerProfile.Upgrades[i] as UpgradeOptionAsset;
            if (uPrefab != null && uPrefab.Option.canEquip && PlayerProgress.IsAcquired(uPrefab.Hash, true))
            {
                tmp.Add(uPrefab);
            }
        }

        // Because slides, slot indices and loadout lookups all use positions in this array,
        // rebuilding it shifts them whenever ownership changes.
        equipOptions = tmp.ToArray();
    }

    /// <summary>
    /// Turns each two-character backslash-n sequence into a real line break.
    /// </summary>
    private string ReplaceLineBreaks(string text)
    {
        return text.Replace(@"\n", "\n");
    }

    /// <summary>
    /// Switches to a tab's category and slots. The slider then jumps to slot 0's item when slot 0
    /// is unlocked.
    /// </summary>
    private void SetTab(EquipSlotType tabType)
    {
        // Set for the whole switch, so the slider callbacks fired by SwitchCategory and
        // SlideToSlotItem don't count as user choices.
        tabTransition = true;
        SwitchCategory(tabType);
        SetupSlots(tabType);

        // Slide changes regardless if slots are locked
        if (itemSlots[0].state != ItemSlotState.Locked)
        {
            SlideToSlotItem(0, true);
        }
        tabTransition = false;
    }

    /// <summary>
    /// startIndex is the equipOptions index to prefer. The nearest matching slide is chosen.
    /// </summary>
    private void SwitchCategory(EquipSlotType activeType, int startIndex = 0)
    {
        activeFilter = activeType;
        RefreshAvailableSlides(startIndex);
    }

    /// <summary>
    /// Rebuilds the slides from equipOptions, keeps only those of activeFilter, and picks the slide
    /// closest to selectedIndex. With no matching slides the slider is switched off.
    /// </summary>
    private void RefreshAvailableSlides(int selectedIndex)
    {
        slider.SetupSlides(GetTextureArray());

        int[] slideFilters = GetFilterArray();
        slider.SetActiveSlides(slideFilters);

        // Character, reward and upgrade slides get a splitter 16 units wider than the plain
        // splitter texture.
        if (activeFilter == EquipSlotType.Upgrade || activeFilter == EquipSlotType.Character
          || activeFilter == EquipSlotType.Reward)
        {
            slider.SplitterWidth = slider.splitterTexture.Width + UIManager.UnitSize * 16;
        }
        else
        {
            slider.SplitterWidth = slider.splitterTexture.Width;
        }

        if (slider.ActiveSlideCount > 0)
        {
            slider.SetActive(true, true);
            // nearest is itself an equipOptions index, not a position in slideFilters.
            int nearest = GetClosestIndex(slideFilters, selectedIndex);
            if (nearest != -1)
            {
                slider.ChangeSlide(nearest, true);
            }
            else
            {
                // No matching values found, select first on list
                slider.ChangeSlide(0, true);
            }
        }
        else
        {
            slider.SetActive(false, false);
        }
    }

    /// <summary>
    /// Returns the entry of indexArray with the smallest distance to preferredIndex. Because of the
    /// strict comparison the first entry wins a tie. For [2, 5, 9] and preferred 7, 5 and 9 are
    /// both 2 away, so 5 is returned. An empty array gives -1.
    /// </summary>
    private int GetClosestIndex(int[] indexArray, int preferredIndex)
    {
        int nearestIndex = -1;
        int closest = int.MaxValue;

        for (int i = 0; i < indexArray.Length; i++)
        {
            int distance = Mathf.Abs(indexArray[i] - preferredIndex);
            if (distance < closest)
            {
                closest = distance;
                nearestIndex = indexArray[i];
            }
        }

        return nearestIndex;
    }

    /// <summary>
    /// One texture per option in equipOptions order, so slide i always shows equipOptions[i].
    /// </summary>
    private UITexture[] GetTextureArray()
    {
        List<UITexture> textureArray = new List<UITexture>();
        for (int i = 0; i < equipOptions.Length; i++)
        {
            EquipOptionAsset tmp = equipOptions[i];
            textureArray.Add(tmp.Option.uiTexture);
        }

        return textureArray.ToArray();
    }

    /// <summary>
    /// Also stores the result in activeSlides. For options [weapon, item, weapon] and the weapon
    /// filter the result is [0, 2].
    /// </summary>
    private int[] GetFilterArray()
    {
        List<int> typeIndexes = new List<int>();
        for (int i = 0; i < equipOptions.Length; i++)
        {
            if (equipOptions[i].Option.type == activeFilter)
            {
                typeIndexes.Add(i);
            }
        }

        activeSlides = typeIndexes.ToArray();
        return activeSlides;
    }

    /// <summary>
    /// Rebuilds the six slots for a category. It reads the slot count and the equipped hashes from
    /// the loadout, locks every slot past the count, clears all slots, then places each equipped
    /// hash in the slot at the same position.
    /// </summary>
    private void SetupSlots(EquipSlotType slotType)
    {
        int slotCount = 0;
        int[] equipped;

        switch (slotType)
        {
            case EquipSlotType.Weapon:
                // The license's acquired count is the number of unlocked slots, for example 2
                // gives slots 0–1 Free and 2–5 Locked.
                slotCount = PlayerProgress.GetAcquired(WeaponSlotLicense.Hash, false);
                equipped = SafeVariable.ToStandardArray(PlayerProgress.Loadout.Weapons);
                break;
            case EquipSlotType.Item:
                slotCount = PlayerProgress.GetAcquired(ItemSlotLicense.Hash, false);
                equipped = SafeVariable.ToStandardArray(PlayerProgress.Loadout.Items);
                break;
            case EquipSlotType.Character:
                slotCount = 1;
                // The character loadout is one value, wrapped in an array so the shared loop below
                // can handle it.
                equipped = new int[] { PlayerProgress.Loadout.Character.Value };
                // currentCharacter is set before the loop calls SetSlotItem, so placing the saved
                // character is not counted as a change.
                currentCharacter = GetEquipIndex(equipped[0]);
                break;
            case EquipSlotType.Reward:
                slotCount = PlayerProgress.GetAcquired(StatSlotLicense.Hash, false);
                equipped = SafeVariable.ToStandardArray(PlayerProgress.Loadout.Rewards);
                break;
            case EquipSlotType.Upgrade:
                slotCount = PlayerProgress.GetAcquired(StatSlotLicense.Hash, false);
                equipped = SafeVariable.ToStandardArray(PlayerProgress.Loadout.Upgrades);
                break;
            default:
                UnityHelper.Crash("SetupSlots called with unhandled EquipSlotType " + slotType);
                return;
        }

        // Every slot is cleared here, including locked ones, so no equipIndex from the previous
        // tab remains.
        for (int i = 0; i < itemSlots.Length; i++)
        {
            if (i < slotCount)
            {
                itemSlots[i].SetState(ItemSlotState.Free, slotFree);
            }
            else
            {
                itemSlots[i].SetState(ItemSlotState.Locked, slotLocked);
            }

            itemSlots[i].equipIndex = -1;
        }

        // No slot stays selected after a rebuild; callers such as ChangeTab pick a slot again.
        SetActiveSlot(-1);

        // A hash with no matching option leaves its slot Free but keeps its position. Each
        // placement goes through SetSlotItem, which also rewrites the loadout.
        for (int i = 0; i < equipped.Length && i < itemSlots.Length; i++)
        {
            int index = GetEquipIndex(equipped[i]);
            if (index > -1)
            {
                SetSlotItem(i, index);
            }
        }
    }

    /// <summary>
    /// Moves the slider to the item in a slot, if the slot holds one, and always resets the upgrade
    /// list scroll.
    /// </summary>
    private void SlideToSlotItem(int slotIndex, bool animate)
    {
        // Invalid slot selected
        if (slotIndex < 0 || slotIndex >= itemSlots.Length)
        {
            return;
        }

        ItemSlot targetSlot = itemSlots[slotIndex];
        if (targetSlot.equipIndex != -1)
        {
            slider.ChangeSlide(targetSlot.equipIndex, animate);
        }

        // The upgrade list height and scroll belong to the previously shown weapon, so they are
        // reset even when the slide does not move.
        ResetUpgradeScroll();
    }

    /// <summary>
    /// -1 clears the selection. A locked slot leaves the current selection unchanged, and an index
    /// past the end is ignored.
    /// </summary>
    private void SetActiveSlot(int slotIndex)
    {
        if (slotIndex >= itemSlots.Length)
        {
            return;
        }

        if (slotIndex < 0)
        {
            activeSlot = -1;
            return;
        }

        ItemSlot tmpSlot = itemSlots[slotIndex];
        if (tmpSlot.state != ItemSlotState.Locked)
        {
            activeSlot = slotIndex;
        }
    }

    /// <summary>
    /// Equips equipOptions[equipIndex] into a slot. It does nothing when the slot is -1, the index
    /// is out of range, the option is not of the active category, the option already sits in any
    /// slot, or the slot is locked.
    /// </summary>
    private void SetSlotItem(int slotIndex, int equipIndex)
    {
        if (slotIndex == -1)
        {
            return; // Selected item was dragged off
        }

        // Check equip index selected
        if (equipIndex < 0 || equipIndex >= equipOptions.Length)
        {
            return;
        }

        EquipOptionAsset tmpEquip = equipOptions[equipIndex];
        if (tmpEquip.Option.type != activeFilter)
        {
            return;
        }

        // Already equipped
        foreach (ItemSlot slot in itemSlots)
        {
            if (slot.equipIndex == equipIndex)
            {
                return;
            }
        }

        ItemSlot tmpSlot = itemSlots[slotIndex];
        if (tmpSlot.state == ItemSlotState.Locked)
        {
            return;
        }

        // Set the values
        tmpSlot.SetState(ItemSlotState.Occupied, slotOccupied);
        // The slot shows the option's texture and its translated short name, which SetItem
        // upper-cases.
        tmpSlot.SetItem(tmpEquip.Option.uiTexture, tmpEquip.Option.translatedName());

        // Set character specific data

        if (activeFilter == EquipSlotType.Character)
        {
            // A new character starts the large image load through Update.
            SetPreviewImageInfo(tmpEquip);
        }

        // Save the values
        tmpSlot.equipIndex = equipIndex;

        // Check if character changed
        if (activeFilter == EquipSlotType.Character && currentCharacter != equipIndex)
        {
            currentCharacter = equipIndex;
            tabSlotsChanged = true;
        }

        // The flag is used once. Only an equip started by the equip button marks the tab as
        // changed here.
        if (removeButtonPressed)
        {
            removeButtonPressed = false;
            tabSlotsChanged = true;
        }

        // The loadout is rewritten from the slots right away, so it always matches what the slots
        // show.
        UpdateInventory(activeFilter);
    }

    /// <summary>
    /// Clearing the Atlas hides the old preview until the new image arrives.
    /// </summary>
    private void SetPreviewImageInfo(EquipOptionAsset info)
    {
        activeInfo = info;
        pendingFileRequest = true;
        charPreviewTexture.Atlas = null;
    }

    #region Update

    /// <summary>
    /// Update some other stuffs, load textures and stuff
    /// </summary>
    protected override void Update()	// Called every frame
    {
        // When a load has finished, the texture is shown at a quarter of its pixel size times the
        // unit: a 512-pixel-wide image with unit 2 gives width 256.
        if (streamingTexture.Update())	// Character texture is ready
        {
            int unit = UIManager.UnitSize;
            charPreviewTexture.Atlas = streamingTexture.Texture;
            charPreviewTexture.Width = (streamingTexture.Texture.width * unit) / 4;
            charPreviewTexture.Height = (streamingTexture.Texture.height * unit) / 4;
        }
        else if (pendingFileRequest && !slider.IsTransitioning()) // Start loading texture if no loading in progress
        {
            // A load starts only while the slider is not moving. A request made during a slide
            // waits in pendingFileRequest and loads the final character once.
            streamingTexture.Load("LargeItemImages/" + activeInfo.Option.largeImage + ".png");
            pendingFileRequest = false;
        }

        // base.Update still runs when drawing is skipped.
        if (CurrentGUIState != GUIState.Disabled)	// Don't draw GUI if it is disabled
        {
            Draw();
        }

        base.Update();
    }

    #endregion

    #region Draw

    /// <summary>
    /// Draws one frame in layers: background areas, slots or preview, item details or upgrade list,
    /// slide highlight and slider, foreground columns, tabs, status bar, exit button.
    /// </summary>
    private void Draw()
    {
        // Update GUI alpha if not animate
        if (CurrentGUIState == GUIState.Active && guiColor.a != 255)
        {
            // In the Active state the alpha is forced to full, which covers an animation that
            // stopped short of 255.
            UpdateGUIAlpha(1.0f);
        }

        // Column B of the background is drawn only on the character tab.
        backgroundArea.drawColumnB = activeFilter == EquipSlotType.Character;
        backgroundArea.Draw(this, guiColor);

        // The character tab shows the preview in column 1 instead of slots.
        if (activeFilter == EquipSlotType.Character)
        {
            DrawCharacterSlot();
        }
        else
        {
            DrawActiveSlot();
            DrawItemSlots();
        }

        // if we are in this state and the user selects an item which cant be upgraded we need to abort it.
        if (UpgradeMode && !canUpgrade())
        {
            UpgradeMode = false;
        }


        // Upgrade mode replaces the name, details and buttons with the upgrade list.
        if (UpgradeMode)
        {
            DrawUpgradeArea();
        }
        else
        {
            DrawItemName();
            DrawItemInfo();
            // The upgrade button is drawn only when the active slide is a weapon with upgrade
            // levels.
            DrawInventoryButtons(canUpgrade());
        }
              

        // Draw highlighted slide
        if (slider.ActiveSlideCount > 0)
        {
            // The highlight fades with the slider's transition. It is skipped at alpha 0.
            byte sideFade = slider.TransitioningFadeAlpha();
            if (sideFade > 0)
            {
                int slideIndex = slider.GetActiveSlideIndex();
                if (slideIndex > -1)
                {
                    // The wide categories get 16 extra units of width, and a quarter of that goes
                    // on each side below.
                    float extraWidth = (activeFilter == EquipSlotType.Character || activeFilter == EquipSlotType.Currency || activeFilter == EquipSlotType.Upgrade || activeFilter == EquipSlotType.Reward) ? UIManager.UnitSize * 16 : 0;
                    int unit = UIManager.UnitSize;

                    Rect highlightArea = slider.GetSlideAreas()[slideIndex];
                    bool useUnitAreaCalc = true;
                    if (activeFilter == EquipSlotType.Character || activeFilter == EquipSlotType.Currency || activeFilter == EquipSlotType.Upgrade || activeFilter == EquipSlotType.Reward)
                    {
                        useUnitAreaCalc = false;
                    }

                    // The highlight grows by ten units on every side, plus extraWidth / 4 on the
                    // left and the right. With unit 2 and no extra width, a 100×100 slide gives a
                    // 140×140 area.
                    highlightArea.xMax += unit * 10 + extraWidth / 4;
                    highlightArea.yMax += unit * 10;
                    
                    highlightArea.xMin -= unit * 10 + extraWidth / 4;
                    highlightArea.yMin -= unit * 10;

                    // The height is then fitted to the texture's aspect at the area's width. A
                    // 140-wide area with a 70×100 texture gives scale 2 and needed height 200, so
                    // yOfs is -60 and the area grows 30 at each end.
                    float sliceWidth = 1.0f;
                    float yOfs = 0.0f;
                    if (useUnitAreaCalc)
                    {
                        sliceWidth = highlightArea.width / sliderItemHighlight_large.Width;
                        yOfs = highlightArea.height - sliderItemHighlight_large.Height * sliceWidth;
                    }
                    else
                    {
                        sliceWidth = highlightArea.width / sliderItemHighlight.Width;
                        yOfs = highlightArea.height - sliderItemHighlight.Height * sliceWidth;
                    }

                    highlightArea.yMin += yOfs / 2;
                    highlightArea.yMax -= yOfs / 2;

                    // With hint navigation on the tab row, the slide highlight is hidden.
                    if (!GUINavigator.UsingHint || activeVertElement != TabButtonsVIndex)
                    {
                        // The slider fade is scaled by the GUI alpha: fade 255 and GUI alpha 255
                        // give 255·255/256, which is 254.
                        Color32 color = new Color32((byte)guiColor.r, (byte)guiColor.g, 
                            (byte)guiColor.b, (byte)(sideFade * guiColor.a / 256));

                        if (useUnitAreaCalc)
                        {
                            DrawTexture(sliderItemHighlight_large, highlightArea, color);
                        }
                        else
                        {
                            DrawTexture(sliderItemHighlight, highlightArea, color);
                        }
                    }
                }
            }

            // Drawn after the highlight, so the slides appear on top of it.
            slider.Draw();
        }

        // Drawn after the slider, so the foreground columns cover anything the slider draws
        // outside its own horizontal span.
        DrawForeground();

        tabController.Draw(guiColor);
        statusBar.Draw(guiColor);

        DrawExitButton();
    }

    /// <summary>
    /// Redraws the background pieces left and right of the slider. Each column takes the matching
    /// horizontal share of the atlas sub-rectangle. The full-screen Background is drawn with UV
    /// ranges cut at the same screen x.
    /// </summary>
    private void DrawForeground()
    {
        UIManager ui = UIManager.Instance();
        UITexture background = backgroundArea.background;
        Rect rect = backgroundArea.GetBackgroundArea();

        Rect leftColumn = rect;
        leftColumn.xMax = backgroundArea.GetSliderArea().xMin;
        // The crop fractions are the column's margins inside the background area. For an area
        // 0–1000 with the slider starting at 300, the left column has cropLeft 0 and cropRight
        // 0.7, keeping the left 30% of the texture rectangle.
        float cropLeft = (leftColumn.xMin - rect.xMin) / (float)rect.width;
        float cropRight = (rect.xMax - leftColumn.xMax) / (float)rect.width;

        Rect leftTextureRect = background.Rectangle;
        float texFactor = leftTextureRect.xMax - leftTextureRect.xMin;
        leftTextureRect.xMin = leftTextureRect.xMin + texFactor * cropLeft;
        leftTextureRect.xMax = leftTextureRect.xMax - texFactor * cropRight;

        Rect rightColumn = rect;
        rightColumn.xMin = backgroundArea.GetSliderArea().xMax;
        cropLeft = (rightColumn.xMin - rect.xMin) / (float)rect.width;
        cropRight = (rect.xMax - rightColumn.xMax) / (float)rect.width;

        Rect rightTextureRect = background.Rectangle;
        texFactor = rightTextureRect.xMax - rightTextureRect.xMin;
        rightTextureRect.xMin = rightTextureRect.xMin + texFactor * cropLeft;
        rightTextureRect.xMax = rightTextureRect.xMax - texFactor * cropRight;

        // UV range for the screen-wide Background: a left column ending at 300 on a 1000-wide
        // screen uses u from 0 to 0.3.
        float cropFactor = leftColumn.xMax / UIManager.Width;
        Rect whiteRect = new Rect(0, 0, 1, 1);
        whiteRect.xMax = whiteRect.xMin + (whiteRect.xMax - whiteRect.xMin) * cropFactor;

        if (guiColor.a != 0)
        {
            // Each quad is given by a corner, a width vector and a height vector, plus a UV
            // rectangle. These Background quads use plain white and are only skipped when the GUI
            // is fully transparent.
            ui.DrawQuad(Background, new Vector3(0, 0), new Vector3(leftColumn.xMax, 0),
                new Vector3(0, UIManager.Height), whiteRect, UIColor.White);
        }

        // The right Background quad uses u from the slider's right edge / screen width up to 1.
        cropFactor = (rightColumn.xMin) / UIManager.Width;
        whiteRect = new Rect(0, 0, 1, 1);
        whiteRect.xMin = whiteRect.xMin + (whiteRect.xMax - whiteRect.xMin) * cropFactor;

        if (guiColor.a != 0)
        {
            ui.DrawQuad(Background, new Vector3(rightColumn.xMin, 0), new Vector3(UIManager.Width - rightColumn.xMin, 0),
                new Vector3(0, UIManager.Height), whiteRect, UIColor.White);
        }

        // The atlas columns use guiColor, so they fade with the screen.
        ui.DrawQuad(background.Atlas, new Vector3(leftColumn.xMin, leftColumn.yMin),
            new Vector3(leftColumn.width, 0), new Vector3(0, leftColumn.height), leftTextureRect, guiColor);

        ui.DrawQuad(background.Atlas, new Vector3(rightColumn.xMin, rightColumn.yMin),
            new Vector3(rightColumn.width, 0), new Vector3(0, rightColumn.height), rightTextureRect, guiColor);
    }

    /// <summary>
    /// Draws the highlight over the selected slot's full area. It draws nothing when no slot is
    /// selected.
    /// </summary>
    private void DrawActiveSlot()
    {
        if (activeSlot < 0)
        {
            return;
        }

        ItemSlot slot = itemSlots[activeSlot];
        DrawTexture(slotHighlight, new Rect(slot.fullArea.xMin, slot.fullArea.yMin, 
            slot.fullArea.width, slot.fullArea.height), guiColor);
    }

    /// <summary>
    /// When true, Draw shows the upgrade list and HandleInput offers clicks to HandleUpgradeInput
    /// first. Draw turns it off when the active slide can't be upgraded, and SlideChanged turns it
    /// off on the weapon tab.
    /// </summary>
    public bool UpgradeMode;

    /// <summary>
    /// upgradeContentScrollOfs is the list scroll, clamped while drawing. upgradeContentRect is the
    /// list's visible area, where touches can start a scroll. availableUpgradeRect is the next
    /// level's cell, the only clickable one.
    /// </summary>
    private float upgradeContentScrollOfs;
    private Rect upgradeContentRect;
    private Rect availableUpgradeRect;
    private TouchScroll touchScroll = new TouchScroll();

    /// <summary>
    /// Tries to buy the next upgrade level of the active weapon. It stops if the weapon is maxed or
    /// the player level is too low. It lists missing cost materials in a popup, or else asks for
    /// confirmation and, on yes, raises the level, spends each cost and saves item progress.
    /// </summary>
    private void OnUpgradeClick()
    {

        int activeItem = slider.GetActiveSlideIndex();
        if (activeItem == -1)
        {
            return;
        }
         
        // This local hides the field of the same name.
        WeaponOptionAsset activeInfo = equipOptions[activeItem] as WeaponOptionAsset;

        if (activeInfo == null || activeInfo.Stats.UpgradeLevels == null)
        {
            return;
        }
        // The stored upgrade level is how many levels are applied, so it is also the index of the
        // next one: level 2 means entries 0 and 1 are applied and entry 2 is next.
        int nextLevel = PlayerProgress.GetWeaponUpgradeLevel(activeInfo.Hash);
        
        if (nextLevel >= activeInfo.Stats.UpgradeLevels.Length)
        {
            return;
        }

        // dev killswitch
        bool devkill = false;

        // do we have enough XP?
        bool canafford = true;

        // currenly viewing next level upgrade
        WeaponOptionAsset.WeaponStats.UpgradeLevel upgrade = activeInfo.Stats.UpgradeLevels[nextLevel];

        // make sure the user is even this level
        if (PlayerProgress.GetPlayerLevel() < upgrade.RequiredPlayerLevel)
        {
            // level too low
            return;
        }

        // check if we can afford it
        
        devkill = false;
        // failedUpgradeMaterials holds one upper-cased name per missing cost. fails counts those
        // costs.
        string failedUpgradeMaterials = "";
        string message = "";
        int fails = 0;
        MenuLocalized se = MenuLocalized.Instance;
        for (int i = 0; i < upgrade.UpgradeCost.Length; i++)
        {
            string displayName = string.Empty;
            // different item types have their own naming.
            int itemHash = upgrade.UpgradeCost[i].License.Hash;
            // Currency costs read "amount X currency word". Any other cost reads "full asset name
            // X amount", or stays empty if no asset has that hash.
            if (itemHash == Store.Instance.Diamond.Hash)
            {
                displayName = upgrade.UpgradeCost[i].Amount + " X " + se._Gold;
            }
            else if (itemHash == Store.Instance.Gold.Hash)
            {
                displayName = upgrade.UpgradeCost[i].Amount + " X " + se._Cash;
            }
            else
            {
                // any other upgrades are upgrades
                EquipOptionAsset upgradeMaterialAsset = EquipOptionAsset.Get(itemHash);
                if (upgradeMaterialAsset != null)
                {
                    displayName = upgradeMaterialAsset.Option.translatedFullName() + " X " + upgrade.UpgradeCost[i].Amount;
                }
            }
            displayName = displayName.ToUpper();
            
            // check if player has enough for the selected item
            if (PlayerProgress.GetAcquired(upgrade.UpgradeCost[i].License.Hash) < upgrade.UpgradeCost[i].Amount)
            {
                // After the second missing cost the loop stops, so the popup names at most two
                // materials.
                failedUpgradeMaterials += displayName + "\n";
                if(++fails == 2)
                {
                    break;
                }
            }

            // generate string which states what upgrade cost will be used
            if (message.Length > 0)
            {
                message += ", " + displayName;
            }
            else
            {
                message = displayName;
            }
        }

        // give feedback about which item are needed if the user doesnt have them.
        if (fails != 0)
        {
            // A popup with one OK button and the missing list; nothing is spent.
            GenericPopupContent materialsPrompt = new GenericPopupContent(1);
            materialsPrompt.buttonsText[0] = se.Get(MenuLocalizedID.Ok).ToUpper();
            materialsPrompt.buttonsResponses[0] = POPUP_RESPONSE_OK;
            materialsPrompt.message = se.Get(MenuLocalizedID.Equipment_MissingUpgrades).ToUpper() + "\n" + failedUpgradeMaterials.ToUpper();
            materialsPrompt.caption = se.Get(MenuLocalizedID.Equipment_CannotUpgrade).ToUpper();
            GenericPopup.Instance.EnqueuePopup(materialsPrompt);

            // dont remove anything if we didnt have enough.
            canafford = false;
            return;
        }

        // yes reponse will be sent if user click yes button for the popup
        GenericPopupContent upgradePrompt = new GenericPopupContent(2);
        // Two buttons. Yes and No are told apart by the response value in the callback.
        upgradePrompt.buttonsText[0] = se.Get(MenuLocalizedID.Yes).ToUpper();
        upgradePrompt.buttonsResponses[0] = POPUP_RESPONSE_YES;
        upgradePrompt.buttonsText[1] = se.Get(MenuLocalizedID.No).ToUpper();
        upgradePrompt.buttonsResponses[1] = POPUP_RESPONSE_NO;
        upgradePrompt.caption = se.Get(MenuLocalizedID.Upgrade).ToUpper();
        upgradePrompt.message = se.Get(MenuLocalizedID.ProceedWithUpgrade).ToUpper();

        // add dev killswitch notice to message
        if (devkill)
        {
            upgradePrompt.message = "UPGRADE ANYWAY?\n(DEV-CHEATS ENABLED)";
        }

        // Runs when the popup is answered. It uses activeInfo, nextLevel and upgrade as they were
        // at click time, so that level is applied even if the selection changed meanwhile.
        upgradePrompt.callback = delegate(int response)
        {
            // user does not want to advance
            if (response != POPUP_RESPONSE_YES)
            {
                return;
            }

            // upgrade weapon to nextLevel
            PlayerProgress.SetWeaponUpgradeLevel(activeInfo.Hash, nextLevel + 1);

            // remove required amounts from inventory
            if (canafford)
            {
                for (int i = 0; i < upgrade.UpgradeCost.Length; i++)
                {
                    // Each cost entry is consumed in full.
                    PlayerProgress.UseConsumable(upgrade.UpgradeCost[i].License.Hash, upgrade.UpgradeCost[i].Amount);
                }
            }

            // save state 
            PlayerProgress.SaveSettings(false, PlayerProgress.ProgressArea.Items);
        };

        // show actual popup
        GenericPopup.Instance.EnqueuePopup(upgradePrompt);

    }

    /// <summary>
    /// Returns true when a click was used up: on the upgrade exit rectangle, or anywhere in column
    /// 2, where only the next level's cell does something. Otherwise it feeds touches to the list
    /// scroll and returns false, so HandleInput keeps processing.
    /// </summary>
    private bool HandleUpgradeInput()
    {
        // handle input for buttons
        if (GUINavigator.GotClick())
        {
            // weaponUpgradeExitRect and availableUpgradeRect are set by DrawUpgradeArea, so hits
            // are tested against the last drawn frame.
            Vector2 pos = GUINavigator.ToUIManagerPosition(GUINavigator.GetClickPos());
            // check if in exit area
            if(weaponUpgradeExitRect.Contains(pos))
            {
                UpgradeMode = false;
                return true;
            }
            // only check everything else if inside col2 we valid for other things.
            if (backgroundArea.GetColumn2Area().Contains(pos))
            {
                // check if we are in upgrade area
                if (availableUpgradeRect.Contains(pos))
                {
                    OnUpgradeClick();
                }
                return true;
            }
        }


        // handle inputs that scrolls upgrade list view.
        foreach (Touch t in Input.touches)
        {
            Vector2 position = GUINavigator.ToUIManagerPosition(t.position);

            switch (t.phase)
            {
                case TouchPhase.Began:
                    // A scroll can only start inside the list area, and only one finger scrolls at
                    // a time.
                    if (!touchScroll.IsScrolling() && upgradeContentRect.Contains(position))
                    {
                        touchScroll.StartScroll(t.fingerId, position);
                    }
                    break;
                case TouchPhase.Moved:
                case TouchPhase.Stationary:
                    // The scroll delta is added without limits here; DrawUpgradeArea clamps the
                    // offset when it draws.
                    upgradeContentScrollOfs += touchScroll.UpdateScroll(t.fingerId, position);
                    break;
                default:
                    // Ended or cancelled touches stop the scroll for that finger.
                    touchScroll.StopScroll(t.fingerId, position);
                    break;
            }
        }
        // The swipe delta keeps the list moving after release.
        upgradeContentScrollOfs += touchScroll.GetSwipeDelta();
        return false;
    }

    /// <summary>
    /// Writes the outputs only when a differs from b, so a series of calls leaves the last
    /// differing stat. org stays null when none differ. a 10 and b 12 give org "10", mod "+2" and
    /// name "&lt;name&gt; +2&lt;postfix&gt;"; b 8 gives mod "-2".
    /// </summary>
    private static void CompareStatsMkText(ref string org, ref string mod, ref string name_, int a, int b, string name, string postfix = "")
    {
        if(a == b)
        {
            return;
        }
        org = a.ToString();
        if (b > a)
        {
            mod = "+" + (b - a).ToString();
        }
        else
        {
            mod = (b - a).ToString();
        }
        name_ = name + " " + mod + postfix;
    }

    /// <summary>
    /// -1 marks the content height as unmeasured. A new TouchScroll drops any scroll or swipe in
    /// progress.
    /// </summary>
    private void ResetUpgradeScroll()
    {
        upgradeContentHeight = -1;
        upgradeContentScrollOfs = 0;
        touchScroll = new TouchScroll();
    }
    /// <summary>
    /// Measures for the active slide.
    /// </summary>
    private float MeasureUpgradeAreas()
    {
        return MeasureUpgradeAreas(slider.GetActiveSlideIndex());
    }

    /// <summary>
    /// Scratch stats reused each frame. tmpStats0 holds the stats before an upgrade and tmpStats1
    /// the stats after it.
    /// </summary>
    private WeaponOptionAsset.WeaponStats tmpStats0 = new WeaponOptionAsset.WeaponStats();
    private WeaponOptionAsset.WeaponStats tmpStats1 = new WeaponOptionAsset.WeaponStats();
   
    private float upgradeContentHeight = -1;
    /// <summary>
    /// Sums the height of the upgrade list into upgradeContentHeight and returns the start offset
    /// of the last level that is neither applied nor locked (0 if none). Applied or locked levels
    /// take one cell height; others take a taller cell sized by their cost count. It returns 0 for
    /// no slide or a non-weapon.
    /// </summary>
    private float MeasureUpgradeAreas(int index)
    {
        // return nothing if weapon could not be retrieved.
        if (index == -1) return 0;
        WeaponOptionAsset weapon = equipOptions[index] as WeaponOptionAsset;
        if (weapon == null) return 0;
        
        // setup measurement
        float unit = UIManager.UnitSize;
        float cellUnitHeight = upgradeAvailable.Height + 2 * unit;
        float upgradeCellpadding = unit;
        float upgradeCellpaddingDraw = cellUnitHeight - upgradeCellpadding;
        int playerLevel = PlayerProgress.GetPlayerLevel();
        int weaponUpgradeLevel = PlayerProgress.GetWeaponUpgradeLevel(weapon.Hash);
        var upgradeLevels = weapon.Stats.UpgradeLevels;
        float upgradeCostTextHeight = 10 * unit / 2;
        float costResourcePadding = upgradeCostTextHeight / 4;
        // iterate through upgrades and acument ehight
        float acc = costResourcePadding;
        float spawnYOfs = 0;
        for (int i = 0; i < upgradeLevels.Length; i++)
        {
            var curUpgrade = upgradeLevels[i];
            // Here a level counts as locked only when it needs a higher player level than the
            // current one.
            bool locked = curUpgrade.RequiredPlayerLevel > playerLevel;
            if (i < weaponUpgradeLevel || locked)
            {
                acc += cellUnitHeight;               
            }
            else
            {
                // info cell
                int costResourceAmount = curUpgrade.UpgradeCost.Length - 1;
                // The cost count minus one, then minus one again, times the line height, never
                // below 0. Three costs give 10·1 = 10 extra, so with the values above that cell
                // adds 22 + 10 + 2.5 = 34.5.
                float costResourceAdd = Mathf.Max(0, upgradeCostTextHeight * (costResourceAmount - 1));
                float upgradeAddedArea = upgradeCellpaddingDraw + costResourceAdd + costResourcePadding;
                spawnYOfs = acc;
                acc += upgradeAddedArea;
            }
        }
        upgradeContentHeight = acc;
        return spawnYOfs;
    }

    /// <summary>
    /// Draws the active weapon's upgrade list in column 2: a name strip with the exit button, then
    /// one cell per level. Each cell has its state, its costs or an applied label, and the stat
    /// change from the previous level. Everything scrolls and is clipped to the list area.
    /// </summary>
    private void DrawUpgradeArea()
    {
        MenuLocalized ml = MenuLocalized.Instance;
        int index = slider.GetActiveSlideIndex();
        // return nothing if index was -1
        if (index == -1)
        {
            // Without a weapon the scroll is reset and nothing is drawn. Clipping has not started
            // yet, so returning here is fine.
            ResetUpgradeScroll();
            return;
        }

        // weapon was not found in asset list so cancel call
        WeaponOptionAsset weapon = equipOptions[index] as WeaponOptionAsset;
        if (weapon == null)
        {
            ResetUpgradeScroll();
            return;
        }
        
        // generate column.
        Rect c2 = backgroundArea.GetColumn2Area();
        float unit = UIManager.UnitSize;
        float xOfs = c2.xMin + unit;
        float xEnd = c2.xMax - unit;
        float nameBackgroundWidth = xEnd - xOfs;
        // The name strip is as wide as the column less a unit each side, with height kept in the
        // texture's aspect: a 400×50 texture in 200 width gives height 25.
        float nameBackgroundHeight = nameBackground.Height * nameBackgroundWidth / nameBackground.Width;
        Rect weaponNameRect = new Rect(xOfs, c2.yMax - nameBackgroundHeight - unit, xEnd - xOfs, nameBackgroundHeight);
        // Exit button rectangle used by HandleUpgradeInput: right-aligned in the strip, two units
        // in from the end and 1.5 units below its top.
        weaponUpgradeExitRect = new Rect(xEnd - 2 * unit - upgradeExitButton.Width, weaponNameRect.yMin + 1.5f * unit, upgradeExitButton.Width, upgradeExitButton.Height);
        DrawTexture(nameBackground, weaponNameRect, guiColor);

        // weapon name
        DrawText(new Vector3(weaponNameRect.xMin + 2 * unit, weaponNameRect.yMin + 3 * unit,
            0), weapon.Option.translatedFullName().ToUpper(), new Color32(255, 255, 255, guiColor.a));

        // draw upgrade listing
        float contentTopOfs = 2 * unit;
        // List area: from the column's yMin up to the name strip, one unit narrower than the
        // strip.
        Rect upgradeArea = new Rect(xOfs, c2.yMin, xEnd - xOfs - unit, weaponNameRect.yMin - c2.yMin);
        float cellUnitHeight = upgradeAvailable.Height + 2 * unit;
        var upgradeLevels = weapon.Stats.UpgradeLevels;
        // Both scratch sets start from the base stats. Each loop pass applies one more level to
        // tmpStats1, so each cell shows one level's change.
        weapon.Stats.CopyStats(tmpStats0);
        weapon.Stats.CopyStats(tmpStats1);
        // clip anything thats beyond upgrade rect
        UIManager.Instance().ClipVerticalScroll(upgradeArea.yMin + contentTopOfs, upgradeArea.yMin, upgradeArea.yMax, upgradeArea.yMax + 1 * unit);

        // evaluate how much content extra exists
        upgradeContentRect = upgradeArea;
        // Fills upgradeContentHeight, which the scroll clamp on the next line needs. The clamp
        // range is 0 to content height minus area height: 300 of content in a 200-high area allows
        // 0–100.
        MeasureUpgradeAreas();

        // start drawing evaluated content.
        float ofs = -touchScroll.LimitScroll(ref upgradeContentScrollOfs, 0, Mathf.Max(0, upgradeContentHeight - upgradeArea.height));

        // flag used to determine if any upgrade did not meet the player level requirement
        bool atLevelBarrier = false;

        // iterate through all upgrades the selected weapon has.
        int weaponUpgradeLevel = PlayerProgress.GetWeaponUpgradeLevel(weapon.Hash);
        // The first cell sits one cell height below the list area's yMax, shifted by the scroll
        // offset. Each later cell moves further down by its own height.
        Rect drawArea = new Rect(upgradeArea.xMin, upgradeArea.yMax, upgradeArea.width, cellUnitHeight - unit);
        drawArea.y -= cellUnitHeight + ofs;
        float upgradeCostTextHeight = 5 * unit;
        for (int curBuy = 0; curBuy < upgradeLevels.Length; ++curBuy)
        {
            // current upgrade the player is looking at.
            WeaponOptionAsset.WeaponStats.UpgradeLevel curUpgrade = upgradeLevels[curBuy];
            // check if we have reached player barrrier
            if (curUpgrade.RequiredPlayerLevel > PlayerProgress.GetPlayerLevel())
            {
                // The barrier flag is never cleared, so once one level needs a higher player
                // level, every later level is drawn as locked unless already applied.
                atLevelBarrier = true;
            }

            Rect workCell = drawArea;
            // Icon box one unit in from the cell's left edge and half a unit from its yMin. Cost
            // text starts one unit to its right.
            Rect upgradeCellInternal = new Rect(workCell.xMin + unit, workCell.yMin + 0.5f * unit, upgradeLocked.Width, upgradeLocked.Height);
            // calc offset of cost text mainly x relative to upgradeCellInternal
            float costTextXOfs = upgradeCellInternal.xMax + 1 * unit;


            // calc cost upgrade screen
            int state = 1;
            if (atLevelBarrier)
            {
                state = 0;
            }
            // State 2 (applied) overrides the barrier. Otherwise the barrier gives 0 (locked), and
            // anything else is 1 (available).
            if (curBuy < weaponUpgradeLevel)
            {
                state = 2;
            }
            switch (state)
            {
                case 0: // level is not met to upgrade this item
                    {
                        drawArea.y -= cellUnitHeight;
                        break;
                    }

                case 1: // state where user can decide to upgrade
                    {
                        float upgradCostStartY = workCell.yMin + 2.5f * unit + upgradeCostTextHeight * 1;
                        for (int curCostIndex = 0; curCostIndex < curUpgrade.UpgradeCost.Length; ++curCostIndex)
                        {
                            // href to resource
                            int resourceHref = curUpgrade.UpgradeCost[curCostIndex].License.Hash;

                            // will be null if we didnt find anything and use asset named
                            string translatedResourceName = null;

                            // this string decides how the amount display is paired with gold/cash
                            string amountDrawFormat = "{0}";

                            // find matching item in loaded assets
                            if (resourceHref == Store.Instance.Gold.Hash)
                            {
                                translatedResourceName = ml._Cash;
                            }
                            else if (resourceHref == Store.Instance.Diamond.Hash)
                            {
                                translatedResourceName = ml._Gold;
                            }

                            // no navitive name was found for item, search through asset list.
                            if (translatedResourceName == null)
                            {
                                // For non-currency materials the amount shows as "needed (owned)",
                                // for example "3 (1)". Currency shows only the amount needed.
                                amountDrawFormat = "{0} ({1})";
                                // try to find asset with matching href
                                EquipOptionAsset asset = EquipOptionAsset.Get(resourceHref);

                                // a asset with name was found so it can be drawn
                                if (asset != null)
                                {
                                    translatedResourceName = asset.Option.translatedFullName();
                                }
                            }

                            // cant draw if resource name was null
                            if (translatedResourceName == null)
                            {
                                // A cost whose hash matches neither currency nor any asset is not
                                // drawn.
                                continue;
                            }
                               
                            translatedResourceName = translatedResourceName.ToUpper();

                            // calc drawpos of cost text
                            int xAllign = 0;

                            // calc column draw width
                            float drawWidth = workCell.xMax - costTextXOfs - unit * 1;

                            upgradCostStartY = workCell.yMin + 2.5f * unit + upgradeCostTextHeight * (1 - curCostIndex);
                            Vector3 offsetContent = new Vector3(costTextXOfs + xAllign * drawWidth, upgradCostStartY);
                            string displayText = translatedResourceName + ":";

                            // draw text
                            DrawTextAligned(offsetContent, displayText, 0, 0, TextAnchor.LowerLeft, new Color32(0, 0, 0, guiColor.a), 0.5f);
                            // draw amount
                            string amountText = string.Format(amountDrawFormat, curUpgrade.UpgradeCost[curCostIndex].Amount,
                                PlayerProgress.GetAcquired(curUpgrade.UpgradeCost[curCostIndex].License.Hash));
                            // The amount is right-aligned across the cost column, two units short
                            // of its width.
                            DrawTextAligned(offsetContent, amountText, (int)(drawWidth - 2 * unit), 0, TextAnchor.LowerRight,
                                new Color32(0, 0, 0, guiColor.a), 0.5f);
                        }
                        // The cell's yMin is lowered by the extra lines so the frame covers costs
                        // drawn below it. The next cell then moves down by the grown height plus a
                        // quarter line.
                        float upgradeCostBlockMargin = upgradeCostTextHeight / 4;
                        int costResourceAmount = curUpgrade.UpgradeCost.Length - 1;
                        float costResourceAdd = Mathf.Max(0, upgradeCostTextHeight * (costResourceAmount - 1));

                        // grow the work cell to fit the cost table
                        workCell.yMin -= costResourceAdd;

                        // calc offset the next element to match longest cost table
                        drawArea.y -= workCell.height + upgradeCostBlockMargin;

                        DrawTexture(upgradeAvailable, upgradeCellInternal, guiColor);

                        break;
                    }

                case 2: // state where thise upgrade was alread performed
                    {
                        // Applied and locked cells keep the fixed cell height.
                        drawArea.y -= cellUnitHeight;

                        // applied text
                        string appliedText = MenuLocalized.Instance._UpgradeApplied_Upper;

                        // market as applied
                        DrawTexture(upgradeApplied, upgradeCellInternal, guiColor);

                        DrawTexture(upgradeAppliedBackground, new Rect(costTextXOfs, upgradeCellInternal.yMin + unit, upgradeAppliedBackground.Width, upgradeAppliedBackground.Height), guiColor);
                        DrawText(new Vector3(costTextXOfs + 1.5f * unit, upgradeCellInternal.yMin + 3 * unit, 0), appliedText, new Color32(255, 255, 255, guiColor.a));
                        break;
                    }

            }
            ChallengeLocalized cl = ChallengeLocalized.Instance;
            CultureInfo cultureInfoForChallenge = cl.culture;
            MenuLocalized menuLocalized = MenuLocalized.Instance;
            CultureInfo menuCultureInfo = menuLocalized.culture;
            // calc stats between this and next upgrade
            curUpgrade.ApplyOnto(tmpStats1);
            // name keeps its placeholder only while org is null, and the text is drawn only when
            // some stat differs.
            string org = null;
            string mod = null;
            string name = "???";
            CompareStatsMkText(ref org, ref mod, ref name, tmpStats0.Damage, tmpStats1.Damage, cl._Damage.ToUpper(cultureInfoForChallenge));
            CompareStatsMkText(ref org, ref mod, ref name, tmpStats0.ReloadSpeed, tmpStats1.ReloadSpeed, menuLocalized._UpgradeReloadSpeed_Upper);
            CompareStatsMkText(ref org, ref mod, ref name, tmpStats0.RateOfFire, tmpStats1.RateOfFire, menuLocalized._RateOfFire.ToUpper(menuCultureInfo));
            CompareStatsMkText(ref org, ref mod, ref name, tmpStats0.Accuracy, tmpStats1.Accuracy, menuLocalized._Accuracy.ToUpper(menuCultureInfo));
            CompareStatsMkText(ref org, ref mod, ref name, tmpStats0.Range, tmpStats1.Range, menuLocalized._Range.ToUpper(menuCultureInfo));
            CompareStatsMkText(ref org, ref mod, ref name, tmpStats0.CriticalChance, tmpStats1.CriticalChance, menuLocalized._UpgradeCriticalChance_Upper, "%");
            CompareStatsMkText(ref org, ref mod, ref name, tmpStats0.CriticalDamage, tmpStats1.CriticalDamage, "CRITICAL DAMAGE", "%");
            CompareStatsMkText(ref org, ref mod, ref name, tmpStats0.Recoil, tmpStats1.Recoil, menuLocalized._Recoil.ToUpper(menuCultureInfo));
            CompareStatsMkText(ref org, ref mod, ref name, tmpStats0.ClipSize, tmpStats1.ClipSize, menuLocalized._ClipSize.ToUpper(menuCultureInfo));
            // The after-stats become the before-stats for the next level.
            tmpStats1.CopyStats(tmpStats0);

            // draw diff
            if (org != null)
            {
                // Only the last differing stat in the order above is drawn.
                DrawTextAligned(new Vector3((float)upgradeCellInternal.xMax + 1 * unit, (float)workCell.yMax - 7.5f * unit, 0), name, 0, 0, TextAnchor.LowerLeft, new Color32(0, 0, 0, guiColor.a), 0.75f);
            }
            


            // check if this cell was being processeding in availableUpgradeRect
            if (curBuy == weaponUpgradeLevel)
            {
                // The next level's cell is stored for click testing, whatever its state.
                availableUpgradeRect = workCell;
            }

            // draw standard info
            if (state == 0 || curBuy > weaponUpgradeLevel)
            {
                // The locked frame also covers available levels past the next one, since only the
                // next level can be bought.
                upgradeRectLockedSlice9.Draw(workCell.xMin, workCell.yMin, workCell.xMax, workCell.yMax, guiColor, true);
            }
            else
            {
                upgradeRectSlice9.Draw(workCell.xMin, workCell.yMin, workCell.xMax, workCell.yMax, guiColor, false);
            }
        }

        // end scissors
        UIManager.Instance().ClippingDisable();

        // draw upgrade button
        DrawTexture(exitButton, weaponUpgradeExitRect, guiColor);
    }

    /// <summary>
    /// True only when the active slide is a weapon with at least one upgrade level.
    /// </summary>
    private bool canUpgrade()
    {
        int activeItem = slider.GetActiveSlideIndex();
        if (activeItem == -1)
        {
            return false;
        }

        WeaponOptionAsset activeWeap = equipOptions[activeItem] as WeaponOptionAsset;

        if (activeWeap == null || activeWeap.Stats.UpgradeLevels == null)
        {
            return false;
        }

        return activeWeap.Stats.UpgradeLevels.Length > 0;
    }

    /// <summary>
    /// Draws the active option's full name, upper-cased, two units inside the name strip.
    /// </summary>
    private void DrawItemName()
    {
        int activeItem = slider.GetActiveSlideIndex();
        if (activeItem == -1)
        {
            return;
        }

        string text = equipOptions[activeItem].Option.translatedFullName().ToUpper();

        int unit = UIManager.UnitSize;
        DrawText(new Vector3(nameArea.xMin + unit * 2, nameArea.yMax - nameArea.height + unit * 2, 0), text, nameTextColor);
    }

    /// <summary>
    /// Chooses the detail view by the active option's type. Other types show no details.
    /// </summary>
    private void DrawItemInfo()
    {
        int activeItem = slider.GetActiveSlideIndex();
        if (activeItem == -1)
        {
            return;
        }

        EquipOptionAsset asset = equipOptions[activeItem];
        if (asset.Option.type == EquipSlotType.Weapon)
        {
            DrawWeaponInfo(asset as WeaponOptionAsset);
        }
        else if (asset.Option.type == EquipSlotType.Item)
        {
            DrawConsumableInfo(asset as ItemOptionAsset);
        }
        else if (asset.Option.type == EquipSlotType.Character)
        {
            DrawCharacterStats((asset as CharacterOptionAsset).Stats);
        }
        else if (asset.Option.type == EquipSlotType.Reward)
        {
            DrawRewardInfo(asset as RewardOptionAsset);
        }
        else if (asset.Option.type == EquipSlotType.Upgrade)
        {
            DrawUpgradeInfo(asset as UpgradeOptionAsset);
        }
    }

    /// <summary>
    /// The table area starts two units left of statsArea and is widened by one unit and scaled by
    /// the background scale factor. The description goes ten units past the table's yMax, at 90% of
    /// the stats width.
    /// </summary>
    private void DrawWeaponInfo(WeaponOptionAsset weapon)
    {
        Rect area = new Rect(statsArea.xMin - UIManager.UnitSize * 2, statsArea.yMin, (statsArea.width + UIManager.UnitSize) * backgroundArea.scaleFactor, statsArea.height);
        Rect statRect = StatsWidget.DrawTable(this, area, 4, tableColor, tableColor, Font, 0.7f, StatsWidget.GetWeaponData(weapon));

        // Send a dummy object array to prevent String.Format FormatException when there expects (could happen?) to be format elements but params are missing
        string descriptionMsg = ItemsLocalized.Instance.Format(weapon.Stats.LocalizedDescription, new object[]{new object()}).ToUpper();

        StatsWidget.DrawDescription(this, statRect.xMin, statRect.yMax + UIManager.UnitSize * 10, descriptionMsg, 0, tableColor, tableColor, Font, statsArea.width * 0.9f, 0.5f);
    }

    /// <summary>
    /// The description is filled with the item's own parameters, and the owned count is drawn
    /// right-aligned in the name strip.
    /// </summary>
    private void DrawConsumableInfo(ItemOptionAsset consumable)
    {
        int unit = UIManager.UnitSize;

        object[] param = consumable.Stats.GetParams();
        string descriptionMsg = ItemsLocalized.Instance.Format(consumable.Stats.LocalizedDescription, param).ToUpper();

        int ofs = 0;

        StatsWidget.DrawDescription(this, statsArea.xMin, statsArea.yMax - ofs * 2, descriptionMsg, ofs, tableColor, tableColor, Font, statsArea.width * 0.8f, 0.7f);

        int ownedCount = PlayerProgress.GetAcquired(consumable.Hash);
        DrawTextAligned(new Vector3(nameArea.xMin + unit * 2, nameArea.yMax - nameArea.height + unit * 2, 0), string.Format(MenuLocalized.Instance._Owned_Upper, ownedCount), (int)nameArea.width - unit * 2, (int)nameArea.height, TextAnchor.MiddleRight, tableColor, 0.8f);
    }

    /// <summary>
    /// Same layout as the weapon view, with a narrower table and a slightly larger description
    /// scale.
    /// </summary>
    private void DrawCharacterStats(CharacterOptionAsset.CharacterStats characterStats)
    {
        Rect area = new Rect(statsArea.xMin, statsArea.yMin, (statsArea.width - UIManager.UnitSize * 2) * backgroundArea.scaleFactor, statsArea.height);
        Rect statRect = StatsWidget.DrawTable(this, area, 3, tableColor, tableColor, Font, 0.7f, StatsWidget.GetCharacterData(characterStats));
        string descriptionMsg = ItemsLocalized.Instance.Format(characterStats.LocalizedDescription, new object[]{new object()}).ToUpper();
        StatsWidget.DrawDescription(this, statRect.xMin, statRect.yMax + UIManager.UnitSize * 10, descriptionMsg, 0, tableColor, tableColor, Font, statsArea.width * 0.9f, 0.55f);
    }

    /// <summary>
    /// Shows the character's localized description alone.
    /// </summary>
    private void DrawCharacterInfo(CharacterOptionAsset character)
    {
        string info = ItemsLocalized.Instance.Get(character.Stats.LocalizedDescription);
        int yOfs = 0;
        StatsWidget.DrawDescription(this, statsArea.xMin, statsArea.yMax - yOfs * 2, info, yOfs, tableColor, tableColor, Font, statsArea.width * 0.8f, 0.7f);
    }

    /// <summary>
    /// Fills the description with its parameters, each multiplied by the owned count when the
    /// reward asks for it: parameter 5 with 3 owned gives 15, or 5 without the flag.
    /// </summary>
    private void DrawRewardInfo(RewardOptionAsset reward)
    {
        int[] descParams = reward.Stats.DescriptionParams;
        object[] mults = new object[descParams.Length];
        int acq = PlayerProgress.GetAcquired(reward.Hash);
        for(int i = 0; i < descParams.Length; i++)
        {
            if(reward.Stats.MultiplyWithOwnedCount)
            {
                mults[i] = descParams[i] * acq;
            }
            else
            {
                mults[i] = descParams[i];
            }
        }
        
        string rewardInfo = ItemsLocalized.Instance.Format(reward.Stats.LocalizedDescription, mults);
        int ofs = 0;
        StatsWidget.DrawDescription(this, statsArea.xMin, statsArea.yMax, rewardInfo.ToUpper(), ofs, tableColor, tableColor, Font, statsArea.width * 0.8f, 0.7f);
    }

    /// <summary>
    /// Same parameter handling as DrawRewardInfo, for upgrade assets.
    /// </summary>
    private void DrawUpgradeInfo(UpgradeOptionAsset upgrade)
    {
        int[] descParams = upgrade.Stats.DescriptionParams;
        object[] mults = new object[descParams.Length];
        int acq = PlayerProgress.GetAcquired(upgrade.Hash);
        for (int i = 0; i < descParams.Length; i++)
        {
            if (upgrade.Stats.MultiplyWithOwnedCount)
            {
                mults[i] = descParams[i] * acq;
            }
            else
            {
                mults[i] = descParams[i];
            }
        }

        string upgradeInfo = ItemsLocalized.Instance.Format(upgrade.Stats.LocalizedDescription, mults);

        int ofs = 0;
        StatsWidget.DrawDescription(this, statsArea.xMin, statsArea.yMax, upgradeInfo.ToUpper(), ofs, tableColor, tableColor, Font, statsArea.width * 0.8f, 0.7f);
    }

    /// <summary>
    /// Occupied slots show their item and name, and locked slots their lock texture. Free slots get
    /// nothing drawn here.
    /// </summary>
    private void DrawItemSlots()
    {
        foreach (ItemSlot slot in itemSlots)
        {
            if (slot.state == ItemSlotState.Occupied)
            {
                DrawTexture(slot.itemTexture, slot.itemDrawArea, guiColor);
                DrawTextAligned(slot.itemNamePosition, slot.itemName, 0, 0, TextAnchor.LowerLeft, tableColor, 0.5f);
            }
            else if (slot.state == ItemSlotState.Locked)
            {
                DrawTexture(slot.currentTexture, slot.drawArea, guiColor);
            }
        }
    }

    /// <summary>
    /// Draws a one-unit divider centred on column 1's right edge. Then it draws the loaded preview
    /// fitted into column 1, scaled to keep its aspect.
    /// </summary>
    private void DrawCharacterSlot()
    {
        DrawTexture(
            WhiteTexture,
            new Rect(itemArea.xMax - (UIManager.UnitSize / 2), itemArea.yMin,
                UIManager.UnitSize, itemArea.height),
            tableColor);

        if (charPreviewTexture.Atlas == null)
        {
            return;
        }

        // The preview is at most the column's width. If it is then taller than yLimit, both sides
        // shrink by the same factor: 300×800 against a limit of 600 becomes 225×600.
        float forceWidth = (float)charPreviewTexture.Width * backgroundArea.scaleFactor;
        float texWidth = Mathf.Min(forceWidth, itemArea.width);
        float texHeight = charPreviewTexture.Height * backgroundArea.scaleFactor * (texWidth / forceWidth);
        float yLimit = itemArea.height - itemArea.height * NameAreaPercentage - UIManager.UnitSize * 4;
        if (texHeight > yLimit)
        {
            float oldHeight = texHeight;
            texHeight = yLimit;
            texWidth = texWidth * (texHeight / oldHeight);
        }

        // Centred horizontally in the column and vertically within the yLimit band above
        // itemArea.yMin.
        float xOffset = itemArea.xMin + ((itemArea.width - texWidth) / 2.0f);
        float yOffset = itemArea.yMin + ((yLimit - texHeight) / 2.0f);

        Rect charRect = new Rect(xOffset, yOffset, texWidth, texHeight);
        // streamingTexture supplies a fade-in alpha derived from the GUI alpha.
        Color32 texColor = new Color32(255, 255, 255, streamingTexture.GetFadeAlpha(guiColor.a));
        this.DrawTexture(charPreviewTexture, charRect, texColor); // Bring back alpha
    }

    private void DrawDragedItem()
    {
    }

    /// <summary>
    /// OK and Yes share the value 1.
    /// </summary>
    private const int POPUP_RESPONSE_OK = 1;
    private const int POPUP_RESPONSE_YES = 1;
    private const int POPUP_RESPONSE_NO = 0;

    /// <summary>
    /// Set each frame by DrawUpgradeArea and tested by HandleUpgradeInput.
    /// </summary>
    Rect weaponUpgradeExitRect;

    /// <summary>
    /// The main exit button is drawn tinted black, with the GUI alpha.
    /// </summary>
    private void DrawExitButton()
    {
        DrawTexture(exitButton, exitBtnRect, new Color32(0, 0, 0, guiColor.a));
    }



    /// <summary>
    /// Set each frame by DrawInventoryButtons and hit-tested by HandleInput. They keep their last
    /// values while buttons are hidden.
    /// </summary>
    Rect EquipButtonArea;
    Rect RemoveButtonArea;
    Rect UpgradeButtonArea;

    /// <summary>
    /// Lays out and draws the equip, upgrade and remove buttons. Tab index 2 shows none. A button
    /// is drawn at half alpha when its action has nothing to act on.
    /// </summary>
    private void DrawInventoryButtons(bool canUpgrade)
    {
        if (tabController.ActiveTab != 2) // Not character screen
        {
            // Disabled alpha is half the text alpha, for example 255 becomes 127.
            Color32 disabledColor = UIColor.White;
            disabledColor.a = textColor.a;
            disabledColor.a = (byte)(disabledColor.a / 2);
            int unit = UIManager.UnitSize;

            // Scale of the background texture on screen. It sizes the buttons and margins: a
            // 2000-wide area over a 1000-wide texture gives 2.
            float defaultHeight20 = backgroundArea.GetBackgroundArea().width / backgroundArea.background.Width;
            EquipButtonArea = new Rect(statsArea.xMin + defaultHeight20 * 2,
               statsArea.yMin + unit * InventoryButtonBottomMargin,
               genericButton.Width * defaultHeight20 * 1,
               genericButton.Height * defaultHeight20 * 1);



            // The upgrade button is centred in the stats width left after 14 scaled pixels, offset
            // like the equip button.
            float center = statsArea.width - 14.0f * defaultHeight20;
            UpgradeButtonArea = new Rect(statsArea.xMin + defaultHeight20 * 2 + center / 2 - genericButton.Width * defaultHeight20/2,
               statsArea.yMin + unit * InventoryButtonBottomMargin,
               genericButton.Width * defaultHeight20 * 1,
               genericButton.Height * defaultHeight20 * 1);

            // The remove button is right-aligned, with a margin of InventoryButtonRightMargin
            // scaled pixels.
            RemoveButtonArea = new Rect(statsArea.xMax - genericButton.Width * defaultHeight20 - defaultHeight20 * InventoryButtonRightMargin,
                statsArea.yMin + unit * InventoryButtonBottomMargin,
                genericButton.Width * defaultHeight20 * 1,
                genericButton.Height * defaultHeight20 * 1);           

            Color32 equipButtonColor = UIColor.White;
            Color32 holderColorEquip = guiColor;
            // Equip is disabled with no slot selected, no slides, or when the active slide already
            // sits in any slot.
            if (activeSlot < 0)
            {
                holderColorEquip = disabledColor;
            }
            else if (slider.ActiveSlideCount == 0)
            {
                // No options matching active slot category
                holderColorEquip = disabledColor;
            }
            else
            {
                int activeIndex = slider.GetActiveSlideIndex();
                foreach (ItemSlot slot in itemSlots)
                {
                    if (slot.equipIndex == activeIndex)
                    {
                        // Item already equipped
                        holderColorEquip = disabledColor;
                    }
                }
            }
            equipButtonColor.a = holderColorEquip.a;
            MenuLocalized mml = MenuLocalized.Instance;
            DrawRotatedButton(genericButton, EquipButtonArea.center, Vector3.zero, EquipButtonArea.width * 0.8235294f, EquipButtonArea.height * 0.8235294f, 1, 0, mml._Equip_Upper, holderColorEquip, equipButtonColor);

            // The upgrade button always uses full GUI colour when shown.
            holderColorEquip = guiColor;
            equipButtonColor.a = holderColorEquip.a;
            if (canUpgrade)
            {
                DrawRotatedButton(genericButton, UpgradeButtonArea.center, Vector3.zero, UpgradeButtonArea.width * 0.8235294f, UpgradeButtonArea.height * 0.8235294f, 1, 0, mml._Upgrade_Upper, holderColorEquip, equipButtonColor);

            }
            
            // Display remove button
            Color32 removeButtonColor = UIColor.White;
            Color32 holderColorRemove = guiColor;
            // Remove is disabled with no slot selected, no slides, or when the selected slot is
            // empty.
            if (activeSlot < 0 || slider.ActiveSlideCount == 0)
            {
                // Nothing to remove
                holderColorRemove = disabledColor;
            }
            else if (itemSlots[activeSlot].state == ItemSlotState.Free)
            {
                // Nothing to remove
                holderColorRemove = disabledColor;
            }

            

            removeButtonColor.a = holderColorRemove.a;
            DrawRotatedButton(genericButton, RemoveButtonArea.center, Vector3.zero, RemoveButtonArea.width * 0.8235294f, RemoveButtonArea.height * 0.8235294f, 1, 0, mml._Remove_Upper, holderColorRemove, removeButtonColor);

        }
    }
    #endregion

    #endregion

    #region Input

    /// <summary>
    /// Handles one frame of input. Clicks are checked in a fixed order: shop link, tab change,
    /// exit, slot selection, equip, upgrade, remove, deselect. Without a click it handles key
    /// navigation and long-press timing on touches.
    /// </summary>
    protected override bool HandleInput()
    {
        // Checked before the base call, so the alert can be shown when base.HandleInput returns
        // false.
        bool weaponEquiped = CheckIfWeaponEquiped();

        if (!base.HandleInput())
        {
            if (!weaponEquiped)
            {
                ShowNoWeaponEquipedAlert();
            }
            return false;
        }

        // dont check for clicks in upgrade mode as they are handled elsewhere
        if (UpgradeMode && HandleUpgradeInput())
        {
            // When upgrade mode did not use the input, normal handling below still runs.
            return true;
        }

        bool downUp, down, up, right, left, pressed; downUp = down = up = right = left = pressed = false;
        GUINavigator.GetInput(ref downUp, ref down, ref up, ref right, ref left, ref pressed);

        if (GUINavigator.GotClick())
        {
            Vector2 pos = GUINavigator.ToUIManagerPosition(GUINavigator.GetClickPos());

            if (statusBar.ClickedShopLink(this, pos))
            {
                return true;
            }

            // A miss gives a negative index, which ChangeTab ignores.
            int tabHit = tabController.HitTestTabs(pos);
            ChangeTab(tabHit, false);

            int itemHit = GetItemSlotClicked(pos);
            // Tab changes happen above, before this chain, so a click can switch tabs and still
            // reach the branches below.
            if (exitBtnRect.Contains(pos))
            {
                this.PlaySound(sndItemSelected);
                UpgradeMode = false;
                GoBack();
            }
            else if (itemHit > -1 && tabController.ActiveTab != 2) // No multiple selection for character
            {
                // Slots are not selected this way on tab index 2.
                SetActiveSlot(itemHit);
                SlideToSlotItem(itemHit, true);
                this.PlaySound(sndItemSelected);
            }
            else if (activeSlot > -1 && EquipButtonArea.Contains(pos))
            {
                OnEquipButton();
            }
            else if (UpgradeButtonArea.Contains(pos) && canUpgrade())
            {
                OnUpgradeButton();
            }
            else if (activeSlot > -1 && RemoveButtonArea.Contains(pos))
            {
                OnRemoveButton();
            }
            else if (tabHit < 0 && !slider.ContainsPoint(pos))
            {
                // A click that hits nothing, outside the tabs and slider, clears the slot
                // selection.
                SetActiveSlot(-1);
            }
        }
        else
        {
            if (GUINavigator.UsingHint)
            {
                HandleKeyInput();
            }
            // Check if drag item from slot
            bool movedSlot = false;
            Vector2 hold = Vector2.zero;
            if (Input.touchCount > 0)
            {
                foreach (Touch t in Input.touches)
                {
                    switch (t.phase)
                    {
                        case TouchPhase.Began:
                            // Only the first finger down is timed. Touching also clears the
                            // key-navigation cursor and its bounds.
                            if (dragFingerID == -1)
                            {
                                // Cancel select
                                activeVertElement = -1;
                                ShouldDrawBounds(false);
                                holdTimer = Time.time;
                                dragFingerID = t.fingerId;
                            }
                            break;
                        case TouchPhase.Stationary:
                        case TouchPhase.Moved:
                            if (dragFingerID == t.fingerId)
                            {
                                // A finger still down after more than 0.35 s is treated as a long
                                // press: timing stops and the position is kept.
                                if ((Time.time - holdTimer) > PressTimer)
                                {
                                    dragFingerID = -1;
                                    movedSlot = true;
                                    hold = GUINavigator.ToUIManagerPosition(t.position);
                                }
                            }
                            break;
                        default:
                            if (dragFingerID == t.fingerId)
                            {
                                dragFingerID = -1;
                            }
                            break;
                    }
                }
            }


            // Only an unlocked slot under the held position is passed on.
            if (movedSlot)
            {
                int heldIndex = GetItemSlotClicked(hold);
                if (heldIndex > -1)
                {
                    PressItemSlot(heldIndex);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Only the weapon tab can fail this. On other tabs it is always true, since their slots are
    /// not checked.
    /// </summary>
    private bool CheckIfWeaponEquiped()
    {
        // Check if no weapon is equiped in weapon tab
        bool weaponEquiped = true;
        if (activeFilter == EquipSlotType.Weapon)
        {
            weaponEquiped = false;

            for (int i = 0; i < itemSlots.Length; i++)
            {
                if (itemSlots[i].state == ItemSlotState.Occupied)
                {
                    weaponEquiped = true;
                    break;
                }
            }
        }

        return weaponEquiped;
    }

    /// <summary>
    /// Queues at most one alert at a time. alertPopupActive blocks repeats until the popup's
    /// callback runs.
    /// </summary>
    private void ShowNoWeaponEquipedAlert()
    {
        // No weapons equiped, show alert if not already shown
        if (alertPopupActive)
        {
            return;
        }

        GenericPopupContent alertPrompt = new GenericPopupContent(1);
        alertPrompt.buttonsResponses[0] = POPUP_RESPONSE_OK;
        alertPrompt.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.Ok).ToUpper();
        alertPrompt.caption = MenuLocalized.Instance.Get(MenuLocalizedID.NoWeaponEquiped).ToUpper();
        alertPrompt.message = MenuLocalized.Instance.Get(MenuLocalizedID.MustEquipWeapon).ToUpper();
        alertPrompt.callback = delegate(int response)
        {
            alertPopupActive = false;
        };

        GenericPopup.Instance.EnqueuePopup(alertPrompt);
        alertPopupActive = true;
    }

    /// <summary>
    /// Switches to tab 0–4 (weapon, item, character, reward, upgrade). It ignores negative indices
    /// and the current tab, and refuses to leave an empty weapon tab. With refreshActive true, the
    /// same-tab and weapon checks are skipped so the tab is rebuilt.
    /// </summary>
    private void ChangeTab(int tabIndex, bool refreshActive)
    {
        if (tabIndex <= -1)
        {
            return;
        }

        if (!refreshActive && tabIndex == tabController.ActiveTab)
        {
            return;
        }

        if (!refreshActive && !CheckIfWeaponEquiped())
        {
            ShowNoWeaponEquipedAlert();
            return;
        }

        // Logging runs before SetTab rebuilds the slots, so it reads the slots that are still
        // shown.
        if (tabSlotsChanged)
        {
            tabSlotsChanged = false;
            DoLogEquipmentEvent(tabIndex);
        }

        bool activated = true;
        if (tabIndex == 0)
        {
            SetTab(EquipSlotType.Weapon);
            this.PlaySound(sndClickTab);
        }
        else if (tabIndex == 1)
        {
            SetTab(EquipSlotType.Item);
            this.PlaySound(sndClickTab);
        }
        else if (tabIndex == 2)
        {
            SetTab(EquipSlotType.Character);
            this.PlaySound(sndClickTab);
        }
        else if (tabIndex == 3)
        {
            SetTab(EquipSlotType.Reward);
            this.PlaySound(sndClickTab);
        }
        else if (tabIndex == 4)
        {
            SetTab(EquipSlotType.Upgrade);
            this.PlaySound(sndClickTab);
        }

        if (activated)
        {
            tabController.SetActiveTab(tabIndex);
        }
        // Slot 0 is selected after every switch; SetActiveSlot ignores it if slot 0 is locked.
        SetActiveSlot(0);
    }

    /// <summary>
    /// Sends one event with a parameter per occupied slot, keyed by prefix and 1-based slot number,
    /// for example "Item slot 2" mapped to the item's name. Indices outside 0–4 send nothing.
    /// </summary>
    private void DoLogEquipmentEvent(int tabIndex)
    {
        string eventName = string.Empty;
        string paramPrefix = string.Empty;

        if (tabIndex == 0)
        {
            eventName = "WeaponsEquiped";
            paramPrefix = "Weapon slot ";
        }
        else if (tabIndex == 1)
        {
            eventName = "ItemsEquiped";
            paramPrefix = "Item slot ";
        }
        else if (tabIndex == 2)
        {
            eventName = "CharacterEquiped";
            paramPrefix = "Character slot ";
        }
        else if (tabIndex == 3)
        {
            eventName = "RewardEquiped";
            paramPrefix = "Reward slot ";
        }
        else if (tabIndex == 4)
        {
            eventName = "UpgradeEquiped";
            paramPrefix = "Upgrade slot ";
        }

        if (eventName.Length > 0)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();

            for (int i = 0; i < itemSlots.Length; i++)
            {
                if (itemSlots[i].state == ItemSlotState.Occupied)
                {
                    param.Add(paramPrefix + (i + 1).ToString(), itemSlots[i].itemName);
                }
            }

            FlurryApi.LogEventWithParams(eventName, param);
        }
    }

    /// <summary>
    /// A clicked slide is jumped to without animation.
    /// </summary>
    private void ClickSlide(int slideIndex)
    {
        slider.ChangeSlide(slideIndex, false);
    }

    private void PressItemSlot(int itemSlotIndex)
    {
    }

    /// <summary>
    /// Key or controller navigation. A vertical move is handled alone for that frame; otherwise
    /// horizontal moves, confirm, cancel and the tab keys are checked. Cancel leaves upgrade mode
    /// before it leaves the screen.
    /// </summary>
    private void HandleKeyInput()
    {
        float vertical = GUINavigator.GetVertical();
        if (vertical != 0)
        {
            // Positive vertical input moves to the previous row, toward the tabs.
            if (vertical > 0)
            {
                SetActiveElement(activeVertElement - 1, 0);
            }
            else
            {
                SetActiveElement(activeVertElement + 1, 0);
            }
            return;
        }

        float horizontal = GUINavigator.GetHorizontal();
        if (horizontal != 0)
        {
            if (horizontal > 0)
            {
                SetActiveElement(activeVertElement, activeHoriElement + 1);
            }
            else
            {
                SetActiveElement(activeVertElement, activeHoriElement - 1);
            }
        }

        if (GUINavigator.IsConfirmDown())
        {
            UseActiveElement();
        }
        else if (GUINavigator.IsCancelDown())
        {
            if (UpgradeMode)
            {
                UpgradeMode = false;
            }
            else
            {
                this.GoBack();
            }
        }
        else if (GUINavigator.IsPrevTabDown())
        {
            // Previous and next tab wrap around: from tab 0 back goes to the last tab, and past
            // the last goes to 0.
            int tabIndex = tabController.ActiveTab - 1;
            if (tabIndex < 0)
            {
                tabIndex = tabController.tabs.Length - 1;
            }

            SetActiveElement(TabButtonsVIndex, tabIndex);
            ChangeTab(tabIndex, false);
        }
        else if (GUINavigator.IsNextTabDown())
        {
            int tabIndex = tabController.ActiveTab + 1;
            if (tabIndex >= tabController.tabs.Length)
            {
                tabIndex = 0;
            }

            SetActiveElement(TabButtonsVIndex, tabIndex);
            ChangeTab(tabIndex, false);
        }
    }

    #endregion

    #region Actions

    /// <summary>
    /// Set by SetTab while it rebuilds, so SlideChanged ignores those changes.
    /// </summary>
    private bool tabTransition = false;

    /// <summary>
    /// On the character tab, moving the slider equips the character at once. On the weapon tab it
    /// leaves upgrade mode.
    /// </summary>
    private void SlideChanged(int index)
    {
        if (tabTransition)
        {
            return;
        }

        switch (activeFilter)
        {
            case EquipSlotType.Character:
                SetSlotItem(0, index);
                break;
            case EquipSlotType.Weapon:
                UpgradeMode = false;
                break;
        }
    }

    private Rect exitBtnRect;

    /// <summary>
    /// Measures right away, so the content height is known before the first upgrade frame.
    /// </summary>
    private void OnUpgradeButton()
    {
        UpgradeMode = true;
        MeasureUpgradeAreas();
    }

    /// <summary>
    /// The equip button does nothing on the character tab. Elsewhere it tries to put the active
    /// slide into the selected slot.
    /// </summary>
    private void OnEquipButton()
    {
        if (activeFilter == EquipSlotType.Character)
        {
            return; // No more than one character allowed
        }

        removeButtonPressed = true;
        int item = slider.GetActiveSlideIndex();
        int slot = activeSlot;

        SetSlotItem(slot, item);
    }

    /// <summary>
    /// Empties the selected slot. The state becomes Free before UpdateInventory runs, so the slot
    /// is already left out of the rewritten loadout; equipIndex is cleared after.
    /// </summary>
    private void OnRemoveButton()
    {
        if (activeFilter == EquipSlotType.Character)
        {
            return; // Works as changing the selection on the other slider
        }

        int slot = activeSlot;
        ItemSlot tmpSlot = itemSlots[slot];

        tabSlotsChanged = true;

        tmpSlot.SetState(ItemSlotState.Free, slotFree);
        UpdateInventory(activeFilter);
        tmpSlot.equipIndex = -1;
    }

    #region Key input handing

    /// <summary>
    /// Moves the key cursor. On row 0 it selects a tab bounds rectangle and turns slider input off.
    /// On row n it selects slot n - 1 and turns slider input on. Negative rows and rows past the
    /// unlocked slots are ignored.
    /// </summary>
    private void SetActiveElement(int vertical, int horizontal)
    {
        if (vertical < 0)
        {
            // No options to pick
            return;
        }

        Rect[] altArray;
        if (vertical == TabButtonsVIndex)
        {
            altArray = GetTabAreas();
            if (horizontal < 0)
            {
                horizontal = altArray.Length - 1;
            }
            else
            {
                // Tab indices wrap: any negative goes to the last tab, and 5 with five tabs gives
                // 0.
                horizontal = horizontal % altArray.Length;
            }

            activeVertElement = vertical;
            activeHoriElement = horizontal;

            SetActiveBounds(altArray[activeHoriElement]);
            slider.inputEnabled = false;
            ShouldDrawBounds(true);
            SetActiveSlot(-1);
        }
        else
        {
            // Only unlocked slots can be reached, so with two unlocked slots rows 1 and 2 are
            // valid and row 3 is ignored.
            altArray = GetSlotAreas();
            if (vertical - 1 >= 0 && vertical - 1 < altArray.Length)
            {
                activeVertElement = vertical;
                SetActiveBounds(altArray[activeVertElement - 1]);
                slider.inputEnabled = true;
                SetActiveSlot(activeVertElement - 1);
                ShouldDrawBounds(false);
            }
        }
    }
    
    private Rect[] GetTabAreas()
    {
        int tabCount = tabController.tabs.Length;
        Rect[] tabRectList = new Rect[tabCount];
        for (int i = 0; i < tabCount; i++)
        {
            tabRectList[i] = tabController.tabs[i].DrawArea;
        }

        return tabRectList;
    }

    /// <summary>
    /// Counts slots up to the first locked one. This covers every unlocked slot, since SetupSlots
    /// locks only the slots past the count.
    /// </summary>
    private Rect[] GetSlotAreas()
    {
        // Need to find the number of untouched slots
        int amount = 0;
        for (int i = 0; i < itemSlots.Length; i++)
        {
            if (itemSlots[i].state == ItemSlotState.Locked)
            {
                break;
            }
            amount++;
        }

        Rect[] slotRectList = new Rect[amount];
        for (int i = 0; i < amount; i++)
        {
            slotRectList[i] = itemSlots[i].fullArea;
        }

        return slotRectList;
    }

    /// <summary>
    /// Confirm on the tab row opens that tab. On a slot it equips into a free slot or empties an
    /// occupied one.
    /// </summary>
    private void UseActiveElement()
    {
        if (activeVertElement == TabButtonsVIndex)
        {
            ChangeTab(activeHoriElement, false);
        }
        else if (activeSlot > -1)
        {
            ItemSlot tmpSlot = itemSlots[activeSlot];
            if (tmpSlot.state == ItemSlotState.Free)
            {
                OnEquipButton();
            }
            else if (tmpSlot.state == ItemSlotState.Occupied)
            {
                OnRemoveButton();
            }
        }
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Returns the first unlocked slot whose full area contains the point, or -1.
    /// </summary>
    private int GetItemSlotClicked(Vector3 position)
    {
        for (int i = 0; i < itemSlots.Length; i++)
        {
            ItemSlot slot = itemSlots[i];
            if (slot.state != ItemSlotState.Locked && slot.fullArea.Contains(position))
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the first equipOptions index with that hash, or -1 when the asset isn't owned or
    /// equippable.
    /// </summary>
    private int GetEquipIndex(int hash)
    {
        for (int i = 0; i < equipOptions.Length; i++)
        {
            if (equipOptions[i].Hash == hash)
            {
                return i;
            }
        }

        return -1;
    }

    #endregion

    #endregion

    #region Actions & Savings

    /// <summary>
    /// Leaving first only closes upgrade mode. Then an empty weapon tab blocks the exit with the
    /// alert, and otherwise the loadout is saved before the base screen goes back.
    /// </summary>
    protected override bool GoBack()
    {
        if (UpgradeMode)
        {
            UpgradeMode = false;
            return false;
        }

        if (!CheckIfWeaponEquiped())
        {
            ShowNoWeaponEquipedAlert();
            return false;
        }

        PlayerProgress.SaveSettings(false, PlayerProgress.ProgressArea.Loadout);
        return base.GoBack();
    }

    /// <summary>
    /// Rewrites the loadout list of the given category from the slots, in slot order.
    /// </summary>
    private void UpdateInventory(EquipSlotType type)
    {
        switch (type)
        {
            case EquipSlotType.Weapon:
                PlayerProgress.Loadout.Weapons = SafeVariable.ToSafeArray(UpdateInventory(equipOptions));
                break;
            case EquipSlotType.Item:
                PlayerProgress.Loadout.Items = SafeVariable.ToSafeArray(UpdateInventory(equipOptions));
                break;
            case EquipSlotType.Character:
                PlayerProgress.Loadout.Character = default(SafeInt);
                // The character entry is reset, then set to the first occupied slot's hash.
                PlayerProgress.Loadout.Character.Value = UpdateInventory(equipOptions)[0];
                break;
            case EquipSlotType.Reward:
                PlayerProgress.Loadout.Rewards = SafeVariable.ToSafeArray(UpdateInventory(equipOptions));
                break;
            case EquipSlotType.Upgrade:
                PlayerProgress.Loadout.Upgrades = SafeVariable.ToSafeArray(UpdateInventory(equipOptions));
                break;
        }
    }

    /// <summary>
    /// Collects the hashes of occupied slots in slot order, skipping out-of-range indices. Occupied
    /// slots 0 and 2 give a two-element array.
    /// </summary>
    private int[] UpdateInventory(EquipOptionAsset[] equipment)
    {
        List<int> list = new List<int>();
        int index = -1;
        foreach (ItemSlot slot in itemSlots)
        {
            if (slot.state == ItemSlotState.Occupied)
            {
                index = slot.equipIndex;
                if (index > -1 && index < equipment.Length)
                {
                    list.Add(equipment[index].Hash);
                }
            }
        }

        return list.ToArray();
    }

    #endregion

    #region Screen Related

    /// <summary>
    /// Rebuilds the owned options and opens the tab named by the launch parameter "Tab", or tab 0.
    /// A forced refresh rebuilds the tab even if it is already active.
    /// </summary>
    private void RefreshScreen()
    {
        SetupEquipOptions();

        Hashtable param = launchParams as Hashtable;
        if (param != null && param.ContainsKey("Tab"))
        {
            int tab = (int)param["Tab"];
            this.ChangeTab(tab, true);
        }
        else
        {
            this.ChangeTab(0, true);
        }

        statusBar.RefreshData();
    }

    /// <summary>
    /// When hint navigation is on, the cursor starts on the first tab with slider input off. A slot
    /// is selected if none is.
    /// </summary>
    protected override void ScreenWillAppear()
    {
        RefreshScreen();

        if (GUINavigator.UsingHint)
        {
            ShouldDrawBounds(true);
            SetActiveElement(0, 0);
            slider.inputEnabled = false;
        }
        else
        {
            ShouldDrawBounds(false);
        }

        if (activeSlot == -1)
        {
            this.SetActiveSlot(0);
        }
    }

    /// <summary>
    /// The slider is switched with the screen so it shows and animates along with it.
    /// </summary>
    public override void SetActive(bool activate, bool animated, Hashtable data = null)
    {
        base.SetActive(activate, animated, data);
        slider.SetActive(activate, animated);

    }

    /// <summary>
    /// Both animation directions map the second half of the animation value to alpha: 0.75 gives
    /// 0.5, and anything up to 0.5 gives 0, because Lerp clamps.
    /// </summary>
    protected override void UpdateAnimation()
    {
        base.UpdateAnimation();

        float animValue = AnimationValue;
        if (CurrentGUIState == GUIState.AnimateIn)
        {
            float tempVal = Mathf.Lerp(0, 1, (animValue * 2) - 1);
            UpdateGUIAlpha(tempVal);
        }
        else if (CurrentGUIState == GUIState.AnimateOut)
        {
            float tempVal = Mathf.Lerp(0, 1, (animValue * 2) - 1);
            UpdateGUIAlpha(tempVal);
        }

        slider.UpdateGUIAnimation(animValue, CurrentGUIState);
    }

    /// <summary>
    /// Converts 0–1 to a byte alpha for all four colours: 0.5 gives 127.
    /// </summary>
    private void UpdateGUIAlpha(float alphaValue)
    {
        byte usedValue = (byte)Mathf.Clamp(255 * alphaValue, 0, 255);
        guiColor.a = usedValue;
        textColor.a = usedValue;
        nameTextColor.a = usedValue;
        tableColor.a = usedValue;
    }

    /// <summary>
    /// Releases the streamed texture when the screen is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        streamingTexture.Destroy();
        streamingTexture = null;
    }
    #endregion

    #region ItemSlot

    /// <summary>
    /// Locked slots can't be selected, clicked or filled; Free and Occupied slots can.
    /// </summary>
    public enum ItemSlotState
    {
        Free,
        Occupied,
        Locked
    }

    /// <summary>
    /// One of the six slots in column 1. It stores its band, the equipOptions index it holds (-1 if
    /// empty), its state texture and the layout for the item image and name.
    /// </summary>
    public class ItemSlot
    {
        public int equipIndex;
        public ItemSlotState state;
        public UITexture currentTexture;
        public Rect drawArea;

        public Rect fullArea;

        public UITexture itemTexture;
        public Rect itemDrawArea;
        public string itemName;
        public Vector3 itemNamePosition;

        private float myLeftOffset = 0;
        private float myTopOffset = 0;

        private readonly float AverageWidth;
        private readonly float AverageHeight;

        /// <summary>
        /// topOffset is the band's yMax edge, so the full area runs from topOffset - height up to
        /// topOffset.
        /// </summary>
        public ItemSlot(float leftOffset, float topOffset, float averageWidth, float averageHeight)
        {
            equipIndex = -1;
            myLeftOffset = leftOffset;
            myTopOffset = topOffset;
            this.AverageWidth = averageWidth;
            this.AverageHeight = averageHeight;

            fullArea = new Rect(myLeftOffset, myTopOffset - AverageHeight, AverageWidth, AverageHeight);
        }

        public void SetState(ItemSlotState state, UITexture stateImage)
        {
            this.state = state;
            currentTexture = stateImage;

            // The texture height is capped to the slot height and the width follows, keeping the
            // texture's aspect.
            float texHeight = Mathf.Min((float)currentTexture.Height, fullArea.height);
            float texWidth = currentTexture.Width * (texHeight / currentTexture.Height);
            // The state texture is centred horizontally in the slot and placed against its yMax
            // edge.
            float xOffset = (float)((AverageWidth - texWidth) / 2.0f) + myLeftOffset;
            drawArea = new Rect(xOffset, myTopOffset - texHeight, texWidth, texHeight);
        }

        public void SetItem(UITexture itemTexture, string itemName)
        {
            this.itemTexture = itemTexture;
            this.itemName = itemName.ToUpper();

            // The item is centred using its full width but drawn at 80% size, against the yMax
            // edge.
            float xOffset = (float)((AverageWidth - itemTexture.Width) / 2.0f) + myLeftOffset;
            itemDrawArea = new Rect(xOffset, myTopOffset - itemTexture.Height * 0.8f, itemTexture.Width * 0.8f, itemTexture.Height * 0.8f);
            int unit = UIManager.UnitSize;
            // The name sits one unit inside the slot's yMin corner.
            itemNamePosition = new Vector3(fullArea.xMin + unit, fullArea.yMin + unit, 0);
        }
    }

    #endregion
}
