/*
 * A level-select slide menu that gates levels behind purchases and adds a difficulty picker. At
 * initialization each level slide is set to load, host or join its level when bought, or to raise
 * a signal that opens the buy popup when not. HandleInput passes popup responses to the store or
 * detours to the shop screen, and OnBuy then switches the slide to its playable action. Each
 * Update draws lock icons, the difficulty panel and the status bar in colors whose alpha follows
 * the screen's fade. returnToSlide and tryShowBuyPopup carry state across a shop detour.
 */
using UnityEngine;
using System.Collections;

public class LevelScreen : SlideMenu
{
    /// <summary>
    /// Rows for keyboard navigation: the slide strip and the buy popup; HandleKeyInput wraps
    /// between these two values.
    /// </summary>
    private const int SliderYIndex = 0;
    private const int LevelBuyYIndex = 1;

    public UITexture lockTexture;
    public UITexture gradient;
    public AudioClip sndBoughtGold;
    public AudioClip sndBoughtDiamond;
    public BuyLevelPopup buyLevelPopup;
    public bool isMultiplayerScreen = false;
    public bool isClient = false;
    public DifficultySlides difficultySlides;
    
    private Store store;
    private StatusBar statusBar;
    /// <summary>
    /// Currency of the purchase in flight, assigned inside the Buy call so OnBuy can choose the
    /// sound.
    /// </summary>
    private Store.Currency currency;
    /// <summary>
    /// Indices of slides from the base menu, computed once in InitializeScreen; nothing else in
    /// this class refreshes it.
    /// </summary>
    private int[] activeSlides;
    /// <summary>
    /// Working colors whose alpha UpdateGUIAlpha rewrites; the draws in this class take their alpha
    /// from these three.
    /// </summary>
    private Color32 guiColor = UIColor.White;
    private Color32 redColor = UIColor.Red;
    private Color32 blackColor = UIColor.Black;
    public ShopScreen2 shopScreen;

    /// <summary>
    /// Slide to return to after a detour to the shop, or -1 for none; HandleInput sets it and
    /// ScreenWillAppear consumes it.
    /// </summary>
    private int returnToSlide = -1;
    /// <summary>
    /// Set by ScreenWillAppear after a shop detour so the next SetActive reopens the buy popup
    /// once.
    /// </summary>
    private bool tryShowBuyPopup = false;
    private int activeVertElement = SliderYIndex;

    protected override void InitializeScreen()
    {
        base.InitializeScreen();

        store = Store.Instance;
        statusBar = GetComponent<StatusBar>();
        // Full-width bar starting at the screen height minus the bar texture height, so its far
        // edge lands exactly on UIManager.Height.
        Rect barRect = new Rect(0, UIManager.Height-statusBar.barBackground.Texture.Height, UIManager.Width, statusBar.barBackground.Texture.Height);
        statusBar.SetPosition(barRect);

        // Slides without a level keep whatever click action they were configured with.
        for (int i = 0; i < menuSlides.Length; ++i)
        {
            OnMenuSlideClick menuSlide = menuSlides[i].onClick;
            if (menuSlide.level == null)
                continue;

            // Bought levels get a direct action: join for a multiplayer client, host for a
            // multiplayer host, otherwise load.
            if (IsLevelBought(menuSlide.level))
            {
                if (isMultiplayerScreen)
                {
                    if (isClient)
                    {
                        menuSlide.onClick = OnMenuSlideClickEvent.MultiplayerLevel;
                    }
                    else
                    {
                        menuSlide.onClick = OnMenuSlideClickEvent.HostMultiplayer;
                    }
                }
                else
                {
                    menuSlide.onClick = OnMenuSlideClickEvent.LoadLevel;
                }
            }
            else if (menuSlide.onClick != OnMenuSlideClickEvent.Signal)
            {
                // Unbought slides are switched to Signal and their signal is routed to
                // ShowLevelBuy; a slide already set to Signal keeps its setup and gets no listener
                // here.
                menuSlide.onClick = OnMenuSlideClickEvent.Signal;
                EventSender.AddListener(menuSlide.signal, EventListener.CreateListener(gameObject, "ShowLevelBuy"));
            }
        }
        activeSlides = GetActiveSlides();

        // SetupDifficultySlides selects slide 0, then index 2 is requested; with fewer than three
        // slides that request is ignored and slide 0 stays selected.
        if (HasDifficultySlides())
        {
            SetupDifficultySlides();
            difficultySlides.SelectDifficulty(2);
        }
    }
    
