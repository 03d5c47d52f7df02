/*
 * Draws the in-game heads-up display every frame as UIManager quads and UIFont text, and owns the
 * PlayerControl input object whose touch regions it lays out to match what it draws. Awake hides
 * the HUD and computes layout offsets. SetupGUI creates inputController, so it must run before
 * GetInput, SetupItems, UpdateWeapon, ShowScope or UpdateItemPositions. InitializeWeapons must run
 * before LoadWeapon and before weapon drawing. Drawing only happens after ShowGUI(true).
 * crossHairOrigin is shared state: UpdateCrossHairOffset eases it toward an aim-assist target,
 * DrawExpandingCrosshair draws around it, and GetCrossHairOffset converts it to screen pixels.
 */
using System;
using UnityEngine;
using Dead;

/// <summary>
/// Player must be assigned before SetupGUI, UpdateItemPositions or any drawing, since all of them
/// read it.
/// </summary>
public class PlayerHUD : MonoBehaviour
{
	/// <summary>
	/// Each UITexture supplies the Atlas, Rectangle, Width and Height that the DrawTexture helpers
	/// pass to UIManager.DrawQuad.
	/// </summary>
	public UITexture	Kills;

	public UITexture	BossHealthbar;
	public UITexture	HealthBar;
	public UITexture	WeaponBackground;

	public UITexture	WeaponAmmoMag;
	public UITexture	WeaponAmmoTotal;
	public UITexture	ScopeButtonTexture;

	public UITexture	JoystickBorderTexture;
	public UITexture	JoystickTexture;
	public UITexture	TurnButton;
	public UITexture	FireButton;
	public UITexture	FlashTexture;
	public UITexture	ScopeCrosshair;
	/// <summary>
	/// Awake collapses this texture's atlas rectangle to a zero-size point at its old centre, so
	/// every quad drawn with it samples only that one spot.
	/// </summary>
	public UITexture	BlackTexture;
	public UITexture	WhiteTexture;
	public UITexture	PauseTexture;

	public UITexture	MeleeBarFilled;
	public UITexture	MeleeBarEmpty;

	public UITexture	ReloadButton;
	public UITexture	SlowmotionOverlay;

	public UISlice9Texture NotificationBox;
	/// <summary>
	/// Awake hands these to GameStatistics.NotificationTextures.
	/// </summary>
	public UITexture[] EventNotifications;

	public UIFont		Font;

	/// <summary>
	/// This is the time in unscaled seconds for a full swing of TransitionFromTouchToControlHud
	/// between 0 and 1 in DrawItems.
	/// </summary>
	private float UITransitionTime = 0.5f;
	/// <summary>
	/// Kept in the range 0..1: it drifts toward 0 while a gamepad is in use and toward 1 otherwise,
	/// and DrawItems cross-fades the two item layouts from it.
	/// </summary>
	private float TransitionFromTouchToControlHud = 0;

	private static readonly Color32	White = new Color32(255, 255, 255, 255);
	private static readonly Color32	TextColor = UIColor.HUD;
	private static readonly Color32 CrosshairColor = new Color32(124, 24, 00, 255);
	/// <summary>
	/// Used by the parameterless Flash overload.
	/// </summary>
	private static Color32 			FlashColor = new Color32(255, 24, 00, 255);

	/// <summary>
	/// Sizes both items and itemPositions. Slots 0-2 sit on the right side of the screen and slots
	/// 3-5 on the left, as laid out in UpdateItemPositions.
	/// </summary>
	public const int		MaxItemCount = 6;
	/// <summary>
	/// Holds a copy of a PlayerItem's icon, name and count, so the draw code does not index the
	/// player's array every frame.
	/// </summary>
	private struct Item
	{
		public UITexture	icon;
		public string		name;
		public int			count;
	}

	/// <summary>
	/// Offset from an item icon's corner to the point where its count text is centred.
	/// </summary>
	private Vector3				ItemOffset;
	/// <summary>
	/// Corner of the left stick border in UI units. The right stick mirrors it from the right edge.
	/// </summary>
	private Vector2				JoystickOffset;
	/// <summary>
	/// Packed list: only items with a non-zero count, in their original order, filled by
	/// SetupItems.
	/// </summary>
	private readonly Item[]		items = new Item[MaxItemCount];
	private Item				currentItemView;
	private readonly Vector2[]	itemPositions = new Vector2[MaxItemCount];
	private int					itemCount = 0;
	/// <summary>
	/// Index into WeaponTextures, CrosshairTextures and Player.GetWeapon.
	/// </summary>
	private int					activeWeapon = 0;
	private PlayerControl		inputController;
	/// <summary>
	/// 0 means no flash is running. FixedUpdate advances it once it is above 0, and DrawFlash
	/// clears it after 48.
	/// </summary>
	private int					flashCounter;
	private Color32				flashColor;
	private bool				showGUI;
	private bool				hasScope;
	private bool				scopeEnabled;
	private bool				meleeActive;
	/// <summary>
	/// Time.time of the last move-stick activity. It is used to fade the free-move stick.
	/// </summary>
	private float				lastMove = 0;
	/// <summary>
	/// Empty until InitializeWeapons sizes it.
	/// </summary>
	private UITexture[]			WeaponTextures = new UITexture[0];
    private UITexture[] CrosshairTextures = new UITexture[0];

	/// <summary>
	/// Seconds since the score passed the active challenge's target. DrawChallenge uses it as the
	/// fade factor.
	/// </summary>
	private float ChallengeFadeoutTime = 0;

	[HideInInspector] public Player	Player;

    // Use alternate item UI if playing touch with controller
    private bool useAlternativeItemUI = false;
    /// <summary>
    /// Top-right position where DrawItems draws the current item. UpdateItemPositions recomputes
    /// it.
    /// </summary>
    private Vector2 alternativeItemPos = new Vector2();

	/// <summary>
	/// Crosshair centre in UI units. InitializeWeapons starts it at the screen centre.
	/// </summary>
	private Vector2 crossHairOrigin;
	/// <summary>
	/// When set, the crosshair is drawn as four lines that spread with inaccuracy; otherwise the
	/// active weapon's crosshair texture is drawn.
	/// </summary>
	private bool useExpanding = true;

	void Awake()
	{
		ShowGUI(false);
        CGuiMessageHandler.Initialize(Font, TextColor, NotificationBox);

		int unitSize = UIManager.UnitSize;

		// The math is integer, so with unitSize 2 this gives (32 - 0, 17), and with unitSize 4 it
		// gives (63, 34).
		ItemOffset = new Vector3(unitSize * 16 - unitSize / 4, unitSize * 17 / 2);
		JoystickOffset = new Vector2(unitSize * 16, unitSize * 9);

		// Moving the minimum corner to the centre and then setting the maximum equal to it leaves
		// a zero-size rectangle at the old centre.
		BlackTexture.Rectangle.xMin += BlackTexture.Rectangle.width / 2;
		BlackTexture.Rectangle.yMin += BlackTexture.Rectangle.height / 2;

		BlackTexture.Rectangle.xMax = BlackTexture.Rectangle.xMin;
		BlackTexture.Rectangle.yMax = BlackTexture.Rectangle.yMin;

		GameStatistics.NotificationTextures = EventNotifications;
	}

