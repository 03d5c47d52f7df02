/*
 * Shows a seven-slot daily reward panel where the player previews any day's reward and claims the
 * one whose index matches the stored unclaimed day. Show sets the current day and the selection.
 * Each frame, Update streams in a large preview image for the selected reward and then calls Draw,
 * which rebuilds the slot and claim-button rectangles that HandleTouchInput later hit-tests. Claim
 * moves the pending index into the last-claimed field, grants the reward's license tree as
 * consumables, saves item progress and reschedules a local notification. Fading drives one shared
 * colour, and UpdateGUIAlpha copies its alpha into the other drawing colours so they fade
 * together.
 */
using System;

using UnityEngine;


public class DailyRewardScreen : GuiScreen
{
    public UITexture background;
    public UITexture exitButton;
    public UITexture claimedItemBG;
    public UITexture unavailableItemBG;
    public UITexture currentItemBanner;
    public UITexture itemChecked;
    public UITexture unclaimedItemOverlay;
    public UITexture cashTexture;
    public UITexture firstTimeTexture;
    public UITexture topBackground;
    public UISlice9Texture boxSlice9;
    /// <summary>
    /// Rebuilt every frame by DrawTitleArea as the exit button rectangle grown by
    /// exitSelectionPadding units on each side, then passed to SetActiveBounds as the navigation
    /// highlight.
    /// </summary>
    private UnityEngine.Rect exitButtonSelection;
    /// <summary>
    /// Besides the title layout, Claim passes this value as the first argument of
    /// DateTimeExt.nextDayAt, so changing it also moves the notification time.
    /// </summary>
    private const int titleAreaHeight = 12;
    private const int verticalMarginLeft = 10;
    private const int verticalMarginRight = 5;
    private const int horizontalMargin = 3;
    private const int BGoffsetHor = 3; //number of pixels to offset background to the right
    private const int bottomMargin = 8;
    private const int slotSpacing = 4;
    private const int slotTitleHeight = 8;    
    private const float messageFontSize = 0.75f;
    private const float exitSelectionPadding = 4.5f;

    /// <summary>
    /// When this is false during hint navigation, bounds drawing is switched off but key input is
    /// still handled.
    /// </summary>
    public bool inputActive = true; // input is only active when necessary
    
    private UnityEngine.Vector2 backgroundPos;
    private UnityEngine.Vector2 exitButtonPos;
    private UnityEngine.Rect titleArea;
    private UnityEngine.Rect rewardArea;
    private string fittedMessageString;

    /// <summary>
    /// Set only to 0, in InitializeScreen; HandleKeyInput treats 0 as the exit button.
    /// </summary>
    private int activeElement;
    public static DailyRewardScreen Instance;

    /// <summary>
    /// Day index given to Show; Draw compares selected against it to choose the past, today or
    /// upcoming caption.
    /// </summary>
    private int days = 0;
    /// <summary>
    /// Eight entries for the 4-by-2 grid built by GenerateSlots; slot 0 holds no item image, so
    /// item k is drawn into slot k+1.
    /// </summary>
    private UnityEngine.Rect[] slotTitle = new UnityEngine.Rect[8];
    private UnityEngine.Rect[] slotImage = new UnityEngine.Rect[8];
    /// <summary>
    /// Seven entries filled by GenerateRewardImages; an entry stays null when its asset lookup
    /// returns null.
    /// </summary>
    private UITexture[] itemImages = new UITexture[7];
    /// <summary>
    /// Index into recurringReward that drives the preview, the caption and CanClaim; it changes
    /// only through Show or a tap on a different slot.
    /// </summary>
    private int selected = 0;

    private StreamingTexture streamingTexture = new StreamingTexture();
    /// <summary>
    /// Set by LoadBigImage and cleared once Update has started the load, so each request is issued
    /// only once.
    /// </summary>
    private bool pendingFileRequest = false;
    /// <summary>
    /// Recomputed in every Draw and read by HandleTouchInput, so touches are tested against the
    /// last drawn frame.
    /// </summary>
    private UnityEngine.Rect[] slotsRect = new UnityEngine.Rect[7];

