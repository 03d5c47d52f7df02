/*
 * Shows a Facebook login prompt with a title, a streamed localized banner and two buttons (log in
 * and skip), and on initialization decides whether to show it or leave at once. InitializeScreen
 * loads the persisted counter, blocks data sync and warns when offline. It then builds the banner
 * and routes through GetExternalSceneAction and DeterminStart. Each Update advances the banner
 * download and, while drawDialog is set, lays out and draws the dialog. HandleInput sends the
 * login button into the Facebook callback chain, which ends in LoginCompleted or LoginFailed.
 * Leaving goes through ContinueFromScreen and GoBack, which re-enables sync when the base
 * navigation succeeds.
 */
using UnityEngine;
using System;
using System.Collections;
using Facebook;

public class FacebookScreen : GuiScreen
{
	/// <summary>
	/// Stored flag meaning the prompt has already been offered; FromStart shows the dialog only
	/// while it is false, and it is set whenever the dialog is shown and again on each login
	/// result.
	/// </summary>
	private const string SHOULD_HIDE_FBLOGIN = "FB_LOGIN_SKIPPING";
	private const string FacebookStreamImage = "facebook_banner";
	/// <summary>
	/// Keys for the persisted show counter and the UTC time string of its last change, both written
	/// together by SetShowCount.
	/// </summary>
	private const string STARTUP_COUNTER = "FACEBOOK_SHOW_COUNT";
	private const string LAST_MODIFICAION = "FACEBOOK_LAST_MODIFICATION";
	
	// Layout sizes
	private const int titleAreaHeight = 16;
	private const int buttonRowHeight = 20;
	private const int verticalMarginLeft = 15;
	private const int verticalMarginRight = 15;
	private const int horizontalMargin = 6;
	private const int BGoffsetHor = 3;
	private const int bannerBottomMargin = 8;
	
	public UITexture background;
	public UITexture genericButton;
	public UITexture blueButton;
	
	private UITexture banner;
	private string bannerText = string.Empty;
	private Vector2 backgroundPos;
	private Vector2 bannerPos;
	private Vector2 button1Pos;
	private Vector2 button2Pos;
	private Rect titleArea;
	private Rect bannerArea;
	private Rect bannerTextArea;
	private Rect buttonArea;
	/// <summary>
	/// Fetches the banner image; Update polls it every frame and OnDestroy destroys it.
	/// </summary>
	private StreamingTexture streamingTexture = new StreamingTexture();
	private string button1Text = string.Empty;
	private string button2Text = string.Empty;
	private string titleText = string.Empty;
	/// <summary>
	/// Time string of the last SetShowCount; when nothing is stored yet, InitializeScreen falls
	/// back to the current UTC time.
	/// </summary>
	public string lastModTime;

	public bool inputActive = true;
	private string bannerFilename;
	public int showCount;
	/// <summary>
	/// Focused button for key navigation: 0 is login and 1 is skip; HandleKeyInput flips it and
	/// GetActiveBounds turns it into the highlight rectangle.
	/// </summary>
	private int activeElement;
	/// <summary>
	/// Gates both Draw in Update and HandleInput, so a hidden dialog neither renders nor reacts to
	/// input.
	/// </summary>
	private bool drawDialog;
	
	Color32 guiColor = UIColor.White;
	Color32 TableColor = UIColor.Black;
	Color32 titleColor = new Color32(128,0,0,255);
	
	/// <summary>
	/// Set by SetAppearance so that the next Update without a finished download starts exactly one
	/// load.
	/// </summary>
	private bool pendingFileRequest;
	
	public static FacebookScreen Instance;
	
	/// <summary>
	/// Static, so the value from SetStart outlives the screen instance until a successful GoBack
	/// resets it; DeterminStart uses it to choose between FromMenu and FromStart.
	/// </summary>
	private static bool isFromMenu;
	
	enum InternetCheckState
	{
		Unknown,
		HasInternet,
		Offline,
	}
	
	/// <summary>
	/// Static across instances: the offline warning is queued only when the state changes into
	/// Offline, not each time the screen opens while still offline.
	/// </summary>
	static InternetCheckState lastState = InternetCheckState.Unknown;
	
