/*
 * Lays out, draws and handles input for a gameplay options panel: graphics quality, effects and
 * music volume, three on/off settings, three text buttons and a close button, all writing straight
 * into UserGameSettings. Initialize must run first; it sizes the background, builds one hit
 * rectangle per row in items and a matching draw rectangle in itemsDraw, both indexed by option
 * number. Draw runs each frame: UpdateTouch turns this frame's touches into per-row tap or swipe
 * flags, then each row is drawn and its flags checked in the same pass. Leaving the menu goes
 * through Hide, which clears all touch state and passes the chosen OptionsMenuButton to the
 * callback given to Initialize.
 */
using UnityEngine;
using System;
using Dead;

public class GameplayMenu : AudioBehaviour, IOptionsMenu, IDrawable {
    /// <summary>
    /// Not read by the code below; the panel size comes from CalcBackgroundRect.
    /// </summary>
    private const float BackgroundWidth = 400.0f;
    private const float BackgroundHeight = 300.0f;
    /// <summary>
    /// One slot per row in touches, items and itemsDraw: 0 is the close button, 1 quality, 2
    /// effects volume, 3 music volume, 4 to 6 toggles, 7 to 9 the text buttons. Drag also
    /// multiplies a swipe's direction by this value.
    /// </summary>
    private const int OptionCount = 10;

    public UITexture Plus;
    public UITexture Minus;
    public UITexture On;
    public UITexture Off;
    /// <summary>
    /// Initialize shrinks its UV rectangle to a single point, so DrawLine and DrawBackground can
    /// stretch it into solid tinted quads.
    /// </summary>
    public UITexture WhiteTexture;
    public UITexture RightArrow;
    public UITexture LeftArrow;
    public UITexture Background;
    public UITexture ExitButton;
    public UITexture GenericButton;

    public MenuLocalizedID leftButtonText;
    public MenuLocalizedID middleButtonText;
    public MenuLocalizedID rightButtonText;

    public AudioClip buttonClick;
    public AudioClip exitScreen;

    /// <summary>
    /// Invoked every frame by Draw to dim the left button, and by ChangedGraphicsSettings, so it
    /// must be assigned before either runs.
    /// </summary>
    internal OptionsMenu2.BoolTest hasChanged;

    private UIFont font;
    /// <summary>
    /// Horizontal travel, compared against raw touch positions in UpdateTouch, that a held touch
    /// must exceed to count as a swipe.
    /// </summary>
    private float DragDelta;
    private float TextOptionWidth;
    private float TextOptionHeight;
    private float TapMargin;
    private float TextOffset;
    /// <summary>
    /// Indexed by UserGameSettings.activeQuality. Initialize reads element 0's preview size, so the
    /// array must not be empty.
    /// </summary>
    public GraphicsOption[] QualityOptions = new GraphicsOption[2];
    private Rect qualityPreviewArea;
    private Callback callback;
    /// <summary>
    /// Gates Tap, Drag and SendInput. Show sets it true, and SetInputActive can switch it either
    /// way.
    /// </summary>
    private bool canTakeInput = false;
    [HideInInspector]
    public Color32 TextColor = UIColor.DarkGray;
    [HideInInspector]
    public Color32 GuiColor = UIColor.White;
    /// <summary>
    /// Colour of the title and the quality warning. DrawQualityText also halves its alpha for the
    /// shadow.
    /// </summary>
    internal Color32 CaptionColor = UIColor.Red;

    private float innerWidth;
    private float leftMargin;
    private Rect backgroundArea;
    /// <summary>
    /// Ratio of the drawn background height to the source texture height, set by CalcBackgroundRect
    /// and used to scale buttons, row heights and text.
    /// </summary>
    private float scaleFactor;

    // Mid-menu memory
    private int graphicsQuality;

    /// <summary>
    /// Receives the button that closed the menu, once per Hide call.
    /// </summary>
    public delegate void Callback(OptionsMenuButton choice);

    [Serializable]
    public class GraphicsOption {
        public MenuLocalizedID Name;
        /// <summary>
        /// Not read in this class; cycling uses array positions, not this value.
        /// </summary>
        public int Quality;
        public UITexture Preview;
    }

    

    //Touches

    private struct TouchInfo {
        /// <summary>
        /// Set when a touch that began on this row ends on the same row. It is visible to Tap and
        /// Drag for one Draw pass.
        /// </summary>
        public bool tap;
        /// <summary>
        /// Set to -1 or +1 once horizontal travel passes DragDelta. The sign is start x minus
        /// current x, so a leftward move gives +1.
        /// </summary>
        public int direction;
        /// <summary>
        /// Asks the next UpdateTouch to clear this entry, so each tap or swipe is reported during
        /// exactly one Draw.
        /// </summary>
        public bool reset;
        public Vector3 position;
        /// <summary>
        /// -1 marks the row as free. A Began touch only claims a row whose id is -1.
        /// </summary>
        public int touchId;

        public void Reset() {
            tap = false;
            direction = 0;
            reset = false;
            position = new Vector3(0.0f, 0.0f, 0.0f);
            touchId = -1;
        }
    }

    #region MouseButton

    private class MyTouch {
        public TouchPhase phase;
        public Vector2 position;
        public int fingerId;
    }

    /// <summary>
    /// Per-row touch state, indexed by the same option numbers as items.
    /// </summary>
    private TouchInfo[] touches = new TouchInfo[OptionCount];
    /// <summary>
    /// Hit rectangles in UI units, tested by GetRow and used by Drag to split a row into thirds.
    /// </summary>
    private Rect[] items = new Rect[OptionCount];
    /// <summary>
    /// Drawing rectangles. They match items except for index 0, which is drawn smaller than its hit
    /// area.
    /// </summary>
    private Rect[] itemsDraw = new Rect[OptionCount];

    /// <summary>
    /// The mouse touch that persists while the button is held. currentTouch keeps the ended touch
    /// for the release frame after this one becomes null.
    /// </summary>
    private MyTouch myTouch = null;
    private MyTouch currentTouch = null;

    #endregion

    public Rect[] GetButtonPositions() {
        return items;
    }

    public void SetInputActive(bool active) {
        canTakeInput = active;
    }

