/*
 * Shows queued reward popups one at a time over a parent screen. EnqueuePopup queues content, and
 * when none is current SetCurrentContent takes the next one and ShowDialog starts loading its
 * picture. Each Update finishes the texture load, draws the background, caption, message, picture
 * and buttons, then acts on the response that clicks or keys produced. An Exit response runs the
 * content's exit callback and Hide moves on; after the last popup the dialog deactivates and
 * re-enables its parent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RewardDialog : GuiScreen {

	/// <summary>
	/// Click result: Exit closes the current popup, Within is a click on the background that keeps
	/// it open, and None means nothing is pending.
	/// </summary>
	public enum Response : int
	{
        None = 0,
        Exit = 1,
        Within = 2
	}

    private const float buttonScale = 1.25f;
	internal UITexture Item;
	public UITexture Background;
	public UITexture exitBtn;
	public UITexture okButton;
    public bool inputActive = true;
	private Vector2 itemPosition;
	private Vector2 backgroundPosition;
	private Vector2 exitPosition;
	private Vector2 okPosition;
	private Rect TitleArea;
	private Rect ButtonArea;
	private Rect ItemArea;
	private Rect TextArea;
	private Rect ExitSelectionArea;
    private int activeElement = 0;
	private Color32 lineColor = UIColor.Black;
	private EquipOptionAsset activeInfo;
	private string activePreview    = string.Empty;
	private RewardDialogContent currentContent;
	private WWW  fileRequest;
	private bool pendingFileRequest;
	private Queue<RewardDialogContent> popupQueue;
	private StreamingTexture    streamingTexture    = new StreamingTexture();
	private Response response        = Response.None;
	/// <summary>
	/// Starts true so Update does nothing until a popup is dequeued.
	/// </summary>
	private bool dontUpdate = true;

	public static RewardDialog Instance = null;

	void Awake(){
		NetworkView networkView = gameObject.GetComponent<NetworkView>();
        // Only an unnetworked or locally owned object becomes Instance and gets a queue; SetupGUI
        // runs for every object.
        if (!ConnectionController.IsConnected || (networkView != null && networkView.isMine))
		{
			Instance = this;
            popupQueue = new Queue<RewardDialogContent>();
			SetActive(false, false);
		}
		SetupGUI();
	}

	/// <summary>
	/// Runs the exit callback and advances as an OK click would; the result is Hide's.
	/// </summary>
	protected override bool GoBack(){
		if (currentContent.exitCallback != null) {
			currentContent.exitCallback.Invoke();
		}
		return Hide();
	}

	public bool IsShown(){
		return currentContent != null;
	}

	public void EnqueuePopup(RewardDialogContent content){
		// The parent stays disabled while popups show; Hide re-enables it after the last one.
		if (parent)
        {
            parent.SetActive(false, true);
        }
		popupQueue.Enqueue(content);
		SetActive(true, false);
		// A popup added while another is current waits, since SetCurrentContent only dequeues when
		// nothing is current.
		SetCurrentContent();
	}

	/// <summary>
	/// Drops the current and pending popups without running their exit callbacks and, unlike Hide,
	/// leaves the parent inactive.
	/// </summary>
	public void ClearQueue()
	{
		currentContent = null;
        popupQueue.Clear();
		SetActive(false, false);
	}

	/// <summary>
	/// Returns true when a popup is current after the call; dequeuing resets focus to the OK button
	/// (activeElement 0) and restarts updating.
	/// </summary>
	private bool SetCurrentContent(){
		if (currentContent == null) {
			// Dequeue next popup if there's one
			if (popupQueue.Count > 0) {
				currentContent = popupQueue.Dequeue();
                activeElement = 0;
                dontUpdate = false;
                GuiScreen.canHideSliderMenu = false;
				ShowDialog ();
			} else {
                dontUpdate = true;
				return false;
			}
		}
		return true;
	}

	private void SetupGUI()
	{
		Item = ScriptableObject.CreateInstance<UITexture>();
		Item.Rectangle   = new Rect( 0, 0, 1, 1 );
		// Centers the background. Example with unit size 2: title padding 15, title height 24,
		// button area height 84, with the title strip at the far edge from backgroundPosition.y.
		backgroundPosition = new Vector3( (UIManager.Width - Background.Width) / 2, (UIManager.Height- Background.Height) / 2 );	
		float unitSize       = UIManager.UnitSize;
		float titlePadding = 7.5f * unitSize;
		float titleHeight = 12 * unitSize;
		TitleArea = new Rect(
			backgroundPosition.x + titlePadding,
			backgroundPosition.y + Background.Height - titlePadding - titleHeight,
			Background.Width - titlePadding * 2,
			titleHeight);
		float buttonPadding = 42 * unitSize;
		ButtonArea = new Rect(
			backgroundPosition.x + titlePadding,
			backgroundPosition.y, 
			Background.Width - titlePadding * 2,
			buttonPadding);
	}

    protected override bool HandleInput() 
    {
        base.HandleInput();
        bool val = !GenericPopup.Instance.IsShown();
        if( val )
        {
            if( GUINavigator.GotClick() )
            {
                Vector2 hit = GUINavigator.ToUIManagerPosition( GUINavigator.GetClickPos() );
                response = OnClick( hit );
                // Returns false once a click produced Exit, true for Within.
                return response != Response.Exit;
            }
            else if( GUINavigator.UsingHint )
            {
                if( inputActive )
                {
                    ShouldDrawBounds( true );
                    return HandleKeyInput();
                }
                else
                {
                    ShouldDrawBounds( false );
                }
            }
        }
        return val;
    }

    private Rect GetActiveBounds()
    {
        if( activeElement == 0 )
        {
            // Focus frame around OK, offset from okPosition and 1.25 times the button size.
            return new Rect( okPosition.x - UIManager.UnitSize * 5, okPosition.y - UIManager.UnitSize * 1.5f, okButton.Width * buttonScale, okButton.Height * buttonScale ); 
        }
        return ExitSelectionArea;
    }

    private bool HandleKeyInput()
    {
        if( GUINavigator.IsConfirmDown() )
        {
            // Confirm and cancel both close the popup; true reports that a key was consumed.
            if( activeElement == 0 || activeElement == 1 )
            {
                response = Response.Exit;
            }
            return true;
        }
        else if( GUINavigator.IsCancelDown() )
        {
            response = Response.Exit;
            return true;
        }
        return false;
    }

	public Response GetResponse(){
		return response;
	}
	
	public void ResetResponse(){
		response  = Response.None;
	}

	public void ShowDialog(){
		ResetResponse ();
        setStreamingImage( currentContent.streamingImage );
		
	}

	/// <summary>
	/// SetCurrentContent leaves dontUpdate true only when the queue was empty, so the dialog closes
	/// only after the last popup. Returns true when it closed, false when the next popup was shown.
	/// </summary>
	public bool Hide(){
		currentContent = null;
		bool boolReturn = SetCurrentContent();
		dontUpdate = !boolReturn || dontUpdate;
		if (dontUpdate) {
			SetActive (false, true);
			if (parent && parent.guiState != GUIState.Disabled)
			{
				parent.SetActive (true, true);
			}
        }
		return dontUpdate;
	}

	private void setStreamingImage( string previvewImagePath ){
		// Clearing the atlas makes IsReady false, so the picture is hidden and OnClick answers
		// Exit to any click until the new texture arrives.
		pendingFileRequest = true;
		Item.Atlas = null;
		activePreview = previvewImagePath;
	}

	protected override void Update(){
		if (dontUpdate) 	return;
		
		// Integer arithmetic: a 512 by 256 picture with unit size 2 becomes 256 by 128.
		if (streamingTexture.Update ()) {
			int unitSize = UIManager.UnitSize;
			Item.Atlas  = streamingTexture.Texture;
			Item.Width  = streamingTexture.Texture.width  * unitSize / 4;
			Item.Height = streamingTexture.Texture.height * unitSize / 4;
		} else if( pendingFileRequest ){
			// An empty path falls back to the large image of activeInfo; without one, no picture
			// loads.
			if( activePreview == string.Empty ){
				if( activeInfo != null )
					streamingTexture.Load( 
						"LargeItemImages/" + activeInfo.Option.largeImage + ".png" );
			} else {
				// The LANGUAGE preference, defaulting to the system language, selects the
				// localized file.
				string lang = PlayerPrefsUtility.GetStringValue("LANGUAGE", Application.systemLanguage.ToString());
				streamingTexture.Load_Localized("LargeItemImages/", activePreview, ".png", lang );
			}
			// Cleared after one attempt, so each setStreamingImage call starts one load.
			pendingFileRequest = false;
		}
		Draw ();
		CheckResponses ();
		base.Update ();
	}

	public void Draw()
	{
		DrawTexture( Background, backgroundPosition );
        // With a preview path the picture replaces the divider lines, caption and message.
        if (activePreview == string.Empty) {
            DrawLines();
            DrawHeader();
            DrawMessage();
        }
		if( IsReady() )
        {
            DrawItem();
        }
		DrawButtons( backgroundPosition );
        SetActiveBounds(GetActiveBounds());
	}

	private void DrawLines()
	{
        float unitSize = UIManager.UnitSize;
		// The lines mark the title edge, the button area edge and a vertical divider at screen
		// center, which splits the body into an item box on the left and a text box on the right.
		DrawTexture( WhiteTexture, new Rect( TitleArea.xMin, TitleArea.yMin, TitleArea.width, unitSize ), lineColor );
        DrawTexture( WhiteTexture, new Rect( ButtonArea.xMin, ButtonArea.yMax, TitleArea.width, unitSize ), lineColor );
        Rect verticalLineArea = new Rect();
        verticalLineArea.xMin = UIManager.Width / 2;
        verticalLineArea.yMin = ButtonArea.yMax;
        verticalLineArea.xMax = verticalLineArea.xMin + unitSize;
        verticalLineArea.yMax = TitleArea.yMin;
        DrawTexture( WhiteTexture, verticalLineArea, lineColor );
	}

    private void DrawHeader()
    {
        Color32 color = UIColor.Red;
        color.r = 128;
        float unitSize = UIManager.UnitSize;

        DrawTextAligned( new Vector2(TitleArea.xMin + unitSize * 2, TitleArea.yMin + unitSize * 2), currentContent.caption, (int)TitleArea.width, (int)TitleArea.height, TextAnchor.LowerLeft, color, 1.5f );
    }

    private void DrawMessage()
    {
        Color32 color = UIColor.Red;
        color.r = 128;

        float unitSize = UIManager.UnitSize;
        // TextArea is the right half of the body, and the message wraps to 90% of its width.
        TextArea.xMin = UIManager.Width / 2;
        TextArea.yMin = ButtonArea.yMax;
        TextArea.xMax = TitleArea.xMax;
        TextArea.yMax = TitleArea.yMin;
        int textWidth = (int)(TextArea.width * 0.9f);
        Rect sizeRect;
        string text = UString.FitString(currentContent.message, textWidth, Font, out sizeRect, 1.2f);

        DrawTextAligned( new Vector3(TextArea.xMin + unitSize * 2, TextArea.yMax - unitSize * 10), text, textWidth, (int)sizeRect.height, TextAnchor.LowerLeft, color, 1.2f );
    }

	private void DrawItem()
	{
        float scale;
        Rect box = new Rect();
        box.xMin = TitleArea.xMin;
        box.yMin = ButtonArea.yMax;
        Rect itemRect = new Rect();
        if (activePreview == string.Empty) {
            box.xMax = UIManager.Width / 2;
            box.yMax = TitleArea.yMin;
            // Keeps the aspect ratio. Example: a 100 by 50 picture in a 200 by 200 box: ratio 2 is
            // not below 1, so scale is 200/100 = 2 and the picture is 200 by 100, centered.
            if ( (float)Item.Width / Item.Height < box.width / box.height )
            {
                scale = box.height / Item.Height;
            } 
            else 
            {
                scale = box.width / Item.Width;
            }
            itemRect.xMin = box.center.x - Item.Width / 2 * scale;
            itemRect.yMin = box.center.y - Item.Height / 2 * scale;
            itemRect.xMax = box.center.x + Item.Width / 2 * scale;
            itemRect.yMax = box.center.y + Item.Height / 2 * scale;
        } else {
            // A preview is stretched over the whole body, one unit short of the title's right end,
            // ignoring aspect ratio.
            box.xMax = TitleArea.xMax - (UIManager.UnitSize);
            box.yMax = TitleArea.yMax;
            itemRect.xMin = box.xMin;
            itemRect.yMin = box.yMin;
            itemRect.xMax = box.xMax;
            itemRect.yMax = box.yMax;
        }
        DrawTexture( Item, itemRect );
        if (activePreview != string.Empty) {
            Rect line = itemRect;
            // Shrinks line to a one-unit strip along the bottom edge of the picture.
            line.yMax -= line.height - UIManager.UnitSize;
            DrawTexture( WhiteTexture, line, lineColor );
        }
	}

	private void DrawButtons( Vector3 position ){
		float scaledUnit = UIManager.UnitSize * 6;

        // OK is centered horizontally and sits below screen center by the background height
        // divided by 2.65 plus 6 units divided by 1.75.
        okPosition = new Vector2(UIManager.Width / 2 - okButton.Width / 2, UIManager.Height / 2 - (Background.Height / 2.65f) - scaledUnit / 1.75f);
		Vector2 pos = new Vector2(okPosition.x + okButton.Width * 0.5f, okPosition.y + okButton.Height * 0.5f);
		DrawTexture (okButton, pos, okButton.Width, okButton.Height, 0, UIColor.White);
		// The label reads "NEXT" while more popups are waiting.
		DrawRotatedText( pos, Vector2.zero, 0, 1, popupQueue.Count > 0 ? "NEXT" : "OK", UIColor.White );

		float unitSize = UIManager.UnitSize;
        exitPosition = new Vector2( TitleArea.xMax - exitBtn.Width - unitSize * 2, TitleArea.yMin + unitSize );
		DrawTexture( exitBtn, exitPosition );
        float hitOffset = unitSize * 10;
        // Exit's focus area: its origin lies 1.5 button widths and half a height plus 10 units
        // from exitPosition, and the negative width and height of 20 units make it extend back
        // from there.
        ExitSelectionArea = new Rect( exitPosition.x + exitBtn.Width * 1.5f, exitPosition.y + exitBtn.Height / 2 + hitOffset , -hitOffset * 2, -hitOffset * 2);
	}

	private bool IsReady()
	{
		return Item.Atlas != null;
	}

	private void CheckResponses(){
		// The response is cleared every frame, so each click is acted on once.
		if (response == Response.Exit) {
			if (currentContent.exitCallback != null) {
				currentContent.exitCallback.Invoke();
			}
			Hide ();
		}
		ResetResponse ();
	}

	public Response OnClick( Vector2 position )
	{
		if( IsReady() )
		{
			// Exit and OK are tested before the background so they win over it; a click outside
			// all three, or any click before the picture loads, returns Exit.
			if( Inside( position - exitPosition, exitBtn.Width, exitBtn.Height ) )
			{
				return Response.Exit;
			}
			else if( Inside( position - okPosition, okButton.Width, okButton.Height ) )
			{
				return Response.Exit;
			}
			else if( Inside( position - backgroundPosition, Background.Width, Background.Height ) )
			{
				return Response.Within;
			}
		}
		return Response.Exit;
	}

	private bool Inside( Vector2 position, int width, int height )
	{
		return position.x >= 0 && position.x < width && position.y >= 0 && position.y < height;
	}

	private void OnDestroy(){
		streamingTexture.Destroy();
		streamingTexture = null;
	}
}