    /// <summary>
    /// Computes the difficulty panel layout below the slide strip: a column of slide rects on the
    /// left, an info box on the right and a start button. Sizes derive from the first slide's
    /// selected texture. Example: with height 100 and the strip ending at 40, 60 is free; with 3
    /// slides and a selected texture 20 high and 50 wide the scale is 60/3/20 = 1, so the column is
    /// 50*1*2.2 = 110 wide.
    /// </summary>
    protected void SetupDifficultySlides()
    {
        UITexture selectedTexture = difficultySlides.slides[0].selectedTexture;
        UITexture normalTexture = difficultySlides.slides[0].texture;
        int slidesCount = difficultySlides.slides.Length;
        
        float sliderHeight = slider.yOffset + slider.GetSlides()[0].Height;
        float yAvailable = UIManager.Height - sliderHeight;
        float diffSlideScale = yAvailable / slidesCount / selectedTexture.Height;
        float drawRectWidth = selectedTexture.Width * diffSlideScale * 2.2f;
        Rect mainRect = new Rect(0, sliderHeight, drawRectWidth, yAvailable);
        
        // Ratios of normal to selected texture size, stored on difficultySlides alongside the
        // layout.
        difficultySlides.activeToInactiveHeight = (float)normalTexture.Height / selectedTexture.Height;
        difficultySlides.activeToInactiveWidth = (float)normalTexture.Width / selectedTexture.Width;
        

        float spacingFactor = 0.08f;
        RectOffset inset = new RectOffset();
        {
        // The inset is 4% of the column height on each side; with 60 that rounds 2.4 to 2, and
        // integer division then cuts the top to 2/5 = 0.
        int h = Mathf.RoundToInt(spacingFactor * 0.5f * mainRect.height);
            inset.bottom           = h;
            inset.top              = h;
            inset.right = h; inset.left               = h;}
        inset.top /= 5;
        // RectOffset.Remove shrinks the rect by each side's inset; the same inset is applied to
        // mainRect below, so drawRect and mainRect end up equal.
        difficultySlides.drawRect = inset.Remove(mainRect);
        
        // The info box starts where the uninset column ends and takes the rest of the screen
        // width.
        Rect infoRect = new Rect(mainRect.width, sliderHeight, UIManager.Width - drawRectWidth, yAvailable);
        mainRect = inset.Remove(mainRect);
        
        float squareConstraint = 1.0f;
        float h2 = infoRect.height * squareConstraint;
        // Caps the info box width at its height, so the box is at most square.
        infoRect.width = Mathf.Min (infoRect.width, h2);

        // With the left inset zeroed, the info box keeps its left edge flush with the column's
        // outer edge.
        inset.left = 0;
        infoRect = inset.Remove (infoRect);
        difficultySlides.infoRect = infoRect;
        
        inset = new RectOffset();
        {
        // The text area is inset by 3.2% of the info box height on every side.
        int h = Mathf.RoundToInt(spacingFactor * 0.4f * difficultySlides.infoRect.height);

            inset.bottom           = h;
            inset.top              = h;
            inset.right = h; inset.left               = h;}
        difficultySlides.infoTextRect = inset.Remove(infoRect);
        
        // The title strip height is the serialized factor times the inset column height, and the
        // strip is placed flush with the column's top edge.
        float titleRectHeight = mainRect.height * difficultySlides.titleRectHeight;
        difficultySlides.titleRect = new Rect(mainRect.x, mainRect.yMax - titleRectHeight, mainRect.width, titleRectHeight);
        
        // Slide rects split the column below the title evenly and stack upward from drawRect.y,
        // slide 0 lowest; DrawDifficultySettings later replaces them with the rects it draws.
        Rect slideRect = difficultySlides.drawRect;
        slideRect.yMax -= difficultySlides.titleRect.height;
        slideRect.height /= slidesCount;

        for (int i = 0, c = slidesCount; i < c; ++i)
        {
            difficultySlides.slides[i].rect = slideRect;
            slideRect.y += slideRect.height;
        }
        
        difficultySlides.SelectDifficulty(0);
    
        float smallWidth = difficultySlides.button.Width;
        float smallHeight = difficultySlides.button.Height;
        
        // The start button's lower-left corner sits 0.2 button heights left of and below the text
        // area's lower-left corner; DrawDifficultySettings recomputes this rect while drawing.
        Vector2 buttonStart = difficultySlides.infoTextRect.lowerLeft() - new Vector2(smallHeight * 0.2f, smallHeight * 0.2f);
        difficultySlides.startButtonRect = new Rect(buttonStart.x, buttonStart.y, smallWidth, smallHeight);
    }
    
    protected bool HasDifficultySlides()
    {
        return difficultySlides != null && difficultySlides.slides.Length > 0 ;
    }