	private void Update()
	{
		// GUI drawing runs before the message handler, using the frame's deltaTime.
		UpdateGUI();
        CGuiMessageHandler.Update(Time.deltaTime);
	}

	/// <summary>
	/// Resets the crosshair to the UI centre and reallocates both texture arrays. count must cover
	/// every index later passed to LoadWeapon and used as activeWeapon.
	/// </summary>
	public void InitializeWeapons(int count)
	{
		crossHairOrigin = new Vector2(UIManager.Width / 2, UIManager.Height / 2);
		WeaponTextures = new UITexture[count];
        CrosshairTextures = new UITexture[count];
    }

	public void LoadWeapon(int index, WeaponPrefab weapon)
	{
		WeaponTextures[index] = weapon.WeaponTexture;
        CrosshairTextures[index] = weapon.CrosshairTexture;
    }

	/// <summary>
	/// Rebuilds the controller with the stored user settings and the new control type. It then lays
	/// out the item tap regions again, because UpdateItemPositions branches on the controller's
	/// FreeLook and FreeMove.
	/// </summary>
	public void ChangeInputControl(ControlType controlType)
	{
		inputController.Setup(controlType,
			UserGameSettings.activeSensitivity_x,
			UserGameSettings.activeSensitivity_y,
			UserGameSettings.invertY,
			UserGameSettings.leftHand,
			UserGameSettings.doubleTapItems,
			UserGameSettings.reloadButton,
			UserGameSettings.smoothInput,
			true);
		UpdateItemPositions();
	}

	public void GetInput(ref Vector3 pos, ref Vector3 rot, ref int fire, ref bool reload, ref bool pause, ref bool turn180, ref int changeWeapon, ref int itemUsage, ref bool scopeToggle, ref int changeItem, ref bool useItem)
	{
        inputController.GetInput(ref pos, ref rot, ref fire, ref reload, ref pause, ref turn180, ref changeWeapon, ref itemUsage, ref scopeToggle, ref changeItem, ref useItem);
    }

    /// <summary>
    /// Packs the first count player items that still have stock into items, and maps each packed
    /// slot back to its source index through EnableItem. For example, counts [3,0,2] give slot 0 →
    /// item 0 and slot 1 → item 2, itemCount 2, and slots 2-5 disabled. At most MaxItemCount of
    /// those items may have stock, because items has no more slots. count must not exceed
    /// playerItems.Length.
    /// </summary>
    public void SetupItems(PlayerItem[] playerItems, int count)
	{
		int activeCount = 0;
		//Check if the current item has an empty slot (for keeping the div slot vacant, this is to prevent items from shifting)

		if ((playerItems.Length > 0) && (Player.currentItem >= 0))
		{
			// When currentItem is negative, currentItemView keeps its old contents.
			currentItemView.icon = playerItems[Player.currentItem].icon;
			currentItemView.name = playerItems[Player.currentItem].Stats.name;
			currentItemView.count = playerItems[Player.currentItem].count;

			// Active item is always disabled from the normal items
			inputController.EnableItem(0, false, 0);
		}

		for (int i = 0; i < count; ++i)
		{
			if (playerItems[i].count == 0)
			{
				continue;
			}

			items[activeCount].icon = playerItems[i].icon;
			items[activeCount].name = playerItems[i].Stats.name;
			items[activeCount].count = playerItems[i].count;

			inputController.EnableItem(activeCount, true, i);
			activeCount += 1;
		}

		// DrawItems draws only this many packed slots.
		itemCount = activeCount;

		// Automatically disable positions that don't have any items in them
		for (int i = activeCount; i < MaxItemCount; ++i)
		{
			inputController.EnableItem(i, false, 0);
		}
	}
	
	public void UpdateWeapon(int weapon, bool hasScope, bool isMelee)
	{
		activeWeapon = weapon;
		this.hasScope = hasScope;
		this.meleeActive = isMelee;

		inputController.EnableScopeButton(hasScope);
	}

	/// <summary>
	/// Only the x sensitivity is scaled by zoomDifference. For example, 0.5 halves horizontal look
	/// speed while scoped, and turning the scope off rebuilds the controller with a factor of 1.
	/// </summary>
	public void ShowScope(bool enabled, float zoomDifference)
	{
		scopeEnabled = enabled;
		inputController.Setup(
			UserGameSettings.activeController,
			UserGameSettings.activeSensitivity_x * ((scopeEnabled == true) ? zoomDifference : 1.0f),
			UserGameSettings.activeSensitivity_y,
			UserGameSettings.invertY,
			UserGameSettings.leftHand,
			UserGameSettings.doubleTapItems,
			UserGameSettings.reloadButton,
			UserGameSettings.smoothInput,
			false);
	}

	/// <summary>
	/// Advancing the flash on the fixed timestep makes its 48-step length independent of frame
	/// rate.
	/// </summary>
	public void FixedUpdate()
	{
		if (flashCounter > 0)
		{
			flashCounter += 1;
		}
	}

	/// <summary>
	/// Creates a new PlayerControl and registers all touch regions. It relies on JoystickOffset
	/// from Awake and on Player.controlMapping.
	/// </summary>
	public void SetupGUI()
	{
		Vector2 controlOffset = JoystickOffset;
		// Mirrors the left stick from the right edge. For example, width 480, border 64 and offset
		// x 32 give x 384, so the border ends 32 units from the right edge.
		Vector2 rightControllOffset = new Vector2(UIManager.Width - JoystickBorderTexture.Width - JoystickOffset.x, controlOffset.y);

		inputController = new PlayerControl();
		inputController.SetupMapping(Player.controlMapping);
		inputController.Setup(UserGameSettings.activeController, UserGameSettings.activeSensitivity_x, UserGameSettings.activeSensitivity_y, UserGameSettings.invertY, UserGameSettings.leftHand, UserGameSettings.doubleTapItems, UserGameSettings.reloadButton, UserGameSettings.smoothInput, true);

		Vector2 halfBorder = new Vector2(JoystickBorderTexture.Width / 2, JoystickBorderTexture.Height / 2);
		
		// Each stick is registered at its border's centre, with half the border width as its
		// radius.
		inputController.SetJoystickLeft(controlOffset + halfBorder, JoystickBorderTexture.Width / 2);
		inputController.SetJoystickRight(rightControllOffset + halfBorder, JoystickBorderTexture.Width / 2);
		
		UpdateItemPositions();

		// Buttons
		int unitSize = UIManager.UnitSize;

		inputController.SetReloadButton(new Vector2(unitSize * 8, UIManager.Height - PauseTexture.Height  - ReloadButton.Height - unitSize * 8), ReloadButton.Height);	
		inputController.SetSwapButton(new Vector2(UIManager.Width, UIManager.Height + WeaponBackground.Width / 2), WeaponBackground.Width);
		inputController.SetPauseButton(new Vector2(0.0f, UIManager.Height), unitSize * 24);
		
		// The centre set here, (x + w/2, y + h/2), is the centre of the texture that
		// DrawScopeButton draws at (Width - w - 8u, Height/2 + h).
		inputController.SetScopeButton(
			new Vector2(
				UIManager.Width - unitSize * 8 - ScopeButtonTexture.Width / 2,
				UIManager.Height / 2 + 3 * ScopeButtonTexture.Height / 2),
			ScopeButtonTexture.Height / 2);
		
		// The fire button shares the right stick's centre and radius.
		inputController.SetFireButton(rightControllOffset + halfBorder, JoystickBorderTexture.Width / 2);
		inputController.SetTurnButton(new Vector2(UIManager.Width / 2, JoystickOffset.y + unitSize * 2 + TurnButton.Height / 2), TurnButton.Height / 2);
	}

