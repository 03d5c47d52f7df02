/*
 * Builds and runs the end-of-session summary screen: it closes out the play session, then draws
 * its statistics and events as a scrolling list above a row of buttons. Setup must be called
 * first: it banks session gold, snapshots every figure into the stats struct through CollectStats,
 * ends the session, saves progress and submits the score. Each frame, Update calls Draw, which
 * stacks background, header, button row and scrolling content, recording the button rectangles as
 * it goes. HandleInput and GetTouchInput then hit-test clicks and touches against those recorded
 * rectangles, so layout and input share these Rect fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dead;

public class SummaryScreen2 : GuiScreen
{
    /// <summary>
    /// One title/value pair of display strings, filled by the AddRow overloads into statRows.
    /// </summary>
    private struct Row
    {
        public string Title;
        public string Value;

        public Row(string title, string value)
        {
            Title = title;
            Value = value;
        }
    }

    private class FakeTouch
    {
        public TouchPhase phase;
        public Vector2 position;
        public int fingerId;
    }

    /// <summary>
    /// Snapshot of the finished session taken once by CollectStats, so drawing and analytics keep
    /// reading the same figures after GameStatistics.EndSession has run; time is divided by 1000
    /// before being formatted as seconds.
    /// </summary>
    private struct Stats
    {
        public int score;
        public int cash;
        public int rank;
        public int xp;
        public int currentXp;
        public int xpForLevel;
        public int zombiesKilled;
        public int bossesKilled;
        public int headshots;
        public int accuracy;
        public int bulletsFired;
        public long time;
        public int revives;
        public double move;

        /// <summary>
        /// Copy of the session's events; DrawContent filters it into the achievement and challenge
        /// sections.
        /// </summary>
        public List<SessionEvent> events;
    }

    private const float TitleAreaHeight = 40f;
    private const float MarginSize = 34f;
    private const float ColumnAreaHeight = 418f;
    private const float ButtonRowHeight = 86f;
    private const int columns = 3;
    private const int exitBtnHIndex = 4;
    /// <summary>
    /// Response code given to the OK button of the popup raised by GoToLeaderboard.
    /// </summary>
    private const int responseOk = 1;

    public BackgroundArea backgroundAreaController;
    public UIFont headerFont;
    public Texture2D Background;
    public UITexture ExitBtn;
    public UITexture AwardFade;
    public UITexture ScrollBar;
    public UITexture AchievementEarned;
    public UITexture ChallengeCompleted;
    public UITexture genericButton;
    public UITexture LevelUp;
    public UITexture ChallengeUnlocked;
    public UITexture UpgradeOwned; 
    public UITexture Header;
    public UITexture Completed;
    public UITexture Unlocked;
    public UITexture GenericStatIcon;
    public UITexture ScoreIcon;
    public UITexture CashIcon;
    public UITexture XPIcon;
    public UITexture TimeIcon;
    public UISlice9Texture EntryBox;
    public UISlice9Texture ListFrame;
    [HideInInspector]
    public bool IsActive = false;
    public InGameLeaderboard leaderboard;
    public License Gold;

    /// <summary>
    /// Colours whose alpha UpdateGUIAlpha rewrites during the fade, so everything tinted with them
    /// fades together.
    /// </summary>
    private Color32 textColor = UIColor.Text;
    private Rect backgroundArea;
    private Rect titleArea;
    private Rect exitArea;
    private Rect buttonRowArea;

    /// <summary>
    /// Button rectangles rebuilt by DrawButtonRow and DrawCenterButtons each frame, then hit-tested
    /// by HandleInput and GetTouchInput.
    /// </summary>
    private Rect MenuButtonArea;
    private Rect LeaderboardButtonArea;
    private Rect RetryButtonArea;
    private Rect EveryplayButtonArea;
    private TouchScroll touchScroll = new TouchScroll();
    /// <summary>
    /// Accumulated touch-scroll offset, clamped by TouchScroll.LimitScroll in DrawContent before it
    /// shifts the list.
    /// </summary>
    private float scrollOfs;

    /// <summary>
    /// Built in CollectStats from this session's figures; being static, it is reachable through the
    /// type rather than through a screen instance.
    /// </summary>
    public static HighscoreHandler.HighscoreRow playerRow = null;
    /// <summary>
    /// True only when the session was neither online nor a disconnected summary, as decided in
    /// Setup; it gates both drawing and clicking the Retry button.
    /// </summary>
    private bool canShowRestart = false;
    private List<Row> statRows;
    private Stats stats;
    private bool disconectedVersion;
    private Color32 guiColor = UIColor.White;
    private Color32 tableColor = UIColor.DarkGray;
    private Rect contentArea;
    /// <summary>
    /// Total height of the drawn list, measured at the end of DrawContent and used on the next
    /// frame to bound the scroll range.
    /// </summary>
    private float contentHeight = 0f;
    /// <summary>
    /// Icon drawn by DrawStat; callers set it before a run of rows, and it stays in effect until
    /// the next assignment.
    /// </summary>
    private UITexture s_curStatIcon;
    /// <summary>
    /// Tint of the full-screen black quad; its alpha is animated on fade-in and held opaque on
    /// fade-out.
    /// </summary>
    private Color32 BGcolor = UIColor.Black;
    /// <summary>
    /// Set when a touch begins on any button, so the click path in HandleInput does not run the
    /// same button action a second time.
    /// </summary>
    private bool touchActionTaken = false;

    void Start()
    {
        HighscoreHandler.GetHighscoreTable(GlobalGameSettings.leaderboard.hash, (rows) =>
            {
            }
        );
    }

    protected override void InitializeScreen()
    {
        base.InitializeScreen();
        // Layout needs the base screen initialised first, because SetupGUI reads the background
        // area and UI sizes.
        SetupGUI();
    }

    protected override bool GoBack()
    {
        // Back navigation leaves the session through the same analytics-and-menu path as the Menu
        // button, and reports the back action as handled.
        Quit();
        return true;
    }
    
    public void Setup(bool disconected)
    {
        disconectedVersion = disconected;

        // Retry is offered only offline and outside the disconnected variant; Restart repeats the
        // same check.
        canShowRestart = true;
        if (ConnectionController.IsConnected)
        {
            canShowRestart = false;
        }
        else if (disconected)
        {
            canShowRestart = false;
        }

        // Saving progress
        PlayerProgress.AddConsumable(Gold.Hash, GameStatistics.Session.Gold());

        // Stats
        CollectStats();
        // Stats are collected before the session is ended, because CollectStats reads the live
        // session figures.
        GameStatistics.EndSession();
        GameSessionBackup.Clear();

        // Save  player progress
        PlayerProgress.SaveSettings(true, PlayerProgress.ProgressArea.All);

        // Record highscores
        if (GlobalGameSettings.leaderboard.hash != 0)
        {
            // The wave is passed one-based; only leaderboards with a nonzero hash are submitted
            // to, and the same test decides whether the leaderboard button is active.
            HighscoreHandler.SubmitHighscore(
                GlobalGameSettings.leaderboard,
                stats.score,
                WaveManager.Wave + 1,
                PlayerProgress.GetPlayerLevel(),
				stats.revives
            );

            // Also publish to GPG
            if (SocialAPI.Initialized)
            {
                Social.ReportScore((long)stats.score, GlobalGameSettings.leaderboard.GooglePlayID, result =>
                {
                    if (!result)
                    {
                        Debug.LogWarning("Failed to push score to android leaderboard take 1");
                        // If the first report fails, the score is reported once more under the
                        // same ID with a fixed prefix; a second failure is only logged.
                        Social.ReportScore(stats.score, "com.fendalor.thedeadbeginning." + GlobalGameSettings.leaderboard.GooglePlayID, result2 =>
                        {
                            if (!result2)
                            {
                                Debug.LogWarning("Failed to push score to android leaderboard take 2");
                            }
                        });
                    }
                });
            }
        }        
    }

    private void SetupGUI()
    {
        // Positions are scaled from a 896 by 591 design layout to the actual background area; for
        // example, with a background 1792 wide, the 34 margin becomes 34 / 896 * 1792 = 68.
        backgroundAreaController.Initialize(UIManager.Height);
        backgroundArea = backgroundAreaController.GetBackgroundArea();

        // A 1x1 black texture that DrawBackground stretches over the whole screen as a tintable
        // backdrop.
        Background = new Texture2D(1, 1);
        Background.SetPixel(0, 0, Color.black);
        Background.Apply();

        int unitSize = UIManager.UnitSize;
        float marginSize = MarginSize / 896f * backgroundArea.width;
        float titleAreaHeight = TitleAreaHeight / 591f * backgroundArea.height;

        // Y grows upward in this layout, so the title strip is placed just below the top edge,
        // inset by the margin on every side.
        titleArea = new Rect(
            backgroundArea.xMin + marginSize, backgroundArea.yMax - titleAreaHeight - marginSize,
            backgroundArea.width - marginSize * 2, titleAreaHeight
            );

        float columnAreaHeight = ColumnAreaHeight / 591f * backgroundArea.height;
        // Button row height is the scaled design value shrunk by 0.9, e.g. 86 / 591 * 1182 * 0.9 =
        // 154.8.
        float buttonRowHeight = ButtonRowHeight / 591f * backgroundArea.height * .9f;

        // The button row shares the title's x extent and sits one margin above the bottom of the
        // background.
        buttonRowArea = new Rect(titleArea.xMin, backgroundArea.yMin + marginSize, titleArea.width, buttonRowHeight);
    }

    private void CollectStats()
    {
        // The level is read before any XP arithmetic; its experience bounds give progress inside
        // the current level.
        int level = PlayerProgress.GetPlayerLevel();

        stats.score = GameStatistics.Session.Score();
        stats.cash = GameStatistics.Session.Gold();
        stats.rank = PlayerProgress.GetPlayerLevel();
        stats.xp = GameStatistics.Session.XP();
        stats.move = GameStatistics.Session.Move();
		

        int levelStart = PlayerProgress.GetLevelExperience(level);
        int levelEnd = PlayerProgress.GetLevelExperience(level + 1);

        // XP is shown relative to the current level: with the level starting at 1000, the next at
        // 1500 and a total of 1200, the row reads 200/500.
        stats.currentXp = PlayerProgress.GetPlayerExperience() - levelStart;
        stats.xpForLevel = levelEnd - levelStart;

        stats.zombiesKilled = GameStatistics.Session.Sum(
            GameStatistics.Property.Kill,
            GameStatistics.Who.Zombie,
            GameStatistics.With.Any);

        stats.bossesKilled = GameStatistics.Session.Sum(
            GameStatistics.Property.Kill,
            GameStatistics.Who.Boss,
            GameStatistics.With.Any);

        stats.headshots = GameStatistics.Session.Sum(
            GameStatistics.Property.Headshot,
            GameStatistics.Who.Any,
            GameStatistics.With.Any);

        stats.bulletsFired = GameStatistics.Session.BulletsFired();
        int bulletHits = GameStatistics.Session.BulletHits();
        // Integer percentage that truncates, guarded against zero shots: 37 hits from 120 bullets
        // gives 3700 / 120 = 30, and 0 bullets gives 0.
        stats.accuracy = stats.bulletsFired != 0 ? 100 * bulletHits / stats.bulletsFired : 0;
        stats.time = GameStatistics.Session.Time();
        stats.revives = GameStatistics.Session.Revives();
        stats.events = new List<SessionEvent>();
        stats.events.AddRange(GameStatistics.SessionEvents());

        // Leaderboard row for this player, with rank fixed at "1" and the level read at the start
        // of this method.
        playerRow = new HighscoreHandler.HighscoreRow()
        {
            Rank = "1",
            Name = Zenlatec.UserName,
            isPlayer = true,
            Score = stats.score.ToString(),
            ScoreVal = stats.score,
            Wave = WaveManager.Wave.ToString(),
            Level = level.ToString(),
            Revives = stats.revives.ToString()
        };

        // Loaded after playerRow is assigned, so the leaderboard can draw the fresh row.
        leaderboard.LoadLeaderboard();

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("Level", GameStatistics.Level().ToString());
        param.Add("Session time", stats.time.ToString());
        param.Add("On wave", WaveManager.Wave.ToString());
        param.Add("Score", stats.score.ToString());
        param.Add("Xp", stats.xp.ToString());
        param.Add("Gold", stats.cash.ToString());
        param.Add("Rank", stats.rank.ToString());
        param.Add("Revives", stats.revives.ToString());
        param.Add("Move", stats.move.ToString());
        // Each analytics event gets its own parameter set; the dictionary is cleared between
        // events so earlier keys do not leak into the next one.
        FlurryApi.LogEventWithParams("Died", param);

        param.Clear();
        param.Add("Bullets fired", stats.bulletsFired.ToString());
        param.Add("Bullets hit", bulletHits.ToString());
        param.Add("Accuracy", stats.accuracy.ToString());
        param.Add("Headshots", GameStatistics.Session.Sum(GameStatistics.Property.Headshot).ToString());
        // Slot 0 is never filled; each With value 1 to 16 is queried for zombie kills and added
        // under its resolved name only when nonzero, so unused weapons leave no key.
        int[] whos = new int[17];
        for (int i = 1; i < whos.Length; ++i)
        {
            whos[i] = 0;
            whos[i] += GameStatistics.Session.Sum(GameStatistics.Property.Kill, GameStatistics.Who.Zombie, (GameStatistics.With)i);
            if (whos[i] > 0)
            {
                param.Add(GameStatistics.ResolveIntToWithType(i).ToString(), whos[i].ToString());
            }
        }
        FlurryApi.LogEventWithParams("Weapon stats", param);

        param.Clear();
        whos = new int[17];
        for (int i = 1; i < whos.Length; ++i)
        {
            whos[i] = 0;
            // Same scan for items the player used, logged as a separate event.
            whos[i] += GameStatistics.Session.Sum(GameStatistics.Property.UseItem, GameStatistics.Who.Player, (GameStatistics.With)i);
            if (whos[i] > 0)
            {
                param.Add(GameStatistics.ResolveIntToWithType(i).ToString(), whos[i].ToString());
            }
        }
        FlurryApi.LogEventWithParams("Items used stats", param);

        // Rows are built in display order from the localised, upper-cased titles and the snapshot
        // values.
        statRows = new List<Row>();
        AddRow(MenuLocalized.Instance.Get(MenuLocalizedID.SummaryScore).ToUpper(), stats.score);
        AddRow(MenuLocalized.Instance.Get(MenuLocalizedID.SummaryCash).ToUpper(), "$" + stats.cash);
        AddRow(MenuLocalized.Instance.Get(MenuLocalizedID.SummaryRank).ToUpper(), stats.rank);
        AddRow(MenuLocalized.Instance.Get(MenuLocalizedID.SummaryXPGain).ToUpper(), stats.xp);
        AddRow(MenuLocalized.Instance.Get(MenuLocalizedID.SummaryXPTotal).ToUpper(), stats.currentXp + "/" + stats.xpForLevel);
        AddRow(MenuLocalized.Instance.Get(MenuLocalizedID.Revive).ToUpper(), stats.revives);
        AddRow(MenuLocalized.Instance.Get(MenuLocalizedID.SummaryZombies).ToUpper(), stats.zombiesKilled);
        AddRow(MenuLocalized.Instance.Get(MenuLocalizedID.SummaryBosses).ToUpper(), stats.bossesKilled);
		AddRow(MenuLocalized.Instance.Get(MenuLocalizedID.SummaryHeadshots).ToUpper(), stats.headshots);
		AddRow(MenuLocalized.Instance.Get(MenuLocalizedID.SummaryAccuracy).ToUpper(), stats.accuracy + "%");
		AddRow(MenuLocalized.Instance.Get(MenuLocalizedID.SummaryBullets).ToUpper(), stats.bulletsFired);
		// Time is stored in milliseconds and converted to seconds for FormatTime.
		AddRow(MenuLocalized.Instance.Get(MenuLocalizedID.SummaryTime).ToUpper(), FormatTime(stats.time / 1000.0f));
    }

    /// <summary>
    /// Integer convenience form that stores the value as text through the string overload.
    /// </summary>
    private void AddRow(string title, int value)
    {
        AddRow(title, value.ToString());
    }

    private void AddRow(string title, string value)
    {
        statRows.Add(new Row(title, value));
    }

    private string RemoveLineBreaks(string text)
    {
        return text.Replace("\n", " ");
    }

    private float DrawStat(float layoutY, string item, int value)
    {
        return DrawStat(layoutY, item, value.ToString());
    }

    private float DrawStat(float layoutY, string item, float value)
    {
        return DrawStat(layoutY, item, value.ToString());
    }

    /// <summary>
    /// Draws one framed row with icon, left-aligned title and right-aligned value, then returns the
    /// y where the next row starts; with unit 2 and a 40-high icon, the row is 44 high and the next
    /// y is 46 lower.
    /// </summary>
    private float DrawStat(float layoutY, string item, string value)
    {
        float unit = UIManager.UnitSize;
        float lineSpacing = unit;

        float entryHeight = GenericStatIcon.Height + unit * 2;
        // Text starts after the icon column, which is the icon width plus two units in from the
        // content edge.
        float xMin = contentArea.xMin + GenericStatIcon.Width + unit * 2.0f;
        float xMax = contentArea.xMax;
        Rect entryArea = new Rect(xMin, layoutY - entryHeight - unit, xMax - xMin, entryHeight);
        float iconLayoutY = layoutY - entryHeight;

        // With no current icon the row still draws its frame and text, leaving the icon column
        // empty.
        if (s_curStatIcon != null)
        {
            DrawTexture(s_curStatIcon, new Vector3(contentArea.xMin + unit, iconLayoutY), guiColor);
        }
        ListFrame.Draw(contentArea.xMin, entryArea.yMin, contentArea.xMax, entryArea.yMin + entryHeight, guiColor, true);
        DrawTextAligned(new Vector3(entryArea.xMin + 2 * unit, iconLayoutY), item, (int)(entryArea.width - 7 * unit), (int)entryHeight, TextAnchor.MiddleLeft, tableColor);
        DrawTextAligned(new Vector3(entryArea.xMin + 2 * unit, iconLayoutY), value, (int)(entryArea.width - 7 * unit), (int)entryHeight, TextAnchor.MiddleRight, tableColor);

        // Each row advances by its height plus one unit of gap, so row spacing stays fixed no
        // matter how long the text is.
        return (layoutY - entryHeight) - unit;
    }

    /// <summary>
    /// Icon-less row with a single left-aligned text, used for the empty-section placeholders; it
    /// advances by the same step as DrawStat.
    /// </summary>
    private float DrawTextEntry(float layoutY, string text)
    {
        float unit = UIManager.UnitSize;
        float lineSpacing = unit;

        float entryHeight = GenericStatIcon.Height + unit * 2;
        float xMin = contentArea.xMin + unit * 2.0f;
        float xMax = contentArea.xMax;
        Rect entryArea = new Rect(xMin, layoutY - entryHeight - unit, xMax - xMin, entryHeight);
        float iconLayoutY = layoutY - entryHeight;

        ListFrame.Draw(contentArea.xMin, entryArea.yMin, contentArea.xMax, entryArea.yMin + entryHeight, guiColor, true);
        DrawTextAligned(new Vector3(entryArea.xMin + 2 * unit, iconLayoutY), text, (int)(entryArea.width - 7 * unit), (int)entryHeight, TextAnchor.MiddleLeft, tableColor);

        return (layoutY - entryHeight) - unit;
    }

    /// <summary>
    /// Draws the section banner one unit below layoutY and returns a y lower by the banner height
    /// plus two units.
    /// </summary>
    private float DrawCategoryHeader(float layoutY, string text)
    {
        float unit = UIManager.UnitSize;
        Rect headerArea = new Rect(contentArea.xMin, layoutY - Header.Height - unit, contentArea.width, Header.Height);
        DrawTexture(Header, headerArea, guiColor);
        DrawText(new Vector3(headerArea.xMin + unit * 5.0f, headerArea.yMin + unit * 8.0f), text, guiColor);
        layoutY -= Header.Height;
        layoutY -= unit * 2;
        return layoutY;
    }

    /// <summary>
    /// Draws one session event row: type icon or override on the left, a status badge on the right,
    /// and a description fitted to the space between them.
    /// </summary>
    private float DrawEvent(float layoutY, SessionEventType type, string description, UITexture customIcon = null)
    {
        float unit = UIManager.UnitSize;
        float lineSpacing = unit;

        float entryHeight = GenericStatIcon.Height + unit * 2;

        // A non-null customIcon overrides the icon chosen by type; GetIcon falls back to the
        // level-up icon for any other type.
        UITexture icon = GetIcon(type);
        if (customIcon != null) icon = customIcon;
        float xMin = contentArea.xMin + GenericStatIcon.Width + unit * 4.0f;
        // The right edge stops short of the badge width plus four units so the fitted text never
        // runs under the badge.
        float xMax = contentArea.xMax - Unlocked.Width - unit * 4.0f;
        Rect entryArea = new Rect(xMin, layoutY - entryHeight, xMax - xMin, entryHeight);
        float iconLayoutY = (layoutY - entryHeight);
        if (icon != null)
        {
            DrawTexture(icon, new Vector3(contentArea.xMin + unit, iconLayoutY), guiColor);
        }
        Vector3 badgeLayoutPos = new Vector3(xMax + unit, iconLayoutY + unit * 1.0f);
        // Achievement and challenge-completed events share the Completed badge; other types draw
        // no badge.
        if (type == SessionEventType.AchievementEarned)
        {
            DrawTexture(Completed, badgeLayoutPos, guiColor);
        }
        else if (type == SessionEventType.ChallengeUnlocked)
        {
            DrawTexture(Unlocked, badgeLayoutPos, guiColor);
        }
        else if (type == SessionEventType.ChallengeCompleted)
        {
            DrawTexture(Completed, badgeLayoutPos, guiColor);
        }
        ListFrame.Draw(contentArea.xMin, entryArea.yMin, contentArea.xMax, entryArea.yMin + entryHeight, guiColor, true);

        float viewScale = 0.7f;
        uint lineCount = 1;
        // Fits the upper-cased text to the entry width at 0.7 scale, updating lineCount in place.
        String str = UString.FitString(description.ToUpper(), entryArea.width, Font, viewScale, ref lineCount);
        
        UIFont.Character[] chars = new UIFont.Character[str.Length];
        // The fitted string is encoded and measured so the text can be shifted vertically by half
        // its scaled height.
        int size = activeFont.Encode(str, chars);
        Rect measure = activeFont.Measure(chars, size);

        DrawTextAligned(new Vector3(entryArea.xMin, entryArea.yMin + unit * 6.5f + 0.5f * viewScale * measure.height), str, (int)entryArea.width, 0, TextAnchor.UpperLeft, tableColor, viewScale);

        return (layoutY - entryHeight) - unit;
    }

    /// <summary>
    /// Lays out the scrolling list top-down: a stats section, then achievements, then challenges,
    /// each step taking the current y and returning the next one.
    /// </summary>
    private void DrawContent()
    {
        int order = UIManager.UnitSize;
        float contentAreaHeight = 9 * order;
        float marginArea = 6 * order;
        float scrollBarWidth = 8 * order;
        float bottomAreaSize = 8 * order;
        float unit = UIManager.UnitSize;
        float layoutTop = backgroundArea.yMin + 29 * unit;
        float layoutBottom = backgroundArea.yMax - 23 * unit;
        // The content rectangle is inset from the background, 29 units from the bottom and 23 from
        // the top, then shrunk again by four units on each side and three vertically.
        contentArea = new Rect(
            backgroundArea.xMin + bottomAreaSize, layoutTop,
            backgroundArea.xMax - backgroundArea.xMin - bottomAreaSize * 2, layoutBottom - layoutTop
            );
        contentArea = new Rect(contentArea.xMin + 4 * unit, contentArea.yMin + unit, contentArea.width - 8 * unit, contentArea.height - 3 * unit);
        // The list top moves up by the scroll offset, clamped between 0 and the content overflow
        // measured on the previous frame.
        float layoutY = contentArea.yMax + touchScroll.LimitScroll(ref scrollOfs, 0, contentHeight - contentArea.height);
        float startLayoutY = layoutY;
        float spacing = unit * 1.0f;
        // Clipping stays on while the rows are drawn so rows scrolled outside the content area are
        // cut off; it is disabled once the sections are done.
        UIManager.Instance().ClipVerticalScroll(contentArea.yMin, contentArea.yMin + unit * 5, contentArea.yMax, contentArea.yMax + unit);
        #region Player Stats
        {
            layoutY = DrawCategoryHeader(layoutY, "PLAYER STATS");
            s_curStatIcon = ScoreIcon;
            layoutY = DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryScore).ToUpper(), stats.score);
            s_curStatIcon = CashIcon;
            layoutY = DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryCash).ToUpper(), "$" + stats.cash);
            s_curStatIcon = XPIcon;
            layoutY = DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryXPGain).ToUpper(), stats.xp);
            // Total XP reuses the XP icon set for the previous row.
            layoutY = DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryXPTotal).ToUpper(), stats.currentXp + "/" + stats.xpForLevel);
            s_curStatIcon = GenericStatIcon;
            layoutY = DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryZombies).ToUpper(), stats.zombiesKilled);
            layoutY = DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryBosses).ToUpper(), stats.bossesKilled);
            layoutY = DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryHeadshots).ToUpper(), stats.headshots);
            layoutY = DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryAccuracy).ToUpper(), stats.accuracy + "%");
            layoutY = DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryBullets).ToUpper(), stats.bulletsFired);
            s_curStatIcon = TimeIcon;
            layoutY = DrawStat(layoutY, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryTime).ToUpper(), FormatTime(stats.time / 1000.0f));
        }
        #endregion
        #region Achievements
        // Each section filters the same event list by type; sections with no match show a
        // placeholder row so they never appear blank.
        List<SessionEvent> events = stats.events;
        {
            layoutY = DrawCategoryHeader(layoutY, MenuLocalized.Instance._Achievements_Upper);
            bool any = false;
            for (int i = 0; i < events.Count; ++i)
            {
                if (events[i].Type != SessionEventType.AchievementEarned) continue;
                // Only achievements pass their event's own icon as an override; challenges take
                // the icon chosen by type.
                layoutY = DrawEvent(layoutY, events[i].Type, events[i].Value, events[i].icon);
                any = true;
            }
            if (!any)
            {
                layoutY = DrawTextEntry(layoutY, "NO ACHIEVEMENTS");
            }
        }
        #endregion
        #region Challenges
        {
            layoutY = DrawCategoryHeader(layoutY, MenuLocalized.Instance._Challenges_Upper);
            bool any = false;
            for (int i = 0; i < events.Count; ++i)
            {
                if (events[i].Type != SessionEventType.ChallengeUnlocked &&
                    events[i].Type != SessionEventType.ChallengeCompleted) continue;
                layoutY = DrawEvent(layoutY, events[i].Type, events[i].Value);
                any = true;
            }
            if (!any)
            {
                layoutY = DrawTextEntry(layoutY, "NO CHALLENGES");
            }
        }
        #endregion
        UIManager.Instance().ClippingDisable();
        // Measured height plus a five-unit tail; the next frame uses it to bound scrolling.
        contentHeight = (startLayoutY - layoutY) + unit * 5;
    }

    private void Draw()
    {
        // Once the screen is active, alpha is forced to full in case the fade-in ended short of
        // 255.
        if (CurrentGUIState == GUIState.Active)
        {
            if (guiColor.a != 255)
                UpdateGUIAlpha(1.0f);
        }
        
        // Draw order sets stacking: background first, scrolling content last.
        DrawBackground();
        DrawHeader();
        DrawButtonRow();
        DrawContent();
    }

    /// <summary>
    /// Formats as hours, minutes and seconds, e.g. 3725 seconds gives "01h:02m:05s".
    /// </summary>
    private string FormatTime(float seconds)
    {
        TimeSpan interval = TimeSpan.FromSeconds(seconds);
        return String.Format("{0:D2}h:{1:D2}m:{2:D2}s", interval.Hours, interval.Minutes, interval.Seconds);
    }

    private void DrawButtonRow()
    {
        // A one-unit line across the top of the button row, extended two units beyond it on each
        // side.
        DrawTexture(WhiteTexture, new Rect(buttonRowArea.xMin - UIManager.UnitSize*2, buttonRowArea.yMax - UIManager.UnitSize,
            buttonRowArea.width + UIManager.UnitSize*4, UIManager.UnitSize), tableColor);

        float unit = UIManager.UnitSize;
        // Buttons scale with the ratio of the on-screen background height to the background
        // texture's own height.
        float scaleRatio = backgroundArea.height / backgroundAreaController.background.Height;
		Color32 buttonTextColor = UIColor.White;
        
        // Make the button text color darker in the same way as buttons do.
        buttonTextColor.a = guiColor.a;
		
		if (canShowRestart) {
            // Retry sits at the left of the row, inset by 0.2 button widths; its rect is rebuilt
            // only while Retry is shown.
            RetryButtonArea = new Rect(
                buttonRowArea.xMin + genericButton.Width * 0.2f * scaleRatio,
                buttonRowArea.center.y - genericButton.Height / 2 * 1.05f * scaleRatio,
                genericButton.Width * 0.9f * scaleRatio, genericButton.Height * 0.9f * scaleRatio);
            DrawRotatedButton(genericButton, new Vector3(RetryButtonArea.center.x, RetryButtonArea.center.y), Vector3.zero,
            RetryButtonArea.width, RetryButtonArea.height, 1.0f, 0.0f, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryRetryButton).ToUpper(),
            guiColor, buttonTextColor);
        }

        // Menu sits at the right edge less seven units, with the same size and vertical placement
        // as Retry.
        MenuButtonArea = new Rect(
            buttonRowArea.xMax - genericButton.Width * 1.0f * scaleRatio - unit*7,
            buttonRowArea.center.y - genericButton.Height / 2 * 1.05f * scaleRatio,
            genericButton.Width * 0.9f * scaleRatio, genericButton.Height * 0.9f * scaleRatio);
		
		DrawRotatedButton(genericButton, new Vector3(MenuButtonArea.center.x, MenuButtonArea.center.y), Vector3.zero,
            MenuButtonArea.width, MenuButtonArea.height, 1.0f, 0.0f, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryMenuButton).ToUpper(),
            guiColor, buttonTextColor);

        DrawCenterButtons(scaleRatio, buttonTextColor);
    }

    /// <summary>
    /// Places the leaderboard button, and the Everyplay button when a recording exists, in the
    /// space between Retry and Menu.
    /// </summary>
    private void DrawCenterButtons(float scaleRatio, Color32 buttonTextColor)
    {
        bool showEveryplay = CCEveryplay.hasRecorded;
        if (showEveryplay)
        {
            RectOffset offset = new RectOffset();
            offset.left = offset.right = UIManager.UnitSize;

            Rect freeArea = new Rect();
            freeArea.xMin = RetryButtonArea.xMax;
            freeArea.yMin = MenuButtonArea.yMin;
            freeArea.xMax = MenuButtonArea.xMin;
            freeArea.yMax = MenuButtonArea.yMax;

            // RectOffset.Remove shrinks a rect by the offset's edges; here each edge loses one
            // unit horizontally.
            freeArea = offset.Remove(freeArea);

            // The free span is halved: the left half becomes the leaderboard button and the next
            // half to its right becomes the Everyplay button, each inset again by one unit per
            // side.
            Rect leaderboardArea = freeArea;
            leaderboardArea.width *= 0.5f;
            LeaderboardButtonArea = offset.Remove(leaderboardArea);

            Rect everyplayArea = leaderboardArea;
            everyplayArea.x += everyplayArea.width;
            EveryplayButtonArea = offset.Remove(everyplayArea);

            DrawRotatedButton(genericButton, EveryplayButtonArea.center, Vector3.zero,
            EveryplayButtonArea.width, EveryplayButtonArea.height, 1.0f, 0.0f, "Everyplay".ToUpper(),
            guiColor, buttonTextColor);
        }
        else
        {
            // Without a recording the leaderboard button is centred on the background and widened
            // to 1.3 button widths.
            LeaderboardButtonArea = new Rect(
            backgroundArea.center.x - genericButton.Width * 0.675f * scaleRatio,
            buttonRowArea.center.y - genericButton.Height / 2 * 1.05f * scaleRatio,
            genericButton.Width * 1.3f * scaleRatio, genericButton.Height * 0.9f * scaleRatio);
        }

        // Check if there exists a scoreboard. {No scoreboard}
        if (GlobalGameSettings.leaderboard.hash != 0)
        {
            DrawRotatedButton(genericButton, new Vector3(LeaderboardButtonArea.center.x, LeaderboardButtonArea.center.y), Vector3.zero,
            LeaderboardButtonArea.width, LeaderboardButtonArea.height, 1.0f, 0.0f, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryLeaderboardButton).ToUpper(),
            guiColor, buttonTextColor);
        }
        else
        {
            // With no leaderboard the button is still drawn, darkened 45% toward black as a
            // disabled look.
            Color32 backupTint = guiColor;
            Color32 btnsHalfBrightness = Color32.Lerp(backupTint, Color.black, 0.45f);
            Color32 textHalfBrightness = Color32.Lerp(buttonTextColor, Color.black, 0.45f);

            // Lerping toward opaque black also raises alpha, so the GUI alpha is restored to keep
            // the dimmed button in step with the fade.
            btnsHalfBrightness.a = guiColor.a;
            textHalfBrightness.a = guiColor.a;

            DrawRotatedButton(genericButton, new Vector3(LeaderboardButtonArea.center.x, LeaderboardButtonArea.center.y), 
            Vector3.zero, LeaderboardButtonArea.width, LeaderboardButtonArea.height, 1.0f, 0.0f, 
            MenuLocalized.Instance.Get(MenuLocalizedID.SummaryLeaderboardButton).ToUpper(), btnsHalfBrightness, textHalfBrightness);
        }
    }

    /// <summary>
    /// Maps an event type to its icon; unlisted types get the level-up icon.
    /// </summary>
    private UITexture GetIcon(SessionEventType type)
    {
        switch (type)
        {
            case SessionEventType.LevelUp:
                return LevelUp;
            case SessionEventType.AchievementEarned:
                return AchievementEarned;
            case SessionEventType.ChallengeCompleted:
                return ChallengeCompleted;
            case SessionEventType.ChallengeUnlocked:
                return ChallengeUnlocked;
            default:
                return LevelUp;
        }
    }

    private void DrawHeader()
    {
        Color32 textColor = UIColor.Red;
        textColor.a = guiColor.a;

        // Header text is drawn with this screen's Font at 1.2 scale, in red faded with the GUI
        // alpha.
        activeFont = Font;
        // The disconnected variant set in Setup swaps the header for the disconnected title.
        String titleHeader = disconectedVersion ? MenuLocalized.Instance.Get(MenuLocalizedID.Disconnected).ToUpper() : MenuLocalized.Instance.Get(MenuLocalizedID.SummaryHeader).ToUpper();
        DrawTextAligned(new Vector3(titleArea.xMin + UIManager.UnitSize * 2, titleArea.yMin), titleHeader,
            (int)titleArea.width, (int)titleArea.height,
            TextAnchor.MiddleLeft, textColor, 1.2f);

        activeFont = Font;
        // Underline placed 1.5 units below the title strip, extended two units beyond it on each
        // side.
        DrawTexture(WhiteTexture, new Rect(titleArea.xMin - UIManager.UnitSize * 2, titleArea.yMin - UIManager.UnitSize * 1.5f,
            titleArea.width + UIManager.UnitSize * 4, UIManager.UnitSize), tableColor);
    }

    private void DrawBackground()
    {
        UIManager ui = UIManager.Instance();
        UITexture backTex = backgroundAreaController.background;
        // Full-screen quad of the 1x1 black texture, tinted by BGcolor so it fades in behind the
        // summary.
        ui.DrawQuad(Background,
            new Vector3(0, 0, 0), new Vector3(UIManager.Width, 0, 0), new Vector3(0, UIManager.Height, 0),
            new Rect(0, 0, 1, 1), BGcolor);
        DrawTexture(backTex, backgroundArea, guiColor);
    }

    protected override void Update()
    {
        base.Update();

        // Drawing and its layout updates run every frame except when disabled, including during
        // fade animations.
        if (CurrentGUIState != GUIState.Disabled)
            Draw();
    }

    /// <summary>
    /// A click is routed to the first button whose area contains it, with Retry only counted when
    /// canShowRestart is set. A click is ignored when its touch already ran a button action as it began.
    /// </summary>
    protected override bool HandleInput()
    {
        // The base handler can veto input, in which case nothing here runs.
        if (!base.HandleInput())
            return false;

        // Touches are handled first so touchActionTaken is current before the click is checked.
        GetTouchInput();
        if(!touchActionTaken && GUINavigator.GotClick())
        {
            Vector2 position = GUINavigator.ToUIManagerPosition(GUINavigator.GetClickPos());
            // Button areas are tested in a fixed order, so where rectangles overlap, the earlier
            // button wins.
            if (canShowRestart && RetryButtonArea.Contains(position))
            {
                Restart();
            }
            else if (MenuButtonArea.Contains(position))
            {
                Quit();
            }
            else if (LeaderboardButtonArea.Contains(position))
            {
                GoToLeaderboard();
            }
            else if (EveryplayButtonArea.Contains(position))
            {
                // Report Session Info to Everyplay
                var session = new Dictionary<string, object>
                {
                    {"level_id", GameStatistics.Level().ToString()},
                    {"level", (int)GameStatistics.Level()},
                    {"score", stats.score},
                    {"wave", WaveManager.Wave},
                    {"revives", stats.revives},
                    {"time", stats.time}
                };

                Everyplay.SetMetadata(session);
                Everyplay.ShowSharingModal();
            }
        }

        return true;
    }

    /// <summary>
    /// Cancel input leaves the session through Quit.
    /// </summary>
    private void HandleKeyInput()
    {
        if(GUINavigator.IsCancelDown())
        {
            Quit();
        }
    }

    /// <summary>
    /// Restarts in place: the screen is hidden at once, the game unpaused and a restart broadcast
    /// to the Player.
    /// </summary>
    private void Restart()
    {
        // Never restart in case of internet mode
        if (ConnectionController.IsConnected || disconectedVersion)
            return;

        // With no Player in the scene nothing happens and the screen stays up.
        Player player = FindObjectOfType(typeof(Player)) as Player;
        if (player)
        {
            SetActive(false, false);
            GameTime.SetPaused(false, true);
            player.BroadcastRestart();

            // Recording resumes only when a PlayerRecorder exists in the scene.
            PlayerRecorder recorder = GameObject.FindObjectOfType<PlayerRecorder>();
            if (recorder)
            {
                Everyplay.StartRecording();
            }
        }
    }

    /// <summary>
    /// Logs the quit with the snapshot figures, then unpauses, aborts the current mission and loads
    /// the main menu.
    /// </summary>
    private void Quit()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("Level", GameStatistics.Level().ToString());
        param.Add("Score", stats.score.ToString());
        param.Add("On wave", WaveManager.Wave.ToString());
        param.Add("Revives", stats.revives.ToString());
        param.Add("Session time", stats.time.ToString());
        FlurryApi.LogEventWithParams("Quit Game Session", param);

        GameTime.SetPaused(false, true);
        MissionsContainer.AbortMission();
        Loader.LoadMainMenu();
    }

    private void GoToLeaderboard()
    {
        // With a leaderboard set, this screen hides and the leaderboard screen is shown, both
        // animated.
        if(GlobalGameSettings.leaderboard.hash != 0)
        {
            SetActive(false, true);
            leaderboard.SetActive(true, true);
        }
        else
        {
            // Cannot show leaderboards because server table is not defined
            MenuLocalized localized = MenuLocalized.Instance;
            // Otherwise a single-button popup explains that the leaderboard is unavailable, with
            // all texts upper-cased using the menu's culture.
            GenericPopupContent data = new GenericPopupContent(1);
            data.buttonsText[0] = localized.Get(MenuLocalizedID.Ok).ToUpper(localized.culture);
            data.buttonsResponses[0] = responseOk;
            data.caption = localized.Get(MenuLocalizedID.LeaderboardHeader).ToUpper(localized.culture);
            data.message = localized.Get(MenuLocalizedID.Casual_NotAvailable).ToUpper(localized.culture);
			
			GenericPopup.Instance.EnqueuePopup(data);
        }
    }
	
	/// <summary>
	/// Unlike Rect.Contains, this test includes the max edges, so a point exactly on a button's
	/// right or top border still counts.
	/// </summary>
	bool Inside(Vector2 position, Rect area) {
		return position.x >= area.xMin && position.x <= area.xMax &&
			position.y >= area.yMin && position.y <= area.yMax;
	}

    public override void SetActive(bool activate, bool animated, Hashtable data = null)
    {
        // IsActive mirrors the requested state before the base class starts any animation.
        IsActive = activate;
        base.SetActive(activate, animated, data);
    }

    protected override void UpdateAnimation()
    {
        base.UpdateAnimation();
        float value = AnimationValue;

        if (CurrentGUIState == GUIState.AnimateIn)
        {
            // Mathf.Lerp clamps its factor, so alpha stays 0 for the first half of the animation
            // and then rises linearly: a value of 0.75 gives 0.5, and BGcolor alpha becomes 127.
            float valueAlpha = Mathf.Lerp(0.0f, 1.0f, value * 2.0f - 1.0f);
            BGcolor.a = (byte)(valueAlpha * 255);
            UpdateGUIAlpha(valueAlpha);
        }
        else if (CurrentGUIState == GUIState.AnimateOut)
        {
            float valueAlpha = Mathf.Lerp(0.0f, 1.0f, value * 2.0f - 1.0f);
            // On the way out the backdrop stays opaque while the GUI alpha follows the same curve.
            BGcolor.a = (byte)(255);
            UpdateGUIAlpha(valueAlpha);
        }
    }

    private void UpdateGUIAlpha(float alphaValue)
    {
        // Clamped and truncated to a byte: 0.5 gives 127.5, stored as 127.
        Byte alphaByte = (Byte)Mathf.Clamp(255 * alphaValue, 0, 255);
        textColor.a = alphaByte;
        tableColor.a = alphaByte;
        guiColor.a = alphaByte;
    }

    /// <summary>
    /// Runs button actions as a touch begins and feeds touch movement to the list scroller.
    /// </summary>
    private void GetTouchInput()
    {
        foreach (Touch t in Input.touches)
        {
            Vector2 position = GUINavigator.ToUIManagerPosition(t.position);
            if (t.phase == TouchPhase.Began)
            {
                // Recorded for every new touch, so a touch away from all buttons clears the flag
                // and re-enables the click path.
                touchActionTaken = Inside(position, MenuButtonArea) || Inside(position, RetryButtonArea) || Inside(position, LeaderboardButtonArea) || Inside(position, EveryplayButtonArea);
                if (Inside(position, MenuButtonArea))
				{
                    Quit();
				}
                else if(Inside(position, RetryButtonArea))
                {
                    // Restart carries its own online and disconnected guard.
                    Restart();
                }
                else if(Inside(position, LeaderboardButtonArea))
                {
                    GoToLeaderboard();
                }
                else if (Inside(position, EveryplayButtonArea))
                {
                    // Report Session Info to Everyplay
                    var session = new Dictionary<string, object>
                    {
                        {"level_id", GameStatistics.Level().ToString()},
                        {"level", (int)GameStatistics.Level()},
                        {"score", stats.score},
                        {"wave", WaveManager.Wave},
                        {"revives", stats.revives},
                        {"time", stats.time}
                    };

                    Everyplay.SetMetadata(session);
                    Everyplay.ShowSharingModal();
                }

                // Only one finger scrolls at a time, and only if its touch began inside the
                // content area.
                if (!touchScroll.IsScrolling())
                {
                    if (contentArea.Contains(position))
                    {
                        touchScroll.StartScroll(t.fingerId, position);
                    }
                }
            }
            else if (t.phase == TouchPhase.Stationary || t.phase == TouchPhase.Moved)
            {
                // Moved and stationary touches add the scroller's per-frame delta, which
                // DrawContent clamps on the next draw.
                scrollOfs += touchScroll.UpdateScroll(t.fingerId, position);
            }
            else
            {
                // Every other phase, such as ended or cancelled, stops the scroll for that finger.
                touchScroll.StopScroll(t.fingerId, position);
            }
        }
    }
}