    /// <summary>
    /// Written by Draw after its layout step and read by HandleTouchInput to detect taps on the
    /// claim button.
    /// </summary>
    private UnityEngine.Rect btnRect = new UnityEngine.Rect(0f, 0f, 0f, 0f);

    /// <summary>
    /// A null Atlas means no preview is drawn: LoadBigImage clears it and Update fills it once the
    /// stream finishes.
    /// </summary>
    private UITexture charPreviewTexture;
    private string largeImagePath;

    /// <summary>
    /// Colour animated by UpdateGUIAlpha; the other colours below only borrow its alpha.
    /// </summary>
    private UnityEngine.Color32 guiColor = UIColor.White;
    private UnityEngine.Color32 TableColor = UIColor.Black;
    private UnityEngine.Color32 disabledColor = new UnityEngine.Color32(70, 70, 70, 255); // Cool gray
    private UnityEngine.Color32 titleColor = new UnityEngine.Color32(128, 0, 0, 255);

    public AudioClip clickSnd;
    public AudioClip cachingSnd;
    public UITexture button;

    /// <summary>
    /// Registers the static Instance, may swap the day-7 reward for a level-dependent one, then
    /// creates the preview texture and lays out the GUI.
    /// </summary>
    protected override void InitializeScreen()
    {
        base.InitializeScreen();

        Instance = this;

        RewardsHandling rewards = GetComponent<RewardsHandling>();
        // Only runs when there is a seventh slot (index 6) to overwrite.
        if(rewards.recurringReward != null &&
          rewards.recurringReward.Length > 6)
        {
            int playerLevel = PlayerProgress.GetPlayerLevel();
            int lastDayLevelIndex = -1;
            // Assumes lastDayRewards is sorted by levelRequired and stops at the first entry above
            // the player's level. Example: requirements 1, 5, 10 at level 7 leave index 1; at
            // level 0 the index stays -1 and day 7 is unchanged.
            for(int i = 0, cnt = rewards.lastDayRewards.Length;i < cnt; ++i)
            {
                if(rewards.lastDayRewards[i].levelRequired <= playerLevel)
                {
                    lastDayLevelIndex = i;
                }else
                {
                    break;
                }
            }
            if(lastDayLevelIndex >= 0)
            {
                rewards.recurringReward[6] = rewards.lastDayRewards[lastDayLevelIndex].reward;
            }
        }

        activeElement = 0;
        // A 1-by-1 placeholder whose Atlas stays null until Update assigns the streamed texture.
        charPreviewTexture = ScriptableObject.CreateInstance<UITexture>();
        charPreviewTexture.Rectangle = new UnityEngine.Rect(0, 0, 1, 1);        
        SetupGUI();
    }    

    void OnDestroy()
    {
        // Clears the static only if it still points here, so a newer screen's registration
        // survives this one's destruction.
        if(Instance == this)
        {
            Instance = null;
        }
        streamingTexture.Destroy();
        streamingTexture = null;
    }

    protected override bool GoBack()
    {
        return base.GoBack();
    }

    void SetupGUI()
    {
        // Centres the background on screen, then shifts it right by BGoffsetHor units; the Vector3
        // is converted to the Vector2 field and its z is dropped.
        backgroundPos = new UnityEngine.Vector3((UIManager.Width - background.Width) / 2 + BGoffsetHor * UIManager.UnitSize,
                                                 (UIManager.Height - background.Height) / 2);
        string rawString = MenuLocalized.Instance._ReturnForMore;
        // Fit width is background.Width minus 15 * 1.2 = 18 units; with a unit size of 2 that is
        // 36 pixels narrower than the background.
        fittedMessageString = UString.FitString(rawString.ToUpper(), background.Width - (25 - 10) * UIManager.UnitSize * 1.2f, Font, messageFontSize);
        GenerateRewardImages();
    }

    UnityEngine.Rect GetActiveBounds()
    {
        return exitButtonSelection;
    }

    /// <summary>
    /// Starts with the current day selected, so the first preview and caption are for today.
    /// </summary>
    public void Show(int dayCount)
    {
        days = dayCount;
        selected = dayCount;
        SetActive(true, false, null);
        LoadImageForSelection();
    }

