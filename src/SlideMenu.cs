/*
 * Defines what a menu slide does when clicked, and a GuiScreen that shows the slides in a
 * swipeable UIItemSlider. InitializeScreen builds the slider once and hooks SlideClicked and
 * SlideChanged into it; Update and the other methods rely on that setup. A tap on a slide that is
 * not centred only scrolls to it, and a tap on the centred slide runs its OnMenuSlideClick action
 * through MenuSlide. Update tracks the time of the last input and, after HideTime seconds without
 * any, moves the slider below the screen at a capped speed, with SetActive and SlideIn controlling
 * where it starts. Return data from an external scene is checked every frame and can open the
 * screen of one slide.
 */
using UnityEngine;
using System.Collections;

public enum OnMenuSlideClickEvent
{
	Nothing,
	GoToScreen,
	LoadLevel,
	MultiplayerLevel,
	HostMultiplayer,
	Signal,
	GoBack,
	DailyAwards,
};

[System.Serializable]
public class OnMenuSlideClick
{
	public OnMenuSlideClickEvent onClick; // Menu Event Click
	public GuiScreen screen; // Menu Screen
	public EquipOptionAsset level; // Level
	public EventSender signal; // Generic signal to bind scenes to click events.
};

[System.Serializable]
public class MenuSlide
{
	public UITexture texture;

	public bool isActive;
	public OnMenuSlideClick onClick;
	public AudioClip clickSounds;
	public bool internetRequirement = false;
	
	/// <summary>
	/// Returns true only for GoToScreen with a screen set, or for either multiplayer event with
	/// both level and screen set. SlideClicked uses this to hide this menu before PerformOnClick
	/// opens the next screen.
	/// </summary>
	public bool WillChangeScene()
	{
		switch(onClick.onClick)
		{
		case OnMenuSlideClickEvent.Nothing:
			break;
			
		case OnMenuSlideClickEvent.GoToScreen:
			{
				if (onClick.screen != null)
				{
					return true;
				}
			}
			break;
		case OnMenuSlideClickEvent.LoadLevel:
			break;
		case OnMenuSlideClickEvent.MultiplayerLevel:
			if (onClick.level != null && onClick.screen != null)
			{
					return true;
			}
			break;
		case OnMenuSlideClickEvent.HostMultiplayer:
			if (onClick.level != null && onClick.screen != null)
			{
				return true;
			}
			break;
		case OnMenuSlideClickEvent.Signal:
			break;
		case OnMenuSlideClickEvent.GoBack:
			return false;	
		};

		return false;
	}
	
	/// <summary>
	/// Returns true only when it activated a screen or went back. LoadLevel, Signal and DailyAwards
	/// return false even when they act.
	/// </summary>
	public bool PerformOnClick(MonoBehaviour sender)
	{
		switch(onClick.onClick)
		{
		case OnMenuSlideClickEvent.Nothing:
			break;
			
		case OnMenuSlideClickEvent.GoToScreen:
			{
				if (onClick.screen != null)
				{
					onClick.screen.SetActive(true, true);
					return true;
				}
			}
			break;
		case OnMenuSlideClickEvent.LoadLevel:
			if (onClick.level != null)
			{
				Loader.LoadScene(onClick.level as LevelOptionAsset);
			}
			break;
		case OnMenuSlideClickEvent.MultiplayerLevel:
			if (onClick.level != null)
			{
				// The level and multiplayer mode are set before the screen check, so they take
				// effect even when no screen is assigned.
				ConnectionController.SetLevelToLoad(onClick.level);
				// The second argument is the only difference from HostMultiplayer, which passes
				// true.
				ConnectionController.UseMultiplayer(true, false);
				if (onClick.screen != null)
				{
					onClick.screen.SetActive(true, true);
					return true;
				}
			}
			break;
		case OnMenuSlideClickEvent.HostMultiplayer:
			if (onClick.level != null)
			{
				ConnectionController.SetLevelToLoad(onClick.level);
				ConnectionController.UseMultiplayer(true, true);
				if (onClick.screen != null)
				{
					onClick.screen.SetActive(true, true);
					return true;
				}
			}
			break;
		case OnMenuSlideClickEvent.Signal:
			onClick.signal.Call(sender);
			break;
		case OnMenuSlideClickEvent.GoBack:
			// The sender's GameObject must carry a GuiScreen, because the result is used without a
			// null check.
			GuiScreen screen = sender.GetComponent<GuiScreen>();
			screen.ForceGoBack();
			return true;	
		case OnMenuSlideClickEvent.DailyAwards:
			// Looks the object up by name on every click. If the object or its component is
			// missing, nothing happens.
			GameObject rewardsHandlerObj = GameObject.Find("RewardsHandler");
			RewardsHandling handler = null;
			if(rewardsHandlerObj != null) {
				handler = rewardsHandlerObj.GetComponent<RewardsHandling>();
			}
			if(handler != null){
				handler.ShowDailyAwards();
			}
				return false;
		};

		return false;
	}
};

