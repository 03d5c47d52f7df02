/*
 * Draws a horizontally scrolling strip of textures separated by a splitter texture, keeps one
 * slide centred as the active one, and turns touch drags, taps, long presses and GUINavigator keys
 * into slide changes and callbacks. activeSlides lists, in display order, indices into the texture
 * array from SetupSlides; strip offsets come from walking that list, adding SplitterWidth and then
 * each texture width. Update moves slidePosition, the view's displacement from the active slide's
 * centre, and while no finger drags eases it toward nextActiveSlot before committing
 * indexActiveSlot. Draw lays out slides from the same values and stores the rectangles that tap
 * hit tests use.
 */
using System;
using System.Linq;
using UnityEngine;

public class UIItemSlider : MonoBehaviour
{
	/// <summary>
	/// Callbacks receive a full index into the texture array, not a position within activeSlides.
	/// </summary>
	public delegate void ActiveSlideChanged(int activeIndex);
	
	private struct Sample
	{
		public float value;
		public float time;
	};
	
	const float SwipeTime = 0.25f;
	const float SwipeLength = 8.0f;
	const float SampleTime = 0.1f;
	const float PressTime = 0.35f;
	
	// For initiallizing in the inspector
	public int StartSlide;
	public float yOffset;
	public float xOffset;
	public float height = 96;
		
	public UITexture splitterTexture;
	public float SplitterWidth;
	
	public float xMin;
	public float xMax;
	
	public float HitAreaPaddingPercent = 0.1f;	//percentage padding added around the hit area to make it easier to press
	public float MomentumMultiplier = 1.0f;
	
	public float MaxScale = 1.0f;
	public float MinScale = 1.0f;
	public float SwipeDistance = Screen.width / 3;
	public float SwipeThreshold = Screen.width / 40;
	
	public float SwipeSpeedboost = 1;
	// Swipe input
	private UITexture[] equipSlides;
	private Rect[] equipSlideDrawPositions;
	/// <summary>
	/// SetActiveSlides must run before Update or Draw, which walk this array.
	/// </summary>
	private int[] activeSlides = null;
	/// <summary>
	/// indexActiveSlot is the committed slide (-1 at start); nextActiveSlot is the animation
	/// target, and the two match when idle.
	/// </summary>
	private int indexActiveSlot;
	private int nextActiveSlot;
	
	// Swipe animation state
	private float slidePosition;
	/// <summary>
	/// Sums absolute drag distance for the current gesture; a long press is allowed only while it
	/// is under SwipeLength. Reset whenever no finger is dragging.
	/// </summary>
	private float slideMovement;
	private float swipeTimer;
	private float pressTimer;
	public bool inputEnabled = true;
	private float lastMovement;
	/// <summary>
	/// Zero when idle; during a momentum snap it holds the negated animation speed, at least 333
	/// units per second.
	/// </summary>
	private float maxSpeed;
	
	private bool drawInRect;
	private Rect targetRect;
	/// <summary>
	/// Strip offset of the active slide's centre, refreshed when a slide is committed or the active
	/// list changes.
	/// </summary>
	private float currentSlideOffset;
	
	private ActiveSlideChanged onActiveSlideChanged;
	private ActiveSlideChanged onSlideClick;
	private ActiveSlideChanged onSlidePress;
	
	/// <summary>
	/// Recent finger x positions, newest first, used to measure swipe speed at release; time 0
	/// marks an empty entry.
	/// </summary>
	private Sample[] samples = new Sample[3];
	private int fingerId;
	
	/// <summary>
	/// Alpha starts at 0, so nothing shows until UpdateGUIAnimation raises it.
	/// </summary>
	private Color32 guiColor = new Color32(255, 255, 255, 0);
	
	public int ActiveSlideCount
	{
		get { return activeSlides != null ? activeSlides.Length : -1; }
	}
	
	public bool IsTransitioning()
	{
		return slidePosition != 0;
	}
	
	/// <summary>
	/// Example: slidePosition 4 gives 255 - 128 = 127; from about 8 units of displacement the
	/// result is 0.
	/// </summary>
	public byte TransitioningFadeAlpha()
	{
		// 255 = full opacity, 32 is the amount to subtract.
		float alpha = 255f - 32f * Mathf.Abs(slidePosition);
		return ((alpha < 0.0f) ? (byte)0 : (byte)alpha);
	}	
	