    public void Hide()
    {
        SetActive(false, false, null);
    }

    /// <summary>
    /// Picks the preview file by comparing license hashes; when the reward matches none of the
    /// three cases, no load starts and any earlier preview stays on screen.
    /// </summary>
    void LoadImageForSelection()
    {
        RewardsHandling rewards = GetComponent<RewardsHandling>();
        Reward reward = rewards.recurringReward[selected];
        int licenseHash = reward.license.Hash;

        if(licenseHash == rewards.cash.Hash)
        {            
            LoadBigImage("cash_big_preview");
        }else if(licenseHash == rewards.firstTimeReward.license.Hash)
        { 
            LoadBigImage("firsttime_reward_big");
        }else
        {
            EquipOptionAsset option = reward.license as EquipOptionAsset;
            if(option != null)
            {
                LoadBigImage(option.Option.largeImage);
            }
        }
    }

    void LoadBigImage(string name)
    {
        largeImagePath = name;
        pendingFileRequest = true;
        // Clearing the atlas hides the old preview until the new file has streamed in.
        charPreviewTexture.Atlas = null;
    }

    protected override void Update()
    {
        // A new file is requested only on a frame when the stream reports nothing finished, so a
        // pending request waits one frame after a completed load.
        if (streamingTexture.Update())
        {
            int unitSize = UIManager.UnitSize;
            charPreviewTexture.Atlas = streamingTexture.Texture;
            // Sizes are in integer arithmetic: a 512-pixel-wide image at unit size 2 is drawn 512
            // * 2 / 4 = 256 wide.
            charPreviewTexture.Width = streamingTexture.Texture.width * unitSize / 4;
            charPreviewTexture.Height = streamingTexture.Texture.height * unitSize / 4;
        } else if (pendingFileRequest)
        {
            streamingTexture.Load("LargeItemImages/" + largeImagePath + ".png");
            pendingFileRequest = false;
        }

        base.Update();
        // Drawing happens here, after base.Update, rather than in a separate paint callback.
        Draw();
    }

    /// <summary>
    /// After Claim sets the stored index to -1, no slot matches, so the button disappears.
    /// </summary>
    bool CanClaim()
    {
        int unclaimedReward = PlayerProgress.Equipment.unclaimedDailyReward;

        // Today is the day to claim.
        return unclaimedReward == selected;
    }

    /// <summary>
    /// Records the claim and clears the pending index before granting and saving, so the saved
    /// Items area already reflects the claim.
    /// </summary>
    void Claim()
    {
        int unclaimedReward = PlayerProgress.Equipment.unclaimedDailyReward;

        RewardsHandling rewards = GetComponent<RewardsHandling>();
        Reward reward = rewards.recurringReward[unclaimedReward];
        PlayerProgress.Equipment.lastClaimedDailyReward = unclaimedReward;
        PlayerProgress.Equipment.unclaimedDailyReward = -1;
        ActivateLicense(reward.license, reward.amount);

        PlayerProgress.SaveSettings(true, PlayerProgress.ProgressArea.Items);

        PlaySound(cachingSnd);

        User user = Zenlatec.ZenlatecUser;
        if(user != null)
        {
            // Adding 0.5 before the int cast rounds non-negative values to the nearest whole
            // number, e.g. 2.6 becomes 3.
            GameStatistics.OnDailyReward((int)(user.recurringReward + 0.5));
        }

        // Schedule next daily reward notification         
        CCNotificationInfo notificationInfo = new CCNotificationInfo("The Dead: Beginning",
                                                                            "Daily Reward",
                                                                            "You can claim your daily reward!",
                                                                            1,
                                                                            DateTimeExt.nextDayAt(titleAreaHeight, 0),
                                                                            null);        
        // Cancelling with the same info before scheduling it again keeps only the newly scheduled
        // notification for this info.
        CCNotificationServices.cancel(notificationInfo);
        CCNotificationServices.schedule(notificationInfo);
    }

