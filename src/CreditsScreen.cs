/*
 * Moves a credits object along world y while the screen is active, and fades two materials in step
 * with the screen's animation. Update advances rollDistance by moveSpeed per second and wraps it
 * to startOffset once it passes loopValue. SetActive resets scroll and alpha when animating in,
 * and a click goes back.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Responsible for the transitioning-in/out animation of the credits screen.
/// </summary>
[AddComponentMenu("Scripts/GUI/Screens/CreditsScreen")]
public class CreditsScreen : GuiScreen {
    public GameObject creditsObject;
    public Material creditsMaterial1;
    public Material creditsMaterial2;
	
	private float rollDistance;
	public float startOffset = -0.8f;
	public float moveSpeed = 0.1f;
	public float loopValue = 3f;
	
	private Color materialColor = Color.white;

	protected override void InitializeScreen()
	{
		base.InitializeScreen();
		UpdateGUIAlpha(0f);
	}
	
	protected override void Update()
	{
		base.Update();

		if (CurrentGUIState != GUIState.Active)
			return;
		
		// With the defaults, 0.1 per second starting at -0.8, the wrap at 3 comes after 38
		// seconds.
		rollDistance += Time.deltaTime * moveSpeed;
		if (rollDistance > loopValue) {
		    rollDistance = startOffset;
		}
		SetScrollOffset(rollDistance);
	}
	
	protected override bool HandleInput()
	{
		if (!base.HandleInput()) return false;

        if (GUINavigator.GotClick())
            GoBack();
        
        return true;
	}

	private void SetScrollOffset(float amount)
	{
	    rollDistance = amount;
	    Vector3 pos = creditsObject.transform.position;
	    pos.y = rollDistance;
	    creditsObject.transform.position = pos;
	}
	
	public override void SetActive(bool activate, bool animated, Hashtable data = null) 
    {   
		base.SetActive(activate, animated, data);

		if (activate && animated)
		{
			SetScrollOffset(startOffset);
			UpdateGUIAlpha(0f);
		}

        // The object stays enabled when deactivating with animation, so it can still be drawn
        // while that animation runs.
        UnityHelper.SetActive(creditsObject, activate || animated);
    }

	protected override void UpdateAnimation()
	{
		base.UpdateAnimation();
		
		float time = AnimationValue;
        
        // animation fade in
        if (CurrentGUIState == GUIState.AnimateIn)
        {
			// Mathf.Lerp clamps its factor, so alpha stays 0 while AnimationValue is below 0.5 and
			// reaches 1 at 1; a value of 0.75 gives 0.5.
			float alphaValue = Mathf.Lerp(0f, 1f, time * 2f - 1f);
			UpdateGUIAlpha(alphaValue);
        }

        // animation fade out
        else if (CurrentGUIState == GUIState.AnimateOut)
        {
			float alphaValue = Mathf.Lerp(0f, 1f, time * 2f - 1f);
			UpdateGUIAlpha(alphaValue);
		}
	}
	
	/// <summary>
	/// Writes the same color to both materials. RGB stays white and only alpha changes.
	/// </summary>
	private void UpdateGUIAlpha(float alphaValue)
	{
		materialColor.a = alphaValue;
		creditsMaterial1.color = materialColor;
		creditsMaterial2.color = materialColor;
	}
}