    /// <summary>
    /// Any change of slide hides the buy popup.
    /// </summary>
    protected override void SlideChanged(int activeIndex)
    {
        buyLevelPopup.Hide();
    }
    
    /// <summary>
    /// Opens the buy popup for the active slide's level, and does nothing when the index is out of
    /// range, the slide has no level or the level is owned. The previous response is cleared first,
    /// so HandleInput only sees answers given to this popup.
    /// </summary>
    private void ShowLevelBuy()
    {
        int activeIndex = slider.GetActiveSlideIndex();
        if (activeIndex < 0 || activeIndex > menuSlides.Length - 1)
        {
            return;
        }
    
        OnMenuSlideClick onClick = menuSlides[activeIndex].onClick;
        if (onClick.level == null)
        {
            return;
        }
        
        if (!IsLevelBought(onClick.level))
        {
            buyLevelPopup.ResetResponse();
            buyLevelPopup.Show(onClick.level);
        }
    }
    
    /// <summary>
    /// Ownership is looked up in PlayerProgress by the level's hash.
    /// </summary>
    private bool IsLevelBought (EquipOptionAsset level)
    {
        int levelHash = level.Hash;
        return PlayerProgress.IsAcquired(levelHash);
    }
    
    /// <summary>
    /// Store callback. On success it plays the sound picked by the currency field, gives the active
    /// slide the same direct action InitializeScreen gives bought levels, and hides the popup; on
    /// failure nothing changes.
    /// </summary>
    private void OnBuy (bool success)
    {
        if (success)
        {
            int activeIndex = slider.GetActiveSlideIndex();
            OnMenuSlideClick onClick = menuSlides[activeIndex].onClick;
            AudioClip sound = null;
            if (currency == Store.Currency.Gem)
            {
                sound = sndBoughtGold;
            }
            else if (currency == Store.Currency.Gold)
            {
                sound = sndBoughtDiamond;
            }
            // PlaySound receives null when currency matches neither case.
            PlaySound(sound);

            if (isMultiplayerScreen)
            {
                if (isClient)
                {
                    onClick.onClick = OnMenuSlideClickEvent.MultiplayerLevel;
                }
                else
                {
                    onClick.onClick = OnMenuSlideClickEvent.HostMultiplayer;
                }
            }
            else
            {
                onClick.onClick = OnMenuSlideClickEvent.LoadLevel;
            }
            buyLevelPopup.Hide();
        }
    }
    
