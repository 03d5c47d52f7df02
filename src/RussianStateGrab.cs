/*
 * Runs a quick-time grab. When no timed event is active, a separate animated model is attached
 * under the player's camera and the player's timed-event controller starts with two buttons and
 * this class's press callback. Three attack clips follow in turn. Pressing both active buttons
 * during an attack plays the matching parry and counts it. After the third attack the outro plays.
 * EndEvent then deals damage for each missed parry, and after a one second turn toward the player
 * the state switches to Appear.
 */
using UnityEngine;

public class RussianStateGrab : GenericState<Russian>
{
	private const float MaxEventDuration = 30F;
	private const float EnterEventDuration = 0.3F;
	private const float LeaveEventDuration = 1.1F;
	private const int ButtonCount = 2;
	private const int ButtonDamage = 35;
	private const float MaxDelay = 1F;

	private float ConstDamageFrequency = 1F;

	private enum EventAnimations
	{
		Intro,
		Idle,
		Attack1,
		Parry1,
		Attack2,
		Parry2,
		Attack3,
		Parry3,
		Failed,
		Success
	}
	/// <summary>
	/// Counts the presses accepted for the current attack. It is also the index of the next button
	/// to light, so button 0 is lit before button 1.
	/// </summary>
	private int buttonsPressed;
	private int attacks;
	/// <summary>
	/// Counts parries out of three. EndEvent deals 35 per missing one, so one parry costs (3 - 1) *
	/// 35 = 70.
	/// </summary>
	private int parries;
	/// <summary>
	/// Set once both buttons are hit for the current attack. It stops the button hiding and the
	/// damage effect for that attack, and DoAttack clears it.
	/// </summary>
	private bool didParry;
	private bool failedParry;

	private TimedEventController.EventButton[] eventButtons;
	private bool doneEvent;

	private Dead.Player player;

	/// <summary>
	/// Raised by the press callback and by DoAttack, then consumed by the next UpdateEvent, so
	/// button changes are applied from the update loop.
	/// </summary>
	private bool updateEventButtons;

	public float Yaw;
	public float Roll;
	public float TargetY;

	/// <summary>
	/// Drives the phases: under 0.3 s is the enter phase, past 30.3 s the leave phase and past 31.4
	/// s the end. StartLeaveEvent jumps it to 30.3.
	/// </summary>
	private float eventDuration;
	private float damageEffectTimer;
	private float attackTimer;
	private float changeDelay;

	public void Enter(Russian unit)
	{
		unit.Collisions.enabled = true;
		doneEvent = false;

		// Clip speeds are set only on the first entry, while player is still unset.
		if (player == null)
		{
			player = unit.player.GetComponent<Dead.Player>();

			unit.TimedEventAnimation["Attack1"].speed = 0.4F;
			unit.TimedEventAnimation["Attack2"].speed = 0.5F;
			unit.TimedEventAnimation["Attack3"].speed = 0.5F;

			unit.TimedEventAnimation["Parry1"].speed = 0.4F;
			unit.TimedEventAnimation["Parry2"].speed = 0.5F;
			unit.TimedEventAnimation["Parry3"].speed = 0.5F;
		}
	}

	public void Update(Russian unit)
	{	
		if (player == null)
		{
			player = unit.player.GetComponent<Dead.Player>();			
		}
		else
		{
			UpdateAI(unit);
		}
	}

	private void UpdateAI(Russian unit)
	{	
		if (!doneEvent)
		{
			if (!player.timedEvent.isEventActive)
			{
				StartEvent(unit);
			}
			else
			{
				UpdateEvent(unit);
			}
		}
		else
		{
			// After the event, the unit turns toward the player for one second, then switches to
			// Appear.
			changeDelay += Time.deltaTime;
			if (changeDelay > MaxDelay)
			{
				unit.SetAIState(Russian.RussianAIState.Appear);
			}
			else
			{
				unit.TurnTo(unit.player.transform.position, 5F);
			}
		}
	}

