/*
 * Runs a timed on-screen event. StartEvent takes control and the weapon away from the player, and
 * its overload also installs buttons and a click callback. While drawing is on, Update draws each
 * active button with a pulsing colour and reports a click inside one to the callback by its
 * ButtonIndex. EndEvent gives control back and stops drawing. UpdateButton and DrawButton do the
 * same hit test and drawing for a single button that the caller keeps.
 */
using UnityEngine;
using System;
using Dead;

public class TimedEventController : GuiScreen
{
    
	/// <summary>
	/// ButtonIndex is the value passed to the callback; it does not depend on the button's place in
	/// the array.
	/// </summary>
	public struct EventButton
	{
		public UITexture Texture;
		public Vector2 Position;
		public int ButtonIndex;
		public bool IsActive;
	}
    /// <summary>
    /// Delvares the delegate for the TimedEvent Controler callbacks
    /// </summary>
	public delegate void TimedEventCallback(int buttonIndex);
	
	public Dead.Player player;
	public UITexture defaultButton;
	public UITexture reviveButton;
    private EventButton[] currentButtons;
    private Rect[] buttonAreas;
		
	private bool drawButtons = false;
	private bool eventActive = false;
	
	private TimedEventCallback buttonCallback;

    public bool isEventActive { get { return eventActive; } }

    public TimedEventController()
    {
		
	}
    /// <summary>
    /// Returns the default button
    /// </summary>
    /// <param name="randomPosition">If false, the position is left at zero. Otherwise, a random position is set</param>
    /// <returns>Owns an texture an Ovr Coordinates an an activity state</returns>
	public EventButton GetButton(bool randomPosition)
	{
		// Position stays zero unless a random one is requested; a random position keeps the
		// default texture's full width and height inside the UI area.
		EventButton button = new EventButton();
		button.Texture = defaultButton;
		button.IsActive = true;
		if(randomPosition)
		button.Position = new Vector2(UnityEngine.Random.Range(0, UIManager.Width - defaultButton.Width), UnityEngine.Random.Range(0, UIManager.Height - defaultButton.Height));
		return button;
	}


	void Awake() 
	{
		eventActive = false;
		// The component starts disabled, so Unity does not call Update until StartEvent enables
		// it.
		enabled = false;
	}
	
	public void StartEvent()
	{
		player.SetPlayerControll(false,false);
		player.ShowWeapon(false);
		eventActive = true;
		enabled = true;
	}
	
	public void StartEvent(EventButton[] buttons, TimedEventCallback buttonCallback)
	{
		StartEvent();
		SetButtons(buttons);
		ShowButtons(true);
		SetCallback(buttonCallback);
	}
	
	public void SetButtons(params EventButton[] buttons)
	{
		currentButtons = buttons;
        // Areas are resized to match but filled only by Draw, which runs at the start of each
        // Update before the click test.
        buttonAreas = new Rect[currentButtons.Length];
	}
	
	public void SetCallback(TimedEventCallback callback)
	{
		buttonCallback = callback;
	}
	
	public void ShowButtons(bool show)
	{
		drawButtons = show;
	}
	
	public void EndEvent()
	{
		player.SetPlayerControll(true,true);
		player.ShowWeapon(true);
		eventActive = false;
		ShowButtons(false);
		enabled = false;
	}
	
	protected override void Update()
	{
		base.Update();
		// Draw also refreshes buttonAreas, so the click test uses this frame's rectangles; when
		// drawing is off or no buttons are set, clicks are ignored.
		if (!Draw()) return;
		// Check for click
		if (!GUINavigator.GotClick())
            return;

        Vector2 p = GUINavigator.ToUIManagerPosition(GUINavigator.GetClickPos());
        // Find what (if any) button we clicked
        for (int i = 0; i < currentButtons.Length; i++)
        {
            if (currentButtons[i].IsActive && buttonAreas[i].Contains(p))
            {
                if (buttonCallback != null)
                    buttonCallback(currentButtons[i].ButtonIndex);
                
                // Only the first active button in array order that contains the click is reported.
                break;
            }
        }

    }

    /// <summary>
    /// Proof of Correct Press
    /// </summary>
    /// <param name="button">EventButton</param>
    /// <returns>Vlaue > -1 means that the button is this one</returns>
    public int UpdateButton(EventButton button, Rect buttonArea)
    {
        // Check for click
        if (!GUINavigator.GotClick())
            return -1;
        // The click is converted to UI coordinates before the test; -1 means no click, an inactive
        // button or a click outside the area.
        Vector2 p = GUINavigator.ToUIManagerPosition(GUINavigator.GetClickPos());
                if (button.IsActive && buttonArea.Contains(p))
                {
                          return button.ButtonIndex;
                }
   

        return -1;
    }
	
	private bool Draw() {

		if (!drawButtons || currentButtons == null) return false;
		// The sine term moves the lerp weight between 0.33 and 0.99, so buttons pulse but never
		// fade fully to transparent.
		Color32 color = Color32.Lerp(UIColor.TransparentBlack, UIColor.HUD, 0.33f + (Mathf.Sin(Time.realtimeSinceStartup * 20.0f) + 1) * 0.33f);
		
		for (int i = 0; i < currentButtons.Length; i++)
		{
			EventButton button = currentButtons[i];
			buttonAreas[i] = new Rect(button.Position.x, button.Position.y, button.Texture.Width, button.Texture.Height);
			if (button.IsActive)
			{
				DrawTexture(button.Texture, buttonAreas[i], color);
			}
		}
		return true;
	}
    /// <summary>
    /// Draws the given Button
    /// </summary>
    /// <param name="altTexture">if null: the button's texture; else this texture</param>
    public Rect DrawButton (EventButton button, UITexture altTexture = null)
    {
        Color32 color = Color32.Lerp(UIColor.TransparentBlack, UIColor.HUD, 0.33f + (Mathf.Sin(Time.realtimeSinceStartup * 20.0f) + 1) * 0.33f);

        // The rectangle is returned even for an inactive button, so callers can pass it to
        // UpdateButton.
        Rect buttonArea = new Rect(button.Position.x, button.Position.y, button.Texture.Width, button.Texture.Height);
        if (button.IsActive)
        {
                if (altTexture == null)
                    DrawTexture(button.Texture, buttonArea, color);
                else
                    DrawTexture(altTexture, buttonArea, color);
        } 
        return buttonArea;
    }
}
