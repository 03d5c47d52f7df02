/*
 * Shows a founder pack offer with a background, a streamed localized banner, a buy icon with a
 * price label and an exit button, and leaves at Start if the pack is already owned. Update loads
 * the banner and draws on every frame. Draw recomputes the layout rectangles that HandleTouchInput
 * and GetActiveBounds test against. Buying hands the pack and return data to Store.BuyRMT, and the
 * exit button leaves through GoBack.
 */
using System;
using UnityEngine;
using System.Collections;

public class FounderpackScreen : GuiScreen
{
	// Layout sizes
	private const int titleAreaHeight = 16;
	private const int buttonRowHeight = 20;
	private const int verticalMarginLeft = 15;
	private const int verticalMarginRight = 15;
	private const int horizontalMargin = 6;
	private const int BGoffsetHor = 3;
	private const int bannerBottomMargin = 9;
	
	private const string StreamImage = "founderpack_info";
	
	public UITexture background;
	public UITexture buyIcon;
	public UITexture exitButton;
	
	private UITexture banner;

	public RealMoneyGoods founderPack;

	/// <summary>
	/// Drawn as-is over the buy icon; nothing here derives it from founderPack.
	/// </summary>
	public string priceString = "$2.99";
	
	
	private Vector2 backgroundPos;
	private Vector2 bannerPos;
	private Vector2 button1Pos;
	private int activeElement;
	private Rect titleArea;
	private Rect bannerArea;
	private Rect buttonArea;
	private Rect exitArea;
	
	private StreamingTexture streamingTexture = new StreamingTexture();
	
	private string bannerFilename;
	
	private bool pendingFileRequest;
	
	Color32 guiColor = UIColor.White;
	Color32 TableColor = UIColor.Black;
	Color32 titleColor = new Color32(128,0,0,255);

	protected override void InitializeScreen()
	{
		base.InitializeScreen();
		
		activeElement = 0;
		
		// The banner must exist before SetAppearance, which clears its atlas.
		banner = ScriptableObject.CreateInstance<UITexture>();
		banner.Rectangle = new Rect(0,0,1,1);
		
		SetAppearance(StreamImage);
		
		SetupGUI();

	}

    void Start ()
    {
        // Leaves right away when the pack's hash is already marked acquired, so the offer is not
        // kept open for owners.
        if (PlayerProgress.IsAcquired(founderPack.Hash))
        {
            GoBack();
        }
    }

	
	/// <summary>
	/// Clears the current banner and flags a load of Filename for the next Update.
	/// </summary>
	public void SetAppearance(string Filename)
	{
		bannerFilename = Filename;
		pendingFileRequest = true;
		
		banner.Atlas = null;
	}
	
	void SetupGUI()
	{
		backgroundPos = new Vector3(
			(UIManager.Width - background.Width) / 2 + BGoffsetHor*UIManager.UnitSize,
			(UIManager.Height - background.Height) / 2);
	}
	