	private void StartEvent(Russian unit)
	{
		Yaw = player.transform.rotation.eulerAngles.y;
		Roll = 45F;

		ShowEventAnimation(unit);
		PlayEventAnimation(unit, EventAnimations.Intro);

		unit.Skin.renderer.enabled = false;
		buttonsPressed = 0;
		parries = 0;
		attacks = 0;
		failedParry = false;
		didParry = false;
		eventDuration = 0F;
		// Button 0 is activated and the set handed to the controller before the event starts.
		CreateButtons();
		UpdateEventButtons(unit);
		player.timedEvent.SetCallback(this.EventButtonPressed);
		player.timedEvent.StartEvent();
		unit.SlowMotion.enabled = true;
	}

	private void CreateButtons()
	{
		eventButtons = new TimedEventController.EventButton[ButtonCount];
		// The first button is placed at random between 0 and half the screen's width and height.
		// The second starts at least one button width to the right of the first.
		float maxX = UIManager.Width * 0.5F;
		float maxY = UIManager.Height * 0.5F;
		Vector2 randomPos = new Vector2(Random.Range(0F, maxX), Random.Range(0F, maxY));
		eventButtons[0] = player.timedEvent.GetButton(false);
		eventButtons[0].Position = randomPos;
		UITexture test = eventButtons[0].Texture;
		eventButtons[0].ButtonIndex = 0;//0
		eventButtons[0].IsActive = false;
		eventButtons[1] = player.timedEvent.GetButton(false);
		eventButtons[1].Position = new Vector2(Random.Range(randomPos.x + test.Width, UIManager.Width - test.Width), Random.Range(0F, maxY));
		eventButtons[1].ButtonIndex = 1;
		eventButtons[1].IsActive = false;
	}

	private void UpdateEventButtons(Russian unit)
	{
		if (buttonsPressed < ButtonCount)
		{
			eventButtons[buttonsPressed].IsActive = true;
		}

		player.timedEvent.SetButtons(eventButtons);
		player.timedEvent.ShowButtons((buttonsPressed < ButtonCount));
		updateEventButtons = false;
	}

	private void UpdateEvent(Russian unit)
	{
		if (updateEventButtons)
		{
			// The refresh raised by DoAttack has a count of zero, so it plays no press sound.
			if (buttonsPressed != 0)
			{
				unit.PlaySoundEffect(unit.SndQTBtn, SoundTypes.Attack, false);
			}
			UpdateEventButtons(unit);

			// Both buttons are hit. DoAttack has already incremented attacks, so attacks == 1
			// means the first attack is underway and Parry1 plays.
			if (buttonsPressed >= ButtonCount)
			{
				parries ++;
				if (attacks == 1)
				{
					PlayEventAnimation(unit, EventAnimations.Parry1);
				}
				else if (attacks == 2)
				{
					PlayEventAnimation(unit, EventAnimations.Parry2);
				}
				else if (attacks == 3)
				{
					PlayEventAnimation(unit, EventAnimations.Parry3);
				}
				unit.PlaySoundEffect(unit.SndParry, SoundTypes.Attack, false);
				didParry = true;
			}
		}
		else
		{
			eventDuration += Time.deltaTime;
			attackTimer += Time.deltaTime;
			// Enter phase: the camera eases back to its parent's orientation and the player turns
			// to face the Russian, blending by 10 times deltaTime each frame.
			if (eventDuration < EnterEventDuration)
			{
				Vector3 distance = unit.transform.position - player.transform.position;
				// Zeroing y keeps the turn to yaw only.
				distance.y = 0;
				distance.Normalize();
				Quaternion f = Quaternion.identity;
				Quaternion dastRotation = Quaternion.LookRotation(distance, Vector3.up);
				TargetY = dastRotation.eulerAngles.y;
				dastRotation = Quaternion.Euler(0F, TargetY, 0);
				player.MainCamera.transform.localRotation = Quaternion.Slerp(player.MainCamera.transform.localRotation, f, 10F * Time.deltaTime);
				player.transform.rotation = Quaternion.Slerp(player.transform.rotation, dastRotation, 10F * Time.deltaTime);
				UpdateEnterEvent(unit);
			}
			else if (eventDuration > MaxEventDuration + EnterEventDuration + LeaveEventDuration)
			{
				EndEvent(unit);
			}
			else if (eventDuration > MaxEventDuration + EnterEventDuration)
			{
				UpdateLeaveEvent(unit);
			}
			else if (!IsPlayingAnimation(unit))
			{
				if (attacks != 0 && !didParry)
				{
					DoRandomDamage(unit);
				}
				DoAttack(unit);
			}
			else if(!didParry)
			{
				player.timedEvent.ShowButtons((buttonsPressed < ButtonCount));
				// Buttons hide after two thirds of the clip's real duration, which is length /
				// speed. A 2 s clip at speed 0.5 lasts 4 s, so they hide after 2.64 s.
				float animationTime = 0F;
				if (attacks == 1)
				{
					animationTime = (unit.TimedEventAnimation["Attack1"].length / unit.TimedEventAnimation["Attack1"].speed);
				}
				else if (attacks == 2)
				{
					animationTime = (unit.TimedEventAnimation["Attack2"].length / unit.TimedEventAnimation["Attack2"].speed);
				}
				else if (attacks == 3)
				{
					animationTime = (unit.TimedEventAnimation["Attack3"].length / unit.TimedEventAnimation["Attack3"].speed);
				}
				if (attackTimer > animationTime * 0.66F)
				{
					player.timedEvent.ShowButtons(false);
				}
			}
		}
	}