    /// <summary>
    /// Has two modes. While the buy popup is shown and the store is idle, the slider is disabled
    /// and the popup's response drives purchases. Otherwise the slider is re-enabled and presses go
    /// to the difficulty panel and start button. Base input runs only while the store is not busy.
    /// </summary>
    protected override bool HandleInput ()
    {
        // Here we only need to handle keyboard input, the mouse code is handled by the buylevelpopups
        if (GUINavigator.UsingHint)
        {
            HandleKeyInput();
        }
        if (buyLevelPopup.CurrentGUIState != GUIState.Disabled && !store.busy)
        {
            slider.enabled = false;
            BuyLevelPopup.Response resp = buyLevelPopup.GetResponse();
            if (resp == BuyLevelPopup.Response.Gems)
            {
                int index = slider.GetActiveSlideIndex(  );
                if (menuSlides.Length > index && index >= 0)
                {
                    OnMenuSlideClick onClick = menuSlides[index].onClick;
                    
                    // When funds fall short, the shop opens on tab 4 with the level's diamondCost,
                    // and the slide is remembered so ScreenWillAppear can return to it and reopen
                    // the popup.
                    if (!store.CanBuy (onClick.level, Store.Currency.Gold))
                    {
                        Hashtable data = new Hashtable();
                        data.Add("Tab", 4);
                        data.Add("Gold", onClick.level.Option.diamondCost);
                        returnToSlide = slider.GetActiveSlideIndex();
                        buyLevelPopup.Hide();
                        StackHide();
                        shopScreen.SetActive(true, true, data);
                        shopScreen.SetTempParent(this);
                    }
                    else
                    {
                        // The assignment inside the call records the currency before Buy runs, for
                        // OnBuy to read.
                        store.Buy (onClick.level, currency = Store.Currency.Gold, OnBuy);
                    }
                }
            }
            else if (resp == BuyLevelPopup.Response.Gold)
            {
                int index = slider.GetActiveSlideIndex();
                if (menuSlides.Length > index && index >= 0)
                {
                    OnMenuSlideClick onClick = menuSlides[index].onClick;
                    
                    store.Buy (onClick.level, currency = Store.Currency.Gem, OnBuy);
                }
            }
            else if (resp == BuyLevelPopup.Response.Exit)
            {
                buyLevelPopup.Hide();
            }
            // We handle input differently when using mouse
            else if (!buyLevelPopup.inputActive || !GUINavigator.UsingHint)
            {
                // With no answer, the slider follows the mouse only when the popup isn't taking
                // keyboard input or hint mode is off, and it ignores presses that land on the
                // popup.
                Vector2 mousePos = GUINavigator.ToUIManagerPosition(Input.mousePosition);
                slider.Update(!buyLevelPopup.Contains(mousePos)); // Dont update slider if we click on popup
            }
            
            Vector2 clickPos = GUINavigator.ToUIManagerPosition(GUINavigator.GetClickPos());
            // A click on the status bar's shop link closes the popup.
            if (statusBar.ClickedShopLink(this, clickPos))
            {
                buyLevelPopup.Hide();
            }

            // Responses are cleared every frame, so each one is acted on once.
            buyLevelPopup.ResetResponse();
        }
        else
        {
            // Re-enable slider input if there's no active buylevelpopup
            slider.enabled = true;
            
            // On a fresh press, the difficulty column is hit-tested first, then the start button.
            if (difficultySlides != null && TouchBegan ())
            {
                Vector2 mousePos = GUINavigator.ToUIManagerPosition(Input.mousePosition);
                difficultySlides.UpdateInput(mousePos);

                if (difficultySlides.startButtonRect.Contains(mousePos))
                {
                    // The loop acts only on the active slide, and only when it is listed in
                    // activeSlides and has a level; the screen deactivates only for an owned level
                    // and otherwise stays up.
                    int activeIndex = slider.GetActiveSlideIndex();
                    

                    // Find active level and play it
                    foreach (int index in activeSlides)
                    {
                        OnMenuSlideClick onClick = menuSlides [index].onClick;
                        if (onClick.level != null)
                        {
                            if (index == activeIndex)
                            {
                                menuSlides[index].PerformOnClick(this);
                                if (IsLevelBought(menuSlides[index].onClick.level)) {
                                    SetActive(false, true);
                                }
                            }
                        }
                    }
                }
            }
        }

        // While a purchase is pending, base input is skipped and false is returned.
        if (store.busy)
        {
            return false;
        }
            
        return base.HandleInput();
    }

    /// <summary>
    /// True on the frame the left mouse button or any touch goes down.
    /// </summary>
    private bool TouchBegan()
    {
        bool began = Input.GetMouseButtonDown(0);
        foreach (Touch t in Input.touches)
        {
            began |= t.phase == TouchPhase.Began;
        }
        return began;
    }
    
    /// <summary>
    /// Up and down move between the slider row and the buy row, wrapping: from 0, +1 gives 1, and
    /// another +1 gives 2, which wraps to 0; -1 from 0 wraps to 1. The buy row is skipped when the
    /// popup can't buy.
    /// </summary>
    private void HandleKeyInput ()
    {
        // It is a bit clunky that the elements are handled on a per-need basis, but it was
        // a lot easier to implement this way
        int vertClick = GUINavigator.GetVertical();
        if (vertClick != 0)
        {
            activeVertElement += vertClick;
            if (activeVertElement < SliderYIndex)
            {
                activeVertElement = LevelBuyYIndex;
            }
            else if (activeVertElement > LevelBuyYIndex)
            {
                activeVertElement = SliderYIndex;
            }
            if (activeVertElement == LevelBuyYIndex && !buyLevelPopup.CanBuy())
            {
                activeVertElement = SliderYIndex;
            }
        }
        
        // With the popup closed only the slider row exists, and vertical presses cycle the
        // difficulty highlight instead.
        if (buyLevelPopup.CurrentGUIState == GUIState.Disabled)
        {
            activeVertElement = SliderYIndex;
            if (vertClick != 0 && difficultySlides != null)
            {
                difficultySlides.CycleDifficulty(vertClick);
            }
        }
        
        
        // Both flags are off while the store is busy.
        buyLevelPopup.inputActive =  activeVertElement == LevelBuyYIndex && (!store.busy);
        slider.enabled = activeVertElement == SliderYIndex && (!store.busy);
    }
    
    
    protected override bool GoBack ()
    {
        buyLevelPopup.Hide();
        return base.GoBack();
    }
    
    /// <summary>
    /// Snaps alpha back to full when the screen is active but a fade left it partial. Draw order is
    /// locks, then the difficulty panel, then the status bar, which only appears with the popup.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (CurrentGUIState == GUIState.Active && guiColor.a != 255)
        {
            UpdateGUIAlpha(1);
        }
        DrawSliderLocks();

