/*
 * Runs a quick-time grab attack against the player. When the player's timed event is idle,
 * StartEvent places three buttons at random screen spots, shows a camera-attached animation and
 * registers EventButtonPressed as the press callback. UpdateEvent tilts the camera and moves
 * eventDuration through three phases: enter (the player falls), buttons (damage flashes) and leave
 * (success or failure animation, the player rises). EndEvent then applies damage for each
 * unpressed button. Buttons must be pressed in order, because only the button at index
 * buttonsPressed is active. After the event the unit faces the player for MaxDelay seconds and
 * then switches to Attack.
 */
using Dead;
using UnityEngine;

public class CrockStateGrab : GenericState<Crock>
{
	private const float MaxEventDuration = 3.0f;
	private enum EventAnimations
	{
		Intro = 0,
		Idle,
		Attack1,
		Attack2,
		Failed,
		Success
	}
	
	/// <summary>
	/// Phase timeline on eventDuration: enter runs from 0 to 1.3 s, buttons from 1.3 to 4.3 s,
	/// leave from 4.3 to 6.2 s, and EndEvent runs after 6.2 s.
	/// </summary>
	private const float EnterEventDuration = 1.3f;
	private const float LeaveEventDuration = 1.9f;
	
	/// <summary>
	/// Each unpressed button costs ButtonDamage in EndEvent. Pressing one of the three, for
	/// example, deals 35 * (3 - 1) = 70 damage.
	/// </summary>
	private const int ButtonCount = 3;
	private const int ButtonDamage = 35;
	private float ConstDamageFrequency = 1.0f; //Effect is shown every 1 second

	private const float MaxDelay = 1.0f;
	
	/// <summary>
	/// Also picks the next button to activate and the attack animation to play, so it must be reset
	/// to zero on every StartEvent.
	/// </summary>
	private int buttonsPressed;
	private TimedEventController.EventButton[] eventButtons;
	private bool doneEvent;
	private Player player;
	/// <summary>
	/// Set inside the press callback and used on the next UpdateEvent, where button changes and
	/// attack animations are applied.
	/// </summary>
	private bool updateEventButtons;
	private float eventDuration;
	private float damageEffectTimer;
	private float changeDelay;
	/// <summary>
	/// Makes the fail or win sound play only once, although UpdateLeaveEvent runs on every frame of
	/// the leave phase.
	/// </summary>
	private bool didPlayEndSound = false;
	
	/// <summary>
	/// Target camera angles for the grab. UpdateEvent shrinks Roll on every frame.
	/// </summary>
	public float Yaw;
	public float Roll;
	
	public CrockStateGrab()
	{
	}

	public void Enter(Crock unit)
	{
		unit.Collisions.enabled = true;
		doneEvent = false;
		
		if (player == null) {
			player = unit.player.GetComponent<Player>();
		}
	}

	public void Update(Crock unit)
	{
		// If Enter could not find the Player component, retry on each frame and skip the AI until
		// it is found.
		if (player == null) {
			player = unit.player.GetComponent<Player>();
			return;
		}
		
		UpdateAI(unit);
	}
	
	private void UpdateAI(Crock unit)
	{
		if (!doneEvent) {
			// While the event is not done, an inactive timed event means a new one must start and
			// an active one is advanced. After EndEvent, doneEvent stops a restart.
			if (!player.timedEvent.isEventActive) {
				StartEvent(unit);
			} else {
				UpdateEvent(unit);
			}
		} else {
			// EndEvent resets changeDelay to zero, so the unit turns toward the player for just
			// over MaxDelay seconds before attacking.
			changeDelay += Time.deltaTime;
			if (changeDelay > MaxDelay) {
				unit.SetAIState(CrockAIState.Attack);
				return;
			}
			
			unit.TurnTo(unit.player.transform.position, 5.0f);
		}
	}
	