	protected override void InitializeScreen()
	{
		Instance = this;
		showCount = PlayerPrefsUtility.GetIntValue(STARTUP_COUNTER, 0);
		lastModTime = PlayerPrefs.GetString(LAST_MODIFICAION, Unix.DateTimeToString(DateTime.UtcNow));
		// Sync stays blocked until GoBack succeeds, so it is off for as long as this screen is up.
		Zenlatec.Instance.CanSynchData = false;
		
		base.InitializeScreen();
		
		if(!Zenlatec.Instance.isInternetAvailable()) //There is no internet connection
		{
			if(lastState != InternetCheckState.Offline)
			{
				WarnOffline();
			}
			lastState = InternetCheckState.Offline;
		}
		else
		{
			lastState = InternetCheckState.HasInternet;
		}
		
		activeElement = 0;
		
		// The banner must exist before SetAppearance runs, because SetAppearance clears its atlas.
		banner = ScriptableObject.CreateInstance<UITexture>();
		banner.Rectangle = new Rect(0, 0, 1, 1);
		SetAppearance(MenuLocalized.Instance.Get(MenuLocalizedID.FB_Screen_Caption), string.Empty,
			MenuLocalized.Instance.Get(MenuLocalizedID.FB_Screen_Login),
			MenuLocalized.Instance.Get(MenuLocalizedID.FB_Screen_Skip),
			FacebookStreamImage);
		
		SetupGUI();
		
		// When ExternalScene has return data whose Action is not None, the prompt is skipped and
		// the screen leaves at once.
		var action = GetExternalSceneAction();
		if(action == ExternalScene.Action.None)
		{
			DeterminStart();
		}
		else
		{
			drawDialog = false;
			ContinueFromScreen();
		}
	}
	
	/// <summary>
	/// Queues a one-button localized popup, but only when Unity also reports the network as not
	/// reachable; isInternetAvailable returning false is not enough on its own.
	/// </summary>
	void WarnOffline()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			var popup = new GenericPopupContent(1);
			popup.caption = MenuLocalized.Instance.Get(MenuLocalizedID.InternetWarning_Caption).ToUpper();
			popup.message = MenuLocalized.Instance.Get(MenuLocalizedID.InternetWarning_Content).ToUpper();
			