	private bool IsPlayingAnimation(Russian unit)
	{
		if (attacks == 1)
		{
			return (unit.TimedEventAnimation.IsPlaying("Attack1") || unit.TimedEventAnimation.IsPlaying("Parry1"));
		}
		else if (attacks == 2)
		{
			return (unit.TimedEventAnimation.IsPlaying("Attack2") || unit.TimedEventAnimation.IsPlaying("Parry2"));
		}
		else if (attacks == 3)
		{
			return (unit.TimedEventAnimation.IsPlaying("Attack3") || unit.TimedEventAnimation.IsPlaying("Parry3"));
		}
		return false;
	}

	private void DoAttack(Russian unit)
	{	
		didParry = false;
		CreateButtons();
		buttonsPressed = 0;
		attackTimer = 0F;
		updateEventButtons = true;
		if (attacks == 0)
		{
			PlayEventAnimation(unit, EventAnimations.Attack1);
		}
		else if (attacks == 1)
		{
			PlayEventAnimation(unit, EventAnimations.Attack2);
		}
		else if (attacks == 2)
		{
			PlayEventAnimation(unit, EventAnimations.Attack3);
		}
		else
		{
			// A fourth call starts the leave phase instead of an attack.
			StartLeaveEvent();
			updateEventButtons = false;
		}
		attacks++;
	}

	private void EventButtonPressed(int button)
	{
		// Out-of-range indices and inactive buttons are ignored, so each button counts at most
		// once per attack.
		if (button >= 0 && button < eventButtons.Length && eventButtons[button].IsActive)
		{
			buttonsPressed++;
			eventButtons[button].IsActive = false;
			updateEventButtons = true;
		}		
	}

	private void EndEvent(Russian unit)
	{
		HideEventAnimation(unit);
		// Three parries deal nothing, and no parries deal 105.
		if (parries < 3)
		{
			player.SendMessage("TakeDamage", new PlayerDamageInfo() { amount = (3 - parries) * ButtonDamage });
		}

		doneEvent = true;
		player.timedEvent.ShowButtons(false);
		player.timedEvent.EndEvent();
		player.weapons[player.CurrentWeapon].Idle();
		player.weapons[player.CurrentWeapon].ResetWeaponStates();
		changeDelay = 0F;
		unit.SlowMotion.enabled = false;
	}

	private void UpdateEnterEvent(Russian unit)
	{
		player.timedEvent.ShowButtons(false);
		SetModelPos(unit, TargetY);
	}

	private void StartLeaveEvent()
	{
		eventDuration = MaxEventDuration + EnterEventDuration;
	}