	/// <summary>
	/// Computes where the six item icons sit. In free-look or free-move mode the icons move to the
	/// top corners; otherwise they are grouped around that side's stick border. It then registers a
	/// tap region for each slot.
	/// </summary>
	public void UpdateItemPositions()
	{
		int unitSize = UIManager.UnitSize;
		int itemOffset = unitSize * 24;
		float offsetX = unitSize * 4;
		float topPadding = unitSize * 2;
		float middlePadding = unitSize * 4;

		Vector2 controlOffset = JoystickOffset;
		Vector2 rightControllOffset = new Vector2(UIManager.Width - JoystickBorderTexture.Width - JoystickOffset.x, controlOffset.y);

        // The alternative item UI is used whenever a control mapping exists.
        useAlternativeItemUI = Player.controlMapping != null;
        alternativeItemPos = new Vector2(UIManager.Width - itemOffset * 1.5f - offsetX, topPadding);

		if (inputController.FreeLook())
		{
			itemPositions[0] = new Vector2(UIManager.Width - itemOffset - offsetX, JoystickBorderTexture.Height * 0.66f + topPadding);
			itemPositions[1] = new Vector2(UIManager.Width - itemOffset - offsetX, topPadding);
			itemPositions[2] = new Vector2(UIManager.Width - itemOffset - offsetX - JoystickBorderTexture.Width * 0.66f, topPadding);
		}
		else 
        {
			itemPositions[0] = rightControllOffset + new Vector2(unitSize * 8 - itemOffset, JoystickBorderTexture.Height - unitSize * 4); 
			itemPositions[1] = rightControllOffset + new Vector2((JoystickBorderTexture.Width - itemOffset) / 2, JoystickBorderTexture.Height + unitSize * 6);
			itemPositions[2] = rightControllOffset + new Vector2(JoystickBorderTexture.Width - unitSize * 8, JoystickBorderTexture.Height - unitSize * 4);
		}

		if (inputController.FreeMove())
		{
			itemPositions[3] = new Vector2(middlePadding, JoystickBorderTexture.Height * 0.66f + topPadding);
			itemPositions[4] = new Vector2(middlePadding, topPadding);
			itemPositions[5] = new Vector2(middlePadding + JoystickBorderTexture.Width * 0.66f, topPadding);
		}
		else 
		{
			itemPositions[3] = controlOffset + new Vector2(unitSize * 8 - itemOffset, JoystickBorderTexture.Height - unitSize * 4);
			itemPositions[4] = controlOffset + new Vector2((JoystickBorderTexture.Width - itemOffset) / 2, JoystickBorderTexture.Height + unitSize * 6);
			itemPositions[5] = controlOffset + new Vector2(JoystickBorderTexture.Width - unitSize * 8, JoystickBorderTexture.Height - unitSize * 4);
		}

		// Tap regions are centred half an icon-size into the slot, with radius itemOffset/2. With
		// unitSize 2, itemOffset is 48, so the centre is +24 on each axis and the radius is 24.
		Vector2 tapAreaOffset = new Vector2(itemOffset / 2, itemOffset / 2);

		for (int i = 0; i < MaxItemCount; ++i)
		{
			inputController.SetItem(i, itemPositions[i] + tapAreaOffset, itemOffset / 2);
		}
	}

	public void Flash()
	{
		Flash(FlashColor);
	}

	/// <summary>
	/// Changes the colour at once. Because of Max, a flash already running keeps its progress: a
	/// counter at 30 stays at 30, and an idle counter starts at 1.
	/// </summary>
	public void Flash(Color32 color)
	{
		flashColor = color;
		flashCounter = Mathf.Max(1, flashCounter);
	}

