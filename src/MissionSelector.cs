/*
 * Turns one slide of a SlideMenu on or off, making it the start slide when enabled and restoring
 * the start slide read in Start when disabled.
 */
using UnityEngine;

public class MissionSelector : MonoBehaviour {
	
	public SlideMenu menu;
	
	public int slideIndex;
	
	public MenuSlide slide;
	
	/// <summary>
	/// Stays -1 until Start runs, so DisableSlide called before Start sets the start slide to -1.
	/// </summary>
	private int originalSlideIndex = -1;

	// Use this for initialization
	void Start () {
        originalSlideIndex = menu.slider.StartSlide;
        slide = menu.menuSlides[slideIndex];
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	private void DisableSlide(){
		
		slide.isActive = false;
        menu.slider.StartSlide = originalSlideIndex;
        menu.UpdateAvailableSlides(false);
	}
	
	private void EnableSlide(){
		
		slide.isActive = true;
		menu.slider.StartSlide = slideIndex;
		menu.UpdateAvailableSlides(true);
	}
}
