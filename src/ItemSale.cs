/*
 * Shows queued item offers one at a time and reports each outcome through the offer's callback. An
 * offer is shown either as a purchase dialog with two price buttons or as a single OK dialog.
 * EnqueuePopup adds an ItemDialogContent, and if nothing is showing, SetCurrentContent dequeues
 * it, SetupGUI lays out the screen and ShowDialog prepares it. Update streams the item image in,
 * draws once it is ready, and CheckResponses turns the response set by clicks or keys into a store
 * purchase or a callback. Hide then moves to the next queued offer or deactivates the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemDialogContent 
{
	public readonly EquipOptionAsset equipOption;
	public readonly ItemSaleType type;
	/// <summary>
	/// Called with -1 when the dialog is dismissed, with 1 for OK or a Cash purchase, and with 2
	/// for a purchase paid in Gold.
	/// </summary>
	public readonly ItemSaleCallback callback;
	public readonly string Caption;
	public readonly string Message;
	/// <summary>
	/// When non-empty, the localized preview image fills the content area and replaces the caption,
	/// message and divider lines.
	/// </summary>
	public readonly string PreviewImage;
	
	public ItemDialogContent(EquipOptionAsset asset, ItemSaleType type, string caption, string message, ItemSaleCallback callback=null, string previewImage = "")
	{
		this.equipOption = asset;
		this.type = type;
		this.callback = callback;
		this.Caption = caption;
		this.Message = message;
		PreviewImage = previewImage;
	}
	
	public struct DialogButton
	{
		public UITexture texture;
		public string name;
		public int response;
	}
}

public class ItemSale : GuiScreen
{
	/// <summary>
	/// Within means a click inside the dialog that hit no button; CheckResponses ignores it, so the
	/// dialog stays open.
	/// </summary>
	public enum Response
	{
		None = 0,
		Gold = 1,
		Gems = 2,
		Within = 3,
		Exit = 4
	};
		
	#region screen data
	
	internal UITexture Item;
	public UITexture Background;
	public UITexture GoldBtn;
	public UITexture GemsBtn;
	public UITexture ExitBtn;
	public UITexture GenericBtn;
	/// <summary>
	/// Enlarges the highlight drawn around the OK button when it is selected by keys.
	/// </summary>
	private const float ButtonOption2Scale = 1.25f;
	
	public StatusBar statusBar;
	private Vector2 itemPosition;
	private Vector2 backgroundPosition;
	private Vector2 goldPosition;
	private Vector2 gemsPosition;
	private Vector2 exitPosition;
	private Vector2 GenericPosition1;
	private Vector2 GenericPosition2;
	private Vector3 GenericPosition3;
	private ItemSaleType ButtonRowAlternative;
	private int buttonNumber;
	private Rect TitleArea;
	private Rect ButtonArea;
	private Rect ItemArea;
	private Rect TextArea;
	private Rect ExitSelectionArea;
	
	private Response response = Response.None;
	private Store storeInstance;
	private Color32 lineColor = UIColor.Black;
	
	/// <summary>
	/// Index of the key-selected button: 0 is the gold/OK button, 1 is gems (or exit in
	/// single-button mode), 2 is exit.
	/// </summary>
	private int activeElement;
	
	public bool inputActive = true;
	private EquipOptionAsset activeInfo;
	private ItemDialogContent currentContent = null;
	private WWW fileRequest;
	private bool pendingFileRequest = false;
	private string activePreview = string.Empty;
	private Queue<ItemDialogContent> popupQueue;
	private StreamingTexture streamingTexture = new StreamingTexture();
	/// <summary>
	/// While true, Update skips loading, drawing and response handling and only runs the base
	/// screen update.
	/// </summary>
	private bool dontUpdate = true;
	
	public static ItemSale Instance = null;
	
	private void Awake()
	{
		// Only an offline instance or the locally owned networked one registers as Instance and
		// gets a queue; other copies keep a null queue.
		NetworkView theView = gameObject.GetComponent<NetworkView>();
		if (!ConnectionController.IsConnected || (theView != null && theView.isMine))
		{
			Instance = this;
			popupQueue = new Queue<ItemDialogContent>();
			SetActive(false);
		}
	}
	
	protected override bool GoBack()
	{
	    // A back press counts as a dismissal (-1).
	    if( currentContent.callback != null )
	    {
		    currentContent.callback(-1);
	    }
	    return true;
	}
	
	public bool IsShown()
	{
		return !(currentContent == null);
	}
	
	public void EnqueuePopup(ItemDialogContent content)
	{
		// If an offer is already showing, SetCurrentContent leaves it in place and the new one
		// waits in the queue.
		popupQueue.Enqueue(content);
		SetActive(true);
		SetCurrentContent();
	}
	
	public void ClearQueue()
	{	
		// Drops every pending offer without calling any of their callbacks.
		canHideSliderMenu = true;
		currentContent = null;
		popupQueue.Clear();
		SetActive(false);
	}
	
	private bool SetCurrentContent()
	{
		if (currentContent == null)
		{
			if (popupQueue.Count > 0)
			{
				currentContent = popupQueue.Dequeue();
				activeElement = 0;
				// Layout is rebuilt for each offer, which also creates a fresh Item texture that
				// stays unset until its image loads.
				SetupGUI();
				dontUpdate = false;
				canHideSliderMenu = false;
				ShowDialog();
			}
			else
			{
				dontUpdate = true;
				return false;
			}
		}
		return true;
	}
	
	private void SetupGUI()
	{
		// The 0..1 rectangle uses the whole texture when the atlas is assigned later.
		Item = ScriptableObject.CreateInstance<UITexture>();
		Item.Rectangle = new Rect(0, 0, 1, 1);
		
		backgroundPosition = new Vector3((UIManager.Width - Background.Width) / 2, (UIManager.Height - Background.Height) / 2);
		// Sizes scale with the unit size; with a unit size of 2 the margin is 15, the title band
		// 24 and the button band 84.
		float unitSize = UIManager.UnitSize;
		float margin = 7.5f * unitSize;
		float titleHeight = 12.0f * unitSize;
		TitleArea = new Rect(backgroundPosition.x + margin, backgroundPosition.y + Background.Height - margin - titleHeight, Background.Width - 2 * margin, titleHeight);
		
		float buttonHeight = 42.0f * unitSize;
		ButtonArea = new Rect(backgroundPosition.x + margin, backgroundPosition.y, Background.Width - 2 * margin, buttonHeight);
		
		// The status bar spans the full screen width at the high-y edge, one bar texture tall.
		Rect controlsPosition = new Rect(0, UIManager.Height - statusBar.barBackground.Texture.Height, UIManager.Width, statusBar.barBackground.Texture.Height);
		statusBar.SetPosition(controlsPosition);
	}
	
	protected override bool HandleInput()
	{
		base.HandleInput();
		// Input is withheld from this dialog while a generic popup is on top.
		if (GenericPopup.Instance.IsShown())
			return false;
		if (!GUINavigator.UsingHint)
			HandleKeyInput();
		
		if (GUINavigator.GotClick())
		{
			Vector2 clickedPosition = GUINavigator.ToUIManagerPosition(GUINavigator.GetClickPos());
			response = OnClick(clickedPosition);
			// A click outside the dialog, or on exit, yields Exit and returns false from input
			// handling.
			return response != Response.Exit;
		}
		else if (GUINavigator.UsingHint)
		{
			if (inputActive)
			{
				ShouldDrawBounds(true);
				return HandleKeyInput();
			}
			else
				ShouldDrawBounds(false);
		}
		
		return true;
	}
	
	/// <summary>
	/// Gives the rectangle to highlight for the key-selected button, mirroring the index rules in
	/// HandleKeyInput.
	/// </summary>
	private Rect GetActiveBounds()
	{
		if (activeElement == 0)
		{
			if (ButtonRowAlternative == ItemSaleType.SingleButton)
				return new Rect(GenericPosition1.x - UIManager.UnitSize * 5, GenericPosition1.y - UIManager.UnitSize *1.5f, GenericBtn.Width * ButtonOption2Scale, GenericBtn.Height * ButtonOption2Scale);
			else
				return new Rect(goldPosition.x, goldPosition.y, GoldBtn.Width, GoldBtn.Height);
		}
		else if (activeElement == 1)
		{
			if (ButtonRowAlternative == ItemSaleType.SingleButton)
				return ExitSelectionArea;
			else
				return new Rect(gemsPosition.x, gemsPosition.y, GemsBtn.Width, GemsBtn.Height);
		}
		else
			return ExitSelectionArea;
	}
	
	private bool HandleKeyInput()
	{
		if (GUINavigator.IsConfirmDown())
		{
			if (activeElement == 0)
				response = Response.Gold;
			else if (activeElement == 1)
				response = ButtonRowAlternative == ItemSaleType.SingleButton ? Response.Exit : Response.Gems;
			else if (activeElement == 2)
				response = Response.Exit;
			return true;
		}
		else if (GUINavigator.IsCancelDown())
		{
			response = Response.Exit;
			return true;
		}
		float horizontal = GUINavigator.GetHorizontal();
		if (horizontal != 0)
		{
			// Adding buttonNumber before the modulo keeps the index non-negative. With 3 buttons,
			// pressing left at 0 gives (0+3-1)%3 = 2 and pressing right at 2 gives (2+3+1)%3 = 0.
			activeElement = (activeElement + buttonNumber + (horizontal < 0 ? -1 : +1)) % buttonNumber;
			return true;
		}
		return false;
	}
	
	public Response GetResponse()
	{
	    return response;		
	}
	
	public void ResetResponse()
	{
	    response = Response.None;
	}
	
	public void ShowDialog()
	{
		storeInstance = Store.Instance;
		statusBar.RefreshData();
		
		ResetResponse();
		
		Store.Currency currencyType = Store.Currency.Cash;
		ButtonRowAlternative = currentContent.type;
		// Cash is tried first, then Gold. If the item is affordable with neither, the offer is
		// dismissed with -1 before it is ever drawn, and Hide moves on to the next one.
		if (ButtonRowAlternative == ItemSaleType.Purchase && !storeInstance.CanBuy(currentContent.equipOption, currencyType))
		{
			currencyType = Store.Currency.Gold;
			if (!storeInstance.CanBuy(currentContent.equipOption, currencyType))
			{
				currentContent.callback(-1);
				Hide();
				return;
			}
		}
		
		// buttonNumber counts the exit button too, so key navigation can reach it.
		if (ButtonRowAlternative == ItemSaleType.SingleButton)
			buttonNumber = 2;
		if (ButtonRowAlternative == ItemSaleType.Purchase)
			buttonNumber = 3;
		
		SetPreviewImageInfo(currentContent.equipOption, currentContent.PreviewImage);
	}
	
	public void Hide()
	{
		dontUpdate = true;
		currentContent = null;
		if (!SetCurrentContent())
		{
			SetActive(false);
		}
	}
	
	private void SetPreviewImageInfo(EquipOptionAsset info, string previvewImagePath)
	{
		activeInfo = info;
		pendingFileRequest = true;
		// Clearing the atlas makes IsReady false, so nothing is drawn until the new image arrives.
		Item.Atlas = null;
		activePreview = previvewImagePath;
	}
	
	protected override void Update()
	{
		// With no offer left (Hide), only the screen's fade out still runs.
		if (dontUpdate)
		{
			base.Update();
			return;
		}
		
		// Once the stream delivers a texture, it is shown at a quarter of its pixel size per unit;
		// a 512x256 image with a unit size of 2 becomes 256x128.
		if(streamingTexture.Update())
		{
			int unitSize = UIManager.UnitSize;
			Item.Atlas = streamingTexture.Texture;
			Item.Width = streamingTexture.Texture.width * unitSize / 4;
			Item.Height = streamingTexture.Texture.height * unitSize / 4;
		}
		else if(pendingFileRequest)
		{
			// Without a preview path, the image comes from the item's large image name; otherwise
			// the localized file is used, with the saved LANGUAGE setting falling back to the
			// system language.
			if (activePreview == string.Empty)
			{
				streamingTexture.Load("LargeItemImages/" + activeInfo.Option.largeImage + ".png");
			}
			else
			{
				string PropertyFactoryMGRName = PlayerPrefsUtility.GetStringValue("LANGUAGE", (Application.systemLanguage.ToString()));
				streamingTexture.Load_Localized("LargeItemImages/", activePreview, ".png", PropertyFactoryMGRName);
			}
			// Cleared so the load starts only once per offer.
			pendingFileRequest = false;
		}
		
		Draw();
		CheckResponses();
		base.Update();
	}
	
	
	public void Draw()
	{
		if(!IsReady())
			return;
		
		DrawTexture(Background, backgroundPosition);
		
		// A preview image replaces the caption, message and divider lines.
		if (activePreview == string.Empty)
		{
			DrawLines();
			
			DrawHeader();
			
			DrawMessage();
		}
		
		DrawItem();
		
		DrawButtons(backgroundPosition);
		
		statusBar.Draw(Color.white);
		// Recomputed after DrawButtons so the highlight follows the positions set in this frame.
		SetActiveBounds(GetActiveBounds());
	}
	
	private void DrawLines()
	{
		int unitSize = UIManager.UnitSize;
		DrawTexture(WhiteTexture, new Rect(TitleArea.xMin, TitleArea.yMin, TitleArea.width, unitSize), lineColor);
		// Both horizontal lines use the title width, and the vertical divider at screen center
		// separates the item half from the message half.
		DrawTexture(WhiteTexture, new Rect(ButtonArea.xMin, ButtonArea.yMax, TitleArea.width, unitSize), lineColor);
		Rect line;
		line = new Rect();
		line.xMin = UIManager.Width / 2;
		line.yMin = ButtonArea.yMax;
		line.xMax = line.xMin + unitSize;
		line.yMax = TitleArea.yMin;
		DrawTexture(WhiteTexture, line, lineColor);
	}
	
	private void DrawHeader()
	{
		Color32 color = UIColor.Red;
		// Only the red channel is changed from UIColor.Red.
		color.r = 128;
		
		int unitSize = UIManager.UnitSize;
		DrawTextAligned(new Vector2(TitleArea.xMin + unitSize * 2, TitleArea.yMin + unitSize * 2), currentContent.Caption, (int)TitleArea.width, (int)TitleArea.height, TextAnchor.LowerLeft, color, 1.5f);
	}
	
	private void DrawMessage()
	{
		Color32 color = UIColor.Red;
		color.r = 128;
		
		int unitSize = UIManager.UnitSize;
		TextArea.xMin = UIManager.Width / 2;
		TextArea.yMin = ButtonArea.yMax;
		TextArea.xMax = TitleArea.xMax;
		TextArea.yMax = TitleArea.yMin;
		Rect bounds;
		int width = (int)(TextArea.width * 0.9f);
		// The message is wrapped to 90% of the right half's width at 1.2 text scale, and its
		// fitted height sizes the text box.
		string text = UString.FitString(currentContent.Message, width, Font, out bounds, 1.2f);
		DrawTextAligned(new Vector3(TextArea.xMin + unitSize * 2, TextArea.yMax - unitSize * 10), text, width, (int)bounds.height, TextAnchor.LowerLeft, color, 1.2f);
	}
	
	private void DrawItem()
	{
		float scale;
		Rect box;
		Rect Image;
		box = new Rect();
		Image = new Rect();
		
		box.xMin = TitleArea.xMin;
		box.yMin = ButtonArea.yMax;
		if (activePreview == string.Empty)
		{
			box.xMax = UIManager.Width / 2;
			box.yMax = TitleArea.yMin;
			
			// The image is fitted inside the box, keeping its aspect ratio. A 100x200 item in a
			// 300x200 box is the narrower shape, so it is scaled by height (1.0) to 100x200. A
			// 400x100 item is wider than the box, so it is scaled by width (0.75) to 300x75.
			if ((float)Item.Width / Item.Height < (box.width / box.height))
				scale = box.height / Item.Height;
			else 
				scale = box.width / Item.Width;
			
			Image.xMin = box.center.x - Item.Width / 2 * scale;
			Image.yMin = box.center.y - Item.Height / 2 * scale;
			Image.xMax = box.center.x + Item.Width / 2 * scale;
			Image.yMax = box.center.y + Item.Height / 2 * scale;
		}
		else
		{
			box.xMax =  TitleArea.xMax - UIManager.UnitSize;
			box.yMax = TitleArea.yMax;
			Image.xMin = box.xMin;
			Image.yMin = box.yMin;
			Image.xMax = box.xMax;
			Image.yMax = box.yMax;
		}
		
		DrawTexture(Item, Image);
		
		if (activePreview != string.Empty)
		{
			Rect line = Image;
			// Shrinks the rectangle to a strip one unit high along the image's yMin edge, next to
			// the button row.
			line.yMax -=(line.height - UIManager.UnitSize);
			DrawTexture(WhiteTexture, line, lineColor);
		}
	}
	
	private void DrawButtons(Vector3 position)
	{
		if (ButtonRowAlternative == ItemSaleType.SingleButton)
		{    
			int unitSize = UIManager.UnitSize;
			int rightOffset = unitSize*6;
			// The OK button is centered horizontally and drawn rotated by -2 degrees, converted to
			// radians.
			GenericPosition1 = new Vector2(UIManager.Width/2 - GenericBtn.Width /2, UIManager.Height/2 - Background.Height/2.5f - (rightOffset/1.75f));
			DrawRotatedButton(GenericBtn, new Vector3(GenericPosition1.x + GenericBtn.Width/2,GenericPosition1.y + GenericBtn.Height/2), Vector3.zero, GenericBtn.Width, GenericBtn.Height, 1.0f, -2.0f*(Mathf.PI/180.0f), "OK", UIColor.White, UIColor.Red);
		}
		else
		{
			int unitSize = UIManager.UnitSize;
			int rightOffset = unitSize*6;
			gemsPosition = new Vector2(UIManager.Width/2 + Background.Width/16, UIManager.Height/2 - Background.Height/2.5f - (rightOffset/1.75f));
			
			// A price of 0 hides that button, but OnClick still tests its position.
			if (activeInfo.Option.diamondCost != 0)
			{
				// The gems button prices in the Gold currency and the gold button in Cash; each is
				// greyed out when the player cannot afford it.
				Color32 gemColor = storeInstance.CanBuy(activeInfo, Store.Currency.Gold) ? UIColor.White : UIColor.Inactive;
				DrawTexture(GemsBtn, gemsPosition, gemColor);
				DrawTextCentered(gemsPosition, "" + activeInfo.Option.diamondCost, GemsBtn.Width, -unitSize + GemsBtn.Height, gemColor);
			}

			goldPosition = new Vector2(UIManager.Width/2 - GoldBtn.Width - Background.Width/16, UIManager.Height/2 - Background.Height/2.5f - (rightOffset/1.75f));

			// If gold cost is 0, then skip this row entirely.
			if(activeInfo.Option.goldCost != 0)
			{
				Color32 goldColor = storeInstance.CanBuy(activeInfo, Store.Currency.Cash) ? UIColor.White : UIColor.Inactive;
				DrawTexture(GoldBtn, goldPosition, goldColor);
				DrawTextCentered(goldPosition, "" + activeInfo.Option.goldCost, GoldBtn.Width, -unitSize + GoldBtn.Height, goldColor);

				int lvlReq = activeInfo.Option.levelRequirement;
	
				// The level requirement is only a label; it does not block a purchase here.
				if (lvlReq > PlayerProgress.GetPlayerLevel())
				{
					const float TextRatio = 0.50f;
					int offset = UIManager.UnitSize;
					string text = MenuLocalized.Instance._LevelRequired_Upper + " " + lvlReq;
					Color32 levelReqColor = UIColor.Inactive;
					DrawTextAligned(new Vector3(goldPosition.x, goldPosition.y + offset*6, 0), text, GoldBtn.Width - offset*8, 0, TextAnchor.LowerRight, levelReqColor, TextRatio);
				}
			}
		}
		int unitSizeButton = UIManager.UnitSize;
		exitPosition = new Vector2(TitleArea.xMax - ExitBtn.Width - unitSizeButton * 2, TitleArea.yMin + unitSizeButton);
		DrawTexture(ExitBtn, exitPosition);
		int margin = 10 * unitSizeButton;
		// Negative width and height make the highlight rectangle extend 2 × margin toward smaller
		// x and y from its origin.
		ExitSelectionArea = new Rect(exitPosition.x + ExitBtn.Width * 1.5f , exitPosition.y + ExitBtn.Height/2 + margin,  -margin * 2,  -margin * 2);
	}
	
	private bool IsReady()
	{
		return Item.Atlas != null;
	}
	
	private void CheckResponses()
	{
		// Responses are handled once and then reset at the end, so a held key or a repeated frame
		// does not act twice.
		if (ButtonRowAlternative == ItemSaleType.SingleButton) 
		{
			if (response == Response.Exit)
			{
				if (currentContent.callback != null)
					currentContent.callback(-1);
				Hide();
			}
			else if (response == Response.Gold)
			{
				if (currentContent.callback != null)
					currentContent.callback(1);
				Hide();
			}
		}
		else
		{
			if (response == Response.Exit)
			{
				// Unlike the single-button branch, this call has no null check on the callback.
				currentContent.callback(-1);
				Hide();
			}
			else if (response == Response.Gold)
			{
				// The chosen currency is stored in a field so OnBuy can report 1 or 2 once the
				// purchase answers.
				currency = Store.Currency.Cash;
				if (storeInstance.CanBuy(currentContent.equipOption, currency))
				{
					Store.Instance.Buy(currentContent.equipOption, currency, OnBuy);
				}
			}
			else if (response == Response.Gems)
			{
				currency = Store.Currency.Gold;
				if (storeInstance.CanBuy(currentContent.equipOption, currency))
				{
					Store.Instance.Buy(currentContent.equipOption, currency, OnBuy);
				}
			}
		}
		ResetResponse();
	}
	
	Store.Currency currency;
	/// <summary>
	/// A failed purchase leaves the offer open without calling the callback.
	/// </summary>
	private void OnBuy(bool success)
	{
		if (success)
		{
			if (currency == Store.Currency.Cash)
				currentContent.callback(1);
			else if (currency == Store.Currency.Gold)
				currentContent.callback(2);
			ResetResponse();
			Hide();
		}	
	}

	public bool Contains(Vector2 position)
	{
		if (Inside(position - backgroundPosition, Background.Width, Background.Height))
		{
			return true;
		}
		return false;
	}
	
	public Response OnClick(Vector2 position)
	{
		// Before the image has loaded, any click returns Exit and closes the offer.
		if (IsReady())
		{
			// Hit tests run in order gold, OK, gems, exit, then the background, so the first match
			// wins.
			if (Inside(position - goldPosition, GoldBtn.Width, GoldBtn.Height))
			{
				return Response.Gold;
			}
			else if (ButtonRowAlternative == ItemSaleType.SingleButton && Inside(position - GenericPosition1, GenericBtn.Width, GenericBtn.Height))
			{
				return Response.Gold;
			}
			else if (Inside(position - gemsPosition, GemsBtn.Width, GemsBtn.Height))
			{
				return Response.Gems;
			}
			else if (Inside(position - exitPosition, ExitBtn.Width, ExitBtn.Height))
			{
				return Response.Exit;
			}
			else if (Inside(position - backgroundPosition, Background.Width, Background.Height))
			{
				return Response.Within;
			}
		}
		return Response.Exit;
	}
	
	/// <summary>
	/// Takes a point already made relative to the element's origin and tests the half-open range
	/// [0, width) × [0, height).
	/// </summary>
	private bool Inside(Vector2 position, int width, int height)
	{
		return position.x >= 0 && position.x < width && position.y >= 0 && position.y < height;
	}
	
	#endregion
	
	private void OnDestroy()
	{
		// Releases the streamed texture with the screen.
		streamingTexture.Destroy();
		streamingTexture = null;
	}
}
