/*
 * Holds a slider level clamped to 0..1 and a slider size between m_minSliderSize and full size.
 * Subclasses turn a pointer position into a level and lay out the slider rectangle from these two
 * values.
 */
using UnityEngine;

[System.Serializable]
public abstract class ScalingScrollbar
{
	public UITexture m_background;
	public UITexture m_slider;

	[HideInInspector]
	public Rect m_sliderBase;

	public float m_minSliderSize = 0.2f;

	protected float m_sliderScale = 1.0f;
	protected float m_sliderLevel;

	// Virtually by screen constants.
	public abstract Rect sliderRect();
	
	public float getValue() { return m_sliderLevel; }
	
	public void scaleSlider(float newScale)
	{
		// newScale 0 gives the minimum size and 1 gives full size; with the default minimum 0.2, a
		// newScale of 0.5 gives 0.6.
		m_sliderScale = Mathf.Lerp(m_minSliderSize, 1.0f, newScale);
	}
	
	public abstract void changeValue(float value);
	
	public void changeValueByDelta(float delta)
	{
		m_sliderLevel = Mathf.Clamp01(m_sliderLevel + delta);
	}
	
	public void setValue(float level)
	{
		m_sliderLevel = Mathf.Clamp01(level);
	}
}