	private void UpdateLeaveEvent(Russian unit)
	{	
		if (parries < 3)
		{
			PlayEventAnimation(unit, EventAnimations.Failed);
		}
		else
		{
			PlayEventAnimation(unit, EventAnimations.Success);	
		}
		player.timedEvent.ShowButtons(false);
		SetModelPos(unit, TargetY);
	}

	private void DoRandomDamage(Russian unit)
	{
		// The int upper bound is excluded, so effect is 0 to 3 and each direction is equally
		// likely.
		int effect = Random.Range(0, 4);
		Vector3 effectPosition = Vector3.forward;
		if (effect == 1)
		{
			effectPosition = Vector3.left;
		}
		else if (effect == 2)
		{
			effectPosition = Vector3.right;
		}
		else if (effect == 3)
		{
			effectPosition = Vector3.back;
		}
		player.ShowDamageEffect(effectPosition);		
	}

	private void ShowEventAnimation(Russian unit)
	{
		unit.TimedEventAnimation.gameObject.SetActive(true);
		// The model is aligned with the camera and parented 1.5 units below it, so it follows the
		// player's view.
		unit.TimedEventAnimation.gameObject.transform.rotation = player.MainCamera.transform.rotation;
		unit.TimedEventAnimation.gameObject.transform.parent = player.MainCamera.transform;
		unit.TimedEventAnimation.gameObject.transform.localPosition = Vector3.zero + (Vector3.down * 1.5F);

	}

	private void SetModelPos(Russian unit, float targetY)
	{
		// Only yaw is kept, so the model stays upright whatever the camera's pitch or roll.
		Vector3 rot = unit.TimedEventAnimation.gameObject.transform.eulerAngles;
		rot.x = 0;
		rot.z = 0;
		rot.y = targetY;
		unit.TimedEventAnimation.gameObject.transform.eulerAngles = rot;
	}

	private void HideEventAnimation(Russian unit)
	{
		unit.TimedEventAnimation.gameObject.SetActive(false);
	}

	private void PlayEventAnimation(Russian unit, EventAnimations animation)
	{
		switch (animation)
		{
			case EventAnimations.Intro:
				unit.TimedEventAnimation.CrossFade("Intro");
				unit.TimedEventAnimation.CrossFadeQueued("Idle");
				break;
			case EventAnimations.Attack1:
				unit.TimedEventAnimation.CrossFade("Attack1");
				unit.TimedEventAnimation.CrossFadeQueued("Idle");
				break;
			case EventAnimations.Parry1:
				unit.TimedEventAnimation.CrossFade("Parry1");
				unit.TimedEventAnimation.CrossFadeQueued("Idle");
				break;
			case EventAnimations.Attack2:
				unit.TimedEventAnimation.CrossFade("Attack2");
				unit.TimedEventAnimation.CrossFadeQueued("Idle");
				break;
			case EventAnimations.Parry2:
				unit.TimedEventAnimation.CrossFade("Parry2");
				unit.TimedEventAnimation.CrossFadeQueued("Idle");
				break;
			case EventAnimations.Attack3:
				unit.TimedEventAnimation.CrossFade("Attack3");
				unit.TimedEventAnimation.CrossFadeQueued("Idle");
				break;
			case EventAnimations.Parry3:
				unit.TimedEventAnimation.CrossFade("Parry3");
				unit.TimedEventAnimation.CrossFadeQueued("Idle");
				break;
			// UpdateLeaveEvent calls this every frame, so Outro starts only if it is not already
			// playing.
			case EventAnimations.Failed:
				if (!unit.TimedEventAnimation.IsPlaying("Outro"))
				{
					unit.TimedEventAnimation.CrossFade("Outro");
				}
				break;
			case EventAnimations.Success:
				if (!unit.TimedEventAnimation.IsPlaying("Outro"))
				{
					unit.TimedEventAnimation.CrossFade("Outro");
				}
				break;
		}
	}

	public void Exit(Russian unit)
	{
		player.timedEvent.ShowButtons(false);
		player.timedEvent.EndEvent();
		player.weapons[player.CurrentWeapon].Idle();
		player.weapons[player.CurrentWeapon].ResetWeaponStates();
		unit.SlowMotion.enabled = false;
	}
}