    /// <summary>
    /// Runs the layout once: the background rect comes first because scaleFactor and backgroundArea
    /// feed every later size. Rows are built around x = 0 with y measured up from the button row,
    /// then AlignBot moves them onto the panel. The steps depend on each other: items[6] uses
    /// items[7], and every row above stacks on the previous row.
    /// </summary>
    public void Initialize(UIFont font, Color32 textColor, Callback callback) {
        this.font = font;
        TextColor = textColor;
        this.callback = callback;


        CalcBackgroundRect(UIManager.UnitSize * 4);

        // The inner width is 92.5% of the panel, centred. For example, a 1100-wide panel gives
        // innerWidth 1017 and leftMargin floor(0 + 83/2) = 41 when the panel starts at x = 0.
        innerWidth = Mathf.Floor(backgroundArea.width * 0.925f);
        leftMargin = Mathf.Floor(backgroundArea.xMin + (backgroundArea.width- innerWidth) / 2f);

        int unitSize = UIManager.UnitSize;
        int padding = unitSize;

        TextOptionHeight = (font.LineSpacing + padding) * scaleFactor;
        DragDelta = 16 * unitSize;
        TextOptionWidth = 75 * unitSize;
        TapMargin = 16 * unitSize;
        TextOffset = (unitSize * 5)/2;

        float buttonRowPos = GenericButton.Height * 0.6f * scaleFactor;
        float yMargin = GenericButton.Height * 0.05f * scaleFactor;
        // Four equal gaps around three buttons: one before, two between, one after.
        float xMargin = (innerWidth - (GenericButton.Width * 3f) * scaleFactor) / 4f;
        // Together with the next line this gives 0.175 × innerWidth: 0.325 + 0.35 − 0.5. With
        // innerWidth 400 the value column is centred 70 units right of the panel centre.
        float valueXPos = (innerWidth - innerWidth * 0.35f) / 2f;
        valueXPos += innerWidth * 0.35f - innerWidth * 0.5f;


        // The three button rects sit on one row: index 9 on the right, 8 centred, 7 on the left,
        // each xMargin from its neighbour or the edge.
        items[9] = new Rect(innerWidth / 2 - (GenericButton.Width * scaleFactor) - xMargin, buttonRowPos,
            (GenericButton.Width * scaleFactor), (GenericButton.Height * scaleFactor));
        items[8] = new Rect(-(GenericButton.Width / 2) * scaleFactor, buttonRowPos, 
            (GenericButton.Width * scaleFactor), (GenericButton.Height * scaleFactor));
        items[7] = new Rect(-innerWidth / 2 + xMargin, buttonRowPos,
            (GenericButton.Width * scaleFactor), (GenericButton.Height * scaleFactor));

        // The option rows stack upward from the button row, each TextOptionHeight above the last:
        // 6, 5, 4, then the wider volume rows 3 and 2, which carry Minus and Plus, then quality
        // row 1 with its arrows.
        items[6] = new Rect(valueXPos - On.Width/2, (items[7].yMin + items[7].height) + yMargin, 
            On.Width, TextOptionHeight);
        items[5] = new Rect(items[6].xMin, items[6].yMin + TextOptionHeight,
            items[6].width, TextOptionHeight);
        items[4] = new Rect(items[5].xMin, items[5].yMin + TextOptionHeight, 
            items[5].width, TextOptionHeight);
        items[3] = new Rect(-Minus.Width + items[4].xMin, items[4].yMin + TextOptionHeight, 
            (Minus.Width + items[4].width + Plus.Width), TextOptionHeight);
        items[2] = new Rect(-Minus.Width + items[4].xMin, items[3].yMin + TextOptionHeight,
            (Minus.Width + items[4].width + Plus.Width), TextOptionHeight);
        items[1] = new Rect(-LeftArrow.Width * 1.5f + items[2].xMin,
            items[2].yMin + TextOptionHeight, 
            (LeftArrow.Width + (backgroundArea.width * 0.3f) + RightArrow.Width * 0.75f), TextOptionHeight);

        // The close button is placed in absolute coordinates at the panel's top-right, so AlignBot
        // skips index 0. Its hit rect is twice the texture size.
        items[0] = new Rect(leftMargin + innerWidth - ExitButton.Width * 1.5f - unitSize * 2, 
            (backgroundArea.yMax - ExitButton.Height * 1.5f) - unitSize * 2 - (backgroundArea.width -innerWidth) / 2f,
            ExitButton.Width * 2, ExitButton.Height * 2);

        // Copies rather than shares, so itemsDraw[0] can be replaced below without changing the
        // hit area.
        for (int i = 0; i < items.Length; i++)
            itemsDraw[i] = new Rect(items[i].xMin, items[i].yMin, 
                                    items[i].width, items[i].height);

        // But the close button looks better off the line, as it is just an x, therefore lighter
        itemsDraw[0] = new Rect(leftMargin + innerWidth - ExitButton.Width - unitSize * 3.5f,
            (backgroundArea.yMax - ExitButton.Height) - unitSize * 2 - (backgroundArea.width - innerWidth) / 2f,
            ExitButton.Width, ExitButton.Height);

        // The preview image is centred horizontally, half a row above the quality row, sized from
        // the first quality option's preview.
        qualityPreviewArea = new Rect(-QualityOptions[0].Preview.Width*0.5f * scaleFactor ,
            items[1].yMax + TextOptionHeight * 0.5f,
            QualityOptions[0].Preview.Width * scaleFactor, 
            QualityOptions[0].Preview.Height * scaleFactor);

        AlignBot(ref qualityPreviewArea);

        // Both arrays get the same shift, so hit and draw rects stay aligned.
        items = AlignBot(items);
        itemsDraw = AlignBot(itemsDraw);

        // Collapses the UV rect to its centre point. A second Initialize leaves it unchanged
        // because the width is already 0 by then.
        WhiteTexture.Rectangle.xMin += WhiteTexture.Rectangle.width / 2;
        WhiteTexture.Rectangle.yMin += WhiteTexture.Rectangle.height / 2;
        WhiteTexture.Rectangle.xMax = WhiteTexture.Rectangle.xMin;
        WhiteTexture.Rectangle.yMax = WhiteTexture.Rectangle.yMin;
    }