	void Awake()
	{
		int posScale = UIManager.UnitSize;
		
		// This scaled width is replaced by the splitter texture width in SetActiveSlides.
		SplitterWidth *= posScale/4.0f;
		
		indexActiveSlot = -1;
		// With indexActiveSlot -1 and nextActiveSlot at StartSlide, the first idle Update animates
		// to StartSlide without firing the change callback.
		nextActiveSlot = StartSlide;
		slidePosition = 0;
		
		// Overrides the field initializers; SwipeDistance becomes a fifth of the screen width.
		// Both are in screen pixels, like the swipe samples.
		SwipeDistance = Screen.width/5;
		SwipeThreshold = Screen.width/40;
	}
	
	public void SetDrawRect(Rect drawTarget)
	{
		drawInRect = true;
		targetRect = drawTarget;
	}
	
	public void SetChangeCallback(ActiveSlideChanged callback)
	{
		onActiveSlideChanged = callback;
	}
	
	public void SetSlideClickCallback(ActiveSlideChanged callback)
	{
		onSlideClick = callback;
	}
	
	public void SetSlidePressCallback(ActiveSlideChanged callback)
	{
		onSlidePress = callback;
	}

	public void SetupSlides(UITexture[] slideTextures)
	{
		equipSlides = slideTextures;
		equipSlideDrawPositions = new Rect[slideTextures.Length];
	}
	
	public void SetActiveSlides(int[] activeSlides)
	{
		this.activeSlides = activeSlides;
		// If the active slot is absent from the new list, GetSlideOffset returns the full strip
		// width. splitterTexture must be assigned.
		currentSlideOffset = GetSlideOffset(indexActiveSlot);
		SplitterWidth = splitterTexture.Width;
	}
	
	public UITexture[] GetSlides()
	{
		return equipSlides;
	}
	
	public Rect[] GetSlideAreas()
	{
		return equipSlideDrawPositions;
	}
	
	public void SetupClipping()
	{
		UIManager.Instance().ClipHorizontalScroll(targetRect.xMin, targetRect.xMin + 30, targetRect.xMax - 30, targetRect.xMax);
	}
	
	public void Draw()
	{
		if(targetRect.xMax != targetRect.xMin)
			SetupClipping();
		UpdateSlidePositions();
		UIManager.Instance().ClippingDisable();
	}
	
	public bool ContainsPoint(Vector2 pos)
	{
		// In rect mode pos is tested as given, while InsideSlider first converts it from screen
		// pixels.
		if(drawInRect)
			return targetRect.Contains(pos);
		else
			return InsideSlider(pos);
	}
	
	private bool InsideSlider(Vector2 pos)
	{
		if(drawInRect)
		{
			pos = GUINavigator.ToUIManagerPosition(pos);
			bool inside = targetRect.Contains(pos);
			return inside;
		}
		else
		{
			float touchY = pos.y;
			// Only a vertical band is tested: e.g. height 96 and MaxScale 1.5 give scaleAdjust 144
			// and a band from yOffset-24 to yOffset+72 in UI units.
			float touchPosY = touchY * UIManager.Height / Screen.height;
			
			float scaleAdjust = height * MaxScale;
			float top = yOffset - (scaleAdjust - height) / 2;
			return  (touchPosY - top) >= 0 && (touchPosY - top) <= height;
		}
	
	}

	void Update()
	{
		Update(true);
	}
	