    /// <summary>
    /// Adds the license itself and then every sub-license recursively with the sub-license's own
    /// count, not multiplied by the parent count. Example: a license granted 3 times whose
    /// sub-license has count 2 adds 3 of the parent and 2 of the sub-license.
    /// </summary>
    void ActivateLicense(License license, int count)
    {
        PlayerProgress.AddConsumable(license.Hash, count);
        for (int i = 0; i < license.SubLicenses.Length; i++)
        {
            ActivateLicense(license.SubLicenses[i].License, license.SubLicenses[i].Count);
        }
    }

    void Draw()
    {
        RewardsHandling rewards = GetComponent<RewardsHandling>();
        MenuLocalized localization = MenuLocalized.Instance;
        // While animating out, a partly faded colour is pushed back to full alpha before anything
        // is drawn this frame.
        if(CurrentGUIState == GUIState.AnimateOut && guiColor.a != UIColor.White.a)
        {
            UpdateGUIAlpha(1f);
        }        
        DrawTexture(background, backgroundPos, guiColor);
        DrawTitleArea();
        int unitSize = UIManager.UnitSize;
        // yPos starts 20 units below the top edge of the background; the inner panel is 9 units in
        // from each side, and the slot row is inset a further 4 units.
        float yPos = backgroundPos.y + background.Height;
        yPos = yPos - 20 * unitSize;
        float leftMargin = 9 * unitSize;               
        float rightMargin = 9 * unitSize;
        float newBackGroundWidth = background.Width - leftMargin - rightMargin;
        float newBackGroundPosX = backgroundPos.x + leftMargin;
        float newBackGroundMaxX = newBackGroundPosX + newBackGroundWidth;
        newBackGroundPosX = newBackGroundPosX + 4 * unitSize;
        newBackGroundMaxX = newBackGroundMaxX - 4 * unitSize;

        // The height scales topBackground to the panel width while keeping its aspect ratio; its
        // vertical position uses the unscaled height.
        DrawTexture(topBackground, new UnityEngine.Rect(backgroundPos.x + leftMargin, 
                                                       yPos - topBackground.Height,
                                                       newBackGroundWidth,
                                                       topBackground.Height * newBackGroundWidth / topBackground.Width),
                                                       guiColor);

        string messageText = MenuLocalized.Instance._TodaysReward_Upper;
        // Chooses the caption by comparing the selection with today's index; the caption is a
        // format string that receives the reward text as {0}.
        if(selected < days)
        {
            messageText = MenuLocalized.Instance._PastReward_Upper;
        }else if(selected > days)
        {
            messageText = MenuLocalized.Instance._Upcoming_Upper;
        }

        string rewardDisplayText = string.Empty;
        Reward selectedReward = rewards.recurringReward[selected];        
        int licenseHash = selectedReward.license.Hash;

        if(licenseHash == rewards.cash.Hash)
        {
            // Cash and the starter kit use fixed labels; equipment uses its translated name
            // upper-cased in the menu culture, and any other license leaves the text empty.
            rewardDisplayText = string.Format("{0} {1}", selectedReward.amount, localization._Cash_Upper);
        }else if(licenseHash == rewards.firstTimeReward.license.Hash)
        {
            rewardDisplayText = string.Format("{0} X {1}", selectedReward.amount, MenuLocalized.Instance._StarterKit_Upper);
        }else
        {
            EquipOptionAsset option = selectedReward.license as EquipOptionAsset;
            if(option != null)
            {
                string name = option.Option.translatedFullName().ToUpper(localization.culture);
                rewardDisplayText = selectedReward.amount + " X " + name;
            }
        }
        DrawText(new UnityEngine.Vector3(newBackGroundPosX - 1 * unitSize, yPos - verticalMarginLeft * unitSize), string.Format(messageText, rewardDisplayText), guiColor);

        // A negative margin makes neighbouring slots overlap by half a unit. Width solves 7w + 6m
        // = content width: with 700 pixels and unit 2, w = (700 + 6) / 7 ≈ 100.9, and the last
        // slot ends exactly at the right edge.
        float margin = -0.5f * unitSize;
        float slotWidth = (newBackGroundMaxX - newBackGroundPosX - 6 * margin) / 7;
        float slotYPos = backgroundPos.y + 18 * unitSize;
        for (int i = 0; i < 7; ++i)
        {
            slotsRect[i] = new UnityEngine.Rect(newBackGroundPosX + i * (slotWidth + margin), slotYPos, slotWidth, slotWidth);
            boxSlice9.Draw(slotsRect[i], guiColor);
        }
        for (int i = 0; i < 7; ++i)
        {
            // Slots are framed even when their reward is missing; only the icon is skipped.
            if(i >= rewards.recurringReward.Length) continue; // takes care of migration issues.

            if(rewards.recurringReward[i] == null) continue;

            int selectedLicenseHash = rewards.recurringReward[i].license.Hash;

            Reward reward = rewards.recurringReward[i];
            UITexture image = null;
            float scale = 1;
            if(selectedLicenseHash == rewards.cash.Hash)
            {                
                image = cashTexture;
                scale = 0.6f;
            }else if(selectedLicenseHash == rewards.firstTimeReward.license.Hash)
            {                
                image = firstTimeTexture;
            }else
            {
                EquipOptionAsset option = reward.license as EquipOptionAsset;
                if(option != null)
                {
                    image = option.Option.uiTexture;
                }
            }

            // Day 7 is always drawn at 0.8, which also overrides the 0.6 used for cash.
            if(i == 6) scale = 0.8f;

            if(image == null)
                continue;

            float width = scale * image.Width;
            float height = scale * image.Height;
            UnityEngine.Rect rect = new UnityEngine.Rect(slotsRect[i].center.x - width / 2,
                                 slotsRect[i].center.y - height / 2,
                                 width, height);
            DrawTexture(image, rect, guiColor);
        }

        for (int i = 0; i < 7; ++i)
        {
            int k = i;
            UnityEngine.Rect rect = slotsRect[i];
            // The selected day's label is drawn red and the others black, each keeping the fade
            // alpha.
            UnityEngine.Color32 col = new UnityEngine.Color32(255, 0, 40, guiColor.a);
            if(selected != i)
            {
                col = new UnityEngine.Color32(0, 0, 0, guiColor.a);
            }
            // Labels are 1-based: slot index 0 is shown as day 1.
            DrawScaledTextAligned(new UnityEngine.Vector2(rect.xMin, rect.yMax + 5 * unitSize), string.Format(MenuLocalized.Instance._Day_Upper, k + 1), (int)rect.width, 0, TextAnchor.MiddleCenter, col, 1f, rect.width * 0.85f, 0);
        }

        // Centred between the slot row edges, 80 units below yPos; the preview below shares this
        // vertical position.
        UnityEngine.Rect btnRect = new UnityEngine.Rect((newBackGroundPosX + newBackGroundMaxX - button.Width) / 2,
                             yPos - 80 * unitSize,
                             button.Width, button.Height);
        this.btnRect = btnRect;

        // The preview is drawn first so the claim button, when shown, sits on top of it.
        if(charPreviewTexture != null && charPreviewTexture.Atlas != null)
        {
            DrawTexture(charPreviewTexture, new UnityEngine.Vector2((newBackGroundPosX + newBackGroundMaxX - charPreviewTexture.Width) / 2,
                             yPos - 80 * unitSize), guiColor);
        }

        if(CanClaim())
        {
            UnityEngine.Color col = new UnityEngine.Color32(255, 255, 255, guiColor.a);
            DrawTexture(button, btnRect, col);
            DrawTextAligned(new UnityEngine.Vector2(btnRect.xMin, btnRect.yMin), MenuLocalized.Instance._Claim_Upper, button.Width, button.Height, TextAnchor.MiddleCenter, col);
        }
        // Only the exit button is ever registered as the active bounds.
        SetActiveBounds(GetActiveBounds());
    }