    /// <summary>
    /// Fits the background texture to the screen height minus both margins, then shrinks it if that
    /// makes it wider than the screen. Example: screen 1100×1000, margin 40, texture 800×600.
    /// Height 920 gives a scale of 1.533 and a width of 1226.7. That is over 1100, so the scale
    /// becomes 0.897 and the height 825. The rect is 1100×825 at y = 47.5, and the final
    /// scaleFactor is 825/600 = 1.375, the same as 1100/800.
    /// </summary>
    void CalcBackgroundRect(float sideMargins) {

        // The local variable named width is the panel's drawn height throughout this method.
        float height = UIManager.Height - sideMargins * 2;
        float width = height;

        float srcHeight = Background.Height;
        float srcWidth = Background.Width;

        scaleFactor = height / srcHeight;
        srcWidth *= scaleFactor;
        // Only in this branch does width become smaller than height, so the y offset in the rect
        // is non-zero only when the panel was clamped to the screen width.
        if (srcWidth > UIManager.Width) {
            var wOld = srcWidth;
            srcWidth = UIManager.Width;
            scaleFactor = srcWidth / wOld;
            width *= scaleFactor;
        }

        backgroundArea = new Rect((UIManager.Width - srcWidth) / 2, (height - width) / 2, srcWidth, width);
        // Recomputed from the final height, so it is correct whether or not the clamp ran.
        scaleFactor = width / srcHeight;
    }

    /// <summary>
    /// Snapshots the current quality so the preview and the change warning start from it. Clearing
    /// the touches drops any flags left from before the menu opened.
    /// </summary>
    public void Show() {
        canTakeInput = true;
        graphicsQuality = UserGameSettings.activeQuality;

        for (int i = 0; i < OptionCount; i++) {
            touches[i].Reset();
        }
    }
    
    /// <summary>
    /// Index-driven version of the handling in Draw. Options 1 to 3 need a non-zero direction.
    /// Options 4 to 6 toggle whatever the direction. Options 7 to 9 and 0 act only when direction
    /// is 0.
    /// </summary>
    public void SendInput(int option, int direction = 0) {
        if (!canTakeInput)
            return;

        if (option == 1 && direction != 0) { // GRAPHICS QUALITY
            this.PlaySound(buttonClick);
            // Adding the length first keeps the sum positive before the modulo. With 2 options, 0
            // − 1 becomes (0 + 2 − 1) % 2 = 1.
            UserGameSettings.activeQuality = (UserGameSettings.activeQuality + QualityOptions.Length +(direction < 0 ? -1 : 1)) % QualityOptions.Length;
            graphicsQuality = UserGameSettings.activeQuality;
        }
        else if (option == 2 && direction != 0) { // AUDIO VOLUME
            this.PlaySound(buttonClick);
            int percent = (int)Mathf.Round(UserGameSettings.activeAudioVolume * 100);
            // Volume moves by the raw direction and is clamped to 1..100 percent, so it never
            // reaches 0 here. From 0.50 with direction −1 it becomes 49 / 100 = 0.49.
            UserGameSettings.activeAudioVolume = Math.Max(1, Math.Min(100, (percent + direction))) / 100f;
        }
        else if (option == 3 && direction != 0) { // MUSIC VOLUME
            this.PlaySound(buttonClick);
            int percent = (int)Mathf.Round(UserGameSettings.activeMusicVolume * 100);
            UserGameSettings.activeMusicVolume = Math.Max(1, Math.Min(100, (percent + direction))) / 100f;
        }
        else if (option == 4) { // VIBRATION
            this.PlaySound(buttonClick);
            UserGameSettings.vibration = !UserGameSettings.vibration;
        }
        else if (option == 5) {
            this.PlaySound(buttonClick);
            UserGameSettings.intro_movie = !UserGameSettings.intro_movie;
        }
        else if (option == 6) {
            this.PlaySound(buttonClick);
            UserGameSettings.alwaysPlayStory = !UserGameSettings.alwaysPlayStory;
        }
        else if (option == 7 && direction == 0) {
            this.PlaySound(exitScreen);
            Hide(OptionsMenuButton.Save);
        }
        else if (option == 8 && direction == 0) { // EXIT!
            this.PlaySound(exitScreen);
            Hide(OptionsMenuButton.Switch);
        }
        else if (option == 9 && direction == 0) {
            this.PlaySound(exitScreen);
            Hide(OptionsMenuButton.Default);
        }
        else if (option == 0 && direction == 0) { // EXIT!
            this.PlaySound(exitScreen);
            Hide(OptionsMenuButton.Exit);
        }
    }

    /// <summary>
    /// Restores the gameplay defaults in UserGameSettings. The on-screen values follow on the next
    /// Draw, since each row reads the settings directly.
    /// </summary>
    public void SetDefaults() {
        UserGameSettings.DefaultGameplaySettings();
    }

