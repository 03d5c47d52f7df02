/*
 * Builds and runs an immediate-mode options screen. Initialize computes the hit and draw
 * rectangles once, and Draw, called each frame, renders the rows and turns touches into changes to
 * UserGameSettings. Rectangles live in the parallel items and itemsDraw arrays, indexed by
 * OptionButtons values, and the touches array holds per-row touch state at the same indexes.
 * UpdateTouch must run at the start of each Draw so that Tap and Drag read this frame's results,
 * and UpdateSlider moves the scrolling rows before they are drawn or hit-tested. SendInput
 * triggers the same actions by index for non-touch input, and Hide passes the chosen button to the
 * callback given to Initialize.
 */
using System;
using UnityEngine;

public class OptionsMenu2 : AudioBehaviour, Dead.IOptionsMenu, Dead.IDrawable
{
	private const float BackgroundWidth = 400f;

	private const float BackgroundHeight = 300f;

	/// <summary>
	/// Selectable languages; ChangeLanguage indexes this array modulo its length, so it must hold
	/// at least one entry or the integer modulo throws.
	/// </summary>
	public OptionsMenu2.LanguageOption[] languages;

	/// <summary>
	/// Indexed by the numeric value of UserGameSettings.activeController, which the cycling code
	/// keeps in the range 0 to 2.
	/// </summary>
	public UITexture[] Controls = new UITexture[4];

	public UITexture Plus;

	public UITexture Minus;

	public UITexture On;

	public UITexture Off;

	public UITexture WhiteTexture;

	public UITexture RightArrow;

	public UITexture LeftArrow;

	public UITexture Background;

	public UITexture ExitButton;

	public UITexture GenericButton;

	public MenuLocalizedID leftButtonText;

	public MenuLocalizedID middleButtonText;

	public MenuLocalizedID rightButtonText;

	public VerticalScrollbar scrollbar;

	public AudioClip buttonClick;

	public AudioClip exitScreen;

	/// <summary>
	/// Its alpha is used as the fade level for the whole menu; several draw calls copy it and halve
	/// or scale the alpha.
	/// </summary>
	[HideInInspector]
	public Color32 TextColor = UIColor.DarkGray;

	[HideInInspector]
	public Color32 GuiColor = UIColor.White;

	internal Color32 CaptionColor = UIColor.Red;

	/// <summary>
	/// Invoked every Draw to decide whether the left (Save) button is drawn faded, so it must be
	/// assigned before the first Draw or the delegate call throws.
	/// </summary>
	internal OptionsMenu2.BoolTest hasChanged;

	private UIFont font;

	/// <summary>
	/// Horizontal travel a held touch must exceed, measured from where it began, before it counts
	/// as a swipe in UpdateTouch.
	/// </summary>
	private float DragDelta;

	/// <summary>
	/// Read only by DrawBackground to size its framed panel.
	/// </summary>
	private float TextOptionWidth;

	private float TextOptionHeight;

	/// <summary>
	/// Extra width added on both sides of the controller row's hit rectangle so it is easier to
	/// hit; Option(texture) adds it back to find where the picture starts.
	/// </summary>
	private float TapMargin;

	/// <summary>
	/// Vertical offset from a row's bottom edge to the text baseline for labels and values.
	/// </summary>
	private float TextOffset;

	/// <summary>
	/// Unscrolled copies of the scrolling rows taken at the end of Initialize; each scroll rebuilds
	/// the live rows from these plus an offset, so offsets never accumulate.
	/// </summary>
	private Rect[] originalScrollItems;

	private Rect[] originalScrollItemsDraw;

	/// <summary>
	/// Window over items starting at index 2 with count 13, used to address the scrolling rows
	/// inside the shared array.
	/// </summary>
	private ArraySegment<Rect> scrollItems;

	private ArraySegment<Rect> scrollItemsDraw;

	/// <summary>
	/// Full vertical extent of the scroll content; its height minus scrollArea's height is the
	/// overflow that a scrollbar value of 1 maps to.
	/// </summary>
	private Rect scrollItemsExtent;

	/// <summary>
	/// Visible window for the scrolling rows, in final screen coordinates.
	/// </summary>
	private Rect scrollArea;

	/// <summary>
	/// Tap and Drag ignore touches that began outside this rectangle; Draw narrows it to scrollArea
	/// while drawing scrolled rows and restores the full screen afterwards.
	/// </summary>
	private Rect inputClip;

	private Vector2 previousMousePosition;

	private OptionsMenu2.Callback callback;

	/// <summary>
	/// Gate for all input paths; SendInput, Tap and Drag return without effect while false.
	/// </summary>
	private bool canTakeInput;

	/// <summary>
	/// 92.5% of the background width, floored; rows, lines and buttons are laid out inside it.
	/// </summary>
	private float innerWidth;

	private float leftMargin;

	/// <summary>
	/// Screen rectangle the background texture is stretched over, set by CalcBackgroundRect.
	/// </summary>
	private Rect backgroundArea;

	/// <summary>
	/// Ratio of the drawn background height to the background texture height; sizes buttons, rows
	/// and button text so they follow the background.
	/// </summary>
	private float scaleFactor;

	/// <summary>
	/// Language chosen on this screen; it can differ from the saved preference until the caller
	/// stores it, which LanguagesDiffer reports.
	/// </summary>
	private int currentLanguageIndex;

	/// <summary>
	/// Mouse-emulated touch kept across frames by UpdateTouchInternal; currentTouch is the one
	/// visible in the current frame, including the frame on which it ends.
	/// </summary>
	private OptionsMenu2.MyTouch myTouch;

	private OptionsMenu2.MyTouch currentTouch;

	private int rowCount = 7;

	/// <summary>
	/// One slot per OptionButtons value (16), matching items and itemsDraw.
	/// </summary>
	private OptionsMenu2.TouchInfo[] touches = new OptionsMenu2.TouchInfo[16];

	/// <summary>
	/// Hit rectangles used by GetRow, Tap and Drag; Draw also places labels from these.
	/// </summary>
	private Rect[] items = new Rect[16];

	/// <summary>
	/// Draw rectangles; they equal items except the exit button, whose hit area is twice its drawn
	/// size.
	/// </summary>
	private Rect[] itemsDraw = new Rect[16];

	public OptionsMenu2()
	{
	}

	/// <summary>
	/// True for indexes 2 through 12, the rows that move with the scrollbar and that FocusOnButton
	/// may scroll into view.
	/// </summary>
	public bool isScrollable(int index)
	{
		return 1 < index && 13 > index;
	}

	/// <summary>
	/// Returns the live array, so later scrolling changes are visible through the reference the
	/// caller holds.
	/// </summary>
	public Rect[] GetButtonPositions()
	{
		return this.items;
	}

	public void SetInputActive(bool active)
	{
		this.canTakeInput = active;
	}