	/// <summary>
	/// Index 0 maps to the buy icon's rectangle and 1 to the exit button's; any other index gives
	/// an empty Rect.
	/// </summary>
	Rect GetActiveBounds()
	{
		if(activeElement == 0)
		{
			return new Rect(button1Pos.x, button1Pos.y, buyIcon.Width, buyIcon.Height);
		}
		else if(activeElement == 1)
		{
			return exitArea;
		}
		else
		{
			return new Rect();
		}
	}
	/// <summary>
	/// Draws on every frame after base.Update. The banner is sized at a quarter of its pixel size
	/// times UnitSize in integer math, so 512 px with UnitSize 1 gives 128.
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
		Draw();
	}
	
	void Draw()
	{
		DrawTexture(background, backgroundPos, guiColor);
		
		DrawTitle();
		
		DrawBanner();

		DrawButtons();
		
		DrawExit();
		
		SetActiveBounds(GetActiveBounds());
	}
	
	/// <summary>
	/// Only computes titleArea, which DrawButtons copies and DrawExit positions against; nothing is
	/// drawn here.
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
	}
	
	/// <summary>
	/// Centers the buy icon in the 15–35 unit band and draws priceString over it; button1Pos is
	/// what the touch and highlight tests use.
	/// </summary>
	void DrawButtons()
	{
		buttonArea = titleArea;
		buttonArea.yMax = 35 * UIManager.UnitSize;
		buttonArea.yMin = 15 * UIManager.UnitSize;
		
		button1Pos = buttonArea.center - new Vector2(buyIcon.Width / 2, buyIcon.Height / 2);
		
		DrawTexture(buyIcon, button1Pos, guiColor);

        DrawTextCentered(button1Pos, priceString, buyIcon.Width, buyIcon.Height + UIManager.UnitSize * 4, guiColor);
		
	}
	
	void DrawExit()
	{
		// Inset 3 units from titleArea's right edge and 2 units past its yMax; exitArea is reused
		// by touch handling and by the highlight.
		exitArea = new Rect(titleArea.xMax - exitButton.Width - UIManager.UnitSize * 3, titleArea.yMax - exitButton.Height + UIManager.UnitSize * 2, exitButton.Width, exitButton.Height);
		DrawTexture(exitButton, exitArea, guiColor);
	}

	/// <summary>
	/// Spans the full background width plus one extra unit on the left, between the title and the
	/// button band; buttonArea holds the value DrawButtons stored on an earlier frame.
	/// </summary>
	void DrawBanner()
	{
		bannerArea.xMin = UIManager.Width / 2 - background.Width / 2 - UIManager.UnitSize;
		bannerArea.xMax = UIManager.Width / 2 + background.Width / 2;
		bannerArea.yMax = titleArea.yMin;
		bannerArea.yMin = buttonArea.yMax + bannerBottomMargin*UIManager.UnitSize;
		
		bannerPos = new Vector2(bannerArea.center.x - banner.Width / 2, bannerArea.yMin);
		DrawTexture(banner, bannerPos, guiColor);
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
	/// Half-open test on a position relative to the icon's corner: (0,0) counts, but (width, y)
	/// does not.
	/// </summary>
	bool Inside(Vector2 position, int width, int height)
	{
		return (position.x >= 0 && position.x < width && position.y >= 0 && position.y < height);
	}

	/// <summary>
	/// A click is handled as touch; hint navigation shows the focus bounds and goes to
	/// HandleKeyInput; otherwise the bounds are hidden. Once the base accepts input, it counts as
	/// consumed in every case.
	/// </summary>
	protected override bool HandleInput()
	{
		if(!base.HandleInput())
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
			ShouldDrawBounds(true);
			return HandleKeyInput();
		}
		ShouldDrawBounds(false);
		return true;
	}
	
	/// <summary>
	/// Confirm buys only while the buy icon has focus; the method reports handled either way.
	/// </summary>
	bool HandleKeyInput()
	{
		if(GUINavigator.IsConfirmDown())
		{
			if(activeElement == 0)
			{
				Button1Action();
			}
			return true;
		}
		return true;
	}

	bool HandleTouchInput()
	{
		Vector2 position = GUINavigator.ToUIManagerPosition(GUINavigator.GetClickPos());
		
		// The buy icon is tested first with the half-open Inside check, then the exit button with
		// Rect.Contains; clicks outside both do nothing.
		if(Inside(position - button1Pos, buyIcon.Width, buyIcon.Height))		// The BUY button
		{
			Button1Action();
		}
		else if(exitArea.Contains(position))		// Exit button
		{
			GoBack();
		}
		return true;
	}

	void Button1Action()
	{	
		// Carries the Shop action, this screen's index and the pack, using the same "Action" key
		// that GetExternalSceneAction reads back.
		var popupData = new Hashtable ();

		popupData.Add ("Action", ExternalScene.Action.Shop);
		popupData.Add ("Screen", screenIndex);
		popupData.Add ("Item", founderPack);

		Store.Instance.BuyRMT (founderPack, popupData);
	}
	
	/// <summary>
	/// Both fade directions use the same clamped mapping: alpha is 0 up to AnimationValue 0.5, 0.5
	/// at 0.75 and 1 at 1.0.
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
	
	void UpdateGUIAlpha(float alphaValue)
	{
		// guiColor is interpolated from transparent black to white; the other two colors copy only
		// its alpha.
		guiColor = Color32.Lerp(UIColor.TransparentBlack, UIColor.White, alphaValue);
		TableColor.a = guiColor.a;
		titleColor.a = guiColor.a;
	}
	
	void OnDestroy()
	{
		// Releases the streamed texture so no later Update uses it.
		streamingTexture.Destroy();
		streamingTexture = null;
	}
	
	ExternalScene.Action GetExternalSceneAction()
	{
		// Returns None when there is no return data; otherwise the "Action" entry must be present
		// and unbox as an int.
		Hashtable returnData = ExternalScene.GetReturnData();
		return (returnData == null) ? ExternalScene.Action.None : (ExternalScene.Action)(int)returnData["Action"];
	}
	
	void ProcessExternalSceneAction(ExternalScene.Action action)
	{
		switch(action)
		{
		case ExternalScene.Action.Shop:
			break;
		default:
			break;
		}
	}
}