public class SlideMenu : GuiScreen
{
	public MenuSlide[] menuSlides;
	private GameObject[] slideObjects;

	/// <summary>
	/// Number of SetActive calls that keep the slider parked below the screen. The call that brings
	/// it to zero starts the FirstDelay timer.
	/// </summary>
	public int SlideIn = 0;
	public AudioClip sndClickChange;
	public UITexture splitter;

	private bool inputEnable = false;

	public Texture2D Background;
	/// <summary>
	/// MinValue makes the slider count as hidden until input arrives. In firstInput, NaN means the
	/// timer has not started and MaxValue means it has already been used.
	/// </summary>
	private float lastInput = float.MinValue;
	private float firstInput = float.NaN;

	/// <summary>
	/// Base slider height, rescaled once in InitializeScreen by the screen width.
	/// </summary>
	private int SliderHeight = 160;

	private const float HideTime = 5;
	private const float FirstDelay = 2;
	private const float MaxSpeed = 500;
	
	public UIItemSlider slider { get; protected set; }
	public float slideVisibility { get; protected set; }

	/// <summary>
	/// Sizes each slide texture to a common height and keeps its aspect ratio. For example,
	/// SliderHeight 160 and UnitSize 8 give a height of 320, so a 512x256 texture becomes 640 wide.
	/// </summary>
	private UITexture[] GetTextureArray()
	{
		UITexture[] textures = new UITexture[menuSlides.Length];
		for (int i = 0; i < menuSlides.Length; i++)
		{
			UITexture src = menuSlides[i].texture;
			textures[i] = src;

			// Vertical
			int height = SliderHeight * UIManager.UnitSize / 4;
			textures[i].Width = height * src.Width / src.Height;
			textures[i].Height = height;
		    
		}
		return textures;
	}

	/// <summary>
	/// Returns the indices of active slides in menuSlides order. As a side effect, every slide's
	/// target screen is told its slide index on each call.
	/// </summary>
	protected int[] GetActiveSlides()
	{
		System.Collections.Generic.List<int> indices = new System.Collections.Generic.List<int>();
		for (int i = 0; i < menuSlides.Length; i++)
		{
			// We have to do this here..
			if(menuSlides[i].onClick.screen != null)
			{
				menuSlides[i].onClick.screen.SetScreenIndex(i);
			}
			
			// Build list of active slides
			if (menuSlides[i].isActive)
			{
				indices.Add(i);
			}
		}
		return indices.ToArray();
	}
	
	protected virtual void SlideChanged(int activeIndex)
	{
	}

	protected virtual void SlideClicked(int slideIndex)
	{
		if (slider.GetActiveSlideIndex() == slideIndex)
		{
			PlaySound(menuSlides[slideIndex].clickSounds);
			
			// The click sound plays even if the internet check then fails and the action is
			// skipped.
			if(!menuSlides[slideIndex].internetRequirement || EnsureInternet())
			{
				// StackHide must run before PerformOnClick so that this menu is hidden before the
				// next screen activates.
				if(menuSlides[slideIndex].WillChangeScene())
				{
					StackHide();
				}
				menuSlides[slideIndex].PerformOnClick(this);
			}
		}
		else
		{
			slider.ChangeSlide(slideIndex, false);
			PlaySound(sndClickChange);
		}
	}