	/// <summary>
	/// Must run before Draw: it stores the font, text colour and callback, then lays out every row.
	/// Positions are first built relative to the screen centre in x and to the background bottom in
	/// y, and AlignBot then converts them to screen coordinates. Exit is placed in screen
	/// coordinates from the start because AlignBot skips index 0.
	/// </summary>
	public void Initialize(UIFont font, Color32 textColor, OptionsMenu2.Callback callback)
	{
		this.font = font;
		this.TextColor = textColor;
		this.callback = callback;
		int unitSize = UIManager.UnitSize;
		int padding = unitSize;
		// Four units of margin above and below the background; this sets backgroundArea and
		// scaleFactor, which everything below depends on.
		this.CalcBackgroundRect((float)unitSize * 4f);
		this.innerWidth = Mathf.Floor(this.backgroundArea.width * 0.925f);
		this.leftMargin = Mathf.Floor(this.backgroundArea.xMin + (this.backgroundArea.width - this.innerWidth) / 2f);
		// Row height is one font line plus one unit of padding, scaled with the background. For
		// example, LineSpacing 20, unit 2 and scale 1.5 give (20 + 2) * 1.5 = 33.
		this.TextOptionHeight = ((float)font.LineSpacing + (float)padding) * this.scaleFactor;
		// DragDelta and TapMargin are both 16 units.
		this.DragDelta = (float)(16 * unitSize);
		this.TextOptionWidth = (float)(75 * unitSize);
		this.TapMargin = (float)(16 * unitSize);
		this.TextOffset = (float)(unitSize * 5 / 2);
		// The button row sits 0.6 button heights above the background bottom, and the scroll area
		// starts a further 0.05 button heights above the buttons.
		float buttonRowPos = ((float)this.GenericButton.Height * 0.6f) * this.scaleFactor;
		float yMargin = ((float)this.GenericButton.Height * 0.05f) * this.scaleFactor;
		// Spare width after three buttons, split into four equal gaps: with innerWidth 600 and
		// 150-wide buttons at scale 1, (600 - 450) / 4 = 37.5.
		float xMargin = (this.innerWidth - (float)this.GenericButton.Width * 3f * this.scaleFactor) / 4f;
		// Together with the next line this reduces to 0.175 * innerWidth right of centre, the
		// middle of the value column; innerWidth 400 puts it at 70.
		float valueXPos = (this.innerWidth - this.innerWidth * 0.35f) / 2f;
		valueXPos += this.innerWidth * 0.35f - this.innerWidth * 0.5f;
		// The scroll window covers items[2..14] through the ArraySegment built below.
		int scrollOffset = 2;
		int scrollCount = 13;
		int scrollbarWidth = UIManager.UnitSize * 6;
		// Exit hit rectangle: twice the button texture size, near the top-right corner of the
		// inner area, already in screen coordinates.
		Rect exitRect = new Rect(this.leftMargin + this.innerWidth - (float)this.ExitButton.Width * 1.5f - (float)(unitSize * 2), this.backgroundArea.yMax - (float)this.ExitButton.Height * 1.5f - (float)(unitSize * 2) - (this.backgroundArea.width - this.innerWidth) / 2f, (float)(this.ExitButton.Width * 2), (float)(this.ExitButton.Height * 2));
		// With the example above (innerWidth 600, button 150, gap 37.5), right starts at 112.5,
		// middle at -75 and left at -262.5, relative to the screen centre.
		Rect rightButtonRect = new Rect(this.innerWidth / 2f - (float)this.GenericButton.Width * this.scaleFactor - xMargin, buttonRowPos, (float)this.GenericButton.Width * this.scaleFactor, (float)this.GenericButton.Height * this.scaleFactor);
		Rect middleButtonRect = new Rect((-(float)((int)((float)this.GenericButton.Width / 2))) * this.scaleFactor, buttonRowPos, (float)this.GenericButton.Width * this.scaleFactor, (float)this.GenericButton.Height * this.scaleFactor);
		Rect leftButtonRect = new Rect(-this.innerWidth / 2f + xMargin, buttonRowPos, (float)this.GenericButton.Width * this.scaleFactor, (float)this.GenericButton.Height * this.scaleFactor);
		// Six full rows tall; the row height is rounded up before multiplying.
		int scrollHeight = Mathf.CeilToInt(this.TextOptionHeight) * 6;
		// Scrollbar base runs along the right edge of the inner area, starting just above the
		// button row.
		Rect sliderBase = new Rect(this.leftMargin + this.innerWidth - (float)scrollbarWidth, leftButtonRect.yMax + yMargin, (float)scrollbarWidth, (float)scrollHeight);
		this.scrollArea = new Rect(this.leftMargin, sliderBase.y, this.innerWidth - sliderBase.width, (float)scrollHeight);
		this.scrollbar.m_sliderBase = sliderBase;
		// The bottom buttons take the last three slots and exit takes slot 0, matching
		// OptionButtons.
		this.items[15] = rightButtonRect;
		this.items[14] = middleButtonRect;
		this.items[13] = leftButtonRect;
		this.items[0] = exitRect;
		// Template for the value column: one On texture wide, one row plus one unit below the top
		// of the scroll area. The rows below are placed from it.
		Rect orig = new Rect(valueXPos - (float)this.On.Width * 0.5f, this.scrollArea.yMax - this.TextOptionHeight - (float)unitSize, (float)this.On.Width, this.TextOptionHeight);
		// Sensitivity X box sits left of the value column and spans minus, value and plus; the Y
		// box goes to its right.
		Rect sensitivityXRect = new Rect(-(float)this.Minus.Width * 1.75f + orig.xMin - orig.width, orig.yMin, (float)this.Minus.Width + orig.width + (float)this.Plus.Width, this.TextOptionHeight);
		this.items[2] = sensitivityXRect;
		Rect sensitivityYRect = new Rect((float)this.Plus.Width * 1.25f + sensitivityXRect.xMax, orig.yMin, (float)this.Minus.Width + orig.width + (float)this.Plus.Width, this.TextOptionHeight);
		this.items[3] = sensitivityYRect;
		// Language row sits one row plus one unit below the sensitivity row and is three value
		// widths plus both arrows wide.
		Rect languageRect = new Rect(-(float)this.LeftArrow.Width * 1f + orig.xMin - orig.width, orig.yMin - this.TextOptionHeight - (float)unitSize, (float)this.LeftArrow.Width + orig.width * 3f + (float)this.RightArrow.Width, this.TextOptionHeight);
		this.items[4] = languageRect;
		// Moves the template down to the language row; each RowAdd below steps it one more row
		// down and returns that position.
		orig.y -= this.TextOptionHeight + (float)unitSize;
		float rowHeight = this.TextOptionHeight;
		this.items[5] = this.RowAdd(ref orig, rowHeight);
		this.items[6] = this.RowAdd(ref orig, rowHeight);
		this.items[7] = this.RowAdd(ref orig, rowHeight);
		this.items[8] = this.RowAdd(ref orig, rowHeight);
		this.items[9] = this.RowAdd(ref orig, rowHeight);
		this.items[10] = this.RowAdd(ref orig, rowHeight);
		this.items[11] = this.RowAdd(ref orig, rowHeight);
		// Controller row sits just above the scroll area, so it does not scroll, and is widened by
		// TapMargin on both sides.
		Rect controllerRect = new Rect((float)(unitSize * 2 - this.Controls[0].Width / 2) - this.TapMargin, this.scrollArea.yMax, (float)this.Controls[0].Width + this.TapMargin * 2f, (float)this.Controls[0].Height * this.scaleFactor);
		this.items[1] = controllerRect;
		// Draw rectangles start as copies of the hit rectangles; only the exit entry is replaced,
		// by one at the texture's own size.
		Array.Copy(this.items, this.itemsDraw, this.itemsDraw.Length);
		this.itemsDraw[0] = new Rect(this.leftMargin + this.innerWidth - (float)this.ExitButton.Width - (float)(unitSize * 3) - (float)unitSize / 2f, this.backgroundArea.yMax - (float)this.ExitButton.Height - (float)(unitSize * 2) - (this.backgroundArea.width - this.innerWidth) / 2f, (float)this.ExitButton.Width, (float)this.ExitButton.Height);
		this.items = this.AlignBot(this.items);
		this.itemsDraw = this.AlignBot(this.itemsDraw);
		// scrollArea and sliderBase were computed relative to the background bottom, so they are
		// shifted here to match the rows AlignBot just moved.
		this.scrollArea.y += this.backgroundArea.yMin;
		sliderBase.y += this.backgroundArea.yMin;
		this.scrollbar.m_sliderBase = sliderBase;
		leftButtonRect = this.items[13];
		this.scrollItemsExtent = this.scrollArea;
		// The content extent adds the gap above the top row and reaches down to the bottom of the
		// last row placed by RowAdd.
		this.scrollItemsExtent.yMax += yMargin + (float)unitSize;
		this.scrollItemsExtent.yMin = orig.yMin + this.backgroundArea.yMin;
		this.inputClip = new Rect(0f, 0f, (float)UIManager.Width, (float)UIManager.Height);
		this.scrollItems = new ArraySegment<Rect>(this.items, scrollOffset, scrollCount);
		this.scrollItemsDraw = new ArraySegment<Rect>(this.itemsDraw, scrollOffset, scrollCount);
		// Length is Count minus Offset, 13 - 2 = 11, so the snapshots hold indexes 2 through 12.
		this.originalScrollItems = new Rect[this.scrollItems.Count - this.scrollItems.Offset];
		this.originalScrollItemsDraw = new Rect[this.scrollItemsDraw.Count - this.scrollItems.Offset];
		Array.ConstrainedCopy(this.scrollItems.Array, this.scrollItems.Offset, this.originalScrollItems, 0, this.originalScrollItems.Length);
		Array.ConstrainedCopy(this.scrollItemsDraw.Array, this.scrollItemsDraw.Offset, this.originalScrollItemsDraw, 0, this.originalScrollItemsDraw.Length);
		// Slider size is the visible fraction of the content; a 240-high window over 400 of
		// content gives 0.6.
		this.scrollbar.scaleSlider(this.scrollArea.height / this.scrollItemsExtent.height);
		// Seeds the previous mouse position so the first UpdateSlider frame sees a zero drag
		// delta.
		UnityEngine.Vector2 mousePosition = GUINavigator.ToUIManagerPosition(Input.mousePosition);
		this.previousMousePosition = mousePosition;
		// Shrinks the white texture's rectangle to a zero-size point at its centre, so every line
		// drawn with it takes one uniform colour. Running this again changes nothing because the
		// width and height are then zero.
		this.WhiteTexture.Rectangle.xMin += this.WhiteTexture.Rectangle.width / 2f;
		this.WhiteTexture.Rectangle.yMin += this.WhiteTexture.Rectangle.height / 2f;
		this.WhiteTexture.Rectangle.xMax = this.WhiteTexture.Rectangle.xMin;
		this.WhiteTexture.Rectangle.yMax = this.WhiteTexture.Rectangle.yMin;
		// A stored controller value that is not a defined ControlType falls back to Joystick, so
		// the Controls lookup in Draw uses a known value.
		if (!Enum.IsDefined(typeof(ControlType), UserGameSettings.activeController))
		{
			UserGameSettings.activeController = ControlType.Joystick;
		}
		this.currentLanguageIndex = this.GetCurrentLanguageIndex();
	}

