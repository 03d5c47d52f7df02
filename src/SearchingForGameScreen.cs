/*
 * Shows the matchmaking wait screen: every Update polls the connection status, draws a spinning
 * circle with status text and a Cancel button, and after a short delay queues a failure popup when
 * matchmaking fails. Leaving the screen, whether by Cancel, the popup or missing internet, goes
 * through GoBack, which tears down the connection. Everything is drawn with the alpha of
 * textColor, which the in and out animations drive.
 */
using UnityEngine;

public class SearchingForGameScreen : GuiScreen 
{
	public	UITexture	circletexture;
	public	UITexture	buttontexture;
	
	/// <summary>
	/// Its alpha is the fade level for all drawing on this screen; only UpdateGUIAlpha changes it.
	/// </summary>
	private	Color32		textColor = UIColor.Text;
	
	/// <summary>
	/// Rebuilt on each DrawStatus call and read by GetTouchInput for hit testing; before the first
	/// draw it is the all-zero default Rect.
	/// </summary>
	private	Rect		CancelButtonRect;
	
	private const		float	FailWait = 0.5f;		// we have to wait before showing the popup because there's a delay when disconnecting from the master server

	private MatchmakingStatus currentStatus;			// used during update to determine duration of fail wait
	private float currentTimer;							// used to count time since failure
	
	
	protected override void InitializeScreen()
	{
		base.InitializeScreen();
	}
	