	/// <summary>
	/// With useClickEvents false, drags and snapping still run but taps and long presses are
	/// dropped.
	/// </summary>
	public void Update(bool useClickEvents)
	{
		// Input and snapping pause while a popup or item sale is shown, or while one of the
		// screens below is in GUIState.Active.
		if(GenericPopup.Instance.IsShown() || ItemSale.Instance.IsShown())
			return;
		
		if (this != DailyRewardScreen.Instance && 
			DailyRewardScreen.Instance != null && 
			DailyRewardScreen.Instance.CurrentGUIState == GUIState.Active)
		{
			return;
		}
		
		if (this != FacebookScreen.Instance && 
			FacebookScreen.Instance != null && 
			FacebookScreen.Instance.CurrentGUIState == GUIState.Active)
		{
			return;
		}
		
		if (this != RewardDialog.Instance && 
			RewardDialog.Instance != null && 
			RewardDialog.Instance.CurrentGUIState == GUIState.Active)
		{
			return;
		}
		
		if(inputEnabled)
		{
			HandleKeyInput();
		}
		
		bool gotInput = false;
		bool doClick = false;
		bool doPress = false;
		
		Vector2 clickPos = Vector2.zero;
		
		// Process swipe input
		Touch[] touches = Input.touches;
		if(inputEnabled)
		{
			for(int i = 0; i < touches.Length; i++)
			{
				switch(touches[i].phase)
				{
					case TouchPhase.Began:
					{
						// Only touches that begin inside the slider are tracked; the start time
						// and cleared samples begin a new gesture.
						if(InsideSlider(touches[i].position))
						{
							fingerId = touches[i].fingerId;
							swipeTimer = Time.time;
							gotInput = true;
							ResetSamples();
						}
						break;
					}
					
					case TouchPhase.Stationary:
					case TouchPhase.Moved:
					{
						if(touches[i].fingerId == fingerId)
						{
							// Setting fingerId to -1 ignores the rest of this touch, so a long
							// press fires once.
							if(onSlidePress != null && Time.time - swipeTimer > PressTime && slideMovement < SwipeLength)
							{						
								//got a long press instead
								fingerId = -1;
	
								doPress = true;
								clickPos = touches[i].position;
							}
							else
							{
								float deltaX = TouchHelper.RealDeltaPos(touches[i]).x * (UIManager.Width / (float)Screen.width);
								slidePosition += deltaX;
								slideMovement += Mathf.Abs(deltaX);
								gotInput = true;
								AddSample(touches[i].position.x, Time.time);
							}
						}
						break;
					}
					
					case TouchPhase.Ended:
					case TouchPhase.Canceled:
					{
						if(touches[i].fingerId == fingerId)
						{
							fingerId = -1;
							// Releases later than SwipeTime are not handled here; the idle branch
							// below snaps them to the nearest slide.
							if(Time.time - swipeTimer < SwipeTime)
							{
								if(Mathf.Abs(slidePosition) < SwipeLength)
								{
									doClick = true;
									clickPos = touches[i].position;
								}
								else
								{
									// The finger's x travel in screen pixels since the oldest
									// stored sample.
									float movement = GetSample(touches[i].position.x);
									float movementAbs = Mathf.Abs(movement);
									int targetIndex;
									// A moderate swipe with no momentum running moves one slide:
									// it looks 33 units past the active centre in the swipe
									// direction, excluding the active slide, and keeps the
									// candidate only if its full index is greater for a leftward
									// swipe or smaller for a rightward one.
									if(movementAbs > SwipeThreshold && movementAbs < SwipeDistance && maxSpeed == 0.0f)	// Short snap
									{
										int potentialTarget = GetClosestIndex(currentSlideOffset - (movement < 0.0f ? -33 : 33), true);
										if(((indexActiveSlot - potentialTarget) < 0) == (movement < 0.0f))
											targetIndex = potentialTarget;
										else
											targetIndex = indexActiveSlot;
										
										
									}
									else // long snap
									{
										// Travel per SampleTime becomes speed per second; the
										// target is the slide nearest the view centre minus speed
										// times MomentumMultiplier, and the negated speed then
										// drives the animation.
										maxSpeed = movement / SampleTime;
										targetIndex = GetClosestIndex(currentSlideOffset - slidePosition - maxSpeed * MomentumMultiplier);
										maxSpeed = -Mathf.Max(333.0f, Mathf.Abs(maxSpeed));
									}
									
									ChangeSlide(targetIndex, false);
								}
							}
						}
						break;
					}
				}
			}
		}
		
		// The view centre (currentSlideOffset - slidePosition) is clamped to the strip plus 25
		// unit sizes of overscroll per side, then turned back into a displacement. Example: strip
		// width 330 and UnitSize 2 keep the centre within -50..380.
		float margin = UIManager.UnitSize * 25;
		float drawWidth = GetSlideOffset(-1);
		slidePosition = Mathf.Clamp(currentSlideOffset - slidePosition, -margin, drawWidth + margin);
		slidePosition = currentSlideOffset - slidePosition;
		if(!useClickEvents)
		{
			doClick = false;
			doPress = false;
		}
		if(doClick)
		{
			if(onSlideClick != null)
			{
				Vector2 posConverted = GUINavigator.ToUIManagerPosition(clickPos);
				int slideIndex = GetSlideAtPosition(posConverted);
				if(slideIndex > -1 && onSlideClick != null)
				{
					onSlideClick.Invoke(slideIndex);
				}
			}
		}
		else if(doPress)
		{
			if(onSlidePress != null)
			{
				Vector2 posConverted = GUINavigator.ToUIManagerPosition(clickPos);
				int slideIndex = GetSlideAtPosition(posConverted);
				if(slideIndex > -1 && onSlidePress != null)
				{
					onSlidePress.Invoke(slideIndex);
				}
			}
		}
		else
		{
			if(gotInput)
				return;
			slideMovement = 0.0f;			
			// A displacement with no pending change snaps to the slide nearest the view centre.
			if(nextActiveSlot == indexActiveSlot && slidePosition != 0)
			{
				int targetIndex = GetClosestIndex(currentSlideOffset - slidePosition);
				ChangeSlide(targetIndex, false);
			}
			
			// Remaining distance from the view centre to the target centre; at zero the target is
			// committed and momentum cleared.
			float diff = GetSlideOffset(nextActiveSlot) - (currentSlideOffset - slidePosition);
			if(diff == 0)
			{
				indexActiveSlot = nextActiveSlot;
				slidePosition = 0;
				currentSlideOffset = GetSlideOffset(indexActiveSlot);
				maxSpeed = 0.0f;
				
			}
			else
			{
				float dir = diff < 0 ? -1 : 1;
				diff = Mathf.Abs(diff);
				// Each step is capped at the remaining distance, so the view lands exactly on the
				// target.
				float speed = maxSpeed < 0.0f ? -maxSpeed : 1500.0f;
				float newMovement = speed * Time.deltaTime;
				diff = Mathf.Min(diff, newMovement);
				slidePosition += dir < 0 ? diff : -diff;
			}
		}
	}
	
