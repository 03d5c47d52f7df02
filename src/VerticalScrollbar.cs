/*
 * Positions the scrollbar's slider vertically inside m_sliderBase and turns a vertical pointer
 * position into a level.
 */
using UnityEngine;

[System.Serializable]
public class VerticalScrollbar : ScalingScrollbar
{
	public override Rect sliderRect()
	{
		float x, y, w, h;
		
		// Slider position.
		y = m_sliderBase.y + Mathf.Lerp(0.0f, 1.0f - m_sliderScale, 1.0f - m_sliderLevel) * m_sliderBase.height;

		x = m_sliderBase.x;
		w = m_sliderBase.width;
		h = m_sliderBase.height * m_sliderScale;
		
		return new Rect(x, y, w, h);
	}
	
	public override void changeValue(float yPos)
	{
		this.changeValue(yPos, m_sliderBase);
	}
	
	public void changeValue(float yPos, Rect relative)
	{
		Rect position = relative;
		yPos -= position.y;
		// Flips the axis so that yPos becomes height minus the offset. Positions on or outside the
		// edges are ignored.
		yPos += position.height - yPos * 2;
		if(yPos >= position.height || yPos <= 0) return;
		
		float hs = m_sliderScale * 0.5f;
		float relPos = Mathf.Clamp(yPos / position.height, hs, 1.0f - hs);
		
		// At full scale there is no travel, so the level becomes 0.
		m_sliderLevel = m_sliderScale != 1.0f ? (relPos - hs) / (1.0f - m_sliderScale) : 0;
	}
}