	private void StartEvent(Crock unit)
	{
		// The integer overload of Random.Range gives a whole-degree offset from -15 to 14 around
		// the player's current yaw.
		Yaw = player.transform.rotation.eulerAngles.y + Random.Range(-15, 15);
		Roll = 45.0f;
		ShowEventAnimation(unit);
		PlayEventAnimation(unit, EventAnimations.Intro);
		// The unit's own skin is hidden while the camera-attached animation stands in for it.
		// EndEvent shows it again.
		unit.Skin.renderer.enabled = false;
		
		buttonsPressed = 0;
		eventDuration = 0;
		eventButtons = new TimedEventController.EventButton[ButtonCount];
		
		// Button 0 lands in the first half of both axes. Button 1 sits at least one texture width
		// past it on x, and button 2 at least one texture height past it on y, so the three do not
		// overlap.
		float halfWidth = UIManager.Width * 0.5f;
		float halfHeight = UIManager.Height * 0.5f;
		
		Vector2 pos0 = new Vector2(Random.Range(0, halfWidth), Random.Range(0, halfHeight));
		eventButtons[0] = player.timedEvent.GetButton(false);
		eventButtons[0].Position = pos0;
		
		UITexture t = eventButtons[0].Texture;
		
		eventButtons[0].ButtonIndex = 0;
		// All three start inactive. UpdateEventButtons then activates only index 0.
		eventButtons[0].IsActive = false;
		
		eventButtons[1] = player.timedEvent.GetButton(false);
		eventButtons[1].Position = new Vector2(Random.Range(pos0.x + t.Width, UIManager.Width - t.Width), Random.Range(0, halfHeight));
		eventButtons[1].ButtonIndex = 1;
		eventButtons[1].IsActive = false;
		
		eventButtons[2] = player.timedEvent.GetButton(false);
		eventButtons[2].Position = new Vector2(Random.Range(0, halfWidth), Random.Range(pos0.y + t.Height, UIManager.Height - t.Height));
		eventButtons[2].ButtonIndex = 2;
		eventButtons[2].IsActive = false;
		
		UpdateEventButtons(unit);
		player.timedEvent.SetCallback(EventButtonPressed);
		player.timedEvent.StartEvent();
		
		if (unit.QuickTimeBGMusic != null)
		{
			unit.QuickTimeBGMusic.enabled = true;
		}
		
		didPlayEndSound = false;
	}
	
	private void UpdateEventButtons(Crock unit)
	{
		// After the third press, buttonsPressed equals ButtonCount. This guard stops an
		// out-of-range index, and the buttons are hidden instead.
		if (buttonsPressed < ButtonCount) {
			eventButtons[buttonsPressed].IsActive = true;
		}
		player.timedEvent.SetButtons(eventButtons);
		player.timedEvent.ShowButtons(buttonsPressed < ButtonCount);
		updateEventButtons = false;
	}
	
	private void UpdateEvent(Crock unit)
	{
		Quaternion lookRotation;
		lookRotation = new Quaternion();
	
		lookRotation = Quaternion.Euler(0, Yaw, Roll);
		// Roll shrinks geometrically on each frame (45, about 41.9, then about 38.9), so the tilt
		// fades toward level.
		Roll /= 1.075f;
	
		player.MainCamera.transform.rotation = Quaternion.Slerp(player.MainCamera.transform.rotation, lookRotation, 1 * Time.deltaTime);

		// On a frame where a press is handled, eventDuration does not advance.
		if (updateEventButtons) {
			// deactivate for last button to show animation
			if (buttonsPressed >= ButtonCount)
			{
				// Jumping eventDuration to the start of the leave phase skips any remaining button
				// time once all three are pressed.
				StartLeaveEvent();
				updateEventButtons = false;
			}
			else
				UpdateEventButtons(unit);
			
			// The third press plays no attack clip, because the leave phase's Success animation
			// follows it.
			if (buttonsPressed == 1)
			{
				PlayEventAnimation(unit, EventAnimations.Attack1);
				unit.PlaySoundEffect(unit.SndQTAttack1, SoundTypes.Attack, false);
			}
			else if (buttonsPressed == 2)
			{
				PlayEventAnimation(unit, EventAnimations.Attack2);
				unit.PlaySoundEffect(unit.SndQTAttack2, SoundTypes.Attack, false);
			}
		}
		else {
			eventDuration += Time.deltaTime;
			if (eventDuration < EnterEventDuration) {
				UpdateEnterEvent(unit);
			} else if (eventDuration > MaxEventDuration + EnterEventDuration + LeaveEventDuration) {
				EndEvent(unit);
			} else if (eventDuration > MaxEventDuration + EnterEventDuration) {
				UpdateLeaveEvent(unit);
			} else {
				player.timedEvent.ShowButtons(buttonsPressed < ButtonCount);
				UpdateDamageOverlay(unit);
			}
		}
	}
	
	private void EventButtonPressed(int button)
	{
		// Indices out of range and inactive buttons are ignored, so repeated or out-of-order
		// presses are not counted.
		if (button >= 0 && button < eventButtons.Length) {
			if (eventButtons[button].IsActive) {
				++buttonsPressed;
				eventButtons[button].IsActive = false;
				updateEventButtons = true;
			}
		}
	}
	
	private void EndEvent(Crock unit)
	{
		unit.Skin.renderer.enabled = true;
		HideEventAnimation(unit);
		
		if (buttonsPressed < ButtonCount) {
			// Only a failed event hurts the player, scaled by the number of buttons missed.
			player.SendMessage("TakeDamage", new PlayerDamageInfo { amount = ButtonDamage * (ButtonCount - buttonsPressed) });
		}
		
		doneEvent = true;
		player.timedEvent.ShowButtons(false);
		player.timedEvent.EndEvent();
		
		// Returns the player's current weapon to idle after the event.
		player.weapons[player.CurrentWeapon].Idle();
		player.weapons[player.CurrentWeapon].ResetWeaponStates();
		changeDelay = 0;
		
		if (unit.QuickTimeBGMusic != null)
		{
			unit.QuickTimeBGMusic.enabled = false;
		}
	}
	
