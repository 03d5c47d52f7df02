/*
 * Base behaviour for game screens, each a state machine over Disabled, AnimateIn, Active and
 * AnimateOut. SetActive drives the state and Update steps it, reading input only while Active and
 * advancing the fade value otherwise. Awake runs InitializeScreen and then applies StartState
 * through SetActive, and reactivating a disabled screen runs InitializeScreen again through
 * ScreenWillAppear. Back input returns to parent, or once to a temporary parent, unless a
 * GenericPopup, ItemSale or RewardDialog is shown. The rest are drawing helpers that measure text
 * with activeFont and place quads and glyphs through UIManager, including rotated buttons and
 * anchored, width-fitted text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base class for all screens which might be shown throughout the game.
/// </summary>
[AddComponentMenu("Scripts/GUI/Screens/Base")]
public class GuiScreen : MonoBehaviour
{
	#region CONSTANT VALUES
	
	// Speed of fading in/out animations.
	public const float AnimationSpeed = 1.0f;

	// Minimum value of fading in/out animation.
	public const float MinAnimationValue = 0.0f;

	// Maximum value of fading in/out animation.
	public const float MaxAnimationValue = 1.0f;

	#endregion

	#region MEMBERS

	// Default font which is used to draw screen.
	public UIFont Font;

    /// <summary>
    /// Font used to measure and draw text; most text helpers fall back to Font when it is null.
    /// </summary>
    protected UIFont activeFont;

    public UITexture WhiteTexture;

    public UITexture IndicatorTexture;

	// Screen which we will got after this one is hidden.
	public GuiScreen parent;

    /// <summary>
    /// One-shot override of parent for the next GoBack, cleared once used.
    /// </summary>
    private GuiScreen tempParent;

    /// <summary>
    /// Shared by all screens; GenericPopup holds it false while one of its popups is shown and sets
    /// it true when a popup is hidden or the queue is cleared.
    /// </summary>
    static public bool canHideSliderMenu = true;

    // Displayed GUI state.
    public GUIState guiState;

    // State which the screen takes when it's initialized.
    public GUIState StartState = GUIState.Disabled;

	// Animation value.
	private float animationValue = 0.0f;

	// GUI Navigator is responsible for handling all user input.
	protected GUINavigator navigator;

	// Called when screen is activated.
	public EventSender onScreenActivate = null;

	#endregion

    /// <summary>
    /// Rect drawn by DrawBounds in HandleInput while shouldDrawBounds is on; subclasses update it
    /// through SetActiveBounds.
    /// </summary>
    private Rect activeBounds = new Rect();

    private bool shouldDrawBounds = false;

    // GUI layer which GUIScreens are drawn to.
    public static int GUILayer = 13;

    /// <summary>
    /// True only while Awake runs InitializeScreen, so an override can tell the first setup apart
    /// from the re-run made by ScreenWillAppear.
    /// </summary>
    private bool firstInitialize = false;

    #region CONST COLOR
    private static readonly Color32 White = new Color32(255, 255, 255, 255);
    /// <summary>
    /// White at half alpha; the default colour of the DrawText, DrawTextCentered and
    /// DrawTextAligned overloads that take no colour.
    /// </summary>
    private static readonly Color32 TextColor = new Color32(255, 255, 255, 128);
    #endregion

	#region PROPERTIES

	/// <summary>
	/// Gets the current GUI state.
	/// </summary>
	public GUIState CurrentGUIState { get { return guiState; } }
	
	/// <summary>
	/// Gets the animation value.
	/// </summary>
	public float AnimationValue { get { return animationValue; } }

    public bool FirstInitialize { get { return firstInitialize; } }

    /// <summary>
    /// Set by SetUpperAnchorTextOffset before each aligned draw; used only by the upper anchors in
    /// Anchor.
    /// </summary>
    private float upperAnchorTextoffset;
	
	#endregion

    /// <summary>
    /// The next GoBack activates this screen instead of parent, once.
    /// </summary>
    public void SetTempParent(GuiScreen screen)
    {
        tempParent = screen;
    }

	/// <summary>
	/// Called when screen is created or it's activated.
	/// </summary>
	protected virtual void InitializeScreen()
	{
		Screen.lockCursor = false;
        activeFont = Font;
		navigator = GUINavigator.Instance;
		// Placeholder only; every SetActive call sets the value again.
		animationValue = -1;
		guiState = StartState;

        // Collapses the rectangle to zero size at its old centre; later runs add half of zero, so
        // repeated initialization leaves it at that centre.
        if (WhiteTexture != null)
        {
            WhiteTexture.Rectangle.x += WhiteTexture.Rectangle.width/2;
            WhiteTexture.Rectangle.y += WhiteTexture.Rectangle.height / 2;
            WhiteTexture.Rectangle.width = 0;
            WhiteTexture.Rectangle.height = 0;
        }
	}
	
	/// <summary>
	/// Unity's callback function called after object is created.
	/// </summary>
	void Awake()
	{
        firstInitialize = true;
		InitializeScreen();
        firstInitialize = false;

		// guiState now equals StartState, so each start state is turned into the matching
		// SetActive call.
		switch(guiState)
		{
		case GUIState.Active:
			SetActive(true, false);
			break;
		case GUIState.Disabled:
			SetActive(false, false);
			break;
		case GUIState.AnimateIn:
			SetActive(true, true);
			break;
		case GUIState.AnimateOut:
			SetActive(false, true);
			break;
		}
	}

    protected int screenIndex = -1;

	/// <summary>
	/// Unity's callback function called in every frame.
	/// </summary>
	protected virtual void Update()
	{
		// A subclass that draws and then calls this last, as GenericPopup does, has its input
		// handled after drawing in the same frame.
		switch(guiState)
		{
		case GUIState.Active:
			HandleInput();
			break;
		case GUIState.AnimateIn:
		case GUIState.AnimateOut:
			UpdateAnimation();
			break;
		case GUIState.Disabled:
			//nothing to do
			break;
		}
	}
	
	/// <summary>
	/// Handles user input events.
	/// </summary>
	/// <returns>True if the input was handled properly, otherwise false.</returns>
	protected virtual bool HandleInput()
	{
		bool goBack = false;
		bool navLeft = false, navRight = false, navUp = false, navDown = false, confirm = false;
		// Only goBack is used in this base version; the other flags are filled but ignored.
		GUINavigator.GetInput(ref goBack, ref navLeft, ref navRight, ref navUp, ref navDown, ref confirm);

        if (shouldDrawBounds)
            DrawBounds(activeBounds, UIColor.Red);

        // While any of the three dialogs is shown, back input is ignored and false is returned.
        bool shownPopup = false;
        if (GenericPopup.Instance != null)
            shownPopup = GenericPopup.Instance.IsShown();
        if (ItemSale.Instance != null)
            shownPopup |= ItemSale.Instance.IsShown();
        if(RewardDialog.Instance != null)
            shownPopup |= RewardDialog.Instance.IsShown();
        if (shownPopup)
        {
            return false;
        }

		if(goBack)
		{
			// A successful return to the parent yields false; true means there was no parent to go
			// back to.
			return !GoBack();
		}
		return true;
	}

    public void ForceGoBack(){    GoBack();   }
	
	/// <summary>
	/// Goes back to a parent screen.
	/// </summary>
	/// <returns>True if we could go back, otherwise false.</returns>
	protected virtual bool GoBack()
	{
		if(parent != null)
		{
			// Fades this screen out, then fades in tempParent when it is set, otherwise parent.
			SetActive(false);
            if (tempParent != null)
            {
                tempParent.SetActive(true);
                tempParent = null;
            }
            else
            {
                parent.SetActive(true);
            }
			return true;
		}
		return false;
	}

    /// <summary>
    /// The default argument of SetActive makes this hide animated.
    /// </summary>
    protected virtual void StackHide()
    {
        SetActive(false);
    }

    protected virtual void ScreenWillAppear()
    {
        InitializeScreen();
    }

	/// <summary>
	/// Sets the active state of a screen.
	/// </summary>
	/// <param name="activate">Should the screen be active or inactive?</param>
	/// <param name="animated">Should we use animation to change the screen state?</param>
    public virtual void SetActive(bool activate, bool animated = true, System.Collections.Hashtable data = null) 
	{
        // Overwritten on every call, so the data lasts only until the next SetActive, which clears
        // it unless data is passed again.
        launchParams = data;
        // Only the change from Disabled to active re-runs InitializeScreen; the guiState it resets
        // is replaced by the branch below.
        if (guiState == GUIState.Disabled && activate)
        {
            ScreenWillAppear();
        }

		if(animated)
		{
			guiState = activate ? GUIState.AnimateIn : GUIState.AnimateOut;
			// The screen stays enabled during a fade-out too, so Unity keeps calling Update until
			// UpdateAnimation ends the fade.
			enabled = true;
			animationValue = activate ? MinAnimationValue : MaxAnimationValue;
			// The first step is taken at once, so the value moves off its start within this call.
			UpdateAnimation();
		}
		else
		{
			guiState = activate ? GUIState.Active : GUIState.Disabled;
			// Without animation, a hidden screen is disabled, which stops Unity from calling its
			// Update.
			enabled = activate;
			animationValue = activate ? MaxAnimationValue : MinAnimationValue;
		}

        // Only animated activation raises onScreenActivate.
        if (activate && animated)
            onScreenActivate.Call(this);
	}

    protected System.Collections.Hashtable launchParams = null;

	/// <summary>
	/// Updates the fade in fade out animation.
	/// </summary>
	protected virtual void UpdateAnimation()
	{
		// The fade lasts 1/AnimationSpeed seconds, which is 1 s at speed 1.0.
		// Real time, so a dialog shown over the paused game (time scale 0) still comes up.
		float factor = guiState == GUIState.AnimateIn ? 1.0f : -1.0f;
		animationValue += Time.unscaledDeltaTime * AnimationSpeed * factor;
		
		// Leaving the range ends the fade through an immediate SetActive: below 0 disables the
		// screen and above 1 makes it Active; at exactly 1.0 it keeps animating one more frame.
		if(animationValue < MinAnimationValue)
		{
			SetActive(false, false);
		}
		else if(animationValue > MaxAnimationValue)
		{
			SetActive(true, false);
		}
	}

	private void SetUpperAnchorTextOffset()
	{

		UIFont font = activeFont;
		UIFont.Character[] characters = new UIFont.Character[1];
		int count = font.Encode("A", characters);
		Rect measure = font.Measure(characters, count);
		// Example: an 'A' 16 units high gives an offset of 20.
		upperAnchorTextoffset = measure.height * 1.25f;
	}
	
	/// <summary>
	/// Draws the texture at the given position.
	/// </summary>
	/// <param name="texture">The texture.</param>
	/// <param name="position">Position.</param>
	public void DrawTexture(UITexture texture, Vector3 position)
	{
		DrawTexture(texture, position, White);
	}
	
	/// <summary>
	/// Draws the texture at the given position with a specified color.
	/// </summary>
	/// <param name="texture">The texture.</param>
	/// <param name="position">Position.</param>
	/// <param name="color">Color.</param>
	public void DrawTexture(UITexture texture, Vector3 position, Color32 color)
	{
		UIManager ui = UIManager.Instance();
		// Drawn at the texture's own size, with one corner at position and edges along +x and +y.
		ui.DrawQuad(texture.Atlas, position,
			new Vector3((float) texture.Width, 0, 0),
			new Vector3(0, (float) texture.Height, 0),
			texture.Rectangle, color);
	}

    public void DrawTexture(UITexture texture, Rect bounds){ DrawTexture(texture,bounds, GuiScreen.White); }
    public void DrawTexture(UITexture texture, Rect bounds, Color32 color)
    {
        UIManager ui = UIManager.Instance();
        // Stretches the texture over bounds, starting at its xMin, yMin corner.
        ui.DrawQuad(
        texture.Atlas,
        new Vector3(bounds.xMin,bounds.yMin),
        new Vector3(bounds.width, 0, 0),
        new Vector3(0, bounds.height, 0),
        texture.Rectangle, color);
    }
	
	/// <summary>
	/// position is the button centre; the label may span 75% of the width, and the returned Rect is
	/// the axis-aligned box around the rotated button.
	/// </summary>
	public Rect DrawRotatedButton(UITexture texture, Vector3 position, Vector3 textOffset, 
		float width, float height, float textSize, float rotation, string text, Color32 buttonColor, Color32 textColor)
	{
		DrawTexture(texture, position, width, height, rotation, buttonColor);
		DrawRotatedScaledText(position, textOffset, rotation, textSize, text, textColor, width * 0.75f);
		return GetRotatedBound(position, width, height, rotation);
	}
	
	public void DrawTexture(UITexture texture, Vector3 position, float width, float height, float rotation,  Color32 color)
	{
		Vector3 widthHeight = new Vector3(width / 2, height / 2);
		
		// The axes turn by -rotation, and the centre is moved back by half of each axis to the
		// quad's origin; rotation 0 and 100 by 40 at (200, 100) give origin (150, 80) and axes
		// (100, 0) and (0, 40).
		Vector3 xVec = new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation));
	    Vector3 yVec = new Vector3(-xVec.y, xVec.x);
		
		xVec *= widthHeight.x;
		yVec *= widthHeight.y;
		
		position += -xVec - yVec;
		
		UIManager ui = UIManager.Instance();
		ui.DrawQuad(texture.Atlas, position,
			xVec * 2, yVec * 2, texture.Rectangle, color);
	}
	
	public Rect GetRotatedBound(Vector3 position, float width, float height, float rotation)
	{
		Vector3 widthHeight = new Vector3(width / 2, height / 2);
		
		Vector3 xVec = new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation));
	    Vector3 yVec = new Vector3(-xVec.y, xVec.x);
		
		xVec *= widthHeight.x;
		yVec *= widthHeight.y;
		
		Vector3 center = position;
		
		// The box starts as a zero-size rect at the centre, which lies inside the quad, so growing
		// it by the four corners gives their bounding box; 100 by 40 at (200, 100) rotated by π/2
		// gives x 180 to 220 and y 50 to 150.
		Rect bounds = new Rect(center.x, center.y, 0, 0);
		
		position += -xVec - yVec;
		Vector3[] corners = new Vector3[4];
		corners[0] = new Vector3(position.x, position.y);
		corners[1] = new Vector3(position.x + xVec.x * 2 + yVec.x * 2, position.y + xVec.y * 2 + yVec.y * 2);
		corners[2] = new Vector3(position.x + yVec.x * 2, position.y + yVec.y * 2);
		corners[3] = new Vector3(position.x + xVec.x * 2, position.y + xVec.y * 2);
		
		for (int i = 0; i < 4; i++)
		{
			bounds.xMin = bounds.xMin < corners[i].x ? bounds.xMin :  corners[i].x; 
			bounds.yMin = bounds.yMin < corners[i].y ? bounds.yMin :  corners[i].y; 
			
			bounds.xMax = bounds.xMax > corners[i].x ? bounds.xMax :  corners[i].x; 
			bounds.yMax = bounds.yMax > corners[i].y ? bounds.yMax :  corners[i].y; 
			
		}
		
		return bounds;
	}
	
	public void DrawRotatedText(Vector3 position, Vector3 offset, float rotation, float fontSize, string text, Color32 color)
	{
		// Upper-cased before encoding; the buffer holds one slot per character.
		string tempText = text.ToUpper();
		UIFont.Character[] ret = new UIFont.Character[tempText.Length];
        int count = activeFont.Encode(tempText, ret);
        Rect textRect = activeFont.Measure(ret, count);

		// Shifts back by half the measured size times fontSize minus the offset, rotated like the
		// text; at rotation 0, a zero offset centres the text on position and offset.x equal to
		// fontSize puts its origin there.
		Vector3 tempOffset = new Vector3(
			Mathf.Cos(rotation) * (textRect.width / 2) * (fontSize - offset.x) - 
			Mathf.Sin(-rotation) * (textRect.height / 2) * (fontSize - offset.y), 
			-Mathf.Sin(rotation) * (textRect.width / 2) * (fontSize - offset.x) + 
			Mathf.Cos(-rotation) * (textRect.height / 2) * (fontSize - offset.y));
		
		Font.Draw(position - tempOffset, new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation)) * fontSize,
			new Vector3(-Mathf.Sin(-rotation), Mathf.Cos(-rotation)) * fontSize, ret, count, color);
	}
	
	public void DrawRotatedScaledText(Vector3 position, Vector3 offset, float rotation, 
                float fontSize, string text, Color32 color, float areaWidth)
	{
		string tempText = text.ToUpper();
		UIFont.Character[] ret = new UIFont.Character[tempText.Length];
        int count = activeFont.Encode(tempText, ret);
        Rect textRect = activeFont.Measure(ret, count);
		
		// Example: text 80 wide at fontSize 1.5 spans 120 against an areaWidth of 90, so
		// targetScale is 0.75; the rect loses 10 per side to 60 wide, so the x shift of 60/2 × 1.5
		// = 45 still centres the 90-wide result.
		float targetScale = textRect.width * fontSize < (areaWidth) ? 1 : (areaWidth) / (textRect.width * fontSize);
		
		float diff = 1 - targetScale;
		int pixelWidthDiff = (int) (textRect.width * diff * 0.5f);
		int pixelHeightDiff = (int) (textRect.height * diff * 0.5f);
		
		RectOffset offsetRect = new RectOffset(pixelWidthDiff, pixelWidthDiff, pixelHeightDiff, pixelHeightDiff);
		
		textRect = offsetRect.Remove(textRect);
		
		Vector3 tempOffset = new Vector3(
			Mathf.Cos(rotation) * (textRect.width / 2) * (fontSize - offset.x) - 
			Mathf.Sin(-rotation) * (textRect.height / 2) * (fontSize - offset.y), 
			-Mathf.Sin(rotation) * (textRect.width / 2) * (fontSize - offset.x) + 
			Mathf.Cos(-rotation) * (textRect.height / 2) * (fontSize - offset.y));
		
		// The vertical shift is reduced by the same fraction as the scale.
		tempOffset.y -= (diff) * tempOffset.y;
		
		Vector3 wVec = new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation)) * fontSize * targetScale;
		Vector3 hVec = new Vector3(-Mathf.Sin(-rotation), Mathf.Cos(-rotation)) * fontSize * targetScale;

		Font.Draw(position - tempOffset, wVec, hVec, ret, count, color);
	}
	
	/// <summary>
	/// Draws the text at the given position.
	/// </summary>
	/// <param name="position">Position.</param>
	/// <param name="text">Text.</param>
	public void DrawText(Vector3 position, string text)
	{
		DrawText(position, text, TextColor);
	}
	
	/// <summary>
	/// Draws the text at the given position with a specified color.
	/// </summary>
	/// <param name="position">Position.</param>
	/// <param name="text">Text.</param>
	/// <param name="color">Color.</param>
	public void DrawText(Vector3 position, string text, Color32 color)
	{
		UIFont.Character[] ret = new UIFont.Character[text.Length];
        if (activeFont == null)
            activeFont = Font;
		int count = activeFont.Encode(text, ret);
        activeFont.Draw(position, new Vector3(1, 0, 0), new Vector3(0, 1, 0), ret, count, color);
	}
	
	/// <summary>
	/// Draws the text centered in specified rect.
	/// </summary>
	/// <param name="position">Position.</param>
	/// <param name="text">Text.</param>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	public void DrawTextCentered(Vector3 position, string text, int width, int height)
	{
		DrawTextCentered(position, text, width, height, TextColor);
	}
	
	/// <summary>
	/// Draws the text centered in specified rect with a specified color.
	/// </summary>
	/// <param name="position">Position.</param>
	/// <param name="text">Text.</param>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="color">Color.</param>
	public void DrawTextCentered(Vector3 position, string text, int width, int height, Color32 color)
	{
        if (activeFont == null)
            activeFont = Font;
		// A comma is appended; it counts only in the height measure and is left out of the width
		// measure and of the drawn characters (count - 1).
		UIFont.Character[] ret = new UIFont.Character[text.Length + 1];
        int count = activeFont.Encode(text + ",", ret);

        Rect meassure = activeFont.Measure(ret, count - 1);
		// Example: width 200 and measured text 120 wide with xMin 2 give x += 38.
		position.x += Mathf.Floor((width - meassure.width)/2) - meassure.xMin;

        meassure = activeFont.Measure(ret, count);
		position.y += Mathf.Floor((height - meassure.height)/2); 

		activeFont.Draw(position, new Vector3(1, 0, 0), new Vector3(0, 1, 0), ret, count - 1, color);
	}
	
	/// <summary>
	/// Draws the text aligned to the anchor.
	/// </summary>
	/// <param name="position">Position.</param>
	/// <param name="text">Text.</param>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="anchor">Anchor.</param>
	public void DrawTextAligned(Vector3 position, string text, int width, int height, TextAnchor anchor)
	{
		DrawTextAligned(position, text, width, height, anchor, TextColor, 1.0f);
	}

    public Vector2 Anchor(TextAnchor anchor, Rect rectangle, Vector2 position, int width, int height, float scale)
    {
        // Lower-left, lower-centre and upper-left anchors fall through unchanged; x shifts
        // subtract the unscaled xMin, and the upper anchors use upperAnchorTextoffset regardless
        // of scale. Example: MiddleCenter, width 200, text 100 wide at scale 0.5 moves x by 75
        // minus xMin.
        if (anchor == TextAnchor.LowerRight)
        {
            position.x += Mathf.Floor(width - rectangle.width * scale) - rectangle.xMin;
        }
        else if (anchor == TextAnchor.MiddleCenter)
        {
            position.x += Mathf.Floor((width - rectangle.width * scale) / 2) - rectangle.xMin;
            position.y += Mathf.Floor((height - rectangle.height * scale) / 2);
        }
        else if (anchor == TextAnchor.MiddleLeft)
        {
            position.y += Mathf.Floor((height - rectangle.height * scale) / 2);
        }
        else if (anchor == TextAnchor.MiddleRight)
        {
            position.x += Mathf.Floor(width - rectangle.width * scale) - rectangle.xMin;
            position.y += Mathf.Floor((height - rectangle.height * scale) / 2);
        }
        else if (anchor == TextAnchor.UpperRight)
        {
            position.x += Mathf.Floor(width - rectangle.width * scale) - rectangle.xMin;
            position.y += Mathf.Floor(height - upperAnchorTextoffset);
        }
        else if (anchor == TextAnchor.UpperCenter)
        {
            position.x += Mathf.Floor((width - rectangle.width * scale) / 2) - rectangle.xMin;
            position.y += Mathf.Floor(height - upperAnchorTextoffset);
        }

        return position;
    }
	
	/// <summary>
	/// Draws the text aligned to the anchor with a specified color and scale.
	/// </summary>
	/// <param name="position">Position.</param>
	/// <param name="text">Text.</param>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="anchor">Anchor.</param>
	/// <param name="color">Color.</param>
	/// <param name="scale">Scale.</param>
	public void DrawTextAligned(Vector3 position, string text, int width, int height, TextAnchor anchor, Color32 color, float scale = 1.0f)
	{
		UIFont.Character[] ret = new UIFont.Character[text.Length];
        if (activeFont == null)
            activeFont = Font;

        // Recomputed on every call, since activeFont may have changed.
        SetUpperAnchorTextOffset();

        int count = activeFont.Encode(text, ret);
        Rect meassure = activeFont.Measure(ret, count);
        position = Anchor(anchor, meassure, position, width, height, scale);
		
		activeFont.Draw(position, new Vector3(scale, 0, 0), new Vector3(0, scale, 0), ret, count, color);
	}

    public void DrawScaledTextAligned(Vector3 position, string text, int width, int height, TextAnchor anchor, Color32 color, 
        float scale, float targetWidth, float overrideHeight = 0f){
        
        UIFont.Character[] ret = new UIFont.Character[text.Length];
        if (activeFont == null)
            activeFont = Font;

        SetUpperAnchorTextOffset();

        int count = activeFont.Encode(text, ret);
        Rect meassure = activeFont.Measure(ret, count);
        // A positive overrideHeight replaces the measured height, which only the vertical
        // anchoring uses.
        if (overrideHeight > 0f)
        {
            meassure.height = overrideHeight;
        }
        // The unscaled width is compared with targetWidth, then the caller's scale is multiplied;
        // text 400 wide, targetWidth 270 and scale 0.7 give 0.675 × 0.7 ≈ 0.47.
        float targetScale = meassure.width < (targetWidth) ? 
                1 : (targetWidth) / meassure.width ;
        
        scale *= targetScale;
        position = Anchor(anchor, meassure, position, width, height, scale);

        activeFont.Draw(position, new Vector3(scale, 0, 0), new Vector3(0, scale, 0), ret, count, color);
    }

	/// <summary>
	/// Plays sound.
	/// </summary>
	/// <param name="sound">Sound.</param>
	protected void PlaySound(AudioClip sound)
	{
		if(sound == null)
		{
			return;
		}
		
		// audio is Unity's legacy AudioSource shortcut; one is added on first use and reused
		// afterwards.
		if(audio == null)
		{
			gameObject.AddComponent<AudioSource>();
		}
		
		audio.clip = sound;
		audio.Play();
	}

    protected void PlaySound(AudioClip[] sounds)
    {
        if (sounds == null || sounds.Length == 0)
        {
            return;
        }

        // Random.Range with int bounds excludes the upper one, so any clip in the array can be
        // picked.
        int index = Random.Range(0, sounds.Length);
        AudioClip sound = sounds[index];
        this.PlaySound(sound);
    }
	
	protected void ShouldDrawBounds(bool drawBounds)
	{
		shouldDrawBounds = drawBounds;
	}
	
	protected void SetActiveBounds(Rect bounds)
	{
		activeBounds = bounds;
	}
	
	protected void DrawBounds(Rect target, Color32 drawColor)
	{
		// Half a unit is added only beyond the left and lower edges.
		float halfPixel = UIManager.UnitSize / 2;

		float xMax = target.xMax;
		float xMin = target.xMin - halfPixel;
		float yMin = target.yMin - halfPixel;
		float yMax = target.yMax;

		float height = yMax - yMin;
		// Each indicator is height/2.25 wide and straddles one side edge, the left one with a
		// negative width so its x axis runs leftward; height 45 gives width 20, spanning 10 either
		// side of the edge, raised by 20/45 × 6 ≈ 2.67.
		float xOffset = height / 2.25f;
	
		DrawTexture(IndicatorTexture, new Rect(xMin + (xOffset / 2), yMin + (xOffset / height) * 6, -xOffset, height), drawColor);
		DrawTexture(IndicatorTexture, new Rect(xMax - (xOffset / 2), yMin + (xOffset / height) * 6, xOffset, height), drawColor);
	}

    /// <summary>
    /// Wraps on spaces, taking the width of 'A' as the width of every character, so the row limit
    /// is a column count, not a measured width.
    /// </summary>
    public static List<string> LineBreakText(string text, float width, float scale, out float rowHeight, UIFont activeFont)
    {
        UIFont.Character[] ret = new UIFont.Character[1];
        int count = activeFont.Encode("A", ret);
        Rect textRect = activeFont.Measure(ret, count);
        rowHeight = textRect.height * scale;

        List<string> allRows = new List<string>();

        // Text whose estimated width fits is returned as a single row.
        if (textRect.width * scale * text.Length > width)
        {
            // Allows 10 columns beyond the estimate; width 100 and an 'A' 10 wide at scale 1 give
            // 20 columns.
            int guessMaxColumns = (int)(width / (textRect.width * scale)) + 10;
            string[] words = text.Split(' ');
            string row = string.Empty;
            int wordIndex = 0;
            while (wordIndex < words.Length)
            {
                // A word always goes on an empty row, even one longer than the limit, so each pass
                // either adds a word or closes a row and the loop ends.
                if (row.Length + words[wordIndex].Length + 1 <= guessMaxColumns || row == string.Empty)
                {
                    if (row == string.Empty)
                        row += words[wordIndex];
                    else
                        row = row + ' ' + words[wordIndex];
                    wordIndex++;
                }
                else
                {
                    allRows.Add(row);
                    row = string.Empty;
                }
            }
            // The last row is added after the loop, even when it holds a single word.
            allRows.Add(row);
        }
        else
        {
            allRows.Add(text);
        }


        return allRows;
    }

    public void SetScreenIndex(int index)
    {
        screenIndex = index;
    }
}