    /// <summary>
    /// Each row is drawn and then has its tap or swipe applied in the same call. A Hide triggered
    /// here resets every touch, so later Tap checks in this pass return false and at most one
    /// button's Hide can fire per frame.
    /// </summary>
    public void Draw() {
        // Must come first so this frame's releases and swipes are visible to the Tap and Drag
        // calls below.
        UpdateTouch();
        DrawBackground2();

        // Draw buttons into remaining spaces
        int dragDelta = 0;
        float textHeight = UIManager.UnitSize;
        float yMargin = GenericButton.Height * 0.05f * scaleFactor;

        // The preview follows graphicsQuality while the label below follows activeQuality. Every
        // change made in this method updates both.
        DrawTexture(QualityOptions[graphicsQuality].Preview, qualityPreviewArea, GuiColor);

        float verticalLine = items[1].yMax + yMargin;
        DrawVerticalLine(verticalLine);

        // OptionsName draws the row and returns its index, which Drag then checks. A swipe gives
        // ±10, which is clamped below to a single step.
        if (Drag(
                OptionsName(
                    1,
                    MenuLocalized.Instance.Get(MenuLocalizedID.OptionsQuality).ToUpper(),
                    MenuLocalized.Instance.Get((QualityOptions[UserGameSettings.activeQuality].Name)).ToUpper()
                ),
                out dragDelta)) {
            this.PlaySound(buttonClick);
            var i = UserGameSettings.activeQuality + QualityOptions.Length + Mathf.Clamp(dragDelta, -1, +1);
            i %= QualityOptions.Length; // We need this to be positive *AND* cyclic. We can have up to QualityOption.Length+1 as starting point.
            UserGameSettings.activeQuality = i;
            graphicsQuality = i;
        }


        // Each separator sits midway between two rows, lifted by one unit.
        DrawVerticalLine((itemsDraw[1].yMin + itemsDraw[2].yMax) * 0.5f + textHeight);
        // AUDIO 
        int audioValue = (int)Mathf.Round(UserGameSettings.activeAudioVolume * 100);
        // Uses the same rounded percent that was displayed, so a step always moves from the shown
        // number.
        if (Drag(Option(2, MenuLocalized.Instance.Get(MenuLocalizedID.OptionsSFXVolume).ToUpper(), audioValue), out dragDelta)) {
            this.PlaySound(buttonClick);
            // The step here is the raw dragDelta: ±1 for a tap on a side third, ±10 (OptionCount)
            // for a swipe. From 95, a swipe left gives min(100, 105) = 100.
            UserGameSettings.activeAudioVolume = Math.Max(1, Math.Min(100, (audioValue + dragDelta))) / 100f;
        }

        DrawVerticalLine((itemsDraw[2].yMin + itemsDraw[3].yMax) * 0.5f + textHeight);
        // Music
        int musicValue = (int)Mathf.Round(UserGameSettings.activeMusicVolume * 100);
        if (Drag(Option(3, MenuLocalized.Instance.Get(MenuLocalizedID.OptionsMusicVolume).ToUpper(), musicValue), out dragDelta)) {
            this.PlaySound(buttonClick);
            UserGameSettings.activeMusicVolume = Math.Max(1, Math.Min(100, (musicValue + dragDelta))) / 100f;
        }

        DrawVerticalLine((itemsDraw[3].yMin + itemsDraw[4].yMax) * 0.5f + textHeight);
        // The toggles react only to a tap; swipes on these rows are ignored.
        if (Tap(Option(4, MenuLocalized.Instance.Get(MenuLocalizedID.OptionsVibration).ToUpper(), UserGameSettings.vibration))) {
            this.PlaySound(buttonClick);
            UserGameSettings.vibration = !UserGameSettings.vibration;
        }

        DrawVerticalLine((itemsDraw[4].yMin + itemsDraw[5].yMax) * 0.5f + textHeight);
        if (Tap(Option(5, MenuLocalized.Instance.Get(MenuLocalizedID.OptionsIntro).ToUpper(), UserGameSettings.intro_movie))) {
            this.PlaySound(buttonClick);
            UserGameSettings.intro_movie = !UserGameSettings.intro_movie;
        }

        DrawVerticalLine((itemsDraw[5].yMin + itemsDraw[6].yMax) * 0.5f + textHeight);
        if (Tap(Option(6, MenuLocalized.Instance.Get(MenuLocalizedID.OptionsStory).ToUpper(), UserGameSettings.alwaysPlayStory))) {
            this.PlaySound(buttonClick);
            UserGameSettings.alwaysPlayStory = !UserGameSettings.alwaysPlayStory;
        }
        // Midway between the last option row and the top of the button row. A second line from
        // here up to the quality separator divides the label column from the value column.
        float buttonsTop = itemsDraw[6].yMin + (itemsDraw[6].yMin - itemsDraw[7].yMax) * 0.5f;
        DrawVerticalLine(buttonsTop);
        DrawLine(new Vector3(leftMargin + innerWidth * 0.35f, buttonsTop), UIManager.UnitSize, verticalLine - buttonsTop);

        // The button is only dimmed when hasChanged returns false; a tap still saves.
        if (Tap(Button(7, MenuLocalized.Instance.Get(leftButtonText).ToUpper(), !hasChanged.Invoke()))) { // EXIT!
            this.PlaySound(exitScreen);
            Hide(OptionsMenuButton.Save);
        }

        if (Tap(Button(8, MenuLocalized.Instance.Get(middleButtonText).ToUpper()))) { // EXIT!
            this.PlaySound(exitScreen);
            Hide(OptionsMenuButton.Switch);
        }

        if (Tap(Button(9, MenuLocalized.Instance.Get(rightButtonText).ToUpper()))) { // EXIT!
            this.PlaySound(exitScreen);
            Hide(OptionsMenuButton.Default);
        }

        // Drawn from itemsDraw[0] at texture size but hit-tested against the larger items[0].
        if (Tap(Button(0, ExitButton))) { // EXIT!
            this.PlaySound(exitScreen);
            Hide(OptionsMenuButton.Exit);
        }

        DrawTitle();
    }

    /// <summary>
    /// True only when activeQuality differs from the snapshot and hasChanged reports a change.
    /// </summary>
    private bool ChangedGraphicsSettings() {
        return UserGameSettings.activeQuality != graphicsQuality && hasChanged();
    }

    /// <summary>
    /// Draws the quality warning over the preview area, first as a black shadow one unit off at
    /// half the caption alpha, then in CaptionColor on top.
    /// </summary>
    public void DrawQualityText() {
        if (!ChangedGraphicsSettings())
            return;

        var offset = new Vector2(backgroundArea.xMin+scaleFactor*8, qualityPreviewArea.yMin+scaleFactor*8);
        var colorShade = UIColor.Black;
        colorShade.a = (byte)(CaptionColor.a / 2);
        DrawTextCentered(offset + Vector2.one, MenuLocalized.Instance.Get(MenuLocalizedID.QualityWarning), backgroundArea.width, colorShade, 1f);
        DrawTextCentered(offset, MenuLocalized.Instance.Get(MenuLocalizedID.QualityWarning), backgroundArea.width, CaptionColor, 1f);
    }

    private void DrawTitle() {
        float inverseScale = 1.25f;
        // The two 1.25 factors cancel, so this is one line spacing. The title then sits that far
        // plus the margins below the panel's top edge.
        float height = font.LineSpacing * inverseScale / 1.25f;
        float margin = UIManager.UnitSize * 5;

        DrawText(new Vector3(backgroundArea.xMin + margin*2, backgroundArea.yMax - (height + margin + UIManager.UnitSize*2)), 
            MenuLocalized.Instance._Options.ToUpper(), CaptionColor, inverseScale);
    }

    #region INPUT

    private int GetTouchCount() {
        return Input.touchCount;
    }

    private Touch GetTouch(int index) {
        return Input.GetTouch(index);
    }

