/*
 * Shows a purchase popup for one EquipOptionAsset, with a gold-price button, a gem-price button
 * and an exit button over a streamed, localized background image. Show records which currencies
 * the Store allows and clears the background, and Update then loads the image and draws each
 * frame. Draw recomputes every button position each frame, and OnClick and GetActiveBounds read
 * those cached positions, so hit-testing matches the last drawn layout. Clicks and keyboard or pad
 * navigation both leave their result in a stored Response, which callers read with GetResponse and
 * clear with ResetResponse.
 */
using UnityEngine;

public class BuyLevelPopup : GuiScreen
{
	protected override void InitializeScreen()
	{
		base.InitializeScreen();
		this.Background = ScriptableObject.CreateInstance<UITexture>();
		this.Background.Rectangle = new Rect(0f, 0f, 1f, 1f);
	}

	/// <summary>
	/// Returns false when the base screen rejects input. A click returns true only if it landed
	/// somewhere on the popup. Key navigation runs only while hints are in use and inputActive is
	/// set; otherwise the highlight bounds are hidden.
	/// </summary>
	protected override bool HandleInput()
	{
		if (!base.HandleInput())
		{
			return false;
		}
		if (GUINavigator.GotClick())
		{
			Vector2 position = GUINavigator.ToUIManagerPosition(GUINavigator.GetClickPos());
			this.response = this.OnClick(position);
			return this.response != BuyLevelPopup.Response.None;
		}
		if (GUINavigator.UsingHint)
		{
			if (!this.inputActive)
			{
				this.ShouldDrawBounds(false);
			}
			else
			{
				this.ShouldDrawBounds(true);
				return this.HandleKeyInput();
			}
		}
		return true;
	}

	/// <summary>
	/// Element 0 maps to the gold button and 1 to the gems button, using positions cached by the
	/// last DrawButtons.
	/// </summary>
	private Rect GetActiveBounds()
	{
		if (this.activeElement == 0)
		{
			return new Rect(this.goldPosition.x, this.goldPosition.y, (float)this.GoldBtn.Width, (float)this.GoldBtn.Height);
		}
		return new Rect(this.gemsPosition.x, this.gemsPosition.y, (float)this.GemsBtn.Width, (float)this.GemsBtn.Height);
	}

	/// <summary>
	/// Confirm turns the highlighted element into Gold or Gems. Cancel sets None. Both count as
	/// handled.
	/// </summary>
	private bool HandleKeyInput()
	{
		if (GUINavigator.IsConfirmDown())
		{
			if (this.activeElement == 0)
			{
				this.response = BuyLevelPopup.Response.Gold;
			}
			else if (this.activeElement == 1)
			{
				this.response = BuyLevelPopup.Response.Gems;
			}
			return true;
		}
		if (GUINavigator.IsCancelDown())
		{
			this.response = BuyLevelPopup.Response.None;
			return true;
		}
		float horizontal = GUINavigator.GetHorizontal();
		if (horizontal != 0f)
		{
			// Adding 2 keeps the sum positive before the modulo: from 0 going left, (0+2-1)%2 = 1;
			// from 1 going right, (1+2+1)%2 = 0.
			this.activeElement = (this.activeElement + 2 + ((horizontal < 0f) ? -1 : 1)) % 2;
			// Skips an element whose currency cannot be used, but only when the other one can; if
			// neither can, the toggled value stands.
			if (this.activeElement == 0 && !this.canBuyCash && this.canBuyGold)
			{
				this.activeElement = 1;
			}
			if (this.activeElement == 1 && !this.canBuyGold && this.canBuyCash)
			{
				this.activeElement = 0;
			}
			return true;
		}
		return false;
	}

	public BuyLevelPopup.Response GetResponse()
	{
		return this.response;
	}

	public void ResetResponse()
	{
		this.response = BuyLevelPopup.Response.None;
	}

	public bool CanBuy()
	{
		return this.canBuyGold || this.canBuyCash;
	}

