/*
 * Adds a "continue" slide to a SlideMenu that reloads a backed-up game session. The slide is shown
 * and slid to only when a previous session exists.
 */
using UnityEngine;

public class ContinueSessionSlide : MonoBehaviour
{
	private void Start()
	{
		this.menu = base.GetComponent<SlideMenu>();
		this.slide = this.menu.menuSlides[this.slideIndex];
		// Routes the slide's click through a signal to this object's DoContinue.
		this.slide.onClick.onClick = OnMenuSlideClickEvent.Signal;
		EventSender.AddListener(this.slide.onClick.signal, EventListener.CreateListener(base.gameObject, "DoContinue", 0f));
		this.SetSlideVisibility(GameSessionBackup.HasPreviousSession());
	}

	private void Update()
	{
	}

	private void SetSlideVisibility(bool active)
	{
		this.slide.isActive = active;
		this.menu.UpdateAvailableSlides(true);
		if (active)
		{
			this.menu.SlideTo(this.slideIndex, true);
		}
	}

	/// <summary>
	/// Loads the backed-up level with its saved difficulty, and only if the player has acquired
	/// that level.
	/// </summary>
	private void DoContinue()
	{
		LevelID level = GameSessionBackup.GetLevel();
		LevelOptionAsset levelOptionAsset = LevelOptionAsset.Get(level);
		if (PlayerProgress.IsAcquired(levelOptionAsset.Hash, true))
		{
			GlobalGameSettings.difficulty = DifficultyAsset.get(GameSessionBackup.GetDifficulty());
			Loader.LoadScene(levelOptionAsset);
		}
	}

	public SlideMenu menu;

	public int slideIndex;

	private MenuSlide slide;
}