	/// <summary>
	/// Steps the template rectangle down by one row height in place and returns the moved copy, so
	/// consecutive calls give consecutive rows.
	/// </summary>
	private Rect RowAdd(ref Rect orig, float @add)
	{
		orig.y -= @add;
		return orig;
	}

	/// <summary>
	/// Fits the background texture to the screen height minus the margins, then shrinks it if it is
	/// wider than the screen. Example: height 600 and margin 16 leave 568; a 400x300 texture scales
	/// by 568/300 to about 757 wide. On a 700-wide screen the width clamps to 700, the height
	/// becomes about 525, and the area is centred within the 568-high band starting at 0.
	/// </summary>
	private void CalcBackgroundRect(float sideMargins)
	{
		float availableHeight = (float)UIManager.Height - sideMargins * 2f;
		float height = availableHeight;
		this.scaleFactor = height / (float)this.Background.Height;
		float width = (float)this.Background.Width;
		width *= this.scaleFactor;
		if (width > (float)UIManager.Width)
		{
			float fullWidth = width;
			width = (float)UIManager.Width;
			this.scaleFactor = width / fullWidth;
			height *= this.scaleFactor;
		}
		this.backgroundArea = new Rect(((float)UIManager.Width - width) / 2f, (availableHeight - height) / 2f, width, height);
		// Recomputed from the final height so scaleFactor always matches the drawn background,
		// clamped or not.
		this.scaleFactor = height / (float)this.Background.Height;
	}

	/// <summary>
	/// Re-enables input and clears every touch slot, setting each touchId to -1. Slots in a new
	/// array hold touchId 0 until this or Hide has run.
	/// </summary>
	public void Show()
	{
		this.canTakeInput = true;
		for (int i = 0; i < (int)OptionButtons.Count; i++)
		{
			this.touches[i].Reset();
		}
	}

	/// <summary>
	/// Index-based path to the same actions as Draw. Direction 0 activates a button; a nonzero
	/// direction adjusts a value by exactly that amount (Draw's swipes use steps of 10). Toggles
	/// flip for any direction.
	/// </summary>
	public void SendInput(int option, int direction = 0)
	{
		if (!this.canTakeInput)
		{
			return;
		}
		switch (option)
		{
		case 0:
			if (direction == 0)
			{
				this.PlaySound(this.exitScreen);
				this.Hide(OptionsMenuButton.Exit);
			}
			break;
		case 1:
		{
			if (direction == 0)
			{
				break;
			}
			this.PlaySound(this.buttonClick);
			int controller = (int)UserGameSettings.activeController;
			// Adding 3 before the modulo keeps the result non-negative: 0 stepped by -1 becomes (0
			// + 3 - 1) % 3 = 2, and 2 stepped by +1 becomes 0.
			UserGameSettings.activeController = (ControlType)((controller + 3 + ((direction >= 0) ? 1 : (-1))) % 3);
			break;
		}
		case 2:
		{
			if (direction == 0)
			{
				break;
			}
			this.PlaySound(this.buttonClick);
			// Sensitivity is stored as a fraction but edited as a whole percent clamped to 1..100;
			// 0.5 plus 10 becomes 0.6, and 95 plus 10 stops at 100.
			int percent = (int)Mathf.Round(UserGameSettings.activeSensitivity_x * 100f);
			UserGameSettings.activeSensitivity_x = (float)Math.Max(1, Math.Min(100, percent + direction)) / 100f;
			break;
		}
		case 3:
		{
			if (direction == 0)
			{
				break;
			}
			this.PlaySound(this.buttonClick);
			int percent = (int)Mathf.Round(UserGameSettings.activeSensitivity_y * 100f);
			UserGameSettings.activeSensitivity_y = (float)Math.Max(1, Math.Min(100, percent + direction)) / 100f;
			break;
		}
		case 5:
			this.PlaySound(this.buttonClick);
			UserGameSettings.invertY = !UserGameSettings.invertY;
			break;
		case 6:
			this.PlaySound(this.buttonClick);
			UserGameSettings.leftHand = !UserGameSettings.leftHand;
			break;
		case 7:
			this.PlaySound(this.buttonClick);
			UserGameSettings.doubleTapItems = !UserGameSettings.doubleTapItems;
			break;
		case 8:
			this.PlaySound(this.buttonClick);
			UserGameSettings.reloadButton = !UserGameSettings.reloadButton;
			break;
		case 9:
			this.PlaySound(this.buttonClick);
			UserGameSettings.smoothInput = !UserGameSettings.smoothInput;
			break;
		case 12:
			this.PlaySound(this.buttonClick);
			UserGameSettings.autoHost = !UserGameSettings.autoHost;
			break;
		case 10:
			// The recording toggle only changes where recording is supported; otherwise only the
			// shared break runs.
			if (CCEveryplay.IsRecordingSupported())
			{
				this.PlaySound(this.buttonClick);
				UserGameSettings.recordGameplay = !UserGameSettings.recordGameplay;
			}
			break;
		case 11:
			this.PlaySound(this.buttonClick);
			UserGameSettings.autoFire = !UserGameSettings.autoFire;
			break;
		case 13:
			if (direction == 0)
			{
				this.PlaySound(this.exitScreen);
				this.Hide(OptionsMenuButton.Save);
			}
			break;
		case 14:
			if (direction == 0)
			{
				this.PlaySound(this.exitScreen);
				this.Hide(OptionsMenuButton.Switch);
			}
			break;
		case 15:
			if (direction == 0)
			{
				this.PlaySound(this.exitScreen);
				this.Hide(OptionsMenuButton.Default);
			}
			break;
		case 4:
			if (direction == 0)
			{
				break;
			}
			this.PlaySound(this.buttonClick);
			this.ChangeLanguage((direction >= 0) ? 1 : (-1));
			break;
		}
	}

	/// <summary>
	/// Case-insensitive match on LanguageOption.ID; an unknown language returns 0, the first entry.
	/// </summary>
	private int GetLanguageIndex(string language)
	{
		for (int i = 0; i < this.languages.Length; i++)
		{
			if (this.languages[i].ID.ToLower() == language.ToLower())
			{
				return i;
			}
		}
		return 0;
	}

	private int GetCurrentLanguageIndex()
	{
		// Reads the saved language, defaulting to "English" when none is stored.
		string language = PlayerPrefsUtility.GetStringValue("LANGUAGE", "English");
		return this.GetLanguageIndex(language);
	}

	/// <summary>
	/// Wraps in both directions; with 5 languages, index 0 stepped by -1 gives (0 + 5 - 1) % 5 = 4.
	/// A zero direction keeps the index but still writes its ID to UserGameSettings.language.
	/// </summary>
	private void ChangeLanguage(int direction)
	{
		if (direction < 0)
		{
			this.currentLanguageIndex = (this.currentLanguageIndex + this.languages.Length + direction) % this.languages.Length;
		}
		else if (direction > 0)
		{
			this.currentLanguageIndex = (this.currentLanguageIndex + direction) % this.languages.Length;
		}
		UserGameSettings.language = this.languages[this.currentLanguageIndex].ID;
	}

	public void SetDefaults()
	{
		UserGameSettings.DefaultOptionSettings();
	}

