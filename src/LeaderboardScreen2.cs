/*
 * Shows one level's high score table as a scrolling list, with the first three rows repeated in
 * trophy panels. It lets the player switch between the levels in `levels`, wrapping at both ends.
 * InitializeScreen loads the table for `activeLevel` and then builds every layout rect from the
 * background area. Update applies the fling velocity and redraws each frame unless the screen is
 * disabled. HandleInput turns touches and keyboard or gamepad input into scrolling, level changes
 * and leaving the screen. The table arrives through a callback from HighscoreHandler; until then
 * `highscoreRows` is an empty array, and the static `userRows` map supplies the player's cached
 * row for each leaderboard.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class LeaderboardScreen2 : GuiScreen
{
	private const float TitleAreaHeight = 480 / 16f;
	private const float ColumnTitleAreaHeight = 864 / 16f;
	private const float MarginSize = 34f;
	private const float ColumnTopMargin = 260f;
	private const float ColumnAreaHeight = 464 * 5 / 8f;
	private const float SideMargin = 60f;
	private const float ScrollWidth = 20f;
	private const float EntryHeight = 34;
	private const float RankedTopMargin = 80f;
	private const float RankedHeight = 150f;
	private const float RankedWidth = 220f;
	private const float LevelNameWidth = 330f;
	private const float LevelNameHeight = 32f;
	private const float LevelContainerWidth = 396f;
	private const float LevelContainerHeight = 38f;
	
	private const int MaxNameLength = 17;
	private const float ChallengePart = 0.099f;
	private const int ShownEntries = 9;

	private const float RankPart = 1 / 10f;
	private const float RankPartMarging = 1 / 50f;
	private const float NamePart = 4 / 12.5f;
	private const float RevivePart = 1 / 12.5f;
	private const float LevelPart = 1 / 12.5f;
	private const float WavePart = 0.7f / 10f;
	private const float ScorePart = 90 / 500f;
	
	/// <summary>
	/// Turns a swipe distance into fling velocity: 40/250 = 0.16, and StopScroll also multiplies by
	/// UnitSize.
	/// </summary>
	private float ScrollSpeed = 40.0f / 250.0f;
	/// <summary>
	/// Fling speed lost per second, 150/5 = 30; Update subtracts `ScrollDamp * Time.deltaTime` each
	/// frame.
	/// </summary>
	private float ScrollDamp = 150.0f / 5.0f;
	private float JoystickScrollSpeed = 75.0f;
	private const int columns = 2;
	private const int exitBtnHIndex = 0;
	public LevelHighscore[] levels;

	public BackgroundArea backgroundAreaController;

	public UIFont headerFont;

	private const float SampleTime = 0.1f;
	
	private UnityEngine.Color32 guiColor = UIColor.White;
	
	private UnityEngine.Color32 textColor = UIColor.White;
	private UnityEngine.Color32 tableColor = UIColor.DarkGray;
	private UnityEngine.Color32 goldColor = new UnityEngine.Color32(246, 234, 4, 255);
	private UnityEngine.Color32 silverColor = new UnityEngine.Color32(215, 247, 255, 255);
	private UnityEngine.Color32 bronzeColor = new UnityEngine.Color32(234, 184, 82, 255);
	private UnityEngine.Color32 alphaColor = new UnityEngine.Color32(255, 255, 255, 255);

	public Texture2D Background;
	
	public UITexture ExitBtn;

	public UITexture LeaderBackground;
	public UITexture GoldPosition;
	public UITexture SilverdPosition;
	public UITexture BronzePosition;
	public UITexture ScrollBar;
	public UITexture ScrollEnd;
	public UITexture AwardFade;
	public UITexture ShareBtn;
	public UITexture ShareBtnInactive;
    public UITexture EntryBackground;
    public UITexture PlayerBackground;
	public UITexture LevelSlider;

    public AudioClip exitScreen;

	[HideInInspector] public bool IsActive;

	/// <summary>
	/// Static, so it is shared by every instance and outlives screen reloads; it is keyed by
	/// leaderboard hash, the same key LoadLeaderboard looks up.
	/// </summary>
	private static Dictionary<int, HighscoreHandler.HighscoreRow> userRows = new Dictionary<int, HighscoreHandler.HighscoreRow>();
	private Rect backgroundArea;

	/// <summary>
	/// LoadLeaderboard runs before SetupGUI, so the layout is built after the table request has
	/// gone out.
	/// </summary>
	protected override void InitializeScreen ()
	{
		base.InitializeScreen ();
		LoadLeaderboard();
		SetupGUI ();

		// Collapses the ScrollBar rectangle to zero size at its former centre.
		if(ScrollBar != null)
		{
			ScrollBar.Rectangle.x += ScrollBar.Rectangle.width / 2;
			ScrollBar.Rectangle.y += ScrollBar.Rectangle.height / 2;
			ScrollBar.Rectangle.width = 0;
			ScrollBar.Rectangle.height = 0;
		}

	}

    Rect titleArea;
    Rect column1Area;
    Rect column1ItemArea;
    Rect column1ScrollArea;

    Rect goldArea;
    Rect silverArea;
    Rect bronzeArea;

    Rect levelArea;
    Rect levelNameArea;
	
	Rect exitArea;
	Rect awardArea;
	Rect exitAreaBounds;
	float lineSpacing = 0;
	float column1ScrollY = 0;
	float eventScrollVelocity = 0.0f;

	float yScale = 1.0f;

	float SwipeThreshold = 0;

	bool showMarker = false;
    int activeHorzElement = 0;

    HighscoreHandler.HighscoreRow userRow;
	HighscoreHandler.HighscoreRow[] highscoreRows;
    
	public void SetupGUI()
	{
		backgroundAreaController.Initialize(UIManager.Height);
		backgroundArea = backgroundAreaController.GetBackgroundArea();
		
		int unitSize = UIManager.UnitSize;
		// Layout sizes are fractions of a 1344 x 591 reference, scaled to the real background
		// area; with a background 1344 wide the margin is exactly 51. The y axis grows upward
		// here, so the title sits just under `yMax`.
		float margin = 51/1344f * backgroundArea.width;
		float titleHeight = 30/591f * backgroundArea.height;
		
		titleArea = new Rect(backgroundArea.xMin + margin, backgroundArea.yMax - titleHeight - margin, backgroundArea.width - margin*2, titleHeight);
		// The exit button hangs one unit below the title's right end.
		exitArea = new Rect(titleArea.xMax - ExitBtn.Width, titleArea.yMin - unitSize, ExitBtn.Width, ExitBtn.Height);
		
		// Touch hit box for the exit button, larger than the drawn button. It is two button widths
		// wide, reaching half a width past the button on each side, and two heights tall, starting
		// half a width below it.
		exitAreaBounds = new Rect(titleArea.xMax - 1.5f*ExitBtn.Width, titleArea.yMin - unitSize - 0.5f * ExitBtn.Width, 2 * ExitBtn.Width, 2 * ExitBtn.Height);


		float levelWidth = 594/1344f * backgroundArea.width;
		float levelHeight = 38/591f * backgroundArea.height;
		// The level selector sits left of the exit button, leaving a gap one button width wide.
		levelArea = new Rect(exitArea.xMin - exitArea.width - levelWidth, exitArea.yMin, levelWidth, levelHeight);
		float levelNameWidth = 495/1344f * backgroundArea.width;
		float levelNameHeight = 32/591f * backgroundArea.height;
		Vector2 levelNameWish = new Vector2(levelArea.xMin + (levelArea.width - levelNameWidth) * 0.5f,
		                                    levelArea.yMin + (levelArea.height - levelNameHeight) * 0.5f);

		// The level name box is centred in the selector and then inset by one unit on every side.
		levelNameArea = new Rect(levelNameWish.x + unitSize, levelNameWish.y + unitSize, levelNameWidth - unitSize*2, levelNameHeight - unitSize*2);
		
		float column1Height = 290/591f * backgroundArea.height;
		float column1Width = 90/1344f * backgroundArea.width;
		// The list area is inset by `column1Width` on both sides and rises `margin` above the
		// background's bottom edge.
		column1Area = new Rect(backgroundArea.xMin + column1Width,
					         backgroundArea.yMin + margin, 
						     backgroundArea.width - column1Width * 2, 
						     column1Height);
		float column2Width = 30/1344f * backgroundArea.width;
		
		column1Area.xMin += unitSize;
		column1Area.xMax -= unitSize;
		column1Area.yMin += unitSize;
		column1Area.xMax -= unitSize;
		
		// The item area keeps the rows; the scroll area is the strip to its right, `column2Width`
		// wide, starting one unit past the rows and widened one unit on the right.
		column1ItemArea = column1Area;
		column1ScrollArea = column1Area;
		column1ItemArea.xMax -= column2Width;
		column1ScrollArea.xMin = column1ItemArea.xMax + unitSize;
		column1ScrollArea.xMax += unitSize;

		column1ScrollY = 0;
		
		float rankedHeight = 150/591f * backgroundArea.height;
		float rankedTopMargin = 80/591f * backgroundArea.height;
		float rankedWidth = 330/1344f * backgroundArea.width;

		// The three trophy panels share one band near the top: gold flush left, silver centred,
		// bronze flush right.
		goldArea = new Rect(backgroundArea.xMin + column1Width, backgroundArea.yMax - rankedHeight - rankedTopMargin,
		                      rankedWidth, rankedHeight);
		silverArea = new Rect(backgroundArea.xMin + (backgroundArea.width - rankedWidth) / 2, backgroundArea.yMax - rankedHeight - rankedTopMargin,
		                      rankedWidth, rankedHeight);
		bronzeArea = new Rect(backgroundArea.xMax - column1Width - rankedWidth, backgroundArea.yMax - rankedHeight - rankedTopMargin,
		                         rankedWidth, rankedHeight);

		// Size of one list row: nine rows (`ShownEntries`) fill the item area's height.
		awardArea = new Rect(0, 0, column1ItemArea.width - (unitSize * 2), (column1ItemArea.height / ShownEntries));

		// Scales row text to the row height relative to the entry texture, so text grows and
		// shrinks with the rows.
		yScale = awardArea.height / EntryBackground.Height;
		
		showMarker = false;
		activeHorzElement = 0;
		// A swipe must move more than 16 units before release to start a fling.
		SwipeThreshold = UIManager.UnitSize * 16;
	}

	/// <summary>
	/// Stores or replaces the player's row for a leaderboard; LoadLeaderboard reads it on the next
	/// load of that leaderboard.
	/// </summary>
	public static void SetUserRows(HighscoreHandler.HighscoreRow row, int leaderboardId)
	{
        if (userRows.ContainsKey(leaderboardId))
        {
            userRows[leaderboardId] = row;
        }
        else
        {
            userRows.Add(leaderboardId, row);
        }
	}
	

	/// <summary>
	/// Every call resets scroll position and fling speed, so switching level always starts at the
	/// top of the list.
	/// </summary>
	void LoadLeaderboard()
    {
        column1ScrollY = 0;
        eventScrollVelocity = 0;

        // With no levels or an index out of range the table is left empty and `userRow` keeps its
        // previous value.
        if(levels == null || activeLevel < 0 || activeLevel >= levels.Length)
        {
            highscoreRows = new HighscoreHandler.HighscoreRow[0];
            return;
        }
        int hash = levels[activeLevel].leaderboard.hash;
		
        userRow = null;
        if (userRows.ContainsKey(hash))
        {
            userRow = userRows[hash];
        }
        else
        {
            userRow = null;
        }
        
        highscoreRows = new HighscoreHandler.HighscoreRow[0];
        // `hash` is captured by the callback so it can be compared with the level selected when
        // the callback runs.
        HighscoreHandler.GetHighscoreTable(hash, delegate(HighscoreHandler.HighscoreRow[] rows)
		{
			// Replaces the empty placeholder once the table arrives. Rows are processed in place,
			// so each name and score is formatted only once per load rather than on every frame.
			// A table for a level that is no longer selected is ignored.
			if (levels[activeLevel].leaderboard.hash != hash) return;
			highscoreRows = HighscoreHandler.ModifyWithLast(rows, userRow);
			for(int i = 0; i < highscoreRows.Length; i++)
			{
				//Making sure the names are not to long
				string name = highscoreRows[i].Name;
				if(name.Length > MaxNameLength)
				{
                    // A 20-character name keeps its first 13 characters and gains "...", giving
                    // 16, so every name stays within MaxNameLength.
                    name = name.Substring(0, MaxNameLength-4);
					name += "...";
					highscoreRows[i].Name = name;
				}
				
				// Group separators come from the invariant culture, so 1234567 becomes "1,234,567"
				// on every device; DrawLeaderposition sizes its text by this string's length.
				highscoreRows[i].Score = System.String.Format(CultureInfo.InvariantCulture, "{0:N0}", highscoreRows[i].ScoreVal);
				
				//Looking for the user
				if (highscoreRows[i].isPlayer)
				{
					// `userRow` then points at the formatted row from this table rather than the
					// cached one.
					userRow = highscoreRows[i];
				}
			}
		});
	}
	
	/// <summary>
	/// Only "\n" is replaced; a "\r" stays in the text.
	/// </summary>
	System.String RemoveLineBreaks(System.String text)
	{
		return text.Replace("\n", " ");
	}

	/// <summary>
	/// Draw order matters: the background strip, then the rows, then DrawForeground covering the
	/// areas above and below the list. That hides the parts of rows scrolled out of the list, and
	/// the frame, trophies, header and buttons are drawn on top.
	/// </summary>
	void Draw()
	{
		// If the screen is active but an animation left the alpha below full, it is forced back to
		// opaque.
		if (CurrentGUIState == GUIState.Active && guiColor.a != 255) UpdateGUIAlpha(1f);
		
		DrawBackground();
		
		// Reset every frame; DrawEvent sets it again only when it draws the player's row.
		isPlayerScoreVisible = false;
		DrawColumnEntries(ref column1ScrollY, column1ItemArea, highscoreRows);
		
		DrawForeground ();
		DrawColumn(column1ItemArea, column1ScrollArea, highscoreRows.Length, column1ScrollY);

		// Each trophy panel is drawn only when its row exists, so a table of two rows shows gold
		// and silver only.
		if (highscoreRows.Length > 0) 
		{
			DrawLeaderposition(goldArea, highscoreRows[0], GoldPosition, goldColor);
		}
		if (highscoreRows.Length > 1) 
		{
			DrawLeaderposition(silverArea, highscoreRows[1], SilverdPosition, silverColor);
		}
		if (highscoreRows.Length > 2) 
		{
			DrawLeaderposition(bronzeArea, highscoreRows[2], BronzePosition, bronzeColor);
		}


		DrawHeader();
		DrawTexture(ExitBtn, exitArea, guiColor);
		DrawLevelSelect();

		// The red marker appears only after keyboard or gamepad use has switched it on in
		// TryActivateMarker.
		if(showMarker && activeHorzElement == exitBtnHIndex)
		{
			var markerColor = UIColor.Red;
			markerColor.a = guiColor.a;
			DrawBounds(exitAreaBounds, markerColor);
		}
	}
	
	bool DrawPostButton(Rect targetArea)
	{
		return false;
	}

	/// <summary>
	/// Draws one table row whose bottom-left corner is at (x, y). Its background is two units wider
	/// and one unit taller than `awardArea`, and it uses the player texture for the player's own
	/// row.
	/// </summary>
	void DrawEvent(float x, float y, HighscoreHandler.HighscoreRow entry)
	{
		int unitSize = UIManager.UnitSize;
		float width = awardArea.width + unitSize * 2;
		float height = awardArea.height + unitSize;
		y += unitSize;
		
		// A null entry draws nothing, though `y` has already been shifted.
		if(entry == null) return;
		
		Rect targenArea = new Rect(x - 2, y, width, height);

		bool showPostBtn = false;

		//draw entry
		if (entry.isPlayer)
		{
			DrawTexture(PlayerBackground, targenArea, guiColor);
			isPlayerScoreVisible = DrawPostButton(targenArea);
			showPostBtn = isPlayerScoreVisible;
		}
		else
		{
            DrawTexture(EntryBackground, targenArea, guiColor);
		}

		y += unitSize;
		x += unitSize;
		float hgt = height - unitSize;
		float w_area = backgroundArea.width * 0.08f - unitSize;

		// Column widths are fractions of the background width. Rank takes 8% minus a unit, then a
		// 2% gap, then name 32%, revives 8%, level 8%, wave 7% and score 18%.
		if (!showPostBtn) 
		{
			DrawTextAligned(new Vector3(x, y), entry.Rank.ToUpper(), (int)w_area, (int)hgt, TextAnchor.MiddleCenter, textColor, 0.7f * yScale);
		}

		// Rank width plus this gap comes to 10% of the background width, matching the Rank header
		// width in DrawColumn, so the header and the rows line up.
		x += w_area + backgroundArea.width * RankPartMarging;
		
		w_area = backgroundArea.width * NamePart;
		DrawTextAligned(new Vector3(x, y), entry.Name.ToUpper(), (int)w_area, (int)hgt, TextAnchor.MiddleLeft, tableColor, 0.7f * yScale);

		x += w_area;

		w_area = backgroundArea.width * 0.08f;
		DrawTextAligned(new Vector3(x, y), entry.Revives.ToUpper(), (int)w_area, (int)hgt, TextAnchor.MiddleCenter, tableColor, 0.5f * yScale);
		
		x += w_area;

		w_area = backgroundArea.width * 0.08f;
		DrawTextAligned(new Vector3(x, y), entry.Level.ToUpper(), (int)w_area, (int)hgt, TextAnchor.MiddleCenter, tableColor, 0.5f * yScale);
		
		x += w_area;

		w_area = backgroundArea.width * WavePart;
		DrawTextAligned(new Vector3(x, y), entry.Wave.ToUpper(), (int)w_area, (int)hgt, TextAnchor.MiddleCenter, tableColor, 0.5f * yScale);
		
		x += w_area;

        w_area = backgroundArea.width * ScorePart;
		DrawTextAligned(new Vector3(x, y), entry.Score.ToUpper(), (int)w_area, (int)awardArea.height, TextAnchor.MiddleCenter, tableColor, 0.7f * yScale);

	}

	/// <summary>
	/// Draws the fade texture at the row width, with its height scaled by `scale` and white tinted
	/// to the given alpha.
	/// </summary>
	void DrawEventFade(float x, float y, float scale, int alpha)
	{
		UIManager manager = UIManager.Instance();

		Color32 color = UIColor.White;
		color.a = (byte)alpha;

		manager.DrawQuad(AwardFade.Atlas, new Vector3(x, y), new Vector3(awardArea.width, 0), new Vector3(0, scale * AwardFade.Height), AwardFade.Rectangle, color);
	}

	/// <summary>
	/// `scrollY` is passed by ref, so the clamp below writes back into `column1ScrollY`. Input and
	/// fling may push it out of range, and this draw pulls it back each frame.
	/// </summary>
	void DrawColumnEntries(ref float scrollY, Rect targetRect, HighscoreHandler.HighscoreRow[] entries, bool Descending = true)
	{
		float lineHeight = awardArea.height;
		
		// entries.Count * awardArea.height + (UnitSize*2) + unitSize
		int listHeight = entries.Length * (int)awardArea.height + UIManager.UnitSize * 2;

        // Example with 20 entries, a row height of 30 and a unit of 2: listHeight = 604 and
        // maxScroll = 604 - 270 + 2 = 336. Nine or fewer rows give 0, so nothing scrolls.
        int maxScroll = Mathf.Max(0, listHeight - (int)(awardArea.height * ShownEntries) + UIManager.UnitSize);
		scrollY = Mathf.Clamp(scrollY, 0, maxScroll);

		// Index of the first visible entry; the integer division drops the partial row.
		int lineId = (int)scrollY / (int)awardArea.height;
		
		float columnX = targetRect.xMin + ((targetRect.width - awardArea.width) / 2);
		float columnY = 0;
		
		// The leftover scroll within one row lifts every row; scrollY 45 with a row height of 30
		// gives lineId 1 and an offset of 15.
		float yOffset = scrollY - (lineId * awardArea.height);
		columnY = targetRect.yMax - UIManager.UnitSize - awardArea.height + yOffset;
		
		// Ten rows are drawn, one more than fit, so a partly scrolled row still fills the bottom
		// edge.
		for (int i = 0; i < ShownEntries + 1; i++)
		{
			int entryId;

			if(Descending)
            {
                entryId = lineId + i;
            }
            else
            {
                // In ascending mode the list is read from the last entry backward.
                entryId = entries.Length - 1 - lineId - i;
            }

			if(entryId >= 0 && entryId < entries.Length)
			{
				DrawEvent (columnX, columnY, entries[entryId]);
				columnY -= lineHeight;
			}
		}
	}

	void DrawColumn(Rect columnArea, Rect scrollArea, int itemCount, float scrollAmount)
	{
		float unitSize = UIManager.UnitSize;

		// Headers use the header font; it is switched back to Font at the end, and later draws
		// rely on that.
		activeFont = headerFont;

		float x = columnArea.xMin + unitSize;
		// 10% minus a unit, equal to the row's rank width plus its gap.
		float width = backgroundArea.width * 0.1f - unitSize;
		DrawTextAligned(new Vector3(x, columnArea.yMax), MenuLocalized.Instance.Get(MenuLocalizedID.LeaderboardRank).ToUpper(),
						(int)width, (int)awardArea.height, TextAnchor.MiddleLeft, tableColor, 0.7f * yScale);
		
		x += width;
		width = backgroundArea.width * NamePart;
		DrawTextAligned(new Vector3(x, columnArea.yMax), MenuLocalized.Instance.Get(MenuLocalizedID.LeaderboardName).ToUpper(), 
						(int)width, (int)awardArea.height, TextAnchor.MiddleLeft, tableColor, 0.7f * yScale);
		
		x += width;
		width = backgroundArea.width * 0.08f;
		DrawTextAligned(new Vector3(x, columnArea.yMax), MenuLocalized.Instance.Get(MenuLocalizedID.LeaderboardRevive).ToUpper(), 
						(int)width, (int)awardArea.height, TextAnchor.MiddleCenter, tableColor, 0.5f * yScale);
		
		x += width;
		width = backgroundArea.width * 0.08f;
		DrawTextAligned(new Vector3(x, columnArea.yMax), MenuLocalized.Instance.Get(MenuLocalizedID.LeaderboardLevel).ToUpper(), 
						(int)width, (int)awardArea.height, TextAnchor.MiddleCenter, tableColor, 0.5f * yScale);
		
		x += width;
		width = backgroundArea.width * WavePart;
		DrawTextAligned(new Vector3(x, columnArea.yMax), MenuLocalized.Instance.Get(MenuLocalizedID.LeaderboardWave).ToUpper(), 
						(int)width, (int)awardArea.height, TextAnchor.MiddleCenter, tableColor, 0.5f * yScale);

		x += width;
		width = backgroundArea.width * ScorePart;
		DrawTextAligned(new Vector3(x, columnArea.yMax), MenuLocalized.Instance.Get(MenuLocalizedID.LeaderBoardScore).ToUpper(), 
						(int)width, (int)awardArea.height, TextAnchor.MiddleRight, tableColor, 0.7f * yScale);
		
		activeFont = Font;

		// header lines
		DrawTexture(WhiteTexture, new Rect(columnArea.xMin, columnArea.yMax - unitSize / 2, columnArea.width, unitSize), tableColor);
		DrawTexture(WhiteTexture, new Rect(columnArea.xMin, columnArea.yMin - unitSize / 2, columnArea.width, unitSize), tableColor);
		DrawTexture(WhiteTexture, new Rect(columnArea.xMin - unitSize / 2, columnArea.yMin - unitSize / 2, unitSize, columnArea.height + unitSize), tableColor);
		DrawTexture(WhiteTexture, new Rect(columnArea.xMax - unitSize / 2, columnArea.yMin - unitSize / 2, unitSize, columnArea.height + unitSize), tableColor);
		
		// scroll bar
		Color32 scrollBarColor = tableColor;
		// The scroll bar is drawn at half the table colour's current alpha.
		scrollBarColor.a = (byte)(scrollBarColor.a/2);
		
		if(itemCount > ShownEntries)
		{
			float itemHeight = awardArea.height;
			float itemArea = itemCount * itemHeight;
			// The bar length is the visible share of the list: 18 items gives 9/18, so half the
			// scroll area.
			float barSize = scrollArea.height * Mathf.Min(1, (float)ShownEntries / (float)itemCount);
			// Example: 18 rows of 30 give itemArea 540; with a scroll area of 270 and 135
			// scrolled, the fraction is 135/270 = 0.5. A 135-long bar then sits 67.5 below the
			// top.
			float barOffset = (scrollArea.height - barSize) * Mathf.Clamp((scrollAmount / (itemArea - scrollArea.height)),0,1);
			
			// Measured from the top down, because y grows upward.
			Rect targetArea = new Rect(scrollArea.xMin + (scrollArea.width - ScrollBar.Width) / 2, scrollArea.yMax - barOffset - barSize, ScrollBar.Width, barSize);
			DrawTexture(WhiteTexture, targetArea, scrollBarColor);
		}
		
		// Caps across the top and bottom of the scroll strip.
		DrawTexture(WhiteTexture, new Rect(scrollArea.xMin + unitSize / 2, scrollArea.yMax - unitSize / 2, scrollArea.width - unitSize, unitSize), tableColor);
		DrawTexture(WhiteTexture, new Rect(scrollArea.xMin + unitSize / 2, scrollArea.yMin - unitSize / 2, scrollArea.width - unitSize, unitSize), tableColor);
	}
	
	void DrawHeader()
	{
		var strColor = UIColor.Red;
		strColor.a = guiColor.a;
		activeFont = headerFont;
		
		// Upper-cased with the localisation's own culture rather than the device culture.
		string text = MenuLocalized.Instance.Get(MenuLocalizedID.LeaderboardHeader).ToUpper(MenuLocalized.Instance.culture);
		
		DrawTextAligned(new Vector3(titleArea.xMin, titleArea.yMin), text, (int)titleArea.width, (int)titleArea.height, TextAnchor.MiddleLeft, strColor, 1.2f);
		
		activeFont = Font;
	}

	void DrawLevelSelect()
	{
		// These locals shadow the `textColor` field; both are given the current GUI alpha so the
		// selector fades with the screen.
		Color32 textColor = UIColor.HUDPaper;
		Color32 bgColor = UIColor.Black;
		bgColor.a = textColor.a = guiColor.a;
		DrawTexture(LevelSlider, levelArea, guiColor);
		DrawTexture (WhiteTexture, levelNameArea, bgColor);
		DrawRotatedText(levelNameArea.center, Vector2.zero, 0f, 1f, levels[activeLevel].headerText.ToUpper(), textColor);
	}

	/// <summary>
	/// Fills a trophy panel. The upper half holds the trophy with score and name lines, and the
	/// lower half holds three label and value lines for revives, level and wave.
	/// </summary>
	void DrawLeaderposition(Rect target, HighscoreHandler.HighscoreRow entry, UITexture trophyTexture, Color32 scoreColor)
	{
		DrawTexture(LeaderBackground, target, guiColor);
		
		// The inner margin is 5% of the panel width; the trophy is half the panel height minus
		// that margin, with its width kept to the texture's aspect ratio.
		float staticWidth = target.width * 0.05f;
		float height = target.height/2 - staticWidth;
		
		float width = height / trophyTexture.Height * trophyTexture.Width;
		
		//target up
		DrawTexture(WhiteTexture, new Rect(target.xMin + staticWidth, target.yMax - target.height/2, target.width - staticWidth*2, target.height/2 - staticWidth), alphaColor);
		
		//trophy
		Rect trophyRect = new Rect(target.xMin + staticWidth, target.yMax - staticWidth - height, width, height);
		DrawTexture(trophyTexture, trophyRect, guiColor);
		
		//level 1 text
		float scale = 9f / entry.Score.Length;
		// The score text shrinks when it is longer than 9 characters: "1,234,567" gives 9/9 = 1,
		// and a 12-character score gives 0.75, each then times 0.6.
		DrawTextAligned(new Vector3(trophyRect.xMax + staticWidth, trophyRect.yMax - trophyRect.height * 0.33f), entry.Score, (int)(target.width - trophyRect.width), (int)(trophyRect.height / 3f), TextAnchor.LowerLeft, scoreColor, scale * 0.6f);
		// Only the first two space-separated words are drawn, one per line. Both use one scale,
		// set by whichever of them is longer than 9 characters: a 12-character word gives 0.75.
		string[] split = entry.Name.Split(' ');
		scale = 1;
		if(split[0].Length > 9)
		{
			scale = 9f / split[0].Length;
		}
		if(split.Length > 1 && split[1].Length > 9)
		{
			float scale2 = 9f / split[1].Length;
			if(scale2 < scale)
				scale = scale2;
		}
		
		DrawTextAligned(new Vector3(trophyRect.xMax + staticWidth, trophyRect.yMax - trophyRect.height * 0.66f), split[0].ToUpper(), (int)(target.width - trophyRect.width), (int)(trophyRect.height / 3f), TextAnchor.LowerLeft, textColor, 0.6f * scale);
		if(split.Length > 1)
		{
			DrawTextAligned (new Vector3(trophyRect.xMax + staticWidth, trophyRect.yMax - trophyRect.height), split[1].ToUpper(), (int)(target.width - trophyRect.width), (int)(trophyRect.height / 3f), TextAnchor.LowerLeft, textColor, 0.6f * scale);
		}
		
		//level 2 text
		MenuLocalized mloc = MenuLocalized.Instance;
		//Revive
		string locRevives = mloc.Get(MenuLocalizedID.LeaderboardRevive).ToUpper(mloc.culture);
		// Label and value lines sit 30%, 55% and 80% of the trophy height below the trophy; labels
		// are left-aligned and values right-aligned.
		DrawTextAligned(new Vector3(target.xMin + staticWidth * 2, trophyRect.yMin - trophyRect.height * 0.3f), locRevives, (int)(target.width / 2), (int)(trophyRect.height * 0.3f), TextAnchor.MiddleLeft, textColor, 0.55f);
		DrawTextAligned(new Vector3(target.xMax - staticWidth * 2 - (target.width / 2), trophyRect.yMin - trophyRect.height * 0.3f), entry.Revives, (int)(target.width / 2), (int)(trophyRect.height * 0.3f), TextAnchor.MiddleRight, textColor, 0.55f);
		//Level
		string locLevel = mloc.Get(MenuLocalizedID.LeaderboardLevel).ToUpper(mloc.culture);
		DrawTextAligned(new Vector3(target.xMin + staticWidth * 2, trophyRect.yMin - trophyRect.height * 0.55f), locLevel, (int)(target.width / 2), (int)(trophyRect.height * 0.3f), TextAnchor.MiddleLeft, textColor, 0.55f);
		DrawTextAligned(new Vector3(target.xMax - staticWidth * 2 - (target.width / 2), trophyRect.yMin - trophyRect.height * 0.55f), entry.Level, (int)(target.width / 2), (int)(trophyRect.height * 0.3f), TextAnchor.MiddleRight, textColor, 0.55f);
		//Wave
		string locWave = mloc.Get(MenuLocalizedID.LeaderboardWave).ToUpper(mloc.culture);
		DrawTextAligned(new Vector3(target.xMin + staticWidth * 2, trophyRect.yMin - trophyRect.height * 0.8f), locWave, (int)(target.width / 2), (int)(trophyRect.height * 0.3f), TextAnchor.MiddleLeft, textColor, 0.55f);
		DrawTextAligned(new Vector3(target.xMax - staticWidth * 2 - (target.width / 2), trophyRect.yMin - trophyRect.height * 0.8f), entry.Wave, (int)(target.width / 2), (int)(trophyRect.height * 0.3f), TextAnchor.MiddleRight, textColor, 0.55f);
	}
	
	/// <summary>
	/// Redraws the background over the regions above and below the list, hiding the rows scrolled
	/// out of it. Each slice crops its texture UVs to the same fraction of the background it
	/// covers.
	/// </summary>
	void DrawForeground()
	{
		UIManager manager = UIManager.Instance();
		UITexture texture = backgroundAreaController.background;
		Rect targetArea = backgroundArea;
		targetArea.yMin = column1ItemArea.yMax;
		
		// Example: a background 600 tall with the slice starting 400 above its bottom gives
		// botOffset 0.667 and topOffset 0. The UV bottom then rises by two thirds of the UV
		// height.
		float botOffset = (targetArea.yMin - backgroundArea.yMin) / backgroundArea.height;
		float topOffset = (backgroundArea.yMax - targetArea.yMax) / backgroundArea.height;
		
		Rect uvs = texture.Rectangle;
		float height = uvs.yMax - uvs.yMin;
		uvs.yMax = uvs.yMax - height * topOffset;
		uvs.yMin = uvs.yMin + height * botOffset;
		
		manager.DrawQuad(texture.Atlas, new Vector3(targetArea.xMin, targetArea.yMin),
						 new Vector3(targetArea.width, 0),
						 new Vector3(0, targetArea.height), uvs,
						 guiColor);


		targetArea = backgroundArea;
        targetArea.yMax = column1ItemArea.yMin;
		
		botOffset = (targetArea.yMin - backgroundArea.yMin) / backgroundArea.height;
		topOffset = (backgroundArea.yMax - targetArea.yMax) / backgroundArea.height;
		
		uvs = texture.Rectangle;
		height = uvs.yMax - uvs.yMin;
		uvs.yMax = uvs.yMax - height * topOffset;
		uvs.yMin = uvs.yMin + height * botOffset;
		
		// Crops the screen texture vertically to the share of screen height it covers, so it is
		// cut off rather than stretched.
		float heightRatio = targetArea.yMax / UIManager.Height;
		//Texture Rendering time
		Rect textureUVs = new Rect(0,0,1,1);
		textureUVs.yMax = textureUVs.yMin + ((textureUVs.yMax - textureUVs.yMin) * (heightRatio));
		
		// The full-screen texture is skipped once the GUI is fully faded out, and otherwise drawn
		// opaque under the lower slice.
		if(guiColor.a != 0)
		{
			manager.DrawQuad(Background, new Vector3(0, 0), new Vector3(UIManager.Width, 0), new Vector3(0, targetArea.yMax), textureUVs, UIColor.White);
		}
		
		manager.DrawQuad(texture.Atlas, new Vector3(targetArea.xMin, targetArea.yMin),
						 new Vector3(targetArea.width, 0),
						 new Vector3(0, targetArea.height), uvs,
						 guiColor);
	}
	
	/// <summary>
	/// Draws only the slice of the background behind the list rows, cropping the UVs the same way
	/// as DrawForeground.
	/// </summary>
	void DrawBackground()
	{
		UIManager manager = UIManager.Instance();
		UITexture texture = backgroundAreaController.background;
		Rect targetArea = backgroundArea;
		targetArea.yMax = column1ItemArea.yMax;
		targetArea.yMin = column1ItemArea.yMin;
		
		float botOffset = (targetArea.yMin - backgroundArea.yMin) / backgroundArea.height;
		float topOffset = (backgroundArea.yMax - targetArea.yMax) / backgroundArea.height;
		
		Rect uvs = texture.Rectangle;
		float height = uvs.yMax - uvs.yMin;
		uvs.yMax = uvs.yMax - height * topOffset;
		uvs.yMin = uvs.yMin + height * botOffset;
		
		manager.DrawQuad(texture.Atlas, new Vector3(targetArea.xMin, targetArea.yMin),
						 new Vector3(targetArea.width, 0),
						 new Vector3(0, targetArea.height), uvs,
						 guiColor);
	}
	
	protected override void Update()
	{
		base.Update ();
		
		if(CurrentGUIState != GUIState.Disabled)
		{
            // The velocity only moves the list after a touch scroll has set `activeScrollColumn`
            // to 0; it is assigned only in StartScroll.
            UpdateScroll(eventScrollVelocity);
            // The decay is linear. Mathf.Sign returns 1 for zero, so a zero velocity dips slightly
            // negative, and the check below snaps it back to 0.
            eventScrollVelocity -= Mathf.Sign(eventScrollVelocity) * ScrollDamp * Time.deltaTime;
            if (Mathf.Abs(eventScrollVelocity) < 5.0f)
            {
                eventScrollVelocity = 0.0f;
            }
			
			Draw();
		}
	}
	
	protected override bool HandleInput()
	{
		if(!base.HandleInput())
			return false;
		
		// The order is mouse tracking, then touches, then keyboard or gamepad; none of it runs if
		// the base class refused the input.
		UpdateTouch();
		GetTouchInput();
		TryActivateMarker();
		return true;
	}
	
	void TryActivateMarker()
	{
		if(showMarker)
		{
			HandleKeyInput();
		}
		else
		{
			// The first keyboard or gamepad activity only reveals the marker; keys take effect
			// from the next call.
			if(GUINavigator.IsKeyboardActive() || GUINavigator.IsPS3Active())
			{
				showMarker = true;
			}
		}
	}

	void ChangeActiveLevel(int direction)
	{
        activeLevel += direction;
		// Wraps both ways: with 3 levels, 2 + 1 gives 0 and 0 - 1 gives 2.
		if (activeLevel >= levels.Length)
		{
			activeLevel = 0;
		}
		else if (activeLevel < 0)
		{
			activeLevel = levels.Length - 1;
		}
		LoadLeaderboard();
	}

	void HandleKeyInput()
	{
        float vertRaw = GUINavigator.GetVerticalRaw();
		// Example: full deflection at 60 fps with a unit of 2 gives 1 × 0.0167 × 75 × 2 ≈ 2.5 per
		// frame.
		float scroll = vertRaw * Time.deltaTime * JoystickScrollSpeed * UIManager.UnitSize;
		
        float horz = GUINavigator.GetHorizontal();
		if(horz != 0)
		{
            this.PlaySound(exitScreen);
			if (horz > 0)
            {
                ChangeActiveLevel(1);
			}
			else
            {
                ChangeActiveLevel(-1);
			}
		}
		else if(activeHorzElement != -1)
		{
            if (activeHorzElement == exitBtnHIndex)
			{
                // Positive vertical input lowers `column1ScrollY`, moving the rows downward. It
                // applies only in frames without horizontal input.
                column1ScrollY -= scroll;
			}
		}
		
		if(GUINavigator.IsNextTabDown())
		{
            this.PlaySound(exitScreen);
            ChangeActiveLevel(1);
		}
		else if(GUINavigator.IsPrevTabDown())
		{
            this.PlaySound(exitScreen);
            ChangeActiveLevel(-1);
		}
        else if (GUINavigator.IsConfirmDown())
        {
            // Confirm leaves the screen only while the exit button is the selected element.
            if (activeHorzElement == exitBtnHIndex)
            {
                this.PlaySound(exitScreen);
                LeaveScreen();
            }
        }
	}
	
	void LeaveScreen()
	{
		GoBack();
	}
	
	/// <summary>
	/// All four edges count as inside.
	/// </summary>
	bool Inside(Vector2 position, Rect area)
	{
		return position.x >= area.xMin && position.x <= area.xMax && position.y >= area.yMin && position.y <= area.yMax;
	}

	/// <summary>
	/// `IsActive` is set before the base call, so the base class and anything it triggers already
	/// see the new value.
	/// </summary>
	public override void SetActive(bool activate, bool animated, System.Collections.Hashtable data = null)
	{
		IsActive = activate;
		
		base.SetActive (activate, animated, data);
	}
	
	protected override void UpdateAnimation()
	{
		base.UpdateAnimation();
		
		float clampedValue = AnimationValue;
		
		if(CurrentGUIState == GUIState.AnimateIn)
		{
			// Mathf.Lerp clamps its t, so the alpha stays 0 for the first half of the animation
			// and then rises linearly: 0.75 gives 0.5.
			float value = Mathf.Lerp(0, 1, clampedValue * 2 - 1);
			UpdateGUIAlpha(value);
		}
		else if(CurrentGUIState == GUIState.AnimateOut)
		{
			float value = Mathf.Lerp(0, 1, clampedValue * 2 - 1);
			UpdateGUIAlpha(value);
		}
	}
	
	void UpdateGUIAlpha(float alphaValue)
	{
		byte alpha = (byte)Mathf.Clamp(255 * alphaValue, 0, 255);
		
		textColor.a = alpha;
		tableColor.a = alpha;
		guiColor.a = alpha;
		goldColor.a = alpha;
		silverColor.a = alpha;
		bronzeColor.a = alpha;
		
		// The white band in the trophy panels stays translucent, reaching at most an alpha of 32.
		alphaColor.a = (byte)Mathf.Clamp(LevelNameHeight * alphaValue, 0, LevelNameHeight);
	}
	
	//-------------------
	// Touch handling

	int GetTouchCount() { return Input.touchCount; }
	Touch GetTouch(int index) { return Input.GetTouch(index); }
	
	private FakeTouch myTouch;
	private FakeTouch currentTouch;
	
	/// <summary>
	/// Mirrors mouse button 0 as a FakeTouch going Began, Moved, Ended. On release `myTouch` is
	/// cleared, but `currentTouch` keeps the ended object for that frame.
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
		else
		{
			if(myTouch != null)
			{
				myTouch.phase = TouchPhase.Ended;
				myTouch = null;
			}
		}
		
		if(currentTouch != null)
		{
			currentTouch.fingerId = 1;
			currentTouch.position = Input.mousePosition;
		}
	}
	
	int fingerId = -1;
	int activeScrollColumn = -1;
	Vector2 lastTouch = Vector2.zero;

	/// <summary>
	/// Starting a drag stops any fling in progress and clears the old swipe samples.
	/// </summary>
	void StartScroll(int column, int id, Vector2 position)
	{
        activeScrollColumn = column;
		fingerId = id;
		lastTouch = position;
        eventScrollVelocity = 0;
		ResetSamples();
	}
	
	void UpdateScroll(float delta)
	{
		if(activeScrollColumn == 0)
		{
			column1ScrollY += delta;
		}
	}
	
	/// <summary>
	/// The drag is released. If the distance from the oldest sample passes SwipeThreshold, a fling
	/// starts, for example 50 × 0.16 × 2 = 16 with a unit of 2.
	/// </summary>
	void StopScroll(Vector2 position)
	{
		fingerId = -1;
        float swipeSpeed = GetSample(position.y);
        float swipeSpeedNegative = Mathf.Abs(swipeSpeed);

        if (swipeSpeedNegative > SwipeThreshold)
        {
            // Fling velocity is that distance times ScrollSpeed, scaled by UnitSize.
            eventScrollVelocity = swipeSpeed * ScrollSpeed * UIManager.UnitSize;
        }
	}
	
	void GetTouchInput()
	{
		for(int i = 0; i < GetTouchCount(); i++)
		{	Touch touch = GetTouch(i);
			Vector2 position = GUINavigator.ToUIManagerPosition(touch.position);
			
			// On a new touch the exit hit box is checked first, then the list (only when no finger
			// is already scrolling), then the level selector.
			if(touch.phase == TouchPhase.Began)
			{	if(Inside(position, exitAreaBounds))
				{
                    this.PlaySound(exitScreen);
                    GoBack();
				}
				else if(fingerId == -1 && Inside(position, column1Area))
				{
                    StartScroll(0, touch.fingerId, position);
				}
                else if (Inside(position, levelArea))
                {
					// The left 30% of the selector goes back and the right 30% goes forward; the
					// middle 40% does nothing.
					if(position.x < levelArea.xMin + levelArea.width*0.3f)
					{
						this.PlaySound(exitScreen);
						ChangeActiveLevel(-1);
					}
					else if(position.x > levelArea.xMin+levelArea.width*0.7f)
					{
						this.PlaySound(exitScreen);
						ChangeActiveLevel(1);
					}
                }
			}
			else if(touch.phase == TouchPhase.Moved ||
					touch.phase == TouchPhase.Stationary)
			{
				if(touch.fingerId == fingerId)
				{	
					// The finger's vertical movement is added directly to the scroll, so the rows
					// follow the finger.
					float delta = position.y - lastTouch.y;
					lastTouch = position;
					UpdateScroll(delta);
					AddSample(position.y, Time.time);
				}
			}
			else if (touch.fingerId == fingerId)
			{
				// Any other phase, Ended or Canceled, of the tracked finger ends the drag.
				StopScroll(position);
			}
		}
	}
	
	class FakeTouch
	{
		public TouchPhase phase;
		public Vector2 position;
		public int fingerId;
	}
	
	struct Sample
	{
		public float value;
		public float time;
	}
	
	/// <summary>
	/// The three most recent drag positions, newest at index 0; a time of 0 marks an empty slot.
	/// </summary>
	Sample[] samples = new Sample[3];

	void ResetSamples()
	{
		for(int i = 0; i < samples.Length; i++)
		{
			samples[i].time = 0;
			samples[i].value = 0;
		}
	}
	
	void AddSample(float value, float time)
	{	
		// Records at most one sample every 1/30 s, shifting older ones back so only three are
		// kept.
		if(time - samples[0].time > 1 / 30f)
		{	
			samples[2] = samples[1];
			samples[1] = samples[0];
			samples[0].time = time;
			samples[0].value = value;
		}
	}
	
	/// <summary>
	/// Returns the distance from the oldest filled sample to the release position. Samples at y
	/// 100, 120 and 140 with a release at 150 give 50, and no samples give 0.
	/// </summary>
	float GetSample(float position)
	{	for(int i = 2; i >= 0; i--)
		{
			if(samples[i].time != 0)
			{	return position - samples[i].value;
			}
		}
		return 0.0f;
	}
	
	/// <summary>
	/// Set in the inspector; `headerText` is shown in the level selector, and the leaderboard hash
	/// keys both the table request and `userRows`.
	/// </summary>
	[System.Serializable]
	public class LevelHighscore
	{
		public string headerText;
		public LeaderboardIdAsset leaderboard;
	}

	/// <summary>
	/// Index into `levels`. ChangeActiveLevel wraps it, and LoadLeaderboard checks its range before
	/// use.
	/// </summary>
	private int activeLevel = 0;
    Rect postButtonArea;

	bool isPlayerScoreVisible = false;
	bool postButtonActive = true;
}