	private void HandleKeyInput()
	{
		// Keys are ignored until the running animation has committed.
		if(nextActiveSlot != indexActiveSlot)
			return;
		
		int horizontal = GUINavigator.GetHorizontal();
		
		if(horizontal == 1)
		{
			int index = GetRelativeIndex(indexActiveSlot, 1);
			if(index != -1)
				ChangeSlide(index, false);
		}
		else if(horizontal == -1)
		{
			int index = GetRelativeIndex(indexActiveSlot, -1);
			if(index != -1)
				ChangeSlide(index, false);
		}
		else if(GUINavigator.IsConfirmDown())
		{
			if(indexActiveSlot > -1 && onSlideClick != null)
			{
				onSlideClick.Invoke(indexActiveSlot);
			}
			if(indexActiveSlot > -1 && onSlidePress != null)
			{
				onSlidePress.Invoke(indexActiveSlot);
			}
		}
	}
	
	private void ResetSamples()
	{
		for(int i = 0;i < samples.Length; i++)
		{
			samples[i].time = 0;
			samples[i].value = 0;
		}
	}
	
	private void AddSample(float value, float time)
	{
		// At most one sample per 1/30 s; older entries shift down, keeping the three newest.
		if(time - samples[0].time > 1.0f / 30)
		{
			samples[2] = samples[1];
			samples[1] = samples[0];
			
			samples[0].time = time;
			samples[0].value = value;
		}
	}
	
	private float GetSample(float position)
	{
		// Example: samples at x 170, 130, 100 (newest first) and a release at 200 give 200 - 100 =
		// 100.
		for(int i = 2; i >= 0; i--)
		{
			if(samples[i].time != 0)
			{
				return position - samples[i].value;
			}
		}
		return 0.0f;
	}
	
	private int GetSlideAtPosition(Vector2 position)
	{
		// Rects come from the last Draw; returns the full index or -1.
		for(int i = 0;i < activeSlides.Length; i++)
		{
			int index = GetRelativeToFullIndex(i);
			Rect rect = equipSlideDrawPositions[index];
			
			if(rect.Contains(position))
				return index;
		}
		return -1;
	}
	
	/// <summary>
	/// Walks the same layout as GetSlideOffset and returns the full index whose centre is nearest
	/// atDistance, or -1 with no slides. excludeActive skips the active slide only when more than
	/// one exists.
	/// </summary>
	private int GetClosestIndex(float atDistance, bool excludeActive = false)
	{		
		int closest = -1;
		float closestDist = float.MaxValue;
		float offset = 0;
		for(int i = 0; i < activeSlides.Length; i++)
		{
			offset += SplitterWidth;
			
			int index = GetRelativeToFullIndex(i);
			UITexture tex = equipSlides[index];
			if(excludeActive && activeSlides.Length > 1 && index == indexActiveSlot)
			{
				offset += tex.Width;
				continue;
			}
			
			float dist = Mathf.Abs((offset + tex.Width / 2) - atDistance);
			if(dist < closestDist)
			{
				closest = index;
				closestDist = dist;
			}
			offset += tex.Width;
		}
		return closest;
	}
	