	/// <summary>
	/// Per-frame draw and input handling. Order matters: touches are read first, the background and
	/// title are drawn, UpdateSlider moves the scrolling rows, then each row is drawn and tested.
	/// Settings change as soon as a tap or swipe lands, and the bottom buttons close the menu
	/// through Hide.
	/// </summary>
	public void Draw()
	{
		MenuLocalized instance = MenuLocalized.Instance;
		this.UpdateTouch();
		this.DrawBackground2();
		this.DrawTitle();
		this.UpdateSlider();
		int direction = 0;
		float unitSize = (float)UIManager.UnitSize;
		// Drawn before clipping, so the controller row accepts touches anywhere on screen
		// (inputClip is full screen from Initialize or the end of the previous Draw). The icon is
		// drawn at 80% size.
		if (this.Drag(this.Option(OptionsMenu2.OptionButtons.GameController, this.Controls[(int)UserGameSettings.activeController], 0.8f), out direction))
		{
			this.PlaySound(this.buttonClick);
			int controller = (int)UserGameSettings.activeController;
			UserGameSettings.activeController = (ControlType)((controller + 3 + ((direction >= 0) ? 1 : (-1))) % 3);
		}
		// From here until clipping is disabled, rows only react to touches that began inside the
		// visible scroll window, and drawing is clipped to it with three-unit bands at each edge.
		this.inputClip = this.scrollArea;
		UIManager.Instance().ClipVerticalScroll(this.scrollArea.yMin, this.scrollArea.yMin + ((float)UIManager.UnitSize * 3), this.scrollArea.yMax - ((float)UIManager.UnitSize * 3), this.scrollArea.yMax);
		this.DrawName(2, instance._OptionsSensitivity.ToUpper());
		Rect row = this.itemsDraw[2];
		Rect rowAbove = row;
		int sensitivityX = (int)Mathf.Round(UserGameSettings.activeSensitivity_x * 100f);
		// Drag gives plus or minus 10 for a swipe and plus or minus 1 for a tap on the outer
		// thirds of the box.
		if (this.Drag(this.Option(OptionsMenu2.OptionButtons.ActiveSensitivity_X, "X", sensitivityX, false), out direction))
		{
			this.PlaySound(this.buttonClick);
			UserGameSettings.activeSensitivity_x = (float)Math.Max(1, Math.Min(100, sensitivityX + direction)) / 100f;
		}
		int sensitivityY = (int)Mathf.Round(UserGameSettings.activeSensitivity_y * 100f);
		if (this.Drag(this.Option(OptionsMenu2.OptionButtons.ActiveSensitivity_Y, "Y", sensitivityY, false), out direction))
		{
			this.PlaySound(this.buttonClick);
			UserGameSettings.activeSensitivity_y = (float)Math.Max(1, Math.Min(100, sensitivityY + direction)) / 100f;
		}
		rowAbove = row;
		this.DrawName(4, instance._Settings_Language_Upper);
		row = this.itemsDraw[4];
		// Separators sit halfway between one row's bottom edge and the next row's top.
		this.DrawVerticalLineBetween(rowAbove, row, 0f);
		// The language row has no label of its own; its value is the localized description of the
		// selected entry, and any nonzero direction moves one language.
		if (this.Drag(this.Option(4, string.Empty, MenuLocalized.Instance.Get(this.languages[this.currentLanguageIndex].description).ToUpper(), false), out direction))
		{
			this.PlaySound(this.buttonClick);
			this.ChangeLanguage((direction >= 0) ? 1 : (-1));
		}
		rowAbove = row;
		row = this.itemsDraw[5];
		this.DrawVerticalLineBetween(rowAbove, row, 0f);
		if (this.Tap(this.Option(OptionsMenu2.OptionButtons.InvertY, instance._OptionsInvertY.ToUpper(), UserGameSettings.invertY, true), true))
		{
			this.PlaySound(this.buttonClick);
			UserGameSettings.invertY = !UserGameSettings.invertY;
		}
		rowAbove = row;
		row = this.itemsDraw[6];
		this.DrawVerticalLineBetween(rowAbove, row, 0f);
		if (this.Tap(this.Option(OptionsMenu2.OptionButtons.LeftHand, instance._OptionsLefthand.ToUpper(), UserGameSettings.leftHand, true), true))
		{
			this.PlaySound(this.buttonClick);
			UserGameSettings.leftHand = !UserGameSettings.leftHand;
		}
		rowAbove = row;
		row = this.itemsDraw[7];
		this.DrawVerticalLineBetween(rowAbove, row, 0f);
		if (this.Tap(this.Option(OptionsMenu2.OptionButtons.DoubleTap, instance._OptionsDoubletapItems.ToUpper(), UserGameSettings.doubleTapItems, true), true))
		{
			this.PlaySound(this.buttonClick);
			UserGameSettings.doubleTapItems = !UserGameSettings.doubleTapItems;
		}
		rowAbove = row;
		row = this.itemsDraw[8];
		this.DrawVerticalLineBetween(rowAbove, row, 0f);
		if (this.Tap(this.Option(OptionsMenu2.OptionButtons.ReloadButton, instance._OptionsReloadbutton.ToUpper(), UserGameSettings.reloadButton, true), true))
		{
			this.PlaySound(this.buttonClick);
			UserGameSettings.reloadButton = !UserGameSettings.reloadButton;
		}
		rowAbove = row;
		row = this.itemsDraw[9];
		this.DrawVerticalLineBetween(rowAbove, row, 0f);
		if (this.Tap(this.Option(OptionsMenu2.OptionButtons.SmoothInput, instance._OptionsSmoothInput.ToUpper(), UserGameSettings.smoothInput, true), true))
		{
			this.PlaySound(this.buttonClick);
			UserGameSettings.smoothInput = !UserGameSettings.smoothInput;
		}
		rowAbove = row;
		row = this.itemsDraw[10];
		this.DrawVerticalLineBetween(rowAbove, row, 0f);
		// When recording is unsupported the row is drawn faded and Tap is told not to accept
		// input.
		bool recordingSupported = CCEveryplay.IsRecordingSupported();
		if (this.Tap(this.Option(OptionsMenu2.OptionButtons.RecordGameplay, instance._OptionsRecord.ToUpper(), UserGameSettings.recordGameplay, recordingSupported), recordingSupported))
		{
			this.PlaySound(this.buttonClick);
			UserGameSettings.recordGameplay = !UserGameSettings.recordGameplay;
		}
		rowAbove = row;
		row = this.itemsDraw[11];
		this.DrawVerticalLineBetween(rowAbove, row, 0f);
		if (this.Tap(this.Option(OptionsMenu2.OptionButtons.AutoFire, instance._AutoFire.ToUpper(), UserGameSettings.autoFire, true), true))
		{
			this.PlaySound(this.buttonClick);
			UserGameSettings.autoFire = !UserGameSettings.autoFire;
		}
		// Closes the list with a line at the bottom of the last row.
		this.DrawVerticalLine(row.yMin);
		UIManager.Instance().ClippingDisable();
		// Back to full-screen input for the controls outside the scroll window.
		this.inputClip = new Rect(0f, 0f, (float)UIManager.Width, (float)UIManager.Height);
		float yMin = this.scrollArea.yMin;
		float yMax = this.scrollArea.yMax;
		this.DrawOuterVerticalLine(yMin);
		this.DrawOuterVerticalLine(yMax);
		// Column divider at 35% of the inner width, one unit thick, spanning the scroll window.
		this.DrawLine(new Vector3(this.leftMargin + this.innerWidth * 0.35f, yMin), (float)UIManager.UnitSize, yMax - yMin);
		// Save is drawn faded when hasChanged returns false but still reacts to taps.
		if (this.Tap(this.Button(OptionsMenu2.OptionButtons.LeftButton, MenuLocalized.Instance.Get(this.leftButtonText).ToUpper(), !this.hasChanged()), true))
		{
			this.PlaySound(this.exitScreen);
			this.Hide(OptionsMenuButton.Save);
		}
		if (this.Tap(this.Button(OptionsMenu2.OptionButtons.MiddleButton, MenuLocalized.Instance.Get(this.middleButtonText).ToUpper(), false), true))
		{
			this.PlaySound(this.exitScreen);
			this.Hide(OptionsMenuButton.Switch);
		}
		if (this.Tap(this.Button(OptionsMenu2.OptionButtons.RightButton, MenuLocalized.Instance.Get(this.rightButtonText).ToUpper(), false), true))
		{
			this.PlaySound(this.exitScreen);
			this.Hide(OptionsMenuButton.Default);
		}
		if (this.Tap(this.Button(OptionsMenu2.OptionButtons.Exit, this.ExitButton), true))
		{
			this.PlaySound(this.exitScreen);
			this.Hide(OptionsMenuButton.Exit);
		}
	}

