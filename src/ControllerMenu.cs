/*
 * Shows a controller-settings panel scaled to the screen. Initialize must run before Draw or
 * SendInput, because it creates the mapping utility and buttons, wires their click handlers and
 * computes every rectangle that drawing and hit-testing use. Draw runs each frame: it first
 * advances the InputMappingUtility, which may fill destination with a pending mapping, then draws
 * the panel and offers a finished touch to all buttons. Remap starts a fresh mapping sequence, and
 * while that sequence reports itself in progress SendInput ignores navigation. The Save button
 * writes destination to UserGameSettings and Default restores the default mappings. Exit and the
 * middle button report their choice through the Callback passed to Initialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ControllerMenu : AudioBehaviour, Dead.IOptionsMenu, Dead.IDrawable
{
	public UITexture controllerTexture;
	public UITexture controllerLineTexture;
	public UITexture whiteTexture;
	public UITexture rightTexture;
	public UITexture leftTexture;
	public UITexture background;
	public UITexture exitTexture;
	public UITexture buttonTexture;
	public UITexture selectionArrow;
	public  AudioClip buttonClick;
	public  AudioClip exitScreen;

	OptionButton exitButton;
	OptionButton rightButton;
	OptionButton middleButton;
	OptionButton leftButton;
	OptionButton mappingButton;
	OptionButton skipButton;
	/// <summary>
	/// Fixed order: exit, mapping, save (left), switch (middle), default (right), skip. SendInput
	/// indexes into it and GetButtonPositions returns rects in the same order, so reordering it
	/// changes which index presses which button.
	/// </summary>
	OptionButton[] optionButtons;
	Rect backgroundArea;
	Rect largeControllerArea;
	Rect textArea;
	Rect controllerDescRect;
	Rect controllerDescLeft;
	Rect controllerDescRight;
	Rect[] textRects;
	/// <summary>
	/// Ratio of the background's on-screen height to its texture height, set by CalcBackgroundRect.
	/// Row button sizes and button label size are multiplied by it.
	/// </summary>
	float scaleFactor;
	UIFont font; // custom font to use
	Color32 textColor = UIColor.DarkGray;
	Color32 guiColor = UIColor.White;
	Color32 captionColor = UIColor.Red;
	const float backgroundWidth = 400f;
	const float backgroundHeight = 300f;
	Callback callback;
	/// <summary>
	/// Indexed by mapping.GetCurrentIndex() in Draw; an index past the end draws no arrow and no
	/// Skip button.
	/// </summary>
	public Vector2[] iconPositions; // relative positions in unit coords
	/// <summary>
	/// Replaced by Remap with a new sequence. Draw advances it every frame, and SendInput does
	/// nothing while it reports InProgress.
	/// </summary>
	InputMappingUtility mapping;
	/// <summary>
	/// Pending mapping filled by mapping.Update. A non-null value makes the Save button active, and
	/// both Save and Default set it back to null.
	/// </summary>
	ControlMapPair destination;

	public void Initialize(UIFont font, Color32 textColor, Callback callback) {
		this.font = font;
		this.textColor = textColor;
		this.callback = callback;
		
		// have to delay call until all static properties initialized
		int unitSize = UIManager.UnitSize;

		// A parameterless utility is created here so Draw and SendInput have something to query
		// before Remap replaces it.
		mapping = new InputMappingUtility();
		destination = null;

		exitButton = new OptionButton();
		rightButton = new OptionButton();
		middleButton = new OptionButton();
		leftButton = new OptionButton();
		mappingButton = new OptionButton();
		skipButton = new OptionButton();

		// Must follow the constructions above, since the handlers attach to these instances and
		// optionButtons is built from them.
		SetupButtonEvents(callback);

		// calculate bounds
		CalcBackgroundRect(unitSize * 4);

		// The inner width is 92.5% of the background and is centred. For a 640-wide background it
		// is 592, starting 24 to the right of backgroundArea.xMin.
		var selectableWidth = Mathf.Floor(backgroundArea.width * 0.925f);
		var selectableXMin = Mathf.Floor(backgroundArea.xMin + (backgroundArea.width - selectableWidth) * 0.5f);
		float buttonHeight = buttonTexture.Height * 0.6f * scaleFactor;
		float buttonMargin = buttonTexture.Height * 0.05f * scaleFactor;
		// Space left when three scaled buttons share the inner width, split into four equal gaps:
		// two outer gaps and two between the buttons.
		float menuHSpacer = (selectableWidth - buttonTexture.Width * 3f * scaleFactor) / 4f;

		var controlsWidth = selectableWidth * 0.35f;
		float menuXBorder = (selectableWidth - controlsWidth) / 2f;
		menuXBorder += controlsWidth - controlsWidth * 0.5f;

		// box center position
		Vector2 boxCenter = new Vector2(Mathf.Floor(UIManager.Width / 2), backgroundArea.yMin);

		// setup positions on the menu
		float closeBoxBuffer = unitSize + (backgroundArea.width - selectableWidth) * 0.125f;
		// The exit hit rectangle is twice the icon size in each dimension and overlaps the drawn
		// icon, so it is larger than the draw rectangle.
		exitButton.inputRect = new Rect(
			selectableXMin + selectableWidth - exitTexture.Width * 1.5f - unitSize * 2,
			backgroundArea.yMax - exitTexture.Height * 1.5f - unitSize * 2 - (backgroundArea.width - selectableWidth) / 2f,
			exitTexture.Width * 2,
			exitTexture.Height * 2
		);
		exitButton.drawRect = new Rect(
			selectableXMin + selectableWidth - exitTexture.Width - unitSize * 3.5f,
			backgroundArea.yMax - exitTexture.Height - unitSize * 2f - (backgroundArea.width - selectableWidth) * 0.5f,
			exitTexture.Width,
			exitTexture.Height
		);

		// right to left
		rightButton.inputRect = rightButton.drawRect = new Rect(
			selectableWidth / 2f - buttonTexture.Width * scaleFactor - menuHSpacer + boxCenter.x,
			buttonHeight + boxCenter.y,
			buttonTexture.Width * scaleFactor,
			buttonTexture.Height * scaleFactor
		);

		// Right, middle and left buttons share one row, placed buttonHeight (60% of the scaled
		// button height) from boxCenter.y. The middle button is centred on the screen's horizontal
		// middle, and the outer buttons sit one spacer in from the inner edges.
		middleButton.inputRect = middleButton.drawRect = new Rect(
			-(buttonTexture.Width / 2) * scaleFactor + boxCenter.x,
			buttonHeight + boxCenter.y,
			buttonTexture.Width * scaleFactor,
			buttonTexture.Height * scaleFactor
		);

		leftButton.inputRect = leftButton.drawRect = new Rect(
			-selectableWidth / 2f + menuHSpacer + boxCenter.x,
			buttonHeight + boxCenter.y,
			buttonTexture.Width * scaleFactor,
			buttonTexture.Height * scaleFactor
		);

		// text area given to rect that fits perfectly in the space between the buttons and controller (with some room to spare)
		var textAreaHeight = leftButton.drawRect.height + buttonMargin * 2;
		// Band right after the button row, one button height plus a margin on each side. The
		// mapping button, the remap caption and the separator lines are placed in or against it.
		textArea = new Rect(
			selectableXMin,
			leftButton.drawRect.yMax + buttonMargin,
			selectableWidth,
			textAreaHeight
		);

		// center button in text area
		Vector2 textAreaCenter = textArea.center;
		textAreaCenter -= new Vector2(buttonTexture.Width * 0.5f, buttonTexture.Height * 0.5f);
		// Uses the unscaled texture size, the same size the offset above subtracted, so the button
		// stays centred in textArea.
		mappingButton.inputRect = mappingButton.drawRect = new Rect(
			textAreaCenter.x,
			textAreaCenter.y,
			buttonTexture.Width,
			buttonTexture.Height
		);

		// move skip button to top-right corner
		var skipButtonRect = mappingButton.drawRect;
		// Keeps the mapping button's y and size and moves only x, so the right edge sits one
		// margin inside the inner area.
		skipButtonRect.x = selectableXMin + selectableWidth - skipButtonRect.width - buttonMargin;
		skipButton.inputRect = skipButton.drawRect = skipButtonRect;

		// setup focus areas

		// get background box bounds
		var back = backgroundArea;
		// The region runs from the text area to the background edge, and the controller image is
		// centred in this region rather than in the whole background.
		back.yMin = textArea.yMin;
		// The controller image is 68% of the inner width, and its height uses the same factor to
		// keep the texture's aspect. For example, a 400x250 texture in a 592 inner width scales by
		// 1.0064 to about 402.6x251.6.
		float controllerW = selectableWidth * 0.68f;
		float scale = controllerW / controllerTexture.Width;
		var controllerSize = new Vector2(controllerTexture.Width, controllerTexture.Height) * scale;
		largeControllerArea = new Rect();
		largeControllerArea.position = back.center - controllerSize * 0.5f;
		largeControllerArea.width = controllerSize.x;
		largeControllerArea.height = controllerSize.y;
		
		// The line texture uses the controller's scale factor, so both images keep the same
		// proportion.
		var controllerLineSize = new Vector2(controllerLineTexture.Width, controllerLineTexture.Height) * scale;
		controllerDescRect = new Rect();
		controllerDescRect.position = back.center - controllerLineSize * 0.5f;
		controllerDescRect.y -= unitSize * 8; // not the middle
		controllerDescRect.width = controllerLineSize.x;
		controllerDescRect.height = controllerLineSize.y;

		// need to shift white to middle
		whiteTexture.Rectangle.xMin += whiteTexture.Rectangle.width / 2f;
		whiteTexture.Rectangle.yMin += whiteTexture.Rectangle.height / 2f;
		whiteTexture.Rectangle.xMax = whiteTexture.Rectangle.xMin;
		whiteTexture.Rectangle.yMax = whiteTexture.Rectangle.yMin;
	}
	// set up the delegate method invocation for each button
	void SetupButtonEvents(Callback callback) {
		// Save runs SaveMapping before its sound, so a pending mapping is stored first. Default
		// clears the pending mapping, restores the default mappings and saves at once. Skip only
		// advances the mapping sequence and plays no sound.
		exitButton.onClick += delegate {
			PlaySound(exitScreen);
			callback(OptionsMenuButton.Exit);
		};
		leftButton.onClick += SaveMapping;
		leftButton.onClick += delegate {
			PlaySound(exitScreen);
		};
		middleButton.onClick += delegate {
			PlaySound(exitScreen);
			callback(OptionsMenuButton.Switch);
		};
		rightButton.onClick += delegate {
			PlaySound(exitScreen);
			destination = null;
			UserGameSettings.DefaultMappingSettings();
			UserGameSettings.SaveSettings();
		};
		mappingButton.onClick += Remap;
		skipButton.onClick += delegate {
			mapping.Skip();
		};

		optionButtons = new OptionButton[] {
			exitButton, mappingButton, leftButton, middleButton, rightButton, skipButton
		};
	}
	
	/// <summary>
	/// Stores and saves only when a mapping is pending. destination is cleared either way, so a
	/// second Save press does nothing.
	/// </summary>
	void SaveMapping() {
		if (destination != null) {
			UserGameSettings.AddControlMapping(destination);
			UserGameSettings.SaveSettings();
		}
		destination = null;
	}
	
	/// <summary>
	/// Fits the background into the screen height minus sideMargins top and bottom, keeping the
	/// texture aspect; it shrinks to the screen width if that is exceeded, then centres the result.
	/// Example, a 400x300 texture on a 640x600 screen with margins 40: height 520, factor 1.733,
	/// width 693.3 exceeds 640, so the factor becomes 0.923 and the height 480. The rect is (0, 60,
	/// 640, 480) and scaleFactor ends at 1.6.
	/// </summary>
	void CalcBackgroundRect(float sideMargins) {
		float adjustedHeight = UIManager.Height - sideMargins * 2;
		float scaledWidth = adjustedHeight;
		float textureWidthF = background.Height;

		scaleFactor = scaledWidth / textureWidthF;

		float adjustedWidth = background.Width;
		adjustedWidth *= scaleFactor;

		if (adjustedWidth > UIManager.Width) {
			float unscaledWidth = adjustedWidth;
			adjustedWidth = UIManager.Width;
			scaleFactor = adjustedWidth / unscaledWidth;
			scaledWidth *= scaleFactor;
		}

		backgroundArea = new Rect(
			(UIManager.Width - adjustedWidth) / 2f,
			(UIManager.Height - scaledWidth) / 2f,
			adjustedWidth,
			scaledWidth
		);
		// Recomputed so scaleFactor matches the final height whether or not the width clamp ran.
		scaleFactor = scaledWidth / textureWidthF;
	}

	/// <summary>
	/// Option indexes follow optionButtons. A non-zero direction or an index past the end presses
	/// nothing.
	/// </summary>
	public void SendInput(int option, int direction = 0) {
		if (mapping.InProgress()) {
			return; // ignore gui input while mapping
		}
		if (option < optionButtons.Length && direction == 0) {
			optionButtons[option].Click();
		}
	}

	/// <summary>
	/// Restores default mappings without saving them and without clearing destination, unlike the
	/// Default button.
	/// </summary>
	public void SetDefaults() {
		UserGameSettings.DefaultMappingSettings();
	}

	/// <summary>
	/// Button labels copy guiColor's alpha in DrawButton and so fade too. The remap caption, drawn
	/// in UIColor.Black, is not affected.
	/// </summary>
	public void SetAlpha(byte alpha) {
		textColor.a = guiColor.a = captionColor.a = alpha;
	}
	
	/// <summary>
	/// Advancing the mapping here is what fills destination, which in turn decides whether Save is
	/// drawn active this frame.
	/// </summary>
	public void Draw() {
		mapping.Update(ref destination);
		leftButton.active = destination != null;

		DrawBackground();
		DrawTitle();

		DrawTexture(exitTexture, exitButton.drawRect, guiColor);
		DrawButton(MenuLocalized.Instance._Settings_Save.ToUpper(), leftButton.drawRect, leftButton.active);
		DrawButton(MenuLocalized.Instance._OptionsMapping.ToUpper(), middleButton.drawRect, middleButton.active);
		DrawButton(MenuLocalized.Instance._Settings_Default.ToUpper(), rightButton.drawRect, rightButton.active);

		DrawTexture(controllerTexture, largeControllerArea, guiColor);
		
		// With no current entry the Remap button is drawn; otherwise the entry's name takes its
		// place and an extra line is drawn at the text area's yMax.
		var remap = mapping.GetCurrent();
		if (remap == null) {
			DrawButton(MenuLocalized.Instance._OptionsRemap.ToUpper(), mappingButton.drawRect, true);
		} else {
			var r = mappingButton.drawRect;
			DrawRotatedText(r.center, Vector3.zero, 0, 1f, remap.name.ToUpper(), UIColor.Black);
			
			DrawVerticalLine(textArea.yMax);
			
			var index = mapping.GetCurrentIndex();
			if (index < iconPositions.Length) {
				// iconPositions are fractions of the controller image. Example: (0.5, 0.25) on an
				// area at (100, 50) sized 200x100 gives (200, 75). Moving x left by half a 20-wide
				// arrow, plus the centred draw below, puts the arrow over 180 to 200, with its
				// right edge on the icon point.
				Vector2 arrowPt = iconPositions[index];
				var tex = selectionArrow;
				arrowPt.x *= largeControllerArea.width;
				arrowPt.y *= largeControllerArea.height;
				arrowPt += largeControllerArea.position;
				
				arrowPt.x -= tex.Width * 0.5f;
				DrawTexture(tex, arrowPt, tex.Width, tex.Height, 0f, guiColor);
				
				// Obligatory entries get a dimmed Skip button marked inactive. Skip's active flag
				// is updated only here, while an arrow is shown.
				var skipButtonVisible = !remap.obligatory;
				DrawButton(ControlMapLocalized.Instance._Button_Skip.ToUpper(),
					skipButton.drawRect, skipButtonVisible);
				skipButton.active = skipButtonVisible;
			}
		}
		
		DrawVerticalLine(textArea.y);

		// Only the end of the first touch counts. Its position comes from Input.mousePosition,
		// converted to UI coordinates, and is offered to every button; whether a button reacts is
		// decided inside OptionButton.Click.
		bool touchStart = Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended;
		var touchPos = GUINavigator.ToUIManagerPosition(Input.mousePosition);
		if (touchStart) {
			foreach(var button in optionButtons) {
				button.Click(touchPos);
			}
		}
	}
	
	/// <summary>
	/// h equals font.LineSpacing because the 1.25 scale is divided back out. With UnitSize 4 the
	/// caption starts 40 right of the background's left edge, at yMax minus (LineSpacing + 28).
	/// </summary>
	void DrawTitle() {
		float scale = 1.25f;
		float h = font.LineSpacing * scale / 1.25f;

		float unit = UIManager.UnitSize * 5;
		DrawText(new Vector3(backgroundArea.xMin + unit * 2, backgroundArea.yMax - (h + unit + UIManager.UnitSize * 2)), MenuLocalized.Instance._Options.ToUpper(), captionColor, scale);
	}
	
	/// <summary>
	/// An inactive button halves only its own alpha (255 becomes 127), while the white label keeps
	/// guiColor's alpha. The label size is 1.25 times scaleFactor, and it is later capped to 65% of
	/// the button width.
	/// </summary>
	public void DrawButton(string title, Rect rect, bool active = true) {
		float textscale = 1.25f * scaleFactor;

		var buttonColor = guiColor;
		var fontColor = UIColor.White;
		fontColor.a = buttonColor.a;
		if (!active) {
			buttonColor.a /= 2;
		}
		
		DrawRotatedButton(buttonTexture, rect.center, Vector3.zero, rect.width, rect.height, textscale, 0f, title, buttonColor, fontColor);
	}
	
	/// <summary>
	/// With no joystick names reported, the menu immediately asks to switch through the callback.
	/// </summary>
	public void Show() {
		if (UnityEngine.Input.GetJoystickNames().Length < 1) {
			callback(OptionsMenuButton.Switch);
		}
	}
	public void FocusOnButton(int index) { }
	
	/// <summary>
	/// Returns hit rectangles, not draw rectangles, in optionButtons order; for the exit button the
	/// two differ.
	/// </summary>
	public Rect[] GetButtonPositions() {
		return Array.ConvertAll(optionButtons, button => button.inputRect);
	}

	/// <summary>
	/// Each call replaces the current utility with a new one built from the 15 entries below, so a
	/// new press restarts the sequence.
	/// </summary>
	void Remap() {
		PlaySound(exitScreen);
		
		ControlMapLocalized loc = ControlMapLocalized.Instance;
		// Entries marked obligatory: true make Draw dim the Skip button; the other entries leave
		// their trailing constructor arguments at the defaults.
		InputMappingUtility.Data[] maps = new[] {
			new InputMappingUtility.Data(loc._StrafeLeft, InputMappingUtility.Code.None, AnalogInputs.Axis.MoveX, 0.25f, 0.2f, false, true, obligatory: true),
			new InputMappingUtility.Data(loc._MoveForward, InputMappingUtility.Code.None, AnalogInputs.Axis.MoveZ, 0.25f, 0.2f, false, false, obligatory: true),
			new InputMappingUtility.Data(loc._LookLeft, InputMappingUtility.Code.None, AnalogInputs.Axis.LookY, 0.25f, 0.2f, false, true, obligatory: true),
			new InputMappingUtility.Data(loc._LookUp, InputMappingUtility.Code.None, AnalogInputs.Axis.LookX, 0.25f, 0.2f, false, false, obligatory: true),
			new InputMappingUtility.Data(loc._Fire, InputMappingUtility.Code.Fire, AnalogInputs.Axis.Fire, 0.25f, 0.2f, true, false, obligatory: true),
			new InputMappingUtility.Data(loc._Scope, InputMappingUtility.Code.Scope, AnalogInputs.Axis.Scope, 0.25f, 0.2f, true, true, obligatory: true),
			new InputMappingUtility.Data(loc._Reload, InputMappingUtility.Code.Reload, AnalogInputs.Axis.None),
			new InputMappingUtility.Data(loc._ToggleWeapon, InputMappingUtility.Code.NextWeapon, AnalogInputs.Axis.None),
			new InputMappingUtility.Data(loc._ToggleItem, InputMappingUtility.Code.NextItem, AnalogInputs.Axis.None),
			new InputMappingUtility.Data(loc._NextWeapon, InputMappingUtility.Code.NextWeapon, AnalogInputs.Axis.WeaponNext, 0.25f, 0.2f, true),
			new InputMappingUtility.Data(loc._PreviousWeapon, InputMappingUtility.Code.PrevWeapon, AnalogInputs.Axis.WeaponPrev, 0.25f, 0.2f, true, true),
			new InputMappingUtility.Data(loc._NextItem, InputMappingUtility.Code.NextItem, AnalogInputs.Axis.ItemNext, 0.25f, 0.2f, true),
			new InputMappingUtility.Data(loc._PreviousItem, InputMappingUtility.Code.PrevItem, AnalogInputs.Axis.ItemPrev, 0.25f, 0.2f, true, true),
			new InputMappingUtility.Data(loc._Select, InputMappingUtility.Code.Select, AnalogInputs.Axis.None),
			new InputMappingUtility.Data(loc._Start, InputMappingUtility.Code.Pause, AnalogInputs.Axis.None, 0.25f, 0.2f, false, false, obligatory: true),
		};

		// Axes whose raw value exceeds 0.75 in either direction at the moment of the press are
		// collected and handed to the new utility along with the entries.
		var axes = Array.FindAll(ControlMapping.axes,
			axis => Mathf.Abs(Input.GetAxisRaw(axis)) > 0.75f);

		mapping = new InputMappingUtility(maps, axes);
	}

	/// <summary>
	/// Draws a band one UnitSize tall across the inner width, computed as in Initialize and centred
	/// on yPos.
	/// </summary>
	void DrawVerticalLine(float yPos) {
		var selectableWidth = Mathf.Floor(backgroundArea.width * 0.925f);
		var selectableXMin = Mathf.Floor(backgroundArea.xMin + (backgroundArea.width - selectableWidth) / 2f);

		DrawLine(new Vector3(selectableXMin, yPos - UIManager.UnitSize / 2),
			selectableWidth, UIManager.UnitSize);
	}
	
	void DrawVerticalLineBetween(Rect upper, Rect lower) {
		DrawVerticalLine(upper.yMin + (upper.yMin - lower.yMax) * 0.5f);
	}
	
	void DrawLine(Vector3 pos, float width, float height) {
		DrawTexture(whiteTexture, new Rect(pos.x, pos.y, width, height), textColor);
	}

	/// <summary>
	/// These overloads default to textColor and scale 1. The string forms encode the text first,
	/// then draw through font.Draw with both axes scaled equally.
	/// </summary>
	void DrawText(Vector3 position, UIFont.Character[] text, int textLength) {
		DrawText(position, text, textLength, textColor, scale: 1f);
	}

	void DrawText(Vector3 position, UIFont.Character[] text, int textLength, Color32 textColor, float scale) {
		font.Draw(position,
			new Vector3(1f * scale, 0f),
			new Vector3(0f, 1f * scale),
			text, textLength, textColor);
	}

	void DrawText(Vector3 position, string name) {
		DrawText(position, name, textColor);
	}

	void DrawText(Vector3 position, string name, Color32 color) {
		DrawText(position, name, color, scale: 1f);
	}

	void DrawText(Vector3 position, string name, Color32 color, float scale) {
		// Encode fills at most name.Length entries. count is the number actually drawn.
		UIFont.Character[] chars = new UIFont.Character[name.Length];
		int count = font.Encode(name, chars);
		DrawText(position, chars, count, color, scale);
	}
	
	void DrawTextCentered(Vector3 position, string name, float width) {
		DrawTextCentered(position, name, width, textColor, scale: 1f);
	}
	
	/// <summary>
	/// The shift is half the unused width, divided by scale and floored. Width 100 and measured
	/// text 60 give 20, which at scale 2 moves x by 10.
	/// </summary>
	void DrawTextCentered(Vector3 position, string name, float width, Color32 textColor, float scale) {
		UIFont.Character[] chars = new UIFont.Character[name.Length];
		int count = font.Encode(name, chars);
		Rect rect = font.Measure(chars, count);
		float shift = (width - (rect.xMax - rect.xMin)) / 2f;
		position.x = Mathf.Floor(position.x + shift / scale);
		DrawText(position, chars, count, textColor, scale);
	}
	
	/// <summary>
	/// Bounds are axis-aligned: the quad starts at the min corner and spans width and height along
	/// x and y.
	/// </summary>
	public void DrawTexture(UITexture texture, Rect bounds, Color32 color) {
		var menu = UIManager.Instance();
		menu.DrawQuad(texture.Atlas, new Vector3(bounds.xMin, bounds.yMin),
			new Vector3(bounds.width, 0f, 0f),
			new Vector3(0f, bounds.height, 0f), texture.Rectangle, color);
	}
	
	void DrawBackground() {
		var menu = UIManager.Instance();
		menu.DrawQuad(background.Atlas, new Vector3(backgroundArea.xMin, backgroundArea.yMin),
			new Vector3(backgroundArea.width, 0),
			new Vector3(0, backgroundArea.height), background.Rectangle, guiColor);
	}

	/// <summary>
	/// Draws the texture centred on position with its label capped to 65% of the width, and returns
	/// the axis-aligned box of the rotated button.
	/// </summary>
	public Rect DrawRotatedButton(UITexture texture, Vector3 position, Vector3 textOffset,
		float width, float height, float textSize, float rotation,
		string text, Color32 buttonColor, Color32 textColor) {
		DrawTexture(texture, position, width, height, rotation, buttonColor);
		DrawRotatedScaledText(position, textOffset, rotation, textSize, text, textColor,
			areaWidth: width * 0.65f);
		return GetRotatedBound(position, width, height, rotation);
	}
	
	/// <summary>
	/// Position is the centre. The half-size axes, rotated by -rotation, are subtracted to reach
	/// the corner, and the doubled axes span the quad. At rotation 0 with width 40, height 20 and
	/// centre (100, 50), the quad starts at (80, 40).
	/// </summary>
	public void DrawTexture(UITexture texture, Vector3 position,
		float width, float height, float rotation, Color32 color) {
		Vector3 unrotated = new Vector3(width / 2f, height / 2f);
		Vector3 xAxis = new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation));
		Vector3 yAxis = new Vector3(-xAxis.y, xAxis.x);
		xAxis *= unrotated.x;
		yAxis *= unrotated.y;
		position += (-xAxis) - (yAxis);
		
		var menu = UIManager.Instance();
		menu.DrawQuad(texture.Atlas, position, xAxis * 2f, yAxis * 2f, texture.Rectangle, color);
	}
	
	/// <summary>
	/// Uses the same corner math as the rotated DrawTexture. The box starts as a zero-size rect at
	/// the centre, which lies inside the quad, and grows to include all four corners. At rotation
	/// 0, size 40x20 and centre (100, 50), the result is (80, 40, 40, 20).
	/// </summary>
	public Rect GetRotatedBound(Vector3 position, float width, float height, float rotation) {
		Vector3 unrotated = new Vector3(width / 2f, height / 2f);
		Vector3 xAxis = new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation));
		Vector3 yAxis = new Vector3(-xAxis.y, xAxis.x);
		xAxis *= unrotated.x;
		yAxis *= unrotated.y;
		Vector3 startPoint = position;
		Rect bounds = new Rect(startPoint.x, startPoint.y, 0f, 0f);

		position += (-xAxis) - (yAxis);

		Vector3[] edges = new Vector3[4];
		edges[0] = new Vector3(position.x, position.y);
		edges[1] = new Vector3(position.x + xAxis.x * 2f + yAxis.x * 2f, position.y + xAxis.y * 2f + yAxis.y * 2f);
		edges[2] = new Vector3(position.x + yAxis.x * 2f, position.y + yAxis.y * 2f);
		edges[3] = new Vector3(position.x + xAxis.x * 2f, position.y + xAxis.y * 2f);

		// Rect min setters keep the max edge and max setters keep the min edge, so each side can
		// grow independently in any order.
		for (int i = 0; i < 4; i++) {
			bounds.xMin = bounds.xMin < edges[i].x ? bounds.xMin : edges[i].x;
			bounds.yMin = bounds.yMin < edges[i].y ? bounds.yMin : edges[i].y;
			bounds.xMax = bounds.xMax > edges[i].x ? bounds.xMax : edges[i].x;
			bounds.yMax = bounds.yMax > edges[i].y ? bounds.yMax : edges[i].y;
		}

		return bounds;
	}
	
	/// <summary>
	/// Centres the uppercased text on position. With rotation 0 and zero offset, position moves
	/// back by half the measured width and height times fontSize. Offset components are subtracted
	/// from fontSize in those half-size terms, which shifts the anchor.
	/// </summary>
	public void DrawRotatedText(Vector3 position, Vector3 offset, float rotation, float fontSize, string text, Color32 color) {
		string safeText = text.ToUpper();
		UIFont.Character[] name = new UIFont.Character[safeText.Length];
		int count = font.Encode(safeText, name);
		Rect frame = font.Measure(name, count);
		// reposition the text around its center
		Vector3 overflow = new Vector3(
			Mathf.Cos(rotation) * (frame.width / 2f) * (fontSize - offset.x) - Mathf.Sin(-rotation) * (frame.height / 2f) * (fontSize - offset.y),
			-Mathf.Sin(rotation) * (frame.width / 2f) * (fontSize - offset.x) + Mathf.Cos(-rotation) * (frame.height / 2f) * (fontSize - offset.y)
		);
		
		position -= overflow;

		font.Draw(position, new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation)) * fontSize, new Vector3(-Mathf.Sin(-rotation), Mathf.Cos(-rotation)) * fontSize, name, count, color);
	}
	
	/// <summary>
	/// Shrinks the label only when its width times fontSize exceeds areaWidth. Example: 100x20 text
	/// at fontSize 1.5 against 120 gets scale 0.8, margins truncated to 10 and 2, and a frame of
	/// 80x16; the horizontal offset is then 60, half the drawn 120 width.
	/// </summary>
	public void DrawRotatedScaledText(Vector3 position, Vector3 offset, float rotation, float fontSize, string text, Color32 color, float areaWidth) {
		string safeText = text.ToUpper();
		var name = new UIFont.Character[safeText.Length];
		int count = font.Encode(safeText, name);
		Rect frame = font.Measure(name, count);
		float scale = frame.width * fontSize < areaWidth ? 1.0f : areaWidth / (frame.width * fontSize);
		float unscaled = 1.0f - scale;
		int horizontalMargin = (int)(frame.width * unscaled * 0.5f);
		int verticalMargin = (int)(frame.height * unscaled * 0.5f);
		var margin = new RectOffset(horizontalMargin, horizontalMargin, verticalMargin, verticalMargin);
		frame = margin.Remove(frame);
		// reposition the text around its center
		Vector3 overflow = new Vector3(
			Mathf.Cos(rotation) * (frame.width / 2f) * (fontSize - offset.x) - Mathf.Sin(-rotation) * (frame.height / 2f) * (fontSize - offset.y),
			-Mathf.Sin(rotation) * (frame.width / 2f) * (fontSize - offset.x) + Mathf.Cos(-rotation) * (frame.height / 2f) * (fontSize - offset.y)
		);
		// center-align the reduced text
		overflow.y -= unscaled * overflow.y;
		// The vertical offset was just multiplied by scale (y minus y*(1-scale)). Both glyph axes
		// shrink by the same scale, so the label draws at fontSize*scale.
		Vector3 left = new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation)) * fontSize * scale;
		Vector3 up = new Vector3(-Mathf.Sin(-rotation), Mathf.Cos(-rotation)) * fontSize * scale;
		font.Draw(position - overflow, left, up, name, count, color);
	}

	/// <summary>
	/// Receives the chosen button; this class sends only Exit and Switch.
	/// </summary>
	public delegate void Callback(OptionsMenuButton choice);
}