    /// <summary>
    /// Computes the title strip from the screen centre and background size, draws the title and the
    /// exit button, and stores the exit button's hit and highlight rectangles.
    /// </summary>
    private void DrawTitleArea()
    {
        titleArea.xMin = UIManager.Width / 2 - background.Width / 2 + verticalMarginLeft * UIManager.UnitSize;
        titleArea.xMax = UIManager.Width / 2 + background.Width / 2 - verticalMarginRight * UIManager.UnitSize;
        // Integer arithmetic: at unit size 2, 12 * 2 / 4 = 6 pixels, i.e. 3 units below the
        // background height.
        titleArea.yMax = background.Height - titleAreaHeight * UIManager.UnitSize / 4;
        titleArea.yMin = background.Height - 15 * UIManager.UnitSize;

        DrawTextAligned(new UnityEngine.Vector2(titleArea.xMin + UIManager.UnitSize * 3, titleArea.yMin),
                        MenuLocalized.Instance._DailyRewards_Upper,
                        (int)titleArea.width,
                        0,
                        TextAnchor.LowerLeft,
                        titleColor);
        float unit = UIManager.UnitSize;
        exitButtonPos = new UnityEngine.Vector2(titleArea.xMax - exitButton.Width * 1.35f, titleArea.yMin - 1.5f*unit);
        DrawTexture(exitButton, exitButtonPos, guiColor);
        // Padding of 4.5 units per side: at unit size 2, a 40-pixel-wide button gets a
        // 58-pixel-wide selection rectangle.
        exitButtonSelection = new UnityEngine.Rect(exitButtonPos.x - exitSelectionPadding * UIManager.UnitSize,
                             exitButtonPos.y - exitSelectionPadding * UIManager.UnitSize,
                             exitButton.Width + exitSelectionPadding * UIManager.UnitSize * 2,
                             exitButton.Height + exitSelectionPadding * UIManager.UnitSize * 2);
    }

