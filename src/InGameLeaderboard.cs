/*
 * Shows the end-of-game highscore table as a GuiScreen with a scrollable list of rows and three
 * buttons: Retry, Summary and Menu. SetupGUI must run before anything is drawn, because every
 * layout rectangle used by drawing and hit-testing comes from it. LoadLeaderboard fills
 * highscoreRows from an asynchronous HighscoreHandler callback. Each Update applies inertial
 * scrolling and then calls Draw, which layers background, rows, masking foreground, headers,
 * buttons and borders in a fixed order. HandleInput turns touch drags into scroll offset and
 * velocity, and turns clicks, keyboard or pad input into button actions using the button
 * rectangles stored by the most recent draw.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using Dead;

public class InGameLeaderboard : GuiScreen{
    private const float TitleAreaHeight = 40f;
    private const float ColumnTitleAreaHeight = 54f;
    private const float MarginSize = 34f;
    private const float ColumnTopMargin = 240f;
    private const float ColumnAreaHeight = 290f;
    private const float SideMargin = 60f;
    private const float ScrollWidth = 20f;
    private const float EntryHeight = 34f;
    private const float RankedTopMargin = 30f;
    private const float RankedHeight = 150f;
    private const float RankedWidth = 220f;
    private const float LevelNameWidth = 330f;
    private const float LevelNameHeight = 32f;
    private const float LevelContainerWidth = 396f;
    private const float LevelContainerHeight = 38f;
    private const float ButtonRowHeight = 86f;
    private const int MaxNameLength = 17;
    /// <summary>
    /// Column widths are fractions of backgroundArea.width and are shared by the header labels in
    /// DrawColumn and the row texts in DrawEvent. In a row, the rank width (0.08) plus
    /// RankPartMarging (0.02) adds up to RankPart (0.1), so the later columns start at matching
    /// offsets.
    /// </summary>
    private const float ChallengePart = 0.0990f;
    private const int ShownEntries = 9;
    private const float RankPart = 0.1f;
    private const float RankPartMarging = 0.02f;
    private const float NamePart = 0.32f;
    private const float RevivePart = 0.08f;
    private const float LevelPart = 0.08f;
    private const float WavePart = 0.07f;
    private const float ScorePart = 0.18f;
    private const int columns = 3;
    private const int exitBtnHIndex = 4;
    private const float SampleTime = 0.1f;

    private struct Sample{
        public float value;
        public float time;
    }

    private Color32 textColor = UIColor.Text;

    /// <summary>
    /// ScrollSpeed turns a swipe distance into an initial velocity. ScrollDamp is how much that
    /// velocity loses per second. JoystickScrollSpeed scales keyboard or pad scrolling.
    /// </summary>
    private float ScrollSpeed = 0.16f;
    private float ScrollDamp = 30f;
    private float JoystickScrollSpeed = 75f;

    //Sizes needed for initialization
    public BackgroundArea backgroundAreaController;
    public UIFont headerFont;
    private Rect backgroundArea;
    private Rect titleArea;
    public Texture2D Background;
    private Rect column1Area;
    private Rect column1ItemArea;
    private Rect column1ScrollArea;
    private Rect borderArea;

    private Rect awardArea;

    private float lineSpacing;
    private Rect exitAreaBounds;

    //Exit button

    public UITexture ExitBtn;

    //Column 1 scroll
    private float column1ScrollY = 0;

    /// <summary>
    /// The velocity is added to column1ScrollY once per frame, not scaled by frame time, and Update
    /// damps it toward zero. column1ScrollY above is the pixel distance scrolled from the first row
    /// and is clamped to the valid range in DrawColumnEntries.
    /// </summary>
    private float eventScrollVelocity = 0;
    public UITexture genericButton;
    public UITexture ScrollBar;
    public UITexture ScrollEnd;
    public UITexture AwardFade;
    public UITexture ShareBtn;
    public UITexture ShareBtnInactive;
    public UITexture EntryBackground;
    public UITexture PlayerBackground;
    public SummaryScreen2 summaryscreen;

    // Draw colors
    private Color32 guiColor = UIColor.White;
    private Color32 tableColor = UIColor.DarkGray;

    private Color32 goldColor = new Color32(246,234,4,255);
    private Color32 silverColor = new Color32(215,247,255,255);
    private Color32 bronzeColor = new Color32(234,184,82,255);
    private Color32 alphaColor = new Color32(255, 255, 255, 255);

    private Color32 BGcolor = UIColor.Black;
    [HideInInspector]
    public bool IsActive = false;
    private float SwipeThreshold;
    private float yScale = 1;

    private bool showMarker = false;
    /// <summary>
    /// Selected button for keyboard or pad: 0 is Retry, 1 is Summary, 2 is Menu. Draw uses the same
    /// numbering for the red marker and HandleKeyInput uses it for the confirm action.
    /// </summary>
    private int activeHorzElement = 0;
    private Rect buttonRowArea;
    private Rect RetryButtonArea;
    private Rect MenuButtonArea;
    private Rect SummaryButtonArea;

    /// <summary>
    /// userRow is the row flagged isPlayer in the last loaded table, or null before any data
    /// arrives. highscoreRows is never null after LoadLeaderboard, so Draw can read its Length
    /// while a request is still pending.
    /// </summary>
    private HighscoreHandler.HighscoreRow userRow;
    private HighscoreHandler.HighscoreRow[] highscoreRows;

    int activeLevel = 0;
    private Rect postButtonArea;
    private bool postButtonActive = true;
    private bool isPlayerScoreVisible = false;

    // Touch stuff
    private int fingerId = -1;
    /// <summary>
    /// activeScrollColumn is -1 until a drag starts, and UpdateScroll moves the list only when it
    /// is 0. fingerId above is -1 while no finger is being tracked.
    /// </summary>
    private int activeScrollColumn = -1;
    /// <summary>
    /// AddSample and GetSample read indices 0 to 2 directly, so this array needs at least three
    /// entries whatever columns is set to.
    /// </summary>
    private Sample[] samples = new Sample[columns];  //Must match # of columns
    private FakeTouch myTouch;
    private FakeTouch currentTouch;
    private Vector2 lastTouch;

    /// <summary>
    /// SetupGUI runs first so the layout exists. The scroll bar texture's rectangle is then moved
    /// to its own centre and given zero size.
    /// </summary>
    protected override void InitializeScreen()
    {
        base.InitializeScreen();
        SetupGUI();
        if(ScrollBar != null)
        {
            ScrollBar.Rectangle.x += ScrollBar.Rectangle.width/2;
            ScrollBar.Rectangle.y += ScrollBar.Rectangle.height/2;
            ScrollBar.Rectangle.width = 0;
            ScrollBar.Rectangle.height = 0;
        }
    }

    public void SetupGUI()
    {
        // All sizes come from a reference layout of 896 by 591 scaled to the real background area.
        // For example, a 1792-wide background gives marginX = 34 / 896 × 1792 = 68.
        backgroundAreaController.Initialize(UIManager.Height);
        backgroundArea = backgroundAreaController.GetBackgroundArea();

        // A 1×1 black texture is stretched by DrawBackground and DrawForeground to fill the screen
        // behind the panel.
        Background = new Texture2D(1,1);
        Background.SetPixel(0,0,UnityEngine.Color.black);
        Background.Apply();

        int unitSize = UIManager.UnitSize;
        float marginX = ((float)MarginSize / (float)896) * backgroundArea.width;
        float titleHeight = ((float)TitleAreaHeight / (float)591) * backgroundArea.height;
        float buttonRowHeight = ((float)ButtonRowHeight / (float)591) * backgroundArea.height * 0.90f;
        // UI coordinates grow upward, so the title sits at the top of the background and the
        // button row one margin above its bottom.
        titleArea = new Rect(
            backgroundArea.xMin + marginX,
            backgroundArea.yMax - titleHeight - marginX,
            backgroundArea.width - marginX * 2, titleHeight);

        buttonRowArea = new Rect(titleArea.xMin, backgroundArea.yMin + marginX, titleArea.width,
        buttonRowHeight);

        // The exit touch zone is twice the exit button's size and sits near the right end of the
        // title. GetTouchInput tests it before the list.
        exitAreaBounds = new Rect(titleArea.xMax - ExitBtn.Width * 1.5f,
            titleArea.yMin - unitSize - ExitBtn.Width * 0.5f,
            (float)ExitBtn.Width*2,
            (float)ExitBtn.Height*2);

        //Calculated for the current screen.
        float ColumnAreaHeight2 = ((float)ColumnAreaHeight / (float)591) * backgroundArea.height * 1.15f;
        float sideMargin = ((float)SideMargin / (float)896) * backgroundArea.width;

        column1Area = new Rect(
            backgroundArea.xMin + sideMargin,
            backgroundArea.yMin + marginX*3.7f,
            backgroundArea.width - sideMargin * 2, ColumnAreaHeight2);

        float scrollWidth = ((float)ScrollWidth / (float)896) * backgroundArea.width;
        // The outer border encloses both the title and the button row with two units of padding on
        // each side.
        borderArea.xMin = titleArea.xMin - unitSize*2;
        borderArea.xMax = titleArea.xMax + unitSize*2;
        borderArea.yMax = titleArea.yMax + unitSize*2;
        borderArea.yMin = buttonRowArea.yMin-unitSize*2;

        column1Area.xMin += unitSize;
        column1Area.xMax -= unitSize;
        column1Area.yMin -= unitSize * 1.5f;
        column1Area.yMax -= unitSize;
        // The table area is split into an item area on the left and a scroll strip of scrollWidth
        // on the right. The scroll strip starts one unit to the right of the item area.
        column1ItemArea = column1Area;
        column1ScrollArea = column1Area;
        column1ItemArea.xMax -= scrollWidth;
        column1ScrollArea.xMin = column1ItemArea.xMax + unitSize;
        column1ScrollArea.xMax += unitSize;
        column1ScrollY = 0;

        // One row is one ninth of the item area's height, so ShownEntries rows fit exactly. yScale
        // is the row width over the entry texture width, and every table text is scaled by it.
        awardArea = new Rect(0, 0, column1ItemArea.width - unitSize * 2, column1ItemArea.height / 9);
        yScale = awardArea.width/EntryBackground.Width;

        showMarker = false;
        activeHorzElement = 0;
        // A swipe must travel more than 16 units before StopScroll gives the list any inertia.
        SwipeThreshold = UIManager.UnitSize * 16;
    }

    public void LoadLeaderboard()
    {
        // Scroll state and rows are reset before the request, so an old table is not shown while
        // waiting. If the callback receives null, the table stays empty.
        column1ScrollY = 0;
        eventScrollVelocity = 0;
        userRow = null;
        highscoreRows = new HighscoreHandler.HighscoreRow[0];
        HighscoreHandler.GetHighscoreTable(GlobalGameSettings.leaderboard.hash, (HighscoreHandler.HighscoreRow[] rows) =>
        {
            if(rows == null)
                return;

            // Each row's name is shortened and its score text is rebuilt from ScoreVal. If more
            // than one row has isPlayer set, the last one becomes userRow.
            highscoreRows = HighscoreHandler.ModifyWithLast(rows, SummaryScreen2.playerRow);
            for(int i = 0; i < highscoreRows.Length; i++)
            {
                string name = highscoreRows[i].Name;
                // A name longer than 17 characters keeps its first 13 and gets "..." appended. For
                // example, a 20-character name becomes 16 characters, while names of 14 to 17
                // characters are left unchanged.
                if(name.Length > MaxNameLength)
                {
                    name = name.Substring(0,13);
                    name += "...";
                    highscoreRows[i].Name = name;
                }
                // With the invariant culture and N0, a ScoreVal of 1234567 becomes "1,234,567"
                // whatever the device locale is.
                highscoreRows[i].Score = string.Format(CultureInfo.InvariantCulture, "{0:N0}",highscoreRows[i].ScoreVal);
                if(highscoreRows[i].isPlayer)
                {
                    userRow = highscoreRows[i];
                    LeaderboardScreen2.SetUserRows(userRow, GlobalGameSettings.leaderboard.hash);
                }
            }
        });
    }

    string RemoveLineBreaks(string text)
    {
        return text.Replace("\n", " ");
    }

    void Draw()
    {

        // Once the screen is Active, the alpha is forced back to full, in case the in-animation
        // ended before reaching 1.
        if(CurrentGUIState == GUIState.Active && guiColor.a != 255)
            UpdateGUIAlpha(1f);

        // The order matters. The rows are drawn over the background slice of the list area, and
        // DrawForeground then repaints the background above and below the item area. This covers
        // any row that has scrolled past the list's edges, so it acts as a mask.
        DrawBackground();
        DrawColumnEntries(ref column1ScrollY, column1ItemArea, highscoreRows);

        DrawForeground();
        DrawColumn(column1ItemArea, column1ScrollArea, highscoreRows.Length, column1ScrollY);
        DrawHeader();

        DrawButtonRow();
        DrawBorder();

        if(showMarker)
        {
            // The marker appears only after keyboard or pad input. It outlines the button selected
            // by activeHorzElement, using the button rectangles stored by DrawButtonRow earlier in
            // this frame.
            if(activeHorzElement == 0)
            {
                Color32 markerColor = UIColor.Red;
                markerColor.a = (byte)guiColor.a;
                DrawBounds(RetryButtonArea, markerColor);
            }
            else if(activeHorzElement == 1)
            {
                Color32 markerColor = UIColor.Red;
                markerColor.a = (byte)guiColor.a;
                DrawBounds(SummaryButtonArea, markerColor);
            }
            else if(activeHorzElement == 2)
            {
                Color32 markerColor = UIColor.Red;
                markerColor.a = (byte)guiColor.a;
                DrawBounds(MenuButtonArea, markerColor);
            }
        }
    }

    bool DrawPostButton(Rect targetArea)
    {
        return false;
    }

    /// <summary>
    /// Draws one table row at x, y, where y is the row's bottom edge. The background is one unit
    /// taller and two units wider than awardArea. The text columns are laid out left to right by
    /// adding each width to itemX.
    /// </summary>
    void DrawEvent(float x, float y, HighscoreHandler.HighscoreRow entry)
    {
        int unitSize = UIManager.UnitSize;
        float entryWidth = awardArea.width + unitSize * 2;
        float entryHeight = awardArea.height + unitSize;
        y += unitSize;

        // y has already moved up one unit, but a null entry draws nothing. DrawColumnEntries still
        // lowers y for the next row, so a gap is left.
        if(entry == null)
            return;

        Rect eventArea = new Rect(x - 2, y, entryWidth, entryHeight);

        bool skipTexts = false;
        // The player's row gets its own background texture. DrawPostButton returns false, so
        // skipTexts stays false and the rank is drawn for the player too.
        if(entry.isPlayer)
        {
            DrawTexture(PlayerBackground, eventArea, guiColor);
            isPlayerScoreVisible = DrawPostButton(eventArea);
            skipTexts = isPlayerScoreVisible;
        }
        else
            DrawTexture(EntryBackground, eventArea, guiColor);
        y += unitSize;

        activeFont = headerFont;
        float itemX = x + unitSize;
        float entryHeightSize = entryHeight - unitSize;
        float itemWidth = ((float)backgroundArea.width * 0.08f) - unitSize;
        if(!skipTexts)
            DrawTextAligned(new Vector3(itemX, y), entry.Rank.ToUpper(), (int)itemWidth, (int)entryHeightSize, TextAnchor.MiddleCenter, textColor, 0.7f * yScale);
        itemX += itemWidth+(backgroundArea.width * RankPartMarging);
        itemWidth = ((float)backgroundArea.width * (NamePart));
        DrawTextAligned(new Vector3(itemX, y), entry.Name.ToUpper(), (int)itemWidth, (int)entryHeightSize, TextAnchor.MiddleLeft, tableColor, 0.7f * yScale);
        itemX += itemWidth;
        itemWidth = ((float)backgroundArea.width * RevivePart);
        DrawTextAligned(new Vector3(itemX, y), entry.Revives.ToUpper(), (int)itemWidth, (int)entryHeightSize, TextAnchor.MiddleCenter, tableColor, 0.5f * yScale);
        itemX += itemWidth;
        itemWidth = ((float)backgroundArea.width * LevelPart);
        DrawTextAligned(new Vector3(itemX, y), entry.Level.ToUpper(), (int)itemWidth, (int)entryHeightSize, TextAnchor.MiddleCenter, tableColor, 0.5f * yScale);
        itemX += itemWidth;
        itemWidth = ((float)backgroundArea.width * WavePart);
        DrawTextAligned(new Vector3(itemX, y), entry.Wave.ToUpper(), (int)itemWidth, (int)entryHeightSize, TextAnchor.MiddleCenter, tableColor, 0.5f * yScale);
        itemX += itemWidth;
        itemWidth = ((float)backgroundArea.width * ScorePart);
        // The score uses the full row height as its box, while the other cells use
        // entryHeightSize.
        DrawTextAligned(new Vector3(itemX, y), entry.Score.ToUpper(), (int)itemWidth, (int)awardArea.height, TextAnchor.MiddleCenter, tableColor, 0.7f * yScale);
    }

    /// <summary>
    /// Draws the fade texture across the full row width, with height scale × texture height and the
    /// given alpha. The alpha is cast to byte, so callers need to pass a value from 0 to 255.
    /// </summary>
    void DrawEventFade(float x, float y, float scale, int alpha)
    {
        UIManager manager = UIManager.Instance();
        Color32 alphaColor = UIColor.White;
        alphaColor.a = (byte)alpha;

        manager.DrawQuad(AwardFade.Atlas, new Vector3(x, y),
            new Vector3(awardArea.width, 0),
            new Vector3(0, scale * AwardFade.Height), AwardFade.Rectangle, alphaColor);
    }

    /// <summary>
    /// Clamps scrollY into range and then draws from the first visible row downward. Ten rows are
    /// drawn, one more than ShownEntries, so partly visible rows at both edges are drawn too. For
    /// example, with a row height of 30, UnitSize 2 and 20 rows: totalHeight = 604, maxScroll = 604
    /// − 270 + 2 = 336, and scrollY 45 gives firstItemIndex 1 with overflow 15.
    /// </summary>
    void DrawColumnEntries(ref float scrollY, Rect targetRect, HighscoreHandler.HighscoreRow[] entries, bool Descending = true)
    {
        float height = awardArea.height;

        int totalHeight = entries.Length * (int)awardArea.height + UIManager.UnitSize * 2;
        // When all rows fit, this is 0, so the list cannot scroll.
        int maxScroll = Mathf.Max(0, totalHeight - (int)(awardArea.height * ShownEntries) + UIManager.UnitSize);
        scrollY = Mathf.Clamp(scrollY, 0, maxScroll);

        int firstItemIndex = (int)scrollY / (int)awardArea.height;
        float x = targetRect.xMin + (targetRect.width - awardArea.width) / 2;
        float overflow = scrollY - firstItemIndex * awardArea.height;
        // The first row starts one row below the top of the area and is pushed up by the overflow,
        // so scrolling moves the rows smoothly instead of one whole row at a time.
        float y = targetRect.yMax - UIManager.UnitSize - awardArea.height + overflow;

        for(int i = 0; i < 10; i++)
        {
            int itemIndex;
            // When Descending is false, the same window is read from the end of the array
            // backward.
            if(Descending)
                itemIndex = firstItemIndex + i;
            else
                itemIndex = entries.Length - 1 - firstItemIndex - i;
            if(itemIndex >= 0 && itemIndex < entries.Length)
            {
                // y drops only for rows that exist, so indices outside the array leave no gap.
                DrawEvent(x, y, entries[itemIndex]);
                y -= height;
            }
        }
    }

    /// <summary>
    /// Draws one-unit lines along the four sides of borderArea, each centred on the edge by
    /// offsetting half a unit.
    /// </summary>
    void DrawBorder()
    {
        int unitSize = UIManager.UnitSize;

        //Top border
        DrawTexture(WhiteTexture, new Rect(borderArea.xMin,
            borderArea.yMax - (float)unitSize / 2f,
            borderArea.width, unitSize),
            tableColor);

        //Bottom border
        DrawTexture(WhiteTexture, new Rect(borderArea.xMin,
            borderArea.yMin - (float)unitSize / 2f,
            borderArea.width, unitSize),
            tableColor);

        //Left border
        DrawTexture(WhiteTexture, new Rect(borderArea.xMin - (float)unitSize / 2f, borderArea.yMin,
            unitSize, borderArea.height),
            tableColor);

        //Right border
        DrawTexture(WhiteTexture, new Rect(borderArea.xMax - (float)unitSize / 2f, borderArea.yMin,
            unitSize, borderArea.height),
            tableColor);

    }

    /// <summary>
    /// The button rectangles are rebuilt on every draw and kept in fields. HandleInput hit-tests
    /// clicks against them and Draw outlines the selected one. Before the first draw they are empty
    /// rectangles that contain no point.
    /// </summary>
    private void DrawButtonRow()
    {
        DrawTexture(WhiteTexture, new Rect(buttonRowArea.xMin - UIManager.UnitSize * 2, buttonRowArea.yMax - UIManager.UnitSize, buttonRowArea.width + UIManager.UnitSize * 4, UIManager.UnitSize),
            tableColor);
        int unitSize = UIManager.UnitSize;
        // Button sizes scale with the ratio of the on-screen background height to the background
        // texture's height.
        float Scalingratio = backgroundArea.height/backgroundAreaController.background.Height;
        activeFont = Font;
        Color32 alphaColor = UIColor.White;
        alphaColor.a = (byte)guiColor.a;

        // Retry sits at the left of the row, Summary is wider and placed near backgroundArea's
        // centre, and Menu sits seven units in from the row's right end. All three are vertically
        // centred on the row.
        RetryButtonArea = new Rect(buttonRowArea.xMin+genericButton.Width*0.2f*Scalingratio,
            buttonRowArea.center.y-((genericButton.Height/2)*1.05f*Scalingratio),
            genericButton.Width*0.9f*Scalingratio,
            genericButton.Height*0.9f*Scalingratio);
        DrawRotatedButton(genericButton, new Vector3(RetryButtonArea.center.x,
            RetryButtonArea.center.y), Vector3.zero, RetryButtonArea.width, RetryButtonArea.height, 1f, 0f,
            MenuLocalized.Instance.Get(MenuLocalizedID.SummaryRetryButton).ToUpper(), guiColor, alphaColor );

        SummaryButtonArea = new Rect(backgroundArea.center.x-(genericButton.Width*0.675f*Scalingratio),
            buttonRowArea.center.y-((genericButton.Height/2)*1.05f*Scalingratio),
            genericButton.Width*1.3f*Scalingratio,
            genericButton.Height*0.9f*Scalingratio);
        //Create summary button
        DrawRotatedButton(genericButton, new Vector3(SummaryButtonArea.center.x,SummaryButtonArea.center.y), Vector3.zero, SummaryButtonArea.width,
            SummaryButtonArea.height, 1f, 0f, MenuLocalized.Instance.Get(MenuLocalizedID.LeaderboardSummaryButton).ToUpper(), guiColor, alphaColor);

        MenuButtonArea = new Rect(buttonRowArea.xMax-genericButton.Width*1f*Scalingratio-(unitSize*7),
            buttonRowArea.center.y-((genericButton.Height/2)*1.05f*Scalingratio),
            genericButton.Width*0.9f*Scalingratio,
            genericButton.Height*0.9f*Scalingratio);
        //Create next button
        DrawRotatedButton(genericButton, new Vector3(MenuButtonArea.center.x,MenuButtonArea.center.y), Vector3.zero, MenuButtonArea.width, MenuButtonArea.height,
            1f, 0f, MenuLocalized.Instance.Get(MenuLocalizedID.SummaryMenuButton).ToUpper(), guiColor, alphaColor);
    }

    /// <summary>
    /// Draws the header labels just above the column area, the four edges of the table, and the
    /// scroll thumb plus its two strip lines. Its parameters are the item area, the scroll strip,
    /// the row count and the current scroll.
    /// </summary>
    void DrawColumn(Rect columnArea, Rect scrollArea, int itemCount, float scrollAmount)
    {
        int unitSize = UIManager.UnitSize;
        activeFont = Font;

        // RANK CATEGORY
        float itemX = columnArea.xMin + unitSize;
        // The rank header is 0.1 of the width minus a unit, which matches the rank cell plus its
        // margin in DrawEvent.
        float itemWidth = (((float)backgroundArea.width * RankPart) - unitSize);
        DrawTextAligned(new Vector3(itemX, columnArea.yMax), MenuLocalized.Instance.Get(MenuLocalizedID.LeaderboardRank).ToUpper(), (int)itemWidth, (int)awardArea.height, TextAnchor.MiddleLeft, tableColor, 0.7f * yScale);

        //NAME OR USERNAME CATEGORY
        itemX += itemWidth;
        itemWidth = (((float)backgroundArea.width * NamePart));
        DrawTextAligned(new Vector3(itemX, columnArea.yMax), MenuLocalized.Instance.Get(MenuLocalizedID.LeaderboardName).ToUpper(), (int)itemWidth, (int)awardArea.height, TextAnchor.MiddleLeft, tableColor, 0.7f * yScale);

        //REVIVES CATEGORY
        itemX += itemWidth;
        itemWidth = (((float)backgroundArea.width * RevivePart));
        DrawTextAligned(new Vector3(itemX, columnArea.yMax), MenuLocalized.Instance.Get(MenuLocalizedID.LeaderboardRevive).ToUpper(), (int)itemWidth, (int)awardArea.height, TextAnchor.MiddleCenter, tableColor, 0.5f * yScale);

        //LEVELS CATEGORY
        itemX += itemWidth;
        itemWidth = (((float)backgroundArea.width * LevelPart));
        DrawTextAligned(new Vector3(itemX, columnArea.yMax), MenuLocalized.Instance.Get(MenuLocalizedID.LeaderboardLevel).ToUpper(), (int)itemWidth, (int)awardArea.height, TextAnchor.MiddleCenter, tableColor, 0.5f * yScale);

        //WAVES CATEGORY
        itemX += itemWidth;
        itemWidth = (((float)backgroundArea.width * WavePart));
        DrawTextAligned(new Vector3(itemX, columnArea.yMax), MenuLocalized.Instance.Get(MenuLocalizedID.LeaderboardWave).ToUpper(), (int)itemWidth, (int)awardArea.height, TextAnchor.MiddleCenter, tableColor, 0.5f * yScale);

        //SCORE CATEGORY
        itemX += itemWidth;
        itemWidth = ((float)backgroundArea.width * ScorePart);
        DrawTextAligned(new Vector3(itemX, columnArea.yMax), MenuLocalized.Instance.Get(MenuLocalizedID.LeaderBoardScore).ToUpper(), (int)itemWidth, (int)awardArea.height, TextAnchor.MiddleRight, tableColor, 0.7f * yScale);
        activeFont = Font;
        //Top border
        DrawTexture(WhiteTexture,
            new Rect(columnArea.xMin,
            columnArea.yMax - (float)unitSize / 2f,
            columnArea.width, unitSize),
            tableColor);

        //Bottom border
        DrawTexture(WhiteTexture,
            new Rect(columnArea.xMin,
            columnArea.yMin - (float)unitSize / 2f,
            columnArea.width, unitSize),
            tableColor);

        //Left border
        DrawTexture(WhiteTexture,
            new Rect(columnArea.xMin - (float)unitSize / 2f,
            columnArea.yMin - (float)unitSize/2f,
            unitSize, columnArea.height + unitSize),
            tableColor);

        //Right border
        DrawTexture(WhiteTexture,
            new Rect(columnArea.xMax - (float)unitSize / 2f,
                     columnArea.yMin - (float)unitSize/2f,
                     unitSize, columnArea.height + unitSize),
            tableColor);

        Color32 BorderColor = tableColor;
        // The thumb is drawn at half the table colour's current alpha.
        BorderColor.a /= 2;

        // The thumb appears only when there are more rows than fit. Its length is the visible
        // fraction of the strip: with 18 rows it is half the strip. It slides from the top by the
        // remaining length times scrollAmount over (total row height − strip height), clamped to
        // 0–1.
        if(itemCount > ShownEntries)
        {
            float itemHeight = awardArea.height;
            float totalScrollHeight = itemCount * itemHeight;

            float renderedHeight = scrollArea.height * Mathf.Min(1f, ((float)ShownEntries / (float)itemCount));
            float scrollBarYOffset = (scrollArea.height - renderedHeight) * Mathf.Clamp(scrollAmount / (totalScrollHeight - scrollArea.height), 0f, 1f);
            Rect rect = new Rect(scrollArea.xMin + (scrollArea.width - ScrollBar.Width) / 2f, scrollArea.yMax - scrollBarYOffset - renderedHeight, ScrollBar.Width, renderedHeight);
            DrawTexture(WhiteTexture, rect, BorderColor);
        }

        //Drawing all line for columns from here
        //Bottom scroll line for column 1
        DrawTexture(WhiteTexture,
            new Rect(scrollArea.xMin + (float)unitSize / 2,
            scrollArea.yMax - (float)unitSize / 2f,
            scrollArea.width - unitSize, unitSize),
            tableColor);

        //Top scroll line for column 1
        DrawTexture(WhiteTexture,
            new Rect(scrollArea.xMin + (float)unitSize / 2,
            scrollArea.yMin - (float)unitSize / 2f,
            scrollArea.width - unitSize, unitSize),
            tableColor);
    }

    /// <summary>
    /// Draws the red localized title with the screen's current alpha, and a one-unit line below the
    /// title area.
    /// </summary>
    void DrawHeader()
    {
        Color32 redColor = UIColor.Red;
        redColor.a = (byte)guiColor.a;
        int unitSize = UIManager.UnitSize;
        activeFont = Font;

        //Draw Name text
        DrawTextAligned(new Vector3(titleArea.xMin+(unitSize*2), titleArea.yMin), MenuLocalized.Instance.Get(MenuLocalizedID.LeaderboardHeader).ToUpper(),
            (int)titleArea.width, (int)titleArea.height, TextAnchor.MiddleLeft, redColor, 1.2f);
        activeFont = Font;
        DrawTexture(WhiteTexture,
            new Rect(titleArea.xMin - unitSize * 2, titleArea.yMin-unitSize*1.5f,
            titleArea.width + unitSize * 4, unitSize),
            tableColor);
    }

    /// <summary>
    /// Repaints the background texture only above and below the list's item area, after the rows
    /// have been drawn. Each on-screen strip takes the matching slice of the texture, so the panel
    /// looks continuous.
    /// </summary>
    void DrawForeground()
    {
        UIManager manager = UIManager.Instance();

        //Draw background image
        UITexture drawn = backgroundAreaController.background;

        //This is all screen positioning calculations
        Rect positions = backgroundArea;
        positions.yMin = column1ItemArea.yMax;

        // offsetMin is the fraction of the panel height below the strip and offsetMax the fraction
        // above it. Trimming the texture rectangle by the same fractions gives the matching slice.
        // For example, a strip covering the top third has offsetMin about 0.667 and offsetMax 0.
        float offsetMin = (positions.yMin - backgroundArea.yMin) / backgroundArea.height;
        float offsetMax = (backgroundArea.yMax - positions.yMax) / backgroundArea.height;

        Rect source = drawn.Rectangle;
        float size = source.yMax - source.yMin;
        source.yMax = source.yMax - size * offsetMax;
        source.yMin = source.yMin + size * offsetMin;

        manager.DrawQuad(drawn.Atlas, new Vector3(positions.xMin, positions.yMin), new Vector3(positions.width, 0),
            new Vector3(0, positions.height), source, guiColor);

        Rect positions2 = backgroundArea;
        positions2.yMax = column1ItemArea.yMin;
        offsetMin = (positions2.yMin - backgroundArea.yMin) / backgroundArea.height;
        offsetMax = (backgroundArea.yMax - positions2.yMax) / backgroundArea.height;

        source = drawn.Rectangle;
        source.yMax = source.yMax - size * offsetMax;
        source.yMin = source.yMin + size * offsetMin;


        // Below the list, a black quad is drawn from the screen's bottom up to the strip's top,
        // unless the GUI is fully transparent. The lower background slice is then drawn over it.
        float BGoffset = (float)(positions2.yMax / UIManager.Height);
        Rect BGsource = new Rect(0, 0, 1, 1);
        BGsource.yMax = BGsource.yMin + ((BGsource.yMax - BGsource.yMin) * BGoffset);
        if(guiColor.a != 0)
        {
            manager.DrawQuad(Background, new Vector3(0, 0), new Vector3(UIManager.Width, 0),
            new Vector3(0, positions2.yMax), BGsource, UIColor.White);
        }
        manager.DrawQuad(drawn.Atlas, new Vector3(positions2.xMin, positions2.yMin), new Vector3(positions2.width, 0),
            new Vector3(0, positions2.height), source, guiColor);
    }

    /// <summary>
    /// Covers the whole screen with the black texture in BGcolor, whose alpha is animated in. It
    /// then draws only the slice of the background that lies behind the list rows.
    /// </summary>
    void DrawBackground()
    {
        UIManager manager = UIManager.Instance();

        //Draw background image
        UITexture drawn = backgroundAreaController.background;

        Rect positions = backgroundArea;
        positions.yMax = column1ItemArea.yMax;
        positions.yMin = column1ItemArea.yMin;

        float offsetMin = (positions.yMin - backgroundArea.yMin) / backgroundArea.height;
        float offsetMax = (backgroundArea.yMax - positions.yMax) / backgroundArea.height;

        Rect source = drawn.Rectangle;
        float size = source.yMax - source.yMin;
        source.yMax = source.yMax - size * offsetMax;
        source.yMin = source.yMin + size * offsetMin;

        manager.DrawQuad(Background, new Vector3(0, 0), new Vector3(UIManager.Width, 0),
             new Vector3(0, UIManager.Height), source, BGcolor);

        manager.DrawQuad(drawn.Atlas, new Vector3(positions.xMin, positions.yMin), new Vector3(positions.width, 0),
            new Vector3(0, positions.height), source, guiColor);
    }

    /// <summary>
    /// While the screen is not disabled, each frame applies the inertial velocity, lowers its size
    /// by ScrollDamp × deltaTime, and zeroes it below 5. For example, 100 at deltaTime 0.02 becomes
    /// 99.4. Only then does it draw.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if(CurrentGUIState != GUIState.Disabled)
        {
            UpdateScroll(eventScrollVelocity);
            eventScrollVelocity -= Mathf.Sign(eventScrollVelocity) * ScrollDamp * Time.deltaTime;
            if(Mathf.Abs(eventScrollVelocity) < 5)
                eventScrollVelocity = 0;
            Draw();
        }
    }

    protected bool showFacebookMenus()
    {
        return false;
    }

    /// <summary>
    /// The order is: build the mouse touch, process real touches, handle keyboard or pad selection,
    /// then handle clicks. If the base class rejects input, none of these steps run.
    /// </summary>
    protected override bool HandleInput()
    {
        if(!base.HandleInput())
            return false;

        UpdateTouch();
        GetTouchInput();
        TryActivateMarker();

        if(GUINavigator.GotClick())
        {
            Vector2 position = GUINavigator.ToUIManagerPosition(GUINavigator.GetClickPos());

            // Only the first matching button acts. The rectangles are the ones stored by the last
            // DrawButtonRow.
            if(RetryButtonArea.Contains(position))
                Restart();
            else if(MenuButtonArea.Contains(position))
                Quit();
            else if(SummaryButtonArea.Contains(position))
                GoToSummary();
        }
   
        return true;
    }

    /// <summary>
    /// The marker turns on when keyboard or pad input is detected and stays on. Key handling runs
    /// only on the frames after that.
    /// </summary>
    void TryActivateMarker()
    {
        if(showMarker)
        {
            HandleKeyInput();
        }
        else
        {
            if(GUINavigator.IsKeyboardActive() || GUINavigator.IsPS3Active())
                showMarker = true;
        }
    }

    void HandleKeyInput()
    {
        // Half the raw vertical axis is scaled by frame time, JoystickScrollSpeed and UnitSize.
        // Pushing up gives a positive value and lowers column1ScrollY, moving toward the first
        // rows.
        float vertical = GUINavigator.GetVerticalRaw() / 2;
        float verticalDelta = vertical * Time.deltaTime * JoystickScrollSpeed * UIManager.UnitSize;

        float comm_horizontal = GUINavigator.GetHorizontal();
        // Horizontal input moves the selection across the three buttons and wraps: right from 2
        // goes to 0, left from 0 goes to 2. While horizontal input is held, vertical input is
        // ignored.
        if(comm_horizontal != 0)
        {
            if(comm_horizontal > 0)
            {
                activeHorzElement++;
                activeHorzElement %= columns;
            }
            else
            {
                activeHorzElement--;
                if(activeHorzElement < 0)
                    activeHorzElement = columns - 1;
            }
        }
        else if(activeHorzElement != exitBtnHIndex)
        {
            column1ScrollY -= verticalDelta;
        }

        // Cancel always quits to the main menu. Confirm runs the action of the selected button.
        if(GUINavigator.IsCancelDown())
        {
            Quit();
        }
        else if(GUINavigator.IsConfirmDown())
        {
            if(activeHorzElement == 0)
            {
                Restart();
            }
            else if(activeHorzElement == 1)
            {
                GoToSummary();
            }
            else if(activeHorzElement == 2)
            {
                Quit();
            }
        }
    }

    void Restart()
    {
        // Never restart in case of internet mode, as on the summary
        if (ConnectionController.IsConnected)
            return;

        // If no Player exists, the screen stays open and nothing changes. Otherwise the screen
        // closes without animation before the game is unpaused and the restart is broadcast.
        Player player = FindObjectOfType(typeof(Player)) as Player;
        if(player)
        {
            SetActive(false, false);
            GameTime.SetPaused(false, true);
            player.BroadcastRestart();
        }
    }

    /// <summary>
    /// Unpauses the game, aborts the current mission and loads the main menu.
    /// </summary>
    void Quit()
    {
        GameTime.SetPaused(false, true);
        MissionsContainer.AbortMission();
        Loader.LoadMainMenu();
    }

    /// <summary>
    /// Hides this screen with animation and shows the summary screen in its place.
    /// </summary>
    void GoToSummary()
    {
        SetActive(false, true);
        summaryscreen.SetActive(true, true);
    }

    /// <summary>
    /// All four edges count as inside. Rect.Contains excludes xMax and yMax, so results can differ
    /// exactly on those two edges.
    /// </summary>
    bool Inside(Vector2 position, Rect area)
    {
        return position.x >= area.xMin &&
        position.x <= area.xMax &&
        position.y >= area.yMin &&
        position.y <= area.yMax;
    }

    /// <summary>
    /// IsActive is set before the base call, so it already holds the new state during the base
    /// class's own activation work.
    /// </summary>
    public override void SetActive(bool activate, bool animated, Hashtable data = null)
    {
        IsActive = activate;
        base.SetActive(activate, animated, data);
    }

    protected override void UpdateAnimation()
    {
        base.UpdateAnimation();
        // Mathf.Lerp clamps its t argument, so with t = 2 × animValue − 1 the alpha stays 0 for
        // the first half of the animation and then rises linearly. For example, animValue 0.75
        // gives 0.5. When animating in, the backdrop fades with the GUI; when animating out, it
        // stays opaque.
        float animValue = AnimationValue;

        if(CurrentGUIState == GUIState.AnimateIn)
        {
            float alphaValue = Mathf.Lerp(0f, 1f, (animValue * 2f) - 1f);
            UpdateGUIAlpha(alphaValue);
            BGcolor.a = (byte)(alphaValue * 255);
            return;
        }
        else if(CurrentGUIState == GUIState.AnimateOut)
        {
            float alphaValue = Mathf.Lerp(0f, 1f, (animValue * 2f) - 1f);
            UpdateGUIAlpha(alphaValue);
            BGcolor.a = 255;
        }

    }

    /// <summary>
    /// Applies one alpha to every table and text colour. The value is clamped to 0–255 before the
    /// byte cast, so inputs outside 0–1 cannot wrap.
    /// </summary>
    void UpdateGUIAlpha(float alphaValue)
    {
        byte trueAlpha = (byte)Mathf.Clamp(255 * alphaValue, 0, 255);
        textColor.a = trueAlpha;
        tableColor.a = trueAlpha;
        guiColor.a = trueAlpha;
        goldColor.a = trueAlpha;
        bronzeColor.a = trueAlpha;
        silverColor.a = trueAlpha;
        alphaColor.a = (byte)Mathf.Clamp(LevelNameHeight * alphaValue, 0, LevelNameHeight);
    }

    /// <summary>
    /// These two wrappers return Unity's touch count and touch by index, and GetTouchInput reads
    /// touches only through them.
    /// </summary>
    int GetTouchCount()
    {
        return Input.touchCount;
    }

    Touch GetTouch(int index)
    {
        return Input.GetTouch(index);
    }

    class FakeTouch
    {
        public Vector2 position;
        public int fingerId;
        public TouchPhase phase;
    }

    /// <summary>
    /// Emulates a single touch with mouse button 0: the first pressed frame creates it with phase
    /// Began, later pressed frames set Moved, and release sets Ended. On release, myTouch is
    /// cleared, but currentTouch still holds the ended touch for that one frame.
    /// </summary>
    void UpdateTouch()
    {
        currentTouch = myTouch;

        if(Input.GetMouseButton(0))
        {
            if(myTouch == null)
            {
                myTouch = new FakeTouch();
                currentTouch = myTouch;
                myTouch.phase = TouchPhase.Began;
            }
            else
            {
                myTouch.phase = TouchPhase.Moved;
            }
        }
        else if(myTouch != null)
        {
            myTouch.phase = TouchPhase.Ended;
            myTouch = null;
        }

        if(currentTouch != null)
        {
            // The emulated touch always uses finger id 1 and follows the current mouse position.
            currentTouch.fingerId = 1;
            currentTouch.position = Input.mousePosition;
        }
    }

    /// <summary>
    /// Starting a drag takes over the scroll. It records the column, finger and start point, and
    /// clears any remaining inertia and the old samples, so an earlier swipe cannot affect this
    /// one.
    /// </summary>
    void StartScroll(int column, int id, Vector2 position)
    {
        activeScrollColumn = column;
        fingerId = id;
        lastTouch = position;
        eventScrollVelocity = 0;
        ResetSamples();
    }

    /// <summary>
    /// Only column 0 exists, so any other value of activeScrollColumn, including -1 before the
    /// first drag, leaves the list still.
    /// </summary>
    void UpdateScroll(float delta)
    {
        if(activeScrollColumn == 0)
        {
            column1ScrollY += delta;
        }
    }

    /// <summary>
    /// On release, the distance from the oldest recent sample to the release point decides the
    /// inertia. For example, with UnitSize 2 the threshold is 32, and a 50-pixel flick gives a
    /// velocity of 50 × 0.16 × 2 = 16 per frame.
    /// </summary>
    void StopScroll(Vector2 position)
    {
        fingerId = -1;

        //Do inertia;
        float sample = GetSample(position.y);
        float absSample = Mathf.Abs(sample);
        if(absSample > SwipeThreshold)
        {
            eventScrollVelocity = sample * ScrollSpeed * UIManager.UnitSize;
        }
    }

    void GetTouchInput()
    {
        // One finger at a time controls the list. A new touch in the exit zone calls GoBack.
        // Otherwise it starts a drag only if no finger is already tracked and it lands in the
        // column area. Moved or stationary touches of the tracked finger scroll by their vertical
        // change, and any other phase of that finger ends the drag.
        for(int index = 0; index < GetTouchCount(); index++)
        {
            Touch touch = GetTouch(index);
            Vector2 position = GUINavigator.ToUIManagerPosition(touch.position);

            if(touch.phase == TouchPhase.Began)
            {
                if(Inside(position, exitAreaBounds))
                    GoBack();
                else if(fingerId == -1 && Inside(position, column1Area))
                    StartScroll(0, touch.fingerId, position);
            }
            else if(touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
            {
                if(touch.fingerId == fingerId)
                {
                    // Dragging upward raises y and so raises column1ScrollY, and the rows follow
                    // the finger.
                    float delta = position.y - lastTouch.y;
                    lastTouch = position;
                    UpdateScroll(delta);
                    AddSample(position.y, Time.time);
                }
            }
            else if(touch.fingerId == fingerId)
            {
                StopScroll(position);
            }
        }
    }

    /// <summary>
    /// A time of zero marks an empty slot, which GetSample skips.
    /// </summary>
    void ResetSamples()
    {
        for(int i = 0; i < samples.Length; i++)
        {
            samples[i].time = 0;
            samples[i].value = 0;
        }
    }

    /// <summary>
    /// Records a position only when more than 1/30 s has passed since the newest sample, and shifts
    /// the older ones down. Index 0 is the newest and index 2 the oldest, so the history covers
    /// about the last tenth of a second.
    /// </summary>
    void AddSample(float value, float time)
    {
        if(time - samples[0].time > 1f / 30f)
        {
            samples[2] = samples[1];
            samples[1] = samples[0];
            samples[0].time = time;
            samples[0].value = value;
        }
    }

    /// <summary>
    /// Returns the distance from the oldest filled sample to the given position, checking slot 2
    /// first. It returns 0 when nothing was sampled, so a tap with no movement gives no inertia.
    /// </summary>
    float GetSample(float position)
    {
        for(int i = 2; i >= 0; i--)
        {
            if(samples[i].time != 0)
                return position - samples[i].value;
        }

        return 0;
    }
}