	/// <summary>
	/// Example with splitter 10 and widths 100 and 200: the first centre is 10+50 = 60, the second
	/// 10+100+10+100 = 220, and an index not listed, such as -1, gives the full width 330.
	/// </summary>
	private float GetSlideOffset(int index)
	{
		float offset = 0;

		for (int i = 0; i < activeSlides.Length; i++)
		{
			offset += SplitterWidth;
			
			int currentIndex = GetRelativeToFullIndex(i);
			UITexture tex = equipSlides[currentIndex];
			if (currentIndex == index)
			{
				return offset + tex.Width / 2;
			}
			offset += tex.Width;
		}
		return offset + SplitterWidth;
	}
	
	/// <summary>
	/// -1 when the step passes either end or index is not listed.
	/// </summary>
	private int GetRelativeIndex(int index, int direction)
	{
		for(int i = 0;i < activeSlides.Length; i++)
		{
			int current = GetRelativeToFullIndex(i);
			if(current == index)
			{
				int newIndex = i + direction;
				if(newIndex > -1 && newIndex < activeSlides.Length)
				{
					return GetRelativeToFullIndex(newIndex);
				}
			}
		}
		
		return -1;
	}
		
	private void UpdateSlidePositions()
	{
		if(drawInRect)
		{
			int drawScale = UIManager.UnitSize;
			// Places the active slide's centre at the middle of the UI width, moved by the drag
			// displacement and xOffset in quarter units.
			float left = ((drawScale * xOffset / 4) + (UIManager.Width / 2 - currentSlideOffset) + slidePosition);
			bool noDrawSplitter = true;
			for(int i = 0;i < activeSlides.Length; i++)
			{
				Rect barRect = new Rect(left + Mathf.Floor((SplitterWidth - splitterTexture.Width)/2.0f), targetRect.yMin + (targetRect.height - splitterTexture.Height) / 2, splitterTexture.Width, splitterTexture.Height);
				
				int index = GetRelativeToFullIndex(i);
				// A splitter is hidden when it borders the active slide;
				// GetRelativeToFullIndex(-1) returns -1, so the first one is also hidden while no
				// slide is active.
				noDrawSplitter = (indexActiveSlot == index || indexActiveSlot == GetRelativeToFullIndex(i - 1));
				if(!noDrawSplitter)
					DrawTexture(splitterTexture, barRect, guiColor);
				left += SplitterWidth;
				
				UITexture tex = equipSlides[index];
				
				float center = left + tex.Width / 2;
				float mid = UIManager.Width / 2;
				// Slides shrink from MaxScale at screen centre to MinScale half a width away,
				// staying centred in their unscaled slot.
				float dist = Mathf.Clamp(Mathf.Abs(mid - center) / mid, 0.0f, 1.0f); 
				
				float scale = Mathf.Lerp(MaxScale, MinScale, dist);
				
				float posWidth = tex.Width * scale, posHeight = tex.Height * scale;
				
				Rect posRect = new Rect(left + (tex.Width - posWidth) / 2, targetRect.yMin + (targetRect.height - posHeight) / 2, posWidth, posHeight);
				equipSlideDrawPositions[index] = posRect;
				DrawTexture(tex, posRect, guiColor);
				
				if(i == 0)
				{
					// xMin takes the first slide's left edge; xMax takes the last slide's right
					// edge only when there are two or more slides.
					xMin = posRect.xMin;
				}
				else if(i == activeSlides.Length - 1)
				{
					xMax = posRect.xMax;
				}
				left += tex.Width;
			}
			noDrawSplitter = (indexActiveSlot == GetRelativeToFullIndex(activeSlides.Length - 1));
			if(!noDrawSplitter)
				DrawTexture(splitterTexture, new Rect(left + Mathf.Floor((SplitterWidth - splitterTexture.Width)/2.0f), targetRect.yMin + (targetRect.height - splitterTexture.Height) / 2, splitterTexture.Width, splitterTexture.Height), guiColor);
		}
		else
		{
			int drawScale = UIManager.UnitSize;
			float left = ((drawScale * xOffset / 4) + (UIManager.Width / 2 - currentSlideOffset) + slidePosition);
			// Without a draw rect the row top comes from yOffset in quarter units plus one unit,
			// and slides are drawn one unit above it.
			float top = ((drawScale * yOffset / 4) + (drawScale));
			bool noDrawSplitter = true;
			for(int i = 0;i < activeSlides.Length; i++)
			{
				Rect barRect = new Rect(left + Mathf.Floor((SplitterWidth - splitterTexture.Width)/2.0f), top, splitterTexture.Width, splitterTexture.Height);
				
				int index = GetRelativeToFullIndex(i);
				noDrawSplitter = (indexActiveSlot == index || indexActiveSlot == GetRelativeToFullIndex(i - 1));
				if(!noDrawSplitter)
					DrawTexture(splitterTexture, barRect, guiColor);
				left += SplitterWidth;
				
				UITexture tex = equipSlides[index];
				
				float center = left + tex.Width / 2;
				float mid = UIManager.Width / 2;
				float dist = Mathf.Clamp(Mathf.Abs(mid - center) / mid, 0.0f, 1.0f); 
				
				float scale = Mathf.Lerp(MaxScale, MinScale, dist);
				
				float size = tex.Width * scale;
				float posHeight = tex.Height * scale;
				Rect posRect = new Rect(left + (tex.Width - size) / 2, top - drawScale + (tex.Height - posHeight) / 2, size, posHeight);
				equipSlideDrawPositions[index] = posRect;
				DrawTexture(tex, posRect, guiColor);
				
				if(i == 0)
				{
					xMin = posRect.xMin;
				}
				else if(i == activeSlides.Length - 1)
				{
					xMax = posRect.xMax;
				}
				left += tex.Width;
			}
			noDrawSplitter = (indexActiveSlot == GetRelativeToFullIndex(activeSlides.Length - 1));
			if(!noDrawSplitter)
				DrawTexture(splitterTexture, new Rect(left + Mathf.Floor((SplitterWidth - splitterTexture.Width)/2.0f), top, splitterTexture.Width, splitterTexture.Height), guiColor);
		}
	}
	
	
	public bool ChangeSlide(int index, bool instant)
	{
		// Set even when unchanged, so a running animation turns back to the current slide; that
		// case returns false without a callback.
		nextActiveSlot = index;
		if (index == indexActiveSlot)
		{
			return false;
		}
		
		if (instant)
		{
			indexActiveSlot = nextActiveSlot;
			slidePosition = 0;
			currentSlideOffset = GetSlideOffset(indexActiveSlot);
		}
		
		// The callback fires at the request, before a non-instant animation finishes.
		if(nextActiveSlot != -1 && onActiveSlideChanged != null)
			onActiveSlideChanged.Invoke(nextActiveSlot);
		
		return true;
	}
	