    /// <summary>
    /// Looks up the same asset id for all seven entries and stores each found texture.
    /// </summary>
    private void GenerateRewardImages()
    {
        int[]  NomadGear = {102, 102, 102, 102, 102, 102, 102};
        for(int k = 0; k < NomadGear.Length; ++k)
        {
            EquipOptionAsset reward = EquipOptionAsset.Get(NomadGear[k]);

            if(reward != null)
            {
                UITexture image = reward.Option.uiTexture;
                itemImages[k] = image;
            }else
            {
            }
        }
    }

    /**
      * Generates the rectangle slots where the rewards is contained in.
     */
    private void GenerateSlots()
    {
        // Four icons per row, each a quarter of the title width less 16 pixels; each slot is the
        // icon plus a title strip of slotTitleHeight units.
        float iconWidth = titleArea.width / 4 - 16;
        float yHeight = iconWidth + slotTitleHeight * UIManager.UnitSize;

        rewardArea = titleArea;
        rewardArea.yMin = slotTitleHeight * UIManager.UnitSize + slotSpacing * UIManager.UnitSize;
        rewardArea.height = yHeight * 2 + slotSpacing * UIManager.UnitSize * 3;
        
        for (int k = 0; k < 8; k++)
        {
            float idx = k % 4;
            // Integer division puts k 0–3 in row 1 and k 4–7 in row 0; e.g. k = 5 gives column 1,
            // row 0.
            float idy = 1 - k / 4;
            
            UnityEngine.Rect pos = new UnityEngine.Rect(rewardArea.xMin + slotSpacing * UIManager.UnitSize * (1 + idx) + idx * iconWidth, //xMin of the icon
                                        rewardArea.yMin + slotSpacing * UIManager.UnitSize * (1 + idy) + idy * yHeight, //yMin of the icon
                                        iconWidth, //width of the icon
                                        yHeight); //height of the icon
            UnityEngine.Rect title = pos;
            // The title rect starts 0.9 icon heights up the slot and is nudged half a unit right,
            // leaving the image rect as the slot's square.
            title.yMin += iconWidth * 0.9f;
            title.yMax += iconWidth * 0.05f;
            title.x += UIManager.UnitSize * 0.5f;

            UnityEngine.Rect img = pos;
            img.height = iconWidth;

            slotTitle[k] = title;
            slotImage[k] = img;
        }
    }

    /**
     * Draws the overall rewards screen.
     */
    private void DrawRewards(int Day, UITexture[] itemImages)
    {
        // The order matters: slots must be laid out before drawing, and overlays come last so they
        // sit on top of the items.
        GenerateSlots();
        DrawSlotBGs(Day);
        DrawSlotItems(Day, itemImages);
        DrawSlotOverlays(Day);
    }

