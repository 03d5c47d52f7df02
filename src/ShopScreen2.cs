/*
 * Runs a shop screen that lists for-sale equipment options in a slider, one category at a time,
 * and shows the selected option's name, stats or description, a streamed large preview image and
 * its buy buttons. InitializeScreen builds the equipOptions array once and hands the slider one
 * texture per entry, so a slide index and an equipOptions index are the same number everywhere in
 * this class. SwitchCategory and GetFilterArray pick which of those indices the slider shows, and
 * slider callbacks set activeInfo and queue the preview load. Every frame, Update streams the
 * preview and redraws everything. The draw pass also recomputes the buy-button rectangles and
 * availability flags that HandleInput and keyboard navigation hit-test afterwards, so input always
 * works against the layout of the last drawn frame. Purchases go through Store, and OnBuy rebuilds
 * the current category.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ShopScreen2 : GuiScreen
{
    /// <summary>
    /// Rows of the keyboard/gamepad navigation grid tracked by activeVertElement: tabs on top, then
    /// the buy buttons, then the item slider.
    /// </summary>
    private const int TabButtonsVIndex = 0;
    private const int BuyButtonsVIndex = 1;
    private const int ItemScrollVIndex = 2;
    private const int GoldBtnHIndex = 0;
    private const int CrystalBtnHIndex = 1;
    private const int itemSliderUnits = 20;

    public StatusBar statusBar;
    public TabController tabController;
    public ItemsBackgroundArea backgroundArea;
    public Texture2D Background;
    public UIItemSlider slider;
    public UITexture sliderItemHighlight;
    public UITexture sliderItemHighlight_large;
    public UITexture exitButton;
    public UITexture coinBuy;
    public UITexture diamondBuy;
    public UITexture shopBuy;
    public UITexture commercialBuy;
    public UITexture detailsTexture;
    public UITexture lockTexture;
    public UITexture soldOutTexture;
    public AudioClip[] sndItemSelected;
    public AudioClip[] sndClickTab;
    public AudioClip sndExitScreen;
    public AudioClip sndBoughtGold;
    public AudioClip sndBoughtDiamond;
    /// <summary>
    /// Tab index that GotoBuyCurrencies highlights when it jumps straight to the currency category.
    /// </summary>
    public int shopLinkTabIndex;

    private Store store;
    /// <summary>
    /// Built once per screen by SetupEquipOptions; its order fixes the slide indices given to the
    /// slider, so it is never rebuilt after purchases, and GetFilterArray filters out owned entries
    /// instead.
    /// </summary>
    private EquipOptionAsset[] equipOptions;
    private EquipSlotType activeFilter;
    /// <summary>
    /// Indices into equipOptions for the current category, in display order; GetFilterArray sets it
    /// as a side effect and DrawSliderLocks walks it.
    /// </summary>
    private int[] activeSlides;
    /// <summary>
    /// Null right after a category switch until a slide is selected; DrawActiveInfo and
    /// GetElementAreas treat null as "nothing to show or buy".
    /// </summary>
    private EquipOptionAsset activeInfo = null;
    /// <summary>
    /// Currency of the last non-currency purchase, kept so the OnBuy callback can choose the
    /// matching sound.
    /// </summary>
    private Store.Currency currency;
    /// <summary>
    /// Both rectangles are rewritten by the Draw* buy methods every frame; the coin, shop and
    /// free-cash buttons all share cashBuyButtonArea, so the last one drawn wins.
    /// </summary>
    private Rect cashBuyButtonArea;
    private Rect goldBuyButtonArea;
    private Rect statsArea;
    private Rect itemArea;
    private Rect nameArea;
    /// <summary>
    /// Reset and set again on each DrawActiveInfo call so HandleInput ignores a rectangle left over
    /// from a button that is no longer drawn.
    /// </summary>
    private bool cashBuyAvailable = false;
    private bool goldBuyAvailable = false;
    private UITexture itemPreviewTexture;
    /// <summary>
    /// Set when the selection changes; cleared only once UpdateStreaming actually starts the load,
    /// which it defers while the slider is animating.
    /// </summary>
    private bool pendingFileRequest;

    /// <summary>
    /// Cursor position within the navigation grid; horizontal means tab index on the tab row and
    /// button index on the buy row.
    /// </summary>
    private int activeHoriElement = 0;
    private int activeVertElement = 0;
    private Rect exitBtnRect;
    /// <summary>
    /// Running right edge used to lay buy buttons out from right to left; each drawn button moves
    /// it to its own left edge.
    /// </summary>
    private float buttonRightOffset;
    /// <summary>
    /// Replaced in InitializeScreen by four UI units, so the 16 here is only the value before
    /// initialization.
    /// </summary>
    private float BuyIconSpacing = 16;

    /// <summary>
    /// All five colours have their alpha rewritten together by UpdateGUIAlpha to fade the screen in
    /// and out.
    /// </summary>
    private Color32 guiColor = UIColor.White;
    private Color32 textColor = UIColor.Text;
    private Color32 tableColor = UIColor.DarkGray;
    private Color32 nameTextColor = UIColor.Red;
    private Color32 inactiveColor = new Color32(90, 90, 90, 255);

    private StreamingTexture streamingTexture = new StreamingTexture();

    /// <summary>
    /// Order matters: layout first so the slider has its draw rect, then the option list, since the
    /// slider textures come from it, then callbacks, and only then the first category selection.
    /// The final fetch pre-loads the "default" incentivized ad that DrawFreeCash later checks with
    /// isAvailable.
    /// </summary>
    protected override void InitializeScreen()
    {
        base.InitializeScreen();
        int unitSize = UIManager.UnitSize;
        BuyIconSpacing = 4 * unitSize;

        store = Store.Instance;

        // Full 0..1 texture coordinates, so the whole streamed image is shown once UpdateStreaming
        // assigns it as the atlas.
        itemPreviewTexture = ScriptableObject.CreateInstance<UITexture>();
        itemPreviewTexture.Rectangle = new Rect(0, 0, 1, 1);
        SetupGUI();

        SetupEquipOptions();
        slider.SetupSlides(GetTextureArray());
        slider.SetChangeCallback(ActiveSlideChanged);
        slider.SetSlideClickCallback(SlideClicked);

        SwitchCategory(EquipSlotType.Weapon, 0);
        tabController.SetActiveTab(0);
        HZIncentivizedAd.fetch("default");

    }

    /// <summary>
    /// Moves the tab highlight and the slider to the currency category together, starting near
    /// equipOptions index 0; unlike ChangeTab it plays no sound.
    /// </summary>
    public void GotoBuyCurrencies()
    {
        tabController.SetActiveTab(shopLinkTabIndex);
        SwitchCategory(EquipSlotType.Currency, 0);
    }

    /// <summary>
    /// Picks, among the slides shown now, the currency pack whose first sub-license is the store's
    /// Diamond license with the smallest count that still reaches minimumGold. Example: packs of
    /// 100, 500 and 1200 with minimumGold 250 select the 500 pack. minValue starts at 100000, so a
    /// count at or above it is never chosen. If nothing matches, the first shown slide is selected.
    /// </summary>
    public void GotoCheapestGold(int minimumGold)
    {
        int[] filterArray = slider.GetActiveSlides();
        int minValue = 100000;
        int newTab = filterArray[0];

        for(uint i = 0; i < filterArray.Length; i++)
        {
            EquipOptionAsset option = equipOptions[filterArray[i]];
            if(option.Option.type == EquipSlotType.Currency)
            {
                CurrencyOptionAsset currency = option as CurrencyOptionAsset;
                if(currency.SubLicenses.Length > 0)
                {
                    if(currency.SubLicenses[0].License.Hash == store.Diamond.Hash)
                    {
                        int value = currency.SubLicenses[0].Count;
                        if(value >= minimumGold && value < minValue)
                        {
                            minValue = value;
                            newTab = filterArray[i];
                        }
                    }
                }
            }
        }
        // newTab is an equipOptions index, which the slider accepts because slide indices match
        // it.
        slider.ChangeSlide(newTab, true);
    }

    /// <summary>
    /// Launch parameters can name a tab; ChangeTab is forced with refreshActive so the category is
    /// rebuilt even if that tab was already active. When an "Action" key is present, the "Gold" key
    /// is not read.
    /// </summary>
    protected override void ScreenWillAppear()
    {
        base.ScreenWillAppear();

        statusBar.RefreshData();
        if (launchParams != null && launchParams.ContainsKey("Tab"))
        {
            int tab = (int)launchParams["Tab"];
            ChangeTab(tab, true);
            if(launchParams.ContainsKey("Action"))
            {
                if((int)launchParams["Action"] == (int)ExternalScene.Action.VideoAd && launchParams.ContainsKey("Response"))
                {

                }
                
            }
            else if(launchParams.ContainsKey("Gold"))
            {
                // Runs after ChangeTab, so the search covers the slides of the tab given in the
                // launch parameters.
                GotoCheapestGold((int)launchParams["Gold"]);
            }

        }
        else
            ChangeTab(0, true);

        // With hint navigation the cursor starts on the first tab, and the slider stops taking
        // input until the cursor moves down onto it.
        if (GUINavigator.UsingHint)
        {
            ShouldDrawBounds(true);
            SetActiveElement(TabButtonsVIndex, 0);
            slider.inputEnabled = false;
        }
    }

    /// <summary>
    /// Lays out every fixed area once. The status bar sits at the screen bottom at its texture's
    /// height, and the background area receives the status bar's top edge. Columns, the tab strip
    /// and the slider area all come from the background area.
    /// </summary>
    private void SetupGUI()
    {
        Rect statusBarRect = new Rect(0, (UIManager.Height - statusBar.barBackground.Texture.Height), UIManager.Width, statusBar.barBackground.Texture.Height);

        statusBar.SetPosition(statusBarRect);

        int unitSize = UIManager.UnitSize;
        backgroundArea.Initialize(statusBarRect.yMin);

        float exitButtonWidth = exitButton.Width + (unitSize * 2);

        Rect tabRect = backgroundArea.GetTabbArea();
        //add empty space into the tab bar (slight gap)
        tabController.SetTabArea(new Rect(tabRect.xMin, tabRect.yMin, tabRect.width - 1.1f * exitButtonWidth, tabRect.height));
        // Exit button sits flush with the strip's right end (after the two-unit padding added to
        // its width) and is vertically centred: with a strip from y 0 to 40 and a 24-high button,
        // y is 0.5 * (0 + 40 - 24) = 8.
        exitBtnRect = new Rect(tabRect.xMax - exitButtonWidth, 0.5f * (tabRect.yMin + tabRect.yMax - exitButton.Height), exitButton.Width, exitButton.Height);

        itemArea = backgroundArea.GetColumn1Area();

        Rect column2Area = backgroundArea.GetColumn2Area();
        float nameAreaHeight = unitSize * 10;  //name 2 rows high
        // Name area is the bottom ten units of column 2; the stats area takes the rest above it,
        // less one unit and two pixels of gap.
        nameArea = new Rect(column2Area.xMin, column2Area.yMax - nameAreaHeight, column2Area.width, nameAreaHeight);
        statsArea = column2Area;
        statsArea.yMax -= nameArea.height + unitSize + 2;
        // Stats area is then inset four units on the left and trimmed four more units at the
        // bottom; buy buttons are placed on its top edge.
        statsArea.xMin += UIManager.UnitSize * 4;
        statsArea.yMax -= UIManager.UnitSize * 4;

        slider.SetDrawRect(backgroundArea.GetSliderArea());
    }

    /// <summary>
    /// Collects the sellable options in a fixed category order: weapons, items, currencies,
    /// upgrades, characters, materials. Weapons, upgrades and characters the player already owns
    /// are left out. Items and materials are always listed. Limited currencies are listed only
    /// while the owned count is below MaxCount.
    /// </summary>
    private void SetupEquipOptions()
    {
        List<EquipOptionAsset> equipOptionsList = new List<EquipOptionAsset>();

        for (int i = 0; i < PlayerProfile.Weapons.Length; i++)
        {
            WeaponOptionAsset option = PlayerProfile.Weapons[i] as WeaponOptionAsset;
            if (option != null && option.Option.forSale && PlayerProgress.IsAcquired(option.Hash) == false)
            {
                equipOptionsList.Add(option);
            }
        }

        for (int i = 0; i < PlayerProfile.Items.Length; i++)
        {
            ItemOptionAsset option = PlayerProfile.Items[i] as ItemOptionAsset;
            if (option != null && option.Option.forSale)
            {
                equipOptionsList.Add(option);
            }
        }

        for (int i = 0; i < PlayerProfile.Currencies.Length; i++)
        {
            CurrencyOptionAsset option = PlayerProfile.Currencies[i] as CurrencyOptionAsset;
            if (option != null && option.Option.forSale)
            {
                bool allowed = false;
                if (option.Stats.Type == CurrencyOptionAsset.CurrencyType.Limited)
                {
                    //ok, we have a consumible. If we don't own the maximum amount, we can still buy some more
                    if (PlayerProgress.GetAcquired(option.Hash) < option.MaxCount)
                        allowed = true;
                }
                else
                {
                    allowed = true;
                }

                if (allowed)
                {

                    // Rewrites the shared asset's description in place; running it again changes
                    // nothing, because the two-character sequence no longer appears after the
                    // first pass.
                    option.Stats.Description = ReplaceLineBreaks(option.Stats.Description);
                    equipOptionsList.Add(option);
                }
            }
        }

        for (int i = 0; i < PlayerProfile.Upgrades.Length; i++)
        {
            UpgradeOptionAsset option = PlayerProfile.Upgrades[i] as UpgradeOptionAsset;
            if (option != null && option.Option.forSale && PlayerProgress.IsAcquired(option.Hash) == false)
            {
                equipOptionsList.Add(option);
            }
        }

        for (int i = 0; i < PlayerProfile.Characters.Length; i++)
        {
            CharacterOptionAsset option = PlayerProfile.Characters[i] as CharacterOptionAsset;
            if (option != null && option.Option.forSale && PlayerProgress.IsAcquired(option.Hash) == false)
            {
                option.Stats.Description = ReplaceLineBreaks(option.Stats.Description);
                equipOptionsList.Add(option);
            }
        }

        for (int i = 0; i < PlayerProfile.Materials.Length; i++)
        {
            MaterialTypeAsset option = PlayerProfile.Materials[i] as MaterialTypeAsset;
            if (option != null && option.Option.forSale)
            {
                equipOptionsList.Add(option);
            }
        }

        equipOptions = equipOptionsList.ToArray();
    }

    private int GetActiveUpgradeLevel(UpgradeOptionAsset upgrade)
    {
        return PlayerProgress.GetAcquired(upgrade.Hash);
    }

    /// <summary>
    /// Turns the literal two-character sequence backslash-n stored in description text into a real
    /// newline.
    /// </summary>
    private string ReplaceLineBreaks(string text)
    {
        return text.Replace("\\n", "\n");
    }

    /// <summary>
    /// One texture per equipOptions entry, in the same order; this one-to-one order is what lets
    /// slider indices address equipOptions directly.
    /// </summary>
    private UITexture[] GetTextureArray()
    {
        List<UITexture> list = new List<UITexture>();

        for (int i = 0; i < equipOptions.Length; i++)
        {
            list.Add(equipOptions[i].Option.uiTexture);
        }

        return list.ToArray();
    }

    /// <summary>
    /// Sorts a copy, so the caller's array keeps its order.
    /// </summary>
    private int[] SortFilterArray(int[] filterArray, IComparer<int> filter)
    {
        List<int> sorted = new List<int>(filterArray);
        sorted.Sort(filter);
        return sorted.ToArray();
    }

    /// <summary>
    /// Collects the equipOptions indices whose type matches activeFilter. Ownership is re-checked
    /// for weapons, upgrades and characters because purchases made while the screen is open are not
    /// removed from equipOptions. Weapons and items are then ordered by level requirement.
    /// </summary>
    private int[] GetFilterArray()
    {
        List<int> filterList = new List<int>();

        for (int i = 0; i < equipOptions.Length; i++)
        {
            if (equipOptions[i].Option.type != activeFilter)
            {
                continue;
            }

            if ((activeFilter == EquipSlotType.Weapon ||
                 activeFilter == EquipSlotType.Upgrade ||
                 activeFilter == EquipSlotType.Character) &&
                 PlayerProgress.IsAcquired(equipOptions[i].Hash))
            {
                continue;
            }

            filterList.Add(i);
        }

        if (activeFilter == EquipSlotType.Weapon ||
            activeFilter == EquipSlotType.Item)
        {
            // Ties on level fall back to the equipOptions index, so the order is total and
            // repeatable between rebuilds.
            filterList.Sort((int indexA, int indexB) => { return sortCompareByCashLevel(indexA, indexB); });
        }
        activeSlides = filterList.ToArray();
        return activeSlides;
    }

    /// <summary>
    /// True when the option has no prerequisites or the first one is owned; any later prerequisites
    /// are not checked.
    /// </summary>
    private bool IsAvailableItem(int equipOptionIndex)
    {
        if(equipOptions[equipOptionIndex].Prerequisites.Length == 0)
        {
            return true;
        }
        else if (PlayerProgress.IsAcquired(equipOptions[equipOptionIndex].Prerequisites[0].Hash))
        {
            return true;
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// Ascending by level requirement, then by index. Example: indices 3 and 7 both at level 5 give
    /// -1, so 3 comes first; a level-2 option sorts before both whatever its index. Only equal
    /// indices return 0.
    /// </summary>
    private int sortCompareByCashLevel(int a, int b)
    {
        int levelA = equipOptions[a].Option.levelRequirement;
        int levelB = equipOptions[b].Option.levelRequirement;

        if (levelA == levelB)
        {
            if (a == b)
                return 0;
            else if (a < b)
                return -1;
            else 
                return 1;
        }
        else if (levelA < levelB)
        {
            return -1;
        }

        return 1;
    }

    private void SlideClicked(int slideIndex)
    {
        // Clicking a slide makes it the slider's current slide; the slider's change callback then
        // updates the details.
        slider.ChangeSlide(slideIndex, false);
    }

    /// <summary>
    /// Ignores indices outside equipOptions, such as the -1 that GetActiveSlideIndex returns when
    /// no slide is selected. Clearing the atlas hides the old preview until the new file arrives.
    /// </summary>
    private void ActiveSlideChanged(int newActiveIndex)
    {
        if (newActiveIndex < 0 || newActiveIndex >= equipOptions.Length)
        {
            return;
        }

        activeInfo = equipOptions[newActiveIndex];
       
        itemPreviewTexture.Atlas = null;

        pendingFileRequest = true;
        // Runs at once so an idle slider starts the load this frame; during a slide transition the
        // request waits in pendingFileRequest.
        UpdateStreaming();      
    }

    protected override void Update()
    {
        // Streaming keeps progressing even while the screen is disabled and not drawn.
        UpdateStreaming();

        if (CurrentGUIState != GUIState.Disabled)
        {
            Draw();
        }

        base.Update();
    }

    /// <summary>
    /// When the streamed texture reports ready, it becomes the preview atlas, sized at a quarter of
    /// its pixel size times the unit size: a 512-pixel-wide image with unit size 2 becomes 256
    /// wide. Otherwise a pending request starts only once the slider stops moving, so only the
    /// slide it settles on is loaded.
    /// </summary>
    private void UpdateStreaming()
    {
        if (streamingTexture.Update() == true)
        {
            int unitSize = UIManager.UnitSize;
            itemPreviewTexture.Atlas = streamingTexture.Texture; 
            itemPreviewTexture.Width = streamingTexture.Texture.width * unitSize / 4;
            itemPreviewTexture.Height = streamingTexture.Texture.height * unitSize / 4;
        }
        else if(pendingFileRequest && !slider.IsTransitioning())
        {
            // Releases the previous streamed image before loading the next one into the same
            // StreamingTexture.
            streamingTexture.ReleaseTexture();
            streamingTexture.Load("LargeItemImages/" + activeInfo.Option.largeImage + ".png");
            pendingFileRequest = false;
        }
    }

    /// <summary>
    /// Draws back to front: background, item details and buttons, selection highlight, slider and
    /// locks, side panels, tabs, status bar and exit button. DrawForeground comes after the slider
    /// so its side columns cover slides that scroll outside the slider area.
    /// </summary>
    private void Draw()
    {
        // Snaps the fade to fully opaque once the screen is active, in case the animation ended
        // before reaching full alpha.
        if (CurrentGUIState == GUIState.Active && guiColor.a != 255)
        {
            UpdateGUIAlpha(1f);
        }

        backgroundArea.drawColumnB = true;
        backgroundArea.Draw(this, guiColor);

        DrawActiveInfo();

        if (slider.ActiveSlideCount > 0)
        {
            byte transitionAlpha = slider.TransitioningFadeAlpha();

            if (transitionAlpha > 0)
            {
                int index = slider.GetActiveSlideIndex();
                if(index > -1)
                {
                    // Character, currency and upgrade slides are wider, matching the extra
                    // splitter width set in RefreshAvailableSlides, so a quarter of 16 units is
                    // added to each side of the highlight.
                    float extra_width = (activeFilter == EquipSlotType.Character ||
                                         activeFilter == EquipSlotType.Currency  ||
                                         activeFilter == EquipSlotType.Upgrade
                                         ) ? UIManager.UnitSize * 16 : 0;

                    int unitSize = UIManager.UnitSize;
                    Rect posn = slider.GetSlideAreas()[index];

                    // When this flag stays true the sliderItemHighlight_large texture is used; the
                    // four listed categories switch to sliderItemHighlight.
                    bool useSmallSliderItemHighlight = true;

                    if( activeFilter == EquipSlotType.Character ||
                        activeFilter == EquipSlotType.Currency  ||
                        activeFilter == EquipSlotType.Upgrade   ||
                        activeFilter == EquipSlotType.Reward)
                    {
                        useSmallSliderItemHighlight = false;
                    }

                    // Grows the slide rectangle by ten units on every side before fitting the
                    // highlight.
                    posn.xMax += unitSize * 10 + extra_width / 4;
                    posn.yMax += unitSize * 10;
                    posn.xMin -= unitSize * 10 + extra_width / 4;
                    posn.yMin -= unitSize * 10;

                    float new_scale = 1f;
                    float height_delta = 0f;
                    if(useSmallSliderItemHighlight)
                    {
                        // Scales the highlight to the grown width, then trims half the leftover
                        // height from top and bottom so it stays vertically centred at its own
                        // aspect ratio.
                        new_scale = posn.width / sliderItemHighlight_large.Width;
                        height_delta = posn.height - sliderItemHighlight_large.Height * new_scale;
                    }
                    else
                    {
                        new_scale = posn.width / sliderItemHighlight.Width;
                        height_delta = posn.height - sliderItemHighlight.Height * new_scale;
                    }

                    posn.yMin += height_delta / 2f;
                    posn.yMax -= height_delta / 2f;

                    // Hidden while hint navigation has the cursor on the tab row, so only the tab
                    // outline shows there.
                    if (GUINavigator.UsingHint == false || activeVertElement != TabButtonsVIndex)
                    {
                        // Combines the slider's transition fade with the screen fade: 255 and 255
                        // give 255 * 255 / 256 = 254.
                        Color32 color = new Color32(guiColor.r, guiColor.g, guiColor.b, (byte)((transitionAlpha * guiColor.a) / 256));
                        if(useSmallSliderItemHighlight)
                            DrawTexture(sliderItemHighlight_large, posn, color);
                        else
                            DrawTexture(sliderItemHighlight, posn, color);
                    }
                }
            }

            slider.Draw();
            // Locks are drawn inside the slider's clipping region; clipping is turned off
            // afterwards so the later layers are not cut.
            slider.SetupClipping();
            DrawSliderLocks();
            UIManager.Instance().ClippingDisable();

        }
        else
        {
            // An empty category draws the sold-out art in the slider, preview and stats areas
            // instead.
            DrawSoldOut();
        }

        DrawForeground();
        tabController.Draw(guiColor);
        statusBar.Draw(guiColor);
        DrawExitButton();
    }

    private void DrawSoldOut()
    {
        DrawSoldOutSlider();
        DrawSoldOutPreview();
        DrawSoldOutStats();
    }

    /// <summary>
    /// Fits the sold-out texture (scaled by the background scale factor) first to the width, then
    /// to the height minus four units, keeping its aspect. Example: 200x100 art, factor 1, a
    /// 150-wide area and 52 usable height gives 150x75 and then 104x52. The result is centred
    /// horizontally and within the usable height.
    /// </summary>
    private void DrawSoldOutSlider()
    {
        Rect marginArea = backgroundArea.GetSliderArea();

        float maxWidth = soldOutTexture.Width * backgroundArea.scaleFactor;
        float width = Mathf.Min(maxWidth, marginArea.width);
        float height = soldOutTexture.Height * backgroundArea.scaleFactor * (width / maxWidth);

        float usableHeight = marginArea.height - (UIManager.UnitSize * 4);
        if (height > usableHeight)
        {
            float scaledHeight = height;

            height = usableHeight;
            width *= (height / scaledHeight);
        }

        DrawTexture(soldOutTexture, new Rect(marginArea.xMin + (marginArea.width - width) / 2,
                                        marginArea.yMin + (usableHeight - height) / 2,
                                        width, height), guiColor);
    }

    /// <summary>
    /// Same fit as the slider version inside the preview column, but the draw call takes the centre
    /// point and tilts the art by -7 degrees, converted to radians.
    /// </summary>
    private void DrawSoldOutPreview()
    {
        float maxWidth = soldOutTexture.Width * backgroundArea.scaleFactor;
        float width = Mathf.Min(maxWidth, itemArea.width);
        float height = soldOutTexture.Height * backgroundArea.scaleFactor * (width / maxWidth);

        float usableHeight = itemArea.height - (UIManager.UnitSize * 4);
        if (height > usableHeight)
        {
            float scaledHeight = height;

            height = usableHeight;
            width *= (height / scaledHeight);
        }

        DrawTexture(soldOutTexture, new Vector3(itemArea.xMin + (itemArea.width - width) / 2 + width / 2,
                                                itemArea.yMin + (usableHeight - height) / 2 + height / 2),
                    width, height, -7 * Mathf.PI / 180, guiColor);
    }

    /// <summary>
    /// Same fit in the stats area, tilted by +18 degrees.
    /// </summary>
    private void DrawSoldOutStats()
    {
        float maxWidth = soldOutTexture.Width * backgroundArea.scaleFactor;
        float width = Mathf.Min(maxWidth, statsArea.width);
        float height = soldOutTexture.Height * backgroundArea.scaleFactor * (width / maxWidth);

        float usableHeight = statsArea.height - (UIManager.UnitSize * 4);
        if (height > usableHeight)
        {
            float scaledHeight = height;

            height = usableHeight;
            width *= (height / scaledHeight);
        }

        DrawTexture(soldOutTexture, new Vector3(statsArea.xMin + (statsArea.width - width) / 2 + width / 2,
                                                statsArea.yMin + (usableHeight - height) / 2 + height / 2),
                    width, height, 18 * Mathf.PI / 180, guiColor);
    }

    /// <summary>
    /// Redraws the background columns left and right of the slider so anything drawn outside the
    /// slider area is covered. Each column's screen span, as a fraction of the background area, is
    /// mapped onto the background texture's UV rectangle. Example: background area 0..1000 with the
    /// slider starting at 300 gives column A the left 30 percent of the texture.
    /// </summary>
    private void DrawForeground()
    {
        UIManager uiManager = UIManager.Instance();
        UITexture bgTexture = backgroundArea.background;

        Rect bgArea = backgroundArea.GetBackgroundArea();
        Rect columnAArea = bgArea;
        columnAArea.xMax = backgroundArea.GetSliderArea().xMin;
        float columnLeftOffset = (columnAArea.xMin - bgArea.xMin) / bgArea.width;
        float columnRightOffset = (bgArea.xMax - columnAArea.xMax) / bgArea.width;

        Rect columnA = bgTexture.Rectangle;
        float unitWidth = columnA.xMax - columnA.xMin;
        columnA.xMin = columnA.xMin + (unitWidth * columnLeftOffset);
        columnA.xMax = columnA.xMax - (unitWidth * columnRightOffset);

        Rect columnBArea = bgArea;
        columnBArea.xMin = backgroundArea.GetSliderArea().xMax;
        columnLeftOffset = (columnBArea.xMin - bgArea.xMin) / bgArea.width;
        columnRightOffset = (bgArea.xMax - columnBArea.xMax) / bgArea.width;
        Rect columnB = bgTexture.Rectangle;
        unitWidth = columnB.xMax - columnB.xMin;
        columnB.xMin = columnB.xMin + (unitWidth * columnLeftOffset);
        columnB.xMax = columnB.xMax - (unitWidth * columnRightOffset);

        // The full-screen Background texture is cut the same way: UV x runs from 0 to the screen
        // fraction where the left column ends.
        float ratio = columnAArea.xMax / UIManager.Width;

        Rect bgTrimmedArea = new Rect(0f, 0f, 1f, 1f);
        bgTrimmedArea.xMax = bgTrimmedArea.xMin + ((bgTrimmedArea.xMax - bgTrimmedArea.xMin) * ratio);

        // Screen backdrop strips are drawn untinted white and are skipped only when the fade alpha
        // is exactly zero. The two vectors after the origin are the quad's edge vectors.
        if (guiColor.a != 0)
        {
            uiManager.DrawQuad(Background,
                    new Vector3(0, 0),
                    new Vector3(columnAArea.xMax, 0),
                    new Vector3(0, UIManager.Height),
                    bgTrimmedArea, UIColor.White);
        }

        ratio = columnBArea.xMin / UIManager.Width;
        bgTrimmedArea = new Rect(0f, 0f, 1f, 1f);
        bgTrimmedArea.xMin = bgTrimmedArea.xMin + ((bgTrimmedArea.xMax - bgTrimmedArea.xMin) * ratio);

        if (guiColor.a != 0)
        {
            uiManager.DrawQuad(Background,
                     new Vector3(columnBArea.xMin, 0),
                     new Vector3(UIManager.Width - columnBArea.xMin, 0),
                     new Vector3(0, UIManager.Height),
                     bgTrimmedArea, UIColor.White);
        }

        // Column panels use guiColor, so unlike the backdrop they fade with the screen.
        uiManager.DrawQuad(bgTexture.Atlas,
                            new Vector3(columnAArea.xMin, columnAArea.yMin),
                            new Vector3(columnAArea.width, 0),
                            new Vector3(0, columnAArea.height),
                            columnA, guiColor);

        uiManager.DrawQuad(bgTexture.Atlas,
                    new Vector3(columnBArea.xMin, columnBArea.yMin),
                    new Vector3(columnBArea.width, 0),
                    new Vector3(0, columnBArea.height),
                    columnB, guiColor);
    }

    /// <summary>
    /// For each shown slide, options above the player's level get a lock plus the required level at
    /// half alpha (255 becomes 127). Options the store allows with neither currency get only a
    /// lock, except on the currency tab. slideAreas is indexed by equipOptions index.
    /// </summary>
    private void DrawSliderLocks()
    {
        int level = PlayerProgress.GetPlayerLevel();
        Rect[] slideAreas = slider.GetSlideAreas();

        for (int i = 0; i < activeSlides.Length; i++)
        {
            int index = activeSlides[i];

            if (equipOptions[index].Option.levelRequirement > level)
            {
                Rect slideArea = slideAreas[index];
                Rect area = new Rect(slideArea.xMin + (slideArea.width - lockTexture.Width) / 2, slideArea.yMin, lockTexture.Width, lockTexture.Height);
                DrawTexture(lockTexture, area, guiColor);

                Color32 fadeTextColor = guiColor;
                fadeTextColor.a /= 2;
                int unitSize = UIManager.UnitSize;
                DrawTextAligned(new Vector3(slideArea.xMin - unitSize * 2, slideArea.yMin + unitSize * 2, 0f), equipOptions[index].Option.levelRequirement.ToString(), (int)slideArea.width, (int)slideArea.height, TextAnchor.LowerRight, fadeTextColor, 1f); 
            }
            else if (IsBuyAvailable(equipOptions[index]) == false && activeFilter != EquipSlotType.Currency)
            {
                Rect slideArea = slideAreas[index];
                Rect area = new Rect(slideArea.xMin + (slideArea.width - lockTexture.Width) / 2, slideArea.yMin, lockTexture.Width, lockTexture.Height);
                DrawTexture(lockTexture, area, guiColor);
            }
        }
    }

    /// <summary>
    /// Draws the selection's text and preview, then lays out buy buttons right to left from the
    /// stats area's right edge. The diamond-cost button enables the gold rectangle; the coin, shop
    /// and free-cash buttons all enable the shared cash rectangle.
    /// </summary>
    private void DrawActiveInfo()
    {
        if (activeInfo == null)
        {
            return;
        }

        DrawItemName();
        DrawItemDetails();
        DrawItemPreview();

        cashBuyAvailable = false;
        goldBuyAvailable = false;

        buttonRightOffset = statsArea.xMax;
        if (DrawDiamondBuy())
            goldBuyAvailable = true;

        if (DrawCoinBuy())
            cashBuyAvailable = true;

        if(DrawShopBuy())
            cashBuyAvailable = true;

        if(DrawFreeCash())
            cashBuyAvailable = true;
    }

    private void DrawItemName()
    {
        // Upper-cased full name, shortened to fit 80 percent of the name area width.
        string itemName = activeInfo.Option.translatedFullName().ToUpper();
        int unitSize = UIManager.UnitSize;
        itemName = UString.FitString(itemName, nameArea.width * 0.8f, Font);
        DrawText(new Vector3(nameArea.xMin + unitSize * 2, nameArea.yMax - nameArea.height + unitSize * 2, 0f), itemName, nameTextColor);
    }

    /// <summary>
    /// Uses the same width-then-height fit as the sold-out art. Alpha comes from the streaming
    /// texture's fade combined with the screen alpha, so the preview fades in after loading.
    /// </summary>
    private void DrawItemPreview()
    {
        if (itemPreviewTexture.Atlas == null)
            return;

        float maxWidth = itemPreviewTexture.Width * backgroundArea.scaleFactor;
        float width = Mathf.Min(maxWidth, itemArea.width);
        float height = itemPreviewTexture.Height * backgroundArea.scaleFactor * (width / maxWidth);

        float usableHeight = itemArea.height - (UIManager.UnitSize * 4);
        if (height > usableHeight)
        {
            float scaledHeight = height;

            height = usableHeight;
            width *= (height / scaledHeight);
        }

        DrawTexture(itemPreviewTexture, new Rect(itemArea.xMin + (itemArea.width - width) / 2,
                                                 itemArea.yMin + (usableHeight - height) / 2,
                                                 width,
                                                 height), new Color32(0xFF, 0xFF, 0xFF, streamingTexture.GetFadeAlpha(guiColor.a)));
    }

    /// <summary>
    /// Picks the detail layout by option type; types other than these five draw no details.
    /// </summary>
    private void DrawItemDetails()
    {
        if (activeInfo.Option.type == EquipSlotType.Weapon)
        {
            DrawWeaponInfo(activeInfo as WeaponOptionAsset);
        }
        else if (activeInfo.Option.type == EquipSlotType.Item)
        {
            DrawConsumableInfo(activeInfo as ItemOptionAsset);
        }
        else if (activeInfo.Option.type == EquipSlotType.Character)
        {
            DrawCharacterStats((activeInfo as CharacterOptionAsset).Stats);
        }
        else if (activeInfo.Option.type == EquipSlotType.Upgrade)
        {
            UpgradeOptionAsset upgrade = activeInfo as UpgradeOptionAsset;
            // Add dynamic data to description.
            object[] parameters = upgrade.Stats.GetParams();
            string description = ItemsLocalized.Instance.Format(upgrade.Stats.LocalizedDescription, parameters);
            DrawDescription(description);
        }
        else if (activeInfo.Option.type == EquipSlotType.Currency)
        {
            CurrencyOptionAsset currency = activeInfo as CurrencyOptionAsset;
            string description = ItemsLocalized.Instance.Get(currency.Stats.LocalizedDescription);
            DrawDescription(description); 
        }
    }

    /// <summary>
    /// Draws the weapon stats table, then places the description ten units below the table's
    /// bottom, at 90 percent of the stats width.
    /// </summary>
    private void DrawWeaponInfo(WeaponOptionAsset weapon)
    {
        // Short-term solution: Shift table to the left using unit size.
        Rect adjustedStatsArea = statsArea;
        // Moves both edges of the table area two units left without changing its width.
        adjustedStatsArea.xMin -= UIManager.UnitSize * 2;
        adjustedStatsArea.xMax -= UIManager.UnitSize * 2;

        Rect tableArea = StatsWidget.DrawTable(this, adjustedStatsArea, 4, tableColor, tableColor, Font, 0.7f,
            StatsWidget.GetWeaponData(weapon));
        // Works @ "SHOOTER" font size.
        string description = ItemsLocalized.Instance.Get(weapon.Stats.LocalizedDescription).ToUpper();
        StatsWidget.DrawDescription(this, tableArea.xMin, tableArea.yMax + UIManager.UnitSize * 10, description,
            0, tableColor, tableColor, Font, statsArea.width * 0.9f, 0.5f);
    }

    /// <summary>
    /// Owned count goes right-aligned in the name row, only for items without sub-licenses.
    /// </summary>
    private void DrawConsumableInfo(ItemOptionAsset consumable)
    {
        object[] parameters = consumable.Stats.GetParams(string.Empty);
        string description = ItemsLocalized.Instance.Format(consumable.Stats.LocalizedDescription, parameters).ToUpper();
        DrawDescription(description);
        int count = PlayerProgress.GetAcquired(consumable.Hash);
        int unitSize = UIManager.UnitSize;
        if (consumable.SubLicenses.Length == 0)
        {
            DrawTextAligned(new Vector3(nameArea.xMin + unitSize * 2, nameArea.yMax - nameArea.height + unitSize * 2, 0f),
                string.Format(MenuLocalized.Instance._Owned_Upper, count), (int)nameArea.width - unitSize * 2, (int)nameArea.height,
                TextAnchor.MiddleRight, tableColor, 0.8f);
        }
    }

    /// <summary>
    /// Table width is the stats width minus two units, scaled by the background scale factor; the
    /// description follows ten units below the table.
    /// </summary>
    private void DrawCharacterStats(CharacterOptionAsset.CharacterStats characterStats)
    {
        Rect tableArea = new Rect(statsArea.xMin, statsArea.yMin, (statsArea.width - UIManager.UnitSize*2) * backgroundArea.scaleFactor, statsArea.height);
        tableArea = StatsWidget.DrawTable(this, tableArea, 3, tableColor, tableColor, Font, 0.7f,
            StatsWidget.GetCharacterData(characterStats));
        // Works @ "SHOOTER" font size.
        string description = ItemsLocalized.Instance.Format(characterStats.LocalizedDescription, new object()).ToUpper();
        StatsWidget.DrawDescription(this, tableArea.xMin, tableArea.yMax + UIManager.UnitSize * 10, description,
            0, tableColor, tableColor, Font, statsArea.width * 0.9f, 0.5f);
    }

    private void DrawDescription(string description)
    {
        
        // Offset is always zero, so the description is drawn at the stats area's left and bottom
        // edges.
        int offset = 0;

        StatsWidget.DrawDescription(this, statsArea.xMin, statsArea.yMax - offset * 2, description.ToUpper(), offset,
            tableColor, tableColor, Font, statsArea.width * 0.9f, 0.7f);
    }

    /// <summary>
    /// A diamond cost of zero means no button and a false return. Otherwise the button is drawn
    /// flush left of buttonRightOffset and returns true even when the store refuses the purchase,
    /// only greyed, so a click still reaches Buy. The price prints with thousands separators, e.g.
    /// 12500 as "12,500" in English cultures.
    /// </summary>
    private bool DrawDiamondBuy()
    {
        int gold = activeInfo.Option.diamondCost;
        if (gold == 0)
        {
            return false;
        }

        // The diamond price is checked against Store.Currency.Gold; Buy uses the same currency
        // when the gold rectangle is clicked.
        bool buyAllowed = store.CanBuy(activeInfo, Store.Currency.Gold);

        goldBuyButtonArea = new Rect( buttonRightOffset - diamondBuy.Width, statsArea.yMin, diamondBuy.Width, diamondBuy.Height);
        buttonRightOffset = goldBuyButtonArea.xMin;

        int unitSize = UIManager.UnitSize;
        DrawTexture(diamondBuy, goldBuyButtonArea, buyAllowed ? guiColor : inactiveColor);
        
        DrawTextCentered(new Vector3(goldBuyButtonArea.xMin + unitSize * 2, goldBuyButtonArea.yMin - unitSize * 1), gold.ToString("N0"), (int)goldBuyButtonArea.width, (int)goldBuyButtonArea.height, buyAllowed ? textColor : inactiveColor);

        int requiredLevel = activeInfo.Option.levelRequirementGold;
        // Shows the gold-specific level requirement under the button when the player is below it.
        if (requiredLevel > PlayerProgress.GetPlayerLevel())
        {
            string str = MenuLocalized.Instance._LevelRequired_Upper + " " + requiredLevel;
            Color32 col = UIColor.Inactive;
            col.a = textColor.a;
            DrawTextAligned(new Vector3(goldBuyButtonArea.xMin, goldBuyButtonArea.yMin + (unitSize*7), 0f), str, (int)goldBuyButtonArea.width - (unitSize * 8), 0, TextAnchor.LowerRight, col, 0.5f);
        }
        return true;
    }

    /// <summary>
    /// Zero goldCost skips this button. It sits BuyIconSpacing left of the previous one: with a
    /// right edge of 500, 60-wide buttons and spacing 8, the diamond button starts at 440 and this
    /// one at 372.
    /// </summary>
    private bool DrawCoinBuy()
    {
        int cash = activeInfo.Option.goldCost;
        if (cash == 0)
        {
            return false;
        }

        cashBuyButtonArea = new Rect(buttonRightOffset - coinBuy.Width - (BuyIconSpacing) , statsArea.yMin, (float)diamondBuy.Width, (float)diamondBuy.Height);
        buttonRightOffset = cashBuyButtonArea.xMin;

        bool buyAllowed = store.CanBuy(activeInfo, Store.Currency.Cash);

        int unitSize = UIManager.UnitSize;
        DrawTexture(coinBuy, cashBuyButtonArea, buyAllowed ? guiColor : inactiveColor);
        
        DrawTextCentered(new Vector3(cashBuyButtonArea.xMin + unitSize * 2, cashBuyButtonArea.yMin - unitSize * 1), cash.ToString("N0"), (int)cashBuyButtonArea.width, (int)cashBuyButtonArea.height, buyAllowed ? textColor : inactiveColor);

        int requiredLevel = activeInfo.Option.levelRequirement;
        if (requiredLevel > PlayerProgress.GetPlayerLevel())
        {
            string str = MenuLocalized.Instance._LevelRequired_Upper + " " + requiredLevel;
            Color32 col = UIColor.Inactive;
            col.a = textColor.a;
            DrawTextAligned(new Vector3(cashBuyButtonArea.xMin, cashBuyButtonArea.yMin + (unitSize * 7), 0f), str, (int)cashBuyButtonArea.width - (unitSize * 8), 0, TextAnchor.LowerRight, col, 0.5f);
        }
        return true;
    }

    /// <summary>
    /// Only on the currency tab, for currencies that are not the Commercial type; the "Buy" label
    /// is always drawn at full colour.
    /// </summary>
    private bool DrawShopBuy()
    {
        if (activeFilter != EquipSlotType.Currency)
            return false;

        CurrencyOptionAsset currency = activeInfo as CurrencyOptionAsset;
        if(currency != null)
        {
            if(currency.Stats.Type == CurrencyOptionAsset.CurrencyType.Commercial)
            {
                return false;
            }
        }

        cashBuyButtonArea = new Rect(buttonRightOffset - shopBuy.Width, statsArea.yMin, shopBuy.Width, shopBuy.Height);
        buttonRightOffset = cashBuyButtonArea.xMin;

        DrawTexture(shopBuy, cashBuyButtonArea, guiColor);
            
        Color32 actcol = new Color32(0xFF, 0xFF, 0xFF, guiColor.a);

        DrawTextAligned(new Vector3(cashBuyButtonArea.xMin, cashBuyButtonArea.yMin, 0f), MenuLocalized.Instance._Buy_Upper, (int)cashBuyButtonArea.width, (int)cashBuyButtonArea.height, TextAnchor.MiddleCenter, actcol, 1f);

        return true;
    }

    /// <summary>
    /// Commercial currencies get a "Go" button instead, greyed while the "default" incentivized ad
    /// is not ready to play.
    /// </summary>
    private bool DrawFreeCash()
    {
        if (activeFilter != EquipSlotType.Currency)
            return false;

        CurrencyOptionAsset currency = activeInfo as CurrencyOptionAsset;

        if(currency != null)
        {
            if (currency.Stats.Type != CurrencyOptionAsset.CurrencyType.Commercial)
                return false;
        }
        cashBuyButtonArea = new Rect(buttonRightOffset - commercialBuy.Width, statsArea.yMin, commercialBuy.Width, commercialBuy.Height);
        buttonRightOffset = cashBuyButtonArea.xMin;

        bool enabled = HZIncentivizedAd.isAvailable("default");
        Color32 col = guiColor;
        Color32 actcol = textColor;

        if(!enabled)
        {
            col = inactiveColor;
            actcol = inactiveColor;
        }

        DrawTexture(shopBuy, cashBuyButtonArea, col);
        DrawTextAligned(new Vector3(cashBuyButtonArea.xMin, cashBuyButtonArea.yMin, 0f), MenuLocalized.Instance._Go_Upper, (int)cashBuyButtonArea.width, (int)cashBuyButtonArea.height, TextAnchor.MiddleCenter, actcol, 1f);

        return true;
    }

    private void DrawExitButton()
    {
        // Exit button is tinted black with the current fade alpha.
        DrawTexture(exitButton, exitBtnRect, new Color32(0x00, 0x00, 0x00, guiColor.a));
    }

    /// <summary>
    /// Clearing activeInfo stops the previous category's details and buttons from being drawn until
    /// RefreshAvailableSlides selects a new slide.
    /// </summary>
    private void SwitchCategory(EquipSlotType activeType, int startIndex = 0)
    {
        activeFilter = activeType;
        activeInfo = null;
        RefreshAvailableSlides(startIndex);
    }

    /// <summary>
    /// Rebuilds the shown indices, widens the splitter by 16 units for the wide categories, then
    /// selects the shown option nearest selectedIndex. ActiveSlideChanged is called directly so
    /// details and preview update right away. An empty category deactivates the slider, and Draw
    /// then shows the sold-out art.
    /// </summary>
    private void RefreshAvailableSlides(int selectedIndex)
    {
        int[] filterArray = GetFilterArray();
        slider.SetActiveSlides(filterArray);

        if(activeFilter == EquipSlotType.Upgrade ||
           activeFilter == EquipSlotType.Currency ||
           activeFilter == EquipSlotType.Character)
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

            int newIndex = GetClosestIndex(filterArray, selectedIndex);
            if (newIndex != -1)
            {
                slider.ChangeSlide(newIndex, true);
                ActiveSlideChanged(newIndex);
            }
            else
            {
                slider.ChangeSlide(0, true);
            }
        }
        else
        {
            slider.SetActive(false, false);
        }
    }

    /// <summary>
    /// Returns the shown equipOptions index closest to the preferred one, or -1 for an empty array.
    /// On a tie the earlier array entry is kept. Example: [2, 9] with 5 preferred gives 2, since 3
    /// is less than 4.
    /// </summary>
    private int GetClosestIndex(int[] indexArray, int preferedIndex)
    {
        int closestIndex = -1;
        int closestValue = Int32.MaxValue;

        for (int i = 0; i < indexArray.Length; i++)
        {
            int delta = Mathf.Abs(indexArray[i] - preferedIndex);
            if (delta < closestValue)
            {
                closestValue = delta;
                closestIndex = indexArray[i];
            }
        }

        return closestIndex;
    }

    /// <summary>
    /// True when the store allows the purchase with either currency.
    /// </summary>
    private bool IsBuyAvailable(EquipOptionAsset equipOption)
    {
        if (store.CanBuy(equipOption, Store.Currency.Cash))
        {
            return true;
        }

        if (store.CanBuy(equipOption, Store.Currency.Gold))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Buys the slider's current option. Currency packs branch by type: Commercial opens the
    /// external video-ad scene, Level and LevelReset change experience here, and any other type
    /// goes through the store's real-money purchase. Everything else goes through Store.Buy with
    /// OnBuy as the callback.
    /// </summary>
    private void Buy(Store.Currency currency)
    {
        int index = slider.GetActiveSlideIndex();
        if (index > -1)
        {
            EquipOptionAsset equipItem = equipOptions[index];

            if(equipItem.Option.type == EquipSlotType.Currency)
            {
                CurrencyOptionAsset item = equipItem as CurrencyOptionAsset;
                if(item != null && item.Stats.Type == CurrencyOptionAsset.CurrencyType.Commercial)
                {
                    // Return information for the external scene: ScreenWillAppear reads "Tab" and
                    // "Action" from the launch parameters when the screen comes back.
                    Hashtable data = new Hashtable();
                    data.Add("Action", ExternalScene.Action.VideoAd);
                    data.Add("Screen", screenIndex);
                    data.Add("Tab", tabController.ActiveTab);
                    data.Add("Item", item);
                    ExternalScene.Load(data);
                    

                }
                else if(item != null && item.Stats.Type == CurrencyOptionAsset.CurrencyType.Level)
                {
                    int level = PlayerProgress.GetPlayerLevel();
                    if (!PlayerProgress.IsMaxLevel(level))
                    {
                        // Grants one point more than the gap to the next level's threshold: at 850
                        // experience with 1000 needed for the next level, 151 is added, giving
                        // 1001.
                        int experience = PlayerProgress.GetLevelExperience(level + 1) - PlayerProgress.GetPlayerExperience();

                        PlayerProgress.AddPlayerExperience(experience + 1);

                        this.PlaySound(sndBoughtGold);

                        statusBar.RefreshData();
                    }
                }
                else if(item != null && item.Stats.Type == CurrencyOptionAsset.CurrencyType.LevelReset)
                {
                    int level = PlayerProgress.GetPlayerLevel();
                    if (level > 0)
                    {
                        // Adding the negated total brings experience to zero; it only runs when
                        // the level is above zero.
                        PlayerProgress.AddPlayerExperience(-1 * PlayerProgress.GetPlayerExperience());

                        this.PlaySound(sndBoughtGold);

                        statusBar.RefreshData();
                    }
                }
                else
                {
                    Hashtable reference = new Hashtable();
                    reference.Add("Action", ExternalScene.Action.Shop);
                    reference.Add("Screen", screenIndex);
                    reference.Add("Tab", tabController.ActiveTab);
                    reference.Add("Item", item);
                    store.BuyRMT(item, reference);
                }
            }
            else
            {
                // Stored before the call so OnBuy can pick the sound for this purchase.
                this.currency = currency;

                store.Buy(equipItem, currency, OnBuy, true);
            }
        }
    }

    private void BuyRealMoneyGoods(int hash)
    {
        CurrencyOptionAsset currency = CurrencyOptionAsset.Get(hash) as CurrencyOptionAsset;
        if (currency == null)
            return;
    }

    /// <summary>
    /// On success the same category is rebuilt near the old index, so an option that is now owned
    /// drops out and a neighbour is selected. The navigation cursor is then re-applied because the
    /// buy row may have changed. A failed purchase changes nothing.
    /// </summary>
    private void OnBuy(bool success)
    {
        if (success)
        {
            int oldIndex = slider.GetActiveSlideIndex();
            EquipOptionAsset item = equipOptions[oldIndex];

            SwitchCategory(item.Option.type, oldIndex);

            AudioClip clip = null;
            if (currency == Store.Currency.Cash)
            {
                clip = sndBoughtGold; 
            }
            else if (currency == Store.Currency.Gold)
            {
                clip = sndBoughtDiamond;
            }

            this.PlaySound(clip);

            if (GUINavigator.UsingHint)
            {
                SetActiveElement(activeVertElement, activeHoriElement);
            }
        }
    }

    protected override bool HandleInput()
    {
        if(!base.HandleInput()) return false;

        // All input is swallowed while a store operation is in progress.
        if(store.busy)
        {
            return false;
        }

        bool up = false, down = false, left= false, right = false, ok = false, cancel= false;
        GUINavigator.GetInput(ref up, ref down, ref left, ref right, ref ok, ref cancel);
        // Click priority: status-bar shop link, exit button, a different tab, then the cash and
        // gold rectangles. The rectangles are only tested when the last draw enabled them.
        if (GUINavigator.GotClick())
        {
            Vector2 tPoint = GUINavigator.ToUIManagerPosition(GUINavigator.GetClickPos());
            if (statusBar.ClickedShopLink(this, tPoint))
            {
                return true;
            }

            // See which tab has been clicked
            int tabHit = tabController.HitTestTabs(tPoint);

            if (exitBtnRect.Contains(tPoint))
            {
                this.PlaySound(sndItemSelected);
                GoBack();
            }
            else if (tabHit > -1 && tabHit != tabController.ActiveTab)
            {
                ChangeTab(tabHit, false);
            }
            else if (cashBuyAvailable && cashBuyButtonArea.Contains(tPoint))
            {
                Buy(Store.Currency.Cash);
            }
            else if (goldBuyAvailable && goldBuyButtonArea.Contains(tPoint))
            {
                Buy(Store.Currency.Gold);
            }
        }
        else if (GUINavigator.UsingHint)
        {
            // Key and pad navigation runs only in hint mode, and only on frames without a click.
            HandleKeyInput();
        }

      
        return true;
    }

    /// <summary>
    /// Leaving is refused while the store is busy; otherwise item progress is saved before the base
    /// screen goes back.
    /// </summary>
    protected override bool GoBack()
    {
        if(store.busy)
        {
            return false;
        }

        PlayerProgress.SaveSettings(true, PlayerProgress.ProgressArea.Items); 
        return base.GoBack();
    }

    /// <summary>
    /// Switches when the index differs from the active tab, or always when refreshActive is set.
    /// Tabs 0 to 4 map to weapons, items, characters, upgrades and currencies. Any other
    /// non-negative index changes no category but still becomes the active tab.
    /// </summary>
    private void ChangeTab(int tabIndex, bool refreshActive)
    {
        if (tabIndex > -1 && (refreshActive || tabIndex != tabController.ActiveTab))
        {
            bool canSetActive = true;

            switch (tabIndex)
            {
                case 0:
                    SwitchCategory(EquipSlotType.Weapon, 0);
                    this.PlaySound(sndClickTab);
                    break;
                case 1:
                    SwitchCategory(EquipSlotType.Item, 0);
                    this.PlaySound(sndClickTab);
                    break;
                case 2:
                    SwitchCategory(EquipSlotType.Character);
                    this.PlaySound(sndItemSelected);
                    break;
                case 3:
                    SwitchCategory(EquipSlotType.Upgrade);
                    this.PlaySound(sndItemSelected);
                    break;
                case 4:
                    SwitchCategory(EquipSlotType.Currency);
                    this.PlaySound(sndItemSelected);
                    break;
            }
           
            if (canSetActive)
            {
                tabController.SetActiveTab(tabIndex);
            }
            
        }
    }

    /// <summary>
    /// Vertical movement takes priority; positive vertical input moves up a row. Horizontal
    /// movement and the confirm, cancel and tab keys are handled only on frames without vertical
    /// input.
    /// </summary>
    private void HandleKeyInput()
    {
        if(store.busy)
        {
            return ;
        }

        float vertical = GUINavigator.GetVertical();
        if (vertical != 0)
        {
            if (vertical > 0)
            {
                SetActiveElement(activeVertElement - 1, 0);
            }
            else
            {
                SetActiveElement(activeVertElement + 1, 0);
            }
        }
        else
        {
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
                GoBack();
            }
            else if (GUINavigator.IsPrevTabDown())
            {
                // Tab cycling wraps: stepping back from tab 0 with five tabs lands on tab 4, and
                // stepping forward from 4 lands on 0.
                int index = tabController.ActiveTab - 1;
                if (index < 0)
                {
                    index = tabController.tabs.Length - 1;
                }

                SetActiveElement(0, index);
                ChangeTab(index, false);
            }
            else if (GUINavigator.IsNextTabDown())
            {
                int index = tabController.ActiveTab + 1;
                if (index >= tabController.tabs.Length)
                {
                    index = 0;
                }

                SetActiveElement(0, index);
                ChangeTab(index, false);
            }
        }
    }

    /// <summary>
    /// Moves the navigation cursor and the highlighted bounds. Moving up from the top row is
    /// ignored, moving down from the tabs skips the buy row, and a row value past the slider
    /// matches no branch and changes nothing.
    /// </summary>
    private void SetActiveElement(int vertical, int horizontal)
    {
        if (vertical < 0)
        {
            // Ignore up when at top of screen.
            return;
        }

        if ((activeVertElement == TabButtonsVIndex) && vertical == BuyButtonsVIndex)
        {
            vertical = ItemScrollVIndex;    // Skip over buy buttons
        }

        if (vertical == TabButtonsVIndex)
        {
            Rect[] tabAreas = GetTabAreas();
            // Horizontal overflow wraps: -1 becomes the last tab, and with five tabs 5 becomes 0.
            if (horizontal < 0 || horizontal >= tabAreas.Length)
            {
                if (horizontal < 0)
                {
                    horizontal = tabAreas.Length - 1;
                }
                else
                {
                    horizontal = horizontal % tabAreas.Length;
                }
            }

            activeVertElement = vertical;
            activeHoriElement = horizontal;
            SetActiveBounds(tabAreas[activeHoriElement]);
            ShouldDrawBounds(true);
            slider.inputEnabled = false;
        }
        else if (vertical == BuyButtonsVIndex)
        {
            // Buy row entries are the buttons GetElementAreas reports for the current selection;
            // with none, the cursor returns to the first tab.
            Rect[] elementAreas = GetElementAreas();
            if (elementAreas.Length == 0)
            {
                // Not buttons so use up key to go back into tabs. 
                SetActiveElement(TabButtonsVIndex, 0);
                return;
            }

            if (horizontal < 0 || horizontal >= elementAreas.Length)
            {
                if (horizontal < 0)
                {
                    horizontal = elementAreas.Length - 1;
                }
                else
                {
                    horizontal = horizontal % elementAreas.Length;
                }
            }

            activeVertElement = vertical;
            activeHoriElement = horizontal;
            SetActiveBounds(elementAreas[activeHoriElement]);
            ShouldDrawBounds(true);
            slider.inputEnabled = false;
        }
        else if (vertical == ItemScrollVIndex)
        {
            // No bounds for slider
            activeVertElement = vertical;
            // The slider row draws no bounds and hands arrow input to the slider; the horizontal
            // cursor keeps its old value.
            ShouldDrawBounds(false);
            slider.inputEnabled = true;
        }
    }

    private Rect[] GetTabAreas()
    {
        int count = tabController.tabs.Length;
        Rect[] areas = new Rect[count];

        for (int i = 0; i < count; i++)
        {
            areas[i] = tabController.tabs[i].DrawArea;
        }

        return areas;
    }

    /// <summary>
    /// Lists the navigable buy buttons: none without a selection, only the cash rectangle for
    /// RealMoneyGoods, otherwise the cash and then the gold rectangle for each currency the store
    /// allows. UseActiveElement indexes this order with activeHoriElement.
    /// </summary>
    private Rect[] GetElementAreas()
    {
        if (activeInfo == null)
        {
            return new Rect[0];
        }

        if (activeInfo is RealMoneyGoods)
        {
            return new Rect[] { cashBuyButtonArea };
        }

        bool canBuyCash = store.CanBuy(activeInfo, Store.Currency.Cash);
        bool canBuyGold = store.CanBuy(activeInfo, Store.Currency.Gold);

        int buyButtonCount = (canBuyCash ? 1 : 0) + (canBuyGold ? 1 : 0);
        Rect[] areas = new Rect[buyButtonCount];

        int index = 0;
        if (canBuyCash)
        {
            areas[index] = cashBuyButtonArea;
            index++;
        }

        if (canBuyGold)
        {
            areas[index] = goldBuyButtonArea;
            index++;
        }

        return areas;
    }

    /// <summary>
    /// Confirms the highlighted element: a tab switches category, and a buy button maps its
    /// rectangle back to a currency by comparing rectangles, defaulting to cash.
    /// </summary>
    private void UseActiveElement()
    {
        if (activeVertElement == TabButtonsVIndex)
        {
            ChangeTab(activeHoriElement, false);
        }
        else if (activeVertElement == BuyButtonsVIndex)
        {
            Rect[] elementAreas = GetElementAreas();
            if (activeHoriElement < elementAreas.Length)
            {
                Store.Currency currency = Store.Currency.Cash;
                if (elementAreas[activeHoriElement] == cashBuyButtonArea)
                {
                    currency = Store.Currency.Cash;
                }
                else if (elementAreas[activeHoriElement] == goldBuyButtonArea)
                {
                    currency = Store.Currency.Gold;
                }

                Buy(currency);
            }
        }
    }

    /// <summary>
    /// An animated activation re-runs the selection handler so the preview is requested again. The
    /// slider is activated or deactivated together with the screen.
    /// </summary>
    public override void SetActive(bool activate, bool animated, Hashtable data = null)
    {
        base.SetActive(activate, animated, data);
        if (animated && activate)
        {
            ActiveSlideChanged(slider.GetActiveSlideIndex());
        }

        slider.SetActive(activate, animated);
    }

    protected override void UpdateAnimation()
    {
        base.UpdateAnimation();
        float t = AnimationValue;

        // Lerp quickly from 0 to 1. 
        if (CurrentGUIState == GUIState.AnimateIn)
        {
            // Mathf.Lerp clamps t * 2 - 1 to 0..1, so alpha stays zero for the first half of the
            // animation and then rises: t = 0.75 gives 0.5. Both directions use this same mapping.
            float gt = Mathf.Lerp(0f, 1f, t * 2f - 1f);
            UpdateGUIAlpha(gt);
        }
        else if (CurrentGUIState == GUIState.AnimateOut)
        {
            float gt = Mathf.Lerp(0f, 1f, t * 2f - 1f);
            UpdateGUIAlpha(gt);
        }

        slider.UpdateGUIAnimation(t, CurrentGUIState);
    }

    private void UpdateGUIAlpha(float alphaValue)
    {
        // Alpha is clamped to 0..255 and written to all five screen colours together.
        byte alpha = (byte)Mathf.Clamp(0xFF * alphaValue, 0x00, 0xFF);
        textColor.a = alpha;
        nameTextColor.a = alpha;
        tableColor.a = alpha;
        inactiveColor.a = alpha;
        guiColor.a = alpha;
    }

    void OnDestroy()
    {
        // Drops the reference to the streaming texture when the screen is destroyed.
        streamingTexture = null;
    }
}
