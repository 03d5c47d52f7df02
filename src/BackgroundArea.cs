/*
 * Lays out a background texture scaled to fill the screen band of height topPosition, centered,
 * and shrunk further if its width would exceed the screen. ItemsBackgroundArea builds on that
 * layout and derives a column, a second column beside it, a tab strip and a slider strip from the
 * same scale. Initialize must run before Draw or the getters, because the rectangles stay empty
 * until then.
 */
using UnityEngine;

public class BackgroundArea : MonoBehaviour {

    /// <summary>
    /// Reference size of the background art; the border margin and the column offset are turned
    /// into fractions of it.
    /// </summary>
    public const float BackgroundWidth = 896;
    public const float BackgroundHeight = 591;
    public const float BorderMargin = 24;

    public UITexture background;

	protected Rect backgroundArea;
	public    float scaleFactor;

	protected float maxHeight;
	protected float maxWidth;
	protected float orgHeight;

	public Rect GetBackgroundArea(){
		return backgroundArea;
	}

	public virtual void Initialize( float topPosition ){
		// 1. resize according to top position
		float maxCanvasHeight = UIManager.Height - topPosition;
		// This works out to topPosition itself. Example: top 600, texture 896 by 591, screen 800
		// wide: scale 1.015 gives width 909.6, so width clamps to 800, scaleFactor to 0.88 and
		// height to 528, placed at x 0, y 36.
		float maxViewPosition = UIManager.Height - maxCanvasHeight;	
		maxHeight = maxViewPosition;
		orgHeight = background.Height;
		scaleFactor = maxHeight / orgHeight;
		maxWidth = background.Width;
		maxWidth *= scaleFactor;
		if (maxWidth > UIManager.Width) {
			float orgWidth = maxWidth;
			maxWidth = UIManager.Width;
			scaleFactor = maxWidth / orgWidth;
			maxHeight *= scaleFactor;
		}
		backgroundArea = new Rect ((UIManager.Width - maxWidth) / 2, (maxViewPosition - maxHeight) / 2, maxWidth, maxHeight);
	}

	public virtual void Draw( GuiScreen screen, Color32 color )
	{
		screen.DrawTexture(background, backgroundArea, color);
	}
	
}

public class ItemsBackgroundArea : BackgroundArea {

    public const float ColumnOffsetBot = 110;

    public UITexture column1;
	public UITexture column1b;
	private Rect columnArea1;
	private Rect columnArea2;	
	private Rect sliderArea;
	private Rect tabbArea;
	public    bool drawColumnB = false;
	private   float sliderCenterY = 0;

	public Rect GetColumn1Area(){
		return columnArea1;
	}

	public Rect GetColumn2Area(){
		return columnArea2;
	}
	
	public Rect GetSliderArea(){
		return sliderArea;
	}
	
	public Rect GetTabbArea(){
		return tabbArea;
	}

	public float GetSliderCenterY(){
		return sliderCenterY;
	}

	public override void Initialize( float topPosition ){
		base.Initialize( topPosition );
		// Restores the ratio to the texture height; after a width clamp the base leaves
		// scaleFactor relative to the unclamped width.
		scaleFactor = maxHeight / orgHeight;
		
		// 2. init marging offset
		float paddingTopLeftHeight = ColumnOffsetBot / BackgroundHeight;
		float bottonOffset = BorderMargin / BackgroundWidth;
		paddingTopLeftHeight *= maxHeight;
		bottonOffset *= maxWidth;
		
		// 3. resize columns
		maxWidth = column1.Width;
		// From here maxWidth and maxHeight hold the column size, no longer the background size.
		maxHeight = column1.Height;
		maxWidth *= scaleFactor;
		maxHeight *= scaleFactor;
		columnArea1 = new Rect( backgroundArea.xMin + bottonOffset, backgroundArea.yMin + paddingTopLeftHeight, maxWidth, maxHeight );
		
		float col2MaxWidth = backgroundArea.width - columnArea1.width - bottonOffset * 2;
		columnArea2 = new Rect( columnArea1.xMax, columnArea1.yMin, col2MaxWidth, columnArea1.height );
		
		// 4. define slider
		float bottomWidth = backgroundArea.yMax - columnArea1.yMax;
		tabbArea = new Rect(columnArea1.xMin, columnArea1.yMax + 0.5f * UIManager.UnitSize, backgroundArea.width - bottonOffset * 2, bottomWidth - bottonOffset);
		
		float topWidth = columnArea1.yMin - backgroundArea.yMin;
		sliderArea = new Rect( columnArea1.xMin, backgroundArea.yMin + bottonOffset, tabbArea.width, topWidth - bottonOffset );
		sliderCenterY = backgroundArea.yMin + topWidth * 0.5f;
	}
	
	public override void Draw( GuiScreen screen, Color32 color )
	{
		base.Draw(screen, color);
		
		// With drawColumnB set but no column1b, no column is drawn.
		if (drawColumnB) {
			if( column1b != null )
			{
				screen.DrawTexture(column1b, columnArea1, color);
			}
		} else {
			screen.DrawTexture(column1, columnArea1, color);
		}
	}
	
}