    /**
     * Draws the background for each reward slot.
     */ 
    private void DrawSlotBGs(int Day)
    {
        for (int k = 0; k < 8; k++)
        {
            // Slot 0 always gets the unavailable background, like every slot after Day; slots 1 to
            // Day get the claimed one.
            if (k > Day || k == 0) //Upcoming rewards + cash as the first reward is always claimed
            {
                DrawTexture(unavailableItemBG, slotImage[k], guiColor);
            }
            else //Past Rewards or current reward, No need for the open chest since he logs only when he is opening the chest.
            {
                DrawTexture(claimedItemBG, slotImage[k], guiColor);
            }
            if (k == Day) //Current Reward, activate banner over text
            {
                DrawTexture(currentItemBanner, slotTitle[k], guiColor);
            }
        }
    }

    /**
     * Draws the rewards images in the prepared slots.
     */
    private void DrawSlotItems(int Day, UITexture[] items)
    {
        // Item k goes into slot k+1. The rate is never above 1: a 200-wide item in a 100-wide slot
        // gives 0.5 (drawn 100 wide), and a 50-wide item in the same slot also gives 0.5 (drawn 25
        // wide).
        for (int k = 0; k < 7; k++)
        {
            float rate;
            if (slotImage[k + 1].width < items[k].Width)
            {
                rate = slotImage[k + 1].width / items[k].Width;
            }
            else
            {
                rate = items[k].Width / slotImage[k + 1].width;
            }

            UnityEngine.Rect imgRect = new UnityEngine.Rect(slotImage[k + 1].center.x - items[k].Width * rate / 2,
                                 slotImage[k + 1].center.y - items[k].Height * rate / 2,
                                 items[k].Width * rate,
                                 items[k].Height * rate);
            // Items for slots up to Day use the fade colour; later ones use the grey
            // disabledColor.
            DrawTexture(items[k], imgRect, k <= (Day - 1) ? guiColor : disabledColor);
        }
    }

    /// <summary>
    /// Marks today's slot with the unclaimed overlay and each earlier slot except slot 0 with a
    /// check mark.
    /// </summary>
    private void DrawSlotOverlays(int Day)
    {
        for (int k = 0; k < 8; ++k)
        {
            if (k == Day)
            {
                // Once again, no need for open chest since we only get to this menu after we opened the chest.
                DrawTexture(unclaimedItemOverlay, slotImage[k], guiColor);
            }
            else if (k < Day && k != 0)
            {
                // Places the check mark against the slot's right edge, inset by 0.9 of its width
                // and raised 5 percent of its height from yMin.
                DrawTexture(itemChecked, new UnityEngine.Vector2(slotImage[k].xMax - itemChecked.Width * 0.9f, slotImage[k].yMin + itemChecked.Height * 0.05f), guiColor);
            }
        }
    }

    private void DrawMessage()
    {
        // Draws the pre-fitted message 6 pixels right of the title area and 8 units below its
        // yMin, at messageFontSize.
        DrawTextAligned(new UnityEngine.Vector2(titleArea.xMin + 6, titleArea.yMin - UIManager.UnitSize * 8),
                             fittedMessageString,
                             0,
                             0,
                             TextAnchor.UpperLeft,
                             TableColor,
                             messageFontSize);
    }

    /// <summary>
    /// Outlines a rectangle with four strips, each one unit thick.
    /// </summary>
    private void DrawRect(UnityEngine.Rect rectangle, UnityEngine.Color32 color)
    {
        DrawTexture(WhiteTexture, new UnityEngine.Rect(rectangle.xMin, rectangle.yMax, rectangle.width, UIManager.UnitSize), color);
        DrawTexture(WhiteTexture, new UnityEngine.Rect(rectangle.xMin, rectangle.yMin, rectangle.width, UIManager.UnitSize), color);
        DrawTexture(WhiteTexture, new UnityEngine.Rect(rectangle.xMin, rectangle.yMin, UIManager.UnitSize, rectangle.height), color);
        // The negative width makes the right strip span from xMax minus one unit to xMax, keeping
        // it inside the rectangle.
        DrawTexture(WhiteTexture, new UnityEngine.Rect(rectangle.xMax, rectangle.yMin, -UIManager.UnitSize, rectangle.height), color);
    }