			popup.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.Ok).ToUpper();
			popup.buttonsResponses[0] = (int)DialogResponse.Positive;
			
			GenericPopup.EnqueuePopupStatic(popup);
		}
	}
	
	void ContinueFromScreen()
	{
		GoBack();
	}
	
	void Start()
	{
	}

	/// <summary>
	/// Leaves at once when the device is offline. Otherwise a menu-initiated open always shows the
	/// dialog, and a startup open defers to the stored flag.
	/// </summary>
	void DeterminStart()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			drawDialog = false;
			ContinueFromScreen();
			return;
		}
		
		if(isFromMenu)
		{
			FromMenu();
		}
		else
		{
			FromStart();
		}
	}
	
	/// <summary>
	/// Shows the dialog only while the flag is unset and deactivates the parent while it is shown.
	/// The flag is then set whatever the outcome, so later startups go straight through
	/// ContinueFromScreen.
	/// </summary>
	void FromStart()
	{
		drawDialog = !PlayerPrefsUtility.GetBoolValue(SHOULD_HIDE_FBLOGIN, false);
		if(!drawDialog)
		{
			ContinueFromScreen();
		}
		else
		{
			if(parent)
			{
				parent.SetActive(false, true);
			}
		}
		
		PlayerPrefsUtility.SetBoolValue(SHOULD_HIDE_FBLOGIN, true);
	}

	/// <summary>
	/// Always shows the dialog, and saves the flag immediately so that a later startup does not
	/// prompt again.
	/// </summary>
	void FromMenu()
	{
		drawDialog = true;
		
		PlayerPrefsUtility.SetBoolValue(SHOULD_HIDE_FBLOGIN, true);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Writes the count and a fresh UTC timestamp to PlayerPrefs and saves at once, so both survive
	/// a restart.
	/// </summary>
	void SetShowCount(int count)
	{
		showCount = count;

		lastModTime = Unix.DateTimeToString(DateTime.UtcNow);

		PlayerPrefs.SetInt(STARTUP_COUNTER, showCount);
		PlayerPrefs.SetString(LAST_MODIFICAION, lastModTime);
		PlayerPrefs.Save ();
	}

	bool HasEnoughTimePassed()
	{
		try
		{
			DateTime previousTime = Unix.ToDateTime(lastModTime);
			DateTime Now = DateTime.UtcNow;
			return (previousTime.Date < Now.Date);
		}
		catch
		{
			return true;
		}
	}
	
	/// <summary>
	/// Offers to use the Facebook name for leaderboards when it differs from the current user name.
	/// The popup is only queued, so ContinueFromScreen runs right away, and the name changes later
	/// only if YES (Go) is chosen.
	/// </summary>
	void LoginCompleted()
	{
		PlayerPrefsUtility.SetBoolValue(SHOULD_HIDE_FBLOGIN, true);
		PlayerPrefs.Save();
		
		drawDialog = false;
		
		if (Zenlatec.UserName != ZenlatecFB.userName)
		{
			var popup = new GenericPopupContent(2);
			popup.buttonsText[0] = "YES";
			popup.buttonsResponses[0] = (int)DialogResponse.Go;
			popup.buttonsText[1] = "NO";
			popup.buttonsResponses[1] = (int)DialogResponse.Back;
			popup.caption = "FACEBOOK";
			popup.message = "DO YOU WANT TO USE YOUR FACEBOOK NAME FOR THE LEADERBOARDS?";
			popup.callback = (callbackResponse) =>
				{
					if(callbackResponse == (int)DialogResponse.Go)
					{
						Zenlatec.Instance.SetUserName(ZenlatecFB.userName);
					}
				};
			GenericPopup.Instance.EnqueuePopup(popup);
		}
		ContinueFromScreen();
	}
	
	/// <summary>
	/// Keeps the dialog up so the player can retry or skip. When the device is offline, where a
	/// retry cannot succeed, the screen leaves instead.
	/// </summary>
	void LoginFailed()
	{
		drawDialog = true;
		PlayerPrefsUtility.SetBoolValue(SHOULD_HIDE_FBLOGIN, true);
		PlayerPrefs.Save();

		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			drawDialog = false;
			ContinueFromScreen();
		}
	}
	
	/// <summary>
	/// Pre-increments, so a stored count of 3 becomes 4 both here and in PlayerPrefs, stamped with
	/// the current UTC time.
	/// </summary>
	public void SetStart(bool fromMenu)
	{
		isFromMenu = fromMenu;
		
		SetShowCount(++showCount);
	}
	
	/// <summary>
	/// The side effects apply only when the base navigation succeeds; on failure sync stays blocked
	/// and isFromMenu keeps its value.
	/// </summary>
	protected override bool GoBack()
	{
		if(base.GoBack())
		{
			isFromMenu = false;
			Zenlatec.Instance.CanSynchData = true;
			return true;
		}
		else
		{
			return false;
		}
	}
	
	
	/// <summary>
	/// The message is upper-cased and fitted to a width of buttonRowHeight units (20 × UnitSize).
	/// The banner atlas is cleared, and pendingFileRequest makes the next Update start loading
	/// Filename.
	/// </summary>
	public void SetAppearance(string title, string message, string option1, string option2, string Filename)
	{
		bannerText =UString.FitString(message.ToUpper(), UIManager.UnitSize * buttonRowHeight, Font, 0.2f);
		titleText = title;
		button1Text = option1;
		button2Text = option2;
		
		bannerFilename = Filename;
		pendingFileRequest = true;
		
		banner.Atlas = null;
	}
	
	/// <summary>
	/// Centers the background and shifts it right by BGoffsetHor units: with Width 400, background
	/// width 300 and UnitSize 2, x = 50 + 6 = 56.
	/// </summary>
	void SetupGUI()
	{
		backgroundPos = new Vector3(
			(UIManager.Width - background.Width) / 2 + BGoffsetHor*UIManager.UnitSize,
			(UIManager.Height - background.Height) / 2);
	}
	
	/// <summary>
	/// Both buttons report genericButton's size as their highlight area; any other index gives an
	/// empty Rect.
	/// </summary>
	Rect GetActiveBounds()
	{
		if(activeElement == 0)
		{
			return new Rect(button1Pos.x, button1Pos.y, genericButton.Width, genericButton.Height);
		}
		else if(activeElement == 1)
		{
			return new Rect(button2Pos.x, button2Pos.y, genericButton.Width, genericButton.Height);
		}
		else
		{
			return new Rect();
		}
	}

	/// <summary>
	/// Polls the download before base.Update and drawing, so a banner that finishes this frame is
	/// drawn this frame. Its size is a quarter of the texture's pixels times UnitSize, in integer
	/// math: 256 px with UnitSize 2 gives 128.
	/// </summary>
	protected override void Update ()
	{
		if(streamingTexture.Update())
		{
			int unitSize = UIManager.UnitSize;
			banner.Atlas = streamingTexture.Texture;
			banner.Width = (streamingTexture.Texture.width * unitSize) / 4;
			banner.Height = (streamingTexture.Texture.height * unitSize) / 4;
		}
		else if(pendingFileRequest)
		{
			var language = PlayerPrefsUtility.GetStringValue("LANGUAGE", Application.systemLanguage.ToString());
			streamingTexture.Load_Localized("LargeItemImages/", bannerFilename, ".png", language);
			pendingFileRequest = false;
		}
		
		base.Update();
		if(drawDialog)
		{
			Draw();
		}
	}
	
	/// <summary>
	/// Snaps to full opacity once the screen is active, in case the fade-in ended below 255. Order
	/// matters: DrawTitle fills titleArea, which DrawBanner and DrawButtons copy.
	/// </summary>
	void Draw()
	{
		if(CurrentGUIState == GUIState.Active && guiColor.a < 255)
		{
			UpdateGUIAlpha(1.0f);	
		}
		
		DrawTexture(background, backgroundPos, guiColor);
		
		DrawTitle();
		
		DrawBanner();

		DrawButtons();
		
		SetActiveBounds(GetActiveBounds());
	}
	
	/// <summary>
	/// titleArea spans the background width less 15 units per side, and its y range is measured
	/// from background.Height, not backgroundPos. With background height 200 and UnitSize 2, yMax =
	/// 200 - 12 = 188 and yMin = 200 - 44 = 156.
	/// </summary>
	void DrawTitle()
	{
		titleArea.xMin = UIManager.Width / 2 - background.Width / 2
			+ verticalMarginLeft * UIManager.UnitSize;
		titleArea.xMax = UIManager.Width / 2 + background.Width / 2
			- verticalMarginRight * UIManager.UnitSize;
		titleArea.yMax = background.Height
			- horizontalMargin * UIManager.UnitSize;
		titleArea.yMin = background.Height
			- (titleAreaHeight + horizontalMargin) * UIManager.UnitSize;
		
		DrawTextAligned(new Vector3(titleArea.xMin + UIManager.UnitSize*2, titleArea.yMin + 8 * UIManager.UnitSize), titleText.ToUpper(),
			(int)titleArea.width, 0, TextAnchor.LowerLeft, titleColor, 1.5f);
	}
	
	/// <summary>
	/// Both buttons sit centered in a band from 15 to 35 units, pushed left and right of the center
	/// by a fifth of the area width (yDisplace). A 300-wide area gives an offset of 60. The stored
	/// positions are what HandleTouchInput and GetActiveBounds test against.
	/// </summary>
	void DrawButtons()
	{
		buttonArea = titleArea;
		buttonArea.yMax = 35 * UIManager.UnitSize;
		buttonArea.yMin = 15 * UIManager.UnitSize;
		
		float yDisplace = buttonArea.width / 5;
		
		button1Pos = buttonArea.center - new Vector2(genericButton.Width / 2 + yDisplace, genericButton.Height / 2);
		DrawTexture(blueButton, button1Pos, guiColor);
		DrawTextCentered(button1Pos, button1Text.ToUpper(), genericButton.Width, genericButton.Height + UIManager.UnitSize * 4, guiColor);

		button2Pos = buttonArea.center - new Vector2(genericButton.Width / 2 - yDisplace, genericButton.Height / 2);
		DrawTexture(genericButton, button2Pos, guiColor);
		DrawTextCentered(button2Pos, button2Text.ToUpper(), genericButton.Width, genericButton.Height + UIManager.UnitSize * 4, guiColor);
	}
	
	/// <summary>
	/// Fills the space between the title and the button band plus bannerBottomMargin units.
	/// buttonArea holds the value DrawButtons stored on an earlier frame, and its yMax is always 35
	/// units.
	/// </summary>
	void DrawBanner()
	{
		bannerArea = titleArea;
		bannerArea.yMax = titleArea.yMin;
		bannerArea.yMin = buttonArea.yMax + bannerBottomMargin*UIManager.UnitSize;
		
		bannerPos = new Vector2(bannerArea.center.x - banner.Width / 2, bannerArea.yMin);
		DrawTexture(banner, bannerPos, guiColor);
		
		bannerTextArea = bannerArea;
		bannerTextArea.x += UIManager.UnitSize * 4;
		bannerTextArea.y += UIManager.UnitSize * 2;
		bannerTextArea.width /= 3;
		bannerTextArea.height /= 2;
		
		

		// The text starts horizontalMargin units in from the banner's left edge at yMin + 32
		// units, at 0.6 scale.
		DrawTextAligned(new Vector3(bannerArea.xMin + horizontalMargin * UIManager.UnitSize, bannerArea.yMin + 32 * UIManager.UnitSize), bannerText.ToUpper(), (int)bannerArea.width, 0, TextAnchor.UpperLeft, guiColor,0.6f);
	}
	
	void DrawRect(Rect rectangle, Color32 color)
	{
		// Bottom line
		DrawTexture(WhiteTexture, new Rect(rectangle.xMin, rectangle.yMax, rectangle.width, UIManager.UnitSize), color);
		// Top line
		DrawTexture(WhiteTexture, new Rect(rectangle.xMin, rectangle.yMin, rectangle.width, UIManager.UnitSize), color);
		// Left line
		DrawTexture(WhiteTexture, new Rect(rectangle.xMin, rectangle.yMin, UIManager.UnitSize, rectangle.height), color);
		// Right line
		DrawTexture(WhiteTexture, new Rect(rectangle.xMax, rectangle.yMin, -UIManager.UnitSize, rectangle.height), color);
	}
	
	/// <summary>
	/// Half-open test on a position relative to the button's corner: (0,0) counts, but (width, y)
	/// does not.
	/// </summary>
	bool Inside(Vector2 position, int width, int height)
	{
		return (position.x >= 0 && position.x < width && position.y >= 0 && position.y < height);
	}

	/// <summary>
	/// Returns false when the base rejects input or the dialog is hidden. A click goes to touch
	/// handling. Hint navigation shows the focus bounds and handles keys only while inputActive;
	/// otherwise the bounds are hidden and the input still counts as consumed.
	/// </summary>
	protected override bool HandleInput()
	{
		if(!base.HandleInput() || !drawDialog)
		{
			return false;
		}

		if(GUINavigator.GotClick())
		{
			HandleTouchInput();
			return true;
		}
		else if(GUINavigator.UsingHint)
		{
			if(inputActive)
			{
				ShouldDrawBounds(true);
				return HandleKeyInput();
			}
			ShouldDrawBounds(false);
		}
		return true;
	}
	
	/// <summary>
	/// Confirm triggers the focused button. The +2 keeps the left operand non-negative, since C# %
	/// keeps the sign: from 0 moving left gives (0+2-1)%2 = 1, and from 1 moving right gives
	/// (1+2+1)%2 = 0, so either direction toggles.
	/// </summary>
	bool HandleKeyInput()
	{
		if(GUINavigator.IsConfirmDown())
		{
			if(activeElement == 0)
			{
				Button1Action();
			}
			else
			{
				Button2Action();
			}
			return true;
		}
		float horizontal = GUINavigator.GetHorizontal();
		if(horizontal != 0f)
		{
			activeElement = (activeElement + 2 + (horizontal < 0 ? -1 : 1)) % 2;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Tests the click in UI coordinates against each button's stored position. A click at (110,50)
	/// with button1Pos (100,40) and a 60×20 button gives (10,10), which is inside. Clicks elsewhere
	/// are ignored but still reported as handled.
	/// </summary>
	bool HandleTouchInput()
	{
		Vector2 position = GUINavigator.ToUIManagerPosition(GUINavigator.GetClickPos());
		
		if(Inside(position - button1Pos, genericButton.Width, genericButton.Height))
		{
			Button1Action();
		}
		else if(Inside(position - button2Pos, genericButton.Width, genericButton.Height))
		{
			Button2Action();
		}
		return true;
	}
	
	void Button1Action()
	{	

		FacebookLogin();
	}
	
	/// <summary>
	/// Skip: hides the dialog and leaves without changing the stored flag.
	/// </summary>
	void Button2Action()
	{
		drawDialog = false;
		ContinueFromScreen();
	}
	
	/// <summary>
	/// Both fade directions use the same mapping. Mathf.Lerp clamps t, so alpha stays 0 for
	/// AnimationValue up to 0.5, reaches 0.5 at 0.75 and reaches 1 at 1.0.
	/// </summary>
	protected override void UpdateAnimation ()
	{
		base.UpdateAnimation();
		float animationValue = AnimationValue;
		
		if(CurrentGUIState == GUIState.AnimateIn)
		{
			float alphaValue = Mathf.Lerp(0, 1, (animationValue) * 2 - 1);
			UpdateGUIAlpha(alphaValue);
		}
		else if(CurrentGUIState == GUIState.AnimateOut)
		{
			float alphaValue = Mathf.Lerp(0, 1, (animationValue) * 2 - 1);
			UpdateGUIAlpha(alphaValue);
		}
	}
	
	/// <summary>
	/// guiColor is interpolated from transparent black to white; the other two colors copy only its
	/// alpha and keep their own RGB.
	/// </summary>
	void UpdateGUIAlpha(float alphaValue)
	{
		guiColor = Color32.Lerp(UIColor.TransparentBlack, UIColor.White, alphaValue);
		TableColor.a = guiColor.a;
		titleColor.a = guiColor.a;
	}
	
	void OnDestroy()
	{
		// Clears the static handle and releases the streamed texture so no further Update uses it.
		Instance = null;
		streamingTexture.Destroy();
		streamingTexture = null;
	}

	public void DoLogout()
	{
		// Logs out of the SDK and re-runs fbInit so it is ready for another login.
		FB.Logout();
		ZenlatecFB.fbInit();
	}
	
	//Login to Facebook
	void FacebookLogin()
	{
		// Does nothing when a session already exists; otherwise it requests the configured scope
		// and reports back to onFBLogin.
		if(!FB.IsLoggedIn)
		{
			FB.Login(ZenlatecFB.requestedScope, onFBLogin);
		}
	}
	
	/// <summary>
	/// Success needs both an SDK session and a non-empty name from refreshUserName, which answers
	/// through a callback. An empty name logs out and counts as a failure, and a failed SDK login
	/// re-runs fbInit before LoginFailed.
	/// </summary>
	void onFBLogin(FBResult result)
	{
		if(FB.IsLoggedIn)
		{
			ZenlatecFB.refreshUserName(() => {
				// Check for the FB->Zenlatec login result
				if(ZenlatecFB.userName != string.Empty)
				{
					FinalizeFacebookLogin();
				} else {
					DoLogout();
					LoginFailed();
				}
			});
		} else {
			ZenlatecFB.fbInit();
			LoginFailed();
		}
	}

	static string readableFBGraphError(JSONObject json)
	{
		return json.GetField("type") + "[" + json.GetField("code").str + "," + json.GetField("error_subcode").str + "]: "
			+ json.GetField("message").str;
	}
	
	/// <summary>
	/// Grants the likes rewards and stores the Facebook name, token and user id before
	/// LoginCompleted runs its name comparison.
	/// </summary>
	void FinalizeFacebookLogin()
	{
		drawDialog = false;
		
		RewardsHandling.Instance.GiveFacebookLikesRewards();
		
		Zenlatec.SetFacebookUserInfo(ZenlatecFB.userName, FB.AccessToken, Zenlatec.LocalUserGUID);
		Zenlatec.SetFacebookInfo(FB.UserId, FB.AccessToken);
		
		LoginCompleted();
	}
	
	/// <summary>
	/// Returns None when there is no return data; otherwise the "Action" entry must be present and
	/// unbox as an int.
	/// </summary>
	ExternalScene.Action GetExternalSceneAction()
	{
		Hashtable returnData = ExternalScene.GetReturnData();
		return (returnData == null) ? ExternalScene.Action.None : (ExternalScene.Action)(int)returnData["Action"];
	}
	
	void ProcessExternalSceneAction(ExternalScene.Action action)
	{
		switch(action)
		{
		default:
			break;
		}
	}
}