    /// <summary>
    /// Emulates a single touch from mouse button 0 with fingerId 1. The phase is Began on the press
    /// frame and Moved while held. On the release frame the phase is set to Ended and myTouch is
    /// cleared, but currentTouch still holds it for that frame.
    /// </summary>
    private void UpdateTouchInternal() {
        currentTouch = myTouch;
        if (Input.GetMouseButton(0)) {
            if (myTouch == null) {
                myTouch = new MyTouch();
                currentTouch = myTouch;
                myTouch.phase = TouchPhase.Began;
            } else {
                myTouch.phase = TouchPhase.Moved;
            }
        } else {
            if (myTouch != null) {
                myTouch.phase = TouchPhase.Ended;
                myTouch = null;
            }
        }

        // Position is refreshed for every live or just-ended touch, in screen pixels like
        // Input.mousePosition.
        if (currentTouch != null) {
            currentTouch.fingerId = 1;
            currentTouch.position = Input.mousePosition;
        }
    }
    #endregion

    /// <summary>
    /// Converts screen pixels to UI units with the width ratio, applied to both axes, and returns
    /// the first row whose rect contains the point, or −1.
    /// </summary>
    private int GetRow(Vector2 position) {
        float scalingFactor = UIManager.Width / (float)Screen.width;
        position *= scalingFactor;

        for (int i = 0; i < items.Length; i++) {
            if (position.y < items[i].yMin || position.y > items[i].yMax)
                continue;
            if (position.x < items[i].xMin || position.x > items[i].xMax)
                continue;

            return i;
        }
        return -1;
    }