	/// <summary>
	/// Draws the scrollbar and moves the scrolling rows to match its value. Pressing the mouse on
	/// the slider base sets the value from the pointer's y, and dragging in the scroll area away
	/// from the checked rows moves it by the drag distance. While the button is up, previous equals
	/// current, so no drag delta builds up between presses.
	/// </summary>
	private void UpdateSlider()
	{
		this.scrollbar.scaleSlider(this.scrollArea.height / this.scrollItemsExtent.height);
		Color32 backgroundColor = UIColor.DarkGray;
		Color32 sliderColor = UIColor.DarkGray;
		// The slider is drawn at half the track's alpha and neither exceeds the menu's alpha.
		sliderColor.a = (byte)Math.Min((int)this.GuiColor.a, (int)sliderColor.a / 2);
		backgroundColor.a = Math.Min(this.GuiColor.a, backgroundColor.a);
		RectOffset rectOffset = new RectOffset();
		// A zero RectOffset leaves sliderRect unchanged.
		rectOffset.top = (rectOffset.bottom = 0);
		Rect position = rectOffset.Remove(this.scrollbar.sliderRect());
		this.DrawTexture(this.scrollbar.m_background, position, backgroundColor);
		this.DrawTexture(this.scrollbar.m_slider, this.scrollbar.m_sliderBase, sliderColor);
		UnityEngine.Vector2 mousePosition = GUINavigator.ToUIManagerPosition(Input.mousePosition);
		bool mouseUp = !Input.GetMouseButton(0);
		if (mouseUp)
		{
			this.previousMousePosition = mousePosition;
		}
		UnityEngine.Vector2 mouseDelta = mousePosition - this.previousMousePosition;
		this.previousMousePosition = mousePosition;
		bool scrolling = this.scrollbar.m_sliderBase.Contains(mousePosition);
		if (scrolling)
		{
			this.scrollbar.changeValue(mousePosition.y);
		}
		if (this.scrollArea.Contains(mousePosition))
		{
			scrolling = true;
			int i = 0;
			int count = this.scrollItems.Count;
			while (i < count)
			{
				scrolling &= !this.scrollItems.Array[i].Contains(mousePosition);
				i++;
			}
			if (scrolling)
			{
				// Turns pixels into a scrollbar fraction: with 160 pixels of overflow, a 16-pixel
				// drag moves the value by 0.1.
				this.scrollbar.changeValueByDelta(mouseDelta.y / (this.scrollItemsExtent.height - this.scrollArea.height));
			}
		}
		if (scrolling)
		{
			// Live rows are rebuilt from the snapshots plus value times overflow; value 0.5 with
			// 160 of overflow moves every row up by 80.
			float offset = this.scrollItemsExtent.height - this.scrollArea.height;
			offset *= this.scrollbar.getValue();
			int j = 0;
			int itemCount = this.originalScrollItems.Length;
			while (j < itemCount)
			{
				Rect item = this.originalScrollItems[j];
				item.y += offset;
				this.scrollItems.Array[j + this.scrollItems.Offset] = item;
				j++;
			}
			int k = 0;
			int drawCount = this.originalScrollItemsDraw.Length;
			while (k < drawCount)
			{
				Rect itemDraw = this.originalScrollItemsDraw[k];
				itemDraw.y += offset;
				this.scrollItemsDraw.Array[k + this.scrollItems.Offset] = itemDraw;
				k++;
			}
		}
	}

	/// <summary>
	/// The scale is divided back out of the height, so the title sits one font line plus seven
	/// units below the background's top edge, starting ten units in from its left edge.
	/// </summary>
	private void DrawTitle()
	{
		float scale = 1.25f;
		float height = (float)this.font.LineSpacing * scale / 1.25f;
		float margin = (float)(UIManager.UnitSize * 5);
		this.DrawText(new Vector3(this.backgroundArea.xMin + margin * 2f, this.backgroundArea.yMax - (height + margin + (float)(UIManager.UnitSize * 2))), MenuLocalized.Instance._Options.ToUpper(), this.CaptionColor, scale);
	}

	/// <summary>
	/// Scrolls just enough to bring a scrollable row fully inside the window. If its bottom is
	/// below the window, delta is scrollArea.yMin - r.yMin (row bottom at 90, window bottom at 100
	/// gives +10); otherwise its top is lined up with the window top. The scrollbar moves by the
	/// same fraction, so later rebuilds from the snapshots in UpdateSlider use the new value.
	/// </summary>
	public void FocusOnButton(int index)
	{
		if (this.isScrollable(index))
		{
			Rect r = this.items[index];
			bool topInside = r.yMax < this.scrollArea.yMax;
			bool bottomInside = r.yMin > this.scrollArea.yMin;
			bool fullyVisible = topInside && bottomInside;
			if (!fullyVisible)
			{
				float delta = (!bottomInside) ? (this.scrollArea.yMin - r.yMin) : (this.scrollArea.yMax - r.yMax);
				int i = 0;
				int itemCount = this.originalScrollItems.Length;
				while (i < itemCount)
				{
					Rect[] rows = this.scrollItems.Array;
					int slot = i + this.scrollItems.Offset;
					rows[slot].y = rows[slot].y + delta;
					i++;
				}
				int j = 0;
				int drawCount = this.originalScrollItemsDraw.Length;
				while (j < drawCount)
				{
					Rect[] drawRows = this.scrollItemsDraw.Array;
					int drawSlot = j + this.scrollItems.Offset;
					drawRows[drawSlot].y = drawRows[drawSlot].y + delta;
					j++;
				}
				this.scrollbar.changeValueByDelta(delta / (this.scrollItemsExtent.height - this.scrollArea.height));
			}
		}
	}

	private int GetTouchCount()
	{
		return Input.touchCount;
	}

	private UnityEngine.Touch GetTouch(int index)
	{
		return Input.GetTouch(index);
	}

	/// <summary>
	/// Emulates a single touch with the left mouse button: Began on the first pressed frame, Moved
	/// while held, and Ended on the release frame. currentTouch keeps the ending touch for that one
	/// frame after myTouch is cleared.
	/// </summary>
	private void UpdateTouchInternal()
	{
		this.currentTouch = this.myTouch;
		if (Input.GetMouseButton(0))
		{
			if (this.myTouch == null)
			{
				this.myTouch = new OptionsMenu2.MyTouch();
				this.currentTouch = this.myTouch;
				this.myTouch.phase = TouchPhase.Began;
			}
			else
			{
				this.myTouch.phase = TouchPhase.Moved;
			}
		}
		else if (this.myTouch != null)
		{
			this.myTouch.phase = TouchPhase.Ended;
			this.myTouch = null;
		}
		if (this.currentTouch != null)
		{
			this.currentTouch.fingerId = 1;
			this.currentTouch.position = Input.mousePosition;
		}
	}

	/// <summary>
	/// Converts screen pixels to UI units with the width ratio, applied to both axes, and returns
	/// the first hit rectangle containing the point, or -1.
	/// </summary>
	private int GetRow(UnityEngine.Vector2 position)
	{
		float scalingFactor = (float)UIManager.Width / (float)Screen.width;
		position *= scalingFactor;
		int i = 0;
		while (i < this.items.Length)
		{
			if (position.y >= this.items[i].yMin && position.y <= this.items[i].yMax)
			{
				if (position.x >= this.items[i].xMin && position.x <= this.items[i].xMax)
				{
					return i;
				}
			}
			i++;
		}
		return -1;
	}

	/// <summary>
	/// Turns raw touches into per-row results that stay readable for one Draw. Slots marked reset
	/// last frame are cleared first. A new touch claims the row under it if that slot is free. A
	/// held touch that drifts past DragDelta sets direction, and an ending touch counts as a tap
	/// only if it lifts over the row where it began.
	/// </summary>
	private void UpdateTouch()
	{
		int i = 0;
		while (i < (int)OptionButtons.Count)
		{
			if (this.touches[i].reset)
			{
				this.touches[i].Reset();
			}
			i++;
		}
		int j = 0;
		int touchCount = this.GetTouchCount();
		while (j < touchCount)
		{
			UnityEngine.Touch touch = this.GetTouch(j);
			int row = this.GetRow(touch.position);
			if (touch.phase == TouchPhase.Began)
			{
				if (row != -1)
				{
					if (this.touches[row].touchId == -1)
					{
						this.touches[row].touchId = touch.fingerId;
						this.touches[row].position = touch.position;
					}
				}
			}
			else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
			{
				for (int k = 0; k < (int)OptionButtons.Count; k++)
				{
					if (this.touches[k].touchId == touch.fingerId)
					{
						// Start minus current x, so moving the finger left gives a positive delta
						// and direction +1.
						float delta = this.touches[k].position.x - touch.position.x;
						if (delta > this.DragDelta || delta < -this.DragDelta)
						{
							this.touches[k].direction = ((delta >= 0f) ? 1 : -1);
							this.touches[k].reset = true;
						}
					}
				}
			}
			else
			{
				for (int l = 0; l < (int)OptionButtons.Count; l++)
				{
					if (this.touches[l].touchId == touch.fingerId)
					{
						this.touches[l].tap = row == l;
						this.touches[l].reset = true;
					}
				}
			}
			j++;
		}
	}