	/// <summary>
	/// When the network is unreachable, queues a one-button popup and returns false.
	/// </summary>
	private bool EnsureInternet()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			GenericPopupContent content = new GenericPopupContent(1);
			content.caption = MenuLocalized.Instance.Get(MenuLocalizedID.InternetRequiredCaption).ToUpper();
			content.message = MenuLocalized.Instance.Get(MenuLocalizedID.InternetRequiredMessage).ToUpper();
			content.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.Ok).ToUpper();
			content.buttonsResponses[0] = 1;
			GenericPopup.Instance.EnqueuePopup(content);
			return false;
		}
		return true;
	}

	protected override void InitializeScreen ()
	{
		base.InitializeScreen ();
		// Slider setup runs only on the first initialization; later activations reuse the same
		// slider.
		if(FirstInitialize)
		{
			int unitSize = UIManager.UnitSize;
			// Scales the height to the screen width: Width 2048 with UnitSize 4 gives a scale of
			// 2, so 160 becomes 320.
			float scale = UIManager.Width / (256f * UIManager.UnitSize);
			SliderHeight = (int)(SliderHeight * scale);

			slider = GetComponent<UIItemSlider>();

			slider.MinScale = 0.8f;
			slider.MaxScale = 1.2f;
			
			// Vertical
			slider.height = SliderHeight * slider.MaxScale;

			// A swipe spans a third of the screen width, and the threshold is a quarter of that;
			// Width 1200 gives 400 and 100.
			slider.SwipeDistance = UIManager.Width / 3;
			slider.SwipeThreshold = slider.SwipeDistance / 4f;

			splitter.Width = unitSize * 4;
			splitter.Height = 0;
			slider.splitterTexture = splitter;

			// Slides must be set up before the active set and starting slide are applied.
			slider.SetupSlides (GetTextureArray ());
			slider.SetChangeCallback (SlideChanged);
			slider.SetSlideClickCallback (SlideClicked);
		
			slider.SetActiveSlides (GetActiveSlides ());
			slider.ChangeSlide (slider.StartSlide, true);

			slideVisibility = 1.0f;
		}
	}

	/// <summary>
	/// Call after changing isActive flags. moveFirst also jumps instantly back to the start slide.
	/// </summary>
	public void UpdateAvailableSlides(bool moveFirst)
	{
		slider.SetupSlides (GetTextureArray ());
		slider.SetActiveSlides (GetActiveSlides ());
		if(moveFirst)
		{
			slider.ChangeSlide (slider.StartSlide, true);
		}
	}

	public void ScrollToFirstAvailable(bool instant)
	{
		int [] actives = GetActiveSlides();
		if(	actives != null &&
		   	actives.Length > 0 )
		{
			slider.ChangeSlide(actives[0], instant);
		}
	}

	public void SlideTo(int index, bool instant)
	{
		slider.ChangeSlide(index, instant);
	}

	/// <summary>
	/// Skips the checks in the GoBack override and goes straight to the base behaviour.
	/// </summary>
	public void GoBackForced()
	{
		base.GoBack();
	}
	
	/// <summary>
	/// Refuses to go back while a popup, sale dialog or one of the listed dialog screens is active.
	/// The this != tests stop a screen that is itself one of those dialogs from blocking its own
	/// back navigation.
	/// </summary>
	protected override bool GoBack()
	{
		if (GenericPopup.Instance.IsShown() || ItemSale.Instance.IsShown())
		{
			return false;
		}

		if (this != DailyRewardScreen.Instance && DailyRewardScreen.Instance != null && DailyRewardScreen.Instance.CurrentGUIState == GUIState.Active)
		{
			return false;
		}

		if (this != FacebookScreen.Instance && FacebookScreen.Instance != null && FacebookScreen.Instance.CurrentGUIState == GUIState.Active)
		{
			return false;
		}

		if (this != RewardDialog.Instance && RewardDialog.Instance != null && RewardDialog.Instance.CurrentGUIState == GUIState.Active)
		{
			return false;
		}

		return base.GoBack();
	}

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update();
		ProcessExternalSceneData();

		slider.Draw ();
		// A mouse press, keyboard or PS3 navigation, or FirstDelay seconds after the slide-in
		// countdown finished all count as input. Setting firstInput to MaxValue makes the delay
		// condition false from then on.
		if (Input.GetMouseButton(0)
			|| GUINavigator.IsKeyboardActive()
		    || GUINavigator.IsPS3Active()
		    || (!float.IsNaN(firstInput) && Time.time - firstInput > FirstDelay))
		{
			lastInput = Time.time;
			firstInput = float.MaxValue;
		}
		
		// The slider gets the previous frame's flag, so input turns on one frame after the slider
		// shows again but turns off at once in the hidden branch.
		slider.inputEnabled = inputEnable;
		bool hidden = (Time.time - lastInput > HideTime);

		if (!hidden)
		{
			inputEnable = true;
		}
		else
		{
			inputEnable = false;
			slider.inputEnabled = false;
		}

		float visible = 24f;
		float height = SliderHeight * slider.MaxScale;
		float newYPos = hidden && canHideSliderMenu ? -height : visible;

		// Moves toward the target by at most MaxSpeed times deltaTime, about 8.3 units per frame
		// at 60 fps, instead of snapping to it.
		float delta = Mathf.Abs(slider.yOffset - newYPos);
		delta = Mathf.Min(delta, MaxSpeed * Time.deltaTime);
		slider.yOffset += slider.yOffset > newYPos ? -delta : delta;

		// Calculate Visility.
		float offset = slider.yOffset;
		// Maps the offset to a visibility from 1 at 24 down to 0 at -height. With height 192, an
		// offset of -84 gives (-108/192)*(192/216) = -0.5, so the visibility is 0.5.
		float v = (offset - visible) / height;
		v *= height / (height + visible);
		slideVisibility = 1f + v;
	}

	private void ProcessExternalSceneData()
	{
		System.Collections.Hashtable data = ExternalScene.GetReturnData();
		if (data == null)
		{
			return;
		}

		// data["Action"] must hold a boxed int, because it is unboxed before the cast.
		switch((ExternalScene.Action)(int)data["Action"])
		{
		// VideoAd and Shop are handled the same way: they open the screen of the slide at
		// data["Screen"] with the returned data and hide this menu.
		case ExternalScene.Action.VideoAd:
			{
				int index = (int)data["Screen"];
				menuSlides[index].onClick.screen.SetActive(true, true, data);
				StackHide();

				ExternalScene.ExternalSceneReturnData();
				break;
			}	
		case ExternalScene.Action.Shop:
			{
				int index = (int)data["Screen"];
				menuSlides[index].onClick.screen.SetActive(true, true, data);
				StackHide();

				ExternalScene.ExternalSceneReturnData();
				break;
			}	
		default:
			break;
		}
	}
	
	// Activate/Deactivate Gui
	public override void SetActive (bool activate, bool animated, System.Collections.Hashtable data = null)
	{
		// While SlideIn is above zero, each activation parks the slider below the screen.
		// Otherwise the slider is shown at once and lastInput is set one second ahead, giving
		// HideTime plus 1 second before it hides. Input is always disabled here, and Update
		// enables it again on a later frame.
		if (SlideIn != 0)
		{
			SlideIn--;
			if (float.IsNaN(firstInput))
			{
				slider.yOffset = -SliderHeight * slider.MaxScale;
				if (SlideIn == 0)
				{
					firstInput = Time.time;
				}
			}
		}
		else
		{
			if (slider != null)
			{
				slider.yOffset = 24f;
			}
			lastInput = Time.time + 1f;
		}
		base.SetActive (activate, animated, data);

		if (slider != null)
		{
			slider.SetActive (activate, animated);
		}
		inputEnable = false;
		if (slider != null)
		{
			slider.inputEnabled = false;
		}
	}
	
	// Gui Animation
	protected override void UpdateAnimation ()
	{
		base.UpdateAnimation ();
		
		// Fade all ui elements in
		slider.UpdateGUIAnimation (AnimationValue, CurrentGUIState);
	}
}