        if (HasDifficultySlides())
        {
            DrawDifficultySettings();
        }

        if (buyLevelPopup.CurrentGUIState != GUIState.Disabled)
        {
            statusBar.Draw(guiColor);
        }
    }
    
    /// <summary>
    /// Lays out and draws the difficulty panel every frame for the active slide, storing the drawn
    /// slide rects and the start button rect back into difficultySlides for hit-testing. Nothing is
    /// drawn when no slide is active or the slide has no level.
    /// </summary>
    private void DrawDifficultySettings()
    {
        int index = slider.GetActiveSlideIndex();
        OnMenuSlideClick onClick = index > -1 ? (menuSlides[index].onClick) : null;

        if (onClick != null && onClick.level != null)
        {
            DifficultyAsset diff = null;

            float spacing = UIManager.UnitSize * 10;
            float screenSpaceTop = slider.GetSlides()[0].Height * slider.MaxScale;
            // Area under the strip scaled by MaxScale, with a side margin of 10 units and half a
            // margin at the bottom.
            Rect uiArea = new Rect(spacing, screenSpaceTop, UIManager.Width - spacing*2.0f, UIManager.Height - screenSpaceTop - spacing / 2.0f);

            // Areas narrower than 1.5:1 are replaced by a full-width box of aspect 1.6, starting
            // one margin past the strip; a width of 160 gives a height of 100.
            if (uiArea.width / uiArea.height < 1.5f)
            {
                float width = UIManager.Width - spacing*2.0f;
                float height = width / 1.6f;
                float midpoint = (UIManager.Height - height - screenSpaceTop) / 2.0f;
                uiArea = new Rect(spacing, screenSpaceTop + spacing, width, height);
            }

            // The left column takes 47.5% of the width, and the info column takes the remaining
            // 52.5% starting right after it.
            Rect diffRect = uiArea;
            diffRect.width -= uiArea.width * 0.525f;
            Rect infoRect = uiArea;
            infoRect.width -= uiArea.width * 0.475f;
            infoRect.x += diffRect.width;
            // Title strips take the top 14% of the area; the preferred-map strip is 7% high and
            // sits below the title with a gap of 15% of its own height.
            Rect titleRect = diffRect;
            titleRect.height = uiArea.height * 0.14f;
            titleRect.y = uiArea.yMax - uiArea.height * 0.14f;
            
            Rect prefMapRect = diffRect;
            prefMapRect.height = uiArea.height * 0.07f;
            prefMapRect.y = titleRect.yMin - prefMapRect.height * 1.15f;
            
            Rect titleInfoRect = infoRect;
            titleInfoRect.height = uiArea.height * 0.14f;
            titleInfoRect.y = uiArea.yMax - uiArea.height * 0.14f;

            // Slides fill the left column from a quarter margin above the area's bottom up to just
            // under the preferred-map strip.
            Rect drawRect = diffRect;
            drawRect.yMin = (uiArea.yMin + spacing/4.0f);
            drawRect.yMax = prefMapRect.yMin - prefMapRect.height * 0.15f;
            
            Rect textRect = infoRect;
            textRect.yMin = (uiArea.y + spacing/4.0f);
            textRect.yMax = (prefMapRect.yMin);
            
            // Each unselected slide gets height/(n+0.5) plus a step of height/60, and the selected
            // one gets height/(n-1); with 3 slides and height 120 that is about 34.3+2 each and 60
            // for the selected.
            float diffSpacing = drawRect.height / (difficultySlides.slides.Length + 0.5f);
            float diffActiveSpacing = drawRect.height / (difficultySlides.slides.Length - 1.0f);
            float diffSpacingStep = drawRect.height / 60.0f;

            // Slides are placed from the last index down, each moving runningY lower, so the last
            // slide sits highest.
            float runningY = drawRect.yMax;

            for (int i = difficultySlides.slides.Length - 1; i > -1; i--)
            {
                // active is true for every slide except the selected one; those draw the normal
                // texture at the smaller spacing.
                bool active = i != difficultySlides.selected;
                UITexture tex;
                Rect rect;

                int fontSize;
                int height;

                Vector2 titleDrawPos;

                if (active)
                {
                    runningY -= diffSpacing + diffSpacingStep;
                    tex = difficultySlides.slides[i].texture;
                    // The width keeps the texture's aspect at the slot height and is also passed
                    // as the text width.
                    float texWidth = diffSpacing / tex.Height * tex.Width;
                    rect = new Rect(drawRect.x, runningY, texWidth, diffSpacing);
				    fontSize = (int)texWidth;
				    height = (int)diffSpacing;

                    titleDrawPos = rect.position + new Vector2(-diffActiveSpacing / 30.0f, diffActiveSpacing  / 20.0f);
                }
                else
                {
                    runningY -= diffActiveSpacing;
                    tex = difficultySlides.slides[i].selectedTexture;
                    float texWidth = diffActiveSpacing / tex.Height * tex.Width;
                    // The selected slide is shifted left by 1/16 of its width and supplies the
                    // difficulty shown in the info column.
                    rect = new Rect(drawRect.x - texWidth / 16.0f, runningY, texWidth, diffActiveSpacing);
                    diff = difficultySlides.slides[i].difficulty;
                    
                    fontSize = (int)texWidth;
                    height = (int)diffActiveSpacing;

                    titleDrawPos = rect.position + new Vector2(-diffActiveSpacing / 5.0f, diffActiveSpacing  / 5.0f);
                }
                
                DrawTexture(tex, rect, guiColor);

                string diffName = MenuLocalized.Instance.Get(difficultySlides.slides[i].difficulty.translatedTitle).ToUpper();
                float diffTitleFontSize = titleRect.height / 50.0f;
                float ofs = 1.0f;

                // Four black copies offset one unit diagonally form an outline under the dark red
                // title drawn last.
                DrawTextAligned (titleDrawPos + new Vector2(ofs, ofs), diffName, fontSize, height, TextAnchor.LowerRight, blackColor, diffTitleFontSize);
                DrawTextAligned (titleDrawPos + new Vector2(ofs, -ofs), diffName, fontSize, height, TextAnchor.LowerRight, blackColor, diffTitleFontSize);
                DrawTextAligned (titleDrawPos + new Vector2(-ofs, ofs), diffName, fontSize, height, TextAnchor.LowerRight, blackColor, diffTitleFontSize);
                DrawTextAligned (titleDrawPos + new Vector2(-ofs, -ofs), diffName, fontSize, height, TextAnchor.LowerRight, blackColor, diffTitleFontSize);

                Color32 col = new Color32(138, 24, 18, redColor.a);
                DrawTextAligned (titleDrawPos, diffName, fontSize, height, TextAnchor.LowerRight, col, diffTitleFontSize);
                
                // The drawn rect replaces the one from SetupDifficultySlides and is what
                // UpdateInput tests presses against.
                difficultySlides.slides[i].rect = rect;
            }
            
            
            DrawHorizontalGradient(titleRect, blackColor);
            DrawTextAligned ( new Vector3(titleRect.x + UIManager.UnitSize *2, titleRect.y), "SELECT DIFFICULTY", 0, (int)titleRect.height, TextAnchor.MiddleLeft, guiColor, titleRect.height / 40.0f);
            
            // The preferred-difficulty strip is drawn only for clients.
            if (isClient)
            {
                DrawHorizontalGradient(prefMapRect, blackColor);
                DrawTextAligned (new Vector3(prefMapRect.x + UIManager.UnitSize *2, prefMapRect.y), "PREFERRED DIFFICULTY", 0, (int)prefMapRect.height, TextAnchor.MiddleLeft, guiColor, prefMapRect.height / 40.0f);
            }
            
            if (diff != null)
            {
                DrawHorizontalGradient(titleInfoRect, blackColor);
                
                DrawTextAligned (new Vector3(titleInfoRect.x + UIManager.UnitSize *2, titleInfoRect.y), MenuLocalized.Instance.Get(diff.translatedTitle).ToUpper(), 0, (int)titleInfoRect.height, TextAnchor.MiddleLeft, guiColor, titleInfoRect.height / 40.0f);
            }
            
            string diffSummary = MenuLocalized.Instance.GetUpper(diff.translatedSummary);

            float adjustP = 0.8f;
            
            string preferredMap = "";
            // The preferred-map line is added only for clients, and not for slide 0.
            if (index != 0 && isClient)
            {
                string levelName = menuSlides[index].onClick.level.Option.translatedName();
                preferredMap = string.Format("PREFERRED MAP: {0}", levelName);
            }

            // Summary lines are 1.2 pref-map heights tall with a third of that between them,
            // starting one pref-map height below the text area's top.
            float summaryHeight = prefMapRect.height * 1.2f;
            float sumFont = prefMapRect.height / 32.0f;
            float sumDist = summaryHeight / 3.0f;
            Vector3 summaryPos = new Vector3(textRect.x + prefMapRect.height / 4.0f, textRect.yMax - prefMapRect.height);
            DrawSummary(summaryPos, diffSummary, infoRect.width, sumFont, summaryHeight, sumDist, guiColor, preferredMap);
            
           
            // The rect's width is globalButtonH, scaled by the button texture's aspect, and its
            // height is globalButtonW, 2.85 pref-map heights; it sits at the info column's
            // lower-left, pushed out by 1/16 of globalButtonW.
            float globalButtonW = (prefMapRect.height * 2.85f);
            float globalButtonH = globalButtonW / difficultySlides.button.Height * difficultySlides.button.Width;
            
            difficultySlides.startButtonRect = new Rect(infoRect.x - globalButtonW/16.0f, infoRect.y - globalButtonW/16.0f, globalButtonH, globalButtonW);
            if (onClick.level != null)
            {
                Rect butRect = difficultySlides.startButtonRect;

                // The label reads Start for an owned level and Buy otherwise.
                string buttonText = MenuLocalized.Instance.GetUpper(MenuLocalizedID.Start);
                if (!IsLevelBought(onClick.level))
                {
                    buttonText = MenuLocalized.Instance.GetUpper(MenuLocalizedID.Buy);
                }

                Color32 colorSh = new Color32(180, 180, 180, guiColor.a);
                DrawRotatedButton(difficultySlides.button, butRect.center, Vector2.zero, butRect.width, butRect.height, butRect.height / 50.0f, 0.0f, buttonText, colorSh, blackColor);
            }

        }
    }
    
    /// <summary>
    /// Covers each unbought level's slide area with the lock texture; sliderRects is indexed by the
    /// same slide index as menuSlides.
    /// </summary>
    private void DrawSliderLocks()
    {
        Rect[] sliderRects = slider.GetSlideAreas();
        
        foreach (int index in activeSlides)
        {
            OnMenuSlideClick onClick = menuSlides[index].onClick;
            if (onClick.level != null)
            {
                if (!IsLevelBought(onClick.level))
                {
                    Rect r = sliderRects[index];
                    DrawTexture(lockTexture, r, guiColor);
                }
            }
        }
    }
    
    
    /// <summary>
    /// Stretches the gradient texture over rect. The UV rect is collapsed to its middle row, so
    /// only the texture's left-to-right variation shows.
    /// </summary>
    private void DrawHorizontalGradient (Rect rect, Color32 color)
    {
        Vector3 position = new Vector3(rect.x, rect.y);
        Rect uvRect = gradient.Rectangle;
        float scaleY = (float)gradient.Height / gradient.Atlas.height;
        
        float uvDiffSqueeze = uvRect.height;
        uvRect.yMin += uvDiffSqueeze / 2.0f;
        uvRect.yMax -= uvDiffSqueeze / 2.0f;
            
        
        UIManager mngr = UIManager.Instance ();
        mngr.DrawQuad (gradient.Atlas, position, new Vector3(rect.width, 0, 0), new Vector3(0, rect.height, 0), uvRect, color);
    }
    
    /// <summary>
    /// Draws the same kind of quad with the white texture, its UV shrunk on both axes by half the
    /// UV height, filling rect with color.
    /// </summary>
    private void HighlightRect (Rect rect, Color32 color)
    {
        Vector3 position = new Vector3(rect.x, rect.y);
        Rect uvRect = WhiteTexture.Rectangle;
        float scaleY = (float)WhiteTexture.Height / WhiteTexture.Atlas.height;

        float uvDiffSqueeze = uvRect.height;
        uvRect.yMin += uvDiffSqueeze / 2.0f;
        uvRect.yMax -= uvDiffSqueeze / 2.0f;
        uvRect.xMin += uvDiffSqueeze / 2.0f;
        uvRect.xMax -= uvDiffSqueeze / 2.0f;


        UIManager mngr = UIManager.Instance ();
        mngr.DrawQuad (WhiteTexture.Atlas, position, new Vector3(rect.width, 0, 0), new Vector3(0, rect.height, 0), uvRect, color);

    }
    
    
    /// <summary>
    /// Splits text into lines, appends altEnd as a final line when it is not empty, and draws each
    /// line over a gradient bar, stepping down by height plus distance; with height 12 and distance
    /// 4, lines are 16 apart. The first line's measured vertical center positions the bars.
    /// </summary>
    private void DrawSummary (Vector2 position, string text, float width, float size, float height, float distance, Color32 color, string altEnd = "")
    {
        string[] args = text.Split(new char[]{'\n'});
        if (altEnd != string.Empty)
        {
            string[] newArgs = new string[args.Length+1];
            for (int i = 0; i < args.Length; ++i)
            {
                newArgs[i] = args[i];
            }
            newArgs[newArgs.Length-1] = altEnd;
            args = newArgs;
        }
        float px;
        Rect summaryRect = MeasureActiveFont(size, args[0], out px, 0.0f);
        Rect rectSum = new Rect(position.x - height / 4.0f, position.y + summaryRect.center.y - height*0.5f, width, height);
        
        for (int i = 0; i < args.Length; ++i)
        {
            DrawHorizontalGradient(rectSum, blackColor);
            DrawTextAligned (position, args[i], 0, 0, TextAnchor.LowerLeft, color, size);
            position.y -= (height + distance);
            rectSum.y -= (height + distance);
        }
        
    }
    
    /// <summary>
    /// Encodes and measures text with the active font and scales the bounds by size. When
    /// relativepadding is nonzero it grows every side by height times relativepadding and returns
    /// that amount in padding.
    /// </summary>
    private Rect MeasureActiveFont (float size, string text, out float padding, float relativepadding = 0)
    {
        UIFont.Character[] chars = new UIFont.Character[text.Length];
        int count = activeFont.Encode (text, chars);
        
        Rect summaryRect = activeFont.Measure (chars, count);
        summaryRect.width *= size * 1.0f;
        summaryRect.height *= size * 1.0f;
        padding = 0.0f;
        if (relativepadding != 0)
        {
            padding = summaryRect.height * relativepadding;
            summaryRect.xMax += padding;
            summaryRect.yMax += padding;
            summaryRect.xMin -= padding;
            summaryRect.yMin -= padding;
        }
        
        return summaryRect;
    }
    
    /// <summary>
    /// After a shop detour, returns to the remembered slide and flags the buy popup for reopening;
    /// otherwise starts at the slider's start slide. In hint mode focus starts on the slider row,
    /// otherwise on the buy row.
    /// </summary>
    protected override void ScreenWillAppear()
    {
        int slide = slider.StartSlide;
        if (returnToSlide != -1)
        {
            slide = returnToSlide;
            tryShowBuyPopup = true;
            returnToSlide = -1;
        }
        slider.ChangeSlide(slide, true);
        
        if (GUINavigator.UsingHint)
        {
            activeVertElement = SliderYIndex;
        }
        else
        {
            activeVertElement = LevelBuyYIndex;
        }
        
        // When a backup of an earlier session exists, a popup asks about it: Ok (response 0)
        // clears the backup, and No forces the screen back.
        if (GameSessionBackup.HasPreviousSession())
        {
            GenericPopupContent popupContent = new GenericPopupContent(2);
            popupContent.buttonsResponses[0] = 0;
            popupContent.buttonsResponses[1] = 1;
            popupContent.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.Ok).ToUpper();
            popupContent.buttonsText[1] = MenuLocalized.Instance.Get(MenuLocalizedID.No).ToUpper();
            popupContent.caption = MenuLocalized.Instance.Get(MenuLocalizedID.GameSessionLost_Caption).ToUpper();
            popupContent.message = MenuLocalized.Instance.Get(MenuLocalizedID.GameSessionLost_Message).ToUpper();
            popupContent.callback = delegate(int response) {
                    if (response == 0)
                    {
                        GameSessionBackup.Clear();
                    }
                    else
                    {
                        GoBackForced();
                    }
                };
            GenericPopup.Instance.EnqueuePopup(popupContent);
        }
        
        base.ScreenWillAppear();
    }
    
    /// <summary>
    /// Points every slide's click at nextScreen.
    /// </summary>
    public void SetFollowUpScreen(GuiScreen nextScreen)
    {
        for (int i = 0; i < menuSlides.Length; ++i)
        {
            menuSlides[i].onClick.screen = nextScreen;
        }
    }
    
    /// <summary>
    /// An instant activation runs SlideChanged to hide any popup; then, once after a shop detour,
    /// the buy popup is reopened before the base activation runs.
    /// </summary>
    public override void SetActive (bool activate, bool animated, Hashtable data = null)
    {
        if (activate && !animated)
        {
            int activeIndex = slider.GetActiveSlideIndex();
            SlideChanged(activeIndex);
        }
        if (tryShowBuyPopup)
        {
            ShowLevelBuy();
            tryShowBuyPopup = false;
        }
        base.SetActive (activate, animated, data);
    }


    protected override void UpdateAnimation()
    {
        base.UpdateAnimation();
        UpdateGUIAlpha(AnimationValue);
    }
    
    /// <summary>
    /// Maps a 0..1 fade to the alpha of the three working colors; 0.5 gives 127 because the byte
    /// cast truncates 127.5.
    /// </summary>
    private void UpdateGUIAlpha(float alphaValue)
    {
        byte alpha = (byte)(255 * alphaValue);
        
        guiColor.a = alpha;
        redColor.a = alpha;
        blackColor.a = alpha;
    }
    
}