	/// <summary>
	/// Left-aligned label one unit inside the inner area, shrunk if needed to fit a third of the
	/// inner width.
	/// </summary>
	private void DrawName(int index, string name)
	{
		Vector3 position = new Vector3(this.leftMargin + (float)UIManager.UnitSize, this.items[index].yMin + this.TextOffset);
		this.DrawScaledText(position, name, this.innerWidth * 0.33f);
	}

	private int Button(OptionsMenu2.OptionButtons button, UITexture buttonTexture)
	{
		return this.Button((int)button, buttonTexture);
	}

	private int Button(OptionsMenu2.OptionButtons button, string title, bool inactive = false)
	{
		return this.Button((int)button, title, inactive);
	}

	private int Option(OptionsMenu2.OptionButtons index, UITexture texture, float scale = 1f)
	{
		return this.Option((int)index, texture, scale);
	}

	private int Option(OptionsMenu2.OptionButtons index, string name, bool value, bool isAvailable = true)
	{
		return this.Option((int)index, name, value, isAvailable);
	}

	private int Option(OptionsMenu2.OptionButtons index, string name, int value, bool leftAlignText = true)
	{
		return this.Option((int)index, name, value, leftAlignText);
	}

	private int Button(int index, UITexture button)
	{
		this.DrawTexture(button, this.itemsDraw[index], this.GuiColor);
		return index;
	}

	/// <summary>
	/// Text scales with the background, and an inactive button's alpha is halved with the text
	/// alpha following it.
	/// </summary>
	private int Button(int index, string title, bool inactive = false)
	{
		float textSize = 1.25f * this.scaleFactor;
		Color32 color = this.GuiColor;
		Color32 textColor = UIColor.White;
		if (inactive)
		{
			color.a /= 2;
		}
		textColor.a = color.a;
		this.DrawRotatedButton(this.GenericButton, new UnityEngine.Vector3(this.itemsDraw[index].center.x, this.itemsDraw[index].center.y), UnityEngine.Vector3.zero, this.itemsDraw[index].width, this.itemsDraw[index].height, textSize, 0f, title, color, textColor);
		return index;
	}

	/// <summary>
	/// Draws the texture scaled about the centre of its natural-size box, which starts TapMargin
	/// inside the widened hit rectangle; at scale 0.8 a 100-wide box holds an 80-wide picture
	/// offset by 10. Arrows are placed just outside that box.
	/// </summary>
	private int Option(int index, UITexture texture, float scale = 1f)
	{
		float xMin = this.items[index].xMin + this.TapMargin;
		float yMin = this.items[index].yMin;
		float xMax = xMin + (float)texture.Width;
		float yMax = yMin + (float)texture.Height;
		this.DrawTexture(texture, new Rect(0.5f * (xMin + xMax - (float)texture.Width * scale), 0.5f * (yMin + yMax - (float)texture.Height * scale), (float)texture.Width * scale, (float)texture.Height * scale), this.GuiColor);
		this.DrawTexture(new Vector3(xMin - (float)this.LeftArrow.Width, yMin + (float)((texture.Height - this.LeftArrow.Height) / 2)), this.LeftArrow);
		this.DrawTexture(new Vector3(xMin + (float)texture.Width, yMin + (float)((texture.Height - this.RightArrow.Height) / 2)), this.RightArrow);
		return index;
	}

	private int Option(int index, string name, bool value, bool isAvailable = true)
	{
		Color32 guiColor = this.GuiColor;
		if (!isAvailable)
		{
			// Unavailable toggles are drawn at three quarters of the menu alpha; 255 becomes 191.
			guiColor.a = (byte)((int)guiColor.a * 3 / 4);
		}
		Vector3 position = new Vector3(this.leftMargin + (float)UIManager.UnitSize, this.items[index].yMin + this.TextOffset);
		this.DrawScaledText(position, name, this.innerWidth * 0.33f);
		UITexture texture = (!value) ? this.Off : this.On;
		this.DrawTexture(texture, this.itemsDraw[index], guiColor);
		return index;
	}

	/// <summary>
	/// Label goes either at the left margin or right-aligned to end one unit before the box, using
	/// the measured text width. Minus and plus sit at the box edges with the number centred between
	/// them.
	/// </summary>
	private int Option(int index, string name, int value, bool leftAlignText = true)
	{
		if (leftAlignText)
		{
			UnityEngine.Vector3 position = new UnityEngine.Vector3(this.leftMargin + (float)UIManager.UnitSize, this.items[index].yMin + this.TextOffset);
			this.DrawText(position, name);
		}
		else
		{
			UIFont.Character[] chars = new UIFont.Character[name.Length];
			int count = this.font.Encode(name, chars);
			Rect bounds = this.font.Measure(chars, count);
			UnityEngine.Vector3 position = new UnityEngine.Vector3(this.items[index].xMin - bounds.width - (float)UIManager.UnitSize, this.items[index].yMin + this.TextOffset);
			this.DrawText(position, name);
		}
		this.DrawTexture(new UnityEngine.Vector3(this.itemsDraw[index].xMin, this.itemsDraw[index].yMin), this.Minus);
		this.DrawTexture(new UnityEngine.Vector3(this.itemsDraw[index].xMax - (float)this.Plus.Width, this.itemsDraw[index].yMin), this.Plus);
		this.DrawTextCentered(new UnityEngine.Vector3(this.itemsDraw[index].xMin + (float)this.Minus.Width, this.itemsDraw[index].yMin + this.TextOffset), value.ToString(), this.itemsDraw[index].width - (float)this.Plus.Width - (float)this.Minus.Width);
		return index;
	}

	/// <summary>
	/// Same label placement as the numeric row; the arrows are centred vertically on the box and
	/// the value is centred between them.
	/// </summary>
	private int Option(int index, string name, string value, bool leftAlignText = true)
	{
		if (leftAlignText)
		{
			UnityEngine.Vector3 position = new UnityEngine.Vector3(this.leftMargin + (float)UIManager.UnitSize, this.items[index].yMin + this.TextOffset);
			this.DrawText(position, name);
		}
		else
		{
			UIFont.Character[] chars = new UIFont.Character[name.Length];
			int count = this.font.Encode(name, chars);
			Rect bounds = this.font.Measure(chars, count);
			UnityEngine.Vector3 position = new UnityEngine.Vector3(this.items[index].xMin - bounds.width - (float)UIManager.UnitSize, this.items[index].yMin + this.TextOffset);
			this.DrawText(position, name);
		}
		this.DrawTexture(new UnityEngine.Vector3(this.itemsDraw[index].xMin, this.itemsDraw[index].center.y - (float)(this.LeftArrow.Height / 2)), this.LeftArrow);
		this.DrawTexture(new UnityEngine.Vector3(this.itemsDraw[index].xMax - (float)this.RightArrow.Width, this.itemsDraw[index].center.y - (float)(this.RightArrow.Height / 2)), this.RightArrow);
		this.DrawTextCentered(new UnityEngine.Vector3(this.itemsDraw[index].xMin + (float)this.Minus.Width, this.itemsDraw[index].yMin + this.TextOffset), value.ToString(), this.itemsDraw[index].width - (float)this.RightArrow.Width - (float)this.LeftArrow.Width);
		return index;
	}

	/// <summary>
	/// Returns this frame's tap result for the row, provided input is enabled, the caller allows it
	/// and the touch began inside inputClip.
	/// </summary>
	private bool Tap(int index, bool takesInput = true)
	{
		bool canTap = this.canTakeInput;
		canTap &= takesInput;
		canTap &= this.inputClip.Contains(GUINavigator.ToUIManagerPosition(this.touches[index].position));
		return (!canTap) ? false : this.touches[index].tap;
	}

	/// <summary>
	/// Returns +/-10 times the swipe direction if the touch swiped; otherwise, on a tap, -1 or +1
	/// for the left or right third of the hit box. With width 300, x 50 gives -1, x 250 gives +1,
	/// and x 150 gives nothing.
	/// </summary>
	private bool Drag(int index, out int direction)
	{
		bool canDrag = this.canTakeInput;
		canDrag &= this.inputClip.Contains(GUINavigator.ToUIManagerPosition(this.touches[index].position));
		if (!canDrag)
		{
			direction = 0;
			return false;
		}
		if (this.touches[index].direction != 0)
		{
			direction = this.touches[index].direction * 10;
			return true;
		}
		if (this.touches[index].tap)
		{
			float scalingFactor = (float)UIManager.Width / (float)Screen.width;
			float touchX = this.touches[index].position.x * scalingFactor - this.items[index].xMin;
			float thirdWidth = this.items[index].width / 3f;
			if (touchX >= 0f && touchX < thirdWidth)
			{
				direction = -1;
				return true;
			}
			if (touchX >= thirdWidth * 2f && touchX < this.items[index].width)
			{
				direction = 1;
				return true;
			}
		}
		direction = 0;
		return false;
	}