	protected override void ScreenWillAppear()
	{
		base.ScreenWillAppear();
		// Reset each time the screen opens, so elapsed failure time from an earlier visit does not
		// carry over.
		currentTimer = 0.0f;
		currentStatus = MatchmakingStatus.Nothing;
		
		// Without network access an OK popup is queued and the screen backs out at once, which
		// also runs the teardown in GoBack.
		if( Application.internetReachability == NetworkReachability.NotReachable ) 
		{
			GenericPopupContent popup = new GenericPopupContent(1);
			popup.caption = MenuLocalized.Instance.Get(MenuLocalizedID.InternetRequiredCaption).ToUpper();
			popup.message = MenuLocalized.Instance.Get(MenuLocalizedID.InternetRequiredMessage).ToUpper();
			popup.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.Ok).ToUpper();
			popup.buttonsResponses[0] = 1;
			GenericPopup.Instance.EnqueuePopup( popup );
			
			GoBack();
		}
	}
	
	protected override bool GoBack()
	{
		// Teardown happens only if base navigation succeeds: a live connection is disconnected,
		// otherwise multiplayer mode is switched off.
		if( base.GoBack() )
		{
			if( ConnectionController.IsConnected )
				ConnectionController.Disconnect();
			else
				ConnectionController.UseMultiplayer( false, false );
			
			return true;
		}
		return false;
	}	
		
	protected override void Update ()
	{
		base.Update ();
										
		// timer for popup
		currentStatus = ConnectionController.GetStatus();
		// The timer only grows on frames where the status is Failed.
		if( currentStatus == MatchmakingStatus.Failed )
		{
			currentTimer += Time.deltaTime;
			
			// Example: at 60 fps the popup is queued on about the 31st failed frame, once more
			// than 0.5 seconds have passed, and only if no other popup is showing.
			if( currentTimer > FailWait && !GenericPopup.Instance.IsShown() )
			{
				GenericPopupContent popup = new GenericPopupContent(1);
				popup.caption = MenuLocalized.Instance.Get(MenuLocalizedID.ConnectionFailed_Caption).ToUpper();
				popup.message = MenuLocalized.Instance.Get(MenuLocalizedID.ConnectionFailed_Message).ToUpper();
				popup.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.Ok).ToUpper();
				popup.buttonsResponses[0] = 1;
				// Dismissing the popup hides the screen and then calls GoBack, so the teardown
				// branch runs after the Disconnect below.
				popup.callback = delegate(int callbackResponse)
				{
					// set the screen to be hidden gracefully
					SetActive( false, false, null );
				
					// go back
					GoBack();
				};
				GenericPopup.Instance.EnqueuePopup( popup );
				
				// disconnect completely and quit out
				ConnectionController.Disconnect();
			}
		}	
	
		// timer for full fade-in
		if(CurrentGUIState == GUIState.Active && textColor.a != 255 )
			UpdateGUIAlpha( 1.0f );
		
		// draw the status images
		DrawStatus();
	}	
	
	private void DrawStatus()
	{
		// Nothing is drawn, and CancelButtonRect keeps its previous value, while any popup is
		// showing.
		if( GenericPopup.Instance.IsShown() )
			return;
	
		string text = string.Empty;
		
		// circle animation
		float size = UIManager.Height/4;
		// The circle is a quarter of the UI height, centred a third of the way across; a quarter
		// of that is the Cancel button's margin from the top and right edges. Example: height 768
		// gives a 192 circle and a 48 margin.
		float button = size/4f;
		float wdivide = UIManager.Width/3;
		Rect circlerect = new Rect( wdivide - size / 2, UIManager.Height/2 - size / 2, size, size );
		// The angle grows from real time, so the circle keeps spinning regardless of the game's
		// time scale.
		DrawTexture( circletexture, circlerect.center, circlerect.width, circlerect.height, Time.realtimeSinceStartup * 2, textColor );
		
		// status
		if( currentStatus == MatchmakingStatus.SearchingServer )
		{
			// Both values are truncated to whole seconds.
			int seconds = (int)ConnectionController.GetConnectionTimer();
			int maxSeconds = (int)ConnectionController.ConnectionTimeOut;
			const float fontDivisor = 128;
			const int maxTimeOut = 1000;
			
			float fontScale = circlerect.height/fontDivisor;
			
			// Timeouts under 1000 show as "seconds/max" on one line; larger ones stack the two
			// numbers around a thin bar. Example: circle height 192 gives font scale 1.5, a bar
			// 134.4 wide and 4.48 high, and numbers placed 33.6 above and below the centre.
			if( maxSeconds < maxTimeOut )
				DrawRotatedText( circlerect.center,Vector3.zero,0.0f,fontScale,seconds + "/" + maxSeconds, textColor );
			else
			{
				float backwidth = circlerect.width * 0.7f;
				float backdivisor = 30;
				float labelheight = backwidth/backdivisor;
				Rect retRect = new Rect(circlerect.center.x - backwidth/2,circlerect.center.y - labelheight/2,backwidth,labelheight);
				HighlightRect( retRect, textColor );
				
				DrawRotatedText( circlerect.center + new Vector2(0,backwidth/4),Vector3.zero,0.0f,fontScale,seconds.ToString(), textColor );
				DrawRotatedText( circlerect.center - new Vector2(0,backwidth/4),Vector3.zero,0.0f,fontScale,maxSeconds.ToString(), textColor );
			}
			text = "SEARCHING FOR PLAYERS...";
		}
		else if( currentStatus == MatchmakingStatus.ConnectingServer )
		{
			text = "CONNECTING TO SERVER...";
		}
		else if( currentStatus == MatchmakingStatus.SetupServer )
		{
			text = "NO GAMES AVAILABLE, HOSTING...";
		}

		DrawRotatedText( circlerect.center + new Vector2(0, circlerect.height * 0.75f),Vector3.zero,0.0f,circlerect.height/128,text, textColor );
		
		// Cancel button
		CancelButtonRect = new Rect( UIManager.Width - button - buttontexture.Width, button, buttontexture.Width,buttontexture.Height);
		DrawTexture( buttontexture, CancelButtonRect, textColor );		
		// Fill and shadow copy the text alpha so the button label fades with the rest of the
		// screen.
		Color32 fill = new Color32(180,180,180,textColor.a);
		Color32 shadow = new Color32((byte)0,(byte)0,(byte)0,textColor.a);				

		// The label scale follows the texture height, so a 64 pixel tall button gives scale 1.0.
		float scale = CancelButtonRect.height/64;

		DrawRotatedButton( buttontexture, CancelButtonRect.center, Vector3.zero,CancelButtonRect.width, CancelButtonRect.height, scale, 0.0f, MenuLocalized.Instance._Exit_Upper, fill, shadow );		
	}
	
	protected override bool HandleInput()
	{
		// no input when setting up server or connecting
		if( currentStatus == MatchmakingStatus.SetupServer || currentStatus == MatchmakingStatus.ConnectingServer )
			return false;
		
		if( !base.HandleInput() ) 
			return false;
		
		GetTouchInput();		
		return true;
	}
	
	private void GetTouchInput()
	{
		if (Input.GetMouseButtonDown(0)) 
		{
			// Converts mouse pixels into UIManager coordinates by scaling each axis by the ratio
			// of UI size to screen size.
			Vector2 touchPos = new Vector2((Input.mousePosition.x / Screen.width) * UIManager.Width, (Input.mousePosition.y / Screen.height) * UIManager.Height);
			
			if( Inside( touchPos, CancelButtonRect ) )
			{
				SetActive( false, true, null );
				GoBack();						
			}
		}
	}
	
	private bool Inside( Vector2 position, Rect area )
	{
		// Edges count as inside.
		return position.x >= area.xMin && position.x <= area.xMax && position.y >= area.yMin && position.y <= area.yMax; 
	}
	
		private void HighlightRect( Rect rect, Color32 color )
	{
		Vector3 corner = new Vector3(rect.x,rect.y);
		// The white texture's atlas rect is shrunk by half its height on each side before the quad
		// is drawn with it.
		Rect texRect = WhiteTexture.Rectangle;
		float divider = (float)WhiteTexture.Height / (float)WhiteTexture.Atlas.height;
		float border = texRect.height;
		texRect.yMin += border / 2;
		texRect.yMax -= border / 2;
		texRect.xMin += border / 2;
		texRect.xMax -= border / 2;
		UIManager UIPa = UIManager.Instance();
		UIPa.DrawQuad( WhiteTexture.Atlas, corner, new Vector3(rect.width,0,0), new Vector3(0,rect.height,0),texRect ,color);
	}	
	
	protected override void UpdateAnimation()
	{
		base.UpdateAnimation();

		float animValue = AnimationValue;
		if(CurrentGUIState == GUIState.AnimateIn)
		{
			// Both directions map animValue 0.5 to alpha 0 and 1 to alpha 1; Lerp clamps t, so
			// values below 0.5 stay at 0. Example: 0.75 gives t 0.5 and alpha byte 127.
			float colorAlpha = Mathf.Lerp(0.0f,1.0f, (animValue*2)-1);
			UpdateGUIAlpha(colorAlpha);
		}
		else if(CurrentGUIState == GUIState.AnimateOut)
		{
			float colorAlpha = Mathf.Lerp(0.0f,1.0f, (animValue*2)-1);
			UpdateGUIAlpha(colorAlpha);
		}
	}	
	
	void UpdateGUIAlpha(float alphaValue)
	{
		// A value of 1.0 gives 255, which is what the check in Update uses to stop reapplying full
		// alpha.
		textColor.a = (byte)(255.0f * alphaValue);
	}
}