	public int GetActiveSlideIndex()
	{
		if (ActiveSlideCount <= 0)
		{
			return -1;
		}
		
		return indexActiveSlot;
	}
	
	private int GetRelativeToFullIndex(int relativeIndex)
	{
		if(relativeIndex < 0 || relativeIndex >= activeSlides.Length)
			return -1;
		return activeSlides[relativeIndex];
	}
	
	public void SetActive(bool activate, bool animated)
	{
		// Stays enabled while deactivating with animation, so the fade can run.
		enabled = animated || activate;
	}
	
	public void UpdateGUIAnimation(float animValue, GUIState currentGUIState)
	{
		// Lerp clamps t, so alpha is 0 up to animValue 0.5 and rises to 1 at 1.0; both animation
		// states use this same mapping.
		if (currentGUIState == GUIState.AnimateIn)
		{
			//Fade screen in
			float alpha = Mathf.Lerp(0.0f, 1.0f, (animValue * 2.0f) - 1.0f);
			UpdateGUIAlpha(alpha);
		}
		else if (currentGUIState == GUIState.AnimateOut)
		{
			//Fade screen out
			float alpha = Mathf.Lerp(0.0f, 1.0f, (animValue * 2.0f) - 1.0f);
			UpdateGUIAlpha(alpha);
		}
		else if(currentGUIState == GUIState.Active)
		{
			UpdateGUIAlpha(1.0f);
		}
	}
	
	private void UpdateGUIAlpha(float alphaValue)
	{
		guiColor.a = (byte)Mathf.Clamp(255 * alphaValue, 0, 255);
	}
	
	private void DrawTexture(UITexture texture, Rect bounds, Color32 color)
	{
		UIManager manager = UIManager.Instance();
		manager.DrawQuad(texture.Atlas, new Vector3(bounds.xMin, bounds.yMin),
				new Vector3(bounds.width, 0f, 0f), new Vector3(0f, bounds.height, 0f),
				texture.Rectangle, color);
	}
	
	public int[] GetActiveSlides()
	{
		return activeSlides;
	}
}