	/// <summary>
	/// Clears every touch slot before calling back, so a tap that closed the menu is not read again
	/// when it reopens.
	/// </summary>
	private void Hide(OptionsMenuButton choice)
	{
		for (int i = 0; i < this.touches.Length; i++)
		{
			this.touches[i].Reset();
		}
		this.callback(choice);
	}

	/// <summary>
	/// Draws the separator between two rows, raised by one unit, and returns the lower row's draw
	/// rectangle for the next step.
	/// </summary>
	private Rect SwapRow(Rect current, OptionsMenu2.OptionButtons to)
	{
		Rect next = this.itemsDraw[(int)to];
		this.DrawVerticalLineBetween(current, next, (float)UIManager.UnitSize);
		return next;
	}

	/// <summary>
	/// Converts layout-relative rectangles to screen space by adding half the screen width to x and
	/// the background bottom to y. It changes the array in place and skips index 0, whose exit
	/// rectangle is already absolute.
	/// </summary>
	private Rect[] AlignBot(Rect[] theItems)
	{
		float centerX = Mathf.Floor((float)(UIManager.Width / 2));
		float yMin = this.backgroundArea.yMin;
		for (int i = 1; i < theItems.Length; i++)
		{
			theItems[i].xMin += centerX;
			theItems[i].xMax += centerX;
			theItems[i].yMin += yMin;
			theItems[i].yMax += yMin;
		}
		return theItems;
	}

	private void DrawOuterVerticalLine(float yPos)
	{
		float width = Mathf.Floor(this.backgroundArea.width * 0.925f);
		float left = Mathf.Floor(this.backgroundArea.xMin + (this.backgroundArea.width - width) / 2f);
		// A band one unit thick, across the full inner width, centred on yPos (integer half unit).
		this.DrawLine(new Vector3(left, yPos - (float)(UIManager.UnitSize / 2)), width, (float)UIManager.UnitSize);
	}

	private void DrawVerticalLine(float yPos)
	{
		float width = Mathf.Floor(this.backgroundArea.width * 0.925f);
		float left = Mathf.Floor(this.backgroundArea.xMin + (this.backgroundArea.width - width) / 2f);
		// Same as DrawOuterVerticalLine but stops short of the scrollbar.
		this.DrawLine(new Vector3(left, yPos - (float)(UIManager.UnitSize / 2)), width - this.scrollbar.m_sliderBase.width, (float)UIManager.UnitSize);
	}

	private void DrawVerticalLineBetween(Rect upper, Rect lower, float offset = 0f)
	{
		// Halfway between the upper row's bottom edge and the lower row's top edge.
		this.DrawVerticalLine((upper.yMin + lower.yMax) * 0.5f + offset);
	}

	private void DrawLine(Vector3 pos, float width, float height)
	{
		// Uses the collapsed white texture, so the band takes TextColor.
		this.DrawTexture(this.WhiteTexture, new Rect(pos.x, pos.y, width, height), this.TextColor);
	}

	private void DrawText(Vector3 position, UIFont.Character[] text, int textLength, Color32 textColor, float scale)
	{
		this.font.Draw(position, new UnityEngine.Vector3(1f * scale, 0f), new UnityEngine.Vector3(0f, 1f * scale), text, textLength, textColor);
	}

	private void DrawScaledText(Vector3 pos, string name, float targetWidth)
	{
		this.DrawScaledText(pos, name, targetWidth, this.TextColor, 1f);
	}

	private void DrawScaledText(Vector3 pos, string name, float targetWidth, Color32 color, float scale = 1f)
	{
		UIFont.Character[] chars = new UIFont.Character[name.Length];
		int count = this.font.Encode(name, chars);
		this.DrawScaledText(pos, targetWidth, chars, count, color, scale);
	}

	/// <summary>
	/// Shrinks text only when it is wider than targetWidth; a 200-wide label with target 150 gets
	/// scale 0.75. Narrower text keeps the caller's scale.
	/// </summary>
	private void DrawScaledText(Vector3 position, float targetWidth, UIFont.Character[] buffer, int length, Color32 textColor, float scale)
	{
		Rect bounds = this.font.Measure(buffer, length);
		bounds.position = position;
		float fitScale = (bounds.width >= targetWidth) ? (targetWidth / bounds.width) : 1f;
		scale *= fitScale;
		float shrink = 1f - fitScale;
		int left = (int)(bounds.width * shrink * 0.5f);
		int top = (int)(bounds.height * shrink * 0.5f);
		RectOffset rectOffset = new RectOffset(left, left, top, top);
		bounds = rectOffset.Remove(bounds);
		this.font.Draw(position, new Vector3(scale, 0f, 0f), new Vector3(0f, scale, 0f), buffer, length, textColor);
	}

	private void DrawText(Vector3 position, string name)
	{
		this.DrawText(position, name, this.TextColor);
	}

	private void DrawText(Vector3 position, string name, Color32 color)
	{
		this.DrawText(position, name, color, 1f);
	}

	private void DrawText(Vector3 position, string name, Color32 color, float scale)
	{
		UIFont.Character[] chars = new UIFont.Character[name.Length];
		int count = this.font.Encode(name, chars);
		this.DrawText(position, chars, count, color, scale);
	}

	private void DrawTextCentered(Vector3 position, string name, float width)
	{
		this.DrawTextCentered(position, name, width, this.TextColor, 1f);
	}

	private void DrawTextCentered(Vector3 position, string name, float width, Color32 textColor, float scale)
	{
		UIFont.Character[] chars = new UIFont.Character[name.Length];
		int count = this.font.Encode(name, chars);
		Rect bounds = this.font.Measure(chars, count);
		// Half the space left after the measured text; width 60 and text 20 move the start by 20,
		// floored to a whole pixel.
		float halfSpare = (width - (bounds.xMax - bounds.xMin)) / 2f;
		position.x = Mathf.Floor(position.x + halfSpare / scale);
		this.DrawText(position, chars, count, textColor, scale);
	}

	/// <summary>
	/// Draws at the texture's own size with the menu tint.
	/// </summary>
	private void DrawTexture(Vector3 position, UITexture texture)
	{
		UIManager instance = UIManager.Instance();
		instance.DrawQuad(texture.Atlas, position, new Vector3((float)texture.Width, 0f), new Vector3(0f, (float)texture.Height), texture.Rectangle, this.GuiColor);
	}

	public void DrawTexture(UITexture texture, Rect bounds, Color32 color)
	{
		UIManager instance = UIManager.Instance();
		instance.DrawQuad(texture.Atlas, new Vector3(bounds.xMin, bounds.yMin), new Vector3(bounds.width, 0f, 0f), new Vector3(0f, bounds.height, 0f), texture.Rectangle, color);
	}

	/// <summary>
	/// Framed panel from below the invert-Y row to above the exit button: a half-alpha black fill
	/// plus four red edges one unit thick, centred horizontally around TextOptionWidth.
	/// </summary>
	private void DrawBackground()
	{
		int unitSize = UIManager.UnitSize;
		float margin = (float)(16 * unitSize);
		float marginSmall = (float)(12 * unitSize);
		float frame = (float)unitSize;
		float xEnd = this.TextOptionWidth + margin;
		float xStart = -xEnd;
		float yStart = this.itemsDraw[5].yMin - marginSmall;
		float yEnd = this.itemsDraw[0].yMax + marginSmall;
		float width = xEnd - xStart;
		float height = yEnd - yStart;
		xStart += (float)(UIManager.Width / 2);
		xEnd += (float)(UIManager.Width / 2);
		Color32 color = UIColor.Black;
		color.a = (byte)(this.GuiColor.a / 2);
		UIManager instance = UIManager.Instance();
		instance.DrawQuad(this.WhiteTexture.Atlas, new Vector3(xStart, yStart), new Vector3(width, 0f), new Vector3(0f, height), this.WhiteTexture.Rectangle, color);
		color = UIColor.Red;
		color.a = this.GuiColor.a;
		instance.DrawQuad(this.WhiteTexture.Atlas, new Vector3(xStart + frame / 2f, yStart), new Vector3(width, 0f), new Vector3(0f, frame), this.WhiteTexture.Rectangle, color);
		instance.DrawQuad(this.WhiteTexture.Atlas, new Vector3(xStart + frame / 2f, yEnd), new Vector3(width, 0f), new Vector3(0f, frame), this.WhiteTexture.Rectangle, color);
		instance.DrawQuad(this.WhiteTexture.Atlas, new Vector3(xStart, yStart + frame / 2f), new Vector3(frame, 0f), new Vector3(0f, height), this.WhiteTexture.Rectangle, color);
		instance.DrawQuad(this.WhiteTexture.Atlas, new Vector3(xEnd, yStart + frame / 2f), new Vector3(frame, 0f), new Vector3(0f, height), this.WhiteTexture.Rectangle, color);
	}

