/*
 * Shows queued modal popups one at a time. Callers enqueue GenericPopupContent; SetCurrentContent
 * dequeues the next item and SetupGUI lays out the background, caption, message and button
 * rectangles for it. Update draws the popup each frame and then lets the base class route input. A
 * click or the confirm key picks a button's response and cancel sends -1, passed to the content's
 * callback when one is set, before Hide moves to the next item or deactivates the screen once the
 * queue is empty. Popups queued statically before an instance wakes are adopted by Awake, and the
 * static canHideSliderMenu flag is held false while content is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GenericPopup : GuiScreen
{
    #region STATIC
    /// <summary>
    /// Set by Awake only when no connection is active or the attached NetworkView is owned locally;
    /// GuiScreen.HandleInput reads it to ignore back input while a popup is up.
    /// </summary>
    public static GenericPopup Instance = null;

    /// <summary>
    /// Holds popups from EnqueuePopupStatic; an instance that wakes while it is non-empty adopts
    /// this same queue object, so later static enqueues land in that instance's queue.
    /// </summary>
    static Queue crossScreenPopups = new Queue();

    #endregion

    #region MEMBERS

    /// <summary>
    /// Pending content; the head moves into currentContent one item at a time.
    /// </summary>
    private Queue popupQueue;

    public UITexture background;

    public UITexture button;

    private string formatedMessage = null;

	/// <summary>
	/// Index of the highlighted button, reset to 0 for each new content and wrapped by horizontal
	/// input.
	/// </summary>
	private int activeElement = 0;

	private Rect backgroundArea;

	private Rect captionArea;

	private Rect messageArea;

	private Rect btnArea;

	private GenericPopupContent currentContent = null;

    private Vector3[] buttonPositions;

    /// <summary>
    /// True whenever no content is shown, so Update returns at once and never touches a null
    /// currentContent.
    /// </summary>
    private bool dontUpdate = true;

    #endregion

    void Awake()
    {
        activeFont = Font;
        NetworkView netView = this.gameObject.GetComponent<NetworkView>();
        // Only the local copy becomes Instance; it starts visible at once if static popups were
        // queued before it woke, otherwise hidden with its own empty queue.
        if (!ConnectionController.IsConnected || (netView != null && netView.isMine))
        {
            Instance = this;
            if (crossScreenPopups.Count != 0)
            {
                popupQueue = crossScreenPopups;
                SetActive(true, false);
                SetCurrentContent();
            }
            else
            {
                popupQueue = new Queue();
                SetActive(false, false);
            }
        }
    }

    /// <summary>
    /// The default caption area of the current popup, for a drawFn that keeps it.
    /// </summary>
    public Rect CaptionArea { get { return captionArea; } }

    /// <summary>
    /// Button responses that callers name; Close only dismisses.
    /// </summary>
    public static class Response
    {
        public const int Close = 1;
    }

    public bool IsShown()
    {
        return currentContent != null;
    }

    public static void EnqueuePopupStatic(GenericPopupContent content)
    {
        crossScreenPopups.Enqueue(content);
    }

    public void EnqueuePopup(GenericPopupContent content)
    {
        this.popupQueue.Enqueue(content);

        // Activation comes before SetCurrentContent; if a popup is already shown, the new one only
        // waits in the queue.
        SetActive(true, false);
        SetCurrentContent();
    }

    public void ClearQueue()
    {
        GuiScreen.canHideSliderMenu = true;
        dontUpdate = true;
        currentContent = null;
        this.popupQueue.Clear();
        SetActive(false, false);
    }

    #region PRIVATE
    /// <summary>
    /// Returns true when content is showing, whether already or freshly dequeued; returns false and
    /// leaves dontUpdate set when nothing is queued.
    /// </summary>
    private bool SetCurrentContent()
    {
        if (currentContent == null)
        {
            if (popupQueue.Count > 0)
            {
                currentContent = (GenericPopupContent)popupQueue.Dequeue();
                // The slots are sized from buttonsText, which the GenericPopupContent constructor
                // makes numButtons long.
                if (currentContent.numButtons > 0)
                {
                    buttonPositions = new Vector3[currentContent.buttonsText.Length];
                }
                activeElement = 0;
                SetupGUI();
                dontUpdate = false;

                GuiScreen.canHideSliderMenu = false;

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

        UITexture temp = background;

        if (currentContent.backgroundTexture != null)
            temp = currentContent.backgroundTexture;

		int backgroundWidth = temp.Width;
		int backgroundHeight = temp.Height;

        // Three buttons get a background 1.5 times as wide; the height keeps the texture's size.
        if (currentContent.numButtons == 3)
            backgroundWidth = (int)(temp.Width * 1.5f);

		// Centred on screen; for example a screen 1280 wide and a background 400 wide give x =
		// 440.
		Vector3 backgroundPosition = new Vector3((UIManager.Width - backgroundWidth) / 2, 
			    (UIManager.Height - backgroundHeight) / 2);

        float PixelSize = UIManager.UnitSize;
        // Buttons sit 12 units in from the background's yMin edge; two buttons are split by a
        // 2-unit gap around the centre.
        float pixelY = UIManager.UnitSize * 12;
        if(currentContent.numButtons == 1)
        {
            buttonPositions[0] = backgroundPosition + new Vector3((backgroundWidth - button.Width) / 2, pixelY);
        }
        else if (currentContent.numButtons == 2)
        {
            buttonPositions[0] = backgroundPosition + new Vector3((backgroundWidth / 2) - PixelSize - button.Width, pixelY);
            buttonPositions[1] = backgroundPosition + new Vector3((backgroundWidth / 2) + PixelSize, pixelY);
        }
        else if (currentContent.numButtons == 3)
        {
            // The middle button is centred, and the outer two sit one button width plus one unit
            // to either side of it.
            buttonPositions[1] = backgroundPosition + new Vector3((backgroundWidth / 2) - button.Width / 2, pixelY);
            buttonPositions[0] = buttonPositions[1];
            buttonPositions[0].x -= PixelSize + button.Width;
            buttonPositions[2] = buttonPositions[1];
            buttonPositions[2].x += PixelSize + button.Width;
        }

		backgroundArea = new Rect((UIManager.Width - backgroundWidth) / 2, (UIManager.Height - backgroundHeight) / 2, 
			                       backgroundWidth, backgroundHeight);

        // Example for a 480 by 320 background: caption height 50, left inset 35, usersOffset about
        // 11.55, so the caption is 445 wide and 38.45 high, 61.55 below yMax, and the 64-high
        // message area lies directly under it.
        float captionYrelative, captionXrelative;
        captionYrelative = 0.15625f;
        captionXrelative = 0.072916664f;
        float captionHeight = backgroundHeight * captionYrelative;
        float captionOffsetX = backgroundWidth * captionXrelative;
        float usersOffset = captionOffsetX * 0.33f;
		captionArea = new Rect(backgroundArea.xMin + captionOffsetX, backgroundArea.yMax - 
            captionHeight - usersOffset, backgroundArea.width - captionOffsetX, captionHeight - usersOffset);
		
		float messageHeight = backgroundHeight * 0.2f;
		messageArea = new Rect(captionArea.xMin, captionArea.yMin - messageHeight, captionArea.width, messageHeight);

        // The message is fitted once here, so Update only draws the cached string.
        formatedMessage = UString.FitString(currentContent.message, messageArea.width, this.Font, 0.8f);
    }

    #endregion

    protected override bool HandleInput()
    {
        // The base result is ignored; it is false here anyway, because this popup counts as shown.
        base.HandleInput();

		if (GUINavigator.GotClick())
		{
			int res = -1;
			// With no buttons, any click dismisses with -1, and the method returns false even
			// though it hid the popup.
			if (currentContent.numButtons == 0)
			{
				if (currentContent.callback != null)
				{
					currentContent.callback(res);
				}
				Hide();
			}
			else
			{
				// With buttons, a click outside every button does nothing and the popup stays.
				Vector2 clickPos = GUINavigator.ToUIManagerPosition(GUINavigator.GetClickPos());
				res = OnClick(clickPos);
				if (res != -1)
				{
					if (currentContent.callback != null)
					{
						currentContent.callback(res);
					}
					Hide();
				}
			}
			return res != -1;
		}

		// Keys are read only in frames without a click; hint mode also turns on the highlight
		// drawn around the active button.
		if(GUINavigator.UsingHint)
		{
			ShouldDrawBounds(true);
			return HandleKeyInput();
		}

		return HandleKeyInput();
    }

    private Rect GetActiveBounds()
    {
        return new Rect(buttonPositions[activeElement].x, buttonPositions[activeElement].y, button.Width, button.Height);
    }

	bool HandleKeyInput()
    {
        if (GUINavigator.IsConfirmDown())
        {
            int res = -1;
            // Confirm on a popup with no buttons reports -1, the same as cancel.
            if (currentContent.buttonsResponses.Length > 0)
                res = currentContent.buttonsResponses[activeElement];

			if (currentContent.callback != null)
            {
                currentContent.callback(res);
            }
            Hide();
            return true;
        }
        else if (GUINavigator.IsCancelDown())
        {
			if (currentContent.callback != null)
            {
                currentContent.callback(-1);
            }
            Hide();
			return true;
        }
        else
        {
            float horz = GUINavigator.GetHorizontal();
            if (horz != 0)
            {
                // One step per call with non-zero horizontal input, wrapping around; with 3
                // buttons, left from 0 goes to 2 and right from 2 goes to 0.
                activeElement += (horz < 0 ? -1 : 1);
                if (activeElement < 0)
                {
                    activeElement = currentContent.buttonsResponses.Length - 1;
                }
                else if (activeElement >= currentContent.buttonsResponses.Length)
                {
                    activeElement = 0;
                }
                return true;
            }
        }
        return false;
    }

    public void Hide()
    {
        // The flags are reset before SetCurrentContent, which sets them again when more content is
        // queued, so the screen stays active and shows the next popup straight away.
        GuiScreen.canHideSliderMenu = true;
        dontUpdate = true;
        currentContent = null;
        if (!SetCurrentContent())
        {
            SetActive(false, false);
        }
    }

    protected override void Update()
    {
        if (dontUpdate)
            return;

        if (currentContent.backgroundTexture != null)
        {
            DrawTexture(currentContent.backgroundTexture, backgroundArea);
        }
        else
        {
            DrawTexture(background, backgroundArea);
        }

        Rect caption = captionArea;
        // drawFn may draw custom content and write the caption rect to use; returning false skips
        // both the caption and the message, while the buttons are still drawn.
        if (currentContent.drawFn == null || 
		    currentContent.drawFn(this, backgroundArea, out caption) == true)
        {
            DrawScaledTextAligned(new Vector3(caption.xMin, 
                caption.yMin), currentContent.caption, (int)(caption.width), (int)(caption.height), TextAnchor.LowerLeft, 
                UIColor.Red, 1, caption.width * 0.9f); 

            // The message is fitted to 90% of the caption width, not of its own area.
            DrawScaledTextAligned(new Vector3(messageArea.xMin, messageArea.yMin), formatedMessage, 
			                      (int) (messageArea.width), (int) (messageArea.height), TextAnchor.UpperCenter, UIColor.DarkGray, 
                                  0.7f, caption.width * 0.9f);
		}
        for (int k = 0; k < currentContent.numButtons; k++)
        {
            // Stored positions are corners, while DrawRotatedButton takes the centre, so half the
            // button size is added.
            DrawRotatedButton(button, buttonPositions[k] + new Vector3(button.Width / 2, button.Height / 2), Vector3.zero, 
                button.Width, button.Height, 1.5f, 0, currentContent.buttonsText[k].ToUpper(), UIColor.White, UIColor.White);
        }
		
		if (currentContent.numButtons > 0)
		{
			SetActiveBounds(GetActiveBounds());
		}

        base.Update();
    }

    /// <summary>
    /// Example: a button at (100, 50) sized 120 by 40 and a click at (150, 60) give the local point
    /// (50, 10), which is inside, so that button's response is returned.
    /// </summary>
    public int OnClick(Vector2 position)
    {
        if (currentContent.numButtons == 0)
            return -1;
        for (int i = 0; i < buttonPositions.Length; i++)
        {
            Vector3 buttonPosition = new Vector3(position.x, position.y) - buttonPositions[i];
            if (Inside(buttonPosition, button.Width, button.Height))
            {
                return currentContent.buttonsResponses[i];
            }
        }
        return -1;
    }

    private bool Inside(Vector2 position, int width, int height)
    {
        // Half-open test: x = 0 and y = 0 count as inside, while x = width or y = height do not.
        return position.x >= 0 && position.x < width && position.y >= 0 && position.y < height;
    }
}

/// <summary>
/// Data for one popup; the constructor sizes buttonsText and buttonsResponses to numButtons, and
/// the callback receives the chosen response or -1.
/// </summary>
public class GenericPopupContent
{
    public int numButtons;
    public string caption;
    public string message;
    public string[] buttonsText;
    public int[] buttonsResponses;
    public DialogCallback callback;
    public ContentDrawer drawFn;
    public UITexture backgroundTexture;

    public GenericPopupContent(int numButtons)
    {
        this.numButtons = numButtons;
        this.caption = string.Empty;
        this.message = string.Empty;
        this.buttonsText = new string[numButtons];
        this.buttonsResponses = new int[numButtons];
        this.backgroundTexture = null;
        this.callback = null;
        this.drawFn = null;
    }
}