    /// <summary>
    /// Half-open bounds test on a position already made relative to the element's origin: x = width
    /// is outside.
    /// </summary>
    private bool Inside(UnityEngine.Vector2 position, int width, int height)
    {
        return position.x >= 0 && position.x < width && position.y >= 0 && position.y < height;
    }

    /// <summary>
    /// A click goes to touch handling and consumes the input; otherwise keys are always handled,
    /// and hint mode only toggles whether bounds are drawn.
    /// </summary>
    protected override bool HandleInput()
    {        
        if(!base.HandleInput()) return false;

        if(GUINavigator.GotClick())
        {   
            HandleTouchInput();
            return true;
        }else if(GUINavigator.UsingHint)
        {
            if(inputActive)
            {
                ShouldDrawBounds(true);
                return HandleKeyInput();
            }
            ShouldDrawBounds(false);
        }
        return HandleKeyInput();
    }

    bool HandleKeyInput()
    {
        if(GUINavigator.IsConfirmDown())
        {
            // Confirm always reports input as handled, but exits only when the exit button is the
            // active element.
            if(activeElement == 0) // exit
            {
                ExitAction();
            }
            return true;
        }else if(GUINavigator.IsCancelDown())
        {
            ExitAction();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Tests the claim button, the seven slots and the exit button against the click converted to
    /// UI coordinates, and always reports the input as handled.
    /// </summary>
    bool HandleTouchInput()
    {   
        UnityEngine.Vector2 clickPos = GUINavigator.ToUIManagerPosition(GUINavigator.GetClickPos());
        RewardsHandling rewards = GetComponent<RewardsHandling>();

        for(int i = 0; i < 7; ++i)
        {
            // This test repeats on each pass of the loop, but Claim sets the pending index to -1,
            // so one click claims at most once.
            if(btnRect.Contains(clickPos))
            {
                if(CanClaim())
                {
                    Claim();
                }
            }

            if(slotsRect[i].Contains(clickPos))
            {
                // Selecting the slot that is already selected does nothing, which avoids reloading
                // the preview and replaying the click sound. Slots without a reward cannot be selected.
                if(selected != i && i < rewards.recurringReward.Length && rewards.recurringReward[i] != null)
                {
                    selected = i;
                    LoadImageForSelection();
                    PlaySound(clickSnd);
                }
            }
        }

        // The exit test runs after the slot loop, so a click can both change the selection and
        // close the screen if the areas overlap.
        if(Inside(clickPos - exitButtonPos, exitButton.Width, exitButton.Height))
        {
            PlaySound(clickSnd);
            ExitAction();
        }
        return true;
    }

    void ExitAction()
    {        
        Hide();
    }

    protected override void UpdateAnimation()
    {
        base.UpdateAnimation();
        // Mathf.Lerp clamps its factor, so alpha stays 0 for animation values up to 0.5 and then
        // rises linearly: 0.75 gives 0.5.
        float aValue = AnimationValue;
        if(CurrentGUIState == GUIState.AnimateIn)
        {
            float actualAlphaValue = UnityEngine.Mathf.Lerp(0.0f, 1.0f, aValue * 2.0f - 1.0f);
            UpdateGUIAlpha(actualAlphaValue);
        }else if(CurrentGUIState == GUIState.AnimateOut)
        {
            float actualAlphaValue = UnityEngine.Mathf.Lerp(0.0f, 1.0f, aValue * 2.0f - 1.0f);
            UpdateGUIAlpha(actualAlphaValue);
        }
    }

    private void UpdateGUIAlpha(float alphaValue)
    {
        // Color32.Lerp interpolates every channel between UIColor.TransparentBlack and
        // UIColor.White; the other colours keep their RGB and only take the new alpha.
        guiColor = UnityEngine.Color32.Lerp(UIColor.TransparentBlack, UIColor.White, alphaValue);
        TableColor.a = guiColor.a;
        disabledColor.a = guiColor.a;
        titleColor.a = guiColor.a;
    }
}
