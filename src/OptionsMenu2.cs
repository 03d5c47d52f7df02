using System;
using UnityEngine;

public class OptionsMenu2 : AudioBehaviour, Dead.IOptionsMenu, Dead.IDrawable
{
	private const float BackgroundWidth = 400f;

	private const float BackgroundHeight = 300f;

	public OptionsMenu2.LanguageOption[] languages;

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

	[HideInInspector]
	public Color32 TextColor = UIColor.DarkGray;

	[HideInInspector]
	public Color32 GuiColor = UIColor.White;

	internal Color32 CaptionColor = UIColor.Red;

	internal OptionsMenu2.BoolTest hasChanged;

	private UIFont font;

	private float DragDelta;

	private float TextOptionWidth;

	private float TextOptionHeight;

	private float TapMargin;

	private float TextOffset;

	private Rect[] originalScrollItems;

	private Rect[] originalScrollItemsDraw;

	private ArraySegment<Rect> scrollItems;

	private ArraySegment<Rect> scrollItemsDraw;

	private Rect scrollItemsExtent;

	private Rect scrollArea;

	private Rect inputClip;

	private Vector2 previousMousePosition;

	private OptionsMenu2.Callback callback;

	private bool canTakeInput;

	private float innerWidth;

	private float leftMargin;

	private Rect backgroundArea;

	private float scaleFactor;

	private int currentLanguageIndex;

	private OptionsMenu2.MyTouch myTouch;

	private OptionsMenu2.MyTouch currentTouch;

	private int rowCount = 7;

	private OptionsMenu2.TouchInfo[] touches = new OptionsMenu2.TouchInfo[16];

	private Rect[] items = new Rect[16];

	private Rect[] itemsDraw = new Rect[16];

	public OptionsMenu2()
	{
	}

	public bool isScrollable(int index)
	{
		// Only indices 2..12 live inside the scrolling list. Exit (0), the controller picker (1)
		// and the three bottom buttons (13..15) stay fixed.
		return 1 < index && 13 > index;
	}

	public Rect[] GetButtonPositions()
	{
		return this.items;
	}

	public void SetInputActive(bool active)
	{
		this.canTakeInput = active;
	}