	/// <summary>
	/// Cash is checked first, so the gold button is preselected when both currencies are allowed.
	/// If neither is allowed, activeElement keeps its earlier value and only the bounds are hidden.
	/// </summary>
	public void Show(EquipOptionAsset level)
	{
		GuiScreen.canHideSliderMenu = false;
		this.SetPreviewImageInfo(level);
		this.canBuyGold = Store.Instance.CanBuy(level, Store.Currency.Gold);
		this.canBuyCash = Store.Instance.CanBuy(level, Store.Currency.Cash);
		if (this.canBuyCash)
		{
			this.activeElement = 0;
		}
		else if (this.canBuyGold)
		{
			this.activeElement = 1;
		}
		else
		{
			this.ShouldDrawBounds(false);
		}
		base.SetActive(true, false, null);
	}

	/// <summary>
	/// Lets the slider menu hide again only when a GenericPopup instance exists and is not
	/// currently shown.
	/// </summary>
	public void Hide()
	{
		if (GenericPopup.Instance != null && !GenericPopup.Instance.IsShown())
		{
			GuiScreen.canHideSliderMenu = true;
		}
		base.SetActive(false, false, null);
	}

	/// <summary>
	/// Clearing Atlas makes IsReady false, so nothing is drawn or clickable until the new image
	/// arrives.
	/// </summary>
	private void SetPreviewImageInfo(EquipOptionAsset info)
	{
		this.activeInfo = info;
		this.pendingFileRequest = true;
		this.Background.Atlas = null;
	}

	protected override void Update()
	{
		// When the streamed texture reports ready, it is shown at a quarter unit per pixel: a
		// 512-pixel-wide image with UnitSize 2 gives Width 512*2/4 = 256.
		if (this.streamingTexture.Update())
		{
			int unitSize = UIManager.UnitSize;
			this.Background.Atlas = this.streamingTexture.Texture;
			this.Background.Width = this.streamingTexture.Texture.width * unitSize / 4;
			this.Background.Height = this.streamingTexture.Texture.height * unitSize / 4;
		}
		else if (this.pendingFileRequest)
		{
			// The locale comes from the stored LANGUAGE preference, falling back to the system
			// language name.
			string locale = PlayerPrefsUtility.GetStringValue("LANGUAGE", Application.systemLanguage.ToString());
			this.streamingTexture.Load_Localized("LargeItemImages/", this.activeInfo.Option.largeImage, ".png", locale);
			this.pendingFileRequest = false;
		}
		this.Draw();
		base.Update();
	}

	public void Draw()
	{
		if (!this.IsReady())
		{
			return;
		}
		// Centers the background by integer division, so an odd leftover pixel goes to the right
		// and bottom.
		this.backgroundPosition = new Vector3((float)((UIManager.Width - this.Background.Width) / 2), (float)((UIManager.Height - this.Background.Height) / 2));
		this.DrawTexture(this.Background, this.backgroundPosition);
		this.DrawButtons(this.backgroundPosition);
		this.SetActiveBounds(this.GetActiveBounds());
	}