    /// <summary>
    /// Updates per-row state from the device touches. Entries flagged last frame are cleared first,
    /// so a tap or swipe reaches exactly one Draw.
    /// </summary>
    void UpdateTouch() {

        for (int i = 0; i < OptionCount; i++) {
            if (touches[i].reset) {
                touches[i].Reset();
            }
        }


        // A Began touch claims the row it lands on if that row is free. Moves are matched by
        // finger id, not by position, so dragging off the row still counts.
        for (int i = 0; i < GetTouchCount(); i++) {
            Touch touch = GetTouch(i);
            int potentialRow = GetRow(touch.position);

            if (touch.phase == TouchPhase.Began) {
                if (potentialRow != -1 && touches[potentialRow].touchId == -1) {
                    touches[potentialRow].touchId = touch.fingerId;
                    touches[potentialRow].position = touch.position;
                }
            } else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
                for (int j = 0; j < OptionCount; j++) {
                    if (touches[j].touchId == touch.fingerId) {
                        float delta = (touches[j].position.x - touch.position.x);
                        // After a swipe the entry is flagged for reset, which clears its touchId.
                        // Further movement of the same finger is then ignored until a new touch
                        // begins, so one swipe gives one step.
                        if (delta > DragDelta || delta < -DragDelta) {
                            touches[j].direction = delta < 0 ? -1 : 1;
                            touches[j].reset = true;
                        }
                    }
                }
            } else {
                // Any other phase, Ended or Canceled, releases the row.
                for (int j = 0; j < OptionCount; j++) {
                    if (touches[j].touchId == touch.fingerId) {
                        // Counts as a tap only if the finger is lifted over the row it started on.
                        // Example: start on row 4, lift on row 5, and no tap is reported.
                        touches[j].tap = potentialRow == j;
                        touches[j].reset = true;
                    }
                }
            }
        }
    }
    #region Elements

    int Button(int index, UITexture button) {
        DrawTexture(button, itemsDraw[index], GuiColor);
        return index;
    }

    /// <summary>
    /// Draws a text button centred in its draw rect. Inactive halves the button alpha, and the text
    /// alpha is copied from it.
    /// </summary>
    int Button(int index, string title, bool inactive = false) {
        float textSize = 1.25f * scaleFactor;
        Color32 color = GuiColor;
        Color32 colorText = UIColor.White;

        if (inactive) {
            color.a /= 2;
        }
        colorText.a = color.a;

        DrawRotatedButton(
            GenericButton,
            new Vector3(itemsDraw[index].center.x, itemsDraw[index].center.y), 
            Vector3.zero, 
            itemsDraw[index].width, 
            itemsDraw[index].height, 
            textSize, 0, 
            title, color, colorText
        );
        
        return index;
    }

    /// <summary>
    /// Draws a texture at native size with the arrows centred vertically on either side of it,
    /// starting TapMargin in from the row's left edge.
    /// </summary>
    int Option(int index, UITexture texture) {
        Rect item = items[index];

        float xTextureStart = item.xMin + TapMargin;
        float yTexture = item.yMin;

        DrawTexture(new Vector3(xTextureStart, yTexture), texture);
        DrawTexture(new Vector3(xTextureStart - LeftArrow.Width, yTexture + (texture.Height - LeftArrow.Height) / 2), LeftArrow);
        DrawTexture(new Vector3(xTextureStart + texture.Width, yTexture + (texture.Height - RightArrow.Height) / 2), RightArrow);

        return index;
    }

    /// <summary>
    /// Label at the panel's left, squeezed to at most a third of innerWidth, with the On or Off
    /// texture at the row rect's origin.
    /// </summary>
    int Option(int index, string name, bool value) {
        Vector3 left = new Vector3(leftMargin + UIManager.UnitSize, itemsDraw[index].yMin + TextOffset);
        
        DrawScaledText(left, name, innerWidth * 0.33f);
        UITexture texture = value ? On : Off;
        DrawTexture(new Vector3(itemsDraw[index].xMin, itemsDraw[index].yMin), texture);

        return index;
    }

    /// <summary>
    /// Minus at the row's left end and Plus at its right, with the number centred in the width left
    /// between them.
    /// </summary>
    int Option(int index, string name, int value) {
        Vector3 left = new Vector3(leftMargin + UIManager.UnitSize, itemsDraw[index].yMin + TextOffset);

        DrawScaledText(left, name, innerWidth * 0.33f);
        DrawTexture(new Vector3(itemsDraw[index].xMin, itemsDraw[index].yMin), Minus);
        DrawTexture(new Vector3(itemsDraw[index].xMax - Plus.Width, itemsDraw[index].yMin), Plus);
        DrawTextCentered(new Vector3(itemsDraw[index].xMin + Minus.Width, itemsDraw[index].yMin + TextOffset), value.ToString(), itemsDraw[index].width - Plus.Width - Minus.Width);

        return index;
    }

    /// <summary>
    /// The value sits between the two arrows inside 30% of the panel width, less one arrow.
    /// </summary>
    int OptionsName(int index, string name, string value) {
        float xTextureStart = items[index].xMin + TapMargin;
        float yTexture = items[index].yMin;

        float valueWidth = backgroundArea.width * 0.3f - RightArrow.Width;

        Vector3 left = new Vector3(leftMargin + UIManager.UnitSize, yTexture + TextOffset);

        DrawScaledText(left, name, innerWidth * 0.33f);

        // The vertical term is zero, so the left arrow is drawn on the row's baseline.
        DrawTexture(new Vector3(xTextureStart - LeftArrow.Width * 1.5f, yTexture + (LeftArrow.Height - LeftArrow.Height) / 2), LeftArrow);
        DrawTexture(new Vector3(xTextureStart + valueWidth + RightArrow.Width * 0.5f, yTexture + (LeftArrow.Height - RightArrow.Height) / 2), RightArrow);
        DrawTextCentered(new Vector3(xTextureStart + LeftArrow.Width, yTexture + TextOffset), value, valueWidth - LeftArrow.Width - RightArrow.Width);

        return index;
    }

    /// <summary>
    /// Reports this frame's tap for the row, or false while input is disabled.
    /// </summary>
    bool Tap(int index) {
        if (!canTakeInput)         
            return false;

        return touches[index].tap;
    }

    /// <summary>
    /// Turns a row's touch into a step. A swipe returns its direction × OptionCount, so ±10. A tap
    /// is split into thirds of the row: the left third gives −1, the right third +1, and the middle
    /// nothing.
    /// </summary>
    bool Drag(int index, out int direction) {
        if (!canTakeInput) {
            direction = 0;
            return false;
        }

        if (touches[index].direction != 0) {
            direction = touches[index].direction * OptionCount;
            return true;
        }

        if (touches[index].tap) {
            float scalingFactor = ((float)UIManager.Width / Screen.width);
            bool result = false;
            direction = 0;

            // Only x is scaled to UI units here. Example: a row 300 wide with touchX 50 gives −1,
            // with 250 gives +1, and with 150 returns false.
            float touchX = (touches[index].position.x * scalingFactor) - items[index].xMin;
            float groupDivision = items[index].width / 3f;

            if (touchX >= 0 && touchX < groupDivision) {
                direction = -1;
                result = true;
            } else if (touchX >= groupDivision * 2 && touchX < items[index].width) {
                direction = 1;
                result = true;
            }

            if (result) return true;
        }

        direction = 0;
        return false;
    }

    /// <summary>
    /// Touches are cleared before the callback so no flag survives into the next Show or into the
    /// rest of this Draw.
    /// </summary>
    void Hide(OptionsMenuButton choice) {
        for (int i = 0; i < touches.Length; i++) {
            touches[i].Reset();
        }

        callback(choice);
    }

    /// <summary>
    /// Moves every rect right by half the screen and vertically so the span from items[6].yMin to
    /// items[0].yMax plus one row is centred on screen.
    /// </summary>
    void Center(Rect[] items) {
        float width = Mathf.Floor(UIManager.Width/2);
        float yStart = items[6].yMin;
        float yEnd = items[0].yMax + TextOptionHeight;
        float yMargin = Mathf.Floor((UIManager.Height - (yEnd - yStart)) / 2);

        // Shift everything onto the middle of the screen
        for (int i= 0; i < items.Length; i++) {
            items[i].xMin += width;
            items[i].xMax += width;

            items[i].yMin += yMargin;
            items[i].yMax += yMargin;
        }
    }

    /// <summary>
    /// Shifts rects 1 and up from layout space (x around 0, y from 0) onto the panel by half the
    /// screen width and the panel's lower y. Index 0 is skipped because it is already absolute.
    /// Rect is a struct, so the array elements change in place and the same array is returned.
    /// </summary>
    Rect[] AlignBot(Rect[] items) {
        float width = Mathf.Floor(UIManager.Width / 2);
        float bottomMargin = backgroundArea.yMin;
        

        for (int i = 1; i < items.Length; i++) {
            items[i].xMin += width;
            items[i].xMax += width;

            items[i].yMin += bottomMargin;
            items[i].yMax += bottomMargin;
        }
        return items;
    }

    /// <summary>
    /// Applies the same shift as the array version to a single rect.
    /// </summary>
    void AlignBot(ref Rect item) {
        float width = Mathf.Floor(UIManager.Width / 2);
        float bottomMargin = backgroundArea.yMin;


        item.xMin += width;
        item.xMax += width;

        item.yMin += bottomMargin;
        item.yMax += bottomMargin;
    }

    public void FocusOnButton(int index) {
    }

    /// <summary>
    /// Draws a full inner-width strip, one unit thick, centred on yPos. Margins are recomputed with
    /// the same formula as Initialize.
    /// </summary>
    private void DrawVerticalLine(float yPos) {
        float innerWidth = Mathf.Floor(backgroundArea.width * 0.925f);
        float leftMargin = Mathf.Floor(backgroundArea.xMin + (backgroundArea.width- innerWidth) / 2f);

        DrawLine(new Vector3(leftMargin, yPos - UIManager.UnitSize/2), innerWidth, UIManager.UnitSize);
    }

    /// <summary>
    /// Stretches the collapsed WhiteTexture over the rect, giving a solid block in TextColor.
    /// </summary>
    private void DrawLine(Vector3 pos, float width, float height) {
        DrawTexture(WhiteTexture, new Rect(pos.x, pos.y, width, height), TextColor);
    }

    private void DrawText(Vector3 position, UIFont.Character[] text, int textLength) {
        DrawText(position, text, textLength, TextColor, 1f);
    }

    private void DrawText(Vector3 position, UIFont.Character[] text, int textLength, Color32 textColor, float scale) {
        font.Draw(position, new Vector3(1f * scale, 0), new Vector3(0, 1f * scale), text, textLength, textColor);
    }

    private void DrawText(Vector3 position, string name) {
        DrawText(position, name, TextColor);
    }
    private void DrawText(Vector3 position, string name, Color32 color) {
        DrawText(position, name, color, 1f);
    }
    /// <summary>
    /// Encodes into a buffer sized to the string length and draws only the number of characters
    /// Encode reports.
    /// </summary>
    private void DrawText(Vector3 position, string name, Color32 color, float scale) {
        UIFont.Character[] buffer = new UIFont.Character[name.Length];
        int length = font.Encode(name, buffer);
        DrawText(position, buffer, length, color, scale);
    }

    private void DrawScaledText(Vector3 pos, string name, float targetWidth) {
        DrawScaledText(pos, name, targetWidth, TextColor);
    }


    /// <summary>
    /// Shrinks text that would not fit targetWidth, drawing it from pos without moving the start
    /// point.
    /// </summary>
    private void DrawScaledText(Vector3 pos, string name, float targetWidth, Color32 color, float scale = 1f) {
        UIFont.Character[] buffer = new UIFont.Character[name.Length];
        int length = font.Encode(name, buffer);
        DrawScaledText(pos, targetWidth, buffer, length, color, scale);
    }

    //If the first specified is larger than the second, then scale to targetWidth
    private void DrawScaledText(Vector3 position, float targetWidth, UIFont.Character[] buffer, int length, Color32 textColor, float scale) {

        Rect bounds = font.Measure(buffer, length);
        bounds.position = position;

        // Text narrower than the target keeps scale 1. Example: measured width 200 and target 100
        // give 0.5, so the text is drawn at half size.
        float screenScaling = bounds.width < targetWidth ? 1 : (targetWidth / bounds.width);
        scale *= screenScaling;
        float factor = 1 - screenScaling;

        // Compensate the text being too small or tooo big
        int offset = (int)(bounds.width * factor / 2);
        int offsetY = (int)(bounds.height * factor / 2);
        RectOffset resolver = new RectOffset(offset, offset, offsetY, offsetY);
        bounds = resolver.Remove(bounds);

        font.Draw(position,
                  new Vector3(scale, 0, 0),
                  new Vector3(0, scale, 0),
                  buffer, length, textColor);
    }

    private void DrawTextCentered(Vector3 position, string name, float width) {
        DrawTextCentered(position, name, width, TextColor, 1f);
    }


    /// <summary>
    /// Shifts x by half the unused width, divided by scale, and floors it to a whole unit. Example:
    /// width 100, text 60, scale 1 moves x right by 20.
    /// </summary>
    private void DrawTextCentered(Vector3 position, string name, float width, Color32 textColor, float scale) {
        UIFont.Character[] buffer = new UIFont.Character[name.Length];
        int length = font.Encode(name, buffer);
        Rect bounds = font.Measure(buffer, length);
        float diff = (width - (bounds.xMax - bounds.xMin)) / 2;
        position.x = Mathf.Floor(position.x + (diff/scale));
        DrawText(position, buffer, length, textColor, scale);
    }

    /// <summary>
    /// Draws at the texture's own size, always tinted with GuiColor.
    /// </summary>
    private void DrawTexture(Vector3 position, UITexture texture) {
        UIManager ui = UIManager.Instance();
        ui.DrawQuad(texture.Atlas,
                    /* pos   */ position,
                    /* right */ new Vector3(texture.Width, 0),
                    /* up    */ new Vector3(0, texture.Height),
                    /* uv    */ texture.Rectangle,
                    /* color */ GuiColor);
    }

    /// <summary>
    /// Stretches the texture over the given bounds in the given colour.
    /// </summary>
    public void DrawTexture(UITexture texture, Rect bounds, Color32 color) {
        UIManager ui = UIManager.Instance();
        ui.DrawQuad(texture.Atlas,
                    /* pos   */ new Vector3(bounds.xMin, bounds.yMin),
                    /* right */ new Vector3(bounds.width, 0, 0),
                    /* up    */ new Vector3(0, bounds.height, 0),
                    /* uv    */ texture.Rectangle,
                    /* color */ color);
    }
    /// <summary>
    /// Draws a half-transparent black box and four red frame quads, sized from TextOptionWidth
    /// horizontally and from items[5] to items[0] vertically.
    /// </summary>
    private void DrawBackground() { 
        int unitSize = UIManager.UnitSize;
        float margin = 16 * unitSize;
        float marginSmall = 12 * unitSize;
        float frame = 1f * unitSize;

        // The box is symmetric about x = 0 and moved to screen centre below. Its y values come
        // from items, which are already on screen.
        float xStart = -TextOptionWidth - margin;
        float xEnd = -xStart;
        float yStart = items[5].yMin - marginSmall;
        float yEnd = items[0].yMax + marginSmall;

        float width = xEnd - xStart;
        float height = yEnd - yStart;

        // Move
        xStart += UIManager.Width/2;
        xEnd += UIManager.Width / 2;

        Color32 color = UIColor.Black;
        color.a = (byte)(GuiColor.a / 2);

        UIManager ui = UIManager.Instance();
        ui.DrawQuad(WhiteTexture.Atlas,
                    /* pos   */ new Vector3(xStart, yStart),
                    /* right */ new Vector3(width, 0),
                    /* up    */ new Vector3(0, height),
                    /* uv    */ WhiteTexture.Rectangle,
                    /* color */ color);

        color = UIColor.Red;
        color.a = GuiColor.a;
        ui.DrawQuad(WhiteTexture.Atlas,
                    /* pos   */ new Vector3(xStart + frame / 2, yStart),
                    /* right */ new Vector3(width, 0),
                    /* up    */ new Vector3(0, frame),
                    /* uv    */ WhiteTexture.Rectangle,
                    /* color */ color);

        ui.DrawQuad(WhiteTexture.Atlas,
                    /* pos   */ new Vector3(xStart + frame / 2, yEnd),
                    /* right */ new Vector3(width, 0),
                    /* up    */ new Vector3(0, frame),
                    /* uv    */ WhiteTexture.Rectangle,
                    /* color */ color);

        ui.DrawQuad(WhiteTexture.Atlas,
                    /* pos   */ new Vector3(xStart, yStart + frame / 2),
                    /* right */ new Vector3(frame, 0),
                    /* up    */ new Vector3(0, height),
                    /* uv    */ WhiteTexture.Rectangle,
                    /* color */ color);

        ui.DrawQuad(WhiteTexture.Atlas,
            /* pos   */ new Vector3(xEnd, yStart + frame / 2),
            /* right */ new Vector3(frame, 0),
            /* up    */ new Vector3(0, height),
            /* uv    */ WhiteTexture.Rectangle,
            /* color */ color);
    }

    /// <summary>
    /// Draws the panel texture over backgroundArea, tinted GuiColor.
    /// </summary>
    private void DrawBackground2()
    {
        UIManager ui = UIManager.Instance();
        ui.DrawQuad(Background.Atlas,
            /* pos   */ new Vector3(backgroundArea.xMin, backgroundArea.yMin),
            /* right */ new Vector3(backgroundArea.width, 0, 0),
            /* up    */ new Vector3(0, backgroundArea.height, 0),
            /* uv    */ Background.Rectangle,
            /* color */ GuiColor);
    }


    /// <summary>
    /// Treats position as the button's centre. It draws the texture, fits the text to 65% of the
    /// width, and returns the axis-aligned bounds of the rotated quad.
    /// </summary>
    public Rect DrawRotatedButton(UITexture texture, Vector3 position, Vector3 textOffset, float width, float height, float textSize, float rotation, string text, Color32 buttonColor, Color32 textColor) {
        DrawTexture(texture, position, width, height, rotation, buttonColor);
        DrawRotatedScaledText(position, textOffset, rotation, textSize, text, textColor, width*0.65f);

        return GetRotatedBound(position, width, height, rotation);
    }

    /// <summary>
    /// Position is the centre. Right and up are unit vectors rotated by −rotation, scaled to half
    /// the size, then used to find the corner. At rotation 0 the quad starts at (x − w/2, y − h/2)
    /// with size w × h.
    /// </summary>
    public void DrawTexture(UITexture texture, Vector3 position, float width, float height, float rotation, Color32 color) {
        Vector3 center = new Vector3(width / 2, height / 2);

        Vector3 right = new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation));
        Vector3 up = new Vector3(-right.y, right.x);

        right *= center.x;
        up *= center.y;
        position += -right -up;

        UIManager ui = UIManager.Instance();
        ui.DrawQuad(texture.Atlas,
                    /* pos   */ position,
                    /* right */ right*2,
                    /* up    */ up*2,
                    /* uv    */ texture.Rectangle,
                    /* color */ color);
    }

    /// <summary>
    /// Starts from a zero-size rect at the centre and widens it to contain all four corners. The
    /// centre lies inside the quad, so starting there does not enlarge the result. Example: 100×40
    /// at (200, 100) with rotation 0 gives (150, 80) to (250, 120).
    /// </summary>
    public Rect GetRotatedBound(Vector3 position, float width, float height, float rotation) {

        Vector3 center = new Vector3(width / 2, height / 2);

        Vector3 right = new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation));
        Vector3 up = new Vector3(-right.y, right.x);

        right *= center.x;
        up *= center.y;

        // Generate an AABB based on position, width, height, and rotation
        Vector3 boundPos = position;
        Rect bounds = new Rect(boundPos.x, boundPos.y, 0f, 0f);


        position += -right - up;
        Vector3[] points = new Vector3[4];
        points[0] = new Vector3(position.x, position.y);
        points[1] = new Vector3(position.x + right.x * 2 + up.x * 2, position.y + right.y * 2 + up.y * 2);
        points[2] = new Vector3(position.x + up.x * 2, position.y + up.y * 2);
        points[3] = new Vector3(position.x + right.x * 2, position.y + right.y * 2);

        // Iterate through each point of the quad, set AABB bounds accordingly (if any given point is beyond, grow bnonding box to fit)
        for (int i = 0; i < 4; i++) {
            bounds.xMin = bounds.xMin < points[i].x ? bounds.xMin : points[i].x;
            bounds.yMin = bounds.yMin < points[i].y ? bounds.yMin : points[i].y;
            bounds.xMax = bounds.xMax > points[i].x ? bounds.xMax : points[i].x;
            bounds.yMax = bounds.yMax > points[i].y ? bounds.yMax : points[i].y;
        }

        return bounds;
    }

    public void DrawRotatedText(Vector3 position, Vector3 offset, float rotation, float fontSize, string text, Color32 color) {
        string capitalized = text.ToUpper();
        UIFont.Character[] buffer = new UIFont.Character[capitalized.Length];
        int length = font.Encode(capitalized, buffer);
        Rect bounds = font.Measure(buffer, length);

        // Rotates half the measured text size by the angle so the text's centre lands on position.
        // At rotation 0 with zero offset this is (w/2 × fontSize, h/2 × fontSize).
        Vector3 offsetFix = new Vector3((float)((Mathf.Cos(rotation) * (bounds.width / 2) * (fontSize - offset.x)) - ((Mathf.Sin(-rotation) * (bounds.height / 2) * (fontSize - offset.y)))),
                                             (float)((-Mathf.Sin(rotation) * (bounds.width / 2) * (fontSize - offset.x)) + ((Mathf.Cos(-rotation) * (bounds.height / 2) * (fontSize - offset.y)))));

        font.Draw(position - offsetFix,
            new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation)) * fontSize,
            new Vector3(-Mathf.Sin(-rotation), Mathf.Cos(-rotation)) * fontSize,
            buffer, length, color);
    }

    /// <summary>
    /// Like DrawRotatedText but shrinks the glyph axes when the scaled text is wider than
    /// areaWidth. Example: width 200 at fontSize 1.25 is 250; with areaWidth 130 the scaling is
    /// 0.52.
    /// </summary>
    public void DrawRotatedScaledText(Vector3 position, Vector3 offset, float rotation, float fontSize, string text, Color32 color, float areaWidth) {

        string capitalized = text.ToUpper();
        UIFont.Character[] buffer = new UIFont.Character[capitalized.Length];
        int length = font.Encode(capitalized, buffer);
        Rect bounds = font.Measure(buffer, length);

        float screenScaling = bounds.width * fontSize < areaWidth ? 1 : (areaWidth / (bounds.width * fontSize));
        float factor = 1 - screenScaling;
        // Compensate the text being too small or tooo big
        int offs = (int)(bounds.width * factor / 2);
        int offsY = (int)(bounds.height * factor / 2);
        RectOffset resolver = new RectOffset(offs, offs, offsY, offsY);
        bounds = resolver.Remove(bounds);

        Vector3 offsetFix = new Vector3((float)((Mathf.Cos(rotation) * (bounds.width / 2) * (fontSize - offset.x)) - ((Mathf.Sin(-rotation) * (bounds.height / 2) * (fontSize - offset.y)))),
                                     (float)((-Mathf.Sin(rotation) * (bounds.width / 2) * (fontSize - offset.x)) + ((Mathf.Cos(-rotation) * (bounds.height / 2) * (fontSize - offset.y)))));

        // Reduces the vertical centring by the same fraction the text was shrunk, so shrunk text
        // is not pushed as far down.
        offsetFix.y -= factor * offsetFix.y;

        Vector3 right = new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation)) * fontSize * screenScaling;
        Vector3 up = new Vector3(-Mathf.Sin(-rotation), Mathf.Cos(-rotation)) * fontSize * screenScaling;

        font.Draw(position - offsetFix,
            right, up,
            buffer, length, color);
    }
    #endregion
}
