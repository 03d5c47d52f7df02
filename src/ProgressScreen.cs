/*
 * Shows a scrolling screen of lifetime player stats, achievements and challenges. InitializeScreen
 * sizes the background, builds the Challenges and Achievements lists and copies the lifetime
 * totals into stats. Update then calls Draw on every frame unless the screen is disabled. Draw
 * lays out the title, exit button and list frame, then stacks rows downward from a scroll-shifted
 * top, and each row helper takes the current layoutY and returns the next one. Draw stores the
 * total content height so the next frame's scroll limit knows how far the list can move, while
 * HandleInput turns clicks and touches into navigation and scrollOfs changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Parent: none
/// </summary>
public class ProgressScreen : GuiScreen {
    /// <summary>
    /// Holds a copy of the lifetime totals, taken when the screen initializes, so the list does not
    /// change while it is open.
    /// </summary>
    private struct Stats {
        public int score;
        public int cash;
        public int rank;
        public int xp;
        /// <summary>
        /// Experience earned since the start of the current level. If the level starts at 1000, the
        /// next at 1500 and the player has 1200, this is 200 and xpForLevel is 500, which Draw
        /// shows as "200/500".
        /// </summary>
        public int currentXp;
        public int xpForLevel;
        public int zombiesKilled;
        public int bossesKilled;
        public int headshots;
        public int accuracy;
        public int bulletsFired;
        /// <summary>
        /// Stored in milliseconds. Draw divides it by 1000 before passing it to FormatTime.
        /// </summary>
        public long time;
        public int revives;
        public double move;

        public List<SessionEvent> events;
    }

    private const float TitleAreaHeight = 30f;
    public BackgroundArea backgroundAreaController;
    public UIFont headerFont;

    public Texture2D Background;
    public UITexture ExitBtn;
    public UITexture AwardPlate;
    public UITexture AwardFade;
    public UITexture ScrollBar;
    public UITexture AchievementEarned;
    public UITexture ChallengeUnlocked;
    public UITexture ChallengeCompleted;
    public UITexture UpgradeOwned;
    public UITexture Header;
    public UITexture Completed;
    public UITexture ScoreIcon;
    public UITexture CashIcon;
    public UITexture XPIcon;
    public UITexture GenericStatIcon;
    public UITexture TimeIcon;

    public UISlice9Texture EntryBox;
    public UISlice9Texture ListFrame;

    //audio
    public AudioClip exitScreen;

    /// <summary>
    /// Mirrors the activate flag of the most recent SetActive call.
    /// </summary>
    [HideInInspector]
    public bool IsActive = false;

    /// <summary>
    /// UpdateGUIAlpha rewrites the alpha of these three colors, so anything drawn with them fades
    /// in and out with the screen.
    /// </summary>
    private Color32 textColor = UIColor.Text;
    private Color32 guiColor = UIColor.White;
    private Color32 tableColor = UIColor.DarkGray;

    /// <summary>
    /// Draw rebuilds these rects on every frame. HandleInput reads exitArea and contentArea, so
    /// input is tested against the layout from the last drawn frame, and the rects are empty until
    /// the first Draw.
    /// </summary>
    private Rect backgroundArea;
    private Rect titleArea;
    private Rect exitArea;
    private Rect contentArea;

    /// <summary>
    /// Written at the end of Draw and read at the start of the next Draw as the upper end of the
    /// scroll range. It starts at 0, so the first frame is limited as if there were no content.
    /// </summary>
    private float contentHeight = 0f;
    private float lineSpacing = 0f;

    private bool showMarker;
    private int activeHorzElement;

    private Challenges challenges;
    private Achievements achievements;
    private TouchScroll touchScroll = new TouchScroll();

    /// <summary>
    /// HandleInput adds touch deltas to this value, and Draw clamps it through LimitScroll by
    /// reference before using it.
    /// </summary>
    private float scrollOfs = 0f;

    //stats
    private ProgressScreen.Stats stats;

    /// <summary>
    /// The icon that DrawStat draws. Draw sets it before each group of rows, and later rows in the
    /// group reuse it.
    /// </summary>
    private UITexture s_curStatIcon;

    /// <summary>
    /// Caches wrapped lines by text, width and scale so the text is not wrapped again on every
    /// frame. Entries are never removed.
    /// </summary>
    Dictionary<string, List<string>> lineBreak = new Dictionary<string, List<string>>();

    public ProgressScreen() {
    }

    /// <summary>
    /// SetupGUI runs first so backgroundArea is ready. If there is no ChallengeContainer instance,
    /// the method returns before the lists or the stats are filled.
    /// </summary>
    protected override void InitializeScreen() {
        base.InitializeScreen();

        SetupGUI();

        if (ChallengeContainer.Instance == null) {
            return;
        }

        challenges = new Challenges();
        challenges.Initialize(ChallengeContainer.Instance.Challenges);
        challenges.DryRun();

        achievements = new Achievements();
        achievements.Initialize(AchievementContainer.achievements);

        GetStatsTotal();
    }

    /// <summary>
    /// Sizes the background controller to the UI height and keeps its rect. The entry draw methods
    /// use that rect as the visible bounds when deciding whether to cull.
    /// </summary>
    public void SetupGUI() {
        backgroundAreaController.Initialize(UIManager.Height);

        backgroundArea = backgroundAreaController.GetBackgroundArea();
    }

    private void GetStatsTotal() {
        int level = PlayerProgress.GetPlayerLevel();

        this.stats.score = (GameStatistics.Total.Score());
        this.stats.cash = (GameStatistics.Total.Gold());
        this.stats.rank = (PlayerProgress.GetPlayerLevel());
        this.stats.xp = (GameStatistics.Total.XP());
        this.stats.move = (GameStatistics.Total.Move());

        int xpForThisLevel = PlayerProgress.GetLevelExperience(level);
        int xpForNextLevel = PlayerProgress.GetLevelExperience(level + 1);
        int playerExperience = PlayerProgress.GetPlayerExperience();

        this.stats.currentXp = (playerExperience - xpForThisLevel);
        this.stats.xpForLevel = ((xpForNextLevel - xpForThisLevel));

        this.stats.zombiesKilled = (GameStatistics.Total.Sum(GameStatistics.Property.Kill, GameStatistics.Who.Zombie, GameStatistics.With.Any));
        this.stats.bossesKilled = (GameStatistics.Total.Sum(GameStatistics.Property.Kill, GameStatistics.Who.Boss, GameStatistics.With.Any));
        this.stats.headshots = (GameStatistics.Total.Sum(GameStatistics.Property.Headshot, GameStatistics.Who.Any, GameStatistics.With.Any));
        this.stats.bulletsFired = (GameStatistics.Total.BulletsFired());
        int bulletsHit = GameStatistics.Total.BulletHits();
        // Accuracy is an integer percent that truncates, so 37 hits from 120 shots gives 3700 /
        // 120 = 30. It is 0 when no bullets were fired, which avoids dividing by zero.
        this.stats.accuracy = (this.stats.bulletsFired != 0 ? 100 * bulletsHit / this.stats.bulletsFired : 0);
        this.stats.time = (GameStatistics.Total.Time());
        this.stats.revives = (GameStatistics.Total.Revives());
    }

    /// <summary>
    /// The key joins text, width and scale with dots. A miss calls LineBreakText to wrap the text,
    /// throws away the measured height and stores the lines.
    /// </summary>
    private List<string> LineBreakCache(string text, int width, float scale) {
        string key = text + "." + width + "." + scale;
        if (lineBreak.ContainsKey(key)) {
            return lineBreak[key];
        }

        var textHeight = 0f;
        var val = LineBreakText(text, width, scale, out textHeight, this.Font);
        lineBreak.Add(key, val);
        return val;
    }

    /// <summary>
    /// Draws one achievement row whose height is the icon height plus one unit, and returns layoutY
    /// lowered by that height. The caller subtracts the spacer between rows.
    /// </summary>
    private float DrawAchievement(Rect contentRect, float layoutY, Achievements.Achievement a, bool completed) {
        var unitSize = UIManager.UnitSize;

        var entryHeight = (int)(AchievementEarned.Height + (1f * unitSize));

        var entryBox = new Rect(contentRect.xMin, layoutY - entryHeight, contentRect.width, entryHeight);

        //determine if the entry needs to be rendered
        float boundsMin = this.backgroundArea.yMin;
        float boundsMax = this.backgroundArea.yMax;

        // Rows entirely outside the background area are not drawn, but they still return the same
        // advance, so every later row keeps its position.
        if (entryBox.yMax < boundsMin || entryBox.yMin > boundsMax) {
            return layoutY - entryHeight;
        }

        this.EntryBox.Draw(entryBox, this.guiColor, false);

        var iconRect = new Rect(entryBox.xMin + (1f * unitSize), entryBox.yMin + (0.5f * unitSize), AchievementEarned.Width, AchievementEarned.Height);
        // Falls back to the generic earned icon when the achievement has no icon of its own.
        if (a.icon) {
            this.DrawTexture(a.icon, iconRect, guiColor);
        } else {
            this.DrawTexture(this.AchievementEarned, iconRect, guiColor);
        }

        // The text width leaves room on the right for the Completed badge and its margins. The
        // badge rect starts where the text rect ends.
        var textRect = new Rect(iconRect.xMax + (1f * unitSize), entryBox.yMin, contentRect.xMax - iconRect.xMax - (3f * unitSize) - this.Completed.Width, iconRect.height);
        var completedRect = new Rect(textRect.xMax, textRect.yMin + (2f * unitSize), this.Completed.Width, this.Completed.Height);

        var text = RemoveLineBreaks(a.GetSummary()).ToUpperInvariant();
        var textScale = 0.75f;
        var summary = this.LineBreakCache(text, (int)textRect.width, textScale);
        // Black text that uses the GUI alpha, so it fades together with the rest of the screen.
        var textColor = new Color32(0, 0, 0, this.guiColor.a);
        for (int i = 0; i != summary.Count; ++i) {
            this.DrawTextAligned(new Vector3(textRect.xMin, textRect.yMax - ((i + 1) * 6 * unitSize) - (2f * unitSize)), summary[i], (int)textRect.width, (int)textRect.height,
                TextAnchor.UpperLeft, textColor, textScale);
        }

        if (completed) {
            this.DrawTexture(this.Completed, completedRect, this.guiColor);
        }

        return layoutY - entryHeight;
    }

    /// <summary>
    /// Works like DrawAchievement, but it reads contentArea directly, picks the icon by completion
    /// state and adds its own one-unit gap to the returned position on both the culled and the
    /// drawn path.
    /// </summary>
    private float DrawChallenge(float layoutY, Challenges.Challenge c, bool completed) {
        var unitSize = UIManager.UnitSize;

        var entryHeight = (int)(AchievementEarned.Height + (1f * unitSize));

        var entryBox = new Rect(contentArea.xMin, layoutY - entryHeight, contentArea.width, entryHeight);

        //determine if the entry needs to be rendered
        float boundsMin = this.backgroundArea.yMin;
        float boundsMax = this.backgroundArea.yMax;

        if (entryBox.yMax < boundsMin || entryBox.yMin > boundsMax) {
            return layoutY - entryHeight - 1f * unitSize;
        }

        this.EntryBox.Draw(entryBox, this.guiColor, false);

        var iconRect = new Rect(entryBox.xMin + (1f * unitSize), entryBox.yMin + (0.5f * unitSize), AchievementEarned.Width, AchievementEarned.Height);
        this.DrawTexture(completed ? this.ChallengeCompleted : this.ChallengeUnlocked, iconRect, this.guiColor);

        var textRect = new Rect(iconRect.xMax + (1f * unitSize), entryBox.yMin, contentArea.xMax - iconRect.xMax - (3f * unitSize) - this.Completed.Width, iconRect.height);
        var completedRect = new Rect(textRect.xMax, textRect.yMin + (2f * unitSize), this.Completed.Width, this.Completed.Height);

        var text = RemoveLineBreaks(Challenges.GetDescription(c, false)).ToUpperInvariant();
        var textScale = 0.75f;
        var summary = this.LineBreakCache(text, (int)textRect.width, textScale);
        var textColor = new Color32(0, 0, 0, this.guiColor.a);
        for (int i = 0; i != summary.Count; ++i) {
            this.DrawTextAligned(new Vector3(textRect.xMin, textRect.yMax - ((i + 1) * 6 * unitSize) - (2f * unitSize)), summary[i], (int)textRect.width, (int)textRect.height,
                TextAnchor.UpperLeft, textColor, textScale);
        }

        if (completed) {
            this.DrawTexture(this.Completed, completedRect, this.guiColor);
        }

        return layoutY - entryHeight - 1f * unitSize;
    }

    /// <summary>
    /// Only "\n" is replaced. This lets LineBreakCache decide where each line breaks to fit the row
    /// width.
    /// </summary>
    private string RemoveLineBreaks(string text) {
        return text.Replace("\n", " ");
    }

    private string FormatTime(float seconds) {
        var timespan = TimeSpan.FromSeconds(seconds);
        // The hours come from TotalHours, so they are not wrapped at 24. For example, 90061
        // seconds gives "25h:01m:01s".
        return string.Format("{0:D2}h:{1:D2}m:{2:D2}s", (int)timespan.TotalHours, timespan.Minutes, timespan.Seconds);
    }

    /// <summary>
    /// Lays out and draws the whole screen for one frame. Y grows upward here, so yMax is the top
    /// and each row moves layoutY down.
    /// </summary>
    private void Draw() {
        int unitSize = UIManager.UnitSize;
        float pad = 9 * unitSize;
        float hloc = 6 * unitSize; //where hieghtmarker is on screen
        float titleAreaHeight = 10 * unitSize;
        float vmargin = 1 * unitSize;

        //calculate the render areas for positioning
        //titlearea contains content
        titleArea = new Rect(
            backgroundArea.xMin + pad,
            backgroundArea.yMax - titleAreaHeight - hloc,
            backgroundArea.xMax - backgroundArea.xMin - (2f * pad),
            titleAreaHeight);

        // The exit button is right-aligned to the title strip and sits one unit below it.
        // HandleInput tests clicks against this rect.
        exitArea = new Rect(
            titleArea.xMax - ExitBtn.Width,
            titleArea.yMin - unitSize,
            ExitBtn.Width,
            ExitBtn.Height);

        //Main screenshot background layer
        this.backgroundAreaController.Draw(this, this.guiColor);
        this.DrawHeader();

        this.DrawTexture(ExitBtn, exitArea, this.guiColor);

        float tableWidth = UIManager.UnitSize;

        // The list frame fills the space between 2·hloc above the background bottom and just below
        // the title strip.
        contentArea = new Rect(
            titleArea.xMin + vmargin,
            backgroundArea.yMin + (2f * hloc),
            titleArea.xMax - titleArea.xMin - (2f * tableWidth),
            titleArea.yMin - backgroundArea.yMin - (3f * tableWidth) - (2f * hloc));

        ListFrame.Draw(
            contentArea.xMin, contentArea.yMin,
            contentArea.xMax, contentArea.yMax, this.guiColor, false);

        //recalculate area based on inset
        contentArea = new Rect(
            contentArea.xMin + (2f * unitSize),
            contentArea.yMin + (1f * unitSize),
            contentArea.width - (4f * unitSize),
            contentArea.height - (3f * unitSize));

        //scroll limiting
        float layoutY = contentArea.yMax + touchScroll.LimitScroll(ref scrollOfs, 0f, this.contentHeight - this.contentArea.height);
        float layoutStart = layoutY;

        //finalize list layout
        float entrySpacer = 1 * unitSize;

        // Clipping is turned on before the first row and turned off after the last one, so only
        // the list rows are clipped.
        UIManager.Instance().ClipVerticalScroll(contentArea.yMin, contentArea.yMin + (5 * unitSize), contentArea.yMax, contentArea.yMax + 1 * unitSize);

        layoutY = this.DrawCategoryHeader(layoutY, "PLAYER STATS");

        this.s_curStatIcon = this.ScoreIcon;
        layoutY = this.DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryScore).ToUpper(), this.stats.score.ToString());
        this.s_curStatIcon = this.CashIcon;
        layoutY = this.DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryCash).ToUpper(), "$" + this.stats.cash.ToString());
        this.s_curStatIcon = this.XPIcon;
        layoutY = this.DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryXPGain).ToUpper(), this.stats.xp.ToString());
        layoutY = this.DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryXPTotal).ToUpper(),
            this.stats.currentXp.ToString() + "/" + this.stats.xpForLevel.ToString());
        this.s_curStatIcon = this.GenericStatIcon;
        layoutY = this.DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryZombies).ToUpper(), this.stats.zombiesKilled.ToString());
        layoutY = this.DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryBosses).ToUpper(), this.stats.bossesKilled.ToString());
        layoutY = this.DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryHeadshots).ToUpper(), this.stats.headshots.ToString());
        layoutY = this.DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryAccuracy).ToUpper(), this.stats.accuracy.ToString() + "%");
        layoutY = this.DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryBullets).ToUpper(), this.stats.bulletsFired.ToString());
        this.s_curStatIcon = this.TimeIcon;
        layoutY = this.DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryTime).ToUpper(), this.FormatTime(this.stats.time / 1000f));

        layoutY = this.DrawCategoryHeader(layoutY, MenuLocalized.Instance._Achievements_Upper);
        // Completed achievements are listed first, then the remaining ones, with hidden remaining
        // achievements left out.
        IList<Achievements.Achievement> completedAchiev = this.achievements.GetCompleted();
        foreach (var c in completedAchiev) {
            layoutY = this.DrawAchievement(contentArea, layoutY, c, completed: true) - entrySpacer;
        }
        completedAchiev = this.achievements.GetRemaining();
        foreach (var c in completedAchiev) {
            if (c.IsHidden()) {
                continue;
            }
            layoutY = this.DrawAchievement(contentArea, layoutY, c, completed: false) - entrySpacer;
        }

        //draw challenges
        layoutY = this.DrawCategoryHeader(layoutY, MenuLocalized.Instance._Challenges_Upper);

        // Counts both challenge lists together. When both are empty, a single "NO CHALLENGES" row
        // is drawn instead.
        var nChallenges = 0;
        IList<Challenges.Challenge> completedChallenges = this.challenges.GetCompleted();
        foreach (var c in completedChallenges) {
            layoutY = this.DrawChallenge(layoutY, c, true);
            ++nChallenges;
        }
        completedChallenges = this.challenges.GetRemaining();
        foreach (var c in completedChallenges) {
            layoutY = this.DrawChallenge(layoutY, c, false);
            ++nChallenges;
        }

        if (nChallenges == 0) {
            layoutY = this.DrawTextEntry(layoutY, "NO CHALLENGES");
        }

        UIManager.Instance().ClippingDisable();

        // The height used is the distance all the rows took up plus a 5-unit margin. If
        // layoutStart is 500 and layoutY ends at −300, the height is 800 plus 5 units.
        this.contentHeight = layoutStart - layoutY + 5f * unitSize;
    }

    /// <summary>
    /// Draws one framed stat row across the full content width, with the label aligned left and the
    /// value aligned right in the same text rect. It returns layoutY lowered by the row height plus
    /// one unit. Row size is based on GenericStatIcon, whatever icon is currently set.
    /// </summary>
    private float DrawStat(float layoutY, string item, string value) {
        float unitSize = UIManager.UnitSize;
        float x = unitSize;
        float entryHeight = this.GenericStatIcon.Height + 2f * unitSize;
        float entryXMin = this.contentArea.xMin + this.GenericStatIcon.Width + 2f * unitSize;
        float entryXMax = this.contentArea.xMax;
        Rect entryRect = new Rect(entryXMin, layoutY - entryHeight - 1f * unitSize, entryXMax - entryXMin, entryHeight);
        float iconY = layoutY - entryHeight;

        if (this.s_curStatIcon != null) {
            this.DrawTexture(this.s_curStatIcon, new Vector3(this.contentArea.xMin + 1f * unitSize, iconY), this.guiColor);
        }
        ListFrame.Draw(this.contentArea.xMin, entryRect.yMin, this.contentArea.xMax, entryRect.yMin + entryHeight, this.guiColor, true);

        DrawTextAligned(new Vector3(entryRect.xMin + 2f * unitSize, iconY), item, (int)(entryRect.width - 7f * unitSize), (int)entryHeight,
            TextAnchor.MiddleLeft, this.tableColor, 1f);
        DrawTextAligned(new Vector3(entryRect.xMin + 2f * unitSize, iconY), value, (int)(entryRect.width - 7f * unitSize), (int)entryHeight,
            TextAnchor.MiddleRight, this.tableColor, 1f);

        return layoutY - entryHeight - 1f * unitSize;
    }

    /// <summary>
    /// Draws a stat-style row with a single left-aligned text and no icon. It advances layoutY by
    /// the same amount as DrawStat.
    /// </summary>
    private float DrawTextEntry(float layoutY, string text) {
        float unitSize = UIManager.UnitSize;
        float x = unitSize;
        float entryHeight = this.GenericStatIcon.Height + 2f * unitSize;
        float entryXMin = this.contentArea.xMin + 2f * unitSize;
        float entryXMax = this.contentArea.xMax;
        Rect entryRect = new Rect(entryXMin, layoutY - entryHeight - 1f * unitSize, entryXMax - entryXMin, entryHeight);
        float iconY = layoutY - entryHeight;

        ListFrame.Draw(this.contentArea.xMin, entryRect.yMin, this.contentArea.xMax, entryRect.yMin + entryHeight, this.guiColor, true);

        DrawTextAligned(new Vector3(entryRect.xMin + 2f * unitSize, iconY), text, (int)(entryRect.width - 7f * unitSize), (int)entryHeight,
            TextAnchor.MiddleLeft, this.tableColor, 1f);
        return layoutY - entryHeight - 1f * unitSize;
    }

    /// <summary>
    /// Places the header image one unit below layoutY and lowers layoutY by the header height plus
    /// two units, which leaves one unit of space under the header.
    /// </summary>
    private float DrawCategoryHeader(float layoutY, string text) {
        float unitSize = UIManager.UnitSize;

        var categoryRect = new Rect(this.contentArea.xMin, layoutY - this.Header.Height - 1f * unitSize, this.contentArea.width, this.Header.Height);

        this.DrawTexture(this.Header, categoryRect, this.guiColor);
        this.DrawText(new Vector3(categoryRect.xMin + 5f * unitSize, categoryRect.yMin + 8f * unitSize), text, this.guiColor);

        layoutY -= Header.Height;
        layoutY -= 2f * unitSize;

        return layoutY;
    }

    private void DrawHeader() {
        var textColor = UIColor.Red;
        textColor.a = this.guiColor.a;

        // Switches to the header font only for the title, then restores the normal font so later
        // text is not affected.
        this.activeFont = this.headerFont;
        DrawTextAligned(new Vector3(titleArea.xMin, titleArea.yMin), MenuLocalized.Instance._Progress_Title_Upper, (int)titleArea.width, (int)titleArea.height,
            TextAnchor.UpperLeft, textColor, 1.2f);
        this.activeFont = this.Font;
    }


    /// <summary>
    /// Redraws the screen on every frame while it is not disabled, because this GUI keeps no layout
    /// between frames.
    /// </summary>
    protected override void Update() {
        base.Update();

        if (CurrentGUIState == GUIState.Disabled) {
            return;
        }

        //demand redraw
        if (CurrentGUIState != GUIState.Disabled) {
            Draw();
        }
    }

    /// <summary>
    /// Skips all handling when the base class rejects input. A click inside the exit button plays
    /// the exit sound, goes back and returns before any touch is processed.
    /// </summary>
    protected override bool HandleInput() {
        if (!base.HandleInput()) {
            return false;
        }

        if (GUINavigator.GotClick()) {
            Vector2 pos = GUINavigator.ToUIManagerPosition(GUINavigator.GetClickPos());

            if (exitArea.Contains(pos)) {
                this.PlaySound(exitScreen);
                GoBack();
                return true;
            }
        }

        foreach(Touch t in Input.touches){
            Vector2 pos = GUINavigator.ToUIManagerPosition(t.position);
            
            if(t.phase == TouchPhase.Began)
            {
                // A scroll begins only for a touch that starts inside the list while no other
                // scroll is running.
                if (!touchScroll.IsScrolling() && contentArea.Contains(pos)){
                    touchScroll.StartScroll(t.fingerId, pos);
                }
            }
            else if (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
            {
                scrollOfs += touchScroll.UpdateScroll(t.fingerId, pos);
            }
            else
            {
                // Any other phase, such as ended or canceled, stops the scroll for that finger.
                touchScroll.StopScroll(t.fingerId, pos);
            }
        }
        
        // The swipe delta from TouchScroll is added on every frame, after the touch updates.
        scrollOfs+=touchScroll.GetSwipeDelta();
        return true;
    }

    /// <summary>
    /// A new TouchScroll is created on each activation change, which drops any scroll still in
    /// progress. The value of scrollOfs is kept.
    /// </summary>
    public override void SetActive(bool activate, bool animated, Hashtable data = null) {
        this.touchScroll = new TouchScroll();
        IsActive = activate;
        base.SetActive(activate, animated, data);
    }

    protected override void UpdateAnimation() {
        base.UpdateAnimation();

        //only applied on in/out states
        float t = AnimationValue;

        if (CurrentGUIState == GUIState.AnimateIn) {
            // Mathf.Lerp clamps its factor to 0–1, so the alpha stays 0 for the first half of
            // AnimationValue and then rises to 1. At t = 0.75 the alpha is 0.5.
            float newA = Mathf.Lerp(0, 1f, t * 2 - 1);
            UpdateGUIAlpha(newA);
        } else if (CurrentGUIState == GUIState.AnimateOut) {
            float newA = Mathf.Lerp(0, 1f, t * 2 - 1);
            UpdateGUIAlpha(newA);
        }
    }

    /// <summary>
    /// Applies a new alpha value to gui elements
    /// </summary>
    private void UpdateGUIAlpha(float alphaValue) {
        // The value is clamped before the byte cast so it cannot wrap. An alpha of 0.5 gives
        // 127.5, which truncates to 127.
        byte newAlpha = (byte)Mathf.Clamp(255f * alphaValue, 0f, 255f);
        textColor.a = newAlpha;
        tableColor.a = newAlpha;
        guiColor.a = newAlpha;
    }
}