	private void UpdateEnterEvent(Crock unit)
	{
		player.timedEvent.ShowButtons(false);
		player.Fall();
	}
	
	private void StartLeaveEvent()
	{
		eventDuration = MaxEventDuration + EnterEventDuration;
	}
	
	private void UpdateLeaveEvent(Crock unit)
	{
		if (buttonsPressed < ButtonCount)
		{
			PlayEventAnimation(unit, EventAnimations.Failed);

			if (!didPlayEndSound)
			{
				unit.PlaySoundEffect(unit.SndQTFail, SoundTypes.Attack, false);
				didPlayEndSound = true;
			}
		}
		else
		{
			PlayEventAnimation(unit, EventAnimations.Success);

			if (!didPlayEndSound)
			{
				unit.PlaySoundEffect(unit.SndQTWin, SoundTypes.Attack, false);
				didPlayEndSound = true;
			}
		}
		
		player.timedEvent.ShowButtons(false);
		player.RiseUp(false);
	}
	
	private void UpdateDamageOverlay(Crock unit)
	{
		damageEffectTimer += Time.deltaTime;
		// Subtracting the period instead of zeroing keeps the leftover time. A timer at 1.03
		// leaves 0.03 toward the next flash.
		if (damageEffectTimer > this.ConstDamageFrequency) {
			
			damageEffectTimer -= this.ConstDamageFrequency;
			// Values 0 to 3. A value of 0 keeps the forward direction.
			int effect = Random.Range(0, 4);
			
			Vector3 dir = Vector3.forward;
			if (effect == 1) {
				dir = Vector3.left;
			} else if (effect == 2) {
				dir = Vector3.right;
			} else if (effect == 3) {
				dir = Vector3.back;
			}
			
			player.ShowDamageEffect(dir);
		}
	}
	
	private void ShowEventAnimation( Crock unit ) {
		unit.TimedEventAnimation.gameObject.SetActive(true);
		// The animation takes the camera's rotation and is parented to the camera, 1.5 units below
		// its origin, so it follows the view.
		unit.TimedEventAnimation.gameObject.transform.rotation = player.MainCamera.transform.rotation;
		unit.TimedEventAnimation.gameObject.transform.parent = player.MainCamera.transform;
		unit.TimedEventAnimation.gameObject.transform.localPosition = Vector3.zero + (Vector3.down * 1.5f);
	}
	
	private void HideEventAnimation( Crock unit ) {
		unit.TimedEventAnimation.gameObject.SetActive(false);
	}

	private void PlayEventAnimation( Crock unit, EventAnimations animation ) {
		// Intro and the attack clips queue Idle so the figure settles afterwards. Failed and
		// Success are requested on every leave-phase frame, and the IsPlaying check keeps the
		// crossfade from restarting.
		switch (animation) {
		case EventAnimations.Intro:
			unit.TimedEventAnimation.CrossFade("Intro");
			unit.TimedEventAnimation.CrossFadeQueued("Idle");
			break;
		case EventAnimations.Attack1:
			unit.TimedEventAnimation.CrossFade("Attack1");
			unit.TimedEventAnimation.CrossFadeQueued("Idle");
			break;
		case EventAnimations.Attack2:
			unit.TimedEventAnimation.CrossFade("Attack2");
			unit.TimedEventAnimation.CrossFadeQueued("Idle");
			break;
		case EventAnimations.Failed:
			if (!unit.TimedEventAnimation.IsPlaying("Failure"))
			{
				unit.TimedEventAnimation.CrossFade("Failure");
			}
			break;
		case EventAnimations.Success:
			if (!unit.TimedEventAnimation.IsPlaying("Success"))
			{
				unit.TimedEventAnimation.CrossFade("Success");
			}
			break;
		}
	}
	
	/// <summary>
	/// Repeats EndEvent's cleanup of the buttons, event, weapon and music when the state is left.
	/// It does not apply damage, restore the skin renderer or hide the event animation.
	/// </summary>
	public void Exit(Crock unit)
	{
		player.timedEvent.ShowButtons(false);
		player.timedEvent.EndEvent();
		
		player.weapons[player.CurrentWeapon].Idle();
		player.weapons[player.CurrentWeapon].ResetWeaponStates();

		if (unit.QuickTimeBGMusic != null)
		{
			unit.QuickTimeBGMusic.enabled = false;
		}
	}
}