	public void UpdateControls()
	{
		// Escape or Q ends the application.
		if (Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Q))
		{
			// Quit the application
			Application.Quit();
			return;
		}
	}

	/// <summary>
	/// Projects the in-world 2D layer through the main camera and then draws the HUD elements in
	/// sequence. While scoped, only the scope view and the scope button are drawn.
	/// </summary>
	private void UpdateGUI()
	{
		if (showGUI == false)
		{
			return;
		}

		InWorld2D.SharedInstance.Project(Player.MainCamera.camera);
		InWorld2D.SharedInstance.UpdateAndDraw(this, Time.unscaledDeltaTime);

		if (scopeEnabled)
		{
			DrawScope();
			DrawScopeButton();
			return;
		}

		if (hasScope)
		{
			DrawScopeButton();
		}

		DrawCrosshair();
		DrawFlash();
		DrawHealthBar();
		DrawScore();
		DrawKills();
		DrawWeapon();
		DrawJoysticks();
		DrawTurnButton();
		DrawItems();
		DrawPause();		
		DrawSlowmotion();
				
		if (inputController.HasReloadButton())
		{
			DrawReloadButton();
		}
        if (IngameChallenges.ActiveChallenge != null)
        {
            DrawChallenge();
        }
	}

	private string buttonPressText = "Click a button";

	/// <summary>
	/// The first pressed button or non-zero axis in the chain wins. The label lives in a field, so
	/// it stays on screen until a different input is pressed.
	/// </summary>
	private void DrawDebugButtons()
	{
		if(Input.GetKey(KeyCode.JoystickButton0))
		{
			buttonPressText = " KeyCode.JoystickButton0";
		}
		else if(Input.GetKey(KeyCode.JoystickButton1))
		{
			buttonPressText = " KeyCode.JoystickButton1";
		}
		else if(Input.GetKey(KeyCode.JoystickButton2))
		{
			buttonPressText = " KeyCode.JoystickButton2";
		}
		else if(Input.GetKey(KeyCode.JoystickButton3))
		{
			buttonPressText = " KeyCode.JoystickButton3";
		}
		else if(Input.GetKey(KeyCode.JoystickButton4))
		{
			buttonPressText = " KeyCode.JoystickButton4";
		}
		else if(Input.GetKey(KeyCode.JoystickButton5))
		{
			buttonPressText = " KeyCode.JoystickButton5";
		}
		else if(Input.GetKey(KeyCode.JoystickButton6))
		{
			buttonPressText = " KeyCode.JoystickButton6";
		}
		else if(Input.GetKey(KeyCode.JoystickButton7))
		{
			buttonPressText = " KeyCode.JoystickButton7";
		}
		else if(Input.GetKey(KeyCode.JoystickButton8))
		{
			buttonPressText = " KeyCode.JoystickButton8";
		}
		else if(Input.GetKey(KeyCode.JoystickButton9))
		{
			buttonPressText = " KeyCode.JoystickButton9";
		}
		else if(Input.GetKey(KeyCode.JoystickButton10))
		{
			buttonPressText = " KeyCode.JoystickButton10";
		}
		else if(Input.GetKey(KeyCode.JoystickButton11))
		{
			buttonPressText = " KeyCode.JoystickButton11";
		}
		else if(Input.GetKey(KeyCode.JoystickButton12))
		{
			buttonPressText = " KeyCode.JoystickButton12";
		}
		else if(Input.GetKey(KeyCode.JoystickButton13))
		{
			buttonPressText = " KeyCode.JoystickButton13";
		}
		else if(Input.GetKey(KeyCode.JoystickButton14))
		{
			buttonPressText = " KeyCode.JoystickButton14";
		}
		else if(Input.GetKey(KeyCode.JoystickButton15))
		{
			buttonPressText = " KeyCode.JoystickButton15";
		}
		else if(Input.GetKey(KeyCode.JoystickButton16))
		{
			buttonPressText = " KeyCode.JoystickButton16";
		}
		else if(Input.GetKey(KeyCode.JoystickButton17))
		{
			buttonPressText = " KeyCode.JoystickButton17";
		}
		else if(Input.GetKey(KeyCode.JoystickButton18))
		{
			buttonPressText = " KeyCode.JoystickButton18";
		}
		else if(Input.GetKey(KeyCode.JoystickButton19))
		{
			buttonPressText = " KeyCode.JoystickButton19";
		}
		else if(Input.GetKey(KeyCode.Joystick1Button0))
		{
			buttonPressText = " KeyCode.Joystick1Button0";
		}
		else if(Input.GetAxis ("3rd Axis") != 0) 
		{
			buttonPressText = " 3rd Axis";
		} 
		else if(Input.GetAxis ("4th Axis") != 0) 
		{
			buttonPressText = " 4th Axis";
		} 
		else if(Input.GetAxis ("5th Axis") != 0) 
		{
			buttonPressText = " 5th Axis";
		} 
		else if(Input.GetAxis ("6th Axis") != 0) 
		{
			buttonPressText = " 6th Axis";
		} 

		Vector3 TextPosDebug = new Vector3(10.0f, UIManager.Height * 0.4f, 0);
		DrawText(TextPosDebug, ("Input: " + buttonPressText).ToUpper());
	}

	private float updateCounts = 0.0f;
	private float aLongestUpdateTime = 0.0f;
	private float aAverageUpdateTime = 0.0f;
	private float longestUpdateTime = 0.0f;
	private float averageUpdateTime = 0.0f;
	private float aMinUpdateTime = 0.0f;
	private float minUpdateTime = 9999.0f;
	private float lastSample = 0;
	/// <summary>
	/// Accumulates each frame's deltaTime. Every 3 seconds of real time it publishes the longest,
	/// shortest and mean frame times in milliseconds, then resets. For example, 180 frames
	/// totalling 3.0 s give an average of about 16.67 ms.
	/// </summary>
	private void UpdateFPSCounter()
	{
		if (Time.deltaTime > longestUpdateTime)
		{
			longestUpdateTime = Time.deltaTime;
		}

		if (Time.deltaTime < minUpdateTime)
		{
			minUpdateTime = Time.deltaTime;
		}

		averageUpdateTime += Time.deltaTime;
		updateCounts += 1.0f;

		if (Time.realtimeSinceStartup - lastSample > 3.0f)
		{
			aLongestUpdateTime = longestUpdateTime;
			aLongestUpdateTime *= 1000.0f;

			aMinUpdateTime = minUpdateTime;
			aMinUpdateTime *= 1000.0f;
			
			aAverageUpdateTime = averageUpdateTime / updateCounts;
			aAverageUpdateTime *= 1000.0f;

			averageUpdateTime = 0;
			longestUpdateTime = 0;
			// Starting the minimum at float.MaxValue guarantees the first frame of the next window
			// becomes the new minimum.
			minUpdateTime = float.MaxValue;
			updateCounts = 0;

			lastSample = Time.realtimeSinceStartup;
		}

        DrawFpsText();
	}

    private void DrawFpsText()
    {
        DrawText(new Vector3(10.0f, UIManager.Height * 0.5f, 0), "Longest frame: " + aLongestUpdateTime);
        DrawText(new Vector3(10.0f, UIManager.Height * 0.4f, 0), "Shortest frame: " + aMinUpdateTime);
        DrawText(new Vector3(10.0f, UIManager.Height * 0.3f, 0), "Average frame: " + aAverageUpdateTime);
    }

	public void ShowGUI(bool show)
	{
		showGUI = show;
	}

	/// <summary>
	/// Alpha forms a triangle over the counter. Counter 12 gives alpha 24, counter 24 peaks at 48,
	/// and counter 30 gives (48-30)*2 = 36. Past 48 the counter resets and nothing is drawn.
	/// </summary>
	private void DrawFlash()
	{
		if (flashCounter > 0)
		{
			if (flashCounter > 48)
			{
				flashCounter = 0;
				return;
			}

			int alpha = flashCounter;
			if (alpha > 24)
			{
				alpha = 48 - alpha;
			}

			DrawTexture(FlashTexture,
				new Rect(0, 0, UIManager.Width, UIManager.Height),
				new Color32(flashColor.r, flashColor.g, flashColor.b, (byte) (alpha * 2)));
		}
	}

	/// <summary>
	/// The overlay shows only while time runs at a rate other than normal or stopped. anim
	/// oscillates between 0 and 1 with real time. For example, timeScale 0.5 at anim 1 gives alpha
	/// (28+48)*0.5 = 38.
	/// </summary>
	private void DrawSlowmotion()
	{
		if (Time.timeScale != 1.0f && Time.timeScale != 0.0f)
		{
			float anim = (Mathf.Sin(Time.realtimeSinceStartup * 1) + 1) / 2;
			byte alpha = (byte) ((anim * 28 + 48) * (1 - Time.timeScale));
            float scale = Mathf.Lerp(1.5f, 2.0f, anim);

			// The overlay is a square larger than the screen, centred on it and rotated slowly by
			// real time, so its edges never come into view.
			float size = Mathf.Max(UIManager.Width, UIManager.Height) * scale;
			Rect bounds = new Rect(-(size - UIManager.Width) / 2, -(size - UIManager.Height) / 2, size, size);
		
			DrawTexture(SlowmotionOverlay, bounds, Time.realtimeSinceStartup * 0.05f, new Color32(UIColor.White.r, UIColor.White.g, UIColor.White.b, alpha), false);
		}
	}
	private void DrawCrosshair()
	{
		if (useExpanding)
		{
			DrawExpandingCrosshair();
		}
		else
		{
            UITexture texture = CrosshairTextures[activeWeapon];
            DrawTexture(texture, new Vector3((UIManager.Width - texture.Width) / 2, (UIManager.Height - texture.Height) / 2));
		}
	}

	/// <summary>
	/// Eases crossHairOrigin 6.5% of the remaining distance per call toward the aim-assist target,
	/// or back to the centre when tracking is off. For example, origin x 240 and target 340 give
	/// 246.5 after one call.
	/// </summary>
	public void UpdateCrossHairOffset(bool enabled)
	{
		if (enabled && GlobalGameSettings.difficulty.autoTargettingEnabled)
		{
			UpdateCrosshairTracking();
			CrosshairEnabled = true;
		}
		else
		{
			CrosshairEnabled = false;
		}

		Vector2 target = CrosshairEnabled ? CrosshairTargetPosition : new Vector2(UIManager.Width / 2, UIManager.Height / 2);

		crossHairOrigin += (target - crossHairOrigin) * AUTO_TARGET_SPEED;
	}

	/// <summary>
	/// Auto-fire requires both the crosshair to be near a valid target and tracking to be enabled.
	/// </summary>
	public bool shouldAutoFire()
	{
		return hoveringTarget && CrosshairEnabled;
	}

	const float AUTO_TARGET_SPEED = 0.065f;
	/// <summary>
	/// The target screen position is recomputed once every 8 calls, although
	/// PlayerAimAssist.UpdateAt runs on each call.
	/// </summary>
	const int CrosshairUpdateFrequency = 8;
	int CrosshairUpdateFrame = 0;
	Vector2 CrosshairTargetPosition;
	bool CrosshairEnabled = false;
	bool hoveringTarget = false;
	
	/// <summary>
	/// Finds a screen-space aim point on the aim-assist target. The point is raised by the height
	/// computed from the collider named Enemy_Body and shifted along its down axis when the body is
	/// tilted. If the point falls off screen, the assist is reset. It then decides whether the
	/// crosshair is close enough to count as hovering.
	/// </summary>
	void UpdateCrosshairTracking()
	{
		PlayerAimAssist.UpdateAt(Player.MainCamera.transform, 22, 0.8f);
		
		if (CrosshairUpdateFrame == 0)
		{
			if (PlayerAimAssist.s_targetIsGood)
			{
				var Colliders = PlayerAimAssist.s_lastTarget.which.GetComponentsInChildren<Collider> ();
				float centreYOffset = 1.0f;
				Vector3 centreOffset = Vector3.zero;
				
				foreach (Component collider in Colliders)
				{
					Collider c = collider as Collider;
					if (c.gameObject.name == "Enemy_Body")
					{
						centreYOffset = c.bounds.center.y + 0.10f * c.bounds.size.magnitude;
						// A dot product below 0.3 means the body's up axis is tilted more than
						// about 72 degrees from vertical.
						if (Vector3.Dot(c.transform.up, Vector3.up) < 0.3f)
						{
							centreOffset = c.transform.up * -c.bounds.extents.magnitude * 0.35f;
						}
					}
				}

				Vector3 worldPos = PlayerAimAssist.GetPredictedNextPos();
				Vector3 screenPosition = Player.MainCamera.camera.WorldToScreenPoint(worldPos + centreOffset + new Vector3(0.0f, centreYOffset, 0.0f));

				if (screenPosition.x < 0 || screenPosition.x > Screen.width ||
				    screenPosition.y < 0 || screenPosition.y > Screen.height)
				{
					PlayerAimAssist.Reset();
				}

				// The flag is read again after the possible Reset above, so an off-screen target
				// yields no new position and no hover.
				hoveringTarget = false;
				if (PlayerAimAssist.s_targetIsGood)
				{
					// Screen pixels are scaled into UI units with no y flip, so UI y runs the same
					// way as screen y.
					CrosshairTargetPosition = new Vector2(screenPosition.x / Screen.width * UIManager.Width, screenPosition.y / Screen.height * UIManager.Height);
					float playerTargetDistance = Vector2.Distance(new Vector2(PlayerAimAssist.s_lastTarget.which.transform.position.x, PlayerAimAssist.s_lastTarget.which.transform.position.z),
																	new Vector2(Player.transform.position.x, Player.transform.position.z));

					// The hover radius shrinks with distance. With UI width 480 and a 1920-pixel
					// screen, a target 12 units away gives 480/240/1 = 2 UI units, and one 6 units
					// away gives 4.
					if (Vector2.Distance(CrosshairTargetPosition, crossHairOrigin)
					    < UIManager.Width / (Screen.width / 8.0f) / (playerTargetDistance / 12.0f))
					{
						hoveringTarget = true;
					}
				}
			}
			else
			{
				CrosshairTargetPosition = new Vector2(UIManager.Width / 2, UIManager.Height / 2);
				hoveringTarget = false;
			}
		}
		
		// Wraps the counter through 0..7, so the block above runs whenever it returns to 0.
		CrosshairUpdateFrame = (CrosshairUpdateFrame += 1) % CrosshairUpdateFrequency;
	}
	
	/// <summary>
	/// Draws four bars around crossHairOrigin, spaced by the tangent of the player's accuracy
	/// angle. For example, 5 degrees with height 320 and thickness 2 gives a gap of 28 + 2 = 30 and
	/// bars 17 long. The origin is shifted by half the thickness so the bars centre on it, and then
	/// restored for GetCrossHairOffset.
	/// </summary>
	private void DrawExpandingCrosshair()
	{
		//Crosshair stretching function
		float accuracy = Player.CurAccuracy;
		
		int unitSize = UIManager.UnitSize;
		// Integer division rounds thickness down to an even number: unitSize 3 gives 2.
		float thickness = unitSize / 2 * 2;
		float halfThickness = thickness / 2.0f;

		crossHairOrigin.x -= halfThickness;
		crossHairOrigin.y -= halfThickness;

		//Draw upper line
		float horFactor = Mathf.Max(0.017f, Mathf.Tan(accuracy * Mathf.Deg2Rad));       //Removes some jitter on the line stretch
		float stretchHor = horFactor * UIManager.Height;
		stretchHor += thickness * 0.5f + 1;
		float stretchVer = stretchHor * 0.5f;
		
		Rect UpperLine = new Rect(crossHairOrigin.x,
		                          crossHairOrigin.y + stretchHor,
		                          thickness,
		                          thickness + stretchVer);
		Rect RightLine = new Rect(crossHairOrigin.x + stretchHor, crossHairOrigin.y, thickness + stretchVer, thickness);
		Rect LowerLine = new Rect(crossHairOrigin.x, crossHairOrigin.y - stretchHor - stretchVer, thickness, thickness + stretchVer);
		Rect LeftLine = new Rect(crossHairOrigin.x - stretchHor - stretchVer, crossHairOrigin.y, thickness + stretchVer, thickness);

		//Upper
		DrawTexture(WhiteTexture,
			UpperLine,
			CrosshairColor);
		//Lower
		DrawTexture(WhiteTexture,
			LowerLine,
			CrosshairColor);
		//Left
		DrawTexture(WhiteTexture,
			LeftLine,
			CrosshairColor);
		//Right
		DrawTexture(WhiteTexture,
			RightLine,
			CrosshairColor);

		crossHairOrigin.x += halfThickness;
		crossHairOrigin.y += halfThickness;
	}
	
	/// <summary>
	/// Converts the UI-unit crosshair centre to screen pixels. For example, x 240 of a 480-unit UI
	/// on a 1920-pixel screen gives 960.
	/// </summary>
	public Vector3 GetCrossHairOffset()
	{
		float screenX = crossHairOrigin.x / UIManager.Width * Screen.width;
		float screenY = crossHairOrigin.y / UIManager.Height * Screen.height;
		return new Vector3(screenX, screenY, 0);
	}

	/// <summary>
	/// Shrinks both the quad width and the right edge of the atlas rectangle by the health
	/// fraction. At half health, the left half of the texture is drawn at half width, anchored on
	/// the left.
	/// </summary>
	private void DrawHealthBar()
	{
		//Render and clip the HP-bar texture
		int unitSize = UIManager.UnitSize;
		float health = (float)Player.CurHealth/(float)Player.MaxHealth;
		Rect clip = HealthBar.Rectangle;
		clip.xMax = clip.xMin + (clip.xMax - clip.xMin) * health;

		//Render it
		Vector3 position = new Vector3(PauseTexture.Width - unitSize, UIManager.Height - unitSize - HealthBar.Height,  0);
		UIManager ui = UIManager.Instance();

		ui.DrawQuad(HealthBar.Atlas,
		            position,
		            new Vector3(HealthBar.Width * health, 0, 0),
		            new Vector3(0, HealthBar.Height, 0),
		            clip,
		            White);
	}

	private void DrawScore()
	{
		int unitSize = UIManager.UnitSize;
		Vector3 position = new Vector3(PauseTexture.Width + unitSize,
		                               UIManager.Height - unitSize * 7,  0);
		// Pads to eight digits, so 1234 shows as 00001234. Longer scores are not cut.
		string score = GameStatistics.Session.Score().ToString().PadLeft(8, '0');
		
		DrawText(position, "SCORE " + score);
	}

    /// <summary>
    /// Once the score passes the challenge target, the text fades to transparent over one second of
    /// accumulated frame time. Dropping back to or below the target restarts the timer.
    /// </summary>
    private void DrawChallenge()
    {
		int unitSize = UIManager.UnitSize;
		int curScore = GameStatistics.Session.Score();
		
        Vector3 position = new Vector3(ReloadButton.Width,
                                       UIManager.Height - unitSize - HealthBar.Height - Font.LineSpacing);
        Color32 color = TextColor;

        if (curScore > IngameChallenges.ActiveChallenge.ScoreIntValue)
        {
            ChallengeFadeoutTime += Time.deltaTime;
            color = Color32.Lerp(TextColor, UIColor.TransparentBlack, ChallengeFadeoutTime);
        }
        else
        {
            ChallengeFadeoutTime = 0;
        }

        string score = IngameChallenges.ActiveChallenge.ScoreValue.PadLeft(8, '0');
		DrawText(position, "" + score, color);
    }

	private void DrawKills()
	{
        int unitSize = UIManager.UnitSize;

		Vector3 position = new Vector3((UIManager.Width - Kills.Width) / 2,
									  UIManager.Height - unitSize - Kills.Height, 0);
		if (WaveManager.IsBosswave)
		{
			DrawTexture(Kills, position);
			// The "P" format renders the fraction as a percentage, so 0.25 shows as 25 percent.
			string boss = WaveManager.BossPercentage.ToString("P");
			DrawText(position + new Vector3(unitSize * 12, unitSize * 4), boss);
		}
		else
		{
			DrawTexture(Kills, position);
			DrawText(position + new Vector3(unitSize * 12, unitSize * 4), WaveManager.Kills + "/" + WaveManager.RequiredKills);
		}
	}

	private void DrawWeapon()
	{
		int unitSize = UIManager.UnitSize;
		PlayerWeapon weapon = Player.GetWeapon(activeWeapon);
		UITexture WeaponTexture = WeaponTextures[activeWeapon];

		if (weapon == null|| !WeaponTexture)
		{
			return;
		}

		Vector3 bottomRight = new Vector3(UIManager.Width, UIManager.Height, 0);
		Vector3 Background = bottomRight - new Vector3(WeaponBackground.Width, WeaponBackground.Height, 0);

		// The background is stretched 8 units further down than its own height.
		DrawTexture(WeaponBackground, new Rect(Background.x, Background.y - unitSize * 8, WeaponBackground.Width, WeaponBackground.Height + unitSize * 8));
		DrawTexture(WeaponTexture, bottomRight - new Vector3(WeaponTexture.Width + unitSize * 4, WeaponTexture.Height, 0));

		// Melee weapons show the energy bar in place of ammo counters.
		if (meleeActive)
		{
			DrawMeleeEnergy();
			return;
		}

		int ammoTotal = Player.GetCategoryAmmo(Player.GetWeaponCategory(activeWeapon));

		Vector3 magazinePosition = Background + new Vector3(unitSize * 41, -unitSize * 7);
		DrawTexture(WeaponAmmoTotal, magazinePosition);
		DrawTextCentered(magazinePosition, "" + ammoTotal, WeaponAmmoTotal.Width + unitSize / 2 - unitSize / 4, WeaponAmmoTotal.Height);

		Vector3 bulletPosition = Background + new Vector3(unitSize * 31, -unitSize * 8);
		DrawTexture(WeaponAmmoMag, bulletPosition);
		DrawTextCentered(bulletPosition, "" + weapon.AmmoInMag, WeaponAmmoMag.Width - unitSize / 4, WeaponAmmoMag.Height + unitSize - unitSize / 4);
	}

	/// <summary>
	/// Fills from the right. With progress 0.25 and width 100, the quad moves 75 units right and
	/// shows the rightmost quarter of the texture.
	/// </summary>
	private void DrawMeleeEnergy()
	{
		int unitSize = UIManager.UnitSize;
		Vector3 position = new Vector3(UIManager.Width - MeleeBarEmpty.Width - unitSize,
		                               UIManager.Height - unitSize - MeleeBarEmpty.Height - WeaponBackground.Height / 2);
		DrawTexture(MeleeBarEmpty, position);

		float meleeProgress = Player.CurEnergy / Player.MaxEnergy;
		Rect clip = MeleeBarFilled.Rectangle;
		clip.xMin = clip.xMax - (clip.xMax - clip.xMin) * meleeProgress;
		position.x += MeleeBarFilled.Width - MeleeBarFilled.Width * meleeProgress;

		UIManager ui = UIManager.Instance();

		ui.DrawQuad(MeleeBarFilled.Atlas,
		            position,
		            new Vector3(MeleeBarFilled.Width * meleeProgress, 0, 0),
		            new Vector3(0, MeleeBarFilled.Height, 0),
		            clip,
		            White);
	}

	private void DrawScopeButton()
	{
		int unitSize = UIManager.UnitSize;
		DrawTexture(ScopeButtonTexture, new Vector3(UIManager.Width - ScopeButtonTexture.Width - unitSize * 8,
		                                            UIManager.Height / 2 + ScopeButtonTexture.Height));
	}

	public void ResetJoysticks()
	{
		inputController.ResetSticks(true);
	}

	/// <summary>
	/// borderCenter and stickCenter are minus half of each size, so both textures centre on the
	/// stick centre. The look stick is only drawn when not in free-look mode.
	/// </summary>
	private void DrawJoysticks()
	{
		Vector3 borderCenter = new Vector3(JoystickBorderTexture.Width, JoystickBorderTexture.Height, 0) / -2;
		Vector3 stickCenter = new Vector3(JoystickTexture.Width, JoystickTexture.Height)/-2;

		if (!inputController.FreeLook())
		{
			Vector3 lookCenter = inputController.GetLookStickCenter();
			DrawTexture(JoystickBorderTexture, lookCenter + borderCenter);
			DrawTexture(JoystickTexture, lookCenter + stickCenter + inputController.GetLookStickOffset());
		}

		Color32 joystickColor;

		if (inputController.FreeMove())
		{
			if (inputController.MoveActive())
			{
				lastMove = Time.time;
			}

			// A free-move stick stays at alpha 128 while in use and fades linearly to 0 over 2
			// seconds afterward. One second later it is at 64.
			joystickColor = new Color32(255, 255, 255, (byte) (Math.Max(1 - (Time.time - lastMove) / 2, 0) * 128));
		}
		else
		{
			joystickColor = new Color32(255, 255, 255, 255);
		}
		
		Vector3 moveCenter = inputController.GetMoveStickCenter();
		DrawTexture(JoystickBorderTexture, moveCenter + borderCenter, joystickColor);
		DrawTexture(JoystickTexture, moveCenter + stickCenter + inputController.GetMoveStickOffset(), joystickColor);
	}

	private void DrawTurnButton()
	{
		int unitSize = UIManager.UnitSize;
		DrawTexture(TurnButton, new Vector3((UIManager.Width - TurnButton.Width) / 2, JoystickOffset.y + 2 * unitSize));
	}

	/// <summary>
	/// Cross-fades between the gamepad layout (the current item at alternativeItemPos, full at a
	/// transition of 0) and the touch layout (the packed slots, full at 1). Each half of the fade
	/// takes a quarter second of unscaled time, and at 0.5 neither layout is visible. For example,
	/// a transition of 0.25 gives the first layout alpha 0.5 and the second 0.
	/// </summary>
	private void DrawItems()
	{
		if (itemCount > 0)
		{
            //Soft transitions in and out
		    float dir = usesGamepad() ? -1 : 1;
		    dir *= Time.unscaledDeltaTime / UITransitionTime;
		    TransitionFromTouchToControlHud = Mathf.Clamp01(TransitionFromTouchToControlHud + dir);
		    float one = 1 - Mathf.Clamp01(TransitionFromTouchToControlHud * 2);
		    float two = Mathf.Clamp01((TransitionFromTouchToControlHud - 0.5f) * 2);

		    Color32 itemColor1 = UIColor.White;
		    Color32 textColor1 = TextColor;
            Color32 itemColor2 = UIColor.White;
            Color32 textColor2 = TextColor;

            itemColor1.a = (byte)(255 * one);
		    textColor1.a = (byte)(TextColor.a * one);
		    itemColor2.a = (byte)(255 * two);
		    textColor2.a = (byte)(TextColor.a * two);

            // The active item is kept apart from the packed slots, so packing does not replace it.
            Item activeItem = currentItemView;

            Vector3 position = alternativeItemPos;
		    Vector3 offset = new Vector2(10, 25) * UIManager.UnitSize;
		    DrawRotatedText(position + offset, Vector3.zero, 0, 0.75f, activeItem.name.ToUpper(), textColor1);

            DrawTexture(activeItem.icon, position, itemColor1);
		    DrawTextCentered(alternativeItemPos + (Vector2)ItemOffset, activeItem.count.ToString(), 0, 0, textColor1);
            for (int i = 0; i < itemCount; ++i)
            {
                Vector3 pos = new Vector3(itemPositions[i].x, itemPositions[i].y, 0);

                DrawTexture(items[i].icon, pos, itemColor2);
                DrawTextCentered(pos + ItemOffset, items[i].count.ToString(), 0, 0, textColor2);
            }
		}
	}

    private bool usesGamepad()
    {
        // The gamepad counts as active if it was used within the last half second.
        return inputController.timeSinceGamepad < 0.5f;
    }

	/// <summary>
	/// Draws the scope texture as a square of side Height centred horizontally, with black bars
	/// covering each side and overlapping it by half a unit. For example, W 480, H 320 and u 2 give
	/// a square spanning 80..400 and bars spanning -1..81 and 399..481.
	/// </summary>
	private void DrawScope()
	{
		int unitSize = UIManager.UnitSize;
		DrawTexture(ScopeCrosshair, new Rect((UIManager.Width - UIManager.Height) / 2, 0, UIManager.Height, UIManager.Height));
		float width = (UIManager.Width - UIManager.Height) / 2 + unitSize;
		
		DrawTexture(BlackTexture, new Rect(-unitSize / 2, 0, width, UIManager.Height));
		DrawTexture(BlackTexture, new Rect(UIManager.Width - width + unitSize / 2, 0, width, UIManager.Height));
	}

	private void DrawPause()
	{
		DrawTexture(PauseTexture, new Vector3(1, UIManager.Height - PauseTexture.Height - 1));
	}

	private void DrawReloadButton()
	{
		int unitSize = UIManager.UnitSize;
		// The gap below the pause button is the smaller of a tenth of the UI height and 8 units.
		int offset = Mathf.Min(UIManager.Height / 10, unitSize * 8);
		DrawTexture(ReloadButton, new Vector3(0, UIManager.Height - PauseTexture.Height - ReloadButton.Height - offset));
	}

	private void DrawTextureScaled(UITexture texture, Vector3 position, float scale, Color32 color)
	{
		UIManager ui = UIManager.Instance();
		
		ui.DrawQuad(texture.Atlas,
			position,
			new Vector3(texture.Width * scale, 0, 0),
			new Vector3(0, texture.Height * scale, 0),
			texture.Rectangle,
			color);
	}

	private void DrawTexture(UITexture texture, Vector3 position)
	{
		DrawTexture(texture, position, White);
	}

	private void DrawTexture(UITexture texture, Vector3 position, Color32 color)
	{
		UIManager ui = UIManager.Instance();

		ui.DrawQuad(texture.Atlas,
		            position,
		            new Vector3(texture.Width, 0, 0),
		            new Vector3(0, texture.Height, 0),
		            texture.Rectangle,
		            color);
	}

	/// <summary>
	/// Here position is the texture's centre. The corner is found by stepping back half of each
	/// rotated axis.
	/// </summary>
	private void DrawTexture(UITexture texture, Vector3 position, float rotation, Color32 color)
	{
		Vector3 dimension = new Vector3(texture.Width / 2, texture.Height / 2);
		Vector3 xol = new Vector3(Mathf.Cos(rotation), Mathf.Sin(rotation));
		Vector3 yol = new Vector3(-xol.y, xol.x);
		
		xol *= dimension.x;
		yol *= dimension.y;
		position += -xol - yol;
		
		UIManager ui = UIManager.Instance();
		ui.DrawQuad(texture.Atlas,
			position,
			xol * 2,
			yol * 2,
			texture.Rectangle,
			color);
	}

	/// <summary>
	/// With center true, bounds.x and bounds.y are the quad's centre. With center false, they are
	/// its unrotated corner, and the quad rotates about the rectangle's middle.
	/// </summary>
	private void DrawTexture(UITexture texture, Rect bounds, float rotation, Color32 color, bool center)
	{
		Vector3 dimension = new Vector3(bounds.width / 2, bounds.height / 2);
		Vector3 xol = new Vector3(Mathf.Cos(rotation), Mathf.Sin(rotation));
		Vector3 yol = new Vector3(-xol.y, xol.x);

		xol *= dimension.x;
		yol *= dimension.y;
		Vector3 position = new Vector3(bounds.x, bounds.y);
		position += -xol - yol;

		if (!center)
		{
			position += dimension;
		}

		UIManager ui = UIManager.Instance();
		ui.DrawQuad(texture.Atlas,
		            position,
		            xol * 2,
		            yol * 2,
		            texture.Rectangle,
		            color);
	}

    private void DrawTexture(UITexture texture, Rect bounds)
	{
		DrawTexture(texture, bounds, White);
	}

	/// <summary>
	/// Stretches the whole atlas region over bounds.
	/// </summary>
	private void DrawTexture(UITexture texture, Rect bounds, Color32 color)
	{
		UIManager ui = UIManager.Instance();
		
		ui.DrawQuad(texture.Atlas,
		            new Vector3(bounds.xMin, bounds.yMin),
		            new Vector3(bounds.width, 0, 0),
		            new Vector3(0, bounds.height, 0),
		            texture.Rectangle,
		            color);
	}

	private void DrawText(Vector3 position, string text)
	{
		DrawText(position, text, TextColor);
	}

	/// <summary>
	/// The buffer is sized to the string length. Only the count returned by Encode is drawn.
	/// </summary>
	private void DrawText(Vector3 position, string text, Color32 color)
	{
		UIFont.Character[] charsToDraw = new UIFont.Character[text.Length];
		int charAmount = Font.Encode(text, charsToDraw);

		Font.Draw(position,
		           new Vector3(1, 0, 0),
		           new Vector3(0, 1, 0),
		           charsToDraw,
		           charAmount,
		           color);
	}

	public void DrawTextCentered(Vector3 position, string text, int width, int height)
	{
		DrawTextCentered(position, text, width, height, TextColor);
	}
	
	/// <summary>
	/// Centres the measured text inside a width×height box whose corner is at position. It
	/// subtracts the measured xMin and yMin so the glyph origin offset is cancelled, and floors to
	/// whole units. For example, width 20 and measured width 11 add 4. Zero width and height centre
	/// the text on position itself.
	/// </summary>
	public void DrawTextCentered(Vector3 position, string text, int width, int height, Color32 color)
	{
		UIFont.Character[] charsToDraw = new UIFont.Character[text.Length];
		int charAmount = Font.Encode(text, charsToDraw);

		Rect bounds = Font.Measure(charsToDraw, charAmount);

		position.x += Mathf.Floor((width - bounds.width) / 2) - bounds.xMin;
		position.y += Mathf.Floor((height - bounds.height) / 2) - bounds.yMin;

		Font.Draw(position,
		          new Vector3(1, 0, 0),
		          new Vector3(0, 1, 0),
		          charsToDraw,
		          charAmount,
		          color);
	}

    public void DrawRotatedText(Vector3 position, Vector3 offset, float rotation, float fontSize, string text, Color32 color)
	{
        string drawText = text.ToUpper();
        UIFont.Character[] charsToDraw = new UIFont.Character[drawText.Length];
        int charAmount = Font.Encode(drawText, charsToDraw); 
		
		Rect bounds = Font.Measure(charsToDraw, charAmount);
		// With rotation 0 and a zero offset, this is half the measured size times fontSize, so the
		// text is centred on position.
		Vector3 centeredpos = new Vector3(Mathf.Cos(rotation) * bounds.width / 2 * (fontSize - offset.x) -
		                                  Mathf.Sin(-rotation) * bounds.height / 2 * (fontSize - offset.y),
		                                  -Mathf.Sin(rotation) * bounds.width / 2 * (fontSize - offset.x) +
		                                  Mathf.Cos(-rotation) * bounds.height / 2 * (fontSize - offset.y));

		Font.Draw(position - centeredpos,
		          new Vector3(Mathf.Cos(-rotation), Mathf.Sin(-rotation)) * fontSize,
		          new Vector3(-Mathf.Sin(-rotation), Mathf.Cos(-rotation)) * fontSize,
		          charsToDraw, charAmount,
		          color);
	}
}