	public void Initialize(UIFont font, Color32 textColor, OptionsMenu2.Callback callback)
	{
		this.font = font;
		this.TextColor = textColor;
		this.callback = callback;
		int unitSize = UIManager.UnitSize;
		int num = unitSize;
		this.CalcBackgroundRect((float)unitSize * 4f);
		this.innerWidth = Mathf.Floor(this.backgroundArea.width * 0.925f);
		this.leftMargin = Mathf.Floor(this.backgroundArea.xMin + (this.backgroundArea.width - this.innerWidth) / 2f);
		this.TextOptionHeight = (float)((float)font.LineSpacing + (float)num) * this.scaleFactor;
		this.DragDelta = (float)(16 * unitSize);
		this.TextOptionWidth = (float)(75 * unitSize);
		this.TapMargin = (float)(16 * unitSize);
		this.TextOffset = (float)(unitSize * 5 / 2);
		float height = (float)((float)this.GenericButton.Height * 0.6f) * this.scaleFactor;
		float height2 = (float)((float)this.GenericButton.Height * 0.05f) * this.scaleFactor;
		// Horizontal gap when three generic buttons and four equal gaps fill the inner width.
		float num2 = (this.innerWidth - (float)this.GenericButton.Width * 3f * this.scaleFactor) / 4f;
		float num3 = (this.innerWidth - this.innerWidth * 0.35f) / 2f;
		num3 += this.innerWidth * 0.35f - this.innerWidth * 0.5f;
		int num4 = 2;
		int num5 = 13;
		int num6 = UIManager.UnitSize * 6;
		Rect rect = new Rect(this.leftMargin + this.innerWidth - (float)this.ExitButton.Width * 1.5f - (float)(unitSize * 2), this.backgroundArea.yMax - (float)this.ExitButton.Height * 1.5f - (float)(unitSize * 2) - (this.backgroundArea.width - this.innerWidth) / 2f, (float)(this.ExitButton.Width * 2), (float)(this.ExitButton.Height * 2));
		Rect rect2 = new Rect(this.innerWidth / 2f - (float)this.GenericButton.Width * this.scaleFactor - num2, height, (float)this.GenericButton.Width * this.scaleFactor, (float)this.GenericButton.Height * this.scaleFactor);
		Rect rect3 = new Rect((float)(-(float)((int)((float)this.GenericButton.Width / 2))) * this.scaleFactor, height, (float)this.GenericButton.Width * this.scaleFactor, (float)this.GenericButton.Height * this.scaleFactor);
		Rect rect4 = new Rect(-this.innerWidth / 2f + num2, height, (float)this.GenericButton.Width * this.scaleFactor, (float)this.GenericButton.Height * this.scaleFactor);
		// Six option rows are visible at once. The rest are reached by scrolling.
		int num7 = Mathf.CeilToInt(this.TextOptionHeight) * 6;
		Rect rect5 = new Rect(this.leftMargin + this.innerWidth - (float)num6, rect4.yMax + height2, (float)num6, (float)num7);
		this.scrollArea = new Rect(this.leftMargin, rect5.y, this.innerWidth - rect5.width, (float)num7);
		this.scrollbar.m_sliderBase = rect5;
		this.items[15] = rect2;
		this.items[14] = rect3;
		this.items[13] = rect4;
		this.items[0] = rect;
		Rect orig = new Rect(num3 - (float)this.On.Width * 0.5f, this.scrollArea.yMax - this.TextOptionHeight - (float)unitSize, (float)this.On.Width, this.TextOptionHeight);
		Rect rect6 = new Rect(-(float)this.Minus.Width * 1.75f + orig.xMin - orig.width, orig.yMin, (float)this.Minus.Width + orig.width + (float)this.Plus.Width, this.TextOptionHeight);
		this.items[2] = rect6;
		Rect rect7 = new Rect((float)this.Plus.Width * 1.25f + rect6.xMax, orig.yMin, (float)this.Minus.Width + orig.width + (float)this.Plus.Width, this.TextOptionHeight);
		this.items[3] = rect7;
		Rect rect8 = new Rect(-(float)this.LeftArrow.Width * 1f + orig.xMin - orig.width, orig.yMin - this.TextOptionHeight - (float)unitSize, (float)this.LeftArrow.Width + orig.width * 3f + (float)this.RightArrow.Width, this.TextOptionHeight);
		this.items[4] = rect8;
		// Moves the cursor one row plus a unit below the language row. RowAdd then steps it down
		// one row height per toggle, in OptionButtons order.
		orig.y -= this.TextOptionHeight + (float)unitSize;
		float num8 = this.TextOptionHeight;
		this.items[5] = this.RowAdd(ref orig, num8);
		this.items[6] = this.RowAdd(ref orig, num8);
		this.items[7] = this.RowAdd(ref orig, num8);
		this.items[8] = this.RowAdd(ref orig, num8);
		this.items[9] = this.RowAdd(ref orig, num8);
		this.items[10] = this.RowAdd(ref orig, num8);
		this.items[11] = this.RowAdd(ref orig, num8);
		Rect rect9 = new Rect((float)(unitSize * 2 - this.Controls[0].Width / 2) - this.TapMargin, this.scrollArea.yMax, (float)this.Controls[0].Width + this.TapMargin * 2f, (float)this.Controls[0].Height * this.scaleFactor);
		this.items[1] = rect9;
		// The copy is taken before the exit rect is replaced, so the exit hit area in items is
		// twice the drawn texture, giving a larger touch target than what is shown.
		Array.Copy(this.items, this.itemsDraw, this.itemsDraw.Length);
		this.itemsDraw[0] = new Rect(this.leftMargin + this.innerWidth - (float)this.ExitButton.Width - (float)(unitSize * 3) - (float)unitSize / 2f, this.backgroundArea.yMax - (float)this.ExitButton.Height - (float)(unitSize * 2) - (this.backgroundArea.width - this.innerWidth) / 2f, (float)this.ExitButton.Width, (float)this.ExitButton.Height);
		// Rects from index 1 up are built relative to the horizontal screen centre and the
		// background's bottom edge, and this moves them to screen space. Index 0 is skipped
		// because the exit rect was built in screen coordinates already.
		this.items = this.AlignBot(this.items);
		this.itemsDraw = this.AlignBot(this.itemsDraw);
		this.scrollArea.y += this.backgroundArea.yMin;
		rect5.y += this.backgroundArea.yMin;
		this.scrollbar.m_sliderBase = rect5;
		rect4 = this.items[13];
		this.scrollItemsExtent = this.scrollArea;
		this.scrollItemsExtent.yMax += height2 + (float)unitSize;
		// The list extent reaches down to the last row placed, so the extent minus the visible
		// height is the scroll range.
		this.scrollItemsExtent.yMin = orig.yMin + this.backgroundArea.yMin;
		this.inputClip = new Rect(0f, 0f, (float)UIManager.Width, (float)UIManager.Height);
		// Offset 2 is the first scrollable row. The segments share their arrays with items and
		// itemsDraw, so writes through them move the live rects.
		this.scrollItems = new ArraySegment<Rect>(this.items, num4, num5);
		this.scrollItemsDraw = new ArraySegment<Rect>(this.itemsDraw, num4, num5);
		this.originalScrollItems = new Rect[this.scrollItems.Count - this.scrollItems.Offset];
		this.originalScrollItemsDraw = new Rect[this.scrollItemsDraw.Count - this.scrollItems.Offset];
		// These snapshots hold the unscrolled row positions. UpdateSlider always rebuilds the live
		// rects from them, so scroll offsets never add up over frames.
		Array.ConstrainedCopy(this.scrollItems.Array, this.scrollItems.Offset, this.originalScrollItems, 0, this.originalScrollItems.Length);
		Array.ConstrainedCopy(this.scrollItemsDraw.Array, this.scrollItemsDraw.Offset, this.originalScrollItemsDraw, 0, this.originalScrollItemsDraw.Length);
		// The slider length is the visible fraction of the list. A list that fully fits gives 1 or
		// more.
		this.scrollbar.scaleSlider(this.scrollArea.height / this.scrollItemsExtent.height);
		UnityEngine.Vector2 vector = GUINavigator.ToUIManagerPosition(Input.mousePosition);
		this.previousMousePosition = vector;
		// Collapsing the atlas rect to its centre makes every quad drawn with WhiteTexture sample
		// one texel. Lines and panels then come out as solid tint without the texture's edges
		// bleeding in.
		this.WhiteTexture.Rectangle.xMin += this.WhiteTexture.Rectangle.width / 2f;
		this.WhiteTexture.Rectangle.yMin += this.WhiteTexture.Rectangle.height / 2f;
		this.WhiteTexture.Rectangle.xMax = this.WhiteTexture.Rectangle.xMin;
		this.WhiteTexture.Rectangle.yMax = this.WhiteTexture.Rectangle.yMin;
		// A stored controller value outside the enum, for example from an older save, would index
		// past Controls when drawn, so it is reset to Joystick.
		if (!Enum.IsDefined(typeof(ControlType), UserGameSettings.activeController))
		{
			UserGameSettings.activeController = ControlType.Joystick;
		}
		this.currentLanguageIndex = this.GetCurrentLanguageIndex();
	}

	private Rect RowAdd(ref Rect orig, float @add)
	{
		orig.y -= @add;
		return orig;
	}