	private void DrawBackground2()
	{
		UIManager instance = UIManager.Instance();
		instance.DrawQuad(this.Background.Atlas, new Vector3(this.backgroundArea.xMin, this.backgroundArea.yMin), new Vector3(this.backgroundArea.width, 0f), new Vector3(0f, this.backgroundArea.height), this.Background.Rectangle, this.GuiColor);
	}

	/// <summary>
	/// Position is the button centre; the label may use up to 65% of the button width. Returns the
	/// screen-aligned box of the rotated button.
	/// </summary>
	public Rect DrawRotatedButton(UITexture texture, Vector3 position, Vector3 textOffset, float width, float height, float textSize, float rotation, string text, Color32 buttonColor, Color32 textColor)
	{
		this.DrawTexture(texture, position, width, height, rotation, buttonColor);
		this.DrawRotatedScaledText(position, textOffset, rotation, textSize, text, textColor, width * 0.65f);
		return this.GetRotatedBound(position, width, height, rotation);
	}

	/// <summary>
	/// Builds unit axes from the negated angle, scales them to half the size and moves from the
	/// centre to a corner. At rotation 0 the corner is centre minus (width/2, height/2), with axes
	/// (width, 0) and (0, height).
	/// </summary>
	public void DrawTexture(UITexture texture, Vector3 position, float width, float height, float rotation, Color32 color)
	{
		Vector3 halfSize = new Vector3(width / 2f, height / 2f);
		Vector3 right = new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation));
		Vector3 up = new Vector3(-right.y, right.x);
		right *= halfSize.x;
		up *= halfSize.y;
		position += -right - up;
		UIManager instance = UIManager.Instance();
		instance.DrawQuad(texture.Atlas, position, right * 2f, up * 2f, texture.Rectangle, color);
	}

	/// <summary>
	/// Starts from a zero-size box at the centre and grows it over all four rotated corners, so the
	/// result is their axis-aligned bound.
	/// </summary>
	public Rect GetRotatedBound(Vector3 position, float width, float height, float rotation)
	{
		Vector3 halfSize = new Vector3(width / 2f, height / 2f);
		Vector3 right = new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation));
		Vector3 up = new Vector3(-right.y, right.x);
		right *= halfSize.x;
		up *= halfSize.y;
		Vector3 center = position;
		Rect result = new Rect(center.x, center.y, 0f, 0f);
		position += -right - up;
		Vector3[] corners = new Vector3[]
		{
			new Vector3(position.x, position.y),
			new Vector3(position.x + right.x * 2f + up.x * 2f, position.y + right.y * 2f + up.y * 2f),
			new Vector3(position.x + up.x * 2f, position.y + up.y * 2f),
			new Vector3(position.x + right.x * 2f, position.y + right.y * 2f)
		};
		for (int i = 0; i < 4; i++)
		{
			result.xMin = ((result.xMin >= corners[i].x) ? corners[i].x : result.xMin);
			result.yMin = ((result.yMin >= corners[i].y) ? corners[i].y : result.yMin);
			result.xMax = ((result.xMax <= corners[i].x) ? corners[i].x : result.xMax);
			result.yMax = ((result.yMax <= corners[i].y) ? corners[i].y : result.yMax);
		}
		return result;
	}

	/// <summary>
	/// Upper-cases and measures the text, then rotates half its size to find the offset that puts
	/// the middle of the string on position.
	/// </summary>
	public void DrawRotatedText(Vector3 position, Vector3 offset, float rotation, float fontSize, string text, Color32 color)
	{
		string capitalized = text.ToUpper();
		UIFont.Character[] chars = new UIFont.Character[capitalized.Length];
		int count = this.font.Encode(capitalized, chars);
		Rect bounds = this.font.Measure(chars, count);
		Vector3 centerOffset = new Vector3(Mathf.Cos(rotation) * (bounds.width / 2f) * (fontSize - offset.x) - Mathf.Sin(-rotation) * (bounds.height / 2f) * (fontSize - offset.y), -Mathf.Sin(rotation) * (bounds.width / 2f) * (fontSize - offset.x) + Mathf.Cos(-rotation) * (bounds.height / 2f) * (fontSize - offset.y));
		this.font.Draw(position - centerOffset, new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation)) * fontSize, new Vector3(-Mathf.Sin(-rotation), Mathf.Cos(-rotation)) * fontSize, chars, count, color);
	}

	public void DrawRotatedScaledText(Vector3 position, Vector3 offset, float rotation, float fontSize, string text, Color32 color, float areaWidth)
	{
		string capitalized = text.ToUpper();
		UIFont.Character[] chars = new UIFont.Character[capitalized.Length];
		int count = this.font.Encode(capitalized, chars);
		Rect bounds = this.font.Measure(chars, count);
		// Fits the scaled text into areaWidth: measured 100 at fontSize 1.5 is 150, so a 120 area
		// gives scale 0.8. Text that already fits keeps scale 1.
		float scale = (bounds.width * fontSize >= areaWidth) ? (areaWidth / (bounds.width * fontSize)) : 1f;
		float shrink = 1f - scale;
		int left = (int)(bounds.width * shrink * 0.5f);
		int top = (int)(bounds.height * shrink * 0.5f);
		RectOffset rectOffset = new RectOffset(left, left, top, top);
		bounds = rectOffset.Remove(bounds);
		Vector3 centerOffset = new Vector3(Mathf.Cos(rotation) * (bounds.width / 2f) * (fontSize - offset.x) - Mathf.Sin(-rotation) * (bounds.height / 2f) * (fontSize - offset.y), -Mathf.Sin(rotation) * (bounds.width / 2f) * (fontSize - offset.x) + Mathf.Cos(-rotation) * (bounds.height / 2f) * (fontSize - offset.y));
		// Reduces the vertical centring offset by the shrink fraction.
		centerOffset.y -= shrink * centerOffset.y;
		Vector3 right = new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation)) * fontSize * scale;
		Vector3 up = new Vector3(-Mathf.Sin(-rotation), Mathf.Cos(-rotation)) * fontSize * scale;
		this.font.Draw(position - centerOffset, right, up, chars, count, color);
	}

	/// <summary>
	/// True once the menu's selection differs from the saved language preference.
	/// </summary>
	public bool LanguagesDiffer()
	{
		return this.currentLanguageIndex != this.GetCurrentLanguageIndex();
	}

	[Serializable]
	public class LanguageOption
	{
		public string ID;

		public MenuLocalizedID description;

		public LanguageOption()
		{
		}
	}

	/// <summary>
	/// Each value indexes items, itemsDraw and touches; Count (16) matches their length. Indexes 2
	/// through 12 scroll.
	/// </summary>
	public enum OptionButtons
	{
		Exit,
		GameController,
		ActiveSensitivity_X,
		ActiveSensitivity_Y,
		Language,
		InvertY,
		LeftHand,
		DoubleTap,
		ReloadButton,
		SmoothInput,
		RecordGameplay,
		AutoFire,
		AutoHost,
		LeftButton,
		MiddleButton,
		RightButton,
		Count
	}

	/// <summary>
	/// Receives the button that closed the menu.
	/// </summary>
	public delegate void Callback(OptionsMenuButton choice);

	public delegate bool BoolTest();

	/// <summary>
	/// Per-row touch state. touchId -1 means free, tap and direction are set by UpdateTouch, and
	/// reset clears the slot at the start of the next frame.
	/// </summary>
	private struct TouchInfo
	{
		public bool tap;

		public int direction;

		public bool reset;

		public UnityEngine.Vector3 position;

		public int touchId;

		public void Reset()
		{
			this.tap = false;
			this.direction = 0;
			this.reset = false;
			this.position = new UnityEngine.Vector3(0f, 0f, 0f);
			this.touchId = -1;
		}
	}

	private class MyTouch
	{
		public TouchPhase phase;

		public Vector2 position;

		public int fingerId;

		public MyTouch()
		{
		}
	}
}