	private void DrawButtons(Vector3 position)
	{
		// num is a six-unit margin. Exit sits inset by it from the bottom-right corner, gems from
		// the top-right, and gold to the left of gems with the same gap.
		int num = UIManager.UnitSize * 6;
		this.exitPosition = new Vector3(this.backgroundPosition.x + (float)this.Background.Width - (float)this.ExitBtn.Width - (float)num, this.backgroundPosition.y + (float)this.Background.Height - (float)this.ExitBtn.Height - (float)num);
		this.DrawTexture(this.ExitBtn, this.exitPosition);
		this.gemsPosition = position + new Vector3((float)(this.Background.Width - num - this.GemsBtn.Width), (float)num);
		// A zero cost hides that button's art and label, but its position is still computed and
		// used for hit tests.
		if (this.activeInfo.Option.diamondCost != 0)
		{
			Color32 color = Store.Instance.CanBuy(this.activeInfo, Store.Currency.Gold) ? UIColor.White : UIColor.Inactive;
			this.DrawTexture(this.GemsBtn, this.gemsPosition, color);
			this.DrawTextCentered(this.gemsPosition, this.activeInfo.Option.diamondCost.ToString(), this.GemsBtn.Width, this.GemsBtn.Height, color);
		}
		this.goldPosition = this.gemsPosition + new Vector2((float)(-(float)this.GoldBtn.Width - num), 0f);
		if (this.activeInfo.Option.goldCost != 0)
		{
			Color32 color2 = Store.Instance.CanBuy(this.activeInfo, Store.Currency.Cash) ? UIColor.White : UIColor.Inactive;
			this.DrawTexture(this.GoldBtn, this.goldPosition, color2);
			this.DrawTextCentered(this.goldPosition, this.activeInfo.Option.goldCost.ToString(), this.GoldBtn.Width, this.GoldBtn.Height, color2);
			int levelRequirement = this.activeInfo.Option.levelRequirement;
			int unitSize = UIManager.UnitSize;
			// Draws a level-required label right-aligned six units below the gold button's top,
			// with a final argument of 0.5.
			if (levelRequirement > PlayerProgress.GetPlayerLevel())
			{
				string text = MenuLocalized.Instance._LevelRequired_Upper + " " + levelRequirement;
				color2 = UIColor.Inactive;
				this.DrawTextAligned(new Vector3(this.goldPosition.x, this.goldPosition.y + (float)(unitSize * 6), 0f), text, this.GoldBtn.Width - unitSize * 8, 0, TextAnchor.LowerRight, color2, 0.5f);
			}
		}
	}

	private bool IsReady()
	{
		return this.Background.Atlas != null;
	}

	public bool Contains(Vector2 position)
	{
		return this.Inside(position - this.backgroundPosition, this.Background.Width, this.Background.Height);
	}

	/// <summary>
	/// The first hit wins, in the order gold, gems, exit, background. Within means a point inside
	/// the popup but on no button; None means not ready or outside.
	/// </summary>
	public BuyLevelPopup.Response OnClick(Vector2 position)
	{
		if (this.IsReady())
		{
			if (this.Inside(position - this.goldPosition, this.GoldBtn.Width, this.GoldBtn.Height))
			{
				return BuyLevelPopup.Response.Gold;
			}
			if (this.Inside(position - this.gemsPosition, this.GemsBtn.Width, this.GemsBtn.Height))
			{
				return BuyLevelPopup.Response.Gems;
			}
			if (this.Inside(position - this.exitPosition, this.ExitBtn.Width, this.ExitBtn.Height))
			{
				return BuyLevelPopup.Response.Exit;
			}
			if (this.Inside(position - this.backgroundPosition, this.Background.Width, this.Background.Height))
			{
				return BuyLevelPopup.Response.Within;
			}
		}
		return BuyLevelPopup.Response.None;
	}

	private bool Inside(Vector2 position, int width, int height)
	{
		// The test is half-open: with width 10, x = 0 is inside and x = 10 is outside.
		return position.x >= 0f && position.x < (float)width && position.y >= 0f && position.y < (float)height;
	}

	private void OnDestroy()
	{
		this.streamingTexture.Destroy();
		this.streamingTexture = null;
	}

	private StreamingTexture streamingTexture = new StreamingTexture();

	private WWW fileRequest;

	internal UITexture Background;

	public UITexture GoldBtn;

	public UITexture GemsBtn;

	public UITexture ExitBtn;

	private Vector2 backgroundPosition;

	private Vector2 goldPosition;

	private Vector2 gemsPosition;

	private Vector2 exitPosition;

	private BuyLevelPopup.Response response;

	/// <summary>
	/// 0 is the gold button, 1 the gems button.
	/// </summary>
	private int activeElement;

	private EquipOptionAsset activeInfo;

	private bool pendingFileRequest;

	private bool canBuyGold;

	private bool canBuyCash;

	public bool inputActive = true;

	public enum Response
	{
		None,
		Gold,
		Gems,
		Exit,
		Within
	}
}