	private void CalcBackgroundRect(float sideMargins)
	{
		float num = (float)UIManager.Height - sideMargins * 2f;
		float num2 = num;
		// The background is first scaled to fill the height left after the margins. If that makes
		// it wider than the screen, it is scaled to the screen width instead and the height is
		// shrunk to match. Example: height 600 with a 300x400 texture gives scale 2 and width 800;
		// on a 640-wide screen the scale becomes 0.8 of that, so the size is 640x480.
		this.scaleFactor = num2 / (float)this.Background.Height;
		float num3 = (float)this.Background.Width;
		num3 *= this.scaleFactor;
		if (num3 > (float)UIManager.Width)
		{
			float num4 = num3;
			num3 = (float)UIManager.Width;
			this.scaleFactor = num3 / num4;
			num2 *= this.scaleFactor;
		}
		this.backgroundArea = new Rect(((float)UIManager.Width - num3) / 2f, (num - num2) / 2f, num3, num2);
		// Recomputed from the final height so scaleFactor is valid on either branch.
		this.scaleFactor = num2 / (float)this.Background.Height;
	}

	public void Show()
	{
		// Clears touch state left from before the menu was hidden, so an old tap cannot fire on
		// the first frame.
		this.canTakeInput = true;
		for (int i = 0; i < 16; i++)
		{
			this.touches[i].Reset();
		}
	}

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
			int num = (int)UserGameSettings.activeController;
			// Adding 3 before the modulo keeps the result non-negative when stepping back. With
			// Joystick at 0 and a negative direction, (0 + 3 - 1) % 3 = 2, which wraps to the last
			// of the three schemes.
			UserGameSettings.activeController = (ControlType)((num + 3 + ((direction >= 0) ? 1 : (-1))) % 3);
			break;
		}
		case 2:
		{
			if (direction == 0)
			{
				break;
			}
			this.PlaySound(this.buttonClick);
			int num2 = (int)Mathf.Round(UserGameSettings.activeSensitivity_x * 100f);
			// Sensitivity is stored as a fraction but edited as a whole percent. It is rounded,
			// stepped, clamped to 1..100 and divided back, so 0.25 with direction +1 becomes 0.26.
			// The lower clamp means it can never reach zero.
			UserGameSettings.activeSensitivity_x = (float)Math.Max(1, Math.Min(100, num2 + direction)) / 100f;
			break;
		}
		case 3:
		{
			if (direction == 0)
			{
				break;
			}
			this.PlaySound(this.buttonClick);
			int num3 = (int)Mathf.Round(UserGameSettings.activeSensitivity_y * 100f);
			UserGameSettings.activeSensitivity_y = (float)Math.Max(1, Math.Min(100, num3 + direction)) / 100f;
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

	private int GetLanguageIndex(string language)
	{
		for (int i = 0; i < this.languages.Length; i++)
		{
			if (this.languages[i].ID.ToLower() == language.ToLower())
			{
				return i;
			}
		}
		// An ID that matches nothing falls back to index 0, so the first entry in languages acts
		// as the default.
		return 0;
	}

	private int GetCurrentLanguageIndex()
	{
		// When no language has been saved yet, "English" is looked up, and it resolves to index 0
		// unless an entry has that ID.
		string stringValue = PlayerPrefsUtility.GetStringValue("LANGUAGE", "English");
		return this.GetLanguageIndex(stringValue);
	}

	private void ChangeLanguage(int direction)
	{
		if (direction < 0)
		{
			// Adding Length before the modulo keeps a backward step non-negative. With 5 languages
			// at index 0, (0 + 5 - 1) % 5 = 4. An empty languages array makes the modulo divide by
			// zero.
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

	public void Draw()
	{
		MenuLocalized instance = MenuLocalized.Instance;
		this.UpdateTouch();
		this.DrawBackground2();
		this.DrawTitle();
		this.UpdateSlider();
		int index = 0;
		float num = (float)UIManager.UnitSize;
		if (this.Drag(this.Option(OptionsMenu2.OptionButtons.GameController, this.Controls[(int)UserGameSettings.activeController], 0.8f), out index))
		{
			this.PlaySound(this.buttonClick);
			int num2 = (int)UserGameSettings.activeController;
			UserGameSettings.activeController = (ControlType)((num2 + 3 + ((index >= 0) ? 1 : (-1))) % 3);
		}
		// While scroll rows are drawn, taps and drags only count inside the visible list, so a row
		// scrolled under the header cannot be hit.
		this.inputClip = this.scrollArea;
		// Rows are clipped to the scroll area, and the two inner bands three units in from each
		// edge presumably fade the rows as they scroll out.
		UIManager.Instance().ClipVerticalScroll(this.scrollArea.yMin, this.scrollArea.yMin + (float)((float)UIManager.UnitSize * 3), this.scrollArea.yMax - (float)((float)UIManager.UnitSize * 3), this.scrollArea.yMax);
		this.DrawName(2, instance._OptionsSensitivity.ToUpper());
		Rect itemsDraw = this.itemsDraw[2];
		Rect rect = itemsDraw;
		int num3 = (int)Mathf.Round(UserGameSettings.activeSensitivity_x * 100f);
		if (this.Drag(this.Option(OptionsMenu2.OptionButtons.ActiveSensitivity_X, "X", num3, false), out index))
		{
			this.PlaySound(this.buttonClick);
			UserGameSettings.activeSensitivity_x = (float)Math.Max(1, Math.Min(100, num3 + index)) / 100f;
		}
		int num4 = (int)Mathf.Round(UserGameSettings.activeSensitivity_y * 100f);
		if (this.Drag(this.Option(OptionsMenu2.OptionButtons.ActiveSensitivity_Y, "Y", num4, false), out index))
		{
			this.PlaySound(this.buttonClick);
			UserGameSettings.activeSensitivity_y = (float)Math.Max(1, Math.Min(100, num4 + index)) / 100f;
		}
		rect = itemsDraw;
		this.DrawName(4, instance._Settings_Language_Upper);
		itemsDraw = this.itemsDraw[4];
		this.DrawVerticalLineBetween(rect, itemsDraw, 0f);
		if (this.Drag(this.Option(4, string.Empty, MenuLocalized.Instance.Get(this.languages[this.currentLanguageIndex].description).ToUpper(), false), out index))
		{
			this.PlaySound(this.buttonClick);
			this.ChangeLanguage((index >= 0) ? 1 : (-1));
		}
		rect = itemsDraw;
		itemsDraw = this.itemsDraw[5];
		this.DrawVerticalLineBetween(rect, itemsDraw, 0f);
		if (this.Tap(this.Option(OptionsMenu2.OptionButtons.InvertY, instance._OptionsInvertY.ToUpper(), UserGameSettings.invertY, true), true))
		{
			this.PlaySound(this.buttonClick);
			UserGameSettings.invertY = !UserGameSettings.invertY;
		}
		rect = itemsDraw;
		itemsDraw = this.itemsDraw[6];
		this.DrawVerticalLineBetween(rect, itemsDraw, 0f);
		if (this.Tap(this.Option(OptionsMenu2.OptionButtons.LeftHand, instance._OptionsLefthand.ToUpper(), UserGameSettings.leftHand, true), true))
		{
			this.PlaySound(this.buttonClick);
			UserGameSettings.leftHand = !UserGameSettings.leftHand;
		}
		rect = itemsDraw;
		itemsDraw = this.itemsDraw[7];
		this.DrawVerticalLineBetween(rect, itemsDraw, 0f);
		if (this.Tap(this.Option(OptionsMenu2.OptionButtons.DoubleTap, instance._OptionsDoubletapItems.ToUpper(), UserGameSettings.doubleTapItems, true), true))
		{
			this.PlaySound(this.buttonClick);
			UserGameSettings.doubleTapItems = !UserGameSettings.doubleTapItems;
		}
		rect = itemsDraw;
		itemsDraw = this.itemsDraw[8];
		this.DrawVerticalLineBetween(rect, itemsDraw, 0f);
		if (this.Tap(this.Option(OptionsMenu2.OptionButtons.ReloadButton, instance._OptionsReloadbutton.ToUpper(), UserGameSettings.reloadButton, true), true))
		{
			this.PlaySound(this.buttonClick);
			UserGameSettings.reloadButton = !UserGameSettings.reloadButton;
		}
		rect = itemsDraw;
		itemsDraw = this.itemsDraw[9];
		this.DrawVerticalLineBetween(rect, itemsDraw, 0f);
		if (this.Tap(this.Option(OptionsMenu2.OptionButtons.SmoothInput, instance._OptionsSmoothInput.ToUpper(), UserGameSettings.smoothInput, true), true))
		{
			this.PlaySound(this.buttonClick);
			UserGameSettings.smoothInput = !UserGameSettings.smoothInput;
		}
		rect = itemsDraw;
		itemsDraw = this.itemsDraw[10];
		this.DrawVerticalLineBetween(rect, itemsDraw, 0f);
		bool flag = CCEveryplay.IsRecordingSupported();
		if (this.Tap(this.Option(OptionsMenu2.OptionButtons.RecordGameplay, instance._OptionsRecord.ToUpper(), UserGameSettings.recordGameplay, flag), flag))
		{
			this.PlaySound(this.buttonClick);
			UserGameSettings.recordGameplay = !UserGameSettings.recordGameplay;
		}
		rect = itemsDraw;
		itemsDraw = this.itemsDraw[11];
		this.DrawVerticalLineBetween(rect, itemsDraw, 0f);
		if (this.Tap(this.Option(OptionsMenu2.OptionButtons.AutoFire, instance._AutoFire.ToUpper(), UserGameSettings.autoFire, true), true))
		{
			this.PlaySound(this.buttonClick);
			UserGameSettings.autoFire = !UserGameSettings.autoFire;
		}
		this.DrawVerticalLine(itemsDraw.yMin);
		// Clipping and the input clip go back to the full screen for the fixed header, frame lines
		// and bottom buttons drawn after this.
		UIManager.Instance().ClippingDisable();
		this.inputClip = new Rect(0f, 0f, (float)UIManager.Width, (float)UIManager.Height);
		float yMin = this.scrollArea.yMin;
		float yMax = this.scrollArea.yMax;
		this.DrawOuterVerticalLine(yMin);
		this.DrawOuterVerticalLine(yMax);
		this.DrawLine(new Vector3(this.leftMargin + this.innerWidth * 0.35f, yMin), (float)UIManager.UnitSize, yMax - yMin);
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

	private void UpdateSlider()
	{
		this.scrollbar.scaleSlider(this.scrollArea.height / this.scrollItemsExtent.height);
		Color32 color = UIColor.DarkGray;
		Color32 color2 = UIColor.DarkGray;
		color2.a = (byte)Math.Min((int)this.GuiColor.a, (int)color2.a / 2);
		color.a = Math.Min(this.GuiColor.a, color.a);
		RectOffset rectOffset = new RectOffset();
		rectOffset.top = (rectOffset.bottom = 0);
		Rect position = rectOffset.Remove(this.scrollbar.sliderRect());
		this.DrawTexture(this.scrollbar.m_background, position, color);
		this.DrawTexture(this.scrollbar.m_slider, this.scrollbar.m_sliderBase, color2);
		UnityEngine.Vector2 vector = GUINavigator.ToUIManagerPosition(Input.mousePosition);
		// While the button is up, the previous position follows the cursor, so the first held
		// frame has a zero delta and the list does not jump.
		bool flag = !Input.GetMouseButton(0);
		if (flag)
		{
			this.previousMousePosition = vector;
		}
		UnityEngine.Vector2 vector2 = vector - this.previousMousePosition;
		this.previousMousePosition = vector;
		bool flag2 = this.scrollbar.m_sliderBase.Contains(vector);
		if (flag2)
		{
			this.scrollbar.changeValue(vector.y);
		}
		if (this.scrollArea.Contains(vector))
		{
			flag2 = true;
			int i = 0;
			int count = this.scrollItems.Count;
			while (i < count)
			{
				// The list is only dragged when the cursor is in the scroll area but over no
				// option, so dragging on a row changes that row instead.
				flag2 &= !this.scrollItems.Array[i].Contains(vector);
				i++;
			}
			if (flag2)
			{
				// The pixel delta is divided by the scroll range to turn it into a slider value
				// change.
				this.scrollbar.changeValueByDelta(vector2.y / (this.scrollItemsExtent.height - this.scrollArea.height));
			}
		}
		if (flag2)
		{
			// Slider value 0..1 maps to a row offset of 0..range. Example: extent 600, visible
			// 400, value 0.5 gives 100.
			float num = this.scrollItemsExtent.height - this.scrollArea.height;
			num *= this.scrollbar.getValue();
			int j = 0;
			int num2 = this.originalScrollItems.Length;
			while (j < num2)
			{
				Rect rect = this.originalScrollItems[j];
				rect.y += num;
				this.scrollItems.Array[j + this.scrollItems.Offset] = rect;
				j++;
			}
			int k = 0;
			int num3 = this.originalScrollItemsDraw.Length;
			while (k < num3)
			{
				Rect rect2 = this.originalScrollItemsDraw[k];
				rect2.y += num;
				this.scrollItemsDraw.Array[k + this.scrollItems.Offset] = rect2;
				k++;
			}
		}
	}

	private void DrawTitle()
	{
		float num = 1.25f;
		float num2 = (float)this.font.LineSpacing * num / 1.25f;
		float num3 = (float)(UIManager.UnitSize * 5);
		this.DrawText(new Vector3(this.backgroundArea.xMin + num3 * 2f, this.backgroundArea.yMax - (num2 + num3 + (float)(UIManager.UnitSize * 2))), MenuLocalized.Instance._Options.ToUpper(), this.CaptionColor, num);
	}

	public void FocusOnButton(int index)
	{
		if (this.isScrollable(index))
		{
			Rect r = this.items[index];
			bool flag = r.yMax < this.scrollArea.yMax;
			bool flag2 = r.yMin > this.scrollArea.yMin;
			bool flag3 = flag && flag2;
			if (!flag3)
			{
				// Scrolls by the shortest distance that brings the row's edge to the matching edge
				// of the scroll area. The slider is moved by the same amount in value units.
				float num = (!flag2) ? (this.scrollArea.yMin - r.yMin) : (this.scrollArea.yMax - r.yMax);
				int i = 0;
				int num2 = this.originalScrollItems.Length;
				while (i < num2)
				{
					Rect[] array = this.scrollItems.Array;
					int num3 = i + this.scrollItems.Offset;
					array[num3].y = array[num3].y + num;
					i++;
				}
				int j = 0;
				int num4 = this.originalScrollItemsDraw.Length;
				while (j < num4)
				{
					Rect[] array2 = this.scrollItemsDraw.Array;
					int num5 = j + this.scrollItems.Offset;
					array2[num5].y = array2[num5].y + num;
					j++;
				}
				this.scrollbar.changeValueByDelta(num / (this.scrollItemsExtent.height - this.scrollArea.height));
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

	private void UpdateTouchInternal()
	{
		// Emulates a single touch from the left mouse button. currentTouch keeps the released
		// touch for one more frame with phase Ended after myTouch is cleared.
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
			// A fixed fingerId stands in for the mouse, since only one pointer is emulated.
			this.currentTouch.fingerId = 1;
			this.currentTouch.position = Input.mousePosition;
		}
	}

	private int GetRow(UnityEngine.Vector2 position)
	{
		// Touch positions are in screen pixels and rects are in UI units, so the position is
		// scaled by the ratio of the two widths.
		float num = (float)UIManager.Width / (float)Screen.width;
		position *= num;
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

	private void UpdateTouch()
	{
		int i = 0;
		while (i < 16)
		{
			// Flags set last frame are cleared only now, after Draw has read them, so a tap or
			// swipe is reported for exactly one frame.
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
					// The first finger to land on a row claims it. Later fingers on the same row
					// are ignored until it is reset.
					if (this.touches[row].touchId == -1)
					{
						this.touches[row].touchId = touch.fingerId;
						this.touches[row].position = touch.position;
					}
				}
			}
			else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
			{
				for (int k = 0; k < 16; k++)
				{
					if (this.touches[k].touchId == touch.fingerId)
					{
						float num = this.touches[k].position.x - touch.position.x;
						// A horizontal move beyond DragDelta counts as a swipe. The start minus
						// the current x is positive when moving left, which gives direction +1.
						if (num > this.DragDelta || num < -this.DragDelta)
						{
							this.touches[k].direction = ((num >= 0f) ? 1 : -1);
							this.touches[k].reset = true;
						}
					}
				}
			}
			else
			{
				for (int l = 0; l < 16; l++)
				{
					// A tap only registers when the finger ends on the row where it began, so
					// sliding off a row cancels it.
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

	private int Button(int index, string title, bool inactive = false)
	{
		float textSize = 1.25f * this.scaleFactor;
		Color32 color = this.GuiColor;
		Color32 textColor = UIColor.White;
		if (inactive)
		{
			// Halving alpha marks the button as inactive. Tapping still works; Tap does not check
			// this flag.
			color.a /= 2;
		}
		textColor.a = color.a;
		this.DrawRotatedButton(this.GenericButton, new UnityEngine.Vector3(this.itemsDraw[index].center.x, this.itemsDraw[index].center.y), UnityEngine.Vector3.zero, this.itemsDraw[index].width, this.itemsDraw[index].height, textSize, 0f, title, color, textColor);
		return index;
	}

	private int Option(int index, UITexture texture, float scale = 1f)
	{
		float xMin = this.items[index].xMin + this.TapMargin;
		float yMin = this.items[index].yMin;
		float num = xMin + (float)texture.Width;
		float num2 = yMin + (float)texture.Height;
		this.DrawTexture(texture, new Rect(0.5f * (xMin + num - (float)texture.Width * scale), 0.5f * (yMin + num2 - (float)texture.Height * scale), (float)texture.Width * scale, (float)texture.Height * scale), this.GuiColor);
		this.DrawTexture(new Vector3(xMin - (float)this.LeftArrow.Width, yMin + (float)((texture.Height - this.LeftArrow.Height) / 2)), this.LeftArrow);
		this.DrawTexture(new Vector3(xMin + (float)texture.Width, yMin + (float)((texture.Height - this.RightArrow.Height) / 2)), this.RightArrow);
		return index;
	}

	private int Option(int index, string name, bool value, bool isAvailable = true)
	{
		Color32 guiColor = this.GuiColor;
		if (!isAvailable)
		{
			// An unavailable toggle is drawn at three quarters alpha. Draw also passes false to
			// Tap for it, so it ignores taps.
			guiColor.a = (byte)((int)guiColor.a * 3 / 4);
		}
		Vector3 position = new Vector3(this.leftMargin + (float)UIManager.UnitSize, this.items[index].yMin + this.TextOffset);
		this.DrawScaledText(position, name, this.innerWidth * 0.33f);
		UITexture texture = (!value) ? this.Off : this.On;
		this.DrawTexture(texture, this.itemsDraw[index], guiColor);
		return index;
	}

	private int Option(int index, string name, int value, bool leftAlignText = true)
	{
		if (leftAlignText)
		{
			UnityEngine.Vector3 position = new UnityEngine.Vector3(this.leftMargin + (float)UIManager.UnitSize, this.items[index].yMin + this.TextOffset);
			this.DrawText(position, name);
		}
		else
		{
			UIFont.Character[] array = new UIFont.Character[name.Length];
			int length = this.font.Encode(name, array);
			Rect rect = this.font.Measure(array, length);
			UnityEngine.Vector3 position2 = new UnityEngine.Vector3(this.items[index].xMin - rect.width - (float)UIManager.UnitSize, this.items[index].yMin + this.TextOffset);
			this.DrawText(position2, name);
		}
		this.DrawTexture(new UnityEngine.Vector3(this.itemsDraw[index].xMin, this.itemsDraw[index].yMin), this.Minus);
		this.DrawTexture(new UnityEngine.Vector3(this.itemsDraw[index].xMax - (float)this.Plus.Width, this.itemsDraw[index].yMin), this.Plus);
		this.DrawTextCentered(new UnityEngine.Vector3(this.itemsDraw[index].xMin + (float)this.Minus.Width, this.itemsDraw[index].yMin + this.TextOffset), value.ToString(), this.itemsDraw[index].width - (float)this.Plus.Width - (float)this.Minus.Width);
		return index;
	}

	private int Option(int index, string name, string value, bool leftAlignText = true)
	{
		if (leftAlignText)
		{
			UnityEngine.Vector3 position = new UnityEngine.Vector3(this.leftMargin + (float)UIManager.UnitSize, this.items[index].yMin + this.TextOffset);
			this.DrawText(position, name);
		}
		else
		{
			UIFont.Character[] array = new UIFont.Character[name.Length];
			int length = this.font.Encode(name, array);
			Rect rect = this.font.Measure(array, length);
			UnityEngine.Vector3 position2 = new UnityEngine.Vector3(this.items[index].xMin - rect.width - (float)UIManager.UnitSize, this.items[index].yMin + this.TextOffset);
			this.DrawText(position2, name);
		}
		this.DrawTexture(new UnityEngine.Vector3(this.itemsDraw[index].xMin, this.itemsDraw[index].center.y - (float)(this.LeftArrow.Height / 2)), this.LeftArrow);
		this.DrawTexture(new UnityEngine.Vector3(this.itemsDraw[index].xMax - (float)this.RightArrow.Width, this.itemsDraw[index].center.y - (float)(this.RightArrow.Height / 2)), this.RightArrow);
		this.DrawTextCentered(new UnityEngine.Vector3(this.itemsDraw[index].xMin + (float)this.Minus.Width, this.itemsDraw[index].yMin + this.TextOffset), value.ToString(), this.itemsDraw[index].width - (float)this.RightArrow.Width - (float)this.LeftArrow.Width);
		return index;
	}

	private bool Tap(int index, bool takesInput = true)
	{
		bool flag = this.canTakeInput;
		flag &= takesInput;
		flag &= this.inputClip.Contains(GUINavigator.ToUIManagerPosition(this.touches[index].position));
		return (!flag) ? false : this.touches[index].tap;
	}

	private bool Drag(int index, out int direction)
	{
		bool flag = this.canTakeInput;
		flag &= this.inputClip.Contains(GUINavigator.ToUIManagerPosition(this.touches[index].position));
		if (!flag)
		{
			direction = 0;
			return false;
		}
		if (this.touches[index].direction != 0)
		{
			// A swipe steps by 10, so one swipe moves sensitivity ten percent. Tapping the ends
			// steps by 1.
			direction = this.touches[index].direction * 10;
			return true;
		}
		if (this.touches[index].tap)
		{
			float num = (float)UIManager.Width / (float)Screen.width;
			// A tap is split into thirds of the row: the left third gives -1, the right third +1,
			// and the middle nothing.
			float num2 = this.touches[index].position.x * num - this.items[index].xMin;
			float num3 = this.items[index].width / 3f;
			if (num2 >= 0f && num2 < num3)
			{
				direction = -1;
				return true;
			}
			if (num2 >= num3 * 2f && num2 < this.items[index].width)
			{
				direction = 1;
				return true;
			}
		}
		direction = 0;
		return false;
	}

	private void Hide(OptionsMenuButton choice)
	{
		for (int i = 0; i < this.touches.Length; i++)
		{
			this.touches[i].Reset();
		}
		// Touch state is cleared before the callback, so the same tap cannot act on whatever the
		// callback shows next.
		this.callback(choice);
	}

	private Rect SwapRow(Rect current, OptionsMenu2.OptionButtons to)
	{
		Rect rect = this.itemsDraw[(int)to];
		this.DrawVerticalLineBetween(current, rect, (float)UIManager.UnitSize);
		return rect;
	}

	private Rect[] AlignBot(Rect[] theItems)
	{
		float num = (float)Mathf.Floor((float)(UIManager.Width / 2));
		float yMin = this.backgroundArea.yMin;
		for (int i = 1; i < theItems.Length; i++)
		{
			theItems[i].xMin += num;
			theItems[i].xMax += num;
			theItems[i].yMin += yMin;
			theItems[i].yMax += yMin;
		}
		return theItems;
	}

	private void DrawOuterVerticalLine(float yPos)
	{
		float num = Mathf.Floor(this.backgroundArea.width * 0.925f);
		float num2 = Mathf.Floor(this.backgroundArea.xMin + (this.backgroundArea.width - num) / 2f);
		this.DrawLine(new Vector3(num2, yPos - (float)(UIManager.UnitSize / 2)), num, (float)UIManager.UnitSize);
	}

	private void DrawVerticalLine(float yPos)
	{
		float num = Mathf.Floor(this.backgroundArea.width * 0.925f);
		float num2 = Mathf.Floor(this.backgroundArea.xMin + (this.backgroundArea.width - num) / 2f);
		this.DrawLine(new Vector3(num2, yPos - (float)(UIManager.UnitSize / 2)), num - this.scrollbar.m_sliderBase.width, (float)UIManager.UnitSize);
	}

	private void DrawVerticalLineBetween(Rect upper, Rect lower, float offset = 0f)
	{
		this.DrawVerticalLine((upper.yMin + lower.yMax) * 0.5f + offset);
	}

	private void DrawLine(Vector3 pos, float width, float height)
	{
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
		UIFont.Character[] array = new UIFont.Character[name.Length];
		int length = this.font.Encode(name, array);
		this.DrawScaledText(pos, targetWidth, array, length, color, scale);
	}

	private void DrawScaledText(Vector3 position, float targetWidth, UIFont.Character[] buffer, int length, Color32 textColor, float scale)
	{
		Rect rect = this.font.Measure(buffer, length);
		rect.position = position;
		// Text wider than the target is scaled down to fit, and shorter text is never scaled up.
		// Example: a measured width of 200 with a target of 100 gives scale 0.5.
		float num = (rect.width >= targetWidth) ? (targetWidth / rect.width) : 1f;
		scale *= num;
		float num2 = 1f - num;
		int left = (int)((float)rect.width * num2 * 0.5f);
		int top = (int)((float)rect.height * num2 * 0.5f);
		RectOffset rectOffset = new RectOffset(left, left, top, top);
		rect = rectOffset.Remove(rect);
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
		UIFont.Character[] array = new UIFont.Character[name.Length];
		int length = this.font.Encode(name, array);
		this.DrawText(position, array, length, color, scale);
	}

	private void DrawTextCentered(Vector3 position, string name, float width)
	{
		this.DrawTextCentered(position, name, width, this.TextColor, 1f);
	}

	private void DrawTextCentered(Vector3 position, string name, float width, Color32 textColor, float scale)
	{
		UIFont.Character[] array = new UIFont.Character[name.Length];
		int length = this.font.Encode(name, array);
		Rect rect = this.font.Measure(array, length);
		float num = (width - (rect.xMax - rect.xMin)) / 2f;
		// Adds half the spare width so the text is centred. The result is floored to whole pixels
		// to keep glyphs sharp.
		position.x = Mathf.Floor(position.x + num / scale);
		this.DrawText(position, array, length, textColor, scale);
	}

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

	private void DrawBackground()
	{
		int unitSize = UIManager.UnitSize;
		float num = (float)(16 * unitSize);
		float num2 = (float)(12 * unitSize);
		float num3 = (float)unitSize;
		float num4 = this.TextOptionWidth + num;
		float num5 = -num4;
		float num6 = this.itemsDraw[5].yMin - num2;
		float num7 = this.itemsDraw[0].yMax + num2;
		float num8 = num4 - num5;
		float num9 = num7 - num6;
		num5 += (float)(UIManager.Width / 2);
		num4 += (float)(UIManager.Width / 2);
		Color32 color = UIColor.Black;
		color.a = (byte)(this.GuiColor.a / 2);
		UIManager instance = UIManager.Instance();
		instance.DrawQuad(this.WhiteTexture.Atlas, new Vector3(num5, num6), new Vector3(num8, 0f), new Vector3(0f, num9), this.WhiteTexture.Rectangle, color);
		color = UIColor.Red;
		color.a = this.GuiColor.a;
		instance.DrawQuad(this.WhiteTexture.Atlas, new Vector3(num5 + num3 / 2f, num6), new Vector3(num8, 0f), new Vector3(0f, num3), this.WhiteTexture.Rectangle, color);
		instance.DrawQuad(this.WhiteTexture.Atlas, new Vector3(num5 + num3 / 2f, num7), new Vector3(num8, 0f), new Vector3(0f, num3), this.WhiteTexture.Rectangle, color);
		instance.DrawQuad(this.WhiteTexture.Atlas, new Vector3(num5, num6 + num3 / 2f), new Vector3(num3, 0f), new Vector3(0f, num9), this.WhiteTexture.Rectangle, color);
		instance.DrawQuad(this.WhiteTexture.Atlas, new Vector3(num4, num6 + num3 / 2f), new Vector3(num3, 0f), new Vector3(0f, num9), this.WhiteTexture.Rectangle, color);
	}

	private void DrawBackground2()
	{
		UIManager instance = UIManager.Instance();
		instance.DrawQuad(this.Background.Atlas, new Vector3(this.backgroundArea.xMin, this.backgroundArea.yMin), new Vector3(this.backgroundArea.width, 0f), new Vector3(0f, this.backgroundArea.height), this.Background.Rectangle, this.GuiColor);
	}

	public Rect DrawRotatedButton(UITexture texture, Vector3 position, Vector3 textOffset, float width, float height, float textSize, float rotation, string text, Color32 buttonColor, Color32 textColor)
	{
		this.DrawTexture(texture, position, width, height, rotation, buttonColor);
		this.DrawRotatedScaledText(position, textOffset, rotation, textSize, text, textColor, width * 0.65f);
		return this.GetRotatedBound(position, width, height, rotation);
	}

	public void DrawTexture(UITexture texture, Vector3 position, float width, float height, float rotation, Color32 color)
	{
		Vector3 vector = new Vector3(width / 2f, height / 2f);
		// The negated angle is used so the quad's axes match the rotation used by the text
		// drawing. The half extents are applied along both axes to start from the corner.
		Vector3 vector2 = new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation));
		Vector3 vector3 = new Vector3(-vector2.y, vector2.x);
		vector2 *= vector.x;
		vector3 *= vector.y;
		position += -vector2 - vector3;
		UIManager instance = UIManager.Instance();
		instance.DrawQuad(texture.Atlas, position, vector2 * 2f, vector3 * 2f, texture.Rectangle, color);
	}

	public Rect GetRotatedBound(Vector3 position, float width, float height, float rotation)
	{
		Vector3 vector = new Vector3(width / 2f, height / 2f);
		Vector3 vector2 = new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation));
		Vector3 vector3 = new Vector3(-vector2.y, vector2.x);
		vector2 *= vector.x;
		vector3 *= vector.y;
		Vector3 vector4 = position;
		// Starts from a zero-size rect at the centre and grows it over all four corners, so the
		// result is the axis-aligned bound of the rotated quad.
		Rect result = new Rect(vector4.x, vector4.y, 0f, 0f);
		position += -vector2 - vector3;
		Vector3[] array = new Vector3[]
		{
			new Vector3(position.x, position.y),
			new Vector3(position.x + vector2.x * 2f + vector3.x * 2f, position.y + vector2.y * 2f + vector3.y * 2f),
			new Vector3(position.x + vector3.x * 2f, position.y + vector3.y * 2f),
			new Vector3(position.x + vector2.x * 2f, position.y + vector2.y * 2f)
		};
		for (int i = 0; i < 4; i++)
		{
			result.xMin = ((result.xMin >= array[i].x) ? array[i].x : result.xMin);
			result.yMin = ((result.yMin >= array[i].y) ? array[i].y : result.yMin);
			result.xMax = ((result.xMax <= array[i].x) ? array[i].x : result.xMax);
			result.yMax = ((result.yMax <= array[i].y) ? array[i].y : result.yMax);
		}
		return result;
	}

	public void DrawRotatedText(Vector3 position, Vector3 offset, float rotation, float fontSize, string text, Color32 color)
	{
		string name = text.ToUpper();
		UIFont.Character[] array = new UIFont.Character[name.Length];
		int length = this.font.Encode(name, array);
		Rect rect = this.font.Measure(array, length);
		Vector3 vector = new Vector3(Mathf.Cos(rotation) * (rect.width / 2f) * (fontSize - offset.x) - Mathf.Sin(-rotation) * (rect.height / 2f) * (fontSize - offset.y), -Mathf.Sin(rotation) * (rect.width / 2f) * (fontSize - offset.x) + Mathf.Cos(-rotation) * (rect.height / 2f) * (fontSize - offset.y));
		this.font.Draw(position - vector, new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation)) * fontSize, new Vector3(-Mathf.Sin(-rotation), Mathf.Cos(-rotation)) * fontSize, array, length, color);
	}

	public void DrawRotatedScaledText(Vector3 position, Vector3 offset, float rotation, float fontSize, string text, Color32 color, float areaWidth)
	{
		string name = text.ToUpper();
		UIFont.Character[] array = new UIFont.Character[name.Length];
		int length = this.font.Encode(name, array);
		Rect rect = this.font.Measure(array, length);
		// Like DrawScaledText: text wider than areaWidth shrinks to fit, and the centring offset
		// is reduced by the same shrink.
		float num = (rect.width * fontSize >= areaWidth) ? (areaWidth / (rect.width * fontSize)) : 1f;
		float num2 = 1f - num;
		int left = (int)((float)rect.width * num2 * 0.5f);
		int top = (int)((float)rect.height * num2 * 0.5f);
		RectOffset rectOffset = new RectOffset(left, left, top, top);
		rect = rectOffset.Remove(rect);
		Vector3 vector = new Vector3(Mathf.Cos(rotation) * (rect.width / 2f) * (fontSize - offset.x) - Mathf.Sin(-rotation) * (rect.height / 2f) * (fontSize - offset.y), -Mathf.Sin(rotation) * (rect.width / 2f) * (fontSize - offset.x) + Mathf.Cos(-rotation) * (rect.height / 2f) * (fontSize - offset.y));
		vector.y -= num2 * vector.y;
		Vector3 v = new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation)) * fontSize * num;
		Vector3 v2 = new Vector3(-Mathf.Sin(-rotation), Mathf.Cos(-rotation)) * fontSize * num;
		this.font.Draw(position - vector, v, v2, array, length, color);
	}

	public bool LanguagesDiffer()
	{
		// Compares the index picked on this screen with the saved preference. A language step
		// changes UserGameSettings.language but not the preference, so this stays true until the
		// caller saves.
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
	/// Each value is also the index of its hit rect in items and itemsDraw and of its slot in
	/// touches. Reordering the members moves rows and breaks the SendInput cases.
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

	public delegate void Callback(OptionsMenuButton choice);

	public delegate bool BoolTest();

	private struct TouchInfo
	{
		public bool tap;

		public int direction;

		public bool reset;

		public UnityEngine.Vector3 position;

		public int touchId;

		/// <summary>
		/// touchId -1 marks a row that no finger currently owns.
		/// </summary>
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
